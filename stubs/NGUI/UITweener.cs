// Stand-in for the NGUI toolkit's UITweener with TweenPosition, TweenScale and TweenAlpha: they run over time in
// Update and, when a Once tween ends, call callWhenFinished on eventReceiver and stop.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Method { Linear, EaseOut, EaseInOut }
	public enum Style { Once, PingPong }

	public Method method = Method.Linear;
	public Style style = Style.Once;
	public float duration = 1f;
	public bool steeperCurves = false;
	public GameObject eventReceiver;
	public string callWhenFinished;

	float mFactor;
	float mDirection = 1f;

	void Update()
	{
		mFactor += (duration > 0f ? 1f / duration : 1000f) * mDirection * Time.deltaTime;
		if (style == Style.PingPong)
		{
			if (mFactor > 1f) { mFactor = 1f - (mFactor - 1f); mDirection = -1f; }
			else if (mFactor < 0f) { mFactor = -mFactor; mDirection = 1f; }
		}
		if (style == Style.Once && mFactor > 1f)
		{
			mFactor = 1f;
			Sample(mFactor);
			if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
				eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
			// A receiver that reset the tween keeps it running.
			if (mFactor == 1f) enabled = false;
		}
		else Sample(mFactor);
	}

	void Sample(float factor)
	{
		float val = factor < 0f ? 0f : (factor > 1f ? 1f : factor);
		const float pi2 = (float)System.Math.PI * 2f;
		if (method == Method.EaseOut)
		{
			val = (float)System.Math.Sin(0.25f * pi2 * val);
			if (steeperCurves) { val = 1f - val; val = 1f - val * val; }
		}
		else if (method == Method.EaseInOut)
		{
			val = val - (float)System.Math.Sin(val * pi2) / pi2;
			if (steeperCurves) { val = val * 2f - 1f; float sign = val < 0f ? -1f : 1f; val = 1f - System.Math.Abs(val); val = 1f - val * val; val = sign * val * 0.5f + 0.5f; }
		}
		OnUpdate(val);
	}

	protected abstract void OnUpdate(float factor);

	// Starts the tween over from its beginning (from).
	public void Reset()
	{
		mFactor = 0f;
		mDirection = 1f;
		Sample(0f);
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float f) { transform.localPosition = from * (1f - f) + to * f; }
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void OnUpdate(float f) { transform.localScale = from * (1f - f) + to * f; }
}

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	// The object's own widget takes the alpha; an object without one (a panel) passes it to all its widgets.
	protected override void OnUpdate(float f)
	{
		float a = from * (1f - f) + to * f;
		UIWidget w = GetComponent<UIWidget>();
		if (w != null) w.alpha = a;
		else foreach (UIWidget child in GetComponentsInChildren<UIWidget>()) child.alpha = a;
	}
}
