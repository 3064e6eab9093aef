/*
 * Moves a dropped battle object. SetAutoForce gives it a push and an arc height. Each Update calls
 * Move, which slides the object along x and y for forceDuration seconds and adds a rise-then-fall
 * height on top of its ground position. After the push ends, the object is kept inside
 * BattleControl's vertical play band. Its z is derived from its ground y on every frame, so depth
 * follows screen height. BattleControl is looked up by name on the first Update.
 */
using UnityEngine;

public class EtcAniController : MonoBehaviour
{
	private BattleControl btlCtrl;
    
    private float forceX;
    private float forceY;
    
    private float myPosX;
    private float myPosY;
    private float myPosZ;

	private float moveX;
	private float moveY;
	private float moveZ;
    
    /// <summary>
    /// Set in Start, not in SetAutoForce, so the push window is counted from when the object began
    /// updating.
    /// </summary>
    private float startTime;
    private float forceDuration = 1f;
    
    private float height;
    private float forceH;
    
    private float forcePower = 100f;
    private float lastGapRate = 50f;
    
    private tk2dAnimatedSprite animatedSprite;

    private void Start()
    {
        startTime = Time.time;
        
        animatedSprite = GetComponent<tk2dAnimatedSprite>();
    }
    
    private void Update()
    {
        if(btlCtrl == null)
        {
            btlCtrl = GameObject.Find("BattleControl").GetComponent<BattleControl>();	
        }
        
        Move();
    }

    private void Move()
    {
        myPosX = transform.position.x;
        // While an arc is active, last frame's added height is removed here, so myPosY holds the
        // ground position rather than the drawn one.
        if (forceH != 0)
        {
            myPosY = transform.position.y - height;
        }
        else
        {
            myPosY = transform.position.y;
        }
        myPosZ = transform.position.z;

		if (forceX != 0 || forceY != 0)
        {
            if (Time.time > (startTime + forceDuration))
            {
                forceX = 0;
                forceY = 0;
                forceH = 0;
                
                moveX = 0f;
                moveY = 0f;
            }
            else
            {
                moveX = forceX * forcePower * Time.deltaTime;
                moveY = forceY * (forcePower / 2) * Time.deltaTime;

                // Example with forceY 0 and forceH 80: at pass 0.25, height = 0.75 * 80 = 60, and
                // forceH grows by 10 each frame until halfway. After halfway, height scales with
                // pass and forceH shrinks by 10 each frame.
                float pass = Time.time - startTime;

                if (pass > (forceDuration / 2))
                {
                    height = (pass / forceDuration) * (forceH + (forceY * lastGapRate));
                    forceH -= 10f - (forceY * 3f);
                }
                else
                {
                    height = ((forceDuration - pass) / forceDuration) * (forceH - (forceY * lastGapRate));
                    forceH += 10f - (forceY * 3f);
                }
            }
        }
        else
        {
            moveX = 0f;
            moveY = 0f;
        }
        
        // The band is enforced only when no arc is active. Setting moveY to 1 or -1 nudges the
        // object back one unit per frame instead of snapping it into place.
        if (forceH == 0)
        {
            if (myPosY + moveY < btlCtrl.GetScreenOffsetDown())
            {
                moveY = 1f;
            }
            
            if (myPosY + moveY > btlCtrl.GetPlayHeroBasePosY() + btlCtrl.GetScreenOffsetUp())
            {
                moveY = -1f;
            }
        }
        
        // Each unit of ground y shifts z by half a unit from the hero's base z. moveZ then closes
        // the whole gap in one step.
        float posZ = btlCtrl.GetPlayHeroBasePosZ() + ((myPosY - (btlCtrl.GetPlayHeroBasePosY() - btlCtrl.GetScreenOffsetDown()) - btlCtrl.GetPlayHeroBasePosY()) / 2f);
        
        if (myPosZ != posZ)
        {
            moveZ = posZ - myPosZ;
        }
        else
        {
            moveZ = 0f;
        }
        
        transform.Translate(moveX, moveY, moveZ);
        
        // Translate already applied moveY. Here y is reset to ground plus moveY plus the arc
        // height, and the next Move subtracts that height again.
        if (forceH != 0)
        {
            Vector3 actualPos = transform.position;
            actualPos.y = myPosY + moveY + height;
            transform.position = actualPos;
        }
    }

    public void SetAutoForce(float fx, float fy)
    {
        forceX = fx;
        forceY = fy;
        forceH = 80f;
    }
	
    private void OnDestroy()
    {
        btlCtrl = null;
        
        animatedSprite = null;
    }
}
