// The login chain through NetworkManager and HttpInstance against the game server stand-in, started
// in-process on a free loopback port.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class ServerLoginTests : IDisposable
{
	string scene;

	public ServerLoginTests()
	{
		TestGame.StartServer();
		TestGame.Reset();
		EngineHost.BuildScene = name => scene = name;
	}

	public void Dispose()
	{
		AppGlobals.isCDN = true;
		Environment.SetEnvironmentVariable("GAME_SERVER_POSTS", null);
	}

	static void RunUntil(Func<bool> done)
	{
		TestGame.RunUntil(done, 3000);
	}

	[Fact]
	public void NewPlayerIsCreatedThenReturnsToTheTownTheySaved()
	{
		string name = "player" + Guid.NewGuid().ToString("N").Substring(0, 8);
		TestGame.NewPlayer();                                   // as the title does before the login: system, user, tables
		EngineHost.BuildScene = n => scene = n;
		UserData.Instance.isTest = true;                        // the test account path: no hub sign-in
		UserData.Instance.userName = name;
		AppGlobals.USER_CODE = "0";

		NetworkManager.CMD002(name, "0");                       // "0": new → CMD003 → loading scene
		RunUntil(() => scene != null);
		Assert.Equal("AOH_MapSwap", scene);
		string code = AppGlobals.USER_CODE;
		Assert.NotEqual("0", code);

		BuildingManager.Instance.bdsData.Add(new SaveData.BdData { refBdType = "bd", bdKey = 42 });
		AppGlobals.SERVER_TIME = default(DateTime);
		NetworkManager.CMD004(AppGlobals.USER_FACE_URL, UserData.Instance.getUserLevel(), 0, 0, UserData.Instance.getUserGold(), UserData.Instance.getUserStar(),
			UserData.Instance.getUserPotion(), UserData.Instance.userSocial, AppGlobals.USER_COMMENT,
			SaveManager.GetSaveNetUserData(), SaveManager.GetSaveNetTownData(), SaveManager.GetSaveNetCharItemData(), string.Empty);
		RunUntil(() => !NetworkManager.CheckNet());             // CMD004, then CMD099
		Assert.NotEqual(0, AppGlobals.SERVER_TIME.Ticks);

		scene = null;
		UserData.Instance.Reset(false);
		BuildingManager.Instance.Reset();
		AppGlobals.USER_CODE = "0";
		NetworkManager.CMD002(name, "0");                       // returning → CMD005 → CMD009 → CMD007 → CMD019 → CMD021 → CMD034
		RunUntil(() => scene != null);
		Assert.Equal("AOH_MapSwap", scene);
		Assert.Equal(code, AppGlobals.USER_CODE);
		Assert.Contains(BuildingManager.Instance.bdsData, bd => bd.bdKey == 42);   // the town saved by CMD004
	}

	// What an operator posts, in the file that GAME_SERVER_POSTS names (on this test's device; cleared in Dispose).
	static void Post(string json)
	{
		string file = Path.Combine(Application.persistentDataPath, "posts.json");
		File.WriteAllText(file, json);
		Environment.SetEnvironmentVariable("GAME_SERVER_POSTS", file);
	}

	[Fact]
	public void IntroAsksForTheUpdateAndKeepsThePosterThatTheServerPosts()
	{
		Post("{ \"notices\": [ \"1|9.0.0|http://market.example/app|-|-|-|-\", \"3|0|http://poster.example/1.png|-|-|-|-\" ] }");
		GameObject root = new GameObject("FH_Intro");
		StartJobsTests.IntroArt(root);
		FH_Intro intro = root.AddComponent<FH_Intro>();
		int posters = AppGlobals.noticePosters.Count, frames = 0;
		RunUntil(() => ++frames > 30);

		for (int i = 0; i < 3; i++) root.SendMessage("LogoClicked");   // logos skipped → CMD042 → CallbackUpdateCheck
		RunUntil(() => !NetworkManager.CheckNet());
		Assert.True(Utility.FindGameObject(root, "PanelUpdatePopup").activeSelf);
		Assert.Equal(FH_Intro.ViewMode.UpdateCheck, intro.CurViewMode);
		Assert.Equal("http://poster.example/1.png", AppGlobals.noticePosters[posters].posterUrl);
	}

	[Fact]
	public void IntroShowsTheServerDownNoticeThatArrivesAfterTheLogosAreSkipped()
	{
		Post("{ \"notice\": \"1|server down\" }");
		GameObject root = new GameObject("FH_Intro");
		StartJobsTests.IntroArt(root);
		Utility.FindGameObject(root, "PanelUpdatePopup").SetActive(false);   // hidden in the scene's art
		FH_Intro intro = root.AddComponent<FH_Intro>();
		EngineHost.Step();                                       // Start asks for the notice

		for (int i = 0; i < 3; i++) root.SendMessage("LogoClicked");   // logos skipped before the notice is read
		GameObject popup = Utility.FindGameObject(root, "PanelServerPopup");
		TestGame.RunUntil(() => popup.activeSelf, 300);
		Assert.True(popup.activeSelf);
		Assert.Equal(FH_Intro.ViewMode.ServerCheck, intro.CurViewMode);
	}

	[Fact]
	public void LoginKeepsTheGiftAndTheRecallThatTheServerPosts()
	{
		TestGame.NewPlayer();
		TestGame.SignUp();
		Post("{ \"gifts\": [ \"0|0|1|event|A gift|1|500\", \"0|0|2|recall|Taken back|2|-30\" ] }");
		EngineHost.BuildScene = n => scene = n;

		NetworkManager.CMD034(UserData.Instance.userName);      // the login chain's last step → the loading scene
		RunUntil(() => scene != null);
		Assert.Equal("AOH_MapSwap", scene);
		Assert.Equal("gift^1^500", UserData.Instance.messages.Single(m => m.message == "A gift").info);
		Assert.Equal("-30", UserData.Instance.serverRecalls.Single().amount);
	}
}
