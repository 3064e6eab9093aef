// Stand-in for the engine's Caching of downloaded asset bundles: an in-memory record of url, version and bytes.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Caching
	{
		internal static Dictionary<string, (int version, byte[] data)> cache = new Dictionary<string, (int, byte[])>();

		public static bool ready { get { return true; } }

		internal static void Clear() { lock (cache) cache.Clear(); }
	}
}
