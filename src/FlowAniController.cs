/*
 * Animates a floating popup that destroys itself after `duration` seconds. Each frame `Move` lifts
 * it at `speed` units per second and swells it over the first 10% of `duration`. It then shrinks
 * it back to unit scale, fades it over the last 30%, and destroys it once `playTime` passes
 * `duration`. `SetBigNumber` may be called at any time and makes the swell four times as strong
 * from the next frame on.
 */
using UnityEngine;

public class FlowAniController : MonoBehaviour
{
    BattleControl btlCtrl;
    /// <summary>
    /// The fade and destroy thresholds below are fractions of this value, so changing it stretches
    /// every phase.
    /// </summary>
    public float duration = 0.8f; // 소멸되기까지의 시간
    public float speed = 100f; // 올라가는 속도

    float moveX;
    float moveY;
    float moveZ;
    /// <summary>
    /// Seconds since the first `Move`. It is only incremented, and only at the end of `Move`.
    /// </summary>
    float playTime;
    float bigSize = 6f;
	float bigRate = 1f;

	bool isBigNumber;
	tk2dAnimatedSprite animatedSprite;

    // Use this for initialization
    void Start ()
    {
		animatedSprite = GetComponent<tk2dAnimatedSprite>();
    }
	
	// Update is called once per frame
	void Update ()
	{
		// The lookup is retried every frame until it succeeds. `GetComponent` throws if no object
		// named "BattleControl" exists.
		if (btlCtrl == null)
			btlCtrl = GameObject.Find("BattleControl").GetComponent<BattleControl>();

        Move();
	}

	#region PRIVATE FUNCTION
    void Move()
    {
        moveX = 0f;
        // Frame-rate independent: at 60 fps (`deltaTime` ≈ 0.0167) with `speed` 100 the popup
        // rises about 1.67 units.
        moveY = Time.deltaTime * speed;
        moveZ = 0.01f; // z-fighting 방지

        // `Translate` runs in local space. The 0.01 z step is per frame, not per second, so the
        // depth offset grows with the frame count.
        GetComponent<Transform>().Translate(moveX, moveY, moveZ);

		Vector3 scale = GetComponent<Transform>().localScale;
		if (isBigNumber)
		{
			// Once set, `bigRate` stays 4 for the rest of the popup's life.
			bigRate = 4;
		}

        if (playTime < duration * 0.1f) // 전체 시간(duration)의 10%가 될 때까지 점점 커진다.
        {
            // With `duration` 0.8 the growth phase ends at `playTime` 0.08. At 0.04 the scale is 1
            // + 0.05*6*1 = 1.3, or 2.2 with `bigRate` 4. The peak is about 1.6, or 3.4 for a big
            // number.
            scale.x = 1f + ((playTime / duration) * bigSize * (bigRate));
            if (scale.x < 0)
                scale.x *= -1;
            scale.y = scale.x; 
        }
        else
        {
            // The shrink is 0.2 per frame rather than per second; from a peak of 1.6 it takes
            // three frames to clamp back to 1.
            scale.x -= 0.2f; // 원래 크기로 돌아간다..
            if (scale.x < 1)
                scale.x = 1;
            scale.y -= 0.2f;
            if (scale.y < 1)
                scale.y = 1;
        }
        GetComponent<Transform>().localScale = scale;

        if (playTime > duration * 0.7f) // 자신의 시간(duration의 70%)이 될때까지 투명해진다.
		{
			Color color2D;
			if (GetComponent<tk2dTextMesh>() != null)
			{
	            color2D = GetComponent<tk2dTextMesh>().color;
	            // Alpha falls linearly from 1 at 70% of `duration` to 0 at 100%. With `duration`
	            // 0.8, `playTime` 0.68 gives 1 - (0.68-0.56)/0.24 = 0.5.
	            color2D.a = 1f - ((playTime - (duration * 0.7f)) / (duration * 0.3f));
	            GetComponent<tk2dTextMesh>().color = color2D;
	            // Text meshes only show a new colour after `Commit`; the sprite branch below needs
	            // no such call.
	            GetComponent<tk2dTextMesh>().Commit();
			}
			else
			{
	            color2D = GetComponent<tk2dAnimatedSprite>().color;
	            color2D.a = 1f - ((playTime - (duration * 0.7f)) / (duration * 0.3f));
	            GetComponent<tk2dAnimatedSprite>().color = color2D;
			}
        }

        if (playTime > duration) // 자신의 시간 (duration)이 지나면 사라진다.
        {
            Destroy(this.gameObject);
        }

        // Incremented after the checks, so destruction happens on the first frame that starts with
        // `playTime` already past `duration`.
        playTime += Time.deltaTime;
    }
	#endregion

	#region Public Function
    public void SetBigNumber()
	{
		isBigNumber = true;
	}
	#endregion

	#region Private Destroy
    void OnDestroy()
    {
        // Drops cached references when the object is destroyed.
        btlCtrl = null;
		animatedSprite = null;
    }
	#endregion
}
