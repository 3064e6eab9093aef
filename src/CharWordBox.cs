/*
 * Shows a speech bubble with the given text beside a character and follows its "Character" child
 * each frame. It destroys itself 1.2 seconds after Awake, or as soon as the owner object is gone.
 * SetMasterGameObject sets the text and first position, and it has to be called before the first
 * Update, or the null owner destroys the bubble at once.
 */
using UnityEngine;

public class CharWordBox : MonoBehaviour
{
    GameObject masterGO = null;
    GameObject masterAniGO = null;
    Vector3 drawPos;

    float lifeTimerLimit = 1.2f;
    float lifeTimer = 0;

    private void Awake()
    {
        lifeTimer = Time.time + lifeTimerLimit;
    }

    void Update()
    {
        if (masterGO != null)
        {
            // Offsets the bubble left by a quarter of the collider width, up by nine tenths of its
            // height, and 201 lower on z; for example, a collider 100 wide and 200 tall gives -25
            // on x and +180 on y.
            drawPos = masterAniGO.GetComponent<Transform>().position;
            drawPos.x -= masterAniGO.GetComponent<BoxCollider>().bounds.size.x / 4;
            drawPos.y += (masterAniGO.GetComponent<BoxCollider>().bounds.size.y * 9) / 10;
            drawPos.z -= 201;

            this.GetComponent<Transform>().position = drawPos;
        }
        else
        {
            Destroy(gameObject);
        }

        if (Time.time > lifeTimer )
        {
            Destroy(gameObject);
        }
    }

    public void SetMasterGameObject(GameObject target, string ment)
    {
        masterGO = target;
        masterAniGO = Utility.FindGameObject(masterGO, "Character");

        drawPos = masterAniGO.GetComponent<Transform>().position;
        drawPos.x -= masterAniGO.GetComponent<BoxCollider>().bounds.size.x / 4;
        
        drawPos.y += (masterAniGO.GetComponent<BoxCollider>().bounds.size.y * 9) / 10;
        drawPos.z -= 201;

        this.GetComponent<Transform>().position = drawPos;

        // Resets both alphas to 1 and sizes the label to its new text, then moves the label to
        // local z -1.
        this.GetComponentInChildren<UISprite>().alpha = 1;
        this.GetComponentInChildren<UISysFontLabel>().Text = ment;
        this.GetComponentInChildren<UISysFontLabel>().alpha = 1;
        this.GetComponentInChildren<UISysFontLabel>().MakePixelPerfect();

        Vector3 pos = this.GetComponentInChildren<UISysFontLabel>().gameObject.GetComponent<Transform>().localPosition;
        pos.z = -1;
        this.GetComponentInChildren<UISysFontLabel>().gameObject.GetComponent<Transform>().localPosition = pos;
    }

    private void OnDestroy()
    {
        masterGO = null;
        masterAniGO = null;
    }
}
