// Stand-in for the engine's AndroidJavaObject: there is no device; calls log and return the default value.
namespace UnityEngine
{
	public class AndroidJavaObject
	{
		protected readonly string className;

		public AndroidJavaObject(string className, params object[] args)
		{
			this.className = className;
			Debug.Log("AndroidJavaObject: no device, new " + className);
		}

		public void Call(string methodName, params object[] args) { Log("Call", methodName); }
		public T Call<T>(string methodName, params object[] args) { Log("Call", methodName); return default(T); }
		public T GetStatic<T>(string fieldName) { Log("GetStatic", fieldName); return default(T); }

		protected void Log(string what, string name) { Debug.Log("AndroidJavaObject: no device, " + what + " " + className + "." + name); }
	}
}
