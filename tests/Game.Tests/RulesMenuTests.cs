// Rules of the town's unit/item menus and the battle menus: branches and refusals
// through the handlers a tap reaches, and the balances the cost and reward logs (CMD028) send.
using UnityEngine;
using Xunit;
using static TestGame;

public class RulesMenuTests
{
	// The star shop's art as StarShopMenu looks it up (its panels, tabs, list and card).
	static void StarShopArt()
	{
		// The billing module is added and stepped once so its Start has run before any star shop
		// opens.
		new GameObject("InAppPurchaseModule").AddComponent<InAppSampleScript>();
		EngineHost.Step();
		// Each prefab fetched through Utility.GetTownPrefab is given child objects at the listed
		// paths, with the components StarShopMenu and its cards look for.
		GameObject art = (GameObject)Utility.GetTownPrefab("Starshop/StarShopMenu");
		art.AddComponent<StarShopMenu>();
		foreach (string n in new[] { "ContentPanel", "TabPanel/SprCashArrow", "TabPanel/SprItemArrow", "TabPanel/SprGoldArrow" }) TestGame.Art(art, n);
		foreach (string n in new[] { "MenuPanel/LblStar", "MenuPanel/LblGold" }) TestGame.Art(art, n, typeof(UILabel));
		foreach (string n in new[] { "MenuPanel/BtnClose", "MenuPanel/BtnBack" }) TestGame.Art(art, n, typeof(UIButtonMessage));
		foreach (string n in new[] { "CheckBoxCash", "CheckBoxItem", "CheckboxGold" }) TestGame.Art(art, "TabPanel/" + n, typeof(UIButtonMessage), typeof(UICheckbox));
		TestGame.Art((GameObject)Utility.GetTownPrefab("Starshop/StarShopScroll"), "UIGrid", typeof(UIGrid));
		GameObject card = (GameObject)Utility.GetTownPrefab("Starshop/StarShopScrollItem");
		card.AddComponent<UIButtonMessage>();
		TestGame.Widgets(card, "FrontRoot\n SprFrontBase\n SprItem\n SprClass\n SprSetType\n LblName\n LblText\n LblItemNum\n LblCoin\n SprCoinIcon\n LblTapSale\n SprTapLeft\n SprTapSaleBase\n BtnInfo\nBackRoot\n LblExplain");
	}

	[Fact]
	public void TheMedicalCentresNoGoldPopupOpensTheStarShopOnTheGoldTab()
	{
		TestGame.LoadTown(false);
		UserData ud = UserData.Instance;
		CharacterData hero = CharacterData.CreateHero(0, 0);
		ud.UserAddMyHero(hero);
		// Half hp makes the hero need a cure; gold set to zero below means the cure cannot be
		// paid, which brings up the no-gold popup.
		hero.hp = hero.hpMax / 2f;
		MedicalMenuManager medical = new GameObject("MedicalMenu").AddComponent<MedicalMenuManager>();
		EngineHost.Step();
		// The selection is written into private fields, so the cure click works on this hero
		// without the menu's list being tapped.
		Set(medical, "cureHeroData", hero);
		Set(medical, "selectedHeroIndex", ud.myHeroes.IndexOf(hero));
		ud.UserGoldChange(-ud.getUserGold());
		// The shop's art is built only now, after the medical menu's Start, and is in place before
		// the popup's OK opens the shop.
		StarShopArt();

		medical.SendMessage("HeroCureClicked");
		Assert.Equal(Strings.InitString(MsgId.MsgNoGold), TestGame.PopupText());
		TestGame.TapPopup("BtnOk");

		StarShopMenu shop = GameObject.Find("ShopMenu").GetComponent<StarShopMenu>();
		Assert.Equal(StarShopMenu.TabMenu.Gold, shop.SelectedTabMenu);      // as every other menu's no-gold answer
	}

	[Fact]
	public void SkillPointsAreBoughtForStarsOneAtATimeUpToTheCap()
	{
		TestGame.LoadTown(false);
		UserData ud = UserData.Instance;
		CharacterData hero = CharacterData.CreateHero(0, 0);                 // level 1: every point is a bought one
		ud.UserAddMyHero(hero);
		GameObject menu = new GameObject("UnitMenuHero(Clone)");
		menu.transform.parent = new GameObject("UnitMenu").transform;
		UnitMenuHeroManager roster = menu.AddComponent<UnitMenuHeroManager>();
		roster.selectedHeroIndex = ud.myHeroes.IndexOf(hero);
		GameObject skills = new GameObject("HeroSkillSkills");
		new GameObject("LblPoint", typeof(UISysFontLabel)).transform.parent = skills.transform;
		Set(roster, "panelHeroSkillSkills", skills);
		// Exactly 25 stars: one point costs 10 (25 → 15), leaving enough for a second buy, so the
		// later refusal comes from the cap and not from the stars.
		ud.UserStarChange(25 - ud.getUserStar());
		// 17 sits one below the cap of 18, so one buy reaches it.
		hero.skillPoint = 17;

		roster.SendMessage("SkillPointUpClicked");
		TestGame.TapPopup("BtnOk");
		Assert.Equal(18, hero.skillPoint);
		Assert.Equal(15, ud.getUserStar());                                 // 10 stars a point

		// At the cap no confirm popup appears: the limit message is shown, and tapping OK leaves
		// points and stars as they were.
		roster.SendMessage("SkillPointUpClicked");                           // 18 is the cap
		Assert.Equal(Strings.InitToken(MsgId.MsgUnitHeroAddSkillLimit, new[] { "18" }), TestGame.PopupText());
		TestGame.TapPopup("BtnOk");
		Assert.Equal(18, hero.skillPoint);
		Assert.Equal(15, ud.getUserStar());
	}

	[Fact]
	public void TheItemShopsCloseTheLevelUpRewardAndTheRetriesLogTheBalanceBeforeTheChangeAndAfter()
	{
		UserData ud = TestGame.NewPlayer();
		TestGame.SignUp();
		TestGame.TownPopups();
		ud.UserGoldChange(500);
		// The gold after the +500 is the balance before the visit's trades; with 500 gold the
		// close logs "500|-120|380".
		int gold = ud.getUserGold();
		ShopMenuManager shop = new GameObject("ShopMenu").AddComponent<ShopMenuManager>();
		ShopMenuItemManager trades = new GameObject("ShopMenuItem(Clone)").AddComponent<ShopMenuItemManager>();
		trades.transform.parent = shop.transform;
		shop.curView = trades.transform;
		trades.isChange = true;
		trades.changeGold = -120;                                            // the visit's trades, paid as they were made
		ud.UserGoldChange(-120);

		shop.CloseShopMenu();
		Assert.True(TestGame.RunUntil(() => !NetworkManager.CheckNet()));
		Assert.Equal(NetworkManager.ACT_ID_SHOP_CLOSE_SUB + "|" + gold + "|-120|" + (gold - 120), TestGame.LastCostLog());

		// The grant uses integer division: level 1 gives 1 star, level 40 gives 3.
		int star = ud.getUserStar(), grant = 1 + ud.getUserLevel() / 20;
		new GameObject("MainReward").AddComponent<RewardMenuManager>().SetUserLevelUpReward();
		Assert.True(TestGame.RunUntil(() => !NetworkManager.CheckNet()));
		Assert.Equal(NetworkManager.ACT_ID_USER_LEVELUP_REWARD + "|" + star + "|" + grant + "|" + (star + grant), TestGame.LastCostLog());

		// A fresh item manager with only changeGold set; the retry popup's OK is expected to send
		// the same close log, built from the same balances.
		trades = new GameObject("ShopMenuItem(Clone)").AddComponent<ShopMenuItemManager>();   // the shop close's log, sent again
		trades.changeGold = -120;
		trades.OpenPopSelectNetErrorCmd028ShopClose();
		TestGame.TapPopup("BtnOk");
		Assert.True(TestGame.RunUntil(() => !NetworkManager.CheckNet()));
		Assert.Equal(NetworkManager.ACT_ID_SHOP_CLOSE_SUB + "|" + gold + "|-120|" + (gold - 120), TestGame.LastCostLog());

		MapManager map = new GameObject("Map Manager").AddComponent<MapManager>();   // a star building placed: its log sent again
		// The map manager, map UI and building are disabled so their per-frame code does not run;
		// only the retry popup's path is exercised.
		map.enabled = false;
		MapUIManager ui = new GameObject("Map Main UI").AddComponent<MapUIManager>();
		ui.enabled = false;
		BuildingData bd = map.installBdInfo = new GameObject("windmill_s").AddComponent<BuildingData>();
		bd.enabled = false;
		bd.refBd = Xmls.Instance.buildings[Xmls.Instance.GetBdArrayIndex("windmill_s")];
		bd.buyPriceType = 1;                                                  // InstallBd has reset the map's price type to 0
		ui.OpenPopSelectNetErrorCmd028SaveMap();
		TestGame.TapPopup("BtnOk");
		Assert.True(TestGame.RunUntil(() => !NetworkManager.CheckNet()));
		// The star count is read after the resend; the log line is expected to end with a 20-star
		// amount, star + 20 before and the current star count after.
		star = ud.getUserStar();
		// [^1] takes the last log line the server recorded.
		Assert.EndsWith("|" + NetworkManager.ASSET_STAR + "|" + NetLog.Init(NetLogId.Star) + "|" + (star + 20) + "|20|" + star, TestGame.ServerRecords<System.Collections.Generic.List<string>>("logs")[^1]);
	}
}
