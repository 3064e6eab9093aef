/*
 * Builds pipe-delimited request payloads for the numbered server commands, compresses them to
 * Base64 through ZipCompBase64, and sends them with HttpInstance. Each reply comes back as a
 * pipe-separated string to a callback. The callback routes it in one of three ways: it forwards a
 * result code to a caller's GameObject through SendMessage, it opens a popup on the "Title" or
 * "MapSwapLoader" scene object, or it starts the next command. One static StringBuilder is shared
 * by every request builder and every reply callback. In the login flow, CMD002 decides between
 * CMD003 for a new user and CMD024, CMD037, CMD005 or CMD019 for an existing user.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;

public static partial class NetworkManager {
        public	static string		CODE_LOAD_ATTACK = "LoadAttack";
	public	static string		CODE_LOAD_DUNGION = "LoadDungion";
	public	static string		CODE_SAVEMAP = "SaveMap";
	public	static string		CODE_DEFMSG_RESULT = "CHECK DEFMENU";
	public	static string		CODE_CMD009 = "CMD009";	
	public	static string		CODE_BATTLE_TO_TOWN = "BtlToTown";
	public	static string		CODE_BATTLE_MSG = "CMD010";
	public	static string		CODE_MSG_ITEM_ADD = "MsgItemAdd";
	public	static string		CODE_SHOP_CLOSE = "ShopClose";
	public	static string		CODE_SAVE_USERDATA = "SaveUser";
	public	static string		CODE_SAVE_TUTORIAL = "tutorial";
	public	static string		CODE_CMD020 = "CMD020";
	public	static string		CODE_SAVE_PAUSE = "pause";
	public	static string		CODE_BTLMENU_CLOSE = "BattleMenuClose";
	public	static string		CODE_SETTING_TAPCHANGE = "BattleTabChange";
	public	static string		CODE_COMBINE_START = "CombineStart" ;
	public	static string		CODE_DUNGION_SETTING_CLOSE = "DungionSetClose" ;
	public	static string		CODE_DEFALT = "Collect";
	public	static string		CODE_HEROSCOUT = "HeroScout";
	public	static string		CODE_ITEM_UPGRADE = "ItemUpgrade"; 
	public	static string		CODE_UPDATE006 = "Update";
	public	static string		CODE_CMD006_METHOD = "CMD006_Method";
	public	static string		CODE_CMD010_METHOD = "SaveHero";
	public  static string 		CODE_FRIENDSEARCH_END = "FriendSearchEnd";
	public  static string 		CODE_MSG_ADDFRIEND = "MsgAddFriend";
	public  static string 		CODE_INFO_ADDFRIEND_END = "InfoAddFriendEnd";
	public  static string 		CODE_MSG_ADDFRIEND_END = "MsgAddFriendEnd"; 
	public	static int			ASSET_STAR = 1;
	public	static int			ASSET_GOLD = 101;
	
	//History Log
	public static 	int			ACT_ID_DEFMSG_RECIEVE = 1000;
	public static 	int			ACT_ID_ACCOUNT_REWARD = 1001;
	public static 	int			ACT_ID_ITEMMSG_RECIEVE = 1002;
	public static 	int			ACT_ID_SHOP_CLOSE_ADD = 1003;
	public static 	int			ACT_ID_ACHIVEMENT_REWARD = 1004;
	public static 	int			ACT_ID_TUTORIAL_REWARD = 1005;
	public static 	int			ACT_ID_QUEST_REWARD = 1006;
	public static 	int			ACT_ID_GRADEUP_REWARD = 1007;
	public static 	int			ACT_ID_USER_LEVELUP_REWARD = 1008;
	public static 	int			ACT_ID_STARSHOP_BUY_GOLD = 1009;
	public static 	int			ACT_ID_STARSHOP_BUY_TICKET = 1010;
	public static 	int			ACT_ID_STARSHOP_BUY_SLOT = 1011;
	public static 	int			ACT_ID_STARSHOP_BUY_SLAYERSET = 1012;
	public static 	int			ACT_ID_STARSHOP_BUY_DESTROYERSET = 1013;
	public static 	int			ACT_ID_STARSHOP_BUY_LANCERSET = 1014;
	public static 	int			ACT_ID_STARSHOP_BUY_FIGHTERSET = 1015;
	public static 	int			ACT_ID_STARSHOP_BUY_MAGICIANSET = 1016;
	public static 	int			ACT_ID_STARSHOP_BUY_HUNTERSET = 1017;
	public static	int			ACT_ID_SOCIAL_CARE = 1018;
	public static	int			ACT_ID_SOCIAL_SUPPORT = 1019;
	public static	int			ACT_ID_SOCIAL_STEAL = 1020;
	public static	int			ACT_ID_HAVEST = 1021;

	/// <summary>
	/// Ids here run from 2000 to 2028, following the 1000 to 1021 run above. A new id should
	/// continue its own run so that no two ids collide.
	/// </summary>
	public static 	int			ACT_ID_DUNGION_COST = 2000;
	public static 	int			ACT_ID_BUILD_COSTGOLD = 2001;
	public static 	int			ACT_ID_SHOP_CLOSE_SUB = 2002;
	public static 	int			ACT_ID_BTL_OVSERBER_COST = 2003;
	public static 	int			ACT_ID_CONTINUE_COST = 2004;
	public static 	int			ACT_ID_BTLSHOP_BUY_COST = 2005;
	public static 	int			ACT_ID_QUEST_FINISH_COST = 2006;
	public static 	int			ACT_ID_STARSHOP_COST = 2007;
	public static 	int			ACT_ID_STARBUILD_COST = 2008;
	public static 	int			ACT_ID_STARUPGRADE_COST = 2009;
	public static 	int			ACT_ID_STARPLANTING_COST = 2010;
	public static 	int			ACT_ID_STARREWARDING_COST = 2011;
	public static 	int			ACT_ID_STARTRAINING1_COST = 2012;
	public static 	int			ACT_ID_MEDICAL_ALL_COST = 2013;
	public static 	int			ACT_ID_EXPAND_LAND_COST = 2014;
	public static 	int			ACT_ID_HEROSCOUT_COST = 2015;
	public static 	int			ACT_ID_ITEMUPGRADE_COST = 2016;	
	public static 	int			ACT_ID_STATUP_COST = 2017;
	public static 	int			ACT_ID_STATRESET_COST = 2018;	
	public static 	int			ACT_ID_SKILLUP_COST = 2019;
	public static 	int			ACT_ID_SKILLRESET_COST = 2020;	
	public static 	int			ACT_ID_REPAIR_COST = 2021;
	public static 	int			ACT_ID_BD_UPGRADE_COST = 2022;
	public static 	int			ACT_ID_MEDICAL_COST = 2023;
	public static 	int			ACT_ID_PLANTSET_COST = 2024;
	public static 	int			ACT_ID_TRAINING_COST = 2025;
	public static 	int			ACT_ID_BOT_HIRE_COST = 2026;
	public static 	int			ACT_ID_DUNGIONCOOL_COST = 2027;
	public static 	int			ACT_ID_SALEHERO = 2028;

	public static List<NetLogData> netLogList = new List<NetLogData>();
	public static int netLogIndex = 0;

	/// <summary>
	/// Every command method and every reply callback clears this one builder before writing to it.
	/// Its contents are therefore meaningful only between a clear and the ToString that follows it.
	/// </summary>
	private static StringBuilder sb = new StringBuilder();

	/// <summary>
	/// In the methods shown, each flag is set true just before its request is built. It is reset to
	/// false as the first step of that request's reply callback, so it reads as "request in
	/// flight".
	/// </summary>
	private static bool isCMD001;
	private static bool isCMD002;
	private static bool isCMD003;
	private static bool isCMD004;
	private static bool isCMD005;
	private static bool isCMD006;
	private static bool isCMD007;
	private static bool isCMD008;
	private static bool isCMD009;
	private static bool isCMD010;
	private static bool isCMD011;
	private static bool isCMD012;
	private static bool isCMD013;
	private static bool isCMD014;
	private static bool isCMD015;
	private static bool isCMD016;
	private static bool isCMD018;
	private static bool isCMD019;
	private static bool isCMD020;
	private static bool isCMD021;
	private static bool isCMD022;
	private static bool isCMD023;
	private static bool isCMD024;
	private static bool isCMD025;
	private static bool isCMD026;
	private static bool isCMD027;
	private static bool isCMD028;
	private static bool isCMD034;
	private static bool isCMD035;
	private static bool isCMD037;
	private static bool isCMD038;
	private static bool isCMD039;
	private static bool isCMD040;
	private static bool isCMD041;
	private static bool isCMD042;
	private static bool isCMD044;
	private static bool isCMD045;
	private static bool isCMD046;
	private static bool isCMD047;
	private static bool isCMD099;
	private static bool isCMD100;
	private static bool isCMD101;
	private static bool isCMD102;

	private static Action<string> dl;
	private static Action<string> dm;
	private static Action<string> dn;
	private static Action<string> dp;
	private static Action<string> dq;
	private static Action<string> dr;
	private static Action<string> ds;
	private static Action<string> dt;
	private static Action<string> du;
	private static Action<string> dv;
	private static Action<string> dw;	
	private static Action<string> dz;
	private static Action<string> eb;
	private static Action<string> ec;
	private static Action<string> ed;
	private static Action<string> ee;
	private static Action<string> ef;
	private static Action<string> eg;
	private static Action<string> eh;
	private static Action<string> ei;
	private static Action<string> ej;
	private static Action<string> ek;
	
	/// <summary>
	/// Maps the reachability state to one of three short labels: carrier data gives "3g4g", local
	/// network gives "wifi", and any other state, including not reachable, gives "none".
	/// </summary>
	public static String CheckNetLink()
	{	
		String result;
		// Compares the enum's ToString text against the NetworkReachability member names, which
		// has the same effect as comparing the enum values directly.
		if( Application.internetReachability.ToString() == "ReachableViaCarrierDataNetwork" )
		{
			result = "3g4g";
		}
		else if( Application.internetReachability.ToString() == "ReachableViaLocalAreaNetwork")
		{
			result = "wifi";
		}
		else
		{
			result = "none";
		}
		
		return result;
	}
	
	/// <summary>
	/// CMD001 sets this to true and CMD002 resets it to false, so it records which of the two ran
	/// last.
	/// </summary>
	public static bool isBackTitleRoot = false;
	/// <summary>
	/// Set only by the CMD002 continue-user path, from the third reply field. It decides between
	/// calling CMD005 and loading local data followed by CMD019.
	/// </summary>
	public static bool isCMD002CorrectData = false;

	/// <summary>
	/// Uploads the profile counters together with the save, town and hero data, then reports a
	/// single result code back to target's functionName.
	/// </summary>
	public static void CMD001(string user_id, string face_url, int level, int win, int battle, int gold, int star, int potion, float friendly, string comment
		, string save_data, string town_data, string hero_data, GameObject target, string functionName)
	{
		isBackTitleRoot = true;
		
		isCMD001 = true;
		
		sb.Remove(0,sb.Length);
		// An empty or null comment still yields a non-blank field. A null comment formats as
		// nothing, so the "." is all that remains, and the payload reads "...|friendly|.|". CMD002
		// later treats "." as "no comment".
		if(comment != null && comment != string.Empty)
			sb.AppendFormat("{0}|{1}|{2}|{3}|{4}|{5}|{6}|{7}|{8}|{9}|", 
			user_id, face_url, level, win, battle, gold, star, potion, friendly, comment);
		else
			sb.AppendFormat("{0}|{1}|{2}|{3}|{4}|{5}|{6}|{7}|{8}|{9}.|", 
			user_id, face_url, level, win, battle, gold, star, potion, friendly, comment);			

		//user save data 가 너무 길어져 zip으로 떄린다.
		sb.Append(save_data);
		// The three data blocks are separated by pipes. No pipe follows hero_data.
		sb.Append("|");
		sb.Append(town_data);
		sb.Append("|");
		sb.Append(hero_data);
		
		// Only slot 0 (the command name) and slot 1 (the "param=" body) are filled here; slot 2
		// keeps its default null.
		string[] sendData = new string[3];
		sendData[0] = "CMD001";
		
		// Compression runs on the raw payload before the command name is prefixed. The "CMD001="
		// prefix therefore appears only in the debug log, not in what is sent.
		string dataline = ZipCompBase64.GetBase64FromString(sb.ToString(),false);
				
		sb.Insert(0, "=");
		sb.Insert(0, sendData[0]);
		Debug.Log(sb.ToString());
		// Cleared again so the same builder can assemble the request body.
		sb.Remove(0,sb.Length);
		
		sb.Append("param=");
		sb.Append(dataline);
		sendData[1] = (sb.ToString());
		

		// The literal reply "error" marks a failed request. Any other reply is split on '|', and
		// its first field is the result code.
		HttpInstance.instance.getHttpContent(sendData, delegate(string value) {
			isCMD001 = false;
			sb.Remove(0,sb.Length);
			sb.Append("001update ====");
			sb.Append(value.ToString().Trim());
			Debug.Log(sb.ToString());
			
			if(value != "error")
			{
				string[] values = value.Split('|');

				// A code of "1" is success and is forwarded unchanged.
				if(values[0].ToString().Trim() == "1")
				{
					target.SendMessage(functionName, values[0].ToString().Trim());
					return;
				}
				else
				{
					Debug.Log("---net error 001");
					// These five codes are forwarded as they arrive, so the receiver can tell them
					// apart. Every other code collapses to "0".
					if(values[0].ToString().Trim() == "1012" || 
						values[0].ToString().Trim() == "1013" ||
						values[0].ToString().Trim() == "1014" ||
						values[0].ToString().Trim() == "0" ||
						values[0].ToString().Trim() == "9")
					{
						target.SendMessage(functionName, values[0].ToString().Trim());
						return;
					}
					else
					{
						// For an unlisted code, a second field of "3" first clears the saved game
						// data. For example, the reply "5|3" calls RemoveGameDatas and then sends
						// "0".
						if(values[1].ToString().Trim() == "3")
						{
							SaveManager.RemoveGameDatas();
						}
						target.SendMessage(functionName, "0");
						return;
					}
				}
			}
			else
			{
				// A failed request reaches the receiver as "0", the same as an unlisted code.
				Debug.Log("------net error 001");
				target.SendMessage(functionName, "0");
				return;
			}
		});
	}
	
	/// <summary>
	/// Sends the user id and face URL. The reply chooses between error popups, new-user creation
	/// and the existing-user login chain.
	/// </summary>
	public static void CMD002(string user_id, string face_url)
	{
		isBackTitleRoot = false;
		
		isCMD002 = true;
		
		sb.Remove(0,sb.Length);
		sb.Append(user_id);
		sb.AppendFormat("|{0}", face_url);
		
		string[] sendData = new string[3];
		sendData[0] = "CMD002";
		
		string dataline = ZipCompBase64.GetBase64FromString(sb.ToString(),false);
				
		sb.Insert(0, "=");
		sb.Insert(0, sendData[0]);
		Debug.Log(sb.ToString());
		sb.Remove(0,sb.Length);
		
		sb.Append("param=");
		sb.Append(dataline);
		sendData[1] = (sb.ToString());

		HttpInstance.instance.getHttpContent(sendData, delegate(string value) {
			isCMD002 = false;
			sb.Remove(0,sb.Length);
			sb.Append("002update ====");
			sb.Append(value.ToString().Trim());
			
			Debug.Log(sb.ToString());
			if(value != "error")
			{
				string[] values = value.Split('|');

				// Codes 1012 to 1014 mark the user as logged out whether or not a popup object is
				// found. They show the coded alert on Title during a first start, or the retry
				// popup on MapSwapLoader during a reload.
				if(values[0].ToString().Trim() == "1012" || 
					values[0].ToString().Trim() == "1013" ||
					values[0].ToString().Trim() == "1014")
				{
					UserData.Instance.isLogIn = false;
					if(!AppGlobals.isGameReload)
					{
						GameObject titleObj = GameObject.Find("Title");
						
						if(titleObj != null)
		    				titleObj.GetComponent<TitleMenu>().OpenAlertPopNetErrorCode(value.ToString().Trim());
					}
					else
					{
						GameObject mapSwapLoader = GameObject.Find("MapSwapLoader");
						if(mapSwapLoader != null)
						{
							mapSwapLoader.GetComponent<MapSwapLoader>().OpenPopNetErrorRetry();
						}
					}
		    		return;
				}
				else if(values[0].ToString().Trim() == "-1")
				{
					GameObject mainPlatform = null;
					
					if(!AppGlobals.isGameReload)
					{
						mainPlatform = GameObject.Find("Title");
	
						if(mainPlatform != null)
						{
				    		mainPlatform.GetComponent<TitleMenu>().OpenAlertPopFreeMsg(values[1].ToString().Trim());
							return;
						}
					}
					else
					{
						mainPlatform = GameObject.Find("MapSwapLoader");	
						if(mainPlatform != null)
						{
				    		mainPlatform.GetComponent<MapSwapLoader>().OpenAlertPopFreeMsg(values[1].ToString().Trim());
							return;
						}
					}
				}
					
				//load notice
				SaveManager.LoadNoticeSys();
				
				// A leading "0" takes the new-user path: it resets the profile globals and creates
				// the account through CMD003 with locally built save data.
				if(values[0].ToString().Trim() == "0")
				{
					//newer
					UserData.Instance.userName = user_id;
					AppGlobals.USER_FACE_URL = "0";
					AppGlobals.USER_GENDER = 2;
					// The comment is EMPTY_COMMENT_NOTE at the moment GetSaveNetUserData runs, and
					// HUB_COMMENT by the time CMD003 is called.
					AppGlobals.USER_COMMENT = AppGlobals.EMPTY_COMMENT_NOTE;
					
					String saveData = SaveManager.GetSaveNetUserData();
					
					Debug.Log("- New User - 003");
					AppGlobals.USER_COMMENT = AppGlobals.HUB_COMMENT;
					
					// In test mode the guest flag is passed as false, so CMD003 encodes it as 1.
					if(!UserData.Instance.isTest)
					{
						Debug.Log("-- isTest = false");
						CMD003(user_id, HubManager.Instance.IsGuest(), AppGlobals.USER_FACE_URL, AppGlobals.USER_GENDER, AppGlobals.USER_COMMENT, saveData);
					}	
					else
					{
						Debug.Log("-- isTest = true");
						CMD003(user_id, false, AppGlobals.USER_FACE_URL, AppGlobals.USER_GENDER, AppGlobals.USER_COMMENT, saveData);
					}	
				}
				else
				{
					//continue
					Debug.Log("- Continue User - 002");
					// Continue path fields: second is the user code, third is the data flag,
					// fourth is the comment, fifth is the notice id.
					AppGlobals.USER_CODE = values[1].ToString().Trim();
					Debug.Log("==user_code=");
					Debug.Log(AppGlobals.USER_CODE);
					
					// A blank comment, the "." placeholder written by CMD001 and CMD003, or
					// EMPTY_COMMENT_NOTE all fall back to HUB_COMMENT.
					if(values[3].ToString() == null ||
						values[3].ToString() == string.Empty ||
						values[3].ToString() == "." ||
						values[3].ToString() == AppGlobals.EMPTY_COMMENT_NOTE)
					{
						AppGlobals.USER_COMMENT = AppGlobals.HUB_COMMENT;
					}
					else
					{
						AppGlobals.USER_COMMENT = values[3].ToString().Trim();
					}
					
					// Only the exact value "3" counts as correct data; anything else routes to
					// local loading.
					if(values[2].ToString().Trim() == "3")
					{
						Debug.Log("cmd002-ok root");
						isCMD002CorrectData = true;
					}
					else
					{
						Debug.Log("cmd002-xx root");	
						isCMD002CorrectData = false;
					}
					
					// The notices are marked as opened only when the incoming id matches the
					// stored one, and the stored id is then overwritten. For example, stored 7
					// with reply 7 sets isOpenedNotices; reply 8 leaves that flag as it was and
					// stores 8. An empty field skips both steps.
					if(values[4].ToString().Trim() != string.Empty)
					{
						if(AppGlobals.URL_NOTICE_ID == int.Parse(values[4].ToString().Trim()))
							AppGlobals.isOpenedNotices = true;
						
						AppGlobals.URL_NOTICE_ID = int.Parse( values[4].ToString().Trim() );
					}					
					
					if(!UserData.Instance.isTest)
					{
						// Signed-in users continue through CMD024 when isMajorLogin is set,
						// otherwise through CMD037. Either call sends "ExistPlayerCallBack" to
						// Title on a first start or to MapSwapLoader on a reload.
						if(!HubManager.Instance.IsGuest())
						{
							Debug.Log("- login user - 037 root");
							
							GameObject mainPlatform = null;
				
							if(!AppGlobals.isGameReload)
							{
								mainPlatform = GameObject.Find( "Title" );
				
							}
							else
							{
								mainPlatform = GameObject.Find( "MapSwapLoader" );
							}
							
							if(AppGlobals.isMajorLogin)
							{
								//hub hubid, username, facebook only
								CMD024(HubManager.Instance.GetHubuid(), UserData.Instance.userName, "1", AppGlobals.USER_FACE_URL, AppGlobals.USER_GENDER + string.Empty,
			        			AppGlobals.USER_COMMENT + AppGlobals.EMPTY_COMMENT_NOTE, AppGlobals.EMAIL,
			        			mainPlatform, "ExistPlayerCallBack");
							}
							else
							{
				    			// The gender is turned into a string by appending string.Empty,
				    			// and EMPTY_COMMENT_NOTE is appended to the comment, the same as
				    			// in the CMD024 call.
				    			CMD037(AppGlobals.USER_FACE_URL, AppGlobals.USER_GENDER + string.Empty,
			        			AppGlobals.USER_COMMENT + AppGlobals.EMPTY_COMMENT_NOTE, AppGlobals.EMAIL,
			        			mainPlatform, "ExistPlayerCallBack");
							}
						}
						else
						{
							Debug.Log("- geust - 037 root");
							// Guests with correct server data go to CMD005. Otherwise, on a first
							// start, local files are loaded and CMD019 is sent only if those files
							// exist; if they are absent, or during a reload, the map swap scene is
							// loaded directly in GameStart mode.
							if(isCMD002CorrectData)
							{
								Debug.Log("cmd002-ok->cmd005 root");
								CMD005(AppGlobals.USER_CODE, UserData.Instance.userName);
							}
							else
							{
								Debug.Log("cmd002-xx-load->cmd019 root");
								if(!AppGlobals.isGameReload)
								{
									//use palyer data가 존재하는지 먼저 체크
									if(SaveManager.CheckExitUserFiles())
									{
										SaveManager.LoadDatas();
										CMD019();
									}
									else
									{
										Debug.Log("cracked game start root:1");

										MapSwapLoader.loadingViewMode = MapSwapLoader.LoadingViewMode.GameStart;
										Application.LoadLevel("AOH_MapSwap");

									}
								}
								else
								{
									Debug.Log("cracked reload game root:3");
									MapSwapLoader.loadingViewMode = MapSwapLoader.LoadingViewMode.GameStart;
									Application.LoadLevel("AOH_MapSwap");
								}							
							}
						}
					}
					else
					{
						// Test mode makes the same choice, but it loads local data only on a first
						// start and calls CMD019 in both the first-start and reload cases.
						if(isCMD002CorrectData)
						{	
							Debug.Log("t cmd002-ok->cmd005 root");
							CMD005(AppGlobals.USER_CODE, UserData.Instance.userName);
						}
					    else
						{
							if(!AppGlobals.isGameReload)
							{
								Debug.Log("t cmd002-xx-load->cmd019 root");
								SaveManager.LoadDatas();
							}
	
							CMD019();
						}
						
					}
				}
			}
			else
			{
				// A failed request logs the user out and shows the generic network popup, chosen
				// by the same reload rule as the coded errors.
				Debug.Log("------net error 002");
				UserData.Instance.isLogIn = false;
				if(!AppGlobals.isGameReload)
				{
					GameObject titleObj = GameObject.Find("Title");
					
		    		if(titleObj != null)
		    			titleObj.GetComponent<TitleMenu>().OpenAlertPopNetError();
				}
				else
				{
					GameObject mapSwapLoader = GameObject.Find("MapSwapLoader");
					if(mapSwapLoader != null)
					{
						mapSwapLoader.GetComponent<MapSwapLoader>().OpenPopNetErrorRetry();
					}
				}
		    	return;
			}
			
		});
	}

	//user create
	public static void CMD003(string user_id, bool isGuest, string face_url, int gender, string comment, string save_data)
	{
		// Creates the account from the profile fields and save data. On success it stores the
		// issued user code and friend table id, then moves on to CMD024 or the map swap scene.
		isCMD003 = true;
		
		sb.Remove(0,sb.Length);
		// The guest flag is sent inverted: a guest sends 0 and a signed-in user sends 1.
		int param1 = 1;
		if(isGuest)
		{
			param1 = 0;
		}
		
		// Uses the same "." placeholder for an empty comment as CMD001.
		if(comment != null && comment != string.Empty)
			sb.AppendFormat("{0}|{1}|{2}|{3}|{4}|", user_id, param1, face_url, gender, comment);
		else
			sb.AppendFormat("{0}|{1}|{2}|{3}|{4}.|", user_id, param1, face_url, gender, comment);	
		
		// The save data is the last field, with no pipe after it.
		sb.Append(save_data);
		
		string[] sendData = new string[3];
		sendData[0] = "CMD003";
		
		string dataline = ZipCompBase64.GetBase64FromString(sb.ToString(),false);
				
		sb.Insert(0, "=");
		sb.Insert(0, sendData[0]);
		Debug.Log(sb.ToString());
		sb.Remove(0,sb.Length);
		
		sb.Append("param=");
		sb.Append(dataline);
		sendData[1] = (sb.ToString());
			
		HttpInstance.instance.getHttpContent(sendData, delegate(string value) {
			isCMD003 = false;
			sb.Remove(0,sb.Length);
			sb.Append("003update ====");
			sb.Append(value.ToString().Trim());
			Debug.Log(sb.ToString());
			
			if(value != "error")
			{
				string[] values = value.Split('|');
				
				// Both the 1012 to 1014 codes and "0" or "2" clear the login and show the coded
				// alert. In this method the alert goes only to Title, whatever the reload state.
				if(values[0].ToString().Trim() == "1012" ||
					values[0].ToString().Trim() == "1013" ||
					values[0].ToString().Trim() == "1014")
				{
					UserData.Instance.isLogIn = false;
					GameObject titleObj = GameObject.Find("Title");
					
		    		if(titleObj != null)
		    			titleObj.GetComponent<TitleMenu>().OpenAlertPopNetErrorCode(value.ToString().Trim());
		    		return;
				}
				else if(values[0].ToString().Trim() == "0" ||
					values[0].ToString().Trim() == "2")
				{
					Debug.Log("------net error 003");
					UserData.Instance.isLogIn = false;
					GameObject titleObj = GameObject.Find("Title");
					
		    		if(titleObj != null)
		    			titleObj.GetComponent<TitleMenu>().OpenAlertPopNetErrorCode(value.ToString().Trim());
		    		return;
				}
				else
				{
					// Success reads the user code from the second field and the friend table id
					// from the fourth; the third field is not used.
					AppGlobals.USER_CODE = values[1].ToString().Trim();
					AppGlobals.FRIEND_TABLE_ID = values[3].ToString().Trim();
					Debug.Log("- 003-> userCode =");
					Debug.Log(AppGlobals.USER_CODE);
					Debug.Log("- 003-> f_table =");
					Debug.Log(AppGlobals.FRIEND_TABLE_ID);
					
					// This stores UserData.Instance.userName, not the user_id parameter. On the
					// CMD002 new-user path the two hold the same value.
					SaveManager.SaveLogInUserID(UserData.Instance.userName);
					
					if(!UserData.Instance.isTest)
					{
						// Signed-in users chain to CMD024, which calls back "NewPlayerCallBack" on
						// Title. Guests and test runs load the map swap scene in GameStart mode
						// directly.
						if(!HubManager.Instance.IsGuest())
						{
							Debug.Log("cmd003->cmd024 start root");
							
							GameObject mainPlatform = GameObject.Find( "Title" );
								
							//hub hubid, username, facebook only		
							CMD024(HubManager.Instance.GetHubuid(), UserData.Instance.userName
								, "1", AppGlobals.USER_FACE_URL,
				        			AppGlobals.USER_GENDER + string.Empty,
				        			AppGlobals.USER_COMMENT + AppGlobals.EMPTY_COMMENT_NOTE, AppGlobals.EMAIL,
				        			mainPlatform, "NewPlayerCallBack");
						}
						else
						{
							Debug.Log("cmd003-> geust start root");
							
							MapSwapLoader.loadingViewMode = MapSwapLoader.LoadingViewMode.GameStart;
							Application.LoadLevel("AOH_MapSwap");
						}
					}
					else
					{
						Debug.Log("cmd003-> test start root");
						MapSwapLoader.loadingViewMode = MapSwapLoader.LoadingViewMode.GameStart;
						Application.LoadLevel("AOH_MapSwap");
					}
				}				
			}
			else
			{
				// A failed request clears the login and shows the generic network popup on Title.
				Debug.Log("------net error 003");
				UserData.Instance.isLogIn = false;
				GameObject titleObj = GameObject.Find("Title");
		    									
		    	if(titleObj != null)
		    		titleObj.GetComponent<TitleMenu>().OpenAlertPopNetError();
			}
		});
	}
}
