/*
 * Plays a three-step sleep indicator. Every 0.3 seconds it shows Spr0, Spr1 and Spr2 in turn, then
 * hides all three and repeats. It also places itself above the great-grandparent transform, offset
 * from its parent's `BoxCollider` and mirrored to match that ancestor's facing. The placement is
 * recomputed only when the ancestor's x scale changes. `Awake` expects the three children, and
 * `Update` expects three ancestor levels and a parent `BoxCollider`.
 */
using UnityEngine;

public class ZzzObject : MonoBehaviour
{
    /// <summary>
    /// The last great-grandparent x scale seen, used to detect a flip. It starts at 0.
    /// </summary>
    float parentScale;
    float timeGap = 0.3f;
    int ani;
    float timer;

    GameObject zzz0, zzz1, zzz2;

    void Awake()
    {
        zzz0 = Utility.FindGameObject(gameObject, "Spr0");
        zzz1 = Utility.FindGameObject(gameObject, "Spr1");
        zzz2 = Utility.FindGameObject(gameObject, "Spr2");
        // The first step comes 0.3 seconds after `Awake`, with all three sprites hidden until
        // then.
        timer = Time.time + timeGap;
        zzz0.SetActive(false);
        zzz1.SetActive(false);
        zzz2.SetActive(false);
    }

    void Start()
    {
    }

    void Update()
    {
        if (Time.time > timer)
        {
            timer = Time.time + timeGap;
            ani++;
            // `ani` cycles 0..3, four steps of 0.3 seconds each, so one full cycle takes 1.2
            // seconds. Sprites shown at earlier steps stay visible until step 0 hides them all.
            if (ani > 3)
            {
                ani = 0;
            }
            if (ani == 0)
            {
                zzz0.SetActive(false);
                zzz1.SetActive(false);
                zzz2.SetActive(false);
            }
            else if (ani == 1)
            {
                zzz0.SetActive(true);
            }
            else if (ani == 2)
            {
                zzz1.SetActive(true);
            }
            else
            {
                zzz2.SetActive(true);
            }
        }

        // Since `parentScale` starts at 0, the first `Update` always positions the object unless
        // the ancestor's scale is also 0.
        if (parentScale != gameObject.transform.parent.parent.parent.localScale.x)
        {
            parentScale = gameObject.transform.parent.parent.parent.localScale.x;

            Vector3 myPos = gameObject.transform.parent.parent.parent.position;
            // A quarter of the collider's width sideways and seven eighths of its height up. A
            // collider 80 wide and 120 high gives 20 and 105.
            float offsetX = gameObject.transform.parent.GetComponent<BoxCollider>().bounds.size.x / 4;
            float offsetY = gameObject.transform.parent.GetComponent<BoxCollider>().bounds.size.y * 7 / 8;
            if (gameObject.transform.parent.parent.parent.localScale.x < 0)
            {
                // With the ancestor facing negative x, the indicator shifts right and is mirrored.
                // Facing positive, it shifts left at normal scale.
                myPos.x += offsetX;
                Vector3 tempScale = gameObject.transform.localScale;
                tempScale.x = -1;
                gameObject.transform.localScale = tempScale;
            }
            else
            {
                myPos.x -= offsetX;
                Vector3 tempScale = gameObject.transform.localScale;
                tempScale.x = 1;
                gameObject.transform.localScale = tempScale;
            }
            myPos.y += offsetY;
            // Slightly lower z than the ancestor so the two do not share a depth.
            myPos.z -= 0.01f;
            gameObject.transform.position = myPos;
        }
    }

    void OnDestroy()
    {
        // Clears the child references on destruction.
        zzz0 = null;
        zzz1 = null;
        zzz2 = null;
    }
}
