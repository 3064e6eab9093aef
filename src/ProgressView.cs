/*
 * Keeps one persistent ProgressView that loads nine frames, Hub/progress_1 to Hub/progress_9, from
 * Resources in Awake. When DrawProgressView is called during an OnGUI pass, it draws one 72x72
 * frame centered on the screen.
 */
using UnityEngine;
using System;

/// <summary>
///			<como> 프로그레스 뷰  </como>
/// </summary>
public class ProgressView : MonoBehaviour {
	
	Texture2D[] progressViewTexture = null;
	
	int textureIndex = 0;
	
	static ProgressView _instance = null;
	public static ProgressView Instance { 
		get { 
			if (_instance == null) {
				_instance = FindObjectOfType(typeof(ProgressView)) as ProgressView; 
			}
	        return _instance; 
		} 
	}
	
	public void start()
	{
		
	}

	void Awake()
	{
		// The first instance registers and survives scene loads; a later duplicate destroys only
		// its own component, not its game object.
		if (_instance == null) {
			_instance = this;
			GameObject.DontDestroyOnLoad(this.gameObject);
		} else {
			if (_instance != this) {
				Destroy(this);
			}
		}
		
		
		textureIndex = 0;
		
		progressViewTexture = new Texture2D[9];
			
			for(int i = 0;i<9;++i)
			{
				string path = "";
				path = ("Hub/progress_" + (1+i).ToString());
				progressViewTexture[i] = (Texture2D)Resources.Load(path);	
			}
			
	}
	
	public void DrawProgressView()
	{
		int now = DateTime.Now.Millisecond;
		int tSize = 9;
		int allTime = 1000;
		allTime = allTime / tSize * tSize;
		// allTime becomes 999, so each frame covers 111 ms of the current second. Millisecond 500
		// gives frame 4, and 999 wraps to frame 0, keeping the index within 0..8.
		textureIndex = now % allTime / (allTime / tSize);
		GUI.DrawTexture(new Rect(Screen.width/2 - 36,Screen.height/2 - 36 ,72,72),	progressViewTexture[textureIndex]);
	}
	
	
}
