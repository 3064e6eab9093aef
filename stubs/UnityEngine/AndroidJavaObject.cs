// Stand-in for the engine's AndroidJavaObject: there is no device; calls log and return the default value.
// The ad modules' Java classes keep the object and method that setNotifier hands them, and answer each
// load, create or request with that module's failure code through SendMessage, as the native module
// would through UnitySendMessage.
namespace UnityEngine
{
	public class AndroidJavaObject
	{
		protected readonly string className;
		string notifierObjName;
		string notifierFuncName;

		public AndroidJavaObject(string className, params object[] args)
		{
			this.className = className;
			Debug.Log("AndroidJavaObject: no device, new " + className);
		}

		public void Call(string methodName, params object[] args)
		{
			Log("Call", methodName);
			if (methodName == "setNotifier")
			{
				notifierObjName = (string)args[0];
				notifierFuncName = (string)args[1];
			}
			string failure = FailureCode(methodName, args);
			GameObject notifier = failure != null && notifierObjName != null ? GameObject.Find(notifierObjName) : null;
			if (notifier != null)
			{
				notifier.SendMessage(notifierFuncName, failure);
			}
		}

		public T Call<T>(string methodName, params object[] args) { Log("Call", methodName); return default(T); }
		public T GetStatic<T>(string fieldName) { Log("GetStatic", fieldName); return default(T); }

		protected void Log(string what, string name) { Debug.Log("AndroidJavaObject: no device, " + what + " " + className + "." + name); }

		// The failure code each module sends for a load, create or request, as its script parses it.
		static string FailureCode(string methodName, object[] args)
		{
			switch (methodName)
			{
				case "loadInterstitial": return "4";                          // Chartboost: load failed
				case "adCreate": return (10 + (int)args[1]).ToString();       // MoPub: network disconnect of that size
				case "newsBannerShow": return "4";                            // news banner: no banner
				case "getPoints": return "-1";                                // Tapjoy: each request failed
				case "getFeaturedApp": return "-2";
				case "spendPoints": return "-3";
				case "awardPoints": return "-4";
			}
			return null;
		}
	}
}
