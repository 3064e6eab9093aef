/*
 * Runs an in-game shop window built on NGUI widgets. It reads entries from Xmls.Instance.starShop,
 * filters them into a scrolling grid of cards for the chosen tab, and turns card taps into confirm
 * popups and purchases. Star and gold purchases go through NetworkManager.UserGold_ExpChangeNet,
 * which is given the name of a SetStarShopBuy* method to call back. Cash purchases go to the
 * in-app module, whose success callback starts a CMD101 then CMD102 chain that ends by crediting
 * stars. Every purchase step reads the entry at selectedCardIndex, so that index must stay set
 * from the card tap until its chain finishes.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

public class StarShopMenu : MonoBehaviour {
	private GameObject panelContent;
	private GameObject panelMenu;

	private GameObject lblMenuStar;
	private GameObject lblMenuGold;
	
	private GameObject btnClose;
	private GameObject btnBack;
	
	private GameObject panelTabMenu;
	private GameObject chkCash;
	private GameObject chkItem;
	private GameObject chkGold;
	private GameObject sprCashArrow;
	private GameObject sprItemArrow;
	private GameObject sprGoldArrow;
	
	private Transform panelScroll;	
	private GameObject objGrid;
		
	private GameObject mapManager;
	private GameObject mapUIManager;
	private GameObject battleCtrl;
	public MapManager mapMgr;
	public MapUIManager mapUIMgr;
	public BattleControl btlCtrl;
	
	public InAppSampleScript inAppModule;
	
	private bool isEmptyGuide = false;
	private bool isInappCheat = false;
	private int cmsAddVal = 0;
	private float cmsPrice = 0f;
	
	/// <summary>
	/// Order key from the last in-app purchase success, held here so SendInAppCMS can pass it to
	/// CMD101.
	/// </summary>
	private string memoOrderKey = string.Empty;
	
	/// <summary>
	/// One builder reused for every card's quantity text. It is emptied before each use, so callers
	/// never see text left over from an earlier card.
	/// </summary>
	private StringBuilder sb = new StringBuilder();
	
	/// <summary>
	/// Which face of a card is visible. SetItemCardSide turns this into activating FrontRoot or
	/// BackRoot.
	/// </summary>
	private enum ItemCardSide {
		Front	= 0,
		Back	= 1,
	}
	
	private enum SetItem {
		SlayerSet		= 0,
		DestroyerSet	= 1,
		LancerSet		= 2,
		FighterSet		= 3,
		magicianSet		= 4,
		HunterSet		= 5,
		None			= 6,
	}
	
	/// <summary>
	/// SetItem is a sub-view reached from a card on the Item tab, not from a tab checkbox. While it
	/// is shown, the close button is swapped for the back button.
	/// </summary>
	public enum TabMenu {
		Cash			= 0,
		Item			= 1,
		Gold			= 2,
		SetItem			= 3,
		None			= 4,
	}
	/// <summary>
	/// Assign through SelectedTabMenu instead of this field when the grid must be rebuilt, because
	/// only the property setter calls InitScrollItems.
	/// </summary>
	public TabMenu selectedTabMenu;
	
	/// <summary>
	/// Index into itemList and itemCardList of the card being bought, or -1 after the grid is
	/// rebuilt or the set sub-view is opened. The purchase methods index with it directly, so they
	/// are only valid after ScrollCardClicked has set it.
	/// </summary>
	private int selectedCardIndex;
	/// <summary>
	/// Item number of the set card that opened the SetItem view. InitScrollItems maps values 40 to
	/// 45 to a set category and falls back to "slayer-set" for any other value.
	/// </summary>
	private int selectedSetIndex;
	
	/// <summary>
	/// Holds the Transform of each card in creation order, parallel to itemList: entry i of both
	/// lists describes the same card, and that card is named with the string form of i.
	/// </summary>
	private ArrayList itemCardList = new ArrayList();
	
	public List<XmlData.XmlStarShop> itemList;
	
	/// <summary>
	/// Last gold and star values written to the header labels. Starting at -1 makes the first
	/// UpdateUI write the labels unless a balance is exactly -1.
	/// </summary>
	private int oldGold = -1;
	private int oldStar = -1;

	/// <summary>
	/// Drops every reference, empties the lists and builder, then asks Unity to unload unused
	/// assets and runs a full garbage collection.
	/// </summary>
	void OnDestroy() {
		panelContent = null;
		panelMenu = null;
		
		lblMenuStar = null;
		lblMenuGold = null;

		btnClose = null;
		btnBack = null;

		panelTabMenu = null;
		chkCash = null;
		chkItem = null;
		chkGold = null;
		
		sprCashArrow = null;
		sprItemArrow = null;
		sprGoldArrow = null;

		panelScroll = null;
		objGrid = null;
		
		mapManager = null;
		mapUIManager = null;
		battleCtrl = null;
		mapMgr = null;
		mapUIMgr = null;
		btlCtrl = null;
		
		inAppModule = null;

		if (itemCardList != null) {
			itemCardList.Clear();
		}
		itemCardList = null;
		
		if (itemList != null) {
			itemList.Clear();
		}
		itemList = null;
		
		if (sb != null) {
			sb.Remove(0, sb.Length);
		}
		sb = null;
		
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}
		
	/// <summary>
	/// Looks up the map and battle controllers by scene object name; either one can be absent, and
	/// later code picks its branch by which reference is non-null. It then finds child widgets by
	/// name and routes their clicks by method name, so renaming a handler below breaks these
	/// buttons without any compile error.
	/// </summary>
	void Awake() {
		mapManager = GameObject.Find("Map Manager");
		if (mapManager != null) {
			mapMgr = mapManager.GetComponent<MapManager>();
		}

		mapUIManager = GameObject.Find("Map Main UI");
		if (mapUIManager != null) {
			mapUIMgr = mapUIManager.GetComponent<MapUIManager>();
		}
		
		battleCtrl = GameObject.Find("BattleControl");
		if (battleCtrl != null) {
			btlCtrl = battleCtrl.GetComponent<BattleControl>();
		}

		panelContent = Utility.FindGameObject(gameObject, "ContentPanel");
		panelMenu = Utility.FindGameObject(gameObject, "MenuPanel");
		lblMenuStar = Utility.FindGameObject(panelMenu, "LblStar");
		lblMenuGold = Utility.FindGameObject(panelMenu, "LblGold");
		
		btnClose = Utility.FindGameObject(panelMenu, "BtnClose");
		btnBack = Utility.FindGameObject(panelMenu, "BtnBack");
		
		panelTabMenu = Utility.FindGameObject(gameObject, "TabPanel");
		chkCash = Utility.FindGameObject(panelTabMenu, "CheckBoxCash");
		chkItem = Utility.FindGameObject(panelTabMenu, "CheckBoxItem");
		chkGold = Utility.FindGameObject(panelTabMenu, "CheckboxGold");
		
		sprCashArrow = Utility.FindGameObject(panelTabMenu, "SprCashArrow");
		sprItemArrow = Utility.FindGameObject(panelTabMenu, "SprItemArrow");
		sprGoldArrow = Utility.FindGameObject(panelTabMenu, "SprGoldArrow");

		// Close and back both route to CloseClicked, which checks the current tab to decide
		// between leaving the SetItem view and closing the shop.
		UIButtonMessage buttonMsg = btnClose.GetComponent<UIButtonMessage>();
		buttonMsg.target = gameObject;
		buttonMsg.functionName = "CloseClicked";
		
		buttonMsg = btnBack.GetComponent<UIButtonMessage>();
		buttonMsg.target = gameObject;
		buttonMsg.functionName = "CloseClicked";
		
		buttonMsg = chkCash.GetComponent<UIButtonMessage>();
		buttonMsg.target = gameObject;
		buttonMsg.functionName = "TabCashClicked";		
		
		buttonMsg = chkItem.GetComponent<UIButtonMessage>();
		buttonMsg.target = gameObject;
		buttonMsg.functionName = "TabItemClicked";
		
		buttonMsg = chkGold.GetComponent<UIButtonMessage>();
		buttonMsg.target = gameObject;
		buttonMsg.functionName = "TabGoldClicked";
		
		// Created here so that the first SelectedTabMenu assignment in Start has a list to clear
		// and fill.
		itemList = new List<XmlData.XmlStarShop>();
		
		lblMenuGold.GetComponent<UILabel>().text = Utility.GetMoneyFormatString(UserData.Instance.getUserGold());
		lblMenuStar.GetComponent<UILabel>().text = Utility.GetMoneyFormatString(UserData.Instance.getUserStar());
	}
	
	/// <summary>
	/// When the tab is still Cash, it assigns Cash again so the setter builds the first grid. It
	/// then shows one package event popup when any star shop events exist.
	/// </summary>
	void Start() {
		if (SelectedTabMenu == TabMenu.Cash) {
			sprCashArrow.SetActive(true);
			sprItemArrow.SetActive(false);
			sprGoldArrow.SetActive(false);
			SelectedTabMenu = TabMenu.Cash;
		}
		
        selectedCardIndex = -1;
        if (AppGlobals.starShopEvents.Count > 0) {
        	int eventIdx = 0;
        	if (AppGlobals.starShopEvents.Count > 1) {
        		// Picks an event at random. Example with 3 events: Range(0, 300) gives 0 to 299,
        		// and dividing by 100 in integer arithmetic gives index 0, 1 or 2.
        		eventIdx = UnityEngine.Random.Range(0, AppGlobals.starShopEvents.Count * 100) / 100;
        	}
        	CreateStarShopInPackageEventPop(eventIdx, true);
        }
	}
	
	/// <summary>
	/// Refreshes the balance labels every frame, then handles the Escape key. Escape is handled
	/// only while NetworkManager.CheckNet() returns false and NetLoad.isNetLoad is false.
	/// </summary>
	void Update() {
		UpdateUI();

		if (!NetworkManager.CheckNet() &&
			!NetLoad.isNetLoad &&
			Input.GetKeyDown(KeyCode.Escape)) {
			
			// Escape is tried on the top popup first: it confirms an alert, cancels a select
			// popup, does nothing while a reward or package popup exists, and closes the shop only
			// when none of these is found.
			if (GameObject.Find("PopupAlert(Clone)") != null) {
				PopupAlertBtnClicked(Utility.FindGameObject(GameObject.Find("PopupAlert(Clone)"), "BtnOk"));
			} else if (GameObject.Find("PopupSelect(Clone)") != null) {
				PopupSelectBtnClicked(Utility.FindGameObject(GameObject.Find("PopupSelect(Clone)"), "BtnCancel"));
			} else if (GameObject.Find("MainReward") != null) {
				return;
			} else if (GameObject.Find("PakageEventPop") != null) {
				return;
			} else {
				CloseClicked();
			}
		}
	}
	
	/// <summary>
	/// Rewrites a label only when its balance differs from the cached value, so the text is not
	/// rebuilt every frame.
	/// </summary>
	void UpdateUI() {
		if (UserData.Instance.getUserGold() != oldGold) {
			lblMenuGold.GetComponent<UILabel>().text = Utility.GetMoneyFormatString(UserData.Instance.getUserGold());
			oldGold = UserData.Instance.getUserGold();
		}
		if (UserData.Instance.getUserStar() != oldStar) {
			lblMenuStar.GetComponent<UILabel>().text = Utility.GetMoneyFormatString(UserData.Instance.getUserStar());
			oldStar = UserData.Instance.getUserStar();
		}
	}
	
	/// <summary>
	/// Finds the object named InAppPurchaseModule each time the shop is enabled and registers this
	/// object with it. OnDisable ends the session, so the two calls stay paired over the object's
	/// enabled lifetime.
	/// </summary>
	void OnEnable() {
		inAppModule = GameObject.Find("InAppPurchaseModule").GetComponent<InAppSampleScript>();		
		inAppModule.FH_InAppStoreStart(gameObject);
	}
	
	void OnDisable() {
		inAppModule.FH_InAppStoreEnd();
	}
	
	/// <summary>
	/// Setting the tab stores it first and then rebuilds the grid. The order matters, because
	/// InitScrollItems filters by reading this property back. Cash, Item and Gold show the close
	/// button; SetItem shows the back button.
	/// </summary>
	public TabMenu SelectedTabMenu {
		get {
			return selectedTabMenu;
		}
		set {
			selectedTabMenu = value;
			Debug.Log("--------selectedTabMenu="+selectedTabMenu);
			switch(selectedTabMenu) {
				case TabMenu.Cash:
					InitScrollItems(TabMenu.Cash);
					btnClose.SetActive(true);
					btnBack.SetActive(false);
					break;
				case TabMenu.Item:
					InitScrollItems(TabMenu.Item);
					btnClose.SetActive(true);
					btnBack.SetActive(false);
					break;
				case TabMenu.Gold:
					InitScrollItems(TabMenu.Gold);
					btnClose.SetActive(true);
					btnBack.SetActive(false);
					break;
				case TabMenu.SetItem:
					InitScrollItems(TabMenu.SetItem);
					btnClose.SetActive(false);
					btnBack.SetActive(true);
					break;
			}
		}
	}
	
	/// <summary>
	/// Destroys all card objects and the scroll root, then empties both parallel lists so their
	/// indices stay in step. Resetting selectedCardIndex stops a later purchase from using an index
	/// from the old grid.
	/// </summary>
	void ClearScrollItems() {
		if (itemCardList != null && itemCardList.Count > 0) {
			for (int i = 0; i < itemCardList.Count; i++) {
				Transform itemCard = itemCardList[i] as Transform;
				Destroy(itemCard.gameObject);
			}
			itemCardList.Clear();
		}
		
		itemList.Clear();
		
		if (panelScroll != null) {
			Destroy(panelScroll.gameObject);
		}
		panelScroll = null;
		objGrid = null;
		selectedCardIndex = -1;
	}
	
	/// <summary>
	/// Rebuilds the grid from scratch. It creates a fresh scroll root under the content panel, then
	/// adds one card per starShop entry that matches the current tab. Each card is named with its
	/// running index so click handlers can find its data again. The four tab branches differ only
	/// in the category string they match.
	/// </summary>
	void InitScrollItems(TabMenu tabMenu) {
		ClearScrollItems();
		
		GameObject scrollRoot = Instantiate(Utility.GetTownPrefab("Starshop/StarShopScroll"), Vector3.zero, Quaternion.identity) as GameObject;
		panelScroll = scrollRoot.transform;
		panelScroll.parent = panelContent.transform;
		panelScroll.localPosition = new Vector3(0, 0, -5);
		panelScroll.localScale = new Vector3(1, 1, 1);
		objGrid = Utility.FindGameObject(panelScroll.gameObject, "UIGrid");		

		int itemIndex = 0;
		for (int i = 0; i < Xmls.Instance.starShop.Length; i++) {
			
			// In the "TS" market, entry number 100 is skipped on every tab.
			if (AppGlobals.MARKET == "TS") {
				if (Xmls.Instance.starShop[i].no == 100) {
					continue;
				}
			}
			
			if (SelectedTabMenu == TabMenu.Cash) {				
				if (Xmls.Instance.starShop[i].category == "cash") {
					GameObject starShop = Instantiate(Utility.GetTownPrefab("Starshop/StarShopScrollItem"), Vector3.zero, Quaternion.identity) as GameObject;
					Transform itemCard = starShop.transform;
					itemCard.transform.parent = objGrid.transform;
					itemCard.localPosition = new Vector3(0, 0, 0);
					itemCard.localScale = new Vector3(1, 1, 1);
				
					if (itemCard.GetComponent<UIPanel>() != null) {
						Destroy(itemCard.GetComponent<UIPanel>());
					}
			
					// Cash cards hide the price-type icon here, before SetItemInfoData runs.
					// SetItemInfoData changes the icon's sprite but never activates it again, so
					// it stays hidden on this tab.
					Utility.FindGameObject(itemCard.gameObject, "SprCoinIcon").SetActive(false);

					UIButtonMessage buttonMsg = itemCard.GetComponent<UIButtonMessage>();
					buttonMsg.target = gameObject;
					buttonMsg.functionName = "ScrollCardClicked";
					
					GameObject objInfoBtn = Utility.FindGameObject(itemCard.gameObject, "BtnInfo");
			
					buttonMsg = objInfoBtn.GetComponent<UIButtonMessage>();
					buttonMsg.target = gameObject;
					buttonMsg.functionName = "ScrollCardInfoClicked";
				
					// The card's name is the index it will have in itemList. ScrollCardClicked and
					// ScrollCardInfoClicked parse this name back with int.Parse.
					itemCard.name = string.Empty + itemIndex;
					SetItemInfoData(itemCard, Xmls.Instance.starShop[i]);
					SetItemCardSide(itemCard, Xmls.Instance.starShop[i], ItemCardSide.Front);
				
					itemCardList.Add(itemCard);
					itemList.Add(Xmls.Instance.starShop[i]);
			
					itemIndex++;
				}
			} else if (SelectedTabMenu == TabMenu.Gold) {
				if (Xmls.Instance.starShop[i].category == "gold") {
					GameObject starShop = Instantiate(Utility.GetTownPrefab("Starshop/StarShopScrollItem"), Vector3.zero, Quaternion.identity) as GameObject;
					Transform itemCard = starShop.transform;
					itemCard.transform.parent = objGrid.transform;
					itemCard.localPosition = new Vector3(0, 0, 0);
					itemCard.localScale = new Vector3(1, 1, 1);
				
					if (itemCard.GetComponent<UIPanel>() != null) {
						Destroy(itemCard.GetComponent<UIPanel>());
					}
			
					UIButtonMessage buttonMsg = itemCard.GetComponent<UIButtonMessage>();
					buttonMsg.target = gameObject;
					buttonMsg.functionName = "ScrollCardClicked";
					
					GameObject objInfoBtn = Utility.FindGameObject(itemCard.gameObject, "BtnInfo");
			
					buttonMsg = objInfoBtn.GetComponent<UIButtonMessage>();
					buttonMsg.target = gameObject;
					buttonMsg.functionName = "ScrollCardInfoClicked";
				
					itemCard.name = string.Empty + itemIndex;
					SetItemInfoData(itemCard, Xmls.Instance.starShop[i]);
					SetItemCardSide(itemCard, Xmls.Instance.starShop[i], ItemCardSide.Front);
				
					itemCardList.Add(itemCard);
					itemList.Add(Xmls.Instance.starShop[i]);
			
					itemIndex++;
				}				
			} else if (SelectedTabMenu == TabMenu.Item) {
				if (Xmls.Instance.starShop[i].category == "item") {
					GameObject starShop = Instantiate(Utility.GetTownPrefab("Starshop/StarShopScrollItem"), Vector3.zero, Quaternion.identity) as GameObject;
					Transform itemCard = starShop.transform;
					itemCard.transform.parent = objGrid.transform;
					itemCard.localPosition = new Vector3(0, 0, 0);
					itemCard.localScale = new Vector3(1, 1, 1);
				
					if (itemCard.GetComponent<UIPanel>() != null) {
						Destroy(itemCard.GetComponent<UIPanel>());
					}
			
					UIButtonMessage buttonMsg = itemCard.GetComponent<UIButtonMessage>();
					buttonMsg.target = gameObject;
					buttonMsg.functionName = "ScrollCardClicked";
					
					GameObject objInfoBtn = Utility.FindGameObject(itemCard.gameObject, "BtnInfo");
			
					buttonMsg = objInfoBtn.GetComponent<UIButtonMessage>();
					buttonMsg.target = gameObject;
					buttonMsg.functionName = "ScrollCardInfoClicked";
				
					itemCard.name = string.Empty + itemIndex;
					SetItemInfoData(itemCard, Xmls.Instance.starShop[i]);
					SetItemCardSide(itemCard, Xmls.Instance.starShop[i], ItemCardSide.Front);
				
					itemCardList.Add(itemCard);
					itemList.Add(Xmls.Instance.starShop[i]);
			
					itemIndex++;
				}
			} else if (SelectedTabMenu == TabMenu.SetItem) {
				// Maps the set card number to a category. Example: selectedSetIndex 42 gives
				// "lancer-set", so only entries with that category become cards.
				string categoryStr = "slayer-set";
				if (selectedSetIndex == 40) {
					categoryStr = "slayer-set";
				} else if (selectedSetIndex == 41) {
					categoryStr = "destroyer-set";
				} else if (selectedSetIndex == 42) {
					categoryStr = "lancer-set";
				} else if (selectedSetIndex == 43) {
					categoryStr = "fighter-set";
				} else if (selectedSetIndex == 44) {
					categoryStr = "magician-set";
				} else if (selectedSetIndex == 45) {
					categoryStr = "hunter-set";
				}
				if (Xmls.Instance.starShop[i].category == categoryStr) {
					GameObject starShop = Instantiate(Utility.GetTownPrefab("Starshop/StarShopScrollItem"), Vector3.zero, Quaternion.identity) as GameObject;
					Transform itemCard = starShop.transform;
					itemCard.transform.parent = objGrid.transform;
					itemCard.localPosition = new Vector3(0, 0, 0);
					itemCard.localScale = new Vector3(1, 1, 1);
				
					if (itemCard.GetComponent<UIPanel>() != null) {
						Destroy(itemCard.GetComponent<UIPanel>());
					}
			
					UIButtonMessage buttonMsg = itemCard.GetComponent<UIButtonMessage>();
					buttonMsg.target = gameObject;
					buttonMsg.functionName = "ScrollCardClicked";
					
					GameObject objInfoBtn = Utility.FindGameObject(itemCard.gameObject, "BtnInfo");
			
					buttonMsg = objInfoBtn.GetComponent<UIButtonMessage>();
					buttonMsg.target = gameObject;
					buttonMsg.functionName = "ScrollCardInfoClicked";
				
					itemCard.name = string.Empty + itemIndex;
					SetItemInfoData(itemCard, Xmls.Instance.starShop[i]);
					SetItemCardSide(itemCard, Xmls.Instance.starShop[i], ItemCardSide.Front);
				
					itemCardList.Add(itemCard);
					itemList.Add(Xmls.Instance.starShop[i]);
			
					itemIndex++;
				}				
			}
		}
		
		// Deactivating and reactivating the scroll root after all cards are added makes its
		// components run OnDisable and OnEnable again while every child is in place.
		panelScroll.gameObject.SetActive(false);
		panelScroll.gameObject.SetActive(true);
	}
	
	/// <summary>
	/// Shows exactly one face of the card by turning the other root off and this one on. The item
	/// argument is not read.
	/// </summary>
	void SetItemCardSide(Transform itemCard, XmlData.XmlStarShop item, ItemCardSide side) {
		switch(side) {
			case ItemCardSide.Front:
				Utility.FindGameObject(itemCard.gameObject, "BackRoot").SetActive(false);
				Utility.FindGameObject(itemCard.gameObject, "FrontRoot").SetActive(true);
				break;
			case ItemCardSide.Back:
				Utility.FindGameObject(itemCard.gameObject, "FrontRoot").SetActive(false);
				Utility.FindGameObject(itemCard.gameObject, "BackRoot").SetActive(true);
				break;
		}
	}
	
	/// <summary>
	/// Fills one card's widgets from a shop entry. It sets the price icon, name, picture and
	/// description. It then builds the quantity, price and base art for the card's category, hides
	/// widgets that category does not use, and finally picks the corner tag from bonus, best, event
	/// type and active events.
	/// </summary>
	void SetItemInfoData(Transform itemCard, XmlData.XmlStarShop item) {
		GameObject sprCoinIcon = Utility.FindGameObject(itemCard.gameObject, "SprCoinIcon");
		if (item.priceType == "cash") {
			sprCoinIcon.GetComponent<UISprite>().spriteName = "ui_starshop_cash_icon";
		} else if (item.priceType == "star") {
			sprCoinIcon.GetComponent<UISprite>().spriteName = "ui_town_userinfo_starcoin_icon";
		}
		sprCoinIcon.GetComponent<UISprite>().MakePixelPerfect();
		
		GameObject lblName = Utility.FindGameObject(itemCard.gameObject, "LblName");
		lblName.GetComponent<UISysFontLabel>().Text =  item.name;

		lblName.GetComponent<UISysFontLabel>().MakePixelPerfect();
		
		GameObject sprItem = Utility.FindGameObject(itemCard.gameObject, "SprItem");
		sprItem.GetComponent<UISprite>().atlas = Utility.GetTownAtlas(item.atlas);
		sprItem.GetComponent<UISprite>().spriteName = item.sprite;
		sprItem.GetComponent<UISprite>().MakePixelPerfect();
		
		GameObject lblExplain = Utility.FindGameObject(itemCard.gameObject, "LblExplain");
		lblExplain.SetActive(true);
		lblExplain.GetComponent<UISysFontLabel>().Text = item.explainText;
		lblExplain.GetComponent<UISysFontLabel>().MakePixelPerfect();
		
		// Cash and gold categories show a quantity line. When itemQuantityBonus is above 0, a
		// second line starting with "+" shows the bonus amount.
		if (item.category == "cash" || item.category == "gold") {
			GameObject lblText = Utility.FindGameObject(itemCard.gameObject, "LblText");
			
			sb.Remove(0, sb.Length);
			
			if (item.itemType == "gold") {
				if (item.itemQuantityBonus <= 0) {
					sb.AppendFormat("{0} {1}", Utility.GetMoneyFormatString(item.itemQuantity), StringText.Init(StringId.Str_Gold));
				} else {
					sb.AppendFormat("{0} {1}\n+{2} {3}", Utility.GetMoneyFormatString(item.itemQuantity), StringText.Init(StringId.Str_Gold), Utility.GetMoneyFormatString(item.itemQuantityBonus), StringText.Init(StringId.Str_Gold));
				}
				lblText.GetComponent<UISysFontLabel>().Text = sb.ToString();
			} else if (item.itemType == "star") {
				if (item.itemQuantityBonus <= 0) {
					sb.AppendFormat("{0} {1}", Utility.GetMoneyFormatString(item.itemQuantity), StringText.Init(StringId.Str_Star));
				} else {
					sb.AppendFormat("{0} {1}\n+{2} {3}", Utility.GetMoneyFormatString(item.itemQuantity), StringText.Init(StringId.Str_Star), Utility.GetMoneyFormatString(item.itemQuantityBonus), StringText.Init(StringId.Str_Star));
				}
				lblText.GetComponent<UISysFontLabel>().Text = sb.ToString();
			}
			
			lblText.GetComponent<UISysFontLabel>().MakePixelPerfect();
			
			GameObject lblCoin = Utility.FindGameObject(itemCard.gameObject, "LblCoin");
			// A cash price is shown in the local currency from priceTS in the "TS" market, and as
			// "$ " followed by price elsewhere. Gold-category prices are shown as a whole number.
			if (item.category == "cash") {
				if (AppGlobals.MARKET == "TS") {
					lblCoin.GetComponent<UISysFontLabel>().Text = Utility.ReturnCommaNum((int)item.priceTS, false) + " " + StringText.Init(StringId.Str_Won);
				} else {
					lblCoin.GetComponent<UISysFontLabel>().Text = "$ " + item.price;
				}
			} else {
				lblCoin.GetComponent<UISysFontLabel>().Text = Utility.GetMoneyFormatString((int)item.price);
			}
			lblCoin.GetComponent<UISysFontLabel>().MakePixelPerfect();
		
			GameObject sprFrontBase = Utility.FindGameObject(itemCard.gameObject, "SprFrontBase");
			if (item.itemType == "gold") {
				sprFrontBase.GetComponent<UISprite>().spriteName = "ui_starshop_base00";
			} else if (item.itemType == "star") {
				sprFrontBase.GetComponent<UISprite>().spriteName = "ui_starshop_base01";
			}

			// The "freestar" type hides its quantity, price and icon widgets. Other cash or gold
			// cards keep LblText and LblCoin visible and hide only the item count and set widgets.
			if (item.itemType == "freestar") {
				Utility.FindGameObject(itemCard.gameObject, "LblItemNum").SetActive(false);
				Utility.FindGameObject(itemCard.gameObject, "LblText").SetActive(false);
				Utility.FindGameObject(itemCard.gameObject, "SprClass").SetActive(false);
				Utility.FindGameObject(itemCard.gameObject, "SprSetType").SetActive(false);
				Utility.FindGameObject(itemCard.gameObject, "LblCoin").SetActive(false);
				Utility.FindGameObject(itemCard.gameObject, "SprCoinIcon").SetActive(false);
			} else {
				Utility.FindGameObject(itemCard.gameObject, "LblItemNum").SetActive(false);
				Utility.FindGameObject(itemCard.gameObject, "SprClass").SetActive(false);
				Utility.FindGameObject(itemCard.gameObject, "SprSetType").SetActive(false);
			}			
		} else if (item.category == "item") {
			// Ticket and slot cards show "/" followed by quantity plus bonus; for example, 5 with
			// a bonus of 1 shows "/" and the formatted 6. Set cards in the item category hide
			// their price and icon.
			if (item.itemType == "ticket") {
				GameObject lblItemNum = Utility.FindGameObject(itemCard.gameObject, "LblItemNum");
				lblItemNum.GetComponent<UILabel>().text = "/" + Utility.GetMoneyFormatString(item.itemQuantity + item.itemQuantityBonus);

				GameObject lblCoin = Utility.FindGameObject(itemCard.gameObject, "LblCoin");
				lblCoin.GetComponent<UISysFontLabel>().Text = Utility.GetMoneyFormatString((int)item.price);
				lblCoin.GetComponent<UISysFontLabel>().MakePixelPerfect();
				
				Utility.FindGameObject(itemCard.gameObject, "LblText").SetActive(false);
				Utility.FindGameObject(itemCard.gameObject, "SprClass").SetActive(false);
				Utility.FindGameObject(itemCard.gameObject, "SprSetType").SetActive(false);
			} else if (item.itemType == "slot") {
				GameObject lblItemNum = Utility.FindGameObject(itemCard.gameObject, "LblItemNum");
				lblItemNum.GetComponent<UILabel>().text = "/" + Utility.GetMoneyFormatString(item.itemQuantity + item.itemQuantityBonus);

				GameObject lblCoin = Utility.FindGameObject(itemCard.gameObject, "LblCoin");
				lblCoin.GetComponent<UISysFontLabel>().Text = Utility.GetMoneyFormatString((int)item.price);
				lblCoin.GetComponent<UISysFontLabel>().MakePixelPerfect();

				Utility.FindGameObject(itemCard.gameObject, "LblText").SetActive(false);
				Utility.FindGameObject(itemCard.gameObject, "SprClass").SetActive(false);
				Utility.FindGameObject(itemCard.gameObject, "SprSetType").SetActive(false);
			} else if (item.itemType == "set") {
				GameObject lblCoin = Utility.FindGameObject(itemCard.gameObject, "LblCoin");
				lblCoin.GetComponent<UISysFontLabel>().Text = Utility.GetMoneyFormatString((int)item.price);
				lblCoin.GetComponent<UISysFontLabel>().MakePixelPerfect();

				Utility.FindGameObject(itemCard.gameObject, "LblItemNum").SetActive(false);
				Utility.FindGameObject(itemCard.gameObject, "LblText").SetActive(false);
				Utility.FindGameObject(itemCard.gameObject, "SprClass").SetActive(false);
				Utility.FindGameObject(itemCard.gameObject, "SprSetType").SetActive(false);
				Utility.FindGameObject(itemCard.gameObject, "LblCoin").SetActive(false);
				Utility.FindGameObject(itemCard.gameObject, "SprCoinIcon").SetActive(false);
			}
			
			GameObject sprFrontBase = Utility.FindGameObject(itemCard.gameObject, "SprFrontBase");
			sprFrontBase.GetComponent<UISprite>().spriteName = "ui_starshop_base02";
		} else if (item.category == "slayer-set" || 
				   item.category == "destroyer-set" || 
				   item.category == "lancer-set" || 
				   item.category == "fighter-set" || 
				   item.category == "magician-set" || 
				   item.category == "hunter-set") {
			// Set cards get a colored class icon chosen by category. A letter and a level band
			// both come from the last digit of the item number.
			GameObject lblText = Utility.FindGameObject(itemCard.gameObject, "LblText");
			string classTypeStr = "ui_starshop_sicon_set_pink";
			if (item.category == "slayer-set") {
				classTypeStr = "ui_starshop_sicon_set_pink";
			} else if (item.category == "destroyer-set") {
				classTypeStr = "ui_starshop_sicon_set_yellow";
			} else if (item.category == "lancer-set") {
				classTypeStr = "ui_starshop_sicon_set_blue";
			} else if (item.category == "fighter-set") {
				classTypeStr = "ui_starshop_sicon_set_red";
			} else if (item.category == "magician-set") {
				classTypeStr = "ui_starshop_sicon_set_purple";
			} else if (item.category == "hunter-set") {
				classTypeStr = "ui_starshop_sicon_set_green";
			}
			GameObject sprClass = Utility.FindGameObject(itemCard.gameObject, "SprClass");
			sprClass.GetComponent<UISprite>().atlas = Utility.GetTownAtlas(item.atlas);
			sprClass.GetComponent<UISprite>().spriteName = classTypeStr;
			sprClass.GetComponent<UISprite>().MakePixelPerfect();
			
			string setTypeStr = "a";
			// Example: item 423 gives 423 % 10 = 3, so the letter sprite ends in "d".
			if(item.no%10 == 0) {
				setTypeStr = "a";
			} else if(item.no%10 == 1) {
				setTypeStr = "b";
			} else if(item.no%10 == 2) {
				setTypeStr = "c";
			} else if(item.no%10 == 3) {
				setTypeStr = "d";
			} else if(item.no%10 == 4) {
				setTypeStr = "e";
			} else if(item.no%10 == 5) {
				setTypeStr = "f";
			} else if(item.no%10 == 6) {
				setTypeStr = "g";
			} else if(item.no%10 == 7) {
				setTypeStr = "h";
			} else if(item.no%10 == 8) {
				setTypeStr = "i";
			} else if(item.no%10 == 9) {
				setTypeStr = "j";
			}
			GameObject sprSetType = Utility.FindGameObject(itemCard.gameObject, "SprSetType");
			sprSetType.GetComponent<UISprite>().atlas = Utility.GetTownAtlas(item.atlas);
			sprSetType.GetComponent<UISprite>().spriteName = "ui_starshop_iconfont_set_" + setTypeStr;
			sprSetType.GetComponent<UISprite>().MakePixelPerfect();
			
			// The same digit picks a band of ten levels. For item 423 the label reads "LEVEL
			// 31~40", which is 3*10+1 to (3+1)*10.
			lblText.GetComponent<UISysFontLabel>().Text = "LEVEL " + (((item.no%10)*10)+1) + "~" + ((((item.no%10)+1)*10));
			lblText.GetComponent<UISysFontLabel>().MakePixelPerfect();
			
			GameObject lblCoin = Utility.FindGameObject(itemCard.gameObject, "LblCoin");
			lblCoin.GetComponent<UISysFontLabel>().Text = Utility.GetMoneyFormatString((int)item.price);
			lblCoin.GetComponent<UISysFontLabel>().MakePixelPerfect();

			GameObject sprFrontBase = Utility.FindGameObject(itemCard.gameObject, "SprFrontBase");
			sprFrontBase.GetComponent<UISprite>().spriteName = "ui_starshop_base02";
			
			Utility.FindGameObject(itemCard.gameObject, "LblItemNum").SetActive(false);	         
		}

		// Item 100 always gets the bonus tag and no sale marker. The other checks below are
		// skipped for it.
		if (item.no == 100) {
			Utility.FindGameObject(itemCard.gameObject, "SprTapLeft").SetActive(true);
			UISprite sprTapLeft = Utility.FindGameObject(itemCard.gameObject, "SprTapLeft").GetComponent<UISprite>();
			sprTapLeft.spriteName = "ui_starshop_tap_bonus";
			sprTapLeft.MakePixelPerfect();
			Utility.FindGameObject(itemCard.gameObject, "SprTapSaleBase").SetActive(false);
			Utility.FindGameObject(itemCard.gameObject, "LblTapSale").SetActive(false);
		} else {
			bool isBestShow = false;
			if (item.category == "cash") {
				if (item.no == AppGlobals.cashBestID) {
					isBestShow = true;
				}
			} else if (item.category == "gold") {
				if (item.no == AppGlobals.goldBestID) {
					isBestShow = true;
				}
			} else if (item.category == "item") {
				// In the item category, a card is marked best when it matches either the item best
				// ID or the set best ID.
				if (item.no == AppGlobals.itemBestID || item.no == AppGlobals.setBestID) {
					isBestShow = true;
				}
			}
			if (isBestShow) {
				Utility.FindGameObject(itemCard.gameObject, "SprTapLeft").SetActive(true);
				UISprite sprTapLeft = Utility.FindGameObject(itemCard.gameObject, "SprTapLeft").GetComponent<UISprite>();
				sprTapLeft.spriteName = "ui_starshop_tap_best";
				sprTapLeft.MakePixelPerfect();
				Utility.FindGameObject(itemCard.gameObject, "SprTapSaleBase").SetActive(false);
				Utility.FindGameObject(itemCard.gameObject, "LblTapSale").SetActive(false);
			}

			// A non-"none" event type replaces any best tag with the tag sprite for that event
			// type. Only "sale" also shows the sale base and the rate label. A card that is
			// neither best nor in an event has all tag widgets hidden.
			if (item.eventType == "none") {
				if (!isBestShow) {
					Utility.FindGameObject(itemCard.gameObject, "SprTapLeft").SetActive(false);
					Utility.FindGameObject(itemCard.gameObject, "SprTapSaleBase").SetActive(false);
					Utility.FindGameObject(itemCard.gameObject, "LblTapSale").SetActive(false);
				}
			} else {
				Utility.FindGameObject(itemCard.gameObject, "SprTapLeft").SetActive(true);
				UISprite sprTapLeft = Utility.FindGameObject(itemCard.gameObject, "SprTapLeft").GetComponent<UISprite>();
				sprTapLeft.spriteName = "ui_starshop_tap_" + item.eventType;
				sprTapLeft.MakePixelPerfect();
				
				if (item.eventType == "sale") {
					Utility.FindGameObject(itemCard.gameObject, "SprTapSaleBase").SetActive(true);
					Utility.FindGameObject(itemCard.gameObject, "LblTapSale").SetActive(true);
					
					UILabel lblTapSale = Utility.FindGameObject(itemCard.gameObject, "LblTapSale").GetComponent<UILabel>();
					lblTapSale.text = item.eventSaleRate + "/";
				} else {
					Utility.FindGameObject(itemCard.gameObject, "SprTapSaleBase").SetActive(false);
					Utility.FindGameObject(itemCard.gameObject, "LblTapSale").SetActive(false);
				}
			}
			
			// An entry that is the target of an active star shop event has its tag overwritten
			// with the event tag. Only the first matching event is used.
			for (int i = 0, icnt = AppGlobals.starShopEvents.Count; i < icnt; i ++) {
				if (item.no == AppGlobals.starShopEvents[i].targetID) {
					Utility.FindGameObject(itemCard.gameObject, "SprTapLeft").SetActive(true);
					UISprite sprTapLeft = Utility.FindGameObject(itemCard.gameObject, "SprTapLeft").GetComponent<UISprite>();
					sprTapLeft.spriteName = "ui_starshop_tap_event";
					sprTapLeft.MakePixelPerfect();
					break;
				}
			}

		}
		
	}
	
	/// <summary>
	/// Creates the package event popup only when none exists yet, so repeated calls cannot stack
	/// popups. The object is given the name that Update and this lookup both search for.
	/// </summary>
	void CreateStarShopInPackageEventPop(int event_idx, bool isNote) {
		GameObject PackageEventPopContainer = GameObject.Find("PakageEventPop");
		
		if (PackageEventPopContainer == null) {
			PackageEventPopContainer = Instantiate(Utility.GetTownPrefab("PackagePop/PakageEventPop")) as GameObject;
			PackageEventPopContainer.name = "PakageEventPop";
			PackageEventPopContainer.GetComponent<PackageEventPopManager>().SetPopBottom(false, isNote);
			PackageEventPopContainer.GetComponent<PackageEventPopManager>().SetPopData(AppGlobals.starShopEvents[event_idx]);
		}
	}
	
	/// <summary>
	/// In the SetItem view this returns to the Item tab, whose rebuild also resets the selection.
	/// Otherwise it hands closing to the battle controller when one exists. Without one, it
	/// restores the map state and destroys this object.
	/// </summary>
	public void CloseClicked() {
		if (selectedTabMenu == TabMenu.SetItem) {
			SelectedTabMenu = TabMenu.Item;
			selectedCardIndex = -1;
		} else {
			if (btlCtrl != null) {
				btlCtrl.DestroyStarShop();
			} else {
				mapMgr.curMapMode = MapManager.MapMode.Normal;
				mapUIMgr.lastShopView = MapUIManager.LastShopView.None;
				// Destroy takes effect at the end of the frame, so the map UI calls below still
				// run on this frame.
				Destroy(gameObject);
				
				// When the empty-guide flag is set, the main menu, map touch and blur are left as
				// they are, and the flag is cleared for the next close.
				if (!isEmptyGuide) {
					mapUIMgr.SetMapUIMod(MapUIManager.MapUIMod.MainMenu);
					MapManager.isMapTouchActive = true;
					mapMgr.SetMapBlurEffect(false);
				} else {
					isEmptyGuide = false;
				}
			}
		}
	}
	
	public void IsEmptyGuide(bool isBool) {
		isEmptyGuide = isBool;
	}
	
	/// <summary>
	/// Each tab handler sets its own checkbox and clears the other two, then rebuilds the grid
	/// through the property. It moves the arrow marker and plays the button sound through mapUIMgr.
	/// </summary>
	public void TabCashClicked() {
		chkCash.GetComponent<UICheckbox>().isChecked = true;
		chkItem.GetComponent<UICheckbox>().isChecked = false;
		chkGold.GetComponent<UICheckbox>().isChecked = false;
		SelectedTabMenu = TabMenu.Cash;

		sprCashArrow.SetActive(true);
		sprItemArrow.SetActive(false);
		sprGoldArrow.SetActive(false);
		
		mapUIMgr.PlaySound(MapSound.EFT_016_BUTTON);
	}
	
	public void TabItemClicked() {
		chkCash.GetComponent<UICheckbox>().isChecked = false;
		chkItem.GetComponent<UICheckbox>().isChecked = true;
		chkGold.GetComponent<UICheckbox>().isChecked = false;
		SelectedTabMenu = TabMenu.Item;
		
		sprCashArrow.SetActive(false);
		sprItemArrow.SetActive(true);
		sprGoldArrow.SetActive(false);
		
		mapUIMgr.PlaySound(MapSound.EFT_016_BUTTON);
	}
	
	public void TabGoldClicked() {
		chkCash.GetComponent<UICheckbox>().isChecked = false;
		chkItem.GetComponent<UICheckbox>().isChecked = false;
		chkGold.GetComponent<UICheckbox>().isChecked = true;
		SelectedTabMenu = TabMenu.Gold;
		
		sprCashArrow.SetActive(false);
		sprItemArrow.SetActive(false);
		sprGoldArrow.SetActive(true);
		
		mapUIMgr.PlaySound(MapSound.EFT_016_BUTTON);
	}
	
	/// <summary>
	/// Looks up the object named TapjoyModule and, if it exists, asks its script to start
	/// "showOffer". When the object is missing nothing happens.
	/// </summary>
	void TabjoyClicked() {
		GameObject objectTapjoyScript = GameObject.Find("TapjoyModule");
		if (objectTapjoyScript != null) {
			DRATADEXTapjoySrcipt tapjoyScript = objectTapjoyScript.GetComponent<DRATADEXTapjoySrcipt>();
			tapjoyScript.StartModule("showOffer");
		}
	}
	
	/// <summary>
	/// Routes a card tap by item number. Item 100 opens the offer module, 40 to 49 open the SetItem
	/// view for that set, and any other number becomes the selected purchase. Purchases are checked
	/// against the balance for their price type and then confirmed through a select popup. The
	/// popup's message ID tells PopupSelectBtnClicked which purchase path to take.
	/// </summary>
	void ScrollCardClicked(GameObject sender) {
		int itemIndex = int.Parse(sender.name);
		
		Debug.Log("----itemList[itemIndex].no="+itemList[itemIndex].no);
		
		if (itemList[itemIndex].no == 100) {
			TabjoyClicked();
		} else if (itemList[itemIndex].no >= 40 && itemList[itemIndex].no < 50) {
			selectedSetIndex = itemList[itemIndex].no;
			SelectedTabMenu = TabMenu.SetItem;
			selectedCardIndex = -1;
		} else {
			selectedCardIndex = itemIndex;
			if (itemList[itemIndex].priceType == "star") {
				// Star items numbered 30 to 39 are refused with an alert once userHeroSlotPack is
				// 50 or more. Returning here skips the button sound.
				if (itemList[itemIndex].no >= 30 && itemList[itemIndex].no < 40) {
					if (UserData.Instance.userHeroSlotPack >= 50) {
						string[] popupAlertMsgParams = new string[1];
						
						popupAlertMsgParams[0] = itemList[itemIndex].name;
						
						Strings.ShowPopupAlertMsg(gameObject, MsgId.MsgCannotBuySlotpackItem, popupAlertMsgParams);
						return;
					}
				}
				
				// The price is truncated to int before the comparison. When it is larger than the
				// balance, an alert is shown and no confirm popup opens.
				if ((int)itemList[itemIndex].price > UserData.Instance.getUserStar()) {
					Strings.ShowPopupAlertMsg(gameObject, MsgId.MsgNoStarEmpty);
				} else {
					string[] popupSelectMsgParams = new string[2];
				
					popupSelectMsgParams[0] = itemList[itemIndex].name;
					popupSelectMsgParams[1] = Utility.GetMoneyFormatString((int)itemList[itemIndex].price);
				
					Strings.ShowPopupSelectMsg(gameObject, MsgId.MsgStarShopBuyStar, popupSelectMsgParams);	
				}
			} else if (itemList[itemIndex].priceType == "gold") {
				if ((int)itemList[itemIndex].price > UserData.Instance.getUserGold()) {
					Strings.ShowPopupAlertMsg(gameObject, MsgId.MsgNoGoldEmpty);
				} else {
					string[] popupSelectMsgParams = new string[2];
				
					popupSelectMsgParams[0] = itemList[itemIndex].name;
					popupSelectMsgParams[1] = Utility.GetMoneyFormatString((int)itemList[itemIndex].price);
				
					Strings.ShowPopupSelectMsg(gameObject, MsgId.MsgStarShopBuyGold, popupSelectMsgParams);	
				}
			} else {
				// Any price type other than star or gold is treated as a cash purchase, and its
				// confirm text shows the market's price format.
				string[] popupSelectMsgParams = new string[2];
				
				popupSelectMsgParams[0] = itemList[itemIndex].name;
				if (AppGlobals.MARKET == "TS") {
					popupSelectMsgParams[1] = Convert.ToString(Utility.ReturnCommaNum((int)itemList[itemIndex].priceTS, false)) + " " + StringText.Init(StringId.Str_Won);
				} else {
					popupSelectMsgParams[1] = "$ " + Convert.ToString(itemList[itemIndex].price);
				}
			
				Strings.ShowPopupSelectMsg(gameObject, MsgId.MsgStarShopBuyCash, popupSelectMsgParams);	
			}
		}
		
		// Plays the click sound through the map UI when present, otherwise through the battle
		// controller.
		if (mapUIMgr != null) {
			mapUIMgr.PlaySound(MapSound.EFT_016_BUTTON);
		} else if (btlCtrl != null) {
			btlCtrl.PlaySound(BattleSound.EFT_016_BUTTON);
		}
	}
	
	/// <summary>
	/// The info button's parent must be the card itself, because the index is parsed from the
	/// parent's name. An entry that is the target of an event opens that event's popup instead of
	/// flipping the card.
	/// </summary>
	void ScrollCardInfoClicked(GameObject sender) {
		int itemIndex = int.Parse(sender.transform.parent.gameObject.name);
		
		if (AppGlobals.starShopEvents.Count > 0) {
			for (int i = 0, icnt = AppGlobals.starShopEvents.Count; i < icnt; i ++) {
				if (itemList[itemIndex].no == AppGlobals.starShopEvents[i].targetID) {
					CreateStarShopInPackageEventPop(i, false);
					return;
				}
			}
		}
		
		// Flips the card: when the front is showing the back is shown, otherwise the front is
		// shown.
		if (Utility.FindGameObject(((Transform)itemCardList[itemIndex]).gameObject, "FrontRoot").activeSelf) {
			SetItemCardSide((Transform)itemCardList[itemIndex], itemList[itemIndex], ItemCardSide.Back);
		} else {
			SetItemCardSide((Transform)itemCardList[itemIndex], itemList[itemIndex], ItemCardSide.Front);
		}
		
		mapUIMgr.PlaySound(MapSound.EFT_016_BUTTON);
	}

	/// <summary>
	/// Logs the spend with CMD028 and then reports the item with CMD102. It must run after the
	/// deduction. It rebuilds the earlier balance by adding the price back: for example, 120 stars
	/// left after paying 30 logs before 150, change -30, after 120.
	/// </summary>
	public void SendCostLog() {
	
		if (itemList[selectedCardIndex].priceType == "star") {
			NetworkManager.CMD028(AppGlobals.HUB_USER_ID, UserData.Instance.getUserLevel(), (int)UserData.Instance.userExp, NetworkManager.ACT_ID_STARSHOP_COST, NetLog.Init(NetLogId.StarshopCost), 0, "None", NetworkManager.ASSET_STAR, NetLog.Init(NetLogId.Star), UserData.Instance.getUserStar() + (int)itemList[selectedCardIndex].price, -(int)itemList[selectedCardIndex].price, UserData.Instance.getUserStar(), NetworkManager.CODE_DEFALT);
		} else if (itemList[selectedCardIndex].priceType == "gold") {
			NetworkManager.CMD028(AppGlobals.HUB_USER_ID, UserData.Instance.getUserLevel(), (int)UserData.Instance.userExp, NetworkManager.ACT_ID_STARSHOP_COST, NetLog.Init(NetLogId.StarshopCost), 0, "None", NetworkManager.ASSET_GOLD, NetLog.Init(NetLogId.Gold), UserData.Instance.getUserGold() + (int)itemList[selectedCardIndex].price, -(int)itemList[selectedCardIndex].price, UserData.Instance.getUserGold(), NetworkManager.CODE_DEFALT);
		}

		NetworkManager.CMD102((itemList[selectedCardIndex].no) + (string.Empty), itemList[selectedCardIndex].name, gameObject, "StarShopCostLogCallBack");		

	}
	
	/// <summary>
	/// Code "9" shows the alert whose OK button quits the application, through
	/// PopupAlertBtnClicked. Other codes are ignored.
	/// </summary>
	void StarShopCostLogCallBack(string code) {
		if (code == "9") {
			Strings.ShowPopupAlertMsg(gameObject, MsgId.MsgLoginQuitStarShop);
		}
	}
	
	/// <summary>
	/// Network callback named in PopupSelectBtnClicked for items 0 to 9. It only deducts the price
	/// for the entry's price type, then shows the alert and logs. The amount of quantity plus bonus
	/// was passed earlier to UserGold_ExpChangeNet.
	/// </summary>
	public void SetStarShopBuyGold() {
		if (itemList[selectedCardIndex].priceType == "star") {
			UserData.Instance.UserStarChange(-((int)itemList[selectedCardIndex].price));
		} else if (itemList[selectedCardIndex].priceType == "gold") {
			UserData.Instance.UserGoldChange(-((int)itemList[selectedCardIndex].price));
		}
		
		Strings.ShowPopupAlertMsg(gameObject, MsgId.MsgStarshopBuyGold);
		
		SendCostLog();
	}
	
	/// <summary>
	/// Callback for items 20 to 29. It deducts the price, then adds quantity plus bonus to the gold
	/// ticket count before the alert and logs.
	/// </summary>
	public void SetStarShopBuyTicket() {
		if (itemList[selectedCardIndex].priceType == "star") {
			UserData.Instance.UserStarChange(-((int)itemList[selectedCardIndex].price));
		} else if (itemList[selectedCardIndex].priceType == "gold") {
			UserData.Instance.UserGoldChange(-((int)itemList[selectedCardIndex].price));
		}
		UserData.Instance.setUserGoldTicket(UserData.Instance.getUserGoldTicket() + (itemList[selectedCardIndex].itemQuantity + itemList[selectedCardIndex].itemQuantityBonus));
	
		Strings.ShowPopupAlertMsg(gameObject, MsgId.MsgStarshopBuyTicket);
		
		SendCostLog();
	}
	
	/// <summary>
	/// Callback for items 30 to 39. It deducts the price and adds quantity plus bonus to
	/// userHeroSlotPack, which ScrollCardClicked checks against 50.
	/// </summary>
	public void SetStarShopBuySlot() {
		if (itemList[selectedCardIndex].priceType == "star") {
			UserData.Instance.UserStarChange(-((int)itemList[selectedCardIndex].price));
		} else if (itemList[selectedCardIndex].priceType == "gold") {
			UserData.Instance.UserGoldChange(-((int)itemList[selectedCardIndex].price));
		}
		UserData.Instance.userHeroSlotPack += (itemList[selectedCardIndex].itemQuantity + itemList[selectedCardIndex].itemQuantityBonus);
		
		Strings.ShowPopupAlertMsg(gameObject, MsgId.MsgStarshopBuySlot);
		
		SendCostLog();
	}
	
	/// <summary>
	/// Each set callback deducts the price and creates that class's set equipment for the level
	/// band from the item's last digit. Example: item 432 gives levels 21 to 30. The methods differ
	/// only in the JobClass passed.
	/// </summary>
	public void SetStarShopBuySlayerSet() {
		if (itemList[selectedCardIndex].priceType == "star") {
			UserData.Instance.UserStarChange(-((int)itemList[selectedCardIndex].price));
		} else if (itemList[selectedCardIndex].priceType == "gold") {
			UserData.Instance.UserGoldChange(-((int)itemList[selectedCardIndex].price));
		}
		Xmls.Instance.CreateSetPackageEquipItems(Xmls.JobClass.Slayer, (((itemList[selectedCardIndex].no)%10)*10)+1, ((((itemList[selectedCardIndex].no)%10)+1)*10));
		
		Strings.ShowPopupAlertMsg(gameObject, MsgId.MsgStarshopBuySetItem);
		
		SendCostLog();
	}
	
	public void SetStarShopBuyDestroyerSet() {
		if (itemList[selectedCardIndex].priceType == "star") {
			UserData.Instance.UserStarChange(-((int)itemList[selectedCardIndex].price));
		} else if (itemList[selectedCardIndex].priceType == "gold") {
			UserData.Instance.UserGoldChange(-((int)itemList[selectedCardIndex].price));
		}
		Xmls.Instance.CreateSetPackageEquipItems(Xmls.JobClass.Destroyer, (((itemList[selectedCardIndex].no)%10)*10)+1, ((((itemList[selectedCardIndex].no)%10)+1)*10));
		
		Strings.ShowPopupAlertMsg(gameObject, MsgId.MsgStarshopBuySetItem);
		
		SendCostLog();
	}
	
	public void SetStarShopBuyLancerSet() {
		if (itemList[selectedCardIndex].priceType == "star") {
			UserData.Instance.UserStarChange(-((int)itemList[selectedCardIndex].price));
		} else if (itemList[selectedCardIndex].priceType == "gold") {
			UserData.Instance.UserGoldChange(-((int)itemList[selectedCardIndex].price));
		}
		Xmls.Instance.CreateSetPackageEquipItems(Xmls.JobClass.Lancer, (((itemList[selectedCardIndex].no)%10)*10)+1, ((((itemList[selectedCardIndex].no)%10)+1)*10));
		
		Strings.ShowPopupAlertMsg(gameObject, MsgId.MsgStarshopBuySetItem);
		
		SendCostLog();
	}
	
	public void SetStarShopBuyFighterSet() {
		if (itemList[selectedCardIndex].priceType == "star") {
			UserData.Instance.UserStarChange(-((int)itemList[selectedCardIndex].price));
		} else if (itemList[selectedCardIndex].priceType == "gold") {
			UserData.Instance.UserGoldChange(-((int)itemList[selectedCardIndex].price));
		}
		Xmls.Instance.CreateSetPackageEquipItems(Xmls.JobClass.Fighter, (((itemList[selectedCardIndex].no)%10)*10)+1, ((((itemList[selectedCardIndex].no)%10)+1)*10));
		
		Strings.ShowPopupAlertMsg(gameObject, MsgId.MsgStarshopBuySetItem);
		
		SendCostLog();
	}
	
	public void SetStarShopBuyMagicianSet() {
		if (itemList[selectedCardIndex].priceType == "star") {
			UserData.Instance.UserStarChange(-((int)itemList[selectedCardIndex].price));
		} else if (itemList[selectedCardIndex].priceType == "gold") {
			UserData.Instance.UserGoldChange(-((int)itemList[selectedCardIndex].price));
		}
		Xmls.Instance.CreateSetPackageEquipItems(Xmls.JobClass.Magician, (((itemList[selectedCardIndex].no)%10)*10)+1, ((((itemList[selectedCardIndex].no)%10)+1)*10));
		
		Strings.ShowPopupAlertMsg(gameObject, MsgId.MsgStarshopBuySetItem);
		
		SendCostLog();
	}
	
	public void SetStarShopBuyHunterSet() {
		if (itemList[selectedCardIndex].priceType == "star") {
			UserData.Instance.UserStarChange(-((int)itemList[selectedCardIndex].price));
		} else if (itemList[selectedCardIndex].priceType == "gold") {
			UserData.Instance.UserGoldChange(-((int)itemList[selectedCardIndex].price));
		}
		Xmls.Instance.CreateSetPackageEquipItems(Xmls.JobClass.Hunter, (((itemList[selectedCardIndex].no)%10)*10)+1, ((((itemList[selectedCardIndex].no)%10)+1)*10));
		
		Strings.ShowPopupAlertMsg(gameObject, MsgId.MsgStarshopBuySetItem);
		
		SendCostLog();
	}
	
	/// <summary>
	/// Receives the select popup's button. Only a button tagged "0" starts a purchase; any other
	/// button just closes the popup. The popup root is destroyed on every path, after any purchase
	/// call has started.
	/// </summary>
	void PopupSelectBtnClicked(GameObject sender) {
		GameObject popupSelectRoot = sender.transform.parent.gameObject;
		PopupSelectManager popupSelectManager = popupSelectRoot.GetComponent<PopupSelectManager>();

		if (popupSelectManager.msgId == MsgId.MsgStarShopBuyStar || popupSelectManager.msgId == MsgId.MsgStarShopBuyGold) {
			if (sender.tag == "0") {
				// Each number range calls UserGold_ExpChangeNet with its own action ID, log text
				// and callback method name. Only the 0 to 9 range passes a nonzero amount, its
				// quantity plus bonus. Numbers outside every range start nothing.
				if (itemList[selectedCardIndex].no >= 00 && itemList[selectedCardIndex].no < 10) {
					int getStarVal = itemList[selectedCardIndex].itemQuantity + itemList[selectedCardIndex].itemQuantityBonus;
					NetworkManager.UserGold_ExpChangeNet(0, NetworkManager.ACT_ID_STARSHOP_BUY_GOLD, NetLog.Init(NetLogId.StarshopBuyGold), getStarVal, gameObject, "SetStarShopBuyGold");
					NetworkManager.CMD028_NetLogStart();
				} else if (itemList[selectedCardIndex].no >= 20 && itemList[selectedCardIndex].no < 30) {
					NetworkManager.UserGold_ExpChangeNet(0, NetworkManager.ACT_ID_STARSHOP_BUY_TICKET, NetLog.Init(NetLogId.StarshopBuyTicket), 0, gameObject, "SetStarShopBuyTicket");
					NetworkManager.CMD028_NetLogStart();
				} else if (itemList[selectedCardIndex].no >= 30 && itemList[selectedCardIndex].no < 40) {
					NetworkManager.UserGold_ExpChangeNet(0, NetworkManager.ACT_ID_STARSHOP_BUY_SLOT, NetLog.Init(NetLogId.StarshopBuySlot), 0, gameObject, "SetStarShopBuySlot");
					NetworkManager.CMD028_NetLogStart();
				}  else if (itemList[selectedCardIndex].no >= 400 && itemList[selectedCardIndex].no < 410) {
					NetworkManager.UserGold_ExpChangeNet(0, NetworkManager.ACT_ID_STARSHOP_BUY_SLAYERSET, NetLog.Init(NetLogId.StarshopBuySlayerSet), 0, gameObject, "SetStarShopBuySlayerSet");
					NetworkManager.CMD028_NetLogStart();
				} else if (itemList[selectedCardIndex].no >= 410 && itemList[selectedCardIndex].no < 420) {
					NetworkManager.UserGold_ExpChangeNet(0, NetworkManager.ACT_ID_STARSHOP_BUY_DESTROYERSET, NetLog.Init(NetLogId.StarshopBuyDestroyerSet), 0, gameObject, "SetStarShopBuyDestroyerSet");
					NetworkManager.CMD028_NetLogStart();
				} else if (itemList[selectedCardIndex].no >= 420 && itemList[selectedCardIndex].no < 430) {
					NetworkManager.UserGold_ExpChangeNet(0, NetworkManager.ACT_ID_STARSHOP_BUY_LANCERSET, NetLog.Init(NetLogId.StarshopBuyLancerSet), 0, gameObject, "SetStarShopBuyLancerSet");
					NetworkManager.CMD028_NetLogStart();
				} else if (itemList[selectedCardIndex].no >= 430 && itemList[selectedCardIndex].no < 440) {
					NetworkManager.UserGold_ExpChangeNet(0, NetworkManager.ACT_ID_STARSHOP_BUY_FIGHTERSET, NetLog.Init(NetLogId.StarshopBuyFighterSet), 0, gameObject, "SetStarShopBuyFighterSet");
					NetworkManager.CMD028_NetLogStart();
				} else if (itemList[selectedCardIndex].no >= 440 && itemList[selectedCardIndex].no < 450) {
					NetworkManager.UserGold_ExpChangeNet(0, NetworkManager.ACT_ID_STARSHOP_BUY_MAGICIANSET, NetLog.Init(NetLogId.StarshopBuyMagicianSet), 0, gameObject, "SetStarShopBuyMagicianSet");
					NetworkManager.CMD028_NetLogStart();
				} else if (itemList[selectedCardIndex].no >= 450 && itemList[selectedCardIndex].no < 460) {
					NetworkManager.UserGold_ExpChangeNet(0, NetworkManager.ACT_ID_STARSHOP_BUY_HUNTERSET, NetLog.Init(NetLogId.StarshopBuyHunterSet), 0, gameObject, "SetStarShopBuyHunterSet");
					NetworkManager.CMD028_NetLogStart();
				}
			}
		} else if (popupSelectManager.msgId == MsgId.MsgStarShopBuyCash) {
			if (sender.tag == "0") {
				if (!isInappCheat) {
					// Only items 10 to 19 are sent to the in-app module. The product ID is chosen
					// by market, and the rest of the purchase then waits for the module to call
					// InAppBuySuccessed.
					if (itemList[selectedCardIndex].no >= 10 && itemList[selectedCardIndex].no < 20) {
						if (AppGlobals.MARKET == "TS") {
							Debug.Log("TS---no="+itemList[selectedCardIndex].no+", tPID="+itemList[selectedCardIndex].inappTStorePID);
							inAppModule.FH_InAppBuyItem(itemList[selectedCardIndex].inappTStorePID);
						} else {
							Debug.Log("GO---no="+itemList[selectedCardIndex].no+", aPID="+itemList[selectedCardIndex].inappCodeAndroid);
							inAppModule.FH_InAppBuyItem(itemList[selectedCardIndex].inappCodeAndroid);
						}
					}
				} else {
					// With isInappCheat set, the store is skipped and InAppBuySuccessed is called
					// directly with "aaa", which records the amount but sends nothing and credits
					// nothing.
					if (itemList[selectedCardIndex].no >= 10 && itemList[selectedCardIndex].no < 20) {
						InAppBuySuccessed("aaa");
					}
				}
			}
		}
		
		Destroy(popupSelectManager.uiRoot);
	}
	
	/// <summary>
	/// Stores quantity plus bonus and the order key for the later steps. It starts the CMD101
	/// report unless the key is "aaa", in which case the chain stops here.
	/// </summary>
	public void InAppBuySuccessed(string orderKey) {
		Debug.Log("----InAppBuySuccessed!!!!");
		
		cmsAddVal = itemList[selectedCardIndex].itemQuantity + itemList[selectedCardIndex].itemQuantityBonus;
		memoOrderKey = orderKey;
		
		if (orderKey != "aaa") {
			SendInAppCMS();
		}
	}
	
	public void InAppBuyFailed() {
		Debug.Log("----InAppBuyFailed!!!!");
	}
	
	public void InAppBuyCanceled() {
		Debug.Log("----InAppBuyCanceled!!!!");
	}
	
	/// <summary>
	/// Only code "9" stops the chain, with the quit alert. Code "1" and every other code both go on
	/// to SendCMSLog.
	/// </summary>
	public void CMSLogCallBack(string code) {
		if (code == "1") {
			Debug.Log("---CMSLogSuccess!!");
			SendCMSLog();
		} else if(code == "9") {
			Strings.ShowPopupAlertMsg(gameObject, MsgId.MsgLoginQuitStarShop);
		} else {
			Debug.Log("---CMSLogFail!!");
			SendCMSLog();
		}
	}
	
	/// <summary>
	/// Uses priceTS for cash items in the "TS" market and price in all other cases. It reports the
	/// user, order key, item and the stored amount to CMD101, with CMSLogCallBack as the callback.
	/// </summary>
	void SendInAppCMS() {
		float sendPrice = 0f;
		
		if (itemList[selectedCardIndex].priceType == "cash") {
			if (AppGlobals.MARKET == "TS") {
				sendPrice = itemList[selectedCardIndex].priceTS;
			} else {
				sendPrice = itemList[selectedCardIndex].price;
			}
		} else {
			sendPrice = itemList[selectedCardIndex].price;
		}
		
		NetworkManager.CMD101(UserData.Instance.userName,
                              AppGlobals.EMAIL,
                              UserData.Instance.getUserLevel(),
                              memoOrderKey,
                              sendPrice,
			 (itemList[selectedCardIndex].no) + (string.Empty),
			  itemList[selectedCardIndex].name,
			  cmsAddVal,
              UserData.Instance.getUserStar(),
			  gameObject,
			 "CMSLogCallBack");
	}
	
	/// <summary>
	/// Like CMSLogCallBack, every code except "9" goes on to credit the purchase through
	/// SetCMSResult.
	/// </summary>
	public void StarShopLogCallBack(string code) {
		if (code == "1") {
			Debug.Log("---StarShopLogSuccess!!");
			SetCMSResult();
		} else if(code == "9") {
			Strings.ShowPopupAlertMsg(gameObject, MsgId.MsgLoginQuitStarShop);
		} else {
			Debug.Log("---StarShopLogFail!!");
			SetCMSResult();
		}
	}
	
	void SendCMSLog() {
		NetworkManager.CMD102((itemList[selectedCardIndex].no) + (string.Empty), itemList[selectedCardIndex].name, gameObject, "StarShopLogCallBack");
	}
	
	/// <summary>
	/// Final step of a cash purchase. It credits the stored star amount and shows the success
	/// alert. For cash items it then applies both bonus slots of the first event that targets the
	/// item: "S" adds stars and also raises cmsAddVal, "G" adds gold, "T" adds gold tickets, and
	/// any other type adds nothing.
	/// </summary>
	void SetCMSResult() {
		Debug.Log("-----SetCMSResult!!");
		UserData.Instance.UserStarChange(cmsAddVal);

		Strings.ShowPopupAlertMsg(gameObject, MsgId.MsgStarshopBuyStar);
		
		if (itemList[selectedCardIndex].priceType == "cash") {
			if (AppGlobals.starShopEvents.Count > 0) {
				for (int i = 0, icnt = AppGlobals.starShopEvents.Count; i < icnt; i ++) {
					if (itemList[selectedCardIndex].no == AppGlobals.starShopEvents[i].targetID) {
						string bonusType = AppGlobals.starShopEvents[i].bonusType1;
						if (bonusType == "S") {
							cmsAddVal += AppGlobals.starShopEvents[i].bonusVal1;
							UserData.Instance.UserStarChange(AppGlobals.starShopEvents[i].bonusVal1);
						} else if (bonusType == "G") {
							UserData.Instance.UserGoldChange(AppGlobals.starShopEvents[i].bonusVal1);
						} else if (bonusType == "T") {
							UserData.Instance.setUserGoldTicket(UserData.Instance.getUserGoldTicket() + AppGlobals.starShopEvents[i].bonusVal1);
						}
						
						bonusType = AppGlobals.starShopEvents[i].bonusType2;
						if (bonusType == "S") {
							cmsAddVal += AppGlobals.starShopEvents[i].bonusVal2;
							UserData.Instance.UserStarChange(AppGlobals.starShopEvents[i].bonusVal2);
						} else if (bonusType == "G") {
							UserData.Instance.UserGoldChange(AppGlobals.starShopEvents[i].bonusVal2);
						} else if (bonusType == "T") {
							UserData.Instance.setUserGoldTicket(UserData.Instance.getUserGoldTicket() + AppGlobals.starShopEvents[i].bonusVal2);
						}
						break;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Confirming the quit alert, which server code "9" raises, exits the application without
	/// closing the popup. Every other alert is simply destroyed.
	/// </summary>
	void PopupAlertBtnClicked(GameObject sender) {	
		GameObject popupAlertRoot = sender.transform.parent.gameObject;
		PopupAlertManager popupAlertManager = popupAlertRoot.GetComponent<PopupAlertManager>();
		
		if (popupAlertManager.msgId == MsgId.MsgLoginQuitStarShop) {
			Application.Quit();
			return;
		}
		
		Destroy(popupAlertManager.uiRoot);
	}
}
