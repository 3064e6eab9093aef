/*
 * Drives the equipment picker for the selected hero: one slot's inventory is shown as a grid of
 * icon cards beside two detail panels, one for the clicked candidate and one for the item now
 * worn. InitUnitItemList fills the worn panel and builds the cards, naming each card with its
 * index in the slot's inventory list, which ScrollCardClicked parses back. A first click on a card
 * shows its details. A second click on the same card, or the equip button, runs the level check
 * and hands the index to UnitMenuHeroManager. curItemSlotMode, selectedCardIndex and itemIndex
 * carry this state between the calls.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Text;

public class UnitMenuHeroItemListManager : MonoBehaviour
{
	/// <summary>
	/// Transforms of the cards now in the grid, kept so ClearItemCardList can destroy them.
	/// </summary>
	private ArrayList itemCardList = new ArrayList();
	/// <summary>
	/// Inventory index of the card whose details are shown; -1 means no card is selected.
	/// </summary>
	int selectedCardIndex;
	/// <summary>
	/// Shared buffer for card names and label text; each use clears it first.
	/// </summary>
	private StringBuilder sb = new StringBuilder();
	
	private const string CARD_OBJ_ICON = "SpriteIcon";
	private const string CARD_OBJ_INITIAL = "SprInitial";
	private const string CARD_OBJ_OUTLINE = "SprOutline";
	private const string CARD_OBJ_ITEMLV = "LblItemLv";
	
	/// <summary>
	/// Detail panel for the clicked candidate item; the item* labels and btnEquipItem are found
	/// under it.
	/// </summary>
	GameObject panelItemInfo;
	/// <summary>
	/// Detail panel for the item the hero wears in the current slot, holding the myItem* labels and
	/// btnUnEquipItem.
	/// </summary>
	GameObject panelMyItemInfo;
	
	/// <summary>
	/// Root of the instantiated list prefab; null when no list is shown.
	/// </summary>
	Transform panelItemList;
	GameObject rootItemListGrid;
	
	UISysFontLabel itemName;
	UISysFontLabel itemLevel;
	UISysFontLabel itemStatMain;
	UISysFontLabel itemStatSub;
	UISysFontLabel itemType;
	GameObject btnEquipItem;
		
	UISysFontLabel myItemName;
	UISysFontLabel myItemLevel;
	UISysFontLabel myItemStatMain;
	UISysFontLabel myItemStatSub;
	UISysFontLabel myItemType;
	GameObject btnUnEquipItem;
		
	/// <summary>
	/// Must be assigned from outside before any list call, because every method reads the selected
	/// hero index from its UnitMenuHeroManager.
	/// </summary>
	public GameObject unitMenuHero;
	
	/// <summary>
	/// Slot whose inventory and worn item are shown; set by InitUnitItemList and read by every
	/// handler to pick the matching lists.
	/// </summary>
	HeroItemType curItemSlotMode = HeroItemType.Weapon;
	
	public MapUIManager mapUIMgr;
	
	void OnDestroy() {
		panelItemInfo = null;
		panelMyItemInfo = null;
		panelItemList = null;
		rootItemListGrid = null;

		btnEquipItem = null;
		btnUnEquipItem = null;
				
		unitMenuHero = null;
				
		itemName = null;
		itemLevel = null;
		itemStatMain = null;
		itemStatSub = null;
		itemType = null;
		myItemName = null;
		myItemLevel = null;
		myItemStatMain = null;
		myItemStatSub = null;
		myItemType = null;

		mapUIMgr = null;		
		
		if (itemCardList != null) itemCardList.Clear();		
		itemCardList = null;
		if (sb != null) sb.Remove(0, sb.Length);		
		sb = null;
			
		
		// After the cached references are released, Unity is asked to unload assets nothing
		// references anymore, and a full garbage collection runs.
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}
	
	void Awake() {
		// The scene must hold an object named "Map Main UI" with a MapUIManager; it plays every
		// sound of this picker.
		mapUIMgr = GameObject.Find("Map Main UI").GetComponent<MapUIManager>();
		GameObject temp;
		UIButtonMessage btnMsg;
						
		// Both panels have children with the same names, so each label lookup is scoped to its own
		// panel.
		panelItemInfo = Utility.FindGameObject(base.gameObject, "ItemInfoPanel");
		
		temp = Utility.FindGameObject(panelItemInfo, "LblName");
		itemName = temp.GetComponent<UISysFontLabel>();
		temp = Utility.FindGameObject(panelItemInfo, "LblLevel");
		itemLevel = temp.GetComponent<UISysFontLabel>();
		temp = Utility.FindGameObject(panelItemInfo, "LblStatMain");
		itemStatMain = temp.GetComponent<UISysFontLabel>();
		temp = Utility.FindGameObject(panelItemInfo, "LblStatSub");
		itemStatSub = temp.GetComponent<UISysFontLabel>();
		temp = Utility.FindGameObject(panelItemInfo, "LblType");
		itemType = temp.GetComponent<UISysFontLabel>();
		
		btnEquipItem = Utility.FindGameObject(panelItemInfo, "BtnEquipItem");
		btnMsg = btnEquipItem.GetComponent<UIButtonMessage>();
		// UIButtonMessage calls the method by its name on this object, so these strings must match
		// the handler names below.
		btnMsg.target = base.gameObject;
		btnMsg.functionName = "EquipItemClicked";        
		
		
		//장착 아이템 정보
		panelMyItemInfo = Utility.FindGameObject(base.gameObject, "MyItemInfoPanel");
		
		temp = Utility.FindGameObject(panelMyItemInfo, "LblName");
		myItemName = temp.GetComponent<UISysFontLabel>();
		temp = Utility.FindGameObject(panelMyItemInfo, "LblLevel");
		myItemLevel = temp.GetComponent<UISysFontLabel>();
		temp = Utility.FindGameObject(panelMyItemInfo, "LblStatMain");
		myItemStatMain = temp.GetComponent<UISysFontLabel>();
		temp = Utility.FindGameObject(panelMyItemInfo, "LblStatSub");
		myItemStatSub = temp.GetComponent<UISysFontLabel>();
		temp = Utility.FindGameObject(panelMyItemInfo, "LblType");
		myItemType = temp.GetComponent<UISysFontLabel>();
		
		btnUnEquipItem = Utility.FindGameObject(panelMyItemInfo, "BtnUnequipItem");
		btnMsg = btnUnEquipItem.GetComponent<UIButtonMessage>();
		btnMsg.target = base.gameObject;
		btnMsg.functionName = "UnEquipItemClicked";        
		
		
		
		//좌측 아이템 리스트 닫기
		temp = Utility.FindGameObject(base.gameObject, "BtnClose");
		btnMsg = temp.GetComponent<UIButtonMessage>();
		btnMsg.target = base.gameObject;
		btnMsg.functionName = "CloseBtnClicked";        
	}
	
	// Use this for initialization
	void Start () {
	}
	
	void Update () {
		
	}
	
	#region Unit Item List
	/// <summary>
	/// Destroys every card and the list panel and clears the selection; each step is skipped when
	/// there is nothing to remove.
	/// </summary>
	public void ClearItemCardList() {  
		// CardList 
		if (itemCardList != null){  
			if (itemCardList.Count > 0) {
				
				for (int i=0; i<itemCardList.Count; i++) {   
					Transform aCardTransform = (Transform)itemCardList[i];
					if (aCardTransform != null) {
						// Unity defers Destroy to the end of the frame, so the card objects still
						// exist until then.
						Destroy(aCardTransform.gameObject);
					}
				}      
				itemCardList.Clear();
			}   
		}
		
		//ItemList Panel
		if (panelItemList != null) {
			Destroy(panelItemList.gameObject);
			panelItemList = null;
		}
		
		// Any earlier selection referred to the removed cards, so it is reset.
		selectedCardIndex = -1;
	}      
	
	/// <summary>
	/// Resets the candidate panel to "NONE" with empty fields; with isVisable false the worn-item
	/// panel is reset the same way, with true it keeps its text.
	/// </summary>
	public void SetMyItemInfoView(bool isVisable) {
		selectedCardIndex = -1;
		
		//장착할 아이템 정보 초기화
		itemName.Text = "NONE";
		itemName.MakePixelPerfect();
		itemLevel.Text = string.Empty;
		itemLevel.MakePixelPerfect();
		itemStatMain.Text = string.Empty;
		itemStatMain.MakePixelPerfect();
		itemStatSub.Text = string.Empty;
		itemStatSub.MakePixelPerfect();
		itemType.Text = string.Empty;
		itemType.MakePixelPerfect();
		
		//장착중인 아이템 정보 초기화
		if (isVisable == false) {
			myItemName.Text = "NONE";
			myItemName.MakePixelPerfect();
			myItemLevel.Text = string.Empty;
			myItemLevel.MakePixelPerfect();
			myItemStatMain.Text = string.Empty;
			myItemStatMain.MakePixelPerfect();
			myItemStatSub.Text = string.Empty;
			myItemStatSub.MakePixelPerfect();
			myItemType.Text = string.Empty;
			myItemType.MakePixelPerfect();
		}
	}
	
	//슬롯 아이템 리스트 초기화
	public void InitUnitItemList(HeroItemType slot, HeroItemClass itemclass) {
		// SetEquipItemInfo reads curItemSlotMode, so the slot must be stored before it is called.
		curItemSlotMode = slot;
		
		SetEquipItemInfo();
		
		// The previous list and its cards go first, so repeated calls do not stack lists.
		ClearItemCardList();
		GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(Utility.GetTownPrefab("Unit/UnitMenuHeroItemList"), Vector3.zero, Quaternion.identity);
		panelItemList = gameObject.transform;
		panelItemList.parent = base.gameObject.transform;
		panelItemList.localPosition = new Vector3(-142f, 0f, -10f);
		panelItemList.localScale = new Vector3(1f, 1f, 1f);
		
		// The grid is looked up inside the new list only, so the search finds the new list's
		// grid.
		rootItemListGrid = Utility.FindGameObject(gameObject, "UIGrid");
		
		// If slot is none of the four types, the count stays 0 and aItemData null, so no cards are
		// built.
		int invenItemCount = 0;
		System.Collections.Generic.List<XmlData.XmlItem> aItemData = null;
		
		//인벤 아이템 설정
		if (slot == HeroItemType.Weapon) {
			invenItemCount = UserData.Instance.invenItemWeapon.Count;
			aItemData = UserData.Instance.invenItemWeapon;
			// The count and list reference are taken before the sort call; the loop below reads
			// the list after it, so cards follow the list's order at that point.
			UserData.Instance.UserInvenWeaponSort();
		} else if (slot == HeroItemType.Head) {
			invenItemCount = UserData.Instance.invenItemHead.Count;
			aItemData = UserData.Instance.invenItemHead;
			UserData.Instance.UserInvenHeadSort();
		} else if (slot == HeroItemType.Armor) {
			invenItemCount = UserData.Instance.invenItemArmor.Count;
			aItemData = UserData.Instance.invenItemArmor;
			UserData.Instance.UserInvenArmorSort();
		} else if (slot == HeroItemType.Accessory) {
			invenItemCount = UserData.Instance.invenItemAccessory.Count;
			aItemData = UserData.Instance.invenItemAccessory;
			UserData.Instance.UserInvenAccessorySort();
		}
		
		// Hero level used below to dim items the hero cannot wear yet.
		int level = UserData.Instance.myHeroes[unitMenuHero.GetComponent<UnitMenuHeroManager>().selectedHeroIndex].level;
		
		int limitLevel = 0;
		for (int i=0; i<invenItemCount; i++) {	
						
			// HeroItemClass.None turns the class filter off and shows every item of the slot.
			if (aItemData[i].itemClass == itemclass || itemclass == HeroItemClass.None) {
				GameObject itemIcon = (GameObject)UnityEngine.Object.Instantiate(Utility.GetTownPrefab("Item/ItemIcon"), Vector3.zero, Quaternion.identity);
				Transform itemItemTransform = itemIcon.transform;
				itemItemTransform.transform.parent = rootItemListGrid.transform;
				// The card copies the grid's local scale.
				itemItemTransform.localScale = itemItemTransform.parent.localScale; 
				itemItemTransform.localPosition = Vector3.zero;
				
				if (itemItemTransform.GetComponent<UIPanel>() != null) {
					// Removes a UIPanel the card prefab may carry, so the card is drawn by the
					// list's panel.
					Destroy(itemItemTransform.GetComponent<UIPanel>());
				}
				
				// Every card sends its clicks to ScrollCardClicked on this object.
				UIButtonMessage btnMessage = itemItemTransform.GetComponent<UIButtonMessage>();
				btnMessage.target = base.gameObject;
				btnMessage.functionName = "ScrollCardClicked";
				sb.Remove(0, sb.Length);
				// The card is named by its index i in the full slot list, not its grid position;
				// if the filter keeps only items 0 and 3, the two cards are named "0" and "3" and
				// still map back to the right inventory entries.
				sb.AppendFormat("{0}", i);			
				itemItemTransform.name = sb.ToString();				
				
				//Icon
				GameObject obj = Utility.FindGameObject(itemItemTransform.gameObject, CARD_OBJ_ICON);
				UISprite sprite = obj.GetComponent<UISprite>();
				if (slot == HeroItemType.Weapon) {
					sprite.atlas = Utility.GetTownAtlas(UserData.Instance.invenItemWeapon[i].atlasName);
					sprite.spriteName = UserData.Instance.invenItemWeapon[i].spriteName;
					// limitLevel is the hero level the item needs; it is compared with level
					// further down.
					limitLevel = UserData.Instance.invenItemWeapon[i].limitLevel;
				} else if (slot == HeroItemType.Head) {
					sprite.atlas = Utility.GetTownAtlas(UserData.Instance.invenItemHead[i].atlasName);
					sprite.spriteName = UserData.Instance.invenItemHead[i].spriteName;
					limitLevel = UserData.Instance.invenItemHead[i].limitLevel;
				} else if (slot == HeroItemType.Armor) {
					sprite.atlas = Utility.GetTownAtlas(UserData.Instance.invenItemArmor[i].atlasName);
					sprite.spriteName = UserData.Instance.invenItemArmor[i].spriteName;
					limitLevel = UserData.Instance.invenItemArmor[i].limitLevel;
				} else if (slot == HeroItemType.Accessory) {
					sprite.atlas = Utility.GetTownAtlas(UserData.Instance.invenItemAccessory[i].atlasName);
					sprite.spriteName = UserData.Instance.invenItemAccessory[i].spriteName;
					limitLevel = UserData.Instance.invenItemAccessory[i].limitLevel;
				}
				sprite.MakePixelPerfect();
				
				//Initial, Outline
				GameObject objInitial = Utility.FindGameObject(itemItemTransform.gameObject, CARD_OBJ_INITIAL);
				GameObject objOutline = Utility.FindGameObject(itemItemTransform.gameObject, CARD_OBJ_OUTLINE);
				// Rarity picks the frame: Normal hides the initial badge, Magic uses the magic
				// sprites, and every other value falls to the rare sprites.
				if (aItemData[i].itemRare == HeroItemRare.Normal) {
					objInitial.SetActive(false);
					sprite = objOutline.GetComponent<UISprite>();
					sprite.spriteName = "ui_shop_item_iconbox_nomal";
					sprite.MakePixelPerfect();
				} else if (aItemData[i].itemRare == HeroItemRare.Magic) {
					sprite = objInitial.GetComponent<UISprite>();
					sprite.spriteName = "ui_shop_item_iconbox_magicicon";
					sprite.MakePixelPerfect();
					sprite = objOutline.GetComponent<UISprite>();
					sprite.spriteName = "ui_shop_item_iconbox_magic";
					sprite.MakePixelPerfect();
				} else {
					sprite = objInitial.GetComponent<UISprite>();
					sprite.spriteName = "ui_shop_item_iconbox_rareicon";
					sprite.MakePixelPerfect();
					sprite = objOutline.GetComponent<UISprite>();
					sprite.spriteName = "ui_shop_item_iconbox_rare";
					sprite.MakePixelPerfect();
				}
				
				//Item Level
				GameObject objLevel = Utility.FindGameObject(itemItemTransform.gameObject, CARD_OBJ_ITEMLV);
				// Item level 0 hides the label; level 3 shows "+3".
				if (aItemData[i].itemLevel == 0) {
					objLevel.SetActive(false);
				} else {
					sb.Remove(0, sb.Length);				
					objLevel.GetComponent<UISysFontLabel>().Text = sb.AppendFormat("+{0}", aItemData[i].itemLevel).ToString();
					objLevel.GetComponent<UISysFontLabel>().MakePixelPerfect();
				}
				
				//Level
				if (limitLevel > level) {
					obj.GetComponent<UISprite>().alpha = 0.3f;
					objInitial.GetComponent<UISprite>().alpha = 0.3f;
					objOutline.GetComponent<UISprite>().alpha = 0.3f;
				} else {					
					obj.GetComponent<UISprite>().alpha = 1f;
					objInitial.GetComponent<UISprite>().alpha = 1f;
					objOutline.GetComponent<UISprite>().alpha = 1f;
				}

				// Only cards that pass the filter are stored, so positions in itemCardList can
				// differ from card names when items are filtered out.
				itemCardList.Add(itemItemTransform);
			}
		}
		
	}
	
	/// <summary>
	/// Fills the worn-item panel for curItemSlotMode from the selected hero's gear. A null or empty
	/// atlasName marks the slot as empty, and the labels are then left as they were;
	/// SetMyItemInfoView(false) is what resets them.
	/// </summary>
	public void SetEquipItemInfo() {
		UnitMenuHeroManager unitMenu = unitMenuHero.GetComponent<UnitMenuHeroManager>();
		
		int selectedIndex = unitMenu.selectedHeroIndex;
		
		if (curItemSlotMode == HeroItemType.Weapon) {	
			if (UserData.Instance.myHeroes[selectedIndex].weapon.atlasName != null && UserData.Instance.myHeroes[selectedIndex].weapon.atlasName != string.Empty) {
				for (int i=0; i<Xmls.Instance.weaponInfos.Length; i++) {
					// The display name comes from the first Xmls entry whose spriteName matches
					// the worn item; with no match the name label keeps its old text.
					if (Xmls.Instance.weaponInfos[i].spriteName == UserData.Instance.myHeroes[selectedIndex].weapon.spriteName) {
						myItemName.Text = Xmls.Instance.weaponInfos[i].itemName;
						break;
					}
				}
				myItemName.MakePixelPerfect();
				sb.Remove(0, sb.Length);
				// The level field shows the item's limitLevel, e.g. "LV.20".
				myItemLevel.Text = sb.AppendFormat("LV.{0}", UserData.Instance.myHeroes[selectedIndex].weapon.limitLevel).ToString();
				myItemLevel.MakePixelPerfect();
				sb.Remove(0, sb.Length);
				myItemStatMain.Text = sb.AppendFormat("{0}", CharacterData.ReturnStringMainStat(UserData.Instance.myHeroes[selectedIndex].weapon)).ToString();
				myItemStatMain.MakePixelPerfect();
				sb.Remove(0, sb.Length);
				myItemStatSub.Text = string.Empty + CharacterData.ReturnStringSubStat(UserData.Instance.myHeroes[selectedIndex].weapon);
				myItemStatSub.MakePixelPerfect();
				sb.Remove(0, sb.Length);
				myItemType.Text = string.Empty + UserData.Instance.myHeroes[selectedIndex].weapon.itemType;
				myItemType.MakePixelPerfect();
			}
		}
		else if (curItemSlotMode == HeroItemType.Head) {
			// Head, armor and accessory follow the weapon branch but build the strings by
			// concatenation.
			if (UserData.Instance.myHeroes[selectedIndex].head.atlasName != null && UserData.Instance.myHeroes[selectedIndex].head.atlasName != string.Empty) {
				for (int i=0; i<Xmls.Instance.headInfos.Length; i++) {				
					if (Xmls.Instance.headInfos[i].spriteName == UserData.Instance.myHeroes[selectedIndex].head.spriteName) {
						myItemName.Text = Xmls.Instance.headInfos[i].itemName;
						break;
					}
				}
				myItemName.MakePixelPerfect();
				myItemLevel.Text = "LV." + UserData.Instance.myHeroes[selectedIndex].head.limitLevel;
				myItemLevel.MakePixelPerfect();
				myItemStatMain.Text = string.Empty + CharacterData.ReturnStringMainStat(UserData.Instance.myHeroes[selectedIndex].head);
				myItemStatMain.MakePixelPerfect();
				myItemStatSub.Text = string.Empty + CharacterData.ReturnStringSubStat(UserData.Instance.myHeroes[selectedIndex].head);
				myItemStatSub.MakePixelPerfect();
				myItemType.Text = string.Empty + UserData.Instance.myHeroes[selectedIndex].head.itemType;
				myItemType.MakePixelPerfect();
			}
		}
		else if (curItemSlotMode == HeroItemType.Armor) {
			if (UserData.Instance.myHeroes[selectedIndex].armor.atlasName != null && UserData.Instance.myHeroes[selectedIndex].armor.atlasName != string.Empty) {
				for (int i=0; i<Xmls.Instance.armorInfos.Length; i++) {				
					if (Xmls.Instance.armorInfos[i].spriteName == UserData.Instance.myHeroes[selectedIndex].armor.spriteName) {
						myItemName.Text = Xmls.Instance.armorInfos[i].itemName;
						break;
					}
				}
				myItemName.MakePixelPerfect();
				myItemLevel.Text = "LV." + UserData.Instance.myHeroes[selectedIndex].armor.limitLevel;
				myItemLevel.MakePixelPerfect();
				myItemStatMain.Text = string.Empty + CharacterData.ReturnStringMainStat(UserData.Instance.myHeroes[selectedIndex].armor);
				myItemStatMain.MakePixelPerfect();
				myItemStatSub.Text = string.Empty + CharacterData.ReturnStringSubStat(UserData.Instance.myHeroes[selectedIndex].armor);
				myItemStatSub.MakePixelPerfect();
				myItemType.Text = string.Empty + UserData.Instance.myHeroes[selectedIndex].armor.itemType;
				myItemType.MakePixelPerfect();
			}
		}
		else if (curItemSlotMode == HeroItemType.Accessory) {
			if (UserData.Instance.myHeroes[selectedIndex].accessory.atlasName != null && UserData.Instance.myHeroes[selectedIndex].accessory.atlasName != string.Empty) {
				for (int i=0; i<Xmls.Instance.accessoryInfos.Length; i++) {				
					if (Xmls.Instance.accessoryInfos[i].spriteName == UserData.Instance.myHeroes[selectedIndex].accessory.spriteName) {
						myItemName.Text = Xmls.Instance.accessoryInfos[i].itemName;
						break;
					}
				}
				myItemName.MakePixelPerfect();
				myItemLevel.Text = "LV." + UserData.Instance.myHeroes[selectedIndex].accessory.limitLevel;
				myItemLevel.MakePixelPerfect();
				myItemStatMain.Text = string.Empty + CharacterData.ReturnStringMainStat(UserData.Instance.myHeroes[selectedIndex].accessory);
				myItemStatMain.MakePixelPerfect();
				myItemStatSub.Text = string.Empty + CharacterData.ReturnStringSubStat(UserData.Instance.myHeroes[selectedIndex].accessory);
				myItemStatSub.MakePixelPerfect();
				myItemType.Text = string.Empty + UserData.Instance.myHeroes[selectedIndex].accessory.itemType;
				myItemType.MakePixelPerfect();
			}
		}		
		
	}
	
	#endregion
	
	#region Event Handling Functions
	/// <summary>
	/// Equips the selected card's item in the current slot if the hero meets its level. The check
	/// reads itemIndex and the equip call passes selectedCardIndex; ScrollCardClicked leaves both
	/// at the same value before it calls this.
	/// </summary>
	private void EquipItemClicked() {
		Debug.Log("-EquipItemClicked");
		
		// No card selected yet, so there is no item to equip.
		if (selectedCardIndex < 0) {
			return;
		}
		
		UnitMenuHeroManager unitMenu = unitMenuHero.GetComponent<UnitMenuHeroManager>();
		
		int heroLevel = UserData.Instance.myHeroes[unitMenu.selectedHeroIndex].level;
		
		if (curItemSlotMode == HeroItemType.Weapon) {
			// Example: an item needing level 20 on a level 15 hero shows the level alert, plays
			// the error sound and equips nothing.
			if (UserData.Instance.invenItemWeapon[itemIndex].limitLevel > heroLevel) {
				Strings.ShowPopupAlertMsg(this.gameObject, MsgId.MsgNooneEquipLv);
				mapUIMgr.PlaySound(MapSound.EFT_018_ERROR);
				return;
			}
		} else if (curItemSlotMode == HeroItemType.Head) {
			if (UserData.Instance.invenItemHead[itemIndex].limitLevel > heroLevel) {
				Strings.ShowPopupAlertMsg(this.gameObject, MsgId.MsgNooneEquipLv);
				mapUIMgr.PlaySound(MapSound.EFT_018_ERROR);
				return;
			}
		} else if (curItemSlotMode == HeroItemType.Armor) {
			if (UserData.Instance.invenItemArmor[itemIndex].limitLevel > heroLevel) {
				Strings.ShowPopupAlertMsg(this.gameObject, MsgId.MsgNooneEquipLv);
				mapUIMgr.PlaySound(MapSound.EFT_018_ERROR);
				return;
			}
		} else if (curItemSlotMode == HeroItemType.Accessory) {
			if (UserData.Instance.invenItemAccessory[itemIndex].limitLevel > heroLevel) {
				Strings.ShowPopupAlertMsg(this.gameObject, MsgId.MsgNooneEquipLv);
				mapUIMgr.PlaySound(MapSound.EFT_018_ERROR);
				return;
			}
		}
		
		if (curItemSlotMode == HeroItemType.Weapon) {
			// Passes the inventory index parsed from the card's name to UnitMenuHeroManager.
			unitMenu.EquipHeroItemWeapon(selectedCardIndex);
		} else if (curItemSlotMode == HeroItemType.Head) {
			unitMenu.EquipHeroItemHead(selectedCardIndex);
		} else if (curItemSlotMode == HeroItemType.Armor) {
			unitMenu.EquipHeroItemArmor(selectedCardIndex);
		} else if (curItemSlotMode == HeroItemType.Accessory) {
			unitMenu.EquipHeroItemAccessory(selectedCardIndex);
		}
		mapUIMgr.PlaySound(MapSound.ITEM_UNEQUIP);
		// Closing destroys the card list and hides the popup, so the next list starts fresh.
		CloseBtnClicked();
	}

	/// <summary>
	/// Removes the worn item of the current slot and closes the popup only when the slot holds an
	/// item (non-empty atlasName); the sound at the end plays in either case.
	/// </summary>
	private void UnEquipItemClicked() {
		Debug.Log("-UnEquipItemClicked");
		
		UnitMenuHeroManager unitMenu = unitMenuHero.GetComponent<UnitMenuHeroManager>();
		int selectedIndex = unitMenu.selectedHeroIndex;
		
		if (curItemSlotMode == HeroItemType.Weapon) {		
			if (UserData.Instance.myHeroes[selectedIndex].weapon.atlasName != null && UserData.Instance.myHeroes[selectedIndex].weapon.atlasName != string.Empty) {				
				unitMenu.UnEquipHeroItemWeapon();
				CloseBtnClicked();
			}
		}
		else if (curItemSlotMode == HeroItemType.Head) {
			if (UserData.Instance.myHeroes[selectedIndex].head.atlasName != null && UserData.Instance.myHeroes[selectedIndex].head.atlasName != string.Empty) {
				unitMenu.UnEquipHeroItemHead();
				CloseBtnClicked();
			}
		}
		else if (curItemSlotMode == HeroItemType.Armor) {
			if (UserData.Instance.myHeroes[selectedIndex].armor.atlasName != null && UserData.Instance.myHeroes[selectedIndex].armor.atlasName != string.Empty) {
				unitMenu.UnEquipHeroItemArmor();
				CloseBtnClicked();
			}
		}
		else if (curItemSlotMode == HeroItemType.Accessory) {
			if (UserData.Instance.myHeroes[selectedIndex].accessory.atlasName != null && UserData.Instance.myHeroes[selectedIndex].accessory.atlasName != string.Empty) {
				unitMenu.UnEquipHeroItemAccessory();
				CloseBtnClicked();
			}
		}	
		
		mapUIMgr.PlaySound(MapSound.ITEM_UNEQUIP);
	}

	/// <summary>
	/// Inventory index parsed from the last clicked card's name.
	/// </summary>
	int itemIndex;
	
	/// <summary>
	/// Called by each card's UIButtonMessage with the card as sender.
	/// </summary>
	private void ScrollCardClicked(GameObject sender) {
		Debug.Log("Card Id : " + sender.name);
		
		// InitUnitItemList names each card with a plain integer index, so the parse succeeds for
		// cards built there.
		itemIndex = int.Parse(sender.name);
		
		// A second click on the selected card equips it; e.g. clicking "4" shows item 4, and
		// clicking "4" again equips it.
		if (selectedCardIndex == itemIndex) {			
			EquipItemClicked();			
			return;
		}
		
		selectedCardIndex = itemIndex;
		
		// Fills the candidate panel from the slot's inventory entry at itemIndex: name from the
		// Xmls table, required level, main and sub stats, and item type.
		if (curItemSlotMode == HeroItemType.Weapon) {
			for (int i=0; i<Xmls.Instance.weaponInfos.Length; i++) {
				// Same name lookup as SetEquipItemInfo; without a match the previous candidate's
				// name stays.
				if (Xmls.Instance.weaponInfos[i].spriteName == UserData.Instance.invenItemWeapon[itemIndex].spriteName) {
					itemName.Text = Xmls.Instance.weaponInfos[i].itemName;
					break;
				}
			}
			itemName.MakePixelPerfect();
			itemLevel.Text = "LV." + UserData.Instance.invenItemWeapon[itemIndex].limitLevel;
			itemLevel.MakePixelPerfect();
			itemStatMain.Text = string.Empty + CharacterData.ReturnStringMainStat(UserData.Instance.invenItemWeapon[itemIndex]);
			itemStatMain.MakePixelPerfect();
			itemStatSub.Text = string.Empty + CharacterData.ReturnStringSubStat(UserData.Instance.invenItemWeapon[itemIndex]);
			itemStatSub.MakePixelPerfect();
			itemType.Text = string.Empty + UserData.Instance.invenItemWeapon[itemIndex].itemType;
			itemType.MakePixelPerfect();
		}
		else if (curItemSlotMode == HeroItemType.Head) {
			for (int i=0; i<Xmls.Instance.headInfos.Length; i++) {
				if (Xmls.Instance.headInfos[i].spriteName == UserData.Instance.invenItemHead[itemIndex].spriteName) {
					itemName.Text = Xmls.Instance.headInfos[i].itemName;
					break;
				}
			}			
			
			itemName.MakePixelPerfect();
			itemLevel.Text = "LV." + UserData.Instance.invenItemHead[itemIndex].limitLevel;
			itemLevel.MakePixelPerfect();
			itemStatMain.Text = string.Empty + CharacterData.ReturnStringMainStat(UserData.Instance.invenItemHead[itemIndex]);
			itemStatMain.MakePixelPerfect();
			itemStatSub.Text = string.Empty + CharacterData.ReturnStringSubStat(UserData.Instance.invenItemHead[itemIndex]);
			itemStatSub.MakePixelPerfect();
			itemType.Text = string.Empty + UserData.Instance.invenItemHead[itemIndex].itemType;
			itemType.MakePixelPerfect();
		}
		else if (curItemSlotMode == HeroItemType.Armor) {
			for (int i=0; i<Xmls.Instance.armorInfos.Length; i++) {
				if (Xmls.Instance.armorInfos[i].spriteName == UserData.Instance.invenItemArmor[itemIndex].spriteName) {
					itemName.Text = Xmls.Instance.armorInfos[i].itemName;
					break;
				}
			}			
			
			itemName.MakePixelPerfect();
			itemLevel.Text = "LV." + UserData.Instance.invenItemArmor[itemIndex].limitLevel;
			itemLevel.MakePixelPerfect();
			itemStatMain.Text = string.Empty + CharacterData.ReturnStringMainStat(UserData.Instance.invenItemArmor[itemIndex]);
			itemStatMain.MakePixelPerfect();
			itemStatSub.Text = string.Empty + CharacterData.ReturnStringSubStat(UserData.Instance.invenItemArmor[itemIndex]);
			itemStatSub.MakePixelPerfect();
			itemType.Text = string.Empty + UserData.Instance.invenItemArmor[itemIndex].itemType;
			itemType.MakePixelPerfect();
		}
		else if (curItemSlotMode == HeroItemType.Accessory) {
			for (int i=0; i<Xmls.Instance.accessoryInfos.Length; i++) {
				if (Xmls.Instance.accessoryInfos[i].spriteName == UserData.Instance.invenItemAccessory[itemIndex].spriteName) {
					itemName.Text = Xmls.Instance.accessoryInfos[i].itemName;
					break;
				}
			}			
			
			itemName.MakePixelPerfect();
			itemLevel.Text = "LV." + UserData.Instance.invenItemAccessory[itemIndex].limitLevel;
			itemLevel.MakePixelPerfect();
			itemStatMain.Text = string.Empty + CharacterData.ReturnStringMainStat(UserData.Instance.invenItemAccessory[itemIndex]);
			itemStatMain.MakePixelPerfect();
			itemStatSub.Text = string.Empty + CharacterData.ReturnStringSubStat(UserData.Instance.invenItemAccessory[itemIndex]);
			itemStatSub.MakePixelPerfect();
			itemType.Text = string.Empty + UserData.Instance.invenItemAccessory[itemIndex].itemType;
			itemType.MakePixelPerfect();
		}
		// The click sound plays only for a first click, because the equip path returns before it.
		mapUIMgr.PlaySound(MapSound.EFT_016_BUTTON);
	}
	
	/// <summary>
	/// Clears the cards first, then asks the hero menu to hide the list popup.
	/// </summary>
	private void CloseBtnClicked() {
		ClearItemCardList();
		
		UnitMenuHeroManager unitMenu = unitMenuHero.GetComponent<UnitMenuHeroManager>();
		unitMenu.HidePopupItemList();
	}

	/// <summary>
	/// Closes an alert popup: the clicked button's parent holds the PopupAlertManager, whose uiRoot
	/// is destroyed.
	/// </summary>
	void PopupAlertBtnClicked(GameObject sender) {
		GameObject goCost = sender.transform.parent.gameObject;
		
		PopupAlertManager popupAlert = goCost.GetComponent<PopupAlertManager>();		
		Destroy(popupAlert.uiRoot);
	}
			
	#endregion
	
}
