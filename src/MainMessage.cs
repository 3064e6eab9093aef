/*
 * Shows a popup for composing a message to another user, with an optional inventory item attached.
 * Awake wires the buttons to methods by name, and the caller sets the target user's ID and code
 * from outside. To attach an item, the popup and menus are moved 3000 units off to the side, the
 * background is hidden and the shop opens. SetItemIcon or ResetPopPosition then move them back.
 * Sending uses UserData's selected-item state to choose between a text-only command and an item
 * command, and SetClose clears that state before destroying the popup.
 */
using UnityEngine;
using System;
using static XmlData;

public class MainMessage : MonoBehaviour {
	/// <summary>
	/// Names of child objects that CreateItemIcon looks up inside each new item icon prefab.
	/// </summary>
	private const string CARD_OBJ_ICON = "SpriteIcon";
	private const string CARD_OBJ_INITIAL = "SprInitial";
	private const string CARD_OBJ_OUTLINE = "SprOutline";
	private const string CARD_OBJ_ITEMLV = "LblItemLv";
	MapManager mapMgr;
	MapUIManager mapUIMgr;

	GameObject bgPanel;
	GameObject msgPopPanel;
	GameObject inputMemo, inputLabel;
	GameObject btnSprClipItem, lblClipItemLvName;
	GameObject socialMenuGO, msgMenuGO;

	/// <summary>
	/// Target user's ID, which Start shows in the name label, and code, which is sent as the
	/// recipient; both are set from outside through the setters.
	/// </summary>
	private string targetID;
	private string targetCode;
	/// <summary>
	/// Icon currently attached to the popup; CreateItemIcon destroys it before making a new one, so
	/// at most one attached icon exists.
	/// </summary>
	private GameObject itemIconGO;
	// Use this for initialization
	void Awake()
	{
		mapMgr   = GameObject.Find("Map Manager").GetComponent<MapManager>();
		mapUIMgr = GameObject.Find("Map Main UI").GetComponent<MapUIManager>();

		bgPanel = Utility.FindGameObject(gameObject, "BgPanel");
		msgPopPanel = Utility.FindGameObject(gameObject, "MessagePopPanel");

		// Each UIButtonMessage is pointed at this object with a method name given as a string, so
		// renaming BtnSendClicked, MessageCloseClicked or BtnClipItemClicked stops the click
		// without a compile error.
		GameObject goOk = Utility.FindGameObject(gameObject, "BtnSend");
		UIButtonMessage uibm = goOk.GetComponent<UIButtonMessage>();
		uibm.target = gameObject;
		uibm.functionName = "BtnSendClicked";

		GameObject goCancel = Utility.FindGameObject(gameObject, "BtnClose");
		uibm = goCancel.GetComponent<UIButtonMessage>();
		uibm.target = gameObject;
		uibm.functionName = "MessageCloseClicked";

		btnSprClipItem = Utility.FindGameObject(gameObject, "SprItemSlot");
		uibm = btnSprClipItem.GetComponent<UIButtonMessage>();
		uibm.target = gameObject;
		uibm.functionName = "BtnClipItemClicked";

		lblClipItemLvName = Utility.FindGameObject(gameObject, "LblItemName");

		inputMemo = Utility.FindGameObject(gameObject, "InputMemo");
		inputLabel = Utility.FindGameObject(inputMemo, "Label");
		// The input label starts with the placeholder text, and BtnSendClicked compares against
		// the same string to detect an untouched field.
		inputLabel.GetComponent<UILabel>().text = StringText.Init(StringId.Str_MsgText);
		// Either menu may be absent; later code checks each for null before moving it.
		socialMenuGO = GameObject.Find("SocialMenu");
		msgMenuGO = GameObject.Find("MessageMenu");
	}

	// Use this for initialization
	void Start()
	{
		// Reads targetID only once, so SetTargetUserID must be called before Start runs for the
		// name to appear.
		Utility.FindGameObject(gameObject, "LblName").GetComponent<UISysFontLabel>().Text = targetID;
		Utility.FindGameObject(gameObject, "LblName").GetComponent<UISysFontLabel>().MakePixelPerfect();
	}

	// Update is called once per frame
	void Update()
	{
		// Escape acts only while no network check or load is running. An open alert takes the key
		// as its OK press, an open reward or shop window blocks it, and otherwise the popup
		// closes.
		if ( !NetworkManager.CheckNet() && !NetLoad.isNetLoad ) {
			if ( Input.GetKeyDown(KeyCode.Escape) ) {
				if ( GameObject.Find("PopupAlert(Clone)") != null ) {
					PopupAlertBtnClicked(Utility.FindGameObject(GameObject.Find("PopupAlert(Clone)"), "BtnOk"));
					return;
				} else if ( GameObject.Find("MainReward") != null ) {
					return;
				} else if ( GameObject.Find( "ShopMenu" ) != null ){
					return;
				} else {
					MessageCloseClicked();
				}
			}
		}
	}

	void OnDestroy()
	{
		mapMgr   = null;
		mapUIMgr = null;
		bgPanel = null;
		msgPopPanel = null;
		inputMemo = null;
		inputLabel = null;
		btnSprClipItem = null;
		lblClipItemLvName = null;
		socialMenuGO = null;
		msgMenuGO = null;
		targetID = null;
		targetCode = null;
		itemIconGO = null;

		// 임시 언로드 추가.
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}

	public void SetTargetUserID(string id)
	{
		targetID = id;
	}

	public void SetTargetUserCode(string code)
	{
		targetCode = code;
	}

	void BtnSendClicked()
	{
		Debug.Log("-----BtnSendClicked");
		// Serial is always sent as zero.
		int serial = 0;
		string fid = UserData.Instance.userName;
		string fcode = AppGlobals.USER_CODE;
		string tcode = targetCode;
		string message = inputMemo.GetComponent<UIInput>().label.text;

		string strsend = string.Empty;
		// Text over 20 characters is cut to its first 20 plus "..", so a 25-character message is
		// sent as 22 characters.
		if (message.Length > 20)
			strsend = message.Substring (0, 20) + "..";
		else
			strsend = message;

		// An unchanged placeholder becomes a single space so the placeholder text itself is not
		// sent.
		if (strsend == StringText.Init(StringId.Str_MsgText))
			strsend = " ";

		// "-" means no attachment; when an inventory item is selected (index not -1), the item is
		// serialized with "^" separators instead.
		string strItem = "-";

		if (UserData.Instance.selectedSingleItemIndex != -1)
		{
			strItem = SaveManager.ReturnItemDataStringForm(UserData.Instance.selectedSingleItem, "^");
		}

		string share_date = AppGlobals.GetTodayDate();

		// Text-only messages go through CMD018 tagged "MSG" for the friend table. With an item,
		// CMD023 also receives the character item data for the selected tab and index.
		if ( strItem == "-" ) {
			NetworkManager.CMD018(serial, fid, fcode, tcode, strsend, strItem, share_date, AppGlobals.FRIEND_TABLE_ID,"MSG");
        } else {
			string strCharItem = SaveManager.GetSaveNetCharItemDataExcepter(UserData.Instance.selectedSingleItemTab, UserData.Instance.selectedSingleItemIndex);
			NetworkManager.CMD023(serial, fid, fcode, tcode, strsend, strItem, share_date, strCharItem);
        }
	}

	public void SetClose()
	{
		// The background may have been hidden by BtnClipItemClicked.
		if (!bgPanel.active)
			bgPanel.SetActive(true);

		// Map touch comes back only when neither the social menu nor the message menu is still
		// open; otherwise map input stays off.
		if (GameObject.Find("SocialMenu") == null && GameObject.Find("MessageMenu") == null)
			MapManager.isMapTouchActive = true;

		// Clears the single-item selection so a later popup or send does not reuse it.
		UserData.Instance.isSingleInventory = false;
		UserData.Instance.selectedSingleItemIndex = -1;
		UserData.Instance.selectedSingleItemTab = -1;
		GameObject.Destroy(gameObject);
	}

	void MessageCloseClicked()
	{
		SetClose();
	}

	void BtnClipItemClicked()
	{
		Debug.Log("BtnClipItemClicked");

		UserData.Instance.isSingleInventory = true;
		bgPanel.SetActive(false);

		// Moves the popup 3000 units right instead of deactivating it; ResetPopPosition moves it
		// back to the origin.
		Vector3 popVec = msgPopPanel.GetComponent<Transform>().localPosition;
		popVec.x += 3000f;
		msgPopPanel.GetComponent<Transform>().localPosition = popVec;

		// Each menu that exists gets the same 3000-unit offset, added to its position value.
		if (socialMenuGO != null)
		{
			Vector3 socialVec = socialMenuGO.transform.position;
			socialVec.x += 3000f;
			socialMenuGO.GetComponent<Transform>().localPosition = socialVec;
		}

		if (msgMenuGO != null)
		{
			Vector3 msgVec = msgMenuGO.transform.position;
			msgVec.x += 3000f;
			msgMenuGO.GetComponent<Transform>().localPosition = msgVec;
		}

		// Naming the instance "ShopMenu" lets Update's lookup find it and block Escape while it is
		// open, and the shop opens on the item tab for picking an attachment.
		GameObject msGO = GameObject.Instantiate(Utility.GetTownPrefab("Shop/ShopMenu")) as GameObject;
		Transform msTransform = msGO.transform;
		msTransform.name = "ShopMenu";
		ShopMenuManager msMgr = msTransform.GetComponent<ShopMenuManager>();
		msMgr.selectedTabView = ShopMenuManager.TabView.Item;
		msMgr.SetTabView(msMgr.selectedTabView);
	}

	/// <summary>
	/// Restores the layout without attaching anything: social menu to x 0, message menu to x 1000,
	/// background shown and popup back at the origin.
	/// </summary>
	public void ResetPopPosition()
	{
		Debug.Log("BtnClipItemClicked");

		if (socialMenuGO != null)
		{
			Vector3 socialVec = socialMenuGO.transform.position;
			socialVec.x = 0;
			socialMenuGO.GetComponent<Transform>().localPosition = socialVec;
		}

		if (msgMenuGO != null)
		{
			Vector3 msgVec = msgMenuGO.transform.position;
			msgVec.x = 1000;
			msgMenuGO.GetComponent<Transform>().localPosition = msgVec;
		}

		if (!bgPanel.active)
			bgPanel.SetActive(true);

		msgPopPanel.GetComponent<Transform>().localPosition = Vector3.zero;
	}

	/// <summary>
	/// Restores the menus and background like ResetPopPosition but leaves the popup panel's
	/// position unchanged, then puts the item's icon on the slot and shows its name.
	/// </summary>
	public void SetItemIcon(XmlItem item)
	{
		Debug.Log("---clicked item");

		if (socialMenuGO != null)
		{
			Vector3 socialVec = socialMenuGO.transform.position;
			socialVec.x = 0;
			socialMenuGO.GetComponent<Transform>().localPosition = socialVec;
		}

		if (msgMenuGO != null)
		{
			Vector3 msgVec = msgMenuGO.transform.position;
			msgVec.x = 1000;
			msgMenuGO.GetComponent<Transform>().localPosition = msgVec;
		}

		if (!bgPanel.active)
			bgPanel.SetActive(true);

		CreateItemIcon(item, msgPopPanel, btnSprClipItem);
		lblClipItemLvName.GetComponent<UISysFontLabel>().Text = Xmls.Instance.GetItemName(item);
		lblClipItemLvName.GetComponent<UISysFontLabel>().MakePixelPerfect();
	}

	public void CreateItemIcon(XmlItem idata, GameObject parent, GameObject center)
	{
		if (itemIconGO != null)
		{
			Destroy(itemIconGO);
			itemIconGO = null;
		}

		// The icon is parented to the given panel at the center object's local position and unit
		// scale, and its UIButtonMessage is removed so it sends no click message.
		GameObject newIconGO = GameObject.Instantiate(Utility.GetTownPrefab("Item/ItemIcon"), Vector3.zero, Quaternion.identity) as GameObject;
		Transform itemIconTr = newIconGO.transform;
		itemIconTr.transform.parent = parent.transform;
		itemIconTr.localPosition = center.transform.localPosition;
		itemIconTr.localScale = new Vector3(1f, 1f, 1f);
		Destroy(itemIconTr.GetComponent<UIButtonMessage>());

		GameObject spriteIcon = Utility.FindGameObject(itemIconTr.gameObject, CARD_OBJ_ICON);
		UISprite iconSpr = spriteIcon.GetComponent<UISprite>();
		iconSpr.spriteName = idata.spriteName;
		iconSpr.MakePixelPerfect();

		GameObject sprInitial = Utility.FindGameObject(itemIconTr.gameObject, CARD_OBJ_INITIAL);
		GameObject sprOutline = Utility.FindGameObject(itemIconTr.gameObject, CARD_OBJ_OUTLINE);
		// Rarity picks the frame sprites: Normal hides the initial badge and uses the normal box,
		// Magic uses the magic pair, and any other rarity gets the rare pair.
		if (idata.itemRare == HeroItemRare.Normal)
		{
			sprInitial.SetActive(false);
			iconSpr = sprOutline.GetComponent<UISprite>();
			iconSpr.spriteName = "ui_shop_item_iconbox_nomal";
			iconSpr.MakePixelPerfect();
		}
		else if ( idata.itemRare == HeroItemRare.Magic) {
			iconSpr = sprInitial.GetComponent<UISprite>();
			iconSpr.spriteName = "ui_shop_item_iconbox_magicicon";
			iconSpr.MakePixelPerfect();
			iconSpr = sprOutline.GetComponent<UISprite>();
			iconSpr.spriteName = "ui_shop_item_iconbox_magic";
			iconSpr.MakePixelPerfect();
		}
		else
		{
			iconSpr = sprInitial.GetComponent<UISprite>();
			iconSpr.spriteName = "ui_shop_item_iconbox_rareicon";
			iconSpr.MakePixelPerfect();
			iconSpr = sprOutline.GetComponent<UISprite>();
			iconSpr.spriteName = "ui_shop_item_iconbox_rare";
			iconSpr.MakePixelPerfect();
		}

		GameObject spriteItemLv = Utility.FindGameObject(itemIconTr.gameObject, CARD_OBJ_ITEMLV);
		// Level 0 hides the label; otherwise it reads "+" and the level, e.g. "+3".
		if (idata.itemLevel == 0)
		{
			spriteItemLv.SetActive(false);
		}
		else
		{
			UISysFontLabel qtyProp = spriteItemLv.GetComponent<UISysFontLabel>();
			qtyProp.Text = "+" + idata.itemLevel;
			qtyProp.MakePixelPerfect();
		}

		this.itemIconGO = itemIconTr.gameObject;
	}

	/// <summary>
	/// Shows an alert whose OK press quits the application (see PopupAlertBtnClicked) and plays an
	/// error sound.
	/// </summary>
	public void OpenPopLoginQuitMainMessage()
	{
		Strings.ShowPopupAlertMsg(gameObject, MsgId.MsgLoginQuitMainMessage);
		mapUIMgr.PlaySound(MapSound.EFT_018_ERROR);
	}

	public void OpenPopAlertNetErrorCode(string text)
	{
		String[] values = {text};
		Strings.ShowPopupAlertMsg(gameObject, MsgId.MsgNetErrorCode, values);
	}

	public void OpenPopAlertNetError()
	{
		Strings.ShowPopupAlertMsg(gameObject, MsgId.MsgMsgSendFail);
	}

	/// <summary>
	/// Receives the alert's OK button, whose parent holds the PopupAlertManager. The login-quit
	/// alert quits the application, and any other alert destroys its UI root.
	/// </summary>
	void PopupAlertBtnClicked(GameObject sender)
	{
		GameObject goAlert = sender.transform.parent.gameObject;
		PopupAlertManager paMgr = goAlert.GetComponent<PopupAlertManager>();

		if (paMgr.msgId == MsgId.MsgLoginQuitMainMessage)
		{
			Application.Quit();
			return;
		}
		Destroy(paMgr.uiRoot);
	}
}
