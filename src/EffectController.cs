/*
 * Two battle screen effects. StartMarkerController slides its "Sprite Game" child in from the left
 * and its "Sprite Start" child in from the right until both reach the controller's position. It
 * holds them at full alpha for duration seconds, then fades them and destroys itself; on its first
 * Update it also spawns the EftGameStart prefab. BlendController moves a tk2dSprite's alpha toward
 * a limit set by SetFadeOut or SetFadeIn, holding at that limit on fade-out and destroying its
 * object when the other direction passes it.
 */
using UnityEngine;

// ＳＴＡＲＴのエフェクトのコントロール
public class StartMarkerController : MonoBehaviour
{
    public float moveSpeed = 50;
    public float duration = 1;
    public float alphaSpeed = 0.2f;

    float startTime;

    float alpha = 1;

    GameObject gameGO = null;
    GameObject startGO = null;

    GameObject gameAni = null;
    GameObject startAni = null;

    bool isFirst = false;

    // Use this for initialization
    void Start()
    {
        startTime = Time.time;
    }
	
    // Update is called once per frame
    void Update()
    {
        if (gameGO == null || startGO == null)
        {
            Transform[] children = GetComponentsInChildren<Transform>();

            for (int i = 0; i < children.Length; i++)
            {
                if (children[i].gameObject.name == "Sprite Game")
                {
                    gameGO = children[i].gameObject;
                }
                else if (children[i].gameObject.name == "Sprite Start")
                {
                    startGO = children[i].gameObject;
                }
            }
        }

        if (isFirst == false)
        {
            GameObject go = Utility.GetBattleMapsPrefab("Maps/Etc/Prefabs/EftGameStart");
            Object.Instantiate(go, this.gameObject.transform.position, this.gameObject.transform.localRotation);
            isFirst = true;
        }

        // Snaps a sprite to the centre once it has passed it, so a sprite can overshoot by one
        // step for a single frame. Example: with moveSpeed 50 and a sprite 120 to the left, the
        // steps give -70, -20 and then +30, and the next frame snaps it to 0.
        if (gameGO.GetComponent<Transform>().position.x - this.GetComponent<Transform>().position.x < 0)
        {
            gameGO.GetComponent<Transform>().Translate(moveSpeed, 0, 0);
        }
        else
        {
            gameGO.GetComponent<Transform>().position = this.GetComponent<Transform>().position;
        }

        if (startGO.GetComponent<Transform>().position.x - this.GetComponent<Transform>().position.x > 0)
        {
            startGO.GetComponent<Transform>().Translate(-moveSpeed, 0, 0);
        }
        else
        {
            startGO.GetComponent<Transform>().position = this.GetComponent<Transform>().position;
        }

        // Both sprites take one colour read from the Game sprite, so the Start sprite's own tint
        // is replaced.
        Color color = gameGO.GetComponent<tk2dSprite>().color;
        color.a = alpha;

        gameGO.GetComponent<tk2dSprite>().color = color;
        startGO.GetComponent<tk2dSprite>().color = color;
		
        // Alpha stays clamped at 1 while Time.time is within duration of Start, then falls by
        // alphaSpeed each frame; with 0.2 it drops below 0 after about six frames, which clamps it
        // and destroys the marker.
        if (Time.time < startTime + duration)
        {
            alpha += alphaSpeed;
            if (alpha > 1)
            {
                alpha = 1;
            }
        }
        else
        {
            alpha -= alphaSpeed;

            if (alpha < 0)
            {
                alpha = 0;

                Destroy(gameObject);
            }
        }
    }

    private void OnDestroy()
    {
        gameGO = null;
        startGO = null;

        gameAni = null;
        startAni = null;
    }
}

public class BlendController : MonoBehaviour
{
    private bool isFadeOut = false;
    private float alpha = 0;
    private float alphaSpeed = 2.0f;
    private float alphaLimit = 0.5f;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (this.GetComponent<tk2dSprite>() != null)
        {
            Color color = this.GetComponent<tk2dSprite>().color;
            color.a = alpha;
            this.GetComponent<tk2dSprite>().color = color;
        }

        // On fade-out, alpha rises by alphaSpeed per second and stops at alphaLimit. Otherwise it
        // falls, and the object is destroyed on the first frame alpha drops below alphaLimit.
        // Example: SetFadeOut(0.6, 2) from 0 reaches 0.6 after 0.3 seconds.
        if (isFadeOut)
        {
            alpha += alphaSpeed * Time.deltaTime;
            if (alpha > alphaLimit)
            {
                alpha = alphaLimit;
            }
        }
        else
        {
            alpha -= alphaSpeed * Time.deltaTime;

            if (alpha < alphaLimit)
            {
                alpha = alphaLimit;

                Destroy(gameObject);
            }
        }
    }

	// 画面を暗い状態にしておく
    public void SetBlendEnd()
    {
        alpha = alphaLimit;
    }

	// 画面が暗くなるように下げていく
    public void SetFadeOut(float limit, float speed)
    {
        alphaLimit = limit;
        alphaSpeed = speed;
        isFadeOut = true;
    }

	// 画面が明るくなるように上げていく
    public void SetFadeIn(float limit, float speed)
    {
		alphaLimit = limit;
		alphaSpeed = speed;
        isFadeOut = false;
    }
    
    private void OnDestroy()
    {
    }
}
