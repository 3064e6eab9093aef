// Save and restore rules: what SaveManager writes UserData reads back field for field (heroes,
// gear, town keys, the two message lists).
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test fills part of a new player's state, writes it through SaveManager, clears that part,
/// and loads it back, so anything found afterwards must have come from the saved text.
/// </summary>
public class RulesSaveTests
{
	[Fact]
	public void AHeroComesBackFieldForFieldAndTheExceptedItemStaysOut()
	{
		UserData ud = TestGame.NewPlayer();
		CharacterData hero = CharacterData.CreateHero(2, 1);
		// Each field gets its own value so that a field read back into the wrong place fails an
		// assert.
		hero.key = 77; hero.level = 5; hero.exp = 12.5f; hero.training = true; hero.trainBdKey = 3;
		hero.useSlot = 2; hero.statPoint = 4; hero.atkSpd = 1.25f; hero.isDeath = true;
		ud.myHeroes.Add(hero);
		// Two swords: the first, at index 0, is the one the save leaves out; the second carries
		// atk 9 so the survivor can be told apart.
		ud.UserAddItemWeaponToInven(new XmlData.XmlItem { itemClass = HeroItemClass.Sword, atlasName = "Items", spriteName = "sword_01" }, true);
		ud.UserAddItemWeaponToInven(new XmlData.XmlItem { itemClass = HeroItemClass.Sword, atlasName = "Items", spriteName = "sword_07", atk = 9 }, true);
		int soldiers = ud.mySoldiers.Count;

		string saved = SaveManager.GetSaveNetCharItemDataExcepter(0, 0);   // the first weapon sold
		// Clearing both lists before the load means the hero and weapon found below can only come
		// from the string.
		ud.myHeroes.Clear();
		ud.invenItemWeapon.Clear();
		SaveManager.LoadNetCharItemData(saved);

		// Exactly one hero with key 77, so the load does not add the hero twice.
		CharacterData back = Assert.Single(ud.myHeroes, h => h.key == 77);
		Assert.Equal(hero.nameId, back.nameId);
		Assert.Equal(hero.grade, back.grade);
		Assert.Equal(5, back.level);
		Assert.Equal(12.5f, back.exp);
		Assert.True(back.training && back.isDeath);
		Assert.Equal(3, back.trainBdKey);
		Assert.Equal(2, back.useSlot);
		Assert.Equal(4, back.statPoint);
		Assert.Equal(1.25f, back.atkSpd);
		// A null skill on the new hero is expected to come back as a skill with id 0, since
		// back.skillA1 is read without a null check.
		Assert.Equal(hero.skillA1 == null ? 0 : hero.skillA1.id, back.skillA1.id);
		// The character save leaves the soldier list's size as it was.
		Assert.Equal(soldiers, ud.mySoldiers.Count);
		XmlData.XmlItem left = Assert.Single(ud.invenItemWeapon);
		Assert.Equal("sword_07", left.spriteName);
		Assert.Equal(9, left.atk);
	}

	[Fact]
	public void ARestoredTownKeepsItsBuildingsAndNewKeysGoPastTheirs()
	{
		UserData ud = TestGame.NewPlayer();
		// The date keeps hours, minutes and seconds, so a restore that drops the time of day fails
		// the assert.
		BuildingManager.Instance.bdsData.Add(new SaveData.BdData { refBdType = "bd", refBdIndex = 2, bdKey = 41, bdLevel = 3, working = true, buildTilePos = new Vector3(1320, 1500, 0), workingStartTime = new DateTime(2026, 1, 2, 3, 4, 5), resultAtlasName = "a", resultSpriteName = "s", faceUrl = "0" });
		BuildingManager.Instance.decosData.Add(new SaveData.BdData { refBdType = "deco", bdKey = 7, rotated = true, resultAtlasName = "a", resultSpriteName = "s", faceUrl = "0" });
		ud.landLevel = 2;

		string saved = SaveManager.GetSaveNetTownData();
		// Reset empties the manager's lists, and landLevel goes to 0, so the asserts see only what
		// LoadNetMapData rebuilt.
		BuildingManager.Instance.Reset();
		ud.landLevel = 0;
		SaveManager.LoadNetMapData(saved);

		SaveData.BdData bd = Assert.Single(BuildingManager.Instance.bdsData);
		Assert.Equal(41, bd.bdKey);
		Assert.Equal(3, bd.bdLevel);
		Assert.True(bd.working);
		Assert.Equal(new Vector3(1320, 1500, 0), bd.buildTilePos);
		Assert.Equal(new DateTime(2026, 1, 2, 3, 4, 5), bd.workingStartTime);
		Assert.True(Assert.Single(BuildingManager.Instance.decosData).rotated);
		Assert.Equal(2, ud.landLevel);
		// The highest restored key is 41, so the counter is expected at 42 and a new building gets
		// a key past every restored one.
		Assert.Equal(42, ud.buildingKeyCount);
		// a record of another type is refused before it is built, not read as the player's
		Assert.Throws<System.Runtime.Serialization.SerializationException>(() => SaveManager.LoadNetUserData(saved, false));
	}

	[Fact]
	public void TheInboxSaveLeavesOutSystemAndBattleNoticesAndKeepsTheNewFlag()
	{
		UserData ud = TestGame.NewPlayer();
		AppGlobals.USER_CODE = "5";
		ud.messages.Add(new NetData.MsgData { msgType = "1", senderID = "f", senderCode = "9", message = "hi", info = "0", sendDate = "2026-01-01", isOpened = true });
		// Type "101" is a system notice and must not survive the inbox save.
		ud.messages.Add(new NetData.MsgData { msgType = "101", senderID = "sys", senderCode = "0", message = "m", info = "-", sendDate = "2026-01-01" });
		ud.btlMessages.Add(new NetData.MsgData { msgType = "5", senderID = "foe", senderCode = "8", message = "m", info = "x", sendDate = "2026-01-02", isApply = true });
		ud.IsNewMessage = true;
		// Both lists are written before the reset and read back after it with the same two flags.
		SaveManager.SaveMessages(false);
		SaveManager.SaveMessages(true);

		ud.Reset(false);
		SaveManager.LoadMessages(false);
		SaveManager.LoadMessages(true);

		NetData.MsgData msg = Assert.Single(ud.messages);
		// isApply is set only on the battle entry, so a false value here shows flags do not cross
		// between the lists.
		Assert.True(msg.senderID == "f" && msg.message == "hi" && msg.isOpened && !msg.isApply);
		Assert.True(ud.IsNewMessage);
		Assert.True(Assert.Single(ud.btlMessages).isApply);
	}

	// At login, CMD019's messages (count, then six fields each) go to the battle log (type 5) or the inbox,
	// are saved, and the chain goes on through CMD021 and CMD034 to the loading scene.
	[Fact]
	public void TheLoginMessagesAreSortedIntoTheirListsSavedAndTheChainReachesTheLoadingScene()
	{
		UserData ud = TestGame.NewPlayer();
		List<string> scenes = new List<string>();
		EngineHost.BuildScene = scenes.Add;
		AppGlobals.USER_CODE = "6";
		AppGlobals.isGameReload = false;
		HttpListener server = new HttpListener();
		string url = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
		// Port 0 lets the system pick a free port; the probe is stopped so HttpListener can take
		// that port.
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		server.Prefixes.Add("http://127.0.0.1:" + port + "/");
		server.Start();
		new Thread(() =>
		{
			while (server.IsListening)
			{
				HttpListenerContext ctx;
				// GetContext throws once server.Stop runs, which ends this loop.
				try { ctx = server.GetContext(); } catch (Exception) { return; }
				string cmd = ctx.Request.Headers["CMD"];
				byte[] body = Encoding.UTF8.GetBytes(cmd == "CMD019" ? "2|5|foe|8|m|x|2026-01-02|1|f|9|hi|0|2026-01-01" : cmd == "CMD034" ? "0" : "1");
				ctx.Response.OutputStream.Write(body, 0, body.Length);
				ctx.Response.Close();
			}
		}) { IsBackground = true }.Start();
		// Restored in finally so the other tests keep reaching TestGame's server.
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:" + port);
		try
		{
			NetworkManager.CMD019();
			Assert.True(TestGame.RunUntil(() => scenes.Contains("AOH_MapSwap"), 300));
		}
		finally
		{
			server.Stop();
			Environment.SetEnvironmentVariable("GAME_SERVER_URL", url);
		}
		Assert.Equal("foe", Assert.Single(ud.btlMessages).senderID);
		Assert.Equal("hi", Assert.Single(ud.messages).message);
		Assert.True(ud.IsNewMessage);
		// Loading after a reset finds the same two messages, so the chain saved them on its way to
		// the loading scene.
		ud.Reset(false);
		SaveManager.LoadMessages(false);
		SaveManager.LoadMessages(true);
		Assert.Equal("hi", Assert.Single(ud.messages).message);
		Assert.Equal("foe", Assert.Single(ud.btlMessages).senderID);
	}
}
