/*
 * Shows a loading overlay with a ring of fading dots while NetworkManager.CheckNet() reports
 * activity, or whenever IsFreeLoad(true) forces it on. Start caches the camera, panel and
 * background children and hides them unless the overlay is forced. After that, LateUpdate shows or
 * hides them every frame and publishes the result in the static isNetLoad, which NoticePopManager
 * reads. The static flags are shared by every instance.
 */
using UnityEngine;

public class NetLoad : MonoBehaviour
{
	GameObject[] objLoadingPoint;

	GameObject cameraGO;
	GameObject panelGO;
	GameObject panelBgGO;
	GameObject sprBg;

	public static bool isFreeLoad = false;
	public static bool isFreeLoadBlack;

	System.DateTime updateTime;
	int curPointIndex = 0;
	public static bool isNetLoad;

	private void OnDestroy()
	{
		objLoadingPoint = null;

		cameraGO = null;
		panelGO = null;
		panelBgGO = null;

		sprBg = null;
	}

	void Awake()
	{

	}

	void Start()
	{
		// Spinner timing uses the clock from UserData rather than frame time.
		updateTime = UserData.Instance.NowTime();

		if (cameraGO == null) {
			cameraGO = Utility.FindGameObject(gameObject, "Camera");
		}

		if (panelGO == null) {
			panelGO = Utility.FindGameObject(gameObject, "Panel");
		}

		if (panelBgGO == null) {
			panelBgGO = Utility.FindGameObject(gameObject, "PanelBg");
			sprBg = Utility.FindGameObject(panelBgGO, "SSprBlackBg");
		}
		
		if (!isFreeLoad) {
			cameraGO.SetActive(false);
			panelGO.SetActive(false);
			panelBgGO.SetActive(false);
		}
	}

	void Update()
	{
		// The twelve sprites SprLoadingPoint1 to SprLoadingPoint12 are looked up on the first
		// Update, and the animation starts on the next one.
		if (objLoadingPoint == null) {
			objLoadingPoint = new GameObject[12];
			for (int i=0; i<12; i++) {
				objLoadingPoint[i] = Utility.FindGameObject(gameObject, "SprLoadingPoint" + (i+1));
				objLoadingPoint[i].SetActive(true);
			}
		}
		else {
			//Loading Animation.
			float deltaTime = (float)(UserData.Instance.NowTime() - updateTime).TotalSeconds;
			if (deltaTime >= 0.1f) {
				updateTime = UserData.Instance.NowTime();
				// Each 0.1 s step fades five dots, counting from curPointIndex and wrapping past
				// 11, to alpha 1, 0.85, 0.7, 0.55 and 0.4; the rest stay opaque. With
				// curPointIndex 10, the faded dots are 10, 11, 0, 1 and 2.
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
	}

	private void LateUpdate()
	{
		if (isFreeLoad) {
			isNetLoad = true;
			if (!cameraGO.activeSelf) {
				cameraGO.SetActive(true);
			}
			
			if (!panelGO.activeSelf) {
				panelGO.SetActive(true);
			}
			
			// The background alpha is chosen only when the background turns on, so a later change
			// to isFreeLoadBlack waits until the background has been hidden and shown again.
			if (!panelBgGO.activeSelf) {
				panelBgGO.SetActive(true);
				if (isFreeLoadBlack) {
					sprBg.GetComponent<UISlicedSprite>().alpha = 1;
				}
				else {
					sprBg.GetComponent<UISlicedSprite>().alpha = 0.4f;
				}
			}
		}
		else {
			if (NetworkManager.CheckNet()) {
				isNetLoad = true;
				if (!cameraGO.activeSelf) {
					cameraGO.SetActive(true);
				}
				
				if (!panelGO.activeSelf) {
					panelGO.SetActive(true);
				}
				
				if (!panelBgGO.activeSelf) {
					panelBgGO.SetActive(true);
					sprBg.GetComponent<UISlicedSprite>().alpha = 0.4f;
				}
			}
			else {
				isNetLoad = false;
				if (cameraGO.activeSelf) {
					cameraGO.SetActive(false);
				}
				
				if (panelGO.activeSelf) {
					panelGO.SetActive(false);
				}
				
				if (panelBgGO.activeSelf) {
					panelBgGO.SetActive(false);
					sprBg.GetComponent<UISlicedSprite>().alpha = 0.4f;
				}
			}
		}
	}

	public static void IsFreeLoad(bool isBool, bool isBlack = false)
	{
		isFreeLoad = isBool;
		isFreeLoadBlack = isBlack;
	}
}
