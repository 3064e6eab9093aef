/*
 * Zooms the map camera from pinch gestures, arrow keys in test mode, and an automatic zoom-in or
 * zoom-out animation run from Update. Every change goes through the ZoomAmount setter, which
 * clamps the value and applies it either as an offset along the camera's forward axis or as a
 * reduction of the FOV or orthographic size. After each change MapManager repositions for the new
 * scale, and the map camera's position is stored as the new default position. Baseline values are
 * captured in Start, so they reflect the camera's settings at that point.
 */
using UnityEngine;
using System.Linq;
using System.Security.Cryptography;
using System.Xml.Serialization;

// Attach this script as a parent to the camera to be zoomed
[AddComponentMenu("FingerGestures/Toolbox/Misc/Pinch-Zoom")]
[RequireComponent(typeof(Camera))]
public class MapZoomManager : MonoBehaviour
{
	/// <summary>
	/// Any inspector value is replaced in Awake by the MapManager found on the "Map Manager"
	/// object.
	/// </summary>
	public MapManager mapMgr;

	public enum ZoomMethod
	{
		Position, // zooms by changing the camera's position
		FOV // zooms by changing the camera's FOV or Orthographic Size (depending on the camera settings)
	}

	public enum AutoZoom
	{
		None = 0,
		In,
		Out
	}

	public ZoomMethod zoomMethod = ZoomMethod.Position;
	
	/// <summary>
	/// Filled by SetDefaults in Start. In FOV mode the zoom amount is subtracted from these
	/// baselines.
	/// </summary>
	float defaultFov;
	float defaultOrthoSize;

	/// <summary>
	/// Set by SetSingleZoomIn and cleared by AutoCamera once its step drops to the minimum.
	/// </summary>
	bool isSingleZoom = false;
	//======================================================================

	Vector3 defaultPos = Vector3.zero;
	
	public Vector3 DefaultPos
	{
		get { return defaultPos; }
		set { defaultPos = value; }
	}

	public float DefaultFov
	{
		get { return defaultFov; }
		set { defaultFov = value; }
	}

	public float DefaultOrthoSize
	{
		get { return defaultOrthoSize; }
		set { defaultOrthoSize = value; }
	}

	//======================================================================

	float zoomAmount = 0;

	public float ZoomAmount
	{
		get { return zoomAmount; }

		// The value is clamped to the min/max range (default -400 to 120) before use. In FOV mode
		// the result is floored at 0.1. For example, defaultOrthoSize 100 with zoom 120 gives
		// max(-20, 0.1) = 0.1.
		set
		{
			zoomAmount = value;

			// clamp it
			zoomAmount = Mathf.Clamp(zoomAmount, minZoomAmount, maxZoomAmount);

			switch (zoomMethod)
			{
				case ZoomMethod.Position:
					transform.position = defaultPos + zoomAmount * transform.forward;
					break;

				case ZoomMethod.FOV:
					if (camera.orthographic)
						camera.orthographicSize = Mathf.Max(defaultOrthoSize - zoomAmount, 0.1f);
					else
						camera.fov = Mathf.Max(defaultFov - zoomAmount, 0.1f);
					break;
			}
		}
	}

	//----------------------------------------------------------------------

	void Awake()
	{
		mapMgr = GameObject.Find("Map Manager").GetComponent<MapManager>();
	}

	// Use this for initialization
	void Start()
	{
		SetDefaults();
	}

	public float zoomSpeed = 1.5f; // amount of zoom units per pixel

	public float minZoomAmount = -400;
	public float maxZoomAmount = 120;

	// Update is called once per frame
	void Update()
	{
		if(autoCamMod != AutoZoom.None)
		{
			AutoCamera();
		}

		if(UserData.Instance.isTest)
		{
			// Test-only keyboard zoom changes the amount by zoomSpeed*10 per held frame, which is
			// 15 with the default speed. It is ignored under the same conditions as pinch.
			if(!MapManager.isMapTouchActive || mapMgr.mapUIMgr.curMapUIMod == MapUIManager.MapUIMod.BdInfo) return;
			
			if(Input.GetKey(KeyCode.UpArrow))
			{
				// deduce a zoom amount from it
				ZoomAmount -= zoomSpeed * 10;

				mapMgr.RePositionOnZoomScale();
				SetDefaultPosition(mapMgr.mapCamera.transform.position);
			}
			if(Input.GetKey(KeyCode.DownArrow))
			{
				// deduce a zoom amount from it
				ZoomAmount += zoomSpeed * 10;

				mapMgr.RePositionOnZoomScale();
				SetDefaultPosition(mapMgr.mapCamera.transform.position);
			}
		}
	}

	public float GetMinZoomAmount()
	{
		return minZoomAmount;
	}

	/// <summary>
	/// This starts an automatic zoom toward maxZoomAmount and resets memoZoom to 0.
	/// </summary>
	public void SetSingleZoomIn()
	{
		isSingleZoom = true;
		autoCamMod = AutoZoom.In;
		memoZoom = 0;
	}

	public void SetDefaults()
	{
		DefaultPos = transform.position;
		DefaultFov = camera.fov;
		DefaultOrthoSize = camera.orthographicSize;
	}

	/// <summary>
	/// memoZoom is the target amount for AutoZoom.Out. AutoCamera sets it to 0 once the zoom-out
	/// step reaches its minimum.
	/// </summary>
	public float memoZoom = 10;
	public AutoZoom autoCamMod = AutoZoom.None;


	public void SetDefaultPosition(Vector3 newPos)
	{
		DefaultPos = newPos;
	}

	public void RestoreDefaults()
	{
		transform.position = DefaultPos;
		camera.fov = DefaultFov;
		camera.orthographicSize = DefaultOrthoSize;
	}

	/// <summary>
	/// The ratio of the current orthographic size to Globals.CAMERA_ORIGIN_SIZE. This is meaningful
	/// for orthographic zoom only.
	/// </summary>
	public float GetZoomScale()
	{
		return camera.orthographicSize / Globals.CAMERA_ORIGIN_SIZE;
	}

	void OnEnable()
	{
		// The handler is added on enable and removed on disable, so a disabled component does not
		// react to pinches.
		FingerGestures.OnPinchMove += FingerGestures_OnPinchMove;
	}

	void OnDisable()
	{
		FingerGestures.OnPinchMove -= FingerGestures_OnPinchMove;
	}

	void FingerGestures_OnPinchMove(Vector2 fingerPos1, Vector2 fingerPos2, float delta)
	{
		if(!MapManager.isMapTouchActive || mapMgr.mapUIMgr.curMapUIMod == MapUIManager.MapUIMod.BdInfo) return;
		
		// deduce a zoom amount from it
		ZoomAmount += zoomSpeed * delta;

		mapMgr.RePositionOnZoomScale();
		SetDefaultPosition(mapMgr.mapCamera.transform.position);
	}

	/// <summary>
	/// Each frame moves a third of the remaining distance, with a step of at least 1 unit. Zooming
	/// in from 0 toward 120 steps by 40, then 26.7, and so on, and the clamp holds it at 120.
	/// Zooming out from 120 toward memoZoom 10 steps by -36.7. Once the step would be smaller than
	/// 1, it becomes -1 and memoZoom is reset to 0.
	/// </summary>
	void AutoCamera()
	{
		float zz = 1.0f;
		if(autoCamMod == AutoZoom.In)
		{
			zz = (maxZoomAmount - ZoomAmount) / 3;
			if(zz < 1.0f)
			{
				zz = 1;
				if(isSingleZoom)
				{
					isSingleZoom = false;
				}
			}

			ZoomAmount += zz;
			mapMgr.RePositionOnZoomScale();
			SetDefaultPosition(mapMgr.mapCamera.transform.position);
		}
		else
		{
			zz = (memoZoom - ZoomAmount) / 3;
			if(zz > -1.0f)
			{
				zz = -1;
				memoZoom = 0.0f;
				if(isSingleZoom)
				{
					isSingleZoom = false;
				}
			}

			ZoomAmount += zz;
			mapMgr.RePositionOnZoomScale();
			SetDefaultPosition(mapMgr.mapCamera.transform.position);
		}
	}
}
