/*
 * Creates and configures the map scene's transient UI: reward popups, quest menus and icons,
 * collect drops, floating cost-change labels, and the panel layout for each map UI mode. Reward
 * requests go to one "MainReward" object; if it already exists, later requests are queued on it as
 * reserved views instead of opening a second popup. The shared StringBuilder sb is cleared with
 * Remove(0, sb.Length) before every use, so callers never see text from an earlier format.
 * SetMapUIMod sets every main panel's visibility for the chosen mode and calls SetBdInfoActive,
 * which also moves the map camera.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class MapUIManager : MonoBehaviour
{
	/// <summary>
	/// Shows an achievement reward, or queues it as a reserved view with the index as its string
	/// parameter when a reward popup is already open.
	/// </summary>
	public void CreateAchivementReward(int index) {
		// Map touch is switched off in both branches, including the queued one.
		MapManager.isMapTouchActive = false;
		
		// The popup is found by name, so the rename below is what makes later calls queue instead
		// of opening a second popup.
		GameObject go = GameObject.Find ("MainReward");
		if (go == null) {
			var gameObject = Instantiate (Utility.GetTownPrefab ("Reward/MainReward")) as GameObject;
			var transform = gameObject.transform;
			// Unity names instantiated objects with a "(Clone)" suffix, so without this rename the
			// Find above would never match.
			transform.name = "MainReward";
			transform.GetComponent<RewardMenuManager> ().InitView (RewardMenuManager.ViewMode.Achivement);
			transform.GetComponent<RewardMenuManager> ().SetAchivementData (index);
		}else{
			string sParm = System.Convert.ToString(index);
			go.GetComponent<RewardMenuManager>().AddReserveView(RewardMenuManager.ViewMode.Achivement, sParm);
		}
	}
	
	public void CreateGradeUpReward(BdProductType type, int productIndex, int pLevel, int gold, int star) {
		// reward menu can call only map-scene
		MapManager.isMapTouchActive = false;
		
		GameObject go = GameObject.Find ("MainReward");
		if (go == null) {
			var gameObject = Instantiate (Utility.GetTownPrefab ("Reward/MainReward")) as GameObject;
			var transform = gameObject.transform;
			transform.name = "MainReward";
			transform.GetComponent<RewardMenuManager> ().InitView (RewardMenuManager.ViewMode.GradeUp);
			transform.GetComponent<RewardMenuManager> ().SetGradeUpData (type, productIndex, pLevel, gold, star);
		}
		else{
			// In the queued path, the five values are packed as
			// "type|productIndex|pLevel|gold|star" with the enum as its int. For example, type 2,
			// index 5, level 3, gold 1000 and star 1 become "2|5|3|1000|1"; the order must match
			// what the reserved view parses.
			sb.Remove(0, sb.Length);
			string sParm = sb.AppendFormat("{0}|{1}|{2}|{3}|{4}", (int)type, productIndex, pLevel, gold, star).ToString();
			go.GetComponent<RewardMenuManager>().AddReserveView(RewardMenuManager.ViewMode.GradeUp, sParm);
		}
	}
	
	public void CreateTutorialReward(int tutoIndex) {
		// reward menu can call only map-scene
		MapManager.isMapTouchActive = false;
		
		GameObject go = GameObject.Find ("MainReward");
		if (go == null) {
			var gameObject = Instantiate (Utility.GetTownPrefab ("Reward/MainReward")) as GameObject;
			var transform = gameObject.transform;
			transform.name = "MainReward";
			transform.GetComponent<RewardMenuManager> ().InitView (RewardMenuManager.ViewMode.Tutorial);
			transform.GetComponent<RewardMenuManager> ().SetTutorialData (tutoIndex);
		}
		else{
			string sParm = System.Convert.ToString(tutoIndex);
			go.GetComponent<RewardMenuManager>().AddReserveView(RewardMenuManager.ViewMode.Tutorial, sParm);
		}
	}
	
	
	public void CreateQuestReward(QuestData qd) {
		// reward menu can call only map-scene
		MapManager.isMapTouchActive = false;
		
		GameObject go = GameObject.Find ("MainReward");
		if (go == null) {
			var gameObject = Instantiate (Utility.GetTownPrefab ("Reward/MainReward")) as GameObject;
			var transform = gameObject.transform;
			transform.name = "MainReward";
			transform.GetComponent<RewardMenuManager> ().InitView (RewardMenuManager.ViewMode.Quest);
			transform.GetComponent<RewardMenuManager> ().SetQuestData (qd);
		}
		else{
			// Quest rewards queue the QuestData object itself, not a string.
			go.GetComponent<RewardMenuManager>().AddReserveView(RewardMenuManager.ViewMode.Quest, qd);
		}
	}
	
	
	/// <summary>
	/// Opens the quest menu in QuestGive view on top of a blurred map with touch disabled. It does
	/// not check for an existing "QuestMenu", unlike LeftQuestIconClicked.
	/// </summary>
	public void CreateQuestGiveEffect(QuestData qd) {
		MapManager.isMapTouchActive = false;
		mapMgr.SetMapBlurEffect(true);
		
		// The sub menu is forced open only when it is not mid-animation; otherwise its state is
		// left as it is.
		if (!subMenuAniState) {
			subMenuState = true;
			SetSubMenuState(subMenuState);
		}
		
		FocusRightSubMenu(SubMenu.None);
		
		var gameObject = Instantiate (Utility.GetTownPrefab ("Quest/QuestMenu")) as GameObject;
		var transform = gameObject.transform;
		// This name is what LeftQuestIconClicked looks for to refuse opening a second quest menu.
		transform.name = "QuestMenu";
		transform.GetComponent<QuestMenu> ().InitQuest(QuestMenu.QuestViewId.QuestGive, qd);
	}
	
	public void CreateQuestInfoEffect(QuestData qd) {
		MapManager.isMapTouchActive = false;
		mapMgr.SetMapBlurEffect(true);
		
		if (!subMenuAniState) {
			subMenuState = true;
			SetSubMenuState(subMenuState);
		}
		
		FocusRightSubMenu(SubMenu.None);
		
		var gameObject = Instantiate (Utility.GetTownPrefab ("Quest/QuestMenu")) as GameObject;
		var transform = gameObject.transform;
		transform.name = "QuestMenu";
		transform.GetComponent<QuestMenu> ().InitQuest(QuestMenu.QuestViewId.QuestInfo, qd);
	}
	
	
	/// <summary>
	/// Attaches a new "BtnIcon" to target at local (0, 0, -1) with unit scale, and returns it so
	/// the caller can keep or destroy it.
	/// </summary>
	public GameObject CreateButtonIcon(GameObject target, bool isEventIcon, bool isNewIcon) {
		var gameObject = Instantiate (Utility.GetTownPrefab ("Map/BtnIcons")) as GameObject;
		gameObject.name = "BtnIcon";
		gameObject.transform.parent = target.transform;
		var trans = gameObject.GetComponent<Transform> ().localPosition;
		trans.x = 0;
		trans.y = 0;
		trans.z = -1;
		gameObject.GetComponent<Transform> ().localPosition = trans;
		gameObject.GetComponent<Transform> ().localScale = Vector3.one;
		
		gameObject.GetComponent<ButtonIcons> ().SetIcon(isEventIcon, isNewIcon);
		
		return gameObject;
	}
	
	
	
	/// <summary>
	/// Rebuilds the left quest list from scratch: it destroys the previous scroll, instantiates a
	/// new one, and adds one icon for each quest that is not completed.
	/// </summary>
	public void LeftQuestIconRefresh() {
		
		if (panelLeftQuestScroll != null) {
			Destroy(panelLeftQuestScroll.gameObject);
			panelLeftQuestScroll = null;
		}
		
		var gameObject = Instantiate (Utility.GetTownPrefab ("Map/QuestIconScroll"), Vector3.zero, Quaternion.identity) as GameObject;
		panelLeftQuestScroll = gameObject.transform;
		panelLeftQuestScroll.parent = panelLeftQuest.transform;
		panelLeftQuestScroll.localPosition = new Vector3(35, 121, -8);
		// The panel sits at x 0 when the quest list is opened and at x -80 when it is closed, at
		// the same y and z.
		if (isQuestOpened) {
			panelLeftQuest.transform.localPosition = new Vector3(0, -226, -6);
		} else {
			panelLeftQuest.transform.localPosition = new Vector3(-80, -226, -6);
		}
		panelLeftQuestScroll.localScale = new Vector3(1, 1, 1);
		
		panelLeftQuestScrollGrid = Utility.FindGameObject (panelLeftQuestScroll.gameObject, "UIGrid");
		
		// The button is shown whenever the list has any entry, even if all of them are completed
		// and so no icons are made.
		if (UserData.Instance.myQuest.Count <= 0) {
			panelLeftQuestBtn.SetActive(false);
		}
		else {
			panelLeftQuestBtn.SetActive(true);
		}
		
		for(int i = 0; i < UserData.Instance.myQuest.Count; i++) {
			if (!UserData.Instance.myQuest[i].completed) {
				QuestData qd = UserData.Instance.myQuest[i];
				var questIconObj = Instantiate (Utility.GetTownPrefab ("Quest/QuestIcon")) as GameObject;
				var transform = questIconObj.transform;
				transform.parent = panelLeftQuestScrollGrid.transform;
				transform.localPosition = new Vector3(0, 0, 0);
				transform.localScale = new Vector3(1, 1, 1);
				sb.Remove (0, sb.Length);
				// The icon is named with its index in myQuest, not its position in the grid,
				// because completed quests are skipped. LeftQuestIconClicked parses this name
				// back, so myQuest must not be reordered between a refresh and a click.
				transform.name = sb.AppendFormat ("{0}", i).ToString ();
				
				UIButtonMessage msg = transform.GetComponent<UIButtonMessage> ();
				msg.target = this.gameObject;
				// NGUI's UIButtonMessage sends this method name to this object, passing the
				// clicked icon.
				msg.functionName = "LeftQuestIconClicked";
				
				QuestIcon qIcon = transform.GetComponent<QuestIcon>();
				qIcon.SetQuestIcon(qd);
			}
		}
		
		// resetPosition
		UIDraggablePanel dragPanel = panelLeftQuestScroll.GetComponent<UIDraggablePanel> ();
		// Called after the icons are added so the draggable panel scrolls back to its start for
		// the new content.
		dragPanel.ResetPosition ();
		
	}
	
	/// <summary>
	/// Opens the info view for the quest whose myQuest index is the sender's name, unless a quest
	/// menu is already open.
	/// </summary>
	void LeftQuestIconClicked(GameObject sender) {
		
		if (GameObject.Find ("QuestMenu") != null) {
			return;
		}
		
		int index = int.Parse (sender.name);
		
		CreateQuestInfoEffect(UserData.Instance.myQuest[index]);
	}
	
	
	/// <summary>
	/// Splits val into drop objects of at most one unit each (50000 for Gold, 20000 for Exp), and
	/// the last object takes the remainder. For example, gold 120000 gives count 3 with drops
	/// 50000, 50000 and 20000; gold 100000 gives count 2 with 50000 and 50000. Zero or negative
	/// values drop nothing, and other collect types are ignored.
	/// </summary>
	public void CreateCollectEffect(GameObject srcObj, Collect.CollectType collectType, int val) {
		if (val <= 0) {
			return;
		}
		var tmpValue = val;
		
		if (collectType == Collect.CollectType.Gold) {
			int unitVal = 50000;
			int count = tmpValue / unitVal;
			// Rounds the count up, so that a partial unit still gets its own drop.
			if (tmpValue % unitVal > 0) {
				count++;
			}
			
			for(int i = 0; i < count; i++) {
				var gameObject = Instantiate (Utility.GetTownPrefab ("Collect/GoldCollect")) as GameObject;
				var transform = gameObject.transform;
				// Each drop is parented under the "Collect" child of "Map Background"; both must
				// exist or this line throws.
				transform.parent = Utility.FindGameObject(GameObject.Find ("Map Background"), "Collect").transform;
				Collect collect = transform.GetComponent<Collect>();
				if (i == count - 1) {
					// The last drop carries val minus all the full units before it. That is the
					// remainder, or a full unit when val divides evenly.
					collect.SetCollect(srcObj, collectType, tmpValue - unitVal * (count - 1));
					collect.StartDropUpAnimation();
					// Each drop adds exactly the amount it carries to droppedCollectGold, so the
					// total added equals val.
					UserData.Instance.droppedCollectGold += tmpValue - unitVal * (count - 1);
				}
				else {
					collect.SetCollect(srcObj, collectType, unitVal);
					collect.StartDropUpAnimation();
					UserData.Instance.droppedCollectGold += unitVal;
				}
			}
		}
		else if (collectType == Collect.CollectType.Exp) {
			int unitVal = 20000;
			int count = tmpValue / unitVal;
			if (tmpValue % unitVal > 0) {
				count++;
			}
			
			for(int i = 0; i < count; i++) {
				var gameObject = Instantiate (Utility.GetTownPrefab ("Collect/ExpCollect")) as GameObject;
				var transform = gameObject.transform;
				transform.parent = Utility.FindGameObject(GameObject.Find ("Map Background"), "Collect").transform;
				Collect collect = transform.GetComponent<Collect>();
				if (i == count - 1) {
					collect.SetCollect(srcObj, collectType, tmpValue - unitVal * (count - 1));
					collect.StartDropUpAnimation();
					// The exp drops add their amounts to the same droppedCollectGold counter as
					// the gold branch.
					UserData.Instance.droppedCollectGold += tmpValue - unitVal * (count - 1);
				}
				else {
					collect.SetCollect(srcObj, collectType, unitVal);
					collect.StartDropUpAnimation();
					UserData.Instance.droppedCollectGold += unitVal;
				}
			}
		}
	}
	
	public void CostUpDrbStartAnimation(Vector3 mapPos, int val) {
	}
	
	/// <summary>
	/// Spawns a floating exp-change label at the screen point of mapPos under panelCostUp. The
	/// label rises 30 units over one second and then sends EndPositionAnimation to itself.
	/// </summary>
	public void CostUpExpStartAnimation(Vector3 mapPos, int val) {
		var gameObject = Instantiate (Utility.GetTownPrefab ("Map/Build/CostUpExp")) as GameObject;
		var transform = gameObject.transform;
		transform.parent = panelCostUp.transform;
		transform.localScale = Vector3.one;
		// Map coordinates are converted to screen coordinates through mapMgr, and the raw mapPos
		// is also stored on the Costup component.
		transform.localPosition = new Vector3(mapMgr.ConvertCoordinateMapToScreenX(mapPos.x), mapMgr.ConvertCoordinateMapToScreenY(mapPos.y));
		Costup costup = transform.GetComponent<Costup>();
		costup.mapPosition = mapPos;
		
		
		// Zero counts as a gain. A loss is shown as "-" plus the formatted absolute value in the
		// minus font; for example, val -1500 shows "-" followed by the format of 1500.
		if (val >= 0) {
			Utility.FindGameObject(transform.gameObject, "LblValue").GetComponent<UILabel>().font = Utility.GetFont("Font/NumberExpPlusFont");
			sb.Remove (0, sb.Length);
			Utility.FindGameObject(transform.gameObject, "LblValue").GetComponent<UILabel>().text = 
				sb.AppendFormat("+{0}", Utility.GetMoneyFormatString(val)).ToString();
		}
		else {
			Utility.FindGameObject(transform.gameObject, "LblValue").GetComponent<UILabel>().font = Utility.GetFont("Font/NumberMinusFont");
			sb.Remove (0, sb.Length);
			Utility.FindGameObject(transform.gameObject, "LblValue").GetComponent<UILabel>().text = 
				sb.AppendFormat("-{0}", Utility.GetMoneyFormatString(-val)).ToString();
		}
		
		// The tween is added at runtime and set up fully here: linear, played once, from the
		// current local position to 30 units higher with z set to 0.
		transform.gameObject.AddComponent<TweenPosition>();
		TweenPosition tp = transform.gameObject.GetComponent<TweenPosition>();
		tp.method = UITweener.Method.Linear;
		tp.style = UITweener.Style.Once;
		tp.duration = 1;
		tp.steeperCurves = false;
		tp.from = transform.localPosition;
		tp.to = new Vector3(transform.transform.localPosition.x, transform.transform.localPosition.y + 30, 0);
		tp.eventReceiver = transform.gameObject;
		tp.callWhenFinished = "EndPositionAnimation";
	}
	
	/// <summary>
	/// Does the same as CostUpExpStartAnimation, but uses the gold prefab and the gold plus font
	/// for gains.
	/// </summary>
	public void CostUpGoldStartAnimation(Vector3 mapPos, int val) {
		var gameObject = Instantiate (Utility.GetTownPrefab ("Map/Build/CostUpGold")) as GameObject;
		var transform = gameObject.transform;
		transform.parent = panelCostUp.transform;
		transform.localScale = Vector3.one;
		transform.localPosition = new Vector3(mapMgr.ConvertCoordinateMapToScreenX(mapPos.x), mapMgr.ConvertCoordinateMapToScreenY(mapPos.y));
		Costup costup = transform.GetComponent<Costup>();
		costup.mapPosition = mapPos;
		
		if (val >= 0) {
			Utility.FindGameObject(transform.gameObject, "LblValue").GetComponent<UILabel>().font = Utility.GetFont("Font/NumberGoldPlusFont");
			sb.Remove (0, sb.Length);
			Utility.FindGameObject(transform.gameObject, "LblValue").GetComponent<UILabel>().text = 
				sb.AppendFormat("+{0}", Utility.GetMoneyFormatString(val)).ToString();
		}
		else {
			Utility.FindGameObject(transform.gameObject, "LblValue").GetComponent<UILabel>().font = Utility.GetFont("Font/NumberMinusFont");
			sb.Remove (0, sb.Length);
			Utility.FindGameObject(transform.gameObject, "LblValue").GetComponent<UILabel>().text = 
				sb.AppendFormat("-{0}", Utility.GetMoneyFormatString(-val)).ToString();
		}
		
		transform.gameObject.AddComponent<TweenPosition>();
		TweenPosition tp = transform.gameObject.GetComponent<TweenPosition>();
		tp.method = UITweener.Method.Linear;
		tp.style = UITweener.Style.Once;
		tp.duration = 1;
		tp.steeperCurves = false;
		tp.from = transform.localPosition;
		tp.to = new Vector3(transform.transform.localPosition.x, transform.transform.localPosition.y + 30, 0);
		tp.eventReceiver = transform.gameObject;
		tp.callWhenFinished = "EndPositionAnimation";
	}
	
	/// <summary>
	/// Does the same as CostUpExpStartAnimation, but uses the heart prefab and the heart plus font
	/// for gains.
	/// </summary>
	public void CostUpHeartStartAnimation(Vector3 mapPos, int val) {
		var gameObject = Instantiate (Utility.GetTownPrefab ("Map/Build/CostUpHeart")) as GameObject;
		var transform = gameObject.transform;
		transform.parent = panelCostUp.transform;
		transform.localScale = Vector3.one;
		transform.localPosition = new Vector3(mapMgr.ConvertCoordinateMapToScreenX(mapPos.x), mapMgr.ConvertCoordinateMapToScreenY(mapPos.y));
		Costup costup = transform.GetComponent<Costup>();
		costup.mapPosition = mapPos;
		
		if (val >= 0) {
			Utility.FindGameObject(transform.gameObject, "LblValue").GetComponent<UILabel>().font = Utility.GetFont("Font/NumberHeartPlusFont");
			sb.Remove (0, sb.Length);
			Utility.FindGameObject(transform.gameObject, "LblValue").GetComponent<UILabel>().text = 
				sb.AppendFormat("+{0}", Utility.GetMoneyFormatString(val)).ToString();
		}
		else {
			Utility.FindGameObject(transform.gameObject, "LblValue").GetComponent<UILabel>().font = Utility.GetFont("Font/NumberMinusFont");
			sb.Remove (0, sb.Length);
			Utility.FindGameObject(transform.gameObject, "LblValue").GetComponent<UILabel>().text = 
				sb.AppendFormat("-{0}", Utility.GetMoneyFormatString(-val)).ToString();
		}
		
		transform.gameObject.AddComponent<TweenPosition>();
		TweenPosition tp = transform.gameObject.GetComponent<TweenPosition>();
		tp.method = UITweener.Method.Linear;
		tp.style = UITweener.Style.Once;
		tp.duration = 1;
		tp.steeperCurves = false;
		tp.from = transform.localPosition;
		tp.to = new Vector3(transform.transform.localPosition.x, transform.transform.localPosition.y + 30, 0);
		tp.eventReceiver = transform.gameObject;
		tp.callWhenFinished = "EndPositionAnimation";
	}
	
	
	
	
	
	/// <summary>
	/// Records the mode and then sets every main panel's visibility for it, so a switch never
	/// depends on the previous mode's layout.
	/// </summary>
	public void SetMapUIMod(MapUIMod mod) {
		curMapUIMod = mod;
		
		switch(mod) {
		case MapUIMod.MainMenu:
			panelProfileBot.SetActive(true);
			btnProfile.GetComponent<UIButtonMessage>().enabled = true;
		
			// A visit swaps the player's own bottom panels and left anchor for the friend panels.
			if (UserData.Instance.isVisit) {
				panelFriendBot.SetActive(true);
				panelFriendMainCmdBot.SetActive(true);
				panelUserInfoBot.SetActive(false);
				panelMainCmdBot.SetActive(false);
				ancLeft.SetActive(false);
			}
			else{
				panelFriendBot.SetActive(false);
				panelFriendMainCmdBot.SetActive(false);
				panelUserInfoBot.SetActive(true);
				panelMainCmdBot.SetActive(true);
				ancLeft.SetActive(true);
			}
			
			ancEdit.SetActive(false);
			panelPostQuestTopR.SetActive(true);
			panelBdBuild.SetActive(false);
			SetBdInfoActive(false);
			// Only MainMenu sets subMenuState directly; the other modes go through SetSubMenuMod.
			subMenuState = true;
			SetSubMenuState(subMenuState);
			break;
		case MapUIMod.BuildMenu:
			panelProfileBot.SetActive(false);
			btnProfile.GetComponent<UIButtonMessage>().enabled = false;
			
			panelFriendBot.SetActive(false);
			panelFriendMainCmdBot.SetActive(false);
			panelUserInfoBot.SetActive(false);
			panelMainCmdBot.SetActive(false);
			panelPostQuestTopR.SetActive(false);
			panelBdBuild.SetActive(true);
			SetBdInfoActive(false);
			ancLeft.SetActive(false);
			
			if (isEditMode) {
				ancEdit.SetActive(true);
			}
			else {
				ancEdit.SetActive(false);
			}
			
			// Reads mapMgr.installBdInfo, so BuildMenu needs a building being installed. The
			// remove button and its background are hidden when that building's English name is
			// "commander".
			if (mapMgr.installBdInfo.refBd.bdNameEng == "commander") {
				btnBdRemove.SetActive(false);
				sprBdRemoveBg.SetActive(false);
			}
			else {
				btnBdRemove.SetActive(true);
				sprBdRemoveBg.SetActive(true);
			}
			
			SetSubMenuMod(SubMenuMod.OpenHide);
			break;
		case MapUIMod.SelectMenu:
			panelProfileBot.SetActive(true);
			btnProfile.GetComponent<UIButtonMessage>().enabled = true;
			
			if (UserData.Instance.isVisit) {
				panelFriendBot.SetActive(true);
				panelFriendMainCmdBot.SetActive(true);
				panelUserInfoBot.SetActive(false);
				panelMainCmdBot.SetActive(false);
				ancLeft.SetActive(false);
			}
			else{
				panelFriendBot.SetActive(false);
				panelFriendMainCmdBot.SetActive(false);
				panelUserInfoBot.SetActive(true);
				panelMainCmdBot.SetActive(true);
				ancLeft.SetActive(true);
			}
			
			ancEdit.SetActive(false);
			panelPostQuestTopR.SetActive(true);
			panelBdBuild.SetActive(false);
			SetBdInfoActive(false);
			SetSubMenuMod(SubMenuMod.Open);
			
			// The fallback to MainMenu runs after this mode's panels are set, and the recursive
			// call then overwrites them.
			if (mapMgr.selectedBdInfo == null) {
				Debug.Log("mapMgr.selectedBdInfo null! -> MainMenu");
				SetMapUIMod(MapUIMod.MainMenu);
			}
			
			break;
		case MapUIMod.BdInfo:
			panelProfileBot.SetActive(true);
			// The profile panel stays visible here, but its button messages are off.
			btnProfile.GetComponent<UIButtonMessage>().enabled = false;
			
			panelFriendBot.SetActive(false);
			panelFriendMainCmdBot.SetActive(false);
			panelUserInfoBot.SetActive(true);
			panelMainCmdBot.SetActive(true);
			panelPostQuestTopR.SetActive(false);
			panelBdBuild.SetActive(false);
			SetBdInfoActive(true);
			ancLeft.SetActive(false);
			ancEdit.SetActive(false);
			SetSubMenuMod(SubMenuMod.OpenHide);
			break;
		case MapUIMod.EditMode:
			panelProfileBot.SetActive(false);
			btnProfile.GetComponent<UIButtonMessage>().enabled = false;
			
			panelFriendBot.SetActive(false);
			panelFriendMainCmdBot.SetActive(false);
			panelUserInfoBot.SetActive(false);
			panelMainCmdBot.SetActive(false);
			panelPostQuestTopR.SetActive(false);
			panelBdBuild.SetActive(false);
			SetBdInfoActive(false);
			ancLeft.SetActive(false);
			ancEdit.SetActive(true);
			
			SetSubMenuMod(SubMenuMod.OpenHide);
			break;
		case MapUIMod.AllHide:
			panelProfileBot.SetActive(false);
			btnProfile.GetComponent<UIButtonMessage>().enabled = false;
			
			panelFriendBot.SetActive(false);
			panelFriendMainCmdBot.SetActive(false);
			// AllHide still leaves the user info panel visible.
			panelUserInfoBot.SetActive(true);
			panelMainCmdBot.SetActive(false);
			panelPostQuestTopR.SetActive(false);
			panelBdBuild.SetActive(false);
			SetBdInfoActive(false);
			ancLeft.SetActive(false);
			ancEdit.SetActive(false);
			SetSubMenuMod(SubMenuMod.OpenHide);
			break;
		}
	}
	
	/// <summary>
	/// Reports the panel's own active flag, set by SetBdInfoActive.
	/// </summary>
	public bool IsBdInfoActive() {
		if (panelBdInfo.active) {
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Both paths tween the map camera to 50 units above the selected building, keeping the
	/// camera's z, and call Reset so the tween replays from its start. Showing needs selectedBd and
	/// selectedBdInfo to be set; hiding moves the camera only when selectedBd is set.
	/// </summary>
	public void SetBdInfoActive(bool isActive) {
		if (isActive) {
			TweenPosition tp = mapMgr.mapCamera.gameObject.GetComponent<TweenPosition>();
			tp.from = mapMgr.mapCamera.transform.position;
			tp.to = new Vector3(mapMgr.selectedBd.transform.position.x, mapMgr.selectedBd.transform.position.y + 50, mapMgr.mapCamera.transform.position.z);
			tp.enabled = true;
			tp.Reset();
		
			// type: bd
			if (mapMgr.selectedBdInfo.refBd.bdType == "bd") {
				if (mapMgr.selectedBdInfo.building || mapMgr.selectedBdInfo.upgrading || mapMgr.selectedBdInfo.working) {
					panelBdInfo.SetActive(true);
				}
				// add list -> no costup building -> lab/windmill/post/waterwheel
				else if (mapMgr.selectedBdInfo.refBd.bdNameEng == "lab" ||
						 mapMgr.selectedBdInfo.refBd.bdNameEng == "lab_s" ||
						 mapMgr.selectedBdInfo.refBd.bdNameEng == "windmill" ||
						 mapMgr.selectedBdInfo.refBd.bdNameEng == "windmill_s" ||
						 mapMgr.selectedBdInfo.refBd.bdNameEng == "postoffice" ||
						 mapMgr.selectedBdInfo.refBd.bdNameEng == "postoffice_s" ||
						 mapMgr.selectedBdInfo.refBd.bdNameEng == "waterwheel" ||
						 mapMgr.selectedBdInfo.refBd.bdNameEng == "waterwheel_s") {
					panelBdInfo.SetActive(true);
				}
			}
		}
		else {
			if (mapMgr.selectedBd != null) {
				TweenPosition tp = mapMgr.mapCamera.gameObject.GetComponent<TweenPosition>();
				tp.from = mapMgr.mapCamera.transform.position;
				tp.to = new Vector3(mapMgr.selectedBd.transform.position.x, mapMgr.selectedBd.transform.position.y + 50, mapMgr.mapCamera.transform.position.z);
				tp.enabled = true;
				tp.Reset();
			}
			panelBdInfo.SetActive(false);
		}
	}
}
