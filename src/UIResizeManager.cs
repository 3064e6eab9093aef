/*
 * On Awake, sets this GameObject's camera's orthographic size from GetScreenHeight and
 * GetScreenWidth, scaled against 800 by 480.
 */
using UnityEngine;

public class UIResizeManager : MonoBehaviour 
{
	Camera camera;
	
	void OnDestroy()
	{
		camera = null;	
	}
	
	void Awake()
	{
		camera = this.gameObject.GetComponent<Camera>();
		
		float height = 480f/camera.GetScreenHeight();
		float width = (camera.GetScreenWidth()/800f)*height;
		// With 1280 and 960: height 0.5, width 0.8, size 1.2.
		float size = 1f+(1f-width);
			
		camera.orthographicSize = size;
	}
}
