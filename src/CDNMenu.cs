/*
 * Runs a content check at startup. It asks the server for a list of asset bundles and compares
 * each bundle's version with the one stored in PlayerPrefs under "fh_" plus its id. Depending on
 * the result, it loads the title scene at once, shows a popup asking whether to download, or
 * reports an error. Awake finds the progress widgets and the four popups and wires their buttons
 * by method name; Start gathers device details and sends the request, whose reply arrives in
 * ABDownloadCallBack. A confirm button leads to DownloadContinueClicked, which runs the DownloadAB
 * coroutine to fetch or check every bundle, save versions and load "AOH_Title", while cancel
 * buttons and the error popup quit the application.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Text;

/// <summary>
/// Expects children named ProgressBar, ProgressText, PercentText and the four popup panels under
/// its own GameObject; Awake looks them up by these names.
/// </summary>
public class CDNMenu : MonoBehaviour
{
    private GameObject progressBar;
    private GameObject progressText;
    private GameObject percentText;
    private GameObject panelPopup;
    private GameObject lblPopup;
    private GameObject panelPopupSelect;
    private GameObject lblPopupSelect;
    private GameObject panelPopupUpdate;
    private GameObject lblPopupUpdate;
    private GameObject panelPopupSdard;

    /// <summary>
    /// One scratch buffer is shared by the callback and the coroutine for labels, PlayerPrefs keys
    /// and URLs; each use clears it first, so a value must be taken with ToString before the next
    /// use.
    /// </summary>
    private StringBuilder sb = new StringBuilder();
    /// <summary>
    /// Set only when the update popup is shown (every needed entry already has an older stored
    /// version); DownloadAB then leaves the "(n/total)" counter off the downloading label.
    /// </summary>
    private bool updateMode;

    #region mono

    /// <summary>
    /// Drops the widget references and empties the builder, then unloads unused assets and forces a
    /// garbage collection, so memory held during the download phase is released when this menu goes
    /// away.
    /// </summary>
    private void OnDestroy()
    {
        progressBar = null;
        progressText = null;
        percentText = null;
        panelPopup = null;
        lblPopup = null;
        panelPopupSelect = null;
        lblPopupSelect = null;
        panelPopupUpdate = null;
        panelPopupSdard = null;
        lblPopupUpdate = null;
        if (sb != null)
        {
            sb.Remove(0, sb.Length);
        }
        sb = null;
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }
    
    /// <summary>
    /// UIButtonMessage calls functionName on target, so the private handlers below are reached by
    /// name and renaming one breaks its button. The OK buttons of the select and update popups
    /// continue the download; both cancel buttons and the storage popup's OK quit.
    /// </summary>
    private void Awake()
    {
        progressBar = Utility.FindGameObject(gameObject, "ProgressBar");
        progressText = Utility.FindGameObject(gameObject, "ProgressText");
        percentText = Utility.FindGameObject(gameObject, "PercentText");

        panelPopup = Utility.FindGameObject(gameObject, "PanelPopup");
        lblPopup = Utility.FindGameObject(panelPopup, "LblPopup");
        UIButtonMessage buttonMsgOk = Utility.FindGameObject(panelPopup, "BtnOk").GetComponent<UIButtonMessage>();
        buttonMsgOk.target = gameObject;
        buttonMsgOk.functionName = "NetworkErrorClicked";
        
        panelPopupSelect = Utility.FindGameObject(gameObject, "PanelPopupSelect");
        lblPopupSelect = Utility.FindGameObject(panelPopupSelect, "LblPopup");
        UIButtonMessage buttonMsgOkSelect = Utility.FindGameObject(panelPopupSelect, "BtnOk").GetComponent<UIButtonMessage>();
        buttonMsgOkSelect.target = gameObject;
        buttonMsgOkSelect.functionName = "DownloadContinueClicked";

        panelPopupUpdate = Utility.FindGameObject(gameObject, "PanelPopupUpdate");
        lblPopupUpdate = Utility.FindGameObject(panelPopupUpdate, "LblPopup");
        UIButtonMessage buttonMsgOkUpdate = Utility.FindGameObject(panelPopupUpdate, "BtnOk").GetComponent<UIButtonMessage>();
        buttonMsgOkUpdate.target = gameObject;
        buttonMsgOkUpdate.functionName = "DownloadContinueClicked";

        UIButtonMessage buttonMsgCancelSelect = Utility.FindGameObject(panelPopupSelect, "BtnCancel").GetComponent<UIButtonMessage>();
        buttonMsgCancelSelect.target = gameObject;
        buttonMsgCancelSelect.functionName = "DownloadCancelClicked";

        UIButtonMessage buttonMsgCancelUpdate = Utility.FindGameObject(panelPopupUpdate, "BtnCancel").GetComponent<UIButtonMessage>();
        buttonMsgCancelUpdate.target = gameObject;
        buttonMsgCancelUpdate.functionName = "DownloadCancelClicked";

        panelPopupSdard = Utility.FindGameObject(gameObject, "PanelPopupSdcard");
        UIButtonMessage buttonMsgOkSdcard = Utility.FindGameObject(panelPopupSdard, "BtnOk").GetComponent<UIButtonMessage>();
        buttonMsgOkSdcard.target = gameObject;
        buttonMsgOkSdcard.functionName = "DownloadCancelClicked";



        progressText.GetComponent<UISysFontLabel>().Text = "Checking download....";
        progressText.GetComponent<UISysFontLabel>().MakePixelPerfect();

        // Every popup and the percent and progress widgets start hidden; only the status text
        // shows until the server reply decides what comes next.
        panelPopup.SetActive(false);
        panelPopupSelect.SetActive(false);
        panelPopupUpdate.SetActive(false);
        panelPopupSdard.SetActive(false);

        percentText.SetActive(false);
        progressBar.SetActive(false);
    }

    private void Start()
    {


        // Device and app details are read through the plugin into AppGlobals and logged only when
        // isTCDN is false; with it true these calls are skipped, as is the storage query later.
        if (!AppGlobals.isTCDN)
        {
            DRATADEXHub2Plugin.DRATADEXHub.plugin.CpeRewardAction();
            
            AppGlobals.MAC_ADDRESS = DRATADEXHub2Plugin.DRATADEXHub.plugin.GetMacAddress();
            AppGlobals.OS_VERSION = DRATADEXHub2Plugin.DRATADEXHub.plugin.GetAndroidOSVersion();
            AppGlobals.MODEL = DRATADEXHub2Plugin.DRATADEXHub.plugin.GetAndroidPhoneModel();
            AppGlobals.APP_VERSION = DRATADEXHub2Plugin.DRATADEXHub.plugin.GetAndroidOSVersionName();
            AppGlobals.GAME_NAME = DRATADEXHub2Plugin.DRATADEXHub.plugin.GetGameName();
            AppGlobals.DEX = DRATADEXHub2Plugin.DRATADEXHub.plugin.GetDex();
            DRATADEXHub2Plugin.DRATADEXHub.plugin.InitPackage();

            Debug.Log("=== AppGlobals.MAC_ADDRESS : ");
            Debug.Log(AppGlobals.MAC_ADDRESS);
            Debug.Log("=== AppGlobals.OS_VERSION : ");
            Debug.Log(AppGlobals.OS_VERSION);
            Debug.Log("=== AppGlobals.MODEL : ");
            Debug.Log(AppGlobals.MODEL);
            Debug.Log("=== AppGlobals.APP_VERSION : ");
            Debug.Log(AppGlobals.APP_VERSION);
            Debug.Log("=== AppGlobals.GAME_NAME : ");
            Debug.Log(AppGlobals.GAME_NAME);
            Debug.Log("=== AppGlobals.DEX : ");
            Debug.Log(AppGlobals.DEX);
        }

        
        // With no connection the error popup is shown and no request is sent. Any reachable state
        // sends CMD035, whose reply is delivered to ABDownloadCallBack by name.
        NetworkReachability nr = Application.internetReachability;
        if (nr == NetworkReachability.NotReachable)
        {
            ActivePanelPopupLanguage(true);
            return;
        }

        if (nr == NetworkReachability.ReachableViaCarrierDataNetwork ||
            nr == NetworkReachability.ReachableViaLocalAreaNetwork)
        {
            NetworkManager.CMD035(gameObject, "ABDownloadCallBack");
        }
    }
    
    private void Update()
    {
    }
    #endregion //mono

    #region Public Connect
    /// <summary>
    /// Three reply codes are treated as failure. Any other reply is a '|' separated list: field 0
    /// is the base URL, field 1 the entry count, then five fields per entry: resource id, display
    /// text, version, relative download path and size in bytes.
    /// </summary>
    private void ABDownloadCallBack(string msg)
	{
		if ("1012" == msg || "1013" == msg || "1014" == msg)
		{
			DownloadNetworkError(string.Empty);
			return;
		}

        bool returnVari = false;
        bool returnVari2 = false;
        long returnSize = 0;

        string[] array = msg.Split('|');

        // With testCdnFile set, the reply is replaced by a built-in list of twelve entries, and
        // the base URL becomes that list's first field plus a fixed test folder.
        if (AppGlobals.testCdnFile)
        {
            if (AppGlobals.MARKET == "GO" )
            {
                string test_url =
                    "http://download.example/pp/fantasticheroes|12|Data_New|Data|8|114/Data.fhmc|239396|EffectPack_New|EffectPack|1|114/EffectPacks.fhmc|41003411|HeroPacks_New|HeroPacks|2|114/HeroPacks.fhmc|43112004|MapPacks_New|MapPacks|1|114/MapPacks.fhmc|14542844|Monster_Lv1_New|Monster Lv1|1|114/Monster_Lv1.fhmc|9609779|Monster_Lv2_New|Monster Lv2|1|114/Monster_Lv2.fhmc|14477250|Monster_Lv3_New|Monster Lv3|1|114/Monster_Lv3.fhmc|11134219|Monster_Lv4_New|Monster Lv4|1|114/Monster_Lv4.fhmc|15241460|SceneBattle_New|Battle Scene|5|114/SceneBattle.fhmc|1539510|SceneTown_New|Town Scene|7|114/SceneTown.fhmc|3524097|Sound_New|Sound|1|114/Sound.fhmc|17850628|Town_New|Town|7|114/Town.fhmc|28981331|";
                array = test_url.Split('|');
                sb.Remove(0, sb.Length);
                sb.AppendFormat("{0}{1}", array[0], "/114/TestCDN/");
            }
            else
            {
                string test_url =
                    "http://download.example/pp/fantasticheroes|12|Data_New|Data|8|113/Data.fhmc|239396|EffectPack_New|EffectPack|1|113/EffectPacks.fhmc|41003411|HeroPacks_New|HeroPacks|2|113/HeroPacks.fhmc|43112004|MapPacks_New|MapPacks|1|113/MapPacks.fhmc|14542844|Monster_Lv1_New|Monster Lv1|1|113/Monster_Lv1.fhmc|9609779|Monster_Lv2_New|Monster Lv2|1|113/Monster_Lv2.fhmc|14477250|Monster_Lv3_New|Monster Lv3|1|113/Monster_Lv3.fhmc|11134219|Monster_Lv4_New|Monster Lv4|1|113/Monster_Lv4.fhmc|15241460|SceneBattle_New|Battle Scene|5|113/SceneBattle.fhmc|1539510|SceneTown_New|Town Scene|7|113/SceneTown.fhmc|3524097|Sound_New|Sound|1|113/Sound.fhmc|17850628|Town_New|Town|7|113/Town.fhmc|28981331|";
                array = test_url.Split('|');
                sb.Remove(0, sb.Length);
                sb.AppendFormat("{0}{1}", array[0], "/113TS/TestCDN/");
            }


            AppGlobals.bundleBaseUrl = sb.ToString();
        }
        else
        {
            AppGlobals.bundleBaseUrl = array[0];
        }
        
        int totalFileCount;
        // Rejects a missing or negative count, or one larger than the fields present. Example:
        // twelve entries need 2 + 60 fields, and the trailing '|' adds an empty one, giving 63;
        // (63 - 2) / 5 = 12, so a count of 12 passes and 13 fails.
        if (array.Length < 2 || !int.TryParse(array[1], out totalFileCount) ||
            totalFileCount < 0 || totalFileCount > (array.Length - 2) / 5)
        {
            DownloadNetworkError(string.Empty);
            return;
        }
        AppGlobals.cdnInfo = new XmlData.XmlCDN[totalFileCount];
        
		// j points at the first field of the current entry and moves forward by five per entry.
		int j = 2;

        if (totalFileCount > 0)
        {
            for (int i = 0; i < totalFileCount; i++)
            {
                AppGlobals.cdnInfo[i].resId = array[j];
                AppGlobals.cdnInfo[i].typeText = array[j + 1];
                AppGlobals.cdnInfo[i].version = int.Parse(array[j + 2]);
                
                if(AppGlobals.MARKET == "GO")
                { 
                    AppGlobals.cdnInfo[i].downloadUrl = array[j + 3];
                }
                else
                {
                    // For markets other than "GO", "TS" is inserted before the first '/' of the
                    // path, so "113/Data.fhmc" becomes "113TS/Data.fhmc".
                    int index = array[j + 3].ToString().IndexOf('/');
                    string chnUrl = array[j + 3].ToString().Substring(0, index) + "TS" + array[j + 3].ToString().Substring(index);
                    AppGlobals.cdnInfo[i].downloadUrl = chnUrl;
                }

                Debug.Log("-----download_url=" + AppGlobals.cdnInfo[i].downloadUrl);

                AppGlobals.cdnInfo[i].size = long.Parse(array[j + 4]);
                
                sb.Remove(0, sb.Length);
                sb.AppendFormat("fh_{0}", AppGlobals.cdnInfo[i].resId);
                // The stored version defaults to 0 when no key exists. A lower stored version
                // marks the entry as needed and adds its size to the total; 0 or less means it was
                // never installed, while a positive older version has its cached bundle unloaded
                // first.
                int targetVersion = PlayerPrefs.GetInt(sb.ToString(), 0);
                if (targetVersion < AppGlobals.cdnInfo[i].version)
                {
                    returnVari = true;
                    returnSize += AppGlobals.cdnInfo[i].size;
                    
                    if (targetVersion <= 0)
                    {
                        returnVari2 = true;
                    }
                    else
                    {
                        AssetBundleManager.Unload(AppGlobals.cdnInfo[i].downloadUrl, targetVersion, true);
                    }
                }

                j += 5;
            }

            // Full-size total above free storage shows the storage popup, which can only quit. Any
            // never-installed entry shows the select popup; otherwise only updates are needed, so
            // the update popup opens and updateMode is set. isTCDN skips the real check by
            // assuming a very large free space.
            if (returnVari)
            {
                long remaindSpace = DRATADEXHub2Plugin.DRATADEXHub.plugin.GetSDCardAvailable();
                if (AppGlobals.isTCDN)
                    remaindSpace = 9999999999;

                Debug.Log("AB SIZE CHECK - ab size = " + returnSize + ", sdcard size = " + remaindSpace);

				if (remaindSpace < returnSize )
                {
                    ActivepanelPopupSdcard(true);
                }
                else if (returnVari2)
                {
                    ActivePanelPopupSelectLanguage(true);
                }
                else
                {
                    ActivepanelPopupUpdateLanguage(true);
                    updateMode = true;
                }
            }
            else
            {
                // Nothing is newer on the server, yet DownloadAB still walks every entry, showing
                // only "Checking Update" text for bundles already at their stored version.
                DownloadContinueClicked();
            }
        }
        else
        {
            // An empty list skips bundles entirely: XML loading starts, the package is read when
            // isTCDN is false, and the title scene loads.
            Xmls.Instance.StartXmls();

            if (!AppGlobals.isTCDN)
            {
                AppGlobals.PACK = DRATADEXHub2Plugin.DRATADEXHub.plugin.GetPackage();

                Debug.Log("=== AppGlobals.PACK : ");
                Debug.Log(AppGlobals.PACK);
            }

            progressText.GetComponent<UISysFontLabel>().Text = "Loading Completed";
            progressText.GetComponent<UISysFontLabel>().MakePixelPerfect();

            Application.LoadLevel("AOH_Title");
        }
    }
	
	/// <summary>
	/// Shows the panel with only the label matching Utility.GetLanguage(). All five labels are
	/// hidden first; then "kor" picks LblPopup, "jpn", "chn_gan" and "chn_bun" pick their suffixed
	/// labels, and any other value picks the English one. Passing false just hides the panel. The
	/// three methods below repeat this for their own panels.
	/// </summary>
	private void ActivePanelPopupLanguage(bool active )
	{
		if (active)
		{
			panelPopup.SetActive(true);
			Utility.FindGameObject(panelPopup, "LblPopup").SetActive(false);
			Utility.FindGameObject(panelPopup, "LblPopup_eng").SetActive(false);
            Utility.FindGameObject(panelPopup, "LblPopup_jpn").SetActive(false);
            Utility.FindGameObject(panelPopup, "LblPopup_chn_gan").SetActive(false);
            Utility.FindGameObject(panelPopup, "LblPopup_chn_bun").SetActive(false);
            string lang = Utility.GetLanguage();
			if (lang == "kor")
			{
				Utility.FindGameObject(panelPopup, "LblPopup").SetActive(true);
			}
            else if (lang =="jpn")
            {
                Utility.FindGameObject(panelPopup, "LblPopup_jpn").SetActive(true);
            }
            else if (lang == "chn_gan")
            {
                Utility.FindGameObject(panelPopup, "LblPopup_chn_gan").SetActive(true);
            }
            else if (lang == "chn_bun")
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
	/// Same label selection for the popup shown when at least one entry was never installed.
	/// </summary>
	private void ActivePanelPopupSelectLanguage( bool active )
	{
		if (active)
		{
			panelPopupSelect.SetActive(true);
			Utility.FindGameObject(panelPopupSelect, "LblPopup").SetActive(false);
			Utility.FindGameObject(panelPopupSelect, "LblPopup_eng").SetActive(false);
            Utility.FindGameObject(panelPopupSelect, "LblPopup_jpn").SetActive(false);
            Utility.FindGameObject(panelPopupSelect, "LblPopup_chn_gan").SetActive(false);
            Utility.FindGameObject(panelPopupSelect, "LblPopup_chn_bun").SetActive(false);
            string lang = Utility.GetLanguage();
			if (lang == "kor")
			{
				Utility.FindGameObject(panelPopupSelect, "LblPopup").SetActive(true);
			}
            else if(lang == "jpn")
            {
                Utility.FindGameObject(panelPopupSelect, "LblPopup_jpn").SetActive(true);
            }
            else if (lang == "chn_gan")
            {
                Utility.FindGameObject(panelPopupSelect, "LblPopup_chn_gan").SetActive(true);
            }
            else if (lang == "chn_bun")
            {
                Utility.FindGameObject(panelPopupSelect, "LblPopup_chn_bun").SetActive(true);
            }
            else
			{
				Utility.FindGameObject(panelPopupSelect, "LblPopup_eng").SetActive(true);
			}
		}
		else
		{
			panelPopupSelect.SetActive(false);
		}
	}
	
	/// <summary>
	/// Same label selection for the popup shown when every needed entry is only an update.
	/// </summary>
	private void ActivepanelPopupUpdateLanguage( bool active )
	{
		if (active)
		{
			panelPopupUpdate.SetActive(true);
			Utility.FindGameObject(panelPopupUpdate, "LblPopup").SetActive(false);
			Utility.FindGameObject(panelPopupUpdate, "LblPopup_eng").SetActive(false);
            Utility.FindGameObject(panelPopupUpdate, "LblPopup_jpn").SetActive(false);
            Utility.FindGameObject(panelPopupUpdate, "LblPopup_chn_gan").SetActive(false);
            Utility.FindGameObject(panelPopupUpdate, "LblPopup_chn_bun").SetActive(false);
            string lang = Utility.GetLanguage();
			if (lang == "kor")
			{
				Utility.FindGameObject(panelPopupUpdate, "LblPopup").SetActive(true);
			}
            else if (lang == "jpn")
            {
                Utility.FindGameObject(panelPopupUpdate, "LblPopup_jpn").SetActive(true);
            }
            else if (lang == "chn_gan")
            {
                Utility.FindGameObject(panelPopupUpdate, "LblPopup_chn_gan").SetActive(true);
            }
            else if (lang == "chn_bun")
            {
                Utility.FindGameObject(panelPopupUpdate, "LblPopup_chn_bun").SetActive(true);
            }
            else
			{
				Utility.FindGameObject(panelPopupUpdate, "LblPopup_eng").SetActive(true);
			}
		}
		else
		{
			panelPopupUpdate.SetActive(false);
		}
	}




    /// <summary>
    /// Same label selection for the popup shown when the needed size exceeds free storage; its only
    /// button quits.
    /// </summary>
    private void ActivepanelPopupSdcard(bool active)
    {
        if (active)
        {
            panelPopupSdard.SetActive(true);
            Utility.FindGameObject(panelPopupSdard, "LblPopup").SetActive(false);
            Utility.FindGameObject(panelPopupSdard, "LblPopup_eng").SetActive(false);
            Utility.FindGameObject(panelPopupSdard, "LblPopup_jpn").SetActive(false);
            Utility.FindGameObject(panelPopupSdard, "LblPopup_chn_gan").SetActive(false);
            Utility.FindGameObject(panelPopupSdard, "LblPopup_chn_bun").SetActive(false);
            string lang = Utility.GetLanguage();
            if (lang == "kor")
            {
                Utility.FindGameObject(panelPopupSdard, "LblPopup").SetActive(true);
            }
            else if (lang == "jpn")
            {
                Utility.FindGameObject(panelPopupSdard, "LblPopup_jpn").SetActive(true);
            }
            else if (lang == "chn_gan")
            {
                Utility.FindGameObject(panelPopupSdard, "LblPopup_chn_gan").SetActive(true);
            }
            else if (lang == "chn_bun")
            {
                Utility.FindGameObject(panelPopupSdard, "LblPopup_chn_bun").SetActive(true);
            }
            else
            {
                Utility.FindGameObject(panelPopupSdard, "LblPopup_eng").SetActive(true);
            }
        }
        else
        {
            panelPopupSdard.SetActive(false);
        }
    }
    /// <summary>
    /// cdnInfo must hold at least one entry, because the end reads index i - 1; ABDownloadCallBack
    /// only starts this through paths where the count is above zero. No bundle is requested until
    /// Unity's cache reports ready.
    /// </summary>
    private IEnumerator DownloadAB()
	{
        int size = AppGlobals.cdnInfo.Length;

        int progressIndex = 0;
        int prevVersion = 0;
		
		while (!Caching.ready)
		{
			yield return null;
        }

        int i = 0;
        for (i = 0; i < size; i++)
        {
            progressIndex++;
            // Each entry's version is saved only when the loop moves past it, after its download
            // coroutine has finished. If the app stops mid-download, the current entry keeps its
            // old stored version and is fetched again next launch.
            if (i > 0)
            {
                sb.Remove(0, sb.Length);
                sb.AppendFormat("fh_{0}", AppGlobals.cdnInfo[i - 1].resId);
                PlayerPrefs.SetInt(sb.ToString(), AppGlobals.cdnInfo[i - 1].version);
            }

            sb.Remove(0, sb.Length);
            sb.AppendFormat("{0}{1}", AppGlobals.bundleBaseUrl, AppGlobals.cdnInfo[i].downloadUrl);

            AssetBundle bundleFile = AssetBundleManager.getAssetBundle(sb.ToString(), AppGlobals.cdnInfo[i].version);
            // When getAssetBundle returns a bundle for this URL and version, the entry is passed
            // over with no label change and no download.
            if (!bundleFile)
            {
                sb.Remove(0, sb.Length);
                sb.AppendFormat("fh_{0}", AppGlobals.cdnInfo[i].resId);

                prevVersion = 0;
                prevVersion = PlayerPrefs.GetInt(sb.ToString(), 0);
                // A stored version below the target means a real download. The label names the
                // content and, outside update mode, its position, such as "Downloading Sound
                // (11/12)". Otherwise the text cycles one to three dots by i % 3, so i = 4 gives
                // "Checking Update..".
                if (prevVersion < AppGlobals.cdnInfo[i].version)
                {
                    sb.Remove(0, sb.Length);
                    sb.AppendFormat("Downloading {0}", AppGlobals.cdnInfo[i].typeText);

                    if (!updateMode)
                    {
                        sb.Append(" (");
                        sb.Append(progressIndex);
                        sb.Append("/");
                        sb.Append(size);
                        sb.Append(")");
                    }

                    percentText.SetActive(true);
                    progressBar.SetActive(true);
                    progressText.GetComponent<UISysFontLabel>().Text = sb.ToString();
                    progressText.GetComponent<UISysFontLabel>().MakePixelPerfect();
                }
                else
                {
                    sb.Remove(0, sb.Length);
                    if (i % 3 == 0)
                    {
                        sb.Append("Checking Update.");
                    }
                    else if (i % 3 == 1)
                    {
                        sb.Append("Checking Update..");
                    }
                    else if (i % 3 == 2)
                    {
                        sb.Append("Checking Update...");
                    }

                    percentText.SetActive(false);
                    progressBar.SetActive(false);
                    progressText.GetComponent<UISysFontLabel>().Text = sb.ToString();
                    progressText.GetComponent<UISysFontLabel>().MakePixelPerfect();
                }

                sb.Remove(0, sb.Length);
                sb.AppendFormat("{0}{1}", AppGlobals.bundleBaseUrl, AppGlobals.cdnInfo[i].downloadUrl);
				// The download gets this GameObject and must finish before the loop continues, so
				// bundles are fetched one at a time in list order.
				yield return StartCoroutine(AssetBundleManager.downloadAssetBundle(sb.ToString(), AppGlobals.cdnInfo[i].version, gameObject));
            }
        }

        sb.Remove(0, sb.Length);
        // After the loop, i equals the count, so i - 1 is the last entry, which the in-loop save
        // never reached.
        sb.AppendFormat("fh_{0}", AppGlobals.cdnInfo[i-1].resId);
        PlayerPrefs.SetInt(sb.ToString(), AppGlobals.cdnInfo[i-1].version);

        sb.Remove(0, sb.Length);
        sb.Append("Loading Completed");
        progressText.GetComponent<UISysFontLabel>().Text = sb.ToString();
        progressText.GetComponent<UISysFontLabel>().MakePixelPerfect();

        
        // Ends the same way as the empty-list branch in ABDownloadCallBack: XML loading starts,
        // the package is read when isTCDN is false, and the title scene loads.
        Xmls.Instance.StartXmls();

        if (!AppGlobals.isTCDN)
        {
            AppGlobals.PACK = DRATADEXHub2Plugin.DRATADEXHub.plugin.GetPackage();

            Debug.Log("=== AppGlobals.PACK : ");
            Debug.Log(AppGlobals.PACK);
        }

        Application.LoadLevel("AOH_Title");
    }
	
	public void DownloadProgress(float progress)
	{
        // Progress arrives as a fraction. The percent is truncated, so 0.456 shows "45 %", while
        // the slider gets the raw fraction.
        int percentProgress = (int)(progress * 100);

        percentText.GetComponent<UISysFontLabel>().Text = percentProgress + " %";
        percentText.GetComponent<UISysFontLabel>().MakePixelPerfect();

        UISlider slider = progressBar.GetComponent<UISlider>();
        slider.sliderValue = progress;
    }

    /// <summary>
    /// Also called by ABDownloadCallBack for bad replies; msg is not used. Shows "Download failed",
    /// clears the percent text and opens the error popup, whose OK quits.
    /// </summary>
    public void DownloadNetworkError(string msg)
    {
        progressText.GetComponent<UISysFontLabel>().Text = "Download failed";
        progressText.GetComponent<UISysFontLabel>().MakePixelPerfect();

        percentText.GetComponent<UISysFontLabel>().Text = string.Empty;
        percentText.GetComponent<UISysFontLabel>().MakePixelPerfect();

        ActivePanelPopupLanguage(true);
    }
	
	private void NetworkErrorClicked()
	{
		Application.Quit();
	}
	
	/// <summary>
	/// Hides the select and update popups and starts DownloadAB; ABDownloadCallBack also calls this
	/// directly when every entry is already current.
	/// </summary>
	private void DownloadContinueClicked()
	{
		ActivePanelPopupSelectLanguage(false);
		ActivepanelPopupUpdateLanguage(false);
		StartCoroutine(DownloadAB());
	}

    private void DownloadCancelClicked()
    {
        Application.Quit();
    }

    #endregion // Public Connect
}
