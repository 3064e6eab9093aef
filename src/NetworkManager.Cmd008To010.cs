/*
 * Sends three server commands, CMD008, CMD009 and CMD010, and routes each reply to the scene
 * object that asked for it. Each method builds a pipe-separated string in the shared static
 * builder sb and encodes it with ZipCompBase64. It then passes an array of the command name,
 * "param=" plus the encoded text, and an unset third slot to HttpInstance.instance.getHttpContent.
 * The matching isCMD flag is raised before the request and lowered at the start of the reply
 * delegate. A reply equal to "error" takes the failure path; any other reply is split on '|', and
 * its trimmed first field is compared as a status string. The nextCmd argument (next_cmd in
 * CMD009) picks which UI object is looked up by name, and so which popup, scene load or follow-up
 * command runs.
 */
using System;
using UnityEngine;

public static partial class NetworkManager
{
	/// <summary>
	/// Uploads nine profile values plus save_data and town_data. Only CODE_LOAD_ATTACK,
	/// CODE_LOAD_DUNGION and CODE_SAVEMAP as nextCmd reach any UI; any other value leads only to
	/// log lines.
	/// </summary>
	public static void CMD008(string face_url, int level, int win, int battle, int gold, int star, int potion, float friendly, string comment, string save_data, string town_data, string nextCmd)
	{
		// Stays true until the reply delegate runs, which clears it on both the success and the
		// "error" path.
		isCMD008 = true;
		// sb is one static builder shared by every command here, so it is emptied before each new
		// use.
		sb.Remove(0, sb.Length);
		// A null or empty comment takes the second format, which differs only in the dot after the
		// ninth field.
		if (comment != null && comment != string.Empty)
		{
			sb.AppendFormat("{0}|{1}|{2}|{3}|{4}|{5}|{6}|{7}|{8}|", new object[]
			{
				face_url,
				level,
				win,
				battle,
				gold,
				star,
				potion,
				friendly,
				comment
			});
		}
		else
		{
			// With a null or empty comment, {8} formats to nothing, so the ninth field becomes a
			// lone "." instead of empty. Example: "f", 3, 1, 2, 50, 0, 4, 0.5 and a null comment
			// give "f|3|1|2|50|0|4|0.5|.|". The value friendly is formatted without a provider, so
			// it uses the current culture's decimal separator.
			sb.AppendFormat("{0}|{1}|{2}|{3}|{4}|{5}|{6}|{7}|{8}.|", new object[]
			{
				face_url,
				level,
				win,
				battle,
				gold,
				star,
				potion,
				friendly,
				comment
			});
		}
		// Final layout is the nine profile fields, then save_data, a pipe, and town_data with no
		// trailing pipe. Both blobs are appended unchanged, so any '|' inside them adds fields to
		// the payload.
		sb.Append(save_data);
		sb.Append("|");
		sb.Append(town_data);
		string[] arrCmd = new string[3];
		string cmdName = "CMD008";
		// The payload is encoded before the "CMD008=" prefix is inserted below, so that prefix
		// appears only in the debug log and never in the request.
		string param = ZipCompBase64.GetBase64FromString(sb.ToString(), false);
		sb.Insert(0, "=");
		sb.Insert(0, cmdName);
		arrCmd[0] = cmdName;
		Debug.Log(sb.ToString());
		// The builder is cleared and reused to form the "param=<encoded>" entry; arrCmd[2] is
		// never assigned and stays null.
		sb.Remove(0, sb.Length);
		sb.Append("param=");
		sb.Append(param);
		arrCmd[1] = sb.ToString();
		// The delegate gets the raw response text; the literal "error" is what the code treats as
		// a failed request.
		HttpInstance.instance.getHttpContent(arrCmd, delegate(string value)
		{
			isCMD008 = false;
			// The callback clears the shared builder again and reuses it for its own log line.
			sb.Remove(0, sb.Length);
			sb.Append("008update ====");
			sb.Append(value.ToString().Trim());
			Debug.Log(sb.ToString());
			if (value != "error")
			{
				// fields[0] holds the status. The "-1" branches below read fields[1] as message
				// text and show it to the player.
				string[] fields = value.Split(new char[]
				{
					'|'
				});
				if (nextCmd == CODE_LOAD_ATTACK)
				{
					// The attack panel is looked up before the status is checked, although the
					// status "1" branch does not use it.
					GameObject battleMenu = GameObject.Find("BattleMenu");
					GameObject battleMenuAttack = Utility.FindGameObject(battleMenu, "BattleMenuAttack(Clone)");
					// On status "1", the selected user's defense heroes and bots become the enemy
					// side, map touch is re-enabled, and the swap scene loads in UserAttack mode.
					// Status "9" opens the login-quit popup and "-1" shows fields[1]. Codes 1012,
					// 1013 and 1014 pass the whole trimmed reply to the error-code popup; anything
					// else shows the generic network error.
					if (fields[0].ToString().Trim() == "1")
					{
						BattleControl.SetEnemyHerosBattle(UserData.Instance.selectedUser.usedDefenseHeroes, UserData.Instance.selectedUser.usedDefenseBots);
						MapManager.isMapTouchActive = true;
						MapSwapLoader.loadingViewMode = MapSwapLoader.LoadingViewMode.UserAttack;
						Application.LoadLevel("AOH_MapSwap");
					}
					else if (fields[0].ToString().Trim() == "9")
					{
						battleMenuAttack.GetComponent<BattleMenuAttackManager>().OpenPopLoginQuitAttackMenu();
					}
					else if (fields[0].ToString().Trim() == "-1")
					{
						battleMenuAttack.GetComponent<BattleMenuAttackManager>().OpenAlertPopFreeMsg(fields[1].ToString().Trim());
					}
					else if (fields[0].ToString().Trim() == "1012" || fields[0].ToString().Trim() == "1013" || fields[0].ToString().Trim() == "1014")
					{
						battleMenuAttack.GetComponent<BattleMenuAttackManager>().OpenPopAlertNetErrorCode(value.ToString().Trim());
					}
					else
					{
						battleMenuAttack.GetComponent<BattleMenuAttackManager>().OpenPopAlertNetError();
					}
				}
				else if (nextCmd == CODE_LOAD_DUNGION)
				{
					GameObject battleMenu = GameObject.Find("BattleMenu");
					GameObject battleMenuDungeon = Utility.FindGameObject(battleMenu, "BattleMenuDungeon(Clone)");
					// SetSubCostGold runs on the dungeon panel before the dungeon battle is
					// configured and the scene changes.
					if (fields[0].ToString().Trim() == "1")
					{
						battleMenuDungeon.GetComponent<BattleMenuDungeonManager>().SetSubCostGold();
						BattleControl.SetDundeonBattle(UserData.Instance.playChapter, UserData.Instance.playStage, UserData.Instance.playDifficult);
						MapManager.isMapTouchActive = true;
						// "Chapter1" to "Chapter4" select the matching loading view. Any other
						// chapter string, including null, falls back to UserAttack; for example,
						// "Chapter5" loads with the UserAttack view.
						if (UserData.Instance.playChapter == "Chapter1")
						{
							MapSwapLoader.loadingViewMode = MapSwapLoader.LoadingViewMode.Dungeon1;
						}
						else if (UserData.Instance.playChapter == "Chapter2")
						{
							MapSwapLoader.loadingViewMode = MapSwapLoader.LoadingViewMode.Dungeon2;
						}
						else if (UserData.Instance.playChapter == "Chapter3")
						{
							MapSwapLoader.loadingViewMode = MapSwapLoader.LoadingViewMode.Dungeon3;
						}
						else if (UserData.Instance.playChapter == "Chapter4")
						{
							MapSwapLoader.loadingViewMode = MapSwapLoader.LoadingViewMode.Dungeon4;
						}
						else
						{
							MapSwapLoader.loadingViewMode = MapSwapLoader.LoadingViewMode.UserAttack;
						}
						Application.LoadLevel("AOH_MapSwap");
					}
					else if (fields[0].ToString().Trim() == "9")
					{
						battleMenuDungeon.GetComponent<BattleMenuDungeonManager>().OpenPopLoginQuitBattleMenuDungeon();
					}
					else if (fields[0].ToString().Trim() == "-1")
					{
						battleMenuDungeon.GetComponent<BattleMenuDungeonManager>().OpenAlertPopFreeMsg(fields[1].ToString().Trim());
					}
					else
					{
						// The dungeon route has no separate 1012-1014 case, unlike the attack
						// route, so those codes also reach this generic load-error popup.
						battleMenuDungeon.GetComponent<BattleMenuDungeonManager>().OpenPopNetErrorDungeonLoad();
					}
				}
				else if (nextCmd == CODE_SAVEMAP)
				{
					GameObject mapMainUI = GameObject.Find("Map Main UI");
					// After a map save, status "1" leads to nothing further.
					if (fields[0].ToString().Trim() == "1")
					{
					}
					else if (fields[0].ToString().Trim() == "9")
					{
						mapMainUI.GetComponent<MapUIManager>().OpenPopLoginQuitMapUIMgr();
					}
					else if (fields[0].ToString().Trim() == "-1")
					{
						mapMainUI.GetComponent<MapUIManager>().OpenAlertPopFreeMsg(fields[1].ToString().Trim());
					}
					else
					{
						mapMainUI.GetComponent<MapUIManager>().OpenPopSelectNetErrorCmd008SaveMap();
					}
				}
			}
			else
			{
				// On a failed request, each of the three routes shows its own network-error popup;
				// any other nextCmd gets only this log line.
				Debug.Log("------net error 008");
				if (nextCmd == CODE_LOAD_ATTACK)
				{
					GameObject battleMenu = GameObject.Find("BattleMenu");
					GameObject battleMenuAttack = Utility.FindGameObject(battleMenu, "BattleMenuAttack(Clone)");
					battleMenuAttack.GetComponent<BattleMenuAttackManager>().OpenPopAlertNetError();
				}
				else if (nextCmd == CODE_LOAD_DUNGION)
				{
					GameObject battleMenu = GameObject.Find("BattleMenu");
					GameObject battleMenuDungeon = Utility.FindGameObject(battleMenu, "BattleMenuDungeon(Clone)");
					battleMenuDungeon.GetComponent<BattleMenuDungeonManager>().OpenPopNetErrorDungeonLoad();
				}
				else if (nextCmd == CODE_SAVEMAP)
				{
					GameObject mapMainUI = GameObject.Find("Map Main UI");
					mapMainUI.GetComponent<MapUIManager>().OpenPopSelectNetErrorCmd008SaveMap();
				}
			}
		});
	}

	/// <summary>
	/// Sends only user_code. With next_cmd "battle", the reply feeds friend character data into
	/// whichever battle panel is open. With any other next_cmd, the reply loads the player's own
	/// character data and then continues with CMD007.
	/// </summary>
	public static void CMD009(string user_code, string next_cmd)
	{
		isCMD009 = true;
		sb.Remove(0, sb.Length);
		sb.Append(user_code);
		string[] arrCmd = new string[3];
		string cmdName = "CMD009";
		string param = ZipCompBase64.GetBase64FromString(sb.ToString(), false);
		sb.Insert(0, "=");
		sb.Insert(0, cmdName);
		arrCmd[0] = cmdName;
		Debug.Log(sb.ToString());
		sb.Remove(0, sb.Length);
		sb.Append("param=");
		sb.Append(param);
		arrCmd[1] = sb.ToString();
		HttpInstance.instance.getHttpContent(arrCmd, delegate(string value)
		{
			isCMD009 = false;
			sb.Remove(0, sb.Length);
			sb.Append("009update ====");
			sb.Append(value.ToString().Trim());
			Debug.Log(sb.ToString());
			if (value != "error")
			{
				string[] fields = value.Split(new char[]
				{
					'|'
				});
				// In the battle route every lookup is null-checked. The defense panel under
				// BattleMenu is preferred, and the attack panel is used only when no defense panel
				// exists.
				if (next_cmd == "battle")
				{
					// Codes 1012, 1013 and 1014 hand the full trimmed reply to the panel's
					// error-code popup. The attack panel first gets SetFirstState.
					if (fields[0].ToString().Trim() == "1012" || fields[0].ToString().Trim() == "1013" || fields[0].ToString().Trim() == "1014")
					{
						GameObject battleMenu = GameObject.Find("BattleMenu");
						if (battleMenu != null)
						{
							GameObject battleMenuDefense = Utility.FindGameObject(battleMenu, "BattleMenuDefense(Clone)");
							if (battleMenuDefense != null)
							{
								Debug.Log("DefMenu->cmd009->AtkMenu root:1 empty");
								battleMenuDefense.GetComponent<BattleMenuDefenseManager>().OpenPopAlertNetErrorCode(value.ToString().Trim());
							}
							else
							{
								GameObject battleMenuAttack = Utility.FindGameObject(battleMenu, "BattleMenuAttack(Clone)");
								if (battleMenuAttack != null)
								{
									Debug.Log("AtkMenu->cmd009->AtkMenu root:1 empty");
									battleMenuAttack.GetComponent<BattleMenuAttackManager>().SetFirstState();
									battleMenuAttack.GetComponent<BattleMenuAttackManager>().OpenPopAlertNetErrorCode(value.ToString().Trim());
								}
							}
						}
					}
					else if (fields[0].ToString().Trim() == "0")
					{
						// Status "0" loads no data and goes straight to applying the friend
						// selection on the panel found.
						GameObject battleMenu = GameObject.Find("BattleMenu");
						if (battleMenu != null)
						{
							GameObject battleMenuDefense = Utility.FindGameObject(battleMenu, "BattleMenuDefense(Clone)");
							if (battleMenuDefense != null)
							{
								Debug.Log("DefMenu->cmd009->AtkMenu root:1 empty");
								battleMenuDefense.GetComponent<BattleMenuDefenseManager>().SetSelectedFriendCharactersToAttack();
							}
							else
							{
								GameObject battleMenuAttack = Utility.FindGameObject(battleMenu, "BattleMenuAttack(Clone)");
								if (battleMenuAttack != null)
								{
									Debug.Log("AtkMenu->cmd009->AtkMenu root:1 empty");
									battleMenuAttack.GetComponent<BattleMenuAttackManager>().SetSelectedFriendCharacters();
								}
							}
						}
					}
					else
					{
						GameObject battleMenu = GameObject.Find("BattleMenu");
						if (battleMenu != null)
						{
							// Any other status is read as carrying friend data in fields[1]. That
							// data is loaded before either panel applies the selection, and only
							// when BattleMenu exists.
							SaveManager.LoadNetFriendCharItemData(fields[1].ToString().Trim());
							GameObject battleMenuDefense = Utility.FindGameObject(battleMenu, "BattleMenuDefense(Clone)");
							if (battleMenuDefense != null)
							{
								Debug.Log("DefMenu->cmd009->AtkMenu root:2");
								battleMenuDefense.GetComponent<BattleMenuDefenseManager>().SetSelectedFriendCharactersToAttack();
							}
							else
							{
								GameObject battleMenuAttack = Utility.FindGameObject(battleMenu, "BattleMenuAttack(Clone)");
								if (battleMenuAttack != null)
								{
									Debug.Log("AtkMenu->cmd009->AtkMenu root:2");
									battleMenuAttack.GetComponent<BattleMenuAttackManager>().SetSelectedFriendCharacters();
								}
							}
						}
					}
				}
				else if (fields[0].ToString().Trim() == "1012" || fields[0].ToString().Trim() == "1013" || fields[0].ToString().Trim() == "1014")
				{
					// Outside the battle route, codes 1012 to 1014 clear the logged-in flag. The
					// error is then shown on the Title screen, or, when AppGlobals.isGameReload is
					// set, as the MapSwapLoader retry popup.
					UserData.Instance.isLogIn = false;
					if (!AppGlobals.isGameReload)
					{
						GameObject title = GameObject.Find("Title");
						if (title != null)
						{
							title.GetComponent<TitleMenu>().OpenAlertPopNetErrorCode(value.ToString().Trim());
						}
					}
					else
					{
						GameObject mapSwapLoader = GameObject.Find("MapSwapLoader");
						if (mapSwapLoader != null)
						{
							mapSwapLoader.GetComponent<MapSwapLoader>().OpenPopNetErrorRetry();
						}
					}
				}
				else if (fields[0].ToString().Trim() == "0")
				{
					Debug.Log("cmd009->cmd007 root:1");
					// Status "0" moves on to CMD007 without loading any character data.
					NetworkManager.CMD007();
				}
				else
				{
					// For any other status, fields[1] is loaded as the player's character and item
					// data first, so it is already stored when CMD007 is sent.
					SaveManager.LoadNetCharItemData(fields[1].ToString().Trim());
					Debug.Log("cmd009->cmd007 root:2");
					NetworkManager.CMD007();
				}
			}
			else
			{
				Debug.Log("------net error 009");
				// A failed request in the battle route uses the same defense-then-attack lookup.
				// The attack panel is reset with SetFirstState before its popup opens.
				if (next_cmd == "battle")
				{
					GameObject battleMenu = GameObject.Find("BattleMenu");
					if (battleMenu != null)
					{
						GameObject battleMenuDefense = Utility.FindGameObject(battleMenu, "BattleMenuDefense(Clone)");
						if (battleMenuDefense != null)
						{
							battleMenuDefense.GetComponent<BattleMenuDefenseManager>().OpenPopAlertNetError();
						}
						else
						{
							GameObject battleMenuAttack = Utility.FindGameObject(battleMenu, "BattleMenuAttack(Clone)");
							if (battleMenuAttack != null)
							{
								battleMenuAttack.GetComponent<BattleMenuAttackManager>().SetFirstState();
								battleMenuAttack.GetComponent<BattleMenuAttackManager>().OpenPopAlertNetError();
							}
						}
					}
				}
				else
				{
					// Any other route clears isLogIn and shows the plain network error on Title,
					// or the retry popup on MapSwapLoader during a reload.
					UserData.Instance.isLogIn = false;
					if (!AppGlobals.isGameReload)
					{
						GameObject title = GameObject.Find("Title");
						if (title != null)
						{
							title.GetComponent<TitleMenu>().OpenAlertPopNetError();
						}
					}
					else
					{
						GameObject mapSwapLoader = GameObject.Find("MapSwapLoader");
						if (mapSwapLoader != null)
						{
							mapSwapLoader.GetComponent<MapSwapLoader>().OpenPopNetErrorRetry();
						}
					}
				}
			}
		});
	}

	/// <summary>
	/// Uses the same payload layout as CMD008, with hero_data in place of town_data. The target and
	/// method_name arguments are used only when nextCmd is CODE_CMD010_METHOD.
	/// </summary>
	public static void CMD010(string face_url, int level, int win, int battle, int gold, int star, int potion, float friendly, string comment, string save_data, string hero_data, string nextCmd, GameObject target = null, string method_name = "")
	{
		isCMD010 = true;
		sb.Remove(0, sb.Length);
		if (comment != null && comment != string.Empty)
		{
			sb.AppendFormat("{0}|{1}|{2}|{3}|{4}|{5}|{6}|{7}|{8}|", new object[]
			{
				face_url,
				level,
				win,
				battle,
				gold,
				star,
				potion,
				friendly,
				comment
			});
		}
		else
		{
			// Same empty-comment rule as CMD008: a null or empty comment makes the ninth field
			// ".".
			sb.AppendFormat("{0}|{1}|{2}|{3}|{4}|{5}|{6}|{7}|{8}.|", new object[]
			{
				face_url,
				level,
				win,
				battle,
				gold,
				star,
				potion,
				friendly,
				comment
			});
		}
		sb.Append(save_data);
		sb.Append("|");
		sb.Append(hero_data);
		string[] arrCmd = new string[3];
		string cmdName = "CMD010";
		// As in CMD008, encoding happens before "CMD010=" is prefixed, so the prefix goes only to
		// the log.
		string param = ZipCompBase64.GetBase64FromString(sb.ToString(), false);
		sb.Insert(0, "=");
		sb.Insert(0, cmdName);
		arrCmd[0] = cmdName;
		Debug.Log(sb.ToString());
		sb.Remove(0, sb.Length);
		sb.Append("param=");
		sb.Append(param);
		arrCmd[1] = sb.ToString();
		HttpInstance.instance.getHttpContent(arrCmd, delegate(string value)
		{
			isCMD010 = false;
			sb.Remove(0, sb.Length);
			sb.Append("010update ====");
			sb.Append(value.ToString().Trim());
			Debug.Log(sb.ToString());
			if (value != "error")
			{
				string[] fields = value.Split(new char[]
				{
					'|'
				});
				// Most routes follow one pattern. Status "1" (logged as success) runs the route's
				// completion step, "9" opens a login-quit popup, "-1" shows fields[1], and any
				// other status opens a route-specific error popup.
				if (nextCmd == CODE_SHOP_CLOSE)
				{
					GameObject shopMenu = GameObject.Find("ShopMenu");
					GameObject shopMenuItem = Utility.FindGameObject(shopMenu, "ShopMenuItem(Clone)");
					Debug.Log("shop buy");
					if (fields[0].ToString().Trim() == "1")
					{
						Debug.Log("cmd010 Success");
						// On success the whole shop menu closes through its net-mode close, while
						// every failure popup is opened on the item panel instead.
						shopMenu.GetComponent<ShopMenuManager>().CloseShopMenu_NetMode();
					}
					else if (fields[0].ToString().Trim() == "9")
					{
						shopMenuItem.GetComponent<ShopMenuItemManager>().OpenPopLoginQuitShopMenuItemMgr();
					}
					else if (fields[0].ToString().Trim() == "-1")
					{
						shopMenuItem.GetComponent<ShopMenuItemManager>().OpenAlertPopFreeMsg(fields[1].ToString().Trim());
					}
					else
					{
						shopMenuItem.GetComponent<ShopMenuItemManager>().OpenPopSelectNetErrorCmd010ShopClose();
					}
				}
				else if (nextCmd == CODE_MSG_ITEM_ADD)
				{
					GameObject messageMenu = GameObject.Find("MessageMenu");
					Debug.Log("recieve item msg");
					if (fields[0].ToString().Trim() == "1")
					{
						Debug.Log("cmd010 Success");
						messageMenu.GetComponent<MessageMenu>().SetRecieveItemMessage();
					}
					else if (fields[0].ToString().Trim() == "9")
					{
						messageMenu.GetComponent<MessageMenu>().OpenPopLoginQuitCmd010ItemAdd();
					}
					else if (fields[0].ToString().Trim() == "-1")
					{
						messageMenu.GetComponent<MessageMenu>().OpenAlertPopFreeMsg(fields[1].ToString().Trim());
					}
					else
					{
						Debug.Log("cmd010 fail");
						// Within CMD010, only this route splits failed statuses. Codes 1012 to
						// 1014 show the error-code popup with the full reply; anything else shows
						// the receive-failed popup.
						if (fields[0].ToString().Trim() == "1012" || fields[0].ToString().Trim() == "1013" || fields[0].ToString().Trim() == "1014")
						{
							messageMenu.GetComponent<MessageMenu>().OpenPopAlertNetErrorCode(value.ToString().Trim());
						}
						else
						{
							messageMenu.GetComponent<MessageMenu>().OpenPopRecieveMsgFail();
						}
					}
				}
				else if (nextCmd == CODE_BATTLE_TO_TOWN)
				{
					GameObject battleControl = GameObject.Find("BattleControl");
					Debug.Log("end account");
					if (fields[0].ToString().Trim() == "1")
					{
						Debug.Log("cmd010 Success");
						MapSwapLoader.loadingViewMode = MapSwapLoader.LoadingViewMode.TownSwap;
						// A successful settlement leaves battle by loading the swap scene in
						// TownSwap mode.
						Application.LoadLevel("AOH_MapSwap");
					}
					else if (fields[0].ToString().Trim() == "9")
					{
						battleControl.GetComponent<BattleControl>().OpenPopLoginQuitBtlCtrl();
					}
					else if (fields[0].ToString().Trim() == "-1")
					{
						battleControl.GetComponent<BattleControl>().OpenAlertPopFreeMsg(fields[1].ToString().Trim());
					}
					else
					{
						Debug.Log("cmd010 fail");
						battleControl.GetComponent<BattleControl>().OpenPopSelectNetErrorCmd010Account();
					}
				}
				else if (nextCmd == CODE_BTLMENU_CLOSE)
				{
					GameObject battleMenu = GameObject.Find("BattleMenu");
					Debug.Log("battle menu close root");
					if (fields[0].ToString().Trim() == "1")
					{
						// Both the Attack and the Defense view switch to the "CheckBoxAttack" tab;
						// any other selected view closes the battle menu.
						if (battleMenu.GetComponent<BattleMenuManager>().selectedBattleView == BattleMenuManager.BattleView.Attack)
						{
							battleMenu.GetComponent<BattleMenuManager>().AttackChangTab("CheckBoxAttack");
						}
						else if (battleMenu.GetComponent<BattleMenuManager>().selectedBattleView == BattleMenuManager.BattleView.Defense)
						{
							battleMenu.GetComponent<BattleMenuManager>().AttackChangTab("CheckBoxAttack");
						}
						else
						{
							battleMenu.GetComponent<BattleMenuManager>().SetCloseBattleMenu();
						}
					}
					else if (fields[0].ToString().Trim() == "9")
					{
						battleMenu.GetComponent<BattleMenuManager>().OpenPopLoginQuitCmd010BattleMenu();
					}
					else if (fields[0].ToString().Trim() == "-1")
					{
						battleMenu.GetComponent<BattleMenuManager>().OpenAlertPopFreeMsg(fields[1].ToString().Trim());
					}
					else
					{
						Debug.Log("cmd010 fail");
						// Every unmatched status here, not only 1012 to 1014, goes to the
						// error-code popup with the full trimmed reply.
						battleMenu.GetComponent<BattleMenuManager>().OpenPopAlertNetErrorCode(value.ToString().Trim());
					}
				}
				else if (nextCmd == CODE_SETTING_TAPCHANGE)
				{
					GameObject battleMenu = GameObject.Find("BattleMenu");
					Debug.Log("setting to tab change root");
					// After a settings tab change, status "1" triggers nothing.
					if (fields[0].ToString().Trim() == "1")
					{
					}
					else if (fields[0].ToString().Trim() == "9")
					{
						battleMenu.GetComponent<BattleMenuManager>().OpenPopLoginQuitCmd010BattleMenu();
					}
					else if (fields[0].ToString().Trim() == "-1")
					{
						battleMenu.GetComponent<BattleMenuManager>().OpenAlertPopFreeMsg(fields[1].ToString().Trim());
					}
					else
					{
						Debug.Log("cmd010 fail");
						battleMenu.GetComponent<BattleMenuManager>().OpenPopSelectMsgNetErrorCmd010BattleMenu();
					}
				}
				else if (nextCmd == CODE_DUNGION_SETTING_CLOSE)
				{
					GameObject battleMenu = GameObject.Find("BattleMenu");
					Debug.Log("battle menu close root");
					if (fields[0].ToString().Trim() == "1")
					{
						battleMenu.GetComponent<BattleMenuManager>().SetCloseDungeonSetting();
					}
					else if (fields[0].ToString().Trim() == "9")
					{
						battleMenu.GetComponent<BattleMenuManager>().OpenPopLoginQuitCmd010BattleMenu();
					}
					else if (fields[0].ToString().Trim() == "-1")
					{
						battleMenu.GetComponent<BattleMenuManager>().OpenAlertPopFreeMsg(fields[1].ToString().Trim());
					}
					else
					{
						Debug.Log("cmd010 fail");
						battleMenu.GetComponent<BattleMenuManager>().OpenPopAlertNetErrorCode(value.ToString().Trim());
					}
				}
				else if (nextCmd == CODE_COMBINE_START)
				{
					// The trade panel is found as a child of UnitMenu; on success it plays the
					// combine animation.
					GameObject unitMenu = GameObject.Find("UnitMenu");
					GameObject unitMenuTrade = Utility.FindGameObject(unitMenu, "UnitMenuTrade(Clone)");
					Debug.Log("combine root");
					if (fields[0].ToString().Trim() == "1")
					{
						unitMenuTrade.GetComponent<UnitMenuTradeManager>().SetCombineAnimation();
					}
					else if (fields[0].ToString().Trim() == "9")
					{
						unitMenuTrade.GetComponent<UnitMenuTradeManager>().OpenPopLoginQuitCmd010Trade();
					}
					else if (fields[0].ToString().Trim() == "-1")
					{
						unitMenuTrade.GetComponent<UnitMenuTradeManager>().OpenAlertPopFreeMsg(fields[1].ToString().Trim());
					}
					else
					{
						Debug.Log("cmd010 fail");
						unitMenuTrade.GetComponent<UnitMenuTradeManager>().OpenPopSelectNetErrorCmd010Trade();
					}
				}
				else if (nextCmd == CODE_HEROSCOUT)
				{
					// On success the scout panel runs SelectedCard; all other outcomes open popups
					// on that same panel.
					GameObject shopMenu = GameObject.Find("ShopMenu");
					GameObject shopMenuScout = Utility.FindGameObject(shopMenu, "ShopMenuScout(Clone)");
					if (fields[0].ToString().Trim() == "1")
					{
						shopMenuScout.GetComponent<ShopMenuScoutManager>().SelectedCard();
					}
					else if (fields[0].ToString().Trim() == "9")
					{
						shopMenuScout.GetComponent<ShopMenuScoutManager>().OpenPopLoginQuitScoutMenu();
					}
					else if (fields[0].ToString().Trim() == "-1")
					{
						shopMenuScout.GetComponent<ShopMenuScoutManager>().OpenAlertPopFreeMsg(fields[1].ToString().Trim());
					}
					else
					{
						Debug.Log("cmd010 fail");
						shopMenuScout.GetComponent<ShopMenuScoutManager>().OpenPopSelectNetErrorCmd010ScoutMenu();
					}
				}
				else if (nextCmd == CODE_ITEM_UPGRADE)
				{
					// On success the smelt menu plays its upgrade-complete animation.
					GameObject smeltMenu = GameObject.Find("SmeltMenu");
					Debug.Log("item upgrede root");
					if (fields[0].ToString().Trim() == "1")
					{
						smeltMenu.GetComponent<SmeltMenu>().SetUpgradeCompleteAni();
					}
					else if (fields[0].ToString().Trim() == "9")
					{
						smeltMenu.GetComponent<SmeltMenu>().OpenPopLoginQuitCmd010SmeltMenu();
					}
					else if (fields[0].ToString().Trim() == "-1")
					{
						smeltMenu.GetComponent<SmeltMenu>().OpenAlertPopFreeMsg(fields[1].ToString().Trim());
					}
					else
					{
						Debug.Log("cmd010 fail");
						smeltMenu.GetComponent<SmeltMenu>().OpenPopSelectMsgNetErrorCmd010SmeltMenu();
					}
				}
				else if (nextCmd == CODE_CMD010_METHOD)
				{
					// The raw reply string is forwarded through Unity's SendMessage to method_name
					// on target. With the default options, Unity logs an error if no component
					// there has that method. A null target means the reply is dropped.
					if (target != null)
					{
						target.SendMessage(method_name, value);
					}
				}
				else
				{
					// An unrecognised nextCmd reaches only this log line on success.
					Debug.Log("----empty 010");
				}
			}
			else
			{
				// On "error", each route opens its failure popup. The message route and both
				// battle-menu close routes use the plain network-error popup, not the popups they
				// use for failed statuses.
				Debug.Log("------net error 010");
				if (nextCmd == CODE_SHOP_CLOSE)
				{
					GameObject shopMenu = GameObject.Find("ShopMenu");
					GameObject shopMenuItem = Utility.FindGameObject(shopMenu, "ShopMenuItem(Clone)");
					shopMenuItem.GetComponent<ShopMenuItemManager>().OpenPopSelectNetErrorCmd010ShopClose();
				}
				else if (nextCmd == CODE_MSG_ITEM_ADD)
				{
					GameObject messageMenu = GameObject.Find("MessageMenu");
					messageMenu.GetComponent<MessageMenu>().OpenPopAlertNetError();
				}
				else if (nextCmd == CODE_BATTLE_TO_TOWN)
				{
					GameObject battleControl = GameObject.Find("BattleControl");
					battleControl.GetComponent<BattleControl>().OpenPopSelectNetErrorCmd010Account();
				}
				else if (nextCmd == CODE_BTLMENU_CLOSE)
				{
					GameObject battleMenu = GameObject.Find("BattleMenu");
					battleMenu.GetComponent<BattleMenuManager>().OpenPopAlertNetError();
				}
				else if (nextCmd == CODE_SETTING_TAPCHANGE)
				{
					GameObject battleMenu = GameObject.Find("BattleMenu");
					battleMenu.GetComponent<BattleMenuManager>().OpenPopSelectMsgNetErrorCmd010BattleMenu();
				}
				else if (nextCmd == CODE_DUNGION_SETTING_CLOSE)
				{
					GameObject battleMenu = GameObject.Find("BattleMenu");
					battleMenu.GetComponent<BattleMenuManager>().OpenPopAlertNetError();
				}
				else if (nextCmd == CODE_COMBINE_START)
				{
					GameObject unitMenu = GameObject.Find("UnitMenu");
					GameObject unitMenuTrade = Utility.FindGameObject(unitMenu, "UnitMenuTrade(Clone)");
					unitMenuTrade.GetComponent<UnitMenuTradeManager>().OpenPopSelectNetErrorCmd010Trade();
				}
				else if (nextCmd == CODE_HEROSCOUT)
				{
					GameObject shopMenu = GameObject.Find("ShopMenu");
					GameObject shopMenuScout = Utility.FindGameObject(shopMenu, "ShopMenuScout(Clone)");
					shopMenuScout.GetComponent<ShopMenuScoutManager>().OpenPopSelectNetErrorCmd010ScoutMenu();
				}
				else if (nextCmd == CODE_ITEM_UPGRADE)
				{
					GameObject smeltMenu = GameObject.Find("SmeltMenu");
					smeltMenu.GetComponent<SmeltMenu>().OpenPopSelectMsgNetErrorCmd010SmeltMenu();
				}
				else if (nextCmd == CODE_CMD010_METHOD)
				{
					if (target != null)
					{
						// The generic route also forwards failures, so the receiving method is
						// called with the literal string "error".
						target.SendMessage(method_name, value);
					}
				}
			}
		});
	}
}
