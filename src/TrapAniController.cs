/*
 * Runs a trap effect's life cycle each frame. A `TRAP_ROCKRUSH_B` trap only spins. Other traps
 * travel at `speedX`/`speedY` from `SetShot`: over the second half of `maxRange` they fade out and
 * are destroyed, or turn back once if `SetReflectMove` was called. `SetTimer` gives a lifetime
 * after which the trap is destroyed (a bomb cast spawns its follow-up first), with periodic resets
 * of the child `TrapCollision`. `SetAutoGenTimer` makes it spawn another trap at a fixed interval.
 * `SetAnimation` starts the "Ani" clip and hooks frame events whose `eventInfo` strings spawn
 * further traps through `BattleControl.CreateTrap`, using offsets from
 * `Xmls.Instance.trapEffects`.
 */
using UnityEngine;

public class TrapAniController : MonoBehaviour
{
    BattleControl btlCtrl;

    /// <summary>
    /// Public, but `Start` replaces it with the child `TrapCollision`'s object when one exists.
    /// </summary>
    public GameObject impactGO;
    
    float alpha = 1.0f;
    int playType;

    float myPosX;
    float myPosY;
    float myPosZ;
    float moveX;
    float moveY;
    float moveZ;

    float speedX;
    float speedY;

    /// <summary>
    /// Total horizontal distance travelled, counted in absolute units whatever the direction.
    /// </summary>
    float moveRange;
    /// <summary>
    /// A value of 0 disables the range fade and reflection entirely.
    /// </summary>
    public float maxRange;

    float startLifeTime;
    float lifeTime;

    /// <summary>
    /// The `Time.time` at which the next collision reset is due.
    /// </summary>
    float memoCycleTime;
    float cycleTime;
    
    float startAutoGenTime;
    float autoGenLifeTime;

    /// <summary>
    /// -1 means no auto generation.
    /// </summary>
    int autoGenTrapID = -1;

	tk2dAnimatedSprite animatedSprite;

    /// <summary>
    /// `isReflect` makes the trap turn back at half range instead of fading; `isReflected` limits
    /// that to a single turn.
    /// </summary>
    bool isReflect;
    bool isReflected;

	void Start ()
    {
        animatedSprite = GetComponent<tk2dAnimatedSprite>();
        // Starts from the sprite's own alpha. The range fade overwrites it once it begins.
        alpha = animatedSprite.color.a;

        // Finds a `TrapCollision` anywhere below this object; without one, collision resets are
        // skipped.
        TrapCollision trapCollision = GetComponentInChildren<TrapCollision>();
        if (trapCollision != null)
        {
            impactGO = trapCollision.gameObject;
        }
    }

    void Update()
	{
		if (btlCtrl == null)
			btlCtrl = GameObject.Find("BattleControl").GetComponent<BattleControl>();

		// The rock-rush B trap only spins and never travels, checks range or leaves the map. It is
		// parented under the rock-rush A trap (see the "RockRushTrap" event), which does the
		// moving.
		if (GetComponent<TrapData>().trapID == CodeDefine.TRAP_ROCKRUSH_B)
		{
			Rotate();
		}
		else
		{
			Move();
		}

        if (autoGenTrapID != -1) // 자동으로 트랩을 발생시킨다.
        {
            // For example, with a 2-second interval set at t=10, the first spawn happens just
            // after t=12 and the next just after t=14, because `startAutoGenTime` is reset to each
            // spawn time.
            if (Time.time > startAutoGenTime + autoGenLifeTime)
            {
                if (GetComponent<TrapData>() != null)
                {
                    GameObject obj = btlCtrl.CreateTrap(autoGenTrapID, this.gameObject, this.gameObject,
                        Xmls.Instance.trapEffects[autoGenTrapID].offsetX,
                        Xmls.Instance.trapEffects[autoGenTrapID].offsetZ,
                        Xmls.Instance.trapEffects[autoGenTrapID].moveForce);
                    // Buff fields are copied onto the spawned trap only when the table defines a
                    // buff.
                    if (Xmls.Instance.trapEffects[autoGenTrapID].buffType != -1)
                    {
                        obj.GetComponent<TrapData>().buffType = Xmls.Instance.trapEffects[autoGenTrapID].buffType;
                        obj.GetComponent<TrapData>().buffVal = Xmls.Instance.trapEffects[autoGenTrapID].buffPower;
                        obj.GetComponent<TrapData>().buffTime = Xmls.Instance.trapEffects[autoGenTrapID].buffDuration;
                    }

                    startAutoGenTime = Time.time;
                }
                // On a spawn frame the lifetime check below is skipped, so a trap that is both
                // auto-generating and timed ends one frame later.
                return;
            }
        }

        // A `lifeTime` of 0 means no timer; such traps are removed by `Move`'s off-map or fade
        // checks instead.
        if (lifeTime > 0) // 특정 시간이 지나면 사라진다.
        {
            if (Time.time > (startLifeTime + lifeTime))
            {
                if (GetComponent<TrapData>() != null && GetComponent<TrapData>().trapID == CodeDefine.TRAP_BOMBTRAP_CAST0)
                {
                    // The first bomb cast leaves its follow-up cast trap behind, at its own
                    // position, before disappearing.
                    btlCtrl.CreateTrap(CodeDefine.TRAP_BOMBTRAP_CAST1, this.gameObject, this.gameObject,
                        Xmls.Instance.trapEffects[CodeDefine.TRAP_BOMBTRAP_CAST1].offsetX,
                        Xmls.Instance.trapEffects[CodeDefine.TRAP_BOMBTRAP_CAST1].offsetZ,
                        Xmls.Instance.trapEffects[CodeDefine.TRAP_BOMBTRAP_CAST1].moveForce);
                }

                animatedSprite.Stop();
                Destroy(this.gameObject);
                return;
            }
            else
            {
                // Because `SetTimer` zeroes `memoCycleTime`, the first reset happens on the first
                // frame. With `cycle` 0.5 set at t=3, resets come at about t=3, 3.5 and 4, letting
                // the collider hit again at that rate.
                if (impactGO != null && cycleTime > 0) // 충돌 체크를 특정 시간 마다 리셋한다. memoCycleTime/cycleTime값으로 반복 주기를 설정 할 수 있다.
                {
                    if (Time.time > (memoCycleTime))
                    {
                        memoCycleTime = Time.time + cycleTime;
                        impactGO.GetComponent<TrapCollision>().ResetColider();
                    }
                }
            }
        }
	}

    void Rotate()
	{
		Vector3 rot = GetComponent<Transform>().localEulerAngles;
		// Reads the parent's scale, so this trap must have a parent. It turns 6 degrees per frame,
		// and the sign follows the parent's facing.
		if (this.transform.parent.localScale.x > 0)
		{
			rot.z += 6;
		}
		else
		{
			rot.z -= 6;
		}

		GetComponent<Transform>().localEulerAngles = rot;
	}

	void Move()
    {
        myPosX = this.GetComponent<Transform>().position.x;
        myPosY = this.GetComponent<Transform>().position.y;
        myPosZ = this.GetComponent<Transform>().position.z;

        // Negative x scale moves toward +x and positive toward -x. With `speedX` 300 and
        // `deltaTime` 0.02 the step is 6 units.
        if (GetComponent<Transform>().localScale.x < 0)
        {
            moveX = Time.deltaTime * speedX;
        }
        else
        {
            moveX = -Time.deltaTime * speedX;
        }
        moveY = Time.deltaTime * speedY;
        if (maxRange > 0)
        {
            if (moveX < 0)
            {
                moveRange += -moveX;
            }
            else
            {
                moveRange += moveX;
            }

            // With `maxRange` 400 the fade starts after 200 units travelled. At 300 units alpha is
            // 1 - 100/200 = 0.5, and past 400 alpha turns negative and the trap is destroyed.
            if (moveRange > maxRange/2)
            {
                if (!isReflect)
                {
                    alpha = 1f - ((moveRange - (maxRange/2)) / (maxRange/2));
                    if (alpha < 0)
                    {
                        alpha = 0;
                        Destroy(this.gameObject);
                        return;
                    }
                    SetAlpha(alpha);
                }
                else
                {
                    // `speedX` is negated once. `moveRange` keeps growing afterward, but because
                    // `isReflect` stays true the fade and destroy branch is never reached.
                    if (!isReflected)
                    {
                        isReflected = true;
                        speedX *= -1;
                    }
                }
            }
        }

        // The depth follows y only for traps with vertical speed. Otherwise `moveZ` keeps its
        // previous value, which is 0 unless `speedY` was nonzero earlier.
        if (speedY != 0)
        {
            // Same depth formula as the mass objects: baseZ + (y - 2*baseY + offsetDown)/2.
            float newPosZ = btlCtrl.GetPlayHeroBasePosZ() + (myPosY - (btlCtrl.GetPlayHeroBasePosY() - btlCtrl.GetScreenOffsetDown()) - btlCtrl.GetPlayHeroBasePosY()) / 2f;
            if (myPosZ != newPosZ)
            {
                moveZ = newPosZ - myPosZ;
            }
            else
            {
                moveZ = 0;
            }
        }

        GetComponent<Transform>().Translate(moveX, moveY, moveZ);

        if (lifeTime == 0) // lifeTime가 있는 것 들은 알아서 파괴됨으로 이곳에서 파괴하면 안된다.
        {
            // Removed once more than one camera width past either map limit. The test uses the
            // position read before this frame's translation.
            if (myPosX < btlCtrl.GetMapLimitStartW() - btlCtrl.GetMapCameraW() || myPosX > btlCtrl.GetMapLimitEndW() + btlCtrl.GetMapCameraW())
            {
                Destroy(this.gameObject);
            }
        }
    }

	#region Public Get & Set
	/// <summary>
	/// Must be called before the trap covers half its range to have any effect.
	/// </summary>
	public void SetReflectMove()
	{
		isReflect = true;
	}

    void SetAlpha(float alpha)
    {
        animatedSprite.color = new Color(1, 1, 1, alpha);
    }

    void SetColor(float r, float g, float b, float a)
    {
        animatedSprite.color = new Color(r, g, b, a);
    }

    /// <summary>
    /// Usually called right after creation, possibly before `Start`, so the sprite is fetched here
    /// too. Both play types receive frame events, and `INSTANT` traps also destroy themselves when
    /// the clip completes.
    /// </summary>
    public void SetAnimation(int play_type)
    {
        playType = play_type;

        if (animatedSprite == null)
            animatedSprite = GetComponent<tk2dAnimatedSprite>();

        animatedSprite.Play("Ani");
        if (play_type == CodeDefine.INSTANT)
        {
            animatedSprite.animationCompleteDelegate = AnimationCompleteDelegate;
			animatedSprite.animationEventDelegate = AnimationEventDelegate;
        }
        else
        {
            animatedSprite.animationEventDelegate = AnimationEventDelegate;
        }
    }
    
    /// <summary>
    /// Speeds are in units per second. The sign of `speedX` is combined with the facing in `Move`.
    /// </summary>
    public void SetShot(float speed_x, float speed_y)
    {
		speedX = speed_x;
		speedY = speed_y;
    }

	public void SetRange(float range)
	{
		maxRange = range;
	}

    /// <summary>
    /// Restarts the lifetime clock from now, and zeroes the reset schedule so the collider resets
    /// on the next frame.
    /// </summary>
    public void SetTimer(float timer, float cycle)
    {
        startLifeTime = Time.time;
        lifeTime = timer;

        memoCycleTime = 0;
        cycleTime = cycle;
    }

    /// <summary>
    /// The first spawn comes `timer` seconds after this call, and one follows every `timer` seconds
    /// after that.
    /// </summary>
    public void SetAutoGenTimer(int gen_id, float timer)
    {
        autoGenTrapID = gen_id;
        startAutoGenTime = Time.time;
        autoGenLifeTime = timer;
    }
    #endregion

    #region Public Get
	public int GetPlayType()
	{
		return playType;
	}
	#endregion

	#region Private Delegate
	void AnimationCompleteDelegate(tk2dAnimatedSprite sprite, int clipId)
    {
		// Fires when the clip finishes; it is only hooked for `INSTANT` traps.
		Destroy(this.gameObject);
    }

    void AnimationEventDelegate(tk2dAnimatedSprite sprite,
        tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int frameNum)
    {
		// Only trigger frames with `eventInt` 1 act; `eventInt` 0 and any other value are ignored.
		if (frame.triggerEvent == true)
		{
			if (frame.eventInt == 0)
			{
				return;
			}
	        else if (frame.eventInt == 1) // 패턴 동작 번호
	        {
				if (frame.eventInfo == "SpearTrap")
				{
					// Every spawn passes this object as both source arguments and takes its
					// offsets and force from the trap effect table entry of the spawned id.
					btlCtrl.CreateTrap(CodeDefine.TRAP_SPEARTRAP, this.gameObject, this.gameObject, 
                        Xmls.Instance.trapEffects[CodeDefine.TRAP_SPEARTRAP].offsetX,
                        Xmls.Instance.trapEffects[CodeDefine.TRAP_SPEARTRAP].offsetZ,
                        Xmls.Instance.trapEffects[CodeDefine.TRAP_SPEARTRAP].moveForce);

                    btlCtrl.PlaySound(BattleSound.SKILL_2);
				}
				else if (frame.eventInfo == "TrigSpearTrap")
				{
					btlCtrl.CreateTrap(CodeDefine.TRAP_SPEARTRAP_TRIGGER, this.gameObject, this.gameObject,
						Xmls.Instance.trapEffects[CodeDefine.TRAP_SPEARTRAP_TRIGGER].offsetX,
						Xmls.Instance.trapEffects[CodeDefine.TRAP_SPEARTRAP_TRIGGER].offsetZ,
						Xmls.Instance.trapEffects[CodeDefine.TRAP_SPEARTRAP_TRIGGER].moveForce);
				}
				else if (frame.eventInfo == "BombTrap")
				{
					btlCtrl.CreateTrap(CodeDefine.TRAP_BOMBTRAP, this.gameObject, this.gameObject,
						Xmls.Instance.trapEffects[CodeDefine.TRAP_BOMBTRAP].offsetX,
						Xmls.Instance.trapEffects[CodeDefine.TRAP_BOMBTRAP].offsetZ,
						Xmls.Instance.trapEffects[CodeDefine.TRAP_BOMBTRAP].moveForce);
                    btlCtrl.PlaySound(BattleSound.SKILL_SP_2);
				}
				else if (frame.eventInfo == "FireContactTrapDown")
				{
					btlCtrl.CreateTrap(CodeDefine.TRAP_FIRECONTACT_DOWN_TRIGGER, this.gameObject, this.gameObject,
						Xmls.Instance.trapEffects[CodeDefine.TRAP_FIRECONTACT_DOWN_TRIGGER].offsetX,
						Xmls.Instance.trapEffects[CodeDefine.TRAP_FIRECONTACT_DOWN_TRIGGER].offsetZ,
						Xmls.Instance.trapEffects[CodeDefine.TRAP_FIRECONTACT_DOWN_TRIGGER].moveForce);

                    // Fire contact events spawn a trigger trap plus a fire trap, and only the fire
                    // trap receives the table's buff fields.
                    int createTrapID = CodeDefine.TRAP_FIRETRAP_DOWN;
                    GameObject obj = btlCtrl.CreateTrap(createTrapID, this.gameObject, this.gameObject,
									Xmls.Instance.trapEffects[createTrapID].offsetX,
									Xmls.Instance.trapEffects[createTrapID].offsetZ,
									Xmls.Instance.trapEffects[createTrapID].moveForce);
                    if (Xmls.Instance.trapEffects[createTrapID].buffType != -1)
                    {
                        obj.GetComponent<TrapData>().buffType = Xmls.Instance.trapEffects[createTrapID].buffType;
                        obj.GetComponent<TrapData>().buffVal = Xmls.Instance.trapEffects[createTrapID].buffPower;
                        obj.GetComponent<TrapData>().buffTime = Xmls.Instance.trapEffects[createTrapID].buffDuration;
                    }
				}
				else if (frame.eventInfo == "FireContactTrapUp")
				{
					btlCtrl.CreateTrap(CodeDefine.TRAP_FIRECONTACT_UP_TRIGGER, this.gameObject, this.gameObject,
						Xmls.Instance.trapEffects[CodeDefine.TRAP_FIRECONTACT_UP_TRIGGER].offsetX,
						Xmls.Instance.trapEffects[CodeDefine.TRAP_FIRECONTACT_UP_TRIGGER].offsetZ,
						Xmls.Instance.trapEffects[CodeDefine.TRAP_FIRECONTACT_UP_TRIGGER].moveForce);

                    int createTrapID = CodeDefine.TRAP_FIRETRAP_UP;
					GameObject obj = btlCtrl.CreateTrap(createTrapID, this.gameObject, this.gameObject,
						Xmls.Instance.trapEffects[createTrapID].offsetX,
						Xmls.Instance.trapEffects[createTrapID].offsetZ,
						Xmls.Instance.trapEffects[createTrapID].moveForce);
                    if (Xmls.Instance.trapEffects[createTrapID].buffType != -1)
                    {
                        obj.GetComponent<TrapData>().buffType = Xmls.Instance.trapEffects[createTrapID].buffType;
                        obj.GetComponent<TrapData>().buffVal = Xmls.Instance.trapEffects[createTrapID].buffPower;
                        obj.GetComponent<TrapData>().buffTime = Xmls.Instance.trapEffects[createTrapID].buffDuration;
                    }
				}
				else if (frame.eventInfo == "FallenRockTrap")
				{
					btlCtrl.CreateTrap(CodeDefine.TRAP_FALLENROCK, this.gameObject, this.gameObject,
						Xmls.Instance.trapEffects[CodeDefine.TRAP_FALLENROCK].offsetX,
						Xmls.Instance.trapEffects[CodeDefine.TRAP_FALLENROCK].offsetZ,
						Xmls.Instance.trapEffects[CodeDefine.TRAP_FALLENROCK].moveForce);
                    btlCtrl.PlaySound(BattleSound.SKILL_SP_3);
				}
				else if (frame.eventInfo == "CastRockRushTrapB")
				{
					Vector3 pos = this.gameObject.transform.position;
					// Moves this object to camera x + 320 before casting, so the cast appears at a
					// fixed place in the view.
					pos.x = btlCtrl.GetMapCameraX() + 400 - 80;
					this.gameObject.transform.position = pos;

					btlCtrl.CreateTrap(CodeDefine.TRAP_ROCKRUSH_CAST_B, this.gameObject, this.gameObject,
						Xmls.Instance.trapEffects[CodeDefine.TRAP_ROCKRUSH_CAST_B].offsetX,
						Xmls.Instance.trapEffects[CodeDefine.TRAP_ROCKRUSH_CAST_B].offsetZ,
						Xmls.Instance.trapEffects[CodeDefine.TRAP_ROCKRUSH_CAST_B].moveForce);
                    btlCtrl.PlaySound(BattleSound.EFT_044_SPEEDDOWN2);
				}
				else if (frame.eventInfo == "RockRushTrap")
				{
					Vector3 pos = this.gameObject.transform.position;
                    pos.x = btlCtrl.GetMapCameraX() + 400;
					this.gameObject.transform.position = pos;

					// The table's x offset is mirrored by facing: added for positive x scale and
					// subtracted for negative.
					float offsetX = 0;
					if (this.gameObject.transform.localScale.x > 0)
					{
						offsetX += Xmls.Instance.trapEffects[CodeDefine.TRAP_ROCKRUSH_A].offsetX;
					}
					else
					{
						offsetX -= Xmls.Instance.trapEffects[CodeDefine.TRAP_ROCKRUSH_A].offsetX;
					}

					GameObject go = btlCtrl.CreateTrap(CodeDefine.TRAP_ROCKRUSH_A, this.gameObject, this.gameObject,
						offsetX,
						Xmls.Instance.trapEffects[CodeDefine.TRAP_ROCKRUSH_A].offsetZ,
						Xmls.Instance.trapEffects[CodeDefine.TRAP_ROCKRUSH_A].moveForce);

					GameObject rockGO = btlCtrl.CreateTrap(CodeDefine.TRAP_ROCKRUSH_B, this.gameObject, this.gameObject,
						offsetX,
						Xmls.Instance.trapEffects[CodeDefine.TRAP_ROCKRUSH_B].offsetZ,
						Xmls.Instance.trapEffects[CodeDefine.TRAP_ROCKRUSH_B].moveForce);

					// Parenting makes the rolling rock follow the rush trap, 104 local units
					// higher. `Rotate` then spins it in the direction of the rush trap's scale.
					rockGO.transform.parent = go.transform;
					Vector3 nPos = rockGO.GetComponent<Transform>().localPosition;
					nPos.y += 104;
					rockGO.GetComponent<Transform>().localPosition = nPos;
					
                    btlCtrl.PlaySound(BattleSound.SKILL_SP_6);
				}
                else if (frame.eventInfo == "CastWoodRushTrapB")
                {
                    Vector3 pos = this.gameObject.transform.position;
                    pos.x = btlCtrl.GetMapCameraX() + 400 - 80;
                    this.gameObject.transform.position = pos;

                    btlCtrl.CreateTrap(CodeDefine.TRAP_WOODRUSH_CAST_B, this.gameObject, this.gameObject,
                        Xmls.Instance.trapEffects[CodeDefine.TRAP_WOODRUSH_CAST_B].offsetX,
                        Xmls.Instance.trapEffects[CodeDefine.TRAP_WOODRUSH_CAST_B].offsetZ,
                        Xmls.Instance.trapEffects[CodeDefine.TRAP_WOODRUSH_CAST_B].moveForce);
                }
                else if (frame.eventInfo == "WoodRushTrap")
                {
                    Vector3 pos = this.gameObject.transform.position;
                    pos.x = btlCtrl.GetMapCameraX() + 400;
                    this.gameObject.transform.position = pos;

                    int trapID = 0;
                    // The wood rush variant is chosen by facing rather than by mirroring an
                    // offset.
                    if (this.gameObject.transform.localScale.x > 0)
                    {
                        trapID = CodeDefine.TRAP_WOODRUSH_LEFT;
                    }
                    else
                    {
                        trapID = CodeDefine.TRAP_WOODRUSH_RIGHT;
                    }

                    btlCtrl.CreateTrap(trapID, this.gameObject, this.gameObject,
                        Xmls.Instance.trapEffects[trapID].offsetX,
                        Xmls.Instance.trapEffects[trapID].offsetZ,
                        Xmls.Instance.trapEffects[trapID].moveForce);
                    
                    btlCtrl.PlaySound(BattleSound.SKILL_SP_6);
                }
                else if (frame.eventInfo == "Reset")
				{
					// A frame-driven collider reset, independent of the `SetTimer` cycle.
					if (impactGO != null)
					{
						impactGO.GetComponent<TrapCollision>().ResetColider();
					}
				}
	        }
	    }
	}
	#endregion

	#region Private Destroy
    void OnDestroy()
    {
        // Clears the cached references on destruction.
        btlCtrl = null;
        impactGO = null;
		animatedSprite = null;
    }
	#endregion
}
