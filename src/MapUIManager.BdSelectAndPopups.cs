/*
 * Runs the map screen's top-left slide panels, the rotating simple notice, the multi-make building
 * and product pickers, and the buttons shown for a selected building. Panel tweens are added on
 * demand and reconfigured on every call from the flags isQuestOpened, isMultyMakeOpened and
 * isSimpleNoticeOpened. Building handlers read mapMgr.selectedBdInfo, clear and refill the shared
 * StringBuilder sb with message arguments, and open Strings alert or select popups, usually after
 * turning map touch off. Network and quit helpers wrap fixed message ids, and SetEndGame saves
 * data and sends it through CMD001, with QuitCallBack deciding from the reply whether the app
 * quits.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public partial class MapUIManager : MonoBehaviour {

    // new top left ui
    private void SetTopLeftSlideUI()
	{
		LeftMultyMakeModeUpdate();

		// A missing tween is added here, but tp still holds null afterwards, so each branch below
		// fetches the component again before configuring it.
		TweenPosition tp = panelLeftQuest.GetComponent<TweenPosition>();
		if(tp == null)
		{
			panelLeftQuest.AddComponent<TweenPosition>();
		}
		
		TweenAlpha ta = panelLeftQuestBtn.GetComponent<TweenAlpha>();
		if(ta == null)
		{
			panelLeftQuestBtn.AddComponent<TweenAlpha>();
		}
		
		// Closed quest panel slides to x = -80 and the open one to x = 0. Its button fades in only
		// when the multi-make panel is also closed; otherwise it fades out. As a result, the
		// button shows only while neither panel is open.
		if(isQuestOpened == false)
		{	
			tp = panelLeftQuest.GetComponent<TweenPosition>();
			tp.method = UITweener.Method.Linear;
			tp.style = UITweener.Style.Once;
			tp.duration = 0.25f;
			tp.steeperCurves = false;
			// Starting from the current local position lets a call made mid-slide continue from
			// where the panel is now, rather than snapping back to a fixed start.
			tp.from = panelLeftQuest.transform.localPosition;
			tp.to = new Vector3(-80f, -226f, -6f);
			tp.enabled = true;
			// Reset restarts the tween from its beginning so the newly assigned from and to values
			// take effect on this call.
			tp.Reset();
			
			ta = panelLeftQuestBtn.GetComponent<TweenAlpha>();
			ta.method = UITweener.Method.Linear;
			ta.style = UITweener.Style.Once;
			ta.duration = 0.25f;
			ta.steeperCurves = false;
            if (isMultyMakeOpened == false)
            {
                ta.from = 0f;
                ta.to = 1f;
            }
            else
            {
                ta.from = 1f;
                ta.to = 0f;
            }
			ta.enabled = true;
			ta.Reset();
		}
		else
		{
			tp = panelLeftQuest.GetComponent<TweenPosition>();
			tp.method = UITweener.Method.Linear;
			tp.style = UITweener.Style.Once;
			tp.duration = 0.25f;
			tp.steeperCurves = false;
			tp.from = panelLeftQuest.transform.localPosition;
			tp.to = new Vector3(0f, -226f, -6f);
			tp.enabled = true;
			tp.Reset();
			
			ta = panelLeftQuestBtn.GetComponent<TweenAlpha>();
			ta.method = UITweener.Method.Linear;
			ta.style = UITweener.Style.Once;
			ta.duration = 0.25f;
			ta.steeperCurves = false;
			ta.from = 1f;
			ta.to = 0f;
			ta.enabled = true;
			ta.Reset();
		}

		// Multi-make panel uses the same pattern vertically: y = 100 when closed and y = 0 when
		// open. The hammer button mirrors the quest button, fading in only when both panels are
		// closed.
		tp = panelLeftMultyMake.GetComponent<TweenPosition>();
		if(tp == null)
		{
			panelLeftMultyMake.AddComponent<TweenPosition>();
		}
		
		ta = panelLeftHammerBtn.GetComponent<TweenAlpha>();
		if(ta == null)
		{
			panelLeftHammerBtn.AddComponent<TweenAlpha>();
		}

		if(isMultyMakeOpened == false)
		{	
			tp = panelLeftMultyMake.GetComponent<TweenPosition>();
			tp.method = UITweener.Method.Linear;
			tp.style = UITweener.Style.Once;
			tp.duration = 0.25f;
			tp.steeperCurves = false;
			tp.from = panelLeftMultyMake.transform.localPosition;
			tp.to = new Vector3(0f, 100f, -6f);
			tp.enabled = true;
			tp.Reset();
			
			ta = panelLeftHammerBtn.GetComponent<TweenAlpha>();
			ta.method = UITweener.Method.Linear;
			ta.style = UITweener.Style.Once;
			ta.duration = 0.25f;
			ta.steeperCurves = false;
            if (isQuestOpened == false)
            {
                ta.from = 0f;
                ta.to = 1f;
            }
            else
            {
                ta.from = 1f;
                ta.to = 0f;
            }
			ta.enabled = true;
			ta.Reset();
		}
		else
		{
			tp = panelLeftMultyMake.GetComponent<TweenPosition>();
			tp.method = UITweener.Method.Linear;
			tp.style = UITweener.Style.Once;
			tp.duration = 0.25f;
			tp.steeperCurves = false;
			tp.from = panelLeftMultyMake.transform.localPosition;
			tp.to = new Vector3(0f, 0f, -6f);
			tp.enabled = true;
			tp.Reset();
			
			ta = panelLeftHammerBtn.GetComponent<TweenAlpha>();
			ta.method = UITweener.Method.Linear;
			ta.style = UITweener.Style.Once;
			ta.duration = 0.25f;
			ta.steeperCurves = false;
			ta.from = 1f;
			ta.to = 0f;
			ta.enabled = true;
			ta.Reset();
		}

        // Opening either left panel fades out a visible simple notice through the normal close
        // path, which also resets its refresh timer.
        if (isQuestOpened == true || isMultyMakeOpened == true)
        {
            if (isSimpleNoticeOpened == true)
            {
                TopLeftSimpleNoticeClose();
            }
        }
	}
	
	/// <summary>
	/// Acts only once simpleNoticeListTime has reached zero or less. If notices are still queued it
	/// only restarts the wait; if the queue is empty it also requests more with CMD047.
	/// </summary>
	private void GetSimpleNotice()
	{
		if(simpleNoticeListTime <= 0f)
		{
			if(UserData.Instance.simpleNotices.Count <= 0)
			{
				// The first empty check uses a hundredth of the gap so the next check comes soon.
				// For example, a gap of 300 gives 3 the first time and 300 on every later empty
				// check.
				if(isSimpleNoticeFirst == false)
				{
					isSimpleNoticeFirst = true;
                    simpleNoticeListTime = (float)simpleNoticeListTimeGap / 100f;
				}
				else
				{
					simpleNoticeListTime = simpleNoticeListTimeGap;
				}
				NetworkManager.CMD047();
			}
			else
			{
				simpleNoticeListTime = simpleNoticeListTimeGap;
			}
		}
	}

	public void SetSimpleNotice(string msg)
	{
		lblSimpleNotice.GetComponent<UISysFontLabel>().Text = msg;
	}

	/// <summary>
	/// Shows and removes the head of UserData.Instance.simpleNotices, so the list must not be
	/// empty; index 0 on an empty List throws ArgumentOutOfRangeException.
	/// </summary>
	public void TopLeftSimpleNoticeOpen()
	{
		SetSimpleNotice(UserData.Instance.simpleNotices[0].msg);

		UserData.Instance.simpleNotices.RemoveAt(0);

		isSimpleNoticeOpened = true;
		// Open and close set different refresh durations, so the notice alternates between a shown
		// period and a hidden period.
		simpleNoticeRefreshTime = simpleNoticeOpenedTimeGap;
		SetTopLeftSimpleNoticeUI();
	}

	public void TopLeftSimpleNoticeClose()
	{
		isSimpleNoticeOpened = false;
		simpleNoticeRefreshTime = simpleNoticeClosedTimeGap;
		SetTopLeftSimpleNoticeUI();
	}

	/// <summary>
	/// Uses fixed alpha endpoints rather than the current alpha, so every call fades fully in or
	/// fully out from the opposite end.
	/// </summary>
	public void SetTopLeftSimpleNoticeUI()
	{
		TweenAlpha ta = panelSimpleNotice.GetComponent<TweenAlpha>();
		if(ta == null)
		{
			panelSimpleNotice.AddComponent<TweenAlpha>();
		}
		
		if(isSimpleNoticeOpened == false)
		{	
			ta = panelSimpleNotice.GetComponent<TweenAlpha>();
			ta.method = UITweener.Method.Linear;
			ta.style = UITweener.Style.Once;
			ta.duration = 0.25f;
			ta.steeperCurves = false;
			ta.from = 1f;
			ta.to = 0f;
			ta.enabled = true;
			ta.Reset();
		}
		else
		{
			ta = panelSimpleNotice.GetComponent<TweenAlpha>();
			ta.method = UITweener.Method.Linear;
			ta.style = UITweener.Style.Once;
			ta.duration = 0.25f;
			ta.steeperCurves = false;
			ta.from = 0f;
			ta.to = 1f;
			ta.enabled = true;
			ta.Reset();
		}
	}

	private void AllHarvestClicked()
	{
		// When nothing is ready to harvest, only the error sound plays and no harvest is
		// attempted.
		if(BuildingManager.Instance.CountHarvestableBds() == 0)
		{
			PlaySound(MapSound.EFT_018_ERROR);
			return;
		}
		BuildingManager.Instance.HarvestAllBd();
		PlaySound(MapSound.HARVEST);
	}
	// new top left ui

	// new top left ui
	private void MultyMakeBdSelectClicked()
	{
		multyMakeMode = CodeDefine.MULTYMAKE_BDSELECT;
		LeftMultyMakeModeUpdate();
		PlaySound(MapSound.EFT_016_BUTTON);
	}
	
	/// <summary>
	/// Refuses with the error sound while the multi-make building list is empty. Otherwise it
	/// switches to product-select mode and opens a product list for the building type chosen by the
	/// handlers below.
	/// </summary>
	private void MultyMakeProductSelectClicked()
	{
		if(BuildingManager.Instance.CountMultyMakeBdList() == 0)
		{
			PlaySound(MapSound.EFT_018_ERROR);
			return;
		}
		multyMakeMode = CodeDefine.MULTYMAKE_MAKESELECT;
		LeftMultyMakeModeUpdate();

        EnterBdSelectWorkingDetail();

        GameObject popup = (GameObject)GameObject.Instantiate(Utility.GetTownPrefab("Product/ProductPopup"));
        Transform t = popup.transform;
        // Unity names an instantiated clone with a "(Clone)" suffix; renaming it gives the popup
        // its plain prefab name.
        t.name = "ProductPopup";

        ProductPopup popupProduct = t.GetComponent<ProductPopup>();
        // Index 0 lists Crop, 1 Wood, 2 Stock, and any other value falls through to Stone.
        if (multyMakeSelectedBd == 0)
        {
            popupProduct.InitProductItemList(BdProductType.Crop);
        }
        else if (multyMakeSelectedBd == 1)
        {
            popupProduct.InitProductItemList(BdProductType.Wood);
        }
        else if (multyMakeSelectedBd == 2)
        {
            popupProduct.InitProductItemList(BdProductType.Stock);
        }
        else
        {
            popupProduct.InitProductItemList(BdProductType.Stone);
        }

		PlaySound(MapSound.EFT_016_BUTTON);
	}
	
	private void MultyMakeBdFarmClicked()
	{
		// Each of the four building handlers returns to base mode and stores the index that
		// MultyMakeProductSelectClicked later maps to a product type.
		multyMakeMode = CodeDefine.MULTYMAKE_BASE;
		multyMakeSelectedBd = 0;
		LeftMultyMakeModeUpdate();
		PlaySound(MapSound.EFT_016_BUTTON);
	}
	
	private void MultyMakeBdLumberyardClicked()
	{
		multyMakeMode = CodeDefine.MULTYMAKE_BASE;
		multyMakeSelectedBd = 1;
		LeftMultyMakeModeUpdate();
		PlaySound(MapSound.EFT_016_BUTTON);
	}
	
	private void MultyMakeBdRanchClicked()
	{
		multyMakeMode = CodeDefine.MULTYMAKE_BASE;
		multyMakeSelectedBd = 2;
		LeftMultyMakeModeUpdate();
		PlaySound(MapSound.EFT_016_BUTTON);
	}
	
	private void MultyMakeBdMineClicked()
	{
		multyMakeMode = CodeDefine.MULTYMAKE_BASE;
		multyMakeSelectedBd = 3;
		LeftMultyMakeModeUpdate();
		PlaySound(MapSound.EFT_016_BUTTON);
	}
	// new top left ui

	// new bottom right ui
	private void BdSelectMoveBtnClicked()
	{
		// Map touch is switched off before the popup opens, in both branches.
		MapManager.isMapTouchActive = false;
		if(mapMgr.selectedBdInfo.upgrading == true)
		{
			// sb is shared by every popup call in this class, so it is emptied before the building
			// name is appended as the message argument.
			sb.Remove(0, sb.Length);
			sb.Append(mapMgr.selectedBdInfo.refBd.bdName);
			Strings.ShowPopupAlertMsg(base.gameObject, MsgId.MsgBdUpgradGoing, sb);
		}
		else
		{
			Strings.ShowPopupSelectMsg(base.gameObject, MsgId.MsgBdMove);
		}
	}

	private void BdSelectSellBtnClicked()
	{
		MapManager.isMapTouchActive = false;
		// bdSellMode is reset to 0 before the sell prompt, including when the upgrade alert is
		// shown instead.
		bdSellMode = 0;
		if(mapMgr.selectedBdInfo.upgrading == true)
		{
			sb.Remove(0, sb.Length);
			sb.Append(mapMgr.selectedBdInfo.refBd.bdName);
			Strings.ShowPopupAlertMsg(base.gameObject, MsgId.MsgBdUpgradGoing, sb);
		}
		else
		{
			sb.Remove(0, sb.Length);
			// Sell price is a tenth of priceGold truncated to int. For example, 1255 gives 125.5,
			// which becomes 125 before money formatting.
			sb.Append(Utility.GetMoneyFormatString((int)(mapMgr.selectedBdInfo.refBd.priceGold * 0.1f)));
			Strings.ShowPopupSelectMsg(base.gameObject, MsgId.MsgBdSell, sb);
		}
	}

	private void BdSelectBuildingUseStarBtnClicked()
	{
        MapManager.isMapTouchActive = false;
		// With too few stars a no-star prompt opens; otherwise the confirm popup is kept in
		// popupChecker.
		if(UserData.Instance.getUserStar() < mapMgr.selectedBdInfo.GetInstantBuildStar())
		{
			Strings.ShowPopupSelectMsg(base.gameObject, MsgId.MsgNoStar);
		}
		else
		{
			popupChecker = Strings.ShowPopupSelectMsg(base.gameObject, MsgId.MsgBdInstantBuild);
		}
	}

	private void BdSelectBuildingCancelBtnClicked()
	{
        MapManager.isMapTouchActive = false;
		bdSellMode = 0;
		sb.Remove(0, sb.Length);
		// Cancelling construction opens the same MsgBdSell prompt with the same tenth-of-price
		// amount as selling.
		sb.Append(Utility.GetMoneyFormatString((int)(mapMgr.selectedBdInfo.refBd.priceGold * 0.1f)));
		Strings.ShowPopupSelectMsg(base.gameObject, MsgId.MsgBdSell, sb);
	}

	private void BdSelectUpgradingUseStarBtnClicked()
	{
        MapManager.isMapTouchActive = false;
		if(UserData.Instance.getUserStar() < mapMgr.selectedBdInfo.GetInstantUpgradeStar())
		{
			Strings.ShowPopupSelectMsg(base.gameObject, MsgId.MsgNoStar);
		}
		else
		{
			popupChecker = Strings.ShowPopupSelectMsg(base.gameObject, MsgId.MsgBdInstantUpgrade);
		}
	}

	/// <summary>
	/// Blocks with the upgrade alert while the building is upgrading. Otherwise it dispatches on
	/// bdNameEng, and an unlisted name does nothing. Map touch is turned off only in the upgrading,
	/// dungeon and commander paths.
	/// </summary>
	private void BdSelectWorkingSpecialOpenClicked()
	{
		
		if(mapMgr.selectedBdInfo.upgrading == true)
		{
            MapManager.isMapTouchActive = false;
			sb.Remove(0, sb.Length);
			sb.Append(mapMgr.selectedBdInfo.refBd.bdName);
			Strings.ShowPopupAlertMsg(base.gameObject, MsgId.MsgBdUpgradGoing, sb);
		}
		else
		{
			if(mapMgr.selectedBdInfo.refBd.bdNameEng == "herotraining")
			{
                EnterBdSelectWorkingDetail();

                GameObject popup = (GameObject)GameObject.Instantiate(Utility.GetTownPrefab("Map/HeroTrainingCenter"));
                Transform t = popup.transform;
                t.name = "HeroTrainingCenter";

			}
			else if(mapMgr.selectedBdInfo.refBd.bdNameEng == "soldiertraining")
			{
                EnterBdSelectWorkingDetail();

                GameObject popup = (GameObject)GameObject.Instantiate(Utility.GetTownPrefab("Map/SoldierTrainingCenter"));
                Transform t = popup.transform;
                t.name = "SoldierTrainingCenter";

			}
			else if(mapMgr.selectedBdInfo.refBd.bdNameEng == "medicalcenter")
			{
                EnterBdSelectWorkingDetail();

                GameObject popup = (GameObject)GameObject.Instantiate(Utility.GetTownPrefab("Map/HeroMedicalCenter"));
                Transform t = popup.transform;
                t.name = "HeroMedicalCenter";

			}
			else if(mapMgr.selectedBdInfo.refBd.bdNameEng == "dungeon")
			{
                // Dungeon and commander open full menus instead of detail popups: map UI hidden,
                // map blurred, and the menu stored in curMenuView.
                MapManager.isMapTouchActive = false;
				SetMapUIMod(MapUIManager.MapUIMod.AllHide);
				mapMgr.SetMapBlurEffect(true);
                GameObject popup = (GameObject)GameObject.Instantiate(Utility.GetTownPrefab("battle/BattleMenu"));
                Transform t = popup.transform;
				t.name = "BattleMenu";
				curMenuView = t;
                BattleMenuManager menuMgr = t.GetComponent<BattleMenuManager>();
				menuMgr.SetBattleView(BattleMenuManager.BattleView.Dungeon, BattleMenuManager.TabView.Default);
				// Dungeon keeps the currently selected right submenu focused, while the commander
				// path below clears focus with SubMenu.None.
				FocusRightSubMenu(selectedSubMenu);
			}
			else if(mapMgr.selectedBdInfo.refBd.bdNameEng == "commander")
			{
                MapManager.isMapTouchActive = false;
				SetMapUIMod(MapUIManager.MapUIMod.AllHide);
				mapMgr.SetMapBlurEffect(true);
                GameObject popup = (GameObject)GameObject.Instantiate(Utility.GetTownPrefab("Shop/ShopMenu"));
                Transform t = popup.transform;
				t.name = "ShopMenu";
				curMenuView = t;
                ShopMenuManager menuMgr = t.GetComponent<ShopMenuManager>();
				menuMgr.selectedTabView = ShopMenuManager.TabView.Expand;
				menuMgr.SetTabView(menuMgr.selectedTabView);
				FocusRightSubMenu(MapUIManager.SubMenu.None);
			}
		}
	}
	
	private void BdSelectWorkingSpecialRepairClicked()
	{
	}
	
	private void BdSelectWorkingSpecialUpgradeClicked()
	{
        MapManager.isMapTouchActive = false;
		if(mapMgr.selectedBdInfo.upgrading == true)
		{
			sb.Remove(0, sb.Length);
			sb.Append(mapMgr.selectedBdInfo.refBd.bdName);
			Strings.ShowPopupAlertMsg(base.gameObject, MsgId.MsgBdUpgradGoing, sb);
		}
		else
		{
			// Upgrade is allowed while bdLevel is at most upgradeMaxTimes. For example, with
			// upgradeMaxTimes 3, levels 1 to 3 can upgrade and level 4 gets the max alert.
			if(mapMgr.selectedBdInfo.bdLevel < mapMgr.selectedBdInfo.refBd.upgradeMaxTimes + 1)
			{
				if(UserData.Instance.getUserGold() < mapMgr.selectedBdInfo.GetUpgradeGold())
				{
					Strings.ShowPopupSelectMsg(base.gameObject, MsgId.MsgNoGold);
				}
				else
				{
					// Confirm arguments are joined with '|' as name, current level and next level,
					// for example "Farm|2|3".
					sb.Remove(0, sb.Length);
					sb.Append(mapMgr.selectedBdInfo.refBd.bdName).Append("|");
					sb.Append(mapMgr.selectedBdInfo.bdLevel).Append("|");
					sb.Append(mapMgr.selectedBdInfo.bdLevel + 1);
					Strings.ShowPopupSelectMsg(base.gameObject, MsgId.MsgBdUpgradeConfirm, sb);
				}
			}
			else
			{
				sb.Remove(0, sb.Length);
				sb.Append(mapMgr.selectedBdInfo.refBd.bdName);
				Strings.ShowPopupAlertMsg(base.gameObject, MsgId.MsgBdUpgradeMax, sb);
				
			}
		}
	}

	private void BdSelectWorkingProductStep1MakeClicked()
	{
		// Map touch is turned off only for the upgrade alert; the product popup path leaves it
		// unchanged.
		if(mapMgr.selectedBdInfo.upgrading == true)
		{
            MapManager.isMapTouchActive = false;
			sb.Remove(0, sb.Length);
			sb.Append(mapMgr.selectedBdInfo.refBd.bdName);
			Strings.ShowPopupAlertMsg(base.gameObject, MsgId.MsgBdUpgradGoing, sb);
		}
		else
		{
            EnterBdSelectWorkingDetail();

            GameObject popup = (GameObject)GameObject.Instantiate(Utility.GetTownPrefab("Product/ProductPopup"));
            Transform t = popup.transform;
            t.name = "ProductPopup";

            ProductPopup popupProduct = t.GetComponent<ProductPopup>();
            // Product type follows bdNameEng: farm gives Crop, logging Wood, stockfarm Stock and
            // mine Stone.
            if (mapMgr.selectedBdInfo.refBd.bdNameEng == "farm")
            {
                popupProduct.InitProductItemList(BdProductType.Crop);
            }
            else if (mapMgr.selectedBdInfo.refBd.bdNameEng == "logging")
            {
                popupProduct.InitProductItemList(BdProductType.Wood);
            }
            else if (mapMgr.selectedBdInfo.refBd.bdNameEng == "stockfarm")
            {
                popupProduct.InitProductItemList(BdProductType.Stock);
            }
            else if (mapMgr.selectedBdInfo.refBd.bdNameEng == "mine")
            {
                popupProduct.InitProductItemList(BdProductType.Stone);
            }
		}
	}
	
	private void BdSelectWorkingProductStep1RepairClicked()
	{
	}
	
	public void BdSelectWorkingProductStep1UpgradeClicked()
	{
        MapManager.isMapTouchActive = false;
		if(mapMgr.selectedBdInfo.upgrading == true)
		{
			sb.Remove(0, sb.Length);
			sb.Append(mapMgr.selectedBdInfo.refBd.bdName);
			Strings.ShowPopupAlertMsg(base.gameObject, MsgId.MsgBdUpgradGoing, sb);
		}
		else
		{
			// Same checks and '|' argument format as BdSelectWorkingSpecialUpgradeClicked, exposed
			// as public.
			if(mapMgr.selectedBdInfo.bdLevel < mapMgr.selectedBdInfo.refBd.upgradeMaxTimes + 1)
			{
				if(UserData.Instance.getUserGold() < mapMgr.selectedBdInfo.GetUpgradeGold())
				{
					Strings.ShowPopupSelectMsg(base.gameObject, MsgId.MsgNoGold);
				}
				else
				{
					sb.Remove(0, sb.Length);
					sb.Append(mapMgr.selectedBdInfo.refBd.bdName).Append("|");
					sb.Append(mapMgr.selectedBdInfo.bdLevel).Append("|");
					sb.Append(mapMgr.selectedBdInfo.bdLevel + 1);
					Strings.ShowPopupSelectMsg(base.gameObject, MsgId.MsgBdUpgradeConfirm, sb);
				}
			}
			else
			{
				sb.Remove(0, sb.Length);
				sb.Append(mapMgr.selectedBdInfo.refBd.bdName);
				Strings.ShowPopupAlertMsg(base.gameObject, MsgId.MsgBdUpgradeMax, sb);
				
			}
		}
	}
	
	private void BdSelectWorkingProductStep2UseStarClicked()
	{
        MapManager.isMapTouchActive = false;
		int count = mapMgr.selectedBdInfo.refProduct.productTime / 1800;
		if(count <= 0)
		{
			count = 1;
		}
		// Compares stars against the selected building's instant-make cost before the
		// instant-plant confirm, which is kept in popupChecker.
		if(UserData.Instance.getUserStar() < mapMgr.selectedBdInfo.GetInstantMakeStar())
		{
			Strings.ShowPopupSelectMsg(base.gameObject, MsgId.MsgNoStar);
		}
		else
		{
			popupChecker = Strings.ShowPopupSelectMsg(base.gameObject, MsgId.MsgProductInstantPlant);
		}
	}

	private void BdSelectWorkingTrainerUseStarClicked()
	{
        MapManager.isMapTouchActive = false;
        // Star cost comes from the training unit held in curBdInfoTrainingUnit rather than from
        // the selected building.
        int count = TrainerBdInfo.GetTrainingStarCost(curBdInfoTrainingUnit);
		if(UserData.Instance.getUserStar() < count)
		{
			Strings.ShowPopupSelectMsg(base.gameObject, MsgId.MsgNoStar);
		}
		else
		{
            popupChecker = Strings.ShowPopupSelectMsg(base.gameObject, MsgId.MsgHeroInstantTrain1);
		}
	}

	private void BdSelectWorkingTrainerCancelClicked()
	{
        MapManager.isMapTouchActive = false;
		Strings.ShowPopupSelectMsg(base.gameObject, MsgId.MsgHeroTrainCancel1);
	}

	private void BdSelectWorkingProductStep2OkClicked()
	{
		// Harvests straight away through mapMgr, with no popup and no change to map touch.
		mapMgr.HarvestPlantingBd();
	}
	
	private void BdSelectWorkingProductStep2CancelClicked()
	{
        MapManager.isMapTouchActive = false;
		Strings.ShowPopupSelectMsg(base.gameObject, MsgId.MsgProductPlantCancel);
	}

	private void BdSelectWorkingRewardUseStarClicked()
	{
        MapManager.isMapTouchActive = false;
		if(UserData.Instance.getUserStar() < mapMgr.selectedBdInfo.GetInstantRewardStar())
		{
			Strings.ShowPopupSelectMsg(base.gameObject, MsgId.MsgNoStar);
		}
		else
		{
			// Only "reward" work types get a prompt. rewardType 0 uses MsgRewardInstantGet, and
			// any other value uses MsgRewardInstantGetExp.
			if(mapMgr.selectedBdInfo.refBd.bdWorkType == "reward")
			{
				if(mapMgr.selectedBdInfo.refBd.rewardType == 0)
				{
					Strings.ShowPopupSelectMsg(base.gameObject, MsgId.MsgRewardInstantGet);
				}
				else
				{
					Strings.ShowPopupSelectMsg(base.gameObject, MsgId.MsgRewardInstantGetExp);
				}
			}
		}
	}

	private void BdSelectWorkingRewardOkClicked()
	{
		mapMgr.HarvestRewardBd();
	}
	// new bottom right ui

	public void ResetMessageNewMark()
	{
		// New-message mark shows exactly when UserData.Instance.IsNewMessage is true.
		if(UserData.Instance.IsNewMessage == false)
		{
			sprPostNew.SetActive(false);
		}
		else
		{
			sprPostNew.SetActive(true);
		}
	}

	public void OpenPopAlertBackHomeFail()
	{
		Strings.ShowPopupAlertMsg(base.gameObject, MsgId.MsgReturnHomeFail);
        // Back-home and visit failures also turn map touch off; the plain network error helper
        // below does not.
        MapManager.isMapTouchActive = false;
	}

	public void OpenPopAlertVisitFail()
	{
		Strings.ShowPopupAlertMsg(base.gameObject, MsgId.MsgNetError);
        MapManager.isMapTouchActive = false;
	}

	public void OpenPopAlertNetError()
	{
		Strings.ShowPopupAlertMsg(base.gameObject, MsgId.MsgNetError);
	}

	public void OpenPopAlertNetErrorCode(string text)
	{
		sb.Remove(0, sb.Length);
		sb.Append(text);
		Strings.ShowPopupAlertMsg(base.gameObject, MsgId.MsgNetErrorCode, sb);
	}

	public void OpenPopLoginQuitCmd001End()
	{
		Strings.ShowPopupAlertMsg(base.gameObject, MsgId.MsgLoginQuitCmd001End);
	}

	public void OpenPopSelectNetErrorCmd004Tutorial()
	{
		Strings.ShowPopupSelectMsg(base.gameObject, MsgId.MsgNetErrorCmd004Tutorial);
	}

	public void OpenPopLoginQuitCmd004Tutorial()
	{
		Strings.ShowPopupAlertMsg(base.gameObject, MsgId.MsgLoginQuitCmd004Tutorial);
	}

	public void OpenPopSelectNetErrorCmd008SaveMap()
	{
		Strings.ShowPopupSelectMsg(base.gameObject, MsgId.MsgNetErrorCmd008SaveMap);
	}

	public void OpenPopLoginQuitMapUIMgr()
	{
		Strings.ShowPopupAlertMsg(base.gameObject, MsgId.MsgLoginQuitMapUIMgr);
	}

	public void OpenPopSelectNetErrorCmd028SaveMap()
	{
		Strings.ShowPopupSelectMsg(base.gameObject, MsgId.MsgNetErrorCmd028SaveMap);
	}

	public void OpenQuitAlertPop()
	{
		Strings.ShowPopupAlertMsg(base.gameObject, MsgId.MsgQuitSaveFail);
	}

	public void OpenPopAlertTimeError()
	{
		Strings.ShowPopupAlertMsg(base.gameObject, MsgId.MsgTimeError);
	}

    public void OpenAlertPopFreeMsg(string block_ment)
    {
        // Each '^' becomes a line break, so "a^b^c" is shown as "a", "b" and "c" on three lines.
        string[] array = block_ment.Split(new char[] { '^' });
        sb.Remove(0, sb.Length);
        string result = string.Empty;

        if (array.Length > 0)
        {
            result = array[0].ToString();
            for (int i = 0; i < array.Length - 1; i++)
            {
                result += "\n" + array[i + 1].ToString();
            }
            sb.Append(result);
        }
        else
        {
            sb.Append(block_ment);
        }

        Strings.ShowPopupAlertMsg(base.gameObject, MsgId.MsgFreeMsg, sb);
    }

    public void SetEndGame()
	{
		Debug.Log("--LogOutButtonClicked");

		// In visit mode the app quits at once without saving. With the tutorial completed, data is
		// saved and sent first. Otherwise nothing happens.
		if(UserData.Instance.isVisit == true)
		{
			Application.Quit();
		}
		else if(UserData.Instance.tutorialCompleted == true)
		{
			// Building data is saved before SaveManager.SaveDatas, and the three serialized
			// strings are read after both saves, so the upload carries the latest state.
			BuildingManager.Instance.SaveBdDatas();
			SaveManager.SaveDatas();
			string userData = SaveManager.GetSaveNetUserData();
			string townData = SaveManager.GetSaveNetTownData();
			string charItemData = SaveManager.GetSaveNetCharItemData();
            // QuitCallBack is named as the reply handler on this gameObject, so the app quits only
            // after the server answers.
            NetworkManager.CMD001(UserData.Instance.userName, AppGlobals.USER_FACE_URL, UserData.Instance.getUserLevel(), AppGlobals.USER_WIN, AppGlobals.USER_BATTLE,
                                  UserData.Instance.getUserGold(), UserData.Instance.getUserStar(), UserData.Instance.getUserPotion(), UserData.Instance.userSocial, AppGlobals.USER_COMMENT,
                                  userData, townData, charItemData, base.gameObject, "QuitCallBack");
		}
	}
	
	public void QuitCallBack(string data)
	{
		// Reply "1" quits, "9" shows the login-quit popup, and any other reply shows the
		// save-failed alert and keeps the app running.
		if(data == "1")
		{
			Application.Quit();
		}
		else if(data == "9")
		{
			OpenPopLoginQuitCmd001End();
		}
		else
		{
			OpenQuitAlertPop();
		}
	}
}
