// The battle's flow around the fighting: potion, battle star shop, options and giving up,
// death and continue, the victory sequence, results and rewards, quest items, the battle tutorial,
// network-error pop-ups, a raid's result in the defender's log, and the dungeon menu's rules.
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Tests set up a player, a battle or a town menu, build only the UI art each screen looks up, then
/// drive the game through SendMessage calls, finger events and engine steps, and check UserData,
/// BattleControl and scene objects. Many of these values are static, so the serial test run set in
/// AssemblyInfo is what keeps one test's battle, scene hook or user code from reaching another.
/// </summary>
public class BattleFlowTests
{
	/// <summary>
	/// Public and non-public instance members together, so GetField finds BattleMenuManager's
	/// fields (btnMenuClose, btnMenuBack, panelBattleAttack) whatever their access, and the menus
	/// can be wired by hand.
	/// </summary>
	static readonly BindingFlags Own = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance;

	/// <summary>
	/// Builds the skill button panel with the art its manager expects, and adds SkillButtonsManager
	/// last, once every child it reaches already exists.
	/// </summary>
	static SkillButtonsManager SkillButtons()
	{
		GameObject panel = new GameObject("Panel Skill Buttons");
		// The three skill buttons and the potion button share one layout: a ProgIcon slider with a
		// Foreground and a Background sprite.
		foreach (string btn in new[] { "BtnProgSkill1A1", "BtnProgSkill2A2", "BtnProgSkill3A3", "BtnProgPotion" })
		{
			TestGame.Art(panel, btn + "/ProgIcon", typeof(UISlider));
			TestGame.Art(panel, btn + "/ProgIcon/Foreground", typeof(UISprite));
			TestGame.Art(panel, btn + "/ProgIcon/Background", typeof(UISprite));
		}
		// Only the potion button has a count sprite.
		TestGame.Art(panel, "BtnProgPotion/SprPotionNum", typeof(UISprite));
		return panel.AddComponent<SkillButtonsManager>();
	}

	// "Path/To/Child:Type,Type" entries under root through TestGame.Art (":Type" for root itself)
	static void Art(GameObject root, params string[] entries)
	{
		foreach (string entry in entries)
		{
			// part[0] is the path and part[1], if present, a comma list of types. An entry with no
			// colon, such as "PanelResult2/PanelUserSlot/SprGuide", makes a bare object with no
			// components.
			string[] part = entry.Split(':');
			// Each type name is tried as a type of the Game assembly, then bare in the assembly
			// holding UISprite, then with a "UnityEngine." prefix there. The last lookup throws
			// when it fails, so a misspelt name stops the test instead of silently adding nothing.
			System.Type[] types = part.Length < 2 ? new System.Type[0] : System.Array.ConvertAll(part[1].Split(','),
				t => System.Type.GetType(t + ", Game") ?? typeof(UISprite).Assembly.GetType(t) ?? typeof(UISprite).Assembly.GetType("UnityEngine." + t, true));
			// An empty path (":Type") puts the components on root itself. Entries run in order, so
			// listing the manager last, as in ":BattleStarShopManager", means its children are
			// built before it is added.
			if (part[0] == "") foreach (System.Type t in types) root.AddComponent(t);
			else TestGame.Art(root, part[0], types);
		}
	}

	// the results panel's art, as BtlAccountManager looks it up
	static void AccountArt()
	{
		// The prefab is kept between calls: the check below relies on finding what an earlier call
		// added to it.
		GameObject panel = Utility.GetBattleUIsPrefab("UIs/NGUI UIs/Prefabs/Panel Account");
		// A second call in the same test sees the manager already present and returns, so no art
		// is added twice.
		if (panel.GetComponent<BtlAccountManager>() != null) return;
		// Art outside the repeated groups: the base and result sprites, the blend and medal
		// backgrounds, the user slot guide, the user exp bar, the item effect and the item info
		// label.
		Art(panel, "PanelBase/SprBase:UISprite", "PanelBase/SprResult:UISprite", "PanelResult3/SprResultBlend:UISlicedSprite",
			"PanelLeftMedal/SlicedWhite:UISlicedSprite", "PanelResult2/PanelUserSlot/SprGuide", "PanelResult2/ProgUserExp:UISlider",
			"PanelResult3/SprItemEft:UISprite", "PanelItemInfo/lblItemInfo:UISysFontLabel");
		// The five medal sprites on the left panel.
		foreach (string spr in new[] { "SprWinLose", "SprRankGrade", "SprRank", "SprRankGradeEft", "SprRankEft" }) Art(panel, "PanelLeftMedal/" + spr + ":UISprite");
		// The battle's kill, combo, hit and time counters.
		foreach (string lbl in new[] { "LblKillNum", "LblComboNum", "LblHitNum", "LblTimeNum" }) Art(panel, "PanelResult1/" + lbl + ":UILabel");
		// The exp and gold labels for the heroes and the user.
		foreach (string lbl in new[] { "LblGetExpNum", "LblGetUserExpNum", "LblUserExpNum", "LblUserGetGoldNum", "LblUserGoldNum" }) Art(panel, "PanelResult2/" + lbl + ":UILabel");
		// Three hero slots, each with a face, two level digits, a name, an animated marker, hp and
		// exp bars, and an empty-slot label.
		for (int i = 0; i < 3; i++)
			foreach (string c in new[] { "SprFace:UISprite", "SprLvNum10:UISprite", "SprLvNum1:UISprite", "LblName:UISysFontLabel",
				"SprMarkerAni:UISprite,UISpriteAnimation", "ProgHp:UISlider", "ProgExp:UISlider", "LblEmpty" })
				Art(panel, "PanelResult2/PanelHeroSlot" + i + "/" + c);
		// Four reward slots; SprItem carries a UIButtonMessage, matching the ItemButton0Clicked
		// that TapThroughResults sends to pick the first box.
		for (int i = 0; i < 4; i++)
			foreach (string c in new[] { "SprArrow:UISprite", "SprFocus:UISprite", "SprCloud:UISprite,UISpriteAnimation", "SprItem:UISprite,UISpriteAnimation,UIButtonMessage" })
				Art(panel, "PanelResult3/PanelItemSlot" + i + "/" + c);
		// Added after all of the panel's art exists.
		panel.AddComponent<BtlAccountManager>();
		// The battle face prefab gets a thumbnail component.
		Utility.GetBattleUIsPrefab("UIs/NGUI UIs/Prefabs/BattleFace").AddComponent<MyThumbnail>();
		// The town's item icon art and the gold icon label.
		Art((GameObject)Utility.GetTownPrefab("Item/ItemIcon"), "SpriteIcon:UISprite", "SprInitial:UISprite", "SprOutline:UISprite", "LblItemLv:UISysFontLabel");
		Art(Utility.GetBattleUIsPrefab("UIs/NGUI UIs/Prefabs/GoldIcon"), "Label:UILabel");
		new GameObject("Anchor TR");
		new GameObject("Panel Tag");
	}

	// chapter 1, stage 1 of the dungeons, with the tables the dungeon menu loads on entering
	static void DungeonStage1()
	{
		// Static state that outlives this call, so callers run this before TestGame.Battle creates
		// the battle.
		BattleControl.isDundeon = true;
		BattleControl.chapter = 1;
		BattleControl.stage = 1;
		// The chapter 1 account and drop tables; the raid test loads these same two tables without
		// marking a dungeon.
		Xmls.Instance.LoadXmlDungeonAccount(1);
		Xmls.Instance.LoadXmlDungeonItemDrop(1);
	}

	// the battle's system and star shop buttons, on their panel
	static SystemButtonManager SystemButtons()
	{
		GameObject panel = new GameObject("Panel System Buttons");
		// Each button gets a collider and a UIButtonMessage, plus a Background sprite as a child.
		Art(panel, "Button System:BoxCollider,UIButtonMessage", "Button System/Background:UISprite",
			"Button StarShop:BoxCollider,UIButtonMessage", "Button StarShop/Background:UISprite");
		return panel.AddComponent<SystemButtonManager>();
	}

	// taps through the results pages (and picks the first reward box) until done
	static bool TapThroughResults(System.Func<bool> done)
	{
		// Looked up once, before the loop. If the panel is not there, or is gone later, the if
		// below is false and each round only checks done.
		GameObject account = GameObject.Find("Panel Account(Clone)");
		// Gives up after 900 rounds; callers assert on the result.
		return TestGame.RunUntil(() =>
		{
			// Both events go every round whatever page is showing, so the helper needs no
			// knowledge of which page is up.
			if (account) { FingerGestures.RaiseFingerDown(0, Vector2.zero); account.SendMessage("ItemButton0Clicked"); }
			return done();
		}, 900);
	}

	[Fact]
	public void APotionHealsThirtyPercentAndWhenNoneIsLeftOneIsBoughtForGold()
	{
		// The potion is used twice: once from stock, then once bought for gold.
		UserData ud = TestGame.NewPlayer();
		ud.tutorialCompleted = true;
		// Gold 1500; the check of 500 at the end means the bought potion cost 1000.
		ud.UserGoldChange(1500);
		TestGame.TownPopups();
		CharacterData hero = CharacterData.CreateHero(0, 0);
		hero.hpMax = 250; hero.hp = 100;
		BattleControl btl = TestGame.Battle(hero);
		// One potion in stock, so the first tap drinks it without buying.
		btl.potionEA = 1;
		SkillButtonsManager skills = SkillButtons();
		EngineHost.Step();
		GameObject potion = GameObject.Find("BtnProgPotion");

		skills.SendMessage("SkillButtonsClicked", potion);
		Assert.Equal(175f, hero.hp);                            // 100 + 30% of 250
		Assert.Equal(175f, btl.GetPlayHero().GetComponent<CharData>().hp);   // the hero on the field is healed too
		Assert.Equal(0, btl.potionEA);
		Assert.Equal(1, btl.potionUse);
		skills.SendMessage("SkillButtonsClicked", potion);      // cooling down: nothing
		Assert.Equal(175f, hero.hp);

		// The cooldown is cleared by hand; otherwise this tap would be swallowed like the one
		// before. With potionEA now 0 it opens the purchase pop-up.
		btl.potionCool = 0f;
		skills.SendMessage("SkillButtonsClicked", potion);      // none left: buy one?
		TestGame.TapPopup("BtnOk");
		// 175 + 30% of 250 (75) gives exactly 250, hpMax.
		Assert.Equal(250f, hero.hp);                            // healed up to hpMax
		Assert.Equal(500, ud.getUserGold());
		// The range leaves room for the cooldown of 10 to have ticked down slightly since it was
		// set.
		Assert.InRange(btl.potionCool, 9.9f, 10f);                // bought and drunk at once: the cooldown starts
	}

	[Fact]
	public void AfterDeathContinuingForStarsRevivesTheParty()
	{
		UserData ud = TestGame.NewPlayer();
		TestGame.SignUp();
		ud.tutorialCompleted = true;
		// 100 stars; the continue's cost is taken from these.
		ud.UserStarChange(100);
		TestGame.TownPopups();
		// The continue panel needs only its button, which carries the UIButtonMessage.
		TestGame.Art(Utility.GetBattleUIsPrefab("UIs/NGUI UIs/Prefabs/Panel Continue"), "Button Continue", typeof(UIButtonMessage));
		Utility.GetBattleUIsPrefab("UIs/NGUI UIs/Prefabs/Panel Continue").AddComponent<ContinueButtonManager>();
		new GameObject("Anchor C");
		// Two heroes, so the revive can be checked on both.
		CharacterData hero = CharacterData.CreateHero(0, 0), second = CharacterData.CreateHero(1, 0);
		BattleControl btl = TestGame.Battle(hero, second);
		// The second hero is already down before the continue screen opens.
		second.hp = 0f;
		btl.CreateContinueUI();                                 // the playing hero fell: the party is down
		Assert.Equal(CodeDefine.GAME_CONTINUE, btl.GetGameMode());
		// CreateContinueUI leaves the playing hero at 0 hp as well, so both heroes start at 0.
		Assert.Equal(0f, hero.hp);
		EngineHost.Step();

		GameObject panel = GameObject.Find("Panel Continue(Clone)");
		panel.SendMessage("ContinueButtonClicked", GameObject.Find("Button Continue"));
		// The price depends on the hero's level, read here so it can be subtracted from the 100
		// stars below.
		int cost = ud.GetCostBattleContinue(hero.level);
		TestGame.TapPopup("BtnOk");                             // CMD028, CMD006, then GameContinue
		// Waits up to 300 rounds for the mode to return to GAME_BATTLE after the requests.
		Assert.True(TestGame.RunUntil(() => btl.GetGameMode() == CodeDefine.GAME_BATTLE, 300));
		Assert.Equal(100 - cost, ud.getUserStar());
		Assert.Equal(hero.hpMax, hero.hp);
		// The fallen second hero is revived too, not only the one playing.
		Assert.Equal(second.hpMax, second.hp);
		Assert.Null(GameObject.Find("Panel Continue(Clone)"));
	}

	[Fact]
	public void WinningADungeonStageOpensTheNextAndTheResultsGoBackToTown()
	{
		UserData ud = TestGame.NewPlayer();
		TestGame.SignUp();
		ud.tutorialCompleted = true;
		DungeonStage1();
		CharacterData hero = CharacterData.CreateHero(0, 0);
		// Exp before the fight. A level-up can leave exp lower, so the last check accepts a higher
		// level instead.
		float exp = hero.exp;
		BattleControl btl = TestGame.Battle(hero);
		AccountArt();
		string scene = null;
		// Captures the scene name rather than loading a scene; scene stays null until the results
		// ask to leave, which is what the tap loop waits for.
		EngineHost.BuildScene = name => scene = name;

		btl.CreateAccountUI(true);                              // the victory screen's tap
		Assert.True(TapThroughResults(() => scene != null));
		Assert.Equal("AOH_MapSwap", scene);                     // CMD028, CMD010, then the way back to town
		// Stage 1 of chapter 1 counts as cleared and the first entry of the difficult list opens.
		Assert.Equal(1, ud.clearDungeonChapter1);
		Assert.Equal(1, ud.openDifficultDungeonChapter1[0]);
		Assert.True(ud.GetDungionResetTime(0, 0) > ud.NowTime());   // the stage cools down
		Assert.True(hero.exp > exp || hero.level > 1);
	}

	[Fact]
	public void TheBossFallsThenTheClearBoxTheClearBarAndATapOpenTheWinResults()
	{
		TestGame.NewPlayer();
		DungeonStage1();
		BattleControl btl = TestGame.Battle(CharacterData.CreateHero(0, 0));
		AccountArt();
		new GameObject("Anchor C");
		SystemButtons();
		// The dead-character prefab, with front and back animated sprites that each carry a
		// collider.
		Art(Utility.GetBattleHerosPrefab("Heros/Prefabs/DeadCharacter"), "Foreword:tk2dAnimatedSprite,BoxCollider", "Backword:tk2dAnimatedSprite,BoxCollider");
		Art(Utility.GetBattleMapsPrefab("Maps/Etc/Prefabs/EftClearBox"), ":tk2dSprite,ClearBox");
		// The gold-add item's prefab, whose name comes from the instant item table.
		Art(Utility.GetBattleMapsPrefab("Maps/Etc/Prefabs/" + Xmls.Instance.instantItem[CodeDefine.ETC_GOLDADD01].prefab),
			":tk2dAnimatedSprite,EtcAniController,EtcData,BoxCollider", "Shadow:tk2dSprite");
		GameObject bar = Utility.GetBattleUIsPrefab("UIs/NGUI UIs/Prefabs/EndGameBar");
		// The end bar's background and fill, plus the slider and EndGameBar on its root.
		Art(bar, "Background:UISprite", "Foreground:UIFilledSprite", ":UISlider,EndGameBar");
		// The slider's foreground is set by hand to the Foreground child built just above.
		bar.GetComponent<UISlider>().foreground = bar.transform.Find("Foreground");
		Art(Utility.GetBattleMapsPrefab("Maps/Etc/Prefabs/EftGameClear"), ":tk2dSprite,EndGameEft");
		GameObject boss = new GameObject("Boss");
		// Only the type matters here: marking the object as the boss is what makes its death start
		// the finish.
		boss.AddComponent<CharData>().charType = CodeDefine.CHARTYPE_BOSS;

		btl.CreateDeadBoss(boss, null);                         // the finishing blow
		Assert.Equal(CodeDefine.GAME_FINISHATTACK, btl.GetGameMode());
		// The whole sequence runs within 900 rounds; by the time the clear effect appears, the end
		// bar is gone and the mode is GAME_ACCOUNT.
		Assert.True(TestGame.RunUntil(() => GameObject.Find("EftGameClear(Clone)") != null, 900));
		Assert.Null(GameObject.Find("EndGameBar(Clone)"));
		Assert.Equal(CodeDefine.GAME_ACCOUNT, btl.GetGameMode());
		// One step first, then a down and an up, which count as a single tap on the victory
		// screen.
		EngineHost.Step();
		FingerGestures.RaiseFingerDown(0, Vector2.zero);
		FingerGestures.RaiseFingerUp(0, Vector2.zero);
		Assert.NotNull(GameObject.Find("Panel Account(Clone)"));
		// Once the results panel opens, the battle mode is GAME_END.
		Assert.Equal(CodeDefine.GAME_END, btl.GetGameMode());
	}

	[Fact]
	public void AStageFiveBattleIsWonOnceItsMidBossAndTheOthersAreDead()
	{
		// Chapter 1, stage 5, loaded as a full battle scene.
		BattleControl btl = TestGame.BattleScene("Chapter1", 5);
		// Waits for the opening pause to end; the outcome is not checked.
		TestGame.RunUntil(() => !btl.IsPause(), 200);
		new GameObject("Anchor C");
		SystemButtons();
		btl.patternTrap = new[] { -1, -1, -1 };                  // no rock pattern between the areas
		// Runs for areas 1 and 2: each pass kills the area's enemies and waits for the next area
		// to start, so two passes leave the generator at position 3.
		for (int area = 1; area < 3; area++)
		{
			btl.RemoveAllEnemy();
			EngineHost.RunFrames(31);                            // the areas are checked once a second
		}
		Assert.Equal(3, btl.GetCurGenPosition());
		// Only one object is named Monster here, the mid boss of area 3.
		CharData boss = GameObject.Find("Monster").GetComponent<CharData>();    // area 3: the mid boss alone, as a monster
		Assert.Equal(CodeDefine.MONSTER_MBOSS00, boss.charID);
		Assert.Equal(CodeDefine.CHARTYPE_MONSTER, boss.charType);

		// Clearing area 3, the last, ends the battle and brings up the end bar.
		btl.RemoveAllEnemy();
		EngineHost.RunFrames(31);
		Assert.Equal(CodeDefine.GAME_END, btl.GetGameMode());
		Assert.NotNull(GameObject.Find("EndGameBar(Clone)"));
	}

	[Fact]
	public void TheBattleStarShopSpendsStarsToFillTheLivingHeroesHp()
	{
		UserData ud = TestGame.NewPlayer();
		TestGame.SignUp();
		ud.tutorialCompleted = true;
		// 10 stars, enough for the first shop item; the final check takes its starCost from these.
		ud.UserStarChange(10);
		TestGame.TownPopups();
		CharacterData hero = CharacterData.CreateHero(0, 0), fallen = CharacterData.CreateHero(1, 0);
		// At 1 hp the refill is plain to see; at 0 hp the other hero counts as fallen.
		hero.hp = 1f;
		fallen.hp = 0f;
		BattleControl btl = TestGame.Battle(hero, fallen);
		SystemButtonManager buttons = SystemButtons();
		// The shop's art: close and recharge buttons, name, text and star labels, with the manager
		// added last.
		GameObject shopArt = Utility.GetBattleUIsPrefab("UIs/NGUI UIs/Prefabs/BattleStarShop/BattleStarShop");
		Art(shopArt, "BasePanel/BtnClose:UIButtonMessage", "BasePanel/BtnRecharge:UIButtonMessage", "BasePanel/InfoPanel/LblName:UISysFontLabel",
			"BasePanel/InfoPanel/LblText:UISysFontLabel", "BasePanel/InfoPanel/LblStar:UILabel", ":BattleStarShopManager");
		Art(Utility.GetBattleUIsPrefab("UIs/NGUI UIs/Prefabs/BattleStarShop/BattleStarShopList"), "UIGrid");
		Art(Utility.GetBattleUIsPrefab("UIs/NGUI UIs/Prefabs/BattleStarShop/BattleStarShopListItem"), ":UIButtonMessage", "ProgIcon:UISlider",
			"ProgIcon/Foreground:UISprite", "ProgIcon/Background:UISprite", "LblStar:UILabel", "Focus:UISprite");
		EngineHost.Step();

		buttons.SendMessage("StarShopButtonClicked", GameObject.Find("Button StarShop"));
		EngineHost.Step();
		// The shop's first card is found by the name "0"; the checks below read entry 0 of
		// btlStarShopItem for its cost and cooldown.
		GameObject shop = GameObject.Find("BattleStarShop"), fullHp = GameObject.Find("0");
		// Opening the shop pauses the battle.
		Assert.True(btl.IsPause());
		shop.SendMessage("ScrollCardClicked", fullHp);          // pick the card, then use it
		shop.SendMessage("ScrollCardClicked", fullHp);
		TestGame.TapPopup("BtnOk");                             // CMD028, CMD006, then the item
		// Waits up to 300 rounds for the shop to close once the item has been used.
		Assert.True(TestGame.RunUntil(() => GameObject.Find("BattleStarShop") == null, 300));
		Assert.Equal(hero.hpMax, hero.hp);
		Assert.Equal(0f, fallen.hp);                            // a fallen hero stays down
		// Stars end at 10 minus the item's starCost.
		Assert.Equal(10 - Xmls.Instance.btlStarShopItem[0].starCost, ud.getUserStar());
		// usedTime equal to coolTime shows the item's cooldown has just started.
		Assert.Equal(Xmls.Instance.btlStarShopItem[0].coolTime, Xmls.Instance.btlStarShopItem[0].usedTime);
		Assert.False(btl.IsPause());
	}

	[Fact]
	public void GivingUpFromTheOptionsEndsTheBattleLostWithNoDungeonProgress()
	{
		UserData ud = TestGame.NewPlayer();
		TestGame.SignUp();
		ud.tutorialCompleted = true;
		TestGame.TownPopups();
		DungeonStage1();
		BattleControl btl = TestGame.Battle(CharacterData.CreateHero(0, 0));
		SystemButtonManager buttons = SystemButtons();
		AccountArt();
		// The town's option prefab is reused for the battle's options.
		GameObject option = (GameObject)Utility.GetTownPrefab("Option/MainOption");
		Art(option, "BattleOptionPanel/BtnClose:UIButtonMessage", "BattleOptionPanel/BtnGiveup:UIButtonMessage", "BattleOptionPanel/BtnOption:UIButtonMessage",
			"MainOptionPanel/BasePanel/BtnClose:UIButtonMessage", "MainOptionPanel/BasePanel/CboxOption:UIButtonMessage",
			"MainOptionPanel/BasePanel/CboxInfo:UIButtonMessage", "MainOptionPanel/BasePanel/SlicedOptionBtnBg", "MainOptionPanel/BasePanel/SlicedInfoBtnBg",
			"MainOptionPanel/OptionPanel", "MainOptionPanel/InfoPanel/LblInfoText:UISysFontLabel", "MainOptionPanel/BtnTerms:UIButtonMessage",
			"MainOptionPanel/BtnMusic:UIButtonMessage,UIImageButton", "MainOptionPanel/BtnMusic/Background:UISprite",
			"MainOptionPanel/BtnSound:UIButtonMessage,UIImageButton", "MainOptionPanel/BtnSound/Background:UISprite",
			"MainOptionPanel/CboxPush:UIButtonMessage,UICheckbox", ":OptionMenuManager");
		Art(option, "MainOptionPanel/BtnLanguage:UIImageButton");
		// The language button also gets a UIImageButton in the entry above.
		foreach (string btn in new[] { "BtnPush", "BtnLanguage", "BtnLangLeft", "BtnLangRight", "BtnReset", "BtnLogOut" }) Art(option, "MainOptionPanel/" + btn + ":UIButtonMessage");
		EngineHost.Step();
		string scene = null;
		EngineHost.BuildScene = name => scene = name;

		// The system button opens the battle options and pauses the fight.
		buttons.SendMessage("SystemButtonClicked", GameObject.Find("Button System"));
		Assert.True(btl.IsPause());
		GameObject.Find("OptionMenu").SendMessage("BattleOptionCloseClicked");
		Assert.False(btl.IsPause());                            // closed: the battle goes on
		// Opened again to give up this time; the confirm pop-up follows.
		buttons.SendMessage("SystemButtonClicked", GameObject.Find("Button System"));
		GameObject.Find("OptionMenu").SendMessage("GiveUpClicked");
		TestGame.TapPopup("BtnOk");
		// A lost battle goes through the same results pages before returning to town.
		Assert.True(TapThroughResults(() => scene != null));
		Assert.Equal("AOH_MapSwap", scene);
		// Giving up leaves the stage uncleared and the difficult level shut.
		Assert.Equal(0, ud.clearDungeonChapter1);
		Assert.Equal(0, ud.openDifficultDungeonChapter1[0]);
		// A loss sets the flag to show the defeat guide.
		Assert.True(ud.isLoseGuide);
	}

	[Fact]
	public void AResultsSaveTheServerRefusesOpensARetryPopupThatSendsItAgain()
	{
		UserData ud = TestGame.NewPlayer();
		TestGame.SignUp();
		ud.tutorialCompleted = true;
		TestGame.TownPopups();
		DungeonStage1();
		BattleControl btl = TestGame.Battle(CharacterData.CreateHero(0, 0));
		AccountArt();
		// The real user code is kept so it can be restored before the retry.
		string scene = null, code = AppGlobals.USER_CODE;
		EngineHost.BuildScene = name => scene = name;
		int gold = ud.getUserGold();

		btl.CreateAccountUI(true);
		AppGlobals.USER_CODE = "lost";                          // the server no longer knows the session: CMD028 answers 0
		// Taps through until the error pop-up's text appears.
		Assert.True(TapThroughResults(() => TestGame.PopupText() != null));
		Assert.Equal(Xmls.Instance.msgs["MsgNetErrorCmd028Account"], TestGame.PopupText());
		// The failed save has paid nothing.
		Assert.Equal(gold, ud.getUserGold());
		// The gold the results panel wanted to pay, read back from its manager.
		int won = GameObject.Find("Panel Account(Clone)").GetComponent<BtlAccountManager>().totalGold;
		Assert.True(won > 0);
		// The session is valid again before the retry, so the second attempt is accepted.
		AppGlobals.USER_CODE = code;
		TestGame.TapPopup("BtnOk");                             // retry
		Assert.True(TestGame.RunUntil(() => scene != null, 300));
		Assert.Equal("AOH_MapSwap", scene);
		// The retry pays exactly what the results showed.
		Assert.Equal(gold + won, ud.getUserGold());
	}

	[Fact]
	public void ALostAttackReachesTheDefendersLogWhichPaysItsRewardOnce()
	{
		UserData ud = TestGame.NewPlayer();
		// The first sign-up is the defender; its code is kept for logging in again later.
		TestGame.SignUp();
		string defender = AppGlobals.USER_CODE;
		TestGame.SignUp();                                      // the attacker
		// After the second sign-up the same UserData holds the attacker, so this name is the one
		// the defender's log should show.
		string attacker = ud.userName;
		ud.tutorialCompleted = true;
		TestGame.TownPopups();
		CharacterData raider = CharacterData.CreateHero(0, 0), guard = CharacterData.CreateHero(1, 0);
		raider.level = 4;                                       // three levels above the defender's guard
		// The guard fills the first of three defender slots; the second array is left empty.
		BattleControl.SetEnemyHerosBattle(new[] { guard, null, null }, new CharacterData[3]);   // a raid, as the attack menu starts it
		Xmls.Instance.LoadXmlDungeonAccount(1);
		Xmls.Instance.LoadXmlDungeonItemDrop(1);
		// The results are reported to this user's log.
		ud.btlTargetUserCode = defender;
		BattleControl btl = TestGame.Battle(raider);
		AccountArt();
		string scene = null;
		EngineHost.BuildScene = name => scene = name;
		// false: the raid is lost, which the defender's log reports as a successful defence.
		btl.CreateAccountUI(false);
		Assert.True(TapThroughResults(() => scene != null));   // CMD028, CMD018 to the defender, CMD010, back to town
		// Waits until no request is left in flight, so everything the attacker sent has arrived.
		Assert.True(TestGame.RunUntil(() => !NetworkManager.CheckNet(), 300));

		AppGlobals.USER_CODE = defender;                        // the defender opens the defence log: CMD022
		// The defence log's scroll and entry prefabs, with the entry's buttons and labels.
		Art(Utility.GetTownPrefab("Battle/BattleDefenseResultScroll") as GameObject, "Grid");
		Art(Utility.GetTownPrefab("Battle/BattleDefenseResultItem") as GameObject, ":UIButtonMessage", "ButtonOK:UIButtonMessage", "ButtonBattle:UIButtonMessage",
			"LabelMsg:UISysFontLabel", "LabelBosangItem:UISysFontLabel", "LabelExpValue:UISysFontLabel", "LabelGoldValue:UISysFontLabel", "LabelDate:UISysFontLabel", "SprExp", "SprGold");
		// The defence menu sits under a BattleMenu root, like the other battle menus.
		GameObject menu = new GameObject("BattleMenuDefense(Clone)");
		menu.transform.parent = new GameObject("BattleMenu").transform;
		Art(menu, "ResultPanel");
		menu.AddComponent<BattleMenuDefenseManager>();
		int gold = ud.getUserGold();
		// Requests the defence log directly rather than through the menu.
		NetworkManager.CMD022();
		Assert.True(TestGame.RunUntil(() => GameObject.Find("LabelMsg") != null, 300));
		Assert.Single(ud.btlMessages);                          // the results were sent once, however often tapped
		Assert.Equal(attacker + StringText.Init(StringId.Str_NetMsgDefenseSuccess), GameObject.Find("LabelMsg").GetComponent<UISysFontLabel>().Text);
		// The label shows a grouped number, so commas are removed before it is parsed.
		int reward = int.Parse(GameObject.Find("LabelGoldValue").GetComponent<UISysFontLabel>().Text.Replace(",", ""));
		Assert.Equal(5 + 3, reward);                            // 5, plus 3 for the raider's level lead of 3
		// The entry's OK button is found by the function it calls, among the grid's buttons.
		UIButtonMessage ok = System.Array.Find(GameObject.Find("Grid").GetComponentsInChildren<UIButtonMessage>(), b => b.functionName == "DefenseResultOKClicked");
		ok.target.SendMessage(ok.functionName, ok.gameObject);  // the entry's OK button
		Assert.True(TestGame.RunUntil(() => GameObject.Find("LabelMsg") == null, 300));   // CMD028, CMD006, then paid and gone
		// Gold rises by exactly the reward shown, and the paid entry leaves the log.
		Assert.Equal(gold + reward, ud.getUserGold());
		Assert.Empty(ud.btlMessages);
	}

	[Fact]
	public void ADungeonStageOpensToALivingPartyAfterTheStageBeforeAndItsCooldownIsBoughtOffWithStars()
	{
		UserData ud = TestGame.NewPlayer();
		TestGame.SignUp();
		ud.tutorialCompleted = true;
		TestGame.TownPopups();
		new GameObject("MapSound").AddComponent<MapSound>();    // the town's roots the menu reaches
		// Both are disabled so their per-frame code does not run; only their presence is needed.
		new GameObject("Map Manager").AddComponent<MapManager>().enabled = false;
		new GameObject("Map Main UI").AddComponent<MapUIManager>().enabled = false;
		GameObject menu = new GameObject("BattleMenuDungeon(Clone)");
		menu.transform.parent = new GameObject("BattleMenu").transform;
		BattleMenuManager battleMenu = menu.transform.parent.gameObject.AddComponent<BattleMenuManager>();
		battleMenu.enabled = false;                             // only its town UI reference is used
		// Set by hand because the disabled menu never fills it in.
		battleMenu.mapUIMgr = GameObject.Find("Map Main UI").GetComponent<MapUIManager>();
		// Path prefixes for the stage info pop-up and the new-dungeon pop-up.
		string info = "TopPanel/PopupInfoRoot/InfoPanel/", fresh = "TopPanel/PopupNewDungionRoot/NewDungionPanel/";
		Art(menu, "TopPanel/SprTitle", "TopPanel/SprEventIcon", "TopPanel/LblEventText:UISysFontLabel", "TopPanel/BtnLeft:UIButtonMessage",
			"TopPanel/BtnRight:UIButtonMessage", "TopPanel/SprBtnRightNew:UIButtonMessage", info + "BtnEnter:UIButtonMessage", info + "BtnArrowLeft:UIButtonMessage",
			info + "BtnArrowRight:UIButtonMessage", info + "LbLimiter", info + "LblDungeonName", info + "CoolTimePanel/BtnReset:UIButtonMessage",
			info + "CoolTimePanel/LblCoolTime:UISysFontLabel", info + "CoolTimePanel/LblStar:UILabel", info + "BtnClose:UIButtonMessage",
			fresh + "SprBaseCut", fresh + "SprTitle", fresh + "BtnOK:UIButtonMessage", "MapPanel/SprMap");
		// Four chapters of ten spots, each spot a checkbox button.
		for (int c = 1; c <= 4; c++)
			for (int i = 0; i < 10; i++) Art(menu, "PathPanel/Chapter" + c + "Root/LineRoot", "PathPanel/Chapter" + c + "Root/SpotRoot/Spot" + i + ":UIButtonMessage,UICheckbox");
		BattleMenuDungeonManager dungeon = menu.AddComponent<BattleMenuDungeonManager>();
		dungeon.enabled = false;                                // the map view is not looked at here
		dungeon.selectedChapter = BattleMenuDungeonManager.DungeonChapter.Chapter1;
		// Stage 2; the cooldown lines below use index 1 for it.
		dungeon.selectedStage = 2;
		// A select pop-up is cancelled and a plain one confirmed, so each call leaves no pop-up
		// open for the next.
		System.Func<string> enter = () =>                       // the enter button: the pop-up's text, then closed
		{
			menu.SendMessage("DungeonInfoEnterClicked");
			string text = TestGame.PopupText();
			TestGame.TapPopup(GameObject.Find("PopupSelect(Clone)") != null ? "BtnCancel" : "BtnOk");
			return text;
		};

		// The player has no hero in the attack party yet.
		Assert.Equal(Xmls.Instance.msgs["MsgBattleAttackCannotReadyByNoHero"], enter());
		CharacterData hero = CharacterData.CreateHero(0, 0);
		hero.usedType = CodeDefine.BTLPOS_ATTACK;
		// The hero is placed in the attack party but is down.
		hero.hp = 0f;
		ud.UserAddMyHero(hero);
		Assert.Equal(Xmls.Instance.msgs["MsgBattleExistDeadUnit"], enter());
		hero.hp = hero.hpMax;
		// The living party is in and the stage before is checked next.
		Assert.Equal(Xmls.Instance.msgs["MsgDungeonEnterNotOpen"], enter());   // stage 1 not cleared yet
		ud.clearDungeonChapter1 = 1;
		// With chapter 1's first stage cleared, stage 2 can be entered.
		Assert.Equal(Xmls.Instance.msgs["MsgDungeonEnter"], enter());

		ud.resetTimeDungeonChapter1[1] = ud.NowTime().AddSeconds(650);       // two started 10-minute blocks: 10 stars
		ud.UserStarChange(12);
		menu.SendMessage("DungeonCoolTimeResetClicked");
		TestGame.TapPopup("BtnOk");
		// 12 stars minus the 10 charged leaves 2.
		Assert.Equal(2, ud.getUserStar());
		Assert.True(dungeon.GetRestCoolTime(0, 1) <= 0f);
		Assert.True(TestGame.RunUntil(() => !NetworkManager.CheckNet(), 300));   // CMD006, then the CMD028 log
		// The log entry holds the action id, the stars before (12), the change (-10) and the stars
		// after (2).
		Assert.Equal(NetworkManager.ACT_ID_DUNGIONCOOL_COST + "|12|-10|2", TestGame.LastCostLog());
	}

	[Fact]
	public void TheBattleTutorialHoldsTheFightUntilItsPagesAndItsRewardAreDone()
	{
		UserData ud = TestGame.NewPlayer();
		ud.tutorialIndex = 9;                                   // the battle's own tutorial step
		// The reward window's art, for the reward that closes the tutorial.
		TestGame.RewardArt();
		// Two panel types, each with its own OK button and label, and the manager on the root.
		Art((GameObject)Utility.GetTownPrefab("Mission/Tutorial"), "CommonPanel:BoxCollider", "CommonPanel/SprCursor:TweenPosition",
			"Type1Panel:BoxCollider", "Type1Panel/SprCharacter", "Type1Panel/SSprTextBack", "Type1Panel/SprTextBackTail", "Type1Panel/BtnOk:UIButtonMessage",
			"Type1Panel/LblText:UISysFontLabel", "Type2Panel:BoxCollider", "Type2Panel/SSprTextBack", "Type2Panel/BtnOk:UIButtonMessage",
			"Type2Panel/LblText:UISysFontLabel", ":TutorialManager");
		BattleControl btl = TestGame.Battle(CharacterData.CreateHero(0, 0));
		// One tap is made for each of tutorial 9's script pages.
		int pages = Xmls.Instance.GetTutorial(9).scripts.Length;

		btl.TutorialStart(ud.tutorialIndex);                    // as its Update does on GAME_BATTLE_TUTORIAL
		// The running mode that keeps the battle frozen while the pages show.
		btl.SetGameMode(CodeDefine.GAME_BATTLE_TUTORIAL_RUNNING);
		Assert.True(btl.IsFreezePause());
		for (int i = 0; i < pages; i++)
		{
			// Which panel shows depends on the page, so the only active OK button is the one
			// tapped.
			UIButtonMessage ok = System.Array.Find(GameObject.Find("Tutorial(Clone)").GetComponentsInChildren<UIButtonMessage>(), b => b.gameObject.activeInHierarchy);
			ok.target.SendMessage(ok.functionName);
		}
		// One step for the finished tutorial's window to be removed.
		EngineHost.Step();
		Assert.Null(GameObject.Find("Tutorial(Clone)"));
		// The step moves on to 10, but the tutorial as a whole is not finished.
		Assert.Equal(10, ud.tutorialIndex);
		Assert.False(ud.tutorialCompleted);
		// The fight waits for this reward window; closing it starts the battle.
		GameObject.Find("MainReward").SendMessage("OKButtonClicked");   // its reward window, closed
		Assert.Equal(CodeDefine.GAME_START, btl.GetGameMode());     // the fight starts
		Assert.False(btl.IsFreezePause());
	}

	[Fact]
	public void AfterTheTownQuestsTheFirstBattleQuestDropsItsItemsFromGoblinsAndLogsThemByName()
	{
		// The town with quest icons and reward art, loaded from a save made for this test.
		TestGame.LoadTown(false, () => { TestGame.QuestIconArt(); TestGame.RewardArt(); TestGame.Save(TestGame.Saved("commander", 8, 8)); });
		QuestData last = QuestData.CreateQuest(6);               // the last town quest, its last step paid
		last.subQuestNo = 1;
		last.completed = true;
		UserData.Instance.myQuest.Add(last);
		// OKButtonClicked goes to the reward window and every other reply to the quest menu; each
		// tap is followed by one step.
		System.Action<string> tap = reply => { GameObject.Find(reply == "OKButtonClicked" ? "MainReward" : "QuestMenu").SendMessage(reply, null); EngineHost.Step(); };
		EngineHost.RunFrames(40);                               // the observer's one-second pace: the next quest is given
		QuestData quest = Assert.Single(UserData.Instance.myQuest);
		// Quest 101 follows the town quests.
		Assert.Equal(101, quest.questNo);
		// Accepting the quest, then closing its info.
		tap("QuestGiveOkClicked");
		tap("QuestInfoCloseClicked");
		// Ten monster kills, reported to the observer as quest actions.
		for (int kill = 0; kill < 10; kill++) QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Monster_Kill);   // its first step
		EngineHost.RunFrames(40);
		// At most three OKs, stopping as soon as the reward window is gone.
		for (int ok = 0; ok < 3 && GameObject.Find("MainReward") != null; ok++) tap("OKButtonClicked");   // the step's reward, a level up
		EngineHost.RunFrames(40);
		Assert.Equal(1, quest.subQuestNo);                       // the step that wants tough leathers

		// The quest is carried over to the battle's player data.
		BattleControl btl = TestGame.BattleScene("Chapter1", 1, 1, ud => ud.myQuest.Add(quest));   // the same player, in battle
		for (int kill = 0; kill < 40; kill++) btl.SetCollectionItem(CodeDefine.MONSTER_GOBLIN1_MACE);   // 60% a kill
		// The goal count of quest 101's step 1.
		int goal = Xmls.Instance.subQuests[Xmls.Instance.GetSubQuestIndex(101, 1)].goals[0].goalNum;
		// After 40 kills the count stands exactly at the goal.
		Assert.Equal(goal, quest.goalAchivement[0]);
		Transform log = GameObject.Find("Log Gen Point").transform;
		// The newest log line starts with the item's name and a space.
		Assert.StartsWith(StringText.Init(StringId.Str_Goblin_ToughLether) + " ", log.GetChild(0).GetComponentInChildren<UISysFontLabel>().Text);
		// The static flag is cleared so later tests do not start with a built command center.
		MapManager.commandCenterBuilt = false;
	}

	[Fact]
	public void AQuickMatchFindsARaidableTownLoadsItsDefendersAndStartsTheRaid()
	{
		UserData ud = TestGame.NewPlayer();
		TestGame.SignUp();                                      // the opponent, with a town and a hero on guard
		string opponent = AppGlobals.USER_CODE;
		CharacterData guard = CharacterData.CreateHero(1, 0);
		guard.usedType = CodeDefine.BTLPOS_ATTACK;
		ud.UserAddMyHero(guard);
		// Uploads the opponent's user, town and hero data, so the server has a town with a guard
		// to pick.
		NetworkManager.CMD004(AppGlobals.USER_FACE_URL, 1, 0, 0, 0, 0, 0, 0, ".", SaveManager.GetSaveNetUserData(), SaveManager.GetSaveNetTownData(),
			SaveManager.GetSaveNetCharItemData(), string.Empty);
		// Waits until the upload has finished.
		Assert.True(TestGame.RunUntil(() => !NetworkManager.CheckNet(), 300));
		TestGame.SignUp();                                      // the raider, whose party is the same hero
		ud.tutorialCompleted = true;
		TestGame.TownPopups();
		BuildingManager.Instance.bds = new System.Collections.Generic.List<Transform>();   // the town's, as MapManager.Awake sets them
		BuildingManager.Instance.decos = new System.Collections.Generic.List<Transform>();
		GameObject root = new GameObject("BattleMenu");
		BattleMenuManager battleMenu = root.AddComponent<BattleMenuManager>();
		battleMenu.enabled = false;                             // only its back and close buttons are used
		// The menu's private close and back buttons, filled with bare objects by reflection.
		foreach (string btn in new[] { "btnMenuClose", "btnMenuBack" }) typeof(BattleMenuManager).GetField(btn, Own).SetValue(battleMenu, new GameObject(btn));
		Art(root, "AnchorRight");
		GameObject menu = new GameObject("BattleMenuAttack(Clone)");
		menu.transform.parent = root.transform;
		string left = "LeftRoot/HeroInfoPanel/", right = "RightRoot/FourthPanel/";
		Art(menu, "SpriteFireBg", "AttackTopPanel/SprEventIcon", "AttackTopPanel/LblEventText:UISysFontLabel", "AttackTopPanel/SpriteVS",
			"AttackTopPanel/ButtonBattleStart:UIButtonMessage", "LeftRoot/HeroPanel", left + "InfoLabelPanel", "RightRoot/FirstPanel/ButtonQuickMatch:UIButtonMessage",
			"RightRoot/FirstPanel/ButtonFriendSelect:UIButtonMessage", right + "ButtonObserve:UIButtonMessage", right + "EnemyInfoPanel/SprProfileBase",
			right + "EnemyInfoPanel/UnitInfoPanel1st", right + "EnemyInfoPanel/UnitInfoPanel2nd", right + "EnemyInfoPanel/UnitInfoPanel3rd");
		// Each pass builds one left unit panel, one enemy sprite and one of the three enemy info
		// labels.
		for (int i = 0; i < 3; i++)
			Art(menu, left + "UnitInfoPanel" + new[] { "1st", "2nd", "3rd" }[i] + "/SprLevelUp", left + "UnitInfoPanel" + new[] { "1st", "2nd", "3rd" }[i] + "/btnBox" + i + ":UIButtonMessage",
				right + "EnemyPanel/SprEnemy" + (i + 1) + ":UISprite,UISpriteAnimation", right + "EnemyInfoPanel/InfoLabelPanel/" + new[] { "LblLevelName", "LblWin", "LblJumsu" }[i] + ":UISysFontLabel");
		// The friend list prefab, which the attack menu may open.
		Art(Utility.GetTownPrefab("Battle/BattleAttackFriend") as GameObject, "SecondPanel:UIButtonMessage", "ThirdPanel", "BtnClose:UIButtonMessage");
		Art(Utility.GetTownPrefab("Map/ThumbnailFace") as GameObject, ":MyThumbnail");
		menu.AddComponent<BattleMenuAttackManager>().enabled = false;   // the left panel's view is not looked at here
		string scene = null;
		EngineHost.BuildScene = name => scene = name;
		// The battle count before the raid, to check the raid adds one.
		int battles = AppGlobals.USER_BATTLE;

		menu.SendMessage("AttackQuickMatchClicked");            // CMD038, then CMD009 for the picked town's defenders
		// The start button's appearance shows the defenders have been loaded.
		Assert.True(TestGame.RunUntil(() => GameObject.Find("ButtonBattleStart") != null, 300));
		// The picked towns include the opponent's.
		Assert.Contains(ud.btlRandomUsers, u => u.userCode == opponent);
		Assert.Equal(ud.btlTargetUserCode, ud.selectedUser.userCode);
		// The selected town has a hero on guard.
		Assert.NotNull(ud.selectedUser.usedDefenseHeroes[0]);
		menu.SendMessage("AttackBattleStartClicked");
		TestGame.TapPopup("BtnOk");                             // CMD008 and the CMD025 push, then the raid loads
		Assert.True(TestGame.RunUntil(() => scene != null, 300));
		// The loader is told to load a raid on another player's town, not a dungeon.
		Assert.Equal(MapSwapLoader.LoadingViewMode.UserAttack, MapSwapLoader.loadingViewMode);
		Assert.False(BattleControl.isDundeon);
		Assert.Equal(battles + 1, AppGlobals.USER_BATTLE);
	}

	[Fact]
	public void AHeroPickedForAnAttackSlotTakesItAndTheHeroHoldingItLeavesTheParty()
	{
		UserData ud = TestGame.NewPlayer();
		CharacterData holder = CharacterData.CreateHero(0, 0), picked = CharacterData.CreateHero(1, 0);
		holder.usedType = CodeDefine.BTLPOS_ATTACK;             // in slot 0
		ud.UserAddMyHero(holder);
		ud.UserAddMyHero(picked);
		new GameObject("MapSound").AddComponent<MapSound>();    // the town's roots the menus reach
		new GameObject("Map Manager").AddComponent<MapManager>().enabled = false;
		new GameObject("Map Main UI").AddComponent<MapUIManager>().enabled = false;
		// The menu root, the hero list prefab and its card prefab.
		GameObject root = new GameObject("BattleMenu"), heroes = (GameObject)Utility.GetTownPrefab("Unit/UnitMenuHero"), card = (GameObject)Utility.GetTownPrefab("Unit/UnitMenuHeroListItem");
		Art(root, "BackPanel", "CardPanel", "MenuPanel/LblGold:UILabel", "MenuPanel/LblStar:UILabel", "MenuPanel/SprFrame", "MenuPanel/SprEmptyFrame", "MenuPanel/BtnClose:UIButtonMessage",
			"MenuPanel/BtnBack:UIButtonMessage", "UpgradePanel/LblBdName", "UpgradePanel/SlicedBdNameBox", "UpgradePanel/BtnUpgrade", "UpgradePanel/LblUpgGold", "UpgradePanel/SprUpgCostBox",
			"UpgradePanel/SprUpgGoldIcon", "AnchorBottom/BtnHeroSale:UIButtonMessage", "AnchorBottom/HeroSortTabPanel/BtnHeroPlus:UIButtonMessage", "AnchorBottom/HeroSortTabPanel/LblHeroNum:UILabel");
		// The attack, defence and setting checkboxes, each with its arrow.
		foreach (string a in new[] { "Attack", "Defence", "Setting" }) Art(root, "AttackBottomPanel/CheckBox" + a + ":UIButtonMessage,UICheckbox", "AttackBottomPanel/Spr" + a + "Arrow");
		foreach (string t in new[] { "HeroDataTabPanel/Tab1Status", "HeroDataTabPanel/Tab2Item", "HeroDataTabPanel/Tab3Skill", "HeroSortTabPanel/Tab1Grade", "HeroSortTabPanel/Tab2Level" })
			Art(root, "AnchorBottom/" + t + ":UIButtonMessage", "AnchorBottom/" + t + "Arrow");
		// Three hero slots and three soldier slot backgrounds.
		for (int i = 0; i < 3; i++)
			foreach (string part in new[] { "SlotBg:UIButtonMessage", "SprLevelUp", "SprFace:UISprite", "SlotFaceBg:UISprite", "SprGrade:UISprite", "SprLevelBase", "LblLevel:UILabel", "ProgHp:UISlider", "ProgExp:UISlider", "LblEmpty" })
				Art(root, "DungionBottomPanel/MyHeroRoot/Slot" + i + "/" + part, "DungionBottomPanel/MySoldierRoot/Slot" + i + "/SlotBg:UIButtonMessage");
		string data = "HeroDataPanel/", item = data + "HeroBaseItemPanel/", skill = data + "HeroSkillPanel/SkillPanel/";   // the hero list's art
		Art(heroes, "TopPanel/SprLeftArrow", "TopPanel/SprRightArrow", "TopPanel/SprTitleIcon:UISprite", "TopPanel/SprTitleFont:UISprite", data + "HeroBaseCardPanel", data + "HeroBaseInfoPanel/LblHP",
			data + "HeroItemListPanel/SprPopTitle", data + "HeroSkillPanel/InfoLabelPanel", skill + "BtnPointUp:UIButtonMessage", skill + "BtnReset:UIButtonMessage");
		// The stat plus buttons and the point and reset buttons.
		foreach (string b in new[] { "BtnSTRPlus", "BtnCONPlus", "BtnDEXPlus", "BtnINTPlus", "BtnWISPlus", "BtnPointUp", "BtnReset" }) Art(heroes, data + "HeroBaseStatPanel/" + b + ":UIButtonMessage");
		foreach (string p in new[] { "Weapon", "Head", "Armor", "Accessory" }) Art(heroes, item + "WearedItemPanel/Spr" + p + "Item", item + "Lbl" + p + "Name", item + "Lbl" + p + "Lv", item + "Btn" + p + ":UIButtonMessage");
		// Skills 1 to 3 have active and passive icons; skill 4 has only a passive one.
		for (int i = 1; i <= 4; i++)
			foreach (string p in i < 4 ? new[] { "SkillActivePanel/", "SkillPassivePanel/" } : new[] { "SkillPassivePanel/" })
				Art(heroes, skill + p + "SprSkill" + i + "Icon:UIButtonMessage", skill + p + "Skill" + i + "Btn:UIButtonMessage");
		heroes.AddComponent<UnitMenuHeroManager>();
		Art((GameObject)Utility.GetTownPrefab("Unit/UnitMenuHeroList"), "ScrollPanel/UIGrid:UIGrid");
		Art(card, ":UIButtonMessage", "SprFaceAni:UISprite", "SprTypeColor:UISprite", "SprTypeBg:UISprite", "SprGrade:UISprite", "SprClassIcon:UISprite", "LblLevel:UILabel", "LblGold:UILabel",
			"SprBg:UISprite", "SprGoldIcon:UISprite", "SprInfoBase", "SprLevelBase", "SalePanel", "BtnInfo:UIButtonMessage,UIImageButton", "BtnInfo/Background:UISprite", "BtnSaleX:UIButtonMessage", "BtnSaleX/Background:UISprite");
		foreach (string bar in new[] { "ProgHp", "ProgExp" })
			TestGame.Art(card, bar, typeof(UISlider)).GetComponent<UISlider>().foreground = TestGame.Art(card, bar + "/Foreground", typeof(UISprite)).transform;
		((GameObject)Utility.GetTownPrefab("Battle/BattleMenuSetting")).AddComponent<BattleMenuSettingManager>();
		BattleMenuManager battleMenu = root.AddComponent<BattleMenuManager>();
		GameObject attack = new GameObject("BattleMenuAttack(Clone)");   // the attack tab's panel, built before (its view is not looked at here)
		attack.SetActive(false);
		attack.AddComponent<BattleMenuAttackManager>();
		// The attack tab's panel is set by reflection, since the manager does not build it here.
		typeof(BattleMenuManager).GetField("panelBattleAttack", Own).SetValue(battleMenu, attack.transform);

		battleMenu.SelectAttackTab(0);                          // the attack panel's first hero slot: the setting tab and the hero list
		// Cards are named by the hero's index in myHeroes, so the picked hero's card is found by
		// that number.
		UIButtonMessage tap = Utility.FindGameObject(GameObject.Find("UnitMenuHero(Clone)"), "" + ud.myHeroes.IndexOf(picked)).GetComponent<UIButtonMessage>();
		tap.target.SendMessage(tap.functionName, tap.gameObject);   // the picked hero's card
		// The picked hero takes slot 0.
		Assert.Equal(CodeDefine.BTLPOS_ATTACK, picked.usedType);
		Assert.Equal(0, picked.useSlot);
		// The hero that held slot 0 is put out of the party.
		Assert.Equal(CodeDefine.BTLPOS_NONE, holder.usedType);
		Assert.Same(picked, GameObject.Find("BattleMenuSetting(Clone)").GetComponent<BattleMenuSettingManager>().usedHeroes[0]);
		Assert.Null(GameObject.Find("UnitMenuHero(Clone)"));     // the list closes
		// Once the hero is placed, the menu leaves setting mode.
		Assert.Equal(BattleMenuManager.Setting.None, battleMenu.settingMode);
	}
}
