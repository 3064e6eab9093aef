/*
 * Runs a reset-confirmation popup. Awake finds its child controls, routes OK, Cancel and input
 * submit to this object, and fills the instructions label. Map touch is turned off while the popup
 * is open and turned back on by Cancel or by a correct code. A correct code flags the user data as
 * reset. If the main map UI exists, it also resets user and building data and starts loading the
 * title scene. A wrong code shows an alert.
 */
using UnityEngine;

public class ResetPopManager : MonoBehaviour
{
    private string strMemo;

    private GameObject mapUIMgr;
    private GameObject inputResetCode;

    private void Awake()
    {
        // Stays null when no object named "Map Main UI" exists. ResetOkClicked uses this to decide
        // whether a full data reset and scene change happen.
        mapUIMgr = GameObject.Find("Map Main UI");

        GameObject infoPanel = Utility.FindGameObject(gameObject, "InfoPanel");
        GameObject btnOk = Utility.FindGameObject(infoPanel, "BtnOk");
        GameObject btnCancel = Utility.FindGameObject(infoPanel, "BtnCancel");
        inputResetCode = Utility.FindGameObject(infoPanel, "InputMemo");
        GameObject lblManual = Utility.FindGameObject(infoPanel, "LblManual");

        UIButtonMessage btmsg = btnOk.GetComponent<UIButtonMessage>();
        btmsg.target = gameObject;
        btmsg.functionName = "ResetOkClicked";
        btmsg = btnCancel.GetComponent<UIButtonMessage>();
        btmsg.target = gameObject;
        btmsg.functionName = "ResetCancelClicked";

        UIInput uiInput = inputResetCode.GetComponent<UIInput>();
        uiInput.eventReceiver = gameObject;
        uiInput.functionName = "InputResetCodeSubmit";

        lblManual.GetComponent<UISysFontLabel>().Text = StringText.InitToken(StringId.Str_ResetManual, null);
        lblManual.GetComponent<UISysFontLabel>().MakePixelPerfect();

        // Empties the input's label at startup so that OK never reads leftover text.
        Utility.FindGameObject(inputResetCode, "Label").GetComponent<UILabel>().text = string.Empty;
    }

    private void Start()
    {
        MapManager.isMapTouchActive = false;
    }

    private void Update()
    {
        // Escape is handled only while the network check returns false and no network load is
        // running.
        if (!NetworkManager.CheckNet() && !NetLoad.isNetLoad) {
            if (Input.GetKeyDown(KeyCode.Escape)) {
                GameObject pop = GameObject.Find("PopupAlert(Clone)");
                GameObject pop2 = GameObject.Find("MainReward");
                if (pop != null) {	//팝업 띄워진게 있으면 걔부터 지우고 그 다음 팝업에서 다시 확인
                    PopupAlertBtnClicked(Utility.FindGameObject(GameObject.Find("PopupAlert(Clone)"), "BtnOk"));
                } else if (pop2 != null) {
                    return;
                } else {
                    ResetCancelClicked();
                }
            }
        }
    }
	
    private void OnDestroy()
    {
        strMemo = null;
        mapUIMgr = null;
        inputResetCode = null;
        // Frees unused assets and forces a garbage collection after the popup closes.
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }

    
    private void ResetOkClicked()
    {
        // Reads the label directly instead of relying on InputResetCodeSubmit, so OK works even if
        // the input was never submitted. Surrounding whitespace is ignored in the comparison.
        strMemo = Utility.FindGameObject(inputResetCode, "Label").GetComponent<UILabel>().text;
        if (strMemo.Trim() == "fantasticheroes") {
            Debug.Log("----reset-ok");

            MapManager.isMapTouchActive = true;
            UserData.Instance.isGameReset = true;

            if (mapUIMgr != null) {
                UserData.Instance.Reset(false);
                BuildingManager.Instance.Reset();
                Application.LoadLevelAsync("AOH_Title");
                // Destroying the popup also runs OnDestroy's asset unload while the title scene is
                // loading.
                Destroy(gameObject);
            } else {
                Destroy(gameObject);
            }
        } else {
            Strings.ShowPopupAlertMsg(gameObject, MsgId.MsgWrongResetCode);
        }
    }

    private void ResetCancelClicked()
    {
        MapManager.isMapTouchActive = true;
        Destroy(gameObject);
    }

    private void InputResetCodeSubmit()
    {
        strMemo = Utility.FindGameObject(inputResetCode, "Label").GetComponent<UILabel>().text;
    }

    private void PopupAlertBtnClicked(GameObject sender)
    {
        // The sender is the alert's BtnOk. Its parent holds the PopupAlertManager, and destroying
        // that manager's uiRoot closes the whole alert.
        GameObject uiRoot = sender.transform.parent.gameObject;
        PopupAlertManager popManager = uiRoot.GetComponent<PopupAlertManager>();
        Destroy(popManager.uiRoot);
    }
}
