/*
 * Drives the trainer building's menu. Awake wires the close, sort-tab and data-tab buttons to
 * methods on this object by name, and fills the gold, star and upgrade labels. SetView then spawns
 * a hero or soldier list panel beside the menu. A list click checks level limits, stores the
 * chosen unit with its time and gold in fields, and opens a trainer popup; StartTraining later
 * reads those fields, so a list click must come first. Confirmation popups come back through
 * PopupSelectBtnClicked, and Update mirrors currency changes and maps the hardware back key onto
 * whichever layer is on top.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class TrainerMenuManager : MonoBehaviour
{
	/// <summary>
	/// Chooses which list panel SetView builds, and which branch the back key and MenuCloseClicked
	/// follow.
	/// </summary>
	public enum ViewMode : int {
		Hero,
		Soldier,
	}

    /// <summary>
    /// Scene references found by child name in Awake and used later without null checks, so each
    /// named child must exist under this object.
    /// </summary>
    GameObject panelMenu;
    GameObject panelHeroSortTab;
    GameObject sprGradeArrow, sprLevelArrow;
	/// <summary>
	/// Created on first use by SetView from town prefabs. They stay null until the matching view is
	/// first shown, and the back-key code checks for that.
	/// </summary>
	Transform panelUnitHero;
	Transform panelUnitSoldier;
    GameObject lblGold, lblStar;

    /// <summary>
    /// Its active state tells MenuCloseClicked whether a single hero's data is open (step back to
    /// the list) or the list itself is shown (close the whole menu).
    /// </summary>
    public GameObject panelHeroDataTab;
	GameObject sprStatusArrow, sprItemArrow, sprSkillArrow;

	ViewMode selectedView = ViewMode.Hero;

	public MapManager mapMgr;
	public MapUIManager mapUIMgr;
	public GameObject uiActionTarget = null;

    /// <summary>
    /// Index into UserData.Instance.myHeroes of the last hero clicked; PopupSelectBtnClicked reuses
    /// it after the in-use confirmation to retry the same hero.
    /// </summary>
    int selectIndex;
	/// <summary>
	/// Shared builder for label text and popup arguments; each use clears it first with Remove so
	/// earlier text does not carry over.
	/// </summary>
	StringBuilder sb = new StringBuilder();

    /// <summary>
    /// Last gold and star values written to the labels. Update rewrites a label only when
    /// UserData's changed value differs, and both start at 0, so a changed value of 0 leaves the
    /// Awake text in place.
    /// </summary>
    int oldGold;
    int oldStar;

    /// <summary>
    /// Set together by a list click and consumed by StartTraining. trainingTime is in seconds, and
    /// trainingGold already includes the building discount (and the halving for soldiers).
    /// </summary>
    CharacterData trainingUnit;
    float trainingTime;
    int trainingGold;


	/// <summary>
	/// Drops every reference and empties the builder, then asks Unity to unload assets that are no
	/// longer referenced and forces a garbage collection, so that assets used only by this menu can
	/// be released.
	/// </summary>
	void OnDestroy ()
	{
		panelMenu = null;
		panelHeroSortTab = null;
		sprGradeArrow = null;
		sprLevelArrow = null;
		panelUnitHero = null;
		panelUnitSoldier = null;
		lblGold = null;
		lblStar = null;
		panelHeroDataTab = null;
		sprStatusArrow = null;
		sprItemArrow = null;
		sprSkillArrow = null;
		mapMgr = null;
		mapUIMgr = null;
		uiActionTarget = null;
		
		if (sb != null) {
			sb.Remove(0, sb.Length);
		}
		sb = null;
		
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}

	// Use this for initialization
	void Awake()
	{
		// Both managers are looked up by exact scene object name; if either object is missing,
		// GetComponent on the null result throws before any button is wired.
		mapMgr = GameObject.Find("Map Manager").GetComponent<MapManager>();
		mapUIMgr = GameObject.Find("Map Main UI").GetComponent<MapUIManager>();

		panelMenu = Utility.FindGameObject(gameObject, "MenuPanel");
		lblGold = Utility.FindGameObject(panelMenu, "LblGold");
		lblStar = Utility.FindGameObject(panelMenu, "LblStar");

		GameObject anchorBottom = Utility.FindGameObject(gameObject, "AnchorBottom");
		
		panelHeroSortTab = Utility.FindGameObject(anchorBottom, "HeroSortTabPanel");
		sprGradeArrow = Utility.FindGameObject(panelHeroSortTab, "Tab1GradeArrow");
		sprLevelArrow = Utility.FindGameObject(panelHeroSortTab, "Tab2LevelArrow");

		panelHeroDataTab = Utility.FindGameObject(anchorBottom, "HeroDataTabPanel");
		sprStatusArrow = Utility.FindGameObject(panelHeroDataTab, "Tab1StatusArrow");
		sprItemArrow = Utility.FindGameObject(panelHeroDataTab, "Tab2ItemArrow");
		sprSkillArrow = Utility.FindGameObject(panelHeroDataTab, "Tab3SkillArrow");
		
		// UIButtonMessage calls functionName on target when its button is pressed, so each string
		// below must match a method name in this class exactly. The two sort tabs share one
		// handler, as do the three data tabs, and each handler tells its buttons apart by
		// sender.name.
		UIButtonMessage uibtnMsg;
		
		// Close Button
		GameObject go = Utility.FindGameObject(panelMenu, "BtnClose");
		uibtnMsg = go.GetComponent<UIButtonMessage>();
		uibtnMsg.target = gameObject;
		uibtnMsg.functionName = "MenuCloseClicked";
        
		// Hero Sort Tab
		go = Utility.FindGameObject(panelHeroSortTab, "Tab1Grade");
		uibtnMsg = go.GetComponent<UIButtonMessage>();
		uibtnMsg.target = gameObject;
		uibtnMsg.functionName = "TabHeroSortClicked";
		
		go = Utility.FindGameObject(panelHeroSortTab, "Tab2Level");
		uibtnMsg = go.GetComponent<UIButtonMessage>();
		uibtnMsg.target = gameObject;
		uibtnMsg.functionName = "TabHeroSortClicked";
		
		// Tab Hero Data
		go = Utility.FindGameObject(panelHeroDataTab, "Tab1Status");
		uibtnMsg = go.GetComponent<UIButtonMessage>();
		uibtnMsg.target = gameObject;
		uibtnMsg.functionName = "TabHeroDataMenuClicked";
		
		go = Utility.FindGameObject(panelHeroDataTab, "Tab2Item");
		uibtnMsg = go.GetComponent<UIButtonMessage>();
		uibtnMsg.target = gameObject;
		uibtnMsg.functionName = "TabHeroDataMenuClicked";
		
		go = Utility.FindGameObject(panelHeroDataTab, "Tab3Skill");
		uibtnMsg = go.GetComponent<UIButtonMessage>();
		uibtnMsg.target = gameObject;
		uibtnMsg.functionName = "TabHeroDataMenuClicked";
		
        // Initial text is the raw number; Update switches to Utility.GetMoneyFormatString once a
        // changed value differs from the stored old value.
        lblGold.GetComponent<UILabel>().text = UserData.Instance.getUserGold() + string.Empty;
        lblStar.GetComponent<UILabel>().text = UserData.Instance.getUserStar() + string.Empty;
						
		GameObject btnBdUpgrade = Utility.FindGameObject(panelMenu, "BtnUpgrade");
		GameObject lblBdName = Utility.FindGameObject(panelMenu, "LblBdName");
		GameObject lblUpgGold = Utility.FindGameObject(panelMenu, "LblUpgGold");

		// Upgrade is offered while bdLevel is at most upgradeMaxTimes. For example, with
		// upgradeMaxTimes 4, levels 1 to 4 show the button, and level 5 hides it along with the
		// cost box, gold icon and cost label.
		if (mapMgr.selectedBdInfo.bdLevel < (mapMgr.selectedBdInfo.refBd.upgradeMaxTimes + 1)) {
			uibtnMsg = btnBdUpgrade.GetComponent<UIButtonMessage>();
			uibtnMsg.target = gameObject;
			uibtnMsg.functionName = "BdUpgradeClicked";				

			sb.Remove(0, sb.Length);
			// The display name comes from the building table, indexed through the English key,
			// giving text of the form "LV.2 " followed by that name.
			lblBdName.GetComponent<UISysFontLabel>().Text = sb.AppendFormat("LV.{0} {1}",
					mapMgr.selectedBdInfo.bdLevel, 
					Xmls.Instance.buildings[Xmls.Instance.GetBdArrayIndex(mapMgr.selectedBdInfo.refBd.bdNameEng)].bdName).ToString();
							
			lblBdName.GetComponent<UISysFontLabel>().MakePixelPerfect();

			lblUpgGold.GetComponent<UILabel>().text = Utility.GetMoneyFormatString(mapMgr.selectedBdInfo.GetUpgradeGold());
		}
		else {
			btnBdUpgrade.SetActive(false);

			GameObject sprUpgCostBox = Utility.FindGameObject(panelMenu, "SprUpgCostBox");
			sprUpgCostBox.SetActive(false);

			GameObject sprUpgGoldIcon = Utility.FindGameObject(panelMenu, "SprUpgGoldIcon");
			sprUpgGoldIcon.SetActive(false);
			
			lblUpgGold.SetActive(false);
		}
		
	}

	// Use this for initialization
	void Start ()
	{
		// Lights the grade arrow to match the grade sort that SetView requests for the hero list.
		sprGradeArrow.SetActive(true);
		sprLevelArrow.SetActive(false);
	}

	// Update is called once per frame
	void Update ()
	{
        // Polls UserData every frame rather than waiting for a change event.
        if (UserData.Instance.changedUserGold != oldGold)
        {
            lblGold.GetComponent<UILabel>().text = Utility.GetMoneyFormatString(UserData.Instance.changedUserGold);
            oldGold = UserData.Instance.changedUserGold;
        }

        if (UserData.Instance.changedUserStar != oldStar)
        {
            lblStar.GetComponent<UILabel>().text = Utility.GetMoneyFormatString(UserData.Instance.changedUserStar);
            oldStar = UserData.Instance.changedUserStar;
        }

		// The back key is handled only while NetworkManager.CheckNet() returns false and no
		// network load is in progress.
		if (!NetworkManager.CheckNet() && !NetLoad.isNetLoad)
        {
	        // Hardware Back Button
	        if (Input.GetKeyDown(KeyCode.Escape))
	        {
				// Popups are found by their clone names. A select popup aimed at this menu is
				// cancelled, and one with no target swallows the key. One aimed at another object
				// falls through to the alert and panel checks below.
				GameObject popupPrefab = GameObject.Find("PopupSelect(Clone)");
				GameObject popupPanelObj = null;
				if (popupPrefab != null)
				{
					popupPanelObj = Utility.FindGameObject(popupPrefab, "PopupPanel");
				}
				
				if (popupPanelObj != null) {
					PopupSelectManager pmanager = popupPanelObj.GetComponent<PopupSelectManager>();
					if (pmanager.target == null) {
						return;
					}
					else if (pmanager.target.name == "TrainerMenu") {
						GameObject btnObj = Utility.FindGameObject(popupPanelObj, "BtnCancel");
						PopupSelectBtnClicked(btnObj);
						return;
					}
				}

				// Alerts follow the same order: one owned by this menu is dismissed through its OK
				// button.
				GameObject alertPrefab = GameObject.Find("PopupAlert(Clone)");
				GameObject alertPanelObj = null;
				if (alertPrefab != null)
				{
					alertPanelObj = Utility.FindGameObject(alertPrefab, "PopupPanel");
				}
				
				if (alertPanelObj != null) {
					PopupAlertManager pmanager = alertPanelObj.GetComponent<PopupAlertManager>();
					if (pmanager.target == null) {
						return;
					}
					else if (pmanager.target.name == "TrainerMenu") {
						GameObject btnObj = Utility.FindGameObject(alertPanelObj, "BtnOk");
						PopupAlertBtnClicked(btnObj);
						return;
					}
				}

	        	// While a reward screen or the trainer popup is open, the key does nothing, so the
	        	// trainer popup cannot be closed from here.
	        	if (GameObject.Find ("MainReward") != null) {
	        		return;
				}
				
	        	if (GameObject.Find ("TrainerPopup(Clone)") != null) {
	        		return;
	        	}

	        	// In hero view the key unwinds one layer at a time. A popup left open for another
	        	// target goes to the hero panel's own handlers. Otherwise sale mode closes, or an
	        	// open item list or skill info is hidden, and only if none of these applies is
	        	// MenuCloseClicked called, which first steps back from hero data to the list.
	        	if (selectedView == ViewMode.Hero)
	        	{
					if (panelUnitHero != null)
					{
	                	UnitMenuHeroManager uiMgr = panelUnitHero.GetComponent<UnitMenuHeroManager>();

						if (alertPanelObj != null) {
							PopupAlertManager pmanager = alertPanelObj.GetComponent<PopupAlertManager>();
							uiMgr.PopupAlertBtnClicked(Utility.FindGameObject(alertPanelObj, "BtnOk"));
							return;
						}

						if (popupPanelObj != null) {
							PopupSelectManager pmanager = popupPanelObj.GetComponent<PopupSelectManager>();
							uiMgr.PopupSelectBtnClicked(Utility.FindGameObject(popupPanelObj, "BtnCancel"));
							return;
						}
	                	
						if (uiMgr.heroUIMod == UnitMenuHeroManager.HeroUIMod.ListSelect && uiMgr.isHeroSaleMode)
		   				{
		   					uiMgr.CloseSaleMode();
		   					return;
						}

						if (uiMgr.selectedTabView == UnitMenuHeroManager.TabView.Status) {
							MenuCloseClicked();
						}
						else if (uiMgr.selectedTabView == UnitMenuHeroManager.TabView.Item) {
							if (uiMgr.IsHeroItemList()) {
								uiMgr.HidePopupItemList();
		           			}
							else {
								MenuCloseClicked();
							}
						}
						else {
							if (uiMgr.IsHeroSkillInfo()) {
								uiMgr.HidePopupSkillInfo();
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
				else {
					// Soldier view has no tab layers. Without a soldier panel the key is ignored;
					// otherwise remaining popups go to the soldier panel and the menu closes.
					if (panelUnitSoldier == null) {
						return;
					}

					if (alertPanelObj != null) {
						PopupAlertManager pmanager = alertPanelObj.GetComponent<PopupAlertManager>();
						UnitMenuSoldierManager uiMgr = panelUnitSoldier.GetComponent<UnitMenuSoldierManager>();
						uiMgr.PopupAlertBtnClicked(Utility.FindGameObject(alertPanelObj, "BtnOk"));
						return;
					}
					
					if (popupPanelObj != null) {
						PopupSelectManager pmanager = popupPanelObj.GetComponent<PopupSelectManager>();
						UnitMenuSoldierManager uiMgr = panelUnitSoldier.GetComponent<UnitMenuSoldierManager>();
						uiMgr.PopupSelectBtnClicked(Utility.FindGameObject(popupPanelObj, "BtnCancel"));
						return;
					}
					
					MenuCloseClicked();
				}
	        }
        }
	}

	/// <summary>
	/// Builds the panel on first use and otherwise reuses it. Either way it moves the panel to z -5
	/// and re-applies the view state, so calling SetView again returns the list to its starting
	/// mode.
	/// </summary>
	public void SetView(ViewMode viewId) {
		selectedView = viewId;
		switch (viewId) {
		case ViewMode.Hero:
			if (panelUnitHero == null) {
				GameObject go = Instantiate(Utility.GetTownPrefab("Unit/UnitMenuHero"), Vector3.zero, Quaternion.identity) as GameObject;
				panelUnitHero = go.transform;	
				// Parenting under the menu's parent, then setting local position and scale, places
				// the panel in the same UI space as the menu.
				panelUnitHero.parent = panelMenu.transform.parent;
				panelUnitHero.localPosition = new Vector3(0, 0, -5);
				panelUnitHero.localScale = new Vector3(1, 1, 1);
			}

			if (panelUnitHero != null) {
				panelUnitHero.transform.localPosition = new Vector3(0, 0, -5);
			}

			panelHeroSortTab.SetActive(true);
			panelHeroDataTab.SetActive(false);

			// Points the panel at this object as its action target, puts it in list-select mode
			// and fills it sorted by grade, matching the arrow that Start lights.
			UnitMenuHeroManager uiMgr = panelUnitHero.GetComponent<UnitMenuHeroManager>();

			uiMgr.heroUIActionTarget = this.gameObject;
			uiMgr.SetHeroUIMode(UnitMenuHeroManager.HeroUIMod.ListSelect);
			uiMgr.SetHeroList(UnitMenuHeroManager.SortType.NormalGrade);

			break;

		case ViewMode.Soldier:
			if (panelUnitSoldier == null) {
				GameObject go = Instantiate(Utility.GetTownPrefab("Unit/UnitMenuSoldier"), Vector3.zero, Quaternion.identity) as GameObject;
				panelUnitSoldier = go.transform;	
				panelUnitSoldier.parent = panelMenu.transform.parent;
				// Spawned at z -25, but the step below moves it to z -5, the same depth as the
				// hero panel.
				panelUnitSoldier.localPosition = new Vector3(0, 0, -25);
				panelUnitSoldier.localScale = new Vector3(1, 1, 1);
			}

			panelHeroSortTab.SetActive(false);
			panelHeroDataTab.SetActive(false);

			if (panelUnitSoldier != null) {
				panelUnitSoldier.transform.localPosition = new Vector3(0, 0, -5);
			}

			UnitMenuSoldierManager soldierUIMgr = panelUnitSoldier.GetComponent<UnitMenuSoldierManager>();

			soldierUIMgr.soldierUIActionTarget = this.gameObject;
			// Both tab bars stay hidden for soldiers, and the panel is put in Action mode.
			soldierUIMgr.soldierUIMod = UnitMenuSoldierManager.SoldierUIMod.Action;

			break;
		}
	}

	/// <summary>
	/// In hero view with hero data open, only steps back: resets to the Status tab, returns the
	/// panel to list-select and swaps the tab bars, leaving the menu open. Otherwise it destroys
	/// the unit panel and this menu, restores the map's main menu and removes the blur. It
	/// re-enables map touch only when neither tutorial field is set.
	/// </summary>
	void MenuCloseClicked()
    {
		mapUIMgr.PlaySound(MapSound.EFT_023_BRD_MOVE);

		if (selectedView == ViewMode.Hero) {
			if (panelUnitHero != null) {
				if (panelHeroDataTab.active) {
					GameObject uiHeroObj = Utility.FindGameObject(this.gameObject, "UnitMenuHero(Clone)");
					// Resetting to Status here means that reopening hero data starts on the Status
					// tab.
					SetHeroDataMenu(UnitMenuHeroManager.TabView.Status);
					UnitMenuHeroManager uiMgr = uiHeroObj.GetComponent<UnitMenuHeroManager>();
					uiMgr.SetHeroUIMode(UnitMenuHeroManager.HeroUIMod.ListSelect);
					panelHeroSortTab.SetActive(true);
					panelHeroDataTab.SetActive(false);
					return;
				}
				else {
					Destroy(panelUnitHero.gameObject);
				}
			}

			mapUIMgr.SetMapUIMod(MapUIManager.MapUIMod.MainMenu);
			mapUIMgr.BdInfoCloseClicked();

			if (mapMgr.tuto == null && mapMgr.tutoMgr == null) {
				MapManager.isMapTouchActive = true;
			}

			mapMgr.SetMapBlurEffect(false);

			Destroy(this.gameObject);
		}
		else {
			// Clears every soldier's isLevelup flag before the soldier view is torn down.
			for (int i=0; i<UserData.Instance.mySoldiers.Count; i++) {
				UserData.Instance.mySoldiers[i].isLevelup = false;
			}
			if (panelUnitSoldier != null) {
				Destroy(panelUnitSoldier.gameObject);
			}

			mapUIMgr.SetMapUIMod(MapUIManager.MapUIMod.MainMenu);
			mapUIMgr.BdInfoCloseClicked();

			if (mapMgr.tuto == null && mapMgr.tutoMgr == null) {
				MapManager.isMapTouchActive = true;
			}

			mapMgr.SetMapBlurEffect(false);

			Destroy(this.gameObject);
		}
	}

	/// <summary>
	/// Re-sorts only when the requested order differs from curListType, so a second tap on the
	/// active tab only moves the arrow and plays the sound.
	/// </summary>
	void TabHeroSortClicked(GameObject sender)
	{
        Debug.Log("---TabHeroSortClicked-trainer");
        if (sender.name == "Tab1Grade")
        {
            sprGradeArrow.SetActive(true);
            sprLevelArrow.SetActive(false);

            UnitMenuHeroManager uiMgr = panelUnitHero.GetComponent<UnitMenuHeroManager>();

			if (uiMgr.curListType != UnitMenuHeroManager.SortType.NormalGrade) {
				uiMgr.SetHeroList(UnitMenuHeroManager.SortType.NormalGrade);
			}
        }
        else
        {
            sprGradeArrow.SetActive(false);
            sprLevelArrow.SetActive(true);

            UnitMenuHeroManager uiMgr = panelUnitHero.GetComponent<UnitMenuHeroManager>();

			if (uiMgr.curListType != UnitMenuHeroManager.SortType.NormalLevel) {
	            uiMgr.SetHeroList(UnitMenuHeroManager.SortType.NormalLevel);
			}
        }

		mapUIMgr.PlaySound(MapSound.EFT_016_BUTTON);
	}

	/// <summary>
	/// A sender with any other name changes nothing but still plays the button sound.
	/// </summary>
	void TabHeroDataMenuClicked(GameObject sender)
	{
		mapUIMgr.PlaySound(MapSound.EFT_016_BUTTON);
		
		if (sender.name == "Tab1Status") {
			SetHeroDataMenu(UnitMenuHeroManager.TabView.Status);
		}
		else if (sender.name == "Tab2Item") {
			SetHeroDataMenu(UnitMenuHeroManager.TabView.Item);
		}
		else if (sender.name == "Tab3Skill") {
			SetHeroDataMenu(UnitMenuHeroManager.TabView.Skill);
		}
	}

	/// <summary>
	/// The tab is stored on the panel before SetTabView runs, and exactly one arrow is lit for the
	/// chosen tab.
	/// </summary>
	void SetHeroDataMenu(UnitMenuHeroManager.TabView tabId) {
		UnitMenuHeroManager uiMgr = panelUnitHero.GetComponent<UnitMenuHeroManager>();
		uiMgr.selectedTabView = tabId;

		if (tabId == UnitMenuHeroManager.TabView.Status) {
			sprStatusArrow.SetActive(true);
			sprItemArrow.SetActive(false);
			sprSkillArrow.SetActive(false);
		}
		else if (tabId == UnitMenuHeroManager.TabView.Item) {
			sprStatusArrow.SetActive(false);
			sprItemArrow.SetActive(true);
			sprSkillArrow.SetActive(false);
		}
		else if (tabId == UnitMenuHeroManager.TabView.Skill) {
			sprStatusArrow.SetActive(false);
			sprItemArrow.SetActive(false);
			sprSkillArrow.SetActive(true);
		}
		
		uiMgr.SetTabView(tabId);
	}

    /// <summary>
    /// Either path only opens a select popup; the gold is charged and the upgrade applied in
    /// PopupSelectBtnClicked when MsgBdUpgradeConfirm is accepted.
    /// </summary>
    void BdUpgradeClicked()
    {
        if (UserData.Instance.getUserGold() < mapMgr.selectedBdInfo.GetUpgradeGold())
        {
            Strings.ShowPopupSelectMsg(gameObject, MsgId.MsgNoGold);
        }
        else
        {
			sb.Remove(0, sb.Length);
			// Popup arguments are joined with '|' as name, current level and next level; for
			// example, a level-2 building gives the name followed by "|2|3".
			sb.Append(mapMgr.selectedBdInfo.refBd.bdName).Append("|")
				.Append(mapMgr.selectedBdInfo.bdLevel).Append("|")
				.Append(mapMgr.selectedBdInfo.bdLevel + 1);
			
			Strings.ShowPopupSelectMsg(gameObject, MsgId.MsgBdUpgradeConfirm, sb);
        }
    }

    /// <summary>
    /// Checks in order: the hero must be below the user's level, then below
    /// CharacterData.HERO_MAX_EXP, then free of a battle position. A hero in use gets a
    /// confirmation popup instead, and only a free hero fills the training fields and opens the
    /// trainer popup.
    /// </summary>
    public void HeroListClicked(int index)
    {
        Debug.Log("Trainer HeroListClicked");
        selectIndex = index;

        // For example, user level 10 rejects a level-10 hero but lets a level-9 hero through to
        // the next check.
        if (UserData.Instance.getUserLevel() <= UserData.Instance.myHeroes[index].level)
        {
            Strings.ShowPopupAlertMsg(gameObject, MsgId.MsgTrainingLimitLevel);
			mapUIMgr.PlaySound(MapSound.EFT_018_ERROR);
		}
        else if (CharacterData.HERO_MAX_EXP <= UserData.Instance.myHeroes[index].level)
        {
            Strings.ShowPopupAlertMsg(gameObject, MsgId.MsgMaxLevel);
			mapUIMgr.PlaySound(MapSound.EFT_018_ERROR);
		}
        else
        {
            if (UserData.Instance.myHeroes[index].usedType != CodeDefine.BTLPOS_NONE)
            {
                Strings.ShowPopupSelectMsg(gameObject, MsgId.MsgUsedHeroTraininig);
				mapUIMgr.PlaySound(MapSound.EFT_016_BUTTON);
			}
            else
            {
                trainingUnit = UserData.Instance.myHeroes[index];
                trainingTime = GetTrainingTime(UserData.Instance.myHeroes[index].level);
                trainingGold = GetTrainingGold(UserData.Instance.myHeroes[index].level);
                CreateTrainerPopup(Xmls.Instance.heroNames[UserData.Instance.myHeroes[index].nameId].name, 
                                    UserData.Instance.myHeroes[index].level,
                                    trainingTime,
                                    trainingGold);
                mapUIMgr.PlaySound(MapSound.EFT_016_BUTTON);
            }
        }
    }

    /// <summary>
    /// Same level checks as for heroes, against BOT_MAX_EXP, but with no battle-position step.
    /// </summary>
    public void SoldierPlusClicked(int index)
    {
        Debug.Log("Trainer SoldierPlusClicked");

        if (UserData.Instance.getUserLevel() <= UserData.Instance.mySoldiers[index].level)
        {
            Strings.ShowPopupAlertMsg(gameObject, MsgId.MsgTrainingLimitLevel);
			mapUIMgr.PlaySound(MapSound.EFT_018_ERROR);
		}
        else if (CharacterData.BOT_MAX_EXP <= UserData.Instance.mySoldiers[index].level)
        {
            Strings.ShowPopupAlertMsg(gameObject, MsgId.MsgMaxLevel);
			mapUIMgr.PlaySound(MapSound.EFT_018_ERROR);
		}
        else
        {
            trainingUnit = UserData.Instance.mySoldiers[index];
            trainingTime = GetTrainingTime(UserData.Instance.mySoldiers[index].level);
            // Soldiers pay half the hero price by integer division; for example, a level-20 unit
            // in a level-2 building costs 1960 as a hero and 980 as a soldier.
            trainingGold = GetTrainingGold(UserData.Instance.mySoldiers[index].level) / 2;
            CreateTrainerPopup(Xmls.Instance.soldierNames[UserData.Instance.mySoldiers[index].nameId].name, 
                                UserData.Instance.mySoldiers[index].level,
                                trainingTime,
                                trainingGold);
            mapUIMgr.PlaySound(MapSound.EFT_016_BUTTON);
        }
    }

    /// <summary>
    /// The popup receives this object and display values only; the unit, time and gold it shows
    /// stay in this menu's fields for StartTraining.
    /// </summary>
    public void CreateTrainerPopup(string char_name, int base_lv, float time, int cost)
    {
        GameObject Prefab = Instantiate(Utility.GetTownPrefab("Trainer/TrainerPopup")) as GameObject;
        Transform trainerPopup = Prefab.transform;
        TrainerPopup popup = Utility.FindGameObject(trainerPopup.gameObject, "PopupPanel").GetComponent<TrainerPopup>();
        popup.SetData(this.gameObject, char_name, base_lv, time, cost);
    }

    /// <summary>
    /// Training hours per level band; for example, level 12 falls in the 11 to 15 band and gives 6.
    /// Any level above 49 gives 52, and any level at or below 5, including zero or negative, gives
    /// 2.
    /// </summary>
    public float ReturnTrainingValue(int char_lv)
    {
        if (char_lv <= 5)
            return 2;
        else if (char_lv <= 10)
            return 4;
        else if (char_lv <= 15)
            return 6;
        else if (char_lv <= 20)
            return 8;
        else if (char_lv <= 25)
            return 12;
        else if (char_lv <= 30)
            return 16;
        else if (char_lv <= 35)
            return 20;
        else if (char_lv <= 40)
            return 24;
        else if (char_lv <= 45)
            return 26;
        else if (char_lv <= 46)
            return 30;
        else if (char_lv <= 47)
            return 34;
        else if (char_lv <= 48)
            return 40;
        else if (char_lv <= 49)
            return 46;
        else
            return 52;
    }

    /// <summary>
    /// Base gold per level band before the building discount in GetTrainingGold; for example, level
    /// 9 gives 400 and level 20 gives 2000.
    /// </summary>
    public float ReturnGoldCostValue(int char_lv)
    {
        if (char_lv <= 5)
            return 100;
        else if (char_lv <= 8)
            return 200;
        else if (char_lv <= 10)
            return 400;
        else if (char_lv <= 11)
            return 600;
        else if (char_lv <= 15)
            return 1200;
        else if (char_lv <= 20)
            return 2000;
        else if (char_lv <= 25)
            return 4200;
        else if (char_lv <= 30)
            return 8000;
        else if (char_lv <= 35)
            return 14000;
        else if (char_lv <= 40)
            return 21600;
        else if (char_lv <= 45)
            return 31200;
        else if (char_lv <= 46)
            return 40000;
        else if (char_lv <= 47)
            return 47000;
        else if (char_lv <= 48)
            return 50000;
        else if (char_lv <= 49)
            return 55000;
        else
            return 60000;
    }

    /// <summary>
    /// Converts hours to seconds; for example, level 12 gives 6 * 3600 = 21600.
    /// </summary>
    public float GetTrainingTime(int char_lv)
    {
        return ReturnTrainingValue(char_lv) * 3600;
    }

    /// <summary>
    /// Discounts by the selected building's level: level 1 or lower pays full price, level 2 pays
    /// 98%, level 3 pays 96%, level 4 pays 93%, and level 5 and above pay 90%. The product is
    /// truncated to int; for example, a level-20 unit in a level-2 building pays 2000 * 0.98 =
    /// 1960.
    /// </summary>
    public int GetTrainingGold(int char_lv)
    {
        float tempCostRate = 1.0f;

        if (mapMgr.selectedBdInfo.bdLevel == 2)
        {
            tempCostRate = 0.98f;
        }
        else if (mapMgr.selectedBdInfo.bdLevel == 3)
        {
            tempCostRate = 0.96f;
        }
        else if (mapMgr.selectedBdInfo.bdLevel == 4)
        {
            tempCostRate = 0.93f;
        }
        else if (mapMgr.selectedBdInfo.bdLevel >= 5)
        {
            tempCostRate = 0.90f;
        }

        return (int)(ReturnGoldCostValue(char_lv) * tempCostRate);
    }

    /// <summary>
    /// Rechecks gold against trainingGold, so it depends on a prior HeroListClicked or
    /// SoldierPlusClicked. On success it deducts the gold locally, marks the unit as training with
    /// its start time and building key, opens the building's timer, picks the result icon, sends
    /// the gold record with CMD028 and closes the menu.
    /// </summary>
    public void StartTraining()
    {
        if (UserData.Instance.getUserGold() < trainingGold)
        {
            Strings.ShowPopupSelectMsg(gameObject, MsgId.MsgNoGold);
			mapUIMgr.PlaySound(MapSound.EFT_018_ERROR);
		}
        else
        {
            // network
            string hid = AppGlobals.HUB_USER_ID;

            int blv = UserData.Instance.getUserLevel();
            int bexp = (int)UserData.Instance.userExp;

            int aid = NetworkManager.ACT_ID_TRAINING_COST;
            string logid = NetLog.Init(NetLogId.TrainingCost);
            string code = NetworkManager.CODE_DEFALT;
            int mmids = 0;
            string mmids_hub = "None";

            int ret_val = NetworkManager.ASSET_GOLD;
            string retlogid = NetLog.Init(NetLogId.Gold);
            int p_val = UserData.Instance.getUserGold();
            int w_val = -trainingGold;
            // p_val, w_val and r_val are gold before, the change and gold after, for example 5000,
            // -1960 and 3040. p_val is read before UserGoldChange, so it holds the old balance.
            int r_val = p_val + w_val;

            UserData.Instance.UserGoldChange(w_val);

            trainingUnit.training = true;
            trainingUnit.trainTime = trainingTime;
            trainingUnit.trainStartTime = UserData.Instance.NowTime();
            trainingUnit.trainBdKey = mapMgr.selectedBdInfo.bdKey;

            mapMgr.selectedBdInfo.SpecialOpenInBd(UserData.Instance.NowTime(), trainingTime);

            // Only the building key "herotraining" reads hero icons; any other building reads the
            // soldier table with the same nameId.
            if (mapMgr.selectedBdInfo.refBd.bdNameEng == "herotraining")
            {
                mapMgr.selectedBdInfo.resultAtlasName = Xmls.Instance.heroNames[trainingUnit.nameId].iconAtlas;
                mapMgr.selectedBdInfo.resultSpriteName = Xmls.Instance.heroNames[trainingUnit.nameId].iconSpriteName;
            }
            else
            {
                mapMgr.selectedBdInfo.resultAtlasName = Xmls.Instance.soldierNames[trainingUnit.nameId].iconAtlas;
                mapMgr.selectedBdInfo.resultSpriteName = Xmls.Instance.soldierNames[trainingUnit.nameId].iconSpriteName;
            }

            mapMgr.selectedBdInfo.faceUrl = string.Empty;
            // Tells the building info UI to show this unit's training.
            mapUIMgr.curBdInfoUI = MapUIManager.BdInfoType.Training;
            mapUIMgr.curBdInfoTrainingUnit = trainingUnit;
            
            NetworkManager.CMD028(hid, blv, bexp, aid, logid, mmids, mmids_hub, ret_val, retlogid, p_val, w_val, r_val, code, null, string.Empty, false);

            // Close
            MenuCloseClicked();
            // MenuCloseClicked has already queued this object for destruction, but Unity destroys
            // objects at the end of the frame, so mapUIMgr is still readable here.
            mapUIMgr.BdInfoCloseClicked();
        }
    }

	/// <summary>
	/// Finds the popup manager on the button's parent and branches on its msgId. Whatever the
	/// message or button, the popup's uiRoot is destroyed at the end.
	/// </summary>
	void PopupSelectBtnClicked(GameObject sender) {
		GameObject popupObj = sender.transform.parent.gameObject;
		PopupSelectManager pmanager = popupObj.GetComponent<PopupSelectManager>();

		if (pmanager.msgId == MsgId.MsgUsedHeroTraininig) {
			// Click OK Button
			if (sender.tag == "0") {
				// The hero is freed from its battle position, then goes on to the training popup like
				// any free hero; the menu closes when the training starts.
				UserData.Instance.myHeroes[selectIndex].usedType = CodeDefine.BTLPOS_NONE;
				HeroListClicked(selectIndex);
				mapUIMgr.PlaySound(MapSound.EFT_016_BUTTON);
			}
		}
        else if (pmanager.msgId == MsgId.MsgNoGold)
        {
            if (sender.tag == "0")     // Click OK Button
            {
				// Accepting the no-gold popup opens the star shop.
				UserData.Instance.OpenStarShop(2);
            }
        }
        else if (pmanager.msgId == MsgId.MsgBdUpgradeConfirm)
        {
            // The confirmed upgrade sends the same kind of gold record as training, using the
            // upgrade cost. w_val is read from GetUpgradeGold before upgradingBd runs, and CMD028
            // is sent after the menu has closed.
            if (sender.tag == "0")     // Click OK Button
            {
                // network
                string hid = AppGlobals.HUB_USER_ID;

                int blv = UserData.Instance.getUserLevel();
                int bexp = (int)UserData.Instance.userExp;

                int aid = NetworkManager.ACT_ID_BD_UPGRADE_COST;
                string logid = NetLog.Init(NetLogId.BdUpgrade);
                string code = NetworkManager.CODE_DEFALT;
                int mmids = 0;
                string mmids_hub = "None";

                int ret_val = NetworkManager.ASSET_GOLD;
                string retlogid = NetLog.Init(NetLogId.Gold);
                int p_val = UserData.Instance.getUserGold();
                int w_val = -mapMgr.selectedBdInfo.GetUpgradeGold();
                int r_val = p_val + w_val;

                UserData.Instance.UserGoldChange(w_val);

                mapMgr.selectedBdInfo.upgradingBd();
        		MenuCloseClicked();
                mapUIMgr.BdInfoCloseClicked();

                NetworkManager.CMD028(hid, blv, bexp, aid, logid, mmids, mmids_hub, ret_val, retlogid, p_val, w_val, r_val, code, null, string.Empty, false);
            }
        }		
		
		Destroy (pmanager.uiRoot);
	}

	/// <summary>
	/// Alerts need no branching: any button just destroys the popup's root.
	/// </summary>
	private void PopupAlertBtnClicked(GameObject sender) {
		GameObject popupObj = sender.transform.parent.gameObject;
		PopupAlertManager pmanager = popupObj.GetComponent<PopupAlertManager>();
		
		Destroy (pmanager.uiRoot);
	}


}
