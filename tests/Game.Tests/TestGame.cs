// Shared set-up for the job tests: a fresh engine, the game server stand-in on a free loopback port,
// a new player as the title makes one, and scenes built from the Player's scene table.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.IO;
using System.Reflection;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

public static class TestGame
{
	static GameServer server;

	/// <summary>Sets a script's field, public or not, as the scene's art would.</summary>
	public static void Set(object script, string field, object value)
	{
		script.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(script, value);
	}

	/// <summary>A fresh engine: every object gone, the game's own statics that hold objects cleared.</summary>
	public static void Reset()
	{
		EngineHost.BuildScene = Player.BuildScene;
		if (Environment.GetEnvironmentVariable("PLAYER_DATA_DIR") == null)   // a fresh device: no saves or prefs of another test
		{
			if (Directory.Exists(Application.persistentDataPath)) Directory.Delete(Application.persistentDataPath, true);
			Directory.CreateDirectory(Application.persistentDataPath);
		}
		EngineHost.Reset();
		typeof(HttpInstance).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		NGUITools.btnTimer = NGUITools.btnPressTimer = 0f;
		NGUITools.btnMemo = null;
		// a request cut off by the reset leaves its "in flight" flag set, as a new program start would not
		foreach (FieldInfo f in typeof(NetworkManager).GetFields(BindingFlags.NonPublic | BindingFlags.Static))
			if (f.Name.StartsWith("isCMD") && f.FieldType == typeof(bool)) f.SetValue(null, false);
		AppGlobals.isCDN = AppGlobals.isPopsNetLoad = false;   // tables from the build; a test that downloads sets isCDN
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

	/// <summary>A record list the game server stand-in keeps: "logs" (a "date time user-code CMD fields" line for each
	/// log command), "users" (the accounts) or "bought" (the star shop's purchases by product).</summary>
	public static T ServerRecords<T>(string list)
	{
		return (T)typeof(GameServer).GetField(list, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(server);
	}

	/// <summary>The player's last CMD028 log as the server stand-in keeps it: the action id, the balance before, the
	/// change and the balance after ("2001|1000|300|700").</summary>
	public static string LastCostLog()
	{
		string line = ServerRecords<List<string>>("logs").FindLast(l => l.Contains(" " + AppGlobals.USER_CODE + " CMD028 "));
		string[] f = line.Substring(line.IndexOf(" CMD028 ") + 8).Split('|');
		return string.Join("|", f[2], f[8], f[9], f[10]);
	}

	/// <summary>A fresh engine and a new player with the game tables loaded, as the title makes one.</summary>
	public static UserData NewPlayer()
	{
		Reset();
		AppGlobals.isCDN = false;
		SaveManager.LoadSystem();
		UserData.Instance.Init();
		Xmls.Instance.StartXmls();
		EngineHost.Step();                                      // the tables load in Xmls' Start
		UserData.Instance.Reset(false);
		return UserData.Instance;
	}

	/// <summary>Loads a scene through the engine, as Application.LoadLevel does, and runs its first frame.</summary>
	public static void LoadScene(string name)
	{
		Application.LoadLevel(name);
		EngineHost.Step();
	}

	/// <summary>A battle under way without its map: BattleControl (its Start and frames not run) with the party
	/// put in the attack slots and the playing hero made from the hero prefab, as its Start does.</summary>
	public static BattleControl Battle(params CharacterData[] party)
	{
		GameObject heroArt = Utility.GetBattleHerosPrefab("Heros/Prefabs/Hero");
		if (heroArt.GetComponent<CharData>() == null)
		{
			heroArt.AddComponent<CharData>();
			heroArt.AddComponent<CharacterAniController>();
			Art(heroArt, "Character", typeof(tk2dAnimatedSprite));
			Art(heroArt, "Height");
			Art(heroArt, "Shadow", typeof(tk2dSprite));
			Art(heroArt, "EffectPoint");
		}
		for (int i = 0; i < party.Length; i++)
		{
			party[i].usedType = CodeDefine.BTLPOS_ATTACK;
			party[i].useSlot = i;
			UserData.Instance.UserAddMyHero(party[i]);
		}
		GameObject blend = Utility.GetBattleUIsPrefab("UIs/Blends/Prefabs/Blend");
		if (blend.GetComponent<BlendController>() == null) { blend.AddComponent<tk2dSprite>(); blend.AddComponent<BlendController>(); }
		GameObject log = Utility.GetBattleUIsPrefab("UIs/NGUI UIs/Prefabs/LogItem");
		if (log.GetComponent<LogController>() == null) { log.AddComponent<LogController>(); Art(log, "Bg", typeof(UISprite)); Art(log, "Label", typeof(UISysFontLabel)); }
		new GameObject("Log Gen Point");
		BattleControl btl = new GameObject("BattleControl").AddComponent<BattleControl>();
		btl.enabled = false;
		btl.mapCamera = new GameObject("Map Camera").AddComponent<Camera>();   // the scene's own references
		btl.btlSound = new GameObject("BattleSound");
		BattleSound sound = btl.btlSound.AddComponent<BattleSound>();
		for (int i = 0; i < 5; i++)
			typeof(BattleSound).GetField("soundPoint" + i).SetValue(sound, Art(btl.btlSound, "SoundPoint" + i, typeof(SoundPoint)));
		for (int i = 0; i < Xmls.Instance.subEftBundleCodes.Length; i++)     // the sub-effects (casts, heals, tags)
		{
			GameObject eft = Utility.GetBattleEffectsPrefab(null, btl.ReturnSubEffectPath(i));
			if (eft.GetComponent<EffectData>() == null) { eft.AddComponent<tk2dAnimatedSprite>(); eft.AddComponent<EffectAniController>(); eft.AddComponent<EffectData>(); }
		}
		BindingFlags all = BindingFlags.NonPublic | BindingFlags.Instance;
		GameObject hero = (GameObject)UnityEngine.Object.Instantiate(btl.heroGO);
		typeof(BattleControl).GetField("playHero", all).SetValue(btl, hero);
		typeof(BattleControl).GetField("playHeroCharData", all).SetValue(btl, hero.GetComponent<CharData>());
		typeof(BattleControl).GetField("playHeroAniCtrl", all).SetValue(btl, hero.GetComponent<CharacterAniController>());
		typeof(BattleControl).GetMethod("SetPlayerHero", all).Invoke(btl, null);
		btl.SetGameMode(CodeDefine.GAME_BATTLE);
		return btl;
	}

	/// <summary>The battle scene loaded through the Player's scene table, with the scene objects and prefab art its
	/// scripts look up: a new player with the given number of heroes, a dungeon stage set as the dungeon menu sets it
	/// (chapters' dungeons cleared: no prologue), prepare's changes, then its first frame (BattleControl.Start).</summary>
	public static BattleControl BattleScene(string chapter, int stage, int heroes = 1, Action<UserData> prepare = null)
	{
		UserData ud = NewPlayer();
		for (int i = 0; i < heroes; i++)
		{
			CharacterData hero = CharacterData.CreateHero(i, 0);
			hero.usedType = CodeDefine.BTLPOS_ATTACK;
			hero.useSlot = i;
			ud.UserAddMyHero(hero);
		}
		ud.clearDungeonChapter1 = ud.clearDungeonChapter2 = ud.clearDungeonChapter3 = ud.clearDungeonChapter4 = 1;
		Xmls.Instance.LoadXmlDungeonWave(int.Parse(chapter.Substring(7)));
		Xmls.Instance.LoadXmlTrap(int.Parse(chapter.Substring(7)));
		BattleControl.SetDundeonBattle(chapter, stage, "Easy");
		if (prepare != null) prepare(ud);

		GameObject Prefab(string path) => (GameObject)Resources.Load("AOH_Battle/" + path, typeof(GameObject));
		GameObject With(GameObject go, params Type[] scripts) { foreach (Type t in scripts) go.AddComponent(t); return go; }
		foreach (string unit in new[] { "Heros/Prefabs/Hero", "Heros/Prefabs/Friend", "Monsters/Prefabs/Enemy" })
		{
			GameObject art = With(Prefab(unit), typeof(CharData), typeof(CharacterAniController));
			Art(art, "Height/Character", typeof(tk2dAnimatedSprite), typeof(BoxCollider)).GetComponent<BoxCollider>().size = new Vector3(40f, 80f, 10f);
			Art(art, "Shadow", typeof(tk2dSprite));
			Art(art, "EffectPoint");
		}
		With(Prefab("Maps/MapPublic/Prefabs/MapObj"), typeof(tk2dAnimatedSprite));
		With(Prefab("Maps/MapPublic/Prefabs/Mass"), typeof(tk2dAnimatedSprite), typeof(MassData), typeof(MassAniController), typeof(Rigidbody), typeof(BoxCollider));
		With(Art(Prefab("Maps/Etc/Prefabs/Question"), "SprMark").transform.parent.gameObject, typeof(QuestionObject));
		With(Prefab("Maps/Gate/Prefabs/Gate"), typeof(tk2dAnimatedSprite), typeof(GateAniController));
		With(Prefab("Maps/Etc/Prefabs/GameStartMarker"), typeof(tk2dAnimatedSprite), typeof(AniAutoDestroyer));
		With(Prefab("UIs/Blends/Prefabs/Blend"), typeof(tk2dSprite), typeof(BlendController));
		GameObject intro = Prefab("UIs/NGUI UIs/Prefabs/BossIntro");
		Art(intro, "Anchor/TalkPanel/LblText", typeof(UISysFontLabel));
		Art(intro, "Anchor/TalkPanel/BtnOk", typeof(UIButtonMessage));
		Art(intro, "Anchor/GuidePanel/SSprGuideBg", typeof(UISprite));
		Art(intro, "Anchor/BasePanel");
		Art(intro, "AnchorLeft/SprCharacter", typeof(UISprite));
		With(intro, typeof(BossIntroManager));
		GameObject prolog = Prefab("UIs/NGUI UIs/Prefabs/PrologMenu");
		Art(prolog, "Anchor/GuidePanel/SSprGuideBg", typeof(UISprite));
		Art(prolog, "Anchor/BasePanel");
		Art(prolog, "Anchor/PrologPanel/LblText", typeof(UISysFontLabel));
		Art(prolog, "Anchor/PrologPanel/BtnOk", typeof(UIButtonMessage));
		Art(prolog, "Anchor/PrologPanel/SprChapterCut", typeof(UISprite));
		Art(prolog, "Anchor/PrologPanel/SprBossCut", typeof(UISprite));
		for (int i = 0; i < 4; i++) Art(prolog, "Anchor/PrologPanel/rootMonster/mon" + i, typeof(tk2dSprite));
		Art(prolog, "AnchorTR/AlarmPanel");
		Art(prolog, "AnchorTR/SprSphere", typeof(UISprite));
		Art(prolog, "AnchorTR/LblText", typeof(UISysFontLabel));
		Art(prolog, "AnchorLeft");
		With(prolog, typeof(PrologMenuManager));
		foreach (XmlData.XmlMapBundleCode map in Xmls.Instance.btlmapBundleCode)
			for (int i = 0; i < 3; i++) Art(Prefab("Packs/MapPacks/" + map.mapPath), "MapLayer" + i);
		foreach (XmlData.XmlEftBundleCode code in Xmls.Instance.eftBundleCodes.Concat(Xmls.Instance.subEftBundleCodes))
			if (Prefab("Packs/EffectPacks/" + code.prefabPath).GetComponent<EffectData>() == null)
			{
				With(Prefab("Packs/EffectPacks/" + code.prefabPath), typeof(tk2dAnimatedSprite), typeof(EffectAniController), typeof(EffectData));
				BoxCollider box = Art(Prefab("Packs/EffectPacks/" + code.prefabPath), "Collider", typeof(EffectCollision), typeof(BoxCollider)).GetComponent<BoxCollider>();
				box.isTrigger = true;
				box.size = new Vector3(30f, 30f, 4f);
			}
		foreach (XmlData.XmlEftBundleCode code in Xmls.Instance.trapBundleCodes)
			if (Prefab("Packs/TrapPacks/" + code.prefabPath).GetComponent<TrapData>() == null)
			{
				With(Prefab("Packs/TrapPacks/" + code.prefabPath), typeof(tk2dAnimatedSprite), typeof(TrapAniController), typeof(TrapData));
				Art(Prefab("Packs/TrapPacks/" + code.prefabPath), "Collider", typeof(TrapCollision), typeof(BoxCollider)).GetComponent<BoxCollider>().isTrigger = true;
			}
		foreach (XmlData.XmlInstantItem item in Xmls.Instance.instantItem)
			if (Prefab("Maps/Etc/Prefabs/" + item.prefab).GetComponent<EtcData>() == null)
			{
				GameObject etc = With(Prefab("Maps/Etc/Prefabs/" + item.prefab), typeof(tk2dAnimatedSprite), typeof(EtcAniController), typeof(EtcData), typeof(EtcCollision), typeof(BoxCollider));
				etc.GetComponent<BoxCollider>().isTrigger = true;
				Art(etc, "Shadow", typeof(tk2dSprite));
			}
		foreach (string flow in new[] { "UIs/tk2dFont/Prefabs/tk2dNumbers/DamageNumber", "UIs/tk2dFont/Prefabs/tk2dNumbers/CriticalNumber", "UIs/tk2dFont/Prefabs/tk2dNumbers/MpCureNumber",
			"UIs/tk2dFont/Prefabs/tk2dNumbers/HpCureNumber", "Maps/Etc/Prefabs/Miss", "Maps/Etc/Prefabs/Smash" })
			With(Prefab(flow), typeof(FlowData), typeof(FlowAniController), typeof(tk2dTextMesh));
		GameObject icon = With(Prefab("UIs/NGUI UIs/Prefabs/BuffIcon"), typeof(UISlider));
		Art(icon, "Foreground", typeof(UISprite));
		Art(icon, "Background", typeof(UISprite));
		GameObject bar = With(Prefab("UIs/NGUI UIs/Prefabs/Panel HpBar"), typeof(CharHpBar));
		Art(bar, "Progress Bar", typeof(UISlider)).GetComponent<UISlider>().foreground = Art(bar, "Progress Bar/Foreground", typeof(UIFilledSprite)).transform;
		Art(bar, "Label Name", typeof(UISysFontLabel));
		Art(With(Prefab("UIs/NGUI UIs/Prefabs/ComboItem"), typeof(ComboLogController)), "Label", typeof(UILabel));
		GameObject log = With(Prefab("UIs/NGUI UIs/Prefabs/LogItem"), typeof(LogController));
		Art(log, "Label", typeof(UISysFontLabel));
		Art(log, "Bg", typeof(UISprite));
		GameObject words = With(Prefab("UIs/NGUI UIs/Prefabs/Panel CharWordBox"), typeof(CharWordBox));
		Art(words, "Box", typeof(UISprite));
		Art(words, "Text", typeof(UISysFontLabel));

		Application.LoadLevel("AOH_Battle");
		GameObject loader = GameObject.Find("NetLoader");
		foreach (string part in new[] { "Camera", "Panel", "PanelBg" }) Art(loader, part);
		Art(loader, "PanelBg/SSprBlackBg", typeof(UISlicedSprite));
		for (int i = 1; i <= 12; i++) Art(loader, "SprLoadingPoint" + i, typeof(UISprite));
		GameObject skills = GameObject.Find("Panel Skill Buttons");
		foreach (string btn in new[] { "BtnProgSkill1A1", "BtnProgSkill2A2", "BtnProgSkill3A3", "BtnProgPotion" })
		{
			Art(skills, btn, typeof(UIButtonMessage));
			Art(skills, btn + "/ProgIcon", typeof(UISlider));
			Art(skills, btn + "/ProgIcon/Foreground", typeof(UISprite));
			Art(skills, btn + "/ProgIcon/Background", typeof(UISprite));
		}
		Art(skills, "BtnProgPotion/SprPotionNum", typeof(UISprite));
		Art(skills, "Button Skill0", typeof(UIButtonMessage));
		GameObject info = GameObject.Find("Panel EnemyInfo");
		Art(info, "Progress Bar", typeof(UISlider)).GetComponent<UISlider>().foreground = Art(info, "Progress Bar/Foreground", typeof(UISprite)).transform;
		Art(info, "SprFace", typeof(UISprite));
		Art(info, "Label Name", typeof(UISysFontLabel));
		BattleControl btl = GameObject.Find("BattleControl").GetComponent<BattleControl>();
		btl.mapCamera = new GameObject("Map Camera").AddComponent<Camera>();   // the scene's own references
		btl.btlSound = new GameObject("BattleSound");
		BattleSound sound = btl.btlSound.AddComponent<BattleSound>();
		for (int i = 0; i < 5; i++)
			typeof(BattleSound).GetField("soundPoint" + i).SetValue(sound, Art(btl.btlSound, "SoundPoint" + i, typeof(SoundPoint)));
		JoystickControl stick = new GameObject("Joystick").AddComponent<JoystickControl>();
		stick.mainCamera = btl.mapCamera;
		stick.joystic = Art(stick.gameObject, "Joystic");
		stick.joysticBracket = Art(stick.gameObject, "Joystic/Bracket");
		stick.joysticLever = Art(stick.gameObject, "Joystic/Lever");
		btl.joystick = stick.gameObject;
		EngineHost.Step();
		return btl;
	}

	/// <summary>The soldier menu with its five cards (Unit/UnitMenuSoldier) under "UnitMenu", after its Start.</summary>
	public static UnitMenuSoldierManager SoldierMenu()
	{
		GameObject art = (GameObject)Utility.GetTownPrefab("Unit/UnitMenuSoldier");
		if (art.GetComponent<UnitMenuSoldierManager>() == null) art.AddComponent<UnitMenuSoldierManager>();
		for (int i = 0; i < 5; i++)
		{
			string card = "SL_CardPanel/Soldier" + i + "/";
			Art(art, card.TrimEnd('/'), typeof(UIButtonMessage));
			Art(art, card + "Front/SprFrontBase", typeof(UISprite));
			Art(art, card + "Front/SprFace", typeof(UISprite), typeof(UISpriteAnimation));
			foreach (string l in new[] { "Back/LblExplain", "FrontTop/LblClass", "FrontTop/LblLevel", "LockRoot/LblLevel", "LockRoot/LblLockText" })
				Art(art, card + l, typeof(UISysFontLabel));
			foreach (string p in new[] { "FrontTop/ProgHP", "FrontTop/ProgEXP" }) Art(art, card + p, typeof(UISlider));
			Art(art, card + "FrontTop/LblPriceFont", typeof(UILabel));
			foreach (string b in new[] { "TopPanel/BtnInfo", "BtnBuyNow" }) Art(art, card + b, typeof(UIButtonMessage));
			foreach (string p in new[] { "TopPanel/SprAniLevelUp", "TopPanel/SprAniUse", "SprPriceBase", "SprPriceIcon", "SprHPBase", "LockRoot/SprLock" })
				Art(art, card + p);
		}
		UnitMenuSoldierManager soldiers = ((GameObject)UnityEngine.Object.Instantiate(art)).GetComponent<UnitMenuSoldierManager>();
		soldiers.transform.parent = new GameObject("UnitMenu").transform;
		EngineHost.Step();                                      // Start: the cards from the Building Manager
		return soldiers;
	}

	/// <summary>The reward window's art (Reward/MainReward) as RewardMenuManager looks it up.</summary>
	public static void RewardArt()
	{
		GameObject art = (GameObject)Utility.GetTownPrefab("Reward/MainReward");
		art.AddComponent<RewardMenuManager>();
		foreach (string b in new[] { "BasePanel/btnOK", "Base2Panel/btnOK" }) Art(art, b, typeof(UIButtonMessage));
		foreach (string p in new[] { "BasePanel/SprTitleEffect", "EffectPanel", "QuestRewardPanel/BtnSpecialReward", "QuestSpecialRewardPanel/SprRewardItem", "GradeUpPanel/SkillLevel", "LevelUpRewardPanel/FacePanel/SprPhotoGuide" })
			Art(art, p);
		foreach (string p in new[] { "GradeUpPanel/SprProdcutIcon", "GradeUpPanel/SkillLevel/SprStar0", "GradeUpPanel/SkillLevel/SprStar1", "GradeUpPanel/SkillLevel/SprStar2",
			"GradeUpPanel/SkillLevel/SprStar3", "GradeUpPanel/SkillLevel/SprStar4" })
			Art(art, p, typeof(UISprite));
		foreach (string l in new[] { "LevelUpRewardPanel/LblLevel", "LevelUpRewardPanel/LblLevelUpText", "LevelUpRewardPanel/LblVal1Num", "LevelUpRewardPanel/LblVal2Num",
			"QuestRewardPanel/LblVal1Num", "QuestRewardPanel/LblVal2Num", "QuestRewardPanel/LblVal3Num", "QuestRewardPanel/LblName", "QuestRewardPanel/LblGoalText", "QuestRewardPanel/LblGoal",
			"QuestSpecialRewardPanel/LblRewardNum", "QuestSpecialRewardPanel/LblRewardItemName",
			"AchivementRewardPanel/LblVal1Num", "AchivementRewardPanel/LblVal2Num", "AchivementRewardPanel/LblVal3Num", "AchivementRewardPanel/LblVal4Num", "AchivementRewardPanel/LblAchivementName", "AchivementRewardPanel/LblText",
			"GradeUpPanel/LblVal2Num", "GradeUpPanel/LblVal3Num", "GradeUpPanel/LblText" })
			Art(art, l, typeof(UILabel), typeof(UISysFontLabel));
	}

	/// <summary>The town's quest art: the left list's icon scroll (Map/QuestIconScroll) and its icons (Quest/QuestIcon),
	/// and the quest window (Quest/QuestMenu).</summary>
	public static void QuestIconArt()
	{
		GameObject menu = (GameObject)Utility.GetTownPrefab("Quest/QuestMenu");
		menu.AddComponent<QuestMenu>();
		Widgets(menu, "BasePanel\nQuestGivePanel\n BtnSpecialReward\n BtnOk\n SprCharacter\n LblQuestName\n LblQuestScript\nQuestInfoPanel\n ScrollBar\n BtnClose\n BtnSpecialReward\nSpecialRewardPanel\n BtnClose");
		Art(menu, "BasePanel", typeof(BoxCollider));
		GameObject scroll = (GameObject)Utility.GetTownPrefab("Map/QuestIconScroll");
		scroll.AddComponent<UIDraggablePanel>();
		Art(scroll, "UIGrid", typeof(UIGrid));
		GameObject icon = (GameObject)Utility.GetTownPrefab("Quest/QuestIcon");
		icon.AddComponent<UIButtonMessage>();
		icon.AddComponent<QuestIcon>();
		Art(icon, "SprIcon", typeof(UISprite));
		Art(icon, "SprTextBg", typeof(UISprite));
		foreach (string l in new[] { "LblQuestText0", "LblQuestText1" }) Art(icon, l, typeof(UISysFontLabel));
	}

	/// <summary>A tap on a shown button once the last one's cool-down is over, as NGUI hands it on.</summary>
	public static void Click(GameObject button)
	{
		Assert.True(button.activeInHierarchy, button.name + " is not shown");
		while (Time.time < NGUITools.btnTimer) EngineHost.Step();
		button.SendMessage("OnClick");
		EngineHost.Step();
	}

	/// <summary>A part of the town's HUD by its path under "Map Main UI".</summary>
	public static GameObject UI(string path) { return GameObject.Find("Map Main UI").transform.Find(path).gameObject; }

	/// <summary>The screen point (origin bottom-left) that the town's map camera shows a map point at.</summary>
	public static Vector2 ScreenOf(Vector3 at)
	{
		Camera cam = GameObject.Find("Map Manager").GetComponent<MapManager>().mapCamera;
		float k = Screen.height / 2f / cam.orthographicSize;
		Vector3 c = cam.transform.position;
		return new Vector2(Screen.width / 2f + (at.x - c.x) * k, Screen.height / 2f + (at.y - c.y) * k);
	}

	/// <summary>A finger's tap on a building of the town.</summary>
	public static void Tap(BuildingData bd) { FingerGestures.RaiseTap(ScreenOf(bd.transform.position), 1); EngineHost.Step(); }

	/// <summary>Runs frames until the condition holds (network answers arrive between frames, so each frame leaves them time).</summary>
	public static bool RunUntil(Func<bool> done, int maxFrames = 600)
	{
		for (int i = 0; i < maxFrames && !done(); i++) { EngineHost.Step(); Thread.Sleep(5); }
		return done();
	}

	/// <summary>Signs the current player up with the server stand-in (CMD003, the test-account path of the
	/// title), so the saves and logs the jobs send are answered.</summary>
	public static void SignUp()
	{
		StartServer();
		UserData.Instance.isTest = true;
		UserData.Instance.userName = "t" + Guid.NewGuid().ToString("N").Substring(0, 12);
		EngineHost.BuildScene = null;                           // the loading scene it asks for is not wanted here
		NetworkManager.CMD003(UserData.Instance.userName, true, "0", 2, ".", SaveManager.GetSaveNetUserData());
		RunUntil(() => !NetworkManager.CheckNet());
		EngineHost.Step();
		EngineHost.BuildScene = Player.BuildScene;
	}

	/// <summary>Gives a missing (placeholder) prefab a child the scripts look up, as the art has it: each part of
	/// the path ("Panel/Child") is found or made, kept out of the scene like the prefab (in it under a scene object);
	/// the last part gets the components.</summary>
	public static GameObject Art(GameObject prefab, string path, params Type[] components)
	{
		Transform at = prefab.transform;
		object inScene = typeof(GameObject).GetField("inScene", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(prefab);
		foreach (string name in path.Split('/'))
		{
			Transform next = null;
			foreach (Transform c in at) if (c.name == name) next = c;
			if (next == null)
			{
				next = ((GameObject)Activator.CreateInstance(typeof(GameObject), BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { name, inScene }, null)).transform;
				next.parent = at;
			}
			at = next;
		}
		foreach (Type t in components) at.gameObject.AddComponent(t);
		return at.gameObject;
	}

	/// <summary>The town's select and alert pop-up prefabs with the panel, buttons and label their managers look up.</summary>
	public static void TownPopups()
	{
		foreach (string name in new[] { "PopupSelect", "PopupAlert" })
		{
			GameObject prefab = (GameObject)Utility.GetTownPrefab("Map/" + name);
			Art(prefab, "Anchor/Window/PopupPanel", name == "PopupSelect" ? typeof(PopupSelectManager) : typeof(PopupAlertManager));
			foreach (string button in new[] { "BtnOk", "BtnCancel", "BtnMoreGame" }) Art(prefab, "Anchor/Window/PopupPanel/" + button, typeof(UIButtonMessage));
			Art(prefab, "Anchor/Window/PopupPanel/LblMsg", typeof(UISysFontLabel));
		}
	}

	/// <summary>Taps a button of the open pop-up: its UIButtonMessage sends to the target it was wired to.</summary>
	public static void TapPopup(string button)
	{
		GameObject popup = GameObject.Find("PopupSelect(Clone)") ?? GameObject.Find("PopupAlert(Clone)");
		UIButtonMessage msg = Utility.FindGameObject(popup, button).GetComponent<UIButtonMessage>();
		msg.target.SendMessage(msg.functionName, msg.gameObject);
		EngineHost.Step();
	}

	/// <summary>The text of the open pop-up, or null when none is open.</summary>
	public static string PopupText()
	{
		GameObject popup = GameObject.Find("PopupSelect(Clone)") ?? GameObject.Find("PopupAlert(Clone)");
		return popup == null ? null : Utility.FindGameObject(popup, "LblMsg").GetComponent<UISysFontLabel>().Text;
	}

	// The town UI under "Map Main UI" as the scene holds it: one name a line, a child one space deeper.
	public const string UiTree = @"PostQuestPanel
 BtnPost
  SprNew
 BtnHub
  SSprHubCountBack
  LblHubCount
ProfilePanel
 BtnProfile
 Face
 LblLevel
FriendPanel
 BtnSocialCare
  Background
 BtnSocialSupport
  Background
 BtnSocialSteal
  Background
 SprSocialCareNum
 SprSocialSupportNum
 SprSocialStealNum
FriendMainCmdPanel
 SubMenuRoot
  BtnHome
  BtnSocial
  BtnOption
  SprHomeOff
  SprSocialOff
  SprOptionOff
UserInfoPanel
 ProgExp
 LblStar
 LblGold
 LblPotion
 BtnStarPlus
MainCmdPanel
 SubMenuRoot
  BtnVillage
  BtnHero
  BtnSocial
  BtnEtc
  SprVillageOff
  SprHeroOff
  SprSocialOff
  SprEtcOff
  SubVillageMenuRoot
   BtnBuild
   BtnDeco
   BtnEdit
  SubHeroMenuRoot
   BtnHeroes
   BtnScout
   BtnCombine
   BtnItem
   BtnSoldier
  SubSocialMenuRoot
   BtnFriends
   BtnAttack
  SubEtcMenuRoot
   BtnStarshop
   BtnAchivement
   BtnSetup
BdBuildPanel
 BtnBuild
 BtnRotate
 BtnRemove
 BtnCancel
 SprBuildBtnBg
 SprRotateBtnBg
 SprRemoveBtnBg
 EmptyArea
BdInfoPanel
 LblBdName
 BdConstructingCtrlPanel
  LblBdComent
  LblTimeNum
  LblProgress
  ProgProgress
  BtnFinishNow
  BtnCancel
  CostPanel
   LblFinishStar
  SprBdIcon
  SprConstruting
 BdUpgradingCtrlPanel
  LblChangeLv
  LblTimeNum
  LblProgress
  ProgProgress
  BtnFinishNow
  CostPanel
   LblFinishStar
  SprBdIcon
  SprBdUpgrading
 BdMakingCtrlPanel
  LblItemName
  LblTimeNum
  LblProgress
  ProgProgress
  SprWorkSlot
  BtnFinishNow
  BtnCancel
  CostPanel
   LblFinishStar
  SprMaking
 BdTrainingCtrlPanel
  LblLevelName
  LblTimeNum
  LblProgress
  ProgProgress
  SprWorkSlot
  BtnFinishNow
  BtnCancel
  CostPanel
   LblFinishStar
  SprTraining
 BdRewardingCtrlPanel
  LblItemName
  LblTimeNum
  LblProgress
  ProgProgress
  BtnFinishNow
  BtnRemove
  CostPanel
   LblFinishStar
  SprGoldIcon
  SprExpIcon
  SprMaking
 EmptyAreaBdInfo
AnchorLeft
 QuestPanel
 QuestButtonPanel
  BtnQ
 MultyMakePanel
  BasePanel
   HarvestPanel
    BtnSelected
     Background
    LblSysName
   BdSelectPanel
    BtnSelected
     Background
    LblSysName
   MakeSelectPanel
    BtnSelected
     Background
    LblSysName
    LblBdEA
  MMakeBdSelectPanel
   Panel0
    BtnSelected
    LblSysName
   Panel1
    BtnSelected
    LblSysName
   Panel2
    BtnSelected
    LblSysName
   Panel3
    BtnSelected
    LblSysName
 MultyMakeButtonPanel
  BtnHammer
 SimpleNoticePanel
  LblSysNotice
AnchorEdit
 BtnEditBack
CostUpPanel";

	// A new player's town (with the town the login loaded, if any): the scene from the Player's table, then the
	// objects its scripts find by name; its first frames build the town.
	public static MapManager LoadTown(bool signUp, Action saved = null)
	{
		UserData ud = TestGame.NewPlayer();
		if (signUp) TestGame.SignUp();
		ud.tutorialCompleted = true;
		ud.saveDataLoadCompleted = true;
		MapManager.isMapTouchActive = true;
		MapUIManager.isEditMode = false;
		BuildingManager.Instance.Reset();
		AppGlobals.noticePosters.Clear();                       // a first day: no posters, events or daily count yet
		AppGlobals.starShopEvents.Clear();
		AppGlobals.startDailyTick = AppGlobals.lastDateTick = 0;
		AppGlobals.dailyCount = 0;
		AppGlobals.SERVER_TIME = DateTime.Today.AddHours(12);   // the clock the login took from CMD099; midday, so a test's hours stay in one day
		AppGlobals.LAST_SERVER_PLAYTIME = Time.time;
		if (saved != null) saved();
		TownArt();
		EngineHost.BuildScene = name => { Player.BuildScene(name); DressTown(); };
		TestGame.LoadScene("GameBuild");
		EngineHost.Step();
		return GameObject.Find("Map Manager").GetComponent<MapManager>();
	}

	// Buildings of the saved town, at placement cell (row i, column j) of the land-0 grid.
	public static void Save(params SaveData.BdData[] saved)
	{
		foreach (SaveData.BdData bd in saved)
			(bd.refBdType == "deco" ? BuildingManager.Instance.decosData : BuildingManager.Instance.bdsData).Add(bd);
	}

	public static SaveData.BdData Saved(string name, int i, int j)
	{
		int index = Xmls.Instance.GetBdArrayIndex(name);
		XmlData.XmlBuilding b = Xmls.Instance.buildings[index];
		return new SaveData.BdData { refBdType = b.bdType, refBdIndex = index, curBdState = (int)BuildingData.BdState.Working,
			bdKey = 100 + i * 20 + j, bdLevel = 1, expMax = 100, buildTilePos = Cell(i, j, (int)b.baseSize.x) };
	}

	public static Vector3 Cell(int i, int j, int w) { return new Vector3(1240f + (i + j) * 40f + 40f * (w - 1), 1480f + (i - j) * 20f, 0f); }

	public static GameObject Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go;
	}

	// Scene objects (built before the scripts wake): camera, sets, gestures and the UI tree.
	public static void DressTown()
	{
		GameObject cam = new GameObject("Map Camera");
		Camera camera = cam.AddComponent<Camera>();
		camera.orthographicSize = Globals.CAMERA_ORIGIN_SIZE;
		cam.AddComponent<TweenPosition>().enabled = false;
		cam.AddComponent<MapZoomManager>().zoomMethod = MapZoomManager.ZoomMethod.FOV;   // the 2D map zooms by its ortho size
		new GameObject("Tile Set");
		new GameObject("Wall Set");
		GameObject bdSet = new GameObject("BD Set");
		Child(bdSet, "Bds");
		Child(bdSet, "Decos");
		Child(new GameObject("Map Background"), "Collect");
		GameObject global = new GameObject("Global Components");
		Child(global, "Default Long Press").AddComponent<LongPressGestureRecognizer>();
		MapManager map = GameObject.Find("Map Manager").GetComponent<MapManager>();
		map.mapCamera = camera;
		map.dragGesture = Child(global, "Default Drag").AddComponent<DragGestureRecognizer>();

		Widgets(GameObject.Find("Map Main UI"), UiTree);
	}

	// Builds a tree of widgets (one name a line, a child one space deeper) under root, in the scene or in a
	// prefab as root is; each gets the widget its name tells: Btn/Chk/EmptyArea a button, Lbl a label, Spr a
	// sprite, Prog a slider, UIGrid a grid.
	public static void Widgets(GameObject root, string tree)
	{
		List<string> path = new List<string>();
		foreach (string line in tree.Split('\n'))
		{
			string name = line.Trim();
			int depth = line.Length - line.TrimStart().Length;
			path.RemoveRange(depth, path.Count - depth);
			path.Add(name);
			List<Type> types = new List<Type>();
			if (name.StartsWith("Btn") || name.StartsWith("Chk") || name.StartsWith("EmptyArea")) types.Add(typeof(UIButtonMessage));
			else if (name.StartsWith("Lbl")) { types.Add(typeof(UILabel)); types.Add(typeof(UISysFontLabel)); }
			else if (name.StartsWith("Spr") || name.StartsWith("SSpr") || name == "Background") types.Add(typeof(UISprite));
			else if (name.StartsWith("Prog") || name == "SkillBar") types.Add(typeof(UISlider));
			else if (name == "UIGrid") types.Add(typeof(UIGrid));
			if (name == "BtnSelected") types.Add(typeof(UIImageButton));
			TestGame.Art(root, string.Join("/", path), types.ToArray());
		}
	}

	static GameObject Prefab(string name) { return (GameObject)Resources.Load("AOH_Build/Prefab/" + name, typeof(GameObject)); }

	// The town prefabs' own parts and scripts, as the art holds them.
	public static void TownArt()
	{
		GameObject tile = Prefab("Map/Build/Tile");
		tile.AddComponent<MeshRenderer>();
		tile.AddComponent<tk2dSprite>();
		TestGame.Art(tile, "Net", typeof(MeshRenderer));
		Prefab("Map/Build/Wall").AddComponent<tk2dSprite>().collection = (tk2dSpriteCollectionData)Resources.Load("TownFence", typeof(tk2dSpriteCollectionData));
		for (int w = 1; w <= 4; w++)
			for (int h = 1; h <= 4; h++)
				Prefab("Map/BdBase" + w + "x" + h).AddComponent<tk2dStaticSpriteBatcher>().batchedSprites = new[] { new tk2dBatchedSprite() };
		foreach (string name in new[] { "Map/Build/Bd", "Map/Build/BdCommand" })
		{
			GameObject bd = Prefab(name);
			TestGame.Art(bd, "Bd", typeof(tk2dAnimatedSprite), typeof(BoxCollider)).GetComponent<BoxCollider>().size = new Vector3(80f, 80f, 1f);
			GameObject construct = TestGame.Art(bd, "Construct", typeof(tk2dAnimatedSprite), typeof(BoxCollider));
			construct.GetComponent<BoxCollider>().size = new Vector3(80f, 80f, 1f);
			construct.tag = "BUILD_BD";
			GameObject bubble = TestGame.Art(bd, "Bubble", typeof(BoxCollider));
			bubble.GetComponent<BoxCollider>().size = new Vector3(40f, 40f, 1f);
			bubble.tag = "BD_BUBBLE";
			bubble.transform.localPosition = new Vector3(0f, 70f, 0f);
			TestGame.Art(bd, "Bubble/SprResult", typeof(UISprite));
			TestGame.Art(bd, "Bubble/SprRotten");
			TestGame.Art(bd, "AniSelect", typeof(tk2dAnimatedSprite));
			TestGame.Art(bd, "AniReady", typeof(tk2dAnimatedSprite));
			TestGame.Art(bd, "AniWorking/Bar", typeof(tk2dSlicedSprite));
			TestGame.Art(bd, "AniWorking/Working");
			bd.AddComponent<BuildingData>();
		}
		GameObject icons = Prefab("Map/BtnIcons");
		TestGame.Art(icons, "SprEIcon");
		TestGame.Art(icons, "SprNIcon");
		icons.AddComponent<ButtonIcons>();
		GameObject scroll = Prefab("Map/QuestIconScroll");
		TestGame.Art(scroll, "UIGrid", typeof(UIGrid));
		scroll.AddComponent<UIDraggablePanel>();
		Prefab("Map/ThumbnailFace").AddComponent<MyThumbnail>();
		Prefab("Map/BdFace").AddComponent<MyThumbnail>();
		Prefab("Map/BdFace").AddComponent<MeshRenderer>();
		Prefab("Collect/GoldCollect").AddComponent<Collect>();
		Prefab("Collect/ExpCollect").AddComponent<Collect>();
		TestGame.TownPopups();

		Widgets(Prefab("Shop/ShopMenu"), ShopTree);
		Prefab("Shop/ShopMenu").AddComponent<ShopMenuManager>();
		Widgets(Prefab("Shop/ShopMenuBd"), "SprLeftArrow\nSprRightArrow");
		Prefab("Shop/ShopMenuBd").AddComponent<ShopMenuBdManager>();
		TestGame.Art(Prefab("Shop/ShopMenuBdScroll"), "UIGrid", typeof(UIGrid));
		GameObject card = Prefab("Shop/ShopMenuBdItem");
		Widgets(card, CardTree);
		card.AddComponent<UIButtonMessage>();
		Utility.FindGameObject(card, "SprBd").AddComponent<UISpriteAnimation>();

		Widgets(Prefab("Shop/ShopMenuExpand"), "UIGrid\nSprLeftArrow\nSprRightArrow");
		Prefab("Shop/ShopMenuExpand").AddComponent<ShopMenuExpandManager>();
		GameObject land = Prefab("Shop/ShopMenuExpandItem");
		Widgets(land, CardTree + "\nSprLocked\nSprRewardIcon");
		land.AddComponent<UIButtonMessage>();

		Widgets(Prefab("Product/ProductPopup"), ProductTree);
		Prefab("Product/ProductPopup").AddComponent<ProductPopup>();
		GameObject item = Prefab("Product/ProductPopupTableItem");
		Widgets(item, ProductItemTree);
		item.AddComponent<UIButtonMessage>();
	}

	public const string ProductTree = @"MenuPanel
 LblGold
 LblStar
 BtnClose
 BtnUpgrade
 LblBdName
 LblUpgGold
 SprUpgCostBox
 SprUpgGoldIcon
 SlicedBdNameBox
ContentPanel
 ScrollPanel
  UIGrid";

	public const string ProductItemTree = @"BtnInfo
SprLocked
SprBg
FrontRoot
 SprFrontBase
 LblName
 SkillLevel
  SprStar0
  SprStar1
  SprStar2
  SprStar3
  SprStar4
 SprProduct
 SkillGauge
  SkillBar
  LblValue
 LblCoin
 LblTime
 LblEA
 LblLimit
BackRoot
 LblExplain
 LblBonusGold
 LblBonusExp";

	public const string ShopTree = @"MenuPanel
 SprTitleIcon
 SprTitleFont
 LblStar
 LblGold
 BtnClose
 BtnBack
DecoBottomPanel
 SprTreeArrow
 SprBeautyArrow
 SprFloorArrow
 ChkTabTree
 ChkTabBeauty
 ChkTabFloor
ItemBottomPanel";

	public const string CardTree = @"BtnInfo
BtnBuy
FrontRoot
 SprBg
 SprFrontBase
 SprBd
 LblName
 LblLevel
 SprLock
 LblLockText
 LblCoin
 LblTime
 SprCoinIcon
 SprTimeIcon
BackRoot
 LblExplain
 LblBonusExp";
}
