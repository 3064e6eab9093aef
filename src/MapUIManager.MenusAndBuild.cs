/*
 * Opens the town map's full-screen menus and handles the building placement, building info and
 * top-left slide buttons. Most openers follow the same order: destroy the menu held in
 * curMenuView, turn off map touch, blur the map, raise the sub menu state, then instantiate a town
 * prefab, rename it and store its transform back in curMenuView. Because each opener destroys the
 * previous view first, at most one menu opened this way is live at a time. Building installs
 * either send a gold log or save the whole user and town data, depending on the building's state
 * before installing.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public partial class MapUIManager : MonoBehaviour {

	/// <summary>
	/// Opens the social menu. Outside test mode a guest user gets a login-required popup instead,
	/// and map touch is turned off so the map cannot be used behind the popup.
	/// </summary>
	void OpenFriends(GameObject sender)
	{
		// In test mode the guest check is skipped and the menu opens directly through the branch
		// below.
		if (!UserData.Instance.isTest)
		{
			// The early return leaves curMenuView and the blur untouched, so a menu already open
			// stays open under the popup.
			if (HubManager.Instance.IsGuest())
			{
				Strings.ShowPopupSelectMsg(gameObject, MsgId.MsgHubNeedLoginFriend);
				MapManager.isMapTouchActive = false;
				return;
			}
			else
			{
				// Any building selection is cancelled before the menu opens, so the map does not
				// stay in BdSelect mode behind it.
				MapManager.isSubMenuClicked = true;
				if (mapMgr.curMapMode == MapManager.MapMode.BdSelect) mapMgr.BdSelectCancel();
				if (curMenuView != null)
				{
					Destroy(curMenuView.gameObject);
					curMenuView = null;
				}
				MapManager.isMapTouchActive = false;
				
				mapMgr.SetMapBlurEffect(true);
				// The Social sub menu is focused only while the prefab is built; it is reset to
				// None right after the menu is stored.
				FocusRightSubMenu(SubMenu.Social);
				subMenuState = true;
				SetSubMenuState(subMenuState);
				GameObject go = Instantiate(Utility.GetTownPrefab("Social/SocialMenu")) as GameObject;
				Transform menuView = go.transform;
				menuView.name = "SocialMenu";
				curMenuView = menuView;
				FocusRightSubMenu(SubMenu.None);
			}
		}
		else
		{
			// Same steps as the signed-in branch above, reached when UserData.Instance.isTest is
			// set.
			MapManager.isSubMenuClicked = true;
			if (mapMgr.curMapMode == MapManager.MapMode.BdSelect) mapMgr.BdSelectCancel();
			if (curMenuView != null)
			{
				Destroy(curMenuView.gameObject);
				curMenuView = null;
			}
			MapManager.isMapTouchActive = false;
			
			mapMgr.SetMapBlurEffect(true);
			FocusRightSubMenu(SubMenu.Social);
			subMenuState = true;
			SetSubMenuState(subMenuState);
			GameObject go = Instantiate(Utility.GetTownPrefab("Social/SocialMenu")) as GameObject;
			Transform menuView = go.transform;
			menuView.name = "SocialMenu";
			curMenuView = menuView;
			FocusRightSubMenu(SubMenu.None);
		}
	}
	
	/// <summary>
	/// Opens the option menu in the same way as the social menu, with the Etc sub menu focused and
	/// left focused afterwards.
	/// </summary>
	void OpenSetup(GameObject sender)
	{
		MapManager.isSubMenuClicked = true;
		if (mapMgr.curMapMode == MapManager.MapMode.BdSelect) mapMgr.BdSelectCancel();
		if (curMenuView != null)
		{
			Destroy(curMenuView.gameObject);
			curMenuView = null;
		}
		MapManager.isMapTouchActive = false;
		
		mapMgr.SetMapBlurEffect(true);
		FocusRightSubMenu(SubMenu.Etc);
		subMenuState = true;
		SetSubMenuState(subMenuState);
		GameObject go = Instantiate(Utility.GetTownPrefab("Option/MainOption")) as GameObject;
		Transform menuView = go.transform;
		menuView.name = "OptionMenu";
		curMenuView = menuView;
		// The option menu is set up for the Build open point and given this object as its target.
		menuView.GetComponent<OptionMenuManager>().SetOptionMenu(OptionMenuManager.OpenPoint.Build);
		menuView.GetComponent<OptionMenuManager>().targetObject = gameObject;
	}
	
	/// <summary>
	/// Opens the star shop unless a quest menu is on screen. Unlike the building shops it does not
	/// cancel a building selection first.
	/// </summary>
	public void OpenStarShop()
	{
		// GameObject.Find searches active objects by name, so this blocks the shop only while an
		// object named QuestMenu is active.
		if (GameObject.Find("QuestMenu") != null)
		{
			return;
		}
		
		if (curMenuView != null)
		{
			Destroy(curMenuView.gameObject);
			curMenuView = null;
		}
		MapManager.isMapTouchActive = false;
		
		mapMgr.SetMapBlurEffect(true);
		subMenuState = true;
	    SetSubMenuState(subMenuState);
		
		GameObject go = Instantiate(Utility.GetTownPrefab("Starshop/StarShopMenu")) as GameObject;
		Transform menuView = go.transform;
		menuView.name = "ShopMenu";
		curMenuView = menuView;
		StarShopMenu shopMenu = menuView.GetComponent<StarShopMenu>();
		
		FocusRightSubMenu(SubMenu.None);
	}

	/// <summary>
	/// Opens the shared shop prefab on its Build tab. Tab views are set through selectedTabView and
	/// then SetTabView with that same value.
	/// </summary>
	void OpenBuildShop(GameObject sender)
	{
		if (curMenuView != null)
		{
			Destroy(curMenuView.gameObject);
			curMenuView = null;
		}
		MapManager.isMapTouchActive = false;
		
		mapMgr.SetMapBlurEffect(true);
		subMenuState = true;
		SetSubMenuState(subMenuState);
		
		GameObject go = Instantiate(Utility.GetTownPrefab("Shop/ShopMenu")) as GameObject;
		Transform menuView = go.transform;
		menuView.name = "ShopMenu";
		curMenuView = menuView;
		ShopMenuManager shopMenu = menuView.GetComponent<ShopMenuManager>();
		shopMenu.selectedTabView = ShopMenuManager.TabView.Build;
		shopMenu.SetTabView(shopMenu.selectedTabView);
		
		FocusRightSubMenu(SubMenu.None);
		// The module is started only when the OS version does not begin with 4.1 and the model is
		// not Nexus 7; for example "4.1.2" skips it and "4.4.2" starts it.
		string[] split = AppGlobals.OS_VERSION.Split('.');
		if((split[0] == "4" && split[1] == "1") || AppGlobals.MODEL == "Nexus 7") {
			split = null;
		} else {
			mopubModule.StartModule("show");
		}
	}

	/// <summary>
	/// Opens the shared shop prefab on its Deco tab.
	/// </summary>
	void OpenDecoShop(GameObject sender)
	{
		if (curMenuView != null)
		{
			Destroy(curMenuView.gameObject);
			curMenuView = null;
		}
		MapManager.isMapTouchActive = false;
		
		mapMgr.SetMapBlurEffect(true);
		subMenuState = true;
		SetSubMenuState(subMenuState);
		
		GameObject go = Instantiate(Utility.GetTownPrefab("Shop/ShopMenu")) as GameObject;
		Transform menuView = go.transform;
		menuView.name = "ShopMenu";
		curMenuView = menuView;
		ShopMenuManager shopMenu = menuView.GetComponent<ShopMenuManager>();
		shopMenu.selectedTabView = ShopMenuManager.TabView.Deco;
		shopMenu.SetTabView(shopMenu.selectedTabView);
		
		FocusRightSubMenu(SubMenu.None);
	}

	/// <summary>
	/// Switches the UI into edit mode and clears any right sub menu focus.
	/// </summary>
	void EnterEditMode()
	{
		isEditMode = true;
		SetMapUIMod(MapUIMod.EditMode);
		FocusRightSubMenu(SubMenu.None);
	}

	/// <summary>
	/// Leaving edit mode cancels any building still being placed before the main menu comes back,
	/// so no half-placed building stays on the map.
	/// </summary>
	void ExitEditMode()
	{
		isEditMode = false;
		BuildCancelBtnClicked();
		SetMapUIMod(MapUIMod.MainMenu);
		PlaySound(MapSound.EFT_023_BRD_MOVE);
	}

	/// <summary>
	/// Opens the shared shop prefab on its Item tab and clears the item "new" flag once the menu
	/// exists.
	/// </summary>
	void OpenItemShop()
	{
		if (curMenuView != null)
		{
			Destroy(curMenuView.gameObject);
			curMenuView = null;
		}
		MapManager.isMapTouchActive = false;
		
		mapMgr.SetMapBlurEffect(true);
		subMenuState = true;
		SetSubMenuState(subMenuState);
		
		GameObject go = Instantiate(Utility.GetTownPrefab("Shop/ShopMenu")) as GameObject;
		Transform menuView = go.transform;
		menuView.name = "ShopMenu";
		curMenuView = menuView;
		ShopMenuManager shopMenu = menuView.GetComponent<ShopMenuManager>();
		shopMenu.selectedTabView = ShopMenuManager.TabView.Item;
		shopMenu.SetTabView(shopMenu.selectedTabView);
		
		FocusRightSubMenu(SubMenu.None);
		
		if (AppGlobals.isItemNew) AppGlobals.isItemNew = false;
	}
	
	/// <summary>
	/// Opens the shared shop prefab on its Scout tab.
	/// </summary>
	void OpenHeroShop()
	{
		if (curMenuView != null)
		{
			Destroy(curMenuView.gameObject);
			curMenuView = null;
		}
		MapManager.isMapTouchActive = false;
		
		mapMgr.SetMapBlurEffect(true);
		subMenuState = true;
		SetSubMenuState(subMenuState);
		
		GameObject go = Instantiate(Utility.GetTownPrefab("Shop/ShopMenu")) as GameObject;
		Transform menuView = go.transform;
		menuView.name = "ShopMenu";
		curMenuView = menuView;
		ShopMenuManager shopMenu = menuView.GetComponent<ShopMenuManager>();
		shopMenu.selectedTabView = ShopMenuManager.TabView.Scout;
		shopMenu.SetTabView(shopMenu.selectedTabView);
		
		FocusRightSubMenu(SubMenu.None);
	}
	
	/// <summary>
	/// Opens the shared shop prefab on its Expand tab.
	/// </summary>
	void OpenExpandShop(GameObject sender)
	{
		if (curMenuView != null)
		{
			Destroy(curMenuView.gameObject);
			curMenuView = null;
		}
		MapManager.isMapTouchActive = false;
		
		mapMgr.SetMapBlurEffect(true);
		subMenuState = true;
		SetSubMenuState(subMenuState);
		
		GameObject go = Instantiate(Utility.GetTownPrefab("Shop/ShopMenu")) as GameObject;
		Transform menuView = go.transform;
		menuView.name = "ShopMenu";
		curMenuView = menuView;
		ShopMenuManager shopMenu = menuView.GetComponent<ShopMenuManager>();
		shopMenu.selectedTabView = ShopMenuManager.TabView.Expand;
		shopMenu.SetTabView(shopMenu.selectedTabView);
		
		FocusRightSubMenu(SubMenu.None);
	}
	
	/// <summary>
	/// Opens the battle menu, with the same guest check as the social menu outside test mode.
	/// </summary>
	void SubBattleMenuClicked(GameObject sender)
	{
		if (!UserData.Instance.isTest)
		{
			if (HubManager.Instance.IsGuest())
			{
				Strings.ShowPopupSelectMsg(gameObject, MsgId.MsgHubNeedLoginFriend);
				MapManager.isMapTouchActive = false;
				return;
			}
			else
			{
				if (curMenuView != null) 
				{
					Destroy(curMenuView.gameObject);
					curMenuView = null;
				}
				MapManager.isMapTouchActive = false;
				
				mapMgr.SetMapBlurEffect(true);
				subMenuState = true;
				SetSubMenuState(subMenuState);
				
				GameObject go = Instantiate(Utility.GetTownPrefab("Battle/BattleMenu")) as GameObject;
				Transform menuView = go.transform;
				menuView.name = "BattleMenu";
				curMenuView = menuView;
				// Only a sender tagged BTL_MENU_ATTACK switches the menu to the Attack view; any
				// other sender keeps the prefab's own view.
				if(sender.tag == "BTL_MENU_ATTACK")	{
					BattleMenuManager batMenu = menuView.GetComponent<BattleMenuManager>();
					batMenu.SetBattleView(BattleMenuManager.BattleView.Attack, BattleMenuManager.TabView.Default);
				}
				
				FocusRightSubMenu(SubMenu.None);
			}
		}
		else
		{
			// In test mode the sub menu state is not changed before the battle menu opens.
			if (curMenuView != null) 
			{
				Destroy(curMenuView.gameObject);
				curMenuView = null;
			}
			MapManager.isMapTouchActive = false;
			
			mapMgr.SetMapBlurEffect(true);
			GameObject go = Instantiate(Utility.GetTownPrefab("Battle/BattleMenu")) as GameObject;
			Transform menuView = go.transform;
			menuView.name = "BattleMenu";
			curMenuView = menuView;
			if(sender.tag == "BTL_MENU_ATTACK")	{
				BattleMenuManager batMenu = menuView.GetComponent<BattleMenuManager>();
				batMenu.SetBattleView(BattleMenuManager.BattleView.Attack, BattleMenuManager.TabView.Default);
			}
			
			FocusRightSubMenu(SubMenu.None);
		}
	}

	/// <summary>
	/// Switches to building info mode and fills it from the building currently selected on the map.
	/// </summary>
	public void OpenBdInfo()
	{
		SetMapUIMod(MapUIMod.BdInfo);
		SetBdInfoSubUI(mapMgr.selectedBdInfo);
	}
	
	/// <summary>
	/// Maps a building's English name to its profile sprite name. Matching is exact and
	/// case-sensitive, so "Farm", an empty string or any unlisted name falls through to the generic
	/// build icon.
	/// </summary>
	string GetBdIcon(string bd_eng)
	{
		string retStr = string.Empty;
		
		if (bd_eng == "farm") retStr = "ui_town_buildinfo_frofile_farm";
		else if (bd_eng == "logging") retStr = "ui_town_buildinfo_frofile_logging";
		else if (bd_eng == "stockfarm") retStr = "ui_town_buildinfo_frofile_farm2";
		else if (bd_eng == "mine") retStr = "ui_town_buildinfo_frofile_mine";
		else if (bd_eng == "medicalcenter") retStr = "ui_town_buildinfo_frofile_clinic";
		else if (bd_eng == "herotraining") retStr = "ui_town_buildinfo_frofile_herotrainig";
		else if (bd_eng == "soldiertraining") retStr = "ui_town_buildinfo_frofile_trainig";
		else if (bd_eng == "dungeon") retStr = "ui_town_buildinfo_frofile_dungeon";
		else if (bd_eng == "smelt") retStr = "ui_town_buildinfo_frofile_smelt";
		else if (bd_eng == "windmill") retStr = "ui_town_buildinfo_frofile_windmill";
		else if (bd_eng == "postoffice") retStr = "ui_town_buildinfo_frofile_postoffice";
		else if (bd_eng == "waterwheel") retStr = "ui_town_buildinfo_frofile_waterwheel";
		else if (bd_eng == "lab") retStr = "ui_town_buildinfo_frofile_lab";
		else if (bd_eng == "commander") retStr = "ui_town_buildinfo_frofile_command";
		else retStr = "ui_buildinfo_build_icon";
		
		return retStr;
	}

	/// <summary>
	/// Opens the trainer menu over the building info UI. All six building panels are hidden and the
	/// info type becomes TrainerSet, but the map blur and touch state are left as they are.
	/// </summary>
	void OpenTrainingCenter()
	{
		Debug.Log("Open Training Center Clicked!!");
		panelBdInfo.SetActive(false);
		panelConstructingCtrl.SetActive(false);
		panelUpgradingCtrl.SetActive(false);
		panelMakingCtrl.SetActive(false);
		panelTrainingCtrl.SetActive(false);
		panelRewardingCtrl.SetActive(false);

		curBdInfoUI = BdInfoType.TrainerSet;

		GameObject go = Instantiate(Utility.GetTownPrefab("Trainer/TrainerMenu")) as GameObject;
		go.name = "TrainerMenu";
		TrainerMenuManager manager = go.GetComponent<TrainerMenuManager>();
		manager.uiActionTarget = gameObject;

		// Only a building whose English name is exactly "herotraining" gets the Hero view; every
		// other building gets the Soldier view.
		if (mapMgr.selectedBdInfo.refBd.bdNameEng == "herotraining") manager.SetView(TrainerMenuManager.ViewMode.Hero);
		else manager.SetView(TrainerMenuManager.ViewMode.Soldier);

		curMenuView = go.transform;
	}

	/// <summary>
	/// Dungeon buildings open through the same path as the selected building's special open button.
	/// </summary>
	void OpenDungeon()
	{
		BdSelectWorkingSpecialOpenClicked();
	}

	/// <summary>
	/// Opens the unit menu on its Hero tab and clears the hero "new" flag.
	/// </summary>
	void OpenUnitHero()
	{
		if (curMenuView != null)
		{
			Destroy(curMenuView.gameObject);
			curMenuView = null;
		}
		MapManager.isMapTouchActive = false;
		
		mapMgr.SetMapBlurEffect(true);
		subMenuState = true;
		SetSubMenuState(subMenuState);
		
		// Every hero's trading flag is cleared before the unit menu is built, so no hero is still
		// marked as trading when the menu reads the list.
		for (int i=0; i<UserData.Instance.myHeroes.Count; i++)
		{
			if (UserData.Instance.myHeroes[i].trading) UserData.Instance.myHeroes[i].trading = false;
		}
		
		GameObject go = Instantiate(Utility.GetTownPrefab("Unit/UnitMenu")) as GameObject;
		Transform menuView = go.transform;
		menuView.name = "UnitMenu";
		curMenuView = menuView;
		UnitMenuManager unitMenu = menuView.GetComponent<UnitMenuManager>();
		unitMenu.selectedTabView = UnitMenuManager.TabView.Hero;
		unitMenu.SetTabView(unitMenu.selectedTabView);
		
		FocusRightSubMenu(SubMenu.None);

		if (AppGlobals.isHeroNew) AppGlobals.isHeroNew = false;
	}
	
	/// <summary>
	/// Opens the unit menu on its Trade tab, after the same trading reset as the other unit tabs.
	/// </summary>
	void OpenUnitTrade()
	{
		if (curMenuView != null)
		{
			Destroy(curMenuView.gameObject);
			curMenuView = null;
		}
		MapManager.isMapTouchActive = false;
		
		mapMgr.SetMapBlurEffect(true);
		subMenuState = true;
		SetSubMenuState(subMenuState);
		
		for (int i=0; i<UserData.Instance.myHeroes.Count; i++)
		{
			if (UserData.Instance.myHeroes[i].trading) UserData.Instance.myHeroes[i].trading = false;
		}
		
		GameObject go = Instantiate(Utility.GetTownPrefab("Unit/UnitMenu")) as GameObject;
		Transform menuView = go.transform;
		menuView.name = "UnitMenu";
		curMenuView = menuView;
		UnitMenuManager unitMenu = menuView.GetComponent<UnitMenuManager>();
		unitMenu.selectedTabView = UnitMenuManager.TabView.Trade;
		unitMenu.SetTabView(unitMenu.selectedTabView);
		
		FocusRightSubMenu(SubMenu.None);
	}
	
	/// <summary>
	/// Opens the unit menu on its Soldier tab and clears the soldier "new" flag.
	/// </summary>
	void OpenUnitSoldier()
	{
		if (curMenuView != null)
		{
			Destroy(curMenuView.gameObject);
			curMenuView = null;
		}
		MapManager.isMapTouchActive = false;
		
		mapMgr.SetMapBlurEffect(true);
		subMenuState = true;
		SetSubMenuState(subMenuState);
		
		for (int i=0; i<UserData.Instance.myHeroes.Count; i++)
		{
			if (UserData.Instance.myHeroes[i].trading) UserData.Instance.myHeroes[i].trading = false;
		}
		
		GameObject go = Instantiate(Utility.GetTownPrefab("Unit/UnitMenu")) as GameObject;
		Transform menuView = go.transform;
		menuView.name = "UnitMenu";
		curMenuView = menuView;
		UnitMenuManager unitMenu = menuView.GetComponent<UnitMenuManager>();
		unitMenu.selectedTabView = UnitMenuManager.TabView.Soldier;
		unitMenu.SetTabView(unitMenu.selectedTabView);
		
		FocusRightSubMenu(SubMenu.None);

		if (AppGlobals.isSoldierNew) AppGlobals.isSoldierNew = false;
	}

	/// <summary>
	/// Opens the smelt menu. Instead of setting the sub menu state it hides every map UI through
	/// MapUIMod.AllHide.
	/// </summary>
	void OpenUpgradeCenter()
	{
		Debug.Log("Open Upgrade Center!!");
		MapManager.isMapTouchActive = false;
		SetMapUIMod(MapUIMod.AllHide);
		mapMgr.SetMapBlurEffect(true);

		GameObject go = Instantiate(Utility.GetTownPrefab("Smelt/SmeltMenu")) as GameObject;
		Transform smelt = go.transform;
		smelt.name = "SmeltMenu";
		curMenuView = smelt;
		FocusRightSubMenu(SubMenu.None);
	}

	/// <summary>
	/// Opens the medical menu, hiding all map UI the same way as the smelt menu.
	/// </summary>
	void OpenCureCenter()
	{
		Debug.Log("Open Cure Center Clicked!!");
		MapManager.isMapTouchActive = false;
		SetMapUIMod(MapUIMod.AllHide);
		mapMgr.SetMapBlurEffect(true);

		GameObject go = Instantiate(Utility.GetTownPrefab("Medical/MedicalMenu")) as GameObject;
		Transform menu = go.transform;
		menu.name = "MedicalMenu";
		curMenuView = menu;
		FocusRightSubMenu(SubMenu.None);
	}
	
	/// <summary>
	/// A click on an empty map area only writes a log line.
	/// </summary>
	void EmptyAreaBdClicked()
	{
		Debug.Log("--Empty Clicked1");
	}
	
	/// <summary>
	/// A click on empty space while building info is shown closes the info panel.
	/// </summary>
	void EmptyAreaBdInfoClicked()
	{
		Debug.Log("--Empty Clicked2");
		BdInfoCloseClicked();
	}
	
	/// <summary>
	/// Returns to the main menu, drops the building selection and then refreshes the simple notice.
	/// </summary>
	public void BdInfoCloseClicked()
	{
		SetMapUIMod(MapUIMod.MainMenu);
		mapMgr.BdSelectCancel();
		GetSimpleNotice();
	}
	
	/// <summary>
	/// Installs the building being placed and records the cost. Price type 0 reads the gold price
	/// and 1 the star price; any other type leaves the saved price at 0.
	/// </summary>
	void BuildInstallBtnClicked()
	{
		int savePrice = 0;
		if (mapMgr.installBdPriceType == 0) 
		{
			savePrice = mapMgr.installBdInfo.refBd.priceGold;
		}
		else if (mapMgr.installBdPriceType == 1) 
		{
			savePrice = mapMgr.installBdInfo.refBd.priceStar;
		}
		bool star = mapMgr.installBdPriceType == 1;
		// The price and state are read before InstallBd, so the branch below uses the building's
		// state as it was before installing.
		BuildingData.BdState saveBdState = mapMgr.installBdInfo.curBdState;
		mapMgr.InstallBd(false);

		// A building placed for the first time takes only the gold log. Any other state saves the
		// whole user and town data to the server instead.
		if (saveBdState == BuildingData.BdState.Placing)
		{
			#region ----- [ Buy Gold ] [CMD028] ------------------------------------------------------------------------------------------
			if (UserData.Instance.tutorialCompleted)
			{
				// The log records the player's gold (stars for a star-priced building) before the
				// purchase, the price and what is left after it. For example, 1000 gold and a 300
				// price give 1000, 300, 700. It is sent only once the tutorial is completed, so
				// placements during the tutorial send nothing here.
				int left = star ? UserData.Instance.getUserStar() : UserData.Instance.getUserGold();
				NetworkManager.CMD028(AppGlobals.HUB_USER_ID, UserData.Instance.getUserLevel(), (int)UserData.Instance.userExp,
					NetworkManager.ACT_ID_BUILD_COSTGOLD, NetLog.Init(NetLogId.BuildCostGold), 
					0, "None", star ? NetworkManager.ASSET_STAR : NetworkManager.ASSET_GOLD, NetLog.Init(star ? NetLogId.Star : NetLogId.Gold), left + savePrice, savePrice, 
					left, NetworkManager.CODE_SAVEMAP, null, string.Empty, false);
			}
			#endregion -------------------------------------------------------------------------------------------- [ Buy Gold ] [CMD028]
		}
		else
		{
			// Building data is saved first, so the town XML built next holds the newly installed
			// building.
			BuildingManager.Instance.SaveBdDatas();
			string userDataXml = SaveManager.GetSaveNetUserData();
			string townDataXml = SaveManager.GetSaveNetTownData();
			NetworkManager.CMD008(AppGlobals.USER_FACE_URL, UserData.Instance.getUserLevel(), AppGlobals.USER_WIN, AppGlobals.USER_BATTLE,
				UserData.Instance.getUserGold(), UserData.Instance.getUserStar(), UserData.Instance.getUserPotion(),
				UserData.Instance.userSocial, AppGlobals.USER_COMMENT, userDataXml, townDataXml, NetworkManager.CODE_SAVEMAP);
		}
	}
	
	/// <summary>
	/// Flips the placed building's rotation and keeps the guide direction equal to it; for example
	/// false becomes true for both.
	/// </summary>
	void BuildRotateBtnClicked()
	{
		mapMgr.isBdGuideRight = !mapMgr.installBdInfo.RotateState;
		mapMgr.installBdInfo.RotateState = mapMgr.isBdGuideRight;
		QuestObserver.SendQuestAction(QuestObserver.QuestAction.QA_Bd_Rotate);
	}
	
	/// <summary>
	/// Starts selling the building being placed. Map touch is turned off and bdSellMode is set to 1
	/// before either popup is shown.
	/// </summary>
	void BuildRemoveBtnClicked()
	{
		MapManager.isMapTouchActive = false;
		bdSellMode = 1;
		
		// A building that is still upgrading gets an alert naming the selected building, and no
		// sell popup is shown.
		if (mapMgr.installBdInfo.upgrading)
		{
			sb.Remove(0, sb.Length);
			sb.Append(mapMgr.selectedBdInfo.refBd.bdName);
			Strings.ShowPopupAlertMsg(gameObject, MsgId.MsgBdUpgradGoing, sb);
			return;
		}
		
		sb.Remove(0, sb.Length);
		// The sell popup shows a tenth of the gold price, truncated to an integer; for example a
		// price of 1250 shows 125.
		sb.Append(Utility.GetMoneyFormatString((int)(mapMgr.installBdInfo.refBd.priceGold * 0.1f)));
		Strings.ShowPopupSelectMsg(gameObject, MsgId.MsgBdSell, sb);
	}
	
	/// <summary>
	/// Cancels placement, returns the map to Normal mode, sets the last install position to (-1,
	/// -1, 0) and resets the guide direction.
	/// </summary>
	void BuildCancelBtnClicked()
	{
		mapMgr.CancelInstallBd();
		mapMgr.SetMapMode(MapManager.MapMode.Normal);
		mapMgr.lastInstallBdPos = new Vector3(-1, -1, 0);
		mapMgr.isBdGuideRight = false;
	}
	
	/// <summary>
	/// Refreshes the left multi-make panel for the selected building kind. Values 0 to 3 pick farm,
	/// logging, stockfarm and mine, and any other value is treated as mine.
	/// </summary>
	public void LeftMultyMakeModeUpdate()
	{
		if (multyMakeSelectedBd == 0) BuildingManager.Instance.InitMultyMakeBdList("farm");
		else if (multyMakeSelectedBd == 1) BuildingManager.Instance.InitMultyMakeBdList("logging");
		else if (multyMakeSelectedBd == 2) BuildingManager.Instance.InitMultyMakeBdList("stockfarm");
		else BuildingManager.Instance.InitMultyMakeBdList("mine");
		
		// In building select mode the four choice labels show each kind's display name from the
		// building table, and the base panel is hidden.
		if (multyMakeMode == CodeDefine.MULTYMAKE_BDSELECT)
		{
			panelLeftMMakeBase.SetActive(false);
			panelLeftMMakeBdSelect.SetActive(true);
			
			UISysFontLabel labelComponent = null;
			
			sb.Remove(0, sb.Length);
			sb.Append(Xmls.Instance.buildings[Xmls.Instance.GetBdArrayIndex("farm")].bdName).ToString();
			labelComponent = lblBdselectFarm.GetComponent<UISysFontLabel>();
			labelComponent.Text = sb.ToString();
			
			sb.Remove(0, sb.Length);
			sb.Append(Xmls.Instance.buildings[Xmls.Instance.GetBdArrayIndex("logging")].bdName).ToString();
			labelComponent = lblBdselectLumberyard.GetComponent<UISysFontLabel>();
			labelComponent.Text = sb.ToString();
			
			sb.Remove(0, sb.Length);
			sb.Append(Xmls.Instance.buildings[Xmls.Instance.GetBdArrayIndex("stockfarm")].bdName).ToString();
			labelComponent = lblBdselectRanch.GetComponent<UISysFontLabel>();
			labelComponent.Text = sb.ToString();
			
			sb.Remove(0, sb.Length);
			sb.Append(Xmls.Instance.buildings[Xmls.Instance.GetBdArrayIndex("mine")].bdName).ToString();
			labelComponent = lblBdselectMine.GetComponent<UISysFontLabel>();
			labelComponent.Text = sb.ToString();		
		}
		else
		{
			panelLeftMMakeBase.SetActive(true);
			panelLeftMMakeBdSelect.SetActive(false);
			
			// Any mode other than building select shows the base panel, but its buttons and labels
			// are only filled in MULTYMAKE_BASE mode.
			if (multyMakeMode == CodeDefine.MULTYMAKE_BASE)
			{
				int bdEa = 0;
				string bdSelectSprite = string.Empty;
				string makeSelectSprite = string.Empty;
				
				if (multyMakeSelectedBd == 0)
				{
					bdEa = BuildingManager.Instance.CountBdListEngName("farm");
					bdSelectSprite = "ui_town_buildinfo_frofile_farm";
					makeSelectSprite = "ui_buildinfo_makeicon_fam_00";
				}
				else if (multyMakeSelectedBd == 1)
				{
					bdEa = BuildingManager.Instance.CountBdListEngName("logging");
					bdSelectSprite = "ui_town_buildinfo_frofile_logging";
					makeSelectSprite = "ui_buildinfo_makeicon_logging_00";
				}
				else if (multyMakeSelectedBd == 2)
				{
					bdEa = BuildingManager.Instance.CountBdListEngName("stockfarm");
					bdSelectSprite = "ui_town_buildinfo_frofile_farm2";
					makeSelectSprite = "ui_buildinfo_makeicon_fam2_00";
				}
				else // 3
				{
					bdEa = BuildingManager.Instance.CountBdListEngName("mine");
					bdSelectSprite = "ui_town_buildinfo_frofile_mine";
					makeSelectSprite = "ui_buildinfo_makeicon_mine_00";
				}
				
				// The harvest button is greyed when no building can be harvested and white
				// otherwise.
				if (BuildingManager.Instance.CountHarvestableBds() == 0) Utility.FindGameObject(btnMMakeHarvest, "Background").GetComponent<UISprite>().color = Color.gray;
				else Utility.FindGameObject(btnMMakeHarvest, "Background").GetComponent<UISprite>().color = Color.white;
				
				btnMMakeBdselect.GetComponent<UIImageButton>().pressedSprite = bdSelectSprite;
				btnMMakeBdselect.GetComponent<UIImageButton>().hoverSprite = bdSelectSprite;
				btnMMakeBdselect.GetComponent<UIImageButton>().normalSprite = bdSelectSprite;
				Utility.FindGameObject(btnMMakeBdselect, "Background").GetComponent<UISprite>().spriteName = bdSelectSprite;
				
				btnMMakeMakeSelect.GetComponent<UIImageButton>().pressedSprite = makeSelectSprite;
				btnMMakeMakeSelect.GetComponent<UIImageButton>().hoverSprite = makeSelectSprite;
				btnMMakeMakeSelect.GetComponent<UIImageButton>().normalSprite = makeSelectSprite;
				Utility.FindGameObject(btnMMakeMakeSelect, "Background").GetComponent<UISprite>().spriteName = makeSelectSprite;
				
				// The make button is greyed when the multi-make list built above is empty.
				if (BuildingManager.Instance.CountMultyMakeBdList() == 0) Utility.FindGameObject(btnMMakeMakeSelect, "Background").GetComponent<UISprite>().color = Color.gray;
				else Utility.FindGameObject(btnMMakeMakeSelect, "Background").GetComponent<UISprite>().color = Color.white;
				
				lblMMakeHarvest.GetComponent<UISysFontLabel>().Text = StringText.Init(StringId.Str_AllHarvest);
				lblMMakeBdselect.GetComponent<UISysFontLabel>().Text = StringText.Init(StringId.Str_BdSelect);
				lblMMakeMakeSelect.GetComponent<UISysFontLabel>().Text = StringText.Init(StringId.Str_AllMake);
				// The label shows the multi-make list count, a dot and the number of buildings of
				// that kind; for example 2 and 5 give "2.5".
				lblBdEA.GetComponent<UILabel>().text = BuildingManager.Instance.CountMultyMakeBdList()+"."+bdEa;
				lblBdEA.GetComponent<UILabel>().MakePixelPerfect();
			}
		}
	}
	
	
	#region ----- TopLeft Slide -----
	/// <summary>
	/// Closes whichever top-left slide is open and clears both open flags.
	/// </summary>
	public void TopLeftSlideClose()
	{
		topLeftSlideMode = CodeDefine.TOPLEFTUI_NONE;
		
		isQuestOpened = false;
		isMultyMakeOpened = false;
		SetTopLeftSlideUI();
	}
	
	/// <summary>
	/// Toggles the quest slide. A second click closes it, and opening it closes the multi-make
	/// slide, so at most one of the two flags is true.
	/// </summary>
	public void QuestSlideClicked()
	{
		if (GameObject.Find("QuestMenu") != null)
		{
			return;
		}
		
		if (topLeftSlideMode == CodeDefine.TOPLEFTUI_QUEST) 
		{
			topLeftSlideMode = CodeDefine.TOPLEFTUI_NONE;
			
			isQuestOpened = false;
			isMultyMakeOpened = false;
		}
		else 
		{
			topLeftSlideMode = CodeDefine.TOPLEFTUI_QUEST;
			
			isQuestOpened = true;
			isMultyMakeOpened = false;
			
			PlaySound(MapSound.EFT_016_BUTTON);
		}

		SetTopLeftSlideUI();
		
		// The sub menu state is raised whether the slide opened or closed.
		subMenuState = true;
		SetSubMenuState(subMenuState);
	}
	
	/// <summary>
	/// Toggles the multi-make slide, mirroring the quest slide: a second click closes it, and the
	/// click sound plays only when it opens.
	/// </summary>
	void HammerSlideClicked()
	{
		if (GameObject.Find("QuestMenu") != null)
		{
			return;
		}

		if (topLeftSlideMode == CodeDefine.TOPLEFTUI_MULTYMAKE) 
		{
			topLeftSlideMode = CodeDefine.TOPLEFTUI_NONE;
			
			isQuestOpened = false;
			isMultyMakeOpened = false;
		}
		else 
		{
			topLeftSlideMode = CodeDefine.TOPLEFTUI_MULTYMAKE;

			isQuestOpened = false;
			isMultyMakeOpened = true;

			PlaySound(MapSound.EFT_016_BUTTON);
		}
		
		SetTopLeftSlideUI();
		
		subMenuState = true;
		SetSubMenuState(subMenuState);
	}
	#endregion
}
