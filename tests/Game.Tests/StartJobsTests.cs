// Start and platform jobs: the boot's notice check and hub start, the bundle download, the loading
// scene, the local backups restored when the server copy is not valid, the story intro's skip,
// the town's ad and offer-wall modules and the cheat panel. Scenes are built from the Player's
// scene table, with the children the scripts look up added before Awake, as the scene's art would hold them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test gets its own data directory, a started server and a reset game. Every scene load is
/// recorded in order in scenes, but only scenes with an entry in art are built.
/// </summary>
public class StartJobsTests : IDisposable
{
	/// <summary>
	/// The directory is unique to each test instance, so saves and backups cannot pass between
	/// tests. Dispose deletes it.
	/// </summary>
	readonly string dataDir = Path.Combine(Path.GetTempPath(), "start-jobs-" + Guid.NewGuid().ToString("N"));
	readonly List<string> scenes = new List<string>();
	/// <summary>
	/// This maps a scene name to a function that adds the children that scene's scripts look up.
	/// </summary>
	readonly Dictionary<string, Action<GameObject>> art = new Dictionary<string, Action<GameObject>>();
	/// <summary>
	/// These static values are read at construction so Dispose can restore them after the test
	/// changes them.
	/// </summary>
	readonly bool cdn = AppGlobals.isCDN, popsNetLoad = AppGlobals.isPopsNetLoad;
	readonly MapSwapLoader.LoadingViewMode loadingView = MapSwapLoader.loadingViewMode;

	public StartJobsTests()
	{
		// The player's data is pointed at this test's directory before the game is reset.
		Environment.SetEnvironmentVariable("PLAYER_DATA_DIR", dataDir);
		Directory.CreateDirectory(dataDir);
		TestGame.StartServer();
		TestGame.Reset();
		Hook();
	}

	// Scenes named in `art` are built from the Player's table; every load is recorded.
	void Hook()
	{
		EngineHost.BuildScene = name =>
		{
			scenes.Add(name);
			// A scene with no art is only recorded, not built, so tests can follow a jump to a
			// scene they do not set up.
			if (!art.TryGetValue(name, out var children)) return;
			Player.BuildScene(name);
			// Children go under the root the Player's table lists first for that scene, found
			// after the build.
			children(GameObject.Find(Player.Scenes[name][0].root));
		};
	}

	UserData NewPlayer()
	{
		UserData ud = TestGame.NewPlayer();
		// TestGame.NewPlayer sets its own scene handler, so the hook is installed again after it
		// to keep loads recorded here.
		Hook();
		return ud;
	}

	public void Dispose()
	{
		EngineHost.Reset();
		AppGlobals.isCDN = cdn;                                  // the statics the loading scene and download set
		AppGlobals.isPopsNetLoad = popsNetLoad;
		MapSwapLoader.loadingViewMode = loadingView;
		Environment.SetEnvironmentVariable("PLAYER_DATA_DIR", null);
		// The directory is deleted recursively, together with the saves and backups written into
		// it.
		if (Directory.Exists(dataDir)) Directory.Delete(dataDir, true);
	}

	static GameObject Child(GameObject parent, string name, params Type[] components)
	{
		GameObject go = new GameObject(name, components);
		// Parenting through the transform lets Utility.FindGameObject find the child under its
		// parent.
		go.transform.parent = parent.transform;
		return go;
	}

	// A popup panel with its OK (and cancel) button and the label of each language.
	static void Popup(GameObject root, string name)
	{
		GameObject p = Child(root, name);
		Child(p, "BtnOk", typeof(UIButtonMessage));
		Child(p, "BtnCancel", typeof(UIButtonMessage));
		// There is one popup label for each language the scripts may pick.
		foreach (string n in new[] { "LblPopup", "LblPopup_eng", "LblPopup_jpn", "LblPopup_chn_gan", "LblPopup_chn_bun" }) Child(p, n);
	}

	// ---- boot

	// The intro's logo panel and its three popups, under the FH_Intro object.
	public static void IntroArt(GameObject root)
	{
		GameObject ci = Child(root, "PanelCI", typeof(UIButtonMessage));
		foreach (string n in new[] { "SprBriraren", "SprEvnenex", "SprRescue", "LblAllText" }) Child(ci, n);
		Child(ci, "SprGalrarex", typeof(UISprite));
		Child(root, "SprAll");
		foreach (string n in new[] { "PanelPopup", "PanelServerPopup", "PanelUpdatePopup" }) Popup(root, n);
	}

	[Fact]
	public void TheIntroKeepsTheServersNoticesAsksForANewerVersionAndElseStartsTheHub()
	{
		// The art is registered before the load, so the intro is built with its popups.
		art["FH_Intro"] = IntroArt;
		TestGame.LoadScene("FH_Intro");
		FH_Intro intro = GameObject.Find("FH_Intro").GetComponent<FH_Intro>();
		// The notice lists are static and may already hold entries, so the counts are taken first
		// and each assertion checks that exactly one was added.
		int posters = AppGlobals.noticePosters.Count, pushes = AppGlobals.periodPushs.Count, rates = AppGlobals.periodEvents.Count;
		string records = "|3|0|http://poster.example/1.png|-|-|-|-"
			+ "|4|0|cond^2026:1:1:0^2026:12:31:23^1^10^gold^5^star^2|-|-|-|-"
			+ "|5|0|Come back^7^12^cond^2026:1:1:0^2026:12:31:23^1^2^1.5|-|-|-|-";

		// This answer names a version above this build's, a market link and three records. The
		// assertions check each record against the list it should land in.
		intro.CallbackUpdateCheck("1|4|1|9.0.0|http://market.example/app|-|-|-|-" + records);   // the CMD042 answer
		Assert.True(GameObject.Find("PanelUpdatePopup").activeSelf);
		Assert.Equal("http://market.example/app", AppGlobals.COMMENT_LINK_URL_GOOGLE);
		Assert.Equal(posters + 1, AppGlobals.noticePosters.Count);
		NetData.StarShopEventData ev = Assert.Single(AppGlobals.starShopEvents);
		Assert.Equal((10, "star", 2), (ev.targetID, ev.bonusType2, ev.bonusVal2));
		// The end is read as the last second of the hour the record names.
		Assert.Equal(new DateTime(2026, 12, 31, 23, 59, 59), ev.endTime);
		Assert.Equal(pushes + 1, AppGlobals.periodPushs.Count);
		Assert.Equal(1.5f, AppGlobals.periodEvents[rates].rateVal);

		intro.CallbackUpdateCheck("1|1|1|1.1.4|http://market.example/app|-|-|-|-");          // the version this build has
		// The second answer skips the popup and loads AOH_CDN, so scenes holds only the intro's
		// load and that one.
		Assert.Equal(new[] { "FH_Intro", "AOH_CDN" }, scenes);
	}

	[Fact]
	public void TheIntroReadsTheServersDottedRateOnADeviceThatWritesDecimalsWithAComma()
	{
		art["FH_Intro"] = IntroArt;
		TestGame.LoadScene("FH_Intro");
		FH_Intro intro = GameObject.Find("FH_Intro").GetComponent<FH_Intro>();
		int rates = AppGlobals.periodEvents.Count;
		CultureInfo culture = CultureInfo.CurrentCulture;
		// In this culture a comma is the decimal separator, so the dotted rate must still parse as
		// 1.5 whatever the current culture is. The finally block restores the culture even if the
		// callback throws.
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		try { intro.CallbackUpdateCheck("1|2|1|9.0.0|http://market.example/app|-|-|-|-|5|0|Come back^7^12^cond^2026:1:1:0^2026:12:31:23^1^2^1.5|-|-|-|-"); }
		finally { CultureInfo.CurrentCulture = culture; }
		Assert.Equal(1.5f, AppGlobals.periodEvents[rates].rateVal);
	}

	// ---- resource download

	static void CdnArt(GameObject root)
	{
		Child(root, "ProgressBar", typeof(UISlider));
		Child(root, "ProgressText", typeof(UISysFontLabel));
		Child(root, "PercentText", typeof(UISysFontLabel));
		foreach (string n in new[] { "PanelPopup", "PanelPopupSelect", "PanelPopupUpdate", "PanelPopupSdcard" }) Popup(root, n);
	}

	static GameObject CdnPanel(string name)
	{
		return Utility.FindGameObject(GameObject.Find("CDNMenu"), name);
	}

	[Fact]
	public void AFirstStartDownloadsEveryBundleThenLoadsTheTablesFromItAndTheTitle()
	{
		art["AOH_CDN"] = CdnArt;
		// The scene downloads bundles only with this flag on; Dispose restores it.
		AppGlobals.isCDN = true;
		TestGame.LoadScene("AOH_CDN");                          // Start sends CMD035
		GameObject select = CdnPanel("PanelPopupSelect");
		// The fresh data directory has no stored versions, so the first-download question is
		// shown.
		Assert.True(TestGame.RunUntil(() => select.activeSelf, 200));   // nothing stored yet: "download?"

		GameObject.Find("CDNMenu").SendMessage("DownloadContinueClicked");
		Assert.True(TestGame.RunUntil(() => scenes.Contains("AOH_Title"), 300));
		// After the download, each bundle's version is stored in PlayerPrefs under "fh_" plus its
		// resource id.
		foreach (XmlData.XmlCDN cdn in AppGlobals.cdnInfo)
			Assert.Equal(cdn.version, PlayerPrefs.GetInt("fh_" + cdn.resId));
		EngineHost.Step();                                       // the tables load in Xmls.Start
		Assert.NotEmpty(Xmls.Instance.buildings);               // read from the downloaded Data bundle
	}

	[Fact]
	public void StoredVersionsDecideBetweenNoQuestionAndAnUpdateQuestion()
	{
		art["AOH_CDN"] = CdnArt;
		AppGlobals.isCDN = true;
		TestGame.LoadScene("AOH_CDN");
		Assert.True(TestGame.RunUntil(() => CdnPanel("PanelPopupSelect").activeSelf, 200));
		GameObject.Find("CDNMenu").SendMessage("DownloadContinueClicked");
		Assert.True(TestGame.RunUntil(() => scenes.Contains("AOH_Title"), 300));

		// On the next load every stored version is current, so it goes to the title without any
		// popup.
		scenes.Clear();                                          // the next start: all current, no question
		TestGame.LoadScene("AOH_CDN");
		Assert.True(TestGame.RunUntil(() => scenes.Contains("AOH_Title"), 300));

		XmlData.XmlCDN data = AppGlobals.cdnInfo[AppGlobals.GetCDNIndex("Data_New")];
		// Lowering one stored version by one makes the update question appear instead of the
		// first-download one.
		PlayerPrefs.SetInt("fh_Data_New", data.version - 1);    // an older Data bundle: "update?"
		TestGame.LoadScene("AOH_CDN");
		Assert.True(TestGame.RunUntil(() => CdnPanel("PanelPopupUpdate").activeSelf, 200));
		Assert.False(CdnPanel("PanelPopupSelect").activeSelf);
	}

	// ---- loading scene

	static void MapSwapArt(GameObject root)
	{
		Child(root, "LblTip", typeof(UISysFontLabel));
		Child(root, "LblChapterTitle", typeof(UISysFontLabel));
		Child(Child(root, "CutPanel"), "SprCut", typeof(UISprite));
		for (int i = 1; i <= 12; i++) Child(root, "SprLoadingPoint" + i, typeof(UISprite));
	}

	[Fact]
	public void TheGameStartLoadingShowsATipLoadsTheSavedDateAndGoesToTown()
	{
		UserData ud = NewPlayer();
		art["AOH_MapSwap"] = MapSwapArt;
		// The date is saved under user code 77 and then cleared in memory, so the loading scene
		// must read it back from the save.
		AppGlobals.USER_CODE = "77";
		AppGlobals.lastDateTick = 123456789L;
		SaveManager.SaveDate();
		AppGlobals.lastDateTick = 0;
		MapSwapLoader.loadingViewMode = MapSwapLoader.LoadingViewMode.GameStart;

		TestGame.LoadScene("AOH_MapSwap");
		Assert.StartsWith("[ TIP ]", GameObject.Find("LblTip").GetComponent<UISysFontLabel>().Text);
		Assert.Equal(123456789L, AppGlobals.lastDateTick);
		// The loading scene leaves for GameBuild within 60 frames, with the save data marked as
		// loaded.
		Assert.True(TestGame.RunUntil(() => scenes.Contains("GameBuild"), 60));
		Assert.True(ud.saveDataLoadCompleted);
	}

	[Fact]
	public void AnUnclearedChapterLoadsItsPrologueBeforeTheBattle()
	{
		UserData ud = NewPlayer();
		art["AOH_MapSwap"] = MapSwapArt;
		ud.clearDungeonChapter2 = 0;
		// The prologues are cleared, so the assertion shows whether this load read them.
		Xmls.Instance.prologs = null;
		MapSwapLoader.loadingViewMode = MapSwapLoader.LoadingViewMode.Dungeon2;

		TestGame.LoadScene("AOH_MapSwap");
		GameObject title = GameObject.Find("LblChapterTitle");
		Assert.True(title.activeSelf);
		// The title is chapter info entry 1 with each '|' turned into a line break.
		Assert.Equal(Xmls.Instance.chapterInfos[1].text.Replace('|', '\n'), title.GetComponent<UISysFontLabel>().Text);
		Assert.True(TestGame.RunUntil(() => scenes.Contains("AOH_Battle"), 60));
		Assert.NotNull(Xmls.Instance.prologs);

		ud.clearDungeonChapter2 = 3;                             // a cleared chapter: no prologue
		Xmls.Instance.prologs = null;
		TestGame.LoadScene("AOH_MapSwap");
		// scenes is not cleared, so the second battle load is counted as the second entry.
		Assert.True(TestGame.RunUntil(() => scenes.FindAll(s => s == "AOH_Battle").Count == 2, 60));
		Assert.Null(Xmls.Instance.prologs);
	}

	// ---- save and restore

	[Fact]
	public void AGuestWhoseServerCopyIsNotValidGetsTheLocalBackupsBack()
	{
		UserData ud = NewPlayer();
		string name = "guest" + Guid.NewGuid().ToString("N").Substring(0, 8);
		ud.isTest = true;                                        // created as the test account path does
		ud.userName = name;
		AppGlobals.USER_CODE = "0";
		NetworkManager.CMD002(name, "0");
		Assert.True(TestGame.RunUntil(() => scenes.Contains("AOH_MapSwap")));
		// CMD004 is sent with empty data, leaving the server with no valid user copy for this
		// guest.
		NetworkManager.CMD004("0", 1, 0, 0, 0, 0, 0, 0, ".", string.Empty, string.Empty, string.Empty, string.Empty);
		Assert.True(TestGame.RunUntil(() => !NetworkManager.CheckNet()));   // the server now holds no user copy

		ud.UserGoldChange(4321);
		BuildingManager.Instance.bdsData.Add(new SaveData.BdData { refBdType = "bd", bdKey = 42 });
		ud.messages.Add(new NetData.MsgData { msgType = "1", senderID = "friend", senderCode = "9", message = "hi", info = "0", sendDate = "2026-01-01" });
		ud.UserAddItemWeaponToInven(new XmlData.XmlItem { itemClass = HeroItemClass.Sword, itemRare = HeroItemRare.Rare, atlasName = "Items", spriteName = "sword_07" }, true);
		AppGlobals.URL_NOTICE_ID = 0;                            // the server's notices were seen
		AppGlobals.isOpenedNotices = false;
		SaveManager.SaveNoticeSys();
		GameObject battle = new GameObject("BattleControl");     // saved as the battle saves: the town's list kept
		SaveManager.SaveDatas();
		SaveManager.SaveMessages(false);
		UnityEngine.Object.Destroy(battle);
		// The gold is recorded after the backups are written; the restored value is compared
		// against it.
		int gold = ud.getUserGold();

		scenes.Clear();
		// Memory is wiped, so everything asserted later can only come from the local backups.
		ud.Reset(false);
		BuildingManager.Instance.Reset();
		ud.isTest = false;                                       // a guest of the sign-in hub
		AppGlobals.USER_CODE = "0";
		// The notice id differs from the 0 saved in the backup before the second login.
		AppGlobals.URL_NOTICE_ID = 5;
		NetworkManager.CMD002(name, "0");                       // "1": not valid → backups → CMD019 → … → loading
		Assert.True(TestGame.RunUntil(() => scenes.Contains("AOH_MapSwap")));
		// A false flag shows the server copy was rejected and the restore path was taken.
		Assert.False(NetworkManager.isCMD002CorrectData);
		Assert.Equal(gold, ud.getUserGold());
		Assert.Contains(BuildingManager.Instance.bdsData, bd => bd.bdKey == 42);
		Assert.Contains(ud.messages, m => m.senderID == "friend" && m.message == "hi");
		Assert.Equal("sword_07", Assert.Single(ud.invenItemWeapon).spriteName);
		Assert.True(AppGlobals.isOpenedNotices);
	}

	// ---- story intro

	[Fact]
	public void SkippingTheStoryIntroGoesStraightToTown()
	{
		new GameObject("SlicedBG");
		new GameObject("Camera", typeof(Camera));
		GameObject intro = new GameObject("Intro");
		Child(intro, "BtnOk", typeof(UIButtonMessage));
		Child(intro, "LblScenario1", typeof(UILabel));
		Child(intro, "LblScenario2", typeof(UILabel));
		intro.AddComponent<IntroManager>();
		EngineHost.Step();

		intro.SendMessage("SkipClicked");
		// Skipping loads only GameBuild, with no scene in between.
		Assert.Equal(new[] { "GameBuild" }, scenes);
	}

	// ---- ads and offer wall

	static string Message(MonoBehaviour module)
	{
		// This reads the module's private instance field "message" by reflection, so the name must
		// match the field exactly.
		return (string)module.GetType().GetField("message", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(module);
	}

	[Fact]
	public void TheNewsBannerAndOfferWallHearTheirAnswersAndOnlyAPaidBalanceGivesStars()
	{
		UserData ud = NewPlayer();
		var news = new GameObject("NewsBanner2Module").AddComponent<DRATADEXNewsBanner2Script>();
		var tapjoy = new GameObject("TapjoyModule").AddComponent<DRATADEXTapjoySrcipt>();
		EngineHost.Step();                                       // each Start creates and connects
		news.StartModule("show");
		Assert.Equal("POST_NEWSBANNER_FAIL_NO_BANNER", Message(news));

		int stars = ud.getUserStar();
		tapjoy.StartModule("showOffer");
		tapjoy.SendMessage("TapjoyCallback", "5");               // the wall closes: the balance is asked, and fails
		tapjoy.StartModule("spentPoint");
		// A failed balance request leaves the stars unchanged.
		Assert.Equal(stars, ud.getUserStar());
		tapjoy.SendMessage("TapjoyCallback", "1250");            // a balance of 12 points, then its answer
		tapjoy.SendMessage("TapjoyCallback", "1");
		// Stars are added only after the successful answer.
		Assert.Equal(stars + 12, ud.getUserStar());
	}

	// ---- cheat panel

	[Fact]
	public void TheCheatPanelRaisesLevelAndMoneyTogglesSCardsAndItsResetGoesToTheTitle()
	{
		UserData ud = NewPlayer();
		GameObject popup = new GameObject("MainOptionCheat(Clone)");
		foreach (string n in new[] { "BtnCheat0", "BtnCheat1", "BtnCheat2", "BtnCheat3", "BtnCheat4", "BtnCheat5", "BtnCheat6", "BtnClose" })
			Child(Child(popup, n, typeof(UIButtonMessage)), "Label", typeof(UISysFontLabel));
		popup.AddComponent<CheatMenuManager>();
		int gold = ud.getUserGold(), star = ud.getUserStar(), level = ud.getUserLevel();

		// All three buttons are pressed before any check, so the assertions cover their combined
		// effect, not which button gave which change.
		popup.SendMessage("CheatButton3Clicked");
		popup.SendMessage("CheatButton0Clicked");
		popup.SendMessage("CheatButton5Clicked");
		Assert.Equal((gold + 50000, star + 4900), (ud.getUserGold(), ud.getUserStar()));
		Assert.Equal(level + 1, ud.changedUserLevel);
		Assert.True(ud.isSCardCheat);
		Assert.Equal("S Card ON", Utility.FindGameObject(popup, "BtnCheat5").GetComponentInChildren<UISysFontLabel>().Text);

		// This object is created to be found under the name the town's main UI uses while the
		// reset runs.
		new GameObject("Map Main UI");                          // the reset, answered "yes" in the town
		GameObject panel = Child(new GameObject("PopupSelect(Clone)"), "PopupPanel");
		panel.AddComponent<PopupSelectManager>().msgId = MsgId.MsgResetMyGame;
		GameObject ok = Child(panel, "BtnOk");
		// The OK button carries tag "0".
		ok.tag = "0";
		// The cheat menu reads the select popup's message id to know the answer is to the reset
		// question.
		popup.SendMessage("PopupSelectBtnClicked", ok);
		EngineHost.Step();
		Assert.True(ud.isGameReset);
		Assert.Contains("AOH_Title", scenes);
		// The cheat flag is cleared so later tests do not start with it on.
		ud.isSCardCheat = false;
	}
}
