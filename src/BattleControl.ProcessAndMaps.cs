/*
 * Runs the battle's per-tick bookkeeping and builds the battle map. Process advances regeneration,
 * buff durations and their damage or healing, the low-HP tint, area buff emission, a
 * once-per-second step that opens areas or plays trap patterns, looped buff sounds, and the enemy
 * info panel, all driven by Time.time and Time.deltaTime. SetEnemyInfo fills that panel for
 * lastTarget and sets the deadline Process uses to hide it. ChangeMap swaps the layered background
 * prefab while keeping layer positions, and CreateMapLayerObjects then fills mapLayer0 with
 * randomly chosen decoration sprites, so it needs ChangeMap to have run first. The three path
 * helpers share the StringBuilder sb.
 */
using System.Collections;
using System.Collections.Generic;
using Ionic.Zip;
using UnityEngine;


public partial class BattleControl : MonoBehaviour 
{
	/// <summary>
	/// Everything in the battle block scales by Time.deltaTime, so rates such as hpGen, mpGen and
	/// buff val are per second; the target info part at the end runs in every game mode.
	/// </summary>
	void Process () 
	{
		if( gameMode == CodeDefine.GAME_BATTLE )
		{
			if( IsPause() == false )
			{
				if( isTimer ) PlayTimer();

				for( int i=0 ; i<heroD.Length ; i++ )
				{
					if( heroD[i] == null ) continue;

					// Only the player hero regenerates here and gets the low-HP tint; every
					// non-null hero still goes through the buff loop below.
					if( i == heroIndex ) // player
					{
						// life regen
						AddHeroHP(Time.deltaTime*heroD[i].hpGen, i);
						AddHeroMP(Time.deltaTime*heroD[i].mpGen, i);

						// At or below 30% HP the sprite pulses: every 0.05 s hpAni moves 0.1
						// toward 1 or 0 and reverses at each end, so one sweep takes about ten
						// steps, roughly half a second.
						if( heroD[i].hp/heroD[i].hpMax <= 0.3f )
						{
							if( Time.time > hpAniTimer )
							{
								hpAniTimer = Time.time + 0.05f;
								
								if( isHpAniUp )
								{
									hpAni += 0.1f;
									
									if( hpAni > 1.0f )
									{
										hpAni = 1.0f;
										isHpAniUp = false;
									}
								}
								else
								{
									hpAni += -0.1f;
									
									if( hpAni < 0.0f )
									{
										hpAni = 0.0f;
										isHpAniUp = true;
									}
								}
								
								// Green and blue run from 0.4 to 0.8 while red stays at 1, giving
								// a red tint; for example hpAni 0.5 gives (1, 0.6, 0.6).
								playHeroAniCtrl.SetColor(1.0f, 0.4f + 0.4f*hpAni, 0.4f + 0.4f*hpAni,1.0f);
							}
						}
						else
						{
							// Above the threshold the tint is cleared once, then left alone while
							// the colour is already white.
							if( playHeroAniCtrl.CheckColorWhite() == false )
							{
								playHeroAniCtrl.SetColor(CodeDefine.COLOR_WHITE);
							}
						}
					}


					// buff check
					if( heroD[i].buff != null )
					{
						if( heroD[i].buff.Count > 0 )
						{
							// Walks backwards so RemoveBuff(i,j) can drop entry j without shifting
							// the entries still to be visited.
							for( int j = heroD[i].buff.Count-1 ; j >= 0 ; j-- )
							{
								((BuffData)heroD[i].buff[j]).duration -= Time.deltaTime;
								
								// Each buff takes one of three paths: expired buffs undo their
								// player state and are removed; running buffs with a targetUI
								// update their bar and apply their per-frame effect; running buffs
								// without a targetUI undo player state and are removed at once if
								// they belong to the player, and are left untouched for other
								// heroes.
								if( ((BuffData)heroD[i].buff[j]).duration <= 0.0f )
								{
									if( heroIndex == i ) // player
									{
										// Flags are cleared here because the active branch below
										// re-sets them on every frame the buff lasts.
										if( ((BuffData)heroD[i].buff[j]).buffID == CodeDefine.BUFF_BIND || ((BuffData)heroD[i].buff[j]).buffID == CodeDefine.BUFF_SPIRITARROW )
										{
											playHeroAniCtrl.SetIsBind(false);
										}
										else if( ((BuffData)heroD[i].buff[j]).buffID == CodeDefine.BUFF_SILENCE )
										{
											playHeroAniCtrl.SetIsSilence(false);
										}
										else if( ((BuffData)heroD[i].buff[j]).buffID == CodeDefine.BUFF_STUN 
										        || ((BuffData)heroD[i].buff[j]).buffID == CodeDefine.BUFF_ICE
										        || ((BuffData)heroD[i].buff[j]).buffID == CodeDefine.BUFF_STARVOICE
										        || ((BuffData)heroD[i].buff[j]).buffID == CodeDefine.BUFF_ICICLE )
										{
											playHeroAniCtrl.SetIsStun(false);
										}
										else if( ((BuffData)heroD[i].buff[j]).buffID == CodeDefine.BUFF_WINDSTEP || ((BuffData)heroD[i].buff[j]).buffID == CodeDefine.BUFF_SWAMP )
										{
											playHeroAniCtrl.SetSpeedBuff(0.0f);
										}
									}
									
									RemoveBuff(i,j);
								}
								else if( ((BuffData)heroD[i].buff[j]).targetUI != null )
								{
									((BuffData)heroD[i].buff[j]).targetUI.GetComponent<UISlider>().sliderValue = ((BuffData)heroD[i].buff[j]).duration/((BuffData)heroD[i].buff[j]).durationMax;
									
									// The bar above shows remaining time as duration/durationMax.
									// Player control flags are re-asserted every frame the buff
									// runs, so only the clearing in the other branches ends them.
									if( heroIndex == i ) // player
									{
										if( ((BuffData)heroD[i].buff[j]).buffID == CodeDefine.BUFF_BIND || ((BuffData)heroD[i].buff[j]).buffID == CodeDefine.BUFF_SPIRITARROW )
										{
											playHeroAniCtrl.SetIsBind(true);
										}
										else if( ((BuffData)heroD[i].buff[j]).buffID == CodeDefine.BUFF_SILENCE )
										{
											playHeroAniCtrl.SetIsSilence(true);
										}
										else if( ((BuffData)heroD[i].buff[j]).buffID == CodeDefine.BUFF_STUN 
										        || ((BuffData)heroD[i].buff[j]).buffID == CodeDefine.BUFF_ICE
										        || ((BuffData)heroD[i].buff[j]).buffID == CodeDefine.BUFF_STARVOICE
										        || ((BuffData)heroD[i].buff[j]).buffID == CodeDefine.BUFF_ICICLE )
										{
											playHeroAniCtrl.SetIsStun(true);
										}
										else if( ((BuffData)heroD[i].buff[j]).buffID == CodeDefine.BUFF_WINDSTEP )
										{
											playHeroAniCtrl.SetSpeedBuff(40.0f);
										}
									}
									
									// These buffs drain val percent of hpMax per second; for hpMax
									// 1000 and val 5 that is 50 HP per second, or 0.8 HP in a 16
									// ms frame. Only buffs with a targetUI reach this drain.
									if( ((BuffData)heroD[i].buff[j]).buffID == CodeDefine.BUFF_BLOODY || ((BuffData)heroD[i].buff[j]).buffID == CodeDefine.BUFF_ENVYFLAME || ((BuffData)heroD[i].buff[j]).buffID == CodeDefine.BUFF_FLAMEBLOW || ((BuffData)heroD[i].buff[j]).buffID == CodeDefine.BUFF_BEASTCRY || ((BuffData)heroD[i].buff[j]).buffID == CodeDefine.BUFF_FLAMEARROW || ((BuffData)heroD[i].buff[j]).buffID == CodeDefine.BUFF_PLANTEDBOMB || ((BuffData)heroD[i].buff[j]).buffID == CodeDefine.BUFF_RQ78 || ((BuffData)heroD[i].buff[j]).buffID == CodeDefine.BUFF_FLAMEBOSSRUSH || ((BuffData)heroD[i].buff[j]).buffID == CodeDefine.BUFF_HELLFIREBOSS )
									{										
										float buffBleed = heroD[i].hpMax * ((BuffData)heroD[i].buff[j]).val / 100.0f;
										
										AddHeroHP(-Time.deltaTime*buffBleed, i);
										
										// subHpNum and subHpNumCheckTimer are single fields, so
										// drain from every bleeding buff on every hero adds into
										// one running total.
										subHpNum += Time.deltaTime*buffBleed;
										subHpNumCheckTimer += Time.deltaTime;
										
										// percent sub hp number calculate
										if( subHpNumCheckTimer >= 1.0f )
										{	
											// About once per second the summed drain is shown as
											// one floating damage number over playHeroAniGO,
											// truncated to int, and both accumulators restart.
											CreateFlowObject(CodeDefine.FLOW_NUM_DAMAGE, (int)subHpNum, playHeroAniGO, playHeroAniGO.GetComponent<BoxCollider>().bounds.size.y, false);
											
											subHpNumCheckTimer = 0.0f;
											subHpNum = 0.0f;
										}
									}
									else if( ((BuffData)heroD[i].buff[j]).buffID == CodeDefine.BUFF_SWAMP )
									{
										// Swamp holds the player's speed modifier at -100 while it
										// runs; expiry resets it to 0.
										if( heroIndex == i ) playHeroAniCtrl.SetSpeedBuff(-100.0f);
									}
									else if( ((BuffData)heroD[i].buff[j]).buffID == CodeDefine.BUFF_HEALING || ((BuffData)heroD[i].buff[j]).buffID == CodeDefine.BUFF_HEALING_GEN )
									{
										// Healing buffs add val HP per second as a flat amount,
										// not a percentage of hpMax.
										AddHeroHP(Time.deltaTime * ((BuffData)heroD[i].buff[j]).val, i);
									}
									else if( ((BuffData)heroD[i].buff[j]).buffID == CodeDefine.BUFF_MUSCLEUP )
									{
										// Muscle-up keeps superArmorTime topped up at 1 second
										// each frame; after normal expiry the countdown further
										// down runs it out, while the no-UI branch below zeroes it
										// directly.
										playHero.GetComponent<CharData>().superArmorTime = 1.0f;
									}
								}
								else if( heroIndex == i ) // player
								{
									if( ((BuffData)heroD[i].buff[j]).buffID == CodeDefine.BUFF_BIND || ((BuffData)heroD[i].buff[j]).buffID == CodeDefine.BUFF_SPIRITARROW )
									{
										playHeroAniCtrl.SetIsBind(false);
									}
									else if( ((BuffData)heroD[i].buff[j]).buffID == CodeDefine.BUFF_SILENCE )
									{
										playHeroAniCtrl.SetIsSilence(false);
									}
									else if( ((BuffData)heroD[i].buff[j]).buffID == CodeDefine.BUFF_STUN 
									        || ((BuffData)heroD[i].buff[j]).buffID == CodeDefine.BUFF_ICE
									        || ((BuffData)heroD[i].buff[j]).buffID == CodeDefine.BUFF_STARVOICE
									        || ((BuffData)heroD[i].buff[j]).buffID == CodeDefine.BUFF_ICICLE )
									{
										playHeroAniCtrl.SetIsStun(false);
									}
									else if( ((BuffData)heroD[i].buff[j]).buffID == CodeDefine.BUFF_WINDSTEP || ((BuffData)heroD[i].buff[j]).buffID == CodeDefine.BUFF_SWAMP )
									{
										playHeroAniCtrl.SetSpeedBuff(0.0f);
									}
									else if( ((BuffData)heroD[i].buff[j]).buffID == CodeDefine.BUFF_MUSCLEUP )
									{
										playHero.GetComponent<CharData>().superArmorTime = 0.0f;
									}
									
									RemoveBuff(i,j);
								}// end duration
							}// end for buff count
						}
					}
					
				}// end for

				//buff effect
				if( heroD[heroIndex] != null && heroD[heroIndex].buff != null )
				{
					if( heroD[heroIndex].buff.Count > 0 )
					{
						// buffSecCheck is true on at most one frame per second; only the sword
						// field damage waits for it.
						bool buffSecCheck = false;
						
						if( Time.time > buffSecCheckTime )
						{
							buffSecCheckTime = Time.time + 1.0f;
							buffSecCheck = true;
						}
						
						int tempID = 0;
						string tempStr = string.Empty;
						float tempW = 0.0f;
						float tempH = 0.0f; 
						
						for( int j = heroD[heroIndex].buff.Count-1 ; j >= 0 ; j-- )
						{
							tempID = ((BuffData)heroD[heroIndex].buff[j]).buffID;
							
							if( tempID == CodeDefine.BUFF_SWORDFIELD_F )
							{
								if( buffSecCheck )
								{
									tempW = Xmls.Instance.buffEffects[tempID].triggerW;
									tempH = Xmls.Instance.buffEffects[tempID].triggerH;
									int skillindex = CodeDefine.SKILL_SWORDFIELD;
									// Damage is atk scaled by (buffPower + skill level ×
									// buffLvupGap) percent; atk 200, buffPower 50, level 2 and gap
									// 10 give 200 × 70 / 100 = 140.
									float damagepercent = playHero.GetComponent<CharData>().atk*(Xmls.Instance.activeEffects[skillindex].buffPower+playHero.GetComponent<CharData>().skillA3.level*Xmls.Instance.activeEffects[skillindex].buffLvupGap)/100;
									SetInnerAreaChangeHp(tempID, playHero, CodeDefine.ENEMY, tempW, tempH, damagepercent);
								}
							}
							else
							{
								// A genBuffID of "n" means the buff spreads nothing; otherwise the
								// ID goes through int.Parse, which throws on non-numeric text, and
								// the generated buff is applied in a triggerW by triggerH area
								// around the player on every frame, not once per second.
								if( Xmls.Instance.buffEffects[tempID].genBuffID != "n" )
								{
									tempStr = Xmls.Instance.buffEffects[tempID].triggerTgt;	// ex) Enemy
									tempW = Xmls.Instance.buffEffects[tempID].triggerW;
									tempH = Xmls.Instance.buffEffects[tempID].triggerH;
									
									// Only the exact text "Enemy" targets enemies; any other
									// triggerTgt targets friends.
									if( tempStr == "Enemy" )
									{
										SetInnerAreaBuff(playHero, int.Parse(Xmls.Instance.buffEffects[tempID].genBuffID), CodeDefine.ENEMY, tempW, tempH);
									}
									else
									{
										SetInnerAreaBuff(playHero, int.Parse(Xmls.Instance.buffEffects[tempID].genBuffID), CodeDefine.FRIEND, tempW, tempH);
									}
								}
							}
						}
					}
				}

				// Once per second, while no boss gate is open, the battle either opens the next
				// area or advances an active trap pattern by one step, so PatternTrapProcess
				// counts in seconds.
				if( Time.time > nextGenChecker )
				{
					nextGenChecker = Time.time + 1.0f;

					if( gameMode == CodeDefine.GAME_BATTLE && isBossGateOpen == false )
					{
						if( isPatternTrap == false ) OpenNextArea();
						else PatternTrapProcess();
					}
				}

				// buff sound play & stop
				if( Time.time > buffSoundChecker )
				{
					buffSoundChecker = Time.time + 0.4f;

					// Sound state is rebuilt from scratch every 0.4 s over every character in
					// arrCharacters, and each category flag starts or stops one looped effect.
					bool is_fire = false;
					bool is_bind = false;
					bool is_silence = false;
					bool is_bleed = false;
					bool is_stun = false;
					bool is_speeddown = false;
					bool is_other = false;

					for( int i=0 ; i<arrCharacters.Count ; i++ )
					{
						if( ((GameObject)arrCharacters[i]).GetComponent<CharData>().buff.Count > 0 )
						{
							for( int j=0 ; j<((GameObject)arrCharacters[i]).GetComponent<CharData>().buff.Count ; j++ )
							{
								if( ((BuffData)((GameObject)arrCharacters[i]).GetComponent<CharData>().buff[j]).buffID == CodeDefine.BUFF_ENVYFLAME 
								   || ((BuffData)((GameObject)arrCharacters[i]).GetComponent<CharData>().buff[j]).buffID == CodeDefine.BUFF_FLAMEBLOW 
								   || ((BuffData)((GameObject)arrCharacters[i]).GetComponent<CharData>().buff[j]).buffID == CodeDefine.BUFF_FLAMEARROW  || ((BuffData)((GameObject)arrCharacters[i]).GetComponent<CharData>().buff[j]).buffID == CodeDefine.BUFF_PLANTEDBOMB || ((BuffData)((GameObject)arrCharacters[i]).GetComponent<CharData>().buff[j]).buffID == CodeDefine.BUFF_RQ78 || ((BuffData)((GameObject)arrCharacters[i]).GetComponent<CharData>().buff[j]).buffID == CodeDefine.BUFF_FLAMEBOSSRUSH || ((BuffData)((GameObject)arrCharacters[i]).GetComponent<CharData>().buff[j]).buffID == CodeDefine.BUFF_HELLFIREBOSS )
								{
									is_fire = true;
								}
								else if( ((BuffData)((GameObject)arrCharacters[i]).GetComponent<CharData>().buff[j]).buffID == CodeDefine.BUFF_BIND || ((BuffData)((GameObject)arrCharacters[i]).GetComponent<CharData>().buff[j]).buffID == CodeDefine.BUFF_SPIRITARROW )
								{
									is_bind = true;
								}
								else if( ((BuffData)((GameObject)arrCharacters[i]).GetComponent<CharData>().buff[j]).buffID == CodeDefine.BUFF_SILENCE )
								{
									is_silence = true;
								}
								else if( ((BuffData)((GameObject)arrCharacters[i]).GetComponent<CharData>().buff[j]).buffID == CodeDefine.BUFF_BLOODY 
								        || ((BuffData)((GameObject)arrCharacters[i]).GetComponent<CharData>().buff[j]).buffID == CodeDefine.BUFF_BEASTCRY 
								        || ((BuffData)((GameObject)arrCharacters[i]).GetComponent<CharData>().buff[j]).buffID == CodeDefine.BUFF_SWAMP )
								{
									is_bleed = true;
								}
								else if( ((BuffData)((GameObject)arrCharacters[i]).GetComponent<CharData>().buff[j]).buffID == CodeDefine.BUFF_STUN )
								{
									is_stun = true;
								}
								else if( ((BuffData)((GameObject)arrCharacters[i]).GetComponent<CharData>().buff[j]).buffID == CodeDefine.BUFF_ICE 
								        || ((BuffData)((GameObject)arrCharacters[i]).GetComponent<CharData>().buff[j]).buffID == CodeDefine.BUFF_STARVOICE
								        || ((BuffData)((GameObject)arrCharacters[i]).GetComponent<CharData>().buff[j]).buffID == CodeDefine.BUFF_ICICLE )
								{
									is_speeddown = true;
								}
								else
								{
									// Any buff outside the named groups, including healing and
									// wind step, falls into the other category.
									is_other = true;
								}
							}
						}
					}

					if( is_fire == false ) StopSound(BattleSound.BUFF_FIRE_1);
					else PlaySafeSound(BattleSound.BUFF_FIRE_1);

					// Bind and speed-down both drive EFT_044_SPEEDDOWN, and the speed-down check
					// runs after this one in every pass.
					if( is_bind == false ) StopSound(BattleSound.EFT_044_SPEEDDOWN);
					else PlaySafeSound(BattleSound.EFT_044_SPEEDDOWN);

					if( is_silence == false ) StopSound(BattleSound.BUFF_SILENCE);
					else PlaySafeSound(BattleSound.BUFF_SILENCE);

					if( is_bleed == false ) StopSound(BattleSound.BUFF_BLOOD);
					else PlaySafeSound(BattleSound.BUFF_BLOOD);

					if( is_stun == false ) StopSound(BattleSound.EFT_041_ACT_STUN);
					else PlaySafeSound(BattleSound.EFT_041_ACT_STUN);

					if( is_speeddown == false ) StopSound(BattleSound.EFT_044_SPEEDDOWN);
					else PlaySafeSound(BattleSound.EFT_044_SPEEDDOWN);

					if( is_other == false ) StopSound(BattleSound.SKILL_SUB_3_1);
					else PlaySafeSound(BattleSound.SKILL_SUB_3_1);
				}
			}
			else
			{
				if( Time.time > buffSoundChecker )
				{
					// While paused, every buff sound is stopped every 0.5 s.
					buffSoundChecker = Time.time + 0.5f;

					StopSound(BattleSound.BUFF_FIRE_1);
					StopSound(BattleSound.EFT_044_SPEEDDOWN);
					StopSound(BattleSound.BUFF_SILENCE);
					StopSound(BattleSound.BUFF_BLOOD);
					StopSound(BattleSound.EFT_041_ACT_STUN);
					StopSound(BattleSound.EFT_044_SPEEDDOWN);
					StopSound(BattleSound.SKILL_SUB_3_1);
				}
			}

			// player superarmor calculation
			if( playHeroCharData.superArmorTime > 0.0f )
			{
				// Super armor counts down in seconds of frame time and is clamped so it does not
				// go negative.
				playHeroCharData.superArmorTime -= Time.deltaTime;
				
				if( playHeroCharData.superArmorTime < 0.0f )
				{
					playHeroCharData.superArmorTime = 0.0f;
				}
			}
		}
		
		
		// target info
		if( lastTarget == null )
		{
			// With no target the panel is hidden; with one, its HP bar tracks the target while
			// shown and the panel closes once Time.time passes enemyInfoTime, which SetEnemyInfo
			// pushes forward on each call.
			if( enemyInfoPanel.active )
			{
				enemyInfoPanel.SetActive(false);
			}
		}
		else
		{
			if( enemyInfoPanel.active )
			{
				progEnemyHp.GetComponent<UISlider>().sliderValue = lastTarget.GetComponent<CharData>().hp/lastTarget.GetComponent<CharData>().hpMax;
			}
			
			if( Time.time > enemyInfoTime )
			{
				enemyInfoPanel.SetActive(false);
			}
		}
	}

	// pattern trap process
	private void PatternTrapProcess()
	{
		// The trap belongs to the stage before genPosition, clamped to 0 for the first stage.
		int _preStage = genPosition-1;
		if(_preStage<0)	_preStage = 0;

		// Values below 100 are rock patterns; 100 and 101 are wood traps, and any higher value
		// creates nothing but still follows the wood timing.
		if( patternTrap[_preStage] < 100 )	// rock trap
		{
			// Rocks drop on steps 0, 2 and 4, which read rockPattern[0], [1] and [2]; values 1, 2
			// and 3 hit lanes 0, 1 and 2 alone, 4 hits lanes 0 and 1, 5 lanes 1 and 2, 6 lanes 0
			// and 2, and any other value drops nothing.
			if( patternTrapSec%2 == 0 )
			{
				int patternIndex = patternTrapSec/2;

				if( patternIndex >= 0 && patternIndex <= 2 )
				{
					if( rockPattern[patternIndex] == 1 )
					{
						CreateRockTrap(0);
					}
					else if( rockPattern[patternIndex] == 2 )
					{
						CreateRockTrap(1);
					}
					else if( rockPattern[patternIndex] == 3 )
					{
						CreateRockTrap(2);
					}
					else if( rockPattern[patternIndex] == 4 )
					{	
						CreateRockTrap(0);
						CreateRockTrap(1);
					}
					else if( rockPattern[patternIndex] == 5 )
					{
						CreateRockTrap(1);
						CreateRockTrap(2);
					}
					else if( rockPattern[patternIndex] == 6 )
					{
						CreateRockTrap(0);	
						CreateRockTrap(2);
					}
				}
			}
			
			patternTrapSec ++;
			
			// After six steps (0 to 5) the pattern ends: patternTrapSec is reset for the next
			// trap, the stage entry is set to -1, isPatternTrap is cleared and the road opens.
			if( patternTrapSec > 5 )
			{		
				patternTrapSec = 0;
				patternTrap[_preStage] = -1;
				isPatternTrap = false;
				OpenRoad();
			}
		}
		else	//wood trap
		{	
			// Wood traps spawn once on step 0, with 101 passing true to CreateWoodTrap, and finish
			// after three steps.
			if( patternTrapSec == 0 )
			{
				if( patternTrap[_preStage] == 100 )
				{
					CreateWoodTrap(false);
				}
				else if( patternTrap[_preStage] == 101 )
				{
					CreateWoodTrap(true);
				}
			}
			
			patternTrapSec ++;
			
			if( patternTrapSec > 2 )
			{			
				patternTrapSec = 0;
				patternTrap[_preStage] = -1;
				isPatternTrap = false;
				OpenRoad();
			}
		}
	}


	/// <summary>
	/// Fills the enemy panel for lastTarget, which must be non-null and carry CharData, and
	/// restarts the panel's display timer.
	/// </summary>
	public void SetEnemyInfo()
	{
		if( enemyInfoPanel.active == false )
		{
			enemyInfoPanel.SetActive(true);
		}
		
		if( enemyInfoPanel.active )
		{
			int tempCharID = lastTarget.GetComponent<CharData>().charID;
			int tempType = lastTarget.GetComponent<CharData>().charType;
			int tempHpBarType = 0;
			
			UISprite _lastTargetIconSprite = sprEnemyFace.GetComponent<UISprite>();
			
			// The character type picks both the HP bar tier and the name table and atlas for the
			// icon: bosses and ordinary monsters use monsterNames, enemy heroes heroNames, and
			// bots soldierNames.
			if( tempType == CodeDefine.CHARTYPE_BOSS )
			{
				tempHpBarType = CodeDefine.HPBAR_BOSS;
				_lastTargetIconSprite.atlas = Utility.GetBattleUIsAtlas(Xmls.Instance.monsterNames[tempCharID].iconAtlas);
				_lastTargetIconSprite.spriteName = Xmls.Instance.monsterNames[tempCharID].iconSpriteName;
				_lastTargetIconSprite.MakePixelPerfect();
			}
			else if( tempType == CodeDefine.CHARTYPE_ENEMYHERO )
			{
				tempHpBarType = CodeDefine.HPBAR_SUBBOSS;
				_lastTargetIconSprite.atlas = Utility.GetTownCardAtlas(Xmls.Instance.heroNames[tempCharID].iconAtlas);
				_lastTargetIconSprite.spriteName = Xmls.Instance.heroNames[tempCharID].iconSpriteName;
				_lastTargetIconSprite.MakePixelPerfect();

				// Hero and bot icons are set to a 44 by 44 scale after MakePixelPerfect.
				Vector3 tempVec = sprEnemyFace.GetComponent<Transform>().localScale;
				tempVec = new Vector3(44f, 44f, 1f);
				sprEnemyFace.GetComponent<Transform>().localScale = tempVec;
			}
			else if( tempType == CodeDefine.CHARTYPE_ENEMYBOT )
			{
				// Bots and monsters are graded by level: genMinLevel gives white, genMaxLevel
				// blue, anything else yellow; when the two limits are equal, white wins.
				if( lastTarget.GetComponent<CharData>().level == genMinLevel ) tempHpBarType = CodeDefine.HPBAR_WHITE;
				else if( lastTarget.GetComponent<CharData>().level == genMaxLevel ) tempHpBarType = CodeDefine.HPBAR_BLUE;
				else tempHpBarType = CodeDefine.HPBAR_YELLOW;
				
				_lastTargetIconSprite.atlas = Utility.GetTownCardAtlas(Xmls.Instance.soldierNames[tempCharID].iconAtlas);
				_lastTargetIconSprite.spriteName = Xmls.Instance.soldierNames[tempCharID].iconSpriteName;
				_lastTargetIconSprite.MakePixelPerfect();
				
				Vector3 tempVec = sprEnemyFace.GetComponent<Transform>().localScale;
				tempVec = new Vector3(44f, 44f, 1f);
				sprEnemyFace.GetComponent<Transform>().localScale = tempVec;
			}
			else
			{
				// These four monster IDs get the sub-boss bar whatever their level.
				if( tempCharID == CodeDefine.MONSTER_MBOSS00 || tempCharID == CodeDefine.MONSTER_MBOSS01 || tempCharID == CodeDefine.MONSTER_MBOSS02 || tempCharID == CodeDefine.MONSTER_MBOSS03  )
				{
					tempHpBarType = CodeDefine.HPBAR_SUBBOSS; /*sub boss*/
				}
				else if( lastTarget.GetComponent<CharData>().level == genMinLevel ) tempHpBarType = CodeDefine.HPBAR_WHITE;
				else if( lastTarget.GetComponent<CharData>().level == genMaxLevel ) tempHpBarType = CodeDefine.HPBAR_BLUE;
				else tempHpBarType = CodeDefine.HPBAR_YELLOW;
				
				_lastTargetIconSprite.atlas = Utility.GetBattleUIsAtlas(Xmls.Instance.monsterNames[tempCharID].iconAtlas);
				_lastTargetIconSprite.spriteName = Xmls.Instance.monsterNames[tempCharID].iconSpriteName;
				_lastTargetIconSprite.MakePixelPerfect();
			}
			
			// White, yellow and blue share bar suffix 0 and differ only in name colour; sub-boss
			// uses 1 and the remaining tier, boss, uses 2, giving sprite names ending in 00, 01 or
			// 02.
			string tempHpBarStr = "0";
			
			if( tempHpBarType == CodeDefine.HPBAR_WHITE )
			{
				tempHpBarStr = "0";
				lblEnemyName.GetComponent<UISysFontLabel>().color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
			}
			else if( tempHpBarType == CodeDefine.HPBAR_YELLOW )
			{
				tempHpBarStr = "0";
				lblEnemyName.GetComponent<UISysFontLabel>().color = new Color(1.0f, 0.9529f, 0.1725f, 1.0f);
			}
			else if( tempHpBarType == CodeDefine.HPBAR_BLUE )
			{
				tempHpBarStr = "0";
				lblEnemyName.GetComponent<UISysFontLabel>().color = new Color(0.4235f, 0.8431f, 1.0f, 1.0f);
			}
			else if( tempHpBarType == CodeDefine.HPBAR_SUBBOSS )
			{
				tempHpBarStr = "1";
				lblEnemyName.GetComponent<UISysFontLabel>().color = new Color(0.1412f, 0.9529f, 0.3725f, 1.0f);
			}
			else
			{
				tempHpBarStr = "2";
				lblEnemyName.GetComponent<UISysFontLabel>().color = new Color(1.0f, 0.247f, 0.6901f, 1.0f);
			}
			
			progEnemyHp.GetComponent<UISlider>().sliderValue = lastTarget.GetComponent<CharData>().hp/lastTarget.GetComponent<CharData>().hpMax;
			progEnemyHp.GetComponent<UISlider>().foreground.GetComponent<UISprite>().spriteName = "ui_battle_mon2_hp_guage0"+tempHpBarStr;
			
			// Only the first two space-separated words are kept, one per line: "Stone Golem King"
			// at level 5 shows as "LV.5 Stone" over "Golem".
			string[] name = lastTarget.GetComponent<CharData>().name.Split(new char[]{' '});
			string tempName = name[0];
			if( name.Length > 1)
				tempName = name[0] + "\n" + name[1];

			lblEnemyName.GetComponent<UISysFontLabel>().Text = "LV."+lastTarget.GetComponent<CharData>().level+" "+tempName;
			lblEnemyName.GetComponent<UISysFontLabel>().MakePixelPerfect();
			
			enemyInfoTime = Time.time + enemyInfoTimeGap;
		}
	}


	/// <summary>
	/// Cycles mapID through 0 to 4 and returns the new value; from 4 the pre-increment reaches 5
	/// and wraps to 0.
	/// </summary>
	public int ChangeMapID()
	{
		if( ( ++ mapID ) >= 5 )
		{
			mapID = 0;
		}

		return mapID;
	}
	
	/// <summary>
	/// Builds Packs/MapPacks/ plus the mapPath of btlmapBundleCode[type] in the shared sb, clearing
	/// it before and after so the next caller starts empty; the two helpers below differ only in
	/// the field they read.
	/// </summary>
	public string ReturnMapName( int type )
	{
		sb.Remove(0, sb.Length);
		sb.AppendFormat("Packs/MapPacks/{0}", Xmls.Instance.btlmapBundleCode[type].mapPath);
		string tempName = sb.ToString();
		sb.Remove(0, sb.Length);

		return tempName;
	}

	public string ReturnMapObjPath( int type )
	{
		sb.Remove(0, sb.Length);
		sb.AppendFormat("Packs/MapPacks/{0}", Xmls.Instance.btlmapBundleCode[type].objPath);
		string tempName = sb.ToString();
		sb.Remove(0, sb.Length);

		return tempName;
	}

	public string ReturnMassPath( int map_id )
	{
		sb.Remove(0, sb.Length);
		sb.AppendFormat("Packs/MapPacks/{0}",Xmls.Instance.btlmapBundleCode[map_id].massPath);
		string tempName = sb.ToString();
		sb.Remove(0, sb.Length);		

		return tempName;
	}

	/// <summary>
	/// Replaces the background prefab for map_id. When a map already exists, the world positions of
	/// the container and its three layers are saved first and written back onto the new instance,
	/// so a map swap keeps where the layers had scrolled to.
	/// </summary>
	public void ChangeMap( int map_id )
	{
		bool isChangeMap = false;
		
		Vector3 tempLayer0 = Vector3.zero;
		Vector3 tempLayer1 = Vector3.zero;
		Vector3 tempLayer2 = Vector3.zero;
		Vector3 tempLayers = Vector3.zero;
		
		if( mapLayers != null )
		{
			isChangeMap = true;
		}

		// An existing container implies mapLayer0 to mapLayer2 are set, since their positions are
		// read here without a null check.
		if( isChangeMap )
		{
			tempLayer0 = mapLayer0.GetComponent<Transform>().position;
			tempLayer1 = mapLayer1.GetComponent<Transform>().position;
			tempLayer2 = mapLayer2.GetComponent<Transform>().position;
			tempLayers = mapLayers.GetComponent<Transform>().position;
		}

		// Destroy takes effect at the end of the frame, but the lookup below searches only the new
		// instance, so old children are not picked up.
		if( mapLayers != null )
		{
			if( mapLayer0 != null )
				Destroy( mapLayer0 );
			
			if( mapLayer1 != null )
				Destroy( mapLayer1 );
			
			if( mapLayer2 != null )
				Destroy( mapLayer2 );
			
			Destroy( mapLayers );
		}
		
		// bg tile
		GameObject mapPrefab = Utility.GetBattleMapPacksPrefab(Xmls.Instance.btlmapBundleCode[map_id].bundlePack, ReturnMapName( map_id ));
		// The new map spawns at the origin; saved positions are applied afterwards.
		mapLayers = Instantiate(mapPrefab, new Vector3(0, 0, 0), Quaternion.identity) as GameObject;
		Transform[] tempAry = mapLayers.GetComponentsInChildren<Transform>();
		
		// Layers are found by exact child name MapLayer0, MapLayer1 and MapLayer2 and their
		// tk2dAnimatedSprite is cached; a missing name leaves that field at its previous value.
		for( int i=0 ; i<tempAry.Length ; i++ )
		{		
			if( tempAry[i].gameObject.name == "MapLayer0" )
			{
				mapLayer0 = tempAry[i].gameObject;
				mapLayer0_AniSprite = mapLayer0.GetComponent<tk2dAnimatedSprite>();
			}
			else if( tempAry[i].name == "MapLayer1" )
			{
				mapLayer1 = tempAry[i].gameObject;
				mapLayer1_AniSprite = mapLayer1.GetComponent<tk2dAnimatedSprite>();
			}
			else if( tempAry[i].name == "MapLayer2" )
			{
				mapLayer2 = tempAry[i].gameObject;
				mapLayer2_AniSprite = mapLayer2.GetComponent<tk2dAnimatedSprite>();
			}
		}

		if( isChangeMap )
		{
			mapLayers.GetComponent<Transform>().position = tempLayers;
			mapLayer0.GetComponent<Transform>().position = tempLayer0;
			mapLayer1.GetComponent<Transform>().position = tempLayer1;
			mapLayer2.GetComponent<Transform>().position = tempLayer2;
		}
		
		mapPrefab = null;
	}	

	/// <summary>
	/// Scatters decoration sprites along mapLayer0 for map_id, alternating two rows until the x
	/// offset passes layer0W; it reads mapLayer0, so ChangeMap must have run first.
	/// </summary>
	public void CreateMapLayerObjects( int map_id )
	{
		GameObject tmpMapObj = Utility.GetBattleMapsPrefab("Maps/MapPublic/Prefabs/MapObj");
		
		string _atlasBundleCode = Xmls.Instance.btlmapBundleCode[map_id].bundlePack;
		string _atlasCode = ReturnMapObjPath(map_id);
		tk2dAnimatedSprite tmpAtlas = tmpMapObj.GetComponent<tk2dAnimatedSprite>();
		
		// The map's animation library is set on the shared MapObj template before cloning, so
		// every instance plays clips from this map's pack.
		tk2dSpriteAnimation tempMapAtlas = Utility.GetBattlePackTk2dSpriteAnimation(_atlasBundleCode, _atlasCode);
		tmpAtlas.anim = tempMapAtlas;
		
		ArrayList mapArrayLf = new ArrayList();
		ArrayList mapArrayRg = new ArrayList();
		
		// Entries of type N may go in either row, F only in the left row, G in neither, and every
		// other type only in the right row.
		for( int i=0 ; i<Xmls.Instance.randMap.Length ; i++ )
		{
			if( Xmls.Instance.randMap[i].type == "N" )
			{
				mapArrayLf.Add(Xmls.Instance.randMap[i]);
				mapArrayRg.Add(Xmls.Instance.randMap[i]);
			}
			else if( Xmls.Instance.randMap[i].type == "F" )
			{
				mapArrayLf.Add(Xmls.Instance.randMap[i]);
			}
			else if( Xmls.Instance.randMap[i].type == "G" )
			{
				continue;
			}
			else
			{
				mapArrayRg.Add(Xmls.Instance.randMap[i]);
			}
		}

		bool is_end = true;
		bool is_left = true;

		// tempOffset starts 30 units along x from mapLayer0's position.
		int tempOffset = 30;
		int nextTile = 0;
		int preOffset = 0;
		float posY = 0f;
		float posZ = 0;
		string mapType = string.Empty;

		// Each pick adds half its baseOffX (integer division) plus preOffX, then places its
		// sprite; afterwards the pending preOffset is added and replaced by this pick's width, so
		// a tile's full width is spent only after the next tile is placed. With widths 100 then 60
		// and no extra offsets, the sprites sit at 80 and 110, and tempOffset ends at 210.
		while( is_end )
		{
			int tempPos = 0;

			if( is_left )
			{
				// Both pools must be non-empty: Random.Range(0,0) returns 0 and indexing an empty
				// ArrayList throws.
				tempPos = UnityEngine.Random.Range(0,mapArrayLf.Count);
				is_left = false;
				
				tempOffset += ((XmlData.XmlBattleMap)mapArrayLf[tempPos]).baseOffX/2;
				tempOffset += ((XmlData.XmlBattleMap)mapArrayLf[tempPos]).preOffX;
				
				// A non-zero nextOffX is added to the pending gap at once, and the pick then
				// carries no width into the following gap.
				if( ((XmlData.XmlBattleMap)mapArrayLf[tempPos]).nextOffX != 0 )
				{
					preOffset += ((XmlData.XmlBattleMap)mapArrayLf[tempPos]).nextOffX;
					nextTile = 0;
				}
				else
				{
					nextTile = ((XmlData.XmlBattleMap)mapArrayLf[tempPos]).baseOffX;
				}

				// Left-row sprites sit 320 above the layer at z -20, right-row ones 340 above at z
				// -10, so the rows differ in height and depth.
				posY = 320f;
				posZ = -20;
				mapType = ((XmlData.XmlBattleMap)mapArrayLf[tempPos]).name;
			}
			else
			{
				tempPos = UnityEngine.Random.Range(0,mapArrayRg.Count);
				is_left = true;
				
				tempOffset += ((XmlData.XmlBattleMap)mapArrayRg[tempPos]).baseOffX/2;
				tempOffset += ((XmlData.XmlBattleMap)mapArrayRg[tempPos]).preOffX;
				
				if( ((XmlData.XmlBattleMap)mapArrayRg[tempPos]).nextOffX != 0 )
				{
					preOffset += ((XmlData.XmlBattleMap)mapArrayRg[tempPos]).nextOffX;
					nextTile = 0;
				}
				else
				{
					nextTile = ((XmlData.XmlBattleMap)mapArrayRg[tempPos]).baseOffX;
				}

				posY = 340f;
				posZ = -10f;
				mapType = ((XmlData.XmlBattleMap)mapArrayRg[tempPos]).name;
			}

			Vector3 tempVec3 = mapLayer0.GetComponent<Transform>().position;
			tempVec3.x += tempOffset;
			tempVec3.y += posY;
			tempVec3.z += posZ;

			GameObject tmpObjU = Instantiate(tmpMapObj, tempVec3, Quaternion.identity) as GameObject;
			// The clip is looked up by the entry's name in the library set on the template above.
			tmpObjU.GetComponent<tk2dAnimatedSprite>().Play(mapType);

			tmpObjU.transform.parent = mapLayer0.transform;
			tmpObjU.name = "mapObj";

			tempOffset += preOffset;
			preOffset = nextTile;

			// The loop stops only once tempOffset exceeds layer0W, so it relies on picks adding
			// positive offsets.
			if( tempOffset > layer0W )
			{
				is_end = false;
			}

			tmpObjU = null;
		}

		mapArrayLf.Clear();
		mapArrayLf = null;

		mapArrayRg.Clear();
		mapArrayRg = null;
		tmpMapObj = null;
	}
}
