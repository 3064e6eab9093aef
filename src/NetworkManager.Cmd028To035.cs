/*
 * Sends the game's numbered server commands 028 to 035 and handles their replies. Each command
 * resets the shared builder sb and writes its payload into it. It encodes the payload with
 * ZipCompBase64 and sends it as "param=..." through HttpInstance. The reply arrives in a callback
 * as either the server text or the sentinel "error". CMD028 records a currency and experience
 * change and, on success, chains into CMD006, CMD008 or CMD010 or reports to a caller by
 * SendMessage, depending on next_cmd. Once the tutorial is done, the two *_ExpChangeNet methods
 * queue such changes in netLogList, and CMD028_NetLogStart sends the entry at netLogIndex; CMD034
 * loads messages and recalls at login, CMD035 relays its reply to a caller, and the other commands
 * only log the outcome.
 */
using UnityEngine;
using System.Security.Cryptography;
using Ionic.Zlib;
using Ionic.Crc;
using System;

public static partial class NetworkManager
{
    /// <summary>
    /// Sends a log of one asset change and then runs the follow-up step chosen by next_cmd. The
    /// branches that name a scene object expect it to exist: they call GetComponent on the lookup
    /// result without a null check. target and functionName are used by the CODE_SAVE_USERDATA
    /// branch, which forwards them to CMD006, and by the fallback branch, which reports the result
    /// to them.
    /// </summary>
    public static void CMD028(string hub_id,int level,int exp,int action_id,string action_name,int item_id,string item_name,int asset_id,string asset_name,
                               int amount_prey,int amount_var,int amount_curr,string next_cmd,GameObject target = null,string functionName = "",bool isSkipNetLoader = false)
    {
        // isCMD028 marks a request in flight. Callers that pass isSkipNetLoader leave it
        // untouched, but the callback clears it in every case.
        if(!isSkipNetLoader){isCMD028=true;}

        // sb is shared by every command in this class, so each builder step starts by emptying it.
        sb.Remove(0, sb.Length);
     
        // item_name is never sent empty; a null or empty name becomes ".", so that field always
        // holds at least one character.
        if(item_name==null){item_name=".";}
        if(item_name==string.Empty){item_name=".";}
     
        // The payload has eleven pipe-separated fields in this fixed order, for example
        // "u1|5|3|buy|0|.|1|gold|500|120|620" for prior amount 500, change 120 and new amount 620.
        // exp is not one of the eleven.
        sb.AppendFormat("{0}|{1}|{2}|{3}|{4}|{5}|{6}|{7}|{8}|{9}|{10}", hub_id, level, action_id, action_name,
                                                                        item_id, item_name, asset_id, asset_name,
                                                                        amount_prey, amount_var, amount_curr);

        // param[0] carries the command name and param[1] the form body; index 2 is not filled
        // here.
        string[] param = new string[3];
		param [0] = "CMD028";
        // The payload is encoded before the prefix is inserted below, so the "CMD028=" text only
        // reaches the debug log and never the server.
        string strparam = ZipCompBase64.GetBase64FromString(sb.ToString(),false);

        // Both inserts go at index 0, so inserting "=" first and then the name yields
        // "CMD028=<payload>".
        sb.Insert(0, "=");
        sb.Insert(0, param [0]);
        Debug.Log(sb.ToString());

        // The builder is then reused for the request body: "param=" followed by the encoded
        // payload.
        sb.Remove(0, sb.Length);
        sb.Append("param=");
        sb.Append(strparam);
        param [1] = sb.ToString();

        // The delegate runs later, when the HTTP call completes. It receives either the response
        // text or the literal "error".
        HttpInstance.instance.getHttpContent(param, delegate(string value) {
            
            // The flag is cleared before any branching, so both the success paths and the error
            // paths release it.
            isCMD028 = false;
            
            // The callback reuses sb for its log line, overwriting whatever the builder held at
            // that moment.
            sb.Remove(0, sb.Length);
            sb.Append("028update");
            sb.Append(" ====");
            sb.Append(value.ToString().Trim());
            Debug.Log(sb.ToString());

            if(value != "error") 
            {
                // Split always returns at least one element, so noticeList[0] exists even for an
                // empty reply. A reply code of "1" or "11" counts as success in each branch, and
                // "9" opens a login-quit popup.
                string[] noticeList = value.Split('|');
                
                //-------------------------------------nextCallback-def----------------

                if(next_cmd == CODE_DEFMSG_RESULT) 
                {
                    // The defense menu is a spawned clone under "BattleMenu", so it is looked up
                    // by its "(Clone)" name inside that parent.
                    GameObject btlMenuDef = GameObject.Find("BattleMenu");
                    GameObject battleMenu = Utility.FindGameObject(btlMenuDef, "BattleMenuDefense(Clone)");
                  
                    if(noticeList[0].ToString().Trim() == "1" || noticeList[0].ToString().Trim() == "11") 
                    {
                        // On success the updated level, exp and amount_curr (as gold) are packed
                        // with the current star count, then sent on with CMD006 under the same
                        // next_cmd code.
                        string saveData = SaveManager.GetSaveNetPreSetUserData(level,exp,amount_curr,UserData.Instance.getUserStar());
                        CMD006(AppGlobals.USER_FACE_URL,level,AppGlobals.USER_WIN,AppGlobals.USER_BATTLE,amount_curr,UserData.Instance.getUserStar(),UserData.Instance.getUserPotion(),UserData.Instance.userSocial,
                               AppGlobals.USER_COMMENT,saveData,CODE_DEFMSG_RESULT,null,string.Empty); 
                    }
                    else if(noticeList[0].ToString().Trim() == "9") 
                    {
                        // A "9" reply leads to the login-quit popup rather than the generic error
                        // popup.
                        battleMenu.GetComponent<BattleMenuDefenseManager>().OpenPopLoginQuitBattleMenuDef();//009
                    }
                    else
                    {
                        Debug.Log("------net error 028");
                        // Any other reply code, including "0" and the 1012 to 1014 codes, falls to
                        // the generic CMD028 error popup of the defense menu.
                        battleMenu.GetComponent<BattleMenuDefenseManager>().OpenPopSelectNetErrorCmd028CheckDef();//028
                    }
                }
                
                //-------------------------------------nextCallback-dung----------------

                else if(next_cmd == CODE_LOAD_DUNGION) 
                {
                    GameObject btlMenuDung = GameObject.Find("BattleMenu");
                    GameObject battleMenu = Utility.FindGameObject(btlMenuDung, "BattleMenuDungeon(Clone)");
                   
                    // The dungeon branch is the only one of the named-UI branches that passes the
                    // 1012, 1013 and 1014 codes on to a dedicated popup.
                    if(noticeList[0].ToString().Trim() == "1" || noticeList[0].ToString().Trim() == "11") 
                    {
                        // Success starts the dungeon load directly; no further server command is
                        // sent from here.
                        battleMenu.GetComponent<BattleMenuDungeonManager>().SetLoadDungeon();
                    }
                    else if(noticeList[0].ToString().Trim() == "9") 
                    {
                        battleMenu.GetComponent<BattleMenuDungeonManager>().OpenPopLoginQuitBattleMenuDungeon();//009
                    }
                    else if(noticeList[0].ToString().Trim() == "1012" || noticeList[0].ToString().Trim() == "1013" || noticeList[0].ToString().Trim() == "1014") 
                    {
                        // The whole trimmed reply is passed to the popup, not just the first
                        // field.
                        battleMenu.GetComponent<BattleMenuDungeonManager>().OpenPopAlertNetErrorCode(value.ToString().Trim());//ping,session,allerror
                    }
                    else
                    {
                        battleMenu.GetComponent<BattleMenuDungeonManager>().OpenPopAlertNetError();//028
                    }
                } 
                
                //-------------------------------------nextCallback-mapsave----------------

                else if(next_cmd == CODE_SAVEMAP) 
                {
                    // The save-map branch expects "Map Main UI" to be present in the scene.
                    GameObject mapMainUI = GameObject.Find("Map Main UI");

                    if(noticeList[0].ToString().Trim() == "1" || noticeList[0].ToString().Trim() == "11") 
                    {
                        // Building data is saved first so that the town snapshot taken next
                        // reflects it; CMD008 then uploads the user and town data.
                        BuildingManager.Instance.SaveBdDatas();

                        string saveUserData = SaveManager.GetSaveNetUserData();
                        string saveTownData = SaveManager.GetSaveNetTownData();

                        CMD008(AppGlobals.USER_FACE_URL,UserData.Instance.getUserLevel(),AppGlobals.USER_WIN,AppGlobals.USER_BATTLE,UserData.Instance.getUserGold(),UserData.Instance.getUserStar(),
                               UserData.Instance.getUserPotion(),UserData.Instance.userSocial,AppGlobals.USER_COMMENT,saveUserData,saveTownData,CODE_SAVEMAP); 
                    } 
                    else if(noticeList[0].ToString().Trim() == "9") 
                    {
                        mapMainUI.GetComponent<MapUIManager>().OpenPopLoginQuitMapUIMgr();//009
                    } 
                    else 
                    {
                        mapMainUI.GetComponent<MapUIManager>().OpenPopSelectNetErrorCmd028SaveMap();//028
                    }
                } 
                
                //-------------------------------------nextCallback-toTown----------------

                else if(next_cmd == CODE_BATTLE_TO_TOWN) 
                {
                    // The battle controller handles both the popups and the follow-up for the
                    // return to town.
                    GameObject btlCtrl = GameObject.Find("BattleControl");

                    Debug.Log("end account");
                    if(noticeList[0].ToString().Trim() == "1" || noticeList[0].ToString().Trim() == "11") 
                    {
                        // The gold change is applied locally before the snapshot is built, so the
                        // user data sent with CMD010 already includes amount_var.
                        UserData.Instance.UserGoldChange(amount_var);
                        string saveUserData = SaveManager.GetSaveNetUserData();
                        string saveCharItemData = SaveManager.GetSaveNetCharItemData();
                        CMD010(AppGlobals.USER_FACE_URL,UserData.Instance.getUserLevel(),AppGlobals.USER_WIN,AppGlobals.USER_BATTLE,UserData.Instance.getUserGold(),UserData.Instance.getUserStar(),
                               UserData.Instance.getUserPotion(),UserData.Instance.userSocial,AppGlobals.USER_COMMENT,saveUserData,saveCharItemData,CODE_BATTLE_TO_TOWN,null,string.Empty);

                        // After CMD010 is issued, hero and soldier log lists are sent with CMD032
                        // and CMD033, which only log their own results.
                        string lvHero = UserData.Instance.GetHeroLogData();
                        CMD032(lvHero);

                        string lvSoldier = UserData.Instance.GetSoldierLogData();
                        CMD033(lvSoldier);
                        
                    } 
                    else if(noticeList[0].ToString().Trim() == "9") 
                    {
                        btlCtrl.GetComponent<BattleControl>().OpenPopLoginQuitBtlCtrl();////009
                    }
                    else 
                    {
                        btlCtrl.GetComponent<BattleControl>().OpenPopSelectNetErrorCmd028Account();//028
                    }
                }
                
                //-------------------------------------nextCallback-battle_msg----------------
                
                else if(next_cmd == CODE_BATTLE_MSG) 
                {
                    // The battle-message branch expects the "BattleControl" object to exist.
                    GameObject btlCtrl = GameObject.Find("BattleControl");

                    Debug.Log("end account");
                    if(noticeList[0].ToString().Trim() == "1" || noticeList[0].ToString().Trim() == "11") 
                    {
                        // As in the return-to-town branch, gold is changed locally only after the
                        // server accepts the log, then the battle message is sent.
                        UserData.Instance.UserGoldChange(amount_var);
                        btlCtrl.GetComponent<BattleControl>().SendBattleMsg();
                    }
                    else if(noticeList[0].ToString().Trim() == "9") 
                    {
                        btlCtrl.GetComponent<BattleControl>().OpenPopLoginQuitBtlCtrl();////009
                    }
                    else 
                    {
                        btlCtrl.GetComponent<BattleControl>().OpenPopSelectNetErrorCmd028BattleMsg();//028
                    }
                }
                
                //-------------------------------------nextCallback-Shop_Close----------------

                else if(next_cmd == CODE_SHOP_CLOSE) 
                {
                    // The shop item menu is a spawned clone under "ShopMenu".
                    GameObject shopMenuItem = GameObject.Find("ShopMenu");
                    GameObject shopMenuItemCont = Utility.FindGameObject(shopMenuItem, "ShopMenuItem(Clone)");

                    if(noticeList[0].ToString().Trim() == "1" || noticeList[0].ToString().Trim() == "11") 
                    {
                        // Closing the shop uploads user and character-item data through CMD010
                        // with the shop-close code.
                        string saveUserData = SaveManager.GetSaveNetUserData();
                        string saveCharItemData = SaveManager.GetSaveNetCharItemData();

                        CMD010(AppGlobals.USER_FACE_URL,UserData.Instance.getUserLevel(),AppGlobals.USER_WIN,AppGlobals.USER_BATTLE,UserData.Instance.getUserGold(),UserData.Instance.getUserStar(),
                               UserData.Instance.getUserPotion(),UserData.Instance.userSocial,AppGlobals.USER_COMMENT,saveUserData,saveCharItemData,CODE_SHOP_CLOSE,null,string.Empty); 
                    } 
                    else if(noticeList[0].ToString().Trim() == "9") 
                    {
                        shopMenuItemCont.GetComponent<ShopMenuItemManager>().OpenPopLoginQuitShopMenuItemMgr();//009
                    } 
                    else 
                    {
                        shopMenuItemCont.GetComponent<ShopMenuItemManager>().OpenPopSelectNetErrorCmd028ShopClose();//028
                    }
                }
                
                //-------------------------------------nextCallback-sava_ud----------------
                
                else if(next_cmd == CODE_SAVE_USERDATA) 
                {
                    // The "User Data" object hosts the popups for this branch.
                    GameObject netUserData = GameObject.Find("User Data");
                    
                    if(noticeList[0].ToString().Trim() == "1" || noticeList[0].ToString().Trim() == "11") 
                    {
                        // asset_id decides which balance amount_curr replaces. For gold,
                        // amount_curr is sent as the gold value and the current star count is
                        // kept. For any other asset, the current gold is kept and amount_curr is
                        // sent as the star value.
                        string saveData = string.Empty;
                        if(asset_id==ASSET_GOLD) {
                                Debug.Log("028->006 root:0");
                            saveData = SaveManager.GetSaveNetPreSetUserData(level,exp,amount_curr,UserData.Instance.getUserStar());
                            // target and functionName are handed on to CMD006, so the original
                            // caller is answered at the end of that chain.
                            CMD006(AppGlobals.USER_FACE_URL,level,AppGlobals.USER_WIN,AppGlobals.USER_BATTLE,amount_curr,UserData.Instance.getUserStar(),UserData.Instance.getUserPotion(),UserData.Instance.userSocial,
                                   AppGlobals.USER_COMMENT,saveData,CODE_SAVE_USERDATA,target,functionName); 
                        } else {
                                Debug.Log("028->006 root:1");
                            saveData = SaveManager.GetSaveNetPreSetUserData(level,exp,UserData.Instance.getUserGold(),amount_curr);
                            CMD006(AppGlobals.USER_FACE_URL,level,AppGlobals.USER_WIN,AppGlobals.USER_BATTLE,UserData.Instance.getUserGold(),amount_curr,UserData.Instance.getUserPotion(),UserData.Instance.userSocial,
                                   AppGlobals.USER_COMMENT,saveData,CODE_SAVE_USERDATA,target,functionName); //star
                        }
                    } 
                    else if(noticeList[0].ToString().Trim() == "9") 
                    {
                        netUserData.GetComponent<UserData>().OpenPopLoginQuitUserData();//009
                    } 
                    else 
                    {
                        netUserData.GetComponent<UserData>().OpenPopSelectNetErrorCmd028UserSave();//028
                    }
                }
                
                //-------------------------------------nextCallback-other----------------

                else if(next_cmd == CODE_DEFALT)
                {
                    // The default code only reacts to a "9" reply, and only when "Map Main UI" is
                    // present; every other reply is only logged.
                    GameObject mapMainUI = GameObject.Find("Map Main UI");
                    
                    if(mapMainUI!=null) {
                        if(noticeList[0].ToString().Trim() == "9") 
                        {
                           mapMainUI.GetComponent<MapUIManager>().OpenPopLoginQuitMapUIMgr();//009
                        }
                    }
                }
                else 
                {
                    // The fallback branch answers the caller only when both target and
                    // functionName are set; otherwise the reply is dropped after logging.
                    if(target!=null && functionName!=string.Empty) {
                        // "1", "11", "0" and the 1012 to 1014 codes are passed to the caller as
                        // received; any other code is reduced to "0".
                        if(noticeList[0].ToString().Trim() == "1" || noticeList[0].ToString().Trim() == "11") 
                        {
                            target.SendMessage(functionName, noticeList[0].ToString().Trim());
                        } 
                        else if(noticeList[0].ToString().Trim() == "1012" || noticeList[0].ToString().Trim() == "1013" || noticeList[0].ToString().Trim() == "1014" || noticeList[0].ToString().Trim() == "0") 
                        {
                            target.SendMessage(functionName, noticeList[0].ToString().Trim());
                        } 
                        else
                        {
                            Debug.Log("------net error 028");
                            // For example, a reply starting with "7" reaches the caller as "0".
                            target.SendMessage(functionName, "0");
                        }
                    }
                }
            }
            else//028 error
            {
                // On a transport failure the same popups as for a non-success code are shown, but
                // there is no login-quit case.
                Debug.Log("------net error 028");

                if(next_cmd == CODE_DEFMSG_RESULT) 
                {
                    GameObject btlMenuDef = GameObject.Find("BattleMenu");
                    GameObject battleMenu = Utility.FindGameObject(btlMenuDef, "BattleMenuDefense(Clone)");
                    battleMenu.GetComponent<BattleMenuDefenseManager>().OpenPopSelectNetErrorCmd028CheckDef();//028
                }
                else if(next_cmd == CODE_LOAD_DUNGION) 
                {
                    GameObject btlMenuDung = GameObject.Find("BattleMenu");
                    GameObject battleMenu = Utility.FindGameObject(btlMenuDung, "BattleMenuDungeon(Clone)");
                    battleMenu.GetComponent<BattleMenuDungeonManager>().OpenPopAlertNetError();//028
                } 
                else if(next_cmd == CODE_SAVEMAP) 
                {
                    GameObject mapMainUI = GameObject.Find("Map Main UI");
                    mapMainUI.GetComponent<MapUIManager>().OpenPopSelectNetErrorCmd028SaveMap();//028
                } 
                else if(next_cmd == CODE_BATTLE_TO_TOWN) 
                {
                    GameObject btlCtrl = GameObject.Find("BattleControl");
                    btlCtrl.GetComponent<BattleControl>().OpenPopSelectNetErrorCmd028Account();//028
                }
                else if(next_cmd == CODE_BATTLE_MSG) 
                {
                    GameObject btlCtrl = GameObject.Find("BattleControl");
                    btlCtrl.GetComponent<BattleControl>().OpenPopSelectNetErrorCmd028BattleMsg();//028
                } 
                else if(next_cmd == CODE_SHOP_CLOSE) 
                {
                    GameObject shopMenuItem = GameObject.Find("ShopMenu");
                    GameObject shopMenuItemCont = Utility.FindGameObject(shopMenuItem, "ShopMenuItem(Clone)");
                    shopMenuItemCont.GetComponent<ShopMenuItemManager>().OpenPopSelectNetErrorCmd028ShopClose();//028
                } 
                else if(next_cmd == CODE_SAVE_USERDATA) 
                {
                    GameObject netUserData = GameObject.Find("User Data");
                    netUserData.GetComponent<UserData>().OpenPopSelectNetErrorCmd028UserSave();//028
                }
                else if(target!=null && functionName!=string.Empty) 
                {
                    target.SendMessage(functionName, "0");
                }
            }
        });

    }

    /// <summary>
    /// Records a star and experience change. After the tutorial, the change is queued in netLogList
    /// for CMD028_NetLogStart to send. Before it, the change is applied locally at once with no
    /// server call, and experience is only added when add_exp is positive.
    /// </summary>
    public static void UserStar_ExpChangeNet(int add_exp,int action_id,string action_name,int add_val,GameObject target,string method_name)
    {
        if(UserData.Instance.tutorialCompleted)
        {
            NetLogData netLogData  = new NetLogData();
            netLogData.addExp = add_exp;
            netLogData.actID = action_id;
            netLogData.actName = action_name;
            // The asset id stored here later makes CMD028_NetLogStart read the star balance and
            // makes the CMD028 callback send the new amount as stars.
            netLogData.assetID = ASSET_STAR;
            netLogData.addVal = add_val;
            netLogData.target = target;
            netLogData.method = method_name;
            // Queuing does not change any balance; the new amount is only computed when the entry
            // is sent.
            netLogList.Add(netLogData);
        }
        else
        {
            UserData.Instance.UserStarChange(add_val);
            
            if(add_exp > 0){
                UserData.Instance.UserExpChange(add_exp);
            }
        }
    }
    
    /// <summary>
    /// Same as the star variant but tagged ASSET_GOLD, so the gold balance is read and sent when
    /// the entry is processed.
    /// </summary>
    public static void UserGold_ExpChangeNet(int add_exp,int action_id,string action_name,int add_val,GameObject target,string method_name)
    {
        if(UserData.Instance.tutorialCompleted)
        {
            NetLogData netLogData  = new NetLogData();
            netLogData.addExp = add_exp;
            netLogData.actID = action_id;
            netLogData.actName = action_name;
            netLogData.assetID = ASSET_GOLD;
            netLogData.addVal = add_val;
            netLogData.target = target;
            netLogData.method = method_name;
            netLogList.Add(netLogData);
        }
        else
        {
            UserData.Instance.UserGoldChange(add_val);
            
            if(add_exp > 0){
                UserData.Instance.UserExpChange(add_exp);
            }
        }
    }

    /// <summary>
    /// Returns the queued entry at netLogIndex. The List indexer throws if the index is outside
    /// netLogList.
    /// </summary>
    public static NetLogData GetCurrentNetLogData()
    {
       return netLogList[netLogIndex];
    }
    
    /// <summary>
    /// Sends the queued entry at netLogIndex through CMD028 with CODE_SAVE_USERDATA, so a
    /// successful reply continues into CMD006 with the new balance. It does nothing before the
    /// tutorial is completed.
    /// </summary>
    public static void CMD028_NetLogStart()
    {
        if(UserData.Instance.tutorialCompleted)
        {
            int add_exp = netLogList [netLogIndex].addExp;
            int action_id = netLogList [netLogIndex].actID;
            string action_name = netLogList [netLogIndex].actName;
            int asset_id = netLogList [netLogIndex].assetID;
            int add_val = netLogList [netLogIndex].addVal;
            GameObject target = netLogList [netLogIndex].target;
            string method = netLogList [netLogIndex].method;

            // CheckUserExpChange is called twice with the same add_exp. The result with true is
            // sent as the level and the result with false as the exp; both are cast to int.
            int currentUserLevel = (int)UserData.Instance.CheckUserExpChange (add_exp, true);
            int currentUserExp = (int)UserData.Instance.CheckUserExpChange (add_exp, false);
           
            string curr_asset_name = string.Empty;
            int curr_amount=0;
            int next_curr_amount=0;

            // Any asset id other than ASSET_GOLD is treated as stars.
            if (asset_id == ASSET_GOLD) {
                curr_asset_name = NetLog.Init (NetLogId.Gold);
                curr_amount = UserData.Instance.getUserGold ();
                // The three amounts are before, change and after, for example gold 500 with
                // add_val 120 gives 500, 120 and 620. Only the after value, amount_curr, is later
                // saved through CMD006.
                next_curr_amount = UserData.Instance.getUserGold () + add_val;

            } else {
                curr_asset_name = NetLog.Init (NetLogId.Star);
                curr_amount = UserData.Instance.getUserStar ();
                next_curr_amount = UserData.Instance.getUserStar () + add_val;
            }

            // The item fields are fixed at 0 and "NONE", and the loader flag is set because
            // isSkipNetLoader is false.
            CMD028 (AppGlobals.HUB_USER_ID, 
                            currentUserLevel,
                            currentUserExp,
                            action_id,
                            action_name,
                            0,
                            "NONE",
                            asset_id,
                            curr_asset_name,
                            curr_amount,
                            add_val,
                            next_curr_amount,
                            NetworkManager.CODE_SAVE_USERDATA,
                            target,
                            method,
                            false);
        }
    }

    //non response
    public static void CMD029(int battle_mode, int score, int level)
    {
        // The payload is battle_mode, score and level joined by "|", for example "2|1500|8".
        sb.Remove(0, sb.Length);
        sb.Append(battle_mode);
        sb.Append("|");
        sb.Append(score);
        sb.Append("|");
        sb.Append(level);
        
        string[] param = new string[3];
        param [0] = "CMD029";
        string strparam = ZipCompBase64.GetBase64FromString(sb.ToString(),false);
        
        sb.Insert(0, "=");
        sb.Insert(0, param [0]);
        Debug.Log(sb.ToString());
        
        sb.Remove(0, sb.Length);
        sb.Append("param=");
        sb.Append(strparam);
        param [1] = sb.ToString();

        // The reply only decides which debug line is written; only "1" counts as success.
        HttpInstance.instance.getHttpContent(param, delegate(string value) {
            
            sb.Remove(0, sb.Length);
            sb.Append("029update");
            sb.Append(" ====");
            sb.Append(value.ToString().Trim());
            Debug.Log(sb.ToString());
            
            if(value != "error") 
            {
                string[] noticeList = value.Split('|');
                
                if(noticeList[0].ToString().Trim() == "1") 
                {
                        Debug.Log("--net success 029");
                } 
                else 
                {
                    Debug.Log("--net fail 029");
                }
            }
            else//error
            {
                Debug.Log("--net error 029");
            }
        });
    }

    /// <summary>
    /// Sends the quest list string unchanged as the payload; the reply is only logged.
    /// </summary>
    public static void CMD030(string quest_list)
    {
        sb.Remove(0, sb.Length);
        sb.Append(quest_list);              
        
        string[] param = new string[3];
        param [0] = "CMD030";
        string strparam = ZipCompBase64.GetBase64FromString(sb.ToString(),false);
        
        sb.Insert(0, "=");
        sb.Insert(0, param [0]);
        Debug.Log(sb.ToString());
        
        sb.Remove(0, sb.Length);
        sb.Append("param=");
        sb.Append(strparam);
        param [1] = sb.ToString();
        
        HttpInstance.instance.getHttpContent(param, delegate(string value) {
            
            sb.Remove(0, sb.Length);
            sb.Append("030update");
            sb.Append(" ====");
            sb.Append(value.ToString().Trim());
            Debug.Log(sb.ToString());

            string[] errorCode;

            // The 1012 to 1014 codes, "0" and a transport error all lead to the same log line. Any
            // other reply, including success, writes nothing more.
            if(value != "error") 
            {
                errorCode = value.Split('|');

                if(errorCode[0].ToString().Trim() == "1012" || errorCode[0].ToString().Trim() == "1013" || errorCode[0].ToString().Trim() == "1014") 
                {
                    Debug.Log("------net error 030");
                }
                else if(errorCode[0].ToString().Trim() == "0") 
                {
                    Debug.Log("------net error 030");
                }
            } 
            else//error
            {
                Debug.Log("------net error 030");
            }
        });
    }

    /// <summary>
    /// Sends the achievement list string unchanged; the reply handling matches CMD030 and only
    /// logs.
    /// </summary>
    public static void CMD031(string achive_list)
    {
        sb.Remove(0, sb.Length);
        sb.Append(achive_list);              
        
        string[] param = new string[3];
        param [0] = "CMD031";
        string strparam = ZipCompBase64.GetBase64FromString(sb.ToString(),false);
        
        sb.Insert(0, "=");
        sb.Insert(0, param [0]);
        Debug.Log(sb.ToString());
        
        sb.Remove(0, sb.Length);
        sb.Append("param=");
        sb.Append(strparam);
        param [1] = sb.ToString();
        
        HttpInstance.instance.getHttpContent(param, delegate(string value) {
            
            sb.Remove(0, sb.Length);
            sb.Append("031update");
            sb.Append(" ====");
            sb.Append(value.ToString().Trim());
            Debug.Log(sb.ToString());
            
            string[] errorCode;
            
            if(value != "error") 
            {
                errorCode = value.Split('|');

                if(errorCode[0].ToString().Trim() == "1012" || errorCode[0].ToString().Trim() == "1013" || errorCode[0].ToString().Trim() == "1014") 
                {
                    Debug.Log("--net error 031");
                }
                else if(errorCode[0].ToString().Trim() == "0") 
                {
                    Debug.Log("--net error 031");
                }
            } 
            else//error
            {
                Debug.Log("--net error 031");
            }
        });
    }

    /// <summary>
    /// Sends the hero log list built by UserData.GetHeroLogData in the return-to-town path;
    /// failures are only logged.
    /// </summary>
    public static void CMD032(string hero_list)
    {
        sb.Remove(0, sb.Length);
        sb.Append(hero_list);              
       
        string[] param = new string[3];
        param [0] = "CMD032";
        string strparam = ZipCompBase64.GetBase64FromString(sb.ToString(),false);
        
        sb.Insert(0, "=");
        sb.Insert(0, param [0]);
        Debug.Log(sb.ToString());
        
        sb.Remove(0, sb.Length);
        sb.Append("param=");
        sb.Append(strparam);
        param [1] = sb.ToString();
        
        HttpInstance.instance.getHttpContent(param, delegate(string value) {
            
            sb.Remove(0, sb.Length);
            sb.Append("032update");
            sb.Append(" ====");
            sb.Append(value.ToString().Trim());
            Debug.Log(sb.ToString());
            
            string[] errorCode;
            
            if(value != "error") 
            {
                errorCode = value.Split('|');

                if(errorCode[0].ToString().Trim() == "1012" || errorCode[0].ToString().Trim() == "1013" || errorCode[0].ToString().Trim() == "1014") 
                {
                    Debug.Log("--net error 032");
                }
                else if(errorCode[0].ToString().Trim() == "0") 
                {
                    Debug.Log("--net error 032");
                }
            } 
            else//error
            {
                Debug.Log("--net error 032");
            }
        });
    }

    /// <summary>
    /// Sends the soldier log list, the counterpart of CMD032; failures are only logged.
    /// </summary>
    public static void CMD033(string soldier_list)
    {
        sb.Remove(0, sb.Length);
        sb.Append(soldier_list);              
        
        string[] param = new string[3];
        param [0] = "CMD033";
        string strparam = ZipCompBase64.GetBase64FromString(sb.ToString(),false);
        
        sb.Insert(0, "=");
        sb.Insert(0, param [0]);
        Debug.Log(sb.ToString());
        
        sb.Remove(0, sb.Length);
        sb.Append("param=");
        sb.Append(strparam);
        param [1] = sb.ToString();
        
        HttpInstance.instance.getHttpContent(param, delegate(string value) {
            
            sb.Remove(0, sb.Length);
            sb.Append("033update");
            sb.Append(" ====");
            sb.Append(value.ToString().Trim());
            Debug.Log(sb.ToString());
            
            string[] errorCode;
            
            if(value != "error") 
            {
                errorCode = value.Split('|');

                if(errorCode[0].ToString().Trim() == "1012" || errorCode[0].ToString().Trim() == "1013" || errorCode[0].ToString().Trim() == "1014") 
                {
                    Debug.Log("--net error 033");
                }
                else if(errorCode[0].ToString().Trim() == "0") 
                {
                    Debug.Log("--net error 033");
                }
            } 
            else//error
            {
                Debug.Log("--net error 033");
            }
        });
    }

    /// <summary>
    /// Login step that sends hub_id and, on success, fills UserData with server messages and
    /// recalls before loading the map scene. isCMD034 stays true until the callback runs.
    /// </summary>
    public static void CMD034(string hub_id)
    {
        isCMD034=true;

        sb.Remove(0, sb.Length);
        sb.Append(hub_id);
        
        string[] param = new string[3];
        param [0] = "CMD034";
        string strparam = ZipCompBase64.GetBase64FromString(sb.ToString(),false);
        
        sb.Insert(0, "=");
        sb.Insert(0, param [0]);
        Debug.Log(sb.ToString());
        
        sb.Remove(0, sb.Length);
        sb.Append("param=");
        sb.Append(strparam);
        param [1] = sb.ToString();

        HttpInstance.instance.getHttpContent(param, delegate(string value) {

            isCMD034=false;

            sb.Remove(0, sb.Length);
            sb.Append("034update");
            sb.Append(" ====");
            sb.Append(value.ToString().Trim());
            Debug.Log(sb.ToString());

            if(value != "error") 
            {
                string[] success = value.Split('|');

                // A lone "9" means the login is refused. AppGlobals.isGameReload selects where the
                // error is shown: the title menu on a normal start, or the MapSwapLoader retry
                // popup when reloading. Each lookup is null-checked.
                if(success.Length == 1 && success[0].ToString().Trim() == "9") 
                {
                    UserData.Instance.isLogIn =false;

                    if(!AppGlobals.isGameReload) {
                        GameObject title = GameObject.Find("Title");
                        if(title != null) {
                            title.GetComponent<TitleMenu>().OpenAlertPopNetErrorCode(value.ToString().Trim());//other codes
                        }
                    } else {//reload game
                        GameObject loadMapSwap = GameObject.Find("MapSwapLoader");
                        if(loadMapSwap != null) {
                            loadMapSwap.GetComponent<MapSwapLoader>().OpenPopNetErrorRetry();
                        }
                    }

                } 
                else if(success[0].ToString().Trim() == "1012" || success[0].ToString().Trim() == "1013" || success[0].ToString().Trim() == "1014") 
                {
                    UserData.Instance.isLogIn =false;

                    if(!AppGlobals.isGameReload) {
                        GameObject title = GameObject.Find("Title");
                        if(title != null) {
                            title.GetComponent<TitleMenu>().OpenAlertPopNetErrorCode(value.ToString().Trim());//other codes
                        }
                    } else {//reload game
                        GameObject loadMapSwap = GameObject.Find("MapSwapLoader");
                        if(loadMapSwap != null) {
                            loadMapSwap.GetComponent<MapSwapLoader>().OpenPopNetErrorRetry();
                        }
                    }

                } 
                else 
                {
                    // Any other reply is a message list. Field 0 is the record count, followed by
                    // seven fields per record: sender, type1, type2, reason, message, item type
                    // and amount. A "9" that has more fields after it also lands here and is
                    // parsed as a count of 9.
                    int alertMessage = 0;
                    // int.Parse throws on a non-numeric first field. A first field of "0" skips
                    // the loop and still proceeds to save and load the map.
                    int successCnt = int.Parse(success[0]);

                    for (int i=0; i < successCnt; i++) 
                    {
                        // Record i occupies indices i*7+1 to i*7+7; for i = 1 that is indices 8 to
                        // 14. A type2 value of "2" marks a recall, which goes to serverRecalls
                        // instead of the message list.
                        if(success[(i*7)+3].ToString().Trim() == "2") 
                        {//total recall
                            NetData.ServerGift gift;
                            gift = new NetData.ServerGift();
                            gift.senderID = success[(i * 7) + 1].ToString().Trim();
                            gift.giftType1 = success[(i * 7) + 2].ToString().Trim();
                            gift.giftType2 = success[(i * 7) + 3].ToString().Trim();
                            gift.reason = success[(i * 7) + 4].ToString().Trim();
                            gift.message = success[(i * 7) + 5].ToString().Trim();
                            gift.item_type = success[(i * 7) + 6].ToString().Trim();
                            gift.amount = success[(i * 7) + 7].ToString().Trim();
                            UserData.Instance.serverRecalls.Add(gift);
                        } 
                        else 
                        {
                            NetData.MsgData msg;
                            msg = new NetData.MsgData();

                            // Type2 "0" becomes message type "101", and every other non-recall
                            // value becomes "100".
                            if(success[(i * 7) + 3].ToString().Trim() == "0") 
                            {
                                msg.msgType = "101";
                            } 
                            else 
                            {
                                msg.msgType = "100";
                            }

                            msg.senderID = success[(i * 7) + 1].ToString().Trim();
                            // The message text is copied through sb, which is emptied first since
                            // other code also writes to it.
                            sb.Remove(0, sb.Length);
                            sb.Append(success[(i * 7) + 5].ToString().Trim());
                            msg.message = sb.ToString();

                            // Only type2 "1" or "3" carries an attachment, stored as "gift^<item
                            // type>^<amount>", for example "gift^gold^300"; other messages store
                            // "-".
                            if(success[(i * 7) + 3].ToString().Trim() == "1" || success[(i * 7) + 3].ToString().Trim() == "3") 
                            {
                                sb.Remove(0, sb.Length);
                                sb.AppendFormat("{0}^{1}^{2}", "gift", success[(i * 7) + 6].ToString().Trim(), success[(i * 7) + 7].ToString().Trim());
                                msg.info = sb.ToString();
                            } 
                            else 
                            {
                                msg.info = "-";
                            }

                            // The send date is the local time of receipt, not a value from the
                            // reply.
                            msg.sendDate = UserData.Instance.NowTime().ToString();

                            // In this method msgType is only ever "100" or "101". So "101"
                            // messages are marked opened, and each "100" message stays unopened
                            // and adds one to alertMessage.
                            if(msg.msgType == "6" || msg.msgType == "101") {
                                msg.isOpened = true;//100 can recive and repry  //101 can recive
                            } else {
                                msg.isOpened = false;
                                alertMessage++;
                            }

                            UserData.Instance.messages.Add(msg);
                        }
                    }

                    // IsNewMessage is only ever set here, never cleared. It becomes true when any
                    // unopened message arrived, or when any record arrived and the notices screen
                    // has not been opened.
                    if(!UserData.Instance.IsNewMessage) {
                        if(alertMessage > 0) {//alert msg prsesent

                            UserData.Instance.IsNewMessage = true;

                        } else if(successCnt > 0 && !AppGlobals.isOpenedNotices){//alert msg not prsesent but allmessages >0 
                            UserData.Instance.IsNewMessage = true;
                        }
                    }

                    // The notice state is saved on every successful login, whether or not anything
                    // new arrived.
                    SaveManager.SaveNoticeSys();

                    if(UserData.Instance.IsNewMessage) {
                        // The test-only log lists the type of every stored message, one per "|".
                        if(UserData.Instance.isTest) {//test only
                            sb.Remove(0, sb.Length);
                            sb.Append("messages=");
                            for(int i=0; i < UserData.Instance.messages.Count; i++) {
                                sb.Append(UserData.Instance.messages[i].msgType);
                                sb.Append("|");
                            }
                            Debug.Log(sb.ToString());
                        }

                        // Messages are only saved when the new-message flag is set and the list is
                        // not empty.
                        if(UserData.Instance.messages.Count > 0) {
                            Debug.Log("msg save..");
                            SaveManager.SaveMessages(false);//してないと、前回のメッセージ情報が残り、酔ったメッセージ表示が出る
                        }
                    }

                    // A normal login sets the loading view to the game-start mode and loads the
                    // map-swap scene. A reload only clears isGameReload, since the map is already
                    // being loaded.
                    if(!AppGlobals.isGameReload) {//normal game login
                        MapSwapLoader.loadingViewMode = MapSwapLoader.LoadingViewMode.GameStart;//normal loading page
                        Application.LoadLevel ("AOH_MapSwap");
                    } else {
                        AppGlobals.isGameReload = false;
                    }
                }
            } 
            else//error
            {
                Debug.Log("------net error 034");
                // On a transport error the login flag is cleared. As with the refusal codes, the
                // popup depends on whether this is a reload, but the title menu uses its plain
                // network-error popup here.
                UserData.Instance.isLogIn = false;

                if(!AppGlobals.isGameReload) {
                    GameObject title = GameObject.Find("Title");
                    if(title != null) {
                        title.GetComponent<TitleMenu>().OpenAlertPopNetError();
                    }
                } else {//reload game
                    GameObject loadMapSwap = GameObject.Find("MapSwapLoader");
                    if(loadMapSwap != null) {
                        loadMapSwap.GetComponent<MapSwapLoader>().OpenPopNetErrorRetry();
                    }
                }
            }
        });
    }

    /// <summary>
    /// Sends a fixed "0" payload and always answers target through SendMessage with a string.
    /// target must be non-null, because it is used without a check in every branch.
    /// </summary>
    public static void CMD035(GameObject target,string functionName)
    {
        isCMD035=true;

        sb.Remove(0, sb.Length);
        sb.Append("0");
        
        string[] param = new string[3];
        param [0] = "CMD035";
        string strparam = ZipCompBase64.GetBase64FromString(sb.ToString(),false);

        sb.Insert(0, "=");
        sb.Insert(0, param [0]);
        Debug.Log(sb.ToString());
        
        sb.Remove(0, sb.Length);
        sb.Append("param=");
        sb.Append(strparam);
        param [1] = sb.ToString();

        HttpInstance.instance.getHttpContent(param, delegate(string value) {
           
            // The flag is cleared first, so it is released before the caller's handler runs.
            isCMD035=false;

            sb.Remove(0, sb.Length);
            sb.Append("035update");
            sb.Append(" ====");
            sb.Append(value.ToString().Trim());
            Debug.Log(sb.ToString());

            if(value != "error") 
            {
                string[] errorCode;
                errorCode = value.Split('|');
                
                // For the 1012 to 1014 codes only the first field is passed; any other reply is
                // passed whole after trimming.
                if(errorCode[0].ToString().Trim() == "1012" || errorCode[0].ToString().Trim() == "1013" || errorCode[0].ToString().Trim() == "1014") 
                {
                    target.SendMessage(functionName, errorCode[0].ToString().Trim());
                } 
                else
                {
                    target.SendMessage(functionName, value.ToString().Trim());
                }

            } 
            else//error
            {
                // A transport error is reported to the caller as "1014", so the caller handles it
                // like that server code.
                target.SendMessage(functionName, "1014");
                Debug.Log("--net error 035");
            }
        });       
    }
}
