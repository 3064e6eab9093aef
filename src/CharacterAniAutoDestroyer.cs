/*
 * Fades out a character sprite copy over about 20 frames while disabling its collider, keeping it
 * inside the battle map's limits and deriving its depth from its height, then destroys it. It
 * finds the BattleControl object by name on its first Update and reads the map and screen limits
 * from it every frame. ChangeAniCollection swaps the sprite's animation library and starts a clip.
 */
using UnityEngine;

public class CharacterAniAutoDestroyer : MonoBehaviour
{
    BattleControl btlCtrl;

    float myPosX;
    float myPosY;
    float myPosZ;

    float moveX;
    float moveY;
    float moveZ;

    tk2dAnimatedSprite animatedSprite;
    float alpha = 1;

    private void Start()
    {
        animatedSprite = this.GetComponent<tk2dAnimatedSprite>();
    }

    private void Update()
    {
        if (btlCtrl == null)
        {
            btlCtrl = GameObject.Find("BattleControl").GetComponent<BattleControl>();
        }

        if (this.GetComponent<BoxCollider>().enabled)
        {
            this.GetComponent<BoxCollider>().enabled = false;
        }

        // The fade is per frame, not per second: starting at 1 and losing 0.05 each Update, alpha
        // reaches 0 after about 20 frames, and on that frame the object is destroyed instead of
        // moved.
        alpha -= 0.05f;
        if (alpha < 0)
        {
            alpha = 0;
        }

        animatedSprite.color = new Color(1, 1, 1, alpha);

        if (alpha <= 0)
        {
            Object.Destroy(gameObject);
        }
        else
        {
            Move();
        }
    }

    private void Move()
    {
        myPosX = this.GetComponent<Transform>().position.x;
        myPosY = this.GetComponent<Transform>().position.y;
        myPosZ = this.GetComponent<Transform>().position.z;

        moveX = 0;
        moveY = 0;

        // Pushes the object back by 1 unit per frame whenever it lies outside the horizontal map
        // limits narrowed by the screen offsets, or outside the vertical band; otherwise moveX and
        // moveY stay 0.
        if (myPosX + moveX < btlCtrl.GetMapLimitStartW() + btlCtrl.GetScreenOffsetLeft())
        {
            moveX = 1;
        }

        if (myPosX + moveX > btlCtrl.GetMapLimitEndW() - btlCtrl.GetScreenOffsetRight())
        {
            moveX = -1;
        }

        if (myPosY + moveY < btlCtrl.GetScreenOffsetDown())
        {
            moveY = 1;
        }

        if (myPosY + moveY > btlCtrl.GetPlayHeroBasePosY() + btlCtrl.GetScreenOffsetUp())
        {
            moveY = -1;
        }

        // The target z is the hero base z plus (y - 2 * baseY + downOffset) / 2, so z changes by
        // half a unit per unit of y. Example: with base z 0, base y 100, down offset 20 and y 150,
        // the target is (150 - 200 + 20) / 2 = -15, and moveZ covers the whole gap in one step.
        float t_pos_z = btlCtrl.GetPlayHeroBasePosZ() + (myPosY - (btlCtrl.GetPlayHeroBasePosY() - btlCtrl.GetScreenOffsetDown()) - btlCtrl.GetPlayHeroBasePosY()) / 2;
        if (myPosZ != t_pos_z)
        {
            moveZ = t_pos_z - myPosZ;
        }
        else
        {
            moveZ = 0;
        }

        this.GetComponent<Transform>().Translate(moveX, moveY, moveZ);
    }

    public void ChangeAniCollection(string bundle_name, string path, string ani, bool isHeroOption)
    {
        if (animatedSprite == null)
        {
            animatedSprite = this.GetComponent<tk2dAnimatedSprite>();
        }
        if (animatedSprite != null)
        {
            tk2dSpriteAnimation anim = null;
            if (isHeroOption)
            {
                anim = Utility.GetBattleHerosTk2dSpriteAnimation(bundle_name, path);
            }
            else
            {
                anim = Utility.GetBattleMonstersTk2dSpriteAnimation(bundle_name, path);
            }

            animatedSprite.anim = anim;
            animatedSprite.Play(ani);
        }
    }

    private void OnDestroy()
    {
        btlCtrl = null;
        animatedSprite = null;
    }
}
