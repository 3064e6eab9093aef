/*
 * Drives one battle character's motion and sprite animation each frame. It steps the character
 * across the map inside limits supplied by BattleControl, layers pushes and forced dashes over
 * ordinary steering, and simulates a hop by offsetting a child object while shrinking a shadow.
 * Update runs movement, action reset timers, alpha effects, gravity and the end checks for pushes
 * and force moves, in that order; LateUpdate counts down immunity and cooldowns. Other components
 * feed it through SetMoveLocation, SetMoveForce, PushCharacter and SetAniAction, and the clip
 * callbacks that SetAniAction attaches launch skills, dashes and cooldowns. The BattleControl
 * reference is looked up lazily, so nothing moves until it exists.
 */
using UnityEngine;

public class CharacterAniController : MonoBehaviour {

	/// <summary>
	/// Found by name in Update rather than in Start; until it is found, Update returns before doing
	/// anything, while Move, Gravity, PushCharacter and SetPosition read it directly.
	/// </summary>
	private BattleControl btlCtrl;

	/// <summary>
	/// Set in Start only when the GameObject's name is exactly "Hero".
	/// </summary>
	private bool isPlayer;

	/// <summary>
	/// Object the push is measured against. While it is non-null, Move steers from it, skips the
	/// STAND/MOVE switching and leaves facing flips to the push branches.
	/// </summary>
	private GameObject  pushEft;
	private int    pushMode;
	/// <summary>
	/// A z of -1 marks that no push is in progress; Update writes -1 back when the push ends.
	/// </summary>
	private Vector3 pushStartPos = new Vector3(-1, -1, -1);
	/// <summary>
	/// Compared squared, with vertical distance doubled: range 40 ends a push once dx² + (2·dy)²
	/// &gt; 1600, e.g. dx 30 and dy 14 give 900 + 784 = 1684.
	/// </summary>
	private float pushRange   = 40.0f;
	private float pushPower    = 3.0f;
	/// <summary>
	/// Sum of each frame's squared step (dx² + (2·dy)²) added in Move and compared with pushRange²,
	/// so a push also ends after enough small steps even if the straight distance stays short.
	/// </summary>
	private float pushRangeCounter;

	/// <summary>
	/// During a force move, makes Move send the character opposite to its facing instead of along
	/// it.
	/// </summary>
	private bool    isReverseMove;
	/// <summary>
	/// Added to speedX when stepping; either component being nonzero marks a force move as active,
	/// and Update zeroes both when its range is used up.
	/// </summary>
	private float moveForceX;
	private float moveForceY;
	private Vector3 moveStartPos = new Vector3(-1, -1, -1);
	private float moveForceRange   = 40.0f;
	private float moveForceRangeCounter;

	/// <summary>
	/// When set, Update calls Destroy with a 0.2 s delay on each frame once destroyDuration has
	/// passed since SetAutoDestroy.
	/// </summary>
	private bool  isDestroy;
	private float startDestroyTime;
	private float destroyDuration = 0.1f;

	/// <summary>
	/// Current action. Update returns HIT to STAND after hitResetTime and attack, skill and buff
	/// actions after atkResetTime, if the clip completion callback has not already done so.
	/// </summary>
	private int actCode;
	private int skillCode;
	private int skillBtnIndex;

	/// <summary>
	/// The four channels are kept separately and always written together to the sprite, so tint
	/// changes keep the current alpha and alpha effects keep the current tint.
	/// </summary>
	private float colorR = 1.0f;
	private float colorG = 1.0f;
	private float colorB = 1.0f;
	private float colorA = 1.0f;
	/// <summary>
	/// Per-second speeds; each step multiplies the direction by deltaTime and by this speed plus
	/// the matching move force and speedBuff.
	/// </summary>
	public float speedX  = 280.0f;
	public float speedY =  140.0f;

	private CharacterSkill   runSkill;

	private tk2dAnimatedSprite animatedSprite;

	/// <summary>
	/// True while an attack, skill, buff or hit clip plays; it blocks facing changes and the
	/// STAND/MOVE switching in Move.
	/// </summary>
	private bool isFreeze;
	private float atkResetTime;
	private float hitResetTime;
	public static float GLOBAL_COOL = 1.0f;
	/// <summary>
	/// Counted down to 0 in LateUpdate and cleared when a HIT action starts.
	/// </summary>
	public float globalCoolTime;

	/// <summary>
	/// Reset to 0 when a HIT action starts.
	/// </summary>
	public int  roopSkillCount;

	/// <summary>
	/// Chooses the per-frame alpha effect in Update; blinkAni cycles 0 to 5, with 0 to 2 drawn
	/// opaque and 3 to 5 at 0.3.
	/// </summary>
	public int  alphaMode;
	public float alpha;
	public int  blinkAni;

	// Height Position.
	private float firstPosY;
	/// <summary>
	/// Visual height above the ground; it is applied to the "Height" child, not to this transform.
	/// While it is nonzero, Update forces the Hit clip unless a SKILL runs.
	/// </summary>
	private float height;
	/// <summary>
	/// Added to height each Gravity step and then lowered by 1, giving a rise and fall.
	/// </summary>
	private float hForce;

	/// <summary>
	/// Snapshot of the position at the start of Move, and the translation Move applies this frame.
	/// </summary>
	private float posX;
	private float posY;
	private float posZ;
	private float moveX;
	private float moveY;
	private float moveZ;
	/// <summary>
	/// Direction multipliers for this frame: from SetMoveLocation (already scaled by moveSpd), or
	/// overwritten by force moves and pushes.
	/// </summary>
	private float locationX;
	private float locationY;
	/// <summary>
	/// LEFT or RIGHT; at idle Move maps LEFT to localScale.x = 1 and RIGHT to -1.
	/// </summary>
	private int  headLocation;

	/// <summary>
	/// Stun or bind makes SetMoveLocation and SetMoveForce zero movement. Stun turns any action
	/// other than HIT or DEAD into STAND, and silence turns skill actions into STAND.
	/// </summary>
	private bool isBind;
	private bool isSilence;
	private bool isStun;

	public float speedBuff;

	/// <summary>
	/// Seconds of immunity; while it counts down in LateUpdate the character blinks.
	/// </summary>
	private float immuneTime;
	private float missCoolTime;

	private GameObject shadowGO;
	private GameObject heightGO;

	/// <summary>
	/// Keeps the boss landing effects from repeating; it is cleared again only after height rises
	/// above 60.
	/// </summary>
	private bool isBossFall;

	/// <summary>
	/// Caches the sprite on the "Character" child and the "Height" and "Shadow" children; the last
	/// two may be missing, and Gravity checks for that.
	/// </summary>
	private void Start () {
		GameObject charGO = Utility.FindGameObject(gameObject, "Character");
		animatedSprite    = charGO.GetComponent<tk2dAnimatedSprite>();
		firstPosY         = GetComponent<Transform>().position.y;
		if (gameObject.name == "Hero") {
			isPlayer = true;
		}

		heightGO = Utility.FindGameObject(gameObject, "Height");
		shadowGO = Utility.FindGameObject(gameObject, "Shadow");
	}
	
	private void Update () {
		if (btlCtrl == null) {
			GameObject obj = GameObject.Find("BattleControl");
			if (obj != null) {
				btlCtrl = GameObject.Find ("BattleControl").GetComponent<BattleControl> ();
			} else {
				return;
			}
		}
		// A freeze pause stops only Move; action timers, alpha effects, gravity and the end checks
		// below still run.
		if (btlCtrl.IsFreezePause() == false) {
			Move ();
		}

		// Setting actCode to STAND first makes SetAniAction's change check pass, so on every
		// airborne frame the Hit clip restarts and hitResetTime moves 0.1 s ahead.
		if (height != 0) {
			if (actCode != CodeDefine.SKILL) {
				actCode = CodeDefine.STAND;
				SetAniAction (CodeDefine.HIT, null, false, 0);
			}
		} else {
			// On the ground, HIT ends 0.1 s after its last SetAniAction call and the attack-type
			// actions end 1 s after theirs; SKILL2 is not in this list, so only its clip
			// completion ends it.
			if (actCode == CodeDefine.HIT) {
				if (Time.time > hitResetTime) {
					hitResetTime = 0;
					actCode = CodeDefine.STAND;
					animatedSprite.Play ("Stand");
					isFreeze = false;
				}
			} else if (actCode == CodeDefine.ATTACK || actCode == CodeDefine.ATTACK2 || 
			           actCode == CodeDefine.ATTACK3 || actCode == CodeDefine.ATTACK4 ||
			           actCode == CodeDefine.SKILL || actCode == CodeDefine.BUFF) {
				if (Time.time > atkResetTime) {
					atkResetTime = 0;
					actCode = CodeDefine.STAND;
					animatedSprite.Play ("Stand");
					isFreeze = false;
				}
			}
		}

		// Alpha changes by 0.1 per frame, not per second: from 0 it is opaque after 10 frames, and
		// fade-out stays in its mode at alpha 0.
		if (alphaMode == CodeDefine.ALPHA_FADEIN) {
			alpha += 0.1f;
			if (alpha > 1.0f) {
				alpha = 1.0f;
			}
			SetAlpha(alpha);
			if (alpha >= 1.0f) {
				alphaMode = CodeDefine.ALPHA_NONE;
			}
		} else if (alphaMode == CodeDefine.ALPHA_FADEOUT) {
			alpha -= 0.1f;
			if (alpha < 0.0f) {
				alpha = 0.0f;
			}
			SetAlpha(alpha);
		} else if (alphaMode == CodeDefine.ALPHA_BLINK) {
			blinkAni++;
			if (blinkAni > 5) {
				blinkAni = 0;
			}
			if (blinkAni < 3) {
				SetAlpha(1.0f);
			} else {
				SetAlpha(0.3f);
			}
		}

		Gravity ();

		// Push Character
		if (pushEft != null && pushStartPos.z != -1) {
			float dx = Mathf.Abs (pushStartPos.x - GetComponent<Transform> ().position.x);
			float dy = Mathf.Abs (pushStartPos.y - GetComponent<Transform> ().position.y);
			if ((dx * dx + ((dy * 2) * (dy * 2)) > pushRange * pushRange) || pushRangeCounter > pushRange * pushRange ) {
				pushStartPos.z = -1;
				pushEft = null;
				if (GetComponent<EnemyAI>() != null) {
					GetComponent<EnemyAI>().SetAction(CodeDefine.STAND, null, false, 0);
				}
			}
		}

		// Move force
		if (moveForceX != 0 || moveForceY != 0) {
			float dx = Mathf.Abs (moveStartPos.x - GetComponent<Transform> ().position.x);
			float dy = Mathf.Abs (moveStartPos.y - GetComponent<Transform> ().position.y);
			if ((dx * dx + ((dy * 2) * (dy * 2)) > moveForceRange * moveForceRange) || moveForceRangeCounter > moveForceRange * moveForceRange ) {
				moveForceX = 0;
				moveForceY = 0;				
			}
		}

		if (isDestroy == true && Time.time > startDestroyTime + destroyDuration) {
			Destroy(gameObject, 0.2f);
		}
	}

	/// <summary>
	/// Cooldowns are counted here, after Update. While immunity lasts the blink mode is set again
	/// each frame, and the value is clamped once it drops below 0.
	/// </summary>
	private void LateUpdate() {
		if (immuneTime > 0) {
			immuneTime -= Time.deltaTime;
			if (immuneTime < 0) {
				immuneTime = 0;
				SetAlphaMode(CodeDefine.ALPHA_NONE);
			} else {
				SetAlphaMode(CodeDefine.ALPHA_BLINK);
			}
		}

		if (missCoolTime > 0) {
			missCoolTime -= Time.deltaTime;
			if (missCoolTime < 0) {
				missCoolTime = 0;
			}
		}
		
		if (globalCoolTime > 0) {
			globalCoolTime -= Time.deltaTime;
			if (globalCoolTime < 0) {
				globalCoolTime = 0;
			}
		}
	}

	public void SetImmuneTime(float time) {
		immuneTime = time;
	}

	public float GetImmuneTime() {
		return immuneTime;
	}
	
	public void SetMissCoolTime(float time) {
		missCoolTime = time;
	}
	
	public float GetMissCoolTime() {
		return missCoolTime;
	}

	public void SetIsBind(bool isBool) {
		isBind = isBool;
	}
	
	public bool GetIsBind() {
		return isBind;
	}
	
	public void SetIsSilence(bool isBool) {
		isSilence = isBool;
	}
	
	public bool GetIsSilence() {
		return isSilence;
	}
	
	public void SetIsStun(bool isBool) {
		isStun = isBool;
	}
	
	public bool GetIsStun() {
		return isStun;
	}

	public void SetSpeedBuff(float speed) {
		speedBuff = speed;
	}

	/// <summary>
	/// Example: input -1 with moveSpd 1.5 gives locationX -1.5, so Move steps -1.5 · deltaTime ·
	/// (280 + moveForceX + speedBuff).
	/// </summary>
	public void SetMoveLocation(float location_x, float location_y) {
		if (isStun == false && isBind == false) {
			locationX = location_x * GetComponent<CharData>().moveSpd;
			locationY = location_y * GetComponent<CharData>().moveSpd;
		} else {
			locationX = 0;
			locationY = 0;
		}
	}

	/// <summary>
	/// Records the start position and resets the counter so Update measures range from here. When
	/// stunned or bound, steering and any running force move are cleared instead.
	/// </summary>
	public void SetMoveForce(float x, float y, float range, bool isRvsMove) {
		if (isStun == false && isBind == false) {
			moveForceX = x;
			moveForceY = y;
			isReverseMove = isRvsMove;
			moveStartPos = new Vector3 (GetComponent<Transform> ().position.x, GetComponent<Transform> ().position.y, 
			                            GetComponent<Transform> ().position.z);
			moveForceRange = range;
			moveForceRangeCounter = 0;
		} else {
			locationX = 0;
			locationY = 0;
			moveForceX = 0;
			moveForceY = 0;
			isReverseMove = false;
			moveForceRange = 0;
			moveForceRangeCounter = 0;
		}
	}

	public bool GetIsForceMoving() {
		if (moveForceX != 0 || moveForceY != 0) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Ignored for heroes while BattleControl's jail count is nonzero and for any character with
	/// super armor time left; otherwise it starts a push from the current position and wakes enemy
	/// AI.
	/// </summary>
	public void PushCharacter(int mode, GameObject center_go, float power, float range) {
		if (GetComponent<CharData> ().charType == CodeDefine.CHARTYPE_HERO && btlCtrl.GetJailCount() != 0) {
			return;
		}
		
		if (GetComponent<CharData> ().superArmorTime != 0) {
			return;
		}

		pushMode = mode;
		pushEft = center_go;
		pushRangeCounter = 0;
		pushPower = power;
		pushStartPos = new Vector3 (GetComponent<Transform> ().position.x, GetComponent<Transform> ().position.y, GetComponent<Transform> ().position.z);
		pushRange = range;

		if (GetComponent<EnemyAI>() != null) {
			GetComponent<EnemyAI>().SetAwakeAI(true);
		}
	}

	/// <summary>
	/// A jailed hero returns before any step, including the depth correction.
	/// </summary>
	private void Move() {
		if (GetComponent<CharData> ().charType == CodeDefine.CHARTYPE_HERO && btlCtrl.GetJailCount() != 0) {
			return;
		}

		// Move
		posX = GetComponent<Transform> ().position.x;
		posY = GetComponent<Transform> ().position.y;
		posZ = GetComponent<Transform> ().position.z;
		// A force move overrides steering: x becomes ±1 from facing (flipped when reversed), and y
		// takes the sign of moveForceY; with moveForceY 0, locationY keeps its old value, which is
		// why the frame events zero it first.
		if (moveForceX != 0 || moveForceY != 0) {
			// Base on moveForce
			if (isReverseMove) {
				if (headLocation == CodeDefine.LEFT) {
					locationX = 1;	
				} else {
					locationX = -1;
				}
			} else {
				if (headLocation == CodeDefine.LEFT) {
					locationX = -1;	
				} else {
					locationX = 1;
				}
			}

			if (moveForceY < 0) {
				locationY = -1;
			} else if (moveForceY > 0) {
				locationY = 1;
			}
		} else {
			// Base on PushEft
			if (pushEft != null) {
				// Repulsion moves x away from the push center and gravity toward it. Hit pushes by
				// the sign of the pusher's scale instead. All three set y to the z gap divided by
				// 10: own z 5 and center z 3 give 0.2.
				if (pushMode == CodeDefine.PUSH_REPULSION) {
					if (pushEft.GetComponent<Transform> ().position.x < GetComponent<Transform> ().position.x) {
						locationX = 1;
					} else {
						locationX = -1;
					}
					locationX *= pushPower;
					locationY = (GetComponent<Transform> ().position.z - pushEft.GetComponent<Transform> ().position.z) / 10;
				}
				if (pushMode == CodeDefine.PUSH_GRAVITY) {
					if (pushEft.GetComponent<Transform> ().position.x < GetComponent<Transform> ().position.x) {
						locationX = 1;
					} else {
						locationX = -1;
					}
					locationX *= pushPower;
					locationY = (GetComponent<Transform> ().position.z - pushEft.GetComponent<Transform> ().position.z) / 10;
					locationX *= -1;
					locationY *= -1;
				} else if (pushMode == CodeDefine.PUSH_HIT) {
					if (pushEft.GetComponent<Transform> ().localScale.x < 0) {
						locationX = 1;
					} else {
						locationX = -1;
					}
					locationX *= pushPower;
					locationY = (GetComponent<Transform> ().position.z - pushEft.GetComponent<Transform> ().position.z) / 10;
				}
			}
		}

		// Example: push power 3, deltaTime 0.02, speedX 280 and no forces or buffs give dx1 = 16.8
		// and 282.24 per frame, so a range of 40 (1600) is passed on the sixth frame.
		if (pushEft != null) {
			float dx1 = Mathf.Abs (locationX * Time.deltaTime * (speedX + moveForceX + speedBuff));
			float dy1 = Mathf.Abs (locationY * Time.deltaTime * (speedY + moveForceY + speedBuff));
			pushRangeCounter += (dx1 * dx1 + ((dy1 * 2) * (dy1 * 2)));
		}
		if (moveForceX != 0 || moveForceY != 0) {
			float dx1 = Mathf.Abs (locationX * Time.deltaTime * (speedX + moveForceX + speedBuff));
			float dy1 = Mathf.Abs (locationY * Time.deltaTime * (speedY + moveForceY + speedBuff));
			moveForceRangeCounter += (dx1 * dx1 + ((dy1 * 2) * (dy1 * 2)));
		}
		
		// locationX
		if (locationX < 0) {
			// Inside the limit the step is speed based, with force moves getting no step while
			// past the right limit. Past the left limit the step is locationX times the overshoot:
			// limit 100, posX 90 and locationX -1 give moveX = 10, back to the limit.
			if (posX  > btlCtrl.GetMapLimitStartW() + btlCtrl.GetScreenOffsetLeft()) {
				moveX = locationX * Time.deltaTime * (speedX + moveForceX + speedBuff);
				if (posX > btlCtrl.GetMapLimitEndW() - btlCtrl.GetScreenOffsetRight() && moveForceX != 0) {
					moveX = 0;
				}
			} else {
				moveX = locationX * ((posX) -( btlCtrl.GetMapLimitStartW() + btlCtrl.GetScreenOffsetLeft()));
			}
			// Stop moveX
			if (posX - moveX < (btlCtrl.GetMapLimitStartW() + btlCtrl.GetScreenOffsetLeft())) {
				moveX = btlCtrl.GetMapLimitStartW() + btlCtrl.GetScreenOffsetLeft() - posX;
			}

			// Plain steering flips the scale to face left. Under a push the scale is made
			// positive, and under a force move the reverse flag is cleared, so the next frame's
			// direction comes from facing alone.
			if (isFreeze == false) {
				if (isReverseMove == false && pushEft == null) {
					if (headLocation != CodeDefine.LEFT) {
						headLocation = CodeDefine.LEFT;
						Vector3 scale = GetComponent<Transform>().localScale;
						scale.x *= -1;
						GetComponent<Transform>().localScale = scale;
					}
				} else {
					if (moveForceX != 0 || moveForceY != 0) {
						isReverseMove = false;
					} else {
						Vector3 scale = GetComponent<Transform>().localScale;
						if (scale.x < 0) {
							scale.x *= -1;
							GetComponent<Transform>().localScale = scale;
						}
					}
				}
			}
		} else if (locationX > 0) {
			// Move right
			if (posX < btlCtrl.GetMapLimitEndW() - btlCtrl.GetScreenOffsetRight()) {
				moveX = locationX * Time.deltaTime * (speedX + moveForceX + speedBuff);
				if (posX < btlCtrl.GetMapLimitStartW() + btlCtrl.GetScreenOffsetLeft() && moveForceX != 0) {
					moveX = 0;
				}
			} else {
				moveX = locationX * (btlCtrl.GetMapLimitEndW()  - btlCtrl.GetScreenOffsetRight() - posX);
			}
			// Stop moveX
			if (posX + moveX > btlCtrl.GetMapLimitEndW() - btlCtrl.GetScreenOffsetRight()) {
				moveX = btlCtrl.GetMapLimitEndW()  - btlCtrl.GetScreenOffsetRight() - posX;
			}

			if (isFreeze == false) {
				if (isReverseMove == false && pushEft == null) {
					if (headLocation != CodeDefine.RIGHT) {
						headLocation = CodeDefine.RIGHT;
						Vector3 scale = GetComponent<Transform>().localScale;
						scale.x *= -1;
						GetComponent<Transform>().localScale = scale;
					}
				} else {
					if (moveForceX != 0 || moveForceY != 0) {
						isReverseMove = false;
					} else {
						Vector3 scale = GetComponent<Transform>().localScale;
						if (scale.x >= 0) {
							scale.x *= -1;
							GetComponent<Transform>().localScale = scale;
						}
					}
				}
			}
		} else {
			moveX = 0;
			isReverseMove = false;
		}
 
		// Outside force moves and freezes, the scale is set to exactly ±1 from the direction
		// actually stepped, overriding the flips above; with no step it follows headLocation.
		if (isFreeze == false && moveForceX == 0 && moveForceY == 0) {
			// Fix location 1.0f or -1.0f at idle.
			Vector3 scale = GetComponent<Transform>().localScale;
			if (moveX < 0) {
				scale.x = 1;
			} else if (moveX > 0) {
				scale.x = -1;
			} else {
				// moveX = 0
				if (headLocation == CodeDefine.LEFT) {
					scale.x = 1;
				} else {
					// headLocation == CodeDefine.RIGHT
					scale.x = -1;
				}
			}
			GetComponent<Transform>().localScale = scale;
		}

		// locationY
		if (locationY < 0) {
			if(posY > btlCtrl.GetPlayHeroBasePosY() - btlCtrl.GetScreenOffsetDown()) {
				moveY = locationY * Time.deltaTime * (speedY + moveForceY + speedBuff);
			} else {
				moveY = locationY * ((posY) - (btlCtrl.GetPlayHeroBasePosY() - btlCtrl.GetScreenOffsetDown()));
			}			
		} else if (locationY > 0) {
			if (posY < btlCtrl.GetPlayHeroBasePosY() +  btlCtrl.GetScreenOffsetUp()) {
				moveY = locationY * Time.deltaTime * (speedY + moveForceY + speedBuff);
			} else {
				moveY = locationY * ( btlCtrl.GetPlayHeroBasePosY() +  btlCtrl.GetScreenOffsetUp() - posY);
			}
		} else {
			moveY = 0;
		}

		// Outside a push, attack, skill and buff actions stop movement except the horizontal part
		// of a force move; unfrozen characters switch between STAND and MOVE by input, and HIT or
		// DEAD keep moving.
		if (pushEft == null) {
			if (actCode == CodeDefine.ATTACK || actCode == CodeDefine.ATTACK2 || 
			    actCode == CodeDefine.ATTACK3 || actCode == CodeDefine.ATTACK4 || 
			    actCode == CodeDefine.SKILL || actCode == CodeDefine.BUFF) {
				if (moveForceX != 0) {
					moveY = 0;
				} else {
					moveX = 0;
					moveY = 0;
				}
			} else if (isFreeze == false) {
				if (locationX == 0 && locationY == 0) {
					SetAniAction (CodeDefine.STAND, null, false, 0);
				} else {
					SetAniAction (CodeDefine.MOVE, null, false, 0);
				}
			} else if (actCode == CodeDefine.HIT || actCode == CodeDefine.DEAD) {
				// Not support be stop.
			} else {
				moveX = 0;
				moveY = 0;
			}
		}
		
		// locationZ
		float arranceZ =(btlCtrl.GetPlayHeroBasePosZ()) + 
			+(((posY) - ((btlCtrl.GetPlayHeroBasePosY() - btlCtrl.GetScreenOffsetDown()))
			   - btlCtrl.GetPlayHeroBasePosY()) / 2);
		if (posZ != arranceZ) {
			moveZ = arranceZ - posZ;
		} else {
			moveZ = 0;
		}
		GetComponent<Transform> ().Translate (moveX, moveY, moveZ);
	}

	/// <summary>
	/// Places the character directly, using the same Y-to-Z rule as Move so depth ordering stays
	/// consistent.
	/// </summary>
	public void SetPosition(float px, float py) {
		float arranceZ =(btlCtrl.GetPlayHeroBasePosZ()) + 
			+(((py) - ((btlCtrl.GetPlayHeroBasePosY() - btlCtrl.GetScreenOffsetDown()))
			   - btlCtrl.GetPlayHeroBasePosY()) / 2);

		Vector3 pos = GetComponent<Transform>().position;
		pos.x = px;
		pos.y = py;
		pos.z = arranceZ;
		GetComponent<Transform>().position = pos;
	}

	/// <summary>
	/// Runs only while airborne or while a force is pending. With ScreenW 800 and hForce 5, height
	/// goes 5, 9, 12, 14, 15, 15, 14, 12, 9, 5, 0, and is then reset.
	/// </summary>
	private void Gravity() {
		if (height != 0 || hForce != 0) {
			height += hForce * (btlCtrl.GetScreenW()) / 800.0f;
			if (isBossFall && height > 60) {
				isBossFall = false;
			}
			if (height > 0) {
				hForce--;
			} else {
				hForce = 0;
				height = 0;
				// Boss landing plays its effect, knockback, camera shake and sound once, until a
				// later rise above 60 rearms it.
				if (gameObject.name == "Boss" && !isBossFall) {
					isBossFall = true;
					btlCtrl.CreateSubEffect(CodeDefine.CAST_SOMBOSS01, 0, gameObject, gameObject, gameObject, false, false, 0, -0.001f, 0);
					btlCtrl.SetKnockback(gameObject, CodeDefine.FRIEND);
					btlCtrl.ShakeCamera(CodeDefine.SHAKE_HORIZONTAL, 0.3f);
					btlCtrl.PlaySound(BattleSound.SKILL_SP_3);
				}
			}

			// The shadow shrinks linearly with height relative to screen height; at half the
			// screen height its scale is 0.5.
			if (shadowGO != null) {
				Vector3 scale = new Vector3(1.0f, 1.0f, 1.0f);
				scale.x = 1.0f - height / btlCtrl.GetScreenH();
				scale.y = 1.0f - height / btlCtrl.GetScreenH();
				shadowGO.GetComponent<Transform>().localScale = scale;
			}

			if (heightGO != null) {
				Vector3 pos = Vector3.zero;
				pos.y = height;
				heightGO.GetComponent<Transform>().localPosition = pos;
			}
		}
	}	

	/// <summary>
	/// May run before Start, so the sprite is looked up here if needed. It swaps in a hero or
	/// monster animation library and restarts Stand without touching actCode.
	/// </summary>
	public void ChangeAniCollection(string bundleName, string path, bool isHeroOption) {
		if (animatedSprite == null) {
			GameObject charGO = Utility.FindGameObject(gameObject, "Character");
			animatedSprite    = charGO.GetComponent<tk2dAnimatedSprite>();
		}
		if (animatedSprite != null) {
			tk2dSpriteAnimation anim = null;
			if (isHeroOption) {
				anim = Utility.GetBattleHerosTk2dSpriteAnimation(bundleName, path);
			} else {
				anim = Utility.GetBattleMonstersTk2dSpriteAnimation(bundleName, path);
			}
			animatedSprite.anim = anim;
			animatedSprite.Play("Stand");
		}
	}

	public int GetActCode() {
		return actCode;
	}

	public int GetAlphaMode() {
		return alphaMode;
	}

	public bool IsFreeze(){
		return isFreeze;
	}

	/// <summary>
	/// The scale is flipped only when its sign disagrees with the new facing; under a push only the
	/// field changes.
	/// </summary>
	public void SetHeadLocation(int location){
		headLocation = location;
		if (pushEft == null) {
			Vector3 scale = GetComponent<Transform> ().localScale;
			if (scale.x >= 0) {
				if (headLocation == CodeDefine.RIGHT) {
					scale.x *= -1;
					GetComponent<Transform>().localScale = scale;
				}
			} else {
				if (headLocation == CodeDefine.LEFT) {
					scale.x *= -1;
					GetComponent<Transform>().localScale = scale;
				}
			}
		}
	}
	
	public float GetHeadLocation(){
		return headLocation;
	}

	public void SetAutoDestroy() {
		isDestroy = true;
		startDestroyTime = Time.time;
	}

	/// <summary>
	/// NONE restores full alpha at once; other modes take effect from the next Update.
	/// </summary>
	public void SetAlphaMode(int mode) {
		alphaMode = mode;
		if (mode == CodeDefine.ALPHA_NONE) {
			SetAlpha(1.0f);
		}
	}

	/// <summary>
	/// Preset tints keep the current alpha; any value other than white, black or blue falls to (1,
	/// 0.6, 0.6).
	/// </summary>
	public void SetColor(int color) {
		if (color == CodeDefine.COLOR_WHITE) {
			colorR = 1.0f;
			colorG = 1.0f;
			colorB = 1.0f;
		} else if (color == CodeDefine.COLOR_BLACK) {
			colorR = 0.6f;
			colorG = 0.6f;
			colorB = 0.6f;
		} else if (color == CodeDefine.COLOR_BLUE) {
			colorR = 0.6f;
			colorG = 0.6f;
			colorB = 1.0f;
		} else {
			colorR = 1.0f;
			colorG = 0.6f;
			colorB = 0.6f;
		}
		animatedSprite.color = new Color (colorR, colorG, colorB, colorA);
	}

	public void SetColor(float r, float g, float b, float a) {
		colorR = r;
		colorG = g;
		colorB = b;
		colorA = a;
		animatedSprite.color = new Color (colorR, colorG, colorB, colorA);
	}

	/// <summary>
	/// Alpha is not part of the check.
	/// </summary>
	public bool CheckColorWhite() {
		if (colorR != 1.0f || colorG != 1.0f || colorB != 1.0f) {
			return false;
		}
		return true;
	}

	private void SetAlpha(float alpha) {
		colorA = alpha;
		animatedSprite.color = new Color (colorR, colorG, colorB, colorA);
	}

	public void SetHeight(float h) {
		height = h;
	}
	
	public float GetHeight() {
		return height;
	}

	/// <summary>
	/// A nonzero hForce is enough to start Gravity even at height 0, so this begins a hop.
	/// </summary>
	public void SetHForce(float hf) {
		hForce = hf;
	}

	public float GetHForce() {
		return hForce;
	}

	/// <summary>
	/// Does nothing when act equals the current action, so repeating the same action needs actCode
	/// to change first. Listed skills grant 1 s of super armor, which also blocks PushCharacter.
	/// Stun and silence may replace act with STAND before it is applied.
	/// </summary>
	public void SetAniAction(int act, CharacterSkill skill, bool isSkill, int skill_btn_idx) {
		if (actCode != act) {
			if (skill != null) {
				if (skill.id == CodeDefine.SKILL_ARROWWALL || skill.id == CodeDefine.SKILL_CRITICALSLASH ||
				    skill.id ==   CodeDefine.SKILL_HELLFIRE || skill.id == CodeDefine.SKILL_MUSCLEUP ||
				    skill.id ==   CodeDefine.SKILL_PIERCESHOWER || skill.id == CodeDefine.SKILL_SLASHWAVE ||
				    skill.id ==   CodeDefine.SKILL_STATBOOST || skill.id == CodeDefine.SKILL_SWORDFIELD ||
				    skill.id ==   CodeDefine.SKILL_EARTHQUAKE || skill.id == CodeDefine.SKILL_GIANTSWING ||
				    skill.id ==   CodeDefine.SKILL_FROGSTAMP || skill.id == CodeDefine.SKILL_SWITCH ||
				    skill.id ==   CodeDefine.SKILL_DRAGONFANG || skill.id == CodeDefine.SKILL_FLAMEBLOW ||
				    skill.id ==   CodeDefine.SKILL_BEASTCRY || skill.id == CodeDefine.SKILL_ICYDAGGER ||
				    skill.id ==   CodeDefine.SKILL_BREAKSOUL || skill.id == CodeDefine.SKILL_FLAMEARROW ||
				    skill.id ==   CodeDefine.SKILL_PLANTEDBOMB || skill.id == CodeDefine.SKILL_THUNDERBLADE ||
				    skill.id ==   CodeDefine.SKILL_TORNADO || skill.id == CodeDefine.SKILL_RQ78 ||
				    skill.id ==   CodeDefine.SKILL_STARVOICE || skill.id == CodeDefine.SKILL_SPIRITARROW ||
				    skill.id ==   CodeDefine.SKILL_FLAMEBOSSRUSH || skill.id == CodeDefine.SKILL_HELLFIREBOSS ||
				    skill.id ==   CodeDefine.SKILL_GIANTFURY) {
					GetComponent<CharData>().superArmorTime = 1.0f;
				}
			}
			
			if (isStun == true && act != CodeDefine.HIT && act != CodeDefine.DEAD) {
				actCode = CodeDefine.STAND;
				isFreeze = true;
				skillCode = CodeDefine.SKILL_NONE;
				skillBtnIndex = 0;
				runSkill = null;
				act = CodeDefine.STAND;
			}
			if (isSilence == true && isSkill == true) {
				isFreeze = false;
				skillCode = CodeDefine.SKILL_NONE;
				skillBtnIndex = 0;
				runSkill = null;
				act = CodeDefine.STAND;
			}
			
			// Both reset timers restart on every change: HIT gets 0.1 s and the attack types get 1
			// s.
			actCode = act;
			hitResetTime = Time.time + 0.1f;
			atkResetTime = Time.time + 1.0f;

			if (act == CodeDefine.STAND) {
				animatedSprite.Play ("Stand");
				isFreeze = false;
				skillCode = CodeDefine.SKILL_NONE;
				runSkill = null;
			} else if (act == CodeDefine.MOVE) {
				animatedSprite.Play ("Move");
				isFreeze = false;
				skillCode = CodeDefine.SKILL_NONE;
				runSkill = null;
			} else if (act == CodeDefine.ATTACK) {
				// The completion callback returns to STAND, and the event callback receives the
				// clip's frame events; for the plain attacks the skill is optional.
				animatedSprite.Play ("Attack");
				if (animatedSprite.Playing == true) {
					animatedSprite.Stop();
				}
				animatedSprite.Play ("Attack");
				animatedSprite.animationCompleteDelegate = AnimationCompleteDelegate;
				animatedSprite.animationEventDelegate = AnimationEventDelegate;
				isFreeze = true;
				if (skill != null) {
					skillCode = skill.skillInfo.id;
					skillBtnIndex = skill_btn_idx;
					runSkill = skill;
				}
			} else if (act == CodeDefine.ATTACK2) {
				animatedSprite.Play ("Attack2");
				if (animatedSprite.Playing == true) {
					animatedSprite.Stop();
				}
				animatedSprite.Play ("Attack2");
				animatedSprite.animationCompleteDelegate = AnimationCompleteDelegate;
				animatedSprite.animationEventDelegate = AnimationEventDelegate;
				isFreeze = true;
				if (skill != null) {
					skillCode = skill.skillInfo.id;
					skillBtnIndex = skill_btn_idx;
					runSkill = skill;
				}
			} else if (act == CodeDefine.ATTACK3) {
				animatedSprite.Play ("Attack3");
				if (animatedSprite.Playing == true) {
					animatedSprite.Stop();
				}
				animatedSprite.Play ("Attack3");
				animatedSprite.animationCompleteDelegate = AnimationCompleteDelegate;
				animatedSprite.animationEventDelegate = AnimationEventDelegate;
				isFreeze = true;
				if (skill != null) {
					skillCode = skill.skillInfo.id;
					skillBtnIndex = skill_btn_idx;
					runSkill = skill;
				}
			} else if (act == CodeDefine.ATTACK4) {
				animatedSprite.Play ("Attack4");
				if (animatedSprite.Playing == true) {
					animatedSprite.Stop();
				}
				animatedSprite.Play ("Attack4");
				animatedSprite.animationCompleteDelegate = AnimationCompleteDelegate;
				animatedSprite.animationEventDelegate = AnimationEventDelegate;
				isFreeze = true;
				if (skill != null) {
					skillCode = skill.skillInfo.id;
					skillBtnIndex = skill_btn_idx;
					runSkill = skill;
				}
			} else if (act == CodeDefine.SKILL) {
				// SKILL, SKILL2 and BUFF read skill.skillInfo, so skill must be non-null for them.
				animatedSprite.Play ("Skill");
				if (animatedSprite.Playing == true) {
					animatedSprite.Stop();
				}
				animatedSprite.Play ("Skill");
				animatedSprite.animationCompleteDelegate = AnimationCompleteDelegate;
				animatedSprite.animationEventDelegate = AnimationEventDelegate;
				isFreeze = true;
				skillCode = skill.skillInfo.id;
				skillBtnIndex = skill_btn_idx;
				runSkill = skill;
			} else if (act == CodeDefine.SKILL2) {
				animatedSprite.Play ("Skill2");
				if (animatedSprite.Playing == true) {
					animatedSprite.Stop();
				}
				animatedSprite.Play ("Skill2");
				animatedSprite.animationCompleteDelegate = AnimationCompleteDelegate;
				animatedSprite.animationEventDelegate = AnimationEventDelegate;
				isFreeze = true;
				skillCode = skill.skillInfo.id;
				skillBtnIndex = skill_btn_idx;
				runSkill = skill;
			} else if (act == CodeDefine.BUFF) {
				animatedSprite.Play ("Buff");
				if (animatedSprite.Playing == true) {
					animatedSprite.Stop();
				}
				animatedSprite.Play ("Buff");
				animatedSprite.animationCompleteDelegate = AnimationCompleteDelegate;
				animatedSprite.animationEventDelegate = AnimationEventDelegate;
				isFreeze = true;
				skillCode = skill.skillInfo.id;
				skillBtnIndex = skill_btn_idx;
				runSkill = skill;
			} else if (act == CodeDefine.HIT) {
				// A hit cancels any pending skill and clears roopSkillCount and the global
				// cooldown; only the completion callback is attached here.
				animatedSprite.Play ("Hit");
				if (animatedSprite.Playing == true) {
					animatedSprite.Stop();
				}
				animatedSprite.Play ("Hit");
				animatedSprite.animationCompleteDelegate = AnimationCompleteDelegate;
				isFreeze = true;
				skillCode = CodeDefine.SKILL_NONE;
				runSkill = null;
				roopSkillCount = 0;
				globalCoolTime = 0;
			} else if (act == CodeDefine.SLEEP) {
				animatedSprite.Play ("Sleep");
				isFreeze = false;
				skillCode = CodeDefine.SKILL_NONE;
				runSkill = null;
			} else {
				// Every act code not matched above, DEAD included, plays Hit and fades out to
				// alpha 0, leaving CodeDefine.DEAD in skillCode.
				animatedSprite.Play ("Hit");
				if (animatedSprite.Playing == true) {
					animatedSprite.Stop();
				}
				animatedSprite.Play ("Hit");
				SetAlphaMode(CodeDefine.ALPHA_FADEOUT);
				isFreeze = true;
				skillCode = CodeDefine.DEAD;
				runSkill = null;
			}
		}
	}

	/// <summary>
	/// Returns to STAND without going through SetAniAction, so the reset timers and skill fields
	/// stay as they were.
	/// </summary>
	private void AnimationCompleteDelegate(tk2dAnimatedSprite sprite, int clipId) {
		actCode = CodeDefine.STAND;
		animatedSprite.Play ("Stand");
		isFreeze = false;
	}

	/// <summary>
	/// Named events start force moves whose range comes from eventFloat, or start a hop. Any other
	/// triggered frame launches the pending skill and restarts its slot's cooldown; skillCode is
	/// not cleared, so each later such frame in the clip launches again.
	/// </summary>
	private void AnimationEventDelegate(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int frameNum) {
		if (frame.triggerEvent) {
			if (frame.eventInfo == "Dash") {
				locationY = 0f;
				SetMoveForce(600.0f, 0f, frame.eventFloat, false);

				if (GetComponent<CharData>().isSmash == true) {
					btlCtrl.CreateSubEffect(CodeDefine.CASTDASH00, 0, gameObject, gameObject, gameObject, false, true, 0, -0.01f, 0.01f);
					btlCtrl.CreateSubEffect(CodeDefine.CASTDASH01, 0, gameObject, gameObject, gameObject, false, false, 0, -0.01f, 0.01f);
					if (GetComponent<CharData>().charType == CodeDefine.CHARTYPE_HERO) {
						btlCtrl.SetFlash();
					}
				}
			} else if (frame.eventInfo == "Rush") {
				locationY = 0f;
				SetMoveForce(1200.0f, 0f, frame.eventFloat, false);
			} else if (frame.eventInfo == "Back") {
				locationY = 0f;
				SetMoveForce(-1200.0f, 0f, frame.eventFloat, false);
			} else if (frame.eventInfo == "Stop") {
				locationY = 0f;
				SetMoveForce(0.0f, 0f, 0f, false);
			} else if (frame.eventInfo == "Height") {
				SetHForce(frame.eventFloat);
			} else if (skillCode != CodeDefine.SKILL_NONE && runSkill != null) {
				// Slot 0 is the basic attack: heroes get atkSpd as cooldown and others twice that.
				// Slots 1 to 3 take the cooldown of CharData's skill in that slot from the
				// activeEffects table.
				if (skillBtnIndex == 0) {
					if (GetComponent<CharData>().charType == CodeDefine.CHARTYPE_HERO) {
						GetComponent<CharData>().coolBase = GetComponent<CharData>().atkSpd;
					} else {
						GetComponent<CharData>().coolBase = GetComponent<CharData>().atkSpd * 2;
					}
				} else if (skillBtnIndex == 1) {
					GetComponent<CharData>().coolA1 = Xmls.Instance.activeEffects[GetComponent<CharData>().skillA1.skillInfo.id].coolTime;
				} else if (skillBtnIndex == 2) {
					GetComponent<CharData>().coolA2 = Xmls.Instance.activeEffects[GetComponent<CharData>().skillA2.skillInfo.id].coolTime;
				} else if (skillBtnIndex == 3) {
					GetComponent<CharData>().coolA3 = Xmls.Instance.activeEffects[GetComponent<CharData>().skillA3.skillInfo.id].coolTime;
				}
				// Dash and backstep are fixed 1200-force moves with range 160, backstep reversed,
				// plus a buff: base power 10, level 3 and gap 2 give 16.
				if (runSkill.skillInfo.id == CodeDefine.SKILL_DASH) {
					SetMoveForce(1200f, 0, 160, false);
					btlCtrl.CreateCopyShadow("Dash", gameObject);
				
					int bufftype = Xmls.Instance.activeEffects[runSkill.skillInfo.id].buffType;
					float buffPower = Xmls.Instance.activeEffects[runSkill.skillInfo.id].buffPower + runSkill.level * 
						Xmls.Instance.activeEffects[runSkill.skillInfo.id].buffLvupGap;
					float buffDur = Xmls.Instance.activeEffects[runSkill.skillInfo.id].buffDuration;
					btlCtrl.AddBuff(gameObject, bufftype, true, runSkill.skillInfo.id, buffPower, buffDur, 1f);
				} else if (runSkill.skillInfo.id == CodeDefine.SKILL_BACKSTEP) {
					SetMoveForce(1200f, 0, 160, true);
					btlCtrl.CreateCopyShadow("Back", gameObject);
				
					int bufftype = Xmls.Instance.activeEffects[runSkill.skillInfo.id].buffType;
					float buffPower = Xmls.Instance.activeEffects[runSkill.skillInfo.id].buffPower + runSkill.level * 
						Xmls.Instance.activeEffects[runSkill.skillInfo.id].buffLvupGap;
					float buffDur = Xmls.Instance.activeEffects[runSkill.skillInfo.id].buffDuration;
					btlCtrl.AddBuff(gameObject, bufftype, true, runSkill.skillInfo.id, buffPower, buffDur, 1f);
				} else {
					btlCtrl.CreateEffects(runSkill, gameObject);
				}
			}
		}
	}

	/// <summary>
	/// Drops the cached references when the object is destroyed.
	/// </summary>
	private void OnDestroy() {
		btlCtrl = null;
		animatedSprite = null;
		pushEft = null;
		runSkill = null;
		animatedSprite = null;
		shadowGO = null;
		heightGO = null;
	}
}
