/*
 * Drives one bot character in battle. Update runs the AI for each frame, ticks buffs and times out
 * runs; LateUpdate handles HP regeneration, skill cooldowns, the low-HP color flash and
 * super-armor countdown. In the AI_BASE pattern, each time actTime passes, SetAI and DetectSkill
 * choose a target (detectGO) and a skill slot (useSkillIdx), RunSkill consumes that pair, and
 * MoveAI steers between decisions. When no enemy is within BOT_RANGE of the hero, the bot switches
 * to AI_HEROGUARD and walks to a spot beside the hero. rangeX, detectGO and useSkillIdx are shared
 * state, so SetAI must run before RunSkill in each decision, and Update relies on the references
 * Start caches.
 */
using UnityEngine;
using System.Collections;

public class FriendAI : MonoBehaviour
{
	/// <summary>
	/// Serves two roles: the base freeze length in SetFreezeTime, and the HP ratio (30%) at or
	/// below which LateUpdate flashes the character's color.
	/// </summary>
	private const float BASE_FREEZE_TIME = 0.3f;
	/// <summary>
	/// Step per difficulty level in SetFreezeTime, and the size of each step of the low-HP color
	/// flash in LateUpdate.
	/// </summary>
	private const float FREEZE_GAP = 0.1f;

	/// <summary>
	/// BASE_AI_TIME plus up to AI_MAX_TIMEGAP, scaled by 1.2, gives actDelayRate in Start;
	/// BASE_AI_TIME also sets the longer decision delay used when a skill was still cooling.
	/// </summary>
	private const float BASE_AI_TIME = 0.8f;
	private const float AI_MAX_TIMEGAP = 0.4f;

	/// <summary>
	/// Seconds between rolls for starting a run; each roll uses up this wait whether or not the run
	/// starts.
	/// </summary>
	private const float RUN_CHECK_TIME_GAP = 3.0f;
	
	/// <summary>
	/// Once a run ends, no new run roll can happen for this many seconds.
	/// </summary>
	private const float RUN_BRAVE_TIME = 6.0f;
	/// <summary>
	/// Length of one run in seconds.
	/// </summary>
	private const float RUN_TIME_MAX = 2.0f;

	private const float CHARGE_ATTACK_TIME = 0.8f;
	private const float CHARGE_MOVE_TIME = 3.0f;

	private const float INTERVAL_TIME_MAX = 3.0f;
	private const float INTERVAL_CHECK_TIME = 8.0f;

	/// <summary>
	/// Largest vertical zigzag offset, and the extra spacing IntervalMoveAI keeps at lower HP.
	/// </summary>
	private const float ZIGZAG_MAX_OFFSET_H = 100.0f;
	private const float ZIGZAG_CHANGE_TIME = 2.0f;
	private const float ZIGZAG_TIME_MAX = 5.0f;
	/// <summary>
	/// Also used as the multiplier that turns a percent rate into a threshold out of 1000 in
	/// DetectSkill and RunSkill.
	/// </summary>
	private const float ZIGZAG_CHECK_TIME = 10.0f;
	private const float ZIGZAG_ATTACK_TIME = 0.8f;
	private const float ZIGZAG_MOVE_TIME = 2.0f;

	/// <summary>
	/// Horizontal distance from the hero; any enemy inside it keeps the bot in AI_BASE, and with
	/// every enemy beyond it the bot guards the hero.
	/// </summary>
	private const float BOT_RANGE = 600.0f;

	/// <summary>
	/// Offsets of the guard spot from the hero; slot 1 and 2 guards stand HERO_SUB_GAP_X farther
	/// out and HERO_BASE_GAP_Y above or below. HERO_BASE_GAP_X is also the close-range test for
	/// BACKSTEP.
	/// </summary>
	private const float HERO_BASE_GAP_X = 200.0f;
	private const float HERO_BASE_GAP_Y = 60.0f;
	private const float HERO_SUB_GAP_X = 60.0f;

	/// <summary>
	/// The move phase lasts BASE_MOVE_TIME plus up to MOVE_TIMEGAP seconds and the wait phase
	/// BASE_WAIT_TIME plus up to WAIT_TIMEGAP; Start rolls both once.
	/// </summary>
	private const float BASE_MOVE_TIME = 2.0f;
	private const float MOVE_TIMEGAP = 1.6f;
	private const float BASE_WAIT_TIME = 0.4f;
	private const float WAIT_TIMEGAP = 1.6f;

	/// <summary>
	/// Selects the Update branch; only AI_BASE and AI_HEROGUARD have behavior in Update, while
	/// SetAIPattern also resets state for the other patterns.
	/// </summary>
	public int aiPattern = CodeDefine.AI_BASE;

	private BattleControl btlCtrl;

	/// <summary>
	/// Current target set by SetAI or DetectSkill: an enemy, an ally to heal, or this object itself
	/// for self skills, and null when SetAI finds no enemy.
	/// </summary>
	private GameObject 		 detectGO;
	private GameObject 		 aniGO;
	private CharData 		 charData;
	
	private CharacterAniController 	charAniCtrl;
	
	/// <summary>
	/// AI tuning row for this character, looked up by charID in Start: skill slots and rates, run
	/// thresholds and moveDetect.
	/// </summary>
	private XmlData.XmlAIPattern charAI;

	/// <summary>
	/// Goal point for PositionMoveAI in guard mode; also records the position where a run started.
	/// </summary>
	private Vector3 posMovePos = Vector3.zero;

	/// <summary>
	/// Horizontal attack reach, replaced by SetRange whenever a skill's aiRange plus hand offset is
	/// non-zero. Nothing in this class reassigns rangeY, so the vertical tolerance stays 20.
	/// </summary>
	private float rangeX = 100.0f;
	private float rangeY = 20.0f;

	/// <summary>
	/// Multiplies decision delays; Start sets it between 0.96 and 1.44.
	/// </summary>
	private float actDelayRate = 1.0f;
	
	/// <summary>
	/// Scratch copies of position written by the move methods; posY has the height removed, so it
	/// is the ground position.
	/// </summary>
	private float posX,posY,posZ;
	private float locationX,locationY;

	/// <summary>
	/// Time.time of the next AI_BASE decision; until then MoveAI runs every frame.
	/// </summary>
	private float actTime;

	/// <summary>
	/// Pending skill slot; 0 means the basic attack.
	/// </summary>
	private int useSkillIdx;
	
	/// <summary>
	/// While isRun is true, MoveAI reverses horizontal movement; runTimer is when the run ends and
	/// runCheckTimer is the earliest time for the next run roll.
	/// </summary>
	private bool isRun = false;
	private float runCheckTimer;
	private float runTimer;
	/// <summary>
	/// Minimum distance from either horizontal map limit for run, dash and backstep to be
	/// considered.
	/// </summary>
	private float runArea = 50.0f;

	private bool isChargeMove = false;
	private float chargeTimer = 0.0f;
	
	/// <summary>
	/// Spacing state for IntervalMoveAI: intervalOffSet is added to rangeX as the distance to hold,
	/// and intervalOffsetTimer paces its toggling.
	/// </summary>
	private float intervalTime;
	private float intervalCheckTimer;
	private float intervalOffSet;
	private float intervalOffsetTimer;
	
	private bool  isZigzagMove;
	
	/// <summary>
	/// zigzagOffset is the vertical goal offset from the target, and its sign chooses up or down;
	/// zigzagChangeTimer forces a flip every ZIGZAG_CHANGE_TIME seconds; SetAIPattern sets
	/// zigzagTimer.
	/// </summary>
	private float zigzagCheckTimer;
	private float zigzagActTimer;
	private float zigzagChangeTimer;
	private float zigzagTimer;
	private float zigzagOffset;

	/// <summary>
	/// Seconds the bot stays still; while it is above zero, Update skips the AI and zeroes
	/// movement.
	/// </summary>
	private float freezeTime;

	/// <summary>
	/// movingTime and waitngTime are live countdowns; movingTimer and waitngTimer hold the rolled
	/// durations they restart from.
	/// </summary>
	private float movingTime = BASE_MOVE_TIME;
	private float movingTimer;
	private float waitngTime;
	private float waitngTimer;

	/// <summary>
	/// Damage-over-time total and the time elapsed since the last floating damage number.
	/// </summary>
	private float subHpNum = 0;
	private float subHpNumCheckTimer = 0;

	/// <summary>
	/// Phase of the low-HP flash between 0 and 1 and its direction; hpAniTimer spaces the steps
	/// 0.05 s apart.
	/// </summary>
	private bool isHpAniUp = false;
	private float hpAni = 0.0f;
	private float hpAniTimer;

	/// <summary>
	/// Caches components, looks up the AI row and rolls this bot's own timings. Example: a roll of
	/// 0.2 gives actDelayRate (0.8+0.2)*1.2 = 1.2.
	/// </summary>
	void Start()
	{
		// BattleControl is found by object name, so an object named BattleControl must exist in
		// the scene.
		if(btlCtrl == null)
		{
			btlCtrl = GameObject.Find("BattleControl").GetComponent<BattleControl>();
		}

		charData = this.GetComponent<CharData>();
		charAniCtrl = this.GetComponent<CharacterAniController>();
		aniGO = Utility.FindGameObject(this.gameObject,"Character");

		// charID must be a key of aiBot; this row drives every later decision.
		charAI = Xmls.Instance.aiBot[ charData.charID ];

		actDelayRate = (BASE_AI_TIME + Random.Range(0.0f,AI_MAX_TIMEGAP))*1.2f;

		// The move countdown starts full, so the bot begins in its move phase; waiting starts at
		// zero.
		movingTimer = BASE_MOVE_TIME + Random.Range(0.0f,MOVE_TIMEGAP);
		movingTime = movingTimer;
		
		waitngTimer = BASE_WAIT_TIME + Random.Range(0.0f,WAIT_TIMEGAP);
		waitngTime = 0.0f;
	}

	void Update()
	{
		if(btlCtrl == null)
		{
			btlCtrl = GameObject.Find("BattleControl").GetComponent<BattleControl>();
		}
		
		// While paused, only movement is stopped; no AI, buff or timer advances.
		if(!btlCtrl.IsPause())
		{
			if(btlCtrl != null)
			{
				// The AI needs freezeTime at zero, zero height and no forced move. Buffs still
				// tick while the bot is frozen or airborne, but the early return during a forced
				// move also skips buff ticking and the run timeout.
				if(freezeTime <= 0.0f)
				{
					if(charAniCtrl.GetHeight() == 0.0f)
					{
						if(charAniCtrl.GetIsForceMoving())
						{
							return;
						}

						if(aiPattern == CodeDefine.AI_BASE)
						{
							// A decision happens only once actTime has passed; otherwise MoveAI
							// steers toward the current target.
							if(Time.time > actTime)
							{
								// With no enemy within BOT_RANGE of the hero, the bot switches to
								// guarding the hero and skips this decision.
								if(!CheckHeroPosition())
								{
									SetAIPattern(CodeDefine.AI_HEROGUARD);
									return;
								}

								// SetAI fills detectGO and useSkillIdx, which the run check and
								// RunSkill below read.
								SetAI();
								
								// Runs are only considered at least runArea (50) away from both
								// horizontal map limits.
								if(this.GetComponent<Transform>().position.x > btlCtrl.GetMapLimitStartW()+runArea)
								{
									if(this.GetComponent<Transform>().position.x < btlCtrl.GetMapLimitEndW()-runArea)
									{
										// With the HP ratio above runHpRate, a run needs a
										// positive runDetect and the target within it; at or below
										// runHpRate, the roll happens at any distance.
										if(charAI.runHpRate < this.GetComponent<CharData>().hp/this.GetComponent<CharData>().hpMax)
										{
											if(charAI.runDetect > 0.0f)
											{
												if(GetLengthX(detectGO,this.gameObject) <= charAI.runDetect)
												{
													if(!isRun && Time.time > runCheckTimer)
													{
														runCheckTimer = Time.time + RUN_CHECK_TIME_GAP;
														// Random.Range(0,300) returns 0 to 299, so the run
														// starts on 200 of 300 values, a two-in-three
														// chance; the 3 s wait is set either way.
														if(Random.Range(0,300)<200)
														{
															isRun = true;
															runTimer = Time.time + RUN_TIME_MAX;
															posMovePos.x = this.transform.position.x;
															posMovePos.y = this.transform.position.y;
															posMovePos.z = this.transform.position.z;
														}
													}
												}
											}
										}
										else
										{
											if(!isRun && Time.time > runCheckTimer)
											{
												runCheckTimer = Time.time + RUN_CHECK_TIME_GAP;
												if(Random.Range(0,300)<200)
												{
													isRun = true;
													runTimer = Time.time + RUN_TIME_MAX;
													posMovePos.x = this.transform.position.x;
													posMovePos.y = this.transform.position.y;
													posMovePos.z = this.transform.position.z;
												}
											}
										}
									}
								}

								if(!isRun)
								{
									if(detectGO != null)
									{
										RunSkill();

										// RunSkill clears useSkillIdx only when the slot's
										// cooldown was ready, so 0 here means an attempt was made
										// and the next decision comes sooner. Example with
										// actDelayRate 1.2: 0.6*1.2 = 0.72 s after an attempt,
										// (0.8+0.2)*1.2 = 1.2 s when the skill was still cooling.
										if(useSkillIdx == 0)
										{
											actTime = Time.time + (0.6f*actDelayRate);
										}
										else
										{
											actTime = Time.time + (BASE_AI_TIME+0.2f)*actDelayRate;
										}
									}
								}
								else
								{
									// While running, only a non-basic skill is still used; with
									// the basic attack chosen, the bot moves instead, and MoveAI
									// flips its horizontal direction.
									if(useSkillIdx != 0)
									{
										if(detectGO != null)
										{
											RunSkill();
											
											if(useSkillIdx == 0)
											{
												actTime = Time.time + (0.6f*actDelayRate);
											}
											else
											{
												actTime = Time.time + (BASE_AI_TIME+0.2f)*actDelayRate;
											}
										}
									}
									else
									{
										MoveAI();
									}
								}
							}
							else
							{
								MoveAI();
							}
						}
						else if(aiPattern == CodeDefine.AI_HEROGUARD)
						{
							// Returns to AI_BASE as soon as any enemy is within BOT_RANGE of the
							// hero.
							if(CheckHeroPosition())
							{
								SetAIPattern(CodeDefine.AI_BASE);
								return;
							}

							// The guard slot comes from the first soldier entry whose nameId
							// matches this charID; with no match, it stays 0.
							int guardType = 0;

							for(int k=0;k<UserData.Instance.mySoldiers.Count;k++)
							{
								if(UserData.Instance.mySoldiers[k].nameId == charData.charID)
								{
									guardType = UserData.Instance.mySoldiers[k].useSlot;
									break;
								}
							}

							// Slot 0 stands HERO_BASE_GAP_X from the hero and 5 above; slot 1
							// stands 60 farther and 65 above; slot 2 stands 60 farther and 55
							// below.
							float postX_plus = 0;
							float posY = 5.0f;
							if(guardType == 1)
							{
								postX_plus = HERO_SUB_GAP_X;
								posY = HERO_BASE_GAP_Y+5.0f;
							}
							else if(guardType == 2)
							{
								postX_plus = HERO_SUB_GAP_X;
								posY = -HERO_BASE_GAP_Y+5.0f;
							}

							// A negative hero x scale puts the spot at smaller x than the hero,
							// otherwise at larger x. Example: hero at x=1000 with positive scale
							// and slot 1 gives x = 1000+200+60 = 1260.
							if(btlCtrl.GetPlayHero().transform.localScale.x < 0.0f)
							{
								posMovePos.x = btlCtrl.GetPlayHero().GetComponent<Transform>().position.x - (HERO_BASE_GAP_X+postX_plus);
							}
							else
							{
								posMovePos.x = btlCtrl.GetPlayHero().GetComponent<Transform>().position.x + (HERO_BASE_GAP_X+postX_plus);
							}
							posMovePos.y = btlCtrl.GetPlayHero().GetComponent<Transform>().position.y + posY;
							posMovePos.z = btlCtrl.GetPlayHero().GetComponent<Transform>().position.z;

							// Arrival checks only x, within ±5; the y difference is ignored here.
							if(this.transform.position.x >= posMovePos.x-5.0f && this.transform.position.x <= posMovePos.x+5.0f)
							{
								SetAction(CodeDefine.STAND,null,false,0);
								
								locationX = 0.0f;
								locationY = 0.0f;
								charAniCtrl.SetMoveLocation(locationX,locationY);

								// Once in place, the bot faces toward the hero, opposite to the
								// side it stands on.
								if(btlCtrl.GetPlayHero().transform.localScale.x < 0.0f)
								{
									charAniCtrl.SetHeadLocation(CodeDefine.RIGHT);
								}
								else
								{
									charAniCtrl.SetHeadLocation(CodeDefine.LEFT);
								}
							}
							else
							{
								// PositionMoveAI recomputes the direction and may replace this
								// action with STAND.
								SetAction(CodeDefine.MOVE,null,false,0);
								
								PositionMoveAI(posMovePos);
							}
						}
					}
				}
				else
				{
					// Frozen: stop moving and count freezeTime down to exactly zero.
					locationX = 0.0f;
					locationY = 0.0f;
					charAniCtrl.SetMoveLocation(locationX,locationY);
					
					freezeTime -= Time.deltaTime;
					if(freezeTime < 0.0f)
					{
						freezeTime = 0.0f;
					}
				}

				if(charData.buff.Count > 0)
				{
					// Iterates backward so that RemoveAt(k) does not shift entries not yet
					// visited.
					for(int k=charData.buff.Count-1;k>=0;k--)
					{
						((BuffData)charData.buff[k]).duration -= Time.deltaTime;
						// An expired buff clears the state its active branch sets each frame,
						// destroys its visual and is removed from the list.
						if(((BuffData)charData.buff[k]).duration <= 0.0f)
						{
							if(((BuffData)charData.buff[k]).buffID == CodeDefine.BUFF_BIND
								|| ((BuffData)charData.buff[k]).buffID == CodeDefine.BUFF_SPIRITARROW)
							{
								charAniCtrl.SetIsBind(false);
							}
							else if(((BuffData)charData.buff[k]).buffID == CodeDefine.BUFF_SILENCE)
							{
								charAniCtrl.SetIsSilence(false);
							}
							else if(((BuffData)charData.buff[k]).buffID == CodeDefine.BUFF_STUN
								|| ((BuffData)charData.buff[k]).buffID == CodeDefine.BUFF_ICE
								|| ((BuffData)charData.buff[k]).buffID == CodeDefine.BUFF_STARVOICE
								|| ((BuffData)charData.buff[k]).buffID == CodeDefine.BUFF_ICICLE)
							{
								charAniCtrl.SetIsStun(false);
							}
							else if(((BuffData)charData.buff[k]).buffID == CodeDefine.BUFF_WINDSTEP
								|| ((BuffData)charData.buff[k]).buffID == CodeDefine.BUFF_SWAMP)
							{
								// The speed buff is reset to 0 when either WINDSTEP or SWAMP
								// expires.
								charAniCtrl.SetSpeedBuff(0.0f);
							}
							else if(((BuffData)charData.buff[k]).buffID == CodeDefine.BUFF_MUSCLEUP)
							{
								charData.superArmorTime = 0.0f;
							}

							Destroy(((BuffData)charData.buff[k]).targetAni);

							charData.buff.RemoveAt(k);
						}
						else
						{
							// An active buff reapplies its flag, speed or effect each frame while
							// its duration remains.
							if(((BuffData)charData.buff[k]).buffID == CodeDefine.BUFF_BIND
								|| ((BuffData)charData.buff[k]).buffID == CodeDefine.BUFF_SPIRITARROW)
							{
								charAniCtrl.SetIsBind(true);
							}
							else if(((BuffData)charData.buff[k]).buffID == CodeDefine.BUFF_SILENCE)
							{
								charAniCtrl.SetIsSilence(true);
							}
							else if(((BuffData)charData.buff[k]).buffID == CodeDefine.BUFF_STUN)
							{
								charAniCtrl.SetIsStun(true);
							}
							else if(((BuffData)charData.buff[k]).buffID == CodeDefine.BUFF_ICE
								|| ((BuffData)charData.buff[k]).buffID == CodeDefine.BUFF_STARVOICE
								|| ((BuffData)charData.buff[k]).buffID == CodeDefine.BUFF_ICICLE)
							{
								charAniCtrl.SetIsStun(true);
							}
							else if(((BuffData)charData.buff[k]).buffID == CodeDefine.BUFF_WINDSTEP)
							{
								charAniCtrl.SetSpeedBuff(40.0f);
							}
							else if(((BuffData)charData.buff[k]).buffID == CodeDefine.BUFF_BLOODY
								|| ((BuffData)charData.buff[k]).buffID == CodeDefine.BUFF_ENVYFLAME
								|| ((BuffData)charData.buff[k]).buffID == CodeDefine.BUFF_FLAMEBLOW
								|| ((BuffData)charData.buff[k]).buffID == CodeDefine.BUFF_BEASTCRY
								|| ((BuffData)charData.buff[k]).buffID == CodeDefine.BUFF_FLAMEARROW
								|| ((BuffData)charData.buff[k]).buffID == CodeDefine.BUFF_PLANTEDBOMB
								|| ((BuffData)charData.buff[k]).buffID == CodeDefine.BUFF_RQ78
								|| ((BuffData)charData.buff[k]).buffID == CodeDefine.BUFF_FLAMEBOSSRUSH
								|| ((BuffData)charData.buff[k]).buffID == CodeDefine.BUFF_HELLFIREBOSS
								) 
							{

								// val is a percent of hpMax per second. Example: hpMax 1000 and
								// val 5 give 50 HP per second, about 0.83 per frame at 60 fps.
								float val = (charData.hpMax * ((BuffData)charData.buff[k]).val) / 100.0f;
								AddHP(-Time.deltaTime * val);

								// Damage from all damage-over-time buffs pools into subHpNum; the
								// check timer advances once per such buff each frame, so with two
								// of them active the number appears about every half second.
								subHpNum += (Time.deltaTime * val);
								subHpNumCheckTimer += Time.deltaTime;
								
								if(subHpNumCheckTimer >= 1.0f)
								{
									// Shows the pooled damage, truncated to an int, above the
									// Character child's collider.
									btlCtrl.CreateFlowObject(CodeDefine.FLOW_NUM_DAMAGE,(int)subHpNum,aniGO,
										aniGO.GetComponent<BoxCollider>().bounds.size.y,false);

									subHpNumCheckTimer = 0;
									subHpNum = 0;
								}
							}
							else if(((BuffData)charData.buff[k]).buffID == CodeDefine.BUFF_SWAMP)
							{
								charAniCtrl.SetSpeedBuff(-60.0f);
							}
							else if(((BuffData)charData.buff[k]).buffID == CodeDefine.BUFF_HEALING
							     	|| ((BuffData)charData.buff[k]).buffID == CodeDefine.BUFF_HEALING_GEN)
							{
								// Healing val is a flat amount of HP per second, not a percent.
								AddHP(Time.deltaTime * ((BuffData)charData.buff[k]).val);
							}
							else if(((BuffData)charData.buff[k]).buffID == CodeDefine.BUFF_MUSCLEUP)
							{
								// Held at 1 while the buff lasts and set to 0 when it expires.
								charData.superArmorTime = 1;
							}
						}
					}
				}
			}

			// A run ends after RUN_TIME_MAX seconds and blocks the next run roll for
			// RUN_BRAVE_TIME (6 s); this check runs even while frozen.
			if(isRun && Time.time > runTimer)
			{
				isRun = false;
				runCheckTimer = Time.time + RUN_BRAVE_TIME;
				SetAIPattern(CodeDefine.AI_BASE);
			}
		}
		else
		{
			locationX = 0.0f;
			locationY = 0.0f;
			charAniCtrl.SetMoveLocation(locationX,locationY);
		}
	}

	/// <summary>
	/// Runs after Update each frame. Regeneration, cooldowns and the low-HP tint are skipped while
	/// paused; super armor counts down even while paused.
	/// </summary>
	void LateUpdate()
	{
		if(!btlCtrl.IsPause())
		{
			// hpGen is HP per second; AddHP keeps hp within 0..hpMax.
			AddHP(Time.deltaTime * charData.hpGen);

			// Cooldowns are clamped to exactly 0 because CheckCoolTime only accepts 0.
			if(charData.coolBase > 0.0f)
			{
				charData.coolBase -= Time.deltaTime;
				if(charData.coolBase < 0.0f)
				{
					charData.coolBase = 0.0f;
				}
			}
			
			if(charData.coolA1 > 0.0f)
			{
				charData.coolA1 -= Time.deltaTime;
				if(charData.coolA1 < 0.0f)
				{
					charData.coolA1 = 0.0f;
				}
			}
			
			if(charData.coolA2 > 0.0f)
			{
				charData.coolA2 -= Time.deltaTime;
				if(charData.coolA2 < 0.0f)
				{
					charData.coolA2 = 0.0f;
				}
			}
			
			if(charData.coolA3 > 0.0f)
			{
				charData.coolA3 -= Time.deltaTime;
				if(charData.coolA3 < 0.0f)
				{
					charData.coolA3 = 0.0f;
				}
			}
			
			// At or below 30% HP, green and blue swing between 0.4 and 0.8 while red stays 1, in
			// steps of 0.1 every 0.05 s, which is about one second per full cycle.
			if(charData.hp/charData.hpMax <= BASE_FREEZE_TIME)
			{
				if(Time.time > hpAniTimer)
				{
					hpAniTimer = Time.time + 0.05f;

					if(isHpAniUp == true)
					{
						hpAni += FREEZE_GAP;
						if(hpAni > 1.0f)
						{
							hpAni = 1.0f;
							isHpAniUp = false;
						}
					}
					else
					{
						hpAni -= FREEZE_GAP;
						if(hpAni < 0.0f)
						{
							hpAni = 0.0f;
							isHpAniUp = true;
						}
					}

					charAniCtrl.SetColor(1.0f,0.4f+(0.4f*hpAni),0.4f+(0.4f*hpAni),1.0f);
				}
			}
			else
			{
				// Above the threshold, the color is reset to white only if it is not white
				// already.
				if(!charAniCtrl.CheckColorWhite())
				{
					charAniCtrl.SetColor(CodeDefine.COLOR_WHITE);
				}
			}
		}

		if(charData.superArmorTime > 0.0f)
		{
			charData.superArmorTime -= Time.deltaTime;
			if(charData.superArmorTime < 0.0f)
			{
				charData.superArmorTime = 0.0f;
			}
		}
	}

	/// <summary>
	/// Rolls freezeTime from 0.3+val to 0.3+2*val, where val is 0.1 per step below difficulty 3.
	/// Example: difficulty 1 gives val 0.2 and 0.5 to 0.7 s; difficulty 3 gives exactly 0.3 s.
	/// </summary>
	public void SetFreezeTime()
	{
		float val = (3-BattleControl.GetDifficult()) * FREEZE_GAP;
		freezeTime = Random.Range(BASE_FREEZE_TIME+val,BASE_FREEZE_TIME+(val*2));
	}

	/// <summary>
	/// Switches the pattern and resets that pattern's state: the charge flags, the interval time or
	/// the zigzag end time; AI_BASE and AI_HEROGUARD need no reset.
	/// </summary>
	public void SetAIPattern(int pattern)
	{
		aiPattern = pattern;
		
		if(pattern == CodeDefine.AI_BASE)
		{

		}
		else if(pattern == CodeDefine.AI_CHARGE)
		{
			chargeTimer = 0.0f;
			isChargeMove = false;
		}
		else if(pattern == CodeDefine.AI_INTERVAL)
		{
			intervalTime = INTERVAL_TIME_MAX;
		}
		else if(aiPattern == CodeDefine.AI_ZIGZAG)
		{
			zigzagTimer = Time.time + ZIGZAG_TIME_MAX;
		}
		else if(aiPattern == CodeDefine.AI_HEROGUARD)
		{

		}
	}

	/// <summary>
	/// True when any character on another team is within BOT_RANGE of the hero horizontally;
	/// vertical distance is not considered, and an empty list gives false.
	/// </summary>
	bool CheckHeroPosition()
	{
		bool isRst = false;

		ArrayList tmp_list = btlCtrl.GetArrCharacters();

		for(int i=0;i<tmp_list.Count;i++)
		{
			GameObject go = (GameObject)tmp_list[i];
			if(go.GetComponent<CharData>().team != this.GetComponent<CharData>().team)
			{
				float posXTmp = GetLengthX(go,btlCtrl.GetPlayHero());
				if(posXTmp < BOT_RANGE)
				{
					isRst = true;
					break;
				}
			}
		}
		return isRst;
	}

	/// <summary>
	/// Tries the five AI skill slots in priority order, and the first DetectSkill success keeps its
	/// detectGO and useSkillIdx. Otherwise the basic attack is chosen against the nearest enemy by
	/// |dx|+|dy|.
	/// </summary>
	void SetAI()
	{
		// When a non-basic skill is still pending from the last decision, every DetectSkill call
		// returns false at once, so the fallback below replaces it with the basic attack.
		if(DetectSkill(charAI.skill1st,charAI.skill1stRate))
		{
			return;
		}
		else if(DetectSkill(charAI.skill2nd,charAI.skill2ndRate))
		{
			return;
		}
		else if(DetectSkill(charAI.skill3rd,charAI.skill3rdRate))
		{
			return;
		}
		else if(DetectSkill(charAI.skill4th,charAI.skill4thRate))
		{
			return;
		}
		else if(DetectSkill(charAI.skill5th,charAI.skill5thRate))
		{
			return;
		}

		// rangeX is reset to the basic attack's range here, since failed DetectSkill calls may
		// have left another skill's range in it.
		SetRange(charData.GetActiveIndex(0).skillInfo.id);

		GameObject detectGOTmp = null;

		// Sentinel distance; if it is unchanged after the loop, no enemy was found and detectGO
		// becomes null.
		float minLength = 100000000;

		ArrayList tmp_list = btlCtrl.GetArrCharacters();
		
		for(int i=0;i<tmp_list.Count;i++)
		{
			GameObject go = (GameObject)tmp_list[i];
			if(go.GetComponent<CharData>().team != this.GetComponent<CharData>().team)
			{
				float posXTmp = GetLengthX(go,this.gameObject);
				float posYTmp = GetLengthY(go,this.gameObject);
				if(minLength > posXTmp+posYTmp)
				{
					minLength = posXTmp+posYTmp;
					detectGOTmp = go;
				}
			}
		}

		if(minLength != 100000000)
		{
			detectGO = detectGOTmp;
			useSkillIdx = 0;
		}
		else
		{
			detectGO = null;
			useSkillIdx = 0;
		}
	}

	/// <summary>
	/// rangeX becomes the skill's aiRange plus the absolute hand offset; a zero sum keeps the
	/// previous rangeX. Example: aiRange 150 and handPosX -30 give 180.
	/// </summary>
	void SetRange(int skill_id)
	{
		float range = Xmls.Instance.activeEffects[ skill_id ].aiRange;
		range += Mathf.Abs(charData.handPosX);
		if(range != 0.0f)
		{
			rangeX = range;	
		}
	}

	/// <summary>
	/// Decides whether skill_idx should be used now and, on success, sets detectGO and useSkillIdx;
	/// a failure can still leave detectGO and rangeX changed.
	/// </summary>
	bool DetectSkill(int skill_idx,float rate)
	{
		if(detectGO != null && useSkillIdx !=0)
		{
			return false;
		}

		// rate is a percent turned into a threshold out of 1000. Example: rate 25 passes on values
		// 0 to 249, a 25% chance.
		if(Random.Range(0,1000) >= (int)(rate * ZIGZAG_CHECK_TIME))
		{
			return false;
		}

		CharacterSkill charSkill = charData.GetActiveIndex(skill_idx);
		
		// Only slots 0 to 3 can pass CheckCoolTime; any other index always fails here.
		if(!CheckCoolTime(skill_idx))
		{
			return false;
		}

		SetRange(charSkill.skillInfo.id);

		int type_skill = Xmls.Instance.activeEffects[ charSkill.skillInfo.id ].triggerType;
		// An enemy skill needs a positive range and picks the first enemy in list order within
		// rangeX and rangeY, not the nearest one.
		if(type_skill == CodeDefine.TGTSORT_ENEMY)
		{
			if(rangeX <= 0.0f)
			{		
				return false;
			}
			else
			{
				ArrayList tmp_list = btlCtrl.GetArrCharacters();

				for(int i=0;i<tmp_list.Count;i++)
				{
					GameObject go = (GameObject)tmp_list[i];
					if(go.GetComponent<CharData>().team != this.GetComponent<CharData>().team)
					{
						if(GetLengthX(go,this.gameObject) <= rangeX && GetLengthY(go,this.gameObject) <= rangeY)
						{
							detectGO = go;
							useSkillIdx = skill_idx;
							return true;
						}
					}
				}
				return false;
			}
		}
		else if(type_skill == CodeDefine.TGTSORT_FRIEND)
		{
			// A friend skill with no range targets this bot itself.
			if(rangeX <= 0.0f)
			{
				detectGO = this.gameObject;
				useSkillIdx = skill_idx;
				return true;
			}
			else
			{
				ArrayList tmp_list = btlCtrl.GetArrCharacters();

				for(int i=0;i<tmp_list.Count;i++)
				{
					GameObject go = (GameObject)tmp_list[i];
					// The same team includes this bot. Only SKILL_HEALING, or SKILL_BOTHEALING on
					// a bot-type ally, can succeed, and only for an ally whose HP ratio is below
					// the effect's aiHpRate; any other friend skill with a range returns false.
					if(go.GetComponent<CharData>().team == this.GetComponent<CharData>().team)
					{
						if(GetLengthX(go,this.gameObject) <= rangeX
								&& Xmls.Instance.activeEffects[ charSkill.skillInfo.id ].aiHpRate > go.GetComponent<CharData>().hp/go.GetComponent<CharData>().hpMax)
						{
							//힐
							if(charSkill.skillInfo.id == CodeDefine.SKILL_HEALING)
							{
								detectGO = go;
								useSkillIdx = skill_idx;
								return true;
							}
							//봇 힐
							else if(charSkill.skillInfo.id == CodeDefine.SKILL_BOTHEALING)
							{
								if(go.GetComponent<CharData>().charType == CodeDefine.CHARTYPE_BOT
									|| go.GetComponent<CharData>().charType == CodeDefine.CHARTYPE_ENEMYBOT)
								{
									detectGO = go;
									useSkillIdx = skill_idx;
									return true;
								}
							}
						}
					}
				}
				return false;
			}
		}
		else if(type_skill == CodeDefine.TGTSORT_MYSELF)
		{
			// Dash sets detectGO to the last enemy in list order, then allows the dash only away
			// from the map edges.
			if(charSkill.skillInfo.id == CodeDefine.SKILL_DASH)
			{
				ArrayList tmp_list = btlCtrl.GetArrCharacters();

				for(int i=0;i<tmp_list.Count;i++)
				{
					GameObject go = (GameObject)tmp_list[i];
					if(go.GetComponent<CharData>().team != this.GetComponent<CharData>().team)
					{
						detectGO = go;
					}
				}
				
				if(this.GetComponent<Transform>().position.x > btlCtrl.GetMapLimitStartW()+runArea)
				{
					if(this.GetComponent<Transform>().position.x < btlCtrl.GetMapLimitEndW()-runArea)
					{
						// Above runHpRate, dash when the enemy is within runDetect, or, if
						// runDetect is not positive, when the enemy is farther than 1.5*rangeX
						// (rangeX 200 needs over 300); at or below runHpRate, always dash.
						if(charAI.runHpRate < this.GetComponent<CharData>().hp/this.GetComponent<CharData>().hpMax)
						{
							if(charAI.runDetect > 0.0f)
							{
								if(GetLengthX(detectGO,this.gameObject) <= charAI.runDetect)
								{
									detectGO = this.gameObject;
									useSkillIdx = skill_idx;
									return true;
								}
							}
							else
							{
								if(GetLengthX(detectGO,this.gameObject) > rangeX*1.5f)
								{
									detectGO = this.gameObject;
									useSkillIdx = skill_idx;
									return true;
								}
							}
						}
						else
						{
							detectGO = this.gameObject;
							useSkillIdx = skill_idx;
							return true;
						}
					}
				}
				return false;
			}
			else if(charSkill.skillInfo.id == CodeDefine.SKILL_BACKSTEP)
			{
				// Backstep also uses the last enemy, and additionally needs it within rangeY
				// vertically; above runHpRate with runDetect not positive, it fires when the enemy
				// is closer than HERO_BASE_GAP_X (200).
				ArrayList tmp_list = btlCtrl.GetArrCharacters();
				
				for(int i=0;i<tmp_list.Count;i++)
				{
					GameObject go = (GameObject)tmp_list[i];
					if(go.GetComponent<CharData>().team != this.GetComponent<CharData>().team)
					{
						detectGO = go;
					}
				}
				
				if(this.GetComponent<Transform>().position.x > btlCtrl.GetMapLimitStartW()+runArea)
				{
					//거리 가까우면
					if(this.GetComponent<Transform>().position.x < btlCtrl.GetMapLimitEndW()-runArea
					   && rangeY > GetLengthY(detectGO,this.gameObject))
					{
						if(charAI.runHpRate < this.GetComponent<CharData>().hp/this.GetComponent<CharData>().hpMax)
						{
							if(charAI.runDetect > 0.0f)
							{
								if(GetLengthX(detectGO,this.gameObject) <= charAI.runDetect)
								{
									detectGO = this.gameObject;
									useSkillIdx = skill_idx;
									return true;
								}
							}
							else
							{
								if(GetLengthX(detectGO,this.gameObject) < HERO_BASE_GAP_X)
								{
									detectGO = this.gameObject;
									useSkillIdx = skill_idx;
									return true;
								}
							}
						}
						else
						{
							detectGO = this.gameObject;
							useSkillIdx = skill_idx;
							return true;
						}
					}
				}
				return false;
			}
			else
			{
				// Any other self skill, and any other trigger type below, is always accepted with
				// this bot as the target.
				detectGO = this.gameObject;
				useSkillIdx = skill_idx;
				return true;
			}
		}
		else
		{
			detectGO = this.gameObject;
			useSkillIdx = skill_idx;
			return true;
		}
	}

	/// <summary>
	/// Uses the pending slot only if the bot has zero height, the slot's cooldown is ready and it
	/// is not stunned. Dash and backstep need the bot unbound; other skills need it unsilenced and
	/// the target strictly inside rangeX and rangeY, unless rangeX is 0.
	/// </summary>
	void RunSkill()
	{
		if(charAniCtrl.GetHeight() == 0.0f)
		{
			if(CheckCoolTime(useSkillIdx))
			{
				if(!charAniCtrl.GetIsStun())
				{
					// Branches on the id of the skill BattleControl returns for this slot.
					int char_skill_id = btlCtrl.ReturnSkill(this.gameObject,useSkillIdx,0).skillInfo.id;
					if(char_skill_id == CodeDefine.SKILL_DASH)
					{
						if(!charAniCtrl.GetIsBind())
						{
							if(charAI.runHpRate < this.GetComponent<CharData>().hp/this.GetComponent<CharData>().hpMax)
							{
								if(charAI.runDetect > 0.0f)
								{
									if(GetLengthX(detectGO,this.gameObject) <= charAI.runDetect)
									{
										// Dash faces away from detectGO: LEFT when detectGO has
										// the larger x, RIGHT otherwise, including equal x. Above
										// runHpRate, the facing changes only when runDetect is
										// positive and detectGO is within it.
										if(this.gameObject.transform.position.x < detectGO.transform.position.x)
										{
											charAniCtrl.SetHeadLocation(CodeDefine.LEFT);
										}
										else
										{
											charAniCtrl.SetHeadLocation(CodeDefine.RIGHT);
										}
									}
								}
							}
							else
							{
								if(this.gameObject.transform.position.x < detectGO.transform.position.x)
								{
									charAniCtrl.SetHeadLocation(CodeDefine.LEFT);
								}
								else
								{
									charAniCtrl.SetHeadLocation(CodeDefine.RIGHT);
								}
							}

							SetAction(btlCtrl.ReturnSkillAction(this.gameObject,useSkillIdx,0),
							          btlCtrl.ReturnSkill(this.gameObject,useSkillIdx,0),true,useSkillIdx);
						}
					}
					else if(char_skill_id == CodeDefine.SKILL_BACKSTEP)
					{
						if(!charAniCtrl.GetIsBind())
						{
							// Backstep faces toward detectGO: RIGHT when detectGO has the larger
							// x.
							if(this.gameObject.transform.position.x < detectGO.transform.position.x)
							{
								charAniCtrl.SetHeadLocation(CodeDefine.RIGHT);
							}
							else
							{
								charAniCtrl.SetHeadLocation(CodeDefine.LEFT);
							}

							SetAction(btlCtrl.ReturnSkillAction(this.gameObject,useSkillIdx,0),
							          btlCtrl.ReturnSkill(this.gameObject,useSkillIdx,0),true,useSkillIdx);
						}
					}
					else
					{
						if(!charAniCtrl.GetIsSilence())
						{
							// A zero rangeX skips the distance test.
							if(rangeX == 0.0f)
							{
								SetAction(btlCtrl.ReturnSkillAction(this.gameObject,useSkillIdx,0),
								          btlCtrl.ReturnSkill(this.gameObject,useSkillIdx,0),useSkillIdx!=0,useSkillIdx);
							}
							else if(rangeX > GetLengthX(detectGO,this.gameObject) && rangeY > GetLengthY(detectGO,this.gameObject))
							{
								bool isCommander = false;
								//기본공격일때 냉철한 계산 유무 확인
								if(useSkillIdx == 0)
								{
									// skillGenRate is a percent chance per basic attack to add the
									// COMMANDER buff; while that buff is on, the basic attack
									// becomes an EARTHBREAK action with isSkill false. The check
									// for an existing buff runs only when skillGenRate is
									// non-zero.
									if(charData.skillGenRate != 0.0f)
									{
										if(Random.Range(0,1000) < charData.skillGenRate*ZIGZAG_CHECK_TIME)
										{
											isCommander = true;

											//지휘관
											btlCtrl.AddBuff(this.gameObject,CodeDefine.BUFF_COMMANDER,
															false,CodeDefine.PASSIVE_COMMANDER,0,
															Xmls.Instance.passiveEffects[ CodeDefine.PASSIVE_COMMANDER ].buffDuration,
															btlCtrl.ReturnBuffScale(charData.sizeType,CodeDefine.BUFF_COMMANDER));
										}

										//지휘관
										if(charData.buff != null && charData.buff.Count > 0)
										{
											for(int i=charData.buff.Count-1;i>=0;i--)
											{
												if(((BuffData)charData.buff[i]).buffID == CodeDefine.BUFF_COMMANDER)
												{
													isCommander = true;
													break;
												}
											}
										}
									}

									if(isCommander)
									{
										// useSkillIdx points at EARTHBREAK's slot only to fetch
										// its action; it is cleared again after the attempt.
										useSkillIdx = charData.GetActiveIDToIndex(CodeDefine.SKILL_EARTHBREAK);
										
										SetAction(btlCtrl.ReturnSkillAction(this.gameObject,useSkillIdx,0),
										          charData.GetActive(CodeDefine.SKILL_EARTHBREAK),false,0);
									}
									else
									{
										SetAction(btlCtrl.ReturnSkillAction(this.gameObject,useSkillIdx,0),
										          btlCtrl.ReturnSkill(this.gameObject,useSkillIdx,0),useSkillIdx!=0,useSkillIdx);
									}
								}
								else
								{
									SetAction(btlCtrl.ReturnSkillAction(this.gameObject,useSkillIdx,0),
									          btlCtrl.ReturnSkill(this.gameObject,useSkillIdx,0),useSkillIdx!=0,useSkillIdx);
								}
							}
						}
					}
				}

				// Cleared after every attempt once the cooldown was ready, even when nothing fired
				// because of stun, bind, silence or range; Update reads this to choose the shorter
				// delay.
				useSkillIdx = 0;
			}
		}
	}

	/// <summary>
	/// Steers toward detectGO between decisions, horizontally until within rangeX of it and
	/// vertically until within rangeY. A running bot moves the opposite way horizontally. Movement
	/// is cut into move and wait phases and kept inside a screen band around the hero's base Y.
	/// </summary>
	void MoveAI()
	{
		posX = this.GetComponent<Transform>().position.x;
		// The height is subtracted so posY is the ground position even while in the air.
		posY = this.GetComponent<Transform>().position.y - (charAniCtrl.GetHeight());
		posZ = this.GetComponent<Transform>().position.z;

		if(detectGO != null)
		{
			Vector3 tgtPos = detectGO.GetComponent<Transform>().position;

			if(charAniCtrl.GetHeight() == 0)
			{
				// Moves to enter the band from target x - rangeX to target x + rangeX, with no
				// horizontal movement inside it. Example: target at 500 with rangeX 180: a bot at
				// 700 moves left, and one at 400 stays.
				if(posX > (tgtPos.x+rangeX))
				{
					locationX = -1.0f;
				}
				else if(posX < (tgtPos.x-rangeX))
				{
					locationX = 1.0f;
				}
				else
				{
					locationX = 0.0f;
				}

				// Vertical alignment starts only once within moveDetect horizontally; farther
				// away, the bot moves only along x.
				if(GetLengthX(detectGO,this.gameObject) < charAI.moveDetect)
				{
					if(posY > tgtPos.y+rangeY)
					{
						locationY = -1.0f;
					}
					else if(posY < tgtPos.y-rangeY)
					{
						locationY = 1.0f;
					}
					else
					{
						locationY = 0.0f;
					}
				}
				else
				{
					locationY = 0.0f;
				}
			}
			else
			{
				locationX = 0.0f;
				locationY = 0.0f;
			}

			if(isRun)
			{
				// Running reverses the horizontal direction, moving away from the target.
				locationX *= -1.0f;
			}

			// Facing follows movement; when there is no horizontal movement, the bot faces the
			// target.
			if(locationX < 0)
			{
				charAniCtrl.SetHeadLocation(CodeDefine.LEFT);
			}
			else if(locationX > 0)
			{
				charAniCtrl.SetHeadLocation(CodeDefine.RIGHT);
			}
			else
			{
				if(posX > tgtPos.x)
				{
					charAniCtrl.SetHeadLocation(CodeDefine.LEFT);
				}
				else if(posX < tgtPos.x)
				{
					charAniCtrl.SetHeadLocation(CodeDefine.RIGHT);
				}
			}
		}
		else
		{
			locationX = 0.0f;
			locationY = 0.0f;

			// With no target, the bot stands still; team CodeDefine.FRIEND faces RIGHT and any
			// other team LEFT.
			if(this.GetComponent<CharData>().team == CodeDefine.FRIEND)
			{
				charAniCtrl.SetHeadLocation(CodeDefine.RIGHT);
			}
			else
			{
				charAniCtrl.SetHeadLocation(CodeDefine.LEFT);
			}
		}

		// In the air, the bot faces the hero, overriding the facing set above.
		if(charAniCtrl.GetHeight() != 0.0f)
		{
			if(this.gameObject.transform.position.x < btlCtrl.GetPlayHero().transform.position.x)
			{
				charAniCtrl.SetHeadLocation(CodeDefine.RIGHT);
			}
			else
			{
				charAniCtrl.SetHeadLocation(CodeDefine.LEFT);
			}
		}

		//이동 제어
		if(movingTime > 0.0f)
		{
			// The move phase counts down, and when it drops below zero the wait phase starts from
			// waitngTimer. Example: movingTimer 2.5 and waitngTimer 1.0 give 2.5 s moving, then 1
			// s standing, repeating while MoveAI keeps being called.
			movingTime -= Time.deltaTime;
			if(movingTime < 0.0f)
			{
				movingTime = 0.0f;
				waitngTime = waitngTimer;
			}
		}
		else
		{
			// In the wait phase, all movement is suppressed until waitngTime runs out; then the
			// move phase restarts.
			locationX = 0.0f;
			locationY = 0.0f;

			if(waitngTime > 0.0f)
			{
				waitngTime -= Time.deltaTime;
				if(waitngTime < 0.0f)
				{
					waitngTime = 0.0f;
					movingTime = movingTimer;
				}
			}
		}

		//준비전 경계 넘어가면 이동 제거
		if(posY + locationY < (btlCtrl.GetPlayHeroBasePosY() - btlCtrl.GetScreenOffsetDown()))
		{
			// The next step (posY plus the ±1 direction) must stay between the hero base Y minus
			// GetScreenOffsetDown and the hero base Y plus GetScreenOffsetUp. Outside that band,
			// the bot is pushed back in, overriding the chosen y direction and even the wait
			// phase.
			locationY = 1.0f;
		}
		if(posY + locationY > (btlCtrl.GetPlayHeroBasePosY() + btlCtrl.GetScreenOffsetUp()))
		{
			locationY = -1.0f;
		}

		// While frozen, the action is left alone but the movement vector is still sent.
		if(!charAniCtrl.IsFreeze())
		{
			if(locationX == 0.0f && locationY == 0.0f)
			{
				SetAction(CodeDefine.STAND,null,false,0);
			}
			else
			{
				SetAction(CodeDefine.MOVE,null,false,0);
			}
		}
		
		charAniCtrl.SetMoveLocation(locationX,locationY);
	}

	/// <summary>
	/// Walks straight to tgt_pos with no range band and no move or wait phases. y settles within
	/// ±1, while x has no tolerance, so the guard code's ±5 arrival test is what stops it.
	/// </summary>
	void PositionMoveAI(Vector3 tgt_pos)
	{
		posX = this.GetComponent<Transform>().position.x;
		posY = this.GetComponent<Transform>().position.y - (charAniCtrl.GetHeight());
		posZ = this.GetComponent<Transform>().position.z;

		if(charAniCtrl.GetHeight() == 0)
		{
			if(posX > (tgt_pos.x))
			{
				locationX = -1.0f;
			}
			else if(posX < (tgt_pos.x))
			{
				locationX = 1.0f;
			}
			else
			{
				locationX = 0.0f;
			}
			
			if(posY > tgt_pos.y+1)
			{
				locationY = -1.0f;
			}
			else if(posY < tgt_pos.y-1)
			{
				locationY = 1.0f;
			}
			else
			{
				locationY = 0.0f;
			}
		}
		else
		{
			locationX = 0.0f;
			locationY = 0.0f;
		}

		if(locationX < 0)
		{
			charAniCtrl.SetHeadLocation(CodeDefine.LEFT);
		}
		else if(locationX > 0)
		{
			charAniCtrl.SetHeadLocation(CodeDefine.RIGHT);
		}
		else
		{
			if(posX > tgt_pos.x)
			{
				charAniCtrl.SetHeadLocation(CodeDefine.LEFT);
			}
			else if(posX < tgt_pos.x)
			{
				charAniCtrl.SetHeadLocation(CodeDefine.RIGHT);
			}
		}
		
		if(charAniCtrl.GetHeight() != 0.0f)
		{
			if(this.gameObject.transform.position.x < btlCtrl.GetPlayHero().transform.position.x)
			{
				charAniCtrl.SetHeadLocation(CodeDefine.RIGHT);
			}
			else
			{
				charAniCtrl.SetHeadLocation(CodeDefine.LEFT);
			}
		}

		//준비전 경계 넘어가면 이동 제거
		if(posY + locationY < (btlCtrl.GetPlayHeroBasePosY() - btlCtrl.GetScreenOffsetDown()))
		{
			locationY = 1.0f;
		}
		if(posY + locationY > (btlCtrl.GetPlayHeroBasePosY() + btlCtrl.GetScreenOffsetUp()))
		{
			locationY = -1.0f;
		}

		if(!charAniCtrl.IsFreeze())
		{
			if(locationX == 0.0f && locationY == 0.0f)
			{
				SetAction(CodeDefine.STAND,null,false,0);
			}
			else
			{
				SetAction(CodeDefine.MOVE,null,false,0);
			}
		}
		
		charAniCtrl.SetMoveLocation(locationX,locationY);
	}

	/// <summary>
	/// Holds a distance of rangeX plus intervalOffSet from detectGO: it walks toward the target
	/// when farther and away when closer, and always faces the target; y aligns within ±5.
	/// </summary>
	void IntervalMoveAI()
	{
		posX = this.GetComponent<Transform>().position.x;
		posY = this.GetComponent<Transform>().position.y - (charAniCtrl.GetHeight());
		posZ = this.GetComponent<Transform>().position.z;

		if(detectGO != null)
		{
			Vector3 tgtPos = detectGO.GetComponent<Transform>().position;

			
			if(charAniCtrl.GetHeight() == 0)
			{
				if(posX < (tgtPos.x))
				{
					// Example: with rangeX 180 and offset 100, a bot 300 to the left of the target
					// moves right, and one 200 to the left moves left.
					if(Mathf.Abs(posX-tgtPos.x) > rangeX+intervalOffSet)
					{
						locationX = 1.0f;
					}
					else
					{
						locationX = -1.0f;
					}
				}
				else if(posX > (tgtPos.x))
				{
					if(Mathf.Abs(posX-tgtPos.x) > rangeX+intervalOffSet)
					{
						locationX = -1.0f;
					}
					else
					{
						locationX = 1.0f;
					}
				}
				else
				{
					locationX = 0.0f;
				}
				
				if(posY > tgtPos.y+5)
				{
					locationY = -1.0f;
				}
				else if(posY < tgtPos.y-5)
				{
					locationY = 1.0f;
				}
				else
				{
					locationY = 0.0f;
				}
			}
			else
			{
				locationX = 0.0f;
				locationY = 0.0f;
			}

			if(posX > tgtPos.x)
			{
				charAniCtrl.SetHeadLocation(CodeDefine.LEFT);
			}
			else if(posX < tgtPos.x)
			{
				charAniCtrl.SetHeadLocation(CodeDefine.RIGHT);
			}
		}
		else
		{
			locationX = 0.0f;
			locationY = 0.0f;
			
			if(this.GetComponent<CharData>().team == CodeDefine.FRIEND)
			{
				charAniCtrl.SetHeadLocation(CodeDefine.RIGHT);
			}
			else
			{
				charAniCtrl.SetHeadLocation(CodeDefine.LEFT);
			}
		}

		if(charAniCtrl.GetHeight() != 0.0f)
		{
			if(this.gameObject.transform.position.x < btlCtrl.GetPlayHero().transform.position.x)
			{
				charAniCtrl.SetHeadLocation(CodeDefine.RIGHT);
			}
			else
			{
				charAniCtrl.SetHeadLocation(CodeDefine.LEFT);
			}
		}
		
		//준비전 경계 넘어가면 이동 제거
		if(posY + locationY < (btlCtrl.GetPlayHeroBasePosY() - btlCtrl.GetScreenOffsetDown()))
		{
			locationY = 1.0f;
		}
		if(posY + locationY > (btlCtrl.GetPlayHeroBasePosY() + btlCtrl.GetScreenOffsetUp()))
		{
			locationY = -1.0f;
		}

		if(!charAniCtrl.IsFreeze())
		{
			if(locationX == 0.0f && locationY == 0.0f)
			{
				SetAction(CodeDefine.STAND,null,false,0);
			}
			else
			{
				SetAction(CodeDefine.MOVE,null,false,0);
			}
		}
		
		charAniCtrl.SetMoveLocation(locationX,locationY);

		//오프셋
		if(0.5f > this.GetComponent<CharData>().hp/this.GetComponent<CharData>().hpMax)
		{
			// Below 50% HP, the extra spacing is always 100.
			intervalOffSet = ZIGZAG_MAX_OFFSET_H;
		}
		else if(0.8f > this.GetComponent<CharData>().hp/this.GetComponent<CharData>().hpMax)
		{
			// From 50% to under 80% HP, the offset is set to 100 on every call and flips to 0 when
			// intervalOffsetTimer expires, so one call in each 0.6 s uses 0 spacing before it
			// returns to 100. At 80% HP or more, it keeps its last value.
			intervalOffSet = ZIGZAG_MAX_OFFSET_H;

			if(Time.time > intervalOffsetTimer)
			{
				intervalOffsetTimer = Time.time + 0.6f;
				
				if(intervalOffSet == ZIGZAG_MAX_OFFSET_H)
				{
					intervalOffSet = 0.0f;
				}
				else
				{
					intervalOffSet = ZIGZAG_MAX_OFFSET_H;
				}
			}
		}
	}

	/// <summary>
	/// Chases detectGO horizontally like MoveAI while weaving vertically around it, with
	/// zigzagOffset as the goal above (positive) or below (negative) the target's y. Reaching the
	/// goal, or ZIGZAG_CHANGE_TIME passing, rolls a new offset of 50 to 100 with the opposite sign.
	/// It shares MoveAI's move and wait phases and its screen band.
	/// </summary>
	void ZigzagMoveAI()
	{
		posX = this.GetComponent<Transform>().position.x;
		posY = this.GetComponent<Transform>().position.y - (charAniCtrl.GetHeight());
		posZ = this.GetComponent<Transform>().position.z;

		if(detectGO != null)
		{
			Vector3 tgtPos = detectGO.GetComponent<Transform>().position;
			
			if(charAniCtrl.GetHeight() == 0)
			{
				if(posX > (tgtPos.x+rangeX))
				{
					locationX = -1.0f;
				}
				else if(posX < (tgtPos.x-rangeX))
				{
					locationX = 1.0f;
				}
				else
				{
					locationX = 0.0f;
				}

				//위에서 아래로 내려옴
				if(zigzagOffset > 0)
				{
					// A positive offset means climbing until posY reaches the target y plus the
					// offset, then turning down.
					if(posY < (tgtPos.y+zigzagOffset))
					{
						locationY = 1.0f;
					}
					else
					{
						locationY = -1.0f;

						zigzagChangeTimer = Time.time + ZIGZAG_CHANGE_TIME;
						
						//위 아래 이동 체크
						if(zigzagOffset > 0)
						{
							zigzagOffset = -Random.Range(50.0f,ZIGZAG_MAX_OFFSET_H);
						}
						else
						{
							zigzagOffset = Random.Range(50.0f,ZIGZAG_MAX_OFFSET_H);
						}
					}
				}
				//아래서 위로 올라옴
				else
				{
					// A zero or negative offset, including the initial 0, means moving down until
					// posY reaches the target y plus the offset, then turning up.
					if(posY > (tgtPos.y+zigzagOffset))
					{
						locationY = -1.0f;
					}
					else
					{
						locationY = 1.0f;

						zigzagChangeTimer = Time.time + ZIGZAG_CHANGE_TIME;
						
						//위 아래 이동 체크
						if(zigzagOffset > 0)
						{
							zigzagOffset = -Random.Range(50.0f,ZIGZAG_MAX_OFFSET_H);
						}
						else
						{
							zigzagOffset = Random.Range(50.0f,ZIGZAG_MAX_OFFSET_H);
						}
					}
				}
			}
			else
			{
				locationX = 0.0f;
				locationY = 0.0f;
			}
			
			if(locationX < 0)
			{
				charAniCtrl.SetHeadLocation(CodeDefine.LEFT);
			}
			else if(locationX > 0)
			{
				charAniCtrl.SetHeadLocation(CodeDefine.RIGHT);
			}
			else
			{
				if(posX > tgtPos.x)
				{
					charAniCtrl.SetHeadLocation(CodeDefine.LEFT);
				}
				else if(posX < tgtPos.x)
				{
					charAniCtrl.SetHeadLocation(CodeDefine.RIGHT);
				}
			}
		}
		else
		{
			locationX = 0.0f;
			locationY = 0.0f;
			
			if(this.GetComponent<CharData>().team == CodeDefine.FRIEND)
			{
				charAniCtrl.SetHeadLocation(CodeDefine.RIGHT);
			}
			else
			{
				charAniCtrl.SetHeadLocation(CodeDefine.LEFT);
			}
		}

		if(charAniCtrl.GetHeight() != 0.0f)
		{
			if(this.gameObject.transform.position.x < btlCtrl.GetPlayHero().transform.position.x)
			{
				charAniCtrl.SetHeadLocation(CodeDefine.RIGHT);
			}
			else
			{
				charAniCtrl.SetHeadLocation(CodeDefine.LEFT);
			}
		}

		//이동 제어
		if(movingTime > 0)
		{
			movingTime -= Time.deltaTime;

			if(movingTime < 0.0f)
			{
				movingTime = 0.0f;
				waitngTime = waitngTimer;
			}
		}
		else
		{
			locationX = 0.0f;
			locationY = 0.0f;

			if(waitngTime > 0.0f)
			{
				waitngTime -= Time.deltaTime;
				
				if(waitngTime < 0.0f)
				{
					waitngTime = 0.0f;
					movingTime = movingTimer;
				}
			}
		}
		
		//준비전 경계 넘어가면 이동 제거
		if(posY + locationY < (btlCtrl.GetPlayHeroBasePosY() - btlCtrl.GetScreenOffsetDown()))
		{
			locationY = 1.0f;
		}
		if(posY + locationY > (btlCtrl.GetPlayHeroBasePosY() + btlCtrl.GetScreenOffsetUp()))
		{
			locationY = -1.0f;
		}

		if(!charAniCtrl.IsFreeze())
		{
			if(locationX == 0.0f && locationY == 0.0f)
			{
				SetAction(CodeDefine.STAND,null,false,0);
			}
			else
			{
				SetAction(CodeDefine.MOVE,null,false,0);
			}
		}
		
		charAniCtrl.SetMoveLocation(locationX,locationY);

		// The sign also flips every ZIGZAG_CHANGE_TIME seconds even if the goal height is never
		// reached; reaching the goal resets this timer.
		if(Time.time > zigzagChangeTimer)
		{
			zigzagChangeTimer = Time.time + ZIGZAG_CHANGE_TIME;
			
			//위 아래 이동 체크
			if(zigzagOffset > 0)
			{
				zigzagOffset = -Random.Range(50.0f,ZIGZAG_MAX_OFFSET_H);
			}
			else
			{
				zigzagOffset = Random.Range(50.0f,ZIGZAG_MAX_OFFSET_H);
			}
		}
	}

	/// <summary>
	/// Absolute x distance; a null target gives the sentinel 100000000, so "within range" tests
	/// fail and "farther than" tests pass.
	/// </summary>
	public float GetLengthX(GameObject tgt_go,GameObject base_go)
	{
		if(tgt_go == null)
		{
			return 100000000;
		}

		float val = tgt_go.GetComponent<Transform>().position.x - base_go.GetComponent<Transform>().position.x;
		if(val < 0.0f)
		{
			val *= -1.0f;
		}
		return val;
	}

	/// <summary>
	/// Same as GetLengthX, for y.
	/// </summary>
	public float GetLengthY(GameObject tgt_go,GameObject base_go)
	{
		if(tgt_go == null)
		{
			return 100000000;
		}

		float val = tgt_go.GetComponent<Transform>().position.y - base_go.GetComponent<Transform>().position.y;
		if(val < 0.0f)
		{
			val *= -1.0f;
		}
		return val;
	}

	/// <summary>
	/// Swaps the animation set to soldier char_id, using its bundle pack and BattleControl's bot
	/// path; it fetches btlCtrl and charAniCtrl itself if they are null.
	/// </summary>
	public void ChangeCharacter(int char_id)
	{
		if(btlCtrl == null)
		{
			btlCtrl = GameObject.Find("BattleControl").GetComponent<BattleControl>();
		}

		if(charAniCtrl == null)
		{
			charAniCtrl = this.GetComponent<CharacterAniController>();
		}

		charAniCtrl.ChangeAniCollection(Xmls.Instance.soldierNames[ char_id ].bundlePack,btlCtrl.ReturnBotPath(char_id),true);
	}

	/// <summary>
	/// A slot is ready only when its cooldown is exactly 0, which LateUpdate's clamping makes
	/// reachable; slot 0 is coolBase, slots 1 to 3 are coolA1 to coolA3, and any other index is
	/// never ready.
	/// </summary>
	private bool CheckCoolTime(int btn_idx)
	{
		if(btn_idx == 0)
		{
			if(charData.coolBase == 0.0f)
			{
				return true;
			}
			return false;
		}
		else if(btn_idx == 1)
		{
			if(charData.coolA1 == 0.0f)
			{
				return true;
			}
			return false;
		}
		else if(btn_idx == 2)
		{
			if(charData.coolA2 == 0.0f)
			{
				return true;
			}
			return false;
		}
		else if(btn_idx == 3)
		{
			if(charData.coolA3 == 0.0f)
			{
				return true;
			}
			return false;
		}

		return false;

	}

	/// <summary>
	/// Every action request in this class passes through here; a stunned bot is forced to STAND
	/// whatever action was requested.
	/// </summary>
	public void SetAction(int act_code,CharacterSkill skill,bool isSkill,int skill_btn_idx)
	{
		
		if(!charAniCtrl.GetIsStun())
		{
			charAniCtrl.SetAniAction(act_code,skill,isSkill,skill_btn_idx);
		}
		else
		{
			charAniCtrl.SetAniAction(CodeDefine.STAND,null,false,0);
		}
	}

	/// <summary>
	/// Adds val, which is negative for damage, and clamps hp to 0..hpMax. Example: hp 95, hpMax 100
	/// and val 10 give 100.
	/// </summary>
	public void AddHP(float val)
	{
		charData.hp += val;
		if(charData.hp > charData.hpMax)
		{
			charData.hp = charData.hpMax;
		}

		if(charData.hp < 0.0f)
		{
			charData.hp = 0.0f;
		}
	}

	/// <summary>
	/// Drops the references to scene objects and components when the bot is destroyed.
	/// </summary>
	void OnDestroy()
	{
		btlCtrl = null;
		
		detectGO = null;
		aniGO = null;
		charData = null;
		
		charAniCtrl = null;
	}
}
