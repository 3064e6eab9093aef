using UnityEngine;
using System.Collections;

/// <summary>
/// A face picture loaded from the URL it is given (the player's own or another user's), unlike
/// FaceThumbnail, which reads its URL from its friend-list row.
/// </summary>
public class MyThumbnail : MonoBehaviour
{
	string url = "0";

	public void SetUrl(string url)
	{
		this.url = url;
		StartCoroutine(LoadFace());
	}

	IEnumerator LoadFace()
	{
		if (url != null && url.Trim() != string.Empty && url.Trim() != "0") {
			WWW www = new WWW(url.Trim());
			yield return www;
			this.renderer.material.mainTexture = www.texture;
		}
	}

	void OnDestroy()
	{
		url = null;
	}
}
