using System;
using System.Collections;
using System.Text;
using UnityEngine;

/// <summary>
/// Hero roster screen controller. It shows hero cards in a scroll grid and one selected hero's
/// stats, gear and skills. It handles star-priced stat and skill points, slot purchases and hero
/// sales through popups. Each card's GameObject name is its index into UserData.Instance.myHeroes,
/// and the click handlers parse that name back into selectedHeroIndex.
/// </summary>
public class UnitMenuHeroManager : MonoBehaviour
{
	public enum HeroUIMod
	{
		List,
		Selected,
		ListSelect
	}

	public enum SortType
	{
		Normal,
		Trade,
		NormalGrade,
		NormalLevel
	}

	public enum TabView
	{
		Status,
		Item,
		Skill
	}

	public MapUIManager mapUIMgr;

	private GameObject panelHeroDataTab;

	private GameObject panelUnitTab;

	private GameObject panelHeroSortTab;

	private GameObject btnHeroPlus;

	private GameObject btnHeroSale;

	private GameObject lblHeroNum;

	private GameObject panelHeroItemList;

	private GameObject sprHeroItemListTitle;

	private GameObject panelHeroSkill;

	private Transform panelHeroList;

	private GameObject panelScroll;

	private GameObject rootScrollGrid;

	private GameObject panelScrollTop;

	private GameObject sprScrollTopArrowL;

	private GameObject sprScrollTopArrowR;

	private GameObject sprTitleIcon;

	private GameObject sprTitleFont;

	private GameObject panelHeroData;

	private GameObject panelHeroCard;

	private GameObject panelHeroBaseInfo;

	private GameObject lblHP;

	private GameObject panelHeroBaseStat;

	private GameObject panelHeroBaseItem;

	private GameObject weredGO;

	private GameObject sprHeroDataWeaponItem;

	private GameObject sprHeroDataHeadItem;

	private GameObject sprHeroDataArmorItem;

	private GameObject sprHeroDataAccessoryItem;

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

	public GameObject heroUIActionTarget;

	public UnitMenuHeroManager.HeroUIMod heroUIMod;

	public int selectedHeroIndex;

	public UnitMenuHeroManager.TabView selectedTabView;

	public UnitMenuHeroManager.SortType curListType;

	private UnitMenuHeroItemListManager unitMenuHeroItemListMgr;

	private UnitMenuHeroSkillInfoManager unitMenuHeroSkillInfoMgr;

	public bool isHeroSaleMode;

	private int sellHeroPrice;

	private UnitMenuHeroManager.TabView defaultSelectedTabView;

	private float updateTimer;

	private const string CARD_OBJ_ICON = "SpriteIcon";

	private const string CARD_OBJ_INITIAL = "SprInitial";

	private const string CARD_OBJ_OUTLINE = "SprOutline";

	private const string CARD_OBJ_ITEMLV = "LblItemLv";

	private ArrayList itemCardList = new ArrayList();

	private StringBuilder sb = new StringBuilder();

	private int STAT_UP_ADD = 2;

	private int STAT_UP_COST = 10;

	private int STAT_RESET_COST = 10;

	private int SKILL_UP_COST = 10;

	private int SKILL_RESET_COST = 10;

	private int SKILL_UP_MAX = 18;

	private const int MAXIMUM_STAT = 300;

	private const int MAXIMUM_SKILL = 10;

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
			this.sb.Remove(0, this.sb.Length);
		}
		this.sb = null;
		// Unloads assets and forces a collection after dropping references, so the destroyed
		// menu's sprites and atlases can be freed.
		Resources.UnloadUnusedAssets();
		GC.Collect();
	}

	private void Awake()
	{
		this.mapUIMgr = GameObject.Find("Map Main UI").GetComponent<MapUIManager>();
		// Menus are searched in a fixed order: UnitMenu, BattleMenu, TrainerMenu, MedicalMenu.
		// Only the UnitMenu branch finds panelUnitTab. In the other menus BtnHeroSale is looked up
		// under AnchorBottom instead of the sort tab.
		GameObject gameObject = GameObject.Find("UnitMenu");
		if (gameObject != null)
		{
			GameObject gameObject2 = Utility.FindGameObject(gameObject, "AnchorBottom");
			this.panelHeroDataTab = Utility.FindGameObject(gameObject2, "HeroDataTabPanel");
			this.panelUnitTab = Utility.FindGameObject(gameObject2, "UnitTabPanel");
			this.panelHeroSortTab = Utility.FindGameObject(gameObject2, "HeroSortTabPanel");
			this.btnHeroPlus = Utility.FindGameObject(this.panelHeroSortTab, "BtnHeroPlus");
			this.btnHeroSale = Utility.FindGameObject(this.panelHeroSortTab, "BtnHeroSale");
			this.lblHeroNum = Utility.FindGameObject(this.panelHeroSortTab, "LblHeroNum");
		}
		else
		{
			gameObject = GameObject.Find("BattleMenu");
			if (gameObject != null)
			{
				GameObject gameObject3 = Utility.FindGameObject(gameObject, "AnchorBottom");
				this.panelHeroDataTab = Utility.FindGameObject(gameObject3, "HeroDataTabPanel");
				this.panelHeroSortTab = Utility.FindGameObject(gameObject3, "HeroSortTabPanel");
				this.btnHeroPlus = Utility.FindGameObject(this.panelHeroSortTab, "BtnHeroPlus");
				this.btnHeroSale = Utility.FindGameObject(gameObject3, "BtnHeroSale");
				this.lblHeroNum = Utility.FindGameObject(this.panelHeroSortTab, "LblHeroNum");
			}
			else
			{
				gameObject = GameObject.Find("TrainerMenu");
				if (gameObject != null)
				{
					GameObject gameObject4 = Utility.FindGameObject(gameObject, "AnchorBottom");
					this.panelHeroDataTab = Utility.FindGameObject(gameObject4, "HeroDataTabPanel");
					this.panelHeroSortTab = Utility.FindGameObject(gameObject4, "HeroSortTabPanel");
					this.btnHeroPlus = Utility.FindGameObject(this.panelHeroSortTab, "BtnHeroPlus");
					this.btnHeroSale = Utility.FindGameObject(gameObject4, "BtnHeroSale");
					this.lblHeroNum = Utility.FindGameObject(this.panelHeroSortTab, "LblHeroNum");
				}
				else
				{
					gameObject = GameObject.Find("MedicalMenu");
					if (gameObject != null)
					{
						GameObject gameObject5 = Utility.FindGameObject(gameObject, "AnchorBottom");
						this.panelHeroDataTab = Utility.FindGameObject(gameObject5, "HeroDataTabPanel");
						this.panelHeroSortTab = Utility.FindGameObject(gameObject5, "HeroSortTabPanel");
						this.btnHeroPlus = Utility.FindGameObject(this.panelHeroSortTab, "BtnHeroPlus");
						this.btnHeroSale = Utility.FindGameObject(gameObject5, "BtnHeroSale");
						this.lblHeroNum = Utility.FindGameObject(this.panelHeroSortTab, "LblHeroNum");
					}
				}
			}
		}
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
		// MedicalMenu never gets plus or sale handlers wired here, and UpdateHeroNum skips the
		// count label under the same check.
		if (GameObject.Find("MedicalMenu") == null)
		{
			UIButtonMessage uIButtonMessage = this.btnHeroPlus.GetComponent<UIButtonMessage>();
			uIButtonMessage.target = base.gameObject;
			uIButtonMessage.functionName = "HeroPlusClicked";
			uIButtonMessage = this.btnHeroSale.GetComponent<UIButtonMessage>();
			uIButtonMessage.target = base.gameObject;
			uIButtonMessage.functionName = "HeroSaleModeClicked";
		}
		GameObject gameObject6 = Utility.FindGameObject(this.panelHeroBaseStat, "BtnSTRPlus");
		// Button tags are used as small integer indices that the handlers compare or int.Parse.
		// For stats, "0".."4" map to STR, CON, DEX, INT, WIS in StatusPlusBtnClicked.
		gameObject6.tag = "0";
		UIButtonMessage uIButtonMessage2 = gameObject6.GetComponent<UIButtonMessage>();
		uIButtonMessage2.target = base.gameObject;
		uIButtonMessage2.functionName = "StatusPlusBtnClicked";
		GameObject gameObject7 = Utility.FindGameObject(this.panelHeroBaseStat, "BtnCONPlus");
		gameObject7.tag = "1";
		uIButtonMessage2 = gameObject7.GetComponent<UIButtonMessage>();
		uIButtonMessage2.target = base.gameObject;
		uIButtonMessage2.functionName = "StatusPlusBtnClicked";
		GameObject gameObject8 = Utility.FindGameObject(this.panelHeroBaseStat, "BtnDEXPlus");
		gameObject8.tag = "2";
		uIButtonMessage2 = gameObject8.GetComponent<UIButtonMessage>();
		uIButtonMessage2.target = base.gameObject;
		uIButtonMessage2.functionName = "StatusPlusBtnClicked";
		GameObject gameObject9 = Utility.FindGameObject(this.panelHeroBaseStat, "BtnINTPlus");
		gameObject9.tag = "3";
		uIButtonMessage2 = gameObject9.GetComponent<UIButtonMessage>();
		uIButtonMessage2.target = base.gameObject;
		uIButtonMessage2.functionName = "StatusPlusBtnClicked";
		GameObject gameObject10 = Utility.FindGameObject(this.panelHeroBaseStat, "BtnWISPlus");
		gameObject10.tag = "4";
		uIButtonMessage2 = gameObject10.GetComponent<UIButtonMessage>();
		uIButtonMessage2.target = base.gameObject;
		uIButtonMessage2.functionName = "StatusPlusBtnClicked";
		GameObject gameObject11 = Utility.FindGameObject(this.panelHeroBaseStat, "BtnPointUp");
		uIButtonMessage2 = gameObject11.GetComponent<UIButtonMessage>();
		uIButtonMessage2.target = base.gameObject;
		uIButtonMessage2.functionName = "StatPointUpBtnClicked";
		GameObject gameObject12 = Utility.FindGameObject(this.panelHeroBaseStat, "BtnReset");
		uIButtonMessage2 = gameObject12.GetComponent<UIButtonMessage>();
		uIButtonMessage2.target = base.gameObject;
		uIButtonMessage2.functionName = "StatResetBtnClicked";
		GameObject gameObject13 = Utility.FindGameObject(this.panelHeroBaseItem, "BtnWeapon");
		uIButtonMessage2 = gameObject13.GetComponent<UIButtonMessage>();
		uIButtonMessage2.target = base.gameObject;
		uIButtonMessage2.functionName = "WeaponItemBtnClicked";
		GameObject gameObject14 = Utility.FindGameObject(this.panelHeroBaseItem, "BtnHead");
		uIButtonMessage2 = gameObject14.GetComponent<UIButtonMessage>();
		uIButtonMessage2.target = base.gameObject;
		uIButtonMessage2.functionName = "HeadItemBtnClicked";
		GameObject gameObject15 = Utility.FindGameObject(this.panelHeroBaseItem, "BtnArmor");
		uIButtonMessage2 = gameObject15.GetComponent<UIButtonMessage>();
		uIButtonMessage2.target = base.gameObject;
		uIButtonMessage2.functionName = "ArmorItemBtnClicked";
		GameObject gameObject16 = Utility.FindGameObject(this.panelHeroBaseItem, "BtnAccessory");
		uIButtonMessage2 = gameObject16.GetComponent<UIButtonMessage>();
		uIButtonMessage2.target = base.gameObject;
		uIButtonMessage2.functionName = "AccessoryItemBtnClicked";
		GameObject gameObject17 = Utility.FindGameObject(this.panelHeroSkillSkills, "BtnPointUp");
		uIButtonMessage2 = gameObject17.GetComponent<UIButtonMessage>();
		uIButtonMessage2.target = base.gameObject;
		uIButtonMessage2.functionName = "SkillPointUpClicked";
		GameObject gameObject18 = Utility.FindGameObject(this.panelHeroSkillSkills, "BtnReset");
		uIButtonMessage2 = gameObject18.GetComponent<UIButtonMessage>();
		uIButtonMessage2.target = base.gameObject;
		uIButtonMessage2.functionName = "SkillPointResetClicked";
		// Skill icon and plus-button tags are 0-based slot numbers. Active skills use 0..2 and
		// passive skills 0..3, matching skillA1..A3 and skillP1..P4 in the click handlers.
		GameObject gameObject19 = Utility.FindGameObject(this.panelSkillActive, "SprSkill1Icon");
		gameObject19.tag = "0";
		uIButtonMessage2 = gameObject19.GetComponent<UIButtonMessage>();
		uIButtonMessage2.target = base.gameObject;
		uIButtonMessage2.functionName = "ActiveSkillIconClicked";
		GameObject gameObject20 = Utility.FindGameObject(this.panelSkillActive, "SprSkill2Icon");
		gameObject20.tag = "1";
		uIButtonMessage2 = gameObject20.GetComponent<UIButtonMessage>();
		uIButtonMessage2.target = base.gameObject;
		uIButtonMessage2.functionName = "ActiveSkillIconClicked";
		GameObject gameObject21 = Utility.FindGameObject(this.panelSkillActive, "SprSkill3Icon");
		gameObject21.tag = "2";
		uIButtonMessage2 = gameObject21.GetComponent<UIButtonMessage>();
		uIButtonMessage2.target = base.gameObject;
		uIButtonMessage2.functionName = "ActiveSkillIconClicked";
		GameObject gameObject22 = Utility.FindGameObject(this.panelSkillActive, "Skill1Btn");
		gameObject22.tag = "0";
		uIButtonMessage2 = gameObject22.GetComponent<UIButtonMessage>();
		uIButtonMessage2.target = base.gameObject;
		uIButtonMessage2.functionName = "ActiveSkillPlusClicked";
		GameObject gameObject23 = Utility.FindGameObject(this.panelSkillActive, "Skill2Btn");
		gameObject23.tag = "1";
		uIButtonMessage2 = gameObject23.GetComponent<UIButtonMessage>();
		uIButtonMessage2.target = base.gameObject;
		uIButtonMessage2.functionName = "ActiveSkillPlusClicked";
		GameObject gameObject24 = Utility.FindGameObject(this.panelSkillActive, "Skill3Btn");
		gameObject24.tag = "2";
		uIButtonMessage2 = gameObject24.GetComponent<UIButtonMessage>();
		uIButtonMessage2.target = base.gameObject;
		uIButtonMessage2.functionName = "ActiveSkillPlusClicked";
		gameObject19 = Utility.FindGameObject(this.panelSkillPassive, "SprSkill1Icon");
		gameObject19.tag = "0";
		uIButtonMessage2 = gameObject19.GetComponent<UIButtonMessage>();
		uIButtonMessage2.target = base.gameObject;
		uIButtonMessage2.functionName = "PassiveSkillIconClicked";
		gameObject20 = Utility.FindGameObject(this.panelSkillPassive, "SprSkill2Icon");
		gameObject20.tag = "1";
		uIButtonMessage2 = gameObject20.GetComponent<UIButtonMessage>();
		uIButtonMessage2.target = base.gameObject;
		uIButtonMessage2.functionName = "PassiveSkillIconClicked";
		gameObject21 = Utility.FindGameObject(this.panelSkillPassive, "SprSkill3Icon");
		gameObject21.tag = "2";
		uIButtonMessage2 = gameObject21.GetComponent<UIButtonMessage>();
		uIButtonMessage2.target = base.gameObject;
		uIButtonMessage2.functionName = "PassiveSkillIconClicked";
		GameObject gameObject25 = Utility.FindGameObject(this.panelSkillPassive, "SprSkill4Icon");
		gameObject25.tag = "3";
		uIButtonMessage2 = gameObject25.GetComponent<UIButtonMessage>();
		uIButtonMessage2.target = base.gameObject;
		uIButtonMessage2.functionName = "PassiveSkillIconClicked";
		gameObject22 = Utility.FindGameObject(this.panelSkillPassive, "Skill1Btn");
		gameObject22.tag = "0";
		uIButtonMessage2 = gameObject22.GetComponent<UIButtonMessage>();
		uIButtonMessage2.target = base.gameObject;
		uIButtonMessage2.functionName = "PassiveSkillPlusClicked";
		gameObject23 = Utility.FindGameObject(this.panelSkillPassive, "Skill2Btn");
		gameObject23.tag = "1";
		uIButtonMessage2 = gameObject23.GetComponent<UIButtonMessage>();
		uIButtonMessage2.target = base.gameObject;
		uIButtonMessage2.functionName = "PassiveSkillPlusClicked";
		gameObject24 = Utility.FindGameObject(this.panelSkillPassive, "Skill3Btn");
		gameObject24.tag = "2";
		uIButtonMessage2 = gameObject24.GetComponent<UIButtonMessage>();
		uIButtonMessage2.target = base.gameObject;
		uIButtonMessage2.functionName = "PassiveSkillPlusClicked";
		GameObject gameObject26 = Utility.FindGameObject(this.panelSkillPassive, "Skill4Btn");
		gameObject26.tag = "3";
		uIButtonMessage2 = gameObject26.GetComponent<UIButtonMessage>();
		uIButtonMessage2.target = base.gameObject;
		uIButtonMessage2.functionName = "PassiveSkillPlusClicked";
		this.heroUIMod = UnitMenuHeroManager.HeroUIMod.List;
	}

	private void Start()
	{
		this.selectedTabView = this.defaultSelectedTabView;
		this.SetTabView(this.selectedTabView);
		Debug.Log("hero list set--");
		UserData.Instance.SetHeroBonusStatus();
		this.UpdateHeroSaleButton();
		this.UpdateHeroNum();
	}

	private void Update()
	{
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
		// The range check is needed because selectedHeroIndex is -1 after a card rebuild and can
		// point past the list after a sale.
		if (this.selectedHeroIndex >= 0 && this.selectedHeroIndex < UserData.Instance.myHeroes.Count)
		{
			this.updateTimer -= Time.deltaTime;
			if (this.updateTimer <= 0f)
			{
				// The HP label refreshes at most once per second rather than every frame.
				this.updateTimer = 1f;
				UISysFontLabel component = this.lblHP.GetComponent<UISysFontLabel>();
				component.Text = string.Concat(new object[]
				{
					(int)UserData.Instance.myHeroes[this.selectedHeroIndex].hp,
					" / ",
					(int)UserData.Instance.myHeroes[this.selectedHeroIndex].hpMax
				});
				this.lblHP.GetComponent<UISysFontLabel>().MakePixelPerfect();
			}
		}
	}

	public void SetDefaultSelectedTabView(UnitMenuHeroManager.TabView tab_view)
	{
		this.defaultSelectedTabView = tab_view;
	}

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

	private void InitHeroCards(UnitMenuHeroManager.SortType list_type)
	{
		Debug.Log("----init hero card");
		this.curListType = list_type;
		UnitMenuTradeManager unitMenuTradeManager = null;
		if (list_type == UnitMenuHeroManager.SortType.Trade)
		{
			this.SetTitle(false);
			GameObject gameObject = GameObject.Find("UnitMenuTrade(Clone)");
			if (gameObject != null)
			{
				unitMenuTradeManager = gameObject.GetComponent<UnitMenuTradeManager>();
			}
		}
		else
		{
			this.SetTitle(true);
		}
		if (list_type == UnitMenuHeroManager.SortType.NormalLevel)
		{
			// Sorting has to happen before the cards are built, because card i is bound to
			// myHeroes[i] by position.
			UserData.Instance.UserMyHeroSortByLevel();
		}
		else
		{
			UserData.Instance.UserMyHeroSortByGrade();
		}
		// Old cards are destroyed first, and this also resets selectedHeroIndex to -1, so any
		// selection is lost on every rebuild.
		this.ClearHeroCardList();
		Transform heroListTransform = (UnityEngine.Object.Instantiate(Utility.GetTownPrefab("Unit/UnitMenuHeroList"), Vector3.zero, Quaternion.identity) as GameObject).transform;
		this.panelHeroList = heroListTransform;
		this.panelHeroList.parent = base.gameObject.transform;
		this.panelHeroList.localPosition = new Vector3(0f, 0f, -5f);
		this.panelHeroList.localScale = new Vector3(1f, 1f, 1f);
		this.panelScroll = Utility.FindGameObject(this.panelHeroList.gameObject, "ScrollPanel");
		this.rootScrollGrid = Utility.FindGameObject(this.panelScroll, "UIGrid");
		int heroLimit = UserData.Instance.GetHeroLimit();
		int num = UserData.Instance.GetHeroLimit();
		if (num % 5 != 0)
		{
			// Rounds the card count up to a multiple of 5 so the grid rows stay full. Example: a
			// limit of 23 gives (23 / 5 + 1) * 5 = 25 cards; cards 23 and 24 are built as
			// invisible fillers further down.
			num = (UserData.Instance.GetHeroLimit() / 5 + 1) * 5;
		}
		for (int i = 0; i < num; i++)
		{
			Transform cardTransform = (UnityEngine.Object.Instantiate(Utility.GetTownPrefab("Unit/UnitMenuHeroListItem"), Vector3.zero, Quaternion.identity) as GameObject).transform;
			cardTransform.transform.parent = this.rootScrollGrid.transform;
			cardTransform.localPosition = new Vector3(0f, 0f, 0f);
			cardTransform.localScale = new Vector3(1.4f, 1.4f, 1f);
			Color color = Color.white;
			bool flag = false;
			// Card states: below the hero count it is a real hero card; from the hero count up to
			// the limit it is an empty but visible slot (alpha 1); at or past the limit it is an
			// invisible filler (alpha 0).
			if (i < heroLimit)
			{
				if (i < UserData.Instance.myHeroes.Count)
				{
					// During a trade, the hero already chosen as the trade's main hero is drawn
					// grey. Other heroes marked as trading get the highlight background through
					// flag.
					if (list_type == UnitMenuHeroManager.SortType.Trade && UserData.Instance.myHeroes[i].trading)
					{
						if (unitMenuTradeManager != null && unitMenuTradeManager.mainHero != null && unitMenuTradeManager.mainHero.key == UserData.Instance.myHeroes[i].key)
						{
							color = Color.gray;
						}
						else
						{
							color = Color.white;
							flag = true;
						}
					}
					else
					{
						color = Color.white;
					}
					UIButtonMessage component = cardTransform.GetComponent<UIButtonMessage>();
					component.target = base.gameObject;
					component.functionName = "ScrollCardClicked";
					GameObject gameObject2 = Utility.FindGameObject(cardTransform.gameObject, "SprFaceAni");
					UISprite component2 = gameObject2.GetComponent<UISprite>();
					component2.atlas = Utility.GetTownCardAtlas(Xmls.Instance.heroNames[UserData.Instance.myHeroes[i].nameId].faceAniAtlas);
					component2.spriteName = Xmls.Instance.heroNames[UserData.Instance.myHeroes[i].nameId].faceAniSpritePrefixName + "0";
					component2.color = color;
					component2.MakePixelPerfect();
					component2 = Utility.FindGameObject(cardTransform.gameObject, "SprTypeColor").GetComponent<UISprite>();
					component2.spriteName = Xmls.Instance.heroNames[UserData.Instance.myHeroes[i].nameId].listGuideColorType;
					component2.color = color;
					component2.MakePixelPerfect();
					component2 = Utility.FindGameObject(cardTransform.gameObject, "SprTypeBg").GetComponent<UISprite>();
					component2.spriteName = Xmls.Instance.heroNames[UserData.Instance.myHeroes[i].nameId].listColorType;
					component2.color = color;
					component2.MakePixelPerfect();
					component2 = Utility.FindGameObject(cardTransform.gameObject, "SprGrade").GetComponent<UISprite>();
					component2.spriteName = "ui_unit_sellectcard_rank_" + UserData.Instance.myHeroes[i].grade;
					component2.color = color;
					component2.MakePixelPerfect();
					component2 = Utility.FindGameObject(cardTransform.gameObject, "SprClassIcon").GetComponent<UISprite>();
					if (UserData.Instance.myHeroes[i].typeId == 0)
					{
						component2.spriteName = "ui_starshop_sicon_set_pink";
					}
					else if (UserData.Instance.myHeroes[i].typeId == 1)
					{
						component2.spriteName = "ui_starshop_sicon_set_yellow";
					}
					else if (UserData.Instance.myHeroes[i].typeId == 2)
					{
						component2.spriteName = "ui_starshop_sicon_set_blue";
					}
					else if (UserData.Instance.myHeroes[i].typeId == 3)
					{
						component2.spriteName = "ui_starshop_sicon_set_red";
					}
					else if (UserData.Instance.myHeroes[i].typeId == 4)
					{
						component2.spriteName = "ui_starshop_sicon_set_purple";
					}
					else if (UserData.Instance.myHeroes[i].typeId == 5)
					{
						component2.spriteName = "ui_starshop_sicon_set_green";
					}
					component2.color = color;
					component2.MakePixelPerfect();
					Vector3 localScale = component2.transform.localScale;
					localScale.x *= 0.66f;
					localScale.y *= 0.66f;
					component2.transform.localScale = localScale;
					Utility.FindGameObject(cardTransform.gameObject, "LblLevel").GetComponent<UILabel>().text = "LV." + UserData.Instance.myHeroes[i].level;
					Utility.FindGameObject(cardTransform.gameObject, "LblLevel").GetComponent<UILabel>().MakePixelPerfect();
					Utility.FindGameObject(cardTransform.gameObject, "LblLevel").GetComponent<UILabel>().color = color;
					GameObject gameObject3 = Utility.FindGameObject(cardTransform.gameObject, "ProgHp");
					UISlider component3 = gameObject3.GetComponent<UISlider>();
					component3.sliderValue = UserData.Instance.myHeroes[i].hp / UserData.Instance.myHeroes[i].hpMax;
					component3.foreground.GetComponent<UISprite>().color = color;
					GameObject gameObject4 = Utility.FindGameObject(cardTransform.gameObject, "ProgExp");
					component3 = gameObject4.GetComponent<UISlider>();
					component3.sliderValue = UserData.Instance.myHeroes[i].exp / UserData.Instance.myHeroes[i].expMax;
					component3.foreground.GetComponent<UISprite>().color = color;
					UILabel component4 = Utility.FindGameObject(cardTransform.gameObject, "LblGold").GetComponent<UILabel>();
					component4.text = Utility.ReturnCommaNum(CharacterData.GetPrice(UserData.Instance.myHeroes[i].level, UserData.Instance.myHeroes[i].grade), false);
					component4.color = color;
					component2 = Utility.FindGameObject(cardTransform.gameObject, "SprBg").GetComponent<UISprite>();
					if (!flag)
					{
						if (UserData.Instance.myHeroes[i].usedType == CodeDefine.BTLPOS_NONE)
						{
							component2.spriteName = "ui_unit_sellectcard_base";
						}
						else if (UserData.Instance.myHeroes[i].usedType == CodeDefine.BTLPOS_ATTACK)
						{
							component2.spriteName = "ui_unit_sellectcard_usebase_att";
						}
						else
						{
							component2.spriteName = "ui_unit_sellectcard_usebase_dfe";
						}
					}
					else
					{
						component2.spriteName = "ui_unit_sellectcard_sellecreff";
					}
					component2.color = color;
					GameObject gameObject5 = Utility.FindGameObject(cardTransform.gameObject, "BtnInfo");
					component = gameObject5.GetComponent<UIButtonMessage>();
					component.target = base.gameObject;
					component.functionName = "ScrollCardInfoClicked";
					GameObject gameObject6 = Utility.FindGameObject(gameObject5, "Background");
					gameObject6.GetComponent<UISprite>().alpha = 1f;
					GameObject gameObject7 = Utility.FindGameObject(cardTransform.gameObject, "BtnSaleX");
					component = gameObject7.GetComponent<UIButtonMessage>();
					component.target = base.gameObject;
					component.functionName = "SaleHeroClicked";
					GameObject gameObject8 = Utility.FindGameObject(gameObject7, "Background");
					gameObject8.GetComponent<UISprite>().color = color;
					GameObject gameObject9 = Utility.FindGameObject(cardTransform.gameObject, "SprGoldIcon");
					gameObject9.GetComponent<UISprite>().color = color;
					if (this.isHeroSaleMode)
					{
						Utility.FindGameObject(cardTransform.gameObject, "SalePanel").SetActive(true);
						gameObject3.SetActive(false);
						gameObject4.SetActive(false);
					}
					else
					{
						Utility.FindGameObject(cardTransform.gameObject, "SalePanel").SetActive(false);
						gameObject3.SetActive(true);
						gameObject4.SetActive(true);
					}
				}
				else
				{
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
					UISprite component2 = Utility.FindGameObject(cardTransform.gameObject, "SprBg").GetComponent<UISprite>();
					component2.spriteName = "ui_unit_sellectcard_base";
					component2.alpha = 1f;
					GameObject gameObject5 = Utility.FindGameObject(cardTransform.gameObject, "BtnInfo");
					UIImageButton component5 = gameObject5.GetComponent<UIImageButton>();
					component5.normalSprite = "ui_unit_sellectcard_infobt_off";
					component5.hoverSprite = "ui_unit_sellectcard_infobt_off";
					component5.pressedSprite = "ui_unit_sellectcard_infobt_off";
					GameObject gameObject6 = Utility.FindGameObject(gameObject5, "Background");
					gameObject6.GetComponent<UISprite>().spriteName = "ui_unit_sellectcard_infobt_off";
					gameObject6.GetComponent<UISprite>().alpha = 1f;
					Utility.FindGameObject(cardTransform.gameObject, "SprClassIcon").SetActive(false);
				}
			}
			else
			{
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
				UISprite component2 = Utility.FindGameObject(cardTransform.gameObject, "SprBg").GetComponent<UISprite>();
				component2.spriteName = "ui_unit_sellectcard_base";
				component2.alpha = 0f;
				GameObject gameObject5 = Utility.FindGameObject(cardTransform.gameObject, "BtnInfo");
				UIImageButton component5 = gameObject5.GetComponent<UIImageButton>();
				component5.normalSprite = "ui_unit_sellectcard_infobt_off";
				component5.hoverSprite = "ui_unit_sellectcard_infobt_off";
				component5.pressedSprite = "ui_unit_sellectcard_infobt_off";
				GameObject gameObject6 = Utility.FindGameObject(gameObject5, "Background");
				gameObject6.GetComponent<UISprite>().spriteName = "ui_unit_sellectcard_infobt_off";
				gameObject6.GetComponent<UISprite>().alpha = 0f;
				Utility.FindGameObject(cardTransform.gameObject, "SprClassIcon").SetActive(false);
			}
			// The card name must stay the bare index. ScrollCardClicked, ScrollCardInfoClicked,
			// SaleHeroClicked and UpdateSelectedListCard all look cards up by it or parse it with
			// int.Parse.
			cardTransform.name = string.Empty + i;
			this.itemCardList.Add(cardTransform);
		}
		this.UpdateHeroListStateTag();
		this.rootScrollGrid.GetComponent<UIGrid>().Reposition();
	}

	public void UpdateSelectedListCard(int heroIndex)
	{
		GameObject gameObject = Utility.FindGameObject(this.rootScrollGrid, heroIndex + string.Empty);
		if (!(gameObject != null))
		{
			return;
		}
		UnitMenuTradeManager unitMenuTradeManager = null;
		GameObject gameObject2 = GameObject.Find("UnitMenuTrade(Clone)");
		if (gameObject2 != null)
		{
			unitMenuTradeManager = gameObject2.GetComponent<UnitMenuTradeManager>();
		}
		bool flag = false;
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
				flag = true;
			}
		}
		else
		{
			color = Color.white;
		}
		GameObject gameObject3 = Utility.FindGameObject(gameObject, "SprFaceAni");
		UISprite component = gameObject3.GetComponent<UISprite>();
		component.color = color;
		component.MakePixelPerfect();
		component = Utility.FindGameObject(gameObject, "SprTypeColor").GetComponent<UISprite>();
		component.color = color;
		component.MakePixelPerfect();
		component = Utility.FindGameObject(gameObject, "SprTypeBg").GetComponent<UISprite>();
		component.color = color;
		component.MakePixelPerfect();
		component = Utility.FindGameObject(gameObject, "SprGrade").GetComponent<UISprite>();
		component.color = color;
		component.MakePixelPerfect();
		component = Utility.FindGameObject(gameObject, "SprClassIcon").GetComponent<UISprite>();
		component.color = color;
		component.MakePixelPerfect();
		Vector3 localScale = component.transform.localScale;
		localScale.x *= 0.66f;
		localScale.y *= 0.66f;
		component.transform.localScale = localScale;
		Utility.FindGameObject(gameObject, "LblLevel").GetComponent<UILabel>().color = color;
		GameObject gameObject4 = Utility.FindGameObject(gameObject, "ProgHp");
		UISlider component2 = gameObject4.GetComponent<UISlider>();
		component2.foreground.GetComponent<UISprite>().color = color;
		GameObject gameObject5 = Utility.FindGameObject(gameObject, "ProgExp");
		component2 = gameObject5.GetComponent<UISlider>();
		component2.foreground.GetComponent<UISprite>().color = color;
		Utility.FindGameObject(gameObject, "LblGold").GetComponent<UILabel>().color = color;
		component = Utility.FindGameObject(gameObject, "SprBg").GetComponent<UISprite>();
		if (!flag)
		{
			if (UserData.Instance.myHeroes[heroIndex].usedType == CodeDefine.BTLPOS_NONE)
			{
				component.spriteName = "ui_unit_sellectcard_base";
			}
			else if (UserData.Instance.myHeroes[heroIndex].usedType == CodeDefine.BTLPOS_ATTACK)
			{
				component.spriteName = "ui_unit_sellectcard_usebase_att";
			}
			else
			{
				component.spriteName = "ui_unit_sellectcard_usebase_dfe";
			}
		}
		else
		{
			component.spriteName = "ui_unit_sellectcard_sellecreff";
		}
		component.color = color;
		GameObject gameObject6 = Utility.FindGameObject(gameObject, "BtnSaleX");
		GameObject gameObject7 = Utility.FindGameObject(gameObject6, "Background");
		gameObject7.GetComponent<UISprite>().color = color;
		GameObject gameObject8 = Utility.FindGameObject(gameObject, "SprGoldIcon");
		gameObject8.GetComponent<UISprite>().color = color;
	}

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
		// -1 means no hero is selected. SetItemPageView and Update both check for it.
		this.selectedHeroIndex = -1;
	}

	public void SetHeroList(UnitMenuHeroManager.SortType list_type)
	{
		this.InitHeroCards(list_type);
	}

	public void UpdateHeroListStateTag()
	{
		UnitTagAni[] componentsInChildren = this.rootScrollGrid.GetComponentsInChildren<UnitTagAni>();
		if (componentsInChildren != null)
		{
			for (int i = 0; i < componentsInChildren.Length; i++)
			{
				componentsInChildren[i].SetDataIndex(i);
			}
		}
	}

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

	private void SetItemPageView()
	{
		if (this.selectedHeroIndex == -1)
		{
			return;
		}
		this.SetHeroItem();
	}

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

	private void SetHeroCardInfo()
	{
		GameObject gameObject = Utility.FindGameObject(this.panelHeroData, "HeroCardFacePanel");
		UISprite component = Utility.FindGameObject(gameObject, "SprHeroFace").GetComponent<UISprite>();
		component.atlas = Utility.GetTownCardAtlas(Xmls.Instance.heroNames[UserData.Instance.myHeroes[this.selectedHeroIndex].nameId].standAtlas);
		component.spriteName = Xmls.Instance.heroNames[UserData.Instance.myHeroes[this.selectedHeroIndex].nameId].standSpritePrefixName + "0";
		component.MakePixelPerfect();
		component = Utility.FindGameObject(gameObject, "SprHeroCardBg").GetComponent<UISprite>();
		component.spriteName = Xmls.Instance.heroNames[UserData.Instance.myHeroes[this.selectedHeroIndex].nameId].cardColorType;
		component.MakePixelPerfect();
		component = Utility.FindGameObject(this.panelHeroCard, "SprRank").GetComponent<UISprite>();
		component.spriteName = "ui_shop_scout_herocard_rank_" + UserData.Instance.myHeroes[this.selectedHeroIndex].grade;
		component.MakePixelPerfect();
		Utility.FindGameObject(this.panelHeroCard, "LblName").GetComponent<UISysFontLabel>().Text = Xmls.Instance.heroNames[UserData.Instance.myHeroes[this.selectedHeroIndex].nameId].name;
		Utility.FindGameObject(this.panelHeroCard, "LblName").GetComponent<UISysFontLabel>().MakePixelPerfect();
		Utility.FindGameObject(this.panelHeroCard, "LblLevel").GetComponent<UISysFontLabel>().Text = "LV." + UserData.Instance.myHeroes[this.selectedHeroIndex].level;
		Utility.FindGameObject(this.panelHeroCard, "LblLevel").GetComponent<UISysFontLabel>().MakePixelPerfect();
		Utility.FindGameObject(this.panelHeroCard, "ProgHP").GetComponent<UISlider>().sliderValue = UserData.Instance.myHeroes[this.selectedHeroIndex].hp / UserData.Instance.myHeroes[this.selectedHeroIndex].hpMax;
		Utility.FindGameObject(this.panelHeroCard, "ProgMP").GetComponent<UISlider>().sliderValue = UserData.Instance.myHeroes[this.selectedHeroIndex].mp / UserData.Instance.myHeroes[this.selectedHeroIndex].mpMax;
		Utility.FindGameObject(this.panelHeroCard, "ProgEXP").GetComponent<UISlider>().sliderValue = UserData.Instance.myHeroes[this.selectedHeroIndex].exp / UserData.Instance.myHeroes[this.selectedHeroIndex].expMax;
		GameObject gameObject2 = Utility.FindGameObject(this.panelHeroCard, "SprAni1");
		component = gameObject2.GetComponent<UISprite>();
		UISpriteAnimation component2 = gameObject2.GetComponent<UISpriteAnimation>();
		if (UserData.Instance.myHeroes[this.selectedHeroIndex].usedType != CodeDefine.BTLPOS_NONE)
		{
			gameObject2.SetActive(true);
			component2.enabled = true;
			component.spriteName = "ui_unit_sellectcard_tap_use00";
			component2.namePrefix = "ui_unit_sellectcard_tap_use";
		}
		else
		{
			gameObject2.SetActive(false);
		}
		GameObject gameObject3 = Utility.FindGameObject(this.panelHeroCard, "SprAni2");
		component = gameObject3.GetComponent<UISprite>();
		component2 = gameObject3.GetComponent<UISpriteAnimation>();
		if (UserData.Instance.myHeroes[this.selectedHeroIndex].isNewAdd)
		{
			gameObject3.SetActive(true);
			component2.enabled = true;
			component.spriteName = "ui_unit_sellectcard_tap_new00";
			component2.namePrefix = "ui_unit_sellectcard_tap_new";
		}
		else if (UserData.Instance.myHeroes[this.selectedHeroIndex].isLevelup)
		{
			gameObject3.SetActive(true);
			component2.enabled = true;
			component.spriteName = "ui_unit_sellectcard_tap_levelup00";
			component2.namePrefix = "ui_unit_sellectcard_tap_levelup";
		}
		else if (UserData.Instance.myHeroes[this.selectedHeroIndex].isDeath)
		{
			gameObject3.SetActive(true);
			component2.enabled = false;
			component.spriteName = "ui_unit_sellectcard_tap_death";
		}
		else
		{
			gameObject3.SetActive(false);
		}
	}

	private void SetHeroStatPoint(int point)
	{
		GameObject gameObject = Utility.FindGameObject(this.panelHeroBaseStat, "LblPoint");
		gameObject.GetComponent<UISysFontLabel>().Text = "POINT " + point;
		gameObject.GetComponent<UISysFontLabel>().MakePixelPerfect();
	}

	private void SetHeroSkillPoint(int point)
	{
		GameObject gameObject = Utility.FindGameObject(this.panelHeroSkillSkills, "LblPoint");
		gameObject.GetComponent<UISysFontLabel>().Text = "POINT " + point;
		gameObject.GetComponent<UISysFontLabel>().MakePixelPerfect();
	}

	private void SetHeroBaseInfo()
	{
		this.lblHP.GetComponent<UISysFontLabel>().Text = string.Concat(new object[]
		{
			(int)UserData.Instance.myHeroes[this.selectedHeroIndex].hp,
			" / ",
			(int)UserData.Instance.myHeroes[this.selectedHeroIndex].hpMax
		});
		this.lblHP.GetComponent<UISysFontLabel>().MakePixelPerfect();
		GameObject gameObject = Utility.FindGameObject(this.panelHeroBaseInfo, "LblMP");
		gameObject.GetComponent<UISysFontLabel>().Text = string.Concat(new object[]
		{
			(int)UserData.Instance.myHeroes[this.selectedHeroIndex].mp,
			" / ",
			(int)UserData.Instance.myHeroes[this.selectedHeroIndex].mpMax
		});
		gameObject.GetComponent<UISysFontLabel>().MakePixelPerfect();
		GameObject gameObject2 = Utility.FindGameObject(this.panelHeroBaseInfo, "LblEXP");
		gameObject2.GetComponent<UISysFontLabel>().Text = string.Concat(new object[]
		{
			(int)UserData.Instance.myHeroes[this.selectedHeroIndex].exp,
			" / ",
			(int)UserData.Instance.myHeroes[this.selectedHeroIndex].expMax
		});
		gameObject2.GetComponent<UISysFontLabel>().MakePixelPerfect();
		GameObject gameObject3 = Utility.FindGameObject(this.panelHeroBaseInfo, "LblATK");
		gameObject3.GetComponent<UISysFontLabel>().Text = string.Empty + (int)UserData.Instance.myHeroes[this.selectedHeroIndex].atk;
		gameObject3.GetComponent<UISysFontLabel>().MakePixelPerfect();
		GameObject gameObject4 = Utility.FindGameObject(this.panelHeroBaseInfo, "LblMATK");
		gameObject4.GetComponent<UISysFontLabel>().Text = string.Empty + (int)UserData.Instance.myHeroes[this.selectedHeroIndex].mAtk;
		gameObject4.GetComponent<UISysFontLabel>().MakePixelPerfect();
		GameObject gameObject5 = Utility.FindGameObject(this.panelHeroBaseInfo, "LblDEF");
		gameObject5.GetComponent<UISysFontLabel>().Text = string.Empty + (int)UserData.Instance.myHeroes[this.selectedHeroIndex].def;
		gameObject5.GetComponent<UISysFontLabel>().MakePixelPerfect();
		GameObject gameObject6 = Utility.FindGameObject(this.panelHeroBaseInfo, "LblMDEF");
		gameObject6.GetComponent<UISysFontLabel>().Text = string.Empty + (int)UserData.Instance.myHeroes[this.selectedHeroIndex].mDef;
		gameObject6.GetComponent<UISysFontLabel>().MakePixelPerfect();
		GameObject gameObject7 = Utility.FindGameObject(this.panelHeroBaseInfo, "LblACC");
		gameObject7.GetComponent<UISysFontLabel>().Text = string.Empty + UserData.Instance.myHeroes[this.selectedHeroIndex].hit;
		gameObject7.GetComponent<UISysFontLabel>().MakePixelPerfect();
		GameObject gameObject8 = Utility.FindGameObject(this.panelHeroBaseInfo, "LblAVO");
		gameObject8.GetComponent<UISysFontLabel>().Text = string.Empty + UserData.Instance.myHeroes[this.selectedHeroIndex].avo;
		gameObject8.GetComponent<UISysFontLabel>().MakePixelPerfect();
		GameObject gameObject9 = Utility.FindGameObject(this.panelHeroBaseInfo, "LblCRI");
		gameObject9.GetComponent<UISysFontLabel>().Text = string.Empty + UserData.Instance.myHeroes[this.selectedHeroIndex].cri;
		gameObject9.GetComponent<UISysFontLabel>().MakePixelPerfect();
		GameObject gameObject10 = Utility.FindGameObject(this.panelHeroBaseInfo, "LblRES");
		gameObject10.GetComponent<UISysFontLabel>().Text = string.Empty + UserData.Instance.myHeroes[this.selectedHeroIndex].res;
		gameObject10.GetComponent<UISysFontLabel>().MakePixelPerfect();
		GameObject gameObject11 = Utility.FindGameObject(this.panelHeroBaseInfo, "LblText");
		gameObject11.GetComponent<UISysFontLabel>().Text = Xmls.Instance.heroNames[UserData.Instance.myHeroes[this.selectedHeroIndex].nameId].text;
		gameObject11.GetComponent<UISysFontLabel>().MakePixelPerfect();
	}

	private void SetHeroStatusSTR(int val)
	{
		GameObject gameObject = Utility.FindGameObject(this.panelHeroBaseStat, "LblSTR");
		int num = CharacterData.GetEquipItemStr(UserData.Instance.myHeroes[this.selectedHeroIndex]) + UserData.Instance.myHeroes[this.selectedHeroIndex].strBonus;
		int con = UserData.Instance.myHeroes[this.selectedHeroIndex].con + UserData.Instance.myHeroes[this.selectedHeroIndex].conBonus;
		float passiveTotalValue = CharacterData.GetPassiveTotalValue1(UserData.Instance.myHeroes[this.selectedHeroIndex], CodeDefine.PASSIVE_WINWIN);
		if (passiveTotalValue > 0f)
		{
			// The PASSIVE_WINWIN passive adds total CON divided by the passive value to the STR
			// bonus. Example: CON 40 with a value of 4 shows "+10". The > 0 guard keeps a zero
			// value from dividing.
			num += (int)((float)con / passiveTotalValue);
		}
		// A zero bonus shows only the base value, with no "(+0)" suffix.
		if (num != 0)
		{
			gameObject.GetComponent<UISysFontLabel>().Text = val + " (+" + num + ")";
		}
		else
		{
			gameObject.GetComponent<UISysFontLabel>().Text = val + string.Empty;
		}
		gameObject.GetComponent<UISysFontLabel>().MakePixelPerfect();
	}

	private void SetHeroStatusCON(int val)
	{
		GameObject gameObject = Utility.FindGameObject(this.panelHeroBaseStat, "LblCON");
		int num = CharacterData.GetEquipItemCon(UserData.Instance.myHeroes[this.selectedHeroIndex]) + UserData.Instance.myHeroes[this.selectedHeroIndex].conBonus;
		if (num != 0)
		{
			gameObject.GetComponent<UISysFontLabel>().Text = val + " (+" + num + ")";
		}
		else
		{
			gameObject.GetComponent<UISysFontLabel>().Text = val + string.Empty;
		}
		gameObject.GetComponent<UISysFontLabel>().MakePixelPerfect();
	}

	private void SetHeroStatusDEX(int val)
	{
		GameObject gameObject = Utility.FindGameObject(this.panelHeroBaseStat, "LblDEX");
		int num = CharacterData.GetEquipItemDex(UserData.Instance.myHeroes[this.selectedHeroIndex]) + UserData.Instance.myHeroes[this.selectedHeroIndex].dexBonus;
		if (num != 0)
		{
			gameObject.GetComponent<UISysFontLabel>().Text = val + " (+" + num + ")";
		}
		else
		{
			gameObject.GetComponent<UISysFontLabel>().Text = val + string.Empty;
		}
		gameObject.GetComponent<UISysFontLabel>().MakePixelPerfect();
	}

	private void SetHeroStatusINT(int val)
	{
		GameObject gameObject = Utility.FindGameObject(this.panelHeroBaseStat, "LblINT");
		int num = CharacterData.GetEquipItemInt(UserData.Instance.myHeroes[this.selectedHeroIndex]) + UserData.Instance.myHeroes[this.selectedHeroIndex].intelBonus;
		if (num != 0)
		{
			gameObject.GetComponent<UISysFontLabel>().Text = val + " (+" + num + ")";
		}
		else
		{
			gameObject.GetComponent<UISysFontLabel>().Text = val + string.Empty;
		}
		gameObject.GetComponent<UISysFontLabel>().MakePixelPerfect();
	}

	private void SetHeroStatusWIS(int val)
	{
		GameObject gameObject = Utility.FindGameObject(this.panelHeroBaseStat, "LblWIS");
		int num = CharacterData.GetEquipItemWis(UserData.Instance.myHeroes[this.selectedHeroIndex]) + UserData.Instance.myHeroes[this.selectedHeroIndex].wisBonus;
		if (num != 0)
		{
			gameObject.GetComponent<UISysFontLabel>().Text = val + " (+" + num + ")";
		}
		else
		{
			gameObject.GetComponent<UISysFontLabel>().Text = val + string.Empty;
		}
		gameObject.GetComponent<UISysFontLabel>().MakePixelPerfect();
	}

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

	private void CreateItemIcon(GameObject pos_target, XmlData.XmlItem item, string go_name)
	{
		GameObject gameObject = UnityEngine.Object.Instantiate(Utility.GetTownPrefab("Item/ItemIcon"), Vector3.zero, Quaternion.identity) as GameObject;
		Transform transform = gameObject.transform;
		transform.transform.parent = pos_target.transform.parent;
		transform.localScale = transform.parent.localScale;
		transform.localPosition = pos_target.transform.localPosition;
		// The icon's button and collider are removed so the equipped icon cannot be clicked. It is
		// named after the slot so RemoveAllItemGameObjects and the equip methods can find and
		// destroy it.
		UnityEngine.Object.Destroy(transform.GetComponent<UIButtonMessage>());
		UnityEngine.Object.Destroy(transform.GetComponent<BoxCollider>());
		transform.name = go_name;
		GameObject gameObject2 = Utility.FindGameObject(transform.gameObject, "SpriteIcon");
		UISprite component = gameObject2.GetComponent<UISprite>();
		component.atlas = Utility.GetTownAtlas(item.atlasName);
		component.spriteName = item.spriteName;
		component.MakePixelPerfect();
		GameObject gameObject3 = Utility.FindGameObject(transform.gameObject, "SprInitial");
		GameObject gameObject4 = Utility.FindGameObject(transform.gameObject, "SprOutline");
		// itemRare 0 means a plain item: the rarity marker is hidden and only the normal frame is
		// shown. Any rarity other than 0 or Magic is drawn with the rare frame.
		if (item.itemRare == 0)
		{
			gameObject3.SetActive(false);
			component = gameObject4.GetComponent<UISprite>();
			component.spriteName = "ui_shop_item_iconbox_nomal";
			component.MakePixelPerfect();
		}
		else if (item.itemRare == HeroItemRare.Magic)
		{
			component = gameObject3.GetComponent<UISprite>();
			component.spriteName = "ui_shop_item_iconbox_magicicon";
			component.MakePixelPerfect();
			component = gameObject4.GetComponent<UISprite>();
			component.spriteName = "ui_shop_item_iconbox_magic";
			component.MakePixelPerfect();
		}
		else
		{
			component = gameObject3.GetComponent<UISprite>();
			component.spriteName = "ui_shop_item_iconbox_rareicon";
			component.MakePixelPerfect();
			component = gameObject4.GetComponent<UISprite>();
			component.spriteName = "ui_shop_item_iconbox_rare";
			component.MakePixelPerfect();
		}
		GameObject gameObject5 = Utility.FindGameObject(transform.gameObject, "LblItemLv");
		// Item level 0 hides the "+N" label entirely.
		if (item.itemLevel == 0)
		{
			gameObject5.SetActive(false);
		}
		else
		{
			UISysFontLabel component2 = gameObject5.GetComponent<UISysFontLabel>();
			component2.Text = "+" + item.itemLevel;
		}
	}

	public void SetHeroSkillActive()
	{
		int nameId = UserData.Instance.myHeroes[this.selectedHeroIndex].nameId;
		string spriteName = "ui_unit_heroinfo_skill_levelguage_actbar";
		string spriteName2 = "ui_unit_heroinfo_skill_levelguage_actbase";
		UISprite component = Utility.FindGameObject(this.panelSkillActive, "SprSkill1Icon").GetComponent<UISprite>();
		component.atlas = Utility.GetTownAtlas(UserData.Instance.myHeroes[this.selectedHeroIndex].skillA1.skillInfo.atlasName);
		component.spriteName = UserData.Instance.myHeroes[this.selectedHeroIndex].skillA1.skillInfo.spriteOnName;
		// Hero table rows are read at nameId * 5. The unlock levels openA1..openP4 come from that
		// row, e.g. nameId 3 reads row 15.
		if (UserData.Instance.myHeroes[this.selectedHeroIndex].level >= Xmls.Instance.heroes[nameId * 5].openA1)
		{
			component.color = new Color(1f, 1f, 1f, 1f);
		}
		else
		{
			// A skill the hero's level has not unlocked yet is drawn darkened at 0.3 brightness.
			// It is still shown and can be tapped for info.
			component.color = new Color(0.3f, 0.3f, 0.3f, 1f);
		}
		component.MakePixelPerfect();
		Utility.FindGameObject(this.panelSkillActive, "LblSkill1Point").GetComponent<UILabel>().text = string.Empty + UserData.Instance.myHeroes[this.selectedHeroIndex].skillA1.level;
		GameObject gameObject = Utility.FindGameObject(this.panelSkillActive, "Skill1Btn");
		// 10 is the skill level cap, the same as MAXIMUM_SKILL. The plus button fades to 0.3 alpha
		// once the cap is reached.
		if (UserData.Instance.myHeroes[this.selectedHeroIndex].skillA1.level < 10)
		{
			Utility.FindGameObject(gameObject, "Background").GetComponent<UISprite>().alpha = 1f;
		}
		else
		{
			Utility.FindGameObject(gameObject, "Background").GetComponent<UISprite>().alpha = 0.3f;
		}
		component = Utility.FindGameObject(this.panelSkillActive, "SprSkill2Icon").GetComponent<UISprite>();
		component.atlas = Utility.GetTownAtlas(UserData.Instance.myHeroes[this.selectedHeroIndex].skillA2.skillInfo.atlasName);
		component.spriteName = UserData.Instance.myHeroes[this.selectedHeroIndex].skillA2.skillInfo.spriteOnName;
		if (UserData.Instance.myHeroes[this.selectedHeroIndex].level >= Xmls.Instance.heroes[nameId * 5].openA2)
		{
			component.color = new Color(1f, 1f, 1f, 1f);
		}
		else
		{
			component.color = new Color(0.3f, 0.3f, 0.3f, 1f);
		}
		component.MakePixelPerfect();
		Utility.FindGameObject(this.panelSkillActive, "LblSkill2Point").GetComponent<UILabel>().text = string.Empty + UserData.Instance.myHeroes[this.selectedHeroIndex].skillA2.level;
		GameObject gameObject2 = Utility.FindGameObject(this.panelSkillActive, "Skill2Btn");
		if (UserData.Instance.myHeroes[this.selectedHeroIndex].skillA2.level < 10)
		{
			Utility.FindGameObject(gameObject2, "Background").GetComponent<UISprite>().alpha = 1f;
		}
		else
		{
			Utility.FindGameObject(gameObject2, "Background").GetComponent<UISprite>().alpha = 0.3f;
		}
		component = Utility.FindGameObject(this.panelSkillActive, "SprSkill3Icon").GetComponent<UISprite>();
		component.atlas = Utility.GetTownAtlas(UserData.Instance.myHeroes[this.selectedHeroIndex].skillA3.skillInfo.atlasName);
		component.spriteName = UserData.Instance.myHeroes[this.selectedHeroIndex].skillA3.skillInfo.spriteOnName;
		if (UserData.Instance.myHeroes[this.selectedHeroIndex].level >= Xmls.Instance.heroes[nameId * 5].openA3)
		{
			component.color = new Color(1f, 1f, 1f, 1f);
		}
		else
		{
			component.color = new Color(0.3f, 0.3f, 0.3f, 1f);
		}
		component.MakePixelPerfect();
		Utility.FindGameObject(this.panelSkillActive, "LblSkill3Point").GetComponent<UILabel>().text = string.Empty + UserData.Instance.myHeroes[this.selectedHeroIndex].skillA3.level;
		GameObject gameObject3 = Utility.FindGameObject(this.panelSkillActive, "Skill3Btn");
		if (UserData.Instance.myHeroes[this.selectedHeroIndex].skillA3.level < 10)
		{
			Utility.FindGameObject(gameObject3, "Background").GetComponent<UISprite>().alpha = 1f;
		}
		else
		{
			Utility.FindGameObject(gameObject3, "Background").GetComponent<UISprite>().alpha = 0.3f;
		}
		// Each connector line lights up when the skill after it unlocks: line 0 follows A2's level
		// and line 1 follows A3's.
		component = Utility.FindGameObject(this.panelSkillActive, "SprLine0").GetComponent<UISprite>();
		if (UserData.Instance.myHeroes[this.selectedHeroIndex].level >= Xmls.Instance.heroes[nameId * 5].openA2)
		{
			component.spriteName = spriteName;
		}
		else
		{
			component.spriteName = spriteName2;
		}
		component.MakePixelPerfect();
		component = Utility.FindGameObject(this.panelSkillActive, "SprLine1").GetComponent<UISprite>();
		if (UserData.Instance.myHeroes[this.selectedHeroIndex].level >= Xmls.Instance.heroes[nameId * 5].openA3)
		{
			component.spriteName = spriteName;
		}
		else
		{
			component.spriteName = spriteName2;
		}
		component.MakePixelPerfect();
	}

	public void SetHeroSkillPassive()
	{
		int nameId = UserData.Instance.myHeroes[this.selectedHeroIndex].nameId;
		string spriteName = "ui_unit_heroinfo_skill_levelguage_bar";
		string spriteName2 = "ui_unit_heroinfo_skill_levelguage_actbase";
		UISprite component = Utility.FindGameObject(this.panelSkillPassive, "SprSkill1Icon").GetComponent<UISprite>();
		component.atlas = Utility.GetTownAtlas(UserData.Instance.myHeroes[this.selectedHeroIndex].skillP1.skillInfo.atlasName);
		component.spriteName = UserData.Instance.myHeroes[this.selectedHeroIndex].skillP1.skillInfo.spriteOnName;
		if (UserData.Instance.myHeroes[this.selectedHeroIndex].level >= Xmls.Instance.heroes[nameId * 5].openP1)
		{
			component.color = new Color(1f, 1f, 1f, 1f);
		}
		else
		{
			component.color = new Color(0.3f, 0.3f, 0.3f, 1f);
		}
		component.MakePixelPerfect();
		Utility.FindGameObject(this.panelSkillPassive, "LblSkill1Point").GetComponent<UILabel>().text = string.Empty + UserData.Instance.myHeroes[this.selectedHeroIndex].skillP1.level;
		GameObject gameObject = Utility.FindGameObject(this.panelSkillPassive, "Skill1Btn");
		if (UserData.Instance.myHeroes[this.selectedHeroIndex].skillP1.level < 10)
		{
			Utility.FindGameObject(gameObject, "Background").GetComponent<UISprite>().alpha = 1f;
		}
		else
		{
			Utility.FindGameObject(gameObject, "Background").GetComponent<UISprite>().alpha = 0.3f;
		}
		component = Utility.FindGameObject(this.panelSkillPassive, "SprSkill2Icon").GetComponent<UISprite>();
		component.atlas = Utility.GetTownAtlas(UserData.Instance.myHeroes[this.selectedHeroIndex].skillP2.skillInfo.atlasName);
		component.spriteName = UserData.Instance.myHeroes[this.selectedHeroIndex].skillP2.skillInfo.spriteOnName;
		if (UserData.Instance.myHeroes[this.selectedHeroIndex].level >= Xmls.Instance.heroes[nameId * 5].openP2)
		{
			component.color = new Color(1f, 1f, 1f, 1f);
		}
		else
		{
			component.color = new Color(0.3f, 0.3f, 0.3f, 1f);
		}
		component.MakePixelPerfect();
		Utility.FindGameObject(this.panelSkillPassive, "LblSkill2Point").GetComponent<UILabel>().text = string.Empty + UserData.Instance.myHeroes[this.selectedHeroIndex].skillP2.level;
		GameObject gameObject2 = Utility.FindGameObject(this.panelSkillPassive, "Skill2Btn");
		if (UserData.Instance.myHeroes[this.selectedHeroIndex].skillP2.level < 10)
		{
			Utility.FindGameObject(gameObject2, "Background").GetComponent<UISprite>().alpha = 1f;
		}
		else
		{
			Utility.FindGameObject(gameObject2, "Background").GetComponent<UISprite>().alpha = 0.3f;
		}
		component = Utility.FindGameObject(this.panelSkillPassive, "SprSkill3Icon").GetComponent<UISprite>();
		component.atlas = Utility.GetTownAtlas(UserData.Instance.myHeroes[this.selectedHeroIndex].skillP3.skillInfo.atlasName);
		component.spriteName = UserData.Instance.myHeroes[this.selectedHeroIndex].skillP3.skillInfo.spriteOnName;
		if (UserData.Instance.myHeroes[this.selectedHeroIndex].level >= Xmls.Instance.heroes[nameId * 5].openP3)
		{
			component.color = new Color(1f, 1f, 1f, 1f);
		}
		else
		{
			component.color = new Color(0.3f, 0.3f, 0.3f, 1f);
		}
		component.MakePixelPerfect();
		Utility.FindGameObject(this.panelSkillPassive, "LblSkill3Point").GetComponent<UILabel>().text = string.Empty + UserData.Instance.myHeroes[this.selectedHeroIndex].skillP3.level;
		GameObject gameObject3 = Utility.FindGameObject(this.panelSkillPassive, "Skill3Btn");
		if (UserData.Instance.myHeroes[this.selectedHeroIndex].skillP3.level < 10)
		{
			Utility.FindGameObject(gameObject3, "Background").GetComponent<UISprite>().alpha = 1f;
		}
		else
		{
			Utility.FindGameObject(gameObject3, "Background").GetComponent<UISprite>().alpha = 0.3f;
		}
		component = Utility.FindGameObject(this.panelSkillPassive, "SprSkill4Icon").GetComponent<UISprite>();
		component.atlas = Utility.GetTownAtlas(UserData.Instance.myHeroes[this.selectedHeroIndex].skillP4.skillInfo.atlasName);
		component.spriteName = UserData.Instance.myHeroes[this.selectedHeroIndex].skillP4.skillInfo.spriteOnName;
		if (UserData.Instance.myHeroes[this.selectedHeroIndex].level >= Xmls.Instance.heroes[nameId * 5].openP4)
		{
			component.color = new Color(1f, 1f, 1f, 1f);
		}
		else
		{
			component.color = new Color(0.3f, 0.3f, 0.3f, 1f);
		}
		component.MakePixelPerfect();
		Utility.FindGameObject(this.panelSkillPassive, "LblSkill4Point").GetComponent<UILabel>().text = string.Empty + UserData.Instance.myHeroes[this.selectedHeroIndex].skillP4.level;
		GameObject gameObject4 = Utility.FindGameObject(this.panelSkillPassive, "Skill4Btn");
		if (UserData.Instance.myHeroes[this.selectedHeroIndex].skillP4.level < 10)
		{
			Utility.FindGameObject(gameObject4, "Background").GetComponent<UISprite>().alpha = 1f;
		}
		else
		{
			Utility.FindGameObject(gameObject4, "Background").GetComponent<UISprite>().alpha = 0.3f;
		}
		component = Utility.FindGameObject(this.panelSkillPassive, "SprLine0").GetComponent<UISprite>();
		if (UserData.Instance.myHeroes[this.selectedHeroIndex].level >= Xmls.Instance.heroes[nameId * 5].openP2)
		{
			component.spriteName = spriteName;
		}
		else
		{
			component.spriteName = spriteName2;
		}
		component.MakePixelPerfect();
		component = Utility.FindGameObject(this.panelSkillPassive, "SprLine1").GetComponent<UISprite>();
		if (UserData.Instance.myHeroes[this.selectedHeroIndex].level >= Xmls.Instance.heroes[nameId * 5].openP3)
		{
			component.spriteName = spriteName;
		}
		else
		{
			component.spriteName = spriteName2;
		}
		component.MakePixelPerfect();
		component = Utility.FindGameObject(this.panelSkillPassive, "SprLine2").GetComponent<UISprite>();
		if (UserData.Instance.myHeroes[this.selectedHeroIndex].level >= Xmls.Instance.heroes[nameId * 5].openP4)
		{
			component.spriteName = spriteName;
		}
		else
		{
			component.spriteName = spriteName2;
		}
		component.MakePixelPerfect();
	}

	public bool IsHeroItemList()
	{
		return this.panelHeroItemList.active;
	}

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

	public void EquipHeroItemWeapon(int itemIndex)
	{
		// Takes a snapshot of the currently worn weapon. An itemName of "0" marks an empty slot,
		// so nothing is returned to inventory.
		XmlData.XmlItem xmlItem = default(XmlData.XmlItem);
		if (UserData.Instance.myHeroes[this.selectedHeroIndex].weapon.atlasName != null && UserData.Instance.myHeroes[this.selectedHeroIndex].weapon.atlasName != string.Empty)
		{
			xmlItem = UserData.Instance.myHeroes[this.selectedHeroIndex].weapon;
		}
		else
		{
			xmlItem.itemName = "0";
		}
		// The new weapon must be equipped before it is removed from inventory, because itemIndex
		// refers to the inventory as it was before removal.
		CharacterData.SetWeaponItem(UserData.Instance.myHeroes[this.selectedHeroIndex], UserData.Instance.invenItemWeapon[itemIndex]);
		UserData.Instance.UserRemoveItemWeaponFromInven(itemIndex);
		// The previously worn item goes back into inventory, and the inventory is re-sorted so
		// list positions stay ordered.
		if (xmlItem.itemName != "0")
		{
			UserData.Instance.UserAddItemWeaponToInven(xmlItem, false);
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
		// Stats are recalculated after every gear change so the derived values and bonuses shown
		// stay current.
		this.RefreshCharacterDatas();
		QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Item_Equip);
	}

	public void UnEquipHeroItemWeapon()
	{
		XmlData.XmlItem xmlItem = default(XmlData.XmlItem);
		if (UserData.Instance.myHeroes[this.selectedHeroIndex].weapon.atlasName != null && UserData.Instance.myHeroes[this.selectedHeroIndex].weapon.atlasName != string.Empty)
		{
			xmlItem = UserData.Instance.myHeroes[this.selectedHeroIndex].weapon;
		}
		else
		{
			xmlItem.itemName = "0";
		}
		// An item whose itemName is "0" is what an empty slot holds, so equipping it clears the
		// weapon.
		XmlData.XmlItem equipWeapon = default(XmlData.XmlItem);
		equipWeapon.itemName = "0";
		CharacterData.SetWeaponItem(UserData.Instance.myHeroes[this.selectedHeroIndex], equipWeapon);
		if (xmlItem.itemName != "0")
		{
			UserData.Instance.UserAddItemWeaponToInven(xmlItem, false);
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

	public void EquipHeroItemHead(int itemIndex)
	{
		XmlData.XmlItem xmlItem = default(XmlData.XmlItem);
		if (UserData.Instance.myHeroes[this.selectedHeroIndex].head.atlasName != null && UserData.Instance.myHeroes[this.selectedHeroIndex].head.atlasName != string.Empty)
		{
			xmlItem = UserData.Instance.myHeroes[this.selectedHeroIndex].head;
		}
		else
		{
			xmlItem.itemName = "0";
		}
		CharacterData.SetHeadItem(UserData.Instance.myHeroes[this.selectedHeroIndex], UserData.Instance.invenItemHead[itemIndex]);
		UserData.Instance.UserRemoveItemHeadFromInven(itemIndex);
		if (xmlItem.itemName != "0")
		{
			UserData.Instance.UserAddItemHeadToInven(xmlItem, false);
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

	public void UnEquipHeroItemHead()
	{
		XmlData.XmlItem xmlItem = default(XmlData.XmlItem);
		if (UserData.Instance.myHeroes[this.selectedHeroIndex].head.atlasName != null && UserData.Instance.myHeroes[this.selectedHeroIndex].head.atlasName != string.Empty)
		{
			xmlItem = UserData.Instance.myHeroes[this.selectedHeroIndex].head;
		}
		else
		{
			xmlItem.itemName = "0";
		}
		XmlData.XmlItem equipHead = default(XmlData.XmlItem);
		equipHead.itemName = "0";
		CharacterData.SetHeadItem(UserData.Instance.myHeroes[this.selectedHeroIndex], equipHead);
		if (xmlItem.itemName != "0")
		{
			UserData.Instance.UserAddItemHeadToInven(xmlItem, false);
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

	public void EquipHeroItemArmor(int itemIndex)
	{
		XmlData.XmlItem xmlItem = default(XmlData.XmlItem);
		if (UserData.Instance.myHeroes[this.selectedHeroIndex].armor.atlasName != null && UserData.Instance.myHeroes[this.selectedHeroIndex].armor.atlasName != string.Empty)
		{
			xmlItem = UserData.Instance.myHeroes[this.selectedHeroIndex].armor;
		}
		else
		{
			xmlItem.itemName = "0";
		}
		CharacterData.SetArmorItem(UserData.Instance.myHeroes[this.selectedHeroIndex], UserData.Instance.invenItemArmor[itemIndex]);
		UserData.Instance.UserRemoveItemArmorFromInven(itemIndex);
		if (xmlItem.itemName != "0")
		{
			UserData.Instance.UserAddItemArmorToInven(xmlItem, false);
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

	public void UnEquipHeroItemArmor()
	{
		XmlData.XmlItem xmlItem = default(XmlData.XmlItem);
		if (UserData.Instance.myHeroes[this.selectedHeroIndex].armor.atlasName != null && UserData.Instance.myHeroes[this.selectedHeroIndex].armor.atlasName != string.Empty)
		{
			xmlItem = UserData.Instance.myHeroes[this.selectedHeroIndex].armor;
		}
		else
		{
			xmlItem.itemName = "0";
		}
		XmlData.XmlItem equipArmor = default(XmlData.XmlItem);
		equipArmor.itemName = "0";
		CharacterData.SetArmorItem(UserData.Instance.myHeroes[this.selectedHeroIndex], equipArmor);
		if (xmlItem.itemName != "0")
		{
			UserData.Instance.UserAddItemArmorToInven(xmlItem, false);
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

	public void EquipHeroItemAccessory(int itemIndex)
	{
		XmlData.XmlItem xmlItem = default(XmlData.XmlItem);
		if (UserData.Instance.myHeroes[this.selectedHeroIndex].accessory.atlasName != null && UserData.Instance.myHeroes[this.selectedHeroIndex].accessory.atlasName != string.Empty)
		{
			xmlItem = UserData.Instance.myHeroes[this.selectedHeroIndex].accessory;
		}
		else
		{
			xmlItem.itemName = "0";
		}
		CharacterData.SetAccessoryItem(UserData.Instance.myHeroes[this.selectedHeroIndex], UserData.Instance.invenItemAccessory[itemIndex]);
		UserData.Instance.UserRemoveItemAccessoryFromInven(itemIndex);
		if (xmlItem.itemName != "0")
		{
			UserData.Instance.UserAddItemAccessoryToInven(xmlItem, false);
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

	public void UnEquipHeroItemAccessory()
	{
		XmlData.XmlItem xmlItem = default(XmlData.XmlItem);
		if (UserData.Instance.myHeroes[this.selectedHeroIndex].accessory.atlasName != null && UserData.Instance.myHeroes[this.selectedHeroIndex].accessory.atlasName != string.Empty)
		{
			xmlItem = UserData.Instance.myHeroes[this.selectedHeroIndex].accessory;
		}
		else
		{
			xmlItem.itemName = "0";
		}
		XmlData.XmlItem equipAccessory = default(XmlData.XmlItem);
		equipAccessory.itemName = "0";
		CharacterData.SetAccessoryItem(UserData.Instance.myHeroes[this.selectedHeroIndex], equipAccessory);
		if (xmlItem.itemName != "0")
		{
			UserData.Instance.UserAddItemAccessoryToInven(xmlItem, false);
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

	private void ScrollCardClicked(GameObject sender)
	{
		int num = int.Parse(sender.name);
		Debug.Log(string.Concat(new object[]
		{
			"Card Name : ",
			sender.name,
			", idx=",
			num
		}));
		this.selectedHeroIndex = num;
		// In ListSelect mode a tap picks a hero for another screen instead of opening its details.
		// Heroes in training are refused. MedicalMenu is not sent HeroListClicked.
		if (this.heroUIMod == UnitMenuHeroManager.HeroUIMod.ListSelect)
		{
			if (UserData.Instance.myHeroes[this.selectedHeroIndex].training)
			{
				Strings.ShowPopupAlertMsg(base.gameObject, MsgId.MsgHeroAlreadyTraining);
				this.mapUIMgr.PlaySound(MapSound.EFT_018_ERROR);
				return;
			}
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
			this.SelectedCard(num);
			this.mapUIMgr.PlaySound(MapSound.EFT_016_BUTTON);
		}
	}

	public void ScrollCardInfoClicked(GameObject sender)
	{
		// The info button is a direct child of the card, so its parent's name is the hero index.
		int num = int.Parse(sender.transform.parent.name);
		Debug.Log(string.Concat(new object[]
		{
			"----0Card Name : ",
			sender.transform.parent.name,
			", idx=",
			num
		}));
		this.SelectedCard(num);
		this.mapUIMgr.PlaySound(MapSound.EFT_016_BUTTON);
		GameObject gameObject = GameObject.Find("BattleMenu");
		if (gameObject != null)
		{
			gameObject.GetComponent<BattleMenuManager>().SetHideBattleBottomTab();
		}
	}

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

	public void SaleHeroClicked(GameObject sender)
	{
		// The sale button sits three levels below the card root, so the card index comes from the
		// great-grandparent's name. If the card prefab hierarchy changes, this depth must change
		// with it.
		int num = int.Parse(sender.transform.parent.parent.parent.name);
		Debug.Log(string.Concat(new object[]
		{
			"Card Name : ",
			sender.name,
			", idx=",
			num
		}));
		this.selectedHeroIndex = num;
		if (UserData.Instance.myHeroes[this.selectedHeroIndex].training)
		{
			Strings.ShowPopupAlertMsg(base.gameObject, MsgId.MsgHeroAlreadyTraining);
			if (this.mapUIMgr != null)
			{
				this.mapUIMgr.PlaySound(MapSound.EFT_018_ERROR);
			}
			return;
		}
		// A hero that still wears any gear cannot be sold. A slot counts as worn when its
		// atlasName is non-empty.
		if ((UserData.Instance.myHeroes[this.selectedHeroIndex].weapon.atlasName != null && UserData.Instance.myHeroes[this.selectedHeroIndex].weapon.atlasName != string.Empty) || (UserData.Instance.myHeroes[this.selectedHeroIndex].head.atlasName != null && UserData.Instance.myHeroes[this.selectedHeroIndex].head.atlasName != string.Empty) || (UserData.Instance.myHeroes[this.selectedHeroIndex].armor.atlasName != null && UserData.Instance.myHeroes[this.selectedHeroIndex].armor.atlasName != string.Empty) || (UserData.Instance.myHeroes[this.selectedHeroIndex].accessory.atlasName != null && UserData.Instance.myHeroes[this.selectedHeroIndex].accessory.atlasName != string.Empty))
		{
			Strings.ShowPopupAlertMsg(base.gameObject, MsgId.MsgHeroSaleExistItem);
			if (this.mapUIMgr != null)
			{
				this.mapUIMgr.PlaySound(MapSound.EFT_018_ERROR);
			}
			return;
		}
		// A hero in an active trade cannot be sold either.
		if (UserData.Instance.myHeroes[this.selectedHeroIndex].trading)
		{
			Strings.ShowPopupAlertMsg(base.gameObject, MsgId.MsgTradeNotice);
			if (this.mapUIMgr != null)
			{
				this.mapUIMgr.PlaySound(MapSound.EFT_018_ERROR);
			}
			return;
		}
		// The price shown here is recomputed on confirmation from the same level and grade.
		string objString = Utility.ReturnCommaNum(CharacterData.GetPrice(UserData.Instance.myHeroes[this.selectedHeroIndex].level, UserData.Instance.myHeroes[this.selectedHeroIndex].grade), false);
		this.sb.Remove(0, this.sb.Length);
		this.sb.Append(objString);
		Strings.ShowPopupSelectMsg(base.gameObject, MsgId.MsgSaleHero, this.sb);
		if (this.mapUIMgr != null)
		{
			this.mapUIMgr.PlaySound(MapSound.EFT_016_BUTTON);
		}
	}

	public void SetHeroUIMode(UnitMenuHeroManager.HeroUIMod hero_ui_mod)
	{
		this.heroUIMod = hero_ui_mod;
		Debug.Log("heroUIMod=" + this.heroUIMod);
		if (this.heroUIMod == UnitMenuHeroManager.HeroUIMod.List)
		{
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
			GameObject gameObject = Utility.FindGameObject(this.panelHeroDataTab, "Tab1Status");
			gameObject.GetComponent<UICheckbox>().isChecked = true;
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

	public void SetHideBottomUI()
	{
		this.panelHeroDataTab.SetActive(false);
		this.panelHeroSortTab.SetActive(false);
	}

	private void HeroPlusClicked(GameObject sender)
	{
		int num = -1;
		for (int i = 0; i < Xmls.Instance.starShop.Length; i++)
		{
			if (Xmls.Instance.starShop[i].no == 30)
			{
				num = i;
				break;
			}
		}
		if (num != -1)
		{
			if ((int)Xmls.Instance.starShop[num].price > UserData.Instance.getUserStar())
			{
				Strings.ShowPopupSelectMsg(base.gameObject, MsgId.MsgNoStar);
				this.mapUIMgr.PlaySound(MapSound.EFT_018_ERROR);
			}
			else if (UserData.Instance.userHeroSlotPack >= 50)
			{
				this.sb.Remove(0, this.sb.Length);
				this.sb.Append(Xmls.Instance.starShop[num].name);
				Strings.ShowPopupAlertMsg(base.gameObject, MsgId.MsgCannotBuySlotpackItem, this.sb);
				this.mapUIMgr.PlaySound(MapSound.EFT_016_BUTTON);
			}
			else
			{
				this.sb.Remove(0, this.sb.Length);
				this.sb.AppendFormat("{0}|{1}", Utility.GetMoneyFormatString((int)Xmls.Instance.starShop[num].price), Xmls.Instance.starShop[num].explainText);
				Strings.ShowPopupSelectMsg(base.gameObject, MsgId.MsgHeroSlotPlus, this.sb);
				this.mapUIMgr.PlaySound(MapSound.EFT_016_BUTTON);
			}
		}
	}

	public void CloseSaleMode()
	{
		this.isHeroSaleMode = false;
		this.UpdateHeroSaleButton();
		this.UpdateHeroNum();
	}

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

	public void UpdateHeroSaleButton()
	{
		if (this.rootScrollGrid == null)
		{
			return;
		}
		UIImageButton component = this.btnHeroSale.GetComponent<UIImageButton>();
		if (this.isHeroSaleMode)
		{
			component.normalSprite = "ui_unit_rowtap_button_hero_on";
			component.hoverSprite = "ui_unit_rowtap_button_hero_on";
			component.pressedSprite = "ui_unit_rowtap_button_hero_off";
			GameObject gameObject = Utility.FindGameObject(this.btnHeroSale, "Background");
			gameObject.GetComponent<UISprite>().spriteName = "ui_unit_rowtap_button_hero_on";
			gameObject.GetComponent<UISprite>().MakePixelPerfect();
			UIPanel[] componentsInChildren = this.rootScrollGrid.GetComponentsInChildren<UIPanel>();
			for (int i = 0; i < componentsInChildren.Length; i++)
			{
				UIPanel uIPanel = componentsInChildren[i];
				if (uIPanel.gameObject.name == "GuidePanel")
				{
					// An active SprTypeBg marks a card that holds a hero. Empty and filler cards
					// keep the sale panel and both bars hidden in either mode.
					if (Utility.FindGameObject(uIPanel.gameObject.transform.parent.gameObject, "SprTypeBg").active)
					{
						Utility.FindGameObject(uIPanel.gameObject, "SalePanel").SetActive(true);
						Utility.FindGameObject(uIPanel.gameObject, "ProgExp").SetActive(false);
						Utility.FindGameObject(uIPanel.gameObject, "ProgHp").SetActive(false);
					}
					else
					{
						Utility.FindGameObject(uIPanel.gameObject, "SalePanel").SetActive(false);
						Utility.FindGameObject(uIPanel.gameObject, "ProgExp").SetActive(false);
						Utility.FindGameObject(uIPanel.gameObject, "ProgHp").SetActive(false);
					}
				}
			}
		}
		else
		{
			component.normalSprite = "ui_unit_rowtap_button_sell_on";
			component.hoverSprite = "ui_unit_rowtap_button_sell_on";
			component.pressedSprite = "ui_unit_rowtap_button_sell_off";
			GameObject gameObject2 = Utility.FindGameObject(this.btnHeroSale, "Background");
			gameObject2.GetComponent<UISprite>().spriteName = "ui_unit_rowtap_button_sell_on";
			gameObject2.GetComponent<UISprite>().MakePixelPerfect();
			UIPanel[] componentsInChildren2 = this.rootScrollGrid.GetComponentsInChildren<UIPanel>();
			for (int i = 0; i < componentsInChildren2.Length; i++)
			{
				UIPanel uIPanel2 = componentsInChildren2[i];
				if (uIPanel2.gameObject.name == "GuidePanel")
				{
					if (Utility.FindGameObject(uIPanel2.gameObject.transform.parent.gameObject, "SprTypeBg").active)
					{
						Utility.FindGameObject(uIPanel2.gameObject, "SalePanel").SetActive(false);
						Utility.FindGameObject(uIPanel2.gameObject, "ProgExp").SetActive(true);
						Utility.FindGameObject(uIPanel2.gameObject, "ProgHp").SetActive(true);
					}
					else
					{
						Utility.FindGameObject(uIPanel2.gameObject, "SalePanel").SetActive(false);
						Utility.FindGameObject(uIPanel2.gameObject, "ProgExp").SetActive(false);
						Utility.FindGameObject(uIPanel2.gameObject, "ProgHp").SetActive(false);
					}
				}
			}
		}
	}

	private void UpdateHeroNum()
	{
		if (GameObject.Find("MedicalMenu") == null)
		{
			UILabel component = this.lblHeroNum.GetComponent<UILabel>();
			component.text = string.Concat(new object[]
			{
				UserData.Instance.myHeroes.Count,
				".",
				UserData.Instance.GetHeroLimit()
			});
		}
	}

	private void StatusPlusBtnClicked(GameObject sender)
	{
		// A stat point is spent only when the chosen stat actually rises. flag is set when that
		// stat is already at the 300 cap.
		if (UserData.Instance.myHeroes[this.selectedHeroIndex].statPoint > 0)
		{
			bool flag = false;
			if (sender.tag == "0")
			{
				if (UserData.Instance.myHeroes[this.selectedHeroIndex].str < 300)
				{
					UserData.Instance.myHeroes[this.selectedHeroIndex].str++;
					this.SetHeroStatusSTR(UserData.Instance.myHeroes[this.selectedHeroIndex].str);
					QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_HeroStatPoint_Up);
				}
				else
				{
					flag = true;
				}
			}
			else if (sender.tag == "1")
			{
				if (UserData.Instance.myHeroes[this.selectedHeroIndex].con < 300)
				{
					UserData.Instance.myHeroes[this.selectedHeroIndex].con++;
					this.SetHeroStatusCON(UserData.Instance.myHeroes[this.selectedHeroIndex].con);
					QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_HeroStatPoint_Up);
				}
				else
				{
					flag = true;
				}
			}
			else if (sender.tag == "2")
			{
				if (UserData.Instance.myHeroes[this.selectedHeroIndex].dex < 300)
				{
					UserData.Instance.myHeroes[this.selectedHeroIndex].dex++;
					this.SetHeroStatusDEX(UserData.Instance.myHeroes[this.selectedHeroIndex].dex);
					QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_HeroStatPoint_Up);
				}
				else
				{
					flag = true;
				}
			}
			else if (sender.tag == "3")
			{
				if (UserData.Instance.myHeroes[this.selectedHeroIndex].intel < 300)
				{
					UserData.Instance.myHeroes[this.selectedHeroIndex].intel++;
					this.SetHeroStatusINT(UserData.Instance.myHeroes[this.selectedHeroIndex].intel);
					QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_HeroStatPoint_Up);
				}
				else
				{
					flag = true;
				}
			}
			else if (sender.tag == "4")
			{
				if (UserData.Instance.myHeroes[this.selectedHeroIndex].wis < 300)
				{
					UserData.Instance.myHeroes[this.selectedHeroIndex].wis++;
					this.SetHeroStatusWIS(UserData.Instance.myHeroes[this.selectedHeroIndex].wis);
					QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_HeroStatPoint_Up);
				}
				else
				{
					flag = true;
				}
			}
			if (!flag)
			{
				UserData.Instance.myHeroes[this.selectedHeroIndex].statPoint--;
				this.SetHeroStatPoint(UserData.Instance.myHeroes[this.selectedHeroIndex].statPoint);
				this.RefreshCharacterDatas();
				int num = 0;
				if (UserData.Instance.myHeroes[this.selectedHeroIndex].str >= 300)
				{
					num++;
				}
				if (UserData.Instance.myHeroes[this.selectedHeroIndex].dex >= 300)
				{
					num++;
				}
				if (UserData.Instance.myHeroes[this.selectedHeroIndex].con >= 300)
				{
					num++;
				}
				if (UserData.Instance.myHeroes[this.selectedHeroIndex].intel >= 300)
				{
					num++;
				}
				if (UserData.Instance.myHeroes[this.selectedHeroIndex].wis >= 300)
				{
					num++;
				}
				if (num > 0)
				{
					UserData.Instance.UserSendMyAchivement(63, 1);
				}
				// 5 means all five stats have reached 300.
				if (num >= 5)
				{
					UserData.Instance.UserSendMyAchivement(64, 1);
				}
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

	private void StatPointUpBtnClicked()
	{
		Debug.Log("-----StatPointUpBtnClicked!");
		int num = UserData.Instance.myHeroes[this.selectedHeroIndex].str + UserData.Instance.myHeroes[this.selectedHeroIndex].con + UserData.Instance.myHeroes[this.selectedHeroIndex].dex + UserData.Instance.myHeroes[this.selectedHeroIndex].intel + UserData.Instance.myHeroes[this.selectedHeroIndex].wis + UserData.Instance.myHeroes[this.selectedHeroIndex].statPoint;
		// 1500 is five stats times the 300 cap. Once allocated plus unspent points reach it, no
		// more points are sold.
		if (num >= 1500)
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

	private void ActiveSkillPlusClicked(GameObject sender)
	{
		int num = int.Parse(sender.tag);
		if (UserData.Instance.myHeroes[this.selectedHeroIndex].skillPoint > 0)
		{
			int nameId = UserData.Instance.myHeroes[this.selectedHeroIndex].nameId;
			bool flag = false;
			if (num == 0)
			{
				if (UserData.Instance.myHeroes[this.selectedHeroIndex].skillA1.level < 10)
				{
					Debug.Log("Xmls.Instance.heroes[heroNameId*5].openA1=" + Xmls.Instance.heroes[nameId * 5].openA1);
					if (UserData.Instance.myHeroes[this.selectedHeroIndex].level >= Xmls.Instance.heroes[nameId * 5].openA1)
					{
						UserData.Instance.myHeroes[this.selectedHeroIndex].skillPoint--;
						this.SetHeroSkillPoint(UserData.Instance.myHeroes[this.selectedHeroIndex].skillPoint);
						UserData.Instance.myHeroes[this.selectedHeroIndex].skillA1.level++;
						Utility.FindGameObject(this.panelSkillActive, "LblSkill1Point").GetComponent<UILabel>().text = string.Empty + UserData.Instance.myHeroes[this.selectedHeroIndex].skillA1.level;
						this.mapUIMgr.PlaySound(MapSound.EFT_016_BUTTON);
						flag = true;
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
			else if (num == 1)
			{
				if (UserData.Instance.myHeroes[this.selectedHeroIndex].skillA2.level < 10)
				{
					if (UserData.Instance.myHeroes[this.selectedHeroIndex].level >= Xmls.Instance.heroes[nameId * 5].openA2)
					{
						UserData.Instance.myHeroes[this.selectedHeroIndex].skillPoint--;
						this.SetHeroSkillPoint(UserData.Instance.myHeroes[this.selectedHeroIndex].skillPoint);
						UserData.Instance.myHeroes[this.selectedHeroIndex].skillA2.level++;
						Utility.FindGameObject(this.panelSkillActive, "LblSkill2Point").GetComponent<UILabel>().text = string.Empty + UserData.Instance.myHeroes[this.selectedHeroIndex].skillA2.level;
						this.mapUIMgr.PlaySound(MapSound.EFT_016_BUTTON);
						flag = true;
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
			else if (num == 2)
			{
				if (UserData.Instance.myHeroes[this.selectedHeroIndex].skillA3.level < 10)
				{
					if (UserData.Instance.myHeroes[this.selectedHeroIndex].level >= Xmls.Instance.heroes[nameId * 5].openA3)
					{
						UserData.Instance.myHeroes[this.selectedHeroIndex].skillPoint--;
						this.SetHeroSkillPoint(UserData.Instance.myHeroes[this.selectedHeroIndex].skillPoint);
						UserData.Instance.myHeroes[this.selectedHeroIndex].skillA3.level++;
						Utility.FindGameObject(this.panelSkillActive, "LblSkill3Point").GetComponent<UILabel>().text = string.Empty + UserData.Instance.myHeroes[this.selectedHeroIndex].skillA3.level;
						this.mapUIMgr.PlaySound(MapSound.EFT_016_BUTTON);
						flag = true;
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
			if (flag)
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

	private void PassiveSkillPlusClicked(GameObject sender)
	{
		int num = int.Parse(sender.tag);
		if (UserData.Instance.myHeroes[this.selectedHeroIndex].skillPoint > 0)
		{
			int nameId = UserData.Instance.myHeroes[this.selectedHeroIndex].nameId;
			bool flag = false;
			if (num == 0)
			{
				if (UserData.Instance.myHeroes[this.selectedHeroIndex].skillP1.level < 10)
				{
					if (UserData.Instance.myHeroes[this.selectedHeroIndex].level >= Xmls.Instance.heroes[nameId * 5].openP1)
					{
						UserData.Instance.myHeroes[this.selectedHeroIndex].skillPoint--;
						this.SetHeroSkillPoint(UserData.Instance.myHeroes[this.selectedHeroIndex].skillPoint);
						UserData.Instance.myHeroes[this.selectedHeroIndex].skillP1.level++;
						Utility.FindGameObject(this.panelSkillPassive, "LblSkill1Point").GetComponent<UILabel>().text = string.Empty + UserData.Instance.myHeroes[this.selectedHeroIndex].skillP1.level;
						// Passive skill levels feed the derived stats, so passives refresh
						// character data. Active skill ups do not.
						this.RefreshCharacterDatas();
						this.mapUIMgr.PlaySound(MapSound.EFT_016_BUTTON);
						flag = true;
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
			else if (num == 1)
			{
				if (UserData.Instance.myHeroes[this.selectedHeroIndex].skillP2.level < 10)
				{
					if (UserData.Instance.myHeroes[this.selectedHeroIndex].level >= Xmls.Instance.heroes[nameId * 5].openP2)
					{
						UserData.Instance.myHeroes[this.selectedHeroIndex].skillPoint--;
						this.SetHeroSkillPoint(UserData.Instance.myHeroes[this.selectedHeroIndex].skillPoint);
						UserData.Instance.myHeroes[this.selectedHeroIndex].skillP2.level++;
						Utility.FindGameObject(this.panelSkillPassive, "LblSkill2Point").GetComponent<UILabel>().text = string.Empty + UserData.Instance.myHeroes[this.selectedHeroIndex].skillP2.level;
						this.RefreshCharacterDatas();
						this.mapUIMgr.PlaySound(MapSound.EFT_016_BUTTON);
						flag = true;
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
			else if (num == 2)
			{
				if (UserData.Instance.myHeroes[this.selectedHeroIndex].skillP3.level < 10)
				{
					if (UserData.Instance.myHeroes[this.selectedHeroIndex].level >= Xmls.Instance.heroes[nameId * 5].openP3)
					{
						UserData.Instance.myHeroes[this.selectedHeroIndex].skillPoint--;
						this.SetHeroSkillPoint(UserData.Instance.myHeroes[this.selectedHeroIndex].skillPoint);
						UserData.Instance.myHeroes[this.selectedHeroIndex].skillP3.level++;
						Utility.FindGameObject(this.panelSkillPassive, "LblSkill3Point").GetComponent<UILabel>().text = string.Empty + UserData.Instance.myHeroes[this.selectedHeroIndex].skillP3.level;
						this.RefreshCharacterDatas();
						this.mapUIMgr.PlaySound(MapSound.EFT_016_BUTTON);
						flag = true;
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
			else if (num == 3)
			{
				if (UserData.Instance.myHeroes[this.selectedHeroIndex].skillP4.level < 10)
				{
					if (UserData.Instance.myHeroes[this.selectedHeroIndex].level >= Xmls.Instance.heroes[nameId * 5].openP4)
					{
						UserData.Instance.myHeroes[this.selectedHeroIndex].skillPoint--;
						this.SetHeroSkillPoint(UserData.Instance.myHeroes[this.selectedHeroIndex].skillPoint);
						UserData.Instance.myHeroes[this.selectedHeroIndex].skillP4.level++;
						Utility.FindGameObject(this.panelSkillPassive, "LblSkill4Point").GetComponent<UILabel>().text = string.Empty + UserData.Instance.myHeroes[this.selectedHeroIndex].skillP4.level;
						this.RefreshCharacterDatas();
						this.mapUIMgr.PlaySound(MapSound.EFT_016_BUTTON);
						flag = true;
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
			if (flag)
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

	private void CheckSkillAchivements()
	{
		int num = 0;
		if (UserData.Instance.myHeroes[this.selectedHeroIndex].skillA1.level >= 10)
		{
			num++;
		}
		if (UserData.Instance.myHeroes[this.selectedHeroIndex].skillA2.level >= 10)
		{
			num++;
		}
		if (UserData.Instance.myHeroes[this.selectedHeroIndex].skillA3.level >= 10)
		{
			num++;
		}
		if (UserData.Instance.myHeroes[this.selectedHeroIndex].skillP1.level >= 10)
		{
			num++;
		}
		if (UserData.Instance.myHeroes[this.selectedHeroIndex].skillP2.level >= 10)
		{
			num++;
		}
		if (UserData.Instance.myHeroes[this.selectedHeroIndex].skillP3.level >= 10)
		{
			num++;
		}
		if (UserData.Instance.myHeroes[this.selectedHeroIndex].skillP4.level >= 10)
		{
			num++;
		}
		if (num > 0)
		{
			UserData.Instance.UserSendMyAchivement(65, 1);
		}
		// 7 means every skill is at level 10: three active plus four passive.
		if (num >= 7)
		{
			UserData.Instance.UserSendMyAchivement(66, 1);
		}
		int num2 = 0;
		// Achievement 67 is sent once three heroes in the whole roster each have a
		// ReturnLimitSkillPoint of 20 or more. The loop stops at the third.
		for (int i = 0; i < UserData.Instance.myHeroes.Count; i++)
		{
			if (CharacterData.ReturnLimitSkillPoint(UserData.Instance.myHeroes[i]) >= 20)
			{
				num2++;
				if (num2 >= 3)
				{
					UserData.Instance.UserSendMyAchivement(67, 1);
					break;
				}
			}
		}
	}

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
			string[] array = new string[1];
			int num = CharacterData.ReturnLimitSkillPoint(UserData.Instance.myHeroes[this.selectedHeroIndex]);
			// SKILL_UP_MAX is 18, the most extra skill points that can be bought for one hero.
			if (num < this.SKILL_UP_MAX)
			{
				if (UserData.Instance.getUserStar() >= this.SKILL_UP_COST)
				{
					array[0] = Utility.ReturnCommaNum(this.SKILL_UP_COST, false);
					Strings.ShowPopupSelectMsg(base.gameObject, MsgId.MsgUnitHeroAddSkillPoint, array);
					this.mapUIMgr.PlaySound(MapSound.EFT_016_BUTTON);
				}
				else
				{
					array = new string[1];
					array[0] = Utility.ReturnCommaNum(this.STAT_UP_COST, false);
					Strings.ShowPopupSelectMsg(base.gameObject, MsgId.MsgUnitHeroAddSkillNone, array);
					this.mapUIMgr.PlaySound(MapSound.EFT_018_ERROR);
				}
			}
			else
			{
				array[0] = string.Concat(new object[]
				{
					this.SKILL_UP_MAX,
					string.Empty
				});
				Strings.ShowPopupAlertMsg(base.gameObject, MsgId.MsgUnitHeroAddSkillLimit, array);
				this.mapUIMgr.PlaySound(MapSound.EFT_018_ERROR);
			}
		}
	}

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
			string[] array = new string[1];
			array[0] = Utility.ReturnCommaNum(this.SKILL_RESET_COST, false);
			if (!CharacterData.CheckDefaultSkill(UserData.Instance.myHeroes[this.selectedHeroIndex]))
			{
				if (UserData.Instance.getUserStar() >= this.SKILL_RESET_COST)
				{
					Strings.ShowPopupSelectMsg(base.gameObject, MsgId.MsgUnitHeroResetSkill, array);
					this.mapUIMgr.PlaySound(MapSound.EFT_016_BUTTON);
				}
				else
				{
					array = new string[1];
					array[0] = Utility.ReturnCommaNum(this.STAT_UP_COST, false);
					Strings.ShowPopupSelectMsg(base.gameObject, MsgId.MsgUnitHeroResetSkillNone, array);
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

	public void CallbackCmd010SaleHero(string code_str)
	{
		if (!(code_str == "error"))
		{
			string[] array = code_str.Split(new char[]
			{
				'|'
			});
			// Server result codes: "1" success, so the list is rebuilt; "9" forced quit; "-1" a
			// message from the server in array[1]; anything else offers a retry.
			if (array[0].ToString().Trim() == "1")
			{
				this.InitHeroCards(this.curListType);
				this.UpdateHeroNum();
				NetworkManager.CMD028(AppGlobals.HUB_USER_ID, UserData.Instance.getUserLevel(), (int)UserData.Instance.userExp, NetworkManager.ACT_ID_SALEHERO, NetLog.Init(NetLogId.SaleHero), 0, "None", NetworkManager.ASSET_GOLD, NetLog.Init(NetLogId.Gold), UserData.Instance.getUserGold() - this.sellHeroPrice, this.sellHeroPrice, UserData.Instance.getUserGold(), NetworkManager.CODE_DEFALT, null, string.Empty, false);
			}
			else if (array[0].ToString().Trim() == "9")
			{
				this.OpenPopLoginQuitCmd010();
			}
			else if (array[0].ToString().Trim() == "-1")
			{
				this.OpenAlertPopFreeMsg(array[1].ToString().Trim());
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

	public void OpenPopSelectMsgNetErrorCmd010()
	{
		Strings.ShowPopupSelectMsg(base.gameObject, MsgId.MsgNetErrorCmd010);
		this.mapUIMgr.PlaySound(MapSound.EFT_018_ERROR);
	}

	public void OpenPopLoginQuitCmd010()
	{
		Strings.ShowPopupAlertMsg(base.gameObject, MsgId.MsgLoginQuitCmd010);
		this.mapUIMgr.PlaySound(MapSound.EFT_018_ERROR);
	}

	public void OpenAlertPopFreeMsg(string block_ment)
	{
		// The server message uses '^' as a line separator, and each separator becomes a newline.
		string[] array = block_ment.Split(new char[]
		{
			'^'
		});
		this.sb.Remove(0, this.sb.Length);
		string objString = string.Empty;
		if (array.Length > 0)
		{
			objString = array[0].ToString();
			for (int i = 0; i < array.Length - 1; i++)
			{
				objString = objString + "\n" + array[i + 1].ToString();
			}
			this.sb.Append(objString);
		}
		else
		{
			this.sb.Append(block_ment);
		}
		Strings.ShowPopupAlertMsg(base.gameObject, MsgId.MsgFreeMsg, this.sb);
	}

	public void PopupSelectBtnClicked(GameObject sender)
	{
		GameObject gameObject = sender.transform.parent.gameObject;
		PopupSelectManager component = gameObject.GetComponent<PopupSelectManager>();
		if (component.msgId == MsgId.MsgUnitHeroAddStatPoint)
		{
			if (sender.tag == "0")
			{
				// The star log records the balance before, the change and the balance after.
				// Example: 100 stars and a cost of 10 gives 100, -10, 90. These are read before
				// UserStarChange so they reflect the old balance.
				int userStar = UserData.Instance.getUserStar();
				int num = -this.STAT_UP_COST;
				int changeData = userStar + num;
				// One purchase grants STAT_UP_ADD (2) stat points for STAT_UP_COST (10) stars.
				UserData.Instance.myHeroes[this.selectedHeroIndex].statPoint += this.STAT_UP_ADD;
				this.SetHeroStatPoint(UserData.Instance.myHeroes[this.selectedHeroIndex].statPoint);
				UserData.Instance.UserStarChange(-this.STAT_UP_COST);
				NetworkManager.CMD028(AppGlobals.HUB_USER_ID, UserData.Instance.getUserLevel(), (int)UserData.Instance.userExp, NetworkManager.ACT_ID_STATUP_COST, NetLog.Init(NetLogId.StatUpCost), 0, "None", NetworkManager.ASSET_STAR, NetLog.Init(NetLogId.Star), userStar, num, changeData, NetworkManager.CODE_DEFALT, null, string.Empty, false);
			}
		}
		else if (component.msgId == MsgId.MsgUnitHeroResetStat)
		{
			if (sender.tag == "0")
			{
				int userStar2 = UserData.Instance.getUserStar();
				int num2 = -this.STAT_RESET_COST;
				int num3 = userStar2 + num2;
				CharacterData.ResetHeroStatPoint(UserData.Instance.myHeroes[this.selectedHeroIndex]);
				this.SetHeroStatPoint(UserData.Instance.myHeroes[this.selectedHeroIndex].statPoint);
				this.SetHeroStatusSTR(UserData.Instance.myHeroes[this.selectedHeroIndex].str);
				this.SetHeroStatusCON(UserData.Instance.myHeroes[this.selectedHeroIndex].con);
				this.SetHeroStatusDEX(UserData.Instance.myHeroes[this.selectedHeroIndex].dex);
				this.SetHeroStatusINT(UserData.Instance.myHeroes[this.selectedHeroIndex].intel);
				this.SetHeroStatusWIS(UserData.Instance.myHeroes[this.selectedHeroIndex].wis);
				UserData.Instance.UserStarChange(-this.STAT_RESET_COST);
				this.RefreshCharacterDatas();
				NetworkManager.CMD028(AppGlobals.HUB_USER_ID, UserData.Instance.getUserLevel(), (int)UserData.Instance.userExp, NetworkManager.ACT_ID_STATRESET_COST, NetLog.Init(NetLogId.StatResetCost), 0, "None", NetworkManager.ASSET_STAR, NetLog.Init(NetLogId.Star), userStar2, num2, num3, NetworkManager.CODE_DEFALT, null, string.Empty, false);
			}
		}
		else if (component.msgId == MsgId.MsgUnitHeroAddSkillPoint)
		{
			if (sender.tag == "0")
			{
				int userStar3 = UserData.Instance.getUserStar();
				int num4 = -this.SKILL_UP_COST;
				int num5 = userStar3 + num4;
				// One purchase grants a single skill point for SKILL_UP_COST stars.
				UserData.Instance.myHeroes[this.selectedHeroIndex].skillPoint++;
				this.SetHeroSkillPoint(UserData.Instance.myHeroes[this.selectedHeroIndex].skillPoint);
				UserData.Instance.UserStarChange(-this.SKILL_UP_COST);
				NetworkManager.CMD028(AppGlobals.HUB_USER_ID, UserData.Instance.getUserLevel(), (int)UserData.Instance.userExp, NetworkManager.ACT_ID_SKILLUP_COST, NetLog.Init(NetLogId.SkillUpCost), 0, "None", NetworkManager.ASSET_STAR, NetLog.Init(NetLogId.Star), userStar3, num4, num5, NetworkManager.CODE_DEFALT, null, string.Empty, false);
			}
		}
		else if (component.msgId == MsgId.MsgUnitHeroResetSkill)
		{
			if (sender.tag == "0")
			{
				int userStar4 = UserData.Instance.getUserStar();
				int num6 = -this.SKILL_RESET_COST;
				int num7 = userStar4 + num6;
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
				NetworkManager.CMD028(AppGlobals.HUB_USER_ID, UserData.Instance.getUserLevel(), (int)UserData.Instance.userExp, NetworkManager.ACT_ID_SKILLRESET_COST, NetLog.Init(NetLogId.SkillResetCost), 0, "None", NetworkManager.ASSET_STAR, NetLog.Init(NetLogId.Star), userStar4, num6, num7, NetworkManager.CODE_DEFALT, null, string.Empty, false);
			}
		}
		else if (component.msgId == MsgId.MsgUnitHeroAddStatNone)
		{
			if (sender.tag == "0")
			{
				// Choosing "yes" on any not-enough-stars prompt opens the star shop at its first
				// page.
				UserData.Instance.OpenStarShop(0);
			}
		}
		else if (component.msgId == MsgId.MsgUnitHeroResetStatNone)
		{
			if (sender.tag == "0")
			{
				UserData.Instance.OpenStarShop(0);
			}
		}
		else if (component.msgId == MsgId.MsgUnitHeroAddSkillNone)
		{
			if (sender.tag == "0")
			{
				UserData.Instance.OpenStarShop(0);
			}
		}
		else if (component.msgId == MsgId.MsgUnitHeroResetSkillNone)
		{
			if (sender.tag == "0")
			{
				UserData.Instance.OpenStarShop(0);
			}
		}
		else if (component.msgId == MsgId.MsgSaleHero)
		{
			if (sender.tag == "0")
			{
				// Gold is credited and the removal log key is taken before UserRemoveMyHero. After
				// removal, selectedHeroIndex no longer points at the sold hero.
				this.sellHeroPrice = CharacterData.GetPrice(UserData.Instance.myHeroes[this.selectedHeroIndex].level, UserData.Instance.myHeroes[this.selectedHeroIndex].grade);
				UserData.Instance.UserGoldChange(this.sellHeroPrice);
				string removeHeroLogKey = string.Empty;
				removeHeroLogKey = UserData.Instance.GetHeroRemoveSingleLog(UserData.Instance.myHeroes[this.selectedHeroIndex]);
				UserData.Instance.UserRemoveMyHero(this.selectedHeroIndex);
				string saveNetUserData = SaveManager.GetSaveNetUserData();
				string saveNetCharItemData = SaveManager.GetSaveNetCharItemData();
				// Sends the updated user and hero data to the server. The reply comes back through
				// CallbackCmd010SaleHero, which rebuilds the cards.
				NetworkManager.CMD010(AppGlobals.USER_FACE_URL, UserData.Instance.getUserLevel(), AppGlobals.USER_WIN, AppGlobals.USER_BATTLE, UserData.Instance.getUserGold(), UserData.Instance.getUserStar(), UserData.Instance.getUserPotion(), UserData.Instance.userSocial, AppGlobals.USER_COMMENT, saveNetUserData, saveNetCharItemData, NetworkManager.CODE_CMD010_METHOD, base.gameObject, "CallbackCmd010SaleHero");
				string heroLogData = UserData.Instance.GetHeroLogData();
				NetworkManager.CMD032(1 + removeHeroLogKey);
			}
		}
		else if (component.msgId == MsgId.MsgNetErrorCmd010)
		{
			if (sender.tag == "0")
			{
				string saveNetUserData2 = SaveManager.GetSaveNetUserData();
				string saveNetCharItemData2 = SaveManager.GetSaveNetCharItemData();
				NetworkManager.CMD010(AppGlobals.USER_FACE_URL, UserData.Instance.getUserLevel(), AppGlobals.USER_WIN, AppGlobals.USER_BATTLE, UserData.Instance.getUserGold(), UserData.Instance.getUserStar(), UserData.Instance.getUserPotion(), UserData.Instance.userSocial, AppGlobals.USER_COMMENT, saveNetUserData2, saveNetCharItemData2, NetworkManager.CODE_CMD010_METHOD, base.gameObject, "CallbackCmd010SaleHero");
			}
			else
			{
				// Declining the retry after a failed sync closes the application.
				Application.Quit();
				return;
			}
		}
		else if (component.msgId == MsgId.MsgHeroSlotPlus)
		{
			if (sender.tag == "0")
			{
				int num8 = -1;
				for (int i = 0; i < Xmls.Instance.starShop.Length; i++)
				{
					// Star shop entry number 30 is the hero slot pack. It is looked up again here,
					// and if it is missing, confirming does nothing.
					if (Xmls.Instance.starShop[i].no == 30)
					{
						num8 = i;
						break;
					}
				}
				if (num8 != -1)
				{
					UserData.Instance.UserStarChange(-(int)Xmls.Instance.starShop[num8].price);
					// Each pack adds 5 slots, which keeps the limit a multiple of 5.
					// HeroPlusClicked stops offering it once userHeroSlotPack reaches 50.
					UserData.Instance.userHeroSlotPack += 5;
					this.InitHeroCards(this.curListType);
					this.UpdateHeroNum();
					string saveNetUserData3 = SaveManager.GetSaveNetUserData();
					NetworkManager.CMD006(AppGlobals.USER_FACE_URL, UserData.Instance.getUserLevel(), AppGlobals.USER_WIN, AppGlobals.USER_BATTLE, UserData.Instance.getUserGold(), UserData.Instance.getUserStar(), UserData.Instance.getUserPotion(), UserData.Instance.userSocial, AppGlobals.USER_COMMENT, saveNetUserData3, string.Empty, null, string.Empty);
					int userStar5 = UserData.Instance.getUserStar() + (int)Xmls.Instance.starShop[num8].price;
					int num9 = -(int)Xmls.Instance.starShop[num8].price;
					int num10 = userStar5 + num9;
					NetworkManager.CMD028(AppGlobals.HUB_USER_ID, UserData.Instance.getUserLevel(), (int)UserData.Instance.userExp, NetworkManager.ACT_ID_STARSHOP_COST, NetLog.Init(NetLogId.StarshopBuySlot), 0, "None", NetworkManager.ASSET_STAR, NetLog.Init(NetLogId.Star), userStar5, num9, num10, NetworkManager.CODE_DEFALT, null, string.Empty, false);
				}
			}
		}
		else if (component.msgId == MsgId.MsgNoStar && sender.tag == "0")
		{
			UserData.Instance.OpenStarShop(0);
		}
		// Every branch that does not quit closes the popup, including "no" answers.
		UnityEngine.Object.Destroy(component.uiRoot);
	}

	public void PopupAlertBtnClicked(GameObject sender)
	{
		GameObject gameObject = sender.transform.parent.gameObject;
		PopupAlertManager component = gameObject.GetComponent<PopupAlertManager>();
		// Both the forced-logout and server-message alerts end the application when dismissed.
		if (component.msgId == MsgId.MsgLoginQuitCmd010)
		{
			Application.Quit();
			return;
		}
		if (component.msgId == MsgId.MsgFreeMsg)
		{
			Application.Quit();
			return;
		}
		UnityEngine.Object.Destroy(component.uiRoot);
	}
}
