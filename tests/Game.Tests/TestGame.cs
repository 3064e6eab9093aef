// Shared set-up for the job tests: a fresh engine, the game server stand-in on a free loopback port,
// a new player as the title makes one, and scenes built from the Player's scene table.
using System;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using UnityEngine;

public static class TestGame
{
	static GameServer server;

	/// <summary>A fresh engine: every object gone, the game's own statics that hold objects cleared.</summary>
	public static void Reset()
	{
		EngineHost.BuildScene = Player.BuildScene;
		EngineHost.Reset();
		typeof(HttpInstance).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		NGUITools.btnTimer = NGUITools.btnPressTimer = 0f;
		NGUITools.btnMemo = null;
	}

	/// <summary>Starts the game server stand-in once for the test run and points WWW at it.</summary>
	public static void StartServer()
	{
		if (server != null) return;
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		server = new GameServer();
		server.Start(port);
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:" + port);
	}

	/// <summary>A fresh engine and a new player with the game tables loaded, as the title makes one.</summary>
	public static UserData NewPlayer()
	{
		Reset();
		AppGlobals.isCDN = false;
		SaveManager.LoadSystem();
		UserData.Instance.Init();
		Xmls.Instance.StartXmls();
		UserData.Instance.Reset(false);
		return UserData.Instance;
	}

	/// <summary>Loads a scene through the engine, as Application.LoadLevel does, and runs its first frame.</summary>
	public static void LoadScene(string name)
	{
		Application.LoadLevel(name);
		EngineHost.Step();
	}

	/// <summary>Runs frames until the condition holds (network answers arrive between frames).</summary>
	public static bool RunUntil(Func<bool> done, int maxFrames = 600)
	{
		for (int i = 0; i < maxFrames && !done(); i++) { EngineHost.Step(); Thread.Sleep(2); }
		return done();
	}
}
