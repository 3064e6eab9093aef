/*
 * Pops a question mark above a character. Each Update mirrors the object to face the same way as
 * its great-grandparent, then steps the SprMark child through a short bounce, hold and hide
 * sequence. Reset restarts the bounce and shows the mark again, so the object can be reused.
 */
using UnityEngine;

public class QuestionObject : MonoBehaviour
{
    private float parentScale;
    private GameObject sprMark;

    private float scequence;
    private float speed = 120f;
    private float force = 40f;

    private float scequenceTimer;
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
        // Compared by value, so this runs on the first frame (parentScale starts at 0) and
        // whenever the great-grandparent's x scale changes. Only the sign of that scale decides
        // the flip.
        if(parentScale != gameObject.transform.parent.parent.parent.localScale.x)
        {
            parentScale = gameObject.transform.parent.parent.parent.localScale.x;
            
            if(gameObject.transform.parent.parent.parent.localScale.x < 0)
            {
                Vector3 actualLocalScale = gameObject.transform.localScale;
                actualLocalScale.x = -1f;
                gameObject.transform.localScale = actualLocalScale;
            }
            else
            {
                Vector3 actualLocalScale = gameObject.transform.localScale;
                actualLocalScale.x = 1f;
                gameObject.transform.localScale = actualLocalScale;
            }
        }
        
        Vector3 posMark = sprMark.transform.localPosition;
        
        if(scequence == 0)
        {
            float addPosY = posMark.y;
            // speed drops by force on each frame regardless of frame time: 120, 80, 40, 0, -40 and
            // so on. The mark therefore rises for three frames, then falls until it would pass
            // below -6.
            addPosY += speed * Time.deltaTime;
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
            
            // The mark is held at y 0 for delayTime (0.3 s), then hidden, and the sequence stops
            // advancing.
            scequenceTimer = Time.time + delayTime;
        }
        else if(scequence == 3)
        {
            if(Time.time > scequenceTimer)
            {
                sprMark.SetActive(false);
                scequence = 4;
                scequenceTimer = Time.time + 1f;
            }
        }
        else
        {
        
        }
        
        sprMark.transform.localPosition = posMark;
    }
    
    /// <summary>
    /// Restores the starting speed and force so the next bounce matches the first.
    /// </summary>
    public void Reset()
    {
        scequenceTimer = 0;
        scequence = 0;
        speed = 120;
        force = 40;
        
        sprMark.SetActive(true);
    }
    
    private void OnDestroy()
    {
        sprMark = null;
    }
}
