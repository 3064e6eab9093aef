/*
 * Keeps the town's live building, decoration and wall transforms in lists, parents them under set
 * roots, and snapshots buildings and decorations into BdData lists for saving. The Instance getter
 * finds or creates the single component, and Awake keeps it across scene loads. AddBuildingInSet
 * and RemoveBuildingInSet keep the lists and five unique-building slots in step, and the Check and
 * Count methods scan those lists by bdNameEng. InitMultyMakeBdList must run before
 * CountMultyMakeProductEA or GetPlantableMultyMakeBd, which read its list without a null check.
 * The buff methods add fixed amounts for each matching building or decoration.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;

using UnityEngine;

using static SaveData;

public class BuildingManager : MonoBehaviour
{
	#region Singleton Class
	/// <summary>
	/// Set to null in OnApplicationQuit and OnDestroy, so the next Instance access searches the
	/// scene or creates a new manager.
	/// </summary>
	public static BuildingManager _instance = null;
	public static BuildingManager Instance{
		get{
			if (_instance == null) {
				// An existing manager in the scene comes first. Its bdsData and decosData keep
				// whatever values they already hold.
				_instance = FindObjectOfType(typeof(BuildingManager)) as BuildingManager;
				if (_instance == null) {
					// Only a manager created here gets the two save lists initialized below. The
					// bds, decos and walls lists are not created on this path.
					_instance = new GameObject("Building Manager", typeof(BuildingManager)).GetComponent<BuildingManager>();
					
					_instance.bdsData = new List<BdData> ();
					_instance.decosData = new List<BdData> ();
				}
			}
			return _instance;
		}
	}
	#endregion
	
	/// <summary>
	/// Works on the static instance rather than on this component, and does nothing when none
	/// exists. Both save lists are replaced by fresh empty lists.
	/// </summary>
	public void Reset()
	{
		if (_instance != null) {
			if (_instance.bdsData.Count > 0) {
				_instance.bdsData.Clear();
			}
			_instance.bdsData = new List<BdData>();
			
			if (_instance.decosData.Count > 0) {
				_instance.decosData.Clear();
			}
			_instance.decosData = new List<BdData>();
		}
	}
	
	void OnApplicationQuit()
	{
		_instance = null;
	}
	
	public void StartBuildingManager()
	{
	}
	
	//===============================================================
	//===============================================================
	//===============================================================
	#region BuildingManager
	
	public GameObject bdSet;
	/// <summary>
	/// Parents for added buildings and decorations. AddBuildingInSet chooses one by bdType.
	/// </summary>
	public GameObject bdSetBdsRoot;
	public GameObject bdSetDecosRoot;
	/// <summary>
	/// Each transform is expected to carry a BuildingData with refBd set. Saving, counting and
	/// every Check method read that component.
	/// </summary>
	public List<Transform> bds;
	public List<Transform> decos;
	
	public GameObject wallSet;
	public List<Transform> walls;
	
	/// <summary>
	/// Filled only by InitMultyMakeBdList. It holds idle buildings of one name as they were at that
	/// call.
	/// </summary>
	public List<Transform> multyMakeBds;
	
	/// <summary>
	/// Unique-building slots, set by AddBuildingInSet from bdNameEng and nulled on removal.
	/// CheckBuildOnlyOne, CheckUpgradableProductBd and CheckBuildLimit read them.
	/// </summary>
	public Transform bdCommand;
	public Transform bdDungeon;
	public Transform bdSoldierTrainer;
	public Transform bdMedicalCenter;
	public Transform bdSmelt;
	
	// save
	public List<BdData> bdsData;
	/// <summary>
	/// Snapshots rebuilt by SaveBdDatas. Between saves they can lag behind bds and decos.
	/// </summary>
	public List<BdData> decosData;
	
	
	void Awake()
	{
		// The manager and its lists survive scene changes. Every other BuildingManager found later
		// goes unused, because the Instance getter returns _instance once it is set.
		DontDestroyOnLoad (gameObject);
	}
	
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
	
	void OnDestroy()
	{
		// Drops every reference this manager holds, so the UnloadUnusedAssets call below can treat
		// those objects as unreferenced.
		this.bdSet = null;
		this.bdSetBdsRoot = null;
		this.bdSetDecosRoot = null;
		this.bds = null;
		this.decos = null;
		
		this.wallSet = null;
		this.walls = null;
		
		this.bdCommand = null;
		this.bdDungeon = null;
		this.bdSoldierTrainer = null;
		this.bdMedicalCenter = null;
		this.bdSmelt = null;
		
		this.bdsData = null;
		this.decosData = null;
		
		_instance = null;
		if (this.multyMakeBds != null) {
			this.multyMakeBds.Clear();
		}
		this.multyMakeBds = null;
		
		// Runs after the references are cleared; the order matters, because assets still
		// referenced here would not count as unused.
		Resources.UnloadUnusedAssets ();
		GC.Collect ();
	}
	
	public void Init()
	{
	}
	
	public void SaveBdDatas()
	{
		// -------- Test ---------
		GameObject battleControlObj = GameObject.Find("BattleControl");
		// When a GameObject named "BattleControl" exists, the method returns before touching
		// either list. The previous snapshot then stays as it was.
		if(battleControlObj != null) return;
		// -----------------------
		
		#region 건물데이터 목록 초기화
		if (bdsData.Count > 0) {
			// Empties the old snapshot, which is then rebuilt from bds in list order.
			for (int i = bdsData.Count - 1; i >= 0; i--) {
				bdsData.RemoveAt(i);
			}
			bdsData.Clear ();
		}
		#endregion
		
		// A transform without a BuildingData, or with a null refBd or refProduct, fails this loop
		// partway through. bdsData is then left partly rebuilt.
		foreach (Transform bdTr in bds)
        {
			BuildingData bdData = bdTr.gameObject.GetComponent<BuildingData> ();
			
			BdData data = new BdData ();
			
			data.refBdType = bdData.refBd.bdType;
			// Stores the building's position in the Xmls table, looked up from its name each time,
			// rather than a reference to refBd.
			data.refBdIndex = Xmls.Instance.GetBdArrayIndex(bdData.refBd.bdNameEng);
			data.refProductType = (int)bdData.refProduct.type;
			data.refProductIndex = bdData.refProduct.index;
			
			data.curBdState = (int)bdData.curBdState;
			data.bdKey = bdData.bdKey;
			data.bdLevel = bdData.bdLevel;
			data.rotated = bdData.rotated;
        	
			data.buildTilePos = bdData.buildTilePos;
        	
			data.sprBdWidth = bdData.sprBdWidth;
			data.sprBdHeight = bdData.sprBdHeight;
			data.sprBdOriginColor = bdData.sprBdOriginColor;
        	
			data.tutorialBd = bdData.tutorialBd;
			
			// Durability is always saved as 0 rather than copied from the building.
			data.durability = 0;
			data.durabilityMax = 0;
			data.exp = bdData.exp;
			data.expMax = bdData.expMax;
			
			data.building = bdData.building;
			data.working = bdData.working;
			data.upgrading = bdData.upgrading;
			data.harvesting = bdData.harvesting;
			data.rewarding = bdData.rewarding;
        	
			data.rottened = bdData.rottened;
        	
			data.mWorkingAnimation = bdData.mWorkingAnimation;
			data.workingStartTime = bdData.workingStartTime;
			data.mWorkingTime = bdData.mWorkingTime;
			data.workingTimeMax = bdData.workingTimeMax;
        	
			data.mResultAnimation = bdData.mResultAnimation;
			data.resultAtlasName = bdData.resultAtlasName;
			data.resultSpriteName = bdData.resultSpriteName;
			data.faceUrl = bdData.faceUrl;
			data.socialType = bdData.socialType;
        	
			
			bdsData.Add (data);
		}
		
		
		#region 건물데이터 목록 초기화
		// Decorations are emptied and rebuilt exactly as buildings were above, using the same
		// field mapping, into decosData.
		if (decosData.Count > 0) {
			for (int i = decosData.Count - 1; i >= 0; i--) {
				decosData.RemoveAt(i);
			}
			decosData.Clear ();
		}
		#endregion
		
		foreach (Transform bdTr in decos)
        {
			BuildingData bdData = bdTr.gameObject.GetComponent<BuildingData> ();
			
			BdData data = new BdData ();
			
			data.refBdType = bdData.refBd.bdType;
			data.refBdIndex = Xmls.Instance.GetBdArrayIndex(bdData.refBd.bdNameEng);
			data.refProductType = (int)bdData.refProduct.type;
			data.refProductIndex = bdData.refProduct.index;
			
			data.curBdState = (int)bdData.curBdState;
			data.bdKey = bdData.bdKey;
			data.bdLevel = bdData.bdLevel;
			data.rotated = bdData.rotated;
        	
			data.buildTilePos = bdData.buildTilePos;
        	
			data.sprBdWidth = bdData.sprBdWidth;
			data.sprBdHeight = bdData.sprBdHeight;
			data.sprBdOriginColor = bdData.sprBdOriginColor;
        	
			data.tutorialBd = bdData.tutorialBd;
			
			data.durability = 0;
			data.durabilityMax = 0;
			data.exp = bdData.exp;
			data.expMax = bdData.expMax;
			
			data.building = bdData.building;
			data.working = bdData.working;
			data.upgrading = bdData.upgrading;
			data.harvesting = bdData.harvesting;
			data.rewarding = bdData.rewarding;
        	
			data.rottened = bdData.rottened;
        	
			data.mWorkingAnimation = bdData.mWorkingAnimation;
			data.workingStartTime = bdData.workingStartTime;
			data.mWorkingTime = bdData.mWorkingTime;
			data.workingTimeMax = bdData.workingTimeMax;
        	
			data.mResultAnimation = bdData.mResultAnimation;
			data.resultAtlasName = bdData.resultAtlasName;
			data.resultSpriteName = bdData.resultSpriteName;
			data.faceUrl = bdData.faceUrl;
			data.socialType = bdData.socialType;
        	
			
			decosData.Add (data);
		}
	}
	
	
	//-----------------------------------------------------------------------------
	// 건물 세트 컨트롤
	//-----------------------------------------------------------------------------
	// 건물 세트에 초기생성 및 건물 생성시 건물을 추가한다.
	public void AddBuildingInSet (Transform building, bool newBd)
	{
		// Any bdType other than "bd" goes down the decoration branch.
		BuildingData bdData = building.gameObject.GetComponent<BuildingData> ();
        
		// Building
		if (bdData.refBd.bdType == "bd") {
			// With newBd false, the transform is only reparented and, for buildings, the unique
			// slots are updated. It must already be in bds or decos, or saving and counting will
			// miss it.
			if (newBd) {
				bds.Add (building);
			}
			
			// 부모 지정
			building.parent = bdSetBdsRoot.transform;
			
			// 중요 건물 저장
			if (bdData.refBd.bdNameEng == "commander") {
				// A second building with the same name overwrites its slot, so only the latest one
				// is tracked.
				bdCommand = building;
			} else if (bdData.refBd.bdNameEng == "dungeon") {
				bdDungeon = building;
			} else if (bdData.refBd.bdNameEng == "soldiertraining") {
				bdSoldierTrainer = building;
			} else if (bdData.refBd.bdNameEng == "medicalcenter") {
				bdMedicalCenter = building;
			} else if (bdData.refBd.bdNameEng == "smelt") {
				bdSmelt = building;
			}
        	
		}
		// Deco
		else {
			if (newBd) {
				decos.Add (building);
			}
			
			building.parent = bdSetDecosRoot.transform;
		}
	}
	
	// 건물 세트에서 건물을 삭제한다.
	public void RemoveBuildingInSet (Transform building)
	{
		// The slot is cleared by name alone, even if it points to another transform with the same
		// name.
		BuildingData bdData = building.gameObject.GetComponent<BuildingData> ();
		
		// Building
		if (bdData.refBd.bdType == "bd") {
			// 중요 건물 삭제
			if (bdData.refBd.bdNameEng == "commander") {
				bdCommand = null;
			} else if (bdData.refBd.bdNameEng == "dungeon") {
				bdDungeon = null;
			} else if (bdData.refBd.bdNameEng == "soldiertraining") {
				bdSoldierTrainer = null;
			} else if (bdData.refBd.bdNameEng == "medicalcenter") {
				bdMedicalCenter = null;
			} else if (bdData.refBd.bdNameEng == "smelt") {
				bdSmelt = null;
			}
			
			// The building must be in bds, or IndexOf gives -1 and the indexer throws. Destroy
			// takes effect at the end of the frame, while removal from the list is immediate.
			UnityEngine.Object.Destroy (bds[bds.IndexOf(building)].gameObject);
			bds.Remove (building);
		}
		// Deco
		else {
			UnityEngine.Object.Destroy (decos[decos.IndexOf(building)].gameObject);
			decos.Remove (building);
		}
	}
	
	// 건물 세트의 건물들을 모두 삭제한다.
	public void RemoveAllBuilding ()
	{
		// RemoveAllBuildingBds already clears the five slots. Walls are left alone; RemoveAllWall
		// handles them.
		RemoveAllBuildingBds ();
		RemoveAllBuildingDecos ();
		
		// 중요 건물 삭제
		this.bdCommand = null;
		this.bdDungeon = null;
		this.bdSoldierTrainer = null;
		this.bdMedicalCenter = null;
		this.bdSmelt = null;
	}
	
	// Building List의 건물 들을 모두 삭제한다.
	public void RemoveAllBuildingBds ()
	{
		for (int i = 0; i < bds.Count; i++) {
			// Destroy is deferred to the end of the frame, so the transforms stay usable through
			// the loop and the list can be cleared right after.
			UnityEngine.Object.Destroy(bds[i].gameObject);
		}
		bds.Clear ();
		
		// 중요 건물 삭제
		this.bdCommand = null;
		this.bdDungeon = null;
		this.bdSoldierTrainer = null;
		this.bdMedicalCenter = null;
		this.bdSmelt = null;
	}
	
	// Deco List의 건물 들을 모두 삭제한다.
	public void RemoveAllBuildingDecos ()
	{
		for (int i = 0; i < decos.Count; i++)
		{
            UnityEngine.Object.Destroy(decos[i].gameObject);
        }
        decos.Clear();
	}
	


	//-----------------------------------------------------------------------------
	// 벽 세트 컨트롤
	//-----------------------------------------------------------------------------
	// 벽 세트에 벽을 추가한다.
	public void AddWallInSet (Transform wall)
	{
		// Walls are only listed and parented. SaveBdDatas and the Check methods never read them.
		walls.Add (wall);
		wall.transform.parent = wallSet.transform;
	}
	
	// 벽 세트에서 벽을 삭제한다.
	public void RemoveWallInSet (Transform wall)
	{
		// The wall must be in walls, or IndexOf gives -1 and the indexer throws.
		UnityEngine.Object.Destroy (walls[walls.IndexOf(wall)].gameObject);
		walls.Remove (wall);
	}
	
	// 벽 세트의 벽들을 모두 삭제한다.
	public void RemoveAllWall ()
	{
		for (int i = 0; i < walls.Count; i++) {
			UnityEngine.Object.Destroy(walls[i].gameObject);
		}
		walls.Clear ();
	}
	
	/// <summary>
	/// 해당 건물이 짓지 못하는 건물인지 확인한다
	/// </summary>
	public bool CheckBuildOnlyOne (string bdNameEng)
	{
		// True means the building already exists and may not be built again. Only the five slotted
		// names can return true.
		if (bdNameEng == "medicalcenter") {
			if (bdMedicalCenter != null) {
				return true;
			}
		} else if (bdNameEng == "soldiertraining") {
			if (bdSoldierTrainer != null) {
				return true;
			}
		} else if (bdNameEng == "dungeon") {
			if (bdDungeon != null) {
				return true;
			}
		} else if (bdNameEng == "commander") {
			if (bdCommand != null) {
				return true;
			}
		} else if (bdNameEng == "smelt") {
			if (bdSmelt != null) {
				return true;
			}
		}
        
		return false;
	}
	
	/// <summary>
	/// 해당 건물 건축 개수 제한 (농장 6개 제한)
	/// </summary>
	public bool CheckBuildNumLimit (string bdNameEng)
	{
		BuildingData bdData;
		int num_count = 0;
		int num_limit = 0;
		
		// 농장 6개 제한
		if (bdNameEng == "farm") {
			num_limit = 6;
			for (int i = 0; i < bds.Count; i++) {
				bdData = bds[i].gameObject.GetComponent<BuildingData>();
				if (bdData.refBd.bdNameEng == bdNameEng) {
					num_count++;
				}
			}
			if (num_count >= num_limit) {
				return true;
			}
		} 
		// 나무꾼 6개 제한
		else if (bdNameEng == "logging") {
			num_limit = 6;
			for (int i = 0; i < bds.Count; i++) {
				bdData = bds[i].gameObject.GetComponent<BuildingData>();
				if (bdData.refBd.bdNameEng == bdNameEng) {
					num_count++;
				}
			}
			if (num_count >= num_limit) {
				return true;
			}
		} 
		// 낙농장 6개 제한
		else if (bdNameEng == "stockfarm") {
			num_limit = 6;
			for (int i = 0; i < bds.Count; i++) {
				bdData = bds[i].gameObject.GetComponent<BuildingData>();
				if (bdData.refBd.bdNameEng == bdNameEng) {
					num_count++;
				}
			}
			if (num_count >= num_limit) {
				return true;
			}
		} 
		// 광산 6개 제한
		else if (bdNameEng == "mine") {
			num_limit = 6;
			for (int i = 0; i < bds.Count; i++) {
				bdData = bds[i].gameObject.GetComponent<BuildingData>();
				if (bdData.refBd.bdNameEng == bdNameEng) {
					num_count++;
				}
			}
			if (num_count >= num_limit) {
				return true;
			}
		}
        
		return false;
	}
	
	
	/// <summary>
	/// 해당 재배 건물 업그레이드 가능 여부 확인
	/// </summary>
	public bool CheckUpgradableProductBd (string bdNameEng, int level)
	{
		BuildingData bdData;
		int num_count = 0;
		int num_limit = 0;
		// Ends as the lower of level and the lowest bdLevel among buildings with this name.
		int maxLevel = level;
		
		// 농장 6개 제한
		if (bdNameEng == "farm") {
			// Below six farms this always returns true. At six or more it returns true only if
			// some farm has bdLevel under level. Example: level 3 with one farm at level 2 gives
			// maxLevel 2, so true.
			num_limit = 6;
			for (int i = 0; i < bds.Count; i++) {
				bdData = bds[i].gameObject.GetComponent<BuildingData>();
				if (bdData.refBd.bdNameEng == bdNameEng) {
					num_count++;
				}
				if (bdData.refBd.bdNameEng == bdNameEng && bdData.bdLevel < maxLevel) {
					maxLevel = bdData.bdLevel;
				}
			}
			if (num_count >= num_limit) {
				if (maxLevel < level) {
					return true;
				} else {
					return false;
				}
			}
			
			return true;
		} 
		// 나무꾼 6개 제한
		else if (bdNameEng == "logging") {
			// Logging, stockfarm and mine follow the same six-building rule as the farm branch
			// above.
			num_limit = 6;
			for (int i = 0; i < bds.Count; i++) {
				bdData = bds[i].gameObject.GetComponent<BuildingData>();
				if (bdData.refBd.bdNameEng == bdNameEng) {
					num_count++;
				}
				if (bdData.refBd.bdNameEng == bdNameEng && bdData.bdLevel < maxLevel) {
					maxLevel = bdData.bdLevel;
				}
			}
			if (num_count >= num_limit) {
				if (maxLevel < level) {
					return true;
				} else {
					return false;
				}
			}
			
			return true;
		} 
		// 낙농장 6개 제한
		else if (bdNameEng == "stockfarm") {
			num_limit = 6;
			for (int i = 0; i < bds.Count; i++) {
				bdData = bds[i].gameObject.GetComponent<BuildingData>();
				if (bdData.refBd.bdNameEng == bdNameEng) {
					num_count++;
				}
				if (bdData.refBd.bdNameEng == bdNameEng && bdData.bdLevel < maxLevel) {
					maxLevel = bdData.bdLevel;
				}
			}
			if (num_count >= num_limit) {
				if (maxLevel < level) {
					return true;
				} else {
					return false;
				}
			}
			
			return true;
		} 
		// 광산 6개 제한
		else if (bdNameEng == "mine") {
			num_limit = 6;
			for (int i = 0; i < bds.Count; i++) {
				bdData = bds[i].gameObject.GetComponent<BuildingData>();
				if (bdData.refBd.bdNameEng == bdNameEng) {
					num_count++;
				}
				if (bdData.refBd.bdNameEng == bdNameEng && bdData.bdLevel < maxLevel) {
					maxLevel = bdData.bdLevel;
				}
			}
			if (num_count >= num_limit) {
				if (maxLevel < level) {
					return true;
				} else {
					return false;
				}
			}
			
			return true;
		} 
		// 던전
		else if (bdNameEng == "dungeon") {
			// True when there is no dungeon, or when its level is below level. Example: a dungeon
			// at 2 checked against 3 gives true, and against 2 gives false.
			if (bdDungeon != null) {
				bdData = bdDungeon.gameObject.GetComponent<BuildingData> ();
				if (bdData.bdLevel < level) {
					return true;
				} else {
					return false;
				}
			}
			
			return true;
		}
        
		// Names not handled above are always upgradable.
		return true;
	}
	
	
	/// <summary>
	/// 시설 업그레이드 제한
	/// </summary>
	public bool CheckBuildLimit (string bdNameEng)
	{
		// True means the building is blocked and false means allowed, despite the name. Names not
		// listed return false, and a listed name with no matching prerequisite returns true.
		BuildingData bdData;
		
		// 나무꾼은 농부가 2레벨일 때
		if (bdNameEng == "logging") {
			for (int i = 0; i < bds.Count; i++) {
				bdData = bds[i].gameObject.GetComponent<BuildingData> ();
				// Any one farm at level 2 or more unblocks logging. Example: farms at levels 1 and
				// 2 give false when the loop reaches the level-2 farm.
				if (bdData.refBd.bdNameEng == "farm") {
					if (bdData.bdLevel >= 2) {
						return false;
					}
				}
			}
		} 
		// 낙농장은 나무꾼이 2레벨일 때
		else if (bdNameEng == "stockfarm") {
			for (int i = 0; i < bds.Count; i++) {
				bdData = bds[i].gameObject.GetComponent<BuildingData> ();
				if (bdData.refBd.bdNameEng == "logging") {
					if (bdData.bdLevel >= 2) {
						return false;
					}
				}
			}
		} 
		// 광산은 낙농장이 2레벨일 때
		else if (bdNameEng == "mine") {
			for (int i = 0; i < bds.Count; i++) {
				bdData = bds[i].gameObject.GetComponent<BuildingData> ();
				if (bdData.refBd.bdNameEng == "stockfarm") {
					if (bdData.bdLevel >= 2) {
						return false;
					}
				}
			}
		}
		// 의무소는 던전 1레벨 일때
		else if (bdNameEng == "medicalcenter") {
			// With no dungeon placed, the method falls through and returns true, so the building
			// stays blocked.
			if (bdDungeon != null) {
				bdData = bdDungeon.gameObject.GetComponent<BuildingData> ();
				if (bdData.bdLevel >= 1) {
					return false;
				}
			}
		}
		// 신병 훈련소는 훈련소가 1레벨 일때
		else if (bdNameEng == "herotraining") {
			// Herotraining depends on the soldiertraining slot, not on its own.
			if (bdSoldierTrainer != null) {
				bdData = bdSoldierTrainer.gameObject.GetComponent<BuildingData> ();
				if (bdData.bdLevel >= 1) {
					return false;
				}
			}
		}
		// 훈련소는 던전 1레벨 일때
		else if (bdNameEng == "soldiertraining") {
			if (bdDungeon != null) {
				bdData = bdDungeon.gameObject.GetComponent<BuildingData> ();
				if (bdData.bdLevel >= 1) {
					return false;
				}
			}
		}
		// 던전은 농부가 1레벨 일때
		else if (bdNameEng == "dungeon") {
			for (int i = 0; i < bds.Count; i++) {
				bdData = bds[i].gameObject.GetComponent<BuildingData> ();
				if (bdData.refBd.bdNameEng == "farm") {
					if (bdData.bdLevel >= 1) {
						return false;
					}
				}
			}
		}
		// 나머지 건물들은 업그레이드 가능
		else {
			return false;
		}
        
		return true;
	}
	
	/// <summary>
	/// 건물 수확 가능 개수를 반환한다
	/// </summary>
	public int CountHarvestableBds()
	{
		BuildingData bdData;
		int count = 0;
		
		// Only bds is scanned, so decorations never count as harvestable.
		for (int i = 0; i < this.bds.Count; i++)
		{
			bdData  = bds[i].GetComponent<BuildingData>();
			if (bdData.harvesting || bdData.rewarding)
			{
				count++;
			}
		}
		
		return count;
	}
	
	/// <summary>
	/// 생산 가능한 모든 건물을 생산 시킨다
	/// </summary>
	public void HarvestAllBd()
	{
		BuildingData bdData;
		
		for (int i = 0; i < this.bds.Count; i++)
		{
			bdData  = bds[i].GetComponent<BuildingData>();
			// Harvesting is checked before rewarding, so a building with both flags set is only
			// harvested.
			if (bdData.harvesting)
			{
				bdData.HarvestProduct();
			}
			else if (bdData.rewarding)
			{
				bdData.RewardProduct();
			}
		}
	}
	
	/// <summary>
	/// 멀티건물 생산/재배/던전의 유휴상태인 건물들중 원하는 건물들을 지정한다
	/// </summary>
	public void InitMultyMakeBdList(string eng_type)
	{
		// Reuses the existing list, so anything held from an earlier call is dropped.
		if (this.multyMakeBds == null)
		{
			this.multyMakeBds = new List<Transform>();
		}
		else
		{
			this.multyMakeBds.Clear();
		}
		
		BuildingData bdData;
		for (int i = 0; i < this.bds.Count; i++)
		{
			bdData = bds[i].GetComponent<BuildingData>();
			// A building counts as idle only when all six state flags are false.
			if (bdData.refBd.bdNameEng == eng_type && 
				!bdData.building && !bdData.working && !bdData.upgrading && 
				!bdData.harvesting && !bdData.rewarding && !bdData.rottened)
			{
				this.multyMakeBds.Add(bds[i]);
			}
		}
	}
	
	/// <summary>
	/// 해당 이름의 건물의 개수를 반환(비활성 건물 포함)
	/// </summary>
	public int CountBdListEngName(string eng_name)
	{
		BuildingData bdData;
		int result_count = 0;
		// Counts every building with this name, whatever its state.
		for (int i = 0; i < this.bds.Count; i++)
		{
			bdData = bds[i].GetComponent<BuildingData>();
			if (bdData.refBd.bdNameEng == eng_name)
			{
				result_count++;
			}
		}
		
		return result_count;
	}
	
	/// <summary>
	/// InitMultyMakeBdList 후 멀티건물 리스트의 수를 반환한다
	/// </summary>
	public int CountMultyMakeBdList()
	{
		// Before InitMultyMakeBdList has ever run, the list is null and this returns 0.
		if (multyMakeBds == null)
		{
			return 0;
		}
		
		return multyMakeBds.Count;
	}
	
	/// <summary>
	/// 해당 레벨 이상의 생산 건물의 개수를 반환한다
	/// </summary>
	public int CountMultyMakeProductEA(int ref_bd_lv)
	{
		BuildingData bdData;
		int result_count = 0;
		
		// InitMultyMakeBdList must have run first. Levels are read now, but membership reflects
		// that earlier call.
		for (int i = 0; i < multyMakeBds.Count; i++)
		{
			bdData = multyMakeBds[i].GetComponent<BuildingData>();
			if (bdData.bdLevel >= ref_bd_lv)
			{
				result_count++;
			}
		}
		
		return result_count;
	}
	
	/// <summary>
	/// 재배가능한 건물을 반환한다 재배가능하지 못하면 null을 반환한다
	/// </summary>
	public BuildingData GetPlantableMultyMakeBd(int index, int ref_bd_lv)
	{
		// index must lie between 0 and CountMultyMakeBdList() - 1. A building below ref_bd_lv
		// gives null.
		if (multyMakeBds[index].GetComponent<BuildingData>().bdLevel >= ref_bd_lv)
		{
			return multyMakeBds[index].GetComponent<BuildingData>();
		}
		
		return null;
	}
	
	
	/// <summary>
	/// 데코관련 버프 효과 반환들
	/// </summary>
	public int GetDecoStrBuffEffect()
	{
		BuildingData bdData;
		int buff_value = 0;
		
		// Scans bds, not decos. Example: two windmills and one lab give 1 + 1 + 3 = 5.
		for (int i = 0; i < this.bds.Count; i++)
		{
			bdData = this.bds[i].GetComponent<BuildingData>();
			
			// 체력버프
			if (bdData.refBd.bdNameEng == "windmill")
			{
				buff_value += 1;
			}
			else if (bdData.refBd.bdNameEng == "lab")
			{
				buff_value += 3;
			}
		}
		
		return buff_value;
	}
	
	/// <summary>
	/// 데코관련 버프 효과 반환들
	/// </summary>
	public int GetDecoIntBuffEffect()
	{
		BuildingData bdData;
		int buff_value = 0;
		
		// Scans bds: each waterwheel adds 1 and each postoffice adds 3.
		for (int i = 0; i < this.bds.Count; i++)
		{
			bdData = this.bds[i].GetComponent<BuildingData>();
			
			// 지능버프
			if (bdData.refBd.bdNameEng == "waterwheel")
			{
				buff_value += 1;
			}
			else if (bdData.refBd.bdNameEng == "postoffice")
			{
				buff_value += 3;
			}
		}
		
		return buff_value;
	}
	
	/// <summary>
	/// 데코관련 버프 효과 반환들
	/// </summary>
	public int GetDecoWisBuffEffect()
	{
		BuildingData bdData;
		int buff_value = 0;
		
		// Scans decos. Example: one beauty_15 and two beauty_21 give 1 + 2 + 2 = 5.
		for (int i = 0; i < this.decos.Count; i++)
		{
			bdData = this.decos[i].GetComponent<BuildingData>();
			
			// 지혜버프
			if (bdData.refBd.bdNameEng == "beauty_15")
			{
				buff_value += 1;
			}
			else if (bdData.refBd.bdNameEng == "beauty_21")
			{
				buff_value += 2;
			}
		}
		
		return buff_value;
	}
	
	/// <summary>
	/// 데코관련 버프 효과 반환들
	/// </summary>
	public int GetDecoConBuffEffect()
	{
		BuildingData bdData;
		int buff_value = 0;
		
		// Scans decos: each beauty_16 adds 1 and each beauty_22 adds 2.
		for (int i = 0; i < this.decos.Count; i++)
		{
			bdData = this.decos[i].GetComponent<BuildingData>();
			
			// 집중버프
			if (bdData.refBd.bdNameEng == "beauty_16")
			{
				buff_value += 1;
			}
			else if (bdData.refBd.bdNameEng == "beauty_22")
			{
				buff_value += 2;
			}
		}
		
		return buff_value;
	}
	
	/// <summary>
	/// 데코관련 버프 효과 반환들
	/// </summary>
	public int GetDecoDexBuffEffect()
	{
		BuildingData bdData;
		int buff_value = 0;
		
		// Scans decos: each beauty_19 adds 1 and each beauty_20 adds 2.
		for (int i = 0; i < this.decos.Count; i++)
		{
			bdData = this.decos[i].GetComponent<BuildingData>();
			
			// 민첩버프
			if (bdData.refBd.bdNameEng == "beauty_19")
			{
				buff_value += 1;
			}
			else if (bdData.refBd.bdNameEng == "beauty_20")
			{
				buff_value += 2;
			}
			
		}
		
		return buff_value;
	}
	
	#endregion
}
