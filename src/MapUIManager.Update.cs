/*
 * Runs the map screen's UI once per frame. First it swaps the building-status title sprites when
 * the language setting changes, then does the work for the current curMapUIMod: a level-up reward
 * check, showing or hiding build and edit buttons, or a timed refresh of the selected building's
 * instant-finish cost. UpdateUI then writes changed gold, star, level and potion values into their
 * labels, refreshes the quest indicators and may raise an alert. After that the Escape key is
 * handled through a chain of open-popup checks. OnDestroy drops the held references and empties
 * the shared StringBuilder sb, which UpdateUI reuses for every formatted label.
 */
using UnityEngine;
using System;

public partial class MapUIManager : MonoBehaviour
{
    void Update()
    {
		#region LANGUAGE_UPDATE
		// The language is compared with the cached oldLanguage, so the sprite lookups and swaps
		// run only on frames where the setting changed, not every frame.
		string curLanguage = Utility.GetLanguage();
		if (oldLanguage != curLanguage) 
		{
			oldLanguage = curLanguage;
			// Only "kor" selects the plain sprite names; any other language value falls through to
			// the "_eng" set.
			if (curLanguage == "kor") {
				Utility.FindGameObject(panelConstructingCtrl, "SprConstruting").GetComponent<UISprite>().spriteName = "ui_buildinfo_build_font";
		        Utility.FindGameObject(panelMakingCtrl, "SprMaking").GetComponent<UISprite>().spriteName = "ui_buildinfo_make_font";
		        // The rewarding panel looks up a child also named "SprMaking", so it shows the
		        // same making title sprite as the making panel.
		        Utility.FindGameObject(panelRewardingCtrl, "SprMaking").GetComponent<UISprite>().spriteName = "ui_buildinfo_make_font";
		        Utility.FindGameObject(panelTrainingCtrl, "SprTraining").GetComponent<UISprite>().spriteName = "ui_buildinfo_training_font";
		        Utility.FindGameObject(panelUpgradingCtrl, "SprBdUpgrading").GetComponent<UISprite>().spriteName = "ui_buildinfo_upgrade_font";
			} else {
				Utility.FindGameObject(panelConstructingCtrl, "SprConstruting").GetComponent<UISprite>().spriteName = "ui_buildinfo_build_font_eng";
		        Utility.FindGameObject(panelMakingCtrl, "SprMaking").GetComponent<UISprite>().spriteName = "ui_buildinfo_make_font_eng";
		        Utility.FindGameObject(panelRewardingCtrl, "SprMaking").GetComponent<UISprite>().spriteName = "ui_buildinfo_make_font_eng";
		        Utility.FindGameObject(panelTrainingCtrl, "SprTraining").GetComponent<UISprite>().spriteName = "ui_buildinfo_training_font_eng";
		        Utility.FindGameObject(panelUpgradingCtrl, "SprBdUpgrading").GetComponent<UISprite>().spriteName = "ui_buildinfo_upgrade_font_eng";
			}
			// MakePixelPerfect runs after either branch so each sprite is resized to match its
			// newly assigned artwork.
			Utility.FindGameObject(panelConstructingCtrl, "SprConstruting").GetComponent<UISprite>().MakePixelPerfect();
			Utility.FindGameObject(panelMakingCtrl, "SprMaking").GetComponent<UISprite>().MakePixelPerfect();
			Utility.FindGameObject(panelRewardingCtrl, "SprMaking").GetComponent<UISprite>().MakePixelPerfect();
			Utility.FindGameObject(panelTrainingCtrl, "SprTraining").GetComponent<UISprite>().MakePixelPerfect();
			Utility.FindGameObject(panelUpgradingCtrl, "SprBdUpgrading").GetComponent<UISprite>().MakePixelPerfect();
        }
		#endregion
        switch(curMapUIMod)
        {
            case MapUIMod.MainMenu :
		        // The level-up reward is checked only while no tutorial manager exists and the
		        // network layer is not returning to the title.
		        if(
		        		mapMgr.tutoMgr == null && 
		        		!NetworkManager.isBackTitleRoot)
        		{
        			// When lvAchivementSkip is set, memoUserLv is raised to changedUserLevel, so
        			// the reward check below finds no gap and no reward is created; the flag is
        			// cleared so the skip applies once.
        			if ( UserData.Instance.lvAchivementSkip ) 
	        		{
	        			if (UserData.Instance.memoUserLv < UserData.Instance.changedUserLevel) {
		        			UserData.Instance.memoUserLv = UserData.Instance.changedUserLevel;
	        			}
	        			UserData.Instance.lvAchivementSkip = false;
	        		}
	        		// Example: memoUserLv 3 and changedUserLevel 4 create one reward, and
	        		// memoUserLv becomes 4, so the next frame finds no gap. A level of 1 never
	        		// creates a reward.
	        		if (UserData.Instance.changedUserLevel > 1 && UserData.Instance.memoUserLv < UserData.Instance.changedUserLevel) 
	        		{
	        			CreateLevelUpReward();
	        			UserData.Instance.memoUserLv = UserData.Instance.changedUserLevel;
	        		}
        		}
        		break;
            // BuildMenu and EditMode share the same button-visibility logic for the building being
            // installed.
            case MapUIMod.BuildMenu:
            case MapUIMod.EditMode :
                // For the "commander" building the remove controls are hidden and the case ends
                // early, so the rotate controls keep whatever state they already had.
                if(mapMgr.installBdInfo.refBd.bdNameEng == "commander")
                {
                    btnBdRemove.SetActive(false);
                    sprBdRemoveBg.SetActive(false);
                    break;
                }
                
                // A curBdState of 0 hides the remove button and its background; any other state
                // shows them.
                if(mapMgr.installBdInfo.curBdState == 0)
                {
                    btnBdRemove.SetActive(false);
                    sprBdRemoveBg.SetActive(false);
                }
                else
                {
                    btnBdRemove.SetActive(true);
                    sprBdRemoveBg.SetActive(true);
                }
                // Buildings in the "letter" shop subcategory cannot be rotated, so the rotate
                // button and its background are hidden for them.
                if(mapMgr.installBdInfo.refBd.shopSubCategory == "letter")
                {
                    btnBdRotate.SetActive(false);
                    sprBdRotateBg.SetActive(false);
                }
                else
                {
                    btnBdRotate.SetActive(true);
                    sprBdRotateBg.SetActive(true);
                }
                break;
                
            case MapUIMod.SelectMenu : break;
            case MapUIMod.BdInfo :
                // The building-info refresh is throttled. It runs only when bdInfoOpenTimer
                // seconds have passed since bdInfoOpenTime, and setting bdInfoOpenTime to now
                // starts the next interval. Example: with a timer of 1 and a last refresh at 10.0,
                // the next refresh happens on the first frame after 11.0.
                if( Time.time > bdInfoOpenTime + bdInfoOpenTimer)
                {
                    bdInfoOpenTime = Time.time;
                    // The building data is refreshed on each throttled tick before the matching
                    // cost label is rewritten below.
                    UpdateBdInfoDatas(mapMgr.selectedBdInfo);
                    if(curBdInfoUI == BdInfoType.Constructing)
                    {
                        // Each cost branch follows one pattern: show the cost panel if it is
                        // hidden, write the formatted instant-finish star cost, then resize the
                        // label with MakePixelPerfect.
                        if(!panelConstructCost.active)panelConstructCost.SetActive(true);
						lblConstructFinishCost.GetComponent<UISysFontLabel>().Text = Utility.GetMoneyFormatString(mapMgr.selectedBdInfo.GetInstantBuildStar());
						lblConstructFinishCost.GetComponent<UISysFontLabel>().MakePixelPerfect();
                    }
                    else if(curBdInfoUI == BdInfoType.BdUpgrading)
                    {
                        if(!panelUpgradingCost.activeSelf)panelUpgradingCost.SetActive(true);
                        lblUpgradingFinishCost.GetComponent<UISysFontLabel>().Text = Utility.GetMoneyFormatString(mapMgr.selectedBdInfo.GetInstantUpgradeStar());
						lblUpgradingFinishCost.GetComponent<UISysFontLabel>().MakePixelPerfect();
                    }
                    else if(curBdInfoUI == BdInfoType.CureReady)
                    {
                    }
                    else if(curBdInfoUI == BdInfoType.MakeReady)
                    {
                    }
                    else if(curBdInfoUI == BdInfoType.Making)
                    {
                        if(!panelMakingCost.active)panelMakingCost.SetActive(true);
                        lblMakingFinishCost.GetComponent<UISysFontLabel>().Text = Utility.GetMoneyFormatString(mapMgr.selectedBdInfo.GetInstantMakeStar());
						lblMakingFinishCost.GetComponent<UISysFontLabel>().MakePixelPerfect();
                    }
                    else if(curBdInfoUI == BdInfoType.Rewarding)
                    {
                        if(!panelRewardBdCost.active)panelRewardBdCost.SetActive(true);
                        lblRewardBdFinishCost.GetComponent<UISysFontLabel>().Text = Utility.GetMoneyFormatString(mapMgr.selectedBdInfo.GetInstantRewardStar());
						lblRewardBdFinishCost.GetComponent<UISysFontLabel>().MakePixelPerfect();
                        // A rewardType of 0 shows the gold icon; any other value shows the exp
                        // icon instead.
                        if(mapMgr.selectedBdInfo.refBd.rewardType == 0)
                        {
                            sprRewardGoldIcon.SetActive(true);
                            sprRewardExpIcon.SetActive(false);
                        }
                        else
                        {
                            sprRewardGoldIcon.SetActive(false);
                            sprRewardExpIcon.SetActive(true);
                        }
                    }
                    else if(curBdInfoUI == BdInfoType.TrainerReady)
                    {
                    }
                    else if(curBdInfoUI == BdInfoType.Training)
                    {
                        if(!panelTrainingCost.active)panelTrainingCost.SetActive(true);
                        int v = TrainerBdInfo.GetTrainingStarCost(curBdInfoTrainingUnit);
                        // The training cost comes from the static TrainerBdInfo method for
                        // curBdInfoTrainingUnit, not from the selected building as in the other
                        // branches.
                        lblTrainingFinishCost.GetComponent<UISysFontLabel>().Text = Utility.GetMoneyFormatString(TrainerBdInfo.GetTrainingStarCost(curBdInfoTrainingUnit));
						lblTrainingFinishCost.GetComponent<UISysFontLabel>().MakePixelPerfect();
                    }
                    else if(curBdInfoUI == BdInfoType.Dungeon)
                    {
                    	
                    }
                    else if(curBdInfoUI == BdInfoType.ItemUpgrade)
                    {
                    	 
                    }
                }
                break;
            case MapUIMod.AllHide : break;               
        }
        
        // UpdateUI runs every frame whatever the mode, after the mode-specific work.
        UpdateUI();
        
        // The building-install sound is stopped on every frame spent outside the BdInfo mode.
        if(curMapUIMod != MapUIMod.BdInfo)
        {
            StopSound(MapSound.BD_INSTALL);
        }
        
        // Escape is ignored entirely while CheckNet reports true or a network load is in progress.
        if(!NetworkManager.CheckNet() && !NetLoad.isNetLoad)
        {
            if(Input.GetKeyDown(KeyCode.Escape))
            {
                // Escape is handled only when no menu view is open.
                if(curMenuView == null)
                {
					// isEndAsk is set when the end-game prompt is shown. While it stays set,
					// Escape only cancels an open select popup.
					if(!isEndAsk){     
	                    // On each Escape press, these AppGlobals values are logged before any of
	                    // the guards below.
	                    Debug.Log("HUB_USER_ID=");
	            	 	Debug.Log(AppGlobals.HUB_USER_ID);
	            	 	Debug.Log("USER_CODE=");
	            	 	Debug.Log(AppGlobals.USER_CODE);
	            	 	Debug.Log("FRIEND_TABLE_ID=");
	            	 	Debug.Log(AppGlobals.FRIEND_TABLE_ID);
	            	 	Debug.Log("DID=");
	            	 	Debug.Log(AppGlobals.DID);
	            	 	Debug.Log("MAC_ADDRESS=");
	            	 	Debug.Log(AppGlobals.MAC_ADDRESS);
	            	 	if(!UserData.Instance.tutorialCompleted)return;
	                    if(NetworkManager.CheckNet())
	                    {
	                        return;
	                    }
	                    if(NetLoad.isNetLoad)
	                    {
	                        return;
	                    }
	                    // An open alert popup is closed as if its OK button were pressed, and an
	                    // open select popup as if Cancel were pressed. Either one uses up the key
	                    // press.
	                    if(GameObject.Find( "PopupAlert(Clone)" ) != null)
	                    {
	                        PopupAlertBtnClicked(Utility.FindGameObject(GameObject.Find("PopupAlert(Clone)"),"BtnOk"));
	                        return;
	                    }
	                    if(GameObject.Find( "PopupSelect(Clone)" ) != null)
	                    {
	                        PopupSelectBtnClicked(Utility.FindGameObject(GameObject.Find("PopupSelect(Clone)"),"BtnCancel"));
	                        return;
	                    }
	                    // Escape does nothing until save data has loaded and the command center
	                    // exists.
	                    if(!UserData.Instance.saveDataLoadCompleted)return;
	                    if(!MapManager.commandCenterBuilt)return;
	                    // In edit mode, Escape only leaves edit mode.
	                    if(isEditMode)
	                    {
	                        ExitEditMode();
	                        return;
	                    }
	                    // If any of these named windows is open, the press is ignored. Which
	                    // user-info window is checked depends on whether another user's map is
	                    // being visited.
	                    if(GameObject.Find( "MainReward" ) != null)     return;
	                    if(GameObject.Find( "QuestMenu" ) != null)     return;
	                    if(GameObject.Find( "HeroEffectCard(Clone)" ) != null)     return;
	                    if(UserData.Instance.isVisit)
	                    {
	                        if(GameObject.Find( "MainFriendInfo" ) != null)     return;
	                    }
	                    else
	                    {
	                        if(GameObject.Find( "MainUserInfo" ) != null)     return;
	                    }
	                    if(GameObject.Find( "ProductPopup" ) != null)     return;
						if(GameObject.Find( "PakageEventPop" ) != null) return;
	                    if(GameObject.Find( "NoticePop" ) != null)     return;
						if(GameObject.Find( "ResetPop(Clone)" ) != null) return; // 리셋 UI떠있을때
						if(GameObject.Find( "MainMessage") != null) return; // 우편함 팝업 실행중일때
						if(GameObject.Find( "DailyPop") != null) return;
	                    
	                    // Once every guard has passed, the action depends on the current mode.
	                    // EditMode has no case here because it was handled above.
	                    switch(curMapUIMod)
	                    {
	                        case MapUIMod.MainMenu:
	                            
	                            if(UserData.Instance.tutorialCompleted)
	                            {
	                                // While visiting, the prompt asks to return home. On the
	                                // player's own map it asks to end the game and sets isEndAsk.
	                                // Map touch is turned off while either prompt is shown.
	                                if(UserData.Instance.isVisit)
	                                {
	                                    Strings.ShowPopupSelectMsg(gameObject, MsgId.MsgAskReturnHome);
	                                }
	                                else
	                                {
	                                    isEndAsk = true;
	                                    Strings.ShowPopupSelectMsg(gameObject, MsgId.MsgEndGame);
	                                }
	                                MapManager.isMapTouchActive = false;
	                            }
	                            break;
                            
	                        case MapUIMod.BuildMenu:
	                            // In the build menu, Escape cancels the build; in BdInfo it closes
	                            // the info panel.
	                            BuildCancelBtnClicked();
	                            break;
                            
	                        case MapUIMod.SelectMenu : break;
                            
	                        case MapUIMod.BdInfo:
	                            BdInfoCloseClicked();
	                            break;
                            
	                        case MapUIMod.AllHide : break;
	                    }
					}
					else{
                    	// While the end-game question is pending, Escape cancels its select popup
                    	// if one is present.
                    	if(GameObject.Find( "PopupSelect(Clone)" ) != null)
                    	{
                       		PopupSelectBtnClicked(Utility.FindGameObject(GameObject.Find("PopupSelect(Clone)"),"BtnCancel"));
                    	}
					}
                }
            }
        }
    }
    
    void OnDestroy()
    {
        // Drops the references the component holds to its UI objects and helpers when it is
        // destroyed.
        panelPostQuestTopR = null;
		btnPost = null;
		sprPostNew = null;
		btnHub = null;
		
		panelProfileBot = null;
		btnProfile = null;
		strProfilePhoto = null;
		lblLevel = null;
		
		panelFriendBot = null;
		btnSocialCare = null;
		btnSocialSupport = null;
		btnSocialSteal = null;
		sprSocialCareNum = null;
		sprSocialSupportNum = null;
		sprSocialStealNum = null;
		
		panelFriendMainCmdBot = null;
		rootFriendSubMenu = null;
	    btnFriendSubMenuHome = null;
	    btnFriendSubMenuSocial = null;
	    btnFriendSubMenuOption = null;
	    sprFriendSubMenuHomeOff = null;
	    sprFriendSubMenuSocialOff = null;
	    sprFriendSubMenuOptionOff = null;
		
		panelUserInfoBot = null;
		progExp = null;
		lblStar = null;
		lblGold = null;
		lblPotion = null;
		
		panelMainCmdBot = null;
		rootSubMenu = null;
	    btnSubMenuVillage = null;
	    btnSubMenuHero = null;
	    btnSubMenuSocial = null;
	    btnSubMenuEtc = null;
	    sprSubMenuVillageOff = null;
	    sprSubMenuHeroOff = null;
	    sprSubMenuSocialOff = null;
	    sprSubMenuEtcOff = null;
	    
	    rootSubVillageMenu = null;
	    btnSubVillageBuild = null;
	    btnSubVillageDeco = null;
	    btnSubVillageEdit = null;
	    
	    rootSubHeroMenu = null;
	    btnSubHeroHeroes = null;
	    btnSubHeroScout = null;
	    btnSubHeroCombine = null;
	    btnSubHeroItem = null;
	    btnSubHeroSoldier = null;
	    
	    rootSubSocialMenu = null;
	    btnSubSocialFriend = null;
	    btnSubSocialAttack = null;
	    
	    rootSubEtcMenu = null;
	    btnSubEtcStarshop = null;
	    btnSubEtcAchivement = null;
	    btnSubEtcSetup = null;      
		
		panelBdInfo = null;
		btnEmptyAreaBdInfo = null;
		
		panelConstructingCtrl = null;
		lblBdName = null;
	    btnConstructFinishNow = null;
	    btnConstructCancel = null;
	    lblBdComent = null;
	    lblConstructTimeNum = null;
	    lblConstructProgress = null;
	    progConstructTime = null;
	    panelConstructCost = null;
	    lblConstructFinishCost = null;
		sprConstructBdIcon = null;
		
		panelUpgradingCtrl = null;
	    btnUpgradingFinishNow = null;
	    btnUpgradingCancel = null;
	    lblUpgradingChangeLv = null;
	    lblUpgradingTimeNum = null;
	    lblUpgradingProgress = null;
	    progUpgradingTime = null;
	    panelUpgradingCost = null;
	    lblUpgradingFinishCost = null;
		sprUpgradeBdIcon = null;
		
		panelMakingCtrl = null;
	    btnMakingFinishNow = null;
	    btnMakingCancel = null;
	    lblMakingItemName = null;
	    lblMakingTimeNum = null;
	    lblMakingProgress = null;
	    progMakingTime = null;
		sprWorkItem = null;
	    panelMakingCost = null;
	    lblMakingFinishCost = null;
		
		panelTrainingCtrl = null;
	    btnTrainingFinishNow = null;
	    btnTrainingCancel = null;
	    lblTrainingItemName = null;
	    lblTrainingTimeNum = null;
	    lblTrainingProgress = null;
	    progTrainingTime = null;
		sprTrainer = null;
	    panelTrainingCost = null;
	    lblTrainingFinishCost = null;
		
		panelRewardingCtrl = null;
	    btnRewardFinishNow = null;
	    btnRewardBdRemove = null;
	    lblRewardType = null;
	    lblRewardTimeNum = null;
	    lblRewardProgress = null;
	    progRewardTime = null;
	    panelRewardBdCost = null;
	    lblRewardBdFinishCost = null;
		sprRewardGoldIcon = null;
		sprRewardExpIcon = null;
	
		popupChecker = null;
		
		panelBdBuild = null;
		btnBdBuild = null;
		btnBdRotate = null;
		btnBdRemove = null;
	
		sprBdBuildBg = null;
		sprBdRotateBg = null;
		sprBdRemoveBg = null;
		
		btnEmptyArea = null;
	
		
		ancLeft = null;
		panelLeftQuest = null;
		panelLeftQuestScroll = null;
		panelLeftQuestScrollGrid = null;
		btnQuest = null;
		
		panelLeftMultyMake = null;
	    panelLeftMMakeBase = null;
	    btnMMakeHarvest = null;
	    lblMMakeHarvest = null;
	    btnMMakeBdselect = null;
	    lblMMakeBdselect = null;
	    btnMMakeMakeSelect = null;
	    lblMMakeMakeSelect = null;
	    lblBdEA = null;
	    panelLeftMMakeBdSelect = null;
	    btnBdselectFarm = null;
	    btnBdselectLumberyard = null;
	    btnBdselectRanch = null;
	    btnBdselectMine = null;
	    
	    lblBdselectFarm = null;
	    lblBdselectLumberyard = null;
	    lblBdselectRanch = null;
	    lblBdselectMine = null;
		
		panelLeftHammerBtn = null;
	    btnHammer = null;
	    
	    panelSimpleNotice = null;
	    lblSimpleNotice = null;
	    
	    ancEdit = null;
	    
	    panelCostUp = null;
	    
	    mapMgr = null;
	    curMenuView = null;
	    curBdInfoTrainingUnit = null;
	    
	    
	    mapSound = null;
	    mopubModule = null;
	    tabjoyModule = null;
		inAppModule = null;
	    mapThumbnail = null;
	    
	    noticePop = null;

        btnIconSubMenuHero = null;
        btnIconSubMenuSocial = null;
        btnIconSubMenuEtc = null;
        btnIconSubHeroHeroes = null;
        btnIconSubHeroScout = null;
        btnIconSubHeroCombine = null;
        btnIconSubHeroItem = null;
        btnIconSubHeroSoldier = null;
        btnIconSubSocialAttack = null;
        btnIconSubEtcStarshop = null;
        
        // sb is emptied before it is released; UpdateUI would fail on a null sb if it ran
        // afterwards.
        if (sb != null) 
        {
			sb.Remove(0, sb.Length);
		}
		sb = null;
        
        // A full garbage collection is forced after the references are dropped.
        GC.Collect();
    }
    
    /// <summary>
    /// Called from Update every frame. The old* fields cache the last values shown, so most labels
    /// are rewritten only when their value changes.
    /// </summary>
    public void UpdateUI()
    {
        // The experience ratio is pushed on every call without any change check.
        ExpValueChanged(UserData.Instance.userExp / UserData.Instance.UserGetExpMax());
        
        // When gold changes, changedGoldA and changedGoldB are cached in olda1 and oldb1 along
        // with oldGold, for the comparison at the end of this method.
        if(UserData.Instance.changedUserGold != oldGold)
        {
            lblGold.GetComponent<UILabel>().text = Utility.GetMoneyFormatString(UserData.Instance.changedUserGold);
            oldGold = UserData.Instance.changedUserGold;
            olda1 = UserData.Instance.changedGoldA;
            oldb1 = UserData.Instance.changedGoldB;
        }
        
        // The star label follows the same pattern, caching changedStarA and changedStarB in olda2
        // and oldb2.
        if(UserData.Instance.changedUserStar != oldStar)
        {
            lblStar.GetComponent<UILabel>().text = Utility.GetMoneyFormatString(UserData.Instance.changedUserStar);
            oldStar = UserData.Instance.changedUserStar;
            olda2 = UserData.Instance.changedStarA;
            oldb2 = UserData.Instance.changedStarB;
        }

        // While visiting, the level label is rebuilt on every call from the visited user's level,
        // with no cache.
        if(UserData.Instance.isVisit)
        {
            // sb is shared across labels, so it is cleared before each format; without this, the
            // text from earlier calls would build up.
            sb.Remove(0, sb.Length);
			lblLevel.GetComponent<UILabel>().text = sb.AppendFormat("Lv.{0}", UserData.Instance.selectedVisitUser.userLevel).ToString();
        }
        else
        {
            if(UserData.Instance.changedUserLevel != oldUserLevel)
            {
	            sb.Remove(0, sb.Length);
				lblLevel.GetComponent<UILabel>().text = sb.AppendFormat("Lv.{0}", UserData.Instance.getUserLevel()).ToString();
				
				oldUserLevel = UserData.Instance.getUserLevel();
            }
        }

        if(UserData.Instance.changedUserPotion != oldUserPotion)
        {
			sb.Remove(0, sb.Length);
			// The potion label is written as "/" followed by the potion value.
			lblPotion.GetComponent<UILabel>().text = sb.AppendFormat("/{0}", UserData.Instance.getUserPotion()).ToString();
            oldUserPotion = UserData.Instance.getUserPotion();
        }

		// A pending quest refresh opens the quest slide only when it is not already the top-left
		// mode and the quest is not opened. If the main-menu and no-popup conditions below fail,
		// the flag stays set and the check repeats next frame.
		if (AppGlobals.isQuestRefresh) 
		{
			if (topLeftSlideMode != CodeDefine.TOPLEFTUI_QUEST && !isQuestOpened) 
			{
                // This condition guards the following if statement, which has no braces of its
                // own.
                if (curMenuView == null && curMapUIMod == MapUIMod.MainMenu)
				if (UnityEngine.GameObject.Find("QuestMenu") == null && UnityEngine.GameObject.Find("MainReward") == null
					&& UnityEngine.GameObject.Find("PopupSelect(Clone)") == null 
					&& UnityEngine.GameObject.Find( "PopupAlert(Clone)" ) == null
					&& noticePop == null) 
				{
					LeftQuestIconRefresh();
                    if (UserData.Instance.questChanged)
                        UserData.Instance.questChanged = false;
					// The quest panel is slid open after the icons are refreshed, and then the
					// refresh flag and the target quest list are cleared.
					QuestSlideClicked();
					
					AppGlobals.isQuestRefresh = false;
					AppGlobals.targetQuests.Clear();
				}
			} else {
				// When the quest slide is already showing or the quest is opened, the icons are
				// refreshed and the flag is cleared without sliding.
				LeftQuestIconRefresh();
                if (UserData.Instance.questChanged)
                    UserData.Instance.questChanged = false;
				
				AppGlobals.isQuestRefresh = false;
				AppGlobals.targetQuests.Clear();
			}
		} else if (UserData.Instance.questChanged) {
            LeftQuestIconRefresh();
            UserData.Instance.questChanged = false;
		}
		
		// Compares the cached gold and star values with olda1, oldb1, olda2 and oldb2. Example:
		// oldGold 5000, olda1 1000 and oldb1 3000 give a difference of 4000, which is more than
		// 3000, so the alert is raised. A gold difference over 1000000 or a star difference over
		// 10000 raises it on its own.
		if (oldGold != olda1 || oldStar != olda2) {
			bool isDebugRefresh = false;
			if ((oldGold - olda1) > oldb1) {
				isDebugRefresh = true;
			}
			if ((oldGold - olda1) > 1000000) {
				isDebugRefresh = true;
			}
			if ((oldStar - olda2) > oldb2) {
				isDebugRefresh = true;
			}
			if ((oldStar - olda2) > 10000) {
				isDebugRefresh = true;
			}
			
			if (isDebugRefresh) {
				GameObject popup = UnityEngine.GameObject.Find( "PopupAlert(Clone)" );
		        // The alert is shown only when no alert popup is open, so repeated frames do not
		        // stack popups.
		        if (popup == null) {
                    sb.Remove(0, sb.Length);
		            string body = Strings.InitString(MsgId.MsgLoginQuitCmd001End);
					// The message text is the first '|'-separated segment of the
					// MsgLoginQuitCmd001End string, passed as free text through MsgFreeMsg.
					string[] bodys = body.Split('|');
					sb.Append(bodys[0].ToString());
					string bbd = sb.ToString();
					sb.Remove(0, sb.Length);
					sb.Append(bbd);
		            Strings.ShowPopupAlertMsg(gameObject, MsgId.MsgFreeMsg, sb);
		        }
			}
		}
    }
}
