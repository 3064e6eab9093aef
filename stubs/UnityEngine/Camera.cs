// Stand-in for the engine's Camera: no rendering; orthographic screen/world math from Screen size.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		// The game is 2D: its scene cameras are orthographic.
		public bool orthographic = true;
		public float orthographicSize = 5f;
		public float fov = 60f;

		public static Camera main
		{
			get
			{
				Camera first = null;
				foreach (GameObject go in EngineHost.AllObjects)
				{
					Camera c = go.GetComponent<Camera>();
					if (c == null || !c.enabled || !go.activeInHierarchy) continue;
					if (go.tag == "MainCamera") return c;
					if (first == null) first = c;
				}
				return first;
			}
		}

		public float GetScreenWidth() { return Screen.width; }
		public float GetScreenHeight() { return Screen.height; }

		// Orthographic: the screen pixel (origin bottom-left) on the camera plane, looking along +z (cameras are not rotated).
		public Ray ScreenPointToRay(Vector3 p)
		{
			float unit = orthographicSize / (Screen.height * 0.5f);
			Vector3 c = transform.position;
			return new Ray(new Vector3(c.x + (p.x - Screen.width * 0.5f) * unit, c.y + (p.y - Screen.height * 0.5f) * unit, c.z), new Vector3(0f, 0f, 1f));
		}
	}
}
