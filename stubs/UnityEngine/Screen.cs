// Stand-in for the engine's Screen: a fixed size the host may set.
namespace UnityEngine
{
	public static class Screen
	{
		public static int width { get; set; } = 960;
		public static int height { get; set; } = 640;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}
}
