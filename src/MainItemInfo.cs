/*
 * Shows a shop item's details and turns a buy or sell click into a confirmation popup. The shop
 * sets the panel up through the Set methods: SetBuyActive or SetSellActive picks the mode,
 * SetSelectIndex and SetItemClass pick the list entry, and SetItemName supplies the popup text. On
 * click, the class selects a weapon, head, armor or accessory list, the cost is computed as price
 * × (itemRare + 1), and a popup opens on the shop's ShopMenuItem card. The panel then destroys
 * itself, so the answer is handled by that card, not here.
 */
using UnityEngine;


public class MainItemInfo : MonoBehaviour		//class : MainItemInfo
{
	/// <summary>
	/// Child names inside the ItemIcon prefab instance that SetItemIcon fills in.
	/// </summary>
	private const string CARD_OBJ_ICON = "SpriteIcon";             		//상수: SpriteIcon
	private const string CARD_OBJ_INITIAL = "SprInitial";				//상수: SprInitial
	private const string CARD_OBJ_OUTLINE = "SprOutline";              //상수: SprOutline
	private const string CARD_OBJ_ITEMLV = "LblItemLv";					//상수: LblItemLv

	private MapManager mapMgr;
	private MapUIManager mapUIMgr;
	
	/// <summary>
	/// Index into the Xmls list when buying or the UserData inventory list when selling; which list
	/// it indexes depends on selectedItemClass, so SetSelectIndex and SetItemClass must both run
	/// before a click.
	/// </summary>
	private int selectedCardIndex;
	private HeroItemClass selectedItemClass;
	/// <summary>
	/// Saved by SetItemName for the confirmation popup text.
	/// </summary>
	private string strItemName;
	private GameObject itemInfo;
	
	void Awake ()
	{
		mapMgr = GameObject.Find ("Map Manager").GetComponent<MapManager>();
		mapUIMgr = GameObject.Find ("Map Main UI").GetComponent<MapUIManager>();
		
		itemInfo = Utility.FindGameObject( gameObject, "ItemInfo" );
		
		//닫기 버튼
		GameObject button = Utility.FindGameObject( gameObject, "BtnClose" );
		UIButtonMessage btnClose = button.GetComponent<UIButtonMessage>();
		btnClose.target = gameObject;
		btnClose.functionName = "ItemInfoCloseClicked";
		
	}
	
	// Use this for initialization
	void Start () {

	}
	
	void Update ()
	{
		//강제 안드로이드 백키 처리
		if(NetworkManager.CheckNet() == false && NetLoad.isNetLoad == false) 
		{
	        // Escape closes the panel only while CheckNet() is false and no net load is running.
	        if (Input.GetKeyDown(KeyCode.Escape))
	        {
				ItemInfoCloseClicked();
	        }
		}
	}
	
	
    void OnDestroy() {
		mapMgr = null;
		mapUIMgr = null;
		
		itemInfo = null;
		
		// Every close triggers an unused-asset unload and a forced collection.
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
    }
	

	
    #region Button...
	
	private void BtnBuyClicked()		//method: BtnBuyClicked
	{
		// A negative index skips the popup, but the panel is still destroyed below.
		if (selectedCardIndex >= 0)
		{
			GameObject shopMenu = GameObject.Find ("ShopMenu");
			// The popup is attached to the shop card, because this panel is destroyed right after
			// opening it.
			GameObject itemCard = Utility.FindGameObject (shopMenu, "ShopMenuItem(Clone)");
			int gold = 0;
			// The six weapon classes use weapons, Helmet uses heads, Robe/Tunic/Armor use armors,
			// and every other class, including None, falls through to accessorys.
			if (selectedItemClass == HeroItemClass.Sword || selectedItemClass == HeroItemClass.Club ||
				selectedItemClass == HeroItemClass.Spear || selectedItemClass == HeroItemClass.Knuckle ||
				selectedItemClass == HeroItemClass.Wand || selectedItemClass == HeroItemClass.Bow)
			{
				// Example: price 100 with itemRare casting to 2 gives 100 × 3 = 300 gold.
				gold = Xmls.Instance.weapons[selectedCardIndex].price * ((int)Xmls.Instance.weapons[selectedCardIndex].itemRare + 1);
			}
			else if (selectedItemClass == HeroItemClass.Helmet)
			{
				gold = Xmls.Instance.heads[selectedCardIndex].price * ((int)Xmls.Instance.heads[selectedCardIndex].itemRare + 1);
			}
			else if (selectedItemClass == HeroItemClass.Robe ||
				selectedItemClass == HeroItemClass.Tunic || selectedItemClass == HeroItemClass.Armor)
			{
				gold = Xmls.Instance.armors[selectedCardIndex].price * ((int)Xmls.Instance.armors[selectedCardIndex].itemRare + 1);
			}
			else					//accessory
			{
				gold = Xmls.Instance.accessorys[selectedCardIndex].price * ((int)Xmls.Instance.accessorys[selectedCardIndex].itemRare + 1);
			}

			
			// With 250 gold against a cost of 300, only the no-gold popup opens, and the panel
			// closes.
			if(UserData.Instance.getUserGold() < gold)
			{
				//차감할 골드가 충분치 않아 구매 거부!!
				Strings.ShowPopupSelectMsg(itemCard, MsgId.MsgNoGold);
				Destroy (gameObject);
				return;
			}
			
			string[] args = { strItemName, System.Convert.ToString(gold) };
			Strings.ShowPopupSelectMsg(itemCard, MsgId.MsgShopItemBuy, args);
		}
			
		Destroy (gameObject);
		
	}
	
	private void BtnSellClicked()		//method: BtnSellClicked
	{
		if (selectedCardIndex >= 0)
		{
			GameObject shopMenu = GameObject.Find ("ShopMenu");
			GameObject itemCard = Utility.FindGameObject (shopMenu, "ShopMenuItem(Clone)");
			int price = 0;
			// Same class grouping as buying, but the price comes from the player's inventory lists
			// rather than the Xmls tables.
			if (selectedItemClass == HeroItemClass.Sword || selectedItemClass == HeroItemClass.Club ||
				selectedItemClass == HeroItemClass.Spear || selectedItemClass == HeroItemClass.Knuckle ||
				selectedItemClass == HeroItemClass.Wand || selectedItemClass == HeroItemClass.Bow)
			{
				price = UserData.Instance.invenItemWeapon[selectedCardIndex].price * ((int)UserData.Instance.invenItemWeapon[selectedCardIndex].itemRare + 1);
			}
			else if (selectedItemClass == HeroItemClass.Helmet)
			{
				price = UserData.Instance.invenItemHead[selectedCardIndex].price * ((int)UserData.Instance.invenItemHead[selectedCardIndex].itemRare + 1);
			}
			else if (selectedItemClass == HeroItemClass.Robe ||
				selectedItemClass == HeroItemClass.Tunic || selectedItemClass == HeroItemClass.Armor)
			{
				price = UserData.Instance.invenItemArmor[selectedCardIndex].price * ((int)UserData.Instance.invenItemArmor[selectedCardIndex].itemRare + 1);
			}
			else					//accessory
			{
				price = UserData.Instance.invenItemAccessory[selectedCardIndex].price * ((int)UserData.Instance.invenItemAccessory[selectedCardIndex].itemRare + 1);
			}
			
			// The sell offer is a tenth of the total with integer division: 300 shows 30, and 25
			// shows 2.
			string[] args = { strItemName, System.Convert.ToString(price/10) };
			Strings.ShowPopupSelectMsg(itemCard, MsgId.MsgShopItemSell, args);
		}
			
		Destroy (gameObject);
	}
	

	
	
	private void ItemInfoCloseClicked()	//method: ItemInfoCloseClicked
	{
		Destroy (gameObject);
	}
	
	#endregion

	#region Set...
	public void SetBuyActive()		//method: SetBuyActive
	{
		// Buy mode wires BtnBuy and hides BtnSell; SetSellActive does the reverse, so call only
		// one of the two per panel.
		GameObject buyBtn = Utility.FindGameObject( gameObject, "BtnBuy" );
		UIButtonMessage btnBuy = buyBtn.GetComponent<UIButtonMessage>();
		btnBuy.target = gameObject;
		btnBuy.functionName = "BtnBuyClicked";
		
		GameObject sellBtn = Utility.FindGameObject( gameObject, "BtnSell" );
		sellBtn.SetActive(false);
	}
	
	public void SetSellActive()		//method: SetSellActive
	{
		GameObject buyBtn = Utility.FindGameObject( gameObject, "BtnBuy" );
		buyBtn.SetActive(false);
		
		GameObject sellBtn = Utility.FindGameObject( gameObject, "BtnSell" );
		UIButtonMessage btnSell = sellBtn.GetComponent<UIButtonMessage>();
		btnSell.target = gameObject;
		btnSell.functionName = "BtnSellClicked";
	}
	
	public void SetSelectIndex(int index)		//method: SetSelectIndex
	{
		selectedCardIndex = index;
	}
	
	public void SetItemIcon(XmlData.XmlItem idata)		//method: SetItemIcon
	{
		GameObject item = Utility.FindGameObject( gameObject, "SpriteItemBase");
		// The icon prefab is parented under itemInfo and placed at the SpriteItemBase
		// placeholder's local position, at unit scale.
		GameObject itemCard = Instantiate(Utility.GetTownPrefab("Item/ItemIcon"), Vector3.zero, Quaternion.identity) as GameObject;
		
		Transform itemTrans = itemCard.transform;
		itemTrans.transform.parent = itemInfo.transform;
		itemTrans.localPosition = item.transform.localPosition;
		itemTrans.localScale = new Vector3(1f, 1f, 1f);
		
		// Removing the prefab's click handler keeps the icon from acting as a button inside this
		// panel.
		Destroy(itemTrans.GetComponent<UIButtonMessage>());
		
		GameObject cardIcon =  Utility.FindGameObject(itemTrans.gameObject, CARD_OBJ_ICON);
		UISprite icon = cardIcon.GetComponent<UISprite>();
		icon.spriteName = idata.spriteName;
		icon.MakePixelPerfect();
		
		//rare icon
		GameObject initial = Utility.FindGameObject(itemTrans.gameObject, CARD_OBJ_INITIAL);
		GameObject outline = Utility.FindGameObject(itemTrans.gameObject, CARD_OBJ_OUTLINE);
		
		// Normal hides the initial badge; Magic uses the magic sprites; any other rarity uses the
		// rare sprites.
		if(idata.itemRare == HeroItemRare.Normal)
		{
			initial.SetActive(false);
			
			icon = outline.GetComponent<UISprite>();
			icon.spriteName = "ui_shop_item_iconbox_nomal";
			icon.MakePixelPerfect();
		}
		else if (idata.itemRare == HeroItemRare.Magic)
		{
			icon = initial.GetComponent<UISprite>();
			icon.spriteName = "ui_shop_item_iconbox_magicicon";
			icon.MakePixelPerfect();
			
			icon = outline.GetComponent<UISprite>();
			icon.spriteName = "ui_shop_item_iconbox_magic";
			icon.MakePixelPerfect();
		}
		else
		{
			icon = initial.GetComponent<UISprite>();
			icon.spriteName = "ui_shop_item_iconbox_rareicon";
			icon.MakePixelPerfect();
			
			icon = outline.GetComponent<UISprite>();
			icon.spriteName = "ui_shop_item_iconbox_rare";
			icon.MakePixelPerfect();
		}
		
		//item level text
		GameObject itemLevelLabel = Utility.FindGameObject(itemTrans.gameObject, CARD_OBJ_ITEMLV);
		
		// Level 0 hides the label; otherwise it reads "+N", for example "+3".
		if (idata.itemLevel == 0)
		{
			itemLevelLabel.SetActive(false);
		}
		else
		{
			UISysFontLabel lblItemLevel = itemLevelLabel.GetComponent<UISysFontLabel>();
			lblItemLevel.Text = "+" + idata.itemLevel;
			lblItemLevel.MakePixelPerfect();
		}
	}
	
	public void SetItemName(string name)		//method: SetItemName
	{
		strItemName = name;
		GameObject lblItemName = Utility.FindGameObject( gameObject, "LblItemName" );
		lblItemName.GetComponent<UISysFontLabel>().Text = name;
		lblItemName.GetComponent<UISysFontLabel>().MakePixelPerfect();
	}
	
	public void SetItemLevel(int level)		//method: SetItemLevel
	{
		GameObject lblItemLv = Utility.FindGameObject( gameObject, "LblLevel" );
		lblItemLv.GetComponent<UISysFontLabel>().Text = "LV." + level;
		lblItemLv.GetComponent<UISysFontLabel>().MakePixelPerfect();
	}
	
	public void SetShopItemLevel(int level)		//method: SetShopItemLevel
	{
		// Writes the same LblLevel label in the same way as SetItemLevel.
		GameObject lblItemLv = Utility.FindGameObject( gameObject, "LblLevel" );
		lblItemLv.GetComponent<UISysFontLabel>().Text = "LV." + level;
		lblItemLv.GetComponent<UISysFontLabel>().MakePixelPerfect();
	}
	
	public void SetItemClass(HeroItemClass itemClass)		//method: SetItemClass
	{
		GameObject lblItemClass = Utility.FindGameObject( gameObject, "LblItemType" );
		// The class is stored before the label branches, so buy and sell use it even when no label
		// branch matches.
		selectedItemClass = itemClass;
		
		if (itemClass == HeroItemClass.Bow)
		{
			lblItemClass.GetComponent<UISysFontLabel>().Text = "Bow";
		}
		else if (itemClass == HeroItemClass.Helmet)
		{
			lblItemClass.GetComponent<UISysFontLabel>().Text = "Helmet";
		}
		else if (itemClass == HeroItemClass.Neck)
		{
			lblItemClass.GetComponent<UISysFontLabel>().Text = "Neck";
		}
		else if (itemClass == HeroItemClass.Ring)
		{
			lblItemClass.GetComponent<UISysFontLabel>().Text = "Ring";
		}
		else if (itemClass == HeroItemClass.Spear)
		{
			lblItemClass.GetComponent<UISysFontLabel>().Text = "Spear";
		}
		else if (itemClass == HeroItemClass.Sword)
		{
			lblItemClass.GetComponent<UISysFontLabel>().Text = "Sword";
		}
		else if (itemClass == HeroItemClass.Tunic)
		{
			lblItemClass.GetComponent<UISysFontLabel>().Text = "Tunic";
		}
		else if (itemClass == HeroItemClass.Armor)
		{
			lblItemClass.GetComponent<UISysFontLabel>().Text = "Armor";
		}
		else if (itemClass == HeroItemClass.Robe)
		{
			lblItemClass.GetComponent<UISysFontLabel>().Text = "Robe";
		}
		else if (itemClass == HeroItemClass.Club)
		{
			lblItemClass.GetComponent<UISysFontLabel>().Text = "Club";
		}
		else if (itemClass == HeroItemClass.Knuckle)
		{
			lblItemClass.GetComponent<UISysFontLabel>().Text = "Knuckle";
		}
		else if (itemClass == HeroItemClass.Wand)
		{
			lblItemClass.GetComponent<UISysFontLabel>().Text = "Wand";
		}
		else if (itemClass == HeroItemClass.None)
		{
			// A class that none of these branches matches leaves the label's earlier text in
			// place.
			lblItemClass.GetComponent<UISysFontLabel>().Text = string.Empty;
		}
		lblItemClass.GetComponent<UISysFontLabel>().MakePixelPerfect();
	}
	
	public void SetItemPrice(int price)		//method: SetItemPrice
	{
		GameObject lblItemPrice = Utility.FindGameObject( gameObject, "LblItemPrice" );
		// Unlike the other labels this one is a UILabel formatted by GetMoneyFormatString, with no
		// MakePixelPerfect.
		UILabel lblPrice = lblItemPrice.GetComponent<UILabel>();
		lblPrice.text = Utility.GetMoneyFormatString(price);
	}
	
	public void SetItemStat(XmlData.XmlItem data)		//method: SetItemStat
	{
		string strMain = ReturnStringMainStat(data);
		GameObject mainStat = Utility.FindGameObject(gameObject, "LblMainStat");
		mainStat.GetComponent<UISysFontLabel>().Text = strMain;
		mainStat.GetComponent<UISysFontLabel>().MakePixelPerfect();
		
		string strSub = ReturnStringSubStat(data);
		GameObject subStat = Utility.FindGameObject(gameObject, "LblSubStat");
		subStat.GetComponent<UISysFontLabel>().Text = strSub;
		subStat.GetComponent<UISysFontLabel>().MakePixelPerfect();
	}
	
	public void SetItemExplain(string text)		//method: SetItemExplain
	{
		GameObject explain = Utility.FindGameObject(gameObject, "LblExplain");
		explain.GetComponent<UISysFontLabel>().Text = text;
		explain.GetComponent<UISysFontLabel>().MakePixelPerfect();
	}
	
	
	public string ReturnStringMainStat(XmlData.XmlItem data)
	{
		string result = string.Empty;
		// Stats are appended in a fixed order and only when nonzero, each with two trailing
		// spaces: atk 5 and def 3 give "ATK+5  DEF+3  ", and all zero gives an empty string.
		if (data.cri != 0)
		{
			result += "CRI+" + data.cri + "  ";
		}
		if (data.res != 0)
		{
			result += "RES+" + data.res + "  ";
		}
		if (data.atk != 0)
		{
			result += "ATK+" + data.atk + "  ";
		}
		if (data.mAtk != 0)
		{
			result += "MATK+" + data.mAtk + "  ";
		}
		if (data.def != 0)
		{
			result += "DEF+" + data.def + "  ";
		}
		if (data.mDef != 0)
		{
			result += "MDEF+" + data.mDef + "  ";
		}
		return result;
	}
	
	public string ReturnStringSubStat(XmlData.XmlItem data)
	{
		// Same scheme for secondary stats: spd 2 and wis 4 give "SPD+2  WIS+4  ".
		string result = string.Empty;
		if (data.spd != 0)
		{
			result += "SPD+" + data.spd + "  ";
		}
		if (data.hpGen != 0)
		{
			result += "HP.R+" + data.hpGen + "  ";
		}
		if (data.mpGen != 0)
		{
			result += "MP.R+" + data.mpGen + "  ";
		}
		if (data.str != 0)
		{
			result += "STR+" + data.str + "  ";
		}
		if (data.con != 0)
		{
			result += "CON+" + data.con + "  ";
		}
		if (data.dex != 0)
		{
			result += "DEX+" + data.dex + "  ";
		}
		if (data.intel != 0)
		{
			result += "INT+" + data.intel + "  ";
		}
		if (data.wis != 0)
		{
			result += "WIS+" + data.wis + "  ";
		}
		return result;
	}
	#endregion
		
	
	
}
