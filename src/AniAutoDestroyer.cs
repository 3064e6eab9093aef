/*
 * Plays the "Ani" clip on this object's tk2dAnimatedSprite when it starts, and destroys the game
 * object once a clip completes.
 */
using UnityEngine;

public class AniAutoDestroyer : MonoBehaviour
{
    tk2dAnimatedSprite animatedSprite;

    float alpha = 1;

    private void Start()
    {
        animatedSprite = this.GetComponent<tk2dAnimatedSprite>();
        animatedSprite.Play("Ani");
        animatedSprite.animationCompleteDelegate = AnimationCompleteDelegate;
    }

    private void Update()
    {
    }

    /// <summary>
    /// Ignores clipId, so the completion of any clip on the sprite destroys the object.
    /// </summary>
    private void AnimationCompleteDelegate(tk2dAnimatedSprite sprite, int clipId)
    {
        Object.Destroy(gameObject);
    }

    private void OnDestroy()
    {
        animatedSprite = null;
    }
}
