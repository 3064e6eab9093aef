/*
 * Runs the hero screen that several menus share. It builds a scrollable grid of hero cards from
 * UserData.Instance.myHeroes, shows one hero's status, equipment and skills, and handles spending
 * points, equipping items, buying card slots and selling heroes. Awake finds the UI nodes by name
 * and wires NGUI UIButtonMessage callbacks by method name. Each card is named after its hero's
 * list index, and the click handlers parse that name back into selectedHeroIndex, which nearly
 * every detail method reads without checking. Paid or destructive actions first open a
 * confirmation popup; the answer returns to PopupSelectBtnClicked, which applies the change and
 * sends the network saves and logs.
 */
using System;
using System.Collections;
using System.Text;
using UnityEngine;

/// <summary>
/// The component keeps no copy of hero data. It reads and writes the entries of
/// UserData.Instance.myHeroes directly, so a stat increment or an equip done here changes the
/// shared hero object at once, before any save is sent.
/// </summary>
public class UnitMenuHeroManager : MonoBehaviour
{
	/// <summary>
	/// Screen layouts applied by SetHeroUIMode. List shows the card grid with the sort tab.
	/// Selected shows the detail panels for one hero. ListSelect shows the grid, but
	/// ScrollCardClicked forwards card clicks to heroUIActionTarget instead of opening the details.
	/// </summary>
	public enum HeroUIMod
	{
		List,
		Selected,
		ListSelect
	}

	/// <summary>
	/// Passed to InitHeroCards and kept in curListType. NormalLevel sorts the heroes by level and
	/// every other value sorts by grade. Trade also switches to the combine title and greys or
	/// highlights heroes that are marked as trading.
	/// </summary>
	public enum SortType
	{
		Normal,
		Trade,
		NormalGrade,
		NormalLevel
	}

	/// <summary>
	/// Chooses which detail panels SetTabView shows. Status shows base info and stats, Item shows
	/// base info and equipment and redraws the equipped icons, and Skill shows only the skill
	/// panel.
	/// </summary>
	public enum TabView
	{
		Status,
		Item,
		Skill
	}

	/// <summary>
	/// Looked up by the object name "Map Main UI" in Awake and used mainly to play sounds. Many
	/// handlers call it without a null check, so that object must exist whenever a button can be
	/// pressed.
	/// </summary>
	public MapUIManager mapUIMgr;

	/// <summary>
	/// The bottom tab panels and list buttons are found under "AnchorBottom" of whichever menu root
	/// Awake finds first. If no known root exists, they stay null.
	/// </summary>
	private GameObject panelHeroDataTab;

	/// <summary>
	/// Assigned only when the "UnitMenu" root is present. Under the other menu roots it stays null.
	/// </summary>
	private GameObject panelUnitTab;

	private GameObject panelHeroSortTab;

	private GameObject btnHeroPlus;

	/// <summary>
	/// Under BattleMenu, TrainerMenu and MedicalMenu this button is looked up under AnchorBottom
	/// itself, not under the sort tab panel.
	/// </summary>
	private GameObject btnHeroSale;

	private GameObject lblHeroNum;

	private GameObject panelHeroItemList;

	private GameObject sprHeroItemListTitle;

	private GameObject panelHeroSkill;

	/// <summary>
	/// Transform of the list prefab instance that InitHeroCards creates. It is null until the first
	/// build, and SetHeroUIMode checks for that before toggling it.
	/// </summary>
	private Transform panelHeroList;

	/// <summary>
	/// Scroll panel of the current list instance. ClearHeroCardList destroys it and sets it back to
	/// null before each rebuild.
	/// </summary>
	private GameObject panelScroll;

	/// <summary>
	/// UIGrid that parents every hero card. UpdateHeroSaleButton does nothing while this is null,
	/// that is, before the first InitHeroCards.
	/// </summary>
	private GameObject rootScrollGrid;

	private GameObject panelScrollTop;

	private GameObject sprScrollTopArrowL;

	private GameObject sprScrollTopArrowR;

	private GameObject sprTitleIcon;

	private GameObject sprTitleFont;

	private GameObject panelHeroData;

	private GameObject panelHeroCard;

	private GameObject panelHeroBaseInfo;

	/// <summary>
	/// The HP label that Update refreshes about once a second, in addition to the full redraw in
	/// SetHeroBaseInfo.
	/// </summary>
	private GameObject lblHP;

	private GameObject panelHeroBaseStat;

	private GameObject panelHeroBaseItem;

	/// <summary>
	/// Container of the four equipment slots. CreateItemIcon places each icon as a sibling of its
	/// slot sprite inside this object and names it Weapon, Head, Armor or Accessory, so it can
	/// later be found and destroyed by that name.
	/// </summary>
	private GameObject weredGO;

	/// <summary>
	/// Slot sprites that only give the parent and local position for the instantiated item icons.
	/// </summary>
	private GameObject sprHeroDataWeaponItem;

	private GameObject sprHeroDataHeadItem;

	private GameObject sprHeroDataArmorItem;

	private GameObject sprHeroDataAccessoryItem;

	/// <summary>
	/// Despite the "spr" prefix, the Name and Level fields point at objects whose UISysFontLabel
	/// text is set by SetHeroItem and by the equip and unequip methods.
	/// </summary>
	private GameObject sprHeroDataWeaponName;

	private GameObject sprHeroDataHeadName;

	private GameObject sprHeroDataArmorName;

	private GameObject sprHeroDataAccessoryName;

	private GameObject sprHeroDataWeaponLevel;

	private GameObject sprHeroDataHeadLevel;

	private GameObject sprHeroDataArmorLevel;

	private GameObject sprHeroDataAccessoryLevel;

	private GameObject panelHeroSkillSkills;

	private GameObject panelSkillActive;

	private GameObject panelSkillPassive;

	private GameObject panelHeroSkillInfo;

	/// <summary>
	/// In ListSelect mode, a card click sends "HeroListClicked" with the hero index to this object,
	/// unless the object is named "MedicalMenu".
	/// </summary>
	public GameObject heroUIActionTarget;

	/// <summary>
	/// Set to List at the end of Awake and changed only through SetHeroUIMode. ScrollCardClicked
	/// branches on it.
	/// </summary>
	public UnitMenuHeroManager.HeroUIMod heroUIMod;

	/// <summary>
	/// Index into UserData.Instance.myHeroes for the hero being shown or acted on.
	/// ClearHeroCardList sets it to -1. Update checks the range, but the detail and action methods
	/// index with it directly, so they need a valid selection.
	/// </summary>
	public int selectedHeroIndex;

	/// <summary>
	/// Set from defaultSelectedTabView in Start. SetTabView itself does not update it.
	/// </summary>
	public UnitMenuHeroManager.TabView selectedTabView;

	/// <summary>
	/// The sort type of the last build. A finished sale or a slot purchase rebuilds the list with
	/// it so the order stays the same.
	/// </summary>
	public UnitMenuHeroManager.SortType curListType;

	/// <summary>
	/// Fetched from the item list popup each time an equipment slot button opens it.
	/// </summary>
	private UnitMenuHeroItemListManager unitMenuHeroItemListMgr;

	/// <summary>
	/// Fetched from the skill info popup each time it is opened from a skill icon.
	/// </summary>
	private UnitMenuHeroSkillInfoManager unitMenuHeroSkillInfoMgr;

	/// <summary>
	/// Toggled by HeroSaleModeClicked and cleared by CloseSaleMode. While true, cards with a hero
	/// show their SalePanel instead of the HP and EXP bars.
	/// </summary>
	public bool isHeroSaleMode;

	/// <summary>
	/// Price of the hero sold most recently. It is stored when the sale is confirmed and read later
	/// by CallbackCmd010SaleHero to log the gold change.
	/// </summary>
	private int sellHeroPrice;

	/// <summary>
	/// Applied in Start. SetDefaultSelectedTabView changes the opening tab only if it runs before
	/// Start. The default value is Status, the first enum member.
	/// </summary>
	private UnitMenuHeroManager.TabView defaultSelectedTabView;

	/// <summary>
	/// Seconds left until Update refreshes the HP label again. It starts at 0, so the first frame
	/// with a valid selection refreshes right away.
	/// </summary>
	private float updateTimer;

	/// <summary>
	/// These four constants hold the same child names that CreateItemIcon looks up as string
	/// literals inside the ItemIcon prefab.
	/// </summary>
	private const string CARD_OBJ_ICON = "SpriteIcon";

	private const string CARD_OBJ_INITIAL = "SprInitial";

	private const string CARD_OBJ_OUTLINE = "SprOutline";

	private const string CARD_OBJ_ITEMLV = "LblItemLv";

	/// <summary>
	/// Transforms of every card InitHeroCards created, in index order. ClearHeroCardList destroys
	/// them.
	/// </summary>
	private ArrayList itemCardList = new ArrayList();

	/// <summary>
	/// Shared buffer for popup message text. Each user clears it with Remove(0, Length) before
	/// appending and passes the builder itself to the popup.
	/// </summary>
	private StringBuilder sb = new StringBuilder();

	/// <summary>
	/// Stat points granted per paid purchase: one confirmed purchase costing STAT_UP_COST (10)
	/// stars adds 2 points.
	/// </summary>
	private int STAT_UP_ADD = 2;

	/// <summary>
	/// The star costs below are checked against getUserStar before a confirmation popup opens and
	/// are subtracted when the player confirms.
	/// </summary>
	private int STAT_UP_COST = 10;

	private int STAT_RESET_COST = 10;

	private int SKILL_UP_COST = 10;

	private int SKILL_RESET_COST = 10;

	/// <summary>
	/// SkillPointUpClicked refuses a purchase once CharacterData.ReturnLimitSkillPoint for the hero
	/// reaches 18.
	/// </summary>
	private int SKILL_UP_MAX = 18;

	/// <summary>
	/// Cap for each of the five stats. StatusPlusBtnClicked will not raise a stat that has reached
	/// 300, and it counts stats at or above 300 for achievements.
	/// </summary>
	private const int MAXIMUM_STAT = 300;

	/// <summary>
	/// Cap for each of the seven skill levels. Plus buttons fade and raises are refused at 10.
	/// </summary>
	private const int MAXIMUM_SKILL = 10;

	/// <summary>
	/// Drops every UI reference and clears both collections. It then asks Unity to unload unused
	/// assets and runs a full GC.Collect. Both calls act on the whole process, not only on this
	/// menu, and they run each time this component is destroyed.
	/// </summary>
	private void OnDestroy()
	{
		this.mapUIMgr = null;
		this.unitMenuHeroItemListMgr = null;
		this.unitMenuHeroSkillInfoMgr = null;
		if (this.itemCardList != null)
		{
			this.itemCardList.Clear();
		}
		this.itemCardList = null;
		this.panelHeroDataTab = null;
		this.panelUnitTab = null;
		this.panelHeroSortTab = null;
		this.btnHeroPlus = null;
		this.btnHeroSale = null;
		this.lblHeroNum = null;
		this.panelHeroItemList = null;
		this.sprHeroItemListTitle = null;
		this.panelHeroSkill = null;
		this.panelHeroList = null;
		this.panelScroll = null;
		this.rootScrollGrid = null;
		this.panelScrollTop = null;
		this.sprScrollTopArrowL = null;
		this.sprScrollTopArrowR = null;
		this.sprTitleIcon = null;
		this.sprTitleFont = null;
		this.panelHeroData = null;
		this.panelHeroCard = null;
		this.panelHeroBaseInfo = null;
		this.lblHP = null;
		this.panelHeroBaseStat = null;
		this.panelHeroBaseItem = null;
		this.weredGO = null;
		this.sprHeroDataWeaponItem = null;
		this.sprHeroDataHeadItem = null;
		this.sprHeroDataArmorItem = null;
		this.sprHeroDataAccessoryItem = null;
		this.sprHeroDataWeaponName = null;
		this.sprHeroDataHeadName = null;
		this.sprHeroDataArmorName = null;
		this.sprHeroDataAccessoryName = null;
		this.sprHeroDataWeaponLevel = null;
		this.sprHeroDataHeadLevel = null;
		this.sprHeroDataArmorLevel = null;
		this.sprHeroDataAccessoryLevel = null;
		this.panelHeroSkillSkills = null;
		this.panelSkillActive = null;
		this.panelSkillPassive = null;
		this.panelHeroSkillInfo = null;
		this.heroUIActionTarget = null;
		if (this.sb != null)
		{
			// Empties the builder before the reference is dropped.
			this.sb.Remove(0, this.sb.Length);
		}
		this.sb = null;
		// Both calls act on the whole process and run on every destroy of this menu.
		Resources.UnloadUnusedAssets();
		GC.Collect();
	}

	/// <summary>
	/// Resolves the UI by object name. The menu roots are tried in the order UnitMenu, BattleMenu,
	/// TrainerMenu, MedicalMenu, and the first one found supplies the bottom tabs. The detail
	/// panels are then found under this component's own GameObject, and every button is pointed at
	/// this object with a handler name that NGUI calls by message.
	/// </summary>
	private void Awake()
	{
		// GameObject.Find returns null when nothing has this name, and the chained GetComponent
		// would then throw, so the scene must contain "Map Main UI".
		this.mapUIMgr = GameObject.Find("Map Main UI").GetComponent<MapUIManager>();
		// Only this root provides UnitTabPanel. The other three roots leave panelUnitTab null.
		GameObject menu = GameObject.Find("UnitMenu");
		if (menu != null)
		{
			GameObject anchorBottom = Utility.FindGameObject(menu, "AnchorBottom");
			this.panelHeroDataTab = Utility.FindGameObject(anchorBottom, "HeroDataTabPanel");
			this.panelUnitTab = Utility.FindGameObject(anchorBottom, "UnitTabPanel");
			this.panelHeroSortTab = Utility.FindGameObject(anchorBottom, "HeroSortTabPanel");
			this.btnHeroPlus = Utility.FindGameObject(this.panelHeroSortTab, "BtnHeroPlus");
			this.btnHeroSale = Utility.FindGameObject(this.panelHeroSortTab, "BtnHeroSale");
			this.lblHeroNum = Utility.FindGameObject(this.panelHeroSortTab, "LblHeroNum");
		}
		else
		{
			// The BattleMenu, TrainerMenu and MedicalMenu layouts are identical here: the sale
			// button sits directly under AnchorBottom.
			menu = GameObject.Find("BattleMenu");
			if (menu != null)
			{
				GameObject anchorBottom = Utility.FindGameObject(menu, "AnchorBottom");
				this.panelHeroDataTab = Utility.FindGameObject(anchorBottom, "HeroDataTabPanel");
				this.panelHeroSortTab = Utility.FindGameObject(anchorBottom, "HeroSortTabPanel");
				this.btnHeroPlus = Utility.FindGameObject(this.panelHeroSortTab, "BtnHeroPlus");
				this.btnHeroSale = Utility.FindGameObject(anchorBottom, "BtnHeroSale");
				this.lblHeroNum = Utility.FindGameObject(this.panelHeroSortTab, "LblHeroNum");
			}
			else
			{
				menu = GameObject.Find("TrainerMenu");
				if (menu != null)
				{
					GameObject anchorBottom = Utility.FindGameObject(menu, "AnchorBottom");
					this.panelHeroDataTab = Utility.FindGameObject(anchorBottom, "HeroDataTabPanel");
					this.panelHeroSortTab = Utility.FindGameObject(anchorBottom, "HeroSortTabPanel");
					this.btnHeroPlus = Utility.FindGameObject(this.panelHeroSortTab, "BtnHeroPlus");
					this.btnHeroSale = Utility.FindGameObject(anchorBottom, "BtnHeroSale");
					this.lblHeroNum = Utility.FindGameObject(this.panelHeroSortTab, "LblHeroNum");
				}
				else
				{
					menu = GameObject.Find("MedicalMenu");
					if (menu != null)
					{
						GameObject anchorBottom = Utility.FindGameObject(menu, "AnchorBottom");
						this.panelHeroDataTab = Utility.FindGameObject(anchorBottom, "HeroDataTabPanel");
						this.panelHeroSortTab = Utility.FindGameObject(anchorBottom, "HeroSortTabPanel");
						this.btnHeroPlus = Utility.FindGameObject(this.panelHeroSortTab, "BtnHeroPlus");
						this.btnHeroSale = Utility.FindGameObject(anchorBottom, "BtnHeroSale");
						this.lblHeroNum = Utility.FindGameObject(this.panelHeroSortTab, "LblHeroNum");
					}
				}
			}
		}
		// These lookups are relative to this object, so they behave the same under every menu
		// root.
		this.panelScrollTop = Utility.FindGameObject(base.gameObject, "TopPanel");
		this.sprScrollTopArrowL = Utility.FindGameObject(this.panelScrollTop, "SprLeftArrow");
		this.sprScrollTopArrowR = Utility.FindGameObject(this.panelScrollTop, "SprRightArrow");
		this.sprTitleIcon = Utility.FindGameObject(this.panelScrollTop, "SprTitleIcon");
		this.sprTitleFont = Utility.FindGameObject(this.panelScrollTop, "SprTitleFont");
		this.panelHeroData = Utility.FindGameObject(base.gameObject, "HeroDataPanel");
		this.panelHeroCard = Utility.FindGameObject(this.panelHeroData, "HeroBaseCardPanel");
		this.panelHeroBaseInfo = Utility.FindGameObject(this.panelHeroData, "HeroBaseInfoPanel");
		this.lblHP = Utility.FindGameObject(this.panelHeroBaseInfo, "LblHP");
		this.panelHeroBaseStat = Utility.FindGameObject(this.panelHeroData, "HeroBaseStatPanel");
		this.panelHeroBaseItem = Utility.FindGameObject(this.panelHeroData, "HeroBaseItemPanel");
		this.weredGO = Utility.FindGameObject(this.panelHeroBaseItem, "WearedItemPanel");
		this.sprHeroDataWeaponItem = Utility.FindGameObject(this.weredGO, "SprWeaponItem");
		this.sprHeroDataHeadItem = Utility.FindGameObject(this.weredGO, "SprHeadItem");
		this.sprHeroDataArmorItem = Utility.FindGameObject(this.weredGO, "SprArmorItem");
		this.sprHeroDataAccessoryItem = Utility.FindGameObject(this.weredGO, "SprAccessoryItem");
		this.sprHeroDataWeaponName = Utility.FindGameObject(this.panelHeroBaseItem, "LblWeaponName");
		this.sprHeroDataHeadName = Utility.FindGameObject(this.panelHeroBaseItem, "LblHeadName");
		this.sprHeroDataArmorName = Utility.FindGameObject(this.panelHeroBaseItem, "LblArmorName");
		this.sprHeroDataAccessoryName = Utility.FindGameObject(this.panelHeroBaseItem, "LblAccessoryName");
		this.sprHeroDataWeaponLevel = Utility.FindGameObject(this.panelHeroBaseItem, "LblWeaponLv");
		this.sprHeroDataHeadLevel = Utility.FindGameObject(this.panelHeroBaseItem, "LblHeadLv");
		this.sprHeroDataArmorLevel = Utility.FindGameObject(this.panelHeroBaseItem, "LblArmorLv");
		this.sprHeroDataAccessoryLevel = Utility.FindGameObject(this.panelHeroBaseItem, "LblAccessoryLv");
		this.panelHeroItemList = Utility.FindGameObject(this.panelHeroData, "HeroItemListPanel");
		this.sprHeroItemListTitle = Utility.FindGameObject(this.panelHeroItemList, "SprPopTitle");
		this.panelHeroSkill = Utility.FindGameObject(this.panelHeroData, "HeroSkillPanel");
		this.panelHeroSkillSkills = Utility.FindGameObject(this.panelHeroSkill, "SkillPanel");
		this.panelSkillActive = Utility.FindGameObject(this.panelHeroSkillSkills, "SkillActivePanel");
		this.panelSkillPassive = Utility.FindGameObject(this.panelHeroSkillSkills, "SkillPassivePanel");
		this.panelHeroSkillInfo = Utility.FindGameObject(this.panelHeroSkill, "InfoLabelPanel");
		// Under MedicalMenu the plus and sale buttons get no target or handler. UpdateHeroNum
		// likewise skips the count label there.
		if (GameObject.Find("MedicalMenu") == null)
		{
			UIButtonMessage heroButtonMessage = this.btnHeroPlus.GetComponent<UIButtonMessage>();
			heroButtonMessage.target = base.gameObject;
			heroButtonMessage.functionName = "HeroPlusClicked";
			heroButtonMessage = this.btnHeroSale.GetComponent<UIButtonMessage>();
			heroButtonMessage.target = base.gameObject;
			heroButtonMessage.functionName = "HeroSaleModeClicked";
		}
		// The five stat plus buttons share StatusPlusBtnClicked. Each GameObject tag carries the
		// stat index, 0 through 4 for STR, CON, DEX, INT and WIS, and the handler compares
		// sender.tag against those strings. Unity reports an error when a tag is assigned that the
		// project has not defined.
		GameObject btnSTRPlus = Utility.FindGameObject(this.panelHeroBaseStat, "BtnSTRPlus");
		btnSTRPlus.tag = "0";
		UIButtonMessage buttonMessage = btnSTRPlus.GetComponent<UIButtonMessage>();
		buttonMessage.target = base.gameObject;
		buttonMessage.functionName = "StatusPlusBtnClicked";
		GameObject btnCONPlus = Utility.FindGameObject(this.panelHeroBaseStat, "BtnCONPlus");
		btnCONPlus.tag = "1";
		buttonMessage = btnCONPlus.GetComponent<UIButtonMessage>();
		buttonMessage.target = base.gameObject;
		buttonMessage.functionName = "StatusPlusBtnClicked";
		GameObject btnDEXPlus = Utility.FindGameObject(this.panelHeroBaseStat, "BtnDEXPlus");
		btnDEXPlus.tag = "2";
		buttonMessage = btnDEXPlus.GetComponent<UIButtonMessage>();
		buttonMessage.target = base.gameObject;
		buttonMessage.functionName = "StatusPlusBtnClicked";
		GameObject btnINTPlus = Utility.FindGameObject(this.panelHeroBaseStat, "BtnINTPlus");
		btnINTPlus.tag = "3";
		buttonMessage = btnINTPlus.GetComponent<UIButtonMessage>();
		buttonMessage.target = base.gameObject;
		buttonMessage.functionName = "StatusPlusBtnClicked";
		GameObject btnWISPlus = Utility.FindGameObject(this.panelHeroBaseStat, "BtnWISPlus");
		btnWISPlus.tag = "4";
		buttonMessage = btnWISPlus.GetComponent<UIButtonMessage>();
		buttonMessage.target = base.gameObject;
		buttonMessage.functionName = "StatusPlusBtnClicked";
		// Point-up and reset only open star-cost confirmations. The change itself happens in
		// PopupSelectBtnClicked.
		GameObject btnStatPointUp = Utility.FindGameObject(this.panelHeroBaseStat, "BtnPointUp");
		buttonMessage = btnStatPointUp.GetComponent<UIButtonMessage>();
		buttonMessage.target = base.gameObject;
		buttonMessage.functionName = "StatPointUpBtnClicked";
		GameObject btnStatReset = Utility.FindGameObject(this.panelHeroBaseStat, "BtnReset");
		buttonMessage = btnStatReset.GetComponent<UIButtonMessage>();
		buttonMessage.target = base.gameObject;
		buttonMessage.functionName = "StatResetBtnClicked";
		// Each equipment slot button has its own handler, which opens the item list popup filtered
		// to that slot.
		GameObject btnWeapon = Utility.FindGameObject(this.panelHeroBaseItem, "BtnWeapon");
		buttonMessage = btnWeapon.GetComponent<UIButtonMessage>();
		buttonMessage.target = base.gameObject;
		buttonMessage.functionName = "WeaponItemBtnClicked";
		GameObject btnHead = Utility.FindGameObject(this.panelHeroBaseItem, "BtnHead");
		buttonMessage = btnHead.GetComponent<UIButtonMessage>();
		buttonMessage.target = base.gameObject;
		buttonMessage.functionName = "HeadItemBtnClicked";
		GameObject btnArmor = Utility.FindGameObject(this.panelHeroBaseItem, "BtnArmor");
		buttonMessage = btnArmor.GetComponent<UIButtonMessage>();
		buttonMessage.target = base.gameObject;
		buttonMessage.functionName = "ArmorItemBtnClicked";
		GameObject btnAccessory = Utility.FindGameObject(this.panelHeroBaseItem, "BtnAccessory");
		buttonMessage = btnAccessory.GetComponent<UIButtonMessage>();
		buttonMessage.target = base.gameObject;
		buttonMessage.functionName = "AccessoryItemBtnClicked";
		// These are the skill panel's own point-up and reset buttons. They have the same child
		// names as the stat panel's buttons but are looked up under a different parent.
		GameObject btnSkillPointUp = Utility.FindGameObject(this.panelHeroSkillSkills, "BtnPointUp");
		buttonMessage = btnSkillPointUp.GetComponent<UIButtonMessage>();
		buttonMessage.target = base.gameObject;
		buttonMessage.functionName = "SkillPointUpClicked";
		GameObject btnSkillReset = Utility.FindGameObject(this.panelHeroSkillSkills, "BtnReset");
		buttonMessage = btnSkillReset.GetComponent<UIButtonMessage>();
		buttonMessage.target = base.gameObject;
		buttonMessage.functionName = "SkillPointResetClicked";
		// Active skill icons are tagged 0 to 2. ActiveSkillIconClicked parses the tag to pick
		// skillA1 to skillA3.
		GameObject sprSkill1Icon = Utility.FindGameObject(this.panelSkillActive, "SprSkill1Icon");
		sprSkill1Icon.tag = "0";
		buttonMessage = sprSkill1Icon.GetComponent<UIButtonMessage>();
		buttonMessage.target = base.gameObject;
		buttonMessage.functionName = "ActiveSkillIconClicked";
		GameObject sprSkill2Icon = Utility.FindGameObject(this.panelSkillActive, "SprSkill2Icon");
		sprSkill2Icon.tag = "1";
		buttonMessage = sprSkill2Icon.GetComponent<UIButtonMessage>();
		buttonMessage.target = base.gameObject;
		buttonMessage.functionName = "ActiveSkillIconClicked";
		GameObject sprSkill3Icon = Utility.FindGameObject(this.panelSkillActive, "SprSkill3Icon");
		sprSkill3Icon.tag = "2";
		buttonMessage = sprSkill3Icon.GetComponent<UIButtonMessage>();
		buttonMessage.target = base.gameObject;
		buttonMessage.functionName = "ActiveSkillIconClicked";
		// The plus buttons reuse tags 0 to 2. They do not clash with the icons because they name a
		// different handler.
		GameObject skill1Btn = Utility.FindGameObject(this.panelSkillActive, "Skill1Btn");
		skill1Btn.tag = "0";
		buttonMessage = skill1Btn.GetComponent<UIButtonMessage>();
		buttonMessage.target = base.gameObject;
		buttonMessage.functionName = "ActiveSkillPlusClicked";
		GameObject skill2Btn = Utility.FindGameObject(this.panelSkillActive, "Skill2Btn");
		skill2Btn.tag = "1";
		buttonMessage = skill2Btn.GetComponent<UIButtonMessage>();
		buttonMessage.target = base.gameObject;
		buttonMessage.functionName = "ActiveSkillPlusClicked";
		GameObject skill3Btn = Utility.FindGameObject(this.panelSkillActive, "Skill3Btn");
		skill3Btn.tag = "2";
		buttonMessage = skill3Btn.GetComponent<UIButtonMessage>();
		buttonMessage.target = base.gameObject;
		buttonMessage.functionName = "ActiveSkillPlusClicked";
		// Passive icons and plus buttons use tags 0 to 3 for skillP1 to skillP4. The earlier local
		// variables are reused for the first three.
		sprSkill1Icon = Utility.FindGameObject(this.panelSkillPassive, "SprSkill1Icon");
		sprSkill1Icon.tag = "0";
		buttonMessage = sprSkill1Icon.GetComponent<UIButtonMessage>();
		buttonMessage.target = base.gameObject;
		buttonMessage.functionName = "PassiveSkillIconClicked";
		sprSkill2Icon = Utility.FindGameObject(this.panelSkillPassive, "SprSkill2Icon");
		sprSkill2Icon.tag = "1";
		buttonMessage = sprSkill2Icon.GetComponent<UIButtonMessage>();
		buttonMessage.target = base.gameObject;
		buttonMessage.functionName = "PassiveSkillIconClicked";
		sprSkill3Icon = Utility.FindGameObject(this.panelSkillPassive, "SprSkill3Icon");
		sprSkill3Icon.tag = "2";
		buttonMessage = sprSkill3Icon.GetComponent<UIButtonMessage>();
		buttonMessage.target = base.gameObject;
		buttonMessage.functionName = "PassiveSkillIconClicked";
		GameObject sprSkill4Icon = Utility.FindGameObject(this.panelSkillPassive, "SprSkill4Icon");
		sprSkill4Icon.tag = "3";
		buttonMessage = sprSkill4Icon.GetComponent<UIButtonMessage>();
		buttonMessage.target = base.gameObject;
		buttonMessage.functionName = "PassiveSkillIconClicked";
		skill1Btn = Utility.FindGameObject(this.panelSkillPassive, "Skill1Btn");
		skill1Btn.tag = "0";
		buttonMessage = skill1Btn.GetComponent<UIButtonMessage>();
		buttonMessage.target = base.gameObject;
		buttonMessage.functionName = "PassiveSkillPlusClicked";
		skill2Btn = Utility.FindGameObject(this.panelSkillPassive, "Skill2Btn");
		skill2Btn.tag = "1";
		buttonMessage = skill2Btn.GetComponent<UIButtonMessage>();
		buttonMessage.target = base.gameObject;
		buttonMessage.functionName = "PassiveSkillPlusClicked";
		skill3Btn = Utility.FindGameObject(this.panelSkillPassive, "Skill3Btn");
		skill3Btn.tag = "2";
		buttonMessage = skill3Btn.GetComponent<UIButtonMessage>();
		buttonMessage.target = base.gameObject;
		buttonMessage.functionName = "PassiveSkillPlusClicked";
		GameObject skill4Btn = Utility.FindGameObject(this.panelSkillPassive, "Skill4Btn");
		skill4Btn.tag = "3";
		buttonMessage = skill4Btn.GetComponent<UIButtonMessage>();
		buttonMessage.target = base.gameObject;
		buttonMessage.functionName = "PassiveSkillPlusClicked";
		// Only the field is set here. Panel visibility for List mode is not applied until
		// SetHeroUIMode is called.
		this.heroUIMod = UnitMenuHeroManager.HeroUIMod.List;
	}

	/// <summary>
	/// Unity runs Start after Awake and before the first Update. A caller that sets the default tab
	/// right after instantiating this object therefore gets that tab here. UpdateHeroSaleButton
	/// returns early if no card grid has been built yet.
	/// </summary>
	private void Start()
	{
		this.selectedTabView = this.defaultSelectedTabView;
		// SetTabView also closes both popups, so this call clears them when the screen opens.
		this.SetTabView(this.selectedTabView);
		Debug.Log("hero list set--");
		UserData.Instance.SetHeroBonusStatus();
		this.UpdateHeroSaleButton();
		this.UpdateHeroNum();
	}

	private void Update()
	{
		// Hides the arrows when there are 12 or fewer heroes. Only the left arrow's state is
		// tested, and the right arrow is set along with it.
		if (UserData.Instance.myHeroes.Count <= 12)
		{
			if (this.sprScrollTopArrowL.active)
			{
				this.sprScrollTopArrowL.SetActive(false);
				this.sprScrollTopArrowR.SetActive(false);
			}
		}
		else if (!this.sprScrollTopArrowL.active)
		{
			this.sprScrollTopArrowL.SetActive(false);
			this.sprScrollTopArrowR.SetActive(false);
		}
		// The range check skips the refresh while nothing is selected (-1) or the stored index is
		// past the end of the list.
		if (this.selectedHeroIndex >= 0 && this.selectedHeroIndex < UserData.Instance.myHeroes.Count)
		{
			// The timer counts down by frame time and resets to 1 second. At about 0.016 s per
			// frame, that is roughly one label update every 60 frames.
			this.updateTimer -= Time.deltaTime;
			if (this.updateTimer <= 0f)
			{
				this.updateTimer = 1f;
				UISysFontLabel hpLabel = this.lblHP.GetComponent<UISysFontLabel>();
				// The (int) casts drop any fraction, so an HP of 45.7 would show as 45.
				hpLabel.Text = string.Concat(new object[]
				{
					(int)UserData.Instance.myHeroes[this.selectedHeroIndex].hp,
					" / ",
					(int)UserData.Instance.myHeroes[this.selectedHeroIndex].hpMax
				});
				this.lblHP.GetComponent<UISysFontLabel>().MakePixelPerfect();
			}
		}
	}

	/// <summary>
	/// Has an effect only if called before this component's Start runs.
	/// </summary>
	public void SetDefaultSelectedTabView(UnitMenuHeroManager.TabView tab_view)
	{
		this.defaultSelectedTabView = tab_view;
	}

	/// <summary>
	/// false gives the combine title, used by Trade lists. true gives the hero title.
	/// </summary>
	public void SetTitle(bool isHeroTitle)
	{
		if (!isHeroTitle)
		{
			this.sprTitleIcon.GetComponent<UISprite>().spriteName = "ui_unit_combine_titleicon";
			this.sprTitleIcon.GetComponent<UISprite>().MakePixelPerfect();
			this.sprTitleFont.GetComponent<UISprite>().spriteName = "ui_unit_combine_titlefont";
			this.sprTitleFont.GetComponent<UISprite>().MakePixelPerfect();
		}
		else
		{
			this.sprTitleIcon.GetComponent<UISprite>().spriteName = "ui_town_subbottonlow_hero_up";
			this.sprTitleIcon.GetComponent<UISprite>().MakePixelPerfect();
			this.sprTitleFont.GetComponent<UISprite>().spriteName = "ui_unit_titlefont_hero";
			this.sprTitleFont.GetComponent<UISprite>().MakePixelPerfect();
		}
	}

	/// <summary>
	/// Rebuilds the whole card grid. It sorts the hero list, destroys the old cards and creates one
	/// card per slot. Card i is drawn from myHeroes[i] in whatever order the sort leaves, and the
	/// card is named with i. Slots inside the hero limit but past the hero count become visible
	/// empty frames, and slots past the limit become invisible padding.
	/// </summary>
	private void InitHeroCards(UnitMenuHeroManager.SortType list_type)
	{
		Debug.Log("----init hero card");
		this.curListType = list_type;
		UnitMenuTradeManager unitMenuTradeManager = null;
		// The trade manager is found by its clone's object name. If the trade menu is absent it
		// stays null, and no hero is drawn grey.
		if (list_type == UnitMenuHeroManager.SortType.Trade)
		{
			this.SetTitle(false);
			GameObject tradeMenu = GameObject.Find("UnitMenuTrade(Clone)");
			if (tradeMenu != null)
			{
				unitMenuTradeManager = tradeMenu.GetComponent<UnitMenuTradeManager>();
			}
		}
		else
		{
			this.SetTitle(true);
		}
		// NormalLevel sorts by level. Normal, Trade and NormalGrade all sort by grade.
		if (list_type == UnitMenuHeroManager.SortType.NormalLevel)
		{
			UserData.Instance.UserMyHeroSortByLevel();
		}
		else
		{
			UserData.Instance.UserMyHeroSortByGrade();
		}
		// Also sets selectedHeroIndex to -1, so every rebuild loses the current selection.
		this.ClearHeroCardList();
		// The new list prefab is parented to this object at z = -5 with unit scale.
		this.panelHeroList = (UnityEngine.Object.Instantiate(Utility.GetTownPrefab("Unit/UnitMenuHeroList"), Vector3.zero, Quaternion.identity) as GameObject).transform;
		this.panelHeroList.parent = base.gameObject.transform;
		this.panelHeroList.localPosition = new Vector3(0f, 0f, -5f);
		this.panelHeroList.localScale = new Vector3(1f, 1f, 1f);
		this.panelScroll = Utility.FindGameObject(this.panelHeroList.gameObject, "ScrollPanel");
		this.rootScrollGrid = Utility.FindGameObject(this.panelScroll, "UIGrid");
		// cardCount rounds the hero limit up to a multiple of 5. A limit of 23 gives (23 / 5 + 1)
		// * 5 = 25 cards, while a limit of 25 stays 25. The extra cards fill the last grid row.
		int heroLimit = UserData.Instance.GetHeroLimit();
		int cardCount = UserData.Instance.GetHeroLimit();
		if (cardCount % 5 != 0)
		{
			cardCount = (UserData.Instance.GetHeroLimit() / 5 + 1) * 5;
		}
		for (int i = 0; i < cardCount; i++)
		{
			Transform cardTransform = (UnityEngine.Object.Instantiate(Utility.GetTownPrefab("Unit/UnitMenuHeroListItem"), Vector3.zero, Quaternion.identity) as GameObject).transform;
			cardTransform.transform.parent = this.rootScrollGrid.transform;
			cardTransform.localPosition = new Vector3(0f, 0f, 0f);
			cardTransform.localScale = new Vector3(1.4f, 1.4f, 1f);
			Color color = Color.white;
			bool highlighted = false;
			// Slots below the hero limit: those holding a hero are filled in, the rest are shown
			// as empty frames.
			if (i < heroLimit)
			{
				if (i < UserData.Instance.myHeroes.Count)
				{
					// During a trade, the hero already chosen as the trade's main hero is drawn
					// grey. Other heroes marked as trading get the highlight background through
					// highlighted.
					if (list_type == UnitMenuHeroManager.SortType.Trade && UserData.Instance.myHeroes[i].trading)
					{
						if (unitMenuTradeManager != null && unitMenuTradeManager.mainHero != null && unitMenuTradeManager.mainHero.key == UserData.Instance.myHeroes[i].key)
						{
							color = Color.gray;
						}
						else
						{
							color = Color.white;
							highlighted = true;
						}
					}
					else
					{
						color = Color.white;
					}
					// The card root reports clicks to ScrollCardClicked with the card itself as
					// sender, so the handler can parse the card name as the hero index.
					UIButtonMessage buttonMessage = cardTransform.GetComponent<UIButtonMessage>();
					buttonMessage.target = base.gameObject;
					buttonMessage.functionName = "ScrollCardClicked";
					GameObject sprFaceAni = Utility.FindGameObject(cardTransform.gameObject, "SprFaceAni");
					UISprite sprite = sprFaceAni.GetComponent<UISprite>();
					// The face uses frame "0" of the hero's face animation: the atlas and sprite
					// prefix come from the hero name table entry at nameId.
					sprite.atlas = Utility.GetTownCardAtlas(Xmls.Instance.heroNames[UserData.Instance.myHeroes[i].nameId].faceAniAtlas);
					sprite.spriteName = Xmls.Instance.heroNames[UserData.Instance.myHeroes[i].nameId].faceAniSpritePrefixName + "0";
					sprite.color = color;
					sprite.MakePixelPerfect();
					sprite = Utility.FindGameObject(cardTransform.gameObject, "SprTypeColor").GetComponent<UISprite>();
					sprite.spriteName = Xmls.Instance.heroNames[UserData.Instance.myHeroes[i].nameId].listGuideColorType;
					sprite.color = color;
					sprite.MakePixelPerfect();
					sprite = Utility.FindGameObject(cardTransform.gameObject, "SprTypeBg").GetComponent<UISprite>();
					sprite.spriteName = Xmls.Instance.heroNames[UserData.Instance.myHeroes[i].nameId].listColorType;
					sprite.color = color;
					sprite.MakePixelPerfect();
					sprite = Utility.FindGameObject(cardTransform.gameObject, "SprGrade").GetComponent<UISprite>();
					// The grade is appended to the sprite name, so grade 3 selects
					// "ui_unit_sellectcard_rank_3".
					sprite.spriteName = "ui_unit_sellectcard_rank_" + UserData.Instance.myHeroes[i].grade;
					sprite.color = color;
					sprite.MakePixelPerfect();
					sprite = Utility.FindGameObject(cardTransform.gameObject, "SprClassIcon").GetComponent<UISprite>();
					// typeId values 0 to 5 each select a coloured class icon. Any other value
					// leaves the prefab's sprite name unchanged.
					if (UserData.Instance.myHeroes[i].typeId == 0)
					{
						sprite.spriteName = "ui_starshop_sicon_set_pink";
					}
					else if (UserData.Instance.myHeroes[i].typeId == 1)
					{
						sprite.spriteName = "ui_starshop_sicon_set_yellow";
					}
					else if (UserData.Instance.myHeroes[i].typeId == 2)
					{
						sprite.spriteName = "ui_starshop_sicon_set_blue";
					}
					else if (UserData.Instance.myHeroes[i].typeId == 3)
					{
						sprite.spriteName = "ui_starshop_sicon_set_red";
					}
					else if (UserData.Instance.myHeroes[i].typeId == 4)
					{
						sprite.spriteName = "ui_starshop_sicon_set_purple";
					}
					else if (UserData.Instance.myHeroes[i].typeId == 5)
					{
						sprite.spriteName = "ui_starshop_sicon_set_green";
					}
					sprite.color = color;
					sprite.MakePixelPerfect();
					// MakePixelPerfect resets the sprite to its native size, so the 66% shrink
					// must come after it. Calling them the other way round would undo the shrink.
					Vector3 localScale = sprite.transform.localScale;
					localScale.x *= 0.66f;
					localScale.y *= 0.66f;
					sprite.transform.localScale = localScale;
					Utility.FindGameObject(cardTransform.gameObject, "LblLevel").GetComponent<UILabel>().text = "LV." + UserData.Instance.myHeroes[i].level;
					Utility.FindGameObject(cardTransform.gameObject, "LblLevel").GetComponent<UILabel>().MakePixelPerfect();
					Utility.FindGameObject(cardTransform.gameObject, "LblLevel").GetComponent<UILabel>().color = color;
					GameObject progHp = Utility.FindGameObject(cardTransform.gameObject, "ProgHp");
					UISlider slider = progHp.GetComponent<UISlider>();
					slider.sliderValue = UserData.Instance.myHeroes[i].hp / UserData.Instance.myHeroes[i].hpMax;
					slider.foreground.GetComponent<UISprite>().color = color;
					GameObject progExp = Utility.FindGameObject(cardTransform.gameObject, "ProgExp");
					slider = progExp.GetComponent<UISlider>();
					slider.sliderValue = UserData.Instance.myHeroes[i].exp / UserData.Instance.myHeroes[i].expMax;
					slider.foreground.GetComponent<UISprite>().color = color;
					UILabel goldLabel = Utility.FindGameObject(cardTransform.gameObject, "LblGold").GetComponent<UILabel>();
					// Shows the sale price computed from level and grade. SaleHeroClicked and the
					// sale confirmation recompute the same CharacterData.GetPrice value.
					goldLabel.text = Utility.ReturnCommaNum(CharacterData.GetPrice(UserData.Instance.myHeroes[i].level, UserData.Instance.myHeroes[i].grade), false);
					goldLabel.color = color;
					sprite = Utility.FindGameObject(cardTransform.gameObject, "SprBg").GetComponent<UISprite>();
					// Highlighted trading heroes get the highlight background. Otherwise usedType
					// chooses it: BTLPOS_NONE gives the plain base, BTLPOS_ATTACK the attack base,
					// and any other value the defence base.
					if (!highlighted)
					{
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
					}
					else
					{
						sprite.spriteName = "ui_unit_sellectcard_sellecreff";
					}
					sprite.color = color;
					// ScrollCardInfoClicked reads the index from the sender's parent name, so
					// BtnInfo must stay a direct child of the card root.
					GameObject btnInfo = Utility.FindGameObject(cardTransform.gameObject, "BtnInfo");
					buttonMessage = btnInfo.GetComponent<UIButtonMessage>();
					buttonMessage.target = base.gameObject;
					buttonMessage.functionName = "ScrollCardInfoClicked";
					GameObject btnInfoBg = Utility.FindGameObject(btnInfo, "Background");
					btnInfoBg.GetComponent<UISprite>().alpha = 1f;
					// SaleHeroClicked reads the index from the sender's great-grandparent name, so
					// the depth of BtnSaleX in the card prefab is part of this contract.
					GameObject btnSaleX = Utility.FindGameObject(cardTransform.gameObject, "BtnSaleX");
					buttonMessage = btnSaleX.GetComponent<UIButtonMessage>();
					buttonMessage.target = base.gameObject;
					buttonMessage.functionName = "SaleHeroClicked";
					GameObject btnSaleXBg = Utility.FindGameObject(btnSaleX, "Background");
					btnSaleXBg.GetComponent<UISprite>().color = color;
					GameObject sprGoldIcon = Utility.FindGameObject(cardTransform.gameObject, "SprGoldIcon");
					sprGoldIcon.GetComponent<UISprite>().color = color;
					// The same SalePanel and bars swap that UpdateHeroSaleButton applies to
					// existing cards when sale mode is toggled.
					if (this.isHeroSaleMode)
					{
						Utility.FindGameObject(cardTransform.gameObject, "SalePanel").SetActive(true);
						progHp.SetActive(false);
						progExp.SetActive(false);
					}
					else
					{
						Utility.FindGameObject(cardTransform.gameObject, "SalePanel").SetActive(false);
						progHp.SetActive(true);
						progExp.SetActive(true);
					}
				}
				else
				{
					// Empty owned slot: every hero element is hidden, the frame stays at full
					// alpha, and the info button shows its off sprites. No click target is
					// assigned to it here.
					Utility.FindGameObject(cardTransform.gameObject, "SprFaceAni").SetActive(false);
					Utility.FindGameObject(cardTransform.gameObject, "SprTypeColor").SetActive(false);
					Utility.FindGameObject(cardTransform.gameObject, "SprTypeBg").SetActive(false);
					Utility.FindGameObject(cardTransform.gameObject, "SprGrade").SetActive(false);
					Utility.FindGameObject(cardTransform.gameObject, "LblLevel").SetActive(false);
					Utility.FindGameObject(cardTransform.gameObject, "ProgHp").SetActive(false);
					Utility.FindGameObject(cardTransform.gameObject, "ProgExp").SetActive(false);
					Utility.FindGameObject(cardTransform.gameObject, "SprInfoBase").SetActive(false);
					Utility.FindGameObject(cardTransform.gameObject, "SprLevelBase").SetActive(false);
					Utility.FindGameObject(cardTransform.gameObject, "SalePanel").SetActive(false);
					UISprite sprite = Utility.FindGameObject(cardTransform.gameObject, "SprBg").GetComponent<UISprite>();
					sprite.spriteName = "ui_unit_sellectcard_base";
					sprite.alpha = 1f;
					GameObject btnInfo = Utility.FindGameObject(cardTransform.gameObject, "BtnInfo");
					UIImageButton infoButton = btnInfo.GetComponent<UIImageButton>();
					infoButton.normalSprite = "ui_unit_sellectcard_infobt_off";
					infoButton.hoverSprite = "ui_unit_sellectcard_infobt_off";
					infoButton.pressedSprite = "ui_unit_sellectcard_infobt_off";
					GameObject btnInfoBg = Utility.FindGameObject(btnInfo, "Background");
					btnInfoBg.GetComponent<UISprite>().spriteName = "ui_unit_sellectcard_infobt_off";
					btnInfoBg.GetComponent<UISprite>().alpha = 1f;
					Utility.FindGameObject(cardTransform.gameObject, "SprClassIcon").SetActive(false);
				}
			}
			else
			{
				// Padding slot past the hero limit: the same elements are hidden, but the frame
				// and info button go to alpha 0, so the cell only fills out the row.
				Utility.FindGameObject(cardTransform.gameObject, "SprFaceAni").SetActive(false);
				Utility.FindGameObject(cardTransform.gameObject, "SprTypeColor").SetActive(false);
				Utility.FindGameObject(cardTransform.gameObject, "SprTypeBg").SetActive(false);
				Utility.FindGameObject(cardTransform.gameObject, "SprGrade").SetActive(false);
				Utility.FindGameObject(cardTransform.gameObject, "LblLevel").SetActive(false);
				Utility.FindGameObject(cardTransform.gameObject, "ProgHp").SetActive(false);
				Utility.FindGameObject(cardTransform.gameObject, "ProgExp").SetActive(false);
				Utility.FindGameObject(cardTransform.gameObject, "SprInfoBase").SetActive(false);
				Utility.FindGameObject(cardTransform.gameObject, "SprLevelBase").SetActive(false);
				Utility.FindGameObject(cardTransform.gameObject, "SalePanel").SetActive(false);
				UISprite sprite = Utility.FindGameObject(cardTransform.gameObject, "SprBg").GetComponent<UISprite>();
				sprite.spriteName = "ui_unit_sellectcard_base";
				sprite.alpha = 0f;
				GameObject btnInfo = Utility.FindGameObject(cardTransform.gameObject, "BtnInfo");
				UIImageButton infoButton = btnInfo.GetComponent<UIImageButton>();
				infoButton.normalSprite = "ui_unit_sellectcard_infobt_off";
				infoButton.hoverSprite = "ui_unit_sellectcard_infobt_off";
				infoButton.pressedSprite = "ui_unit_sellectcard_infobt_off";
				GameObject btnInfoBg = Utility.FindGameObject(btnInfo, "Background");
				btnInfoBg.GetComponent<UISprite>().spriteName = "ui_unit_sellectcard_infobt_off";
				btnInfoBg.GetComponent<UISprite>().alpha = 0f;
				Utility.FindGameObject(cardTransform.gameObject, "SprClassIcon").SetActive(false);
			}
			// The card name is the only link back to the hero. Card "7" stands for myHeroes[7],
			// and UpdateSelectedListCard finds cards by this name.
			cardTransform.name = string.Empty + i;
			this.itemCardList.Add(cardTransform);
		}
		// Tags are numbered first, then Reposition lays out the grid once all cards are parented.
		this.UpdateHeroListStateTag();
		this.rootScrollGrid.GetComponent<UIGrid>().Reposition();
	}

	/// <summary>
	/// Recolours one existing card after its trade state changes, without rebuilding the grid. Only
	/// colours and the background sprite are updated, not names, levels or sprites. If no card has
	/// the given index as its name, nothing happens.
	/// </summary>
	public void UpdateSelectedListCard(int heroIndex)
	{
		GameObject card = Utility.FindGameObject(this.rootScrollGrid, heroIndex + string.Empty);
		if (!(card != null))
		{
			return;
		}
		// Unlike InitHeroCards, the trading check here runs whatever the current list type is.
		UnitMenuTradeManager unitMenuTradeManager = null;
		GameObject tradeMenu = GameObject.Find("UnitMenuTrade(Clone)");
		if (tradeMenu != null)
		{
			unitMenuTradeManager = tradeMenu.GetComponent<UnitMenuTradeManager>();
		}
		bool highlighted = false;
		Color color = Color.white;
		if (UserData.Instance.myHeroes[heroIndex].trading)
		{
			if (unitMenuTradeManager != null && unitMenuTradeManager.mainHero != null && unitMenuTradeManager.mainHero.key == UserData.Instance.myHeroes[heroIndex].key)
			{
				color = Color.gray;
			}
			else
			{
				color = Color.white;
				highlighted = true;
			}
		}
		else
		{
			color = Color.white;
		}
		GameObject sprFaceAni = Utility.FindGameObject(card, "SprFaceAni");
		UISprite sprite = sprFaceAni.GetComponent<UISprite>();
		sprite.color = color;
		sprite.MakePixelPerfect();
		sprite = Utility.FindGameObject(card, "SprTypeColor").GetComponent<UISprite>();
		sprite.color = color;
		sprite.MakePixelPerfect();
		sprite = Utility.FindGameObject(card, "SprTypeBg").GetComponent<UISprite>();
		sprite.color = color;
		sprite.MakePixelPerfect();
		sprite = Utility.FindGameObject(card, "SprGrade").GetComponent<UISprite>();
		sprite.color = color;
		sprite.MakePixelPerfect();
		// MakePixelPerfect restores the class icon's native size, so the 66% shrink is applied
		// again each time to keep it the same size InitHeroCards gave it.
		sprite = Utility.FindGameObject(card, "SprClassIcon").GetComponent<UISprite>();
		sprite.color = color;
		sprite.MakePixelPerfect();
		Vector3 localScale = sprite.transform.localScale;
		localScale.x *= 0.66f;
		localScale.y *= 0.66f;
		sprite.transform.localScale = localScale;
		Utility.FindGameObject(card, "LblLevel").GetComponent<UILabel>().color = color;
		GameObject progHp = Utility.FindGameObject(card, "ProgHp");
		UISlider slider = progHp.GetComponent<UISlider>();
		slider.foreground.GetComponent<UISprite>().color = color;
		GameObject progExp = Utility.FindGameObject(card, "ProgExp");
		slider = progExp.GetComponent<UISlider>();
		slider.foreground.GetComponent<UISprite>().color = color;
		Utility.FindGameObject(card, "LblGold").GetComponent<UILabel>().color = color;
		sprite = Utility.FindGameObject(card, "SprBg").GetComponent<UISprite>();
		if (!highlighted)
		{
			if (UserData.Instance.myHeroes[heroIndex].usedType == CodeDefine.BTLPOS_NONE)
			{
				sprite.spriteName = "ui_unit_sellectcard_base";
			}
			else if (UserData.Instance.myHeroes[heroIndex].usedType == CodeDefine.BTLPOS_ATTACK)
			{
				sprite.spriteName = "ui_unit_sellectcard_usebase_att";
			}
			else
			{
				sprite.spriteName = "ui_unit_sellectcard_usebase_dfe";
			}
		}
		else
		{
			sprite.spriteName = "ui_unit_sellectcard_sellecreff";
		}
		sprite.color = color;
		GameObject btnSaleX = Utility.FindGameObject(card, "BtnSaleX");
		GameObject btnSaleXBg = Utility.FindGameObject(btnSaleX, "Background");
		btnSaleXBg.GetComponent<UISprite>().color = color;
		GameObject sprGoldIcon = Utility.FindGameObject(card, "SprGoldIcon");
		sprGoldIcon.GetComponent<UISprite>().color = color;
	}

	/// <summary>
	/// Destroys the cards from the last index down, so RemoveAt never shifts an entry that has not
	/// been visited yet. Unity carries out Destroy at the end of the frame, so the objects still
	/// exist for the rest of this frame.
	/// </summary>
	private void ClearHeroCardList()
	{
		if (this.itemCardList != null && this.itemCardList.Count > 0)
		{
			for (int i = this.itemCardList.Count - 1; i >= 0; i--)
			{
				UnityEngine.Object.Destroy(((Transform)this.itemCardList[i]).gameObject);
				this.itemCardList.RemoveAt(i);
			}
			this.itemCardList.Clear();
		}
		if (this.panelScroll != null)
		{
			UnityEngine.Object.Destroy(this.panelScroll.gameObject);
			this.panelScroll = null;
		}
		// Any later detail call must set a new index before it reads the hero list.
		this.selectedHeroIndex = -1;
	}

	/// <summary>
	/// Public entry point for building the list. It forwards to InitHeroCards.
	/// </summary>
	public void SetHeroList(UnitMenuHeroManager.SortType list_type)
	{
		this.InitHeroCards(list_type);
	}

	/// <summary>
	/// Numbers the UnitTagAni components in the order GetComponentsInChildren returns them, not by
	/// parsing card names. That call skips inactive objects by default, so inactive tags are not
	/// numbered.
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
	/// Always closes the item and skill popups and shows the card panel first, then turns on the
	/// panels for the chosen tab. Only the Item tab also redraws content.
	/// </summary>
	public void SetTabView(UnitMenuHeroManager.TabView viewId)
	{
		Debug.Log("-----viewId=" + viewId);
		this.HidePopupItemList();
		this.HidePopupSkillInfo();
		this.panelHeroCard.SetActive(true);
		switch (viewId)
		{
		case UnitMenuHeroManager.TabView.Status:
			this.panelHeroBaseInfo.SetActive(true);
			this.panelHeroBaseStat.SetActive(true);
			this.panelHeroBaseItem.SetActive(false);
			this.panelHeroSkill.SetActive(false);
			return;
		case UnitMenuHeroManager.TabView.Item:
			this.panelHeroBaseInfo.SetActive(true);
			this.panelHeroBaseStat.SetActive(false);
			this.panelHeroBaseItem.SetActive(true);
			this.panelHeroSkill.SetActive(false);
			this.SetItemPageView();
			return;
		case UnitMenuHeroManager.TabView.Skill:
			this.panelHeroBaseInfo.SetActive(false);
			this.panelHeroBaseStat.SetActive(false);
			this.panelHeroBaseItem.SetActive(false);
			this.panelHeroSkill.SetActive(true);
			return;
		default:
			return;
		}
	}

	/// <summary>
	/// Does nothing while no hero is selected (-1). Otherwise it redraws the four equipment slots.
	/// </summary>
	private void SetItemPageView()
	{
		if (this.selectedHeroIndex == -1)
		{
			return;
		}
		this.SetHeroItem();
	}

	/// <summary>
	/// Recomputes the selected hero's derived values through
	/// CharacterData.RefreshCharacterFomulaDatas, then redraws the card, both point labels, the
	/// base info and the five stat labels. Callers use it after any change to stats, equipment or
	/// passive skills. It needs a valid selectedHeroIndex.
	/// </summary>
	public void RefreshCharacterDatas()
	{
		CharacterData.RefreshCharacterFomulaDatas(UserData.Instance.myHeroes[this.selectedHeroIndex]);
		this.SetHeroCardInfo();
		this.SetHeroStatPoint(UserData.Instance.myHeroes[this.selectedHeroIndex].statPoint);
		this.SetHeroSkillPoint(UserData.Instance.myHeroes[this.selectedHeroIndex].skillPoint);
		this.SetHeroBaseInfo();
		this.SetHeroStatusSTR(UserData.Instance.myHeroes[this.selectedHeroIndex].str);
		this.SetHeroStatusCON(UserData.Instance.myHeroes[this.selectedHeroIndex].con);
		this.SetHeroStatusDEX(UserData.Instance.myHeroes[this.selectedHeroIndex].dex);
		this.SetHeroStatusINT(UserData.Instance.myHeroes[this.selectedHeroIndex].intel);
		this.SetHeroStatusWIS(UserData.Instance.myHeroes[this.selectedHeroIndex].wis);
	}

	/// <summary>
	/// Fills the detail card: standing sprite, background colour, rank, name, level and the HP, MP
	/// and EXP bars. SprAni1 shows an animated "use" tag while the hero has any usedType other than
	/// BTLPOS_NONE. SprAni2 shows at most one state, in priority order: new, then level-up, then
	/// death as a still frame, otherwise hidden.
	/// </summary>
	private void SetHeroCardInfo()
	{
		GameObject heroCardFacePanel = Utility.FindGameObject(this.panelHeroData, "HeroCardFacePanel");
		UISprite sprite = Utility.FindGameObject(heroCardFacePanel, "SprHeroFace").GetComponent<UISprite>();
		sprite.atlas = Utility.GetTownCardAtlas(Xmls.Instance.heroNames[UserData.Instance.myHeroes[this.selectedHeroIndex].nameId].standAtlas);
		sprite.spriteName = Xmls.Instance.heroNames[UserData.Instance.myHeroes[this.selectedHeroIndex].nameId].standSpritePrefixName + "0";
		sprite.MakePixelPerfect();
		sprite = Utility.FindGameObject(heroCardFacePanel, "SprHeroCardBg").GetComponent<UISprite>();
		sprite.spriteName = Xmls.Instance.heroNames[UserData.Instance.myHeroes[this.selectedHeroIndex].nameId].cardColorType;
		sprite.MakePixelPerfect();
		sprite = Utility.FindGameObject(this.panelHeroCard, "SprRank").GetComponent<UISprite>();
		sprite.spriteName = "ui_shop_scout_herocard_rank_" + UserData.Instance.myHeroes[this.selectedHeroIndex].grade;
		sprite.MakePixelPerfect();
		Utility.FindGameObject(this.panelHeroCard, "LblName").GetComponent<UISysFontLabel>().Text = Xmls.Instance.heroNames[UserData.Instance.myHeroes[this.selectedHeroIndex].nameId].name;
		Utility.FindGameObject(this.panelHeroCard, "LblName").GetComponent<UISysFontLabel>().MakePixelPerfect();
		Utility.FindGameObject(this.panelHeroCard, "LblLevel").GetComponent<UISysFontLabel>().Text = "LV." + UserData.Instance.myHeroes[this.selectedHeroIndex].level;
		Utility.FindGameObject(this.panelHeroCard, "LblLevel").GetComponent<UISysFontLabel>().MakePixelPerfect();
		Utility.FindGameObject(this.panelHeroCard, "ProgHP").GetComponent<UISlider>().sliderValue = UserData.Instance.myHeroes[this.selectedHeroIndex].hp / UserData.Instance.myHeroes[this.selectedHeroIndex].hpMax;
		Utility.FindGameObject(this.panelHeroCard, "ProgMP").GetComponent<UISlider>().sliderValue = UserData.Instance.myHeroes[this.selectedHeroIndex].mp / UserData.Instance.myHeroes[this.selectedHeroIndex].mpMax;
		Utility.FindGameObject(this.panelHeroCard, "ProgEXP").GetComponent<UISlider>().sliderValue = UserData.Instance.myHeroes[this.selectedHeroIndex].exp / UserData.Instance.myHeroes[this.selectedHeroIndex].expMax;
		GameObject sprAni1 = Utility.FindGameObject(this.panelHeroCard, "SprAni1");
		sprite = sprAni1.GetComponent<UISprite>();
		UISpriteAnimation spriteAnimation = sprAni1.GetComponent<UISpriteAnimation>();
		if (UserData.Instance.myHeroes[this.selectedHeroIndex].usedType != CodeDefine.BTLPOS_NONE)
		{
			// Frame "00" is set as the starting sprite. The namePrefix then tells
			// UISpriteAnimation which frame series to cycle through.
			sprAni1.SetActive(true);
			spriteAnimation.enabled = true;
			sprite.spriteName = "ui_unit_sellectcard_tap_use00";
			spriteAnimation.namePrefix = "ui_unit_sellectcard_tap_use";
		}
		else
		{
			sprAni1.SetActive(false);
		}
		GameObject sprAni2 = Utility.FindGameObject(this.panelHeroCard, "SprAni2");
		sprite = sprAni2.GetComponent<UISprite>();
		spriteAnimation = sprAni2.GetComponent<UISpriteAnimation>();
		if (UserData.Instance.myHeroes[this.selectedHeroIndex].isNewAdd)
		{
			sprAni2.SetActive(true);
			spriteAnimation.enabled = true;
			sprite.spriteName = "ui_unit_sellectcard_tap_new00";
			spriteAnimation.namePrefix = "ui_unit_sellectcard_tap_new";
		}
		else if (UserData.Instance.myHeroes[this.selectedHeroIndex].isLevelup)
		{
			sprAni2.SetActive(true);
			spriteAnimation.enabled = true;
			sprite.spriteName = "ui_unit_sellectcard_tap_levelup00";
			spriteAnimation.namePrefix = "ui_unit_sellectcard_tap_levelup";
		}
		else if (UserData.Instance.myHeroes[this.selectedHeroIndex].isDeath)
		{
			sprAni2.SetActive(true);
			// The animation is disabled, so the death tag stays on its single frame.
			spriteAnimation.enabled = false;
			sprite.spriteName = "ui_unit_sellectcard_tap_death";
		}
		else
		{
			sprAni2.SetActive(false);
		}
	}

	/// <summary>
	/// A point value of 3 shows as "POINT 3". The skill version below uses the same format.
	/// </summary>
	private void SetHeroStatPoint(int point)
	{
		GameObject lblPoint = Utility.FindGameObject(this.panelHeroBaseStat, "LblPoint");
		lblPoint.GetComponent<UISysFontLabel>().Text = "POINT " + point;
		lblPoint.GetComponent<UISysFontLabel>().MakePixelPerfect();
	}

	private void SetHeroSkillPoint(int point)
	{
		GameObject lblPoint = Utility.FindGameObject(this.panelHeroSkillSkills, "LblPoint");
		lblPoint.GetComponent<UISysFontLabel>().Text = "POINT " + point;
		lblPoint.GetComponent<UISysFontLabel>().MakePixelPerfect();
	}

	/// <summary>
	/// HP, MP and EXP are shown as "current / max" with fractions dropped. ATK, MATK, DEF and MDEF
	/// are cast to int. ACC, AVO, CRI and RES are printed without a cast, in their type's default
	/// format. The description text comes from the hero name table.
	/// </summary>
	private void SetHeroBaseInfo()
	{
		this.lblHP.GetComponent<UISysFontLabel>().Text = string.Concat(new object[]
		{
			(int)UserData.Instance.myHeroes[this.selectedHeroIndex].hp,
			" / ",
			(int)UserData.Instance.myHeroes[this.selectedHeroIndex].hpMax
		});
		this.lblHP.GetComponent<UISysFontLabel>().MakePixelPerfect();
		GameObject lblMP = Utility.FindGameObject(this.panelHeroBaseInfo, "LblMP");
		lblMP.GetComponent<UISysFontLabel>().Text = string.Concat(new object[]
		{
			(int)UserData.Instance.myHeroes[this.selectedHeroIndex].mp,
			" / ",
			(int)UserData.Instance.myHeroes[this.selectedHeroIndex].mpMax
		});
		lblMP.GetComponent<UISysFontLabel>().MakePixelPerfect();
		GameObject lblEXP = Utility.FindGameObject(this.panelHeroBaseInfo, "LblEXP");
		lblEXP.GetComponent<UISysFontLabel>().Text = string.Concat(new object[]
		{
			(int)UserData.Instance.myHeroes[this.selectedHeroIndex].exp,
			" / ",
			(int)UserData.Instance.myHeroes[this.selectedHeroIndex].expMax
		});
		lblEXP.GetComponent<UISysFontLabel>().MakePixelPerfect();
		GameObject lblATK = Utility.FindGameObject(this.panelHeroBaseInfo, "LblATK");
		lblATK.GetComponent<UISysFontLabel>().Text = string.Empty + (int)UserData.Instance.myHeroes[this.selectedHeroIndex].atk;
		lblATK.GetComponent<UISysFontLabel>().MakePixelPerfect();
		GameObject lblMATK = Utility.FindGameObject(this.panelHeroBaseInfo, "LblMATK");
		lblMATK.GetComponent<UISysFontLabel>().Text = string.Empty + (int)UserData.Instance.myHeroes[this.selectedHeroIndex].mAtk;
		lblMATK.GetComponent<UISysFontLabel>().MakePixelPerfect();
		GameObject lblDEF = Utility.FindGameObject(this.panelHeroBaseInfo, "LblDEF");
		lblDEF.GetComponent<UISysFontLabel>().Text = string.Empty + (int)UserData.Instance.myHeroes[this.selectedHeroIndex].def;
		lblDEF.GetComponent<UISysFontLabel>().MakePixelPerfect();
		GameObject lblMDEF = Utility.FindGameObject(this.panelHeroBaseInfo, "LblMDEF");
		lblMDEF.GetComponent<UISysFontLabel>().Text = string.Empty + (int)UserData.Instance.myHeroes[this.selectedHeroIndex].mDef;
		lblMDEF.GetComponent<UISysFontLabel>().MakePixelPerfect();
		GameObject lblACC = Utility.FindGameObject(this.panelHeroBaseInfo, "LblACC");
		lblACC.GetComponent<UISysFontLabel>().Text = string.Empty + UserData.Instance.myHeroes[this.selectedHeroIndex].hit;
		lblACC.GetComponent<UISysFontLabel>().MakePixelPerfect();
		GameObject lblAVO = Utility.FindGameObject(this.panelHeroBaseInfo, "LblAVO");
		lblAVO.GetComponent<UISysFontLabel>().Text = string.Empty + UserData.Instance.myHeroes[this.selectedHeroIndex].avo;
		lblAVO.GetComponent<UISysFontLabel>().MakePixelPerfect();
		GameObject lblCRI = Utility.FindGameObject(this.panelHeroBaseInfo, "LblCRI");
		lblCRI.GetComponent<UISysFontLabel>().Text = string.Empty + UserData.Instance.myHeroes[this.selectedHeroIndex].cri;
		lblCRI.GetComponent<UISysFontLabel>().MakePixelPerfect();
		GameObject lblRES = Utility.FindGameObject(this.panelHeroBaseInfo, "LblRES");
		lblRES.GetComponent<UISysFontLabel>().Text = string.Empty + UserData.Instance.myHeroes[this.selectedHeroIndex].res;
		lblRES.GetComponent<UISysFontLabel>().MakePixelPerfect();
		GameObject lblText = Utility.FindGameObject(this.panelHeroBaseInfo, "LblText");
		lblText.GetComponent<UISysFontLabel>().Text = Xmls.Instance.heroNames[UserData.Instance.myHeroes[this.selectedHeroIndex].nameId].text;
		lblText.GetComponent<UISysFontLabel>().MakePixelPerfect();
	}

	/// <summary>
	/// The bonus is the STR from equipment plus strBonus. When the PASSIVE_WINWIN total is
	/// positive, it also adds the full CON divided by that total, truncated. Example: con 40 and
	/// conBonus 10 give 50; with a passive value of 4 that adds 12 (12.5 truncated); with 5 from
	/// items and a strBonus of 3 the label reads "val (+20)".
	/// </summary>
	private void SetHeroStatusSTR(int val)
	{
		GameObject lblSTR = Utility.FindGameObject(this.panelHeroBaseStat, "LblSTR");
		int bonus = CharacterData.GetEquipItemStr(UserData.Instance.myHeroes[this.selectedHeroIndex]) + UserData.Instance.myHeroes[this.selectedHeroIndex].strBonus;
		int con = UserData.Instance.myHeroes[this.selectedHeroIndex].con + UserData.Instance.myHeroes[this.selectedHeroIndex].conBonus;
		float passiveTotalValue = CharacterData.GetPassiveTotalValue1(UserData.Instance.myHeroes[this.selectedHeroIndex], CodeDefine.PASSIVE_WINWIN);
		if (passiveTotalValue > 0f)
		{
			bonus += (int)(con / passiveTotalValue);
		}
		// With a zero bonus only the base value is shown.
		if (bonus != 0)
		{
			lblSTR.GetComponent<UISysFontLabel>().Text = val + " (+" + bonus + ")";
		}
		else
		{
			lblSTR.GetComponent<UISysFontLabel>().Text = val + string.Empty;
		}
		lblSTR.GetComponent<UISysFontLabel>().MakePixelPerfect();
	}

	/// <summary>
	/// Same pattern as STR without the passive term. A base of 20 with +4 from items and conBonus 0
	/// shows "20 (+4)", and a zero total shows "20".
	/// </summary>
	private void SetHeroStatusCON(int val)
	{
		GameObject lblCON = Utility.FindGameObject(this.panelHeroBaseStat, "LblCON");
		int bonus = CharacterData.GetEquipItemCon(UserData.Instance.myHeroes[this.selectedHeroIndex]) + UserData.Instance.myHeroes[this.selectedHeroIndex].conBonus;
		if (bonus != 0)
		{
			lblCON.GetComponent<UISysFontLabel>().Text = val + " (+" + bonus + ")";
		}
		else
		{
			lblCON.GetComponent<UISysFontLabel>().Text = val + string.Empty;
		}
		lblCON.GetComponent<UISysFontLabel>().MakePixelPerfect();
	}

	private void SetHeroStatusDEX(int val)
	{
		GameObject lblDEX = Utility.FindGameObject(this.panelHeroBaseStat, "LblDEX");
		int bonus = CharacterData.GetEquipItemDex(UserData.Instance.myHeroes[this.selectedHeroIndex]) + UserData.Instance.myHeroes[this.selectedHeroIndex].dexBonus;
		if (bonus != 0)
		{
			lblDEX.GetComponent<UISysFontLabel>().Text = val + " (+" + bonus + ")";
		}
		else
		{
			lblDEX.GetComponent<UISysFontLabel>().Text = val + string.Empty;
		}
		lblDEX.GetComponent<UISysFontLabel>().MakePixelPerfect();
	}

	private void SetHeroStatusINT(int val)
	{
		GameObject lblINT = Utility.FindGameObject(this.panelHeroBaseStat, "LblINT");
		int bonus = CharacterData.GetEquipItemInt(UserData.Instance.myHeroes[this.selectedHeroIndex]) + UserData.Instance.myHeroes[this.selectedHeroIndex].intelBonus;
		if (bonus != 0)
		{
			lblINT.GetComponent<UISysFontLabel>().Text = val + " (+" + bonus + ")";
		}
		else
		{
			lblINT.GetComponent<UISysFontLabel>().Text = val + string.Empty;
		}
		lblINT.GetComponent<UISysFontLabel>().MakePixelPerfect();
	}

	private void SetHeroStatusWIS(int val)
	{
		GameObject lblWIS = Utility.FindGameObject(this.panelHeroBaseStat, "LblWIS");
		int bonus = CharacterData.GetEquipItemWis(UserData.Instance.myHeroes[this.selectedHeroIndex]) + UserData.Instance.myHeroes[this.selectedHeroIndex].wisBonus;
		if (bonus != 0)
		{
			lblWIS.GetComponent<UISysFontLabel>().Text = val + " (+" + bonus + ")";
		}
		else
		{
			lblWIS.GetComponent<UISysFontLabel>().Text = val + string.Empty;
		}
		lblWIS.GetComponent<UISysFontLabel>().MakePixelPerfect();
	}

	/// <summary>
	/// Destroys any icon named after a slot. Destroy takes effect at the end of the frame, so until
	/// then an old icon and a newly created icon with the same name both exist.
	/// </summary>
	public void RemoveAllItemGameObjects()
	{
		Debug.Log("RemoveAllItemGameObjects");
		if (Utility.FindGameObject(this.weredGO, "Weapon") != null)
		{
			UnityEngine.Object.Destroy(Utility.FindGameObject(this.weredGO, "Weapon"));
		}
		if (Utility.FindGameObject(this.weredGO, "Head") != null)
		{
			UnityEngine.Object.Destroy(Utility.FindGameObject(this.weredGO, "Head"));
		}
		if (Utility.FindGameObject(this.weredGO, "Armor") != null)
		{
			UnityEngine.Object.Destroy(Utility.FindGameObject(this.weredGO, "Armor"));
		}
		if (Utility.FindGameObject(this.weredGO, "Accessory") != null)
		{
			UnityEngine.Object.Destroy(Utility.FindGameObject(this.weredGO, "Accessory"));
		}
	}

	/// <summary>
	/// Redraws the four equipment slots. An empty slot, where atlasName is null or empty, gets
	/// blank labels and no icon. A filled slot gets an icon, "GRADE +n", and the item name found by
	/// matching its spriteName in the Xmls info table. If no entry matches, the name label keeps
	/// its previous text.
	/// </summary>
	public void SetHeroItem()
	{
		this.RemoveAllItemGameObjects();
		if (UserData.Instance.myHeroes[this.selectedHeroIndex].weapon.atlasName == null || UserData.Instance.myHeroes[this.selectedHeroIndex].weapon.atlasName == string.Empty)
		{
			this.sprHeroDataWeaponLevel.GetComponent<UISysFontLabel>().Text = string.Empty;
			this.sprHeroDataWeaponLevel.GetComponent<UISysFontLabel>().MakePixelPerfect();
			this.sprHeroDataWeaponName.GetComponent<UISysFontLabel>().Text = string.Empty;
			this.sprHeroDataWeaponName.GetComponent<UISysFontLabel>().MakePixelPerfect();
		}
		else
		{
			this.CreateItemIcon(this.sprHeroDataWeaponItem, UserData.Instance.myHeroes[this.selectedHeroIndex].weapon, "Weapon");
			this.sprHeroDataWeaponLevel.GetComponent<UISysFontLabel>().Text = "GRADE +" + UserData.Instance.myHeroes[this.selectedHeroIndex].weapon.itemLevel;
			this.sprHeroDataWeaponLevel.GetComponent<UISysFontLabel>().MakePixelPerfect();
			for (int i = 0; i < Xmls.Instance.weaponInfos.Length; i++)
			{
				if (Xmls.Instance.weaponInfos[i].spriteName == UserData.Instance.myHeroes[this.selectedHeroIndex].weapon.spriteName)
				{
					this.sprHeroDataWeaponName.GetComponent<UISysFontLabel>().Text = Xmls.Instance.weaponInfos[i].itemName;
					break;
				}
			}
			this.sprHeroDataWeaponName.GetComponent<UISysFontLabel>().MakePixelPerfect();
		}
		if (UserData.Instance.myHeroes[this.selectedHeroIndex].head.atlasName == null || UserData.Instance.myHeroes[this.selectedHeroIndex].head.atlasName == string.Empty)
		{
			this.sprHeroDataHeadLevel.GetComponent<UISysFontLabel>().Text = string.Empty;
			this.sprHeroDataHeadLevel.GetComponent<UISysFontLabel>().MakePixelPerfect();
			this.sprHeroDataHeadName.GetComponent<UISysFontLabel>().Text = string.Empty;
			this.sprHeroDataHeadName.GetComponent<UISysFontLabel>().MakePixelPerfect();
		}
		else
		{
			this.CreateItemIcon(this.sprHeroDataHeadItem, UserData.Instance.myHeroes[this.selectedHeroIndex].head, "Head");
			this.sprHeroDataHeadLevel.GetComponent<UISysFontLabel>().Text = "GRADE +" + UserData.Instance.myHeroes[this.selectedHeroIndex].head.itemLevel;
			this.sprHeroDataHeadLevel.GetComponent<UISysFontLabel>().MakePixelPerfect();
			for (int i = 0; i < Xmls.Instance.headInfos.Length; i++)
			{
				if (Xmls.Instance.headInfos[i].spriteName == UserData.Instance.myHeroes[this.selectedHeroIndex].head.spriteName)
				{
					this.sprHeroDataHeadName.GetComponent<UISysFontLabel>().Text = Xmls.Instance.headInfos[i].itemName;
					break;
				}
			}
			this.sprHeroDataHeadName.GetComponent<UISysFontLabel>().MakePixelPerfect();
		}
		if (UserData.Instance.myHeroes[this.selectedHeroIndex].armor.atlasName == null || UserData.Instance.myHeroes[this.selectedHeroIndex].armor.atlasName == string.Empty)
		{
			this.sprHeroDataArmorLevel.GetComponent<UISysFontLabel>().Text = string.Empty;
			this.sprHeroDataArmorLevel.GetComponent<UISysFontLabel>().MakePixelPerfect();
			this.sprHeroDataArmorName.GetComponent<UISysFontLabel>().Text = string.Empty;
			this.sprHeroDataArmorName.GetComponent<UISysFontLabel>().MakePixelPerfect();
		}
		else
		{
			this.CreateItemIcon(this.sprHeroDataArmorItem, UserData.Instance.myHeroes[this.selectedHeroIndex].armor, "Armor");
			this.sprHeroDataArmorLevel.GetComponent<UISysFontLabel>().Text = "GRADE +" + UserData.Instance.myHeroes[this.selectedHeroIndex].armor.itemLevel;
			this.sprHeroDataArmorLevel.GetComponent<UISysFontLabel>().MakePixelPerfect();
			for (int i = 0; i < Xmls.Instance.armorInfos.Length; i++)
			{
				if (Xmls.Instance.armorInfos[i].spriteName == UserData.Instance.myHeroes[this.selectedHeroIndex].armor.spriteName)
				{
					this.sprHeroDataArmorName.GetComponent<UISysFontLabel>().Text = Xmls.Instance.armorInfos[i].itemName;
					break;
				}
			}
			this.sprHeroDataArmorName.GetComponent<UISysFontLabel>().MakePixelPerfect();
		}
		if (UserData.Instance.myHeroes[this.selectedHeroIndex].accessory.atlasName == null || UserData.Instance.myHeroes[this.selectedHeroIndex].accessory.atlasName == string.Empty)
		{
			this.sprHeroDataAccessoryLevel.GetComponent<UISysFontLabel>().Text = string.Empty;
			this.sprHeroDataAccessoryLevel.GetComponent<UISysFontLabel>().MakePixelPerfect();
			this.sprHeroDataAccessoryName.GetComponent<UISysFontLabel>().Text = string.Empty;
			this.sprHeroDataAccessoryName.GetComponent<UISysFontLabel>().MakePixelPerfect();
		}
		else
		{
			this.CreateItemIcon(this.sprHeroDataAccessoryItem, UserData.Instance.myHeroes[this.selectedHeroIndex].accessory, "Accessory");
			this.sprHeroDataAccessoryLevel.GetComponent<UISysFontLabel>().Text = "GRADE +" + UserData.Instance.myHeroes[this.selectedHeroIndex].accessory.itemLevel;
			this.sprHeroDataAccessoryLevel.GetComponent<UISysFontLabel>().MakePixelPerfect();
			for (int i = 0; i < Xmls.Instance.accessoryInfos.Length; i++)
			{
				if (Xmls.Instance.accessoryInfos[i].spriteName == UserData.Instance.myHeroes[this.selectedHeroIndex].accessory.spriteName)
				{
					this.sprHeroDataAccessoryName.GetComponent<UISysFontLabel>().Text = Xmls.Instance.accessoryInfos[i].itemName;
					break;
				}
			}
			this.sprHeroDataAccessoryName.GetComponent<UISysFontLabel>().MakePixelPerfect();
		}
	}

	/// <summary>
	/// Instantiates the ItemIcon prefab as a sibling of the slot sprite, at the slot's local
	/// position and with the parent's localScale, then names it go_name. Its button and collider
	/// are destroyed, so the icon only displays and taps reach the slot buttons underneath.
	/// </summary>
	private void CreateItemIcon(GameObject pos_target, XmlData.XmlItem item, string go_name)
	{
		Transform iconTransform = (UnityEngine.Object.Instantiate(Utility.GetTownPrefab("Item/ItemIcon"), Vector3.zero, Quaternion.identity) as GameObject).transform;
		iconTransform.transform.parent = pos_target.transform.parent;
		iconTransform.localScale = iconTransform.parent.localScale;
		iconTransform.localPosition = pos_target.transform.localPosition;
		UnityEngine.Object.Destroy(iconTransform.GetComponent<UIButtonMessage>());
		UnityEngine.Object.Destroy(iconTransform.GetComponent<BoxCollider>());
		iconTransform.name = go_name;
		GameObject spriteIcon = Utility.FindGameObject(iconTransform.gameObject, "SpriteIcon");
		UISprite sprite = spriteIcon.GetComponent<UISprite>();
		sprite.atlas = Utility.GetTownAtlas(item.atlasName);
		sprite.spriteName = item.spriteName;
		sprite.MakePixelPerfect();
		GameObject sprInitial = Utility.FindGameObject(iconTransform.gameObject, "SprInitial");
		GameObject sprOutline = Utility.FindGameObject(iconTransform.gameObject, "SprOutline");
		// An itemRare of 0 hides the initial badge and uses the normal frame. Magic gets the magic
		// pair, and every other value gets the rare pair.
		if (item.itemRare == 0)
		{
			sprInitial.SetActive(false);
			sprite = sprOutline.GetComponent<UISprite>();
			sprite.spriteName = "ui_shop_item_iconbox_nomal";
			sprite.MakePixelPerfect();
		}
		else if (item.itemRare == HeroItemRare.Magic)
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
		GameObject lblItemLv = Utility.FindGameObject(iconTransform.gameObject, "LblItemLv");
		// Item level 0 hides the level label. Any other value n shows "+n".
		if (item.itemLevel == 0)
		{
			lblItemLv.SetActive(false);
		}
		else
		{
			UISysFontLabel itemLvLabel = lblItemLv.GetComponent<UISysFontLabel>();
			itemLvLabel.Text = "+" + item.itemLevel;
		}
	}

	/// <summary>
	/// Draws the three active skills. Each icon takes its atlas and sprite from the skill info and
	/// is full colour once the hero's level reaches that skill's open level, otherwise 0.3 grey.
	/// The unlock levels come from entry nameId * 5 of Xmls.Instance.heroes, so nameId 3 reads
	/// heroes[15].
	/// </summary>
	public void SetHeroSkillActive()
	{
		int nameId = UserData.Instance.myHeroes[this.selectedHeroIndex].nameId;
		string lineOnSprite = "ui_unit_heroinfo_skill_levelguage_actbar";
		string lineOffSprite = "ui_unit_heroinfo_skill_levelguage_actbase";
		UISprite sprite = Utility.FindGameObject(this.panelSkillActive, "SprSkill1Icon").GetComponent<UISprite>();
		sprite.atlas = Utility.GetTownAtlas(UserData.Instance.myHeroes[this.selectedHeroIndex].skillA1.skillInfo.atlasName);
		sprite.spriteName = UserData.Instance.myHeroes[this.selectedHeroIndex].skillA1.skillInfo.spriteOnName;
		if (UserData.Instance.myHeroes[this.selectedHeroIndex].level >= Xmls.Instance.heroes[nameId * 5].openA1)
		{
			sprite.color = new Color(1f, 1f, 1f, 1f);
		}
		else
		{
			sprite.color = new Color(0.3f, 0.3f, 0.3f, 1f);
		}
		sprite.MakePixelPerfect();
		Utility.FindGameObject(this.panelSkillActive, "LblSkill1Point").GetComponent<UILabel>().text = string.Empty + UserData.Instance.myHeroes[this.selectedHeroIndex].skillA1.level;
		GameObject skill1Btn = Utility.FindGameObject(this.panelSkillActive, "Skill1Btn");
		// The plus button fades to 0.3 alpha once the skill reaches the MAXIMUM_SKILL cap.
		if (UserData.Instance.myHeroes[this.selectedHeroIndex].skillA1.level < MAXIMUM_SKILL)
		{
			Utility.FindGameObject(skill1Btn, "Background").GetComponent<UISprite>().alpha = 1f;
		}
		else
		{
			Utility.FindGameObject(skill1Btn, "Background").GetComponent<UISprite>().alpha = 0.3f;
		}
		sprite = Utility.FindGameObject(this.panelSkillActive, "SprSkill2Icon").GetComponent<UISprite>();
		sprite.atlas = Utility.GetTownAtlas(UserData.Instance.myHeroes[this.selectedHeroIndex].skillA2.skillInfo.atlasName);
		sprite.spriteName = UserData.Instance.myHeroes[this.selectedHeroIndex].skillA2.skillInfo.spriteOnName;
		if (UserData.Instance.myHeroes[this.selectedHeroIndex].level >= Xmls.Instance.heroes[nameId * 5].openA2)
		{
			sprite.color = new Color(1f, 1f, 1f, 1f);
		}
		else
		{
			sprite.color = new Color(0.3f, 0.3f, 0.3f, 1f);
		}
		sprite.MakePixelPerfect();
		Utility.FindGameObject(this.panelSkillActive, "LblSkill2Point").GetComponent<UILabel>().text = string.Empty + UserData.Instance.myHeroes[this.selectedHeroIndex].skillA2.level;
		GameObject skill2Btn = Utility.FindGameObject(this.panelSkillActive, "Skill2Btn");
		if (UserData.Instance.myHeroes[this.selectedHeroIndex].skillA2.level < MAXIMUM_SKILL)
		{
			Utility.FindGameObject(skill2Btn, "Background").GetComponent<UISprite>().alpha = 1f;
		}
		else
		{
			Utility.FindGameObject(skill2Btn, "Background").GetComponent<UISprite>().alpha = 0.3f;
		}
		sprite = Utility.FindGameObject(this.panelSkillActive, "SprSkill3Icon").GetComponent<UISprite>();
		sprite.atlas = Utility.GetTownAtlas(UserData.Instance.myHeroes[this.selectedHeroIndex].skillA3.skillInfo.atlasName);
		sprite.spriteName = UserData.Instance.myHeroes[this.selectedHeroIndex].skillA3.skillInfo.spriteOnName;
		if (UserData.Instance.myHeroes[this.selectedHeroIndex].level >= Xmls.Instance.heroes[nameId * 5].openA3)
		{
			sprite.color = new Color(1f, 1f, 1f, 1f);
		}
		else
		{
			sprite.color = new Color(0.3f, 0.3f, 0.3f, 1f);
		}
		sprite.MakePixelPerfect();
		Utility.FindGameObject(this.panelSkillActive, "LblSkill3Point").GetComponent<UILabel>().text = string.Empty + UserData.Instance.myHeroes[this.selectedHeroIndex].skillA3.level;
		GameObject skill3Btn = Utility.FindGameObject(this.panelSkillActive, "Skill3Btn");
		if (UserData.Instance.myHeroes[this.selectedHeroIndex].skillA3.level < MAXIMUM_SKILL)
		{
			Utility.FindGameObject(skill3Btn, "Background").GetComponent<UISprite>().alpha = 1f;
		}
		else
		{
			Utility.FindGameObject(skill3Btn, "Background").GetComponent<UISprite>().alpha = 0.3f;
		}
		// The connector lines light up as the later skills unlock. For example, with openA2 at 10
		// and the hero at level 9, SprLine0 keeps the base sprite and skill 2's icon is grey.
		sprite = Utility.FindGameObject(this.panelSkillActive, "SprLine0").GetComponent<UISprite>();
		if (UserData.Instance.myHeroes[this.selectedHeroIndex].level >= Xmls.Instance.heroes[nameId * 5].openA2)
		{
			sprite.spriteName = lineOnSprite;
		}
		else
		{
			sprite.spriteName = lineOffSprite;
		}
		sprite.MakePixelPerfect();
		sprite = Utility.FindGameObject(this.panelSkillActive, "SprLine1").GetComponent<UISprite>();
		if (UserData.Instance.myHeroes[this.selectedHeroIndex].level >= Xmls.Instance.heroes[nameId * 5].openA3)
		{
			sprite.spriteName = lineOnSprite;
		}
		else
		{
			sprite.spriteName = lineOffSprite;
		}
		sprite.MakePixelPerfect();
	}

	/// <summary>
	/// Same layout as SetHeroSkillActive for four passive skills and three connector lines. The lit
	/// line sprite differs from the active one, while the unlit sprite is the same.
	/// </summary>
	public void SetHeroSkillPassive()
	{
		int nameId = UserData.Instance.myHeroes[this.selectedHeroIndex].nameId;
		string lineOnSprite = "ui_unit_heroinfo_skill_levelguage_bar";
		string lineOffSprite = "ui_unit_heroinfo_skill_levelguage_actbase";
		UISprite sprite = Utility.FindGameObject(this.panelSkillPassive, "SprSkill1Icon").GetComponent<UISprite>();
		sprite.atlas = Utility.GetTownAtlas(UserData.Instance.myHeroes[this.selectedHeroIndex].skillP1.skillInfo.atlasName);
		sprite.spriteName = UserData.Instance.myHeroes[this.selectedHeroIndex].skillP1.skillInfo.spriteOnName;
		if (UserData.Instance.myHeroes[this.selectedHeroIndex].level >= Xmls.Instance.heroes[nameId * 5].openP1)
		{
			sprite.color = new Color(1f, 1f, 1f, 1f);
		}
		else
		{
			sprite.color = new Color(0.3f, 0.3f, 0.3f, 1f);
		}
		sprite.MakePixelPerfect();
		Utility.FindGameObject(this.panelSkillPassive, "LblSkill1Point").GetComponent<UILabel>().text = string.Empty + UserData.Instance.myHeroes[this.selectedHeroIndex].skillP1.level;
		GameObject skill1Btn = Utility.FindGameObject(this.panelSkillPassive, "Skill1Btn");
		if (UserData.Instance.myHeroes[this.selectedHeroIndex].skillP1.level < MAXIMUM_SKILL)
		{
			Utility.FindGameObject(skill1Btn, "Background").GetComponent<UISprite>().alpha = 1f;
		}
		else
		{
			Utility.FindGameObject(skill1Btn, "Background").GetComponent<UISprite>().alpha = 0.3f;
		}
		sprite = Utility.FindGameObject(this.panelSkillPassive, "SprSkill2Icon").GetComponent<UISprite>();
		sprite.atlas = Utility.GetTownAtlas(UserData.Instance.myHeroes[this.selectedHeroIndex].skillP2.skillInfo.atlasName);
		sprite.spriteName = UserData.Instance.myHeroes[this.selectedHeroIndex].skillP2.skillInfo.spriteOnName;
		if (UserData.Instance.myHeroes[this.selectedHeroIndex].level >= Xmls.Instance.heroes[nameId * 5].openP2)
		{
			sprite.color = new Color(1f, 1f, 1f, 1f);
		}
		else
		{
			sprite.color = new Color(0.3f, 0.3f, 0.3f, 1f);
		}
		sprite.MakePixelPerfect();
		Utility.FindGameObject(this.panelSkillPassive, "LblSkill2Point").GetComponent<UILabel>().text = string.Empty + UserData.Instance.myHeroes[this.selectedHeroIndex].skillP2.level;
		GameObject skill2Btn = Utility.FindGameObject(this.panelSkillPassive, "Skill2Btn");
		if (UserData.Instance.myHeroes[this.selectedHeroIndex].skillP2.level < MAXIMUM_SKILL)
		{
			Utility.FindGameObject(skill2Btn, "Background").GetComponent<UISprite>().alpha = 1f;
		}
		else
		{
			Utility.FindGameObject(skill2Btn, "Background").GetComponent<UISprite>().alpha = 0.3f;
		}
		sprite = Utility.FindGameObject(this.panelSkillPassive, "SprSkill3Icon").GetComponent<UISprite>();
		sprite.atlas = Utility.GetTownAtlas(UserData.Instance.myHeroes[this.selectedHeroIndex].skillP3.skillInfo.atlasName);
		sprite.spriteName = UserData.Instance.myHeroes[this.selectedHeroIndex].skillP3.skillInfo.spriteOnName;
		if (UserData.Instance.myHeroes[this.selectedHeroIndex].level >= Xmls.Instance.heroes[nameId * 5].openP3)
		{
			sprite.color = new Color(1f, 1f, 1f, 1f);
		}
		else
		{
			sprite.color = new Color(0.3f, 0.3f, 0.3f, 1f);
		}
		sprite.MakePixelPerfect();
		Utility.FindGameObject(this.panelSkillPassive, "LblSkill3Point").GetComponent<UILabel>().text = string.Empty + UserData.Instance.myHeroes[this.selectedHeroIndex].skillP3.level;
		GameObject skill3Btn = Utility.FindGameObject(this.panelSkillPassive, "Skill3Btn");
		if (UserData.Instance.myHeroes[this.selectedHeroIndex].skillP3.level < MAXIMUM_SKILL)
		{
			Utility.FindGameObject(skill3Btn, "Background").GetComponent<UISprite>().alpha = 1f;
		}
		else
		{
			Utility.FindGameObject(skill3Btn, "Background").GetComponent<UISprite>().alpha = 0.3f;
		}
		sprite = Utility.FindGameObject(this.panelSkillPassive, "SprSkill4Icon").GetComponent<UISprite>();
		sprite.atlas = Utility.GetTownAtlas(UserData.Instance.myHeroes[this.selectedHeroIndex].skillP4.skillInfo.atlasName);
		sprite.spriteName = UserData.Instance.myHeroes[this.selectedHeroIndex].skillP4.skillInfo.spriteOnName;
		if (UserData.Instance.myHeroes[this.selectedHeroIndex].level >= Xmls.Instance.heroes[nameId * 5].openP4)
		{
			sprite.color = new Color(1f, 1f, 1f, 1f);
		}
		else
		{
			sprite.color = new Color(0.3f, 0.3f, 0.3f, 1f);
		}
		sprite.MakePixelPerfect();
		Utility.FindGameObject(this.panelSkillPassive, "LblSkill4Point").GetComponent<UILabel>().text = string.Empty + UserData.Instance.myHeroes[this.selectedHeroIndex].skillP4.level;
		GameObject skill4Btn = Utility.FindGameObject(this.panelSkillPassive, "Skill4Btn");
		if (UserData.Instance.myHeroes[this.selectedHeroIndex].skillP4.level < MAXIMUM_SKILL)
		{
			Utility.FindGameObject(skill4Btn, "Background").GetComponent<UISprite>().alpha = 1f;
		}
		else
		{
			Utility.FindGameObject(skill4Btn, "Background").GetComponent<UISprite>().alpha = 0.3f;
		}
		// SprLine0 to SprLine2 light up as P2, P3 and P4 unlock.
		sprite = Utility.FindGameObject(this.panelSkillPassive, "SprLine0").GetComponent<UISprite>();
		if (UserData.Instance.myHeroes[this.selectedHeroIndex].level >= Xmls.Instance.heroes[nameId * 5].openP2)
		{
			sprite.spriteName = lineOnSprite;
		}
		else
		{
			sprite.spriteName = lineOffSprite;
		}
		sprite.MakePixelPerfect();
		sprite = Utility.FindGameObject(this.panelSkillPassive, "SprLine1").GetComponent<UISprite>();
		if (UserData.Instance.myHeroes[this.selectedHeroIndex].level >= Xmls.Instance.heroes[nameId * 5].openP3)
		{
			sprite.spriteName = lineOnSprite;
		}
		else
		{
			sprite.spriteName = lineOffSprite;
		}
		sprite.MakePixelPerfect();
		sprite = Utility.FindGameObject(this.panelSkillPassive, "SprLine2").GetComponent<UISprite>();
		if (UserData.Instance.myHeroes[this.selectedHeroIndex].level >= Xmls.Instance.heroes[nameId * 5].openP4)
		{
			sprite.spriteName = lineOnSprite;
		}
		else
		{
			sprite.spriteName = lineOffSprite;
		}
		sprite.MakePixelPerfect();
	}

	public bool IsHeroItemList()
	{
		return this.panelHeroItemList.active;
	}

	/// <summary>
	/// The title sprite follows the slot string: "weapon", "head" and "armor" match their own
	/// sprites, and any other string gets the accessory title.
	/// </summary>
	public void ShowPopupItemList(string title)
	{
		this.panelHeroItemList.SetActive(true);
		if (title == "weapon")
		{
			this.sprHeroItemListTitle.GetComponent<UISprite>().spriteName = "ui_unit_itempop_titlefont_weapon";
		}
		else if (title == "head")
		{
			this.sprHeroItemListTitle.GetComponent<UISprite>().spriteName = "ui_unit_itempop_titlefont_head";
		}
		else if (title == "armor")
		{
			this.sprHeroItemListTitle.GetComponent<UISprite>().spriteName = "ui_unit_itempop_titlefont_armor";
		}
		else
		{
			this.sprHeroItemListTitle.GetComponent<UISprite>().spriteName = "ui_unit_itempop_titlefont_accessory";
		}
		this.sprHeroItemListTitle.GetComponent<UISprite>().MakePixelPerfect();
	}

	/// <summary>
	/// The item list manager clears its cards before the panel is hidden. Because SetTabView calls
	/// this on every tab change, the list is rebuilt from scratch each time it opens.
	/// </summary>
	public void HidePopupItemList()
	{
		this.panelHeroItemList.GetComponent<UnitMenuHeroItemListManager>().ClearItemCardList();
		this.panelHeroItemList.SetActive(false);
	}

	public bool IsHeroSkillInfo()
	{
		return this.panelHeroSkillInfo.active;
	}

	public void ShowPopupSkillInfo()
	{
		this.panelHeroSkillInfo.SetActive(true);
	}

	public void HidePopupSkillInfo()
	{
		this.panelHeroSkillInfo.SetActive(false);
	}

	/// <summary>
	/// Swaps the weapon. The worn item is remembered, using itemName "0" when the slot is empty.
	/// The chosen inventory item is read and equipped before being removed at itemIndex, since the
	/// removal shifts later entries. The old item is added back only after that removal, then the
	/// inventory is re-sorted. Afterwards the icon and labels are redrawn, the hero's values are
	/// refreshed and an equip quest action is sent.
	/// </summary>
	public void EquipHeroItemWeapon(int itemIndex)
	{
		XmlData.XmlItem wornItem = default(XmlData.XmlItem);
		if (UserData.Instance.myHeroes[this.selectedHeroIndex].weapon.atlasName != null && UserData.Instance.myHeroes[this.selectedHeroIndex].weapon.atlasName != string.Empty)
		{
			wornItem = UserData.Instance.myHeroes[this.selectedHeroIndex].weapon;
		}
		else
		{
			// The struct is default-initialised and only itemName is set, so "0" marks "nothing
			// was worn" in the check below.
			wornItem.itemName = "0";
		}
		CharacterData.SetWeaponItem(UserData.Instance.myHeroes[this.selectedHeroIndex], UserData.Instance.invenItemWeapon[itemIndex]);
		UserData.Instance.UserRemoveItemWeaponFromInven(itemIndex);
		// With an empty slot the sentinel is "0" and nothing returns to the inventory.
		if (wornItem.itemName != "0")
		{
			UserData.Instance.UserAddItemWeaponToInven(wornItem, false);
			UserData.Instance.UserInvenWeaponSort();
		}
		if (Utility.FindGameObject(this.weredGO, "Weapon") != null)
		{
			UnityEngine.Object.Destroy(Utility.FindGameObject(this.weredGO, "Weapon"));
		}
		this.CreateItemIcon(this.sprHeroDataWeaponItem, UserData.Instance.myHeroes[this.selectedHeroIndex].weapon, "Weapon");
		this.sprHeroDataWeaponLevel.GetComponent<UISysFontLabel>().Text = "GRADE +" + UserData.Instance.myHeroes[this.selectedHeroIndex].weapon.itemLevel;
		this.sprHeroDataWeaponLevel.GetComponent<UISysFontLabel>().MakePixelPerfect();
		for (int i = 0; i < Xmls.Instance.weaponInfos.Length; i++)
		{
			if (Xmls.Instance.weaponInfos[i].spriteName == UserData.Instance.myHeroes[this.selectedHeroIndex].weapon.spriteName)
			{
				this.sprHeroDataWeaponName.GetComponent<UISysFontLabel>().Text = Xmls.Instance.weaponInfos[i].itemName;
				break;
			}
		}
		this.sprHeroDataWeaponName.GetComponent<UISysFontLabel>().MakePixelPerfect();
		this.RefreshCharacterDatas();
		QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Item_Equip);
	}

	/// <summary>
	/// Puts an item whose only field set is itemName "0" into the weapon slot. Its atlasName stays
	/// null, which the null-or-empty checks elsewhere treat as an empty slot. Any worn weapon goes
	/// back to the inventory, and no quest action is sent.
	/// </summary>
	public void UnEquipHeroItemWeapon()
	{
		XmlData.XmlItem wornItem = default(XmlData.XmlItem);
		if (UserData.Instance.myHeroes[this.selectedHeroIndex].weapon.atlasName != null && UserData.Instance.myHeroes[this.selectedHeroIndex].weapon.atlasName != string.Empty)
		{
			wornItem = UserData.Instance.myHeroes[this.selectedHeroIndex].weapon;
		}
		else
		{
			wornItem.itemName = "0";
		}
		XmlData.XmlItem equipWeapon = default(XmlData.XmlItem);
		equipWeapon.itemName = "0";
		CharacterData.SetWeaponItem(UserData.Instance.myHeroes[this.selectedHeroIndex], equipWeapon);
		if (wornItem.itemName != "0")
		{
			UserData.Instance.UserAddItemWeaponToInven(wornItem, false);
			UserData.Instance.UserInvenWeaponSort();
		}
		if (Utility.FindGameObject(this.weredGO, "Weapon") != null)
		{
			UnityEngine.Object.Destroy(Utility.FindGameObject(this.weredGO, "Weapon"));
		}
		this.sprHeroDataWeaponLevel.GetComponent<UISysFontLabel>().Text = string.Empty;
		this.sprHeroDataWeaponLevel.GetComponent<UISysFontLabel>().MakePixelPerfect();
		this.sprHeroDataWeaponName.GetComponent<UISysFontLabel>().Text = string.Empty;
		this.sprHeroDataWeaponName.GetComponent<UISysFontLabel>().MakePixelPerfect();
		this.RefreshCharacterDatas();
	}

	/// <summary>
	/// Same swap sequence as EquipHeroItemWeapon, using the head inventory list and the "Head" icon
	/// name.
	/// </summary>
	public void EquipHeroItemHead(int itemIndex)
	{
		XmlData.XmlItem wornItem = default(XmlData.XmlItem);
		if (UserData.Instance.myHeroes[this.selectedHeroIndex].head.atlasName != null && UserData.Instance.myHeroes[this.selectedHeroIndex].head.atlasName != string.Empty)
		{
			wornItem = UserData.Instance.myHeroes[this.selectedHeroIndex].head;
		}
		else
		{
			wornItem.itemName = "0";
		}
		CharacterData.SetHeadItem(UserData.Instance.myHeroes[this.selectedHeroIndex], UserData.Instance.invenItemHead[itemIndex]);
		UserData.Instance.UserRemoveItemHeadFromInven(itemIndex);
		if (wornItem.itemName != "0")
		{
			UserData.Instance.UserAddItemHeadToInven(wornItem, false);
			UserData.Instance.UserInvenHeadSort();
		}
		if (Utility.FindGameObject(this.weredGO, "Head") != null)
		{
			UnityEngine.Object.Destroy(Utility.FindGameObject(this.weredGO, "Head"));
		}
		this.CreateItemIcon(this.sprHeroDataHeadItem, UserData.Instance.myHeroes[this.selectedHeroIndex].head, "Head");
		this.sprHeroDataHeadLevel.GetComponent<UISysFontLabel>().Text = "GRADE +" + UserData.Instance.myHeroes[this.selectedHeroIndex].head.itemLevel;
		this.sprHeroDataHeadLevel.GetComponent<UISysFontLabel>().MakePixelPerfect();
		for (int i = 0; i < Xmls.Instance.headInfos.Length; i++)
		{
			if (Xmls.Instance.headInfos[i].spriteName == UserData.Instance.myHeroes[this.selectedHeroIndex].head.spriteName)
			{
				this.sprHeroDataHeadName.GetComponent<UISysFontLabel>().Text = Xmls.Instance.headInfos[i].itemName;
				break;
			}
		}
		this.sprHeroDataHeadName.GetComponent<UISysFontLabel>().MakePixelPerfect();
		this.RefreshCharacterDatas();
		QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Item_Equip);
	}

	/// <summary>
	/// Same as UnEquipHeroItemWeapon for the head slot.
	/// </summary>
	public void UnEquipHeroItemHead()
	{
		XmlData.XmlItem wornItem = default(XmlData.XmlItem);
		if (UserData.Instance.myHeroes[this.selectedHeroIndex].head.atlasName != null && UserData.Instance.myHeroes[this.selectedHeroIndex].head.atlasName != string.Empty)
		{
			wornItem = UserData.Instance.myHeroes[this.selectedHeroIndex].head;
		}
		else
		{
			wornItem.itemName = "0";
		}
		XmlData.XmlItem equipHead = default(XmlData.XmlItem);
		equipHead.itemName = "0";
		CharacterData.SetHeadItem(UserData.Instance.myHeroes[this.selectedHeroIndex], equipHead);
		if (wornItem.itemName != "0")
		{
			UserData.Instance.UserAddItemHeadToInven(wornItem, false);
			UserData.Instance.UserInvenHeadSort();
		}
		if (Utility.FindGameObject(this.weredGO, "Head") != null)
		{
			UnityEngine.Object.Destroy(Utility.FindGameObject(this.weredGO, "Head"));
		}
		this.sprHeroDataHeadLevel.GetComponent<UISysFontLabel>().Text = string.Empty;
		this.sprHeroDataHeadLevel.GetComponent<UISysFontLabel>().MakePixelPerfect();
		this.sprHeroDataHeadName.GetComponent<UISysFontLabel>().Text = string.Empty;
		this.sprHeroDataHeadName.GetComponent<UISysFontLabel>().MakePixelPerfect();
		this.RefreshCharacterDatas();
	}

	/// <summary>
	/// Same swap sequence as EquipHeroItemWeapon, using the armor inventory list and the "Armor"
	/// icon name.
	/// </summary>
	public void EquipHeroItemArmor(int itemIndex)
	{
		XmlData.XmlItem wornItem = default(XmlData.XmlItem);
		if (UserData.Instance.myHeroes[this.selectedHeroIndex].armor.atlasName != null && UserData.Instance.myHeroes[this.selectedHeroIndex].armor.atlasName != string.Empty)
		{
			wornItem = UserData.Instance.myHeroes[this.selectedHeroIndex].armor;
		}
		else
		{
			wornItem.itemName = "0";
		}
		CharacterData.SetArmorItem(UserData.Instance.myHeroes[this.selectedHeroIndex], UserData.Instance.invenItemArmor[itemIndex]);
		UserData.Instance.UserRemoveItemArmorFromInven(itemIndex);
		if (wornItem.itemName != "0")
		{
			UserData.Instance.UserAddItemArmorToInven(wornItem, false);
			UserData.Instance.UserInvenArmorSort();
		}
		if (Utility.FindGameObject(this.weredGO, "Armor") != null)
		{
			UnityEngine.Object.Destroy(Utility.FindGameObject(this.weredGO, "Armor"));
		}
		this.CreateItemIcon(this.sprHeroDataArmorItem, UserData.Instance.myHeroes[this.selectedHeroIndex].armor, "Armor");
		this.sprHeroDataArmorLevel.GetComponent<UISysFontLabel>().Text = "GRADE +" + UserData.Instance.myHeroes[this.selectedHeroIndex].armor.itemLevel;
		this.sprHeroDataArmorLevel.GetComponent<UISysFontLabel>().MakePixelPerfect();
		for (int i = 0; i < Xmls.Instance.armorInfos.Length; i++)
		{
			if (Xmls.Instance.armorInfos[i].spriteName == UserData.Instance.myHeroes[this.selectedHeroIndex].armor.spriteName)
			{
				this.sprHeroDataArmorName.GetComponent<UISysFontLabel>().Text = Xmls.Instance.armorInfos[i].itemName;
				break;
			}
		}
		this.sprHeroDataArmorName.GetComponent<UISysFontLabel>().MakePixelPerfect();
		this.RefreshCharacterDatas();
		QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Item_Equip);
	}

	/// <summary>
	/// Same as UnEquipHeroItemWeapon for the armor slot.
	/// </summary>
	public void UnEquipHeroItemArmor()
	{
		XmlData.XmlItem wornItem = default(XmlData.XmlItem);
		if (UserData.Instance.myHeroes[this.selectedHeroIndex].armor.atlasName != null && UserData.Instance.myHeroes[this.selectedHeroIndex].armor.atlasName != string.Empty)
		{
			wornItem = UserData.Instance.myHeroes[this.selectedHeroIndex].armor;
		}
		else
		{
			wornItem.itemName = "0";
		}
		XmlData.XmlItem equipArmor = default(XmlData.XmlItem);
		equipArmor.itemName = "0";
		CharacterData.SetArmorItem(UserData.Instance.myHeroes[this.selectedHeroIndex], equipArmor);
		if (wornItem.itemName != "0")
		{
			UserData.Instance.UserAddItemArmorToInven(wornItem, false);
			UserData.Instance.UserInvenArmorSort();
		}
		if (Utility.FindGameObject(this.weredGO, "Armor") != null)
		{
			UnityEngine.Object.Destroy(Utility.FindGameObject(this.weredGO, "Armor"));
		}
		this.sprHeroDataArmorLevel.GetComponent<UISysFontLabel>().Text = string.Empty;
		this.sprHeroDataArmorLevel.GetComponent<UISysFontLabel>().MakePixelPerfect();
		this.sprHeroDataArmorName.GetComponent<UISysFontLabel>().Text = string.Empty;
		this.sprHeroDataArmorName.GetComponent<UISysFontLabel>().MakePixelPerfect();
		this.RefreshCharacterDatas();
	}

	/// <summary>
	/// Same swap sequence as EquipHeroItemWeapon, using the accessory inventory list and the
	/// "Accessory" icon name.
	/// </summary>
	public void EquipHeroItemAccessory(int itemIndex)
	{
		XmlData.XmlItem wornItem = default(XmlData.XmlItem);
		if (UserData.Instance.myHeroes[this.selectedHeroIndex].accessory.atlasName != null && UserData.Instance.myHeroes[this.selectedHeroIndex].accessory.atlasName != string.Empty)
		{
			wornItem = UserData.Instance.myHeroes[this.selectedHeroIndex].accessory;
		}
		else
		{
			wornItem.itemName = "0";
		}
		CharacterData.SetAccessoryItem(UserData.Instance.myHeroes[this.selectedHeroIndex], UserData.Instance.invenItemAccessory[itemIndex]);
		UserData.Instance.UserRemoveItemAccessoryFromInven(itemIndex);
		if (wornItem.itemName != "0")
		{
			UserData.Instance.UserAddItemAccessoryToInven(wornItem, false);
			UserData.Instance.UserInvenAccessorySort();
		}
		if (Utility.FindGameObject(this.weredGO, "Accessory") != null)
		{
			UnityEngine.Object.Destroy(Utility.FindGameObject(this.weredGO, "Accessory"));
		}
		this.CreateItemIcon(this.sprHeroDataAccessoryItem, UserData.Instance.myHeroes[this.selectedHeroIndex].accessory, "Accessory");
		this.sprHeroDataAccessoryLevel.GetComponent<UISysFontLabel>().Text = "GRADE +" + UserData.Instance.myHeroes[this.selectedHeroIndex].accessory.itemLevel;
		this.sprHeroDataAccessoryLevel.GetComponent<UISysFontLabel>().MakePixelPerfect();
		for (int i = 0; i < Xmls.Instance.accessoryInfos.Length; i++)
		{
			if (Xmls.Instance.accessoryInfos[i].spriteName == UserData.Instance.myHeroes[this.selectedHeroIndex].accessory.spriteName)
			{
				this.sprHeroDataAccessoryName.GetComponent<UISysFontLabel>().Text = Xmls.Instance.accessoryInfos[i].itemName;
				break;
			}
		}
		this.sprHeroDataAccessoryName.GetComponent<UISysFontLabel>().MakePixelPerfect();
		this.RefreshCharacterDatas();
		QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Item_Equip);
	}

	/// <summary>
	/// Same as UnEquipHeroItemWeapon for the accessory slot.
	/// </summary>
	public void UnEquipHeroItemAccessory()
	{
		XmlData.XmlItem wornItem = default(XmlData.XmlItem);
		if (UserData.Instance.myHeroes[this.selectedHeroIndex].accessory.atlasName != null && UserData.Instance.myHeroes[this.selectedHeroIndex].accessory.atlasName != string.Empty)
		{
			wornItem = UserData.Instance.myHeroes[this.selectedHeroIndex].accessory;
		}
		else
		{
			wornItem.itemName = "0";
		}
		XmlData.XmlItem equipAccessory = default(XmlData.XmlItem);
		equipAccessory.itemName = "0";
		CharacterData.SetAccessoryItem(UserData.Instance.myHeroes[this.selectedHeroIndex], equipAccessory);
		if (wornItem.itemName != "0")
		{
			UserData.Instance.UserAddItemAccessoryToInven(wornItem, false);
			UserData.Instance.UserInvenAccessorySort();
		}
		if (Utility.FindGameObject(this.weredGO, "Accessory") != null)
		{
			UnityEngine.Object.Destroy(Utility.FindGameObject(this.weredGO, "Accessory"));
		}
		this.sprHeroDataAccessoryLevel.GetComponent<UISysFontLabel>().Text = string.Empty;
		this.sprHeroDataAccessoryLevel.GetComponent<UISysFontLabel>().MakePixelPerfect();
		this.sprHeroDataAccessoryName.GetComponent<UISysFontLabel>().Text = string.Empty;
		this.sprHeroDataAccessoryName.GetComponent<UISysFontLabel>().MakePixelPerfect();
		this.RefreshCharacterDatas();
	}

	/// <summary>
	/// The card name is the hero index ("7" gives 7). int.Parse throws on any other name, so only
	/// cards built by InitHeroCards should route here. The selection is stored before the mode
	/// check, so it changes even when the click is then refused.
	/// </summary>
	private void ScrollCardClicked(GameObject sender)
	{
		int heroIndex = int.Parse(sender.name);
		Debug.Log(string.Concat(new object[]
		{
			"Card Name : ",
			sender.name,
			", idx=",
			heroIndex
		}));
		this.selectedHeroIndex = heroIndex;
		// In ListSelect mode a hero in training is refused with an alert. Otherwise the index goes
		// to the action target, and the detail view does not open.
		if (this.heroUIMod == UnitMenuHeroManager.HeroUIMod.ListSelect)
		{
			if (UserData.Instance.myHeroes[this.selectedHeroIndex].training)
			{
				Strings.ShowPopupAlertMsg(base.gameObject, MsgId.MsgHeroAlreadyTraining);
				this.mapUIMgr.PlaySound(MapSound.EFT_018_ERROR);
				return;
			}
			// SendMessage needs a HeroListClicked method on the target. By default Unity logs an
			// error when no receiver is found.
			if (this.heroUIActionTarget != null && this.heroUIActionTarget.name != "MedicalMenu")
			{
				this.heroUIActionTarget.SendMessage("HeroListClicked", this.selectedHeroIndex);
			}
			if (this.mapUIMgr != null)
			{
				this.mapUIMgr.PlaySound(MapSound.EFT_016_BUTTON);
				return;
			}
		}
		else
		{
			this.SelectedCard(heroIndex);
			this.mapUIMgr.PlaySound(MapSound.EFT_016_BUTTON);
		}
	}

	/// <summary>
	/// Opens the details whatever heroUIMod is and without the training check. Inside BattleMenu it
	/// also hides the battle bottom tab.
	/// </summary>
	public void ScrollCardInfoClicked(GameObject sender)
	{
		int heroIndex = int.Parse(sender.transform.parent.name);
		Debug.Log(string.Concat(new object[]
		{
			"----0Card Name : ",
			sender.transform.parent.name,
			", idx=",
			heroIndex
		}));
		this.SelectedCard(heroIndex);
		this.mapUIMgr.PlaySound(MapSound.EFT_016_BUTTON);
		GameObject battleMenu = GameObject.Find("BattleMenu");
		if (battleMenu != null)
		{
			battleMenu.GetComponent<BattleMenuManager>().SetHideBattleBottomTab();
		}
	}

	/// <summary>
	/// The order matters. Selected mode shows the data panels and checks the Status tab, SetTabView
	/// then closes the popups, and the slots, skills and stats are filled last from the new index.
	/// selectedTabView is left unchanged.
	/// </summary>
	public void SelectedCard(int index)
	{
		this.selectedHeroIndex = index;
		this.SetHeroUIMode(UnitMenuHeroManager.HeroUIMod.Selected);
		this.SetTabView(UnitMenuHeroManager.TabView.Status);
		this.SetHeroItem();
		this.SetHeroSkillActive();
		this.SetHeroSkillPassive();
		this.RefreshCharacterDatas();
	}

	/// <summary>
	/// Validates a sale of the card's hero in this order: not training, nothing equipped in any of
	/// the four slots, not trading. It then asks for confirmation showing the price. The sale
	/// itself runs in PopupSelectBtnClicked when MsgSaleHero is confirmed.
	/// </summary>
	public void SaleHeroClicked(GameObject sender)
	{
		int heroIndex = int.Parse(sender.transform.parent.parent.parent.name);
		Debug.Log(string.Concat(new object[]
		{
			"Card Name : ",
			sender.name,
			", idx=",
			heroIndex
		}));
		this.selectedHeroIndex = heroIndex;
		if (UserData.Instance.myHeroes[this.selectedHeroIndex].training)
		{
			Strings.ShowPopupAlertMsg(base.gameObject, MsgId.MsgHeroAlreadyTraining);
			if (this.mapUIMgr != null)
			{
				this.mapUIMgr.PlaySound(MapSound.EFT_018_ERROR);
			}
			return;
		}
		if ((UserData.Instance.myHeroes[this.selectedHeroIndex].weapon.atlasName != null && UserData.Instance.myHeroes[this.selectedHeroIndex].weapon.atlasName != string.Empty) || (UserData.Instance.myHeroes[this.selectedHeroIndex].head.atlasName != null && UserData.Instance.myHeroes[this.selectedHeroIndex].head.atlasName != string.Empty) || (UserData.Instance.myHeroes[this.selectedHeroIndex].armor.atlasName != null && UserData.Instance.myHeroes[this.selectedHeroIndex].armor.atlasName != string.Empty) || (UserData.Instance.myHeroes[this.selectedHeroIndex].accessory.atlasName != null && UserData.Instance.myHeroes[this.selectedHeroIndex].accessory.atlasName != string.Empty))
		{
			Strings.ShowPopupAlertMsg(base.gameObject, MsgId.MsgHeroSaleExistItem);
			if (this.mapUIMgr != null)
			{
				this.mapUIMgr.PlaySound(MapSound.EFT_018_ERROR);
			}
			return;
		}
		if (UserData.Instance.myHeroes[this.selectedHeroIndex].trading)
		{
			Strings.ShowPopupAlertMsg(base.gameObject, MsgId.MsgTradeNotice);
			if (this.mapUIMgr != null)
			{
				this.mapUIMgr.PlaySound(MapSound.EFT_018_ERROR);
			}
			return;
		}
		// The confirm branch recomputes the same GetPrice(level, grade), so the shown price and
		// the gold paid match.
		string priceText = Utility.ReturnCommaNum(CharacterData.GetPrice(UserData.Instance.myHeroes[this.selectedHeroIndex].level, UserData.Instance.myHeroes[this.selectedHeroIndex].grade), false);
		this.sb.Remove(0, this.sb.Length);
		this.sb.Append(priceText);
		Strings.ShowPopupSelectMsg(base.gameObject, MsgId.MsgSaleHero, this.sb);
		if (this.mapUIMgr != null)
		{
			this.mapUIMgr.PlaySound(MapSound.EFT_016_BUTTON);
		}
	}

	/// <summary>
	/// Switches the three layouts. List shows the list and sort tab, hides the data panels and both
	/// tab bars, and sets the hero title. Selected hides the list, shows the data panels, checks
	/// the Status tab and shows only its arrow. ListSelect is like List but leaves the unit and
	/// data tab bars as they are. Both list modes renumber the state tags once a grid exists.
	/// </summary>
	public void SetHeroUIMode(UnitMenuHeroManager.HeroUIMod hero_ui_mod)
	{
		this.heroUIMod = hero_ui_mod;
		Debug.Log("heroUIMod=" + this.heroUIMod);
		if (this.heroUIMod == UnitMenuHeroManager.HeroUIMod.List)
		{
			// panelHeroList stays null until the first InitHeroCards, so this check covers a mode
			// change before any list exists.
			if (this.panelHeroList != null)
			{
				this.panelHeroList.gameObject.SetActive(true);
			}
			this.panelHeroData.SetActive(false);
			this.panelUnitTab.SetActive(false);
			this.panelHeroDataTab.SetActive(false);
			this.panelHeroSortTab.SetActive(true);
			this.sprScrollTopArrowL.SetActive(false);
			this.sprScrollTopArrowR.SetActive(false);
			this.sprTitleIcon.GetComponent<UISprite>().spriteName = "ui_town_subbottonlow_hero_up";
			this.sprTitleIcon.GetComponent<UISprite>().MakePixelPerfect();
			this.sprTitleFont.GetComponent<UISprite>().spriteName = "ui_unit_titlefont_hero";
			this.sprTitleFont.GetComponent<UISprite>().MakePixelPerfect();
			if (this.rootScrollGrid != null)
			{
				this.UpdateHeroListStateTag();
			}
		}
		else if (this.heroUIMod == UnitMenuHeroManager.HeroUIMod.Selected)
		{
			if (this.panelHeroList != null)
			{
				this.panelHeroList.gameObject.SetActive(false);
			}
			this.panelHeroData.SetActive(true);
			this.panelHeroDataTab.SetActive(true);
			this.panelHeroSortTab.SetActive(false);
			GameObject tab1Status = Utility.FindGameObject(this.panelHeroDataTab, "Tab1Status");
			tab1Status.GetComponent<UICheckbox>().isChecked = true;
			Utility.FindGameObject(this.panelHeroDataTab, "Tab1StatusArrow").SetActive(true);
			Utility.FindGameObject(this.panelHeroDataTab, "Tab2ItemArrow").SetActive(false);
			Utility.FindGameObject(this.panelHeroDataTab, "Tab3SkillArrow").SetActive(false);
			this.sprScrollTopArrowL.SetActive(false);
			this.sprScrollTopArrowR.SetActive(false);
			this.sprTitleIcon.GetComponent<UISprite>().spriteName = "ui_unit_titleicon_heroinfo";
			this.sprTitleIcon.GetComponent<UISprite>().MakePixelPerfect();
			this.sprTitleFont.GetComponent<UISprite>().spriteName = "ui_unit_titlefont_heroinfo";
			this.sprTitleFont.GetComponent<UISprite>().MakePixelPerfect();
		}
		else
		{
			if (this.panelHeroList != null)
			{
				this.panelHeroList.gameObject.SetActive(true);
			}
			this.panelHeroData.SetActive(false);
			this.panelHeroSortTab.SetActive(true);
			this.sprScrollTopArrowL.SetActive(false);
			this.sprScrollTopArrowR.SetActive(false);
			this.sprTitleIcon.GetComponent<UISprite>().spriteName = "ui_town_subbottonlow_hero_up";
			this.sprTitleIcon.GetComponent<UISprite>().MakePixelPerfect();
			this.sprTitleFont.GetComponent<UISprite>().spriteName = "ui_unit_titlefont_hero";
			this.sprTitleFont.GetComponent<UISprite>().MakePixelPerfect();
			if (this.rootScrollGrid != null)
			{
				this.UpdateHeroListStateTag();
			}
		}
	}

	/// <summary>
	/// Hides both bottom tab bars without changing the mode.
	/// </summary>
	public void SetHideBottomUI()
	{
		this.panelHeroDataTab.SetActive(false);
		this.panelHeroSortTab.SetActive(false);
	}

	/// <summary>
	/// Looks up the star shop entry whose no is 30. If none exists, the click does nothing, not
	/// even a sound. If its price is above the player's stars, the no-star popup opens. If
	/// userHeroSlotPack is 50 or more, an alert names the item. Otherwise a confirmation carries
	/// the formatted price and the explanation joined by '|'.
	/// </summary>
	private void HeroPlusClicked(GameObject sender)
	{
		int slotPackIndex = -1;
		for (int i = 0; i < Xmls.Instance.starShop.Length; i++)
		{
			if (Xmls.Instance.starShop[i].no == 30)
			{
				slotPackIndex = i;
				break;
			}
		}
		if (slotPackIndex != -1)
		{
			if ((int)Xmls.Instance.starShop[slotPackIndex].price > UserData.Instance.getUserStar())
			{
				Strings.ShowPopupSelectMsg(base.gameObject, MsgId.MsgNoStar);
				this.mapUIMgr.PlaySound(MapSound.EFT_018_ERROR);
			}
			else if (UserData.Instance.userHeroSlotPack >= 50)
			{
				this.sb.Remove(0, this.sb.Length);
				this.sb.Append(Xmls.Instance.starShop[slotPackIndex].name);
				Strings.ShowPopupAlertMsg(base.gameObject, MsgId.MsgCannotBuySlotpackItem, this.sb);
				this.mapUIMgr.PlaySound(MapSound.EFT_016_BUTTON);
			}
			else
			{
				this.sb.Remove(0, this.sb.Length);
				this.sb.AppendFormat("{0}|{1}", Utility.GetMoneyFormatString((int)Xmls.Instance.starShop[slotPackIndex].price), Xmls.Instance.starShop[slotPackIndex].explainText);
				Strings.ShowPopupSelectMsg(base.gameObject, MsgId.MsgHeroSlotPlus, this.sb);
				this.mapUIMgr.PlaySound(MapSound.EFT_016_BUTTON);
			}
		}
	}

	/// <summary>
	/// Lets other code leave sale mode and redraw the sale button and the count label.
	/// </summary>
	public void CloseSaleMode()
	{
		this.isHeroSaleMode = false;
		this.UpdateHeroSaleButton();
		this.UpdateHeroNum();
	}

	/// <summary>
	/// Flips sale mode, then redraws the button and the existing cards.
	/// </summary>
	private void HeroSaleModeClicked(GameObject sender)
	{
		if (this.isHeroSaleMode)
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
	/// Swaps the sale button's sprites for the current mode, then visits every UIPanel named
	/// "GuidePanel" under the grid. A card holds a hero when its SprTypeBg is active, since
	/// InitHeroCards deactivates it on empty and padding cards. Hero cards show either the
	/// SalePanel or the bars, and empty cards keep all three hidden.
	/// </summary>
	public void UpdateHeroSaleButton()
	{
		if (this.rootScrollGrid == null)
		{
			return;
		}
		UIImageButton saleButton = this.btnHeroSale.GetComponent<UIImageButton>();
		if (this.isHeroSaleMode)
		{
			saleButton.normalSprite = "ui_unit_rowtap_button_hero_on";
			saleButton.hoverSprite = "ui_unit_rowtap_button_hero_on";
			saleButton.pressedSprite = "ui_unit_rowtap_button_hero_off";
			GameObject background = Utility.FindGameObject(this.btnHeroSale, "Background");
			background.GetComponent<UISprite>().spriteName = "ui_unit_rowtap_button_hero_on";
			background.GetComponent<UISprite>().MakePixelPerfect();
			// GetComponentsInChildren skips inactive panels by default, so cards whose GuidePanel
			// is inactive are not changed.
			UIPanel[] panels = this.rootScrollGrid.GetComponentsInChildren<UIPanel>();
			for (int i = 0; i < panels.Length; i++)
			{
				UIPanel panel = panels[i];
				if (panel.gameObject.name == "GuidePanel")
				{
					if (Utility.FindGameObject(panel.gameObject.transform.parent.gameObject, "SprTypeBg").active)
					{
						Utility.FindGameObject(panel.gameObject, "SalePanel").SetActive(true);
						Utility.FindGameObject(panel.gameObject, "ProgExp").SetActive(false);
						Utility.FindGameObject(panel.gameObject, "ProgHp").SetActive(false);
					}
					else
					{
						Utility.FindGameObject(panel.gameObject, "SalePanel").SetActive(false);
						Utility.FindGameObject(panel.gameObject, "ProgExp").SetActive(false);
						Utility.FindGameObject(panel.gameObject, "ProgHp").SetActive(false);
					}
				}
			}
		}
		else
		{
			saleButton.normalSprite = "ui_unit_rowtap_button_sell_on";
			saleButton.hoverSprite = "ui_unit_rowtap_button_sell_on";
			saleButton.pressedSprite = "ui_unit_rowtap_button_sell_off";
			GameObject background = Utility.FindGameObject(this.btnHeroSale, "Background");
			background.GetComponent<UISprite>().spriteName = "ui_unit_rowtap_button_sell_on";
			background.GetComponent<UISprite>().MakePixelPerfect();
			UIPanel[] panels = this.rootScrollGrid.GetComponentsInChildren<UIPanel>();
			for (int i = 0; i < panels.Length; i++)
			{
				UIPanel panel = panels[i];
				if (panel.gameObject.name == "GuidePanel")
				{
					if (Utility.FindGameObject(panel.gameObject.transform.parent.gameObject, "SprTypeBg").active)
					{
						Utility.FindGameObject(panel.gameObject, "SalePanel").SetActive(false);
						Utility.FindGameObject(panel.gameObject, "ProgExp").SetActive(true);
						Utility.FindGameObject(panel.gameObject, "ProgHp").SetActive(true);
					}
					else
					{
						Utility.FindGameObject(panel.gameObject, "SalePanel").SetActive(false);
						Utility.FindGameObject(panel.gameObject, "ProgExp").SetActive(false);
						Utility.FindGameObject(panel.gameObject, "ProgHp").SetActive(false);
					}
				}
			}
		}
	}

	/// <summary>
	/// Shows "count.limit", for example "18.25" for 18 heroes and a limit of 25. It is skipped
	/// under MedicalMenu, where the label is not used.
	/// </summary>
	private void UpdateHeroNum()
	{
		if (GameObject.Find("MedicalMenu") == null)
		{
			UILabel heroNumLabel = this.lblHeroNum.GetComponent<UILabel>();
			heroNumLabel.text = string.Concat(new object[]
			{
				UserData.Instance.myHeroes.Count,
				".",
				UserData.Instance.GetHeroLimit()
			});
		}
	}

	private void StatusPlusBtnClicked(GameObject sender)
	{
		// A stat point is spent only when the chosen stat actually rises. atMax is set when that
		// stat is already at the MAXIMUM_STAT cap.
		if (UserData.Instance.myHeroes[this.selectedHeroIndex].statPoint > 0)
		{
			bool atMax = false;
			// A tag outside "0" to "4" matches no branch and leaves atMax false.
			if (sender.tag == "0")
			{
				if (UserData.Instance.myHeroes[this.selectedHeroIndex].str < MAXIMUM_STAT)
				{
					UserData.Instance.myHeroes[this.selectedHeroIndex].str++;
					this.SetHeroStatusSTR(UserData.Instance.myHeroes[this.selectedHeroIndex].str);
					QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_HeroStatPoint_Up);
				}
				else
				{
					atMax = true;
				}
			}
			else if (sender.tag == "1")
			{
				if (UserData.Instance.myHeroes[this.selectedHeroIndex].con < MAXIMUM_STAT)
				{
					UserData.Instance.myHeroes[this.selectedHeroIndex].con++;
					this.SetHeroStatusCON(UserData.Instance.myHeroes[this.selectedHeroIndex].con);
					QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_HeroStatPoint_Up);
				}
				else
				{
					atMax = true;
				}
			}
			else if (sender.tag == "2")
			{
				if (UserData.Instance.myHeroes[this.selectedHeroIndex].dex < MAXIMUM_STAT)
				{
					UserData.Instance.myHeroes[this.selectedHeroIndex].dex++;
					this.SetHeroStatusDEX(UserData.Instance.myHeroes[this.selectedHeroIndex].dex);
					QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_HeroStatPoint_Up);
				}
				else
				{
					atMax = true;
				}
			}
			else if (sender.tag == "3")
			{
				if (UserData.Instance.myHeroes[this.selectedHeroIndex].intel < MAXIMUM_STAT)
				{
					UserData.Instance.myHeroes[this.selectedHeroIndex].intel++;
					this.SetHeroStatusINT(UserData.Instance.myHeroes[this.selectedHeroIndex].intel);
					QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_HeroStatPoint_Up);
				}
				else
				{
					atMax = true;
				}
			}
			else if (sender.tag == "4")
			{
				if (UserData.Instance.myHeroes[this.selectedHeroIndex].wis < MAXIMUM_STAT)
				{
					UserData.Instance.myHeroes[this.selectedHeroIndex].wis++;
					this.SetHeroStatusWIS(UserData.Instance.myHeroes[this.selectedHeroIndex].wis);
					QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_HeroStatPoint_Up);
				}
				else
				{
					atMax = true;
				}
			}
			if (!atMax)
			{
				// RefreshCharacterDatas redraws all five stat labels again along with the derived
				// values.
				UserData.Instance.myHeroes[this.selectedHeroIndex].statPoint--;
				this.SetHeroStatPoint(UserData.Instance.myHeroes[this.selectedHeroIndex].statPoint);
				this.RefreshCharacterDatas();
				// Counts the stats at or above 300. Any capped stat sends achievement 63, and all
				// five capped also sends 64. Both are sent again on every later raise.
				int maxedStats = 0;
				if (UserData.Instance.myHeroes[this.selectedHeroIndex].str >= MAXIMUM_STAT)
				{
					maxedStats++;
				}
				if (UserData.Instance.myHeroes[this.selectedHeroIndex].dex >= MAXIMUM_STAT)
				{
					maxedStats++;
				}
				if (UserData.Instance.myHeroes[this.selectedHeroIndex].con >= MAXIMUM_STAT)
				{
					maxedStats++;
				}
				if (UserData.Instance.myHeroes[this.selectedHeroIndex].intel >= MAXIMUM_STAT)
				{
					maxedStats++;
				}
				if (UserData.Instance.myHeroes[this.selectedHeroIndex].wis >= MAXIMUM_STAT)
				{
					maxedStats++;
				}
				if (maxedStats > 0)
				{
					UserData.Instance.UserSendMyAchivement(63, 1);
				}
				if (maxedStats >= 5)
				{
					UserData.Instance.UserSendMyAchivement(64, 1);
				}
				// Quest actions depend on the stat total from GetUsedTotalHeroStat: 35 sends only
				// QAB_HeroStat_30, and 50 or more sends both.
				if (CharacterData.GetUsedTotalHeroStat(UserData.Instance.myHeroes[this.selectedHeroIndex]) >= 30)
				{
					QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_HeroStat_30);
					if (CharacterData.GetUsedTotalHeroStat(UserData.Instance.myHeroes[this.selectedHeroIndex]) >= 50)
					{
						QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_HeroStat_50);
					}
				}
				this.mapUIMgr.PlaySound(MapSound.EFT_016_BUTTON);
			}
			else
			{
				Strings.ShowPopupAlertMsg(base.gameObject, MsgId.MsgUnitHeroStatPointMax);
				this.mapUIMgr.PlaySound(MapSound.EFT_018_ERROR);
			}
		}
		else
		{
			Strings.ShowPopupAlertMsg(base.gameObject, MsgId.MsgUnitHeroStatPointNone);
			this.mapUIMgr.PlaySound(MapSound.EFT_018_ERROR);
		}
	}

	/// <summary>
	/// Refuses when the five stats plus unspent points reach 1500, which is 5 × MAXIMUM_STAT.
	/// Otherwise it checks the star cost and opens the MsgUnitHeroAddStatPoint confirmation, whose
	/// answer is handled in PopupSelectBtnClicked.
	/// </summary>
	private void StatPointUpBtnClicked()
	{
		Debug.Log("-----StatPointUpBtnClicked!");
		int totalStat = UserData.Instance.myHeroes[this.selectedHeroIndex].str + UserData.Instance.myHeroes[this.selectedHeroIndex].con + UserData.Instance.myHeroes[this.selectedHeroIndex].dex + UserData.Instance.myHeroes[this.selectedHeroIndex].intel + UserData.Instance.myHeroes[this.selectedHeroIndex].wis + UserData.Instance.myHeroes[this.selectedHeroIndex].statPoint;
		if (totalStat >= 1500)
		{
			Strings.ShowPopupAlertMsg(base.gameObject, MsgId.MsgNoticeMaxStat);
		}
		else if (this.STAT_UP_COST > UserData.Instance.getUserStar())
		{
			Strings.ShowPopupSelectMsg(base.gameObject, MsgId.MsgNoStar);
			this.mapUIMgr.PlaySound(MapSound.EFT_018_ERROR);
		}
		else
		{
			string[] objParams = new string[]
			{
				Utility.ReturnCommaNum(this.STAT_UP_COST, false)
			};
			if (UserData.Instance.getUserStar() >= this.STAT_UP_COST)
			{
				Strings.ShowPopupSelectMsg(base.gameObject, MsgId.MsgUnitHeroAddStatPoint, objParams);
				this.mapUIMgr.PlaySound(MapSound.EFT_016_BUTTON);
			}
			else
			{
				objParams = new string[]
				{
					Utility.ReturnCommaNum(this.STAT_UP_COST, false)
				};
				Strings.ShowPopupSelectMsg(base.gameObject, MsgId.MsgUnitHeroAddStatNone, objParams);
				this.mapUIMgr.PlaySound(MapSound.EFT_018_ERROR);
			}
		}
	}

	/// <summary>
	/// After the star check, the reset confirmation opens only when CharacterData.CheckDeaultStat
	/// reports false for the hero. Otherwise an alert is shown and nothing is charged.
	/// </summary>
	private void StatResetBtnClicked()
	{
		Debug.Log("-----StatResetBtnClicked!");
		if (this.STAT_RESET_COST > UserData.Instance.getUserStar())
		{
			Strings.ShowPopupSelectMsg(base.gameObject, MsgId.MsgNoStar);
			this.mapUIMgr.PlaySound(MapSound.EFT_018_ERROR);
		}
		else
		{
			string[] objParams = new string[]
			{
				Utility.ReturnCommaNum(this.STAT_RESET_COST, false)
			};
			if (!CharacterData.CheckDeaultStat(UserData.Instance.myHeroes[this.selectedHeroIndex]))
			{
				if (UserData.Instance.getUserStar() >= this.STAT_RESET_COST)
				{
					Strings.ShowPopupSelectMsg(base.gameObject, MsgId.MsgUnitHeroResetStat, objParams);
					this.mapUIMgr.PlaySound(MapSound.EFT_016_BUTTON);
				}
				else
				{
					objParams = new string[]
					{
						Utility.ReturnCommaNum(this.STAT_UP_COST, false)
					};
					Strings.ShowPopupSelectMsg(base.gameObject, MsgId.MsgUnitHeroResetStatNone, objParams);
					this.mapUIMgr.PlaySound(MapSound.EFT_018_ERROR);
				}
			}
			else
			{
				Strings.ShowPopupAlertMsg(base.gameObject, MsgId.MsgUnitHeroResetStatNotice);
				this.mapUIMgr.PlaySound(MapSound.EFT_018_ERROR);
			}
		}
	}

	/// <summary>
	/// Opens the item list popup for weapons and registers this GameObject as the list manager's
	/// unitMenuHero. The weapons offered are filtered by the class that GetHeroWeaponType returns
	/// for the hero's typeId. The "my item" view is turned on only when a weapon is worn.
	/// </summary>
	private void WeaponItemBtnClicked()
	{
		Debug.Log("-Weapon");
		this.ShowPopupItemList("weapon");
		this.unitMenuHeroItemListMgr = this.panelHeroItemList.GetComponent<UnitMenuHeroItemListManager>();
		this.unitMenuHeroItemListMgr.unitMenuHero = base.gameObject;
		HeroItemClass enumClass = CharacterData.GetHeroWeaponType(UserData.Instance.myHeroes[this.selectedHeroIndex].typeId);
		this.unitMenuHeroItemListMgr.InitUnitItemList(HeroItemType.Weapon, enumClass);
		if (UserData.Instance.myHeroes[this.selectedHeroIndex].weapon.atlasName == null || UserData.Instance.myHeroes[this.selectedHeroIndex].weapon.atlasName == string.Empty)
		{
			this.unitMenuHeroItemListMgr.SetMyItemInfoView(false);
		}
		else
		{
			this.unitMenuHeroItemListMgr.SetMyItemInfoView(true);
		}
		this.mapUIMgr.PlaySound(MapSound.EFT_016_BUTTON);
	}

	/// <summary>
	/// Same as the weapon handler for head items, with no class filter (HeroItemClass.None).
	/// </summary>
	private void HeadItemBtnClicked()
	{
		Debug.Log("-Head");
		this.ShowPopupItemList("head");
		this.unitMenuHeroItemListMgr = this.panelHeroItemList.GetComponent<UnitMenuHeroItemListManager>();
		this.unitMenuHeroItemListMgr.unitMenuHero = base.gameObject;
		this.unitMenuHeroItemListMgr.InitUnitItemList(HeroItemType.Head, HeroItemClass.None);
		if (UserData.Instance.myHeroes[this.selectedHeroIndex].head.atlasName == null || UserData.Instance.myHeroes[this.selectedHeroIndex].head.atlasName == string.Empty)
		{
			this.unitMenuHeroItemListMgr.SetMyItemInfoView(false);
		}
		else
		{
			this.unitMenuHeroItemListMgr.SetMyItemInfoView(true);
		}
		this.mapUIMgr.PlaySound(MapSound.EFT_016_BUTTON);
	}

	/// <summary>
	/// Same as the weapon handler for armor, filtered by GetHeroArmorType for the hero's typeId.
	/// </summary>
	private void ArmorItemBtnClicked()
	{
		Debug.Log("-Armor");
		this.ShowPopupItemList("armor");
		this.unitMenuHeroItemListMgr = this.panelHeroItemList.GetComponent<UnitMenuHeroItemListManager>();
		this.unitMenuHeroItemListMgr.unitMenuHero = base.gameObject;
		HeroItemClass enumClass = CharacterData.GetHeroArmorType(UserData.Instance.myHeroes[this.selectedHeroIndex].typeId);
		this.unitMenuHeroItemListMgr.InitUnitItemList(HeroItemType.Armor, enumClass);
		if (UserData.Instance.myHeroes[this.selectedHeroIndex].armor.atlasName == null || UserData.Instance.myHeroes[this.selectedHeroIndex].armor.atlasName == string.Empty)
		{
			this.unitMenuHeroItemListMgr.SetMyItemInfoView(false);
		}
		else
		{
			this.unitMenuHeroItemListMgr.SetMyItemInfoView(true);
		}
		this.mapUIMgr.PlaySound(MapSound.EFT_016_BUTTON);
	}

	/// <summary>
	/// Same as the weapon handler for accessories, with no class filter.
	/// </summary>
	private void AccessoryItemBtnClicked()
	{
		Debug.Log("-Accessory");
		this.ShowPopupItemList("accessory");
		this.unitMenuHeroItemListMgr = this.panelHeroItemList.GetComponent<UnitMenuHeroItemListManager>();
		this.unitMenuHeroItemListMgr.unitMenuHero = base.gameObject;
		this.unitMenuHeroItemListMgr.InitUnitItemList(HeroItemType.Accessory, HeroItemClass.None);
		if (UserData.Instance.myHeroes[this.selectedHeroIndex].accessory.atlasName == null || UserData.Instance.myHeroes[this.selectedHeroIndex].accessory.atlasName == string.Empty)
		{
			this.unitMenuHeroItemListMgr.SetMyItemInfoView(false);
		}
		else
		{
			this.unitMenuHeroItemListMgr.SetMyItemInfoView(true);
		}
		this.mapUIMgr.PlaySound(MapSound.EFT_016_BUTTON);
	}

	/// <summary>
	/// Works as a toggle. While the info popup is open, clicking any icon closes it, even a
	/// different skill's icon. While it is closed, the tag picks skillA1 to skillA3 and the popup
	/// is filled from that skill.
	/// </summary>
	private void ActiveSkillIconClicked(GameObject sender)
	{
		int index = int.Parse(sender.tag);
		Debug.Log("sender.tag=" + sender.tag);
		if (this.panelHeroSkillInfo.active)
		{
			this.HidePopupSkillInfo();
		}
		else
		{
			this.ShowPopupSkillInfo();
			this.unitMenuHeroSkillInfoMgr = this.panelHeroSkillInfo.GetComponent<UnitMenuHeroSkillInfoManager>();
			this.unitMenuHeroSkillInfoMgr.unitMenuHero = base.gameObject;
			if (index == 0)
			{
				this.unitMenuHeroSkillInfoMgr.InitUnitSkillInfo(UserData.Instance.myHeroes[this.selectedHeroIndex].skillA1);
			}
			else if (index == 1)
			{
				this.unitMenuHeroSkillInfoMgr.InitUnitSkillInfo(UserData.Instance.myHeroes[this.selectedHeroIndex].skillA2);
			}
			else if (index == 2)
			{
				this.unitMenuHeroSkillInfoMgr.InitUnitSkillInfo(UserData.Instance.myHeroes[this.selectedHeroIndex].skillA3);
			}
		}
		this.mapUIMgr.PlaySound(MapSound.EFT_016_BUTTON);
	}

	/// <summary>
	/// A raise needs a free skill point, a skill level below 10, and a hero level at or above the
	/// skill's open level from heroes[nameId * 5]. For example, with openA2 at 15 and the hero at
	/// level 12, an alert shows "15". A raise spends one point and adds one level but does not call
	/// RefreshCharacterDatas.
	/// </summary>
	private void ActiveSkillPlusClicked(GameObject sender)
	{
		int index = int.Parse(sender.tag);
		if (UserData.Instance.myHeroes[this.selectedHeroIndex].skillPoint > 0)
		{
			int nameId = UserData.Instance.myHeroes[this.selectedHeroIndex].nameId;
			bool raised = false;
			if (index == 0)
			{
				if (UserData.Instance.myHeroes[this.selectedHeroIndex].skillA1.level < MAXIMUM_SKILL)
				{
					Debug.Log("Xmls.Instance.heroes[heroNameId*5].openA1=" + Xmls.Instance.heroes[nameId * 5].openA1);
					if (UserData.Instance.myHeroes[this.selectedHeroIndex].level >= Xmls.Instance.heroes[nameId * 5].openA1)
					{
						UserData.Instance.myHeroes[this.selectedHeroIndex].skillPoint--;
						this.SetHeroSkillPoint(UserData.Instance.myHeroes[this.selectedHeroIndex].skillPoint);
						UserData.Instance.myHeroes[this.selectedHeroIndex].skillA1.level++;
						Utility.FindGameObject(this.panelSkillActive, "LblSkill1Point").GetComponent<UILabel>().text = string.Empty + UserData.Instance.myHeroes[this.selectedHeroIndex].skillA1.level;
						this.mapUIMgr.PlaySound(MapSound.EFT_016_BUTTON);
						raised = true;
					}
					else
					{
						string[] objParams = new string[]
						{
							Xmls.Instance.heroes[nameId * 5].openA1 + string.Empty
						};
						Strings.ShowPopupAlertMsg(base.gameObject, MsgId.MsgUnitHeroSkillNeedLevel, objParams);
						this.mapUIMgr.PlaySound(MapSound.EFT_018_ERROR);
					}
				}
				else
				{
					Strings.ShowPopupAlertMsg(base.gameObject, MsgId.MsgUnitHeroMaxSkillPoint);
					this.mapUIMgr.PlaySound(MapSound.EFT_018_ERROR);
				}
			}
			else if (index == 1)
			{
				if (UserData.Instance.myHeroes[this.selectedHeroIndex].skillA2.level < MAXIMUM_SKILL)
				{
					if (UserData.Instance.myHeroes[this.selectedHeroIndex].level >= Xmls.Instance.heroes[nameId * 5].openA2)
					{
						UserData.Instance.myHeroes[this.selectedHeroIndex].skillPoint--;
						this.SetHeroSkillPoint(UserData.Instance.myHeroes[this.selectedHeroIndex].skillPoint);
						UserData.Instance.myHeroes[this.selectedHeroIndex].skillA2.level++;
						Utility.FindGameObject(this.panelSkillActive, "LblSkill2Point").GetComponent<UILabel>().text = string.Empty + UserData.Instance.myHeroes[this.selectedHeroIndex].skillA2.level;
						this.mapUIMgr.PlaySound(MapSound.EFT_016_BUTTON);
						raised = true;
					}
					else
					{
						string[] objParams = new string[]
						{
							Xmls.Instance.heroes[nameId * 5].openA2 + string.Empty
						};
						Strings.ShowPopupAlertMsg(base.gameObject, MsgId.MsgUnitHeroSkillNeedLevel, objParams);
						this.mapUIMgr.PlaySound(MapSound.EFT_018_ERROR);
					}
				}
				else
				{
					Strings.ShowPopupAlertMsg(base.gameObject, MsgId.MsgUnitHeroMaxSkillPoint);
					this.mapUIMgr.PlaySound(MapSound.EFT_018_ERROR);
				}
			}
			else if (index == 2)
			{
				if (UserData.Instance.myHeroes[this.selectedHeroIndex].skillA3.level < MAXIMUM_SKILL)
				{
					if (UserData.Instance.myHeroes[this.selectedHeroIndex].level >= Xmls.Instance.heroes[nameId * 5].openA3)
					{
						UserData.Instance.myHeroes[this.selectedHeroIndex].skillPoint--;
						this.SetHeroSkillPoint(UserData.Instance.myHeroes[this.selectedHeroIndex].skillPoint);
						UserData.Instance.myHeroes[this.selectedHeroIndex].skillA3.level++;
						Utility.FindGameObject(this.panelSkillActive, "LblSkill3Point").GetComponent<UILabel>().text = string.Empty + UserData.Instance.myHeroes[this.selectedHeroIndex].skillA3.level;
						this.mapUIMgr.PlaySound(MapSound.EFT_016_BUTTON);
						raised = true;
					}
					else
					{
						string[] objParams = new string[]
						{
							Xmls.Instance.heroes[nameId * 5].openA3 + string.Empty
						};
						Strings.ShowPopupAlertMsg(base.gameObject, MsgId.MsgUnitHeroSkillNeedLevel, objParams);
						this.mapUIMgr.PlaySound(MapSound.EFT_018_ERROR);
					}
				}
				else
				{
					Strings.ShowPopupAlertMsg(base.gameObject, MsgId.MsgUnitHeroMaxSkillPoint);
					this.mapUIMgr.PlaySound(MapSound.EFT_018_ERROR);
				}
			}
			// The quest, achievement checks and full redraw run only after a successful raise,
			// which brings the fades and icon colours up to date.
			if (raised)
			{
				QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_HeroSkillPoint_Up);
				this.CheckSkillAchivements();
				this.SetHeroSkillActive();
			}
		}
		else
		{
			Strings.ShowPopupAlertMsg(base.gameObject, MsgId.MsgUnitHeroSkillPointNone);
			this.mapUIMgr.PlaySound(MapSound.EFT_018_ERROR);
			return;
		}
	}

	/// <summary>
	/// Same toggle as ActiveSkillIconClicked over the four passive skills, tags 0 to 3.
	/// </summary>
	private void PassiveSkillIconClicked(GameObject sender)
	{
		int index = int.Parse(sender.tag);
		if (this.panelHeroSkillInfo.active)
		{
			this.HidePopupSkillInfo();
		}
		else
		{
			this.ShowPopupSkillInfo();
			this.unitMenuHeroSkillInfoMgr = this.panelHeroSkillInfo.GetComponent<UnitMenuHeroSkillInfoManager>();
			this.unitMenuHeroSkillInfoMgr.unitMenuHero = base.gameObject;
			if (index == 0)
			{
				this.unitMenuHeroSkillInfoMgr.InitUnitSkillInfo(UserData.Instance.myHeroes[this.selectedHeroIndex].skillP1);
			}
			else if (index == 1)
			{
				this.unitMenuHeroSkillInfoMgr.InitUnitSkillInfo(UserData.Instance.myHeroes[this.selectedHeroIndex].skillP2);
			}
			else if (index == 2)
			{
				this.unitMenuHeroSkillInfoMgr.InitUnitSkillInfo(UserData.Instance.myHeroes[this.selectedHeroIndex].skillP3);
			}
			else if (index == 3)
			{
				this.unitMenuHeroSkillInfoMgr.InitUnitSkillInfo(UserData.Instance.myHeroes[this.selectedHeroIndex].skillP4);
			}
		}
		this.mapUIMgr.PlaySound(MapSound.EFT_016_BUTTON);
	}

	/// <summary>
	/// Same checks and spending as ActiveSkillPlusClicked for skillP1 to skillP4. Each successful
	/// passive raise also calls RefreshCharacterDatas, so the stat panel is redrawn.
	/// </summary>
	private void PassiveSkillPlusClicked(GameObject sender)
	{
		int index = int.Parse(sender.tag);
		if (UserData.Instance.myHeroes[this.selectedHeroIndex].skillPoint > 0)
		{
			int nameId = UserData.Instance.myHeroes[this.selectedHeroIndex].nameId;
			bool raised = false;
			if (index == 0)
			{
				if (UserData.Instance.myHeroes[this.selectedHeroIndex].skillP1.level < MAXIMUM_SKILL)
				{
					if (UserData.Instance.myHeroes[this.selectedHeroIndex].level >= Xmls.Instance.heroes[nameId * 5].openP1)
					{
						UserData.Instance.myHeroes[this.selectedHeroIndex].skillPoint--;
						this.SetHeroSkillPoint(UserData.Instance.myHeroes[this.selectedHeroIndex].skillPoint);
						UserData.Instance.myHeroes[this.selectedHeroIndex].skillP1.level++;
						Utility.FindGameObject(this.panelSkillPassive, "LblSkill1Point").GetComponent<UILabel>().text = string.Empty + UserData.Instance.myHeroes[this.selectedHeroIndex].skillP1.level;
						this.RefreshCharacterDatas();
						this.mapUIMgr.PlaySound(MapSound.EFT_016_BUTTON);
						raised = true;
					}
					else
					{
						string[] objParams = new string[]
						{
							Xmls.Instance.heroes[nameId * 5].openP1 + string.Empty
						};
						Strings.ShowPopupAlertMsg(base.gameObject, MsgId.MsgUnitHeroSkillNeedLevel, objParams);
						this.mapUIMgr.PlaySound(MapSound.EFT_018_ERROR);
					}
				}
				else
				{
					Strings.ShowPopupAlertMsg(base.gameObject, MsgId.MsgUnitHeroMaxSkillPoint);
					this.mapUIMgr.PlaySound(MapSound.EFT_018_ERROR);
				}
			}
			else if (index == 1)
			{
				if (UserData.Instance.myHeroes[this.selectedHeroIndex].skillP2.level < MAXIMUM_SKILL)
				{
					if (UserData.Instance.myHeroes[this.selectedHeroIndex].level >= Xmls.Instance.heroes[nameId * 5].openP2)
					{
						UserData.Instance.myHeroes[this.selectedHeroIndex].skillPoint--;
						this.SetHeroSkillPoint(UserData.Instance.myHeroes[this.selectedHeroIndex].skillPoint);
						UserData.Instance.myHeroes[this.selectedHeroIndex].skillP2.level++;
						Utility.FindGameObject(this.panelSkillPassive, "LblSkill2Point").GetComponent<UILabel>().text = string.Empty + UserData.Instance.myHeroes[this.selectedHeroIndex].skillP2.level;
						this.RefreshCharacterDatas();
						this.mapUIMgr.PlaySound(MapSound.EFT_016_BUTTON);
						raised = true;
					}
					else
					{
						string[] objParams = new string[]
						{
							Xmls.Instance.heroes[nameId * 5].openP2 + string.Empty
						};
						Strings.ShowPopupAlertMsg(base.gameObject, MsgId.MsgUnitHeroSkillNeedLevel, objParams);
						this.mapUIMgr.PlaySound(MapSound.EFT_018_ERROR);
					}
				}
				else
				{
					Strings.ShowPopupAlertMsg(base.gameObject, MsgId.MsgUnitHeroMaxSkillPoint);
					this.mapUIMgr.PlaySound(MapSound.EFT_018_ERROR);
				}
			}
			else if (index == 2)
			{
				if (UserData.Instance.myHeroes[this.selectedHeroIndex].skillP3.level < MAXIMUM_SKILL)
				{
					if (UserData.Instance.myHeroes[this.selectedHeroIndex].level >= Xmls.Instance.heroes[nameId * 5].openP3)
					{
						UserData.Instance.myHeroes[this.selectedHeroIndex].skillPoint--;
						this.SetHeroSkillPoint(UserData.Instance.myHeroes[this.selectedHeroIndex].skillPoint);
						UserData.Instance.myHeroes[this.selectedHeroIndex].skillP3.level++;
						Utility.FindGameObject(this.panelSkillPassive, "LblSkill3Point").GetComponent<UILabel>().text = string.Empty + UserData.Instance.myHeroes[this.selectedHeroIndex].skillP3.level;
						this.RefreshCharacterDatas();
						this.mapUIMgr.PlaySound(MapSound.EFT_016_BUTTON);
						raised = true;
					}
					else
					{
						string[] objParams = new string[]
						{
							Xmls.Instance.heroes[nameId * 5].openP3 + string.Empty
						};
						Strings.ShowPopupAlertMsg(base.gameObject, MsgId.MsgUnitHeroSkillNeedLevel, objParams);
						this.mapUIMgr.PlaySound(MapSound.EFT_018_ERROR);
					}
				}
				else
				{
					Strings.ShowPopupAlertMsg(base.gameObject, MsgId.MsgUnitHeroMaxSkillPoint);
					this.mapUIMgr.PlaySound(MapSound.EFT_018_ERROR);
				}
			}
			else if (index == 3)
			{
				if (UserData.Instance.myHeroes[this.selectedHeroIndex].skillP4.level < MAXIMUM_SKILL)
				{
					if (UserData.Instance.myHeroes[this.selectedHeroIndex].level >= Xmls.Instance.heroes[nameId * 5].openP4)
					{
						UserData.Instance.myHeroes[this.selectedHeroIndex].skillPoint--;
						this.SetHeroSkillPoint(UserData.Instance.myHeroes[this.selectedHeroIndex].skillPoint);
						UserData.Instance.myHeroes[this.selectedHeroIndex].skillP4.level++;
						Utility.FindGameObject(this.panelSkillPassive, "LblSkill4Point").GetComponent<UILabel>().text = string.Empty + UserData.Instance.myHeroes[this.selectedHeroIndex].skillP4.level;
						this.RefreshCharacterDatas();
						this.mapUIMgr.PlaySound(MapSound.EFT_016_BUTTON);
						raised = true;
					}
					else
					{
						string[] objParams = new string[]
						{
							Xmls.Instance.heroes[nameId * 5].openP4 + string.Empty
						};
						Strings.ShowPopupAlertMsg(base.gameObject, MsgId.MsgUnitHeroSkillNeedLevel, objParams);
						this.mapUIMgr.PlaySound(MapSound.EFT_018_ERROR);
					}
				}
				else
				{
					Strings.ShowPopupAlertMsg(base.gameObject, MsgId.MsgUnitHeroMaxSkillPoint);
					this.mapUIMgr.PlaySound(MapSound.EFT_018_ERROR);
				}
			}
			if (raised)
			{
				QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_HeroSkillPoint_Up);
				this.CheckSkillAchivements();
				this.SetHeroSkillPassive();
			}
		}
		else
		{
			Strings.ShowPopupAlertMsg(base.gameObject, MsgId.MsgUnitHeroSkillPointNone);
			this.mapUIMgr.PlaySound(MapSound.EFT_018_ERROR);
			return;
		}
	}

	/// <summary>
	/// Counts the selected hero's skills at level 10 or more. Any capped skill sends achievement
	/// 65, and all seven sends 66. It then scans all heroes and sends 67 as soon as a third hero's
	/// ReturnLimitSkillPoint reaches 20. Every call sends these again when the conditions still
	/// hold.
	/// </summary>
	private void CheckSkillAchivements()
	{
		int maxedSkills = 0;
		if (UserData.Instance.myHeroes[this.selectedHeroIndex].skillA1.level >= MAXIMUM_SKILL)
		{
			maxedSkills++;
		}
		if (UserData.Instance.myHeroes[this.selectedHeroIndex].skillA2.level >= MAXIMUM_SKILL)
		{
			maxedSkills++;
		}
		if (UserData.Instance.myHeroes[this.selectedHeroIndex].skillA3.level >= MAXIMUM_SKILL)
		{
			maxedSkills++;
		}
		if (UserData.Instance.myHeroes[this.selectedHeroIndex].skillP1.level >= MAXIMUM_SKILL)
		{
			maxedSkills++;
		}
		if (UserData.Instance.myHeroes[this.selectedHeroIndex].skillP2.level >= MAXIMUM_SKILL)
		{
			maxedSkills++;
		}
		if (UserData.Instance.myHeroes[this.selectedHeroIndex].skillP3.level >= MAXIMUM_SKILL)
		{
			maxedSkills++;
		}
		if (UserData.Instance.myHeroes[this.selectedHeroIndex].skillP4.level >= MAXIMUM_SKILL)
		{
			maxedSkills++;
		}
		if (maxedSkills > 0)
		{
			UserData.Instance.UserSendMyAchivement(65, 1);
		}
		if (maxedSkills >= 7)
		{
			UserData.Instance.UserSendMyAchivement(66, 1);
		}
		int skilledHeroes = 0;
		for (int i = 0; i < UserData.Instance.myHeroes.Count; i++)
		{
			if (CharacterData.ReturnLimitSkillPoint(UserData.Instance.myHeroes[i]) >= 20)
			{
				skilledHeroes++;
				if (skilledHeroes >= 3)
				{
					UserData.Instance.UserSendMyAchivement(67, 1);
					break;
				}
			}
		}
	}

	/// <summary>
	/// After the star check, the confirmation opens only while the hero's ReturnLimitSkillPoint is
	/// below 18. At the limit an alert shows "18" and nothing is charged.
	/// </summary>
	private void SkillPointUpClicked()
	{
		Debug.Log("--SkillPointUpClicked");
		if (this.SKILL_UP_COST > UserData.Instance.getUserStar())
		{
			Strings.ShowPopupSelectMsg(base.gameObject, MsgId.MsgNoStar);
			this.mapUIMgr.PlaySound(MapSound.EFT_018_ERROR);
		}
		else
		{
			string[] objParams = new string[1];
			int limitSkillPoint = CharacterData.ReturnLimitSkillPoint(UserData.Instance.myHeroes[this.selectedHeroIndex]);
			if (limitSkillPoint < this.SKILL_UP_MAX)
			{
				if (UserData.Instance.getUserStar() >= this.SKILL_UP_COST)
				{
					objParams[0] = Utility.ReturnCommaNum(this.SKILL_UP_COST, false);
					Strings.ShowPopupSelectMsg(base.gameObject, MsgId.MsgUnitHeroAddSkillPoint, objParams);
					this.mapUIMgr.PlaySound(MapSound.EFT_016_BUTTON);
				}
				else
				{
					objParams = new string[1];
					objParams[0] = Utility.ReturnCommaNum(this.STAT_UP_COST, false);
					Strings.ShowPopupSelectMsg(base.gameObject, MsgId.MsgUnitHeroAddSkillNone, objParams);
					this.mapUIMgr.PlaySound(MapSound.EFT_018_ERROR);
				}
			}
			else
			{
				objParams[0] = string.Concat(new object[]
				{
					this.SKILL_UP_MAX,
					string.Empty
				});
				Strings.ShowPopupAlertMsg(base.gameObject, MsgId.MsgUnitHeroAddSkillLimit, objParams);
				this.mapUIMgr.PlaySound(MapSound.EFT_018_ERROR);
			}
		}
	}

	/// <summary>
	/// After the star check, the reset confirmation opens only when CharacterData.CheckDefaultSkill
	/// reports false. Otherwise an alert is shown.
	/// </summary>
	private void SkillPointResetClicked()
	{
		Debug.Log("--SkillPointResetClicked");
		if (this.SKILL_RESET_COST > UserData.Instance.getUserStar())
		{
			Strings.ShowPopupSelectMsg(base.gameObject, MsgId.MsgNoStar);
			this.mapUIMgr.PlaySound(MapSound.EFT_018_ERROR);
		}
		else
		{
			string[] objParams = new string[1];
			objParams[0] = Utility.ReturnCommaNum(this.SKILL_RESET_COST, false);
			if (!CharacterData.CheckDefaultSkill(UserData.Instance.myHeroes[this.selectedHeroIndex]))
			{
				if (UserData.Instance.getUserStar() >= this.SKILL_RESET_COST)
				{
					Strings.ShowPopupSelectMsg(base.gameObject, MsgId.MsgUnitHeroResetSkill, objParams);
					this.mapUIMgr.PlaySound(MapSound.EFT_016_BUTTON);
				}
				else
				{
					objParams = new string[1];
					objParams[0] = Utility.ReturnCommaNum(this.STAT_UP_COST, false);
					Strings.ShowPopupSelectMsg(base.gameObject, MsgId.MsgUnitHeroResetSkillNone, objParams);
					this.mapUIMgr.PlaySound(MapSound.EFT_018_ERROR);
				}
			}
			else
			{
				Strings.ShowPopupAlertMsg(base.gameObject, MsgId.MsgUnitHeroResetSkillNotice);
				this.mapUIMgr.PlaySound(MapSound.EFT_018_ERROR);
			}
		}
	}

	/// <summary>
	/// Handles the reply to the sale save, a '|'-separated string. On success the hero is already
	/// gone from the local list, so the grid is rebuilt and the count updated, and the gold change
	/// is logged as before = gold − price, change = price, after = gold. For example, 10,500 gold
	/// after a 500 sale logs 10,000, +500, 10,500. The string "error" opens the retry popup.
	/// </summary>
	public void CallbackCmd010SaleHero(string code_str)
	{
		if (!(code_str == "error"))
		{
			string[] reply = code_str.Split(new char[]
			{
				'|'
			});
			// Server result codes: "1" success, so the list is rebuilt; "9" forced quit; "-1" a
			// message from the server in reply[1]; anything else offers a retry.
			if (reply[0].Trim() == "1")
			{
				this.InitHeroCards(this.curListType);
				this.UpdateHeroNum();
				NetworkManager.CMD028(AppGlobals.HUB_USER_ID, UserData.Instance.getUserLevel(), (int)UserData.Instance.userExp, NetworkManager.ACT_ID_SALEHERO, NetLog.Init(NetLogId.SaleHero), 0, "None", NetworkManager.ASSET_GOLD, NetLog.Init(NetLogId.Gold), UserData.Instance.getUserGold() - this.sellHeroPrice, this.sellHeroPrice, UserData.Instance.getUserGold(), NetworkManager.CODE_DEFALT, null, string.Empty, false);
			}
			else if (reply[0].Trim() == "9")
			{
				this.OpenPopLoginQuitCmd010();
			}
			else if (reply[0].Trim() == "-1")
			{
				// The "-1" case expects a second '|' field that holds the message.
				this.OpenAlertPopFreeMsg(reply[1].Trim());
			}
			else
			{
				Debug.Log("callback cmd010 fail");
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
	/// Confirming this popup resends the save and declining quits the application, both in
	/// PopupSelectBtnClicked.
	/// </summary>
	public void OpenPopSelectMsgNetErrorCmd010()
	{
		Strings.ShowPopupSelectMsg(base.gameObject, MsgId.MsgNetErrorCmd010);
		this.mapUIMgr.PlaySound(MapSound.EFT_018_ERROR);
	}

	/// <summary>
	/// Dismissing this alert quits the application, in PopupAlertBtnClicked.
	/// </summary>
	public void OpenPopLoginQuitCmd010()
	{
		Strings.ShowPopupAlertMsg(base.gameObject, MsgId.MsgLoginQuitCmd010);
		this.mapUIMgr.PlaySound(MapSound.EFT_018_ERROR);
	}

	/// <summary>
	/// Turns each '^' into a line break, so "A^B^C" becomes "A\nB\nC". The alert uses MsgFreeMsg,
	/// and dismissing it quits the application.
	/// </summary>
	public void OpenAlertPopFreeMsg(string block_ment)
	{
		string[] lines = block_ment.Split(new char[]
		{
			'^'
		});
		this.sb.Remove(0, this.sb.Length);
		string message = string.Empty;
		if (lines.Length > 0)
		{
			message = lines[0];
			for (int i = 0; i < lines.Length - 1; i++)
			{
				message = message + "\n" + lines[i + 1];
			}
			this.sb.Append(message);
		}
		else
		{
			this.sb.Append(block_ment);
		}
		Strings.ShowPopupAlertMsg(base.gameObject, MsgId.MsgFreeMsg, this.sb);
	}

	/// <summary>
	/// Handles every confirmation popup this object opened. The popup manager sits on the sender's
	/// parent. Actions run only for the button tagged "0", and other buttons just close the popup.
	/// Each paid action records the star balance before and after before it spends, then logs them
	/// through CMD028.
	/// </summary>
	public void PopupSelectBtnClicked(GameObject sender)
	{
		PopupSelectManager popup = sender.transform.parent.gameObject.GetComponent<PopupSelectManager>();
		if (popup.msgId == MsgId.MsgUnitHeroAddStatPoint)
		{
			if (sender.tag == "0")
			{
				// Example: 35 stars and a cost of 10 log 35, -10, 25, and the hero gains
				// STAT_UP_ADD (2) points.
				int userStar = UserData.Instance.getUserStar();
				int starChange = -this.STAT_UP_COST;
				int starAfter = userStar + starChange;
				UserData.Instance.myHeroes[this.selectedHeroIndex].statPoint += this.STAT_UP_ADD;
				this.SetHeroStatPoint(UserData.Instance.myHeroes[this.selectedHeroIndex].statPoint);
				UserData.Instance.UserStarChange(-this.STAT_UP_COST);
				NetworkManager.CMD028(AppGlobals.HUB_USER_ID, UserData.Instance.getUserLevel(), (int)UserData.Instance.userExp, NetworkManager.ACT_ID_STATUP_COST, NetLog.Init(NetLogId.StatUpCost), 0, "None", NetworkManager.ASSET_STAR, NetLog.Init(NetLogId.Star), userStar, starChange, starAfter, NetworkManager.CODE_DEFALT, null, string.Empty, false);
			}
		}
		else if (popup.msgId == MsgId.MsgUnitHeroResetStat)
		{
			if (sender.tag == "0")
			{
				int userStar = UserData.Instance.getUserStar();
				int starChange = -this.STAT_RESET_COST;
				int starAfter = userStar + starChange;
				// The hero is reset first so that the labels below show the restored values.
				CharacterData.ResetHeroStatPoint(UserData.Instance.myHeroes[this.selectedHeroIndex]);
				this.SetHeroStatPoint(UserData.Instance.myHeroes[this.selectedHeroIndex].statPoint);
				this.SetHeroStatusSTR(UserData.Instance.myHeroes[this.selectedHeroIndex].str);
				this.SetHeroStatusCON(UserData.Instance.myHeroes[this.selectedHeroIndex].con);
				this.SetHeroStatusDEX(UserData.Instance.myHeroes[this.selectedHeroIndex].dex);
				this.SetHeroStatusINT(UserData.Instance.myHeroes[this.selectedHeroIndex].intel);
				this.SetHeroStatusWIS(UserData.Instance.myHeroes[this.selectedHeroIndex].wis);
				UserData.Instance.UserStarChange(-this.STAT_RESET_COST);
				this.RefreshCharacterDatas();
				NetworkManager.CMD028(AppGlobals.HUB_USER_ID, UserData.Instance.getUserLevel(), (int)UserData.Instance.userExp, NetworkManager.ACT_ID_STATRESET_COST, NetLog.Init(NetLogId.StatResetCost), 0, "None", NetworkManager.ASSET_STAR, NetLog.Init(NetLogId.Star), userStar, starChange, starAfter, NetworkManager.CODE_DEFALT, null, string.Empty, false);
			}
		}
		else if (popup.msgId == MsgId.MsgUnitHeroAddSkillPoint)
		{
			if (sender.tag == "0")
			{
				int userStar = UserData.Instance.getUserStar();
				int starChange = -this.SKILL_UP_COST;
				int starAfter = userStar + starChange;
				// A skill point purchase adds one point, while a stat purchase adds two.
				UserData.Instance.myHeroes[this.selectedHeroIndex].skillPoint++;
				this.SetHeroSkillPoint(UserData.Instance.myHeroes[this.selectedHeroIndex].skillPoint);
				UserData.Instance.UserStarChange(-this.SKILL_UP_COST);
				NetworkManager.CMD028(AppGlobals.HUB_USER_ID, UserData.Instance.getUserLevel(), (int)UserData.Instance.userExp, NetworkManager.ACT_ID_SKILLUP_COST, NetLog.Init(NetLogId.SkillUpCost), 0, "None", NetworkManager.ASSET_STAR, NetLog.Init(NetLogId.Star), userStar, starChange, starAfter, NetworkManager.CODE_DEFALT, null, string.Empty, false);
			}
		}
		else if (popup.msgId == MsgId.MsgUnitHeroResetSkill)
		{
			if (sender.tag == "0")
			{
				int userStar = UserData.Instance.getUserStar();
				int starChange = -this.SKILL_RESET_COST;
				int starAfter = userStar + starChange;
				// Only the seven level labels are rewritten here. The icon colours and plus button
				// fades stay as they were until the skill methods run again.
				CharacterData.ResetHeroSkillPoint(UserData.Instance.myHeroes[this.selectedHeroIndex]);
				this.SetHeroSkillPoint(UserData.Instance.myHeroes[this.selectedHeroIndex].skillPoint);
				Utility.FindGameObject(this.panelSkillActive, "LblSkill1Point").GetComponent<UILabel>().text = string.Empty + UserData.Instance.myHeroes[this.selectedHeroIndex].skillA1.level;
				Utility.FindGameObject(this.panelSkillActive, "LblSkill2Point").GetComponent<UILabel>().text = string.Empty + UserData.Instance.myHeroes[this.selectedHeroIndex].skillA2.level;
				Utility.FindGameObject(this.panelSkillActive, "LblSkill3Point").GetComponent<UILabel>().text = string.Empty + UserData.Instance.myHeroes[this.selectedHeroIndex].skillA3.level;
				Utility.FindGameObject(this.panelSkillPassive, "LblSkill1Point").GetComponent<UILabel>().text = string.Empty + UserData.Instance.myHeroes[this.selectedHeroIndex].skillP1.level;
				Utility.FindGameObject(this.panelSkillPassive, "LblSkill2Point").GetComponent<UILabel>().text = string.Empty + UserData.Instance.myHeroes[this.selectedHeroIndex].skillP2.level;
				Utility.FindGameObject(this.panelSkillPassive, "LblSkill3Point").GetComponent<UILabel>().text = string.Empty + UserData.Instance.myHeroes[this.selectedHeroIndex].skillP3.level;
				Utility.FindGameObject(this.panelSkillPassive, "LblSkill4Point").GetComponent<UILabel>().text = string.Empty + UserData.Instance.myHeroes[this.selectedHeroIndex].skillP4.level;
				UserData.Instance.UserStarChange(-this.SKILL_RESET_COST);
				this.RefreshCharacterDatas();
				NetworkManager.CMD028(AppGlobals.HUB_USER_ID, UserData.Instance.getUserLevel(), (int)UserData.Instance.userExp, NetworkManager.ACT_ID_SKILLRESET_COST, NetLog.Init(NetLogId.SkillResetCost), 0, "None", NetworkManager.ASSET_STAR, NetLog.Init(NetLogId.Star), userStar, starChange, starAfter, NetworkManager.CODE_DEFALT, null, string.Empty, false);
			}
		}
		else if (popup.msgId == MsgId.MsgUnitHeroAddStatNone)
		{
			if (sender.tag == "0")
			{
				// Confirming any "not enough stars" popup opens the star shop at page 0.
				UserData.Instance.OpenStarShop(0);
			}
		}
		else if (popup.msgId == MsgId.MsgUnitHeroResetStatNone)
		{
			if (sender.tag == "0")
			{
				UserData.Instance.OpenStarShop(0);
			}
		}
		else if (popup.msgId == MsgId.MsgUnitHeroAddSkillNone)
		{
			if (sender.tag == "0")
			{
				UserData.Instance.OpenStarShop(0);
			}
		}
		else if (popup.msgId == MsgId.MsgUnitHeroResetSkillNone)
		{
			if (sender.tag == "0")
			{
				UserData.Instance.OpenStarShop(0);
			}
		}
		else if (popup.msgId == MsgId.MsgSaleHero)
		{
			if (sender.tag == "0")
			{
				// The sale runs in this order. The price is computed and the gold credited, then
				// the removal log key is taken while the hero still exists, then the hero is
				// removed. Only then are the save snapshots taken, so the upload includes both
				// changes. CallbackCmd010SaleHero receives the reply by method name.
				this.sellHeroPrice = CharacterData.GetPrice(UserData.Instance.myHeroes[this.selectedHeroIndex].level, UserData.Instance.myHeroes[this.selectedHeroIndex].grade);
				UserData.Instance.UserGoldChange(this.sellHeroPrice);
				string removeHeroLogKey = UserData.Instance.GetHeroRemoveSingleLog(UserData.Instance.myHeroes[this.selectedHeroIndex]);
				UserData.Instance.UserRemoveMyHero(this.selectedHeroIndex);
				string saveNetUserData = SaveManager.GetSaveNetUserData();
				string saveNetCharItemData = SaveManager.GetSaveNetCharItemData();
				NetworkManager.CMD010(AppGlobals.USER_FACE_URL, UserData.Instance.getUserLevel(), AppGlobals.USER_WIN, AppGlobals.USER_BATTLE, UserData.Instance.getUserGold(), UserData.Instance.getUserStar(), UserData.Instance.getUserPotion(), UserData.Instance.userSocial, AppGlobals.USER_COMMENT, saveNetUserData, saveNetCharItemData, NetworkManager.CODE_CMD010_METHOD, base.gameObject, "CallbackCmd010SaleHero");
				string heroLogData = UserData.Instance.GetHeroLogData();
				// The int 1 and the string key concatenate into a string, so CMD032 gets "1"
				// followed by the key.
				NetworkManager.CMD032(1 + removeHeroLogKey);
			}
		}
		else if (popup.msgId == MsgId.MsgNetErrorCmd010)
		{
			if (sender.tag == "0")
			{
				// The retry builds new snapshots from the current state and sends them again with
				// the same callback.
				string saveNetUserData = SaveManager.GetSaveNetUserData();
				string saveNetCharItemData = SaveManager.GetSaveNetCharItemData();
				NetworkManager.CMD010(AppGlobals.USER_FACE_URL, UserData.Instance.getUserLevel(), AppGlobals.USER_WIN, AppGlobals.USER_BATTLE, UserData.Instance.getUserGold(), UserData.Instance.getUserStar(), UserData.Instance.getUserPotion(), UserData.Instance.userSocial, AppGlobals.USER_COMMENT, saveNetUserData, saveNetCharItemData, NetworkManager.CODE_CMD010_METHOD, base.gameObject, "CallbackCmd010SaleHero");
			}
			else
			{
				Application.Quit();
				return;
			}
		}
		else if (popup.msgId == MsgId.MsgHeroSlotPlus)
		{
			if (sender.tag == "0")
			{
				// The star shop entry is looked up again with the same no == 30 search as
				// HeroPlusClicked.
				int slotPackIndex = -1;
				for (int i = 0; i < Xmls.Instance.starShop.Length; i++)
				{
					if (Xmls.Instance.starShop[i].no == 30)
					{
						slotPackIndex = i;
						break;
					}
				}
				if (slotPackIndex != -1)
				{
					// Spends the stars, adds 5 to userHeroSlotPack, rebuilds the grid with the
					// current sort and uploads the user data through CMD006.
					UserData.Instance.UserStarChange(-(int)Xmls.Instance.starShop[slotPackIndex].price);
					UserData.Instance.userHeroSlotPack += 5;
					this.InitHeroCards(this.curListType);
					this.UpdateHeroNum();
					string saveNetUserData = SaveManager.GetSaveNetUserData();
					NetworkManager.CMD006(AppGlobals.USER_FACE_URL, UserData.Instance.getUserLevel(), AppGlobals.USER_WIN, AppGlobals.USER_BATTLE, UserData.Instance.getUserGold(), UserData.Instance.getUserStar(), UserData.Instance.getUserPotion(), UserData.Instance.userSocial, AppGlobals.USER_COMMENT, saveNetUserData, string.Empty, null, string.Empty);
					// The stars are already spent, so the earlier balance is rebuilt by adding the
					// price back. With 60 stars left and a price of 40, the log reads 100, -40,
					// 60.
					int userStar = UserData.Instance.getUserStar() + (int)Xmls.Instance.starShop[slotPackIndex].price;
					int starChange = -(int)Xmls.Instance.starShop[slotPackIndex].price;
					int starAfter = userStar + starChange;
					NetworkManager.CMD028(AppGlobals.HUB_USER_ID, UserData.Instance.getUserLevel(), (int)UserData.Instance.userExp, NetworkManager.ACT_ID_STARSHOP_COST, NetLog.Init(NetLogId.StarshopBuySlot), 0, "None", NetworkManager.ASSET_STAR, NetLog.Init(NetLogId.Star), userStar, starChange, starAfter, NetworkManager.CODE_DEFALT, null, string.Empty, false);
				}
			}
		}
		else if (popup.msgId == MsgId.MsgNoStar && sender.tag == "0")
		{
			UserData.Instance.OpenStarShop(0);
		}
		// Every handled message ends by destroying the popup root, except the quit path above,
		// which returns first.
		UnityEngine.Object.Destroy(popup.uiRoot);
	}

	/// <summary>
	/// Both the CMD010 forced-quit alert and the server's free-message alert quit the application
	/// when dismissed. Any other alert just closes.
	/// </summary>
	public void PopupAlertBtnClicked(GameObject sender)
	{
		PopupAlertManager popup = sender.transform.parent.gameObject.GetComponent<PopupAlertManager>();
		if (popup.msgId == MsgId.MsgLoginQuitCmd010)
		{
			Application.Quit();
			return;
		}
		if (popup.msgId == MsgId.MsgFreeMsg)
		{
			Application.Quit();
			return;
		}
		UnityEngine.Object.Destroy(popup.uiRoot);
	}
}
