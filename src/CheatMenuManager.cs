/*
 * Drives a debug cheat popup: Awake finds the "MainOptionCheat(Clone)" object by name, looks up
 * its buttons and points each UIButtonMessage at a handler on this object by method name, so the
 * handler names here must match those strings. Most handlers change fields of the shared
 * UserData.Instance directly. The reset button opens a select popup whose answer comes back
 * through PopupSelectBtnClicked. Closing or resetting destroys this object, and OnDestroy then
 * drops its references, unloads unused assets and forces a collection.
 */
using UnityEngine;

public class CheatMenuManager : MonoBehaviour
{
	GameObject btnCheat0;
	GameObject btnCheat1;
	GameObject btnCheat2;
	GameObject btnCheat3;
	GameObject btnCheat4;
	GameObject btnCheat5;
	GameObject lblCheat5;
	GameObject btnCheat6;
	GameObject btnClose;

	private void OnDestroy()
	{
		btnCheat0 = null;
		btnCheat1 = null;
		btnCheat2 = null;
		btnCheat3 = null;
		btnCheat4 = null;
		btnCheat5 = null;
		lblCheat5 = null;
		btnCheat6 = null;
		btnClose = null;
		
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}
	
	void Awake()
	{
		GameObject popup = GameObject.Find("MainOptionCheat(Clone)");

		btnCheat0 = Utility.FindGameObject(popup, "BtnCheat0");
		btnCheat1 = Utility.FindGameObject(popup, "BtnCheat1");
		btnCheat2 = Utility.FindGameObject(popup, "BtnCheat2");
		btnCheat3 = Utility.FindGameObject(popup, "BtnCheat3");
		btnCheat4 = Utility.FindGameObject(popup, "BtnCheat4");
		btnCheat5 = Utility.FindGameObject(popup, "BtnCheat5");
		// The S Card label is kept in a field because CheatButton5Clicked rewrites it on every
		// toggle.
		lblCheat5 = Utility.FindGameObject(btnCheat5, "Label");
		btnCheat6 = Utility.FindGameObject(popup, "BtnCheat6");
		btnClose = Utility.FindGameObject(popup, "BtnClose");

		UIButtonMessage event1 = btnCheat0.GetComponent<UIButtonMessage>();
		event1.target = gameObject;
		event1.functionName = "CheatButton0Clicked";

		UIButtonMessage event2 = btnCheat1.GetComponent<UIButtonMessage>();
		event2.target = gameObject;
		event2.functionName = "CheatButton1Clicked";

		UIButtonMessage event3 = btnCheat2.GetComponent<UIButtonMessage>();
		event3.target = gameObject;
		event3.functionName = "CheatButton2Clicked";

		UIButtonMessage event4 = btnCheat3.GetComponent<UIButtonMessage>();
		event4.target = gameObject;
		event4.functionName = "CheatButton3Clicked";

		UIButtonMessage event5 = btnCheat4.GetComponent<UIButtonMessage>();
		event5.target = gameObject;
		event5.functionName = "CheatButton4Clicked";

		UIButtonMessage event6 = btnCheat5.GetComponent<UIButtonMessage>();
		event6.target = gameObject;
		event6.functionName = "CheatButton5Clicked";

		UIButtonMessage event7 = btnCheat6.GetComponent<UIButtonMessage>();
		event7.target = gameObject;
		event7.functionName = "CheatButton6Clicked";

		UIButtonMessage event8 = btnClose.GetComponent<UIButtonMessage>();
		event8.target = gameObject;
		event8.functionName = "CheatCloseClicked";

		Utility.FindGameObject(btnCheat3, "Label").GetComponent<UISysFontLabel>().Text = "Gold, Star Up";
		Utility.FindGameObject(btnCheat4, "Label").GetComponent<UISysFontLabel>().Text = "Reset Stages";

		// The label starts from the current flag so it matches a state left from an earlier
		// opening of the menu.
		if (UserData.Instance.isSCardCheat) {
			lblCheat5.GetComponent<UISysFontLabel>().Text = "S Card ON";
		}
		else {
			lblCheat5.GetComponent<UISysFontLabel>().Text = "S Card OFF";
		}
	}

	void Start()
	{

	}
	
	void Update()
	{

	}

	void CheatButton0Clicked()
	{
		Debug.Log("CheatButton0Clicked");

		// 무조건 유저 레벨 up
		float nowValue = UserData.Instance.UserGetExpMax();
		float exp = UserData.Instance.userExp;
		// The gap from exp to the maximum plus one, truncated toward zero: a max of 1000 and exp
		// of 250.5 give (int)751.5 = 751.
		int plus = (int) (nowValue - exp + 1);
		UserData.Instance.UserExpChange(plus);
	}

	void CheatButton1Clicked()
	{
		Debug.Log("CheatButton1Clicked");

		// 무조건 모든 지역 clear
		UserData.Instance.clearDungeonChapter1 = 10;
		UserData.Instance.clearDungeonChapter2 = 10;
		UserData.Instance.clearDungeonChapter3 = 10;
		UserData.Instance.clearDungeonChapter4 = 10;
	}

	void CheatButton2Clicked()
	{
		Debug.Log("CheatButton2Clicked");

		// 무조건 캐릭터 level n
		int plus = 0;
		for (int i=0; i<UserData.Instance.myHeroes.Count; i++) {
			// The same gap-plus-one rule applies per hero: a hero with expMax 500 and exp 120 gets
			// 381.
			plus = (int) (UserData.Instance.myHeroes[i].expMax - UserData.Instance.myHeroes[i].exp + 1);
			CharacterData.CharacterChangeExp(UserData.Instance.myHeroes[i], plus, true);
		}
	}

	void CheatButton3Clicked()
	{
		Debug.Log("CheatButton3Clicked");

		// Gold Up.
		UserData.Instance.UserGoldChange(50000);
		UserData.Instance.UserStarChange(4900);
	}

	void CheatButton4Clicked()
	{
		Debug.Log("CheatButton4Clicked");

		UserData.Instance.clearDungeonChapter1 = 0;
		UserData.Instance.clearDungeonChapter2 = 0;
		UserData.Instance.clearDungeonChapter3 = 0;
		UserData.Instance.clearDungeonChapter4 = 0;
	}

	void CheatButton5Clicked()
	{
		Debug.Log("CheatButton5Clicked");

		// Flips the flag, then refreshes the label with the same texts Awake uses, so the flag and
		// the label stay in step.
		if (!UserData.Instance.isSCardCheat) {
			UserData.Instance.isSCardCheat = true;
		}
		else {
			UserData.Instance.isSCardCheat = false;
		}

		if (UserData.Instance.isSCardCheat) {
			lblCheat5.GetComponent<UISysFontLabel>().Text = "S Card ON";
		}
		else {
			lblCheat5.GetComponent<UISysFontLabel>().Text = "S Card OFF";
		}
	}

	void CheatButton6Clicked()
	{
		Debug.Log("CheatButton6Clicked");

		Strings.ShowPopupSelectMsg(gameObject, MsgId.MsgResetMyGame);
	}

	void CheatCloseClicked()
	{
		Debug.Log("CheatCloseClicked");
		Destroy(gameObject);
	}

	void PopupSelectBtnClicked(GameObject sender)
	{
		// The parent of the select button carries the PopupSelectManager, which tells which
		// question was answered.
		GameObject go = sender.transform.parent.gameObject;
		PopupSelectManager psm = go.GetComponent<PopupSelectManager>();
		
		// Only the reset question answered with the button tagged "0" resets; any other answer
		// just closes the select popup below.
		if (psm.msgId == MsgId.MsgResetMyGame && sender.tag =="0") {
			GameObject mainOptionMenu = GameObject.Find("OptionMenu");
			if (mainOptionMenu != null) {
				mainOptionMenu.GetComponent<OptionMenuManager>().MainOptionCloseClicked();
			}

			MapManager.isMapTouchActive = true;
			// Map touch and the reset flag are set whether or not the map UI is found; the data
			// reset and the title load happen only when "Map Main UI" exists.
			UserData.Instance.isGameReset = true;
			GameObject mapMainUI = GameObject.Find("Map Main UI");
			
			if (mapMainUI != null) {
				UserData.Instance.Reset(false);
				BuildingManager.Instance.Reset();
				
				Application.LoadLevelAsync("AOH_Title");
			}
			
			Destroy(gameObject);
		}
		
		// The root of the select popup is destroyed on every answer, reset or not.
		Destroy(psm.uiRoot);
	}
}
