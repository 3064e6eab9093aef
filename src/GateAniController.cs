/*
 * Fades a `tk2dAnimatedSprite` in from transparent to opaque by 0.1 per frame. After
 * `SetAutoDestroy` it fades the sprite back out to zero, so ten frames cover each full fade.
 */
using UnityEngine;

public class GateAniController : MonoBehaviour
{
    bool isDestroy;

    float alpha;

	void Start ()
    {
    
    }
	
	void Update ()
    {
        if (isDestroy)
        {
            alpha -= 0.1f;
            if (alpha < 0)
            {
                alpha = 0;
            }
            GetComponent<tk2dAnimatedSprite>().color = new Color(1, 1, 1, alpha);
        }
        else
        {
            // Once alpha reaches 1, the colour is no longer rewritten each frame.
            if (alpha < 1)
            {
                alpha += 0.1f;
                if (alpha > 1)
                {
                    alpha = 1;
                }
                GetComponent<tk2dAnimatedSprite>().color = new Color(1, 1, 1, alpha);
            }
        }
    }

    public void SetAutoDestroy()
    {
        isDestroy = true;
    }

	void OnDestroy()
	{
	}
}
