using UnityEngine;
using System;
using System.Text;
using System.Collections.Generic;
#if UNITY_IPHONE
using UnityEngine.iOS;
#endif
using Ionic.Zip;

public class MapSwapLoader : MonoBehaviour
{
    public enum LoadingViewMode
    {
        GameStart = 0,          // 게임 시작과 동시에 로딩 화면 
        TownSwap = 1,           // 마을 <> 마을 로딩 화면
        UserAttack = 2,         // 마을 > 전투 로딩 화면
        Dungeon1 = 3,           // 던전 로딩 화면 1
        Dungeon2 = 4,           // 던전 로딩 화면 2
        Dungeon3 = 5,           // 던전 로딩 화면 3
        Dungeon4 = 6            // 던전 로딩 화면 4
    }

    private float timeMemo = 0;

    private GameObject[] objLoadingPoint;
    private float timerGap = 1;

    private float alphaTimer;
    private float alphaTimeGap = 0.2f;


    public static LoadingViewMode loadingViewMode = LoadingViewMode.TownSwap;

    public LoadingViewMode m_loadingView = LoadingViewMode.TownSwap;
    StringBuilder sb = new StringBuilder();

    DateTime updateTime;
    int curPointIndex = 0;

    private GameObject panelCut;
    private GameObject sprCut;
    private GameObject lblChapterTitle;

    void OnDestroy()
    {
        Xmls.Instance.RemoveTips();
        Xmls.Instance.RemoveBattleTips();
        for (int i = 0; i < objLoadingPoint.Length; i++)
        {
            objLoadingPoint[i] = null;
        }
        objLoadingPoint = null;

        panelCut = null;
        sprCut = null;
        lblChapterTitle = null;

        if (sb != null)
        {
            sb.Remove(0, sb.Length);
        }
        sb = null;

        Resources.UnloadUnusedAssets();
        GC.Collect();
    }

    void AWake()
    {

    }

    void Start()
    {
        AppGlobals.isMajorLogin = false;

        timeMemo = Time.time + timerGap;

        updateTime = UserData.Instance.NowTime();

        CurLoadingViewMode = loadingViewMode;

        // 게임 로딩과정에서 게임이 튕길 경우 CMD-002로 복귀
        if (AppGlobals.isGameReload)
        {
            NetworkManager.CMD002(UserData.Instance.userName, AppGlobals.USER_FACE_URL);
        }

        //세이브 데이터 LOAD        
        if (CurLoadingViewMode == LoadingViewMode.GameStart)
            SaveManager.LoadDate();

        AppGlobals.isPopsNetLoad = true;
    }


    void Update()
    {
        if (AppGlobals.isGameReload == true)
        {
            timeMemo = Time.time + timerGap;
        }

        if (sprCut == null)
        {
            GameObject root = GameObject.Find("MapSwapLoader");
            panelCut = Utility.FindGameObject(root, "CutPanel");
            sprCut = Utility.FindGameObject(panelCut, "SprCut");
            if (sprCut != null)
            {
                switch (loadingViewMode)
                {
                    case LoadingViewMode.GameStart:
                        {
                            UISprite spr = sprCut.GetComponent<UISprite>();
                            spr.atlas = (UIAtlas)Resources.Load("AOH_MapSwap/Atlas/AtlasLoading", typeof(UIAtlas));
                            spr.spriteName = "ui_loading_cut00";
                            spr.MakePixelPerfect();
                        }
                        break;
                    case LoadingViewMode.TownSwap:
                        {
                            UISprite spr = sprCut.GetComponent<UISprite>();
                            spr.atlas = (UIAtlas)Resources.Load("AOH_MapSwap/Atlas/AtlasLoading", typeof(UIAtlas));
                            spr.spriteName = "ui_loading_cut01";
                            spr.MakePixelPerfect();
                        }
                        break;
                    case LoadingViewMode.UserAttack:
                        {
                            UISprite spr = sprCut.GetComponent<UISprite>();
                            spr.atlas = (UIAtlas)Resources.Load("AOH_MapSwap/Atlas/AtlasLoading", typeof(UIAtlas));
                            spr.spriteName = "ui_loading_cut00";
                            spr.MakePixelPerfect();
                        }
                        break;
                    case LoadingViewMode.Dungeon1:
                        {
                            UISprite spr = sprCut.GetComponent<UISprite>();
                            spr.atlas = Utility.GetTownAtlas("AOH_Build/Atlas/Battle/AtlasDungionCut01");
                            spr.spriteName = "ui_battle_newchapter_op_cut00";
                            spr.MakePixelPerfect();
                        }
                        break;
                    case LoadingViewMode.Dungeon2:
                        {
                            UISprite spr = sprCut.GetComponent<UISprite>();
                            spr.atlas = Utility.GetTownAtlas("AOH_Build/Atlas/Battle/AtlasDungionCut02");
                            spr.spriteName = "ui_battle_newchapter_op_cut01";
                            spr.MakePixelPerfect();
                        }
                        break;
                    case LoadingViewMode.Dungeon3:
                        {
                            UISprite spr = sprCut.GetComponent<UISprite>();
                            spr.atlas = Utility.GetTownAtlas("AOH_Build/Atlas/Battle/AtlasDungionCut03");
                            spr.spriteName = "ui_battle_newchapter_op_cut02";
                            spr.MakePixelPerfect();
                        }
                        break;
                    case LoadingViewMode.Dungeon4:
                        {
                            UISprite spr = sprCut.GetComponent<UISprite>();
                            spr.atlas = Utility.GetTownAtlas("AOH_Build/Atlas/Battle/AtlasDungionCut04");
                            spr.spriteName = "ui_battle_newchapter_op_cut03";
                            spr.MakePixelPerfect();
                        }
                        break;
                }
                alphaTimer = Time.time + alphaTimeGap;
            }
        }
        else
        {
            float alpha = 0;
            alpha = 1.0f - (alphaTimer - Time.time) / alphaTimeGap;
            if (alpha > 1)
            {
                alpha = 1;
            }
            sprCut.GetComponent<UISprite>().alpha = alpha;
        }

        if (objLoadingPoint == null)
        {
            objLoadingPoint = new GameObject[12];
            for (int i = 0; i < 12; i++)
            {
                objLoadingPoint[i] = Utility.FindGameObject(this.gameObject, "SprLoadingPoint" + (i + 1));
                objLoadingPoint[i].SetActive(true);
            }
        }
        else
        {
            float interval = (float)((UserData.Instance.NowTime() - updateTime).TotalSeconds);
            if (interval >= 0.1f)
            {
                updateTime = UserData.Instance.NowTime();
                float alpha = 1;
                int curPoint = curPointIndex;
                int cnt = 0;
                for (int i = 0; i < 12; i++)
                {
                    if (cnt < 5)
                    {
                        objLoadingPoint[curPoint].GetComponent<UISprite>().color = new Color(1, 1, 1, alpha);
                        alpha -= 0.15f;
                        cnt++;
                    }
                    else
                    {
                        objLoadingPoint[curPoint].GetComponent<UISprite>().color = new Color(1, 1, 1, 1);
                    }

                    curPoint++;
                    if (curPoint >= 12)
                    {
                        curPoint = 0;
                    }
                }

                curPointIndex++;
                if (curPointIndex >= 12)
                {
                    curPointIndex = 0;
                }
            }
        }

        if (Time.time > timeMemo)
        {
            UserData.Instance.saveDataLoadCompleted = true;

            switch (CurLoadingViewMode)
            {
                case LoadingViewMode.GameStart:
                    {
                        if (AppGlobals.isCDN)
                        {
                            int index = AppGlobals.GetCDNIndex("SceneTown_New");
                            sb.Remove(0, sb.Length);
                            string path = sb.AppendFormat("{0}{1}", AppGlobals.bundleBaseUrl, AppGlobals.cdnInfo[index].downloadUrl).ToString();
                            int version = AppGlobals.cdnInfo[index].version;
                            AssetBundle bundle = AssetBundleManager.getAssetBundle(path, version);
                            UnityEngine.Object asset = bundle.mainAsset;
                        }

                        Application.LoadLevel("GameBuild");

                        MapManager.isMapTouchActive = true;
                    }
                    break;
                case LoadingViewMode.TownSwap:
                    {
                        #region CDN
                        if (AppGlobals.isCDN)
                        {
                            int index = AppGlobals.GetCDNIndex("SceneTown_New");
                            sb.Remove(0, sb.Length);
                            string path = sb.AppendFormat("{0}{1}", AppGlobals.bundleBaseUrl, AppGlobals.cdnInfo[index].downloadUrl).ToString();
                            int version = AppGlobals.cdnInfo[index].version;
                            AssetBundle bundle = AssetBundleManager.getAssetBundle(path, version);
                            UnityEngine.Object asset = bundle.mainAsset;
                        }
                        #endregion
                        Application.LoadLevel("GameBuild");

                        MapManager.isMapTouchActive = true;

                        if (UserData.Instance.isVisit)
                        {
                            QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAS_Neighbor_Visit);
                            QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAS_Favorite_1);
                        }
                    }
                    break;
                case LoadingViewMode.UserAttack:
                    {
                        #region CDN
                        if (AppGlobals.isCDN)
                        {
                            int index = AppGlobals.GetCDNIndex("SceneBattle_New");
                            sb.Remove(0, sb.Length);
                            string path = sb.AppendFormat("{0}{1}", AppGlobals.bundleBaseUrl, AppGlobals.cdnInfo[index].downloadUrl).ToString();
                            int version = AppGlobals.cdnInfo[index].version;
                            AssetBundle bundle = AssetBundleManager.getAssetBundle(path, version);
                            UnityEngine.Object asset = bundle.mainAsset;
                        }
                        #endregion


                        Application.LoadLevel("AOH_Battle");
                    }
                    break;
				case LoadingViewMode.Dungeon1:
                    {
                        if (UserData.Instance.clearDungeonChapter1 == 0)
                        {
                            Xmls.Instance.LoadXmlBattlePrologs();
                        }

                        #region CDN
                        if (AppGlobals.isCDN)
                        {
                            int index = AppGlobals.GetCDNIndex("SceneBattle_New");
                            sb.Remove(0, sb.Length);
                            string path = sb.AppendFormat("{0}{1}", AppGlobals.bundleBaseUrl, AppGlobals.cdnInfo[index].downloadUrl).ToString();
                            int version = AppGlobals.cdnInfo[index].version;
                            AssetBundle bundle = AssetBundleManager.getAssetBundle(path, version);
                            UnityEngine.Object asset = bundle.mainAsset;
                        }
                        #endregion
                        Application.LoadLevel("AOH_Battle");
						break;
                    }
                case LoadingViewMode.Dungeon2:
                    {
                        if (UserData.Instance.clearDungeonChapter2 == 0)
                        {
                            Xmls.Instance.LoadXmlBattlePrologs();
                        }

                        #region CDN
                        if (AppGlobals.isCDN)
                        {
                            int index = AppGlobals.GetCDNIndex("SceneBattle_New");
                            sb.Remove(0, sb.Length);
                            string path = sb.AppendFormat("{0}{1}", AppGlobals.bundleBaseUrl, AppGlobals.cdnInfo[index].downloadUrl).ToString();
                            int version = AppGlobals.cdnInfo[index].version;
                            AssetBundle bundle = AssetBundleManager.getAssetBundle(path, version);
                            UnityEngine.Object asset = bundle.mainAsset;
                        }
                        #endregion
                        Application.LoadLevel("AOH_Battle");
                        break;
                    }
                case LoadingViewMode.Dungeon3:
                    {
                        if (UserData.Instance.clearDungeonChapter3 == 0)
                        {
                            Xmls.Instance.LoadXmlBattlePrologs();
                        }

                        #region CDN
                        if (AppGlobals.isCDN)
                        {
                            int index = AppGlobals.GetCDNIndex("SceneBattle_New");
                            sb.Remove(0, sb.Length);
                            string path = sb.AppendFormat("{0}{1}", AppGlobals.bundleBaseUrl, AppGlobals.cdnInfo[index].downloadUrl).ToString();
                            int version = AppGlobals.cdnInfo[index].version;
                            AssetBundle bundle = AssetBundleManager.getAssetBundle(path, version);
                            UnityEngine.Object asset = bundle.mainAsset;
                        }
                        #endregion
                        Application.LoadLevel("AOH_Battle");
                        break;
                    }
                case LoadingViewMode.Dungeon4:
                    {
                        if (UserData.Instance.clearDungeonChapter4 == 0)
                        {
                            Xmls.Instance.LoadXmlBattlePrologs();
                        }

                        #region CDN
                        if (AppGlobals.isCDN)
                        {
                            int index = AppGlobals.GetCDNIndex("SceneBattle_New");
                            sb.Remove(0, sb.Length);
                            string path = sb.AppendFormat("{0}{1}", AppGlobals.bundleBaseUrl, AppGlobals.cdnInfo[index].downloadUrl).ToString();
                            int version = AppGlobals.cdnInfo[index].version;
                            AssetBundle bundle = AssetBundleManager.getAssetBundle(path, version);
                            UnityEngine.Object asset = bundle.mainAsset;
                        }
                        #endregion
                        Application.LoadLevel("AOH_Battle");
                        break;
                    }
            }
        }
    }

    public LoadingViewMode CurLoadingViewMode
    {
        get { return m_loadingView; }
        set
        {
            m_loadingView = value;            

            int tipIndex = 0;
            if( UnityEngine.Random.Range(0,300) < 150 || UserData.Instance.isLoseGuide)
            {
                Xmls.Instance.LoadXmlBattleTips();
                tipIndex = UnityEngine.Random.Range(0, Xmls.Instance.battleTips.Length);

                Utility.FindGameObject(this.gameObject, "LblTip").GetComponent<UISysFontLabel>().Text = "[ TIP ]\n\n" + Xmls.Instance.battleTips[tipIndex].tipText;
                Utility.FindGameObject(this.gameObject, "LblTip").GetComponent<UISysFontLabel>().MakePixelPerfect();
            }
            else
            {
                Xmls.Instance.LoadXmlTips();
                tipIndex = UnityEngine.Random.Range(0, Xmls.Instance.tips.Length);

                Utility.FindGameObject(this.gameObject, "LblTip").GetComponent<UISysFontLabel>().Text = "[ TIP ]\n\n" + Xmls.Instance.tips[tipIndex].tipText;
                Utility.FindGameObject(this.gameObject, "LblTip").GetComponent<UISysFontLabel>().MakePixelPerfect();
            }

            lblChapterTitle = Utility.FindGameObject(this.gameObject, "LblChapterTitle");
            if (m_loadingView == LoadingViewMode.GameStart)
            {
                lblChapterTitle.SetActive(false);
                lblChapterTitle.GetComponent<UISysFontLabel>().Text = string.Empty;
                lblChapterTitle.GetComponent<UISysFontLabel>().MakePixelPerfect();
            }
            else if (m_loadingView == LoadingViewMode.TownSwap)
            {
                lblChapterTitle.SetActive(false);
                lblChapterTitle.GetComponent<UISysFontLabel>().Text = string.Empty;
                lblChapterTitle.GetComponent<UISysFontLabel>().MakePixelPerfect();
            }
            else if (m_loadingView == LoadingViewMode.Dungeon1)
            {
                lblChapterTitle.SetActive(true);
                string[] o0 = Xmls.Instance.chapterInfos[0].text.Split('|');
                string str = string.Empty;
                int i0 = 0;
                foreach (string s in o0)
                {
                    str += s;
                    if (i0 < o0.Length-1)
                    {
                        str += "\n";
                    }
                    i0++;
                }
                lblChapterTitle.GetComponent<UISysFontLabel>().Text = str;
                lblChapterTitle.GetComponent<UISysFontLabel>().MakePixelPerfect();
            }
            else if (m_loadingView == LoadingViewMode.Dungeon2)
            {
                lblChapterTitle.SetActive(true);
                string[] o0 = Xmls.Instance.chapterInfos[1].text.Split('|');
                string str = string.Empty;
                int i0 = 0;
                foreach (string s in o0)
                {
                    str += s;
                    if (i0 < o0.Length - 1)
                    {
                        str += "\n";
                    }
                    i0++;
                }
                lblChapterTitle.GetComponent<UISysFontLabel>().Text = str;
                lblChapterTitle.GetComponent<UISysFontLabel>().MakePixelPerfect();
            }
            else if (m_loadingView == LoadingViewMode.Dungeon3)
            {
                lblChapterTitle.SetActive(true);
                string[] o0 = Xmls.Instance.chapterInfos[2].text.Split('|');
                string str = string.Empty;
                int i0 = 0;
                foreach (string s in o0)
                {
                    str += s;
                    if (i0 < o0.Length - 1)
                    {
                        str += "\n";
                    }
                    i0++;
                }
                lblChapterTitle.GetComponent<UISysFontLabel>().Text = str;
                lblChapterTitle.GetComponent<UISysFontLabel>().MakePixelPerfect();
            }
            else if (m_loadingView == LoadingViewMode.Dungeon4)
            {
                lblChapterTitle.SetActive(true);
                string[] o0 = Xmls.Instance.chapterInfos[3].text.Split('|');
                string str = string.Empty;
                int i0 = 0;
                foreach (string s in o0)
                {
                    str += s;
                    if (i0 < o0.Length - 1)
                    {
                        str += "\n";
                    }
                    i0++;
                }
                lblChapterTitle.GetComponent<UISysFontLabel>().Text = str;
                lblChapterTitle.GetComponent<UISysFontLabel>().MakePixelPerfect();
            }
        }
    }

    public void ExistPlayerCallBack(string str)
    {
        Debug.Log("--ExistPlayerCallBack");
        if (str == "1" || str == "2")
        {
            if (NetworkManager.isCMD002CorrectData)
            {
                Debug.Log("cmd002-ok->cmd005 root");
                NetworkManager.CMD005(AppGlobals.USER_CODE, UserData.Instance.userName);
            }
            else
            {
                Debug.Log("cmd002-xx-load->cmd019 root");
                NetworkManager.CMD019();
            }
        }
        else
        {
            OpenPopNetErrorRetry();
        }
    }

    public void OpenPopNetErrorRetry()
    {
        Strings.ShowPopupSelectMsg(this.gameObject, MsgId.MsgRetrySwapLoad);
    }

    public void OpenAlertPopBlockUser(string block_ment)
    {
        string[] str = block_ment.Split('^');
        sb.Remove(0, sb.Length);

        string tmp = string.Empty;
        if (str.Length > 0)
        {
            tmp = str[0].ToString();
            for (int i = 0; i < str.Length - 1; i++)
            {
                tmp = tmp + "\n" + str[i + 1].ToString();
            }
            sb.Append(tmp);
        }
        else
        {
            sb.Append(block_ment);
        }

        Strings.ShowPopupAlertMsg(this.gameObject, MsgId.MsgFreeMsg, sb);
    }

    public void OpenAlertPopFreeMsg(string block_ment)
    {
        string[] str = block_ment.Split('^');
        sb.Remove(0, sb.Length);

        string tmp = string.Empty;
        if (str.Length > 0)
        {
            tmp = str[0].ToString();
            for (int i = 0; i < str.Length - 1; i++)
            {
                tmp = tmp + "\n" + str[i + 1].ToString();
            }
            sb.Append(tmp);
        }
        else
        {
            sb.Append(block_ment);
        }

        Strings.ShowPopupAlertMsg(this.gameObject, MsgId.MsgFreeMsg, sb);
    }

    void PopupSelectBtnClicked(GameObject sender)
    {
        GameObject tmp = sender.transform.parent.gameObject;
        PopupSelectManager popupSettingMgr = tmp.GetComponent<PopupSelectManager>();

        if (popupSettingMgr.msgId == MsgId.MsgRetrySwapLoad)
        {
            if (sender.tag == "0")
                NetworkManager.CMD002(UserData.Instance.userName, AppGlobals.USER_FACE_URL);
            else
            {
                Application.Quit();
                return;
            }
        }

        Destroy(popupSettingMgr.uiRoot);
        popupSettingMgr.uiRoot = null;
        Resources.UnloadUnusedAssets();
    }

    void PopupAlertBtnClicked(GameObject sender)
    {
        GameObject tmp = sender.transform.parent.gameObject;
        PopupAlertManager popupSettingMgr = tmp.GetComponent<PopupAlertManager>();

        if (popupSettingMgr.msgId == MsgId.MsgFreeMsg)
        {
            Application.Quit();
            return;
        }

        Destroy(popupSettingMgr.uiRoot);
        popupSettingMgr.uiRoot = null;
        Resources.UnloadUnusedAssets();
    }
}
