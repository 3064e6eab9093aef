/*
 * Looks up the map screen's panels, buttons, labels and sprites by name and stores them in fields.
 * It then tells each button, and the experience slider, which handler method on this same object
 * to call by name. Unity runs Awake before Start, so the lookups and wiring are in place before
 * Start puts the UI in main-menu mode and refreshes the quest icons and the notice. When visiting
 * another user, Awake also fills the care, support and steal counters from the matching friend
 * entry. Awake ends by fetching the ad and in-app purchase modules, seeding the global time ticks
 * if they are unset, and adding new and event badges to the menu buttons.
 */
using System.Collections.Generic;
using UnityEngine;


public partial class MapUIManager : MonoBehaviour {
	/// <summary>
	/// Most lookups search inside a parent found earlier, so renaming or moving a panel breaks
	/// every lookup beneath it. Names such as SubMenuRoot, BtnFinishNow, CostPanel and
	/// LblFinishStar repeat under different parents, so the parent passed to each search decides
	/// which object is found.
	/// </summary>
	private void Awake () { 
		// GameObject.Find searches by name among active objects and returns null when nothing
		// matches, so these scene objects must exist and be active when this object wakes.
		mapSound = GameObject.Find("MapSound");

		GameObject mapMgrObj = GameObject.Find("Map Manager");
		// GetComponent is called on the Find result with no null check, so the Map Manager object
		// must be present in the scene.
		mapMgr = mapMgrObj.GetComponent<MapManager>();

		// AnchorPostQuestTopR

		panelPostQuestTopR = Utility.FindGameObject(gameObject, "PostQuestPanel");
		// The post and hub buttons sit under the post-quest panel, and sprPostNew is the badge
		// inside the post button that is set from the unread-message flag below.
		btnPost = Utility.FindGameObject(panelPostQuestTopR, "BtnPost");
		sprPostNew = Utility.FindGameObject(btnPost, "SprNew");
		btnHub = Utility.FindGameObject(panelPostQuestTopR, "BtnHub");

		// AnchorProfileBotL

		panelProfileBot = Utility.FindGameObject(gameObject, "ProfilePanel");
		btnProfile = Utility.FindGameObject(panelProfileBot, "BtnProfile");
		strProfilePhoto = Utility.FindGameObject(panelProfileBot, "Face");
		lblLevel = Utility.FindGameObject(panelProfileBot, "LblLevel");

		// AnchorFriendBotL

		panelFriendBot = Utility.FindGameObject(gameObject, "FriendPanel");
		btnSocialCare = Utility.FindGameObject(panelFriendBot, "BtnSocialCare");
		btnSocialSupport = Utility.FindGameObject(panelFriendBot, "BtnSocialSupport");
		btnSocialSteal = Utility.FindGameObject(panelFriendBot, "BtnSocialSteal");
		// These number sprites show the social counters as images, and in visit mode their sprite
		// names are rebuilt below from the visited friend's counts.
		sprSocialCareNum = Utility.FindGameObject(panelFriendBot, "SprSocialCareNum");
		sprSocialSupportNum = Utility.FindGameObject(panelFriendBot, "SprSocialSupportNum");
		sprSocialStealNum = Utility.FindGameObject(panelFriendBot, "SprSocialStealNum");

		// AnchorFriendMainCmdBotL

		panelFriendMainCmdBot = Utility.FindGameObject(gameObject, "FriendMainCmdPanel");
		// The friend command bar has its own SubMenuRoot, and the main command bar has another, so
		// the parent passed in decides which one is found.
		rootFriendSubMenu = Utility.FindGameObject(panelFriendMainCmdBot, "SubMenuRoot");
		btnFriendSubMenuHome = Utility.FindGameObject(rootFriendSubMenu, "BtnHome");
		btnFriendSubMenuSocial = Utility.FindGameObject(rootFriendSubMenu, "BtnSocial");
		btnFriendSubMenuOption = Utility.FindGameObject(rootFriendSubMenu, "BtnOption");
		sprFriendSubMenuHomeOff = Utility.FindGameObject(rootFriendSubMenu, "SprHomeOff");
		sprFriendSubMenuSocialOff = Utility.FindGameObject(rootFriendSubMenu, "SprSocialOff");
		sprFriendSubMenuOptionOff = Utility.FindGameObject(rootFriendSubMenu, "SprOptionOff");


		// AnchorUserInfoBotR

		panelUserInfoBot = Utility.FindGameObject(gameObject, "UserInfoPanel");
		progExp = Utility.FindGameObject(panelUserInfoBot, "ProgExp");
		lblStar = Utility.FindGameObject(panelUserInfoBot, "LblStar");
		lblGold = Utility.FindGameObject(panelUserInfoBot, "LblGold");
		lblPotion = Utility.FindGameObject(panelUserInfoBot, "LblPotion");

		// AnchorMainCmdBotR

		panelMainCmdBot = Utility.FindGameObject(gameObject, "MainCmdPanel");

			// The four sub-menu roots and the top-level buttons are all searched inside
			// rootSubMenu, not directly under the main command panel.
			rootSubMenu = Utility.FindGameObject(panelMainCmdBot, "SubMenuRoot");
				btnSubMenuVillage = Utility.FindGameObject(rootSubMenu, "BtnVillage");
				btnSubMenuHero = Utility.FindGameObject(rootSubMenu, "BtnHero");
				// BtnSocial also exists under the friend bar's SubMenuRoot; searching inside
				// rootSubMenu keeps the two buttons apart.
				btnSubMenuSocial = Utility.FindGameObject(rootSubMenu, "BtnSocial");
				btnSubMenuEtc = Utility.FindGameObject(rootSubMenu, "BtnEtc");

				sprSubMenuVillageOff = Utility.FindGameObject(rootSubMenu, "SprVillageOff");
				sprSubMenuHeroOff = Utility.FindGameObject(rootSubMenu, "SprHeroOff");
				sprSubMenuSocialOff = Utility.FindGameObject(rootSubMenu, "SprSocialOff");
				sprSubMenuEtcOff = Utility.FindGameObject(rootSubMenu, "SprEtcOff");

			rootSubVillageMenu = Utility.FindGameObject(rootSubMenu, "SubVillageMenuRoot");
				btnSubVillageBuild = Utility.FindGameObject(rootSubVillageMenu, "BtnBuild");
			  	btnSubVillageDeco = Utility.FindGameObject(rootSubVillageMenu, "BtnDeco");
				btnSubVillageEdit = Utility.FindGameObject(rootSubVillageMenu, "BtnEdit");

			rootSubHeroMenu = Utility.FindGameObject(rootSubMenu, "SubHeroMenuRoot");
				btnSubHeroHeroes = Utility.FindGameObject(rootSubHeroMenu, "BtnHeroes");
				btnSubHeroScout = Utility.FindGameObject(rootSubHeroMenu, "BtnScout");
				btnSubHeroCombine = Utility.FindGameObject(rootSubHeroMenu, "BtnCombine");
				btnSubHeroItem = Utility.FindGameObject(rootSubHeroMenu, "BtnItem");
				btnSubHeroSoldier = Utility.FindGameObject(rootSubHeroMenu, "BtnSoldier");
			
			rootSubSocialMenu = Utility.FindGameObject(rootSubMenu, "SubSocialMenuRoot");
				btnSubSocialFriend = Utility.FindGameObject(rootSubSocialMenu, "BtnFriends");
				btnSubSocialAttack = Utility.FindGameObject(rootSubSocialMenu, "BtnAttack");

			rootSubEtcMenu = Utility.FindGameObject(rootSubMenu, "SubEtcMenuRoot");
				btnSubEtcStarshop = Utility.FindGameObject(rootSubEtcMenu, "BtnStarshop");
				btnSubEtcAchivement = Utility.FindGameObject(rootSubEtcMenu, "BtnAchivement");
				btnSubEtcSetup = Utility.FindGameObject(rootSubEtcMenu, "BtnSetup");

		// AnchorBdBuild

		panelBdBuild = Utility.FindGameObject(gameObject, "BdBuildPanel");
		btnBdBuild = Utility.FindGameObject(panelBdBuild, "BtnBuild");
		btnBdRotate = Utility.FindGameObject(panelBdBuild, "BtnRotate");
		btnBdRemove = Utility.FindGameObject(panelBdBuild, "BtnRemove");
		sprBdBuildBg = Utility.FindGameObject(panelBdBuild, "SprBuildBtnBg");
		sprBdRotateBg = Utility.FindGameObject(panelBdBuild, "SprRotateBtnBg");
		sprBdRemoveBg = Utility.FindGameObject(panelBdBuild, "SprRemoveBtnBg");
		// EmptyArea lies inside the build panel and is wired to EmptyAreaBdClicked, and the info
		// panel has its own EmptyAreaBdInfo wired separately.
		btnEmptyArea = Utility.FindGameObject(panelBdBuild, "EmptyArea");

		// AnchorBdInfo

		panelBdInfo = Utility.FindGameObject(gameObject, "BdInfoPanel");

			// Constructing

			panelConstructingCtrl = Utility.FindGameObject(panelBdInfo, "BdConstructingCtrlPanel");
				// The building name label is looked up under panelBdInfo rather than the
				// constructing panel, so the label belongs to the info panel as a whole.
				lblBdName = Utility.FindGameObject(panelBdInfo, "LblBdName");
				lblBdComent = Utility.FindGameObject(panelConstructingCtrl, "LblBdComent");
				lblConstructTimeNum = Utility.FindGameObject(panelConstructingCtrl, "LblTimeNum");
				lblConstructProgress = Utility.FindGameObject(panelConstructingCtrl, "LblProgress");
				progConstructTime = Utility.FindGameObject(panelConstructingCtrl, "ProgProgress");
				btnConstructFinishNow = Utility.FindGameObject(panelConstructingCtrl, "BtnFinishNow");
				btnConstructCancel = Utility.FindGameObject(panelConstructingCtrl, "BtnCancel");
				// Each state panel nests its finish cost label one level deeper, inside its own
				// CostPanel. The constructing, upgrading, making, training and rewarding panels
				// all repeat this layout.
				panelConstructCost = Utility.FindGameObject(panelConstructingCtrl, "CostPanel");
				lblConstructFinishCost = Utility.FindGameObject(panelConstructCost, "LblFinishStar");
				sprConstructBdIcon = Utility.FindGameObject(panelConstructingCtrl, "SprBdIcon");
				
			// Upgrading

			panelUpgradingCtrl = Utility.FindGameObject(panelBdInfo, "BdUpgradingCtrlPanel");
				lblUpgradingChangeLv = Utility.FindGameObject(panelUpgradingCtrl, "LblChangeLv");
				lblUpgradingTimeNum = Utility.FindGameObject(panelUpgradingCtrl, "LblTimeNum");
				lblUpgradingProgress = Utility.FindGameObject(panelUpgradingCtrl, "LblProgress");
				progUpgradingTime = Utility.FindGameObject(panelUpgradingCtrl, "ProgProgress");
				btnUpgradingFinishNow = Utility.FindGameObject(panelUpgradingCtrl, "BtnFinishNow");
				panelUpgradingCost = Utility.FindGameObject(panelUpgradingCtrl, "CostPanel");
				lblUpgradingFinishCost = Utility.FindGameObject(panelUpgradingCost, "LblFinishStar");
				sprUpgradeBdIcon = Utility.FindGameObject(panelUpgradingCtrl, "SprBdIcon");
				
			// Making

			panelMakingCtrl = Utility.FindGameObject(panelBdInfo, "BdMakingCtrlPanel");
				lblMakingItemName = Utility.FindGameObject(panelMakingCtrl, "LblItemName");
				lblMakingTimeNum = Utility.FindGameObject(panelMakingCtrl, "LblTimeNum");
				lblMakingProgress = Utility.FindGameObject(panelMakingCtrl, "LblProgress");
				progMakingTime = Utility.FindGameObject(panelMakingCtrl, "ProgProgress");
				sprWorkItem = Utility.FindGameObject(panelMakingCtrl, "SprWorkSlot");
				btnMakingFinishNow = Utility.FindGameObject(panelMakingCtrl, "BtnFinishNow");
				btnMakingCancel = Utility.FindGameObject(panelMakingCtrl, "BtnCancel");
				panelMakingCost = Utility.FindGameObject(panelMakingCtrl, "CostPanel");
				lblMakingFinishCost = Utility.FindGameObject(panelMakingCost, "LblFinishStar");

			// Training

			panelTrainingCtrl = Utility.FindGameObject(panelBdInfo, "BdTrainingCtrlPanel");
				// Training uses the same layout as making: its name label is the LblLevelName
				// child, and sprTrainer is the SprWorkSlot child of the training panel.
				lblTrainingItemName = Utility.FindGameObject(panelTrainingCtrl, "LblLevelName");
				lblTrainingTimeNum = Utility.FindGameObject(panelTrainingCtrl, "LblTimeNum");
				lblTrainingProgress = Utility.FindGameObject(panelTrainingCtrl, "LblProgress");
				progTrainingTime = Utility.FindGameObject(panelTrainingCtrl, "ProgProgress");
				sprTrainer = Utility.FindGameObject(panelTrainingCtrl, "SprWorkSlot");
				btnTrainingFinishNow = Utility.FindGameObject(panelTrainingCtrl, "BtnFinishNow");
				btnTrainingCancel = Utility.FindGameObject(panelTrainingCtrl, "BtnCancel");
				panelTrainingCost = Utility.FindGameObject(panelTrainingCtrl, "CostPanel");
				lblTrainingFinishCost = Utility.FindGameObject(panelTrainingCost, "LblFinishStar");

			// Rewarding

			panelRewardingCtrl = Utility.FindGameObject(panelBdInfo, "BdRewardingCtrlPanel");
				// lblRewardType is the rewarding panel's LblItemName child.
				lblRewardType = Utility.FindGameObject(panelRewardingCtrl, "LblItemName");
				lblRewardTimeNum = Utility.FindGameObject(panelRewardingCtrl, "LblTimeNum");
				lblRewardProgress = Utility.FindGameObject(panelRewardingCtrl, "LblProgress");
				progRewardTime = Utility.FindGameObject(panelRewardingCtrl, "ProgProgress");
				btnRewardFinishNow = Utility.FindGameObject(panelRewardingCtrl, "BtnFinishNow");
				btnRewardBdRemove = Utility.FindGameObject(panelRewardingCtrl, "BtnRemove");
				panelRewardBdCost = Utility.FindGameObject(panelRewardingCtrl, "CostPanel");
				lblRewardBdFinishCost = Utility.FindGameObject(panelRewardBdCost, "LblFinishStar");
				sprRewardGoldIcon = Utility.FindGameObject(panelRewardingCtrl, "SprGoldIcon");
				sprRewardExpIcon = Utility.FindGameObject(panelRewardingCtrl, "SprExpIcon");

			// Empty Area

			btnEmptyAreaBdInfo = Utility.FindGameObject(panelBdInfo, "EmptyAreaBdInfo");

		// AnchorLeft

		ancLeft = Utility.FindGameObject(gameObject, "AnchorLeft");

			panelLeftQuest = Utility.FindGameObject(ancLeft, "QuestPanel");
			panelLeftQuestBtn = Utility.FindGameObject(ancLeft, "QuestButtonPanel");
				btnQuest = Utility.FindGameObject(panelLeftQuestBtn, "BtnQ");
				
			panelLeftMultyMake = Utility.FindGameObject(ancLeft, "MultyMakePanel");

				panelLeftMMakeBase = Utility.FindGameObject(panelLeftMultyMake, "BasePanel");
					// Each option panel holds children with the same names, BtnSelected and
					// LblSysName, so the option panel is found first and the child is searched
					// inside it. Each option panel is looked up once for each child it gives.
					btnMMakeHarvest = Utility.FindGameObject(Utility.FindGameObject(panelLeftMMakeBase, "HarvestPanel"), "BtnSelected");
					lblMMakeHarvest = Utility.FindGameObject(Utility.FindGameObject(panelLeftMMakeBase, "HarvestPanel"), "LblSysName");
					btnMMakeBdselect = Utility.FindGameObject(Utility.FindGameObject(panelLeftMMakeBase, "BdSelectPanel"), "BtnSelected");
					lblMMakeBdselect = Utility.FindGameObject(Utility.FindGameObject(panelLeftMMakeBase, "BdSelectPanel"), "LblSysName");
					btnMMakeMakeSelect = Utility.FindGameObject(Utility.FindGameObject(panelLeftMMakeBase, "MakeSelectPanel"), "BtnSelected");
					lblMMakeMakeSelect = Utility.FindGameObject(Utility.FindGameObject(panelLeftMMakeBase, "MakeSelectPanel"), "LblSysName");
					lblBdEA = Utility.FindGameObject(Utility.FindGameObject(panelLeftMMakeBase, "MakeSelectPanel"), "LblBdEA");

				panelLeftMMakeBdSelect = Utility.FindGameObject(panelLeftMultyMake, "MMakeBdSelectPanel");
					// Panel0 to Panel3 are taken in order as farm, lumberyard, ranch and mine, so
					// reordering those panels in the scene changes which handler each button
					// calls.
					btnBdselectFarm = Utility.FindGameObject(Utility.FindGameObject(panelLeftMMakeBdSelect, "Panel0"), "BtnSelected");
					lblBdselectFarm = Utility.FindGameObject(Utility.FindGameObject(panelLeftMMakeBdSelect, "Panel0"), "LblSysName");
					btnBdselectLumberyard = Utility.FindGameObject(Utility.FindGameObject(panelLeftMMakeBdSelect, "Panel1"), "BtnSelected");
					lblBdselectLumberyard = Utility.FindGameObject(Utility.FindGameObject(panelLeftMMakeBdSelect, "Panel1"), "LblSysName");
					btnBdselectRanch = Utility.FindGameObject(Utility.FindGameObject(panelLeftMMakeBdSelect, "Panel2"), "BtnSelected");
					lblBdselectRanch = Utility.FindGameObject(Utility.FindGameObject(panelLeftMMakeBdSelect, "Panel2"), "LblSysName");
					btnBdselectMine = Utility.FindGameObject(Utility.FindGameObject(panelLeftMMakeBdSelect, "Panel3"), "BtnSelected");
					lblBdselectMine = Utility.FindGameObject(Utility.FindGameObject(panelLeftMMakeBdSelect, "Panel3"), "LblSysName");

			panelLeftHammerBtn = Utility.FindGameObject(ancLeft, "MultyMakeButtonPanel");
				btnHammer = Utility.FindGameObject(panelLeftHammerBtn, "BtnHammer");

			panelSimpleNotice = Utility.FindGameObject(ancLeft, "SimpleNoticePanel");
				// The notice label lives inside SimpleNoticePanel, which Start closes through
				// TopLeftSimpleNoticeClose.
				lblSimpleNotice = Utility.FindGameObject(panelSimpleNotice, "LblSysNotice");

		// AnchorEdit

		ancEdit = Utility.FindGameObject(gameObject, "AnchorEdit");

		// AnchorCostUp

		panelCostUp = Utility.FindGameObject(gameObject, "CostUpPanel");


		// 설정값 대입

		UIButtonMessage bm;

		// AnchorTopR

		bm = btnPost.GetComponent<UIButtonMessage>();
		// UIButtonMessage sends a message named by functionName to target when the button is
		// clicked, so each name must match a method of this class. A misspelled name is not caught
		// when the code compiles.
		bm.target = gameObject;
		bm.functionName = "PostBtnClicked";
		// The new-message badge is shown or hidden here from UserData.Instance.IsNewMessage.
		if (UserData.Instance.IsNewMessage) {
			sprPostNew.SetActive(true);
		} else {
			sprPostNew.SetActive(false);
		}

		bm = btnHub.GetComponent<UIButtonMessage>();
		bm.target = gameObject;
		bm.functionName = "HubBtnClicked";
		// The hub count background and count label start hidden.
		Utility.FindGameObject(btnHub, "SSprHubCountBack").SetActive(false);
		Utility.FindGameObject(btnHub, "LblHubCount").SetActive(false);
		

		// PanelProfileBotL

		bm = btnProfile.GetComponent<UIButtonMessage>();
		bm.target = gameObject;
		bm.functionName = "ProfileBtnClicked";

		// PanelUserInfoBotR

		bm = Utility.FindGameObject(panelUserInfoBot, "BtnStarPlus").GetComponent<UIButtonMessage>();
		bm.target = gameObject;
		bm.functionName = "OpenStarShop";


		// PanelEdit

		bm = Utility.FindGameObject(ancEdit, "BtnEditBack").GetComponent<UIButtonMessage>();
		bm.target = gameObject;
		bm.functionName = "ExitEditMode";


		// AnchorLeft

		bm = btnQuest.GetComponent<UIButtonMessage>();
		bm.target = gameObject;
		bm.functionName = "QuestSlideClicked";

		bm = btnHammer.GetComponent<UIButtonMessage>();
		bm.target = gameObject;
		bm.functionName = "HammerSlideClicked";

		bm = btnMMakeHarvest.GetComponent<UIButtonMessage>();
		bm.target = gameObject;
		bm.functionName = "AllHarvestClicked";

		bm = btnMMakeBdselect.GetComponent<UIButtonMessage>();
		bm.target = gameObject;
		bm.functionName = "MultyMakeBdSelectClicked";
		
		bm = btnMMakeMakeSelect.GetComponent<UIButtonMessage>();
		bm.target = gameObject;
		bm.functionName = "MultyMakeProductSelectClicked";

		bm = btnBdselectFarm.GetComponent<UIButtonMessage>();
		bm.target = gameObject;
		bm.functionName = "MultyMakeBdFarmClicked";

		bm = btnBdselectLumberyard.GetComponent<UIButtonMessage>();
		bm.target = gameObject;
		bm.functionName = "MultyMakeBdLumberyardClicked";

		bm = btnBdselectRanch.GetComponent<UIButtonMessage>();
		bm.target = gameObject;
		bm.functionName = "MultyMakeBdRanchClicked";

		bm = btnBdselectMine.GetComponent<UIButtonMessage>();
		bm.target = gameObject;
		bm.functionName = "MultyMakeBdMineClicked";

		// UISlider uses eventReceiver and functionName the same way, and calls ExpValueChanged on
		// this object when the experience bar's value changes.
		UISlider us = progExp.GetComponent<UISlider>();
		us.eventReceiver = gameObject;
		us.functionName = "ExpValueChanged";

		// AnchorFriendBotL

		bm = btnSocialCare.GetComponent<UIButtonMessage>();
		bm.target = gameObject;
		bm.functionName = "CareViewBtnClicked";

		bm = btnSocialSupport.GetComponent<UIButtonMessage>();
		bm.target = gameObject;
		bm.functionName = "SupportViewBtnClicked";

		bm = btnSocialSteal.GetComponent<UIButtonMessage>();
		bm.target = gameObject;
		bm.functionName = "StealViewBtnClicked";



		// AnchorFriendMainCmdBotL

		bm = btnFriendSubMenuHome.GetComponent<UIButtonMessage>();
		bm.target = gameObject;
		bm.functionName = "FriendSubMenuHomeClicked";

		bm = btnFriendSubMenuSocial.GetComponent<UIButtonMessage>();
		bm.target = gameObject;
		// The friend bar's Social button and the social sub-menu's Friends button both call
		// OpenFriends.
		bm.functionName = "OpenFriends";

		bm = btnFriendSubMenuOption.GetComponent<UIButtonMessage>();
		bm.target = gameObject;
		// The friend bar's Option button and the Etc menu's Setup button both call OpenSetup.
		bm.functionName = "OpenSetup";



		// AnchorMainCmdBot

		bm = btnSubMenuVillage.GetComponent<UIButtonMessage>();
		bm.target = gameObject;
		bm.functionName = "SubMenuVillageClicked";

		bm = btnSubMenuHero.GetComponent<UIButtonMessage>();
		bm.target = gameObject;
		bm.functionName = "SubMenuHeroClicked";

		bm = btnSubMenuSocial.GetComponent<UIButtonMessage>();
		bm.target = gameObject;
		bm.functionName = "SubMenuSocialClicked";

		bm = btnSubMenuEtc.GetComponent<UIButtonMessage>();
		bm.target = gameObject;
		bm.functionName = "SubMenuEtcClicked";


		// AnchorSubMenuRootVillage

		bm = btnSubVillageBuild.GetComponent<UIButtonMessage>();
		bm.target = gameObject;
		bm.functionName = "OpenBuildShop";

		bm = btnSubVillageDeco.GetComponent<UIButtonMessage>();
		bm.target = gameObject;
		bm.functionName = "OpenDecoShop";

		bm = btnSubVillageEdit.GetComponent<UIButtonMessage>();
		bm.target = gameObject;
		bm.functionName = "EnterEditMode";


		// AnchorSubMenuRootHero

		bm = btnSubHeroHeroes.GetComponent<UIButtonMessage>();
		bm.target = gameObject;
		bm.functionName = "OpenUnitHero";

		bm = btnSubHeroScout.GetComponent<UIButtonMessage>();
		bm.target = gameObject;
		bm.functionName = "OpenHeroShop";

		bm = btnSubHeroCombine.GetComponent<UIButtonMessage>();
		bm.target = gameObject;
		bm.functionName = "OpenUnitTrade";

		bm = btnSubHeroItem.GetComponent<UIButtonMessage>();
		bm.target = gameObject;
		bm.functionName = "OpenItemShop";

		bm = btnSubHeroSoldier.GetComponent<UIButtonMessage>();
		bm.target = gameObject;
		bm.functionName = "OpenUnitSoldier";


		// AnchorSubMenuRootSocial

		bm = btnSubSocialFriend.GetComponent<UIButtonMessage>();
		bm.target = gameObject;
		bm.functionName = "OpenFriends";
		
		bm = btnSubSocialAttack.GetComponent<UIButtonMessage>();
		bm.target = gameObject;
		bm.functionName = "SubBattleMenuClicked";


		// AnchorSubMenuRootEtc

		bm = btnSubEtcStarshop.GetComponent<UIButtonMessage>();
		bm.target = gameObject;
		bm.functionName = "OpenStarShop";

		bm = btnSubEtcAchivement.GetComponent<UIButtonMessage>();
		bm.target = gameObject;
		bm.functionName = "AchivementBtnClicked";

		bm = btnSubEtcSetup.GetComponent<UIButtonMessage>();
		bm.target = gameObject;
		bm.functionName = "OpenSetup";


		// AnchorBdInfo

		// Constructing Ctrl

		bm = btnConstructFinishNow.GetComponent<UIButtonMessage>();
		// Each state's finish-now button calls its own UseStar handler, and constructing and
		// making also have cancel buttons wired right after.
		bm.target = gameObject;
		bm.functionName = "BdSelectBuildingUseStarBtnClicked";

		bm = btnConstructCancel.GetComponent<UIButtonMessage>();
		bm.target = gameObject;
		bm.functionName = "BdSelectBuildingCancelBtnClicked";

		// Upgrading Ctrl

		bm = btnUpgradingFinishNow.GetComponent<UIButtonMessage>();
		bm.target = gameObject;
		bm.functionName = "BdSelectUpgradingUseStarBtnClicked";

		// Making Ctrl

		bm = btnMakingFinishNow.GetComponent<UIButtonMessage>();
		bm.target = gameObject;
		// The making handlers carry a Step2 name, and the training handlers are named after the
		// trainer.
		bm.functionName = "BdSelectWorkingProductStep2UseStarClicked";

		bm = btnMakingCancel.GetComponent<UIButtonMessage>();
		bm.target = gameObject;
		bm.functionName = "BdSelectWorkingProductStep2CancelClicked";

		// Training Ctrl

		bm = btnTrainingFinishNow.GetComponent<UIButtonMessage>();
		bm.target = gameObject;
		bm.functionName = "BdSelectWorkingTrainerUseStarClicked";

		bm = btnTrainingCancel.GetComponent<UIButtonMessage>();
		bm.target = gameObject;
		bm.functionName = "BdSelectWorkingTrainerCancelClicked";

		// Rewarding Ctrl

		bm = btnRewardFinishNow.GetComponent<UIButtonMessage>();
		bm.target = gameObject;
		bm.functionName = "BdSelectWorkingRewardUseStarClicked";

		bm = btnRewardBdRemove.GetComponent<UIButtonMessage>();
		bm.target = gameObject;
		// The rewarding panel's remove button calls BdSelectSellBtnClicked, not the build panel's
		// BuildRemoveBtnClicked.
		bm.functionName = "BdSelectSellBtnClicked";

		// PanelBdBuild

		bm = btnBdBuild.GetComponent<UIButtonMessage>();
		bm.target = gameObject;
		bm.functionName = "BuildInstallBtnClicked";

		bm = btnBdRotate.GetComponent<UIButtonMessage>();
		bm.target = gameObject;
		bm.functionName = "BuildRotateBtnClicked";

		bm = btnBdRemove.GetComponent<UIButtonMessage>();
		bm.target = gameObject;
		bm.functionName = "BuildRemoveBtnClicked";

		// The build panel's BtnCancel is found on the spot and not kept in a field.
		bm = Utility.FindGameObject(panelBdBuild, "BtnCancel").GetComponent<UIButtonMessage>();
		bm.target = gameObject;
		bm.functionName = "BuildCancelBtnClicked";

		bm = btnEmptyArea.GetComponent<UIButtonMessage>();
		bm.target = gameObject;
		bm.functionName = "EmptyAreaBdClicked";

		bm = btnEmptyAreaBdInfo.GetComponent<UIButtonMessage>();
		bm.target = gameObject;
		bm.functionName = "EmptyAreaBdInfoClicked";

		// 친구 정보 보기

		if (UserData.Instance.isVisit) {

			// In visit mode, tUD is read from selectedVisitUser, and the three counters are filled
			// from the first friendUsers entry whose userCode matches the visited user.
			NetData.UserData tUD = UserData.Instance.selectedVisitUser;

			// The counters are zeroed first, so a visited user who is not in friendUsers shows
			// zero counts and dimmed buttons.
			tUD.cureCount = 0;
			tUD.supportCount = 0;
			tUD.stealCount = 0;
			for (int i = 0; i < UserData.Instance.friendUsers.Count; ++i) {
				// The loop breaks at the first match, so any later entry with the same userCode is
				// ignored.
				if (UserData.Instance.friendUsers[i].userCode == UserData.Instance.selectedVisitUser.userCode) {
					UserData.Instance.selectedVisitUser.cureCount = UserData.Instance.friendUsers[i].cureCount;
					UserData.Instance.selectedVisitUser.supportCount = UserData.Instance.friendUsers[i].supportCount;
					UserData.Instance.selectedVisitUser.stealCount = UserData.Instance.friendUsers[i].stealCount;
					// The counts are written to selectedVisitUser and then to tUD, and the sprites
					// and tints below read them from tUD.
					tUD.cureCount = UserData.Instance.selectedVisitUser.cureCount;
					tUD.supportCount = UserData.Instance.selectedVisitUser.supportCount;
					tUD.stealCount = UserData.Instance.selectedVisitUser.stealCount;
					break;
				}
			}

			// Care

			sb.Remove(0, sb.Length);
			// sb is emptied before each format so every sprite name starts from nothing. For
			// example, a cure count of 3 gives ui_town_number03_icon.
			UISprite tCare = sprSocialCareNum.GetComponent<UISprite>();
			tCare.spriteName = sb.AppendFormat("ui_town_number0{0}_icon", tUD.cureCount).ToString();

			// Suport

			sb.Remove(0, sb.Length);
			UISprite tSupport = sprSocialSupportNum.GetComponent<UISprite>();
			// The support count builds its sprite name in the same way.
			tSupport.spriteName = sb.AppendFormat("ui_town_number0{0}_icon", tUD.supportCount).ToString();

			// Steal

			sb.Remove(0, sb.Length);
			UISprite tSteal = sprSocialStealNum.GetComponent<UISprite>();
			// The steal count builds its sprite name in the same way.
			tSteal.spriteName = sb.AppendFormat("ui_town_number0{0}_icon", tUD.stealCount).ToString();

			// A positive count tints the first UISprite found on the button or its children full
			// white, and zero tints it grey at 0.3. For example, cure 0 and steal 2 leave only the
			// steal button bright.
			if (tUD.cureCount > 0) {
				btnSocialCare.GetComponentInChildren<UISprite>().color = new Color(1f, 1f, 1f, 1f);
			} else {
				btnSocialCare.GetComponentInChildren<UISprite>().color = new Color(0.3f, 0.3f, 0.3f, 1f);
			}

			// The support button uses the same tint rule, based on supportCount.
			if (tUD.supportCount > 0) {
				btnSocialSupport.GetComponentInChildren<UISprite>().color = new Color(1f, 1f, 1f, 1f);
			} else {
				btnSocialSupport.GetComponentInChildren<UISprite>().color = new Color(0.3f, 0.3f, 0.3f, 1f);
			}

			// The steal button uses the same tint rule, based on stealCount.
			if (tUD.stealCount > 0) {
				btnSocialSteal.GetComponentInChildren<UISprite>().color = new Color(1f, 1f, 1f, 1f);
			} else {
				btnSocialSteal.GetComponentInChildren<UISprite>().color = new Color(0.3f, 0.3f, 0.3f, 1f);
			}

		}


		// 광고 모듈 가져오기.
		mopubModule = GameObject.Find("MopubModule").GetComponent<DRATADEXMopubScript>();
		// tabjoyModule is fetched only when AppGlobals.MARKET equals GO; for any other market this
		// method does not set the field.
		if(AppGlobals.MARKET == "GO"){
			tabjoyModule = GameObject.Find("TapjoyModule").GetComponent<DRATADEXTapjoySrcipt>();
		}
		// The in-app purchase module is found by object name, like the ad module above, and
		// GetComponent runs with no null check.
		inAppModule = GameObject.Find("InAppPurchaseModule").GetComponent<InAppSampleScript>();

		// oldLanguage keeps the language returned by Utility.GetLanguage at startup.
		oldLanguage = Utility.GetLanguage();

		// 처음 시작한 경우 현재 시간으로 변경
		if (AppGlobals.lastDateTick == 0) {
			// A tick value of zero means the time is unset, so it is seeded once from
			// UserData.Instance.NowTime(), and a non-zero value set earlier is kept.
			AppGlobals.lastDateTick = UserData.Instance.NowTime().Ticks;
		}
		if (AppGlobals.startDailyTick == 0) {
			// startDailyTick follows the same zero-means-unset rule as lastDateTick.
			AppGlobals.startDailyTick = UserData.Instance.NowTime().Ticks;
		}

		// New & Event Icon 생성

		bool isHeroIconNew = false;
		bool isHeroIconEvent = false;

		// The top-level hero button shows a new badge when any of hero, item or soldier is new. It
		// shows an event badge when any of scout, combine or item has an event. For example,
		// isItemEvent alone marks both the hero button and the Item sub-button with an event
		// badge.
		if (AppGlobals.isHeroNew || AppGlobals.isItemNew || AppGlobals.isSoldierNew) {
			isHeroIconNew = true;
		} else {
			isHeroIconNew = false;
		}
		
		if (AppGlobals.isHeroScoutEvent || AppGlobals.isHeroCombineEvent || AppGlobals.isItemEvent) {
			isHeroIconEvent = true;
		} else {
			isHeroIconEvent = false;
		}

		// CreateButtonIcon takes the event flag before the new flag, and its result is kept in a
		// field for each button.
		btnIconSubMenuHero = CreateButtonIcon(btnSubMenuHero, isHeroIconEvent, isHeroIconNew);

		// Each hero sub-button takes only its own flags. Heroes and Soldier show only new badges,
		// Scout and Combine only event badges, and Item can show both.
		btnIconSubHeroHeroes = CreateButtonIcon(btnSubHeroHeroes, false, AppGlobals.isHeroNew);
		btnIconSubHeroScout = CreateButtonIcon(btnSubHeroScout, AppGlobals.isHeroScoutEvent, false);
		btnIconSubHeroCombine = CreateButtonIcon(btnSubHeroCombine, AppGlobals.isHeroCombineEvent, false);
		btnIconSubHeroItem = CreateButtonIcon(btnSubHeroItem, AppGlobals.isItemEvent, AppGlobals.isItemNew);
		btnIconSubHeroSoldier = CreateButtonIcon(btnSubHeroSoldier, false, AppGlobals.isSoldierNew);

		// The social top button and its Attack sub-button share isAttackEvent. The Etc button and
		// its Starshop sub-button share isStarShopEvent.
		btnIconSubMenuSocial = CreateButtonIcon(btnSubMenuSocial, AppGlobals.isAttackEvent, false);
		btnIconSubSocialAttack = CreateButtonIcon(btnSubSocialAttack, AppGlobals.isAttackEvent, false);

		btnIconSubMenuEtc = CreateButtonIcon(btnSubMenuEtc, AppGlobals.isStarShopEvent, false);
		btnIconSubEtcStarshop = CreateButtonIcon(btnSubEtcStarshop, AppGlobals.isStarShopEvent, false);

	}


	// Use this for initialization
	void Start ()
	{
		// The debug window and progress view singletons are stored in fields when Start runs.
		debugWindow = DebugWindow.Instance;
		progressView = ProgressView.Instance;

		// 하브 로그인
		if (UserData.Instance.isTest == false && HubManager.Instance.IsGuest() == false) {

			// In this non-test, non-guest branch, the hub login quest action is sent only when the
			// hub also reports loggedin. The notifications request is sent whether or not loggedin
			// is set, and its reply goes to HubNotificationCallback on this object.
			if (HubManager.Instance.loggedin && HubManager.Instance.IsGuest() == false) {
				QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAS_Hub_Login); 
			}

			// 하브 메일 수신
			DRATADEXHub2Plugin.DRATADEXHub.plugin.AsyncRequest("user/me/notifications", null, gameObject, "HubNotificationCallback");

		}

		// This runs after Awake has stored the panels and wired the buttons, so switching to
		// main-menu mode works on objects that are already found.
		SetMapUIMod(MapUIManager.MapUIMod.MainMenu);

		// Refreshes the left quest icon when the screen opens.
		LeftQuestIconRefresh();

		// Closes the left notice panel when the screen opens.
		TopLeftSimpleNoticeClose();

		// autoSaveTime starts at Time.time, the seconds since the game started, taken when this
		// Start runs.
		autoSaveTime = Time.time;

		// POPS Timer Reset
		AppGlobals.popsTimer = AppGlobals.POPSTIMER_GAP_FIRST_DELAY;

		// SetThumbnail is the last step of startup and runs after the mode and panels are set.
		SetThumbnail();

	}
}
