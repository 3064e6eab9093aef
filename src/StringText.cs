/*
 * Looks up a localized string by the name of its StringId and, when tokens are given, replaces
 * each {n} placeholder with tokens[n]; every '|' in the result then becomes a newline.
 */
using UnityEngine;

using System; 


public class StringText : MonoBehaviour 
{
	public static string GetStrName(StringId str_id)
	{
		string str_id_name = Enum.GetName(typeof(StringId),(int)str_id);
		return str_id_name;
	}
	
	public static string Init(StringId str_id)
	{
		return InitToken(str_id, null);
	}
	
	public static string InitToken(StringId str_id, string[] strToken)
	{	
		string strSrc;
		Xmls.Instance.stringText.TryGetValue(GetStrName(str_id), out strSrc);
		string result = string.Empty;
		int i = 0;
		if(strToken != null)
		{
			// Each placeholder is read as three characters (brace, one digit, brace), so only
			// indices 0 to 9 work; "Hi {0}|bye" with ["Tom"] gives "Hi Tom\nbye".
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
		}
		else
		{
			result = strSrc;	
		}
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
