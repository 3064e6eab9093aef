/*
 * Loops a puff of steam beside a character. ani runs from 0 to 1 about three times a second; over
 * each loop the SprMark child fades out while it drifts up and outward and grows from half size to
 * full size. When the great-grandparent's x scale changes, the object is placed at the side of the
 * parent's collider near its top, and mirrored to match.
 */
using UnityEngine;

public class SteamObject : MonoBehaviour
{
    private float parentScale;
    private GameObject sprMark;

    private float ani;
    private float speed = 3f;

    private void Awake()
    {
        sprMark = Utility.FindGameObject(this.gameObject, "SprMark");
    }

    private void Start()
    {
                
    }
    
    private void Update()
    {
        ani += speed * Time.deltaTime;

        // Wraps to 0 instead of subtracting 1, so each loop restarts fully opaque. At speed 3, one
        // loop takes about a third of a second.
        if(ani > 1f)
        {
            ani = 0f;
        }
        
        sprMark.GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 1f-ani);      
                
        if(parentScale != gameObject.transform.parent.parent.parent.localScale.x)
        {
            parentScale = gameObject.transform.parent.parent.parent.localScale.x;
            
            Vector3 localPos = gameObject.transform.parent.parent.parent.position;
			
            // The offsets come from the parent's collider: width 80 and height 160 give 20 to the
            // side and 140 up from the great-grandparent's position, and z is lowered by 0.01.
            float xPos = gameObject.transform.parent.gameObject.GetComponent<BoxCollider>().bounds.size.x / 4f;
            float yPos = (gameObject.transform.parent.gameObject.GetComponent<BoxCollider>().bounds.size.y) * 7/8;
            
            if(gameObject.transform.parent.parent.parent.localScale.x < 0)
            {
                localPos.x -= xPos;
                
                Vector3 actualLocalScale = gameObject.transform.localScale;
                actualLocalScale.x = -1f;
                gameObject.transform.localScale = actualLocalScale;
            }
            else
            {
                localPos.x += xPos;
                
                Vector3 actualLocalScale = gameObject.transform.localScale;
                actualLocalScale.x = 1f;
                gameObject.transform.localScale = actualLocalScale;
            }
			
            localPos.y += yPos;
            localPos.z -= 0.01f;
			
            gameObject.transform.position = localPos;
        }
        
        Vector3 localPosition = sprMark.transform.localPosition;
        Vector3 localScale = sprMark.transform.localScale;

        // The drift follows the facing: x moves out up to 12 units, and the scale's x sign is
        // flipped when parentScale is negative.
        if (parentScale < 0)
        {
            localPosition.x = -ani * 12;
            localScale.x = -(0.5f + (ani * 0.5f));
        }
        else
        {
            localPosition.x = ani * 12;
            localScale.x = 0.5f + (ani * 0.5f);
        }
        
        localPosition.y = ani * 12;
        sprMark.transform.localPosition = localPosition;

        localScale.y = 0.5f + (ani * 0.5f);
        sprMark.transform.localScale = localScale;
    }
    
    private void OnDestroy()
    {
        sprMark = null;
    }
}
