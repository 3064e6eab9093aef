// Stand-in for the NGUI toolkit's NGUITools helpers, with the tap-guard timers that UIButtonMessage reads and sets.
using UnityEngine;

public static class NGUITools
{
	public const float DELAYTIME = 0.2f;
	public const float LONG_DELAYTIME = 0.5f;
	public const float PRESS_DELAYTIME = 0.1f;
	public static float btnTimer;
	public static float btnPressTimer;
	public static GameObject btnMemo;

	public static void SetActive(GameObject go, bool state) { if (go != null) go.SetActive(state); }

	public static int RandomRange(int min, int max) { return min == max ? min : Random.Range(min, max + 1); }

	// Sends the message to every active object, the way NGUI broadcasts to all of its listeners.
	public static void Broadcast(string funcName, object param)
	{
		foreach (GameObject go in new System.Collections.Generic.List<GameObject>(EngineHost.AllObjects))
			if (go.activeInHierarchy) go.SendMessage(funcName, param, SendMessageOptions.DontRequireReceiver);
	}
}
