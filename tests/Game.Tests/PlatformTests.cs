// The platform pieces the game joins: the star shop's cash purchase through InAppSampleScript and the billing
// stand-in (S8), and the sign-in hub's guest and member login as TitleMenu and HubManager keep it (S4, T33).
// A small loopback server logs each CMD the game sends and answers it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

public class PlatformTests : IDisposable
{
	readonly HttpListener server = new HttpListener();
	readonly List<string> commands = new List<string>();
	readonly string dataDir = Path.Combine(Path.GetTempPath(), "platform-tests-" + Guid.NewGuid().ToString("N"));
	readonly string serverUrl = Environment.GetEnvironmentVariable("GAME_SERVER_URL");

	public PlatformTests()
	{
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		server.Prefixes.Add("http://127.0.0.1:" + port + "/");
		server.Start();
		new Thread(Serve) { IsBackground = true }.Start();
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:" + port);
		Environment.SetEnvironmentVariable("PLAYER_DATA_DIR", dataDir);
		Restart();
	}

	public void Dispose()
	{
		DRATADEXInAppPlugin.TestAnswerPaid = false;
		server.Stop();
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", serverUrl);
		Environment.SetEnvironmentVariable("PLAYER_DATA_DIR", null);
		if (Directory.Exists(dataDir)) Directory.Delete(dataDir, true);
	}

	// Every command answers "1"; the time sync answers the time.
	void Serve()
	{
		while (server.IsListening)
		{
			HttpListenerContext ctx;
			try { ctx = server.GetContext(); } catch (Exception) { return; }
			string cmd = ctx.Request.Headers["CMD"];
			lock (commands) commands.Add(cmd);
			byte[] body = Encoding.UTF8.GetBytes(cmd == "CMD099" ? DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss") : "1");
			ctx.Response.OutputStream.Write(body, 0, body.Length);
			ctx.Response.Close();
		}
	}

	bool Sent(string cmd) { lock (commands) return commands.Contains(cmd); }

	// A new start of the program on the same device: objects and singletons go, PlayerPrefs and the hub stay.
	static void Restart()
	{
		EngineHost.Reset();
		// HttpInstance keeps its object in a static; the reset destroyed it
		typeof(HttpInstance).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
	}

	static void RunUntil(Func<bool> done)
	{
		for (int i = 0; i < 1000 && !done(); i++) { EngineHost.Step(); Thread.Sleep(5); }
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
		typeof(StarShopMenu).GetField("selectedCardIndex", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(shop, 0);
		return shop;
	}

	// The OK button of the "buy with cash?" popup.
	static void ConfirmCashPurchase(StarShopMenu shop)
	{
		GameObject popup = new GameObject("PopupSelect(Clone)");
		GameObject panel = Child(Child(Child(popup, "Anchor"), "Offset"), "PopupPanel");
		panel.AddComponent<PopupSelectManager>().msgId = MsgId.MsgStarShopBuyCash;
		GameObject ok = Child(panel, "BtnOk");
		ok.tag = "0";
		shop.SendMessage("PopupSelectBtnClicked", ok);
	}

	[Fact]
	public void CashPurchaseEndsUnpaidWithNoStarsAndNoCMD101()
	{
		StarShopMenu shop = OpenStarShopWithCashCard();
		int stars = UserData.Instance.getUserStar();

		ConfirmCashPurchase(shop);
		for (int i = 0; i < 30; i++) { EngineHost.Step(); Thread.Sleep(10); }

		Assert.Equal(stars, UserData.Instance.getUserStar());
		Assert.False(Sent("CMD101"));
		Assert.False(Sent("CMD102"));
	}

	[Fact]
	public void CashPurchaseAnsweredPaidGrantsTheStars()
	{
		DRATADEXInAppPlugin.TestAnswerPaid = true;
		StarShopMenu shop = OpenStarShopWithCashCard();
		int stars = UserData.Instance.getUserStar();

		ConfirmCashPurchase(shop);                              // paid → CMD101 → CMD102 → stars
		RunUntil(() => UserData.Instance.getUserStar() != stars);

		Assert.Equal(stars + 15, UserData.Instance.getUserStar());
		Assert.True(Sent("CMD101"));
		Assert.True(Sent("CMD102"));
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

		// The ad cannot load without a device; its failure ends the title's ad wait, so the start button logs in.
		title.SendMessage("BaseGameStartClicked");
		RunUntil(() => Sent("CMD002"));
		Assert.True(Sent("CMD002"));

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
