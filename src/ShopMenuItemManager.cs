/*
 * Drives an NGUI shop screen where four category checkboxes, up to six sub-tab buttons and a
 * bottom shop/inventory switch choose which items are listed. Each change rebuilds a scroll panel
 * of item cards, either from the Xmls catalog lists or from the UserData inventory lists. The
 * current choice lives in selectedMainTab, selectedSubTab and selectedTabMenu, and every rebuild
 * sets these first because SetSubTab and SetSaleTag read them. Each card is named with its index
 * in its source list, so ScrollCardClicked can parse the name back to find the item. Buy and sell
 * confirmations arrive through PopupSelectBtnClicked, which changes gold and inventory and keeps
 * session tallies.
 */
using System;
using System.Collections;
using System.Text;
using UnityEngine;

/// <summary>
/// A MonoBehaviour whose Awake points NGUI UIButtonMessage components back at this object, so the
/// click handlers below are private methods reached by the name stored in functionName. Renaming
/// any handler means changing the matching string as well.
/// </summary>
public class ShopMenuItemManager : MonoBehaviour
{
    /// <summary>
    /// Names of the four category checkboxes under this object.
    /// </summary>
    private const string UI_OBJ_BTN_WEAPON = "CheckboxWeapon";

    private const string UI_OBJ_BTN_HEAD = "CheckboxHead";

    private const string UI_OBJ_BTN_ARMOR = "CheckboxArmor";

    private const string UI_OBJ_BTN_ACCESSORY = "CheckboxAccessory";

    /// <summary>
    /// Names of the shop and inventory tabs inside the bottom panel.
    /// </summary>
    private const string UI_OBJ_TAB_SHOP = "CheckBoxShop";

    private const string UI_OBJ_TAB_INVENTORY = "CheckBoxInventory";

    /// <summary>
    /// Child names inside each instantiated item card. The card builders look these children up by
    /// the same text.
    /// </summary>
    private const string CARD_OBJ_ICON = "SpriteIcon";

    private const string CARD_OBJ_INITIAL = "SprInitial";

    private const string CARD_OBJ_OUTLINE = "SprOutline";

    private const string CARD_OBJ_ITEMLV = "LblItemLv";

    /// <summary>
    /// Found once in Awake from the scene object named "Map Main UI". It is used only to play the
    /// button sound.
    /// </summary>
    private MapUIManager mapUIMgr;

    /// <summary>
    /// Six sub-tab slots, each with a UISprite and a UIButtonMessage. SetSubTab assigns a class to
    /// each slot by position, and the button sprite's alpha marks the selected slot.
    /// </summary>
    private GameObject btnSubTab0;

    private GameObject btnSubTab1;

    private GameObject btnSubTab2;

    private GameObject btnSubTab3;

    private GameObject btnSubTab4;

    private GameObject btnSubTab5;

    /// <summary>
    /// Label sprites paired by index with btnSubTab0..5. SetSubTabButton switches them between on
    /// and off sprite names, or hides them.
    /// </summary>
    private GameObject sprSubTabFont0;

    private GameObject sprSubTabFont1;

    private GameObject sprSubTabFont2;

    private GameObject sprSubTabFont3;

    private GameObject sprSubTabFont4;

    private GameObject sprSubTabFont5;

    /// <summary>
    /// Sale badges on the four category checkboxes. They are activated only when
    /// UserData.Instance.rateShopSale lies in 1..100, and inventory mode hides them. SetSaleTag
    /// paints the current category's badge white and the others gray.
    /// </summary>
    private GameObject sprSaleWeapon;

    private GameObject sprSaleHead;

    private GameObject sprSaleArmor;

    private GameObject sprSaleAccessory;

    /// <summary>
    /// Instance of the Shop/ShopMenuItemScroll prefab for the list on screen. Every rebuild
    /// destroys the old instance in ClearItemCardList and creates a fresh one, so null means no
    /// list is built.
    /// </summary>
    private Transform panelScroll;

    /// <summary>
    /// The "UIGrid" child of the current panelScroll, where cards are parented. It is destroyed
    /// along with panelScroll, so it is looked up again right after each new scroll is created.
    /// </summary>
    private GameObject rootScrollGrid;

    /// <summary>
    /// Bottom bar holding the shop/inventory tabs and their arrows. It is found under the scene
    /// object "ShopMenu", not under this object. SetSingleInventory hides it, and nothing in this
    /// class shows it again.
    /// </summary>
    private GameObject panelItemBottom;

    private GameObject sprShopArrow;

    private GameObject sprInventoryArrow;

    /// <summary>
    /// Current category. Until a handler assigns it, it holds its default, Weapon, the first enum
    /// value.
    /// </summary>
    private ShopMenuItemManager.MainTab selectedMainTab;

    /// <summary>
    /// Current weapon or armor class, or None for the head and accessory lists. Its default value
    /// is Sword, which is why Start must pass isRefresh true to build the first sword list.
    /// </summary>
    private ShopMenuItemManager.SubTab selectedSubTab;

    /// <summary>
    /// Chooses the list source: the Xmls catalog (shop, buying) or the UserData inventory
    /// (selling). It also decides whether ScrollCardClicked opens the popup in buy or sell mode,
    /// and which price it shows.
    /// </summary>
    private ShopMenuItemManager.BottomTab selectedTabMenu;

    /// <summary>
    /// Index into the source list of the last card clicked outside single-inventory mode. The buy
    /// and sell confirmations in PopupSelectBtnClicked read it. ClearItemCardList resets it to -1
    /// on every rebuild.
    /// </summary>
    private int selectedCardIndex;

    /// <summary>
    /// Transforms of the cards in the current grid, in build order. ClearItemCardList destroys each
    /// card's GameObject and empties the list.
    /// </summary>
    private ArrayList itemCardList = new ArrayList();

    /// <summary>
    /// Reused buffer for the text of OpenAlertPopFreeMsg, cleared before each use.
    /// </summary>
    private StringBuilder sb = new StringBuilder();

    /// <summary>
    /// Set true by each confirmed buy or sell and never reset in this class. It therefore means at
    /// least one trade has happened since the component started.
    /// </summary>
    public bool isChange;

    /// <summary>
    /// Running net gold change for this session, reset in Start. Each purchase subtracts its
    /// discounted price and each sale adds price/10. A negative value means more was spent than
    /// earned, and the CMD028 branch picks its action id from that sign.
    /// </summary>
    public int changeGold;

    /// <summary>
    /// Counts of confirmed purchases and of sales since Start, reported in the CMD028 description
    /// as "BUY=n : SELL=m".
    /// </summary>
    public int buyItemEa;

    public int sellItemEa;

    /// <summary>
    /// Resolves every UI reference once by name and points the NGUI buttons at this object. The six
    /// sub-tab buttons get only a target here, because SetSubTab rewrites their functionName each
    /// time the category changes. The category checkboxes and bottom tabs get fixed handler names.
    /// Start runs after this and relies on all of these references to build the first list.
    /// </summary>
    private void Awake()
    {
        this.mapUIMgr = GameObject.Find("Map Main UI").GetComponent<MapUIManager>();
        GameObject itemMainTapMenu = Utility.FindGameObject(base.gameObject, "ItemMainTapMenu");
        this.sprSaleWeapon = Utility.FindGameObject(itemMainTapMenu, "SprSaleWeapon");
        this.sprSaleHead = Utility.FindGameObject(itemMainTapMenu, "SprSaleHead");
        this.sprSaleArmor = Utility.FindGameObject(itemMainTapMenu, "SprSaleArmor");
        this.sprSaleAccessory = Utility.FindGameObject(itemMainTapMenu, "SprSaleAccessory");
        GameObject itemSubTabMenu = Utility.FindGameObject(base.gameObject, "ItemSubTabMenu");
        this.btnSubTab0 = Utility.FindGameObject(itemSubTabMenu, "BtnSubTab0");
        this.btnSubTab1 = Utility.FindGameObject(itemSubTabMenu, "BtnSubTab1");
        this.btnSubTab2 = Utility.FindGameObject(itemSubTabMenu, "BtnSubTab2");
        this.btnSubTab3 = Utility.FindGameObject(itemSubTabMenu, "BtnSubTab3");
        this.btnSubTab4 = Utility.FindGameObject(itemSubTabMenu, "BtnSubTab4");
        this.btnSubTab5 = Utility.FindGameObject(itemSubTabMenu, "BtnSubTab5");
        this.sprSubTabFont0 = Utility.FindGameObject(itemSubTabMenu, "SprSubTabFont0");
        this.sprSubTabFont1 = Utility.FindGameObject(itemSubTabMenu, "SprSubTabFont1");
        this.sprSubTabFont2 = Utility.FindGameObject(itemSubTabMenu, "SprSubTabFont2");
        this.sprSubTabFont3 = Utility.FindGameObject(itemSubTabMenu, "SprSubTabFont3");
        this.sprSubTabFont4 = Utility.FindGameObject(itemSubTabMenu, "SprSubTabFont4");
        this.sprSubTabFont5 = Utility.FindGameObject(itemSubTabMenu, "SprSubTabFont5");
        UIButtonMessage buttonMessage = this.btnSubTab0.GetComponent<UIButtonMessage>();
        buttonMessage.target = base.gameObject;
        buttonMessage = this.btnSubTab1.GetComponent<UIButtonMessage>();
        buttonMessage.target = base.gameObject;
        buttonMessage = this.btnSubTab2.GetComponent<UIButtonMessage>();
        buttonMessage.target = base.gameObject;
        buttonMessage = this.btnSubTab3.GetComponent<UIButtonMessage>();
        buttonMessage.target = base.gameObject;
        buttonMessage = this.btnSubTab4.GetComponent<UIButtonMessage>();
        buttonMessage.target = base.gameObject;
        buttonMessage = this.btnSubTab5.GetComponent<UIButtonMessage>();
        buttonMessage.target = base.gameObject;
        GameObject checkboxWeapon = Utility.FindGameObject(base.gameObject, "CheckboxWeapon");
        buttonMessage = checkboxWeapon.GetComponent<UIButtonMessage>();
        buttonMessage.target = base.gameObject;
        buttonMessage.functionName = "BtnMenuWeaponClicked";
        GameObject checkboxHead = Utility.FindGameObject(base.gameObject, "CheckboxHead");
        buttonMessage = checkboxHead.GetComponent<UIButtonMessage>();
        buttonMessage.target = base.gameObject;
        buttonMessage.functionName = "BtnMenuHeadClicked";
        GameObject checkboxArmor = Utility.FindGameObject(base.gameObject, "CheckboxArmor");
        buttonMessage = checkboxArmor.GetComponent<UIButtonMessage>();
        buttonMessage.target = base.gameObject;
        buttonMessage.functionName = "BtnMenuArmorClicked";
        GameObject checkboxAccessory = Utility.FindGameObject(base.gameObject, "CheckboxAccessory");
        buttonMessage = checkboxAccessory.GetComponent<UIButtonMessage>();
        buttonMessage.target = base.gameObject;
        buttonMessage.functionName = "BtnMenuAccessoryClicked";
        // GameObject.Find searches the whole scene for "ShopMenu", so the bottom panel depends on
        // that object existing and being active under that name when Awake runs.
        GameObject shopMenu = GameObject.Find("ShopMenu");
        GameObject anchorBottom = Utility.FindGameObject(shopMenu, "AnchorBottom");
        this.panelItemBottom = Utility.FindGameObject(anchorBottom, "ItemBottomPanel");
        this.sprShopArrow = Utility.FindGameObject(this.panelItemBottom, "SprShopArrow");
        this.sprInventoryArrow = Utility.FindGameObject(this.panelItemBottom, "SprInventoryArrow");
        GameObject checkBoxShop = Utility.FindGameObject(this.panelItemBottom, "CheckBoxShop");
        buttonMessage = checkBoxShop.GetComponent<UIButtonMessage>();
        buttonMessage.target = base.gameObject;
        buttonMessage.functionName = "TabShopClicked";
        GameObject checkBoxInventory = Utility.FindGameObject(this.panelItemBottom, "CheckBoxInventory");
        buttonMessage = checkBoxInventory.GetComponent<UIButtonMessage>();
        buttonMessage.target = base.gameObject;
        buttonMessage.functionName = "TabInventoryClicked";
        // Shop mode is the starting bottom tab; Start may switch to inventory through
        // SetSingleInventory.
        this.selectedTabMenu = ShopMenuItemManager.BottomTab.BottomTabShop;
    }

    /// <summary>
    /// Resets the session tallies and builds the first list: Sword weapons in shop mode. isRefresh
    /// is true because selectedSubTab already defaults to Sword. Without it, SetWeaponList would
    /// return at its guard and leave the screen without a list.
    /// </summary>
    private void Start()
    {
        this.changeGold = 0;
        this.buyItemEa = 0;
        this.sellItemEa = 0;
        this.SetWeaponList(ShopMenuItemManager.MainTab.Weapon, ShopMenuItemManager.SubTab.Sword, true);
        if (!UserData.Instance.isSingleInventory)
        {
            this.sprShopArrow.SetActive(true);
            this.sprInventoryArrow.SetActive(false);
            // A sale applies only when rateShopSale lies in 1..100. Zero, negatives and values
            // above 100 all leave the badges hidden. The weapon badge starts white because the
            // first list shown is weapons. The same range check guards the discount when a
            // purchase is confirmed.
            if (UserData.Instance.rateShopSale > 0 && UserData.Instance.rateShopSale <= 100)
            {
                this.sprSaleWeapon.SetActive(true);
                this.sprSaleHead.SetActive(true);
                this.sprSaleArmor.SetActive(true);
                this.sprSaleAccessory.SetActive(true);
                this.sprSaleWeapon.GetComponent<UISprite>().color = Color.white;
                this.sprSaleHead.GetComponent<UISprite>().color = Color.gray;
                this.sprSaleArmor.GetComponent<UISprite>().color = Color.gray;
                this.sprSaleAccessory.GetComponent<UISprite>().color = Color.gray;
            }
            else
            {
                this.sprSaleWeapon.SetActive(false);
                this.sprSaleHead.SetActive(false);
                this.sprSaleArmor.SetActive(false);
                this.sprSaleAccessory.SetActive(false);
            }
        }
        else
        {
            // Single-inventory mode switches to inventory and rebuilds immediately after the sword
            // shop list built above, so that shop list is discarded within the same Start call.
            this.SetSingleInventory();
            this.sprSaleWeapon.SetActive(false);
            this.sprSaleHead.SetActive(false);
            this.sprSaleArmor.SetActive(false);
            this.sprSaleAccessory.SetActive(false);
        }
    }

    private void Update()
    {
    }

    /// <summary>
    /// Drops every reference, empties the card list and the buffer, then asks Unity to unload
    /// unused assets and runs a full garbage collection. The card and scroll objects are not
    /// destroyed here. panelScroll was parented to this object, so when this GameObject is
    /// destroyed its children go with it.
    /// </summary>
    private void OnDestroy()
    {
        this.mapUIMgr = null;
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
        this.sprSaleWeapon = null;
        this.sprSaleHead = null;
        this.sprSaleArmor = null;
        this.sprSaleAccessory = null;
        this.panelScroll = null;
        this.rootScrollGrid = null;
        this.panelItemBottom = null;
        this.sprShopArrow = null;
        this.sprInventoryArrow = null;
        if (this.itemCardList != null)
        {
            this.itemCardList.Clear();
        }
        this.itemCardList = null;
        if (this.sb != null)
        {
            this.sb.Remove(0, this.sb.Length);
        }
        this.sb = null;
        Resources.UnloadUnusedAssets();
        GC.Collect();
    }

    /// <summary>
    /// Tears down the current list before a rebuild. It destroys each card and the scroll panel,
    /// then resets selectedCardIndex to -1 so no old index survives a change of list. Unity's
    /// Destroy takes effect at the end of the frame, so the old scroll still exists while its
    /// replacement is being built in the same call.
    /// </summary>
    private void ClearItemCardList()
    {
        if (this.itemCardList != null && this.itemCardList.Count > 0)
        {
            for (int i = 0; i < this.itemCardList.Count; i++)
            {
                // Every element the builders add is a card Transform, so this cast matches what
                // the list holds.
                Transform t = this.itemCardList[i] as Transform;
                UnityEngine.Object.Destroy(t.gameObject);
            }
            this.itemCardList.Clear();
        }
        if (this.panelScroll != null)
        {
            UnityEngine.Object.Destroy(this.panelScroll.gameObject);
            this.panelScroll = null;
        }
        this.selectedCardIndex = -1;
    }

    /// <summary>
    /// Switches the screen into inventory-only mode. The bottom tab becomes inventory, the current
    /// category is rebuilt from the inventory lists, and the sale badges are hidden. Weapon and
    /// armor restart at their first class (Sword, Robe) with isRefresh true instead of keeping the
    /// chosen sub-tab. Head and accessory go through their click handlers, which also play the
    /// button sound.
    /// </summary>
    public void SetSingleInventory()
    {
        this.selectedTabMenu = ShopMenuItemManager.BottomTab.BottomTabInventory;
        this.sprShopArrow.SetActive(false);
        this.sprInventoryArrow.SetActive(true);
        // Hiding the bottom panel also hides the shop/inventory tabs, so nothing on this screen
        // can return to shop mode.
        this.panelItemBottom.SetActive(false);
        if (this.selectedMainTab == ShopMenuItemManager.MainTab.Weapon)
        {
            this.SetWeaponList(ShopMenuItemManager.MainTab.Weapon, ShopMenuItemManager.SubTab.Sword, true);
        }
        else if (this.selectedMainTab == ShopMenuItemManager.MainTab.Head)
        {
            this.BtnMenuHeadClicked();
        }
        else if (this.selectedMainTab == ShopMenuItemManager.MainTab.Armor)
        {
            this.SetArmorList(ShopMenuItemManager.MainTab.Armor, ShopMenuItemManager.SubTab.Robe, true);
        }
        else if (this.selectedMainTab == ShopMenuItemManager.MainTab.Accessory)
        {
            this.BtnMenuAccessoryClicked();
        }
        this.sprSaleWeapon.SetActive(false);
        this.sprSaleHead.SetActive(false);
        this.sprSaleArmor.SetActive(false);
        this.sprSaleAccessory.SetActive(false);
    }

    /// <summary>
    /// Moves to shop mode and rebuilds the current category from the Xmls catalog, resetting weapon
    /// and armor to Sword and Robe. The rebuild runs before the badges are reactivated. SetSaleTag
    /// is then called again so the reactivated badges carry the current category's colors.
    /// </summary>
    private void TabShopClicked()
    {
        this.selectedTabMenu = ShopMenuItemManager.BottomTab.BottomTabShop;
        this.sprShopArrow.SetActive(true);
        this.sprInventoryArrow.SetActive(false);
        this.mapUIMgr.PlaySound(MapSound.EFT_016_BUTTON);
        if (this.selectedMainTab == ShopMenuItemManager.MainTab.Weapon)
        {
            this.SetWeaponList(ShopMenuItemManager.MainTab.Weapon, ShopMenuItemManager.SubTab.Sword, true);
        }
        else if (this.selectedMainTab == ShopMenuItemManager.MainTab.Head)
        {
            this.BtnMenuHeadClicked();
        }
        else if (this.selectedMainTab == ShopMenuItemManager.MainTab.Armor)
        {
            this.SetArmorList(ShopMenuItemManager.MainTab.Armor, ShopMenuItemManager.SubTab.Robe, true);
        }
        else if (this.selectedMainTab == ShopMenuItemManager.MainTab.Accessory)
        {
            this.BtnMenuAccessoryClicked();
        }
        if (UserData.Instance.rateShopSale > 0 && UserData.Instance.rateShopSale <= 100)
        {
            this.sprSaleWeapon.SetActive(true);
            this.sprSaleHead.SetActive(true);
            this.sprSaleArmor.SetActive(true);
            this.sprSaleAccessory.SetActive(true);
            this.SetSaleTag();
        }
    }

    /// <summary>
    /// Moves to inventory mode and rebuilds the current category from UserData's inventory lists;
    /// cards clicked afterwards open in sell mode. The badges are hidden last, after the rebuild's
    /// own SetSaleTag call has already recolored them.
    /// </summary>
    private void TabInventoryClicked()
    {
        this.selectedTabMenu = ShopMenuItemManager.BottomTab.BottomTabInventory;
        this.mapUIMgr.PlaySound(MapSound.EFT_016_BUTTON);
        this.sprShopArrow.SetActive(false);
        this.sprInventoryArrow.SetActive(true);
        if (this.selectedMainTab == ShopMenuItemManager.MainTab.Weapon)
        {
            this.SetWeaponList(ShopMenuItemManager.MainTab.Weapon, ShopMenuItemManager.SubTab.Sword, true);
        }
        else if (this.selectedMainTab == ShopMenuItemManager.MainTab.Head)
        {
            this.BtnMenuHeadClicked();
        }
        else if (this.selectedMainTab == ShopMenuItemManager.MainTab.Armor)
        {
            this.SetArmorList(ShopMenuItemManager.MainTab.Armor, ShopMenuItemManager.SubTab.Robe, true);
        }
        else if (this.selectedMainTab == ShopMenuItemManager.MainTab.Accessory)
        {
            this.BtnMenuAccessoryClicked();
        }
        this.sprSaleWeapon.SetActive(false);
        this.sprSaleHead.SetActive(false);
        this.sprSaleArmor.SetActive(false);
        this.sprSaleAccessory.SetActive(false);
    }

    /// <summary>
    /// Colors the badge for selectedMainTab white and the other three gray. It reads the field, so
    /// callers must set selectedMainTab first. It changes colors only; callers handle activation.
    /// </summary>
    private void SetSaleTag()
    {
        if (this.selectedMainTab == ShopMenuItemManager.MainTab.Weapon)
        {
            this.sprSaleWeapon.GetComponent<UISprite>().color = Color.white;
            this.sprSaleHead.GetComponent<UISprite>().color = Color.gray;
            this.sprSaleArmor.GetComponent<UISprite>().color = Color.gray;
            this.sprSaleAccessory.GetComponent<UISprite>().color = Color.gray;
        }
        else if (this.selectedMainTab == ShopMenuItemManager.MainTab.Head)
        {
            this.sprSaleWeapon.GetComponent<UISprite>().color = Color.gray;
            this.sprSaleHead.GetComponent<UISprite>().color = Color.white;
            this.sprSaleArmor.GetComponent<UISprite>().color = Color.gray;
            this.sprSaleAccessory.GetComponent<UISprite>().color = Color.gray;
        }
        else if (this.selectedMainTab == ShopMenuItemManager.MainTab.Armor)
        {
            this.sprSaleWeapon.GetComponent<UISprite>().color = Color.gray;
            this.sprSaleHead.GetComponent<UISprite>().color = Color.gray;
            this.sprSaleArmor.GetComponent<UISprite>().color = Color.white;
            this.sprSaleAccessory.GetComponent<UISprite>().color = Color.gray;
        }
        else if (this.selectedMainTab == ShopMenuItemManager.MainTab.Accessory)
        {
            this.sprSaleWeapon.GetComponent<UISprite>().color = Color.gray;
            this.sprSaleHead.GetComponent<UISprite>().color = Color.gray;
            this.sprSaleArmor.GetComponent<UISprite>().color = Color.gray;
            this.sprSaleAccessory.GetComponent<UISprite>().color = Color.white;
        }
    }

    /// <summary>
    /// Weapon category click. It plays the sound, then asks for the Sword list without refresh. If
    /// selectedSubTab is already Sword, SetWeaponList returns immediately and the sound is the only
    /// effect. Coming from another category, selectedSubTab holds an armor class or None, so the
    /// list is rebuilt.
    /// </summary>
    private void BtnMenuWeaponClicked()
    {
        this.mapUIMgr.PlaySound(MapSound.EFT_016_BUTTON);
        this.SetWeaponList(ShopMenuItemManager.MainTab.Weapon, ShopMenuItemManager.SubTab.Sword, false);
    }

    /// <summary>
    /// Rebuilds the list for one weapon class. The guard skips the work when the requested sub-tab
    /// is already selected and isRefresh is false, so a repeat click on the lit sub-tab changes
    /// nothing. Callers that must rebuild anyway pass true: Start, the mode switches, and the
    /// rebuild after a sale.
    /// </summary>
    private void SetWeaponList(ShopMenuItemManager.MainTab mtab, ShopMenuItemManager.SubTab stab, bool isRefresh)
    {
        if (this.selectedSubTab == stab && !isRefresh)
        {
            return;
        }
        // The fields are written before SetSubTab and SetSaleTag run, because both read
        // selectedMainTab and selectedSubTab rather than the parameters. In the other order they
        // would light the previous sub-tab and badge.
        this.selectedMainTab = mtab;
        this.selectedSubTab = stab;
        this.SetSubTab(this.selectedMainTab);
        if (UserData.Instance.rateShopSale > 0 && UserData.Instance.rateShopSale <= 100)
        {
            this.SetSaleTag();
        }
        // The old cards and scroll go first. The new scroll is then parented to this object at
        // local z -5 with unit scale. rootScrollGrid is looked up again inside it because the old
        // grid belonged to the destroyed scroll.
        this.ClearItemCardList();
        GameObject itemScroll = UnityEngine.Object.Instantiate(Utility.GetTownPrefab("Shop/ShopMenuItemScroll"), Vector3.zero, Quaternion.identity) as GameObject;
        this.panelScroll = itemScroll.transform;
        this.panelScroll.parent = base.gameObject.transform;
        this.panelScroll.localPosition = new Vector3(0f, 0f, -5f);
        this.panelScroll.localScale = new Vector3(1f, 1f, 1f);
        this.rootScrollGrid = Utility.FindGameObject(this.panelScroll.gameObject, "UIGrid");
        // Maps the sub-tab to the item class used as a filter; any value not listed falls through
        // to Wand. For example, SubTab.Bow gives HeroItemClass.Bow, and only weapons of that class
        // get cards.
        HeroItemClass itemClass;
        if (stab == ShopMenuItemManager.SubTab.Sword)
        {
            itemClass = HeroItemClass.Sword;
        }
        else if (stab == ShopMenuItemManager.SubTab.Club)
        {
            itemClass = HeroItemClass.Club;
        }
        else if (stab == ShopMenuItemManager.SubTab.Spear)
        {
            itemClass = HeroItemClass.Spear;
        }
        else if (stab == ShopMenuItemManager.SubTab.Knuckle)
        {
            itemClass = HeroItemClass.Knuckle;
        }
        else if (stab == ShopMenuItemManager.SubTab.Bow)
        {
            itemClass = HeroItemClass.Bow;
        }
        else
        {
            itemClass = HeroItemClass.Wand;
        }
        // Shop mode reads Xmls.Instance.weapons, and inventory mode below reads
        // UserData.Instance.invenItemWeapon. Both loops filter by the class chosen above and build
        // the same kind of card.
        if (this.selectedTabMenu == ShopMenuItemManager.BottomTab.BottomTabShop)
        {
            for (int i = 0; i < Xmls.Instance.weapons.Count; i++)
            {
                if (Xmls.Instance.weapons[i].itemClass == itemClass)
                {
                    GameObject itemIcon = UnityEngine.Object.Instantiate(Utility.GetTownPrefab("Item/ItemIcon"), Vector3.zero, Quaternion.identity) as GameObject;
                    Transform card = itemIcon.transform;
                    card.transform.parent = this.rootScrollGrid.transform;
                    card.localPosition = new Vector3(0f, 0f, 0f);
                    card.localScale = new Vector3(1f, 1f, 1f);
                    // Removes any UIPanel the ItemIcon prefab brings, so the card has no panel of
                    // its own inside the scroll's grid.
                    if (card.GetComponent<UIPanel>() != null)
                    {
                        UnityEngine.Object.Destroy(card.GetComponent<UIPanel>());
                    }
                    // The card's click is sent to ScrollCardClicked on this object, with the card
                    // itself as the sender.
                    UIButtonMessage buttonMessage = card.GetComponent<UIButtonMessage>();
                    buttonMessage.target = base.gameObject;
                    buttonMessage.functionName = "ScrollCardClicked";
                    // The name is the catalog index i, not the card's position in the filtered
                    // grid. If only weapons 3 and 7 are swords, the two cards are named "3" and
                    // "7", and ScrollCardClicked parses the name to index Xmls.Instance.weapons
                    // directly.
                    card.name = string.Empty + i;
                    GameObject spriteIcon = Utility.FindGameObject(card.gameObject, "SpriteIcon");
                    UISprite sprite = spriteIcon.GetComponent<UISprite>();
                    sprite.spriteName = Xmls.Instance.weapons[i].spriteName;
                    sprite.MakePixelPerfect();
                    GameObject sprInitial = Utility.FindGameObject(card.gameObject, "SprInitial");
                    GameObject sprOutline = Utility.FindGameObject(card.gameObject, "SprOutline");
                    // Rarity picks the frame. Normal hides the SprInitial sprite and uses the
                    // plain outline, Magic sets both sprites to the magic pair, and every other
                    // rarity uses the rare pair.
                    if (Xmls.Instance.weapons[i].itemRare == HeroItemRare.Normal)
                    {
                        sprInitial.SetActive(false);
                        sprite = sprOutline.GetComponent<UISprite>();
                        sprite.spriteName = "ui_shop_item_iconbox_nomal";
                        sprite.MakePixelPerfect();
                    }
                    else if (Xmls.Instance.weapons[i].itemRare == HeroItemRare.Magic)
                    {
                        sprite = sprInitial.GetComponent<UISprite>();
                        sprite.spriteName = "ui_shop_item_iconbox_magicicon";
                        sprite.MakePixelPerfect();
                        sprite = sprOutline.GetComponent<UISprite>();
                        sprite.spriteName = "ui_shop_item_iconbox_magic";
                        sprite.MakePixelPerfect();
                    }
                    else
                    {
                        sprite = sprInitial.GetComponent<UISprite>();
                        sprite.spriteName = "ui_shop_item_iconbox_rareicon";
                        sprite.MakePixelPerfect();
                        sprite = sprOutline.GetComponent<UISprite>();
                        sprite.spriteName = "ui_shop_item_iconbox_rare";
                        sprite.MakePixelPerfect();
                    }
                    GameObject lblItemLv = Utility.FindGameObject(card.gameObject, "LblItemLv");
                    // A level of 0 hides the label; any other level is shown with a plus sign, so
                    // itemLevel 3 shows "+3".
                    if (Xmls.Instance.weapons[i].itemLevel == 0)
                    {
                        lblItemLv.SetActive(false);
                    }
                    else
                    {
                        lblItemLv.GetComponent<UISysFontLabel>().Text = "+" + Xmls.Instance.weapons[i].itemLevel;
                        lblItemLv.GetComponent<UISysFontLabel>().MakePixelPerfect();
                    }
                    this.itemCardList.Add(card);
                }
            }
        }
        else if (this.selectedTabMenu == ShopMenuItemManager.BottomTab.BottomTabInventory)
        {
            // Inventory cards are named by their index in invenItemWeapon. Any change to that
            // list's order or length, such as a sale or a sort, leaves existing names pointing at
            // the wrong entries until the list is rebuilt.
            for (int j = 0; j < UserData.Instance.invenItemWeapon.Count; j++)
            {
                if (UserData.Instance.invenItemWeapon[j].itemClass == itemClass)
                {
                    GameObject itemIcon = UnityEngine.Object.Instantiate(Utility.GetTownPrefab("Item/ItemIcon"), Vector3.zero, Quaternion.identity) as GameObject;
                    Transform card = itemIcon.transform;
                    card.transform.parent = this.rootScrollGrid.transform;
                    card.localPosition = new Vector3(0f, 0f, 0f);
                    card.localScale = new Vector3(1f, 1f, 1f);
                    if (card.GetComponent<UIPanel>() != null)
                    {
                        UnityEngine.Object.Destroy(card.GetComponent<UIPanel>());
                    }
                    UIButtonMessage buttonMessage = card.GetComponent<UIButtonMessage>();
                    buttonMessage.target = base.gameObject;
                    buttonMessage.functionName = "ScrollCardClicked";
                    card.name = string.Empty + j;
                    GameObject spriteIcon = Utility.FindGameObject(card.gameObject, "SpriteIcon");
                    UISprite sprite = spriteIcon.GetComponent<UISprite>();
                    sprite.spriteName = UserData.Instance.invenItemWeapon[j].spriteName;
                    sprite.MakePixelPerfect();
                    GameObject sprInitial = Utility.FindGameObject(card.gameObject, "SprInitial");
                    GameObject sprOutline = Utility.FindGameObject(card.gameObject, "SprOutline");
                    if (UserData.Instance.invenItemWeapon[j].itemRare == HeroItemRare.Normal)
                    {
                        sprInitial.SetActive(false);
                        sprite = sprOutline.GetComponent<UISprite>();
                        sprite.spriteName = "ui_shop_item_iconbox_nomal";
                        sprite.MakePixelPerfect();
                    }
                    else if (UserData.Instance.invenItemWeapon[j].itemRare == HeroItemRare.Magic)
                    {
                        sprite = sprInitial.GetComponent<UISprite>();
                        sprite.spriteName = "ui_shop_item_iconbox_magicicon";
                        sprite.MakePixelPerfect();
                        sprite = sprOutline.GetComponent<UISprite>();
                        sprite.spriteName = "ui_shop_item_iconbox_magic";
                        sprite.MakePixelPerfect();
                    }
                    else
                    {
                        sprite = sprInitial.GetComponent<UISprite>();
                        sprite.spriteName = "ui_shop_item_iconbox_rareicon";
                        sprite.MakePixelPerfect();
                        sprite = sprOutline.GetComponent<UISprite>();
                        sprite.spriteName = "ui_shop_item_iconbox_rare";
                        sprite.MakePixelPerfect();
                    }
                    GameObject lblItemLv = Utility.FindGameObject(card.gameObject, "LblItemLv");
                    if (UserData.Instance.invenItemWeapon[j].itemLevel == 0)
                    {
                        lblItemLv.SetActive(false);
                    }
                    else
                    {
                        lblItemLv.GetComponent<UISysFontLabel>().Text = "+" + UserData.Instance.invenItemWeapon[j].itemLevel;
                        lblItemLv.GetComponent<UISysFontLabel>().MakePixelPerfect();
                    }
                    this.itemCardList.Add(card);
                }
            }
        }
        // Once all cards are added, the grid is moved to local z -1 with x and y kept. It is then
        // switched inactive and active again, so Unity runs OnDisable and OnEnable on its
        // components with every card already in place.
        this.rootScrollGrid.transform.localPosition = new Vector3(this.rootScrollGrid.transform.localPosition.x, this.rootScrollGrid.transform.localPosition.y, -1f);
        this.rootScrollGrid.SetActive(false);
        this.rootScrollGrid.SetActive(true);
    }

    /// <summary>
    /// Builds the head list, which has no sub-tabs. selectedSubTab becomes None, so SetSubTab hides
    /// all six slots, and every item in the source list gets a card without a class filter. There
    /// is no early return, so each call rebuilds. This method is also the rebuild path after mode
    /// switches and after selling a head item.
    /// </summary>
    private void BtnMenuHeadClicked()
    {
        this.selectedMainTab = ShopMenuItemManager.MainTab.Head;
        this.selectedSubTab = ShopMenuItemManager.SubTab.None;
        this.SetSubTab(this.selectedMainTab);
        if (UserData.Instance.rateShopSale > 0 && UserData.Instance.rateShopSale <= 100)
        {
            this.SetSaleTag();
        }
        this.mapUIMgr.PlaySound(MapSound.EFT_016_BUTTON);
        this.ClearItemCardList();
        GameObject itemScroll = UnityEngine.Object.Instantiate(Utility.GetTownPrefab("Shop/ShopMenuItemScroll"), Vector3.zero, Quaternion.identity) as GameObject;
        this.panelScroll = itemScroll.transform;
        this.panelScroll.parent = base.gameObject.transform;
        this.panelScroll.localPosition = new Vector3(0f, 0f, -5f);
        this.panelScroll.localScale = new Vector3(1f, 1f, 1f);
        this.rootScrollGrid = Utility.FindGameObject(this.panelScroll.gameObject, "UIGrid");
        // Shop mode uses Xmls.Instance.heads and inventory mode uses
        // UserData.Instance.invenItemHead. Card names are indices into whichever list was read.
        if (this.selectedTabMenu == ShopMenuItemManager.BottomTab.BottomTabShop)
        {
            for (int i = 0; i < Xmls.Instance.heads.Count; i++)
            {
                GameObject itemIcon = UnityEngine.Object.Instantiate(Utility.GetTownPrefab("Item/ItemIcon"), Vector3.zero, Quaternion.identity) as GameObject;
                Transform card = itemIcon.transform;
                card.parent = this.rootScrollGrid.transform;
                card.localPosition = new Vector3(0f, 0f, 0f);
                card.localScale = new Vector3(1f, 1f, 1f);
                if (card.GetComponent<UIPanel>() != null)
                {
                    UnityEngine.Object.Destroy(card.GetComponent<UIPanel>());
                }
                UIButtonMessage buttonMessage = card.GetComponent<UIButtonMessage>();
                buttonMessage.target = base.gameObject;
                buttonMessage.functionName = "ScrollCardClicked";
                card.name = string.Empty + i;
                GameObject spriteIcon = Utility.FindGameObject(card.gameObject, "SpriteIcon");
                UISprite sprite = spriteIcon.GetComponent<UISprite>();
                sprite.spriteName = Xmls.Instance.heads[i].spriteName;
                sprite.MakePixelPerfect();
                GameObject sprInitial = Utility.FindGameObject(card.gameObject, "SprInitial");
                GameObject sprOutline = Utility.FindGameObject(card.gameObject, "SprOutline");
                if (Xmls.Instance.heads[i].itemRare == HeroItemRare.Normal)
                {
                    sprInitial.SetActive(false);
                    sprite = sprOutline.GetComponent<UISprite>();
                    sprite.spriteName = "ui_shop_item_iconbox_nomal";
                    sprite.MakePixelPerfect();
                }
                else if (Xmls.Instance.heads[i].itemRare == HeroItemRare.Magic)
                {
                    sprite = sprInitial.GetComponent<UISprite>();
                    sprite.spriteName = "ui_shop_item_iconbox_magicicon";
                    sprite.MakePixelPerfect();
                    sprite = sprOutline.GetComponent<UISprite>();
                    sprite.spriteName = "ui_shop_item_iconbox_magic";
                    sprite.MakePixelPerfect();
                }
                else
                {
                    sprite = sprInitial.GetComponent<UISprite>();
                    sprite.spriteName = "ui_shop_item_iconbox_rareicon";
                    sprite.MakePixelPerfect();
                    sprite = sprOutline.GetComponent<UISprite>();
                    sprite.spriteName = "ui_shop_item_iconbox_rare";
                    sprite.MakePixelPerfect();
                }
                GameObject lblItemLv = Utility.FindGameObject(card.gameObject, "LblItemLv");
                if (Xmls.Instance.heads[i].itemLevel == 0)
                {
                    lblItemLv.SetActive(false);
                }
                else
                {
                    lblItemLv.GetComponent<UISysFontLabel>().Text = "+" + Xmls.Instance.heads[i].itemLevel;
                    lblItemLv.GetComponent<UISysFontLabel>().MakePixelPerfect();
                }
                this.itemCardList.Add(card);
            }
        }
        else if (this.selectedTabMenu == ShopMenuItemManager.BottomTab.BottomTabInventory)
        {
            for (int j = 0; j < UserData.Instance.invenItemHead.Count; j++)
            {
                GameObject itemIcon = UnityEngine.Object.Instantiate(Utility.GetTownPrefab("Item/ItemIcon"), Vector3.zero, Quaternion.identity) as GameObject;
                Transform card = itemIcon.transform;
                card.parent = this.rootScrollGrid.transform;
                card.localPosition = new Vector3(0f, 0f, 0f);
                card.localScale = new Vector3(1f, 1f, 1f);
                if (card.GetComponent<UIPanel>() != null)
                {
                    UnityEngine.Object.Destroy(card.GetComponent<UIPanel>());
                }
                UIButtonMessage buttonMessage = card.GetComponent<UIButtonMessage>();
                buttonMessage.target = base.gameObject;
                buttonMessage.functionName = "ScrollCardClicked";
                card.name = string.Empty + j;
                GameObject spriteIcon = Utility.FindGameObject(card.gameObject, "SpriteIcon");
                UISprite sprite = spriteIcon.GetComponent<UISprite>();
                sprite.spriteName = UserData.Instance.invenItemHead[j].spriteName;
                sprite.MakePixelPerfect();
                GameObject sprInitial = Utility.FindGameObject(card.gameObject, "SprInitial");
                GameObject sprOutline = Utility.FindGameObject(card.gameObject, "SprOutline");
                if (UserData.Instance.invenItemHead[j].itemRare == HeroItemRare.Normal)
                {
                    sprInitial.SetActive(false);
                    sprite = sprOutline.GetComponent<UISprite>();
                    sprite.spriteName = "ui_shop_item_iconbox_nomal";
                    sprite.MakePixelPerfect();
                }
                else if (UserData.Instance.invenItemHead[j].itemRare == HeroItemRare.Magic)
                {
                    sprite = sprInitial.GetComponent<UISprite>();
                    sprite.spriteName = "ui_shop_item_iconbox_magicicon";
                    sprite.MakePixelPerfect();
                    sprite = sprOutline.GetComponent<UISprite>();
                    sprite.spriteName = "ui_shop_item_iconbox_magic";
                    sprite.MakePixelPerfect();
                }
                else
                {
                    sprite = sprInitial.GetComponent<UISprite>();
                    sprite.spriteName = "ui_shop_item_iconbox_rareicon";
                    sprite.MakePixelPerfect();
                    sprite = sprOutline.GetComponent<UISprite>();
                    sprite.spriteName = "ui_shop_item_iconbox_rare";
                    sprite.MakePixelPerfect();
                }
                GameObject lblItemLv = Utility.FindGameObject(card.gameObject, "LblItemLv");
                if (UserData.Instance.invenItemHead[j].itemLevel == 0)
                {
                    lblItemLv.SetActive(false);
                }
                else
                {
                    lblItemLv.GetComponent<UISysFontLabel>().Text = "+" + UserData.Instance.invenItemHead[j].itemLevel;
                    lblItemLv.GetComponent<UISysFontLabel>().MakePixelPerfect();
                }
                this.itemCardList.Add(card);
            }
        }
        this.rootScrollGrid.transform.localPosition = new Vector3(this.rootScrollGrid.transform.localPosition.x, this.rootScrollGrid.transform.localPosition.y, -1f);
        this.rootScrollGrid.SetActive(false);
        this.rootScrollGrid.SetActive(true);
    }

    /// <summary>
    /// Armor category click. It opens the Robe list unless Robe is already the selected sub-tab, in
    /// which case only the sound plays.
    /// </summary>
    private void BtnMenuArmorClicked()
    {
        this.mapUIMgr.PlaySound(MapSound.EFT_016_BUTTON);
        this.SetArmorList(ShopMenuItemManager.MainTab.Armor, ShopMenuItemManager.SubTab.Robe, false);
    }

    /// <summary>
    /// Armor counterpart of SetWeaponList, with the same guard, field order and scroll rebuild.
    /// After a sale it is called with the current selectedSubTab and isRefresh true, so the same
    /// class is rebuilt.
    /// </summary>
    private void SetArmorList(ShopMenuItemManager.MainTab mtab, ShopMenuItemManager.SubTab stab, bool isRefresh)
    {
        if (this.selectedSubTab == stab && !isRefresh)
        {
            return;
        }
        this.selectedMainTab = mtab;
        this.selectedSubTab = stab;
        this.SetSubTab(this.selectedMainTab);
        if (UserData.Instance.rateShopSale > 0 && UserData.Instance.rateShopSale <= 100)
        {
            this.SetSaleTag();
        }
        this.ClearItemCardList();
        GameObject itemScroll = UnityEngine.Object.Instantiate(Utility.GetTownPrefab("Shop/ShopMenuItemScroll"), Vector3.zero, Quaternion.identity) as GameObject;
        this.panelScroll = itemScroll.transform;
        this.panelScroll.parent = base.gameObject.transform;
        this.panelScroll.localPosition = new Vector3(0f, 0f, -5f);
        this.panelScroll.localScale = new Vector3(1f, 1f, 1f);
        this.rootScrollGrid = Utility.FindGameObject(this.panelScroll.gameObject, "UIGrid");
        // Robe and Tunic map to their classes; every other sub-tab value gives
        // HeroItemClass.Armor.
        HeroItemClass itemClass;
        if (stab == ShopMenuItemManager.SubTab.Robe)
        {
            itemClass = HeroItemClass.Robe;
        }
        else if (stab == ShopMenuItemManager.SubTab.Tunic)
        {
            itemClass = HeroItemClass.Tunic;
        }
        else
        {
            itemClass = HeroItemClass.Armor;
        }
        // Cards are named by their index in Xmls.Instance.armors or
        // UserData.Instance.invenItemArmor, filtered by the class chosen above.
        if (this.selectedTabMenu == ShopMenuItemManager.BottomTab.BottomTabShop)
        {
            for (int i = 0; i < Xmls.Instance.armors.Count; i++)
            {
                if (Xmls.Instance.armors[i].itemClass == itemClass)
                {
                    GameObject itemIcon = UnityEngine.Object.Instantiate(Utility.GetTownPrefab("Item/ItemIcon"), Vector3.zero, Quaternion.identity) as GameObject;
                    Transform card = itemIcon.transform;
                    card.parent = this.rootScrollGrid.transform;
                    card.localPosition = new Vector3(0f, 0f, 0f);
                    card.localScale = new Vector3(1f, 1f, 1f);
                    if (card.GetComponent<UIPanel>() != null)
                    {
                        UnityEngine.Object.Destroy(card.GetComponent<UIPanel>());
                    }
                    UIButtonMessage buttonMessage = card.GetComponent<UIButtonMessage>();
                    buttonMessage.target = base.gameObject;
                    buttonMessage.functionName = "ScrollCardClicked";
                    card.name = string.Empty + i;
                    GameObject spriteIcon = Utility.FindGameObject(card.gameObject, "SpriteIcon");
                    UISprite sprite = spriteIcon.GetComponent<UISprite>();
                    sprite.spriteName = Xmls.Instance.armors[i].spriteName;
                    sprite.MakePixelPerfect();
                    GameObject sprInitial = Utility.FindGameObject(card.gameObject, "SprInitial");
                    GameObject sprOutline = Utility.FindGameObject(card.gameObject, "SprOutline");
                    if (Xmls.Instance.armors[i].itemRare == HeroItemRare.Normal)
                    {
                        sprInitial.SetActive(false);
                        sprite = sprOutline.GetComponent<UISprite>();
                        sprite.spriteName = "ui_shop_item_iconbox_nomal";
                        sprite.MakePixelPerfect();
                    }
                    else if (Xmls.Instance.armors[i].itemRare == HeroItemRare.Magic)
                    {
                        sprite = sprInitial.GetComponent<UISprite>();
                        sprite.spriteName = "ui_shop_item_iconbox_magicicon";
                        sprite.MakePixelPerfect();
                        sprite = sprOutline.GetComponent<UISprite>();
                        sprite.spriteName = "ui_shop_item_iconbox_magic";
                        sprite.MakePixelPerfect();
                    }
                    else
                    {
                        sprite = sprInitial.GetComponent<UISprite>();
                        sprite.spriteName = "ui_shop_item_iconbox_rareicon";
                        sprite.MakePixelPerfect();
                        sprite = sprOutline.GetComponent<UISprite>();
                        sprite.spriteName = "ui_shop_item_iconbox_rare";
                        sprite.MakePixelPerfect();
                    }
                    GameObject lblItemLv = Utility.FindGameObject(card.gameObject, "LblItemLv");
                    if (Xmls.Instance.armors[i].itemLevel == 0)
                    {
                        lblItemLv.SetActive(false);
                    }
                    else
                    {
                        lblItemLv.GetComponent<UISysFontLabel>().Text = "+" + Xmls.Instance.armors[i].itemLevel;
                        lblItemLv.GetComponent<UISysFontLabel>().MakePixelPerfect();
                    }
                    this.itemCardList.Add(card);
                }
            }
        }
        else if (this.selectedTabMenu == ShopMenuItemManager.BottomTab.BottomTabInventory)
        {
            for (int j = 0; j < UserData.Instance.invenItemArmor.Count; j++)
            {
                if (UserData.Instance.invenItemArmor[j].itemClass == itemClass)
                {
                    GameObject itemIcon = UnityEngine.Object.Instantiate(Utility.GetTownPrefab("Item/ItemIcon"), Vector3.zero, Quaternion.identity) as GameObject;
                    Transform card = itemIcon.transform;
                    card.parent = this.rootScrollGrid.transform;
                    card.localPosition = new Vector3(0f, 0f, 0f);
                    card.localScale = new Vector3(1f, 1f, 1f);
                    if (card.GetComponent<UIPanel>() != null)
                    {
                        UnityEngine.Object.Destroy(card.GetComponent<UIPanel>());
                    }
                    UIButtonMessage buttonMessage = card.GetComponent<UIButtonMessage>();
                    buttonMessage.target = base.gameObject;
                    buttonMessage.functionName = "ScrollCardClicked";
                    card.name = string.Empty + j;
                    GameObject spriteIcon = Utility.FindGameObject(card.gameObject, "SpriteIcon");
                    UISprite sprite = spriteIcon.GetComponent<UISprite>();
                    sprite.spriteName = UserData.Instance.invenItemArmor[j].spriteName;
                    sprite.MakePixelPerfect();
                    GameObject sprInitial = Utility.FindGameObject(card.gameObject, "SprInitial");
                    GameObject sprOutline = Utility.FindGameObject(card.gameObject, "SprOutline");
                    if (UserData.Instance.invenItemArmor[j].itemRare == HeroItemRare.Normal)
                    {
                        sprInitial.SetActive(false);
                        sprite = sprOutline.GetComponent<UISprite>();
                        sprite.spriteName = "ui_shop_item_iconbox_nomal";
                        sprite.MakePixelPerfect();
                    }
                    else if (UserData.Instance.invenItemArmor[j].itemRare == HeroItemRare.Magic)
                    {
                        sprite = sprInitial.GetComponent<UISprite>();
                        sprite.spriteName = "ui_shop_item_iconbox_magicicon";
                        sprite.MakePixelPerfect();
                        sprite = sprOutline.GetComponent<UISprite>();
                        sprite.spriteName = "ui_shop_item_iconbox_magic";
                        sprite.MakePixelPerfect();
                    }
                    else
                    {
                        sprite = sprInitial.GetComponent<UISprite>();
                        sprite.spriteName = "ui_shop_item_iconbox_rareicon";
                        sprite.MakePixelPerfect();
                        sprite = sprOutline.GetComponent<UISprite>();
                        sprite.spriteName = "ui_shop_item_iconbox_rare";
                        sprite.MakePixelPerfect();
                    }
                    GameObject lblItemLv = Utility.FindGameObject(card.gameObject, "LblItemLv");
                    if (UserData.Instance.invenItemArmor[j].itemLevel == 0)
                    {
                        lblItemLv.SetActive(false);
                    }
                    else
                    {
                        lblItemLv.GetComponent<UISysFontLabel>().Text = "+" + UserData.Instance.invenItemArmor[j].itemLevel;
                        lblItemLv.GetComponent<UISysFontLabel>().MakePixelPerfect();
                    }
                    this.itemCardList.Add(card);
                }
            }
        }
        this.rootScrollGrid.transform.localPosition = new Vector3(this.rootScrollGrid.transform.localPosition.x, this.rootScrollGrid.transform.localPosition.y, -1f);
        this.rootScrollGrid.SetActive(false);
        this.rootScrollGrid.SetActive(true);
    }

    /// <summary>
    /// Builds the accessory list the same way as the head list: no sub-tabs, no class filter, no
    /// early return. It is called by the accessory checkbox and as the rebuild path after mode
    /// switches and accessory sales, and each call plays the button sound.
    /// </summary>
    private void BtnMenuAccessoryClicked()
    {
        this.selectedMainTab = ShopMenuItemManager.MainTab.Accessory;
        this.selectedSubTab = ShopMenuItemManager.SubTab.None;
        this.SetSubTab(this.selectedMainTab);
        if (UserData.Instance.rateShopSale > 0 && UserData.Instance.rateShopSale <= 100)
        {
            this.SetSaleTag();
        }
        this.mapUIMgr.PlaySound(MapSound.EFT_016_BUTTON);
        this.ClearItemCardList();
        GameObject itemScroll = UnityEngine.Object.Instantiate(Utility.GetTownPrefab("Shop/ShopMenuItemScroll"), Vector3.zero, Quaternion.identity) as GameObject;
        this.panelScroll = itemScroll.transform;
        this.panelScroll.parent = base.gameObject.transform;
        this.panelScroll.localPosition = new Vector3(0f, 0f, -5f);
        this.panelScroll.localScale = new Vector3(1f, 1f, 1f);
        this.rootScrollGrid = Utility.FindGameObject(this.panelScroll.gameObject, "UIGrid");
        // Cards index Xmls.Instance.accessorys in shop mode and
        // UserData.Instance.invenItemAccessory in inventory mode.
        if (this.selectedTabMenu == ShopMenuItemManager.BottomTab.BottomTabShop)
        {
            for (int i = 0; i < Xmls.Instance.accessorys.Count; i++)
            {
                GameObject itemIcon = UnityEngine.Object.Instantiate(Utility.GetTownPrefab("Item/ItemIcon"), Vector3.zero, Quaternion.identity) as GameObject;
                Transform card = itemIcon.transform;
                card.parent = this.rootScrollGrid.transform;
                card.localPosition = new Vector3(0f, 0f, 0f);
                card.localScale = new Vector3(1f, 1f, 1f);
                if (card.GetComponent<UIPanel>() != null)
                {
                    UnityEngine.Object.Destroy(card.GetComponent<UIPanel>());
                }
                UIButtonMessage buttonMessage = card.GetComponent<UIButtonMessage>();
                buttonMessage.target = base.gameObject;
                buttonMessage.functionName = "ScrollCardClicked";
                card.name = string.Empty + i;
                GameObject spriteIcon = Utility.FindGameObject(card.gameObject, "SpriteIcon");
                UISprite sprite = spriteIcon.GetComponent<UISprite>();
                sprite.spriteName = Xmls.Instance.accessorys[i].spriteName;
                sprite.MakePixelPerfect();
                GameObject sprInitial = Utility.FindGameObject(card.gameObject, "SprInitial");
                GameObject sprOutline = Utility.FindGameObject(card.gameObject, "SprOutline");
                if (Xmls.Instance.accessorys[i].itemRare == HeroItemRare.Normal)
                {
                    sprInitial.SetActive(false);
                    sprite = sprOutline.GetComponent<UISprite>();
                    sprite.spriteName = "ui_shop_item_iconbox_nomal";
                    sprite.MakePixelPerfect();
                }
                else if (Xmls.Instance.accessorys[i].itemRare == HeroItemRare.Magic)
                {
                    sprite = sprInitial.GetComponent<UISprite>();
                    sprite.spriteName = "ui_shop_item_iconbox_magicicon";
                    sprite.MakePixelPerfect();
                    sprite = sprOutline.GetComponent<UISprite>();
                    sprite.spriteName = "ui_shop_item_iconbox_magic";
                    sprite.MakePixelPerfect();
                }
                else
                {
                    sprite = sprInitial.GetComponent<UISprite>();
                    sprite.spriteName = "ui_shop_item_iconbox_rareicon";
                    sprite.MakePixelPerfect();
                    sprite = sprOutline.GetComponent<UISprite>();
                    sprite.spriteName = "ui_shop_item_iconbox_rare";
                    sprite.MakePixelPerfect();
                }
                GameObject lblItemLv = Utility.FindGameObject(card.gameObject, "LblItemLv");
                if (Xmls.Instance.accessorys[i].itemLevel == 0)
                {
                    lblItemLv.SetActive(false);
                }
                else
                {
                    lblItemLv.GetComponent<UISysFontLabel>().Text = "+" + Xmls.Instance.accessorys[i].itemLevel;
                    lblItemLv.GetComponent<UISysFontLabel>().MakePixelPerfect();
                }
                this.itemCardList.Add(card);
            }
        }
        else if (this.selectedTabMenu == ShopMenuItemManager.BottomTab.BottomTabInventory)
        {
            for (int j = 0; j < UserData.Instance.invenItemAccessory.Count; j++)
            {
                GameObject itemIcon = UnityEngine.Object.Instantiate(Utility.GetTownPrefab("Item/ItemIcon"), Vector3.zero, Quaternion.identity) as GameObject;
                Transform card = itemIcon.transform;
                card.transform.parent = this.rootScrollGrid.transform;
                card.localPosition = new Vector3(0f, 0f, 0f);
                card.localScale = new Vector3(1f, 1f, 1f);
                if (card.GetComponent<UIPanel>() != null)
                {
                    UnityEngine.Object.Destroy(card.GetComponent<UIPanel>());
                }
                UIButtonMessage buttonMessage = card.GetComponent<UIButtonMessage>();
                buttonMessage.target = base.gameObject;
                buttonMessage.functionName = "ScrollCardClicked";
                card.name = string.Empty + j;
                GameObject spriteIcon = Utility.FindGameObject(card.gameObject, "SpriteIcon");
                UISprite sprite = spriteIcon.GetComponent<UISprite>();
                sprite.spriteName = UserData.Instance.invenItemAccessory[j].spriteName;
                sprite.MakePixelPerfect();
                GameObject sprInitial = Utility.FindGameObject(card.gameObject, "SprInitial");
                GameObject sprOutline = Utility.FindGameObject(card.gameObject, "SprOutline");
                if (UserData.Instance.invenItemAccessory[j].itemRare == HeroItemRare.Normal)
                {
                    sprInitial.SetActive(false);
                    sprite = sprOutline.GetComponent<UISprite>();
                    sprite.spriteName = "ui_shop_item_iconbox_nomal";
                    sprite.MakePixelPerfect();
                }
                else if (UserData.Instance.invenItemAccessory[j].itemRare == HeroItemRare.Magic)
                {
                    sprite = sprInitial.GetComponent<UISprite>();
                    sprite.spriteName = "ui_shop_item_iconbox_magicicon";
                    sprite.MakePixelPerfect();
                    sprite = sprOutline.GetComponent<UISprite>();
                    sprite.spriteName = "ui_shop_item_iconbox_magic";
                    sprite.MakePixelPerfect();
                }
                else
                {
                    sprite = sprInitial.GetComponent<UISprite>();
                    sprite.spriteName = "ui_shop_item_iconbox_rareicon";
                    sprite.MakePixelPerfect();
                    sprite = sprOutline.GetComponent<UISprite>();
                    sprite.spriteName = "ui_shop_item_iconbox_rare";
                    sprite.MakePixelPerfect();
                }
                GameObject lblItemLv = Utility.FindGameObject(card.gameObject, "LblItemLv");
                if (UserData.Instance.invenItemAccessory[j].itemLevel == 0)
                {
                    lblItemLv.SetActive(false);
                }
                else
                {
                    lblItemLv.GetComponent<UISysFontLabel>().Text = "+" + UserData.Instance.invenItemAccessory[j].itemLevel;
                    lblItemLv.GetComponent<UISysFontLabel>().MakePixelPerfect();
                }
                this.itemCardList.Add(card);
            }
        }
        this.rootScrollGrid.transform.localPosition = new Vector3(this.rootScrollGrid.transform.localPosition.x, this.rootScrollGrid.transform.localPosition.y, -1f);
        this.rootScrollGrid.SetActive(false);
        this.rootScrollGrid.SetActive(true);
    }

    /// <summary>
    /// Assigns a class to each of the six slots by position and redraws them. Weapon: slots 0 to 5
    /// are Sword, Club, Knuckle, Spear, Wand, Bow. Armor: Robe, Tunic, Armor, then three hidden
    /// slots. Head and accessory hide all six. Because handler names are rewritten here, slot 2
    /// calls SubTabKnuckleClicked on the weapon tab but SubTabArmorClicked on the armor tab.
    /// </summary>
    public void SetSubTab(ShopMenuItemManager.MainTab mTab)
    {
        if (mTab == ShopMenuItemManager.MainTab.Weapon)
        {
            this.SetSubTabButton(this.btnSubTab0, this.sprSubTabFont0, ShopMenuItemManager.SubTab.Sword);
            this.SetSubTabButton(this.btnSubTab1, this.sprSubTabFont1, ShopMenuItemManager.SubTab.Club);
            this.SetSubTabButton(this.btnSubTab2, this.sprSubTabFont2, ShopMenuItemManager.SubTab.Knuckle);
            this.SetSubTabButton(this.btnSubTab3, this.sprSubTabFont3, ShopMenuItemManager.SubTab.Spear);
            this.SetSubTabButton(this.btnSubTab4, this.sprSubTabFont4, ShopMenuItemManager.SubTab.Wand);
            this.SetSubTabButton(this.btnSubTab5, this.sprSubTabFont5, ShopMenuItemManager.SubTab.Bow);
        }
        else if (mTab == ShopMenuItemManager.MainTab.Armor)
        {
            this.SetSubTabButton(this.btnSubTab0, this.sprSubTabFont0, ShopMenuItemManager.SubTab.Robe);
            this.SetSubTabButton(this.btnSubTab1, this.sprSubTabFont1, ShopMenuItemManager.SubTab.Tunic);
            this.SetSubTabButton(this.btnSubTab2, this.sprSubTabFont2, ShopMenuItemManager.SubTab.Armor);
            this.SetSubTabButton(this.btnSubTab3, this.sprSubTabFont3, ShopMenuItemManager.SubTab.None);
            this.SetSubTabButton(this.btnSubTab4, this.sprSubTabFont4, ShopMenuItemManager.SubTab.None);
            this.SetSubTabButton(this.btnSubTab5, this.sprSubTabFont5, ShopMenuItemManager.SubTab.None);
        }
        else
        {
            this.SetSubTabButton(this.btnSubTab0, this.sprSubTabFont0, ShopMenuItemManager.SubTab.None);
            this.SetSubTabButton(this.btnSubTab1, this.sprSubTabFont1, ShopMenuItemManager.SubTab.None);
            this.SetSubTabButton(this.btnSubTab2, this.sprSubTabFont2, ShopMenuItemManager.SubTab.None);
            this.SetSubTabButton(this.btnSubTab3, this.sprSubTabFont3, ShopMenuItemManager.SubTab.None);
            this.SetSubTabButton(this.btnSubTab4, this.sprSubTabFont4, ShopMenuItemManager.SubTab.None);
            this.SetSubTabButton(this.btnSubTab5, this.sprSubTabFont5, ShopMenuItemManager.SubTab.None);
        }
    }

    /// <summary>
    /// Configures one slot. None makes the button and label transparent and clears the function
    /// name, so clicking the invisible slot sends nothing. A class sets its handler name and shows
    /// the label. The button is lit (alpha 1, "_on" label) only when the class equals
    /// selectedSubTab; otherwise it is transparent with the "_off" label. With Club selected on the
    /// weapon tab, slot 1 is lit and the others show off labels.
    /// </summary>
    public void SetSubTabButton(GameObject btn_go, GameObject font_go, ShopMenuItemManager.SubTab sTab)
    {
        if (sTab == ShopMenuItemManager.SubTab.None)
        {
            btn_go.GetComponent<UISprite>().alpha = 0f;
            btn_go.GetComponent<UIButtonMessage>().functionName = string.Empty;
            font_go.GetComponent<UISprite>().spriteName = "ui_shop_item_minitap_button_none";
            font_go.GetComponent<UISprite>().alpha = 0f;
        }
        else if (sTab == ShopMenuItemManager.SubTab.Sword)
        {
            btn_go.GetComponent<UIButtonMessage>().functionName = "SubTabSwordClicked";
            if (sTab == this.selectedSubTab)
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
        else if (sTab == ShopMenuItemManager.SubTab.Club)
        {
            btn_go.GetComponent<UIButtonMessage>().functionName = "SubTabClubClicked";
            if (sTab == this.selectedSubTab)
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
        else if (sTab == ShopMenuItemManager.SubTab.Knuckle)
        {
            btn_go.GetComponent<UIButtonMessage>().functionName = "SubTabKnuckleClicked";
            if (sTab == this.selectedSubTab)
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
        else if (sTab == ShopMenuItemManager.SubTab.Spear)
        {
            btn_go.GetComponent<UIButtonMessage>().functionName = "SubTabSpearClicked";
            if (sTab == this.selectedSubTab)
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
        else if (sTab == ShopMenuItemManager.SubTab.Wand)
        {
            btn_go.GetComponent<UIButtonMessage>().functionName = "SubTabWandClicked";
            if (sTab == this.selectedSubTab)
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
        else if (sTab == ShopMenuItemManager.SubTab.Bow)
        {
            btn_go.GetComponent<UIButtonMessage>().functionName = "SubTabBowClicked";
            if (sTab == this.selectedSubTab)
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
        else if (sTab == ShopMenuItemManager.SubTab.Robe)
        {
            btn_go.GetComponent<UIButtonMessage>().functionName = "SubTabRobeClicked";
            if (sTab == this.selectedSubTab)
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
        else if (sTab == ShopMenuItemManager.SubTab.Tunic)
        {
            btn_go.GetComponent<UIButtonMessage>().functionName = "SubTabTunicClicked";
            if (sTab == this.selectedSubTab)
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
            btn_go.GetComponent<UIButtonMessage>().functionName = "SubTabArmorClicked";
            if (sTab == this.selectedSubTab)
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
        // Resizes the label to its current sprite; this runs for every case, None included.
        font_go.GetComponent<UISprite>().MakePixelPerfect();
    }

    /// <summary>
    /// Each weapon sub-tab handler logs its name, rebuilds through SetWeaponList without refresh,
    /// then plays the sound. Clicking the sub-tab that is already lit hits the guard, so the
    /// handler only logs and plays the sound.
    /// </summary>
    private void SubTabSwordClicked()
    {
        UnityEngine.Debug.Log("SubTabSwordClicked");
        this.SetWeaponList(ShopMenuItemManager.MainTab.Weapon, ShopMenuItemManager.SubTab.Sword, false);
        this.mapUIMgr.PlaySound(MapSound.EFT_016_BUTTON);
    }

    private void SubTabClubClicked()
    {
        UnityEngine.Debug.Log("SubTabClubClicked");
        this.SetWeaponList(ShopMenuItemManager.MainTab.Weapon, ShopMenuItemManager.SubTab.Club, false);
        this.mapUIMgr.PlaySound(MapSound.EFT_016_BUTTON);
    }

    private void SubTabKnuckleClicked()
    {
        UnityEngine.Debug.Log("SubTabKnuckleClicked");
        this.SetWeaponList(ShopMenuItemManager.MainTab.Weapon, ShopMenuItemManager.SubTab.Knuckle, false);
        this.mapUIMgr.PlaySound(MapSound.EFT_016_BUTTON);
    }

    private void SubTabSpearClicked()
    {
        UnityEngine.Debug.Log("SubTabSpearClicked");
        this.SetWeaponList(ShopMenuItemManager.MainTab.Weapon, ShopMenuItemManager.SubTab.Spear, false);
        this.mapUIMgr.PlaySound(MapSound.EFT_016_BUTTON);
    }

    private void SubTabWandClicked()
    {
        UnityEngine.Debug.Log("SubTabWandClicked");
        this.SetWeaponList(ShopMenuItemManager.MainTab.Weapon, ShopMenuItemManager.SubTab.Wand, false);
        this.mapUIMgr.PlaySound(MapSound.EFT_016_BUTTON);
    }

    private void SubTabBowClicked()
    {
        UnityEngine.Debug.Log("SubTabBowClicked");
        this.SetWeaponList(ShopMenuItemManager.MainTab.Weapon, ShopMenuItemManager.SubTab.Bow, false);
        this.mapUIMgr.PlaySound(MapSound.EFT_016_BUTTON);
    }

    /// <summary>
    /// Armor sub-tab handlers follow the same pattern through SetArmorList.
    /// </summary>
    private void SubTabRobeClicked()
    {
        UnityEngine.Debug.Log("SubTabRobeClicked");
        this.SetArmorList(ShopMenuItemManager.MainTab.Armor, ShopMenuItemManager.SubTab.Robe, false);
        this.mapUIMgr.PlaySound(MapSound.EFT_016_BUTTON);
    }

    private void SubTabTunicClicked()
    {
        UnityEngine.Debug.Log("SubTabTunicClicked");
        this.SetArmorList(ShopMenuItemManager.MainTab.Armor, ShopMenuItemManager.SubTab.Tunic, false);
        this.mapUIMgr.PlaySound(MapSound.EFT_016_BUTTON);
    }

    private void SubTabArmorClicked()
    {
        UnityEngine.Debug.Log("SubTabArmorClicked");
        this.SetArmorList(ShopMenuItemManager.MainTab.Armor, ShopMenuItemManager.SubTab.Armor, false);
        this.mapUIMgr.PlaySound(MapSound.EFT_016_BUTTON);
    }

    /// <summary>
    /// Handles a card click by parsing the card's name as an index into the list the card was built
    /// from; every builder names cards with an integer. In normal mode it opens a MainItemInfo
    /// popup in buy or sell mode and fills it from that list. In single-inventory mode it stores
    /// the chosen inventory item in UserData and closes the shop instead, without a popup.
    /// </summary>
    private void ScrollCardClicked(GameObject sender)
    {
        UnityEngine.Debug.Log("Card Id : " + sender.name);
        int cardIndex = int.Parse(sender.name);
        this.mapUIMgr.PlaySound(MapSound.EFT_016_BUTTON);
        if (!UserData.Instance.isSingleInventory)
        {
            // The buy and sell branches of PopupSelectBtnClicked index their lists with this field
            // when the trade is confirmed. The next rebuild resets it to -1.
            this.selectedCardIndex = cardIndex;
            GameObject itemInfo = UnityEngine.Object.Instantiate(Utility.GetTownPrefab("Map/MainItemInfo")) as GameObject;
            itemInfo.name = "MainItemInfo";
            if (this.selectedTabMenu == ShopMenuItemManager.BottomTab.BottomTabShop)
            {
                itemInfo.GetComponent<MainItemInfo>().SetBuyActive();
            }
            else
            {
                itemInfo.GetComponent<MainItemInfo>().SetSellActive();
            }
            itemInfo.GetComponent<MainItemInfo>().SetSelectIndex(this.selectedCardIndex);
            // The base price is price times (rarity value + 1). For example, price 250 with rarity
            // value 1 gives 500. The shop branch passes that full value, without the rateShopSale
            // cut that the buy confirmation subtracts. The inventory branch passes a tenth, 50,
            // which matches the gold the sell confirmation credits.
            int itemPrice = 0;
            if (this.selectedTabMenu == ShopMenuItemManager.BottomTab.BottomTabShop)
            {
                // Each category reads the same fields from its own Xmls list. cardIndex fits that
                // list because the cards on screen were built from it.
                if (this.selectedMainTab == ShopMenuItemManager.MainTab.Weapon)
                {
                    itemPrice = Xmls.Instance.weapons[cardIndex].price * ((int)(Xmls.Instance.weapons[cardIndex].itemRare + 1));
                    itemInfo.GetComponent<MainItemInfo>().SetItemIcon(Xmls.Instance.weapons[cardIndex]);
                    itemInfo.GetComponent<MainItemInfo>().SetItemLevel(Xmls.Instance.weapons[cardIndex].limitLevel);
                    itemInfo.GetComponent<MainItemInfo>().SetItemName(Xmls.Instance.GetItemName(Xmls.Instance.weapons[cardIndex]));
                    itemInfo.GetComponent<MainItemInfo>().SetItemClass(Xmls.Instance.weapons[cardIndex].itemClass);
                    itemInfo.GetComponent<MainItemInfo>().SetItemPrice(itemPrice);
                    itemInfo.GetComponent<MainItemInfo>().SetItemStat(Xmls.Instance.weapons[cardIndex]);
                    itemInfo.GetComponent<MainItemInfo>().SetItemExplain(Xmls.Instance.GetItemText(Xmls.Instance.weapons[cardIndex]));
                }
                else if (this.selectedMainTab == ShopMenuItemManager.MainTab.Head)
                {
                    itemPrice = Xmls.Instance.heads[cardIndex].price * ((int)(Xmls.Instance.heads[cardIndex].itemRare + 1));
                    itemInfo.GetComponent<MainItemInfo>().SetItemIcon(Xmls.Instance.heads[cardIndex]);
                    itemInfo.GetComponent<MainItemInfo>().SetItemLevel(Xmls.Instance.heads[cardIndex].limitLevel);
                    itemInfo.GetComponent<MainItemInfo>().SetItemName(Xmls.Instance.GetItemName(Xmls.Instance.heads[cardIndex]));
                    itemInfo.GetComponent<MainItemInfo>().SetItemClass(Xmls.Instance.heads[cardIndex].itemClass);
                    itemInfo.GetComponent<MainItemInfo>().SetItemPrice(itemPrice);
                    itemInfo.GetComponent<MainItemInfo>().SetItemStat(Xmls.Instance.heads[cardIndex]);
                    itemInfo.GetComponent<MainItemInfo>().SetItemExplain(Xmls.Instance.GetItemText(Xmls.Instance.heads[cardIndex]));
                }
                else if (this.selectedMainTab == ShopMenuItemManager.MainTab.Armor)
                {
                    itemPrice = Xmls.Instance.armors[cardIndex].price * ((int)(Xmls.Instance.armors[cardIndex].itemRare + 1));
                    itemInfo.GetComponent<MainItemInfo>().SetItemIcon(Xmls.Instance.armors[cardIndex]);
                    itemInfo.GetComponent<MainItemInfo>().SetItemLevel(Xmls.Instance.armors[cardIndex].limitLevel);
                    itemInfo.GetComponent<MainItemInfo>().SetItemName(Xmls.Instance.GetItemName(Xmls.Instance.armors[cardIndex]));
                    itemInfo.GetComponent<MainItemInfo>().SetItemClass(Xmls.Instance.armors[cardIndex].itemClass);
                    itemInfo.GetComponent<MainItemInfo>().SetItemPrice(itemPrice);
                    itemInfo.GetComponent<MainItemInfo>().SetItemStat(Xmls.Instance.armors[cardIndex]);
                    itemInfo.GetComponent<MainItemInfo>().SetItemExplain(Xmls.Instance.GetItemText(Xmls.Instance.armors[cardIndex]));
                }
                else if (this.selectedMainTab == ShopMenuItemManager.MainTab.Accessory)
                {
                    itemPrice = Xmls.Instance.accessorys[cardIndex].price * ((int)(Xmls.Instance.accessorys[cardIndex].itemRare + 1));
                    itemInfo.GetComponent<MainItemInfo>().SetItemIcon(Xmls.Instance.accessorys[cardIndex]);
                    itemInfo.GetComponent<MainItemInfo>().SetItemLevel(Xmls.Instance.accessorys[cardIndex].limitLevel);
                    itemInfo.GetComponent<MainItemInfo>().SetItemName(Xmls.Instance.GetItemName(Xmls.Instance.accessorys[cardIndex]));
                    itemInfo.GetComponent<MainItemInfo>().SetItemClass(Xmls.Instance.accessorys[cardIndex].itemClass);
                    itemInfo.GetComponent<MainItemInfo>().SetItemPrice(itemPrice);
                    itemInfo.GetComponent<MainItemInfo>().SetItemStat(Xmls.Instance.accessorys[cardIndex]);
                    itemInfo.GetComponent<MainItemInfo>().SetItemExplain(Xmls.Instance.GetItemText(Xmls.Instance.accessorys[cardIndex]));
                }
            }
            else if (this.selectedTabMenu == ShopMenuItemManager.BottomTab.BottomTabInventory)
            {
                // Inventory entries fill the same setters; only the price differs, divided by 10
                // with integer truncation, so 505 shows as 50.
                if (this.selectedMainTab == ShopMenuItemManager.MainTab.Weapon)
                {
                    itemPrice = UserData.Instance.invenItemWeapon[cardIndex].price * ((int)(UserData.Instance.invenItemWeapon[cardIndex].itemRare + 1));
                    itemInfo.GetComponent<MainItemInfo>().SetItemIcon(UserData.Instance.invenItemWeapon[cardIndex]);
                    itemInfo.GetComponent<MainItemInfo>().SetItemLevel(UserData.Instance.invenItemWeapon[cardIndex].limitLevel);
                    itemInfo.GetComponent<MainItemInfo>().SetItemName(Xmls.Instance.GetItemName(UserData.Instance.invenItemWeapon[cardIndex]));
                    itemInfo.GetComponent<MainItemInfo>().SetItemClass(UserData.Instance.invenItemWeapon[cardIndex].itemClass);
                    itemInfo.GetComponent<MainItemInfo>().SetItemPrice(itemPrice / 10);
                    itemInfo.GetComponent<MainItemInfo>().SetItemStat(UserData.Instance.invenItemWeapon[cardIndex]);
                    itemInfo.GetComponent<MainItemInfo>().SetItemExplain(Xmls.Instance.GetItemText(UserData.Instance.invenItemWeapon[cardIndex]));
                }
                else if (this.selectedMainTab == ShopMenuItemManager.MainTab.Head)
                {
                    itemPrice = UserData.Instance.invenItemHead[cardIndex].price * ((int)(UserData.Instance.invenItemHead[cardIndex].itemRare + 1));
                    itemInfo.GetComponent<MainItemInfo>().SetItemIcon(UserData.Instance.invenItemHead[cardIndex]);
                    itemInfo.GetComponent<MainItemInfo>().SetItemLevel(UserData.Instance.invenItemHead[cardIndex].limitLevel);
                    itemInfo.GetComponent<MainItemInfo>().SetItemName(Xmls.Instance.GetItemName(UserData.Instance.invenItemHead[cardIndex]));
                    itemInfo.GetComponent<MainItemInfo>().SetItemClass(UserData.Instance.invenItemHead[cardIndex].itemClass);
                    itemInfo.GetComponent<MainItemInfo>().SetItemPrice(itemPrice / 10);
                    itemInfo.GetComponent<MainItemInfo>().SetItemStat(UserData.Instance.invenItemHead[cardIndex]);
                    itemInfo.GetComponent<MainItemInfo>().SetItemExplain(Xmls.Instance.GetItemText(UserData.Instance.invenItemHead[cardIndex]));
                }
                else if (this.selectedMainTab == ShopMenuItemManager.MainTab.Armor)
                {
                    itemPrice = UserData.Instance.invenItemArmor[cardIndex].price * ((int)(UserData.Instance.invenItemArmor[cardIndex].itemRare + 1));
                    itemInfo.GetComponent<MainItemInfo>().SetItemIcon(UserData.Instance.invenItemArmor[cardIndex]);
                    itemInfo.GetComponent<MainItemInfo>().SetItemLevel(UserData.Instance.invenItemArmor[cardIndex].limitLevel);
                    itemInfo.GetComponent<MainItemInfo>().SetItemName(Xmls.Instance.GetItemName(UserData.Instance.invenItemArmor[cardIndex]));
                    itemInfo.GetComponent<MainItemInfo>().SetItemClass(UserData.Instance.invenItemArmor[cardIndex].itemClass);
                    itemInfo.GetComponent<MainItemInfo>().SetItemPrice(itemPrice / 10);
                    itemInfo.GetComponent<MainItemInfo>().SetItemStat(UserData.Instance.invenItemArmor[cardIndex]);
                    itemInfo.GetComponent<MainItemInfo>().SetItemExplain(Xmls.Instance.GetItemText(UserData.Instance.invenItemArmor[cardIndex]));
                }
                else if (this.selectedMainTab == ShopMenuItemManager.MainTab.Accessory)
                {
                    itemPrice = UserData.Instance.invenItemAccessory[cardIndex].price * ((int)(UserData.Instance.invenItemAccessory[cardIndex].itemRare + 1));
                    itemInfo.GetComponent<MainItemInfo>().SetItemIcon(UserData.Instance.invenItemAccessory[cardIndex]);
                    itemInfo.GetComponent<MainItemInfo>().SetItemLevel(UserData.Instance.invenItemAccessory[cardIndex].limitLevel);
                    itemInfo.GetComponent<MainItemInfo>().SetItemName(Xmls.Instance.GetItemName(UserData.Instance.invenItemAccessory[cardIndex]));
                    itemInfo.GetComponent<MainItemInfo>().SetItemClass(UserData.Instance.invenItemAccessory[cardIndex].itemClass);
                    itemInfo.GetComponent<MainItemInfo>().SetItemPrice(itemPrice / 10);
                    itemInfo.GetComponent<MainItemInfo>().SetItemStat(UserData.Instance.invenItemAccessory[cardIndex]);
                    itemInfo.GetComponent<MainItemInfo>().SetItemExplain(Xmls.Instance.GetItemText(UserData.Instance.invenItemAccessory[cardIndex]));
                }
            }
        }
        else
        {
            // The index, a tab number and the item itself are stored in UserData for use after the
            // shop closes. The tab numbers are 0 for weapon, 1 for head, 2 for armor and 3 for
            // accessory. The index refers to an inventory list because SetSingleInventory fixed
            // the bottom tab on inventory.
            UserData.Instance.selectedSingleItemIndex = cardIndex;
            if (this.selectedMainTab == ShopMenuItemManager.MainTab.Weapon)
            {
                UserData.Instance.selectedSingleItemTab = 0;
                UserData.Instance.selectedSingleItem = UserData.Instance.invenItemWeapon[cardIndex];
            }
            else if (this.selectedMainTab == ShopMenuItemManager.MainTab.Head)
            {
                UserData.Instance.selectedSingleItemTab = 1;
                UserData.Instance.selectedSingleItem = UserData.Instance.invenItemHead[cardIndex];
            }
            else if (this.selectedMainTab == ShopMenuItemManager.MainTab.Armor)
            {
                UserData.Instance.selectedSingleItemTab = 2;
                UserData.Instance.selectedSingleItem = UserData.Instance.invenItemArmor[cardIndex];
            }
            else if (this.selectedMainTab == ShopMenuItemManager.MainTab.Accessory)
            {
                UserData.Instance.selectedSingleItemTab = 3;
                UserData.Instance.selectedSingleItem = UserData.Instance.invenItemAccessory[cardIndex];
            }
            // Closing goes through the ShopMenuManager on the scene object "ShopMenu".
            GameObject shopMenu = GameObject.Find("ShopMenu");
            shopMenu.GetComponent<ShopMenuManager>().CloseClicked();
        }
    }

    /// <summary>
    /// Shows the network error alert, passing this object to Strings.ShowPopupAlertMsg. MsgNetError
    /// is not one of the ids PopupAlertBtnClicked quits on, so its button there only destroys the
    /// alert.
    /// </summary>
    public void OpenPopAlertNetError()
    {
        Strings.ShowPopupAlertMsg(base.gameObject, MsgId.MsgNetError);
    }

    /// <summary>
    /// The same kind of alert, with the error code text passed as its single message parameter.
    /// </summary>
    public void OpenPopAlertNetErrorCode(string text)
    {
        string[] param = new string[]
        {
            text
        };
        Strings.ShowPopupAlertMsg(base.gameObject, MsgId.MsgNetErrorCode, param);
    }

    /// <summary>
    /// Asks whether to retry the CMD010 save. In PopupSelectBtnClicked the confirming button
    /// resends and the other button quits the application.
    /// </summary>
    public void OpenPopSelectNetErrorCmd010ShopClose()
    {
        Strings.ShowPopupSelectMsg(base.gameObject, MsgId.MsgNetErrorCmd010ShopClose);
    }

    /// <summary>
    /// Alert whose button, handled in PopupAlertBtnClicked, quits the application.
    /// </summary>
    public void OpenPopLoginQuitShopMenuItemMgr()
    {
        Strings.ShowPopupAlertMsg(base.gameObject, MsgId.MsgLoginQuitShopMenuItemMgr);
    }

    /// <summary>
    /// Asks whether to resend the CMD028 shop-close log. The confirming button resends and the
    /// other quits.
    /// </summary>
    public void OpenPopSelectNetErrorCmd028ShopClose()
    {
        Strings.ShowPopupSelectMsg(base.gameObject, MsgId.MsgNetErrorCmd028ShopClose);
    }

    /// <summary>
    /// Shows text in which '^' marks line breaks, so "A^B^C" becomes "A\nB\nC". The result goes
    /// through the shared StringBuilder, which is cleared first so earlier text is not carried
    /// over. The MsgFreeMsg alert's button quits the application in PopupAlertBtnClicked.
    /// </summary>
    public void OpenAlertPopFreeMsg(string block_ment)
    {
        string[] lines = block_ment.Split(new char[]
        {
            '^'
        });
        this.sb.Remove(0, this.sb.Length);
        string text = string.Empty;
        if (lines.Length > 0)
        {
            text = lines[0];
            // Appends each remaining piece after a newline; text without '^' yields one piece and
            // passes through unchanged.
            for (int i = 0; i < lines.Length - 1; i++)
            {
                text = text + "\n" + lines[i + 1];
            }
            this.sb.Append(text);
        }
        else
        {
            this.sb.Append(block_ment);
        }
        Strings.ShowPopupAlertMsg(base.gameObject, MsgId.MsgFreeMsg, this.sb);
    }

    /// <summary>
    /// Handles every two-button popup raised for this screen. The popup is identified by the msgId
    /// of the PopupSelectManager on the clicked button's parent, and a button tag of "0" is the
    /// confirming choice. The popup's uiRoot is destroyed at the end of every path except the quit
    /// paths, which return first.
    /// </summary>
    public void PopupSelectBtnClicked(GameObject sender)
    {
        GameObject parent = sender.transform.parent.gameObject;
        PopupSelectManager popupSelectManager = parent.GetComponent<PopupSelectManager>();
        if (popupSelectManager.msgId == MsgId.MsgShopItemBuy)
        {
            // Confirmed purchase of the catalog item at selectedCardIndex. The price is price
            // times (rarity value + 1), cut by rateShopSale percent when that lies in 1..100,
            // using integer math. 500 at 30% loses 150 and costs 350; 333 at 30% loses 99 and
            // costs 234. Gold, the session tallies and the inventory all change, and the matching
            // inventory list is re-sorted.
            if (sender.tag == "0")
            {
                this.isChange = true;
                int itemPrice = 0;
                if (this.selectedMainTab == ShopMenuItemManager.MainTab.Weapon)
                {
                    itemPrice = Xmls.Instance.weapons[this.selectedCardIndex].price * ((int)(Xmls.Instance.weapons[this.selectedCardIndex].itemRare + 1));
                    if (UserData.Instance.rateShopSale > 0 && UserData.Instance.rateShopSale <= 100)
                    {
                        itemPrice -= itemPrice * UserData.Instance.rateShopSale / 100;
                    }
                    this.changeGold -= itemPrice;
                    this.buyItemEa++;
                    UserData.Instance.UserGoldChange(-itemPrice);
                    UserData.Instance.UserAddItemWeaponToInven(Xmls.Instance.weapons[this.selectedCardIndex], true);
                    // No rebuild follows a purchase. The cards on screen index the Xmls catalog,
                    // which buying leaves unchanged, and the inventory list that was just sorted
                    // is not on screen in shop mode.
                    UserData.Instance.UserInvenWeaponSort();
                    // The achievement id sent depends on the bought weapon's class, and each call
                    // adds 1. Head, the armor classes and accessory use their own ids below.
                    if (Xmls.Instance.weapons[this.selectedCardIndex].itemClass == HeroItemClass.Sword)
                    {
                        UserData.Instance.UserSendMyAchivement(80, 1);
                    }
                    else if (Xmls.Instance.weapons[this.selectedCardIndex].itemClass == HeroItemClass.Club)
                    {
                        UserData.Instance.UserSendMyAchivement(84, 1);
                    }
                    else if (Xmls.Instance.weapons[this.selectedCardIndex].itemClass == HeroItemClass.Spear)
                    {
                        UserData.Instance.UserSendMyAchivement(86, 1);
                    }
                    else if (Xmls.Instance.weapons[this.selectedCardIndex].itemClass == HeroItemClass.Knuckle)
                    {
                        UserData.Instance.UserSendMyAchivement(88, 1);
                    }
                    else if (Xmls.Instance.weapons[this.selectedCardIndex].itemClass == HeroItemClass.Wand)
                    {
                        UserData.Instance.UserSendMyAchivement(90, 1);
                    }
                    else if (Xmls.Instance.weapons[this.selectedCardIndex].itemClass == HeroItemClass.Bow)
                    {
                        UserData.Instance.UserSendMyAchivement(92, 1);
                    }
                }
                else if (this.selectedMainTab == ShopMenuItemManager.MainTab.Head)
                {
                    itemPrice = Xmls.Instance.heads[this.selectedCardIndex].price * ((int)(Xmls.Instance.heads[this.selectedCardIndex].itemRare + 1));
                    if (UserData.Instance.rateShopSale > 0 && UserData.Instance.rateShopSale <= 100)
                    {
                        itemPrice -= itemPrice * UserData.Instance.rateShopSale / 100;
                    }
                    this.changeGold -= itemPrice;
                    this.buyItemEa++;
                    UserData.Instance.UserGoldChange(-itemPrice);
                    UserData.Instance.UserAddItemHeadToInven(Xmls.Instance.heads[this.selectedCardIndex], true);
                    UserData.Instance.UserInvenHeadSort();
                    UserData.Instance.UserSendMyAchivement(100, 1);
                }
                else if (this.selectedMainTab == ShopMenuItemManager.MainTab.Armor)
                {
                    itemPrice = Xmls.Instance.armors[this.selectedCardIndex].price * ((int)(Xmls.Instance.armors[this.selectedCardIndex].itemRare + 1));
                    if (UserData.Instance.rateShopSale > 0 && UserData.Instance.rateShopSale <= 100)
                    {
                        itemPrice -= itemPrice * UserData.Instance.rateShopSale / 100;
                    }
                    this.changeGold -= itemPrice;
                    this.buyItemEa++;
                    UserData.Instance.UserGoldChange(-itemPrice);
                    UserData.Instance.UserAddItemArmorToInven(Xmls.Instance.armors[this.selectedCardIndex], true);
                    UserData.Instance.UserInvenArmorSort();
                    if (Xmls.Instance.armors[this.selectedCardIndex].itemClass == HeroItemClass.Robe)
                    {
                        UserData.Instance.UserSendMyAchivement(98, 1);
                    }
                    else if (Xmls.Instance.armors[this.selectedCardIndex].itemClass == HeroItemClass.Tunic)
                    {
                        UserData.Instance.UserSendMyAchivement(94, 1);
                    }
                    else if (Xmls.Instance.armors[this.selectedCardIndex].itemClass == HeroItemClass.Armor)
                    {
                        UserData.Instance.UserSendMyAchivement(96, 1);
                    }
                }
                else if (this.selectedMainTab == ShopMenuItemManager.MainTab.Accessory)
                {
                    itemPrice = Xmls.Instance.accessorys[this.selectedCardIndex].price * ((int)(Xmls.Instance.accessorys[this.selectedCardIndex].itemRare + 1));
                    if (UserData.Instance.rateShopSale > 0 && UserData.Instance.rateShopSale <= 100)
                    {
                        itemPrice -= itemPrice * UserData.Instance.rateShopSale / 100;
                    }
                    this.changeGold -= itemPrice;
                    this.buyItemEa++;
                    UserData.Instance.UserGoldChange(-itemPrice);
                    UserData.Instance.UserAddItemAccessoryToInven(Xmls.Instance.accessorys[this.selectedCardIndex], true);
                    UserData.Instance.UserInvenAccessorySort();
                    UserData.Instance.UserSendMyAchivement(102, 1);
                }
                // One quest action is reported for each confirmed purchase, whatever the category.
                QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Item_Buy);
            }
        }
        else if (popupSelectManager.msgId == MsgId.MsgShopItemSell)
        {
            // Confirmed sale of the inventory item at selectedCardIndex. Three achievement ids
            // each get 1 before the category branch. The gold credited is a tenth of price times
            // (rarity value + 1), truncated, so 500 gives 50 and 59 gives 5.
            if (sender.tag == "0")
            {
                this.isChange = true;
                UserData.Instance.UserSendMyAchivement(104, 1);
                UserData.Instance.UserSendMyAchivement(105, 1);
                UserData.Instance.UserSendMyAchivement(106, 1);
                int itemPrice = 0;
                if (this.selectedMainTab == ShopMenuItemManager.MainTab.Weapon)
                {
                    itemPrice = UserData.Instance.invenItemWeapon[this.selectedCardIndex].price * ((int)(UserData.Instance.invenItemWeapon[this.selectedCardIndex].itemRare + 1));
                    this.changeGold += itemPrice / 10;
                    this.sellItemEa++;
                    UserData.Instance.UserGoldChange(itemPrice / 10);
                    // Removing the item shifts later inventory entries down one index, so the list
                    // is rebuilt at once with isRefresh true and the current sub-tab. Without
                    // that, later card names would each point one entry past the item they show.
                    UserData.Instance.UserRemoveItemWeaponFromInven(this.selectedCardIndex);
                    this.SetWeaponList(ShopMenuItemManager.MainTab.Weapon, this.selectedSubTab, true);
                }
                else if (this.selectedMainTab == ShopMenuItemManager.MainTab.Head)
                {
                    itemPrice = UserData.Instance.invenItemHead[this.selectedCardIndex].price * ((int)(UserData.Instance.invenItemHead[this.selectedCardIndex].itemRare + 1));
                    this.changeGold += itemPrice / 10;
                    this.sellItemEa++;
                    UserData.Instance.UserGoldChange(itemPrice / 10);
                    UserData.Instance.UserRemoveItemHeadFromInven(this.selectedCardIndex);
                    // Head and accessory rebuild through their click handlers, which also play the
                    // button sound.
                    this.BtnMenuHeadClicked();
                }
                else if (this.selectedMainTab == ShopMenuItemManager.MainTab.Armor)
                {
                    itemPrice = UserData.Instance.invenItemArmor[this.selectedCardIndex].price * ((int)(UserData.Instance.invenItemArmor[this.selectedCardIndex].itemRare + 1));
                    this.changeGold += itemPrice / 10;
                    this.sellItemEa++;
                    UserData.Instance.UserGoldChange(itemPrice / 10);
                    UserData.Instance.UserRemoveItemArmorFromInven(this.selectedCardIndex);
                    this.SetArmorList(ShopMenuItemManager.MainTab.Armor, this.selectedSubTab, true);
                }
                else if (this.selectedMainTab == ShopMenuItemManager.MainTab.Accessory)
                {
                    itemPrice = UserData.Instance.invenItemAccessory[this.selectedCardIndex].price * ((int)(UserData.Instance.invenItemAccessory[this.selectedCardIndex].itemRare + 1));
                    this.changeGold += itemPrice / 10;
                    this.sellItemEa++;
                    UserData.Instance.UserGoldChange(itemPrice / 10);
                    UserData.Instance.UserRemoveItemAccessoryFromInven(this.selectedCardIndex);
                    this.BtnMenuAccessoryClicked();
                }
            }
        }
        else if (popupSelectManager.msgId == MsgId.MsgNetErrorCmd010ShopClose)
        {
            // CMD010 retry. It rebuilds the save strings from SaveManager and resends them with
            // the current level, gold and other user values, tagged with
            // NetworkManager.CODE_SHOP_CLOSE. The other button quits the application, and the
            // return skips destroying the popup.
            if (sender.tag == "0")
            {
                string saveNetUserData = SaveManager.GetSaveNetUserData();
                string saveNetCharItemData = SaveManager.GetSaveNetCharItemData();
                NetworkManager.CMD010(AppGlobals.USER_FACE_URL, UserData.Instance.getUserLevel(), AppGlobals.USER_WIN, AppGlobals.USER_BATTLE, UserData.Instance.getUserGold(), UserData.Instance.getUserStar(), UserData.Instance.getUserPotion(), UserData.Instance.userSocial, AppGlobals.USER_COMMENT, saveNetUserData, saveNetCharItemData, NetworkManager.CODE_SHOP_CLOSE, null, string.Empty);
            }
            else
            {
                Application.Quit();
                return;
            }
        }
        else if (popupSelectManager.msgId == MsgId.MsgNetErrorCmd028ShopClose)
        {
            if (sender.tag == "0")
            {
                // The description counts trades, for example "BUY=2 : SELL=1". The action id is
                // ADD for a net gain or no change, and SUB only when changeGold is negative. With
                // gold now at 1200 and changeGold at -300, the gold values sent are 1500, -300 and
                // 1200.
                string desc_msg = "BUY=" + this.buyItemEa + " : SELL=" + this.sellItemEa;
                int act_id = NetworkManager.ACT_ID_SHOP_CLOSE_ADD;
                if (this.changeGold < 0)
                {
                    act_id = NetworkManager.ACT_ID_SHOP_CLOSE_SUB;
                }
                // The log resends the shop close's: gold already holds each trade, so the first
                // value takes the accumulated change back out and the last is the current gold.
                NetworkManager.CMD028(AppGlobals.HUB_USER_ID, UserData.Instance.getUserLevel(), (int)UserData.Instance.userExp, act_id, NetLog.Init(NetLogId.ShopCloseAccont), 0, desc_msg, NetworkManager.ASSET_GOLD, NetLog.Init(NetLogId.Gold), UserData.Instance.getUserGold() - this.changeGold, this.changeGold, UserData.Instance.getUserGold(), NetworkManager.CODE_SHOP_CLOSE, null, string.Empty, false);
            }
            else
            {
                Application.Quit();
                return;
            }
        }
        else if (popupSelectManager.msgId == MsgId.MsgNoGold)
        {
            // For MsgNoGold, the confirming button opens the star shop with argument 2. The popup
            // is closed below whichever button was pressed.
            if (sender.tag == "0")
            {
                UserData.Instance.OpenStarShop(2);
            }
        }
        // Reached by every path that does not quit, including unknown ids and declining buttons.
        UnityEngine.Object.Destroy(popupSelectManager.uiRoot);
    }

    /// <summary>
    /// Handles single-button alerts. MsgLoginQuitShopMenuItemMgr and MsgFreeMsg (the text from
    /// OpenAlertPopFreeMsg) end the application and leave the alert in place. Any other alert, such
    /// as the network error alerts, is simply destroyed.
    /// </summary>
    public void PopupAlertBtnClicked(GameObject sender)
    {
        GameObject parent = sender.transform.parent.gameObject;
        PopupAlertManager popupAlertManager = parent.GetComponent<PopupAlertManager>();
        if (popupAlertManager.msgId == MsgId.MsgLoginQuitShopMenuItemMgr)
        {
            Application.Quit();
        }
        else if (popupAlertManager.msgId == MsgId.MsgFreeMsg)
        {
            Application.Quit();
        }
        else
        {
            UnityEngine.Object.Destroy(popupAlertManager.uiRoot);
        }
    }

    /// <summary>
    /// Category order. Weapon is 0, so it is what an unassigned field holds.
    /// </summary>
    public enum MainTab
    {
        Weapon,
        Head,
        Armor,
        Accessory
    }

    /// <summary>
    /// Sub-tab values. SetSubTab places them into slots by position rather than by enum order, and
    /// None marks a hidden slot or a category without sub-tabs. Sword is 0, which is also
    /// selectedSubTab's starting value.
    /// </summary>
    public enum SubTab
    {
        Sword,
        Axe,
        Club,
        Knuckle,
        Spear,
        Wand,
        Bow,
        Robe,
        Tunic,
        Armor,
        None
    }

    /// <summary>
    /// List source: the Xmls catalog for buying, or the UserData inventory for selling.
    /// </summary>
    public enum BottomTab
    {
        BottomTabShop,
        BottomTabInventory
    }
}
