/*
 * Runs the town map: on the first frame after save data and the building table are ready, it
 * builds a new account's town around a "commander" object or rebuilds a saved one, then turns taps
 * and drags into selection, placement, moving and camera panning, and clamps the camera to the
 * land. Placement works through a temporary base object whose sprites show whether the footprint
 * fits the tile grid. EnterBdBuildMode or EnterBdMoveMode fill installBd, installBdBase and
 * installBdInfo, and InstallBd or CancelInstallBd consume them. selectedBd and selectedBdInfo hold
 * the tapped object for the info, sell, store and star actions. Tutorial steps decide which taps
 * and drags count and where a cursor points. Social messages are matched to objects by key while
 * loading, and bubble taps during a visit send them.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using FGComponent;

public class MapManager : MonoBehaviour
{
	/// <summary>
	/// Static, so it outlives this instance; DragGesture_OnDragEnd sets it back to false when it
	/// finds it set.
	/// </summary>
	public static bool isSubMenuClicked = false;
	/// <summary>
	/// Static master switch for map input: when false, taps, drag begins and drag moves do nothing.
	/// Tutorial pages, visit-mode alerts and TutorialStartReceiver clear it. When no tutorial
	/// object exists, entering placement or a move, cancelling a selection that had a popup, and
	/// the alert button turn it back on.
	/// </summary>
	public static bool isMapTouchActive = true;
	public Transform tuto;
	public TutorialManager tutoMgr;
	public Camera mapCamera;
	/// <summary>
	/// Its begin, move and end events are hooked to this class in Awake.
	/// </summary>
	public DragGestureRecognizer dragGesture;
	public MapZoomManager mapZoomMgr;
	public TileManager tileMgr;
	public MapUIManager mapUIMgr;
	public Transform installBd;
	public Transform installBdBase;
	/// <summary>
	/// Map x and y from the last EnterBdBuildMode call that got explicit coordinates; InstallBd
	/// sets it back to (-1, -1, 0) when it leaves placement instead of chaining another one.
	/// </summary>
	public Vector3 lastInstallBdPos = new Vector3(-1f, -1f, 0f);
	/// <summary>
	/// BuildingData of the object being placed or moved. It stays set after EnterSaveBdDataMode and
	/// InstallBd finish, and EnterBdBuildMode reads that previous value to sync RotateState before
	/// it creates the next object.
	/// </summary>
	public BuildingData installBdInfo;
	/// <summary>
	/// Base position at drag start; OnDragMove offsets from this fixed origin, not from the current
	/// position, so each move snaps afresh from the same point.
	/// </summary>
	private Vector3 installBdBaseOriginPos;
	/// <summary>
	/// Finger screen position at drag start, stored from a Vector2, so z is 0.
	/// </summary>
	private Vector3 installBdBaseDragStartPos;
	/// <summary>
	/// World position of the moved object before EnterBdMoveMode; CancelInstallBd puts it back
	/// here.
	/// </summary>
	private Vector3 installBdPosBeforeMove;
	/// <summary>
	/// Footprint width and height in tiles for the current placement, read from baseSize. They
	/// build the base prefab path, such as Map/BdBase2x3, and the centering offsets in
	/// EnterBdBuildMode.
	/// </summary>
	private int installBdBaseW;
	private int installBdBaseH;
	/// <summary>
	/// Copied from installBdInfo.RotateState when a move starts, so that CancelInstallBd can
	/// restore the rotation.
	/// </summary>
	private bool installBdRotated = false; // 건물 RotateState 체크
	/// <summary>
	/// While true, OnDragMove moves the base instead of panning the camera; OnDragEnd clears it.
	/// </summary>
	private bool installBdDragMode = false; // 건물 설치 드래그모드
	/// <summary>
	/// Currency for the pending placement: InstallBd subtracts priceGold for 0 and priceStar for 1,
	/// charges nothing for any other value, and copies it into buyPriceType.
	/// </summary>
	public int installBdPriceType = 0;
	/// <summary>
	/// The tapped object. The sell, store, cancel and star methods act on it together with
	/// selectedBdInfo, so every path here that sets one also sets the other.
	/// </summary>
	public Transform selectedBd;
	private Transform selectedBdBase;
	public BuildingData selectedBdInfo;
	private Vector3 selectedBdBaseOriginPos;
	private Vector3 selectedBdBaseDragStartPos;
	private int selectedBdBaseW;
	private int selectedBdBaseH;
	private bool selectedBdDragMode = false;
	/// <summary>
	/// Current and previous interaction mode; SetMapMode and the end of InstallBd shift cur into
	/// prev before changing it.
	/// </summary>
	public MapManager.MapMode curMapMode;
	public MapManager.MapMode prevMapMode;
	/// <summary>
	/// Static gate for the one-time town build in Update; Start resets it so each new instance
	/// builds the town once after save data loads.
	/// </summary>
	public static bool commandCenterBuilt = false;
	/// <summary>
	/// Set page by page in TutorialPageReceiver and cleared in TutorialEndReceiver.
	/// </summary>
	public bool buildingDataUpdateBreak = false;
	private float mapOriginLimitX;
	/// <summary>
	/// Lowest camera y before the zoom slack in RePositionOnZoomScale. ExpandLand lowers it by 80
	/// per land level, so level 3 gives 1300 - 240 = 1060 and level 10 gives 500.
	/// </summary>
	private float mapOriginLimitY = 1300f;
	private DateTime gcTime;
	/// <summary>
	/// Placement orientation: EnterBdBuildMode copies it into RotateState, and when it is true it
	/// subtracts the vertical half-footprint offset instead of adding it.
	/// </summary>
	public bool isBdGuideRight = false;
	private bool leftQuestIconScrolled = false;
	/// <summary>
	/// Shared scratch buffer for prefab paths and social message text. Each use clears it with
	/// Remove(0, Length) before appending, so text from an earlier call can't carry over.
	/// </summary>
	private StringBuilder sb = new StringBuilder();


	/// <summary>
	/// Caches the zoom, tile and UI managers, points BuildingManager at the scene's object roots
	/// with fresh empty lists, and hooks the drag recognizer. Scene objects are found by name, so
	/// renaming Map Main UI, Tile Set, BD Set or Wall Set breaks loading. The camera starts at a
	/// fixed point until Update centers it on the command object.
	/// </summary>
	void Awake()
	{
		mapZoomMgr = mapCamera.GetComponent<MapZoomManager>();
		tileMgr = gameObject.GetComponent<TileManager>();
		mapUIMgr = GameObject.Find("Map Main UI").GetComponent<MapUIManager>();
		tileMgr.tileMapSet = GameObject.Find("Tile Set");
		
		BuildingManager.Instance.bdSet = GameObject.Find("BD Set");
		BuildingManager.Instance.bdSetBdsRoot = Utility.FindGameObject(BuildingManager.Instance.bdSet, "Bds");
		BuildingManager.Instance.bdSetDecosRoot = Utility.FindGameObject(BuildingManager.Instance.bdSet, "Decos");
		// New list objects replace any old ones, so each scene load starts with no objects from a
		// previous map.
		BuildingManager.Instance.bds = new List<Transform>();
		BuildingManager.Instance.decos = new List<Transform>();
		BuildingManager.Instance.wallSet = GameObject.Find("Wall Set");
		BuildingManager.Instance.walls = new List<Transform>();
		
		dragGesture.OnDragBegin += new FGComponent.EventDelegate<DragGestureRecognizer>(DragGesture_OnDragBegin);
		dragGesture.OnDragMove += new FGComponent.EventDelegate<DragGestureRecognizer>(DragGesture_OnDragMove);
		dragGesture.OnDragEnd += new FGComponent.EventDelegate<DragGestureRecognizer>(DragGesture_OnDragEnd);
		
		mapCamera.transform.position = new Vector3(2000f, 1480f, -10f);
	}
	
	/// <summary>
	/// Resets placement and mode state and the static commandCenterBuilt so that Update builds the
	/// town on this instance. If a Global Components object exists, it also sets the shared
	/// long-press recognizer to 0.3 seconds.
	/// </summary>
	void Start()
	{
		gcTime = DateTime.Now;
		
		installBdDragMode = false;
		installBdPriceType = 0;
		
		curMapMode = MapManager.MapMode.Normal;
		prevMapMode = curMapMode;
		
		commandCenterBuilt = false;
			
		GameObject globalComponents = GameObject.Find("Global Components");
		if(globalComponents != null)
		{
			GameObject defaultLongPress = Utility.FindGameObject(globalComponents, "Default Long Press");
			LongPressGestureRecognizer longPress = defaultLongPress.GetComponent<LongPressGestureRecognizer>();
			longPress.Duration = 0.3f;
		}
	}
	
	/// <summary>
	/// Waits until save data has loaded and Xmls.Instance.buildings exists, because every placement
	/// indexes that table. Then it runs its body once: commandCenterBuilt becomes true, so later
	/// frames skip it.
	/// </summary>
	void Update()
	{
		if(!UserData.Instance.saveDataLoadCompleted)
			return;
		
		if(!commandCenterBuilt && Xmls.Instance.buildings != null)
		{
			// 새 계정
			if(BuildingManager.Instance.bdsData.Count <= 0)
			{
				// New account: the land is expanded first so the tile map exists. The command
				// object then goes through the normal placement path, centered on the camera since
				// both coordinates are -1, and InstallBd(true) calls WorkingBd without the price
				// or build-time branch.
				ExpandLand(UserData.Instance.landLevel);
				EnterBdBuildMode(Xmls.Instance.GetBdArrayIndex("commander"), 0, -1f, -1f);
				InstallBd(true);
				commandCenterBuilt = true;
				// Centers the camera on the command object, keeping z at -10 as set in Awake.
				mapCamera.transform.position = new Vector3(BuildingManager.Instance.bdCommand.transform.position.x, BuildingManager.Instance.bdCommand.transform.position.y, -10f);
			}
			// 기존 계정
			else
			{
				// Existing account: land and tiles come first, because EnterSaveBdDataMode marks
				// every saved footprint on the tile map. Objects are restored before decorations.
				ExpandLand(UserData.Instance.landLevel);
				foreach(SaveData.BdData buildingData in BuildingManager.Instance.bdsData)
					EnterSaveBdDataMode(buildingData.refBdIndex, buildingData, "BUILD_BD");
				foreach(SaveData.BdData buildingData in BuildingManager.Instance.decosData)
					EnterSaveBdDataMode(buildingData.refBdIndex, buildingData, "BUILD_DECO");
				// EnterSaveBdDataMode sets isMsgApplySave when it applied a social message to a
				// loaded object. The messages are saved once here, and IsNewMessage becomes true
				// if any message is still unopened.
				if (UserData.Instance.isMsgApplySave == true)
				{
					UserData.Instance.isMsgApplySave = false;
					SaveManager.SaveMessages(false);
					
					UserData.Instance.IsNewMessage = false;
					for (int i = 0; i < UserData.Instance.messages.Count; i++)
					{
						if (UserData.Instance.messages[i].isOpened == false)
						{
							UserData.Instance.IsNewMessage = true;
							break;
						}
					}
				}
				
				commandCenterBuilt = true;
				mapCamera.transform.position = new Vector3(BuildingManager.Instance.bdCommand.transform.position.x, BuildingManager.Instance.bdCommand.transform.position.y, -10f);
			}
			
			// Resumes an unfinished tutorial at the saved index. Index 7 first resets the hero and
			// soldier attack slots, and index 9 restarts at 8. TutorialStart does nothing if a
			// tutorial object already exists.
			if(!UserData.Instance.tutorialCompleted && UserData.Instance.tutorialIndex <= TutorialManager.TUTORIAL_MAX)
			{
				if(UserData.Instance.tutorialIndex == 7)
				{
					UserData.Instance.UserMyHeroResetAttackSlot();
					UserData.Instance.UserMySoldierResetAttackSlot();
				}
				else if(UserData.Instance.tutorialIndex == 9)
				{
					UserData.Instance.tutorialIndex = 8;
				}	
				
				TutorialStart(UserData.Instance.tutorialIndex);
			}
		}
	}
	
	/// <summary>
	/// Drops references, empties the shared StringBuilder and forces a full garbage collection with
	/// GC.Collect.
	/// </summary>
	void OnDestroy()
	{
		mapCamera = null;
		mapZoomMgr = null;
		tileMgr = null;
		mapUIMgr = null;
		tuto = null;
		tutoMgr = null;
		dragGesture = null;
		installBd = null;
		installBdBase = null;
		installBdInfo = null;
		selectedBd = null;
		selectedBdBase = null;
		selectedBdInfo = null;
		
		if(sb != null)
		    sb.Remove(0, sb.Length);
		sb = null;
		
		GC.Collect();
	}
	
	/// <summary>
	/// Tap and long-press come from static FingerGestures events. They are added here and removed
	/// in OnDisable so that a disabled or destroyed manager stops receiving them. The drag events
	/// are instance events hooked in Awake.
	/// </summary>
	void OnEnable()
	{
		FingerGestures.OnTap += FingerGestures_OnTap;
		FingerGestures.OnLongPress += FingerGesture_OnLongPress;
	}
	
	void OnDisable()
	{
		FingerGestures.OnTap -= FingerGestures_OnTap;
		FingerGestures.OnLongPress -= FingerGesture_OnLongPress;
	}
	
	/// <summary>
	/// Casts a 3D physics ray from the map camera through the screen point. It returns the object
	/// of the nearest collider hit, or null when nothing is hit, so only objects with a 3D collider
	/// can be picked.
	/// </summary>
	private GameObject PickObject(Vector2 screenPos)
	{	
		Ray ray = mapCamera.ScreenPointToRay(screenPos);
		RaycastHit hit;
	
		if(Physics.Raycast(ray, out hit))
		{
			return hit.collider.gameObject;
		}
		else
		{
			return null;
		}
	}
	
	/// <summary>
	/// Records the old mode, then switches the UI: Normal shows the edit or main menu depending on
	/// the static edit flag, BdInstall shows the build menu, and BdSelect opens the info panel. It
	/// doesn't touch the selection or placement state; callers handle that first.
	/// </summary>
	public void SetMapMode(MapManager.MapMode mode)
	{
		prevMapMode = curMapMode;
		curMapMode = mode;
		switch(mode)
		{
		case MapManager.MapMode.Normal:
			if(MapUIManager.isEditMode)
				mapUIMgr.SetMapUIMod(MapUIManager.MapUIMod.EditMode);
			else
				mapUIMgr.SetMapUIMod(MapUIManager.MapUIMod.MainMenu);
			break;
		case MapManager.MapMode.BdInstall:
			mapUIMgr.SetMapUIMod(MapUIManager.MapUIMod.BuildMenu);
			break;
		case MapManager.MapMode.BdSelect:
			mapUIMgr.OpenBdInfo();
			break;
		}
	}

    private void FingerGesture_OnLongPress(Vector2 fingerPos)
    {
    }

    /// <summary>
    /// Passes a tap through several gates before acting on it: the static touch switch,
    /// NetworkManager.CheckNet returning true, screen rectangles covered by UI, an existing
    /// MainReward object, and the tutorial rules. The rectangles are written for an 800 by 480
    /// layout and scaled by width and height; on a 1600 by 960 screen an 80-unit edge becomes 160
    /// pixels. A tap that gets through picks, moves, selects or acts on objects depending on
    /// curMapMode.
    /// </summary>
    private void FingerGestures_OnTap(Vector2 fingerPos, int tapCount)
    {
		Debug.Log("OnTab --- fingerPos : " + fingerPos + ", tapCount : " + tapCount);
 		if(!isMapTouchActive)
		{
			Debug.Log("--map touch break--");
			return;
		}
		
		if(NetworkManager.CheckNet())
			return;
		
		// Scale factors from the 800 by 480 layout to the current screen; every rectangle below is
		// multiplied by them.
		float width = mapCamera.GetComponent<Camera>().GetScreenWidth() / 800f;
		float height = mapCamera.GetComponent<Camera>().GetScreenHeight() / 480f;
		
		// Outside edit mode, each open top-left panel has its own dead zone. A tap outside that
		// zone closes the panel and then carries on, so the same tap can also select an object.
		if(mapUIMgr.curMapUIMod != MapUIManager.MapUIMod.EditMode)
		{
			if(curMapMode == MapManager.MapMode.Normal)
			{
				if(mapUIMgr.topLeftSlideMode == CodeDefine.TOPLEFTUI_QUEST)
				{
					if(fingerPos.x >= 0f && fingerPos.x <= (80f*width) && fingerPos.y >= 250f*height && fingerPos.y <= 470f*height)
					{
						// do nothing
						return;
					}
					else
					{
						mapUIMgr.TopLeftSlideClose();
					}
				}
				else if(mapUIMgr.topLeftSlideMode == CodeDefine.TOPLEFTUI_MULTYMAKE)
				{
					// The dead zone is 318 units wide when multyMakeMode is MULTYMAKE_BDSELECT and
					// 243 units otherwise.
					if(mapUIMgr.multyMakeMode == CodeDefine.MULTYMAKE_BDSELECT)
					{
						if(fingerPos.x >= 0f && fingerPos.x <= (318f*width) && fingerPos.y >= 383f*height && fingerPos.y <= 480f*height)
						{
							// do nothing
							return;
						}
						else
						{
							mapUIMgr.TopLeftSlideClose();
						}
					}
					else
					{
						if(fingerPos.x >= 0f && fingerPos.x <= (243f*width) && fingerPos.y >= 383f*height && fingerPos.y <= 480f*height)
						{
							// do nothing
							return;
						}
						else
						{
							mapUIMgr.TopLeftSlideClose();
						}
					}
				}
				else
				{
					// 좌상단 UI 설치모드 버튼 위치
					if(fingerPos.x >= 0f && fingerPos.x <= (50f*width) && fingerPos.y >= 310f*height && fingerPos.y <= 480f*height)
					{
						// do nothing
						return;
					}
				}				
						
				// 상단 프로필 버튼 위치
				if(fingerPos.x < (80f*width) && fingerPos.y < 90f*height)
				{
					// do nothing
					return;
				}						
				
				// 상단 레벨 버튼 위치
				if(fingerPos.x >= (248f*width) && fingerPos.x < (302f*width) && fingerPos.y < 54f*height)
				{
					// do nothing
					return;
				}						
				
				// 하단 광고 배너 위치
				if(fingerPos.x > (740f*width) && fingerPos.y > 290f*height)
				{
					// do nothing
					return;
				}
			
				// 하단 서브메뉴 버튼 위치
				if(mapUIMgr.subMenuState)
				{
					// With the submenu open, a strip beyond x 454 is blocked for every submenu,
					// and the selected submenu adds its own rectangle.
					if(fingerPos.x > (454f*width) && fingerPos.y < 85f*height)
					{
						// do nothing
						return;
					}						
				
					if(mapUIMgr.selectedSubMenu == MapUIManager.SubMenu.Village)
					{
						if((fingerPos.x >= (379f*width) && fingerPos.x < (624f*width) && fingerPos.y >= 80f*height && fingerPos.y < 160f*height))
						{
							// do nothing
							return;
						}
					}
					else if(mapUIMgr.selectedSubMenu == MapUIManager.SubMenu.Hero)
					{
						if((fingerPos.x >= (394f*width) && fingerPos.x < (774f*width) && fingerPos.y >= 80f*height && fingerPos.y < 170f*height))
						{
							// do nothing
							return;
						}
					}
					else if(mapUIMgr.selectedSubMenu == MapUIManager.SubMenu.Social)
					{
						if((fingerPos.x >= (589f*width) && fingerPos.x < (749f*width) && fingerPos.y >= 80f*height && fingerPos.y < 170f*height))
						{
							// do nothing
							return;
						}
					}
					else if(mapUIMgr.selectedSubMenu == MapUIManager.SubMenu.Etc)
					{
						if((fingerPos.x >= (544f*width) && fingerPos.x < (784f*width) && fingerPos.y >= 80f*height && fingerPos.y < 170f*height))
						{
							// do nothing
							return;
						}
					}
				}
			}
			else if(curMapMode == MapManager.MapMode.BdSelect)
			{
				// When not in edit mode, taps in BdSelect and BdInstall are swallowed here. So the
				// BdInstall and BdSelect handlers further down only run while the UI is in
				// EditMode.
				return;
			}
			else if(curMapMode == MapManager.MapMode.BdInstall)
			{
				return;
			}
		}
		else
		{
			// 상단 에디트모드 종료버튼 위치
			if(fingerPos.x >= (660f*width) && fingerPos.y >= 360f*height)
			{
				// do nothing
				return;
			}
		}
		
		// Unless the submenu is animating, every tap that gets this far sets subMenuState to true
		// and applies it.
		if(!mapUIMgr.subMenuAniState)
		{
			mapUIMgr.subMenuState = true;
			mapUIMgr.SetSubMenuState(mapUIMgr.subMenuState);
		}
		
		// A MainReward object in the scene blocks map taps, but only after the submenu update
		// above has already run.
		GameObject rewardResult = GameObject.Find("MainReward");
		if(rewardResult != null)
			return;
		
		if(tapCount >= 0)
		{
			if(curMapMode == MapManager.MapMode.Normal)
			{
				GameObject pickObj = PickObject(fingerPos);
				if(pickObj != null)
				{
					#region chk_tutorial
					Debug.Log("obj tag : " + pickObj.tag);
					// isTutorial decides whether the tap is handled at all; tutorialFinish decides
					// whether it also advances the tutorial page. With the tutorial completed, or
					// with its objects missing, isTutorial is true. Listed levels allow only the
					// expected tap on the expected page. At level 2 page 2, tapping a BUILD_BD
					// whose bdNameEng is farm sets both flags, so the farm is selected and
					// NextTutorial(3) runs; any other tap on that page does nothing. Unlisted
					// levels allow every tap, and level 10 allows none.
					bool isTutorial = false;
					bool tutorialFinish = false;
					if(!UserData.Instance.tutorialCompleted)
					{
						if(tuto != null && tutoMgr != null)
						{
							int tutoLevel = tutoMgr.tutoNo;
							int tutoPage = tutoMgr.curPage;
							Debug.Log("---tutoLevel=" + tutoLevel + ", tutoPage=" + tutoPage);
							
							#region tutorial1
							if(tutoLevel == 2)
							{
								if(tutoPage == 2)
								{
									if(pickObj.tag == "BUILD_BD")
									{
										// The picked collider belongs to a child; the BuildingData
										// sits on its parent transform, as in all the branches
										// below.
										BuildingData bd = pickObj.transform.parent.GetComponent<BuildingData>();
										if(bd.refBd.bdNameEng == "farm")
											isTutorial = true;
										tutorialFinish = isTutorial;
									}
								}
								else
								{
									isTutorial = true;
								}
							}
							#endregion
							#region tutorial2
							else if(tutoLevel == 3)
							{
								if(tutoPage == 3)
								{
									if(pickObj.tag == "BUILD_BD")
									{
										BuildingData bd = pickObj.transform.parent.GetComponent<BuildingData>();
										if(bd.refBd.bdNameEng == "farm")
											isTutorial = true;
										tutorialFinish = isTutorial;
									}
								}
								else if(tutoPage == 6)
								{
									if(pickObj.tag == "BUILD_BD")
									{
										BuildingData bd = pickObj.transform.parent.GetComponent<BuildingData>();
										if(bd.refBd.bdNameEng == "farm")
											isTutorial = true;
										tutorialFinish = isTutorial;
									}
								}
								else if(tutoPage == 7)
								{
									// Page 7 of level 3 leaves isTutorial false, so the tap is
									// ignored.
									Debug.Log("------1111");
								}
								else
								{
									isTutorial = true;
								}
							}
							#endregion
							#region tutorial3
							else if(tutoLevel == 4)
							{
								if(tutoPage == 1)
								{
									if(pickObj.tag == "BUILD_BD")
									{
										BuildingData bd = pickObj.transform.parent.GetComponent<BuildingData>();
										if(bd.refBd.bdNameEng == "farm")
											isTutorial = true;
										tutorialFinish = isTutorial;
									}
									else if(pickObj.tag == "BD_BUBBLE")
									{
										// At level 4 page 1, a tap on any bubble also counts and
										// advances the page.
										isTutorial = true;
										tutorialFinish = isTutorial;
									}
								}
								else if(tutoPage == 8)
								{
									if(pickObj.tag == "BUILD_BD")
									{
										BuildingData bd = pickObj.transform.parent.GetComponent<BuildingData>();
										if(bd.refBd.bdNameEng == "farm")
											isTutorial = true;
										tutorialFinish = isTutorial;
									}								
								}
								else
								{
									isTutorial = true;
								}
							}
							#endregion
							#region tutorial4
							else if(tutoLevel == 5)
							{
								if(tutoPage == 1)
								{
									if(pickObj.tag == "BUILD_BD")
									{
										BuildingData bd = pickObj.transform.parent.GetComponent<BuildingData>();
										if(bd.refBd.bdNameEng == "dungeon")
											isTutorial = true;
										tutorialFinish = isTutorial;
									}
								}
								else
								{
									isTutorial = true;
								}
							}
							#endregion
							#region tutorial5
							else if(tutoLevel == 6)
							{
								if(tutoPage == 8)
								{
									if(pickObj.tag == "BUILD_BD")
									{
										BuildingData bd = pickObj.transform.parent.GetComponent<BuildingData>();
										if(bd.refBd.bdNameEng == "soldiertraining")
											isTutorial = true;
										tutorialFinish = isTutorial;
									}
								}
								else
								{
									// Page 13 of level 6 leaves isTutorial false, so the tap is
									// ignored.
									if(tutoPage == 13)
									{
										// null
									}
									else
									{
										isTutorial = true;
									}
								}
							}
							#endregion
							#region tutorial6
							else if(tutoLevel == 7)
							{
								if(tutoPage == 1)
								{
									if(pickObj.tag == "BUILD_BD")
									{
										BuildingData bd = pickObj.transform.parent.GetComponent<BuildingData>();
										if(bd.refBd.bdNameEng == "dungeon")
											isTutorial = true;
										tutorialFinish = isTutorial;
									}
								}
								else
								{
									isTutorial = true;
								}
							}
							#endregion
							#region tutorial7
							else if(tutoLevel == 8)
							{
								if(tutoPage == 1)
								{
									if(pickObj.tag == "BUILD_BD")
									{
										BuildingData bd = pickObj.transform.parent.GetComponent<BuildingData>();
										if(bd.refBd.bdNameEng == "dungeon")
											isTutorial = true;
										tutorialFinish = isTutorial;
									}
								}
								else
								{
									isTutorial = true;
								}
							}
							#endregion
							#region tutorial8
							else if(tutoLevel == 10)
							{
							}
							#endregion
							else
							{
								isTutorial = true;
							}
						}
						else
						{
							isTutorial = true;
						}
					}
					else
					{
						isTutorial = true;
					}
					#endregion

					if(isTutorial)
					{
						// BUILD_BD in the player's own town: an object with a pending harvest,
						// reward or result animation is handled through its Bubble child.
						// Otherwise, edit mode starts a move and normal mode selects the object.
						if(pickObj.tag == "BUILD_BD")
						{
							// 방문시 터치 막기
							if(!UserData.Instance.isVisit)
							{
								// 상호작용 버블
								if(pickObj.transform.parent.GetComponent<BuildingData>().harvesting || pickObj.transform.parent.GetComponent<BuildingData>().rewarding || pickObj.transform.parent.GetComponent<BuildingData>().mResultAnimation)
								{
									// BdBubbleClicked works on the Bubble's parent transform.
									GameObject bubble = Utility.FindGameObject(pickObj.transform.parent.gameObject, "Bubble");
									BdBubbleClicked(bubble);
									// After the action, the quest panel is toggled by
									// QuestSlideClicked when it is the open top-left panel; the
									// same check follows each action below.
									if(mapUIMgr.topLeftSlideMode == CodeDefine.TOPLEFTUI_QUEST && mapUIMgr.isQuestOpened)		// fix QuestHelp panel
									{
										mapUIMgr.QuestSlideClicked();
									}
								}
								// 이동
								else if(MapUIManager.isEditMode)
								{
									// The selection is set before the state check because
									// EnterBdMoveMode reads selectedBdInfo. An object that is
									// Building or Upgrading stays selected and only plays the
									// error sound.
									SetMoveSelectedBd(pickObj);

									// 건설, 업그레이드 중인 건물은 이동불가
									if(selectedBdInfo.curBdState == BuildingData.BdState.Building || 
									   selectedBdInfo.curBdState == BuildingData.BdState.Upgrading)
									{
										mapUIMgr.PlaySound(MapSound.EFT_018_ERROR);
									}
									else
									{
										// EnterBdMoveMode clears the selection and hands the
										// object to installBd and installBdInfo, so the drag
										// origin and rotation are read from those right after it.
										// Setting installBdDragMode lets the drag that follows
										// move the object at once.
										EnterBdMoveMode();
										installBdBaseOriginPos = installBdBase.position;
										installBdBaseDragStartPos = fingerPos;
										installBdRotated = installBdInfo.RotateState;
										installBdDragMode = true;
									}
									
									if(mapUIMgr.topLeftSlideMode == CodeDefine.TOPLEFTUI_QUEST && mapUIMgr.isQuestOpened)		// fix QuestHelp panel
									{
										mapUIMgr.QuestSlideClicked();
									}
								}
								else
								{
									SetSelectedBd(pickObj);
									
									if(mapUIMgr.topLeftSlideMode == CodeDefine.TOPLEFTUI_QUEST && mapUIMgr.isQuestOpened)		// fix QuestHelp panel
									{
										mapUIMgr.QuestSlideClicked();
									}
								}
							}
							else // 방문일 경우 상호작용 버블만 사용가능
							{
								// During a visit, only the Bubble child reacts, and only if the
								// object has one.
								GameObject bubble = Utility.FindGameObject(pickObj.transform.parent.gameObject, "Bubble");
								if(bubble != null)
								{
									BdBubbleClicked(bubble);
								}
							}
						}
						else if(pickObj.tag == "BUILD_DECO")
						{
							// 방문시 터치 막기
							if(!UserData.Instance.isVisit)
							{
								if(MapUIManager.isEditMode)
								{
									// A decoration moves only in edit mode, and only when it is
									// not building, upgrading, harvesting or rewarding; otherwise
									// the tap has no effect.
									Transform bdParent = pickObj.transform.parent;
									BuildingData bd = bdParent.GetComponent<BuildingData>();
									// 건설, 업그레이드 중인 건물은 이동불가
									if(bd.curBdState != BuildingData.BdState.Building && bd.curBdState != BuildingData.BdState.Upgrading &&
									   !(pickObj.transform.parent.GetComponent<BuildingData>().harvesting) && !(pickObj.transform.parent.GetComponent<BuildingData>().rewarding))
									{
										SetMoveSelectedBd(pickObj);
										
										EnterBdMoveMode();
										installBdBaseOriginPos = installBdBase.position;
										installBdBaseDragStartPos = fingerPos;
										installBdRotated = installBdInfo.RotateState;
										installBdDragMode = true;
										if(mapUIMgr.topLeftSlideMode == CodeDefine.TOPLEFTUI_QUEST && mapUIMgr.isQuestOpened)		// fix QuestHelp panel
										{
											mapUIMgr.QuestSlideClicked();
										}
									}
								}
							}
							else
							{
								// null
							}
						}
						else if(pickObj.tag == "BD_BUBBLE")
						{
							// A bubble on an object that is upgrading or building selects that
							// object, but only in the player's own town after the tutorial is
							// completed. Any other bubble goes to BdBubbleClicked.
							if(pickObj.transform.parent.GetComponent<BuildingData>().upgrading || pickObj.transform.parent.GetComponent<BuildingData>().building)
							{
								// 방문시 터치 막기
								if(!UserData.Instance.isVisit)
								{
									if(UserData.Instance.tutorialCompleted)
									{
										selectedBd = pickObj.transform.parent;
										selectedBdInfo = selectedBd.GetComponent<BuildingData>();
										selectedBdInfo.Selected = true;
										SetSelectedBd(pickObj);
										if(mapUIMgr.topLeftSlideMode == CodeDefine.TOPLEFTUI_QUEST && mapUIMgr.isQuestOpened)		// fix QuestHelp panel
										{
											mapUIMgr.QuestSlideClicked();
										}
									}
								}
							}
							else
							{
								BdBubbleClicked(pickObj);
								if(mapUIMgr.topLeftSlideMode == CodeDefine.TOPLEFTUI_QUEST && mapUIMgr.isQuestOpened)		// fix QuestHelp panel
								{
									mapUIMgr.QuestSlideClicked();
								}
							}
						}					
						else if(pickObj.tag == "COLLECT")
						{
							// null
						}
					}
					
					// The next page is curPage + 1, so a finish on page 2 calls NextTutorial(3).
					if(tutorialFinish)
					{
						if(tutoMgr != null)
						{
							int tutoLevel = tutoMgr.tutoNo;
							int tutoPage = tutoMgr.curPage;

							tutoPage = tutoPage + 1;
							tutoMgr.NextTutorial(tutoPage);
						}
					}
				}
			}
			else if(curMapMode == MapManager.MapMode.BdInstall)
			{
				// The base jumps toward the tap in whole 80 by 40 tiles. The tap is divided by
				// RESOLUTION_RATE to get layout units and mapped to world space. The offset is
				// then truncated toward zero: a tap 250 units right of the base gives 250 / 80 = 3
				// tiles, a 240-unit move, and -250 gives -3.
				int distX = (int)(ConvertCoordinateScreenToMapX(fingerPos.x / Globals.RESOLUTION_RATE_X) - installBdBase.position.x);
				int distY = (int)(ConvertCoordinateScreenToMapY(fingerPos.y / Globals.RESOLUTION_RATE_Y) - installBdBase.position.y);
				
				int distInTileX = distX / 80;
				int distInTileY = distY / 40;
				installBdBase.position = new Vector3(installBdBase.position.x + (distInTileX * 80), installBdBase.position.y + (distInTileY * 40), installBdBase.position.z);
				
				// The tile lookup point is the base x moved left by 40 per extra footprint column,
				// for example by 80 for a 3-wide footprint. Every footprint lookup here uses this
				// formula, so marking, freeing and checking all agree on the tiles.
				Vector2 tileIdx = tileMgr.GetTileIndexAtPosition(installBdBase.position.x - 40*(installBdInfo.refBd.baseSize.x-1), installBdBase.position.y);
				bool buildable = tileMgr.CheckBuildableAtPosition(tileIdx.x, tileIdx.y, installBdInfo.refBd.baseSize.x, installBdInfo.refBd.baseSize.y);
				if(buildable)
				{
					ChangeBdBaseSprite(installBdBase, true);
				}
				else
				{
					ChangeBdBaseSprite(installBdBase, false);
				}
			}
			else if(curMapMode == MapManager.MapMode.BdSelect)
			{
				// A tap on another object or bubble retargets; a tap on anything else, or on empty
				// ground, cancels the selection.
				GameObject pickObj = PickObject(fingerPos);
				if(pickObj != null)
				{
					if(pickObj.tag == "BUILD_BD")
					{
						// 상호작용 버블
						if(pickObj.transform.parent.GetComponent<BuildingData>().harvesting || pickObj.transform.parent.GetComponent<BuildingData>().rewarding || pickObj.transform.parent.GetComponent<BuildingData>().mResultAnimation)
						{
							GameObject bubble = Utility.FindGameObject(pickObj.transform.parent.gameObject, "Bubble");
							BdBubbleClicked(bubble);
						}
						else
						{
							SetSelectedBd(pickObj);
						}
					}
					else if(pickObj.tag == "BUILD_DECO")
					{
						SetSelectedBd(pickObj);
					}
					else if(pickObj.tag == "BD_BUBBLE")
					{
						BdBubbleClicked(pickObj);
					}
					else
					{
						BdSelectCancel();
					}
				}
				else
				{
					BdSelectCancel();
				}
			}
		}
    }
	
	/// <summary>
	/// Drag handlers let a drag through when no tutorial runs. While one runs with save data
	/// loaded, only level 1 page 6, level 4 page 21 and level 6 page 6 allow drags, which are the
	/// pages where TutorialPageReceiver turns map touch back on. A drag that starts while the info
	/// panel is open closes the panel, unless it starts in the listed button rectangle, and does
	/// nothing else. Otherwise, after the same dead zones as taps, a drag in BdInstall that starts
	/// on installBd enters drag mode.
	/// </summary>
	void DragGesture_OnDragBegin(DragGestureRecognizer gesture)
    {
		bool isTutorial = true;
		if(tuto != null && tutoMgr != null && UserData.Instance.saveDataLoadCompleted)
		{
			isTutorial = false;
			int tutoLevel = tutoMgr.tutoNo;
			int tutoPage = tutoMgr.curPage;
			
			if(tutoLevel == 1)
			{
				if(tutoPage == 6)
				{
					isTutorial = true;
				}
			}
			else if(tutoLevel == 4)
			{
				if(tutoPage == 21)
				{
					isTutorial = true;
				}
			}
			else if(tutoLevel == 6)
			{
				if(tutoPage == 6)
				{
					isTutorial = true;
				}
			}
		}
		
		if(!isTutorial)
			return;
		
		if(isMapTouchActive && mapUIMgr.IsBdInfoActive())		// fix block touch
		{
            float width = (mapCamera.GetComponent<Camera>()).GetScreenWidth() / 800f;
        	float height = (mapCamera.GetComponent<Camera>()).GetScreenHeight() / 480f;
			
			// bd info open close btn
			if(gesture.Position.x >= 465 * width && gesture.Position.x <= 544 * width && gesture.Position.y >= 309 * height && gesture.Position.y <= 390 * height)
			{
				Debug.Log("--break0");
				return;
			}
			else
			{
				mapUIMgr.BdInfoCloseClicked();
			}
		}
		else if(isMapTouchActive && curMapMode != MapManager.MapMode.BdSelect)
		{
			// The network check applies only on this path; the info-panel branch above skips it.
			if(NetworkManager.CheckNet())
				return;
			
			float width = (mapCamera.GetComponent<Camera>()).GetScreenWidth() / 800f;
			float height = (mapCamera.GetComponent<Camera>()).GetScreenHeight() / 480f;
			if(mapUIMgr.topLeftSlideMode == CodeDefine.TOPLEFTUI_QUEST)
			{
				// topleft quest area
				if(gesture.Position.x >= 0f && gesture.Position.x <= (80f * width) && gesture.Position.y >= 250f * height && gesture.Position.y <= 470f * height)
				{
					return;
				}
				// topleft open quest icon area
				if(gesture.Position.x >= 75f * width && gesture.Position.x <= (125f*width) && gesture.Position.y >= 310f * height && gesture.Position.y <= (415f*height))
				{
					return;
				}
			}
			else if(mapUIMgr.topLeftSlideMode == CodeDefine.TOPLEFTUI_MULTYMAKE)
			{
				if(mapUIMgr.multyMakeMode == CodeDefine.MULTYMAKE_BDSELECT)
				{
					// topleft multymake (bd select) area
					if(gesture.Position.x >= 0f && gesture.Position.x <= (318f * width) && gesture.Position.y >= 383f * height && gesture.Position.y <= 480f * height)
					{
						return;
					}
				}
				else
				{
					// topleft multymake (product select) area
					if(gesture.Position.x >= 0f && gesture.Position.x <= (243f * width) && gesture.Position.y >= 383f * height && gesture.Position.y <= 480f * height)
					{
						return;
					}
				}
			}
			else
			{
				// topleft open quest Icons area
				if(gesture.Position.x >= 0f && gesture.Position.x <= (50f*width) && gesture.Position.y >= 310f * height && gesture.Position.y <= (480f*height))
				{
					return;
				}
			}
            
			// With the submenu open, a drag starting below y 100 layout units is ignored.
			if(mapUIMgr.subMenuState)
			{
				if(gesture.Position.y < 100f * height)
				{
					return;
				}
			}
			
			if(curMapMode == MapManager.MapMode.Normal)
			{
			}
			else if(curMapMode == MapManager.MapMode.BdInstall)
			{
				// 건물 드래그 모드
				GameObject pickObj = PickObject(gesture.Position);			
				if(pickObj != null && installBd != null)
				{
					// Unity's Vector3 equality allows a tiny tolerance, so this matches a picked
					// collider whose transform sits at installBd's position. A collider on an
					// object positioned elsewhere won't start the drag.
					if(pickObj.transform.position == installBd.position)
					{
						installBdBaseOriginPos = installBdBase.position;
						installBdBaseDragStartPos = gesture.Position;
						installBdDragMode = true;
					}
				}
			}
			else if(curMapMode == MapManager.MapMode.BdSelect)
			{
				// null;
			}
		}
    }
	
	/// <summary>
	/// Uses the same tutorial gate and dead zones as OnDragBegin. In BdInstall drag mode it moves
	/// the base by the finger's travel since drag start, snapped to tiles, and repaints it by fit.
	/// In every other case that passes the gates it pans the camera.
	/// </summary>
	void DragGesture_OnDragMove(DragGestureRecognizer gesture)
    {
		bool isTutorial = true;
		if(tuto != null && tutoMgr != null && UserData.Instance.saveDataLoadCompleted)
		{
			isTutorial = false;
			int tutoLevel = tutoMgr.tutoNo;
			int tutoPage = tutoMgr.curPage;
			
			if(tutoLevel == 1)
			{
				if(tutoPage == 6)
				{
					isTutorial = true;
				}
			}
			else if(tutoLevel == 4)
			{
				if(tutoPage == 21)
				{
					isTutorial = true;
				}
			}
			else if(tutoLevel == 6)
			{
				if(tutoPage == 6)
				{
					isTutorial = true;
				}
			}
		}
		
		if(!isTutorial)
			return;
		
		if(!isMapTouchActive || curMapMode == MapManager.MapMode.BdSelect || leftQuestIconScrolled)
		{
			return;
		}
		
		if(NetworkManager.CheckNet())
			return;
		
		float width = (mapCamera.GetComponent<Camera>()).GetScreenWidth() / 800f;
		float height = (mapCamera.GetComponent<Camera>()).GetScreenHeight() / 480f;
		
		if(mapUIMgr.topLeftSlideMode == CodeDefine.TOPLEFTUI_QUEST)
		{
			if(gesture.Position.x >= 0f && gesture.Position.x <= (80f*width) && gesture.Position.y >= 250f*height && gesture.Position.y <= 470f*height)
			{
				return;
			}
			if(gesture.Position.x >= 75f*width && gesture.Position.x <= (125f*width) && gesture.Position.y >= 310f*height && gesture.Position.y <= (415f*height))
			{
				return;
			}
		}
		else if(mapUIMgr.topLeftSlideMode == CodeDefine.TOPLEFTUI_MULTYMAKE)
		{
			if(mapUIMgr.multyMakeMode == CodeDefine.MULTYMAKE_BDSELECT)
			{
				if(gesture.Position.x >= 0f && gesture.Position.x <= (318f*width) && gesture.Position.y >= 383f*height && gesture.Position.y <= 480f*height)
				{
					return;
				}
			}
			else
			{
				if(gesture.Position.x >= 0f && gesture.Position.x <= (243f*width) && gesture.Position.y >= 383f * height && gesture.Position.y <= 480f * height)
				{
					return;
				}
			}
		}
		else
		{
			if(gesture.Position.x >= 0f && gesture.Position.x <= (50f*width) && gesture.Position.y >= 310f*height && gesture.Position.y <= (480f*height))
			{
				return;
			}
		}
		
		bool moveCamera = true;
		if(curMapMode == MapManager.MapMode.Normal)
		{
			// 카메라 조작을 먼저하고 건물 드래그로 들어가는 상황 발생가능 (오른쪽 상단 버튼 등)
		}
		else if(curMapMode == MapManager.MapMode.BdInstall)
		{
			if(installBdDragMode)
			{
				// Finger travel is converted to world units through the resolution rate and zoom
				// scale, then truncated to int.
				int distX = (int)((gesture.Position.x - installBdBaseDragStartPos.x) / Globals.RESOLUTION_RATE_X * mapZoomMgr.GetZoomScale());
				int distY = (int)((gesture.Position.y - installBdBaseDragStartPos.y) / Globals.RESOLUTION_RATE_Y * mapZoomMgr.GetZoomScale());
				
				int distInTileX = distX / 80;
				int distInTileY = distY / 40;
				
				int tileX = 80;
				int tileY = 40;
				// Half-tile step: when the travel covers an odd number of half tiles on both axes,
				// the base also moves half a tile. For distX 130 and distY 70, the whole tiles are
				// 1 and 1 and the half tiles are 3 and 3, both odd, so the offsets are 40 and 20
				// and the base moves by 120 and 60. For distX -130, C# gives -3 % 2 = -1, so the x
				// offset is -40.
				int distInTileX2 = distX / (tileX / 2);
				int distInTileY2 = distY / (tileY / 2);
				int offsetX = 0;
				int offsetY = 0;
				if(Mathf.Abs(distInTileX2) % 2 == 1 && Mathf.Abs(distInTileY2) % 2 == 1)
				{
					offsetX = tileX/2 * (distInTileX2 % 2);
					offsetY = tileY/2 * (distInTileY2 % 2);
				}
				
				installBdBase.position = new Vector3(installBdBaseOriginPos.x + (distInTileX * 80) + offsetX, installBdBaseOriginPos.y + (distInTileY * 40) + offsetY, installBdBaseOriginPos.z);
				
				Vector2 tileIdx = tileMgr.GetTileIndexAtPosition(installBdBase.position.x - 40*(installBdInfo.refBd.baseSize.x-1), installBdBase.position.y);
				bool buildable = tileMgr.CheckBuildableAtPosition(tileIdx.x, tileIdx.y, installBdInfo.refBd.baseSize.x, installBdInfo.refBd.baseSize.y);
				if(buildable)
				{
					ChangeBdBaseSprite(installBdBase, true);
				}
				else
				{
					ChangeBdBaseSprite(installBdBase, false);
				}
				
				// Moving the base suppresses the camera pan for this move event.
				moveCamera = false;
			}
		}
		else if(curMapMode == MapManager.MapMode.BdSelect)
		{
			// null
		}
		
		if(moveCamera)
		{
			// The camera moves against the finger's delta, scaled like the drag above, and
			// RePositionOnZoomScale clamps it after every pan.
			mapCamera.transform.Translate(-Vector3.right * (gesture.MoveDelta.x / Globals.RESOLUTION_RATE_X * mapZoomMgr.GetZoomScale()));
			mapCamera.transform.Translate(-Vector3.up * (gesture.MoveDelta.y / Globals.RESOLUTION_RATE_Y * mapZoomMgr.GetZoomScale()));
			
			RePositionOnZoomScale();
		}
    }

    /// <summary>
    /// Clears the drag and submenu flags. It returns first when touch is off, when in BdSelect
    /// mode, or when NetworkManager.CheckNet returns true, and in those cases the flags stay as
    /// they were. Unlike the other two drag handlers, it has no tutorial gate.
    /// </summary>
    private void DragGesture_OnDragEnd(DragGestureRecognizer gesture)
    {
		if(!isMapTouchActive || curMapMode == MapManager.MapMode.BdSelect)
		{
			return;
		}
		
		if(NetworkManager.CheckNet())
			return;
		
		if(!isSubMenuClicked)
		{
		}
		else
		{
			isSubMenuClicked = false;
		}
		
		installBdDragMode = false;
		leftQuestIconScrolled = false;
	}
	
	/// <summary>
	/// Clamps camera x between CAMERA_ORIGIN_X * zoom * zoomWidthScale and 4000 minus that amount,
	/// and clamps y the same way against 2960. It then raises y to at least mapOriginLimitY minus a
	/// slack that depends on the orthographic size.
	/// </summary>
	public void RePositionOnZoomScale()
	{
		// For Resolution
		float ratioHeight = 480f / mapCamera.GetComponent<Camera>().GetScreenHeight();
		float ratioWidth = 800f / mapCamera.GetComponent<Camera>().GetScreenWidth();
		
		// zoomWidthScale is the screen's aspect ratio relative to 800:480; 1920 by 1080 gives 2.4
		// * 0.444 = 1.067. zoomHeightScale multiplies width / 800 by 800 / width, so it works out
		// to 1.
		float zoomWidthScale = mapCamera.GetComponent<Camera>().GetScreenWidth() / 800f * ratioHeight;
		float zoomHeightScale = mapCamera.GetComponent<Camera>().GetScreenWidth() / 800f * ratioWidth;
		
		if(mapCamera.transform.position.x < Globals.CAMERA_ORIGIN_X * mapZoomMgr.GetZoomScale() * zoomWidthScale)
		{
			mapCamera.transform.position = new Vector3(Globals.CAMERA_ORIGIN_X * mapZoomMgr.GetZoomScale() * zoomWidthScale, mapCamera.transform.position.y, mapCamera.transform.position.z);
		}
		else if(mapCamera.transform.position.x + Globals.CAMERA_ORIGIN_X * mapZoomMgr.GetZoomScale() * zoomWidthScale > 4000f)
		{
			mapCamera.transform.position = new Vector3(4000f - Globals.CAMERA_ORIGIN_X * mapZoomMgr.GetZoomScale() * zoomWidthScale, mapCamera.transform.position.y, mapCamera.transform.position.z);
		}
		if(mapCamera.transform.position.y < Globals.CAMERA_ORIGIN_Y * mapZoomMgr.GetZoomScale() * zoomHeightScale)
		{
			mapCamera.transform.position = new Vector3(mapCamera.transform.position.x, Globals.CAMERA_ORIGIN_Y * mapZoomMgr.GetZoomScale() * zoomHeightScale, mapCamera.transform.position.z);
		}
		else if(mapCamera.transform.position.y + Globals.CAMERA_ORIGIN_Y * mapZoomMgr.GetZoomScale() * zoomHeightScale > 2960f)
		{
			mapCamera.transform.position = new Vector3(mapCamera.transform.position.x, 2960f - Globals.CAMERA_ORIGIN_Y * mapZoomMgr.GetZoomScale() * zoomHeightScale, mapCamera.transform.position.z);
		}
		
		// limit by orthographicSize
		float half = (400f * (1f - (mapZoomMgr.camera.orthographicSize / 400f)));
		// The slack is 400 * (1 - size / 400): size 400 gives 0 and size 200 gives 200, so with
		// mapOriginLimitY 1300 the lowest camera y is 1100. This floor is applied last, so it
		// overrides the 2960 ceiling above when the two conflict.
		if(mapCamera.transform.position.y < mapOriginLimitY - half)
		{
			mapCamera.transform.position = new Vector3(mapCamera.transform.position.x, mapOriginLimitY - half, mapCamera.transform.position.z);
		}
	}
	
	/// <summary>
	/// Layout-to-world mapping: the layout point CAMERA_ORIGIN sits at the camera position, and
	/// offsets from it scale by zoom. With camera x 2000, zoom 2 and a point 100 units right of the
	/// origin, the result is 2200. ConvertCoordinateMapToScreenX and ConvertCoordinateMapToScreenY
	/// are the exact inverse.
	/// </summary>
	public float ConvertCoordinateScreenToMapX(float x)
	{
		return mapCamera.transform.position.x + (x - Globals.CAMERA_ORIGIN_X) * mapZoomMgr.GetZoomScale();
	}
	
	public float ConvertCoordinateScreenToMapY(float y)
	{
		return mapCamera.transform.position.y + (y - Globals.CAMERA_ORIGIN_Y) * mapZoomMgr.GetZoomScale();
	}
	
	public float ConvertCoordinateMapToScreenX(float x)
	{
		return (x - mapCamera.transform.position.x) / mapZoomMgr.GetZoomScale() + Globals.CAMERA_ORIGIN_X;
	}
	
	public float ConvertCoordinateMapToScreenY(float y)
	{
		return (y - mapCamera.transform.position.y) / mapZoomMgr.GetZoomScale() + Globals.CAMERA_ORIGIN_Y;
	}
	
	public void SetMapBlurEffect(bool blur)
	{
	}
	
	public void RestoreMapCameraScale()
	{
		mapZoomMgr.RestoreDefaults();
	}
	
	/// <summary>
	/// Sets every batched sprite of the base to sprite id 22 when buildable and 23 otherwise, then
	/// calls Build() on the batcher to apply the new ids.
	/// </summary>
	public void ChangeBdBaseSprite(Transform bdBase, bool buildable)
	{
		tk2dStaticSpriteBatcher batchComp = bdBase.gameObject.GetComponent<tk2dStaticSpriteBatcher>();
		tk2dBatchedSprite[] bs = batchComp.batchedSprites;
		for(int i=0; i<bs.Length; i++)
		{
			if(buildable)
			{
				bs[i].spriteId = 22;
			}
			else
			{
				bs[i].spriteId = 23;
			}
		}
		batchComp.Build();
	}
	
	/// <summary>
	/// Only levels 0 to 10 are accepted; anything else is ignored. It stores the level, lowers the
	/// camera floor by 80 per level, grows the tile map and rebuilds the walls. The walls come last
	/// because SetWall reads the tile map.
	/// </summary>
	public void ExpandLand(int level)
	{
		//level max value is 10
		if(level >= 0 && level <= 10)
		{
			UserData.Instance.landLevel = level;
			mapOriginLimitY = 1300f - (float)(level * 80);
			tileMgr.ExpandTileMap(UserData.Instance.landLevel);
			SetWall(UserData.Instance.wallLevel);
		}		
	}
	
	/// <summary>
	/// Only levels 0 to 6 are accepted; it stores the level and rebuilds the walls on the current
	/// tile map.
	/// </summary>
	public void ExpandWall(int level)
	{
		//level max value is 6
		if(level >= 0 && level <= 6)
		{
			UserData.Instance.wallLevel = level;
			SetWall(UserData.Instance.wallLevel);
		}		
	}
	
	/// <summary>
	/// Removes every wall, then scans tileMgr.map row by row and places one wall prefab on each
	/// cell whose value is in the listed set. Each value group picks its fence sprite by name. Each
	/// wall takes its tile's x and y, with z = wallSet z + y / 10000; y 1480 adds 0.148, so z grows
	/// with y.
	/// </summary>
	public void SetWall(int level)
	{
		BuildingManager.Instance.RemoveAllWall();
		UnityEngine.Object bdPrefab = Utility.GetTownPrefab("Map/Build/Wall");
		for(int i=0; i<tileMgr.mapSizeH; i++)
		{
			for(int j=0; j<tileMgr.mapSizeW; j++)
			{
				if(tileMgr.map[i, j] == 1  || tileMgr.map[i, j] == 20 ||
				   tileMgr.map[i, j] == 8  || tileMgr.map[i, j] == 2 ||
				   
				   tileMgr.map[i, j] == 16 || tileMgr.map[i, j] == 12 ||
				   tileMgr.map[i, j] == 15 || tileMgr.map[i, j] == 13 || 
				   
				   tileMgr.map[i, j] == 216 || tileMgr.map[i, j] == 212 ||
				   tileMgr.map[i, j] == 215 || tileMgr.map[i, j] == 213 || 
				   
				   tileMgr.map[i, j] == 316 || tileMgr.map[i, j] == 312 ||
				   tileMgr.map[i, j] == 315 || tileMgr.map[i, j] == 313 )
				{
					GameObject bdGameObject = Instantiate(bdPrefab, Vector3.zero, Quaternion.identity) as GameObject;
					Transform bdTransform = bdGameObject.transform;
					tk2dSprite wallSprite = bdTransform.GetComponent<tk2dSprite>();
					
					if(tileMgr.map[i, j] == 1 || tileMgr.map[i, j] == 20 || tileMgr.map[i, j] == 8 || tileMgr.map[i, j] == 2)		// top
					{
						wallSprite.SwitchCollectionAndSprite(wallSprite.collection, wallSprite.collection.GetSpriteIdByName("map_town_fence_00"));
					}
					else if(tileMgr.map[i, j] == 16 || tileMgr.map[i, j] == 12)		// left
					{
						wallSprite.SwitchCollectionAndSprite(wallSprite.collection, wallSprite.collection.GetSpriteIdByName("map_town_fence_03"));
					}
					else if(tileMgr.map[i, j] == 15 || tileMgr.map[i, j] == 13)		// right
					{
						wallSprite.SwitchCollectionAndSprite(wallSprite.collection, wallSprite.collection.GetSpriteIdByName("map_town_fence_04"));
					}
					else if(tileMgr.map[i, j] == 216 || tileMgr.map[i, j] == 212)	// cornerTop
					{
						wallSprite.SwitchCollectionAndSprite(wallSprite.collection, wallSprite.collection.GetSpriteIdByName("map_town_fence_02"));
					}
					else if(tileMgr.map[i, j] == 215 || tileMgr.map[i, j] == 213)	// cornerRight
					{
						wallSprite.SwitchCollectionAndSprite(wallSprite.collection, wallSprite.collection.GetSpriteIdByName("map_town_fence_02"));
					}
					else if(tileMgr.map[i, j] == 316 || tileMgr.map[i, j] == 312)	// cornerLeft
					{
						wallSprite.SwitchCollectionAndSprite(wallSprite.collection, wallSprite.collection.GetSpriteIdByName("map_town_fence_01"));
					}
					else if(tileMgr.map[i, j] == 315 || tileMgr.map[i, j] == 313)	// cornerBottom
					{
						wallSprite.SwitchCollectionAndSprite(wallSprite.collection, wallSprite.collection.GetSpriteIdByName("map_town_fence_05"));
					}
					
					bdTransform.position = new Vector3(tileMgr.tileMap[i,j].transform.position.x, tileMgr.tileMap[i,j].transform.position.y, BuildingManager.Instance.wallSet.transform.position.z + (tileMgr.tileMap[i,j].transform.position.y/10000));
					BuildingManager.Instance.AddWallInSet(bdTransform);
				}
			}
		}		
	}
	
	/// <summary>
	/// Rebuilds one saved object without the placement UI. A temporary base of the table's
	/// footprint size is moved to the saved buildTilePos, and the object is created on it. Its
	/// footprint is marked in the build map, the object is detached, given a y-based z and added to
	/// BuildingManager, and the base is destroyed. Saved state is then copied in, and a harvest in
	/// progress is replanted and completed. Pending social messages are matched to the object, and
	/// the picked child gets tag_name.
	/// </summary>
	public void EnterSaveBdDataMode(int itemIndex, SaveData.BdData bdData, string tag_name)
	{
		installBdBaseW = (int)Xmls.Instance.buildings[itemIndex].baseSize.x;
		installBdBaseH = (int)Xmls.Instance.buildings[itemIndex].baseSize.y;

		sb.Remove(0, sb.Length);
		// The prefab path comes from the footprint, so a 2 by 3 footprint loads Map/BdBase2x3.
		UnityEngine.Object bdPrefab = Utility.GetTownPrefab(sb.AppendFormat("Map/BdBase{0}x{1}", installBdBaseW, installBdBaseH).ToString());
		installBdBase = (Instantiate(bdPrefab, new Vector3(2000f, 1480f, 27f), Quaternion.identity) as GameObject).transform;
		installBdBase.position = bdData.buildTilePos;

		// allocate BD
		if(Xmls.Instance.buildings[itemIndex].bdIndex == 0)
		{
			// Entries whose bdIndex is 0 get the BdCommand prefab; all others share Map/Build/Bd.
			bdPrefab = Utility.GetTownPrefab("Map/Build/BdCommand");
			installBd = (Instantiate(bdPrefab, installBdBase.position, Quaternion.identity) as GameObject).transform;
		}
		else
		{
			bdPrefab = Utility.GetTownPrefab("Map/Build/Bd");
			installBd = (Instantiate(bdPrefab, installBdBase.position, Quaternion.identity) as GameObject).transform;
		}
		installBd.name = Xmls.Instance.buildings[itemIndex].bdType;
		installBd.parent = installBdBase;
		
		installBdInfo = installBd.GetComponent<BuildingData>();
		// InitBd gets "bd" here for every object, decorations included; tag_name, set at the end,
		// decides how taps treat the object.
		installBdInfo.InitBd(itemIndex, "bd");
		
		// Building
		Vector2 tileIdx = tileMgr.GetTileIndexAtPosition(installBdBase.position.x - 40*(installBdInfo.refBd.baseSize.x-1), installBdBase.position.y);
		bool buildable = tileMgr.CheckBuildableAtPosition(tileIdx.x, tileIdx.y, installBdInfo.refBd.baseSize.x, installBdInfo.refBd.baseSize.y);
		// Marks the saved footprint in the build map with true; CancelBuildingBd, SellSelectedBd
		// and StoreSelectedBd write false for the same tiles when the object leaves.
		tileMgr.ChangeBuildMapValue(tileIdx.x, tileIdx.y, installBdInfo.refBd.baseSize.x, installBdInfo.refBd.baseSize.y, true);
		// The object is detached before the base is destroyed below, because destroying a parent
		// also destroys its children.
		installBd.parent = null;
		installBd.position = new Vector3(installBd.position.x, installBd.position.y, BuildingManager.Instance.bdSet.transform.position.z + (installBd.position.y/10000));
		installBdInfo.buildTilePos = installBd.position;
		BuildingManager.Instance.AddBuildingInSet(installBd, true);

		if(installBdBase != null)
		{
			DestroyImmediate(installBdBase.gameObject);
			installBdBase = null;
		}
		
		// The saved integer is cast straight to BdState and applied before the flags below are
		// restored.
		installBdInfo.curBdState = (BuildingData.BdState)bdData.curBdState;
		installBdInfo.SetBdState(installBdInfo.curBdState);
		installBdInfo.bdKey = bdData.bdKey;
		installBdInfo.bdLevel = bdData.bdLevel;
		installBdInfo.buildTilePos = bdData.buildTilePos;
		installBdInfo.tutorialBd = bdData.tutorialBd;
        installBdInfo.exp = bdData.exp;
        installBdInfo.expMax = bdData.expMax;
		installBdInfo.building = bdData.building;
		installBdInfo.working = bdData.working;
		installBdInfo.upgrading = bdData.upgrading;
		installBdInfo.harvesting = bdData.harvesting;
        installBdInfo.rewarding = bdData.rewarding;
		installBdInfo.rottened = bdData.rottened;
		
		installBdInfo.WorkingAnimation = bdData.mWorkingAnimation;
		installBdInfo.workingStartTime = bdData.workingStartTime;
		installBdInfo.WorkingTime = bdData.mWorkingTime;
		installBdInfo.workingTimeMax = bdData.workingTimeMax;
		installBdInfo.ResultAnimation = bdData.mResultAnimation;
		installBdInfo.RotateState = bdData.rotated;
			
		installBdInfo.bdProductIndex = bdData.refProductIndex;
		// refProductType 0, 1 and 2 choose the crop, wood and stock tables, and any other value
		// falls back to stone; bdProductIndex then indexes the chosen table.
		if(bdData.refProductType == 0)
		{
			installBdInfo.bdProductType = BdProductType.Crop;
			installBdInfo.refProduct = Xmls.Instance.crops[installBdInfo.bdProductIndex];
		}
		else if(bdData.refProductType == 1)
		{
			installBdInfo.bdProductType = BdProductType.Wood;
			installBdInfo.refProduct = Xmls.Instance.woods[installBdInfo.bdProductIndex];
		}
		else if(bdData.refProductType == 2)
		{
			installBdInfo.bdProductType = BdProductType.Stock;
			installBdInfo.refProduct = Xmls.Instance.stocks[installBdInfo.bdProductIndex];
		}
		else
		{
			installBdInfo.bdProductType = BdProductType.Stone;
			installBdInfo.refProduct = Xmls.Instance.stones[installBdInfo.bdProductIndex];
		}
		
		installBdInfo.resultAtlasName = bdData.resultAtlasName;
		installBdInfo.resultSpriteName = bdData.resultSpriteName;
		installBdInfo.faceUrl = bdData.faceUrl;
		installBdInfo.socialType = bdData.socialType;
		
		installBdInfo.Selected = false;
		
		// An object saved mid-harvest is replanted with the third argument false and completed at
		// once.
		if(installBdInfo.harvesting == true)
		{
			installBdInfo.PlantProductInBd(installBdInfo.bdProductType, installBdInfo.bdProductIndex, false);
			installBd.GetComponent<BuildingData>().CompletePlantProduct();
		}

		// In the player's own town, a pending message (isApply false) of the type that fits the
		// object is applied to it. Care applies to make objects that are working or harvesting,
		// Steal to reward objects showing a result animation, and Support to herotraining or
		// soldiertraining in the Working state. When the key in the info text equals bdKey,
		// socialType and faceUrl are copied in, the entry is marked applied, and isMsgApplySave
		// asks Update to save.
		if(!UserData.Instance.isVisit)
		{
			if(UserData.Instance.messages.Count > 0)
			{
				if(installBdInfo.refBd.bdWorkType == "make")
				{
					if(installBdInfo.working == true || installBdInfo.harvesting == true)
					{
						for(int j = 0; j < UserData.Instance.messages.Count; j++)
						{
							// msgType is text, so the enum value is written as its decimal number
							// for the comparison.
							if(UserData.Instance.messages[j].msgType == ((int)NetData.MsgSocialType.Care).ToString())
							{
								if(UserData.Instance.messages[j].isApply == false)
								{
									// The info text is "key^faceUrl", the same format
									// BdBubbleClicked sends. Field 0 is parsed with int.Parse,
									// which throws if it is not numeric, and field 1 is trimmed
									// into faceUrl.
									string[] msgInfo = UserData.Instance.messages[j].info.Split(new char[] {'^'});
									if(installBdInfo.bdKey == int.Parse(msgInfo[0]))
									{
										installBdInfo.socialType = int.Parse(UserData.Instance.messages[j].msgType);
										installBdInfo.faceUrl = msgInfo[1].ToString().Trim();
										NetData.MsgData msgd = UserData.Instance.messages[j];
										msgd.isApply = true;
										// The changed entry is stored back at index j so that the
										// list keeps the applied flag.
										UserData.Instance.messages[j] = msgd;
										UserData.Instance.isMsgApplySave = true;
									}
								}
							}
						}
					}
				}
				else if(installBdInfo.refBd.bdWorkType == "reward")
				{
					if(installBdInfo.ResultAnimation == true)
					{
						for(int j = 0; j < UserData.Instance.messages.Count; j++)
						{
							if(UserData.Instance.messages[j].msgType == ((int)NetData.MsgSocialType.Steal).ToString())
							{
								if(UserData.Instance.messages[j].isApply == false)
								{
									string[] msgInfo = UserData.Instance.messages[j].info.Split(new char[] {'^'});
									if(installBdInfo.bdKey == int.Parse(msgInfo[0]))
									{
										installBdInfo.socialType = int.Parse(UserData.Instance.messages[j].msgType);
										installBdInfo.faceUrl = msgInfo[1].ToString().Trim();
										NetData.MsgData msgd = UserData.Instance.messages[j];
										msgd.isApply = true;
										UserData.Instance.messages[j] = msgd;
										UserData.Instance.isMsgApplySave = true;
									}
								}
							}
						}
					}
				}
				else if(installBdInfo.refBd.bdNameEng == "herotraining" || installBdInfo.refBd.bdNameEng == "soldiertraining")
				{
					if(installBdInfo.curBdState == BuildingData.BdState.Working)
					{
						for(int j = 0; j < UserData.Instance.messages.Count; j++)
						{
							if(UserData.Instance.messages[j].msgType == ((int)NetData.MsgSocialType.Support).ToString())
							{
								if(UserData.Instance.messages[j].isApply == false)
								{
									string[] msgInfo = UserData.Instance.messages[j].info.Split(new char[] {'^'});
									if(installBdInfo.bdKey == int.Parse(msgInfo[0]))
									{
										installBdInfo.socialType = int.Parse(UserData.Instance.messages[j].msgType);
										installBdInfo.faceUrl = msgInfo[1].ToString().Trim();
										NetData.MsgData msgd = UserData.Instance.messages[j];
										msgd.isApply = true;
										UserData.Instance.messages[j] = msgd;
										UserData.Instance.isMsgApplySave = true;
									}
								}
							}
						}
					}
				}
			}			
		}
		else
		{
			// Visiting: visitMessages are matched the same way, but without the isApply filter and
			// without asking for a save; isMsgApplySave is cleared instead.
			if(UserData.Instance.visitMessages.Count > 0)
			{
				UserData.Instance.isMsgApplySave = false;
				Debug.Log("----set visit town in social msg");
				
				if(installBdInfo.refBd.bdWorkType == "make")
				{
					if(installBdInfo.working == true || installBdInfo.harvesting == true)
					{
						for(int j = 0; j < UserData.Instance.visitMessages.Count; j++)
						{
							if(UserData.Instance.visitMessages[j].msgType == ((int)NetData.MsgSocialType.Care).ToString())
							{
								string[] msgInfo = UserData.Instance.visitMessages[j].info.Split(new char[] {'^'});
								if(installBdInfo.bdKey == int.Parse(msgInfo[0]))
								{
									installBdInfo.socialType = int.Parse(UserData.Instance.visitMessages[j].msgType);
									installBdInfo.faceUrl = msgInfo[1].ToString().Trim();
									// A matching Care message also clears rottened on the visited
									// object.
									if(installBdInfo.rottened)
									{
										installBdInfo.rottened = false;		// 방문시 Care 방어
									}
									NetData.MsgData msgd = UserData.Instance.visitMessages[j];
									msgd.isApply = true;
									UserData.Instance.visitMessages[j] = msgd;
								}
							}
						}
					}
				}
				else if(installBdInfo.refBd.bdWorkType == "reward")
				{
					if(installBdInfo.ResultAnimation == true)
					{
						for(int j = 0; j < UserData.Instance.visitMessages.Count; j++)
						{
							if(UserData.Instance.visitMessages[j].msgType == ((int)NetData.MsgSocialType.Steal).ToString())
							{
								string[] msgInfo = UserData.Instance.visitMessages[j].info.Split(new char[] {'^'});
								if(installBdInfo.bdKey == int.Parse(msgInfo[0]))
								{
									installBdInfo.socialType = int.Parse(UserData.Instance.visitMessages[j].msgType);
									installBdInfo.faceUrl = msgInfo[1].ToString().Trim();
									NetData.MsgData msgd = UserData.Instance.visitMessages[j];
									msgd.isApply = true;
									UserData.Instance.visitMessages[j] = msgd;
								}								
							}
						}
					}
				}
				else if(installBdInfo.refBd.bdNameEng == "herotraining" || installBdInfo.refBd.bdNameEng == "soldiertraining")
				{
					if(installBdInfo.curBdState == BuildingData.BdState.Working)
					{
						for(int j = 0; j < UserData.Instance.visitMessages.Count; j++)
						{
							if(UserData.Instance.visitMessages[j].msgType == ((int)NetData.MsgSocialType.Support).ToString())
							{
								string[] msgInfo = UserData.Instance.visitMessages[j].info.Split(new char[] {'^'});
								if(installBdInfo.bdKey == int.Parse(msgInfo[0]))
								{
									installBdInfo.socialType = int.Parse(UserData.Instance.visitMessages[j].msgType);
									installBdInfo.faceUrl = msgInfo[1].ToString().Trim();
									NetData.MsgData msgd = UserData.Instance.visitMessages[j];
									msgd.isApply = true;
									UserData.Instance.visitMessages[j] = msgd;
								}
							}
						}
					}
				}
			}
		}
		
		// The tag goes on objBd, so OnTap can tell objects from decorations by the tag of the
		// collider it picks.
		installBdInfo.objBd.tag = tag_name;
		
		// Only installBd is cleared; installBdInfo keeps pointing at the last object loaded.
		installBd = null;
	}
	
	/// <summary>
	/// Starts placing a new object from the building table. It cancels any selection and creates a
	/// base of the footprint's size, centered on the camera or offset from given map coordinates.
	/// It then attaches a new object, shows the tile net, paints the base by fit and switches to
	/// BdInstall. -1 for either coordinate means no coordinates were given; InstallBd passes the
	/// last object's position to chain decoration placement.
	/// </summary>
	public void EnterBdBuildMode(int itemIndex, int priceType, float t_x = -1f, float t_y = -1f)
	{
		BdSelectCancel();
		
		installBdBaseW = (int)Xmls.Instance.buildings[itemIndex].baseSize.x;
		installBdBaseH = (int)Xmls.Instance.buildings[itemIndex].baseSize.y;
		// Syncs the previous installBdInfo's RotateState before the new object exists; the new
		// object is synced again after InitBd and PlacingBd.
		if(installBdInfo != null && installBdInfo.RotateState != isBdGuideRight)
		{
			installBdInfo.RotateState = isBdGuideRight;		// 좌표값 미리 설정해야 초기화 타이밍 안맞는문제 해결
		}
		
		// 배치시 lastpos 참조
		float half_w = 0f;
		float half_h = 0f;		
		// With coordinates, the base is offset from them by W*80/2 in x and H*40/2 in y, with the
		// y part subtracted when isBdGuideRight. After a 1 by 1 decoration at (2000, 1480), the
		// next base goes to (2040, 1500), or to (2040, 1460) when isBdGuideRight.
		if(t_x != -1f && t_y != -1f)
		{
			if(!isBdGuideRight)
			{
				half_w = (float)(installBdBaseW*80/2);
				half_h = (float)(installBdBaseH*40/2);
			}
			else
			{
				half_w = (float)(installBdBaseW*80/2);
				half_h = -(float)(installBdBaseH*40/2);
			}
			lastInstallBdPos = new Vector3(t_x, t_y, 27f);
		}
		
		if(t_x == -1f || t_y == -1f)
		{
			sb.Remove(0, sb.Length);
			UnityEngine.Object bdPrefab = Utility.GetTownPrefab(sb.AppendFormat("Map/BdBase{0}x{1}", installBdBaseW, installBdBaseH).ToString());
			installBdBase = (Instantiate(bdPrefab, new Vector3(2000f, 1480f, 27f), Quaternion.identity) as GameObject).transform;
		}
		else
		{
			sb.Remove(0, sb.Length);
			UnityEngine.Object bdPrefab = Utility.GetTownPrefab(sb.AppendFormat("Map/BdBase{0}x{1}", installBdBaseW, installBdBaseH).ToString());
			installBdBase = (Instantiate(bdPrefab, new Vector3(t_x+half_w, t_y+half_h, 27f), Quaternion.identity) as GameObject).transform;
		}

		// Mapping CAMERA_ORIGIN gives the camera position itself, so this is the distance from the
		// default point to the camera in whole tiles toward zero. Camera x 2330 gives 330 / 80 = 4
		// tiles, which puts the base at x 2320, plus 40 for an odd width: 2360 for a 3-wide
		// footprint.
		int distX = (int)(ConvertCoordinateScreenToMapX(Globals.CAMERA_ORIGIN_X) - installBdBase.position.x);
		int distY = (int)(ConvertCoordinateScreenToMapY(Globals.CAMERA_ORIGIN_Y) - installBdBase.position.y);
		
		int distInTileX = distX / 80;
		int distInTileY = distY / 40;
		
		int offsetX = (int)(installBdBaseW%2 * 40f);
		
		if(t_x == -1f || t_y == -1f)
		{
			installBdBase.position = new Vector3(installBdBase.position.x + (distInTileX * 80) + offsetX, installBdBase.position.y + (distInTileY * 40), installBdBase.position.z);
		}
		else
		{
			// With coordinates, the base keeps its offset position and the distance computed above
			// is not applied.
			installBdBase.position = new Vector3(installBdBase.position.x, installBdBase.position.y, installBdBase.position.z);
		}
		
		// allocate BD
		if(Xmls.Instance.buildings[itemIndex].bdIndex == 0)
		{
			UnityEngine.Object bdPrefab = Utility.GetTownPrefab("Map/Build/BdCommand");
			installBd = (Instantiate(bdPrefab, installBdBase.position, Quaternion.identity) as GameObject).transform;
		}
		else
		{
			UnityEngine.Object bdPrefab = Utility.GetTownPrefab("Map/Build/Bd");
			installBd = (Instantiate(bdPrefab, installBdBase.position, Quaternion.identity) as GameObject).transform;
		}
		// The object sits at z -2 while it is being placed; InstallBd later gives it the y-based
		// depth.
		installBd.position = new Vector3(installBd.position.x, installBd.position.y, -2f);
		installBd.name = Xmls.Instance.buildings[itemIndex].bdType;
		installBd.parent = installBdBase;
		
		// Only bdType "bd" and "deco" get a tap tag on the Bd child and an InitBd call.
		if(Xmls.Instance.buildings[itemIndex].bdType == "bd")
		{
			Utility.FindGameObject(installBd.gameObject, "Bd").tag = "BUILD_BD";
		}
		else if(Xmls.Instance.buildings[itemIndex].bdType == "deco")
		{
			Utility.FindGameObject(installBd.gameObject, "Bd").tag = "BUILD_DECO";
		}
		
		installBdInfo = installBd.GetComponent<BuildingData>();
		if(Xmls.Instance.buildings[itemIndex].bdType == "bd")
		{
			installBdInfo.InitBd(itemIndex, "bd");
		}
		else if(Xmls.Instance.buildings[itemIndex].bdType == "deco")
		{
			installBdInfo.InitBd(itemIndex, "deco");
		}
		// InstallBd and CancelInstallBd branch on curBdState, Placing or RePlacing, to tell a new
		// object from a moved one.
		installBdInfo.PlacingBd();
		
		installBdPriceType = priceType;
		// The tile net stays on until InstallBd succeeds or CancelInstallBd runs.
		tileMgr.DisplayTileMapNet(true);
		
		// force (change base sprite)
		Vector2 idx = tileMgr.GetTileIndexAtPosition(installBdBase.position.x - 40*(installBdInfo.refBd.baseSize.x-1), installBdBase.position.y);
		bool b = tileMgr.CheckBuildableAtPosition(idx.x, idx.y, installBdInfo.refBd.baseSize.x, installBdInfo.refBd.baseSize.y);
		if(b)
		{
			ChangeBdBaseSprite(installBdBase, true);
		}
		else
		{
			ChangeBdBaseSprite(installBdBase, false);
		}
		
		// GetComponentInChildren reaches the new object under the base, so this sync applies after
		// InitBd and PlacingBd have run.
		if(installBdBase != null && installBdBase.GetComponentInChildren<BuildingData>().RotateState != isBdGuideRight)
		{
			installBdBase.GetComponentInChildren<BuildingData>().RotateState = isBdGuideRight;		// 좌표값 미리 설정후 초기화 타이밍 안맞는문제 해결
		}
		
		SetMapMode(MapManager.MapMode.BdInstall);
		
		// Touch is turned back on only when no tutorial object exists, so tutorial pages keep
		// control of isMapTouchActive.
		if(tuto == null && tutoMgr == null)
		{
			isMapTouchActive = true;
		}
		SetMapBlurEffect(false);
	}
	
	/// <summary>
	/// Turns the selected object into the pending placement, so selectedBdInfo must be set before
	/// the call. The object's tiles are freed first, so the fit check below doesn't count the
	/// object against itself. It is wrapped in a new base at its position, its old position is
	/// remembered, RePlacingBd is called, and the selection is cleared. buildTilePos is left as it
	/// was, so CancelInstallBd can mark the old tiles again.
	/// </summary>
	public void EnterBdMoveMode()
	{
		// 일단 지워
		Vector2 idx = tileMgr.GetTileIndexAtPosition(selectedBdInfo.buildTilePos.x - 40*(selectedBdInfo.refBd.baseSize.x-1), selectedBdInfo.buildTilePos.y);
		tileMgr.ChangeBuildMapValue(idx.x, idx.y, selectedBdInfo.refBd.baseSize.x, selectedBdInfo.refBd.baseSize.y, false);
		
		installBdBaseW = (int)selectedBdInfo.refBd.baseSize.x;
		installBdBaseH = (int)selectedBdInfo.refBd.baseSize.y;

		sb.Remove(0, sb.Length);
		UnityEngine.Object bdPrefab = Utility.GetTownPrefab(sb.AppendFormat("Map/BdBase{0}x{1}", installBdBaseW, installBdBaseH).ToString());
		installBdBase = (Instantiate(bdPrefab) as GameObject).transform;
		installBdBase.position = new Vector3(selectedBd.position.x, selectedBd.position.y, 27f);
		
		installBdPosBeforeMove = selectedBd.position;
		installBd = selectedBd;
		installBd.parent = installBdBase;
		// A zero localPosition puts the object exactly on the base; z -2 is then set in world
		// space.
		installBd.transform.localPosition = Vector3.zero;
		
		installBdInfo = selectedBdInfo;
		installBd.transform.position = new Vector3(installBd.transform.position.x, installBd.transform.position.y, -2f);
		installBdInfo.RePlacingBd();
		tileMgr.DisplayTileMapNet(true);
		
		// force (change base sprite)
		Vector2 idx2 = tileMgr.GetTileIndexAtPosition(installBdBase.position.x - 40*(installBdInfo.refBd.baseSize.x-1), installBdBase.position.y);
		bool b = tileMgr.CheckBuildableAtPosition(idx2.x, idx2.y, installBdInfo.refBd.baseSize.x, installBdInfo.refBd.baseSize.y);
		if(b)
		{
			ChangeBdBaseSprite(installBdBase, true);
		}
		else
		{
			ChangeBdBaseSprite(installBdBase, false);
		}
		
		SetMapMode(MapManager.MapMode.BdInstall);
		
		if(tuto == null && tutoMgr == null)
		{
			isMapTouchActive = true;
		}
		SetMapBlurEffect(false);
		
		// InitSelectedBd clears Selected and the selection fields; from here on the object is
		// reachable only through installBd and installBdInfo.
		InitSelectedBd();
	}
	
	/// <summary>
	/// Commits the pending placement when the footprint fits; otherwise it does nothing and
	/// BdInstall stays active. A new (Placing) object is charged by installBdPriceType, shows an
	/// exp effect, and then builds or starts working. A moved (RePlacing) object calls WorkingBd
	/// and reports a move quest; instant=true only calls WorkingBd. Then quest actions fire, the
	/// footprint is marked and the base is destroyed.
	/// </summary>
	public void InstallBd(bool instant)
	{
		// Left true for new and instant objects and set false for moves; the chained placement at
		// the end needs it true.
		bool isChkShop = true;		// 상점 연속 배치 처리
		
		if(installBdBase != null)
		{
			Vector2 idx = tileMgr.GetTileIndexAtPosition(installBdBase.position.x - 40*(installBdInfo.refBd.baseSize.x-1), installBdBase.position.y);
			bool buildable = tileMgr.CheckBuildableAtPosition(idx.x, idx.y, installBdInfo.refBd.baseSize.x, installBdInfo.refBd.baseSize.y);
			if(buildable)
			{
				tileMgr.DisplayTileMapNet(false);
				
				// building
				if(instant)
				{
					installBdInfo.WorkingBd();
					BuildingManager.Instance.AddBuildingInSet(installBd, true);
				}
				else if(installBdInfo.curBdState == BuildingData.BdState.Placing)
				{
					isChkShop = true;		// 연속처리
					
					if(installBdPriceType == 0)
					{
						UserData.Instance.UserGoldChange(-installBdInfo.refBd.priceGold);
					}
					else if(installBdPriceType == 1)
					{
						UserData.Instance.UserStarChange(-installBdInfo.refBd.priceStar);
					}
					
					if(tuto != null && tutoMgr != null)
					{
						// While a tutorial runs, the exp comes from tutorialBuildBonusExp instead
						// of buildExp.
						mapUIMgr.CreateCollectEffect(installBd.gameObject, Collect.CollectType.Exp, installBdInfo.refBd.tutorialBuildBonusExp);
					}
					else
					{
                        mapUIMgr.CreateCollectEffect(installBd.gameObject, Collect.CollectType.Exp, installBdInfo.refBd.buildExp);
					}
					
					// A buildTime of 0 or less skips construction, and the object starts working
					// at once.
					if(installBdInfo.refBd.buildTime <= 0)
					{
						installBdInfo.WorkingBd();
					}
					else
					{
						installBdInfo.BuildingBd();
					}
					BuildingManager.Instance.AddBuildingInSet(installBd, true);
				}
				// re placing
				else if(installBdInfo.curBdState == BuildingData.BdState.RePlacing)
				{
					isChkShop = false;
					
					installBdInfo.WorkingBd();
					// The second argument of AddBuildingInSet is true for new and instant objects
					// and false for moved ones.
					BuildingManager.Instance.AddBuildingInSet(installBd, false);
					QuestObserver.SendQuestAction(QuestObserver.QuestAction.QA_Bd_Move);
				}
				
				#region Quest Action
				// These quest notifications fire after every successful install, moves included.
				if(installBdInfo.refBd.bdType == "bd")
				{
					if(installBdInfo.refBd.bdNameEng == "farm")
						QuestObserver.SendQuestAction(QuestObserver.QuestAction.QA_Farm_Install);
					else if(installBdInfo.refBd.bdNameEng == "logging")
						QuestObserver.SendQuestAction(QuestObserver.QuestAction.QA_Log_Install);
					else if(installBdInfo.refBd.bdNameEng == "stockfarm")
						QuestObserver.SendQuestAction(QuestObserver.QuestAction.QA_Stock_Install);
					else if(installBdInfo.refBd.bdNameEng == "mine")
						QuestObserver.SendQuestAction(QuestObserver.QuestAction.QA_Mine_Install);
					else if(installBdInfo.refBd.bdNameEng == "medicalcenter")
						QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Medical_Install);
					else if(installBdInfo.refBd.bdNameEng == "herotraining")
						QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_HeroTraining_Install);
					else if(installBdInfo.refBd.bdNameEng == "smelt")
						QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Smelt_Install);
				}
				else if(installBdInfo.refBd.bdType == "deco")
				{
					// Deco (one time quest reward)
					if(installBdInfo.refBd.shopSubCategory == "tree")
					{
						if(installBdInfo.refBd.bdNameEng == "tree_1")
							QuestObserver.SendQuestAction(QuestObserver.QuestAction.QA_Deco_LogTree_Install);
						else if(installBdInfo.refBd.bdNameEng == "tree_2")
							QuestObserver.SendQuestAction(QuestObserver.QuestAction.QA_Deco_FineTree_Install);
						else if(installBdInfo.refBd.bdNameEng == "tree_3")
							QuestObserver.SendQuestAction(QuestObserver.QuestAction.QA_Deco_BambooTree_Install);
						else if(installBdInfo.refBd.bdNameEng == "tree_4")
							QuestObserver.SendQuestAction(QuestObserver.QuestAction.QA_Deco_GinkgoTree_Install);
						else if(installBdInfo.refBd.bdNameEng == "tree_5")
							QuestObserver.SendQuestAction(QuestObserver.QuestAction.QA_Deco_MapleTree_Install);
						else if(installBdInfo.refBd.bdNameEng == "tree_6")
							QuestObserver.SendQuestAction(QuestObserver.QuestAction.QA_Deco_YajaTree_Install);
						else if(installBdInfo.refBd.bdNameEng == "tree_7")
							QuestObserver.SendQuestAction(QuestObserver.QuestAction.QA_Deco_AppleTree_Install);
						else if(installBdInfo.refBd.bdNameEng == "tree_9")
							QuestObserver.SendQuestAction(QuestObserver.QuestAction.QA_Deco_HoyaTree_Install);
						else if(installBdInfo.refBd.bdNameEng == "tree_10")
							QuestObserver.SendQuestAction(QuestObserver.QuestAction.QA_Deco_Rose_Install);
					}
					else if(installBdInfo.refBd.shopSubCategory == "beauty")
					{
						if(installBdInfo.refBd.bdNameEng == "beauty_19")
							QuestObserver.SendQuestAction(QuestObserver.QuestAction.QA_Deco_ClockTower_Install);
						else if(installBdInfo.refBd.bdNameEng == "beauty_21" || installBdInfo.refBd.bdNameEng == "beauty_22")
							QuestObserver.SendQuestAction(QuestObserver.QuestAction.QA_Deco_PisaTower_Install);
						else if(installBdInfo.refBd.bdNameEng == "beauty_9")
							QuestObserver.SendQuestAction(QuestObserver.QuestAction.QA_Deco_LetterBox_Install);
						else if(installBdInfo.refBd.bdNameEng == "beauty_15")
							QuestObserver.SendQuestAction(QuestObserver.QuestAction.QA_Deco_FlowerShop_Install);
						else if(installBdInfo.refBd.bdNameEng == "beauty_16")
							QuestObserver.SendQuestAction(QuestObserver.QuestAction.QA_Deco_RedRoofHouse_Install);
						else if(installBdInfo.refBd.bdNameEng == "beauty_14")
							QuestObserver.SendQuestAction(QuestObserver.QuestAction.QA_Deco_StreetLight_Install);
					}
					else if(installBdInfo.refBd.shopSubCategory == "floor")
					{
						// null
					}
					else if(installBdInfo.refBd.shopSubCategory == "letter")
					{
						// In the letter category, floor_27 to floor_36 count as numbers and every
						// other name counts as an alphabet letter.
						if(installBdInfo.refBd.bdNameEng == "floor_27" || installBdInfo.refBd.bdNameEng == "floor_28" || installBdInfo.refBd.bdNameEng == "floor_29" || installBdInfo.refBd.bdNameEng == "floor_30" || installBdInfo.refBd.bdNameEng == "floor_31" || 
						   installBdInfo.refBd.bdNameEng == "floor_32" || installBdInfo.refBd.bdNameEng == "floor_33" || installBdInfo.refBd.bdNameEng == "floor_34" || installBdInfo.refBd.bdNameEng == "floor_35" || installBdInfo.refBd.bdNameEng == "floor_36")
							QuestObserver.SendQuestAction(QuestObserver.QuestAction.QA_Deco_LetterNumber_Install);
						else
							QuestObserver.SendQuestAction(QuestObserver.QuestAction.QA_Deco_LetterAlphabet_Install);
					}
				}
				#endregion
		
				// !!! 건물 설치시 반드시 체크해 주어야 함. !!!
				tileMgr.ChangeBuildMapValue(idx.x, idx.y, installBdInfo.refBd.baseSize.x, installBdInfo.refBd.baseSize.y, true);
				
				// 실제 bd의 위치값이 float -> int 됨  fix BdInfo
				Vector3 installBdPos = new Vector3(installBd.position.x, installBd.position.y, BuildingManager.Instance.bdSet.transform.position.z + (installBd.position.y/10000));
				// Depth follows y: z = bdSet z + y / 10000, so y 1480 adds 0.148 to the set's z.
				// buildTilePos is taken from this final position, and every later footprint lookup
				// for the object uses it.
				installBd.position = installBdPos;
				installBdInfo.buildTilePos = installBd.position;
				
				installBdInfo.buyPriceType = installBdPriceType;
				
				installBd = null;
				
				if(installBdBase != null)
				{
					DestroyImmediate(installBdBase.gameObject);
					installBdBase = null;
				}
				
				// Chained placement: a decoration bought with gold starts another copy next to
				// this one while the player can still pay priceGold. Otherwise the map returns to
				// Normal directly rather than through SetMapMode, so prevMapMode is updated here
				// by hand.
				if(isChkShop && installBdInfo.refBd.bdType == "deco" && installBdPriceType == 0 && UserData.Instance.getUserGold() >= installBdInfo.refBd.priceGold)
				{
					// Direct
					EnterBdBuildMode(Xmls.Instance.GetBdArrayIndex(installBdInfo.refBd.bdIndex), installBdPriceType, installBdPos.x, installBdPos.y);
				}
				else
				{
					installBdPriceType = 0;	
					
					prevMapMode = curMapMode;
					curMapMode = MapManager.MapMode.Normal;
					
					if(MapUIManager.isEditMode)
						mapUIMgr.SetMapUIMod(MapUIManager.MapUIMod.EditMode);
					else
						mapUIMgr.SetMapUIMod(MapUIManager.MapUIMod.MainMenu);
				
					// initialize
					lastInstallBdPos = new Vector3(-1f, -1f, 0f);
				}
			}
		}
	}
	
	/// <summary>
	/// Abandons the pending placement and does nothing when there is no base. A new object is
	/// destroyed. A moved one calls WorkingBd, its old footprint at the unchanged buildTilePos is
	/// marked again, and it gets back its pre-move position and rotation. The base is then
	/// destroyed and the map returns to Normal.
	/// </summary>
	public void CancelInstallBd()
	{
		if(installBdBase != null)
		{
			tileMgr.DisplayTileMapNet(false);
			
			if(installBdInfo.curBdState == BuildingData.BdState.Placing)
			{
				DestroyImmediate(installBd.gameObject);
				installBd = null;
			}
			else if(installBdInfo.curBdState == BuildingData.BdState.RePlacing)
			{
				installBdInfo.WorkingBd();
				Vector2 idx = tileMgr.GetTileIndexAtPosition(installBdInfo.buildTilePos.x - 40*(installBdInfo.refBd.baseSize.x-1), installBdInfo.buildTilePos.y);
				tileMgr.ChangeBuildMapValue(idx.x, idx.y, installBdInfo.refBd.baseSize.x, installBdInfo.refBd.baseSize.y, true);
				// The object is detached first so it survives when the base is destroyed below.
				installBd.parent = null;
				installBd.position = new Vector3(installBdPosBeforeMove.x, installBdPosBeforeMove.y, installBdPosBeforeMove.z);
				installBdInfo.RotateState = installBdRotated;
				installBd = null;
			}
			
			if(installBdBase != null)
			{
				DestroyImmediate(installBdBase.gameObject);
				installBdBase = null;
			}
			
			SetMapMode(MapManager.MapMode.Normal);
		}
	}
	
	/// <summary>
	/// Spends stars to finish construction. asset is the negated cost, so with 120 stars and a cost
	/// of 15, asset is -15 and 105 remain. The balance change, InstantBuilding and the CMD028 log
	/// with the old, delta and new counts follow in that order.
	/// </summary>
	public void UseStarBuildingBd()
	{
		int oldStarCount = UserData.Instance.getUserStar();
		int asset = -selectedBdInfo.GetInstantBuildStar();
		int newStarCount = oldStarCount + asset;
		UserData.Instance.UserStarChange(asset);
		selectedBdInfo.InstantBuilding();
		NetworkManager.CMD028(AppGlobals.HUB_USER_ID, UserData.Instance.getUserLevel(), (int)UserData.Instance.userExp, NetworkManager.ACT_ID_STARBUILD_COST, NetLog.Init(NetLogId.StarBuildCost), 0, "None", NetworkManager.ASSET_STAR, NetLog.Init(NetLogId.Star), oldStarCount, asset, newStarCount, string.Empty, null, string.Empty, false);
	}
	
	/// <summary>
	/// Frees the selected object's footprint, removes it from BuildingManager and cancels the
	/// selection; nothing is refunded here.
	/// </summary>
	public void CancelBuildingBd()
	{
		Vector2 idx = tileMgr.GetTileIndexAtPosition(selectedBdInfo.buildTilePos.x - 40*(selectedBdInfo.refBd.baseSize.x-1), selectedBdInfo.buildTilePos.y);
		tileMgr.ChangeBuildMapValue(idx.x, idx.y, selectedBdInfo.refBd.baseSize.x, selectedBdInfo.refBd.baseSize.y, false);
		BuildingManager.Instance.RemoveBuildingInSet(selectedBd);
		BdSelectCancel();
	}
	
	/// <summary>
	/// Same sequence as UseStarBuildingBd, using the instant upgrade cost, then InstantBuilding.
	/// </summary>
	public void UseStarUpgradingBd()
	{
        int oldStarCount = UserData.Instance.getUserStar();
        int asset = -selectedBdInfo.GetInstantUpgradeStar();
        int newStarCount = oldStarCount + asset;
        UserData.Instance.UserStarChange(asset);
		selectedBdInfo.InstantBuilding();
		NetworkManager.CMD028(AppGlobals.HUB_USER_ID, UserData.Instance.getUserLevel(), (int)UserData.Instance.userExp, NetworkManager.ACT_ID_STARUPGRADE_COST, NetLog.Init(NetLogId.StarUpgradeCost), 0, "None", NetworkManager.ASSET_STAR, NetLog.Init(NetLogId.Star), oldStarCount, asset, newStarCount, NetworkManager.CODE_DEFALT, null, string.Empty, false);
	}

	/// <summary>
	/// Refunds a tenth of priceGold, truncated, so 1255 gold gives 125. It then frees the footprint
	/// at buildTilePos, removes installBd from the set and destroys any base.
	/// </summary>
	public void SellInstallBd()
	{
		UserData.Instance.UserGoldChange((int)(installBdInfo.refBd.priceGold * 0.1f));		// 10% SALE
		
		Vector2 idx = tileMgr.GetTileIndexAtPosition(installBdInfo.buildTilePos.x - 40*(installBdInfo.refBd.baseSize.x-1), installBdInfo.buildTilePos.y);
		tileMgr.ChangeBuildMapValue(idx.x, idx.y, installBdInfo.refBd.baseSize.x, installBdInfo.refBd.baseSize.y, false);
		BuildingManager.Instance.RemoveBuildingInSet(installBd);
		
		if(installBdBase != null)
		{
			DestroyImmediate(installBdBase.gameObject);
			installBdBase = null;
		}
		installBd = null;
	}
	
	/// <summary>
	/// Same refund and removal for the selected object, followed by a selection cancel.
	/// </summary>
	public void SellSelectedBd()
	{
		UserData.Instance.UserGoldChange((int)(selectedBdInfo.refBd.priceGold * 0.1f));		// 10% SALE
		
		Vector2 idx = tileMgr.GetTileIndexAtPosition(selectedBdInfo.buildTilePos.x - 40*(selectedBdInfo.refBd.baseSize.x-1), selectedBdInfo.buildTilePos.y);
		tileMgr.ChangeBuildMapValue(idx.x, idx.y, selectedBdInfo.refBd.baseSize.x, selectedBdInfo.refBd.baseSize.y, false);
		BuildingManager.Instance.RemoveBuildingInSet(selectedBd);
		BdSelectCancel();
	}
	
	/// <summary>
	/// Same removal as SellSelectedBd, without the refund.
	/// </summary>
	public void StoreSelectedBd()
	{
		Vector2 idx = tileMgr.GetTileIndexAtPosition(selectedBdInfo.buildTilePos.x - 40*(selectedBdInfo.refBd.baseSize.x-1), selectedBdInfo.buildTilePos.y);
		tileMgr.ChangeBuildMapValue(idx.x, idx.y, selectedBdInfo.refBd.baseSize.x, selectedBdInfo.refBd.baseSize.y, false);
		BuildingManager.Instance.RemoveBuildingInSet(selectedBd);
		BdSelectCancel();
	}
	
	/// <summary>
	/// Clears the selection and returns to Normal. If a popupChecker is open, it is destroyed, and
	/// map touch comes back on when no tutorial runs.
	/// </summary>
	public void BdSelectCancel()
	{
		Debug.Log("BdSelectCancel--");
		InitSelectedBd();
		SetMapMode(MapManager.MapMode.Normal);
		if(mapUIMgr.popupChecker != null)
		{
			DestroyImmediate(mapUIMgr.popupChecker.gameObject);
			mapUIMgr.popupChecker = null;
			
			if(tuto == null && tutoMgr == null)
			{
				isMapTouchActive = true;
			}
		}
	}
	
	/// <summary>
	/// Same sequence as UseStarBuildingBd, using the instant make cost, then InstantPlanting.
	/// </summary>
	public void UseStarPlantingBd()
	{
        int oldStarCount = UserData.Instance.getUserStar();
        int asset = -selectedBdInfo.GetInstantMakeStar();
        int newStarCount = oldStarCount + asset;
        UserData.Instance.UserStarChange(asset);
        selectedBdInfo.InstantPlanting();
        NetworkManager.CMD028(AppGlobals.HUB_USER_ID, UserData.Instance.getUserLevel(), (int)UserData.Instance.userExp, NetworkManager.ACT_ID_STARPLANTING_COST, NetLog.Init(NetLogId.StarPlantingCost), 0, "None", NetworkManager.ASSET_STAR, NetLog.Init(NetLogId.Star), oldStarCount, asset, newStarCount, NetworkManager.CODE_DEFALT, null, string.Empty, false);
	}
	
	/// <summary>
	/// Harvests the selected object and plays the harvest sound; when BdBubbleClicked acts on an
	/// unselected object, it harvests without the sound.
	/// </summary>
	public void HarvestPlantingBd()
	{
		selectedBdInfo.HarvestProduct();
		mapUIMgr.PlaySound(MapSound.HARVEST);
	}
	
	public void CancelPlantingBd()
	{
		selectedBdInfo.CancelPlantProduct();
	}

	/// <summary>
	/// Same sequence as UseStarBuildingBd, using the instant reward cost, then InstantReward.
	/// </summary>
	public void UseStarRewardBd()
	{
        int oldStarCount = UserData.Instance.getUserStar();
        int asset = -selectedBdInfo.GetInstantRewardStar();
        int newStarCount = oldStarCount + asset;
        UserData.Instance.UserStarChange(asset);
        selectedBdInfo.InstantReward();
        NetworkManager.CMD028(AppGlobals.HUB_USER_ID, UserData.Instance.getUserLevel(), (int)UserData.Instance.userExp, NetworkManager.ACT_ID_STARREWARDING_COST, NetLog.Init(NetLogId.StarRewardingCost), 0, "None", NetworkManager.ASSET_STAR, NetLog.Init(NetLogId.Star), oldStarCount, asset, newStarCount, NetworkManager.CODE_DEFALT, null, string.Empty, false);
	}
	
	public void HarvestRewardBd()
	{
		selectedBdInfo.RewardProduct();
		mapUIMgr.PlaySound(MapSound.HARVEST);
	}
	
	/// <summary>
	/// Handles a tap on a bubble; the bubble's parent transform is the object. If nothing is
	/// selected, that object becomes the selection. In the player's own town it harvests, collects
	/// a reward or finishes training. It goes through the selection helpers when the bubble belongs
	/// to the selection and acts on the object directly otherwise. During a visit it sends a Care,
	/// Steal or Support social command for the object.
	/// </summary>
	public void BdBubbleClicked(GameObject objBubble)
	{
		Transform bdtr = objBubble.transform.parent;
		
		if(selectedBdInfo == null)
		{
			selectedBd = bdtr;
			selectedBdInfo = selectedBd.GetComponent<BuildingData>();
            selectedBdInfo.Selected = true;
		}
		
		// 방문시 터치 막기
		if(!UserData.Instance.isVisit)
		{
			// selectedBd 유효 && selectedBd == bdtr
			if(selectedBd != null && bdtr.Equals(selectedBd))
			{
				if(selectedBdInfo.refBd.bdWorkType == "make")
				{
					if(selectedBdInfo.harvesting)
					{
						HarvestPlantingBd();
					}
				}
				else if(selectedBdInfo.refBd.bdWorkType == "reward")
				{
					if(selectedBdInfo.rewarding)
					{
						HarvestRewardBd();
					}
				}
				else if(selectedBdInfo.refBd.bdWorkType == "special")
				{
					// An idle special object finishes the first training hero or soldier tied to
					// its bdKey, then clears faceUrl and socialType. A training object that is
					// upgrading or working opens its info instead.
					if(!selectedBdInfo.upgrading && !selectedBdInfo.working)
					{
						if(selectedBdInfo.refBd.bdNameEng == "herotraining")
						{
							for(int i = 0; i < UserData.Instance.myHeroes.Count; i++)
							{
								// 버블트레이닝
								if(UserData.Instance.myHeroes[i].training)
								{
									if(UserData.Instance.myHeroes[i].trainBdKey == selectedBdInfo.bdKey)
									{
										TrainerBdInfo.TrainingComplate(selectedBdInfo, i, true);
										selectedBdInfo.faceUrl = string.Empty;
										selectedBdInfo.socialType = 0;
										break;
									}
								}
							}
						}
						else if(selectedBdInfo.refBd.bdNameEng == "soldiertraining")
						{
							for(int i = 0; i < UserData.Instance.mySoldiers.Count; i++)
							{
								if(UserData.Instance.mySoldiers[i].training)
								{
									if(UserData.Instance.mySoldiers[i].trainBdKey == selectedBdInfo.bdKey)
									{
										TrainerBdInfo.TrainingComplate(selectedBdInfo, i, false);
										selectedBdInfo.faceUrl = string.Empty;
										selectedBdInfo.socialType = 0;
										break;
									}
								}
							}
						}
					}
					else
					{
						// Support
						if(selectedBdInfo.refBd.bdNameEng == "herotraining" || selectedBdInfo.refBd.bdNameEng == "soldiertraining")
						{
							SetSelectedBd(Utility.FindGameObject(bdtr.gameObject, "Bd"));
						}
					}
				}
			}
			else
			{
				// 정보창 닫아둔 상태에서 버블을 바로 클릭할 경우
				BuildingData bd = bdtr.GetComponent<BuildingData>();
				// Same actions on the bubble's own object, without sound and without clearing the
				// social fields.
				if(bd.refBd.bdWorkType == "make")
				{
					if(bd.harvesting)
					{
						bd.HarvestProduct();
					}
				}
				else if(bd.refBd.bdWorkType == "reward")
				{
					if(bd.rewarding)
					{
						bd.RewardProduct();
					}
				}
				else if(bd.refBd.bdWorkType == "special")
				{
					if(!bd.upgrading && !bd.working)
					{
						if(bd.refBd.bdNameEng == "herotraining")
						{
							for(int i = 0; i < UserData.Instance.myHeroes.Count; i++)
							{
								if(UserData.Instance.myHeroes[i].training == true)
								{
									if(UserData.Instance.myHeroes[i].trainBdKey == bd.bdKey)
									{
										TrainerBdInfo.TrainingComplate(bd, i, true);
										break;
									}
								}
							}
						}
						else if(bd.refBd.bdNameEng == "soldiertraining")
						{
							for(int i = 0; i < UserData.Instance.mySoldiers.Count; i++)
							{
								if(UserData.Instance.mySoldiers[i].training == true)
								{
									if(UserData.Instance.mySoldiers[i].trainBdKey == bd.bdKey)
									{
										TrainerBdInfo.TrainingComplate(bd, i, false);
										break;
									}
								}
							}
						}
					}
				}
			}
		}
		else
		{
			Debug.Log("--Test:Visit Mode Blocked!!");
			
			// Care (Visit Mode)
			BuildingData bd = bdtr.GetComponent<BuildingData>();
			// The object is stored as selectedVisitBd, and the visited user is read from
			// friendUsers at selectedVisitUserIdx.
			UserData.Instance.selectedVisitBd = bdtr;
			NetData.UserData vUser = UserData.Instance.friendUsers[UserData.Instance.selectedVisitUserIdx];
			string today = AppGlobals.GetTodayDate();
   			
			if(bd.refBd.bdWorkType == "make")
			{
				if(bd.working == true || bd.harvesting == true)
				{
					Debug.Log("--CARE!!");
					// An object that already has a social type refuses a second command: it shows
					// an alert and locks map touch. PopupAlertBtnClicked turns touch back on when
					// no tutorial runs.
					if(bd.socialType != 0)
					{
						Strings.ShowPopupAlertMsg(gameObject, MsgId.MsgSocialCmdRuned);
						isMapTouchActive = false;		// 방문시 터치 잠금
						return;
					}
					
					// With cureCount above zero, the player's face URL is shown on the object at
					// once, and CMD018 sends the info text "bdKey^faceUrl", the format
					// EnterSaveBdDataMode splits when loading. At zero, an alert shows and touch
					// is locked.
					if(vUser.cureCount > 0)
					{
						int cmdTag = (int)NetData.MsgSocialType.Care;
						string msgTitle = "-";
						BuildingData vBd = UserData.Instance.selectedVisitBd.gameObject.GetComponent<BuildingData>();
						UserData.Instance.selectedVisitBd.gameObject.GetComponent<BuildingData>().faceUrl = AppGlobals.USER_FACE_URL;
						sb.Remove(0, sb.Length);
						string msgInfo = sb.AppendFormat("{0}^{1}", vBd.bdKey, AppGlobals.USER_FACE_URL).ToString();
						NetworkManager.CMD018(cmdTag, UserData.Instance.userName, AppGlobals.USER_CODE, UserData.Instance.selectedVisitUser.userCode, msgTitle, msgInfo, today, AppGlobals.FRIEND_TABLE_ID, "SOCIAL");
					}
					else
					{
						Strings.ShowPopupAlertMsg(gameObject, MsgId.MsgSocialCmdZero);
						isMapTouchActive = false;
					}
				}
			}
			else if(bd.refBd.bdWorkType == "reward")
			{
				if(bd.rewarding)
				{
					Debug.Log("--STEAL!!");
					if(bd.socialType != 0)
					{
						Strings.ShowPopupAlertMsg(gameObject, MsgId.MsgSocialCmdRuned);
						isMapTouchActive = false;		// 방문시 터치 잠금
						return;
					}
					
					// Same flow for Steal, gated by stealCount.
					if(vUser.stealCount > 0)
					{
						int cmdTag = (int)NetData.MsgSocialType.Steal;
						string msgTitle = "-";
						BuildingData vBd = UserData.Instance.selectedVisitBd.gameObject.GetComponent<BuildingData>();
						UserData.Instance.selectedVisitBd.gameObject.GetComponent<BuildingData>().faceUrl = AppGlobals.USER_FACE_URL;
						sb.Remove(0, sb.Length);
						string msgInfo = sb.AppendFormat("{0}^{1}", vBd.bdKey, AppGlobals.USER_FACE_URL).ToString();
						NetworkManager.CMD018(cmdTag, UserData.Instance.userName, AppGlobals.USER_CODE, UserData.Instance.selectedVisitUser.userCode, msgTitle, msgInfo, today, AppGlobals.FRIEND_TABLE_ID, "SOCIAL");
					}
					else
					{
						Strings.ShowPopupAlertMsg(gameObject, MsgId.MsgSocialCmdZero);
						isMapTouchActive = false;
					}
				}
			}
			else if(bd.curBdState == BuildingData.BdState.Working)
			{
				// Support applies only to a Working training object that is working and not
				// showing a result, and is gated by supportCount.
				if(bd.refBd.bdNameEng == "herotraining" || bd.refBd.bdNameEng == "soldiertraining")
				{
					if(bd.mResultAnimation == false && bd.working == true)
					{
						Debug.Log("--SUPPORT!!");
						if(bd.socialType != 0)
						{
							Strings.ShowPopupAlertMsg(gameObject, MsgId.MsgSocialCmdRuned);
							isMapTouchActive = false;		// 방문시 터치 잠금
							return;
						}
						
						if(vUser.supportCount > 0)
						{
							int cmdTag = (int)NetData.MsgSocialType.Support;
							string msgTitle = "-";
							BuildingData vBd = UserData.Instance.selectedVisitBd.gameObject.GetComponent<BuildingData>();
							UserData.Instance.selectedVisitBd.gameObject.GetComponent<BuildingData>().faceUrl = AppGlobals.USER_FACE_URL;
							sb.Remove(0, sb.Length);
							string msgInfo = sb.AppendFormat("{0}^{1}", vBd.bdKey, AppGlobals.USER_FACE_URL).ToString();
							NetworkManager.CMD018(cmdTag, UserData.Instance.userName, AppGlobals.USER_CODE, UserData.Instance.selectedVisitUser.userCode, msgTitle, msgInfo, today, AppGlobals.FRIEND_TABLE_ID, "SOCIAL");
						}
						else
						{
							Strings.ShowPopupAlertMsg(gameObject, MsgId.MsgSocialCmdZero);
							isMapTouchActive = false;
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Clears the Selected flag on the old object, if there is one, and empties all selection
	/// fields.
	/// </summary>
	public void InitSelectedBd()
	{
		if(selectedBd != null)
		{
            selectedBdInfo.Selected = false;
		}
		selectedBd = null;
		selectedBdBase = null;
		selectedBdInfo = null;
	}
	
	/// <summary>
	/// Selects the parent without moving the camera or changing the map mode, which a move start
	/// needs.
	/// </summary>
	public void SetMoveSelectedBd(GameObject selBd)
	{
		if(selectedBd != null)
		{
			selectedBdInfo.Selected = false;
		}
		
		selectedBd = selBd.transform.parent;
		selectedBdInfo = selectedBd.GetComponent<BuildingData>();
		selectedBdInfo.Selected = true;
	}
	
	/// <summary>
	/// Does nothing during a visit. Otherwise it deselects the previous object, tweens the camera
	/// from its current spot to 50 units above the picked child, and selects the child's parent.
	/// The commander opens the profile and plays its sound, leaving the map mode as it was; any
	/// other object enters BdSelect, which opens the info panel.
	/// </summary>
	public void SetSelectedBd(GameObject selBd)
	{
		// 방문시 터치 막기
		if(!UserData.Instance.isVisit)
		{
			if(selectedBd != null)
			{
				selectedBdInfo.Selected = false;
			}
			
			//Map Camera Move (Offset cut tile size)
			TweenPosition tw = mapCamera.gameObject.GetComponent<TweenPosition>();
			// The tween restarts from the live camera position, so selecting during a running
			// tween continues smoothly from where the camera is.
			tw.from = mapCamera.transform.position;
			tw.to = new Vector3(selBd.transform.position.x, selBd.transform.position.y + 50f, mapCamera.transform.position.z);	// for Bd Info
			tw.enabled = true;
			tw.Reset();
			
			selectedBd = selBd.transform.parent;
			selectedBdInfo = selectedBd.GetComponent<BuildingData>();
			selectedBdInfo.Selected = true;
			
			if(selectedBdInfo.refBd.bdNameEng == "commander")
			{
				mapUIMgr.ProfileBtnClicked();
				mapUIMgr.PlaySound(MapSound.BD_COMMAND);
			}
			else
			{
				SetMapMode(MapManager.MapMode.BdSelect);
			}
		}
	}
	
	// 튜토리얼 매니져 -------------------------------------------------------
	public void TutorialStart(int tutoIndex)
	{
		// Starts a tutorial step only when the tutorial is not completed, no tutorial object
		// exists, and the tutorial table has an entry whose no matches tutoIndex. The prefab's
		// TutorialManager receives this object. Steps 1 to 12 then overwrite level, gold, star and
		// exp with fixed values, and other numbers leave them alone.
		if(!UserData.Instance.tutorialCompleted && tuto == null && tutoMgr == null && Xmls.Instance.tutorials != null)
		{
			for(int i = 0; i < Xmls.Instance.tutorials.Length; i++)
			{
				if(Xmls.Instance.tutorials[i].no == tutoIndex)
				{
					UnityEngine.Object tutoPrefab = Utility.GetTownPrefab("Mission/Tutorial");
					GameObject tutoObj = Instantiate(tutoPrefab) as GameObject;
					tuto = tutoObj.transform;
					tutoMgr = tuto.GetComponent<TutorialManager>();
					tutoMgr.StartTutorial(gameObject, tutoIndex);
					
					if(tutoIndex == 1)
					{
						UserData.Instance.setUserLevel(1);
						UserData.Instance.setUserGold(8000, 0);
						UserData.Instance.setUserStar(50, 0);
						UserData.Instance.userExp = 0;
					}
					else if(tutoIndex == 2)
					{
						UserData.Instance.setUserLevel(2);
						UserData.Instance.setUserGold(7500, 0);
						UserData.Instance.setUserStar(51, 0);
						UserData.Instance.userExp = 10;
					}
					else if(tutoIndex == 3)
					{
						UserData.Instance.setUserLevel(2);
						UserData.Instance.setUserGold(7500, 0);
						UserData.Instance.setUserStar(47, 0);
						UserData.Instance.userExp = 16;
					}
					else if(tutoIndex == 4)
					{
						UserData.Instance.setUserLevel(2);
						UserData.Instance.setUserGold(7700, 0);
						UserData.Instance.setUserStar(42, 0);
						UserData.Instance.userExp = 26;
					}
					else if(tutoIndex == 5)
					{
						UserData.Instance.setUserLevel(3);
						UserData.Instance.setUserGold(7103, 0);
						UserData.Instance.setUserStar(42, 0);
						UserData.Instance.userExp = 46;
					}
					else if(tutoIndex == 6)
					{
						UserData.Instance.setUserLevel(4);
						UserData.Instance.setUserGold(5103, 0);
						UserData.Instance.setUserStar(53, 0);
						UserData.Instance.userExp = 2;
					}
					else if(tutoIndex == 7)
					{
						UserData.Instance.setUserLevel(4);
						UserData.Instance.setUserGold(1303, 0);
						UserData.Instance.setUserStar(44, 0);
						UserData.Instance.userExp = 77;
					}
					else if(tutoIndex == 8)
					{
						UserData.Instance.setUserLevel(4);
						UserData.Instance.setUserGold(1553, 0);
						UserData.Instance.setUserStar(44, 0);
						UserData.Instance.userExp = 97;
					}
					else if(tutoIndex == 9)
					{
						UserData.Instance.setUserLevel(4);
						UserData.Instance.setUserGold(1553, 0);
						UserData.Instance.setUserStar(44, 0);
						UserData.Instance.userExp = 97;
					}
					else if(tutoIndex == 10)
					{
						UserData.Instance.setUserLevel(4);
						UserData.Instance.setUserGold(1703, 0);
						UserData.Instance.setUserStar(44, 0);
						UserData.Instance.userExp = 117;
					}
					else if(tutoIndex == 11)
					{
						UserData.Instance.setUserLevel(5);
						UserData.Instance.setUserGold(1964, 0);
						UserData.Instance.setUserStar(44, 0);
						UserData.Instance.userExp = 4;
					}
					else if(tutoIndex == 12)
					{
						UserData.Instance.setUserLevel(5);
						UserData.Instance.setUserGold(1964, 0);
						UserData.Instance.setUserStar(45, 0);
						UserData.Instance.userExp = 4;
					}
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// Locks map touch; later tutorial pages unlock it where they expect a map tap or drag.
	/// </summary>
	private void TutorialStartReceiver()
	{
		isMapTouchActive = false;
	}
	
	/// <summary>
	/// Reacts to the current tutorial number and page. It toggles isMapTouchActive and
	/// buildingDataUpdateBreak, tweens the camera onto the object a page is about, closes menus,
	/// and points the tutorial cursor at a UI element. Cursor positions sum local positions down
	/// each UI hierarchy and add a fixed offset. UI objects are found by name, so renaming one
	/// breaks the page that looks it up.
	/// </summary>
	private void TutorialPageReceiver()
	{
		Debug.Log("TutorialPageReceiver" + " - tutoNo : " + tutoMgr.tutoNo + ", curPage : " + tutoMgr.curPage);
		switch(tutoMgr.tutoNo)
		{
		case 1:
			if(tutoMgr.curPage == 3)
			{
				GameObject mapMainUI = GameObject.Find("Map Main UI");
				GameObject subMenuMain = Utility.FindGameObject(mapMainUI, "SubMenuRoot");
				GameObject btnTown = Utility.FindGameObject(subMenuMain, "BtnVillage");
				// x adds the submenu root's x to the button's x, while y uses the button's own y
				// plus the offset.
				tutoMgr.SetCursorPos(new Vector2(subMenuMain.transform.localPosition.x + btnTown.transform.localPosition.x, btnTown.transform.localPosition.y + 70));
			}
			else if(tutoMgr.curPage == 4)
			{
				GameObject mapMainUI = GameObject.Find("Map Main UI");
				GameObject subMenuMain = Utility.FindGameObject(mapMainUI, "SubMenuRoot");
				GameObject btnBuild = Utility.FindGameObject(subMenuMain, "BtnBuild");
				tutoMgr.SetCursorPos(new Vector2(subMenuMain.transform.localPosition.x + btnBuild.transform.localPosition.x, btnBuild.transform.localPosition.y + 90));
			}
			else if(tutoMgr.curPage == 5)
			{
				GameObject shopPanel = GameObject.Find("ShopMenu");
				GameObject shopPanelBd = Utility.FindGameObject(shopPanel, "ShopMenuBd(Clone)");
				GameObject farmCard = Utility.FindGameObject(shopPanelBd, "1");
				tutoMgr.SetCursorPos(new Vector2(30f, farmCard.transform.localPosition.y));
				
				UIDraggablePanel scrollDragPanel = Utility.FindGameObject(shopPanelBd, "ShopMenuBdScroll(Clone)").GetComponent<UIDraggablePanel>();
				// Zeroing the draggable panel's scale stops drag scrolling, so the card under the
				// cursor stays in place.
				scrollDragPanel.scale = new Vector3(0f, 0f, 0f);
			}
			else if(tutoMgr.curPage == 6)
			{
				isMapTouchActive = true;
			}
			break;
		case 2:
			// Tutorial 2 sets buildingDataUpdateBreak on every page before any page check.
			buildingDataUpdateBreak = true;
			if(tutoMgr.curPage == 2)
			{
				isMapTouchActive = true;
				GameObject bdsRoot = Utility.FindGameObject(GameObject.Find("BD Set"), "Bds");
				// Collects the objects named bd under the Bds root and tweens the camera to the
				// first one whose bdNameEng is farm; the loop stops there.
				GameObject[] bds = Utility.FindGameObjects(bdsRoot, "bd");
				foreach(GameObject bd in bds)
				{
					BuildingData bdData = bd.GetComponent<BuildingData>();
					if(bdData.refBd.bdNameEng == "farm")
					{
						//Map Camera Move
						TweenPosition tw = mapCamera.gameObject.GetComponent<TweenPosition>();
						tw.from = mapCamera.transform.position;
						tw.to = new Vector3(bd.transform.position.x, bd.transform.position.y, mapCamera.transform.position.z);
						tw.enabled = true;
						tw.Reset();
						tutoMgr.SetCursorPos(new Vector2(0f, 40f+71f));
						break;
					}
				}
			}
			else if(tutoMgr.curPage == 3)
			{
				GameObject mapMainUI = GameObject.Find("Map Main UI");
				GameObject bdInfoPanel = Utility.FindGameObject(mapMainUI, "BdInfoPanel");
				GameObject bdMakingCtrlPanel = Utility.FindGameObject(bdInfoPanel, "BdConstructingCtrlPanel");
				GameObject bdMakingCtrlPanelFinishBtn = Utility.FindGameObject(bdMakingCtrlPanel, "BtnFinishNow");
				float posX = bdInfoPanel.transform.localPosition.x + bdMakingCtrlPanel.transform.localPosition.x + bdMakingCtrlPanelFinishBtn.transform.localPosition.x;
				float posY = bdInfoPanel.transform.localPosition.y + bdMakingCtrlPanel.transform.localPosition.y + bdMakingCtrlPanelFinishBtn.transform.localPosition.y;
				tutoMgr.SetCursorPos(new Vector2(posX, posY + 70));
			}
			else if(tutoMgr.curPage == 4)
			{
				GameObject commonPopup = GameObject.Find("PopupSelect(Clone)");
				GameObject btnOk = Utility.FindGameObject(commonPopup, "BtnOk");
				tutoMgr.SetCursorPos(new Vector2(btnOk.transform.localPosition.x, btnOk.transform.localPosition.y + 70));
			}
			break;
		case 3:
			if(tutoMgr.curPage == 3 || tutoMgr.curPage == 6)
			{
				buildingDataUpdateBreak = true;
				isMapTouchActive = true;
				GameObject bdsRoot = Utility.FindGameObject(GameObject.Find("BD Set"), "Bds");
				GameObject[] bds = Utility.FindGameObjects(bdsRoot, "bd");
				foreach(GameObject bd in bds)
				{
					BuildingData bdData = bd.GetComponent<BuildingData>();
					if(bdData.refBd.bdNameEng == "farm")
					{
						//Map Camera Move
						TweenPosition tw = mapCamera.gameObject.GetComponent<TweenPosition>();
						tw.from = mapCamera.transform.position;
						tw.to = new Vector3(bd.transform.position.x, bd.transform.position.y, mapCamera.transform.position.z);
						tw.enabled = true;
						tw.Reset();
						tutoMgr.SetCursorPos(new Vector2(0f, 40f+71f));
						break;
					}
				}
			}		
			else if(tutoMgr.curPage == 4)
			{
				buildingDataUpdateBreak = true;
				GameObject productInfo = GameObject.Find("ProductPopup");
				GameObject contentPanel = Utility.FindGameObject(productInfo, "ContentPanel");
				GameObject grid = Utility.FindGameObject(contentPanel, "UIGrid");
				GameObject wheat = Utility.FindGameObject(grid, "0");
				float posX = grid.transform.localPosition.x + wheat.transform.localPosition.x;
				float posY = grid.transform.localPosition.y + wheat.transform.localPosition.y;
				tutoMgr.SetCursorPos(new Vector2(posX , posY + 100));
				
				UIDraggablePanel scrollDragPanel = Utility.FindGameObject(contentPanel, "ScrollPanel").GetComponent<UIDraggablePanel>();
				scrollDragPanel.scale = new Vector3(0f, 0f, 0f);
			}
			else if(tutoMgr.curPage == 5)
			{
				buildingDataUpdateBreak = true;
			}
			else if(tutoMgr.curPage == 7)
			{
				buildingDataUpdateBreak = true;
				
				GameObject mapMainUI = GameObject.Find("Map Main UI");
				GameObject bdInfoPanel = Utility.FindGameObject(mapMainUI, "BdInfoPanel");
				GameObject bdMakingCtrlPanel = Utility.FindGameObject(bdInfoPanel, "BdMakingCtrlPanel");
				GameObject bdMakingCtrlPanelFinishBtn = Utility.FindGameObject(bdMakingCtrlPanel, "BtnFinishNow");
				float posX = bdInfoPanel.transform.localPosition.x + bdMakingCtrlPanel.transform.localPosition.x + bdMakingCtrlPanelFinishBtn.transform.localPosition.x;
				float posY = bdInfoPanel.transform.localPosition.y + bdMakingCtrlPanel.transform.localPosition.y + bdMakingCtrlPanelFinishBtn.transform.localPosition.y;
				tutoMgr.SetCursorPos(new Vector2(posX, posY + 70));
			}
			else if(tutoMgr.curPage == 8)
			{
				buildingDataUpdateBreak = true;
				
				GameObject commonPopup = GameObject.Find("PopupSelect(Clone)");
				GameObject btnOk = Utility.FindGameObject(commonPopup, "BtnOk");
				tutoMgr.SetCursorPos(new Vector2(btnOk.transform.localPosition.x, btnOk.transform.localPosition.y + 70));
			}
			break;
		case 4:
			if(tutoMgr.curPage == 1)
			{
				// for map collect fix - 아이템보유량 초과시 상호작용 실패 발생
				isMapTouchActive = true;
				GameObject bdsRoot = Utility.FindGameObject(GameObject.Find("BD Set"), "Bds");
				GameObject[] bds = Utility.FindGameObjects(bdsRoot, "bd");
				foreach(GameObject bd in bds)
				{
					BuildingData bdData = bd.GetComponent<BuildingData>();
					if(bdData.refBd.bdNameEng == "farm")
					{
						//Map Camera Move
						TweenPosition tw = mapCamera.gameObject.GetComponent<TweenPosition>();
						tw.from = mapCamera.transform.position;
						tw.to = new Vector3(bd.transform.position.x, bd.transform.position.y, mapCamera.transform.position.z);
						tw.enabled = true;
						tw.Reset();
						tutoMgr.SetCursorPos(new Vector2(0f, 60f+71f));
						break;
					}
				}
			}
			else if(tutoMgr.curPage == 2)
			{
				// Page 2 releases buildingDataUpdateBreak and locks map touch until a later page
				// turns it back on.
				buildingDataUpdateBreak = false;
				isMapTouchActive = false;
			}
			else if(tutoMgr.curPage == 4)
			{
				buildingDataUpdateBreak = false;
				
				GameObject mapMainUI = GameObject.Find("Map Main UI");
				GameObject anchorLeft = Utility.FindGameObject(mapMainUI, "AnchorLeft");
				GameObject btnEditMode = Utility.FindGameObject(anchorLeft, "BtnHammer");
				float posX = anchorLeft.transform.localPosition.x + btnEditMode.transform.localPosition.x;
				float posY = anchorLeft.transform.localPosition.y + btnEditMode.transform.localPosition.y;
				tutoMgr.SetCursorPos(new Vector2(posX + 60, posY));
			}
			else if(tutoMgr.curPage == 5)
			{
				buildingDataUpdateBreak = false;
				
				GameObject mapMainUI = GameObject.Find("Map Main UI");
				GameObject anchorLeft = Utility.FindGameObject(mapMainUI, "AnchorLeft");
				GameObject multyMakePanel = Utility.FindGameObject(anchorLeft, "MultyMakePanel");			// fix QuestHelp panel
				GameObject makeSelectPanel = Utility.FindGameObject(multyMakePanel, "MakeSelectPanel");		// fix QuestHelp panel
				GameObject btnSelect = Utility.FindGameObject(makeSelectPanel, "BtnSelected");				// fix QuestHelp panel
				float posX = anchorLeft.transform.localPosition.x + multyMakePanel.transform.localPosition.x + makeSelectPanel.transform.localPosition.x + btnSelect.transform.localPosition.x;
				float posY = anchorLeft.transform.localPosition.y + multyMakePanel.transform.localPosition.y + makeSelectPanel.transform.localPosition.y + btnSelect.transform.localPosition.y;
				tutoMgr.SetCursorPos(new Vector2(posX, posY - 200));
			}
			else if(tutoMgr.curPage == 6)
			{
				buildingDataUpdateBreak = false;
				
				GameObject productInfo = GameObject.Find("ProductPopup");
				GameObject contentPanel = Utility.FindGameObject(productInfo, "ContentPanel");
				GameObject grid = Utility.FindGameObject(contentPanel, "UIGrid");
				GameObject wheat = Utility.FindGameObject(grid, "0");
				float posX = grid.transform.localPosition.x + wheat.transform.localPosition.x;
				float posY = grid.transform.localPosition.y + wheat.transform.localPosition.y;
				tutoMgr.SetCursorPos(new Vector2(posX , posY + 100));
				
				UIDraggablePanel scrollDragPanel = Utility.FindGameObject(contentPanel, "ScrollPanel").GetComponent<UIDraggablePanel>();
				scrollDragPanel.scale = new Vector3(0f, 0f, 0f);
			}
			else if(tutoMgr.curPage == 8)
			{
				buildingDataUpdateBreak = true;
				isMapTouchActive = true;
				GameObject bdsRoot = Utility.FindGameObject(GameObject.Find("BD Set"), "Bds");
				GameObject[] bds = Utility.FindGameObjects(bdsRoot, "bd");
				foreach(GameObject bd in bds)
				{
					BuildingData bdData = bd.GetComponent<BuildingData>();
					if(bdData.refBd.bdNameEng == "farm")
					{
						//Map Camera Move
						TweenPosition tw = mapCamera.gameObject.GetComponent<TweenPosition>();
						tw.from = mapCamera.transform.position;
						tw.to = new Vector3(bd.transform.position.x, bd.transform.position.y, mapCamera.transform.position.z);
						tw.enabled = true;
						tw.Reset();
						tutoMgr.SetCursorPos(new Vector2(0f, 40f+71f));
						break;
					}
				}
			}		
			else if(tutoMgr.curPage == 9)
			{
				buildingDataUpdateBreak = true;
				
				GameObject mapMainUI = GameObject.Find("Map Main UI");
				GameObject bdInfoPanel = Utility.FindGameObject(mapMainUI, "BdInfoPanel");
				GameObject bdMakingCtrlPanel = Utility.FindGameObject(bdInfoPanel, "BdMakingCtrlPanel");
				GameObject bdMakingCtrlPanelFinishBtn = Utility.FindGameObject(bdMakingCtrlPanel, "BtnFinishNow");
				float posX = bdInfoPanel.transform.localPosition.x + bdMakingCtrlPanel.transform.localPosition.x + bdMakingCtrlPanelFinishBtn.transform.localPosition.x;
				float posY = bdInfoPanel.transform.localPosition.y + bdMakingCtrlPanel.transform.localPosition.y + bdMakingCtrlPanelFinishBtn.transform.localPosition.y;
				tutoMgr.SetCursorPos(new Vector2(posX, posY + 70));
			}
			else if(tutoMgr.curPage == 10)
			{
				buildingDataUpdateBreak = true;
				
				GameObject commonPopup = GameObject.Find("PopupSelect(Clone)");
				GameObject btnOk = Utility.FindGameObject(commonPopup, "BtnOk");
				tutoMgr.SetCursorPos(new Vector2(btnOk.transform.localPosition.x, btnOk.transform.localPosition.y + 70));
			}
			else if(tutoMgr.curPage == 11)
			{
				buildingDataUpdateBreak = false;
			}
			else if(tutoMgr.curPage == 12)
			{
				buildingDataUpdateBreak = true;
				
				GameObject mapMainUI = GameObject.Find("Map Main UI");
				GameObject anchorLeft = Utility.FindGameObject(mapMainUI, "AnchorLeft");
				GameObject btnEditMode = Utility.FindGameObject(anchorLeft, "BtnHammer");
				float posX = anchorLeft.transform.localPosition.x + btnEditMode.transform.localPosition.x;
				float posY = anchorLeft.transform.localPosition.y + btnEditMode.transform.localPosition.y;
				tutoMgr.SetCursorPos(new Vector2(posX + 60, posY));
			}
			else if(tutoMgr.curPage == 13)
			{
				buildingDataUpdateBreak = true;
				
				GameObject mapMainUI = GameObject.Find("Map Main UI");
				GameObject anchorLeft = Utility.FindGameObject(mapMainUI, "AnchorLeft");
				GameObject multyMakePanel = Utility.FindGameObject(anchorLeft, "MultyMakePanel");
				GameObject harvestPanel = Utility.FindGameObject(multyMakePanel, "HarvestPanel");
				GameObject btnSelect = Utility.FindGameObject(harvestPanel, "BtnSelected");
				float posX = anchorLeft.transform.localPosition.x + multyMakePanel.transform.localPosition.x + harvestPanel.transform.localPosition.x + btnSelect.transform.localPosition.x;
				float posY = anchorLeft.transform.localPosition.y + multyMakePanel.transform.localPosition.y + harvestPanel.transform.localPosition.y + btnSelect.transform.localPosition.y;
				tutoMgr.SetCursorPos(new Vector2(posX, posY - 200));
			}
			else if(tutoMgr.curPage == 18)
			{
				GameObject mapMainUI = GameObject.Find("Map Main UI");
				GameObject subMenuMain = Utility.FindGameObject(mapMainUI, "SubMenuRoot");
				GameObject btnTown = Utility.FindGameObject(subMenuMain, "BtnVillage");
				tutoMgr.SetCursorPos(new Vector2(subMenuMain.transform.localPosition.x + btnTown.transform.localPosition.x, btnTown.transform.localPosition.y + 70));
			}
			else if(tutoMgr.curPage == 19)
			{
				GameObject mapMainUI = GameObject.Find("Map Main UI");
				GameObject subMenuMain = Utility.FindGameObject(mapMainUI, "SubMenuRoot");
				GameObject btnBuild = Utility.FindGameObject(subMenuMain, "BtnBuild");
				tutoMgr.SetCursorPos(new Vector2(subMenuMain.transform.localPosition.x + btnBuild.transform.localPosition.x, btnBuild.transform.localPosition.y + 90));
			}
			else if(tutoMgr.curPage == 20)
			{
				GameObject shopPanel = GameObject.Find("ShopMenu");
				GameObject shopPanelBd = Utility.FindGameObject(shopPanel, "ShopMenuBd(Clone)");
				GameObject farmCard = Utility.FindGameObject(shopPanelBd, "2");
				tutoMgr.SetCursorPos(new Vector2(200f, farmCard.transform.localPosition.y));
				
				UIDraggablePanel scrollDragPanel = Utility.FindGameObject(shopPanelBd, "ShopMenuBdScroll(Clone)").GetComponent<UIDraggablePanel>();
				scrollDragPanel.scale = new Vector3(0f, 0f, 0f);
			}
			else if(tutoMgr.curPage == 21)
			{
				isMapTouchActive = true;
			}
			break;
		case 5:
			if(tutoMgr.curPage == 0)
			{
				buildingDataUpdateBreak = true;
			}
			else if(tutoMgr.curPage == 1)
			{
				buildingDataUpdateBreak = true;
				isMapTouchActive = true;
				GameObject bdsRoot = Utility.FindGameObject(GameObject.Find("BD Set"), "Bds");
				GameObject[] bds = Utility.FindGameObjects(bdsRoot, "bd");
				foreach(GameObject bd in bds)
				{
					BuildingData bdData = bd.GetComponent<BuildingData>();
					if(bdData.refBd.bdNameEng == "dungeon")
					{
						//Map Camera Move
						TweenPosition tw = mapCamera.gameObject.GetComponent<TweenPosition>();
						tw.from = mapCamera.transform.position;
						tw.to = new Vector3(bd.transform.position.x, bd.transform.position.y, mapCamera.transform.position.z);
						tw.enabled = true;
						tw.Reset();
						tutoMgr.SetCursorPos(new Vector2(0f, 40f+91f));
						break;
					}
				}
			}
			else if(tutoMgr.curPage == 2)
			{
				buildingDataUpdateBreak = true;
				
				GameObject mapMainUI = GameObject.Find("Map Main UI");
				GameObject bdInfoPanel = Utility.FindGameObject(mapMainUI, "BdInfoPanel");
				GameObject bdMakingCtrlPanel = Utility.FindGameObject(bdInfoPanel, "BdConstructingCtrlPanel");
				GameObject bdMakingCtrlPanelFinishBtn = Utility.FindGameObject(bdMakingCtrlPanel, "BtnFinishNow");
				float posX = bdInfoPanel.transform.localPosition.x + bdMakingCtrlPanel.transform.localPosition.x + bdMakingCtrlPanelFinishBtn.transform.localPosition.x;
				float posY = bdInfoPanel.transform.localPosition.y + bdMakingCtrlPanel.transform.localPosition.y + bdMakingCtrlPanelFinishBtn.transform.localPosition.y;
				tutoMgr.SetCursorPos(new Vector2(posX, posY + 70));
			}
			else if(tutoMgr.curPage == 3)
			{
				buildingDataUpdateBreak = true;
				
				GameObject commonPopup = GameObject.Find("PopupSelect(Clone)");
				GameObject btnOk = Utility.FindGameObject(commonPopup, "BtnOk");
				tutoMgr.SetCursorPos(new Vector2(btnOk.transform.localPosition.x, btnOk.transform.localPosition.y + 70));
			}
			else if(tutoMgr.curPage == 4)
			{
				buildingDataUpdateBreak = false;
				isMapTouchActive = false;
			}
			else if(tutoMgr.curPage == 8)
			{
				GameObject mapMainUI = GameObject.Find("Map Main UI");
				GameObject subMenuMain = Utility.FindGameObject(mapMainUI, "SubMenuRoot");
				GameObject btnHero = Utility.FindGameObject(subMenuMain, "BtnHero");
				tutoMgr.SetCursorPos(new Vector2(subMenuMain.transform.localPosition.x + btnHero.transform.localPosition.x, btnHero.transform.localPosition.y + 70));
			}
			else if(tutoMgr.curPage == 9)
			{
				GameObject mapMainUI = GameObject.Find("Map Main UI");
				GameObject subMenuMain = Utility.FindGameObject(mapMainUI, "SubMenuRoot");
				GameObject btnScout = Utility.FindGameObject(subMenuMain, "BtnScout");
				tutoMgr.SetCursorPos(new Vector2(subMenuMain.transform.localPosition.x + btnScout.transform.localPosition.x + 91f, btnScout.transform.localPosition.y + 90));
			}
			else if(tutoMgr.curPage == 10 || tutoMgr.curPage == 13 || tutoMgr.curPage == 16 || tutoMgr.curPage == 19)
			{
				// Pages 10, 13, 16 and 19 point at the first scout card, and pages 11, 14, 17 and
				// 20 at the OK button of the select popup.
				GameObject shopPanel = GameObject.Find("ShopMenu");
				GameObject shopPanelScout = Utility.FindGameObject(shopPanel, "ShopMenuScout(Clone)");
				GameObject bg = Utility.FindGameObject(shopPanelScout, "BasePanel");
				GameObject barbarianCard = Utility.FindGameObject(bg, "Card0");
				tutoMgr.SetCursorPos(new Vector2(-120f, barbarianCard.transform.localPosition.y));
			}
			else if(tutoMgr.curPage == 11 || tutoMgr.curPage == 14 || tutoMgr.curPage == 17 || tutoMgr.curPage == 20)
			{
				GameObject commonPopup = GameObject.Find("PopupSelect(Clone)");
				GameObject btnOk = Utility.FindGameObject(commonPopup, "BtnOk");
				tutoMgr.SetCursorPos(new Vector2(btnOk.transform.localPosition.x, btnOk.transform.localPosition.y + 70));
			}
			break;
		case 6:
			if(tutoMgr.curPage == 0)
			{
				// Page 0 of tutorial 6 closes the shop menu if it is open.
				GameObject shopPanel = GameObject.Find("ShopMenu");
				if(shopPanel != null)
				{
					shopPanel.GetComponent<ShopMenuManager>().CloseClicked();
				}
			}
			else if(tutoMgr.curPage == 3)
			{
				GameObject mapMainUI = GameObject.Find("Map Main UI");
				GameObject subMenuMain = Utility.FindGameObject(mapMainUI, "SubMenuRoot");
				GameObject btnTown = Utility.FindGameObject(subMenuMain, "BtnVillage");
				tutoMgr.SetCursorPos(new Vector2(subMenuMain.transform.localPosition.x + btnTown.transform.localPosition.x, btnTown.transform.localPosition.y + 70));
			}
			else if(tutoMgr.curPage == 4)
			{
				GameObject mapMainUI = GameObject.Find("Map Main UI");
				GameObject subMenuMain = Utility.FindGameObject(mapMainUI, "SubMenuRoot");
				GameObject btnBuild = Utility.FindGameObject(subMenuMain, "BtnBuild");
				tutoMgr.SetCursorPos(new Vector2(subMenuMain.transform.localPosition.x + btnBuild.transform.localPosition.x, btnBuild.transform.localPosition.y + 90));
			}
			else if(tutoMgr.curPage == 5)
			{
				GameObject shopPanel = GameObject.Find("ShopMenu");
				GameObject shopPanelBd = Utility.FindGameObject(shopPanel, "ShopMenuBd(Clone)");
				GameObject barrackCard = Utility.FindGameObject(shopPanelBd, "3");
				tutoMgr.SetCursorPos(new Vector2(150f, barrackCard.transform.localPosition.y));
				
				UIDraggablePanel scrollDragPanel = Utility.FindGameObject(shopPanelBd, "ShopMenuBdScroll(Clone)").GetComponent<UIDraggablePanel>();
				scrollDragPanel.scale = new Vector3(0f, 0f, 0f);
			}
			else if(tutoMgr.curPage == 6)
			{
				isMapTouchActive = true;
			}
			else if(tutoMgr.curPage == 7)
			{
				buildingDataUpdateBreak = true;
				isMapTouchActive = false;
			}
			else if(tutoMgr.curPage == 8)
			{
				buildingDataUpdateBreak = true;
				isMapTouchActive = true;
				GameObject bdsRoot = Utility.FindGameObject(GameObject.Find("BD Set"), "Bds");
				GameObject[] bds = Utility.FindGameObjects(bdsRoot, "bd");
				foreach(GameObject bd in bds)
				{
					BuildingData bdData = bd.GetComponent<BuildingData>();
					if(bdData.refBd.bdNameEng == "soldiertraining")
					{
						//Map Camera Move
						TweenPosition tw = mapCamera.gameObject.GetComponent<TweenPosition>();
						tw.from = mapCamera.transform.position;
						tw.to = new Vector3(bd.transform.position.x, bd.transform.position.y, mapCamera.transform.position.z);
						tw.enabled = true;
						tw.Reset();
						tutoMgr.SetCursorPos(new Vector2(0f, 40f+71f));
						break;
					}
				}
			}
			else if(tutoMgr.curPage == 9)
			{
				isMapTouchActive = false;
				
				GameObject mapMainUI = GameObject.Find("Map Main UI");
				GameObject bdInfoPanel = Utility.FindGameObject(mapMainUI, "BdInfoPanel");
				GameObject bdMakingCtrlPanel = Utility.FindGameObject(bdInfoPanel, "BdConstructingCtrlPanel");
				GameObject bdMakingCtrlPanelFinishBtn = Utility.FindGameObject(bdMakingCtrlPanel, "BtnFinishNow");
				float posX = bdInfoPanel.transform.localPosition.x + bdMakingCtrlPanel.transform.localPosition.x + bdMakingCtrlPanelFinishBtn.transform.localPosition.x;
				float posY = bdInfoPanel.transform.localPosition.y + bdMakingCtrlPanel.transform.localPosition.y + bdMakingCtrlPanelFinishBtn.transform.localPosition.y;
				tutoMgr.SetCursorPos(new Vector2(posX, posY + 70));
			}
			else if(tutoMgr.curPage == 10)
			{
				GameObject commonPopup = GameObject.Find("PopupSelect(Clone)");
				GameObject btnOk = Utility.FindGameObject(commonPopup, "BtnOk");
				tutoMgr.SetCursorPos(new Vector2(btnOk.transform.localPosition.x, btnOk.transform.localPosition.y + 70));
			}
			else if(tutoMgr.curPage >= 11 && tutoMgr.curPage < 13)
			{
				// Pages 11 and 12 only release buildingDataUpdateBreak.
				buildingDataUpdateBreak = false;
			}
			else if(tutoMgr.curPage == 14)
			{
				GameObject mapMainUI = GameObject.Find("Map Main UI");
				GameObject subMenuMain = Utility.FindGameObject(mapMainUI, "SubMenuRoot");
				GameObject btnHero = Utility.FindGameObject(subMenuMain, "BtnHero");
				tutoMgr.SetCursorPos(new Vector2(subMenuMain.transform.localPosition.x + btnHero.transform.localPosition.x, btnHero.transform.localPosition.y + 70));
			}
			else if(tutoMgr.curPage == 15)
			{
				GameObject mapMainUI = GameObject.Find("Map Main UI");
				GameObject subMenuMain = Utility.FindGameObject(mapMainUI, "SubMenuRoot");
				GameObject btnSoldier = Utility.FindGameObject(subMenuMain, "BtnSoldier");
				tutoMgr.SetCursorPos(new Vector2(subMenuMain.transform.localPosition.x + btnSoldier.transform.localPosition.x + 111f, btnSoldier.transform.localPosition.y + 90));
			}
			else if(tutoMgr.curPage == 16)
			{
				GameObject unitMenu = Utility.FindGameObject(GameObject.Find("UnitMenu"), "Soldier0");
				tutoMgr.SetCursorPos(new Vector2(-195f, unitMenu.transform.localPosition.y));
			}
			else if(tutoMgr.curPage == 17)
			{
				GameObject commonPopup = GameObject.Find("PopupSelect(Clone)");
				GameObject btnOk = Utility.FindGameObject(commonPopup, "BtnOk");
				tutoMgr.SetCursorPos(new Vector2(btnOk.transform.localPosition.x, btnOk.transform.localPosition.y + 70));
			}
			break;
		case 7:
			if(tutoMgr.curPage == 0)
			{
				GameObject unitMenu = GameObject.Find("UnitMenu");
				if(unitMenu != null)
				{
					unitMenu.GetComponent<UnitMenuManager>().MenuCloseClicked();
				}
			}
			else if(tutoMgr.curPage == 1)
			{
				isMapTouchActive = true;
				GameObject bdsRoot = Utility.FindGameObject(GameObject.Find("BD Set"), "Bds");
				GameObject[] bds = Utility.FindGameObjects(bdsRoot, "bd");
				foreach(GameObject bd in bds)
				{
					BuildingData bdData = bd.GetComponent<BuildingData>();
					if(bdData.refBd.bdNameEng == "dungeon")
					{
						//Map Camera Move
						TweenPosition tw = mapCamera.gameObject.GetComponent<TweenPosition>();
						tw.from = mapCamera.transform.position;
						tw.to = new Vector3(bd.transform.position.x, bd.transform.position.y, mapCamera.transform.position.z);
						tw.enabled = true;
						tw.Reset();
						
						tutoMgr.SetCursorPos(new Vector2(0f, 40f+91f));
						break;
					}
				}
			}
			else if(tutoMgr.curPage == 3)
			{
				GameObject battleMenu = Utility.FindGameObject(GameObject.Find("BattleMenu"), "MyHeroRoot");
				GameObject myHero1 = Utility.FindGameObject(battleMenu, "Slot1");
				GameObject myHero1Bg = Utility.FindGameObject(myHero1, "SlotBg");
				tutoMgr.SetCursorPos(new Vector2(-168f, myHero1Bg.transform.localPosition.y + 70));
			}
			else if(tutoMgr.curPage == 4)
			{
				GameObject battleMenu = Utility.FindGameObject(GameObject.Find("BattleMenu"), "BattleMenuSetting(Clone)");
				GameObject leftBox = Utility.FindGameObject(battleMenu, "LeftRoot");
				GameObject unitInfoPanel1st = Utility.FindGameObject(leftBox, "UnitInfoPanel1st");
				GameObject unitSpr1st = Utility.FindGameObject(unitInfoPanel1st, "Spr1st");
				tutoMgr.SetCursorPos(new Vector2(0f, 65f));
			}
			else if(tutoMgr.curPage == 5)
			{
				GameObject unitMenu = Utility.FindGameObject(GameObject.Find("BattleMenu"), "UnitMenuHero(Clone)");
				GameObject unit0 = Utility.FindGameObject(unitMenu, "0");
				tutoMgr.SetCursorPos(new Vector2(-170f, 26f));
				
				UIDraggablePanel scrollDragPanel = Utility.FindGameObject(unitMenu, "ScrollPanel").GetComponent<UIDraggablePanel>();
				scrollDragPanel.scale = new Vector3(0f, 0f, 0f);
			}
			else if(tutoMgr.curPage == 6)
			{
				GameObject battleMenu = Utility.FindGameObject(GameObject.Find("BattleMenu"), "BattleMenuSetting(Clone)");
				GameObject leftBox = Utility.FindGameObject(battleMenu, "LeftRoot");
				GameObject unitInfoPanel2nd = Utility.FindGameObject(leftBox, "UnitInfoPanel2nd");
				GameObject btnBox = Utility.FindGameObject(unitInfoPanel2nd, "btnBox");
				tutoMgr.SetCursorPos(new Vector2(-112f, 65f));
			}			
			else if(tutoMgr.curPage == 7)
			{
				GameObject unitMenu = Utility.FindGameObject(GameObject.Find("BattleMenu"), "UnitMenuHero(Clone)");
				GameObject unit0 = Utility.FindGameObject(unitMenu, "1");				
				tutoMgr.SetCursorPos(new Vector2(-35f, 26f));
				
				UIDraggablePanel scrollDragPanel = Utility.FindGameObject(unitMenu, "ScrollPanel").GetComponent<UIDraggablePanel>();
				scrollDragPanel.scale = new Vector3(0f, 0f, 0f);
			}
			else if(tutoMgr.curPage == 8)
			{
				GameObject battleMenu = Utility.FindGameObject(GameObject.Find("BattleMenu"), "BattleMenuSetting(Clone)");
				GameObject leftBox = Utility.FindGameObject(battleMenu, "LeftRoot");
				GameObject unitInfoPanel3rd = Utility.FindGameObject(leftBox, "UnitInfoPanel3rd");
				GameObject btnBox = Utility.FindGameObject(unitInfoPanel3rd, "btnBox");
				tutoMgr.SetCursorPos(new Vector2(-224f, 65f));
			}
			else if(tutoMgr.curPage == 9)
			{
				GameObject unitMenu = Utility.FindGameObject(GameObject.Find("BattleMenu"), "UnitMenuHero(Clone)");
				GameObject unit0 = Utility.FindGameObject(unitMenu, "2");				
				tutoMgr.SetCursorPos(new Vector2(102f, 26f));
				
				UIDraggablePanel scrollDragPanel = Utility.FindGameObject(unitMenu, "ScrollPanel").GetComponent<UIDraggablePanel>();
				scrollDragPanel.scale = new Vector3(0f, 0f, 0f);
			}
			else if(tutoMgr.curPage == 10)
			{
				GameObject battleMenu = Utility.FindGameObject(GameObject.Find("BattleMenu"), "MenuPanel");
				GameObject closeButton = Utility.FindGameObject(battleMenu, "BtnClose");
				tutoMgr.SetCursorPos(new Vector2(closeButton.transform.localPosition.x - 70f, closeButton.transform.localPosition.y));
			}
			else if(tutoMgr.curPage == 12)
			{
				GameObject battleMenu = Utility.FindGameObject(GameObject.Find("BattleMenu"), "MySoldierRoot");
				GameObject mySoldier1 = Utility.FindGameObject(battleMenu, "Slot1");
				GameObject mySoldier1Bg = Utility.FindGameObject(mySoldier1, "SlotBg");
				tutoMgr.SetCursorPos(new Vector2(190f, mySoldier1Bg.transform.localPosition.y + 70));
			}
			else if(tutoMgr.curPage == 13)
			{
				GameObject battleMenu = Utility.FindGameObject(GameObject.Find("BattleMenu"), "BattleMenuSetting(Clone)");
				GameObject rightBox = Utility.FindGameObject(battleMenu, "RightRoot");
				GameObject unitInfoPanel1st = Utility.FindGameObject(rightBox, "UnitInfoPanel1st");
				GameObject btnBox = Utility.FindGameObject(unitInfoPanel1st, "btnBox");
				tutoMgr.SetCursorPos(new Vector2(360f, 65f));
			}
			else if(tutoMgr.curPage == 14)
			{
				GameObject unitMenu = Utility.FindGameObject(GameObject.Find("BattleMenu"), "UnitMenuSoldier(Clone)");
				GameObject unit0 = Utility.FindGameObject(unitMenu, "Soldier0");
				tutoMgr.SetCursorPos(new Vector2(-195f, unit0.transform.localPosition.y));
			}
			else if(tutoMgr.curPage == 15)
			{
				GameObject battleMenu = Utility.FindGameObject(GameObject.Find("BattleMenu"), "MenuPanel");
				GameObject closeButton = Utility.FindGameObject(battleMenu, "BtnClose");
				tutoMgr.SetCursorPos(new Vector2(closeButton.transform.localPosition.x - 70f, closeButton.transform.localPosition.y));
			}
			else if(tutoMgr.curPage == 16)
			{
				// cleanBattleMenu
				GameObject battleMenu = GameObject.Find("BattleMenu");
				if(battleMenu != null)
				{
					// The battle menu's setting mode is reset to None before the menu is closed.
					battleMenu.GetComponent<BattleMenuManager>().settingMode = BattleMenuManager.Setting.None;
					battleMenu.GetComponent<BattleMenuManager>().MenuCloseClicked();
				}
			}
			break;
		case 8:
			if(tutoMgr.curPage == 0)
			{
				GameObject unitMenu = GameObject.Find("UnitMenu");
				if(unitMenu != null)
				{
					unitMenu.GetComponent<UnitMenuManager>().MenuCloseClicked();
				}
			}
			else if(tutoMgr.curPage == 1)
			{
				isMapTouchActive = true;
				GameObject bdsRoot = Utility.FindGameObject(GameObject.Find("BD Set"), "Bds");
				GameObject[] bds = Utility.FindGameObjects(bdsRoot, "bd");
				foreach(GameObject bd in bds)
				{
					BuildingData bdData = bd.GetComponent<BuildingData>();
					if(bdData.refBd.bdNameEng == "dungeon")
					{
						//Map Camera Move
						TweenPosition tw = mapCamera.gameObject.GetComponent<TweenPosition>();
						tw.from = mapCamera.transform.position;
						tw.to = new Vector3(bd.transform.position.x, bd.transform.position.y, mapCamera.transform.position.z);
						tw.enabled = true;
						tw.Reset();
						tutoMgr.SetCursorPos(new Vector2(0f, 40f+91f));
						break;
					}
				}
			}
			else if(tutoMgr.curPage == 3)
            {
                GameObject battleMenu = Utility.FindGameObject(GameObject.Find("BattleMenu"), "BattleMenuDungeon(Clone)");
                GameObject dungeon0 = Utility.FindGameObject(battleMenu, "Chapter1Root");
                GameObject dungeon = Utility.FindGameObject(dungeon0, "0");
                tutoMgr.SetCursorPos(new Vector2(dungeon.transform.localPosition.x + 70, dungeon.transform.localPosition.y));
            }
			else if(tutoMgr.curPage == 6)
            {
                GameObject battleMenu = Utility.FindGameObject(GameObject.Find("BattleMenu"), "BattleMenuDungeon(Clone)");
                GameObject battleEnter0 = Utility.FindGameObject(battleMenu, "TopPanel");
                GameObject battleEnter = Utility.FindGameObject(battleEnter0, "BtnEnter");
                tutoMgr.SetCursorPos(new Vector2(120f, battleEnter.transform.localPosition.y));
            }
			else if(tutoMgr.curPage == 7)
			{
				GameObject commonPopup = GameObject.Find("PopupSelect(Clone)");
				GameObject btnOk = Utility.FindGameObject(commonPopup, "BtnOk");
				tutoMgr.SetCursorPos(new Vector2(btnOk.transform.localPosition.x, btnOk.transform.localPosition.y + 70));
			}
			break;
		// End Tutorial
		case 10:
			// Page 0 of tutorial 10 adds one weapon of each of six classes from
			// CreateUsableEquipItem, then sorts the weapon inventory.
			if(tutoMgr.curPage == 0)
			{
				// add new equipItem (Weapon)
				UserData.Instance.UserAddItemWeaponToInven(Xmls.Instance.CreateUsableEquipItem(Xmls.ItemClass.Sword, 1, 0), true);
				UserData.Instance.UserAddItemWeaponToInven(Xmls.Instance.CreateUsableEquipItem(Xmls.ItemClass.Club, 1, 0), true);
				UserData.Instance.UserAddItemWeaponToInven(Xmls.Instance.CreateUsableEquipItem(Xmls.ItemClass.Knuckle, 1, 0), true);
				UserData.Instance.UserAddItemWeaponToInven(Xmls.Instance.CreateUsableEquipItem(Xmls.ItemClass.Spear, 1, 0), true);
				UserData.Instance.UserAddItemWeaponToInven(Xmls.Instance.CreateUsableEquipItem(Xmls.ItemClass.Wand, 1, 0), true);
				UserData.Instance.UserAddItemWeaponToInven(Xmls.Instance.CreateUsableEquipItem(Xmls.ItemClass.Bow, 1, 0), true);
				UserData.Instance.UserInvenWeaponSort();
			}
			else if(tutoMgr.curPage == 1)
			{
				GameObject mapMainUI = GameObject.Find("Map Main UI");
				GameObject subMenuMain = Utility.FindGameObject(mapMainUI, "SubMenuRoot");
				GameObject btnTown = Utility.FindGameObject(subMenuMain, "BtnHero");
				tutoMgr.SetCursorPos(new Vector2(subMenuMain.transform.localPosition.x + btnTown.transform.localPosition.x, btnTown.transform.localPosition.y + 70));
			}
			else if(tutoMgr.curPage == 2)
			{
				GameObject mapMainUI = GameObject.Find("Map Main UI");
				GameObject subMenuMain = Utility.FindGameObject(mapMainUI, "SubMenuRoot");
				GameObject btnBuild = Utility.FindGameObject(subMenuMain, "BtnHeroes");
				tutoMgr.SetCursorPos(new Vector2(subMenuMain.transform.localPosition.x + btnBuild.transform.localPosition.x + 91f, btnBuild.transform.localPosition.y + 90));
			}
			else if(tutoMgr.curPage == 3)
			{
				GameObject unitMenu = GameObject.Find("UnitMenu");
				GameObject myHero1 = Utility.FindGameObject(unitMenu, "0");
				tutoMgr.SetCursorPos(new Vector2(-170f, 26f));
				
				UIDraggablePanel scrollDragPanel = Utility.FindGameObject(unitMenu, "ScrollPanel").GetComponent<UIDraggablePanel>();
				scrollDragPanel.scale = new Vector3(0f, 0f, 0f);
			}
			else if(tutoMgr.curPage == 4)
			{
				GameObject unitMenu = Utility.FindGameObject(GameObject.Find("UnitMenu"), "Tab2Item");
				tutoMgr.SetCursorPos(new Vector2(unitMenu.transform.localPosition.x, -150f));
			}
			else if(tutoMgr.curPage == 5)
			{
				GameObject unitMenu = Utility.FindGameObject(GameObject.Find("UnitMenu"), "HeroBaseItemPanel");
				GameObject weaponButton = Utility.FindGameObject(unitMenu, "BtnWeapon");
				tutoMgr.SetCursorPos(new Vector2(weaponButton.transform.localPosition.x, weaponButton.transform.localPosition.y + 70));
			}
			else if(tutoMgr.curPage == 6)
			{
				GameObject unitMenu = Utility.FindGameObject(GameObject.Find("UnitMenu"), "UnitMenuHeroItemList(Clone)");
				GameObject weaponSlot = Utility.FindGameObject(unitMenu, "0");
				tutoMgr.SetCursorPos(new Vector2(-200f, 60f));
			}
			else if(tutoMgr.curPage == 7)
			{
				GameObject unitMenu = Utility.FindGameObject(GameObject.Find("UnitMenu"), "HeroItemListPanel");
				GameObject weaponButton = Utility.FindGameObject(unitMenu, "BtnEquipItem");
				tutoMgr.SetCursorPos(new Vector2(weaponButton.transform.localPosition.x - 120f, weaponButton.transform.localPosition.y - 10f));
			}
			break;
		// initialize for GM
		case 11:
			if(tutoMgr.curPage == 0)
			{
				GameObject unitMenu = GameObject.Find("UnitMenu");
				if(unitMenu != null)
				{
					// Closes UnitMenu, and if a UnitMenu is still found afterwards, closes it
					// again.
					unitMenu.GetComponent<UnitMenuManager>().MenuCloseClicked();
					unitMenu = GameObject.Find("UnitMenu");
					if(unitMenu != null)
					{
						unitMenu.GetComponent<UnitMenuManager>().MenuCloseClicked();
					}
				}
			}
			break;
		}
	}
	
	/// <summary>
	/// Destroys the tutorial object and advances tutorialIndex. It then saves locally and sends
	/// user, town and item data with CMD004 under CODE_SAVE_TUTORIAL. Clearing tuto and tutoMgr is
	/// what lets TutorialStart and the touch re-enable checks work again.
	/// </summary>
	private void TutorialEndReceiver()
	{
		Debug.Log("TutorialEndReceiver");
		
		buildingDataUpdateBreak = false;
		
		DestroyImmediate(tuto.gameObject);
		tuto = null;
		tutoMgr = null;

		// nextStepIndex holds the value before the increment, so finishing step TUTORIAL_MAX marks
		// the tutorial complete and sets the first quest check and the pop timer.
		int nextStepIndex = UserData.Instance.tutorialIndex;
        UserData.Instance.tutorialIndex++;
		if(nextStepIndex == TutorialManager.TUTORIAL_MAX)
		{
			UserData.Instance.tutorialCompleted = true;
            UserData.Instance.firstQuestCheck = true;
			AppGlobals.popsTimer = AppGlobals.POPSTIMER_GAP_FIRST_DELAY;
		}
		
		BuildingManager.Instance.SaveBdDatas();
		BuildingManager.Instance.SaveBdDatas();

		SaveManager.SaveDatas();
		
		string userData = SaveManager.GetSaveNetUserData();
		string townData = SaveManager.GetSaveNetTownData();
		string charItemData = SaveManager.GetSaveNetCharItemData();
		NetworkManager.CMD004(AppGlobals.USER_FACE_URL, UserData.Instance.getUserLevel(), AppGlobals.USER_WIN, AppGlobals.USER_BATTLE, UserData.Instance.getUserGold(), UserData.Instance.getUserStar(), UserData.Instance.getUserPotion(), UserData.Instance.userSocial, AppGlobals.USER_COMMENT, userData, townData, charItemData, NetworkManager.CODE_SAVE_TUTORIAL);
	}

	public void OpenPopAddHero(int cardIndex)
	{
	}
	
	/// <summary>
	/// Destroys the alert's uiRoot, found through the button's parent, and turns map touch back on
	/// when no tutorial runs.
	/// </summary>
	private void PopupAlertBtnClicked(GameObject sender)
	{
		GameObject obj = sender.transform.parent.gameObject;
		PopupAlertManager popMgr = obj.GetComponent<PopupAlertManager>();
		DestroyImmediate(popMgr.uiRoot);
		
		if(tuto == null && tutoMgr == null)
		{
			isMapTouchActive = true;
		}
	}
	
	/// <summary>
	/// Normal for browsing, BdInstall while a pending object and its base are being placed, and
	/// BdSelect while selectedBd is shown in the info panel; SetMapMode links each mode to a UI
	/// mode.
	/// </summary>
	public enum MapMode
	{
		Normal,
		BdInstall,
		BdSelect
	}
}
