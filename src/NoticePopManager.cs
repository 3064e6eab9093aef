/*
 * Shows a notice poster downloaded from the address given to SetURL, with a dot spinner until it
 * arrives. Start is a coroutine that waits a second, downloads the image with WWW and stores its
 * size. Update sees the nonzero size, marks the poster loaded and calls SetPosterSize to scale the
 * poster and place the close button. After that, Update springs the poster panel back inside its
 * scroll range and closes the popup on Escape. With the default "0", a null or an empty address,
 * nothing is downloaded and the close button shows at once.
 */
using UnityEngine;
using System.Collections;

public class NoticePopManager : MonoBehaviour
{
	GameObject[] objLoadingPoint;
	GameObject panelAni;
	GameObject panelPoster;
	GameObject gridGO;
	GameObject posterImgGO;
	GameObject btnClose;
	bool isLoaded;
	float width;
	float height;
	float updateTime;
	int curPointIndex = 0;

	/// <summary>
	/// Start reads this only once, so a value set after Start has begun is ignored.
	/// </summary>
	string url = "0";

	void Awake()
	{
		panelAni = Utility.FindGameObject(gameObject, "AniPanel");

		panelPoster = Utility.FindGameObject(gameObject, "PosterPanel");
		gridGO = Utility.FindGameObject(panelPoster, "UIGrid");
		posterImgGO = Utility.FindGameObject(gridGO, "PosterImg");

		btnClose = Utility.FindGameObject(gameObject, "BtnClose");
		UIButtonMessage event1 = btnClose.GetComponent<UIButtonMessage>();
		event1.target = gameObject;
		event1.functionName = "CloseButtonClicked";

		panelPoster.SetActive(false);
		btnClose.SetActive(false);
	}

	IEnumerator Start()
	{
		if (url != null && url != string.Empty && url != "0") {
			yield return new WaitForSeconds(1f);
			
			WWW temp_www = new WWW(url);
			yield return temp_www;
			
			panelPoster.SetActive(true);
			posterImgGO.GetComponent<MeshRenderer>().material.mainTexture = temp_www.texture;
			
			width = temp_www.texture.width;
			height = temp_www.texture.height;
		}
		else {
			isLoaded = true;
			btnClose.SetActive(true);
			panelAni.SetActive(false);
		}
	}

	void Update()
	{
		if (!isLoaded) {
			if (objLoadingPoint == null) {
				objLoadingPoint = new GameObject[12];
				for (int i=0; i<12; i++) {
					objLoadingPoint[i] = Utility.FindGameObject(gameObject, "SprLoadingPoint" + (i+1));
					objLoadingPoint[i].SetActive(true);
				}
			}
			else {
				//Loading Animation.
				updateTime -= Time.deltaTime;
				// updateTime starts at 0, so the first fade step comes on the Update after the
				// dots are found; steps then follow every 0.1 s of frame time.
				if (updateTime <= 0f) {
					updateTime = 0.1f;
					float k = 1f;
					int idx = curPointIndex;
					int idx1 = 0;
					for (int j=0; j<12; j++) {
						if (idx1 < 5) {
							objLoadingPoint[idx].GetComponent<UISprite>().color = new Color(1, 1, 1, k);
							k -= 0.15f;
							idx1 += 1;
						}
						else {
							objLoadingPoint[idx].GetComponent<UISprite>().color = new Color(1, 1, 1, 1);
						}
						
						idx += 1;
						if (idx >= 12) {
							idx = 0;
						}
					}
					
					curPointIndex += 1;
					if (curPointIndex >= 12) {
						curPointIndex = 0;
					}
				}
			}
			
			// Width and height stay 0 until the download coroutine sets them, which is how Start
			// hands the loaded image to Update.
			if (width != 0 || height != 0) {
				isLoaded = true;
				SetPosterSize(width, height);
			}
		}
		else {
			// Posters taller than 480 can scroll; the panel's y is pulled back into the range 0 to
			// height - 480 at 20 times its overshoot per second. With height 800 and y at 350, it
			// moves down by 600 × deltaTime.
			if (height > 480) {
				if (panelPoster.transform.localPosition.y < 0) {
					Vector3 value = panelPoster.GetComponent<Transform>().localPosition;
					value.y += (-panelPoster.transform.localPosition.y * 20f) * Time.deltaTime;
					panelPoster.transform.localPosition = value;
				}

				if (panelPoster.transform.localPosition.y > (height - 480)) {
					Vector3 value = panelPoster.GetComponent<Transform>().localPosition;
					value.y += ((height - 480) - panelPoster.transform.localPosition.y) * 20f * Time.deltaTime;
					panelPoster.transform.localPosition = value;
				}
			}

			// Escape closes the popup only when there is no network activity, no loading overlay
			// and no MainReward object.
			if (!NetworkManager.CheckNet() && !NetLoad.isNetLoad && Input.GetKeyDown(KeyCode.Escape)) {
				if (GameObject.Find("MainReward") != null) {
					return;
				}

				CloseButtonClicked();
			}
		}
	}

	void SetPosterSize(float w, float h)
	{
		Vector3 value = posterImgGO.GetComponent<Transform>().localScale;
		value.x = w;
		value.y = h;
		posterImgGO.GetComponent<Transform>().localScale = value;

		// A poster taller than 480 moves down by half its excess: a height of 800 gives 160.
		float ty = (h - 480) / 2;
		if (ty > 0f) {
			Vector3 value1 = posterImgGO.GetComponent<Transform>().localPosition;
			value1.y -= ty;
			posterImgGO.GetComponent<Transform>().localPosition = value1;
		}

		btnClose.SetActive(true);
		if (w < 800) {
			Vector3 value2 = btnClose.GetComponent<Transform>().localPosition;
			// For posters narrower than 800, x is half the width less 30: a width of 600 gives
			// 270.
			value2.x = (w - 60) / 2f;
			btnClose.GetComponent<Transform>().localPosition = value2;
		}

		gridGO.GetComponent<UIGrid>().cellWidth = w;
		gridGO.GetComponent<UIGrid>().cellHeight = h;
		panelAni.SetActive(false);
	}

	public void SetURL(string temp_url)
	{
		Debug.Log("---notice_url=" + temp_url);

		url = temp_url;
	}
	
	private void OnDestroy()
	{
		objLoadingPoint = null;
		panelAni = null;
		panelPoster = null;
		gridGO = null;
		posterImgGO = null;
		btnClose = null;
		url = null;

		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}

	void CloseButtonClicked()
	{
		Debug.Log("----CloseButtonClicked");

		GameObject mapMainUI = GameObject.Find("Map Main UI");
		if (mapMainUI != null) {
			MapManager.isMapTouchActive = true;
			mapMainUI.GetComponent<MapUIManager>().PlaySound(MapSound.EFT_023_BRD_MOVE);
			// The noticePop reference on the map UI is cleared before this object is destroyed.
			mapMainUI.GetComponent<MapUIManager>().noticePop = null;
		}

		Destroy(gameObject);
	}
}
