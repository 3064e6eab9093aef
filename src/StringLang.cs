/*
 * Converts TextLang values to names and ids and fetches their strings from a loaded text table.
 */
using System;

using UnityEngine;

public class StringLang : MonoBehaviour
{
	public static int GetTextId(string text)
	{
		// Case is ignored; an unknown name throws.
		return (int)Enum.Parse(typeof(TextLang), text, true);
	}

	public static string GetTextName(TextLang textLang)
	{
		return Enum.GetName(typeof(TextLang), (int)textLang);
	}

	public static string GetTextLang(TextLang textLang)
	{
		string result;

		Xmls.Instance.textLang.TryGetValue(StringLang.GetTextName(textLang), out result);
	
		return result;
	}
}
