/*
 * Drives an on-map object carrying `MassData`. Each frame it applies its alpha mode (fade out or
 * blink) and, while its `genPosition` matches the controller's current one, pushes itself one unit
 * per frame back inside the map and screen limits. It also moves its z to a depth derived from its
 * y. `LateUpdate` zeroes the rigidbody velocity after each frame's updates. `SetAniAction`
 * switches between the "Ani" and "Break" clips, and `ChangeAniCollection` swaps the animation
 * source.
 */
using UnityEngine;

public class MassAniController : MonoBehaviour
{
    BattleControl btlCtrl;

    int actCode;

    /// <summary>
    /// Starts at -1; `Update` acts only when it equals `ALPHA_FADEOUT` or `ALPHA_BLINK`.
    /// </summary>
    int alphaMode = -1;
    float alpha = 1.0f;

    float myPosX;
    float myPosY;
    float myPosZ;
    float moveX;
    float moveY;
    float moveZ;

    tk2dAnimatedSprite animatedSprite;

    int blinkAni;

    MassData data;

	void Start ()
    {
		animatedSprite = GetComponent<tk2dAnimatedSprite>();
        data = GetComponent<MassData>();

	}
	
	void Update ()
    {
		if (btlCtrl == null)
			btlCtrl = GameObject.Find("BattleControl").GetComponent<BattleControl>();

        if (alphaMode == CodeDefine.ALPHA_FADEOUT)
        {
            // Fades at 0.1 per frame, reaching 0 after ten frames. The object stays alive at zero
            // alpha.
            alpha -= 0.1f;
            if (alpha < 0)
            {
                alpha = 0;
            }
            SetAlpha(alpha);
        }
        else if (alphaMode == CodeDefine.ALPHA_BLINK)
        {
            // `blinkAni` cycles 0..5: values 0-2 draw opaque and 3-5 draw at 0.3, a six-frame
            // blink.
            blinkAni++;
            if (blinkAni > 5)
            {
                blinkAni = 0;
            }
            if (blinkAni < 3)
            {
                SetAlpha(1f);
            }
            else
            {
                SetAlpha(0.3f);
            }
        }

		Move();
	}

	void LateUpdate()
	{
        // Clears any velocity physics gave the body this frame, so only `Move`'s translations
        // shift it.
        GetComponent<Rigidbody>().velocity = Vector3.zero;
	}

    void Move()
    {
        myPosX = this.GetComponent<Transform>().position.x;
        myPosY = this.GetComponent<Transform>().position.y;
        myPosZ = this.GetComponent<Transform>().position.z;

        moveX = 0f;
        moveY = 0f;

		// Bounds are enforced only for the current generation position. Objects of other positions
		// keep their place apart from the z correction.
		if (btlCtrl.GetCurGenPosition() == data.genPosition)
		{
			if (myPosX + moveX < btlCtrl.GetMapLimitStartW() + btlCtrl.GetScreenOffsetLeft())
			{
				moveX = 1;
			}

			// If the left and right limits overlap, this check runs last and its -1 wins.
			if (myPosX + moveX > btlCtrl.GetMapLimitEndW() - btlCtrl.GetScreenOffsetRight())
			{
				moveX = -1;
			}

			if (myPosY + moveY < btlCtrl.GetScreenOffsetDown())
			{
				moveY = 1;
			}

			if (myPosY + moveY > btlCtrl.GetPlayHeroBasePosY() + btlCtrl.GetScreenOffsetUp())
			{
				moveY = -1;
			}
		}

        // This reduces to baseZ + (y - 2*baseY + offsetDown)/2. With baseZ 0, baseY 100,
        // offsetDown 20 and y 120, z becomes (120 - 200 + 20)/2 = -30, so a higher y gives a
        // larger z.
        float newPosZ = btlCtrl.GetPlayHeroBasePosZ() + (myPosY - (btlCtrl.GetPlayHeroBasePosY() - btlCtrl.GetScreenOffsetDown()) - btlCtrl.GetPlayHeroBasePosY()) / 2f;
        if (myPosZ != newPosZ)
        {
            // Moving by the difference makes the translation land z on `newPosZ` rather than
            // drift.
            moveZ = newPosZ - myPosZ;
        }
        else
        {
            moveZ = 0;
        }

        GetComponent<Transform>().Translate(moveX, moveY, moveZ);
    }

    public void ChangeAniCollection(string bundle_name, string path)
    {
        // May be called before `Start`, so the sprite is fetched here too. Nothing happens if the
        // object has no animated sprite.
        if (animatedSprite == null)
        {
            animatedSprite = GetComponent<tk2dAnimatedSprite>();
        }
        if (animatedSprite != null)
        {
            tk2dSpriteAnimation source = Utility.GetBattlePackTk2dSpriteAnimation(bundle_name, path);
            animatedSprite.anim = source;
            animatedSprite.Play("Ani");
        }
    }

    #region Public Get & Set
	public int GetActCode()
	{
		return actCode;
	}
    
    public int GetAlphaMode()
    {
		return alphaMode;
    }

	public void SetAlphaMode(int mode)
	{
		alphaMode = mode;
        // `ALPHA_NONE` restores full opacity at once. The other modes only take effect on the next
        // `Update`.
        if (mode == CodeDefine.ALPHA_NONE)
        {
            SetAlpha(1f);
        }
	}
    
	void SetAlpha(float alpha)
	{
		// Resets RGB to white along with the alpha.
		animatedSprite.color = new Color(1, 1, 1, alpha);
	}

	public void SetAniAction(int act)
	{
		// Repeating the current code does nothing, so the running clip is not restarted.
		if (actCode != act)
		{
			actCode = act;
            if (act == CodeDefine.MASS_NONE)
            {
                animatedSprite.Play("Ani");
            }
            else
            {
                animatedSprite.Stop();
                animatedSprite.Play("Break");
            }
        }
    }
    #endregion

    void OnDestroy()
    {
        btlCtrl = null;
		animatedSprite = null;
        data = null;
	}
}
