// Stand-in for the engine's Time: game time advanced by the frames that EngineHost runs.
namespace UnityEngine
{
	public static class Time
	{
		static float now, delta;
		internal static int frameCount;

		public static float time { get { return now; } }
		public static float deltaTime { get { return delta; } }

		internal static void Advance(float dt) { frameCount++; delta = dt; now += dt; }
		internal static void Reset() { now = 0f; delta = 0f; frameCount = 0; }
	}
}
