/*
 * Runs the smelting screen, where the player picks an owned item by category and tries to raise
 * its upgrade level for gold or stars. The category and sub tab buttons rebuild a scroll grid of
 * item cards from the UserData inventory lists. Clicking a card opens an info panel, and its
 * upgrade button opens an upgrade panel filled from the Xmls upgrade table row for the item's
 * current level. Confirming a cost in the select popup starts a timed white-flash animation that
 * Update drives through the scequence field; halfway through, the outcome is rolled and a success,
 * a stat penalty or item removal is applied to the inventory, the cost is charged and user and
 * item data are sent through NetworkManager. After SetUpgradeCompleteAni moves the animation on,
 * the fade-out ends with a success panel or a failure alert, and the popup button callbacks finish
 * the flow.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml.XPath;
using System.Text;

/// <summary>
/// A MonoBehaviour on the menu's root object. UIButtonMessage components call its private handlers
/// by name, so renaming any handler also means changing the matching functionName string.
/// </summary>
public class SmeltMenu : MonoBehaviour
{
    /// <summary>
    /// Set when the player confirms a cost popup. RunItemUpgrade uses it to pick the success rate
    /// column and the currency to charge.
    /// </summary>
    public enum CostType { Gold, Star }
    /// <summary>
    /// Top-level item category. It decides which UserData inventory list the card indices refer to.
    /// </summary>
    public enum MainTab { Weapon, Head, Armor, Accessory }
    /// <summary>
    /// None marks categories without sub tabs (Head and Accessory) and also the sub tab button
    /// slots that SetSubTab hides.
    /// </summary>
    public enum SubTab { Sword, Axe, Club, Knuckle, Spear, Wand, Bow, Robe, Tunic, Armor, None, }

    /// <summary>
    /// Child object names looked up under the content panel in Awake to wire the four category
    /// buttons.
    /// </summary>
    private const string UI_OBJ_BTN_WEAPON = "CheckboxWeapon";
    private const string UI_OBJ_BTN_HEAD = "CheckboxHead";
    private const string UI_OBJ_BTN_ARMOR = "CheckboxArmor";
    private const string UI_OBJ_BTN_ACCESSORY = "CheckboxAccessory";

    private const string UI_OBJ_TAB_SHOP = "CheckBoxShop";
    private const string UI_OBJ_TAB_INVENTORY = "CheckBoxInventory";

    /// <summary>
    /// Child object names inside the Item/ItemIcon prefab. Every grid card and the large icon built
    /// by CreateItemIcon fill these in.
    /// </summary>
    private const string CARD_OBJ_ICON = "SpriteIcon";
    private const string CARD_OBJ_INITIAL = "SprInitial";
    private const string CARD_OBJ_OUTLINE = "SprOutline";
    private const string CARD_OBJ_ITEMLV = "LblItemLv";


    /// <summary>
    /// Header panel holding the close button and the gold and star balance labels.
    /// </summary>
    private GameObject panelMenu;
    private GameObject lblMenuGold;
    private GameObject lblMenuStar;

    /// <summary>
    /// Content panel that parents the scroll panel and every popup panel this menu creates.
    /// </summary>
    private GameObject panelContent;
    /// <summary>
    /// Current scroll panel instance. ClearItemCardList destroys it and sets it to null, and each
    /// list builder creates a new one, so it is replaced on every list change.
    /// </summary>
    private Transform panelItemScroll;
    private GameObject panelScroll;
    /// <summary>
    /// UIGrid object inside the scroll panel; the item cards are parented to it.
    /// </summary>
    private GameObject rootScrollGrid;

    /// <summary>
    /// Open info and upgrade panels. A non-null value means the panel is open, and the Escape
    /// handling in Update relies on this, so each close path sets the field back to null.
    /// </summary>
    private Transform panelItemInfo;
    private Transform panelItemUpgrade;
    private GameObject btnGoldUpgrade;
    private GameObject btnStarUpgrade;

    /// <summary>
    /// Effect objects inside the upgrade panel. DestroyUpgradePop clears these references, and
    /// EndEffectAni checks them for null before touching them.
    /// </summary>
    private GameObject sprAniFire;
    private GameObject sprAniHammer;
    private GameObject slicedWhite;
    /// <summary>
    /// Open success panel, null when closed; Escape checks it first among the panels.
    /// </summary>
    private Transform panelSuccess;

    /// <summary>
    /// Both managers are found by scene object name in Awake and used for sounds, map mode and
    /// blur.
    /// </summary>
    private MapManager mapMgr;
    private MapUIManager mapUIMgr;

    /// <summary>
    /// Six sub tab button slots. SetSubTab reassigns what each slot does whenever the category
    /// changes.
    /// </summary>
    private GameObject panelSubTab;
    private GameObject btnSubTab0;
    private GameObject btnSubTab1;
    private GameObject btnSubTab2;
    private GameObject btnSubTab3;
    private GameObject btnSubTab4;
    private GameObject btnSubTab5;

    /// <summary>
    /// Sprites that show each slot's sub tab name in its on or off form.
    /// </summary>
    private GameObject sprSubTabFont0;
    private GameObject sprSubTabFont1;
    private GameObject sprSubTabFont2;
    private GameObject sprSubTabFont3;
    private GameObject sprSubTabFont4;
    private GameObject sprSubTabFont5;


    /// <summary>
    /// Reused buffer for the free message popup text.
    /// </summary>
    private StringBuilder sb = new StringBuilder();

    /// <summary>
    /// Category and sub tab whose list is on screen. The list builders, the card click and the
    /// refresh paths read them to pick the inventory list.
    /// </summary>
    private MainTab selectedMainTab;
    private SubTab selectedSubTab;
    private CostType selectedCostType;
    /// <summary>
    /// Index of the clicked card in the full, unfiltered inventory list of the current category, or
    /// -1 when nothing is selected.
    /// </summary>
    private int selectedCardIndex;
    /// <summary>
    /// Item being viewed or upgraded. RunSuccess and RunPenulty write it back into its inventory
    /// list and then read it again from there.
    /// </summary>
    private XmlData.XmlItem selectedItem;
    /// <summary>
    /// Card transforms of the current grid, kept so ClearItemCardList can destroy them.
    /// </summary>
    private ArrayList itemCardList = new ArrayList();
    /// <summary>
    /// Stat gains for the next level. SetItemUpgradeInfo fills them from the upgrade table, and
    /// RunSuccess adds them to the item; only the gains that match the item's class are nonzero.
    /// </summary>
    private int atkVal;
    private int mAtkVal;
    private int defVal;
    private int mDefVal;
    private float resVal;

    /// <summary>
    /// Prices for the next level from the upgrade table. Confirming one currency sets the other to
    /// zero, so RunItemUpgrade charges only one.
    /// </summary>
    private int goldCost;
    private int starCost;
    /// <summary>
    /// Failure mode from the upgrade table row: NONE keeps the item, PENULTY drops one level, and
    /// any other value removes the item. It selects the confirmation message, the failure outcome
    /// and the failure alert.
    /// </summary>
    private string penulty = "NONE";
    /// <summary>
    /// Outcome of the last roll; Update reads it when the fade-out ends.
    /// </summary>
    private bool isSuccess;

    /// <summary>
    /// Animation phase run by Update: 0 idle, 1 wait, 2 fade to white then roll the upgrade, 3
    /// hold, 4 fade back and show the result. Any nonzero value blocks Escape.
    /// </summary>
    private int scequence = 0;
    /// <summary>
    /// Time.time at which the current phase's timer was set to end.
    /// </summary>
    private float aniTimer;
    /// <summary>
    /// Length in seconds of the current phase. Phases 2 and 4 set it to 0.8, and EndEffectAni sets
    /// it to 0.
    /// </summary>
    private float aniDuration = 1.2f;
    /// <summary>
    /// Number of successes in a row on the same card index. RunSuccess restarts it when the index
    /// changes, and any failure resets it to 0.
    /// </summary>
    private int successCombo = 0;
    /// <summary>
    /// Card index of the last success. RunSuccess compares against it to tell whether the streak
    /// continues.
    /// </summary>
    private int memoItemIndex;

    /// <summary>
    /// The one large item icon shown in the info, upgrade or success panel. CreateItemIcon destroys
    /// the previous one before it builds a new one.
    /// </summary>
    private GameObject itemIconGO;
    /// <summary>
    /// Last balances written to the header labels. Starting at -1 makes the first UpdateUI write
    /// both labels, unless a balance is itself -1.
    /// </summary>
    private int oldGold = -1;
    private int oldStar = -1;

    /// <summary>
    /// When the menu is destroyed, this drops every scene reference and empties the card list. It
    /// then asks Unity to unload unreferenced assets and runs a full garbage collection, so the
    /// prefab instances this menu created can be released.
    /// </summary>
    void OnDestroy()
    {
        this.panelMenu = null;
        this.lblMenuGold = null;
        this.lblMenuStar = null;

        this.panelContent = null;
        this.panelItemScroll = null;
        this.panelScroll = null;
        this.rootScrollGrid = null;

        this.panelItemInfo = null;
        this.panelItemUpgrade = null;
        this.btnGoldUpgrade = null;
        this.btnStarUpgrade = null;

        this.sprAniFire = null;
        this.sprAniHammer = null;
        this.slicedWhite = null;
        this.panelSuccess = null;

        this.panelSubTab = null;
        this.btnSubTab0 = null;
        this.btnSubTab1 = null;
        this.btnSubTab2 = null;
        this.btnSubTab3 = null;
        this.btnSubTab4 = null;
        this.btnSubTab5 = null;

        this.sprSubTabFont0 = null;
        this.sprSubTabFont1 = null;
        this.sprSubTabFont2 = null;
        this.sprSubTabFont3 = null;
        this.sprSubTabFont4 = null;
        this.sprSubTabFont5 = null;

        this.itemIconGO = null;

        this.mapMgr = null;
        this.mapUIMgr = null;

        // Only the list's references are released here; this method destroys no card objects.
        if (itemCardList != null)
        {
            itemCardList.Clear ();
        }
        this.itemCardList = null;

        if (sb != null)
        {
            sb.Remove(0, sb.Length);
        }
        sb = null;
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }

    // Use this for initialization
    void Awake()
    {
        // Both managers are looked up by their exact scene object names. GameObject.Find only
        // returns active objects, so if either object is absent or inactive, GetComponent is
        // called on null and Awake throws.
        this.mapMgr = GameObject.Find("Map Manager").GetComponent<MapManager>();
        this.mapUIMgr = GameObject.Find("Map Main UI").GetComponent<MapUIManager>();
        
        // Every UI lookup below searches by child name, so renaming an object in the prefab breaks
        // the lookup that uses it.
        panelMenu = Utility.FindGameObject(gameObject, "MenuPanel");
        lblMenuGold = Utility.FindGameObject(panelMenu, "LblGold");
        lblMenuStar = Utility.FindGameObject(panelMenu, "LblStar");

        panelContent = Utility.FindGameObject(gameObject, "ContentPanel");


        panelSubTab = Utility.FindGameObject(panelContent, "ItemSubTabMenu");
        btnSubTab0 = Utility.FindGameObject(panelSubTab, "BtnSubTab0");
        btnSubTab1 = Utility.FindGameObject(panelSubTab, "BtnSubTab1");
        btnSubTab2 = Utility.FindGameObject(panelSubTab, "BtnSubTab2");
        btnSubTab3 = Utility.FindGameObject(panelSubTab, "BtnSubTab3");
        btnSubTab4 = Utility.FindGameObject(panelSubTab, "BtnSubTab4");
        btnSubTab5 = Utility.FindGameObject(panelSubTab, "BtnSubTab5");

        sprSubTabFont0 = Utility.FindGameObject(panelSubTab, "SprSubTabFont0");
        sprSubTabFont1 = Utility.FindGameObject(panelSubTab, "SprSubTabFont1");
        sprSubTabFont2 = Utility.FindGameObject(panelSubTab, "SprSubTabFont2");
        sprSubTabFont3 = Utility.FindGameObject(panelSubTab, "SprSubTabFont3");
        sprSubTabFont4 = Utility.FindGameObject(panelSubTab, "SprSubTabFont4");
        sprSubTabFont5 = Utility.FindGameObject(panelSubTab, "SprSubTabFont5");

        UIButtonMessage buttonMessage;

        // The close button in the header leaves the whole menu through BtnCloseClicked.
        GameObject btn_close = Utility.FindGameObject(panelMenu, "BtnClose");
        buttonMessage = btn_close.GetComponent<UIButtonMessage>();
        buttonMessage.target = gameObject;
        buttonMessage.functionName = "BtnCloseClicked";

        // The sub tab buttons get only their target here. SetSubTabButton sets or clears the
        // handler name each time the category changes.
        buttonMessage = btnSubTab0.GetComponent<UIButtonMessage>();
        buttonMessage.target = gameObject;

        buttonMessage = btnSubTab1.GetComponent<UIButtonMessage>();
        buttonMessage.target = gameObject;

        buttonMessage = btnSubTab2.GetComponent<UIButtonMessage>();
        buttonMessage.target = gameObject;

        buttonMessage = btnSubTab3.GetComponent<UIButtonMessage>();
        buttonMessage.target = gameObject;

        buttonMessage = btnSubTab4.GetComponent<UIButtonMessage>();
        buttonMessage.target = gameObject;

        buttonMessage = btnSubTab5.GetComponent<UIButtonMessage>();
        buttonMessage.target = gameObject;
        
        // The four category buttons are wired to their handlers by name.
        GameObject btn_weapon = Utility.FindGameObject(panelContent, UI_OBJ_BTN_WEAPON);
        buttonMessage = btn_weapon.GetComponent<UIButtonMessage>();
        buttonMessage.target = gameObject;
        buttonMessage.functionName = "BtnMenuWeaponClicked";

        GameObject btn_head = Utility.FindGameObject(panelContent, UI_OBJ_BTN_HEAD);
        buttonMessage = btn_head.GetComponent<UIButtonMessage>();
        buttonMessage.target = gameObject;
        buttonMessage.functionName = "BtnMenuHeadClicked";

        GameObject btn_armor = Utility.FindGameObject(panelContent, UI_OBJ_BTN_ARMOR);
        buttonMessage = btn_armor.GetComponent<UIButtonMessage>();
        buttonMessage.target = gameObject;
        buttonMessage.functionName = "BtnMenuArmorClicked";

        GameObject btn_accessory = Utility.FindGameObject(panelContent, UI_OBJ_BTN_ACCESSORY);
        buttonMessage = btn_accessory.GetComponent<UIButtonMessage>();
        buttonMessage.target = gameObject;
        buttonMessage.functionName = "BtnMenuAccessoryClicked";

        // The first values come from getUserGold and getUserStar. From the first frame on,
        // UpdateUI overwrites the labels with the changed values whenever those differ from the
        // last ones written.
        lblMenuGold.GetComponent<UILabel>().text = Utility.GetMoneyFormatString(UserData.Instance.getUserGold());
        lblMenuStar.GetComponent<UILabel>().text = Utility.GetMoneyFormatString(UserData.Instance.getUserStar());
    }

    // Use this for initialization
    void Start()
    {
        // isRefresh is true because selectedSubTab still holds its default value, Sword. Without
        // it, the early-return check in SetWeaponList would skip building the first list.
        SetWeaponList (SmeltMenu.MainTab.Weapon, SmeltMenu.SubTab.Sword, true);
        selectedCardIndex = -1;
    }

    // Update is called once per frame
    void Update()
    {
        // Balances refresh every frame, including while an animation runs.
        UpdateUI();

        // Each phase compares Time.time with aniTimer. Phase 1 waits until the deadline that
        // StartEffectAni set from aniDuration; on the first run that is the 1.2 s field default.
        if (scequence > 0)
        {
            if (scequence == 1)
            {
                if (Time.time > aniTimer)
                {
                    scequence = 2;
                    // Phase 2 sets its deadline 0.8 s ahead and then measures alpha against that
                    // deadline.
                    aniDuration = 0.8f;
                    aniTimer = Time.time + aniDuration;
                }
            }
            else if (scequence == 2)
            {
                float alpha;
                // Because the deadline lies 0.8 s ahead, alpha starts at -1, crosses 0 after 0.8 s
                // and reaches 1 after 1.6 s. The clamp holds it at 1 after that.
                alpha = (Time.time - aniTimer) / aniDuration;
                if (alpha > 1f)
                {
                    alpha = 1f;
                }

                if (slicedWhite != null)
                {
                    slicedWhite.GetComponent<UISlicedSprite>().alpha = alpha;
                }
                // Reaching full white rolls the outcome and changes the inventory while the screen
                // is covered. The animation then stays in phase 3 and the fire and hammer effects
                // are hidden; these references come from the upgrade panel that is still open.
                if (alpha >= 1f)
                {
                    scequence = 3;
                    RunItemUpgrade();
                    sprAniFire.SetActive (false);
                    sprAniHammer.SetActive (false);
                }
            }
            else if (scequence == 3)
            {
            }
            else if (scequence == 4)
            {
                float alpha;
                // SetUpgradeCompleteAni puts the deadline 0.8 s ahead, so alpha starts at 2, falls
                // to 1 after 0.8 s and reaches 0 after 1.6 s.
                alpha = 1f - (Time.time - aniTimer) / aniDuration;
                if (alpha < 0)
                {
                    alpha = 0f;
                }

                if (slicedWhite != null)
                {
                    slicedWhite.GetComponent<UISlicedSprite>().alpha = alpha;
                }
                if (alpha <= 0)
                {
                    // At alpha 0 the result is shown. The failure alert is chosen from penulty as
                    // it stands after SetUpgradeCompleteAni reloaded it through
                    // SetItemUpgradeInfo.
                    if (isSuccess == false)
                    {
                        if (penulty == "NONE")
                        {
                            Strings.ShowPopupAlertMsg(this.gameObject, MsgId.MsgSmetItemUpgradeMiss);
                            mapUIMgr.PlaySound (MapSound.UPGRADE_FAIL);
                        }
                        else if (penulty == "PENULTY")
                        {
                            Strings.ShowPopupAlertMsg(this.gameObject, MsgId.MsgSmetItemUpgradeMissPanulty);
                            mapUIMgr.PlaySound (MapSound.UPGRADE_FAIL);
                        }
                        else
                        {
                            // In the removal case the upgrade panel is closed before the alert,
                            // because its item is no longer in the inventory.
                            DestroyUpgradePop();
                            Strings.ShowPopupAlertMsg(this.gameObject, MsgId.MsgSmetItemUpgradeMissDestroy);
                            mapUIMgr.PlaySound (MapSound.UPGRADE_FAIL);
                        }
                    }
                    else
                    {
                        CreateSuccessPanel();
                        mapUIMgr.PlaySound (MapSound.ITEM_UPGRADE2);
                    }
                    // EndEffectAni returns to phase 0, which re-enables Escape and, if the panel
                    // is open, the upgrade buttons.
                    EndEffectAni();
                }
            }
        }

        // Escape is handled only when NetworkManager.CheckNet() and NetLoad.isNetLoad are both
        // false, and never during an animation. It closes the topmost layer first, in this order:
        // alert, select popup, success panel, upgrade panel, info panel, and finally the menu
        // itself.
        if (!NetworkManager.CheckNet() && !NetLoad.isNetLoad)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                if (scequence != 0)
                {
                    return;
                }

                // An open alert is answered as if its BtnOk had been pressed, so its side effects,
                // such as reporting achievements or quitting, still run.
                if (GameObject.Find("PopupAlert(Clone)") != null)
                {
                    PopupAlertBtnClicked (Utility.FindGameObject (GameObject.Find ("PopupAlert(Clone)"), "BtnOk"));
                    return;
                }

                if (GameObject.Find("PopupSelect(Clone)") != null)
                {
                    // A select popup is answered by passing its BtnCancel to
                    // PopupSelectBtnClicked. The outcome therefore depends on that button's tag:
                    // for the network error prompt, any tag other than 0 quits the application.
                    PopupSelectBtnClicked (Utility.FindGameObject (GameObject.Find ("PopupSelect(Clone)"), "BtnCancel"));
                    return;
                }

                // While an object named MainReward exists, Escape is ignored.
                if (GameObject.Find("MainReward") != null)
                {
                    return;
                }

                if (panelSuccess != null)
                {
                    SuccessCloseClicked();
                    return;
                }

                if (panelItemUpgrade != null)
                {
                    ItemUpgradeCloseClicked();
                    return;
                }

                if (panelItemInfo != null)
                {
                    ItemInfoCloseClicked();
                    return;
                }

                BtnCloseClicked();
            }
        }
    }

    /// <summary>
    /// A balance label is written only when UserData's changed value differs from the last value
    /// written, so the labels are not rewritten every frame.
    /// </summary>
    void UpdateUI()
    {
        // Gold
        if (UserData.Instance.changedUserGold != oldGold)
        {
            lblMenuGold.GetComponent<UILabel>().text = Utility.GetMoneyFormatString(UserData.Instance.changedUserGold);
            oldGold = UserData.Instance.changedUserGold;
        }
        
        // Star
        if (UserData.Instance.changedUserStar != oldStar)
        {
            lblMenuStar.GetComponent<UILabel>().text = Utility.GetMoneyFormatString(UserData.Instance.changedUserStar);
            oldStar = UserData.Instance.changedUserStar;
        }
    }

    /// <summary>
    /// Destroys the current cards and the scroll panel that holds them, and leaves panelItemScroll
    /// null. Each list builder calls it before it instantiates a new scroll panel.
    /// </summary>
    void ClearItemCardList ()
    {
        if (itemCardList != null && itemCardList.Count > 0)
        {
            for (int i = 0; i < itemCardList.Count; i++)
            {
                // Entries are cast back to Transform because ArrayList stores plain objects.
                Transform go = itemCardList [i] as Transform;
                Destroy(go.gameObject);
            }
            itemCardList.Clear ();
        }

        if (panelItemScroll != null)
        {
            Destroy(panelItemScroll.gameObject);
            panelItemScroll = null;
        }
    }

    /// <summary>
    /// Returns the map to its main menu mode, re-enables map touches and removes the blur. It then
    /// destroys the whole smelting menu, which runs OnDestroy.
    /// </summary>
    void BtnCloseClicked()
    {
        mapUIMgr.SetMapUIMod (MapUIManager.MapUIMod.MainMenu);
        mapUIMgr.BdInfoCloseClicked();

        MapManager.isMapTouchActive = true;

        mapMgr.SetMapBlurEffect(false);

        mapUIMgr.PlaySound (MapSound.EFT_023_BRD_MOVE);

        Destroy(this.gameObject);
    }

    /// <summary>
    /// Opens the weapon category on the Sword sub tab. If Sword is already the selected sub tab,
    /// nothing is rebuilt, but the card selection is still reset.
    /// </summary>
    void BtnMenuWeaponClicked()
    {
        mapUIMgr.PlaySound (MapSound.EFT_016_BUTTON);
        SetWeaponList (SmeltMenu.MainTab.Weapon, SmeltMenu.SubTab.Sword);
        selectedCardIndex = -1;
    }

    /// <summary>
    /// Rebuilds the grid with one card for each weapon whose class matches the sub tab. Card names
    /// hold the item's index in the full invenItemWeapon list, not its position in the grid, so
    /// ItemCardClicked can index the list directly even though cards are filtered. For example,
    /// with classes Sword, Bow, Sword, the Sword tab shows cards named 0 and 2.
    /// </summary>
    void SetWeaponList (SmeltMenu.MainTab mtab, SmeltMenu.SubTab stab, bool isRefresh = false)
    {
        // The guard compares only the sub tab, so a call for the sub tab already on screen is
        // skipped unless isRefresh is set. Callers pass true after the inventory has changed.
        if (selectedSubTab == stab && isRefresh == false)
        {
            return;
        }
        // The selection is stored before SetSubTab runs, because SetSubTabButton highlights the
        // slot whose sub tab equals selectedSubTab.
        selectedMainTab = mtab;
        selectedSubTab = stab;

        SetSubTab(selectedMainTab);
        ClearItemCardList();

        GameObject panelItemScroll_obj = Instantiate(Utility.GetTownPrefab("Smelt/SmeltMenuItemScroll"), Vector3.zero, Quaternion.identity) as GameObject;
        this.panelItemScroll = panelItemScroll_obj.transform;
        this.panelItemScroll.parent = this.panelContent.transform;
        // The scroll panel sits at z -5 in the content panel; the info and upgrade panels use -10
        // and the success panel uses -20.
        this.panelItemScroll.localPosition = new Vector3(0f, 0f, -5f);
        this.panelItemScroll.localScale = new Vector3(1f, 1f, 1f);

        this.panelScroll = Utility.FindGameObject(this.panelItemScroll.gameObject, "GridScroll");
        this.rootScrollGrid = Utility.FindGameObject(this.panelScroll.gameObject, "UIGrid");

        HeroItemClass hico;
        // Sub tabs not matched by the branches above fall through to Wand.
        if (stab == SubTab.Sword)
        {
            hico = HeroItemClass.Sword;
        }
        else if (stab == SubTab.Club)
        {
            hico = HeroItemClass.Club;
        }
        else if (stab == SubTab.Spear)
        {
            hico = HeroItemClass.Spear;
        }
        else if (stab == SubTab.Knuckle)
        {
            hico = HeroItemClass.Knuckle;
        }
        else if (stab == SubTab.Bow)
        {
            hico = HeroItemClass.Bow;
        }
        else
        {
            hico = HeroItemClass.Wand;
        }

        for (int i=0; i<UserData.Instance.invenItemWeapon.Count; i++){
            if (UserData.Instance.invenItemWeapon[i].itemClass != hico)
            {
                continue;
            }

            GameObject itemCard_obj = Instantiate(Utility.GetTownPrefab("Item/ItemIcon"), Vector3.zero, Quaternion.identity) as GameObject;
            Transform itemCard = itemCard_obj.transform;
            itemCard.parent = this.rootScrollGrid.transform;
            itemCard.localPosition = new Vector3(0f, 0f, 0f);
            itemCard.localScale = new Vector3(1f, 1f, 1f);

            // The prefab's own UIPanel is removed, so the card is drawn under the scroll panel's
            // UIPanel.
            if(itemCard.GetComponent<UIPanel>() != null)
            {
                Destroy(itemCard.GetComponent<UIPanel>());
            }

            UIButtonMessage bm = itemCard.GetComponent<UIButtonMessage>();
            bm.target = this.gameObject;
            bm.functionName = "ItemCardClicked";
            
            // string.Empty + i turns the list index into the text that ItemCardClicked parses back
            // with int.Parse.
            itemCard.name = string.Empty + i;
            
            GameObject itemIcon_obj = Utility.FindGameObject(itemCard.gameObject,CARD_OBJ_ICON);
            UISprite sprite = itemIcon_obj.GetComponent<UISprite>();
            sprite.spriteName = UserData.Instance.invenItemWeapon[i].spriteName;
            sprite.MakePixelPerfect();

            GameObject Initial_obj = Utility.FindGameObject(itemCard.gameObject, CARD_OBJ_INITIAL);
            GameObject Outline_obj = Utility.FindGameObject(itemCard.gameObject, CARD_OBJ_OUTLINE);
            
            // Normal items hide the initial badge and get the plain frame. Magic items get the
            // magic badge and frame, and every other rarity gets the rare ones.
            if (UserData.Instance.invenItemWeapon[i].itemRare == HeroItemRare.Normal)
            {
                Initial_obj.SetActive(false);
                
                sprite = Outline_obj.GetComponent<UISprite>();
                sprite.spriteName = "ui_shop_item_iconbox_nomal";
                sprite.MakePixelPerfect();
            }
            else if (UserData.Instance.invenItemWeapon[i].itemRare == HeroItemRare.Magic)
            {
                sprite = Initial_obj.GetComponent<UISprite>();
                sprite.spriteName = "ui_shop_item_iconbox_magicicon";
                sprite.MakePixelPerfect();
                
                sprite = Outline_obj.GetComponent<UISprite>();
                sprite.spriteName = "ui_shop_item_iconbox_magic";
                sprite.MakePixelPerfect();
            }
            else
            {
                sprite = Initial_obj.GetComponent<UISprite>();
                sprite.spriteName = "ui_shop_item_iconbox_rareicon";
                sprite.MakePixelPerfect();
                
                sprite = Outline_obj.GetComponent<UISprite>();
                sprite.spriteName = "ui_shop_item_iconbox_rare";
                sprite.MakePixelPerfect();
            }
            
            GameObject itemLv_obj = Utility.FindGameObject(itemCard.gameObject, CARD_OBJ_ITEMLV);
            
            // Level 0 hides the label; higher levels show as +level, for example +3.
            if (UserData.Instance.invenItemWeapon[i].itemLevel == 0)
            {
                itemLv_obj.SetActive(false);
            }
            else
            {
                itemLv_obj.GetComponent<UISysFontLabel>().Text = "+" + UserData.Instance.invenItemWeapon[i].itemLevel;
                itemLv_obj.GetComponent<UISysFontLabel>().MakePixelPerfect();
            }
            itemCardList.Add(itemCard);
        }

        // After all cards are added, the grid is moved to z -1 inside the scroll panel.
        rootScrollGrid.transform.localPosition = new Vector3(rootScrollGrid.transform.localPosition.x, rootScrollGrid.transform.localPosition.y , -1f);
    }

    /// <summary>
    /// Plays the button sound and rebuilds the helmet grid; selectedCardIndex is left unchanged.
    /// </summary>
    void BtnMenuHeadClicked()
    {
        mapUIMgr.PlaySound (MapSound.EFT_016_BUTTON);
        SetHeadList();
    }

    /// <summary>
    /// Rebuilds the grid with every entry of invenItemHead. There is no filter and no early return,
    /// so it always rebuilds. Setting selectedSubTab to None means a later switch to a weapon or
    /// armor sub tab never matches their same-sub-tab guard.
    /// </summary>
    void SetHeadList()
    {
        selectedMainTab = MainTab.Head;
        selectedSubTab = SubTab.None;

        SetSubTab(selectedMainTab);
        ClearItemCardList();

        GameObject panelItemScroll_obj = Instantiate(Utility.GetTownPrefab("Smelt/SmeltMenuItemScroll"), Vector3.zero, Quaternion.identity) as GameObject;
        this.panelItemScroll = panelItemScroll_obj.transform;
        this.panelItemScroll.parent = this.panelContent.transform;
        this.panelItemScroll.localPosition = new Vector3(0f, 0f, -5f);
        this.panelItemScroll.localScale = new Vector3(1f, 1f, 1f);

        this.panelScroll = Utility.FindGameObject(this.panelItemScroll.gameObject, "GridScroll");
        this.rootScrollGrid = Utility.FindGameObject(this.panelScroll.gameObject, "UIGrid");
        
        for (int i=0; i<UserData.Instance.invenItemHead.Count; i++){
            GameObject itemCard_obj = Instantiate(Utility.GetTownPrefab("Item/ItemIcon"), Vector3.zero, Quaternion.identity) as GameObject;
            Transform itemCard = itemCard_obj.transform;
            itemCard.transform.parent = this.rootScrollGrid.transform;
            itemCard.localPosition = new Vector3(0f, 0f, 0f);
            itemCard.localScale = new Vector3(1f, 1f, 1f);

            if(itemCard.GetComponent<UIPanel>() != null)
            {
                Destroy(itemCard.GetComponent<UIPanel>());
            }

            UIButtonMessage bm = itemCard.GetComponent<UIButtonMessage>();
            bm.target = this.gameObject;
            bm.functionName = "ItemCardClicked";
            
            // As in SetWeaponList, the card name is the list index that ItemCardClicked reads
            // back.
            itemCard.name = string.Empty + i;
            
            GameObject itemIcon_obj = Utility.FindGameObject(itemCard.gameObject,CARD_OBJ_ICON);
            UISprite sprite = itemIcon_obj.GetComponent<UISprite>();
            sprite.spriteName = UserData.Instance.invenItemHead[i].spriteName;
            sprite.MakePixelPerfect();

            GameObject Initial_obj = Utility.FindGameObject(itemCard.gameObject, CARD_OBJ_INITIAL);
            GameObject Outline_obj = Utility.FindGameObject(itemCard.gameObject, CARD_OBJ_OUTLINE);
            
            if (UserData.Instance.invenItemHead[i].itemRare == HeroItemRare.Normal)
            {
                Initial_obj.SetActive(false);
                
                sprite = Outline_obj.GetComponent<UISprite>();
                sprite.spriteName = "ui_shop_item_iconbox_nomal";
                sprite.MakePixelPerfect();
            }
            else if (UserData.Instance.invenItemHead[i].itemRare == HeroItemRare.Magic)
            {
                sprite = Initial_obj.GetComponent<UISprite>();
                sprite.spriteName = "ui_shop_item_iconbox_magicicon";
                sprite.MakePixelPerfect();
                
                sprite = Outline_obj.GetComponent<UISprite>();
                sprite.spriteName = "ui_shop_item_iconbox_magic";
                sprite.MakePixelPerfect();
            }
            else
            {
                sprite = Initial_obj.GetComponent<UISprite>();
                sprite.spriteName = "ui_shop_item_iconbox_rareicon";
                sprite.MakePixelPerfect();
                
                sprite = Outline_obj.GetComponent<UISprite>();
                sprite.spriteName = "ui_shop_item_iconbox_rare";
                sprite.MakePixelPerfect();
            }
            
            GameObject itemLv_obj = Utility.FindGameObject(itemCard.gameObject, CARD_OBJ_ITEMLV);
            
            if (UserData.Instance.invenItemHead[i].itemLevel == 0)
            {
                itemLv_obj.SetActive(false);
            }
            else
            {
                itemLv_obj.GetComponent<UISysFontLabel>().Text = "+" + UserData.Instance.invenItemHead[i].itemLevel;
                itemLv_obj.GetComponent<UISysFontLabel>().MakePixelPerfect();
            }
            itemCardList.Add (itemCard);
        }

        rootScrollGrid.transform.localPosition = new Vector3(rootScrollGrid.transform.localPosition.x, rootScrollGrid.transform.localPosition.y , -1f);
    }

    /// <summary>
    /// Opens armor on the Robe sub tab. Unlike the weapon button, it does not reset
    /// selectedCardIndex.
    /// </summary>
    void BtnMenuArmorClicked()
    {
        mapUIMgr.PlaySound (MapSound.EFT_016_BUTTON);
        SetArmorList (SmeltMenu.MainTab.Armor, SmeltMenu.SubTab.Robe);
    }

    /// <summary>
    /// Same flow as SetWeaponList, over invenItemArmor. Robe and Tunic select their own class, and
    /// any other sub tab selects Armor. The same-sub-tab guard and the card naming by full list
    /// index both apply.
    /// </summary>
    void SetArmorList (SmeltMenu.MainTab mtab, SmeltMenu.SubTab stab, bool isRefresh = false)
    {
        if (selectedSubTab == stab && isRefresh == false)
        {
            return;
        }
        selectedMainTab = mtab;
        selectedSubTab = stab;

        SetSubTab(selectedMainTab);
        ClearItemCardList();
        
        GameObject panelItemScroll_obj = Instantiate(Utility.GetTownPrefab("Smelt/SmeltMenuItemScroll"), Vector3.zero, Quaternion.identity) as GameObject;
        this.panelItemScroll = panelItemScroll_obj.transform;
        this.panelItemScroll.parent = this.panelContent.transform;
        this.panelItemScroll.localPosition = new Vector3(0f, 0f, -5f);
        this.panelItemScroll.localScale = new Vector3(1f, 1f, 1f);

        this.panelScroll = Utility.FindGameObject(this.panelItemScroll.gameObject, "GridScroll");
        this.rootScrollGrid = Utility.FindGameObject(this.panelScroll.gameObject, "UIGrid");

        HeroItemClass hico;
        if (stab == SubTab.Robe)
        {
            hico = HeroItemClass.Robe;
        }
        else if (stab == SubTab.Tunic)
        {
            hico = HeroItemClass.Tunic;
        }
        else 
        {
            hico = HeroItemClass.Armor;
        }

        for (int i=0; i<UserData.Instance.invenItemArmor.Count; i++){
            if (UserData.Instance.invenItemArmor[i].itemClass != hico)
            {
                continue;
            }
            GameObject itemCard_obj = Instantiate(Utility.GetTownPrefab("Item/ItemIcon"), Vector3.zero, Quaternion.identity) as GameObject;
            Transform itemCard = itemCard_obj.transform;
            itemCard.transform.parent = this.rootScrollGrid.transform;
            itemCard.localPosition = new Vector3(0f, 0f, 0f);
            itemCard.localScale = new Vector3(1f, 1f, 1f);

            if(itemCard.GetComponent<UIPanel>() != null)
            {
                Destroy(itemCard.GetComponent<UIPanel>());
            }

            UIButtonMessage bm = itemCard.GetComponent<UIButtonMessage>();
            bm.target = this.gameObject;
            bm.functionName = "ItemCardClicked";
            
            // The name is the index in the full invenItemArmor list, including the items skipped
            // by the filter.
            itemCard.name = string.Empty + i;
            
            GameObject itemIcon_obj = Utility.FindGameObject(itemCard.gameObject,CARD_OBJ_ICON);
            UISprite sprite = itemIcon_obj.GetComponent<UISprite>();
            sprite.spriteName = UserData.Instance.invenItemArmor[i].spriteName;
            sprite.MakePixelPerfect();

            GameObject Initial_obj = Utility.FindGameObject(itemCard.gameObject, CARD_OBJ_INITIAL);
            GameObject Outline_obj = Utility.FindGameObject(itemCard.gameObject, CARD_OBJ_OUTLINE);
            
            if (UserData.Instance.invenItemArmor[i].itemRare == HeroItemRare.Normal)
            {
                Initial_obj.SetActive(false);
                
                sprite = Outline_obj.GetComponent<UISprite>();
                sprite.spriteName = "ui_shop_item_iconbox_nomal";
                sprite.MakePixelPerfect();
            }
            else if (UserData.Instance.invenItemArmor[i].itemRare == HeroItemRare.Magic)
            {
                sprite = Initial_obj.GetComponent<UISprite>();
                sprite.spriteName = "ui_shop_item_iconbox_magicicon";
                sprite.MakePixelPerfect();
                
                sprite = Outline_obj.GetComponent<UISprite>();
                sprite.spriteName = "ui_shop_item_iconbox_magic";
                sprite.MakePixelPerfect();
            }
            else
            {
                sprite = Initial_obj.GetComponent<UISprite>();
                sprite.spriteName = "ui_shop_item_iconbox_rareicon";
                sprite.MakePixelPerfect();
                
                sprite = Outline_obj.GetComponent<UISprite>();
                sprite.spriteName = "ui_shop_item_iconbox_rare";
                sprite.MakePixelPerfect();
            }
            
            GameObject itemLv_obj = Utility.FindGameObject(itemCard.gameObject, CARD_OBJ_ITEMLV);
            
            if (UserData.Instance.invenItemArmor[i].itemLevel == 0)
            {
                itemLv_obj.SetActive(false);
            }
            else
            {
                itemLv_obj.GetComponent<UISysFontLabel>().Text = "+" + UserData.Instance.invenItemArmor[i].itemLevel;
                itemLv_obj.GetComponent<UISysFontLabel>().MakePixelPerfect();
            }
            itemCardList.Add (itemCard);
        }

        rootScrollGrid.transform.localPosition = new Vector3(rootScrollGrid.transform.localPosition.x, rootScrollGrid.transform.localPosition.y , -1f);
    }

    /// <summary>
    /// Plays the button sound and rebuilds the accessory grid; selectedCardIndex is left unchanged.
    /// </summary>
    void BtnMenuAccessoryClicked()
    {
        mapUIMgr.PlaySound (MapSound.EFT_016_BUTTON);
        SetAccessoryList ();
    }

    /// <summary>
    /// Rebuilds the grid from every entry of invenItemAccessory without filtering. Like
    /// SetHeadList, it always rebuilds and sets the sub tab to None.
    /// </summary>
    void SetAccessoryList()
    {
        selectedMainTab = MainTab.Accessory;
        selectedSubTab = SubTab.None;

        SetSubTab(selectedMainTab);
        ClearItemCardList();

        GameObject panelItemScroll_obj = Instantiate(Utility.GetTownPrefab("Smelt/SmeltMenuItemScroll"), Vector3.zero, Quaternion.identity) as GameObject;
        this.panelItemScroll = panelItemScroll_obj.transform;
        this.panelItemScroll.parent = this.panelContent.transform;
        this.panelItemScroll.localPosition = new Vector3(0f, 0f, -5f);
        this.panelItemScroll.localScale = new Vector3(1f, 1f, 1f);

        this.panelScroll = Utility.FindGameObject(this.panelItemScroll.gameObject, "GridScroll");
        this.rootScrollGrid = Utility.FindGameObject(this.panelScroll.gameObject, "UIGrid");

        for (int i=0; i<UserData.Instance.invenItemAccessory.Count; i++){
            GameObject itemCard_obj = Instantiate(Utility.GetTownPrefab("Item/ItemIcon"), Vector3.zero, Quaternion.identity) as GameObject;
            Transform itemCard = itemCard_obj.transform;
            itemCard.transform.parent = this.rootScrollGrid.transform;
            itemCard.localPosition = new Vector3(0f, 0f, 0f);
            itemCard.localScale = new Vector3(1f, 1f, 1f);

            if(itemCard.GetComponent<UIPanel>() != null)
            {
                Destroy(itemCard.GetComponent<UIPanel>());
            }

            UIButtonMessage bm = itemCard.GetComponent<UIButtonMessage>();
            bm.target = this.gameObject;
            bm.functionName = "ItemCardClicked";
            
            itemCard.name = string.Empty + i;
            
            GameObject itemIcon_obj = Utility.FindGameObject(itemCard.gameObject,CARD_OBJ_ICON);
            UISprite sprite = itemIcon_obj.GetComponent<UISprite>();
            sprite.spriteName = UserData.Instance.invenItemAccessory[i].spriteName;
            sprite.MakePixelPerfect();

            GameObject Initial_obj = Utility.FindGameObject(itemCard.gameObject, CARD_OBJ_INITIAL);
            GameObject Outline_obj = Utility.FindGameObject(itemCard.gameObject, CARD_OBJ_OUTLINE);
            
            if (UserData.Instance.invenItemAccessory[i].itemRare == HeroItemRare.Normal)
            {
                Initial_obj.SetActive(false);
                
                sprite = Outline_obj.GetComponent<UISprite>();
                sprite.spriteName = "ui_shop_item_iconbox_nomal";
                sprite.MakePixelPerfect();
            }
            else if (UserData.Instance.invenItemAccessory[i].itemRare == HeroItemRare.Magic)
            {
                sprite = Initial_obj.GetComponent<UISprite>();
                sprite.spriteName = "ui_shop_item_iconbox_magicicon";
                sprite.MakePixelPerfect();
                
                sprite = Outline_obj.GetComponent<UISprite>();
                sprite.spriteName = "ui_shop_item_iconbox_magic";
                sprite.MakePixelPerfect();
            }
            else
            {
                sprite = Initial_obj.GetComponent<UISprite>();
                sprite.spriteName = "ui_shop_item_iconbox_rareicon";
                sprite.MakePixelPerfect();
                
                sprite = Outline_obj.GetComponent<UISprite>();
                sprite.spriteName = "ui_shop_item_iconbox_rare";
                sprite.MakePixelPerfect();
            }
            
            GameObject itemLv_obj = Utility.FindGameObject(itemCard.gameObject, CARD_OBJ_ITEMLV);
            
            if (UserData.Instance.invenItemAccessory[i].itemLevel == 0)
            {
                itemLv_obj.SetActive(false);
            }
            else
            {
                itemLv_obj.GetComponent<UISysFontLabel>().Text = "+" + UserData.Instance.invenItemAccessory[i].itemLevel;
                itemLv_obj.GetComponent<UISysFontLabel>().MakePixelPerfect();
            }
            itemCardList.Add (itemCard);
        }

        rootScrollGrid.transform.localPosition = new Vector3(rootScrollGrid.transform.localPosition.x, rootScrollGrid.transform.localPosition.y , -1f);
    }

    /// <summary>
    /// Assigns a sub tab to each of the six slots for the category. Weapon uses all six, Armor uses
    /// three and hides the rest, and every other category hides all six. It runs after
    /// selectedSubTab is updated so the right slot is highlighted.
    /// </summary>
    public void SetSubTab(SmeltMenu.MainTab mTab)
    {
        switch (mTab)
        {
        case SmeltMenu.MainTab.Weapon:
            SetSubTabButton (btnSubTab0, sprSubTabFont0, SmeltMenu.SubTab.Sword);
            SetSubTabButton (btnSubTab1, sprSubTabFont1, SmeltMenu.SubTab.Club);
            SetSubTabButton (btnSubTab2, sprSubTabFont2, SmeltMenu.SubTab.Knuckle);
            SetSubTabButton (btnSubTab3, sprSubTabFont3, SmeltMenu.SubTab.Spear);
            SetSubTabButton (btnSubTab4, sprSubTabFont4, SmeltMenu.SubTab.Wand);
            SetSubTabButton (btnSubTab5, sprSubTabFont5, SmeltMenu.SubTab.Bow);
            break;
            
        case SmeltMenu.MainTab.Armor:
            SetSubTabButton (btnSubTab0, sprSubTabFont0, SmeltMenu.SubTab.Robe);
            SetSubTabButton (btnSubTab1, sprSubTabFont1, SmeltMenu.SubTab.Tunic);
            SetSubTabButton (btnSubTab2, sprSubTabFont2, SmeltMenu.SubTab.Armor);
            SetSubTabButton (btnSubTab3, sprSubTabFont3, SmeltMenu.SubTab.None);
            SetSubTabButton (btnSubTab4, sprSubTabFont4, SmeltMenu.SubTab.None);
            SetSubTabButton (btnSubTab5, sprSubTabFont5, SmeltMenu.SubTab.None);
            break;

        default:
            SetSubTabButton (btnSubTab0, sprSubTabFont0, SmeltMenu.SubTab.None);
            SetSubTabButton (btnSubTab1, sprSubTabFont1, SmeltMenu.SubTab.None);
            SetSubTabButton (btnSubTab2, sprSubTabFont2, SmeltMenu.SubTab.None);
            SetSubTabButton (btnSubTab3, sprSubTabFont3, SmeltMenu.SubTab.None);
            SetSubTabButton (btnSubTab4, sprSubTabFont4, SmeltMenu.SubTab.None);
            SetSubTabButton (btnSubTab5, sprSubTabFont5, SmeltMenu.SubTab.None);
            break;
        }
    }

    /// <summary>
    /// Configures one slot. None hides the button and its label sprite and clears the handler name.
    /// Any other value sets the matching click handler and shows the label; only the selected sub
    /// tab gets the background at alpha 1 and the _on sprite, while the others get alpha 0 and the
    /// _off sprite.
    /// </summary>
    public void SetSubTabButton(GameObject btn_go, GameObject font_go, SmeltMenu.SubTab sTab)
    {
        if (sTab == SmeltMenu.SubTab.None)
        {
            btn_go.GetComponent<UISprite>().alpha = 0f;
            btn_go.GetComponent<UIButtonMessage>().functionName = string.Empty;
            
            font_go.GetComponent<UISprite>().spriteName = "ui_shop_item_minitap_button_none";
            font_go.GetComponent<UISprite>().alpha = 0f;
        }
        else if (sTab == SmeltMenu.SubTab.Sword)
        {
            btn_go.GetComponent<UIButtonMessage>().functionName = "SubTabSwordClicked";
            if (sTab == selectedSubTab)
            {
                btn_go.GetComponent<UISprite>().alpha = 1f;
                font_go.GetComponent<UISprite>().spriteName = "ui_shop_item_minitap_button_sword_on";
            }
            else
            {
                btn_go.GetComponent<UISprite>().alpha = 0f;
                font_go.GetComponent<UISprite>().spriteName = "ui_shop_item_minitap_button_sword_off";
            }
            font_go.GetComponent<UISprite>().alpha = 1f;

        }
        else if (sTab == SmeltMenu.SubTab.Axe)
        {
            btn_go.GetComponent<UIButtonMessage>().functionName = "SubTabAxeClicked";
            if (sTab == selectedSubTab)
            {
                btn_go.GetComponent<UISprite>().alpha = 1f;
                font_go.GetComponent<UISprite>().spriteName = "ui_shop_item_minitap_button_axe_on";
            }
            else
            {
                btn_go.GetComponent<UISprite>().alpha = 0f;
                font_go.GetComponent<UISprite>().spriteName = "ui_shop_item_minitap_button_axe_off";
            }
            font_go.GetComponent<UISprite>().alpha = 1f;
        }
        else if (sTab == SmeltMenu.SubTab.Club)
        {
            btn_go.GetComponent<UIButtonMessage>().functionName = "SubTabClubClicked";
            if (sTab == selectedSubTab)
            {
                btn_go.GetComponent<UISprite>().alpha = 1f;
                font_go.GetComponent<UISprite>().spriteName = "ui_shop_item_minitap_button_club_on";
            }
            else
            {
                btn_go.GetComponent<UISprite>().alpha = 0f;
                font_go.GetComponent<UISprite>().spriteName = "ui_shop_item_minitap_button_club_off";
            }
            font_go.GetComponent<UISprite>().alpha = 1f;
        }
        else if (sTab == SmeltMenu.SubTab.Knuckle)
        {
            btn_go.GetComponent<UIButtonMessage>().functionName = "SubTabKnuckleClicked";
            if (sTab == selectedSubTab)
            {
                btn_go.GetComponent<UISprite>().alpha = 1f;
                font_go.GetComponent<UISprite>().spriteName = "ui_shop_item_minitap_button_knuckle_on";
            }
            else
            {
                btn_go.GetComponent<UISprite>().alpha = 0f;
                font_go.GetComponent<UISprite>().spriteName = "ui_shop_item_minitap_button_knuckle_off";
            }
            font_go.GetComponent<UISprite>().alpha = 1f;
        }
        else if (sTab == SmeltMenu.SubTab.Spear)
        {
            btn_go.GetComponent<UIButtonMessage>().functionName = "SubTabSpearClicked";
            if (sTab == selectedSubTab)
            {
                btn_go.GetComponent<UISprite>().alpha = 1f;
                font_go.GetComponent<UISprite>().spriteName = "ui_shop_item_minitap_button_spear_on";
            }
            else
            {
                btn_go.GetComponent<UISprite>().alpha = 0f;
                font_go.GetComponent<UISprite>().spriteName = "ui_shop_item_minitap_button_spear_off";
            }
            font_go.GetComponent<UISprite>().alpha = 1f;
        }
        else if (sTab == SmeltMenu.SubTab.Wand)
        {
            btn_go.GetComponent<UIButtonMessage>().functionName = "SubTabWandClicked";
            if (sTab == selectedSubTab)
            {
                btn_go.GetComponent<UISprite>().alpha = 1f;
                font_go.GetComponent<UISprite>().spriteName = "ui_shop_item_minitap_button_wand_on";
            }
            else
            {
                btn_go.GetComponent<UISprite>().alpha = 0f;
                font_go.GetComponent<UISprite>().spriteName = "ui_shop_item_minitap_button_wand_off";
            }	
            font_go.GetComponent<UISprite>().alpha = 1f;
        }
        else if (sTab == SmeltMenu.SubTab.Bow)
        {
            btn_go.GetComponent<UIButtonMessage>().functionName = "SubTabBowClicked";
            if (sTab == selectedSubTab)
            {
                btn_go.GetComponent<UISprite>().alpha = 1f;
                font_go.GetComponent<UISprite>().spriteName = "ui_shop_item_minitap_button_bow_on";
            }
            else
            {
                btn_go.GetComponent<UISprite>().alpha = 0f;
                font_go.GetComponent<UISprite>().spriteName = "ui_shop_item_minitap_button_bow_off";
            }	
            font_go.GetComponent<UISprite>().alpha = 1f;

        }
        else if (sTab == SmeltMenu.SubTab.Robe)
        {
            btn_go.GetComponent<UIButtonMessage>().functionName = "SubTabRobeClicked";
            if (sTab == selectedSubTab)
            {
                btn_go.GetComponent<UISprite>().alpha = 1f;
                font_go.GetComponent<UISprite>().spriteName = "ui_shop_item_minitap_button_robe_on";
            }
            else
            {
                btn_go.GetComponent<UISprite>().alpha = 0f;
                font_go.GetComponent<UISprite>().spriteName = "ui_shop_item_minitap_button_robe_off";
            }
            font_go.GetComponent<UISprite>().alpha = 1f;

        }
        else if (sTab == SmeltMenu.SubTab.Tunic)
        {
            btn_go.GetComponent<UIButtonMessage>().functionName = "SubTabTunicClicked";
            if (sTab == selectedSubTab)
            {
                btn_go.GetComponent<UISprite>().alpha = 1f;
                font_go.GetComponent<UISprite>().spriteName = "ui_shop_item_minitap_button_leather_on";
            }
            else
            {
                btn_go.GetComponent<UISprite>().alpha = 0f;
                font_go.GetComponent<UISprite>().spriteName = "ui_shop_item_minitap_button_leather_off";
            }
            font_go.GetComponent<UISprite>().alpha = 1f;

        }
        else
        {
            // Every value not matched above reaches this branch and is shown as the Armor sub tab.
            btn_go.GetComponent<UIButtonMessage>().functionName = "SubTabArmorClicked";
            if (sTab == selectedSubTab)
            {
                btn_go.GetComponent<UISprite>().alpha = 1f;
                font_go.GetComponent<UISprite>().spriteName = "ui_shop_item_minitap_button_hvamor_on";
            }
            else
            {
                btn_go.GetComponent<UISprite>().alpha = 0f;
                font_go.GetComponent<UISprite>().spriteName = "ui_shop_item_minitap_button_hvamor_off";
            }	
            font_go.GetComponent<UISprite>().alpha = 1f;
        }

        // MakePixelPerfect sizes the label sprite to whichever sprite was just chosen, including
        // the hidden none sprite.
        font_go.GetComponent<UISprite>().MakePixelPerfect();
    }


    /// <summary>
    /// Each sub tab handler rebuilds its list, which is skipped if that sub tab is already shown,
    /// and then clears the card selection.
    /// </summary>
    void SubTabSwordClicked()
    {
        Debug.Log ("SubTabSwordClicked");
        SetWeaponList (SmeltMenu.MainTab.Weapon, SmeltMenu.SubTab.Sword);
        selectedCardIndex = -1;
    }
    void SubTabAxeClicked()
    {
        Debug.Log ("SubTabAxeClicked");
        SetWeaponList (SmeltMenu.MainTab.Weapon, SmeltMenu.SubTab.Axe);
        selectedCardIndex = -1;
    }
    void SubTabClubClicked()
    {
        Debug.Log ("SubTabClubClicked");
        SetWeaponList (SmeltMenu.MainTab.Weapon, SmeltMenu.SubTab.Club);
        selectedCardIndex = -1;
    }
    void SubTabKnuckleClicked()
    {
        Debug.Log ("SubTabKnuckleClicked");
        SetWeaponList (SmeltMenu.MainTab.Weapon, SmeltMenu.SubTab.Knuckle);
        selectedCardIndex = -1;
    }
    void SubTabSpearClicked()
    {
        Debug.Log ("SubTabSpearClicked");
        SetWeaponList (SmeltMenu.MainTab.Weapon, SmeltMenu.SubTab.Spear);
        selectedCardIndex = -1;
    }
    void SubTabWandClicked()
    {
        Debug.Log ("SubTabWandClicked");
        SetWeaponList (SmeltMenu.MainTab.Weapon, SmeltMenu.SubTab.Wand);
        selectedCardIndex = -1;
    }
    void SubTabBowClicked()
    {
        Debug.Log ("SubTabBowClicked");
        SetWeaponList (SmeltMenu.MainTab.Weapon, SmeltMenu.SubTab.Bow);
        selectedCardIndex = -1;
    }
    void SubTabRobeClicked()
    {
        Debug.Log ("SubTabRobeClicked");
        SetArmorList (SmeltMenu.MainTab.Armor, SmeltMenu.SubTab.Robe);
        selectedCardIndex = -1;
    }
    void SubTabTunicClicked()
    {
        Debug.Log ("SubTabTunicClicked");
        SetArmorList (SmeltMenu.MainTab.Armor, SmeltMenu.SubTab.Tunic);
        selectedCardIndex = -1;
    }
    void SubTabArmorClicked()
    {
        Debug.Log ("SubTabArmorClicked");
        SetArmorList (SmeltMenu.MainTab.Armor, SmeltMenu.SubTab.Armor);
        selectedCardIndex = -1;
    }


    /// <summary>
    /// Turns the clicked card's name back into an index into the current category's full inventory
    /// list, stores that item as selectedItem and opens the info panel for it. The index stays
    /// valid only while the list keeps the order it had when the grid was built.
    /// </summary>
    void ItemCardClicked(GameObject sender)
    {
        Debug.Log("Card Id : " + sender.name);
        // The card name is parsed as an integer; the builders always write one.
        int cardIndex = int.Parse(sender.name);
        Debug.Log("start-----selectedCardIndex=" + selectedCardIndex);

        selectedCardIndex = cardIndex;
        // Weapon, Head and Armor read their own lists, and any other category reads
        // invenItemAccessory.
        if (selectedMainTab == MainTab.Weapon)
        {
            selectedItem = UserData.Instance.invenItemWeapon [selectedCardIndex];
        }
        else if (selectedMainTab == MainTab.Head)
        {
            selectedItem = UserData.Instance.invenItemHead [selectedCardIndex];
        }
        else if (selectedMainTab == MainTab.Armor)
        {
            selectedItem = UserData.Instance.invenItemArmor [selectedCardIndex];
        }
        else
        {
            selectedItem = UserData.Instance.invenItemAccessory [selectedCardIndex];
        }

        // The info panel is placed at z -10 in the content panel. Escape and ItemInfoCloseClicked
        // both close it.
        GameObject panelItemInfo_obj = Instantiate(Utility.GetTownPrefab("Smelt/SmeltItemInfo")) as GameObject;
        this.panelItemInfo = panelItemInfo_obj.transform;
        this.panelItemInfo.parent = this.panelContent.transform;
        this.panelItemInfo.localPosition = new Vector3(0f, 0f, -10f);
        this.panelItemInfo.localScale = Vector3.one;

        UIButtonMessage buttonMessage;

        GameObject btn_close = Utility.FindGameObject(this.panelItemInfo.gameObject, "BtnClose");
        buttonMessage = btn_close.GetComponent<UIButtonMessage>();
        buttonMessage.target = this.gameObject;
        buttonMessage.functionName = "ItemInfoCloseClicked";

        GameObject btn_upgrade = Utility.FindGameObject(this.panelItemInfo.gameObject, "BtnUpgrade");
        buttonMessage = btn_upgrade.GetComponent<UIButtonMessage>();
        buttonMessage.target = this.gameObject;
        buttonMessage.functionName = "ItemInfoUpgradeClicked";

        GameObject itemInfo = Utility.FindGameObject (this.panelItemInfo.gameObject, "ItemInfo");
        GameObject itemBase = Utility.FindGameObject (itemInfo, "SpriteItemBase");
        // CreateItemIcon puts the large icon at the position of SpriteItemBase and replaces any
        // icon made earlier.
        CreateItemIcon(selectedItem, itemInfo, itemBase);

        UISysFontLabel label;

        label = Utility.FindGameObject (itemInfo, "LblItemName").GetComponent<UISysFontLabel> ();
        label.Text = Xmls.Instance.GetItemName (selectedItem);
        label.MakePixelPerfect ();

        label = Utility.FindGameObject (itemInfo, "LblExplain").GetComponent<UISysFontLabel> ();
        label.Text = Xmls.Instance.GetItemText (selectedItem);
        label.MakePixelPerfect ();

        label = Utility.FindGameObject (itemInfo, CARD_OBJ_ITEMLV).GetComponent<UISysFontLabel> ();
        // Level 0 leaves the level text empty instead of showing +0.
        if (selectedItem.itemLevel == 0)
        {
            label.Text = string.Empty;
        }
        else
        {
            label.Text = "+" + selectedItem.itemLevel;
            label.MakePixelPerfect ();
        }

        label = Utility.FindGameObject (itemInfo, "LblLevel").GetComponent<UISysFontLabel> ();
        // limitLevel is shown with an LV. prefix; it is a different field from itemLevel, the
        // upgrade level.
        label.Text = "LV." + selectedItem.limitLevel;
        label.MakePixelPerfect ();

        label = Utility.FindGameObject (itemInfo, "LblItemType").GetComponent<UISysFontLabel> ();
        // The name of the class enum value is shown as the type text.
        label.Text = selectedItem.itemClass + string.Empty;
        label.MakePixelPerfect ();

        label = Utility.FindGameObject (itemInfo, "LblMainStat").GetComponent<UISysFontLabel> ();
        label.Text = ReturnStringMainStat (selectedItem);
        label.MakePixelPerfect ();

        label = Utility.FindGameObject (itemInfo, "LblSubStat").GetComponent<UISysFontLabel> ();
        label.Text = ReturnStringSubStat(selectedItem);
        label.MakePixelPerfect ();

        UILabel itemPrice = Utility.FindGameObject (itemInfo, "LblItemPrice").GetComponent<UILabel> ();
        itemPrice.text = Utility.GetMoneyFormatString(selectedItem.price);

        mapUIMgr.PlaySound (MapSound.ITEM_UNEQUIP);
    }

    /// <summary>
    /// Builds a copy of the item card for a panel that cannot be clicked. It destroys the previous
    /// large icon and parents a new ItemIcon under parent at center's local position, 0.5 lower on
    /// z. It then strips the UIPanel and UIButtonMessage and applies the same icon, rarity frame
    /// and level label rules as the grid cards. The result is stored in itemIconGO so the next call
    /// or a panel close can remove it.
    /// </summary>
    public void CreateItemIcon(XmlData.XmlItem idata, GameObject parent, GameObject center)
    {
        if (itemIconGO != null)
        {
            Destroy(itemIconGO);
            itemIconGO = null;
        }

        GameObject itemCard_obj = Instantiate(Utility.GetTownPrefab("Item/ItemIcon"), Vector3.zero, Quaternion.identity) as GameObject;
        Transform itemCard = itemCard_obj.transform;
        itemCard.transform.parent = parent.transform;
        
        Vector3 vec3 = center.transform.localPosition;
        // Lowering z by 0.5 places the icon slightly apart from the base sprite it is centred on.
        vec3.z -= 0.5f;
        itemCard.localPosition = vec3;
        itemCard.localScale = new Vector3(1f, 1f, 1f);

        if(itemCard.GetComponent<UIPanel>() != null)
        {
            Destroy(itemCard.GetComponent<UIPanel>());
        }

        // Removing UIButtonMessage stops the large icon from sending ItemCardClicked.
        Destroy(itemCard.GetComponent<UIButtonMessage>());

        // icon set
        GameObject itemIcon_obj = Utility.FindGameObject(itemCard.gameObject,CARD_OBJ_ICON);
        UISprite sprite = itemIcon_obj.GetComponent<UISprite>();
        sprite.spriteName = idata.spriteName;
        sprite.MakePixelPerfect();

        // outline change
        GameObject Initial_obj = Utility.FindGameObject(itemCard.gameObject, CARD_OBJ_INITIAL);
        GameObject Outline_obj = Utility.FindGameObject(itemCard.gameObject, CARD_OBJ_OUTLINE);
        
        if (idata.itemRare == HeroItemRare.Normal)
        {
            Initial_obj.SetActive(false);
            
            sprite = Outline_obj.GetComponent<UISprite>();
            sprite.spriteName = "ui_shop_item_iconbox_nomal";
            sprite.MakePixelPerfect();
        }
        else if (idata.itemRare == HeroItemRare.Magic)
        {
            sprite = Initial_obj.GetComponent<UISprite>();
            sprite.spriteName = "ui_shop_item_iconbox_magicicon";
            sprite.MakePixelPerfect();
            
            sprite = Outline_obj.GetComponent<UISprite>();
            sprite.spriteName = "ui_shop_item_iconbox_magic";
            sprite.MakePixelPerfect();
        }
        else
        {
            sprite = Initial_obj.GetComponent<UISprite>();
            sprite.spriteName = "ui_shop_item_iconbox_rareicon";
            sprite.MakePixelPerfect();
            
            sprite = Outline_obj.GetComponent<UISprite>();
            sprite.spriteName = "ui_shop_item_iconbox_rare";
            sprite.MakePixelPerfect();
        }

        // number off
        GameObject itemLv_obj = Utility.FindGameObject(itemCard.gameObject, CARD_OBJ_ITEMLV);
        
        if (idata.itemLevel == 0)
        {
            itemLv_obj.SetActive(false);
        }
        else
        {
            itemLv_obj.GetComponent<UISysFontLabel>().Text = "+" + idata.itemLevel;
            itemLv_obj.GetComponent<UISysFontLabel>().MakePixelPerfect();
        }
        
        // Only this one icon is tracked, so a second panel's icon replaces the first.
        itemIconGO = itemCard.gameObject;
    }

    /// <summary>
    /// Removes the large icon and the info panel; the card selection is kept.
    /// </summary>
    void ItemInfoCloseClicked()
    {
        mapUIMgr.PlaySound (MapSound.EFT_023_BRD_MOVE);
        if (itemIconGO != null)
        {
            Destroy(itemIconGO);
            itemIconGO = null;
        }

        Destroy(this.panelItemInfo.gameObject);
        this.panelItemInfo = null;
    }

    /// <summary>
    /// Replaces the info panel with the upgrade panel for selectedItem. Items at level 9 or above
    /// only get the max-level alert, so the upgrade table rows read from here are at most index 8.
    /// The panel is instantiated before SetItemUpgradeInfo runs, because that method looks up its
    /// labels inside panelItemUpgrade.
    /// </summary>
    void ItemInfoUpgradeClicked()
    {
        Debug.Log("--ItemInfoUpgradeClicked");

        // Level 9 is the cap: the alert is shown, and the info panel stays open.
        if (selectedItem.itemLevel >= 9)
        {
            Strings.ShowPopupAlertMsg(this.gameObject, MsgId.MsgSmetItemUpgradeMax);
            return;
        }

        if (this.panelItemInfo != null)
        {
            Destroy(this.panelItemInfo.gameObject);
            this.panelItemInfo = null;
        }

        GameObject panelItemUpgrade_obj = Instantiate(Utility.GetTownPrefab("Smelt/SmeltItemUpgrade")) as GameObject;
        this.panelItemUpgrade = panelItemUpgrade_obj.transform;
        this.panelItemUpgrade.parent = this.panelContent.transform;
        this.panelItemUpgrade.localPosition = new Vector3(0f, 0f, -10f);
        this.panelItemUpgrade.localScale = Vector3.one;

        UIButtonMessage buttonMessage;

        GameObject btn_close = Utility.FindGameObject(this.panelItemUpgrade.gameObject, "BtnClose");
        buttonMessage = btn_close.GetComponent<UIButtonMessage>();
        buttonMessage.target = this.gameObject;
        buttonMessage.functionName = "ItemUpgradeCloseClicked";

        // The upgrade buttons are kept in fields so that the level rule can show or hide them
        // after each roll.
        btnGoldUpgrade = Utility.FindGameObject(this.panelItemUpgrade.gameObject, "BtnGoldUpgrade");
        buttonMessage = btnGoldUpgrade.GetComponent<UIButtonMessage>();
        buttonMessage.target = this.gameObject;
        buttonMessage.functionName = "ItemGoldUpgradeClicked";

        btnStarUpgrade = Utility.FindGameObject(this.panelItemUpgrade.gameObject, "BtnStarUpgrade");
        buttonMessage = btnStarUpgrade.GetComponent<UIButtonMessage>();
        buttonMessage.target = this.gameObject;
        buttonMessage.functionName = "ItemStarUpgradeClicked";

        // This loads the costs, rates, penalty mode and stat gains that the confirm popup and the
        // roll will use.
        SetItemUpgradeInfo (selectedItem);

        GameObject bg = Utility.FindGameObject (this.panelItemUpgrade.gameObject, "BgPanel");
        // The effect objects are found once for each panel and stay hidden until StartEffectAni
        // shows them.
        sprAniFire = Utility.FindGameObject(bg, "SprFireAni");
        sprAniFire.SetActive (false);

        GameObject hammer = Utility.FindGameObject (this.panelItemUpgrade.gameObject, "HammerPanel");
        sprAniHammer = Utility.FindGameObject(hammer, "SprAniHammer");
        sprAniHammer.SetActive (false);

        GameObject top = Utility.FindGameObject (this.panelItemUpgrade.gameObject, "TopPanel");
        slicedWhite = Utility.FindGameObject(top, "SSprWhite");
        // The white overlay's UIStretch is given the menu's own Camera child, so it stretches
        // against that camera.
        slicedWhite.GetComponent<UIStretch>().uiCamera = Utility.FindGameObject(this.gameObject, "Camera").camera;
        slicedWhite.SetActive (false);

        // Activate
        if (selectedItem.itemLevel >= 9)
        {
            this.btnGoldUpgrade.SetActive(false);
            this.btnStarUpgrade.SetActive(false);
        }
        else
        {
            this.btnGoldUpgrade.SetActive(true);
            this.btnStarUpgrade.SetActive(true);
        }

        mapUIMgr.PlaySound (MapSound.EFT_016_BUTTON);
    }

    /// <summary>
    /// Closes the upgrade panel and rebuilds the current category's grid with refresh, so the cards
    /// show new levels, the new order after a penalty, or the removed item. The Head and Accessory
    /// paths go through their button handlers, so they also play the button sound.
    /// </summary>
    void ItemUpgradeCloseClicked()
    {
        mapUIMgr.PlaySound (MapSound.EFT_023_BRD_MOVE);
        DestroyUpgradePop();
        if (selectedMainTab == MainTab.Weapon)
        {
            SetWeaponList (selectedMainTab, selectedSubTab, true);
        }
        else if (selectedMainTab == MainTab.Head)
        {
            BtnMenuHeadClicked();
        }
        else if (selectedMainTab == MainTab.Armor)
        {
            SetArmorList (selectedMainTab, selectedSubTab, true);
        }
        else
        {
            BtnMenuAccessoryClicked ();
        }
        selectedCardIndex = -1;
    }

    /// <summary>
    /// Clears the effect references before it destroys the panel that owns them, so the null checks
    /// in EndEffectAni skip them afterwards.
    /// </summary>
    void DestroyUpgradePop()
    {
        this.sprAniFire = null;
        this.sprAniHammer = null;
        this.slicedWhite = null;

        if (this.panelItemUpgrade != null)
        {
            Destroy(this.panelItemUpgrade.gameObject);
            this.panelItemUpgrade = null;
        }
    }

    /// <summary>
    /// Checks the balance against the goldCost loaded by SetItemUpgradeInfo and asks for
    /// confirmation. The upgrade starts only when PopupSelectBtnClicked receives a confirm from one
    /// of the three gold messages. With too little gold, a select popup offers the shop instead.
    /// </summary>
    void ItemGoldUpgradeClicked()
    {
        if (UserData.Instance.getUserGold() < goldCost)
        {
            Strings.ShowPopupSelectMsg(this.gameObject, MsgId.MsgNoGold);
            return;
        }

        // The cost is the message's only parameter, after ReturnCommaNum formatting.
        string[] param = new string[1];
        param[0] = Utility.ReturnCommaNum(goldCost, false);

        // The message states the failure mode: NONE, PENULTY, or any other value for removal of
        // the item.
        if (this.penulty == "NONE")
        {
            Strings.ShowPopupSelectMsg(this.gameObject, MsgId.MsgSmetItemUpgradeGoldNopanulty, param);
        }
        else if (this.penulty == "PENULTY")
        {
            Strings.ShowPopupSelectMsg(this.gameObject, MsgId.MsgSmetItemUpgradeGoldPanulty, param);
        }
        else
        {
            Strings.ShowPopupSelectMsg(this.gameObject, MsgId.MsgSmetItemUpgradeGoldDestroy, param);
        }

        mapUIMgr.PlaySound (MapSound.EFT_016_BUTTON);
    }

    /// <summary>
    /// Works like the gold path, but checks starCost and uses the star messages and the MsgNoStar
    /// shop prompt.
    /// </summary>
    void ItemStarUpgradeClicked()
    {
        if (UserData.Instance.getUserStar() < starCost)
        {
            Strings.ShowPopupSelectMsg(this.gameObject, MsgId.MsgNoStar);
            return;
        }

        string[] param = new string[1];
        param[0] = Utility.ReturnCommaNum(starCost, false);

        if (this.penulty == "NONE")
        {
            Strings.ShowPopupSelectMsg(this.gameObject, MsgId.MsgSmetItemUpgradeStarNopanulty, param);
        }
        else if (this.penulty == "PENULTY")
        {
            Strings.ShowPopupSelectMsg(this.gameObject, MsgId.MsgSmetItemUpgradeStarPanulty, param);
        }
        else
        {
            Strings.ShowPopupSelectMsg(this.gameObject, MsgId.MsgSmetItemUpgradeStarDestroy, param);
        }

        mapUIMgr.PlaySound (MapSound.EFT_016_BUTTON);
    }

    /// <summary>
    /// Opens the success panel at z -20 over the upgrade panel, with its OK button wired to
    /// SuccessCloseClicked. It is filled from selectedItem, which RunSuccess has already raised to
    /// the new level and stats.
    /// </summary>
    void CreateSuccessPanel()
    {
        GameObject panelSuccess_obj = Instantiate(Utility.GetTownPrefab("Smelt/SmeltSuccessPanel")) as GameObject;
        this.panelSuccess = panelSuccess_obj.transform;
        this.panelSuccess.parent = this.panelContent.transform;
        this.panelSuccess.localPosition = new Vector3(0f, 0f, -20f);
        this.panelSuccess.localScale = Vector3.one;

        UIButtonMessage buttonMessage;

        GameObject small = Utility.FindGameObject(this.panelSuccess.gameObject, "BasePanel");

        GameObject btn_ok = Utility.FindGameObject(small, "btnOK");
        buttonMessage = btn_ok.GetComponent<UIButtonMessage>();
        buttonMessage.target = this.gameObject;
        buttonMessage.functionName = "SuccessCloseClicked";

        if (itemIconGO != null)
        {
            Destroy(itemIconGO);
            itemIconGO = null;
        }
        GameObject itemInfo = Utility.FindGameObject (this.panelSuccess.gameObject, "ItemInfo");
        GameObject itemBase = Utility.FindGameObject (itemInfo, "SpriteItemBase");
        CreateItemIcon(selectedItem, itemInfo, itemBase);

        // The same ItemInfo object is looked up again to fill the level, type and stat labels
        // under the icon.
        GameObject small_info = Utility.FindGameObject (this.panelSuccess.gameObject, "ItemInfo");

        UISysFontLabel label;

        label = Utility.FindGameObject (small_info, "LblLevel").GetComponent<UISysFontLabel> ();
        label.Text = "LV." + selectedItem.limitLevel;
        label.MakePixelPerfect ();

        label = Utility.FindGameObject (small_info, "LblType").GetComponent<UISysFontLabel> ();
        label.Text = selectedItem.itemClass + string.Empty;
        label.MakePixelPerfect ();

        label = Utility.FindGameObject (small_info, "LblMainStat").GetComponent<UISysFontLabel> ();
        label.Text = ReturnStringMainStat (selectedItem);
        label.MakePixelPerfect ();

        label = Utility.FindGameObject (small_info, "LblSubStat").GetComponent<UISysFontLabel> ();
        label.Text = ReturnStringSubStat (selectedItem);
        label.MakePixelPerfect ();
    }

    /// <summary>
    /// Closes the upgrade and success panels, reopens the upgrade panel for the same item at its
    /// new level, and reports achievement and quest progress. At level 9 or above,
    /// ItemInfoUpgradeClicked only shows the max alert, so the grid is rebuilt to show the final
    /// level.
    /// </summary>
    public void SuccessCloseClicked()
    {
        DestroyUpgradePop ();
        // Reopening the panel loads the next level's costs, rates and penalty mode through
        // SetItemUpgradeInfo.
        ItemInfoUpgradeClicked ();

        if (selectedItem.itemLevel >= 9)
        {
            if (selectedMainTab == MainTab.Weapon)
            {
                SetWeaponList (selectedMainTab, selectedSubTab, true);
            }
            else if (selectedMainTab == MainTab.Head)
            {
                BtnMenuHeadClicked();
            }
            else if (selectedMainTab == MainTab.Armor)
            {
                SetArmorList (selectedMainTab, selectedSubTab, true);
            }
            else
            {
                BtnMenuAccessoryClicked ();
            }
        }
        
        // These two reports are sent on every successful upgrade, whatever the streak.
        UserData.Instance.UserSendMyAchivement(111, 1);
        UserData.Instance.UserSendMyAchivement(112, 1);

        // A successCombo of 3 or 4 takes the second branch and 5 or more takes the first, so each
        // close reports at most one streak.
        if (successCombo >= 5)
        {
            // 달성과제: 제련 연속 성공 5회
            UserData.Instance.UserSendMyAchivement(114, 1);
        }
        else if (successCombo >= 3)
        {
            // 달성과제: 제련 연속 성공 3회
            UserData.Instance.UserSendMyAchivement(113, 1);
        }

        if(selectedItem.itemLevel >= 9)
        {
            // 달성과제: 제련 초월
            UserData.Instance.UserSendMyAchivement(116, 1);
        }

        QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Item_Upgrade);

        // panelSuccess is cleared last; Escape in Update calls this method while the field is
        // non-null.
        Destroy (this.panelSuccess.gameObject);
        this.panelSuccess = null;
    }

    /// <summary>
    /// Rolls the outcome, applies it to the inventory, charges the chosen currency and sends a cost
    /// log and a full save over the network. Update calls it once, when the white fade completes,
    /// while selectedItem, selectedCardIndex, the costs and penulty are still as SetItemUpgradeInfo
    /// and the confirm left them.
    /// </summary>
    void RunItemUpgrade ()
    {
        int rate;

        // Random.Range with int arguments excludes the upper bound, so rate runs from 0 to 399.
        // The table rate is multiplied by 4 to cover that span: a goldRate of 30 succeeds for rate
        // 0 to 119, which is 120 of 400 values, or 30 percent.
        rate = UnityEngine.Random.Range(0, 400);
        isSuccess = false;

        if (selectedCostType == CostType.Gold)
        {
            // The rate row is the current level, read before RunSuccess raises it.
            if (rate < Xmls.Instance.itemUpgrade[selectedItem.itemLevel].goldRate * 4)
            {
                isSuccess = true;
            }
        }
        else
        {
            if (rate < Xmls.Instance.itemUpgrade[selectedItem.itemLevel].starRate * 4)
            {
                isSuccess = true;
            }
        }

        if (isSuccess)
        {
            RunSuccess();
        }
        else
        {
            // Any failure ends the success streak.
            successCombo = 0;
            if (penulty == "NONE")
            {
                Debug.Log("--fail!!");
            }
            else if (penulty == "PENULTY")
            {
                Debug.Log("--fail : item stat down!!");
                RunPenulty();
            }
            else
            {
                Debug.Log("--fail : item destroy!!");
                RunDestroyItem();
            }
        }

        // Activate
        if (this.panelItemUpgrade != null)
        {
            if (selectedItem.itemLevel >= 9)
            {
                this.btnGoldUpgrade.SetActive(false);
                this.btnStarUpgrade.SetActive(false);
            }
            else
            {
                this.btnGoldUpgrade.SetActive(true);
                this.btnStarUpgrade.SetActive(true);
            }
        }


        // log : item upgrade
        if (this.selectedCostType == CostType.Gold)
        {
            // The cost is charged after the roll, whatever the outcome. On confirm, the other
            // currency's cost was set to 0, and a cost of 0 skips both the charge and its log.
            if (goldCost > 0)
            {
                int preVal, changeVal, postVal;
                preVal = UserData.Instance.getUserGold();
                changeVal = -goldCost;
                // Example: with 5000 gold and a cost of 1200, the log records pre 5000, change
                // -1200 and post 3800.
                postVal = preVal + changeVal;

                UserData.Instance.UserGoldChange(-goldCost);
                NetworkManager.CMD028(AppGlobals.HUB_USER_ID,
                                      UserData.Instance.getUserLevel(),
                                      (int)UserData.Instance.userExp,
                                      NetworkManager.ACT_ID_ITEMUPGRADE_COST,
                                      NetLog.Init(NetLogId.ItemUpgradeCost),
                                      0,
                                      "None",
                                      NetworkManager.ASSET_GOLD,
                                      NetLog.Init(NetLogId.Gold),
                                      preVal,
                                      changeVal,
                                      postVal, NetworkManager.CODE_DEFALT);
            }
        }
        else
        {
            if (starCost > 0)
            {
                int preVal, changeVal, postVal;
                preVal = UserData.Instance.getUserStar();
                changeVal = -starCost;
                postVal = preVal + changeVal;

                UserData.Instance.UserStarChange(-starCost);
                Debug.Log("----starCost="+starCost);
                NetworkManager.CMD028(AppGlobals.HUB_USER_ID,
                                      UserData.Instance.getUserLevel(),
                                      (int)UserData.Instance.userExp,
                                      NetworkManager.ACT_ID_ITEMUPGRADE_COST,
                                      NetLog.Init(NetLogId.ItemUpgradeCost),
                                      0,
                                      "None",
                                      NetworkManager.ASSET_STAR,
                                      NetLog.Init(NetLogId.Star),
                                      preVal,
                                      changeVal,
                                      postVal, NetworkManager.CODE_DEFALT);
            }
        }

        // The save is sent after every roll, success or not, with the balance already reduced.
        // OpenPopSelectMsgNetErrorCmd010SmeltMenu and OpenPopLoginQuitCmd010SmeltMenu show the
        // retry and quit prompts, and the retry path in PopupSelectBtnClicked sends the same
        // CMD010 call again.
        string netUserData = SaveManager.GetSaveNetUserData ();
        string netItemData = SaveManager.GetSaveNetCharItemData();
        NetworkManager.CMD010(AppGlobals.USER_FACE_URL,
                              UserData.Instance.getUserLevel(),
                              AppGlobals.USER_WIN,
                              AppGlobals.USER_BATTLE,
                              UserData.Instance.getUserGold(),
                              UserData.Instance.getUserStar(),
                              UserData.Instance.getUserPotion(),
                              UserData.Instance.userSocial,
                              AppGlobals.USER_COMMENT,
                              netUserData,
                              netItemData,
                              NetworkManager.CODE_ITEM_UPGRADE,
                              null);
    }

    /// <summary>
    /// Adds one level and the stat gains prepared by SetItemUpgradeInfo, then writes the item back
    /// into the slot it came from in the list that matches its class. The streak continues only
    /// when the same card index succeeded last time; otherwise it restarts at 1.
    /// </summary>
    void RunSuccess()
    {
        if (memoItemIndex != selectedCardIndex)
        {
            successCombo = 0;
        }
        memoItemIndex = selectedCardIndex;
        successCombo += 1;
        // For example, a level 2 item becomes level 3 and receives the gains from table row 2.
        selectedItem.itemLevel += 1;

        if (selectedItem.itemClass == HeroItemClass.Sword ||
            selectedItem.itemClass == HeroItemClass.Spear ||
            selectedItem.itemClass == HeroItemClass.Club ||
            selectedItem.itemClass == HeroItemClass.Knuckle ||
            selectedItem.itemClass == HeroItemClass.Wand ||
            selectedItem.itemClass == HeroItemClass.Bow)
        {
            selectedItem.atk += atkVal;
            selectedItem.mAtk += mAtkVal;

            // Inserting at the index and then removing index+1 replaces the old entry in place.
            // The old entry shifts to index+1 and is removed, so the card index stays valid.
            UserData.Instance.invenItemWeapon.Insert (selectedCardIndex, selectedItem);
            UserData.Instance.invenItemWeapon.RemoveAt (selectedCardIndex + 1);

            // selectedItem is read again from the list, so later code works with the stored entry.
            selectedItem = UserData.Instance.invenItemWeapon [selectedCardIndex];
        }
        else if (selectedItem.itemClass == HeroItemClass.Robe ||
            selectedItem.itemClass == HeroItemClass.Tunic ||
            selectedItem.itemClass == HeroItemClass.Armor)
        {
            selectedItem.def += defVal;
            selectedItem.mDef += mDefVal;

            // Robe, Tunic and Armor share invenItemArmor, and the same in-place replacement is
            // used.
            UserData.Instance.invenItemArmor.Insert (selectedCardIndex, selectedItem);
            UserData.Instance.invenItemArmor.RemoveAt (selectedCardIndex + 1);

            selectedItem = UserData.Instance.invenItemArmor [selectedCardIndex];
        }
        else if (selectedItem.itemClass == HeroItemClass.Helmet)
        {
            selectedItem.def += defVal;
            selectedItem.mDef += mDefVal;
            
            // Helmets are stored in invenItemHead.
            UserData.Instance.invenItemHead.Insert (selectedCardIndex, selectedItem);
            UserData.Instance.invenItemHead.RemoveAt (selectedCardIndex + 1);
            
            selectedItem = UserData.Instance.invenItemHead [selectedCardIndex];
        }
        else
        {
            // Any class not handled above is treated as an accessory, and only its res increases.
            selectedItem.res += resVal;

            UserData.Instance.invenItemAccessory.Insert (selectedCardIndex, selectedItem);
            UserData.Instance.invenItemAccessory.RemoveAt (selectedCardIndex + 1);

            selectedItem = UserData.Instance.invenItemAccessory [selectedCardIndex];
        }
    }

    /// <summary>
    /// Removes the last level gained. It subtracts the gains in table row itemLevel - 1, which is
    /// the row SetItemUpgradeInfo used to raise the item from that level, and then lowers
    /// itemLevel. Example: a level 4 Sword loses row 3's swordAtk and swordMatk and becomes level
    /// 3.
    /// </summary>
    void RunPenulty ()
    {
        if (selectedItem.itemClass == HeroItemClass.Sword)
        {
            selectedItem.atk -= Xmls.Instance.itemUpgrade[selectedItem.itemLevel - 1].swordAtk;
            selectedItem.mAtk -= Xmls.Instance.itemUpgrade[selectedItem.itemLevel - 1].swordMatk;
            selectedItem.itemLevel -= 1;

            // The lowered item is moved to the end of its list, and selectedCardIndex follows it
            // there. The grid shows the new order only after the next rebuild.
            UserData.Instance.invenItemWeapon.RemoveAt (selectedCardIndex);
            UserData.Instance.invenItemWeapon.Add (selectedItem);
            selectedCardIndex = UserData.Instance.invenItemWeapon.Count - 1;
            selectedItem = UserData.Instance.invenItemWeapon [selectedCardIndex];
        }
        else if (selectedItem.itemClass == HeroItemClass.Spear)
        {
            selectedItem.atk -= Xmls.Instance.itemUpgrade[selectedItem.itemLevel - 1].spearAtk;
            selectedItem.mAtk -= Xmls.Instance.itemUpgrade[selectedItem.itemLevel - 1].spearMatk;
            selectedItem.itemLevel -= 1;
            
            UserData.Instance.invenItemWeapon.RemoveAt (selectedCardIndex);
            UserData.Instance.invenItemWeapon.Add (selectedItem);
            selectedCardIndex = UserData.Instance.invenItemWeapon.Count - 1;
            selectedItem = UserData.Instance.invenItemWeapon [selectedCardIndex];
        }
        else if (selectedItem.itemClass == HeroItemClass.Club)
        {
            selectedItem.atk -= Xmls.Instance.itemUpgrade[selectedItem.itemLevel - 1].clubAtk;
            selectedItem.mAtk -= Xmls.Instance.itemUpgrade[selectedItem.itemLevel - 1].clubMatk;
            selectedItem.itemLevel -= 1;
            
            UserData.Instance.invenItemWeapon.RemoveAt (selectedCardIndex);
            UserData.Instance.invenItemWeapon.Add (selectedItem);
            selectedCardIndex = UserData.Instance.invenItemWeapon.Count - 1;
            selectedItem = UserData.Instance.invenItemWeapon [selectedCardIndex];
        }
        else if (selectedItem.itemClass == HeroItemClass.Knuckle)
        {
            selectedItem.atk -= Xmls.Instance.itemUpgrade[selectedItem.itemLevel - 1].knuckleAtk;
            selectedItem.mAtk -= Xmls.Instance.itemUpgrade[selectedItem.itemLevel - 1].knuckleMatk;
            selectedItem.itemLevel -= 1;
            
            UserData.Instance.invenItemWeapon.RemoveAt (selectedCardIndex);
            UserData.Instance.invenItemWeapon.Add (selectedItem);
            selectedCardIndex = UserData.Instance.invenItemWeapon.Count - 1;
            selectedItem = UserData.Instance.invenItemWeapon [selectedCardIndex];
        }
        else if (selectedItem.itemClass == HeroItemClass.Wand)
        {
            selectedItem.atk -= Xmls.Instance.itemUpgrade[selectedItem.itemLevel - 1].wandAtk;
            selectedItem.mAtk -= Xmls.Instance.itemUpgrade[selectedItem.itemLevel - 1].wandMatk;
            selectedItem.itemLevel -= 1;
            
            UserData.Instance.invenItemWeapon.RemoveAt (selectedCardIndex);
            UserData.Instance.invenItemWeapon.Add (selectedItem);
            selectedCardIndex = UserData.Instance.invenItemWeapon.Count - 1;
            selectedItem = UserData.Instance.invenItemWeapon [selectedCardIndex];
        }
        else if (selectedItem.itemClass == HeroItemClass.Bow)
        {
            selectedItem.atk -= Xmls.Instance.itemUpgrade[selectedItem.itemLevel - 1].bowAtk;
            selectedItem.mAtk -= Xmls.Instance.itemUpgrade[selectedItem.itemLevel - 1].bowMatk;
            selectedItem.itemLevel -= 1;
            
            UserData.Instance.invenItemWeapon.RemoveAt (selectedCardIndex);
            UserData.Instance.invenItemWeapon.Add (selectedItem);
            selectedCardIndex = UserData.Instance.invenItemWeapon.Count - 1;
            selectedItem = UserData.Instance.invenItemWeapon [selectedCardIndex];
        }
        else if (selectedItem.itemClass == HeroItemClass.Robe)
        {
            selectedItem.def -= Xmls.Instance.itemUpgrade[selectedItem.itemLevel - 1].robDef;
            selectedItem.mDef -= Xmls.Instance.itemUpgrade[selectedItem.itemLevel - 1].robMdef;
            selectedItem.itemLevel -= 1;

            UserData.Instance.invenItemArmor.RemoveAt (selectedCardIndex);
            UserData.Instance.invenItemArmor.Add (selectedItem);
            selectedCardIndex = UserData.Instance.invenItemArmor.Count - 1;
            selectedItem = UserData.Instance.invenItemArmor [selectedCardIndex];
        }
        else if (selectedItem.itemClass == HeroItemClass.Tunic)
        {
            selectedItem.def -= Xmls.Instance.itemUpgrade[selectedItem.itemLevel - 1].tunicDef;
            selectedItem.mDef -= Xmls.Instance.itemUpgrade[selectedItem.itemLevel - 1].tunicMdef;
            selectedItem.itemLevel -= 1;

            UserData.Instance.invenItemArmor.RemoveAt (selectedCardIndex);
            UserData.Instance.invenItemArmor.Add (selectedItem);
            selectedCardIndex = UserData.Instance.invenItemArmor.Count - 1;
            selectedItem = UserData.Instance.invenItemArmor [selectedCardIndex];
        }
        else if (selectedItem.itemClass == HeroItemClass.Armor)
        {
            selectedItem.def -= Xmls.Instance.itemUpgrade[selectedItem.itemLevel - 1].armorDef;
            selectedItem.mDef -= Xmls.Instance.itemUpgrade[selectedItem.itemLevel - 1].armorMdef;
            selectedItem.itemLevel -= 1;

            UserData.Instance.invenItemArmor.RemoveAt (selectedCardIndex);
            UserData.Instance.invenItemArmor.Add (selectedItem);
            selectedCardIndex = UserData.Instance.invenItemArmor.Count - 1;
            selectedItem = UserData.Instance.invenItemArmor [selectedCardIndex];
        }
        else if (selectedItem.itemClass == HeroItemClass.Helmet)
        {
            selectedItem.def -= Xmls.Instance.itemUpgrade[selectedItem.itemLevel - 1].headDef;
            selectedItem.mDef -= Xmls.Instance.itemUpgrade[selectedItem.itemLevel - 1].headMdef;
            selectedItem.itemLevel -= 1;
            
            UserData.Instance.invenItemHead.RemoveAt (selectedCardIndex);
            UserData.Instance.invenItemHead.Add (selectedItem);
            selectedCardIndex = UserData.Instance.invenItemHead.Count - 1;
            selectedItem = UserData.Instance.invenItemHead [selectedCardIndex];
        }
        else
        {
            // Classes not matched above are treated as accessories and lose accesoryRes.
            selectedItem.res -= Xmls.Instance.itemUpgrade[selectedItem.itemLevel - 1].accesoryRes;
            selectedItem.itemLevel -= 1;

            UserData.Instance.invenItemAccessory.RemoveAt (selectedCardIndex);
            UserData.Instance.invenItemAccessory.Add (selectedItem);
            selectedCardIndex = UserData.Instance.invenItemAccessory.Count - 1;
            selectedItem = UserData.Instance.invenItemAccessory [selectedCardIndex];
        }
    }

    /// <summary>
    /// Removes the item from the list for its class and rebuilds the grid of the tab on screen
    /// while the upgrade panel is still open. selectedItem keeps the removed item until a new one
    /// is chosen, and selectedCardIndex becomes -1.
    /// </summary>
    void RunDestroyItem()
    {
        if (selectedItem.itemClass == HeroItemClass.Sword)
        {
            UserData.Instance.invenItemWeapon.RemoveAt (selectedCardIndex);
            // The rebuild uses the tab that is on screen, which is the tab the item was picked
            // from.
            SetWeaponList (selectedMainTab, selectedSubTab, true);
        }
        else if (selectedItem.itemClass == HeroItemClass.Spear)
        {
            UserData.Instance.invenItemWeapon.RemoveAt (selectedCardIndex);
            SetWeaponList (selectedMainTab, selectedSubTab, true);
        }
        else if (selectedItem.itemClass == HeroItemClass.Club)
        {
            UserData.Instance.invenItemWeapon.RemoveAt (selectedCardIndex);
            SetWeaponList (selectedMainTab, selectedSubTab, true);
        }
        else if (selectedItem.itemClass == HeroItemClass.Knuckle)
        {
            UserData.Instance.invenItemWeapon.RemoveAt (selectedCardIndex);
            SetWeaponList (selectedMainTab, selectedSubTab, true);
        }
        else if (selectedItem.itemClass == HeroItemClass.Wand)
        {
            UserData.Instance.invenItemWeapon.RemoveAt (selectedCardIndex);
            SetWeaponList (selectedMainTab, selectedSubTab, true);
        }
        else if (selectedItem.itemClass == HeroItemClass.Bow)
        {
            UserData.Instance.invenItemWeapon.RemoveAt (selectedCardIndex);
            SetWeaponList (selectedMainTab, selectedSubTab, true);
        }
        else if (selectedItem.itemClass == HeroItemClass.Robe)
        {
            UserData.Instance.invenItemArmor.RemoveAt (selectedCardIndex);
            SetArmorList (selectedMainTab, selectedSubTab, true);
        }
        else if (selectedItem.itemClass == HeroItemClass.Tunic)
        {
            UserData.Instance.invenItemArmor.RemoveAt (selectedCardIndex);
            SetArmorList (selectedMainTab, selectedSubTab, true);
        }
        else if (selectedItem.itemClass == HeroItemClass.Armor)
        {
            UserData.Instance.invenItemArmor.RemoveAt (selectedCardIndex);
            SetArmorList (selectedMainTab, selectedSubTab, true);
        }
        else if (selectedItem.itemClass == HeroItemClass.Helmet)
        {
            UserData.Instance.invenItemHead.RemoveAt (selectedCardIndex);
            SetHeadList();
        }
        else
        {
            UserData.Instance.invenItemAccessory.RemoveAt (selectedCardIndex);
            SetAccessoryList ();
        }
        // With the index at -1, a later success cannot continue the streak of the removed card.
        selectedCardIndex = -1;
    }

    /// <summary>
    /// Fills the upgrade panel from table row item.itemLevel: the costs and penalty mode for the
    /// next attempt, the current stats in BeforeInfo and the stats after one more level in
    /// AfterInfo. It also stores the gains in atkVal, mAtkVal, defVal, mDefVal and resVal for
    /// RunSuccess, so it has to run before every roll. The icon is always built from selectedItem,
    /// not from the item argument.
    /// </summary>
    void SetItemUpgradeInfo(XmlData.XmlItem item)
    {
        if (itemIconGO != null)
        {
            Destroy(itemIconGO);
            itemIconGO = null;
        }
        GameObject itemInfo = Utility.FindGameObject (this.panelItemUpgrade.gameObject, "ItemInfo");
        GameObject itemBase = Utility.FindGameObject (itemInfo, "SpriteItemBase");
        CreateItemIcon (selectedItem, itemInfo, itemBase);

        // Cost
        goldCost = Xmls.Instance.itemUpgrade[item.itemLevel].goldCost;
        starCost = Xmls.Instance.itemUpgrade[item.itemLevel].starCost;

        penulty = Xmls.Instance.itemUpgrade[item.itemLevel].penulty;

        UILabel cost;
        cost = Utility.FindGameObject (this.panelItemUpgrade.gameObject, "LblGold").GetComponent<UILabel> ();
        cost.text = Utility.ReturnCommaNum(goldCost, false);

        cost = Utility.FindGameObject (this.panelItemUpgrade.gameObject, "LblStar").GetComponent<UILabel> ();
        cost.text = Utility.ReturnCommaNum(starCost, false);


        GameObject beforeInfo = Utility.FindGameObject (this.panelItemUpgrade.gameObject, "BeforeInfo");

        UISysFontLabel before;
        
        before = Utility.FindGameObject (beforeInfo, "LblLevel").GetComponent<UISysFontLabel> ();
        before.Text = "LV." + item.limitLevel;
        before.MakePixelPerfect ();

        before = Utility.FindGameObject (beforeInfo, "LblMainStat").GetComponent<UISysFontLabel> ();
        before.Text = ReturnStringMainStat (item);
        before.MakePixelPerfect ();

        before = Utility.FindGameObject (beforeInfo, "LblType").GetComponent<UISysFontLabel> ();
        before.Text = item.itemClass + string.Empty;
        before.MakePixelPerfect ();

        before = Utility.FindGameObject (beforeInfo, "LblSubStat").GetComponent<UISysFontLabel> ();
        before.Text = ReturnStringSubStat(item);
        before.MakePixelPerfect ();


        GameObject afterInfo = Utility.FindGameObject (this.panelItemUpgrade.gameObject, "AfterInfo");
        
        UISysFontLabel after;

        after = Utility.FindGameObject (afterInfo, "LblLevel").GetComponent<UISysFontLabel> ();
        // The level requirement and type do not change with an upgrade, so AfterInfo repeats them.
        after.Text = "LV." + item.limitLevel;
        after.MakePixelPerfect ();

        after = Utility.FindGameObject (afterInfo, "LblType").GetComponent<UISysFontLabel> ();
        after.Text = item.itemClass + string.Empty;
        after.MakePixelPerfect ();
        
        // All gains are reset first, so only the stats of the item's own class carry a nonzero
        // value into RunSuccess.
        atkVal = 0;
        mAtkVal = 0;
        defVal = 0;
        mDefVal = 0;
        resVal = 0f;

        if (item.itemClass == HeroItemClass.Sword)
        {
            atkVal = Xmls.Instance.itemUpgrade[item.itemLevel].swordAtk;
            mAtkVal = Xmls.Instance.itemUpgrade[item.itemLevel].swordMatk;
            after = Utility.FindGameObject (afterInfo, "LblMainStat").GetComponent<UISysFontLabel> ();
            after.Text = ReturnStringMainStatAddAtk (item, atkVal, mAtkVal);
            after.MakePixelPerfect ();
        }
        else if (item.itemClass == HeroItemClass.Spear)
        {
            atkVal = Xmls.Instance.itemUpgrade[item.itemLevel].spearAtk;
            mAtkVal = Xmls.Instance.itemUpgrade[item.itemLevel].spearMatk;
            after = Utility.FindGameObject (afterInfo, "LblMainStat").GetComponent<UISysFontLabel> ();
            after.Text = ReturnStringMainStatAddAtk (item, atkVal, mAtkVal);
            after.MakePixelPerfect ();
        }
        else if (item.itemClass == HeroItemClass.Club)
        {
            atkVal = Xmls.Instance.itemUpgrade[item.itemLevel].clubAtk;
            mAtkVal = Xmls.Instance.itemUpgrade[item.itemLevel].clubMatk;
            after = Utility.FindGameObject (afterInfo, "LblMainStat").GetComponent<UISysFontLabel> ();
            after.Text = ReturnStringMainStatAddAtk (item, atkVal, mAtkVal);
            after.MakePixelPerfect ();
        }
        else if (item.itemClass == HeroItemClass.Knuckle)
        {
            atkVal = Xmls.Instance.itemUpgrade[item.itemLevel].knuckleAtk;
            mAtkVal = Xmls.Instance.itemUpgrade[item.itemLevel].knuckleMatk;
            after = Utility.FindGameObject (afterInfo, "LblMainStat").GetComponent<UISysFontLabel> ();
            after.Text = ReturnStringMainStatAddAtk (item, atkVal, mAtkVal);
            after.MakePixelPerfect ();
        }
        else if (item.itemClass == HeroItemClass.Wand)
        {
            atkVal = Xmls.Instance.itemUpgrade[item.itemLevel].wandAtk;
            mAtkVal = Xmls.Instance.itemUpgrade[item.itemLevel].wandMatk;
            after = Utility.FindGameObject (afterInfo, "LblMainStat").GetComponent<UISysFontLabel> ();
            after.Text = ReturnStringMainStatAddAtk (item, atkVal, mAtkVal);
            after.MakePixelPerfect ();
        }
        else if (item.itemClass == HeroItemClass.Bow)
        {
            atkVal = Xmls.Instance.itemUpgrade[item.itemLevel].bowAtk;
            mAtkVal = Xmls.Instance.itemUpgrade[item.itemLevel].bowMatk;
            after = Utility.FindGameObject (afterInfo, "LblMainStat").GetComponent<UISysFontLabel> ();
            after.Text = ReturnStringMainStatAddAtk (item, atkVal, mAtkVal);
            after.MakePixelPerfect ();
        }
        else if (item.itemClass == HeroItemClass.Robe)
        {
            defVal = Xmls.Instance.itemUpgrade[item.itemLevel].robDef;
            mDefVal = Xmls.Instance.itemUpgrade[item.itemLevel].robMdef;
            after = Utility.FindGameObject (afterInfo, "LblMainStat").GetComponent<UISysFontLabel> ();
            after.Text = ReturnStringMainStatAddDef (item, defVal, mDefVal);
            after.MakePixelPerfect ();
        }
        else if (item.itemClass == HeroItemClass.Tunic)
        {
            defVal = Xmls.Instance.itemUpgrade[item.itemLevel].tunicDef;
            mDefVal = Xmls.Instance.itemUpgrade[item.itemLevel].tunicMdef;
            after = Utility.FindGameObject (afterInfo, "LblMainStat").GetComponent<UISysFontLabel> ();
            after.Text = ReturnStringMainStatAddDef (item, defVal, mDefVal);
            after.MakePixelPerfect ();
        }
        else if (item.itemClass == HeroItemClass.Armor)
        {
            defVal = Xmls.Instance.itemUpgrade[item.itemLevel].armorDef;
            mDefVal = Xmls.Instance.itemUpgrade[item.itemLevel].armorMdef;
            after = Utility.FindGameObject (afterInfo, "LblMainStat").GetComponent<UISysFontLabel> ();
            after.Text = ReturnStringMainStatAddDef (item, defVal, mDefVal);
            after.MakePixelPerfect ();
        }

        else if (item.itemClass == HeroItemClass.Helmet)
        {
            defVal = Xmls.Instance.itemUpgrade[item.itemLevel].headDef;
            mDefVal = Xmls.Instance.itemUpgrade[item.itemLevel].headMdef;
            after = Utility.FindGameObject (afterInfo, "LblMainStat").GetComponent<UISysFontLabel> ();
            after.Text = ReturnStringMainStatAddDef (item, defVal, mDefVal);
            after.MakePixelPerfect ();
        }
        else
        {
            resVal = Xmls.Instance.itemUpgrade[item.itemLevel].accesoryRes;
            after = Utility.FindGameObject (afterInfo, "LblMainStat").GetComponent<UISysFontLabel> ();
            after.Text = ReturnStringMainStatAddRes (item, resVal);
            after.MakePixelPerfect ();
        }
        
        // Sub stats do not change with the level, so AfterInfo repeats them.
        after = Utility.FindGameObject (afterInfo, "LblSubStat").GetComponent<UISysFontLabel> ();
        after.Text = ReturnStringSubStat (item);
        after.MakePixelPerfect ();
    }

    /// <summary>
    /// Lists each nonzero main stat as NAME+value followed by two spaces, in the order CRI, RES,
    /// ATK, MATK, DEF, MDEF. Example: atk 12, def 3 and all other stats 0 give "ATK+12  DEF+3  ".
    /// An item with no main stats gives an empty string.
    /// </summary>
    public string ReturnStringMainStat (XmlData.XmlItem data)
    {
        string retStr = string.Empty;
        if (data.cri != 0)
        {
            retStr += "CRI+" + data.cri + "  ";
        }
        if (data.res != 0)
        {
            retStr += "RES+" + data.res + "  ";
        }
        if (data.atk != 0)
        {
            retStr += "ATK+" + data.atk + "  ";
        }
        if (data.mAtk != 0)
        {
            retStr += "MATK+" + data.mAtk + "  ";
        }
        if (data.def != 0)
        {
            retStr += "DEF+" + data.def + "  ";
        }
        if (data.mDef != 0)
        {
            retStr += "MDEF+" + data.mDef + "  ";
        }
        return retStr;
    }

    /// <summary>
    /// Produces the same list with the gains added to ATK and MATK. A gain appears only when that
    /// stat is already nonzero; for example, atk 12 with a gain of 4 shows ATK+16.
    /// </summary>
    public string ReturnStringMainStatAddAtk (XmlData.XmlItem data, int atk, int matk)
    {
        string retStr = string.Empty;
        if (data.cri != 0)
        {
            retStr += "CRI+" + data.cri + "  ";
        }
        if (data.res != 0)
        {
            retStr += "RES+" + data.res + "  ";
        }
        if (data.atk != 0)
        {
            retStr += "ATK+" + (data.atk + atk) + "  ";
        }
        if (data.mAtk != 0)
        {
            retStr += "MATK+" + (data.mAtk + matk) + "  ";
        }
        if (data.def != 0)
        {
            retStr += "DEF+" + data.def + "  ";
        }
        if (data.mDef != 0)
        {
            retStr += "MDEF+" + data.mDef + "  ";
        }
        return retStr;
    }

    /// <summary>
    /// Works like ReturnStringMainStatAddAtk, but adds the gains to DEF and MDEF; a stat of 0 hides
    /// its gain.
    /// </summary>
    public string ReturnStringMainStatAddDef (XmlData.XmlItem data, int def, int mdef)
    {
        string retStr = string.Empty;
        if (data.cri != 0)
        {
            retStr += "CRI+" + data.cri + "  ";
        }
        if (data.res != 0)
        {
            retStr += "RES+" + data.res + "  ";
        }
        if (data.atk != 0)
        {
            retStr += "ATK+" + data.atk + "  ";
        }
        if (data.mAtk != 0)
        {
            retStr += "MATK+" + data.mAtk + "  ";
        }
        if (data.def != 0)
        {
            retStr += "DEF+" + (data.def + def) + "  ";
        }
        if (data.mDef != 0)
        {
            retStr += "MDEF+" + (data.mDef + mdef) + "  ";
        }
        return retStr;
    }

    /// <summary>
    /// Adds the res gain to RES. With a res of 0, the gain is not shown.
    /// </summary>
    public string ReturnStringMainStatAddRes (XmlData.XmlItem data, float res)
    {
        string retStr = string.Empty;
        if (data.cri != 0)
        {
            retStr += "CRI+" + data.cri + "  ";
        }
        if (data.res != 0)
        {
            retStr += "RES+" + (data.res + res) + "  ";
        }
        if (data.atk != 0)
        {
            retStr += "ATK+" + data.atk + "  ";
        }
        if (data.mAtk != 0)
        {
            retStr += "MATK+" + data.mAtk + "  ";
        }
        if (data.def != 0)
        {
            retStr += "DEF+" + data.def + "  ";
        }
        if (data.mDef != 0)
        {
            retStr += "MDEF+" + data.mDef + "  ";
        }
        return retStr;
    }

    /// <summary>
    /// Lists the nonzero sub stats in the order SPD, HP.R, MP.R, STR, CON, DEX, INT, WIS, each
    /// followed by two spaces.
    /// </summary>
    public string ReturnStringSubStat (XmlData.XmlItem data)
    {
        string retStr = string.Empty;
        if (data.spd != 0)
        {
            retStr += "SPD+" + data.spd + "  ";
        }
        if (data.hpGen != 0)
        {
            retStr += "HP.R+" + data.hpGen + "  ";
        }
        if (data.mpGen != 0)
        {
            retStr += "MP.R+" + data.mpGen + "  ";
        }
        if (data.str != 0)
        {
            retStr += "STR+" + data.str + "  ";
        }
        if (data.con != 0)
        {
            retStr += "CON+" + data.con + "  ";
        }
        if (data.dex != 0)
        {
            retStr += "DEX+" + data.dex + "  ";
        }
        if (data.intel != 0)
        {
            retStr += "INT+" + data.intel + "  ";
        }
        if (data.wis != 0)
        {
            retStr += "WIS+" + data.wis + "  ";
        }
        return retStr;
    }

    /// <summary>
    /// Shows the fire, hammer and white overlay at alpha 0 and enters phase 1, with its deadline
    /// aniDuration seconds ahead; from here, Escape is ignored until EndEffectAni. The cost type
    /// set right after this call is read only when the roll runs, in a later frame.
    /// </summary>
    void StartEffectAni()
    {
        this.sprAniFire.SetActive(true);
        this.sprAniHammer.SetActive(true);
        this.slicedWhite.SetActive(true);
        this.slicedWhite.GetComponent<UISlicedSprite>().alpha = 0f;


        scequence = 1;
        // aniDuration is not reset here, so the wait lasts whatever value the field last held.
        aniTimer = Time.time + aniDuration;

        mapUIMgr.PlaySound (MapSound.ITEM_UPGRADE);
    }

    /// <summary>
    /// Hides whichever effect objects still exist and resets the phase, timer and duration to 0. If
    /// the upgrade panel is still open, it shows the upgrade buttons unless selectedItem is at
    /// level 9 or above.
    /// </summary>
    void EndEffectAni()
    {
        if (this.sprAniFire != null)
        {
            if (this.sprAniFire.active)
            {
                this.sprAniFire.SetActive(false);
            }
        }

        if (this.sprAniHammer != null)
        {
            if (this.sprAniHammer.active)
            {
                this.sprAniHammer.SetActive(false);
            }
        }

        if (slicedWhite != null)
        {
            this.slicedWhite.GetComponent<UISlicedSprite>().alpha = 0f;
            if (this.slicedWhite.active)
            {
                this.slicedWhite.SetActive(false);
            }
        }

        scequence = 0;
        aniTimer = 0f;
        aniDuration = 0f;

        if (this.panelItemUpgrade != null)
        {
            if (this.btnGoldUpgrade != null)
            {
                // The level-9 rule here matches the one applied when the panel opens and after
                // each roll.
                if ( selectedItem.itemLevel >= 9)
                {
                    this.btnGoldUpgrade.SetActive(false);
                }
                else
                {
                    this.btnGoldUpgrade.SetActive(true);
                }
            }

            if (this.btnStarUpgrade != null)
            {
                if ( selectedItem.itemLevel >= 9)
                {
                    this.btnStarUpgrade.SetActive(false);
                }
                else
                {
                    this.btnStarUpgrade.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Public entry that moves the animation from the holding phase 3 to the fade-out in phase 4
    /// and refreshes the upgrade panel for selectedItem; Update shows the result once the fade
    /// ends. panelItemUpgrade must still exist, because SetItemUpgradeInfo looks up its labels
    /// inside it. The reload also resets penulty from the row for the item's new level, and the
    /// failure alert reads that value.
    /// </summary>
    public void SetUpgradeCompleteAni()
    {
        scequence = 4;
        aniDuration = 0.8f;
        aniTimer = Time.time + aniDuration;

        SetItemUpgradeInfo (selectedItem);
    }

    /// <summary>
    /// Offers a retry of the save. PopupSelectBtnClicked resends CMD010 on confirm and quits the
    /// application otherwise.
    /// </summary>
    public void OpenPopSelectMsgNetErrorCmd010SmeltMenu ()
    {
        Strings.ShowPopupSelectMsg(this.gameObject, MsgId.MsgNetErrorCmd010SmeltMenu);
        mapUIMgr.PlaySound (MapSound.EFT_018_ERROR);
    }

    /// <summary>
    /// Shows an alert whose OK button quits the application; PopupAlertBtnClicked handles it.
    /// </summary>
    public void OpenPopLoginQuitCmd010SmeltMenu ()
    {
        Strings.ShowPopupAlertMsg(this.gameObject, MsgId.MsgLoginQuitCmd010SmeltMenu);
        mapUIMgr.PlaySound (MapSound.EFT_018_ERROR);
    }

    /// <summary>
    /// Splits a message on '^' and joins the parts with line breaks, so "A^B^C" becomes A, B and C
    /// on three lines. It then shows the text in a free-message alert whose OK button quits the
    /// application.
    /// </summary>
    public void OpenAlertPopFreeMsg(string block_ment)
    {
        string[] block_msg = block_ment.Split('^');

        // The shared StringBuilder is emptied first so that an earlier message is not kept in
        // front of the new one.
        sb.Remove (0, sb.Length);
        string msg = string.Empty;
        if (block_msg.Length > 0)
        {
            msg = block_msg [0].ToString ();

            // The loop appends parts 1 to Length-1, each after a newline, to part 0, which is
            // already in msg.
            for (int i=0; i<block_msg.Length-1; i++)
            {
                msg = msg + "\n" + block_msg [i+1].ToString ();
            }
            sb.Append (msg);
        }
        else
        {
            sb.Append (block_ment);
        }

        Strings.ShowPopupAlertMsg(this.gameObject, MsgId.MsgFreeMsg, sb);
    }

    /// <summary>
    /// Handles both buttons of every select popup this menu opens, reading msgId from the
    /// PopupSelectManager on the button's parent. A sender tagged "0" counts as a confirm. Except
    /// when a refused retry quits the application, the popup's uiRoot is destroyed at the end.
    /// </summary>
    void PopupSelectBtnClicked(GameObject sender)
    {
        GameObject popup = sender.transform.parent.gameObject;
        PopupSelectManager manager = popup.GetComponent<PopupSelectManager>();

        if (manager.msgId == MsgId.MsgSmetItemUpgradeGoldNopanulty ||
            manager.msgId == MsgId.MsgSmetItemUpgradeGoldPanulty ||
            manager.msgId == MsgId.MsgSmetItemUpgradeGoldDestroy)
        {
            // Confirming an upgrade starts the animation and sets the other currency's cost to
            // zero, so RunItemUpgrade charges gold only.
            if (sender.tag == "0")
            {
                StartEffectAni();
                selectedCostType = CostType.Gold;
                starCost = 0;
            }
        }
        else if (manager.msgId == MsgId.MsgSmetItemUpgradeStarNopanulty ||
                 manager.msgId == MsgId.MsgSmetItemUpgradeStarPanulty ||
                   manager.msgId == MsgId.MsgSmetItemUpgradeStarDestroy)
        {
            // The star confirm does the same and sets goldCost to zero.
            if (sender.tag == "0")
            {
                StartEffectAni();
                selectedCostType = CostType.Star;
                goldCost = 0;
            }
        }
        else if (manager.msgId == MsgId.MsgNoGold)
        {
            // Confirming the low-balance prompt opens the shop with the argument given here;
            // declining only closes the popup.
            if (sender.tag == "0")
            {
                UserData.Instance.OpenStarShop(2);
            }
        }
        else if (manager.msgId == MsgId.MsgNoStar)
        {
            if (sender.tag == "0")
            {
                UserData.Instance.OpenStarShop(0);
            }
        }
        // This is a separate if rather than part of the chain above; msgId can only match one of
        // the branches.
        if (manager.msgId == MsgId.MsgNetErrorCmd010SmeltMenu)
        {
            if (sender.tag == "0")
            {
                // Sends the same save as RunItemUpgrade, built from the current data.
                string netUserData = SaveManager.GetSaveNetUserData ();
                string netItemData = SaveManager.GetSaveNetCharItemData();
                NetworkManager.CMD010(AppGlobals.USER_FACE_URL,
                    UserData.Instance.getUserLevel(),
                    AppGlobals.USER_WIN,
                    AppGlobals.USER_BATTLE,
                    UserData.Instance.getUserGold(),
                    UserData.Instance.getUserStar(),
                    UserData.Instance.getUserPotion(),
                    UserData.Instance.userSocial,
                    AppGlobals.USER_COMMENT,
                    netUserData,
                    netItemData,
                    NetworkManager.CODE_ITEM_UPGRADE,
                    null);
            }
            else
            {
                // Declining the retry quits the application and leaves the popup in place.
                Application.Quit();
                return;
            }
        }

        Destroy(manager.uiRoot);
    }

    /// <summary>
    /// Handles the OK button of alerts opened by this menu. The login-quit and free-message alerts
    /// quit the application without closing the popup. The three failure alerts report achievement
    /// progress before the popup is destroyed.
    /// </summary>
    void PopupAlertBtnClicked(GameObject sender)
    {
        GameObject popup = sender.transform.parent.gameObject;
        PopupAlertManager manager = popup.GetComponent<PopupAlertManager>();
        if (manager.msgId == MsgId.MsgLoginQuitCmd010SmeltMenu)
        {
            Application.Quit();
            return;
        }
        else if (manager.msgId == MsgId.MsgSmetItemUpgradeMiss ||
                 manager.msgId == MsgId.MsgSmetItemUpgradeMissPanulty ||
                 manager.msgId == MsgId.MsgSmetItemUpgradeMissDestroy)
        {
            // 달성과제: 제련 실패 1회
            UserData.Instance.UserSendMyAchivement(107, 1);
            // 달성과제: 제련 실패 3회
            UserData.Instance.UserSendMyAchivement(108, 1);
            // 달성과제: 제련 실패 5회
            UserData.Instance.UserSendMyAchivement(109, 1);
            // 달성과제: 제련 실패 10회
            UserData.Instance.UserSendMyAchivement(110, 1);
        }
        else if (manager.msgId == MsgId.MsgFreeMsg)
        {
            Application.Quit();
            return;
        }

        // Every other alert, including the max-level alert, is simply closed.
        Destroy(manager.uiRoot);
    }
}
