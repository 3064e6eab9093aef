/*
 * Runs the battle menu: Awake looks up its child UI objects by name and points their NGUI
 * UIButtonMessage handlers at methods here, and SetBattleView then creates the dungeon, attack,
 * defense and setting sub-panels from prefabs the first time each is needed. A shown sub-panel
 * sits at local (0,0,-25); a hidden one is moved to (10000,30000,-25) rather than disabled, so it
 * keeps its state. The fields selectedBattleView, selectedTabView and settingMode decide what
 * SetBattleView builds, what the close/back button does in MenuCloseClicked, and where Update
 * sends the Escape key. Update also refreshes the gold and star labels from cached values.
 * SetCloseBattleMenu destroys the sub-panels and then this object, and OnDestroy clears the
 * references.
 */
using UnityEngine;
using System;
using System.Text;
using System.Collections.Generic;

public class BattleMenuManager : MonoBehaviour
{
	/// <summary>
	/// Top-level mode of the menu. SetBattleView has cases only for Dungeon and Attack, while
	/// SetVisableBattleBottomTab shows the attack bottom bar for both Attack and Defense, and
	/// Update's Escape routing treats every non-Dungeon value the same way.
	/// </summary>
	public enum BattleView {
		Dungeon = 0,
		Attack,
		Defense,
	}
	
	/// <summary>
	/// Sub-tab inside a BattleView. In the Dungeon view, SetBattleView treats any value other than
	/// Default as the setting panel; in the Attack view each of the three values selects its own
	/// panel.
	/// </summary>
	public enum TabView {
		Default = 0,
		Defense,
		Setting,
	}
	
	/// <summary>
	/// Sub-state of the setting screens. MenuCloseClicked and the Escape routing in Update read it
	/// to decide whether to close a soldier list, a hero list or the dungeon setup, or to fall
	/// through to tab handling.
	/// </summary>
	public enum Setting {
		None = 0,
		SelectHero,
		SelectSoldier,
		SetupDungeon,
	}
	
	public enum CardStatus {
		StandBy = 0,
		Ready,
		Change,
		Disable,
	}
	
	// Main UI
	private GameObject panelBg;
	/// <summary>
	/// Both the lookups for labels and close buttons and the parent used for every instantiated
	/// sub-panel (panelMenu.transform.parent) depend on this object.
	/// </summary>
	private GameObject panelMenu;
	private GameObject backGround;
	private GameObject emptyBackGround;	
	private GameObject panelBdUpgrade;	
	
	private GameObject panelCard;
	
	private GameObject panelBottom;
	private GameObject panelAttackBottom;
	private GameObject checkBoxAttack;
	private GameObject checkBoxDefence;
	private GameObject checkBoxAttackSetting;
	private GameObject sprBoxArrowAttack;
	private GameObject sprBoxArrowDefence;
	private GameObject sprBoxArrowAttackSetting;
	
	/// <summary>
	/// Root of the dungeon bottom bar that holds the three hero and three soldier cards;
	/// SetVisableBattleBottomTab shows it only in the Dungeon view.
	/// </summary>
	private GameObject panelDungionBottom;
	private GameObject rootCardMyHero;
	/// <summary>
	/// The hero slot fields are numbered 1 to 3, but the scene objects they point to are named
	/// Slot0 to Slot2, and SetHeroCard finds slots by "Slot"+index, so field N matches index N-1.
	/// </summary>
	private GameObject myHeroSlot1;	
	private GameObject sprHeroSlotBg1;
	private GameObject sprHeroLvUp1;
	private GameObject myHeroSlot2;	
	private GameObject sprHeroSlotBg2;
	private GameObject sprHeroLvUp2;
	private GameObject myHeroSlot3;	
	private GameObject sprHeroSlotBg3;
	private GameObject sprHeroLvUp3;
	private GameObject rootCardMySoldier;
	private GameObject mySoldierSlot1;	
	private GameObject mySoldierSlotBg1;
	private GameObject mySoldierSlot2;	
	private GameObject mySoldierSlotBg2;
	private GameObject mySoldierSlot3;	
	private GameObject mySoldierSlotBg3;
	
	/// <summary>
	/// Public so other code can reach it; SetCloseHeroSetting uses its active flag to tell whether
	/// a hero's detail tabs are open.
	/// </summary>
	public GameObject panelHeroDataTab;
	private GameObject sprStatusArrow;
	private GameObject sprItemArrow;
	private GameObject sprSkillArrow;
	
	public GameObject panelHeroSortTab;
	private GameObject sprGradeArrow;
	private GameObject sprLevelArrow;
	
	private GameObject btnMenuClose;	
	private GameObject btnMenuBack;	
	
	private GameObject lblGold;	
	private GameObject lblStar;	
	
	private GameObject btnBdUpgrade;
	private GameObject lblBdName;
	private GameObject sprBdNameBg;
	private GameObject lblUpgradeCost;
	private GameObject sprUpgGoldBox;
	private GameObject sprUpgGoldIcon;
	
	/// <summary>
	/// One StringBuilder shared by SetBattleView, BdUpgradeClicked and OpenAlertPopFreeMsg. Each
	/// user empties it with Remove(0, Length) before appending, so text from one call never carries
	/// into the next.
	/// </summary>
	private StringBuilder sb = new StringBuilder();
	/// <summary>
	/// -1 acts as a "not yet shown" marker: the first Update that finds changedUserGold different
	/// from it rewrites the label, and the same holds for oldStar.
	/// </summary>
	private int oldGold = -1;
	private int oldStar = -1;
		
	/// <summary>
	/// Together with selectedTabView and settingMode, this drives nearly every branch in the class,
	/// and SetBattleView writes it before it rebuilds anything.
	/// </summary>
	public BattleView selectedBattleView;
	public TabView selectedTabView;
	public Setting settingMode;
	
	// Defense Status
	private int selectedBotCardHero;
	/// <summary>
	/// A bottom-card index of -1 means no slot is chosen. HeroListClicked and SoldierPlusClicked
	/// apply a selection only when the incoming index is not -1, and SetBattleView resets both
	/// values to -1.
	/// </summary>
	private int selectedBotCardSoldier;
	private int equipClickedHeroIndex;
	private int equipClickedSoldierIndex;
	
	// BattleDungeon UI
	private Transform panelBattleDungeon;	
	
	// BattleAttack UI
	private Transform panelBattleAttack;
	
	// BattleDefense UI
	private Transform panelBattleDefense;
	
	// BattleSetting UI
	private Transform panelBattleSetting;
	
	// Hero UI
	public Transform panelUnitHero;

	/// <summary>
	/// Supplies selectedBdInfo for the building-upgrade button and cost, plus the tutorial fields
	/// checked before map touch is turned back on.
	/// </summary>
	public MapManager mapMgr;
	public MapUIManager mapUIMgr;
				
	/// <summary>
	/// Runs before Start. The two managers are found by exact scene object name, and calling
	/// GetComponent on a null result from GameObject.Find throws, so the map objects must exist
	/// before this menu is created.
	/// </summary>
	void Awake()
	{
		mapMgr = GameObject.Find("Map Manager").GetComponent<MapManager>();
		mapUIMgr = GameObject.Find("Map Main UI").GetComponent<MapUIManager>();
		
		// MainUI		
		panelBg = Utility.FindGameObject(this.gameObject, "BackPanel");		
		// Each lookup below passes the object found just before it as its root, so the names here
		// must match the prefab hierarchy level by level.
		panelMenu = Utility.FindGameObject(this.gameObject, "MenuPanel");
		lblGold = Utility.FindGameObject(panelMenu, "LblGold");
		lblStar = Utility.FindGameObject(panelMenu, "LblStar");
		
		backGround = Utility.FindGameObject(panelMenu, "SprFrame");
		emptyBackGround = Utility.FindGameObject(panelMenu, "SprEmptyFrame");
		
		panelBdUpgrade = Utility.FindGameObject(this.gameObject, "UpgradePanel");
		lblBdName = Utility.FindGameObject(panelBdUpgrade, "LblBdName");
		sprBdNameBg = Utility.FindGameObject(panelBdUpgrade, "SlicedBdNameBox");
		
		btnBdUpgrade = Utility.FindGameObject(panelBdUpgrade, "BtnUpgrade");
		lblUpgradeCost = Utility.FindGameObject(panelBdUpgrade, "LblUpgGold");
		sprUpgGoldBox = Utility.FindGameObject(panelBdUpgrade, "SprUpgCostBox");
		sprUpgGoldIcon = Utility.FindGameObject(panelBdUpgrade, "SprUpgGoldIcon");
		
		// Card
		panelCard = Utility.FindGameObject(this.gameObject, "CardPanel");
		
		// Bottom
		panelBottom = Utility.FindGameObject(this.gameObject, "AnchorBottom");
		
		panelAttackBottom = Utility.FindGameObject(this.gameObject, "AttackBottomPanel");
		checkBoxAttack = Utility.FindGameObject(panelAttackBottom, "CheckBoxAttack");
		checkBoxDefence = Utility.FindGameObject(panelAttackBottom, "CheckBoxDefence");
		checkBoxAttackSetting = Utility.FindGameObject(panelAttackBottom, "CheckBoxSetting");
		sprBoxArrowAttack = Utility.FindGameObject(panelAttackBottom, "SprAttackArrow");
		sprBoxArrowDefence = Utility.FindGameObject(panelAttackBottom, "SprDefenceArrow");
		sprBoxArrowAttackSetting = Utility.FindGameObject(panelAttackBottom, "SprSettingArrow");
		
		panelDungionBottom = Utility.FindGameObject(this.gameObject, "DungionBottomPanel");
		rootCardMyHero = Utility.FindGameObject(panelDungionBottom, "MyHeroRoot");
		// Each slot's "SlotBg" child is the clickable part; its button is wired further down and
		// its tag is set to the slot index.
		myHeroSlot1 = Utility.FindGameObject(rootCardMyHero, "Slot0");
		sprHeroSlotBg1 = Utility.FindGameObject(myHeroSlot1, "SlotBg");
		sprHeroLvUp1 = Utility.FindGameObject(myHeroSlot1, "SprLevelUp");
		myHeroSlot2 = Utility.FindGameObject(rootCardMyHero, "Slot1");
		sprHeroSlotBg2 = Utility.FindGameObject(myHeroSlot2, "SlotBg");
		sprHeroLvUp2 = Utility.FindGameObject(myHeroSlot2, "SprLevelUp");
		myHeroSlot3 = Utility.FindGameObject(rootCardMyHero, "Slot2");
		sprHeroSlotBg3 = Utility.FindGameObject(myHeroSlot3, "SlotBg");
		sprHeroLvUp3 = Utility.FindGameObject(myHeroSlot3, "SprLevelUp");
		rootCardMySoldier = Utility.FindGameObject(panelDungionBottom, "MySoldierRoot");
		mySoldierSlot1 = Utility.FindGameObject(rootCardMySoldier, "Slot0");
		mySoldierSlotBg1 = Utility.FindGameObject(mySoldierSlot1, "SlotBg");
		mySoldierSlot2 = Utility.FindGameObject(rootCardMySoldier, "Slot1");
		mySoldierSlotBg2 = Utility.FindGameObject(mySoldierSlot2, "SlotBg");
		mySoldierSlot3 = Utility.FindGameObject(rootCardMySoldier, "Slot2");
		mySoldierSlotBg3 = Utility.FindGameObject(mySoldierSlot3, "SlotBg");
		
		panelHeroDataTab = Utility.FindGameObject(panelBottom, "HeroDataTabPanel");
		sprStatusArrow = Utility.FindGameObject(panelHeroDataTab, "Tab1StatusArrow");
		sprItemArrow = Utility.FindGameObject(panelHeroDataTab, "Tab2ItemArrow");
		sprSkillArrow = Utility.FindGameObject(panelHeroDataTab, "Tab3SkillArrow");
		
		panelHeroSortTab = Utility.FindGameObject(panelBottom, "HeroSortTabPanel");
		sprGradeArrow = Utility.FindGameObject(panelHeroSortTab, "Tab1GradeArrow");
		sprLevelArrow = Utility.FindGameObject(panelHeroSortTab, "Tab2LevelArrow");
		
		// The close and back buttons both call MenuCloseClicked. Which one is visible is only
		// presentation; the action taken depends on settingMode and the selected tab.
		btnMenuClose = Utility.FindGameObject(panelMenu, "BtnClose");
		UIButtonMessage btnScrM = btnMenuClose.GetComponent<UIButtonMessage>();
		btnScrM.target = this.gameObject;
		btnScrM.functionName = "MenuCloseClicked";
		
		btnMenuBack = Utility.FindGameObject(panelMenu, "BtnBack");
		btnScrM = btnMenuBack.GetComponent<UIButtonMessage>();
		btnScrM.target = this.gameObject;
		btnScrM.functionName = "MenuCloseClicked";
		
		// All three tab checkboxes call one handler. AttackTabMenuClicked picks the tab from the
		// sender's object name, so these names must stay "CheckBoxAttack", "CheckBoxDefence" and
		// "CheckBoxSetting".
		btnScrM = checkBoxAttack.GetComponent<UIButtonMessage>();
		btnScrM.target = this.gameObject;
		btnScrM.functionName = "AttackTabMenuClicked";
		
		btnScrM = checkBoxAttackSetting.GetComponent<UIButtonMessage>();
		btnScrM.target = this.gameObject;
		btnScrM.functionName = "AttackTabMenuClicked";
		
		btnScrM = checkBoxDefence.GetComponent<UIButtonMessage>();
		btnScrM.target = this.gameObject;
		btnScrM.functionName = "AttackTabMenuClicked";
		
		btnScrM = sprHeroSlotBg1.GetComponent<UIButtonMessage>();
		// The slot index is stored as the object's tag ("0", "1", "2"). Unity rejects a tag that
		// is not defined in the project's tag list, so these tags must exist there.
		sprHeroSlotBg1.tag = "0";
		btnScrM.target = this.gameObject;
		btnScrM.functionName = "CardMyHeroClicked";
		
		btnScrM = sprHeroSlotBg2.GetComponent<UIButtonMessage>();
		sprHeroSlotBg2.tag = "1";
		btnScrM.target = this.gameObject;
		btnScrM.functionName = "CardMyHeroClicked";
		
		btnScrM = sprHeroSlotBg3.GetComponent<UIButtonMessage>();
		sprHeroSlotBg3.tag = "2";
		btnScrM.target = this.gameObject;
		btnScrM.functionName = "CardMyHeroClicked";
		
		btnScrM = mySoldierSlotBg1.GetComponent<UIButtonMessage>();
		mySoldierSlotBg1.tag = "0";
		btnScrM.target = this.gameObject;
		btnScrM.functionName = "CardMySoldierClicked";
		
		btnScrM = mySoldierSlotBg2.GetComponent<UIButtonMessage>();
		mySoldierSlotBg2.tag = "1";
		btnScrM.target = this.gameObject;
		btnScrM.functionName = "CardMySoldierClicked";
		
		btnScrM = mySoldierSlotBg3.GetComponent<UIButtonMessage>();
		mySoldierSlotBg3.tag = "2";
		btnScrM.target = this.gameObject;
		btnScrM.functionName = "CardMySoldierClicked";
		
		// The three detail tabs share TabHeroDataMenuClicked, which picks the unit menu tab from
		// the sender's name.
		GameObject tab1Status = Utility.FindGameObject(panelHeroDataTab, "Tab1Status");
		btnScrM = tab1Status.GetComponent<UIButtonMessage>();
		btnScrM.target = this.gameObject;
		btnScrM.functionName = "TabHeroDataMenuClicked";
		
		GameObject tab2Item = Utility.FindGameObject(panelHeroDataTab, "Tab2Item");
		btnScrM = tab2Item.GetComponent<UIButtonMessage>();
		btnScrM.target = this.gameObject;
		btnScrM.functionName = "TabHeroDataMenuClicked";
		
		GameObject tab3Skill = Utility.FindGameObject(panelHeroDataTab, "Tab3Skill");
		btnScrM = tab3Skill.GetComponent<UIButtonMessage>();
		btnScrM.target = this.gameObject;
		btnScrM.functionName = "TabHeroDataMenuClicked";
		
		// Both sort tabs call TabHeroSortClicked, which treats "Tab1Grade" as grade order and any
		// other sender as level order.
		GameObject tab1Grade = Utility.FindGameObject(panelHeroSortTab, "Tab1Grade");
		btnScrM = tab1Grade.GetComponent<UIButtonMessage>();
		btnScrM.target = this.gameObject;
		btnScrM.functionName = "TabHeroSortClicked";
		
		GameObject tab2Level = Utility.FindGameObject(panelHeroSortTab, "Tab2Level");
		btnScrM = tab2Level.GetComponent<UIButtonMessage>();
		btnScrM.target = this.gameObject;
		btnScrM.functionName = "TabHeroSortClicked";
				
		// Start with no bottom card chosen, so the first hero or soldier list click only takes
		// effect when it passes a real slot.
		selectedBotCardHero = -1;
		selectedBotCardSoldier = -1;
		
		// Seeds the labels from the stored gold and star values with comma formatting. Update then
		// overwrites them with GetMoneyFormatString(changedUserGold / changedUserStar) on its
		// first frame, because the cached values start at -1.
		lblGold.GetComponent<UILabel>().text = Utility.ReturnCommaNum(UserData.Instance.getUserGold(),false);
		lblStar.GetComponent<UILabel>().text = Utility.ReturnCommaNum(UserData.Instance.getUserStar(),false);
	}
	
	/// <summary>
	/// Sets the default tab, shows only the attack-tab arrow and shows the close button rather than
	/// the back button, then asks UserData to recompute hero bonus status for the cards.
	/// </summary>
	void Start()
	{
		selectedTabView = TabView.Default;
		
		sprBoxArrowAttack.SetActive(true);
		sprBoxArrowDefence.SetActive(false);
		sprBoxArrowAttackSetting.SetActive(false);
		
		btnMenuClose.SetActive(true);
		btnMenuBack.SetActive(false);
		
		UserData.Instance.SetHeroBonusStatus();		
	}
	
	/// <summary>
	/// Runs every frame. It hides surplus hero slots, refreshes the currency labels only when their
	/// values change, and turns Escape into the same action as the topmost visible popup or panel.
	/// </summary>
	void Update()
	{
		// Hides slots the player cannot fill: with 1 hero, Slot1 and Slot2 are hidden; with 2
		// heroes, only Slot2. These lines only ever hide the slots.
		if( UserData.Instance.myHeroes.Count < 2 ) {
			NGUITools.SetActive(myHeroSlot2, false);
		}
		if( UserData.Instance.myHeroes.Count < 3 ) {
			NGUITools.SetActive(myHeroSlot3, false);
		}
		
		// Comparing against the cached value means the label text is formatted only on frames
		// where the amount has changed.
		if( oldGold != UserData.Instance.changedUserGold ) {
			lblGold.GetComponent<UILabel>().text = Utility.GetMoneyFormatString(UserData.Instance.changedUserGold);
			oldGold = UserData.Instance.changedUserGold;
		}
		if( oldStar != UserData.Instance.changedUserStar ) {
			lblStar.GetComponent<UILabel>().text = Utility.GetMoneyFormatString(UserData.Instance.changedUserStar);
			oldStar = UserData.Instance.changedUserStar;
		}
		
		// Escape is acted on only when NetworkManager.CheckNet() and NetLoad.isNetLoad both return
		// false, and only on the frame the key goes down.
		if( !NetworkManager.CheckNet() && !NetLoad.isNetLoad && Input.GetKeyDown(KeyCode.Escape) ) {
			// An open alert popup is found by its clone name. If its target is the object named
			// "BattleMenu", it is answered as if OK were pressed. If the popup has no target,
			// Escape does nothing.
			GameObject popupAlert = GameObject.Find("PopupAlert(Clone)");
			GameObject popupAlertPanel = null;
			if( popupAlert != null ) {
				popupAlertPanel = Utility.FindGameObject(popupAlert, "PopupPanel");
			}
			if( popupAlertPanel != null ) {
				PopupAlertManager popupMgr = popupAlertPanel.GetComponent<PopupAlertManager>();
				if( popupMgr.target == null ) {
					return;
				}
				
				if( popupMgr.target.name == "BattleMenu") {
					PopupAlertBtnClicked( Utility.FindGameObject(popupAlertPanel, "BtnOk") );
					return;
				}
			}
			
			// The same check runs for a select popup, but Escape presses its Cancel button rather
			// than OK.
			GameObject popupSelect = GameObject.Find("PopupSelect(Clone)");
			GameObject popupSelectPanel = null;
			if( popupSelect != null ) {
				popupSelectPanel = Utility.FindGameObject(popupSelect, "PopupPanel");
			}
			if( popupSelectPanel != null ) {
				PopupSelectManager popupMgr = popupSelectPanel.GetComponent<PopupSelectManager>();
				if( popupMgr.target == null ) {
					return;
				}
				if( popupMgr.target.name == "BattleMenu") {
					PopupSelectBtnClicked( Utility.FindGameObject(popupSelectPanel, "BtnCancel") );
					return;
				}
			}
			
			// While a "MainReward" object exists in the scene, Escape is ignored.
			if( GameObject.Find("MainReward") != null ) {
				return;
			}
			
			// The Dungeon default tab checks in this order: an alert popup, a select popup, the
			// open dungeon info, the new-dungeon popup, and only then closes the menu. Each
			// handled case returns, so one Escape press closes one layer.
			if( selectedBattleView == BattleMenuManager.BattleView.Dungeon ) {				
				if( selectedTabView == TabView.Default ) {
					if( panelBattleDungeon == null ) {
						return;
					}
					
					// By this point, a popup that is still found targets something other than
					// "BattleMenu", because that case returned above. It is handed to the dungeon
					// panel's own handler, which is assumed to own it.
					if( popupAlertPanel != null ) {
						PopupAlertManager popupMgr = popupAlertPanel.GetComponent<PopupAlertManager>();
						panelBattleDungeon.GetComponent<BattleMenuDungeonManager>().PopupAlertBtnClicked( Utility.FindGameObject(popupAlertPanel, "BtnOk") );
						return;
					}
					else if( popupSelectPanel!= null ) {
						PopupSelectManager popupMgr = popupSelectPanel.GetComponent<PopupSelectManager>();
						panelBattleDungeon.GetComponent<BattleMenuDungeonManager>().PopupSelectBtnClicked( Utility.FindGameObject(popupSelectPanel, "BtnCancel") );
						return;
					}
					else if( panelBattleDungeon.GetComponent<BattleMenuDungeonManager>().IsDungeonInfo() ) {
						panelBattleDungeon.GetComponent<BattleMenuDungeonManager>().DungeonInfoCloseClicked();
						return;
					}
					else if( panelBattleDungeon.GetComponent<BattleMenuDungeonManager>().IsNewDungionPopup() ) {
						panelBattleDungeon.GetComponent<BattleMenuDungeonManager>().DungeonNewDungionInfoOKClicked();
						return;					
					}
					
					MenuCloseClicked();
				}
				else {					
					// In the Dungeon view, any non-default tab means the setting panel. If that
					// panel has not been created yet, Escape does nothing.
					if( panelBattleSetting == null ) {
						return;
					}
					
					if( popupAlertPanel != null ) {
						PopupAlertManager popupMgr = popupAlertPanel.GetComponent<PopupAlertManager>();
						panelBattleSetting.GetComponent<BattleMenuSettingManager>().PopupAlertBtnClicked( Utility.FindGameObject(popupAlertPanel, "BtnOk") );
						return;
					}
					else if( popupSelectPanel!= null ) {
						PopupSelectManager popupMgr = popupSelectPanel.GetComponent<PopupSelectManager>();
						panelBattleSetting.GetComponent<BattleMenuSettingManager>().PopupSelectBtnClicked( Utility.FindGameObject(popupSelectPanel, "BtnCancel") );
						return;
					}					
					else if( settingMode == Setting.SelectSoldier ) {
						SetCloseSoldierSetting();
					}
					else if( settingMode == Setting.SelectHero ) {
						// For the hero list, sale mode is closed first. Otherwise the Item or
						// Skill tab closes its own popup if one is open, and only when no popup is
						// open does Escape close the menu.
						UnitMenuHeroManager unitMenuMgr = panelUnitHero.GetComponent<UnitMenuHeroManager>();
						if( unitMenuMgr.heroUIMod == UnitMenuHeroManager.HeroUIMod.ListSelect
								&& unitMenuMgr.isHeroSaleMode ) {
							unitMenuMgr.CloseSaleMode();
							return;
						}
						if( unitMenuMgr.selectedTabView == UnitMenuHeroManager.TabView.Status ) {
							MenuCloseClicked();
						}
						else if( unitMenuMgr.selectedTabView == UnitMenuHeroManager.TabView.Item ) {
							if( unitMenuMgr.IsHeroItemList() ) {
								unitMenuMgr.HidePopupItemList();
							}
							else {
								MenuCloseClicked();
							}
						}
						else {
							if( unitMenuMgr.IsHeroSkillInfo() ) {
								unitMenuMgr.HidePopupSkillInfo();
							}
							else {
								MenuCloseClicked();
							}
						}
					}
					else {
						MenuCloseClicked();
					}
				}
			}
			else {
				if( selectedTabView == TabView.Default ) {
					if( panelBattleAttack == null ) {
						return;
					}
					
					if( popupAlertPanel != null ) {
						PopupAlertManager popupMgr = popupAlertPanel.GetComponent<PopupAlertManager>();
						panelBattleAttack.GetComponent<BattleMenuAttackManager>().PopupAlertBtnClicked( Utility.FindGameObject(popupAlertPanel, "BtnOk") );
						return;
					}
					else if( popupSelectPanel!= null ) {
						PopupSelectManager popupMgr = popupSelectPanel.GetComponent<PopupSelectManager>();
						panelBattleAttack.GetComponent<BattleMenuAttackManager>().PopupSelectBtnClicked( Utility.FindGameObject(popupSelectPanel, "BtnCancel") );
						return;
					}
					else if( panelBattleAttack.GetComponent<BattleMenuAttackManager>().IsFriendListExist() ) {
						panelBattleAttack.GetComponent<BattleMenuAttackManager>().NetworkCancelBtnClicked();
						return;
					}
					
					MenuCloseClicked();
				}
				else if( selectedTabView == TabView.Defense ) {					
					if( panelBattleDefense == null ) {
						return;
					}
					
					if( popupAlertPanel != null ) {
						PopupAlertManager popupMgr = popupAlertPanel.GetComponent<PopupAlertManager>();
						panelBattleDefense.GetComponent<BattleMenuDefenseManager>().PopupAlertBtnClicked( Utility.FindGameObject(popupAlertPanel, "BtnOk") );
						return;
					}
					else if( popupSelectPanel!= null ) {
						PopupSelectManager popupMgr = popupSelectPanel.GetComponent<PopupSelectManager>();
						panelBattleDefense.GetComponent<BattleMenuDefenseManager>().PopupSelectBtnClicked( Utility.FindGameObject(popupSelectPanel, "BtnCancel") );
						return;
					}
					
					MenuCloseClicked();
				}
				else {					
					if( panelBattleSetting == null ) {
						return;
					}
					
					if( popupAlertPanel != null ) {
						PopupAlertManager popupMgr = popupAlertPanel.GetComponent<PopupAlertManager>();
						panelBattleSetting.GetComponent<BattleMenuSettingManager>().PopupAlertBtnClicked( Utility.FindGameObject(popupAlertPanel, "BtnOk") );
						return;
					}
					else if( popupSelectPanel!= null ) {
						PopupSelectManager popupMgr = popupSelectPanel.GetComponent<PopupSelectManager>();
						panelBattleSetting.GetComponent<BattleMenuSettingManager>().PopupSelectBtnClicked( Utility.FindGameObject(popupSelectPanel, "BtnCancel") );
						return;
					}
					else if( settingMode == Setting.SelectSoldier ) {
						SetCloseSoldierSetting();
					}
					else if( settingMode == Setting.SelectHero ) {
						UnitMenuHeroManager unitMenuMgr = panelUnitHero.GetComponent<UnitMenuHeroManager>();
						if( unitMenuMgr.heroUIMod == UnitMenuHeroManager.HeroUIMod.ListSelect
								&& unitMenuMgr.isHeroSaleMode ) {
							unitMenuMgr.CloseSaleMode();
							return;
						}
						if( unitMenuMgr.selectedTabView == UnitMenuHeroManager.TabView.Status ) {
							MenuCloseClicked();
						}
						else if( unitMenuMgr.selectedTabView == UnitMenuHeroManager.TabView.Item ) {
							if( unitMenuMgr.IsHeroItemList() ) {
								unitMenuMgr.HidePopupItemList();
							}
							else {
								MenuCloseClicked();
							}
						}
						else {
							if( unitMenuMgr.IsHeroSkillInfo() ) {
								unitMenuMgr.HidePopupSkillInfo();
							}
							else {
								MenuCloseClicked();
							}
						}
					}
					else {
						MenuCloseClicked();
					}
				}
			}
		}
	}
		
	/// <summary>
	/// Clears every cached reference and empties the shared builder, then asks Unity to unload
	/// unreferenced assets and forces a garbage collection, so textures used by the menu can be
	/// freed once it is gone.
	/// </summary>
	void OnDestroy()
	{
		panelBg = null;
		panelMenu = null;
		backGround = null;
		emptyBackGround = null;
		
		panelBdUpgrade = null;
		panelCard = null;
		
		panelBottom = null;
		panelAttackBottom = null;
		checkBoxAttack = null;
		checkBoxDefence = null;
		checkBoxAttackSetting = null;
		sprBoxArrowAttack = null;
		sprBoxArrowDefence = null;
		sprBoxArrowAttackSetting = null;
		panelDungionBottom = null;
		rootCardMyHero = null;
		myHeroSlot1 = null;	
		sprHeroSlotBg1 = null;
		sprHeroLvUp1 = null;
		myHeroSlot2 = null;	
		sprHeroSlotBg2 = null;
		sprHeroLvUp2 = null;
		myHeroSlot3 = null;	
		sprHeroSlotBg3 = null;
		sprHeroLvUp3 = null;
		rootCardMySoldier = null;
		mySoldierSlot1 = null;	
		mySoldierSlotBg1 = null;
		mySoldierSlot2 = null;	
		mySoldierSlotBg2 = null;
		mySoldierSlot3 = null;	
		mySoldierSlotBg3 = null;
		
		panelHeroDataTab = null;
		sprStatusArrow = null;
		sprItemArrow = null;
		sprSkillArrow = null;
		
		panelHeroSortTab = null;
		sprGradeArrow = null;
		sprLevelArrow = null;
		
		btnMenuClose = null;	
		btnMenuBack = null;
		
		lblGold = null;	
		lblStar = null;		
		
		btnBdUpgrade = null;
		lblBdName = null;
		sprBdNameBg = null;
		lblUpgradeCost = null;
		sprUpgGoldBox = null;
		sprUpgGoldIcon = null;
		
		panelBattleDungeon = null;
		
		panelBattleAttack = null;
		panelBattleDefense = null;
		
		panelBattleSetting = null;
		panelUnitHero = null;
		
		mapMgr = null;
		mapUIMgr = null;
		
		if( sb != null ) {
			sb.Remove(0, sb.Length);
		}
		sb = null;
		
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}
	
	// Set
	public void SetBackGround(bool isEmptyBg)
	{		
		if(isEmptyBg == true) {
			emptyBackGround.SetActive(true);
			panelBg.SetActive(true);
		}
		else{
			emptyBackGround.SetActive(false);
			panelBg.SetActive(false);
		}	
	}
	
	/// <summary>
	/// Central router. It stores the view and tab, updates the bottom bar, creates the needed
	/// sub-panel from a prefab if it is missing, moves it to (0,0,-25), moves the others
	/// off-screen, refreshes the cards, and sets up or hides the building upgrade strip.
	/// </summary>
	public void SetBattleView(BattleView viewId, TabView tabId)
	{
		Debug.Log("----viewId="+viewId+", tabId="+tabId);
		selectedBattleView = viewId;
		selectedTabView = tabId;
		
		// This must run after the two fields are assigned, because it reads them to choose which
		// bottom bar and buttons to show.
		SetVisableBattleBottomTab();
		
		panelHeroDataTab.SetActive(false);
		panelHeroSortTab.SetActive(false);
		
		switch( viewId )
		{
		case BattleView.Dungeon:			
			// BattleDungeon
			if( tabId == TabView.Default ) {
				if( panelBattleDungeon == null ) {
					// Each sub-panel is created once and reused. It is parented beside panelMenu
					// with its position and scale reset, because Instantiate at the origin does
					// not account for the parent's transform.
					GameObject obj = Instantiate(Utility.GetTownPrefab("Battle/BattleMenuDungeon"), Vector3.zero, Quaternion.identity) as GameObject;
					panelBattleDungeon = obj.transform;
					panelBattleDungeon.parent = panelMenu.transform.parent;
					panelBattleDungeon.localPosition = new Vector3(0f, 0f, -25f);
					panelBattleDungeon.localScale = new Vector3(1f, 1f, 1f);
				}
				// Setting the position again matters when the panel already existed and had been
				// moved off-screen by an earlier view change.
				if( panelBattleDungeon != null ) {
					panelBattleDungeon.transform.localPosition = new Vector3(0f, 0f, -25f);
				}
			}
			// BattleSetting
			else {
				if( panelBattleSetting == null ) {
					GameObject obj = Instantiate(Utility.GetTownPrefab("Battle/BattleMenuSetting"), Vector3.zero, Quaternion.identity) as GameObject;
					panelBattleSetting = obj.transform;
					panelBattleSetting.parent = panelMenu.transform.parent;
					panelBattleSetting.localPosition = new Vector3(0f, 0f, -25f);
					panelBattleSetting.localScale = new Vector3(1f, 1f, 1f);
				}
				// The dungeon panel is parked far off-screen instead of deactivated, so returning
				// to the default tab shows it with its previous state.
				if( panelBattleDungeon != null ) {
					panelBattleDungeon.transform.localPosition = new Vector3(10000f, 30000f, -25f);
				}
				if( panelBattleSetting != null ) {
					panelBattleSetting.transform.localPosition = new Vector3(0f, 0f, -25f);
				}
				// Runs on every entry to the setting tab, including right after creation, so the
				// setting panel always reflects the heroes currently assigned.
				panelBattleSetting.GetComponent<BattleMenuSettingManager>().UpdateUsedHero();
			}
			
			// In the Dungeon view this call has no effect, since SetMyHeroCardStatus acts only
			// when the view is Attack.
			SetMyHeroCardStatus();
			
			// The card selection is cleared before the cards are redrawn, so no stale selection
			// survives a view change.
			selectedBotCardHero = -1;
			selectedBotCardSoldier = -1;
			SetAllHeroCard();
			SetAllSoldierCard();
			
			// The upgrade strip is shown while bdLevel <= upgradeMaxTimes. Example: with
			// upgradeMaxTimes 3, levels 1 to 3 show the button and cost, and level 4 hides them.
			if( mapMgr.selectedBdInfo.bdLevel < mapMgr.selectedBdInfo.refBd.upgradeMaxTimes + 1 ) {
				UIButtonMessage btnScrM = btnBdUpgrade.GetComponent<UIButtonMessage>();
				btnScrM.target = this.gameObject;
				btnScrM.functionName = "BdUpgradeClicked";
				
				// Builds "LV.<level> <name>". The name is taken from the building table entry at
				// the index found from the building's English name.
				sb.Remove(0, sb.Length);
				lblBdName.GetComponent<UISysFontLabel>().Text = sb.AppendFormat("LV.{0} {1}", mapMgr.selectedBdInfo.bdLevel, 
	            		Xmls.Instance.buildings[Xmls.Instance.GetBdArrayIndex(mapMgr.selectedBdInfo.refBd.bdNameEng)].bdName ).ToString();
	            		lblBdName.GetComponent<UISysFontLabel>().MakePixelPerfect();
				
				lblUpgradeCost.GetComponent<UILabel>().text = Utility.GetMoneyFormatString(mapMgr.selectedBdInfo.GetUpgradeGold());
			}
			else {
				btnBdUpgrade.SetActive(false);
				sprUpgGoldBox.SetActive(false);
				sprUpgGoldIcon.SetActive(false);
				lblUpgradeCost.SetActive(false);
			}			
			break;
		case BattleView.Attack:			
			// BattleAttack
			if( tabId == TabView.Default ) {
				// A new attack panel is not refreshed here. An existing one reloads its used-hero
				// list, because assignments may have changed while it was hidden.
				if( panelBattleAttack == null ) {
					GameObject obj = Instantiate(Utility.GetTownPrefab("Battle/BattleMenuAttack"), Vector3.zero, Quaternion.identity) as GameObject;
					panelBattleAttack = obj.transform;
					panelBattleAttack.parent = panelMenu.transform.parent;
					panelBattleAttack.localPosition = new Vector3(0f, 0f, -25f);
					panelBattleAttack.localScale = new Vector3(1f, 1f, 1f);
				}
				else {
					panelBattleAttack.GetComponent<BattleMenuAttackManager>().UpdateUsedAttackHero();
				}
				if( panelBattleAttack != null ) {
					panelBattleAttack.transform.localPosition = new Vector3(0f, 0f, -25f);
				}
				if( panelBattleSetting != null ) {
					panelBattleSetting.transform.localPosition = new Vector3(10000f, 30000f, -25f);
				}
				if( panelBattleDefense != null ) {
					panelBattleDefense.transform.localPosition = new Vector3(10000f, 30000f, -25f);
				}
			}
			else if( tabId == TabView.Defense ) {
				if( panelBattleDefense == null ) {
					GameObject obj = Instantiate(Utility.GetTownPrefab("Battle/BattleMenuDefense"), Vector3.zero, Quaternion.identity) as GameObject;
					panelBattleDefense = obj.transform;
					panelBattleDefense.parent = panelMenu.transform.parent;
					panelBattleDefense.localPosition = new Vector3(0f, 0f, -25f);
					panelBattleDefense.localScale = new Vector3(1f, 1f, 1f);
				}
				if( panelBattleAttack != null ) {
					panelBattleAttack.transform.localPosition = new Vector3(10000f, 30000f, -25f);
				}
				if( panelBattleDefense != null ) {
					panelBattleDefense.transform.localPosition = new Vector3(0f, 0f, -25f);
				}
				if( panelBattleSetting != null ) {
					panelBattleSetting.transform.localPosition = new Vector3(10000f, 30000f, -25f);
				}
				
				SetMyHeroCardStatus();
				// Gives the defense panel a back-reference to this manager before it builds its
				// view.
				BattleMenuDefenseManager battleMenuDefenseMgr = panelBattleDefense.GetComponent<BattleMenuDefenseManager>();
				battleMenuDefenseMgr.battleMenuMgr = this.gameObject.GetComponent<BattleMenuManager>();
				// The battle message list is fetched again through CMD022 when it is empty or once
				// Time.time passes btlMsgTimer; otherwise the cached list is drawn. Example: with
				// a timer of 100 and Time.time at 120, a request is sent.
				if( UserData.Instance.btlMessages.Count <= 0 || Time.time > UserData.Instance.btlMsgTimer ) {
					Debug.Log("BattleDefenseMenu->cmd022 root");
					NetworkManager.CMD022();
				}
				else {
					battleMenuDefenseMgr.SetDefenseView();
				}
			}
			else {				
				// Setting
				if( panelBattleSetting == null ) {
					GameObject obj = Instantiate(Utility.GetTownPrefab("Battle/BattleMenuSetting"), Vector3.zero, Quaternion.identity) as GameObject;
					panelBattleSetting = obj.transform;
					panelBattleSetting.parent = panelMenu.transform.parent;
					panelBattleSetting.localPosition = new Vector3(0f, 0f, -25f);
					panelBattleSetting.localScale = new Vector3(1f, 1f, 1f);
				}
				else {
					panelBattleSetting.GetComponent<BattleMenuSettingManager>().UpdateUsedHero();
				}
				if( panelBattleAttack != null ) {
					panelBattleAttack.transform.localPosition = new Vector3(10000f, 30000f, -25f);
				}
				if( panelBattleSetting != null ) {
					panelBattleSetting.transform.localPosition = new Vector3(0f, 0f, -25f);
				}
				if( panelBattleDefense != null ) {
					panelBattleDefense.transform.localPosition = new Vector3(10000f, 30000f, -25f);
				}
			}
			
			// Runs for all three attack tabs. It requires panelBattleAttack to exist already,
			// which happens when the Default tab has been shown at least once.
			SetMyHeroCardStatus();
			BattleMenuAttackManager battleMenuMgr = panelBattleAttack.GetComponent<BattleMenuAttackManager>();
			battleMenuMgr.battleMenuMgr = this.gameObject.GetComponent<BattleMenuManager>();
			
			selectedBotCardHero = -1;
			
			// The building upgrade strip is hidden entirely in the attack view, including the name
			// label that the dungeon view leaves visible.
			btnBdUpgrade.SetActive(false);
			lblBdName.SetActive(false);
			sprBdNameBg.SetActive(false);
			lblUpgradeCost.SetActive(false);
			sprUpgGoldBox.SetActive(false);
			sprUpgGoldIcon.SetActive(false);
			
			break;
		}
		
		// Each view change ends with the background overlay hidden.
		SetBackGround(false);
	}
			
	/// <summary>
	/// Chooses the bottom bar and buttons from the current view and tab. In the Dungeon view, the
	/// setting tab swaps close for back and hides the cards and the upgrade strip.
	/// </summary>
	public void SetVisableBattleBottomTab()
	{		
		switch( selectedBattleView )
		{
		case BattleView.Dungeon:
			panelAttackBottom.SetActive(false);
			panelDungionBottom.SetActive(true);
			if( selectedTabView != TabView.Setting ) {
				btnMenuClose.SetActive(true);
				btnMenuBack.SetActive(false);
				rootCardMyHero.SetActive(true);
				rootCardMySoldier.SetActive(true);
				
				// This local variable hides the field of the same name. The upgrade strip stays
				// hidden whenever a unit hero menu clone exists anywhere in the scene.
				GameObject panelUnitHero = GameObject.Find("UnitMenuHero(Clone)");
				if( panelUnitHero != null ) {
					panelBdUpgrade.SetActive(false);
				}
				else {
					panelBdUpgrade.SetActive(true);
				}
			}
			else {
				btnMenuClose.SetActive(false);
				btnMenuBack.SetActive(true);
				rootCardMyHero.SetActive(false);
				rootCardMySoldier.SetActive(false);
				panelBdUpgrade.SetActive(false);
			}
			break;
		case BattleView.Attack:
			panelAttackBottom.SetActive(true);
			panelDungionBottom.SetActive(false);
			break;
		case BattleView.Defense:
			panelAttackBottom.SetActive(true);
			panelDungionBottom.SetActive(false);
			
			break;
		}
				
		// The hero detail tabs and sort tabs are always hidden here; the code that opens a hero
		// view is responsible for showing them.
		panelHeroDataTab.SetActive(false);
		panelHeroSortTab.SetActive(false);
	}
	
	public void SetHideBattleBottomTab()
	{
		panelAttackBottom.SetActive(false);
		panelDungionBottom.SetActive(false);		
	}
		
	/// <summary>
	/// Only acts in the attack view when the attack panel exists. It asks that panel to refresh its
	/// ready button from the current hero state.
	/// </summary>
	void SetMyHeroCardStatus()
	{
		if( selectedBattleView == BattleView.Attack
				&& panelBattleAttack != null ) {
			BattleMenuAttackManager battleMenuMgr = panelBattleAttack.GetComponent<BattleMenuAttackManager>();
			battleMenuMgr.ReadyButtonChanger();
		}
	}
	
	/// <summary>
	/// Destroys any "UseCard0" to "UseCard2" child inside the matching hero slot, then unloads the
	/// assets those cards no longer reference.
	/// </summary>
	void ClearAllCardMyHero()
	{
		for(int i=0; i<3; i++) {
			GameObject card = Utility.FindGameObject( Utility.FindGameObject(rootCardMyHero, "Slot"+i), "UseCard"+i );
			if( card != null) {
				DestroyImmediate(card);
				card = null;
			}
		}
		Resources.UnloadUnusedAssets();		
	}
	
	/// <summary>
	/// Resets all three hero slots to empty, then fills only the slots of heroes whose usedType is
	/// BTLPOS_ATTACK. A level-up marker is shown when such a hero has unspent stat or skill points.
	/// </summary>
	void SetAllHeroCard()
	{
		for(int i=0; i<3; i++) {			
			SetHeroCard(i, null);
		}
		sprHeroLvUp1.SetActive(false);
		sprHeroLvUp2.SetActive(false);
		sprHeroLvUp3.SetActive(false);
		
		for(int i=0; i<UserData.Instance.myHeroes.Count; i++) {
			if( UserData.Instance.myHeroes[i].usedType == CodeDefine.BTLPOS_ATTACK ) {
				// useSlot chooses the slot by name ("Slot"+useSlot), so it must be 0, 1 or 2. If
				// two attack heroes share a slot, the later one in the list is the one drawn.
				SetHeroCard(UserData.Instance.myHeroes[i].useSlot, UserData.Instance.myHeroes[i]);
				if(UserData.Instance.myHeroes[i].statPoint > 0 || UserData.Instance.myHeroes[i].skillPoint > 0) {
					if( UserData.Instance.myHeroes[i].useSlot == 0 ) {
						sprHeroLvUp1.SetActive(true);
					}
					else if( UserData.Instance.myHeroes[i].useSlot == 1 ) {
						sprHeroLvUp2.SetActive(true);
					}
					else if( UserData.Instance.myHeroes[i].useSlot == 2 ) {
						sprHeroLvUp3.SetActive(true);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Fills one hero slot. A null hero, or one with usedType BTLPOS_NONE, draws the empty layout;
	/// otherwise it draws face, colour background, grade, level and the HP and EXP bars.
	/// </summary>
	void SetHeroCard(int slot, CharacterData hero)
	{
		GameObject slotParent = Utility.FindGameObject(rootCardMyHero, "Slot"+slot);
		GameObject findSprFace = Utility.FindGameObject(slotParent, "SprFace");
		GameObject findSlotFaceBg = Utility.FindGameObject(slotParent, "SlotFaceBg");
		GameObject findSprGrade = Utility.FindGameObject(slotParent, "SprGrade");
		GameObject findSprLevelBase = Utility.FindGameObject(slotParent, "SprLevelBase");
		GameObject findLblLevel = Utility.FindGameObject(slotParent, "LblLevel");
		GameObject findProgHp = Utility.FindGameObject(slotParent, "ProgHp");
		GameObject findProgExp = Utility.FindGameObject(slotParent, "ProgExp");
		GameObject findLblEmpty = Utility.FindGameObject(slotParent, "LblEmpty");

		if( hero != null && hero.usedType != CodeDefine.BTLPOS_NONE ) {
			// Hero가 있을때
			findSprFace.SetActiveRecursively( true );
			UISprite sprFace = findSprFace.GetComponent<UISprite>();
			// The atlas and sprite come from the hero name table at nameId. The "0" suffix selects
			// the first frame of the standing sprite set.
			sprFace.atlas = Utility.GetTownCardAtlas( Xmls.Instance.heroNames[hero.nameId].standAtlas );
			sprFace.spriteName = Xmls.Instance.heroNames[hero.nameId].standSpritePrefixName + "0";
			
			sprFace.MakePixelPerfect();			
			
			// 어두운 background 용으로 별도 구현
			Transform trans = findSprFace.GetComponent<Transform>();
			Vector3 size = trans.localScale;
			size.x /= 2f;
			if( size.x > 0f ) {
				size.x *= -1f;
			}
			size.y /= 2f;
			findSprFace.GetComponent<Transform>().localScale = size;
			
			sprFace = findSlotFaceBg.GetComponent<UISprite>();
			sprFace.spriteName = Xmls.Instance.heroNames[hero.nameId].dungionColorType;
						
			findSprGrade.SetActiveRecursively(true);
			sprFace = Utility.FindGameObject(slotParent.gameObject, "SprGrade").GetComponent<UISprite>();
			// The grade number is appended directly to the sprite name, so each grade value needs
			// a matching sprite in the atlas.
			sprFace.spriteName = "ui_unit_sellectcard_rank_" + hero.grade;
			sprFace.MakePixelPerfect();
			
			findSprLevelBase.SetActiveRecursively(true);
			findLblLevel.SetActiveRecursively(true);
			findLblLevel.GetComponent<UILabel>().text = ""+hero.level;
			
			// The bars show current divided by maximum, and the slider expects a 0 to 1 fraction.
			findProgHp.GetComponent<UISlider>().sliderValue = hero.hp / hero.hpMax;			
			findProgExp.GetComponent<UISlider>().sliderValue = hero.exp / hero.expMax;
			
			findLblEmpty.SetActiveRecursively(false);
		}
		else {			
			// Hero가 없을때
			findSprFace.SetActiveRecursively( false );
			UISprite sprFace = findSlotFaceBg.GetComponent<UISprite>();
			sprFace.spriteName = "ui_battle-ui_cardselect_base02_soldier";
			findSprGrade.SetActiveRecursively(false);
			findSprLevelBase.SetActiveRecursively(false);
			findLblLevel.SetActiveRecursively(false);
			findProgHp.GetComponent<UISlider>().sliderValue = 0.0f;
			findProgExp.GetComponent<UISlider>().sliderValue = 0.0f;
			findLblEmpty.SetActiveRecursively(true);
		}
	}
	
	/// <summary>
	/// Both arguments are ignored; the call simply redraws all soldier cards from UserData.
	/// </summary>
	void EquipCardMySoldierUsedDefense(int soldierIndex, int slot) {
		SetAllSoldierCard();
	}
	
	/// <summary>
	/// Same two-pass redraw as the hero cards, except that any soldier with a usedType other than
	/// BTLPOS_NONE is drawn, not only attack ones.
	/// </summary>
	void SetAllSoldierCard()
	{
		for(int i=0; i<3; i++) {			
			SetSoldierCard(i, null);
		}
		for(int i=0; i<UserData.Instance.mySoldiers.Count; i++) {
			if( UserData.Instance.mySoldiers[i].usedType != CodeDefine.BTLPOS_NONE ) {
				SetSoldierCard(UserData.Instance.mySoldiers[i].useSlot, UserData.Instance.mySoldiers[i]);
			}
		}
	}
	/// <summary>
	/// Mirrors SetHeroCard for soldiers, with these differences: the atlas comes from GetTownAtlas,
	/// the grade badge is always hidden, and the HP bar is always full.
	/// </summary>
	void SetSoldierCard(int slot, CharacterData soldier)
	{
		GameObject slotParent = Utility.FindGameObject(rootCardMySoldier, "Slot"+slot);
		GameObject findSprFace = Utility.FindGameObject(slotParent, "SprFace");
		GameObject findSlotFaceBg = Utility.FindGameObject(slotParent, "SlotFaceBg");
		GameObject findSprGrade = Utility.FindGameObject(slotParent, "SprGrade");
		GameObject findSprLevelBase = Utility.FindGameObject(slotParent, "SprLevelBase");
		GameObject findLblLevel = Utility.FindGameObject(slotParent, "LblLevel");
		GameObject findProgHp = Utility.FindGameObject(slotParent, "ProgHp");
		GameObject findProgExp = Utility.FindGameObject(slotParent, "ProgExp");
		GameObject findLblEmpty = Utility.FindGameObject(slotParent, "LblEmpty");

		if( soldier != null && soldier.usedType != CodeDefine.BTLPOS_NONE ) {
			// Soldier가 있을때
			findSprFace.SetActiveRecursively( true );
			UISprite sprFace = findSprFace.GetComponent<UISprite>();
			sprFace.atlas = Utility.GetTownAtlas( Xmls.Instance.soldierNames[soldier.nameId].standAtlas );
			sprFace.spriteName = Xmls.Instance.soldierNames[soldier.nameId].standSpritePrefixName + "0";
			sprFace.MakePixelPerfect();
			
			// 어두운 background 용으로 별도 구현
			Transform trans = findSprFace.GetComponent<Transform>();
			Vector3 size = trans.localScale;
			size.x /= 2f;
			if( size.x > 0f ) {
				size.x *= -1f;
			}
			size.y /= 2f;
			findSprFace.GetComponent<Transform>().localScale = size;
			
			sprFace = findSlotFaceBg.GetComponent<UISprite>();
			sprFace.spriteName = Xmls.Instance.soldierNames[soldier.nameId].dungionColorType;
			
			findSprGrade.SetActiveRecursively(false);
			findSprLevelBase.SetActiveRecursively(true);
			findLblLevel.SetActiveRecursively(true);

			findLblLevel.GetComponent<UILabel>().text = ""+soldier.level;
			findProgHp.GetComponent<UISlider>().sliderValue = 1.0f;			
			findProgExp.GetComponent<UISlider>().sliderValue = soldier.exp / soldier.expMax;
			findLblEmpty.SetActiveRecursively(false);
		}
		else {			
			// Soldier가 없을때
			findSprFace.SetActiveRecursively( false );
			UISprite sprFace = findSlotFaceBg.GetComponent<UISprite>();
			sprFace.spriteName = "ui_battle-ui_cardselect_base02_soldier";
			findSprGrade.SetActiveRecursively(false);
			findSprLevelBase.SetActiveRecursively(false);
			findLblLevel.SetActiveRecursively(false);
			findProgHp.GetComponent<UISlider>().sliderValue = 0.0f;
			findProgExp.GetComponent<UISlider>().sliderValue = 0.0f;
			findLblEmpty.SetActiveRecursively(true);
		}
	}
	
	/// <summary>
	/// Leaves the hero selection screen. It clears every hero's isNewAdd flag and refreshes the
	/// setting panel, which must exist as a child of the "BattleMenu" object.
	/// </summary>
	void SetCloseHeroSetting()
	{
		Debug.Log("SetCloseHeroSetting");
		for( int i=0; i<UserData.Instance.myHeroes.Count; i++ ) {
			UserData.Instance.myHeroes[i].isNewAdd = false;
		}
		GameObject battleMenuMgr = GameObject.Find("BattleMenu");
		GameObject panelSetting = Utility.FindGameObject(battleMenuMgr, "BattleMenuSetting(Clone)");
		panelSetting.GetComponent<BattleMenuSettingManager>().UpdateUsedHero();
		
		// If a hero's detail tabs are open, this only steps back to the hero list. The bottom bar
		// is rebuilt and then hidden again outside the Dungeon view.
		if( panelHeroDataTab.active ) {
			GameObject panelUnitHero = Utility.FindGameObject(battleMenuMgr, "UnitMenuHero(Clone)");
			SetVisableBattleBottomTab();
			panelUnitHero.GetComponent<UnitMenuHeroManager>().SetHeroUIMode( UnitMenuHeroManager.HeroUIMod.ListSelect );
			
			if( selectedBattleView != BattleView.Dungeon ) {
				SetHideBattleBottomTab();
			}
		}
		else {
			if( selectedBattleView == BattleView.Dungeon ) {
				settingMode = Setting.SetupDungeon;
				SetAllHeroCard();
			}
			else {
				settingMode = Setting.None;
			}
			
			GameObject panelSet = Utility.FindGameObject(battleMenuMgr, "BattleMenuSetting(Clone)");
			if( panelSet != null ) {
				panelSet.transform.localPosition = new Vector3(0f, 0f, -25f);
				panelSet.transform.localScale = new Vector3(1f, 1f, 1f);
			}
			
			GameObject panelUnitHero = Utility.FindGameObject(battleMenuMgr, "UnitMenuHero(Clone)");
			if( panelUnitHero != null ) {
				DestroyImmediate(panelUnitHero);
				panelUnitHero = null;
				Resources.UnloadUnusedAssets();
			}
			
			SetVisableBattleBottomTab();
			SetBackGround(false);
		}
	}
		
	/// <summary>
	/// Leaves the soldier list. Which button shows depends on the tab, settingMode is set by view
	/// (SetupDungeon for Dungeon, None otherwise), the setting panel is recentred and the soldier
	/// menu clone is destroyed.
	/// </summary>
	void SetCloseSoldierSetting()
	{
		if( selectedTabView == TabView.Setting ) {
			Debug.Log("---settingMode11="+settingMode);
			btnMenuClose.SetActive(false);
			btnMenuBack.SetActive(true);			
		}
		else {
			btnMenuClose.SetActive(true);
			btnMenuBack.SetActive(false);
		}		
		settingMode = Setting.None;
		
		GameObject battleMenuMgr = GameObject.Find("BattleMenu");
		if( selectedBattleView == BattleView.Dungeon ) {
			settingMode = Setting.SetupDungeon;
		}
		else {
			settingMode = Setting.None;
		}
		
		GameObject panelSet = Utility.FindGameObject(battleMenuMgr, "BattleMenuSetting(Clone)");
		if( panelSet != null ) {
			panelSet.transform.localPosition = new Vector3(0f, 0f, -25f);
			panelSet.transform.localScale = new Vector3(1f, 1f, 1f);
		}
		
		GameObject panelUnitMenu = Utility.FindGameObject(battleMenuMgr, "UnitMenuSoldier(Clone)");
		if( panelUnitMenu != null ) {
			DestroyImmediate(panelUnitMenu);
			panelUnitMenu = null;
			Resources.UnloadUnusedAssets();
		}
		
		SetBackGround(false);
	}
	
	/// <summary>
	/// Leaves the dungeon setup. In the Dungeon view it brings back the upgrade strip, the cards
	/// and the dungeon panel and parks the setting panel; in other views it keeps the setting panel
	/// centred. The hero menu clone is destroyed in both cases.
	/// </summary>
	public void SetCloseDungeonSetting()
	{
		btnMenuClose.SetActive(true);
		btnMenuBack.SetActive(false);
			
		settingMode = Setting.None;
			
		GameObject battleMenuMgr = GameObject.Find("BattleMenu");
		if( selectedBattleView == BattleView.Dungeon ) {
			panelBdUpgrade.SetActive(true);
			GameObject panelDungeon = Utility.FindGameObject(battleMenuMgr, "BattleMenuDungeon(Clone)");
			if( panelDungeon != null ) {
				panelDungeon.transform.localPosition = new Vector3(0f, 0f, -25f);
				panelDungeon.transform.localScale = new Vector3(1f, 1f, 1f);
			}
			
			GameObject panelSet = Utility.FindGameObject(battleMenuMgr, "BattleMenuSetting(Clone)");
			if( panelBattleSetting != null ) {
				panelBattleSetting.transform.localPosition = new Vector3(10000f, 30000f, -25f);
			}	
			
			rootCardMyHero.SetActive(true);
			rootCardMySoldier.SetActive(true);
		}
		else {
			panelBdUpgrade.SetActive(false);
			GameObject panelSet = Utility.FindGameObject(battleMenuMgr, "BattleMenuSetting(Clone)");
			if( panelSet != null ) {
				panelSet.transform.localPosition = new Vector3(0f, 0f, -25f);
				panelSet.transform.localScale = new Vector3(1f, 1f, 1f);
			}
		}
		
		GameObject unitMenu = Utility.FindGameObject(battleMenuMgr, "UnitMenuHero(Clone)");
		if( unitMenu != null ) {
			DestroyImmediate(unitMenu);
			unitMenu = null;
			Resources.UnloadUnusedAssets();
		}
		SetBackGround(false);
	}
		
	/// <summary>
	/// Tears down the whole menu. The attack panel is first reset to its First view, each existing
	/// sub-panel is destroyed with a move sound, and the map UI returns to the main menu. Finally
	/// this object is destroyed, which triggers OnDestroy.
	/// </summary>
	public void SetCloseBattleMenu()
	{
		if( selectedBattleView == BattleView.Attack ) {
			BattleMenuAttackManager attackManager = panelBattleAttack.GetComponent<BattleMenuAttackManager>();
			if( attackManager.selectedAttackView != BattleMenuAttackManager.AttackView.First ) {
				attackManager.selectedAttackView = BattleMenuAttackManager.AttackView.First;
				attackManager.SetAttackView( attackManager.selectedAttackView );
			}
		}
		
		if( panelBattleDungeon != null ) {
			mapUIMgr.PlaySound(MapSound.EFT_023_BRD_MOVE);
			DestroyImmediate(panelBattleDungeon.gameObject);
			panelBattleDungeon = null;
		}		
		if( panelBattleAttack != null ) {
			mapUIMgr.PlaySound(MapSound.EFT_023_BRD_MOVE);
			DestroyImmediate(panelBattleAttack.gameObject);
			panelBattleAttack = null;
		}
		if( panelBattleDefense != null ) {
			mapUIMgr.PlaySound(MapSound.EFT_023_BRD_MOVE);
			DestroyImmediate(panelBattleDefense.gameObject);
			panelBattleDefense = null;
		}
		
		mapUIMgr.SetMapUIMod(MapUIManager.MapUIMod.MainMenu);
		mapUIMgr.BdInfoCloseClicked();
		// Map touch is turned back on only when neither the tutorial object nor its manager is
		// present.
		if( mapMgr.tuto == null && mapMgr.tutoMgr == null ) {
			MapManager.isMapTouchActive = true;
		}
		
		mapMgr.SetMapBlurEffect(false);
		
		DestroyImmediate(this.gameObject);
		Resources.UnloadUnusedAssets();
	}
			
	/// <summary>
	/// Single handler for both close and back. settingMode takes priority, then the Setting tab,
	/// then the attack panel's Fourth view; anything else closes the whole menu.
	/// </summary>
	public void MenuCloseClicked()
	{		
		if( settingMode == Setting.SelectSoldier ) {
			SetCloseSoldierSetting();
		}
		else if( settingMode == Setting.SelectHero ) {
			SetCloseHeroSetting();
		}
		else if( settingMode == Setting.SetupDungeon ) {
			// Once the tutorial is finished, leaving the dungeon setup sends the user and item
			// data (CMD010) and the hero log (CMD032) instead of closing locally. During the
			// tutorial it closes the setup directly.
			if(UserData.Instance.tutorialCompleted)
			{
				string userData = SaveManager.GetSaveNetUserData();
				string charItemData = SaveManager.GetSaveNetCharItemData();
				NetworkManager.CMD010(AppGlobals.USER_FACE_URL,
					UserData.Instance.getUserLevel(),
					AppGlobals.USER_WIN,
					AppGlobals.USER_BATTLE,
					UserData.Instance.getUserGold(),
					UserData.Instance.getUserStar(),
					UserData.Instance.getUserPotion(),
					UserData.Instance.userSocial,
					AppGlobals.USER_COMMENT,
					userData,
					charItemData,
					NetworkManager.CODE_DUNGION_SETTING_CLOSE
					);
				string heroLogData = UserData.Instance.GetHeroLogData();
				NetworkManager.CMD032(heroLogData);
			}
			else
			{
				SetCloseDungeonSetting();
			}
		}
		else if( selectedTabView == TabView.Setting ) {			
			// From the Setting tab with the tutorial finished, it saves the same way but with
			// CODE_BTLMENU_CLOSE. Otherwise the Attack and Defense views go back to the attack
			// tab, and the Dungeon view closes the menu.
			if(UserData.Instance.tutorialCompleted)
			{
				string userData = SaveManager.GetSaveNetUserData();
				string charItemData = SaveManager.GetSaveNetCharItemData();
				NetworkManager.CMD010(AppGlobals.USER_FACE_URL,
					UserData.Instance.getUserLevel(),
					AppGlobals.USER_WIN,
					AppGlobals.USER_BATTLE,
					UserData.Instance.getUserGold(),
					UserData.Instance.getUserStar(),
					UserData.Instance.getUserPotion(),
					UserData.Instance.userSocial,
					AppGlobals.USER_COMMENT,
					userData,
					charItemData,
					NetworkManager.CODE_BTLMENU_CLOSE
					);
				string heroLogData = UserData.Instance.GetHeroLogData();
				NetworkManager.CMD032(heroLogData);
			}
			else if( selectedBattleView == BattleView.Attack ) {
				AttackChangTab("CheckBoxAttack");
			}
			else if( selectedBattleView == BattleView.Defense ) {
				AttackChangTab("CheckBoxAttack");
			}
			else {
				SetCloseBattleMenu();
			}
		}
		else {
			// In the attack panel's Fourth view, close means go back. If an enemy has been
			// observed, a confirm popup is shown first, and its answer is handled under
			// MsgResetObserve in PopupSelectBtnClicked.
			if( panelBattleAttack != null && panelBattleAttack.GetComponent<BattleMenuAttackManager>().attackView == BattleMenuAttackManager.AttackView.Fourth ) {
				if(panelBattleAttack.GetComponent<BattleMenuAttackManager>().enemyObserved == true)
				{
					Strings.ShowPopupSelectMsg(this.gameObject, MsgId.MsgResetObserve);
				}
				else			panelBattleAttack.GetComponent<BattleMenuAttackManager>().SetFirstState();
				
			}
			else {
				SetCloseBattleMenu();
			}
		}
	}
	
	/// <summary>
	/// Leaving the Setting tab with the tutorial finished saves first with CODE_SETTING_TAPCHANGE.
	/// The save also runs when the Setting checkbox itself is clicked while already on that tab.
	/// </summary>
	void AttackTabMenuClicked(GameObject sender)
	{
		if( selectedTabView == TabView.Setting ) {
			if(UserData.Instance.tutorialCompleted)
			{
				string userData = SaveManager.GetSaveNetUserData();
				string charItemData = SaveManager.GetSaveNetCharItemData();
				NetworkManager.CMD010(AppGlobals.USER_FACE_URL,
					UserData.Instance.getUserLevel(),
					AppGlobals.USER_WIN,
					AppGlobals.USER_BATTLE,
					UserData.Instance.getUserGold(),
					UserData.Instance.getUserStar(),
					UserData.Instance.getUserPotion(),
					UserData.Instance.userSocial,
					AppGlobals.USER_COMMENT,
					userData,
					charItemData,
					NetworkManager.CODE_SETTING_TAPCHANGE
				);
				string heroLogData = UserData.Instance.GetHeroLogData();
				NetworkManager.CMD032(heroLogData);
			}
		}
		AttackChangTab(sender.name);
	}
	
	/// <summary>
	/// Maps a checkbox object name to a tab and sets the arrows, checkboxes and close/back button
	/// to match. An unknown name changes nothing, so nothing is rebuilt.
	/// </summary>
	public void AttackChangTab(string sander_name)
	{
		TabView oldSelectedTabView = selectedTabView;
		if( sander_name == "CheckBoxAttack" ) {
			selectedTabView = TabView.Default;
			btnMenuClose.SetActive(true);
			btnMenuBack.SetActive(false);
			
			sprBoxArrowAttack.SetActive(true);
			sprBoxArrowDefence.SetActive(false);
			sprBoxArrowAttackSetting.SetActive(false);
			
			checkBoxAttack.GetComponent<UICheckbox>().isChecked = true;
			checkBoxDefence.GetComponent<UICheckbox>().isChecked = false;
			checkBoxAttackSetting.GetComponent<UICheckbox>().isChecked = false;
		}
		else if( sander_name == "CheckBoxDefence" ) {
			selectedTabView = TabView.Defense;
			btnMenuClose.SetActive(true);
			btnMenuBack.SetActive(false);
			
			sprBoxArrowAttack.SetActive(false);
			sprBoxArrowDefence.SetActive(true);
			sprBoxArrowAttackSetting.SetActive(false);
			
			checkBoxAttack.GetComponent<UICheckbox>().isChecked = false;
			checkBoxDefence.GetComponent<UICheckbox>().isChecked = true;
			checkBoxAttackSetting.GetComponent<UICheckbox>().isChecked = false;
		}
		else if( sander_name == "CheckBoxSetting" ) {
			selectedTabView = TabView.Setting;
			btnMenuClose.SetActive(false);
			btnMenuBack.SetActive(true);
			
			sprBoxArrowAttack.SetActive(false);
			sprBoxArrowDefence.SetActive(false);
			sprBoxArrowAttackSetting.SetActive(true);
			
			checkBoxAttack.GetComponent<UICheckbox>().isChecked = false;
			checkBoxDefence.GetComponent<UICheckbox>().isChecked = false;
			checkBoxAttackSetting.GetComponent<UICheckbox>().isChecked = true;
		}
		
		// The panels are rebuilt only on a real tab change. Any open hero or soldier list clone is
		// destroyed first so it does not linger over the new tab.
		if( selectedTabView != oldSelectedTabView ) {
			if( settingMode == Setting.SelectHero ) {
				settingMode = Setting.None;
				GameObject battleMenuMgr = GameObject.Find("BattleMenu");
				GameObject panelUnitMenu = Utility.FindGameObject(battleMenuMgr, "UnitMenuHero(Clone)");
				if( panelUnitMenu != null ) {
					DestroyImmediate(panelUnitMenu);
					panelUnitMenu = null;
					Resources.UnloadUnusedAssets();
				}
			}
			else if( settingMode == Setting.SelectSoldier ) {
				settingMode = Setting.None;
				GameObject battleMenuMgr = GameObject.Find("BattleMenu");
				GameObject panelUnitMenu = Utility.FindGameObject(battleMenuMgr, "UnitMenuSoldier(Clone)");
				if( panelUnitMenu != null ) {
					DestroyImmediate(panelUnitMenu);
					panelUnitMenu = null;
					Resources.UnloadUnusedAssets();
				}
			}
			SetBattleView(selectedBattleView, selectedTabView);
		}
	}
	
	/// <summary>
	/// Jumps straight to the attack view's Setting tab with the given hero slot chosen. An existing
	/// hero list is kept only when settingMode is already SelectHero.
	/// </summary>
	public void SelectAttackTab(int slot)
	{
		btnMenuClose.SetActive(false);
		btnMenuBack.SetActive(true);
		
		sprBoxArrowAttack.SetActive(false);
		sprBoxArrowDefence.SetActive(false);
		sprBoxArrowAttackSetting.SetActive(true);
		
		checkBoxAttack.GetComponent<UICheckbox>().isChecked = false;
		checkBoxDefence.GetComponent<UICheckbox>().isChecked = false;
		checkBoxAttackSetting.GetComponent<UICheckbox>().isChecked = true;
		
		if( settingMode != Setting.SelectHero ) {
			GameObject battleMenuMgr = GameObject.Find("BattleMenu");
			GameObject panelUnitMenu = Utility.FindGameObject(battleMenuMgr, "UnitMenuHero(Clone)");
			if( panelUnitMenu != null ) {
				DestroyImmediate(panelUnitMenu);
				panelUnitMenu = null;
				Resources.UnloadUnusedAssets();
			}
		}
		
		SetBattleView(BattleView.Attack, TabView.Setting);
		if( panelBattleSetting != null ) {
			panelBattleSetting.GetComponent<BattleMenuSettingManager>().SetHeroSlot(slot);
		}
	}
	
	/// <summary>
	/// If gold is below the upgrade cost, a no-gold popup is shown. Otherwise a confirm popup gets
	/// "name|level|level+1", for example "Forge|2|3", and the purchase happens in
	/// PopupSelectBtnClicked.
	/// </summary>
	void BdUpgradeClicked()
	{
		if( UserData.Instance.getUserGold() < mapMgr.selectedBdInfo.GetUpgradeGold() ) {
			Strings.ShowPopupSelectMsg(this.gameObject, MsgId.MsgNoGold);
		}
		else {
			sb.Remove(0, sb.Length);
			sb.Append(mapMgr.selectedBdInfo.refBd.bdName).Append("|")
				.Append(mapMgr.selectedBdInfo.bdLevel).Append("|")
				.Append(mapMgr.selectedBdInfo.bdLevel+1);
			Strings.ShowPopupSelectMsg(this.gameObject, MsgId.MsgBdUpgradeConfirm, sb);
		}
	}
	
	/// <summary>
	/// The unit hero clone must be a child of this object, because the lookup is rooted here. The
	/// clicked tab sets the manager's tab and arrow, and SetTabView redraws it.
	/// </summary>
	void TabHeroDataMenuClicked(GameObject sender)
	{		
		GameObject panelUnitMenu = Utility.FindGameObject(this.gameObject, "UnitMenuHero(Clone)");
		UnitMenuHeroManager unitMgr = panelUnitMenu.GetComponent<UnitMenuHeroManager>();
		
		mapUIMgr.PlaySound(MapSound.EFT_016_BUTTON);
				
		if( sender.name == "Tab1Status" ) {
			unitMgr.selectedTabView = UnitMenuHeroManager.TabView.Status;
			sprStatusArrow.SetActive(true);
			sprItemArrow.SetActive(false);
			sprSkillArrow.SetActive(false);
		}
		else if( sender.name == "Tab2Item" ) {
			unitMgr.selectedTabView = UnitMenuHeroManager.TabView.Item;
			sprStatusArrow.SetActive(false);
			sprItemArrow.SetActive(true);
			sprSkillArrow.SetActive(false);
		}
		else if( sender.name == "Tab3Skill" ) {
			unitMgr.selectedTabView = UnitMenuHeroManager.TabView.Skill;
			sprStatusArrow.SetActive(false);
			sprItemArrow.SetActive(false);
			sprSkillArrow.SetActive(true);
		}
		
		unitMgr.SetTabView( unitMgr.selectedTabView );
	}
	
	/// <summary>
	/// Reloads the hero list only when the requested sort differs from the current one, so repeated
	/// clicks only play the sound.
	/// </summary>
	void TabHeroSortClicked(GameObject sender)
	{
		Debug.Log("---TabHeroSortClicked-btl");
		if( sender.name == "Tab1Grade" ) {
			sprGradeArrow.SetActive(true);
			sprLevelArrow.SetActive(false);
			UnitMenuHeroManager unitMgr = panelUnitHero.GetComponent<UnitMenuHeroManager>();
			if( unitMgr.curListType != UnitMenuHeroManager.SortType.NormalGrade ) {
				unitMgr.SetHeroList( UnitMenuHeroManager.SortType.NormalGrade );
			}
		}
		else {
			sprGradeArrow.SetActive(false);
			sprLevelArrow.SetActive(true);
			UnitMenuHeroManager unitMgr = panelUnitHero.GetComponent<UnitMenuHeroManager>();
			if( unitMgr.curListType != UnitMenuHeroManager.SortType.NormalLevel ) {
				unitMgr.SetHeroList( UnitMenuHeroManager.SortType.NormalLevel );
			}
		}
		
		mapUIMgr.PlaySound(MapSound.EFT_016_BUTTON);
	}
		
	/// <summary>
	/// Switches between showing the close button and the back button; exactly one of the two is
	/// visible.
	/// </summary>
	public void SetBackButton(bool isBack)
	{
		if( isBack ) {
			btnMenuClose.SetActive(false);
			btnMenuBack.SetActive(true);
		}
		else {
			btnMenuClose.SetActive(true);
			btnMenuBack.SetActive(false);
		}
	}
	
	/// <summary>
	/// The sender is ignored. Clicking any hero card, or any soldier card below, opens the dungeon
	/// setting tab in SetupDungeon mode.
	/// </summary>
	public void CardMyHeroClicked(GameObject sender)
	{
		settingMode = Setting.SetupDungeon;		
		SetBattleView(BattleView.Dungeon, TabView.Setting);
	}
	void CardMySoldierClicked(GameObject sender)
	{
		settingMode = Setting.SetupDungeon;		
		SetBattleView(BattleView.Dungeon, TabView.Setting);
	}
	
	/// <summary>
	/// Records the chosen hero and slot. A slot of -1 keeps the list open; any other slot redraws
	/// the cards and closes the hero selection.
	/// </summary>
	public void HeroListClicked(int heroIndex, int bot_card)
	{
		equipClickedHeroIndex = heroIndex;
		selectedBotCardHero = bot_card;

		if( selectedBotCardHero != -1 )
		{
			SetAllHeroCard();
			SetCloseHeroSetting();
		}
	}
	

	/// <summary>
	/// Same flow for soldiers: a real slot redraws the soldier cards and closes the soldier list.
	/// </summary>
	public void SoldierPlusClicked(int soldierIndex, int bot_card)
	{
		equipClickedSoldierIndex = soldierIndex;
		selectedBotCardSoldier = bot_card;

		if( selectedBotCardSoldier != -1 )
		{
			EquipCardMySoldierUsedDefense(equipClickedSoldierIndex, selectedBotCardSoldier);
			SetCloseSoldierSetting();
		}
	}
	
	/// <summary>
	/// Opens the attack panel straight at its Fourth view against UserData.selectedUser. The
	/// closing SetBattleView call with the Default tab refreshes the used heroes again and
	/// recentres the panel.
	/// </summary>
	public void BattleReadyFromDefenseMsg()
	{
		selectedBattleView = BattleView.Attack;
		if( panelBattleAttack == null ) {
			GameObject obj = Instantiate(Utility.GetTownPrefab("Battle/BattleMenuAttack"), Vector3.zero, Quaternion.identity) as GameObject;
			panelBattleAttack = obj.transform;
			panelBattleAttack.parent = panelMenu.transform.parent;
			panelBattleAttack.localPosition = new Vector3(0f, 0f, -25f);
			panelBattleAttack.localScale = new Vector3(1f, 1f, 1f);
		}
		if( panelBattleDungeon != null ) {
			panelBattleDungeon.transform.localPosition = new Vector3(10000f, 30000f, -25f);
		}
		if( panelBattleAttack != null ) {
			panelBattleAttack.transform.localPosition = new Vector3(0f, 0f, -25f);
		}
		if( panelBattleDefense != null ) {
			panelBattleDefense.transform.localPosition = new Vector3(10000f, 30000f, -25f);
		}
		
		SetMyHeroCardStatus();
		BattleMenuAttackManager battleMenuMgr = panelBattleAttack.GetComponent<BattleMenuAttackManager>();
		battleMenuMgr.battleMenuMgr = this.gameObject.GetComponent<BattleMenuManager>();
		
		battleMenuMgr.UpdateUsedAttackHero();
		battleMenuMgr.UpdateEnemyAttackInfo(UserData.Instance.selectedUser);
		battleMenuMgr.selectedAttackView = BattleMenuAttackManager.AttackView.Fourth;
		battleMenuMgr.SetAttackView( battleMenuMgr.selectedAttackView );
		
		selectedBotCardHero = -1;
		
		SetBattleView(selectedBattleView, TabView.Default);
	}
	
	/// <summary>
	/// Passing this object as the popup target lets the Escape handling in Update recognise the
	/// popup by its target name "BattleMenu".
	/// </summary>
	public void OpenPopSelectMsgNetErrorCmd010BattleMenu()
	{
		Strings.ShowPopupSelectMsg(this.gameObject, MsgId.MsgNetErrorCmd010BattleMenu);
		mapUIMgr.PlaySound(MapSound.EFT_018_ERROR);
	}
	
	public void OpenPopLoginQuitCmd010BattleMenu()
	{
		Strings.ShowPopupAlertMsg(this.gameObject, MsgId.MsgLoginQuitCmd010BattleMenu);	
		mapUIMgr.PlaySound(MapSound.EFT_018_ERROR);
	}
	public void OpenPopAlertNetError()
	{
		Strings.ShowPopupAlertMsg(this.gameObject, MsgId.MsgNetError);	
		mapUIMgr.PlaySound(MapSound.EFT_018_ERROR);
	}
	
	/// <summary>
	/// The error text is passed as the only parameter of the MsgNetErrorCode message.
	/// </summary>
	public void OpenPopAlertNetErrorCode(string text)
	{
		string[] param = new string[1];
		param[0] = text;
		Strings.ShowPopupAlertMsg(this.gameObject, MsgId.MsgNetErrorCode, param);
		mapUIMgr.PlaySound(MapSound.EFT_018_ERROR);
	}
	
	/// <summary>
	/// Turns '^' separators into line breaks before showing the alert. Example: "a^b^c" becomes
	/// "a\nb\nc"; an empty input splits into one empty part and shows an empty message.
	/// </summary>
	public void OpenAlertPopFreeMsg(string block_ment)
	{
		string[] msg = block_ment.Split('^');
		sb.Remove(0, sb.Length);
		string tempString = string.Empty;
		if( msg.Length > 0 )
		{
			tempString = msg[0].ToString();
			for(int i=0; i<msg.Length-1; ++i)
			{
				tempString = tempString + "\n" + msg[i+1].ToString();
			}
			sb.Append(tempString);
		}
		else
		{
			sb.Append(block_ment);
		}
		Strings.ShowPopupAlertMsg(this.gameObject, MsgId.MsgFreeMsg, sb);
	}
	
	/// <summary>
	/// The popup panel is taken to be the button's parent. The button tagged "0" means confirm.
	/// Each message id gets its own action, and then the popup's root is destroyed and unused
	/// assets are unloaded.
	/// </summary>
	void PopupSelectBtnClicked(GameObject sender)
	{
		GameObject popupPanelObj = sender.transform.parent.gameObject;
		PopupSelectManager popupMgr = popupPanelObj.GetComponent<PopupSelectManager>();
		if( popupMgr.msgId == MsgId.MsgNetErrorCmd010BattleMenu ) {
			// For the CMD010 error, confirm resends the save when the tutorial is finished; the
			// other button quits the application without closing the popup.
			if( sender.tag == "0" ) {
				if(UserData.Instance.tutorialCompleted) {
					string savedata = SaveManager.GetSaveNetUserData();
					string charItemdata = SaveManager.GetSaveNetCharItemData();
					NetworkManager.CMD010(AppGlobals.USER_FACE_URL,
						UserData.Instance.getUserLevel(),
						AppGlobals.USER_WIN,
						AppGlobals.USER_BATTLE,
						UserData.Instance.getUserGold(),
						UserData.Instance.getUserStar(),
						UserData.Instance.getUserPotion(),
						UserData.Instance.userSocial,
						AppGlobals.USER_COMMENT,
						savedata,
						charItemdata,
						NetworkManager.CODE_SETTING_TAPCHANGE
					);
				}
			}
			else {
		        Application.Quit();
				return;
		    }
		}
		else if( popupMgr.msgId == MsgId.MsgNoStar ) {
			if( sender.tag == "0" ) {
				UserData.Instance.OpenStarShop(2);
			}
		}
		else if( popupMgr.msgId == MsgId.MsgBdUpgradeConfirm ) {
			if( sender.tag == "0" ) {
				// 차감 계산
				int oldBosGold = UserData.Instance.getUserGold();
				int cost = -mapMgr.selectedBdInfo.GetUpgradeGold();
				int newGold = oldBosGold + cost;
				UserData.Instance.UserGoldChange(cost);
				
				// Building Member Func Call
				mapMgr.selectedBdInfo.upgradingBd();
				SetCloseBattleMenu();
				
				//유저 재화사용 로그
				NetworkManager.CMD028(AppGlobals.HUB_USER_ID, UserData.Instance.getUserLevel(), (int)UserData.Instance.userExp, 
					NetworkManager.ACT_ID_BD_UPGRADE_COST, NetLog.Init(NetLogId.BdUpgrade), 0, "None", 
					NetworkManager.ASSET_GOLD, NetLog.Init(NetLogId.Gold), oldBosGold, cost, newGold, 
					NetworkManager.CODE_DEFALT);
			}
		}
		else if( popupMgr.msgId == MsgId.MsgResetObserve ) {
			if( sender.tag == "0" ) {
				panelBattleAttack.GetComponent<BattleMenuAttackManager>().SetFirstState();
			}
		}
				
		DestroyImmediate(popupMgr.uiRoot);
		popupMgr.uiRoot = null;
		Resources.UnloadUnusedAssets();
	}
	
	/// <summary>
	/// Both the login-quit alert and the free-message alert end the application; any other alert
	/// just closes its popup and unloads unused assets.
	/// </summary>
	void PopupAlertBtnClicked(GameObject sender)
	{
		GameObject popupPanelObj = sender.transform.parent.gameObject;
		PopupAlertManager popupMgr = popupPanelObj.GetComponent<PopupAlertManager>();
		if( popupMgr.msgId == MsgId.MsgLoginQuitCmd010BattleMenu ) {
			Application.Quit();
			return;
		}
		if( popupMgr.msgId == MsgId.MsgFreeMsg ) {
			Application.Quit();
			return;
		}
		
		DestroyImmediate(popupMgr.uiRoot);
		popupMgr.uiRoot = null;
		Resources.UnloadUnusedAssets();
	}
}
