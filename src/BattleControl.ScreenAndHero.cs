/*
 * Handles the battle scene's map decoration, full-screen overlay and blend sprites, pause checks,
 * screen and map getters, and the hero roster. Each hero's lasting data sits in the heroD array,
 * while one playHero object on the field has its CharData refilled from heroD[heroIndex] whenever
 * the hero changes. AddHeroHP and AddHeroMP write into heroD and copy the result into CharData
 * only for the active hero; UpdateUI_HeroData copies level, hp, mp and exp the other way.
 * Switching heroes tears down the outgoing hero's buff visuals, advances heroIndex, refills
 * CharData, then rebuilds the incoming hero's buff icons and animations.
 */
using UnityEngine;
using System.Collections;

public partial class BattleControl : MonoBehaviour {

	// ################################## Start of Map ##################################
	public void CreateGroundObjects(int map_id) {
		// Scatters animated ground props over mapLayer0 on a grid. Columns are layer0W / 6 apart,
		// rows are a third of the vertical play band apart, and each cell is filled at random.
		// Example: layer0W 1200 and offsets summing to 600 give baseWidth 200, three rows and
		// seven columns (0 to 1200).
		GameObject cloneGO = Utility.GetBattleMapsPrefab("Maps/MapPublic/Prefabs/MapObj");
		// map_id indexes the bundle table directly, so it must be a valid key there.
		string bundlePack = Xmls.Instance.btlmapBundleCode[map_id].bundlePack;
		string objPath = ReturnMapObjPath(map_id);
		
		tk2dAnimatedSprite animSprite = cloneGO.GetComponent<tk2dAnimatedSprite>();
		// The animation library goes onto the template's sprite before any cloning, so every
		// Instantiate copy below carries it and can Play a clip by name.
		tk2dSpriteAnimation anim = Utility.GetBattlePackTk2dSpriteAnimation(bundlePack, objPath);
		animSprite.anim = anim;
		
		// Only randMap entries of type "G" are candidates. The list must hold at least one entry,
		// because an index into it is drawn each time a cell is filled.
		ArrayList groundObjts = new ArrayList();
		for(int i = 0; i < Xmls.Instance.randMap.Length; i++) {
			if(Xmls.Instance.randMap[i].type == "G") {
				groundObjts.Add(Xmls.Instance.randMap[i]);
			}
		}

		// objCount acts as the column's x offset. currPosY starts half a row above the bottom edge
		// (playHeroBasePosY - screenOffsetDown).
		bool isMaking = true;
		float baseWidth = (screenOffsetUp + screenOffsetDown) / 3;
		int objCount = 0;
		float currPosY = ((playHeroBasePosY - screenOffsetDown) + (baseWidth / 2.0f));
		string aniCode = string.Empty;
		int randomNum = 0;
		int randomObjPos = 0;
		// The loop ends only because objCount grows by (int)(layer0W / 6) per column, so layer0W
		// must be at least 6 and baseWidth must be positive.
		while(isMaking) {
			// The empty branch leaves cells blank when they lie in the left sixth or past five
			// sixths of the width and currPosY falls between 2 and 3 baseWidths.
			if((objCount < (int)(layer0W / 6.0f) || objCount > (int)(layer0W * 5.0f / 6.0f)) && (currPosY >= (baseWidth * 2.0f) && currPosY < (baseWidth * 3.0f))){
			}else{
				// Range(0, 300) with a threshold of 100 fills about one cell in three.
				randomNum = UnityEngine.Random.Range(0, 300);
				if(randomNum < 100) {
					randomObjPos = UnityEngine.Random.Range(0, groundObjts.Count);
					aniCode = ((XmlData.XmlBattleMap)groundObjts[randomObjPos]).name;
					Vector3 tempVec3 = mapLayer0.GetComponent<Transform>().position;
					// The x jitter runs from -layer0W/24 up to just under +layer0W/24, because the
					// int Range excludes its upper end. With layer0W 1200 that is -50 to +49
					// around the column.
					tempVec3.x += (objCount - (layer0W / 24.0f)) + UnityEngine.Random.Range(0, (int)(layer0W / 12.0f));
					tempVec3.y += (currPosY - (baseWidth /8.0f)) + UnityEngine.Random.Range(0, (int)(baseWidth / 4.0f));
					// Depth comes from the unjittered row Y through the same formula as
					// ReturnPosYToPosZ, so higher rows get a larger z.
					tempVec3.z = playHeroBasePosZ + (((0+currPosY) - (playHeroBasePosY - screenOffsetDown) - playHeroBasePosY) / 2);
					
					GameObject tempObj = Instantiate(cloneGO, tempVec3, Quaternion.identity) as GameObject;
					tempObj.GetComponent<tk2dAnimatedSprite>().Play(aniCode);
					tempObj.transform.parent = mapLayer0.transform;
					tempObj.name = "groundObj";
					tempObj = null;
				}
			}
			// After the top row (Y past playHeroBasePosY + screenOffsetUp), Y goes back to the
			// first row and the next column starts.
			currPosY += baseWidth;
			if(currPosY > (playHeroBasePosY + screenOffsetUp)) {
				currPosY = ((playHeroBasePosY - screenOffsetDown) + (baseWidth / 2.0f));
				objCount += (int)(layer0W / 6.0f);
			}
			if(objCount > layer0W) {
				isMaking = false;
			}
		}

		groundObjts.Clear();
		groundObjts = null;
		cloneGO = null;
	}

	// ################################## End of Map ##################################

	public void CreateOverlay() {
		// Any earlier overlay is destroyed first, so overlayGO tracks a single instance.
		if(overlayGO != null) {
			Destroy(overlayGO);
		}
		// Places the sprite at the camera position minus half the base screen size, at the
		// bottom-left corner, with a fixed z of -501.
		Vector3 tempVec3 = mapCamera.GetComponent<Transform>().position;
		tempVec3.x -= (baseScreenW / 2);
		tempVec3.y -= (baseScreenH / 2);
		tempVec3.z = -501.0f;

		GameObject cloneGO = Utility.GetBattleUIsPrefab("UIs/Overlays/Prefabs/Overlay");
		overlayGO = Instantiate(cloneGO, tempVec3, Quaternion.identity) as GameObject;
		// Parented to the camera so the overlay follows camera movement.
		overlayGO.transform.parent = mapCamera.transform;
		cloneGO = null;
	}

	public void DestroyOverlay() {
		// If the field is empty, it falls back to a scene search by the "(Clone)" name Unity gives
		// instantiated prefabs.
		if(overlayGO == null) {
			overlayGO = GameObject.Find("Overlay(Clone)");
		}
		if(overlayGO != null) {
			Destroy(overlayGO);
		}
	}
	
	public void SetOverlayFadeOut() {
		if(overlayGO == null) {
			overlayGO = GameObject.Find("Overlay(Clone)");
		}
		// With no overlay present, a fresh overlay is created in place of a fade-out.
		if(overlayGO != null) {
			overlayGO.GetComponent<OverlayController>().SetFadeOut();
		}else {
			CreateOverlay();
		}
	}

	/// <summary>
	/// Order matters here: CreateBlend must run first so the fade and end calls find blendGO. A
	/// white blend is created, faded with limit 1.0 and speed 4.0, and then ended. flashTimer is
	/// set 0.02 seconds ahead.
	/// </summary>
	public void SetFlash() {
		CreateBlend(CodeDefine.BLEND_WHITE);
		SetBlendFadeOut(1.0f, 4.0f);
		SetBlendEnd();
		flashTimer = Time.time + 0.02f;
	}

	public void CreateBlend(int type) {
		if(blendGO != null) {
			Destroy(blendGO);
		}
		Vector3 tempVec3 = mapCamera.GetComponent<Transform>().position;
		tempVec3.x -= (baseScreenW / 2);
		tempVec3.y -= (baseScreenH / 2);
		tempVec3.z = -501.0f;

		GameObject cloneGO = Utility.GetBattleUIsPrefab("UIs/Blends/Prefabs/Blend");
		blendGO = Instantiate(cloneGO, tempVec3, Quaternion.identity) as GameObject;
		blendGO.transform.parent = mapCamera.transform;
		
		string spriteName = string.Empty;
		// Any type other than BLEND_BLACK gets the white sprite.
		if(type == CodeDefine.BLEND_BLACK) {
			spriteName = "blend_black";
		}else {
			spriteName = "blend_white";
		}
		
		blendGO.GetComponent<tk2dSprite>().spriteId = blendGO.GetComponent<tk2dSprite>().GetSpriteIdByName(spriteName);
		cloneGO = null;
	}

	public void DestroyBlend() {
		if(blendGO == null) {
			blendGO = GameObject.Find("Blend(Clone)");
		}
		if(blendGO != null) {
			Destroy(blendGO);
		}
	}

	public void SetBlendEnd() {
		if(blendGO == null) {
			blendGO = GameObject.Find("Blend(Clone)");
		}
		if(blendGO != null) {
			blendGO.GetComponent<BlendController>().SetBlendEnd();
		}
	}

	public void SetBlendFadeOut(float limit, float speed) {
		if(blendGO == null) {
			blendGO = GameObject.Find("Blend(Clone)");
		}
		if(blendGO != null) {
			blendGO.GetComponent<BlendController>().SetFadeOut(limit, speed);
		}
	}

	public void SetBlendFadeIn(float limit, float speed) {
		if(blendGO == null) {
			blendGO = GameObject.Find("Blend(Clone)");
		}
		if(blendGO != null) {
			blendGO.GetComponent<BlendController>().SetFadeIn(limit, speed);
		}
	}

	public int GetGameMode() {
		return gameMode;
	}
	
	public void SetGameMode(int mode) {
		gameMode = mode;
		// Entering GAME_START clears the tutorial pause, which IsFreezePause reads.
		if(gameMode == CodeDefine.GAME_START){
			isTutorialPause = false;
		}
	}

	/// <summary>
	/// Returns false only in GAME_BATTLE or GAME_END with none of the start effect, continue,
	/// option, shop or popup objects alive. Every other mode counts as paused.
	/// </summary>
	public bool IsPause() {
		if(gameMode == CodeDefine.GAME_BATTLE || gameMode == CodeDefine.GAME_END) {
			if(startEft == null && continuGO == null && optionGO == null && starShopGO == null
			   && btlStarShopGO == null && pop == null) {
				return false;
			}
		}
		return true;
	}
	/// <summary>
	/// Checks the same objects as IsPause but ignores gameMode.
	/// </summary>
	public bool IsSemiPause() {
		if(startEft == null && continuGO == null && optionGO == null && starShopGO == null
		   && btlStarShopGO == null && pop == null) {
			return false;
		}
		return true;
	}
	/// <summary>
	/// Leaves out startEft but includes isTutorialPause, so a running start effect does not freeze
	/// anything while a tutorial pause does.
	/// </summary>
	public bool IsFreezePause() {
		if(continuGO == null && optionGO == null && starShopGO == null
		   && btlStarShopGO == null && isTutorialPause == false && pop == null) {
			return false;
		}
		return true;
	}

	public GameObject GetMapLayer0() {
		return mapLayer0;
	}
	
	public GameObject GetMapLayers() {
		return mapLayers;
	}
	
	public float GetScreenOffsetLeft() {
		return screenOffsetLeft;
	}
	
	public float GetScreenOffsetRight() {
		return screenOffsetRight;
	}
	
	public float GetScreenOffsetUp() {
		return screenOffsetUp;
	}
	
	public float GetScreenOffsetDown() {
		return screenOffsetDown;
	}

	public float GetMapCameraX() {
		return mapCamera.transform.position.x;
	}
	
	public float GetScreenW() {
		return screenW;
	}
	
	public float GetScreenH() {
		return screenH;
	}

	public float GetScreenRate() {
		return screenRate;
	}

	public float GetScreenCutW() {
		return screenCutW;
	}
	
	public float GetScreenCutH() {
		return screenCutH;
	}

	public float GetMapLimitStartW() {
		return mapLimitStart;
	}

	public float GetMapLimitEndW() {
		return mapLimitEnd;
	}

	/// <summary>
	/// Midpoint of the scroll limits; start 0 and end 1000 give 500.
	/// </summary>
	public float GetMapLimitCenter() {
		return (mapLimitStart + mapLimitEnd) / 2;
	}

	public float GetMapMaxLimitW() {
		return layer0W;
	}
	
	public float GetMapLimitH() {
		return mapLimitH;
	}
	
	public float GetMapCameraW() {
		return mapCamW;
	}

	public GameObject GetPlayHero() {
		return playHero;
	}

	public float GetPlayHeroBasePosY() {
		return playHeroBasePosY;
	}

	public float GetPlayHeroBasePosZ () {
		return playHeroBasePosZ;
	}

	/// <summary>
	/// z = base z + (pos_y - (baseY - down) - baseY) / 2, so each unit of y adds 0.5 to z. Example:
	/// baseY 0 and down 300 give base z at y = -300 and base z + 150 at y = 0.
	/// </summary>
	public float ReturnPosYToPosZ(float pos_y) {
		return (playHeroBasePosZ + (((pos_y)-(playHeroBasePosY- screenOffsetDown)-playHeroBasePosY) / 2));
	}

	public Vector3 GetHeroPosition() {
		return playHero.GetComponent<Transform>().position;
	}

	public CharacterSkill GetHeroSkillBase(int power_count) {
		// Values 0 to 2 select slots 1 to 3; any other value, including negatives, returns
		// skillBase4.
		if(power_count == 0) {
			return heroD[heroIndex].skillBase1;
		}else if(power_count == 1) {
			return heroD[heroIndex].skillBase2;
		}else if(power_count == 2) {
			return heroD[heroIndex].skillBase3;
		}else {
			return heroD[heroIndex].skillBase4;
		}
	}

	public CharacterSkill GetHeroSkillA1() {
		return heroD[heroIndex].skillA1;
	}

	public CharacterSkill GetHeroSkillA2() {
		return heroD[heroIndex].skillA2;
	}

	public CharacterSkill GetHeroSkillA3() {
		return heroD[heroIndex].skillA3;
	}

	public void SetPotionEffect() {
		// Heals 30% of max hp using integer-style math, then clamps to hpMax. Example: hpMax 250
		// heals 75. The live CharData takes the healed hp too, as in AddHeroHP.
		heroD[heroIndex].hp += ((heroD[heroIndex].hpMax * 3) / 10);
		if(heroD[heroIndex].hp > heroD[heroIndex].hpMax) {
			heroD[heroIndex].hp = heroD[heroIndex].hpMax;
		}
		playHero.GetComponent<CharData>().hp = heroD[heroIndex].hp;
		CreateSubEffect(CodeDefine.CAST_BOTHEALING, 1, playHero,
		                playHero, playHero, false, false, 0.0f, -0.01f, 0.2f);
		PlaySound(BattleSound.EFT_057_PRIEST01);		
	}

	
	public int ChangeCharacterIdx() {
		// Pre-increments and wraps at playHeroEA. With three heroes the sequence is 0, 1, 2, 0.
		if(++heroIndex >= playHeroEA) {
			heroIndex = 0;
		}
		return heroIndex;
	}

	public int GetHeroIndex() {
		return heroIndex;
	}

	public int GetPlayHeroEA() {
		return playHeroEA;
	}
	
	public CharacterData GetHeroData(int index) {
		// Returns null for a missing array or an empty slot, but an index outside the array still
		// throws.
		if(heroD != null && heroD[index] != null) {
			return heroD[index];
		}
		return null;
	}
	
	public int GetCurrentHeroID() {
		return heroD[heroIndex].nameId;
	}

	public string ReturnHeroPath(int hero_id) {
		// The shared StringBuilder is cleared before use and again after, so no text carries over
		// between calls. The result is "Packs/HeroPacks/" followed by the hero's btlAniCol.
		sb.Remove(0, sb.Length);
		sb.AppendFormat("Packs/HeroPacks/{0}", Xmls.Instance.heroNames[hero_id].btlAniCol);
		string ret = sb.ToString();
		sb.Remove(0, sb.Length);
		return ret;
	}

	public int ChangeHero() {
		// Destroys only the outgoing hero's icon and animation objects. The BuffData entries stay
		// in its list, so their timers survive while the hero is off the field.
		if(heroD[heroIndex].buff.Count > 0) {
			for(int i = 0; i < heroD[heroIndex].buff.Count; i++) {
				if(((BuffData)heroD[heroIndex].buff[i]).targetUI != null) {
					Destroy(((BuffData)heroD[heroIndex].buff[i]).targetUI);
				}
				if(((BuffData)heroD[heroIndex].buff[i]).targetAni != null) {
					Destroy(((BuffData)heroD[heroIndex].buff[i]).targetAni);
				}
				if(((BuffData)heroD[heroIndex].buff[i]).targetAni2 != null) {
					Destroy(((BuffData)heroD[heroIndex].buff[i]).targetAni2);
				}
			}
		}

		// Advances heroIndex before refilling CharData, which ChangeHero(int) needs because part
		// of it reads heroIndex.
		int nextIdx = ChangeCharacterIdx();
		ChangeHero(nextIdx);
		
		if(heroD[nextIdx].buff.Count > 0) {
			for(int i = 0; i < heroD[nextIdx].buff.Count; i++) {
				// Each kept buff gets its icon back at slot i, with its remaining fraction
				// duration / durationMax.
				GameObject obj = CreateBuffIcon(((BuffData)heroD[nextIdx].buff[i]).buffID,
				                                ((BuffData)heroD[nextIdx].buff[i]).isActiveMasterSkill,
				                                ((BuffData)heroD[nextIdx].buff[i]).masterSkillID,
				                                i,
				                                ((BuffData)heroD[nextIdx].buff[i]).duration / ((BuffData)heroD[nextIdx].buff[i]).durationMax,
				                                ((BuffData)heroD[nextIdx].buff[i]).duration);
				((BuffData)heroD[nextIdx].buff[i]).targetUI = obj;
				if(CheckAniBuff(((BuffData)heroD[nextIdx].buff[i]).buffID) == true) {
					GameObject ani = CreateBuffAni(playHero, ((BuffData)heroD[nextIdx].buff[i]).buffID, 1.0f);
					((BuffData)heroD[nextIdx].buff[i]).targetAni = ani;
					// A pairBuffID of "n" means no paired effect. Any other value is parsed as an
					// int buff id and gets a second animation.
					if(Xmls.Instance.buffEffects[((BuffData)heroD[nextIdx].buff[i]).buffID].pairBuffID != "n") {
						GameObject ani2 = CreateBuffAni(playHero, int.Parse(Xmls.Instance.buffEffects[((BuffData)heroD[nextIdx].buff[i]).buffID].pairBuffID), 1.0f);
						((BuffData)heroD[nextIdx].buff[i]).targetAni2 = ani2;
						ani2 = null;
					}
					ani = null;
				}
				obj = null;
			}
		}	
		return nextIdx;
	}

	/// <summary>
	/// Returns false only for the seven listed ids, which get an icon but no animation object on
	/// the character.
	/// </summary>
	public bool CheckAniBuff(int buff_id) {
		if( buff_id != CodeDefine.BUFF_STAR_ALLATKUP
			&& buff_id != CodeDefine.BUFF_STAR_ALLDEFUP
			&& buff_id != CodeDefine.BUFF_STAR_IMUNE
			&& buff_id != CodeDefine.BUFF_DASH
			&& buff_id != CodeDefine.BUFF_BACKSTEP
			&& buff_id != CodeDefine.BUFF_COMMANDER
			&& buff_id != CodeDefine.BUFF_SWAMP) {
			return true;
		}
		return false;
	}
	
	public void ChangeHero(int hero_idx) {
		// A null roster slot leaves the field hero unchanged.
		if(heroD[hero_idx] != null) {
			playHero.GetComponent<CharacterAniController>().ChangeAniCollection(Xmls.Instance.heroNames[heroD[hero_idx].nameId].bundlePack,
			                                                            		ReturnHeroPath(heroD[hero_idx].nameId), true);
			// AddBuff treats a target as the player hero by the name "Hero", so this name must
			// stay.
			playHero.name = "Hero";
			CharData playHeroD = playHero.GetComponent<CharData>();
			playHeroD.heroIndex = hero_idx;
			playHeroD.charType = CodeDefine.CHARTYPE_HERO;
			playHeroD.charID = heroD[hero_idx].nameId;
			playHeroD.charClass = heroD[hero_idx].typeId;
			playHeroD.sizeType = heroD[hero_idx].sizeType;
			
			playHeroD.team = CodeDefine.FRIEND;
			playHeroD.level = heroD[hero_idx].level;
			// Copies stats into the shared CharData. The integer stats are truncated by the casts.
			playHeroD.hp = heroD[hero_idx].hp;
			playHeroD.hpMax = heroD[hero_idx].hpMax;
			playHeroD.hpGen = heroD[hero_idx].hpGen;
			playHeroD.mp = heroD[hero_idx].mp;
			playHeroD.mpMax = heroD[hero_idx].mpMax;
			playHeroD.mpGen = heroD[hero_idx].mpGen;
			playHeroD.exp = (int)heroD[hero_idx].exp;
			playHeroD.maxExp = (int)heroD[hero_idx].expMax;
			playHeroD.atk = (int)heroD[hero_idx].atk;
			playHeroD.def = (int)heroD[hero_idx].def;
			playHeroD.mAtk = (int)heroD[hero_idx].mAtk;
			playHeroD.mDef = (int)heroD[hero_idx].mDef;
			playHeroD.acc = heroD[hero_idx].acc;
			playHeroD.avo = heroD[hero_idx].avo;
			playHeroD.cri = heroD[hero_idx].cri;
			playHeroD.criBns = heroD[hero_idx].criBns;
			playHeroD.res = heroD[hero_idx].res;
			playHeroD.hit = heroD[hero_idx].hit;
			playHeroD.moveSpd = heroD[hero_idx].moveSpd;
			playHeroD.atkSpd = heroD[hero_idx].atkSpd;
			
			// The skills, actions and hand position below read heroD[heroIndex] rather than
			// hero_idx, so heroIndex must already equal hero_idx, as ChangeHero() ensures.
			playHeroD.skillBase1 = heroD[heroIndex].skillBase1;
			playHeroD.skillBase2 = heroD[heroIndex].skillBase2;
			playHeroD.skillBase3 = heroD[heroIndex].skillBase3;
			playHeroD.skillBase4 = heroD[heroIndex].skillBase4;
			playHeroD.skillA1 = heroD[heroIndex].skillA1;
			playHeroD.skillA2 = heroD[heroIndex].skillA2;
			playHeroD.skillA3 = heroD[heroIndex].skillA3;
			
			playHeroD.actBase1 = heroD[heroIndex].actBase1;
			playHeroD.actBase2 = heroD[heroIndex].actBase2;
			playHeroD.actBase3 = heroD[heroIndex].actBase3;
			playHeroD.actBase4 = heroD[heroIndex].actBase4;
			playHeroD.actA1 = heroD[heroIndex].actA1;
			playHeroD.actA2 = heroD[heroIndex].actA2;
			playHeroD.actA3 = heroD[heroIndex].actA3;

			// The two sign flips cancel. With nonzero scale, EffectPoint's local x always ends up
			// as the negated table value: handPosX 10 stores -10 when facing positive and gives x
			// = -10, and stores 10 when facing negative and gives x = -10 again.
			if(playHero.GetComponent<Transform>().localScale.x > 0.0f) {
				playHeroD.handPosX = -heroD[heroIndex].handPosX;
			}else {
				playHeroD.handPosX = heroD[heroIndex].handPosX;
			}
			playHeroD.handPosY = heroD[heroIndex].handPosY;
			GameObject handPosGO = Utility.FindGameObject(playHero, "EffectPoint");
			Vector3 tempVec = Vector3.zero;
			if(playHero.GetComponent<Transform>().localScale.x < 0.0f) {
				tempVec.x -= playHeroD.handPosX;
			}else {
				tempVec.x += playHeroD.handPosX;
			}
			tempVec.y += playHeroD.handPosY;
			handPosGO.GetComponent<Transform>().localPosition = tempVec;
				
			// Each rate or time below is written only when its first passive value is nonzero;
			// otherwise that field keeps what CharData already held.
			playHeroD.hpGenHit = CharacterData.GetPassiveTotalValue1(heroD[hero_idx], CodeDefine.PASSIVE_REVENGE);
			if(playHeroD.hpGenHit != 0.0f) {
				playHeroD.hpGenHitRate = CharacterData.GetPassiveTotalValue2(heroD[hero_idx], CodeDefine.PASSIVE_REVENGE);
			}
			playHeroD.comboCount = 0;
			playHeroD.comboAtk = (int)CharacterData.GetPassiveTotalValue1(heroD[hero_idx], CodeDefine.PASSIVE_PINPOINT);
			if(playHeroD.comboAtk != 0) {
				// The cap is comboAtk scaled by the second value and truncated. comboAtk 5 with
				// 2.5 gives 12.
				playHeroD.comboAtkMax = (int)((float)playHeroD.comboAtk * CharacterData.GetPassiveTotalValue2(heroD[hero_idx], CodeDefine.PASSIVE_PINPOINT));
			}
			playHeroD.comboDef = (int)CharacterData.GetPassiveTotalValue1(heroD[hero_idx], CodeDefine.PASSIVE_IRONWALL);
			if(playHeroD.comboDef != 0) {
				playHeroD.comboDefMax = (int)((float)playHeroD.comboDef * CharacterData.GetPassiveTotalValue2(heroD[hero_idx], CodeDefine.PASSIVE_IRONWALL));
			}
			float passiveButterflyVal = CharacterData.GetPassiveTotalValue1(heroD[hero_idx], CodeDefine.PASSIVE_BUTTERFLY);
			playHeroD.hpLowBoostRate = CharacterData.GetPassiveTotalValue2(heroD[hero_idx], CodeDefine.PASSIVE_BUTTERFLY);
			if(passiveButterflyVal != 0.0f) {
				// The low-hp bonus is a percentage of atk and mAtk. atk 250 with a value of 20
				// gives 50.
				playHeroD.hpLowBoostAtk = (int)((float)playHeroD.atk * passiveButterflyVal / 100);
				playHeroD.hpLowBoostMatk = (int)((float)playHeroD.mAtk * passiveButterflyVal / 100);
			}
			playHeroD.hpGenDrain = (int)CharacterData.GetPassiveTotalValue1(heroD[hero_idx], CodeDefine.PASSIVE_HPDRAIN);
			if(playHeroD.hpGenDrain != 0.0f) {
				playHeroD.hpGenDrainRate = CharacterData.GetPassiveTotalValue2(heroD[hero_idx], CodeDefine.PASSIVE_HPDRAIN);
			}
			playHeroD.skillGenRate = CharacterData.GetPassiveTotalValue2(heroD[hero_idx], CodeDefine.PASSIVE_COMMANDER);
			if(playHeroD.skillGenRate != 0.0f) {
				// skillGenLv follows the hero's EARTHBREAK active, raised to at least 1. It is
				// left unset when the hero lacks that skill.
				CharacterSkill skillData = CharacterData.GetActive(heroD[hero_idx], CodeDefine.CAST_EARTHBREAK);
				if(skillData != null) {
					if(skillData.level < 1) {
						playHeroD.skillGenLv = 1;
					}else {
						playHeroD.skillGenLv = skillData.level;
					}
				}
				skillData = null;
			}
			playHeroD.nuckbackRate = CharacterData.GetPassiveTotalValue1(heroD[hero_idx], CodeDefine.PASSIVE_UNTOUCHERBLE);
			playHeroD.fireRate = CharacterData.GetPassiveTotalValue1(heroD[hero_idx], CodeDefine.PASSIVE_ENVYFLAME);
			if(playHeroD.fireRate != 0.0f) {
				playHeroD.fireVal = CharacterData.GetPassiveTotalValue2(heroD[hero_idx], CodeDefine.PASSIVE_ENVYFLAME);
			}
			playHeroD.bindRate = CharacterData.GetPassiveTotalValue1(heroD[hero_idx], CodeDefine.PASSIVE_BINDER);
			if(playHeroD.bindRate != 0.0f) {
				playHeroD.bindTime = CharacterData.GetPassiveTotalValue2(heroD[hero_idx], CodeDefine.PASSIVE_BINDER);
			}
			playHeroD.silenceRate = CharacterData.GetPassiveTotalValue1(heroD[hero_idx], CodeDefine.PASSIVE_SILENCER);
			if(playHeroD.silenceRate != 0.0f) {
				playHeroD.silenceTime = CharacterData.GetPassiveTotalValue2(heroD[hero_idx], CodeDefine.PASSIVE_SILENCER);
			}
			playHeroD.bloodRate = CharacterData.GetPassiveTotalValue1(heroD[hero_idx], CodeDefine.PASSIVE_BLOWER);
			if(playHeroD.bloodRate != 0.0f) {
				playHeroD.bloodVal = CharacterData.GetPassiveTotalValue2(heroD[hero_idx], CodeDefine.PASSIVE_BLOWER);
			}

			// A swap grants one second of immunity.
			playHeroAniCtrl.SetImmuneTime(1.0f);
			string sizeStr = ReturnShadowSizeEndName(playHeroD.sizeType);
			GameObject shdObj = Utility.FindGameObject(playHero, "Shadow");
			// The shadow sprite is chosen by size, as "character_shadow_" plus the suffix for
			// sizeType.
			shdObj.GetComponent<tk2dSprite>().spriteId = shdObj.GetComponent<tk2dSprite>().GetSpriteIdByName("character_shadow_" + sizeStr);
			
			playHeroD = null;
			handPosGO = null;
			sizeStr = null;
			shdObj = null;
		}
	}
	
	public void SetHeroAction(int act_code, CharacterSkill skill, bool isSkill, int skill_btn_idx) {
		// A negative joystick x faces left and a positive one faces right. At exactly zero the
		// current facing is kept.
		if(joystick.GetComponent<JoystickControl>().GetJoystickPowerX() < 0.0f) {
			playHeroAniCtrl.SetHeadLocation(CodeDefine.LEFT);
		}else if(joystick.GetComponent<JoystickControl>().GetJoystickPowerX() > 0.0f) {
			playHeroAniCtrl.SetHeadLocation(CodeDefine.RIGHT);
		}
		playHeroAniCtrl.SetAniAction(act_code, skill, isSkill, skill_btn_idx);
	}
	
	/// <summary>
	/// skill_idx 0 picks a base action by base_idx, where any base_idx past 2 gives the fourth.
	/// skill_idx 1 and 2 give A1 and A2, and any other value gives A3. ReturnSkill below follows
	/// the same mapping.
	/// </summary>
	public int ReturnSkillAction(GameObject target, int skill_idx, int base_idx) {
		if(skill_idx == 0) {
			if(base_idx == 0) {
				return target.GetComponent<CharData>().actBase1;
			}else if(base_idx == 1) {
				return target.GetComponent<CharData>().actBase2;
			}else if(base_idx == 2) {
				return target.GetComponent<CharData>().actBase3;
			}else {
				return target.GetComponent<CharData>().actBase4;
			}
		}else if(skill_idx == 1) {
			return target.GetComponent<CharData>().actA1;
		}else if(skill_idx == 2) {
			return target.GetComponent<CharData>().actA2;
		}else {
			return target.GetComponent<CharData>().actA3;
		}
	}
	
	public CharacterSkill ReturnSkill(GameObject target, int skill_idx, int base_idx) {
		if(skill_idx == 0) {
			if(base_idx == 0) {
				return target.GetComponent<CharData>().skillBase1;
			}else if(base_idx == 1) {
				return target.GetComponent<CharData>().skillBase2;
			}else if(base_idx == 2) {
				return target.GetComponent<CharData>().skillBase3;
			}else {
				return target.GetComponent<CharData>().skillBase4;
			}
		}else if(skill_idx == 1) {
			return target.GetComponent<CharData>().skillA1;
		}else if(skill_idx == 2) {
			return target.GetComponent<CharData>().skillA2;
		}else {
			return target.GetComponent<CharData>().skillA3;
		}
	}

	public void UpdateUI_HeroData(int hero_idx) {
		// The reverse of ChangeHero for level, hp, mp and exp only. hero_idx should be the hero
		// whose stats CharData currently holds.
		CharData playHeroD = playHero.GetComponent<CharData>();
		heroD[hero_idx].level = playHeroD.level;
		heroD[hero_idx].hp = playHeroD.hp;
		heroD[hero_idx].hpMax = playHeroD.hpMax;
		heroD[hero_idx].mp = playHeroD.mp;
		heroD[hero_idx].mpMax = playHeroD.mpMax;
		heroD[hero_idx].exp = playHeroD.exp;
		heroD[hero_idx].expMax = playHeroD.maxExp;
	}

	public void AddHeroHP(float val, int index) {
		// Out-of-range indexes are ignored. hp is clamped to 0..hpMax, so hp 90 of 100 plus 25
		// gives 100.
		if(index < 0 || index >= heroD.Length) {
			return;
		}
		heroD[index].hp += val;
		if(heroD[index].hp > heroD[index].hpMax) {
			heroD[index].hp = heroD[index].hpMax;
		}
		if(heroD[index].hp < 0) {
			heroD[index].hp = 0;
		}
		// Only the active hero's CharData is updated; benched heroes change only in heroD.
		if(index == heroIndex) {
			playHero.GetComponent<CharData>().hp = heroD[index].hp;
		}
	}

	public void AddHeroMP(float val, int index) {
		// Same clamping and mirroring as AddHeroHP, applied to mp.
		if(index < 0 || index >= heroD.Length) {
			return;
		}
		heroD[index].mp += val;
		if(heroD[index].mp > heroD[index].mpMax) {
			heroD[index].mp = heroD[index].mpMax;
		}
		if(heroD[index].mp < 0) {
			heroD[index].mp = 0;
		}
		if(index == heroIndex) {
			playHero.GetComponent<CharData>().mp = heroD[index].mp;
		}
	}

	public bool CheckPlayHeroCost(float mp, float hp) {
		// The hp check needs cost + 1, so a 20-hp cost needs at least 21 hp and paying it leaves
		// at least 1.
		if(playHero.GetComponent<CharData>().mp >= mp && playHero.GetComponent<CharData>().hp >= (hp + 1)) {
			return true;
		}
		return false;
	}
	
	public void ResetSkillButtonImage() {
		skillBtnsGO.GetComponent<SkillButtonsManager>().SetButtonImages();
	}
	
	public void SetPlayHeroAllCoolClear() {
		skillBtnsGO.GetComponent<SkillButtonsManager>().SetAllCoolClear();
	}
	
	public void AddHeroExp(int val, int index) {
		if(index < 0 || index >= heroD.Length) {
			return;
		}
			
		// Gains collect in expGet and are floored at 0. The log still shows val as passed, even
		// when the floor applied.
		expGet[index] += val;
		if(expGet[index] < 0) {
			expGet[index] = 0;
		}

		string expStr = StringText.Init(StringId.Str_Exp);
		string getStr = StringText.Init(StringId.Str_Get);
		string tempStr = expStr + " " + val + " " + getStr;
		CreateLog(tempStr, Color.white);
	}
	
	public void AddBuff(GameObject target, int buff_id, bool isActive, int skill_id, float val, float time, float scale) {
		// The player hero is found by name. Its buffs go into the roster data
		// heroD[heroIndex].buff, which lets ChangeHero rebuild them later.
		if(target.name == "Hero") {
			if(buffBasePoint == null) {
				buffBasePoint = GameObject.Find("Buff Base Point");
			}
			
			BuffData overlapBuff = FindOverlapBuff(target, buff_id);			
			// When FindOverlapBuff returns an entry, only its duration and durationMax are reset
			// to time. Its val and skill id stay as they were, and no new icon is made.
			if(overlapBuff != null) {
				overlapBuff.duration = time;
				overlapBuff.durationMax = time;
			}else {
				BuffData tempEfData = new BuffData();
				tempEfData.buffID = buff_id;
				tempEfData.masterSkillID = skill_id;
				tempEfData.val = val;
				tempEfData.cycle = 0.0f;
				tempEfData.duration = time;
				tempEfData.durationMax = time;
				// The new icon takes the next slot, equal to the current buff count, with a full
				// ratio of time / time.
				GameObject tempObj = CreateBuffIcon(buff_id, isActive, skill_id, heroD[heroIndex].buff.Count,
				                                    tempEfData.duration / tempEfData.durationMax, time);
				tempEfData.targetUI = tempObj;
				if(CheckAniBuff(buff_id) == true) {
					GameObject ani = CreateBuffAni(playHero, buff_id, scale);
					tempEfData.targetAni = ani;
					if(Xmls.Instance.buffEffects[buff_id].pairBuffID != "n") {
						GameObject ani2 = CreateBuffAni(playHero, 
						                                int.Parse(Xmls.Instance.buffEffects[buff_id].pairBuffID), scale);
						tempEfData.targetAni2 = ani2;
						ani2 = null;
					}
					ani = null;
				}
				// The entry goes into the list that ChangeHero walks, so its icon and animations
				// can be destroyed and recreated on swaps.
				heroD[heroIndex].buff.Add(tempEfData);
				tempObj = null;
			}
			overlapBuff = null;
		}else{
			// Non-hero targets get no icon and no paired animation. Their buffs live in the
			// target's own CharData list.
			BuffData overlapBuff = FindOverlapBuff(target, buff_id);			
			if(overlapBuff != null) {
				overlapBuff.duration = time;
				overlapBuff.durationMax = time;
			}else {
				BuffData tempEfData = new BuffData();
				tempEfData.buffID = buff_id;
				tempEfData.masterSkillID = skill_id;
				tempEfData.val = val;
				tempEfData.cycle = 0.0f;
				tempEfData.duration = time;
				tempEfData.durationMax = time;
				if(CheckAniBuff(buff_id) == true) {
					GameObject ani = CreateBuffAni(target, buff_id, scale);
					tempEfData.targetAni = ani;
					ani = null;
				}
				target.GetComponent<CharData>().buff.Add(tempEfData);
				tempEfData = null;
			}
			overlapBuff = null;
		}
	}
}
