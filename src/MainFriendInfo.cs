/*
 * Shows a friend-or-user info panel on the map and routes its buttons to messaging, visiting,
 * adding and deleting a friend. A caller fills the panel through SetNetUserData, which also stores
 * the face image url that Start downloads. Add, delete and visit each open a select popup, and the
 * answer comes back in PopupSelectBtnClicked, which sends the matching NetworkManager command. The
 * completion methods then update UserData.Instance.friendUsers, save it, refresh any open
 * SocialMenu and close the panel. Throughout, UserData.Instance.selectedNetUser is read as the
 * user being shown.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class MainFriendInfo : MonoBehaviour		//class: MainFriendInfo
{
	/// <summary>
	/// Looked up by scene object name, so Awake needs "Map Manager" and "Map Main UI" to exist or
	/// GetComponent throws.
	/// </summary>
	private MapManager mapMgr;
	private MapUIManager mapUIMgr;
	private GameObject btnAddFriend;
	private GameObject btnAddDel;
	private GameObject sprFace;
	/// <summary>
	/// Origin tag given by SetNetUserData; "random" feeds a quest action on add, and the value is
	/// copied to UserData when visiting.
	/// </summary>
	private string infoType = string.Empty;
		
	/// <summary>
	/// Starts as "0" so Start skips the download unless SetNetUserData has replaced it first.
	/// </summary>
	private string url = "0";
	
	void Awake ()
	{
		mapMgr = GameObject.Find ("Map Manager").GetComponent<MapManager>();
		mapUIMgr = GameObject.Find ("Map Main UI").GetComponent<MapUIManager>();
		GameObject item;
		
		sprFace = Utility.FindGameObject( gameObject, "Face" );
		
		//메시지 버튼
		item = Utility.FindGameObject( gameObject, "BtnMessage" );
		UIButtonMessage btn1 = item.GetComponent<UIButtonMessage>();
		// UIButtonMessage calls the method named in functionName on target, which is how the
		// private handlers below are reached with no direct callers.
		btn1.target = gameObject;
		btn1.functionName = "BtnMessageClicked";
		//visit버튼
		item = Utility.FindGameObject( gameObject, "BtnVisit" );
		btn1 = item.GetComponent<UIButtonMessage>();
		btn1.target = gameObject;
        btn1.functionName = "BtnVisitClicked";
		//닫기 버튼
		item = Utility.FindGameObject( gameObject, "BtnClose" );
		btn1 = item.GetComponent<UIButtonMessage>();
		btn1.target = gameObject;
		btn1.functionName = "FriendInfoCloseClicked";
		
		// Kept as fields because SetNetUserData shows one of these two and rewires it each time it
		// runs.
		btnAddFriend = Utility.FindGameObject( gameObject, "BtnAddFriend" );
		btnAddDel = Utility.FindGameObject( gameObject, "BtnDel" );
	}
	
	// Use this for initialization
	IEnumerator Start () {
		// Start reads url only once, so the face loads only if SetNetUserData ran before this
		// object's first frame; null, empty and "0" all mean no image.
		if(url != null && url != string.Empty && url != "0")
		{
			{
				yield return new WaitForSeconds(1.0f);
				WWW www = new WWW( url );
				yield return www;
				// Setting material creates a per-renderer material instance and puts the
				// downloaded texture on it.
				sprFace.GetComponent<MeshRenderer>().material.mainTexture = www.texture;
			}	
		}


	}
	
	void Update ()
	{
		//강제 안드로이드 백키 처리
		if(NetworkManager.CheckNet() == false && NetLoad.isNetLoad == false) 
		{
			// Back key handling runs only while CheckNet() is false and no net load is in
			// progress; an open alert is confirmed, an open select popup is cancelled, MainReward
			// blocks it, otherwise the panel closes.
			if( Input.GetKeyDown(KeyCode.Escape) == true )
			{
				if( GameObject.Find("PopupAlert(Clone)") != null )
					PopupAlertBtnClicked(Utility.FindGameObject( GameObject.Find("PopupAlert(Clone)"), "BtnOk"));
				else if( GameObject.Find("PopupSelect(Clone)") != null )
					PopupSelectBtnClicked(Utility.FindGameObject( GameObject.Find("PopupSelect(Clone)"), "BtnCancel"));
				else if( GameObject.Find("MainReward") != null)
					return;
				else
					FriendInfoCloseClicked();
			}
		}
	}

    void OnDestroy()
    {
		mapMgr = null;
		mapUIMgr = null;
		btnAddFriend = null;
		btnAddDel = null;
		infoType = null;
		sprFace = null;
		url = null;

		// Runs on every close, forcing an asset unload and a full collection each time the panel
		// is destroyed.
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
    }

    #region Set...
	public void SetNetUserData( NetData.UserData n_d, bool isMyFriend, string info_type )
	{
		//이미지 교체
		url = n_d.faceImageUrl;
		
		Utility.FindGameObject( gameObject, "LblLevel" ).GetComponent<UISysFontLabel>().Text = "LV." + n_d.userLevel;
		Utility.FindGameObject( gameObject, "LblLevel" ).GetComponent<UISysFontLabel>().MakePixelPerfect();

		Utility.FindGameObject( gameObject, "LblName" ).GetComponent<UISysFontLabel>().Text = n_d.userID;
		Utility.FindGameObject( gameObject, "LblName" ).GetComponent<UISysFontLabel>().MakePixelPerfect();
		
		Utility.FindGameObject( gameObject, "LblComent" ).GetComponent<UISysFontLabel>().Text = n_d.userComment;
		Utility.FindGameObject( gameObject, "LblComent" ).GetComponent<UISysFontLabel>().MakePixelPerfect();

		int score = n_d.userWin;
		// Example: userWin 12345 is passed to ReturnCommaNum to produce the grouped text after
		// "BATTLE WIN: ".
		Utility.FindGameObject( gameObject, "LblScore" ).GetComponent<UISysFontLabel>().Text = "BATTLE WIN: " + Utility.ReturnCommaNum(score, false);
		Utility.FindGameObject( gameObject, "LblScore" ).GetComponent<UISysFontLabel>().MakePixelPerfect();
		
		//친구 추가버튼 활성화 여부
		if (isMyFriend == false)
		{
			btnAddFriend.SetActive(true);
			UIButtonMessage btn1 = btnAddFriend.GetComponent<UIButtonMessage>();
			btn1.target = gameObject;
			btn1.functionName = "BtnAddFriend";
			
			btnAddDel.SetActive(false);
			
		}	else {
				btnAddFriend.SetActive(false);
				btnAddDel.SetActive(true);
				UIButtonMessage btn1 = btnAddDel.GetComponent<UIButtonMessage>();
				btn1.target = gameObject;
				btn1.functionName = "BtnDelFriend";
		}
		
		infoType = info_type;
	}
		
	#endregion
	

	
	#region BtnCancel...
	
	private void BtnMessageClicked()
	{
		Debug.Log("--BtnMessageClicked");
	
		// The new message window gets the selected user's ID and code, and this panel is destroyed
		// directly without the SocialMenu refresh done in FriendInfoCloseClicked.
		GameObject obj = (GameObject)Instantiate(Utility.GetTownPrefab("Map/MainMessage"));
		Transform objTransform = obj.transform;
		objTransform.name = "MainMessage";
		objTransform.GetComponent<MainMessage>().SetTargetUserID(UserData.Instance.selectedNetUser.userID);
		objTransform.GetComponent<MainMessage>().SetTargetUserCode(UserData.Instance.selectedNetUser.userCode);
		
		//닫기
		Destroy (gameObject);
	}
	
	private void BtnVisitClicked()
	{
		Debug.Log("--BtnVisitClicked");
	
		string[] args = { UserData.Instance.selectedNetUser.userID };
		Strings.ShowPopupSelectMsg( gameObject, MsgId.MsgAskVisitFriendTown, args );
	}
		
	private void BtnAddFriend()
	{
		Debug.Log("--BtnAddFriend");
		// Linear scan by userCode; a match shows the already-friend alert instead of the confirm
		// popup.
		for (int i = 0; i < UserData.Instance.friendUsers.Count; i++)
		{
			if (UserData.Instance.friendUsers[i].userCode == UserData.Instance.selectedNetUser.userCode)
			{
				OpenPopAlertFriendAddFailExist();
				return;
			}
		}
		Strings.ShowPopupSelectMsg( gameObject, MsgId.MsgAskAddFriend );
		
	}
	
	private void BtnDelFriend()
	{
		Debug.Log("--BtnDelFriend");
		Strings.ShowPopupSelectMsg( gameObject, MsgId.MsgAskDelFriend );
		
	}
	
	private void FriendInfoCloseClicked()	//method: FriendInfoCloseClicked
	{
		// With no SocialMenu the map takes touches again; with one in list view the friend list is
		// rebuilt; in search view nothing is refreshed before destroying.
		GameObject socialMneu = GameObject.Find("SocialMenu");

		//닫기
		if(socialMneu == null)
			MapManager.isMapTouchActive = true;
		else if(socialMneu.GetComponent<SocialMenu>().isSearchView == false)
			socialMneu.GetComponent<SocialMenu>().InitFriendList();

		GameObject.Destroy (gameObject);
		
	}
	#endregion
	
	#region OpenPopAlert...

	//친구 추가 성공했을때
	public void OpenPopAlertAddComplate()
	{
		UserData.Instance.selectedNetUser.lastPotionDate = AppGlobals.GetTodayDate().Trim();
		// The stored friend is a copy of the selected user with fresh social counts (cure 2,
		// support 2, steal 1) and today's date.
		NetData.UserData netUser = UserData.Instance.CopyNetUserData( UserData.Instance.selectedNetUser );
		//친구 추가시 능력으로 주어지는 소셜 개수
		netUser.cureCount = 2;
		netUser.supportCount = 2;
		netUser.stealCount = 1;

		GameObject socialMneu = GameObject.Find("SocialMenu");
		
		// With SocialMenu open, its AddFriend handles the list and the panel closes; otherwise the
		// copy goes straight into friendUsers and the panel stays open.
		if( socialMneu != null )
		{
			socialMneu.GetComponent<SocialMenu>().AddFriend( netUser );
			SaveManager.SaveFriendDatas();
			FriendInfoCloseClicked();
		}
		else
		{
			UserData.Instance.friendUsers.Add( netUser );
			SaveManager.SaveFriendDatas();
		}
		
		
		if(infoType != string.Empty)
		{
			if(infoType.Trim() == "search")
			{}
			else if (infoType.Trim() == "random")
				QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAS_RandFriend_Add);
		}	
		//친구 30명일때를 위한 퀘스트 체크
		if (UserData.Instance.friendUsers.Count >= 30)
		{
			QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAS_FriendEA_30);
		}
		//친구 50명일때를 위한 퀘스트 체크
		if (UserData.Instance.friendUsers.Count >= 50)
		{
			QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAS_FriendEA_50);
		}
	}

	//친구 삭제 성공했을때
	public void SetFriendDeleteComplate()
	{
		if( UserData.Instance.isVisit == true)
		{
			//방문중인 유저가 삭제 했을때
			if( UserData.Instance.friendUsers[UserData.Instance.selectedNetUserIdx].userCode == UserData.Instance.selectedVisitUser.userCode )
				mapUIMgr.SetEmptySocialCmd();
		}
		
		UserData.Instance.friendUsers.RemoveAt(UserData.Instance.selectedNetUserIdx);
		GameObject socialMenu = GameObject.Find("SocialMenu");

		if(socialMenu != null )
		{
			socialMenu.GetComponent<SocialMenu>().InitFriendList();
		}
			
		FriendInfoCloseClicked();
	}
	
	
	public void OpenPopAlertFriendAddFailExist()
	{
	    Strings.ShowPopupAlertMsg( gameObject, MsgId.MsgFriendAddFailExist );
	}
	
	public void OpenPopAlertNetError()
	{
	    Strings.ShowPopupAlertMsg( gameObject, MsgId.MsgNetError );
	}
	
	public void OpenPopAlertNetErrorCode(string text)
	{
	    string[] args = { text };
		Strings.ShowPopupAlertMsg( gameObject, MsgId.MsgNetErrorCode, args);
	}

	
	// 종료시 물어본다.
	public void OpenPopLoginQuitFriendInfo()
	{
	    Strings.ShowPopupAlertMsg( gameObject, MsgId.MsgLoginQuitFriendInfo );
	}
	
	#endregion
	
	void PopupSelectBtnClicked(GameObject sender)
	{
		Debug.Log("PopupSelectBtnClicked");
		GameObject window = sender.transform.parent.gameObject;
		PopupSelectManager pMgr = window.GetComponent<PopupSelectManager>();
		
		if (pMgr.msgId == MsgId.MsgAskAddFriend)
		{
			// Only the button tagged "0" sends a request; any other button just closes the popup
			// below.
			if (sender.tag == "0")
			{
				NetworkManager.CMD014(AppGlobals.FRIEND_TABLE_ID,
				                      UserData.Instance.selectedNetUser.userCode,
				                      UserData.Instance.selectedNetUser.hubUID,
				                      UserData.Instance.userName,
				                      NetworkManager.CODE_INFO_ADDFRIEND_END);
			}
		}
		else if (pMgr.msgId == MsgId.MsgAskDelFriend)
		{
			if (sender.tag == "0")
			{
				NetworkManager.CMD016(AppGlobals.FRIEND_TABLE_ID, UserData.Instance.selectedNetUser.userCode);	

			}
		}
		else if (pMgr.msgId == MsgId.MsgAskVisitFriendTown)
		{
			// Visiting also requires tutorialCompleted; if it is false nothing is sent and the
			// popup just closes.
			if (sender.tag == "0" && UserData.Instance.tutorialCompleted == true)
			{
				UserData.Instance.friendInfoType = infoType;
			
				// When not already visiting, the local town is saved and uploaded with CMD004
				// carrying CODE_CMD020; when already visiting, CMD020 is sent directly with the
				// selected user's favorite plus one.
				if (UserData.Instance.isVisit == false)
				{
					BuildingManager.Instance.SaveBdDatas();
					SaveManager.SaveDatas();
	
					string userData = SaveManager.GetSaveNetUserData();
				
					//마을에 저장된 캐릭터 값을 가져온다.(캐릭터, 데코)
					string townData = SaveManager.GetSaveNetTownData();
					string charItem = SaveManager.GetSaveNetCharItemData();
						
					NetworkManager.CMD004( AppGlobals.USER_FACE_URL, UserData.Instance.getUserLevel(), AppGlobals.USER_WIN,
						AppGlobals.USER_BATTLE, UserData.Instance.getUserGold(),UserData.Instance.getUserStar(),UserData.Instance.getUserPotion(),UserData.Instance.userSocial, AppGlobals.USER_COMMENT, userData, townData, charItem, NetworkManager.CODE_CMD020 );
				}	else {
					NetworkManager.CMD020( UserData.Instance.selectedNetUser.userCode, AppGlobals.FRIEND_TABLE_ID, UserData.Instance.selectedNetUser.favorite + 1, UserData.Instance.userName );
				}	
			}
			
		}

		// The popup's uiRoot is destroyed on every path, including cancel and back key.
		Destroy (pMgr.uiRoot);
	}
	
	void PopupAlertBtnClicked(GameObject sender)
	{
		GameObject window = sender.transform.parent.gameObject;
		PopupAlertManager pMgr = window.GetComponent<PopupAlertManager>();
		
	    // The quit message exits the app without destroying the popup; every other alert just
	    // closes.
	    if (pMgr.msgId == MsgId.MsgLoginQuitFriendInfo) {
			Application.Quit();
	        return;
	    }

		Destroy (pMgr.uiRoot);
	}
}
