// Stand-in for the engine's PlayerPrefs: kept in a JSON file (key -> "type:value") in persistentDataPath.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, string> prefs;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

		static Dictionary<string, string> Prefs
		{
			get
			{
				if (prefs == null)
					prefs = File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
						: new Dictionary<string, string>();
				return prefs;
			}
		}

		static string Get(string key, string type)
		{
			string v;
			return Prefs.TryGetValue(key, out v) && v.StartsWith(type) ? v.Substring(type.Length) : null;
		}

		static void Set(string key, string typedValue)
		{
			Prefs[key] = typedValue;
			// Each set is written to the file at once, unlike the engine, which writes its prefs
			// to disk on Save or on quit.
			File.WriteAllText(FilePath, JsonSerializer.Serialize(prefs));
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			int i;
			return int.TryParse(Get(key, "i:"), out i) ? i : defaultValue;
		}
		public static void SetInt(string key, int value) { Set(key, "i:" + value); }

		public static string GetString(string key, string defaultValue = "") { return Get(key, "s:") ?? defaultValue; }
		public static void SetString(string key, string value) { Set(key, "s:" + value); }

		internal static void Reset() { prefs = null; }
	}
}
