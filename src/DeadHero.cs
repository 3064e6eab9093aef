/*
 * Fades in a hero's "Dead" sprite once ChangeAniCollection has found its "Foreword" and "Backword"
 * children. During its first moveTime seconds it pushes the body away from the hit effect. When
 * the front sprite reaches full opacity it spawns the hero-death effect, asks BattleControl for
 * the continue UI and destroys itself.
 */
using UnityEngine;

public class DeadHero : MonoBehaviour
{
    private BattleControl btlCtrl;
    private float myPosX,myPosY,myPosZ;
    public float moveSpeed = 10;
    public float moveTime = 0.1f;
    private float moveX,moveY,moveZ;
    private float startTime;
    private float alpha;                     // 不透明度
    private float alphaSpeed = 2;
    private GameObject foreword;
    private GameObject backword;
    private GameObject hitEft;

    // Use this for initialization
    void Start()
    {
        // The push window is timed from Start, not from when foreword is set.
        startTime = Time.time;
    }

    // Update is called once per frame
    void Update()
    {

        if (btlCtrl==null)
        {
            btlCtrl = GameObject.Find("BattleControl").GetComponent<BattleControl>();
        }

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

        // Runs whether or not the animations are loaded yet; with the defaults this gives 0.1
        // seconds of 10-unit steps per frame.
        if (hitEft != null && Time.time < startTime + moveTime)
        {
            Move();
        }

        if (foreword!=null)
        {
            // Starting from 0 at 2 per second, full opacity arrives after about 0.5 seconds. The
            // effect, the continue UI and Destroy then fire in that frame, and Destroy takes
            // effect at the end of the frame, so they run once.
            alpha+=alphaSpeed*Time.deltaTime;
            if (alpha>1.0f) alpha = 1.0f;
            foreword.GetComponent<tk2dAnimatedSprite>().color = new Color(1, 1, 1,alpha);
            if (alpha>=1.0f)
            {
                btlCtrl.CreateSubEffect(CodeDefine.CAST_DEADHERO, 0, gameObject, gameObject, gameObject, false, false, 0, -0.01f, 0.0f);
                btlCtrl.CreateContinueUI();
                Destroy(gameObject);
            }
            
        }
    }

    void Move()
    {
        myPosX = GetComponent<Transform>().position.x;
        myPosY = GetComponent<Transform>().position.y;
        myPosZ = GetComponent<Transform>().position.z;

        // If the hit effect lies to the right, the body moves left; otherwise, including when both
        // x values are equal, it moves right.
        if (hitEft.GetComponent<Transform>().position.x > myPosX)            // 反方向打
        {
            moveX = -moveSpeed;
        }
        else
        {
            moveX = moveSpeed;
        }

        GetComponent<Transform>().Translate(moveX, 0, 0);         // 反方向打
    }

    /// <summary>
    /// Same child lookup and "Dead"/"Hit" assignment as the boss version, but it always uses the
    /// hero loader with the bundle and path given by the caller; both children must exist.
    /// </summary>
    public void ChangeAniCollection(string bundle_name,string path)
    {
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
        var anim = Utility.GetBattleHerosTk2dSpriteAnimation(bundle_name,path);
        foreword.GetComponent<tk2dAnimatedSprite>().anim = anim;
        foreword.GetComponent<tk2dAnimatedSprite>().Play("Dead");

        var anim2 = Utility.GetBattleHerosTk2dSpriteAnimation(bundle_name,path);
        backword.GetComponent<tk2dAnimatedSprite>().anim = anim2;
        backword.GetComponent<tk2dAnimatedSprite>().Play("Hit");
    }

    public void SetHitEft(GameObject hit_eft)
    {
        hitEft = hit_eft;
    }

    void OnDestroy()
    {
        btlCtrl=null;
        hitEft=null;
        foreword=null;
        backword=null;
    }
}
