// The login chain (S4) and the intro's version check (S1) through NetworkManager and HttpInstance
// against the game server stand-in, started in-process on a free loopback port.
using System;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

public class ServerLoginTests : IDisposable
{
	readonly GameServer server = new GameServer();
	string scene;

	public ServerLoginTests()
	{
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		server.Start(port);
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:" + port);
		EngineHost.Reset();
		// HttpInstance keeps its object in a static; the reset destroyed it
		typeof(HttpInstance).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		EngineHost.BuildScene = name => scene = name;
	}

	public void Dispose()
	{
		EngineHost.BuildScene = null;
		server.Stop();
	}

	static void RunUntil(Func<bool> done)
	{
		for (int i = 0; i < 1000 && !done(); i++) { EngineHost.Step(); Thread.Sleep(5); }
	}

	[Fact]
	public void NewPlayerIsCreatedThenReturnsToTheTownTheySaved()
	{
		string name = "player" + Guid.NewGuid().ToString("N").Substring(0, 8);
		AppGlobals.isCDN = false;                               // as the title does before the login: system, user, tables
		SaveManager.LoadSystem();
		UserData.Instance.Init();
		Xmls.Instance.StartXmls();
		UserData.Instance.isTest = true;                        // the test account path: no hub sign-in
		UserData.Instance.Reset(false);
		UserData.Instance.userName = name;
		AppGlobals.USER_CODE = "0";

		NetworkManager.CMD002(name, "0");                       // "0": new → CMD003 → loading scene
		RunUntil(() => scene != null);
		Assert.Equal("AOH_MapSwap", scene);
		string code = AppGlobals.USER_CODE;
		Assert.NotEqual("0", code);

		UserData.Instance.landLevel = 2;
		AppGlobals.SERVER_TIME = default(DateTime);
		NetworkManager.CMD004(AppGlobals.USER_FACE_URL, UserData.Instance.getUserLevel(), 0, 0, UserData.Instance.getUserGold(), UserData.Instance.getUserStar(),
			UserData.Instance.getUserPotion(), UserData.Instance.userSocial, AppGlobals.USER_COMMENT,
			SaveManager.GetSaveNetUserData(), SaveManager.GetSaveNetTownData(), SaveManager.GetSaveNetCharItemData(), string.Empty);
		RunUntil(() => !NetworkManager.CheckNet());             // CMD004, then CMD099
		Assert.NotEqual(0, AppGlobals.SERVER_TIME.Ticks);

		scene = null;
		UserData.Instance.Reset(false);
		AppGlobals.USER_CODE = "0";
		UserData.Instance.landLevel = 0;
		NetworkManager.CMD002(name, "0");                       // returning → CMD005 → CMD009 → CMD007 → CMD019 → CMD021 → CMD034
		RunUntil(() => scene != null);
		Assert.Equal("AOH_MapSwap", scene);
		Assert.Equal(code, AppGlobals.USER_CODE);
		Assert.Equal(2, UserData.Instance.landLevel);
	}

	[Fact]
	public void IntroVersionCheckGoesOnToTheHubWithTheServersNotices()
	{
		GameObject root = new GameObject("FH_Intro");
		GameObject panelCI = Child(root, "PanelCI");
		panelCI.AddComponent<UIButtonMessage>();
		foreach (string n in new[] { "SprBriraren", "SprEvnenex", "SprRescue", "LblAllText" }) Child(panelCI, n);
		Child(panelCI, "SprGalrarex").AddComponent<UISprite>();
		Child(root, "SprAll");
		foreach (string panel in new[] { "PanelPopup", "PanelServerPopup", "PanelUpdatePopup" })
		{
			GameObject p = Child(root, panel);
			Child(p, "BtnOk").AddComponent<UIButtonMessage>();
			foreach (string n in new[] { "LblPopup", "LblPopup_eng", "LblPopup_jpn", "LblPopup_chn_gan", "LblPopup_chn_bun" }) Child(p, n);
		}
		FH_Intro intro = root.AddComponent<FH_Intro>();
		int frames = 0;
		RunUntil(() => ++frames > 30);                          // Start reads the notice text: the server is up

		for (int i = 0; i < 3; i++) root.SendMessage("LogoClicked");   // logos skipped → CMD042
		Assert.Equal(FH_Intro.ViewMode.UpdateCheck, intro.CurViewMode);
		RunUntil(() => !NetworkManager.CheckNet());
		Assert.Equal(FH_Intro.ViewMode.HubInit, intro.CurViewMode);
	}

	static GameObject Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go;
	}
}
