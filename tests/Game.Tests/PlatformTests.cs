// The platform pieces the game joins: the star shop's cash purchase through InAppSampleScript and the billing
// stand-in, and the sign-in hub's guest and member login as TitleMenu and HubManager keep it,
// against the game server stand-in and the records it keeps.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class PlatformTests : IDisposable
{
	readonly string dataDir = Path.Combine(Path.GetTempPath(), "platform-tests-" + Guid.NewGuid().ToString("N"));
	string scene;

	public PlatformTests()
	{
		Environment.SetEnvironmentVariable("PLAYER_DATA_DIR", dataDir);   // kept over a restart: prefs and the hub's accounts
		TestGame.StartServer();
		Restart();
	}

	public void Dispose()
	{
		DRATADEXInAppPlugin.TestAnswerPaid = false;
		Environment.SetEnvironmentVariable("PLAYER_DATA_DIR", null);
		if (Directory.Exists(dataDir)) Directory.Delete(dataDir, true);
	}

	// A new start of the program on the same device: objects and singletons go, PlayerPrefs and the hub stay.
	void Restart()
	{
		TestGame.Reset();
		EngineHost.BuildScene = name => scene = name;
	}

	// The server's log line of this player's command.
	static bool Logged(string cmd)
	{
		return TestGame.ServerRecords<List<string>>("logs").Any(l => l.Contains(" " + AppGlobals.USER_CODE + " " + cmd + " "));
	}

	// How many of a star shop product the server has recorded as bought.
	static int Bought(string no)
	{
		return TestGame.ServerRecords<Dictionary<string, (string, int)>>("bought").TryGetValue(no, out var b) ? b.Item2 : 0;
	}

	static void RunUntil(Func<bool> done)
	{
		TestGame.RunUntil(done, 1000);
	}

	static GameObject Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go;
	}

	// ---- star shop

	// The town's billing module and an open star shop whose cash card for 10+5 stars is selected.
	static StarShopMenu OpenStarShopWithCashCard()
	{
		TestGame.NewPlayer();
		TestGame.SignUp();                                       // a player the server keeps records of
		new GameObject("InAppPurchaseModule").AddComponent<InAppSampleScript>();
		EngineHost.Step();                                       // InAppSampleScript.Start adds the billing module

		GameObject root = new GameObject("StarShop");
		Child(root, "ContentPanel");
		GameObject menu = Child(root, "MenuPanel");
		Child(menu, "LblStar").AddComponent<UILabel>();
		Child(menu, "LblGold").AddComponent<UILabel>();
		GameObject tabs = Child(root, "TabPanel");
		foreach (string n in new[] { "SprCashArrow", "SprItemArrow", "SprGoldArrow" }) Child(tabs, n);
		foreach (string n in new[] { "BtnClose", "BtnBack" }) Child(menu, n).AddComponent<UIButtonMessage>();
		foreach (string n in new[] { "CheckBoxCash", "CheckBoxItem", "CheckboxGold" }) Child(tabs, n).AddComponent<UIButtonMessage>();
		StarShopMenu shop = root.AddComponent<StarShopMenu>();  // OnEnable opens the store
		EngineHost.Step();

		XmlData.XmlStarShop card = new XmlData.XmlStarShop();
		card.no = 10; card.name = "Stars"; card.category = "cash"; card.priceType = "cash"; card.price = 0.99f;
		card.inappCodeAndroid = "star_pack_1"; card.itemQuantity = 10; card.itemQuantityBonus = 5;
		shop.itemList = new List<XmlData.XmlStarShop> { card };
		TestGame.Set(shop, "selectedCardIndex", 0);
		return shop;
	}

	// The OK button of the "buy with cash?" (or "buy with stars?") popup.
	static void ConfirmPurchase(StarShopMenu shop, MsgId msgId = MsgId.MsgStarShopBuyCash)
	{
		GameObject popup = new GameObject("PopupSelect(Clone)");
		GameObject panel = Child(Child(Child(popup, "Anchor"), "Offset"), "PopupPanel");
		panel.AddComponent<PopupSelectManager>().msgId = msgId;
		GameObject ok = Child(panel, "BtnOk");
		ok.tag = "0";
		shop.SendMessage("PopupSelectBtnClicked", ok);
	}

	[Fact]
	public void CashPurchaseEndsUnpaidWithNoStarsAndNoCMD101()
	{
		StarShopMenu shop = OpenStarShopWithCashCard();
		int stars = UserData.Instance.getUserStar(), bought = Bought("10");

		ConfirmPurchase(shop);
		TestGame.RunUntil(() => false, 60);

		Assert.Equal(stars, UserData.Instance.getUserStar());
		Assert.False(Logged("CMD101"));
		Assert.Equal(bought, Bought("10"));
	}

	[Fact]
	public void CashPurchaseAnsweredPaidGrantsTheStars()
	{
		DRATADEXInAppPlugin.TestAnswerPaid = true;
		StarShopMenu shop = OpenStarShopWithCashCard();
		int stars = UserData.Instance.getUserStar(), bought = Bought("10");

		ConfirmPurchase(shop);                                  // paid → CMD101 → CMD102 → stars
		RunUntil(() => UserData.Instance.getUserStar() != stars);

		Assert.Equal(stars + 15, UserData.Instance.getUserStar());
		Assert.True(Logged("CMD101"));
		Assert.Equal(bought + 1, Bought("10"));
	}

	[Fact]
	public void GoldBoughtWithStarsAfterACashPurchaseDoesNotGrantThoseStarsAgain()
	{
		DRATADEXInAppPlugin.TestAnswerPaid = true;
		StarShopMenu shop = OpenStarShopWithCashCard();
		UserData.Instance.tutorialCompleted = true;              // purchases go through the server's cost log
		int stars = UserData.Instance.getUserStar();
		ConfirmPurchase(shop);                                  // paid: 15 stars
		RunUntil(() => UserData.Instance.getUserStar() == stars + 15 && !NetworkManager.CheckNet());

		XmlData.XmlStarShop gold = new XmlData.XmlStarShop();
		gold.no = 1; gold.name = "Gold"; gold.category = "gold"; gold.priceType = "star"; gold.price = 5; gold.itemQuantity = 100;
		shop.itemList.Add(gold);
		TestGame.Set(shop, "selectedCardIndex", 1);
		ConfirmPurchase(shop, MsgId.MsgStarShopBuyStar);        // CMD028 → SetStarShopBuyGold → CMD102
		RunUntil(() => UserData.Instance.getUserStar() != stars + 15 && !NetworkManager.CheckNet());

		Assert.Equal(stars + 10, UserData.Instance.getUserStar());
	}

	// ---- title and hub

	// The title scene's objects: the base panel, the background, the news banner and Chartboost modules.
	static TitleMenu StartTitle()
	{
		AppGlobals.isCDN = false;                               // tables from Resources/Xml, not the downloaded bundle
		GameObject panel = new GameObject("BasePanel");
		foreach (string n in new[] { "BtnGameStart", "BtnOption" }) Child(panel, n).AddComponent<UIButtonMessage>();
		Child(panel, "SprWelcomeID");
		Child(panel, "LblWelcomeText").AddComponent<UISysFontLabel>();
		new GameObject("SprBg").AddComponent<UISprite>();
		new GameObject("NewsBanner2Module").AddComponent<DRATADEXNewsBanner2Script>();
		new GameObject("ChartboostModule").AddComponent<DRATADEXChartboostScript>();
		TitleMenu title = new GameObject("Title").AddComponent<TitleMenu>();
		EngineHost.Step();                                       // Start asks the hub
		return title;
	}

	[Fact]
	public void NewGuestLoginFeedsTheTitleAndOpensTheStart()
	{
		TitleMenu title = StartTitle();
		RunUntil(() => HubManager.Instance.loggedin);           // guest/create → GuestCallback

		string guest = HubManager.Instance.GetGuestuid();
		Assert.NotEqual(string.Empty, guest);
		Assert.Equal(guest, UserData.Instance.userName);
		Assert.Equal(guest, AppGlobals.HUB_USER_ID);
		Assert.Equal(TitleMenu.ViewMode.GameStart, title.CurViewMode);
		Assert.Equal(StringText.Init(StringId.Str_GeustLogIn), GameObject.Find("LblWelcomeText").GetComponent<UISysFontLabel>().Text);

		// The ad cannot load without a device; its failure ends the title's ad wait, so the start button logs in.
		title.SendMessage("BaseGameStartClicked");              // CMD002: a new player → CMD003 → the loading scene
		RunUntil(() => scene != null);
		Assert.Equal("AOH_MapSwap", scene);
		Assert.Contains(TestGame.ServerRecords<IList>("users").Cast<object>(), u => (string)u.GetType().GetField("Id").GetValue(u) == guest);

		Restart();                                               // the next start authenticates the same guest
		StartTitle();
		RunUntil(() => HubManager.Instance.loggedin);
		Assert.Equal(guest, HubManager.Instance.GetGuestuid());
		Assert.Equal(guest, UserData.Instance.userName);
	}

	// A receiver for a hub answer the test asks for itself.
	class HubAnswer : MonoBehaviour
	{
		public string json;
		void Answer(string text) { json = text; }
	}

	[Fact]
	public void BoundGuestBecomesAMemberThatSignsInOnTheNextStart()
	{
		StartTitle();
		RunUntil(() => HubManager.Instance.loggedin);
		string guest = HubManager.Instance.GetGuestuid();
		Assert.True(HubManager.Instance.IsGuest());

		// The town's join notice acquires a member uid and keeps it as the candidate (MapUIManager.AcquireUidCallback).
		HubAnswer answer = new GameObject("HubAnswer").AddComponent<HubAnswer>();
		DRATADEXHub2Plugin.DRATADEXHub.plugin.GuestAcquireUid(answer.gameObject, "Answer");
		RunUntil(() => answer.json != null);
		string member = new JSONObject(answer.json).GetField("uid").str;
		HubManager.Instance.SaveCandidateuid(member);

		Restart();                                               // a guest with a candidate: CMD041 → GuestBind → user/me
		StartTitle();
		RunUntil(() => !HubManager.Instance.IsGuest() && AppGlobals.HUB_USER_ID == member);
		Assert.False(HubManager.Instance.IsGuest());
		Assert.True(HubManager.Instance.loggedin);
		Assert.Equal(member, HubManager.Instance.GetHubuid());
		Assert.Equal(string.Empty, HubManager.Instance.GetGuestuid());
		Assert.Equal(string.Empty, HubManager.Instance.GetCandidateuid());
		Assert.Equal(guest, UserData.Instance.userName);

		Restart();                                               // a member: Auth → user/me
		AppGlobals.HUB_USER_ID = string.Empty;
		AppGlobals.SESSION_KEY = string.Empty;
		StartTitle();
		RunUntil(() => AppGlobals.HUB_USER_ID == member);
		Assert.True(HubManager.Instance.loggedin);
		Assert.False(HubManager.Instance.IsGuest());
		Assert.NotEqual(string.Empty, AppGlobals.SESSION_KEY);
	}
}
