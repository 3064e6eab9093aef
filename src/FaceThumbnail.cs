/*
 * Loads a friend's face picture onto this object's material. The parent's name gives the friend's
 * index, and each download waits an extra half second per index.
 */
using UnityEngine;
using System;
using System.Collections;

public class FaceThumbnail : MonoBehaviour
{
	string url = "0";

	IEnumerator Start()
	{
		int index = int.Parse(this.gameObject.transform.parent.name);
		url = UserData.Instance.friendUsers[index].faceImageUrl.Trim();
		yield return new WaitForSeconds(0.5f);
		if (url != null && url != string.Empty && url != "0") {
			yield return new WaitForSeconds(0.5f * index);
			WWW www = new WWW(url);
			yield return www;
			this.renderer.material.mainTexture = www.texture;
		}
	}
	
	void OnDestroy()
	{
		url = null;
	}
}
