/*
 * Bounces the SprMark child through a rise and a fall clamped at -6, then steps it to -2 and 0.
 * The whole object is destroyed 0.3 s after the mark settles.
 */
using UnityEngine;

public class SignageObject : MonoBehaviour
{
    private GameObject sprMark;

    private float scequence;
    private float speed = 120f;
    private float force = 40f;

    private float destroyTimer;
    private float delayTime = 0.3f;

    private void Awake()
    {
        sprMark = Utility.FindGameObject(this.gameObject, "SprMark");
    }

    private void Start()
    {
                
    }
    
    private void Update()
    {
        Vector3 posMark = sprMark.transform.localPosition;
        
        if(scequence == 0)
        {
            float addPosY = posMark.y;
            addPosY += speed * Time.deltaTime;
            // speed starts at 120 and loses 40 each frame, so the mark rises for three frames and
            // then falls.
            speed -= force;
            
            if(addPosY < -6)
            {
                posMark.y = -6f;
                
                scequence = 1;
            }
            else
            {
                posMark.y = addPosY;
            }
        }
        else if(scequence == 1)
        {
            posMark.y = -2f;
            
            scequence = 2;
        }
        else if(scequence == 2)
        {
            posMark.y = 0f;
            
            scequence = 3;
            
            destroyTimer = Time.time + delayTime;
        }
        
        sprMark.transform.localPosition = posMark;
        
        // Checked after the position write, so the final y of 0 is applied before the destroy
        // timer runs out.
        if(scequence >= 3 && Time.time > destroyTimer)
        {
            Destroy(this.gameObject);
        }
    }
    
    private void OnDestroy()
    {
        sprMark = null;
    }
}
