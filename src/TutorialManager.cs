/*
 * Plays a numbered tutorial from Xmls.Instance.tutorials page by page for a target object.
 * StartTutorial picks the script, and NextTutorial lays out each page through one of two helper
 * panels plus an optional finger panel. The OK button or ContinueTutorial moves to the next page,
 * until going one past the end calls EndTutorial. The target receives TutorialStartReceiver,
 * TutorialPageReceiver and TutorialEndReceiver by SendMessage, and during a page it may call
 * SetCursorPos, which reads the current page's finger direction.
 */
using UnityEngine;
using static XmlData;

public class TutorialManager : MonoBehaviour
{
	public static int TUTORIAL_MAX = 11;
	
	public GameObject panelCommon;
	public GameObject panelType1;
	public GameObject panelType2;

	public XmlTutorialScript[] tutoScript = null;
	public int tutoNo = 0;
	public int curPage = 0;
	public int totalPage = 0;
	public bool actionBreak = false;

	public GameObject actionObject = null;
	public float actionObjectColZ = 0;

	GameObject targetObject = null; 

	private void OnDestroy()
	{
		panelCommon = null;
		panelType1 = null;
		panelType2 = null;

		actionObject = null;
		targetObject = null;

		tutoScript = null;

		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}
	
	void Awake()
	{
		panelCommon = Utility.FindGameObject(gameObject, "CommonPanel");
		panelType1 = Utility.FindGameObject(gameObject, "Type1Panel");
		panelType2 = Utility.FindGameObject(gameObject, "Type2Panel");

		// Each panel's BoxCollider is sized to the screen in pixels, with zero depth.
		BoxCollider bCol = panelCommon.GetComponent<BoxCollider>();
		bCol.size = new Vector3(Screen.width, Screen.height, 0);

		bCol = panelType1.GetComponent<BoxCollider>();
		bCol.size = new Vector3(Screen.width, Screen.height, 0);

		bCol = panelType2.GetComponent<BoxCollider>();
		bCol.size = new Vector3(Screen.width, Screen.height, 0);
	}
	
	void Start()
	{

	}
	
	void Update()
	{

	}

	public void StartTutorial(GameObject target, int tutoIndex)
	{
		targetObject = target;

		tutoNo = tutoIndex;
		tutoScript = null;
		
		// The first tutorial whose no matches wins; with no match, the method returns without
		// notifying the target, which stays stored.
		for (int i=0; i<Xmls.Instance.tutorials.Length; i++) {
			if (Xmls.Instance.tutorials[i].no == tutoIndex) {
				tutoScript = Xmls.Instance.tutorials[i].scripts;
				break;
			}
		}
		
		if (tutoScript == null) {
			return;
		}

		curPage = 0;
		totalPage = tutoScript.Length;
		// Page 0 is laid out and TutorialPageReceiver is sent before TutorialStartReceiver, so the
		// target sees the page message first.
		NextTutorial(curPage);

		targetObject.SendMessage("TutorialStartReceiver");
	}
	
	public void EndTutorial()
	{
		tutoScript = null;
		actionBreak = false;

		// The target is notified before its reference is dropped.
		targetObject.SendMessage("TutorialEndReceiver");

		targetObject = null;
	}
	
	public void NextTutorial(int page)
	{
		curPage = page;

		// Any page outside the script, including one past the last after an OK, ends the tutorial
		// instead of being drawn.
		if (page < 0 || page >= tutoScript.Length) {
			Debug.Log("----page=" + page + ", tutoScript.Length=" + tutoScript.Length);
			EndTutorial();
			return;
		}
		
		// helper 0 hides both panels, 1 uses Type2Panel and 2 uses Type1Panel with a fixed layout;
		// any other value leaves the panels as the previous page set them.
		switch (tutoScript[page].helper) {
		//off
		case 0:
			panelType1.SetActive(false);
			panelType2.SetActive(false);
			break;
		//character
		case 1:
			panelType1.SetActive(false);
			panelType2.SetActive(true);

			Utility.FindGameObject(panelType2, "SSprTextBack").SetActive(true);
			Utility.FindGameObject(panelType2, "BtnOk").SetActive(true);
			Utility.FindGameObject(panelType2, "LblText").SetActive(true);
			Utility.FindGameObject(panelType2, "BtnOk").GetComponent<UIButtonMessage>().target = gameObject;
			Utility.FindGameObject(panelType2, "BtnOk").GetComponent<UIButtonMessage>().functionName = "TutorialOkClicked";

			// Script lines are separated by '|' and joined with newlines, with none after the
			// last: "A|B" shows as "A" above "B".
			string[] scriptNormal = tutoScript[page].script.Split('|');
			string scriptNormalHene = string.Empty;
			int sni = 0;
			foreach (string s in scriptNormal) {
				scriptNormalHene += s;
				if (sni < scriptNormal.Length - 1) {
					scriptNormalHene += "\n";
				}
				sni++;
			}
			Utility.FindGameObject(panelType2, "LblText").GetComponent<UISysFontLabel>().Text = scriptNormalHene;
			Utility.FindGameObject(panelType2, "LblText").GetComponent<UISysFontLabel>().MakePixelPerfect();
			break;
		//chibi
		case 2:
			panelType1.SetActive(true);
			panelType2.SetActive(false);

			Utility.FindGameObject(panelType1, "SprCharacter").SetActive(true);

			// The bubble, tail, button and label positions on Type1Panel are set again on every
			// chibi page.
			Utility.FindGameObject(panelType1, "SSprTextBack").transform.localPosition = new Vector3(-90, 30, 0);
			Utility.FindGameObject(panelType1, "SSprTextBack").transform.localScale = new Vector3(400, 160, 1);
			Utility.FindGameObject(panelType1, "SprTextBackTail").transform.localPosition = new Vector3(123, -10, 0);
			Utility.FindGameObject(panelType1, "BtnOk").transform.localPosition = new Vector3(79, -17, -2);
			Utility.FindGameObject(panelType1, "LblText").transform.localPosition = new Vector3(-270, 30, -2);

			Utility.FindGameObject(panelType1, "SSprTextBack").SetActive(true);
			Utility.FindGameObject(panelType1, "BtnOk").SetActive(true);
			Utility.FindGameObject(panelType1, "LblText").SetActive(true);
			
			Utility.FindGameObject(panelType1, "BtnOk").GetComponent<UIButtonMessage>().target = gameObject;
			Utility.FindGameObject(panelType1, "BtnOk").GetComponent<UIButtonMessage>().functionName = "TutorialOkClicked";

			string[] scriptChibi = tutoScript[page].script.Split('|');
			string scriptChibiHene = string.Empty;
			int sci = 0;
			foreach (string s in scriptChibi) {
				scriptChibiHene += s;
				if (sci < scriptChibi.Length - 1) {
					scriptChibiHene += "\n";
				}
				sci++;
			}
			Utility.FindGameObject(panelType1, "LblText").GetComponent<UISysFontLabel>().Text = scriptChibiHene;
			Utility.FindGameObject(panelType1, "LblText").GetComponent<UISysFontLabel>().MakePixelPerfect();
			break;
		}
		
		// helpFinger shows CommonPanel, which holds the SprCursor that SetCursorPos places.
		if (tutoScript[page].helpFinger) {
			panelCommon.SetActive(true);
		}
		else {
			panelCommon.SetActive(false);
		}

		Debug.Log("tutoNo : " + tutoNo + ", curPage : " + curPage);
		targetObject.SendMessage("TutorialPageReceiver");
	}

	public void SetCursorPos(Vector2 pos)
	{
		GameObject sprCursor = Utility.FindGameObject(panelCommon, "SprCursor");
		sprCursor.transform.localPosition = pos;

		TweenPosition tPos = Utility.FindGameObject(panelCommon, "SprCursor").GetComponent<TweenPosition>();
		// The cursor tweens between points 10 units to either side of pos along the axis of
		// helpFingerDirect, with a 0.25 s duration: for "up" it goes from y+10 to y-10. Any other
		// direction keeps the previous rotation and tween ends, though the position still moves.
		tPos.duration = 0.25f;

		//up | down | left | right.
		if (tutoScript[curPage].helpFingerDirect == "up") {
			Utility.FindGameObject(panelCommon, "SprCursor").transform.rotation = Quaternion.Euler(0, 0, 0);
			tPos.from = new Vector3(pos.x, pos.y+10);
			tPos.to = new Vector3(pos.x, pos.y-10);
		}
		else if (tutoScript[curPage].helpFingerDirect == "down") {
			Utility.FindGameObject(panelCommon, "SprCursor").transform.rotation = Quaternion.Euler(180, 0, 0);
			tPos.from = new Vector3(pos.x, pos.y-10);
			tPos.to = new Vector3(pos.x, pos.y+10);
		}
		else if (tutoScript[curPage].helpFingerDirect == "left") {
			Utility.FindGameObject(panelCommon, "SprCursor").transform.rotation = Quaternion.Euler(180, 0, 90);
			tPos.from = new Vector3(pos.x-10, pos.y);
			tPos.to = new Vector3(pos.x+10, pos.y);
		}
		else if (tutoScript[curPage].helpFingerDirect == "right") {
			Utility.FindGameObject(panelCommon, "SprCursor").transform.rotation = Quaternion.Euler(0, 0, -90);
			tPos.from = new Vector3(pos.x+10, pos.y);
			tPos.to = new Vector3(pos.x-10, pos.y);
		}

		// Restarts the tween with its new ends.
		tPos.Reset();
	}

	#region Tutorial Handler
	void TutorialOkClicked()
	{
		Debug.Log("-TutorialOkClicked");
		// curPage += 1 changes the field before it is passed, so the page and the field agree;
		// past the last page, this ends the tutorial.
		NextTutorial(curPage += 1);
	}
	
	public void ContinueTutorial()
	{
		Debug.Log("-ContinueTutorial");
		NextTutorial(curPage += 1);
	}
	#endregion
}
