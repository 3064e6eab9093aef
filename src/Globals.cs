using UnityEngine;

/// <summary>
/// The town map's screen frame. Screen points are scaled to the 800x480 design layout; the map
/// camera's origin is the layout's centre and its unzoomed orthographic size is half its height.
/// </summary>
public static class Globals
{
	public const float CAMERA_ORIGIN_X = 400f;
	public const float CAMERA_ORIGIN_Y = 240f;
	public const float CAMERA_ORIGIN_SIZE = 240f;

	public static float RESOLUTION_RATE_X { get { return Screen.width / 800f; } }
	public static float RESOLUTION_RATE_Y { get { return Screen.height / 480f; } }
}
