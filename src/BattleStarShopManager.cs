/*
 * Runs the in-battle star shop panel, where the user spends stars on items listed in
 * Xmls.Instance.btlStarShopItem. Start clears the info labels and builds one card per item, naming
 * each card by its array index so later lookups can find and parse it. The first click on a card
 * selects it and fills the name, text and starCost. A second click on the same card checks
 * cooldown, star balance and, for "Regen" items, placed soldiers, then asks for confirmation. On
 * confirm, a network call deducts the stars and calls UseStarShopItem back by name, which applies
 * the item, starts its cooldown and closes the shop.
 */
using UnityEngine;
using System;
using System.Collections;
using Ionic.Zip;

public class BattleStarShopManager : MonoBehaviour {
	private BattleControl btlCtrl;

	private GameObject panelBase, btnClose, btnRecharge;
	private GameObject panelInfo, lblItemName, lblItemInfo, lblMyStar;
	private GameObject panelItemList, rootItemListGrid;

	private ArrayList itemCardList = new ArrayList();

	private int selectedCardIndex;
	private int starCost;

	private float memoTimer;

	// Use this for initialization
	void  Awake (){
		// BattleControl may not exist yet when Awake runs; Update repeats this lookup and does
		// nothing until it succeeds.
		if( btlCtrl == null ){
			GameObject obj =  GameObject.Find( "BattleControl" );
			if( obj != null ){
	  			btlCtrl = GameObject.Find( "BattleControl" ).GetComponent<BattleControl>();
			}
		}

		panelBase = Utility.FindGameObject( this.gameObject, "BasePanel" );

		btnClose = Utility.FindGameObject( panelBase, "BtnClose" );
		btnRecharge = Utility.FindGameObject( panelBase, "BtnRecharge" );
		panelInfo = Utility.FindGameObject( panelBase, "InfoPanel" );
		lblItemName = Utility.FindGameObject( panelInfo, "LblName" );
		lblItemInfo = Utility.FindGameObject( panelInfo, "LblText" );
		lblMyStar = Utility.FindGameObject( panelInfo, "LblStar" );

		UIButtonMessage btnMsg;
		// UIButtonMessage calls the method named in functionName on target, so these strings must
		// match the method names below exactly.
		btnMsg = btnClose.GetComponent<UIButtonMessage>();				btnMsg.target = this.gameObject;				btnMsg.functionName = "BtnCloseClicked";
		btnMsg = btnRecharge.GetComponent<UIButtonMessage>();			btnMsg.target = this.gameObject;				btnMsg.functionName = "BtnRechargeClicked";
	}
	
	// Use this for initialization
	void Start () {
		// Index -1 means no selection: both labels are emptied and starCost is set to 0.
		SetItemInfo( -1 );
		SetList();
	}
	
	// Update is called once per frame
	void Update () {
		if( btlCtrl == null ){
			GameObject obj =  GameObject.Find( "BattleControl" );
			if( obj != null ){
				btlCtrl = GameObject.Find( "BattleControl" ).GetComponent<BattleControl>();
			}else{
				return;
			}
		}

		// Time.time stays the same within a frame and does not advance while Time.timeScale is 0,
		// so the refresh runs at most once per distinct time value.
		if( Time.time != memoTimer ){
			memoTimer = Time.time;
			lblMyStar.GetComponent<UILabel>().text = Utility.ReturnCommaNum( UserData.Instance.getUserStar(), false );

			int itemCount = Xmls.Instance.btlStarShopItem.Length;
			for( int i=0 ; i<itemCount ; i++ ){
				// Cards are named "0", "1", … by SetList, so the index converted to a string finds
				// card i; a missing card is skipped.
				GameObject itemObj = Utility.FindGameObject( rootItemListGrid, i+"" );
				if( itemObj != null ){
					GameObject progIcon = Utility.FindGameObject( itemObj, "ProgIcon" );
					// The fill is the cooldown left as a fraction, e.g. usedTime 3 with coolTime
					// 10 gives 0.3. A usedTime of 0 shows empty, which is also what
					// ScrollCardClicked treats as ready.
					progIcon.GetComponent<UISlider>().sliderValue = Xmls.Instance.btlStarShopItem[i].usedTime / Xmls.Instance.btlStarShopItem[i].coolTime;
				}
			}
		}

		// Escape is handled only when both NetworkManager.CheckNet() and NetLoad.isNetLoad are
		// false. An open alert is dismissed first, then an open select popup is cancelled, and a
		// MainReward object blocks the key. Only when none of these is found does Escape close the
		// shop.
		if( !NetworkManager.CheckNet() && !NetLoad.isNetLoad ) {
			if( Input.GetKeyDown(KeyCode.Escape) ) {
				if( GameObject.Find("PopupAlert(Clone)") != null ) {
					PopupAlertBtnClicked( Utility.FindGameObject( GameObject.Find( "PopupAlert(Clone)" ), "BtnOk" ) );
					return;
				} else if( GameObject.Find("PopupSelect(Clone)") != null ) {
					PopupSelectBtnClicked( Utility.FindGameObject( GameObject.Find( "PopupSelect(Clone)" ), "BtnCancel" ) );
					return;
				} else if( GameObject.Find("MainReward") != null ) {
					return;
				}

				BtnCloseClicked();
			}
		}
	}

	/// <summary>
	/// Writes the chosen item's name and text into the info labels and caches its cost in starCost,
	/// which the purchase checks and the deduction use later.
	/// </summary>
	private void SetItemInfo( int index ){
		if( index == -1 ){
			lblItemName.GetComponent<UISysFontLabel>().Text = string.Empty;
			lblItemName.GetComponent<UISysFontLabel>().MakePixelPerfect();
			lblItemInfo.GetComponent<UISysFontLabel>().Text = string.Empty;
			lblItemInfo.GetComponent<UISysFontLabel>().MakePixelPerfect();
			starCost = 0;
		}else{
			lblItemName.GetComponent<UISysFontLabel>().Text = Xmls.Instance.btlStarShopItem[index].name;
			lblItemName.GetComponent<UISysFontLabel>().MakePixelPerfect();
			lblItemInfo.GetComponent<UISysFontLabel>().Text = Xmls.Instance.btlStarShopItem[index].text;
			lblItemInfo.GetComponent<UISysFontLabel>().MakePixelPerfect();
			starCost = Xmls.Instance.btlStarShopItem[index].starCost;
		}
	}

	/// <summary>
	/// Destroys every card and the list panel, then resets selectedCardIndex to -1 so that the next
	/// card click selects a card instead of buying one.
	/// </summary>
	private void ClearList() {
		if (itemCardList != null && itemCardList.Count > 0) {
			for (int i = 0; i < itemCardList.Count; i++) {
				GameObject obj = (GameObject) itemCardList[i];
				Destroy(obj);
			}
			itemCardList.Clear ();
		}
		
		if( panelItemList != null ){
			Destroy( panelItemList.gameObject );
			panelItemList = null;
		}

		selectedCardIndex = -1;
	}

	private void SetList() {
		ClearList();
		
		// The list panel is a new instance each time and becomes a child of BasePanel at z = -5;
		// its UIGrid is where the cards are placed.
		GameObject itemPrefab = Utility.GetBattleUIsPrefab( "UIs/NGUI UIs/Prefabs/BattleStarShop/BattleStarShopList" );
		panelItemList = Instantiate(itemPrefab) as GameObject;
		panelItemList.transform.parent = panelBase.transform;
		panelItemList.transform.localPosition = new Vector3(0, 0, -5);
		panelItemList.transform.localScale = new Vector3(1,1,1);

		rootItemListGrid = Utility.FindGameObject( panelItemList, "UIGrid" );

		int itemCount = Xmls.Instance.btlStarShopItem.Length;
		for( int i=0 ; i<itemCount ; i++ ){
			GameObject card = Utility.GetBattleUIsPrefab( "UIs/NGUI UIs/Prefabs/BattleStarShop/BattleStarShopListItem" );
			GameObject itemList = Instantiate(card, Vector3.zero, Quaternion.identity) as GameObject;
			itemList.transform.parent = rootItemListGrid.transform;
			// Each card copies the grid's local scale and starts at the origin.
			itemList.transform.localScale = itemList.transform.parent.localScale;
			itemList.transform.localPosition = Vector3.zero;
			
			UIButtonMessage btnMsg = itemList.GetComponent<UIButtonMessage>();
			btnMsg.target = this.gameObject;
			btnMsg.functionName = "ScrollCardClicked";
			
			// This name is the only link from a card back to its item index; ScrollCardClicked
			// parses it with int.Parse, and Update looks cards up by it.
			itemList.name = "" + i;
			
			// 아이템 이미지
			GameObject progIconObj = Utility.FindGameObject( itemList, "ProgIcon" );
			GameObject fgImgObj = Utility.FindGameObject( progIconObj, "Foreground" );
			UISprite spriteLabel = fgImgObj.GetComponent<UISprite>();
			spriteLabel.atlas = Utility.GetBattleUIsAtlas( Xmls.Instance.btlStarShopItem[i].iconAtlas );
			spriteLabel.spriteName = Xmls.Instance.btlStarShopItem[i].iconSprite;
			spriteLabel.MakePixelPerfect();

			// The background layer gets the same atlas and sprite as the foreground.
			GameObject bgImgObj = Utility.FindGameObject( progIconObj, "Background" );
			spriteLabel = bgImgObj.GetComponent<UISprite>();
			spriteLabel.atlas = Utility.GetBattleUIsAtlas( Xmls.Instance.btlStarShopItem[i].iconAtlas );
			spriteLabel.spriteName = Xmls.Instance.btlStarShopItem[i].iconSprite;
			spriteLabel.MakePixelPerfect();

			GameObject lblStarObj = Utility.FindGameObject( itemList, "LblStar" );
			UILabel lbl = lblStarObj.GetComponent<UILabel>();
			lbl.text = Xmls.Instance.btlStarShopItem[i].starCost + "";

			// 선택 표시용
			GameObject focusObj = Utility.FindGameObject( itemList, "Focus" );
			// Every focus marker starts hidden; ScrollCardClicked shows the marker of the selected
			// card.
			focusObj.GetComponent<UISprite>().alpha = 0f;

			itemCardList.Add(itemList);
		}

		// Deactivating and then reactivating each card background, and afterwards the whole list
		// panel, runs their OnDisable and OnEnable handlers once more after all cards exist.
		GameObject[] bgSprArr = Utility.FindGameObjects( rootItemListGrid, "SprBg" );
		for( int i=0; i<bgSprArr.Length ; i++ ){
			bgSprArr[i].SetActive(false);
			bgSprArr[i].SetActive(true);
		}

		panelItemList.SetActive(false);
		panelItemList.SetActive(true);
	}
	
	/// <summary>
	/// Also reached from Update when Escape is pressed with no popup open.
	/// </summary>
	public void BtnCloseClicked() {
		Debug.Log("--BtnCloseClicked");
		btlCtrl.DestroyBattleStarShop();
	}

	public void BtnRechargeClicked( GameObject sender ) {
		Debug.Log("--BtnRechargeClicked");
		// The user's answer comes back through PopupSelectBtnClicked under
		// MsgBtlStarShopRechargeStar.
		Strings.ShowPopupSelectMsg ( gameObject, MsgId.MsgBtlStarShopRechargeStar );
	}

	public void ScrollCardClicked ( GameObject sender ) {
		Debug.Log("Card Id : " + sender.name );
		// The sender's name is the card index set in SetList.
		int id = int.Parse(sender.name);
		// Clicking the card that is already selected starts a purchase; clicking any other card
		// only selects it.
		if( selectedCardIndex == id ){
			// 쿨탐 안돌고 있는지 검사
			if( Xmls.Instance.btlStarShopItem[selectedCardIndex].usedTime > 0f ){
				Strings.ShowPopupAlertMsg( gameObject, MsgId.MsgBtlStarShopCoolNotice );
				btlCtrl.PlaySound( BattleSound.EFT_018_ERORR );
				return;
			}

			// 스타 부족한지 검사
			if( UserData.Instance.getUserStar() < starCost ){
				Strings.ShowPopupSelectMsg( gameObject, MsgId.MsgBtlStarShopNoStar );
				btlCtrl.PlaySound( BattleSound.EFT_018_ERORR );
				return;
			}

			// 부활일 경우 배치된 유닛이 있는지 확인
			if( Xmls.Instance.btlStarShopItem[id].eftType == "Regen" ){
				if( UserData.Instance.mySoldiers != null ){
					int odCount = 0;
					for( int i=0 ; i<UserData.Instance.mySoldiers.Count ; i++ ) {
						if( UserData.Instance.mySoldiers[i].usedType != CodeDefine.BTLPOS_NONE ) {
							odCount++;
							break;
						}
					}

					if( odCount == 0 ){
						Strings.ShowPopupAlertMsg( gameObject, MsgId.MsgBattleAttackCannotReadyByNoSoldier );
						return;
					}
				}
			}


			// The cost is formatted with comma grouping and passed as the single argument of the
			// confirmation message.
			string[] costNum = new string[1];
			costNum[0] = Utility.ReturnCommaNum( starCost, false );
			Strings.ShowPopupSelectMsg( gameObject, MsgId.MsgBtlStarShopUseItem, costNum );
			btlCtrl.PlaySound( BattleSound.EFT_016_BUTTON );
		}else{
			selectedCardIndex = id;
			SetItemInfo( selectedCardIndex );
			// For each focus marker, its parent card's name is parsed back into an index. Only the
			// marker whose index equals id is made visible.
			GameObject[] cardObjS = Utility.FindGameObjects( rootItemListGrid, "Focus" );
			for( int i=0 ; i<cardObjS.Length ; i++){
				cardObjS[i].SetActive(false);
				cardObjS[i].SetActive(true);
				if( id != int.Parse(cardObjS[i].transform.parent.name) ){
					cardObjS[i].GetComponent<UISprite>().alpha = 0f;
				}else{
					cardObjS[i].GetComponent<UISprite>().alpha = 1f;
				}
			}
		}
	}

	/// <summary>
	/// Invoked by name as the callback of the deduction request in PopupSelectBtnClicked. It
	/// applies the item first, then starts the cooldown, then closes the shop.
	/// </summary>
	public void UseStarShopItem() {
		// 스타 수치 차감 후 아이템 사용
		btlCtrl.UseBattleStarShopItem( selectedCardIndex );
		// Setting usedTime to coolTime fills the card's slider to 1 and makes the usedTime > 0
		// check block this item until usedTime drops back to 0.
		Xmls.Instance.btlStarShopItem[selectedCardIndex].usedTime = Xmls.Instance.btlStarShopItem[selectedCardIndex].coolTime;

		btlCtrl.DestroyBattleStarShop();
	}

	/// <summary>
	/// Handles the select popups this panel opens; a button tagged "0" is taken as confirm. The
	/// popup's uiRoot is destroyed whichever button was pressed.
	/// </summary>
	private void PopupSelectBtnClicked(GameObject sender) {
		GameObject popupObj = sender.transform.parent.gameObject;
		PopupSelectManager obj = popupObj.GetComponent("PopupSelectManager") as PopupSelectManager;
		
		if( obj.msgId == MsgId.MsgBtlStarShopUseItem ) {
			if( sender.tag == "0" ) {
                // The star delta is negative, e.g. a cost of 300 sends -300. On completion,
                // "UseStarShopItem" is called on this object.
                NetworkManager.UserStar_ExpChangeNet( 0, NetworkManager.ACT_ID_BTLSHOP_BUY_COST, NetLog.Init( NetLogId.BtlShopBuyCost ), -starCost, gameObject, "UseStarShopItem" );
				NetworkManager.CMD028_NetLogStart();
			}
		} else if( obj.msgId == MsgId.MsgBtlStarShopRechargeStar){
			if( sender.tag == "0" ) {
				// Confirming either the recharge popup or the not-enough-stars popup opens the
				// same star shop UI.
				btlCtrl.CreateStarShopUI();
			}
		} else if( obj.msgId == MsgId.MsgBtlStarShopNoStar){
			if( sender.tag == "0" ) {
				btlCtrl.CreateStarShopUI();
			}
		}
		
		Destroy( obj.uiRoot );
	}

	private void PopupAlertBtnClicked( GameObject sender ) {
		GameObject popupObj = sender.transform.parent.gameObject;
		PopupAlertManager aObj = popupObj.GetComponent("PopupAlertManager") as PopupAlertManager;
		Destroy( aObj.uiRoot );
	}

	/// <summary>
	/// Drops every cached reference and the card list, then unloads unused assets and forces a
	/// garbage collection.
	/// </summary>
	new void  OnDestroy (){
		btlCtrl = null;

		panelBase = null;

		btnClose = null;
		btnRecharge = null;
		panelInfo = null;
		lblItemName = null;
		lblItemInfo = null;
		lblMyStar = null;
		panelItemList = null;
		rootItemListGrid = null;

		if (itemCardList != null && itemCardList.Count > 0) {
			itemCardList.Clear ();
		}
		itemCardList = null;

		Resources.UnloadUnusedAssets();
		GC.Collect();
	}
}
