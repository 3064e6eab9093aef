/*
 * Turns MsgId values into text from the loaded message table and opens select or alert pop-ups
 * built from town prefabs. Each Show method except ShowPopupAlertMsgAbsolute first returns null
 * while a PopupSelect or PopupAlert clone already exists, which keeps to one pop-up at a time. The
 * new pop-up's PopupPanel manager gets the target object and the message, plus tokens or a
 * StringBuilder when they carry content. The pop-up's root Transform is returned.
 */
using UnityEngine;

using System; 
using System.Text;


public class Strings : MonoBehaviour 
{
	public static int GetMsgId(string text)
	{
		// Matches the enum name without regard to case and returns its integer value; Enum.Parse
		// throws if the text names no MsgId.
		return (int)Enum.Parse(typeof(MsgId),text,true);
	}
	
	public static string GetMsgName(MsgId msg)
	{
		string msg_name = Enum.GetName(typeof(MsgId),(int)msg);
		return msg_name;
	}
	
	public static Transform ShowPopupSelectMsg(GameObject target, MsgId msg, params string[] strToken)
	{
		// Unity names an instantiated prefab with a "(Clone)" suffix, so these finds detect a
		// pop-up opened by any Show method; callers must handle the null return.
		if(GameObject.Find("PopupSelect(Clone)") != null)
		{
			return null;
		}
		if(GameObject.Find("PopupAlert(Clone)") != null)
		{
			return null;
		}
		GameObject popup_obj = Instantiate(Utility.GetTownPrefab("Map/PopupSelect")) as GameObject;
		Transform popup_transform = popup_obj.transform;
		PopupSelectManager popup_mgr = Utility.FindGameObject(popup_transform.gameObject,"PopupPanel").GetComponent<PopupSelectManager>();	
		// A call that lists no tokens binds to the two-argument overload instead, so null reaches
		// this branch only from a string[] variable holding null.
		if(strToken != null)
		{
			popup_mgr.InitPopupt(target, msg, strToken);
		}
		else
		{
			popup_mgr.InitPopupt(target, msg);
		}
		return popup_transform;
	}
    public static Transform ShowPopupSelectMsg(GameObject target, MsgId msg, System.Text.StringBuilder sb)
    {
        if (GameObject.Find("PopupSelect(Clone)") != null)
        {
            return null;
        }
        if (GameObject.Find("PopupAlert(Clone)") != null)
        {
            return null;
        }
        GameObject popup_obj = Instantiate(Utility.GetTownPrefab("Map/PopupSelect")) as GameObject;
        Transform popup_transform = popup_obj.transform;
        PopupSelectManager popup_mgr = Utility.FindGameObject(popup_transform.gameObject, "PopupPanel").GetComponent<PopupSelectManager>();
        // An empty builder counts as no tokens and falls back to the plain message.
        if (sb != null && sb.Length > 0)
        {
            popup_mgr.InitPopupt(target, msg, sb);
        }
        else
        {
            popup_mgr.InitPopupt(target, msg);
        }
        return popup_transform;
    }
	public static Transform ShowPopupSelectMsg(GameObject target, MsgId msg)
	{
		if(GameObject.Find("PopupSelect(Clone)") != null)
		{
			return null;
		}
		if(GameObject.Find("PopupAlert(Clone)") != null)
		{
			return null;
		}
		GameObject popup_obj = Instantiate(Utility.GetTownPrefab("Map/PopupSelect")) as GameObject;
		Transform popup_transform = popup_obj.transform;
		PopupSelectManager popup_mgr = Utility.FindGameObject(popup_transform.gameObject,"PopupPanel").GetComponent<PopupSelectManager>();
		popup_mgr.InitPopupt(target, msg);
		return popup_transform;
	}
	
	public static Transform ShowPopupAlertMsg(GameObject target, MsgId msg, params string[] strToken)
	{
		if(GameObject.Find("PopupSelect(Clone)") != null)
		{
			return null;
		}
		if(GameObject.Find("PopupAlert(Clone)") != null)
		{
			return null;
		}
		GameObject popup_obj = Instantiate(Utility.GetTownPrefab("Map/PopupAlert")) as GameObject;
		Transform popup_transform = popup_obj.transform;
		PopupAlertManager popup_mgr = Utility.FindGameObject(popup_transform.gameObject,"PopupPanel").GetComponent<PopupAlertManager>();	
		if(strToken != null)
		{
			popup_mgr.InitPopupt(target, msg, strToken);
		}
		else
		{
			popup_mgr.InitPopupt(target, msg);
		}
		return popup_transform;
	}
    public static Transform ShowPopupAlertMsg(GameObject target, MsgId msg, System.Text.StringBuilder sb)
    {
        if (GameObject.Find("PopupSelect(Clone)") != null)
        {
            return null;
        }
        if (GameObject.Find("PopupAlert(Clone)") != null)
        {
            return null;
        }
        GameObject popup_obj = Instantiate(Utility.GetTownPrefab("Map/PopupAlert")) as GameObject;
        Transform popup_transform = popup_obj.transform;
        PopupAlertManager popup_mgr = Utility.FindGameObject(popup_transform.gameObject, "PopupPanel").GetComponent<PopupAlertManager>();
        if (sb != null && sb.Length > 0)
        {
            popup_mgr.InitPopupt(target, msg, sb);
        }
        else
        {
            popup_mgr.InitPopupt(target, msg);
        }
        return popup_transform;
    }
	public static Transform ShowPopupAlertMsg(GameObject target, MsgId msg)
	{
		if(GameObject.Find("PopupSelect(Clone)") != null)
		{
			return null;
		}
		if(GameObject.Find("PopupAlert(Clone)") != null)
		{
			return null;
		}
		GameObject popup_obj = Instantiate(Utility.GetTownPrefab("Map/PopupAlert")) as GameObject;
		Transform popup_transform = popup_obj.transform;
		PopupAlertManager popup_mgr = Utility.FindGameObject(popup_transform.gameObject,"PopupPanel").GetComponent<PopupAlertManager>();
		popup_mgr.InitPopupt(target, msg);
		return popup_transform;
	}

	/// <summary>
	/// Skips the open-pop-up check, so this alert appears even while another pop-up is open.
	/// </summary>
	public static Transform ShowPopupAlertMsgAbsolute(GameObject target, MsgId msg)
	{
		GameObject popup_obj = Instantiate(Utility.GetTownPrefab("Map/PopupAlert")) as GameObject;
		Transform popup_transform = popup_obj.transform;
		PopupAlertManager popup_mgr = Utility.FindGameObject(popup_transform.gameObject,"PopupPanel").GetComponent<PopupAlertManager>();
		popup_mgr.InitPopupt(target, msg);
		return popup_transform;
	}
	
	public static string InitString(MsgId index)
	{
		string result;		
		// TryGetValue leaves result null when the name is not a key, so a missing message returns
		// null.
		Xmls.Instance.msgs.TryGetValue(GetMsgName(index), out result);	
		return result;
	}
	
	public static string Init(MsgId index)
	{
		return InitToken(index, null);
	}
	
	public static string InitToken(MsgId index, string[] strToken)
	{
		string strSrc;		
		Xmls.Instance.msgs.TryGetValue(GetMsgName(index), out strSrc);
		
		string result = string.Empty;
		int i = 0;
		// Unlike StringText.InitToken, the text is always scanned here, so a message with
		// placeholders needs a token array long enough for every digit it names.
		while(i < strSrc.Length)
		{
			if(strSrc[i].Equals('{'))
			{
				int tokenNumber = Convert.ToInt32(strSrc[i+1] - '0');
				result += strToken[tokenNumber];
				i += 3;   // '{', number, '}' 총 3글자 뜀 .	
			}
			else
			{
				result += strSrc[i];	
				i++;
			}
		}
		// Rejoining the '|' pieces puts a newline between pieces but none after the last; "A|B|"
		// gives "A\nB\n" because the trailing empty piece still counts.
		string[] resultParse = result.Split('|');
		string resultStr = string.Empty;
		int j = 0;
		foreach(string tempStr in resultParse)
		{
			resultStr += tempStr;
			if(j < resultParse.Length - 1)
			{
				resultStr += "\n";
			}
			j++;
		}
				
		return resultStr;
	}
}
