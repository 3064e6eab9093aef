/* net work command list
 * CMD001 account 체크
 * CMD002 캐릭 생성 (숨김)
 * CMD003 user 정보 수정 (숨김)
 * CMD004 user data save (go cmd020)
 * CMD005 유저정보 불러오기
 * CMD006 유저정보 세이브
 * CMD007 맵정보 불러오기
 * CMD008 맵데이터 불러오기
 * CMD009 튜토리얼 완료조건 체크
 * CMD010 npc 교체
 * CMD011 npc 교체 체크(숨김)
 * CMD012 사절단 보내기 (보류)
 * CMD015 출석체크 이벤트
 * CMD016 매일 미션 체크
 * CMD017 입력 코드 체크 이벤트
 * CMD018 추천인 등록
 * CMD019 맵데이터 불러오기(csv)
 * CMD020 유저정보 세이브 (new visit)
 * CMD021 방문자 정보 불러오기 (new visit)
 * CMD022 year keep check
 * CMD023 home 출석체크 이벤트
 * CMD024 방문자 목록 불러오기
 * CMD025 favorite party list
 * CMD026 execute favorite
 * CMD027 execute defence 
 * CMD028 리워드 정보 받기
 * CMD029 개발자용 곕 정보 보내기(숨김)
 * CMD030 로그아웃
 * CMD031 결재확인 콜백
 * CMD032 마지막 배틀 손실 타이머 체크 & 클리어
 * CMD033 매일 선물 해금 여부 체크(해금이면 선물 지급)
 *
 */

using UnityEngine;
using System;
using System.Collections.Generic;
public static partial class NetworkManager
{
    //유저정보 저장
    public static void CMD004(string face_url, int level, int win, int battle, int gold, int star, int potion, float friendly, string comment,string save_data,string town_data ,string hero_data, string nextCmd)
    {
        // Raised before the request and lowered as the first step of the response callback, on
        // both the success and the "error" path, so other code can tell that a CMD004 save is
        // still waiting for its reply.
        isCMD004 = true;

        Debug.Log("- cmd004 UserData.Instance.tutorialCompleted =");
        Debug.Log(UserData.Instance.tutorialCompleted);

        // sb is one StringBuilder shared by every command in NetworkManager. Each command empties
        // it before use, and each callback reuses it for logging, so its content only holds until
        // the next command or callback touches it.
        sb.Remove(0, sb.Length);
        // The payload starts with nine pipe-separated header fields. When comment is null or
        // empty, the second format writes "." in its place, e.g. friendly 0.5 and no comment end
        // the header as "0.5|.|". CMD005 later treats a comment of "." as no comment and
        // substitutes a default.
        if (comment != null && comment != string.Empty)
        {
            sb.AppendFormat("{0}|{1}|{2}|{3}|{4}|{5}|{6}|{7}|{8}|",
                    face_url,   // face url
                    level,
                    win,
                    battle,
                    gold,
                    star,
                    potion,
                    friendly,
                    comment   // comment
                    );
        }
        else
        {
            sb.AppendFormat("{0}|{1}|{2}|{3}|{4}|{5}|{6}|{7}|{8}.|",
                    face_url,   // face url
                    level,
                    win,
                    battle,
                    gold,
                    star,
                    potion,
                    friendly,
                    comment   // comment
                    );
        }

        // After the header come save_data, town_data and hero_data, separated by "|" with no
        // trailing separator. The order of these appends is the request layout, so inserting a
        // field shifts every later position.
        sb.Append(save_data);
         sb.Append("|");
        sb.Append(town_data);
         sb.Append("|");
        sb.Append(hero_data);

        // Only the first two of the three slots are filled by this method: the command name in
        // args[0] and the form body in args[1].
        string[] args = new string[3];
        args[0] = "CMD004";
        // The whole payload is encoded before the "CMD004=" prefix is inserted. The prefix goes
        // into sb only for the log line below; doing the inserts first would put the prefix inside
        // the encoded value.
        string val = ZipCompBase64.GetBase64FromString(sb.ToString(), false);

        sb.Insert(0, "=");
        sb.Insert(0, args[0]);
        Debug.Log(sb);

        // sb is cleared and rebuilt as the form body "param=<encoded payload>", so the logged
        // plain text is gone once the request is sent.
        sb.Remove(0, sb.Length);

        sb.Append("param=");
        sb.Append(val);
        args[1] = sb.ToString();


        // The callback receives the raw response text. The literal "error" is handled as a network
        // failure. Any other text is split on "|": parse[0] is a status code and parse[1] a detail
        // field, such as a server message or a data flag.
        HttpInstance.instance.getHttpContent(args, (value) =>
        {
            isCMD004 = false;

            // The callback's log line reuses the shared sb, discarding whatever another command
            // left in it.
            sb.Remove(0, sb.Length);
            sb.Append("004update ====");
            sb.Append(value.ToString().Trim());
            Debug.Log(sb);


            if (value != "error")
            {
                string[] parse = value.Split('|');

                // nextCmd selects what follows the save. CODE_CMD020 continues into CMD020,
                // CODE_SAVE_TUTORIAL handles tutorial rewards, and any other value ends with
                // CMD099.
                if (nextCmd == CODE_CMD020)
                {

                    // Status 1012, 1013 or 1014, the device-status codes also handled in CMD005,
                    // shows the full trimmed response in the map error popup. The return sits
                    // inside the null check. If "Map Main UI" is not in the scene, execution falls
                    // through to the parse[1] check and the CMD020 call below. The "9" and "-1"
                    // branches below work the same way.
                    if (parse[0].ToString().Trim() == "1012" ||
                            parse[0].ToString().Trim() == "1013" ||
                            parse[0].ToString().Trim() == "1014")
                    {

                        GameObject uiCtlObjsw = GameObject.Find("Map Main UI");
                        if (uiCtlObjsw != null)
                        {
                            uiCtlObjsw.GetComponent<MapUIManager>().OpenPopAlertNetErrorCode(value.ToString().Trim());
                            return;
                        }
                    }
                    else if (parse[0].ToString().Trim() == "9")
                    {
                        GameObject _uiCtlObj = GameObject.Find("Map Main UI");
                        if (_uiCtlObj != null)
                        {
                            _uiCtlObj.GetComponent<MapUIManager>().OpenPopLoginQuitCmd004Tutorial();
                            return;
                        }

                    }
                    else if (parse[0].ToString().Trim() == "-1")
                    {
                        GameObject uiCtlObjsw = GameObject.Find("Map Main UI");
                        if (uiCtlObjsw != null)
                        {
                            uiCtlObjsw.GetComponent<MapUIManager>().OpenAlertPopFreeMsg(parse[1].ToString().Trim());
                            return;
                        }
                    }

                    // A detail field of "3" wipes the locally saved game data through SaveManager;
                    // any other value leaves it in place.
                    if (parse[1].ToString().Trim() == "3")
                    {
                        // The wipe does not stop the chain: CMD020 follows with the selected visit
                        // user's code, the friend table id, that user's favorite count plus one,
                        // and the local user name.
                        SaveManager.RemoveGameDatas();
                    }

                    // after save cmd020
                    CMD020(UserData.Instance.selectedNetUser.userCode,
                            AppGlobals.FRIEND_TABLE_ID,
                            UserData.Instance.selectedNetUser.favorite + 1,
                            UserData.Instance.userName);

                }
                else if (nextCmd == CODE_SAVE_TUTORIAL)
                {
                    // The map UI is looked up once for the whole tutorial branch. When it is
                    // missing, each popup below falls back to the BattleControl object. If neither
                    // exists, nothing is shown.
                    GameObject uiCtlObjsw = GameObject.Find("Map Main UI");

                    // In this branch every error status returns whether or not a UI object was
                    // found. The reward step below therefore runs only for other status values.
                    if (parse[0].ToString().Trim() == "1012" ||
                        parse[0].ToString().Trim() == "1013" ||
                        parse[0].ToString().Trim() == "1014")
                    {

                        if (uiCtlObjsw != null)
                        {
                            uiCtlObjsw.GetComponent<MapUIManager>().OpenPopSelectNetErrorCmd004Tutorial();
                        }
                        else
                        {
                            GameObject battleControl = GameObject.Find("BattleControl");
                            if (battleControl != null)
                            {
                                battleControl.GetComponent<BattleControl>().OpenPopSelectNetErrorCmd004Tutorial();
                            }
                        }

                        return;

                    }
                    else if (parse[0].ToString().Trim() == "9")
                    {
                        if (uiCtlObjsw != null)
                        {
                            uiCtlObjsw.GetComponent<MapUIManager>().OpenPopLoginQuitCmd004Tutorial();
                        }
                        else
                        {
                            GameObject battleControl = GameObject.Find("BattleControl");
                            if (battleControl != null)
                            {
                                battleControl.GetComponent<BattleControl>().OpenPopLoginQuitCmd004Tutorial();
                            }
                        }
                        return;

                    }
                    else if (parse[0].ToString().Trim() == "-1")
                    {
                        if (uiCtlObjsw != null)
                        {
                            uiCtlObjsw.GetComponent<MapUIManager>().OpenAlertPopFreeMsg(parse[1].ToString().Trim());
                        }
                        else
                        {
                            GameObject battleControl = GameObject.Find("BattleControl");
                            if (battleControl != null)
                            {
                                battleControl.GetComponent<BattleControl>().OpenAlertPopFreeMsg(parse[1].ToString().Trim());
                            }
                        }
                        return;
                    }

                    // Reward handling needs the map UI; without it the success response has no
                    // effect here, including the parse[1] data-wipe check.
                    if (uiCtlObjsw != null)
                    {
                        // The tutorial checked is the one before tutorialIndex, e.g. tutorialIndex
                        // 5 looks up entry 4 in Xmls. The reward button is created only when that
                        // entry's rewardExist equals YES.
                        int tutorialCurIdx = UserData.Instance.tutorialIndex - 1;

                        // show reward button
                        if (Xmls.Instance.GetTutorial(tutorialCurIdx).rewardExist == (int)AppGlobals.YES_OR_NO.YES)
                        {
                            // create reward button
                            uiCtlObjsw.GetComponent<MapUIManager>().CreateTutorialReward(tutorialCurIdx);

                        }
                        // Same "3" data-wipe rule as the CMD020 branch, applied after the reward
                        // button is created.
                        if (parse[1].ToString().Trim() == "3")
                        {
                            SaveManager.RemoveGameDatas();
                        }
                    }

                }
                else
                {

                    // The default branch has no 1012–1014 check, so those codes reach the parse[1]
                    // check and CMD099 like a success. For "9" and "-1", the map UI is tried
                    // first, then BattleControl, and the method returns only when one of them was
                    // found.
                    if (parse[0].ToString().Trim() == "9")
                    {

                        GameObject uiCtlObjsw = GameObject.Find("Map Main UI");
                        if (uiCtlObjsw != null)
                        {
                            uiCtlObjsw.GetComponent<MapUIManager>().OpenPopLoginQuitCmd004Tutorial();
                            return;
                        }
                        else
                        {
                            GameObject battleControl = GameObject.Find("BattleControl");
                            if (battleControl != null)
                            {
                                battleControl.GetComponent<BattleControl>().OpenPopLoginQuitCmd004Tutorial();
                                return;
                            }
                        }

                    }
                    else if (parse[0].ToString().Trim() == "-1")
                    {
                        GameObject uiCtlObjsw = GameObject.Find("Map Main UI");
                        if (uiCtlObjsw != null)
                        {
                            uiCtlObjsw.GetComponent<MapUIManager>().OpenAlertPopFreeMsg(parse[1].ToString().Trim());
                            return;
                        }
                        else
                        {
                            GameObject battleControl = GameObject.Find("BattleControl");
                            if (battleControl != null)
                            {
                                battleControl.GetComponent<BattleControl>().OpenAlertPopFreeMsg(parse[1].ToString().Trim());
                                return;
                            }
                        }
                    }


                    if (parse[1].ToString().Trim() == "3")
                    {
                        SaveManager.RemoveGameDatas();
                    }


                    // CMD099 runs for every response not stopped by a popup above.
                    CMD099();
                }
            }
            else
            {
                Debug.Log("------net error 004");


                // On a failed request, CMD020 and tutorial saves only show popups and end the
                // chain, while any other nextCmd still proceeds to CMD099.
                if (nextCmd == CODE_CMD020)
                {
                    GameObject uiCtlObjsw = GameObject.Find("Map Main UI");
                    if (uiCtlObjsw != null)
                    {
                        uiCtlObjsw.GetComponent<MapUIManager>().OpenPopAlertVisitFail();
                    }

                }
                else if (nextCmd == CODE_SAVE_TUTORIAL)
                {
                    // Unlike the success path, both lookups run independently here, so when both
                    // objects exist, both show the retry popup.
                    GameObject uiCtlObjsw = GameObject.Find("Map Main UI");
                    if (uiCtlObjsw != null)
                    {
                        uiCtlObjsw.GetComponent<MapUIManager>().OpenPopSelectNetErrorCmd004Tutorial();
                    }
                    GameObject battleControl = GameObject.Find("BattleControl");
                    if (battleControl != null)
                    {
                        battleControl.GetComponent<BattleControl>().OpenPopSelectNetErrorCmd004Tutorial();
                    }
                }
                else
                {
                    CMD099();
                }


            }
        });
    }


    //유저정보 불러오기
    public static void CMD005(string user_code, string user_id)
    {
        // Same flag pattern as CMD004: set here and cleared first thing in the callback.
        isCMD005 = true;


        // The request payload is the user code and user id joined as "code|id" before encoding.
        sb.Remove(0, sb.Length);
        sb.Append(user_code);
        sb.AppendFormat("|{0}", user_id);

        string[] args = new string[3];
        args[0] = "CMD005";
        string val = ZipCompBase64.GetBase64FromString(sb.ToString(), false);
        sb.Insert(0, "=");
        sb.Insert(0, args[0]);
        Debug.Log(sb);

        sb.Remove(0, sb.Length);

        sb.Append("param=");
        sb.Append(val);
        args[1] = sb.ToString();

        HttpInstance.instance.getHttpContent(args, (value) =>
            {
                isCMD005 = false;

                sb.Remove(0, sb.Length);
                sb.Append("005update ====");
                sb.Append(value.ToString().Trim());
                Debug.Log(sb);


                // The literal "error" marks a failed request. parse[0] decides the route: device
                // codes stop the login, "0" leads to CMD002, and anything else is read as a
                // profile record.
                if (value != "error")
                {
                    string[] parse = value.Split('|');
                    //1012 : device check
                    //1013 : device unregistered
                    //1014 : device account lock
                    if (parse[0].ToString().Trim() == "1012" ||
                        parse[0].ToString().Trim() == "1013" ||
                        parse[0].ToString().Trim() == "1014")
                    {

                        // A device error clears isLogIn. AppGlobals.isGameReload decides which
                        // scene owns the popup: the title menu with the full response on a fresh
                        // start, or MapSwapLoader's retry popup on a reload.
                        UserData.Instance.isLogIn = false;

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
                            GameObject swapLoader = GameObject.Find("MapSwapLoader");
                            if (swapLoader != null)
                            {
                                swapLoader.GetComponent<MapSwapLoader>().OpenPopNetErrorRetry();
                            }
                        }

                        return;

                    }
                    else if (parse[0].ToString().Trim() == "0")
                    {
                        // "0" on a fresh start hands off to CMD002 with the stored user name and
                        // face URL. On a reload it only offers a retry.
                        if (!AppGlobals.isGameReload)
                        {
                            Debug.Log("cmd005 f->cmd002 root");
                            CMD002(UserData.Instance.userName, AppGlobals.USER_FACE_URL);
                        }
                        else
                        {
                            GameObject swapLoader = GameObject.Find("MapSwapLoader");
                            if (swapLoader != null)
                            {
                                swapLoader.GetComponent<MapSwapLoader>().OpenPopNetErrorRetry();
                            }
                            return;
                        }
                    }
                    else
                    {
                        // The profile record needs at least eleven fields: 1 user code, 2 name, 3
                        // friend table id, 4 gender, 5 face URL, 6 level, 7 wins, 8 battles, 9
                        // comment, 10 save data. int.Parse throws FormatException on a non-numeric
                        // gender, level, win or battle field, ending the callback before CMD009 is
                        // reached.
                        AppGlobals.USER_CODE = parse[1].ToString().Trim();
                        UserData.Instance.userName = parse[2].ToString().Trim();
                        AppGlobals.FRIEND_TABLE_ID = parse[3].ToString().Trim();
                        AppGlobals.USER_GENDER = int.Parse(parse[4].ToString().Trim());
                        AppGlobals.USER_FACE_URL = parse[5].ToString().Trim();
                        UserData.Instance.setUserLevel(int.Parse(parse[6].ToString().Trim()));
                        AppGlobals.USER_WIN = int.Parse(parse[7].ToString().Trim());
                        AppGlobals.USER_BATTLE = int.Parse(parse[8].ToString().Trim());



                        AppGlobals.USER_COMMENT = parse[9].ToString().Trim();

                        // An empty comment, "." (what CMD004 and CMD006 send for an empty comment)
                        // or the empty-comment note is replaced by HUB_COMMENT.
                        if (AppGlobals.USER_COMMENT == null
                            || AppGlobals.USER_COMMENT == string.Empty
                            || AppGlobals.USER_COMMENT == "."
                            || AppGlobals.USER_COMMENT == AppGlobals.EMPTY_COMMENT_NOTE)
                        {
                            AppGlobals.USER_COMMENT = AppGlobals.HUB_COMMENT;
                        }

                        // The same test runs again. If HUB_COMMENT is itself empty or one of those
                        // markers, a random sample comment is used instead.
                        if (AppGlobals.USER_COMMENT == null
                            || AppGlobals.USER_COMMENT == string.Empty
                            || AppGlobals.USER_COMMENT == "."
                            || AppGlobals.USER_COMMENT == AppGlobals.EMPTY_COMMENT_NOTE)
                        {
                            // Random.Range with int arguments excludes the upper bound, giving
                            // 0–299. Each of the three sample strings has a one-in-three chance,
                            // e.g. 150 falls in the 100–199 band and picks sample comment 1.
                            int ranSample = UnityEngine.Random.Range(0, 300);
                            if (ranSample < 100)
                            {
                                AppGlobals.USER_COMMENT = StringText.Init(StringId.Str_SampelComment0);
                            }
                            else if (ranSample < 200)
                            {
                                AppGlobals.USER_COMMENT = StringText.Init(StringId.Str_SampelComment1);
                            }
                            else
                            {
                                AppGlobals.USER_COMMENT = StringText.Init(StringId.Str_SampelComment2);
                            }
                        }

                        Debug.Log("- frd_table =");
                        Debug.Log(AppGlobals.FRIEND_TABLE_ID);

                        // The save data in parse[10] goes to SaveManager together with the reload
                        // flag. This happens after all profile fields above are assigned.
                        SaveManager.LoadNetUserData(parse[10].ToString().Trim(), AppGlobals.isGameReload);




                        // call cmd009 check tutorial
                        Debug.Log("cmd005->cmd009 root");

                        Debug.Log("- AppGlobals.USER_CODE =");
                        Debug.Log(AppGlobals.USER_CODE);

                        // CMD009 receives the user code just stored from parse[1], so that
                        // assignment must come before this call.
                        CMD009(AppGlobals.USER_CODE, string.Empty);
                    }

                }
                else
                {
                    Debug.Log("------net error 005");



                    // A failed request also clears isLogIn. The popup is routed by isGameReload
                    // like the device-error case, but shows the generic network error.
                    UserData.Instance.isLogIn = false;

                    if (!AppGlobals.isGameReload)
                    {

                        // Show Alert Pop Net Error
                        GameObject titleObj = GameObject.Find("Title");
                        if (titleObj != null)
                        {
                            titleObj.GetComponent<TitleMenu>().OpenAlertPopNetError();
                        }

                    }
                    else
                    {
                        GameObject swapLoader = GameObject.Find("MapSwapLoader");
                        if (swapLoader != null)
                        {
                            swapLoader.GetComponent<MapSwapLoader>().OpenPopNetErrorRetry();
                        }

                    }


                }
            });
    }


    //turn end save
    //유저정보 저장
    public static void CMD006(string face_url, int level, int win, int battle, int gold, int star, int potion, float friendly, string comment, string save_data, string next_cmd, GameObject target = null, string method_name = "")
    {
        // Same flag pattern: set here and cleared at the start of the callback.
        isCMD006 = true;

        // The header is built exactly as in CMD004, including "." for an empty comment, but only
        // save_data follows it, with no town or hero data.
        sb.Remove(0, sb.Length);
        if (comment != null && comment != string.Empty)
        {
            sb.AppendFormat("{0}|{1}|{2}|{3}|{4}|{5}|{6}|{7}|{8}|",
                    face_url,   // face url
                    level,
                    win,
                    battle,
                    gold,
                    star,
                    potion,
                    friendly,
                    comment   // comment
                    );
        }
        else
        {
            sb.AppendFormat("{0}|{1}|{2}|{3}|{4}|{5}|{6}|{7}|{8}.|",
                    face_url,   // face url
                    level,
                    win,
                    battle,
                    gold,
                    star,
                    potion,
                    friendly,
                    comment   // comment
                    );
        }
        sb.Append(save_data);

        string[] args = new string[3];
        args[0] = "CMD006";
        string val = ZipCompBase64.GetBase64FromString(sb.ToString(), false);

        sb.Insert(0, "=");
        sb.Insert(0, args[0]);
        Debug.Log(sb);

        sb.Remove(0, sb.Length);

        sb.Append("param=");
        sb.Append(val);
        args[1] = sb.ToString();


        // target and method_name matter only for CODE_SAVE_USERDATA, which calls the method with
        // no argument once the reward queue is drained, and for CODE_CMD006_METHOD, which passes
        // the response string.
        HttpInstance.instance.getHttpContent(args, (value) =>
            {
                isCMD006 = false;

                sb.Remove(0, sb.Length);
                sb.Append("006update ====");
                sb.Append(value.ToString().Trim());
                Debug.Log(sb);


                if (value != "error")
                {
                    string[] parse = value.Split('|');

                    // next_cmd picks the handler: the defense menu, the login chain, the queued
                    // reward log, a caller's method, or, for any other value, logging only.
                    if (next_cmd == CODE_DEFMSG_RESULT)
                    {

                        //"028 ->006 root"
                        Debug.Log("cmd028 ->cmd006 root:defmsg");
                        // The defense panel is the "BattleMenuDefense(Clone)" child of
                        // "BattleMenu". Status "1" shows the result for UserData's selectedMsgIdx,
                        // "9" and "-1" show the usual popups, and any other code offers a retry.
                        GameObject battleMenu = GameObject.Find("BattleMenu");
                        GameObject obj = Utility.FindGameObject(battleMenu, "BattleMenuDefense(Clone)");

                        if (parse[0].ToString().Trim() == "1")
                        {
                            obj.GetComponent<BattleMenuDefenseManager>().SetDefenseResultMessage(UserData.Instance.selectedMsgIdx);
                        }
                        else if (parse[0].ToString().Trim() == "9")
                        {
                            obj.GetComponent<BattleMenuDefenseManager>().OpenPopLoginQuitBattleMenuDef();


                        }
                        else if (parse[0].ToString().Trim() == "-1")
                        {
                            obj.GetComponent<BattleMenuDefenseManager>().OpenAlertPopFreeMsg(parse[1].ToString().Trim());
                        }
                        else
                        {
                            obj.GetComponent<BattleMenuDefenseManager>().OpenPopSelectNetErrorCmd006CheckDef();
                        }

                    }
                    else if (next_cmd == CODE_CMD009)
                    {

                        Debug.Log("cmd005 f->cmd006->cmd009 root");

                        // "1" continues the login chain with CMD009 for AppGlobals.USER_CODE,
                        // which CMD005 stored earlier.
                        if (parse[0].ToString().Trim() == "1")
                        {
                            CMD009(AppGlobals.USER_CODE, string.Empty);
                        }
                        else
                        {
                            // "-1" shows the server message on the title menu without clearing
                            // isLogIn. Every other status logs out and shows either the
                            // code-specific popup (for 1012–1014 or 0) or the generic network
                            // error.
                            if (parse[0].ToString().Trim() == "-1")
                            {
                                GameObject titleObj = GameObject.Find("Title");
                                if (titleObj != null)
                                {
                                    titleObj.GetComponent<TitleMenu>().OpenAlertPopFreeMsg(parse[1].ToString().Trim());
                                }

                            }
                            else
                            {

                                Debug.Log("cmd006 fail:!");
                                UserData.Instance.isLogIn = false;

                                // Show Alert Pop Net Error
                                GameObject titleObj = GameObject.Find("Title");
                                if (titleObj != null)
                                {
                                    if (parse[0].ToString().Trim() == "1012" ||
                                            parse[0].ToString().Trim() == "1013" ||
                                            parse[0].ToString().Trim() == "1014" ||
                                            parse[0].ToString().Trim() == "0")
                                    {
                                        titleObj.GetComponent<TitleMenu>().OpenAlertPopNetErrorCode(value.ToString().Trim());

                                    }
                                    else
                                    {
                                        titleObj.GetComponent<TitleMenu>().OpenAlertPopNetError();
                                    }
                                }


                            }
                        }

                    }
                    else if (next_cmd == CODE_SAVE_USERDATA)
                    {
                        //"028 ->006 root"
                        Debug.Log("cmd028 ->cmd006 root:user");
                        if (parse[0].ToString().Trim() == "1")
                        {

                            // The reward of the current netLogList entry is applied locally only
                            // after the server has confirmed the save with "1".
                            Debug.Log("cmd006 success");
                            //reward add work
                            int addExp = netLogList[netLogIndex].addExp;
                            int assetID = netLogList[netLogIndex].assetID;
                            int assetVal = netLogList[netLogIndex].addVal;
                            // Experience changes only when addExp is positive.
                            if (addExp > 0 )
                            {
                                UserData.Instance.UserExpChange(addExp);
                            }

                            // assetID equal to ASSET_GOLD changes gold. Any other id changes stars
                            // by addVal.
                            if (assetID == ASSET_GOLD)
                            {
                                UserData.Instance.UserGoldChange(assetVal);
                            }
                            else
                            {
                                UserData.Instance.UserStarChange(assetVal);

                            }


                            // netLogIndex walks the queue one entry per round trip. With three
                            // entries, the first two successes move it to 1 and 2, each calling
                            // CMD028_NetLogStart for the next entry. The third success reaches 3,
                            // which resets the index, clears the list and calls method_name on
                            // target.
                            netLogIndex += 1;

                            //save after
                            if (netLogIndex < netLogList.Count)
                            {

                                CMD028_NetLogStart();
                            }
                            else
                            {

                                netLogIndex = 0;
                                netLogList.Clear();

                                if (target != null)
                                {
                                    target.SendMessage(method_name);
                                }
                            }
                        }
                        else
                        {
                            // A failed save leaves netLogIndex and netLogList as they were. The
                            // popups are opened on the "User Data" object.
                            if (parse[0].ToString().Trim() == "9")
                            {
                                GameObject userDataObj = GameObject.Find("User Data");
                                userDataObj.GetComponent<UserData>().OpenPopLoginQuitUserData();

                            }
                            else
                            {
                                if (parse[0].ToString().Trim() == "-1")
                                {
                                    GameObject userDataObj = GameObject.Find("User Data");
                                    userDataObj.GetComponent<UserData>().OpenAlertPopFreeMsg(parse[1].ToString().Trim());
                                }
                                else
                                {
                                    Debug.Log("cmd006 fail");
                                    GameObject userDataObj = GameObject.Find("User Data");
                                    userDataObj.GetComponent<UserData>().OpenPopSelectNetErrorCmd006UserSave();
                                }
                            }


                        }
                    }
                    else if (next_cmd == CODE_CMD006_METHOD)
                    {

                        // The target gets the raw response, status code included, and has to parse
                        // it itself.
                        if (target != null)
                        {
                            target.SendMessage(method_name, value);
                        }
                    }
                    else
                    {

                        // Any other next_cmd ignores the response apart from logging a non-"1"
                        // status.
                        if (parse[0].ToString().Trim() != "1")
                        {
							Debug.Log("cmd006 fail:skip");
                        }
                    }

                }
                else
                {
                    Debug.Log("------net error 006");


                    // On a failed request: the defense menu offers a retry, the login chain logs
                    // out with the generic popup, and the reward queue shows its save-retry popup.
                    if (next_cmd == CODE_DEFMSG_RESULT)
                    {
                        GameObject battleMenu = GameObject.Find("BattleMenu");
                        GameObject obj = Utility.FindGameObject(battleMenu, "BattleMenuDefense(Clone)");
                        obj.GetComponent<BattleMenuDefenseManager>().OpenPopSelectNetErrorCmd006CheckDef();

                    }
                    else if (next_cmd == CODE_CMD009)
                    {

                        Debug.Log("net error : cmd005 f->cmd006->cmd009 root");

                        UserData.Instance.isLogIn = false;

                        GameObject titleObj = GameObject.Find("Title");
                        if (titleObj != null)
                        {
                            titleObj.GetComponent<TitleMenu>().OpenAlertPopNetError();
                        }

                    }

                    else if (next_cmd == CODE_SAVE_USERDATA)
                    {
                        GameObject userDataObj = GameObject.Find("User Data");
                        userDataObj.GetComponent<UserData>().OpenPopSelectNetErrorCmd006UserSave();
                    }
                    else if (next_cmd == CODE_CMD006_METHOD)
                    {

                        // CODE_CMD006_METHOD receives the literal "error" here, so one target
                        // method handles both outcomes.
                        if (target != null)
                        {
                            target.SendMessage(method_name, value);
                        }
                    }
                    else
                    {
						Debug.Log("cmd006 fail:skip");
                    }
                }
            });
    }

    //맵정보 불러오기
    public static void CMD007()
    {
        // Same flag pattern: set here and cleared in the callback.
        isCMD007 = true;


        sb.Remove(0, sb.Length);
        // The request payload is the fixed text "0". Encoding and the "param=" body follow the
        // same steps as the other commands.
        sb.Append("0");

        string[] args = new string[3];
        args[0] = "CMD007";
        string val = ZipCompBase64.GetBase64FromString(sb.ToString(), false);
        sb.Insert(0, "=");
        sb.Insert(0, args[0]);
        Debug.Log(sb);

        sb.Remove(0, sb.Length);

        sb.Append("param=");
        sb.Append(val);
        args[1] = sb.ToString();


        HttpInstance.instance.getHttpContent(args, (value) =>
            {
                isCMD007 = false;

                sb.Remove(0, sb.Length);
                sb.Append("007update ====");
                sb.Append(value.ToString().Trim());
                Debug.Log(sb);

                // Handling depends on UserData.isVisit. During a visit, this reply ends the visit
                // and returns to the player's own town. Otherwise it is a step in the login chain
                // that ends in CMD019.
                if (value != "error")
                {
                    string[] parse = value.Split('|');
                    if (UserData.Instance.isVisit)
                    {
                        Debug.Log("Visit:Home->cmd007 root");

                        //1012 : device check
                        //1013 : device unregistered
                        //1014 : device account lock
                        if (parse[0].ToString().Trim() == "1012" ||
                            parse[0].ToString().Trim() == "1013" ||
                            parse[0].ToString().Trim() == "1014")
                        {
                            // Device errors during a visit clear isLogIn and show the code on the
                            // map UI.
                            UserData.Instance.isLogIn = false;

                            GameObject uiCtlObjsw = GameObject.Find("Map Main UI");
                            if (uiCtlObjsw != null)
                            {
                                uiCtlObjsw.GetComponent<MapUIManager>().OpenPopAlertNetErrorCode(value.ToString().Trim());
                            }

                            return;

                        }
                        else if (parse[0].ToString().Trim() == "0")
                        {
                            // "0" during a visit shows the code popup. The current scene stays
                            // loaded and isVisit stays set.
                            Debug.Log("cmd007->cmd019 root:1");

                            GameObject uiCtlObjsw = GameObject.Find("Map Main UI");
                            if (uiCtlObjsw != null)
                            {
                                uiCtlObjsw.GetComponent<MapUIManager>().OpenPopAlertNetErrorCode(value.ToString().Trim());
                            }
                        }
                        else
                        {


                            // Any other status leaves the visit. Map data is loaded only for "1".
                            // Then isVisit is cleared, the loading view mode is set to TownSwap,
                            // and the "AOH_MapSwap" scene is loaded.
                            if (parse[0].ToString().Trim() == "1")
                            {
                                SaveManager.LoadNetMapData(parse[1].ToString().Trim());
                            }

                            UserData.Instance.isVisit = false;

                            MapSwapLoader.loadingViewMode = MapSwapLoader.LoadingViewMode.TownSwap;


                            Application.LoadLevel("AOH_MapSwap");

                        }
                    }
                    else
                    {
                        //1012 : device check
                        //1013 : device unregistered
                        //1014 : device account lock
                        if (parse[0].ToString().Trim() == "1012" ||
                            parse[0].ToString().Trim() == "1013" ||
                            parse[0].ToString().Trim() == "1014")
                        {
                            // Outside a visit, device errors follow the same isGameReload routing
                            // as in CMD005.
                            UserData.Instance.isLogIn = false;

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
                                GameObject swapLoader = GameObject.Find("MapSwapLoader");
                                if (swapLoader != null)
                                {
                                    swapLoader.GetComponent<MapSwapLoader>().OpenPopNetErrorRetry();
                                }
                            }

                            return;
                        }
                        else
                        {

                            // Every non-device status, including "0", reaches CMD019. Only "1"
                            // loads map data from parse[1] first.
                            if (parse[0].ToString().Trim() == "1")
                            {
                                SaveManager.LoadNetMapData(parse[1].ToString().Trim());
                            }

                            Debug.Log("cmd007->cmd019 root:1");

                            // call cmd019
                            CMD019();
                        }
                    }

                }
                else
                {
                    Debug.Log("------net error 007");
                    // A failed request during a visit shows the back-home failure popup and keeps
                    // the current scene. Outside a visit it clears isLogIn and routes the generic
                    // error by isGameReload.
                    if (UserData.Instance.isVisit)
                    {
                        GameObject uiCtlObjsw = GameObject.Find("Map Main UI");
                        if (uiCtlObjsw != null)
                        {
                            uiCtlObjsw.GetComponent<MapUIManager>().OpenPopAlertBackHomeFail();
                        }
                    }
                    else
                    {

                        UserData.Instance.isLogIn = false;

                        if (!AppGlobals.isGameReload)
                        {

                            // Show Alert Pop Net Error
                            GameObject titleObj = GameObject.Find("Title");
                            if (titleObj != null)
                            {
                                titleObj.GetComponent<TitleMenu>().OpenAlertPopNetError();
                            }

                        }
                        else
                        {
                            GameObject swapLoader = GameObject.Find("MapSwapLoader");
                            if (swapLoader != null)
                            {
                                swapLoader.GetComponent<MapSwapLoader>().OpenPopNetErrorRetry();
                            }

                        }
                    }
                }

            });
    }


}
