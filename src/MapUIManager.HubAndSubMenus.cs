/*
 * Handles the map screen's replies to hub login, notification and logout requests, the profile
 * popup, the visit-mode care, support and steal actions, and the four right-side submenu toggles.
 * Server replies arrive as string codes or JSON at callbacks named by string. A login reply
 * chains: CheckExistDataCallback picks a follow-up CMD024 request, whose reply lands in
 * HubJoinedCallback or HubLoginCompletedCallback, and those then request notifications and send
 * CMD013. Most paths end with BlockInterface(false), which releases the input block that the
 * logout request sets. The social actions read and write shared singletons (UserData's selected
 * visit user, friend list index and focused building, and BuildingManager's building list) and
 * save friend data after each change.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class MapUIManager : MonoBehaviour
{
	#region Login DataExist Callback

	// 서버로 부터 데이터 수신이 완료되었다는 콜백
	void CheckExistDataCallback(string str)
	{
		Debug.Log("041 -------- Callback = ");
		Debug.Log(str);
		
		// Only "0", "1" and "9" lead on. Both of those branches send the same CMD024 arguments and
		// differ only in the callback name, so the reply goes to HubJoinedCallback for "0" and to
		// HubLoginCompletedCallback for "1" or "9".
		if(str == "0")		//&= 데이터가 전혀 없는 경우. 로그인 UID 변경.
		{
			AppGlobals.isGameReload = true;
			
			NetworkManager.CMD024(HubManager.Instance.GetHubuid(), UserData.Instance.userName, "1", AppGlobals.USER_FACE_URL, AppGlobals.USER_GENDER+string.Empty, AppGlobals.USER_COMMENT, AppGlobals.EMAIL,this.gameObject, "HubJoinedCallback");
		}
		else if(str == "1" || str == "9")
		{
			// The reload flag is set before the request, so HubLoginCompletedCallback sees it as
			// true when it later checks it.
			AppGlobals.isGameReload = true;
			
			NetworkManager.CMD024(HubManager.Instance.GetHubuid(), UserData.Instance.userName, "1", AppGlobals.USER_FACE_URL, AppGlobals.USER_GENDER+string.Empty, AppGlobals.USER_COMMENT, AppGlobals.EMAIL,this.gameObject, "HubLoginCompletedCallback");
		}
		else
		{
			// Any other code resets user and building data and starts loading the title scene;
			// unlike the other failure branches, this one does not call BlockInterface(false).
			UserData.Instance.Reset(false);
			
			BuildingManager.Instance.Reset();
			//&= 타이틀로 강제 이동.
			Application.LoadLevelAsync("AOH_Title");
			return;
		}
	}
	
	void HubJoinedCallback(string str)
	{
		Debug.Log("024 - Join Callback = ");
		Debug.Log(str);
		
		// Codes "1", "2" and "9" count as success; any other code resets state and returns to the
		// title scene.
		if(str == "1" || str == "2" || str == "9")
		{
			// The hub login quest action is sent only for a logged-in, non-guest hub account.
			if(HubManager.Instance.loggedin && !HubManager.Instance.IsGuest())
			{
				QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAS_Hub_Login);
			}
			debugWindow.PushDebugMessage("HubLoginCompletedCallback Success\n");
			// Requests the unread counts; the JSON reply goes to HubNotificationCallback, which
			// updates the hub button badge.
			DRATADEXHub2Plugin.DRATADEXHub.plugin.AsyncRequest("user/me/notifications", null, this.gameObject, "HubNotificationCallback");
			
			BuildingManager.Instance.Reset();
			
			// The loading view mode is assigned before LoadLevel, so it is already set when the
			// AOH_MapSwap scene loads.
			MapSwapLoader.loadingViewMode = MapSwapLoader.LoadingViewMode.GameStart;
			Application.LoadLevel("AOH_MapSwap");
			BlockInterface(false);
			// The CMD013 reply only reaches EmptyCMD013, which logs it; nothing here waits on it.
			NetworkManager.CMD013(AppGlobals.FRIEND_TABLE_ID, AppGlobals.DID, AppGlobals.SESSION_KEY, this.gameObject, "EmptyCMD013");
		}
		else
		{
			// A failed join resets user data with Reset(false), whereas LogoutCallback uses
			// Reset(true). It then clears buildings, starts the title load and releases the input
			// block.
			UserData.Instance.Reset(false);
			
			BuildingManager.Instance.Reset();
			//&= 타이틀로 강제 이동.
			Application.LoadLevelAsync("AOH_Title");
			BlockInterface(false);
			return;
		}
	}

	void HubLoginCompletedCallback(string str)
	{
		Debug.Log("024 - Exist Login Callback = ");
		Debug.Log(str);
		
		// Accepts the same success codes as HubJoinedCallback; code "2" also forces the full
		// reload path below.
		if(str == "1" || str == "2" || str == "9")
		{
			if(str == "2")
				AppGlobals.isGameReload = true;
			
			if(HubManager.Instance.loggedin && !HubManager.Instance.IsGuest())
			{
				QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAS_Hub_Login);
			}
			debugWindow.PushDebugMessage("HubLoginCompletedCallback Success\n");
			DRATADEXHub2Plugin.DRATADEXHub.plugin.AsyncRequest("user/me/notifications", null, this.gameObject, "HubNotificationCallback");
			
			// With the reload flag set, user and building data are reset and the map swap scene
			// loads in GameStart mode. Without it, the current scene stays and only SetThumbnail
			// runs. On the path from CheckExistDataCallback, the flag was already set before the
			// request.
			if(AppGlobals.isGameReload)
			{
				UserData.Instance.Reset(false);
				
				BuildingManager.Instance.Reset();
				MapSwapLoader.loadingViewMode = MapSwapLoader.LoadingViewMode.GameStart;
				Application.LoadLevel("AOH_MapSwap");
			}
			else
			{
				SetThumbnail();
			}
			
			// Runs after either branch, and then CMD013 is sent just as in HubJoinedCallback.
			BlockInterface(false);
			NetworkManager.CMD013(AppGlobals.FRIEND_TABLE_ID, AppGlobals.DID, AppGlobals.SESSION_KEY, this.gameObject, "EmptyCMD013");
		}
		else
		{
			UserData.Instance.Reset(false);
			
			BuildingManager.Instance.Reset();
			//&= 타이틀로 강제 이동.
			Application.LoadLevelAsync("AOH_Title");
			BlockInterface(false);
			return;
		}
	}
	#endregion
	
	/// <summary>
	/// Target of the CMD013 calls, which name it by string; renaming it breaks those calls without
	/// any compile error.
	/// </summary>
	void EmptyCMD013(string strCode)
	{
		Debug.Log("===EmptyCMD013=");
		Debug.Log(strCode);
	}
	
	void HubNotificationCallback(string strJSON)
	{
		debugWindow.PushDebugMessage("HubNotificationCallback Json : " + strJSON + "\n");
		
		// The reply is parsed as JSON. When error_code is missing or nonzero, the badge is left as
		// it was and only the input block is released.
		JSONObject j = new JSONObject(strJSON);
		JSONObject errorCode = j.GetField("error_code");
		
		if(errorCode != null && (int)errorCode.n == 0)
		{
			JSONObject newMessageCount = j.GetField("new_messages");
			int myMessageCount = (int)newMessageCount.n;

			JSONObject newFriendCount = j.GetField("new_friend_count");
			int myFriendCount = (int)newFriendCount.n;

			JSONObject newFriendRequest = j.GetField("new_friend_request");
			int myFriendRequestCount = (int)newFriendRequest.n;

			// The badge shows the sum of new messages, new friends and friend requests; a total of
			// zero or less hides both the badge sprite and the label.
			int totalCount = myMessageCount + myFriendCount + myFriendRequestCount;			
			if(totalCount > 0)
			{
				Utility.FindGameObject(btnHub, "SSprHubCountBack").SetActive(true);
				Utility.FindGameObject(btnHub, "LblHubCount").SetActive(true);
				UILabel l = Utility.FindGameObject(btnHub, "LblHubCount").GetComponent<UILabel>();
				l.text = string.Empty + totalCount;
				
				// The backing sprite widens with the digit count: 7 gives 28x28, 42 gives 40x28
				// and 350 gives 51x28. A total of 1234 falls to the last branch, which uses width
				// 28 and shows "999+" in place of the number.
				if(totalCount >= 1 && totalCount < 10)
				{
					Utility.FindGameObject(btnHub, "SSprHubCountBack").transform.localScale = new Vector3(28.0f,28.0f,1.0f);
				}
				else if(totalCount >= 10 && totalCount < 100)
				{
					Utility.FindGameObject(btnHub, "SSprHubCountBack").transform.localScale = new Vector3(40.0f,28.0f,1.0f);
				}
				else if(totalCount >= 100 && totalCount < 1000)
				{
					Utility.FindGameObject(btnHub, "SSprHubCountBack").transform.localScale = new Vector3(51.0f,28.0f,1.0f);
				}
				else
				{
					Utility.FindGameObject(btnHub, "SSprHubCountBack").transform.localScale = new Vector3(28.0f,28.0f,1.0f);
					l.text = "999+";
				}
			}
			else
			{
				Utility.FindGameObject(btnHub, "SSprHubCountBack").SetActive(false);
				Utility.FindGameObject(btnHub, "LblHubCount").SetActive(false);
			}
		}
		
		// Runs whether or not the reply was usable.
		BlockInterface(false);
	}	
		
	
	public void LogoutSaveData(string str)
	{
		// Code "1" starts the plugin logout. Input is blocked only when Logout returns 0, and
		// LogoutCallback releases it.
		if(str == "1")
		{
			debugWindow.PushDebugMessage("HubLoginCompletedCallback Success\n");		
			if(DRATADEXHub2Plugin.DRATADEXHub.plugin.Logout(this.gameObject, "LogoutCallback") == 0)
				BlockInterface(true);
		}
		else if(str == "9")
		{
			//&= 강제 로그아웃 팝업.
			Strings.ShowPopupAlertMsg(this.gameObject, MsgId.MsgLoginBaneCmd001End);
		}
		else
		{
			// 허브 오류 발생
			debugWindow.PushDebugMessage("HubLoginCompletedCallback Fail\n");		
			// Any code other than "1" and "9" shows the generic hub error and unblocks input; code
			// "9" shows its popup and leaves the block state as it was.
			Strings.ShowPopupAlertMsg(this.gameObject, MsgId.MsgHubUnknownError);			
			
			BlockInterface(false);
		}
	}
	
	
	void LogoutCallback(string strJSON)
	{
		debugWindow.PushDebugMessage("Logout Callback Json : " + strJSON + "\n");		
		JSONObject j = new JSONObject(strJSON);
		JSONObject errorCode = j.GetField("error_code");
		// Only error_code 0 clears the login state: the logged-in flag, the stored guest and hub
		// uids, user data via Reset(true) and the buildings. After that the title scene loads.
		if(errorCode != null && (int)errorCode.n == 0)
		{
			HubManager.Instance.loggedin = false;
			HubManager.Instance.SaveGuestuid(string.Empty);
			HubManager.Instance.SaveHubuid(string.Empty);
			
			UserData.Instance.Reset(true);
			BuildingManager.Instance.Reset();
		
			Application.LoadLevelAsync("AOH_Title");
		}

		// Input is unblocked and the hub state is logged even when logout failed, so a failed
		// logout leaves the player on the current scene.
		BlockInterface(false);
		debugWindow.PushDebugMessage(HubManager.Instance.GetCurrentInformation() + "\n");
	}
	
	public void ProfileBtnClicked()
	{
		// Nothing opens while an object named QuestMenu exists in the scene.
		if(GameObject.Find("QuestMenu") != null)
			return;
		
		// Before the popup opens, map touch is turned off, any building selection is cancelled and
		// the submenu state is set to true.
		MapManager.isMapTouchActive = false;
		mapMgr.BdSelectCancel();
		subMenuState = true; 
		SetSubMenuState(subMenuState);

		// In visit mode the friend profile popup is shown for the visited user; otherwise the
		// player's own profile popup opens.
		if(UserData.Instance.isVisit == true){			
			//&= 유저 프로필 팝업 생성.
			GameObject obj = (GameObject)Instantiate(Utility.GetTownPrefab("Map/MainFriendInfo"));
			Transform go = obj.transform;
			// Instantiate gives the copy a "(Clone)" suffix; renaming it gives the plain prefab
			// name, so it can be found by that name.
			go.name = "MainFriendInfo";
			bool isFriend = false;			
			
			// Searches the friend list in order by userCode. On the first match, the visited user
			// also becomes the selected net user with its list index, and the popup is told it is
			// a friend. With no match, isFriend stays false and the selection is untouched.
			for(int i=0; i<UserData.Instance.friendUsers.Count; i++){
				if(UserData.Instance.friendUsers[i].userCode == UserData.Instance.selectedVisitUser.userCode){
					isFriend = true;
					UserData.Instance.selectedNetUser = UserData.Instance.selectedVisitUser;
					UserData.Instance.selectedNetUserIdx = i;
					break;
				}
			}			
			go.GetComponent<MainFriendInfo>().SetNetUserData(UserData.Instance.selectedVisitUser, isFriend, string.Empty);
		}else{ //&=나
			//&=유저 프로필 팝업 생성.
			GameObject obj = (GameObject)Instantiate(Utility.GetTownPrefab("Map/MainUserInfo"));
			Transform go = obj.transform;
			go.name = "MainUserInfo";
		}
	}
	
	//&= 슈퍼소셜 방문.
	public void SetEmptySocialCmd()	
	{
		// Zeroes the visited user's three remaining action counts and shows the zero number sprite
		// on each counter.
		UserData.Instance.selectedVisitUser.cureCount = 0;
		UserData.Instance.selectedVisitUser.supportCount = 0;
		UserData.Instance.selectedVisitUser.stealCount= 0;
		
		sprSocialCareNum.GetComponent<UISprite>().spriteName = "ui_town_number00_icon";		
		sprSocialSupportNum.GetComponent<UISprite>().spriteName = "ui_town_number00_icon";		
		sprSocialStealNum.GetComponent<UISprite>().spriteName = "ui_town_number00_icon";
		
		// Because the counts were just set to zero, each of these three checks takes its else
		// branch and dims the button to 0.3 grey. Full white is used only when a count is above
		// zero.
		if(UserData.Instance.selectedVisitUser.cureCount > 0){
			btnSocialCare.GetComponentInChildren<UISprite>().color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
		}else{
			btnSocialCare.GetComponentInChildren<UISprite>().color = new Color(0.3f, 0.3f, 0.3f, 1.0f);
		}					
		
		if(UserData.Instance.selectedVisitUser.supportCount > 0){
			btnSocialSupport.GetComponentInChildren<UISprite>().color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
		}else{
			btnSocialSupport.GetComponentInChildren<UISprite>().color = new Color(0.3f, 0.3f, 0.3f, 1.0f);
		}					
		
		if(UserData.Instance.selectedVisitUser.stealCount > 0){
			btnSocialSteal.GetComponentInChildren<UISprite>().color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
		}else{
			btnSocialSteal.GetComponentInChildren<UISprite>().color = new Color(0.3f, 0.3f, 0.3f, 1.0f);
		}		
	}
		
	public void SubCareCount()
	{
		// Works on the friend list entry at selectedVisitUserIdx, not on selectedVisitUser; the
		// changed entry is written back to the list after the decrement.
		NetData.UserData userData = UserData.Instance.friendUsers[UserData.Instance.selectedVisitUserIdx];
		userData.cureCount--;
		// The count is clamped at zero, and the care button is dimmed when it gets there. From 1
		// it becomes 0 and dims; from 0 it would go to -1 and is clamped back to 0.
		if(userData.cureCount <= 0){
			userData.cureCount = 0;
			btnSocialCare.GetComponentInChildren<UISprite>().color = new Color(0.3f, 0.3f, 0.3f, 1.0f);
		}		
		UserData.Instance.friendUsers[UserData.Instance.selectedVisitUserIdx] = userData;
		
		// sb is a shared StringBuilder, so it must be emptied before formatting. The count fills
		// one slot, so 3 gives "ui_town_number03_icon".
		sb.Remove(0, sb.Length);
		sprSocialCareNum.GetComponent<UISprite>().spriteName = sb.AppendFormat("ui_town_number0{0}_icon", userData.cureCount).ToString();
		//&= 치료 보상.
		int myOldGold = UserData.Instance.getUserGold();
		int myOldHeart = (int)UserData.Instance.userSocial;
		int myOldAsset = myOldGold + myOldHeart;
		
		// The reward is computed from the social value before it rises by 1. Gold gains the whole
		// value, and experience gains a tenth of it rounded down, at least 1. Social 37 gives 37
		// gold and 3 exp; social 5 gives 5 gold and 1 exp.
		int m_userHeart = (int)UserData.Instance.userSocial;
		int m_userExp = (int)((float)UserData.Instance.userSocial / 10f);
		if(m_userExp < 1) m_userExp = 1;		
		UserData.Instance.UserGoldChange(m_userHeart); 
		UserData.Instance.UserExpChange(m_userExp);
		UserData.Instance.UserSocialChange(1);				
		
		//from_to
		Vector3 from_to = UserData.Instance.selectedVisitBd.position;
		from_to.y += 90f;
		CostUpHeartStartAnimation(from_to, 1);
		
		Vector3 from_to2 = UserData.Instance.selectedVisitBd.position;
		from_to2.y += 45f;		
		CostUpGoldStartAnimation(from_to2, m_userHeart);
		CostUpExpStartAnimation(UserData.Instance.selectedVisitBd.position, m_userExp);
		
		// The visited building gets the player's face URL and social type 3, and a thumbnail is
		// created when that URL is non-empty. Support uses type 2 and steal uses type 4.
		UserData.Instance.selectedVisitBd.GetComponent<BuildingData>().faceUrl = AppGlobals.USER_FACE_URL;
		UserData.Instance.selectedVisitBd.GetComponent<BuildingData>().socialType = 3;
		
		if(!string.IsNullOrEmpty(UserData.Instance.selectedVisitBd.GetComponent<BuildingData>().faceUrl))
			UserData.Instance.selectedVisitBd.GetComponent<BuildingData>().CreateThumbnail(UserData.Instance.selectedVisitBd.GetComponent<BuildingData>().faceUrl);
		
		// Friend data is saved after the list entry has been written back.
		SaveManager.SaveFriendDatas();
		
		//&= 보상 로그. - 치료는 user가 타게틋.
		NetworkManager.CMD028(AppGlobals.HUB_USER_ID, UserData.Instance.getUserLevel(), (int)UserData.Instance.userExp, NetworkManager.ACT_ID_SOCIAL_CARE, NetLog.Init(NetLogId.SocialCare), 0, "None", NetworkManager.ASSET_GOLD, NetLog.Init(NetLogId.Gold), myOldGold, myOldHeart, myOldAsset, NetworkManager.CODE_DEFALT, null, string.Empty, false);
	}

	public void SubSupportCount()
	{
		// Same flow as SubCareCount, but it uses supportCount, the support counter and button,
		// social type 2 and the support action id in the log.
		NetData.UserData userData = UserData.Instance.friendUsers[UserData.Instance.selectedVisitUserIdx];
		userData.supportCount--;
		if(userData.supportCount <= 0){
			userData.supportCount = 0;
			btnSocialSupport.GetComponentInChildren<UISprite>().color = new Color(0.3f, 0.3f, 0.3f, 1.0f);
		}
		UserData.Instance.friendUsers[UserData.Instance.selectedVisitUserIdx] = userData;
		
		sb.Remove(0, sb.Length);
		sprSocialSupportNum.GetComponent<UISprite>().spriteName = sb.AppendFormat("ui_town_number0{0}_icon", userData.supportCount).ToString();
		//&= 지원 보상.
		int myOldGold = UserData.Instance.getUserGold();
		int myOldHeart = (int)UserData.Instance.userSocial;
		int myOldAsset = myOldGold + myOldHeart;
		
		int m_userHeart = (int)UserData.Instance.userSocial;
		int m_userExp = (int)((float)UserData.Instance.userSocial / 10f);
		if(m_userExp < 1) m_userExp = 1;		
		UserData.Instance.UserGoldChange(m_userHeart); 
		UserData.Instance.UserExpChange(m_userExp);
		UserData.Instance.UserSocialChange(1);				
		
		//from_to
		Vector3 from_to = UserData.Instance.selectedVisitBd.position;
		from_to.y += 90f;
		CostUpHeartStartAnimation(from_to, 1);
		
		Vector3 from_to2 = UserData.Instance.selectedVisitBd.position;
		from_to2.y += 45f;		
		CostUpGoldStartAnimation(from_to2, m_userHeart);
		CostUpExpStartAnimation(UserData.Instance.selectedVisitBd.position, m_userExp);
		
		UserData.Instance.selectedVisitBd.GetComponent<BuildingData>().faceUrl = AppGlobals.USER_FACE_URL;
		UserData.Instance.selectedVisitBd.GetComponent<BuildingData>().socialType = 2;
		
		if(!string.IsNullOrEmpty(UserData.Instance.selectedVisitBd.GetComponent<BuildingData>().faceUrl))
			UserData.Instance.selectedVisitBd.GetComponent<BuildingData>().CreateThumbnail(UserData.Instance.selectedVisitBd.GetComponent<BuildingData>().faceUrl);
		
		SaveManager.SaveFriendDatas();
		
		//&= 보상 로그. - 지원은 user가 타게틋.
		NetworkManager.CMD028(AppGlobals.HUB_USER_ID, UserData.Instance.getUserLevel(), (int)UserData.Instance.userExp, NetworkManager.ACT_ID_SOCIAL_SUPPORT, NetLog.Init(NetLogId.SocialSupport), 0, "None", NetworkManager.ASSET_GOLD, NetLog.Init(NetLogId.Gold), myOldGold, myOldHeart, myOldAsset, NetworkManager.CODE_DEFALT, null, string.Empty, false);
	}
	
	public void SubStealCount()
	{
		// Decrements stealCount on the friend list entry, with the same clamp at zero, write-back
		// and sprite naming as SubCareCount.
		NetData.UserData userData = UserData.Instance.friendUsers[UserData.Instance.selectedVisitUserIdx];
		userData.stealCount--;
		if(userData.stealCount <= 0){
			userData.stealCount = 0;
			btnSocialSteal.GetComponentInChildren<UISprite>().color = new Color(0.3f, 0.3f, 0.3f, 1.0f);
		}
		UserData.Instance.friendUsers[UserData.Instance.selectedVisitUserIdx] = userData;
		
		sb.Remove(0, sb.Length);
		sprSocialStealNum.GetComponent<UISprite>().spriteName = sb.AppendFormat("ui_town_number0{0}_icon", userData.stealCount).ToString();
		//&= 강탈 보상.
		BuildingData bd_data = UserData.Instance.selectedVisitBd.GetComponent<BuildingData>();
		
		int _stealGold = 0;
		int _stealExp = 0;
		
		// The gain depends on the visited building's reward type: half its rewardGold or half its
		// rewardExp, rounded down, at least 1. rewardGold 25 gives 12 gold; rewardGold 1 gives 0,
		// which is raised to 1.
		if(bd_data.refBd.rewardType == (int)Collect.CollectType.Gold)
		{
			// Only the gold branch sends a CMD028 log. Its second and third values are half the
			// building's rewardGold and that half plus the old gold; gold 500 and rewardGold 30
			// give 15 and 515.
			int myOldGold = UserData.Instance.getUserGold();
			int myOldExp = bd_data.refBd.rewardGold / 2;
			int myOldAsset = myOldGold + myOldExp;
			
			//초기 설정 
			_stealGold = bd_data.refBd.rewardGold / 2;
			if(_stealGold < 1) _stealGold = 1;					
			UserData.Instance.UserGoldChange(_stealGold);
			
			//&= 보상 로그. - 강탈은 user가 타게틋.
			NetworkManager.CMD028(AppGlobals.HUB_USER_ID, UserData.Instance.getUserLevel(), (int)UserData.Instance.userExp, NetworkManager.ACT_ID_SOCIAL_STEAL, NetLog.Init(NetLogId.SocialSteal), 0, "None", NetworkManager.ASSET_GOLD, NetLog.Init(NetLogId.Gold), myOldGold, myOldExp, myOldAsset, NetworkManager.CODE_DEFALT, null, string.Empty, false);
		}
		else if(bd_data.refBd.rewardType == (int)Collect.CollectType.Exp)
		{
			_stealExp = bd_data.refBd.rewardExp / 2;
			if(_stealExp < 1) _stealExp = 1;		
			UserData.Instance.UserExpChange(_stealExp);
		}
		
		// Social goes down by 1 on every steal, even when the reward type is neither gold nor
		// experience and nothing is gained.
		UserData.Instance.UserSocialChange(-1);
		
		//from_to
		if(bd_data.refBd.rewardType == (int)Collect.CollectType.Gold)
		{
			// The -1 heart floats 45 units above the building, and the gold or experience gain
			// starts at the building; no animation plays for other reward types.
			Vector3 from_to = UserData.Instance.selectedVisitBd.position;
			from_to.y += 45f;
			CostUpHeartStartAnimation(from_to, -1);
			CostUpGoldStartAnimation(UserData.Instance.selectedVisitBd.position, _stealGold);
		}
		else if(bd_data.refBd.rewardType == (int)Collect.CollectType.Exp)
		{
			Vector3 from_to = UserData.Instance.selectedVisitBd.position;
			from_to.y += 45f;
			CostUpHeartStartAnimation(from_to, -1);
			CostUpExpStartAnimation(UserData.Instance.selectedVisitBd.position, _stealExp);
		}
		
		// Marks the building with the player's face and social type 4, then saves friend data as
		// the other two actions do.
		UserData.Instance.selectedVisitBd.GetComponent<BuildingData>().faceUrl = AppGlobals.USER_FACE_URL;
		UserData.Instance.selectedVisitBd.GetComponent<BuildingData>().socialType = 4;
		
		if(!string.IsNullOrEmpty(UserData.Instance.selectedVisitBd.GetComponent<BuildingData>().faceUrl))
			UserData.Instance.selectedVisitBd.GetComponent<BuildingData>().CreateThumbnail(UserData.Instance.selectedVisitBd.GetComponent<BuildingData>().faceUrl);
		
		SaveManager.SaveFriendDatas();
	}	
	
	
	//&= 슈퍼 소셜 관련.
	void CareViewBtnClicked()
	{
		Debug.Log("CareViewBtnClicked");
		// Reads the count from selectedVisitUser, while SubCareCount decrements the friend list
		// entry. The view buttons only move the camera to the next matching building and change no
		// count.
		NetData.UserData userData = UserData.Instance.selectedVisitUser;		
		if(userData.cureCount > 0){			
			// The search starts one past the focused building and wraps. With 5 buildings and
			// focus 4, it starts at 0; with focus 2, it scans 3 and 4, then 0 and 1. The
			// previously focused building itself is not checked again in the wrap.
			int myFocusBdIdx = UserData.Instance.focusedBdIndex + 1;
			if(myFocusBdIdx > BuildingManager.Instance.bds.Count - 1)
				myFocusBdIdx = 0;
			
			for(int i=myFocusBdIdx; i<BuildingManager.Instance.bds.Count; i++){
				BuildingData resultBd = BuildingManager.Instance.bds[i].GetComponent<BuildingData>();
				// Care targets are "bd" buildings whose result animation is on and whose work type
				// is not "reward"; steal uses the same test but requires work type "reward".
				if(resultBd.refBd.bdType == "bd" && resultBd.mResultAnimation == true && resultBd.refBd.bdWorkType != "reward"){
					
					UserData.Instance.focusedBdIndex = i;					
					
					// The camera tweens from where it is to 50 units above the building and keeps
					// its own z; Reset restarts the tween from its start.
					TweenPosition cameraMoveTween = mapMgr.mapCamera.gameObject.GetComponent<TweenPosition>();
					cameraMoveTween.from = mapMgr.mapCamera.transform.position;
					cameraMoveTween.to = new Vector3(BuildingManager.Instance.bds[i].position.x, BuildingManager.Instance.bds[i].position.y + 50f, mapMgr.mapCamera.transform.position.z);
					cameraMoveTween.enabled = true;
					cameraMoveTween.Reset();
					break;
				}
				else if(myFocusBdIdx > 0 && i == BuildingManager.Instance.bds.Count - 1)
				{
					// When the last building does not match, the wrap pass scans indices below the
					// old focus. Its break leaves only the inner loop, but the outer loop then
					// ends because i was the last index.
					for(int j=0; j<UserData.Instance.focusedBdIndex; j++){
						BuildingData resultBd2 = BuildingManager.Instance.bds[j].GetComponent<BuildingData>();
						if(resultBd2.refBd.bdType == "bd" && resultBd2.mResultAnimation == true && resultBd2.refBd.bdWorkType != "reward"){

							UserData.Instance.focusedBdIndex = j;
							
							TweenPosition cameraMoveTween = mapMgr.mapCamera.gameObject.GetComponent<TweenPosition>();
							cameraMoveTween.from = mapMgr.mapCamera.transform.position;
							cameraMoveTween.to = new Vector3(BuildingManager.Instance.bds[j].position.x, BuildingManager.Instance.bds[j].position.y + 50f, mapMgr.mapCamera.transform.position.z);
							cameraMoveTween.enabled = true;
							cameraMoveTween.Reset();
							break;
						}
					}
				}
			}			
		}else{
			// With no care left, an alert is shown and map touch is turned off.
			Strings.ShowPopupAlertMsg(this.gameObject, MsgId.MsgSocialCmdZero);
			MapManager.isMapTouchActive = false;
		}
	}	
		
	void SupportViewBtnClicked()
	{
		Debug.Log("SupportViewBtnClicked");
		NetData.UserData userData = UserData.Instance.selectedVisitUser;		
		if(userData.supportCount > 0){			
			int myFocusBdIdx = UserData.Instance.focusedBdIndex + 1;
			if(myFocusBdIdx > BuildingManager.Instance.bds.Count - 1)
				myFocusBdIdx = 0;
			
			for(int i=myFocusBdIdx; i<BuildingManager.Instance.bds.Count; i++){
				BuildingData resultBd = BuildingManager.Instance.bds[i].GetComponent<BuildingData>();
				// Support targets are "bd" buildings with the result animation off, named
				// herotraining or soldiertraining, that are currently in the Working state.
				if(resultBd.refBd.bdType == "bd" && resultBd.mResultAnimation == false){
					if(resultBd.refBd.bdNameEng == "herotraining" || resultBd.refBd.bdNameEng == "soldiertraining"){
						if(resultBd.curBdState == BuildingData.BdState.Working){
							UserData.Instance.focusedBdIndex = i;					
							
							TweenPosition cameraMoveTween = mapMgr.mapCamera.gameObject.GetComponent<TweenPosition>();
							cameraMoveTween.from = mapMgr.mapCamera.transform.position;
							cameraMoveTween.to = new Vector3(BuildingManager.Instance.bds[i].position.x, BuildingManager.Instance.bds[i].position.y + 50f, mapMgr.mapCamera.transform.position.z);
							cameraMoveTween.enabled = true;
							cameraMoveTween.Reset();
							break;
						}
					}
				}
				// This is a plain if, not an else-if, so the wrap pass also runs when the last
				// building passes the outer checks but fails the name or state test.
				if(myFocusBdIdx > 0 && i == BuildingManager.Instance.bds.Count - 1)
				{
					for(int j=0; j<UserData.Instance.focusedBdIndex; j++){
						BuildingData resultBd2 = BuildingManager.Instance.bds[j].GetComponent<BuildingData>();
						if(resultBd2.refBd.bdType == "bd" && resultBd2.mResultAnimation == false){
							if(resultBd2.refBd.bdNameEng == "herotraining" || resultBd2.refBd.bdNameEng == "soldiertraining"){
								if(resultBd2.curBdState == BuildingData.BdState.Working){
									UserData.Instance.focusedBdIndex = j;					
									
									TweenPosition cameraMoveTween = mapMgr.mapCamera.gameObject.GetComponent<TweenPosition>();
									cameraMoveTween.from = mapMgr.mapCamera.transform.position;
									cameraMoveTween.to = new Vector3(BuildingManager.Instance.bds[j].position.x, BuildingManager.Instance.bds[j].position.y + 50f, mapMgr.mapCamera.transform.position.z);
									cameraMoveTween.enabled = true;
									cameraMoveTween.Reset();
									break;
								}
							}
						}
					}
				}
			}			
		}else{
			Strings.ShowPopupAlertMsg(this.gameObject, MsgId.MsgSocialCmdZero);
			MapManager.isMapTouchActive = false;
		}
	}
	
	void StealViewBtnClicked()
	{
		Debug.Log("StealViewBtnClicked");
		NetData.UserData userData = UserData.Instance.selectedVisitUser;		
		if(userData.stealCount > 0){			
			int myFocusBdIdx = UserData.Instance.focusedBdIndex + 1;
			if(myFocusBdIdx > BuildingManager.Instance.bds.Count - 1)
				myFocusBdIdx = 0;
			
			for(int i=myFocusBdIdx; i<BuildingManager.Instance.bds.Count; i++){
				BuildingData resultBd = BuildingManager.Instance.bds[i].GetComponent<BuildingData>();
				if(resultBd.refBd.bdType == "bd" && resultBd.mResultAnimation == true && resultBd.refBd.bdWorkType == "reward"){
					UserData.Instance.focusedBdIndex = i;					
					
					TweenPosition cameraMoveTween = mapMgr.mapCamera.gameObject.GetComponent<TweenPosition>();
					cameraMoveTween.from = mapMgr.mapCamera.transform.position;
					cameraMoveTween.to = new Vector3(BuildingManager.Instance.bds[i].position.x, BuildingManager.Instance.bds[i].position.y + 50f, mapMgr.mapCamera.transform.position.z);
					cameraMoveTween.enabled = true;
					cameraMoveTween.Reset();
					break;
				}
				else if(myFocusBdIdx > 0 && i == BuildingManager.Instance.bds.Count - 1)
				{
					for(int j=0; j<UserData.Instance.focusedBdIndex; j++){
						BuildingData resultBd2 = BuildingManager.Instance.bds[j].GetComponent<BuildingData>();
						if(resultBd2.refBd.bdType == "bd" && resultBd2.mResultAnimation == true && resultBd2.refBd.bdWorkType == "reward"){

							UserData.Instance.focusedBdIndex = j;
							
							TweenPosition cameraMoveTween = mapMgr.mapCamera.gameObject.GetComponent<TweenPosition>();
							cameraMoveTween.from = mapMgr.mapCamera.transform.position;
							cameraMoveTween.to = new Vector3(BuildingManager.Instance.bds[j].position.x, BuildingManager.Instance.bds[j].position.y + 50f, mapMgr.mapCamera.transform.position.z);
							cameraMoveTween.enabled = true;
							cameraMoveTween.Reset();
							break;
						}
					}
				}
			}			
		}else{
			Strings.ShowPopupAlertMsg(this.gameObject, MsgId.MsgSocialCmdZero);
			MapManager.isMapTouchActive = false;
		}
	}
			
	//&= 슈퍼소셜 관련 끝.
	
	//&= 친구우물에서 민들레 동산으로 돌아가기.
	void FriendSubMenuHomeClicked(GameObject sender)
	{
		Debug.Log("FriendSubMenuHomeClicked");
		// Only shows the return-home question popup and turns off map touch; nothing else changes
		// here.
		Strings.ShowPopupSelectMsg(this.gameObject, MsgId.MsgAskReturnHome);
		MapManager.isMapTouchActive = false;
	}
	
	void SubMenuVillageClicked(GameObject sender)
	{
		// Each of the four submenu handlers takes the same steps. It flags the submenu click,
		// cancels building selection in BdSelect mode, destroys any open menu view, toggles its
		// own root and hides the other three, so at most one submenu root stays active.
		MapManager.isSubMenuClicked = true;
		
		if(mapMgr.curMapMode == MapManager.MapMode.BdSelect)
			mapMgr.BdSelectCancel();

		// Destroy takes effect at the end of the frame, so the field is set to null at once to
		// mark that no menu view is open.
		if(curMenuView != null){
			UnityEngine.Object.Destroy(curMenuView.gameObject);
			curMenuView = null;
		}
		
		if(rootSubVillageMenu.active == false){
			rootSubVillageMenu.SetActive(true);
			FocusRightSubMenu(SubMenu.Village);			
		}else{		
			rootSubVillageMenu.SetActive(false);
			FocusRightSubMenu(SubMenu.None);			
		}
		rootSubHeroMenu.SetActive(false);
		rootSubSocialMenu.SetActive(false);
		rootSubEtcMenu.SetActive(false);
	}
	
	void SubMenuHeroClicked(GameObject sender)
	{
		MapManager.isSubMenuClicked = true;
		
		if(mapMgr.curMapMode == MapManager.MapMode.BdSelect)
			mapMgr.BdSelectCancel();

		if(curMenuView != null){
			UnityEngine.Object.Destroy(curMenuView.gameObject);
			curMenuView = null;
		}
		
		// Same toggle as the village submenu, applied to the hero root.
		if(rootSubHeroMenu.active == false){
			rootSubHeroMenu.SetActive(true);
			FocusRightSubMenu(SubMenu.Hero);
		}else{		
			rootSubHeroMenu.SetActive(false);
			FocusRightSubMenu(SubMenu.None);			
		}
		rootSubVillageMenu.SetActive(false);
		rootSubSocialMenu.SetActive(false);
		rootSubEtcMenu.SetActive(false);
	}
	
	void SubMenuSocialClicked(GameObject sender)
	{
		MapManager.isSubMenuClicked = true;
		
		if(mapMgr.curMapMode == MapManager.MapMode.BdSelect)
			mapMgr.BdSelectCancel();

		if(curMenuView != null){
			UnityEngine.Object.Destroy(curMenuView.gameObject);
			curMenuView = null;
		}
		
		// Same toggle, applied to the social root.
		if(rootSubSocialMenu.active == false){
			rootSubSocialMenu.SetActive(true);
			FocusRightSubMenu(SubMenu.Social);			
		}else{		
			rootSubSocialMenu.SetActive(false);			
			FocusRightSubMenu(SubMenu.None);			
		}
		rootSubVillageMenu.SetActive(false);
		rootSubHeroMenu.SetActive(false);
		rootSubEtcMenu.SetActive(false);
	}
	
	void SubMenuEtcClicked(GameObject sender)
	{
		MapManager.isSubMenuClicked = true;
		
		if(mapMgr.curMapMode == MapManager.MapMode.BdSelect)
			mapMgr.BdSelectCancel();

		if(curMenuView != null){
			UnityEngine.Object.Destroy(curMenuView.gameObject);
			curMenuView = null;
		}
		
		// Same toggle, applied to the etc root; the other three roots are always switched off
		// afterward.
		if(rootSubEtcMenu.active == false){
			rootSubEtcMenu.SetActive(true);
			FocusRightSubMenu(SubMenu.Etc);			
		}else{		
			rootSubEtcMenu.SetActive(false);
			FocusRightSubMenu(SubMenu.None);			
		}
		rootSubVillageMenu.SetActive(false);
		rootSubHeroMenu.SetActive(false);		
		rootSubSocialMenu.SetActive(false);
	}

}
