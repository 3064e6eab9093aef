/*
 * Runs a shop screen over the town map. Awake looks up the map managers and the menu widgets, and
 * wires both the close and back buttons to CloseClicked. SetTabView swaps curView for a newly
 * instantiated tab prefab and toggles the bottom panels. Update refreshes the gold and star labels
 * and routes the Escape key to an open popup or to CloseClicked. CloseClicked resets the map state
 * and then tears down through CloseShopMenu, or through a single-inventory path that destroys the
 * view and this object directly.
 */
using UnityEngine;
using System;

public class ShopMenuManager : MonoBehaviour
{
    /// <summary>
    /// Child widget references. Awake fills every one except the btnTop fields by name lookup, and
    /// OnDestroy clears all of them.
    /// </summary>
    GameObject panelDecoBottom;
    GameObject panelItemBottom;
    GameObject panelMenu;
    GameObject sprMenuTitleIcon;
    GameObject sprMenuTitleFont;
    GameObject lblMenuStar;
    GameObject lblMenuGold;
    GameObject btnClose;
    GameObject btnBack;
    GameObject btnTopBuild;
    GameObject btnTopDeco;
    GameObject btnTopItem;
    GameObject btnTopScout;
    GameObject btnTopExpand;
    GameObject btnTopStorage;

    /// <summary>
    /// Tab identifiers numbered 0 to 5. SetTabView has no case for Storage, so passing it only
    /// destroys the current view and leaves curView null.
    /// </summary>
    public enum TabView
    {
        Build = 0,
        Deco,
        Item,
        Scout,
        Expand,
        Storage
    };

    /// <summary>
    /// Update and CloseClicked read this to decide which manager component to fetch from curView.
    /// SetTabView does not assign it, so callers must keep it matched to the tab they last opened.
    /// </summary>
    public TabView selectedTabView;
    /// <summary>
    /// The single live tab instance. SetTabView replaces it, and the close methods destroy it and
    /// null it out.
    /// </summary>
    public Transform curView;

    /// <summary>
    /// Both are assigned in Awake by scene lookup, even though they are public.
    /// </summary>
    public MapManager mapMgr;
    public MapUIManager mapUIMgr;

    /// <summary>
    /// The -1 values force the first UpdateUI call to rewrite both labels from the changed values,
    /// unless those values are also -1.
    /// </summary>
    int oldGold = -1;
    int oldStar = -1;

    void Awake()
    {
        // GameObject.Find returns null when no object has that name, so GetComponent here throws
        // if either scene object is absent.
        mapMgr = GameObject.Find("Map Manager").GetComponent<MapManager>();
        mapUIMgr = GameObject.Find("Map Main UI").GetComponent<MapUIManager>();

        panelMenu = Utility.FindGameObject(gameObject, "MenuPanel");
        sprMenuTitleIcon = Utility.FindGameObject(panelMenu, "SprTitleIcon");
        sprMenuTitleFont = Utility.FindGameObject(panelMenu, "SprTitleFont");
        lblMenuStar = Utility.FindGameObject(panelMenu, "LblStar");
        lblMenuGold = Utility.FindGameObject(panelMenu, "LblGold");
        btnClose = Utility.FindGameObject(panelMenu, "BtnClose");
        btnBack = Utility.FindGameObject(panelMenu, "BtnBack");
        panelDecoBottom = Utility.FindGameObject(gameObject, "DecoBottomPanel");
        panelItemBottom = Utility.FindGameObject(gameObject, "ItemBottomPanel");

        // Close and back share one handler. SwitchCloseAndBackButton only decides which of the two
        // is visible.
        UIButtonMessage btnMsg = btnClose.GetComponent<UIButtonMessage>();
        btnMsg.target = this.gameObject;
        btnMsg.functionName = "CloseClicked";

        btnMsg = btnBack.GetComponent<UIButtonMessage>();
        btnMsg.target = this.gameObject;
        btnMsg.functionName = "CloseClicked";

        // The labels start from getUserGold and getUserStar. From then on UpdateUI shows
        // changedUserGold and changedUserStar.
        lblMenuGold.GetComponent<UILabel>().text = Utility.GetMoneyFormatString(UserData.Instance.getUserGold());
        lblMenuStar.GetComponent<UILabel>().text = Utility.GetMoneyFormatString(UserData.Instance.getUserStar());

        btnClose.SetActive(true);
        btnBack.SetActive(false);
    }

    // Use this for initialization
    void Start()
    {
    }

    void Update()
    {
        // Labels refresh every frame before any input is handled, whether or not the Escape branch
        // below runs.
        UpdateUI();

        // Escape is handled only when both NetworkManager.CheckNet() and NetLoad.isNetLoad are
        // false.
        if (!NetworkManager.CheckNet() && !NetLoad.isNetLoad)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                // With no tab view there are no tab popups to answer and nothing to close.
                if (curView == null)
                    return;

                // An open MainReward object makes this frame ignore Escape.
                if (GameObject.Find("MainReward") != null)
                    return;

                // Popups take priority over closing. An alert is answered as if BtnOk were
                // pressed, a select popup as if BtnCancel were pressed, and CloseClicked runs only
                // when neither exists. Build and Deco share the ShopMenuBdManager prefab, so one
                // branch serves both.
                if (selectedTabView == TabView.Build || selectedTabView == TabView.Deco)
                {
                    if (GameObject.Find("PopupAlert(Clone)") != null)
                    {
                        curView.GetComponent<ShopMenuBdManager>().PopupAlertBtnClicked(Utility.FindGameObject(GameObject.Find("PopupAlert(Clone)"), "BtnOk"));
                    }
                    else if (GameObject.Find("PopupSelect(Clone)") != null)
                    {
                        curView.GetComponent<ShopMenuBdManager>().PopupSelectBtnClicked(Utility.FindGameObject(GameObject.Find("PopupSelect(Clone)"), "BtnCancel"));
                    }
                    else
                    {
                        CloseClicked();
                    }
                }
                else if (selectedTabView == TabView.Item)
                {
                    if (GameObject.Find("PopupAlert(Clone)") != null)
                    {
                        curView.GetComponent<ShopMenuItemManager>().PopupAlertBtnClicked(Utility.FindGameObject(GameObject.Find("PopupAlert(Clone)"), "BtnOk"));
                    }
                    else if (GameObject.Find("PopupSelect(Clone)") != null)
                    {
                        curView.GetComponent<ShopMenuItemManager>().PopupSelectBtnClicked(Utility.FindGameObject(GameObject.Find("PopupSelect(Clone)"), "BtnCancel"));
                    }
                    else
                    {
                        // With no popup open, an open MainItemInfo also blocks Escape from closing
                        // the item shop.
                        if (GameObject.Find("MainItemInfo") != null)
                            return;

                        CloseClicked();
                    }
                }
                else if (selectedTabView == TabView.Scout)
                {
                    if (GameObject.Find("PopupAlert(Clone)") != null)
                    {
                        curView.GetComponent<ShopMenuScoutManager>().PopupAlertBtnClicked(Utility.FindGameObject(GameObject.Find("PopupAlert(Clone)"), "BtnOk"));
                    }
                    else if (GameObject.Find("PopupSelect(Clone)") != null)
                    {
                        curView.GetComponent<ShopMenuScoutManager>().PopupSelectBtnClicked(Utility.FindGameObject(GameObject.Find("PopupSelect(Clone)"), "BtnCancel"));
                    }
                    else
                    {
                        CloseClicked();
                    }
                }
                else
                {
                    // This branch covers Expand and Storage, whose popups are answered by this
                    // class's own handlers rather than by a tab manager.
                    if (GameObject.Find("PopupAlert(Clone)") != null)
                    {
                        PopupAlertBtnClicked(Utility.FindGameObject(GameObject.Find("PopupAlert(Clone)"), "BtnOk"));
                    }
                    else if (GameObject.Find("PopupSelect(Clone)") != null)
                    {
                        PopupSelectBtnClicked(Utility.FindGameObject(GameObject.Find("PopupSelect(Clone)"), "BtnCancel"));
                    }
                    else
                    {
                        // An open HeroEffectCard blocks closing in the same way.
                        if (GameObject.Find("HeroEffectCard(Clone)") != null)
                            return;

                        CloseClicked();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Compares against the cached values so label text is rebuilt only on a change. For example,
    /// if changedUserGold becomes 1500 while oldGold is 1200, the label is reformatted once and
    /// oldGold becomes 1500; later frames skip it until the value moves again.
    /// </summary>
    void UpdateUI()
    {
        if (UserData.Instance.changedUserGold != oldGold)
        {
            lblMenuGold.GetComponent<UILabel>().text = Utility.GetMoneyFormatString(UserData.Instance.changedUserGold);
            oldGold = UserData.Instance.changedUserGold;
        }

        if (UserData.Instance.changedUserStar != oldStar)
        {
            lblMenuStar.GetComponent<UILabel>().text = Utility.GetMoneyFormatString(UserData.Instance.changedUserStar);
            oldStar = UserData.Instance.changedUserStar;
        }
    }

    /// <summary>
    /// After dropping every reference, this asks Unity to unload assets that are no longer
    /// referenced and forces a garbage collection.
    /// </summary>
    void OnDestroy()
    {
        panelDecoBottom = null;
        panelItemBottom = null;
        panelMenu = null;
        sprMenuTitleIcon = null;
        sprMenuTitleFont = null;
        lblMenuStar = null;
        lblMenuGold = null;
        btnClose = null;
        btnBack = null;
        btnTopBuild = null;
        btnTopDeco = null;
        btnTopItem = null;
        btnTopScout = null;
        btnTopExpand = null;
        btnTopStorage = null;

        curView = null;
        mapMgr = null;
        mapUIMgr = null;

        Resources.UnloadUnusedAssets();
        GC.Collect();
    }

    /// <summary>
    /// The old view is destroyed before the new one is built. Unity defers Destroy to the end of
    /// the frame, so both objects coexist until then.
    /// </summary>
    public void SetTabView(TabView viewId)
    {
        if (curView != null)
        {
            Destroy(curView.gameObject);
            curView = null;
        }

        switch (viewId)
        {
            case TabView.Build:
                {
                    // Each tab prefab is parented beside the menu panel at local z -5. Assigning
                    // Transform.parent keeps the world transform, which is why local position and
                    // scale are set again afterwards.
                    GameObject go = Instantiate(Utility.GetTownPrefab("Shop/ShopMenuBd"), gameObject.transform.position, Quaternion.identity) as GameObject;
                    curView = go.transform;
                    curView.parent = panelMenu.transform.parent;
                    curView.localPosition = new Vector3(0f, 0f, -5f);
                    curView.localScale = new Vector3(1f, 1f, 1f);
                    ShopMenuBdManager mgr = curView.GetComponent<ShopMenuBdManager>();
                    // Hands the tab manager a reference back to this component. CloseClicked and
                    // the Escape handling reach the same manager through curView.
                    mgr.shopMenuMgr = gameObject.GetComponent<ShopMenuManager>();
                    // Build and Deco use the same prefab and differ only in the category pair
                    // passed to InitItemCard: "bd" and "none" here, "deco" and "tree" for Deco.
                    mgr.InitItemCard("bd", "none");
                    panelDecoBottom.SetActive(false);
                    panelItemBottom.SetActive(false);
                }
                break;
            case TabView.Deco:
                {
                    GameObject go = Instantiate(Utility.GetTownPrefab("Shop/ShopMenuBd"), gameObject.transform.position, Quaternion.identity) as GameObject;
                    curView = go.transform;
                    curView.parent = panelMenu.transform.parent;
                    curView.localPosition = new Vector3(0f, 0f, -5f);
                    curView.localScale = new Vector3(1f, 1f, 1f);
                    ShopMenuBdManager mgr = curView.GetComponent<ShopMenuBdManager>();
                    mgr.shopMenuMgr = gameObject.GetComponent<ShopMenuManager>();
                    mgr.InitItemCard("deco", "tree");
                    // Deco opens on the tree subcategory, so only the tree arrow starts visible.
                    panelDecoBottom.SetActive(true);
                    panelItemBottom.SetActive(false);
                    Utility.FindGameObject(panelDecoBottom, "SprTreeArrow").SetActive(true);
                    Utility.FindGameObject(panelDecoBottom, "SprBeautyArrow").SetActive(false);
                    Utility.FindGameObject(panelDecoBottom, "SprFloorArrow").SetActive(false);
                    // All three deco tabs call DecoTabMenuClicked, which tells them apart by the
                    // sender's object name.
                    UIButtonMessage btnMsg = Utility.FindGameObject(panelDecoBottom, "ChkTabTree").GetComponent<UIButtonMessage>();
                    btnMsg.target = this.gameObject;
                    btnMsg.functionName = "DecoTabMenuClicked";

                    btnMsg = Utility.FindGameObject(panelDecoBottom, "ChkTabBeauty").GetComponent<UIButtonMessage>();
                    btnMsg.target = this.gameObject;
                    btnMsg.functionName = "DecoTabMenuClicked";

                    btnMsg = Utility.FindGameObject(panelDecoBottom, "ChkTabFloor").GetComponent<UIButtonMessage>();
                    btnMsg.target = this.gameObject;
                    btnMsg.functionName = "DecoTabMenuClicked";
                }
                break;
            case TabView.Item:
                {
                    // Item, Scout and Expand get no manager wiring here. Only the bottom-panel
                    // visibility differs between them.
                    GameObject go = Instantiate(Utility.GetTownPrefab("Shop/ShopMenuItem"), gameObject.transform.position, Quaternion.identity) as GameObject;
                    curView = go.transform;
                    curView.parent = panelMenu.transform.parent;
                    curView.localPosition = new Vector3(0f, 0f, -5f);
                    curView.localScale = new Vector3(1f, 1f, 1f);
                    panelDecoBottom.SetActive(false);
                    panelItemBottom.SetActive(true);
                }
                break;
            case TabView.Scout:
                {
                    GameObject go = Instantiate(Utility.GetTownPrefab("Shop/ShopMenuScout"), gameObject.transform.position, Quaternion.identity) as GameObject;
                    curView = go.transform;
                    curView.parent = panelMenu.transform.parent;
                    curView.localPosition = new Vector3(0f, 0f, -5f);
                    curView.localScale = new Vector3(1f, 1f, 1f);
                    panelDecoBottom.SetActive(false);
                    panelItemBottom.SetActive(false);
                }
                break;
            case TabView.Expand:
                {
                    GameObject go = Instantiate(Utility.GetTownPrefab("Shop/ShopMenuExpand"), gameObject.transform.position, Quaternion.identity) as GameObject;
                    curView = go.transform;
                    curView.parent = panelMenu.transform.parent;
                    curView.localPosition = new Vector3(0f, 0f, -5f);
                    curView.localScale = new Vector3(1f, 1f, 1f);
                    panelDecoBottom.SetActive(false);
                    panelItemBottom.SetActive(false);
                }
                break;
        }
    }

    /// <summary>
    /// Keeps exactly one of the two buttons visible. Either one triggers CloseClicked.
    /// </summary>
    public void SwitchCloseAndBackButton(bool close)
    {
        if (close)
        {
            btnClose.SetActive(true);
            btnBack.SetActive(false);
        }
        else
        {
            btnClose.SetActive(false);
            btnBack.SetActive(true);
        }
    }

    public void CloseClicked()
    {
        // The sound plays even when one of the checks below returns without closing.
        mapUIMgr.PlaySound(MapSound.EFT_023_BRD_MOVE);

        if (selectedTabView == TabView.Deco)
        {
            ShopMenuBdManager curViewMgr = curView.GetComponent<ShopMenuBdManager>();
            // In the deco letter subcategory, closing steps back to the floor list instead of
            // leaving the shop.
            if (curViewMgr.shopCategoryMode == "deco" && curViewMgr.shopSubCategoryMode == "letter")
            {
                curViewMgr.InitItemCard("deco", "floor");
                return;
            }
        }
        else if (selectedTabView == TabView.Scout)
        {
            ShopMenuScoutManager curViewMgr = curView.GetComponent<ShopMenuScoutManager>();
            // While a scout card animation or its completed state is showing, close requests are
            // ignored.
            if (curViewMgr.ScoutProcessing == ShopMenuScoutManager.ScoutState.CardAni || curViewMgr.ScoutProcessing == ShopMenuScoutManager.ScoutState.Complete)
            {
                return;
            }
        }

        // These resets run before either teardown path, including when CloseShopMenu later returns
        // early without destroying anything.
        mapMgr.curMapMode = MapManager.MapMode.Normal;
        mapUIMgr.lastShopView = MapUIManager.LastShopView.None;

        if (!UserData.Instance.isSingleInventory)
        {
            // The normal path tears down through CloseShopMenu, then restores the main menu UI,
            // re-enables map touch and turns off the map blur.
            CloseShopMenu();
            mapUIMgr.SetMapUIMod(MapUIManager.MapUIMod.MainMenu);

            MapManager.isMapTouchActive = true;
            mapMgr.SetMapBlurEffect(false);
        }
        else
        {
            Debug.Log("---msg root..");
            // The single-inventory path bypasses CloseShopMenu, so it sends no shop report and
            // makes no module call. It destroys the view and this object itself after resetting
            // MainMessage.
            GameObject go = GameObject.Find("MainMessage");
            if (go != null)
            {
                go.GetComponent<MainMessage>().ResetPopPosition();

                // 상점에서 아이템을 드래그(등록 or 판매) 후에 CloseClicked 함수 호출이 될 때
                if (UserData.Instance.selectedSingleItemTab != -1 && UserData.Instance.selectedSingleItemIndex != -1)
                {
                    // A value of -1 in either selection index means no single item is selected,
                    // and then the icon is left unchanged.
                    go.GetComponent<MainMessage>().SetItemIcon(UserData.Instance.selectedSingleItem);
                }
            }

            if (curView != null)
            {
                Destroy(curView.gameObject);
                curView = null;
            }
            Destroy(gameObject);
        }
    }

    public void CloseShopMenu()
    {
        // Only an item-shop view whose isChange flag is set sends a report. Every other view, and
        // an unchanged item shop, goes straight to destruction.
        if (curView != null)
        {
            // 각 상점에서 내용변경 패킷 연결 구간
            if (curView.name == "ShopMenuItem(Clone)")
            {
                if (curView.GetComponent<ShopMenuItemManager>().isChange)
                {
                    // Builds the buy and sell summary sent with the report. For example, buyItemEa
                    // 3 and sellItemEa 1 produce "BUY=3 : SELL=1".
                    string ulhStr = "BUY=" + curView.GetComponent<ShopMenuItemManager>().buyItemEa + " : SELL=" + curView.GetComponent<ShopMenuItemManager>().sellItemEa;

                    // The activity id is ADD unless changeGold is negative, so a change of exactly
                    // zero also reports as ADD.
                    int activityId = NetworkManager.ACT_ID_SHOP_CLOSE_ADD;
                    if (curView.GetComponent<ShopMenuItemManager>().changeGold < 0)
                    {
                        activityId = NetworkManager.ACT_ID_SHOP_CLOSE_SUB;
                    }

                    // Reports the session's item-shop gold change to the server. The return keeps
                    // the shop and its view open, so the caller sees no close until other code
                    // closes it. Gold already holds the session's trades, so the first value takes
                    // changeGold back out: with 380 gold and changeGold -120 it sends 500, -120, 380.
                    NetworkManager.CMD028(AppGlobals.HUB_USER_ID, UserData.Instance.getUserLevel(), (int)UserData.Instance.userExp, activityId, NetLog.Init(NetLogId.ShopCloseAccont), 0, ulhStr,
                                   NetworkManager.ASSET_GOLD, NetLog.Init(NetLogId.Gold), UserData.Instance.getUserGold() - curView.GetComponent<ShopMenuItemManager>().changeGold, curView.GetComponent<ShopMenuItemManager>().changeGold,
                                   UserData.Instance.getUserGold(), NetworkManager.CODE_SHOP_CLOSE);
                    return;
                }
            }
            Destroy(curView.gameObject);
            curView = null;
        }
        Destroy(gameObject);
        // This call still runs after Destroy(gameObject) because destruction is deferred to the
        // end of the frame. It asks the map UI's module to start "hide".
        mapUIMgr.mopubModule.StartModule("hide");
    }

    /// <summary>
    /// Same teardown as CloseShopMenu, but it sends no report, makes no module call and does not
    /// touch map state.
    /// </summary>
    public void CloseShopMenu_NetMode()
    {
        if (curView != null)
        {
            Destroy(curView.gameObject);
            curView = null;
        }

        Destroy(gameObject);
    }

    /// <summary>
    /// Shows exactly one of the three arrows and reloads curView with the matching deco
    /// subcategory. A sender with any other name changes nothing. curView must carry a
    /// ShopMenuBdManager, as it does only after SetTabView with Build or Deco.
    /// </summary>
    public void DecoTabMenuClicked(GameObject sender)
    {
        if (sender.name == "ChkTabTree")
        {
            Utility.FindGameObject(panelDecoBottom, "SprTreeArrow").SetActive(true);
            Utility.FindGameObject(panelDecoBottom, "SprBeautyArrow").SetActive(false);
            Utility.FindGameObject(panelDecoBottom, "SprFloorArrow").SetActive(false);
            ShopMenuBdManager curViewMgr = curView.GetComponent<ShopMenuBdManager>();
            curViewMgr.InitItemCard("deco", "tree");
        }
        else if (sender.name == "ChkTabBeauty")
        {
            Utility.FindGameObject(panelDecoBottom, "SprTreeArrow").SetActive(false);
            Utility.FindGameObject(panelDecoBottom, "SprBeautyArrow").SetActive(true);
            Utility.FindGameObject(panelDecoBottom, "SprFloorArrow").SetActive(false);
            ShopMenuBdManager curViewMgr = curView.GetComponent<ShopMenuBdManager>();
            curViewMgr.InitItemCard("deco", "beauty");
        }
        else if (sender.name == "ChkTabFloor")
        {
            Utility.FindGameObject(panelDecoBottom, "SprTreeArrow").SetActive(false);
            Utility.FindGameObject(panelDecoBottom, "SprBeautyArrow").SetActive(false);
            Utility.FindGameObject(panelDecoBottom, "SprFloorArrow").SetActive(true);
            ShopMenuBdManager curViewMgr = curView.GetComponent<ShopMenuBdManager>();
            curViewMgr.InitItemCard("deco", "floor");
        }
    }

    /// <summary>
    /// Destroys the object four levels above the sender, which must be the popup root for the
    /// prefab's hierarchy. Which button was pressed makes no difference.
    /// </summary>
    void PopupSelectBtnClicked(GameObject sender)
    {
        GameObject fChild = sender.transform.parent.gameObject;
        PopupSelectManager popSelectMgr = fChild.transform.parent.transform.parent.transform.parent.GetComponent<PopupSelectManager>();
        Destroy(fChild.transform.parent.transform.parent.transform.parent.gameObject);
    }

    /// <summary>
    /// Uses the same four-level climb as the select handler, so an alert prefab with a different
    /// nesting depth would have some other object destroyed.
    /// </summary>
    void PopupAlertBtnClicked(GameObject sender)
    {
        GameObject fChild = sender.transform.parent.gameObject;
        PopupAlertManager popAlertMgr = fChild.transform.parent.transform.parent.transform.parent.GetComponent<PopupAlertManager>();
        Destroy(fChild.transform.parent.transform.parent.transform.parent.gameObject);
    }
}
