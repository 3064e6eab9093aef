// Stand-in for the NGUI toolkit's UISpriteAnimation: steps a sprite through its frames at framesPerSecond.
// An atlas stand-in lists no sprites (art is missing), so an animation has one frame and the sprite stays as set.
using UnityEngine;

public class UISpriteAnimation : MonoBehaviour
{
	public int framesPerSecond = 30;
	public string namePrefix = "";
	public bool loop = true;
	bool mActive = true;
	float mDelta;

	public bool isPlaying { get { return mActive; } }

	void Update()
	{
		if (!mActive || framesPerSecond <= 0) return;
		mDelta += Time.deltaTime;
		float rate = 1f / framesPerSecond;
		if (mDelta < rate) return;
		mDelta = 0f;
		mActive = loop;
	}

	public void Reset()
	{
		mActive = true;
		mDelta = 0f;
	}
}
