/*
 * Runs the social menu. Awake finds its panels and binds each button to a handler in this class by
 * name, and Start asks for the current friend page. Public methods such as InitFriendList,
 * AddFriend, OpenOtherUserInfo and OpenPopSuccessSendPotion build the rows or show results. Each
 * row is named with its index into UserData.Instance.friendUsers, or into searchUsers in search
 * view, and the click handlers parse that name back into an index. The UserData singleton holds
 * the shared state: the selected index and user, the random-user pool, and the isRandomUserPop
 * flag that Update consumes. Destroying this object closes the menu and returns the map to its
 * main menu.
 */
using System;
using UnityEngine;

public class SocialMenu : MonoBehaviour
{
	//TopBasePanel
	private GameObject panelBaseTop;
	//閉じるボタン用
	private GameObject btnClose;
	//戻るボタン用
	private GameObject btnBack;

	//前面内容
	//BasePanel
	private GameObject panelBase;
	//フレンド一覧用Panelオブジェクト格納用
	private Transform panelBaseList;
	//フレンド一覧用PanelOオブジェクト格納用
	private GameObject panelList;
	//フレンド一覧用Grid
	private GameObject listGrid;
	//もっと見るボタン用
	private GameObject btnMoreList;
	//内容
	private GameObject panelContent;
	//ID指名・検索
	private GameObject panelContentSearch;
	private GameObject inputID;
	private GameObject btnIDSearch;

	//MapManager
	public MapManager mapMgr;
	public MapUIManager mapUIMgr;
	//選択中のお気に入りチェックボックス保持用
	private GameObject selectedCboxFavorite;
	/// <summary>
	/// When true, list clicks read searchUsers instead of friendUsers, and Close rebuilds the
	/// friend list instead of closing the menu. BackClicked sets it back to false.
	/// </summary>
	public bool isSearchView = false;

	/// <summary>
	/// Friend count saved when More is pressed. If the next InitFriendList finds the same count,
	/// the last-page alert is shown. Start resets it to 0, and since the alert also needs more than
	/// 0 friends, the first load never shows it.
	/// </summary>
	private int memoListCount = 0;
	/// <summary>
	/// List index of the friend whose potion button was pressed last. SendPotion and
	/// OpenPopSuccessSendPotion read it, so PotionButtonClicked must run before them. It holds -1
	/// until then.
	/// </summary>
	private int potionIndex =-1;

	void OnDestroy()
	{
		//TopBasePanel
		panelBaseTop = null;
		//閉じるボタン用
		btnClose = null;
		//戻るボタン用
		btnBack = null;
		//前面内容
		//BasePanel
		panelBase = null;
		//フレンド一覧用Panelオブジェクト格納用
		panelBaseList = null;
		panelList = null;
		listGrid = null;
		//もっと見るボタン用
		btnMoreList = null;
	
		//内容
		panelContent = null;
		//ID指名・検索
		panelContentSearch = null;
		inputID = null;
		btnIDSearch = null;

		//MapManager
		mapMgr = null;
		mapUIMgr = null;
		//選択中のお気に入りチェックボックス保持用
		selectedCboxFavorite = null;

		// After the references are dropped, unused assets are unloaded and a collection is forced,
		// so the menu's objects and textures can be freed.
		Resources.UnloadUnusedAssets();
		System.GC.Collect();		
	}

	void Awake()
	{
		// Both managers are found by exact scene object name. If either object is missing, Find
		// returns null and GetComponent throws here.
		mapMgr = GameObject.Find ("Map Manager").GetComponent<MapManager> ();
		mapUIMgr = GameObject.Find ("Map Main UI").GetComponent<MapUIManager> ();

		//TopBasePanel
		panelBaseTop = Utility.FindGameObject(this.gameObject, "BaseTopPanel");

		//閉じるボタン用
		btnClose = Utility.FindGameObject(panelBaseTop, "BtnClose");
		btnBack = Utility.FindGameObject(panelBaseTop, "BtnBack");

		//前面内容
		//BasePanel
		panelBase = Utility.FindGameObject(this.gameObject, "BasePanel");
		btnMoreList = Utility.FindGameObject(panelBaseTop, "BtnMoreList");
		//内容
		panelContent = Utility.FindGameObject(this.gameObject, "ContentPanel");
		panelContentSearch = Utility.FindGameObject(panelContent, "SearchPanel");
		inputID = Utility.FindGameObject(panelContentSearch, "InputID");
		btnIDSearch = Utility.FindGameObject(panelContentSearch, "BtnSearch");

		//Delegate追加
		//閉じるボタン用
		UIButtonMessage uiBtnMsg = btnClose.GetComponent<UIButtonMessage>();
		// UIButtonMessage calls the method whose name is in functionName on target. Every string
		// here must therefore match a method of this class exactly, and renaming a handler unbinds
		// its button without any error.
		uiBtnMsg.target = this.gameObject;
		uiBtnMsg.functionName = "CloseClicked";

		//戻るボタン用
		uiBtnMsg = btnBack.GetComponent<UIButtonMessage>();
		uiBtnMsg.target = this.gameObject;
		uiBtnMsg.functionName = "BackClicked";

		//前面内容
		//ランダム指名
		GameObject btnTab0 = Utility.FindGameObject(panelBaseTop, "BtnRandomUser");
		uiBtnMsg = btnTab0.GetComponent<UIButtonMessage>();
		uiBtnMsg.target = this.gameObject;
		uiBtnMsg.functionName = "RquestRandomUser";
		//ID指名・検索Tabクリック用
		GameObject btnTab1 = Utility.FindGameObject(panelBaseTop, "BtnSearch");
		uiBtnMsg = btnTab1.GetComponent<UIButtonMessage>();
		uiBtnMsg.target = this.gameObject;
		uiBtnMsg.functionName = "Tab1SearchClicked";

		//もっと見るボタン用
		btnMoreList = Utility.FindGameObject(panelBaseTop, "BtnMoreList");
		uiBtnMsg = btnMoreList.GetComponent<UIButtonMessage>();
		uiBtnMsg.target = this.gameObject;
		uiBtnMsg.functionName = "MoreListClicked";

		//ID指名・検索 内容
		//InputID UIInput Event Reciever
		UIInput uiInput = inputID.GetComponent<UIInput>();
		// Submitting the input only calls InputNameSubmit, which logs the text. The search runs
		// from the search button.
		uiInput.eventReceiver = this.gameObject;
		uiInput.functionName 	= "InputNameSubmit";
		//ID完全一致検索ボタン
		uiBtnMsg = btnIDSearch.GetComponent<UIButtonMessage>();
		uiBtnMsg.target = this.gameObject;
		uiBtnMsg.functionName = "IDSearchClicked";

		//ID指名・検索
		panelContentSearch.SetActive(false);
		btnClose.SetActive(true);
		btnBack.SetActive(false);
	}

	void Start()
	{
		memoListCount = 0;

		// Only sends the request. Nothing is built here; InitFriendList later builds the rows from
		// UserData.Instance.friendUsers.
		RequestFriendList();
	}

	public void RequestFriendList()
	{
		//現在のフレンド一覧ページを要求
		NetworkManager.CMD015(AppGlobals.FRIEND_TABLE_ID,UserData.Instance.friendPageIndex,"social");
	}

	void Update()
	{
		//カードゲットのポップアップが閉じたときにユーザーデータをもっている場合はランダムユーザー詳細ポップアップを開く
		if(UserData.Instance.isRandomUserPop)
		{
			// The flag is cleared before use, so each request opens one popup. RquestRandomUser
			// sets the flag when the pool already holds users.
			UserData.Instance.isRandomUserPop = false;
			if(UserData.Instance.randomUsers.Count>0)
			{
				// Range with int arguments excludes the maximum, so 3 pooled users give an index
				// of 0, 1 or 2. The chosen user is then removed, so repeated requests show
				// different users until the pool is empty and a new batch is requested.
				int randomIndex = UnityEngine.Random.Range(0,UserData.Instance.randomUsers.Count);
				UserData.Instance.selectedNetUser = UserData.Instance.randomUsers[randomIndex];
				UserData.Instance.randomUsers.RemoveAt(randomIndex);
				OpenOtherUserInfo(false);
			}
		}

		//通信中は受け付けない
		if(!NetworkManager.CheckNet() && !NetLoad.isNetLoad && Input.GetKeyDown(KeyCode.Escape))
		{
			// Escape is handled only when no network call or loading screen is active. It closes
			// the topmost thing in this order: an alert as if OK were pressed, a select dialog as
			// Cancel, nothing while a reward, friend info, message or shop screen is open, then
			// the search panel through Back, and finally the menu through Close.
			if(GameObject.Find("PopupAlert(Clone)") != null)
			{
				GameObject btnOk = Utility.FindGameObject(GameObject.Find("PopupAlert(Clone)"), "BtnOk");
				PopupAlertBtnClicked(btnOk);
			}
			else if(GameObject.Find("PopupSelect(Clone)") != null)
			{
				GameObject btnCancel = Utility.FindGameObject(GameObject.Find("PopupSelect(Clone)"), "BtnCancel");
				PopupSelectBtnClicked(btnCancel);
			}
			else if(GameObject.Find("MainReward") != null)
			{
				//noting
			}
			else if(GameObject.Find("MainFriendInfo") != null)
			{
				//noting
			}
			else if(GameObject.Find("MainMessage") != null)
			{
				//noting
			}
			else if(GameObject.Find("ShopMenu") != null)
			{
				
			}
			else if(panelContentSearch.active)
			{
				BackClicked();
			}
			else
			{
				CloseClicked();
			}
		}
	}

	//=================================================================================== sub procedure
	//Scrollプレートを削除
	private void ClearScroll()
	{
		if(panelBaseList != null)
		{
			// Destroying the list root also destroys every row under the grid. The null check
			// makes a second call do nothing.
			Destroy(panelBaseList.gameObject);
			panelBaseList = null;
			panelList = null;
			listGrid = null;
		}
	}
	//フレンド一覧
	public void InitFriendList()
	{
		// The list is rebuilt from scratch: any previous list panel is destroyed before a new one
		// is created under BasePanel.
		ClearScroll();

		panelBaseList = (Instantiate(Utility.GetTownPrefab("Social/SocialMenuListPanel"), Vector3.zero, Quaternion.identity) as GameObject).transform;
		//位置などの初期化
		panelBaseList.parent = panelBase.transform;
		panelBaseList.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
		panelBaseList.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		
		panelList = Utility.FindGameObject(panelBaseList.gameObject,"ListPanel");
		listGrid = Utility.FindGameObject(panelList, "Grid");

		// Read once, so every row compares lastPotionDate against the same date.
		string todayDate = AppGlobals.GetTodayDate ();

		for (int i = 0; i < UserData.Instance.friendUsers.Count; i++)
		{	
			//ListItemリストに追加
			GameObject friendItem = (Instantiate(Utility.GetTownPrefab("Social/SocialMenuListItem"), Vector3.zero, Quaternion.identity) as GameObject);

			Transform friendItemTr = friendItem.transform;
			friendItemTr.transform.parent = listGrid.transform;
			friendItemTr.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
			friendItemTr.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			// The row name is the row's index in friendUsers. GetNetUserData, PotionButtonClicked
			// and OpenPopSuccessSendPotion parse or search for this name, so rows must keep list
			// order.
			friendItemTr.name = ""+i;

			//アイテム側のUIPanelは削除する
			if(friendItemTr.GetComponent<UIPanel>() != null)
			{
				// The row prefab's own UIPanel is removed, so its widgets fall under the list
				// panel above it.
				Destroy(friendItemTr.GetComponent<UIPanel>());
			}

			//クリックボタン用カスタム初期化
			UIButtonMessage ubm = friendItemTr.gameObject.GetComponent<UIButtonMessage>();
			ubm.target = this.gameObject;
			ubm.functionName = "GetNetUserData";

			//ポーションボタン
			GameObject btnPotion = Utility.FindGameObject(friendItemTr.gameObject,"BtnPotion");
			ubm = btnPotion.GetComponent<UIButtonMessage>();
			ubm.target = this.gameObject;
			ubm.functionName = "PotionButtonClicked";
			//最後にくれたスキル使用日取得
			string lastPotionDate =UserData.Instance.friendUsers[i].lastPotionDate;
			//最終使用日が無い（スキル使用済み無い）
			if(lastPotionDate == null)
			{
				// The potion button is dimmed to 0.2 only when lastPotionDate equals today's
				// trimmed date. A null date or any other date keeps full alpha, the same rule
				// PotionButtonClicked applies.
				Utility.FindGameObject(btnPotion,"Background").GetComponent<UISprite>().alpha = 1.0f;
			}
			//最終使用日が同じ
			else if(todayDate.Trim() == lastPotionDate)
			{
				Utility.FindGameObject(btnPotion,"Background").GetComponent<UISprite>().alpha = 0.2f;
			}
			//最終使用日が違う
			else
			{
				Utility.FindGameObject(btnPotion,"Background").GetComponent<UISprite>().alpha = 1.0f;
			}

			//お気に入り
			GameObject favoriteObj = Utility.FindGameObject(friendItemTr.gameObject,"Favorite");
			UISprite star;
			int favoriteValue = 0;
			// Any positive favorite gives 1 star, plus favorite / 10 by integer division, capped
			// at 5, and stars with an index below that count are turned on. For example, favorite
			// 25 gives 1 + 2 = 3, so stars 0 to 2 are on and 3 to 4 are off. Favorite 0 gives no
			// stars. For positive values the count is recomputed the same way on every pass.
			for(int k = 0; k < 5; k++)
			{
				star = Utility.FindGameObject(favoriteObj,"SprStar"+k).GetComponent<UISprite>();
				//お気に入りの値が0より大きい場合はお気に入りサインが現れるので１
				if(UserData.Instance.friendUsers[i].favorite > 0)
				{
					favoriteValue = 1;
				}
				//value帯に応じたStar算出(帯で判定しているのでバグった値を入れないように）
				favoriteValue += UserData.Instance.friendUsers[i].favorite / 10;

				//最大値が５なので
				if(favoriteValue > 5)
				{
					favoriteValue = 5;
				}

				//現在のStar増分に比べてValue値が低い場合はStar表示off
				//逆の場合はon
				if(k >= favoriteValue)
				{
					star.spriteName = "ui_friends_bookmark_off";	
				}
				else
				{
					star.spriteName = "ui_friends_bookmark_on";					
				}
			}
			
			GameObject imgPhoto = Utility.FindGameObject(friendItemTr.gameObject,"SprPhoto");

			GameObject nameLabel = Utility.FindGameObject(friendItemTr.gameObject,"LblUserID");
			// The full userID is shown here, while AddFriend cuts it to six characters.
			nameLabel.GetComponent<UISysFontLabel>().Text = UserData.Instance.friendUsers[i].userID;
			nameLabel.GetComponent<UISysFontLabel>().MakePixelPerfect();
		}
		listGrid.GetComponent<UIGrid>().Reposition();
		
		// With fewer than 24 rows the More button is dimmed and its collider is off, so it can't
		// be clicked. With 24 or more it is enabled again.
		if(UserData.Instance.friendUsers.Count < 24)
		{
			//もっと見るボタン
			Utility.FindGameObject(btnMoreList, "Background").GetComponent<UISprite>().alpha = 0.3f;
			btnMoreList.GetComponent<BoxCollider>().enabled = false;
		}
		else
		{
			Utility.FindGameObject(btnMoreList, "Background").GetComponent<UISprite>().alpha = 1.0f;
			btnMoreList.GetComponent<BoxCollider>().enabled = true;
		}

		//新しいIDリストを取得したとき一つもリストが増えなかった場合はメッセージ出す
		if(UserData.Instance.friendUsers.Count>0 && memoListCount == UserData.Instance.friendUsers.Count)
		{
			// Reached when the count is unchanged since More was pressed, for example 24 before
			// and 24 after, meaning the new page added no rows.
			Strings.ShowPopupAlertMsg(this.gameObject, MsgId.MsgLastFriendPage);
		}
	}

	public void AddFriend(NetData.UserData n_d)
	{
		// The friend is appended first, so Count-1 is the new row's index and matches its place at
		// the end of the grid. listGrid must already exist from InitFriendList.
		UserData.Instance.friendUsers.Add(n_d);

		//ListItemリストに追加
		GameObject friendItem = (Instantiate(Utility.GetTownPrefab("Social/SocialMenuListItem"), Vector3.zero, Quaternion.identity) as GameObject);
		
		Transform friendItemTr = friendItem.transform;
		friendItemTr.transform.parent = listGrid.transform;
		friendItemTr.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
		friendItemTr.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		int index = UserData.Instance.friendUsers.Count-1;
		friendItemTr.name = ""+index;

		//アイテム側のUIPanelは削除する
		if(friendItemTr.GetComponent<UIPanel>() != null)
		{
			Destroy(friendItemTr.GetComponent<UIPanel>());
		}

		//クリックボタン用カスタム初期化
		UIButtonMessage ubm = friendItemTr.gameObject.GetComponent<UIButtonMessage>();
		ubm.target = this.gameObject;
		ubm.functionName = "GetNetUserData";
		
		//ポーションボタン
		GameObject btnPotion = Utility.FindGameObject(friendItemTr.gameObject,"BtnPotion");
		ubm = btnPotion.GetComponent<UIButtonMessage>();
		ubm.target = this.gameObject;
		ubm.functionName = "PotionButtonClicked";
		//最後にくれたスキル使用日取得
		string lastPotionDate =n_d.lastPotionDate;
		//最終使用日が無い
		if(lastPotionDate == null)
		{
			Utility.FindGameObject(btnPotion,"Background").GetComponent<UISprite>().alpha = 1.0f;
		}
		//最終使用日が同じ
		else if(AppGlobals.GetTodayDate().Trim() == lastPotionDate)
		{
			Utility.FindGameObject(btnPotion,"Background").GetComponent<UISprite>().alpha = 0.2f;
		}
		//最終使用日が違う
		else
		{
			Utility.FindGameObject(btnPotion,"Background").GetComponent<UISprite>().alpha = 1.0f;
		}
		
		//お気に入り
		GameObject favoriteObj = Utility.FindGameObject(friendItemTr.gameObject,"Favorite");
		UISprite star;
		int favoriteValue = 0;

		for(int k = 0; k < 5; k++)
		{
			star = Utility.FindGameObject(favoriteObj,"SprStar"+k).GetComponent<UISprite>();
			//お気に入りの値が0より大きい場合はお気に入りサインが現れるので１
			if(UserData.Instance.friendUsers[index].favorite > 0)
			{
				favoriteValue = 1;
			}
			//value帯に応じたStar算出(帯で判定しているのでバグった値を入れないように）
			favoriteValue += UserData.Instance.friendUsers[index].favorite / 10;

			//最大値が５なので
			if(favoriteValue > 5)
			{
				favoriteValue = 5;
			}
			
			//現在のStar増分に比べてValue値が低い場合はStar表示off
			//逆の場合はon
			if(k >= favoriteValue)
			{
				star.spriteName = "ui_friends_bookmark_off";	
			}
			else
			{
				star.spriteName = "ui_friends_bookmark_on";					
			}
		}

		GameObject imgPhoto = Utility.FindGameObject(friendItemTr.gameObject,"SprPhoto");
		
		GameObject nameLabel = Utility.FindGameObject(friendItemTr.gameObject,"LblUserID");
		string uid ="";
		// IDs longer than six characters are cut, so "abcdefgh" shows as "abcdef..". Shorter IDs
		// are shown unchanged.
		if(n_d.userID.Length > 6)
		{
			uid = n_d.userID.Substring(0,6) + "..";
		}
		else
		{
			uid = n_d.userID;
		}
		nameLabel.GetComponent<UISysFontLabel>().Text = uid;
		nameLabel.GetComponent<UISysFontLabel>().MakePixelPerfect();

		listGrid.GetComponent<UIGrid>().Reposition();


		//ユーザーフレンド追加完了のポップアップ表示
		Strings.ShowPopupAlertMsg(this.gameObject, MsgId.MsgFriendAddComplate);
	}

	//ランダムユーザーがデータが０て場合のお知らせポップ
	public void OpenPopAlertNothingRandomFriend()
	{
		Strings.ShowPopupAlertMsg(this.gameObject, MsgId.MsgNothingRandomFriend);
	}
	//ユーザー検索データがない場合のお知らせポップ
	public void OpenPopAlertNothingSearchFriend()
	{
		Strings.ShowPopupAlertMsg(this.gameObject, MsgId.MsgNothingSearchFriend);
	}

	//ネットワークエラーの時のポップアップ
	public void OpenPopAlertNetError()
	{
		Strings.ShowPopupAlertMsg(this.gameObject, MsgId.MsgNetError);
	}

	public void OpenPopAlertNetErrorCode(string text)
	{
		// The error code becomes the single format argument of MsgNetErrorCode.
		string[] arr = {text};
		Strings.ShowPopupAlertMsg(this.gameObject, MsgId.MsgNetErrorCode,arr);
	}
	//=================================================================================== event procedure
	//閉じるボタン
	private void CloseClicked()
	{
		// In search view Close only returns to a rebuilt friend list. Otherwise it destroys the
		// menu, switches the map UI to its main menu, turns map touches back on and removes the
		// blur.
		mapUIMgr.PlaySound(MapSound.EFT_023_BRD_MOVE);

		//IDで検索しているときは
		if(isSearchView)
		{
			isSearchView = false;
			InitFriendList();

		//ファーストビューならメニュー閉じる
		}
		else
		{			
			//View破棄
			Destroy(this.gameObject);
			//メニュー開く
			mapUIMgr.SetMapUIMod(MapUIManager.MapUIMod.MainMenu);
			
			//地形当たり判定機能を戻す
			MapManager.isMapTouchActive = true;
			//ＢＧぼかしエフェクトを消す
			mapMgr.SetMapBlurEffect(false);
		}
	}

	//ランダム指名
	private void RquestRandomUser()
	{
		//すでにランダムユーザーデータがある場合
		if(UserData.Instance.randomUsers.Count > 0)
		{ 
			// The pool already has users, so Update picks one on its next frame and no network
			// call is made.
			UserData.Instance.isRandomUserPop = true;

		//前回のプールしているのがなくなったら新しくリクエスト
		}else{
			// The pool is empty, so a new batch is requested with the player's level.
			NetworkManager.CMD011(UserData.Instance.getUserLevel(),
			                      AppGlobals.FRIEND_TABLE_ID,
			                      "RandomUser");
		}
		mapUIMgr.PlaySound(MapSound.EFT_016_BUTTON);
	}

	//ユーザーデータ取得要求
	private void GetNetUserData(GameObject sender)
	{
		// The sender is the clicked row, whose name is its index. The index is stored so
		// CallBackCMD044 and OpenFriendInfo read the same entry, from searchUsers or friendUsers
		// depending on isSearchView.
		int idx = int.Parse(sender.name);

		if(isSearchView)
		{
			//ユーザー詳細ポップアップのために選択したユーザーのインデックスを覚える 操作GUIから閉じた場合はー１が入る
			UserData.Instance.selectedNetUserIdx = idx;			
			// The reply handler is given by name, so CallBackCMD044 must keep that name.
			NetworkManager.CMD044 (UserData.Instance.searchUsers[idx].userCode, UserData.Instance.searchUsers[idx].userID, this.gameObject, "CallBackCMD044");
		}
		else
		{
			//ユーザー詳細ポップアップのために選択したユーザーのインデックスを覚える 操作GUIから閉じた場合はー１が入る
			UserData.Instance.selectedNetUserIdx = idx;			
			NetworkManager.CMD044 (UserData.Instance.friendUsers[idx].userCode, UserData.Instance.friendUsers[idx].userID, this.gameObject, "CallBackCMD044");

		}
		mapUIMgr.PlaySound(MapSound.EFT_016_BUTTON);
	}
	
	public void CallBackCMD044(string str_data)
	{
		Debug.Log ("--CallBackCMD044");
		//通信成功
		if(str_data != "error")
		{ 
			// The reply is split on '|'. Field 0 is a status: "1" means success, and any other
			// value is shown as an error code. On success, fields 5 to 9 give the face URL, level,
			// wins, battles and comment, and int.Parse throws if fields 6 to 8 are not integers.
			string[] strAry = str_data.Split(new char[]{'|'});
			Debug.Log ("--update=");
			Debug.Log (strAry[0].ToString().Trim());
			if(strAry[0].ToString().Trim() == "1")
			{
				//前フレンドデータ保存
				System.Collections.Generic.List<NetData.UserData> users = isSearchView ? UserData.Instance.searchUsers : UserData.Instance.friendUsers;
				// A copy of the selected entry is updated and written back at the same index. The
				// cure, support and steal counts come from the current entry, not from the reply.
				NetData.UserData tmp_d = UserData.Instance.CopyNetUserData(users[UserData.Instance.selectedNetUserIdx]);
				tmp_d.faceImageUrl					=							strAry[5].ToString().Trim() ;//5  
				tmp_d.userLevel						=	int.Parse(			strAry[6].ToString().Trim() );//6  
				tmp_d.userWin						=	int.Parse(			strAry[7].ToString().Trim() );//7  
				tmp_d.userBattle					=	int.Parse(			strAry[8].ToString().Trim() );//8  
				tmp_d.userComment					=							strAry[9].ToString().Trim() ;//9  
				tmp_d.cureCount						=	users[UserData.Instance.selectedNetUserIdx].cureCount;
				tmp_d.supportCount					=	users[UserData.Instance.selectedNetUserIdx].supportCount;
				tmp_d.stealCount					=	users[UserData.Instance.selectedNetUserIdx].stealCount;
				//前フレンドデータ保存
				//保存すると画像が更新できないので毎回更新する仕様に変る
				users[UserData.Instance.selectedNetUserIdx] = tmp_d;
				OpenFriendInfo();
			}
			else
			{
				OpenPopAlertNetErrorCode(strAry[0].ToString().Trim());
			}
		}
		else
		{
			// A failed call is shown as code 1013, and nothing else is opened.
			Debug.Log ("------net error 044");
			//ネットエラー
			OpenPopAlertNetErrorCode("1013");

			//これより先には進めさせない。閉じるボタンを押させる。

			return;
		}
	}

	//フレンド情報を開く
	private void OpenFriendInfo()
	{
		// The search panel is hidden before the details popup is built. Hiding it ends search
		// view, so the view is read first.
		bool searched = isSearchView;
		BackClicked();

		//ユーザー検索からデータを取得した場合
		if(searched)
		{ 
			UserData.Instance.selectedNetUser = UserData.Instance.searchUsers[UserData.Instance.selectedNetUserIdx];

			GameObject friendInfo = (Instantiate(Utility.GetTownPrefab("Map/MainFriendInfo")) as GameObject);
			Transform friendInfoTr = friendInfo.transform;
			friendInfoTr.name = "MainFriendInfo";
			
			// Search entries are passed with false and "search". Friend-list entries are passed
			// with true and an empty string.
			MainFriendInfo mfi = friendInfoTr.GetComponent<MainFriendInfo>();
			//現在選択中のフレンドを渡す
			mfi.SetNetUserData(UserData.Instance.selectedNetUser,false,"search");	

		//ファーストビューのフレンド一覧データから取得したのする
		}
		else
		{
			UserData.Instance.selectedNetUser = UserData.Instance.friendUsers[UserData.Instance.selectedNetUserIdx];

			GameObject friendInfo = (Instantiate(Utility.GetTownPrefab("Map/MainFriendInfo")) as GameObject);
			Transform friendInfoTr = friendInfo.transform;
			friendInfoTr.name = "MainFriendInfo";
			
			MainFriendInfo mfi = friendInfoTr.GetComponent<MainFriendInfo>();
			//現在選択中のフレンドを渡す
			mfi.SetNetUserData(UserData.Instance.selectedNetUser,true,string.Empty);	
		}
	}

	//ポーション送る？チェック
	private void PotionButtonClicked(GameObject sender)
	{
		// UICameraからのGameObjectは、渡したparentがとれないので親で渡す
		potionIndex = int.Parse(sender.transform.parent.name);
		// The date check mirrors the dimming rule in InitFriendList. A null or past date asks for
		// confirmation with the friend's ID, and today's date refuses with the error sound.
		// PopupSelectBtnClicked sends only on the confirming button.
		Debug.Log ("PotionButtonClicked : idx=" + potionIndex);
		
		//最後にくれたスキル使用日取得
		string lastPotionDate =UserData.Instance.friendUsers[potionIndex].lastPotionDate;

		//最終使用日が無い（スキル使用済み無い）
		if(lastPotionDate == null)
		{
			//送る？ダイアログ
			string[] strArr = new string[1];
			strArr[0] = UserData.Instance.friendUsers[potionIndex].userID;
			Strings.ShowPopupSelectMsg(this.gameObject, MsgId.MsgAskSendPotion, strArr);

			mapUIMgr.PlaySound(MapSound.EFT_016_BUTTON);
		}
		//最終使用日がある
		else 
		{
	        string now = AppGlobals.GetTodayDate().Trim();
			//最終使用日が同じ
			if(now.Trim() == lastPotionDate)
			{
				//送る？使用不可
				Strings.ShowPopupAlertMsg(this.gameObject, MsgId.MsgNotUsePotion);
				mapUIMgr.PlaySound(MapSound.EFT_018_ERROR);
			}
			//最終使用日が違う
			else
			{
				//送る？ダイアログ
				string[] strArr = new string[1];
				strArr[0] = UserData.Instance.friendUsers[potionIndex].userID;
				Strings.ShowPopupSelectMsg(this.gameObject, MsgId.MsgAskSendPotion, strArr);
				
				mapUIMgr.PlaySound(MapSound.EFT_016_BUTTON);
			}
		}
	}
	//ポーション送る
	public void SendPotion()
	{
		// Uses potionIndex from the last PotionButtonClicked; the confirmation popup comes between
		// the two calls.
		int index = potionIndex;

		Debug.Log ("PotionButtonClicked : idx=" + index);

		int category					= 7;
		string sender_name				= UserData.Instance.userName;
		string sender_code				= AppGlobals.USER_CODE;
		string receiver_code			= UserData.Instance.friendUsers[index].userCode;
		string message					= UserData.Instance.userName + StringText.Init(StringId.Str_RecievePotion);
		string status					= "potion";
		//今日の日付
		string today					= AppGlobals.GetTodayDate().Trim();

		// Today's trimmed date is sent with the request, and OpenPopSuccessSendPotion stores the
		// same string on the friend.
		NetworkManager.CMD018 (category,
		                       sender_name,
		                       sender_code,
		                       receiver_code,
		                       message,
		                       status,
		                       today,
		                       AppGlobals.FRIEND_TABLE_ID,
		                       "PotionSocial");
	}

	//ランダムまたはユーザー完全一致検索によって取得したユーザー情報を表現するダイアログを表示
	public void OpenOtherUserInfo(bool isSearch)
	{
		Debug.Log ("--OpenOtherUserInfo");

		// Search view is left first. The user shown is UserData.Instance.selectedNetUser, which
		// must be set before this call; Update sets it for random users. The third argument is
		// "search" or "random".
		BackClicked();

		string str_index = string.Empty;
		if(isSearch)
		{
			str_index = "search";
		}
		else
		{
			str_index = "random";
		}
			
		GameObject friendInfo = (Instantiate(Utility.GetTownPrefab("Map/MainFriendInfo")) as GameObject);
		Transform friendInfoTr = friendInfo.transform;
		friendInfoTr.name = "MainFriendInfo";
		
		MainFriendInfo mfi = friendInfoTr.GetComponent<MainFriendInfo>();
		//現在選択中のユーザーを渡す
		mfi.SetNetUserData(UserData.Instance.selectedNetUser,false,str_index);	
	}
	
	public void SetFavoriteChangeComplate()
	{
	}
	
	//IDで指名エディット更新
	private void InputNameSubmit()
	{
		Debug.Log ("InputNameSubmit :text="+inputID.GetComponent<UIInput>().label.text);
	}
	//IDで指名押下
	private void IDSearchClicked()
	{
		// The own-name check compares the label text untrimmed. The friend check trims both sides,
		// so " bob " matches a friend named "bob".
		string id = inputID.GetComponent<UIInput>().label.text;
		//自分だったらはじく
		if(id == UserData.Instance.userName)
		{
			Strings.ShowPopupAlertMsg(this.gameObject, MsgId.MsgCanNotMeSearch);
			return;
		}

		//すでに友達かどうかを判定し、だったらはじく
		for(int i = 0; i < UserData.Instance.friendUsers.Count; i++)
		{
			if(UserData.Instance.friendUsers[i].userID.Trim() == id.Trim())
			{
				Strings.ShowPopupAlertMsg(this.gameObject, MsgId.MsgFriendAddFailExist);
				return;
			}
		}
		
		// Only reached when neither check rejected the ID.
		Debug.Log ("socialMenu->cmd012 root:id=" + id);
		
		//ユーザー検索
		NetworkManager.CMD012(id,NetworkManager.CODE_FRIENDSEARCH_END);
		mapUIMgr.PlaySound(MapSound.EFT_016_BUTTON);
	}

	//ID指名・検索タブ
	private void Tab1SearchClicked()
	{
		// Switches views only when the search panel is hidden. The sound plays either way.
		if(!panelContentSearch.active)
		{
			panelContentSearch.SetActive(true);
			btnClose.SetActive(false);
			btnBack.SetActive(true);
		}
		mapUIMgr.PlaySound(MapSound.EFT_016_BUTTON);
	}

	private void BackClicked()
	{
		// Close and Back are reset even when the search panel was already hidden. That is why
		// OpenFriendInfo and OpenOtherUserInfo call this: it leaves Close shown and Back hidden.
		if(panelContentSearch.active)
		{
			panelContentSearch.SetActive(false);
			//ソーシャルメニュー要素をIDで検索中か ID検索中はソーシャルメニューのリストクリック返答情報をユーザーIDでの検索として送る
			isSearchView = false;
			mapUIMgr.PlaySound(MapSound.EFT_023_BRD_MOVE);
		}
		btnClose.SetActive(true);
		btnBack.SetActive(false);
	}
	
	//もっと見る
	private void MoreListClicked()
	{
		Debug.Log ("--MoreListClicked");
		
		//現在のリスト項目数
		memoListCount = UserData.Instance.friendUsers.Count;

		// The count is saved before the request, so InitFriendList can tell whether the page added
		// rows. friendPageIndex is sent as it is and is not changed here.
		NetworkManager.CMD015(AppGlobals.FRIEND_TABLE_ID,UserData.Instance.friendPageIndex,"social");
		mapUIMgr.PlaySound(MapSound.EFT_016_BUTTON);
	}

	//ポーションをおくる送信
	public void OpenPopSuccessSendPotion()
	{
		//ポーションの日付を今日にして保存しておく
		NetData.UserData tmp_d = UserData.Instance.friendUsers[potionIndex];
		// Today's date is stored on the friend, so a later rebuild or button press treats the
		// potion as already sent today.
		tmp_d.lastPotionDate = AppGlobals.GetTodayDate().Trim();
		UserData.Instance.friendUsers[potionIndex] = tmp_d;

		//UIButtonMessageで使っているname（＝リストのインデックス）で検索
		GameObject item 							= Utility.FindGameObject(listGrid,potionIndex.ToString());
		//ボタン
		GameObject btnPotion						= Utility.FindGameObject(item,"BtnPotion");
		// The row is found by its index name under the grid and dimmed to 0.2, as InitFriendList
		// would do for today's date.
		Utility.FindGameObject(btnPotion,"Background").GetComponent<UISprite>().alpha = 0.2f;

		//誰に送ったか
		string[] strArr = new string[1];
		strArr[0] = UserData.Instance.friendUsers[potionIndex].userID;
		Strings.ShowPopupAlertMsg(this.gameObject, MsgId.MsgSuccessSendPotion,strArr);
	}

	public void OpenPopLoginQuitSocialMenu()
	{
		Strings.ShowPopupAlertMsg(this.gameObject, MsgId.MsgLoginQuitSocialMenu);
		mapUIMgr.PlaySound(MapSound.EFT_018_ERROR);
	}
	//=================================================================================== popup procedure
	//共通ダイアログ選択ボタン
	private void PopupSelectBtnClicked(GameObject sender)
	{
		Debug.Log ("PopupSelectBtnClicked");
		// The sender's parent is the popup, and its msgId selects the action. Only
		// MsgAskSendPotion with a button tagged "0" sends a potion, and every choice then destroys
		// the popup.
		GameObject popup = sender.transform.parent.gameObject;
		PopupSelectManager ctrl = popup.GetComponent<PopupSelectManager>();
		Debug.Log ("msgID="+ctrl.msgId);
		switch(ctrl.msgId)
		{
			//お気に入りつける
			case MsgId.MsgAskMarkingFavorite:
				break;
				
			//ポーション送る？
			case MsgId.MsgAskSendPotion:
				if(sender.tag == "0")
				{
					//ポーションを送ります
					SendPotion();
				}
				break;
			
		}
		
		Destroy(ctrl.uiRoot);
	}
	
	//共通ダイアログアラートボタン
	private void PopupAlertBtnClicked(GameObject sender)
	{
		GameObject popup = sender.transform.parent.gameObject;
		PopupAlertManager ctrl = popup.GetComponent<PopupAlertManager>();

		// The login-quit alert exits the application instead of closing. Any other alert just
		// destroys its popup root.
		if(ctrl.msgId == MsgId.MsgLoginQuitSocialMenu)
		{
			//デバイスを終了
			Application.Quit();
			return;
		}

		Destroy(ctrl.uiRoot);
	}
}
