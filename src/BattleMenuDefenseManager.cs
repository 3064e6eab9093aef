/*
 * Builds the defense-log list of the battle menu and handles its buttons and popups. InitMsgs
 * turns each entry of UserData.Instance.btlMessages into a display record, and
 * SetDefenseViewResultList instantiates one scroll item per record. Each item's buttons are
 * renamed to the record's index so that click handlers can parse it back and look up msgs. The OK
 * button applies exp and gold directly when both are "0", and otherwise sends a CMD028 request.
 * The battle button opens a confirmation popup that fills selectedUser and sends CMD009. msgs and
 * btlMessages must keep the same order and length, because one index addresses both.
 */
using System.Collections.Generic;
using UnityEngine;

public class BattleMenuDefenseManager : MonoBehaviour
{
	/// <summary>
	/// Found in Awake; every rebuilt scroll is parented under it, so Awake must run before
	/// SetDefenseView.
	/// </summary>
	private GameObject panelDefenseResult;
	/// <summary>
	/// Holds the scroll currently shown; when it is not null, InitDefenseViewResultList destroys it
	/// before the next rebuild.
	/// </summary>
	private Transform panelDefenseResultScroll;
	private GameObject objDefenseResultScrollGrid;
	
	/// <summary>
	/// Rebuilt by InitMsgs in the same order as btlMessages after sorting; click handlers index it
	/// with the number parsed from a button name.
	/// </summary>
	private List<XmlData.BattleDefenseMsg> msgs;
	
	public BattleMenuManager battleMenuMgr;
	
	/// <summary>
	/// Reused buffer for OpenAlertPopFreeMsg; it is emptied before each use.
	/// </summary>
	private System.Text.StringBuilder sb = new System.Text.StringBuilder();
	
	// Use this for initialization
	void Awake()
	{
		this.panelDefenseResult = Utility.FindGameObject(this.gameObject, "ResultPanel");
	}
		
	// Use this for initialization
	void Start()
	{
	}
	
	// Update is called once per frame
	void Update()
	{
	}
	
	/// <summary>
	/// Drops the scene references and buffers, then asks Unity to unload unused assets and runs a
	/// garbage collection.
	/// </summary>
	void OnDestroy()
	{
		this.panelDefenseResult = null;
		this.panelDefenseResultScroll = null;
		this.objDefenseResultScrollGrid = null;
		this.battleMenuMgr = null;
		
		if ( this.msgs != null ) this.msgs.Clear();
		this.msgs = null;
		
		this.sb.Remove( 0, this.sb.Length );
		this.sb = null;
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}	
	
	/// <summary>
	/// Sorts btlMessages in place first so that msgs[i] and btlMessages[i] describe the same entry.
	/// Each info string is level^win^battle^flag^exp^gold, for example "12^5^9^0^150^300" gives
	/// level 12, win 5, battle 9, a success with exp "150" and gold "300". int.Parse throws if any
	/// of the first three fields is not a number.
	/// </summary>
	public void InitMsgs()
	{
		this.msgs = new List<XmlData.BattleDefenseMsg>();
		
		// 방어로그 날짜순 정렬
		UserData.Instance.BattleMessageSortByDate();
		
		for( int i = 0; i < UserData.Instance.btlMessages.Count ; i++ )
		{
			XmlData.BattleDefenseMsg msg = new XmlData.BattleDefenseMsg();
			
			Debug.Log( "--UserData.Instance.btlMessages[i].info=" + UserData.Instance.btlMessages[i].info );
			
			msg.sanderID = UserData.Instance.btlMessages[i].senderID;
			msg.sanderCode = UserData.Instance.btlMessages[i].senderCode;
			
			string[] contents = UserData.Instance.btlMessages[i].info.Split('^');
			
			msg.userLevel = int.Parse( contents[0] );
			msg.userWin = int.Parse( contents[1] );
			msg.userBattle = int.Parse( contents[2] );
			
			// Flag "0" is the success case, and only it reads the fifth and sixth fields. Any
			// other flag is a failure with a fixed reward text and exp and gold of "0", which
			// hides both values in the list and lets the OK button skip the network call.
			if( contents[3] == "0" )
			{
				msg.msg = msg.sanderID + StringText.Init(StringId.Str_NetMsgDefenseSuccess);
				msg.reward = string.Empty;
				msg.exp = contents[4];
				msg.gold = contents[5];
			}
			else
			{
				msg.msg = msg.sanderID + StringText.Init(StringId.Str_NetMsgDefenseFail);
				
				msg.reward = StringText.Init(StringId.Str_NetMsgNothing);
				msg.exp = "0";
				msg.gold = "0";
			}
			
			Debug.Log( "==" + UserData.Instance.btlMessages[i].sendDate );
			// Keeps characters 0-3, 5-6 and 8-9 of sendDate, joined by dots and dropping the
			// separators at positions 4 and 7. A sendDate shorter than 10 characters throws
			// ArgumentOutOfRangeException.
			msg.time = UserData.Instance.btlMessages[i].sendDate.Substring(0,4) + ".";
			msg.time = msg.time + UserData.Instance.btlMessages[i].sendDate.Substring(5,2) + ".";
			msg.time += UserData.Instance.btlMessages[i].sendDate.Substring(8,2);
			Debug.Log( "===" + msg.time );
			
			this.msgs.Add( msg );
			
		}
		
		Debug.Log( "msgs.length : " + this.msgs.Count );
		
	}
	
	/// <summary>
	/// Order matters: msgs must be rebuilt before the old scroll is destroyed and the new one is
	/// filled from it.
	/// </summary>
	public void SetDefenseView()
	{
		// 0. msg 리스트 형태로 변경
		this.InitMsgs();
		
		// 1. 메시지 설정
		this.InitDefenseViewResultList();
		this.SetDefenseViewResultList();
		
	}
	
	/// <summary>
	/// Instantiates a fresh scroll prefab under the result panel and adds one item per msgs entry
	/// to its Grid child, with all button clicks routed to this object.
	/// </summary>
	private void SetDefenseViewResultList()
	{	
		GameObject resultEmpty = Instantiate(Utility.GetTownPrefab("Battle/BattleDefenseResultScroll"), Vector3.zero, Quaternion.identity) as GameObject;
		this.panelDefenseResultScroll = resultEmpty.transform;
		this.panelDefenseResultScroll.parent = this.panelDefenseResult.transform;
		this.panelDefenseResultScroll.localPosition = new Vector3(0, 0, 0);
		this.panelDefenseResultScroll.localScale = new Vector3(1, 1, 1);
					
		this.objDefenseResultScrollGrid = Utility.FindGameObject( this.panelDefenseResultScroll.gameObject, "Grid" );
		
		int count = 0;
		foreach( XmlData.BattleDefenseMsg msg in this.msgs )
		{
			GameObject getItem = Instantiate(Utility.GetTownPrefab("Battle/BattleDefenseResultItem"), Vector3.zero, Quaternion.identity) as GameObject;
			Transform transformItem = getItem.transform;
			transformItem.transform.parent = this.objDefenseResultScrollGrid.transform;
			// Items are named 0, 1, 2 and so on in list order, matching their index in msgs.
			transformItem.name = "" + count;
			
			transformItem.localScale = transformItem.parent.localScale;
			transformItem.localPosition = Vector3.zero;
			
			if (transformItem.GetComponent<UIPanel>()!=null)
				Destroy(transformItem.GetComponent<UIPanel>());
			
			UIButtonMessage uMessage = transformItem.GetComponent<UIButtonMessage>();
			uMessage.target = this.gameObject;
			uMessage.functionName = "ScrollResultClicked";
			
			// 확인 버튼
			GameObject resultScrollBtnOK = Utility.FindGameObject(transformItem.gameObject, "ButtonOK");
			uMessage = resultScrollBtnOK.GetComponent<UIButtonMessage>();
			// The button's own name carries the index, because DefenseResultOKClicked parses
			// sender.name to find the record.
			resultScrollBtnOK.name = "" + count;
			uMessage.target = this.gameObject;
			uMessage.functionName = "DefenseResultOKClicked";
			
			// 전투 버튼
			GameObject resultScrollBtnBattle = Utility.FindGameObject(transformItem.gameObject, "ButtonBattle");
			uMessage = resultScrollBtnBattle.GetComponent<UIButtonMessage>();
			resultScrollBtnBattle.name = "" + count;
			uMessage.target = this.gameObject;
			uMessage.functionName = "DefenseResultBattleClicked";
			
			// 메시지
			Utility.FindGameObject(transformItem.gameObject, "LabelMsg").GetComponent<UISysFontLabel>().Text = msg.msg;
			Utility.FindGameObject(transformItem.gameObject, "LabelMsg").GetComponent<UISysFontLabel>().MakePixelPerfect();
			
			// 보상 아이템
			Utility.FindGameObject(transformItem.gameObject, "LabelBosangItem").GetComponent<UISysFontLabel>().Text = msg.reward;
			Utility.FindGameObject(transformItem.gameObject, "LabelBosangItem").GetComponent<UISysFontLabel>().MakePixelPerfect();
			
			// Only the exact string "0" hides the icon and value; any other value goes through
			// int.Parse and is shown with ReturnCommaNum.
			if (msg.exp=="0")
			{
				Utility.FindGameObject(transformItem.gameObject, "SprExp").SetActive(false);
				Utility.FindGameObject(transformItem.gameObject, "LabelExpValue").SetActive(false);
			}
			else
			{
				// 획득 경험치
				Utility.FindGameObject(transformItem.gameObject, "LabelExpValue").GetComponent<UISysFontLabel>().Text = Utility.ReturnCommaNum( int.Parse( msg.exp ));
				Utility.FindGameObject(transformItem.gameObject, "LabelExpValue").GetComponent<UISysFontLabel>().MakePixelPerfect();
			}
			if (msg.gold=="0")
			{
				Utility.FindGameObject(transformItem.gameObject, "SprGold").SetActive(false);
				Utility.FindGameObject(transformItem.gameObject, "LabelGoldValue").SetActive(false);
			}
			else
			{
				// 획득 코인
				Utility.FindGameObject(transformItem.gameObject, "LabelGoldValue").GetComponent<UISysFontLabel>().Text = Utility.ReturnCommaNum( int.Parse( msg.gold ));
				Utility.FindGameObject(transformItem.gameObject, "LabelGoldValue").GetComponent<UISysFontLabel>().MakePixelPerfect();
			}
			
			// 날짜
			Utility.FindGameObject(transformItem.gameObject, "LabelDate").GetComponent<UISysFontLabel>().Text = msg.time;
			Utility.FindGameObject(transformItem.gameObject, "LabelDate").GetComponent<UISysFontLabel>().MakePixelPerfect();
			
			count++;
		}
	}

	/// <summary>
	/// DestroyImmediate removes the old scroll at once, so its items are not still present when the
	/// new scroll is built in the same frame. On the first call nothing is shown yet, so it does
	/// nothing.
	/// </summary>
	private void InitDefenseViewResultList()
	{
		if( this.panelDefenseResultScroll != null )
		{
			DestroyImmediate( this.panelDefenseResultScroll.gameObject );
			this.panelDefenseResultScroll = null;
			this.objDefenseResultScrollGrid = null;
			Resources.UnloadUnusedAssets();
		}
	}
	
	private void ScrollResultClicked( GameObject sender )
	{
		Debug.Log( "ScrollResultClicked : " + sender.name );
	}	
	
	/// <summary>
	/// Stores the parsed index in selectedMsgIdx, because SetDefenseResultMessage and the CMD028
	/// retry popup read it later.
	/// </summary>
	private void DefenseResultOKClicked( GameObject sender )
	{
		Debug.Log("DefenseResultOKClicked : " + sender.name);	
		int count = int.Parse( sender.name );
		UserData.Instance.selectedMsgIdx = count;
		
		// With no exp and no gold there is nothing to report, so the entry is applied and removed
		// locally.
		if( this.msgs[count].exp == "0" && this.msgs[count].gold == "0" )
		{
			this.SetDefenseResultMessage( UserData.Instance.selectedMsgIdx );
		}
		else
		{
			Debug.Log( "DefenseMenu->cmd006 root" );
			int userExpTotal = (int)UserData.Instance.CheckUserExpChange( int.Parse( this.msgs[count].exp ), true);
			int userExpNext = (int)UserData.Instance.CheckUserExpChange( int.Parse( this.msgs[count].exp ), false);
			// Sends the gold before, the gain and the sum after; for example 1000 current gold and
			// a gain of 300 send 1000, 300 and 1300, along with the exp totals computed just
			// above.
			NetworkManager.CMD028( AppGlobals.HUB_USER_ID, userExpTotal, userExpNext, NetworkManager.ACT_ID_DEFMSG_RECIEVE, NetLog.Init(NetLogId.DefMsgRecieve), 0, string.Empty, NetworkManager.ASSET_GOLD, NetLog.Init(NetLogId.Gold), UserData.Instance.getUserGold(), int.Parse( this.msgs[count].gold ), ( UserData.Instance.getUserGold() + int.Parse( this.msgs[count].gold )), NetworkManager.CODE_DEFMSG_RESULT, null, string.Empty);
		
		}
	}
	
	/// <summary>
	/// Applies the nonzero exp and gold, then removes the entry at the same index from both msgs
	/// and btlMessages so they stay aligned. It saves the messages and rebuilds the list, which
	/// renumbers the remaining buttons from 0.
	/// </summary>
	public void SetDefenseResultMessage( int index )
	{
		if( this.msgs[index].exp != "0" )
			UserData.Instance.UserExpChange( int.Parse( this.msgs[index].exp ));
		if( this.msgs[index].gold != "0" )
			UserData.Instance.UserGoldChange( int.Parse( this.msgs[index].gold ));
		
		this.msgs.RemoveAt( index );
		UserData.Instance.btlMessages.RemoveAt( index );
		
		SaveManager.SaveMessages(true);
		
		this.InitDefenseViewResultList();
		this.SetDefenseViewResultList();
	}
	
	/// <summary>
	/// Only records the index and asks for confirmation; PopupSelectBtnClicked acts on the answer.
	/// </summary>
	private void DefenseResultBattleClicked( GameObject sender )
	{
		Debug.Log("DefenseResultBattleClicked : " + sender.name);	
		int count = int.Parse( sender.name );
		UserData.Instance.selectedMsgIdx = count;
		
		Strings.ShowPopupSelectMsg(this.gameObject, MsgId.MsgBattleDefenseMsgBattle);
	}
	
	/// <summary>
	/// Fills the three defense-hero slots from friendHeroes marked for attack, using each hero's
	/// useSlot 0-2 as the array index, so a later hero with the same slot replaces an earlier one.
	/// If all three slots stay empty, a hero from CreateHero(2,0) is put in slot 0. Soldiers with
	/// any usedType other than NONE fill the bot slots the same way, and then the battle menu
	/// starts the battle setup.
	/// </summary>
	public void SetSelectedFriendCharactersToAttack()
	{
		UserData.Instance.selectedUser.usedDefenseHeroes = new CharacterData[3];
		for( int i = 0; i < UserData.Instance.friendHeroes.Count ; i++)
		{
			if (UserData.Instance.friendHeroes[i].usedType == CodeDefine.BTLPOS_ATTACK && UserData.Instance.friendHeroes[i].useSlot >= 0 && UserData.Instance.friendHeroes[i].useSlot <=2)
			{
				UserData.Instance.selectedUser.usedDefenseHeroes[UserData.Instance.friendHeroes[i].useSlot] = UserData.Instance.friendHeroes[i];
			}
		}
		
		int countNull = 0;
		for( int i = 0; i < UserData.Instance.selectedUser.usedDefenseHeroes.Length; i++)
		{
			if (UserData.Instance.selectedUser.usedDefenseHeroes[i] == null)
			{
				countNull++;
			}
		}
		
		if (countNull>=3)
		{
			Debug.Log("set enemy:base hero");
			CharacterData hero = CharacterData.CreateHero(2,0);
			hero.usedType = CodeDefine.BTLPOS_ATTACK;
			hero.useSlot = 0;
			UserData.Instance.selectedUser.usedDefenseHeroes[0] = hero;
		}
		
		UserData.Instance.selectedUser.usedDefenseBots = new CharacterData[3];
		for( int i = 0; i < UserData.Instance.friendSoldiers.Count ; i++)
		{
			if (UserData.Instance.friendSoldiers[i].usedType != CodeDefine.BTLPOS_NONE && UserData.Instance.friendSoldiers[i].useSlot >= 0 && UserData.Instance.friendSoldiers[i].useSlot <=2)
			{
				UserData.Instance.selectedUser.usedDefenseBots[UserData.Instance.friendSoldiers[i].useSlot] = UserData.Instance.friendSoldiers[i];
			}
		}
					
		this.battleMenuMgr.BattleReadyFromDefenseMsg();
	}
	
	public void OpenPopAlertNetError()
	{
		Strings.ShowPopupAlertMsg(this.gameObject, MsgId.MsgNetError);	
	}
	
	/// <summary>
	/// The popup takes replacement values as an array, so the single text is wrapped in a
	/// one-element array.
	/// </summary>
	public void OpenPopAlertNetErrorCode( string text )
	{
		string[] change = new string[1]; 
		change[0] = text;
		Strings.ShowPopupAlertMsg(this.gameObject, MsgId.MsgNetErrorCode, change);	
	}
	
	public void OpenPopSelectNetErrorCmd006CheckDef()
	{
		Strings.ShowPopupSelectMsg(this.gameObject, MsgId.MsgNetErrorCmd006CheckDef);
	}
	
	public void OpenPopLoginQuitBattleMenuDef()
	{
		Strings.ShowPopupAlertMsg(this.gameObject, MsgId.MsgLoginQuitBattleMenuDef);
	}
	
	public void OpenPopSelectNetErrorCmd028CheckDef()
	{
		Strings.ShowPopupSelectMsg(this.gameObject, MsgId.MsgNetErrorCmd028CheckDef);
	}
		
	public void OpenPopSelectNetErrorCmd022BtlList()
	{
		Strings.ShowPopupSelectMsg(this.gameObject, MsgId.MsgNetErrorCmd022BtlList);
	}
	
	public void OpenPopSelectNothingDefLog()
	{
		Strings.ShowPopupAlertMsg(this.gameObject, MsgId.MsgNothingDefLog);
	}
	
	/// <summary>
	/// Turns each '^' in the message into a line break, so "a^b^c" is shown as three lines.
	/// </summary>
	public void OpenAlertPopFreeMsg( string block_ment )
	{
		string[] contents = block_ment.Split('^');
		this.sb.Remove( 0, this.sb.Length );
		string msg = string.Empty;
		if( contents.Length > 0 )
		{
			msg = contents[0].ToString();
			for( int i = 0; i < ( contents.Length -1) ; i++ )
				msg = msg + "\n" + contents[i+1].ToString();
			
			this.sb.Append( msg );
		}
		else
		{
			this.sb.Append( block_ment );
		}
		
		Strings.ShowPopupAlertMsg(this.gameObject, MsgId.MsgFreeMsg, this.sb);
	}
	
	/// <summary>
	/// The popup's manager sits on the parent of the pressed button. A tag of "0" is the confirming
	/// choice in every branch, and the msgId of the popup picks which action runs.
	/// </summary>
	public void PopupSelectBtnClicked( GameObject sender )
	{
		GameObject uiRoot = sender.transform.parent.gameObject;
		PopupSelectManager popSelect = uiRoot.GetComponent<PopupSelectManager>();
		
		if (popSelect.msgId == MsgId.MsgBattleDefenseMsgBattle)
		{
			if ( sender.tag == "0")
			{
				Debug.Log("DefenceMenu->cmd009->AttackMenu :root");
				UserData.Instance.selectedUser = new XmlData.BattleFriend();
			
				UserData.Instance.selectedUser.userCode = this.msgs[UserData.Instance.selectedMsgIdx].sanderCode;
				UserData.Instance.selectedUser.level = this.msgs[UserData.Instance.selectedMsgIdx].userLevel;
				UserData.Instance.selectedUser.name = this.msgs[UserData.Instance.selectedMsgIdx].sanderID;
				UserData.Instance.selectedUser.win = this.msgs[UserData.Instance.selectedMsgIdx].userWin;
				// Losses are derived as battles minus wins, for example 9 battles and 5 wins give
				// 4. Both score and rank also take the battle count.
				UserData.Instance.selectedUser.lose = this.msgs[UserData.Instance.selectedMsgIdx].userBattle - this.msgs[UserData.Instance.selectedMsgIdx].userWin;
				UserData.Instance.selectedUser.score = this.msgs[UserData.Instance.selectedMsgIdx].userBattle;
				UserData.Instance.selectedUser.rank = this.msgs[UserData.Instance.selectedMsgIdx].userBattle;
				UserData.Instance.isBattleRoot = true;
				UserData.Instance.btlTargetUserCode = this.msgs[UserData.Instance.selectedMsgIdx].sanderCode;
				// Sends the sender's user code, the same value stored in btlTargetUserCode just
				// above.
				NetworkManager.CMD009( msgs[UserData.Instance.selectedMsgIdx].sanderCode, "battle" );
			}
		}
		else if( popSelect.msgId == MsgId.MsgNetErrorCmd006CheckDef )
		{
			if ( sender.tag == "0")
			{
				// Retries CMD006 with the user's current profile values and saved data.
				string exInfo = SaveManager.GetSaveNetUserData();
				NetworkManager.CMD006(AppGlobals.USER_FACE_URL, UserData.Instance.getUserLevel(), AppGlobals.USER_WIN, AppGlobals.USER_BATTLE, UserData.Instance.getUserGold(), UserData.Instance.getUserStar(), UserData.Instance.getUserPotion(), UserData.Instance.userSocial, AppGlobals.USER_COMMENT , exInfo, NetworkManager.CODE_DEFMSG_RESULT, null, string.Empty);		
			}
			// 재접속 요청 -> 일단 앱을 종료
			else{
				// Any other answer quits the app and returns before the popup cleanup below.
				Application.Quit();
				return;
			}
		}
		else if( popSelect.msgId == MsgId.MsgNetErrorCmd028CheckDef )
		{
			if ( sender.tag == "0")
			{
				// Repeats the CMD028 request from DefenseResultOKClicked for the entry at
				// selectedMsgIdx.
				int userExpTotal = (int)UserData.Instance.CheckUserExpChange( int.Parse( this.msgs[UserData.Instance.selectedMsgIdx].exp ), true);
				int userExpNext = (int)UserData.Instance.CheckUserExpChange( int.Parse( this.msgs[UserData.Instance.selectedMsgIdx].exp ), false);
				NetworkManager.CMD028( AppGlobals.HUB_USER_ID, userExpTotal, userExpNext, NetworkManager.ACT_ID_DEFMSG_RECIEVE, NetLog.Init(NetLogId.DefMsgRecieve), 0, string.Empty, NetworkManager.ASSET_GOLD, NetLog.Init(NetLogId.Gold), UserData.Instance.getUserGold(), int.Parse( this.msgs[UserData.Instance.selectedMsgIdx].gold ), ( UserData.Instance.getUserGold() + int.Parse( this.msgs[UserData.Instance.selectedMsgIdx].gold )), NetworkManager.CODE_DEFMSG_RESULT, null, string.Empty);	
			}
			// 재접속 요청 -> 일단 앱을 종료
			else{
				Application.Quit();
				return;
			}
		}
		else if( popSelect.msgId == MsgId.MsgNetErrorCmd022BtlList )
		{
			if ( sender.tag == "0")
			{
				NetworkManager.CMD022();
			}
		}
		
		// Reached for every answer that does not quit, including a declined battle or a declined
		// CMD022 retry, so the popup is always closed.
		DestroyImmediate(popSelect.uiRoot);
		popSelect.uiRoot = null;
		Resources.UnloadUnusedAssets();
	}
	
	/// <summary>
	/// Plays the button sound first. Both the login-quit alert and the free-message alert end the
	/// app; any other alert is just closed.
	/// </summary>
	public void PopupAlertBtnClicked( GameObject sender )
	{
		GameObject uiRoot = sender.transform.parent.gameObject;
		PopupAlertManager popAlert = uiRoot.GetComponent<PopupAlertManager>();
		
		this.battleMenuMgr.mapUIMgr.PlaySound( MapSound.EFT_016_BUTTON );
		
		if (popAlert.msgId == MsgId.MsgLoginQuitBattleMenuDef)
		{
			Application.Quit();
			return;
		}
		else if( popAlert.msgId == MsgId.MsgFreeMsg )
		{
			Application.Quit();
			return;
		}
		
		DestroyImmediate(popAlert.uiRoot);
		popAlert.uiRoot = null;
		Resources.UnloadUnusedAssets();
		
	}
}
