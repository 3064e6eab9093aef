/*
 * Applies trap hits to characters. When a collider named Character enters, the code finds the
 * character root and does one of two things: trigger traps spawn a follow-up trap, and other traps
 * compute and subtract damage, then apply buffs, knockback and hit effects. The parent object
 * carries TrapData and TrapAniController, and trigger and SHOT traps destroy that parent. After
 * the first accepted hit the child collider is switched off and the target is recorded, so the
 * trap hits again only after ResetColider. BattleControl is found by name and supplies hero data,
 * UI, effects, sound and the character list.
 */
using UnityEngine;
using System.Collections;

public class TrapCollision : MonoBehaviour {

	private BattleControl btlCtrl;

	private CharacterAniController charAniCtrl;

	private TrapAniController masterAniCtrl;

	/// <summary>
	/// Characters already hit since the last ResetColider; OnTriggerEnter skips any character in
	/// this list.
	/// </summary>
	private ArrayList arrContacters = new ArrayList();
	
	private bool isUseGravity;

	/// <summary>
	/// Upper bound on entries in arrContacters; further contacts are ignored once the count reaches
	/// it.
	/// </summary>
	private int limitEA = 99999999;
	
	void Start () {
		if(btlCtrl == null)
		{
			btlCtrl = GameObject.Find("BattleControl").GetComponent<BattleControl>();
		}
	}

	/// <summary>
	/// Re-arms the trap by emptying the hit list and turning the child collider back on, which
	/// OnTriggerEnter disables after a hit.
	/// </summary>
	public void ResetColider()
	{
		arrContacters.Clear();
		GetComponentInChildren<Collider>().enabled = true;
	}

	void OnTriggerEnter(Collider other) {
		if(btlCtrl == null)
		{
			btlCtrl = GameObject.Find("BattleControl").GetComponent<BattleControl>();
		}
		
		GameObject go ;
		// Only the collider object named Character counts; the character root is two levels up and
		// must be named Hero or Bot and carry a CharData.
		if(other.gameObject.name == "Character")
		{
			go = other.gameObject.transform.parent.parent.gameObject;
		}
		else
		{
			return;
		}
		if(go != null)
		{
			if(go.name == "Hero" || go.name == "Bot")
			{
				if(go.GetComponent<CharData>() != null)
				{
					if(arrContacters.Contains(go) == false)
					{
						if(limitEA > arrContacters.Count)
						{
						
						masterAniCtrl = transform.parent.GetComponent<TrapAniController>();
						
						CharData charData = go.GetComponent<CharData>();
						
						
						float def_rate = 1;
						bool is_imune = false;

						// For the hero, buffs come from the battle's current hero data, not from
						// charData. A defence-up buff scales defence by val/100, with the last
						// match winning, and an immune buff zeroes the damage later.
						if(charData.charType == CodeDefine.CHARTYPE_HERO)
						{
							if(btlCtrl.GetHeroData(btlCtrl.GetHeroIndex()).buff.Count > 0)
							{
								for( int i=0 ; i<btlCtrl.GetHeroData(btlCtrl.GetHeroIndex()).buff.Count ; ++i)
								{
									if(((BuffData)btlCtrl.GetHeroData(btlCtrl.GetHeroIndex()).buff[i]).buffID == CodeDefine.BUFF_STAR_ALLDEFUP)
									{
										def_rate = ((BuffData)btlCtrl.GetHeroData(btlCtrl.GetHeroIndex()).buff[i]).val/100f;
									}
									else if (((BuffData)btlCtrl.GetHeroData(btlCtrl.GetHeroIndex()).buff[i]).buffID == CodeDefine.BUFF_STAR_IMUNE)
									{
										is_imune = true;
									}
								}
							}
						}




						charAniCtrl = go.GetComponent<CharacterAniController>();
						
						TrapData trapData = transform.parent.GetComponent<TrapData>();

						
						//============================================
						
						
						bool is_cri = false;
						float cri_rate = 1;

						bool is_ani = false;
						bool nuckback_ani = false;


						// Trigger traps deal no damage. They spawn their cast trap or falling
						// rocks at the trap's position and destroy the whole trap, before the
						// target is recorded or the collider disabled.
						if(trapData.trapID == CodeDefine.TRAP_SPEARTRAP_TRIGGER)
						{
							btlCtrl.CreateTrap(CodeDefine.TRAP_SPEARTRAP_CAST, transform.parent.GetComponent<TrapAniController>().gameObject,
							                   transform.parent.GetComponent<TrapAniController>().gameObject,
							                   Xmls.Instance.trapEffects[CodeDefine.TRAP_SPEARTRAP_CAST].offsetX,
							                   Xmls.Instance.trapEffects[CodeDefine.TRAP_SPEARTRAP_CAST].offsetZ,
							                   Xmls.Instance.trapEffects[CodeDefine.TRAP_SPEARTRAP_CAST].moveForce,
							                   0,0,0);
							btlCtrl.PlaySound(BattleSound.EFT_042_ACT_SLOW2);
							Destroy(gameObject.transform.parent.gameObject);
							return;
						}
						else if(trapData.trapID == CodeDefine.TRAP_FIRECONTACT_DOWN_TRIGGER)
						{
							btlCtrl.CreateTrap(CodeDefine.TRAP_FIRECONTACT_DOWN_CAST, transform.parent.GetComponent<TrapAniController>().gameObject,
							                   transform.parent.GetComponent<TrapAniController>().gameObject,
							                   Xmls.Instance.trapEffects[CodeDefine.TRAP_FIRECONTACT_DOWN_CAST].offsetX,
							                   Xmls.Instance.trapEffects[CodeDefine.TRAP_FIRECONTACT_DOWN_CAST].offsetZ,
							                   Xmls.Instance.trapEffects[CodeDefine.TRAP_FIRECONTACT_DOWN_CAST].moveForce,
							                   0,0,0);
							Destroy(gameObject.transform.parent.gameObject);
							return;
						}
						else if(trapData.trapID == CodeDefine.TRAP_FIRECONTACT_UP_TRIGGER)
						{
							btlCtrl.CreateTrap(CodeDefine.TRAP_FIRECONTACT_UP_CAST, transform.parent.GetComponent<TrapAniController>().gameObject,
							                   transform.parent.GetComponent<TrapAniController>().gameObject,
							                   Xmls.Instance.trapEffects[CodeDefine.TRAP_FIRECONTACT_UP_CAST].offsetX,
							                   Xmls.Instance.trapEffects[CodeDefine.TRAP_FIRECONTACT_UP_CAST].offsetZ,
							                   Xmls.Instance.trapEffects[CodeDefine.TRAP_FIRECONTACT_UP_CAST].moveForce,
							                   0,0,0);
							Destroy(gameObject.transform.parent.gameObject);
							return;
						}
						else if(trapData.trapID == CodeDefine.TRAP_FALLENROCK_TRIGGER)
						{
							btlCtrl.CreateFallenTraps(transform.parent.GetComponent<TrapAniController>().gameObject);
							btlCtrl.PlaySound(BattleSound.EFT_038_BUFF);
							Destroy(gameObject.transform.parent.gameObject);
							return;
						}


						// Recording the target and disabling the collider here limits each arming
						// to one damaging hit.
						arrContacters.Add(go);

						
						GetComponentInChildren<Collider>().enabled = false;

						//=====================================================

						// 버프 생성 처리
						if(!is_ani && trapData.buffType != CodeDefine.BUFF_NONE)
						{
							// Only fire and swamp traps apply their buff. Its value is scaled by
							// the chapter's dmgRate from trapGen, and chapter 1 or lower uses
							// entry 0.
							if(trapData.trapID == CodeDefine.TRAP_FIRETRAP_DOWN || trapData.trapID == CodeDefine.TRAP_FIRETRAP_UP || IsSwampTrap(trapData.trapID))
							{
								int chapterIndex = BattleControl.GetChapter() - 1;
								if(chapterIndex < 0)
								{
									chapterIndex = 0;
								}
								btlCtrl.AddBuff(charData.gameObject, trapData.buffType, false, CodeDefine.PASSIVE_ENVYFLAME,
								                trapData.buffVal * Xmls.Instance.trapGen[chapterIndex].dmgRate, trapData.buffTime, 1);
							}
						}

						int flowNum = 0;
						float damage = 0;

						// Damage is dealt only outside the target's immune time and while the
						// battle is not paused. The death, knockback and hit-effect handling below
						// runs whenever immune time is 0, even when paused.
						if(charAniCtrl.GetImmuneTime() == 0)
						{
							if(!btlCtrl.IsPause())
							{
								if(charData.charType == CodeDefine.CHARTYPE_HERO)
								{
									flowNum = CodeDefine.FLOW_NUM_DAMAGE_HERO;
									btlCtrl.ShakeCamera(CodeDefine.SHAKE_VERTICAL, 0.12f);
									if(trapData.eftType == CodeDefine.EFTTYPE_PHYSICAL) {
										// Example: hpMax 1000, power 0.1, def 20, def_rate 1.5 and
										// dmgRate 1 give (100 - 30) * 1 = 70. An eftType that is
										// neither physical nor magic leaves damage at 0 before the
										// minimum below.
										damage = (charData.hpMax * trapData.power - charData.def*def_rate) * trapData.dmgRate * cri_rate;
									} else if(trapData.eftType == CodeDefine.EFTTYPE_MAGIC) {
										damage = (charData.hpMax * trapData.power - charData.mDef*def_rate) * trapData.dmgRate * cri_rate;
									}
									// Being hit breaks the hero's combo log and smash state and
									// resets the power count.
									if(btlCtrl.comboCount > 0)
									{
										btlCtrl.ResetComboLog();
									}
									CharData.SetSmash(charData.gameObject, false);
									CharData.SetComboSmash(charData.gameObject, false);
									CharData.ResetPowerCount(charData.gameObject);
									btlCtrl.CountHit();
								}
								else
								{
									flowNum = CodeDefine.FLOW_NUM_DAMAGE;
									if(trapData.eftType == CodeDefine.EFTTYPE_PHYSICAL) {
										// Non-hero targets use their defence without the hero buff
										// rate.
										damage = (charData.hpMax * trapData.power - charData.def) * trapData.dmgRate * cri_rate;
									} else if(trapData.eftType == CodeDefine.EFTTYPE_MAGIC) {
										damage = (charData.hpMax * trapData.power - charData.mDef) * trapData.dmgRate * cri_rate;
									}
								}

								// Combo defence subtracts comboDef per stacked combo, capped at
								// comboDefMax: comboDef 3 with comboCount 5 and max 10 subtracts
								// 10. comboCount is reset whether or not this applies.
								if(charData.comboDef > 0)
								{
									int comboDef = charData.comboDef * charData.comboCount;
									if(comboDef > charData.comboDefMax)
									{
										comboDef = charData.comboDefMax;
									}
									damage -= comboDef;
								}
								charData.comboCount = 0;

								// Defence buffs are applied one after another, so percentage and
								// flat reductions interact in list order.
								if(charData.charType == CodeDefine.CHARTYPE_HERO)
								{
									for( int i=0 ; i<btlCtrl.GetHeroData(btlCtrl.GetHeroIndex()).buff.Count ; ++i)
									{
										BuffData buffData = (BuffData)btlCtrl.GetHeroData(btlCtrl.GetHeroIndex()).buff[i];
										damage = ApplyDefenceBuff(buffData, charData, btlCtrl.GetHeroData(btlCtrl.GetHeroIndex()).def, damage);
									}
								}
								else
								{
									for( int i=0 ; i<charData.buff.Count ; ++i)
									{
										BuffData buffData = (BuffData)charData.buff[i];
										damage = ApplyDefenceBuff(buffData, charData, charData.def, damage);
									}
								}

								// Immunity overrides the floors; otherwise non-swamp hits deal at
								// least 10 and swamp hits at least 1.
								if(is_imune)
								{
									damage = 0;
								}
								else if(!IsSwampTrap(trapData.trapID))
								{
									if(damage < 10)
									{
										damage = 10;
									}
								}
								else if(damage < 1)
								{
									damage = 1;
								}

								// The number shown is the damage truncated to an int.
								btlCtrl.CreateFlowObject(flowNum, (int)damage, other.gameObject,
								                         other.gameObject.GetComponent<BoxCollider>().bounds.size.y, is_cri);

								// Before the tutorial is completed, the hero loses no HP once at
								// or below 30 percent of hpMax, though the number is still shown.
								if(!UserData.Instance.tutorialCompleted)
								{
									if(charData.charType != CodeDefine.CHARTYPE_HERO || !(charData.hp / charData.hpMax <= 0.3f))
									{
										charData.hp -= damage;
									}
								}
								else
								{
									charData.hp -= damage;
								}
							}

							if(charData.charType == CodeDefine.CHARTYPE_HERO)
							{
								btlCtrl.UpdateUI_HeroData(charData.heroIndex);
								// A hero at 0 HP or below is replaced by a dead-hero object,
								// hidden, and counted toward achievements 11 to 14.
								if(charData.hp <= 0)
								{
									btlCtrl.CreateDeadHero(go, gameObject);
									go.SetActive(false);
									UserData.Instance.UserSendMyAchivement(11, 1);
									UserData.Instance.UserSendMyAchivement(12, 1);
									UserData.Instance.UserSendMyAchivement(13, 1);
									UserData.Instance.UserSendMyAchivement(14, 1);
								}
								else
								{
									// Swamp traps and super armor suppress the hit animation and
									// knockback; the hero gets no horizontal force.
									if(!IsSwampTrap(trapData.trapID) && charData.superArmorTime == 0)
									{
										charAniCtrl.SetAniAction(CodeDefine.HIT, null, false, 0);
										SetPush(trapData.trapID, is_cri, nuckback_ani, 0);
									}
									// hpGenHitRate is a percent in 0.1 steps: rate 25 gives 250 of
									// the 1000 values from 0 to 999, a 25 percent chance to heal
									// hpGenHit.
									if(charData.hpGenHit > 0 && Random.Range(0, 1000) < (int)(charData.hpGenHitRate * 10))
									{
										charData.AddHP(charData.hpGenHit);
										btlCtrl.CreateFlowObject(CodeDefine.FLOW_NUM_HP_CURE, (int)charData.hpGenHit, charData.gameObject,
										                         other.gameObject.GetComponent<BoxCollider>().bounds.size.y, false);
										btlCtrl.CreateSubEffect(CodeDefine.CAST_BOTHEALING, 1, charData.gameObject, charData.gameObject, charData.gameObject,
										                        false, false, 0, -0.01f, 0.01f);
									}
								}
							}
							else if(charData.hp <= 0)
							{
								// A dead non-hero is taken out of the battle's character list,
								// frozen and set to destroy itself, and its HP bar is removed
								// after 0.1 seconds.
								RefreshCharacterList(go);
								go.GetComponent<FriendAI>().SetFreezeTime();
								charAniCtrl.SetAutoDestroy();
								if(charData.GetHpBar() != null)
								{
									Destroy(charData.GetHpBar(), 0.1f);
								}
							}
							else
							{
								// Living non-hero targets are frozen and pushed with horizontal
								// force 5, except on swamp traps.
								if(!IsSwampTrap(trapData.trapID))
								{
									go.GetComponent<FriendAI>().SetFreezeTime();
								}
								if(!IsSwampTrap(trapData.trapID) && charData.superArmorTime == 0)
								{
									charAniCtrl.SetAniAction(CodeDefine.HIT, null, false, 0);
									SetPush(trapData.trapID, is_cri, nuckback_ani, 5);
								}
							}

							PlayHitEffect(trapData, go);

							// SHOT traps are consumed by their first hit.
							if(transform.parent.GetComponent<TrapAniController>().GetPlayType() == CodeDefine.SHOT)
							{
								Destroy(gameObject.transform.parent.gameObject);
								return;
							}
						}
						else
						{
							// While the target is immune, a SHOT trap is still destroyed, and the
							// target stays recorded with the collider off.
							TrapAniController tap = transform.parent.GetComponent<TrapAniController>();
							if(tap.GetPlayType() == CodeDefine.SHOT)
							{
								Destroy(gameObject.transform.parent.gameObject);
								return;
							}
						}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Swamp traps have a damage floor of 1 and cause no knockback or freeze.
	/// </summary>
	bool IsSwampTrap(int trapID)
	{
		return trapID == CodeDefine.TRAP_SWAMPC00 || trapID == CodeDefine.TRAP_SWAMPC01 || trapID == CodeDefine.TRAP_SWAMPC02
			|| trapID == CodeDefine.TRAP_SWAMPC03 || trapID == CodeDefine.TRAP_SWAMPC04;
	}

	/// <summary>
	/// Adjusts damage for one buff and returns it. Battle command, muscle up and switch cut val
	/// percent of the current damage, so 100 with val 20 becomes 80. Stat boost and dash subtract
	/// val percent of statDef. Armor break adds val percent of charData.def, at least 1. Blood
	/// revenge only raises revengeCount, up to val. Other buffs leave damage unchanged.
	/// </summary>
	float ApplyDefenceBuff(BuffData buffData, CharData charData, float statDef, float damage)
	{
		if(buffData.buffID == CodeDefine.BUFF_BATTLECOMMAND_GEN || buffData.buffID == CodeDefine.BUFF_BATTLECOMMAND)
		{
			damage -= damage * buffData.val / 100f;
		}
		else if(buffData.buffID == CodeDefine.BUFF_BLOODREVENGE)
		{
			charData.revengeCount++;
			if(charData.revengeCount > buffData.val)
			{
				charData.revengeCount = buffData.val;
			}
		}
		else if(buffData.buffID == CodeDefine.BUFF_ARMORBREAK)
		{
			float armor = charData.def * buffData.val / 100f;
			if(armor < 1)
			{
				armor = 1;
			}
			damage += armor;
		}
		else if(buffData.buffID == CodeDefine.BUFF_MUSCLEUP)
		{
			damage -= damage * buffData.val / 100f;
		}
		else if(buffData.buffID == CodeDefine.BUFF_STATBOOST_F)
		{
			damage -= statDef * buffData.val / 100f;
		}
		else if(buffData.buffID == CodeDefine.BUFF_DASH)
		{
			damage -= statDef * buffData.val / 100f;
		}
		else if(buffData.buffID == CodeDefine.BUFF_SWITCH)
		{
			damage -= damage * buffData.val / 100f;
		}
		return damage;
	}

	/// <summary>
	/// Spawns the trap's hit effect on the target when one is named, and plays a sound chosen by
	/// that effect name; other names play no sound.
	/// </summary>
	void PlayHitEffect(TrapData trapData, GameObject go)
	{
		if(trapData.hitEffect != string.Empty)
		{
			btlCtrl.CreateSubEffect(trapData.hitEffect, 0, go, go, trapData.gameObject, true, true, -0.01f, 0.2f);
			if(trapData.hitEffect == "NormalHitA")
			{
				btlCtrl.PlaySound(BattleSound.EFT_035_POW_IMPACT);
			}
			else if(trapData.hitEffect == "NormalHitB")
			{
				btlCtrl.PlaySound(BattleSound.HIT_SLASH);
			}
			else if(trapData.hitEffect == "NormalHitC")
			{
				btlCtrl.PlaySound(BattleSound.HIT_ARROW);
			}
			else if(trapData.hitEffect == "Magic00Hit")
			{
				btlCtrl.PlaySound(BattleSound.HIT_MAGIC);
			}
		}
	}

	/// <summary>
	/// Knocks back the current charAniCtrl target, using repulsion for the spear trap and a hit
	/// push otherwise. Strength is 8/120 for knockback, 5/60 for a critical and 2.5/40 otherwise.
	/// OnTriggerEnter passes both flags as false.
	/// </summary>
	void SetPush(int eft_id, bool isCri, bool isNuckback, float h_force)
	{
		int pushType = CodeDefine.PUSH_HIT;
		if(eft_id == CodeDefine.TRAP_SPEARTRAP)
		{
			pushType = CodeDefine.PUSH_REPULSION;
		}

		if(isNuckback)
		{
			charAniCtrl.PushCharacter(pushType, gameObject, 8f, 120f);
		}
		else if(isCri)
		{
			charAniCtrl.PushCharacter(pushType, gameObject, 5f, 60f);
		}
		else
		{
			charAniCtrl.PushCharacter(pushType, gameObject, 2.5f, 40f);
		}
		charAniCtrl.SetHForce(h_force);
	}

	/// <summary>
	/// Removes a dead character from BattleControl's character list if it is there.
	/// </summary>
	void RefreshCharacterList(GameObject go)
	{
		if(btlCtrl == null)
		{
			btlCtrl = GameObject.Find("BattleControl").GetComponent<BattleControl>();
		}
		ArrayList characters = btlCtrl.GetArrCharacters();
		if(characters.Contains(go))
		{
			characters.Remove(go);
		}
	}

	/// <summary>
	/// Drops the references this component holds.
	/// </summary>
	void OnDestroy()
	{
		btlCtrl = null;
		if(arrContacters != null && arrContacters.Count > 0)
		{
			arrContacters.Clear();
		}
		arrContacters = null;
		charAniCtrl = null;
		masterAniCtrl = null;
	}
}
