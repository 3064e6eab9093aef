/*
 * Runs a unit menu with three top tabs (hero, soldier, trade) and the back and close flow between
 * them. Awake finds child objects by name and points each button's UIButtonMessage at this object,
 * so clicks arrive as messages to the handlers here with the pressed button as sender. SetTabView
 * creates each sub-panel from a town prefab the first time it is needed and shows one by parking
 * the others at a far-off local position. Update keeps the gold and star labels current and turns
 * Escape into the same back steps the buttons use. Every full close destroys the sub-panels and
 * this object, then turns map touch back on and the map blur off.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Holds the child-object references found in Awake and the three lazily created sub-panels;
/// selectedTabView decides which panel's rules apply to back, close and Escape.
/// </summary>
public class UnitMenuManager : MonoBehaviour {
    /// <summary>
    /// Root found under this object as "MenuPanel"; the labels and close button are looked up
    /// inside it, and its parent becomes the parent of every spawned sub-panel, so it must be found
    /// before SetTabView runs.
    /// </summary>
    private GameObject panelMenu;

    private GameObject panelUnitTab;	//상단 탭 메뉴
    private GameObject sprHeroArrow;
    private GameObject sprUnitArrow;
    private GameObject sprCombineArrow;

    private GameObject panelHeroDataTab;		//영웅 자세한 정보
    private GameObject tab1Status;
    private GameObject tab2Item;
    private GameObject tab3Skill;
    private GameObject sprStatusArrow;
    private GameObject sprItemArrow;
    private GameObject sprSkillArrow;
    private GameObject panelHeroSortTab;		//영웅 정렬
    private GameObject sprGradeArrow;
    private GameObject sprLevelArrow;

    /// <summary>
    /// Null until SetTabView creates it for Hero, or for Trade. MenuCloseClicked's hero and trade
    /// branches, TabHeroDataMenuClicked and TabHeroSortClicked all read its UnitMenuHeroManager, so
    /// they expect this panel to exist.
    /// </summary>
    private Transform panelUnitHero;
    private Transform panelUnitSoldier;
    /// <summary>
    /// Created only in SetTabView's Trade branch, which first makes sure the hero panel exists,
    /// because the trade close and Escape paths also read the hero manager.
    /// </summary>
    private Transform panelUnitTrade;			//합성 매뉴

    private GameObject lblGold;
    private GameObject lblStar;

    public enum TabView {
        Hero,
        Soldier,
        Trade,
    };
    /// <summary>
    /// Starts as Hero. In this class it is changed only by TabMenuClicked, which then calls
    /// SetTabView; SetTabView itself never writes it.
    /// </summary>
    [HideInInspector]
    public TabView selectedTabView = TabView.Hero;

    /// <summary>
    /// The value -1 makes the first Update write the labels. For example, if changedUserGold is
    /// 1500, then 1500 differs from -1, so the label gets the formatted 1500 and oldGold becomes
    /// 1500. Later frames skip the label until the value changes.
    /// </summary>
    private int oldGold = -1;
    private int oldStar = -1;


    [HideInInspector]
    public MapManager	mapMgr;
    /// <summary>
    /// Found by name in Awake; its PlaySound gives the click sound, and BdInfoCloseClicked is
    /// called on every full close.
    /// </summary>
    public MapUIManager mapUIMgr;
    /// <summary>
    /// Runs when the Destroy(this.gameObject) from a close takes effect. It drops every cached
    /// reference, then asks Unity to unload unused assets and forces a garbage collection.
    /// </summary>
    void OnDestroy()
    {
        this.panelMenu = null;
        this.panelUnitTab = null;	//상단 탭 메뉴
        this.sprHeroArrow = null;
        this.sprUnitArrow = null;
        this.sprCombineArrow = null;

        this.panelHeroDataTab = null;		//영웅 자세한 정보
        this.tab1Status = null;
        this.tab2Item = null;
        this.tab3Skill = null;
        this.sprStatusArrow = null;
        this.sprItemArrow = null;
        this.sprSkillArrow = null;
        this.panelHeroSortTab = null;		//영웅 정렬
        this.sprGradeArrow = null;
        this.sprLevelArrow = null;

        this.lblGold = null;
        this.lblStar = null;

        this.panelUnitHero = null;
        this.panelUnitSoldier = null;
        this.panelUnitTrade = null;

        this.mapMgr = null;
        this.mapUIMgr = null;

        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }
    /// <summary>
    /// Name lookups rely on the scene and prefab hierarchy. A missing name leaves a field null, and
    /// the GetComponent calls below would then fail, so child names must match exactly.
    /// </summary>
    void Awake() {
        // Both objects are found by their scene names, so Awake depends on "Map Manager" and "Map
        // Main UI" already being in the scene.
        this.mapMgr = GameObject.Find("Map Manager").GetComponent<MapManager>();
        this.mapUIMgr = GameObject.Find("Map Main UI").GetComponent<MapUIManager>();

        this.panelMenu = Utility.FindGameObject(this.gameObject, "MenuPanel");
        this.lblGold = Utility.FindGameObject(this.panelMenu, "LblGold");
        this.lblStar = Utility.FindGameObject(this.panelMenu, "LblStar");

        // This local named gameObject hides the component's gameObject property. Inside Awake, a
        // bare gameObject means the "AnchorBottom" object, while this.gameObject is the menu's own
        // object.
        GameObject gameObject = Utility.FindGameObject(this.gameObject, "AnchorBottom");

        this.panelUnitTab = Utility.FindGameObject(gameObject, "UnitTabPanel");
        this.sprHeroArrow = Utility.FindGameObject(gameObject, "Tab1HeroArrow");
        this.sprUnitArrow = Utility.FindGameObject(gameObject, "Tab2SoldierArrow");
        this.sprCombineArrow = Utility.FindGameObject(gameObject, "Tab3TradeArrow");
        this.panelHeroDataTab = Utility.FindGameObject(gameObject, "HeroDataTabPanel");
        // The three detail tabs are searched under panelHeroDataTab, so that panel must be found
        // first.
        this.tab1Status = Utility.FindGameObject(this.panelHeroDataTab, "Tab1Status");
        this.tab2Item = Utility.FindGameObject(this.panelHeroDataTab, "Tab2Item");
        this.tab3Skill = Utility.FindGameObject(this.panelHeroDataTab, "Tab3Skill");
        this.sprStatusArrow = Utility.FindGameObject(gameObject, "Tab1StatusArrow");
        this.sprItemArrow = Utility.FindGameObject(gameObject, "Tab2ItemArrow");
        this.sprSkillArrow = Utility.FindGameObject(gameObject, "Tab3SkillArrow");
        this.panelHeroSortTab = Utility.FindGameObject(gameObject, "HeroSortTabPanel");
        this.sprGradeArrow = Utility.FindGameObject(gameObject, "Tab1GradeArrow");
        this.sprLevelArrow = Utility.FindGameObject(gameObject, "Tab2LevelArrow");


        // With NGUI's UIButtonMessage, a click sends functionName to target and passes the clicked
        // button's GameObject. This is how the private handlers below receive their sender and
        // tell buttons apart by name.
        UIButtonMessage btnMsg;
        GameObject button;
        //메뉴 닫기버튼
        button = Utility.FindGameObject(this.panelMenu, "BtnClose");
        btnMsg = button.GetComponent<UIButtonMessage>();
        btnMsg.target = this.gameObject;
        btnMsg.functionName = "MenuCloseClicked";
        //상단 탭 버튼
        //영웅능력탭
        button = Utility.FindGameObject(this.panelUnitTab, "Tab1Hero");
        btnMsg = button.GetComponent<UIButtonMessage>();
        btnMsg.target = this.gameObject;
        btnMsg.functionName = "TabMenuClicked";

        button = Utility.FindGameObject(this.panelUnitTab, "Tab2Soldier");
        btnMsg = button.GetComponent<UIButtonMessage>();
        btnMsg.target = this.gameObject;
        btnMsg.functionName = "TabMenuClicked";


        button = Utility.FindGameObject(this.panelUnitTab, "Tab3Trade");
        btnMsg = button.GetComponent<UIButtonMessage>();
        btnMsg.target = this.gameObject;
        btnMsg.functionName = "TabMenuClicked";
        //영웅 세부정보 탭
        this.tab1Status = Utility.FindGameObject(this.panelHeroDataTab, "Tab1Status");
        btnMsg = this.tab1Status.GetComponent<UIButtonMessage>();
        btnMsg.target = this.gameObject;
        btnMsg.functionName = "TabHeroDataMenuClicked";

        this.tab2Item = Utility.FindGameObject(this.panelHeroDataTab, "Tab2Item");
        btnMsg = this.tab2Item.GetComponent<UIButtonMessage>();
        btnMsg.target = this.gameObject;
        btnMsg.functionName = "TabHeroDataMenuClicked";

        this.tab3Skill = Utility.FindGameObject(this.panelHeroDataTab, "Tab3Skill");
        btnMsg = this.tab3Skill.GetComponent<UIButtonMessage>();
        btnMsg.target = this.gameObject;
        btnMsg.functionName = "TabHeroDataMenuClicked";

        //정렬 버튼
        button = Utility.FindGameObject(this.panelHeroSortTab, "Tab1Grade");
        btnMsg = button.GetComponent<UIButtonMessage>();
        btnMsg.target = this.gameObject;
        btnMsg.functionName = "TabHeroSortClicked";

        button = Utility.FindGameObject(this.panelHeroSortTab, "Tab2Level");
        btnMsg = button.GetComponent<UIButtonMessage>();
        btnMsg.target = this.gameObject;
        btnMsg.functionName = "TabHeroSortClicked";


        //처음에 ui숨기기
        this.panelUnitTab.SetActive(false);

        //갯수보여주기
        this.lblGold.GetComponent<UILabel>().text = UserData.Instance.getUserGold() + "";
        // The first text is the plain number from getUserGold/getUserStar. Because oldGold and
        // oldStar start at -1, the first Update replaces it with the formatted changedUser value.
        this.lblStar.GetComponent<UILabel>().text = UserData.Instance.getUserStar() + "";

    }

    // Use this for initialization
    void Start() {
    }

    //----------------------------------------------------------------------------

    // Update is called once per frame
    void Update() {
        //gold, fame검사하기
        if (UserData.Instance.changedUserGold != oldGold) {
            // Only a change in UserData's changedUserGold or changedUserStar rewrites a label, so
            // the label's GetComponent lookup runs only when a value changes, not every frame.
            this.lblGold.GetComponent<UILabel>().text = Utility.GetMoneyFormatString( UserData.Instance.changedUserGold);
            oldGold = UserData.Instance.changedUserGold;
        }
        //gold, fame검사하기
        if (UserData.Instance.changedUserStar != oldStar) {
            this.lblStar.GetComponent<UILabel>().text = Utility.GetMoneyFormatString( UserData.Instance.changedUserStar);
            oldStar = UserData.Instance.changedUserStar;
        }

        //esc key
        if (NetworkManager.CheckNet() == false && NetLoad.isNetLoad == false) {
            if (Input.GetKeyDown(KeyCode.Escape)) {
                // A spawned select popup is found by its clone name. Its "PopupPanel" child holds
                // the PopupSelectManager, and popupPanel stays null when there is no popup.
                GameObject popupObject = GameObject.Find("PopupSelect(Clone)");
                GameObject popupPanel = null;
                if (popupObject != null) {
                    popupPanel = Utility.FindGameObject(popupObject, "PopupPanel");
                }
                if (popupPanel != null) {
                    PopupSelectManager popupMgr = popupPanel.GetComponent<PopupSelectManager>();
                    // A select popup with no target makes Escape do nothing. One whose target
                    // object is named "UnitMenu" is handled by this class's own
                    // PopupSelectBtnClicked as if BtnCancel had been pressed.
                    if (popupMgr.target == null) return;
                    if (popupMgr.target.name == "UnitMenu") {
                        this.PopupSelectBtnClicked(Utility.FindGameObject(popupPanel, "BtnCancel"));
                        return;
                    }
                }
                // While a "MainReward" object exists, Escape does nothing.
                if (GameObject.Find("MainReward") != null) return;

                // Each tab checks in this order: an alert popup first (acts as its OK button),
                // then a select popup (acts as its cancel button), then the tab's own back step.
                // Only one action runs per key press.
                switch (this.selectedTabView) {
                    case TabView.Hero: {
                        // With no hero panel created yet, Escape on this tab does nothing.
                        if (this.panelUnitHero == null) return;
                        if (GameObject.Find("PopupAlert(Clone)") != null) {

                            this.panelUnitHero.GetComponent<UnitMenuHeroManager>().PopupAlertBtnClicked
                                (Utility.FindGameObject(GameObject.Find("PopupAlert(Clone)"), "BtnOk"));
                            return;
                        };
                        if (popupPanel != null) {

                            PopupSelectManager popupMgr = popupPanel.GetComponent<PopupSelectManager>();
                            this.panelUnitHero.GetComponent<UnitMenuHeroManager>().PopupSelectBtnClicked(Utility.FindGameObject(popupPanel, "BtnCancel"));
                            return;
                        };

                        UnitMenuHeroManager menuHeroMgr = this.panelUnitHero.GetComponent<UnitMenuHeroManager>();
                        // In the plain list mode with sale mode on, back only leaves sale mode and
                        // keeps the menu open.
                        if (menuHeroMgr.heroUIMod == UnitMenuHeroManager.HeroUIMod.List) {
                            if (menuHeroMgr.isHeroSaleMode) {
                                menuHeroMgr.CloseSaleMode();
                                return;
                            }
                        }
                        // Status closes directly. Item and Skill first close their open list or
                        // info popup and close the menu only when none is showing.
                        switch (menuHeroMgr.selectedTabView)
                        {
                            case UnitMenuHeroManager.TabView.Status:
                                this.MenuCloseClicked();
                                break;
                            case UnitMenuHeroManager.TabView.Item:
                                if (menuHeroMgr.IsHeroItemList())
                                {
                                    menuHeroMgr.HidePopupItemList();
                                }
                                else
                                {
                                    this.MenuCloseClicked();
                                }
                                break;
                            case UnitMenuHeroManager.TabView.Skill:
                                if (menuHeroMgr.IsHeroSkillInfo())
                                {
                                    menuHeroMgr.HidePopupSkillInfo();
                                    return;
                                }
                                else
                                {
                                    this.MenuCloseClicked();
                                }
                                break;
                        }
                        return;
                    }
                    case TabView.Soldier: {
                        // The soldier tab has no inner navigation, so once popups are handled,
                        // Escape closes the whole menu.
                        if (this.panelUnitSoldier == null) return;
                        if (GameObject.Find("PopupAlert(Clone)") != null) {
                            this.panelUnitSoldier.GetComponent<UnitMenuSoldierManager>().PopupAlertBtnClicked
                                (Utility.FindGameObject(GameObject.Find("PopupAlert(Clone)"), "BtnOk"));
                            return;
                        };
                        if (popupPanel != null) {
                            PopupSelectManager popupMgr = popupPanel.GetComponent<PopupSelectManager>();
                            this.panelUnitSoldier.GetComponent<UnitMenuSoldierManager>().PopupSelectBtnClicked(Utility.FindGameObject(popupPanel, "BtnCancel"));
                            return;
                        };
                        this.MenuCloseClicked();
                        return;
                    }
                    case TabView.Trade: {
                        // When the trade panel is missing, Escape does nothing on this tab.
                        if (this.panelUnitTrade == null) return;
                        if (GameObject.Find("PopupAlert(Clone)") != null) {
                            if (this.panelUnitTrade != null)
                                this.panelUnitTrade.GetComponent<UnitMenuTradeManager>().PopupAlertBtnClicked
                                (Utility.FindGameObject(GameObject.Find("PopupAlert(Clone)"), "BtnOk"));
                            return;
                        };
                        if (popupPanel != null) {

                            PopupSelectManager popupMgr = popupPanel.GetComponent<PopupSelectManager>();
                            if (this.panelUnitTrade != null)
                                this.panelUnitTrade.GetComponent<UnitMenuTradeManager>().PopupSelectBtnClicked(Utility.FindGameObject(popupPanel, "BtnCancel"));
                            return;
                        };

                        // Back is only honoured on the trade tab while no trade is running (Ready)
                        // or its result is being collected (Get); any other state swallows the
                        // key.
                        if (this.panelUnitTrade.GetComponent<UnitMenuTradeManager>().GetTradeProcessing() == UnitMenuTradeManager.TradeState.Ready ||
                            this.panelUnitTrade.GetComponent<UnitMenuTradeManager>().GetTradeProcessing() == UnitMenuTradeManager.TradeState.Get) {
                            // The hero panel is read without a check; it is guaranteed here
                            // because the trade panel is only created after the hero panel. The
                            // sale-mode test uses ListSelect, the mode the trade flow puts the
                            // hero list in, not List.
                            UnitMenuHeroManager menuHeroMgr = this.panelUnitHero.GetComponent<UnitMenuHeroManager>();
                            if (menuHeroMgr.heroUIMod == UnitMenuHeroManager.HeroUIMod.ListSelect && menuHeroMgr.isHeroSaleMode)
                            {
                                menuHeroMgr.CloseSaleMode();
                                return;
                            }
                            // The same sub-tab rules as the hero tab follow, but MenuCloseClicked
                            // takes its Trade branch because selectedTabView is Trade.
                            switch (menuHeroMgr.selectedTabView)
                            {
                                case UnitMenuHeroManager.TabView.Status:
                                    this.MenuCloseClicked();
                                    break;
                                case UnitMenuHeroManager.TabView.Item:
                                    if (menuHeroMgr.IsHeroItemList())
                                    {
                                        menuHeroMgr.HidePopupItemList();
                                    }
                                    else
                                    {
                                        this.MenuCloseClicked();
                                    }
                                    break;
                                case UnitMenuHeroManager.TabView.Skill:
                                    if (menuHeroMgr.IsHeroSkillInfo())
                                    {
                                        menuHeroMgr.HidePopupSkillInfo();
                                        return;
                                    }
                                    else
                                    {
                                        this.MenuCloseClicked();
                                    }
                                    break;
                            }
                        }
                        return;
                    }
                }


            }
        }
    }

    /// <summary>
    /// 다른 곳에서 탭뷰 변경할 때 사용.
    /// </summary>
    /// <param name="viewId">View identifier.</param>
    public void SetTabView(TabView viewId) {
        // Each branch creates its panel if needed, moves the chosen panel to local x,y 0,0 and
        // parks the others at 10000,30000. Parked panels stay alive and keep their state between
        // tab switches. Callers must set selectedTabView themselves, since this method does not.
        switch (viewId) {
            case TabView.Hero:
                //hero페널이 없으면 생성
                if (this.panelUnitHero == null) {
                    // The first hero panel is placed at z -5 under panelMenu's parent with unit
                    // scale. Later visits only reposition it.
                    GameObject panel = Instantiate(Utility.GetTownPrefab("Unit/UnitMenuHero"),
						Vector3.zero, Quaternion.identity) as GameObject;
                    this.panelUnitHero = panel.transform;
                    this.panelUnitHero.parent = this.panelMenu.transform.parent;
                    this.panelUnitHero.localPosition = new Vector3(0.0f, 0.0f, -5.0f);
					this.panelUnitHero.localScale = new Vector3(1,1,1);
                }

				if (this.panelUnitHero != null) {
					this.panelUnitHero.transform.localPosition = new Vector3 (0.0f, 0.0f, -5.0f);
				}
				if (this.panelUnitSoldier != null) {
					this.panelUnitSoldier.transform.localPosition = new Vector3 (10000.0f, 30000.0f, -25.0f);
				}
				if (this.panelUnitTrade != null) {
					this.panelUnitTrade.transform.localPosition = new Vector3 (10000.0f, 30000.0f, -25.0f);
				}


                //영웅 큰순서로 정렬하기
                UserData.Instance.UserMyHeroSortByLevel();

                //영웅 목록세팅하기
                UnitMenuHeroManager menuHeroMgr = this.panelUnitHero.GetComponent<UnitMenuHeroManager>();
                // Gives the hero manager this menu object as its action target, then resets it to
                // the plain list view each time this tab is shown.
                menuHeroMgr.heroUIActionTarget = this.gameObject;
                menuHeroMgr.SetHeroUIMode(UnitMenuHeroManager.HeroUIMod.List);
                menuHeroMgr.SetHeroList(UnitMenuHeroManager.SortType.Normal);

                // Only the hero tab shows the sort bar. The detail tab bar is hidden on every tab
                // switch.
                this.panelHeroDataTab.SetActive(false);
                this.panelHeroSortTab.SetActive(true);
                break;
            case TabView.Soldier:
                //soldier페널이 없으면 생성
                if (this.panelUnitSoldier == null) {
                    GameObject panel = Instantiate(Utility.GetTownPrefab("Unit/UnitMenuSoldier"),
						Vector3.zero, Quaternion.identity) as GameObject;
                    this.panelUnitSoldier = panel.transform;
                    this.panelUnitSoldier.parent = this.panelMenu.transform.parent;
                    // The soldier panel is created at z -25, but the reposition just below moves
                    // it to z -5 while it is the shown panel.
                    this.panelUnitSoldier.localPosition = new Vector3(0.0f, 0.0f, -25.0f);
					this.panelUnitSoldier.localScale = new Vector3(1,1,1);
                }

				if (this.panelUnitHero != null) {
					this.panelUnitHero.transform.localPosition = new Vector3 (10000.0f, 30000.0f, -5.0f);
				}
				if (this.panelUnitSoldier != null) {
					this.panelUnitSoldier.transform.localPosition = new Vector3 (0.0f, 0.0f, -5.0f);
				}
				if (this.panelUnitTrade != null) {
					this.panelUnitTrade.transform.localPosition = new Vector3 (10000.0f, 30000.0f, -25.0f);
				}

                UnitMenuSoldierManager menuSoldierMgr = this.panelUnitSoldier.GetComponent<UnitMenuSoldierManager>();
                menuSoldierMgr.soldierUIActionTarget = this.gameObject;
                // Each visit puts the soldier manager back in Info mode and sets this object as
                // its action target.
                menuSoldierMgr.soldierUIMod = UnitMenuSoldierManager.SoldierUIMod.Info;

                this.panelHeroDataTab.SetActive(false);
                this.panelHeroSortTab.SetActive(false);

                break;
            case TabView.Trade:
                //trade페널이 없으면 생성
                if (this.panelUnitTrade == null) {
                    if (this.panelUnitHero == null) {
                        GameObject panel = Instantiate(Utility.GetTownPrefab("Unit/UnitMenuHero"),
							Vector3.zero, Quaternion.identity) as GameObject;
                        this.panelUnitHero = panel.transform;
                        this.panelUnitHero.parent = this.panelMenu.transform.parent;
                        this.panelUnitHero.localPosition = new Vector3(10000.0f, 30000.0f, -5.0f);
                        this.panelUnitHero.localScale = new Vector3(1, 1, 1);
                    }

                    GameObject mpanel = Instantiate(Utility.GetTownPrefab("Unit/UnitMenuTrade"),
						Vector3.zero, Quaternion.identity) as GameObject;
                    this.panelUnitTrade = mpanel.transform;
                    this.panelUnitTrade.parent = this.panelMenu.transform.parent;
                    this.panelUnitTrade.localPosition = new Vector3(0.0f, 0.0f, -25.0f);
                    this.panelUnitTrade.localScale = new Vector3(1, 1, 1);
                }

				if (this.panelUnitHero != null) {
					this.panelUnitHero.transform.localPosition = new Vector3 (10000.0f, 30000.0f, -5.0f);
				}
				if (this.panelUnitSoldier != null) {
					this.panelUnitSoldier.transform.localPosition = new Vector3 (10000.0f, 30000.0f, -25.0f);
				}
				if (this.panelUnitTrade != null) {
					this.panelUnitTrade.transform.localPosition = new Vector3 (0.0f, 0.0f, -25.0f);
				}

                // The trade view hides both the detail tab bar and the sort bar. MenuCloseClicked
                // shows the sort bar again when the hero selection steps back to ListSelect.
                this.panelHeroDataTab.SetActive(false);
                this.panelHeroSortTab.SetActive(false);

                break;
        }
    }

    /// <summary>
    /// Ui메뉴 닫기.
    /// </summary>
    public void MenuCloseClicked() {
        Debug.Log("----MenuCloseClicked");
		this.mapUIMgr.PlaySound(MapSound.EFT_016_BUTTON);

        switch (this.selectedTabView) {
            case TabView.Hero:
                UnitMenuHeroManager menuHeroMgr = this.panelUnitHero.GetComponent<UnitMenuHeroManager>();
                //New표시 없애기
                for (int i = 0; i < UserData.Instance.myHeroes.Count; i++) {
                    UserData.Instance.myHeroes[i].isNewAdd = false;
                }
                // From the hero list the whole menu is torn down. Trade slots are reset before the
                // trade panel is destroyed. Unity's Destroy takes effect after the current frame,
                // so the calls after it still run.
                if (menuHeroMgr.heroUIMod == UnitMenuHeroManager.HeroUIMod.List) {
                    if (this.panelUnitHero != null)
                        GameObject.Destroy(this.panelUnitHero.gameObject);
                    if (this.panelUnitSoldier != null)
                        GameObject.Destroy(this.panelUnitSoldier.gameObject);
                    if (this.panelUnitTrade != null) {
                        UnitMenuTradeManager tradeMgr = this.panelUnitTrade.GetComponent<UnitMenuTradeManager>();
                        //trading중이던 유닛 복구
                        tradeMgr.ResetAllSlot();
                        GameObject.Destroy(this.panelUnitTrade.gameObject);
                    }
                    Destroy(this.gameObject);
                    this.mapUIMgr.BdInfoCloseClicked();
                    MapManager.isMapTouchActive = true;
                    mapMgr.SetMapBlurEffect(false);
                    return;
                }
                else if (menuHeroMgr.heroUIMod == UnitMenuHeroManager.HeroUIMod.Selected) {
                    this.panelUnitHero.GetComponent<UnitMenuHeroManager>().RemoveAllItemGameObjects();
                }
                menuHeroMgr.SetHeroUIMode(UnitMenuHeroManager.HeroUIMod.List);

                break;
            case TabView.Soldier:
                //New표시 없애기
                for (int i = 0; i < UserData.Instance.mySoldiers.Count; i++) {
                    UserData.Instance.mySoldiers[i].isLevelup = false;
                }
                if (this.panelUnitHero != null)
                    GameObject.Destroy(this.panelUnitHero.gameObject);
                if (this.panelUnitSoldier != null)
                    GameObject.Destroy(this.panelUnitSoldier.gameObject);
                if (this.panelUnitTrade != null) {
                    UnitMenuTradeManager tradeMgr = this.panelUnitTrade.GetComponent<UnitMenuTradeManager>();
                    //trading중이던 유닛 복구
                    tradeMgr.ResetAllSlot();
                    GameObject.Destroy(this.panelUnitTrade.gameObject);
                }
                Destroy(this.gameObject);
                this.mapUIMgr.BdInfoCloseClicked();
                MapManager.isMapTouchActive = true;
                mapMgr.SetMapBlurEffect(false);
                return;
            case TabView.Trade: {
                    //합성중이고 결과를 못받은 영웅이 있을경우는 닫기 안되게.
                    UnitMenuHeroManager menuHeroManager = this.panelUnitHero.GetComponent<UnitMenuHeroManager>();
                    // Any back or close on the trade tab first turns off hero sale mode and
                    // refreshes its button, whatever happens next.
                    menuHeroManager.isHeroSaleMode = false;
                    menuHeroManager.UpdateHeroSaleButton();

                    UnitMenuTradeManager tradeMgr = this.panelUnitTrade.GetComponent<UnitMenuTradeManager>();
                    // On the trade screen the menu will not close while any hero is still marked
                    // trading; the lost-trade popup asks first and PopupSelectBtnClicked closes on
                    // confirm.
                    if (tradeMgr.mTradeUI == UnitMenuTradeManager.TradeUI.Trade) {
                        for (int i = 0; i < UserData.Instance.myHeroes.Count; i++) {
                            if (UserData.Instance.myHeroes[i].trading) {
                                Strings.ShowPopupSelectMsg(this.gameObject, MsgId.MsgLostTrade);
                                return;
                            }
                        }
                        // No hero is still marked trading, so the menu closes with no prompt.
                        CloseTrade();
						return;
                    }
                    else {
                        // Outside the Trade UI, a hero detail view (Selected) goes back to the
                        // ListSelect list with the sort bar. From the list, the trade slots are
                        // refreshed and the Trade UI is shown again.
                        if (menuHeroManager.heroUIMod == UnitMenuHeroManager.HeroUIMod.Selected) {
                            this.panelUnitHero.GetComponent<UnitMenuHeroManager>().RemoveAllItemGameObjects();
                            menuHeroManager.SetHeroUIMode(UnitMenuHeroManager.HeroUIMod.ListSelect);
                            this.panelHeroDataTab.SetActive(false);
                            this.panelHeroSortTab.SetActive(true);
                            return;
                        }

                        tradeMgr.UpdateTradeSlots();
                        tradeMgr.SetTradeUI(UnitMenuTradeManager.TradeUI.Trade);
                        this.panelHeroDataTab.SetActive(false);
                        this.panelHeroSortTab.SetActive(false);
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Closes the trade.
    /// </summary>
    void CloseTrade() {
		UnitMenuTradeManager tradeMgr = this.panelUnitTrade.GetComponent<UnitMenuTradeManager>();

		//New표시 없애기
		for (int i = 0; i < UserData.Instance.myHeroes.Count; i++) {
			UserData.Instance.myHeroes [i].isNewAdd = false;
		}

		//trading중이던 유닛 복구
		if (this.panelUnitHero != null)
			GameObject.Destroy (this.panelUnitHero.gameObject);
		if (this.panelUnitSoldier != null)
			GameObject.Destroy (this.panelUnitSoldier.gameObject);
		if (this.panelUnitTrade != null) {
			tradeMgr.ResetAllSlot ();
			GameObject.Destroy (this.panelUnitTrade.gameObject);
		}
		Destroy (this.gameObject);
		this.mapUIMgr.BdInfoCloseClicked ();
		MapManager.isMapTouchActive = true;
		mapMgr.SetMapBlurEffect (false);
    }

    /// <summary>
    /// 처음 Tab버튼들 Click.
    /// </summary>
    /// <param name="sender">Sender.</param>
    void TabMenuClicked(GameObject sender) {
        this.mapUIMgr.PlaySound(MapSound.EFT_016_BUTTON);
        TabView tempTabView;

        if (sender.name == "Tab1Hero") {

            //trading중이던 유닛 복구
            if (this.panelUnitTrade != null) {
                // Going to the hero tab while a trade panel exists is allowed only in the Ready or
                // Get state. Then every hero's trading flag is cleared and the panel is told to
                // reset its slots. In any other state the click is dropped, with no arrow or tab
                // change. Only the hero tab makes this check.
                if (this.panelUnitTrade.GetComponent<UnitMenuTradeManager>().TradeProcessing == UnitMenuTradeManager.TradeState.Ready || this.panelUnitTrade.GetComponent<UnitMenuTradeManager>().TradeProcessing == UnitMenuTradeManager.TradeState.Get) {

                    for (int i = 0; i < UserData.Instance.myHeroes.Count; i++) {
                        if (UserData.Instance.myHeroes[i].trading) {
                            UserData.Instance.myHeroes[i].trading = false;
                        }
                    }
                    this.panelUnitTrade.gameObject.SendMessage("ResetAllSlot");
                }
                else {
                    Debug.Log("--tab break");
                    return;
                }
            }

            tempTabView = TabView.Hero;
            // The hero panel may not exist yet; it is created on first SetTabView for Hero or
            // Trade.
            if (this.panelUnitHero != null) {
                UnitMenuHeroManager menuHeroMgr = this.panelUnitHero.GetComponent<UnitMenuHeroManager>();
                menuHeroMgr.SetHeroUIMode(UnitMenuHeroManager.HeroUIMod.List);
            }

            this.sprHeroArrow.SetActive(true);
            this.sprUnitArrow.SetActive(false);
            this.sprCombineArrow.SetActive(false);
        }
        else if (sender.name == "Tab2Soldier") {
            tempTabView = TabView.Soldier;
            this.sprHeroArrow.SetActive(false);
            this.sprUnitArrow.SetActive(true);
            this.sprCombineArrow.SetActive(false);
        }
        else {
            tempTabView = TabView.Trade;
            this.sprHeroArrow.SetActive(false);
            this.sprUnitArrow.SetActive(false);
            this.sprCombineArrow.SetActive(true);
        }

        // SetTabView runs only on a real change. Clicking the current tab only updates the arrows,
        // and for Hero it also resets the hero UI mode to List.
        if (this.selectedTabView != tempTabView) {
            this.selectedTabView = tempTabView;
            this.SetTabView(this.selectedTabView);
        }
    }

    /// <summary>
    /// Hero의 탭 지정.
    /// </summary>
    /// <param name="sender">Sender.</param>
    void TabHeroDataMenuClicked(GameObject sender) {


        // Needs the hero panel, since the hero detail tabs belong to it. The click sound plays
        // even when the name matches none of the tabs.
        UnitMenuHeroManager menuHeroMgr = this.panelUnitHero.GetComponent<UnitMenuHeroManager>();
        this.mapUIMgr.PlaySound(MapSound.EFT_016_BUTTON);

        if (sender.name == "Tab1Status") {
            menuHeroMgr.selectedTabView = UnitMenuHeroManager.TabView.Status;
            this.sprStatusArrow.SetActive(true);
            this.sprItemArrow.SetActive(false);
            this.sprSkillArrow.SetActive(false);
        }
        else if (sender.name == "Tab2Item") {
            menuHeroMgr.selectedTabView = UnitMenuHeroManager.TabView.Item;
            this.sprStatusArrow.SetActive(false);
            this.sprItemArrow.SetActive(true);
            this.sprSkillArrow.SetActive(false);
        }
        else if (sender.name == "Tab3Skill") {
            menuHeroMgr.selectedTabView = UnitMenuHeroManager.TabView.Skill;
            this.sprStatusArrow.SetActive(false);
            this.sprItemArrow.SetActive(false);
            this.sprSkillArrow.SetActive(true);
        }

        // Runs for every click. An unknown sender name leaves the manager's current tab in place
        // and shows it again.
        menuHeroMgr.SetTabView(menuHeroMgr.selectedTabView);



    }

    /// <summary>
    /// 영웅 Detail Tab 선택.
    /// </summary>
    public void SetTabHeroDataMenu(UnitMenuHeroManager.TabView tab_view){

        if(tab_view == UnitMenuHeroManager.TabView.Status){
            this.sprStatusArrow.SetActive(true);
            this.sprItemArrow.SetActive(false);
            this.sprSkillArrow.SetActive(false);

            this.tab1Status.GetComponent<UICheckbox>().isChecked = true;
            this.tab2Item.GetComponent<UICheckbox>().isChecked = false;
            this.tab3Skill.GetComponent<UICheckbox>().isChecked = false;
        }else if(tab_view == UnitMenuHeroManager.TabView.Item){
            this.sprStatusArrow.SetActive(false);
            this.sprItemArrow.SetActive(true);
            this.sprSkillArrow.SetActive(false);

            this.tab1Status.GetComponent<UICheckbox>().isChecked = false;
            this.tab2Item.GetComponent<UICheckbox>().isChecked = true;
            this.tab3Skill.GetComponent<UICheckbox>().isChecked = false;
        }else if(tab_view == UnitMenuHeroManager.TabView.Skill){
            this.sprStatusArrow.SetActive(false);
            this.sprItemArrow.SetActive(false);
            this.sprSkillArrow.SetActive(true);

            this.tab1Status.GetComponent<UICheckbox>().isChecked = false;
            this.tab2Item.GetComponent<UICheckbox>().isChecked = false;
            this.tab3Skill.GetComponent<UICheckbox>().isChecked = true;
        }
    }


    /// <summary>
    /// Any sender other than Tab1Grade counts as the level sort. The list is rebuilt only when the
    /// sort type actually changes, so a repeated click only refreshes the arrows. The hero panel
    /// must exist.
    /// </summary>
    void TabHeroSortClicked(GameObject sender) {

        Debug.Log("---TabHeroSortClicked-combine");
        //상단 tab UI
        if (sender.name == "Tab1Grade") {
            this.sprGradeArrow.SetActive(true);
            this.sprLevelArrow.SetActive(false);

            UnitMenuHeroManager menuHeroMgr = this.panelUnitHero.GetComponent<UnitMenuHeroManager>();
            if (menuHeroMgr.curListType != UnitMenuHeroManager.SortType.NormalGrade) {
                menuHeroMgr.SetHeroList(UnitMenuHeroManager.SortType.NormalGrade);
            }
        }
        else {
            this.sprGradeArrow.SetActive(false);
            this.sprLevelArrow.SetActive(true);

            UnitMenuHeroManager menuHeroMgr = this.panelUnitHero.GetComponent<UnitMenuHeroManager>();
            if (menuHeroMgr.curListType != UnitMenuHeroManager.SortType.NormalLevel) {
                menuHeroMgr.SetHeroList(UnitMenuHeroManager.SortType.NormalLevel);
            }
        }


        this.mapUIMgr.PlaySound(MapSound.EFT_016_BUTTON);
    }

    /// <summary>
    /// 영웅,병사,조합 - 취소버튼
    /// </summary>
    /// <param name="sender">Sender.</param>
    void PopupSelectBtnClicked(GameObject sender) {
        // The popup button's parent holds the PopupSelectManager. For the lost-trade prompt, only
        // a button tagged "0" goes on to CloseTrade. Every button, and every other message, just
        // destroys the popup's uiRoot. The Escape path passes BtnCancel here.
        GameObject popupObject = sender.transform.parent.gameObject;
        PopupSelectManager popupMgr = popupObject.GetComponent<PopupSelectManager>();
        if (popupMgr.msgId == MsgId.MsgLostTrade) {
            if (sender.tag == "0") {
                this.CloseTrade();
            }
        }
        Destroy(popupMgr.uiRoot);
    }

}
