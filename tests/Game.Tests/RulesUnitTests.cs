// Rules of the town's unit, item, training and quest jobs and their refusals, each through the
// handler a tap reaches (or the method the menu calls), in the town the Player's scene table builds.
using UnityEngine;
using Xunit;
using static TestGame;

/// <summary>
/// Each test calls one menu handler directly, by SendMessage or the method the menu uses, then
/// checks the popup text and the player's state. No log is captured here.
/// </summary>
public class RulesUnitTests
{
	/// <summary>
	/// This builds a named object with a tag, to pass to a handler as the clicked button.
	/// </summary>
	static GameObject Tagged(string name, string tag)
	{
		GameObject go = new GameObject(name);
		go.tag = tag;
		return go;
	}

	[Fact]
	public void ASoldierTooDearForThePlayersGoldOffersTheStarShop()
	{
		TestGame.LoadTown(false);
		UserData ud = UserData.Instance;
		UnitMenuSoldierManager soldiers = TestGame.SoldierMenu();
		// The manager is given a soldier trainer building to reference when the card is clicked.
		BuildingManager.Instance.bdSoldierTrainer = new GameObject("soldiertraining").AddComponent<BuildingData>().transform;
		// The change is target minus current, which sets gold to one below the first soldier's
		// price. For example, a price of 300 and 1000 gold held gives a change of −701, leaving
		// 299.
		ud.UserGoldChange(ud.mySoldiers[0].priceGold - 1 - ud.getUserGold());

		soldiers.SendMessage("CardClicked", Tagged("Soldier0", "0"));      // the card's own button
		Assert.Equal(Strings.InitString(MsgId.MsgNoGold), TestGame.PopupText());
		TestGame.TapPopup("BtnOk");

		// After OK, the star shop opens. Nothing is bought and the gold is left as it was.
		Assert.NotNull(GameObject.Find("ShopMenu"));                       // the star shop, to buy gold
		Assert.Equal(0, ud.mySoldiersBuyed[0]);
		Assert.Equal(ud.mySoldiers[0].priceGold - 1, ud.getUserGold());
	}

	[Fact]
	public void AnActiveSkillsNextLevelPanelShowsTheNextLevel()
	{
		TestGame.LoadTown(false);
		GameObject panel = new GameObject("HeroSkillInfo", typeof(UIButtonMessage));
		foreach (string l in new[] { "LblName", "LblLevel", "LblType", "LblMP", "LblCurEffect", "LblNextEffect" })
			TestGame.Art(panel, l, typeof(UISysFontLabel));
		UnitMenuHeroSkillInfoManager info = panel.AddComponent<UnitMenuHeroSkillInfoManager>();
		int id = 10;                                                         // a strike whose text names its level
		// Skill 10's effect text is replaced by a format with two placeholders, so each label
		// shows which level it was built for.
		Xmls.Instance.activeSkills[id].textEffect = "{0} at level {1}";
		CharacterSkill skill = CharacterSkill.CreateSkill(id, SkillType.Active);
		skill.level = 2;

		info.InitUnitSkillInfo(skill);                                       // as the skill icon's tap opens it

		Assert.Equal("LV.2\n" + CharacterSkill.GetLastEftValue(id, 2) + " at level 2", Utility.FindGameObject(panel, "LblCurEffect").GetComponent<UISysFontLabel>().Text);
		// The next-level label uses level + 1, both in its header and in the effect value.
		Assert.Equal("NEXT LV.3\n" + CharacterSkill.GetLastEftValue(id, 3) + " at level 3", Utility.FindGameObject(panel, "LblNextEffect").GetComponent<UISysFontLabel>().Text);
	}

	[Fact]
	public void AStoredRewardBuildingsCardShowsTheRewardFront()
	{
		UserData ud = TestGame.NewPlayer();
		XmlData.XmlBuilding reward = System.Array.Find(Xmls.Instance.buildings, b => b.bdWorkType == "reward");
		// The first reward building must not be table entry 0, so a card built from the wrong
		// entry would show a different name.
		Assert.NotEqual("reward", Xmls.Instance.buildings[0].bdWorkType);
		// It is the only stored building, so its card is named "0".
		ud.storageBuilding.Add(reward);                                      // the first stored building
		GameObject art = (GameObject)Utility.GetTownPrefab("Shop/ShopMenuStorageItem");
		TestGame.Widgets(art, TestGame.CardTree);
		art.AddComponent<UIButtonMessage>();
		GameObject menu = new GameObject("ShopMenuStorage");
		TestGame.Widgets(menu, "UIGrid\nSprLeftArrow\nSprRightArrow");
		menu.AddComponent<ShopMenuStorageManager>();

		// One frame runs the manager's Start, which builds the cards.
		EngineHost.Step();                                                   // Start: a card per stored building
		GameObject card = Utility.FindGameObject(menu, "0");
		Assert.Equal(reward.bdName, Utility.FindGameObject(card, "LblName").GetComponent<UILabel>().text);
		Assert.Equal("ui_shop_build_infobase02", Utility.FindGameObject(card, "SprFrontBase").GetComponent<UISprite>().spriteName);
	}

	[Fact]
	public void OneHeroIsCuredForTenGoldAndAHundredthOfItsLostHpOnlyWhenThePlayerHasIt()
	{
		TestGame.LoadTown(false);
		UserData ud = UserData.Instance;
		CharacterData hero = CharacterData.CreateHero(0, 0);                 // level 1: the 10-gold band
		ud.UserAddMyHero(hero);
		// The hero has lost 700 hp.
		hero.hpMax = 1000f;
		hero.hp = 300f;
		MedicalMenuManager medical = new GameObject("MedicalMenu").AddComponent<MedicalMenuManager>();
		EngineHost.Step();
		Set(medical, "cureHeroData", hero);                                  // the card the player picked
		Set(medical, "selectedHeroIndex", ud.myHeroes.IndexOf(hero));
		// This leaves 16 gold, one short of the 17 the cure costs.
		ud.UserGoldChange(16 - ud.getUserGold());

		medical.SendMessage("HeroCureClicked");
		Assert.Equal(Strings.InitString(MsgId.MsgNoGold), TestGame.PopupText());
		TestGame.TapPopup("BtnCancel");
		// Cancelling the no-gold alert leaves the hero's hp as it was.
		Assert.Equal(300f, hero.hp);
		// Adding one gold makes exactly 17, so the confirmed cure spends it all.
		ud.UserGoldChange(1);
		medical.SendMessage("HeroCureClicked");
		TestGame.TapPopup("BtnOk");
		Assert.Equal(0, ud.getUserGold());                                   // 10 + 700 / 100
		Assert.Equal(1000f, hero.hp);
	}

	[Fact]
	public void SmeltingIsRefusedWithoutTheGoldAndPastPlusNine()
	{
		TestGame.LoadTown(false);
		UserData ud = UserData.Instance;
		ud.UserAddItemWeaponToInven(Xmls.Instance.weapons[0], true);
		XmlData.XmlItem item = ud.invenItemWeapon[0];
		// The cost is read from the upgrade table row for the item's current level.
		int cost = Xmls.Instance.itemUpgrade[item.itemLevel].goldCost;
		SmeltMenu smelt = new GameObject("SmeltMenu").AddComponent<SmeltMenu>();
		EngineHost.Step();
		Set(smelt, "selectedItem", item);                                    // the item's upgrade panel
		Set(smelt, "goldCost", cost);
		// This leaves gold one short of that cost.
		ud.UserGoldChange(cost - 1 - ud.getUserGold());

		smelt.SendMessage("ItemGoldUpgradeClicked");
		Assert.Equal(Strings.InitString(MsgId.MsgNoGold), TestGame.PopupText());
		TestGame.TapPopup("BtnCancel");
		Assert.Equal(cost - 1, ud.getUserGold());
		// Level 9 is the top the test checks against, so the info panel's upgrade button refuses
		// with the upgrade-max message instead of offering the upgrade.
		item.itemLevel = 9;
		Set(smelt, "selectedItem", item);
		smelt.SendMessage("ItemInfoUpgradeClicked");                         // the info panel's upgrade button
		Assert.Equal(Strings.InitString(MsgId.MsgSmetItemUpgradeMax), TestGame.PopupText());
	}
}
