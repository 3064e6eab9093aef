/*
 * Shows the player's message inbox as a scrollable list and carries out what each message grants
 * when its button is pressed. InitScrollTable sorts UserData.Instance.messages by date and builds
 * one row per message, naming each row after its list index. Click handlers turn that name back
 * into the index. Any removal saves the messages and rebuilds the whole list so names and indices
 * stay in step. selectedMsgIdx holds the message whose network request (item add, friend add) is
 * pending, for the public methods that finish or cancel that request.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using System;
public class MessageMenu : MonoBehaviour {
	/// <summary>
	/// Child object names inside a gift row, looked up by ListItemClicked when a row is expanded.
	/// </summary>
	private const string CARD_OBJ_ICON = "SpriteIcon";
		private const string CARD_OBJ_INITIAL = "SprInitial";
		private const string CARD_OBJ_OUTLINE = "SprOutline";
		private const string CARD_OBJ_ITEMLV = "LblItemLv";

	GameObject panelMenu;
	GameObject lblMenuStar, lblMenuGold;
	GameObject panelContent;
	Transform panelContentScroll;
	GameObject panelContentScrollTable;
	GameObject msgPop;
	/// <summary>
	/// Found by name in Awake, so the assignments that arrive through the public fields are
	/// overwritten.
	/// </summary>
	public MapManager		mapMgr;
	public MapUIManager		mapUIMgr;
	
	/// <summary>
	/// Reused buffer for popup text arguments; it is emptied before each use.
	/// </summary>
	private StringBuilder sb=new StringBuilder();
	/// <summary>
	/// Index into UserData.Instance.messages of the message awaiting a network reply; -1 means
	/// none.
	/// </summary>
	int selectedMsgIdx=-1;
	/// <summary>
	/// Last values written to the gold and star labels; starting at -1 makes the first Update write
	/// both labels.
	/// </summary>
	private int oldGold = -1;
	private int oldStar = -1;

	/// <summary>
	/// Drops every reference, empties the string buffer, then asks Unity to unload unreferenced
	/// assets and runs a full garbage collection.
	/// </summary>
	void OnDestroy(){
		panelMenu=null;
		lblMenuStar=null;
		lblMenuGold=null;
		panelContent=null;
		panelContentScroll=null;
		panelContentScrollTable=null;
		msgPop=null;
		mapMgr=null;
		mapUIMgr=null;
		
		if(sb!=null){
			sb.Remove(0,sb.Length);
		}
		sb=null;
		
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}
	
	
	void Awake()
	{
		// Both managers are found by scene object name; if either object is missing, GetComponent
		// is called on null and Awake throws.
		mapMgr = GameObject.Find("Map Manager").GetComponent<MapManager>();
		mapUIMgr = GameObject.Find("Map Main UI").GetComponent<MapUIManager>();
		
		panelMenu= Utility.FindGameObject(this.gameObject, "MenuPanel");
		lblMenuStar=Utility.FindGameObject(panelMenu, "LblStar");
		lblMenuGold=Utility.FindGameObject(panelMenu, "LblGold");

		panelContent=Utility.FindGameObject(this.gameObject, "ContentPanel");
		
		// The close button sends a message by method name to this object, so CloseClicked must
		// keep that exact name.
		GameObject btnClose=Utility.FindGameObject(panelMenu, "BtnClose");
		UIButtonMessage msg=btnClose.GetComponent<UIButtonMessage>();
		msg.target=this.gameObject;
		msg.functionName="CloseClicked";
	}

	// Use this for initialization
	void Start () {
		InitScrollTable();
	}
	
	// Update is called once per frame
	void Update () {
		// Labels are rewritten only when the cached value differs, which avoids formatting the
		// string every frame.
		if(UserData.Instance.changedUserGold!=oldGold){
			lblMenuGold.GetComponent<UILabel>().text=Utility.GetMoneyFormatString( UserData.Instance.changedUserGold);
			oldGold=UserData.Instance.changedUserGold;
		}
		
		if(UserData.Instance.changedUserStar!=oldStar){
			lblMenuStar.GetComponent<UILabel>().text=Utility.GetMoneyFormatString(UserData.Instance.changedUserStar);
			oldStar=UserData.Instance.changedUserStar;
		}

		// Escape is handled only when NetworkManager.CheckNet() is false and no network load is in
		// progress. The topmost popup is closed first: an alert is treated as pressing its OK
		// button, and a select popup as pressing Cancel. If a reward, message or shop window is
		// open, Escape does nothing here. Otherwise the menu closes.
		if(!NetworkManager.CheckNet() && !NetLoad.isNetLoad && Input.GetKeyDown(KeyCode.Escape))
		{
			if(GameObject.Find("PopupAlert(Clone)") != null)
			{
				PopupAlertBtnClicked(Utility.FindGameObject(GameObject.Find("PopupAlert(Clone)"), "BtnOk"));
			}
			else if(GameObject.Find("PopupSelect(Clone)") != null)
			{
				PopupSelectBtnClicked(Utility.FindGameObject(GameObject.Find("PopupSelect(Clone)"), "BtnCancel"));
			}
			else if(GameObject.Find("MainReward") != null)
			{
				return;
			}
			else if(GameObject.Find("MainMessage") != null)
			{
				return;
			}
			else if(GameObject.Find("ShopMenu") != null)
			{
				return;
			}
			else
				CloseClicked();
		}	
	}
	
	/// <summary>
	/// Destroys the previous list instance so InitScrollTable can rebuild from scratch; the table
	/// reference is cleared along with it.
	/// </summary>
	void ClearScroll(){
		if(panelContentScroll!=null)
		{
			Destroy(panelContentScroll.gameObject);
			panelContentScroll=null;
			panelContentScrollTable=null;
		}	
	}
	void InitScrollTable(){
		
		ClearScroll();
		
		// Sorting happens before the rows are built, so row names, which are list indices, refer
		// to the sorted order.
		UserData.Instance.UserMessageSortByDate();
		
		
		GameObject objInst;
		// A fresh table prefab is created on every rebuild and placed under the content panel,
		// slightly offset to the left.
		objInst = Instantiate(Utility.GetTownPrefab("Message/MessageMenuTable"), Vector3.zero, Quaternion.identity)as GameObject;
		panelContentScroll=objInst.transform;
		panelContentScroll.parent=panelContent.transform;
		panelContentScroll.localPosition=new Vector3(-10.0f, 0, 0);
		panelContentScroll.localScale=new Vector3(1,1,1);		
		
		panelContentScrollTable=Utility.FindGameObject(panelContentScroll.gameObject,"Table");
		// Turning off sorting keeps rows in insertion order, which is the date order set above.
		panelContentScrollTable.GetComponent<UITable>().sorted=false;
	
		UIButtonMessage msg=null;
		
		if(UserData.Instance.messages.Count>0){ 
			for(int i=0;i<UserData.Instance.messages.Count;i++){
				
				// Each message type gets a title made of the sender id plus a fixed string; type
				// "4" uses the fixed string alone. For these types the body text repeats the
				// title.
				string szTitle=string.Empty;
				string szMsg=string.Empty;
				
				if(UserData.Instance.messages[i].msgType=="1"){
					szTitle=UserData.Instance.messages[i].senderID+StringText.Init(StringId.Str_AddFriendMsg);
					szMsg=szTitle;	
				}else if(UserData.Instance.messages[i].msgType=="2"){		
					szTitle=UserData.Instance.messages[i].senderID+StringText.Init(StringId.Str_SupportedMe);
					szMsg=szTitle;
				}	
				else if(UserData.Instance.messages[i].msgType=="3"){		
					szTitle=UserData.Instance.messages[i].senderID+StringText.Init(StringId.Str_CaredMe);
					szMsg=szTitle;
				}
				else if(UserData.Instance.messages[i].msgType=="4"){		
					szTitle=StringText.Init(StringId.Str_StealedMe);
					szMsg=szTitle;
				}
				else if(UserData.Instance.messages[i].msgType=="7"){		
					szTitle=UserData.Instance.messages[i].senderID+StringText.Init(StringId.Str_RecievePotion);
					szMsg=szTitle;
				}
				else if(UserData.Instance.messages[i].msgType=="8"){		
					szTitle=UserData.Instance.messages[i].senderID+StringText.Init(StringId.Str_VisitMyTown);
					szMsg=szTitle;
				}
				else if(UserData.Instance.messages[i].msgType=="100"){		
					// The title gets the first ten characters of the message text on a second
					// line. A 14-character text shows its first 10 characters followed by "..",
					// and a 6-character text shows all 6.
					szTitle=UserData.Instance.messages[i].senderID+StringText.Init(StringId.Str_NetMsgSendMessage);
					szMsg=UserData.Instance.messages[i].message;

					int szlength=UserData.Instance.messages[i].message.Length;
					if(szlength>10)
					{
						szlength=10;
						szTitle=szTitle+"\n"+UserData.Instance.messages[i].message.Substring(0,szlength)+"..";
					}
					else
					{
						szTitle=szTitle+"\n"+UserData.Instance.messages[i].message.Substring(0,szlength);
					}
					
				}
				else{		
					szTitle=UserData.Instance.messages[i].senderID+StringText.Init(StringId.Str_NetMsgSendMessage);
					szMsg=UserData.Instance.messages[i].message;
					
					int szlength=UserData.Instance.messages[i].message.Length;
					if(szlength>10)
					{
						szlength=10;
						szTitle=szTitle+"\n"+UserData.Instance.messages[i].message.Substring(0,szlength)+"..";
					}
					else
					{
						szTitle=szTitle+"\n"+UserData.Instance.messages[i].message.Substring(0,szlength);
					}
					
				}
				// A message counts as a gift item when its info string splits on '^' into more
				// than three parts; "a^b^c^d" gives 4 parts and so is a gift item.
				bool isClipItem=false;
				string szInfo=UserData.Instance.messages[i].info;
				string[] szInfoList=szInfo.Split('^');
				if(szInfoList!=null){
					if(szInfoList.Length>3){
						isClipItem=true;
					}
				}
				AddMessageItem(i, UserData.Instance.messages[i].msgType , szTitle, szMsg, szInfo,  isClipItem,  UserData.Instance.messages[i].isOpened);
			}
		}
		return;
	}
	/// <summary>
	/// Builds one row. A gift item uses the gift prefab and item icon. Other rows use the single
	/// prefab, with the notice icon for types "6", "100" and "101" and the social icon for all
	/// other types. The row's name is its message index, which every click handler parses back.
	/// </summary>
	void AddMessageItem(int index, string msg_type, string title, string msg, string info, bool isClipItem, bool isOpened){
		
		GameObject objInst;
		GameObject icon;
		
		string szPrefab;
		string icon_Name;
		
		if(!isClipItem){ 
			szPrefab="MessageMenuTableSingleItem";
			if(msg_type=="6"||msg_type=="100"||msg_type=="101"){
				icon_Name="ui_message_icon_notice";
			}else{
				icon_Name="ui_message_icon_social";
			}
		}else{
			szPrefab="MessageMenuTableGiftItem";
			icon_Name="ui_message_icon_item";
		}
		
		objInst = Instantiate(Utility.GetTownPrefab("Message/"+szPrefab), Vector3.zero, Quaternion.identity)as GameObject;
		Transform msgItem = objInst.transform;
		msgItem.transform.parent=panelContentScrollTable.transform;
		msgItem.localPosition=new Vector3(328, 31,0);
		msgItem.localScale=new Vector3(1,1,1);
		msgItem.name=string.Empty+index;
		
		// The row's own UITable and UIPanel components are removed when present, so the row is
		// laid out only by the parent table.
		if(msgItem.GetComponent("UITable")!=null){
			Destroy(msgItem.GetComponent("UITable"));
		}
		
		if(msgItem.GetComponent("UIPanel")!=null){
			Destroy(msgItem.GetComponent("UIPanel"));
		}
		
		//UILabel
		Utility.FindGameObject(msgItem.gameObject, "LblTitle").GetComponent<UISysFontLabel>().Text=title;
		Utility.FindGameObject(msgItem.gameObject, "LblTitle").GetComponent<UISysFontLabel>().MakePixelPerfect();;
		
		Utility.FindGameObject(msgItem.gameObject, "LblMsg").GetComponent<UISysFontLabel>().Text=msg;
		Utility.FindGameObject(msgItem.gameObject, "LblMsg").GetComponent<UISysFontLabel>().MakePixelPerfect();
		
		// Clicking anywhere on the row calls ListItemClicked with the row as sender.
		UIButtonMessage btnMsg=msgItem.gameObject.GetComponent<UIButtonMessage>();		
		btnMsg.target=this.gameObject;
		btnMsg.functionName="ListItemClicked";
		
		icon=Utility.FindGameObject(msgItem.gameObject,"SprTypeIcon"); 
		icon.GetComponent<UISprite>().spriteName=icon_Name;
		icon.GetComponent<UISprite>().MakePixelPerfect();

		// The new mark is shown only for messages not yet opened.
		GameObject newMark=Utility.FindGameObject(msgItem.gameObject,"SprNewIcon"); 
		if(!isOpened)
		{
			newMark.SetActive(true);
		}
		else
		{
			newMark.SetActive(false);
		}

		GameObject okItem=Utility.FindGameObject(msgItem.gameObject,"BtnOk");
		GameObject replyItem=Utility.FindGameObject(msgItem.gameObject,"BtnReply");
		
		// Types "6" and "101" have no OK or reply button. Type "100" has OK only, and it stays
		// dimmed and unclickable until the row is opened. Every other type wires OK, and it also
		// wires reply unless the type is "4".
		if(msg_type=="6"||msg_type=="101"){
			okItem.SetActive(false);
			replyItem.SetActive(false);
		}else if(msg_type=="100"){
			if(!isOpened){
				Utility.FindGameObject(okItem,"Background").GetComponent<UISprite>().alpha=0.5f;
				okItem.GetComponent<BoxCollider>().enabled=false;
			}
			btnMsg=okItem.GetComponent<UIButtonMessage>();		
			btnMsg.target=this.gameObject;
			btnMsg.functionName="ButtonOkClicked";
			replyItem.SetActive(false);
		}else{
			btnMsg=okItem.GetComponent<UIButtonMessage>();		
			btnMsg.target=this.gameObject;
			btnMsg.functionName="ButtonOkClicked";

			if(msg_type!="4")
			{
				btnMsg=replyItem.GetComponent<UIButtonMessage>();		
				btnMsg.target=this.gameObject;
				btnMsg.functionName="ButtonReplyClicked";
			}
		}
		
		// For these social types the row does not expand: the arrow is hidden, the tween that
		// opens the row is removed, and the expanding part is hidden.
		if(msg_type=="1"){
			GameObject sprArrow=Utility.FindGameObject(msgItem.gameObject,"SprArrow");
			sprArrow.SetActive(false);
			
			Destroy(msgItem.gameObject.GetComponent<UIButtonTween>());

			GameObject tweenSpr=Utility.FindGameObject(msgItem.gameObject, "Tween");
			tweenSpr.SetActive(false);
			

		}else if(msg_type=="2" || msg_type=="3"||msg_type=="4"){
			GameObject sprArrow=Utility.FindGameObject(msgItem.gameObject,"SprArrow");
			sprArrow.SetActive(false);
			
			Destroy(msgItem.gameObject.GetComponent<UIButtonTween>());
			
			GameObject tweenSpr=Utility.FindGameObject(msgItem.gameObject, "Tween");
			tweenSpr.SetActive(false);
		}else if(msg_type=="7"){
			GameObject sprArrow=Utility.FindGameObject(msgItem.gameObject,"SprArrow");
			sprArrow.SetActive(false);
			
			Destroy(msgItem.gameObject.GetComponent<UIButtonTween>());
			
			GameObject tweenSpr=Utility.FindGameObject(msgItem.gameObject, "Tween");
			tweenSpr.SetActive(false);
			
		}else if(msg_type=="8"){
			GameObject sprArrow=Utility.FindGameObject(msgItem.gameObject,"SprArrow");
			sprArrow.SetActive(false);
			
			Destroy(msgItem.gameObject.GetComponent<UIButtonTween>());
			
			GameObject tweenSpr=Utility.FindGameObject(msgItem.gameObject, "Tween");
			tweenSpr.SetActive(false);
		}
		else{	
			
			// For all remaining types an unopened message keeps OK at half alpha with its collider
			// off; ListItemClicked re-enables it the first time the row is clicked.
			if(!isOpened){
				Utility.FindGameObject(okItem,"Background").GetComponent<UISprite>().alpha=0.5f;
				okItem.GetComponent<BoxCollider>().enabled=false;
			}
			if(isClipItem){
				
				GameObject btnTweenOk=Utility.FindGameObject(msgItem.gameObject,"BtnTweenOk");
				btnMsg=btnTweenOk.GetComponent<UIButtonMessage>();	
				btnMsg.target=this.gameObject;
				btnMsg.functionName="ItemTweenOkClicked";
				
				GameObject tweenSpr=Utility.FindGameObject(msgItem.gameObject, "Tween"); 
				GameObject tweenSprIcon=Utility.FindGameObject(tweenSpr, "SprItem");
				
				// The gift item is rebuilt from the message info string split on '^', and its icon
				// and name are shown inside the expanding part.
				XmlData.XmlItem itemData=SaveManager.ReturnStringToItemData(info,'^');
				
				CreateItemIcon(itemData, tweenSpr, tweenSprIcon);
				
				Utility.FindGameObject(msgItem.gameObject, "LblItemName").GetComponent<UISysFontLabel>().Text=Xmls.Instance.GetItemName(itemData);
				Utility.FindGameObject(msgItem.gameObject, "LblItemName").GetComponent<UISysFontLabel>().MakePixelPerfect();;
			}
			
			// The expanding part starts hidden along with all its children.
			Utility.FindGameObject(msgItem.gameObject, "Tween").SetActiveRecursively(false);	
		}
	}
	
	/// <summary>
	/// Creates an item icon under parent at the local position of center. The icon's own UIPanel
	/// and UIButtonMessage components are removed.
	/// </summary>
	public void CreateItemIcon(XmlData.XmlItem idata,GameObject parent, GameObject center){
		GameObject objInst;
		objInst= Instantiate(Utility.GetTownPrefab("Item/ItemIcon"), Vector3.zero, Quaternion.identity)as GameObject;
		Transform item = objInst.transform;
		item.transform.parent=parent.transform;
		item.localPosition=center.transform.localPosition;
		item.localScale=new Vector3(1,1,1);
		Destroy(item.GetComponent("UIPanel"));
		Destroy(item.GetComponent("UIButtonMessage"));
		
	}
	
	void CloseClicked(){
		
		// The new-message flag is recomputed: it becomes true if at least one message is still
		// unopened.
		UserData.Instance.IsNewMessage=false;
		for(int i=0; i<UserData.Instance.messages.Count;i++)
		{
			if(!UserData.Instance.messages[i].isOpened)
			{
				UserData.Instance.IsNewMessage=true;
				break;
			}
		}

		mapUIMgr.ResetMessageNewMark();

		// Unity delays Destroy until the end of the frame, so the lines after it still run on this
		// object.
		Destroy(this.gameObject);
		mapUIMgr.SetMapUIMod(MapUIManager.MapUIMod.MainMenu);
		MapManager.isMapTouchActive=true;
		mapMgr.SetMapBlurEffect(false);

		// Messages are saved only when the list is not empty.
		if(UserData.Instance.messages.Count>0)
		{
			SaveManager.SaveMessages(false);
		}
	}
	
	/// <summary>
	/// The sender is a row whose name is its message index.
	/// </summary>
	void ListItemClicked(GameObject sender){
		int index=int.Parse(sender.name);
		
		Debug.Log("ListItemClicked : " +index);
		
		UISprite mark;
		// Each click swaps the arrow between its open and closed sprites.
		mark=Utility.FindGameObject(sender,"SprArrow").GetComponent<UISprite>();
		if(mark.spriteName=="ui_message_tap_open"){
			mark.spriteName="ui_message_tap_close";
		}else{
			mark.spriteName="ui_message_tap_open";
		}
		
		string szInfo=UserData.Instance.messages[index].info;
		string[] szInfoList=szInfo.Split('^');
		bool isClipItem=false;
		if(szInfoList!=null){
			if(szInfoList.Length>3){
				isClipItem=true;
			}
		}
		
		GameObject okBtn=Utility.FindGameObject(sender, "BtnOk"); 
		
		// A disabled OK collider marks a message that has not been opened yet. The first click
		// enables OK and hides the new mark. It then writes back a record that copies every field
		// of the message but sets isOpened to true.
		if(!okBtn.GetComponent<BoxCollider>().enabled)
		{
			okBtn.GetComponent<BoxCollider>().enabled=true;
			Utility.FindGameObject(okBtn,"Background").GetComponent<UISprite>().alpha=1.0f;

			GameObject newMark=Utility.FindGameObject(sender,"SprNewIcon"); 
			newMark.SetActive(false);

			NetData.MsgData msgData=new NetData.MsgData();
			msgData.msgType=UserData.Instance.messages[index].msgType;
			msgData.senderID=UserData.Instance.messages[index].senderID;
			msgData.senderCode=UserData.Instance.messages[index].senderCode;
			msgData.message=UserData.Instance.messages[index].message;
			msgData.info=UserData.Instance.messages[index].info;
			msgData.sendDate=UserData.Instance.messages[index].sendDate;
			msgData.isApply=UserData.Instance.messages[index].isApply;
			msgData.isOpened=true;
			UserData.Instance.messages[index]=msgData;
		}
		
		// For gift items the expanded card is filled in: the item sprite, a frame chosen by rarity
		// (Normal hides the initial badge, Magic, and any other rarity uses the rare frames), and
		// the level label.
		if(isClipItem){
			XmlData.XmlItem item=SaveManager.ReturnStringToItemData(UserData.Instance.messages[index].info,'^');
			GameObject spriteIcon = Utility.FindGameObject(sender, CARD_OBJ_ICON); 
			mark=spriteIcon.GetComponent<UISprite>();
			mark.spriteName=item.spriteName;
			mark.MakePixelPerfect();
				
			GameObject initialGo = Utility.FindGameObject(sender, CARD_OBJ_INITIAL);
			GameObject outlineGo = Utility.FindGameObject(sender, CARD_OBJ_OUTLINE);

			if (item.itemRare == HeroItemRare.Normal)
			{
				initialGo.SetActive(false);
				mark = outlineGo.GetComponent<UISprite>();
				mark.spriteName = "ui_shop_item_iconbox_nomal";
				mark.MakePixelPerfect();
			}
			else if (item.itemRare == HeroItemRare.Magic)
			{
				mark = initialGo.GetComponent<UISprite>();
				mark.spriteName = "ui_shop_item_iconbox_magicicon";
				mark.MakePixelPerfect();
				mark = outlineGo.GetComponent<UISprite>();
				mark.spriteName = "ui_shop_item_iconbox_magic";
				mark.MakePixelPerfect();
			}
			else
			{
				mark = initialGo.GetComponent<UISprite>();
				mark.spriteName = "ui_shop_item_iconbox_rareicon";
				mark.MakePixelPerfect();
				mark = outlineGo.GetComponent<UISprite>();
				mark.spriteName = "ui_shop_item_iconbox_rare";
				mark.MakePixelPerfect();
			}

			GameObject spriteLevel = Utility.FindGameObject(sender.gameObject, CARD_OBJ_ITEMLV);
			UISysFontLabel itemLabel = spriteLevel.GetComponent<UISysFontLabel>();
			// Level 0 shows a backtick character; level 3 shows "+3".
			if (item.itemLevel == 0)
			{
				itemLabel.Text = "`";
			}
			else
			{
				itemLabel.Text = "+" + item.itemLevel;
			}
			itemLabel.MakePixelPerfect();
	
		}
	}
		
	/// <summary>
	/// The OK button is a direct child of its row, so the row index is read from the parent's name.
	/// </summary>
	void ButtonOkClicked(GameObject sender){
		int index=int.Parse(sender.transform.parent.name);
		RequestRecieveItem(index);
	}
	/// <summary>
	/// Applies what a message grants. The first '^' field "gift" keeps the message from being a
	/// gift item even when there are more than three fields.
	/// </summary>
	void RequestRecieveItem(int index){
		string szInfo=UserData.Instance.messages[index].info;
		string[] szInfoList=szInfo.Split('^');
		bool isClipItem=false;
		if(szInfoList!=null){
			if(szInfoList[0]=="gift"){
			}else if(szInfoList.Length>3){
				isClipItem=true;
			}
		}
		
		// Gift items are not added here: the index is remembered and a save request is sent, and
		// SetRecieveItemMessage finishes the job using selectedMsgIdx.
		if(isClipItem){
			selectedMsgIdx=index;
			SetItemMsgNetSave();
		}else if(UserData.Instance.messages[index].msgType=="7"){
			// Potions rise by one only below 999. At 999 or more an alert is shown and none is
			// added, but the message is removed either way.
			if(UserData.Instance.getUserPotion() < 999)
			{
				UserData.Instance.setUserPotion(UserData.Instance.getUserPotion()+1);
				Strings.ShowPopupAlertMsg(this.gameObject, MsgId.MsgAddPotion);
			}
			else
			{
				Strings.ShowPopupAlertMsg(this.gameObject, MsgId.MsgAlertMaxPotion);
			}
			RemoveMessage(index);
		}else if(UserData.Instance.messages[index].msgType=="100"){
			// Field 1 chooses the currency and field 2 the amount. Stars are capped at 10000 and
			// gold at 1000000, so info "x^2^2500000" adds 1000000 gold. The updated user data is
			// then sent before the message is removed.
			if(szInfoList[1]=="1"){
				int total = int.Parse(szInfoList[2]);				
				if (total > 10000) total = 10000;
				
				UserData.Instance.UserStarChange(total);
			}else if(szInfoList[1]=="2"){
				int total = int.Parse(szInfoList[2]);				
				if (total > 1000000) total = 1000000;
				
				UserData.Instance.UserGoldChange(total);
			}
			string szSaveUserData= SaveManager.GetSaveNetUserData();
			NetworkManager.CMD006(
				AppGlobals.USER_FACE_URL,
				UserData.Instance.getUserLevel(),
				AppGlobals.USER_WIN,
				AppGlobals.USER_BATTLE,
				UserData.Instance.getUserGold(),
				UserData.Instance.getUserStar(),
				UserData.Instance.getUserPotion(),
				UserData.Instance.userSocial,
				AppGlobals.USER_COMMENT,
				szSaveUserData,
				NetworkManager.CODE_UPDATE006,
				null,
				string.Empty);
			RemoveMessage(index);
		}else if(UserData.Instance.messages[index].msgType=="1"){
			
			// A request from another user is checked against the friend list by sender code. If
			// the sender is already a friend the message is simply removed. Otherwise CMD012 is
			// sent with the index remembered in selectedMsgIdx.
			bool isAleadyClip=false;
			if(UserData.Instance.messages[index].senderID!=UserData.Instance.userName){
				for(int i=0;i<UserData.Instance.friendUsers.Count;i++){
					if(UserData.Instance.friendUsers[i].userCode==UserData.Instance.messages[index].senderCode)				{
						isAleadyClip=true;
						break;
					}	
				}
			}
			if(!isAleadyClip){
				Debug.Log("MessageMenu->cmd012 root:id=" + UserData.Instance.messages[index].senderID);
				selectedMsgIdx=index;
				NetworkManager.CMD012(UserData.Instance.messages[index].senderID,NetworkManager.CODE_MSG_ADDFRIEND);
			} else {
				RemoveMessage(index);
			}
		}else{
			RemoveMessage(index);	
		}
	}
	/// <summary>
	/// Removing shifts every later message down by one index, so the list is saved and rebuilt to
	/// rename the rows to match.
	/// </summary>
	void RemoveMessage(int index){
		UserData.Instance.messages.RemoveAt(index);
			
		SaveManager.SaveMessages(false);
		InitScrollTable();
	}
	
	/// <summary>
	/// Removes the message stored in selectedMsgIdx and then clears the stored index.
	/// </summary>
	public void RemoveMessage(){
		RemoveMessage(selectedMsgIdx);
		selectedMsgIdx=-1;
	}
	
	/// <summary>
	/// Clears the pending index without removing anything.
	/// </summary>
	public void ResetMessageIndex(){
		selectedMsgIdx=-1;
	}
	
	public void OpenPopSelectAddFriend(){
		// The popup text argument is the user id of msgSelectedNetUser.
		sb.Remove(0, sb.Length);
		sb.Append(UserData.Instance.msgSelectedNetUser.userID);
		Strings.ShowPopupSelectMsg(this.gameObject, MsgId.MsgAskAddFriendDelMsg,sb);
	}
	
	/// <summary>
	/// Needs selectedMsgIdx to point at a gift message. The item type maps to a slot number: Weapon
	/// 0, Head 1, Armor 2, anything else 3. CMD010 sends the user data together with the item to
	/// add.
	/// </summary>
	public void SetItemMsgNetSave(){
		string szSaveUserData;
		string szSaveCharItemData;
		
		szSaveUserData= SaveManager.GetSaveNetUserData();
		
		XmlData.XmlItem itemData= SaveManager.ReturnStringToItemData(UserData.Instance.messages[selectedMsgIdx].info,'^');
		int itemKind=0;
		if(itemData.itemType==HeroItemType.Weapon){
			itemKind=0;
		}else if(itemData.itemType==HeroItemType.Head){
			itemKind=1;
		}else if(itemData.itemType==HeroItemType.Armor){
			itemKind=2;
		}else{
			itemKind=3;
		}
		
		szSaveCharItemData= SaveManager.GetSaveNetCharItemDataAdd(itemKind,itemData);
		
		NetworkManager.CMD010(
			AppGlobals.USER_FACE_URL,
			UserData.Instance.getUserLevel(),
			AppGlobals.USER_WIN,
			AppGlobals.USER_BATTLE,
			UserData.Instance.getUserGold(),
			UserData.Instance.getUserStar(),
			UserData.Instance.getUserPotion(),
			UserData.Instance.userSocial,
			AppGlobals.USER_COMMENT,
			szSaveUserData,
			szSaveCharItemData,
			NetworkManager.CODE_MSG_ITEM_ADD,
			null,
			string.Empty);
	}
	
	/// <summary>
	/// Completes a gift after the save: the item goes to the inventory list matching its type, with
	/// any other type going to accessories. The message is then removed and saved, the list is
	/// rebuilt, and the pending index is reset before the alert is shown.
	/// </summary>
	public void SetRecieveItemMessage(){
		XmlData.XmlItem itemData=SaveManager.ReturnStringToItemData(UserData.Instance.messages[selectedMsgIdx].info,'^') ;
		if(itemData.itemType==HeroItemType.Weapon){
			UserData.Instance.invenItemWeapon.Add(itemData);
		}else if(itemData.itemType==HeroItemType.Head){
			UserData.Instance.invenItemHead.Add(itemData);
		}else if(itemData.itemType==HeroItemType.Armor){
			UserData.Instance.invenItemArmor.Add(itemData);
		}else{
			UserData.Instance.invenItemAccessory.Add(itemData);
		}
	
		UserData.Instance.messages.RemoveAt(selectedMsgIdx);
		
		SaveManager.SaveMessages(false);
		
		InitScrollTable();
		
		selectedMsgIdx=-1;
		
		Strings.ShowPopupAlertMsg(this.gameObject, MsgId.MsgClipItemMsgRecieved);
		msgPop=null;
	}
	
	/// <summary>
	/// The reply button is a child of its row, so the parent's name gives the index. The popup is
	/// named "MainMessage", which is what the Escape handling in Update looks for.
	/// </summary>
	void ButtonReplyClicked(GameObject sender){
		int index=int.Parse(sender.transform.parent.name);
		msgPop = Instantiate(Utility.GetTownPrefab("Map/MainMessage")) as GameObject;
		msgPop.name="MainMessage";
		msgPop.GetComponent<MainMessage>().SetTargetUserID(UserData.Instance.messages[index].senderID);
		msgPop.GetComponent<MainMessage>().SetTargetUserCode(UserData.Instance.messages[index].senderCode);
		
		return;
	}
	
	/// <summary>
	/// The gift OK button sits two levels below its row, so the index comes from its grandparent's
	/// name.
	/// </summary>
	void ItemTweenOkClicked(GameObject sender){
		int index=int.Parse(sender.transform.parent.transform.parent.name);
		RequestRecieveItem(index);
	}

	public void OpenPopAlertNetError(){
		Strings.ShowPopupAlertMsg(this.gameObject, MsgId.MsgNetError);
	}
	public void OpenPopAlertNetErrorCode(string text){
		string[] str = new string[1];
		str[0] = text;
		Strings.ShowPopupAlertMsg(this.gameObject, MsgId.MsgNetErrorCode, str);
	}
	
	public void OpenPopRecieveMsgFail(){
		Strings.ShowPopupAlertMsg(this.gameObject, MsgId.MsgClipItemMsgRecieveFail);
	}
	
	public void OpenPopLoginQuitCmd010ItemAdd(){
		Strings.ShowPopupAlertMsg(this.gameObject, MsgId.MsgLoginQuitCmd010ItemAdd);
	}
	
	public void OpenPopLoginQuit(){
		Strings.ShowPopupAlertMsg(this.gameObject, MsgId.MsgLoginQuitCmd010ItemAdd);
	}
	
	/// <summary>
	/// Joins the '^' separated parts with line breaks, so "a^b^c" is shown as three lines.
	/// </summary>
	public void OpenAlertPopFreeMsg(string block_ment){
		string[] ment_list=block_ment.Split('^');
		sb.Remove(0,sb.Length);
		
		string ment="";
		if(ment_list.Length > 0)
		{
			ment = ment_list[0].ToString();
			
			for(int i=0; i<ment_list.Length-1; i++)
			{
				ment=ment+"\n"+ment_list[i+1].ToString();
			}
			sb.Append(ment);
		}
		else
		{
			sb.Append(block_ment);
		}
		Strings.ShowPopupAlertMsg(this.gameObject, MsgId.MsgFreeMsg, sb);
	}
	
	public void OpenPopAlertAddComplate(){
		// The new friend record starts with today's date as its last potion date and counts of 2,
		// 2 and 1. After it is added and saved, a count of 30 or more sends the 30-friend quest
		// action, and 50 or more sends both actions.
		UserData.Instance.msgSelectedNetUser.lastPotionDate=AppGlobals.GetTodayDate().Trim();
		
		NetData.UserData addFriend=UserData.Instance.CopyNetUserData(UserData.Instance.msgSelectedNetUser);
		addFriend.cureCount=2;
		addFriend.supportCount=2;
		addFriend.stealCount=1;
		UserData.Instance.friendUsers.Add(addFriend);
		
		SaveManager.SaveFriendDatas();
		
		if(UserData.Instance.friendUsers.Count >= 30)
		{
			QuestObserver.SendQuestAction( QuestObserver.QuestAction.QAS_FriendEA_30 );
		}
		
		if(UserData.Instance.friendUsers.Count >= 50)
		{
			QuestObserver.SendQuestAction( QuestObserver.QuestAction.QAS_FriendEA_50 );
		}
		
		Strings.ShowPopupAlertMsg(this.gameObject, MsgId.MsgFriendAddComplate);
	}
	
	/// <summary>
	/// For the add-friend question, a button tagged "0" sends CMD014; any other button removes the
	/// pending message. Either way the popup's third ancestor above its root object is destroyed.
	/// </summary>
	void PopupSelectBtnClicked(GameObject sender)
	{
		GameObject popup = sender.transform.parent.gameObject;
		PopupSelectManager popupMng = popup.GetComponent<PopupSelectManager>();
		
		if(popupMng.msgId == MsgId.MsgAskAddFriendDelMsg)
		{
			if(sender.tag == "0")
			{
				NetworkManager.CMD014(AppGlobals.FRIEND_TABLE_ID, UserData.Instance.msgSelectedNetUser.userCode, UserData.Instance.msgSelectedNetUser.hubUID, UserData.Instance.userName, NetworkManager.CODE_MSG_ADDFRIEND_END);
			}
			else {
				RemoveMessage();
			}
		}
		
		Destroy(popup.transform.parent.parent.parent.gameObject);
	}
	
	/// <summary>
	/// The two listed alert ids quit the application; any other alert just destroys its popup
	/// hierarchy.
	/// </summary>
	void PopupAlertBtnClicked(GameObject sender)
	{
		GameObject popup = sender.transform.parent.gameObject;
		PopupAlertManager popupMng = popup.GetComponent<PopupAlertManager>();
		
		if(popupMng.msgId == MsgId.MsgLoginQuitCmd010ItemAdd)
		{
			Application.Quit();
		}
		else if(popupMng.msgId ==MsgId.MsgFreeMsg)
		{
			Application.Quit();
		}
		else {
			Destroy(popup.transform.parent.parent.parent.gameObject);
		}
	}
}
