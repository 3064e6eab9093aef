/*
 * Sets up one battle scene. Awake loads the enemy, friend, hero, mass and HP-bar prefabs. Start
 * then uses the static chapter and isDundeon values to choose the map, its width and the enemy
 * data source. It fits the orthographic camera and the parallax rate to the screen's aspect ratio,
 * spawns the player hero as the camera target, looks up UI panels by name, reads quest flags and
 * potion count, and loads trap data. The many fields declared here hold camera, combo, spawn,
 * trap, potion and quest state for the rest of the partial class.
 */
using UnityEngine;
using System.Collections;
using System.Text;
using System;
using System.Xml.Serialization;
using System.Collections.Generic;


public partial class BattleControl : MonoBehaviour
{
	//contents
	const float COMBO_RESET_TIME = 2.0f;
	const float SKILL_SIZE_BONUS = 0.01f;
    const int JAIL_ESCAPE_COUNT = 10;
    const int FIRETRAP_LIMIT = 26;

	//contents end

	int gameMode;

	/// <summary>
	/// Only INIT is ever assigned, and that happens at the end of Start.
	/// </summary>
	enum SCEUENCE_INIT{
		INIT,
		MAX_SIZE
	}
	int initSceuence;
	/// <summary>
	/// These are static, so they are set before the scene loads and keep their values across scene
	/// loads; Start reads chapter to pick the map and isDundeon to pick the enemy data.
	/// </summary>
	public static bool isDundeon = false;
	public static int chapter = 0;
	public static int stage = 0;
	
	static int difficult = 0;
	
	float initDelayTimer;

	GameObject startEft;
	GameObject continuGO;
	GameObject optionGO;
	GameObject btlStarShopGO;
	GameObject starShopGO;
	GameObject skillBtnsGO;
	GameObject trapGuideGO;
    GameObject prologGO;
    GameObject bossIntroGO;
    GameObject accountGO;
	GameObject netLoaderGO;


	Transform pop;
	/// <summary>
	/// Static, so these lists are shared by every BattleControl instance and outlive the scene.
	/// </summary>
	static List<CharacterData> enemyHero = new List<CharacterData>();
	static List<CharacterData> enemyBot = new List<CharacterData>();
	public Camera mapCamera;
	public GameObject btlSound;
	public GameObject joystick;
	public GameObject overlayGO;
	public GameObject blendGO;
	public float flashTimer;
	public GameObject gateRightGO;
	public GameObject gateArrowRightGO;
	
	Xmls xmls;
	
	GameObject comboGenPoint;
	GameObject comboLogGO;
	public int comboCount;
	int comboMax;
	int comboTotal;
	float comboChecker;
	
	int hitCount;
	int killCount;
	int goldGet;
	/// <summary>
	/// Three experience totals, indexed 0 to 2.
	/// </summary>
	int [] expGet = new int[3];
	GameObject logGenPoint;
	
	GameObject buffBasePoint;

	GameObject hpBarGO;

	GameObject cWordBox;
	
	/// <summary>
	/// Spawn points on the left and right of the first map section. The player hero is spawned at
	/// genPointL in Start.
	/// </summary>
	Vector3 genPointL = new Vector3(-100F, 190F, -280F);
	Vector3 genPointR = new Vector3(1620F, 190F, -280F);

	GameObject mapLayers;
	GameObject mapLayer0;
	GameObject mapLayer1;
    GameObject mapLayer2;

    tk2dAnimatedSprite mapLayer0_AniSprite;
    tk2dAnimatedSprite mapLayer1_AniSprite;
    tk2dAnimatedSprite mapLayer2_AniSprite;

	public GameObject enemyGO;
	public GameObject friendGO;
	
	public GameObject heroGO;
	
	public GameObject massGO;
	

	GameObject playHero;
	CharData playHeroCharData;
	CharacterAniController playHeroAniCtrl;
	GameObject playHeroAniGO;
	
	
	float playHeroBasePosX = 240.0f;
	float playHeroBasePosY = 190.0f;
	float playHeroBasePosZ = -280.0f;
	
	/// <summary>
	/// The 800x480 design resolution that the screen-fit math in Start measures the real screen
	/// against.
	/// </summary>
	float baseScreenW = 800.0f;
	float baseScreenH = 480.0f;
	float screenRate = 1.0f;
	float screenOffsetLeft = 50.0f;
	float screenOffsetRight = 50.0f;
	float screenOffsetUp = 110.0f;
	float screenOffsetDown = 110.0f;
	
	float subHpNum;
	float subHpNumCheckTimer;
	
	
	GameObject decoHero1;
	GameObject decoHero2;
	GameObject decoBoss;
	
	
	//Camera
	float screenCutW;
	float screenCutH;
	float screenW;
	float screenH;
	float layerSpeedRate;
	/// <summary>
	/// Width of one map section. Start resets the camera limits to the span 0..mapPartW, and sets
	/// mapLimitW and layer0W again from the chapter.
	/// </summary>
	float mapPartW = 1598.0f;
	float mapLimitW = 4796.0f;
	float mapLimitH = 540.0f;
	float mapLimitStart;
	float mapLimitEnd = 1598.0f;
	bool isOpenRoad;
	
	float layer0W = 4796.0f;
	float layer1W = 1014.0f;
	
	
	/// <summary>
	/// Overwritten in Start by the camera's scene orthographicSize, then shrunk on screens wider
	/// than 5:3.
	/// </summary>
	float mapCamBaseSize = 240.0f;
	float mapCamZoomSpeed = 1.15f;
    float mapCamZoomLimit = 60.0f;


	//shake Cam
	int mapCamShakeType;
	int mapCamShakeAni;
	float mapCamShakeValue;
	float mapCamShakeDuration;
	float mapCamShakeTime;
	
	float mapCamPosX;
	float mapCamPosY;
	float mapCamMoveX;
	float mapCamMoveY;
	float mapCamSmooth = 2.0f;
	float mapCamMoveSpeed = 400.0f;
	float mapCamW = 800.0f;
	float mapCamH = 480.0f;
	float mapCamHalfW;
	
	float mapCamHeroOffsetX = 100.0f;
	
	float mapCamOffsetY = 90.0f;
	
	GameObject mapCamTarget;
	int mapCamMode;
	float mapCamActionTime;
	float memoMapCamActionTime;
	
	//Condition
    float btlPlayTime;
	int playTime;
	bool isTimer;
	
	int mapID;
	int playHeroEA;

	int heroIndex;
	public CharacterData[] heroD;
	
	float hpAniTimer;
	float hpAni;
	bool isHpAniUp;
	
	public int potionEA;
	public int potionUse;
	
	public float potionCoolTime = 10.0f;
	public float potionCool;
	float buffSecCheckTime;
	
	int keyCounter;
	int massKeyCounter;
	int logKeyCounter;
	
	/// <summary>
	/// The player hero is added here in Start, so it is the first entry.
	/// </summary>
	ArrayList arrCharacters =  new ArrayList();
	ArrayList arrGroupGenList = new ArrayList();
	
	//Mission Mode : Defence Mode, mission of boss generator
	int missionMode;
	
	//Boss Data
	int bossId;
	int bosslv = 1;
	
	//Gen Data
	int genMaxCount = 1;
	int genMinLevel;
	int genMaxLevel;
	int genPosition;
	
	float nextGenChecker;
	
	
	

    public ArrayList arrGen = new ArrayList();
	ArrayList copyArrGen = new ArrayList();

    public ArrayList arrSingleTrapGen = new ArrayList();
    public ArrayList arrFireTrapGen = new ArrayList();

	float buffSoundChecker;
	bool isRightSet;
	bool isBossGateOpen;
	float memoMapSetTime;

	float bossHelpTimeGap = 60.0f;
	float bossHelpTimer;
	
	int groupMinAIEA;
	int groupMaxAIEA;
	int objectGenEA;

    public int[] patternTrap;
    bool isPatternTrap;
    int patternTrapSec;
    int[] rockPattern;

	GameObject enemyInfoPanel;
	GameObject progEnemyHp;
	GameObject sprEnemyFace;
	GameObject lblEnemyName;
	public GameObject lastTarget;
	float enemyInfoTime;
	float enemyInfoTimeGap = 1.2f;
	
	public int tagCount;
	public bool isUsedSkill;
	public int usedATSkillCount;
	public bool isUsedASSkill;
	public bool isUsedSPSkill;
	int prologScequence;
	float prologNextTimer;
	int bossScequence;

	//TUTORIAL
	bool isTutorialPause;
	GameObject tuto;
	TutorialManager tutoMgr;

    int jailCount;
    GameObject jailEftFrontGO;
    GameObject jailEftRearGO;

	bool isResourcePreLoad = true;

	//QUEST AB
	bool isQAB_GetItem_Goblin_ToughLether;
	bool isQAB_GetItem_Goblin_BrokenClub;
	bool isQAB_GetItem_Goblin_Helmet;
	bool isQAB_GetItem_Goblin_UnderWear;
	bool isQAB_GetItem_Goblin_StrangeMap;
	bool isQAB_GetItem_Orc_RustySword;
	bool isQAB_GetItem_Orc_IronOre;
	bool isQAB_GetItem_Orc_IronOre2;
	bool isQAB_GetItem_Goblin_CrackedBow;
	bool isQAB_GetItem_Golem_Moss;
	bool isQAB_GetItem_Golem01_Core;
	bool isQAB_GetItem_SecretMail;
	bool isQAB_GetItem_ForestMap;
	bool isQAB_GetItem_WeedBunch;
	bool isQAB_GetItem_WeedBunch2;
	bool isQAB_GetItem_PoisonBottle;
	bool isQAB_GetItem_OrcMask;
	bool isQAB_GetItem_OrcMask2;
	bool isQAB_GetItem_HeadBird;
	bool isQAB_GetItem_HeadBird2;
	bool isQAB_GetItem_FishyMark;
	bool isQAB_GetItem_OrderPaper1;
	bool isQAB_GetItem_OrderPaper2;
	bool isQAB_GetItem_StrangeMap2;
	bool isQAB_GetItem_WinterClose;
	bool isQAB_GetItem_WinterClose2;
	bool isQAB_GetItem_EarPlug;
	bool isQAB_GetItem_Goblin_Leather;
	bool isQAB_GetItem_Spear_Armor;
	bool isQAB_GetItem_Spear_Horn;
	bool isQAB_GetItem_Orc_WinterClose;
	bool isQAB_GetItem_WhiteHair;
	bool isQAB_GetItem_WhiteBear_Leather;
	bool isQAB_GetItem_Goblin04_Helmet;
	bool isQAB_GetItem_Goblin04_Helmet2;
	bool isQAB_GetItem_Orc04_Armor;
	bool isQAB_GetItem_Orc04_Leather;
	bool isQAB_GetItem_MagmaGolemTrace;
	bool isQAB_GetItem_MagmaGolemPiece;
	bool isQAB_GetItem_MagmaGolemMark;

    StringBuilder sb = new StringBuilder();

	/// <summary>
	/// Awake runs before Start, so heroGO and the other prefabs are loaded before Start
	/// instantiates the hero. Any Inspector values in these public fields are replaced.
	/// </summary>
	private void Awake(){		
		enemyGO = Utility.GetBattleMonstersPrefab("Monsters/Prefabs/Enemy");
		friendGO = Utility.GetBattleHerosPrefab("Heros/Prefabs/Friend");
		heroGO = Utility.GetBattleHerosPrefab("Heros/Prefabs/Hero");
		massGO = Utility.GetBattleMapsPrefab("Maps/MapPublic/Prefabs/Mass");
		hpBarGO = Utility.GetBattleUIsPrefab("UIs/NGUI UIs/Prefabs/Panel HpBar");
	}

	// Use this for initialization
	void Start ()
	{
		netLoaderGO = GameObject.Find("NetLoader");
		NetLoad.IsFreeLoad(true, true);
		

		// Read from the scene camera before any aspect correction, so the base size and the camera
		// size start out equal.
		mapCamBaseSize = mapCamera.orthographicSize;
		screenW = mapCamera.GetScreenWidth();
		screenH = mapCamera.GetScreenHeight();
		
		float settingScreenRate = baseScreenW / baseScreenH;
		float realScreenRate = screenW / screenH;

        // Chapter 0 uses map 0 with a 4796-wide map. Every other chapter uses its own number as
        // the map ID and a 6394-wide map.
        if (chapter == 0)
        {
            mapID = 0;
            mapLimitW = 4796.0f;
            layer0W = 4796.0f;
        }
        else
        {
            mapID = chapter;
            mapLimitW = 6394.0f;
            layer0W = 6394.0f;
        }

		// The camera is limited to the first map section at the start.
		mapLimitStart = 0;
		mapLimitEnd = mapPartW;
		

        ChangeMap(mapID);

        // Random map data and the extra layer and ground objects are created only for maps above
        // 0.
        if (mapID > 0)
        {
            Xmls.Instance.LoadXmlRandMapData(mapID);
            CreateMapLayerObjects(mapID);
            CreateGroundObjects(mapID);
        }
		
		if(isDundeon)
        {
			SetDundeonData();
		}
        else
        {
			SetEnemyData();
		}
		
		
		
		// Horizontal space left over at the design height, halved per side. At 1024x768: 1.28 *
		// 0.625 = 0.8, 800 - 640 = 160, halved to 80. At 1920x1080: 2.4 * 0.444 = 1.067, 800 -
		// 853.3 = -53.3, halved to about -26.7.
		screenCutW = (baseScreenW) - ((baseScreenW)*((screenW/baseScreenW) * (baseScreenH / screenH)));
		screenCutW = screenCutW / 2;
		
		// Only screens wider than 5:3 give a negative cut. At 1920x1080, (-53.3 / 800) * 240 =
		// -16, so a size of 240 becomes 224. Both values get the same change so they stay equal.
		if (screenCutW < 0)
        {
			mapCamBaseSize += ((screenCutW*2) / baseScreenW) * 240; 
			mapCamera.orthographicSize += ((screenCutW*2) / baseScreenW) * 240;
		}
		
		screenCutH = 0;
		
		// At 1080 pixels high this is 480 / 1080 ≈ 0.444.
		screenRate = (baseScreenH) / screenH;
		
		float originRate = screenOffsetLeft + screenOffsetRight;
		// Must come after layer0W is set from the chapter. For chapter 0: (1014 - 800) / (4796 -
		// 800 - 100) = 214 / 3896 ≈ 0.055. For other chapters: 214 / 5494 ≈ 0.039.
		layerSpeedRate = (layer1W - baseScreenW) / (layer0W - baseScreenW - (originRate));
		
		// On screens wider than the design ratio, mapLayer2 is scaled up by the ratio. At 16:9
		// that is 1.778 / 1.667 ≈ 1.067.
		if (settingScreenRate < realScreenRate)
        {
			Vector3 layerScale = mapLayer2.GetComponent<Transform>().localScale;
			layerScale.x = (realScreenRate) / (settingScreenRate);
			layerScale.y = (realScreenRate) / (settingScreenRate);
			mapLayer2.GetComponent<Transform>().localScale = layerScale;
		}
		
		//PLAY HERO
		playHero = Instantiate(heroGO, genPointL , heroGO.transform.localRotation) as GameObject;
		mapCamTarget = playHero;
		mapCamMode = CodeDefine.CAMERA_DEFAULT;
		
		playHeroAniCtrl = playHero.GetComponent<CharacterAniController>();
		playHeroCharData = playHero.GetComponent<CharData>();
		playHeroAniGO = Utility.FindGameObject(playHero, "Character");
		
		arrCharacters.Add(playHero);
		
		// GameObject.Find returns only active objects, so these panels must be active when Start
		// runs. The trap guide is hidden only at the end of Start.
		skillBtnsGO = GameObject.Find("Panel Skill Buttons");
		trapGuideGO = GameObject.Find("PanelTrapGuide");

		enemyInfoPanel = GameObject.Find("Panel EnemyInfo");
		progEnemyHp = Utility.FindGameObject(enemyInfoPanel, "Progress Bar");
		sprEnemyFace = Utility.FindGameObject(enemyInfoPanel, "SprFace");
		lblEnemyName = Utility.FindGameObject(enemyInfoPanel, "Label Name");

        isQAB_GetItem_Goblin_ToughLether = UserData.Instance.UserQuestExistInMyQuest(101, 1);
        isQAB_GetItem_Goblin_BrokenClub = UserData.Instance.UserQuestExistInMyQuest(103, 0);
        isQAB_GetItem_Goblin_StrangeMap = UserData.Instance.UserQuestExistInMyQuest(105, 2);
        isQAB_GetItem_Golem_Moss = UserData.Instance.UserQuestExistInMyQuest(113, 1);
        isQAB_GetItem_Golem01_Core = UserData.Instance.UserQuestExistInMyQuest(113, 2);
        isQAB_GetItem_SecretMail = UserData.Instance.UserQuestExistInMyQuest(114, 2);
        isQAB_GetItem_ForestMap = UserData.Instance.UserQuestExistInMyQuest(115, 2);
        isQAB_GetItem_WeedBunch = UserData.Instance.UserQuestExistInMyQuest(117, 0);
        isQAB_GetItem_OrcMask = UserData.Instance.UserQuestExistInMyQuest(121, 0);
        isQAB_GetItem_HeadBird = UserData.Instance.UserQuestExistInMyQuest(121, 1);
        isQAB_GetItem_OrderPaper1 = UserData.Instance.UserQuestExistInMyQuest(121, 3);
        isQAB_GetItem_StrangeMap2 = UserData.Instance.UserQuestExistInMyQuest(125, 1);
        isQAB_GetItem_WinterClose = UserData.Instance.UserQuestExistInMyQuest(125, 4);
        isQAB_GetItem_Goblin_Leather = UserData.Instance.UserQuestExistInMyQuest(132, 0);
        isQAB_GetItem_Spear_Armor = UserData.Instance.UserQuestExistInMyQuest(132, 1);
        isQAB_GetItem_Spear_Horn = UserData.Instance.UserQuestExistInMyQuest(132, 2);
        isQAB_GetItem_Orc_WinterClose = UserData.Instance.UserQuestExistInMyQuest(132, 3);
        isQAB_GetItem_WhiteHair = UserData.Instance.UserQuestExistInMyQuest(132, 4);
        isQAB_GetItem_WhiteBear_Leather = UserData.Instance.UserQuestExistInMyQuest(133, 1);
        isQAB_GetItem_Goblin04_Helmet = UserData.Instance.UserQuestExistInMyQuest(136, 1);
        isQAB_GetItem_MagmaGolemPiece = UserData.Instance.UserQuestExistInMyQuest(143, 1);
        isQAB_GetItem_MagmaGolemMark = UserData.Instance.UserQuestExistInMyQuest(144, 0);
        

        // xmls is not assigned earlier in Start, so this block finds the "Xml" object or creates
        // it with an Xmls component. SetPlayerHero is called only inside this block.
        if (xmls == null)
        {
            GameObject XmlGO = GameObject.Find("Xml");
            if (XmlGO == null) {
                GameObject newGO = new GameObject();
                newGO.AddComponent<Transform>();
                newGO.AddComponent<Xmls>();
                newGO.name = "Xml";
                xmls = newGO.GetComponent<Xmls>();
            } else {
                xmls = XmlGO.GetComponent<Xmls>();
            }
            SetPlayerHero();            
            keyCounter++;
            XmlGO = null;
        }        

        // The black fade-in runs only for chapter 0, or for chapters 1 to 4 once that chapter's
        // dungeon has been cleared. Higher chapters never get it here.
        if (chapter == 0 || (chapter == 1 && UserData.Instance.clearDungeonChapter1 > 0) || (chapter == 2 && UserData.Instance.clearDungeonChapter2 > 0) || (chapter == 3 && UserData.Instance.clearDungeonChapter3 > 0) || (chapter == 4 && UserData.Instance.clearDungeonChapter4 > 0))
        {
            CreateBlend(CodeDefine.BLEND_BLACK);
            SetBlendFadeOut(1.0f, 4.0f);
            SetBlendEnd();
        }
		
		initSceuence = (int)SCEUENCE_INIT.INIT;
		
		// Caps the potions brought into battle at 3. A user holding 5 gets 3, and one holding 2
		// gets 2.
		if (UserData.Instance.getUserPotion() >= 3)
			potionEA = 3;
		else
			potionEA = UserData.Instance.getUserPotion();
		
		potionUse = 0;
		
		// Trap data is loaded last, and then the trap guide panel is hidden.
		LoadTrapDatas();

        trapGuideGO.SetActive(false);
	}
}
