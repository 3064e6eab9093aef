// Stand-in for the engine's Application: scene loads through EngineHost, the data folder, platform facts; Quit and OpenURL only log.
using System;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		public static bool isEditor { get { return false; } }

		public static string persistentDataPath
		{
			get
			{
				string dir = Environment.GetEnvironmentVariable("PLAYER_DATA_DIR");
				if (string.IsNullOrEmpty(dir)) dir = Path.Combine(AppContext.BaseDirectory, "PlayerData");
				Directory.CreateDirectory(dir);
				return dir;
			}
		}

		public static SystemLanguage systemLanguage
		{
			get
			{
				switch (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName)
				{
					case "en": return SystemLanguage.English;
					case "ja": return SystemLanguage.Japanese;
					case "ko": return SystemLanguage.Korean;
					case "zh": return SystemLanguage.Chinese;
					default: return SystemLanguage.Unknown;
				}
			}
		}

		// Every URL goes to the stand-in server on this machine, reached over the local network.
		public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }

		public static void LoadLevel(string name) { EngineHost.LoadLevel(name, null); }
		public static AsyncOperation LoadLevelAsync(string name)
		{
			AsyncOperation op = new AsyncOperation();
			EngineHost.LoadLevel(name, op);
			return op;
		}

		public static void Quit() { Debug.Log("Application.Quit"); }
		public static void OpenURL(string url) { Debug.Log("Application.OpenURL " + url); }
	}

	public enum SystemLanguage { Chinese = 6, English = 10, Japanese = 22, Korean = 23, Unknown = 42 }
}
