using System;
using UnityEngine;

public static partial class NetworkManager
{
	public static void CMD008(string face_url, int level, int win, int battle, int gold, int star, int potion, float friendly, string comment, string save_data, string town_data, string nextCmd)
	{
		// This flag stays true from the send until the reply arrives. The callback clears it
		// first, on both the success and the error path.
		isCMD008 = true;
		// sb is one static builder shared by every command. It is cleared first because the
		// previous command or callback leaves its text behind.
		sb.Remove(0, sb.Length);
		if (comment != null && comment != string.Empty)
		{
			// The payload is nine header fields, then save data, then town data, all joined by
			// '|'. For example: "url|5|3|10|200|1|0|0.5|hi|SAVE|TOWN". The float friendly is
			// formatted with the current culture, so its decimal separator follows the device
			// locale.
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
			// An empty or null comment is sent as "." so the comment field is never blank. Null
			// formats as an empty string, so both cases put "." between the pipes.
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
		sb.Append(town_data);
		string[] array = new string[3];
		string text = "CMD008";
		// The payload is compressed and encoded before the "CMD008=" prefix is inserted. The
		// prefix only appears in the log line and is never part of the sent parameter.
		string param = ZipCompBase64.GetBase64FromString(sb.ToString(), false);
		sb.Insert(0, "=");
		sb.Insert(0, text);
		// Slot 0 holds the command name and slot 1 holds the form body. Slot 2 is never set here.
		array[0] = text;
		Debug.Log(sb.ToString());
		// The builder is reset after logging so it can build "param=<base64>". Param was already
		// taken out as a separate string, so clearing sb does not affect it.
		sb.Remove(0, sb.Length);
		sb.Append("param=");
		sb.Append(param);
		array[1] = sb.ToString();
		HttpInstance.instance.getHttpContent(array, delegate(string value)
		{
			// The flag is cleared before any screen lookup. A missing menu object later in the
			// callback therefore leaves the flag false.
			isCMD008 = false;
			sb.Remove(0, sb.Length);
			sb.Append("008update ====");
			sb.Append(value.ToString().Trim());
			Debug.Log(sb.ToString());
			// The literal reply "error" marks a transport failure. Anything else is treated as a
			// server answer whose first '|' field is a status code.
			if (value != "error")
			{
				string[] array2 = value.Split(new char[]
				{
					'|'
				});
				// nextCmd selects which open screen handles the reply. When it matches none of the
				// codes, the reply is only logged.
				if (nextCmd == CODE_LOAD_ATTACK)
				{
					GameObject gameObject = GameObject.Find("BattleMenu");
					GameObject gameObject2 = Utility.FindGameObject(gameObject, "BattleMenuAttack(Clone)");
					// The status codes are: "1" for success, "9" for a login quit, "-1" for a
					// server message carried in field 1, and "1012"–"1014" for a coded error. Any
					// other value gets the generic network error.
					if (array2[0].ToString().Trim() == "1")
					{
						// The enemy lineup is taken from the selected user's defense heroes and
						// bots. It must be set before the swap scene loads.
						BattleControl.SetEnemyHerosBattle(UserData.Instance.selectedUser.usedDefenseHeroes, UserData.Instance.selectedUser.usedDefenseBots);
						MapManager.isMapTouchActive = true;
						MapSwapLoader.loadingViewMode = MapSwapLoader.LoadingViewMode.UserAttack;
						Application.LoadLevel("AOH_MapSwap");
					}
					else if (array2[0].ToString().Trim() == "9")
					{
						gameObject2.GetComponent<BattleMenuAttackManager>().OpenPopLoginQuitAttackMenu();
					}
					else if (array2[0].ToString().Trim() == "-1")
					{
						// Code "-1" reads field 1, so the reply must have the form "-1|message".
						gameObject2.GetComponent<BattleMenuAttackManager>().OpenAlertPopFreeMsg(array2[1].ToString().Trim());
					}
					else if (array2[0].ToString().Trim() == "1012" || array2[0].ToString().Trim() == "1013" || array2[0].ToString().Trim() == "1014")
					{
						// For coded errors, the whole trimmed reply is passed on, not just field
						// 0.
						gameObject2.GetComponent<BattleMenuAttackManager>().OpenPopAlertNetErrorCode(value.ToString().Trim());
					}
					else
					{
						gameObject2.GetComponent<BattleMenuAttackManager>().OpenPopAlertNetError();
					}
				}
				else if (nextCmd == CODE_LOAD_DUNGION)
				{
					GameObject gameObject3 = GameObject.Find("BattleMenu");
					GameObject gameObject4 = Utility.FindGameObject(gameObject3, "BattleMenuDungeon(Clone)");
					if (array2[0].ToString().Trim() == "1")
					{
						// The gold cost is subtracted only after the server confirms with "1".
						// After that, the dungeon battle is set up from the chosen chapter, stage
						// and difficulty.
						gameObject4.GetComponent<BattleMenuDungeonManager>().SetSubCostGold();
						BattleControl.SetDundeonBattle(UserData.Instance.playChapter, UserData.Instance.playStage, UserData.Instance.playDifficult);
						MapManager.isMapTouchActive = true;
						// Chapter1 to Chapter4 each choose their own loading view. Any other
						// chapter name falls back to the UserAttack view.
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
					else if (array2[0].ToString().Trim() == "9")
					{
						gameObject4.GetComponent<BattleMenuDungeonManager>().OpenPopLoginQuitBattleMenuDungeon();
					}
					else if (array2[0].ToString().Trim() == "-1")
					{
						gameObject4.GetComponent<BattleMenuDungeonManager>().OpenAlertPopFreeMsg(array2[1].ToString().Trim());
					}
					else
					{
						gameObject4.GetComponent<BattleMenuDungeonManager>().OpenPopNetErrorDungeonLoad();
					}
				}
				else if (nextCmd == CODE_SAVEMAP)
				{
					GameObject gameObject5 = GameObject.Find("Map Main UI");
					// For a map save, success needs no further action on the client.
					if (array2[0].ToString().Trim() == "1")
					{
					}
					else if (array2[0].ToString().Trim() == "9")
					{
						gameObject5.GetComponent<MapUIManager>().OpenPopLoginQuitMapUIMgr();
					}
					else if (array2[0].ToString().Trim() == "-1")
					{
						gameObject5.GetComponent<MapUIManager>().OpenAlertPopFreeMsg(array2[1].ToString().Trim());
					}
					else
					{
						gameObject5.GetComponent<MapUIManager>().OpenPopSelectNetErrorCmd008SaveMap();
					}
				}
			}
			else
			{
				Debug.Log("------net error 008");
				// On a transport failure each screen shows its own network error. Status codes are
				// not inspected.
				if (nextCmd == CODE_LOAD_ATTACK)
				{
					GameObject gameObject6 = GameObject.Find("BattleMenu");
					GameObject gameObject7 = Utility.FindGameObject(gameObject6, "BattleMenuAttack(Clone)");
					gameObject7.GetComponent<BattleMenuAttackManager>().OpenPopAlertNetError();
				}
				else if (nextCmd == CODE_LOAD_DUNGION)
				{
					GameObject gameObject8 = GameObject.Find("BattleMenu");
					GameObject gameObject9 = Utility.FindGameObject(gameObject8, "BattleMenuDungeon(Clone)");
					gameObject9.GetComponent<BattleMenuDungeonManager>().OpenPopNetErrorDungeonLoad();
				}
				else if (nextCmd == CODE_SAVEMAP)
				{
					GameObject gameObject10 = GameObject.Find("Map Main UI");
					gameObject10.GetComponent<MapUIManager>().OpenPopSelectNetErrorCmd008SaveMap();
				}
			}
		});
	}

	/// <summary>
	/// Sends a user code and loads that user's character and item data from the reply. With
	/// "battle", the data feeds the open attack or defense menu. Any other value treats this as
	/// login or reload and then continues with CMD007.
	/// </summary>
	public static void CMD009(string user_code, string next_cmd)
	{
		isCMD009 = true;
		sb.Remove(0, sb.Length);
		sb.Append(user_code);
		string[] array = new string[3];
		string text = "CMD009";
		string param = ZipCompBase64.GetBase64FromString(sb.ToString(), false);
		sb.Insert(0, "=");
		sb.Insert(0, text);
		array[0] = text;
		Debug.Log(sb.ToString());
		sb.Remove(0, sb.Length);
		sb.Append("param=");
		sb.Append(param);
		array[1] = sb.ToString();
		HttpInstance.instance.getHttpContent(array, delegate(string value)
		{
			isCMD009 = false;
			sb.Remove(0, sb.Length);
			sb.Append("009update ====");
			sb.Append(value.ToString().Trim());
			Debug.Log(sb.ToString());
			if (value != "error")
			{
				string[] array2 = value.Split(new char[]
				{
					'|'
				});
				// In battle mode the defense menu is tried first. The attack menu is used only
				// when no defense menu is open under BattleMenu.
				if (next_cmd == "battle")
				{
					if (array2[0].ToString().Trim() == "1012" || array2[0].ToString().Trim() == "1013" || array2[0].ToString().Trim() == "1014")
					{
						GameObject gameObject = GameObject.Find("BattleMenu");
						if (gameObject != null)
						{
							GameObject gameObject2 = Utility.FindGameObject(gameObject, "BattleMenuDefense(Clone)");
							if (gameObject2 != null)
							{
								Debug.Log("DefMenu->cmd009->AtkMenu root:1 empty");
								gameObject2.GetComponent<BattleMenuDefenseManager>().OpenPopAlertNetErrorCode(value.ToString().Trim());
							}
							else
							{
								GameObject gameObject3 = Utility.FindGameObject(gameObject, "BattleMenuAttack(Clone)");
								if (gameObject3 != null)
								{
									Debug.Log("AtkMenu->cmd009->AtkMenu root:1 empty");
									// The attack menu is reset to its first state before the error
									// popup is shown.
									gameObject3.GetComponent<BattleMenuAttackManager>().SetFirstState();
									gameObject3.GetComponent<BattleMenuAttackManager>().OpenPopAlertNetErrorCode(value.ToString().Trim());
								}
							}
						}
					}
					else if (array2[0].ToString().Trim() == "0")
					{
						GameObject gameObject4 = GameObject.Find("BattleMenu");
						if (gameObject4 != null)
						{
							GameObject gameObject5 = Utility.FindGameObject(gameObject4, "BattleMenuDefense(Clone)");
							if (gameObject5 != null)
							{
								Debug.Log("DefMenu->cmd009->AtkMenu root:1 empty");
								gameObject5.GetComponent<BattleMenuDefenseManager>().SetSelectedFriendCharactersToAttack();
							}
							else
							{
								GameObject gameObject6 = Utility.FindGameObject(gameObject4, "BattleMenuAttack(Clone)");
								if (gameObject6 != null)
								{
									Debug.Log("AtkMenu->cmd009->AtkMenu root:1 empty");
									gameObject6.GetComponent<BattleMenuAttackManager>().SetSelectedFriendCharacters();
								}
							}
						}
					}
					else
					{
						// Any other status is taken to carry character and item data in field 1.
						// It is loaded before the menu applies the selected friend characters.
						GameObject gameObject7 = GameObject.Find("BattleMenu");
						if (gameObject7 != null)
						{
							SaveManager.LoadNetFriendCharItemData(array2[1].ToString().Trim());
							GameObject gameObject8 = Utility.FindGameObject(gameObject7, "BattleMenuDefense(Clone)");
							if (gameObject8 != null)
							{
								Debug.Log("DefMenu->cmd009->AtkMenu root:2");
								gameObject8.GetComponent<BattleMenuDefenseManager>().SetSelectedFriendCharactersToAttack();
							}
							else
							{
								GameObject gameObject9 = Utility.FindGameObject(gameObject7, "BattleMenuAttack(Clone)");
								if (gameObject9 != null)
								{
									Debug.Log("AtkMenu->cmd009->AtkMenu root:2");
									gameObject9.GetComponent<BattleMenuAttackManager>().SetSelectedFriendCharacters();
								}
							}
						}
					}
				}
				else if (array2[0].ToString().Trim() == "1012" || array2[0].ToString().Trim() == "1013" || array2[0].ToString().Trim() == "1014")
				{
					// A coded error outside battle clears the login flag. The message then goes to
					// the title screen, or to the swap loader's retry popup during a game reload.
					UserData.Instance.isLogIn = false;
					if (!AppGlobals.isGameReload)
					{
						GameObject gameObject10 = GameObject.Find("Title");
						if (gameObject10 != null)
						{
							gameObject10.GetComponent<TitleMenu>().OpenAlertPopNetErrorCode(value.ToString().Trim());
						}
					}
					else
					{
						GameObject gameObject11 = GameObject.Find("MapSwapLoader");
						if (gameObject11 != null)
						{
							gameObject11.GetComponent<MapSwapLoader>().OpenPopNetErrorRetry();
						}
					}
				}
				else if (array2[0].ToString().Trim() == "0")
				{
					Debug.Log("cmd009->cmd007 root:1");
					NetworkManager.CMD007();
				}
				else
				{
					// The data in field 1 must be loaded before CMD007 runs, so this order is
					// required.
					SaveManager.LoadNetCharItemData(array2[1].ToString().Trim());
					Debug.Log("cmd009->cmd007 root:2");
					NetworkManager.CMD007();
				}
			}
			else
			{
				Debug.Log("------net error 009");
				if (next_cmd == "battle")
				{
					GameObject gameObject12 = GameObject.Find("BattleMenu");
					if (gameObject12 != null)
					{
						GameObject gameObject13 = Utility.FindGameObject(gameObject12, "BattleMenuDefense(Clone)");
						if (gameObject13 != null)
						{
							gameObject13.GetComponent<BattleMenuDefenseManager>().OpenPopAlertNetError();
						}
						else
						{
							GameObject gameObject14 = Utility.FindGameObject(gameObject12, "BattleMenuAttack(Clone)");
							if (gameObject14 != null)
							{
								gameObject14.GetComponent<BattleMenuAttackManager>().SetFirstState();
								gameObject14.GetComponent<BattleMenuAttackManager>().OpenPopAlertNetError();
							}
						}
					}
				}
				else
				{
					// A transport failure outside battle also clears the login flag. It uses the
					// same choice between title screen and reload as the coded error above.
					UserData.Instance.isLogIn = false;
					if (!AppGlobals.isGameReload)
					{
						GameObject gameObject15 = GameObject.Find("Title");
						if (gameObject15 != null)
						{
							gameObject15.GetComponent<TitleMenu>().OpenAlertPopNetError();
						}
					}
					else
					{
						GameObject gameObject16 = GameObject.Find("MapSwapLoader");
						if (gameObject16 != null)
						{
							gameObject16.GetComponent<MapSwapLoader>().OpenPopNetErrorRetry();
						}
					}
				}
			}
		});
	}

	/// <summary>
	/// Same nine-field header as CMD008, with hero data in place of town data. The reply is routed
	/// by nextCmd to shop, message, battle, battle menu, trade, scout or smelt screens. It can also
	/// go to an arbitrary target method.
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
			// As in CMD008, an empty or null comment is sent as ".".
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
		string[] array = new string[3];
		string text = "CMD010";
		// The payload is encoded before the "CMD010=" prefix is inserted, so the prefix is only
		// logged.
		string param = ZipCompBase64.GetBase64FromString(sb.ToString(), false);
		sb.Insert(0, "=");
		sb.Insert(0, text);
		array[0] = text;
		Debug.Log(sb.ToString());
		sb.Remove(0, sb.Length);
		sb.Append("param=");
		sb.Append(param);
		array[1] = sb.ToString();
		HttpInstance.instance.getHttpContent(array, delegate(string value)
		{
			isCMD010 = false;
			sb.Remove(0, sb.Length);
			sb.Append("010update ====");
			sb.Append(value.ToString().Trim());
			Debug.Log(sb.ToString());
			if (value != "error")
			{
				string[] array2 = value.Split(new char[]
				{
					'|'
				});
				if (nextCmd == CODE_SHOP_CLOSE)
				{
					GameObject gameObject = GameObject.Find("ShopMenu");
					GameObject gameObject2 = Utility.FindGameObject(gameObject, "ShopMenuItem(Clone)");
					Debug.Log("shop buy");
					if (array2[0].ToString().Trim() == "1")
					{
						Debug.Log("cmd010 Success");
						gameObject.GetComponent<ShopMenuManager>().CloseShopMenu_NetMode();
					}
					else if (array2[0].ToString().Trim() == "9")
					{
						gameObject2.GetComponent<ShopMenuItemManager>().OpenPopLoginQuitShopMenuItemMgr();
					}
					else if (array2[0].ToString().Trim() == "-1")
					{
						gameObject2.GetComponent<ShopMenuItemManager>().OpenAlertPopFreeMsg(array2[1].ToString().Trim());
					}
					else
					{
						gameObject2.GetComponent<ShopMenuItemManager>().OpenPopSelectNetErrorCmd010ShopClose();
					}
				}
				else if (nextCmd == CODE_MSG_ITEM_ADD)
				{
					GameObject gameObject3 = GameObject.Find("MessageMenu");
					Debug.Log("recieve item msg");
					if (array2[0].ToString().Trim() == "1")
					{
						Debug.Log("cmd010 Success");
						gameObject3.GetComponent<MessageMenu>().SetRecieveItemMessage();
					}
					else if (array2[0].ToString().Trim() == "9")
					{
						gameObject3.GetComponent<MessageMenu>().OpenPopLoginQuitCmd010ItemAdd();
					}
					else if (array2[0].ToString().Trim() == "-1")
					{
						gameObject3.GetComponent<MessageMenu>().OpenAlertPopFreeMsg(array2[1].ToString().Trim());
					}
					else
					{
						Debug.Log("cmd010 fail");
						// The message menu sends coded errors "1012"–"1014" to the code popup.
						// Every other failure shows the receive-failed popup.
						if (array2[0].ToString().Trim() == "1012" || array2[0].ToString().Trim() == "1013" || array2[0].ToString().Trim() == "1014")
						{
							gameObject3.GetComponent<MessageMenu>().OpenPopAlertNetErrorCode(value.ToString().Trim());
						}
						else
						{
							gameObject3.GetComponent<MessageMenu>().OpenPopRecieveMsgFail();
						}
					}
				}
				else if (nextCmd == CODE_BATTLE_TO_TOWN)
				{
					GameObject gameObject4 = GameObject.Find("BattleControl");
					Debug.Log("end account");
					if (array2[0].ToString().Trim() == "1")
					{
						Debug.Log("cmd010 Success");
						// After the battle account is accepted, the game returns to town through
						// the swap scene.
						MapSwapLoader.loadingViewMode = MapSwapLoader.LoadingViewMode.TownSwap;
						Application.LoadLevel("AOH_MapSwap");
					}
					else if (array2[0].ToString().Trim() == "9")
					{
						gameObject4.GetComponent<BattleControl>().OpenPopLoginQuitBtlCtrl();
					}
					else if (array2[0].ToString().Trim() == "-1")
					{
						gameObject4.GetComponent<BattleControl>().OpenAlertPopFreeMsg(array2[1].ToString().Trim());
					}
					else
					{
						Debug.Log("cmd010 fail");
						gameObject4.GetComponent<BattleControl>().OpenPopSelectNetErrorCmd010Account();
					}
				}
				else if (nextCmd == CODE_BTLMENU_CLOSE)
				{
					GameObject gameObject5 = GameObject.Find("BattleMenu");
					Debug.Log("battle menu close root");
					if (array2[0].ToString().Trim() == "1")
					{
						// On success, both the Attack and Defense views switch to the attack tab.
						// Only other views close the battle menu.
						if (gameObject5.GetComponent<BattleMenuManager>().selectedBattleView == BattleMenuManager.BattleView.Attack)
						{
							gameObject5.GetComponent<BattleMenuManager>().AttackChangTab("CheckBoxAttack");
						}
						else if (gameObject5.GetComponent<BattleMenuManager>().selectedBattleView == BattleMenuManager.BattleView.Defense)
						{
							gameObject5.GetComponent<BattleMenuManager>().AttackChangTab("CheckBoxAttack");
						}
						else
						{
							gameObject5.GetComponent<BattleMenuManager>().SetCloseBattleMenu();
						}
					}
					else if (array2[0].ToString().Trim() == "9")
					{
						gameObject5.GetComponent<BattleMenuManager>().OpenPopLoginQuitCmd010BattleMenu();
					}
					else if (array2[0].ToString().Trim() == "-1")
					{
						gameObject5.GetComponent<BattleMenuManager>().OpenAlertPopFreeMsg(array2[1].ToString().Trim());
					}
					else
					{
						Debug.Log("cmd010 fail");
						gameObject5.GetComponent<BattleMenuManager>().OpenPopAlertNetErrorCode(value.ToString().Trim());
					}
				}
				else if (nextCmd == CODE_SETTING_TAPCHANGE)
				{
					GameObject gameObject6 = GameObject.Find("BattleMenu");
					Debug.Log("setting to tab change root");
					// For a settings tab change, success needs no further action.
					if (array2[0].ToString().Trim() == "1")
					{
					}
					else if (array2[0].ToString().Trim() == "9")
					{
						gameObject6.GetComponent<BattleMenuManager>().OpenPopLoginQuitCmd010BattleMenu();
					}
					else if (array2[0].ToString().Trim() == "-1")
					{
						gameObject6.GetComponent<BattleMenuManager>().OpenAlertPopFreeMsg(array2[1].ToString().Trim());
					}
					else
					{
						Debug.Log("cmd010 fail");
						gameObject6.GetComponent<BattleMenuManager>().OpenPopSelectMsgNetErrorCmd010BattleMenu();
					}
				}
				else if (nextCmd == CODE_DUNGION_SETTING_CLOSE)
				{
					GameObject gameObject7 = GameObject.Find("BattleMenu");
					Debug.Log("battle menu close root");
					if (array2[0].ToString().Trim() == "1")
					{
						gameObject7.GetComponent<BattleMenuManager>().SetCloseDungeonSetting();
					}
					else if (array2[0].ToString().Trim() == "9")
					{
						gameObject7.GetComponent<BattleMenuManager>().OpenPopLoginQuitCmd010BattleMenu();
					}
					else if (array2[0].ToString().Trim() == "-1")
					{
						gameObject7.GetComponent<BattleMenuManager>().OpenAlertPopFreeMsg(array2[1].ToString().Trim());
					}
					else
					{
						Debug.Log("cmd010 fail");
						gameObject7.GetComponent<BattleMenuManager>().OpenPopAlertNetErrorCode(value.ToString().Trim());
					}
				}
				else if (nextCmd == CODE_COMBINE_START)
				{
					GameObject gameObject8 = GameObject.Find("UnitMenu");
					GameObject gameObject9 = Utility.FindGameObject(gameObject8, "UnitMenuTrade(Clone)");
					Debug.Log("combine root");
					if (array2[0].ToString().Trim() == "1")
					{
						gameObject9.GetComponent<UnitMenuTradeManager>().SetCombineAnimation();
					}
					else if (array2[0].ToString().Trim() == "9")
					{
						gameObject9.GetComponent<UnitMenuTradeManager>().OpenPopLoginQuitCmd010Trade();
					}
					else if (array2[0].ToString().Trim() == "-1")
					{
						gameObject9.GetComponent<UnitMenuTradeManager>().OpenAlertPopFreeMsg(array2[1].ToString().Trim());
					}
					else
					{
						Debug.Log("cmd010 fail");
						gameObject9.GetComponent<UnitMenuTradeManager>().OpenPopSelectNetErrorCmd010Trade();
					}
				}
				else if (nextCmd == CODE_HEROSCOUT)
				{
					GameObject gameObject10 = GameObject.Find("ShopMenu");
					GameObject gameObject11 = Utility.FindGameObject(gameObject10, "ShopMenuScout(Clone)");
					if (array2[0].ToString().Trim() == "1")
					{
						gameObject11.GetComponent<ShopMenuScoutManager>().SelectedCard();
					}
					else if (array2[0].ToString().Trim() == "9")
					{
						gameObject11.GetComponent<ShopMenuScoutManager>().OpenPopLoginQuitScoutMenu();
					}
					else if (array2[0].ToString().Trim() == "-1")
					{
						gameObject11.GetComponent<ShopMenuScoutManager>().OpenAlertPopFreeMsg(array2[1].ToString().Trim());
					}
					else
					{
						Debug.Log("cmd010 fail");
						gameObject11.GetComponent<ShopMenuScoutManager>().OpenPopSelectNetErrorCmd010ScoutMenu();
					}
				}
				else if (nextCmd == CODE_ITEM_UPGRADE)
				{
					GameObject gameObject12 = GameObject.Find("SmeltMenu");
					Debug.Log("item upgrede root");
					if (array2[0].ToString().Trim() == "1")
					{
						gameObject12.GetComponent<SmeltMenu>().SetUpgradeCompleteAni();
					}
					else if (array2[0].ToString().Trim() == "9")
					{
						gameObject12.GetComponent<SmeltMenu>().OpenPopLoginQuitCmd010SmeltMenu();
					}
					else if (array2[0].ToString().Trim() == "-1")
					{
						gameObject12.GetComponent<SmeltMenu>().OpenAlertPopFreeMsg(array2[1].ToString().Trim());
					}
					else
					{
						Debug.Log("cmd010 fail");
						gameObject12.GetComponent<SmeltMenu>().OpenPopSelectMsgNetErrorCmd010SmeltMenu();
					}
				}
				else if (nextCmd == CODE_CMD010_METHOD)
				{
					// The raw reply, including the "error" sentinel, is handed to method_name on
					// target. The receiver must parse the status itself. A null target silently
					// drops the reply.
					if (target != null)
					{
						target.SendMessage(method_name, value);
					}
				}
				else
				{
					// An unknown nextCmd with a server reply is only logged.
					Debug.Log("----empty 010");
				}
			}
			else
			{
				Debug.Log("------net error 010");
				if (nextCmd == CODE_SHOP_CLOSE)
				{
					GameObject gameObject13 = GameObject.Find("ShopMenu");
					GameObject gameObject14 = Utility.FindGameObject(gameObject13, "ShopMenuItem(Clone)");
					gameObject14.GetComponent<ShopMenuItemManager>().OpenPopSelectNetErrorCmd010ShopClose();
				}
				else if (nextCmd == CODE_MSG_ITEM_ADD)
				{
					GameObject gameObject15 = GameObject.Find("MessageMenu");
					gameObject15.GetComponent<MessageMenu>().OpenPopAlertNetError();
				}
				else if (nextCmd == CODE_BATTLE_TO_TOWN)
				{
					GameObject gameObject16 = GameObject.Find("BattleControl");
					gameObject16.GetComponent<BattleControl>().OpenPopSelectNetErrorCmd010Account();
				}
				else if (nextCmd == CODE_BTLMENU_CLOSE)
				{
					GameObject gameObject17 = GameObject.Find("BattleMenu");
					gameObject17.GetComponent<BattleMenuManager>().OpenPopAlertNetError();
				}
				else if (nextCmd == CODE_SETTING_TAPCHANGE)
				{
					GameObject gameObject18 = GameObject.Find("BattleMenu");
					gameObject18.GetComponent<BattleMenuManager>().OpenPopSelectMsgNetErrorCmd010BattleMenu();
				}
				else if (nextCmd == CODE_DUNGION_SETTING_CLOSE)
				{
					GameObject gameObject19 = GameObject.Find("BattleMenu");
					gameObject19.GetComponent<BattleMenuManager>().OpenPopAlertNetError();
				}
				else if (nextCmd == CODE_COMBINE_START)
				{
					GameObject gameObject20 = GameObject.Find("UnitMenu");
					GameObject gameObject21 = Utility.FindGameObject(gameObject20, "UnitMenuTrade(Clone)");
					gameObject21.GetComponent<UnitMenuTradeManager>().OpenPopSelectNetErrorCmd010Trade();
				}
				else if (nextCmd == CODE_HEROSCOUT)
				{
					GameObject gameObject22 = GameObject.Find("ShopMenu");
					GameObject gameObject23 = Utility.FindGameObject(gameObject22, "ShopMenuScout(Clone)");
					gameObject23.GetComponent<ShopMenuScoutManager>().OpenPopSelectNetErrorCmd010ScoutMenu();
				}
				else if (nextCmd == CODE_ITEM_UPGRADE)
				{
					GameObject gameObject24 = GameObject.Find("SmeltMenu");
					gameObject24.GetComponent<SmeltMenu>().OpenPopSelectMsgNetErrorCmd010SmeltMenu();
				}
				else if (nextCmd == CODE_CMD010_METHOD)
				{
					// Transport failures also reach the target method, with the value "error".
					if (target != null)
					{
						target.SendMessage(method_name, value);
					}
				}
			}
		});
	}
}
