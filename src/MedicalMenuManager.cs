/*
 * Runs a hero "medical" menu. Owned heroes appear as a scrollable card grid; the player can heal
 * one hero for gold, heal every hero for a fixed star price, sell heroes, buy more hero slots, or
 * open a per-hero detail view. Awake finds child objects by name and points NGUI button messages
 * at the handler methods here. Start fills the labels and builds the grid through SetHeroList,
 * which sorts UserData.Instance.myHeroes in place and rebuilds every card so that card name i
 * equals list index i. Each purchase, heal or sale is confirmed through PopupSelectBtnClicked,
 * which changes the local data first and then reports it with NetworkManager commands; a sale is
 * finished in CallbackCmd010SaleHero. Update copies currency changes into the labels every frame
 * and maps the Escape key onto closing the top-most popup or view.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Meant to sit on a menu root with BaseTopPanel, TopPanel, HeroDataPanel, Anchor and AnchorBottom
/// children. Awake dereferences the results of its name lookups, so those children and their named
/// buttons must exist.
/// </summary>
public class MedicalMenuManager : MonoBehaviour
{
    // 치료 1회당 더해지는 별 수
    private const int CURE_HERO_PRICE_STAR = 5;

    /// <summary>
    /// Gold amounts per ten-level band; they are the same figures GetCost adds as its base cost (10
    /// up to level 10, then 50, 100, 200 and 300).
    /// </summary>
    private enum CureGold
    {
        Gold1 = 10,
        Gold2 = 50,
        Gold3 = 100,
        Gold4 = 200,
        Gold5 = 300,
        None = 0
    }

    // sort type
    public enum SortType
    {
        /// <summary>
        /// In InitHeroCards, NormalGrade selects UserMyHeroSortByGrade and NormalLevel selects
        /// UserMyHeroSortByLevel.
        /// </summary>
        NormalGrade, NormalLevel
    }

    private GameObject panelMenu;
    private GameObject sprSlot;
    private GameObject lblHeroName;
    private GameObject lblHeroHp;
    private GameObject lblHeroMp;
    private GameObject lblHeroExp;
    private GameObject lblUseGold;
    private GameObject lblUseStar;
    private GameObject btnCure;
    private GameObject btnAllCure;

    private GameObject panelBaseBottom;
    private GameObject panelHeroSortTab;
    private GameObject sprGradeArrow;
    private GameObject sprLevelArrow;

    /// <summary>
    /// MenuCloseClicked reads this panel's active flag to tell whether the hero detail view is
    /// open.
    /// </summary>
    public GameObject panelHeroDataTab;
    private GameObject sprStatusArrow;
    private GameObject sprItemArrow;
    private GameObject sprSkillArrow;

    private GameObject btnHeroPlus;
    private GameObject btnHeroSale;
    private GameObject lblHeroNum;

    private GameObject anchor;
    /// <summary>
    /// Root of the instantiated hero list prefab. ClearHeroCardList destroys it and InitHeroCards
    /// replaces it on every rebuild.
    /// </summary>
    private Transform panelHeroList;
    private GameObject panelScroll;
    private GameObject rootScrollGrid;

    private GameObject panelScrollTop;
    private GameObject sprScrollTopArrowL;
    private GameObject sprScrollTopArrowR;

    private GameObject panelHeroData;
    /// <summary>
    /// Created once by ScrollCardInfoClicked and reused each time the detail view opens again.
    /// </summary>
    private GameObject panelUnitHeroObject;

    private GameObject lblGold;
    private GameObject lblStar;

    /// <summary>
    /// Starts at -1 so the first Update writes both currency labels, as long as the user's gold and
    /// star values are never -1.
    /// </summary>
    private int oldGold = -1;
    private int oldStar = -1;

    /// <summary>
    /// Holds the card Transforms in creation order, so a card's position in this list equals its
    /// name and its myHeroes index.
    /// </summary>
    private ArrayList itemCardList = new ArrayList();

    public SortType curSortType = SortType.NormalGrade;

    /// <summary>
    /// Stores the picked hero as an object reference, not an index. It therefore still points at
    /// the same hero after the list is re-sorted or rebuilt, and HeroCureClicked recovers the
    /// current index with IndexOf.
    /// </summary>
    private CharacterData cureHeroData = null;
    /// <summary>
    /// Index into UserData.Instance.myHeroes, or -1 for none. ClearHeroCardList resets it on every
    /// rebuild, so code that needs it must read it before any SetHeroList or InitHeroCards call.
    /// </summary>
    public int selectedHeroIndex = -1;
    /// <summary>
    /// The large card shown on the slot for the hero being healed. It is named "cureCard", and the
    /// destroy calls look it up by that name.
    /// </summary>
    private Transform cureCard = null;
    public MapManager mapMgr;
    public MapUIManager mapUIMgr;

    /// <summary>
    /// Shared builder for popup arguments. Each user clears it first, so nothing carries over
    /// between popups.
    /// </summary>
    private System.Text.StringBuilder sb = new System.Text.StringBuilder();

    public bool isHeroSaleMode = false;
    /// <summary>
    /// Set when a sale is confirmed and read later in CallbackCmd010SaleHero, which uses it to
    /// rebuild the gold total from before the sale for the log.
    /// </summary>
    private int sellHeroPrice = 0;

    /// <summary>
    /// Stays non-null after the detail view is first opened. Update's Escape handling branches on
    /// that.
    /// </summary>
    private Transform panelUnitHero = null;

    /// <summary>
    /// Drops every cached reference and empties the card list, then asks Unity to unload unused
    /// assets and runs a full garbage collection. Clear here only empties the list; this method
    /// destroys no card objects.
    /// </summary>
    void OnDestroy()
    {
        panelMenu = null;
        sprSlot = null;
        lblHeroName = null;
        lblHeroHp = null;
        lblHeroMp = null;
        lblHeroExp = null;
        lblUseGold = null;
        lblUseStar = null;
        btnCure = null;
        btnAllCure = null;

        panelBaseBottom = null;
        panelHeroSortTab = null;
        sprGradeArrow = null;
        sprLevelArrow = null;

        panelHeroDataTab = null;
        sprStatusArrow = null;
        sprItemArrow = null;
        sprSkillArrow = null;

        btnHeroPlus = null;
        btnHeroSale = null;
        lblHeroNum = null;

        anchor = null;
        panelScroll = null;
        rootScrollGrid = null;

        panelScrollTop = null;
        sprScrollTopArrowL = null;
        sprScrollTopArrowR = null;

        panelHeroData = null;
        panelUnitHeroObject = null;

        lblGold = null;
        lblStar = null;

        cureHeroData = null;

        mapMgr = null;
        mapUIMgr = null;

        cureCard = null;
        panelHeroList = null;
        panelUnitHero = null;

        if (itemCardList != null)
        {
            itemCardList.Clear();
        }
        itemCardList = null;

        if (sb != null)
            sb.Remove(0, sb.Length);
        sb = null;

        // References are nulled first so that assets held only through this component can be
        // counted as unused by UnloadUnusedAssets.
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }

    #region // initialize, event

    /// <summary>
    /// GameObject.Find only returns active objects, so the scene objects named "Map Manager" and
    /// "Map Main UI" must be active when this menu wakes. The remaining lookups search within this
    /// menu's own hierarchy.
    /// </summary>
    void Awake()
    {
        mapMgr = GameObject.Find("Map Manager").GetComponent<MapManager>();
        mapUIMgr = GameObject.Find("Map Main UI").GetComponent<MapUIManager>();

        // init components.
        GameObject panelBaseTop = Utility.FindGameObject(gameObject, "BaseTopPanel");
        // Currency labels live in the top bar. Start writes them once, and Update rewrites them
        // whenever the tracked totals change.
        lblGold = Utility.FindGameObject(panelBaseTop, "LblGold");
        lblStar = Utility.FindGameObject(panelBaseTop, "LblStar");

        // TopPanel holds the cure area: the slot where the picked hero's card is placed, the hero
        // stat labels, the two cost labels and both cure buttons.
        panelMenu = Utility.FindGameObject(gameObject, "TopPanel");
        sprScrollTopArrowL = Utility.FindGameObject(panelMenu, "SprLeftArrow");
        sprScrollTopArrowR = Utility.FindGameObject(panelMenu, "SprRightArrow");
        sprSlot = Utility.FindGameObject(panelMenu, "SprSlot");
        lblHeroName = Utility.FindGameObject(panelMenu, "LblHeroName");
        lblHeroHp = Utility.FindGameObject(panelMenu, "LblHeroHpNum");
        lblHeroMp = Utility.FindGameObject(panelMenu, "LblHeroMpNum");
        lblHeroExp = Utility.FindGameObject(panelMenu, "LblHeroExpNum");
        lblUseGold = Utility.FindGameObject(panelMenu, "LblCostGold");
        lblUseStar = Utility.FindGameObject(panelMenu, "LblCostStar");
        btnCure = Utility.FindGameObject(panelMenu, "BtnCure");
        btnAllCure = Utility.FindGameObject(panelMenu, "BtnAllCure");

        panelHeroData = Utility.FindGameObject(gameObject, "HeroDataPanel");
        anchor = Utility.FindGameObject(gameObject, "Anchor");
        GameObject anchorBottom = Utility.FindGameObject(gameObject, "AnchorBottom");

        // The bottom anchor carries two tab strips that take turns being visible: sort tabs for
        // the list, and status, item and skill tabs for the detail view.
        panelBaseBottom = Utility.FindGameObject(anchorBottom, "BottomPanel");
        panelHeroSortTab = Utility.FindGameObject(anchorBottom, "HeroSortTabPanel");
        sprGradeArrow = Utility.FindGameObject(panelHeroSortTab, "Tab1GradeArrow");
        sprLevelArrow = Utility.FindGameObject(panelHeroSortTab, "Tab2LevelArrow");

        btnHeroPlus = Utility.FindGameObject(panelHeroSortTab, "BtnHeroPlus");
        btnHeroSale = Utility.FindGameObject(panelHeroSortTab, "BtnHeroSale");
        lblHeroNum = Utility.FindGameObject(panelHeroSortTab, "LblHeroNum");

        panelHeroDataTab = Utility.FindGameObject(anchorBottom, "HeroDataTabPanel");
        sprStatusArrow = Utility.FindGameObject(panelHeroDataTab, "Tab1StatusArrow");
        sprItemArrow = Utility.FindGameObject(panelHeroDataTab, "Tab2ItemArrow");
        sprSkillArrow = Utility.FindGameObject(panelHeroDataTab, "Tab3SkillArrow");

        // set events.
        UIButtonMessage tMessage = btnHeroPlus.GetComponent<UIButtonMessage>();
        // Each button gets this object as its target plus the name of a handler. NGUI's
        // UIButtonMessage calls that method by name on click and passes the button object, which
        // is why the shared handlers below tell buttons apart by sender.name.
        tMessage.target = gameObject;
        tMessage.functionName = "HeroPlusClicked";

        GameObject objBtnClose = Utility.FindGameObject(panelBaseTop, "BtnClose");
        tMessage = objBtnClose.GetComponent<UIButtonMessage>();
        tMessage.target = gameObject;
        tMessage.functionName = "MenuCloseClicked";

        // Both sort tabs call the same handler, which uses the tab's name to pick the grade or
        // level order.
        GameObject objTab1Grade = Utility.FindGameObject(panelHeroSortTab, "Tab1Grade");
        tMessage = objTab1Grade.GetComponent<UIButtonMessage>();
        tMessage.target = gameObject;
        tMessage.functionName = "TabHeroSortClicked";

        GameObject objTab2Level = Utility.FindGameObject(panelHeroSortTab, "Tab2Level");
        tMessage = objTab2Level.GetComponent<UIButtonMessage>();
        tMessage.target = gameObject;
        tMessage.functionName = "TabHeroSortClicked";

        tMessage = btnHeroSale.GetComponent<UIButtonMessage>();
        tMessage.target = gameObject;
        tMessage.functionName = "HeroSaleModeClicked";

        // All three detail tabs share TabHeroDataMenuClicked and are told apart by name in the
        // same way.
        GameObject objTab1Status = Utility.FindGameObject(panelHeroDataTab, "Tab1Status");
        tMessage = objTab1Status.GetComponent<UIButtonMessage>();
        tMessage.target = gameObject;
        tMessage.functionName = "TabHeroDataMenuClicked";

        GameObject objTab2Item = Utility.FindGameObject(panelHeroDataTab, "Tab2Item");
        tMessage = objTab2Item.GetComponent<UIButtonMessage>();
        tMessage.target = gameObject;
        tMessage.functionName = "TabHeroDataMenuClicked";

        GameObject objTab3Skill = Utility.FindGameObject(panelHeroDataTab, "Tab3Skill");
        tMessage = objTab3Skill.GetComponent<UIButtonMessage>();
        tMessage.target = gameObject;
        tMessage.functionName = "TabHeroDataMenuClicked";

        // The cure buttons only open confirmation popups. The actual healing happens in
        // PopupSelectBtnClicked after the player confirms.
        tMessage = btnCure.GetComponent<UIButtonMessage>();
        tMessage.target = gameObject;
        tMessage.functionName = "HeroCureClicked";

        tMessage = btnAllCure.GetComponent<UIButtonMessage>();
        tMessage.target = gameObject;
        tMessage.functionName = "HeroAllCureClicked";
    }

    /// <summary>
    /// Sets the first state of the menu. Currency labels are filled, the grade sort is marked, the
    /// cure area shows placeholders, the grid is built in grade order, and the list view is shown
    /// while the detail view stays hidden.
    /// </summary>
    void Start()
    {
        this.lblGold.GetComponent<UILabel>().text = Utility.ReturnCommaNum(UserData.Instance.getUserGold());
        this.lblStar.GetComponent<UILabel>().text = Utility.ReturnCommaNum(UserData.Instance.getUserStar());

        this.sprGradeArrow.SetActive(true);
        this.sprLevelArrow.SetActive(false);

        // With -1 the labels show "--" and a gold cost of "0" until a hero is picked.
        this.SetHeroData(-1);
        // Builds the grid in grade order. This matches the grade arrow switched on just above and
        // curSortType's starting value.
        this.SetHeroList(SortType.NormalGrade);

        this.panelMenu.SetActive(true);
        this.panelBaseBottom.SetActive(true);
        this.panelHeroSortTab.SetActive(true);

        // The list panel exists by now because SetHeroList built it. cureCard is only non-null if
        // a hero was already picked.
        if (this.panelHeroList != null) this.panelHeroList.gameObject.SetActive(true);
        if (this.cureCard != null) this.cureCard.gameObject.SetActive(true);

        this.panelHeroData.SetActive(false);
        this.panelHeroDataTab.SetActive(false);

        this.sprScrollTopArrowL.SetActive(false);
        this.sprScrollTopArrowR.SetActive(false);

        // Brings the sale button sprites and the per-card sale overlays in line with
        // isHeroSaleMode.
        this.UpdateHeroSaleButton();
        this.UpdateHeroNum();
    }

    /// <summary>
    /// Each frame, rewrites a currency label only when its tracked total differs from the cached
    /// value, then handles the Escape key.
    /// </summary>
    void Update()
    {
        // 금 변경
        if (UserData.Instance.changedUserGold != oldGold)
        {
            // Update formats with GetMoneyFormatString, while Start writes the first value with
            // ReturnCommaNum; any change replaces the Start text.
            lblGold.GetComponent<UILabel>().text = Utility.GetMoneyFormatString(UserData.Instance.changedUserGold);
            oldGold = UserData.Instance.changedUserGold;
        }
        // 별 변경
        if (UserData.Instance.changedUserStar != oldStar)
        {
            lblStar.GetComponent<UILabel>().text = Utility.GetMoneyFormatString(UserData.Instance.changedUserStar);
            oldStar = UserData.Instance.changedUserStar;
        }

        // Escape is ignored unless both NetworkManager.CheckNet() and NetLoad.isNetLoad are false.
        if (!NetworkManager.CheckNet() && !NetLoad.isNetLoad)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                // Checks run in priority order: an open alert, then an open select popup, then a
                // MainReward object, which swallows the key. Only after those does Escape act on
                // the menu itself. Popups are found by their instantiated clone names.
                if (GameObject.Find("PopupAlert(Clone)") != null)
                {
                    // Acts as if BtnOk were pressed. For the login-quit and free-message alerts,
                    // that quits the application.
                    this.PopupAlertBtnClicked(Utility.FindGameObject(GameObject.Find("PopupAlert(Clone)"), "BtnOk"));
                }
                else if (GameObject.Find("PopupSelect(Clone)") != null)
                {
                    // Acts as if BtnCancel were pressed. The cancel path of the CMD010
                    // network-error popup quits the application.
                    this.PopupSelectBtnClicked(Utility.FindGameObject(GameObject.Find("PopupSelect(Clone)"), "BtnCancel"));
                }
                else if (GameObject.Find("MainReward") != null)
                {
                    return;
                }

                else
                {
                    // Sale mode is left first, before any view is closed.
                    if (this.isHeroSaleMode == true)
                    {
                        this.CloseSaleMode();
                    }
                    else if (this.panelUnitHero != null)
                    {
                        // In the detail view, Escape first closes an open item list on the Item
                        // tab or an open skill info popup on the Skill tab. Otherwise it calls
                        // MenuCloseClicked, which returns to the list if the detail view is active
                        // and closes the whole menu if it is not.
                        UnitMenuHeroManager unitHeroMgr = panelUnitHero.GetComponent<UnitMenuHeroManager>();
                        if (unitHeroMgr.selectedTabView == UnitMenuHeroManager.TabView.Status)
                        {
                            this.MenuCloseClicked();
                        }
                        else if (unitHeroMgr.selectedTabView == UnitMenuHeroManager.TabView.Item)
                        {
                            if (unitHeroMgr.IsHeroItemList() == true)
                            {
                                unitHeroMgr.HidePopupItemList();
                            }
                            else
                            {
                                this.MenuCloseClicked();
                            }
                        }
                        else
                        {
                            if (unitHeroMgr.IsHeroSkillInfo() == true)
                            {
                                unitHeroMgr.HidePopupSkillInfo();
                            }
                            else
                            {
                                this.MenuCloseClicked();
                            }
                        }
                    }
                    else
                    {
                        this.MenuCloseClicked();
                    }
                }
            }
        }
    }


    #endregion

    #region // - common

    /// <summary>
    /// Rebuilds the whole grid. It sorts myHeroes in place, destroys the old list, then creates
    /// cards in three kinds: a filled card for each owned hero, an empty but visible card for each
    /// free slot below the hero limit, and invisible filler cards up to the rounded count. Each
    /// card is named with its index so click handlers can map it back to myHeroes.
    /// </summary>
    private void InitHeroCards(SortType list_type)
    {
        Debug.Log("----init hero card");

        // The sort type is stored before sorting so that later rebuilds (cure, sale, slot
        // purchase) keep the same order.
        this.curSortType = list_type;
        if (list_type == SortType.NormalLevel)
        {
            UserData.Instance.UserMyHeroSortByLevel();
        }
        else
        {
            UserData.Instance.UserMyHeroSortByGrade();
        }

        // Clearing also sets selectedHeroIndex to -1, because the new sort can move heroes to
        // different indices.
        this.ClearHeroCardList();

        GameObject objList = Instantiate(Utility.GetTownPrefab("Medical/MedicalMenuHeroList"), Vector3.zero, Quaternion.identity) as GameObject;
        this.panelHeroList = objList.transform;
        this.panelHeroList.parent = this.anchor.transform;
        // Placed at z -5 under the anchor, the same local offset the detail view uses in
        // ScrollCardInfoClicked.
        this.panelHeroList.localPosition = new Vector3(0f, 0f, -5f);
        this.panelHeroList.localScale = new Vector3(1f, 1f, 1f);

        this.panelScroll = Utility.FindGameObject(panelHeroList.gameObject, "ScrollPanel");

        this.rootScrollGrid = Utility.FindGameObject(panelScroll, "UIGrid");
        int heroLimit = UserData.Instance.GetHeroLimit();

        int cardCreateCount = UserData.Instance.GetHeroLimit();

        // If the limit is a multiple of 5 it is used as the card count; otherwise the count
        // becomes (limit / 4 + 1) * 4 with integer division. For example, a limit of 20 gives 20
        // cards, and a limit of 22 gives (5 + 1) * 4 = 24 cards, two of them invisible filler.
        if ((cardCreateCount % 5) != 0)
        {
            cardCreateCount = (UserData.Instance.GetHeroLimit() / 4 + 1) * 4;
        }

        for (int i = 0; i < cardCreateCount; i++)
        {
            GameObject objCard = Instantiate(Utility.GetTownPrefab("Unit/UnitMenuHeroListItem"), Vector3.zero, Quaternion.identity) as GameObject;
            Transform panelCard = objCard.transform;

            panelCard.transform.parent = this.rootScrollGrid.transform;
            panelCard.localPosition = new Vector3(0f, 0f, 0f);
            panelCard.localScale = new Vector3(1f, 1f, 1f);

            UISprite sprite;

            // Cards below heroLimit show either a hero or an empty slot. Cards at or above it take
            // the transparent filler branch.
            if (i < heroLimit)
            {
                if (i < UserData.Instance.myHeroes.Count)
                {
                    // A click on the card root reaches ScrollCardClicked, which parses the card's
                    // name (set to i below) as the hero index.
                    UIButtonMessage tMessage = panelCard.GetComponent<UIButtonMessage>();
                    tMessage.target = gameObject;
                    tMessage.functionName = "ScrollCardClicked";

                    GameObject objAniPanel = Utility.FindGameObject(panelCard.gameObject, "AniPanel");
                    // Resets the animation panel to unit scale, so each new card starts unscaled
                    // whatever scale the prefab saved.
                    Vector3 aniScale = objAniPanel.transform.localScale;
                    aniScale.x = 1f;
                    aniScale.y = 1f;
                    aniScale.z = 1f;
                    objAniPanel.transform.localScale = aniScale;

                    GameObject objFaceAni = Utility.FindGameObject(panelCard.gameObject, "SprFaceAni");
                    sprite = objFaceAni.GetComponent<UISprite>();
                    // Looks up the atlas and sprite prefix in the hero-name table by nameId and
                    // shows frame "0" of the face animation.
                    sprite.atlas = Utility.GetTownCardAtlas(Xmls.Instance.heroNames[UserData.Instance.myHeroes[i].nameId].faceAniAtlas);
                    sprite.spriteName = Xmls.Instance.heroNames[UserData.Instance.myHeroes[i].nameId].faceAniSpritePrefixName + "0";
                    sprite.MakePixelPerfect();

                    sprite = Utility.FindGameObject(panelCard.gameObject, "SprTypeColor").GetComponent<UISprite>();
                    sprite.spriteName = Xmls.Instance.heroNames[UserData.Instance.myHeroes[i].nameId].listGuideColorType;
                    sprite.MakePixelPerfect();

                    sprite = Utility.FindGameObject(panelCard.gameObject, "SprTypeBg").GetComponent<UISprite>();
                    sprite.spriteName = Xmls.Instance.heroNames[UserData.Instance.myHeroes[i].nameId].listColorType;
                    sprite.MakePixelPerfect();

                    sprite = Utility.FindGameObject(panelCard.gameObject, "SprGrade").GetComponent<UISprite>();
                    // The grade sprite name is built by appending the hero's grade number to a
                    // fixed prefix.
                    sprite.spriteName = "ui_unit_sellectcard_rank_" + UserData.Instance.myHeroes[i].grade;
                    sprite.MakePixelPerfect();

                    sprite = Utility.FindGameObject(panelCard.gameObject, "SprClassIcon").GetComponent<UISprite>();
                    // Maps typeId 0 to 5 onto one colored icon each. Any other typeId leaves the
                    // prefab's own sprite name in place.
                    if (UserData.Instance.myHeroes[i].typeId == 0) sprite.spriteName = "ui_starshop_sicon_set_pink";
                    if (UserData.Instance.myHeroes[i].typeId == 1) sprite.spriteName = "ui_starshop_sicon_set_yellow";
                    if (UserData.Instance.myHeroes[i].typeId == 2) sprite.spriteName = "ui_starshop_sicon_set_blue";
                    if (UserData.Instance.myHeroes[i].typeId == 3) sprite.spriteName = "ui_starshop_sicon_set_red";
                    if (UserData.Instance.myHeroes[i].typeId == 4) sprite.spriteName = "ui_starshop_sicon_set_purple";
                    if (UserData.Instance.myHeroes[i].typeId == 5) sprite.spriteName = "ui_starshop_sicon_set_green";
                    sprite.MakePixelPerfect();

                    // Shrinks the icon to 66% after MakePixelPerfect has set its native size;
                    // doing it in the opposite order would undo the shrink.
                    Vector3 iconSize = sprite.transform.localScale;
                    iconSize.x = iconSize.x * 0.66f;
                    iconSize.y = iconSize.y * 0.66f;
                    sprite.transform.localScale = iconSize;

                    Utility.FindGameObject(panelCard.gameObject, "LblLevel").GetComponent<UILabel>().text = "" + UserData.Instance.myHeroes[i].level;

                    GameObject objHpSlider = Utility.FindGameObject(panelCard.gameObject, "ProgHp");
                    UISlider slider = objHpSlider.GetComponent<UISlider>();
                    slider.sliderValue = UserData.Instance.myHeroes[i].hp / UserData.Instance.myHeroes[i].hpMax;

                    GameObject objExpSlider = Utility.FindGameObject(panelCard.gameObject, "ProgExp");
                    slider = objExpSlider.GetComponent<UISlider>();
                    // Both values are cast to float so the ratio keeps its fraction. For example,
                    // exp 30 of expMax 120 gives a slider value of 0.25.
                    slider.sliderValue = (float)UserData.Instance.myHeroes[i].exp / (float)UserData.Instance.myHeroes[i].expMax;

                    UILabel lblGold = Utility.FindGameObject(panelCard.gameObject, "LblGold").GetComponent<UILabel>();
                    // The gold figure on the card is the hero's sale price from
                    // CharacterData.GetPrice, the same value SaleHeroClicked offers and the sale
                    // confirmation credits.
                    lblGold.text = Utility.ReturnCommaNum(CharacterData.GetPrice(UserData.Instance.myHeroes[i].level, UserData.Instance.myHeroes[i].grade));


                    sprite = Utility.FindGameObject(panelCard.gameObject, "SprBg").GetComponent<UISprite>();
                    // The background shows whether the hero is unplaced, placed for attack, or
                    // (for any other usedType) placed elsewhere.
                    if (UserData.Instance.myHeroes[i].usedType == CodeDefine.BTLPOS_NONE)
                    {
                        sprite.spriteName = "ui_unit_sellectcard_base";
                    }
                    else if (UserData.Instance.myHeroes[i].usedType == CodeDefine.BTLPOS_ATTACK)
                    {
                        sprite.spriteName = "ui_unit_sellectcard_usebase_att";
                    }
                    else
                    {
                        sprite.spriteName = "ui_unit_sellectcard_usebase_dfe";
                    }
                    sprite.alpha = 1f;

                    // ScrollCardInfoClicked reads the name of BtnInfo's parent, so this button
                    // must stay a direct child of the card root.
                    GameObject objBtnInfo = Utility.FindGameObject(panelCard.gameObject, "BtnInfo");
                    tMessage = objBtnInfo.GetComponent<UIButtonMessage>();
                    tMessage.target = gameObject;
                    tMessage.functionName = "ScrollCardInfoClicked";

                    GameObject objInfoBg = Utility.FindGameObject(objBtnInfo, "Background");
                    objInfoBg.GetComponent<UISprite>().alpha = 1f;

                    // SaleHeroClicked reads the name of the button's third ancestor, so BtnSaleX
                    // must stay three levels below the card root.
                    GameObject objBtnSaleX = Utility.FindGameObject(panelCard.gameObject, "BtnSaleX");
                    tMessage = objBtnSaleX.GetComponent<UIButtonMessage>();
                    tMessage.target = gameObject;
                    tMessage.functionName = "SaleHeroClicked";

                    // Sale mode is applied when each card is created, so a rebuild during sale
                    // mode keeps the sale overlays showing instead of the HP and EXP bars.
                    if (this.isHeroSaleMode == true)
                    {
                        Utility.FindGameObject(panelCard.gameObject, "SalePanel").SetActive(true);
                        objHpSlider.SetActive(false);
                        objExpSlider.SetActive(false);
                    }
                    else
                    {
                        Utility.FindGameObject(panelCard.gameObject, "SalePanel").SetActive(false);
                        objHpSlider.SetActive(true);
                        objExpSlider.SetActive(true);
                    }
                }
                else
                {
                    // Free slot below the limit. Its hero parts are hidden but its base stays
                    // opaque and its info button shows the off sprite. Disabling SprTypeBg is also
                    // how UpdateHeroSaleButton recognizes an empty card.
                    Utility.FindGameObject(panelCard.gameObject, "SprFaceAni").SetActive(false);
                    Utility.FindGameObject(panelCard.gameObject, "SprTypeColor").SetActive(false);
                    Utility.FindGameObject(panelCard.gameObject, "SprTypeBg").SetActive(false);
                    Utility.FindGameObject(panelCard.gameObject, "SprGrade").SetActive(false);
                    Utility.FindGameObject(panelCard.gameObject, "LblLevel").SetActive(false);
                    Utility.FindGameObject(panelCard.gameObject, "ProgHp").SetActive(false);
                    Utility.FindGameObject(panelCard.gameObject, "ProgExp").SetActive(false);
                    Utility.FindGameObject(panelCard.gameObject, "SprInfoBase").SetActive(false);
                    Utility.FindGameObject(panelCard.gameObject, "SprLevelBase").SetActive(false);
                    Utility.FindGameObject(panelCard.gameObject, "SalePanel").SetActive(false);

                    sprite = Utility.FindGameObject(panelCard.gameObject, "SprBg").GetComponent<UISprite>();
                    sprite.spriteName = "ui_unit_sellectcard_base";
                    sprite.alpha = 1f;

                    GameObject objBtnInfo = Utility.FindGameObject(panelCard.gameObject, "BtnInfo");
                    UIImageButton imgBtn = objBtnInfo.GetComponent<UIImageButton>();
                    imgBtn.normalSprite = "ui_unit_sellectcard_infobt_off";
                    imgBtn.hoverSprite = "ui_unit_sellectcard_infobt_off";
                    imgBtn.pressedSprite = "ui_unit_sellectcard_infobt_off";
                    GameObject objInfoBg = Utility.FindGameObject(objBtnInfo, "Background");
                    objInfoBg.GetComponent<UISprite>().spriteName = "ui_unit_sellectcard_infobt_off";
                    objInfoBg.GetComponent<UISprite>().alpha = 1f;

                    Utility.FindGameObject(panelCard.gameObject, "SprClassIcon").SetActive(false);
                }
            }
            else
            {
                // Card past the hero limit. It is hidden like an empty slot, but its background
                // and info button have alpha 0, so the card is invisible while it still fills a
                // grid cell.
                Utility.FindGameObject(panelCard.gameObject, "SprFaceAni").SetActive(false);
                Utility.FindGameObject(panelCard.gameObject, "SprTypeColor").SetActive(false);
                Utility.FindGameObject(panelCard.gameObject, "SprTypeBg").SetActive(false);
                Utility.FindGameObject(panelCard.gameObject, "SprGrade").SetActive(false);
                Utility.FindGameObject(panelCard.gameObject, "LblLevel").SetActive(false);
                Utility.FindGameObject(panelCard.gameObject, "ProgHp").SetActive(false);
                Utility.FindGameObject(panelCard.gameObject, "ProgExp").SetActive(false);
                Utility.FindGameObject(panelCard.gameObject, "SprInfoBase").SetActive(false);
                Utility.FindGameObject(panelCard.gameObject, "SprLevelBase").SetActive(false);
                Utility.FindGameObject(panelCard.gameObject, "SalePanel").SetActive(false);

                sprite = Utility.FindGameObject(panelCard.gameObject, "SprBg").GetComponent<UISprite>();
                sprite.spriteName = "ui_unit_sellectcard_base";
                sprite.alpha = 0f;

                GameObject objBtnInfo = Utility.FindGameObject(panelCard.gameObject, "BtnInfo");
                UIImageButton imgBtn = objBtnInfo.GetComponent<UIImageButton>();
                imgBtn.normalSprite = "ui_unit_sellectcard_infobt_off";
                imgBtn.hoverSprite = "ui_unit_sellectcard_infobt_off";
                imgBtn.pressedSprite = "ui_unit_sellectcard_infobt_off";
                GameObject objInfoBg = Utility.FindGameObject(objBtnInfo, "Background");
                objInfoBg.GetComponent<UISprite>().spriteName = "ui_unit_sellectcard_infobt_off";
                objInfoBg.GetComponent<UISprite>().alpha = 0f;

                Utility.FindGameObject(panelCard.gameObject, "SprClassIcon").SetActive(false);
            }

            // The name is the index into both itemCardList and myHeroes; every click handler
            // parses it back with int.Parse.
            objCard.name = "" + i;

            this.itemCardList.Add(panelCard);
        }

        // Numbers the tag animations before the grid lays out its children.
        this.UpdateHeroListStateTag();

        UIGrid rootGrid = this.rootScrollGrid.GetComponent<UIGrid>();
        // Reposition arranges the newly parented cards into the grid's layout.
        rootGrid.Reposition();
    }

    /// <summary>
    /// Destroys the card objects from last to first while removing them from the list, then
    /// destroys the list panel and clears the selection index.
    /// </summary>
    private void ClearHeroCardList()
    {
        if (this.itemCardList != null && this.itemCardList.Count > 0)
        {
            for (int i = this.itemCardList.Count - 1; i >= 0; i--)
            {
                Destroy(((Transform)this.itemCardList[i]).gameObject);
                this.itemCardList.RemoveAt(i);
            }
            this.itemCardList.Clear();
        }

        if (this.panelHeroList != null)
        {
            Destroy(panelHeroList.gameObject);
            this.panelHeroList = null;
        }

        // Any rebuild drops the selection index. cureHeroData is not touched here, so the picked
        // hero survives as an object reference.
        this.selectedHeroIndex = -1;
    }

    public void SetHeroList(SortType list_type)
    {
        Debug.Log("medical open set--");
        // Refreshes the heroes' bonus status through UserData before the cards are built from that
        // data.
        UserData.Instance.SetHeroBonusStatus();
        this.InitHeroCards(list_type);
    }

    /// <summary>
    /// Gives each UnitTagAni under the grid an index in the order GetComponentsInChildren returns
    /// them. MenuCloseClicked calls this again when it returns from the detail view.
    /// </summary>
    public void UpdateHeroListStateTag()
    {
        UnitTagAni[] tagAnis = this.rootScrollGrid.GetComponentsInChildren<UnitTagAni>();
        if (tagAnis != null)
        {
            for (int i = 0; i < tagAnis.Length; i++)
            {
                tagAnis[i].SetDataIndex(i);
            }
        }
    }

    /// <summary>
    /// Applies the current selectedHeroIndex to the cure area. With a selection it replaces the
    /// cure card and stores the hero object; without one it clears cureHeroData. It then refreshes
    /// the stat and cost labels.
    /// </summary>
    private void SetHeroFace()
    {
        if (selectedHeroIndex != -1)
        {
            if (cureCard != null)
            {
                // The old cure card is found by name and destroyed before SetHeroCardInfo creates
                // the replacement.
                Destroy(Utility.FindGameObject(gameObject, "cureCard"));
            }

            this.SetHeroCardInfo();

            // Saves the object rather than the index, since the index can change after the next
            // list rebuild.
            this.cureHeroData = UserData.Instance.myHeroes[selectedHeroIndex];
        }
        else
        {
            if (cureHeroData != null)
            {
                Destroy(Utility.FindGameObject(gameObject, "TrainCard"));
                this.cureHeroData = null;
            }
        }

        // With -1, or with cureHeroData null, SetHeroData shows placeholders.
        this.SetHeroData(selectedHeroIndex);
    }

    /// <summary>
    /// Gold cost to heal the hero at selectedHeroIndex: a base set by level band (up to 10, 11 to
    /// 20, 21 to 30, 31 to 40, above 40) plus 1% of missing HP, truncated. For example, level 15
    /// with hpMax 1000 and hp 400 costs 50 + (int)(600 * 0.01) = 56. selectedHeroIndex must be a
    /// valid index; -1 would fail the list lookup.
    /// </summary>
    private int GetCost()
    {
        if (UserData.Instance.myHeroes[selectedHeroIndex].level <= 10)
        {
            return 10 + (int)((UserData.Instance.myHeroes[selectedHeroIndex].hpMax -
                                   UserData.Instance.myHeroes[selectedHeroIndex].hp) * 0.010f);
        }
        else if (UserData.Instance.myHeroes[selectedHeroIndex].level >= 11 &&
                      UserData.Instance.myHeroes[selectedHeroIndex].level <= 20)
        {
            return 50 + (int)((UserData.Instance.myHeroes[selectedHeroIndex].hpMax -
                                   UserData.Instance.myHeroes[selectedHeroIndex].hp) * 0.010f);
        }
        else if (UserData.Instance.myHeroes[selectedHeroIndex].level >= 21 &&
                      UserData.Instance.myHeroes[selectedHeroIndex].level <= 30)
        {
            return 100 + (int)((UserData.Instance.myHeroes[selectedHeroIndex].hpMax -
                                   UserData.Instance.myHeroes[selectedHeroIndex].hp) * 0.010f);
        }
        else if (UserData.Instance.myHeroes[selectedHeroIndex].level >= 31 &&
                      UserData.Instance.myHeroes[selectedHeroIndex].level <= 40)
        {
            return 200 + (int)((UserData.Instance.myHeroes[selectedHeroIndex].hpMax -
                                   UserData.Instance.myHeroes[selectedHeroIndex].hp) * 0.010f);
        }
        else
        {
            return 300 + (int)((UserData.Instance.myHeroes[selectedHeroIndex].hpMax -
                                   UserData.Instance.myHeroes[selectedHeroIndex].hp) * 0.010f);
        }
    }

    #endregion

    #region // - ui set
    /// <summary>
    /// Shows the list panel again and hides both scroll-top arrows.
    /// </summary>
    public void SetHeroUIMode()
    {
        if (this.panelHeroList != null) this.panelHeroList.gameObject.SetActive(true);

        this.sprScrollTopArrowL.SetActive(false);
        this.sprScrollTopArrowR.SetActive(false);
    }
    #endregion

    #region // - btns event

    /// <summary>
    /// Starts a hero slot purchase. It finds the star shop entry whose no is 30 and does nothing if
    /// there is none. It then shows a not-enough-stars popup, a cannot-buy alert once
    /// userHeroSlotPack reaches 50, or a confirmation that PopupSelectBtnClicked handles as
    /// MsgHeroSlotPlus.
    /// </summary>
    private void HeroPlusClicked(GameObject sender)
    {
        // get star shop index
        int starShopIndex = -1;

        for (int i = 0; i < Xmls.Instance.starShop.Length; i++)
        {
            if (Xmls.Instance.starShop[i].no == 30)
            {
                starShopIndex = i;
                break;
            }
        }

        if (starShopIndex != -1)
        {
            // The price is cast to int before it is compared with the user's star total.
            if ((int)Xmls.Instance.starShop[starShopIndex].price > UserData.Instance.getUserStar())
            {
                Strings.ShowPopupSelectMsg(gameObject, MsgId.MsgNoStar);
                this.mapUIMgr.PlaySound(MapSound.EFT_018_ERROR);
            }
            else
            {
                if (UserData.Instance.userHeroSlotPack >= 50)
                {
                    this.sb.Remove(0, this.sb.Length);
                    this.sb.Append(Xmls.Instance.starShop[starShopIndex].name);
                    Strings.ShowPopupAlertMsg(gameObject, MsgId.MsgCannotBuySlotpackItem, sb);
                    this.mapUIMgr.PlaySound(MapSound.EFT_016_BUTTON);
                }
                else
                {
                    this.sb.Remove(0, this.sb.Length);
                    // The formatted price and the entry's explain text are joined with '|' into a
                    // single popup argument.
                    this.sb.AppendFormat("{0}|{1}", Utility.GetMoneyFormatString((int)Xmls.Instance.starShop[starShopIndex].price), Xmls.Instance.starShop[starShopIndex].explainText);
                    Strings.ShowPopupSelectMsg(gameObject, MsgId.MsgHeroSlotPlus, sb);
                    this.mapUIMgr.PlaySound(MapSound.EFT_016_BUTTON);
                }
            }
        }
    }

    /// <summary>
    /// Leaves sale mode without a sound. Update calls it when Escape is pressed.
    /// </summary>
    public void CloseSaleMode()
    {
        this.isHeroSaleMode = false;
        this.UpdateHeroSaleButton();
        this.UpdateHeroNum();
    }

    /// <summary>
    /// Toggles sale mode and updates the button and card overlays. The card list itself is not
    /// rebuilt.
    /// </summary>
    private void HeroSaleModeClicked(GameObject sender)
    {
        if (this.isHeroSaleMode == true)
        {
            this.isHeroSaleMode = false;
        }
        else
        {
            this.isHeroSaleMode = true;
        }

        this.UpdateHeroSaleButton();
        this.UpdateHeroNum();
        this.mapUIMgr.PlaySound(MapSound.EFT_016_BUTTON);
    }

    /// <summary>
    /// Sets the sale button's sprites for the current mode, then walks every UIPanel named
    /// "GuidePanel" under the grid. When the panel's parent has an active SprTypeBg (a filled hero
    /// card), it shows either the sale overlay or the HP and EXP bars. On empty cards it hides all
    /// three.
    /// </summary>
    public void UpdateHeroSaleButton()
    {
        UIImageButton imgBtn = this.btnHeroSale.GetComponent<UIImageButton>();

        if (this.isHeroSaleMode == true)
        {
            imgBtn.normalSprite = "ui_unit_rowtap_button_hero_on";
            imgBtn.hoverSprite = "ui_unit_rowtap_button_hero_on";
            imgBtn.pressedSprite = "ui_unit_rowtap_button_hero_off";

            GameObject objBgSprite = Utility.FindGameObject(this.btnHeroSale, "Background");
            objBgSprite.GetComponent<UISprite>().spriteName = "ui_unit_rowtap_button_hero_on";
            objBgSprite.GetComponent<UISprite>().MakePixelPerfect();

            UIPanel[] getCompoPanels = this.rootScrollGrid.GetComponentsInChildren<UIPanel>();

            for (int i = 0; i < getCompoPanels.Length; i++)
            {
                if (getCompoPanels[i].gameObject.name == "GuidePanel")
                {
                    // An inactive SprTypeBg marks an empty or filler card, because InitHeroCards
                    // disables it only on those.
                    if (Utility.FindGameObject(getCompoPanels[i].gameObject.transform.parent.gameObject, "SprTypeBg").active == true)
                    {
                        Utility.FindGameObject((getCompoPanels[i].gameObject), "SalePanel").SetActive(true);
                        Utility.FindGameObject((getCompoPanels[i].gameObject), "ProgExp").SetActive(false);
                        Utility.FindGameObject((getCompoPanels[i].gameObject), "ProgHp").SetActive(false);
                    }
                    else
                    {
                        Utility.FindGameObject((getCompoPanels[i].gameObject), "SalePanel").SetActive(false);
                        Utility.FindGameObject((getCompoPanels[i].gameObject), "ProgExp").SetActive(false);
                        Utility.FindGameObject((getCompoPanels[i].gameObject), "ProgHp").SetActive(false);
                    }
                }
            }
        }
        else
        {
            imgBtn.normalSprite = "ui_unit_rowtap_button_sell_on";
            imgBtn.hoverSprite = "ui_unit_rowtap_button_sell_on";
            imgBtn.pressedSprite = "ui_unit_rowtap_button_sell_off";

            GameObject objBgSprite = Utility.FindGameObject(this.btnHeroSale, "Background");
            objBgSprite.GetComponent<UISprite>().spriteName = "ui_unit_rowtap_button_sell_on";
            objBgSprite.GetComponent<UISprite>().MakePixelPerfect();

            UIPanel[] getCompoPanels = this.rootScrollGrid.GetComponentsInChildren<UIPanel>();

            for (int i = 0; i < getCompoPanels.Length; i++)
            {
                if (getCompoPanels[i].gameObject.name == "GuidePanel")
                {
                    if (Utility.FindGameObject(getCompoPanels[i].gameObject.transform.parent.gameObject, "SprTypeBg").active == true)
                    {
                        Utility.FindGameObject((getCompoPanels[i].gameObject), "SalePanel").SetActive(false);
                        Utility.FindGameObject((getCompoPanels[i].gameObject), "ProgExp").SetActive(true);
                        Utility.FindGameObject((getCompoPanels[i].gameObject), "ProgHp").SetActive(true);
                    }
                    else
                    {
                        Utility.FindGameObject((getCompoPanels[i].gameObject), "SalePanel").SetActive(false);
                        Utility.FindGameObject((getCompoPanels[i].gameObject), "ProgExp").SetActive(false);
                        Utility.FindGameObject((getCompoPanels[i].gameObject), "ProgHp").SetActive(false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Writes the hero count and the hero limit joined by a dot; 12 heroes with a limit of 20 shows
    /// "12.20".
    /// </summary>
    private void UpdateHeroNum()
    {
        this.lblHeroNum.GetComponent<UILabel>().text = UserData.Instance.myHeroes.Count + "." + UserData.Instance.GetHeroLimit();
    }

    /// <summary>
    /// Closes one level. If the detail view is open, it goes back to the list, resets the detail
    /// view to the Status tab and list-select mode, and re-applies the selected hero to the cure
    /// area. Otherwise it clears the selection, restores the map UI and destroys the menu.
    /// </summary>
    private void MenuCloseClicked()
    {
        this.mapUIMgr.PlaySound(MapSound.EFT_023_BRD_MOVE);

        if (this.panelHeroDataTab.active)
        {
            // This path uses panelUnitHero without a null check; it is set whenever
            // ScrollCardInfoClicked has opened the detail view.
            UnitMenuHeroManager unitHeroMgr = this.panelUnitHero.GetComponent<UnitMenuHeroManager>();
            unitHeroMgr.heroUIActionTarget = gameObject;
            this.SetHeroDataMenu(UnitMenuHeroManager.TabView.Status);

            if (unitHeroMgr.heroUIMod == UnitMenuHeroManager.HeroUIMod.Selected)
            {
                // A detail view opened from a card's info button is in Selected mode. Closing it
                // makes that hero the cure target, using the index set by ScrollCardInfoClicked.
                this.SetHeroFace();
            }
            unitHeroMgr.heroUIMod = UnitMenuHeroManager.HeroUIMod.ListSelect;
            unitHeroMgr.SetHeroUIMode(unitHeroMgr.heroUIMod);

            this.panelMenu.SetActive(true);
            this.panelBaseBottom.SetActive(true);
            this.panelHeroSortTab.SetActive(true);
            if (this.panelHeroList != null) this.panelHeroList.gameObject.SetActive(true);
            if (this.cureCard != null) this.cureCard.gameObject.SetActive(true);

            this.panelHeroData.SetActive(false);
            this.panelHeroDataTab.SetActive(false);

            // Tags are renumbered after the list panel is shown again.
            this.UpdateHeroListStateTag();
        }
        else
        {
            // The selection is cleared before SetHeroData(-1), so the labels end up showing
            // placeholders.
            this.selectedHeroIndex = -1;

            if (cureHeroData != null)
            {
                this.cureHeroData = null;
            }

            if (cureCard != null)
            {
                Destroy(cureCard.gameObject);
            }

            this.SetHeroData(-1);

            // Returns the map to its main menu mode, closes the building info, turns map touch
            // back on and removes the blur.
            mapUIMgr.SetMapUIMod(MapUIManager.MapUIMod.MainMenu);
            mapUIMgr.BdInfoCloseClicked();
            MapManager.isMapTouchActive = true;
            mapMgr.SetMapBlurEffect(false);

            if (this.panelHeroList != null)
            {
                Destroy(panelHeroList.gameObject);
            }

            // Destroying the menu object runs OnDestroy, which releases the cached references.
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Moves the arrow to the clicked tab and rebuilds the list only when the sort order actually
    /// changes. Clicking the active tab again plays the sound without rebuilding.
    /// </summary>
    private void TabHeroSortClicked(GameObject sender)
    {
        if (sender.name == "Tab1Grade")
        {
            this.sprGradeArrow.SetActive(true);
            this.sprLevelArrow.SetActive(false);

            if (this.curSortType != SortType.NormalGrade)
            {
                this.SetHeroList(SortType.NormalGrade);
            }
        }
        else
        {
            this.sprGradeArrow.SetActive(false);
            this.sprLevelArrow.SetActive(true);

            if (this.curSortType != SortType.NormalLevel)
            {
                this.SetHeroList(SortType.NormalLevel);
            }
        }

        this.mapUIMgr.PlaySound(MapSound.EFT_016_BUTTON);
    }

    /// <summary>
    /// The card's name is its myHeroes index. Heroes that are training are refused with an alert.
    /// selectedHeroIndex is updated even then, but cureHeroData keeps the earlier pick, which is
    /// why HeroCureClicked works from cureHeroData.
    /// </summary>
    private void ScrollCardClicked(GameObject sender)
    {
        int clickedIndex = int.Parse(sender.name);
        Debug.Log("Card Name : " + sender.name + ", idx=" + clickedIndex);

        this.selectedHeroIndex = clickedIndex;

        if (UserData.Instance.myHeroes[this.selectedHeroIndex].training)
        {
            Strings.ShowPopupAlertMsg(gameObject, MsgId.MsgHeroAlreadyTraining);
        }
        else
        {
            // Builds the cure card and fills the labels for the clicked hero.
            this.SetHeroFace();

            this.mapUIMgr.PlaySound(MapSound.EFT_016_BUTTON);
        }
    }

    /// <summary>
    /// Opens the detail view for the card that owns the clicked info button. It reuses or creates
    /// the UnitMenuHero panel, passes it the index and this object as action target, loads its item
    /// and skill data, and swaps the visible panels from the list to the detail view.
    /// </summary>
    private void ScrollCardInfoClicked(GameObject sender)
    {
        int clickedIndex = int.Parse(sender.transform.parent.name);
        Debug.Log("Card Name : " + sender.transform.parent.name + ", idx=" + clickedIndex);

        this.selectedHeroIndex = clickedIndex;

        // The detail view prefab is created only once. Later opens re-parent and reposition the
        // same object.
        if (this.panelUnitHeroObject == null)
            this.panelUnitHeroObject = Instantiate(Utility.GetTownPrefab("Unit/UnitMenuHero"), Vector3.zero, Quaternion.identity) as GameObject;

        this.panelUnitHero = this.panelUnitHeroObject.transform;
        this.panelUnitHero.parent = this.anchor.transform;
        this.panelUnitHero.localPosition = new Vector3(0f, 0f, -5f);
        this.panelUnitHero.localScale = new Vector3(1f, 1f, 1f);

        UnitMenuHeroManager unitHeroMgr = this.panelUnitHero.GetComponent<UnitMenuHeroManager>();
        unitHeroMgr.selectedHeroIndex = this.selectedHeroIndex;
        unitHeroMgr.heroUIActionTarget = gameObject;
        unitHeroMgr.heroUIMod = UnitMenuHeroManager.HeroUIMod.Selected;
        unitHeroMgr.SetHeroUIMode(unitHeroMgr.heroUIMod);
        unitHeroMgr.SetHeroItem();
        unitHeroMgr.SetHeroSkillActive();
        unitHeroMgr.SetHeroSkillPassive();
        // After the index, mode and target are set, the item and skill data load, and only then
        // does RefreshCharacterDatas run.
        unitHeroMgr.RefreshCharacterDatas();

        this.mapUIMgr.PlaySound(MapSound.EFT_016_BUTTON);

        // Hides every list-view panel and the cure card. MenuCloseClicked shows them again.
        this.panelMenu.SetActive(false);
        this.panelBaseBottom.SetActive(false);
        this.panelHeroSortTab.SetActive(false);
        if (this.panelHeroList != null) this.panelHeroList.gameObject.SetActive(false);
        if (this.cureCard != null) this.cureCard.gameObject.SetActive(false);

        this.panelHeroData.SetActive(true);
        this.panelHeroDataTab.SetActive(true);
    }

    /// <summary>
    /// Checks that the picked hero is worth healing and affordable before asking for confirmation.
    /// A hero counts as needing care if HP or MP is below maximum or the hero is dead.
    /// </summary>
    private void HeroCureClicked()
    {
        if (this.cureHeroData != null)
        {
            // Recovers the current index of the stored hero, since a list rebuild or a rejected
            // card click may have changed selectedHeroIndex.
            this.selectedHeroIndex = UserData.Instance.myHeroes.IndexOf(this.cureHeroData);
            // Full HP, full MP and alive means there is nothing to heal, so only a notice is
            // shown.
            if (cureHeroData.hp == cureHeroData.hpMax && cureHeroData.mp == cureHeroData.mpMax && !cureHeroData.isDeath)
            {
                Strings.ShowPopupAlertMsg(gameObject, MsgId.MsgHeroCureNotice);
                this.mapUIMgr.PlaySound(MapSound.EFT_018_ERROR);
            }
            else
            {
                // GetCost depends on the selectedHeroIndex just recovered. Confirming MsgHeroCure
                // leads to PopupSelectBtnClicked, which charges the cost and heals.
                if (GetCost() > UserData.Instance.getUserGold())
                {
                    Strings.ShowPopupSelectMsg(gameObject, MsgId.MsgNoGold);
                    this.mapUIMgr.PlaySound(MapSound.EFT_018_ERROR);
                }
                else
                {
                    Strings.ShowPopupSelectMsg(gameObject, MsgId.MsgHeroCure);
                    this.mapUIMgr.PlaySound(MapSound.EFT_016_BUTTON);
                }
            }
        }
        else
        {
            Strings.ShowPopupAlertMsg(gameObject, MsgId.MsgHeroCureNotSelectNotice);
            this.mapUIMgr.PlaySound(MapSound.EFT_018_ERROR);
        }
    }

    /// <summary>
    /// Opens the star-priced heal-all confirmation only if at least one hero has missing HP or MP
    /// or is dead, and only if the user has at least CURE_HERO_PRICE_STAR stars.
    /// </summary>
    private void HeroAllCureClicked()
    {
        bool isHeroCure = false;
        for (int i = 0; i < UserData.Instance.myHeroes.Count; i++)
        {
            if ((UserData.Instance.myHeroes[i].hp != UserData.Instance.myHeroes[i].hpMax || UserData.Instance.myHeroes[i].mp != UserData.Instance.myHeroes[i].mpMax || UserData.Instance.myHeroes[i].isDeath))
            {
                isHeroCure = true;
                break;
            }
        }

        if (isHeroCure)
        {
            // The cost is the fixed star constant and does not depend on how many heroes need
            // care.
            if (CURE_HERO_PRICE_STAR > UserData.Instance.getUserStar())
            {
                Strings.ShowPopupSelectMsg(gameObject, MsgId.MsgNoStar);
                this.mapUIMgr.PlaySound(MapSound.EFT_018_ERROR);
            }
            else
            {
                Strings.ShowPopupSelectMsg(gameObject, MsgId.MsgHeroAllCure);
                this.mapUIMgr.PlaySound(MapSound.EFT_016_BUTTON);
            }
        }
        else
        {
            Strings.ShowPopupAlertMsg(gameObject, MsgId.MsgHeroAllCureNotice);
            this.mapUIMgr.PlaySound(MapSound.EFT_018_ERROR);
        }
    }

    /// <summary>
    /// Creates the large cure card for the hero at selectedHeroIndex and fills in its face
    /// animation, color, grade, level and bars. Callers must destroy any previous card first,
    /// because this method always creates a new one.
    /// </summary>
    private void SetHeroCardInfo()
    {
        // The spawn position is overwritten a few lines later; only the local position set from
        // sprSlot matters.
        GameObject objCureCard = Instantiate(Utility.GetTownPrefab("Unit/HeroListCard"), Vector3.one, Quaternion.identity) as GameObject;
        cureCard = objCureCard.transform;
        cureCard.parent = anchor.transform;
        cureCard.name = "cureCard";
        cureCard.localScale = Vector3.one;
        // Uses the slot sprite's local position with z shifted by -20.
        cureCard.localPosition = new Vector3(sprSlot.transform.localPosition.x, sprSlot.transform.localPosition.y, sprSlot.transform.localPosition.z - 20f);

        UISprite sprite;
        GameObject faceAni = Utility.FindGameObject(cureCard.gameObject, "SprFaceAni");
        sprite = faceAni.GetComponent<UISprite>();
        sprite.atlas = Utility.GetTownCardAtlas(Xmls.Instance.heroNames[UserData.Instance.myHeroes[selectedHeroIndex].nameId].faceAniAtlas);
        sprite.spriteName = Xmls.Instance.heroNames[UserData.Instance.myHeroes[selectedHeroIndex].nameId].faceAniSpritePrefixName + "0";
        sprite.MakePixelPerfect();

        sprite = Utility.FindGameObject(cureCard.gameObject, "SprTypeColor").GetComponent<UISprite>();
        sprite.spriteName = Xmls.Instance.heroNames[UserData.Instance.myHeroes[selectedHeroIndex].nameId].listGuideColorType;
        sprite.MakePixelPerfect();

        sprite = Utility.FindGameObject(cureCard.gameObject, "SprTypeBg").GetComponent<UISprite>();
        sprite.spriteName = Xmls.Instance.heroNames[UserData.Instance.myHeroes[selectedHeroIndex].nameId].listColorType;
        sprite.MakePixelPerfect();

        sprite = Utility.FindGameObject(cureCard.gameObject, "SprGrade").GetComponent<UISprite>();
        sprite.spriteName = "ui_unit_sellectcard_rank_" + UserData.Instance.myHeroes[selectedHeroIndex].grade;
        sprite.MakePixelPerfect();

        Utility.FindGameObject(cureCard.gameObject, "LblLevel").GetComponent<UILabel>().text = "" +
        UserData.Instance.myHeroes[selectedHeroIndex].level;

        Utility.FindGameObject(cureCard.gameObject, "ProgHp").GetComponent<UISlider>().sliderValue =
        UserData.Instance.myHeroes[selectedHeroIndex].hp /
        UserData.Instance.myHeroes[selectedHeroIndex].hpMax;

        Utility.FindGameObject(cureCard.gameObject, "ProgExp").GetComponent<UISlider>().sliderValue =
        UserData.Instance.myHeroes[selectedHeroIndex].mp /
        UserData.Instance.myHeroes[selectedHeroIndex].mpMax;
    }

    /// <summary>
    /// Fills the cure area's name, HP, MP, EXP and gold cost labels from cureHeroData. Both a
    /// non-negative index and a stored hero are required; otherwise it writes placeholders. The
    /// cost comes from GetCost, which reads selectedHeroIndex rather than the index argument, so
    /// selectedHeroIndex must be valid when this branch runs. The star cost label always shows the
    /// constant.
    /// </summary>
    private void SetHeroData(int index)
    {
        if (index != -1 && cureHeroData != null)
        {
            lblHeroName.GetComponent<UISysFontLabel>().Text = Xmls.Instance.heroNames[cureHeroData.nameId].name;
            lblHeroName.GetComponent<UISysFontLabel>().MakePixelPerfect();
            // The values are cast to int before comma formatting, so any fractional part is
            // dropped from the display.
            lblHeroHp.GetComponent<UISysFontLabel>().Text = Utility.ReturnCommaNum((int)cureHeroData.hp) + " / " + Utility.ReturnCommaNum((int)cureHeroData.hpMax);
            lblHeroHp.GetComponent<UISysFontLabel>().MakePixelPerfect();
            lblHeroMp.GetComponent<UISysFontLabel>().Text = Utility.ReturnCommaNum((int)cureHeroData.mp) + " / " + Utility.ReturnCommaNum((int)cureHeroData.mpMax);
            lblHeroMp.GetComponent<UISysFontLabel>().MakePixelPerfect();
            lblHeroExp.GetComponent<UISysFontLabel>().Text = Utility.ReturnCommaNum((int)cureHeroData.exp) + " / " + Utility.ReturnCommaNum((int)cureHeroData.expMax);
            lblHeroExp.GetComponent<UISysFontLabel>().MakePixelPerfect();
            lblUseGold.GetComponent<UILabel>().text = Utility.ReturnCommaNum(GetCost());
            lblUseStar.GetComponent<UILabel>().text = Utility.ReturnCommaNum(CURE_HERO_PRICE_STAR);
        }
        else
        {
            lblHeroName.GetComponent<UISysFontLabel>().Text = "--";
            lblHeroName.GetComponent<UISysFontLabel>().MakePixelPerfect();
            lblHeroHp.GetComponent<UISysFontLabel>().Text = "-- / --";
            lblHeroHp.GetComponent<UISysFontLabel>().MakePixelPerfect();
            lblHeroMp.GetComponent<UISysFontLabel>().Text = "-- / --";
            lblHeroMp.GetComponent<UISysFontLabel>().MakePixelPerfect();
            lblHeroExp.GetComponent<UISysFontLabel>().Text = "-- / --";
            lblHeroExp.GetComponent<UISysFontLabel>().MakePixelPerfect();
            lblUseGold.GetComponent<UILabel>().text = "0";
            lblUseStar.GetComponent<UILabel>().text = Utility.ReturnCommaNum(CURE_HERO_PRICE_STAR);
        }
    }

    /// <summary>
    /// Restores HP and MP to their maximums and clears the death flag for one hero. It then
    /// rebuilds the cure card if a hero is picked, refreshes the labels and list, and reports the
    /// heal to the quest system, five achievements and the sound player.
    /// </summary>
    private void CureHero(int index)
    {
        UserData.Instance.myHeroes[index].hp = UserData.Instance.myHeroes[index].hpMax;
        UserData.Instance.myHeroes[index].mp = UserData.Instance.myHeroes[index].mpMax;
        UserData.Instance.myHeroes[index].isDeath = false;

        // The card is rebuilt so its bars show the restored values.
        if (cureHeroData != null)
        {
            if (cureCard != null)
            {
                Destroy(Utility.FindGameObject(gameObject, "cureCard"));
            }

            SetHeroCardInfo();
        }

        // Must run before SetHeroList, because the rebuild sets selectedHeroIndex to -1 and
        // SetHeroData's cost lookup would then fail. After the heal, GetCost returns only the
        // band's base cost.
        this.SetHeroData(index);
        this.SetHeroList(this.curSortType);

        QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Hero_Cure);

        // Sends a count of one to each of achievements 75 to 79.
        UserData.Instance.UserSendMyAchivement(75, 1);
        UserData.Instance.UserSendMyAchivement(76, 1);
        UserData.Instance.UserSendMyAchivement(77, 1);
        UserData.Instance.UserSendMyAchivement(78, 1);
        UserData.Instance.UserSendMyAchivement(79, 1);

        this.mapUIMgr.PlaySound(MapSound.EFT_057_PRIEST01);
    }

    /// <summary>
    /// Restores HP and MP to their maximums and clears the death flag for every owned hero. It then
    /// drops the picked hero and its card, so the cure area shows placeholders, and rebuilds the
    /// list. Unlike CureHero, it sends no achievement counts.
    /// </summary>
    public void CureAllHero()
    {
        for (int i = 0; i < UserData.Instance.myHeroes.Count; i++)
        {
            UserData.Instance.myHeroes[i].hp = UserData.Instance.myHeroes[i].hpMax;
            UserData.Instance.myHeroes[i].mp = UserData.Instance.myHeroes[i].mpMax;
            UserData.Instance.myHeroes[i].isDeath = false;
        }

        if (cureHeroData != null)
        {
            if (cureCard != null)
            {
                Destroy(Utility.FindGameObject(gameObject, "cureCard"));
            }

            // With cureHeroData null, the SetHeroData call below takes its placeholder branch
            // whatever selectedHeroIndex holds.
            cureHeroData = null;
        }

        this.SetHeroData(selectedHeroIndex);
        this.SetHeroList(this.curSortType);

        QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Hero_Cure);

        this.mapUIMgr.PlaySound(MapSound.EFT_057_PRIEST01);
    }

    /// <summary>
    /// Plays the sound, then maps the tab's name to its TabView. An unknown name only plays the
    /// sound.
    /// </summary>
    private void TabHeroDataMenuClicked(GameObject sender)
    {
        this.mapUIMgr.PlaySound(MapSound.EFT_016_BUTTON);

        if (sender.name == "Tab1Status")
        {
            this.SetHeroDataMenu(UnitMenuHeroManager.TabView.Status);
        }
        else if (sender.name == "Tab2Item")
        {
            this.SetHeroDataMenu(UnitMenuHeroManager.TabView.Item);
        }
        else if (sender.name == "Tab3Skill")
        {
            this.SetHeroDataMenu(UnitMenuHeroManager.TabView.Skill);
        }
    }

    /// <summary>
    /// Records the tab on the detail view's manager, shows the arrow only under that tab, then lets
    /// the manager switch its content. panelUnitHero must already exist, so this only works after
    /// ScrollCardInfoClicked.
    /// </summary>
    private void SetHeroDataMenu(UnitMenuHeroManager.TabView tabId)
    {
        UnitMenuHeroManager unitHeroMgr = this.panelUnitHero.GetComponent<UnitMenuHeroManager>();
        unitHeroMgr.selectedTabView = tabId;

        if (tabId == UnitMenuHeroManager.TabView.Status)
        {
            this.sprStatusArrow.SetActive(true);
            this.sprItemArrow.SetActive(false);
            this.sprSkillArrow.SetActive(false);
        }
        else if (tabId == UnitMenuHeroManager.TabView.Item)
        {
            this.sprStatusArrow.SetActive(false);
            this.sprItemArrow.SetActive(true);
            this.sprSkillArrow.SetActive(false);
        }
        else if (tabId == UnitMenuHeroManager.TabView.Skill)
        {
            this.sprStatusArrow.SetActive(false);
            this.sprItemArrow.SetActive(false);
            this.sprSkillArrow.SetActive(true);
        }

        unitHeroMgr.SetTabView(tabId);
    }

    /// <summary>
    /// Handles a card's sale button. The card index is taken from the button's third ancestor. Sale
    /// is refused while the hero is training, has any equipment, or is being traded; otherwise the
    /// sale price is shown in a MsgSaleHero confirmation.
    /// </summary>
    public void SaleHeroClicked(GameObject sender)
    {
        int clickedIndex = int.Parse(sender.transform.parent.parent.parent.name);
        Debug.Log("Card Name : " + sender.name + ", idx=" + clickedIndex);

        this.selectedHeroIndex = clickedIndex;

        if (UserData.Instance.myHeroes[this.selectedHeroIndex].training)
        {
            // 몬스터가 훈련 중이므로 이 몬스터를 팔 수 없습니다.
            Strings.ShowPopupAlertMsg(gameObject, MsgId.MsgHeroAlreadyTraining);
            if (this.mapUIMgr != null) this.mapUIMgr.PlaySound(MapSound.EFT_018_ERROR);
        }
        else
        {
            // Each of the four equipment slots counts as equipped when its atlasName is neither
            // null nor empty. One equipped slot is enough to block the sale.
            if ((UserData.Instance.myHeroes[this.selectedHeroIndex].weapon.atlasName != null &&
                    UserData.Instance.myHeroes[this.selectedHeroIndex].weapon.atlasName != string.Empty) ||
                    (UserData.Instance.myHeroes[this.selectedHeroIndex].head.atlasName != null &&
                     UserData.Instance.myHeroes[this.selectedHeroIndex].head.atlasName != string.Empty) ||
                     (UserData.Instance.myHeroes[this.selectedHeroIndex].armor.atlasName != null &&
                     UserData.Instance.myHeroes[this.selectedHeroIndex].armor.atlasName != string.Empty) ||
                     (UserData.Instance.myHeroes[this.selectedHeroIndex].accessory.atlasName != null &&
                     UserData.Instance.myHeroes[this.selectedHeroIndex].accessory.atlasName != string.Empty))
            {
                // 아이템이 장착되어 있으므로 팔 수 없습니다.
                Strings.ShowPopupAlertMsg(gameObject, MsgId.MsgHeroSaleExistItem);
                if (this.mapUIMgr != null) this.mapUIMgr.PlaySound(MapSound.EFT_018_ERROR);
            }
            else if (UserData.Instance.myHeroes[this.selectedHeroIndex].trading == true)
            {
                // 경매 중인 몬스터 입니다.
                Strings.ShowPopupAlertMsg(gameObject, MsgId.MsgTradeNotice);
                if (this.mapUIMgr != null) this.mapUIMgr.PlaySound(MapSound.EFT_018_ERROR);
            }
            else
            {
                // Uses the same level-and-grade price as the card's gold label and the later gold
                // credit.
                string goldStr = Utility.ReturnCommaNum(CharacterData.GetPrice(UserData.Instance.myHeroes[this.selectedHeroIndex].level, UserData.Instance.myHeroes[this.selectedHeroIndex].grade));

                this.sb.Remove(0, this.sb.Length);
                this.sb.Append(goldStr);
                Strings.ShowPopupSelectMsg(gameObject, MsgId.MsgSaleHero, this.sb);
                if (this.mapUIMgr != null) this.mapUIMgr.PlaySound(MapSound.EFT_016_BUTTON);
            }
        }
    }

    /// <summary>
    /// Reply handler for the CMD010 save sent after a sale. code_str is either "error" or fields
    /// separated by '|', where the first field is a status code. "1" rebuilds the list and logs the
    /// gold gain. "9" shows the login-quit alert. "-1" shows the second field as a free message.
    /// Any other status, or "error", offers a retry.
    /// </summary>
    public void CallbackCmd010SaleHero(string code_str)
    {
        if (code_str != "error")
        {
            string[] split_str = code_str.Split('|');

            // The hero was already removed and the gold already credited when the sale was
            // confirmed, so success only has to redraw the grid and log.
            if (split_str[0].ToString().Trim() == "1")
            {
                this.InitHeroCards(this.curSortType);

                // The gold total from before the sale is rebuilt by subtracting sellHeroPrice from
                // the current total. For example, a price of 300 with 1,300 gold now logs before
                // 1,000, change 300, after 1,300.
                NetworkManager.CMD028(
                    AppGlobals.HUB_USER_ID,
                    UserData.Instance.getUserLevel(),
                    (int)UserData.Instance.userExp,
                    NetworkManager.ACT_ID_SALEHERO, 
                    NetLog.Init(NetLogId.SaleHero), 
                    0, 
                    "None", 
                    NetworkManager.ASSET_GOLD, 
                    NetLog.Init(NetLogId.Gold), 
                    UserData.Instance.getUserGold() - this.sellHeroPrice, 
                    this.sellHeroPrice, 
                    UserData.Instance.getUserGold(), 
                    NetworkManager.CODE_DEFALT, 
                    null, 
                    string.Empty, 
                    false);
            }
            else if (split_str[0].ToString().Trim() == "9")
            {
                // 다른 기기에 접속이 발생해서 서버 로그인이 유지 되지 않은 상태입니다.
                this.OpenPopLoginQuitCmd010();
            }
            else if (split_str[0].ToString().Trim() == "-1")
            {
                // The message alert that opens here quits the application when dismissed; see
                // PopupAlertBtnClicked.
                this.OpenAlertPopFreeMsg(split_str[1].ToString().Trim());
            }

            else
            {
                Debug.Log("callback cmd010 fail");
                // The retry popup resends CMD010 if confirmed and quits the application if
                // cancelled.
                this.OpenPopSelectMsgNetErrorCmd010();
            }
        }
        else
        {
            Debug.Log("--callback error 010");
            this.OpenPopSelectMsgNetErrorCmd010();
        }
    }

    /// <summary>
    /// Retry or quit prompt; its answer is handled in the MsgNetErrorCmd010 branch of
    /// PopupSelectBtnClicked.
    /// </summary>
    public void OpenPopSelectMsgNetErrorCmd010()
    {
        Strings.ShowPopupSelectMsg(gameObject, MsgId.MsgNetErrorCmd010);
        this.mapUIMgr.PlaySound(MapSound.EFT_018_ERROR);
    }

    /// <summary>
    /// Alert whose OK button quits the application.
    /// </summary>
    public void OpenPopLoginQuitCmd010()
    {
        Strings.ShowPopupAlertMsg(gameObject, MsgId.MsgLoginQuitCmd010);
        this.mapUIMgr.PlaySound(MapSound.EFT_018_ERROR);
    }

    /// <summary>
    /// Turns a '^'-separated server message into lines and shows it in a free-message alert;
    /// "A^B^C" becomes "A", "B" and "C" on separate lines.
    /// </summary>
    public void OpenAlertPopFreeMsg(string block_ment)
    {
        // Split always returns at least one element, so the first element starts the text and each
        // further element is added after a line break.
        string[] backment_split = block_ment.Split('^');

        this.sb.Remove(0, this.sb.Length);

        string backment = string.Empty;

        if (backment_split.Length > 0)
        {
            backment = backment_split[0].ToString();
            for (int i = 0; i < backment_split.Length - 1; i++)
            {
                backment = backment + "\n" + backment_split[i + 1].ToString();
            }
            this.sb.Append(backment);
        }
        else
        {
            this.sb.Append(block_ment);
        }

        Strings.ShowPopupAlertMsg(gameObject, MsgId.MsgFreeMsg, sb);
    }

    /// <summary>
    /// Handles every select popup this menu opens, by message id. A button tagged "0" runs the
    /// confirmed action; any other tag skips it. Two separate if-chains are checked in turn, and
    /// every path destroys the popup at the end except the network-error cancel, which quits the
    /// application.
    /// </summary>
    private void PopupSelectBtnClicked(GameObject sender)
    {
        GameObject callerObject = sender.transform.parent.gameObject;
        PopupSelectManager popAlert = callerObject.GetComponent<PopupSelectManager>();


        if (popAlert.msgId == MsgId.MsgHeroCure)
        {
            if (sender.tag == "0")
            {
                // 골드 연산
                #region // award gold
                int origine = UserData.Instance.getUserGold();
                // The cost must be read before CureHero restores HP, since it includes missing HP.
                // For example, level 25 with 500 HP missing costs 100 + 5 = 105; after the heal
                // GetCost would return only 100.
                int selectGoldPoint = (-GetCost());
                int changedGoldPoint = origine + selectGoldPoint;

                // Gold is deducted locally first. The log below reports the before, change and
                // after values worked out here.
                UserData.Instance.UserGoldChange(selectGoldPoint);

                #endregion // award gold

                // Heals the hero at selectedHeroIndex, which HeroCureClicked just set from
                // cureHeroData.
                this.CureHero(this.selectedHeroIndex);

                #region // cmd028 Gold data = selectGoldPoint
                // Logs the medical gold spend to the server with the total before the spend, the
                // negative change and the total after it.
                NetworkManager.CMD028(
                    AppGlobals.HUB_USER_ID,
                    UserData.Instance.getUserLevel(),
                    (int)UserData.Instance.userExp,
                    NetworkManager.ACT_ID_MEDICAL_COST, 
                    NetLog.Init(NetLogId.MedicalCost), 
                    0, 
                    "None", 
                    NetworkManager.ASSET_GOLD, 
                    NetLog.Init(NetLogId.Gold), 
                    origine, 
                    selectGoldPoint, 
                    changedGoldPoint, 
                    NetworkManager.CODE_DEFALT, 
                    null, 
                    string.Empty, 
                    false);

                #endregion
            }
        }
        else if (popAlert.msgId == MsgId.MsgHeroAllCure)
        {
            if (sender.tag == "0")
            {
                // 별 연산
                #region // award star
                int origine = UserData.Instance.getUserStar();
                // The star cost is the fixed constant whatever the number of heroes healed, and
                // the before and after totals are worked out before the deduction.
                int selectStarPoint = (-CURE_HERO_PRICE_STAR);
                int changedStarPoint = origine + selectStarPoint;

                UserData.Instance.UserStarChange(selectStarPoint);

                #endregion // award star

                // Heals all heroes after the stars are deducted, then logs the star spend.
                this.CureAllHero();

                #region // cmd028 Star data = selectStarPoint
                NetworkManager.CMD028(
                                AppGlobals.HUB_USER_ID,
                                UserData.Instance.getUserLevel(),
                                (int)UserData.Instance.userExp,
                                NetworkManager.ACT_ID_MEDICAL_ALL_COST, 
                                NetLog.Init(NetLogId.MedicalAllCost), 
                                0, 
                                "None", 
                                NetworkManager.ASSET_STAR, 
                                NetLog.Init(NetLogId.Star), 
                                origine, 
                                selectStarPoint, 
                                changedStarPoint, 
                                NetworkManager.CODE_DEFALT, 
                                null, 
                                string.Empty, 
                                false);

                #endregion
            }
        }
        else if (popAlert.msgId == MsgId.MsgSaleHero)
        {
            if (sender.tag == "0")
            {
                // Price and log are taken before UserRemoveMyHero, since removing the hero shifts
                // the later indices. sellHeroPrice is kept so the callback can log it.
                this.sellHeroPrice = CharacterData.GetPrice(UserData.Instance.myHeroes[this.selectedHeroIndex].level, UserData.Instance.myHeroes[this.selectedHeroIndex].grade);

                // Gold is credited locally right away; CallbackCmd010SaleHero relies on that when
                // it works out the earlier total.
                UserData.Instance.UserGoldChange(this.sellHeroPrice);

                string heroLog = string.Empty;

                heroLog = UserData.Instance.GetHeroRemoveSingleLog(UserData.Instance.myHeroes[this.selectedHeroIndex]);
                // The grid still shows the sold hero until the CMD010 reply with status "1"
                // triggers InitHeroCards.
                UserData.Instance.UserRemoveMyHero(this.selectedHeroIndex);
                                
                // Saves the full user and character item data after the gold change and hero
                // removal. The reply goes to CallbackCmd010SaleHero on this object.
                string userDataXML = SaveManager.GetSaveNetUserData();
                string charItemDataXML = SaveManager.GetSaveNetCharItemData();
                NetworkManager.CMD010(
                    AppGlobals.USER_FACE_URL,
                    UserData.Instance.getUserLevel(),
                    AppGlobals.USER_WIN,
                    AppGlobals.USER_BATTLE,
                    UserData.Instance.getUserGold(),
                    UserData.Instance.getUserStar(),
                    UserData.Instance.getUserPotion(),
                    UserData.Instance.userSocial,
                    AppGlobals.USER_COMMENT,
                    userDataXML,
                    charItemDataXML,
                    NetworkManager.CODE_CMD010_METHOD,
                    gameObject,
                    "CallbackCmd010SaleHero");

                string userHeroString = UserData.Instance.GetHeroLogData();
                // Sends the removed hero's log data prefixed with "1".
                NetworkManager.CMD032(
                    1 + heroLog);
            }
        }

        // This starts a new if-chain, so it is also checked after the chain above; none of its ids
        // match those popups, and they fall through to the destroy at the end.
        if (popAlert.msgId == MsgId.MsgNetErrorCmd010)
        {
            if (sender.tag == "0")
            {
                string userDataXML = SaveManager.GetSaveNetUserData();
                string charItemDataXML = SaveManager.GetSaveNetCharItemData();

                // Resends the same save with freshly built data and the same callback, so a failed
                // retry brings back this prompt.
                NetworkManager.CMD010(
                    AppGlobals.USER_FACE_URL,
                    UserData.Instance.getUserLevel(),
                    AppGlobals.USER_WIN,
                    AppGlobals.USER_BATTLE,
                    UserData.Instance.getUserGold(),
                    UserData.Instance.getUserStar(),
                    UserData.Instance.getUserPotion(),
                    UserData.Instance.userSocial,
                    AppGlobals.USER_COMMENT,
                    userDataXML,
                    charItemDataXML,
                    NetworkManager.CODE_CMD010_METHOD,
                    gameObject,
                    "CallbackCmd010SaleHero");
            }
            else
            {
                // Returning here skips the popup destroy at the end; the application is quitting
                // anyway.
                Application.Quit();
                return;
            }
        }
        else if (popAlert.msgId == MsgId.MsgHeroSlotPlus)
        {
            if (sender.tag == "0")
            {
                // get star shop index
                int starShopIndex = -1;

                for (int i = 0; i < Xmls.Instance.starShop.Length; i++)
                {
                    if (Xmls.Instance.starShop[i].no == 30)
                    {
                        starShopIndex = i;
                        break;
                    }
                }

                if (starShopIndex != -1)
                {
                    #region // award star
                    // Deducts the slot-pack price from the user's stars, using the same shop entry
                    // (no 30) that HeroPlusClicked priced.
                    UserData.Instance.UserStarChange(-(int)Xmls.Instance.starShop[starShopIndex].price);
                    #endregion // award star

                    // Each purchase adds 5 to userHeroSlotPack. HeroPlusClicked refuses further
                    // purchases once it reaches 50.
                    UserData.Instance.userHeroSlotPack += 5;
                    // The rebuild creates card objects for the new free slots, and the counter
                    // label then shows the new limit.
                    this.InitHeroCards(this.curSortType);
                    this.UpdateHeroNum();

                    #region // save data
                    string userDataXML = SaveManager.GetSaveNetUserData();
                    // Saves the updated user data through CMD006; no reply handler is given.
                    NetworkManager.CMD006(AppGlobals.USER_FACE_URL, UserData.Instance.getUserLevel(), AppGlobals.USER_WIN, AppGlobals.USER_BATTLE,
                                          UserData.Instance.getUserGold(), UserData.Instance.getUserStar(), UserData.Instance.getUserPotion(), UserData.Instance.userSocial,
                                          AppGlobals.USER_COMMENT, userDataXML, string.Empty, null, string.Empty);
                    #endregion // save data

                    // 골드 연산, but star data
                    #region // cmd028 Star data = selectStarPoint
                    int origine = UserData.Instance.getUserStar() + (int)Xmls.Instance.starShop[starShopIndex].price;
                    // origine adds the price back onto the current star total, because the stars
                    // were already deducted above. With a price of 10 and 40 stars left, the log
                    // shows 50, -10 and 40.
                    int selectStarPoint = -(int)Xmls.Instance.starShop[starShopIndex].price;
                    int changedStarPoint = origine + selectStarPoint;

                    NetworkManager.CMD028(
                        AppGlobals.HUB_USER_ID,
                        UserData.Instance.getUserLevel(),
                        (int)UserData.Instance.userExp,
                        NetworkManager.ACT_ID_STARSHOP_COST, 
                        NetLog.Init(NetLogId.StarshopBuySlot), 
                        0, 
                        "None", 
                        NetworkManager.ASSET_STAR, 
                        NetLog.Init(NetLogId.Star), 
                        origine, 
                        selectStarPoint, 
                        changedStarPoint, 
                        NetworkManager.CODE_DEFALT, 
                        null, 
                        string.Empty, 
                        false);

                    #endregion
                }
            }
        }
        else if (popAlert.msgId == MsgId.MsgNoStar)
        {
            // Confirming the no-star popup opens the star shop with argument 0; the no-gold popup
            // below uses argument 2.
            if (sender.tag == "0")
            {
                // no star
                UserData.Instance.OpenStarShop(0);
            }
        }
        else if (popAlert.msgId == MsgId.MsgNoGold)
        {
            if (sender.tag == "0")
            {
                // no gold
                UserData.Instance.OpenStarShop(2);
            }
        }
        // Removes the popup's whole UI root once its action has run or has been skipped.
        Destroy(popAlert.uiRoot);
    }

    /// <summary>
    /// Handles OK on this menu's alerts. The login-quit and free-message alerts quit the
    /// application; every other alert only closes its popup.
    /// </summary>
    private void PopupAlertBtnClicked(GameObject sender)
    {
        GameObject callerObject = sender.transform.parent.gameObject;
        PopupAlertManager popAlert = callerObject.GetComponent<PopupAlertManager>();

        if (popAlert.msgId == MsgId.MsgLoginQuitCmd010)
        {
            Application.Quit();
        }
        else if (popAlert.msgId == MsgId.MsgFreeMsg)
        {
            Application.Quit();
        }
        else
        {
            Destroy(popAlert.uiRoot);
        }
    }

    #endregion

}
