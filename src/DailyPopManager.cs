/*
 * Shows the daily attendance reward popup. Awake finds the child objects, wires the close button
 * and sets the header text. The caller then passes the attendance count to SetCurrentIndex, which
 * builds seven day boxes, lights every day up to today and grants today's reward. While the popup
 * is open, Update keeps map touch off and closes the popup on Escape. Closing turns map touch back
 * on when the main map UI exists, then destroys the popup.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

//데일리 보상 팝업창
public class DailyPopManager : MonoBehaviour{
	GameObject anchor;
	GameObject btnClose;
	GameObject lblText;
	
    StringBuilder sb = new System.Text.StringBuilder();

    int daily;
	int curIndex;

	// Use this for initialization
	void Awake () {
		anchor = Utility.FindGameObject (this.gameObject, "Anchor");
		
		GameObject frame = Utility.FindGameObject (anchor, "BasePanel");
		
		btnClose = Utility.FindGameObject (frame, "btnClose");
		lblText = Utility.FindGameObject (frame, "LblText");

		// The button calls CloseButtonClicked on this object by name, so renaming that method
		// breaks the close button.
		UIButtonMessage tempButton = btnClose.GetComponent<UIButtonMessage> ();
		tempButton.target = this.gameObject;
		tempButton.functionName = "CloseButtonClicked";

		lblText.GetComponent<UISysFontLabel> ().Text = StringText.Init(StringId.Str_Daily);
		lblText.GetComponent<UISysFontLabel> ().MakePixelPerfect ();
	}
	
	void Start () {
	}

	void Update(){	
		
		//마우스 클릭 처리
		if (MapManager.isMapTouchActive == true) {
			// Map touch is switched off on every frame, so the map under the popup ignores taps
			// until CloseButtonClicked turns it back on.
			MapManager.isMapTouchActive = false;			
		}		
		
		//뒤로가기 처리
		if (!NetworkManager.CheckNet() && !NetLoad.isNetLoad && Input.GetKeyDown(KeyCode.Escape)) 
        {
            // Escape does nothing while an object named MainReward exists.
            if (GameObject.Find("MainReward") != null) return;
			CloseButtonClicked();
			return;
		}
	}

	void OnDestroy() {
        anchor = null;
        btnClose = null;
        lblText = null;
      
        if (sb != null) {            
            sb.Remove(0, sb.Length);
        }
        sb = null;
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
	}

	public void SetCurrentIndex(int d_count)
	{
		daily = d_count;
		
		// 인덱스 순서를 (0-6)맞춰서 변경.
		int index = (d_count - 1) % 7;
		
		//오늘 보상을 받아가는거니까 index밑으로 on 시켜준다.
		curIndex = index;
		
		// The count is folded into a seven-day cycle. For example, a count of 9 gives (9 - 1) % 7
		// = 1, so boxes 0 and 1 are lit and the rest are dimmed.
		for(int i=0; i<7; i++){	
			if(i <= index)
				SetDailyPopBox(i, true);
			else	
				SetDailyPopBox(i, false);
		}
		
		// Each call makes seven new boxes and grants the reward again.
		SetBonus(curIndex);
	}

	void SetDailyPopBox(int index, bool isON){
		GameObject catPanel = Instantiate (Utility.GetTownPrefab ("DailyPop/DailyPopBox")) as GameObject;
		catPanel.transform.parent = anchor.transform;

		// The index is clamped to 0–6 before it picks both the position and the daily table row.
		if (index < 0) index = 0;
		if (index > 6) index = 6;
		
		Vector3 tempPos = catPanel.GetComponent<Transform>().localPosition;
		
		// Days 1–3 form a top row at y 64, 104 apart. Days 4–7 form a bottom row at y -20, shifted
		// by 52 so they sit between the top boxes.
		if( index <= 0 ){
			tempPos.x = -104;
			tempPos.y = 64;
		}else if( index == 1 ){
			tempPos.x = 0;
			tempPos.y = 64;
		}else if( index == 2 ){
			tempPos.x = 104;
			tempPos.y = 64;
		}else if( index == 3 ){
			tempPos.x = -156;
			tempPos.y = -20;
		}else if( index == 4 ){
			tempPos.x = -52;
			tempPos.y = -20;
		}else if( index == 5 ){
			tempPos.x = 52;
			tempPos.y = -20;
		}else if( index == 6 ){
			tempPos.x = 156;
			tempPos.y = -20;
		}
		tempPos.z = -1;
		
		catPanel.GetComponent<Transform> ().localPosition = tempPos;
		catPanel.GetComponent<Transform> ().localScale = Vector3.one;
		
		//sb word skin change
			sb.Remove (0, sb.Length);			
			// The day number sprite is chosen by index + 1, giving day1 to day7.
			String str = "ui_attendance_font_day" + (index + 1);
			sb.AppendFormat ("{0}", str);
			
			GameObject nextObject = Utility.FindGameObject(catPanel, "SprFont");
			
			UISprite tempImage = nextObject.GetComponent<UISprite>();
			tempImage.spriteName = sb.ToString();
			tempImage.MakePixelPerfect();
			
		
		//아이콘		
		sb.Remove (0, sb.Length);
		// A price type of "G" shows the game coin icon and font. Any other value falls back to the
		// star coin.
		if(Xmls.Instance.daily[index].priceType == "G")
			sb.Append ("ui_town_userinfo_gamecoin_icon");
		else sb.Append ("ui_town_userinfo_starcoin_icon");
		
		GameObject nextObject2 = Utility.FindGameObject(catPanel, "SprIcon");
		UISprite tempImage2 = nextObject2.GetComponent<UISprite>();
		tempImage2.spriteName = sb.ToString();
		tempImage2.MakePixelPerfect();
		
		//숫자
		GameObject nextObject3 = Utility.FindGameObject(catPanel, "LblValNum");
		if(Xmls.Instance.daily[index].priceType == "G")
			nextObject3.GetComponent<UILabel>().font = Utility.GetFont("Font/Number/CoinNumber");
		else nextObject3.GetComponent<UILabel>().font = Utility.GetFont("Font/Number/StarNumber");
			
		
		string num;
		num = Xmls.Instance.daily[index].priceVal.ToString() + "";
		nextObject3.GetComponent<UILabel>().text = num;

		//배경
		GameObject bg = Utility.FindGameObject(catPanel, "SprBase");
		sb.Remove (0, sb.Length);
		if(isON == false){
			sb.Append ("ui_attendance_base_off");
		}else{
			sb.Append ("ui_attendance_base_on");
		}
		
		bg.GetComponent<UISprite>().spriteName = sb.ToString();
		bg.GetComponent<UISprite>().MakePixelPerfect();
		
		// Days after today get the off background and gray icons, and lit days get white.
		if(!isON){
			nextObject.GetComponent<UISprite>().color = Color.gray;
			nextObject2.GetComponent<UISprite>().color = Color.gray;
			nextObject3.GetComponent<UILabel>().color = Color.gray;
		}else{
			nextObject.GetComponent<UISprite>().color = Color.white;
			nextObject2.GetComponent<UISprite>().color = Color.white;
			nextObject3.GetComponent<UILabel>().color = Color.white;
		}
	}
	
	void CloseButtonClicked()
	{		
		GameObject mainGetter;
		mainGetter = GameObject.Find("Map Main UI");
		if (mainGetter != null) {
			MapManager.isMapTouchActive = true;			
		}
		
		ClosePop ();
	}
	
	public void ClosePop()
	{
		Destroy (this.gameObject);
	}

	void SetBonus(int index){
		// SetCurrentIndex passes curIndex, so the type check and the amount read the same table
		// row.
		if(Xmls.Instance.daily[curIndex].priceType == "G")
			UserData.Instance.UserGoldChange(Xmls.Instance.daily[index].priceVal);
		else UserData.Instance.UserStarChange(Xmls.Instance.daily[index].priceVal);
	}
}
