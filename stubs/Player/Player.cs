// Stand-in for the engine's host program: holds the scene table (scene name -> root objects and the
// game scripts they carry), loads the boot scene, runs frames at about 30 per second and reads typed
// commands on standard input in place of touches. Scenes themselves (children, art) are not rebuilt.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

/// <summary>
/// Each root in a scene's entry becomes one new GameObject with its listed scripts added in order,
/// looked up by name in the Game assembly, and a scene or script that isn't found is only logged.
/// Main steps one 1/30 s frame and sleeps 33 ms per loop, then runs the queued stdin commands;
/// "frames N" lets N frames pass before more are read, and end of input queues quit.
/// </summary>
public static class Player
{
	// scene -> (root object name, game script type names it carries)
	public static readonly Dictionary<string, (string root, string[] scripts)[]> Scenes = new Dictionary<string, (string, string[])[]>
	{
		["FH_Intro"] = new[] { ("FH_Intro", new[] { "FH_Intro" }), ("ProgressView", new[] { "ProgressView" }), ("DebugWindow", new[] { "DebugWindow" }) },
		["AOH_CDN"] = new[] { ("CDNMenu", new[] { "CDNMenu" }) },
		["AOH_Title"] = new[] {
			("Title", new[] { "TitleMenu" }), ("TitleSound", new[] { "TitleSound" }),
			("ChartboostModule", new[] { "DRATADEXChartboostScript" }), ("NewsBanner2Module", new[] { "DRATADEXNewsBanner2Script" }) },
		["AOH_MapSwap"] = new[] { ("MapSwapLoader", new[] { "MapSwapLoader" }) },
		["GameBuild"] = new[] {
			("Map Manager", new[] { "MapManager", "TileManager" }), ("Map Main UI", new[] { "MapUIManager" }),
			("Building Manager", new[] { "BuildingManager" }), ("MapSound", new[] { "MapSound" }),
			("InAppPurchaseModule", new[] { "InAppSampleScript" }), ("TapjoyModule", new[] { "DRATADEXTapjoySrcipt" }),
			("MopubModule", new[] { "DRATADEXMopubScript" }), ("Quest Observer", new[] { "QuestObserver" }) },
		["AOH_Battle"] = new[] { ("BattleControl", new[] { "BattleControl" }), ("NetLoader", new[] { "NetLoad" }), ("ResourceLoader", new[] { "ResourceLoader" }),
			("Panel Skill Buttons", new[] { "SkillButtonsManager" }), ("PanelTrapGuide", new string[0]), ("Panel EnemyInfo", new string[0]),
			("Buff Base Point", new string[0]), ("Log Gen Point", new string[0]), ("Combo Gen Point", new string[0]) },
		["AOH_Intro"] = new[] { ("IntroManager", new[] { "IntroManager" }) },   // the story intro; no code names its scene
	};

	public static void BuildScene(string scene)
	{
		if (!Scenes.TryGetValue(scene, out var roots)) { Debug.LogError("Player: no scene " + scene); return; }
		foreach (var (root, scripts) in roots)
		{
			GameObject go = new GameObject(root);
			foreach (string script in scripts)
			{
				Type type = Type.GetType(script + ", Game");
				if (type == null) Debug.LogError("Player: script " + script + " is not in the build");
				else go.AddComponent(type);
			}
		}
	}

	static void Objects()
	{
		foreach (GameObject go in EngineHost.AllObjects)
		{
			if (!go.activeInHierarchy) continue;
			string text = "";
			foreach (Component c in go.GetComponents<Component>())
			{
				var p = c.GetType().GetProperty("text") ?? c.GetType().GetProperty("Text");
				if (p != null && p.PropertyType == typeof(string)) text += " \"" + p.GetValue(c) + "\"";
			}
			Console.WriteLine(go.name + text);
		}
	}

	public static int Main(string[] args)
	{
		EngineHost.BuildScene = BuildScene;
		var commands = new BlockingCollection<string>();
		new Thread(() => { string line; while ((line = Console.In.ReadLine()) != null) commands.Add(line); commands.Add("quit"); }) { IsBackground = true }.Start();
		Application.LoadLevel(args.Length > 0 ? args[0] : "FH_Intro");
		int wait = 0;
		while (true)
		{
			EngineHost.Step(1f / 30f);
			Thread.Sleep(33);
			if (wait > 0 && --wait > 0) continue;
			while (wait == 0 && commands.TryTake(out string line))
			{
				string[] w = line.Trim().Split(' ', 4, StringSplitOptions.RemoveEmptyEntries);
				if (w.Length == 0) continue;
				switch (w[0])
				{
					case "quit": return 0;
					case "frames": wait = w.Length > 1 && int.TryParse(w[1], out int n) ? n : 1; break;
					case "load": if (w.Length > 1) Application.LoadLevel(w[1]); break;
					case "objects": Objects(); break;
					case "send":
						GameObject target = w.Length > 2 ? GameObject.Find(w[1]) : null;
						if (target == null) Console.WriteLine("no active object " + (w.Length > 1 ? w[1] : ""));
						else target.SendMessage(w[2], w.Length > 3 ? w[3] : null, SendMessageOptions.DontRequireReceiver);
						break;
					default: Console.WriteLine("commands: send OBJECT METHOD [ARG] | frames N | load SCENE | objects | quit"); break;
				}
			}
		}
	}
}
