/*
 * Shows two child icons according to flags set by SetIcon. When both flags are set, Update
 * alternates which icon is visible every swapTimeGap seconds; otherwise each icon mirrors its own
 * flag. Awake must find both children before Update uses them.
 */
using UnityEngine;

public class ButtonIcons : MonoBehaviour {

	private bool isEIcon=false;
	private bool isNIcon=false;
	GameObject sprEIcon;
	GameObject sprNIcon;

	private float swapTimer;
	private float swapTimeGap = 1.6f;

	private void Awake(){
		sprEIcon = Utility.FindGameObject(this.gameObject,"SprEIcon");
		sprNIcon = Utility.FindGameObject(this.gameObject,"SprNIcon");
	}

	private void OnDestroy()
	{
		sprEIcon = null;
		sprNIcon = null;
	}

	// Use this for initialization
	void Start () {
	}

	// Update is called once per frame
	void Update () {
		if(isEIcon && isNIcon) {
			swapTimer-=Time.deltaTime;
			// swapTimer starts at zero, so the first frame with both flags set swaps at once, then
			// every 1.6 seconds.
			if(swapTimer<=0){
				swapTimer = swapTimeGap;
				if(sprEIcon.active) {
					sprEIcon.SetActive(false);
					sprNIcon.SetActive(true);
				} else {
					sprEIcon.SetActive(true);
					sprNIcon.SetActive(false);
				}
			}
		} else {
			if(isEIcon) 
				sprEIcon.SetActive(true);
			else
				sprEIcon.SetActive(false);
			if(isNIcon) 
				sprNIcon.SetActive(true);
			else
				sprNIcon.SetActive(false);

		}

	}

	public void SetIcon(bool isEvent, bool isNew)
	{
		// The flags only take effect on the next Update.
		isEIcon = isEvent;
		isNIcon = isNew;
	}
}
