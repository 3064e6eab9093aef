// Rules of the town's social jobs that the job tests don't reach, through the town scene
// (TestGame.LoadTown) and the friends menu's own handlers.
using System;
using UnityEngine;
using Xunit;
using static TestGame;

public class RulesSocialTests : IDisposable
{
	public void Dispose()
	{
		UserData.Instance.friendUsers.Clear();
		UserData.Instance.searchUsers.Clear();
	}

	// The friends menu and the profile pop-up with the parts their scripts look up, as the art holds them.
	static SocialMenu Friends()
	{
		GameObject info = (GameObject)Utility.GetTownPrefab("Map/MainFriendInfo");
		Widgets(info, "Face\nBtnMessage\nBtnVisit\nBtnClose\nBtnAddFriend\nBtnDel\nLblLevel\nLblName\nLblComent\nLblScore");
		info.AddComponent<MainFriendInfo>();
		GameObject menu = new GameObject("SocialMenu");
		Widgets(menu, "BaseTopPanel\n BtnClose\n BtnBack\n BtnMoreList\n BtnRandomUser\n BtnSearch\nBasePanel\nContentPanel\n SearchPanel\n  InputID\n   LblInput\n  BtnSearch");
		Art(menu, "ContentPanel/SearchPanel/InputID", typeof(UIInput));
		return menu.AddComponent<SocialMenu>();
	}

	[Fact]
	public void AProfileOpenedFromTheSearchListUpdatesThatListNotTheFriendsList()
	{
		LoadTown(true);
		UserData ud = UserData.Instance;
		SocialMenu social = Friends();
		NetData.UserData friend = new NetData.UserData { userCode = "999999", userID = "old friend", userComment = "hi", cureCount = 2 };
		ud.friendUsers.Add(friend);
		ud.searchUsers.Add(new NetData.UserData { userCode = AppGlobals.USER_CODE, userID = ud.userName });
		social.isSearchView = true;
		social.SendMessage("Tab1SearchClicked");                  // the search panel is shown

		GameObject row = new GameObject("0");
		social.SendMessage("GetNetUserData", row);                 // CMD044 for the searched player
		RunUntil(() => GameObject.Find("MainFriendInfo") != null);
		Assert.Equal(ud.userName, Utility.FindGameObject(GameObject.Find("MainFriendInfo"), "LblName").GetComponent<UISysFontLabel>().Text);
		Assert.Equal(".", ud.searchUsers[0].userComment);         // the server's fresh profile
		Assert.Equal(friend.userID, ud.friendUsers[0].userID);    // the friend is left as he was
		Assert.Equal("hi", ud.friendUsers[0].userComment);
	}

	[Fact]
	public void ASearchForNobodyAndALookupTheServerDoesNotKnowShowAlerts()
	{
		LoadTown(true);
		SocialMenu social = Friends();
		Utility.FindGameObject(social.gameObject, "InputID").GetComponent<UIInput>().label.text = "nobody" + Guid.NewGuid().ToString("N");
		social.SendMessage("IDSearchClicked");                     // CMD012 finds none
		RunUntil(() => PopupText() != null);
		Assert.Equal(MsgId.MsgNothingSearchFriend, GameObject.Find("PopupAlert(Clone)").GetComponentInChildren<PopupAlertManager>().msgId);
		TapPopup("BtnOk");

		UserData.Instance.friendUsers.Add(new NetData.UserData { userCode = "999999", userID = "gone" });
		social.SendMessage("GetNetUserData", new GameObject("0"));   // CMD044 answers "0": its code is shown, no profile
		RunUntil(() => PopupText() != null);
		Assert.Equal(MsgId.MsgNetErrorCode, GameObject.Find("PopupAlert(Clone)").GetComponentInChildren<PopupAlertManager>().msgId);
		Assert.Null(GameObject.Find("MainFriendInfo"));
	}
}
