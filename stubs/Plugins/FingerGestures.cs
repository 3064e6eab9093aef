// Stand-in for the gesture recognizer FingerGestures: its static finger/tap/pinch events and the drag and long-press
// recognizers. There is no touch screen; the host (Player or a test) reports touches through the Raise* methods.
using System.Collections.Generic;
using UnityEngine;

public static class FingerGestures
{
	public delegate void FingerDownEventHandler(int fingerIndex, Vector2 fingerPos);
	public delegate void FingerUpEventHandler(int fingerIndex, Vector2 fingerPos, float timeHeldDown);
	public delegate void FingerMoveEventHandler(int fingerIndex, Vector2 fingerPos);
	public delegate void TapEventHandler(Vector2 fingerPos, int tapCount);
	public delegate void LongPressEventHandler(Vector2 fingerPos);
	public delegate void PinchMoveEventHandler(Vector2 fingerPos1, Vector2 fingerPos2, float delta);

	public static event FingerDownEventHandler OnFingerDown;
	public static event FingerUpEventHandler OnFingerUp;
	public static event FingerMoveEventHandler OnFingerMove;
	public static event TapEventHandler OnTap;
	public static event LongPressEventHandler OnLongPress;
	public static event PinchMoveEventHandler OnPinchMove;

	// Fingers now down, by index, with the time each went down.
	static readonly Dictionary<int, float> touches = new Dictionary<int, float>();

	public static ICollection<int> Touches { get { return touches.Keys; } }

	public static void RaiseFingerDown(int fingerIndex, Vector2 pos)
	{
		touches[fingerIndex] = Time.time;
		if (OnFingerDown != null) OnFingerDown(fingerIndex, pos);
	}

	public static void RaiseFingerMove(int fingerIndex, Vector2 pos) { if (OnFingerMove != null) OnFingerMove(fingerIndex, pos); }

	public static void RaiseFingerUp(int fingerIndex, Vector2 pos)
	{
		float down;
		float held = touches.TryGetValue(fingerIndex, out down) ? Time.time - down : 0f;
		touches.Remove(fingerIndex);
		if (OnFingerUp != null) OnFingerUp(fingerIndex, pos, held);
	}

	public static void RaiseTap(Vector2 pos, int tapCount) { if (OnTap != null) OnTap(pos, tapCount); }
	public static void RaiseLongPress(Vector2 pos) { if (OnLongPress != null) OnLongPress(pos); }
	public static void RaisePinchMove(Vector2 pos1, Vector2 pos2, float delta) { if (OnPinchMove != null) OnPinchMove(pos1, pos2, delta); }
}

namespace FGComponent
{
	public delegate void EventDelegate<T>(T source);
}

public class DragGestureRecognizer : MonoBehaviour
{
	public event FGComponent.EventDelegate<DragGestureRecognizer> OnDragBegin;
	public event FGComponent.EventDelegate<DragGestureRecognizer> OnDragMove;
	public event FGComponent.EventDelegate<DragGestureRecognizer> OnDragEnd;

	public Vector2 Position;
	public Vector2 MoveDelta;

	public void RaiseDragBegin(Vector2 pos)
	{
		Position = pos;
		MoveDelta = Vector2.zero;
		if (OnDragBegin != null) OnDragBegin(this);
	}

	public void RaiseDragMove(Vector2 pos)
	{
		MoveDelta = pos - Position;
		Position = pos;
		if (OnDragMove != null) OnDragMove(this);
	}

	public void RaiseDragEnd(Vector2 pos)
	{
		MoveDelta = pos - Position;
		Position = pos;
		if (OnDragEnd != null) OnDragEnd(this);
	}
}

/// <summary>
/// Nothing in this stub reads Duration: long presses come only from FingerGestures.RaiseLongPress,
/// while the plugin's recognizer fires on its own once a finger has stayed down that long.
/// </summary>
public class LongPressGestureRecognizer : MonoBehaviour
{
	// Seconds a finger must stay down to count as a long press.
	public float Duration = 1f;
}
