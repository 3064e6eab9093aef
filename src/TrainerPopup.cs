/*
 * Shows a confirmation popup for a training step that either starts it or closes. SetData must run
 * first: it binds the target's TrainerMenuManager, wires OK and Cancel to this object by method
 * name, and fills the name, time, level and cost labels. OK starts training and then destroys the
 * popup root. Cancel, also reachable through Escape, only destroys that root.
 */
using UnityEngine;
using System.Text;

public class TrainerPopup : MonoBehaviour {

	public GameObject uiRoot;
	
	TrainerMenuManager trainerMgr;
	
	private StringBuilder sb = new StringBuilder();
		
	void Awake() {
		// The popup root is the great-grandparent of this object, so destroying it removes the
		// whole popup, this object included.
		uiRoot = base.gameObject.transform.parent.parent.parent.gameObject;
	}
	
	void Update(){
		// Escape acts as Cancel only when CheckNet is false, no net load is running, and no object
		// named MainReward exists in the scene.
		if(!NetworkManager.CheckNet())
		{
			if(!NetLoad.isNetLoad)
			{
				if(Input.GetKeyDown(KeyCode.Escape))
				{
					if(GameObject.Find("MainReward")!= null)
					{
						return;
					}
					else
					{
						CancelBtnClicked();
					}
				}
			}
		}
	}

	void OnDestroy(){
		uiRoot = null;
		trainerMgr = null;
		if (sb != null) sb.Remove(0, sb.Length);
		sb = null;
	}
		
	public void SetData(GameObject targetObj, string char_name, int base_lv, float time, int cost) {
		
		trainerMgr = targetObj.GetComponent< TrainerMenuManager >();
		
		GameObject tempObj;
		UIButtonMessage btnMsg;
		
		tempObj = Utility.FindGameObject(base.gameObject, "BtnOk");
		btnMsg = tempObj.GetComponent<UIButtonMessage>();
		btnMsg.target = base.gameObject;
		btnMsg.functionName = "OKBtnClicked";         
		
		tempObj = Utility.FindGameObject(base.gameObject, "BtnCancel");
		btnMsg = tempObj.GetComponent<UIButtonMessage>();
		btnMsg.target = base.gameObject;
		btnMsg.functionName = "CancelBtnClicked";  
		
		//캐릭터명
		UISysFontLabel label;
		tempObj = Utility.FindGameObject(base.gameObject, "LblLevelText");
		label = tempObj.GetComponent<UISysFontLabel>();
		label.Text = char_name;
		label.MakePixelPerfect();

		//훈련시간
		tempObj = Utility.FindGameObject(base.gameObject, "LblTimeText");
		label = tempObj.GetComponent<UISysFontLabel>();
		label.Text = StringText.Init(StringId.Str_TimeCost);
		label.MakePixelPerfect();

		sb.Remove(0, sb.Length);
		// Example: base_lv 4 gives "Lv.4 -> Lv.5".
		sb.AppendFormat("Lv.{0} -> Lv.{1}", base_lv, base_lv+1);
		tempObj = Utility.FindGameObject(base.gameObject, "LblLevelVal");
		label = tempObj.GetComponent<UISysFontLabel>();
		label.Text = sb.ToString();
		label.MakePixelPerfect();
		
		tempObj = Utility.FindGameObject(base.gameObject, "LblTimeVal");
		label = tempObj.GetComponent<UISysFontLabel>();
		label.Text = Utility.ReturnHHMMSSString(time);
		label.MakePixelPerfect();
		
		sb.Remove(0, sb.Length);
		Debug.Log(StringText.Init(StringId.Str_GoldPrice));
		// The localized string is used as a format string whose {0} receives cost.
		sb.AppendFormat(StringText.Init(StringId.Str_GoldPrice), cost);
		
		tempObj = Utility.FindGameObject(base.gameObject, "LblCost");
		label = tempObj.GetComponent<UISysFontLabel>();
		label.Text = sb.ToString();
		label.MakePixelPerfect();
		
		sb.Remove(0, sb.Length);
	}

	void OKBtnClicked() {
		// trainerMgr stays null until SetData has run, so OK needs SetData first.
		trainerMgr.StartTraining();
		Destroy(uiRoot);
	}

	void CancelBtnClicked() {
		Destroy(uiRoot);
	}

}
