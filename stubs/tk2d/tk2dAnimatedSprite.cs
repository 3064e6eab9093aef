// Stand-in for the tk2d sprite toolkit's animated sprite and its animation data (tk2dAnimatedSprite,
// tk2dSpriteAnimation, tk2dSpriteAnimationClip, tk2dSpriteAnimationFrame): clips advance with Time.deltaTime,
// frames with triggerEvent call animationEventDelegate and a Once clip's end calls animationCompleteDelegate.
using System;
using UnityEngine;

[Serializable]
public class tk2dSpriteAnimationFrame
{
	public tk2dSpriteCollectionData spriteCollection;
	public int spriteId;
	public bool triggerEvent = false;
	public string eventInfo = "";
	public int eventInt = 0;
	public float eventFloat = 0f;
}

[Serializable]
public class tk2dSpriteAnimationClip
{
	public enum WrapMode { Loop, Once }
	public string name = "Default";
	public tk2dSpriteAnimationFrame[] frames = new tk2dSpriteAnimationFrame[0];
	public float fps = 30f;
	public WrapMode wrapMode = WrapMode.Loop;
}

public class tk2dSpriteAnimation : MonoBehaviour
{
	public tk2dSpriteAnimationClip[] clips = new tk2dSpriteAnimationClip[0];

	public int GetClipIdByName(string name)
	{
		for (int i = 0; i < clips.Length; ++i)
			if (clips[i] != null && clips[i].name == name) return i;
		return -1;
	}
}

public class tk2dAnimatedSprite : tk2dSprite
{
	public delegate void AnimationCompleteDelegate(tk2dAnimatedSprite sprite, int clipId);
	public delegate void AnimationEventDelegate(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int frameNum);

	public tk2dSpriteAnimation anim;
	public int clipId = 0;
	public AnimationCompleteDelegate animationCompleteDelegate;
	public AnimationEventDelegate animationEventDelegate;

	tk2dSpriteAnimationClip mClip;
	float mTime;
	int mPrevFrame = -1;
	int mPlays;
	bool mPlaying;

	public bool Playing { get { return mPlaying; } }

	public int GetClipIdByName(string name) { return anim != null ? anim.GetClipIdByName(name) : -1; }

	public void Play() { Play(clipId); }
	public void Play(string name) { Play(GetClipIdByName(name)); }

	// Starts the clip from its first frame. A clip that isn't there (missing art) plays as an empty one-frame
	// Once clip, so it completes on the next frame.
	public void Play(int id)
	{
		clipId = id;
		++mPlays;
		mClip = Clip(id);
		mTime = 0f;
		mPrevFrame = -1;
		mPlaying = true;
		ShowFrame(0);
	}

	public void Stop() { mPlaying = false; }

	public void StopAndResetFrame()
	{
		mPlaying = false;
		if (mClip != null) { mTime = 0f; mPrevFrame = -1; ShowFrame(0); }
	}

	public void SetFrame(int frame)
	{
		if (mClip == null) mClip = Clip(clipId);
		frame = Math.Min(Math.Max(frame, 0), mClip.frames.Length - 1);
		mTime = frame / mClip.fps;
		mPrevFrame = frame - 1;
		ShowFrame(frame);
	}

	tk2dSpriteAnimationClip Clip(int id)
	{
		if (anim != null && id >= 0 && id < anim.clips.Length && anim.clips[id] != null && anim.clips[id].frames.Length > 0) return anim.clips[id];
		return new tk2dSpriteAnimationClip { name = "", frames = new[] { new tk2dSpriteAnimationFrame() }, fps = 1e4f, wrapMode = tk2dSpriteAnimationClip.WrapMode.Once };
	}

	void ShowFrame(int i)
	{
		tk2dSpriteAnimationFrame f = mClip.frames[i];
		if (f.spriteCollection != null) collection = f.spriteCollection;
		spriteId = f.spriteId;
	}

	void Update()
	{
		if (!mPlaying || mClip == null) return;
		tk2dSpriteAnimationClip clip = mClip;
		int count = clip.frames.Length;
		mTime += Time.deltaTime;
		int frame = (int)(mTime * clip.fps);
		if (clip.wrapMode == tk2dSpriteAnimationClip.WrapMode.Once && frame >= count)
		{
			ShowFrame(count - 1);
			if (!FireEvents(clip, count - 1)) return;
			mPlaying = false;
			if (animationCompleteDelegate != null) animationCompleteDelegate(this, clipId);
			return;
		}
		ShowFrame(frame % count);
		FireEvents(clip, frame);
	}

	// Calls the event delegate for each event frame passed since the last update (counting loops on).
	// Returns false if a delegate started another clip.
	bool FireEvents(tk2dSpriteAnimationClip clip, int upTo)
	{
		int plays = mPlays;
		for (int i = mPrevFrame + 1; i <= upTo; ++i)
		{
			mPrevFrame = i;
			tk2dSpriteAnimationFrame f = clip.frames[i % clip.frames.Length];
			if (f.triggerEvent && animationEventDelegate != null)
			{
				animationEventDelegate(this, clip, f, i % clip.frames.Length);
				if (mPlays != plays || !mPlaying) return false;
			}
		}
		return true;
	}
}
