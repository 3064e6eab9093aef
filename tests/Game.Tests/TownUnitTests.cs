// The town's unit, shop and reward jobs through the menus' own handlers: the button handler a
// tap reaches, the select pop-up it opens and the OK tap on it, and the server's answer to the save it sends.
// The art is not here: a menu gets the children its tested path looks up (TestGame.Art), or the fields it
// would have found set; the town's root objects are made as the scene has them.
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using static TestGame;

public class TownUnitTests
{
	/// <summary>
	/// A fresh player record for each test: xUnit builds a new instance of the class per Fact, so
	/// the constructor runs before every test. The tests read gold, stars, heroes, soldiers and
	/// items from this record.
	/// </summary>
	readonly UserData ud;

	public TownUnitTests()
	{
		ud = TestGame.NewPlayer();
		TestGame.TownPopups();
		// commandCenterBuilt is static and outlives a test. The quest test sets it true, so it is
		// reset here, or a later test would start with the command centre already built.
		MapManager.commandCenterBuilt = false;
	}

	// The town scene's roots the menus look up; their own Update stays off (the town itself is tested in TownBuildingTests).
	static MapUIManager Town()
	{
		new GameObject("MapSound").AddComponent<MapSound>();
		new GameObject("Map Manager").AddComponent<MapManager>().enabled = false;
		MapUIManager ui = new GameObject("Map Main UI").AddComponent<MapUIManager>();
		ui.enabled = false;
		// BuildingManager.Instance is shared across tests, so both lists are replaced with empty
		// ones. This keeps buildings or decorations from an earlier test out of the lists.
		BuildingManager.Instance.bds = new System.Collections.Generic.List<Transform>();   // as MapManager.Awake sets them
		BuildingManager.Instance.decos = new System.Collections.Generic.List<Transform>();
		// The UI manager is returned for tests that must set its private panels, as the quest test
		// does.
		return ui;
	}

	// A menu script on its object, under the menu root that the server callbacks look it up in.
	static T Menu<T>(string root, string name) where T : Component
	{
		GameObject go = new GameObject(name);
		// With a null root the menu stays at the scene's top level, as the medical, trainer and
		// smelt menus do. Each call makes a new root object, so two menus given the same root name
		// sit under different objects.
		if (root != null) go.transform.parent = new GameObject(root).transform;
		return go.AddComponent<T>();
	}

	static GameObject Button(string name, string tag = "Untagged")
	{
		GameObject go = new GameObject(name);
		// The tag defaults to Unity's built-in "Untagged". The stat test passes "0" for the plus
		// button its handler is given.
		go.tag = tag;
		return go;
	}

	// A tap on a menu's button: its UIButtonMessage sends to the handler it was wired to.
	static void Tap(GameObject menu, string button)
	{
		// Finds the named child anywhere under the menu and reads how its UIButtonMessage is
		// wired. The handler is then called with the button object as its argument, without the
		// press and click messages a camera would send.
		UIButtonMessage msg = Utility.FindGameObject(menu, button).GetComponent<UIButtonMessage>();
		msg.target.SendMessage(msg.functionName, msg.gameObject);
	}

	// A roster card's sale button, three levels below the card named by the hero's index.
	static GameObject SaleButton(int index)
	{
		// The card is named after the hero's list position as text; for example, the hero at
		// position 2 gets a card named "2".
		Transform t = new GameObject("" + index).transform;
		// Each pass makes the new object a child of the last one and steps down into it. t
		// therefore ends on BtnSaleX, and that deepest object is what the sale handler receives.
		foreach (string name in new[] { "SalePanel", "Background", "BtnSaleX" })
		{
			Transform c = new GameObject(name).transform;
			c.parent = t;
			t = c;
		}
		return t.gameObject;
	}

	// The roster's (or the medical centre's) hero list as InitHeroCards rebuilds it after a sale or a slot pack: the
	// title (the anchor), the count, the list and its card.
	static void RosterArt(Component roster, string list = "Unit/UnitMenuHeroList", string title = "sprTitleIcon,sprTitleFont")
	{
		// The default title string splits into two fields, sprTitleIcon and sprTitleFont, and each
		// gets its own UISprite object. The medical centre passes "anchor", which gives one field.
		foreach (string f in title.Split(',')) Set(roster, f, new GameObject(f, typeof(UISprite)));
		Set(roster, "lblHeroNum", new GameObject("LblHeroNum", typeof(UILabel)));
		// The list prefab needs a UIGrid at ScrollPanel/UIGrid, so the rebuilt list has a grid to
		// lay the cards into.
		TestGame.Art((GameObject)Utility.GetTownPrefab(list), "ScrollPanel/UIGrid", typeof(UIGrid));
		GameObject card = (GameObject)Utility.GetTownPrefab("Unit/UnitMenuHeroListItem");
		// The UIButtonMessage goes on the card's root; the named parts below it are then added one
		// by one.
		card.AddComponent<UIButtonMessage>();
		foreach (string n in new[] { "SprFaceAni", "SprTypeColor", "SprTypeBg", "SprGrade", "SprClassIcon", "SprBg", "SprGoldIcon", "BtnInfo/Background", "BtnSaleX/Background" })
			TestGame.Art(card, n, typeof(UISprite));
		foreach (string n in new[] { "LblLevel", "LblGold" }) TestGame.Art(card, n, typeof(UILabel));
		foreach (string n in new[] { "SprInfoBase", "SprLevelBase", "SalePanel", "AniPanel" }) TestGame.Art(card, n);
		TestGame.Art(card, "BtnInfo", typeof(UIButtonMessage), typeof(UIImageButton));
		TestGame.Art(card, "BtnSaleX", typeof(UIButtonMessage));
		foreach (string bar in new[] { "ProgHp", "ProgExp" })
			TestGame.Art(card, bar, typeof(UISlider)).GetComponent<UISlider>().foreground = TestGame.Art(card, bar + "/Foreground", typeof(UISprite)).transform;
	}

	static CharacterData Hero(int level)
	{
		CharacterData hero = CharacterData.CreateHero(0, 0);
		// A new hero is raised by level - 1 levels, so Hero(4) ends at level 4, as the trainer
		// test's "Lv.4 -> Lv.5" label confirms.
		CharacterData.CharacterChangeLevel(hero, level - 1, true);
		// expMax is recomputed for the new level and grade, so the hero's next-level threshold
		// matches its level.
		hero.expMax = CharacterData.GetNextExp(hero.level, hero.grade);
		// The hero is added through UserData.Instance, while the tests look it up in ud.myHeroes;
		// those checks rely on ud being that same record.
		UserData.Instance.UserAddMyHero(hero);
		return hero;
	}

	[Fact]
	public void ASoldHeroLeavesTheRosterForItsPriceAndTheRosterIsSaved()
	{
		// The player signs up first because this test waits on the server's answers and checks the
		// cost log. Each test here that waits on the server does the same, and tests without a
		// save skip it.
		TestGame.SignUp();
		Town();
		CharacterData hero = Hero(5);
		// Gold and the sale price are taken before the sale; the price comes from the hero's level
		// (5) and grade.
		int gold = ud.getUserGold(), price = CharacterData.GetPrice(hero.level, hero.grade);
		UnitMenuHeroManager roster = Menu<UnitMenuHeroManager>("UnitMenu", "UnitMenuHero(Clone)");
		RosterArt(roster);
		// The hero's position in myHeroes names the card, so the handler resolves this BtnSaleX to
		// that hero.
		roster.SaleHeroClicked(SaleButton(ud.myHeroes.IndexOf(hero)));
		// The confirm pop-up shows the price formatted by ReturnCommaNum. Nothing is paid until
		// BtnOk is tapped.
		Assert.Contains(Utility.ReturnCommaNum(price, false), TestGame.PopupText());
		TestGame.TapPopup("BtnOk");

		Assert.Equal(gold + price, ud.getUserGold());
		Assert.DoesNotContain(hero, ud.myHeroes);
		Assert.True(TestGame.RunUntil(() => !NetworkManager.CheckNet()));   // CMD010 answered, then CMD028
		Assert.Null(TestGame.PopupText());                                  // no retry pop-up
		// The cost log joins four values with "|": the action id, the gold before, the change and
		// the gold after. For example, 1000 gold and a price of 300 give "id|1000|300|1300".
		Assert.Equal(NetworkManager.ACT_ID_SALEHERO + "|" + gold + "|" + price + "|" + (gold + price), TestGame.LastCostLog());
	}

	[Fact]
	public void AHeroInTrainingOrWearingGearIsNotSold()
	{
		Town();
		UnitMenuHeroManager roster = Menu<UnitMenuHeroManager>("UnitMenu", "UnitMenuHero(Clone)");
		CharacterData hero = Hero(5);
		// One sale button serves both refused attempts, since the same hero and card are tried
		// twice.
		GameObject sale = SaleButton(ud.myHeroes.IndexOf(hero));

		// While training is set, the sale stops at the already-training pop-up.
		hero.training = true;
		roster.SaleHeroClicked(sale);
		Assert.Equal(Xmls.Instance.msgs["MsgHeroAlreadyTraining"], TestGame.PopupText());
		TestGame.TapPopup("BtnOk");
		hero.training = false;
		// Giving the weapon slot an atlas name is how the test makes the hero count as wearing
		// gear.
		hero.weapon.atlasName = "weapons";
		roster.SaleHeroClicked(sale);
		Assert.Equal(Xmls.Instance.msgs["MsgHeroSaleExistItem"], TestGame.PopupText());
		TestGame.TapPopup("BtnOk");
		// Neither refused attempt removed the hero from the roster.
		Assert.Contains(hero, ud.myHeroes);
	}

	[Fact]
	public void EquippingSwapsTheWornWeaponIntoTheInventoryAndStatPointsRaiseStatsUntilSpent()
	{
		Town();
		UnitMenuHeroManager roster = Menu<UnitMenuHeroManager>("UnitMenu", "UnitMenuHero(Clone)");
		CharacterData hero = Hero(5);
		// The roster's handlers act on the hero at selectedHeroIndex, so it must point at this
		// hero before the equip and stat messages are sent.
		roster.selectedHeroIndex = ud.myHeroes.IndexOf(hero);
		XmlData.XmlItem worn = Xmls.Instance.weapons[0], next = Xmls.Instance.weapons[1];
		worn.atlasName = "worn";
		CharacterData.SetWeaponItem(hero, worn);
		// The weapon to equip goes into the inventory; its index there is found by item name when
		// the message is sent.
		ud.UserAddItemWeaponToInven(next, true);

		roster.SendMessage("EquipHeroItemWeapon", ud.invenItemWeapon.FindIndex(i => i.itemName == next.itemName));
		Assert.Equal(next.itemName, hero.weapon.itemName);
		// Before the swap the inventory held only next, and afterwards it holds exactly one
		// weapon: the worn one. So next left the inventory and worn came in.
		Assert.Equal(worn.itemName, Assert.Single(ud.invenItemWeapon).itemName);

		GameObject stats = new GameObject("HeroBaseStatPanel");              // the stat labels it writes
		foreach (string l in new[] { "LblSTR", "LblPoint" }) new GameObject(l, typeof(UISysFontLabel)).transform.parent = stats.transform;
		// The handler writes to LblSTR and LblPoint under this panel, so the panel is set before
		// the plus button is pressed.
		Set(roster, "panelHeroBaseStat", stats);
		// One point means the first press spends it and the second finds none.
		hero.statPoint = 1;
		int str = hero.str;
		roster.SendMessage("StatusPlusBtnClicked", Button("BtnSTRPlus", "0"));
		Assert.Equal(str + 1, hero.str);
		Assert.Equal(0, hero.statPoint);
		roster.SendMessage("StatusPlusBtnClicked", Button("BtnSTRPlus", "0"));
		Assert.Equal(Xmls.Instance.msgs["MsgUnitHeroStatPointNone"], TestGame.PopupText());
		// The refused second press leaves strength at its first raise.
		Assert.Equal(str + 1, hero.str);
	}

	[Fact]
	public void ASlotPackAddsFiveHeroSlotsForItsStarsUpToFifty()
	{
		TestGame.SignUp();
		Town();
		UnitMenuHeroManager roster = Menu<UnitMenuHeroManager>("UnitMenu", "UnitMenuHero(Clone)");
		RosterArt(roster);
		// The star-shop row numbered 30, whose name the pop-up is checked for and whose price is
		// charged.
		XmlData.XmlStarShop pack = System.Array.Find(Xmls.Instance.starShop, s => s.no == 30);
		// Stars are set to the price plus 3, so exactly 3 remain after one purchase, as checked
		// below.
		ud.UserStarChange((int)pack.price + 3);

		// At 50 packs the pop-up still names the pack, but tapping OK buys nothing, and the count
		// stays 50.
		ud.userHeroSlotPack = 50;
		roster.SendMessage("HeroPlusClicked", Button("BtnHeroPlus"));
		Assert.Contains(pack.name, TestGame.PopupText());                   // no more packs past 50
		TestGame.TapPopup("BtnOk");
		Assert.Equal(50, ud.userHeroSlotPack);

		ud.userHeroSlotPack = 10;
		// The limit is read before the purchase, so the check after it sees exactly five more
		// slots.
		int limit = ud.GetHeroLimit();
		roster.SendMessage("HeroPlusClicked", Button("BtnHeroPlus"));
		TestGame.TapPopup("BtnOk");
		Assert.Equal(3, ud.getUserStar());
		Assert.Equal(limit + 5, ud.GetHeroLimit());
		Assert.True(TestGame.RunUntil(() => !NetworkManager.CheckNet()));   // CMD006, CMD028
		// The star log uses the same four-part form: stars before (price + 3), the change (-price)
		// and 3 after. A price of 20 would give "id|23|-20|3".
		Assert.Equal(NetworkManager.ACT_ID_STARSHOP_COST + "|" + ((int)pack.price + 3) + "|" + -(int)pack.price + "|3", TestGame.LastCostLog());
	}

	[Fact]
	public void ASoldierIsHiredForGoldOnceItsTrainingHallAndLevelAllowIt()
	{
		Town();
		BuildingManager building = BuildingManager.Instance;
		UnitMenuSoldierManager soldiers = TestGame.SoldierMenu();
		// Card 0's gold price plus 7, so the hire leaves exactly 7.
		ud.UserGoldChange(ud.mySoldiers[0].priceGold + 7);

		Tap(soldiers.gameObject, "Soldier0");
		Assert.Equal(Xmls.Instance.msgs["MsgSoldierBuyBdNone"], TestGame.PopupText());   // no training hall
		TestGame.TapPopup("BtnOk");

		// A BuildingData on the soldier trainer field gives the town a training hall, and the
		// level check becomes the next refusal.
		building.bdSoldierTrainer = new GameObject("soldiertraining").AddComponent<BuildingData>().transform;
		Tap(soldiers.gameObject, "Soldier1");
		Assert.Contains("8", TestGame.PopupText());                          // card 1 needs player level 8
		TestGame.TapPopup("BtnOk");

		// With a hall and a high enough level, card 0's tap asks for confirmation by the soldier's
		// name.
		Tap(soldiers.gameObject, "Soldier0");
		Assert.Contains(Xmls.Instance.soldierNames[ud.mySoldiers[0].nameId].name, TestGame.PopupText());
		TestGame.TapPopup("BtnOk");
		Assert.Equal(7, ud.getUserGold());
		// mySoldiersBuyed holds one entry per soldier card, and the hired card's entry becomes 1.
		Assert.Equal(1, ud.mySoldiersBuyed[0]);
		Assert.Null(TestGame.PopupText());
	}

	[Fact]
	public void ASoldierHiredForStarsIsUnlockedAtOnce()
	{
		Town();
		UnitMenuSoldierManager soldiers = TestGame.SoldierMenu();
		// Card 3's star price plus 2, so the hire leaves exactly 2 stars.
		ud.UserStarChange(ud.mySoldiers[3].priceStar + 2);

		// The tap goes to BtnBuyNow inside card 3, not to the card itself.
		Tap(Utility.FindGameObject(soldiers.gameObject, "Soldier3"), "BtnBuyNow");
		Assert.Contains(Xmls.Instance.soldierNames[ud.mySoldiers[3].nameId].name, TestGame.PopupText());
		TestGame.TapPopup("BtnOk");

		Assert.Equal(2, ud.getUserStar());
		Assert.Equal(1, ud.mySoldiersBuyed[3]);
		// The card's LockRoot child is turned off once the star hire is paid.
		Assert.False(Utility.FindGameObject(Utility.FindGameObject(soldiers.gameObject, "Soldier3"), "LockRoot").activeSelf);
		Assert.Null(TestGame.PopupText());
	}

	[Fact]
	public void CombiningHeroesSavesTheRosterAndStartsTheCardAnimationOnTheServersAnswer()
	{
		TestGame.SignUp();
		Town();
		ud.tutorialCompleted = true;
		UnitMenuTradeManager trade = Menu<UnitMenuTradeManager>("UnitMenu", "UnitMenuTrade(Clone)");
		CharacterData main = Hero(3), food = Hero(4);
		trade.mainHero = main;
		// The trade takes four food slots: the food hero fills the first and the other three stay
		// null.
		Set(trade, "tradeHero", new CharacterData[] { food, null, null, null });
		// The main hero's level and exp are kept to compare against after the trade.
		int level = main.level; float exp = main.exp;

		trade.SendMessage("BaseGetClicked");
		TestGame.TapPopup("BtnOk");

		// isTradeSuccess is private, so it is read by reflection. The outcome is read back rather
		// than forced. The assert ties it to the main hero: a success must change its level, its
		// exp or its grade from "D", and a failure must leave all three.
		bool success = (bool)typeof(UnitMenuTradeManager).GetField("isTradeSuccess", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(trade);
		Assert.Equal(success, main.level != level || main.exp != exp || main.grade != "D");
		// The card animation state is reached only after the server answers the save, so the test
		// polls for it with a limit of 300.
		Assert.True(TestGame.RunUntil(() => trade.TradeProcessing == UnitMenuTradeManager.TradeState.CardAni, 300));
	}

	[Fact]
	public void AScoutedHeroJoinsTheRosterForTheCardsGoldAndIsSaved()
	{
		TestGame.SignUp();
		Town();
		ud.tutorialCompleted = true;
		GameObject art = (GameObject)Utility.GetTownPrefab("Shop/ShopMenuScout");
		art.AddComponent<ShopMenuScoutManager>();
		TestGame.Art(art, "LblTicket", typeof(UILabel));
		for (int i = 0; i < 3; i++)
		{
			TestGame.Art(art, "BasePanel/Card" + i, typeof(UIButtonMessage), typeof(UICheckbox), typeof(BoxCollider));
			TestGame.Art(art, "BasePanel/Card" + i + "/SprCard", typeof(UISpriteAnimation));
			TestGame.Art(art, "CardCostPanel/Card" + i + "/LblValue", typeof(UILabel));
			TestGame.Art(art, "CardBackPanel/Card" + i);
			TestGame.Art(art, "CardPanel/Card" + i);
		}
		// The prepared prefab is cloned and the clone is put under a ShopMenu root; the test works
		// only on the clone.
		ShopMenuScoutManager scout = ((GameObject)Object.Instantiate(art)).GetComponent<ShopMenuScoutManager>();
		scout.transform.parent = new GameObject("ShopMenu").transform;
		// The gold cost comes from the first scout row, which belongs to Card0.
		int cost = Xmls.Instance.scout[0].costVal;
		ud.UserGoldChange(cost + 11);
		// The count before the scout is the index the new hero is expected at, because it is added
		// at the end.
		int heroes = ud.myHeroes.Count;

		Tap(scout.gameObject, "Card0");
		Assert.Contains(Utility.ReturnCommaNum(cost, false), TestGame.PopupText());
		TestGame.TapPopup("BtnOk");

		Assert.Equal(11, ud.getUserGold());
		Assert.Equal(heroes + 1, ud.myHeroes.Count);
		// The newly scouted hero carries the isNewAdd flag.
		Assert.True(ud.myHeroes[heroes].isNewAdd);
		Assert.True(TestGame.RunUntil(() => scout.ScoutProcessing >= ShopMenuScoutManager.ScoutState.CardAni, 300));   // CMD010 answered
	}

	// The item's info panel over the shop's tab and card, and its Buy button tapped.
	static void TapBuy(ShopMenuItemManager shop, ShopMenuItemManager.MainTab tab, int index, XmlData.XmlItem item)
	{
		// The shop's tab and card index, and the info panel's class and name, are set the way a
		// card tap would leave them before Buy is pressed.
		Set(shop, "selectedMainTab", tab);
		Set(shop, "selectedCardIndex", index);
		MainItemInfo info = new GameObject("MainItemInfo").AddComponent<MainItemInfo>();
		Set(info, "selectedCardIndex", index);
		Set(info, "selectedItemClass", item.itemClass);
		Set(info, "strItemName", item.itemName);
		info.SendMessage("BtnBuyClicked");
		// One engine step runs after the click and before the caller taps the pop-up.
		EngineHost.Step();
	}

	[Fact]
	public void AnItemIsBoughtAtItsRarityPriceLessTheSaleRate()
	{
		Town();
		ShopMenuItemManager shop = Menu<ShopMenuItemManager>("ShopMenu", "ShopMenuItem(Clone)");
		int index = 0;
		XmlData.XmlItem sword = Xmls.Instance.weapons[index];
		// The full price is the table price times rarity + 1; for example, a price of 100 at
		// rarity 2 makes 300.
		int price = sword.price * ((int)sword.itemRare + 1);
		// A 20% sale rate, which the assertions below apply.
		ud.rateShopSale = 20;
		ud.UserGoldChange(price);                                           // the info panel asks for the full price

		TapBuy(shop, ShopMenuItemManager.MainTab.Weapon, index, sword);
		Assert.Contains(sword.itemName, TestGame.PopupText());
		TestGame.TapPopup("BtnOk");

		// price * 20 / 100 is what is left after paying. For example, at 300 the player keeps 60
		// and pays 240.
		Assert.Equal(price * 20 / 100, ud.getUserGold());                   // the shop takes it less 20%
		// The bought sword's inventory index, which the sell panels and the shop are pointed at.
		int owned = ud.invenItemWeapon.FindIndex(i => i.itemName == sword.itemName);
		Assert.True(owned >= 0);

		MainItemInfo info = new GameObject("MainItemInfo").AddComponent<MainItemInfo>();   // sold back for a tenth
		Set(info, "selectedCardIndex", owned);
		Set(info, "selectedItemClass", sword.itemClass);
		// The shop's selected card is also set to the owned sword, so both sides name the same
		// item.
		Set(shop, "selectedCardIndex", owned);
		info.SendMessage("BtnSellClicked");
		EngineHost.Step();
		TestGame.TapPopup("BtnCancel");                                     // kept: no sale is counted
		// After the cancel there is no achievement entry with refId 104.
		Assert.DoesNotContain(ud.myAchivement, a => a.refId == 104);
		info = new GameObject("MainItemInfo").AddComponent<MainItemInfo>();
		Set(info, "selectedCardIndex", owned);
		Set(info, "selectedItemClass", sword.itemClass);
		info.SendMessage("BtnSellClicked");
		EngineHost.Step();
		TestGame.TapPopup("BtnOk");
		// The sale adds price / 10 with integer division. At 300 this adds 30 to the 60 left,
		// making 90.
		Assert.Equal(price * 20 / 100 + price / 10, ud.getUserGold());
		Assert.DoesNotContain(ud.invenItemWeapon, i => i.itemName == sword.itemName);
		// The confirmed sale creates the refId 104 entry with a count of 1.
		Assert.Contains(ud.myAchivement, a => a.refId == 104 && a.completedNum == 1);
	}

	[Fact]
	public void BuyingATunicCountsTowardsTheTunicPurchaseAchievement()
	{
		Town();
		ShopMenuItemManager shop = Menu<ShopMenuItemManager>("ShopMenu", "ShopMenuItem(Clone)");
		EngineHost.Step();                                                  // its Start opens the weapon tab
		// The first armor row of class Tunic; the same index is used as the shop's card index.
		int index = Xmls.Instance.armors.FindIndex(a => a.itemClass == HeroItemClass.Tunic);
		XmlData.XmlItem tunic = Xmls.Instance.armors[index];
		// Exactly the full rarity price is given, so the purchase is affordable.
		ud.UserGoldChange(tunic.price * ((int)tunic.itemRare + 1));

		TapBuy(shop, ShopMenuItemManager.MainTab.Armor, index, tunic);
		TestGame.TapPopup("BtnOk");
		// The purchase leaves the refId 94 entry at a count of 1.
		Assert.Contains(ud.myAchivement, a => a.refId == 94 && a.completedNum == 1);
	}

	[Fact]
	public void AllHeroesAreCuredForFiveStarsOnlyWhenOneIsHurt()
	{
		Town();
		MedicalMenuManager medical = Menu<MedicalMenuManager>(null, "MedicalMenu");
		CharacterData hurt = Hero(3), dead = Hero(4);
		// Six stars, so a single five-star cure leaves exactly 1.
		ud.UserStarChange(6);

		// With every hero at full health, the press shows only the notice.
		medical.SendMessage("HeroAllCureClicked");
		Assert.Equal(Xmls.Instance.msgs["MsgHeroAllCureNotice"], TestGame.PopupText());
		TestGame.TapPopup("BtnOk");

		hurt.hp = 1;
		dead.hp = 0;
		dead.isDeath = true;
		medical.SendMessage("HeroAllCureClicked");
		TestGame.TapPopup("BtnOk");
		// One star left proves only the second press was charged.
		Assert.Equal(1, ud.getUserStar());
		Assert.Equal(hurt.hpMax, hurt.hp);
		Assert.False(dead.isDeath);
		// The dead hero is revived and its mp is refilled to the maximum.
		Assert.Equal(dead.mpMax, dead.mp);
	}

	[Fact]
	public void AHeroPickedForCureIsCuredAfterTheListIsSorted()
	{
		Town();
		MedicalMenuManager medical = Menu<MedicalMenuManager>(null, "MedicalMenu");
		RosterArt(medical, "Medical/MedicalMenuHeroList", "anchor");
		// A lower-level hero added before the hurt one, so a level sort can change the hurt hero's
		// position in the list.
		Hero(3);
		CharacterData hurt = Hero(5);
		hurt.hp = 1;
		Set(medical, "cureHeroData", hurt);                                 // picked, as its card's tap leaves it
		medical.SetHeroList(MedicalMenuManager.SortType.NormalLevel);       // the sort tab rebuilds the list
		// 1000 gold to pay for the cure; the check below only needs some of it spent.
		ud.UserGoldChange(1000);

		medical.SendMessage("HeroCureClicked");
		Assert.Equal(Strings.InitString(MsgId.MsgHeroCure), TestGame.PopupText());
		TestGame.TapPopup("BtnOk");
		Assert.Equal(hurt.hpMax, hurt.hp);
		Assert.True(ud.getUserGold() < 1000);
	}

	[Fact]
	public void TheMedicalCentreLogsAHeroSaleAndASlotPackAsTheRosterDoes()
	{
		TestGame.SignUp();
		Town();
		MedicalMenuManager medical = Menu<MedicalMenuManager>(null, "MedicalMenu");
		RosterArt(medical, "Medical/MedicalMenuHeroList", "anchor");
		CharacterData hero = Hero(5);
		int gold = ud.getUserGold(), price = CharacterData.GetPrice(hero.level, hero.grade);
		// The medical centre's sale handler is given the same card path as the roster's, and its
		// log is checked in the same format.
		medical.SaleHeroClicked(SaleButton(ud.myHeroes.IndexOf(hero)));
		TestGame.TapPopup("BtnOk");
		Assert.True(TestGame.RunUntil(() => !NetworkManager.CheckNet()));   // CMD010 answered, then CMD028
		Assert.Equal(NetworkManager.ACT_ID_SALEHERO + "|" + gold + "|" + price + "|" + (gold + price), TestGame.LastCostLog());

		XmlData.XmlStarShop pack = System.Array.Find(Xmls.Instance.starShop, s => s.no == 30);
		ud.UserStarChange((int)pack.price + 3);
		// The slot pack is bought from the medical centre with the same star setup: price plus 3,
		// leaving 3.
		medical.SendMessage("HeroPlusClicked", Button("BtnHeroPlus"));
		TestGame.TapPopup("BtnOk");
		Assert.True(TestGame.RunUntil(() => !NetworkManager.CheckNet()));   // CMD006, CMD028
		Assert.Equal(NetworkManager.ACT_ID_STARSHOP_COST + "|" + ((int)pack.price + 3) + "|" + -(int)pack.price + "|3", TestGame.LastCostLog());
	}

	[Fact]
	public void EnteringADungeonFromTownChargesItsGoldOnTheServersAnswerAndLoadsTheBattle()
	{
		TestGame.SignUp();
		Town();
		ud.tutorialCompleted = true;
		string scene = null;
		// Loading a scene is replaced by recording its name, so the test can wait for and check
		// the scene the menu asks for.
		EngineHost.BuildScene = name => scene = name;
		BattleMenuDungeonManager dungeon = Menu<BattleMenuDungeonManager>("BattleMenu", "BattleMenuDungeon(Clone)");
		dungeon.selectedChapter = BattleMenuDungeonManager.DungeonChapter.Chapter1;
		dungeon.selectedStage = 2;
		dungeon.selectedDifficult = BattleMenuDungeonManager.DungeonDifficult.Normal;
		// The player's play fields are set to the same chapter, stage and difficulty as the menu's
		// selection.
		ud.playChapter = "Chapter1"; ud.playStage = 2; ud.playDifficult = "Normal";
		// The dungeon table row the gold price is read from.
		int price = Xmls.Instance.GetDungeonInfo(1, 2, 1).priceGold;
		// The price plus 9, so exactly 9 remain once the server answers.
		ud.UserGoldChange(price + 9);

		dungeon.SetLoadDungeon();
		Assert.True(TestGame.RunUntil(() => scene != null, 300));

		Assert.Equal("AOH_MapSwap", scene);
		Assert.Equal(MapSwapLoader.LoadingViewMode.Dungeon1, MapSwapLoader.loadingViewMode);
		Assert.Equal(9, ud.getUserGold());
		Assert.True(BattleControl.isDundeon);
		Assert.Equal(2, BattleControl.stage);
	}

	[Fact]
	public void TrainingAHeroChargesTheHallsDiscountedGoldAndSetsHeroAndHallWorking()
	{
		Town();
		// Player level 10 caps training, so the level-10 hero is refused.
		ud.setUserLevel(10);
		CharacterData capped = Hero(10), hero = Hero(4);
		GameObject hall = new GameObject("herotraining");
		// The hall object gets a "Bd" child with an animated sprite beside its BuildingData.
		new GameObject("Bd").AddComponent<tk2dAnimatedSprite>().transform.parent = hall.transform;
		BuildingData bd = hall.AddComponent<BuildingData>();
		// The hall's table row is looked up by its name in the building table.
		bd.refBd = Xmls.Instance.buildings[Xmls.Instance.GetBdArrayIndex("herotraining")];
		bd.bdLevel = 3;
		// Level 3 sets the discount; key 77 is checked on the hero to show which hall it trains
		// in.
		bd.bdKey = 77;
		MapManager map = GameObject.Find("Map Manager").GetComponent<MapManager>();
		map.selectedBdInfo = bd;
		// The map's selected building is the hall, so the trainer menu acts on this building.
		map.selectedBd = hall.transform;
		GameObject art = (GameObject)Utility.GetTownPrefab("Trainer/TrainerPopup");
		TestGame.Art(art, "Anchor/Window/PopupPanel", typeof(TrainerPopup));
		foreach (string b in new[] { "BtnOk", "BtnCancel" }) TestGame.Art(art, "Anchor/Window/PopupPanel/" + b, typeof(UIButtonMessage));
		foreach (string l in new[] { "LblLevelText", "LblTimeText", "LblLevelVal", "LblTimeVal", "LblCost" }) TestGame.Art(art, "Anchor/Window/PopupPanel/" + l, typeof(UISysFontLabel));
		TrainerMenuManager trainer = Menu<TrainerMenuManager>(null, "TrainerMenu");
		// 100 gold makes the discount easy to read in the remaining amount.
		ud.UserGoldChange(100);

		trainer.HeroListClicked(ud.myHeroes.IndexOf(capped));               // not past the player's level
		Assert.Equal(Xmls.Instance.msgs["MsgTrainingLimitLevel"], TestGame.PopupText());
		TestGame.TapPopup("BtnOk");
		// A hero below the cap opens the trainer pop-up clone, which shows the level change.
		trainer.HeroListClicked(ud.myHeroes.IndexOf(hero));
		GameObject popup = GameObject.Find("TrainerPopup(Clone)");
		Assert.Equal("Lv.4 -> Lv.5", Utility.FindGameObject(popup, "LblLevelVal").GetComponent<UISysFontLabel>().Text);
		Tap(popup, "BtnOk");

		Assert.Equal(4, ud.getUserGold());                                  // 100 less 4% at hall level 3
		Assert.True(hero.training);
		Assert.Equal(2 * 3600f, hero.trainTime);
		Assert.Equal(77, hero.trainBdKey);
		Assert.True(bd.working);

		// Clearing working stands in for the hall's own timer running out before the bubble tap.
		bd.working = false;                                                 // the hall's time is up (its timer is the building's own)
		GameObject bubble = new GameObject("Bubble");
		// The bubble is parented to the hall, so the tap is tied to this building.
		bubble.transform.parent = hall.transform;
		map.BdBubbleClicked(bubble);                                        // the tap on its bubble ends the training
		Assert.False(hero.training);
		// Ending the training raises the hero one level, from 4 to 5.
		Assert.Equal(5, hero.level);
	}

	// The smelter with the item's upgrade panel as SetItemUpgradeInfo sets it up and its effect sprites; the gold
	// upgrade is confirmed and run until the server has answered the CMD010 save.
	static SmeltMenu SmeltForGold(SmeltMenu smelt, XmlData.XmlItem item, int index)
	{
		EngineHost.Step();                                                  // the menu is open (its Start has run) when the item is picked
		// The item's current level indexes the upgrade table. For example, an item at +0 uses row
		// 0's gold cost, penalty and attack gain.
		int level = item.itemLevel, cost = Xmls.Instance.itemUpgrade[level].goldCost;
		Set(smelt, "selectedItem", item);
		Set(smelt, "selectedCardIndex", index);
		Set(smelt, "goldCost", cost);
		Set(smelt, "penulty", Xmls.Instance.itemUpgrade[level].penulty);
		Set(smelt, "atkVal", Xmls.Instance.itemUpgrade[level].swordAtk);
		Set(smelt, "sprAniFire", new GameObject("SprFireAni"));
		Set(smelt, "sprAniHammer", new GameObject("SprAniHammer"));
		Set(smelt, "slicedWhite", new GameObject("SSprWhite", typeof(UISlicedSprite)));
		Set(smelt, "lblMenuGold", new GameObject("LblGold", typeof(UILabel)));
		// The effect objects and the gold and star labels are set the way SetItemUpgradeInfo would
		// leave them, so the upgrade's steps have objects to work on.
		Set(smelt, "lblMenuStar", new GameObject("LblStar", typeof(UILabel)));

		smelt.SendMessage("ItemGoldUpgradeClicked");
		Assert.Contains(Utility.ReturnCommaNum(cost, false), TestGame.PopupText());
		TestGame.TapPopup("BtnOk");
		// The private sequence field is polled by reflection on each check until it reaches 4.
		Assert.True(TestGame.RunUntil(() => (int)typeof(SmeltMenu).GetField("scequence", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(smelt) == 4));   // CMD010 answered
		return smelt;
	}

	// A field of the player's record on the game server stand-in, as the last save left it.
	static string OnServer(string field)
	{
		// The users list is non-generic, so it is cast to objects and each record's Code field is
		// read by reflection. The first record whose Code matches the player's USER_CODE is taken;
		// First throws if none matches.
		object user = ServerRecords<System.Collections.IList>("users").Cast<object>().First(u => (string)u.GetType().GetField("Code").GetValue(u) == AppGlobals.USER_CODE);
		// The named field is read by reflection and cast to string, so it must be a string field.
		return (string)user.GetType().GetField(field).GetValue(user);
	}

	[Fact]
	public void SmeltingAnItemChargesTheTablesGoldRaisesItOnSuccessAndSavesIt()
	{
		TestGame.SignUp();
		Town();
		ud.UserAddItemWeaponToInven(Xmls.Instance.weapons[0], true);
		XmlData.XmlItem item = ud.invenItemWeapon[0];
		// Level, attack and cost are taken before the upgrade so both outcomes can be checked.
		int level = item.itemLevel, atk = item.atk, cost = Xmls.Instance.itemUpgrade[level].goldCost;
		// The cost plus 2, so 2 gold are left whatever the outcome.
		ud.UserGoldChange(cost + 2);

		SmeltMenu smelt = SmeltForGold(Menu<SmeltMenu>(null, "SmeltMenu"), item, 0);
		// isSuccess is private and read by reflection; the level and attack checks follow
		// whichever outcome it holds.
		bool success = (bool)typeof(SmeltMenu).GetField("isSuccess", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(smelt);
		Assert.Equal(2, ud.getUserGold());
		Assert.Equal("2", OnServer("Gold"));                               // the save holds what is left after the cost
		Assert.Equal(success ? level + 1 : level, ud.invenItemWeapon[0].itemLevel);
		// On success, attack rises by the swordAtk of the row for the item's old level; on failure
		// it is unchanged.
		Assert.Equal(success ? atk + Xmls.Instance.itemUpgrade[level].swordAtk : atk, ud.invenItemWeapon[0].atk);
	}

	[Fact]
	public void AnItemThatBreaksInTheSmelterIsGoneFromTheSavedCopyToo()
	{
		TestGame.SignUp();
		Town();
		ud.UserAddItemWeaponToInven(Xmls.Instance.weapons[0], true);
		XmlData.XmlItem item = ud.invenItemWeapon[0];
		item.itemLevel = 8;                                                 // from +8 a failed try breaks the item
		Xmls.Instance.itemUpgrade[8].goldRate = 0;                          // and this try fails
		// Exactly the +8 cost, so the gold suffices for one try.
		ud.UserGoldChange(Xmls.Instance.itemUpgrade[8].goldCost);

		SmeltMenu smelt = Menu<SmeltMenu>(null, "SmeltMenu");
		// Six sub-tab buttons and six tab-font sprites, numbered 0 to 5, are set before the list
		// is redrawn.
		for (int i = 0; i < 6; i++)                                         // the sub-tabs and the list that it redraws
		{
			Set(smelt, "btnSubTab" + i, new GameObject("BtnSubTab" + i, typeof(UISprite), typeof(UIButtonMessage)));
			Set(smelt, "sprSubTabFont" + i, new GameObject("SprSubTabFont" + i, typeof(UISprite)));
		}
		Set(smelt, "panelContent", new GameObject("ContentPanel"));
		Widgets((GameObject)Utility.GetTownPrefab("Smelt/SmeltMenuItemScroll"), "GridScroll\n UIGrid");

		SmeltForGold(smelt, item, 0);
		Assert.True(RunUntil(() => PopupText() != null));                  // the fade ends on the "destroyed" alert
		Assert.Empty(ud.invenItemWeapon);
		// The item blob saved on the server is loaded back. An empty inventory afterwards shows
		// the save was written without the broken item.
		SaveManager.LoadNetCharItemData(OnServer("HeroBlob"));             // what a reload restores
		Assert.Empty(ud.invenItemWeapon);
	}

	[Fact]
	public void RewardsWaitInTheRewardWindowAndArePaidOneOkAtATime()
	{
		Town();
		TestGame.RewardArt();
		ud.tutorialCompleted = true;
		XmlData.XmlAchivement first = Xmls.Instance.achivements[5], second = Xmls.Instance.achivements[79];
		int gold = ud.getUserGold(), star = ud.getUserStar();

		// The first achievement reaches its goal, so the reward window opens and its gold is paid
		// at once.
		ud.UserSendMyAchivement(5, first.goal);                            // completes: the window opens and pays
		ud.UserSendMyAchivement(79, second.goal);                          // completes while it is open: waits
		GameObject window = GameObject.Find("MainReward");
		Assert.Equal(first.title, Utility.FindGameObject(window, "LblAchivementName").GetComponent<UISysFontLabel>().Text);
		// Only the first reward has been paid while the second one waits.
		Assert.Equal(gold + first.rewardGold, ud.getUserGold());

		// OK shows the waiting second reward and pays it.
		Tap(window, "btnOK");
		Assert.Equal(second.title, Utility.FindGameObject(window, "LblAchivementName").GetComponent<UISysFontLabel>().Text);
		Assert.Equal(gold + first.rewardGold + second.rewardGold, ud.getUserGold());
		Assert.Equal(star + first.rewardStar + second.rewardStar, ud.getUserStar());

		// The second OK closes the window. The step lets the close take effect before Find is
		// checked; Find skips inactive objects.
		Tap(window, "btnOK");
		EngineHost.Step();
		Assert.Null(GameObject.Find("MainReward"));
	}

	[Fact]
	public void QuestActionsCountUpToTheGoalThenTheQuestPaysItsRewardAndMovesOn()
	{
		MapUIManager ui = Town();
		TestGame.RewardArt();
		// The town's left quest panels are private fields on the UI manager, so they are set
		// directly.
		Set(ui, "panelLeftQuest", new GameObject("QuestPanel"));               // the town's left quest list
		Set(ui, "panelLeftQuestBtn", new GameObject("QuestButtonPanel"));
		GameObject scroll = (GameObject)Utility.GetTownPrefab("Map/QuestIconScroll");
		scroll.AddComponent<UIDraggablePanel>();
		TestGame.Art(scroll, "UIGrid", typeof(UIGrid));
		GameObject icon = (GameObject)Utility.GetTownPrefab("Quest/QuestIcon");
		icon.AddComponent<UIButtonMessage>();
		icon.AddComponent<QuestIcon>();
		TestGame.Art(icon, "SprIcon", typeof(UISprite));
		TestGame.Art(icon, "SprTextBg", typeof(UISprite));
		foreach (string l in new[] { "LblQuestText0", "LblQuestText1" }) TestGame.Art(icon, l, typeof(UISysFontLabel));
		// Town state is set so the quest list and observer work as in normal play: data loaded,
		// tutorial done, command centre built, not in edit mode, main menu open and normal map
		// mode.
		ud.saveDataLoadCompleted = ud.tutorialCompleted = true;
		MapManager.commandCenterBuilt = true;
		MapUIManager.isEditMode = false;
		ui.curMapUIMod = MapUIManager.MapUIMod.MainMenu;
		GameObject.Find("Map Manager").GetComponent<MapManager>().curMapMode = MapManager.MapMode.Normal;
		// Quest 2 on its first step, with one goal counter starting at 0.
		QuestData qd = new QuestData { questNo = 2, subQuestNo = 0, goalAchivement = new int[1] };
		ud.myQuest.Add(qd);
		new GameObject("Quest Observer").AddComponent<QuestObserver>();
		XmlData.XmlSubQuests sub = Xmls.Instance.subQuests[Xmls.Instance.GetSubQuestIndex(2, 0)];
		int goal = sub.goals[0].goalNum, gold = ud.getUserGold();

		// The loop sends goal + 1 actions, one more than the goal. For example, a goal of 5 gets 6
		// sends, and the counter still ends at 5.
		for (int i = 0; i <= goal; i++) QuestObserver.SendQuestAction(QuestObserver.QuestAction.QA_Farm_Harvest_Boori);
		QuestObserver.SendQuestAction(QuestObserver.QuestAction.QA_Farm_Harvest_Potato);   // the next step's goal
		EngineHost.Step();
		// The counter stops at the goal, and the potato action sent for the next step did not add
		// to it.
		Assert.Equal(goal, qd.goalAchivement[0]);
		Assert.EndsWith(goal + "/" + goal, GameObject.Find("LblQuestText0").GetComponent<UISysFontLabel>().Text);

		EngineHost.RunFrames(40);                                            // the observer's one-second pace
		GameObject window = GameObject.Find("MainReward");
		Assert.Equal(gold + sub.rewardGold, ud.getUserGold());
		Tap(window, "btnOK");
		EngineHost.RunFrames(40);
		// OK moves the quest to step 1.
		Assert.Equal(1, qd.subQuestNo);
		// The counter restarts at 0, so the early potato action was not carried over into the new
		// step.
		Assert.Equal(0, qd.goalAchivement[0]);
	}

	[Fact]
	public void TheAchievementListShowsThePlayersRecordsThenTheOthersWithTheirRewards()
	{
		Town();
		GameObject art = (GameObject)Utility.GetTownPrefab("Quest/AchivementMenu");
		art.AddComponent<AchivementMenu>();
		foreach (string p in new[] { "ContentPanel/ScrollBarPanel/ScrollBar", "BottomTapPanel/SprKnown", "BottomTapPanel/SprUnknown" }) TestGame.Art(art, p);
		foreach (string b in new[] { "MenuPanel/BtnClose", "BottomTapPanel/ChkKnown", "BottomTapPanel/ChkUnknown", "RewardPanel/BtnOk" }) TestGame.Art(art, b, typeof(UIButtonMessage));
		foreach (string l in new[] { "MenuPanel/LblStar", "MenuPanel/LblGold", "RewardPanel/LblTitle", "RewardPanel/LblRewardGold", "RewardPanel/LblRewardStar",
			"RewardPanel/LblRewardExp", "RewardPanel/LblRewardCard", "BottomInfoPanel/LblRate", "BottomInfoPanel/LblValue" })
			TestGame.Art(art, l, typeof(UILabel), typeof(UISysFontLabel));
		TestGame.Art(art, "BottomInfoPanel/ProgRate", typeof(UISlider));
		TestGame.Art((GameObject)Utility.GetTownPrefab("Quest/AchivementTable"), "UIGrid", typeof(UIGrid));
		GameObject item = (GameObject)Utility.GetTownPrefab("Quest/AchivementTableItem");
		item.AddComponent<UIButtonMessage>();
		foreach (string p in new[] { "SprRepeatIcon", "SprComplete" }) TestGame.Art(item, p);
		TestGame.Art(item, "SprTypeIcon", typeof(UISprite));
		foreach (string l in new[] { "LblTitle", "LblGoal", "LblProgress" }) TestGame.Art(item, l, typeof(UILabel));
		ud.UserSendMyAchivement(3, 4);                                      // under its goal of 10
		// The count of visible achievements sets the denominator of the progress label.
		int visible = System.Array.FindAll(Xmls.Instance.achivements, a => a.visible).Length;

		GameObject menu = (GameObject)Object.Instantiate(art);
		EngineHost.Step();                                                   // Start: the player's own records
		Transform grid = Utility.FindGameObject(menu, "UIGrid").transform;
		// Only one row, the player's single record, is in the first list.
		Assert.Equal(1, grid.childCount);
		Assert.Equal("4/" + Xmls.Instance.achivements[3].goal, Utility.FindGameObject(grid.gameObject, "LblProgress").GetComponent<UILabel>().text);
		// One record out of all visible achievements.
		Assert.Equal("1/" + visible, Utility.FindGameObject(menu, "LblValue").GetComponent<UISysFontLabel>().Text);

		Tap(menu, "1");                                                      // the others
		EngineHost.Step();
		grid = Utility.FindGameObject(menu, "UIGrid").transform;
		// The other list leaves out the one achievement the player has.
		Assert.Equal(visible - 1, grid.childCount);
		// Row "0" is taken as table entry 0. Its reward gold is shown in the reward panel,
		// formatted by GetMoneyFormatString.
		Tap(grid.gameObject, "0");
		Assert.Equal(Utility.GetMoneyFormatString(Xmls.Instance.achivements[0].rewardGold), Utility.FindGameObject(menu, "LblRewardGold").GetComponent<UILabel>().text);
	}
}
