// Rules of the town's building jobs that the job tests don't reach: the shop's refusals, what an
// upgraded building changes, work clips, land bought with stars and a training hall's info, through the town
// scene (TestGame.LoadTown) and its buttons.
using System;
using System.IO;
using UnityEngine;
using Xunit;
using static TestGame;

public class RulesTownTests : IDisposable
{
	/// <summary>
	/// The captured text is what NoFaults searches, so it has to hold everything the engine printed
	/// from the start of the test to the final check.
	/// </summary>
	readonly StringWriter log = new StringWriter();        // the engine's log, read for exceptions
	readonly TextWriter stdout = Console.Out;
	MapManager map;

	/// <summary>
	/// Console output is redirected before the test loads any scene, so exceptions logged during
	/// the load are caught too. Dispose puts back the writer saved at construction, so later test
	/// classes write to the real console again.
	/// </summary>
	public RulesTownTests() { Console.SetOut(log); }

	public void Dispose() { Console.SetOut(stdout); }

	/// <summary>
	/// This matches the plain substring "Exception", so any logged line containing that word fails
	/// the test, whether or not the exception was handled. Call it last so it sees the whole run.
	/// </summary>
	void NoFaults() { Assert.DoesNotContain("Exception", log.ToString()); }

	/// <summary>
	/// This returns the first placed building whose table entry has this English name. With two of
	/// a kind, it is whichever comes first in the manager's list, so ask only for names the test
	/// saved once.
	/// </summary>
	static BuildingData Bd(string name) { return BuildingManager.Instance.bds.Find(t => t.GetComponent<BuildingData>().refBd.bdNameEng == name).GetComponent<BuildingData>(); }

	// The message of the open alert, closed after reading.
	static MsgId Refusal()
	{
		// The alert is found by its clone name. The non-null check makes a missing refusal fail
		// here rather than later with a null error. msgId is read before the OK tap because the
		// tap closes the alert.
		GameObject alert = GameObject.Find("PopupAlert(Clone)");
		Assert.NotNull(alert);
		MsgId id = alert.GetComponentInChildren<PopupAlertManager>().msgId;
		TapPopup("BtnOk");
		return id;
	}

	[Fact]
	public void TheShopRefusesABuildingForItsLevelItsPrerequisiteOrASecondOfAKind()
	{
		// The saved dungeon makes the later dungeon card hit the one-of-a-kind rule, and the
		// single level-1 farm is what blocks logging once the level lock is lifted.
		map = LoadTown(false, () => Save(Saved("commander", 8, 8), Saved("farm", 0, 0), Saved("dungeon", 14, 14)));
		UserData.Instance.UserGoldChange(20000);
		Click(UI("MainCmdPanel/SubMenuRoot/BtnVillage"));
		Click(UI("MainCmdPanel/SubMenuRoot/SubVillageMenuRoot/BtnBuild"));
		ShopMenuBdManager shop = GameObject.Find("ShopMenu").GetComponentInChildren<ShopMenuBdManager>();
		// Shop cards are named by their index in the shop's building list, so the card is looked
		// up by that index. Clicking it runs the shop's whole build check.
		void Card(string name) { Click(Utility.FindGameObject(shop.gameObject, shop.buildingList.FindIndex(b => b.bdNameEng == name).ToString())); }

		Card("logging");
		Assert.Equal(MsgId.MsgBdBuildLockForLevel, Refusal());
		UserData.Instance.setUserLevel(2);
		UserData.Instance.memoUserLv = 2;
		// The same card is tried again after the level is raised, so the refusal it now gets shows
		// the order of the checks: level first, then prerequisite.
		Card("logging");
		Assert.Equal(MsgId.MsgBdBuildLimit, Refusal());          // a level-2 farm first
		Card("dungeon");
		Assert.Equal(MsgId.MsgBdBuildOnlyOne, Refusal());
		// Raising the saved farm to level 2 meets logging's prerequisite. The next click then
		// passes every check and puts the map in install mode with logging as the building being
		// placed.
		Bd("farm").bdLevel = 2;
		Card("logging");
		Assert.Equal(MapManager.MapMode.BdInstall, map.curMapMode);
		Assert.Equal("logging", map.installBdInfo.refBd.bdNameEng);
		NoFaults();
	}

	[Fact]
	public void ASeventhFarmIsRefusedAndCostsNothing()
	{
		map = LoadTown(false, () => Save(Saved("commander", 8, 8), Saved("farm", 0, 0), Saved("farm", 0, 2), Saved("farm", 0, 4),
			Saved("farm", 2, 0), Saved("farm", 2, 2), Saved("farm", 2, 4)));
		UserData.Instance.UserGoldChange(1000);
		Click(UI("MainCmdPanel/SubMenuRoot/BtnVillage"));
		Click(UI("MainCmdPanel/SubMenuRoot/SubVillageMenuRoot/BtnBuild"));
		ShopMenuBdManager shop = GameObject.Find("ShopMenu").GetComponentInChildren<ShopMenuBdManager>();
		Click(Utility.FindGameObject(shop.gameObject, shop.buildingList.FindIndex(b => b.bdNameEng == "farm").ToString()));
		// The count limit refuses the seventh farm. The map stays in Normal mode and the gold
		// stays at 1000, so the limit is checked before placement starts or anything is charged.
		Assert.Equal(MsgId.MsgBdBuildNumLimit, Refusal());
		Assert.Equal(MapManager.MapMode.Normal, map.curMapMode);
		Assert.Equal(1000, UserData.Instance.getUserGold());
		NoFaults();
	}

	[Fact]
	public void AnUpgradedFarmGrowsFasterAndSellsItsCropForMore()
	{
		// The farm is saved at level 2, so its upgrade effects apply; the assertions read entry 0
		// of each effect array.
		map = LoadTown(false, () => { SaveData.BdData farm = Saved("farm", 9, 3); farm.bdLevel = 2; Save(Saved("commander", 8, 8), farm); });
		BuildingData farm = Bd("farm");
		XmlData.XmlProduct barley = Xmls.Instance.crops[0];
		// The player is given exactly the crop's buy price, because the final gold is asserted to
		// equal the sale and bonus alone.
		UserData.Instance.UserGoldChange(barley.buyPriceGold);
		Tap(farm);
		Click(Utility.FindGameObject(GameObject.Find("ProductPopup"), "0"));
		// The reduced time is productTime × (1 − reduction / 100). For example, 100 s with a
		// reduction of 20 gives 80 s. It is compared to three decimal places.
		Assert.Equal(barley.productTime * (1f - farm.refBd.upgradeEffectReduceWorkTime[0] / 100f), farm.workingTimeMax, 3);
		// Stepping the full unreduced product time runs past the reduced work time, so the crop is
		// ready. The extra frame lets the farm switch to harvesting.
		EngineHost.Step(barley.productTime);
		EngineHost.Step();
		TapPopup("BtnCancel");                                  // the review prompt a new player is shown
		Assert.True(farm.harvesting);
		Tap(farm);
		EngineHost.RunFrames(20);
		// The sale pays the crop's sell price plus the level's gold bonus, with nothing left over
		// from the purchase.
		Assert.Equal(barley.sellPriceGold + farm.refBd.upgradeEffectIncreaseGold[0], UserData.Instance.getUserGold());
		NoFaults();
	}

	[Fact]
	public void ALoggingCampAtWorkTurnsToItsSecondClipHalfwayThrough()
	{
		map = LoadTown(false, () => Save(Saved("commander", 8, 8), Saved("logging", 9, 3)));
		BuildingData camp = Bd("logging");
		// The camp's sprite gets a clip library with four clips in this order. clipId indexes this
		// array, so the assertions read the playing clip's name from it.
		tk2dSpriteAnimation clips = camp.sprBd.gameObject.AddComponent<tk2dSpriteAnimation>();   // the camp's art
		clips.clips = Array.ConvertAll(new[] { "stand", "work_0", "work_1", "complete" }, n => new tk2dSpriteAnimationClip { name = n });
		camp.sprBd.anim = clips;
		UserData.Instance.UserGoldChange(Xmls.Instance.woods[0].buyPriceGold);
		Tap(camp);
		Click(Utility.FindGameObject(GameObject.Find("ProductPopup"), "0"));
		// One frame after the order is placed, the first work clip is playing.
		EngineHost.Step();
		Assert.Equal("work_0", clips.clips[camp.sprBd.clipId].name);
		// 60% of the work time is past the halfway point: for 100 s of work, 60 s has run, past
		// the 50 s mark. The camp is still working when it switches clips.
		EngineHost.Step(camp.workingTimeMax * 0.6f);
		EngineHost.Step();
		Assert.True(camp.working);
		Assert.Equal("work_1", clips.clips[camp.sprBd.clipId].name);
		NoFaults();
	}

	[Fact]
	public void LandBoughtNowTakesItsStarsAndNeedsThemAll()
	{
		map = LoadTown(true);
		XmlData.XmlExpand land = Xmls.Instance.expands[0];
		// This leaves the player one star short of the first land expansion's price.
		UserData.Instance.UserStarChange(land.priceStar - 1);
		Click(UI("MainCmdPanel/SubMenuRoot/BtnVillage"));
		Click(UI("MainCmdPanel/SubMenuRoot/SubVillageMenuRoot/BtnBuild"));
		ShopMenuBdManager shop = GameObject.Find("ShopMenu").GetComponentInChildren<ShopMenuBdManager>();
		GameObject buy = Utility.FindGameObject(Utility.FindGameObject(shop.gameObject, shop.buildingList.FindIndex(b => b.bdNameEng == "expand").ToString()), "BtnBuy");
		Click(buy);
		// With a star missing, the buy is refused with the no-star message instead of a
		// confirmation.
		Assert.Equal(Strings.InitString(MsgId.MsgNoStar), PopupText());
		TapPopup("BtnCancel");

		// The one added star makes the price exactly affordable. The wait below covers both the
		// level change and the server's answer.
		UserData.Instance.UserStarChange(1);
		Click(buy);
		TapPopup("BtnOk");
		Assert.True(RunUntil(() => UserData.Instance.landLevel == 1 && !NetworkManager.CheckNet(), 300));   // CMD028 answered
		// Stars and gold both end at zero. The map width becomes 13 and the shop closes once the
		// purchase is done.
		Assert.Equal(0, UserData.Instance.getUserStar());
		Assert.Equal(0, UserData.Instance.getUserGold());
		Assert.Equal(13, map.tileMgr.mapSizeW);
		Assert.Null(GameObject.Find("ShopMenu"));
		NoFaults();
	}

	[Fact]
	public void AWorkingTrainingHallWithNoUnitOfMineShowsNoTrainingOfAnEarlierOne()
	{
		SaveData.BdData hall = default(SaveData.BdData);
		// The hero is declared outside the setup callback so the test keeps a reference to the
		// hero created during the load.
		CharacterData hero = null;
		map = LoadTown(false, () => {
			hall = Saved("herotraining", 14, 14);
			hall.working = true;
			// The hall and the hero both start now and last an hour, so both are still running
			// when the hall is tapped.
			hall.workingStartTime = UserData.Instance.NowTime();
			hall.workingTimeMax = 3600f;
			Save(Saved("commander", 8, 8), hall);
			hero = CharacterData.CreateHero(0, 0);
			hero.training = true;
			// trainBdKey ties the hero to this hall's key, and that link is how the info panel
			// finds the unit training there.
			hero.trainBdKey = hall.bdKey;
			hero.trainStartTime = UserData.Instance.NowTime();
			hero.trainTime = 3600f;
			UserData.Instance.UserAddMyHero(hero);
		});
		MapUIManager ui = GameObject.Find("Map Main UI").GetComponent<MapUIManager>();
		Tap(Bd("herotraining"));
		Assert.Equal(MapUIManager.BdInfoType.Training, ui.curBdInfoUI);
		// The info panel shows the very hero saved as training in this hall.
		Assert.Same(hero, ui.curBdInfoTrainingUnit);
		ui.BdInfoCloseClicked();
		EngineHost.Step();

		hero.training = false;                                  // its training taken, the hall still at work
		Tap(Bd("herotraining"));
		// With no hero of the player's training there, the panel shows the trainer as ready and
		// hides the training controls, even though the hall's own work has not ended.
		Assert.Equal(MapUIManager.BdInfoType.TrainerReady, ui.curBdInfoUI);
		Assert.False(UI("BdInfoPanel/BdTrainingCtrlPanel").activeSelf);
		NoFaults();
	}
}
