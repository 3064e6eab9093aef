/*
 * Builds the text of a confirmation popup from the message table and routes its buttons to a
 * caller-supplied object. Each of the three InitPopupt overloads stores the target and id, looks
 * up the message by name, wires OK and Cancel to send PopupSelectBtnClicked to that target, and
 * then fills LblMsg. The overloads differ only in how the text is built: as stored, with "{n}"
 * slots filled from an array, or through composite formatting with '|'-separated arguments. A '|'
 * left in the final text becomes a line break. The StringBuilder sb is shared by all overloads and
 * cleared before each build.
 */
using UnityEngine;

public class PopupSelectManager : MonoBehaviour
{
    public	GameObject	uiRoot;
    public	GameObject	target;
    public	MsgId		msgId;
    /// <summary>
    /// Reused buffer; every InitPopupt overload empties it before writing, so no text carries over
    /// from an earlier call.
    /// </summary>
    private System.Text.StringBuilder sb = new System.Text.StringBuilder();

    private void Awake()
    {
        // Takes the great-grandparent of this object as the popup's root, so the popup must sit
        // exactly three levels below it in the hierarchy.
        uiRoot = gameObject.transform.parent.parent.parent.gameObject;
    }

    private void OnDestroy()
    {
        // Drops the object references and empties the buffer when the popup is destroyed.
        uiRoot = null;
        target = null;
        if (sb != null) {
            sb.Remove(0, sb.Length);
        }
        sb = null;
    }

    public void InitPopupt(GameObject targetObj, MsgId index)
    {
        target	= targetObj;
        msgId	= index;

        string msg;
        // If the message name is not in msgs, msg stays null.
        Xmls.Instance.msgs.TryGetValue(Strings.GetMsgName(msgId), out msg);

        GameObject btnOk = Utility.FindGameObject(gameObject, "BtnOk");
        // NGUI's UIButtonMessage passes the clicked button as the argument, so the tag lets the
        // receiving PopupSelectBtnClicked tell OK ("0") from Cancel ("1").
        btnOk.tag = "0";
        UIButtonMessage btmsg = btnOk.GetComponent<UIButtonMessage>();
        btmsg.target = target;
        btmsg.functionName = "PopupSelectBtnClicked"; 

        GameObject btnCancel = Utility.FindGameObject(gameObject, "BtnCancel");
        btnCancel.tag = "1";
        btmsg = btnCancel.GetComponent<UIButtonMessage>();
        btmsg.target = target;
        btmsg.functionName = "PopupSelectBtnClicked"; 

        GameObject btnMoreGame = Utility.FindGameObject(gameObject, "BtnMoreGame");
        // Only the end-game message shows the third button, tagged "2". Its click goes to
        // LinkMoreGames on this popup rather than to the caller's target.
        if (index == MsgId.MsgEndGame) {
            btnMoreGame.SetActive(true);
            btnMoreGame.tag = "2";
            btmsg = btnMoreGame.GetComponent<UIButtonMessage>();
            btmsg.target = gameObject;
            btmsg.functionName = "LinkMoreGames";
        } else {
            btnMoreGame.SetActive(false);
        }

        GameObject lblMsg = Utility.FindGameObject(gameObject, "LblMsg");
        // Joins the pieces with "\n" and adds none after the last piece, so "Quit?|Progress is
        // saved" becomes two lines.
        string[] msgPiece = msg.Split('|');
        int count = 0;
        sb.Remove(0, sb.Length);
        foreach (string temp in msgPiece) {
            sb.Append(temp);
            if (count < msgPiece.Length - 1) {
                sb.Append("\n");
            }
            count++;
        }
        lblMsg.GetComponent<UISysFontLabel>().Text = sb.ToString();
    }

    public void InitPopupt(GameObject targetObj, MsgId index, string[] strToken) 
    {
        target	= targetObj;
        msgId	= index;
        
        string msg;
        Xmls.Instance.msgs.TryGetValue(Strings.GetMsgName(msgId), out msg);
        
        string str = string.Empty;
        int i = 0;
        // Copies msg one character at a time. A '{' is read as a one-digit index into strToken,
        // followed by one closing character, so three characters are consumed. For example, "Get
        // {0} gold" with strToken {"50"} gives "Get 50 gold". Indices above 9 cannot be written
        // this way.
        while (i < msg.Length) {
            if (msg[i].Equals('{')) {
                int num = System.Convert.ToInt32(msg[i + 1] - '0');
                str += strToken[num];
                i += 3;
            } else {
                str += msg[i];
                i++;
            }
        }

        GameObject btnOk = Utility.FindGameObject(gameObject, "BtnOk");
        btnOk.tag = "0";
        UIButtonMessage btmsg = btnOk.GetComponent<UIButtonMessage>();
        btmsg.target = target;
        btmsg.functionName = "PopupSelectBtnClicked"; 
        
        GameObject btnCancel = Utility.FindGameObject(gameObject, "BtnCancel");
        btnCancel.tag = "1";
        btmsg = btnCancel.GetComponent<UIButtonMessage>();
        btmsg.target = target;
        btmsg.functionName = "PopupSelectBtnClicked"; 

        GameObject btnMoreGame = Utility.FindGameObject(gameObject, "BtnMoreGame");
        if (index == MsgId.MsgEndGame) {
            btnMoreGame.SetActive(true);
            btnMoreGame.tag = "2";
            btmsg = btnMoreGame.GetComponent<UIButtonMessage>();
            btmsg.target = gameObject;
            btmsg.functionName = "LinkMoreGames";
        } else {
            btnMoreGame.SetActive(false);
        }

        GameObject lblMsg = Utility.FindGameObject(gameObject, "LblMsg");
        string[] msgPiece = str.Split('|');
        int count = 0;
        sb.Remove(0, sb.Length);
        foreach (string temp in msgPiece) {
            sb.Append(temp);
            if (count < msgPiece.Length - 1) {
                sb.Append("\n");
            }
            count ++;
        }
        lblMsg.GetComponent<UISysFontLabel>().Text = sb.ToString();
    }

    public void InitPopupt(GameObject targetObj, MsgId index, System.Text.StringBuilder sbStr) 
    {
        target	= targetObj;
        msgId	= index;
        
        string msg;
        Xmls.Instance.msgs.TryGetValue(Strings.GetMsgName(msgId), out msg);

        // The builder's text is split on '|' into format arguments, so "Bob|3" supplies {0}="Bob"
        // and {1}="3".
        string[] strToken = sbStr.ToString().Split('|');
        sb.Remove(0, sb.Length);
        
        if (strToken.Length == 1) {
            sb.AppendFormat(msg, strToken[0]);
        } else if (strToken.Length == 2) {
            sb.AppendFormat(msg, strToken[0], strToken[1]);
        } else if (strToken.Length == 3) {
            sb.AppendFormat(msg, strToken[0], strToken[1], strToken[2]);
        } else if (strToken.Length == 4) {
            sb.AppendFormat(msg, strToken[0], strToken[1], strToken[2], strToken[3]);
        } else if (strToken.Length == 5) {
            sb.AppendFormat(msg, strToken[0], strToken[1], strToken[2], strToken[3], strToken[4]);
        } else {
            sb.Append(msg);
        }
        // Runs after formatting, so each '|' in the message template becomes a line break. The
        // arguments were already split on '|' and so contain none.
        sb.Replace("|", "\n");
        
        GameObject btnOk = Utility.FindGameObject(gameObject, "BtnOk");
        btnOk.tag = "0";
        UIButtonMessage btmsg = btnOk.GetComponent<UIButtonMessage>();
        btmsg.target = target;
        btmsg.functionName = "PopupSelectBtnClicked"; 
        
        GameObject btnCancel = Utility.FindGameObject(gameObject, "BtnCancel");
        btnCancel.tag = "1";
        btmsg = btnCancel.GetComponent<UIButtonMessage>();
        btmsg.target = target;
        btmsg.functionName = "PopupSelectBtnClicked"; 
        
        GameObject btnMoreGame = Utility.FindGameObject(gameObject, "BtnMoreGame");
        if (index == MsgId.MsgEndGame) {
            btnMoreGame.SetActive(true);
            btnMoreGame.tag = "2";
            btmsg = btnMoreGame.GetComponent<UIButtonMessage>();
            btmsg.target = gameObject;
            btmsg.functionName = "LinkMoreGames";
        } else {
            btnMoreGame.SetActive(false);
        }
        
        GameObject lblMsg = Utility.FindGameObject(gameObject, "LblMsg");

        lblMsg.GetComponent<UISysFontLabel>().Text = sb.ToString();
    }

    public void LinkMoreGames(GameObject target)
    {
        string key = "game";
        // Opens the plugin's dialog under the key "game" and names CallbackClose on this object as
        // the method to call back.
        var plugin = DRATADEXHub2Plugin.DRATADEXHub.plugin;
        plugin.ShowDialog(key, gameObject, "CallbackClose");
    }
    
    private void CallbackClose(string strJSON)
    {
    }
}
