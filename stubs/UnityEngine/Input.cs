// Stand-in for the engine's Input: no device; keys are fed by the host with SetKey.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		static HashSet<KeyCode> held = new HashSet<KeyCode>(), pressed = new HashSet<KeyCode>();

		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return pressed.Contains(key); }

		// Holds (down = true) or releases a key; a new press reads as GetKeyDown during the next frame.
		public static void SetKey(KeyCode key, bool down)
		{
			if (down && held.Add(key)) pressed.Add(key);
			if (!down) held.Remove(key);
		}
		internal static void EndFrame() { pressed.Clear(); }
		internal static void Reset() { pressed.Clear(); held.Clear(); }
	}
}
