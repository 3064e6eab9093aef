/*
 * Builds and removes the battle's screen-level objects, and passes small requests on to shared
 * battle state. Overlay methods instantiate a prefab and keep it in a field such as optionGO or
 * starShopGO. Each pairs with a Destroy method that clears the field and, in most cases,
 * re-enables the system and star shop buttons that BlockedSystemButtons turned off. The
 * end-of-battle flow runs from the clear effect (mode GAME_ACCOUNT, black blend) to the account
 * panel (mode GAME_END). On a wipe it runs instead to the continue panel (mode GAME_CONTINUE),
 * then GameContinue returns to GAME_BATTLE. The other methods read or change shared state: the
 * arrCharacters list, the gold and play time counters, the camera request fields, the static
 * dungeon settings and the jail trap countdown.
 */
using UnityEngine;
using System.Collections;

public partial class BattleControl : MonoBehaviour {

	// ゲームクリアバーを作る.
	//    gameMode == CodeDefine.GAME_END で GameUpdate の処理がとまる.
	//    ゲームのUpdate処理がとまり、ゲームクリア後のアクション処理をしている.
	// ｛外部から呼ばれる｝
	public void CreateGameClearBar()
	{
		// The bar is parented under the center anchor. Then both system buttons are disabled, so
		// the option menu and the star shop cannot be opened during the clear sequence.
		GameObject gameObj = GameObject.Find ("Anchor C");
		GameObject prefab = Utility.GetBattleUIsPrefab ("UIs/NGUI UIs/Prefabs/EndGameBar");
		GameObject go = Instantiate(prefab, prefab.transform.position, gameObj.transform.localRotation) as GameObject;
		go.transform.parent = gameObj.transform;
		BlockedSystemButtons ();

		gameObj = null;
		prefab = null;
		go = null;
	}

	// ゲームクリアエフェクト を作る.
	//    外部から呼ばれる.
	public void CreateEftGameClear()
	{
		GameObject gameObj = Utility.GetBattleMapsPrefab ("Maps/Etc/Prefabs/EftGameClear");
		// The effect takes the map camera's x and y, but its z is forced to the fixed value -601
		// whatever the camera's own z is.
		Vector3 pos = mapCamera.GetComponent<Transform> ().position;
		pos.z = -601f;
		Instantiate(gameObj, pos, gameObj.transform.localRotation);
		// Switching to GAME_ACCOUNT comes before the blend is created. The black blend then fades
		// over the given times, and CreateAccountUI later removes it with DestroyBlend.
		gameMode = CodeDefine.GAME_ACCOUNT;
		CreateBlend (CodeDefine.BLEND_BLACK);
		SetBlendFadeOut (0.5f, 1.0f);

		// 操作ボタンを全て操作不能状態にする.
		if (skillBtnsGO != null) {
			// Freezing is skipped when the skill button set was never created.
			skillBtnsGO.GetComponent<SkillButtonsManager> ().SetAllButtonFreeze ();
		}

		gameObj = null;
	}

	// バトル中のオプションメニューを開く.
	public void CreateBattleOptionUI()
	{
		// The optionGO check means repeated calls while the menu is open create no second copy.
		// The menu is told it was opened from the battle entry point.
		if (optionGO == null) {
			GameObject clone_obj = Instantiate (Utility.GetTownPrefab ("Option/MainOption")) as GameObject;
			clone_obj.name = "OptionMenu";
			clone_obj.GetComponent<OptionMenuManager> ().SetOptionMenu (OptionMenuManager.OpenPoint.Battle);

			optionGO = clone_obj;
			clone_obj = null;
		}
	}

	// バトル中のオプションメニュー を破棄.
	public void DestroyOption()
	{
		// Re-enables the system buttons first, then destroys the menu and clears optionGO, so that
		// CreateBattleOptionUI can build a fresh one next time.
		FreeSystemButtons ();
		Destroy(optionGO);
		optionGO = null;
	}

	// バトル中のスターショップを開く.
	public void CreateBattleStarShopUI()
	{
		// Unlike the option menu, there is no existing-instance check here. Each call instantiates
		// a new shop and overwrites btlStarShopGO.
		GameObject prefab = Utility.GetBattleUIsPrefab ("UIs/NGUI UIs/Prefabs/BattleStarShop/BattleStarShop");
		GameObject clone_obj = Instantiate(prefab) as GameObject;
		clone_obj.name = "BattleStarShop";
		btlStarShopGO = clone_obj;

		prefab = null;
		clone_obj = null;
	}

	// バトル中のスターショップ を破棄.
	public void DestroyBattleStarShop()
	{
		FreeSystemButtons ();
		Destroy(btlStarShopGO);
		btlStarShopGO = null;
	}

	// 起動ボタンを操作不能状態にする.
	public void BlockedSystemButtons()
	{
		// Both the collider and the UIButtonMessage are turned off: the first stops touches from
		// hitting the button, the second stops the button from sending its message. Both objects
		// must exist in the scene, because the results of Find are used without a check.
		GameObject game_object_sys = GameObject.Find ("Button System");
		GameObject game_object_shop = GameObject.Find ("Button StarShop");
		game_object_sys.GetComponent<BoxCollider> ().enabled = false;
		game_object_sys.GetComponent<UIButtonMessage> ().enabled = false;
		game_object_shop.GetComponent<BoxCollider> ().enabled = false;
		game_object_shop.GetComponent<UIButtonMessage> ().enabled = false;

		game_object_sys = null;
		game_object_shop = null;
	}

	// 起動できる状態にする.
	public void FreeSystemButtons()
	{
		// Exact mirror of BlockedSystemButtons, turning the same four components back on. Blocks
		// are not counted, so one call frees the buttons no matter how many callers blocked them.
		GameObject game_object_sys = GameObject.Find ("Button System");
		GameObject game_object_shop = GameObject.Find ("Button StarShop");
		game_object_sys.GetComponent<BoxCollider> ().enabled = true;
		game_object_sys.GetComponent<UIButtonMessage> ().enabled = true;
		game_object_shop.GetComponent<BoxCollider> ().enabled = true;
		game_object_shop.GetComponent<UIButtonMessage> ().enabled = true;

		game_object_sys = null;
		game_object_shop = null;
	}

	// スターショップを開く.
	//   タウンのショップと共用.
	public void CreateStarShopUI()
	{
		// When the battle star shop is open, that panel is hidden rather than destroyed, so it can
		// come back. Otherwise the system buttons are blocked instead. DestroyStarShop makes the
		// matching choice from the same btlStarShopGO test.
		starShopGO = Instantiate(Utility.GetTownPrefab ("Starshop/StarShopMenu")) as GameObject;
		starShopGO.name = "StarShopMenu";

		if (btlStarShopGO != null) {
			btlStarShopGO.SetActive(false);
		}
		else {
			BlockedSystemButtons();
		}
	}

	// スターショップ を破棄.
	public void DestroyStarShop()
	{
		// Reverses CreateStarShopUI: it shows the hidden battle shop again if one exists, and
		// otherwise frees the system buttons.
		Destroy(starShopGO);
		starShopGO = null;

		if (btlStarShopGO != null) {
			btlStarShopGO.SetActive(true);
		}
		else {
			FreeSystemButtons();
		}
	}

	// バトルスターショップアイテム使用.
	public void UseBattleStarShopItem(int index)
	{
		// The item's eftType string picks the effect. Any type not matched by the first five
		// branches falls into the last one and adds the immune buff. For example, an "AllAtkUp"
		// item adds BUFF_STAR_ALLATKUP to playHero with that item's eftVal and duration.
		if (Xmls.Instance.btlStarShopItem[index].eftType == "HpAllMax") {		// HP全回復.
			for (int i = 0; i < heroD.Length; i++) {
				// Only live heroes are healed: a hero at 0 hp stays down, and null slots are
				// skipped.
				if (heroD[i] != null && heroD[i].hp > 0f) {
					heroD[i].hp = heroD[i].hpMax;
				}
			}
		} else if (Xmls.Instance.btlStarShopItem[index].eftType == "MpAllMax") {// MP全回復.
			for (int i = 0; i < heroD.Length; i++) {
				// Only living heroes are refilled, as for HP.
				if (heroD[i] != null && heroD[i].hp > 0f) {
					heroD[i].mp = heroD[i].mpMax;
				}
			}
		} else if (Xmls.Instance.btlStarShopItem[index].eftType == "Regen") {	// HPとMP回復.
			// This branch passes 5 and 5 to GenCountMySoldiers rather than changing hp or mp here.
			GenCountMySoldiers ( 5, 5 );
		} else if (Xmls.Instance.btlStarShopItem[index].eftType == "AllAtkUp") {// 攻撃力UP.
			AddBuff (playHero, CodeDefine.BUFF_STAR_ALLATKUP, true, -1,
				Xmls.Instance.btlStarShopItem[index].eftVal, Xmls.Instance.btlStarShopItem[index].duration, 1f);
		} else if (Xmls.Instance.btlStarShopItem[index].eftType == "AllDefUp") {// 防御力UP.
			AddBuff (playHero, CodeDefine.BUFF_STAR_ALLDEFUP, true, -1,
				Xmls.Instance.btlStarShopItem[index].eftVal, Xmls.Instance.btlStarShopItem[index].duration, 1f);
		} else {																// 被弾率DOWN.
			AddBuff (playHero, CodeDefine.BUFF_STAR_IMUNE, true, -1, 
				Xmls.Instance.btlStarShopItem[index].eftVal, Xmls.Instance.btlStarShopItem[index].duration, 1f);
		}
	}

	// アカウント画面を作る.
	// ｛外部から呼ばれる｝
	//    isWin     trueなら勝ち、falseなら負け.
	//    結果を表示するアクションを開始する.
	public void CreateAccountUI(bool isWin)
	{
		Debug.Log ("====ACCOUNT====");
		SetGameMode (CodeDefine.GAME_END);
		GameObject game_object_basePoint = GameObject.Find ("Anchor TR");
		GameObject prefab = Utility.GetBattleUIsPrefab ("UIs/NGUI UIs/Prefabs/Panel Account");
		// The panel is parented under the top-right anchor, with its scale forced to 1, its world
		// y set to 0 and its z set to -3/720 (about -0.0042). It is then filled with this battle's
		// totals: result, play time in hundredths of a second, combo max and total, kills, hits,
		// gold, hero data and experience.
		accountGO = Instantiate(prefab, game_object_basePoint.transform.position, game_object_basePoint.transform.localRotation) as GameObject;
		accountGO.transform.parent = game_object_basePoint.transform;
		accountGO.GetComponent<Transform>().localScale = new Vector3(1f, 1f, 1f);
		Vector3 account_vec = accountGO.GetComponent<Transform>().position;
		account_vec.y = 0f;
		account_vec.z = -3f/720f;
		accountGO.GetComponent<Transform>().position = account_vec;
		accountGO.GetComponent<BtlAccountManager> ().IsWin (isWin);
		accountGO.GetComponent<BtlAccountManager>().SetPlayTime(playTime);
		accountGO.GetComponent<BtlAccountManager>().SetCombo(comboMax, comboTotal);
		accountGO.GetComponent<BtlAccountManager>().SetKill(killCount);
		accountGO.GetComponent<BtlAccountManager>().SetHit(hitCount);
		accountGO.GetComponent<BtlAccountManager>().SetGoldGet(goldGet);
		accountGO.GetComponent<BtlAccountManager>().SetHeroData(heroD);
		accountGO.GetComponent<BtlAccountManager>().SetExpGet(expGet);

		// TAGパネルを手前に.
		GameObject tagPanelGO = GameObject.Find ("Panel Tag");
		// The shift is relative: every call adds 2 to the tag panel's current local z.
		Vector3 pos = tagPanelGO.transform.localPosition;
		pos.z += 2.0f;
		tagPanelGO.transform.localPosition = pos;

		// 暗転の処理を削除する.
		DestroyBlend ();

		game_object_basePoint = null;
		prefab = null;
		tagPanelGO = null;
	}

	// Hero全滅. コンティニュー.
	public void CreateContinueUI()
	{
		// The mode check makes a second call during GAME_CONTINUE do nothing, so no duplicate
		// panel or blend is created.
		if (gameMode != CodeDefine.GAME_CONTINUE) {
			GameObject game_object_basePoint = GameObject.Find ("Anchor C");
			GameObject prefab = Utility.GetBattleUIsPrefab ("UIs/NGUI UIs/Prefabs/Panel Continue");
			continuGO = Instantiate(prefab, game_object_basePoint.transform.position, game_object_basePoint.transform.localRotation) as GameObject;
			continuGO.transform.parent = game_object_basePoint.transform;

			// Any existing blend is dropped before the new black one is created and faded.
			DestroyBlend ();
			CreateBlend (CodeDefine.BLEND_BLACK);
			SetBlendFadeOut (0.5f, 2.0f);

			gameMode = CodeDefine.GAME_CONTINUE;

			game_object_basePoint = null;
			prefab = null;

			// The hero at heroIndex is set to 0 hp in heroD; GameContinue later restores it.
			heroD [heroIndex].hp = 0;
		}
	}

	// コンティニュー用破棄.
	public void DestroyContinu()
	{
		// Only removes the panel. Unlike GameContinue, it leaves the blend, the heroes and
		// gameMode untouched.
		Destroy (continuGO);
		continuGO = null;
	}

	// ゲームコンティニュー.
	public void GameContinue()
	{
		// The panel may already be gone, for example after DestroyContinu, so it is destroyed only
		// if still present.
		if (continuGO != null) {
			Destroy (continuGO);
			continuGO = null;
		}
		SetBlendFadeIn (0.0f, 2.0f);
		// Revives the playing hero at full hp and mp with 2 seconds of immunity, and reactivates
		// its object.
		playHero.GetComponent<CharData> ().hp = playHero.GetComponent<CharData> ().hpMax;
		playHero.GetComponent<CharData> ().mp = playHero.GetComponent<CharData> ().mpMax;
		playHeroAniCtrl.SetImmuneTime (2.0f);
		playHero.SetActive (true);
		// Buff markers on the hero and buff sliders under buffBasePoint are destroyed so no old
		// buff display survives the continue. The buff lists themselves are emptied in the loop
		// below.
		BuffMarker[] buffMarkers = playHero.GetComponentsInChildren<BuffMarker> ();
		for (int i = 0 ; i < buffMarkers.Length; i++ ) {
			Destroy(buffMarkers[i].gameObject);
		}
		if (buffBasePoint != null) {
			UISlider[] uiSliders = buffBasePoint.GetComponentsInChildren<UISlider>();
			for (int i = 0 ; i < uiSliders.Length; i++ ) {
				Destroy(uiSliders[i].gameObject);
			}
		}
		// Up to three hero slots are restored to full hp and mp, bounded by heroD.Length and
		// skipping null slots. Each buff list is cleared from the end, one entry at a time.
		for (int i = 0; i < 3; i++) {
			if (i < heroD.Length && heroD[i] != null) {
				heroD [i].hp = heroD [i].hpMax;
				heroD [i].mp = heroD [i].mpMax;
				for (int j = heroD [i].buff.Count - 1; j >= 0; j--) {
					heroD [i].buff.RemoveAt (j);
				}
			}
		}
		// After the continue effect is shown, enemies within 300 units on x are knocked back from
		// the hero. The mode then returns to GAME_BATTLE.
		CreateSubEffect (CodeDefine.CAST_TAG, 0, playHero, playHero, playHero, false, false, 0f, -0.01f, 0f);	// "continue"表記.
		SetKnockback (playHero, CodeDefine.ENEMY);
		gameMode = CodeDefine.GAME_BATTLE;
		PlaySound (BattleSound.SKILL_SP_2);
		buffMarkers = null;
	}

	// ゲームスタートマーカー を作る.
	public void CreateEftGameStart()
	{
		GameObject gameObj = Utility.GetBattleMapsPrefab ("Maps/Etc/Prefabs/GameStartMarker");
		// The marker is kept in startEft so other code can reach it later.
		startEft =  Instantiate(gameObj, gameObj.transform.position, gameObj.transform.localRotation) as GameObject;
		gameObj = null;
	}

	// プロローグ/エンディングを作る.
	public void CreateBattleProlog( int mode )
	{
		// The menu is created once and reused. SetView runs on every call, so the same object
		// switches its view by mode.
		if (prologGO == null) {
			GameObject game_object = Utility.GetBattleUIsPrefab ("UIs/NGUI UIs/Prefabs/PrologMenu");
			prologGO = Instantiate (game_object, game_object.transform.position, game_object.transform.localRotation) as GameObject;
			game_object = null;
		}
		prologGO.GetComponent<PrologMenuManager> ().SetView ( mode );
	}

	// ボスイントロ画面を作る.
	public void CreateBossIntro( int mode )
	{
		// Same create-once pattern as CreateBattleProlog, with the view chosen by mode on each
		// call.
		if (bossIntroGO == null) {
			GameObject game_object = Utility.GetBattleUIsPrefab ("UIs/NGUI UIs/Prefabs/BossIntro");
			bossIntroGO = Instantiate (game_object, game_object.transform.position, game_object.transform.localRotation) as GameObject;
			game_object = null;
		}
		bossIntroGO.GetComponent<BossIntroManager> ().SetView ( mode );
	}

	// ボス作成.
	private void CreateDecoBoss()
	{
		// Chapters 1 to 4 map to the four boss ids; any other chapter keeps the BOSS00 default set
		// here.
		int enemy_id = CodeDefine.MONSTER_BOSS00;
		if (chapter == 1) {
			enemy_id = CodeDefine.MONSTER_BOSS00;
		} else if (chapter == 2) {
			enemy_id = CodeDefine.MONSTER_BOSS01;
		} else if (chapter == 3) {
			enemy_id = CodeDefine.MONSTER_BOSS02;
		} else if (chapter == 4) {
			enemy_id = CodeDefine.MONSTER_BOSS03;
		}
		// Only the type, size, speeds, hand offset and id-based name from this data end up in the
		// new object's CharData.
		CharacterData enemy = CharacterData.CreateMonster (enemy_id, 1);
		enemy.level = 1;

		// エネミーInstantiate.
		Vector3 new_pos = Vector3.zero;
		// The screen width is capped at 1280 before the boss is placed half a screen plus one unit
		// before the map end. For example, with mapLimitEnd 3000 and screenW 1920, x = 3000 - 640
		// - 1 = 2359; with screenW 1000 it is 3000 - 500 - 1 = 2499.
		float n_screenW = screenW;
		if (n_screenW > 1280f) {
			n_screenW = 1280f;
		}
		new_pos.x = mapLimitEnd - n_screenW / 2f - 1f;		// 「スクリーン幅/2」分、さらに「キャラ幅」分.
		new_pos.y = playHeroBasePosY;
		decoBoss = Instantiate(enemyGO, new_pos, enemyGO.transform.localRotation) as GameObject;
		decoBoss.AddComponent<DecoBossAI> ();
		CharData charD = decoBoss.GetComponent<CharData> ();
		// keyCounter is post-incremented, so each created character takes the next key. The boss
		// is put on the FRIEND team.
		charD.keyID = keyCounter++;
		charD.charID = enemy_id;
		charD.charClass = enemy.typeId;
		charD.sizeType = enemy.sizeType;
		charD.team = CodeDefine.FRIEND;
		charD.moveSpd = enemy.moveSpd;
		charD.atkSpd = enemy.atkSpd;
		// The two facing checks cancel out. With a positive x scale, handPosX is negated and then
		// added; with a negative scale, it is kept and then subtracted. Either way the
		// EffectPoint's local x ends at minus the data's handPosX, while the stored handPosX
		// depends on facing.
		if (decoBoss.GetComponent<Transform> ().localScale.x > 0) {
			charD.handPosX = -enemy.handPosX;
		} else {
			charD.handPosX = enemy.handPosX;
		}
		charD.handPosY = enemy.handPosY;
		GameObject effGO = Utility.FindGameObject (decoBoss, "EffectPoint");
		Vector3 effVec = Vector3.zero;
		if (decoBoss.GetComponent<Transform> ().localScale.x < 0) {
			effVec.x -= charD.handPosX;
		} else {
			effVec.x += charD.handPosX;
		}
		effVec.y += charD.handPosY;
		effGO.GetComponent<Transform> ().localPosition = effVec;
		// The display name comes from the monster name table indexed by enemy_id, and DecoBossAI
		// is given the same id through ChangeCharacter.
		charD.name = Xmls.Instance.monsterNames [enemy_id].name;
		decoBoss.GetComponent<DecoBossAI>().ChangeCharacter (charD.charID);

		string name = "DecoBoss";
		charD.charType = CodeDefine.CHARTYPE_BOSS;
		// The shadow sprite is looked up by name: character_shadow_ followed by the string
		// ReturnShadowSizeEndName returns for the size type.
		string shadowEndName = ReturnShadowSizeEndName (charD.sizeType);
		GameObject shadowGO = Utility.FindGameObject (decoBoss, "Shadow");
		shadowGO.GetComponent<tk2dSprite> ().spriteId = shadowGO.GetComponent<tk2dSprite> ().GetSpriteIdByName ("character_shadow_" + shadowEndName);
		decoBoss.name = name;

		charD = null;
		effGO = null;
		name = null;
		shadowEndName = null;
		shadowGO = null;
	}

	// Hero作成.
	private GameObject CreateDecoHero(int char_type, int char_id, Vector3 start_pos, Vector3 end_pos)
	{
		// Unlike CreateDecoBoss, this data has its formula values refreshed and its hp filled at
		// level 1 before use. The object starts at start_pos, and DecoHeroAI gets end_pos as its
		// move target.
		CharacterData enemy = CharacterData.CreateHero(char_id, 0);
		enemy.level = 1;
		CharacterData.RefreshCharacterFomulaDatas (enemy);
		CharacterData.RefreshFullHp (enemy);

		// エネミーInstantiate.
		Vector3 new_pos = start_pos;
		GameObject basePointGO = Instantiate(heroGO, new_pos, heroGO.transform.localRotation) as GameObject;
		basePointGO.AddComponent<DecoHeroAI> ();
		basePointGO.GetComponent<DecoHeroAI>().SetMoveTarget (end_pos);
		CharData charD = basePointGO.GetComponent<CharData> ();
		charD.keyID = keyCounter++;
		charD.charID = char_id;
		charD.charClass = enemy.typeId;
		charD.sizeType = enemy.sizeType;
		charD.team = CodeDefine.FRIEND;
		charD.moveSpd = enemy.moveSpd;
		charD.atkSpd = enemy.atkSpd;
		// The same facing logic as in CreateDecoBoss applies, so for either nonzero x scale the
		// EffectPoint's local x is minus the data's handPosX.
		if (basePointGO.GetComponent<Transform> ().localScale.x > 0) {
			charD.handPosX = -enemy.handPosX;
		} else {
			charD.handPosX = enemy.handPosX;
		}
		charD.handPosY = enemy.handPosY;
		GameObject effGO = Utility.FindGameObject (basePointGO, "EffectPoint");
		Vector3 effVec = Vector3.zero;
		if (basePointGO.GetComponent<Transform> ().localScale.x < 0) {
			effVec.x -= charD.handPosX;
		} else {
			effVec.x += charD.handPosX;
		}
		effVec.y += charD.handPosY;
		effGO.GetComponent<Transform> ().localPosition = effVec;
		charD.name = Xmls.Instance.heroNames [char_id].name;
		basePointGO.GetComponent<DecoHeroAI>().ChangeCharacter (charD.charID);

		string name = "DecoHero";
		charD.charType = CodeDefine.CHARTYPE_HERO;
		string shadowEndName = ReturnShadowSizeEndName (charD.sizeType);
		GameObject shadowGO = Utility.FindGameObject (basePointGO, "Shadow");
		shadowGO.GetComponent<tk2dSprite> ().spriteId = shadowGO.GetComponent<tk2dSprite> ().GetSpriteIdByName ("character_shadow_" + shadowEndName);
		basePointGO.name = name;

		enemy = null;
		charD = null;
		effGO = null;
		name = null;
		shadowEndName = null;
		shadowGO = null;
		// The caller receives the object; unlike decoBoss, it is not stored in a field here.
		return basePointGO;
	}

	// 表示中のキャラ一覧.
	public ArrayList GetArrCharacters()
	{
		// Returns the list itself, so callers see the same list that the remove methods edit.
		return arrCharacters;
	}
	public bool CheckArrCharactersTeam(int team)
	{
		// A linear scan that stops at the first match; an empty list gives false. Every entry is
		// cast to GameObject and must have a CharData.
		bool flg = false;
		for (int i = 0; i < arrCharacters.Count; i ++) {
			if( ((GameObject)arrCharacters[i]).GetComponent<CharData>().team == team ){
				flg = true;
				break;
			}
		}
		return flg;
	}

	public bool CheckArrCharactersType(int type)
	{
		// Same scan as CheckArrCharactersTeam, matching charType instead of team.
		bool flg = false;
		for (int i = 0; i < arrCharacters.Count; i ++) {
			if( ((GameObject)arrCharacters[i]).GetComponent<CharData>().charType == type ){
				flg = true;
				break;
			}
		}
		return flg;
	}

	// 味方のAIキャラを全滅.
	public void RemoveAllBotMonsters()
	{
		// The loop runs from the end because RemoveAt shifts later entries down, and a forward
		// loop would skip the entry after each removal. Bots, monsters and enemy bots are killed,
		// pushed away from playHero and dropped from the list at once. The hp bar is destroyed
		// after 0.1 s and the object after 0.2 s.
		for (int i = arrCharacters.Count - 1; i >= 0; i--) {
		if ( ((GameObject)arrCharacters[i]).GetComponent<CharData>().charType == CodeDefine.CHARTYPE_BOT || ((GameObject)arrCharacters[i]).GetComponent<CharData>().charType == CodeDefine.CHARTYPE_MONSTER || ((GameObject)arrCharacters[i]).GetComponent<CharData>().charType == CodeDefine.CHARTYPE_ENEMYBOT) {
				((GameObject)arrCharacters [i]).GetComponent<CharData> ().hp = 0;
				((GameObject)arrCharacters [i]).GetComponent<CharacterAniController> ().SetAniAction (CodeDefine.DEAD, null, false, 0);
				((GameObject)arrCharacters [i]).GetComponent<CharacterAniController> ().PushCharacter (CodeDefine.PUSH_REPULSION, playHero, 4f, 60f);
				Destroy (((GameObject)arrCharacters [i]).GetComponent<CharData> ().GetHpBar (), 0.1f);
				Destroy ((GameObject)arrCharacters [i], 0.2f);
				arrCharacters.RemoveAt (i);
			}
		}
	}

	// 敵キャラを全滅.
	public void RemoveAllEnemy()
	{
		// Same kill and delayed-destroy steps as RemoveAllBotMonsters, selecting by team ENEMY
		// instead of charType.
		for (int i = arrCharacters.Count - 1; i >= 0; i--) {
		if ( ((GameObject)arrCharacters[i]).GetComponent<CharData>().team == CodeDefine.ENEMY) {
				((GameObject)arrCharacters [i]).GetComponent<CharData> ().hp = 0;
				((GameObject)arrCharacters [i]).GetComponent<CharacterAniController> ().SetAniAction (CodeDefine.DEAD, null, false, 0);
				((GameObject)arrCharacters [i]).GetComponent<CharacterAniController> ().PushCharacter (CodeDefine.PUSH_REPULSION, playHero, 4f, 60f);
				Destroy (((GameObject)arrCharacters [i]).GetComponent<CharData> ().GetHpBar (), 0.1f);
				Destroy ((GameObject)arrCharacters [i], 0.2f);
				arrCharacters.RemoveAt (i);
			}
		}
	}

	// AIキャラ以外を全滅.
	public void RemoveAllAI()
	{
		// Selects every character whose charType is not CHARTYPE_HERO, so heroes stay and all
		// others are removed.
		for (int i = arrCharacters.Count - 1; i >= 0; i--) {
		if ( ((GameObject)arrCharacters[i]).GetComponent<CharData>().charType != CodeDefine.CHARTYPE_HERO) {
				((GameObject)arrCharacters [i]).GetComponent<CharData> ().hp = 0;
				((GameObject)arrCharacters [i]).GetComponent<CharacterAniController> ().SetAniAction (CodeDefine.DEAD, null, false, 0);
				((GameObject)arrCharacters [i]).GetComponent<CharacterAniController> ().PushCharacter (CodeDefine.PUSH_REPULSION, playHero, 4f, 60f);
				Destroy (((GameObject)arrCharacters [i]).GetComponent<CharData> ().GetHpBar (), 0.1f);
				Destroy ((GameObject)arrCharacters [i], 0.2f);
				arrCharacters.RemoveAt (i);
			}
		}
	}

	// 獲得ゴールドゲット.
	public int GetGoldGet()
	{
		return goldGet;
	}

	public void AddGoldGet(int val)
	{
		// The total is clamped to the range 0 to 99999999. For example, 99999990 plus 20 gives
		// 99999999, and 50 minus 80 gives 0. The log shows the requested val, not the amount kept
		// after clamping.
		goldGet += val;
		if (goldGet < 0) {
			goldGet = 0;
		}
		if (goldGet > 99999999) {
			goldGet = 99999999;
		}
		// コンソールに獲得ゴールドを表示する.
		string st_gold = StringText.Init (StringId.Str_Gold);
		string st_get = StringText.Init (StringId.Str_Get);
		string st_show = st_gold + " " + val + " " + st_get;
		CreateLog (st_show, Color.yellow);
		st_gold = null;
		st_get = null;
		st_show = null;
	}

	// プレイタイム（一発目）.
	public int GetPlayTime()
	{
		return playTime;
	}

	// プレイタイム開始.
	public void StartPlayTimer()
	{
		// Only sets the flag; time is added when PlayTimer runs.
		isTimer = true;
	}

	// プレイタイム.
	public void PlayTimer()
	{
		// Seconds accumulate as a float, and playTime stores hundredths truncated to int; for
		// example, 12.345 seconds gives 1234.
		btlPlayTime += Time.deltaTime;
		playTime = (int)(btlPlayTime * 100);
	}

	// カメラを特定のキャラに向ける.
	public void SetCameraMode(int type, GameObject tgt_go, float time)
	{
		// Only records the request: mode, target, duration and the start time from Time.time.
		// Nothing moves the camera here.
		mapCamMode = type;
		mapCamTarget = tgt_go;
		mapCamActionTime = time;
		memoMapCamActionTime = Time.time;
	}

	// カメラ振動.
	public void ShakeCamera( int type, float sec )
	{
		// Same pattern for shaking: type, length in seconds and start time are stored.
		mapCamShakeType = type;
		mapCamShakeDuration = sec;
		mapCamShakeTime = Time.time;
	}

	// 自分の周りのキャラをノックバック.
	public void SetKnockback(GameObject center_go, int tgt_team)
	{
		// Hits every character of tgt_team whose x is within 300 units of center_go on either
		// side. Each is pushed away from center_go and given a small upward force. Distance in y
		// is not checked.
		for (int i = 0; i < arrCharacters.Count; i++) {
			if (((GameObject)arrCharacters [i]).GetComponent<CharData> ().team == tgt_team) {
			if (Mathf.Abs(center_go.transform.position.x - ((GameObject)arrCharacters[i]).transform.position.x) < 300f) {
					((GameObject)arrCharacters [i]).GetComponent<CharacterAniController> ().SetAniAction (CodeDefine.HIT, null, false, 0);
					((GameObject)arrCharacters [i]).GetComponent<CharacterAniController> ().PushCharacter (CodeDefine.PUSH_REPULSION, center_go, 4f, 120f);
					((GameObject)arrCharacters [i]).GetComponent<CharacterAniController> ().SetHForce (5f);	// ちょっと上がる.
				}
			}
		}
	}

	// どのダンジョンに戦いにいくか.
	public static void SetDundeonBattle(string str_chapter, int stage_val, string str_difficult)
	{
		// Writes static fields, so it can be called without an instance. The chapter is parsed
		// from the characters after the first seven: "Chapter3" gives 3, and a string of seven
		// characters or fewer gives chapter 1. A difficulty string that matches none of the four
		// leaves difficult unchanged.
		isDundeon = true;
		if (str_chapter.Length > 7) {
			chapter = int.Parse (str_chapter.Substring (7));
		} else {
			chapter = 1;
		}
		stage = stage_val;
		if (str_difficult == "Easy") {
			difficult = 0;
		} else if (str_difficult == "Normal") {
			difficult = 1;
		} else if (str_difficult == "Hard") {
			difficult = 2;
		} else if (str_difficult == "Expert") {
			difficult = 3;
		}
	}
			
	// エネミーHeroをセット.
	// エネミーHeroはデコの場合はnullを入れる.
	public static void SetEnemyHerosBattle(CharacterData[] enemy_hero, CharacterData[] enemy_bot)
	{
		// パーティバトル.
		isDundeon = false;
		// Sets chapter to 0 with isDundeon false. Both static lists are emptied and then refilled
		// from the arrays, skipping null entries.
		chapter = 0;
		if (enemyHero != null && enemyHero.Count > 0) {
			enemyHero.Clear ();
		}
		if (enemyBot != null && enemyBot.Count > 0) {
			enemyBot.Clear ();
		}
		for (int i = 0; i < enemy_hero.Length; i++) {
			if (enemy_hero [i] != null) {
				enemyHero.Add (enemy_hero [i]);
			}
		}
		for (int j = 0; j < enemy_bot.Length; j++) {
			if (enemy_bot [j] != null) {
				enemyBot.Add (enemy_bot [j]);
			}
		}
	}

	public static int GetChapter()
	{
		// These static getters return values set by SetDundeonBattle or SetEnemyHerosBattle. Stage
		// and difficulty are left as they were by the party setup.
		return chapter;
	}

	public static int GetStage()
	{
		return stage;
	}

	public static int GetDifficult()
	{
		return difficult;
	}

	// 監獄トラップ.
	public void InitJailTrap()
	{
		// Runs only when no jail is active, and sets jailCount to JAIL_ESCAPE_COUNT. Two temporary
		// GameObjects serve as position targets for CreateTrap: the front effect 30 units below
		// the hero and the rear effect 30 units above, each with z derived from its y. The
		// temporary objects are destroyed once both traps exist.
		if (jailEftFrontGO == null) {
			jailCount = JAIL_ESCAPE_COUNT;
			int trapId = CodeDefine.TRAP_JAIL_CAST0_FRONT;
			GameObject defaultDummyGo0 = new GameObject ();
			Vector3 defaultVec0 = GetPlayHero ().transform.position;
			defaultVec0.y -= 30f;
			defaultVec0.z = ReturnPosYToPosZ (defaultVec0.y);
			defaultDummyGo0.transform.position = defaultVec0;
			jailEftFrontGO = CreateTrap (trapId, defaultDummyGo0, defaultDummyGo0, Xmls.Instance.trapEffects [trapId].offsetX, Xmls.Instance.trapEffects [trapId].offsetZ, 0, 1, 0, 0);
			GameObject defaultDummyGo1 = new GameObject ();
			Vector3 defaultVec1 = GetPlayHero ().transform.position;
			defaultVec1.y += 30f;
			defaultVec1.z = ReturnPosYToPosZ (defaultVec1.y);
			defaultDummyGo1.transform.position = defaultVec1;
			int trapId2 = CodeDefine.TRAP_JAIL_CAST0_REAR;
			jailEftRearGO = CreateTrap (trapId2, defaultDummyGo1, defaultDummyGo1, Xmls.Instance.trapEffects [trapId2].offsetX, Xmls.Instance.trapEffects [trapId2].offsetZ, 0, 1, 0, 0);
			PlaySound (BattleSound.SKILL_SP_3);
			Destroy (defaultDummyGo0);
			Destroy (defaultDummyGo1);
			defaultDummyGo0 = null;
			defaultDummyGo1 = null;
		}
	}
	public void RemoveJailTrap()
	{
		// Runs only while a jail is active. It plays the release effects at the same two offsets,
		// destroys both jail effects and sets jailCount to 0.
		if (jailEftFrontGO != null) {
			int trapId = CodeDefine.TRAP_JAIL_CAST1_FRONT;
			GameObject defaultDummyGo0 = new GameObject ();
			Vector3 defaultVec0 = playHero.transform.position;
			defaultVec0.y -= 30f;
			defaultVec0.z = ReturnPosYToPosZ (defaultVec0.y);
			defaultDummyGo0.transform.position = defaultVec0;
			CreateTrap (trapId, defaultDummyGo0, defaultDummyGo0, Xmls.Instance.trapEffects [trapId].offsetX, Xmls.Instance.trapEffects [trapId].offsetZ, 0, 1, 0, 0);
			GameObject defaultDummyGo1 = new GameObject ();
			Vector3 defaultVec1 = playHero.transform.position;
			defaultVec1.y += 30f;
			defaultVec1.z = ReturnPosYToPosZ (defaultVec1.y);
			defaultDummyGo1.transform.position = defaultVec1;
			int trapId2 = CodeDefine.TRAP_JAIL_CAST1_REAR;
			CreateTrap (trapId2, defaultDummyGo1, defaultDummyGo1, Xmls.Instance.trapEffects [trapId2].offsetX, Xmls.Instance.trapEffects [trapId2].offsetZ, 0, 1, 0, 0);
			PlaySound (BattleSound.SKILL_SP_2);
			Destroy (jailEftFrontGO);
			Destroy (jailEftRearGO);
			jailEftFrontGO = null;
			jailEftRearGO = null;
			jailCount = 0;
			Destroy (defaultDummyGo0);
			Destroy (defaultDummyGo1);
			defaultDummyGo0 = null;
			defaultDummyGo1 = null;
		}
	}
	public void SubJailCount()
	{
		// Each call counts down one step, and the jail is removed when the count reaches 0. At 0
		// the call does nothing, so extra calls after release are ignored.
		if (jailCount > 0) {
			jailCount--;
			if (jailCount <= 0) {
				RemoveJailTrap ();
			}
		}
	}
	public int GetJailCount()
	{
		return jailCount;
	}

	// SE.
	public void PlaySound( int sound_id )
	{
		// All three sound methods forward to the BattleSound component on btlSound.
		btlSound.GetComponent<BattleSound> ().Play ( sound_id );
	}
	public void PlaySafeSound( int sound_id )
	{
		btlSound.GetComponent<BattleSound> ().PlaySafe ( sound_id );
	}
	public void StopSound( int sound_id )
	{
		btlSound.GetComponent<BattleSound> ().Stop ( sound_id );
	}

	public void CreateAchivementReward( int index ) {
	}

	// ポップアラート　「ネットエラー」.
	public void OpenPopAlertNetErrorCode(string text)
	{
		// Each popup method stores the shown popup in pop, replacing any earlier reference.
		string[] args = new string[1];
		args [0] = text;
		pop = Strings.ShowPopupAlertMsg(gameObject, MsgId.MsgNetErrorCode, args);
	}

	// ポップアラート　「オプションが開けないです」.
	public void OpenPopAlertCanNotOpenOption()
	{
		pop = Strings.ShowPopupAlertMsg(gameObject, MsgId.MsgCanNotOpenOption);
	}

	// ポップセレクト　「ネットエラー」cmd:004.
	public void OpenPopSelectNetErrorCmd004Tutorial()
	{
		pop = Strings.ShowPopupSelectMsg(gameObject, MsgId.MsgNetErrorCmd004Tutorial);
	}
	public void OpenPopLoginQuitCmd004Tutorial()
	{
		pop = Strings.ShowPopupAlertMsg(gameObject, MsgId.MsgLoginQuitCmd004Tutorial);
	}


	// ポップセレクト　「ネットエラー」cmd:006.
	public void OpenPopSelectNetErrorCmd006Tutorial()
	{
		pop = Strings.ShowPopupSelectMsg(gameObject, MsgId.MsgNetErrorCmd006Tutorial);
	}

	// ポップセレクト　「ネットエラー」cmd:010.
	public void OpenPopSelectNetErrorCmd010Account()
	{
		pop = Strings.ShowPopupSelectMsg(gameObject, MsgId.MsgNetErrorCmd010Account);
	}
	public void OpenPopLoginQuitBtlCtrl()
	{
		pop = Strings.ShowPopupAlertMsg(gameObject, MsgId.MsgLoginQuitBtlCtrl);
	}

	// ポップセレクト　「ネットエラー」cmd:018.
	public void OpenPopSelectNetErrorCmd018Account()
	{
		pop = Strings.ShowPopupSelectMsg(gameObject, MsgId.MsgNetErrorCmd018Account);
	}
	// ポップセレクト　「ネットエラー」cmd:028.
	public void OpenPopSelectNetErrorCmd028Account()
	{
		pop = Strings.ShowPopupSelectMsg(gameObject, MsgId.MsgNetErrorCmd028Account);
	}
	public void OpenPopSelectNetErrorCmd028BattleMsg()
	{
		pop = Strings.ShowPopupSelectMsg (gameObject, MsgId.MsgNetErrorCmd028BtlMsg);
	}

	// ポーション使用のポップ.
	// ポーションをどれだけ持っているかのメッセージ設定.
	public void OpenPopSelectBuyPotion()
	{
		// The shared StringBuilder is cleared before and after use, so old text does not reach
		// this message or the next user of sb. The message gets the potion cost and the user's
		// gold joined by a bar, with the gold comma-formatted.
		sb.Remove (0, sb.Length);
		sb.AppendFormat("{0}|{1}", CodeDefine.POTION_BUY_COST, Utility.ReturnCommaNum(UserData.Instance.getUserGold(), false));
		pop = Strings.ShowPopupSelectMsg(gameObject, MsgId.MsgBuyPotion, sb);
		sb.Remove (0, sb.Length);
	}

	// ゴールドが足りずポーションが購入できないポップ.
	public void OpenPopSelectNoGold()
	{
		// Shows a select popup with no arguments, stored in pop like the others.
		pop = Strings.ShowPopupSelectMsg(gameObject, MsgId.MsgNoGold);
	}
}
