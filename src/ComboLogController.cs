/*
 * Shows a combo text that slides to a spawn point taken from BattleControl, then fades and
 * destroys itself. Reset sets the text, places the label 1.4166666 units right of that point and
 * restarts the timers. Move, called from Update each frame, finishes the slide before the fade can
 * progress once viewTime seconds pass.
 */
using UnityEngine;

public class ComboLogController : MonoBehaviour {
	BattleControl btlCtrl;
	private int moveAni = 4;
	public int logFadeFrame = 6;
	public float viewTime = 1.2f;
	int fadeAni;
	float fadeTime;	

	// Use this for initialization
	void Start () {
		this.btlCtrl = GameObject.Find("BattleControl").GetComponent<BattleControl>();
		this.fadeTime = Time.time + this.viewTime;
	}
	
	// Update is called once per frame
	void Update () {
		if(this.btlCtrl == null)
		{
			this.btlCtrl = GameObject.Find("BattleControl").GetComponent<BattleControl>();
		}
		Move();
	}

	public void Reset(string log)
	{
		// Reset can be called on a freshly created label before its Start has run, so it finds
		// BattleControl itself.
		if(this.btlCtrl == null)
		{			
			this.btlCtrl = GameObject.Find("BattleControl").GetComponent<BattleControl>();
		}
		this.fadeTime = Time.time + this.viewTime;
		this.moveAni = 4;
		this.fadeAni = this.logFadeFrame;
		this.GetComponentInChildren<UILabel>().text = log;
		Vector3 combPos = this.btlCtrl.GetComboLogGenPoint().GetComponent<Transform>().position;
		combPos.x = this.btlCtrl.GetComboLogGenPoint().GetComponent<Transform>().position.x + 1.4166666f;
		this.GetComponent<Transform>().position = combPos;
		
	}
	
	private void Move()
	{
		// The slide halves the gap to the spawn point on four frames and snaps on the fifth: from
		// Reset's offset of 1.4166666 the x gap goes 0.708, 0.354, 0.177, 0.089, then 0. Resetting
		// fadeAni here keeps the fade at its first step until the slide ends.
		if(this.moveAni > -1)
		{
			Vector3 basePos = this.btlCtrl.GetComboLogGenPoint().GetComponent<Transform>().position;
			Vector3 targetPos;
			if(this.moveAni == 0)
			{
				targetPos = basePos;
			}else{
				targetPos = basePos;
				targetPos.x += (this.GetComponent<Transform>().position.x - basePos.x) / 2;					
				targetPos.y += (this.GetComponent<Transform>().position.y - basePos.y) / 2;					
			}
			this.GetComponent<Transform>().position = targetPos;
			this.moveAni--;
			this.fadeAni = this.logFadeFrame;
		}
		else if(this.GetComponent<Transform>().position.z != 1)
		{
			Vector3 pos = this.GetComponent<Transform>().position;
			pos.z += 0.001f;
			this.GetComponent<Transform>().position = pos;
		}

		// With logFadeFrame 6 the alpha steps 5/6, 4/6 down to 0 over six frames, and the seventh
		// frame takes fadeAni to -1 and destroys the object.
		if(this.fadeTime < Time.time)
		{
			fadeAni--;
			if(fadeAni < 0)
			{
				fadeAni = 0;
				Destroy(this.gameObject);
			}else{
				Color col = this.GetComponentInChildren<UILabel>().color;
				col.a = (float)this.fadeAni / (float)this.logFadeFrame;
				this.GetComponentInChildren<UILabel>().color = col;
				Color colBase = this.GetComponentInChildren<UISprite>().color;
				colBase.a = (float)this.fadeAni / (float)this.logFadeFrame;
				this.GetComponentInChildren<UISprite>().color = colBase;
			}
		}
	}


	void OnDestroy()
	{
		btlCtrl = null;
	}
}
