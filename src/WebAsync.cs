using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// Web checks run as coroutines.
/// </summary>
public static class WebAsync
{
	/// <summary>
	/// Requests the URL and hands the callback true when it could not be reached.
	/// </summary>
	public static IEnumerator CheckForMissingURL(string url, Action<bool> isMissing)
	{
		WWW www = new WWW(url);
		yield return www;
		isMissing(www.error != null);
		www.Dispose();
	}
}
