/*
 * Shows a two-page intro text and then loads the GameBuild level. Each press of the OK button
 * either finishes a page's typewriter reveal at once or, if the reveal is already gone, advances
 * the page. Setting IntroPageSelecting switches which label is visible and, at PageEnd, triggers
 * the level load. When the CDN flag is on, the town scene bundle is fetched before loading.
 */
using UnityEngine;
using System.Text;

public class IntroManager : MonoBehaviour {

	private Camera cam;
	private GameObject background;
	private IntroPage mIntroPage;
	private StringBuilder sb = new StringBuilder();
	private string scenarioText1;
	private string scenarioText2;

	// 終了時にアンロード
	void OnDestroy() {
		cam = null;
		background = null;
		
		scenarioText1 = null;
		scenarioText2 = null;
		
		if(sb != null){
			sb.Remove(0, sb.Length);
		}
		sb = null;
		
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}

	void Awake () {
		GameObject goBtnOk = Utility.FindGameObject(gameObject, "BtnOk");
		UIButtonMessage uibm = goBtnOk.GetComponent<UIButtonMessage>();
		uibm.target = gameObject;
		uibm.functionName = "PanelClicked";

		// Caches each label's full text so that a click during the typewriter reveal can show it
		// whole.
		scenarioText1 = Utility.FindGameObject(gameObject, "LblScenario1").GetComponent<UILabel>().text;
		scenarioText2 = Utility.FindGameObject(gameObject, "LblScenario2").GetComponent<UILabel>().text;
		IntroPageSelecting = IntroPage.Page1;
	}

	void Start () {
		background = GameObject.Find("SlicedBG");
		cam = GameObject.Find ("Camera").GetComponent<Camera>();
		Vector3 scale = background.GetComponent<Transform>().localScale;
		// Oversizes the background by 60 units past the screen; for example, a 960 by 640 screen
		// gives 1020 by 700.
		scale.x = cam.GetScreenWidth()+60f;
		scale.y = cam.GetScreenHeight()+60f;
		background.GetComponent<Transform>().localScale = scale;
		Xmls.Instance.StartXmls();
	}

	void Update () {
	}

	enum IntroPage {
		Page1,
		Page2,
		PageEnd
	}

	/// <summary>
	/// Assigning this property has side effects: it toggles the labels or leaves the intro.
	/// </summary>
	IntroPage IntroPageSelecting {
		get { return mIntroPage; }
		set { 
			mIntroPage = value;

			switch(mIntroPage) {
			case IntroPage.Page1:
				Utility.FindGameObject(gameObject, "LblScenario1").SetActiveRecursively(true);
				Utility.FindGameObject(gameObject, "LblScenario2").SetActiveRecursively(false);
				break;
			case IntroPage.Page2:
				Utility.FindGameObject(gameObject, "LblScenario1").SetActiveRecursively(false);
				Utility.FindGameObject(gameObject, "LblScenario2").SetActiveRecursively(true);
				break;
			case IntroPage.PageEnd:
				if (AppGlobals.isCDN == true) {
					int cdnIndex = AppGlobals.GetCDNIndex("SceneTown_New");
					sb.Remove(0, sb.Length);
					// The URL is the bundle base URL followed by the download path of the
					// SceneTown_New entry; sb is cleared first because it is reused.
					string url = sb.AppendFormat("{0}{1}", 
						AppGlobals.bundleBaseUrl, 
						AppGlobals.cdnInfo[cdnIndex].downloadUrl).ToString();
					int version = AppGlobals.cdnInfo[cdnIndex].version;
					AssetBundle bundle = AssetBundleManager.getAssetBundle(url, version);
					Object targetObj = bundle.mainAsset;
				}
				Application.LoadLevel("GameBuild");
				break;
			}
		}
	}

	private void PanelClicked() {
		switch(mIntroPage) {
		case IntroPage.Page1:
			TypewriterEffect tw1 = Utility.FindGameObject(gameObject, "LblScenario1").GetComponent<TypewriterEffect>();
			if(tw1 == null) {
				// Page1 + 1 is Page2, and Page2 + 1 is PageEnd, which loads the next level.
				IntroPageSelecting = IntroPageSelecting + 1;
			} else {
				// Removing the typewriter component and restoring the cached text shows the page
				// fully, and the next click then advances.
				Destroy(tw1);
				Utility.FindGameObject(gameObject, "LblScenario1").GetComponent<UILabel>().text = scenarioText1;
			}
			break;
		case IntroPage.Page2:
			TypewriterEffect tw2 = Utility.FindGameObject(gameObject, "LblScenario2").GetComponent<TypewriterEffect>();
			if(tw2 == null) {
				IntroPageSelecting = IntroPageSelecting + 1;
			} else {
				Destroy(tw2);
				Utility.FindGameObject(gameObject, "LblScenario2").GetComponent<UILabel>().text = scenarioText2;
			}
			break;
		}
	}

	private void SkipClicked() {
		// Jumps straight to PageEnd, leaving the intro.
		IntroPageSelecting = IntroPage.PageEnd;
	}
}
