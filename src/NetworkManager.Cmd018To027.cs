/*
 * Sends message, visit, town-entry, defense-log, item-gift, account, push-token, push-send and
 * push-setting requests to the game server, and routes each reply to the scene object that asked
 * for it. Each command raises its isCMD flag, encodes its fields through ZipCompBase64 and sends
 * them as "param=<encoded>" through HttpInstance. All commands but CMD026 build those fields,
 * joined with '|', in the shared static builder sb. Each callback clears the flag, takes an exact
 * "error" reply as a transport failure, and otherwise splits the reply on '|' and branches on
 * field 0. CMD019 chains into CMD021, which chains into CMD034, and a battle-message CMD018 can
 * chain into CMD010.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public static partial class NetworkManager
{
	
	// ==================================================== NetCmd 018 : Msg작성하기 ====================================================
	
	public static void CMD018(int msg_type, string sender_id, string sender_code, string receiver_code, string msg, string info, string date, string friend_table_id, string nextCmd)
	{		
		// Marks the CMD018 request as pending; the callback clears it as its first step, on
		// success and on failure.
		isCMD018 = true;
		
		// Empties the shared builder, which may still hold text from an earlier command or
		// callback.
		sb.Remove(0, sb.Length);
		// Request fields in server order: msg_type 2, sender "a", code "b", receiver "c", text
		// "hi", info "x", date "d" and friend table "7" become "2|a|b|c|hi|x|d|7".
		sb.AppendFormat("{0}|{1}|{2}|{3}|{4}|{5}|{6}|{7}", msg_type, sender_id, sender_code, receiver_code, msg, info, date, friend_table_id);
			
		string[] protocol = new string[3];  //0:protocol, 1:Request Parms, 2: Response string  
		
		protocol[0] = "CMD018";
		// Encoded before the prefix below is inserted, so only the bare field string goes into the
		// request.
		string base64SendString = ZipCompBase64.GetBase64FromString(sb.ToString(), false);
		
		// Prefixes "CMD018=" only for the log line; the builder is emptied right after, so the
		// prefix is never sent.
		sb.Insert(0, "=");
		sb.Insert(0, protocol[0]);
		
		Debug.Log(sb.ToString());
		
		sb.Remove(0, sb.Length);
		// Reuses sb to build the form body "param=<encoded>", which becomes protocol[1].
		sb.Append("param=");
		sb.Append(base64SendString);

		protocol[1] = sb.ToString(); //Request Parms Set
		
		// Runs when the HTTP reply arrives; value is the raw response text, or "error" on a
		// transport failure.
		HttpInstance.instance.getHttpContent(protocol, delegate(string value) {
			isCMD018 = false;
			// The callback reuses the shared sb for its log line and replaces whatever it held.
			sb.Remove(0, sb.Length);
			sb.Append("018update ====");
			sb.Append(value.ToString().Trim());
			Debug.Log(sb.ToString());
			
			if(value != "error")
			{
				// Field 0 is the result code that every branch below tests; where an error popup
				// is shown, it gets the whole trimmed reply.
				string[] returnDatas = value.Split('|');			

				// nextCmd chooses which scene object receives the result; a value that matches
				// none of the branches below gets no UI reaction.
				if (nextCmd == CODE_BATTLE_MSG)
				{
					Debug.Log("account->cmd018->cmd010 root");
					// Looked up before the result is known, though only the failure branch uses
					// it.
					GameObject btlControl = GameObject.Find("BattleControl");
					// Result "1" chains straight into CMD010. It sends the current level, win and
					// battle counts, gold, stars, potions, social value, comment and freshly
					// serialized user and character-item save strings, with CODE_BATTLE_TO_TOWN as
					// the next step.
					if (returnDatas[0].ToString().Trim() == "1")
					{
						string saveNetUser = SaveManager.GetSaveNetUserData();
						string saveCharItem = SaveManager.GetSaveNetCharItemData();
						
						CMD010(AppGlobals.USER_FACE_URL, UserData.Instance.getUserLevel(), AppGlobals.USER_WIN, AppGlobals.USER_BATTLE, 
								UserData.Instance.getUserGold(), UserData.Instance.getUserStar(), UserData.Instance.getUserPotion(), UserData.Instance.userSocial, AppGlobals.USER_COMMENT, saveNetUser, saveCharItem, CODE_BATTLE_TO_TOWN, null, string.Empty);
					}
					else if (returnDatas[0].ToString().Trim() == "9")
					{
					}
					else
					{
						// Any code other than 1 or 9, including 1012 to 1014, opens the account
						// retry popup.
						btlControl.GetComponent<BattleControl>().OpenPopSelectNetErrorCmd018Account();
					}
				}
				else if (nextCmd == "PotionAtk") 
				{
					Debug.Log("btlAtkMenu gift potion->cmd018 root");
					GameObject btlMenu = GameObject.Find("BattleMenu");
					GameObject btlMenuAtk = Utility.FindGameObject(btlMenu, "BattleMenuAttack(Clone)");
					// Codes 1012, 1013, 1014 and 0 all open the same alert, which receives the
					// full trimmed reply rather than the bare code.
					if (returnDatas[0].ToString().Trim() == "1012" || returnDatas[0].ToString().Trim() == "1013" || returnDatas[0].ToString().Trim() == "1014")
					{
						btlMenuAtk.GetComponent<BattleMenuAttackManager>().OpenPopAlertNetErrorCode(value.ToString().Trim());						
					}
					else if (returnDatas[0].ToString().Trim() == "0")
					{
						btlMenuAtk.GetComponent<BattleMenuAttackManager>().OpenPopAlertNetErrorCode(value.ToString().Trim());
					}
					else if (returnDatas[0].ToString().Trim() == "9")
					{
						// Code 9 is answered with the attack menu's login-quit popup.
						btlMenuAtk.GetComponent<BattleMenuAttackManager>().OpenPopLoginQuitAttackMenu();
						
					}
					else
					{
						// Any other code counts as a delivered potion: the success popup opens and
						// the social value is changed by 1.
						btlMenuAtk.GetComponent<BattleMenuAttackManager>().OpenPopSuccessSendPotion();
						UserData.Instance.UserSocialChange(1);
					}
				}
				else if (nextCmd == "PotionSocial") 
				{
					Debug.Log("social gift potion->cmd018 root");
					// Same result mapping as the attack-menu potion gift, but aimed at the
					// SocialMenu object.
					GameObject snMenu = GameObject.Find("SocialMenu");
					if (returnDatas[0].ToString().Trim() == "1012" || returnDatas[0].ToString().Trim() == "1013" || returnDatas[0].ToString().Trim() == "1014")
					{
						snMenu.GetComponent<SocialMenu>().OpenPopAlertNetErrorCode(value.ToString().Trim());						
					}
					else if (returnDatas[0].ToString().Trim() == "0")
					{
						snMenu.GetComponent<SocialMenu>().OpenPopAlertNetErrorCode(value.ToString().Trim());
					}
					else if (returnDatas[0].ToString().Trim() == "9")
					{
						snMenu.GetComponent<SocialMenu>().OpenPopLoginQuitSocialMenu();
						
					}
					else
					{
						snMenu.GetComponent<SocialMenu>().OpenPopSuccessSendPotion();
						UserData.Instance.UserSocialChange(1);
					}
				}
				else if (nextCmd == "MSG")         
				{
					// Plain message send: on success the message window closes and the
					// send-message quest action fires.
					GameObject msgObj = GameObject.Find("MainMessage");
					if (returnDatas[0].ToString().Trim() == "1012" || returnDatas[0].ToString().Trim() == "1013" || returnDatas[0].ToString().Trim() == "1014")
					{
						msgObj.GetComponent<MainMessage>().OpenPopAlertNetErrorCode(value.ToString().Trim());						
					}
					else if (returnDatas[0].ToString().Trim() == "0")
					{
						msgObj.GetComponent<MainMessage>().OpenPopAlertNetErrorCode(value.ToString().Trim());
					}
					else if (returnDatas[0].ToString().Trim() == "9")
					{
						msgObj.GetComponent<MainMessage>().OpenPopLoginQuitMainMessage();					
					}
					else
					{
						msgObj.GetComponent<MainMessage>().SetClose();
						QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAS_SendMsg);
					}
				}
				else if (nextCmd == "SOCIAL")
				{
					// Neighbor actions from the map UI; the success branch chooses its work by
					// msg_type, not by the reply.
					GameObject mainUIMgr = GameObject.Find("Map Main UI");
					if (returnDatas[0].ToString().Trim() == "1012" || returnDatas[0].ToString().Trim() == "1013" || returnDatas[0].ToString().Trim() == "1014")
					{
						mainUIMgr.GetComponent<MapUIManager>().OpenPopAlertNetErrorCode(value.ToString().Trim());						
					}
					else if (returnDatas[0].ToString().Trim() == "0")
					{
						mainUIMgr.GetComponent<MapUIManager>().OpenPopAlertNetErrorCode(value.ToString().Trim());
					}
					else if (returnDatas[0].ToString().Trim() == "9")
					{
						mainUIMgr.GetComponent<MapUIManager>().OpenPopLoginQuitMapUIMgr();					
					}
					else
					{
						// Types 2, 3 and 4 each reduce their own remaining count on MapUIManager
						// and fire the matching quest action; other types succeed with no local
						// change.
						if (msg_type == 2)
						{
							Debug.Log("Support success social P. +1");
							mainUIMgr.GetComponent<MapUIManager>().SubSupportCount();
							QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAS_Neighbor_Support);
						}
						else if (msg_type == 3)
						{
							Debug.Log("Care success social P. +1");
							mainUIMgr.GetComponent<MapUIManager>().SubCareCount();
							QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAS_Neighbor_Care);
						}
						else if (msg_type == 4)
						{
							Debug.Log("Steal success social P. -1");
							mainUIMgr.GetComponent<MapUIManager>().SubStealCount();
							QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAS_Neighbor_Steal);
						}					
					}
				}
			}
			else
			{
				// Transport failure: each nextCmd target shows its generic network error popup,
				// and unmatched values do nothing.
				Debug.Log("------net error 018");
				
				if (nextCmd == CODE_BATTLE_MSG)
				{
					GameObject btlControl = GameObject.Find("BattleControl");
					btlControl.GetComponent<BattleControl>().OpenPopSelectNetErrorCmd018Account();
				}
				else if (nextCmd == "PotionAtk") 
				{
					GameObject btlMenu = GameObject.Find("BattleMenu");
					GameObject btlMenuAtk = Utility.FindGameObject(btlMenu, "BattleMenuAttack(Clone)");
					btlMenuAtk.GetComponent<BattleMenuAttackManager>().OpenPopAlertNetError();
				}
				else if (nextCmd == "PotionSocial") 
				{
					GameObject snMenu = GameObject.Find("SocialMenu");				
					snMenu.GetComponent<SocialMenu>().OpenPopAlertNetError();
				}
				else if (nextCmd == "MSG")         
				{
					GameObject msgObj = GameObject.Find("MainMessage");
					msgObj.GetComponent<MainMessage>().OpenPopAlertNetError();
				}
				else if (nextCmd == "SOCIAL")
				{
					GameObject mainUIMgr = GameObject.Find("Map Main UI");
					mainUIMgr.GetComponent<MapUIManager>().OpenPopAlertNetError();
				}
			}
		});
	}
	
	
	// ==================================================== NetCmd 019 : Msg확인하기 ====================================================
	
	public static void CMD019()
	{
		// Marks the request as pending until the callback runs; the request body is the constant
		// "0".
		isCMD019 = true;
		
		sb.Remove(0, sb.Length);
		sb.Append("0");
			
		string[] protocol = new string[3];  //0:protocol, 1:Request Parms, 2: Response string  
			
		protocol[0] = "CMD019";
		string base64SendString = ZipCompBase64.GetBase64FromString(sb.ToString(), false);
		
		sb.Insert(0, "=");
		sb.Insert(0, protocol[0]);
		
		Debug.Log(sb.ToString());
		sb.Remove(0, sb.Length);
		sb.Append("param=");
		sb.Append(base64SendString);
		
		protocol[1] = sb.ToString(); //Request Parms Set		
		
		HttpInstance.instance.getHttpContent(protocol, delegate(string value) {
			isCMD019 = false;
			sb.Remove(0, sb.Length);
			sb.Append("019update ====");
			sb.Append(value.ToString().Trim());
			Debug.Log(sb.ToString());
			
			if(value != "error")
			{
				string[] returnDatas = value.Split('|');			
				
				//메시지테이블 로드
				SaveManager.LoadMessages(true);
				// Both stored message tables are reloaded before any result check, with the same
				// true and false keys that SaveMessages uses below, so new messages are appended
				// to what was saved earlier.
				SaveManager.LoadMessages(false);
				
				if (returnDatas[0].ToString().Trim() == "1012" || returnDatas[0].ToString().Trim() == "1013" || returnDatas[0].ToString().Trim() == "1014")
				{
					// Codes 1012 to 1014 drop the logged-in state before any popup is chosen.
					UserData.Instance.isLogIn = false;
					// isGameReload chooses the handler: false means the Title object shows the
					// error code, true means MapSwapLoader offers a retry; if the object is not
					// found, nothing is shown.
					if (!AppGlobals.isGameReload)
					{
//						Title 씬
						GameObject titleObj = GameObject.Find("Title");
						if (titleObj != null)
						{
							titleObj.GetComponent<TitleMenu>().OpenAlertPopNetErrorCode(value.ToString().Trim());
						}
					}
					else
					{
//						MapSwap 씬
						GameObject reloadObj = GameObject.Find("MapSwapLoader");
						if (reloadObj != null)
						{
							reloadObj.GetComponent<MapSwapLoader>().OpenPopNetErrorRetry();
						}
					}
					
				}
				else if (returnDatas[0].ToString().Trim() == "0")
				{
					// Code 0 means no new messages: the flow continues to CMD021 and the
					// battle-message timer restarts.
					Debug.Log("cmd019->cmd021 root:1");
					CMD021();
					UserData.Instance.btlMsgTimer = Time.time + UserData.Instance.btlMsgTimerGap;
				}
				else
				{
					// Otherwise field 0 is the message count N, and message i fills fields i*6+1
					// to i*6+6: type, sender id, sender code, text, info, date. For N = 2 the
					// reply has 13 fields and the second message reads fields 7 to 12.
					int totalReturnCount = int.Parse(returnDatas[0]);
					for(int i = 0; i < totalReturnCount; i++) 
					{
						NetData.MsgData tData = new NetData.MsgData();
						tData.msgType = returnDatas[i*6+1].ToString().Trim();
						tData.senderID = returnDatas[i*6+2].ToString().Trim();
						tData.senderCode = returnDatas[i*6+3].ToString().Trim();
						tData.message = returnDatas[i*6+4].ToString().Trim();
						tData.info = returnDatas[i*6+5].ToString().Trim();
						tData.sendDate = returnDatas[i*6+6].ToString().Trim();
						
						// Type "5" messages go to the battle log; every other type goes to the
						// inbox and sets the new-message flag.
						if (tData.msgType == "5")
						{
							UserData.Instance.btlMessages.Add(tData);
						}
						else
						{
							UserData.Instance.messages.Add(tData);
							UserData.Instance.IsNewMessage = true;
						}
					}
					
					// Debug dump of the type of every stored message in both lists, for example
					// "btlMessages=5|5|messages=1|2|".
					sb.Remove(0, sb.Length);
					sb.Append("btlMessages=");
					for(int i = 0; i < UserData.Instance.btlMessages.Count; i++)
					{
						sb.Append(UserData.Instance.btlMessages[i].msgType);
						sb.Append("|");
					}
					sb.Append("messages=");
					for(int i = 0; i < UserData.Instance.messages.Count; i++)
					{
						sb.Append(UserData.Instance.messages[i].msgType);
						sb.Append("|");
					}
					Debug.Log(sb.ToString());
					
					// Each list is saved only when it is non-empty; the battle timer restarts only
					// when battle messages exist.
					if (UserData.Instance.btlMessages.Count > 0)
					{
						Debug.Log("btl msg save..");
						SaveManager.SaveMessages(true);
						UserData.Instance.btlMsgTimer = Time.time + UserData.Instance.btlMsgTimerGap;
					}
					if (UserData.Instance.messages.Count > 0)
					{
						Debug.Log("msg save..");
						SaveManager.SaveMessages(false);
					}				
					
					Debug.Log("cmd019->cmd021 root:2");
					// Both success paths end in CMD021, whose success in turn calls CMD034.
					CMD021();
					
					
				}
			}
			else
			{
				Debug.Log("------net error 019");
				
				// A transport failure also drops the logged-in state, then makes the same Title or
				// MapSwapLoader popup choice.
				UserData.Instance.isLogIn = false;
				
				if (!AppGlobals.isGameReload)
				{
//						Title 씬
					GameObject titleObj = GameObject.Find("Title");
					if (titleObj != null)
					{
						titleObj.GetComponent<TitleMenu>().OpenAlertPopNetError();
					}
				}
				else
				{
//						MapSwap 씬
					GameObject reloadObj = GameObject.Find("MapSwapLoader");
					if (reloadObj != null)
					{
						reloadObj.GetComponent<MapSwapLoader>().OpenPopNetErrorRetry();
					}
				}
			}
		});
	}
	
	
	// ==================================================== NetCmd 020 : 유저로비에서 간편망원경으로 유저방문하기, userface visit 위치 밖에 있을 경우 이곳을 통함 ================================
	
	public static void CMD020(string user_code, string friend_table_id, int visit_count, string user_id)
	{
		// Marks the visit request as pending until the callback runs.
		isCMD020 = true;
		
		sb.Remove(0, sb.Length);
		// Fields in order: user_code, friend_table_id, visit_count, user_id; for example
		// "u1|7|3|id".
		sb.AppendFormat("{0}|{1}|{2}|{3}", user_code, friend_table_id, visit_count, user_id);
			
		string[] protocol = new string[3];  //0:protocol, 1:Request Parms, 2: Response string   
			
		protocol[0] = "CMD020";
		string base64SendString = ZipCompBase64.GetBase64FromString(sb.ToString(), false);
		
		sb.Insert(0, "=");
		sb.Insert(0, protocol[0]);
		
		Debug.Log(sb.ToString());
		sb.Remove(0, sb.Length);
		sb.Append("param=");
		sb.Append(base64SendString);

		protocol[1] = sb.ToString(); //Request Parms Set
		
		HttpInstance.instance.getHttpContent(protocol, delegate(string value) {
			isCMD020 = false;
			sb.Remove(0, sb.Length);
			sb.Append("020update ====");
			sb.Append(value.ToString().Trim());
			Debug.Log(sb.ToString());
			
			if(value != "error")
			{
				string[] returnDatas = value.Split('|');
				
				GameObject mainUIObj = GameObject.Find("Map Main UI");
				// Guard before any indexing: a reply with fewer than four fields, or with an error
				// code, shows the error popup and stops.
				if (returnDatas.Length < 4 || returnDatas[0].ToString().Trim() == "1012" || returnDatas[0].ToString().Trim() == "1013" || returnDatas[0].ToString().Trim() == "1014")
				{
					mainUIObj.GetComponent<MapUIManager>().OpenPopAlertNetErrorCode(value.ToString().Trim());					
					return;
				}
					// Any response that is not 1012-1014 and carries the header fields is handled
					// as a successful visit. A lone result code such as "0" or "9" shows the error popup.
					UserData.Instance.isVisit = true;
					// Copies the current net-user selection into the visit slots before the scene
					// change.
					UserData.Instance.selectedVisitUser = UserData.Instance.selectedNetUser;
					UserData.Instance.selectedVisitUserIdx = UserData.Instance.selectedNetUserIdx; // 친구 플레이타운에서 돌아왔을 때를 대비해서
					
					// The header holds the hub id in field 0, map data in field 2 and the
					// visit-message count in field 3. Message i then fills fields 3+i*6+1 to
					// 3+i*6+6, so the first message uses fields 4 to 9.
					int totalReturnCount = int.Parse(returnDatas[3]);					
					for(int i = 0; i < totalReturnCount; i++) 
					{
						NetData.MsgData tData = new NetData.MsgData();
	
						tData.msgType = returnDatas[3+i*6+1].ToString().Trim();
						tData.senderID = returnDatas[3+i*6+2].ToString().Trim();
						tData.senderCode = returnDatas[3+i*6+3].ToString().Trim();
						tData.message = returnDatas[3+i*6+4].ToString().Trim();
						tData.info = returnDatas[3+i*6+5].ToString().Trim();
						tData.sendDate = returnDatas[3+i*6+6].ToString().Trim();
						
						// visitMessages is only appended to here, never cleared.
						UserData.Instance.visitMessages.Add(tData);
					}
										
					
					// Finds the first friend whose userCode matches the selected user, raises its
					// favorite count, refreshes its hubUID from field 0, and stops at that match.
					for(int i = 0; i < UserData.Instance.friendUsers.Count; i++)
					{
						if (UserData.Instance.friendUsers[i].userCode == UserData.Instance.selectedNetUser.userCode)
						{
							NetData.UserData tUser = UserData.Instance.friendUsers[i];
							
							tUser.favorite++;
							//hubUID 비교해서 다르면 넣기							
							if (tUser.hubUID != returnDatas[0].ToString().Trim())
							{
								tUser.hubUID = returnDatas[0].ToString().Trim();
							}
							
							// Writing the edited copy back at the same index keeps the change in
							// the list, even if NetData.UserData is a value type.
							UserData.Instance.friendUsers[i] = tUser;
							break;
						}
					}
					
					// Quest Action
					if (UserData.Instance.friendInfoType.Trim() == "random")
					{
						// The random-visit quest action fires only when the friend list came from
						// the "random" source.
						QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAS_RandFriend_Visit);
					}
					
					// "-1" in field 2 means there is no map data, so buildings are reset instead
					// of loaded.
					if (returnDatas[2].ToString().Trim() != "-1")
					{
						SaveManager.LoadNetMapData(returnDatas[2].ToString().Trim());
					}
					else
					{
						BuildingManager.Instance.Reset();
					}
					
					// Set before the load so that the AOH_MapSwap scene starts in town-swap mode.
					MapSwapLoader.loadingViewMode = MapSwapLoader.LoadingViewMode.TownSwap;
					Application.LoadLevel("AOH_MapSwap");
			}
			else
			{
				Debug.Log("------net error 020");
				GameObject mainUIObj = GameObject.Find("Map Main UI");
				// A transport failure shows the visit-failed popup rather than the generic error
				// alert.
				mainUIObj.GetComponent<MapUIManager>().OpenPopAlertVisitFail();
			}
		});
	}
	
	
	// ==================================================== NetCmd 021 : 타운로비에서 유저플레이타운진입시 필요 정보 가져오기 ====================
	
	public static void CMD021()
	{
		// Marks the town-entry request as pending; the body is the constant "0".
		isCMD021 = true;
		
		sb.Remove(0, sb.Length);
		sb.Append("0");
		
		string[] protocol = new string[3];  //0:protocol, 1:Request Parms, 2: Response string
			
		protocol[0] = "CMD021";
		string base64SendString = ZipCompBase64.GetBase64FromString(sb.ToString(), false);
		
		sb.Insert(0, "=");
		sb.Insert(0, protocol[0]);
		
		Debug.Log(sb.ToString());
		sb.Remove(0, sb.Length);
		sb.Append("param=");
		sb.Append(base64SendString);

		protocol[1] = sb.ToString(); //Request Parms Set
		HttpInstance.instance.getHttpContent(protocol, delegate(string value) {
			isCMD021 = false;
			sb.Remove(0, sb.Length);
			sb.Append("021update ====");
			sb.Append(value.ToString().Trim());
			Debug.Log(sb.ToString());
			
			if(value != "error")
			{
				string[] returnDatas = value.Split('|');			
				
				// Codes 1012 to 1014 make the same Title or MapSwapLoader popup choice as CMD019,
				// but here isLogIn is left as it is.
				if (returnDatas[0].ToString().Trim() == "1012" || returnDatas[0].ToString().Trim() == "1013" || returnDatas[0].ToString().Trim() == "1014")
				{
//					Title 씬
					if (!AppGlobals.isGameReload)
					{
						GameObject titleObj = GameObject.Find("Title");
						if (titleObj != null)
						{
							titleObj.GetComponent<TitleMenu>().OpenAlertPopNetErrorCode(value.ToString().Trim());
						}
					}
					else
					{
//						MapSwap 씬
						GameObject reloadObj = GameObject.Find("MapSwapLoader");
						if (reloadObj != null)
						{
							reloadObj.GetComponent<MapSwapLoader>().OpenPopNetErrorRetry();
						}
					}
				}
				else
				{
					// Any other reply, including 0, continues the startup chain with CMD034 and
					// the user name.
					CMD034(UserData.Instance.userName);
				}
			}
			else
			{
				Debug.Log("------net error 021");
				
				if (!AppGlobals.isGameReload)
				{
//						Title 씬
					GameObject titleObj = GameObject.Find("Title");
					if (titleObj != null)
					{
						titleObj.GetComponent<TitleMenu>().OpenAlertPopNetError();
					}
				}
				else
				{
//						MapSwap 씬
					GameObject reloadObj = GameObject.Find("MapSwapLoader");
					if (reloadObj != null)
					{
						reloadObj.GetComponent<MapSwapLoader>().OpenPopNetErrorRetry();
					}
				}
			}
		});
	}
	
	
	// ==================================================== NetCmd 022 : 유저타운 방문 결과 정보 가져오기 ====================================================
	
	public static void CMD022()
	{
		// Marks the defense-log request as pending; the body is the constant "0".
		isCMD022 = true;
		
		sb.Remove(0, sb.Length);
		sb.Append("0");
		
		string[] protocol = new string[3];  //0:protocol, 1:Request Parms, 2: Response string
			
		protocol[0] = "CMD022";
		string base64SendString = ZipCompBase64.GetBase64FromString(sb.ToString(), false);
		
		sb.Insert(0, "=");
		sb.Insert(0, protocol[0]);
		
		Debug.Log(sb.ToString());
		sb.Remove(0, sb.Length);
		sb.Append("param=");
		sb.Append(base64SendString);

		protocol[1] = sb.ToString(); //Request Parms Set
		
		HttpInstance.instance.getHttpContent(protocol, delegate(string value) {
			isCMD022 = false;
			sb.Remove(0, sb.Length);
			sb.Append("022update ====");
			sb.Append(value.ToString().Trim());
			Debug.Log(sb.ToString());
			
			if(value != "error")
			{
				string[] returnDatas = value.Split('|');			
				
				GameObject btlMenu = GameObject.Find("BattleMenu");
				//btlMenu에 BattleMenu(Clone)이 null일 수 있음, 홈을 누르고 나가서 새로 battle시작하여 호출할 때, null참조가 된다 했음
				GameObject btlMenuDef = Utility.FindGameObject(btlMenu, "BattleMenuDefense(Clone)");
				// Code 9 counts only as a lone field, so a count reply whose first field is 9 and
				// that carries entries is parsed below.
				if(returnDatas.Length == 1 && returnDatas[0].ToString().Trim() == "9")
				{				
					btlMenuDef.GetComponent<BattleMenuDefenseManager>().OpenPopLoginQuitBattleMenuDef();
				}
				else if (returnDatas[0].ToString().Trim() == "1012" || returnDatas[0].ToString().Trim() == "1013" || returnDatas[0].ToString().Trim() == "1014")
				{
					// Codes 1012 to 1014 open the defense-log retry popup.
					btlMenuDef.GetComponent<BattleMenuDefenseManager>().OpenPopSelectNetErrorCmd022BtlList();
				}
				else
				{
					// Same layout as CMD019: count N, then six fields per log entry, all appended
					// to btlMessages.
					int totalReturnCount = int.Parse(returnDatas[0]);					
					
					for(int i = 0; i < totalReturnCount; i++)
					{
						NetData.MsgData tMsg = new NetData.MsgData();
						
						tMsg.msgType = returnDatas[i*6+1].ToString().Trim();
						tMsg.senderID = returnDatas[i*6+2].ToString().Trim();
						tMsg.senderCode = returnDatas[i*6+3].ToString().Trim();
						tMsg.message = returnDatas[i*6+4].ToString().Trim();
						tMsg.info = returnDatas[i*6+5].ToString().Trim();
						tMsg.sendDate = returnDatas[i*6+6].ToString().Trim();
						
						UserData.Instance.btlMessages.Add(tMsg);						
					}
					// Saving and the timer restart happen only when the reply carried entries.
					if(totalReturnCount > 0)
					{						
						SaveManager.SaveMessages(true);
						UserData.Instance.btlMsgTimer = Time.time + UserData.Instance.btlMsgTimerGap;
					}					
					
					// The defense view is refreshed in every non-error case. The empty-log popup
					// follows only if btlMessages, entries from before this call included, is
					// still empty.
					btlMenuDef.GetComponent<BattleMenuDefenseManager>().SetDefenseView();
					
					if (UserData.Instance.btlMessages.Count == 0)
					{
						btlMenuDef.GetComponent<BattleMenuDefenseManager>().OpenPopSelectNothingDefLog();
					}					
				}
			}
			else
			{
				Debug.Log("------net error 022");
				//btlMenu에 BattleMenu(Clone)이 null일 수 있음, 홈을 누르고 나가서 새로 battle시작하여 호출할 때, null참조가 된다 했음
				GameObject btlMenu = GameObject.Find("BattleMenu");
				GameObject btlMenuDef = Utility.FindGameObject(btlMenu, "BattleMenuDefense(Clone)");
				btlMenuDef.GetComponent<BattleMenuDefenseManager>().OpenPopSelectNetErrorCmd022BtlList();
			}	
		});
	}
	
	
	// ==================================================== NetCmd 023 : Msg작성하기 and 아이템송금 ====================================================
	
	public static void CMD023(int msg_type, string sender_id, string sender_code, string receiver_code, string msg, string info, string date, string h_data)
	{		
		isCMD023 = true;
		
		sb.Remove(0, sb.Length);
		// Same eight-field layout as CMD018, with h_data in place of friend_table_id.
		sb.AppendFormat("{0}|{1}|{2}|{3}|{4}|{5}|{6}|{7}", msg_type, sender_id, sender_code, receiver_code, msg, info, date, h_data);
			
		string[] protocol = new string[3];  //0:protocol, 1:Request Parms, 2: Response string   
			
		protocol[0] = "CMD023";
		string base64SendString = ZipCompBase64.GetBase64FromString(sb.ToString(), false);
		
		sb.Insert(0, "=");
		sb.Insert(0, protocol[0]);
		
		Debug.Log(sb.ToString());
		sb.Remove(0, sb.Length);
		sb.Append("param=");
		sb.Append(base64SendString);
		

		protocol[1] = sb.ToString(); //Request Parms Set
		
		HttpInstance.instance.getHttpContent(protocol, delegate(string value) {
			isCMD023 = false;
			sb.Remove(0, sb.Length);
			sb.Append("023update ====");
			sb.Append(value.ToString().Trim());
			Debug.Log(sb.ToString());
			
			if(value != "error")
			{
				string[] returnDatas = value.Split('|');
				
				GameObject msgObj = GameObject.Find("MainMessage");
				if (returnDatas[0].ToString().Trim() == "1012" || returnDatas[0].ToString().Trim() == "1013" || returnDatas[0].ToString().Trim() == "1014")
				{
					msgObj.GetComponent<MainMessage>().OpenPopAlertNetErrorCode(value.ToString().Trim());
				}
				else if (returnDatas[0].ToString().Trim() == "0")
				{
					msgObj.GetComponent<MainMessage>().OpenPopAlertNetErrorCode(value.ToString().Trim());
				}
				else if (returnDatas[0].ToString().Trim() == "9")
				{
					msgObj.GetComponent<MainMessage>().OpenPopLoginQuitMainMessage();
				}
				else
				{
					// 인벤 아이템 지우기
					if (UserData.Instance.selectedSingleItemTab == 0)
					{
						// On success the gifted item is removed at selectedSingleItemIndex from
						// the list for the selected tab: 0 weapon, 1 head, 2 armor, 3 accessory.
						// Any other tab value removes nothing.
						UserData.Instance.invenItemWeapon.RemoveAt(UserData.Instance.selectedSingleItemIndex);
					}
					else if (UserData.Instance.selectedSingleItemTab == 1)
					{
						UserData.Instance.invenItemHead.RemoveAt(UserData.Instance.selectedSingleItemIndex);
					}
					else if (UserData.Instance.selectedSingleItemTab == 2)
					{
						UserData.Instance.invenItemArmor.RemoveAt(UserData.Instance.selectedSingleItemIndex);
					}
					else if (UserData.Instance.selectedSingleItemTab == 3)
					{
						UserData.Instance.invenItemAccessory.RemoveAt(UserData.Instance.selectedSingleItemIndex);
					}
					
					// The window closes after the removal, then two quest actions fire: message
					// sent and item sent.
					msgObj.GetComponent<MainMessage>().SetClose();
					
					// Quest Action
					QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAS_SendMsg);
					QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAS_SendItemMsg);				
				}
			}
			else
			{
				Debug.Log("------net error 023");
				GameObject msgObj = GameObject.Find("MainMessage");
				msgObj.GetComponent<MainMessage>().OpenPopAlertNetError();				
			}
		});				
	}	


	// ==================================================== NetCmd 024 : email을 통한 자동계정생성 ====================================================	
	
	public static void CMD024(string hub_uid, string user_id, string guest_type, string face_url, string gender, string comment, string email, GameObject target, string functionName)
	{		
		isCMD024 = true;
		
		sb.Remove(0, sb.Length);
		// A null or empty comment is sent as "." so the sixth field is never blank: for gender "M"
		// and comment "" the text reads "...|M|.|email".
		if (comment != null && comment != string.Empty)
		{
			sb.AppendFormat("{0}|{1}|{2}|{3}|{4}|{5}|{6}", hub_uid, user_id, guest_type, face_url, gender, comment, email);
		}
		else
		{
			sb.AppendFormat("{0}|{1}|{2}|{3}|{4}|{5}.|{6}", hub_uid, user_id, guest_type, face_url, gender, comment, email);
		}
			
		string[] protocol = new string[3];  //0:protocol, 1:Request Parms, 2: Response string  
			
		protocol[0] = "CMD024";
		string base64SendString = ZipCompBase64.GetBase64FromString(sb.ToString(), false);
		
		sb.Insert(0, "=");
		sb.Insert(0, protocol[0]);
		
		Debug.Log(sb.ToString());
		sb.Remove(0, sb.Length);
		sb.Append("param=");
		sb.Append(base64SendString);
		

		protocol[1] = sb.ToString(); //Request Parms Set
		
		HttpInstance.instance.getHttpContent(protocol, delegate(string value) {
			isCMD024 = false;
			sb.Remove(0, sb.Length);
			sb.Append("024update ====");
			sb.Append(value.ToString().Trim());
			Debug.Log(sb.ToString());
			
			if(value != "error")
			{
				string[] returnDatas = value.Split('|');			
				
				// Codes 1 and 2, and the error codes 1012, 1013, 1014 and 0, reach the caller's
				// functionName unchanged; any other reply, like a transport failure, is reported
				// as "0".
				if (returnDatas[0].ToString().Trim() == "1")
				{
					// SendMessage calls the method named functionName on target's components,
					// passing the result code as a string.
					target.SendMessage(functionName, returnDatas[0].ToString().Trim());	
				}
				else if (returnDatas[0].ToString().Trim() == "2")
				{
					target.SendMessage(functionName, returnDatas[0].ToString().Trim());	
				}
				else
				{
					if (returnDatas[0].ToString().Trim() == "1012" || returnDatas[0].ToString().Trim() == "1013" ||
					returnDatas[0].ToString().Trim() == "1014" ||
					 returnDatas[0].ToString().Trim() == "0")
				   {
					// 애러발생
					target.SendMessage(functionName, returnDatas[0].ToString().Trim());
				   }
				   else
				   {
					Debug.Log("------net error 024");
					target.SendMessage(functionName, "0");
				   }
				}

			}
			else
			{				
				target.SendMessage(functionName, "0");
				Debug.Log("------net error 024");
			}
		});
	}	
	
	
	// ==================================================== NetCmd 025 : 푸시 토큰 정보 저장하기 ====================================================	
	
	public static void CMD025(string user_code, string mac_address, string os, string title, string msg_txt)
	{		
		// Marks the push-token request as pending until the callback runs.
		isCMD025 = true;
		
		sb.Remove(0, sb.Length);
		// Fields in order: user_code, mac_address, os, title, msg_txt.
		sb.AppendFormat("{0}|{1}|{2}|{3}|{4}", user_code, mac_address, os, title, msg_txt);
			
		string[] protocol = new string[3];  //0:protocol, 1:Request Parms, 2: Response string   
			
		protocol[0] = "CMD025";
		string base64SendString = ZipCompBase64.GetBase64FromString(sb.ToString(), false);
		
		sb.Insert(0, "=");
		sb.Insert(0, protocol[0]);
		
		Debug.Log(sb.ToString());
		sb.Remove(0, sb.Length);
		sb.Append("param=");
		sb.Append(base64SendString);

		protocol[1] = sb.ToString(); //Request Parms Set
		
		// Sent through getHttpContentApp rather than getHttpContent, unlike the other commands
		// here.
		HttpInstance.instance.getHttpContentApp(protocol, delegate(string value) {
			isCMD025 = false;
			sb.Remove(0, sb.Length);
			sb.Append("025update ====");
			sb.Append(value.ToString().Trim());
			Debug.Log(sb.ToString());
			
			if(value != "error")
			{
				string[] returnDatas = value.Split('|');				
				
				// Result codes are only logged here; no caller is notified of success or failure.
				if (returnDatas[0].ToString().Trim() == "1012" || returnDatas[0].ToString().Trim() == "1013" || returnDatas[0].ToString().Trim() == "1014")
				{
					Debug.Log("------net error 025");
				}
				else if (returnDatas[0].ToString().Trim() == "0")
				{
					Debug.Log("------net error 025");
				}

			}
			else
			{				
				Debug.Log("------net error 025");
			}
		});	
	}	
	

	// ==================================================== NetCmd 026 : 푸시 발송하기 ====================================================	
	
	public static void CMD026(string push_msg)
	{		
		// Marks the push-send request as pending until the callback runs.
		isCMD026 = true;
			
		string[] protocol = new string[3];  //0:protocol, 1:Request Parms, 2: Response string   
			
		protocol[0] = "CMD026";
		Debug.Log("====" + protocol[0]);
		// The payload is push_msg exactly as given and sb is not touched, so the caller must
		// supply any field joining.
		string base64SendString = ZipCompBase64.GetBase64FromString(push_msg, false);
		Debug.Log("compressed base64: " + base64SendString);

		protocol[1] = "param=" + base64SendString; //Request Parms Set
		
		HttpInstance.instance.getHttpContent(protocol, delegate(string value) {
			isCMD026 = false;
			if(value != "error")
			{
				// The reply is logged only when it is not a transport failure.
				Debug.Log("026update ====" + value.ToString().Trim());
				string[] returnDatas = value.Split('|');					
				
				if (returnDatas[0].ToString().Trim() == "1012" || returnDatas[0].ToString().Trim() == "1013" || returnDatas[0].ToString().Trim() == "1014")
				{
					Debug.Log("------net error 026");
				}
				else if (returnDatas[0].ToString().Trim() == "0")
				{
					Debug.Log("------net error 026");
				}

			}
			else
			{				
				Debug.Log("------net error 026");
			}
		});	
	}	
	
	// ==================================================== NetCmd 027 : 푸시 온오프 정보 모든 유저 저장하기 ====================================================	
	
	public static void CMD027(bool isPushOn, GameObject target, string functionName)
	{		
		isCMD027 = true;
		
		sb.Remove(0, sb.Length);
		
		// The push setting is sent as 1 for on and 0 for off.
		int nPush = 0;
		if (isPushOn)
		{
			nPush = 1;
		}		
		sb.Append(nPush);
			
		string[] protocol = new string[3];  //0:protocol, 1:Request Parms, 2: Response string   
			
		protocol[0] = "CMD027";
		string base64SendString = ZipCompBase64.GetBase64FromString(sb.ToString(), false);
		
		sb.Insert(0, "=");
		sb.Insert(0, protocol[0]);
		
		Debug.Log(sb.ToString());
		sb.Remove(0, sb.Length);
		sb.Append("param=");
		sb.Append(base64SendString);

		protocol[1] = sb.ToString(); //Request Parms Set
		
		HttpInstance.instance.getHttpContent(protocol, delegate(string value) {
			isCMD027 = false;
			sb.Remove(0, sb.Length);
			sb.Append("027update ====");
			sb.Append(value.ToString().Trim());
			Debug.Log(sb.ToString());
						
			if(value != "error")
			{
				string[] returnDatas = value.Split('|');					
				
				// Codes 1012, 1013, 1014, 0 and 1 reach the caller unchanged.
				if (returnDatas[0].ToString().Trim() == "1012" || returnDatas[0].ToString().Trim() == "1013" || 
					returnDatas[0].ToString().Trim() == "1014" || returnDatas[0].ToString().Trim() == "0" || 
					returnDatas[0].ToString().Trim() == "1")
				{
					Debug.Log("--net call back 027");
					target.SendMessage( functionName, returnDatas[0].ToString().Trim());
				}
				else
				{
					Debug.Log("--net error 027");
					// Unrecognized replies, like transport failures, are reported as "1013", so
					// the caller sees them as that error code.
					target.SendMessage( functionName, "1013");
				}

			}
			else
			{				
				Debug.Log("------net error 027");
				target.SendMessage( functionName, "1013");
			}
		});	
	}
}
