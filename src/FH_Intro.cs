/*
 * Drives the intro scene through three timed logo screens, a server-status check, an update and
 * notice request, and hub initialisation. Start fetches a status text with WWW and sets the server
 * flags. Update advances the CurViewMode state machine on timers, and LogoClicked lets a tap skip
 * ahead. Setting CurViewMode resets updateTime and swaps the visible logo sprites, so every timer
 * runs from the last mode change. The CMD042 reply reaches CallbackUpdateCheck, which fills
 * AppGlobals lists, compares versions, and then shows the update popup or starts the hub.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using static NetData;

public class FH_Intro : MonoBehaviour
{
    /// <summary>
    /// Modes advance in declaration order: three logo screens, then ServerCheck, UpdateCheck and
    /// HubInit. The names do not match the sprite each shows; see the CurViewMode setter.
    /// </summary>
    public enum ViewMode { BrirarenCI = 0, GalraRexCI, EvnenexCI, ServerCheck, UpdateCheck, HubInit };

    GameObject panelCI;
    GameObject ciBriraren;
    GameObject ciGalrarex;
    GameObject ciEvnenex;
    GameObject ciRescue;
    GameObject sprAll;
    GameObject lblAllText;
    GameObject panelPopup;
    GameObject panelServerPopup;
    GameObject panelUpdatePopup;
    /// <summary>
    /// While true, OnGUI disables controls and draws the progress view. It is set when hub
    /// initialisation starts and cleared by the 15-second timeout in Update.
    /// </summary>
    bool interfaceBlocked;

    protected DebugWindow debugWindow = null;
    protected ProgressView progressView = null;

    /// <summary>
    /// isServerChecked turns true once Start's status request finishes; isServerDown is set only if
    /// the first '|' field of that response reads "1".
    /// </summary>
    private bool isServerDown = false;
    private bool isServerChecked = false;
    /// <summary>
    /// When true, CallbackUpdateCheck compares against a fixed version string instead of asking the
    /// plugin.
    /// </summary>
    private bool isTest = false;
    private ViewMode m_ViewMode = ViewMode.BrirarenCI;
    /// <summary>
    /// Time of the last CurViewMode change or hub start; the 3-second logo timers and the 15-second
    /// hub timeout are measured from it.
    /// </summary>
    private DateTime updateTime;
    /// <summary>
    /// "0" means no update URL. The version check runs only when both this and the received version
    /// differ from "0".
    /// </summary>
    private String updateURL = "0";

    private StringBuilder sb = new StringBuilder();

    private void Awake()
    {
        // Child lookups happen in Awake, which runs before Start, so Start's first CurViewMode
        // assignment can toggle these objects.
        panelCI = Utility.FindGameObject(gameObject, "PanelCI");
        ciBriraren = Utility.FindGameObject(panelCI, "SprBriraren");
        ciGalrarex = Utility.FindGameObject(panelCI, "SprGalrarex");
        ciEvnenex = Utility.FindGameObject(panelCI, "SprEvnenex");
        ciRescue = Utility.FindGameObject(panelCI, "SprRescue");
        lblAllText = Utility.FindGameObject(panelCI, "LblAllText");

        sprAll = Utility.FindGameObject(gameObject, "SprAll");
        panelPopup = Utility.FindGameObject(gameObject, "PanelPopup");
        panelServerPopup = Utility.FindGameObject(gameObject, "PanelServerPopup");
        panelUpdatePopup = Utility.FindGameObject(gameObject, "PanelUpdatePopup");


        // Tapping the logo panel advances the intro. The OK button on both error popups quits the
        // app, and the update popup's OK opens updateURL.
        UIButtonMessage btnMsg = panelCI.GetComponent<UIButtonMessage>();
        btnMsg.target = gameObject;
        btnMsg.functionName = "LogoClicked";

        btnMsg = Utility.FindGameObject(panelPopup, "BtnOk").GetComponent<UIButtonMessage>();
        btnMsg.target = gameObject;
        btnMsg.functionName = "NetworkErrorClicked";

        btnMsg = Utility.FindGameObject(panelServerPopup, "BtnOk").GetComponent<UIButtonMessage>();
        btnMsg.target = gameObject;
        btnMsg.functionName = "NetworkErrorClicked";

        btnMsg = Utility.FindGameObject(panelUpdatePopup, "BtnOk").GetComponent<UIButtonMessage>();
        btnMsg.target = gameObject;
        btnMsg.functionName = "UpdateOKClicked";

        // Korean shows the extra sprite and label and swaps in a Korean Galrarex sprite;
        // MakePixelPerfect resizes the widget to the new sprite.
        if (Utility.GetLanguage() == "kor")
        {
            sprAll.SetActive(true);
            lblAllText.SetActive(true);
            ciGalrarex.GetComponent<UISprite>().spriteName = "galrarex_600_kor";
            ciGalrarex.GetComponent<UISprite>().MakePixelPerfect();
        }
        else
        {
            sprAll.SetActive(false);
            lblAllText.SetActive(false);
            ciGalrarex.GetComponent<UISprite>().spriteName = "galrarex_600";
            ciGalrarex.GetComponent<UISprite>().MakePixelPerfect();
        }

        // Both popups start hidden, since any visible popup stops Update from advancing the intro.
        ActivePanelPopupLanguage(false);
        ActivePanelServerPopupLanguage(false);

    }

    IEnumerator Start()
    {
        // Keeps the screen on through the logo timers and hub initialisation.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        interfaceBlocked = false;
        debugWindow = DebugWindow.Instance;
        progressView = ProgressView.Instance;

        updateTime = System.DateTime.Now;
        CurViewMode = ViewMode.BrirarenCI;

        //서버 체크
        WWW www = new WWW("http://www.intro-notice.example:8080/aoh_notice.txt");

        //server check
        yield return www;
        // The flag is set whatever the response holds. Only a trimmed first field of exactly "1",
        // as in "1|...", marks the server down, while "0|..." lets the intro continue.
        isServerChecked = true;
        String wwwtext = System.Text.Encoding.UTF8.GetString(www.bytes);
        string[] strSplit = wwwtext.Split('|');
        if (strSplit[0].ToString().Trim() == "1"){
            isServerDown = true;
        }



    }

    void Update()
    {
  	    // A visible popup pauses the whole state machine, so no timer can move the flow on behind
  	    // a dialog.
  	    if (panelPopup.activeSelf == true) return;
  	    if (panelServerPopup.activeSelf == true) return;
  	    if (panelUpdatePopup.activeSelf == true) return;

  	    if (CurViewMode == ViewMode.BrirarenCI)
  	    {
  	        // Each logo lasts 3 seconds from updateTime, which the setter resets. Without taps,
  	        // ServerCheck is reached after about 9 seconds.
  	        float time = (float)(DateTime.Now - updateTime).TotalSeconds;
  	        if (time >= 3)
  	        {
  	            CurViewMode = ViewMode.GalraRexCI;
  	        }
  	    }
  	    else if (CurViewMode == ViewMode.GalraRexCI)
  	    {
  	        float time = (float)(DateTime.Now - updateTime).TotalSeconds;
  	        if (time >= 3)
  	        {
  	            CurViewMode = ViewMode.EvnenexCI;
  	        }
  	    }
  	    else if (CurViewMode == ViewMode.EvnenexCI)
  	    {
  	        float time = (float)(DateTime.Now - updateTime).TotalSeconds;
  	        if (time >= 3)
  	        {
  	            CurViewMode = ViewMode.ServerCheck;
  	        }
  	    }
  	    else if (CurViewMode == ViewMode.ServerCheck)
  	    {
  	        // Waits for Start's request. When the server is down, the popup shows and the mode
  	        // stays, so the popup check above freezes the flow. Otherwise the mode moves to
  	        // UpdateCheck first, which makes CMD042 go out only once, since UpdateCheck just waits
  	        // for CallbackUpdateCheck.
  	        if (!isServerChecked) return;
  	        if (isServerDown)
  	        {
  	            ActivePanelServerPopupLanguage(true);
  	        }
  	        else
  	        {
  	            ActivePanelServerPopupLanguage(false);
  		        CurViewMode = ViewMode.UpdateCheck;
                NetworkManager.CMD042(gameObject, "CallbackUpdateCheck");
  	        }
  	    }
  	    else if (CurViewMode == ViewMode.UpdateCheck)
  	    {
  	    }
  	    else if (CurViewMode == ViewMode.HubInit && !panelPopup.activeSelf)
  	    {
  	        // If hub initialisation has not left this scene 15 seconds after it started, the
  	        // interface is unblocked and the network popup is shown.
  	        float time = (float)(DateTime.Now - updateTime).TotalSeconds;
  	        if (time >= 15)
  	        {
  	            interfaceBlocked = false;
  	            ActivePanelPopupLanguage(true);
  	        }
  	    }
    }

    void OnDestroy()
    {
        // Drops scene references and the builder, then unloads unused assets and forces a
        // collection as the intro is torn down.
        panelCI = null;
        ciBriraren = null;
        ciGalrarex = null;
        ciEvnenex = null;
        ciRescue = null;
        sprAll = null;
        lblAllText = null;

        sb.Remove(0, sb.Length);
        sb = null;

        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }


    /// <summary>
    /// Hook for subclasses; whatever it draws is disabled while interfaceBlocked is true.
    /// </summary>
    public virtual void OnMyGUI()
    {
    }

    void OnGUI()
    {
        // Controls drawn by OnMyGUI and the debug window are greyed out while blocked. GUI.enabled
        // is restored before the progress view so that it always draws enabled.
        GUI.enabled = !interfaceBlocked;

        OnMyGUI();

        debugWindow.DrawDebugWindow();

        GUI.enabled = true;

        if (interfaceBlocked)
        {
            progressView.DrawProgressView();
        }
    }


    #region [ Property ]
    /// <summary>
    /// Setting a mode always restarts updateTime and switches the visible logo sprites, even when
    /// the same mode is set again.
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
            updateTime = DateTime.Now;

            switch (m_ViewMode)
            {
                // BrirarenCI shows the Galrarex sprite, with the label only for Korean. GalraRexCI
                // shows Evnenex and Rescue, and every later mode shows Briraren.
                case ViewMode.BrirarenCI:
                    ciBriraren.SetActive(false);
                    ciGalrarex.SetActive(true);
                    if (Utility.GetLanguage() == "kor")
                    {
                        lblAllText.SetActive(true);
                    }
                    else
                    {
                        lblAllText.SetActive(false);
                    }
                    ciEvnenex.SetActive(false);
                    ciRescue.SetActive(false);
                    break;

                case ViewMode.GalraRexCI:
                    ciBriraren.SetActive(false);
                    ciGalrarex.SetActive(false);
                    lblAllText.SetActive(false);
                    ciEvnenex.SetActive(true);
                    ciRescue.SetActive(true);
                    break;

                case ViewMode.EvnenexCI:
                case ViewMode.ServerCheck:
                case ViewMode.UpdateCheck:
                case ViewMode.HubInit:
                    ciBriraren.SetActive(true);
                    ciGalrarex.SetActive(false);
                    lblAllText.SetActive(false);
                    ciEvnenex.SetActive(false);
                    ciRescue.SetActive(false);
                    break;
            }
        }
    }

    /// <summary>
    /// Showing the panel hides all five label variants and enables exactly one that matches
    /// Utility.GetLanguage. For example, "jpn" picks LblPopup_jpn, and an unlisted code such as
    /// "fra" falls back to LblPopup_eng. False only hides the panel. This panel reports network
    /// errors.
    /// </summary>
    private void ActivePanelPopupLanguage(bool active)
    {
    	if(active == true)
    	{
    	    panelPopup.SetActive(true);

    	    Utility.FindGameObject(panelPopup, "LblPopup").SetActive(false);
    	    Utility.FindGameObject(panelPopup, "LblPopup_eng").SetActive(false);
    	    Utility.FindGameObject(panelPopup, "LblPopup_jpn").SetActive(false);
    	    Utility.FindGameObject(panelPopup, "LblPopup_chn_gan").SetActive(false);
    	    Utility.FindGameObject(panelPopup, "LblPopup_chn_bun").SetActive(false);

    	    string language = Utility.GetLanguage();
    	    if(language == "kor")
    	    {
    	        Utility.FindGameObject(panelPopup, "LblPopup").SetActive(true);
    	    }
    	    else if(language == "jpn")
    	    {
    	        Utility.FindGameObject(panelPopup, "LblPopup_jpn").SetActive(true);
    	    }
    	    else if(language == "chn_gan")
    	    {
    	        Utility.FindGameObject(panelPopup, "LblPopup_chn_gan").SetActive(true);
    	    }
    	    else if(language == "chn_bun")
    	    {
    	        Utility.FindGameObject(panelPopup, "LblPopup_chn_bun").SetActive(true);
    	    }
    	    else
    	    {
    	        Utility.FindGameObject(panelPopup, "LblPopup_eng").SetActive(true);
    	    }
    	}
    	else
    	{
    	    panelPopup.SetActive(false);
    	}
    }

    /// <summary>
    /// Same label selection as ActivePanelPopupLanguage, for the server-down popup.
    /// </summary>
    private void ActivePanelServerPopupLanguage(bool active)
    {
    	if(active == true)
    	{
			panelServerPopup.SetActive(true);

    	    Utility.FindGameObject(panelServerPopup, "LblPopup").SetActive(false);
    	    Utility.FindGameObject(panelServerPopup, "LblPopup_eng").SetActive(false);
    	    Utility.FindGameObject(panelServerPopup, "LblPopup_jpn").SetActive(false);
    	    Utility.FindGameObject(panelServerPopup, "LblPopup_chn_gan").SetActive(false);
    	    Utility.FindGameObject(panelServerPopup, "LblPopup_chn_bun").SetActive(false);

    	    string language = Utility.GetLanguage();
    	    if(language == "kor")
    	    {
    	        Utility.FindGameObject(panelServerPopup, "LblPopup").SetActive(true);
    	    }
    	    else if(language == "jpn")
    	    {
    	        Utility.FindGameObject(panelServerPopup, "LblPopup_jpn").SetActive(true);
    	    }
    	    else if(language == "chn_gan")
    	    {
    	        Utility.FindGameObject(panelServerPopup, "LblPopup_chn_gan").SetActive(true);
    	    }
    	    else if(language == "chn_bun")
    	    {
    	        Utility.FindGameObject(panelServerPopup, "LblPopup_chn_bun").SetActive(true);
    	    }
    	    else
    	    {
    	        Utility.FindGameObject(panelServerPopup, "LblPopup_eng").SetActive(true);
    	    }
    	}
    	else
    	{
    	    panelServerPopup.SetActive(false);
    	}
    }

    /// <summary>
    /// Same label selection, for the update popup shown when CallbackUpdateCheck finds a newer
    /// version.
    /// </summary>
    private void ActivePanelUpdatePopupLanguage(bool active)
    {
    	if(active == true)
    	{
			panelUpdatePopup.SetActive(true);

    	    Utility.FindGameObject(panelUpdatePopup, "LblPopup").SetActive(false);
    	    Utility.FindGameObject(panelUpdatePopup, "LblPopup_eng").SetActive(false);
    	    Utility.FindGameObject(panelUpdatePopup, "LblPopup_jpn").SetActive(false);
    	    Utility.FindGameObject(panelUpdatePopup, "LblPopup_chn_gan").SetActive(false);
    	    Utility.FindGameObject(panelUpdatePopup, "LblPopup_chn_bun").SetActive(false);

    	    string language = Utility.GetLanguage();
    	    if(language == "kor")
    	    {
    	        Utility.FindGameObject(panelUpdatePopup, "LblPopup").SetActive(true);
    	    }
    	    else if(language == "jpn")
    	    {
    	        Utility.FindGameObject(panelUpdatePopup, "LblPopup_jpn").SetActive(true);
    	    }
    	    else if(language == "chn_gan")
    	    {
    	        Utility.FindGameObject(panelUpdatePopup, "LblPopup_chn_gan").SetActive(true);
    	    }
    	    else if(language == "chn_bun")
    	    {
    	        Utility.FindGameObject(panelUpdatePopup, "LblPopup_chn_bun").SetActive(true);
    	    }
    	    else
    	    {
    	        Utility.FindGameObject(panelUpdatePopup, "LblPopup_eng").SetActive(true);
    	    }
    	}
    	else
    	{
    	    panelUpdatePopup.SetActive(false);
    	}
    }
    #endregion


    void LogoClicked()
    {
  	    if (panelPopup.activeSelf == true) return;

        // Each tap skips the current logo early; the setter restarts the timer for the next one.
        if (CurViewMode == ViewMode.BrirarenCI)
        {
            CurViewMode = ViewMode.GalraRexCI;
        }
        else if (CurViewMode == ViewMode.GalraRexCI)
        {
            CurViewMode = ViewMode.EvnenexCI;
        }
        else if (CurViewMode == ViewMode.EvnenexCI)
        {
            // From the last logo, a tap before the status request finishes only moves to
            // ServerCheck and leaves Update to wait. Otherwise it does what Update's ServerCheck
            // branch would.
            if (!isServerChecked)
            {
                CurViewMode = ViewMode.ServerCheck;
            }
            else if (isServerDown)
            {
                ActivePanelServerPopupLanguage(true);
  		        // The popup is visible now, so Update stays paused in ServerCheck.
  		        CurViewMode = ViewMode.ServerCheck;
            }
            else
            {
                ActivePanelServerPopupLanguage(false);
  		        CurViewMode = ViewMode.UpdateCheck;
                NetworkManager.CMD042(gameObject, "CallbackUpdateCheck");
            }
        }
    }

    void NetworkErrorClicked()
    {
        // Used by both the network and the server popups; the intro cannot continue after either.
        Application.Quit();
    }

    void UpdateOKClicked()
    {
        // Opens the URL taken from the type "1" notice. The update popup only appears when
        // needUpdate was set, which requires an updateURL other than "0".
        Application.OpenURL(updateURL);
    }

    /// <summary>
    /// Handles the CMD042 reply, where "error" shows the network popup. Otherwise the reply splits
    /// on '|'. Field 1 is the notice count N, and notice i occupies seven fields starting at i*7+2:
    /// its type at +0, a version at +1 and its payload at +2. For N=2, the second notice's type is
    /// field 9 and its payload field 11. Unparsable numbers or short replies throw from int.Parse
    /// or from indexing.
    /// </summary>
    public void CallbackUpdateCheck(string strCode)
    {
        sb.Remove(0, sb.Length);
        sb.Append("intro 042update ====");
        sb.Append(strCode.ToString().Trim());
        Debug.Log(sb.ToString());

        if(strCode != "error")
        { 
            string[] strSplit = strCode.Split('|');
            bool needUpdate = false;

            var noticeCount = int.Parse(strSplit[1].ToString().Trim());
            if(noticeCount > 0)
            {
                string upVerStr = "0";
                for(int i = 0; i < noticeCount; i++)
                {
                    // Type "1" carries a version and update URL; if several arrive, the last one
                    // wins.
                    if(strSplit[i*7+2].ToString() == "1")
                    {
                        upVerStr = strSplit[i*7+3].ToString();
                        updateURL = strSplit[i*7+4].ToString();
                    }
                    else if(strSplit[i*7+2].ToString() == "3")
                    {
                        // Type "3" appends one poster URL per notice.
                        NetData.NoticePosterData data;
                        data = new NetData.NoticePosterData();

                        data.posterUrl = strSplit[i*7+4].ToString();
                        AppGlobals.noticePosters.Add(data);
                    }
                    else if(strSplit[i*7+2].ToString() == "4")
                    {
                        // The type "4" payload splits on '^' into condition, start, end and count
                        // M. Then come M five-field groups from index 4: a target, plus a bonus
                        // type and value twice. With M=2, the second group is fields 9 to 13.
                        string[] packageStr = strSplit[i*7+4].ToString().Split('^');
                        String packageConditionStr = packageStr[0].ToString();
                        DateTime day = AppGlobals.ReturnDateTime(packageStr[1].ToString(), false);
                        DateTime lastDay = AppGlobals.ReturnDateTime(packageStr[2].ToString(), true);
                        // The list is cleared for each type "4" notice, so only the last such
                        // notice's events remain.
                        if(AppGlobals.starShopEvents.Count > 0)
                        {
                            AppGlobals.starShopEvents.Clear();
                        }
                        var dataCount = int.Parse(packageStr[3].ToString());
                        for(int n=0; n<dataCount; n++)
                        {
                            NetData.StarShopEventData data;
                            data = new NetData.StarShopEventData();

                            data.targetID = int.Parse(packageStr[n*5+4].ToString());
                            data.bonusType1 = packageStr[n*5+5].ToString();
                            data.bonusVal1 = int.Parse(packageStr[n*5+6].ToString());
                            data.bonusType2 = packageStr[n*5+7].ToString();
                            data.bonusVal2 = int.Parse(packageStr[n*5+8].ToString());
                            data.startTime = day;
                            data.endTime = lastDay;
                            data.subCondition = packageConditionStr;
                            AppGlobals.starShopEvents.Add(data);
                        }
                        AppGlobals.isFirstShopEventNotice = false;
                    }
                    else if(strSplit[i*7+2].ToString() == "5")
                    {
                        // The type "5" payload splits on '^' into comment, push ID, push time,
                        // condition, start, end and count K. Then come K pairs of type and rate
                        // from index 7. With K=2, the second pair is fields 9 and 10.
                        string[] eventStr = strSplit[i*7+4].ToString().Split('^');
                        NetData.PeriodPushData data;
                        data = new NetData.PeriodPushData();

                        data.comment = eventStr[0].ToString();
                        data.pushID = int.Parse(eventStr[1].ToString());
                        data.pushTime = int.Parse(eventStr[2].ToString());
                        data.subCondition = eventStr[3].ToString();
                        AppGlobals.periodPushs.Add(data);

                        String packageConditionStr = eventStr[3].ToString();
                        DateTime day = AppGlobals.ReturnDateTime(eventStr[4].ToString(), false);
                        DateTime lastDay = AppGlobals.ReturnDateTime(eventStr[5].ToString(), true);

                        var dataCount = int.Parse(eventStr[6].ToString());
                        for(int n=0; n<dataCount; n++)
                        {
                            NetData.PeriodEventData data1;
                            data1 = new NetData.PeriodEventData();

                            data1.type = int.Parse(eventStr[n*2+7].ToString());
                            // Invariant culture makes "1.5" parse the same way whatever the device
                            // locale.
                            data1.rateVal = float.Parse(eventStr[n*2+8].ToString(), System.Globalization.CultureInfo.InvariantCulture);
                            data1.startTime = day;
                            data1.endTime = lastDay;
                            data1.subCondition = packageConditionStr;
                            AppGlobals.periodEvents.Add(data1);
                        }
                    }
                }

                // For MARKET "GO", both comment link URLs take updateURL, which is still "0" if no
                // type "1" notice came.
                if(AppGlobals.MARKET == "GO")
                {
            	    AppGlobals.COMMENT_LINK_URL_TSTORE = updateURL;
            	    AppGlobals.COMMENT_LINK_URL_GOOGLE = updateURL;
                }

                if(upVerStr != "0" && updateURL != "0")
                {
                    Debug.Log("upVerStr 1 = " + upVerStr);
                    // Versions are compared numerically, part by part. An update is needed only if
                    // the server's major, then minor, then patch is strictly greater at the first
                    // differing part. "1.2.0" against "1.1.9" needs an update; "1.1.4" against
                    // "1.1.4" does not. A third part is read only when the first two are equal.
                    string[] _upver = upVerStr.Split('.');
                    string[] _curver;

                    // Test mode uses a fixed current version that depends on MARKET; otherwise the
                    // plugin's version name string is used.
                    if(isTest)
                    {
                        string curVerStr = "1.1.4";
            	    	if(AppGlobals.MARKET == "GO")
            	    	{
                    	    curVerStr = "1.1.4";
            	    	}
            	    	else
            	    	{
                    	    curVerStr = "1.1.3";
            	    	}
                        Debug.Log("curVerStr 1 = " + curVerStr);
                        _curver = curVerStr.Split('.');
                    }
                    else
                    {
                        _curver = DRATADEXHub2Plugin.DRATADEXHub.plugin.GetAndroidOSVersionName().Split('.');
                        Debug.Log("curVerStr 2 = " + DRATADEXHub2Plugin.DRATADEXHub.plugin.GetAndroidOSVersionName());
                    }


                    if(int.Parse(_upver[0].ToString()) > int.Parse(_curver[0].ToString()))
                    {
                        needUpdate = true;
                    }
                    else if(int.Parse(_upver[0].ToString()) == int.Parse(_curver[0].ToString()))
                    {
                        if(int.Parse(_upver[1].ToString()) > int.Parse(_curver[1].ToString()))
                        {
                            needUpdate = true;
                        }
                        else if(int.Parse(_upver[1].ToString()) == int.Parse(_curver[1].ToString()))
                        {
                            if(int.Parse(_upver[2].ToString()) > int.Parse(_curver[2].ToString()))
                            {
                                needUpdate = true;
                            }
                        }
                    }
                }
            }

            // A needed update shows the update popup, which pauses Update while the mode stays
            // UpdateCheck. Its OK opens updateURL.
            if(needUpdate)
            {
                ActivePanelUpdatePopupLanguage(true);
            }
            else
            {
                ActivePanelServerPopupLanguage(false);
                // Without an update, the intro moves to HubInit. No network shows the network
                // popup, while carrier data or LAN blocks the GUI and starts the hub.
                CurViewMode = ViewMode.HubInit;

                NetworkReachability networkState = Application.internetReachability;
                if(networkState == NetworkReachability.NotReachable)
                {
                    ActivePanelPopupLanguage(true);
                }
                else if(networkState == NetworkReachability.ReachableViaCarrierDataNetwork || networkState == NetworkReachability.ReachableViaLocalAreaNetwork)
                {
                    //the device is connected through LAN or WAN or mobile data connection.
                    interfaceBlocked = true;
                    // Restarts the 15-second timeout that Update's HubInit branch watches, right
                    // before the hub starts.
                    updateTime = System.DateTime.Now;
                    HubManager.Instance.HubInitialStart();
                }
            }
        }
        else
        {
            // A failed request shows the network popup, whose OK quits.
            Debug.Log("--net error 042");
            ActivePanelPopupLanguage(true);
        }
    }
}
