/*
 * Sends the friend-related server commands CMD011 to CMD016 and turns each reply into changes in
 * UserData.Instance and calls on on-screen menus. Every method follows the same pattern. It sets
 * its isCMD0xx flag, formats pipe-separated parameters into the shared StringBuilder sb and
 * encodes them with ZipCompBase64. It puts "param=" plus the encoded text in service[1] and passes
 * a callback to HttpInstance.instance.getHttpContent. Each callback clears the flag, logs the
 * reply, splits it on '|' and reads ss[0] as either a record count or a status code, where 1012,
 * 1013 and 1014 go to an error-code popup. Because sb is static and is reused inside the callbacks
 * too, its contents are only meaningful within one step.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.CodeDom;
using System.Security;
using System.CodeDom.Compiler;

public static partial class NetworkManager
{
	//011
	public static void CMD011(int level, string f_table, string nextCmd)
	{

		// The flag is raised before the request and lowered first thing in the callback, so it
		// marks a CMD011 reply as pending.
		isCMD011 = true;
		sb.Remove (0, sb.Length);
		// The payload is "level|f_table". For example, level 5 and f_table "t1" give "5|t1", and
		// that text is what gets encoded.
		sb.AppendFormat ("{0}|{1}", level, f_table);
		string[] service = new string[3];
		service [0] = "CMD011";
		string encoded = ZipCompBase64.GetBase64FromString (sb.ToString (), false);
		// The "CMD011=" prefix is added after encoding and only feeds the log line. sb is emptied
		// right after, so the request carries just "param=" plus the encoded payload.
		sb.Insert (0, "=");
		sb.Insert (0, service [0]);
		Debug.Log (sb.ToString ());
		
		sb.Remove (0, sb.Length);
		sb.Append ("param=");
		sb.Append (encoded);
		// service[0] holds the command name and service[1] the form body. The third slot is left
		// unset here.
		service [1] = sb.ToString ();
		HttpInstance.instance.getHttpContent (service, (value) => {
			isCMD011 = false;
			sb.Remove(0, sb.Length);
			sb.Append("011update ====");
			sb.Append(value.ToString().Trim());
			Debug.Log(sb.ToString());
			// The exact, untrimmed string "error" marks a failed request. Any other reply is
			// parsed as server data.
			if(value != "error")
			{
				string[] ss = value.Split('|');
				if (nextCmd == "RandomUser")
				{
					GameObject go = GameObject.Find("SocialMenu");
					Debug.Log("social root");
					// In the RandomUser flow ss[0] is a status code when it is 1012 to 1014, means
					// no results when it is 0, and is otherwise the number of user records that
					// follow.
					if (ss[0].ToString().Trim() == "1012" || ss[0].ToString().Trim() == "1013" || ss[0].ToString().Trim() == "1014")
					{
						go.GetComponent<SocialMenu>().OpenPopAlertNetErrorCode (value.ToString().Trim());
						return;
					}
					else if(ss[0].ToString().Trim() == "0")
					{
						Debug.Log("nothing random friend");
						UserData.Instance.isRandomUserPop = false;
						go.GetComponent<SocialMenu>().OpenPopAlertNothingRandomFriend();
						return;
					}
					Debug.Log("social root--2");
					// Each record takes 10 fields after the count: code, ID, MAC, OS, hub UID,
					// level, face URL, wins, battles and comment. With a count of 2, the second
					// record runs from ss[11] to ss[20]. int.Parse throws if the count or a
					// numeric field is not an integer.
					int lenRandom = int.Parse (ss[0].ToString ().Trim());
					for(int i = 0; i< lenRandom; i++)
					{
						string userCode = ss [i*10+1].ToString().Trim();
						string userID = ss [i*10+2].ToString().Trim();
						bool isExist = false;
						// The local player is left out when either the user name or the user code
						// matches.
						if(userID == UserData.Instance.userName || userCode == AppGlobals.USER_CODE )
						{
							isExist = true;
						}
						if(!isExist)
						{
							NetData.UserData friend = new NetData.UserData();
							friend.userCode = ss [i * 10 + 1].ToString ().Trim ();
							friend.userID = ss [i * 10 + 2].ToString ().Trim ();
							friend.macAddress = ss [i * 10 + 3].ToString ().Trim ();
							friend.os = ss [i * 10 + 4].ToString ().Trim ();
							friend.hubUID = ss [i * 10 + 5].ToString ().Trim ();
							friend.userLevel = int.Parse (ss [i * 10 + 6].ToString ().Trim ());
							friend.faceImageUrl = ss [i * 10 + 7].ToString ().Trim ();
							friend.userWin = int.Parse (ss [i * 10 + 8].ToString ().Trim ());
							friend.userBattle = int.Parse (ss [i * 10 + 9].ToString ().Trim ());
							friend.userComment = ss [i * 10 + 10].ToString ().Trim ();
							// randomUsers is not cleared in this method, so new records are
							// appended to whatever the list already holds.
							UserData.Instance.randomUsers.Add (friend);
						}
					}
					Debug.Log("isRandomUserPop---");
					// The popup flag depends on the whole list's count, including entries already
					// in it before this reply.
					if(UserData.Instance.randomUsers.Count > 0)
					{
						UserData.Instance.isRandomUserPop = true;
					}
					else
					{
						UserData.Instance.isRandomUserPop = false;
						Debug.Log("nothing random friend");
						UserData.Instance.isRandomUserPop = false;
						go.GetComponent<SocialMenu>().OpenPopAlertNothingRandomFriend();
						return;
					}
				}
				else
				{
					
				}
			}
			else
			{
				Debug.Log("------net error 011");
				// On a failed request only the RandomUser flow shows a network-error popup. Any
				// other nextCmd leaves the screen unchanged.
				if (nextCmd == "RandomUser")
				{
					GameObject go = GameObject.Find("SocialMenu");
					go.GetComponent<SocialMenu>().OpenPopAlertNetError();
				}
				else
				{
					
				}
			}
		});
	}
	//012
	public static void CMD012(string user_id, string nextCmd)
	{
		isCMD012 = true;
		sb.Remove (0, sb.Length);
		// CMD012 sends only the user ID, with no separator.
		sb.Append (user_id);
		string[] service = new string[3];
		service [0] = "CMD012";
		string encoded = ZipCompBase64.GetBase64FromString (sb.ToString (), false);
		sb.Insert (0, "=");
		sb.Insert (0, service [0]);
		Debug.Log (sb.ToString ());
		
		sb.Remove (0, sb.Length);
		sb.Append ("param=");
		sb.Append (encoded);
		service [1] = sb.ToString ();
		HttpInstance.instance.getHttpContent (service, (value) => {
			isCMD012 = false;
			sb.Remove(0, sb.Length);
			sb.Append("012update ====");
			sb.Append(value.ToString().Trim());
			Debug.Log(sb.ToString());
			if(value != "error")
			{
				string[] ss = value.Split('|');
				// CODE_FRIENDSEARCH_END selects the friend-search flow on SocialMenu. Any other
				// nextCmd is handled as the message-menu flow.
				if(nextCmd == CODE_FRIENDSEARCH_END)
				{
					GameObject go = GameObject.Find("SocialMenu");
					if (ss[0].ToString().Trim() == "1012" || ss[0].ToString().Trim() == "1013" || ss[0].ToString().Trim() == "1014")
					{
						go.GetComponent<SocialMenu>().OpenPopAlertNetErrorCode (value.ToString().Trim());
						return;
					}
					else if(ss[0].ToString().Trim() == "0")
					{
						Debug.Log("nothing serch friend");
						go.GetComponent<SocialMenu>().OpenPopAlertNothingSearchFriend();
						return;
					}
					// Unlike randomUsers, the search list is emptied before each reply is parsed.
					UserData.Instance.searchUsers.Clear();
					// Search records have 8 fields: code, ID, hub UID, level, face URL, wins,
					// battles and comment. A count of 2 puts the second record's code at ss[9] and
					// its comment at ss[16].
					int lenSearch = int.Parse(ss[0]);
					for(int i = 0; i< lenSearch; i++)
					{
						string userCode = ss[i*8+1].ToString().Trim();
						bool isExist = false;
						// A result is dropped if its code is already in friendUsers or is the
						// player's own code.
						for(int j = 0; j <UserData.Instance.friendUsers.Count; j++)
						{
							if(userCode == UserData.Instance.friendUsers[j].userCode)
							{
								isExist = true;
								break;
							}	
						}							
						if(userCode == AppGlobals.USER_CODE )
						{
							isExist = true;
						}	
						if(!isExist)
						{
							NetData.UserData friend = new NetData.UserData();
							friend.userCode = ss[i*8+1].ToString().Trim();
							friend.userID = ss[i*8+2].ToString().Trim();
							friend.hubUID = ss [i * 8 + 3].ToString ().Trim ();
							friend.userLevel = int.Parse(ss[i*8+4].ToString().Trim());
							friend.faceImageUrl = ss[i*8+5].ToString().Trim();
							friend.userWin = int.Parse(ss[i*8+6].ToString().Trim());
							friend.userBattle = int.Parse(ss[i*8+7].ToString().Trim());
							friend.userComment = ss[i*8+8].ToString().Trim();
							UserData.Instance.searchUsers.Add(friend);
						}
					}
					if(UserData.Instance.searchUsers.Count>0)
					{
						// The first remaining result becomes the selected user and the other-user
						// info screen opens. When every result was filtered out, the "no friend
						// found" popup is shown instead.
						UserData.Instance.selectedNetUser = UserData.Instance.searchUsers[0];
						go.GetComponent<SocialMenu>().OpenOtherUserInfo(true);
					}
					else
					{
						go.GetComponent<SocialMenu>().OpenPopAlertNothingSearchFriend();
					}
				}
				else
				{
					// The message flow reads exactly one record from ss[1] to ss[8], whatever the
					// count in ss[0] says, as long as that count is not 0 or an error code.
					GameObject go = GameObject.Find("MessageMenu");
					if (ss[0].ToString().Trim() == "1012" || ss[0].ToString().Trim() == "1013" || ss[0].ToString().Trim() == "1014")
					{
						go.GetComponent<MessageMenu>().OpenPopAlertNetErrorCode (value.ToString().Trim());
						go.GetComponent<MessageMenu>().ResetMessageIndex ();
						return;
					}
					else if(ss[0].ToString().Trim() == "0")
					{
						go.GetComponent<MessageMenu>().RemoveMessage();
						return;
					}
					string userCode = ss[1].ToString().Trim();
					// A reply describing the player themself removes the message instead of
					// offering to add it as a friend.
					if(userCode == AppGlobals.USER_CODE )
					{
						go.GetComponent<MessageMenu>().RemoveMessage();
						return;
					}
					NetData.UserData friend = new NetData.UserData();
					friend.userCode = ss[1].ToString().Trim();
					friend.userID = ss[2].ToString().Trim();
					friend.hubUID = ss [3].ToString ().Trim ();
					friend.userLevel = int.Parse(ss[4].ToString().Trim());
					friend.faceImageUrl = ss[5].ToString().Trim();
					friend.userWin = int.Parse(ss[6].ToString().Trim());
					friend.userBattle = int.Parse(ss[7].ToString().Trim());
					friend.userComment = ss[8].ToString().Trim();
					// The user is stored in msgSelectedNetUser, separate from the social menu's
					// selectedNetUser, before the add-friend popup opens.
					UserData.Instance.msgSelectedNetUser = friend;
					go.GetComponent<MessageMenu>().OpenPopSelectAddFriend();
				}
			}
			else
			{
				Debug.Log("------net error 012");
				if(nextCmd == CODE_FRIENDSEARCH_END)
				{
					GameObject go = GameObject.Find("SocialMenu");
					go.GetComponent<SocialMenu>().OpenPopAlertNetError();
				}
				else
				{
					GameObject go = GameObject.Find("MessageMenu");
					go.GetComponent<MessageMenu>().OpenPopAlertNetError();
					go.GetComponent<MessageMenu>().ResetMessageIndex ();
				}
			}
		});
	}
	//013
	public static void CMD013(string table_id, string did, string session_key, GameObject target, string functionName)
	{
		isCMD013 = true;
		sb.Remove (0, sb.Length);
		// The payload is "table_id|did|session_key".
		sb.AppendFormat ("{0}|{1}|{2}", table_id, did, session_key);
		string[] service = new string[3];
		service [0] = "CMD013";
		string encoded = ZipCompBase64.GetBase64FromString (sb.ToString (), false);
		sb.Insert (0, "=");
		sb.Insert (0, service [0]);
		// Only the command name is logged here, so the payload with the session key does not reach
		// the log.
		Debug.Log (service [0]);
		
		sb.Remove (0, sb.Length);
		sb.Append ("param=");
		sb.Append (encoded);
		service [1] = sb.ToString ();
		HttpInstance.instance.getHttpContent (service, (value) => {
			isCMD013 = false;
			sb.Remove(0, sb.Length);
			sb.Append("013update ====");
			sb.Append(value.ToString().Trim());
			Debug.Log(sb.ToString());
			if(value != "error")
			{
				string[] ss = value.Split('|');
				// The reply is delivered by name through SendMessage on target. "1" and the codes
				// 1012, 1013, 1014, 0 and -1 pass through unchanged.
				if(ss[0].ToString().Trim() == "1")
				{
					target.SendMessage(functionName,ss[0].ToString().Trim());
				}
				else if (ss[0].ToString().Trim() == "1012" || ss[0].ToString().Trim() == "1013" || ss[0].ToString().Trim() == "1014" || ss[0].ToString().Trim() == "0" || ss[0].ToString().Trim() == "-1")
				{
					target.SendMessage(functionName, ss[0].ToString().Trim());
				}
				else
				{
					// Any other status, and a failed request, reaches the receiver as "0". The
					// receiver therefore cannot tell a server "0" from a failure.
					Debug.Log("------net error 013");
					target.SendMessage(functionName, "0");
				}
			}
			else
			{
				target.SendMessage(functionName, "0");
				Debug.Log("------net error 013");
			}
		});
	}
	//014
	public static void CMD014(string table_id, string friend_code, string hub_uid, string user_id, string nextCmd)
	{
		isCMD014 = true;
		sb.Remove (0, sb.Length);
		// The payload is "table_id|friend_code|hub_uid|user_id".
		sb.AppendFormat("{0}|{1}|{2}|{3}", table_id, friend_code, hub_uid, user_id);
		string[] service = new string[3];
		service [0] = "CMD014";
		string encoded = ZipCompBase64.GetBase64FromString (sb.ToString (), false);
		sb.Insert (0, "=");
		sb.Insert (0, service [0]);
		Debug.Log (sb.ToString ());
		
		sb.Remove (0, sb.Length);
		sb.Append ("param=");
		sb.Append (encoded);
		service [1] = sb.ToString ();
		HttpInstance.instance.getHttpContent (service, (value) => {
			isCMD014 = false;
			sb.Remove(0, sb.Length);
			sb.Append("014update ====");
			sb.Append(value.ToString().Trim());
			Debug.Log(sb.ToString());
			if(value != "error")
			{
				string[] ss = value.Split('|');
				// CODE_INFO_ADDFRIEND_END sends results to MainFriendInfo. Any other nextCmd sends
				// them to MessageMenu, which also has ResetMessageIndex called on every outcome.
				if(nextCmd == CODE_INFO_ADDFRIEND_END)
				{
					GameObject go = GameObject.Find("MainFriendInfo");
					if (ss[0].ToString().Trim() == "1012" || ss[0].ToString().Trim() == "1013" || ss[0].ToString().Trim() == "1014")
					{
						go.GetComponent<MainFriendInfo>().OpenPopAlertNetErrorCode (value.ToString().Trim());
						return;
					}
					else if (ss[0].ToString().Trim() == "9")
					{
						go.GetComponent<MainFriendInfo>().OpenPopLoginQuitFriendInfo();
						return;
					}
					else if(ss[0].ToString().Trim() == "100" || ss[0].ToString().Trim() == "300")//ok
					{
						go.GetComponent<MainFriendInfo>().OpenPopAlertAddComplate();
						return;
					}
					else if(ss[0].ToString().Trim() == "310")//이미 진구로 추가된 상태
					{
						// For status 310, the outcome depends on the local list. If friend_code is
						// already in friendUsers, the "already exists" popup is shown. Otherwise
						// the add is treated as complete.
						for(int i = 0; i < UserData.Instance.friendUsers.Count; i++)
						{
							if(UserData.Instance.friendUsers[i].userCode == friend_code)
							{
								go.GetComponent<MainFriendInfo>().OpenPopAlertFriendAddFailExist();
								return;
							}
						}
						go.GetComponent<MainFriendInfo>().OpenPopAlertAddComplate();
					}
					else
					{
						// Any other status clears isRandomUserPop and shows the raw reply through
						// the error-code popup.
						Debug.Log("nothing random friend");
						UserData.Instance.isRandomUserPop = false;
						go.GetComponent<MainFriendInfo>().OpenPopAlertNetErrorCode(value.ToString().Trim());
					}
				}
				else
				{
					GameObject go = GameObject.Find("MessageMenu");
					if (ss[0].ToString().Trim() == "1012" || ss[0].ToString().Trim() == "1013" || ss[0].ToString().Trim() == "1014")
					{
						go.GetComponent<MessageMenu>().OpenPopAlertNetErrorCode (value.ToString().Trim());
						go.GetComponent<MessageMenu>().ResetMessageIndex ();
						return;
					}
					else if (ss[0].ToString().Trim() == "9")
					{
						go.GetComponent<MessageMenu>().OpenPopLoginQuit();
						go.GetComponent<MessageMenu>().ResetMessageIndex ();
						return;
					}
					else if(ss[0].ToString().Trim() == "100" || ss[0].ToString().Trim() == "300")//ok
					{
						go.GetComponent<MessageMenu>().OpenPopAlertAddComplate();
						go.GetComponent<MessageMenu>().RemoveMessage();
						go.GetComponent<MessageMenu>().ResetMessageIndex ();
						return;
					}
					else if(ss[0].ToString().Trim() == "310")
					{
						// In the message flow, status 310 with the friend already in the list
						// shows the raw reply as an error code rather than an "already exists"
						// popup. Without the friend in the list, the message is removed as on
						// success.
						for(int i = 0; i < UserData.Instance.friendUsers.Count; i++)
						{
							if(UserData.Instance.friendUsers[i].userCode == friend_code)
							{
								go.GetComponent<MessageMenu>().OpenPopAlertNetErrorCode (value.ToString().Trim());
								return;
							}
						}
						go.GetComponent<MessageMenu>().OpenPopAlertAddComplate();
						go.GetComponent<MessageMenu>().RemoveMessage();
						go.GetComponent<MessageMenu>().ResetMessageIndex ();
					}
					else
					{
						Debug.Log("nothing random friend");
						UserData.Instance.isRandomUserPop = false;
						go.GetComponent<MessageMenu>().OpenPopAlertNetErrorCode (value.ToString().Trim());
						go.GetComponent<MessageMenu>().ResetMessageIndex ();
					}
				}
			}
			else
			{
				Debug.Log("------net error 014");
				if(nextCmd == CODE_INFO_ADDFRIEND_END)
				{
					GameObject go = GameObject.Find("MainFriendInfo");
					go.GetComponent<MainFriendInfo>().OpenPopAlertNetError();
				}
				else
				{
					GameObject go = GameObject.Find("MessageMenu");
					go.GetComponent<MessageMenu>().OpenPopAlertNetError();
					go.GetComponent<MessageMenu>().ResetMessageIndex ();
				}
			}
		});
	}
	//015
	public static void CMD015(string table_id, int page_idx, string next_cmd)
	{
		isCMD015 = true;
		sb.Remove (0, sb.Length);
		// The payload is "table_id|page_idx", for example "t1|0" for the first page.
		sb.AppendFormat ("{0}|{1}" ,table_id, page_idx);
		string[] service = new string[3];
		service [0] = "CMD015";
		string encoded = ZipCompBase64.GetBase64FromString (sb.ToString (), false);
		sb.Insert (0, "=");
		sb.Insert (0, service [0]);
		Debug.Log (sb.ToString ());
		
		sb.Remove (0, sb.Length);
		sb.Append ("param=");
		sb.Append (encoded);
		service [1] = sb.ToString ();
		HttpInstance.instance.getHttpContent (service, (value) => {
			isCMD015 = false;
			sb.Remove(0, sb.Length);
			sb.Append("015update ====");
			sb.Append(value.ToString().Trim());
			Debug.Log(sb.ToString());
			if(value != "error")
			{
				string[] ss = value.Split('|');
				// next_cmd is trimmed before comparing, so " social" also selects the SocialMenu
				// path. Values other than "social" and "battle" skip every UI step but still merge
				// friends and update friendPageIndex.
				if(next_cmd.Trim() == "social")
				{
					GameObject go = GameObject.Find("SocialMenu");
					if (ss[0].ToString().Trim() == "1012" || ss[0].ToString().Trim() == "1013" || ss[0].ToString().Trim() == "1014")
					{
						go.GetComponent<SocialMenu>().OpenPopAlertNetErrorCode (value.ToString().Trim());
						return;
					}
				}
				else if(next_cmd.Trim() == "battle")
				{
					GameObject go = GameObject.Find("BattleMenu");
					GameObject attackRoot = Utility.FindGameObject (go, "BattleMenuAttack(Clone)");
					Debug.Log("Battle root");
					// In the battle view, an error code first returns the attack view to its first
					// state and then shows the popup.
					if (ss[0].ToString().Trim() == "1012" || ss[0].ToString().Trim() == "1013" || ss[0].ToString().Trim() == "1014")
					{
						attackRoot.GetComponent<BattleMenuAttackManager>().SetFirstState();
						attackRoot.GetComponent<BattleMenuAttackManager>().OpenPopAlertNetErrorCode (value.ToString().Trim());
						return;
					}
				}
				else
				{
				}
				List<NetData.UserData> addTempUsers = new List<NetData.UserData> ();
				// Each friend record has 15 fields: code, ID, MAC, OS, hub UID, country, gender,
				// level, wins, battles, comment, face URL, favorite, push flag and a date. The
				// second record starts at ss[16].
				int lenFriend = int.Parse(ss[0]);
				for(int i = 0; i< lenFriend; i++)
				{
					NetData.UserData friend = new NetData.UserData();
					friend.userCode = ss[i*15+1].ToString().Trim();
					bool isExist = false;
					// Friends already in friendUsers are skipped by trimmed code. This stops
					// repeated pages from adding duplicates.
					for(int k = 0; k < UserData.Instance.friendUsers.Count; k++)
					{
						if(UserData.Instance.friendUsers[k].userCode.Trim() == friend.userCode.Trim())
						{
							isExist = true;
							break;
						}
					}
					if(!isExist)
					{
						friend.userID = ss[i*15+2].ToString().Trim();
						friend.macAddress = ss[i*15+3].ToString().Trim();
						friend.os = ss[i*15+4].ToString().Trim();
						friend.hubUID = ss [i * 15 + 5].ToString ().Trim ();
						friend.country = ss [i * 15 + 6].ToString ().Trim ();
						friend.gender = ss[i*15+7].ToString().Trim();
						friend.userLevel = int.Parse(ss[i*15+8].ToString().Trim());
						friend.userWin = int.Parse(ss[i*15+9].ToString().Trim());
						friend.userBattle = int.Parse(ss[i*15+10].ToString().Trim());
						friend.userComment = ss[i*15+11].ToString().Trim();
						friend.faceImageUrl = ss[i*15+12].ToString().Trim();
						friend.favorite = int.Parse (ss [i * 15 + 13].ToString ().Trim ());
						// A push field of 0 means push is enabled. Any other integer disables it.
						if(int.Parse (ss [i * 15 + 14].ToString ().Trim ()) == 0)
						{
							friend.isPush = true;
						}
						else
						{
							friend.isPush = false;
						}

						string potionDate = "00000000";//"20140312"
						// The date keeps characters 0 to 3, 5 and 6, and 8 and 9, dropping the
						// separators. For example, "2015-07-04 10:00" becomes "20150704". Shorter
						// values keep the all-zero default.
						if(ss[i*15+15].ToString().Trim() != null && ss[i*15+15].ToString().Length >= 10)
						{
							potionDate = ss[i*15+15].ToString().Trim().Substring(0,4);
							potionDate += ss[i*15+15].ToString().Trim().Substring(5,2);
							potionDate += ss[i*15+15].ToString().Trim().Substring(8,2);
						}
						
						
						friend.lastPotionDate = potionDate;
						addTempUsers.Add (friend);
					}
				}

				// Parsed friends are copied field by field into new objects and only then appended
				// to friendUsers.
				for(int i =0; i < addTempUsers.Count; i++)
				{
					NetData.UserData friend = new NetData.UserData();
					friend.userCode = addTempUsers[i].userCode;
					friend.userID = addTempUsers[i].userID;
					friend.macAddress = addTempUsers[i].macAddress;
					friend.os = addTempUsers[i].os;
					friend.hubUID = addTempUsers[i].hubUID;
					friend.country = addTempUsers[i].country;
					friend.gender = addTempUsers[i].gender;
					friend.userLevel = addTempUsers[i].userLevel;
					friend.userWin = addTempUsers[i].userWin;
					friend.userBattle = addTempUsers[i].userBattle;
					friend.userComment = addTempUsers[i].userComment;
					friend.faceImageUrl = addTempUsers[i].faceImageUrl;
					friend.favorite = addTempUsers[i].favorite;
					friend.isPush = addTempUsers[i].isPush;
					friend.lastPotionDate = addTempUsers[i].lastPotionDate;

					UserData.Instance.friendUsers.Add(friend);
				}
				addTempUsers.Clear ();

				// Only the social flow restores the cure, support and steal counters from local
				// storage. A saved value of "0" means nothing is stored.
				if(next_cmd.Trim() == "social")
				{
					//Local Data Setting
					string getFriendData = SaveManager.LoadFriendDatas();
					if(getFriendData != "0")
					{
						// The saved text is a count followed by ';'-separated entries. Each entry
						// is parsed with '^' as its field separator.
						string[] setDatas = getFriendData.Split(';');						
						int getLen = int.Parse(setDatas[0]);
						if(getLen > 0)
						{
							List<NetData.UserData> tempLocalFriendUsers = new List<NetData.UserData>();
							for(int i =0; i < getLen; i++)
							{
								tempLocalFriendUsers.Add(SaveManager.ReturnStringToFriendData(setDatas[i+1],'^'));
							}
							
							for(int i = 0; i < tempLocalFriendUsers.Count; i++)
							{
								for(int j = 0; j < UserData.Instance.friendUsers.Count; j++)
								{
									if(tempLocalFriendUsers[i].userCode == UserData.Instance.friendUsers[j].userCode)
									{
										// The counters are read, changed and then written back
										// into the list slot, so the update lands in friendUsers
										// itself.
										NetData.UserData user =  UserData.Instance.friendUsers[j];
										user.cureCount = tempLocalFriendUsers[i].cureCount;
										user.supportCount = tempLocalFriendUsers[i].supportCount;
										user.stealCount = tempLocalFriendUsers[i].stealCount;
										UserData.Instance.friendUsers[j] = user;
										break;
									}
								}
							}
							tempLocalFriendUsers.Clear();
							tempLocalFriendUsers = null;
						}
					}
				}

			

				
				// Once per day of the month, every friend's counters reset to cure 2, support 2
				// and steal 1. The day is recorded only when the list is non-empty, so with no
				// friends the reset is tried again on the next reply.
				if(UserData.Instance.socialUpdateDay != UserData.Instance.NowTime ().Day)
				{
					if(UserData.Instance.friendUsers != null && UserData.Instance.friendUsers.Count > 0)
					{
						UserData.Instance.socialUpdateDay = UserData.Instance.NowTime ().Day;
						
						for(int i =0; i < UserData.Instance.friendUsers.Count; i++)
						{
							NetData.UserData user =  UserData.Instance.friendUsers[i];
							
							user.cureCount = 2;
							user.supportCount = 2;
							user.stealCount = 1;
							UserData.Instance.friendUsers[i] = user;
						}
						sb.Remove (0, sb.Length);
					}
				}
				// Saving happens after the merge and the daily reset, so the stored counters
				// include both.
				if(next_cmd.Trim() == "social")
				{
					SaveManager.SaveFriendDatas();
				}
				if(next_cmd.Trim() == "social")
				{
					GameObject s_go = GameObject.Find("SocialMenu");
					if(s_go != null)
					{
						s_go.GetComponent<SocialMenu>().InitFriendList();
					}
				}
				else if(next_cmd.Trim() == "battle")
				{
					GameObject b_go = GameObject.Find("BattleMenu");
					if(b_go != null)
					{
						GameObject attackRoot = Utility.FindGameObject (b_go, "BattleMenuAttack(Clone)");
						if(attackRoot != null)
						{
							attackRoot.GetComponent<BattleMenuAttackManager>().InitAttackViewFriendList();
							attackRoot.GetComponent<BattleMenuAttackManager>().InitFriends();
							// isBattleRoot is cleared only after the attack view's friend list has
							// been rebuilt.
							UserData.Instance.isBattleRoot = false;
						}
					}
				}
				else
				{
				}
				// friendPageIndex is the integer division of the friend count by 20. For example,
				// 45 friends give 2 and 19 give 0.
				UserData.Instance.friendPageIndex = UserData.Instance.friendUsers.Count / 20;
			}
			else
			{
				Debug.Log("------net error 015");
				if(next_cmd.Trim() == "social")
				{
					GameObject go = GameObject.Find("SocialMenu");
					go.GetComponent<SocialMenu>().OpenPopAlertNetError();
				}
				else if(next_cmd.Trim() == "battle")
				{
					GameObject go = GameObject.Find("BattleMenu");
					GameObject attackRoot = Utility.FindGameObject (go, "BattleMenuAttack(Clone)");
					attackRoot.GetComponent<BattleMenuAttackManager>().OpenPopAlertNetError();
				}
				else
				{
				}
			}
		});
	}
	//016
	public static void CMD016(string table_id, string friend_code)
	{
		isCMD016 = true;
		sb.Remove (0, sb.Length);
		// The payload is "table_id|friend_code".
		sb.AppendFormat ("{0}|{1}", table_id, friend_code);
		string[] service = new string[3];
		service [0] = "CMD016";
		string encoded = ZipCompBase64.GetBase64FromString (sb.ToString (), false);
		sb.Insert (0, "=");
		sb.Insert (0, service [0]);
		Debug.Log (sb.ToString ());
		
		sb.Remove (0, sb.Length);
		sb.Append ("param=");
		sb.Append (encoded);
		service [1] = sb.ToString ();
		HttpInstance.instance.getHttpContent (service, (value) => {
			isCMD016 = false;
			sb.Remove(0, sb.Length);
			sb.Append("016update ====");
			sb.Append(value.ToString().Trim());
			Debug.Log(sb.ToString());
			if(value != "error")
			{
				string[] ss = value.Split('|');
				GameObject go = GameObject.Find("MainFriendInfo");
				// Status 9 opens the login-quit popup. Status 0 clears isRandomUserPop and shows
				// the raw reply as an error code. Any other status not in 1012 to 1014 counts as a
				// completed delete.
				if (ss[0].ToString().Trim() == "1012" || ss[0].ToString().Trim() == "1013" || ss[0].ToString().Trim() == "1014")
				{
					go.GetComponent<MainFriendInfo>().OpenPopAlertNetErrorCode (value.ToString().Trim());
					return;
				}
				else if (ss[0].ToString().Trim() == "9")
				{
					go.GetComponent<MainFriendInfo>().OpenPopLoginQuitFriendInfo();
					return;
				}
				else if(ss[0].ToString().Trim() == "0")
				{
					Debug.Log("nothing random friend");
					UserData.Instance.isRandomUserPop = false;
					go.GetComponent<MainFriendInfo>().OpenPopAlertNetErrorCode(value.ToString().Trim());
				}
				else
				{
					go.GetComponent<MainFriendInfo>().SetFriendDeleteComplate();
				}
			}
			else
			{
				Debug.Log("------net error 016");
				// A failed request always shows the network-error popup on MainFriendInfo, because
				// CMD016 has no nextCmd to pick another screen.
				GameObject go = GameObject.Find("MainFriendInfo");
				go.GetComponent<MainFriendInfo>().OpenPopAlertNetError();
			}
		});
	}
}
