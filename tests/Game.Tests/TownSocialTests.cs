// The town's social and system jobs: mailbox, messages, friends, visits, star shop, pop-ups,
// options, hub account, tutorial and the back key, against the game server stand-in. The menus are
// built as their prefabs hold them (names the scripts look up); other players are made on the server.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Reflection;
using UnityEngine;
using Xunit;
using static TestGame;

/// <summary>
/// xUnit makes a new instance for each test and calls Dispose after it, so the scene field starts
/// out null in every test, while the static parts counter keeps counting across all of them.
/// </summary>
public class TownSocialTests : IDisposable
{
	/// <summary>
	/// Counts every art node that Dress loads, across the whole run because it is static; each node
	/// is loaded from a path under a new number, so no two loads ask for the same path.
	/// </summary>
	static int parts;
	/// <summary>
	/// Set by the BuildScene hook that Me installs, in place of loading a scene; tests wait for it
	/// to turn non-null and set it back to null before they wait for a second load.
	/// </summary>
	string scene;

	// What these jobs leave behind that a new player (UserData.Reset) keeps: the visit, the reset, the reload and
	// the loading scene's pop-up wait, the lists.
	public void Dispose()
	{
		UserData ud = UserData.Instance;
		// The chained assignment clears all four flags at once, so a visit, reset, reload or
		// pop-up wait left by one test is not seen by the next one.
		ud.isVisit = ud.isGameReset = AppGlobals.isGameReload = AppGlobals.isPopsNetLoad = false;
		// The lists are cleared in place rather than replaced, because the next test reaches them
		// through the same UserData.Instance.
		ud.friendUsers.Clear();
		ud.randomUsers.Clear();
		ud.messages.Clear();
		ud.visitMessages.Clear();
		ud.simpleNotices.Clear();
	}

	// A new player signed in on the server, in a town with its two managers, pop-ups ready.
	UserData Me()
	{
		TestGame.StartServer();
		UserData ud = TestGame.NewPlayer();
		// An eight-character suffix from a new GUID gives each test its own account name, so
		// accounts made by earlier tests on the same server never share a name.
		ud.userName = "me" + Guid.NewGuid().ToString("N").Substring(0, 8);
		// The code the server returns for the new account serves both as the player's code and as
		// the friend table id that the friends tests post to.
		AppGlobals.USER_CODE = AppGlobals.FRIEND_TABLE_ID = NewUser(ud.userName);
		// File.Delete does nothing when a file is missing, so this only clears files a previous
		// run left under a code the server now hands out again.
		foreach (string file in new[] { "msg_", "btlmsg_", "fdbak" })       // codes restart with each server run
			File.Delete(Application.persistentDataPath + "/" + file + AppGlobals.USER_CODE + ".dat");
		ud.tutorialCompleted = true;
		UserData.Instance.isVisit = false;
		MapManager.isMapTouchActive = true;
		// Scene loads are recorded instead of performed, so a test can follow a login or visit
		// chain up to the point where it would leave the town.
		EngineHost.BuildScene = name => scene = name;
		TestGame.TownPopups();
		// The town objects are built after the pop-ups, and Me returns only once both are in
		// place.
		Town();
		return ud;
	}

	/// <summary>
	/// Stands up the few objects a town scene has; tests that reach the loading scene call it again
	/// before they go on using the town.
	/// </summary>
	static void Town()
	{
		new GameObject("MapSound").AddComponent<MapSound>();
		BuildingManager.Instance.bds = new List<Transform>();   // as MapManager.Awake makes them
		BuildingManager.Instance.decos = new List<Transform>();
		// Both managers are added disabled, so Unity does not call their Update; the tests call
		// their methods directly.
		new GameObject("Map Manager").AddComponent<MapManager>().enabled = false;
		new GameObject("Map Main UI").AddComponent<MapUIManager>().enabled = false;
	}

	// ---- the server: other players and what they send

	static string Post(string cmd, string userCode, params string[] fields)
	{
		using HttpClient http = new HttpClient();
		// The server's address comes from GAME_SERVER_URL, which is the same variable NoServer
		// redirects, so Post follows whatever address the test has set.
		HttpRequestMessage req = new HttpRequestMessage(HttpMethod.Post, Environment.GetEnvironmentVariable("GAME_SERVER_URL") + "/");
		req.Headers.Add("CMD", cmd);
		req.Headers.Add("USER-CODE", userCode);
		// The fields are joined with '|' and the joined string is encoded with ZipCompBase64
		// before it is sent as the param form value.
		req.Content = new StringContent("param=" + ZipCompBase64.GetBase64FromString(string.Join("|", fields), false));
		// The call blocks until the reply arrives and returns the raw reply text; each caller
		// splits it on '|' itself.
		return http.Send(req).Content.ReadAsStringAsync().Result;
	}

	/// <summary>
	/// Registers an account with user code "0", since none exists yet, and takes the second '|'
	/// field of the reply as the new code, so a reply "a|b|..." gives "b"; the comment field
	/// "hello" is what the friends-list test later reads back as userComment.
	/// </summary>
	static string NewUser(string name) { return Post("CMD003", "0", name, "1", "0", "2", "hello", "").Split('|')[1]; }

	static string Other(out string name)
	{
		// The out name lets a test find this player in lists and profiles, and the returned code
		// lets it post as them or address them.
		name = "u" + Guid.NewGuid().ToString("N").Substring(0, 8);
		return NewUser(name);
	}

	// ---- the menus' objects: one name a line, a child one space deeper, "Name:Type" adds a script

	static GameObject Prefab(string name) { return (GameObject)Resources.Load("AOH_Build/Prefab/" + name, typeof(GameObject)); }

	/// <summary>
	/// Builds a tree of objects under root from one line per node; a node's depth is its count of
	/// leading spaces, and path holds the chain of ancestors, so path[depth] is the parent. For
	/// "A\n B\n C\nD": A has depth 0 and path becomes [root, A]; B has depth 1 and goes under A; C
	/// trims path back to [root, A] and also goes under A; D trims it to [root] and goes under
	/// root.
	/// </summary>
	static GameObject Dress(GameObject root, string tree, bool prefab)
	{
		List<GameObject> path = new List<GameObject> { root };
		List<(GameObject, string)> adds = new List<(GameObject, string)>();
		foreach (string line in tree.Split('\n'))
		{
			// spec[0] is the node's name, and spec[1], if present, is a comma list of extra
			// component types; a line with no colon gets none.
			string[] spec = line.Trim().Split(':');
			int depth = line.Length - line.TrimStart().Length;
			// Each line may be at most one space deeper than the line before it; a deeper jump
			// makes the count argument negative and RemoveRange throws.
			path.RemoveRange(depth + 1, path.Count - depth - 1);
			// When prefab is true each node is loaded as art under a new number; otherwise a bare
			// object with that name is made.
			GameObject go = prefab ? (GameObject)Resources.Load("TownSocialArt/" + parts++ + "/" + spec[0], typeof(GameObject)) : new GameObject(spec[0]);
			go.transform.parent = path[depth].transform;
			path.Add(go);
			adds.Add((go, spec.Length > 1 ? spec[1] : ""));
		}
		adds.Reverse();                                         // children first, as the art has them when the scripts wake
		foreach (var (go, type) in adds)
		{
			string n = go.name;
			// The name alone picks the usual UI pieces: a Btn gets a button message and a
			// collider, and a Lbl or Label gets both label kinds, so trees only list extra types
			// after a colon.
			if (n.StartsWith("Btn")) { go.AddComponent<UIButtonMessage>(); go.AddComponent<BoxCollider>(); }
			else if (n.StartsWith("Lbl") || n == "Label") { go.AddComponent<UILabel>(); go.AddComponent<UISysFontLabel>(); }
			else if (n.StartsWith("Spr") || n.StartsWith("SSpr") || n == "Background") go.AddComponent<UISprite>();
			else if (n.StartsWith("Input")) go.AddComponent<UIInput>();
			else if (n == "Grid") go.AddComponent<UIGrid>();
			else if (n == "Table") go.AddComponent<UITable>();
			// Each extra type is looked up first in the Game assembly, then in Stubs, then as a
			// UnityEngine type in Stubs; empty entries are dropped, so a node with no colon adds
			// nothing.
			foreach (string t in type.Split(',', StringSplitOptions.RemoveEmptyEntries))
				go.AddComponent(Type.GetType(t + ", Game") ?? Type.GetType(t + ", Stubs") ?? Type.GetType("UnityEngine." + t + ", Stubs"));
		}
		// Root is returned so that callers can chain AddComponent on it; root itself never gets
		// the name-based components, because only the lines are in adds.
		return root;
	}

	/// <summary>
	/// Gives the MsgId shown by the named pop-up, taken from the alert manager on its PopupPanel if
	/// it has one and from the select manager otherwise.
	/// </summary>
	static MsgId Shown(string popup)
	{
		GameObject p = GameObject.Find(popup);
		// A missing pop-up yields -1, so an Assert.Equal against an expected MsgId fails on the
		// value instead of throwing on a null.
		if (p == null) return (MsgId)(-1);
		GameObject panel = Utility.FindGameObject(p, "PopupPanel");
		return panel.GetComponent<PopupAlertManager>()?.msgId ?? panel.GetComponent<PopupSelectManager>().msgId;
	}

	// ---- mailbox

	const string MessageMenuTree = @"MenuPanel
 LblStar
 LblGold
 BtnClose
ContentPanel";

	/// <summary>
	/// Serves as the child tree for both kinds of mailbox row, so single and gift rows have the
	/// same named parts.
	/// </summary>
	const string MessageItemTree = @"LblTitle
LblMsg
SprTypeIcon
SprNewIcon
SprArrow
Tween
 SprItem
LblItemName
BtnTweenOk
BtnOk
 Background
BtnReply";

	static MessageMenu OpenMailbox()
	{
		// The table and both row prefabs are dressed before the menu object exists, so their named
		// children are already there when the menu's first step runs.
		Dress(Prefab("Message/MessageMenuTable"), "Table", true);
		foreach (string item in new[] { "Message/MessageMenuTableSingleItem", "Message/MessageMenuTableGiftItem" })
			Dress(Prefab(item), MessageItemTree, true).AddComponent<UIButtonMessage>();
		MessageMenu menu = Dress(new GameObject("MessageMenu"), MessageMenuTree, false).AddComponent<MessageMenu>();
		EngineHost.Step();
		return menu;
	}

	[Fact]
	public void MailboxTakesAPotionAndAcceptsAFriendRequestFromTheServer()
	{
		UserData ud = Me();
		string code = Other(out string name);
		// Both messages go from the other player to me; the first carries a potion and the second
		// is the friend request that the later tap accepts.
		Post("CMD018", code, "7", name, code, AppGlobals.USER_CODE, "potion", "potion", "2026-01-01", code);
		Post("CMD018", code, "1", name, code, AppGlobals.USER_CODE, "-", "-", "2026-01-01", code);
		NetworkManager.CMD019();                                // the login's inbox read
		TestGame.RunUntil(() => scene != null);                 // CMD021, CMD034, then the loading scene
		// The town is built again after the loading scene is reached, before the mailbox is opened
		// on it.
		Town();
		Assert.Equal(2, ud.messages.Count);
		// The sort is by msgType string, so "1" comes before "7" and the request ends up ahead of
		// the potion; the row names looked up below depend on this order.
		ud.messages.Sort((a, b) => a.msgType.CompareTo(b.msgType));
		// Starting from 3 makes the potion's +1 show as exactly 4.
		ud.setUserPotion(3);
		MessageMenu menu = OpenMailbox();

		GameObject row = GameObject.Find("1");                  // the potion: +1 and gone
		menu.SendMessage("ButtonOkClicked", Utility.FindGameObject(row, "BtnOk"));
		Assert.Equal(4, ud.getUserPotion());
		Assert.Equal(MsgId.MsgAddPotion, Shown("PopupAlert(Clone)"));
		TestGame.TapPopup("BtnOk");

		menu.SendMessage("ButtonOkClicked", Utility.FindGameObject(GameObject.Find("0"), "BtnOk"));   // CMD012 → ask → CMD014
		TestGame.RunUntil(() => GameObject.Find("PopupSelect(Clone)") != null);
		Assert.Equal(MsgId.MsgAskAddFriendDelMsg, Shown("PopupSelect(Clone)"));
		TestGame.TapPopup("BtnOk");
		// Accepting goes through the server, so the test waits for the friend to show up in the
		// local list.
		TestGame.RunUntil(() => ud.friendUsers.Count > 0);
		Assert.Equal(code, ud.friendUsers[0].userCode);
		// Once the request is accepted its message is gone too, which leaves the mailbox empty.
		Assert.Empty(ud.messages);
	}

	[Fact]
	public void AGiftGivesItsStarsUpToTheCapAndAnItemGoesToTheInventory()
	{
		UserData ud = Me();
		XmlData.XmlItem sword = Xmls.Instance.CreateUsableEquipItem(Xmls.ItemClass.Sword, 3, 1);
		// The gift asks for 20000 stars, but the check below expects only 10000 to arrive, so this
		// message exercises the cap; its sendDate of "2" is larger than the sword message's, which
		// makes it the newest.
		ud.messages.Add(new NetData.MsgData { msgType = "100", senderID = "GM", message = "gift", info = "gift^1^20000", isOpened = true, sendDate = "2" });
		ud.messages.Add(new NetData.MsgData { msgType = "0", senderID = "a friend", message = "for you", info = SaveManager.ReturnItemDataStringForm(sword, "^"), isOpened = true, sendDate = "1" });
		// Stars are read before the tap so that the check measures only what the gift added.
		int stars = ud.getUserStar();
		MessageMenu menu = OpenMailbox();

		menu.SendMessage("ButtonOkClicked", Utility.FindGameObject(GameObject.Find("0"), "BtnOk"));   // the newest: the gift
		Assert.Equal(stars + 10000, ud.getUserStar());          // capped at 10000
		Assert.Single(ud.messages);
		TestGame.RunUntil(() => !NetworkManager.CheckNet());    // CMD006 keeps it on the server
		// The third field of CMD002 is the one the logout test reads as "1" before any save; "3"
		// here shows the save reached the server.
		Assert.Equal("3", Post("CMD002", "0", ud.userName).Split('|')[2]);

		// With the gift gone, the sword message is now the only row, so it is found at "0" as
		// well.
		menu.SendMessage("ButtonOkClicked", Utility.FindGameObject(GameObject.Find("0"), "BtnOk"));   // CMD010 with the sword added
		TestGame.RunUntil(() => ud.messages.Count == 0);
		XmlData.XmlItem got = Assert.Single(ud.invenItemWeapon);
		// The item is rebuilt from the message text, so the test compares class, level and attack
		// rather than the object itself.
		Assert.Equal((sword.itemClass, sword.limitLevel, sword.atk), (got.itemClass, got.limitLevel, got.atk));
		Assert.Equal(MsgId.MsgClipItemMsgRecieved, Shown("PopupAlert(Clone)"));
	}

	// ---- send a message or an item

	const string MessageTree = @"BgPanel
MessagePopPanel
 BtnSend
 BtnClose
 SprItemSlot:UIButtonMessage
 LblItemName
 LblName
 InputMemo
  Label";

	/// <summary>
	/// The prefab asset is dressed first and then copied, so the copy comes with its children; the
	/// target is set on the copy before the step, so the popup's start sees it.
	/// </summary>
	static MainMessage OpenMessage(string id, string code)
	{
		Dress(Prefab("Map/MainMessage"), MessageTree, true).AddComponent<MainMessage>();
		GameObject pop = (GameObject)UnityEngine.Object.Instantiate(Prefab("Map/MainMessage"));
		pop.name = "MainMessage";
		pop.GetComponent<MainMessage>().SetTargetUserID(id);
		pop.GetComponent<MainMessage>().SetTargetUserCode(code);
		EngineHost.Step();
		return pop.GetComponent<MainMessage>();
	}

	[Fact]
	public void AMessageAndAnItemReachTheFriendsInbox()
	{
		UserData ud = Me();
		string code = Other(out string name);
		MainMessage msg = OpenMessage(name, code);
		// The memo is written straight into the input's label, which is the text the send reads.
		Utility.FindGameObject(msg.gameObject, "InputMemo").GetComponent<UIInput>().label.text = "see you in the dungeon tonight";
		msg.SendMessage("BtnSendClicked");                       // CMD018 "MSG" → closed
		// Unity's == reports a destroyed component as null, so this waits until the popup has
		// closed itself.
		TestGame.RunUntil(() => msg == null);
		Assert.Null(GameObject.Find("MainMessage"));

		// Selecting a weapon in tab 0 at index 0 makes the next send carry that item with the
		// message.
		ud.invenItemWeapon.Add(Xmls.Instance.CreateUsableEquipItem(Xmls.ItemClass.Sword, 3, 1));
		ud.selectedSingleItem = ud.invenItemWeapon[0];
		ud.selectedSingleItemTab = 0;
		ud.selectedSingleItemIndex = 0;
		msg = OpenMessage(name, code);
		msg.SendMessage("BtnSendClicked");                       // CMD023: the item leaves the inventory
		TestGame.RunUntil(() => msg == null);
		Assert.Empty(ud.invenItemWeapon);

		// The friend's inbox is read as the friend, and its first field is the message count.
		string[] inbox = Post("CMD019", code, "0").Split('|');
		Assert.Equal("2", inbox[0]);
		// The text is cut to its first 20 characters and ".." is added, so the memo arrives as
		// "see you in the dunge..".
		Assert.Equal("see you in the dungeon tonight".Substring(0, 20) + "..", inbox[4]);
		// The item travels as a '^'-separated string, which the check only tests for more than
		// three parts.
		Assert.True(inbox[11].Split('^').Length > 3);           // the item travels in the message
	}

	// ---- friends list, search and random

	const string SocialTree = @"BaseTopPanel
 BtnClose
 BtnBack
 BtnMoreList
  Background
 BtnRandomUser
 BtnSearch
BasePanel
ContentPanel
 SearchPanel
  InputID
   Label
  BtnSearch";

	const string FriendInfoTree = @"Face
BtnMessage
BtnVisit
BtnClose
BtnAddFriend
BtnDel
LblLevel
LblName
LblComent
LblScore";

	/// <summary>
	/// Dresses the list panel, the friend row with its five star sprites, and the profile prefab
	/// that a row or a search opens.
	/// </summary>
	static void FriendArt()
	{
		Dress(Prefab("Social/SocialMenuListPanel"), "ListPanel\n Grid", true);
		Dress(Prefab("Social/SocialMenuListItem"), "BtnPotion\n Background\nFavorite\n SprStar0\n SprStar1\n SprStar2\n SprStar3\n SprStar4\nSprPhoto\nLblUserID", true)
			.AddComponent<UIButtonMessage>();
		Dress(Prefab("Map/MainFriendInfo"), FriendInfoTree, true).AddComponent<MainFriendInfo>();
	}

	static SocialMenu OpenFriends()
	{
		FriendArt();
		SocialMenu social = Dress(new GameObject("SocialMenu"), SocialTree, false).AddComponent<SocialMenu>();
		// The menu's start sends a request to the server; the wait and the second step let the
		// reply come in and the list get built from it.
		EngineHost.Step();                                      // Start: CMD015
		TestGame.RunUntil(() => !NetworkManager.CheckNet());
		EngineHost.Step();
		return social;
	}

	/// <summary>
	/// Reads the name on the open profile; it throws if no profile is open, so callers wait for one
	/// first.
	/// </summary>
	static string ShownName() { return Utility.FindGameObject(GameObject.Find("MainFriendInfo"), "LblName").GetComponent<UISysFontLabel>().Text; }

	[Fact]
	public void FriendsListLoadsAndSearchAndRandomOpenOtherPlayers()
	{
		UserData ud = Me();
		string friend = Other(out string friendName);
		Other(out string strangerName);
		// The friendship is written on the server directly, so the list the menu loads already
		// contains this friend.
		Post("CMD014", AppGlobals.USER_CODE, AppGlobals.FRIEND_TABLE_ID, friend, "", ud.userName);
		SocialMenu social = OpenFriends();
		GameObject row = Utility.FindGameObject(GameObject.Find("Grid"), "0");
		Assert.Equal(friendName, row.GetComponentInChildren<UISysFontLabel>().Text);
		social.SendMessage("GetNetUserData", row);               // the row: CMD044 → the friend's profile
		TestGame.RunUntil(() => GameObject.Find("MainFriendInfo") != null);
		Assert.Equal(friendName, ShownName());
		Assert.Equal("hello", ud.friendUsers[0].userComment);
		// Unity destroys objects at the end of the frame, so a step has to pass before Find stops
		// seeing the closed profile.
		UnityEngine.Object.Destroy(GameObject.Find("MainFriendInfo"));
		EngineHost.Step();

		UILabel input = Utility.FindGameObject(social.gameObject, "InputID").GetComponent<UIInput>().label;
		input.text = friendName;                                // a friend is not searched again
		social.SendMessage("IDSearchClicked");
		Assert.Equal(MsgId.MsgFriendAddFailExist, Shown("PopupAlert(Clone)"));
		TestGame.TapPopup("BtnOk");
		input.text = strangerName;                              // CMD012 → the profile
		social.SendMessage("IDSearchClicked");
		TestGame.RunUntil(() => GameObject.Find("MainFriendInfo") != null);
		Assert.Equal(strangerName, ShownName());
		UnityEngine.Object.Destroy(GameObject.Find("MainFriendInfo"));
		EngineHost.Step();

		social.SendMessage("RquestRandomUser");                 // CMD011 → a player who is neither me nor a friend
		TestGame.RunUntil(() => GameObject.Find("MainFriendInfo") != null);
		// Earlier tests leave many players on the server, so the check only rules out me and my
		// friend rather than naming the player who is expected.
		Assert.DoesNotContain(ShownName(), new[] { ud.userName, friendName });
	}

	[Fact]
	public void APotionGoesToAFriendOnceADay()
	{
		UserData ud = Me();
		string friend = Other(out string friendName);
		Post("CMD014", AppGlobals.USER_CODE, AppGlobals.FRIEND_TABLE_ID, friend, "", ud.userName);
		SocialMenu social = OpenFriends();
		GameObject potion = Utility.FindGameObject(GameObject.Find("Grid"), "BtnPotion");

		social.SendMessage("PotionButtonClicked", potion);
		Assert.Equal(MsgId.MsgAskSendPotion, Shown("PopupSelect(Clone)"));
		TestGame.TapPopup("BtnOk");                          // CMD018 "PotionSocial"
		TestGame.RunUntil(() => GameObject.Find("PopupAlert(Clone)") != null);
		Assert.Equal(MsgId.MsgSuccessSendPotion, Shown("PopupAlert(Clone)"));
		// The send stamps today's date on the friend, and that stamp is what refuses a second send
		// on the same day.
		Assert.Equal(AppGlobals.GetTodayDate().Trim(), ud.friendUsers[0].lastPotionDate);
		Assert.Equal(1f, ud.userSocial);
		// The friend's inbox holds one message, of type 7, from me; 7 is also the type the mailbox
		// test posts for a potion.
		Assert.StartsWith("1|7|" + ud.userName + "|", Post("CMD019", friend, "0"));
		TestGame.TapPopup("BtnOk");

		social.SendMessage("PotionButtonClicked", potion);      // the same day again: not allowed
		Assert.Equal(MsgId.MsgNotUsePotion, Shown("PopupAlert(Clone)"));
	}

	// ---- friend profile: add, delete

	MainFriendInfo OpenProfile(NetData.UserData user, bool isFriend)
	{
		// The profile is set as the selected user before the copy is made, so it is already in
		// place when the profile's scripts first run.
		UserData.Instance.selectedNetUser = user;
		GameObject info = (GameObject)UnityEngine.Object.Instantiate(Prefab("Map/MainFriendInfo"));
		info.name = "MainFriendInfo";
		info.GetComponent<MainFriendInfo>().SetNetUserData(user, isFriend, "search");
		EngineHost.Step();
		return info.GetComponent<MainFriendInfo>();
	}

	[Fact]
	public void AProfileAddsThenDeletesAFriendOnTheServer()
	{
		UserData ud = Me();
		FriendArt();
		string code = Other(out string name);
		NetData.UserData user = new NetData.UserData { userCode = code, userID = name, hubUID = "" };
		MainFriendInfo info = OpenProfile(user, false);
		info.SendMessage("BtnAddFriend");
		TestGame.TapPopup("BtnOk");                   // CMD014 "100"
		TestGame.RunUntil(() => ud.friendUsers.Count > 0);
		Assert.Equal(code, ud.friendUsers[0].userCode);
		// A newly added friend starts with a cure count of 2.
		Assert.Equal(2, ud.friendUsers[0].cureCount);
		// The other player's own list begins with one friend, me, which shows the friendship was
		// written for both sides.
		Assert.StartsWith("1|" + AppGlobals.USER_CODE + "|", Post("CMD015", code, code, "0"));

		EngineHost.Step();
		// The same user opened again is refused, because the local list already holds their code.
		info = OpenProfile(user, false);                        // already a friend: no second add
		info.SendMessage("BtnAddFriend");
		Assert.Equal(MsgId.MsgFriendAddFailExist, Shown("PopupAlert(Clone)"));
		TestGame.TapPopup("BtnOk");

		// Index 0 and isFriend true turn the open profile into a friend's profile, which is what
		// the delete works from.
		ud.selectedNetUserIdx = 0;
		info.SetNetUserData(user, true, "");
		info.SendMessage("BtnDelFriend");
		TestGame.TapPopup("BtnOk");                   // CMD016
		TestGame.RunUntil(() => ud.friendUsers.Count == 0);
		Assert.Empty(ud.friendUsers);
		// A bare "0" reply means the other player has no friends left.
		Assert.Equal("0", Post("CMD015", code, code, "0"));
	}

	// ---- visiting a friend's town and going home

	[Fact]
	public void VisitSavesMyTownLoadsTheFriendsAndHomeBringsMineBack()
	{
		UserData ud = Me();
		FriendArt();
		string code = Other(out string name), carer = Other(out string carerName);
		// A building with key 77 marks the town; it is saved as the friend's town and then dropped
		// from mine, so it exists only in the friend's save.
		BuildingManager.Instance.bdsData.Add(new SaveData.BdData { refBdType = "bd", bdKey = 77 });
		Post("CMD008", code, "0", "5", "0", "0", "100", "0", "0", "0", ".", SaveManager.GetSaveNetUserData(), SaveManager.GetSaveNetTownData());
		// After the reset my own town no longer has key 77, so its return after the visit can only
		// come from the friend's save.
		BuildingManager.Instance.Reset();
		Post("CMD018", carer, "3", carerName, carer, code, "-", "1^0", "x", carer);   // someone cared for the friend today
		Post("CMD014", AppGlobals.USER_CODE, AppGlobals.FRIEND_TABLE_ID, code, "", ud.userName);
		NetData.UserData user = new NetData.UserData { userCode = code, userID = name, hubUID = "" };
		// The friend is added locally at index 0 as well, matching the selected index the
		// profile's visit uses.
		ud.friendUsers.Add(user);
		ud.selectedNetUserIdx = 0;

		OpenProfile(user, true).SendMessage("BtnVisitClicked");
		TestGame.TapPopup("BtnOk");                   // CMD004 (mine saved) → CMD020
		TestGame.RunUntil(() => scene != null);
		Assert.Equal("AOH_MapSwap", scene);
		Assert.True(ud.isVisit);
		Assert.Equal(code, ud.selectedVisitUser.userCode);
		Assert.Equal(1, ud.friendUsers[0].favorite);
		Assert.Contains(ud.visitMessages, m => m.msgType == "3" && m.senderID == carerName);
		// Key 77 being present shows that the friend's town was loaded in place of mine.
		Assert.Contains(BuildingManager.Instance.bdsData, bd => bd.bdKey == 77);

		// The scene is cleared so that the next wait sees the second load rather than the first.
		scene = null;
		Town();
		// The home button is driven with a null argument, the same way a button message without a
		// sender would call it.
		GameObject.Find("Map Main UI").SendMessage("FriendSubMenuHomeClicked", (GameObject)null);
		TestGame.TapPopup("BtnOk");                   // CMD007: my own town again
		TestGame.RunUntil(() => scene != null);
		Assert.False(ud.isVisit);
		// Key 77 being gone again shows that my saved town was brought back.
		Assert.DoesNotContain(BuildingManager.Instance.bdsData, bd => bd.bdKey == 77);
	}

	// In the friend's town: a farm at work, the map's camera and the counters and cost-up art the care shows.
	static BuildingData FriendsFarm(MapManager map, MapUIManager ui)
	{
		GameObject cam = new GameObject("Map Camera");
		// The camera gets the game's original orthographic size, and the zoom manager sits on the
		// same object.
		cam.AddComponent<Camera>().orthographicSize = Globals.CAMERA_ORIGIN_SIZE;
		map.mapCamera = cam.GetComponent<Camera>();
		Set(map, "mapZoomMgr", cam.AddComponent<MapZoomManager>());
		Set(ui, "sprSocialCareNum", new GameObject("SprSocialCareNum", typeof(UISprite)));
		Set(ui, "panelCostUp", new GameObject("CostUpPanel"));
		foreach (string cost in new[] { "Heart", "Gold", "Exp" })
			Dress(Prefab("Map/Build/CostUp" + cost), "LblValue", true).AddComponent<Costup>();
		// The shared building-face prefab gets the renderer and thumbnail the building's bubble
		// uses.
		Prefab("Map/BdFace").AddComponent<MeshRenderer>();
		Prefab("Map/BdFace").AddComponent<MyThumbnail>();
		GameObject bd = Dress(new GameObject("bd"), "Bd:tk2dAnimatedSprite\nConstruct:tk2dAnimatedSprite\nBubble\n SprResult\n SprRotten\nAniSelect:tk2dAnimatedSprite\nAniReady:tk2dAnimatedSprite\nAniWorking\n Bar:tk2dSlicedSprite\n Working", false);
		BuildingData farm = bd.AddComponent<BuildingData>();
		// The farm takes its building row from the xml table, found by the name "farm".
		farm.refBd = Xmls.Instance.buildings[Xmls.Instance.GetBdArrayIndex("farm")];
		// The farm is marked as working, and that state picks care as the social action on it.
		farm.working = true;
		farm.bdKey = 12;
		EngineHost.Step();
		return farm;
	}

	[Fact]
	public void CaringForAFriendsFarmPaysMeAndTellsTheFriendOnce()
	{
		UserData ud = Me();
		string code = Other(out string name);
		// The counts are set explicitly so each action's decrement can be checked, for example a
		// cure count of 2 dropping to 1.
		NetData.UserData friend = new NetData.UserData { userCode = code, userID = name, cureCount = 2, supportCount = 2, stealCount = 1 };
		ud.friendUsers.Add(friend);
		ud.isVisit = true;
		ud.selectedVisitUser = friend;
		ud.selectedVisitUserIdx = 0;
		// With social at 20 the care pays 20 gold and then raises social to 21.
		ud.userSocial = 20;
		MapManager map = GameObject.Find("Map Manager").GetComponent<MapManager>();
		BuildingData farm = FriendsFarm(map, GameObject.Find("Map Main UI").GetComponent<MapUIManager>());
		int gold = ud.getUserGold();

		map.BdBubbleClicked(Utility.FindGameObject(farm.gameObject, "Bubble"));   // CMD018 "SOCIAL", care
		TestGame.RunUntil(() => ud.friendUsers[0].cureCount == 1);
		Assert.Equal(1, ud.friendUsers[0].cureCount);
		Assert.Equal(gold + 20, ud.getUserGold());              // my hearts in gold
		Assert.Equal(21f, ud.userSocial);
		// socialType 3 on the farm is what marks it as already cared for, and that mark turns the
		// second click away.
		Assert.Equal(3, farm.socialType);
		string[] inbox = Post("CMD019", code, "0").Split('|');
		// The friend's inbox holds one message, of type 3, sent by me.
		Assert.Equal(new[] { "1", "3", ud.userName }, new[] { inbox[0], inbox[1], inbox[2] });

		map.BdBubbleClicked(Utility.FindGameObject(farm.gameObject, "Bubble"));   // the same farm again: refused
		Assert.Equal(MsgId.MsgSocialCmdRuned, Shown("PopupAlert(Clone)"));
		Assert.Equal(1, ud.friendUsers[0].cureCount);
	}

	// ---- star shop: stars for gold

	const string StarShopTree = @"ContentPanel
MenuPanel
 LblStar
 LblGold
 BtnClose
 BtnBack
TabPanel
 SprCashArrow
 SprItemArrow
 SprGoldArrow
 CheckBoxCash:UIButtonMessage,UICheckbox
 CheckBoxItem:UIButtonMessage,UICheckbox
 CheckboxGold:UIButtonMessage,UICheckbox";

	const string StarShopCardTree = @"FrontRoot
 SprFrontBase
 SprItem
 SprClass
 SprSetType
 LblName
 LblText
 LblItemNum
 LblCoin
 SprCoinIcon
 LblTapSale
 SprTapLeft
 SprTapSaleBase
 BtnInfo
BackRoot
 LblExplain";

	[Fact]
	public void TheGoldTabTradesTheTablesStarPriceForItsGold()
	{
		UserData ud = Me();
		// The purchase module object is stood up and given a step before the shop exists, so the
		// shop can find it.
		new GameObject("InAppPurchaseModule").AddComponent<InAppSampleScript>();
		EngineHost.Step();
		Dress(Prefab("Starshop/StarShopScroll"), "UIGrid:UIGrid", true);
		Dress(Prefab("Starshop/StarShopScrollItem"), StarShopCardTree, true).AddComponent<UIButtonMessage>();
		StarShopMenu shop = Dress(new GameObject("StarShopMenu"), StarShopTree, false).AddComponent<StarShopMenu>();
		EngineHost.Step();
		shop.TabGoldClicked();                                  // the gold tab: the table's gold cards
		// The gold tab holds the table's four gold cards.
		Assert.Equal(4, shop.itemList.Count);
		Assert.All(shop.itemList, i => Assert.Equal("gold", i.category));
		// Three stars is below the card's five-star price, so the first buy is refused; adding 7
		// more makes 10, the buy takes 5, and the log records 10, -5 and 5.
		ud.UserStarChange(3);
		GameObject card = Utility.FindGameObject(GameObject.Find("UIGrid"), "0");

		shop.SendMessage("ScrollCardClicked", card);             // 5 stars: not enough
		Assert.Equal(MsgId.MsgNoStarEmpty, Shown("PopupAlert(Clone)"));
		TestGame.TapPopup("BtnOk");
		ud.UserStarChange(7);
		int gold = ud.getUserGold();
		shop.SendMessage("ScrollCardClicked", card);
		Assert.Equal(MsgId.MsgStarShopBuyStar, Shown("PopupSelect(Clone)"));
		TestGame.TapPopup("BtnOk");                   // CMD028 → SetStarShopBuyGold → CMD102
		TestGame.RunUntil(() => ud.getUserStar() == 5 && !NetworkManager.CheckNet());
		Assert.Equal(5, ud.getUserStar());
		// The gold gained equals the quantity on the first card.
		Assert.Equal(gold + shop.itemList[0].itemQuantity, ud.getUserGold());
		Assert.True(shop.itemList[0].itemQuantity > 0);
		Assert.Equal(NetworkManager.ACT_ID_STARSHOP_COST + "|10|-5|5", TestGame.LastCostLog());   // the stars it cost
	}

	// ---- options: push (CMD027), logout (CMD001), sound, language, reset

	const string OptionTree = @"BattleOptionPanel
 BtnClose
 BtnGiveup
 BtnOption
MainOptionPanel
 BasePanel
  BtnClose
  CboxOption:UIButtonMessage
  CboxInfo:UIButtonMessage
  SlicedOptionBtnBg:UISprite
  SlicedInfoBtnBg:UISprite
 OptionPanel
  BtnMusic:UIImageButton
   Background
  BtnSound:UIImageButton
   Background
  BtnPush
  CboxPush:UICheckbox,UIButtonMessage
  BtnLanguage:UIImageButton
  BtnLangLeft
  BtnLangRight
  BtnReset
  BtnLogOut
 InfoPanel
  BtnTerms
  LblInfoText";

	// As the town's setup button opens it (MapUIManager.OpenSetup).
	static OptionMenuManager OpenOptions()
	{
		// The prefab asset is dressed and given its manager, and then copied, so the copy already
		// has every named button.
		Dress(Prefab("Option/MainOption"), OptionTree, true).AddComponent<OptionMenuManager>();
		GameObject go = (GameObject)UnityEngine.Object.Instantiate(Prefab("Option/MainOption"));
		go.name = "OptionMenu";
		OptionMenuManager option = go.GetComponent<OptionMenuManager>();
		option.SetOptionMenu(OptionMenuManager.OpenPoint.Build);
		option.targetObject = GameObject.Find("Map Main UI");
		// The map's UI gets the debug window before the options' first step.
		Set(option.targetObject.GetComponent<MapUIManager>(), "debugWindow", DebugWindow.Instance);
		EngineHost.Step();
		return option;
	}

	[Fact]
	public void PushGoesToTheServerAndLogoutSavesTheTown()
	{
		UserData ud = Me();
		OptionMenuManager option = OpenOptions();
		UICheckbox push = Utility.FindGameObject(option.gameObject, "CboxPush").GetComponent<UICheckbox>();
		// Push starts on in both the checkbox and the player's data, so the click has to turn both
		// off.
		push.isChecked = true;
		ud.isPushMsg = true;

		option.SendMessage("PushButtonClicked");                 // off → CMD027 "1"
		TestGame.RunUntil(() => !ud.isPushMsg);
		Assert.False(ud.isPushMsg);
		Assert.False(push.isChecked);

		string name = ud.userName;
		Assert.Equal("1", Post("CMD002", "0", name).Split('|')[2]);   // no save on the server yet
		option.SendMessage("LogOutButtonClicked");
		Assert.Equal(MsgId.MsgLogOut, Shown("PopupSelect(Clone)"));
		TestGame.TapPopup("BtnOk");                   // CMD001 with the user, town and heroes → hub logout → title
		TestGame.RunUntil(() => scene != null);
		Assert.Equal("AOH_Title", scene);
		// Logging out also signs out of the hub account before the title is reached.
		Assert.False(HubManager.Instance.loggedin);
		Assert.Equal("3", Post("CMD002", "0", name).Split('|')[2]);
	}

	[Fact]
	public void SoundLanguageAndResetWorkFromTheOptions()
	{
		UserData ud = Me();
		// The saved language is read first and put back in finally, so a failing check does not
		// leave Japanese set for later tests.
		int saved = PlayerPrefs.GetInt("savedlanguage", 0);
		Utility.SetLanguage(2);                                 // English
		try
		{
			OptionMenuManager option = OpenOptions();
			ud.isSound = true;
			option.SendMessage("SoundButtonClicked");
			Assert.False(ud.isSound);
			option.SendMessage("LanguageRightClicked");          // English → Japanese: the tables load again
			Assert.Equal("jpn", Utility.GetLanguage());
			// A message key is present after the switch, which shows the tables were loaded again
			// in the new language.
			Assert.True(Xmls.Instance.msgs.ContainsKey("MsgResetMyGame"));

			Dress(Prefab("Map/ResetPop"), "InfoPanel\n BtnOk\n BtnCancel\n LblManual\n InputMemo\n  Label", true).AddComponent<ResetPopManager>();
			option.SendMessage("ResetButtonClicked");
			// The first confirmation is accepted before the reset pop appears, which is where the
			// code is typed.
			TestGame.TapPopup("BtnOk");
			GameObject reset = GameObject.Find("ResetPop(Clone)");
			UILabel code = Utility.FindGameObject(reset, "Label").GetComponent<UILabel>();
			code.text = "reset";                                // a wrong code: refused
			reset.SendMessage("ResetOkClicked");
			Assert.Equal(MsgId.MsgWrongResetCode, Shown("PopupAlert(Clone)"));
			TestGame.TapPopup("BtnOk");
			code.text = "fantasticheroes";
			reset.SendMessage("ResetOkClicked");                // back to the title, which resets the account
			TestGame.RunUntil(() => scene != null);
			Assert.Equal("AOH_Title", scene);
			// The reset flag is set on leaving, and the title reads it to reset the account.
			Assert.True(ud.isGameReset);
		}
		finally { Utility.SetLanguage(saved); }
	}

	// ---- timed pop-ups: the daily login reward, the server's notices (CMD047)

	[Fact]
	public void TheDailyPopGivesThatDaysRewardAndNoticesComeFromTheServer()
	{
		UserData ud = Me();
		Dress(Prefab("DailyPop/DailyPop"), "Anchor\n BasePanel\n  btnClose:UIButtonMessage\n  LblText", true).AddComponent<DailyPopManager>();
		Dress(Prefab("DailyPop/DailyPopBox"), "SprFont\nSprIcon\nLblValNum\nSprBase", true);
		MapUIManager ui = GameObject.Find("Map Main UI").GetComponent<MapUIManager>();
		int gold = ud.getUserGold(), stars = ud.getUserStar();

		// The expected boxes fit a seven-day cycle: day 14 lands on the 7th box, which is
		// daily[6], and day 9 on the 2nd, which is daily[1].
		ui.SendMessage("CreateDailyPop", 14);                   // the 14th login day: the 7th box, stars
		GameObject pop = GameObject.Find("DailyPop");
		// Each box has one label, and the pop's own text adds one more, so seven boxes give eight
		// labels.
		Assert.Equal(7, pop.GetComponentsInChildren<UILabel>().Length - 1);
		Assert.Equal(stars + Xmls.Instance.daily[6].priceVal, ud.getUserStar());
		// Gold is unchanged because the 7th box pays in stars.
		Assert.Equal(gold, ud.getUserGold());
		ui.SendMessage("CreateDailyPop", 9);                    // day 9: the 2nd box, gold; the old pop closes
		Assert.Equal(gold + Xmls.Instance.daily[1].priceVal, ud.getUserGold());
		EngineHost.Step();
		// Only one DailyPop is left after a step, because opening a new one closes the previous
		// pop.
		Assert.Single(Array.FindAll(new List<GameObject>(EngineHost.AllObjects).ToArray(), g => g.name == "DailyPop"));

		string notice = "maintenance " + Guid.NewGuid().ToString("N").Substring(0, 6);
		Post("CMD026", AppGlobals.USER_CODE, notice);            // a push the server keeps as a notice
		// The private timer is set to zero through reflection, so the next call treats it as
		// having run out.
		typeof(MapUIManager).GetField("simpleNoticeListTime", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(ui, 0f);
		ui.SendMessage("GetSimpleNotice");                       // its timer ran out: CMD047
		TestGame.RunUntil(() => !NetworkManager.CheckNet());
		Assert.Contains(ud.simpleNotices, n => n.msg == notice);
	}

	// ---- a guest joins the hub from the town: CMD041, hub bind, CMD024, reload

	[Fact]
	public void AGuestJoiningTheHubInTownBecomesAMemberOnTheServer()
	{
		string dir = Path.Combine(Path.GetTempPath(), "town-hub-" + Guid.NewGuid().ToString("N"));
		// Player data is redirected to a new temporary folder, which keeps the saved guest uid out
		// of the usual store; finally clears the variable and deletes the folder.
		Environment.SetEnvironmentVariable("PLAYER_DATA_DIR", dir);
		try
		{
			UserData ud = Me();
			HubAnswer guest = new GameObject("HubAnswer").AddComponent<HubAnswer>();
			// The reply is sent to the HubAnswer object by the method name Answer, and the test
			// waits for the text to arrive.
			DRATADEXHub2Plugin.DRATADEXHub.plugin.AsyncRequest("guest/create", null, guest.gameObject, "Answer");
			TestGame.RunUntil(() => guest.json != null);
			ud.userName = new JSONObject(guest.json).GetField("guest_uid").str;   // the title names a guest's account so
			HubManager.Instance.SaveGuestuid(ud.userName);
			// A server account is made under the guest name, so the later lookup by that name
			// finds it.
			AppGlobals.USER_CODE = AppGlobals.FRIEND_TABLE_ID = NewUser(ud.userName);
			MapUIManager ui = GameObject.Find("Map Main UI").GetComponent<MapUIManager>();

			Set(ui, "debugWindow", DebugWindow.Instance);
			ui.HubBtnClicked();
			Assert.Equal(MsgId.MsgHubJoinNotice, Shown("PopupAlert(Clone)"));
			TestGame.TapPopup("BtnOk");                          // uid → CMD041 → bind → auth → user/me → CMD041 → CMD024
			TestGame.RunUntil(() => scene != null);
			Assert.Equal("AOH_MapSwap", scene);
			Assert.False(HubManager.Instance.IsGuest());
			// The fourth field of the server's lookup by name is checked against the hub uid,
			// which shows the binding reached the server.
			Assert.Equal(HubManager.Instance.GetHubuid(), Post("CMD012", "0", ud.userName).Split('|')[3]);
		}
		finally
		{
			Environment.SetEnvironmentVariable("PLAYER_DATA_DIR", null);
			Directory.Delete(dir, true);
		}
	}

	/// <summary>
	/// Holds the raw hub reply text; json stays null until Answer is called, which is what the
	/// guest wait polls.
	/// </summary>
	class HubAnswer : MonoBehaviour
	{
		public string json;
		void Answer(string text) { json = text; }
	}

	// ---- town tutorial: the last one completes the tutorial and saves (CMD004)

	const string TutorialTree = @"CommonPanel:BoxCollider
 SprCursor:TweenPosition
Type1Panel:BoxCollider
 SprCharacter
 SSprTextBack
 SprTextBackTail
 BtnOk
 LblText
Type2Panel:BoxCollider
 SSprTextBack
 BtnOk
 LblText";

	[Fact]
	public void TheLastTutorialCompletesTheTutorialAndSavesIt()
	{
		UserData ud = Me();
		ud.tutorialCompleted = false;
		// Completed is off and the index is at the last tutorial, so only the final tutorial is
		// left to run.
		ud.tutorialIndex = TutorialManager.TUTORIAL_MAX;
		Dress(Prefab("Mission/Tutorial"), TutorialTree, true).AddComponent<TutorialManager>();
		MapManager map = GameObject.Find("Map Manager").GetComponent<MapManager>();

		map.TutorialStart(TutorialManager.TUTORIAL_MAX);
		TutorialManager tuto = map.tutoMgr;
		Assert.Equal("The tutorial is done.", Utility.FindGameObject(tuto.panelType2, "LblText").GetComponent<UISysFontLabel>().Text);
		// Page 0's OK is on the type-2 panel and later pages' on the type-1 panel; each is pressed
		// by sending the button's own function name to its own target, the same way a tap does.
		for (int page = 0; page < tuto.totalPage; page++)
		{
			GameObject ok = Utility.FindGameObject(page == 0 ? tuto.panelType2 : tuto.panelType1, "BtnOk");
			ok.GetComponent<UIButtonMessage>().target.SendMessage(ok.GetComponent<UIButtonMessage>().functionName);
		}
		Assert.True(ud.tutorialCompleted);
		// A null manager shows the finished tutorial removed itself from the map.
		Assert.Null(map.tutoMgr);
		TestGame.RunUntil(() => !NetworkManager.CheckNet());    // CMD004 keeps it on the server
		Assert.Equal("3", Post("CMD002", "0", ud.userName).Split('|')[2]);
	}

	// ---- network-error retry, back key, quit

	// Points the game at a loopback port where nobody answers.
	static void NoServer()
	{
		// Port 0 makes the system pick a free port, and stopping the listener leaves nothing on
		// it, so calls to that address are refused.
		System.Net.Sockets.TcpListener probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
		probe.Start();
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:" + ((System.Net.IPEndPoint)probe.LocalEndpoint).Port);
		probe.Stop();
	}

	[Fact]
	public void AReloadThatLosesTheServerOffersARetryThatLogsInAgain()
	{
		UserData ud = Me();
		string server = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
		NoServer();
		AppGlobals.isGameReload = true;
		try
		{
			GameObject loader = Dress(new GameObject("MapSwapLoader"), "LblTip\nLblChapterTitle\nCutPanel\n SprCut", false);
			// Each single-line tree adds one loading point directly under the loader, named
			// SprLoadingPoint1 to SprLoadingPoint12.
			for (int i = 1; i <= 12; i++) Dress(loader, "SprLoadingPoint" + i, false);
			loader.AddComponent<MapSwapLoader>();               // Start: CMD002 fails
			TestGame.RunUntil(() => TestGame.PopupText() != null, 3000);
			Assert.Equal(MsgId.MsgRetrySwapLoad, Shown("PopupSelect(Clone)"));   // retry or quit
			// The real server address is restored before retry is tapped, so the retry can get
			// through.
			Environment.SetEnvironmentVariable("GAME_SERVER_URL", server);
			TestGame.TapPopup("BtnOk");                          // retry: the login chain goes through to the loading scene
			TestGame.RunUntil(() => scene != null);
			Assert.Equal("AOH_MapSwap", scene);
		}
		finally
		{
			// The address and the reload flag are restored even when a check fails, so later tests
			// reach the server.
			Environment.SetEnvironmentVariable("GAME_SERVER_URL", server);
			AppGlobals.isGameReload = false;
		}
	}

	/// <summary>
	/// Holds Escape for exactly one step and then releases it, so each call counts as one press.
	/// </summary>
	static void Back()
	{
		Input.SetKey(KeyCode.Escape, true);
		EngineHost.Step();
		Input.SetKey(KeyCode.Escape, false);
	}

	[Fact]
	public void TheBackKeyClosesTheSearchThenTheAlertThenTheFriendsMenu()
	{
		UserData ud = Me();
		SocialMenu social = OpenFriends();
		GameObject search = Utility.FindGameObject(social.gameObject, "SearchPanel");
		social.SendMessage("Tab1SearchClicked");
		Assert.True(search.activeSelf);
		Back();
		Assert.False(search.activeSelf);

		// Searching for my own name brings up an alert rather than a profile.
		Utility.FindGameObject(social.gameObject, "InputID").GetComponent<UIInput>().label.text = ud.userName;
		social.SendMessage("IDSearchClicked");                  // myself: an alert
		Assert.Equal(MsgId.MsgCanNotMeSearch, Shown("PopupAlert(Clone)"));
		Back();
		// The extra step lets the destroyed alert disappear before it is looked for.
		EngineHost.Step();
		Assert.Null(GameObject.Find("PopupAlert(Clone)"));
		Assert.NotNull(GameObject.Find("SocialMenu"));
		Back();
		EngineHost.Step();
		Assert.Null(GameObject.Find("SocialMenu"));
		// Closing the menu gives map touch back.
		Assert.True(MapManager.isMapTouchActive);
	}

	[Fact]
	public void QuittingTheTownSavesItFirstAndStaysWhenTheSaveFails()
	{
		UserData ud = Me();
		GameObject ui = GameObject.Find("Map Main UI");
		string server = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
		// Console output is captured, because the quit only shows up as a logged Application.Quit
		// line.
		StringWriter log = new StringWriter();
		TextWriter stdout = Console.Out;
		Console.SetOut(log);
		try
		{
			NoServer();
			Strings.ShowPopupSelectMsg(ui, MsgId.MsgEndGame);   // as the town's back key asks
			TestGame.TapPopup("BtnOk");                          // CMD001 fails: the game stays
			TestGame.RunUntil(() => GameObject.Find("PopupAlert(Clone)") != null, 3000);
			Assert.Equal(MsgId.MsgQuitSaveFail, Shown("PopupAlert(Clone)"));
			TestGame.TapPopup("BtnOk");
			Environment.SetEnvironmentVariable("GAME_SERVER_URL", server);
			Strings.ShowPopupSelectMsg(ui, MsgId.MsgEndGame);
			// After the failed save nothing has quit, so the log does not yet contain the quit
			// line.
			Assert.DoesNotContain("Application.Quit", log.ToString());
			TestGame.TapPopup("BtnOk");                          // CMD001 saves, then the game quits
			TestGame.RunUntil(() => log.ToString().Contains("Application.Quit"));
			Assert.Contains("Application.Quit", log.ToString());
			// The successful quit saved first, so the server now holds the save.
			Assert.Equal("3", Post("CMD002", "0", ud.userName).Split('|')[2]);
		}
		finally
		{
			Console.SetOut(stdout);
			Environment.SetEnvironmentVariable("GAME_SERVER_URL", server);
		}
	}

	// ---- support and steal in a friend's full town; the pop-up timer; the back key

	[Fact]
	public void SupportAndStealInAFriendsTownPayMeAndTellTheFriend()
	{
		string code = null;
		// The setup runs inside the town load, so the friend, the visit and the saved buildings
		// are in place before the town is built.
		MapManager map = TestGame.LoadTown(true, () => {
			code = Other(out string name);
			NetData.UserData friend = new NetData.UserData { userCode = code, userID = name, cureCount = 2, supportCount = 2, stealCount = 1 };
			UserData.Instance.friendUsers.Add(friend);
			UserData.Instance.isVisit = true;
			UserData.Instance.selectedVisitUser = friend;
			UserData.Instance.selectedVisitUserIdx = 0;
			AppGlobals.startDailyTick = UserData.Instance.NowTime().Ticks;   // my own town seen today
			SaveData.BdData mill = TestGame.Saved("windmill", 9, 3), gym = TestGame.Saved("herotraining", 3, 9);
			// The windmill holds a finished result, and that is what gives it a bubble to steal
			// from.
			mill.rewarding = mill.mResultAnimation = true;
			gym.working = true;
			gym.workingStartTime = UserData.Instance.NowTime();
			gym.workingTimeMax = 600f;
			// The buildings are saved in the order commander, mill, gym, which the bds[1] and
			// bds[2] lookups below depend on.
			TestGame.Save(TestGame.Saved("commander", 8, 8), mill, gym);
		});
		foreach (string cost in new[] { "Heart", "Gold", "Exp" })
			Dress(Prefab("Map/Build/CostUp" + cost), "LblValue", true).AddComponent<Costup>();
		UserData ud = UserData.Instance;
		ud.userSocial = 20;
		BuildingData windmill = BuildingManager.Instance.bds[1].GetComponent<BuildingData>(), training = BuildingManager.Instance.bds[2].GetComponent<BuildingData>();
		int gold = ud.getUserGold();

		map.BdBubbleClicked(Utility.FindGameObject(windmill.gameObject, "Bubble"));   // steal: CMD018 "SOCIAL" type 4
		TestGame.RunUntil(() => ud.friendUsers[0].stealCount == 0);
		// A steal pays half the mill's reward gold and takes social from 20 down to 19.
		Assert.Equal(gold + windmill.refBd.rewardGold / 2, ud.getUserGold());
		Assert.Equal(19f, ud.userSocial);
		Assert.Equal(4, windmill.socialType);
		map.BdBubbleClicked(Utility.FindGameObject(windmill.gameObject, "Bubble"));   // the same building again: refused
		Assert.Equal(MsgId.MsgSocialCmdRuned, Shown("PopupAlert(Clone)"));
		TestGame.TapPopup("BtnOk");

		gold = ud.getUserGold();
		map.BdBubbleClicked(Utility.FindGameObject(training.gameObject, "Bubble"));   // support: type 2, paid as care
		TestGame.RunUntil(() => ud.friendUsers[0].supportCount == 1);
		// Support pays the current social as gold, the same as care does, so 19 gold, and then
		// brings social back up to 20.
		Assert.Equal(gold + 19, ud.getUserGold());
		Assert.Equal(20f, ud.userSocial);
		Assert.Equal(2, training.socialType);
		string inbox = Post("CMD019", code, "0");
		Assert.StartsWith("2|", inbox);
		// The friend's inbox holds two messages from me, one of type 4 and one of type 2.
		Assert.Contains("|4|" + ud.userName + "|", inbox);
		Assert.Contains("|2|" + ud.userName + "|", inbox);
	}

	[Fact]
	public void ThePopUpTimerTakesTheServersRecallThenGivesTheReturningBonus()
	{
		TestGame.LoadTown(true, () => {
			AppGlobals.startDailyTick = UserData.Instance.NowTime().AddDays(-8).Ticks;   // last played 8 days ago
			// A recall of -30 is queued before the town loads, so the pop-up timer's first tick
			// applies it.
			UserData.Instance.serverRecalls.Add(new NetData.ServerGift { item_type = "2", amount = "-30" });
		});
		UserData ud = UserData.Instance;
		// Gold is first raised by 100, so the recall leaves 70.
		ud.UserGoldChange(100);
		TestGame.RunUntil(() => ud.serverRecalls.Count == 0, 120);   // the first tick: the recall
		Assert.Equal(70, ud.getUserGold());
		Assert.Null(GameObject.Find("PopupAlert(Clone)"));
		TestGame.RunUntil(() => GameObject.Find("PopupAlert(Clone)") != null, 60);   // the next: the returning bonus
		Assert.Equal(MsgId.MsgBackBonus, Shown("PopupAlert(Clone)"));
		Assert.Equal(70 + AppGlobals.BACKUSER_GOLDBONUS, ud.getUserGold());
		// The bonus moves the day mark to today, so it is not paid a second time.
		Assert.Equal(UserData.Instance.NowTime().DayOfYear, new DateTime(AppGlobals.startDailyTick).DayOfYear);
		TestGame.RunUntil(() => !NetworkManager.CheckNet());    // CMD006 kept the recall on the server
		// The server's saved user data is loaded over the local state, and the gold of 70 shows
		// that the save holds the recall but not the bonus that came after it.
		SaveManager.LoadNetUserData(Post("CMD005", AppGlobals.USER_CODE, AppGlobals.USER_CODE).Split('|')[10], false);
		Assert.Equal(70, ud.getUserGold());
	}

	[Fact]
	public void TheBackKeyInTownAsksToEndTheGameAndASecondOneCancels()
	{
		TestGame.LoadTown(false);
		Back();
		Assert.Equal(MsgId.MsgEndGame, Shown("PopupSelect(Clone)"));
		// Map touch is off while the end-game question is open.
		Assert.False(MapManager.isMapTouchActive);
		Back();
		EngineHost.Step();
		Assert.Null(GameObject.Find("PopupSelect(Clone)"));
		// Cancelling with a second press closes the question and gives map touch back.
		Assert.True(MapManager.isMapTouchActive);
	}
}
