using UnityEngine;
using System.Text;

/// <summary>
/// On-screen log of the sign-in hub's callbacks. PushDebugMessage keeps the text (and logs it);
/// DrawDebugWindow draws it from the OnGUI of the scene that holds it.
/// </summary>
public class DebugWindow : MonoBehaviour
{
	const int MAX_LENGTH = 4000;

	StringBuilder messages = new StringBuilder();

	static DebugWindow _instance = null;
	public static DebugWindow Instance {
		get {
			if (_instance == null) {
				_instance = FindObjectOfType(typeof(DebugWindow)) as DebugWindow;
			}
			if (_instance == null) {
				GameObject go = new GameObject("DebugWindow");
				DontDestroyOnLoad(go);
				_instance = go.AddComponent<DebugWindow>();
			}
			return _instance;
		}
	}

	public void PushDebugMessage(string message)
	{
		Debug.Log(message);
		messages.Append(message);
		// Only the newest text is kept.
		if (messages.Length > MAX_LENGTH) {
			messages.Remove(0, messages.Length - MAX_LENGTH);
		}
	}

	public void DrawDebugWindow()
	{
		if (messages.Length > 0) {
			GUI.Label(new Rect(10, 10, Screen.width - 20, Screen.height - 20), messages.ToString());
		}
	}
}
