/*
 * Fills an alert popup's label from the message table and points its OK button at the target's
 * PopupAlertBtnClicked. Three overloads build the text: one uses the stored message as it is, one
 * replaces {n} markers with tokens, and one applies String.Format with arguments split on '|'. In
 * each overload a '|' in the final text becomes a line break. The reusable StringBuilder is
 * cleared before each build and released in OnDestroy.
 */
using UnityEngine;
using System.Text;

public class PopupAlertManager : MonoBehaviour {

	public GameObject uiRoot;
	public GameObject target;
	public MsgId msgId;
	StringBuilder sb = new StringBuilder();

	// Use this for initialization
	void Awake()
	{
		// The popup's root is three parents up. The click handlers destroy this object to close
		// the popup.
		uiRoot = this.gameObject.transform.parent.parent.parent.gameObject;
	}

	void OnDestroy()
	{
		uiRoot = null;
		target = null;

		if(sb != null)
		{
			sb.Remove(0, sb.Length);
		}
		sb = null;
	}
	
	public void InitPopupt(GameObject targetObj, MsgId index)
	{
		target = targetObj;
		msgId = index;
		string message;
		Xmls.Instance.msgs.TryGetValue(Strings.GetMsgName(msgId), out message);
		
		GameObject btnOk = Utility.FindGameObject(this.gameObject, "BtnOk");
		// The OK button is tagged "0", the same tag the select popups use for their yes button.
		btnOk.tag = "0";
		UIButtonMessage umessage = btnOk.GetComponent<UIButtonMessage>();
		umessage.target = target;
		umessage.functionName = "PopupAlertBtnClicked";
		
		GameObject lblMsg = Utility.FindGameObject(this.gameObject, "LblMsg");
		// '|' separates lines. For example, "A|B|C" becomes "A\nB\nC", with no trailing newline.
		string[] messages = message.Split('|');
		int idx = 0;
		sb.Remove(0, sb.Length);
		foreach(string msg in messages)
		{
			sb.Append(msg);
			if (idx < messages.Length - 1)
				sb.Append("\n");
			idx++;
		}
		lblMsg.GetComponent<UISysFontLabel>().Text = sb.ToString();
		message = null;
		messages = null;
		btnOk = null;
		lblMsg = null;
	}
	
	public void InitPopupt(GameObject targetObj, MsgId index, string[] strToken)
	{
		this.target = targetObj;
		this.msgId = index;
		string message;
		Xmls.Instance.msgs.TryGetValue(Strings.GetMsgName(msgId), out message);
		string sentences = string.Empty;
		
		// The digit after '{' indexes strToken, and i += 2 skips that digit and the closing
		// character. For example, "Get {0} gold" with {"50"} gives "Get 50 gold". Only
		// single-digit indexes are read.
		for(int i=0; i<message.Length; i++)
		{
			if(message[i].Equals('{'))
			{
				int count  = System.Convert.ToInt32(message[i+1] - 48);
				sentences += strToken[count];
				i += 2;
			}
			else
			{
				sentences += message[i];
			}
		}
		
		GameObject btnOk = Utility.FindGameObject(this.gameObject, "BtnOk");
		btnOk.tag = "0";
		UIButtonMessage umessage = btnOk.GetComponent<UIButtonMessage>();
		umessage.target = target;
		umessage.functionName = "PopupAlertBtnClicked";
		
		
		GameObject lblMsg = Utility.FindGameObject(this.gameObject, "LblMsg");
		string[] messages = sentences.Split('|');
		int idx = 0;
		sb.Remove(0, sb.Length);
		foreach(string msg in messages)
		{
			sb.Append(msg);
			if (idx < messages.Length - 1)
				sb.Append("\n");
			idx++;
		}
		lblMsg.GetComponent<UISysFontLabel>().Text = sb.ToString();
		message = null;
		sentences = null;
		messages = null;
		btnOk = null;
		lblMsg = null;
	}
	
	public void InitPopupt(GameObject targetObj, MsgId index, StringBuilder sbStr)
	{
		this.target = targetObj;
		this.msgId = index;
		string message;
		Xmls.Instance.msgs.TryGetValue(Strings.GetMsgName(msgId), out message);
	
		
		// sbStr holds 1 to 5 format arguments split on '|'. For example, "3|gold" fills {0} with 3
		// and {1} with gold. Any other count shows the message unformatted. The '|' to newline
		// replacement then runs on the whole formatted text.
		string[] sentences = sbStr.ToString().Split('|');
		sb.Remove(0, sb.Length);
	
		if(sentences.Length == 1)
		{
			sb.AppendFormat(message, sentences[0]);
		}
		else if(sentences.Length == 2)
		{
			sb.AppendFormat(message, sentences[0], sentences[1]);
		}
		else if(sentences.Length == 3)
		{
			sb.AppendFormat(message, sentences[0], sentences[1], sentences[2]);
		}
		else if(sentences.Length == 4)
		{
			sb.AppendFormat(message, sentences[0], sentences[1], sentences[2], sentences[3]);
		}
		else if(sentences.Length == 5)
		{
			sb.AppendFormat(message, sentences[0], sentences[1], sentences[2], sentences[3], sentences[4]);
		}
		else
		{
			sb.Append(message);
		}
		sb.Replace("|", "\n");
		
		GameObject btnOk = Utility.FindGameObject(this.gameObject, "BtnOk");
		btnOk.tag = "0";
		UIButtonMessage umessage = btnOk.GetComponent<UIButtonMessage>();
		umessage.target = target;
		umessage.functionName = "PopupAlertBtnClicked";
		
		GameObject lblMsg = Utility.FindGameObject(this.gameObject, "LblMsg");
		lblMsg.GetComponent<UISysFontLabel>().Text = sb.ToString();
		
		message = null;
		sentences = null;
		btnOk = null;
		lblMsg = null;
	}
}
