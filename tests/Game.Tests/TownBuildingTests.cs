// The town's building jobs through MapManager, MapUIManager and BuildingData: the town scene
// "GameBuild" from the Player's table, dressed with the objects and the art the scripts look up.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;
using static TestGame;

/// <summary>
/// Each test loads a fresh town through LoadTown, drives it with taps, clicks, drags and popups,
/// checks the game state, and ends with NoFaults. NoFaults fails on any exception the engine wrote
/// to the captured console. The map and ui fields are set only by LoadTown, so every helper that
/// reads them needs a loaded town first.
/// </summary>
public class TownBuildingTests : IDisposable
{
	/// <summary>
	/// The constructor sends console output here, so Faults can scan every line written during one
	/// test. xUnit builds a new instance for each test, so each test reads only its own log.
	/// </summary>
	readonly StringWriter log = new StringWriter();        // the engine's log, read for exceptions
	/// <summary>
	/// Held so Dispose can give the real console back; without it, later output would keep going
	/// into this test's writer.
	/// </summary>
	readonly TextWriter stdout = Console.Out;
	/// <summary>
	/// Free, Drag and the tests read this field, so they only work after LoadTown has filled it.
	/// </summary>
	MapManager map;
	MapUIManager ui;

	/// <summary>
	/// Redirecting before any town loads means exceptions logged while loading are caught too.
	/// </summary>
	public TownBuildingTests() { Console.SetOut(log); }

	public void Dispose() { Console.SetOut(stdout); }

	// The full town (TestGame.LoadTown) and its two managers.
	MapManager LoadTown(bool signUp, Action saved = null)
	{
		// The optional saved action is passed straight on to TestGame.LoadTown, and the managers
		// are kept in fields for the helpers below.
		map = TestGame.LoadTown(signUp, saved);
		// The UI manager is found by its scene object name: if no object has that name, Find
		// returns null and this line throws instead of returning.
		ui = GameObject.Find("Map Main UI").GetComponent<MapUIManager>();
		return map;
	}

	/// <summary>
	/// Returns the first entry in bds whose table row has this English name, so with two farms it
	/// gets the earlier one in the list. If nothing matches, List.Find returns null and the
	/// GetComponent call throws.
	/// </summary>
	BuildingData Bd(string name) { return BuildingManager.Instance.bds.Find(t => t.GetComponent<BuildingData>().refBd.bdNameEng == name).GetComponent<BuildingData>(); }

	/// <summary>
	/// Tells whether the w-by-w square of tiles under a building's position is open to build on.
	/// The asserts read false as "the building still holds its tiles" and true as "its tiles were
	/// released".
	/// </summary>
	bool Free(Vector3 at, int w)
	{
		// The position is moved left 40 map units for each tile of width past the first before the
		// tile lookup. For example, a 2-wide farm at x 1760 is looked up at 1720, and the 4-wide
		// commander 120 units left of its x.
		Vector2 idx = map.tileMgr.GetTileIndexAtPosition(at.x - 40f * (w - 1), at.y);
		return map.tileMgr.CheckBuildableAtPosition(idx.x, idx.y, w, w);
	}

	/// <summary>
	/// The collected exception lines become the assertion message, so a failing run shows what the
	/// engine logged.
	/// </summary>
	void NoFaults() { string faults = Faults(); Assert.True(faults.Length == 0, faults); }

	string Faults()
	{
		// An empty result means the log held no line starting with Exception.
		string all = "";
		string[] lines = log.ToString().Split('\n');
		for (int i = 0; i < lines.Length; i++)
			if (lines[i].StartsWith("Exception")) all += lines[i] + lines[i + 1] + "\n";   // with the frame it came from
		return all;
	}

	/// <summary>
	/// Checks that the select popup is open before tapping its OK, so an absent confirmation fails
	/// here rather than at a later state check.
	/// </summary>
	static void Confirm() { Assert.NotNull(GameObject.Find("PopupSelect(Clone)")); TestGame.TapPopup("BtnOk"); }

	// A finger drag on the map from a map point by a map distance (the game's own screen-to-map rates; half a
	// pixel further, as the game counts only whole tiles).
	void Drag(Vector3 from, float dx, float dy)
	{
		Vector2 start = ScreenOf(from);
		// The map distance becomes pixels through the game's resolution rates, plus half a pixel
		// in the direction of travel. For example, dx -240 gives -240 × RATE_X − 0.5, so counting
		// whole tiles still reaches the intended tile. A zero distance gets no extra, because
		// Math.Sign(0) is 0.
		Vector2 end = new Vector2(start.x + dx * Globals.RESOLUTION_RATE_X + Math.Sign(dx) * 0.5f, start.y + dy * Globals.RESOLUTION_RATE_Y + Math.Sign(dy) * 0.5f);
		// Begin, move and end go to the same gesture, with the end at the last move's point, so
		// the map sees one finished drag.
		map.dragGesture.RaiseDragBegin(start);
		map.dragGesture.RaiseDragMove(end);
		map.dragGesture.RaiseDragEnd(end);
		// One engine step lets the map act on the finished drag before the caller checks the
		// result.
		EngineHost.Step();
	}

	ShopMenuBdManager OpenShop(string button)
	{
		// The shop buttons sit under the village sub menu, so that menu is opened first.
		Click(UI("MainCmdPanel/SubMenuRoot/BtnVillage"));
		Click(UI("MainCmdPanel/SubMenuRoot/SubVillageMenuRoot/" + button));
		// GetComponentInChildren searches the ShopMenu object and its children for the building
		// shop's manager.
		return GameObject.Find("ShopMenu").GetComponentInChildren<ShopMenuBdManager>();
	}

	static void ClickCard(ShopMenuBdManager shop, string name)
	{
		// Each card object is named by its index in the shop's buildingList. A name not in the
		// list gives index -1, and the search then looks for an object named "-1".
		Click(Utility.FindGameObject(shop.gameObject, shop.buildingList.FindIndex(b => b.bdNameEng == name).ToString()));
	}

	[Fact]
	public void ANewTownIsBuiltAroundAFreeCommander()
	{
		// With no saved town, the load builds the commander on its own.
		LoadTown(false);
		Transform commander = BuildingManager.Instance.bdCommand;
		Assert.Equal("commander", commander.GetComponent<BuildingData>().refBd.bdNameEng);
		Assert.Equal(BuildingData.BdState.Working, commander.GetComponent<BuildingData>().curBdState);
		// Only x and y are compared; z is zeroed on both sides so the building's depth plays no
		// part.
		Assert.Equal(new Vector3(2000f, 1480f, 0f), new Vector3(commander.position.x, commander.position.y, 0f));
		// The commander covers a 4-by-4 square of tiles.
		Assert.False(Free(commander.position, 4));
		Assert.Equal(0, UserData.Instance.getUserGold());
		Assert.Equal(commander.position.x, map.mapCamera.transform.position.x);
		Assert.Equal(MapUIManager.MapUIMod.MainMenu, ui.curMapUIMod);
		NoFaults();
	}

	[Fact]
	public void ASavedTownIsRebuiltOnItsTilesWithTheCareItsFriendsGave()
	{
		// Declared outside the lambda so the saved farm's key can still be read after LoadTown has
		// run the action.
		SaveData.BdData farm = default(SaveData.BdData);
		LoadTown(false, () => {
			farm = Saved("farm", 9, 3);
			farm.harvesting = true;                             // a crop ready when the player left
			// The tree is a decoration, so the town ends with two entries in bds and one in decos.
			Save(Saved("commander", 8, 8), farm, Saved("tree_1", 5, 5));
			// The message info joins the farm's key and a picture name with a caret. The asserts
			// expect the farm to take the care type and that picture from it, and the message to
			// be marked applied.
			UserData.Instance.messages.Add(new NetData.MsgData { msgType = ((int)NetData.MsgSocialType.Care).ToString(), info = farm.bdKey + "^face.png" });
		});
		Assert.Equal(2, BuildingManager.Instance.bds.Count);
		Assert.Single(BuildingManager.Instance.decos);
		BuildingData farmBd = Bd("farm");
		Assert.Equal(farm.bdKey, farmBd.bdKey);
		// Saved tile (9, 3) is expected to come back at map position (1760, 1600).
		Assert.Equal(new Vector3(1760f, 1600f, 0f), new Vector3(farmBd.transform.position.x, farmBd.transform.position.y, 0f));
		Assert.False(Free(farmBd.transform.position, 2));
		Assert.True(farmBd.harvesting && farmBd.ResultAnimation);
		Assert.Equal((int)NetData.MsgSocialType.Care, farmBd.socialType);
		Assert.Equal("face.png", farmBd.faceUrl);
		Assert.True(UserData.Instance.messages[0].isApply);
		Assert.True(UserData.Instance.IsNewMessage);            // the marked mail saved and still unread
		NoFaults();
	}

	/// <summary>
	/// A commander and one idle farm, the saved town that several tests start from.
	/// </summary>
	static void Town() { Save(Saved("commander", 8, 8), Saved("farm", 9, 3)); }

	[Fact]
	public void TheMapPansWithAFingerStaysOnTheLandAndZoomsWithAPinch()
	{
		LoadTown(false, Town);
		Vector3 cam = map.mapCamera.transform.position;
		Vector2 mid = new Vector2(Screen.width / 2f, Screen.height / 2f);
		map.dragGesture.RaiseDragBegin(mid);
		map.dragGesture.RaiseDragMove(new Vector2(mid.x + 120f, mid.y));
		// A 120-pixel drag to the right moves the camera left by 120 / RATE_X; the comparison uses
		// 3 decimal places.
		Assert.Equal(cam.x - 120f / Globals.RESOLUTION_RATE_X, map.mapCamera.transform.position.x, 3);   // the map follows the finger
		map.dragGesture.RaiseDragMove(new Vector2(mid.x + 9000f, mid.y));
		// A 9000-pixel drag is held at the edge. The expected x scales the camera origin by screen
		// width / 800 and by 480 / screen height.
		Assert.Equal(Globals.CAMERA_ORIGIN_X * Screen.width / 800f * 480f / Screen.height, map.mapCamera.transform.position.x, 3);  // held at the map's edge
		map.dragGesture.RaiseDragEnd(new Vector2(mid.x + 9000f, mid.y));

		// Both fingers sit at mid, so only the delta drives the zoom; here -100 grows the
		// orthographic size by 150.
		FingerGestures.RaisePinchMove(mid, mid, -100f);         // fingers closing: zoom out
		Assert.Equal(Globals.CAMERA_ORIGIN_SIZE + 150f, map.mapCamera.orthographicSize);
		FingerGestures.RaisePinchMove(mid, mid, -1000f);
		// The bigger pinch is capped at 400 above the origin size.
		Assert.Equal(Globals.CAMERA_ORIGIN_SIZE + 400f, map.mapCamera.orthographicSize);   // no further than the zoom limit
		NoFaults();
	}

	[Fact]
	public void ATapOnABuildingSelectsItAndATapOnItsBubbleHarvests()
	{
		// The first saved farm is ripe and the second is idle; the line below takes bds in save
		// order, with index 0 the commander.
		LoadTown(false, () => { SaveData.BdData farm = Saved("farm", 9, 3); farm.harvesting = true; Save(Saved("commander", 8, 8), farm, Saved("farm", 3, 9)); });
		BuildingData ready = BuildingManager.Instance.bds[1].GetComponent<BuildingData>(), idle = BuildingManager.Instance.bds[2].GetComponent<BuildingData>();
		Tap(idle);
		Assert.Equal(MapManager.MapMode.BdSelect, map.curMapMode);
		Assert.Same(idle, map.selectedBdInfo);
		Assert.NotNull(GameObject.Find("ProductPopup"));        // an idle farm asks what to grow
		Click(Utility.FindGameObject(GameObject.Find("ProductPopup"), "BtnClose"));
		Assert.Equal(MapManager.MapMode.Normal, map.curMapMode);
		Assert.Null(map.selectedBdInfo);

		int gold = UserData.Instance.getUserGold();
		Tap(ready);
		Assert.False(ready.harvesting);
		// The crop's price is only added when the pickup lands, so right after the tap the gold is
		// unchanged.
		Assert.Equal(gold, UserData.Instance.getUserGold());    // the coins still fly ...
		EngineHost.RunFrames(20);
		Assert.Equal(gold + Xmls.Instance.crops[0].sellPriceGold, UserData.Instance.getUserGold());   // ... then land
		NoFaults();
	}

	[Fact]
	public void TheSubMenusOpenOneAtATimeAndEditModeSwapsTheHud()
	{
		LoadTown(false);
		UserData.Instance.UserGoldChange(1234);
		// One step lets the gold label refresh; 1234 is shown with a thousands separator.
		EngineHost.Step();
		Assert.Equal("1,234", UI("UserInfoPanel/LblGold").GetComponent<UILabel>().text);
		Assert.Equal("Lv.1", UI("ProfilePanel/LblLevel").GetComponent<UILabel>().text);
		GameObject village = UI("MainCmdPanel/SubMenuRoot/SubVillageMenuRoot"), hero = UI("MainCmdPanel/SubMenuRoot/SubHeroMenuRoot");
		Click(UI("MainCmdPanel/SubMenuRoot/BtnVillage"));
		Assert.True(village.activeSelf);
		Assert.Equal(MapUIManager.SubMenu.Village, ui.selectedSubMenu);
		Click(UI("MainCmdPanel/SubMenuRoot/BtnHero"));
		Assert.True(hero.activeSelf);
		Assert.False(village.activeSelf);
		// Clicking an open sub menu's own button closes it and sets the selected sub menu to None.
		Click(UI("MainCmdPanel/SubMenuRoot/BtnHero"));              // the same button closes it
		Assert.False(hero.activeSelf);
		Assert.Equal(MapUIManager.SubMenu.None, ui.selectedSubMenu);

		Click(UI("MainCmdPanel/SubMenuRoot/BtnVillage"));
		Click(UI("MainCmdPanel/SubMenuRoot/SubVillageMenuRoot/BtnEdit"));
		Assert.True(MapUIManager.isEditMode);
		Assert.Equal(MapUIManager.MapUIMod.EditMode, ui.curMapUIMod);
		Assert.True(UI("AnchorEdit").activeSelf);
		Assert.False(UI("MainCmdPanel").activeSelf);
		Click(UI("AnchorEdit/BtnEditBack"));
		Assert.False(MapUIManager.isEditMode);
		Assert.Equal(MapUIManager.MapUIMod.MainMenu, ui.curMapUIMod);
		Assert.True(UI("MainCmdPanel").activeSelf);
		NoFaults();
	}

	[Fact]
	public void ABuildingBoughtInTheShopIsPlacedForItsGoldAndSaved()
	{
		LoadTown(true);
		UserData.Instance.UserGoldChange(1000);
		ClickCard(OpenShop("BtnBuild"), "farm");
		Assert.Equal(MapManager.MapMode.BdInstall, map.curMapMode);
		Assert.Equal(MapUIManager.MapUIMod.BuildMenu, ui.curMapUIMod);
		// The new building is placed over the commander at first, so the build button stays hidden
		// until it is moved.
		Assert.False(UI("BdBuildPanel/BtnBuild").activeSelf);       // on top of the commander: no build button

		int exp = (int)UserData.Instance.userExp, gold = UserData.Instance.getUserGold();
		Drag(map.installBd.position, -240f, 120f);               // off the commander, three tiles up-left
		Click(UI("BdBuildPanel/BtnBuild"));
		// Waits, up to the limit of 300, until the network is idle after the build has been paid
		// for and the town saved.
		Assert.True(TestGame.RunUntil(() => !NetworkManager.CheckNet(), 300));   // CMD028, then CMD008 saves the town
		// The price is read from the drop in gold. The cost log is expected as
		// "id|before|price|after"; for example, with 1000 gold and a 500 price it ends
		// "|1000|500|500".
		int price = gold - UserData.Instance.getUserGold();
		Assert.Equal(NetworkManager.ACT_ID_BUILD_COSTGOLD + "|" + gold + "|" + price + "|" + (gold - price), TestGame.LastCostLog());
		EngineHost.RunFrames(20);                               // the exp pickup flies in
		BuildingData farm = Bd("farm");
		Assert.Equal(BuildingData.BdState.Building, farm.curBdState);
		Assert.False(Free(farm.transform.position, 2));
		// 1000 given minus the farm's 500.
		Assert.Equal(500, UserData.Instance.getUserGold());
		Assert.Equal(exp + farm.refBd.buildExp, (int)UserData.Instance.userExp);
		Assert.Equal(MapManager.MapMode.Normal, map.curMapMode);
		Assert.Contains(BuildingManager.Instance.bdsData, bd => bd.bdKey == farm.bdKey);   // the saved town holds it
		NoFaults();
	}

	[Fact]
	public void ABuildingNeedsItsGoldAndACancelledPlacementCostsNothing()
	{
		LoadTown(false);
		ShopMenuBdManager shop = OpenShop("BtnBuild");
		ClickCard(shop, "farm");
		// Choosing a card without enough gold shows the no-gold text and leaves the map in normal
		// mode.
		Assert.Equal(Strings.InitString(MsgId.MsgNoGold), TestGame.PopupText());
		Assert.Equal(MapManager.MapMode.Normal, map.curMapMode);
		TestGame.TapPopup("BtnCancel");

		UserData.Instance.UserGoldChange(1000);
		ClickCard(shop, "farm");
		Click(UI("BdBuildPanel/BtnCancel"));
		Assert.Equal(MapManager.MapMode.Normal, map.curMapMode);
		Assert.Single(BuildingManager.Instance.bds);
		Assert.Equal(1000, UserData.Instance.getUserGold());
		// Counting every BuildingData object in the scene shows the cancelled preview was
		// destroyed, not just left out of bds.
		Assert.Single(new List<GameObject>(EngineHost.AllObjects).FindAll(go => go.GetComponent<BuildingData>() != null));
		NoFaults();
	}

	[Fact]
	public void AStarPricedBuildingIsPaidInStars()
	{
		LoadTown(true);
		UserData.Instance.setUserLevel(2);
		// The level and the remembered level are set alike, as the comment notes, so no level-up
		// reward step runs.
		UserData.Instance.memoUserLv = 2;                       // its level-up reward long taken
		UserData.Instance.UserStarChange(25);
		ClickCard(OpenShop("BtnBuild"), "windmill_s");
		Drag(map.installBd.position, -240f, 120f);
		Click(UI("BdBuildPanel/BtnBuild"));
		Assert.True(TestGame.RunUntil(() => !NetworkManager.CheckNet(), 300));   // CMD028, then CMD008
		// The last server log ends with the star asset, its log name, then stars before, price and
		// after: 25, 20, 5.
		Assert.EndsWith("|" + NetworkManager.ASSET_STAR + "|" + NetLog.Init(NetLogId.Star) + "|25|20|5", ServerRecords<List<string>>("logs")[^1]);
		Assert.Equal("windmill_s", BuildingManager.Instance.bds[1].GetComponent<BuildingData>().refBd.bdNameEng);
		Assert.Equal(25 - 20, UserData.Instance.getUserStar());
		// A star-priced building leaves gold untouched at 0.
		Assert.Equal(0, UserData.Instance.getUserGold());
		NoFaults();
	}

	[Fact]
	public void AGoldDecorationPlacedStartsTheNextOneBesideIt()
	{
		LoadTown(false);
		UserData.Instance.UserGoldChange(250);
		ClickCard(OpenShop("BtnDeco"), "tree_1");
		Drag(map.installBd.position, -240f, 0f);
		Click(UI("BdBuildPanel/BtnBuild"));
		Assert.Single(BuildingManager.Instance.decos);
		// 250 given, 150 left: the tree took 100.
		Assert.Equal(150, UserData.Instance.getUserGold());
		Assert.Equal(MapManager.MapMode.BdInstall, map.curMapMode);     // the next tree waits to be placed
		Assert.Equal("tree_1", map.installBdInfo.refBd.bdNameEng);
		// The next tree's base waits one 40-unit tile to the right of the placed one.
		Assert.Equal(BuildingManager.Instance.decos[0].position.x + 40f, map.installBdBase.position.x);
		NoFaults();
	}

	void EnterEditMode()
	{
		// The edit button sits under the village sub menu, so that menu opens first.
		Click(UI("MainCmdPanel/SubMenuRoot/BtnVillage"));
		Click(UI("MainCmdPanel/SubMenuRoot/SubVillageMenuRoot/BtnEdit"));
	}

	[Fact]
	public void InEditModeABuildingIsMovedForFreeOrPutBackOnCancel()
	{
		LoadTown(true, Town);
		BuildingData farm = Bd("farm");
		Vector3 from = farm.transform.position;
		EnterEditMode();
		Tap(farm);
		Assert.Equal(BuildingData.BdState.RePlacing, farm.curBdState);
		// Tapping a building in edit mode lifts it off its tiles, which become free.
		Assert.True(Free(from, 2));                             // lifted off its tiles
		Drag(farm.transform.position, 80f, -40f);
		Click(UI("BdBuildPanel/BtnBuild"));
		// The drag's map offset, 80 right and 40 down, is where the farm should land.
		Vector3 to = new Vector3(from.x + 80f, from.y - 40f, 0f);
		Assert.Equal(to, new Vector3(farm.transform.position.x, farm.transform.position.y, 0f));
		Assert.Equal(BuildingData.BdState.Working, farm.curBdState);
		Assert.True(Free(from, 2) && !Free(to, 2));
		// Moving costs nothing: gold stays at the 0 the player started with.
		Assert.Equal(0, UserData.Instance.getUserGold());
		Assert.Equal(MapUIManager.MapUIMod.EditMode, ui.curMapUIMod);
		Assert.True(TestGame.RunUntil(() => !NetworkManager.CheckNet(), 300));   // CMD008 saved the town
		// The saved record's tile position x is expected to equal the new map x.
		Assert.Contains(BuildingManager.Instance.bdsData, bd => bd.bdKey == farm.bdKey && bd.buildTilePos.x == to.x);

		Tap(farm);
		Drag(farm.transform.position, 80f, -40f);
		// Cancelling a move puts the farm back at its last placed position, which still holds its
		// tiles.
		Click(UI("BdBuildPanel/BtnCancel"));
		Assert.Equal(to, new Vector3(farm.transform.position.x, farm.transform.position.y, 0f));
		Assert.False(Free(to, 2));
		NoFaults();
	}

	[Fact]
	public void ASoldBuildingGivesBackATenthOfItsPriceButTheCommanderCannotBeSold()
	{
		LoadTown(false, Town);
		BuildingData farm = Bd("farm");
		Vector3 at = farm.transform.position;
		EnterEditMode();
		Tap(farm);
		Click(UI("BdBuildPanel/BtnRemove"));
		// The sell prompt names 50, a tenth of the farm's 500 price.
		Assert.Contains("50", TestGame.PopupText());
		Confirm();
		// The removal and the refund are only seen after one step.
		EngineHost.Step();
		Assert.Equal(50, UserData.Instance.getUserGold());
		Assert.Single(BuildingManager.Instance.bds);
		Assert.True(Free(at, 2));

		Tap(BuildingManager.Instance.bdCommand.GetComponent<BuildingData>());
		Assert.Equal(MapManager.MapMode.BdInstall, map.curMapMode);
		// The commander can still be picked up to move, but its remove button is hidden.
		Assert.False(UI("BdBuildPanel/BtnRemove").activeSelf);
		NoFaults();
	}

	/// <summary>
	/// Builds a saved farm mid-construction, started now with a working time max of 60. The asserts
	/// expect 3 stars to be too few to finish it and 5 to be enough.
	/// </summary>
	static SaveData.BdData Building(string name, int i, int j)
	{
		SaveData.BdData bd = Saved(name, i, j);
		bd.curBdState = (int)BuildingData.BdState.Building;
		bd.building = true;
		bd.workingStartTime = UserData.Instance.NowTime();
		bd.workingTimeMax = 60f;
		return bd;
	}

	[Fact]
	public void ABuildingUnderConstructionShowsItsInfoAndStarsFinishIt()
	{
		LoadTown(true, () => Save(Saved("commander", 8, 8), Building("farm", 9, 3)));
		BuildingData farm = Bd("farm");
		UserData.Instance.UserStarChange(3);
		Tap(farm);
		Assert.Equal(MapUIManager.MapUIMod.BdInfo, ui.curMapUIMod);
		Assert.True(UI("BdInfoPanel/BdConstructingCtrlPanel").activeSelf);
		Assert.Equal("Farm LV.1", UI("BdInfoPanel/LblBdName").GetComponent<UISysFontLabel>().Text);
		Click(UI("BdInfoPanel/BdConstructingCtrlPanel/BtnFinishNow"));
		Assert.Equal(Strings.InitString(MsgId.MsgNoStar), TestGame.PopupText());   // 5 stars for each half hour left
		TestGame.TapPopup("BtnCancel");

		// 3 stars plus 2 gives 5, which the finish spends in full.
		UserData.Instance.UserStarChange(2);
		Click(UI("BdInfoPanel/BdConstructingCtrlPanel/BtnFinishNow"));
		Confirm();
		Assert.True(TestGame.RunUntil(() => farm.curBdState == BuildingData.BdState.Working && !NetworkManager.CheckNet(), 300));  // CMD028
		Assert.Equal(0, UserData.Instance.getUserStar());
		Assert.False(farm.building);
		NoFaults();
	}

	[Fact]
	public void CancellingAConstructionSellsThatBuildingEvenAfterARemoveWasAskedWhileMoving()
	{
		LoadTown(false, () => Save(Saved("commander", 8, 8), Building("farm", 9, 3), Saved("tree_1", 5, 5)));
		Transform tree = BuildingManager.Instance.decos[0];
		EnterEditMode();
		Tap(tree.GetComponent<BuildingData>());
		// The tree's removal is asked for and then declined, its move cancelled, and edit mode
		// left, before the farm's construction is cancelled.
		Click(UI("BdBuildPanel/BtnRemove"));                    // asked, then not sold
		TestGame.TapPopup("BtnCancel");
		Click(UI("BdBuildPanel/BtnCancel"));
		Click(UI("AnchorEdit/BtnEditBack"));

		Tap(Bd("farm"));
		Click(UI("BdInfoPanel/BdConstructingCtrlPanel/BtnCancel"));
		Confirm();
		EngineHost.Step();
		Assert.Single(BuildingManager.Instance.bds);            // the farm went ...
		Assert.Single(BuildingManager.Instance.decos);          // ... not the tree
		// Cancelling the construction gives back 50, the same tenth as a sale, and the tree keeps
		// its tile.
		Assert.Equal(50, UserData.Instance.getUserGold());
		Assert.False(Free(tree.position, 1));
		NoFaults();
	}

	[Fact]
	public void AnUpgradePaidInGoldRaisesTheLevelOnceFinished()
	{
		LoadTown(true, Town);
		BuildingData farm = Bd("farm");
		UserData.Instance.UserGoldChange(2500);
		UserData.Instance.UserStarChange(5);
		Tap(farm);
		Click(Utility.FindGameObject(GameObject.Find("ProductPopup"), "BtnUpgrade"));
		Confirm();
		// Going from level 1 to 2 costs the first entry of upgradeGold.
		Assert.Equal(2500 - farm.refBd.upgradeGold[0], UserData.Instance.getUserGold());
		Assert.Equal(BuildingData.BdState.Upgrading, farm.curBdState);
		Assert.Null(GameObject.Find("ProductPopup"));
		Assert.True(TestGame.RunUntil(() => !NetworkManager.CheckNet(), 300));   // CMD028: the gold paid

		// The second tap shows the upgrade's info, where stars finish it at once.
		Tap(farm);                                              // info of the upgrade, finished for stars
		Assert.True(UI("BdInfoPanel/BdUpgradingCtrlPanel").activeSelf);
		Click(UI("BdInfoPanel/BdUpgradingCtrlPanel/BtnFinishNow"));
		Confirm();
		Assert.True(TestGame.RunUntil(() => farm.curBdState == BuildingData.BdState.Working && !NetworkManager.CheckNet(), 300));
		Assert.Equal(2, farm.bdLevel);
		Assert.Equal(0, UserData.Instance.getUserStar());
		NoFaults();
	}

	[Fact]
	public void AFarmGrowsTheCropPickedForItsPriceUpToItsLevel()
	{
		LoadTown(true, Town);
		BuildingData farm = Bd("farm");
		UserData.Instance.UserGoldChange(100);
		UserData.Instance.UserStarChange(5);
		Tap(farm);
		GameObject popup = GameObject.Find("ProductPopup");
		// Cards are named by their index in the crop list; crop 2 is refused with an alert and the
		// farm stays idle.
		Click(Utility.FindGameObject(popup, "2"));                     // corn needs a level-2 farm
		Assert.NotNull(GameObject.Find("PopupAlert(Clone)"));
		TestGame.TapPopup("BtnOk");
		Assert.False(farm.working);

		Click(Utility.FindGameObject(popup, "0"));
		// Crop 0 is paid for on the spot and starts growing.
		Assert.Equal(100 - Xmls.Instance.crops[0].buyPriceGold, UserData.Instance.getUserGold());
		Assert.True(farm.working);
		Assert.Equal(Xmls.Instance.crops[0].name, farm.refProduct.name);
		Tap(farm);
		Assert.True(UI("BdInfoPanel/BdMakingCtrlPanel").activeSelf);    // its info shows the crop growing
		Click(UI("BdInfoPanel/BdMakingCtrlPanel/BtnFinishNow"));
		Confirm();
		Assert.True(TestGame.RunUntil(() => farm.harvesting && !NetworkManager.CheckNet(), 300));
		Assert.Equal(0, UserData.Instance.getUserStar());
		NoFaults();
	}

	[Fact]
	public void ACropLeftTooLongRotsAndGivesNothingUnlessAFriendCaresForIt()
	{
		LoadTown(false, () => {
			SaveData.BdData left = Saved("farm", 9, 3), cared = Saved("farm", 3, 9);
			// Both farms are ripe; only the cared one has a friend's face.
			left.harvesting = cared.harvesting = true;
			cared.faceUrl = "friend.png";
			Save(Saved("commander", 8, 8), left, cared);
		});
		BuildingData leftBd = BuildingManager.Instance.bds[1].GetComponent<BuildingData>(), caredBd = BuildingManager.Instance.bds[2].GetComponent<BuildingData>();
		// The argument is 30 × 60 + 1 = 1801, one past half an hour if counted in seconds; the
		// following step lets the rot check run.
		EngineHost.Step(30 * 60 + 1);                           // at least half an hour ripe
		EngineHost.Step();
		TestGame.TapPopup("BtnCancel");                         // the review prompt a new player is shown
		Assert.True(leftBd.rottened);
		Assert.False(caredBd.rottened);
		Tap(leftBd);
		EngineHost.RunFrames(20);
		Assert.False(leftBd.harvesting);
		// The rotten crop is cleared from the farm but pays nothing.
		Assert.Equal(0, UserData.Instance.getUserGold());
		Tap(caredBd);
		EngineHost.RunFrames(20);
		Assert.Equal(Xmls.Instance.crops[0].sellPriceGold, UserData.Instance.getUserGold());
		NoFaults();
	}

	static SaveData.BdData Rewarding(int i, int j, string face)
	{
		// A windmill whose reward is ready, showing the face of whoever visited it; the empty
		// string means no one.
		SaveData.BdData mill = Saved("windmill", i, j);
		mill.rewarding = mill.mResultAnimation = true;
		mill.faceUrl = face;
		return mill;
	}

	[Fact]
	public void ARewardBuildingPaysOutAndStartsAgainAndAStolenOnePaysHalf()
	{
		LoadTown(false, () => Save(Saved("commander", 8, 8), Rewarding(9, 3, ""), Rewarding(3, 9, "thief.png")));
		BuildingData mill = BuildingManager.Instance.bds[1].GetComponent<BuildingData>(), robbed = BuildingManager.Instance.bds[2].GetComponent<BuildingData>();
		Tap(mill);
		EngineHost.RunFrames(20);
		Assert.Equal(mill.refBd.rewardGold, UserData.Instance.getUserGold());
		Assert.False(mill.rewarding);
		Assert.True(mill.working);                              // the next reward is on its way
		Assert.Equal((float)mill.refBd.rewardTime, mill.workingTimeMax);

		Tap(robbed);
		EngineHost.RunFrames(20);
		// The robbed mill pays rewardGold / 2 with integer division; for example, a reward of 25
		// adds 12.
		Assert.Equal(mill.refBd.rewardGold + mill.refBd.rewardGold / 2, UserData.Instance.getUserGold());
		// Collecting clears the thief's face.
		Assert.Equal("", robbed.faceUrl);

		UserData.Instance.UserStarChange(5);                    // stars bring the next reward now
		Tap(mill);
		Assert.True(UI("BdInfoPanel/BdRewardingCtrlPanel").activeSelf);
		Click(UI("BdInfoPanel/BdRewardingCtrlPanel/BtnFinishNow"));
		Confirm();
		Assert.True(TestGame.RunUntil(() => mill.rewarding && !NetworkManager.CheckNet(), 300));
		Assert.Equal(0, UserData.Instance.getUserStar());
		NoFaults();
	}

	[Fact]
	public void TheHammerHarvestsEveryReadyBuildingAndPlantsEveryIdleFarm()
	{
		LoadTown(true, () => {
			SaveData.BdData ripe = Saved("farm", 3, 9);
			ripe.harvesting = true;
			// One ripe farm, one mill with its reward ready, and two idle farms; after the
			// harvest, all three farms are idle.
			Save(Saved("commander", 8, 8), ripe, Rewarding(14, 14, ""), Saved("farm", 9, 3), Saved("farm", 5, 1));
		});
		Click(UI("AnchorLeft/MultyMakeButtonPanel/BtnHammer"));
		Click(UI("AnchorLeft/MultyMakePanel/BasePanel/HarvestPanel/BtnSelected"));
		EngineHost.RunFrames(20);
		Assert.Equal(0, BuildingManager.Instance.CountHarvestableBds());
		// The harvest should bring one crop's sell price plus one windmill reward.
		Assert.Equal(Xmls.Instance.crops[0].sellPriceGold + Xmls.Instance.buildings[Xmls.Instance.GetBdArrayIndex("windmill")].rewardGold, UserData.Instance.getUserGold());

		int gold = UserData.Instance.getUserGold();
		Click(UI("AnchorLeft/MultyMakePanel/BasePanel/BdSelectPanel/BtnSelected"));
		Click(UI("AnchorLeft/MultyMakePanel/MMakeBdSelectPanel/Panel0/BtnSelected"));    // farms
		Click(UI("AnchorLeft/MultyMakePanel/BasePanel/MakeSelectPanel/BtnSelected"));
		Click(Utility.FindGameObject(GameObject.Find("ProductPopup"), "0"));
		// Three farms planted at crop 0's buy price: the one just harvested and the two idle ones.
		Assert.Equal(gold - 3 * Xmls.Instance.crops[0].buyPriceGold, UserData.Instance.getUserGold());
		Assert.Equal(3, BuildingManager.Instance.bds.FindAll(t => t.GetComponent<BuildingData>().working && t.GetComponent<BuildingData>().refBd.bdNameEng == "farm").Count);
		Assert.True(TestGame.RunUntil(() => !NetworkManager.CheckNet(), 300));
		NoFaults();
	}

	[Fact]
	public void LandBoughtInTheShopWidensTheMapAndKeepsTheBuildingsOnTheirTiles()
	{
		LoadTown(true, Town);
		// Exactly the price of the first land, so 0 gold is left after buying it.
		UserData.Instance.UserGoldChange(Xmls.Instance.expands[0].priceGold);
		ClickCard(OpenShop("BtnBuild"), "expand");
		Confirm();
		Assert.True(TestGame.RunUntil(() => UserData.Instance.landLevel == 1 && !NetworkManager.CheckNet(), 300));   // CMD028 answered
		Assert.Equal(0, UserData.Instance.getUserGold());
		// Land level 1 is expected to make the map 13 tiles wide.
		Assert.Equal(13, map.tileMgr.mapSizeW);
		Assert.Null(GameObject.Find("ShopMenu"));
		Assert.False(Free(BuildingManager.Instance.bdCommand.position, 4));
		// The commander and the farm still hold their tiles after the map grows.
		Assert.False(Free(Bd("farm").transform.position, 2));
		Assert.Equal(MapUIManager.MapUIMod.MainMenu, ui.curMapUIMod);
		NoFaults();
	}

	[Fact]
	public void StarPricedLandBoughtFromTheCardFrontIsPaidInStars()
	{
		// Land level 6 is set inside the save action, so the next land for sale is expands[6].
		LoadTown(true, () => { Town(); UserData.Instance.landLevel = 6; });
		XmlData.XmlExpand land = Xmls.Instance.expands[6];      // land 7 is priced in stars
		UserData.Instance.setUserLevel(land.preUserLevel);
		UserData.Instance.memoUserLv = land.preUserLevel;
		UserData.Instance.UserGoldChange(land.priceGold);
		// Both gold and stars are given, but only the stars are paid, so the gold stays.
		UserData.Instance.UserStarChange(land.priceStar);
		ClickCard(OpenShop("BtnBuild"), "expand");
		Confirm();
		Assert.True(TestGame.RunUntil(() => UserData.Instance.landLevel == 7 && !NetworkManager.CheckNet(), 300));   // CMD028 answered
		Assert.Equal(0, UserData.Instance.getUserStar());
		Assert.Equal(land.priceGold, UserData.Instance.getUserGold());
		// The cost log is expected as "id|price|-price|0".
		Assert.Equal(NetworkManager.ACT_ID_EXPAND_LAND_COST + "|" + land.priceStar + "|" + -land.priceStar + "|0", TestGame.LastCostLog());
		NoFaults();
	}

	[Fact]
	public void TheLandShopSellsOnlyTheNextLandTheLevelAllows()
	{
		LoadTown(false, Town);
		UserData.Instance.UserGoldChange(Xmls.Instance.expands[0].priceGold);
		// The land shop opens by message with a null GameObject argument, and one step lets it
		// build.
		GameObject.Find("Map Main UI").SendMessage("OpenExpandShop", (GameObject)null);
		EngineHost.Step();
		GameObject shop = GameObject.Find("ShopMenu").GetComponentInChildren<ShopMenuExpandManager>().gameObject;
		// Land cards are named by index, like the building cards.
		Click(Utility.FindGameObject(shop, "1"));               // land 2 needs a higher level
		Assert.Equal(Strings.InitString(MsgId.MsgExpandLockForLevel).Replace("{0}", Xmls.Instance.expands[1].name), TestGame.PopupText());
		TestGame.TapPopup("BtnOk");

		Click(Utility.FindGameObject(shop, "0"));
		Confirm();
		Assert.Equal(1, UserData.Instance.landLevel);
		Assert.Equal(0, UserData.Instance.getUserGold());
		Assert.Equal(13, map.tileMgr.mapSizeW);
		Assert.False(Free(Bd("farm").transform.position, 2));
		Assert.Null(GameObject.Find("ShopMenu"));
		// Touches on the map work again once the shop has closed.
		Assert.True(MapManager.isMapTouchActive);
		NoFaults();
	}

	[Fact]
	public void BigAmountsFlyInAsSeveralPickupsAndAllOfItLands()
	{
		LoadTown(false);
		// 100000 gold is split into two pickups of 50000 each.
		ui.CreateCollectEffect(BuildingManager.Instance.bdCommand.gameObject, Collect.CollectType.Gold, 100000);
		List<Collect> pickups = new List<GameObject>(EngineHost.AllObjects).FindAll(go => go.GetComponent<Collect>() != null).ConvertAll(go => go.GetComponent<Collect>());
		Assert.Equal(new[] { 50000, 50000 }, pickups.ConvertAll(c => c.collectValue).ToArray());
		EngineHost.RunFrames(20);
		Assert.Equal(100000, UserData.Instance.getUserGold());
		// Once every pickup has landed, nothing is left in the dropped-gold count.
		Assert.Equal(0, UserData.Instance.droppedCollectGold);
		NoFaults();
	}
}
