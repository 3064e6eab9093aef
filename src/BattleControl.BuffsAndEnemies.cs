/*
 * Applies area damage and area buffs to the characters in an inclusive rectangle around a target,
 * builds the buff icons and buff effect objects, removes buffs and lays the icons out again, and
 * spawns enemy monsters, heroes and soldiers. The area methods scan arrCharacters, and each
 * spawner appends to that same list, so new enemies become eligible for later area effects. Buff
 * removal works on heroD[hero_idx].buff and on the icons parented under buffBasePoint, using the
 * same five-per-row grid as icon creation. The StringBuilder sb is shared and is cleared before
 * and after each use. CreateEnemy picks a spawner by character type, and SetCallAidMonster picks
 * generator entries and feeds them to CreateEnemyMonster.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

//=================================================================================
//	CLASS	: Battle
//	Desc	: 전투 관리
//=================================================================================

public partial class BattleControl : MonoBehaviour
{
	#region Initialize

	// 버프 영역별 적용
	public void SetInnerAreaChangeHp(int buff_id, GameObject target, int team, float w, float h, float val)
	{
        // Each character is tested against a w by h box centred on target, with inclusive bounds;
        // for example, target x = 10 and w = 4 accept x from 8 to 12. Only characters whose team
        // equals the team argument count, so the caller chooses which side is hit.
        for(int i=0; i<arrCharacters.Count; i++)
        {
        	// The target itself is also in arrCharacters, so it passes this test when it is on the
        	// given team and inside its own box.
        	if(((GameObject)arrCharacters[i]).GetComponent<CharData>().team == team)
        	{
        		if(((GameObject)arrCharacters[i]).GetComponent<Transform>().position.x >= target.GetComponent<Transform>().position.x - (w/2.0f))
        		{
        			if(((GameObject)arrCharacters[i]).GetComponent<Transform>().position.x <= target.GetComponent<Transform>().position.x + (w/2.0f))
        			{
        				if(((GameObject)arrCharacters[i]).GetComponent<Transform>().position.y >= target.GetComponent<Transform>().position.y - (h/2.0f))
        				{
        					if(((GameObject)arrCharacters[i]).GetComponent<Transform>().position.y <= target.GetComponent<Transform>().position.y + (h/2.0f))
        					{
        						// 인 에리어
                                // 체력 업데이트하고, hp가 1보다 작아지면 안됨
                                ((GameObject)arrCharacters[i]).GetComponent<CharData>().hp -= val;
                                // Health is clamped at 1 so this area damage can never kill; for
                                // example, hp 5 with val 8 gives -3, which is raised to 1.
                                if (((GameObject)arrCharacters[i]).GetComponent<CharData>().hp < 1.0f)
                                {
									((GameObject)arrCharacters[i]).GetComponent<CharData>().hp = 1.0f;
                                }

								// 효과 붙이기
								CharacterAniController charAniCon = ((GameObject)arrCharacters[i]).GetComponent<CharacterAniController>();
								// The hit reaction plays first, then the character is pushed away
								// from target and given a horizontal force.
								charAniCon.SetAniAction(CodeDefine.HIT, null, false, 0);
								charAniCon.PushCharacter(CodeDefine.PUSH_HIT, target, 2.5f, 30.0f);
								charAniCon.SetHForce(5.0f);

								// This needs a child named "Character" with a BoxCollider, because
								// its height places the floating damage number.
								GameObject charSpr = Utility.FindGameObject(((GameObject)arrCharacters[i]), "Character");
								// The number shown is (int)val, which truncates, while hp was
								// reduced by the full float; val 7.9 removes 7.9 but shows 7.
								CreateFlowObject(CodeDefine.FLOW_NUM_DAMAGE, (int)val, ((GameObject)arrCharacters[i]), charSpr.GetComponent<BoxCollider>().bounds.size.y, false);

                                // Only the sword field buff adds a slash hit effect and sound,
                                // once for each character it hits.
                                if (buff_id == CodeDefine.BUFF_SWORDFIELD_F)
                                {
                                    CreateSubEffect(CodeDefine.HIT_NORMAL_B, 0, ((GameObject)arrCharacters[i]), ((GameObject)arrCharacters[i]), ((GameObject)arrCharacters[i]), true, true, 0, -0.01f, 0.2f);
                                    PlaySound(BattleSound.HIT_SLASH);
                                }
        					}
        				}
        			}
        		}
        	}
        }
	}
	
	// 버프 영역 판정
	public void SetInnerAreaBuff(GameObject target, int buff_id, int team, float w, float h)
	{
		// valueA is a per-buff multiplier that is later combined with the size factor; buff ids
		// not listed below keep valueA 1 and skill_id 0.
		float valueA = 1.0f;
		float scale = 1.0f;

		int skill_id = 0;
		if(buff_id == CodeDefine.BUFF_ARMORBREAK)
		{
			skill_id = CodeDefine.SKILL_ARMORBREAK;
			valueA = 0.5f;
		}
		else if(buff_id == CodeDefine.BUFF_WEAPONBREAK)
		{
			skill_id = CodeDefine.SKILL_WEAPONBREAK;
			valueA = 0.5f;
		}
		else if(buff_id == CodeDefine.BUFF_BATTLECRY)
		{
			skill_id = CodeDefine.SKILL_BATTLECRY;
			valueA = 2.0f;
		}
		else if(buff_id == CodeDefine.BUFF_BATTLECOMMAND)
		{
			skill_id = CodeDefine.SKILL_BATTLECOMMAND;
			valueA = 2.0f;
		}
		else if(buff_id == CodeDefine.BUFF_HEALING)
		{
			skill_id = CodeDefine.SKILL_HEALING;
			valueA = 2.0f;
		}

		// Power is the base plus the level of the caster's skillA2 times the per-level gap, worked
		// out once for every receiver; for example, buffPower 10, level 3 and gap 2 give 16. The
		// same skillA2 level is used whichever buff is being applied.
		float param_buffPower = Xmls.Instance.activeEffects[skill_id].buffPower + (target.GetComponent<CharData>().skillA2.level * Xmls.Instance.activeEffects[skill_id].buffLvupGap);
		
        // 효과 범위 내에 있는 객체만 효과 적용
        for (int i = 0; i < arrCharacters.Count; i++)
        {
			// This is the same inclusive team-and-box filter as in SetInnerAreaChangeHp.
			if(((GameObject)arrCharacters[i]).GetComponent<CharData>().team == team)
			{
				if(((GameObject)arrCharacters[i]).GetComponent<Transform>().position.x >= target.GetComponent<Transform>().position.x - (w/2.0f))
				{
					if(((GameObject)arrCharacters[i]).GetComponent<Transform>().position.x <= target.GetComponent<Transform>().position.x + (w/2.0f))
					{
						if(((GameObject)arrCharacters[i]).GetComponent<Transform>().position.y >= target.GetComponent<Transform>().position.y - (h/2.0f))
						{
							if(((GameObject)arrCharacters[i]).GetComponent<Transform>().position.y <= target.GetComponent<Transform>().position.y + (h/2.0f))
							{
                                // 인 에리어
                                scale = valueA * ReturnBuffScale(((GameObject)arrCharacters[i]).GetComponent<CharData>().sizeType, buff_id);
                                // The scale is valueA times the size factor; battle cry (2.0) on a
                                // size "S" character gives 2.0 × 0.5 = 1.0, and armor break (0.5)
                                // on any other size gives 0.5.
                                AddBuff(((GameObject)arrCharacters[i]), buff_id, true, skill_id, param_buffPower, 1.2f, scale);
							}
						}
					}
				}
			}
        }
    }

    /// <summary>
    /// Returns a size-based scale factor for two groups of buff ids, and 1 for any other buff.
    /// </summary>
    public float ReturnBuffScale(string sizeType, int buff_type)
    {
        if (
            buff_type == CodeDefine.BUFF_ARMORBREAK ||
            buff_type == CodeDefine.BUFF_BATTLECOMMAND ||
            buff_type == CodeDefine.BUFF_BATTLECRY ||
            buff_type == CodeDefine.BUFF_HEALING ||
            buff_type == CodeDefine.BUFF_WEAPONBREAK)
        {
            // For the first group, "S" halves the scale and every other size string keeps 1.
            if (sizeType == "S")
                return 0.5f;
            else
                return 1.0f;
        }
        else if (
            buff_type == CodeDefine.BUFF_ENVYFLAME ||
            buff_type == CodeDefine.BUFF_ICE ||
            buff_type == CodeDefine.BUFF_STARVOICE ||
            buff_type == CodeDefine.BUFF_ICICLE ||
            buff_type == CodeDefine.BUFF_FLAMEBLOW ||
            buff_type == CodeDefine.BUFF_FLAMEARROW ||
            buff_type == CodeDefine.BUFF_PLANTEDBOMB ||
            buff_type == CodeDefine.BUFF_RQ78 ||
            buff_type == CodeDefine.BUFF_FLAMEBOSSRUSH ||
            buff_type == CodeDefine.BUFF_HELLFIREBOSS)
        {
            // For the second group, "S" gives 1, "M" gives 1.5, and any other value gives 2,
            // including null or an unexpected string.
            if (sizeType == "S")
                return 1.0f;
            else if (sizeType == "M")
                return 1.5f;
            else
                return 2.0f;
        }
        else
        {
            return 1.0f;
        }
    }

	/// <summary>
	/// Creates one icon under buffBasePoint in slot turn_idx of a grid five icons wide, with a
	/// slider set to val_rate and a sprite chosen by buff id.
	/// </summary>
	GameObject CreateBuffIcon(int buff_id, bool isActive, int skill_id, int turn_idx, float val_rate, float time)
	{
		GameObject prefab = Utility.GetBattleUIsPrefab("UIs/NGUI UIs/Prefabs/BuffIcon");
		
		Vector3 pos = buffBasePoint.transform.position;
		// Column is turn_idx % 5 and row is turn_idx / 5; for example, turn_idx 7 gives column 2
		// and row 1, so x += 0.25 and y -= 0.125. RemoveBuff uses the same formula to lay out the
		// icons again, so the two must change together.
		pos.x += (turn_idx % 5) * 30.0f / 240.0f;
		pos.y -= (turn_idx / 5) * 30.0f / 240.0f;

		GameObject newObj = (GameObject)Instantiate(prefab, pos, buffBasePoint.transform.localRotation);
		
		Vector3 iconScale = newObj.transform.localScale;
		// Only x and y are divided by 240, the same divisor used for the slot step; z keeps the
		// prefab's value.
		iconScale.x /= 240.0f;
		iconScale.y /= 240.0f;
		newObj.transform.localScale = iconScale;
		// The parent is set after the world position was given to Instantiate, so the icon stays
		// where it was placed.
		newObj.transform.parent = buffBasePoint.transform;

		newObj.GetComponent<UISlider>().sliderValue = val_rate;
		
		string sprName = string.Empty;
		bool changeRed = false;
		// The three star buffs use fixed sprite names whatever skill_id is; every other buff reads
		// its sprite from the active or passive skill table, according to isActive.
		if(buff_id == CodeDefine.BUFF_STAR_ALLATKUP)
		{
			sprName = "ui_battle_askill_icon10"; // 공격력 증가 심볼
		}
		else if(buff_id == CodeDefine.BUFF_STAR_ALLDEFUP)
		{
			sprName = "ui_battle_askill_icon11"; // 방어력 증가 심볼
		}
		else if(buff_id == CodeDefine.BUFF_STAR_IMUNE)
		{
			sprName = "ui_battle_pskill_icon17"; // 면역 심볼
			// Only the immune icon is tinted, and only its "Foreground" sprite.
			changeRed = true;
		}
		else if(isActive)
		{
			sprName = Xmls.Instance.activeSkills[skill_id].spriteOnName;
		}
		else
		{
			sprName = Xmls.Instance.passiveSkills[skill_id].spriteOnName;
		}
		
		UISprite[] arrSpr = newObj.GetComponentsInChildren<UISprite>();
		for(int i=0; i<arrSpr.Length; i++)
		{
			// Every UISprite under the icon gets the same sprite name; the tint in the next step
			// applies only to the child named "Foreground".
			arrSpr[i].spriteName = sprName;
			if((changeRed == true) && (arrSpr[i].name == "Foreground"))
			{
				arrSpr[i].color = new Color(1f,0.6f,0.6f,1f);
			}
		}

        arrSpr = null;
        prefab = null;

		return newObj;
	}
	
	/// <summary>
	/// Returns null when the buff's bundle path is empty or "n", so callers must accept a missing
	/// effect. Otherwise the effect is placed on the target's "Character" child, with height and
	/// depth taken from the buff table.
	/// </summary>
	GameObject CreateBuffAni(GameObject target, int type, float scale)
	{
		GameObject charSpr = Utility.FindGameObject(target, "Character");

		if(	Xmls.Instance.buffBundleCodes[type].prefabPath == string.Empty || Xmls.Instance.buffBundleCodes[type].prefabPath == "n")
			return null;

		string spr_name = string.Empty;
		// sb is shared with the other path builders, so it is emptied before use and again after
		// the string is taken.
		sb.Remove(0, sb.Length);
		sb.AppendFormat("Packs/EffectPacks/{0}", Xmls.Instance.buffBundleCodes[type].prefabPath);
		spr_name = sb.ToString();
		sb.Remove(0, sb.Length);
		
		float pos_z = 0.0f;
		// "Up" gives pos_z -0.01 and anything else gives 1; both are multiplied by 100 below,
		// giving a z shift of -1 or +100.
		if(Xmls.Instance.buffEffects[type].layer == "Up")
			pos_z = -0.01f;
		else
			pos_z = 1.0f;
		
		float offset_y = 0.0f;
		// The height offset comes from the collider height: with a height of 2, "Zero" gives 0,
		// "Full" gives 2, "Half" gives 1, and any other value gives 0.5. A non-zero offsetY is
		// then added to that.
		if(Xmls.Instance.buffEffects[type].boundY == "Zero")
			offset_y = 0.0f;
		else if(Xmls.Instance.buffEffects[type].boundY == "Full")
			offset_y = charSpr.GetComponent<BoxCollider>().bounds.size.y;
		else if(Xmls.Instance.buffEffects[type].boundY == "Half")
			offset_y = charSpr.GetComponent<BoxCollider>().bounds.size.y / 2.0f;
		else
			offset_y = charSpr.GetComponent<BoxCollider>().bounds.size.y / 4.0f;
		
		if(Xmls.Instance.buffEffects[type].offsetY != 0.0f)
		{
			offset_y += Xmls.Instance.buffEffects[type].offsetY;
		}
		
		GameObject prefab = Utility.GetBattleEffectsPrefab(Xmls.Instance.buffBundleCodes[type].bundlePack, spr_name);
		Vector3 pos = charSpr.transform.position;
		pos.y += offset_y;
		pos.z += pos_z * 100.0f;
		
		GameObject newObj = (GameObject)Instantiate(prefab, pos, target.transform.localRotation);
		Vector3 buffScale = newObj.transform.localScale;
		// x and y are set to scale outright, replacing the prefab's own scale; z is left as it
		// was.
		buffScale.x = scale;
		buffScale.y = scale;
		newObj.transform.localScale = buffScale;
		// The effect is parented to the Character child so that it follows that object's movement.
		newObj.transform.parent = charSpr.transform;

        charSpr = null;
        prefab = null;

		return newObj;
	}

	#endregion

	#region Control Buff

	// 버프 제거
	public void RemoveBuff(int hero_idx, int buff_idx)
	{
		// Icon and effect objects are destroyed only when hero_idx is the current heroIndex; for
		// any other hero, only the list entry is removed.
		if(heroIndex == hero_idx)
		{
			Destroy(((BuffData)heroD[hero_idx].buff[buff_idx]).targetUI);
			Destroy(((BuffData)heroD[hero_idx].buff[buff_idx]).targetAni);
			
			if(((BuffData)heroD[hero_idx].buff[buff_idx]).targetAni2 != null)
			{
				Destroy(((BuffData)heroD[hero_idx].buff[buff_idx]).targetAni2);
			}
		}
		
		// 특수 버프의 경우
		if(((BuffData)heroD[hero_idx].buff[buff_idx]).buffID == CodeDefine.BUFF_MUSCLEUP)
		{
			// Removing muscle-up also clears superArmorTime on playHero.
			playHero.GetComponent<CharData>().superArmorTime = 0.0f;
		}
		
		// RemoveAt shifts later entries down one place, which is why the remaining icons are laid
		// out again.
		heroD[hero_idx].buff.RemoveAt(buff_idx);

		if(heroIndex == hero_idx)
		{
			// The same grid formula as CreateBuffIcon is used; for example, removing entry 2 of 4
			// moves the old entry 3 into slot 2.
			for(int i=0; i<heroD[hero_idx].buff.Count; i++)
			{
				Vector3 pos = buffBasePoint.transform.position;
				pos.x += (i % 5) * 30.0f / 240.0f;
				pos.y -= (i / 5) * 30.0f / 240.0f;
				((BuffData)heroD[hero_idx].buff[i]).targetUI.transform.position = pos;
			}
		}
	}

	/// <summary>
	/// Works only on the current hero's buff list. Icons go first through CleanBuffUI, then effect
	/// objects, then the list entries, clearing the muscle-up super armor along the way.
	/// </summary>
	public void RemoveAllBuff()
	{
		// UI 부터 지우고
		CleanBuffUI();
		
		// 오브젝트 지우고
		for(int i=0; i<heroD[heroIndex].buff.Count; i++)
		{
			Destroy(((BuffData)heroD[heroIndex].buff[i]).targetAni);
			
			if(((BuffData)heroD[heroIndex].buff[i]).targetAni2 != null)
			{
				Destroy(((BuffData)heroD[heroIndex].buff[i]).targetAni2);
			}
		}
		
		// 버프 리스트 제거
		for (int i = heroD[heroIndex].buff.Count - 1; i >= 0; --i)
		{
			if (((BuffData)heroD[heroIndex].buff[i]).buffID == CodeDefine.BUFF_MUSCLEUP)
			{
				playHero.GetComponent<CharData>().superArmorTime = 0f;
			}
			heroD[heroIndex].buff.RemoveAt(i);
		}
	}
	
	// 모든 버프 UI 정리
	public void CleanBuffUI()
	{
		// Returns early when there is no icon base or no slider under it, so the method can run
		// with nothing to clean.
		if(buffBasePoint == null || buffBasePoint.GetComponentInChildren<UISlider>() == null)
			return;
		
		UISlider[] arrSlider = buffBasePoint.GetComponentsInChildren<UISlider>();
		for(int i=0; i<arrSlider.Length; i++)
		{
			// Each object carrying a UISlider under buffBasePoint is destroyed, whichever buff it
			// belongs to.
			Destroy(arrSlider[i].gameObject);
		}
	}
	
	// 중복 버프 찾기
	public BuffData FindOverlapBuff(GameObject target, int type)
	{
		// An object named "Hero" is looked up in the current hero's heroD buff list, and any other
		// object in its own CharData.buff. The first entry whose buffID matches is returned, or
		// null if none matches. The spawners name their objects "Boss" or "Monster", so those take
		// the CharData path.
		if(target.name == "Hero")
		{
			for(int i=0; i<heroD[heroIndex].buff.Count; i++)
			{
				if(((BuffData)heroD[heroIndex].buff[i]).buffID == type)
				{
					return ((BuffData)heroD[heroIndex].buff[i]);
				}
			}
		}
		else
		{
			for(int i=0; i<target.GetComponent<CharData>().buff.Count; i++)
			{
				if(((BuffData)target.GetComponent<CharData>().buff[i]).buffID == type)
				{
					return ((BuffData)target.GetComponent<CharData>().buff[i]);
				}
			}
		}
		
		return null;
	}

	#endregion

	#region Control Monster

	// 몬스터 리소스 경로
	public string ReturnMonsterPath(int char_id)
	{
		// This clears the shared sb before building the path, and it is cleared again after the
		// string is taken.
		sb.Remove(0, sb.Length);
		sb.AppendFormat("Packs/MonsterPacks/{0}", Xmls.Instance.monsterNames[char_id].btlAniCol);
		
		string spr_path = sb.ToString();
		sb.Remove(0, sb.Length);
		
		return spr_path;
	}

	// 부하 리소스 경로
	public string ReturnBotPath(int char_id)
	{
		// This uses the same shared-sb pattern as ReturnMonsterPath, but reads the soldier table
		// under HeroPacks.
		sb.Remove(0, sb.Length);
		sb.AppendFormat("Packs/HeroPacks/{0}", Xmls.Instance.soldierNames[char_id].btlAniCol);
		
		string spr_path = sb.ToString();
		sb.Remove(0, sb.Length);
		
		return spr_path;
	}
	
	// 적군 생성
	public void CreateEnemy(int char_type, int char_id, int grade, int lv, bool isBoss, int order = 0, bool isCallAid = false)
	{
		// Monster and boss types go to CreateEnemyMonster with a position chosen here; the other
		// spawners choose their own positions.
		if(char_type == CodeDefine.CHARTYPE_MONSTER || char_type == CodeDefine.CHARTYPE_BOSS)
		{
            Vector3 pos = enemyGO.transform.position;

            // The four boss ids appear at the camera's x and the hero base y; any other monster
            // appears 50 units past mapLimitEnd with a random y offset.
            if (char_id == CodeDefine.MONSTER_BOSS00 ||
                char_id == CodeDefine.MONSTER_BOSS01 ||
                char_id == CodeDefine.MONSTER_BOSS02 ||
                char_id == CodeDefine.MONSTER_BOSS03)
            {
                pos.x = mapCamera.transform.position.x;
                pos.y = playHeroBasePosY;
            }
            else
            {
                pos.x = mapLimitEnd + 50.0f;
                pos.y = playHeroBasePosY + UnityEngine.Random.Range(-screenOffsetDown, screenOffsetUp);
            }

			CreateEnemyMonster(char_type, char_id, lv, isBoss, order, pos, isCallAid);
		}
		else if(char_type == CodeDefine.CHARTYPE_ENEMYBOT || char_type == CodeDefine.CHARTYPE_BOT)
		{
			// Both bot types pass only char_id and lv, with isCallAid fixed at true.
			CreateEnemyBot(char_id, lv, true);
		}
		else
		{
			// Every other char_type is spawned as an enemy hero.
			CreateEnemyHero(char_type, char_id, grade, lv, isBoss, true);
		}
	}
	
	// 호출 기능
	public void SetCallAidMonster(GameObject target)
	{
		// Calling for aid does nothing in chapter 1 or lower.
		if(BattleControl.chapter <= 1)
			return;
		
		CreateCharWordBox(target, CodeDefine.WORDBOX_HELPME);
		if(target.GetComponent<EnemyAI>() != null)
		{
			target.GetComponent<EnemyAI>().wordFreezeTime = 3.0f;
		}
		
		// copyArrGen is a shared scratch list, so it is cleared both before it is filled and at
		// the end.
		copyArrGen.Clear();
		for(int i=0; i<arrGen.Count; i++)
		{
			// Candidates are non-boss monster entries at the current genPosition, excluding the
			// four mid-boss ids.
			if(((GenData)arrGen[i]).genPosition == genPosition &&
                ((GenData)arrGen[i]).charType == CodeDefine.CHARTYPE_MONSTER &&
                ((GenData)arrGen[i]).isBoss == false &&
				((GenData)arrGen[i]).charID != CodeDefine.MONSTER_MBOSS00 &&
                ((GenData)arrGen[i]).charID != CodeDefine.MONSTER_MBOSS01 &&
                ((GenData)arrGen[i]).charID != CodeDefine.MONSTER_MBOSS02 &&
                ((GenData)arrGen[i]).charID != CodeDefine.MONSTER_MBOSS03)
			{
				copyArrGen.Add((GenData)arrGen[i]);
			}
		}
		
		// With no candidates the method stops here, after the word box and freeze have already
		// been applied.
		if(copyArrGen.Count == 0)
			return;

		int alive_monster = 0;
		// roll is 0 to 299. Below 100, Range(0,199)/100 + 2 gives 2 or 3; from 100 to 199,
		// Range(0,299)/100 + 3 gives 3, 4 or 5; from 200 up, exactly 4 are spawned, two on each
		// side.
		int roll = UnityEngine.Random.Range(0, 300);
		if(roll < 200)
		{
			if(roll < 100)
			{
				// Integer division makes 0 to 99 map to 2 and 100 to 198 map to 3.
				alive_monster = UnityEngine.Random.Range(0, 199) / 100 + 2;
			}
			else
			{
				alive_monster = UnityEngine.Random.Range(0, 299) / 100 + 3;
			}
			
			for(int i=0; i<alive_monster; i++)
			{
				// copyArrGen is never empty here, so the index below is always in range.
				int index = UnityEngine.Random.Range(0, copyArrGen.Count);
					
				if(((GenData)copyArrGen[index]).genPosition == genPosition)
				{
					int char_type = ((GenData)copyArrGen[index]).charType;
					int char_id = ((GenData)copyArrGen[index]).charID;
					int char_lv = ((GenData)copyArrGen[index]).level;
					
					Vector3 pos = enemyGO.transform.position;
					
					// When the hero is to the right of the caller, helpers appear 50 units past
					// the left edge of the view; otherwise they appear past the right edge. Each
					// edge is the camera x plus or minus screenW / 2 × screenRate.
					if(playHero.transform.position.x > target.transform.position.x)
					{
						pos.x = mapCamera.transform.position.x - (screenW / 2.0f * screenRate) - 50.0f;
					}
					else
					{
						pos.x = mapCamera.transform.position.x + (screenW / 2.0f * screenRate) + 50.0f;
					}
					
					pos.y = playHeroBasePosY + UnityEngine.Random.Range(-screenOffsetDown, screenOffsetUp);
					
					// Helpers use the level from their generator entry and are never bosses;
					// isCallAid is passed as true.
					CreateEnemyMonster(char_type, char_id, char_lv, false, 0, pos, true);
				}
			}
		}
		else
		{
			alive_monster = 4;
			
			for(int i=0; i<alive_monster; i++)
			{
				// Entries are picked at random with repetition, so the same entry can be spawned
				// more than once.
				int index = UnityEngine.Random.Range(0, copyArrGen.Count);
					
				if(((GenData)copyArrGen[index]).genPosition == genPosition)
				{
					int char_type = ((GenData)copyArrGen[index]).charType;
					int char_id = ((GenData)copyArrGen[index]).charID;
					int char_lv = ((GenData)copyArrGen[index]).level;
					
					Vector3 pos = enemyGO.transform.position;
					
					// The first two helpers appear on the left edge and the last two on the right.
					if(i < 2)
					{
						pos.x = mapCamera.transform.position.x - (screenW / 2.0f * screenRate) - 50.0f;
					}
					else if(i >= 2)
					{
						pos.x = mapCamera.transform.position.x + (screenW / 2.0f * screenRate) + 50.0f;
					}
					
					pos.y = playHeroBasePosY + UnityEngine.Random.Range(-screenOffsetDown, screenOffsetUp);
					
					CreateEnemyMonster(char_type, char_id, char_lv, false, 0, pos, true);
				}
			}
		}

		copyArrGen.Clear();
	}

	public void CreateEnemyMonster(int char_type, int char_id, int lv, bool isBoss, int order, Vector3 gen_pos, bool isCallAid)
	{
		// The stats come from CharacterData.CreateMonster; the scene object is a clone of enemyGO
		// with EnemyAI added, and the stats are then copied onto its CharData.
		CharacterData charD = CharacterData.CreateMonster(char_id, lv);
					
		GameObject createdObj = (GameObject)Instantiate(enemyGO, gen_pos, enemyGO.transform.localRotation);
		createdObj.AddComponent<EnemyAI>();

        // Boss and mid-boss ids always get isCallAid true, whatever the argument is.
        if (char_id == CodeDefine.MONSTER_BOSS00 ||
            char_id == CodeDefine.MONSTER_BOSS01 ||
            char_id == CodeDefine.MONSTER_BOSS02 ||
            char_id == CodeDefine.MONSTER_BOSS03 ||
			char_id == CodeDefine.MONSTER_MBOSS00 ||
            char_id == CodeDefine.MONSTER_MBOSS01 ||
            char_id == CodeDefine.MONSTER_MBOSS02 ||
            char_id == CodeDefine.MONSTER_MBOSS03)
        {
            createdObj.GetComponent<EnemyAI>().isCallAid = true;
        }
        else
        {
		    createdObj.GetComponent<EnemyAI>().isCallAid = isCallAid;
        }
        
		CharData charData = createdObj.GetComponent<CharData>();
		
		// The post-increment gives each spawned character its own sequential key; a counter of 12
		// yields keyID 12 and leaves 13.
		charData.keyID = keyCounter++;
		charData.charID = char_id;
		charData.charClass = charD.typeId;
		charData.sizeType = charD.sizeType;
		charData.team = CodeDefine.ENEMY;
	
		charData.level = charD.level;
		charData.hp = charD.hp;
		charData.hpMax = charD.hpMax;
		charData.hpGen = charD.hpGen;
		// The attack and defence values are cast to int, which truncates any fraction.
		charData.atk = (int)charD.atk;
		charData.mAtk = (int)charD.mAtk;
		charData.def = (int)charD.def;
		charData.mDef = (int)charD.mDef;
	
		charData.skillBase1 = charD.skillBase1;
		charData.skillBase2 = charD.skillBase2;
		charData.skillBase3 = charD.skillBase3;
		charData.skillBase4 = charD.skillBase4;
		
		charData.skillA1 = charD.skillA1;
		charData.skillA2 = charD.skillA2;
		charData.skillA3 = charD.skillA3;
		
		charData.actBase1 = charD.actBase1;
		charData.actBase2 = charD.actBase2;
		charData.actBase3 = charD.actBase3;
		charData.actBase4 = charD.actBase4;
	
		charData.actA1 = charD.actA1;
		charData.actA2 = charD.actA2;
		charData.actA3 = charD.actA3;
		
		charData.acc = charD.acc;
		charData.avo = charD.avo;
		charData.cri = charD.cri;
		charData.criBns = charD.criBns;
		charData.res = charD.res;
		charData.hit = charD.hit;
		
		charData.moveSpd = charD.moveSpd;
		charData.atkSpd = charD.atkSpd;
		
		// The stored handPosX is negated for positive x scale. With the step below, the effect
		// point's local x works out to -handPosX in both cases: scale 1 with 0.3 stores -0.3 and
		// adds it, and scale -1 stores 0.3 and subtracts it.
		if(createdObj.GetComponent<Transform>().localScale.x > 0.0f)
		{
			charData.handPosX = -charD.handPosX;
		}
		else
		{
			charData.handPosX = charD.handPosX;
		}
		
		charData.handPosY = charD.handPosY;
		
		// 손 위치 재설정
		GameObject effectPoint = Utility.FindGameObject(createdObj, "EffectPoint");	
		Vector3 newEpPos = Vector3.zero;
		
		if(createdObj.GetComponent<Transform>().localScale.x < 0.0f)
		{
			newEpPos.x -= charData.handPosX;
		}
		else
		{
			newEpPos.x += charData.handPosX;
		}
		newEpPos.y += charData.handPosY;
		// This is a local position, so it is placed relative to the spawned object.
		effectPoint.GetComponent<Transform>().localPosition = newEpPos;
		
		EnemyAI enemyAi = createdObj.GetComponent<EnemyAI>();
		// The AI is set up only after the CharData stats are filled in.
		enemyAi.ChangeCharacter(char_type, charData.charID);
		enemyAi.InitAI(order);
		
		string player_name_str = string.Empty;

		charData.name = Xmls.Instance.monsterNames[char_id].name;
		// Only the four boss ids become CHARTYPE_BOSS, named "Boss" and given screenH as height;
		// mid-bosses fall through to the monster branch.
		if (char_id == CodeDefine.MONSTER_BOSS00)
		{
            charData.charType = CodeDefine.CHARTYPE_BOSS;
			player_name_str = "Boss";
			
			// 보스 날다를 위해 추가함
			createdObj.GetComponent<CharacterAniController>().SetHeight(screenH);
		}
        else if (char_id == CodeDefine.MONSTER_BOSS01)
        {
            charData.charType = CodeDefine.CHARTYPE_BOSS;
            player_name_str = "Boss";

            // 보스 날다를 위해 추가함
            createdObj.GetComponent<CharacterAniController>().SetHeight(screenH);
        }
        else if (char_id == CodeDefine.MONSTER_BOSS02)
        {
            charData.charType = CodeDefine.CHARTYPE_BOSS;
            player_name_str = "Boss";

            // 보스 날다를 위해 추가함
            createdObj.GetComponent<CharacterAniController>().SetHeight(screenH);
        }
        else if (char_id == CodeDefine.MONSTER_BOSS03)
        {
            charData.charType = CodeDefine.CHARTYPE_BOSS;
            player_name_str = "Boss";

            // 보스 날다를 위해 추가함
            createdObj.GetComponent<CharacterAniController>().SetHeight(screenH);
        }
		else
		{
            charData.charType = CodeDefine.CHARTYPE_MONSTER;
			player_name_str = "Monster";
		}
		
		// 새로운 그림자로 교체
		string shadow_szie_str = ReturnShadowSizeEndName(charData.sizeType);

		GameObject newShadow = Utility.FindGameObject(createdObj, "Shadow");
		newShadow.GetComponent<tk2dSprite>().spriteId = newShadow.GetComponent<tk2dSprite>().GetSpriteIdByName("character_shadow_" + shadow_szie_str);

		// The object name matters to FindOverlapBuff, which treats only "Hero" specially.
		createdObj.name = player_name_str;
		arrCharacters.Add(createdObj);
		
		// This uses the isBoss argument rather than charType, so a boss id passed with isBoss
		// false is still added to the group list.
		if(isBoss == false)
		{
			arrGroupGenList.Add(createdObj);
		}

        charD = null;
        shadow_szie_str = null;


        charData = null;
        effectPoint = null;
        enemyAi = null;
        player_name_str = null;
        shadow_szie_str = null;
        newShadow = null;
	}
	
	// 적군 영웅 생성
	public void CreateEnemyHero(int char_type, int char_id, int grade, int lv, bool isBoss, bool isCallAid)
	{
		// The hero is built by grade, then the level is overridden, and the formulas and full hp
		// are recomputed so that the stats reflect lv; changing this order would keep stats for
		// the wrong level.
		CharacterData charD = CharacterData.CreateHero(char_id, grade);
		
		charD.level = lv;
		CharacterData.RefreshCharacterFomulaDatas(charD);
		CharacterData.RefreshFullHp(charD);
		
		Vector3 pos = enemyGO.transform.position;
    	// Enemy heroes always appear 50 units past mapLimitEnd with a random y offset.
    	pos.x = mapLimitEnd + 50.0f;
		pos.y = playHeroBasePosY + UnityEngine.Random.Range(-screenOffsetDown, screenOffsetUp);
        GameObject createdObj = (GameObject)Instantiate(enemyGO, pos, enemyGO.transform.localRotation);
		
		createdObj.AddComponent<EnemyAI>();
		createdObj.GetComponent<EnemyAI>().isCallAid = isCallAid;
		
		CharData charData = createdObj.GetComponent<CharData>();
		charData.keyID = keyCounter++;
		charData.charID = char_id;
		charData.charClass = charD.typeId;
		charData.sizeType = charD.sizeType;
		charData.team = CodeDefine.ENEMY;
		
		charData.level = charD.level;
		charData.hp = charD.hp;
		charData.hpMax = charD.hpMax;
		charData.hpGen = charD.hpGen;
		charData.atk = (int)charD.atk;
		charData.mAtk = (int)charD.mAtk;
		charData.def = (int)charD.def;
		charData.mDef = (int)charD.mDef;
		charData.skillBase1 = charD.skillBase1;
		charData.skillBase2 = charD.skillBase2;
		charData.skillBase3 = charD.skillBase3;
		charData.skillBase4 = charD.skillBase4;
		charData.skillA1 = charD.skillA1;
		charData.skillA2 = charD.skillA2;
		charData.skillA3 = charD.skillA3;
		charData.actBase1 = charD.actBase1;
		charData.actBase2 = charD.actBase2;
		charData.actBase3 = charD.actBase3;
		charData.actBase4 = charD.actBase4;
		charData.actA1 = charD.actA1;
		charData.actA2 = charD.actA2;
		charData.actA3 = charD.actA3;
		charData.acc = charD.acc;
		charData.avo = charD.avo;
		charData.cri = charD.cri;
		charData.criBns = charD.criBns;
		charData.res = charD.res;
		charData.hit = charD.hit;
		charData.moveSpd = charD.moveSpd;
		charData.atkSpd = charD.atkSpd;
		
		if(createdObj.GetComponent<Transform>().localScale.x > 0.0f)
		{
			charData.handPosX = -charD.handPosX;
		}
		else
		{
			charData.handPosX = charD.handPosX;
		}
		
		charData.handPosY = charD.handPosY;
		
		// 손 위치 재설정
		GameObject effectPoint = Utility.FindGameObject(createdObj, "EffectPoint");	
		Vector3 newEpPos = Vector3.zero;
		
		if(createdObj.GetComponent<Transform>().localScale.x < 0.0f)
		{
			newEpPos.x -= charData.handPosX;
		}
		else
		{
			newEpPos.x += charData.handPosX;
		}
		
		newEpPos.y += charData.handPosY;
		effectPoint.GetComponent<Transform>().localPosition = newEpPos;
		
		
		charData.name = Xmls.Instance.heroNames[char_id].name;
        createdObj.GetComponent<EnemyAI>().ChangeCharacter(char_type, charData.charID);
		
		string player_name_str = "Monster";
		// The type is set to enemy hero, but the object is still named "Monster".
		charData.charType = CodeDefine.CHARTYPE_ENEMYHERO;
		
		// 새로운 그림자로 교체
		string shadow_szie_str = ReturnShadowSizeEndName(charData.sizeType);
		GameObject newShadow = Utility.FindGameObject(createdObj, "Shadow");
		newShadow.GetComponent<tk2dSprite>().spriteId = newShadow.GetComponent<tk2dSprite>().GetSpriteIdByName("character_shadow_" + shadow_szie_str);

		createdObj.name = player_name_str;
		// Enemy heroes join arrCharacters but not arrGroupGenList.
		arrCharacters.Add(createdObj);

        charD = null;
        effectPoint = null;
        player_name_str = null;
        shadow_szie_str = null;
        newShadow = null;
        createdObj = null;
        charData = null;
	}
	
	// 적군 부하 생성
	public void CreateEnemyBot(int char_id, int lv, bool isCallAid)
	{
		// The stats come from the soldier table for char_id at level lv; placement and stat
		// copying follow the same steps as the other spawners.
		CharacterData charD = CharacterData.CreateSoldier(char_id, lv);
		
		Vector3 pos = enemyGO.transform.position;
    	pos.x = mapLimitEnd + 50.0f;
		pos.y = playHeroBasePosY + UnityEngine.Random.Range(-screenOffsetDown, screenOffsetUp);
        GameObject createdObj = (GameObject)Instantiate(enemyGO, pos, enemyGO.transform.localRotation);
		
		createdObj.AddComponent<EnemyAI>();
		createdObj.GetComponent<EnemyAI>().isCallAid = isCallAid;
		
		CharData charData = createdObj.GetComponent<CharData>();
		charData.keyID = keyCounter++;
		charData.charID = char_id;
		charData.charClass = charD.typeId;
		charData.sizeType = charD.sizeType;
		charData.team = CodeDefine.ENEMY;
	
		charData.level = charD.level;
		charData.hp = charD.hp;
		charData.hpMax = charD.hpMax;
		charData.hpGen = charD.hpGen;
		charData.atk = (int)charD.atk;
		charData.mAtk = (int)charD.mAtk;
		charData.def = (int)charD.def;
		charData.mDef = (int)charD.mDef;
		charData.skillBase1 = charD.skillBase1;
		charData.skillBase2 = charD.skillBase2;
		charData.skillBase3 = charD.skillBase3;
		charData.skillBase4 = charD.skillBase4;
		charData.skillA1 = charD.skillA1;
		charData.skillA2 = charD.skillA2;
		charData.skillA3 = charD.skillA3;
		charData.actBase1 = charD.actBase1;
		charData.actBase2 = charD.actBase2;
		charData.actBase3 = charD.actBase3;
		charData.actBase4 = charD.actBase4;
		charData.actA1 = charD.actA1;
		charData.actA2 = charD.actA2;
		charData.actA3 = charD.actA3;
		charData.acc = charD.acc;
		charData.avo = charD.avo;
		charData.cri = charD.cri;
		charData.criBns = charD.criBns;
		charData.res = charD.res;
		charData.hit = charD.hit;
		charData.moveSpd = charD.moveSpd;
		charData.atkSpd = charD.atkSpd;
		
		if(createdObj.GetComponent<Transform>().localScale.x > 0.0f)
		{
			charData.handPosX = -charD.handPosX;
		}
		else
		{
			charData.handPosX = charD.handPosX;
		}
		
		charData.handPosY = charD.handPosY;
		
		// 손 위치 재설정
		GameObject effectPoint = Utility.FindGameObject(createdObj, "EffectPoint");	
		Vector3 newEpPos = Vector3.zero;
		
		if(createdObj.GetComponent<Transform>().localScale.x < 0.0f)
		{
			newEpPos.x -= charData.handPosX;
		}
		else
		{
			newEpPos.x += charData.handPosX;
		}
		
		newEpPos.y += charData.handPosY;
		
		effectPoint.GetComponent<Transform>().localPosition = newEpPos;
		
		// ENEMYBOT is passed to ChangeCharacter even when CreateEnemy was called with
		// CHARTYPE_BOT.
		createdObj.GetComponent<EnemyAI>().ChangeCharacter(CodeDefine.CHARTYPE_ENEMYBOT, charData.charID);
		
		string player_name_str = "Monster";

		charData.charType = CodeDefine.CHARTYPE_ENEMYBOT;
		// The display name comes from the soldier table rather than the monster table.
		charData.name = Xmls.Instance.soldierNames[char_id].name;
		
		// 새로운 그림자로 교체
		string shadow_szie_str = ReturnShadowSizeEndName(charData.sizeType);
		GameObject newShadow = Utility.FindGameObject(createdObj, "Shadow");
		newShadow.GetComponent<tk2dSprite>().spriteId = newShadow.GetComponent<tk2dSprite>().GetSpriteIdByName("character_shadow_" + shadow_szie_str);

		createdObj.name = player_name_str;
		arrCharacters.Add(createdObj);

        charD = null;
        effectPoint = null;
        player_name_str = null;
        shadow_szie_str = null;
        newShadow = null;
        createdObj = null;
        charData = null;
	}

	#endregion
}
