// The login chain (S4) through NetworkManager and HttpInstance against the game server stand-in, started
// in-process on a free loopback port.
using System;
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

	static GameObject Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go;
	}
}
