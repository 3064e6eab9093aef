using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class TitleMenu : MonoBehaviour
{
    /// <summary>
    /// Initializing hides the welcome sprite and label; GameStart shows them only when userLoginID
    /// is non-empty (see CurViewMode).
    /// </summary>
    public enum ViewMode
    {
        Initializing,
        GameStart,
    }

    /// <summary>
    /// Reused buffer for OpenAlertPopFreeMsg; it is emptied before each use and emptied and
    /// released in OnDestroy.
    /// </summary>
    private StringBuilder sb = new StringBuilder();

    /// <summary>
    /// Name shown in the welcome label. Its length decides whether GameStart shows the welcome
    /// widgets, so set it before assigning CurViewMode.
    /// </summary>
    private string userLoginID = string.Empty;

    /// <summary>
    /// Identity used by TestLogIn when UserData.Instance.isTest is set; filled in Start and swapped
    /// by the test buttons in OnGUI.
    /// </summary>
    private string testID = string.Empty;
    private string testHubID = string.Empty;
    private string testUserCode = string.Empty;
    private string testFriendTable = string.Empty;
    private string testSessopnKey = string.Empty;
    private string testDID = string.Empty;

    private GameObject panelBase = null;

    private GameObject btnOption = null;
    private GameObject sprWelcomeID = null;
    private GameObject lblWelcomeText = null;

    /// <summary>
    /// True while the quit question raised by Escape is pending; cleared only when the MsgEndGame
    /// popup is answered in PopupSelectBtnClicked.
    /// </summary>
    private bool isEndAsk = false;

    /// <summary>
    /// Holds the time-limit popup so Update opens it only once.
    /// </summary>
    private Transform timeLimitPopGO = null;

    /// <summary>
    /// Guards the first successful sign-in so chartboostModule and the news banner are started only
    /// once per instance; later sign-ins just unblock the interface.
    /// </summary>
    private bool isFirst = false;
    /// <summary>
    /// Must be true before the start and option buttons react outside test mode; only
    /// ChartboostCallbackEnd sets it to true.
    /// </summary>
    private bool isChartboostCalled = false;
    /// <summary>
    /// Makes Update schedule periodic push at most once, on the first frame after server time is
    /// known.
    /// </summary>
    private bool isPeriodPushSet = false;

    /// <summary>
    /// Backing field of CurViewMode; assign through the property so panel and welcome visibility
    /// follow.
    /// </summary>
    private ViewMode m_ViewMode;
    /// <summary>
    /// While true, OnGUI draws the debug and subclass GUI disabled and shows the progress view, and
    /// both button handlers ignore clicks outside test mode.
    /// </summary>
    private bool interfaceBlocked = false;

    protected DebugWindow debugWindow;
    protected ProgressView progressView;

    private bool acquireUid = false;
    private string candidateuid;

    private DRATADEXNewsBanner2Script newsbanner2Module;
    private DRATADEXChartboostScript chartboostModule;

    /// <summary>
    /// Language last applied to the title; Update compares the current language with it each frame
    /// and re-skins only on a change.
    /// </summary>
    private string oldLanguage;
    private string newLanguage;

    /// <summary>
    /// Set once in Start; Update measures the three-second fallback for isChartboostCalled from
    /// this moment.
    /// </summary>
    private System.DateTime updateTime;

    /// <summary>
    /// Drops references to scene objects and strings, empties and releases the shared
    /// StringBuilder, then unloads unused assets and forces a garbage collection.
    /// </summary>
    void OnDestroy()
    {
        userLoginID = null;

        panelBase = null;

        btnOption = null;
        sprWelcomeID = null;
        lblWelcomeText = null;

        timeLimitPopGO = null;

        candidateuid = null;

        testID = null;
        testHubID = null;
        testUserCode = null;
        testFriendTable = null;
        testSessopnKey = null;
        testDID = null;

        sb.Remove(0, sb.Length);
        sb = null;

        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }

    /// <summary>
    /// Runs before Start: caches the UI objects, wires the buttons, resets the time-limit and test
    /// flags, skins the background and finds the banner modules.
    /// </summary>
    void Awake()
    {
        panelBase = GameObject.Find("BasePanel");

        btnOption = Utility.FindGameObject(panelBase, "BtnOption");
        sprWelcomeID = Utility.FindGameObject(panelBase, "SprWelcomeID");
        lblWelcomeText = Utility.FindGameObject(panelBase, "LblWelcomeText");

        // Clicks are delivered to this object by method name, so renaming BaseGameStartClicked or
        // BaseOptionClicked means changing these strings too.
        UIButtonMessage btnmsg = null;
        btnmsg = Utility.FindGameObject(panelBase, "BtnGameStart").GetComponent<UIButtonMessage>();
        btnmsg.target = this.gameObject;
        btnmsg.functionName = "BaseGameStartClicked";

        btnmsg = Utility.FindGameObject(panelBase, "BtnOption").GetComponent<UIButtonMessage>();
        btnmsg.target = this.gameObject;
        btnmsg.functionName = "BaseOptionClicked";

        // Cleared before Start reads them; isTimeLimit false turns off the cutoff check in Update
        // and isTest false selects the hub sign-in paths.
        UserData.Instance.isTimeLimit = false;
        UserData.Instance.isTest = false;

        GameObject sprBg = GameObject.Find("SprBg");
        UISprite sprite = sprBg.GetComponent<UISprite>();

        // jpn uses the Jpn atlas, chn_gan and chn_bun share the Chn atlas, and kor and any other
        // value use the Eng atlas. Update repeats this mapping on a language change, so keep the
        // two in step.
        string lang = Utility.GetLanguage();
        if (lang == "kor")
        {
            sprite.atlas = (UIAtlas)Resources.Load("AOH_Title/Atlas/AtlasTitleEng", typeof(UIAtlas));
            sprite.spriteName = "ui_title_base_eng";
        }
        else if (lang == "jpn")
        {
            sprite.atlas = (UIAtlas)Resources.Load("AOH_Title/Atlas/AtlasTitleJpn", typeof(UIAtlas));
            sprite.spriteName = "ui_title_base_jpn";
        }
        else if (lang == "chn_gan")
        {
            sprite.atlas = (UIAtlas)Resources.Load("AOH_Title/Atlas/AtlasTitleChn", typeof(UIAtlas));
            sprite.spriteName = "ui_title_base_chi";
        }
        else if (lang == "chn_bun")
        {
            sprite.atlas = (UIAtlas)Resources.Load("AOH_Title/Atlas/AtlasTitleChn", typeof(UIAtlas));
            sprite.spriteName = "ui_title_base_chi";
        }
        else
        {
            sprite.atlas = (UIAtlas)Resources.Load("AOH_Title/Atlas/AtlasTitleEng", typeof(UIAtlas));
            sprite.spriteName = "ui_title_base_eng";
        }

        // Resizes the sprite to the chosen sprite's native pixel size after the atlas swap.
        sprite.MakePixelPerfect();

        // Seeds the change detector so Update does not re-skin on its first frame.
        oldLanguage = Utility.GetLanguage();

        newsbanner2Module = GameObject.Find("NewsBanner2Module").GetComponent<DRATADEXNewsBanner2Script>();
        // chartboostModule is looked up only for the GO market; elsewhere it stays null, and every
        // use of it in this class sits behind the same market check.
        if (AppGlobals.MARKET == "GO")
        {
            chartboostModule = GameObject.Find("ChartboostModule").GetComponent<DRATADEXChartboostScript>();
        }
    }

    /// <summary>
    /// Reads device details, loads saved system data and XML tables, then picks a sign-in path from
    /// the hub's guest and login state; most asynchronous paths block the interface until their
    /// callback runs.
    /// </summary>
    void Start()
    {
        if (!UserData.Instance.isTest)
        {
            // Device details are copied into AppGlobals and logged; skipped in test mode.
            AppGlobals.MAC_ADDRESS = DRATADEXHub2Plugin.DRATADEXHub.plugin.GetMacAddress();
            AppGlobals.PHONE_NUM = DRATADEXHub2Plugin.DRATADEXHub.plugin.GetPhoneNumber();
            AppGlobals.OS_VERSION = DRATADEXHub2Plugin.DRATADEXHub.plugin.GetAndroidOSVersion();
            AppGlobals.MODEL = DRATADEXHub2Plugin.DRATADEXHub.plugin.GetAndroidPhoneModel();
            AppGlobals.APP_VERSION = DRATADEXHub2Plugin.DRATADEXHub.plugin.GetAndroidOSVersionName();

            Debug.Log("=== AppGlobals.MAC_ADDRESS : ");
            Debug.Log(AppGlobals.MAC_ADDRESS);
            Debug.Log("=== AppGlobals.PHONE_NUM : ");
            Debug.Log(AppGlobals.PHONE_NUM);
            Debug.Log("=== AppGlobals.OS_VERSION : ");
            Debug.Log(AppGlobals.OS_VERSION);
            Debug.Log("=== AppGlobals.MODEL : ");
            Debug.Log(AppGlobals.MODEL);
            Debug.Log("=== AppGlobals.APP_VERSION : ");
            Debug.Log(AppGlobals.APP_VERSION);
        }

        // Loads saved data and initializes UserData before the sign-in branch reads
        // UserData.Instance.userName.
        SaveManager.LoadSystem();
        UserData.Instance.Init();
        Xmls.Instance.StartXmls();

        debugWindow = DebugWindow.Instance;
        progressView = ProgressView.Instance;

        acquireUid = false;

        // Hides the welcome widgets until a sign-in callback or the logged-in branch switches to
        // GameStart.
        CurViewMode = ViewMode.Initializing;

        if (!UserData.Instance.isTest)
        {
            // Guest paths: no stored guest uid creates a guest, a stored uid with no candidate uid
            // re-authenticates it, and a stored candidate uid starts binding through CMD041 and
            // AcquireUidSuccessCallback.
            if (HubManager.Instance.IsGuest())
            {
                if (!HubManager.Instance.loggedin)
                {
                    string tempguid = HubManager.Instance.GetGuestuid();
                    if (tempguid == string.Empty)
                    {
                        Debug.Log("title start ----- new guest user");
                        // The interface is blocked only when the plugin returns 0; any other
                        // result leaves the buttons usable.
                        if (DRATADEXHub2Plugin.DRATADEXHub.plugin.AsyncRequest("guest/create", string.Empty, this.gameObject, "GuestCallback") == 0)
                        {
                            BlockInterface(true);
                        }
                    }
                    else
                    {
                        Debug.Log("title start ----- old guest user");
                        string tempcand = HubManager.Instance.GetCandidateuid();
                        if (tempcand == string.Empty)
                        {
                            if (DRATADEXHub2Plugin.DRATADEXHub.plugin.AsyncRequest("guest/auth", "{\"guest_uid\":" + tempguid.ToString() + "}", this.gameObject, "GuestCallback") == 0)
                            {
                                BlockInterface(true);
                            }
                        }
                        else
                        {
                            Debug.Log("title start ----- unknown user");
                            // Unlike the other asynchronous paths, the interface is not blocked
                            // here.
                            NetworkManager.CMD041(UserData.Instance.userName, base.gameObject, "AcquireUidSuccessCallback");
                        }
                    }
                }
            }
            else
            {
                // Account paths: if not logged in, plugin Auth starts and AuthCallback answers; if
                // already logged in, the welcome is shown at once without any request.
                if (!HubManager.Instance.loggedin)
                {
                    Debug.Log("title start ----- not login user");
                    if (DRATADEXHub2Plugin.DRATADEXHub.plugin.Auth(this.gameObject, "AuthCallback") == 0)
                    {
                        BlockInterface(true);
                    }
                }
                else
                {
                    Debug.Log("title start ----- login user");
                    // An existing userLoginID is kept; only a null or empty one is replaced by the
                    // stored user name.
                    if (userLoginID == null || userLoginID == string.Empty)
                    {
                        userLoginID = UserData.Instance.userName;
                    }

                    lblWelcomeText.GetComponent<UISysFontLabel>().Text = StringText.Init(StringId.Str_Welcome) + "\n" + UserData.Instance.userName;
                    lblWelcomeText.GetComponent<UISysFontLabel>().MakePixelPerfect();
                    CurViewMode = ViewMode.GameStart;
                }
            }
        }
        else
        {
            // Test mode loads the first test identity and sets the globals the hub would otherwise
            // provide; the OnGUI test buttons can switch it.
            testID = "tester01";
            testHubID = "10000001";
            testUserCode = "1";
            testFriendTable = "1";
            testSessopnKey = "SESSION_KEY_PLACEHOLDER_1";
            testDID = "20000001";

            AppGlobals.MAC_ADDRESS = "02:00:00:00:00:01";
            AppGlobals.GAME_NAME = "com.galrarex.fantasticheroes.normal.freefull.google.global.android.common";
        }

        // Starts the three-second fallback that Update uses to set isChartboostCalled.
        updateTime = System.DateTime.Now;

        if (!UserData.Instance.isTest)
        {
            // The plugin's country overrides AppGlobals.COUNTRY only when it returns a non-empty
            // value.
            string country = DRATADEXHub2Plugin.DRATADEXHub.plugin.GetCountry();
            if (country != null && country != string.Empty)
            {
                AppGlobals.COUNTRY = country;
            }
        }

    }

    // Update is called once per frame
    void Update()
    {
        // Fallback: three seconds after Start, ChartboostCallbackEnd sets isChartboostCalled and
        // unblocks the interface, which also clears a block set by a pending sign-in request.
        // Because the time counts from Start, if isChartboostCalled is later reset to false, it is
        // set true again on the next frame once those seconds have passed.
        if (!isChartboostCalled)
        {
            float aTime = (float)(System.DateTime.Now - updateTime).TotalSeconds;
            if (aTime >= 3)
            {
                ChartboostCallbackEnd();
            }
        }


        // On a language change this refreshes the welcome text (guest text for guests, welcome
        // plus userLoginID otherwise) and re-skins the background with the same mapping as Awake.
        newLanguage = Utility.GetLanguage();
        if (oldLanguage != newLanguage)
        {
            oldLanguage = newLanguage;

            if (HubManager.Instance.IsGuest())
            {
                lblWelcomeText.GetComponent<UISysFontLabel>().Text = StringText.Init(StringId.Str_GeustLogIn);
            }
            else
            {
                lblWelcomeText.GetComponent<UISysFontLabel>().Text = StringText.Init(StringId.Str_Welcome) + "\n" + userLoginID;
            }
            lblWelcomeText.GetComponent<UISysFontLabel>().MakePixelPerfect();

            // Here SprBg is looked up under this object, whereas Awake searches the whole scene.
            GameObject sprBg = Utility.FindGameObject(this.gameObject, "SprBg");
            UISprite sprite = sprBg.GetComponent<UISprite>();

            if (newLanguage == "kor")
            {
                sprite.atlas = (UIAtlas)Resources.Load("AOH_Title/Atlas/AtlasTitleEng", typeof(UIAtlas));
                sprite.spriteName = "ui_title_base_eng";
            }
            else if (newLanguage == "jpn")
            {
                sprite.atlas = (UIAtlas)Resources.Load("AOH_Title/Atlas/AtlasTitleJpn", typeof(UIAtlas));
                sprite.spriteName = "ui_title_base_jpn";
            }
            else if (newLanguage == "chn_gan")
            {
                sprite.atlas = (UIAtlas)Resources.Load("AOH_Title/Atlas/AtlasTitleChn", typeof(UIAtlas));
                sprite.spriteName = "ui_title_base_chi";
            }
            else if (newLanguage == "chn_bun")
            {
                sprite.atlas = (UIAtlas)Resources.Load("AOH_Title/Atlas/AtlasTitleChn", typeof(UIAtlas));
                sprite.spriteName = "ui_title_base_chi";
            }
            else
            {
                sprite.atlas = (UIAtlas)Resources.Load("AOH_Title/Atlas/AtlasTitleEng", typeof(UIAtlas));
                sprite.spriteName = "ui_title_base_eng";
            }

            sprite.MakePixelPerfect();
        }


        // Sync server time
        if (AppGlobals.SERVER_TIME.Ticks == 0
            && !NetworkManager.CheckNet())
        {
            // The sync request is sent on every frame in which server time is still zero, CheckNet
            // returns false and neither an alert nor a select popup is open.
            GameObject go0 = GameObject.Find("PopupAlert(Clone)");
            GameObject go1 = GameObject.Find("PopupSelect(Clone)");
            if (go0 == null && go1 == null)
            {
                NetworkManager.CMD099();
            }
        }

        // The flag is set before the push check, so even when push messages are off this block
        // never runs again.
        if (AppGlobals.SERVER_TIME.Ticks != 0
            && isPeriodPushSet == false)
        {
            isPeriodPushSet = true;

            if (UserData.Instance.isPushMsg)
            {
                UserData.Instance.SetPeirodPush();
            }
        }

        // The first Escape with no popup or option menu open asks whether to quit. While that
        // question is pending, Escape presses the open alert's BtnOk or the open select popup's
        // BtnCancel, then returns so the rest of this frame's checks are skipped.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (!isEndAsk)
            {
                GameObject goPopAlert = GameObject.Find("PopupAlert(Clone)");
                GameObject goPopSelect = GameObject.Find("PopupSelect(Clone)");
                // OptionMenu is the name BaseOptionClicked gives the option prefab it creates.
                GameObject goOption = GameObject.Find("OptionMenu");
                if (goPopAlert == null && goPopSelect == null && goOption == null)
                {
                    isEndAsk = true;
                    Strings.ShowPopupSelectMsg(this.gameObject, MsgId.MsgEndGame);
                }
            }
            else
            {
                if (GameObject.Find("PopupAlert(Clone)") != null)
                {
                    PopupAlertBtnClicked(Utility.FindGameObject(GameObject.Find("PopupAlert(Clone)"), "BtnOk"));
                    return;
                }
                else if (GameObject.Find("PopupSelect(Clone)") != null)
                {
                    PopupSelectBtnClicked(Utility.FindGameObject(GameObject.Find("PopupSelect(Clone)"), "BtnCancel"));
                    return;
                }
            }
        }

        if (UserData.Instance.isTimeLimit)
        {
            // Only the date part of server time is compared, so the popup appears from the day
            // after the cutoff. timeLimitPopGO keeps it to one popup, and its OK quits the app.
            System.DateTime limit = new System.DateTime(2013, 6, 26);
            if (AppGlobals.SERVER_TIME.Date > limit)
            {
                if (timeLimitPopGO == null)
                {
                    timeLimitPopGO = Strings.ShowPopupAlertMsg(this.gameObject, MsgId.MsgLimitDateOver);
                }
            }
        }

        // A requested reset refreshes the welcome text, clears the flag first so it runs once,
        // resets user and building state and uploads the current saved data with CMD039;
        // ResetMyGameCallback reports the outcome.
        if (UserData.Instance.isGameReset)
        {
            if (!UserData.Instance.isTest)
            {
                if (HubManager.Instance.IsGuest())
                {
                    userLoginID = UserData.Instance.userName;
                    lblWelcomeText.GetComponent<UISysFontLabel>().Text = StringText.Init(StringId.Str_GeustLogIn);
                    lblWelcomeText.GetComponent<UISysFontLabel>().MakePixelPerfect();
                }
                else
                {
                    userLoginID = UserData.Instance.userName;
                    lblWelcomeText.GetComponent<UISysFontLabel>().Text = StringText.Init(StringId.Str_Welcome) + "\n" + userLoginID;
                    lblWelcomeText.GetComponent<UISysFontLabel>().MakePixelPerfect();
                }
            }
            else
            {
                userLoginID = UserData.Instance.userName;
                lblWelcomeText.GetComponent<UISysFontLabel>().Text = StringText.Init(StringId.Str_Welcome) + "\n" + userLoginID;
                lblWelcomeText.GetComponent<UISysFontLabel>().MakePixelPerfect();
            }

            UserData.Instance.isGameReset = false;

            UserData.Instance.Reset(false);
            BuildingManager.Instance.Reset();

            string NetUserData = SaveManager.GetSaveNetUserData();
            string NetTownData = SaveManager.GetSaveNetTownData();
            string NetItemData = SaveManager.GetSaveNetCharItemData();

            // USER_COMMENT is replaced by the hub comment that UserMeCallback stored, and that
            // value is what CMD039 sends.
            AppGlobals.USER_COMMENT = AppGlobals.HUB_COMMENT;
            Debug.Log("Reset - USER_COMMENT=");
            Debug.Log(AppGlobals.USER_COMMENT);

            NetworkManager.CMD039(
                AppGlobals.USER_FACE_URL,
                UserData.Instance.getUserLevel(),
                AppGlobals.USER_WIN,
                AppGlobals.USER_BATTLE,
                UserData.Instance.getUserGold(),
                UserData.Instance.getUserStar(),
                UserData.Instance.getUserPotion(),
                UserData.Instance.userSocial,
                AppGlobals.USER_COMMENT,
                NetUserData,
                NetTownData,
                NetItemData,
                base.gameObject, "ResetMyGameCallback");

        }
    }

    /// <summary>
    /// Hook for subclasses; OnGUI calls it with GUI.enabled false while the interface is blocked.
    /// </summary>
    public virtual void OnMyGUI()
    {
    }

    /// <summary>
    /// Outside test mode, the debug window and subclass GUI are drawn disabled while blocked;
    /// GUI.enabled is then restored so the progress view draws normally. In test mode two buttons
    /// switch the test identity and a third requests a game reset.
    /// </summary>
    void OnGUI()
    {
        if (!UserData.Instance.isTest)
        {
            GUI.enabled = !interfaceBlocked;

            OnMyGUI();
            debugWindow.DrawDebugWindow();

            GUI.enabled = true;

            if (interfaceBlocked)
                progressView.DrawProgressView();
        }
        else
        {
            if (GUI.Button(new Rect(10, 10, 200, 40), "tester02 opG"))
            {
                testID = "tester02";
                testHubID = "10000002";
                testUserCode = "8";
                testFriendTable = "8";
                testSessopnKey = "SESSION_KEY_PLACEHOLDER_2";
                testDID = "20000002";
                AppGlobals.MAC_ADDRESS = "02:00:00:00:00:01";
            }

            if (GUI.Button(new Rect(10, 50, 200, 40), "tester01 opG"))
            {
                testID = "tester01";
                testHubID = "10000001";
                testUserCode = "1";
                testFriendTable = "1";
                testSessopnKey = "SESSION_KEY_PLACEHOLDER_1";
                testDID = "20000001";
                AppGlobals.MAC_ADDRESS = "02:00:00:00:00:02";
            }

            // Copied on every OnGUI pass, so AppGlobals follows the selected test identity even
            // before TestLogIn runs.
            AppGlobals.HUB_USER_ID = testHubID;
            AppGlobals.USER_CODE = testUserCode;

            // Only sets isGameReset; Update performs the reset on its next frame.
            if (GUI.Button(new Rect(310, 50, 200, 40), "ResetData"))
            {
                UserData.Instance.isGameReset = true;
            }
        }
    }

    /// <summary>
    /// Called by the start button once the network is reachable. It resets user data, then sends
    /// CMD002 for the hub-signed-in user, or in test mode hands the test identity to TestLogIn.
    /// </summary>
    private void LogIn()
    {
        // 기물 초기화
        UserData.Instance.Reset(false);
        Debug.Log("--logined!");

        if (!UserData.Instance.isTest)
        {
            // For a guest whose HUB_USER_ID holds the literal '99999999', the user name is used as
            // the hub id instead.
            if (HubManager.Instance.IsGuest() && AppGlobals.HUB_USER_ID == "99999999")
            {
                AppGlobals.HUB_USER_ID = UserData.Instance.userName;
            }
            Debug.Log("AppGlobals.HUB_USER_ID=");
            Debug.Log(AppGlobals.HUB_USER_ID);
            Debug.Log("userLoginID=");
            Debug.Log(userLoginID);
            Debug.Log("UserData.Instance.userName=");
            Debug.Log(UserData.Instance.userName);
            Debug.Log("AppGlobals.MAC_ADDRESS=");
            Debug.Log(AppGlobals.MAC_ADDRESS);

            // Destroys the news banner, stores the user name as the saved login ID and sends
            // CMD002 with the face URL; TestLogIn ends with the same three steps.
            newsbanner2Module.StartModule("destroy");

            SaveManager.SaveLogInUserID(UserData.Instance.userName);

            NetworkManager.CMD002(UserData.Instance.userName, AppGlobals.USER_FACE_URL);
        }
        else
        {
            TestLogIn(testID, testHubID, testUserCode, testFriendTable, testSessopnKey, testDID);
        }
    }

    /// <summary>
    /// Fills the identity globals the hub sign-in would otherwise set (user name, hub id, user
    /// code, friend table, session key and DID), fixes gender at 1 and sets the empty comment note,
    /// then follows the same tail as LogIn.
    /// </summary>
    private void TestLogIn(string login_id, string hub_id, string user_code, string f_table, string session_key, string did)
    {
        UserData.Instance.userName = login_id;
        userLoginID = login_id;
        AppGlobals.HUB_USER_ID = hub_id;
        AppGlobals.USER_CODE = user_code;
        AppGlobals.FRIEND_TABLE_ID = f_table;
        AppGlobals.USER_GENDER = 1;

        AppGlobals.USER_COMMENT = AppGlobals.EMPTY_COMMENT_NOTE;

        AppGlobals.SESSION_KEY = session_key;
        AppGlobals.DID = did;

        newsbanner2Module.StartModule("destroy");

        SaveManager.SaveLogInUserID(UserData.Instance.userName);

        NetworkManager.CMD002(UserData.Instance.userName, AppGlobals.USER_FACE_URL);
    }

    // 기존 플레이어인지 확인
    public void ExistPlayerCallBack(string str)
    {
        Debug.Log("--ExistPlayerCallBack");

        // Results '1', '2' and '9' continue; any other result opens the network error alert. With
        // isCMD002CorrectData set it sends CMD005 for the user code and name; otherwise it loads
        // local saves and sends CMD019.
        if (str == "1" || str == "2" || str == "9")
        {
            if (NetworkManager.isCMD002CorrectData == true)
            {
                Debug.Log("cmd002-ok->cmd005 root");
                NetworkManager.CMD005(AppGlobals.USER_CODE, UserData.Instance.userName);
            }
            else
            {
                Debug.Log("cmd002-xx-load->cmd019 root");
                SaveManager.LoadDatas();
                NetworkManager.CMD019();
            }
        }
        else
        {
            OpenAlertPopNetError();
        }
    }

    // 신규 플레이어 추가
    public void NewPlayerCallBack(string str)
    {
        Debug.Log("--NewPlayerCallBack");

        // Results '1' or '2' send CMD013 with the friend table, DID and session key, answered by
        // HubLogInUpdateCallBack; anything else shows the network error alert.
        if (str == "1" || str == "2")
        {
            NetworkManager.CMD013(AppGlobals.FRIEND_TABLE_ID, AppGlobals.DID, AppGlobals.SESSION_KEY, base.gameObject, "HubLogInUpdateCallBack");
        }
        else
        {
            OpenAlertPopNetError();
        }
    }

    // 신규 확인
    public void HubLogInUpdateCallBack(string str)
    {
        Debug.Log("--HubLogInUpdateCallBack");

        // The result is only logged; both outcomes set the loading mode to GameStart and load the
        // AOH_MapSwap scene.
        if (str == "1")
        {
            Debug.Log("013 success");
        }
        else
        {
            Debug.Log("013 fail");
        }

        MapSwapLoader.loadingViewMode = MapSwapLoader.LoadingViewMode.GameStart;
        Application.LoadLevel("AOH_MapSwap");
    }

    /// <summary>
    /// Setting the view mode also updates panel and welcome visibility. Example: LogoutCallback
    /// clears userLoginID and then sets GameStart, so the panel stays on while the welcome sprite
    /// and label are hidden.
    /// </summary>
    public ViewMode CurViewMode
    {
        get
        {
            return m_ViewMode;
        }
        set
        {
            m_ViewMode = value;

            switch (m_ViewMode)
            {
                case ViewMode.Initializing:
                    panelBase.SetActive(true);

                    sprWelcomeID.SetActive(false);
                    lblWelcomeText.SetActive(false);
                    break;

                case ViewMode.GameStart:
                    panelBase.SetActive(true);

                    // Callbacks set userLoginID before assigning GameStart, so the welcome becomes
                    // visible.
                    if (userLoginID.Length > 0)
                    {
                        sprWelcomeID.SetActive(true);
                        lblWelcomeText.SetActive(true);
                    }
                    else
                    {
                        sprWelcomeID.SetActive(false);
                        lblWelcomeText.SetActive(false);
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Only stores the flag; OnGUI and the button handlers read it.
    /// </summary>
    protected void BlockInterface(bool _interfaceBlocked)
    {
        interfaceBlocked = _interfaceBlocked;
    }

    /// <summary>
    /// Handles both guest/create and guest/auth replies, told apart by the type field. On success
    /// it records the guest uid as userLoginID, HUB_USER_ID and user name, shows the guest welcome
    /// and switches to GameStart.
    /// </summary>
    private void GuestCallback(string strJSON)
    {
        JSONObject json = new JSONObject(strJSON);
        string strtype = json.GetField("type").str;

        if (strtype.CompareTo("guest/create") == 0)
        {
            Debug.Log("--id set 01");

            // The new uid is saved first and read back through GetGuestuid, so every field
            // receives the stored value.
            HubManager.Instance.SaveGuestuid(json.GetField("guest_uid").str);

            HubManager.Instance.loggedin = true;
            string guestuid = HubManager.Instance.GetGuestuid();
            userLoginID = guestuid;
            AppGlobals.HUB_USER_ID = guestuid;
            UserData.Instance.userName = guestuid;

            lblWelcomeText.GetComponent<UISysFontLabel>().Text = StringText.Init(StringId.Str_GeustLogIn);
            lblWelcomeText.GetComponent<UISysFontLabel>().MakePixelPerfect();

            CurViewMode = ViewMode.GameStart;
            
            // Unblocks, but on the first sign-in blocks again until chartboostModule or the Update
            // fallback calls ChartboostCallbackEnd; outside the GO market that call happens at
            // once. The news banner is shown in both cases.
            BlockInterface(false);
            if (isFirst == false)
            {
                isFirst = true;
                BlockInterface(true);
                if (AppGlobals.MARKET == "GO")
                {
                    isChartboostCalled = false;
                    chartboostModule.StartModule("load", base.gameObject);
                    chartboostModule.StartModule("show", base.gameObject);
                }
                else
                {
                    ChartboostCallbackEnd();
                }
                newsbanner2Module.StartModule("show");
            }
        }
        else if (strtype.CompareTo("guest/auth") == 0)
        {
            Debug.Log("--id set 02");

            // loggedin is set before is_auth is checked, so it is true even when authentication is
            // refused.
            HubManager.Instance.loggedin = true;
            JSONObject isAuth = json.GetField("is_auth");

            if (isAuth.b == true)
            {
                string guestuid = HubManager.Instance.GetGuestuid();
                userLoginID = guestuid;
                AppGlobals.HUB_USER_ID = guestuid;
                UserData.Instance.userName = guestuid;

                lblWelcomeText.GetComponent<UISysFontLabel>().Text = StringText.Init(StringId.Str_GeustLogIn);
                lblWelcomeText.GetComponent<UISysFontLabel>().MakePixelPerfect();

                CurViewMode = ViewMode.GameStart;

                BlockInterface(false);
                if (isFirst == false)
                {
                    isFirst = true;
                    BlockInterface(true);
                    if (AppGlobals.MARKET == "GO")
                    {
                        isChartboostCalled = false;
                        chartboostModule.StartModule("load", base.gameObject);
                        chartboostModule.StartModule("show", base.gameObject);
                    }
                    else
                    {
                        ChartboostCallbackEnd();
                    }
                    newsbanner2Module.StartModule("show");
                }
            }
            else
            {
                // A refused guest/auth creates a fresh guest, answered through this same callback;
                // the interface stays blocked meanwhile.
                debugWindow.PushDebugMessage("guest/create - \n");
                DRATADEXHub2Plugin.DRATADEXHub.plugin.AsyncRequest("guest/create", string.Empty, this.gameObject, "GuestCallback");
            }
        }
        debugWindow.PushDebugMessage(HubManager.Instance.GetCurrentInformation());
    }

    /// <summary>
    /// Status '0' or '1' binds the stored guest uid to the candidate uid, answered by
    /// GuestBindCallback; anything else unblocks the interface.
    /// </summary>
    private void AcquireUidSuccessCallback(string str)
    {
        if (str == "0" || str == "1")
        {
            debugWindow.PushDebugMessage("AcquireUidSuccessCallback Success\n");
            DRATADEXHub2Plugin.DRATADEXHub.plugin.GuestBind(HubManager.Instance.GetGuestuid(), HubManager.Instance.GetCandidateuid(), this.gameObject, "GuestBindCallback");
        }
        else
        {
            debugWindow.PushDebugMessage("AcquireUidSuccessCallback Fail\n");
            BlockInterface(false);
        }
    }

    private void GuestBindCallback(string strJSON)
    {
        debugWindow.PushDebugMessage("GuestBind Callback Json : " + strJSON + "\n");

        JSONObject json = new JSONObject(strJSON);
        // Success requires an error_code field equal to 0; a missing field counts as failure and
        // only unblocks.
        JSONObject errorObject = json.GetField("error_code");

        if (errorObject != null && (int)errorObject.n == 0)
        {
            // Marks the hub state as bound, stores the returned uid and clears both the guest and
            // candidate uids so neither is reused, then requests user/me for the profile.
            HubManager.Instance.SetStateBinded();
            HubManager.Instance.loggedin = true;
            HubManager.Instance.SaveHubuid(json.GetField("uid").str);

            HubManager.Instance.SaveGuestuid(string.Empty);
            HubManager.Instance.SaveCandidateuid(string.Empty);

            DRATADEXHub2Plugin.DRATADEXHub.plugin.AsyncRequest("user/me", string.Empty, this.gameObject, "UserMeCallback");
        }
        else
        {
            BlockInterface(false);
        }
        debugWindow.PushDebugMessage(HubManager.Instance.GetCurrentInformation() + "\n");
    }

    /// <summary>
    /// Copies the profile into AppGlobals, HubManager and UserData, shows the welcome and switches
    /// to GameStart. With a missing or nonzero error_code it changes nothing, including the blocked
    /// state.
    /// </summary>
    private void UserMeCallback(string strJSON)
    {
        JSONObject json = new JSONObject(strJSON);
        JSONObject errorObject = json.GetField("error_code");
        if (errorObject != null && (int)errorObject.n == 0)
        {
            JSONObject tmpuid = json.GetField("uid");
            AppGlobals.HUB_USER_ID = tmpuid.str;
            HubManager.Instance.SaveHubuid(tmpuid.str);
            
            JSONObject tmpid = json.GetField("id");
            userLoginID = tmpid.str;
            UserData.Instance.userName = tmpid.str;
            
            JSONObject tmpemail = json.GetField("email");
            AppGlobals.EMAIL = tmpemail.str;
            
            JSONObject tmppicture = json.GetField("picture");
            AppGlobals.USER_FACE_URL = tmppicture.str;
            
            JSONObject tmpcountry = json.GetField("country");
            HubManager.Instance.country = tmpcountry.str;
            AppGlobals.COUNTRY = tmpcountry.str;
            
            JSONObject tmpbirthday = json.GetField("birthday");
            AppGlobals.BIRTHDAY = tmpbirthday.str;
            
            // Gender 'M' maps to 0; any other value maps to 1.
            JSONObject tmpgender = json.GetField("gender");
            if (tmpgender.str == "M")
                AppGlobals.USER_GENDER = 0;
            else 
                AppGlobals.USER_GENDER = 1;
            
            JSONObject tmpcomment = json.GetField("comment");
            AppGlobals.HUB_COMMENT = tmpcomment.str;

            lblWelcomeText.GetComponent<UISysFontLabel>().Text = StringText.Init(StringId.Str_Welcome) + "\n" + userLoginID;
            lblWelcomeText.GetComponent<UISysFontLabel>().MakePixelPerfect();

            CurViewMode = ViewMode.GameStart;

            AppGlobals.LANGUAGE = Utility.GetLanguage();
            AppGlobals.isMajorLogin = true;

            // Passes the hub uid saved a few lines above to the news banner.
            newsbanner2Module.newsbanner2SetHubID(HubManager.Instance.GetHubuid());

            // The first sign-in keeps the interface blocked until ChartboostCallbackEnd; later
            // ones unblock at once.
            if (isFirst == false)
            {
                isFirst = true;
                BlockInterface(true);

                if (AppGlobals.MARKET == "GO")
                {
                    isChartboostCalled = false;
                    chartboostModule.StartModule("load", base.gameObject);
                    chartboostModule.StartModule("show", base.gameObject);
                }
                else
                {
                    ChartboostCallbackEnd();
                }
                newsbanner2Module.StartModule("show");
            }
            else
            {
                BlockInterface(false);
            }

            // A non-empty device country overrides the country from the profile.
            if (!UserData.Instance.isTest)
            {
                string country = DRATADEXHub2Plugin.DRATADEXHub.plugin.GetCountry();
                if (country != null && country != string.Empty)
                {
                    AppGlobals.COUNTRY = country;
                }
            }
        }
    }

    private void CheckExistDataCallback(string str)
    {
    }

    // 성공
    private void HubLoginCompletedCallback(string str)
    {
        Debug.Log("--id set 03 or not");

        // Success shows the welcome for userLoginID; failure shows MsgHubUnknownError, whose OK
        // only closes it. Either way the interface is unblocked.
        if (str == "1")
        {
            debugWindow.PushDebugMessage("HubLoginCompletedCallback Success\n");
            lblWelcomeText.GetComponent<UISysFontLabel>().Text = StringText.Init(StringId.Str_Welcome) + "\n" + userLoginID;
            lblWelcomeText.GetComponent<UISysFontLabel>().MakePixelPerfect();
            CurViewMode = ViewMode.GameStart;
        }
        else
        {
            debugWindow.PushDebugMessage("HubLoginCompletedCallback Fail\n");
            Strings.ShowPopupAlertMsg(this.gameObject, MsgId.MsgHubUnknownError);
        }

        BlockInterface(false);
    }
    private void AuthCallback(string strJSON)
    {
        debugWindow.PushDebugMessage("AuthCallback\n");

        JSONObject json = new JSONObject(strJSON);
        JSONObject errorObject = json.GetField("error_code");
        // On success it stores the hub uid, session key and DID and requests user/me, answered by
        // UserMeCallback. On failure it shows MsgHubNeedLogin, whose OK in PopupAlertBtnClicked
        // retries Auth.
        if (errorObject != null && (int)errorObject.n == 0)
        {
            HubManager.Instance.loggedin = true;
            HubManager.Instance.SaveHubuid(json.GetField("uid").str);

            JSONObject tmpid = json.GetField("sessionkey");
            AppGlobals.SESSION_KEY = tmpid.str;
            
            JSONObject tmpdid = json.GetField("did");
            AppGlobals.DID = tmpdid.str;
            
            debugWindow.PushDebugMessage("---------------Auth success\n");
            
            DRATADEXHub2Plugin.DRATADEXHub.plugin.AsyncRequest("user/me", string.Empty, this.gameObject, "UserMeCallback");
        }
        else
        {
            debugWindow.PushDebugMessage("---------------Auth fail\n");
            Strings.ShowPopupAlertMsg(this.gameObject, MsgId.MsgHubNeedLogin);
            BlockInterface(false);
        }
        debugWindow.PushDebugMessage(HubManager.Instance.GetCurrentInformation() + "\n");
    }

    private void LogoutCallback(string strJSON)
    {
        debugWindow.PushDebugMessage("Logout Callback Json : " + strJSON + "\n");

        JSONObject json = new JSONObject(strJSON);
        JSONObject errorObject = json.GetField("error_code");
        // On success it clears the hub login, guest uid, hub uid and userLoginID and resets user
        // and building data; the interface is unblocked even when logout fails.
        if (errorObject != null && (int)errorObject.n == 0)
        {
            HubManager.Instance.loggedin = false;
            HubManager.Instance.SaveGuestuid(string.Empty);
            HubManager.Instance.SaveHubuid(string.Empty);

            userLoginID = string.Empty;

            UserData.Instance.Reset(true);
            BuildingManager.Instance.Reset();
            
            CurViewMode = ViewMode.GameStart;

            // The OK on MsgHubNeedLogin starts Auth again, so logout leads straight back to
            // sign-in.
            Strings.ShowPopupAlertMsg(this.gameObject, MsgId.MsgHubNeedLogin);
        }
        BlockInterface(false);
        debugWindow.PushDebugMessage(HubManager.Instance.GetCurrentInformation() + "\n");
        debugWindow.PushDebugMessage("---------------Logouted------------------\n");
    }

    /// <summary>
    /// Outside test mode a click counts only in GameStart, while unblocked and after
    /// isChartboostCalled is set; test mode skips these checks.
    /// </summary>
    private void BaseGameStartClicked()
    {
        if (!UserData.Instance.isTest)
        {
            if (CurViewMode != ViewMode.GameStart)
                return;
            if (interfaceBlocked || isChartboostCalled == false)
                return;
        }
        

        NetworkReachability _reachability = Application.internetReachability;

        // NotReachable shows an alert; carrier data or a local network proceeds to LogIn.
        if (_reachability == NetworkReachability.NotReachable)
        {
            Strings.ShowPopupAlertMsg(this.gameObject, MsgId.MsgNetworkNotReachable);
        }
        else if (_reachability == NetworkReachability.ReachableViaCarrierDataNetwork || _reachability == NetworkReachability.ReachableViaLocalAreaNetwork)
        {
            LogIn();
        }
    }

    /// <summary>
    /// Gated like the start button. The option prefab is created, renamed OptionMenu (the name
    /// Update checks before offering to quit), and told it was opened from the title with this
    /// object as its target.
    /// </summary>
    private void BaseOptionClicked()
    {
        if (!UserData.Instance.isTest)
        {
            if (CurViewMode != ViewMode.GameStart)
                return;
            if (interfaceBlocked || isChartboostCalled == false)
                return;
        }
        
        GameObject mainOption = Instantiate(Utility.GetTownPrefab("Option/MainOption")) as GameObject;
        Transform mainTransform = mainOption.transform;

        mainTransform.name = "OptionMenu";
        mainTransform.GetComponent<OptionMenuManager>().SetOptionMenu(OptionMenuManager.OpenPoint.Title);
        mainTransform.GetComponent<OptionMenuManager>().targetObject = this.gameObject;
        mainTransform.GetComponent<Transform>().localPosition = Vector3.zero;
    }

    /// <summary>
    /// Passes the text as the single argument of MsgNetErrorCode.
    /// </summary>
    public void OpenAlertPopNetErrorCode(string text)
    {
        string[] str_argv = new string[1] { text };

        Strings.ShowPopupAlertMsg(this.gameObject, MsgId.MsgNetErrorCode, str_argv);
    }
    public void OpenAlertPopNetError()
    {
        Strings.ShowPopupAlertMsg(this.gameObject, MsgId.MsgNetError);
    }
    /// <summary>
    /// Shows MsgTimeError as a select popup; in PopupSelectBtnClicked its confirm retries CMD099
    /// and its other button quits.
    /// </summary>
    public void OpenPopAlertTimeError()
    {
        Strings.ShowPopupSelectMsg(this.gameObject, MsgId.MsgTimeError);
        BlockInterface(false);
    }

    /// <summary>
    /// '1' shows MsgGameReseted, whose OK refreshes the welcome; '2' shows MsgResetNotExistUser;
    /// '9' asks through MsgResetQuitCmd004 whether to resend or quit; any other code goes through
    /// MsgNetErrorCode. Example: code '5' shows the net error popup with '5' as its argument.
    /// </summary>
    public void ResetMyGameCallback(string code)
    {
        if (code == "1")
        {
            Strings.ShowPopupAlertMsg(this.gameObject, MsgId.MsgGameReseted);
        }
        else if (code == "2")
        {
            Strings.ShowPopupAlertMsg(this.gameObject, MsgId.MsgResetNotExistUser);
        }
        else if (code == "9")
        {
            Strings.ShowPopupSelectMsg(this.gameObject, MsgId.MsgResetQuitCmd004);
        }
        else
        {
            string[] str_argv = new string[1] { code };
            Strings.ShowPopupAlertMsg(this.gameObject, MsgId.MsgNetErrorCode, str_argv);
        }
    }

    /// <summary>
    /// Called directly on non-GO markets and by the Update fallback; this is the only place
    /// isChartboostCalled becomes true, and it always unblocks the interface.
    /// </summary>
    public void ChartboostCallbackEnd()
    {
        isChartboostCalled = true;
        BlockInterface(false);
    }

    /// <summary>
    /// Turns '^' separators into line breaks and shows the result as MsgFreeMsg, whose OK quits the
    /// app. Example: 'a^b^c' splits into three parts and becomes 'a\nb\nc'.
    /// </summary>
    public void OpenAlertPopFreeMsg(string block_ment)
    {
        string[] split_str = block_ment.Split(new char[1] { '^' });
        sb.Remove(0, sb.Length);
        string temp_split_str = string.Empty;
        if (split_str.Length > 0)
        {
            temp_split_str = split_str[0].ToString();
            for (int i = 0; i < split_str.Length - 1; i++)
            {
                temp_split_str = temp_split_str + "\n" + split_str[i + 1].ToString();
            }
            sb.Append(temp_split_str);
        }
        else
        {
            sb.Append(block_ment);
        }
        Strings.ShowPopupAlertMsg(this.gameObject, MsgId.MsgFreeMsg, sb);
    }

    /// <summary>
    /// The sender's parent carries the PopupSelectManager whose msgId chooses the action, and a
    /// sender tag of '0' takes the proceeding choice. Every path that does not quit destroys the
    /// popup's uiRoot and unloads unused assets.
    /// </summary>
    private void PopupSelectBtnClicked(GameObject sender)
    {
        GameObject popUp = sender.transform.parent.gameObject;
        PopupSelectManager popManager = popUp.GetComponent<PopupSelectManager>();

        if (popManager.msgId == MsgId.MsgLogOut)
        {
            if (sender.tag.Equals("0"))
            {
                // The interface is blocked only when the plugin returns 0; LogoutCallback unblocks
                // it.
                if (DRATADEXHub2Plugin.DRATADEXHub.plugin.Logout(this.gameObject, "LogoutCallback") == 0)
                {
                    BlockInterface(true);
                }
            }
        }
        else if (popManager.msgId == MsgId.MsgEndGame)
        {
            if (sender.tag.Equals("0"))
            {
                Application.Quit();
            }

            // Cleared whichever button was pressed, so the next Escape can ask again.
            isEndAsk = false;
        }
        else if (popManager.msgId == MsgId.MsgResetQuitCmd004)
        {
            // Resends CMD039 with the current saved data; the other button quits without closing
            // the popup.
            if (sender.tag.Equals("0"))
            {
                string NetUserData = SaveManager.GetSaveNetUserData();
                string NetTownData = SaveManager.GetSaveNetTownData();
                string NetItemData = SaveManager.GetSaveNetCharItemData();

                NetworkManager.CMD039(
                AppGlobals.USER_FACE_URL,
                UserData.Instance.getUserLevel(),
                AppGlobals.USER_WIN,
                AppGlobals.USER_BATTLE,
                UserData.Instance.getUserGold(),
                UserData.Instance.getUserStar(),
                UserData.Instance.getUserPotion(),
                UserData.Instance.userSocial,
                AppGlobals.USER_COMMENT,
                NetUserData,
                NetTownData,
                NetItemData,
                base.gameObject, "ResetMyGameCallback");
            }
            else
            {
                Application.Quit();
                return;
            }
        }
        else if (popManager.msgId == MsgId.MsgTimeError)
        {
            if (sender.tag.Equals("0"))
            {
                NetworkManager.CMD099();
            }
            else
            {
                Application.Quit();
                return;
            }
        }
        Destroy(popManager.uiRoot);
        popManager.uiRoot = null;
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// MsgLimitDateOver and MsgFreeMsg quit, MsgHubNeedLogin retries Auth, MsgGameReseted unblocks
    /// and refreshes the welcome, and the remaining ids just close the popup.
    /// </summary>
    private void PopupAlertBtnClicked(GameObject sender)
    {
        GameObject popUp = sender.transform.parent.gameObject;
        PopupAlertManager popManager = popUp.GetComponent<PopupAlertManager>();

        if (popManager.msgId == MsgId.MsgLimitDateOver)
        {
            Application.Quit();
            return;
        }
        else if (popManager.msgId == MsgId.MsgHubNeedLogin)
        {
            if (DRATADEXHub2Plugin.DRATADEXHub.plugin.Auth(this.gameObject, "AuthCallback") == 0)
            {
                BlockInterface(true);
            }
        }
        else if (popManager.msgId == MsgId.MsgHubUnknownError || popManager.msgId == MsgId.MsgNetworkNotReachable)
        {
        }
        else if (popManager.msgId == MsgId.MsgGameReseted)
        {
            // Refreshes userLoginID from the user name and shows the guest text for guests, or the
            // welcome plus the name otherwise.
            BlockInterface(false);

            CurViewMode = ViewMode.GameStart;

            if (!UserData.Instance.isTest)
            {
                if (HubManager.Instance.IsGuest())
                {
                    userLoginID = UserData.Instance.userName;
                    lblWelcomeText.GetComponent<UISysFontLabel>().Text = StringText.Init(StringId.Str_GeustLogIn);
                    lblWelcomeText.GetComponent<UISysFontLabel>().MakePixelPerfect();
                }
                else
                {
                    userLoginID = UserData.Instance.userName;
                    lblWelcomeText.GetComponent<UISysFontLabel>().Text = StringText.Init(StringId.Str_Welcome) + "\n" + userLoginID;
                    lblWelcomeText.GetComponent<UISysFontLabel>().MakePixelPerfect();
                }
            }
            else
            {
                userLoginID = UserData.Instance.userName;
                lblWelcomeText.GetComponent<UISysFontLabel>().Text = StringText.Init(StringId.Str_Welcome) + "\n" + userLoginID;
                lblWelcomeText.GetComponent<UISysFontLabel>().MakePixelPerfect();
            }
            
        }
        else if (popManager.msgId == MsgId.MsgFreeMsg)
        {
            Application.Quit();
            return;
        }

        // Closes the popup for every id that did not quit.
        Destroy(popManager.uiRoot);
        popManager.uiRoot = null;
        Resources.UnloadUnusedAssets();
    }
}
