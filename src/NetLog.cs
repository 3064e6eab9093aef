/*
 * Resolves log strings: GetStrName turns a NetLogId into its enum member name, which Init uses as
 * the key into Xmls.Instance.netLog.
 */
using UnityEngine;
using System.Security.Cryptography;

public class NetLog : MonoBehaviour {

	public static string GetStrName(NetLogId str_id){
		return System.Enum.GetName(typeof(NetLogId),(int)str_id);
	}

	public static string Init(NetLogId str_id){
		string logStr;
		Xmls.Instance.netLog.TryGetValue(GetStrName(str_id),out logStr);

		return logStr;
	}


}

public class NetLogData{
	// string
	public string actName	= string.Empty;
	public string method	= string.Empty;

	public int addExp;
	public int actID;
	public int assetID;
	public int addVal;

	public GameObject target;

}
