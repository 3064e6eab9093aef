/*
 * Runs a quest dialog with two views: an offer view, and a progress view that lists each goal of
 * the current sub-quest. It also has an overlay for the special reward. Awake finds the panels by
 * name and points every button's UIButtonMessage at a method name on this component, so the
 * handlers below are reached by name. InitQuest relies on the references Awake set. It stores the
 * QuestData that every later handler reads and fills the chosen panel from Xmls lookups. Finishing
 * a goal at once is a round trip: the goal button opens a confirm popup, and confirming sends a
 * star deduction through NetworkManager that names SetSubQuestFinishNow as its callback.
 */
using UnityEngine;
using System;

public class QuestMenu : MonoBehaviour
{
	/// <summary>
	/// Panel references are resolved by name in Awake. The CurViewId setter and the click handlers
	/// switch them on and off.
	/// </summary>
	private GameObject panelBase;
	private GameObject panelQuestGive;
	private GameObject panelQuestInfo;
	private GameObject scrollBar;
	/// <summary>
	/// Holds the goal list that SetQuestScrollItems instantiates, so a rebuild can destroy the
	/// previous one first.
	/// </summary>
	private Transform panelScroll;
	private GameObject objGrid;
	private GameObject panelSpecialReward;
	
	public enum QuestViewId
	{
		QuestGive,
		QuestInfo,
	}
	
	public MapManager mapMgr = null;
	public MapUIManager mapUIMgr = null;
	
	/// <summary>
	/// Backing field for CurViewId. Update reads it to decide what Escape closes.
	/// </summary>
	private QuestViewId mCurViewId = QuestViewId.QuestGive;
	private QuestData questData;
	
	/// <summary>
	/// The goal index picked in QuestItemFinishNowClicked. It must stay unchanged until the popup
	/// is answered and SetSubQuestFinishNow runs, because both index goals with it.
	/// </summary>
	private int finishedNowIndex;
	
	#region Function Delegate
	
	void OnDestroy()
	{
		panelBase = null;
		panelQuestGive = null;
		panelQuestInfo = null;
		scrollBar = null;
		panelScroll = null;
		objGrid = null;
		panelSpecialReward = null;
		
		mapMgr = null;
		mapUIMgr = null;
		
		// Unloading runs after the references are dropped, so assets used only by this menu can be
		// released.
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}
		
	// Use this for initialization
	void Awake()
	{
		// Lookups use exact scene object names. If either object is absent, GetComponent is called
		// on null and throws.
		mapMgr = GameObject.Find("Map Manager").GetComponent<MapManager>();
		mapUIMgr = GameObject.Find("Map Main UI").GetComponent<MapUIManager>();
		
		panelBase = Utility.FindGameObject(gameObject, "BasePanel");
		BoxCollider boxCol = panelBase.GetComponent<BoxCollider>();
		// Sizes the base panel's collider to the screen's pixel width and height, with zero depth.
		boxCol.size = new Vector3(Screen.width, Screen.height, 0);
		
		UIButtonMessage msg;
		
		panelQuestGive = Utility.FindGameObject(gameObject, "QuestGivePanel");
		// The offer panel and the info panel both send their special reward button to the same
		// handler.
		msg = Utility.FindGameObject(panelQuestGive, "BtnSpecialReward").GetComponent<UIButtonMessage>();
		msg.target = gameObject;
		msg.functionName = "QuestSpecialRewardClicked";
		msg = Utility.FindGameObject(panelQuestGive, "BtnOk").GetComponent<UIButtonMessage>();
		msg.target = gameObject;
		msg.functionName = "QuestGiveOkClicked";
		
		panelQuestInfo = Utility.FindGameObject(gameObject, "QuestInfoPanel");
		scrollBar = Utility.FindGameObject(panelQuestInfo, "ScrollBar");
		msg = Utility.FindGameObject(panelQuestInfo, "BtnClose").GetComponent<UIButtonMessage>();
		msg.target = gameObject;
		msg.functionName = "QuestInfoCloseClicked";
		msg = Utility.FindGameObject(panelQuestInfo, "BtnSpecialReward").GetComponent<UIButtonMessage>();
		msg.target = gameObject;
		msg.functionName = "QuestSpecialRewardClicked";
		
		panelSpecialReward = Utility.FindGameObject(gameObject, "SpecialRewardPanel");
		msg = Utility.FindGameObject(panelSpecialReward, "BtnClose").GetComponent<UIButtonMessage>();
		msg.target = gameObject;
		msg.functionName = "SpecialRewardCloseClicked";
	}
	
	// Use this for initialization
	void Start()
	{
	}
	#endregion Function Delegate
	
	// Update is called once per frame
	void Update()
	{
		// Escape is handled only when NetworkManager.CheckNet() and NetLoad.isNetLoad are both
		// false. It then closes the topmost layer in order: an open event reward blocks it, then a
		// popup, then the special reward overlay, then the current view.
		if (!NetworkManager.CheckNet() && !NetLoad.isNetLoad && Input.GetKeyDown(KeyCode.Escape))
		{
			// イベントミッション報酬表示時は、バックボタンで閉じる無効化
			GameObject eventRewardObj = GameObject.Find("MainReward");
			if (eventRewardObj != null)
			{
				return;
			}
			
			//popup系のダイアログ表示されてたら、0番のボタン＝キャンセル系のボタン押せたようにする
			GameObject popup = GameObject.Find("PopupSelect(Clone)");			
			if(popup != null)
			{
				// Acts as if the popup's BtnCancel was clicked. PopupSelectBtnClicked then
				// destroys the popup's uiRoot.
				PopupSelectBtnClicked(Utility.FindGameObject(popup, "BtnCancel"));
				return;
			}
			
			
			if (panelSpecialReward.active)
			{
				panelSpecialReward.SetActive(false);
				return ;
			}
			
			if (mCurViewId == QuestViewId.QuestGive)
			{
				// Passing null is harmless because neither close handler reads sender.
				QuestGiveOkClicked(null);
			}
			else
			{
				QuestInfoCloseClicked(null);
			}
		}
	}
	
	private QuestViewId CurViewId
	{
		get
		{
			return mCurViewId;
		}
		
		// show only one panel
		set
		{
			mCurViewId = value;
			// Keeps exactly one of the offer and info panels visible, with the base shown and the
			// overlay hidden. A value outside the enum only updates the field.
			if (mCurViewId == QuestViewId.QuestGive)
			{
				panelBase.SetActive(true);
				panelQuestGive.SetActive(true);
				panelQuestInfo.SetActive(false);
				panelSpecialReward.SetActive(false);
			}
			else if (mCurViewId == QuestViewId.QuestInfo)
			{
				panelBase.SetActive(true);
				panelQuestGive.SetActive(false);
				panelQuestInfo.SetActive(true);
				panelSpecialReward.SetActive(false);
			}
		}
	}
	
	public void InitQuest(QuestViewId viewId, QuestData qd)
	{
		// The view is set first so its panel is active. questData must be stored before the fill
		// methods run, because they read it.
		CurViewId = viewId;
		
		questData = qd;
		if (mCurViewId == QuestViewId.QuestGive)
		{
			SetQuestGiveData();
		}
		else if (mCurViewId == QuestViewId.QuestInfo)
		{
			SetQuestInfoData();
		}
	}
	
	void SetQuestGiveData()
	{
		int questArrayIndex = Xmls.Instance.GetQuestArrayIndex(questData.questNo);
		XmlData.XmlQuests quest = Xmls.Instance.quests[questArrayIndex];
		
		// no special reward
		if (quest.specialRewardName == "none")
		{
			Utility.FindGameObject(panelQuestGive, "BtnSpecialReward").SetActive(false);
		}
		else
		{
			Utility.FindGameObject(panelQuestGive, "BtnSpecialReward").SetActive(true);
		}
		
		// image
		UISprite image = Utility.FindGameObject(panelQuestGive, "SprCharacter").GetComponent<UISprite>();
		// The sprite depends on quest type: "town" uses cut02, "battle" uses cut00, and any other
		// type uses cut01.
		if (quest.type == "town")
			image.spriteName = "ui_quest_character_cut02";
		else if (quest.type == "battle")
			image.spriteName = "ui_quest_character_cut00";
		else
			image.spriteName = "ui_quest_character_cut01";
		image.MakePixelPerfect();
		
		Utility.FindGameObject(panelQuestGive, "LblQuestName").GetComponent<UISysFontLabel>().Text = quest.titleText;
		Utility.FindGameObject(panelQuestGive, "LblQuestName").GetComponent<UISysFontLabel>().MakePixelPerfect();
		// The script splits on '|' and rejoins with newlines, with none after the last line. For
		// example, "a|b|c" becomes "a\nb\nc". An empty script gives one empty piece and an empty
		// label.
		string[] scripts = quest.scriptText.Split(new char[] {'|'});
		string strScripts = string.Empty;
		{
			int i = 0;
			foreach (var line in scripts)
			{
				strScripts += line;
				
				if (i < scripts.Length - 1)
					strScripts += "\n";
				
				i++;
			}
		}
		Utility.FindGameObject(panelQuestGive, "LblQuestScript").GetComponent<UISysFontLabel>().Text = strScripts;
		Utility.FindGameObject(panelQuestGive, "LblQuestScript").GetComponent<UISysFontLabel>().MakePixelPerfect();
	}
	
	void SetQuestInfoData()
	{
		int questArrayIndex = Xmls.Instance.GetQuestArrayIndex(questData.questNo);
		XmlData.XmlQuests quest = Xmls.Instance.quests[questArrayIndex];
		
		// The sub-quest entry is looked up by both quest number and sub-quest number from
		// questData.
		int subQuestArrayIndex = Xmls.Instance.GetSubQuestIndex(questData.questNo, questData.subQuestNo);
		XmlData.XmlSubQuests subQuest = Xmls.Instance.subQuests[subQuestArrayIndex];
		
		// no special reward
		if (quest.specialRewardName == "none")
		{
			Utility.FindGameObject(panelQuestInfo, "BtnSpecialReward").SetActive(false);
		}
		else
		{
			Utility.FindGameObject(panelQuestInfo, "BtnSpecialReward").SetActive(true);
		}
		
		// image
		UISprite image = Utility.FindGameObject(panelQuestInfo, "SprCharacter").GetComponent<UISprite>();
		if(quest.type == "town")
			image.spriteName = "ui_quest_character_cut02";
		else if(quest.type == "battle")
			image.spriteName = "ui_quest_character_cut00";
		else
			image.spriteName = "ui_quest_character_cut01";
		image.MakePixelPerfect();
		
		//サブクエスト指示文
		Utility.FindGameObject(panelQuestInfo, "LblSubScript").GetComponent<UISysFontLabel>().Text = subQuest.scriptText;
		Utility.FindGameObject(panelQuestInfo, "LblSubScript").GetComponent<UISysFontLabel>().MakePixelPerfect();
		
		// subQuestNo counts from zero, so sub-quest 0 of a quest with 3 sub-quests shows "Title (1
		// / 3)".
		Utility.FindGameObject(panelQuestInfo, "LblSubName").GetComponent<UISysFontLabel>().Text = quest.titleText + " (" + (subQuest.subQuestNo + 1) + " / " + Xmls.Instance.GetSubQuestNumForQuestNo(quest.questNo) + ")";
		Utility.FindGameObject(panelQuestInfo, "LblSubName").GetComponent<UISysFontLabel>().MakePixelPerfect();
		
		UILabel text;
		text = Utility.FindGameObject(panelQuestInfo, "LblRewardExp").GetComponent<UILabel>();
		text.text = Utility.GetMoneyFormatString(subQuest.rewardExp);
		// Gold is shown only when rewardGold is above zero. Otherwise the star reward is shown,
		// even when it is zero.
		if (subQuest.rewardGold > 0)
		{
			Utility.FindGameObject(panelQuestInfo, "SprGoldIcon").SetActive(true);
			Utility.FindGameObject(panelQuestInfo, "LblRewardGold").SetActive(true);
			Utility.FindGameObject(panelQuestInfo, "SprStarIcon").SetActive(false);
			Utility.FindGameObject(panelQuestInfo, "LblRewardStar").SetActive(false);
			text = Utility.FindGameObject(panelQuestInfo, "LblRewardGold").GetComponent<UILabel>();
			text.text = Utility.GetMoneyFormatString(subQuest.rewardGold);
		}
		else
		{
			Utility.FindGameObject(panelQuestInfo, "SprGoldIcon").SetActive(false);
			Utility.FindGameObject(panelQuestInfo, "LblRewardGold").SetActive(false);
			Utility.FindGameObject(panelQuestInfo, "SprStarIcon").SetActive(true);
			Utility.FindGameObject(panelQuestInfo, "LblRewardStar").SetActive(true);
			text = Utility.FindGameObject(panelQuestInfo, "LblRewardStar").GetComponent<UILabel>();
			text.text = Utility.GetMoneyFormatString(subQuest.rewardStar);
		}
		
		SetQuestScrollItems();
	}
	
	void SetQuestScrollItems()
	{
		
		int subQuestArrayIndex = Xmls.Instance.GetSubQuestIndex(questData.questNo, questData.subQuestNo);
		XmlData.XmlSubQuests subQuest = Xmls.Instance.subQuests[subQuestArrayIndex];
		
		// Destroys any earlier list before building a new one. Without this, repeated calls from
		// SetSubQuestFinishNow would stack lists on the panel.
		if (panelScroll != null)
		{
			GameObject.Destroy(panelScroll.gameObject);
			panelScroll = null;
			objGrid = null;
		}
		
		GameObject panelScrollPrefab = Instantiate(Utility.GetTownPrefab("Quest/QuestMenuTable"), Vector3.zero, Quaternion.identity) as GameObject;
		panelScroll = panelScrollPrefab.transform;
		// Setting parent keeps the world transform, so local position and scale are set explicitly
		// after parenting.
		panelScroll.parent = panelQuestInfo.transform;
		panelScroll.localPosition = new Vector3(92, -62, -5);
		panelScroll.localScale = new Vector3(1, 1, 1);
		objGrid = Utility.FindGameObject(panelScroll.gameObject, "UIGrid");
		
		// scroll bar
		UIDraggablePanel scroll = panelScroll.GetComponent<UIDraggablePanel>();
		scroll.verticalScrollBar = scrollBar.GetComponent<UIScrollBar>();
		
		//list item
		for (int i = 0; i < subQuest.goals.Length; i++)
		{
			GameObject itemPrefab = Instantiate(Utility.GetTownPrefab("Quest/QuestMenuTableItem"), Vector3.zero, Quaternion.identity) as GameObject;
			Transform item = itemPrefab.transform;
			item.parent = objGrid.transform;
			item.localPosition = new Vector3(0, 0, 0);
			item.localScale = new Vector3(1, 1, 1);
			
			//↑uigridの機能で無駄にuipanelステートメントアッチ体勢
			item.name = "" + i;
			if (item.GetComponent<UIPanel>() != null)
			{
				GameObject.Destroy(item.GetComponent<UIPanel>());
			}
			
			UIButtonMessage msg;
			
			msg = Utility.FindGameObject(item.gameObject, "BtnFinishNow").GetComponent<UIButtonMessage>();
			msg.target = gameObject;
			msg.functionName = "QuestItemFinishNowClicked";
			msg = Utility.FindGameObject(item.gameObject, "BtnLink").GetComponent<UIButtonMessage>();
			msg.target = gameObject;
			msg.functionName = "QuestItemLinkClicked";
			
			// complete check
			if (questData.goalAchivement[i] < subQuest.goals[i].goalNum)
			{
				Utility.FindGameObject(item.gameObject, "SprComplete").SetActive(false);

				if (subQuest.goals[i].linkBtn == 1)
				{
					Utility.FindGameObject(item.gameObject, "BtnLink").SetActive(true);
					Utility.FindGameObject(item.gameObject, "BtnFinishNow").SetActive(false);
				}
				else if (subQuest.goals[i].starBtn == 1)
				{
					Utility.FindGameObject(item.gameObject, "BtnLink").SetActive(false);
					Utility.FindGameObject(item.gameObject, "BtnFinishNow").SetActive(true);
				}
				else
				{
					Utility.FindGameObject(item.gameObject, "BtnLink").SetActive(false);
					Utility.FindGameObject(item.gameObject, "BtnFinishNow").SetActive(false);
				}
			}
			else
			{
				Utility.FindGameObject(item.gameObject, "SprComplete").SetActive(true);

				Utility.FindGameObject(item.gameObject, "BtnLink").SetActive(false);
				Utility.FindGameObject(item.gameObject, "BtnFinishNow").SetActive(false);
			}
			
			if (questData.goalAchivement[i] < subQuest.goals[i].goalNum)
			{
				Utility.FindGameObject(item.gameObject, "LblItemTitle").GetComponent<UISysFontLabel>().Text = subQuest.goals[i].goalText;
			}
			else
			{
				Utility.FindGameObject(item.gameObject, "LblItemTitle").GetComponent<UISysFontLabel>().Text = subQuest.goals[i].goalText;
			}
			Utility.FindGameObject(item.gameObject, "LblItemTitle").GetComponent<UISysFontLabel>().MakePixelPerfect();
			
			if (questData.goalAchivement[i] < subQuest.goals[i].goalNum)
			{
				// Progress reads "achieved / goal", for example "2 / 5".
				Utility.FindGameObject(item.gameObject, "LblItemGoal").GetComponent<UISysFontLabel>().Text = questData.goalAchivement[i] + " / " + subQuest.goals[i].goalNum;
			}
			else
			{
				Utility.FindGameObject(item.gameObject, "LblItemGoal").GetComponent<UISysFontLabel>().Text = questData.goalAchivement[i] + " / " + subQuest.goals[i].goalNum;
			}
			Utility.FindGameObject(item.gameObject, "LblItemGoal").GetComponent<UISysFontLabel>().MakePixelPerfect();
		}
	}
	
	void SetSpecialRewardData()
	{
		int questArrayIndex = Xmls.Instance.GetQuestArrayIndex(questData.questNo);
		XmlData.XmlQuests quest = Xmls.Instance.quests[questArrayIndex];
		
		Utility.FindGameObject(panelSpecialReward, "LblRewardBoxFont").GetComponent<UISysFontLabel>().Text = quest.specialRewardText;
		Utility.FindGameObject(panelSpecialReward, "LblRewardBoxFont").GetComponent<UISysFontLabel>().MakePixelPerfect();
		Utility.FindGameObject(panelSpecialReward, "LblRewardTextFont").GetComponent<UISysFontLabel>().Text = StringText.Init(StringId.Str_RewardTextFont);
		Utility.FindGameObject(panelSpecialReward, "LblRewardTextFont").GetComponent<UISysFontLabel>().MakePixelPerfect();
		UILabel text;
		text = Utility.FindGameObject(panelSpecialReward, "LblRewardNum").GetComponent<UILabel>();
		// The count label is always set to the fixed text "/1".
		text.text = "/1";
	}
	
	void QuestGiveOkClicked(GameObject sender)
	{
		// Destroy takes effect at the end of the frame, so the calls below still run on this
		// component. The quest info effect is created from the stored questData.
		GameObject.Destroy(gameObject);
		mapUIMgr.SetMapUIMod(MapUIManager.MapUIMod.MainMenu);
		MapManager.isMapTouchActive = true;
		mapMgr.SetMapBlurEffect(false);
		
		mapUIMgr.CreateQuestInfoEffect(questData);
	}
	
	void QuestInfoCloseClicked(GameObject sender)
	{
		GameObject.Destroy(gameObject);
		mapUIMgr.SetMapUIMod(MapUIManager.MapUIMod.MainMenu);
		// Unlike the offer close, this close also refreshes the left quest icon.
		mapUIMgr.LeftQuestIconRefresh();
		MapManager.isMapTouchActive = true;
		mapMgr.SetMapBlurEffect(false);
	}
	
	void QuestSpecialRewardClicked(GameObject sender)
	{
		// The overlay is shown before its labels are filled. The labels come from the quest of the
		// stored questData.
		panelSpecialReward.SetActive(true);
		SetSpecialRewardData();
	}
	
	void SpecialRewardCloseClicked(GameObject sender)
	{
		panelSpecialReward.SetActive(false);
	}
	
	void QuestItemFinishNowClicked(GameObject sender)
	{
		finishedNowIndex = int.Parse(sender.transform.parent.name);
		
		int subQuestArrayIndex = Xmls.Instance.GetSubQuestIndex(questData.questNo, questData.subQuestNo);
		XmlData.XmlSubQuests subQuest = Xmls.Instance.subQuests[subQuestArrayIndex];
		
		// 「%s 星を使って 即時達成しますか？」
		string[] stArray = new string[1];
		// The formatted star price fills the single placeholder of the finish-now confirmation
		// message.
		stArray[0] = Utility.GetMoneyFormatString(subQuest.goals[finishedNowIndex].starPrice);
		// The popup is given this object. Its buttons come back to PopupSelectBtnClicked, which
		// checks msgId.
		Strings.ShowPopupSelectMsg(gameObject, MsgId.MsgQuestInfoFinishedNow, stArray);
	}
	
	void QuestItemLinkClicked(GameObject sender)
	{
		int goalIndex = int.Parse(sender.transform.parent.name);
		
		int questArrayIndex = Xmls.Instance.GetQuestArrayIndex(questData.questNo);
		XmlData.XmlQuests quest = Xmls.Instance.quests[questArrayIndex];
			
		int subQuestArrayIndex = Xmls.Instance.GetSubQuestIndex(questData.questNo, questData.subQuestNo);
		XmlData.XmlSubQuests subQuest = Xmls.Instance.subQuests[subQuestArrayIndex];
	
		// Following a link closes the menu and returns the map to its main menu mode. It restores
		// map touch and removes the blur.
		GameObject.Destroy(gameObject);
			
		mapUIMgr.SetMapUIMod(MapUIManager.MapUIMod.MainMenu);
		MapManager.isMapTouchActive = true;
		mapMgr.SetMapBlurEffect(false);
	}
	
	
	/// <summary>
	/// Marks the chosen goal as done by raising its achievement to goalNum. For example, 2 of 5
	/// becomes 5 of 5. It then rebuilds the list, so that item shows the complete sprite and no
	/// buttons.
	/// </summary>
	public void SetSubQuestFinishNow()
	{
		int subQuestArrayIndex = Xmls.Instance.GetSubQuestIndex(questData.questNo, questData.subQuestNo);
		XmlData.XmlSubQuests subQuest = Xmls.Instance.subQuests[subQuestArrayIndex];
		
		questData.goalAchivement[finishedNowIndex] = subQuest.goals[finishedNowIndex].goalNum;
		
		SetQuestScrollItems();
	}
	
	void PopupSelectBtnClicked(GameObject sender)
	{
		GameObject parent = sender.transform.parent.gameObject;
		PopupSelectManager popupSelectMgr = parent.GetComponent<PopupSelectManager>();
		
		// Only the finish-now message acts here, and only the button tagged "0" starts the
		// purchase. Every other button just closes the popup.
		if (popupSelectMgr.msgId == MsgId.MsgQuestInfoFinishedNow)
		{
			if (sender.tag == "0")
			{
				int subQuestArrayIndex = Xmls.Instance.GetSubQuestIndex(questData.questNo, questData.subQuestNo);
				XmlData.XmlSubQuests subQuest = Xmls.Instance.subQuests[subQuestArrayIndex];
				
				// The star price is passed negated so it is deducted. This object and
				// "SetSubQuestFinishNow" are given as the callback target and method name.
				// finishedNowIndex still selects the goal at that point.
				NetworkManager.UserStar_ExpChangeNet(0, NetworkManager.ACT_ID_QUEST_FINISH_COST, NetLog.Init(NetLogId.QuestFinishCost), -subQuest.goals[finishedNowIndex].starPrice, gameObject, "SetSubQuestFinishNow");
				NetworkManager.CMD028_NetLogStart();
			}
		}

		// The popup root is destroyed whichever button was pressed and whatever the msgId.
		GameObject.Destroy(popupSelectMgr.uiRoot);
	}
}
