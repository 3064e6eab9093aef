/*
 * Turns one use of a character skill into its in-battle results: cost deductions, spawned effect
 * objects, sounds, and buffs. CreateEffects reads the skill id and level. It records the skill on
 * the caster's CharData and charges HP and MP to heroes. It then walks a long if/else chain on the
 * skill id, where each branch spawns objects through CreateEffect or CreateSubEffect and plays
 * sounds. Branches that return early attach any buff data to the spawned object themselves. All
 * other branches continue to a shared section at the end, which applies the skill's buff type from
 * Xmls.Instance.activeEffects through AddBuff and, for area kinds, SetInnerAreaBuff. Shared state
 * comes from the caster's CharData (power count, smash flags), the arrCharacters list and the
 * heroIndex field.
 */
using UnityEngine;

public partial class BattleControl : MonoBehaviour
{
	/// <summary>
	/// Every table lookup below uses skill.skillInfo.id as the index into
	/// Xmls.Instance.activeEffects. The caster is always the target argument; other characters are
	/// reached only through arrCharacters or the spawned effects.
	/// </summary>
	public void CreateEffects(CharacterSkill skill, GameObject target)
	{
		int skillIndex = skill.skillInfo.id;
		int level = skill.level;
		
		// The skill is stored on the caster before any branch, so it stays set even when the
		// method returns early for SKILL_NONE.
		target.GetComponent<CharData>().useSkill = skill;
		// Each cost is a base value plus a per-level gap. For example, mpCost 10, mpCostLvupGap 2
		// and level 3 give 16, which is then passed as -16.
		float mpCost = Xmls.Instance.activeEffects[skillIndex].mpCost +
			Xmls.Instance.activeEffects[skillIndex].mpCostLvupGap * level;
		float hpCost = Xmls.Instance.activeEffects[skillIndex].hpCost +
			Xmls.Instance.activeEffects[skillIndex].hpCostLvupGap * level;
		// Only hero-type casters pay. The deduction goes to the hero chosen by the heroIndex
		// field, not one looked up from target. It happens before the SKILL_NONE check, so the
		// table row for that id is still charged.
		if (target.GetComponent<CharData>().charType == CodeDefine.CHARTYPE_HERO)
		{
			AddHeroMP (-mpCost, heroIndex);
			AddHeroHP(-hpCost, heroIndex);
		}

		// moveForce is passed on to most CreateEffect calls. In the boss hellfire branch it is
		// reused as a horizontal offset whose sign follows the caster's facing.
		float moveForce = Xmls.Instance.activeEffects[skillIndex].moveForce;
		
		bool isFlash = false;
		// Returning here also skips the shared buff section at the end of the method.
		if( skillIndex == CodeDefine.SKILL_NONE ){
			return;
		}
		// This group covers the basic and charged attacks. Each picks its own sounds, and some
		// also pick cast visuals. All of them then share the smash / power-count logic further
		// down.
		if ((skillIndex == CodeDefine.SKILL_SLASH_DOWN00) ||
		    (skillIndex == CodeDefine.SKILL_SLASH_DOWN01) ||
		    (skillIndex == CodeDefine.SKILL_SLASH00) ||
		    (skillIndex == CodeDefine.SKILL_SLASH02) ||
		    (skillIndex == CodeDefine.SKILL_SLASH_UP00) ||
		    (skillIndex == CodeDefine.SKILL_SLASH_UP01) ||
		    (skillIndex == CodeDefine.SKILL_SLASH_UP02) ||
		    (skillIndex == CodeDefine.SKILL_SLASH_UP03) ||
		    (skillIndex == CodeDefine.SKILL_SLASH_UP04) ||
		    (skillIndex == CodeDefine.SKILL_SLASH_UP05) ||
		    (skillIndex == CodeDefine.SKILL_SLASHPOW00) ||
		    (skillIndex == CodeDefine.SKILL_SLASHDOWNPOW00) ||
		    (skillIndex == CodeDefine.SKILL_STRIKE00) ||
		    (skillIndex == CodeDefine.SKILL_MAGIC00) ||
		    (skillIndex == CodeDefine.SKILL_MAGICPOW00) ||
		    (skillIndex == CodeDefine.SKILL_ARROW_HERO04) ||
		    (skillIndex == CodeDefine.SKILL_ARROW_HERO04_2) ||
		    (skillIndex == CodeDefine.SKILL_PIERCE00) ||
		    (skillIndex == CodeDefine.SKILL_PIERCE01_UP) ||
		    (skillIndex == CodeDefine.SKILL_PIERCE01_DOWN) ||
		    (skillIndex == CodeDefine.SKILL_PIERCEPOW01) ||
		    (skillIndex == CodeDefine.SKILL_STRIKEPOW00) ||
		    (skillIndex == CodeDefine.SKILL_ARROWPOW_HERO04))
		{
			// MAGIC00 and MAGICPOW00 spawn the same two casting sub-effects. Only the POW variant
			// adds the SKILL_1 sound and sets isFlash, which later triggers the dash visuals on a
			// smash.
			if( skillIndex == CodeDefine.SKILL_MAGIC00 )
			{
				CreateSubEffect (CodeDefine.CASTING_00, level, target, target, 
				                 target, false, false, 0.0f, SKILL_SIZE_BONUS);
				CreateSubEffect (CodeDefine.CAST_MAGIC00, level, target, target, 
				                 target, false, false, 0.0f, -0.01f);
				PlaySound(BattleSound.EFT_038_BUFF);
			}
			else if( skillIndex == CodeDefine.SKILL_MAGICPOW00 )
			{
				CreateSubEffect (CodeDefine.CASTING_00, level, target, target, 
				                 target, false, false, 0.0f, SKILL_SIZE_BONUS);
				CreateSubEffect (CodeDefine.CAST_MAGIC00, level, target, target, 
				                 target, false, false, 0.0f, -0.01f);
				PlaySound(BattleSound.EFT_038_BUFF);
				PlaySound(BattleSound.SKILL_1);
				isFlash = true;
			}
			else if ( (skillIndex == CodeDefine.SKILL_SLASH_DOWN00) ||
			         (skillIndex == CodeDefine.SKILL_SLASH00) ||
			         (skillIndex == CodeDefine.SKILL_SLASH_UP00) ||
			         (skillIndex == CodeDefine.SKILL_SLASH_UP02) ||
			         (skillIndex == CodeDefine.SKILL_SLASH_UP01))
			{
				// The sound depends on who casts. A hero of class 0 gets the knight sound and any
				// other hero gets the fighter sound. A boss gets the monster sound, and every
				// other type falls back to the fighter sound.
				if( target.GetComponent<CharData>().charType == CodeDefine.CHARTYPE_HERO )
				{
					if( target.GetComponent<CharData>().charClass == 0)
					{
						PlaySound(BattleSound.EFT_046_KNIGHT00);
					}
					else
					{
						PlaySound(BattleSound.EFT_050_FIGHTER00);
					}
				}
				else if( target.GetComponent<CharData>().charType == CodeDefine.CHARTYPE_BOSS )
				{
					PlaySound (BattleSound.EFT_064_MONSTER4_00);
				}
				else
				{
					PlaySound(BattleSound.EFT_050_FIGHTER00);
				}
			}
			else if( (skillIndex == CodeDefine.SKILL_SLASH_DOWN01) ||
			        (skillIndex == CodeDefine.SKILL_SLASH02) ||
			        (skillIndex == CodeDefine.SKILL_SLASH_UP05) )
			{
				PlaySound(BattleSound.EFT_050_FIGHTER00);
			}
			else if( skillIndex == CodeDefine.SKILL_SLASHPOW00 )
			{
				PlaySound(BattleSound.EFT_046_KNIGHT00);
				PlaySound(BattleSound.SKILL_1);
			}
			else if( skillIndex == CodeDefine.SKILL_SLASHDOWNPOW00 )
			{
				PlaySound(BattleSound.EFT_050_FIGHTER00);
				PlaySound(BattleSound.SKILL_1);
			}
			else if( (skillIndex == CodeDefine.SKILL_PIERCE00) ||
			        (skillIndex == CodeDefine.SKILL_PIERCE01_UP) ||
			        (skillIndex == CodeDefine.SKILL_PIERCE01_DOWN) ||
			        (skillIndex == CodeDefine.SKILL_SLASH_UP03) )
			{
				PlaySound(BattleSound.EFT_055_ROGUE01);
			}
			else if( (skillIndex == CodeDefine.SKILL_STRIKE00) ||
			        (skillIndex == CodeDefine.SKILL_SLASH_UP04) )
			{
				PlaySound(BattleSound.EFT_050_FIGHTER00);
			}
			else if( (skillIndex == CodeDefine.SKILL_ARROW_HERO04) ||
			        (skillIndex == CodeDefine.SKILL_ARROW_HERO04_2) )
			{
				PlaySound(BattleSound.BOW_01);
			}
			else if( skillIndex == CodeDefine.SKILL_PIERCEPOW01 )
			{
				PlaySound(BattleSound.EFT_055_ROGUE01);
				PlaySound(BattleSound.SKILL_1);
			}
			else if( skillIndex == CodeDefine.SKILL_STRIKEPOW00 )
			{
				PlaySound(BattleSound.EFT_050_FIGHTER00);
				PlaySound(BattleSound.SKILL_1);
			}
			else if( skillIndex == CodeDefine.SKILL_ARROWPOW_HERO04 )
			{
				// Searches the caster's hierarchy for the first transform named "EffectPoint", in
				// GetComponentsInChildren order, which includes the root. If none exists, obj
				// stays null and null is what CreateSubEffect receives.
				Transform[] trans = target.GetComponentsInChildren<Transform>();
				GameObject obj=null;
				for(int index =0; index < trans.Length; index++)
				{
					if( trans[index].gameObject.name == "EffectPoint")
					{
						obj = trans[index].gameObject;
						break;
					}
				}
				
				// ARROWPOW_HERO04 is the only branch in this group besides MAGICPOW00 that sets
				// isFlash.
				CreateSubEffect (CodeDefine.CAST_ARROWPOW, level, target, obj, target, false, false, 0.0f, -10.0f);
				PlaySound(BattleSound.BOW_01);
				PlaySound(BattleSound.SKILL_1);
				isFlash = true;
				trans = null;
				obj = null;
			}
			
			// The smash path spawns the main effect with 1.5 in the ninth argument instead of 1.0.
			// A friendly hero also gets true and 5.0 in the next two arguments. Afterwards the
			// smash and combo-smash flags are cleared and the power count is reset, so the next
			// hit starts counting from zero.
			if(CharData.IsSmash(target))
			{
				if ((target.GetComponent<CharData>().charType == CodeDefine.CHARTYPE_HERO) &&
				    (target.GetComponent<CharData>().team == CodeDefine.FRIEND))
				{
					CreateEffect(skillIndex, level, target, null, 
					             0.0f, -0.01f, moveForce, 0.0f, 
					             1.5f, 0.2f, true, 5.0f, 0);
				}
				else
				{
					CreateEffect(skillIndex, level, target, null, 
					             0.0f, -0.01f, moveForce, 0.0f, 1.5f, 0.2f, false, 0, 0);
				}
				CharData.SetSmash(target, false);
				CharData.SetComboSmash(target, false);
				
				CharData.ResetPowerCount(target);
				// isFlash is set only by the MAGICPOW00 and ARROWPOW_HERO04 branches, so only
				// those two skills get the dash visuals on a smash.
				if( isFlash )
				{
					CreateSubEffect (CodeDefine.CASTDASH00, 0, target, target, 
					                 target, false, true, 0.0f, SKILL_SIZE_BONUS, 0.2f);
					CreateSubEffect (CodeDefine.CASTDASH01, 0, target, target, 
					                 target, false, false, 0.0f, SKILL_SIZE_BONUS, 0.2f);
					
					// 히어로일 경우만.
					if( target.GetComponent<CharData>().charType == CodeDefine.CHARTYPE_HERO )
					{
						SetFlash();
					}
				}
			}
			else
			{
				// gen
				float bonusPower = 0.0f;
				// The normal path counts hits for a friendly hero only. When the count is 2 before
				// the increment, combo smash is flagged and 8 bonus power is added. For example,
				// counts 0 and 1 give no bonus, and the third hit (count 2) gets bonus 8 and
				// raises the count to 3.
				if ((target.GetComponent<CharData>().charType == CodeDefine.CHARTYPE_HERO) &&
				    (target.GetComponent<CharData>().team == CodeDefine.FRIEND))
				{
					if( CharData.GetPowerCount(target) == 2 )
					{
						CharData.SetComboSmash(target, true);
						bonusPower = 8.0f;
					}
					CharData.AddPowerCount(target);
				}
				// bonusPower goes in the twelfth argument. It is 0 for every caster except a
				// friendly hero on its third counted hit.
				CreateEffect(skillIndex, level, target, null, 
				             0.0f, -0.01f, moveForce, 0.0f, 1.0f, 0.2f, false, bonusPower, 0);
			}
		}
		else if ((skillIndex == CodeDefine.SKILL_ARROW_GOBLIN02) ||
		         (skillIndex == CodeDefine.SKILL_ARROW_ORC02))
		{
			// Goblin and orc arrows spawn a single plain effect. They then continue to the shared
			// buff section.
			CreateEffect(skillIndex, level, target, null, 
			             0.0f, -0.01f, moveForce, 0.0f, 1.0f, 0.2f, false,0, 0);
			PlaySound(BattleSound.BOW_01);
		}
		else if (skillIndex == CodeDefine.SKILL_EARTHBREAK)
		{
			// The sub-effect is anchored at the caster's "EffectPoint" child. The main effect's
			// first offset is +130 when the caster's x scale is negative and -130 otherwise.
			GameObject frontTarget = Utility.FindGameObject(target, "EffectPoint");
			CreateSubEffect (CodeDefine.CAST_SLASHDOWN00, level, target, frontTarget, 
			                 target, false, false, 0.0f, -0.01f, 0.4f);
			if(target.GetComponent<Transform>().localScale.x < 0.0f)
			{
				CreateEffect(skillIndex, level, target, null, 130.0f, -0.01f, 
				             moveForce, 0.0f, 1.0f, 0.4f);
				
			} else {
				CreateEffect(skillIndex, level, target, null, -130.0f, -0.01f, 
				             moveForce, 0.0f, 1.0f, 0.4f);
			}
			PlaySound(BattleSound.SKILL_1);
			frontTarget = null;
		}
		else if (skillIndex == CodeDefine.SKILL_EARTHQUAKE)
		{
			GameObject frontTarget = Utility.FindGameObject(target, "EffectPoint");
			CreateSubEffect (CodeDefine.CAST_SLASHDOWN00, level, target, frontTarget,
			                 target, false, false, 0.0f, -0.01f, 0.4f);
			
			// Same layout as earth break. The spawned object also receives the buff type, value
			// and duration on its EffectData.
			GameObject earthQuake = null;
			if(target.GetComponent<Transform>().localScale.x < 0.0f)
			{
				earthQuake = CreateEffect(skillIndex, level, target, null, 130.0f, 
				                          -0.01f, moveForce, 0.0f, 1.0f, 0.4f);
				
			} else
			{
				earthQuake = CreateEffect(skillIndex, level, target, null, -130.0f, 
				                          -0.01f, moveForce, 0.0f, 1.0f, 0.4f);
			}
			
			// The buff value is base power plus level times the level gap. For example, buffPower
			// 5, buffLvupGap 1 and level 3 give 8.
			earthQuake.GetComponent<EffectData>().buffType = 
				Xmls.Instance.activeEffects[skillIndex].buffType;
			earthQuake.GetComponent<EffectData>().buffVal = 
				Xmls.Instance.activeEffects[skillIndex].buffPower + level * 
					Xmls.Instance.activeEffects[skillIndex].buffLvupGap;
			earthQuake.GetComponent<EffectData>().buffTime = 
				Xmls.Instance.activeEffects[skillIndex].buffDuration;
			
			PlaySound(BattleSound.SKILL_1);
			frontTarget = null;
			earthQuake = null;
			// Returning here means the buff lives only on the spawned object; AddBuff is not
			// called on the caster.
			return;
		}
		else if( skillIndex == CodeDefine.SKILL_HELLFIREBOSS )
		{
			// No main effect is spawned here. moveForce becomes the sub-effect's horizontal
			// offset, positive when the caster's x scale is negative and negative otherwise.
			if(target.GetComponent<Transform>().localScale.x < 0.0f)
			{
				CreateSubEffect (CodeDefine.CAST_HELLFIREBOSS00, level, target, target, target, 
				                 false, false, moveForce, SKILL_SIZE_BONUS, 0.4f);
			}
			else
			{
				CreateSubEffect (CodeDefine.CAST_HELLFIREBOSS00, level, target, target, target, 
				                 false, false, -moveForce, SKILL_SIZE_BONUS, 0.4f);
			}
			PlaySound(BattleSound.SKILL_7);
			return;
		}
		else if (skillIndex == CodeDefine.SKILL_GIANTSWING)
		{
			// Same anchoring and ±130 offset rule as earth break, with a different sub-effect.
			// Unlike earthquake, it continues to the buff section.
			GameObject frontTarget = Utility.FindGameObject(target, "EffectPoint");
			CreateSubEffect (CodeDefine.CAST_GIANTSWING, level, target, frontTarget, target, 
			                 false, false, 0.0f, -0.01f, 0.4f);
			if(target.GetComponent<Transform>().localScale.x < 0.0f)
			{
				CreateEffect(skillIndex, level, target, null, 130.0f, -0.01f, 
				             moveForce, 0.0f, 1.0f, 0.4f);
				
			} else {
				CreateEffect(skillIndex, level, target, null, -130.0f, -0.01f, 
				             moveForce, 0.0f, 1.0f, 0.4f);
			}
			PlaySound(BattleSound.SKILL_1);
			frontTarget = null;
		}
		else if( skillIndex == CodeDefine.SKILL_ENERGYBALL )
		{
			CreateSubEffect (CodeDefine.CASTING_00, level, target, target, target, 
			                 false, false, 0.0f, SKILL_SIZE_BONUS, 0.2f);
			CreateSubEffect (CodeDefine.CAST_MAGIC00, level, target, target, target, 
			                 false, false, 0.0f, -0.01f, 0.2f);
			CreateEffect(skillIndex, level, target, null, 0.0f, -0.01f, moveForce,
			             0.0f, 1.0f, 0.2f, false, 0, 0);
			PlaySound(BattleSound.SKILL_7);
		}
		else if (skillIndex == CodeDefine.SKILL_MULTYSHOT)
		{
			// Six projectiles differ only in the eighth argument, (8 - index*3)*50. This gives
			// 400, 250, 100, -50, -200 and -350, a spread in steps of 150.
			int count = 6;
			for(int index=0;index<count;index++)
			{
				CreateEffect(skillIndex, level, target, null, 0.0f, -0.01f, moveForce, 
				             (8.0f-index*3.0f)*50, 1.0f, 0.2f, false, 0, 0);
			}
			PlaySound(BattleSound.BOW_02);
		}
		else if (skillIndex == CodeDefine.SKILL_BATTLECOMMAND)
		{
			// This and the following cast branches only spawn visuals and play a sound. Any buff
			// they grant comes from the table's buffType in the shared section at the end, since
			// they do not return.
			CreateSubEffect (CodeDefine.CAST_BATTLECOMMAND, level, target, target, target, 
			                 false, false, 0.0f, -0.02f);
			PlaySound(BattleSound.SKILL_SUB_1);
		}
		else if (skillIndex == CodeDefine.SKILL_BATTLECRY)
		{
			CreateSubEffect (CodeDefine.CAST_BATTLECRY, level, target, target, target, 
			                 false, false, 0.0f, -0.02f);
			PlaySound(BattleSound.SKILL_SUB_1);
		}
		else if (skillIndex == CodeDefine.SKILL_EAGLEEYE)
		{
			CreateSubEffect (CodeDefine.CAST_EAGLEEYE, level, target, target, 
			                 target, false, false, 0.0f, -0.02f, 0.4f);
			PlaySound(BattleSound.SKILL_SUB_2);
		}
		else if (skillIndex == CodeDefine.SKILL_BLOODREVENGE)
		{
			CreateSubEffect (CodeDefine.CAST_BLOODREVENGE, level, target, target, target, 
			                 false, false, 0.0f, -0.02f, 0.4f);
			PlaySound(BattleSound.SKILL_SUB_2);
		}
		else if (skillIndex == CodeDefine.SKILL_WINDSTEP)
		{
			CreateSubEffect (CodeDefine.CAST_WINDSTEP, level, target, target, target, 
			                 false, false, 0.0f, -0.02f, 0.4f);
			PlaySound(BattleSound.SKILL_SUB_2);
		}
		else if (skillIndex == CodeDefine.SKILL_FINGERSNAP)
		{
			CreateSubEffect (CodeDefine.CAST_FINGERSNAP, level, target, target, target, 
			                 false, true, 0.0f, -0.02f, 0.4f);
			PlaySound(BattleSound.SKILL_SUB_2);
		}
		else if (skillIndex == CodeDefine.SKILL_HEALING)
		{
			CreateSubEffect (CodeDefine.CAST_HEALING, level, target, target, 
			                 target, false, false, 0.0f, -0.02f);
			PlaySound(BattleSound.SKILL_SUB_1);
			PlaySound(BattleSound.EFT_057_PRIEST01);
		}
		else if (skillIndex == CodeDefine.SKILL_ARMORBREAK)
		{
			CreateSubEffect (CodeDefine.CAST_ARMORBREAK, level, target, target, 
			                 target, false, false, 0.0f, -0.02f);
			PlaySound(BattleSound.SKILL_SUB_1);
		}
		else if (skillIndex == CodeDefine.SKILL_WEAPONBREAK)
		{
			CreateSubEffect (CodeDefine.CAST_WEAPONBREAK, level, target, target, target, 
			                 false, false, 0.0f, -0.02f);
			PlaySound(BattleSound.SKILL_SUB_1);
		}
		else if (skillIndex == CodeDefine.SKILL_SLASH01)
		{
			// A temporary object serves as the spawn point. Its y and z come from the
			// "EffectPoint" child, or stay at 0 when there is none, and its x is the caster's own
			// x.
			GameObject temp = new GameObject();
			Transform[] trans = target.GetComponentsInChildren<Transform>();
			Vector3 vec = new Vector3(0.0f,0.0f,0.0f);
			for(int index =0; index < trans.Length; index++)
			{
				if( trans[index].gameObject.name == "EffectPoint")
				{
					vec = trans[index].position;
					break;
				}
			}
			vec.x=target.GetComponent<Transform>().position.x;
			temp.GetComponent<Transform>().position = vec;
			temp.name = "tempPosGo1";	
			
			CreateEffect(skillIndex, level, target, temp, 0.0f, -0.01f, 
			             moveForce, 0.0f, 1.0f, 0.2f, false, 0, 0);
			
			PlaySound(BattleSound.SKILL_2);
			// Unity's Destroy is deferred to the end of the frame, so temp is still valid while
			// CreateEffect runs above.
			Destroy(temp);
			temp=null;
			trans = null;
		}
		else if (skillIndex == CodeDefine.SKILL_BOTHEALING)
		{
			// Scans arrCharacters for same-team non-hero allies other than the caster. Each
			// candidate with a lower HP ratio than any seen so far lowers HPProp, even when it is
			// out of aiRange. Heals happen inside the loop, so one cast can heal several allies.
			// For example, with in-range ratios 0.8, then 0.5, then 0.9, the first two are healed
			// and the third is not.
			GameObject targetF = null;
			float HPProp = 1.0f;
			for(int index =0; index < arrCharacters.Count; index++)
			{
				GameObject findObject=(GameObject)arrCharacters[index];
				
				if( findObject.GetComponent<CharData>().team == 
				   target.GetComponent<CharData>().team &&
				   findObject.GetComponent<CharData>().charType != CodeDefine.CHARTYPE_HERO && 
				   findObject.GetComponent<CharData>().charType != CodeDefine.CHARTYPE_ENEMYHERO &&
				   findObject != target &&
				   HPProp > findObject.GetComponent<CharData>().hp/findObject.GetComponent<CharData>().hpMax)
				{
					HPProp = findObject.GetComponent<CharData>().hp/findObject.GetComponent<CharData>().hpMax;
					if(Mathf.Abs(findObject.transform.position.x - target.transform.position.x) <
					   Xmls.Instance.activeEffects[skillIndex].aiRange)
					{
						targetF = findObject; 
						// targetF is assigned before the hp check. A candidate at 0 HP is
						// therefore remembered but not healed.
						if( targetF != null && targetF.GetComponent<CharData>().hp > 0)
						{
							CreateSubEffect (CodeDefine.CASTING_00, level, target, target, 
							                 target, false, false, 0.0f, -0.01f, 0.2f);
							CreateSubEffect (CodeDefine.CAST_BOTHEALING, level, targetF, targetF, targetF, 
							                 false, false, 0.0f, -0.01f, 0.2f);
							
							// The heal percentage grows by 0.02 per caster level. For example,
							// eftPower 20 and level 10 give 20.2%, which heals 101 on an hpMax of
							// 500.
							float eftPower = Xmls.Instance.activeEffects[skillIndex].eftPower + 
								target.GetComponent<CharData>().level * 0.02f;
							float healValue = targetF.GetComponent<CharData>().hpMax * eftPower / 100;
							
							targetF.GetComponent<CharData>().hp += healValue;
							// HP is clamped to hpMax after the addition. The floating number still
							// shows the unclamped healValue, truncated to int.
							if( targetF.GetComponent<CharData>().hp > targetF.GetComponent<CharData>().hpMax )
							{
								targetF.GetComponent<CharData>().hp = targetF.GetComponent<CharData>().hpMax;
							}
							GameObject body = Utility.FindGameObject(targetF, "Character");
							CreateFlowObject(CodeDefine.FLOW_NUM_HP_CURE, (int)healValue, targetF, 
							                 body.GetComponent<BoxCollider>().bounds.size.y, false);
							body=null;
						}
					}
				}
			    findObject=null;
			}
			
			// The caster's healing visual and sound play only when some candidate passed the range
			// test. This holds even if that candidate had no HP.
			if( targetF != null)
			{
				CreateSubEffect (CodeDefine.CAST_HEALING, level, target, target, 
				                 target, false, false, 0.0f, -0.02f);
				PlaySound(BattleSound.EFT_057_PRIEST01);
			}
			targetF=null;
		}
		else if (skillIndex == CodeDefine.SKILL_ARROWWALL)
		{
			// The wall's damage rate comes from the MULTYSHOT table row and the caster's skillA1
			// level, not from this skill's own row or level. For example, eftPower 50, eftLvupGap
			// 5 and skillA1 level 4 give 70 / 100 = 0.7.
			Transform[] trans = target.GetComponentsInChildren<Transform>();
			GameObject obj=null;
			for(int index =0; index < trans.Length; index++)
			{
				if( trans[index].gameObject.name == "EffectPoint")
				{
					obj = trans[index].gameObject;
					break;
				}
			}
			GameObject arrowWall = CreateSubEffect (CodeDefine.CAST_ARROWWALL, level, target, obj, 
			                                        target, false, false, 0.0f, 
			                                        -10.0f, 0.4f);
			int skillLevel = target.GetComponent<CharData>().skillA1.level;
			arrowWall.GetComponent<EffectData>().dmgRate = 
				(Xmls.Instance.activeEffects[CodeDefine.SKILL_MULTYSHOT].eftPower + 
				 Xmls.Instance.activeEffects[CodeDefine.SKILL_MULTYSHOT].eftLvupGap*skillLevel)/100f;
			PlaySound(BattleSound.EFT_053_ARCHER01);
			trans = null;
			obj = null;
		}
		else if (skillIndex == CodeDefine.SKILL_MUSCLEUP)
		{
			CreateSubEffect (CodeDefine.CAST_MUSCLEUP, level, target, target, 
			                 target, false, false, 0.0f, -0.02f);
			PlaySound(BattleSound.SKILL_2);
		}
		else if (skillIndex == CodeDefine.SKILL_ROOTPIERCE)
		{
			// The spawn point is the caster's position shifted by the table offsetX. The offset is
			// added when the x scale is negative and subtracted otherwise.
			float offSet =  Xmls.Instance.activeEffects[skillIndex].offsetX;
			GameObject temp = new GameObject();
			Vector3 vec = target.GetComponent<Transform>().position;
			if(target.GetComponent<Transform>().localScale.x < 0.0f)
			{
				vec.x =vec.x + offSet;
				temp.GetComponent<Transform>().position = vec;
			}
			else
			{
				vec.x =vec.x - offSet;
				temp.GetComponent<Transform>().position = vec;
			}
			temp.name = "tempPosGo2";	
			CreateEffect(skillIndex, level, target, temp, 0.0f, -0.01f, 
			             moveForce, 0.0f, 1.0f, 0.2f, false, 0, 0);
			PlaySound(BattleSound.SKILL_6);
			Destroy(temp);
			temp = null;
		}
		else if(skillIndex == CodeDefine.SKILL_ICICLE)
		{
			// One temporary object is moved five times and passed to CreateSubEffect each time.
			// Each icicle lands within ±300 in x and ±150 in y of the caster. Its y is clamped
			// between screenOffsetDown and playHeroBasePosY + screenOffsetUp.
			GameObject temp = new GameObject();
			for(int index = 0;index<5;index++)
			{
				Vector3 vec = target.transform.position;
				vec.x+=Random.Range(0.0f,600.0f)-300.0f;
				vec.y+=Random.Range(0.0f,300.0f)-150.0f;
				if(vec.y < screenOffsetDown)
				{
					vec.y = screenOffsetDown;
				}
				if(vec.y > playHeroBasePosY+screenOffsetUp)
				{
					vec.y = playHeroBasePosY+screenOffsetUp;
				}
				temp.GetComponent<Transform>().position = vec;
				temp.name = "tempPosGo5";
				
				CreateSubEffect (CodeDefine.CAST_ICICLE, level, target, temp, 
				                 target, false, false, 0.0f, SKILL_SIZE_BONUS, 0.4f);
			}
			Destroy(temp);
			temp=null;
			ShakeCamera(CodeDefine.SHAKE_VERTICAL, 0.5f);
			PlaySound(BattleSound.SKILL_6);
		}
		else if(skillIndex == CodeDefine.SKILL_STONEPIERCE)
		{
			// Same placement rule as root pierce: table offsetX, signed by the caster's x scale.
			float offSet =  Xmls.Instance.activeEffects[skillIndex].offsetX;
			GameObject temp = new GameObject();
			Vector3 vec = target.GetComponent<Transform>().position;
			if(target.GetComponent<Transform>().localScale.x < 0.0f)
			{
				vec.x =vec.x + offSet;
				temp.GetComponent<Transform>().position = vec;
			}
			else
			{
				vec.x =vec.x - offSet;
				temp.GetComponent<Transform>().position = vec;
			}
			temp.name = "tempPosGo5";	
			CreateEffect(skillIndex, level, target, temp, 0.0f, -0.01f, 
			             moveForce, 0.0f, 1.0f, 0.2f, false, 0, 0);
			PlaySound(BattleSound.SKILL_6);
			Destroy(temp);
			temp = null;
		}
		else if(skillIndex == CodeDefine.SKILL_WHIRLWIND)
		{
			// roopSkillCount runs this block for counts 0 through 3, so four pulses in a row. The
			// fifth call resets the count to 0 and sets the caster's EnemyAI to STAND. That
			// requires an EnemyAI component on the caster.
			if(target.GetComponent<CharacterAniController>().roopSkillCount<4)
			{
				GameObject temp = new GameObject();
				Transform[] trans = target.GetComponentsInChildren<Transform>();
				Vector3 vec = new Vector3(0.0f,0.0f,0.0f);
				for(int index =0; index < trans.Length; index++)
				{
					if( trans[index].gameObject.name == "EffectPoint")
					{
						vec = trans[index].position;
						break;
					}
				}
				
				// x and y are overwritten here, so the "EffectPoint" search above only supplies z.
				// The effect sits 50 above the caster's own position.
				vec.x=target.GetComponent<Transform>().position.x;
				vec.y=target.GetComponent<Transform>().position.y + 50;
				temp.GetComponent<Transform>().position = vec;
				temp.name = "tempPosGo3";	
				GameObject prf = CreateEffect (skillIndex, level, target, temp, 0.0f, 
				                               -0.01f, moveForce, 0.0f, 1.0f, 0.2f, false, 0, 0);
				
				// The pull center is placed 800 from the caster, on the positive x side when the x
				// scale is negative. The caster is pushed toward it with PUSH_GRAVITY.
				GameObject pushCenter = new GameObject();
				
				Vector3 vec2 = target.GetComponent<Transform>().position;
				if(target.GetComponent<Transform>().localScale.x < 0.0f)
				{
					vec2.x =vec2.x + 800.0f;
					pushCenter.GetComponent<Transform>().position = vec2;
					
				}
				else
				{
					vec2.x =vec2.x - 800.0f;
					pushCenter.GetComponent<Transform>().position = vec2;
				}
				pushCenter.name = "tempCenterPosGo1";	
				
				
				// The spawned effect's x scale is negated and then parented to the caster, so it
				// moves with the caster.
				Vector3 vec3 = prf.transform.localScale;
				vec3.x*=-1;
				prf.transform.localScale = vec3;
				target.GetComponent<CharacterAniController>().PushCharacter (CodeDefine.PUSH_GRAVITY, 
				                                                             pushCenter, 1.2f, 400.0f);
				prf.transform.parent = target.transform;
				PlaySound(BattleSound.EFT_053_ARCHER01);
				Destroy(temp);
				// pushCenter is kept for 5 seconds, while temp is destroyed at the end of this
				// frame.
				Destroy(pushCenter, 5);
				target.GetComponent<CharacterAniController>().roopSkillCount++;
				temp = null;
				trans = null;
				prf=null;
				pushCenter = null;
			}
			else
			{
				target.GetComponent<CharacterAniController>().roopSkillCount = 0;
				target.GetComponent<EnemyAI>().SetAction(CodeDefine.STAND, null, false, 0);
			}
		}
		else if (skillIndex == CodeDefine.SKILL_FLAMEBLOW)
		{
			// Flame blow passes SKILL_SIZE_BONUS where most calls pass -0.01. It copies the buff
			// onto the effect, parents the effect to the caster and returns, so the shared buff
			// section is skipped.
			GameObject buff = CreateEffect(skillIndex, level, target, target, 
			                               0.0f, SKILL_SIZE_BONUS, 0.0f, 0.0f, 1.0f, 0.4f);
			buff.GetComponent<EffectData>().buffType = Xmls.Instance.activeEffects[skillIndex].buffType;
			buff.GetComponent<EffectData>().buffVal = 
				Xmls.Instance.activeEffects[skillIndex].buffPower + level * Xmls.Instance.activeEffects[skillIndex].buffLvupGap;
			buff.GetComponent<EffectData>().buffTime = 
				Xmls.Instance.activeEffects[skillIndex].buffDuration;
			
			buff.transform.parent = target.transform;
			PlaySound(BattleSound.SKILL_SP_2);
			buff=null;
			return;
		}
		else if (skillIndex == CodeDefine.SKILL_FLAMEBOSSRUSH)
		{
			// Same as flame blow apart from -0.01 in the sixth argument.
			GameObject buff = CreateEffect(skillIndex, level, target, target, 
			                               0.0f, -0.01f, 0.0f, 0.0f, 1.0f, 0.4f);
			buff.GetComponent<EffectData>().buffType = Xmls.Instance.activeEffects[skillIndex].buffType;
			buff.GetComponent<EffectData>().buffVal = 
				Xmls.Instance.activeEffects[skillIndex].buffPower + level * Xmls.Instance.activeEffects[skillIndex].buffLvupGap;
			buff.GetComponent<EffectData>().buffTime = 
				Xmls.Instance.activeEffects[skillIndex].buffDuration;
			
			buff.transform.parent = target.transform;
			PlaySound(BattleSound.SKILL_SP_2);
			buff=null;
			return;
		}
		else if (skillIndex == CodeDefine.SKILL_TORNADO)
		{
			// Tornado and giant fury parent their effect to the caster and return without setting
			// any buff fields on it.
			GameObject buff = CreateEffect (skillIndex, level, target, null, 
			                                0.0f, -0.01f, 0.0f, 0.0f, 1.0f, 0.4f);
			
			buff.transform.parent = target.transform;
			PlaySound(BattleSound.SKILL_SP_2);
			return;
		}
		else if (skillIndex == CodeDefine.SKILL_GIANTFURY)
		{
			GameObject buff = CreateEffect (skillIndex, level, target, null, 
			                                0.0f, -0.01f, 0.0f, 0.0f, 1.0f, 0.4f);
			buff.transform.parent = target.transform;
			PlaySound(BattleSound.DEADBOSS);
			return;
		}
		else if (skillIndex == CodeDefine.SKILL_STATBOOST)
		{
			// Like the other cast branches, stat boost's actual buff is applied in the shared
			// section below.
			CreateSubEffect (CodeDefine.CAST_STATBOOST, level, target, target, 
			                 target, false, false, 0.0f, -0.02f);
			PlaySound(BattleSound.SKILL_SUB_2);
		}
		else if (skillIndex == CodeDefine.SKILL_HELLFIRE)
		{
			// Hell fire spawns a casting circle, the main cast and a third sub-effect. The third
			// one is offset by the table offsetX, signed by the caster's x scale.
			CreateSubEffect (CodeDefine.CASTING_00, level, target, target, target, false, 
			                 false, 0.0f, SKILL_SIZE_BONUS, 0.4f);
			CreateSubEffect (CodeDefine.CAST_HELLFIRE, level, target, target, 
			                 target, false, false, 0.0f, -0.01f, 0.4f);
			
			float offSet = Xmls.Instance.activeEffects[skillIndex].offsetX;
			if(target.GetComponent<Transform>().localScale.x < 0.0f)
			{
				CreateSubEffect (CodeDefine.CASTING_02_HELLFIRE, level, target, target, target, 
				                 false, false, offSet, SKILL_SIZE_BONUS, 0.4f);
			}
			else
			{
				CreateSubEffect (CodeDefine.CASTING_02_HELLFIRE, level, target, target, target, 
				                 false, false, -offSet, SKILL_SIZE_BONUS, 0.4f);
			}
			
			
			PlaySound(BattleSound.SKILL_SP_1_2);
		}
		else if (skillIndex == CodeDefine.SKILL_FROGSTAMP)
		{
			// Frog stamp and star voice place one sub-effect with the signed offsetX rule and
			// return before the buff section.
			CreateSubEffect (CodeDefine.CASTING_00, level, target, target, target, 
			                 false, false, 0.0f, SKILL_SIZE_BONUS, 0.4f);
			
			float offSet = Xmls.Instance.activeEffects[skillIndex].offsetX;
			if(target.GetComponent<Transform>().localScale.x < 0.0f)
			{
				CreateSubEffect (CodeDefine.CAST_FROGSTAMP00, level, target, target, target, 
				                 false, false, offSet, SKILL_SIZE_BONUS, 0.4f);
			}
			else
			{
				CreateSubEffect (CodeDefine.CAST_FROGSTAMP00, level, target, target, target, 
				                 false, false, -offSet, SKILL_SIZE_BONUS, 0.4f);
			}
			PlaySound(BattleSound.SKILL_SP_1_2);
			return;
		}
		else if (skillIndex == CodeDefine.SKILL_STARVOICE)
		{
			CreateSubEffect (CodeDefine.CASTING_00, level, target, target, target, 
			                 false, false, 0.0f, SKILL_SIZE_BONUS, 0.4f);
			
			float offSet =  Xmls.Instance.activeEffects[skillIndex].offsetX;
			if(target.GetComponent<Transform>().localScale.x < 0.0f)
			{
				CreateSubEffect (CodeDefine.CAST_STARVOICE00, level, target, target, target, 
				                 false, false, offSet, SKILL_SIZE_BONUS, 0.4f);
			}
			else
			{
				CreateSubEffect (CodeDefine.CAST_STARVOICE00, level, target, target, target, 
				                 false, false, -offSet, SKILL_SIZE_BONUS, 0.4f);
			}
			PlaySound(BattleSound.SKILL_SP_1_2);
			return;
		}
		else if (skillIndex == CodeDefine.SKILL_PLANTEDBOMB)
		{
			// Planted bomb spawns SKILL_PLANTEDBOMBTRIGGER rather than its own id, at the caster's
			// level and at the signed offsetX. It then returns.
			float offSet =  Xmls.Instance.activeEffects[skillIndex].offsetX;
			if(target.GetComponent<Transform>().localScale.x < 0.0f)
			{
				CreateEffect (CodeDefine.SKILL_PLANTEDBOMBTRIGGER, level, target, target, offSet, 
				              -0.01f, 0.0f, 0.0f, 1.0f, 0.4f, false, 0, 0);
			}
			else
			{
				CreateEffect (CodeDefine.SKILL_PLANTEDBOMBTRIGGER, level, target, target, -offSet, 
				              -0.01f, 0.0f, 0.0f, 1.0f, 0.4f, false, 0, 0);
			}
			PlaySound(BattleSound.SKILL_SUB_4);
			return;
		}
		else if (skillIndex == CodeDefine.SKILL_BLUNTSHOCK
		         ||skillIndex == CodeDefine.SKILL_CRITICALSLASH)
		{
			// Both skills carry their buff on the spawned object and return. They differ only in
			// the sound played.
			GameObject buff = CreateEffect(skillIndex, level, target, null, 0.0f, -0.01f, 
			                               moveForce, 0.0f, 1.0f, 0.4f);
			buff.GetComponent<EffectData>().buffType = Xmls.Instance.activeEffects[skillIndex].buffType;
			buff.GetComponent<EffectData>().buffVal = 
				Xmls.Instance.activeEffects[skillIndex].buffPower + level * Xmls.Instance.activeEffects[skillIndex].buffLvupGap;
			buff.GetComponent<EffectData>().buffTime = 
				Xmls.Instance.activeEffects[skillIndex].buffDuration;
			
			if(skillIndex == CodeDefine.SKILL_BLUNTSHOCK)
				PlaySound(BattleSound.SKILL_3);
			else
				PlaySound(BattleSound.EFT_053_ARCHER01);
			buff = null;
			return;
		}
		else if (skillIndex ==CodeDefine.SKILL_WINDCUTTER
		         ||skillIndex == CodeDefine.SKILL_FATALSPEAR
		         ||skillIndex == CodeDefine.SKILL_STRIKE01
		         ||skillIndex == CodeDefine.SKILL_DRAGONFANG)
		{
			// These four spawn one plain effect with a per-skill sound. Dragon fang also flashes
			// for hero casters, and all four continue to the shared buff section.
			CreateEffect(skillIndex, level, target, null, 0.0f, -0.01f, moveForce, 0.0f, 1.0f, 0.2f, false, 0, 0);
			if(skillIndex == CodeDefine.SKILL_WINDCUTTER)
				PlaySound(BattleSound.SKILL_4);
			else if(skillIndex == CodeDefine.SKILL_FATALSPEAR)
				PlaySound(BattleSound.SKILL_5);
			else if( skillIndex == CodeDefine.SKILL_DRAGONFANG)
			{
				PlaySound(BattleSound.SKILL_6);
				if(target.GetComponent<CharData>().charType == CodeDefine.CHARTYPE_HERO)
				{
					SetFlash();
				}
			}
			else
				PlaySound(BattleSound.SKILL_6);
		}
		else if (skillIndex == CodeDefine.SKILL_RQ78)
		{
			// RQ78 stores the buff on the effect object and flashes only for hero casters. Its
			// return skips the buff section.
			GameObject buff = CreateEffect(skillIndex, level, target, null, 0.0f, -0.01f, moveForce, 
			                               0.0f, 1.0f, 0.2f, false, 0, 0);
			buff.GetComponent<EffectData>().buffType = Xmls.Instance.activeEffects[skillIndex].buffType;
			buff.GetComponent<EffectData>().buffVal = 
				Xmls.Instance.activeEffects[skillIndex].buffPower + level * Xmls.Instance.activeEffects[skillIndex].buffLvupGap;
			buff.GetComponent<EffectData>().buffTime = 
				Xmls.Instance.activeEffects[skillIndex].buffDuration;
			
			
			
			PlaySound(BattleSound.SKILL_6);
			if(target.GetComponent<CharData>().charType == CodeDefine.CHARTYPE_HERO)
			{
				SetFlash();
			}
			buff = null;
			return;
		}			
		else if (skillIndex == CodeDefine.SKILL_BEASTCRY)
		{
			// Beast cry anchors at the caster and passes 0 for moveForce. Its buff is stored on
			// the effect object before returning.
			GameObject buff = CreateEffect(skillIndex, level, target, target, 0.0f, -0.01f, 
			                               0.0f, 0.0f, 1.0f, 0.4f);
			buff.GetComponent<EffectData>().buffType = Xmls.Instance.activeEffects[skillIndex].buffType;
			buff.GetComponent<EffectData>().buffVal = 
				Xmls.Instance.activeEffects[skillIndex].buffPower + level * Xmls.Instance.activeEffects[skillIndex].buffLvupGap;
			buff.GetComponent<EffectData>().buffTime = 
				Xmls.Instance.activeEffects[skillIndex].buffDuration;
			
			PlaySound(BattleSound.SKILL_SP_4);
			buff = null;
			return;
		}
		else if (skillIndex == CodeDefine.SKILL_PIERCESHOWER)
		{
			// Piercing shower and slash wave spawn their effects and continue to the shared buff
			// section.
			CreateEffect(skillIndex, level, target, null, 0.0f, -0.01f, moveForce, 
			             0.0f, 1.0f, 0.4f, false, 0, 0);
			PlaySound(BattleSound.DEADBOSS);
		}
		else if (skillIndex == CodeDefine.SKILL_SLASHWAVE)
		{
			CreateEffect(skillIndex, level, target, null, 0.0f, -0.01f, moveForce, 
			             0.0f, 1.0f, 0.4f, false, 0, 0);
			CreateSubEffect (CodeDefine.CAST_SLASHWAVE, level, target, target, target, false, true, 
			                 0.0f, SKILL_SIZE_BONUS, 0.4f);
			
			PlaySound(BattleSound.SKILL_1);
			
		}
		else if (skillIndex == CodeDefine.SKILL_ICYDAGGER)
		{
			// Icy dagger switches the effect to reflect movement and copies the buff values onto
			// it. Its return skips the buff section.
			GameObject buff = CreateEffect(skillIndex, level, target, null, 0.0f, -0.01f, moveForce, 
			                               0.0f, 1.0f, 0.4f);
			CreateSubEffect (CodeDefine.CAST_ICYDAGGER, level, target, target, target, false, true, 
			                 0.0f, SKILL_SIZE_BONUS, 0.4f);
			
			buff.GetComponent<EffectAniController>().SetReflectMove();
			
			buff.GetComponent<EffectData>().buffType = Xmls.Instance.activeEffects[skillIndex].buffType;
			buff.GetComponent<EffectData>().buffVal = 
				Xmls.Instance.activeEffects[skillIndex].buffPower + level * Xmls.Instance.activeEffects[skillIndex].buffLvupGap;
			buff.GetComponent<EffectData>().buffTime = 
				Xmls.Instance.activeEffects[skillIndex].buffDuration;
			
			PlaySound(BattleSound.SKILL_7);
			return;
		}
		else if (skillIndex == CodeDefine.SKILL_BREAKSOUL)
		{
			CreateSubEffect (CodeDefine.CASTING_00, level, target, target, target, 
			                 false, false, 0.0f, SKILL_SIZE_BONUS, 0.4f);
			
			// Break soul spawns its cast sub-effect after the buff object. The sub-effect is then
			// parented to that object, so it follows it.
			GameObject buff = CreateEffect(skillIndex, level, target, target, 0.0f, -0.01f, moveForce, 
			                               0.0f, 1.0f, 0.4f);
			buff.GetComponent<EffectData>().buffType = Xmls.Instance.activeEffects[skillIndex].buffType;
			buff.GetComponent<EffectData>().buffVal = 
				Xmls.Instance.activeEffects[skillIndex].buffPower + level * Xmls.Instance.activeEffects[skillIndex].buffLvupGap;
			buff.GetComponent<EffectData>().buffTime = 
				Xmls.Instance.activeEffects[skillIndex].buffDuration;
			
			GameObject sub = CreateSubEffect (CodeDefine.CAST_BREAKSOUL, level, target, target, 
			                                  target, false, false, 0.0f, SKILL_SIZE_BONUS, 0.4f);
			sub.transform.parent = buff.transform;
			PlaySound(BattleSound.SKILL_SP_6);
			return;
		}
		else if (skillIndex == CodeDefine.SKILL_FLAMEARROW)
		{
			// Flame arrow and spirit arrow each carry their buff on the spawned projectile and
			// return.
			GameObject buff = CreateEffect (skillIndex, level, target, null, 
			                                0.0f, -0.01f, moveForce, 0.0f, 1.0f, 0.4f);
			buff.GetComponent<EffectData>().buffType = Xmls.Instance.activeEffects[skillIndex].buffType;
			buff.GetComponent<EffectData>().buffVal = 
				Xmls.Instance.activeEffects[skillIndex].buffPower + level * Xmls.Instance.activeEffects[skillIndex].buffLvupGap;
			buff.GetComponent<EffectData>().buffTime = 
				Xmls.Instance.activeEffects[skillIndex].buffDuration;
			
			PlaySound(BattleSound.SKILL_SP_3);
			return;
		}
		else if (skillIndex == CodeDefine.SKILL_SPIRITARROW)
		{
			GameObject buff = CreateEffect (skillIndex, level, target, null, 
			                                0.0f, -0.01f, moveForce, 0.0f, 1.0f, 0.4f);
			buff.GetComponent<EffectData>().buffType = Xmls.Instance.activeEffects[skillIndex].buffType;
			buff.GetComponent<EffectData>().buffVal = 
				Xmls.Instance.activeEffects[skillIndex].buffPower + level * Xmls.Instance.activeEffects[skillIndex].buffLvupGap;
			buff.GetComponent<EffectData>().buffTime = 
				Xmls.Instance.activeEffects[skillIndex].buffDuration;
			
			PlaySound(BattleSound.SKILL_SP_5);
			return;
		}
		else if (skillIndex == CodeDefine.SKILL_THUNDERBLADE)
		{
			// Thunder blade passes zero for moveForce and continues to the shared buff section.
			CreateEffect (skillIndex, level, target, target, 0.0f, SKILL_SIZE_BONUS, 0.0f, 0.0f, 1.0f, 0.4f);
			PlaySound(BattleSound.SKILL_SP_5);
		}
		else if (skillIndex == CodeDefine.SKILL_SWORDFIELD)
		{
			// Sword field spawns nothing here; any effect it has comes from the table buff in the
			// shared section.
			PlaySound(BattleSound.SKILL_SUB_2);
		}
		// Buff effect
		int buffType = Xmls.Instance.activeEffects[skillIndex].buffType;
		// Reached only by branches that did not return, including ids that matched no branch.
		// power is base plus level times gap; for example, buffPower 10, buffLvupGap 2 and level 3
		// give 16.
		if (buffType != CodeDefine.BUFF_NONE)
		{
			// BUFF!!!
			float power = Xmls.Instance.activeEffects[skillIndex].buffPower + level * 
				Xmls.Instance.activeEffects[skillIndex].buffLvupGap;
			float duration = 0.0f;
			float offsetX = 0.0f;
			float offsetY = 0.0f;
			
			// The generator buff is applied to the caster, then its linked buff is spread to
			// FRIEND-side characters within triggerW by triggerH. genBuffID is a string, and
			// int.Parse throws if it does not hold an integer.
			if ((buffType == CodeDefine.BUFF_BATTLECOMMAND_GEN) ||
			    (buffType == CodeDefine.BUFF_BATTLECRY_GEN) ||
			    (buffType == CodeDefine.BUFF_HEALING_GEN))
			{
				duration = Xmls.Instance.activeEffects[skillIndex].buffDuration;
				offsetX = Xmls.Instance.buffEffects[buffType].triggerW;
				offsetY = Xmls.Instance.buffEffects[buffType].triggerH;
				
				// trigger effect is the effect of main target.
				AddBuff(target, buffType, true, 
				        skillIndex, power, duration, 1.0f);
				SetInnerAreaBuff (target, int.Parse(Xmls.Instance.buffEffects[buffType].genBuffID),  
				                  CodeDefine.FRIEND, offsetX, offsetY);
			}
			else if((buffType == CodeDefine.BUFF_ARMORBREAK_GEN) || 
			        (buffType == CodeDefine.BUFF_WEAPONBREAK_GEN))
			{
				duration = Xmls.Instance.activeEffects[skillIndex].buffDuration;
				offsetX = Xmls.Instance.buffEffects[buffType].triggerW;
				offsetY = Xmls.Instance.buffEffects[buffType].triggerH;
				AddBuff(target, buffType, true, skillIndex, power, duration, 1.0f);
				SetInnerAreaBuff (target, int.Parse(Xmls.Instance.buffEffects[buffType].genBuffID), 
				                  CodeDefine.ENEMY, offsetX, offsetY);
			}
			else if (buffType == CodeDefine.BUFF_MUSCLEUP)
			{
				// Muscle up's duration grows by half the level gap per level: buffDuration 10, gap
				// 2 and level 3 give 10 + 3*2/2 = 13. The same gap also scales power. The caster
				// then gets one second of super armor.
				duration = Xmls.Instance.activeEffects[skillIndex].buffDuration + 
					level * Xmls.Instance.activeEffects[skillIndex].buffLvupGap/2.0f;
				
				AddBuff(target, buffType, true, skillIndex, power, duration, 1.0f);
				target.GetComponent<CharData>().superArmorTime = 1.0f;
			}
			else if (buffType == CodeDefine.BUFF_STATBOOST_F)
			{
				// Stat boost's duration grows by the full level gap per level, unlike muscle up's
				// half step.
				duration = Xmls.Instance.activeEffects[skillIndex].buffDuration + 
					level * Xmls.Instance.activeEffects[skillIndex].buffLvupGap;
				
				AddBuff(target, buffType, true, skillIndex, power, duration, 1.0f);
			}
			else if (buffType == CodeDefine.BUFF_BLOODREVENGE)
			{
				// The revenge counter is cleared before the buff is added, so each cast starts
				// counting from zero.
				target.GetComponent<CharData>().revengeCount = 0.0f;
				duration = Xmls.Instance.activeEffects[skillIndex].buffDuration;
				AddBuff(target, buffType, true, skillIndex, power, duration, 1.0f);
			}
			else
			{
				// Every other buff type uses the table duration unchanged.
				duration = Xmls.Instance.activeEffects[skillIndex].buffDuration;
				AddBuff(target, buffType, true, skillIndex, power, duration, 1.0f);
			}
		}
	}
}
