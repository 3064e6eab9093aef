/*
 * Switches a button between two child images by giving one child's UISprite alpha 1 and the
 * other's alpha 0. Update scans the children for objects named "Pressed" and "Released" every
 * frame until both are held. Until then, BtnPressed and BtnReleased skip whichever image is still
 * missing.
 */
using UnityEngine;

public class ButtonImgSyncer : MonoBehaviour {
	private GameObject pressedBtn;
	private GameObject releasedBtn;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if(pressedBtn == null || releasedBtn == null)
		{
			Transform[] trans = this.GetComponentsInChildren<Transform>();
			for(int i = 0; i < trans.Length; i++)
			{
				if(trans[i].gameObject.name == "Pressed")
				{
					pressedBtn = trans[i].gameObject;
				}else if(trans[i].gameObject.name == "Released")
				{
					releasedBtn = trans[i].gameObject;
				}
			}
		}
	}

	/// <summary>
	/// A target needs a UISprite component; alpha 0 hides it while the object stays active.
	/// </summary>
	void SetVisable(GameObject target, bool isVisable)
	{
		if(target != null)
		{
			if(isVisable == true)
			{
				target.GetComponent<UISprite>().alpha = 1;
			}else{
				target.GetComponent<UISprite>().alpha = 0;
			}
		}
	}

	public void BtnPressed(GameObject sender)
	{
		this.SetVisable(pressedBtn, true);
		this.SetVisable(releasedBtn, false);
	}

	public void BtnReleased(GameObject sender)
	{
		this.SetVisable(pressedBtn, false);
		this.SetVisable(releasedBtn, true);
	}

	void OnDestroy()
	{
		pressedBtn = null;
		releasedBtn = null;
	}
}
