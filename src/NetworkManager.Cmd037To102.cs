/*
 * Builds numbered server commands, sends them, and routes the replies back into the game. Each
 * command writes its '|'-separated arguments into the shared static StringBuilder sb, encodes that
 * text with ZipCompBase64, and passes HttpInstance.instance.getHttpContent a three-slot array
 * holding the command name and a "param=<encoded>" string. The matching isCMDxxx flag is raised
 * before sending and lowered first thing in the reply callback, and CheckNet reads these flags to
 * tell whether any request is still outstanding. Each reply is split on '|' and its first field is
 * read as a status code or a count. Results go either to a caller-supplied GameObject through
 * SendMessage or into global state such as UserData.Instance and AppGlobals.
 */
using System;
using System.Collections.Generic;
using static NetData;
using UnityEngine;

public static partial class NetworkManager 
{
	// 회원정보 변경
	public static void CMD037( string face_url, string gender, string comment,string e_mail, GameObject target, string functionName )
	{
		// The flag is raised before the request is built, so CheckNet reports this command as
		// pending until the reply callback clears it.
		isCMD037 = true;
		sb.Remove (0, sb.Length);
        // A null or empty comment takes the second format, which puts a '.' in the comment slot so
        // the third field is never empty. For example, face "a", gender "m", no comment and mail
        // "x" give "a|m|.|x".
        if (comment != null && comment != string.Empty) {
            sb.AppendFormat ("{0}|{1}|{2}|{3}", 
		                 face_url, 
		                 gender,
						 comment,
						 e_mail
						 );
		}else {
		    sb.AppendFormat ("{0}|{1}|{2}.|{3}", 
		                 face_url, 
		                 gender,
						 comment,
						 e_mail
						 );
		
		}
		// Only slots 0 and 1 are filled, so slot 2 is still null when the array is handed to
		// getHttpContent.
		string[] arrCmd = new string[3];
		arrCmd[0] = "CMD037";
		
		string base64Param = string.Empty;
		// The payload is encoded before sb changes. The next steps reuse the same builder, first
		// to log "CMD037=<plain payload>" and then to build the "param=" string, so these steps
		// must stay in this order.
		base64Param = ZipCompBase64.GetBase64FromString( sb.ToString(), false );
		
		sb.Insert( 0, "=" );
		sb.Insert( 0, arrCmd[0] );
		Debug.Log( sb.ToString() );
		
		sb.Remove( 0, sb.Length );
		sb.Append( "param=" );
		sb.Append( base64Param );
		arrCmd[1] = sb.ToString ();
		
		// The callback runs when the reply arrives and writes to the same static sb, so it clears
		// the builder before using it for its log line.
		HttpInstance.instance.getHttpContent(arrCmd,(value) => {
			isCMD037 = false;
			sb.Remove (0, sb.Length);
			sb.Append ("037update ====");
			sb.Append (value.ToString().Trim());
			Debug.Log (sb);
			// The "error" check compares the untrimmed reply, while the status code below is
			// trimmed after the split on '|'.
			if(value != "error") {
				string[] arrayUserData = value.Split('|');
				
				//1이면 성공.
				if(arrayUserData[0].ToString().Trim() == "1") {
					// Status "1" and the codes listed in the next branch are passed through
					// unchanged. Any other first field, or an "error" reply, reaches the target as
					// "0", so the target's method receives exactly one string per request.
					target.SendMessage(functionName, arrayUserData[0].ToString().Trim());
				}
				//1012이면 회원코드문제
				else if(arrayUserData[0].ToString().Trim() == "1012" || arrayUserData[0].ToString().Trim() == "1013" || arrayUserData[0].ToString().Trim() == "1014" || arrayUserData[0].ToString().Trim() == "0") {
					target.SendMessage(functionName, arrayUserData[0].ToString().Trim());
				}else {
					Debug.Log ("--net error 037");
					target.SendMessage(functionName, "0");
				}
			}else {
				target.SendMessage(functionName, "0");
				Debug.Log ("--net error 037");
			}
			
		});
	}


	// 사용자검색
	public static void CMD038( int level, string nextCmd )
	{
		// The level is the only argument sent. The reply is acted on only when nextCmd is
		// "QuickMatch"; otherwise it is logged and dropped.
		isCMD038 = true;
		sb.Remove (0, sb.Length);
		sb.Append (level);
		
		string[] arrCmd = new string[3];
		arrCmd[0] = "CMD038";
		
		string base64Param = string.Empty;
		base64Param = ZipCompBase64.GetBase64FromString( sb.ToString(), false );
		
		sb.Insert( 0, "=" );
		sb.Insert( 0, arrCmd[0] );
		Debug.Log( sb.ToString() );
		
		sb.Remove( 0, sb.Length );
		sb.Append( "param=" );
		sb.Append( base64Param );
		arrCmd[1] = sb.ToString ();
		
		HttpInstance.instance.getHttpContent(arrCmd,(value) => {
			isCMD038 = false;
			sb.Remove (0, sb.Length);
			sb.Append ("038update ====");
			sb.Append (value.ToString().Trim());
			Debug.Log (sb);
			if(value != "error") {
				string[] arrayUserData = value.Split('|');
				if(nextCmd == "QuickMatch")  {
					// The "BattleMenu" root and its "BattleMenuAttack(Clone)" child are looked up
					// by name when the reply arrives, not when the request is sent.
					GameObject rootBattleMenu = GameObject.Find ("BattleMenu");
					GameObject GoBattleMenuAttack = Utility.FindGameObject( rootBattleMenu, "BattleMenuAttack(Clone)" );
					
					Debug.Log ("Battle root");
					//에러 발생
					if(arrayUserData[0].ToString().Trim ()== "1012" || arrayUserData[0].ToString().Trim() == "1013" || arrayUserData[0].ToString().Trim() == "1014") {
						GoBattleMenuAttack.GetComponent<BattleMenuAttackManager>().SetFirstState();
						GoBattleMenuAttack.GetComponent<BattleMenuAttackManager>().OpenPopAlertNetErrorCode(value.ToString().Trim());
						
					}
					//검색된 사용자가 없음.
					else if(arrayUserData[0].ToString().Trim() == "0") {
						GoBattleMenuAttack.GetComponent<BattleMenuAttackManager>().SetFirstState();
						GoBattleMenuAttack.GetComponent<BattleMenuAttackManager>().OpenPopAlertBattleUserNothing(); 
					}
					else {
						
						//유저리스트
						int userCount = int.Parse(arrayUserData[0].ToString().Trim());
						
						
						// Any first field other than the listed codes and "0" is parsed as a user
						// count; a non-numeric value makes int.Parse throw. Each user takes ten
						// consecutive fields, at indices i*10+1 through i*10+10. With a count of
						// 2, the first user is fields 1–10 and the second is fields 11–20, so the
						// reply must hold at least 1 + 10*count fields.
						for(int i=0; i<userCount; i++) {
							
							string rmUserCode = arrayUserData[i * 10 + 1].ToString().Trim();
							string rmUserid = arrayUserData[i * 10 + 2].ToString().Trim();
							
							bool isMineUser= false;
							//저장된 아이디와 같다면 리스트에서 제거.
							if(rmUserid == UserData.Instance.userName || rmUserCode == AppGlobals.USER_CODE) {
								isMineUser = true;
							}
							
							if(!isMineUser) {
								NetData.UserData tmpData = new NetData.UserData();
								
								tmpData.userCode = arrayUserData[i * 10 + 1].ToString().Trim();
								tmpData.userID = arrayUserData[i * 10 + 2].ToString().Trim();
								tmpData.macAddress = arrayUserData[i * 10 + 3].ToString().Trim();
								tmpData.os = arrayUserData[i * 10 + 4].ToString().Trim();
								tmpData.hubUID = arrayUserData[i * 10 + 5].ToString().Trim();
								tmpData.userLevel = int.Parse(arrayUserData[i * 10 + 6].ToString().Trim());
								tmpData.faceImageUrl = arrayUserData[i * 10 + 7].ToString().Trim();
								tmpData.userWin = int.Parse(arrayUserData[i * 10 + 8].ToString().Trim ());
								tmpData.userBattle = int.Parse(arrayUserData[i * 10 + 9].ToString().Trim ());
								tmpData.userComment = arrayUserData[i * 10 + 10].ToString().Trim();
								// Entries are appended to btlRandomUsers without clearing it
								// first, so anything the list already held stays ahead of the new
								// users.
								UserData.Instance.btlRandomUsers.Add( tmpData );
							}
						}
						
						UserData.Instance.isRandomUserPop = false;
						
						Debug.Log ("AttackQuickMatch->cmd011->cmd009 root");
						// This runs only after the loop has filled the list, so the attack menu
						// reads the users just added.
						GoBattleMenuAttack.GetComponent<BattleMenuAttackManager>().SetQuickSelectedFriendBaseData(); 
					}
				}
			}else {
				Debug.Log ("--net error 011");
				// On a transport error the menu is reset and a network error popup is shown, but
				// only for the "QuickMatch" caller.
				if(nextCmd == "QuickMatch") {
					GameObject rootBattleMenu = GameObject.Find ("BattleMenu");
					GameObject GoBattleMenuAttack = Utility.FindGameObject( rootBattleMenu, "BattleMenuAttack(Clone)" );
					GoBattleMenuAttack.GetComponent<BattleMenuAttackManager>().SetFirstState();
					GoBattleMenuAttack.GetComponent<BattleMenuAttackManager>().OpenPopAlertNetError();
				}
			}
		});
	}

	
	/// <summary>
	/// Uploads the player's profile as twelve '|'-separated fields: face url, level, win, battle,
	/// gold, star, potion, friendly, comment, save_data, town_data and hero_data. An empty or null
	/// comment is sent as ".", as in CMD037. AppendFormat writes friendly, a float, in the current
	/// culture's number format.
	/// </summary>
	public static void CMD039( string face_url, int level, int win, int battle, int gold, int star, int potion, 
                              float friendly, string comment, string save_data, string town_data, string hero_data, GameObject target, string functionName) {
		isCMD039 = true;
		sb.Remove (0, sb.Length);

        if (comment != null && comment != string.Empty) {
             sb.AppendFormat ("{0}|{1}|{2}|{3}|{4}|{5}|{6}|{7}|{8}|", 
		                 face_url, 
		                 level,
						 win,
						 battle,
						 gold,
						 star,
						 potion,
						 friendly,
						 comment
						 );
		} else {
			sb.AppendFormat ("{0}|{1}|{2}|{3}|{4}|{5}|{6}|{7}|{8}.|", 
		                 face_url, 
		                 level,
						 win,
						 battle,
						 gold,
						 star,
						 potion,
						 friendly,
						 comment
						 );
		}

		// The three blobs are appended as they are, after the trailing '|' of the formatted part.
		// Any '|' inside them therefore adds extra fields to the payload.
		sb.Append (save_data);
		sb.Append ("|");
		
		sb.Append (town_data);
		sb.Append ("|");
		
		sb.Append (hero_data);

		string[] arrCmd = new string[3];
		arrCmd[0] = "CMD039";
		
		string base64Param = string.Empty;
		base64Param = ZipCompBase64.GetBase64FromString( sb.ToString(), false );
		
		sb.Insert( 0, "=" );
		sb.Insert( 0, arrCmd[0] );
		Debug.Log( sb.ToString() );
		
		sb.Remove( 0, sb.Length );
		sb.Append( "param=" );
		sb.Append( base64Param );
		arrCmd[1] = sb.ToString ();
		
		HttpInstance.instance.getHttpContent(arrCmd,(value) => {
			isCMD039 = false;
			sb.Remove (0, sb.Length);
			sb.Append ("039update ====");
			sb.Append (value.ToString().Trim());
			Debug.Log (sb);

		if(value != "error") {
				string[] arrayUserData = value.Split('|');
				
				//1이면 성공.
				if(arrayUserData[0].ToString().Trim() == "1") {
					target.SendMessage(functionName, arrayUserData[0].ToString().Trim());
				}else {
					Debug.Log ("--net error 039");
					
					//1012이면 회원코드문제 9이면 다른기기로 접속
					if(arrayUserData[0].ToString().Trim() == "1012" || arrayUserData[0].ToString().Trim() == "1013" || arrayUserData[0].ToString().Trim() == "1014" || arrayUserData[0].ToString().Trim() == "9" || arrayUserData[0].ToString().Trim() == "0" || arrayUserData[0].ToString().Trim() == "2") {
						// Status "1" and the codes checked here reach the target unchanged. Every
						// other code, and an "error" reply, is reported as "1013", so the target
						// cannot tell an unknown reply from that code.
						target.SendMessage(functionName, arrayUserData[0].ToString().Trim());
					}
					else {
						//에러코드를 1013으로 지정.
						target.SendMessage(functionName, "1013");
					}
				}
			}else {
				target.SendMessage(functionName, "1013");
				Debug.Log ("--net error 039");
			}
		});

	}

	
	/// <summary>
	/// Sends a fixed "0" and has no target. The reply only decides which line is logged, and codes
	/// 1012, 1013 and 1014 are ignored without a log.
	/// </summary>
	public static void CMD040() {
		isCMD040 = true;
		sb.Remove (0, sb.Length);
		sb.Append ("0");
		string[] arrCmd = new string[3];
		arrCmd[0] = "CMD040";
		
		string base64Param = string.Empty;
		base64Param = ZipCompBase64.GetBase64FromString( sb.ToString(), false );
		
		sb.Insert( 0, "=" );
		sb.Insert( 0, arrCmd[0] );
		Debug.Log( sb.ToString() );
		
		sb.Remove( 0, sb.Length );
		sb.Append( "param=" );
		sb.Append( base64Param );
		arrCmd[1] = sb.ToString ();

		HttpInstance.instance.getHttpContent(arrCmd,(value) => {
			isCMD040 = false;
			sb.Remove (0, sb.Length);
			sb.Append ("040update ====");
			sb.Append (value.ToString().Trim());
			Debug.Log (sb);
			if(value != "error") {
				string[] arrayUserData = value.Split('|');
					
				if(arrayUserData[0].ToString().Trim() == "1012" || arrayUserData[0].ToString().Trim() == "1013" || arrayUserData[0].ToString().Trim() == "1014") {
					
				}
				//다른기기로 접속 확인
				else if(arrayUserData[0].ToString().Trim() == "9") {
					Debug.Log ("---- another login ----");
				}else {
					Debug.Log ("---- normal login ----");
				}
				
			}else {
				Debug.Log ("------net error 040");
			}
		});

	}


	/// <summary>
	/// Sends the user id and reports one status string to the target. The codes 1012, 1013, 1014,
	/// 0, 1, 9 and -1 pass through; any other code or an "error" reply becomes "1013". Unlike the
	/// other commands here, target may be null, and then the reply is only logged.
	/// </summary>
	public static void CMD041(string user_id, GameObject target, string functionName) {
		// The shared isBackTitleRoot flag is cleared as soon as this command is called, before any
		// reply arrives.
		isBackTitleRoot = false;
		
		
		isCMD041 = true;
		sb.Remove (0, sb.Length);
		sb.Append (user_id);
		string[] arrCmd = new string[3];
		arrCmd[0] = "CMD041";
		
		string base64Param = string.Empty;
		base64Param = ZipCompBase64.GetBase64FromString( sb.ToString(), false );
		
		sb.Insert( 0, "=" );
		sb.Insert( 0, arrCmd[0] );
		Debug.Log( sb.ToString() );
		
		sb.Remove( 0, sb.Length );
		sb.Append( "param=" );
		sb.Append( base64Param );
		arrCmd[1] = sb.ToString ();
		
		HttpInstance.instance.getHttpContent(arrCmd,(value) => {
			isCMD041 = false;
			sb.Remove (0, sb.Length);
			sb.Append ("041update ====");
			sb.Append (value.ToString().Trim());
			Debug.Log (sb);
			if(value != "error") {
				string[] arrayUserData = value.Split('|');
				
				if(arrayUserData[0].ToString().Trim()== "1012" || arrayUserData[0].ToString().Trim() == "1013" 
                    || arrayUserData[0].ToString().Trim() == "1014" || arrayUserData[0].ToString().Trim() == "0" ||  
                    arrayUserData[0].ToString().Trim() == "1" || arrayUserData[0].ToString().Trim() == "9" || 
                    arrayUserData[0].ToString().Trim() == "-1") {
                    if(target != null) {
					    target.SendMessage(functionName, arrayUserData[0].ToString().Trim());
                    }
				}
				else {
                    if(target != null) {
					    target.SendMessage(functionName, "1013");
                    }
				}
				
			}else {
				Debug.Log ("--net error 041");
				//에러코드를 1013으로 지정.
                if(target != null) {
				    target.SendMessage(functionName, "1013");
                }
			}
			
		});
	}


	/// <summary>
	/// Sends a fixed "0" and forwards the trimmed reply to the target without splitting or checking
	/// it, so the target also receives "error" or a status code as plain text.
	/// </summary>
	public static void CMD042(GameObject target, string functionName) {
		isCMD042 = true;
		sb.Remove (0, sb.Length);
		sb.Append ("0");
		string[] arrCmd = new string[3];
		arrCmd[0] = "CMD042";
		
		string base64Param = string.Empty;
		base64Param = ZipCompBase64.GetBase64FromString( sb.ToString(), false );
		
		sb.Insert( 0, "=" );
		sb.Insert( 0, arrCmd[0] );
		Debug.Log( sb.ToString() );
		
		sb.Remove( 0, sb.Length );
		sb.Append( "param=" );
		sb.Append( base64Param );
		arrCmd[1] = sb.ToString ();
		
		HttpInstance.instance.getHttpContent(arrCmd,(value) => {
			isCMD042 = false;
			//스토어의 종류를 구한다.
			target.SendMessage(functionName,value.ToString().Trim());   
		});
	}


	//친구 추가
	public static void CMD044( string user_code, string user_id, GameObject target, string functionName) {
		// Sends user_code and user_id as two '|'-separated fields. The reply is logged and passed
		// to the target whole and unparsed, so the target's method does all status handling.
		isCMD044 = true;
		sb.Remove (0, sb.Length);
		sb.Append (user_code);
		sb.AppendFormat( "|{0}", user_id );
		string[] arrCmd = new string[3];
		arrCmd[0] = "CMD044";
		
		string base64Param = string.Empty;
		base64Param = ZipCompBase64.GetBase64FromString( sb.ToString(), false );
		
		sb.Insert( 0, "=" );
		sb.Insert( 0, arrCmd[0] );
		Debug.Log( sb.ToString() );
		
		sb.Remove( 0, sb.Length );
		sb.Append( "param=" );
		sb.Append( base64Param );
		arrCmd[1] = sb.ToString ();

		HttpInstance.instance.getHttpContent(arrCmd,(value) => {
			isCMD044 = false;
			sb.Remove (0, sb.Length);
			sb.Append ("044update ====");
			sb.Append (value.ToString().Trim());
			Debug.Log (sb);
			target.SendMessage(functionName, value.ToString().Trim());
		 });
	}


	/// <summary>
	/// Same flow as CMD044, with user_code as the only field.
	/// </summary>
	public static void CMD045(string user_code,  GameObject target, string functionName) {
		isCMD045 = true;
		sb.Remove (0, sb.Length);
		sb.Append (user_code);
		string[] arrCmd = new string[3];
		arrCmd[0] = "CMD045";
		
		string base64Param = string.Empty;
		base64Param = ZipCompBase64.GetBase64FromString( sb.ToString(), false );
		
		sb.Insert( 0, "=" );
		sb.Insert( 0, arrCmd[0] );
		Debug.Log( sb.ToString() );
		
		sb.Remove( 0, sb.Length );
		sb.Append( "param=" );
		sb.Append( base64Param );
		arrCmd[1] = sb.ToString ();

		HttpInstance.instance.getHttpContent(arrCmd,(value) => {
			isCMD045 = false;
			sb.Remove (0, sb.Length);
			sb.Append ("045update ====");
			sb.Append (value.ToString().Trim());
			Debug.Log (sb);
			target.SendMessage(functionName, value.ToString().Trim());
		 });
	}


	// 판매 베스트 상품
	public static void CMD046() {
		isCMD046 = true;
		string[] arrCmd = new string[3];
		arrCmd[0] = "CMD046";
		
		string base64Param = string.Empty;
		// The fixed argument "0" is encoded directly, so sb is used here only for the log line and
		// the param string.
		base64Param = ZipCompBase64.GetBase64FromString( "0", false );
		
		sb.Remove( 0, sb.Length );
		sb.Insert( 0, "=" );
		sb.Insert( 0, arrCmd[0] );
		Debug.Log( sb.ToString() );
		
		sb.Remove( 0, sb.Length );
		sb.Append( "param=" );
		sb.Append( base64Param );
		arrCmd[1] = sb.ToString ();

		HttpInstance.instance.getHttpContent(arrCmd,(value) => {
			isCMD046 = false;
			sb.Remove (0, sb.Length);
			sb.Append ("046update ====");
			sb.Append (value.ToString().Trim());
			Debug.Log (sb);
			
			if(value != "error") {
				string[] arrayUserData = value.Split('|');
				
				// The list is cleared first so entries from an earlier reply never mix in. On the
				// error-code return below it stays empty, and the four best IDs keep their
				// previous values.
				if(AppGlobals.starShopBests.Count > 0) {
					AppGlobals.starShopBests.Clear();
				}
				
				if(arrayUserData[0].ToString().Trim() == "1012" || arrayUserData[0].ToString().Trim() == "1013" || arrayUserData[0].ToString().Trim() == "1014") {
					Debug.Log ("------net error 046");
					return;
				}
				
				// The first field is the number of entries. Each entry takes three fields (item
				// id, name and buy count) at indices i*3+1 to i*3+3, so a count of 2 reads fields
				// 1–3 and 4–6.
				int bestCount = int.Parse(arrayUserData[0]);
				
				for(int i=0; i<bestCount; i++) {
					StarShopBestData tmpData = new StarShopBestData();
					tmpData.itemID = int.Parse(arrayUserData[i * 3 + 1].ToString().Trim());
					tmpData.itemName = arrayUserData[i * 3 + 2].ToString().Trim();
					tmpData.buyCount = int.Parse(arrayUserData[i * 3 + 3].ToString().Trim());
					AppGlobals.starShopBests.Add( tmpData );
				}
				
				
				int sourceSize = AppGlobals.starShopBests.Count;
				
				// Each category tracks its highest buyCount and that entry's list index. Because
				// the maximum starts at 0 and the test is a strict '>', an entry with a count of 0
				// is never chosen and ties keep the earlier entry.
				int maxGoldIndex = -1;
				int maxGold = 0;
				int maxCashIndex = -1;
				int maxCash = 0;
				int maxItemIndex = -1;
				int maxItem = 0;
				int maxSetIndex = -1;
				int maxSet = 0;
				
				// Categories are chosen by item id range: 0–5, 10–15, 20–30 and 40–45. Ids outside
				// these ranges are stored but can never win. For example, entries (3, count 7),
				// (4, count 9) and (12, count 0) give goldBestID 4 and cashBestID -1.
				for(int i=0; i<sourceSize; i++) {
					//gold
					if(AppGlobals.starShopBests[i].itemID >= 0 && AppGlobals.starShopBests[i].itemID <= 5) {
						if( AppGlobals.starShopBests[i].buyCount > maxGold) {
							maxGold = AppGlobals.starShopBests[i].buyCount;
							maxGoldIndex = i;
						}
					}
					//cash
					else if(AppGlobals.starShopBests[i].itemID >= 10 && AppGlobals.starShopBests[i].itemID <= 15) {
						if( AppGlobals.starShopBests[i].buyCount > maxCash) {
							maxCash = AppGlobals.starShopBests[i].buyCount;
							maxCashIndex = i;
						}
					}
					//Item
					else if(AppGlobals.starShopBests[i].itemID >= 20 && AppGlobals.starShopBests[i].itemID <= 30) {
						if( AppGlobals.starShopBests[i].buyCount > maxItem) {
							maxItem = AppGlobals.starShopBests[i].buyCount;
							maxItemIndex = i;
						}
					}  
					//Set
					else if(AppGlobals.starShopBests[i].itemID >= 40 && AppGlobals.starShopBests[i].itemID <= 45) {
						if( AppGlobals.starShopBests[i].buyCount > maxSet) {
							maxSet = AppGlobals.starShopBests[i].buyCount;
							maxSetIndex = i;
						}
					}
				}
				
				// -1 marks a category that had no entry with a count above zero.
				if(maxGoldIndex != -1) {
					AppGlobals.goldBestID = AppGlobals.starShopBests[maxGoldIndex].itemID;
				}
				else {
					AppGlobals.goldBestID = -1;
				}
				
				if(maxCashIndex != -1) {
					AppGlobals.cashBestID = AppGlobals.starShopBests[maxCashIndex].itemID;
				}
				else {
					AppGlobals.cashBestID = -1;
				}
				
				
				if(maxItemIndex != -1) {
					AppGlobals.itemBestID = AppGlobals.starShopBests[maxItemIndex].itemID;
				}
				else {
					AppGlobals.itemBestID = -1;
				}
				
				
				if(maxSetIndex != -1) {
					AppGlobals.setBestID = AppGlobals.starShopBests[maxSetIndex].itemID;
				}
				else {
					AppGlobals.setBestID = -1;
				}
				
				
				// Only the four best IDs outlive this callback; the list itself is emptied again.
				AppGlobals.starShopBests.Clear();
				
			}else {
				Debug.Log ("------net error 046");
			}
		});

	}


	// 교환소 알림 메세지
	public static void CMD047() {
		isCMD047 = true;
		string[] arrCmd = new string[3];
		arrCmd[0] = "CMD047";
		
		string base64Param = string.Empty;
		// As in CMD046, the fixed "0" is encoded directly without building the payload in sb.
		base64Param = ZipCompBase64.GetBase64FromString( "0", false );
		
		sb.Remove( 0, sb.Length );
		sb.Insert( 0, "=" );
		sb.Insert( 0, arrCmd[0] );
		Debug.Log( sb.ToString() );
		
		sb.Remove( 0, sb.Length );
		sb.Append( "param=" );
		sb.Append( base64Param );
		arrCmd[1] = sb.ToString ();

		HttpInstance.instance.getHttpContent(arrCmd,(value) => {
			isCMD047 = false;
			sb.Remove (0, sb.Length);
			sb.Append ("047update ====");
			sb.Append (value.ToString().Trim());
			Debug.Log (sb);
			
			if(value != "error") {
				string[] arrayUserData = value.Split('|');
				if(arrayUserData[0].ToString().Trim() == "1012" || arrayUserData[0].ToString().Trim() == "1013" || arrayUserData[0].ToString().Trim() == "1014") {
					Debug.Log ("error code");
				}else {
					// The first field counts the messages, and message i is field i+1, so "2|a|b"
					// adds two notices. Notices are appended to simpleNotices without clearing it,
					// so each call adds to what earlier calls stored.
					int noticeCount = int.Parse(arrayUserData[0]);
					for(int i=0; i<noticeCount; i++) {
						SimpleNotice notice = new SimpleNotice();
						notice.msg =  arrayUserData[ i+ 1].ToString().Trim();
						UserData.Instance.simpleNotices.Add( notice );
					}
				}
			}else {
				Debug.Log ("------net error 047");
			}
		});
	}
	
	// 서버 시간 알림
	public static void CMD099() {
		// On success this stores the server clock; on any failure it opens a time error popup
		// instead.
		isCMD099 = true;
		
		sb.Remove (0, sb.Length);
		sb.Append ("0");
		string[] arrCmd = new string[3];
		arrCmd[0] = "CMD099";
		
		string base64Param = string.Empty;
		base64Param = ZipCompBase64.GetBase64FromString( sb.ToString(), false );
		
		sb.Insert( 0, "=" );
		sb.Insert( 0, arrCmd[0] );
		Debug.Log( sb.ToString() );
		
		sb.Remove( 0, sb.Length );
		sb.Append( "param=" );
		sb.Append( base64Param );
		arrCmd[1] = sb.ToString ();
		
		HttpInstance.instance.getHttpContent(arrCmd,(value) => {
			isCMD099 = false;
			sb.Remove (0, sb.Length);
			sb.Append ("099update ====");
			sb.Append (value.ToString().Trim());
			Debug.Log (sb);
			// isShowError collects every failure path (a listed status code, "0", a malformed
			// time, or "error") so the popup logic runs once at the end.
			bool isShowError = false;
			
				if(value != "error") {
					string[] arrayUserData = value.Split('|');
				if(arrayUserData[0].ToString().Trim ()== "1012" || arrayUserData[0].ToString().Trim() == "1013" || arrayUserData[0].ToString().Trim() == "1014") {
					isShowError = true;
				}
				else if(arrayUserData[0].ToString().Trim() == "0")  {
					isShowError =true;
				}
				else {
					// The time must be six '-'-separated numbers, read in order as year, month,
					// day, hour, minute and second. Any other part count is treated as an error. A
					// non-numeric part or an out-of-range value instead throws from int.Parse or
					// the DateTime constructor.
					string[] dates = arrayUserData[0].ToString().Trim().Split('-');
					if(dates.Length == 6) {	
						AppGlobals.SERVER_TIME = new DateTime(int.Parse(dates[0].ToString().Trim()), int.Parse(dates[1].ToString().Trim()), int.Parse(dates[2].ToString().Trim()),
							int.Parse(dates[3].ToString().Trim()), int.Parse(dates[4].ToString().Trim()), int.Parse(dates[5].ToString().Trim()));
						
						// Time.time at the moment of receipt is stored next to SERVER_TIME,
						// pairing the server clock with the local clock.
						AppGlobals.LAST_SERVER_PLAYTIME = Time.time;
					}else {
						isShowError = true;
					}
				}
			}else {
				isShowError =true;
			}
			
			
			if(isShowError) {
				// The map UI is tried first and the title screen second. If neither object exists,
				// the failure is not shown anywhere.
				GameObject goMapUI = GameObject.Find ("Map Main UI");
				
				if(goMapUI != null) {
					goMapUI.GetComponent<MapUIManager>().OpenPopAlertTimeError();
				}
				else {
					GameObject goTitle = GameObject.Find ("Title");
					
					if(goTitle != null) {
						goTitle.GetComponent<TitleMenu>().OpenPopAlertTimeError();
					}
				}
			}
		});
	}
	
	//랭킹명단
	public static void CMD100() {
		// Sends a fixed "0". The reply only selects a log line; nothing is stored or forwarded.
		isCMD100 = true;
		sb.Remove (0, sb.Length);
		sb.Append ("0");
		string[] arrCmd = new string[3];
		arrCmd[0] = "CMD100";
		
		string base64Param = string.Empty;
		base64Param = ZipCompBase64.GetBase64FromString( sb.ToString(), false );
		
		sb.Insert( 0, "=" );
		sb.Insert( 0, arrCmd[0] );
		Debug.Log( sb.ToString() );
		
		sb.Remove( 0, sb.Length );
		sb.Append( "param=" );
		sb.Append( base64Param );
		arrCmd[1] = sb.ToString ();
		
		HttpInstance.instance.getHttpContent(arrCmd,(value) => {
			isCMD100 = false;
			sb.Remove (0, sb.Length);
			sb.Append ("100update ====");
			sb.Append (value.ToString().Trim());
			Debug.Log (sb);
			if(value != "error") {
				string[] arrayUserData = value.Split('|');
				if(arrayUserData[0].ToString().Trim ()== "1012" || arrayUserData[0].ToString().Trim() == "1013" || arrayUserData[0].ToString().Trim() == "1014") {
					Debug.Log ("--net error 100");
				}
				else if(arrayUserData[0].ToString().Trim() == "0") {
					Debug.Log ("--net error 100");
				}else {
					Debug.Log ("--net ok 100");
				}
			}else {
				Debug.Log ("--net error 100");
			}
		});
	}

	/// <summary>
	/// Sends nine '|'-separated fields in parameter order, with the float price written in the
	/// current culture's number format. The target receives the status code when it is 1, 1012,
	/// 1013, 1014, 0 or 9, and "0" for any other code or an "error" reply.
	/// </summary>
	public static void CMD101(string user_id, string email, int level, string order_code, float price, string code, string name, int buy_star, int total_star, GameObject target, string functionName) {
		isCMD101 = true;
		sb.Remove (0, sb.Length);
		sb.AppendFormat( "{0}|{1}|{2}|{3}|{4}|{5}|{6}|{7}|{8}", user_id, email, level, order_code, price, code, name, buy_star, total_star );
		
		string[] arrCmd = new string[3];
		arrCmd[0] = "CMD101";
		
		string base64Param = string.Empty;
		base64Param = ZipCompBase64.GetBase64FromString( sb.ToString(), false );
		
		sb.Insert( 0, "=" );
		sb.Insert( 0, arrCmd[0] );
		Debug.Log( sb.ToString() );
		
		sb.Remove( 0, sb.Length );
		sb.Append( "param=" );
		sb.Append( base64Param );
		arrCmd[1] = sb.ToString ();

		HttpInstance.instance.getHttpContent(arrCmd,(value) => {
			isCMD101 = false;
			sb.Remove (0, sb.Length);
			sb.Append ("101update ====");
			sb.Append (value.ToString().Trim());
			Debug.Log (sb);
			if(value != "error") {
				string[] arrayUserData = value.Split('|');
				//정상적으로 완료
				if(arrayUserData[0].ToString().Trim () == "1" || arrayUserData[0].ToString().Trim() == "1012" || arrayUserData[0].ToString().Trim() == "1013" || arrayUserData[0].ToString().Trim() == "1014" || arrayUserData[0].ToString().Trim() == "0" || arrayUserData[0].ToString().Trim() == "9") {
					target.SendMessage(functionName, arrayUserData[0].ToString().Trim());
				}
				else {
					target.SendMessage(functionName, "0");
				}

			}else {
				Debug.Log ("--net error 101");
				target.SendMessage(functionName, "0");
			}
		});
	}
	
	//아이템 구입 검증
	public static void CMD102(string item_id, string name, GameObject target, string functionName) {
		// Same reply handling as CMD101, with item_id and name as the two request fields.
		isCMD102 = true;
		sb.Remove (0, sb.Length);
		sb.AppendFormat( "{0}|{1}", item_id, name );
		
		string[] arrCmd = new string[3];
		arrCmd[0] = "CMD102";
		
		string base64Param = string.Empty;
		base64Param = ZipCompBase64.GetBase64FromString( sb.ToString(), false );
		
		sb.Insert( 0, "=" );
		sb.Insert( 0, arrCmd[0] );
		Debug.Log( sb.ToString() );
		
		sb.Remove( 0, sb.Length );
		sb.Append( "param=" );
		sb.Append( base64Param );
		arrCmd[1] = sb.ToString ();

		HttpInstance.instance.getHttpContent(arrCmd,(value) => {
			isCMD102 = false;
			sb.Remove (0, sb.Length);
			sb.Append ("102update ====");
			sb.Append (value.ToString().Trim());
			Debug.Log (sb);
			if(value != "error") {
				string[] arrayUserData = value.Split('|');
				//정상적으로 완료
				if(arrayUserData[0].ToString().Trim () == "1" || arrayUserData[0].ToString().Trim() == "1012" || arrayUserData[0].ToString().Trim() == "1013" || arrayUserData[0].ToString().Trim() == "1014" || arrayUserData[0].ToString().Trim() == "0" || arrayUserData[0].ToString().Trim() == "9") {
					target.SendMessage(functionName, arrayUserData[0].ToString().Trim());
				}
				else {
					target.SendMessage(functionName, "0");
				}
			}else {
				Debug.Log ("--net error 101");
				target.SendMessage(functionName, "0");
			}
		});
	}
	
	/// <summary>
	/// Returns true while any listed flag is set, that is, while a request has been sent and its
	/// callback has not run yet. A flag not tested in this chain never counts as pending, so a new
	/// command's flag must be added here to be seen.
	/// </summary>
	public static bool CheckNet() {
		if(isCMD001) return true;
		
		if(isCMD002) return true;
		
		if(isCMD003) return true;
		
		if(isCMD004) return true;
		
		if(isCMD005) return true;
		
		if(isCMD006) return true;
		
		if(isCMD007) return true;
		
		if(isCMD008) return true;
		
		if(isCMD009) return true;
		
		if(isCMD010) return true;
		
		if(isCMD011) return true;
		
		if(isCMD012) return true;
		
		if(isCMD013) return true;
		
		if(isCMD014) return true;
		
		if(isCMD015) return true;
		
		if(isCMD016) return true;
		
		if(isCMD018) return true;
		
		if(isCMD019) return true;
		
		if(isCMD020) return true;
		
		if(isCMD021) return true;
		
		if(isCMD022) return true;
		
		if(isCMD023) return true;
		
		if(isCMD024) return true;
		
		if(isCMD025) return true;
		
		if(isCMD026) return true;
		
		if(isCMD027) return true;
		
		if(isCMD028) return true;
		
		if(isCMD034) return true;
		
		if(isCMD035) return true;
		
		if(isCMD037) return true;
		
		if(isCMD038) return true;
		
		if(isCMD039) return true;
		
		if(isCMD040) return true;
		
		if(isCMD041) return true;
		
		if(isCMD042) return true;
		
		if(isCMD044) return true;
		
		if(isCMD045) return true;
		
		if(isCMD046) return true;
		
		if(isCMD047) return true;
		
		if(isCMD099) return true;
		
		if(isCMD100) return true;
		
		if(isCMD101) return true;
		
		if(isCMD102) return true;
		
		return false;
	}
}
