/*
 * Plays a boss's death sequence once ChangeAniCollection has found the "Foreword" and "Backword"
 * child sprites and loaded the defeated character's animations into them. Update keeps both
 * children's BoxColliders off and steps scequence through states 0 to 10. Each state waits a fixed
 * time from sqcStartTime and then makes camera, sub-effect, white-blend and sound calls on
 * BattleControl. Move pushes the body sideways at the start of state 3, away from the hit effect
 * given to SetHitEft. The sequence ends by spawning a clear box at this position, using the z from
 * SetMasterPosition, and destroying the object.
 */
using UnityEngine;

public class DeadBoss : MonoBehaviour
{
    /// <summary>
    /// Looked up by name both in Update and in ChangeAniCollection, so ChangeAniCollection works
    /// even if it is called before the first Update.
    /// </summary>
    private BattleControl btlCtrl;
    private float myPosX,myPosY,myPosZ;
    /// <summary>
    /// Distance in world units applied by one Translate per frame, not per second, so the frame
    /// rate changes how far the body slides.
    /// </summary>
    public float moveSpeed = 10;
    /// <summary>
    /// Seconds after state 3 begins during which Move runs; with the default 0.1 at 60 frames per
    /// second that is about 6 steps of 10 units.
    /// </summary>
    public float moveTime = 0.1f;
    private float moveX,moveY,moveZ;
    private float moveStartTime;
    private float alpha;                     // 不透明度
    /// <summary>
    /// Opacity units per second; state 8 uses a third of it, so with the default 2 the final fade
    /// takes about 1.5 seconds.
    /// </summary>
    private float alphaSpeed = 2;
    private GameObject foreword;
    private GameObject backword;
    private GameObject hitEft;
    /// <summary>
    /// Death sequence state, 0 to 10; advanced only in Update and only while foreword is set.
    /// </summary>
    private int scequence;
    /// <summary>
    /// Time.time at which the current state began; each timed state compares against it.
    /// </summary>
    private float sqcStartTime;
    private GameObject eftDeadBossGO;
    /// <summary>
    /// Only its z is read, in state 9, to place the clear box; it stays 0 if SetMasterPosition is
    /// never called.
    /// </summary>
    private Vector3 masterPos = Vector3.zero;

    // Use this for initialization
    void Start()
    {

    }
    // Update is called once per frame
    void Update()
    {
        if (btlCtrl==null)
        {
            btlCtrl = GameObject.Find("BattleControl").GetComponent<BattleControl>();
        }

        // Colliders are switched off every frame, so neither sprite takes part in collisions or
        // raycasts while dying.
        if (foreword!=null)
        {
            if (foreword.GetComponent<BoxCollider>().enabled)
                foreword.GetComponent<BoxCollider>().enabled = false;
        }

        if (backword!=null)
        {
            if (backword.GetComponent<BoxCollider>().enabled)
                backword.GetComponent<BoxCollider>().enabled = false;
        }

        // Nothing happens until ChangeAniCollection has set foreword; states 0 and 1 each last
        // exactly one frame.
        if (foreword!=null)
        {
            if (scequence==0)
            {
                scequence = 1;
                alpha = 0.5f;
                foreword.GetComponent<tk2dAnimatedSprite>().color = new Color(1, 1, 1,alpha);
                // The camera zoom is centred on this object.
                btlCtrl.SetCameraMode(CodeDefine.CAMERA_ZOOMIN, gameObject,99);
            }
            else
            if (scequence==1)
            {
                scequence = 2;
                sqcStartTime = Time.time;
                // Starts the first death effect on the front sprite and clears buffs; the 1.2
                // second wait in state 2 is timed from here.
                btlCtrl.CreateSubEffect(CodeDefine.CAST_DEADBOSS00, 0, foreword.gameObject, foreword.gameObject, foreword.gameObject, false, false, 0, -0.01f, 0.0f);

                btlCtrl.RemoveAllBuff();
            }
            else
            if (scequence==2)
            {
                if (Time.time>sqcStartTime+1.2f)
                {
                    scequence = 3;
                    moveStartTime = Time.time;
                    sqcStartTime = Time.time;
                    // Hides the front sprite and starts both the movement window (moveStartTime)
                    // and the 0.8 second wait.
                    alpha = 0;
                    foreword.GetComponent<tk2dAnimatedSprite>().color = new Color(1, 1, 1,alpha);
                }
            }
            else
            if (scequence==3)
            {
                // Move runs only when a hit effect was supplied and only inside the first moveTime
                // seconds of state 3.
                if (hitEft != null && Time.time < moveStartTime + moveTime)
                {
                    Move();
                }

                if (Time.time>sqcStartTime+0.8f)
                {
                    scequence = 4;
                    sqcStartTime = Time.time;

                    alpha = 0.5f;
                    foreword.GetComponent<tk2dAnimatedSprite>().color = new Color(1, 1, 1,alpha);

                    // First of two white flashes: the sprite is set to half opacity and a white
                    // blend is created, and both are cleared 0.1 seconds later in state 4.
                    btlCtrl.CreateBlend(CodeDefine.BLEND_WHITE);
                    btlCtrl.SetBlendFadeOut(alpha,alphaSpeed);
                    btlCtrl.SetBlendEnd();
                }
            }
            else
            if (scequence==4)
            {
                if (Time.time>sqcStartTime+0.1f)
                {
                    alpha = 0;
                    foreword.GetComponent<tk2dAnimatedSprite>().color = new Color(1, 1, 1,alpha);

                    btlCtrl.DestroyBlend();
                    scequence = 5;
                    sqcStartTime = Time.time;
                }
            }
            else
            if (scequence==5)
            {
                // Second flash after another 0.8 seconds, the same as state 3's.
                if (Time.time>sqcStartTime+0.8f)
                {
                    scequence = 6;
                    sqcStartTime = Time.time;

                    alpha = 0.5f;
                    foreword.GetComponent<tk2dAnimatedSprite>().color = new Color(1, 1, 1,alpha);

                    btlCtrl.CreateBlend(CodeDefine.BLEND_WHITE);
                    btlCtrl.SetBlendFadeOut(alpha,alphaSpeed);
                    btlCtrl.SetBlendEnd();
                }
            }
            else
            if (scequence==6)
            {
                if (Time.time>sqcStartTime+0.1f)
                {
                    alpha = 0;
                    foreword.GetComponent<tk2dAnimatedSprite>().color = new Color(1, 1, 1,alpha);

                    btlCtrl.DestroyBlend();
                    // The returned effect object is kept so that state 8 can destroy it.
                    eftDeadBossGO=btlCtrl.CreateSubEffect(CodeDefine.CAST_DEADBOSS01, 0, gameObject, gameObject, gameObject, false, false, 0, -0.01f, 0.0f);
                    scequence = 7;
                    sqcStartTime = Time.time;
                    btlCtrl.PlaySound(BattleSound.DEADBOSS);
                    
                }
            }
            else
            if (scequence==7)
            {
                if (Time.time>sqcStartTime+0.4f)
                {
                    // After 0.4 seconds a white blend starts fading at a third of alphaSpeed, the
                    // same rate the sprite fades in during state 8.
                    btlCtrl.CreateBlend(CodeDefine.BLEND_WHITE);
                    btlCtrl.SetBlendFadeOut(1, alphaSpeed/3);

                    scequence = 8;
                    sqcStartTime = Time.time;
                }
            }
            else
            if (scequence==8)
            {
                // alpha climbs from 0, set in state 6, at 2/3 per second, so it takes about 1.5
                // seconds to reach 1; the clamp stops it overshooting.
                alpha+=alphaSpeed/3*Time.deltaTime;
                if (alpha>1.0f) alpha = 1.0f;
                foreword.GetComponent<tk2dAnimatedSprite>().color = new Color(1, 1, 1,alpha);
                if (alpha>=1.0f)
                {
                    scequence = 9;
                    sqcStartTime = Time.time;

                    // At full opacity both sprites are hidden together, leaving only the later
                    // clear box; this needs backword to have been found by ChangeAniCollection.
                    foreword.GetComponent<tk2dAnimatedSprite>().color = new Color(1, 1, 1,0);
                    backword.GetComponent<tk2dAnimatedSprite>().color = new Color(1, 1, 1,0);

                    Destroy(eftDeadBossGO);
                    eftDeadBossGO = null;

                    // The camera returns to the play hero.
                    btlCtrl.SetCameraMode(CodeDefine.CAMERA_ZOOMOUT, btlCtrl.GetPlayHero(),1);
                    btlCtrl.DestroyOverlay();
                }
            }
            else
            if (scequence==9)
            {
                if (Time.time>sqcStartTime+0.2f)
                {
                    // After 0.2 seconds the blend fades back to 0 opacity.
                    btlCtrl.SetBlendFadeIn(0, alphaSpeed);

                    Vector3 pos=new Vector3(gameObject.transform.position.x,gameObject.transform.position.y,masterPos.z);
                    btlCtrl.CreateClearBox(pos);

                    scequence = 10;
                    sqcStartTime = Time.time;
                }
                
            }
            else
            if (scequence==10)
            {
                // After 2 seconds the blend is removed and the object destroys itself, ending the
                // sequence.
                if (Time.time>sqcStartTime+2)
                {
                    btlCtrl.DestroyBlend();
                    Destroy(gameObject);
                }
            }

                

            
        }
    }

    /// <summary>
    /// Slides the body one frame step sideways, away from the hit, and keeps it inside the map and
    /// screen bounds.
    /// </summary>
    void Move()
    {
        myPosX = GetComponent<Transform>().position.x;
        myPosY = GetComponent<Transform>().position.y;

        if (scequence==3)
        {
            // A negative x scale on the hit effect pushes the body right by moveSpeed; any other
            // scale pushes it left.
            if (hitEft.GetComponent<Transform>().localScale.x < 0)             // 反方向打
            {
                moveX = moveSpeed;
            }
            else
            {
                moveX = -moveSpeed;
            }
        }
        else
        {
            moveX = 0;
        }

        moveY = 0;

        // Each bound test replaces the step with a 1-unit nudge back inward instead of clamping to
        // the edge; e.g. at x 5 with a left limit of 10, a step of -10 would give -5 < 10, so the
        // body moves +1 instead.
        if (myPosX + moveX < btlCtrl.GetMapLimitStartW()+btlCtrl.GetScreenOffsetLeft())
        {
            moveX = 1;
        }

        if (myPosX + moveX > btlCtrl.GetMapLimitEndW()-btlCtrl.GetScreenOffsetRight())
        {
            moveX = -1;
        }

        // The vertical step is 0 unless the body is already below ScreenOffsetDown or above base Y
        // plus ScreenOffsetUp; then it is nudged 1 unit back.
        if (myPosY + moveY < btlCtrl.GetScreenOffsetDown())
        {
            moveY = 1;
        }

        if (myPosY + moveY > btlCtrl.GetPlayHeroBasePosY()+btlCtrl.GetScreenOffsetUp())
        {
            moveY = -1;
        }

        // Translate works along the object's local axes by default; moveZ is never assigned, so z
        // does not change.
        GetComponent<Transform>().Translate(moveX, moveY, moveZ);         // 反方向打
    }

    public void SetMasterPosition(Vector3 pos)
    {
        masterPos = new Vector3(pos.x,pos.y,pos.z);
    }

    /// <summary>
    /// Loads the defeated target's animations into this object's two child sprites: the front plays
    /// "Dead" and the back plays "Hit". The target must carry CharData. Hero and boss types pick
    /// their table entry and path; any other type leaves both strings empty but still goes to the
    /// monster loader.
    /// </summary>
    public void ChangeAniCollection(GameObject target)
    {

        if (btlCtrl == null)
        {
            btlCtrl = GameObject.Find("BattleControl").GetComponent<BattleControl>();
        }

        string bundle_path = string.Empty;
        string decorate_name = string.Empty;
        if (target.GetComponent<CharData>().charType == CodeDefine.CHARTYPE_HERO)
        {
                bundle_path = Xmls.Instance.heroNames[target.GetComponent<CharData>().charID].bundlePack;
                decorate_name = btlCtrl.ReturnHeroPath(target.GetComponent<CharData>().charID);
        }
        else
        if (target.GetComponent<CharData>().charType == CodeDefine.CHARTYPE_BOSS)
        {
            bundle_path = Xmls.Instance.monsterNames[target.GetComponent<CharData>().charID].bundlePack;
            decorate_name = btlCtrl.ReturnMonsterPath(target.GetComponent<CharData>().charID);
        }

        // GetComponentsInChildren also returns this object's own transform; if several children
        // share a name, the last one found wins.
        Transform[] tSelect = gameObject.GetComponentsInChildren<Transform>();
        foreach (Transform aRenderer in tSelect)
        {
            if (aRenderer.gameObject.name == "Foreword")
            {
                foreword = aRenderer.gameObject;
            }
            else if (aRenderer.gameObject.name == "Backword")
            {
                backword = aRenderer.gameObject;
            }
        }

        if (target.GetComponent<CharData>().charType == CodeDefine.CHARTYPE_HERO)
        {
			var anim = Utility.GetBattleHerosTk2dSpriteAnimation(bundle_path,decorate_name);
			foreword.GetComponent<tk2dAnimatedSprite>().anim = anim;
			foreword.GetComponent<tk2dAnimatedSprite>().Play("Dead");
			
			// Each sprite gets its own fetched animation instead of sharing one.
			var anim2 = Utility.GetBattleHerosTk2dSpriteAnimation(bundle_path,decorate_name);
			backword.GetComponent<tk2dAnimatedSprite>().anim = anim2;
			backword.GetComponent<tk2dAnimatedSprite>().Play("Hit");
        }
        else
        {
			var anim = Utility.GetBattleMonstersTk2dSpriteAnimation(bundle_path,decorate_name);
			foreword.GetComponent<tk2dAnimatedSprite>().anim = anim;
			foreword.GetComponent<tk2dAnimatedSprite>().Play("Dead");
			
			var anim2 = Utility.GetBattleMonstersTk2dSpriteAnimation(bundle_path,decorate_name);
			backword.GetComponent<tk2dAnimatedSprite>().anim = anim2;
			backword.GetComponent<tk2dAnimatedSprite>().Play("Hit");
        }
    }

    public void SetHitEft(GameObject hit_eft)
    {
        hitEft = hit_eft;
    }

    /// <summary>
    /// Clears cached references on destroy, including the effect handle from state 6.
    /// </summary>
    void OnDestroy()
    {
        btlCtrl=null;
        hitEft=null;
        foreword=null;
        backword=null;
        eftDeadBossGO=null;
    }
}
