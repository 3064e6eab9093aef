/*
 * Drives the attack tab of the battle menu, where the player picks a quick match or a friend,
 * waits on network replies, reviews the chosen opponent and confirms the battle. The screen moves
 * through the AttackView steps via SetAttackView, which toggles panels and builds or destroys the
 * friend prefab and its scroll list. Opponent data flows through UserData.Instance.selectedUser:
 * SetQuickSelectedFriendBaseData or SetSelectedFriendBaseData fill it and send CMD009, then
 * SetSelectedFriendCharacters fills its defense slots and switches to the Fourth view. Buttons and
 * popups reach the handlers by method name, and popup replies come back through
 * PopupSelectBtnClicked and PopupAlertBtnClicked, which branch on the message id.
 */
using System;
using System.Text;
using System.Collections.Generic;
using UnityEngine;
using static XmlData;

/// <summary>
/// Expects an active GameObject named BattleMenu with a BattleMenuManager, and child objects with
/// exactly the names looked up in Awake; every lookup result is dereferenced without a null check.
/// </summary>
public class BattleMenuAttackManager : MonoBehaviour
{
	private GameObject sprFire;
	private GameObject panelAttackTop;
	private GameObject sprEventIcon;
	private GameObject lblEventText;
	private GameObject sprAttackVS;
	private GameObject btnAttackBattleStart;
	private GameObject rootAttackLeft;
	/// <summary>
	/// The left side shows the player's own attack heroes: three sprite slots under HeroPanel and
	/// three info rows (1st, 2nd, 3rd) that match useSlot 0, 1 and 2.
	/// </summary>
	private GameObject panelAttackLeftHero; //left
	private GameObject panelAttackLeftHeroInfo; //left
	private GameObject panelAttackLeftHeroInfoLabel; //left
	private GameObject panelAttackLeftHeroInfo1st; //left
	private GameObject sprLeftHeroLvUp1st; //left
	private GameObject panelAttackLeftHeroInfo2nd; //left
	private GameObject sprLeftHeroLvUp2nd; //left
	private GameObject panelAttackLeftHeroInfo3rd; //left
	private GameObject sprLeftHeroLvUp3rd; //left
	/// <summary>
	/// Steps of the attack flow: First offers quick match or friend select, Second is the waiting
	/// panel inside the friend prefab, Third is the friend scroll list, and Fourth shows the chosen
	/// opponent with the observe and battle start buttons.
	/// </summary>
	public enum AttackView
	{
		First,
		Second,
		Third,
		Fourth
	}
	/// <summary>
	/// attackView is the view SetAttackView last applied. selectedAttackView is the requested view
	/// that ReadyButtonChanger and NetworkCancelBtnClicked test, so every caller sets
	/// selectedAttackView before calling SetAttackView to keep the two equal.
	/// </summary>
	public AttackView attackView;
	public AttackView selectedAttackView;
	private GameObject rootAttackRight;
	private GameObject panelAttackRightFirst;
	private GameObject panelAttackRightFourth;
	private GameObject panelAttackRightFourthEnemy;
	private GameObject panelAttackRightFourthEnemyInfo;
	private GameObject panelAttackRightFourthEnemyInfoLabel;
	private GameObject panelAttackRightFourthEnemyInfo1st;
	private GameObject panelAttackRightFourthEnemyInfo2nd;
	private GameObject panelAttackRightFourthEnemyInfo3rd;
	private GameObject anchorRight;
	/// <summary>
	/// Root of the instantiated BattleAttackFriend prefab, and null whenever it is not built.
	/// SetAttackViewFriendPanel creates it. The Fourth view, SetFirstState and
	/// NetworkCancelBtnClicked destroy it, and after that panelAttackRightSecond and
	/// panelAttackRightThird refer to destroyed objects until the prefab is rebuilt.
	/// </summary>
	private Transform panelFriend;
	private GameObject panelAttackRightSecond;
	private GameObject panelAttackRightThird;
	/// <summary>
	/// Scroll list prefab that is rebuilt each time the Third view is shown;
	/// InitAttackViewFriendList destroys it at the start of every SetAttackView.
	/// </summary>
	private Transform panelAttackRightThirdScroll;
	private GameObject objAttackRightThirdScrollGrid;
	/// <summary>
	/// BattleFriend copies of UserData.Instance.friendUsers, rebuilt by InitFriends with the same
	/// indices as that list.
	/// </summary>
	private BattleFriend[] friends;
	/// <summary>
	/// myThumbnail and enemyThumbnail hold the current face thumbnail instances; each profile
	/// update destroys the previous one before creating a new one.
	/// </summary>
	private GameObject myThumbnail;
	/// <summary>
	/// True only after ObserverEnemyHeroData has run for the current opponent. Entering the Fourth
	/// view resets it to false, which hides the enemy info rows again.
	/// </summary>
	public bool enemyObserved;
	private GameObject enemyThumbnail;
	public enum AttackMatchType
	{
		QuickMatch,
		FriendMatch
	}
	/// <summary>
	/// Records which branch the player took; the quick match path and the friend select paths set
	/// it.
	/// </summary>
	public AttackMatchType selectedAttackMatchType;
	/// <summary>
	/// Found in Awake through the BattleMenu object. It is used for the back button state, for
	/// opening a hero slot tab and for playing sounds through its mapUIMgr.
	/// </summary>
	public BattleMenuManager battleMenuMgr;
	//선택한 즐겨찾기
	private GameObject selectedCboxFavorite;
	/// <summary>
	/// Shared text buffer; the event label in Awake and OpenAlertPopFreeMsg clear it before each
	/// use.
	/// </summary>
	StringBuilder sb = new StringBuilder();
	/// <summary>
	/// Index into UserData.Instance.friendUsers of the friend whose potion button was clicked last.
	/// It stays -1 until then, and SendPotion and OpenPopSuccessSendPotion read it after the popup
	/// round trip.
	/// </summary>
	int potionIndex = -1;

	/// <summary>
	/// Caches the panel references by child name, binds every static button to its handler, shows
	/// the First view, and builds the event bonus label from the attack rates.
	/// </summary>
	void Awake()
	{
		// Lookups go by child name under the given parent, so the prefab hierarchy must keep these
		// exact names.
		sprFire = Utility.FindGameObject(gameObject, "SpriteFireBg");
		panelAttackTop = Utility.FindGameObject(gameObject, "AttackTopPanel");
		sprEventIcon = Utility.FindGameObject(panelAttackTop, "SprEventIcon");
		lblEventText = Utility.FindGameObject(panelAttackTop, "LblEventText");
		sprAttackVS = Utility.FindGameObject(panelAttackTop, "SpriteVS");
		btnAttackBattleStart = Utility.FindGameObject(panelAttackTop, "ButtonBattleStart");

		rootAttackLeft = Utility.FindGameObject(gameObject, "LeftRoot");
		panelAttackLeftHero = Utility.FindGameObject(rootAttackLeft, "HeroPanel"); //left
		panelAttackLeftHeroInfo = Utility.FindGameObject(rootAttackLeft, "HeroInfoPanel"); //left
		panelAttackLeftHeroInfoLabel = Utility.FindGameObject(panelAttackLeftHeroInfo, "InfoLabelPanel"); //left
		panelAttackLeftHeroInfo1st = Utility.FindGameObject(panelAttackLeftHeroInfo, "UnitInfoPanel1st"); //left
		// Each info row has its own SprLevelUp marker, so the same name is searched under three
		// different parents.
		sprLeftHeroLvUp1st = Utility.FindGameObject(panelAttackLeftHeroInfo1st, "SprLevelUp"); //left
		panelAttackLeftHeroInfo2nd = Utility.FindGameObject(panelAttackLeftHeroInfo, "UnitInfoPanel2nd"); //left
		sprLeftHeroLvUp2nd = Utility.FindGameObject(panelAttackLeftHeroInfo2nd, "SprLevelUp"); //left
		panelAttackLeftHeroInfo3rd = Utility.FindGameObject(panelAttackLeftHeroInfo, "UnitInfoPanel3rd"); //left
		sprLeftHeroLvUp3rd = Utility.FindGameObject(panelAttackLeftHeroInfo3rd, "SprLevelUp"); //left

		rootAttackRight = Utility.FindGameObject(gameObject, "RightRoot");
		panelAttackRightFirst = Utility.FindGameObject(rootAttackRight, "FirstPanel");
		panelAttackRightFourth = Utility.FindGameObject(rootAttackRight, "FourthPanel");
		panelAttackRightFourthEnemy = Utility.FindGameObject(panelAttackRightFourth, "EnemyPanel");
		panelAttackRightFourthEnemyInfo = Utility.FindGameObject(panelAttackRightFourth, "EnemyInfoPanel");
		panelAttackRightFourthEnemyInfoLabel = Utility.FindGameObject(panelAttackRightFourthEnemyInfo, "InfoLabelPanel");
		panelAttackRightFourthEnemyInfo1st = Utility.FindGameObject(panelAttackRightFourthEnemyInfo, "UnitInfoPanel1st");
		panelAttackRightFourthEnemyInfo2nd = Utility.FindGameObject(panelAttackRightFourthEnemyInfo, "UnitInfoPanel2nd");
		panelAttackRightFourthEnemyInfo3rd = Utility.FindGameObject(panelAttackRightFourthEnemyInfo, "UnitInfoPanel3rd");

		// GameObject.Find only returns active objects, so BattleMenu must be active when this
		// component wakes.
		var battleMenu = GameObject.Find("BattleMenu");
		battleMenuMgr = battleMenu.GetComponent<BattleMenuManager>();
		anchorRight = Utility.FindGameObject(battleMenu, "AnchorRight");

		// UIButtonMessage calls the handler by name on the target, so these strings must match
		// method names in this class. Renaming a handler without updating its string breaks the
		// button with no compile error.
		UIButtonMessage btnMsg = btnAttackBattleStart.GetComponent<UIButtonMessage>();
		btnMsg.target = gameObject;
		btnMsg.functionName = "AttackBattleStartClicked";
		GameObject btnQuickMatch = Utility.FindGameObject(panelAttackRightFirst, "ButtonQuickMatch");
		btnMsg = btnQuickMatch.GetComponent<UIButtonMessage>();
		btnMsg.target = gameObject;
		btnMsg.functionName = "AttackQuickMatchClicked";
		GameObject btnFriendSelect = Utility.FindGameObject(panelAttackRightFirst, "ButtonFriendSelect");
		btnMsg = btnFriendSelect.GetComponent<UIButtonMessage>();
		btnMsg.target = gameObject;
		btnMsg.functionName = "AttackFriendSelectClicked";
		//----ui_Hero버튼 이벤트
		GameObject btnBox0 = Utility.FindGameObject(panelAttackLeftHeroInfo1st, "btnBox0");
		btnMsg = btnBox0.GetComponent<UIButtonMessage>();
		btnMsg.target = gameObject;
		btnMsg.functionName = "HeroSlotClicked";
		// All three slot buttons share HeroSlotClicked, which tells them apart by the button's
		// object name.
		GameObject btnBox1 = Utility.FindGameObject(panelAttackLeftHeroInfo2nd, "btnBox1");
		btnMsg = btnBox1.GetComponent<UIButtonMessage>();
		btnMsg.target = gameObject;
		btnMsg.functionName = "HeroSlotClicked";
		GameObject btnBox2 = Utility.FindGameObject(panelAttackLeftHeroInfo3rd, "btnBox2");
		btnMsg = btnBox2.GetComponent<UIButtonMessage>();
		btnMsg.target = gameObject;
		btnMsg.functionName = "HeroSlotClicked";
		//상대방 정보보기
		GameObject btnObserve = Utility.FindGameObject(panelAttackRightFourth, "ButtonObserve");
		btnMsg = btnObserve.GetComponent<UIButtonMessage>();
		btnMsg.target = gameObject;
		btnMsg.functionName = "CardEnemyHeroObserveClicked";
		// The initial SetAttackView uses battleMenuMgr and the panel references found above, so it
		// must stay after all of them.
		selectedAttackView = AttackView.First;
		SetAttackView(selectedAttackView); //ready로 뷰 초기화
		//---------event
		if (UserData.Instance.rateAttackGold != 0 || UserData.Instance.rateAttackHeroExp != 0 || UserData.Instance.rateAttackItem != 0)
		{
			sprEventIcon.SetActive(true);
			lblEventText.SetActive(true);
			// The label is the event prefix followed by each non-zero rate, with a comma only
			// after a rate that was already written. For example, gold 2, exp 0 and item 3 produce
			// the prefix, gold 2 with the multiple suffix, a comma, then item rate 3 with the
			// suffix.
			sb.Remove(0, sb.Length);
			sb.AppendFormat("{0}: ", StringText.Init(StringId.Str_Event));
			if (UserData.Instance.rateAttackGold != 0)
			{
				sb.AppendFormat("{0} {1}{2}", StringText.Init(StringId.Str_Gold), UserData.Instance.rateAttackGold, StringText.Init(StringId.Str_Multiple));
			}
			if (UserData.Instance.rateAttackHeroExp != 0)
			{
				if (UserData.Instance.rateAttackGold != 0)
				{
					sb.Append(", ");
				}
				sb.AppendFormat("{0} {1}{2}", StringText.Init(StringId.Str_Exp), UserData.Instance.rateAttackHeroExp, StringText.Init(StringId.Str_Multiple));
			}
			if (UserData.Instance.rateAttackItem != 0)
			{
				// The item rate gets a separator if either of the earlier rates was printed.
				if (UserData.Instance.rateAttackGold != 0 || UserData.Instance.rateAttackHeroExp != 0)
				{
					sb.Append(", ");
				}
				sb.AppendFormat("{0} {1}{2}", StringText.Init(StringId.Str_ItemRate), UserData.Instance.rateAttackItem, StringText.Init(StringId.Str_Multiple));
			}
			lblEventText.GetComponent<UISysFontLabel>().Text = sb.ToString();
			lblEventText.GetComponent<UISysFontLabel>().MakePixelPerfect();
		}
		else
		{
			// With no active rates the icon and label stay hidden. Update only ever hides them;
			// only Awake shows them.
			sprEventIcon.SetActive(false);
			lblEventText.SetActive(false);
		}
	}

	/// <summary>
	/// Runs after every Awake, so all panel references are cached. It fills the player's profile
	/// and hero slots, hides the enemy info rows, and warns if any attack hero has less than 1 hp.
	/// </summary>
	void Start()
	{
		UpdateUserAttackInfo();
		UpdateUsedAttackHero();
		panelAttackRightFourthEnemyInfo1st.SetActive(false);
		panelAttackRightFourthEnemyInfo2nd.SetActive(false);
		panelAttackRightFourthEnemyInfo3rd.SetActive(false);
		//check my heroes
		for (int hero_loop = 0; hero_loop < UserData.Instance.myHeroes.Count; hero_loop++)
		{
			if (UserData.Instance.myHeroes[hero_loop].usedType == CodeDefine.BTLPOS_ATTACK)
			{
				if (UserData.Instance.myHeroes[hero_loop].hp < 1)
				{
					Strings.ShowPopupAlertMsg(gameObject, MsgId.MsgBattleExistDeadUnit);
					battleMenuMgr.mapUIMgr.PlaySound(MapSound.EFT_018_ERROR);
					// Stops at the first dead hero, so the alert and error sound play only once.
					break;
				}
			}
		}
	}

	/// <summary>
	/// Checks the event rates every frame. Only the all-zero case does anything, and it hides the
	/// icon and label.
	/// </summary>
	void Update()
	{
		//---------event
		if (UserData.Instance.rateAttackGold != 0 || UserData.Instance.rateAttackHeroExp != 0 || UserData.Instance.rateAttackItem != 0)
		{
		}
		else
		{
			sprEventIcon.SetActive(false);
			lblEventText.SetActive(false);
		}
	}

	/// <summary>
	/// Drops every cached reference, empties and releases the text buffer, then unloads unused
	/// assets and forces a garbage collection. After this, no method that touches sb or the panels
	/// can run.
	/// </summary>
	void OnDestroy()
	{
		sprFire = null;
		panelAttackTop = null;
		sprEventIcon = null;
		lblEventText = null;
		sprAttackVS = null;
		btnAttackBattleStart = null;
		rootAttackLeft = null;
		panelAttackLeftHero = null;
		panelAttackLeftHeroInfo = null;
		panelAttackLeftHeroInfoLabel = null;
		panelAttackLeftHeroInfo1st = null;
		sprLeftHeroLvUp1st = null;
		panelAttackLeftHeroInfo2nd = null;
		sprLeftHeroLvUp2nd = null;
		panelAttackLeftHeroInfo3rd = null;
		sprLeftHeroLvUp3rd = null;
		rootAttackRight = null;
		panelAttackRightFirst = null;
		panelAttackRightFourth = null;
		panelAttackRightFourthEnemy = null;
		panelAttackRightFourthEnemyInfo = null;
		panelAttackRightFourthEnemyInfoLabel = null;
		panelAttackRightFourthEnemyInfo1st = null;
		panelAttackRightFourthEnemyInfo2nd = null;
		panelAttackRightFourthEnemyInfo3rd = null;
		anchorRight = null;
		panelFriend = null;
		panelAttackRightSecond = null;
		panelAttackRightThird = null;
		panelAttackRightThirdScroll = null;
		objAttackRightThirdScrollGrid = null;
		friends = null;
		battleMenuMgr = null;
		selectedCboxFavorite = null;
		myThumbnail = null;
		enemyThumbnail = null;
		sb.Remove(0, sb.Length);
		sb = null;
		Resources.UnloadUnusedAssets();
		GC.Collect();
	}

	/// <summary>
	/// Applies one view step. It always destroys any existing friend scroll list first, then sets
	/// the right-hand panels, the VS sprite, the battle start button and the back button. Only the
	/// Fourth view turns the back button on.
	/// </summary>
	public void SetAttackView(AttackView viewId)
	{
		attackView = viewId;
		// Clearing the scroll list here means the Third view rebuilds it from friendUsers every
		// time, and no other view keeps an old list.
		InitAttackViewFriendList();
		switch(viewId)
		{
		case AttackView.First:
			panelAttackRightFirst.SetActive(true);
			panelAttackRightFourth.SetActive(false);
			sprAttackVS.SetActive(false);
			btnAttackBattleStart.SetActive(false);
			battleMenuMgr.SetBackButton(false); //back기능처리
			break;
		case AttackView.Second:
			panelAttackRightFirst.SetActive(false);
			panelAttackRightFourth.SetActive(false);
			sprAttackVS.SetActive(false);
			btnAttackBattleStart.SetActive(false);
			// This must run before the two panel activations below, because panelAttackRightSecond
			// and panelAttackRightThird are only found inside the prefab it instantiates.
			SetAttackViewFriendPanel();
			panelAttackRightSecond.SetActive(true);
			panelAttackRightThird.SetActive(false);
			battleMenuMgr.SetBackButton(false); //back기능처리
			break;
		case AttackView.Third:
			panelAttackRightFirst.SetActive(false);
			panelAttackRightFourth.SetActive(false);
			sprAttackVS.SetActive(false);
			btnAttackBattleStart.SetActive(false);
			// The Third view relies on the friend prefab already existing; InitFriends calls
			// SetAttackViewFriendPanel before switching here.
			SetAttackViewFriendList();
			battleMenuMgr.SetBackButton(false); //back기능처리
			break;
		case AttackView.Fourth:
			panelAttackRightFirst.SetActive(false);
			panelAttackRightFourth.SetActive(true);
			sprAttackVS.SetActive(true);
			// Each opponent starts unobserved: the observe button is shown again, and the loop
			// below puts the enemy sprites back to the placeholder.
			enemyObserved = false;
			Utility.FindGameObject(panelAttackRightFourth, "ButtonObserve").SetActiveRecursively(true);
			//---상대방 시체 초기화
			for (int heroInfo_loop = 0; heroInfo_loop < 3; heroInfo_loop++)
			{
				// SprEnemy1 to SprEnemy3 match enemy slots 0 to 2. Each gets the placeholder
				// atlas, sprite and animation prefix until ObserverEnemyHeroData swaps in the real
				// heroes.
				GameObject sprHero = Utility.FindGameObject(panelAttackRightFourthEnemy, "SprEnemy" + (heroInfo_loop + 1));
				UISprite sprite = sprHero.GetComponent<UISprite>();
				UISpriteAnimation spriteAni = sprHero.GetComponent<UISpriteAnimation>();
				sprite.atlas = Utility.GetTownAtlas("AOH_Build/Atlas/Battle/AtlasBattleMenu");
				sprite.spriteName = "ui_battle-ui_query00";
				sprite.MakePixelPerfect();
				spriteAni.namePrefix = "ui_battle-ui_query";
			}
			//---버튼
			ReadyButtonChanger();
			// enemyObserved was just set to false, so this call hides all three enemy info rows.
			UpdateEnemyHeroInfo(UserData.Instance.selectedUser);
			//-----------friendPanel delete
			if (panelFriend != null)
			{
				// The friend prefab is not needed once an opponent is chosen. It is destroyed at
				// once and unused assets are released.
				DestroyImmediate(panelFriend.gameObject);
				panelFriend = null;
				Resources.UnloadUnusedAssets();
			}
			battleMenuMgr.SetBackButton(true); //back기능처리
			break;
		}
	}

	/// <summary>
	/// Shows the battle start button only while the Fourth view is selected and at least one owned
	/// hero is in the attack position. Outside the Fourth view the button is left as it is.
	/// </summary>
	public void ReadyButtonChanger()
	{
		if (selectedAttackView == AttackView.Fourth)
		{
			bool isHeroUse = false;
			for (int my_loop = 0; my_loop < UserData.Instance.myHeroes.Count; my_loop++)
			{
				if (UserData.Instance.myHeroes[my_loop].usedType == CodeDefine.BTLPOS_ATTACK)
				{
					isHeroUse = true;
					break;
				}
			}
			if (isHeroUse == true)
			{
				btnAttackBattleStart.SetActive(true);
			}
			else
			{
				btnAttackBattleStart.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Reports whether the friend prefab is currently built.
	/// </summary>
	public bool IsFriendListExist()
	{
		if (panelFriend != null)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Builds the friend prefab under AnchorRight and wires its close button and its waiting panel.
	/// Calls made while panelFriend exists do nothing.
	/// </summary>
	private void SetAttackViewFriendPanel()
	{
		if (panelFriend == null)
		{
//--------------------------------------------------------
			var ad = Instantiate(Utility.GetTownPrefab("Battle/BattleAttackFriend"), Vector3.zero, Quaternion.identity) as GameObject;
			panelFriend = ad.transform;
			panelFriend.parent = anchorRight.transform;
			// Position and scale are set after parenting, so they are relative to AnchorRight.
			panelFriend.localPosition = new Vector3(0, 0, -26);
			panelFriend.localScale = new Vector3(1, 1, 1);
//--------------------------------------------------------
			panelAttackRightSecond = Utility.FindGameObject(panelFriend.gameObject, "SecondPanel");
			panelAttackRightThird = Utility.FindGameObject(panelFriend.gameObject, "ThirdPanel");

			GameObject btnClose = Utility.FindGameObject(panelFriend.gameObject, "BtnClose");
			UIButtonMessage btnMsg = btnClose.GetComponent<UIButtonMessage>();
			btnMsg.target = gameObject;
			// The close button returns to the First view through NetworkCancelBtnClicked.
			btnMsg.functionName = "NetworkCancelBtnClicked";
			// The waiting panel itself is bound to NetLoadForceNextAttackView.
			btnMsg = panelAttackRightSecond.GetComponent<UIButtonMessage>();
			btnMsg.target = gameObject;
			btnMsg.functionName = "NetLoadForceNextAttackView";
		}
	}

	/// <summary>
	/// Builds the Third view: a new scroll prefab under the Third panel, a more button, one item
	/// for each entry in UserData.Instance.friendUsers, and then a grid layout. It requires
	/// SetAttackViewFriendPanel to have run, and relies on SetAttackView having destroyed any
	/// earlier scroll list.
	/// </summary>
	private void SetAttackViewFriendList()
	{
		panelAttackRightSecond.SetActive(false);
		panelAttackRightThird.SetActive(true);
//--------------------------------------------------------
		var ad = Instantiate(Utility.GetTownPrefab("Battle/BattleAttackFriendScroll"), Vector3.zero, Quaternion.identity) as GameObject;
		panelAttackRightThirdScroll = ad.transform;
		panelAttackRightThirdScroll.parent = panelAttackRightThird.transform;
		//----더보기버튼 추가
		GameObject btnMoreList = Utility.FindGameObject(panelAttackRightThirdScroll.gameObject, "BtnMoreList");
		UIButtonMessage btnMsg1 = btnMoreList.GetComponent<UIButtonMessage>();
		btnMsg1.target = gameObject;
		btnMsg1.functionName = "MoreListClicked";
//--------------------------------------------------------
		panelAttackRightThirdScroll.localPosition = new Vector3(0, 0, -26);
		panelAttackRightThirdScroll.localScale = new Vector3(1, 1, 1);
		objAttackRightThirdScrollGrid = Utility.FindGameObject(panelAttackRightThirdScroll.gameObject, "Grid");

		// Today's date is fetched once for the whole list and compared, trimmed, with each
		// friend's lastPotionDate.
		string today = AppGlobals.GetTodayDate();
		for (int loop = 0; loop < UserData.Instance.friendUsers.Count; loop++)
		{
//--------------------------------------------------------
			var ad1 = Instantiate(Utility.GetTownPrefab("Battle/BattleAttackFriendItem"), Vector3.zero, Quaternion.identity) as GameObject;
			// Each item is renamed to its list index at the end of the loop. The click handlers
			// and OpenPopSuccessSendPotion use that name to find the friend entry and the item.
			var tr = ad1.transform;
			tr.transform.parent = objAttackRightThirdScrollGrid.transform;
			tr.localPosition = new Vector3(0, 0, 0);
			tr.localScale = new Vector3(1, 1, 1);
			// Any UIPanel on the item is removed so the item keeps no panel of its own inside the
			// grid. Scale and position are then reset to match the parent.
			if (tr.GetComponent<UIPanel>() != null)
			{
				Destroy(tr.GetComponent<UIPanel>());
			}
			tr.localScale = tr.parent.localScale;
			tr.localPosition = Vector3.zero;
//--------------------------------------------------------
			GameObject lblUserID = Utility.FindGameObject(tr.gameObject, "LblUserID");
			UISysFontLabel lbl1 = lblUserID.GetComponent<UISysFontLabel>();
			lbl1.Text = UserData.Instance.friendUsers[loop].userID;
			// The whole item acts as the friend button; ScrollFriendClicked parses the item's name
			// as the friend index.
			UIButtonMessage btnMsg = tr.GetComponent<UIButtonMessage>();
			btnMsg.target = gameObject;
			btnMsg.functionName = "ScrollFriendClicked";
			//----------------------potion
			GameObject btnPotion = Utility.FindGameObject(tr.gameObject, "BtnPotion");
			// The potion button's parent is the item, so PotionButtonClicked parses that parent's
			// name as the index.
			btnMsg = btnPotion.GetComponent<UIButtonMessage>();
			btnMsg.target = gameObject;
			btnMsg.functionName = "PotionButtonClicked";
			//---투척한지 하루가 지났는가?
			string potionDate = UserData.Instance.friendUsers[loop].lastPotionDate;
			if (potionDate == null)
			{
				//----기능활성화
				GameObject btnClick = Utility.FindGameObject(btnPotion, "Background");
				UISprite bg = btnClick.GetComponent<UISprite>();
				bg.alpha = 1f;
			}
			else if (today.Trim() == potionDate)
			{
				//----배경에 +표시하여 숨김처리
				GameObject btnClick = Utility.FindGameObject(btnPotion, "Background");
				UISprite bg = btnClick.GetComponent<UISprite>();
				bg.alpha = 0.2f;
			}
			else
			{
				//----기능활성화
				GameObject btnClick = Utility.FindGameObject(btnPotion, "Background");
				UISprite bg = btnClick.GetComponent<UISprite>();
				bg.alpha = 1f;
			}
			//--------즐겨찾기
			GameObject Fav = Utility.FindGameObject(tr.gameObject, "Favorite");
			// With a positive favorite score, the star count is 1 plus one per full 10 points,
			// capped at 5; stars below that count are on and the rest off. For example, favorite
			// 23 gives 1 + 2 = 3, so SprStar0 to SprStar2 are on and SprStar3 and SprStar4 are
			// off. Favorite 0 leaves all five off, and favorite 60 gives 7, which is capped to 5.
			UISprite sprStage;
			int temp = 0;
			for (int height_loop = 0; height_loop < 5; height_loop++)
			{
				sprStage = Utility.FindGameObject(Fav, "SprStar"  + (height_loop)).GetComponent<UISprite>();
				//점수가 있으면 최하1개는 호출 값
				if(UserData.Instance.friendUsers[loop].favorite>0)
					temp =1;
				//10단위 마다 1개씩 증가
				temp += UserData.Instance.friendUsers[loop].favorite/10;
				//최대는 5단위
				if (temp > 5)
					temp = 5;
				// Star indices run from 0 to 4, so an index below the count means the star is lit.
				if (height_loop >= temp)
					sprStage.spriteName = "ui_friends_bookmark_off";
				else
					sprStage.spriteName = "ui_friends_bookmark_on";
			}
			
			//두번 등록되는 것 방지
			tr.gameObject.name = string.Empty + loop;
		}
		// Reposition lays out all the newly added items in the grid once they have been created.
		objAttackRightThirdScrollGrid.GetComponent<UIGrid>().Reposition();
	}

	/// <summary>
	/// Destroys the scroll list immediately so a rebuilt list never exists alongside the old one in
	/// the same frame. Both references are cleared so later checks treat the list as gone.
	/// </summary>
	public void InitAttackViewFriendList()
	{
		if (panelAttackRightThirdScroll != null)
		{
			DestroyImmediate(panelAttackRightThirdScroll.gameObject);
			panelAttackRightThirdScroll = null;
			objAttackRightThirdScrollGrid = null;
			Resources.UnloadUnusedAssets();
		}
	}

	/// <summary>
	/// Redraws the three left hero sprites. All three are hidden first, then each owned hero in the
	/// attack position is shown at SprHero(useSlot + 1) with its stand atlas; for example, useSlot
	/// 1 appears in SprHero2. The info rows are refreshed afterwards.
	/// </summary>
	public void UpdateUsedAttackHero()
	{
		Utility.FindGameObject(panelAttackLeftHero, "SprHero1").SetActiveRecursively(false);
		Utility.FindGameObject(panelAttackLeftHero, "SprHero2").SetActiveRecursively(false);
		Utility.FindGameObject(panelAttackLeftHero, "SprHero3").SetActiveRecursively(false);
		for (int my_loop = 0; my_loop < UserData.Instance.myHeroes.Count; my_loop++)
		{
			if (UserData.Instance.myHeroes[my_loop].usedType == CodeDefine.BTLPOS_ATTACK)
			{
				GameObject sprHero = Utility.FindGameObject(panelAttackLeftHero, "SprHero" + (UserData.Instance.myHeroes[my_loop].useSlot + 1));
				sprHero.SetActive(true);
				UISprite sprite = sprHero.GetComponent<UISprite>();
				UISpriteAnimation spriteAni = sprHero.GetComponent<UISpriteAnimation>();
				sprite.atlas = Utility.GetTownCardAtlas(Xmls.Instance.heroNames[UserData.Instance.myHeroes[my_loop].nameId].standAtlas);
				// The sprite starts on frame 0 of the hero's stand sequence, and the animation
				// uses the same prefix for its frames.
				sprite.spriteName = Xmls.Instance.heroNames[UserData.Instance.myHeroes[my_loop].nameId].standSpritePrefixName + "0";
				sprite.MakePixelPerfect();
				spriteAni.namePrefix = Xmls.Instance.heroNames[UserData.Instance.myHeroes[my_loop].nameId].standSpritePrefixName;
			}
		}
		UpdateUserHeroInfo();
	}

	/// <summary>
	/// Fills the three left info rows. Rows 2 and 3 are shown according to how many heroes the
	/// player owns in total, not how many are assigned. Each row is reset to the empty label, then
	/// filled from the attack hero whose useSlot is 0, 1 or 2.
	/// </summary>
	private void UpdateUserHeroInfo()
	{
		if (UserData.Instance.myHeroes.Count >= 2)
		{
			panelAttackLeftHeroInfo2nd.SetActive(true);
		}
		else
		{
			panelAttackLeftHeroInfo2nd.SetActive(false);
		}
		if (UserData.Instance.myHeroes.Count >= 3)
		{
			panelAttackLeftHeroInfo3rd.SetActive(true);
		}
		else
		{
			panelAttackLeftHeroInfo3rd.SetActive(false);
		}
		//---------------------------------------------------------------------줄1
		GameObject lblEmpty1 = Utility.FindGameObject(panelAttackLeftHeroInfo1st, "LblEmpty");
		GameObject lblLevel1 = Utility.FindGameObject(panelAttackLeftHeroInfo1st, "LblLevel");
		GameObject lblName1 = Utility.FindGameObject(panelAttackLeftHeroInfo1st, "LblName");
		GameObject sprGrade1 = Utility.FindGameObject(panelAttackLeftHeroInfo1st, "SprGrade");
		GameObject backStat1 = Utility.FindGameObject(panelAttackLeftHeroInfo1st, "ProgHp");
		GameObject backExp1 = Utility.FindGameObject(panelAttackLeftHeroInfo1st, "ProgExp");
		//---------------------------------------------------------------------줄2
		GameObject lblEmpty2 = Utility.FindGameObject(panelAttackLeftHeroInfo2nd, "LblEmpty");
		GameObject lblLevel2 = Utility.FindGameObject(panelAttackLeftHeroInfo2nd, "LblLevel");
		GameObject lblName2 = Utility.FindGameObject(panelAttackLeftHeroInfo2nd, "LblName");
		GameObject sprGrade2 = Utility.FindGameObject(panelAttackLeftHeroInfo2nd, "SprGrade");
		GameObject backStat2 = Utility.FindGameObject(panelAttackLeftHeroInfo2nd, "ProgHp");
		GameObject backExp2 = Utility.FindGameObject(panelAttackLeftHeroInfo2nd, "ProgExp");
		//---------------------------------------------------------------------줄3
		GameObject lblEmpty3 = Utility.FindGameObject(panelAttackLeftHeroInfo3rd, "LblEmpty");
		GameObject lblLevel3 = Utility.FindGameObject(panelAttackLeftHeroInfo3rd, "LblLevel");
		GameObject lblName3 = Utility.FindGameObject(panelAttackLeftHeroInfo3rd, "LblName");
		GameObject sprGrade3 = Utility.FindGameObject(panelAttackLeftHeroInfo3rd, "SprGrade");
		GameObject backStat3 = Utility.FindGameObject(panelAttackLeftHeroInfo3rd, "ProgHp");
		GameObject backExp3 = Utility.FindGameObject(panelAttackLeftHeroInfo3rd, "ProgExp");
		//--변수 초기화
		lblEmpty1.SetActive(true);
		lblLevel1.SetActive(false);
		lblName1.SetActive(false);
		sprGrade1.SetActive(false);
		backStat1.GetComponent<UISlider>().sliderValue = 0f;
		backExp1.GetComponent<UISlider>().sliderValue = 0f;
		sprLeftHeroLvUp1st.SetActive(false);
		lblEmpty2.SetActive(true);
		lblLevel2.SetActive(false);
		lblName2.SetActive(false);
		sprGrade2.SetActive(false);
		backStat2.GetComponent<UISlider>().sliderValue = 0f;
		backExp2.GetComponent<UISlider>().sliderValue = 0f;
		sprLeftHeroLvUp2nd.SetActive(false);
		lblEmpty3.SetActive(true);
		lblLevel3.SetActive(false);
		lblName3.SetActive(false);
		sprGrade3.SetActive(false);
		backStat3.GetComponent<UISlider>().sliderValue = 0f;
		backExp3.GetComponent<UISlider>().sliderValue = 0f;
		sprLeftHeroLvUp3rd.SetActive(false);

		// Heroes outside the attack position, or with a useSlot other than 0 to 2, leave their
		// rows in the reset state.
		for (int hero_loop = 0; hero_loop < UserData.Instance.myHeroes.Count; hero_loop++)
		{
			if (UserData.Instance.myHeroes[hero_loop].usedType == CodeDefine.BTLPOS_ATTACK)
			{
				if (UserData.Instance.myHeroes[hero_loop].useSlot == 0)
				{
					lblEmpty1.SetActive(false);
					lblLevel1.SetActive(true);
					lblLevel1.GetComponent<UISysFontLabel>().Text = "LV." + UserData.Instance.myHeroes[hero_loop].level;
					lblLevel1.GetComponent<UISysFontLabel>().MakePixelPerfect();
					lblName1.SetActive(true);
					lblName1.GetComponent<UISysFontLabel>().Text = Xmls.Instance.heroNames[UserData.Instance.myHeroes[hero_loop].nameId].name;
					lblName1.GetComponent<UISysFontLabel>().MakePixelPerfect();
					sprGrade1.SetActive(true);
					UISprite sprite = sprGrade1.GetComponent<UISprite>();
					sprite.spriteName = "ui_unit_sellectcard_rank_" + UserData.Instance.myHeroes[hero_loop].grade;
					sprite.MakePixelPerfect();
					backStat1.GetComponent<UISlider>().sliderValue = UserData.Instance.myHeroes[hero_loop].hp / UserData.Instance.myHeroes[hero_loop].hpMax;
					backExp1.GetComponent<UISlider>().sliderValue = UserData.Instance.myHeroes[hero_loop].exp / UserData.Instance.myHeroes[hero_loop].expMax;
					// The level-up marker shows when the hero has unspent stat or skill points.
					if (UserData.Instance.myHeroes[hero_loop].statPoint > 0 || UserData.Instance.myHeroes[hero_loop].skillPoint > 0)
					{
						sprLeftHeroLvUp1st.SetActive(true);
					}
				}
				else if (UserData.Instance.myHeroes[hero_loop].useSlot == 1)
				{
					lblEmpty2.SetActive(false);
					lblLevel2.SetActive(true);
					lblLevel2.GetComponent<UISysFontLabel>().Text = "LV." + UserData.Instance.myHeroes[hero_loop].level;
					lblLevel2.GetComponent<UISysFontLabel>().MakePixelPerfect();
					lblName2.SetActive(true);
					lblName2.GetComponent<UISysFontLabel>().Text = Xmls.Instance.heroNames[UserData.Instance.myHeroes[hero_loop].nameId].name;
					lblName2.GetComponent<UISysFontLabel>().MakePixelPerfect();
					sprGrade2.SetActive(true);
					UISprite sprite = sprGrade2.GetComponent<UISprite>();
					sprite.spriteName = "ui_unit_sellectcard_rank_" + UserData.Instance.myHeroes[hero_loop].grade;
					sprite.MakePixelPerfect();
					backStat2.GetComponent<UISlider>().sliderValue = UserData.Instance.myHeroes[hero_loop].hp / UserData.Instance.myHeroes[hero_loop].hpMax;
					backExp2.GetComponent<UISlider>().sliderValue = UserData.Instance.myHeroes[hero_loop].exp / UserData.Instance.myHeroes[hero_loop].expMax;
					if (UserData.Instance.myHeroes[hero_loop].statPoint > 0 || UserData.Instance.myHeroes[hero_loop].skillPoint > 0)
					{
						sprLeftHeroLvUp2nd.SetActive(true);
					}
				}
				else if (UserData.Instance.myHeroes[hero_loop].useSlot == 2)
				{
					lblEmpty3.SetActive(false);
					lblLevel3.SetActive(true);
					lblLevel3.GetComponent<UISysFontLabel>().Text = "LV." + UserData.Instance.myHeroes[hero_loop].level;
					lblLevel3.GetComponent<UISysFontLabel>().MakePixelPerfect();
					lblName3.SetActive(true);
					lblName3.GetComponent<UISysFontLabel>().Text = Xmls.Instance.heroNames[UserData.Instance.myHeroes[hero_loop].nameId].name;
					lblName3.GetComponent<UISysFontLabel>().MakePixelPerfect();
					sprGrade3.SetActive(true);
					UISprite sprite = sprGrade3.GetComponent<UISprite>();
					sprite.spriteName = "ui_unit_sellectcard_rank_" + UserData.Instance.myHeroes[hero_loop].grade;
					sprite.MakePixelPerfect();
					backStat3.GetComponent<UISlider>().sliderValue = UserData.Instance.myHeroes[hero_loop].hp / UserData.Instance.myHeroes[hero_loop].hpMax;
					backExp3.GetComponent<UISlider>().sliderValue = UserData.Instance.myHeroes[hero_loop].exp / UserData.Instance.myHeroes[hero_loop].expMax;
					if (UserData.Instance.myHeroes[hero_loop].statPoint > 0 || UserData.Instance.myHeroes[hero_loop].skillPoint > 0)
					{
						sprLeftHeroLvUp3rd.SetActive(true);
					}
				}
			}
		}
	}

	/// <summary>
	/// Rebuilds the player's profile block. It destroys any previous face thumbnail, creates a new
	/// one from the user's face URL under the same parent as SprProfileBase, and writes the level
	/// and name, win and lose labels.
	/// </summary>
	private void UpdateUserAttackInfo()
	{
		GameObject backImg = Utility.FindGameObject(panelAttackLeftHeroInfo, "SprProfileBase");
		if (myThumbnail != null)
		{
			Destroy(myThumbnail);
		}
		var ad = Instantiate(Utility.GetTownPrefab("Map/ThumbnailFace"), Vector3.zero, Quaternion.identity) as GameObject;
		myThumbnail = ad;
		myThumbnail.GetComponent<MyThumbnail>().SetUrl(AppGlobals.USER_FACE_URL);
		myThumbnail.transform.parent = backImg.transform.parent;
		Vector3 thumbPos = backImg.transform.localPosition;
		// The thumbnail takes the profile base's local position moved by 1 on z, with a fixed
		// scale and rotation.
		thumbPos.z += 1f;
		myThumbnail.transform.localPosition = thumbPos;
		Vector3 thumScale = new Vector3(6, 1, 6);
		myThumbnail.transform.localScale = thumScale;
		Quaternion thumRotate = Quaternion.Euler(new Vector3(90, 180, 0));
		myThumbnail.transform.localRotation = thumRotate;
		Utility.FindGameObject(panelAttackLeftHeroInfoLabel, "LblLevelName").GetComponent<UISysFontLabel>().Text = "LV." + UserData.Instance.getUserLevel() + " " + UserData.Instance.userName;
		Utility.FindGameObject(panelAttackLeftHeroInfoLabel, "LblLevelName").GetComponent<UISysFontLabel>().MakePixelPerfect();
		Utility.FindGameObject(panelAttackLeftHeroInfoLabel, "LblWin").GetComponent<UISysFontLabel>().Text = "WIN: " + AppGlobals.USER_WIN;
		Utility.FindGameObject(panelAttackLeftHeroInfoLabel, "LblWin").GetComponent<UISysFontLabel>().MakePixelPerfect();
		// Losses are total battles minus wins; for example, USER_BATTLE 10 and USER_WIN 4 show
		// LOSE: 6.
		Utility.FindGameObject(panelAttackLeftHeroInfoLabel, "LblJumsu").GetComponent<UISysFontLabel>().Text = "LOSE: " + (AppGlobals.USER_BATTLE - AppGlobals.USER_WIN);
		Utility.FindGameObject(panelAttackLeftHeroInfoLabel, "LblJumsu").GetComponent<UISysFontLabel>().MakePixelPerfect();
	}

	/// <summary>
	/// Shows the enemy info rows only after observation. Row 1 is shown, and rows 2 and 3 are shown
	/// when the opponent has a hero in defense slot 1 or 2. Before observation all three rows are
	/// hidden.
	/// </summary>
	private void UpdateEnemyHeroInfo(BattleFriend friend)
	{
		if (enemyObserved == true)
		{
			panelAttackRightFourthEnemyInfo1st.SetActive(true);
			if (friend.usedDefenseHeroes[1] != null && friend.usedDefenseHeroes.Length >= 2)
			{
				panelAttackRightFourthEnemyInfo2nd.SetActive(true);
			}
			else
			{
				panelAttackRightFourthEnemyInfo2nd.SetActive(false);
			}
			if (friend.usedDefenseHeroes[2] != null && friend.usedDefenseHeroes.Length >= 3)
			{
				panelAttackRightFourthEnemyInfo3rd.SetActive(true);
			}
			else
			{
				panelAttackRightFourthEnemyInfo3rd.SetActive(false);
			}
		}
		else
		{
			panelAttackRightFourthEnemyInfo1st.SetActive(false);
			panelAttackRightFourthEnemyInfo2nd.SetActive(false);
			panelAttackRightFourthEnemyInfo3rd.SetActive(false);
		}
	}

	//정보보기
	public void ObserverEnemyHeroData()
	{
		// Marks the opponent as observed and replaces the placeholder sprites with the heroes in
		// selectedUser.usedDefenseHeroes. It fills the three enemy info rows the same way
		// UpdateUserHeroInfo does for the player, then hides the observe button and shows the
		// rows.
		enemyObserved = true;
		Utility.FindGameObject(panelAttackRightFourthEnemy, "SprEnemy1").SetActiveRecursively(false);
		Utility.FindGameObject(panelAttackRightFourthEnemy, "SprEnemy2").SetActiveRecursively(false);
		Utility.FindGameObject(panelAttackRightFourthEnemy, "SprEnemy3").SetActiveRecursively(false);
		// Null slots are skipped. A filled slot shows its sprite only when its usedType is the
		// attack position, which matches how SetSelectedFriendCharacters fills the array.
		for (int my_loop = 0; my_loop < UserData.Instance.selectedUser.usedDefenseHeroes.Length; my_loop++)
		{
			if (UserData.Instance.selectedUser.usedDefenseHeroes[my_loop] != null)
			{
				GameObject sprHero = Utility.FindGameObject(panelAttackRightFourthEnemy, "SprEnemy" + (UserData.Instance.selectedUser.usedDefenseHeroes[my_loop].useSlot + 1));
				if (UserData.Instance.selectedUser.usedDefenseHeroes[my_loop].usedType == CodeDefine.BTLPOS_ATTACK)
				{
					sprHero.SetActiveRecursively(true);
					UISprite sprite = sprHero.GetComponent<UISprite>();
					UISpriteAnimation spriteAni = sprHero.GetComponent<UISpriteAnimation>();
					sprite.atlas = Utility.GetTownCardAtlas(Xmls.Instance.heroNames[UserData.Instance.selectedUser.usedDefenseHeroes[my_loop].nameId].standAtlas);
					sprite.spriteName = Xmls.Instance.heroNames[UserData.Instance.selectedUser.usedDefenseHeroes[my_loop].nameId].standSpritePrefixName + "0";
					sprite.MakePixelPerfect();
					spriteAni.namePrefix = Xmls.Instance.heroNames[UserData.Instance.selectedUser.usedDefenseHeroes[my_loop].nameId].standSpritePrefixName;
				}
				else
				{
					sprHero.SetActiveRecursively(false);
				}
			}
		}
		//---------------------------------------------------------------------줄1
		GameObject lblEmpty1 = Utility.FindGameObject(panelAttackRightFourthEnemyInfo1st, "LblEmpty");
		GameObject lblLevel1 = Utility.FindGameObject(panelAttackRightFourthEnemyInfo1st, "LblLevel");
		GameObject lblName1 = Utility.FindGameObject(panelAttackRightFourthEnemyInfo1st, "LblName");
		GameObject sprGrade1 = Utility.FindGameObject(panelAttackRightFourthEnemyInfo1st, "SprGrade");
		GameObject backStat1 = Utility.FindGameObject(panelAttackRightFourthEnemyInfo1st, "ProgHp");
		GameObject backExp1 = Utility.FindGameObject(panelAttackRightFourthEnemyInfo1st, "ProgExp");
		//---------------------------------------------------------------------줄2
		GameObject lblEmpty2 = Utility.FindGameObject(panelAttackRightFourthEnemyInfo2nd, "LblEmpty");
		GameObject lblLevel2 = Utility.FindGameObject(panelAttackRightFourthEnemyInfo2nd, "LblLevel");
		GameObject lblName2 = Utility.FindGameObject(panelAttackRightFourthEnemyInfo2nd, "LblName");
		GameObject sprGrade2 = Utility.FindGameObject(panelAttackRightFourthEnemyInfo2nd, "SprGrade");
		GameObject backStat2 = Utility.FindGameObject(panelAttackRightFourthEnemyInfo2nd, "ProgHp");
		GameObject backExp2 = Utility.FindGameObject(panelAttackRightFourthEnemyInfo2nd, "ProgExp");
		//---------------------------------------------------------------------줄3
		GameObject lblEmpty3 = Utility.FindGameObject(panelAttackRightFourthEnemyInfo3rd, "LblEmpty");
		GameObject lblLevel3 = Utility.FindGameObject(panelAttackRightFourthEnemyInfo3rd, "LblLevel");
		GameObject lblName3 = Utility.FindGameObject(panelAttackRightFourthEnemyInfo3rd, "LblName");
		GameObject sprGrade3 = Utility.FindGameObject(panelAttackRightFourthEnemyInfo3rd, "SprGrade");
		GameObject backStat3 = Utility.FindGameObject(panelAttackRightFourthEnemyInfo3rd, "ProgHp");
		GameObject backExp3 = Utility.FindGameObject(panelAttackRightFourthEnemyInfo3rd, "ProgExp");
		//--변수 초기화
		lblEmpty1.SetActive(true);
		lblLevel1.SetActive(false);
		lblName1.SetActive(false);
		sprGrade1.SetActive(false);
		backStat1.GetComponent<UISlider>().sliderValue = 0f;
		backExp1.GetComponent<UISlider>().sliderValue = 0f;
		lblEmpty2.SetActive(true);
		lblLevel2.SetActive(false);
		lblName2.SetActive(false);
		sprGrade2.SetActive(false);
		backStat2.GetComponent<UISlider>().sliderValue = 0f;
		backExp2.GetComponent<UISlider>().sliderValue = 0f;
		lblEmpty3.SetActive(true);
		lblLevel3.SetActive(false);
		lblName3.SetActive(false);
		sprGrade3.SetActive(false);
		backStat3.GetComponent<UISlider>().sliderValue = 0f;
		backExp3.GetComponent<UISlider>().sliderValue = 0f;

		for (int hero_loop = 0; hero_loop < UserData.Instance.selectedUser.usedDefenseHeroes.Length; hero_loop++)
		{
			// Uses the same slot mapping as the sprite loop: useSlot 0, 1 and 2 fill rows 1, 2 and
			// 3, and empty or non-attack slots keep the reset row.
			if (UserData.Instance.selectedUser.usedDefenseHeroes[hero_loop] != null && UserData.Instance.selectedUser.usedDefenseHeroes[hero_loop].usedType == CodeDefine.BTLPOS_ATTACK)
			{
				if (UserData.Instance.selectedUser.usedDefenseHeroes[hero_loop].useSlot == 0)
				{
					lblEmpty1.SetActive(false);
					lblLevel1.SetActive(true);
					lblLevel1.GetComponent<UISysFontLabel>().Text = "LV." + UserData.Instance.selectedUser.usedDefenseHeroes[hero_loop].level;
					lblLevel1.GetComponent<UISysFontLabel>().MakePixelPerfect();
					lblName1.SetActive(true);
					lblName1.GetComponent<UISysFontLabel>().Text = Xmls.Instance.heroNames[UserData.Instance.selectedUser.usedDefenseHeroes[hero_loop].nameId].name;
					lblName1.GetComponent<UISysFontLabel>().MakePixelPerfect();
					sprGrade1.SetActive(true);
					UISprite sprite = sprGrade1.GetComponent<UISprite>();
					sprite.spriteName = "ui_unit_sellectcard_rank_" + UserData.Instance.selectedUser.usedDefenseHeroes[hero_loop].grade;
					sprite.MakePixelPerfect();
					backStat1.GetComponent<UISlider>().sliderValue = UserData.Instance.selectedUser.usedDefenseHeroes[hero_loop].hp / UserData.Instance.selectedUser.usedDefenseHeroes[hero_loop].hpMax;
					backExp1.GetComponent<UISlider>().sliderValue = UserData.Instance.selectedUser.usedDefenseHeroes[hero_loop].exp / UserData.Instance.selectedUser.usedDefenseHeroes[hero_loop].expMax;
				}
				else if (UserData.Instance.selectedUser.usedDefenseHeroes[hero_loop].useSlot == 1)
				{
					lblEmpty2.SetActive(false);
					lblLevel2.SetActive(true);
					lblLevel2.GetComponent<UISysFontLabel>().Text = "LV." + UserData.Instance.selectedUser.usedDefenseHeroes[hero_loop].level;
					lblLevel2.GetComponent<UISysFontLabel>().MakePixelPerfect();
					lblName2.SetActive(true);
					lblName2.GetComponent<UISysFontLabel>().Text = Xmls.Instance.heroNames[UserData.Instance.selectedUser.usedDefenseHeroes[hero_loop].nameId].name;
					lblName2.GetComponent<UISysFontLabel>().MakePixelPerfect();
					sprGrade2.SetActive(true);
					UISprite sprite = sprGrade2.GetComponent<UISprite>();
					sprite.spriteName = "ui_unit_sellectcard_rank_" + UserData.Instance.selectedUser.usedDefenseHeroes[hero_loop].grade;
					sprite.MakePixelPerfect();
					backStat2.GetComponent<UISlider>().sliderValue = UserData.Instance.selectedUser.usedDefenseHeroes[hero_loop].hp / UserData.Instance.selectedUser.usedDefenseHeroes[hero_loop].hpMax;
					backExp2.GetComponent<UISlider>().sliderValue = UserData.Instance.selectedUser.usedDefenseHeroes[hero_loop].exp / UserData.Instance.selectedUser.usedDefenseHeroes[hero_loop].expMax;
				}
				else if (UserData.Instance.selectedUser.usedDefenseHeroes[hero_loop].useSlot == 2)
				{
					lblEmpty3.SetActive(false);
					lblLevel3.SetActive(true);
					lblLevel3.GetComponent<UISysFontLabel>().Text = "LV." + UserData.Instance.selectedUser.usedDefenseHeroes[hero_loop].level;
					lblLevel3.GetComponent<UISysFontLabel>().MakePixelPerfect();
					lblName3.SetActive(true);
					lblName3.GetComponent<UISysFontLabel>().Text = Xmls.Instance.heroNames[UserData.Instance.selectedUser.usedDefenseHeroes[hero_loop].nameId].name;
					lblName3.GetComponent<UISysFontLabel>().MakePixelPerfect();
					sprGrade3.SetActive(true);
					UISprite sprite = sprGrade3.GetComponent<UISprite>();
					sprite.spriteName = "ui_unit_sellectcard_rank_" + UserData.Instance.selectedUser.usedDefenseHeroes[hero_loop].grade;
					sprite.MakePixelPerfect();
					backStat3.GetComponent<UISlider>().sliderValue = UserData.Instance.selectedUser.usedDefenseHeroes[hero_loop].hp / UserData.Instance.selectedUser.usedDefenseHeroes[hero_loop].hpMax;
					backExp3.GetComponent<UISlider>().sliderValue = UserData.Instance.selectedUser.usedDefenseHeroes[hero_loop].exp / UserData.Instance.selectedUser.usedDefenseHeroes[hero_loop].expMax;
				}
			}
		}
		// Observation happens once per opponent; the button returns only when the Fourth view is
		// entered again.
		Utility.FindGameObject(panelAttackRightFourth, "ButtonObserve").SetActiveRecursively(false);
		UpdateEnemyHeroInfo(UserData.Instance.selectedUser);
	}

	/// <summary>
	/// Builds the opponent's profile block in the same way as UpdateUserAttackInfo, using the
	/// friend's face URL, level, name and wins.
	/// </summary>
	public void UpdateEnemyAttackInfo(BattleFriend friend)
	{
		GameObject backImg = Utility.FindGameObject(panelAttackRightFourthEnemyInfo, "SprProfileBase");
		if (enemyThumbnail != null)
		{
			Destroy(enemyThumbnail);
		}

		var ad = Instantiate(Utility.GetTownPrefab("Map/ThumbnailFace"), Vector3.zero, Quaternion.identity) as GameObject;
		enemyThumbnail = ad;
		enemyThumbnail.GetComponent<MyThumbnail>().SetUrl(friend.faceImageUrl);
		enemyThumbnail.transform.parent = backImg.transform.parent;
		Vector3 thumbPos = backImg.transform.localPosition;
		thumbPos.z += 1f;
		enemyThumbnail.transform.localPosition = thumbPos;
		Vector3 thumScale = new Vector3(6, 1, 6);
		enemyThumbnail.transform.localScale = thumScale;
		Quaternion thumRotate = Quaternion.Euler(new Vector3(90, 180, 0));
		enemyThumbnail.transform.localRotation = thumRotate;
		Utility.FindGameObject(panelAttackRightFourthEnemyInfoLabel, "LblLevelName").GetComponent<UISysFontLabel>().Text = "LV." + friend.level + " " + friend.name;
		Utility.FindGameObject(panelAttackRightFourthEnemyInfoLabel, "LblLevelName").GetComponent<UISysFontLabel>().MakePixelPerfect();
		Utility.FindGameObject(panelAttackRightFourthEnemyInfoLabel, "LblWin").GetComponent<UISysFontLabel>().Text = "WIN: " + friend.win;
		Utility.FindGameObject(panelAttackRightFourthEnemyInfoLabel, "LblWin").GetComponent<UISysFontLabel>().MakePixelPerfect();
		// On this path score holds the opponent's total battles, copied from userBattle, so score
		// minus win is the loss count; 12 battles with 5 wins show LOSE: 7.
		Utility.FindGameObject(panelAttackRightFourthEnemyInfoLabel, "LblJumsu").GetComponent<UISysFontLabel>().Text = "LOSE: " + (friend.score - friend.win);
		Utility.FindGameObject(panelAttackRightFourthEnemyInfoLabel, "LblJumsu").GetComponent<UISysFontLabel>().MakePixelPerfect();
	}

	//----btn
	//Hero Slot 클릭
	void HeroSlotClicked(GameObject sender)
	{
		// Maps btnBox0 to slot 0, btnBox1 to slot 1 and any other sender to slot 2, then asks the
		// battle menu to open the attack tab for that slot.
		Debug.Log("HeroSlotClicked");
		int slot = 0;
		if (sender.name == "btnBox0")
		{
			slot = 0;//0,1,2만 , 
		}
		else if (sender.name == "btnBox1")
		{
			slot = 1;//0,1,2만 , 
		}
		else
		{
			slot = 2;//0,1,2만 , 
		}
		battleMenuMgr.SelectAttackTab(slot);
	}

	/// <summary>
	/// Reads the friend index from the parent's name, stores it as the selected net user with its
	/// index, and opens the favorite confirmation.
	/// </summary>
	void SetFavorite(GameObject sender)
	{
		int index = int.Parse(sender.transform.parent.gameObject.name);
		Debug.Log("----SetFavorite index=" + index);
		selectedCboxFavorite = sender;
		UserData.Instance.selectedNetUserIdx = index;
		UserData.Instance.selectedNetUser = UserData.Instance.friendUsers[index];

		Strings.ShowPopupSelectMsg(gameObject, MsgId.MsgAskMarkingFavorite);
	}

	/// <summary>
	/// Switches to the Second view, then either picks an opponent from the cached btlRandomUsers
	/// list or, when the list is empty, requests a new one with CMD038. isBattleRoot is set in both
	/// branches before any request goes out.
	/// </summary>
	void AttackQuickMatchClicked()
	{
		Debug.Log("AttackQuickMatchClicked");
		selectedAttackMatchType = AttackMatchType.QuickMatch;
		selectedAttackView = AttackView.Second;
		SetAttackView(selectedAttackView);
		if (UserData.Instance.btlRandomUsers.Count > 0)
		{
			Debug.Log("AttackQuickMatch->cmd009 root"); 
			UserData.Instance.isBattleRoot = true;
			SetQuickSelectedFriendBaseData();
		}
		else
		{
			Debug.Log("AttackQuickMatch->cmd038 root"); 
			UserData.Instance.isBattleRoot = true;
			NetworkManager.CMD038(UserData.Instance.getUserLevel(), "QuickMatch");
		}
	}

	/// <summary>
	/// With a cached friend list it goes straight to the Third view through InitFriends. Otherwise
	/// it shows the waiting view and requests the page at friendPageIndex with CMD015.
	/// </summary>
	void AttackFriendSelectClicked()
	{
		Debug.Log("AttackFriendSelectClicked");
		if (UserData.Instance.friendUsers.Count > 0)
		{
			//response은 새로 받지 않고 저장된 것을 불러온다
			InitFriends();
		}
		else
		{
			//response은 새로 받는다. 
			selectedAttackMatchType = AttackMatchType.FriendMatch;
			selectedAttackView = AttackView.Second;
			SetAttackView(selectedAttackView);
			UserData.Instance.isBattleRoot = true;
			//IRC 015 : 친구 목록 가지고 오기
			NetworkManager.CMD015(AppGlobals.FRIEND_TABLE_ID, UserData.Instance.friendPageIndex, "battle");
		}
	}

	/// <summary>
	/// Requests the page at UserData.Instance.friendPageIndex with the same call as the first load;
	/// the view does not change here.
	/// </summary>
	void MoreListClicked()
	{
		Debug.Log("--MoreListClicked");
		//IRC 015 : 친구 목록 가지고 오기
		NetworkManager.CMD015(AppGlobals.FRIEND_TABLE_ID, UserData.Instance.friendPageIndex, "battle");
	}

	/// <summary>
	/// Order matters here: the friend prefab must exist before SetAttackView(Third) builds the
	/// scroll list inside its Third panel. The Second and Third panels are then set again, and
	/// friends is rebuilt from friendUsers, index for index.
	/// </summary>
	public void InitFriends()
	{
		SetAttackViewFriendPanel();
		selectedAttackMatchType = AttackMatchType.FriendMatch;
		selectedAttackView = AttackView.Third;
		SetAttackView(selectedAttackView);
		panelAttackRightSecond.SetActive(false);
		panelAttackRightThird.SetActive(true);
		var cnt = UserData.Instance.friendUsers.Count;
		friends = new BattleFriend[cnt];
		for (int loop = 0; loop < cnt; loop++)
		{
			friends[loop] = new BattleFriend();
			friends[loop].userCode = UserData.Instance.friendUsers[loop].userCode;
			friends[loop].level = UserData.Instance.friendUsers[loop].userLevel;
			friends[loop].name = UserData.Instance.friendUsers[loop].userID;
			friends[loop].macAddress = UserData.Instance.friendUsers[loop].macAddress;
			friends[loop].os = UserData.Instance.friendUsers[loop].os;
			friends[loop].hubUID = UserData.Instance.friendUsers[loop].hubUID;
			friends[loop].country = UserData.Instance.friendUsers[loop].country;
			friends[loop].gender = UserData.Instance.friendUsers[loop].gender;
			friends[loop].win = UserData.Instance.friendUsers[loop].userWin;
			// lose is battles minus wins, while score and rank both take the battle count.
			friends[loop].lose = UserData.Instance.friendUsers[loop].userBattle - UserData.Instance.friendUsers[loop].userWin;
			friends[loop].score = UserData.Instance.friendUsers[loop].userBattle;
			friends[loop].rank = UserData.Instance.friendUsers[loop].userBattle;
		}
	}

	//---상태초기화---friendQuick
	public void SetQuickSelectedFriendBaseData()
	{
		// Random.Range with int bounds excludes the upper bound, so the index runs from 0 to Count
		// - 1; with 5 users it is one of 0 to 4. The chosen user is copied into a new
		// selectedUser, its code becomes btlTargetUserCode, and CMD009 requests that user's data.
		if (UserData.Instance.btlRandomUsers.Count > 0)
		{
			int randomIndex = UnityEngine.Random.Range(0, UserData.Instance.btlRandomUsers.Count);
			UserData.Instance.selectedUser = new BattleFriend();
			UserData.Instance.selectedUser.userCode = UserData.Instance.btlRandomUsers[randomIndex].userCode;
			UserData.Instance.selectedUser.level = UserData.Instance.btlRandomUsers[randomIndex].userLevel;
			UserData.Instance.selectedUser.macAddress = UserData.Instance.btlRandomUsers[randomIndex].macAddress;
			UserData.Instance.selectedUser.os = UserData.Instance.btlRandomUsers[randomIndex].os;
			UserData.Instance.selectedUser.name = UserData.Instance.btlRandomUsers[randomIndex].userID;
			UserData.Instance.selectedUser.hubUID = UserData.Instance.btlRandomUsers[randomIndex].hubUID;
			UserData.Instance.selectedUser.country = UserData.Instance.btlRandomUsers[randomIndex].country;
			UserData.Instance.selectedUser.gender = UserData.Instance.btlRandomUsers[randomIndex].gender;
			UserData.Instance.selectedUser.win = UserData.Instance.btlRandomUsers[randomIndex].userWin;
			UserData.Instance.selectedUser.lose = UserData.Instance.btlRandomUsers[randomIndex].userBattle - UserData.Instance.btlRandomUsers[randomIndex].userWin;
			UserData.Instance.selectedUser.score = UserData.Instance.btlRandomUsers[randomIndex].userBattle;
			UserData.Instance.selectedUser.rank = UserData.Instance.btlRandomUsers[randomIndex].userBattle;
			UserData.Instance.selectedUser.faceImageUrl = UserData.Instance.btlRandomUsers[randomIndex].faceImageUrl;
			UserData.Instance.btlTargetUserCode = UserData.Instance.btlRandomUsers[randomIndex].userCode;
			//IRC_009 - QUest 친구 정보 가지고 오기
			NetworkManager.CMD009(UserData.Instance.btlRandomUsers[randomIndex].userCode, "battle");
		}
		else
		{
			// With no candidates the flow goes back to the First view and shows the no-opponent
			// alert.
			SetFirstState();
			OpenPopAlertBattleUserNothing();
		}
	}

	/// <summary>
	/// Makes the same copy as the quick match path, but from friendUsers at the given index. That
	/// index comes from the clicked item's name and is not range-checked here.
	/// </summary>
	public void SetSelectedFriendBaseData(int index)
	{
		UserData.Instance.selectedUser = new BattleFriend();
		UserData.Instance.selectedUser.userCode = UserData.Instance.friendUsers[index].userCode;
		UserData.Instance.selectedUser.level = UserData.Instance.friendUsers[index].userLevel;
		UserData.Instance.selectedUser.macAddress = UserData.Instance.friendUsers[index].macAddress;
		UserData.Instance.selectedUser.os = UserData.Instance.friendUsers[index].os;
		UserData.Instance.selectedUser.name = UserData.Instance.friendUsers[index].userID;
		UserData.Instance.selectedUser.hubUID = UserData.Instance.friendUsers[index].hubUID;
		UserData.Instance.selectedUser.country = UserData.Instance.friendUsers[index].country;
		UserData.Instance.selectedUser.gender = UserData.Instance.friendUsers[index].gender;
		UserData.Instance.selectedUser.win = UserData.Instance.friendUsers[index].userWin;
		UserData.Instance.selectedUser.lose = UserData.Instance.friendUsers[index].userBattle - UserData.Instance.friendUsers[index].userWin;
		UserData.Instance.selectedUser.score = UserData.Instance.friendUsers[index].userBattle;
		UserData.Instance.selectedUser.rank = UserData.Instance.friendUsers[index].userBattle;
		UserData.Instance.selectedUser.faceImageUrl = UserData.Instance.friendUsers[index].faceImageUrl;
		UserData.Instance.btlTargetUserCode = UserData.Instance.friendUsers[index].userCode;
		//IRC_009 - QUest 친구 정보 가지고 오기
		NetworkManager.CMD009(UserData.Instance.friendUsers[index].userCode, "battle");
	}

	/// <summary>
	/// Builds the opponent's line-up from UserData.Instance.friendHeroes and friendSoldiers into
	/// fixed three-slot arrays indexed by useSlot. It then refreshes the opponent profile and
	/// switches to the Fourth view.
	/// </summary>
	public void SetSelectedFriendCharacters()
	{
		//---- defense hero
		UserData.Instance.selectedUser.usedDefenseHeroes = new CharacterData[3];
		// Only attack-position heroes with useSlot 0 to 2 are placed, and a later hero with the
		// same slot overwrites an earlier one.
		for (int loop = 0; loop < UserData.Instance.friendHeroes.Count; loop++)
		{
			if (UserData.Instance.friendHeroes[loop].usedType == CodeDefine.BTLPOS_ATTACK)
			{
//------------------------------------------------------------------------
				if (UserData.Instance.friendHeroes[loop].useSlot >= 0
					&& UserData.Instance.friendHeroes[loop].useSlot <= 2)
					UserData.Instance.selectedUser.usedDefenseHeroes[UserData.Instance.friendHeroes[loop].useSlot] = UserData.Instance.friendHeroes[loop];
			}
		}
		//----착용시키지 않고 conform연결시 기초유닛 착용시켜주기
		int emptyCount = 0;
		// If every slot stayed empty, a base hero is put into slot 0 so the opponent always has
		// one defender. For example, three null slots give emptyCount 3 and trigger this fallback.
		for (int loop = 0; loop < UserData.Instance.selectedUser.usedDefenseHeroes.Length; loop++)
		{
			if (UserData.Instance.selectedUser.usedDefenseHeroes[loop] == null)
			{
				emptyCount++;
			}
		}
		if (emptyCount >= 3)
		{
			Debug.Log("set enemy:base hero");
			CharacterData character = CharacterData.CreateHero(2, 0);
			character.usedType = CodeDefine.BTLPOS_ATTACK;
			character.useSlot = 0;
			UserData.Instance.selectedUser.usedDefenseHeroes[0] = character;
		}
		//---- defense bot
		UserData.Instance.selectedUser.usedDefenseBots = new CharacterData[3];
		// A soldier is placed when its usedType is anything but none and its slot is 0 to 2; later
		// duplicates again overwrite earlier ones.
		for (int loop = 0; loop < UserData.Instance.friendSoldiers.Count; loop++)
		{
			//-----용병 맵 방무기 런치타워 
			if (UserData.Instance.friendSoldiers[loop].usedType != CodeDefine.BTLPOS_NONE
				&& UserData.Instance.friendSoldiers[loop].useSlot >= 0
				&& UserData.Instance.friendSoldiers[loop].useSlot <= 2)
				UserData.Instance.selectedUser.usedDefenseBots[UserData.Instance.friendSoldiers[loop].useSlot] = UserData.Instance.friendSoldiers[loop];
		}
		// UpdateEnemyAttackInfo reads the selectedUser that was just filled. SetFourthState then
		// resets observation and the enemy sprites for this opponent.
		UpdateEnemyAttackInfo(UserData.Instance.selectedUser);
		SetFourthState();
	}

	//---state control
	public void SetFirstState()
	{
		// Returns to the First view, removes the friend prefab and clears isBattleRoot.
		selectedAttackView = AttackView.First;
		SetAttackView(selectedAttackView);
		//-----------friendPanel delete
		if (panelFriend != null)
		{
			DestroyImmediate(panelFriend.gameObject);
			panelFriend = null;
			Resources.UnloadUnusedAssets();
		}
		UserData.Instance.isBattleRoot = false;
	}

	public void SetFourthState()
	{
		// Shows the chosen opponent and clears isBattleRoot, which the request paths set before
		// sending.
		selectedAttackView = AttackView.Fourth;
		SetAttackView(selectedAttackView);
		UserData.Instance.isBattleRoot = false;
	}

	/// <summary>
	/// Does nothing in the First view. Otherwise it returns there with a sound and destroys the
	/// friend prefab, and unlike SetFirstState it leaves isBattleRoot unchanged.
	/// </summary>
	public void NetworkCancelBtnClicked()
	{
		if (selectedAttackView != AttackView.First)
		{
			selectedAttackView = AttackView.First;
			SetAttackView(selectedAttackView);
			battleMenuMgr.mapUIMgr.PlaySound(MapSound.EFT_023_BRD_MOVE);
			//-----------friendPanel delete
			if (panelFriend != null)
			{
				DestroyImmediate(panelFriend.gameObject);
				panelFriend = null;
				Resources.UnloadUnusedAssets();
			}
		}
	}

	/// <summary>
	/// Bound to the waiting panel in SetAttackViewFriendPanel; it only logs.
	/// </summary>
	void NetLoadForceNextAttackView()
	{
		Debug.Log("empty event");
	}

	//버튼 irc009
	//내친구리스트
	void ScrollFriendClicked(GameObject sender)
	{
		// The item's object name is its index in friendUsers, assigned when the list was built.
		int index = int.Parse(sender.name);
		Debug.Log("ScrollFriendClicked : idx=" + index);
		UserData.Instance.isBattleRoot = true;
		SetSelectedFriendBaseData(index);//서버에 친구정보 쏘면서 ready활성
	}

	void PotionButtonClicked(GameObject sender)
	{
		// The index is kept in potionIndex because SendPotion and OpenPopSuccessSendPotion run
		// later, after the confirmation popup closes.
		potionIndex = int.Parse(sender.transform.parent.gameObject.name);//담아두기
		string potionDate = UserData.Instance.friendUsers[potionIndex].lastPotionDate;
		//---null 처리
		if (potionDate == null)
		{
			// No recorded date means no potion has been sent yet, so the confirmation opens at
			// once.
			var contents = new string[1];
			contents[0] = UserData.Instance.friendUsers[potionIndex].userID;
			Strings.ShowPopupSelectMsg(gameObject, MsgId.MsgAskSendPotion, contents);
			return;
		}
		//---넘어왔을 시
		string today = AppGlobals.GetTodayDate();
		// A potion already sent today gets an alert instead of the confirmation; any other date
		// allows another send.
		if (today.Trim() == potionDate)
		{
			Strings.ShowPopupAlertMsg(gameObject, MsgId.MsgNotUsePotion);
		}
		else
		{
			var contents = new string[1];
			contents[0] = UserData.Instance.friendUsers[potionIndex].userID;
			Strings.ShowPopupSelectMsg(gameObject, MsgId.MsgAskSendPotion, contents);
		}
	}
	/// <summary>
	/// Sends the potion notice through CMD018 for the friend at potionIndex, stamped with today's
	/// date. The stored date and the button are only updated in OpenPopSuccessSendPotion.
	/// </summary>
	void SendPotion()
	{
		Debug.Log("PotionButtonClicked : idx=" + potionIndex);
		//푸시형태, 보냄, 받음, 제목, 내용, 포션(취미), 날짜
		int type = 7;
		string save_userID = UserData.Instance.userName;
		string save_userCode = AppGlobals.USER_CODE;
		string receive_userCode = UserData.Instance.friendUsers[potionIndex].userCode;
		string push_comment = UserData.Instance.userName + StringText.Init(StringId.Str_RecievePotion);
		string coldmeet_category_code = "potion";
		string today = AppGlobals.GetTodayDate();
		//---서버 쏘고
		NetworkManager.CMD018(type, save_userID, save_userCode, receive_userCode, push_comment, coldmeet_category_code, today, AppGlobals.FRIEND_TABLE_ID, "PotionAtk");
	}
	/// <summary>
	/// Checks the player's attack heroes before asking to start. The first one below 1 hp stops the
	/// check with a dead unit alert, and having no hero in the attack position gives a no-hero
	/// alert. Otherwise it opens the confirmation that PopupSelectBtnClicked handles.
	/// </summary>
	void AttackBattleStartClicked()
	{
		bool emptyMyHero = false;
		bool isUse = false;
		for (int hero_loop = 0; hero_loop < UserData.Instance.myHeroes.Count; hero_loop++)
		{
			if (UserData.Instance.myHeroes[hero_loop].usedType == CodeDefine.BTLPOS_ATTACK)
			{
				if(UserData.Instance.myHeroes[hero_loop].hp < 1)
				{
					Strings.ShowPopupAlertMsg(gameObject, MsgId.MsgBattleExistDeadUnit);
					emptyMyHero = true;
					battleMenuMgr.mapUIMgr.PlaySound(MapSound.EFT_018_ERROR);
					return;
				}
				isUse = true;
			}
		}
		if (!isUse)
		{
			//영웅 없이는 출격 불가 메세지 출력		
			Strings.ShowPopupAlertMsg(gameObject, MsgId.MsgBattleAttackCannotReadyByNoHero);
			battleMenuMgr.mapUIMgr.PlaySound(MapSound.EFT_018_ERROR);
			return;
		}
		
		if (emptyMyHero == false)
		{
			Strings.ShowPopupSelectMsg(gameObject, MsgId.MsgBattleAttackBattleStartSelect);
		}
		else
		{
			Strings.ShowPopupAlertMsg(gameObject, MsgId.MsgBattleExistDeadUnit);
			battleMenuMgr.mapUIMgr.PlaySound(MapSound.EFT_018_ERROR);
		}
	}

	/// <summary>
	/// The observe cost depends on the opponent's level. When it exceeds the player's stars,
	/// MsgNoStar offers the star shop; otherwise the cost is shown in the confirmation and is
	/// charged only after the player agrees.
	/// </summary>
	void CardEnemyHeroObserveClicked()
	{
		var star = UserData.Instance.GetCostObserveBattleInfo(UserData.Instance.selectedUser.level);
		if (star > UserData.Instance.getUserStar())
		{
			Strings.ShowPopupSelectMsg(gameObject, MsgId.MsgNoStar);
			battleMenuMgr.mapUIMgr.PlaySound(MapSound.EFT_018_ERROR);
		}
		else
		{
			var contents = new string[1];
			contents[0] = star + string.Empty;
			Strings.ShowPopupSelectMsg(gameObject, MsgId.MsgBattleAttackObserveEnemyHero, contents);
			battleMenuMgr.mapUIMgr.PlaySound(MapSound.EFT_016_BUTTON);
		}
	}

	void CardEnemyHeroClicked(GameObject sender)
	{
	}
	//---alert
	public void OpenPopAlertBattleUserNothing()
	{
		// Each alert helper opens a message popup targeted at this object and plays the error
		// sound; the replies come back through PopupAlertBtnClicked.
		Strings.ShowPopupAlertMsg(gameObject, MsgId.MsgNothingBattleUser);
		battleMenuMgr.mapUIMgr.PlaySound(MapSound.EFT_018_ERROR);
	}
	public void OpenPopAlertNetError()
	{
		Strings.ShowPopupAlertMsg(gameObject, MsgId.MsgNetError);
		battleMenuMgr.mapUIMgr.PlaySound(MapSound.EFT_018_ERROR);
	}
	public void OpenPopLoginQuitAttackMenu()
	{
		// Answering this alert quits the application in PopupAlertBtnClicked.
		Strings.ShowPopupAlertMsg(gameObject, MsgId.MsgLoginQuitAttackMenu);
		battleMenuMgr.mapUIMgr.PlaySound(MapSound.EFT_018_ERROR);
	}
	public void OpenPopAlertNetErrorCode(string text)
	{
		var contents = new string[1];
		contents[0] = text;
		Strings.ShowPopupAlertMsg(gameObject, MsgId.MsgNetErrorCode, contents);
		battleMenuMgr.mapUIMgr.PlaySound(MapSound.EFT_018_ERROR);
	}
	/// <summary>
	/// Records today as the friend's lastPotionDate, dims that friend's potion button by finding
	/// the list item named after potionIndex, then shows the success alert. It relies on
	/// potionIndex from the earlier click and on the scroll list still being built.
	/// </summary>
	public void OpenPopSuccessSendPotion()
	{
		NetData.UserData selectedUser = UserData.Instance.friendUsers[potionIndex];
		selectedUser.lastPotionDate = AppGlobals.GetTodayDate();
		// Writing the entry back keeps the date change in the list even if NetData.UserData is a
		// value type.
		UserData.Instance.friendUsers[potionIndex] = selectedUser;
		GameObject friendItem = Utility.FindGameObject(objAttackRightThirdScrollGrid, potionIndex.ToString());
		GameObject btnPotion = Utility.FindGameObject(friendItem, "BtnPotion");
		//----배경에 +표시하여 숨김처리
		GameObject btnClick = Utility.FindGameObject(btnPotion, "Background");
		UISprite bg = btnClick.GetComponent<UISprite>();
		bg.alpha = 0.2f;
		var contents = new string[1];
		contents[0] = UserData.Instance.friendUsers[potionIndex].userID;
		Strings.ShowPopupAlertMsg(gameObject, MsgId.MsgSuccessSendPotion, contents);
		battleMenuMgr.mapUIMgr.PlaySound(MapSound.EFT_016_BUTTON);
	}
	//공지사항-7
	public void OpenAlertPopFreeMsg(string block_ment)
	{
		// Each '^' in the message becomes a line break, so A^B^C is shown as A, B and C on three
		// lines.
		string[] spliileTitle = block_ment.Split('^');
		sb.Remove(0, sb.Length);
		string str = string.Empty;
		if (spliileTitle.Length > 0)
		{
			str = spliileTitle[0].ToString();
			for (var loop = 0; loop < spliileTitle.Length - 1; loop++)
			{
				str += ("\n" + spliileTitle[loop + 1].ToString());
			}
			sb.Append(str);
		}
		else
		{
			sb.Append(block_ment);
		}
		// Acknowledging MsgFreeMsg quits the application in PopupAlertBtnClicked.
		Strings.ShowPopupAlertMsg(gameObject, MsgId.MsgFreeMsg, sb);
	}

	/// <summary>
	/// Handles every confirmation popup this component opens. The popup is the clicked button's
	/// parent, its msgId picks the action, and a tag of 0 means yes. The popup root is destroyed
	/// afterwards in every case.
	/// </summary>
	public void PopupSelectBtnClicked(GameObject sender)
	{
		GameObject popup = sender.transform.parent.gameObject;
		PopupSelectManager script = popup.GetComponent<PopupSelectManager>();
		if (script.msgId == MsgId.MsgBattleAttackBattleStartSelect)
		{
			//yes
			if (sender.tag == "0")
			{
				// USER_BATTLE is increased before CMD008 so the battle count sent already includes
				// this battle. Buildings are saved before GetSaveNetUserData and
				// GetSaveNetTownData read the map and town data.
				AppGlobals.USER_BATTLE++;
				BuildingManager.Instance.SaveBdDatas();
				string myMap = SaveManager.GetSaveNetUserData();
				string myTown = SaveManager.GetSaveNetTownData();
				NetworkManager.CMD008(AppGlobals.USER_FACE_URL, UserData.Instance.getUserLevel(), AppGlobals.USER_WIN, AppGlobals.USER_BATTLE, UserData.Instance.getUserGold(), UserData.Instance.getUserStar(), UserData.Instance.getUserPotion(), UserData.Instance.userSocial, AppGlobals.USER_COMMENT, myMap, myTown, NetworkManager.CODE_LOAD_ATTACK);
				// CMD025 sends the opponent the invasion message, using the code, mac address and
				// os copied into selectedUser.
				NetworkManager.CMD025(UserData.Instance.selectedUser.userCode, UserData.Instance.selectedUser.macAddress, UserData.Instance.selectedUser.os, StringText.Init(StringId.Str_InvadeMyTownTitle), UserData.Instance.userName + StringText.Init(StringId.Str_InvadeMyTown));
				Xmls.Instance.LoadXmlDungeonAccount(1);
				Xmls.Instance.LoadXmlDungeonItemDrop(1);
				Xmls.Instance.LoadXmlTrap(1);
			}
		}
		else if (script.msgId == MsgId.MsgBattleAttackObserveEnemyHero)
		{
			if (sender.tag == "0")
			{
				// The cost is recomputed from the opponent's level and passed negated so it is
				// deducted. This object and the name ObserverEnemyHeroData are passed with it, and
				// the net log starts afterwards.
				var cost = UserData.Instance.GetCostObserveBattleInfo(UserData.Instance.selectedUser.level);
				NetworkManager.UserStar_ExpChangeNet(0, NetworkManager.ACT_ID_BTL_OVSERBER_COST,
				                                     NetLog.Init(NetLogId.BtlOserberCost),
				                                     -cost,
				                                     gameObject, "ObserverEnemyHeroData");
				NetworkManager.CMD028_NetLogStart();
			}
		}
		else if (script.msgId == MsgId.MsgAskMarkingFavorite)
		{
		}
		else if (script.msgId == MsgId.MsgAskSendPotion)
		{
			if (sender.tag == "0")
			{
				SendPotion();
			}
		}
		else if (script.msgId == MsgId.MsgNoStar)
		{
			if (sender.tag == "0")
			{
				//사용자가 화망하는 경우 별상점 열기
				UserData.Instance.OpenStarShop(0);
			}
		}
		// Runs for every msgId, including ids with no branch above, so each select popup closes
		// after any button is pressed.
		DestroyImmediate(script.uiRoot);
		script.uiRoot = null;
		Resources.UnloadUnusedAssets();
	}

	/// <summary>
	/// Two message ids end the application; any other alert is destroyed and unused assets are
	/// released.
	/// </summary>
	public void PopupAlertBtnClicked(GameObject sender)
	{
		GameObject popup = sender.transform.parent.gameObject;
		PopupAlertManager script = popup.GetComponent<PopupAlertManager>();
		if (script.msgId == MsgId.MsgLoginQuitAttackMenu)
		{
			Application.Quit();
			return;
		}
		if(script.msgId == MsgId.MsgFreeMsg)
		{
			Application.Quit();
			return;
		}
		DestroyImmediate(script.uiRoot);
		script.uiRoot = null;
		Resources.UnloadUnusedAssets();
	}
}
