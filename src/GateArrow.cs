/*
 * Keeps an arrow sprite pinned each frame near the left or right edge of the map camera, 20 units
 * above its centre. The side follows the sign of its x scale, and it bobs outward by up to 12
 * units.
 */
using UnityEngine;

public class GateArrow : MonoBehaviour
{
    BattleControl btlCtrl;

    int ani;

    void Start ()
    {
    
    }
	
	void Update ()
    {
		if (btlCtrl == null)
			btlCtrl = GameObject.Find("BattleControl").GetComponent<BattleControl>();

		// `ani` cycles 0..24, so `ani`/2 adds 0 to 12 units to the offset over a 25-frame loop.
		ani++;
		if (ani > 24)
		{
			ani = 0;
		}

		float offset = btlCtrl.GetMapCameraW()/2 - 50 + (ani/2f);
        Vector3 newPos = btlCtrl.mapCamera.GetComponent<Transform>().position;
        if (GetComponent<Transform>().localScale.x < 0)
		{
			newPos.x -= offset;
        }
        else
        {
			newPos.x += offset;
        }

		newPos.y += 20;
		// A fixed depth, overriding the camera's z.
		newPos.z = -601;

		GetComponent<Transform>().position = newPos;
    }

	void OnDestroy()
	{
        btlCtrl = null;
	}
}
