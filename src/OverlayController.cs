/*
 * Fades a `tk2dSprite` in at `alphaSpeed` per second until opaque. After `SetFadeOut` it fades out
 * the same way and destroys its object once alpha drops below zero.
 */
using UnityEngine;

public class OverlayController : MonoBehaviour
{
    bool isFadeOut;

    float alpha;
    public float alphaSpeed = 0.01f;

    void Start ()
    {
    
    }
	
	void Update ()
    {
        // The colour is written before alpha is stepped, so the sprite shows the previous frame's
        // value.
        if (GetComponent<tk2dSprite>() != null)
        {
            Color color = GetComponent<tk2dSprite>().color;
            color.a = alpha;
            GetComponent<tk2dSprite>().color = color;
        }

        if (!isFadeOut)
        {
            // At the default 0.01 per second a full fade-in takes 100 seconds.
            alpha += (alphaSpeed * Time.deltaTime);
            if (alpha > 1)
            {
                alpha = 1;
            }
        }
        else
        {
            alpha -= (alphaSpeed * Time.deltaTime);
            if (alpha < 0)
            {
                alpha = 0;
                // Returns right after `Destroy` so nothing else runs this frame.
                Destroy(this.gameObject);
                return;
            }
        }
	}

    public void SetFadeOut()
    {
        isFadeOut = true;
    }

    void OnDestroy()
    {
    }
}
