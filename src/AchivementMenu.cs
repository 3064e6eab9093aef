/*
 * Drives the achievement screen on the map. Awake finds the child widgets and wires their button
 * messages, Start opens one tab, and InitAchievement rebuilds a scrolled table of cards for the
 * Known, Unknown or All tab each time a tab is chosen. Each card's name holds an index that
 * ScrollCardClicked parses to fill the reward panel, so card naming and the selected tab must
 * agree. Update keeps the gold and star labels in step with UserData and maps Escape to closing
 * the reward panel or the whole menu. Closing destroys the menu and returns the map to its main
 * menu mode.
 */
using UnityEngine;

public class AchivementMenu : MonoBehaviour
{
	GameObject panelContent;
	
	Transform panelScroll;
	GameObject objGrid;
	GameObject scrollBar;
	
	GameObject panelMenu;
	GameObject lblMenuStar;
	GameObject lblMenuGold;
	
	GameObject panelReward;
	
	GameObject panelBottomInfo;
	GameObject panelBottomTab;
		
	GameObject sprKnownArrow;
	GameObject sprUnKnownArrow;
	
	public MapManager mapMgr;
	public MapUIManager mapUIMgr;
	
	/// <summary>
	/// Count of definitions marked visible. ClearItemCardList zeroes it and each InitAchievement
	/// rebuilds it, and SetBottomInfo uses it as the denominator of the completion rate.
	/// </summary>
	int visibleAchivNum;
	
	/// <summary>
	/// Last values written to the gold and star labels. Starting at -1 makes the first UpdateUI
	/// write both labels unless the user value is itself -1.
	/// </summary>
	int oldGold = -1;
	int oldStar = -1;
	
	enum TabMenu { Known, Unknown, All }
	/// <summary>
	/// Tab the current cards were built for. ScrollCardClicked reads it to know whether a card name
	/// indexes myAchivement or the achievement definitions.
	/// </summary>
	private TabMenu selectedTabMenu;
	
	/// <summary>
	/// Drops every widget and manager reference, then unloads unused assets and forces a garbage
	/// collection as the menu goes away.
	/// </summary>
	void OnDestroy ()
	{
		panelContent = null;
	
		panelScroll = null;
		objGrid = null;
		scrollBar = null;
	
		panelMenu = null;
		lblMenuStar = null;
		lblMenuGold = null;
	
		panelReward = null;
	
		panelBottomInfo = null;
		panelBottomTab = null;
	
		sprKnownArrow = null;
		sprUnKnownArrow = null;
	
		mapMgr = null;
		mapUIMgr = null;
	
		Resources.UnloadUnusedAssets ();
		System.GC.Collect ();
	}
	
  /// <summary>
  /// Finds the map managers by scene object name and the panels by child name, so these names must
  /// match the scene and prefab hierarchy.
  /// </summary>
  void Awake()
  {
    this.mapMgr = GameObject.Find("Map Manager").GetComponent<MapManager>();
    this.mapUIMgr = GameObject.Find("Map Main UI").GetComponent<MapUIManager>();
		
    this.panelContent = Utility.FindGameObject(base.gameObject, "ContentPanel");
    this.scrollBar = Utility.FindGameObject(Utility.FindGameObject(this.panelContent, "ScrollBarPanel"), "ScrollBar");
		
    this.panelMenu = Utility.FindGameObject(base.gameObject, "MenuPanel");
    this.lblMenuStar = Utility.FindGameObject(this.panelMenu, "LblStar");
    this.lblMenuGold = Utility.FindGameObject(this.panelMenu, "LblGold");
		
    this.panelReward = Utility.FindGameObject(base.gameObject, "RewardPanel");
		
    this.panelBottomInfo = Utility.FindGameObject(base.gameObject, "BottomInfoPanel");
    this.panelBottomTab = Utility.FindGameObject(base.gameObject, "BottomTapPanel");
		
    this.sprKnownArrow = Utility.FindGameObject(this.panelBottomTab, "SprKnown");
    this.sprUnKnownArrow = Utility.FindGameObject(this.panelBottomTab, "SprUnknown");
		
    UIButtonMessage buttonMessage = Utility.FindGameObject(this.panelMenu, "BtnClose").GetComponent<UIButtonMessage>();
    buttonMessage.target = base.gameObject;
    buttonMessage.functionName = "CloseClicked";
    GameObject chkTab = Utility.FindGameObject(this.panelBottomTab, "ChkKnown");
    // Tab buttons are renamed to their tab number so TabMenuClicked can parse sender.name: 0 for
    // Known, 1 for Unknown.
    chkTab.name = "0";
    buttonMessage = chkTab.GetComponent<UIButtonMessage>();
    buttonMessage.target = base.gameObject;
    buttonMessage.functionName = "TabMenuClicked";
    chkTab = Utility.FindGameObject(this.panelBottomTab, "ChkUnknown");
    chkTab.name = "1";
    buttonMessage = chkTab.GetComponent<UIButtonMessage>();
    buttonMessage.target = base.gameObject;
    buttonMessage.functionName = "TabMenuClicked";
    buttonMessage = Utility.FindGameObject(this.panelReward, "BtnOk").GetComponent<UIButtonMessage>();
    buttonMessage.target = base.gameObject;
    buttonMessage.functionName = "RewardOkClicked";
    // The reward and bottom info panels start hidden, and the labels are filled from the user's
    // current gold and star.
    this.visibleAchivNum = 0;
    this.panelReward.SetActive(false);
    this.panelBottomInfo.SetActive(false);
    this.lblMenuGold.GetComponent<UILabel>().text = Utility.GetMoneyFormatString(UserData.Instance.getUserGold());
    this.lblMenuStar.GetComponent<UILabel>().text = Utility.GetMoneyFormatString(UserData.Instance.getUserStar());
  }
	
  void Start()
  {
    // Players with at least one achievement open on the Known tab. Others get the All tab, which
    // hides the tab bar.
    if(UserData.Instance.myAchivement.Count > 0)
    {
      this.InitAchievement(TabMenu.Known);
    }
    else
    {
      this.InitAchievement(TabMenu.All);
    }
  }
	
  private void Update()
  {
    this.UpdateUI();
    // Labels are still refreshed first, but keys are ignored while a network check or load is
    // running.
    if(NetworkManager.CheckNet() || NetLoad.isNetLoad)
    {
      return;
    }
    if(Input.GetKeyDown(KeyCode.Escape))
    {
      // Escape is ignored while an object named MainReward exists. Otherwise it closes the reward
      // panel if it is shown, and only then the menu.
      if(GameObject.Find("MainReward") != null)
      {
        return;
      }
      if(panelReward.active)
      {
        RewardOkClicked();
      }
      else
      {
        this.CloseClicked();
      }
    }
  }
	
  /// <summary>
  /// Writes a label only when its value differs from the one last written, so unchanged frames skip
  /// the formatting.
  /// </summary>
  private void UpdateUI()
  {
    if(UserData.Instance.changedUserGold != oldGold)
    {
      this.lblMenuGold.GetComponent<UILabel>().text = Utility.GetMoneyFormatString(UserData.Instance.changedUserGold);
      oldGold = UserData.Instance.changedUserGold;
    }
    if(UserData.Instance.changedUserStar !=oldStar)
    {
      this.lblMenuStar.GetComponent<UILabel>().text = Utility.GetMoneyFormatString(UserData.Instance.changedUserStar);
      oldStar = UserData.Instance.changedUserStar;
    }
  }
	
  /// <summary>
  /// Destroys the table built by the previous InitAchievement and zeroes the visible count, so the
  /// next build starts from empty.
  /// </summary>
  private void ClearItemCardList()
  {
    if (this.panelScroll != null)
    {
      UnityEngine.Object.Destroy(this.panelScroll.gameObject);
    }
    this.panelScroll = null;
    this.visibleAchivNum = 0;
  }

  /// <summary>
  /// Clears the old table, instantiates a new one under the content panel, and fills its grid with
  /// one card per row. Each card sends ScrollCardClicked to this menu.
  /// </summary>
  private void InitAchievement(TabMenu menu)
  {
    this.ClearItemCardList();
    this.selectedTabMenu = menu;
    this.panelScroll = ((GameObject) UnityEngine.Object.Instantiate(Utility.GetTownPrefab("Quest/AchivementTable"), Vector3.zero, Quaternion.identity)).transform;
    this.panelScroll.parent = this.panelContent.transform;
    // The table sits at z -5 inside the content panel with unit scale.
    this.panelScroll.localPosition = new Vector3(0f, 0f, -5f);
    this.panelScroll.localScale = new Vector3(1f, 1f, 1f);
    this.objGrid = Utility.FindGameObject(this.panelScroll.gameObject, "UIGrid");
    Debug.Log("TabMenu : " + menu);
    // Known tab: one card per owned achievement, named by its position in myAchivement rather than
    // by its definition index.
    if(menu == TabMenu.Known)
    {
      for(int i = 0; i < UserData.Instance.myAchivement.Count; i++)
      {
        Transform card = ((GameObject) UnityEngine.Object.Instantiate(Utility.GetTownPrefab("Quest/AchivementTableItem"), Vector3.zero, Quaternion.identity)).transform;
        card.transform.parent = this.objGrid.transform;
        card.localPosition = new Vector3(0f, 0f, 0f);
        card.localScale = new Vector3(1f, 1f, 1f);
        card.name = string.Empty + i;
        // Any UIPanel on the card prefab is removed, so the card carries no panel of its own
        // inside the table.
        if(card.GetComponent<UIPanel>() != null)
        {
          UnityEngine.Object.Destroy(card.GetComponent<UIPanel>());
        }
        UIButtonMessage buttonMessage = card.GetComponent<UIButtonMessage>();
        buttonMessage.target = base.gameObject;
        buttonMessage.functionName = "ScrollCardClicked";
        this.SetMyAchievementInfo(card, UserData.Instance.myAchivement[i]);
      }
      // The Known tab builds no cards from definitions but still counts the visible ones for the
      // completion rate.
      for(int i = 0; i < Xmls.Instance.achivements.Length; i++)
      {
        if(Xmls.Instance.achivements[i].visible)
        {
          this.visibleAchivNum++;
        }
      }
      this.panelBottomTab.SetActive(true);
      this.sprKnownArrow.SetActive(true);
      this.sprUnKnownArrow.SetActive(false);
    }
    else if(menu == TabMenu.Unknown)
    {
      // Unknown tab: one card for each visible definition whose index matches no owned refId. Each
      // definition is checked by a linear scan of myAchivement, and cards are named by definition
      // index.
      for(int i = 0; i < Xmls.Instance.achivements.Length; i++)
      {
        if(Xmls.Instance.achivements[i].visible)
        {
          this.visibleAchivNum++;
          bool exist = false;
          for(int j = 0; j < UserData.Instance.myAchivement.Count; j++)
          {
            if(i == UserData.Instance.myAchivement[j].refId)
            {
              exist = true;
              break;
            }
          }
          
          if(!exist)
          {
            Transform card = ((GameObject) UnityEngine.Object.Instantiate(Utility.GetTownPrefab("Quest/AchivementTableItem"), Vector3.zero, Quaternion.identity)).transform;
            card.transform.parent = this.objGrid.transform;
            card.localPosition = new Vector3(0f, 0f, 0f);
            card.localScale = new Vector3(1f, 1f, 1f);
            card.name = string.Empty + i;
            if(card.GetComponent<UIPanel>() != null)
            {
              UnityEngine.Object.Destroy(card.GetComponent<UIPanel>());
            }
            UIButtonMessage buttonMessage = card.GetComponent<UIButtonMessage>();
            buttonMessage.target = base.gameObject;
            buttonMessage.functionName = "ScrollCardClicked";
            this.SetAchievementInfo(card, i);
          }
        }
      }
      this.panelBottomTab.SetActive(true);
      this.sprKnownArrow.SetActive(false);
      this.sprUnKnownArrow.SetActive(true);
    }
    else if(menu == TabMenu.All)
    {
      // All tab: one card for every visible definition, named by definition index, with no tab
      // bar. Owned or not, each card shows the locked look from SetAchievementInfo.
      for(int i = 0; i < Xmls.Instance.achivements.Length; i++)
      {
        if(Xmls.Instance.achivements[i].visible)
        {
          this.visibleAchivNum++;
          Transform card = ((GameObject) UnityEngine.Object.Instantiate(Utility.GetTownPrefab("Quest/AchivementTableItem"), Vector3.zero, Quaternion.identity)).transform;
          card.transform.parent = this.objGrid.transform;
          card.localPosition = new Vector3(0f, 0f, 0f);
          card.localScale = new Vector3(1f, 1f, 1f);
          card.name = string.Empty + i;
          if(card.GetComponent<UIPanel>() != null)
          {
            UnityEngine.Object.Destroy(card.GetComponent<UIPanel>());
          }
          UIButtonMessage buttonMessage = card.GetComponent<UIButtonMessage>();
          buttonMessage.target = base.gameObject;
          buttonMessage.functionName = "ScrollCardClicked";
          this.SetAchievementInfo(card, i);
        }
      }
      this.panelBottomTab.SetActive(false); //no tab
    }
    // Lays out the grid after all cards are parented. It then toggles the grid off and on so its
    // components get OnDisable and OnEnable with the new children in place.
    this.objGrid.GetComponent<UIGrid>().Reposition();
    this.SetBottomInfo();
    this.objGrid.SetActive(false);
    this.objGrid.SetActive(true);
  }
	
  /// <summary>
  /// Fills a card from an owned entry. The icon, repeat mark and title come from the definition at
  /// refId, and the complete mark comes from completed. Progress reads completedNum/goal, so 2
  /// toward a goal of 5 gives 2/5.
  /// </summary>
  private void SetMyAchievementInfo(Transform card, AchivementData amData)
  {
    UISprite sprTypeIcon = Utility.FindGameObject(card.gameObject, "SprTypeIcon").GetComponent<UISprite>();
    // The icon sprite name is the fixed prefix followed by the definition's type.
    sprTypeIcon.spriteName = "ui_quest_icon_" + Xmls.Instance.achivements[amData.refId].type;
    sprTypeIcon.MakePixelPerfect();
    GameObject go = Utility.FindGameObject(card.gameObject, "SprRepeatIcon");
    if(Xmls.Instance.achivements[amData.refId].repeatable)
    {
      NGUITools.SetActive(go, true);
    }
    else
    {
      NGUITools.SetActive(go, false);
    }
    GameObject sprComplete = Utility.FindGameObject(card.gameObject, "SprComplete");
    if(amData.completed)
    {
      NGUITools.SetActive(sprComplete, true);
    }
    else
    {
      NGUITools.SetActive(sprComplete, false);
    }
    Utility.FindGameObject(card.gameObject, "LblTitle").GetComponent<UILabel>().text = Xmls.Instance.achivements[amData.refId].title;
    Utility.FindGameObject(card.gameObject, "LblGoal").GetComponent<UILabel>().text = Xmls.Instance.achivements[amData.refId].text;
    Utility.FindGameObject(card.gameObject, "LblProgress").GetComponent<UILabel>().text = string.Concat(new object[] { amData.completedNum, "/", Xmls.Instance.achivements[amData.refId].goal });
  }

  /// <summary>
  /// Fills a card from a definition index alone, as for an achievement not owned. The complete mark
  /// is hidden, the goal text is replaced by a placeholder, and progress always reads 0/goal.
  /// </summary>
  private void SetAchievementInfo(Transform card, int index)
  {
    UISprite sprTypeIcon = Utility.FindGameObject(card.gameObject, "SprTypeIcon").GetComponent<UISprite>();
    sprTypeIcon.spriteName = "ui_quest_icon_" + Xmls.Instance.achivements[index].type;
    sprTypeIcon.MakePixelPerfect();
    GameObject go = Utility.FindGameObject(card.gameObject, "SprRepeatIcon");
    if(Xmls.Instance.achivements[index].repeatable)
    {
      NGUITools.SetActive(go, true);
    }
    else
    {
      NGUITools.SetActive(go, false);
    }
    GameObject sprComplete = Utility.FindGameObject(card.gameObject, "SprComplete");
    NGUITools.SetActive(sprComplete, false);
    Utility.FindGameObject(card.gameObject, "LblTitle").GetComponent<UILabel>().text = Xmls.Instance.achivements[index].title;
    Utility.FindGameObject(card.gameObject, "LblGoal").GetComponent<UILabel>().text = "???????????????????";
    Utility.FindGameObject(card.gameObject, "LblProgress").GetComponent<UILabel>().text = "0/" + Xmls.Instance.achivements[index].goal;
  }

  /// <summary>
  /// Shows owned count against visible count as a whole percent and as a slider. The percent uses
  /// integer division: 3 owned of 8 visible gives 300/8 = 37, so the label reads 37% and the slider
  /// value is 0.37.
  /// </summary>
  private void SetBottomInfo()
  {
    Utility.FindGameObject(this.panelBottomInfo, "LblRate").GetComponent<UISysFontLabel>().Text = ((UserData.Instance.myAchivement.Count * 100) / this.visibleAchivNum) + "%";
    Utility.FindGameObject(this.panelBottomInfo, "LblRate").GetComponent<UISysFontLabel>().MakePixelPerfect();
    Utility.FindGameObject(this.panelBottomInfo, "LblValue").GetComponent<UISysFontLabel>().Text = UserData.Instance.myAchivement.Count+ "/" + this.visibleAchivNum;
    Utility.FindGameObject(this.panelBottomInfo, "LblValue").GetComponent<UISysFontLabel>().MakePixelPerfect();
    UISlider progRate = Utility.FindGameObject(this.panelBottomInfo, "ProgRate").GetComponent<UISlider>();
    progRate.sliderValue = (UserData.Instance.myAchivement.Count * 100) / this.visibleAchivNum / 100f;
  }

  /// <summary>
  /// Restores normal map mode, the main menu UI, map touch and no blur. Destroy takes effect at the
  /// end of the frame, so the calls after it still run.
  /// </summary>
  public void CloseClicked()
  {
    this.mapMgr.curMapMode = MapManager.MapMode.Normal;
    this.mapUIMgr.lastShopView = MapUIManager.LastShopView.None;
    UnityEngine.Object.Destroy(base.gameObject);
    this.mapUIMgr.SetMapUIMod(MapUIManager.MapUIMod.MainMenu);
    MapManager.isMapTouchActive = true;
    this.mapMgr.SetMapBlurEffect(false);
  }

  /// <summary>
  /// Parses the tab number from the button name set in Awake, and any value other than 0 opens
  /// Unknown. InitAchievement also sets the arrows, so these calls repeat its result.
  /// </summary>
  private void TabMenuClicked(GameObject sender)
  {
    Debug.Log("Tab Name : " + sender.name);
    int index = int.Parse(sender.name);
    if(index == 0)
    {
      NGUITools.SetActive(this.sprKnownArrow, true);
      NGUITools.SetActive(this.sprUnKnownArrow, false);
      this.InitAchievement(TabMenu.Known);
    }
    else
    {
      NGUITools.SetActive(this.sprKnownArrow, false);
      NGUITools.SetActive(this.sprUnKnownArrow, true);
      this.InitAchievement(TabMenu.Unknown);
    }
  }

  /// <summary>
  /// The card name is an index whose meaning depends on the tab. On Known it indexes myAchivement
  /// and is mapped through refId; on other tabs it is already a definition index.
  /// </summary>
  private void ScrollCardClicked(GameObject sender)
  {
    Debug.Log("Card Name : " + sender.name);
    int index = int.Parse(sender.name);
    if(this.selectedTabMenu == TabMenu.Known)
    {
      int refId = UserData.Instance.myAchivement[index].refId;
      // The title is the definition title in angle brackets followed by the localized reward
      // string.
      Utility.FindGameObject(this.panelReward, "LblTitle").GetComponent<UISysFontLabel>().Text = "<" + Xmls.Instance.achivements[refId].title + ">" + StringText.Init(StringId.Str_AchiveReward);
      Utility.FindGameObject(this.panelReward, "LblTitle").GetComponent<UISysFontLabel>().MakePixelPerfect();
      UILabel lblReward = Utility.FindGameObject(this.panelReward, "LblRewardGold").GetComponent<UILabel>();
      lblReward.text = Utility.GetMoneyFormatString(Xmls.Instance.achivements[refId].rewardGold);
      lblReward = Utility.FindGameObject(this.panelReward, "LblRewardStar").GetComponent<UILabel>();
      lblReward.text = Utility.GetMoneyFormatString(Xmls.Instance.achivements[refId].rewardStar);
      lblReward = Utility.FindGameObject(this.panelReward, "LblRewardExp").GetComponent<UILabel>();
      lblReward.text = Utility.GetMoneyFormatString(Xmls.Instance.achivements[refId].rewardExp);
      lblReward = Utility.FindGameObject(this.panelReward, "LblRewardCard").GetComponent<UILabel>();
      // Gold, star and experience use the money format, while the hero card reward is shown as a
      // plus sign and a count.
      lblReward.text = "+" + Xmls.Instance.achivements[refId].rewardHeroNum;
    }
    else
    {
      Utility.FindGameObject(this.panelReward, "LblTitle").GetComponent<UISysFontLabel>().Text = "<" + Xmls.Instance.achivements[index].title + ">" + StringText.Init(StringId.Str_AchiveReward);
      Utility.FindGameObject(this.panelReward, "LblTitle").GetComponent<UISysFontLabel>().MakePixelPerfect();
      UILabel lblReward = Utility.FindGameObject(this.panelReward, "LblRewardGold").GetComponent<UILabel>();
      lblReward.text = Utility.GetMoneyFormatString(Xmls.Instance.achivements[index].rewardGold);
      lblReward = Utility.FindGameObject(this.panelReward, "LblRewardStar").GetComponent<UILabel>();
      lblReward.text = Utility.GetMoneyFormatString(Xmls.Instance.achivements[index].rewardStar);
      lblReward = Utility.FindGameObject(this.panelReward, "LblRewardExp").GetComponent<UILabel>();
      lblReward.text = Utility.GetMoneyFormatString(Xmls.Instance.achivements[index].rewardExp);
      lblReward = Utility.FindGameObject(this.panelReward, "LblRewardCard").GetComponent<UILabel>();
      lblReward.text = "+" + Xmls.Instance.achivements[index].rewardHeroNum;
    }
    // The panel stays open until RewardOkClicked or Escape hides it.
    this.panelReward.SetActive(true);
  }

  /// <summary>
  /// Target of the reward panel's OK button, and also called by Update on Escape.
  /// </summary>
  private void RewardOkClicked()
  {
    this.panelReward.SetActive(false);
  }
}
