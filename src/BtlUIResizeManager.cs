/*
 * Waits each frame for an object named BattleControl; once found, it scales this object's x and y
 * a single time if the screen rate is below 1.
 */
using UnityEngine;

public class BtlUIResizeManager : MonoBehaviour {
	
	private BattleControl btlCtrl;

	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if(btlCtrl == null)
		{
			GameObject go = GameObject.Find("BattleControl");
			if(go != null) {
				btlCtrl = GameObject.Find("BattleControl").GetComponent<BattleControl>();
			} else {
				return;
			}

			if(btlCtrl.GetScreenRate() < 1)
			{
				Vector3 tmp = GetComponent<Transform>().localScale;
				// Example: width 640 and rate 0.8 give 640/800*0.8 = 0.64.
				tmp.x = btlCtrl.GetScreenW()/800f*btlCtrl.GetScreenRate();
				tmp.y = btlCtrl.GetScreenW()/800f*btlCtrl.GetScreenRate();
				
				GetComponent<Transform>().localScale = tmp;
			}
		}
	}

	void OnDestroy()
	{
		btlCtrl = null;
	}
}
