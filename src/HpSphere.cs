/*
 * A heal orb that homes in on a hero's collider object, given through Set, and heals that hero's
 * CharData on contact. After a 0.25 s grace period, each Update first tests whether the orb's last
 * position lies over the target. On a hit it adds hpValue, shows a number and a healing effect,
 * and destroys itself; otherwise Move steers it further. If the target is gone, or Set was never
 * called, the orb fades out and destroys itself instead.
 */
using UnityEngine;

public class HpSphere : MonoBehaviour
{
    private BattleControl btlCtrl;
    
    private GameObject targetGO;
    private GameObject dataGO;
    
    private float posX;
    private float posY;
    private float posZ;
    
    private float moveX;
    private float moveY;
    private float moveZ;
    
    private float forceX;
    private float forceY;
    
    private float startTime;
    
    private float hpValue;
    
    private float delay = 0.25f;
    
    private float alpha = 1f;

    private void Start()
    {
        startTime = Time.time;
    }
    
    private void Update()
    {
        if(btlCtrl == null)
        {
            btlCtrl = GameObject.Find("BattleControl").GetComponent<BattleControl>();	
        }
        
        if(targetGO != null)
        {
            if(Time.time > startTime + delay)
            {
                // posX and posY come from the previous Move, so this test uses last frame's
                // position. The delay also keeps their initial zero values from being tested. The
                // hit area spans 40 units either side of the target's x and runs from its base up
                // to its collider height.
                if(posX >= (targetGO.transform.position.x - 40) && posX <= targetGO.transform.position.x + 40)
                {
                    if(posY >= targetGO.transform.position.y && posY <= targetGO.transform.position.y + targetGO.GetComponent<BoxCollider>().bounds.size.y)
                    {
                        dataGO.GetComponent<CharData>().AddHP(hpValue);
                        
                        btlCtrl.CreateFlowObject(CodeDefine.FLOW_NUM_HP_CURE, (int)hpValue, targetGO, targetGO.GetComponent<BoxCollider>().bounds.size.y, false);
			
            			btlCtrl.CreateSubEffect(CodeDefine.CAST_BOTHEALING, 1, targetGO, targetGO, targetGO, false, false, 0, -0.01f, 0.01f);
                        
                        Destroy(this.gameObject);
                        
                        return;
                    }
                }
            }

            Move();
        }
        else
        {
            // Fades by 0.05 per frame, so the orb disappears after about 20 frames whatever the
            // frame rate.
            alpha -= 0.05f;
            if(alpha < 0f)
            {
                alpha = 0f;
            }
            
            GetComponent<tk2dAnimatedSprite>().color = new Color(1,1,1, alpha);
            
            if(alpha <= 0f)
            {
                Destroy(this.gameObject);
            }
        }
    }
    
    private void Move()
    {
        posX = transform.position.x;
        posY = transform.position.y;
        posZ = transform.position.z;
        
        if(targetGO.transform.position.x < posX)
        {
            // Force changes by a fixed 12 per frame toward the target's x and 24 per frame toward
            // its vertical middle. The orb therefore keeps accelerating toward the target and can
            // overshoot and swing back.
            forceX -= 12;
        }
        else if(targetGO.transform.position.x > posX)
        {
            forceX += 12;
        }
        
		if(targetGO.transform.position.y + targetGO.GetComponent<BoxCollider>().bounds.size.y / 2 < posY)
        {
            forceY -= 24;
        }
        else if(targetGO.transform.position.y + targetGO.GetComponent<BoxCollider>().bounds.size.y / 2 > posY)
        {
            forceY += 24;
        }
        
        moveX = Time.deltaTime * forceX;
        moveY = Time.deltaTime * forceY;
        
        // Depth follows the orb's y measured against the target's half height, with 0.01 added to
        // z. moveZ reaches that depth in one step.
        float baseZ = btlCtrl.GetPlayHeroBasePosZ() + (posY - targetGO.GetComponent<BoxCollider>().bounds.size.y / 2 - (btlCtrl.GetPlayHeroBasePosY() - btlCtrl.GetScreenOffsetDown()) - btlCtrl.GetPlayHeroBasePosY()) / 2f;
        
        if (posZ != (baseZ + 0.01f))
        {
            moveZ = (baseZ + 0.01f) - posZ;
        }
        else
        {
            moveZ = 0f;
        }
        
        transform.Translate(moveX, moveY, moveZ);
    }
    
    public void Set(GameObject target, float force_x, float force_y, float val)
    {
        targetGO = target;
        // The CharData holder is the target's grandparent, so the target must sit two levels below
        // it.
        dataGO = targetGO.transform.parent.parent.gameObject;
        
        forceX = force_x;
        forceY = force_y;
        hpValue = val;
    }
	
    private void OnDestroy()
    {
		btlCtrl = null;
		targetGO = null;
        dataGO = null;
    }
}
