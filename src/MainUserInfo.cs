/*
 * Shows the local user's profile popup: level, name, memo, social progress and, when a face URL
 * exists, a downloaded face texture. The memo is written back to both UserData and AppGlobals,
 * with "|" removed, on input submit and again on close. Closing by button or Escape turns map
 * touch back on and destroys the popup.
 */
using UnityEngine;
using System.Collections;

public class MainUserInfo : MonoBehaviour {

	MapManager mapMgr;
	MapUIManager mapUIMgr;
	GameObject sprFace;
	GameObject inputMemo;
	/// <summary>
	/// Display name and memo cached by Start; the memo is refreshed from the input label on submit
	/// and on close.
	/// </summary>
	string strName, strMemo;

	// Use this for initialization
	void Awake()
	{
		mapMgr   = GameObject.Find("Map Manager").GetComponent<MapManager>();
		mapUIMgr = GameObject.Find("Map Main UI").GetComponent<MapUIManager>();

		sprFace = Utility.FindGameObject(gameObject, "Face");

		UIButtonMessage uibm;
		GameObject goOk = Utility.FindGameObject(gameObject, "BtnClose");
		uibm = goOk.GetComponent<UIButtonMessage>();
		uibm.target = gameObject;
		uibm.functionName = "UserInfoCloseClicked";

		inputMemo = Utility.FindGameObject(gameObject, "InputMemo");
		UIInput ipm = inputMemo.GetComponent<UIInput>();
		// UIInput calls InputMemoSubmit by name on this object when the memo is submitted.
		ipm.eventReceiver = gameObject;
		ipm.functionName = "InputMemoSubmit";
	}

	// Use this for initialization
	IEnumerator Start ()
	{
		// Test mode always shows the stored user name; outside test mode, guest accounts show
		// "Guest".
		if(!UserData.Instance.isTest) {
			if(HubManager.Instance.IsGuest()){
				strName = "Guest";
			} else {
				strName = UserData.Instance.userName;
			}
		} else {
			strName = UserData.Instance.userName;
		}

		// UserData's memo is reset from the global comment so both start out equal.
		UserData.Instance.userMemo = AppGlobals.USER_COMMENT;
		strMemo = AppGlobals.USER_COMMENT;

		Debug.Log("-----UserData.Instance.userName=");
		Debug.Log(UserData.Instance.userName);

		Debug.Log("-----AppGlobals.USER_COMMENT=");
		Debug.Log(AppGlobals.USER_COMMENT);

		Utility.FindGameObject(gameObject, "LblLevel").GetComponent<UISysFontLabel>().Text = "LV."+UserData.Instance.getUserLevel();
		Utility.FindGameObject(gameObject, "LblLevel").GetComponent<UISysFontLabel>().MakePixelPerfect();

		Utility.FindGameObject(gameObject, "LblName").GetComponent<UISysFontLabel>().Text = strName;
		Utility.FindGameObject(gameObject, "LblName").GetComponent<UISysFontLabel>().MakePixelPerfect();

		Utility.FindGameObject( Utility.FindGameObject(gameObject, "InputMemo"), "Label").GetComponent<UILabel>().text = strMemo;
		// The heart bar is current social points divided by the maximum.
		Utility.FindGameObject(gameObject, "ProgHeart").GetComponent<UISlider>().sliderValue = UserData.Instance.userSocial / UserData.Instance.UserGetSocialMax();

		// The face is fetched only for non-test, non-guest users whose URL is not null, empty or
		// "0". After a one-second wait the download is awaited and its texture is set on the face
		// renderer's material.
		if(!UserData.Instance.isTest && !(HubManager.Instance.IsGuest()) && AppGlobals.USER_FACE_URL != null && AppGlobals.USER_FACE_URL != string.Empty && AppGlobals.USER_FACE_URL != "0") {

			yield return new WaitForSeconds(1f);
			WWW www = new WWW(AppGlobals.USER_FACE_URL);
			yield return www;
			sprFace.GetComponent<MeshRenderer>().material.mainTexture = www.texture;
		}
	}

	// Update is called once per frame
	void Update()
	{
		// Escape closes the popup only while no network check or load is running.
		if(!NetworkManager.CheckNet() && !NetLoad.isNetLoad) {
			if(Input.GetKeyDown(KeyCode.Escape)) {
				UserInfoCloseClicked();
			}
		}
	}

	void OnDestroy()
	{
		strName = null;
		strMemo = null;

		mapMgr   = null;
		mapUIMgr = null;
		sprFace = null;
		inputMemo = null;

		// 임시 언로드 추가.
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}

	void UserInfoCloseClicked()
	{
		// Closing saves the memo the same way InputMemoSubmit does, so typed text is kept even if
		// it was never submitted.
		MapManager.isMapTouchActive = true;
		strMemo = Utility.FindGameObject( inputMemo, "Label").GetComponent<UILabel>().text;
		// "|" is stripped before storing, e.g. "a|b" becomes "ab".
		UserData.Instance.userMemo = strMemo.Replace("|",string.Empty);
		AppGlobals.USER_COMMENT = strMemo.Replace("|",string.Empty);
		Debug.Log("c userMemo=");
		Debug.Log( UserData.Instance.userMemo );
		Debug.Log("c USER_COMMENT=");
		Debug.Log( AppGlobals.USER_COMMENT );
		GameObject.Destroy(gameObject);
	}

	void InputMemoSubmit()
	{
		strMemo = Utility.FindGameObject( inputMemo, "Label").GetComponent<UILabel>().text;
		UserData.Instance.userMemo = strMemo.Replace("|",string.Empty);
		AppGlobals.USER_COMMENT = strMemo.Replace("|",string.Empty);
		Debug.Log("i userMemo= ");
		Debug.Log( UserData.Instance.userMemo );
		Debug.Log("i USER_COMMENT=");
		Debug.Log( AppGlobals.USER_COMMENT );
	}
}
