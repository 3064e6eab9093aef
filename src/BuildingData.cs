/*
 * Drives one building on the town map. It holds the building's table row, timer state and child
 * display objects, and each frame checks elapsed time on the UserData clock against the current
 * timer. The entry methods (BuildingBd, upgradingBd, PlantProductInBd, RewardProductInBd,
 * SpecialOpenInBd) set workingStartTime, workingTimeMax and a flag. Update measures elapsed
 * seconds, picks animation clips and calls a Complete method when a timer runs out. HarvestProduct
 * and RewardProduct then pay out through the map UI and clear the flags. Awake must run before any
 * other member is used, because it finds the child objects by name; the bubble is rebuilt only
 * when isBubbleRefreshed has been cleared.
 */
using UnityEngine;
using System;
using System.IO;

public class BuildingData : MonoBehaviour 
{
	/// <summary>
	/// Full length of the progress bar. The WorkingTime setter scales it by elapsed/max, so 30 of
	/// 60 seconds gives a width of 28.
	/// </summary>
	public const float MAX_BAR_WIDTH = 56;
	/// <summary>
	/// Bar height. It stays fixed whatever the progress is.
	/// </summary>
	public const float MAX_BAR_HEIGHT = 6;
	
	/// <summary>
	/// Awake overwrites all of these child references with name lookups, so values assigned in the
	/// inspector do not survive.
	/// </summary>
	public GameObject	objBd;
	/// <summary>
	/// Main building sprite. The work methods switch its clips by name: "stand", "work_0" to
	/// "work_2" and "complete".
	/// </summary>
	public tk2dAnimatedSprite	sprBd;
	/// <summary>
	/// Construction overlay. SetBdState shows it in place of objBd during Building and Upgrading,
	/// and Update chooses its clip index 0, 1 or 2 from progress.
	/// </summary>
	public GameObject	objConstruct;
	public tk2dAnimatedSprite	sprAniConstruct;
	/// <summary>
	/// Parent of the result icon, the rotten marker and the face thumbnail. Update shows or hides
	/// it depending on zoom, visit mode and state.
	/// </summary>
	public GameObject	objBubble;
	/// <summary>
	/// Thumbnail created by CreateThumbnail as a child of objBubble. Code that switches between
	/// face and icon enables or disables its MeshRenderer, and Update activates the object itself
	/// whenever faceUrl is non-empty.
	/// </summary>
	public GameObject	faceGO;
	public GameObject	sprBubbleResult;
	public GameObject	sprBubbleRotten;
	/// <summary>
	/// Selection marker. The Selected setter deactivates it.
	/// </summary>
	public GameObject	objAniSelect;
	public tk2dAnimatedSprite	sprAniSelect;
	/// <summary>
	/// Ready indicator. Update shows it only for an idle "make" building in Working state that is
	/// not harvesting, and only in the player's own town.
	/// </summary>
	public GameObject	objReady;
	public tk2dAnimatedSprite	sprAniReady;
	/// <summary>
	/// Progress group holding the bar and the blinking text. The WorkingAnimation setter and Update
	/// toggle it.
	/// </summary>
	public GameObject	objAniWorking;
	public tk2dSlicedSprite sprWorkingBar;
	public GameObject	objWorkingFont;
	
	/// <summary>
	/// The building's state machine, read by Update's switch and applied by SetBdState. Placing and
	/// RePlacing draw the building at 70% alpha. Building and Upgrading show the construction
	/// overlay; Working and Stop show the building itself.
	/// </summary>
	public enum BdState {
		Placing,
		RePlacing,
		Building,
		Working,
		Upgrading,
		Stop
	}
	
	//--------------------------------
	public XmlData.XmlBuilding		refBd;
	public int						buyPriceType;
	
	/// <summary>
	/// Recorded by PlantProductInBd together with bdProductIndex. refProduct is the table row those
	/// two select, and later harvest and bubble code reads it.
	/// </summary>
	public BdProductType			bdProductType;
	public int						bdProductIndex;
	public XmlData.XmlProduct		refProduct;
	/// <summary>
	/// Current state. In this class only SetBdState assigns it.
	/// </summary>
	public BdState					curBdState;
	public bool						_selected	= false;
	//--------------------------------
 	public int						bdKey;
	/// <summary>
	/// Starts at 1 in InitBd and goes up by one when an upgrade timer runs out. Upgrade effect
	/// arrays are read at bdLevel - 2, so level 2 uses entry 0.
	/// </summary>
	public int						bdLevel;
	/// <summary>
	/// Backing field for RotateState.
	/// </summary>
	public bool						rotated;
    public Vector2					buildTilePos;
	/// <summary>
	/// Width and height of the sprite bounds, captured by InitBd after the "stand" clip is built.
	/// </summary>
	public float					sprBdWidth;
	public float					sprBdHeight;
	/// <summary>
	/// Sprite colour captured by InitBd before any state tint is applied.
	/// </summary>
	public Color					sprBdOriginColor;
	public bool						tutorialBd;
	
	//--------------------------------
	public int						durability;
	/// <summary>
	/// InitBd sets exp to 0 and expMax to 100.
	/// </summary>
	public int						exp;					
	public int						expMax;								
	public bool						building				= false;	//건축중 or 업그레이드중
	public bool						working					= false;	//농산물 생산중
	/// <summary>
	/// Set by upgradingBd and cleared by WorkingBd when the upgrade timer ends.
	/// </summary>
	public bool						upgrading				= false;	
	public bool						harvesting				= false;	//농산물 수확중
	public bool						rewarding				= false;	//보상품 생산중
	/// <summary>
	/// Set in Update when a harvest waits past its limit and no face is attached. When it is true,
	/// HarvestProduct pays nothing and sends rotten quest actions instead.
	/// </summary>
	public bool						rottened				= false;

	/// <summary>
	/// Backing field for WorkingAnimation. Assign through the property so the bubble and progress
	/// objects follow.
	/// </summary>
	public bool						mWorkingAnimation		= false;
	/// <summary>
	/// Start of the current timer. The Instant methods move it back by workingTimeMax, so the
	/// elapsed time is at or just past the maximum and the timer expires on the next frame the
	/// clock has advanced.
	/// </summary>
	public DateTime					workingStartTime;
	/// <summary>
	/// Refreshed at the start of each Update. While mapMgr.buildingDataUpdateBreak is set it is
	/// pinned to workingStartTime, so elapsed time reads zero and no timer advances.
	/// </summary>
	public DateTime					nowTime;
	public float					mWorkingTime;
	/// <summary>
	/// Length of the current timer in seconds. Its source depends on the entry method: buildTime,
	/// upgradeTime, productTime cut by level, rewardTime, or a training length.
	/// </summary>
	public float					workingTimeMax;
	/// <summary>
	/// Moment the harvest wait began, set by CompletePlantProduct. Update measures the rot limit
	/// from it.
	/// </summary>
	public DateTime					rottenStarTime;
	
	/// <summary>
	/// Backing field for ResultAnimation. Its setter also asks for a bubble rebuild.
	/// </summary>
	public bool						mResultAnimation		= false;
	/// <summary>
	/// Set when work completes. The training bubble branches read resultSpriteName.
	/// </summary>
	public string					resultAtlasName;
	public string					resultSpriteName;

	/// <summary>
	/// A non-empty value switches the bubble to alternate between a face thumbnail and the icon. It
	/// also halves reward payouts and keeps finished produce from being marked rotten. Placing,
	/// Stop, harvest and reward methods reset it to empty.
	/// </summary>
	public string					faceUrl					= string.Empty;
	public float					faceAniTimeGap			= 1.2f;			//애니메이션 간격
	/// <summary>
	/// Flipped every faceAniTimeGap seconds by the final branch of Update while a faceUrl is set.
	/// The bubble rebuild then shows the face or the icon to match.
	/// </summary>
	public bool						isFaceDraw				= false;
	/// <summary>
	/// Time.time at which the next face/icon flip is due.
	/// </summary>
	public float					faceAniTime				= 0.0f;

	public int						socialType				= 0;			//1: 훔쳐가는 상태, 2: 도와주는 상태
	/// <summary>
	/// False means the next Update rebuilds the bubble layout once and sets it back to true. The
	/// ResultAnimation setter and the face flip clear it.
	/// </summary>
	private bool					isBubbleRefreshed		= false;
	
	//--------------------------------
	public bool						isTrainingAni			= false;
	//--------------------------------
	
	private MapManager				mapMgr;
	private float					trainTimeChecker;
	/// <summary>
	/// Zoom scale above which Update hides the bubble and the progress bar.
	/// </summary>
	private float					bubbleOffScale			= 3.3f;
	private Color					fadeColor				= new Color(1, 1, 1, 0);	//알파
	private Color					whiteColor				= new Color(1, 1, 1, 1);

	/// <summary>
	/// Finds the map manager and every child object by name. The scene must contain "Map Manager"
	/// and the prefab must contain each named child, or a later GetComponent call fails on null.
	/// Everything else in the class relies on these references.
	/// </summary>
	void Awake()
	{
		GameObject map = GameObject.Find("Map Manager");
		mapMgr = map.GetComponent<MapManager>();
		
		objBd = Utility.FindGameObject(this.gameObject, "Bd");
		sprBd = objBd.GetComponent<tk2dAnimatedSprite>();

		objConstruct = Utility.FindGameObject(this.gameObject, "Construct");
		sprAniConstruct = objConstruct.GetComponent<tk2dAnimatedSprite>();
		
		objBubble = Utility.FindGameObject(this.gameObject, "Bubble");
		sprBubbleResult	= Utility.FindGameObject(objBubble, "SprResult");
		sprBubbleRotten	= Utility.FindGameObject(objBubble, "SprRotten");
		
		objAniSelect = Utility.FindGameObject(this.gameObject, "AniSelect");
		sprAniSelect = objAniSelect.GetComponent<tk2dAnimatedSprite>();

		objReady = Utility.FindGameObject(this.gameObject, "AniReady");
		sprAniReady = objReady.GetComponent<tk2dAnimatedSprite>();
		
		objAniWorking = Utility.FindGameObject(this.gameObject, "AniWorking");
		sprWorkingBar = Utility.FindGameObject(objAniWorking, "Bar").GetComponent<tk2dSlicedSprite>();
		objWorkingFont = Utility.FindGameObject(objAniWorking, "Working");
	}
	
	/// <summary>
	/// Clears every indicator so a new building starts plain. It then builds the face thumbnail for
	/// the current faceUrl and hides its renderer. This needs objBubble and sprBubbleResult from
	/// Awake, because CreateThumbnail parents the thumbnail under them.
	/// </summary>
	void Start ()
	{
		if (objReady.activeSelf)
		{
			objReady.SetActive(false);
		}
		objBubble.SetActive(false);
		objAniWorking.SetActive(false);
		sprBubbleResult.SetActive(false);
		sprBubbleRotten.SetActive(false);
		
		CreateThumbnail(faceUrl);
        if (faceGO != null) 
		{
            faceGO.GetComponent<MeshRenderer>().enabled = false;
        }
		
	}


	/// <summary>
	/// Drops references to the children and the manager. It then unloads unused assets and forces a
	/// garbage collection, which happens once for every building destroyed.
	/// </summary>
	void OnDestroy()
	{
		objBd = null;
		sprBd = null;
		objConstruct = null;
		sprAniConstruct = null;
		objBubble = null;
        if (faceGO != null)
            faceGO = null;
		sprBubbleResult	= null;
		sprBubbleRotten = null;
		objAniSelect = null;
		sprAniSelect = null;
		objReady = null;
		sprAniReady = null;
		objAniWorking = null;
		sprWorkingBar = null;
		objWorkingFont = null;
		resultAtlasName = null;
		resultSpriteName = null;
		faceUrl = null;

		mapMgr = null;

        Resources.UnloadUnusedAssets();
        System.GC.Collect();
	}
	
	/// <summary>
	/// Per-frame driver in three phases. First, the state switch advances timers and animations.
	/// Next, the zoom and selection rules set bubble visibility. Last, Update either rebuilds the
	/// bubble once after a change or, when nothing is pending, advances the face/icon flip.
	/// </summary>
	void Update ()
	{
        // The face object's active state follows whether faceUrl is non-empty. Whether it is
        // actually drawn is decided separately by its MeshRenderer in the rebuild below.
        if (faceGO != null)
        {
            if (faceUrl != null && faceUrl != string.Empty)
            {
                if (!faceGO.active) faceGO.SetActive(true);
            }
            else
            {
                if (faceGO.active) faceGO.SetActive(false);
            }
        }

		// When the map asks for a pause, pinning nowTime to the start makes elapsed time zero for
		// every timer in this frame.
		if (mapMgr.buildingDataUpdateBreak == false)
		{
			nowTime = UserData.Instance.NowTime();
		}
		else
		{
			nowTime = workingStartTime;
		}
		
		switch (curBdState)
		{
			case BdState.Placing:
			{
				if (objReady.activeSelf) 	objReady.SetActive(false);
				break;
			}
			case BdState.RePlacing:
			{
				if (objReady.activeSelf) 	objReady.SetActive(false);
				break;
			}
			// Construction timer. Example with workingTimeMax 100: 30 s elapsed gives a ratio of
			// 0.3 and clip 0, 50 s gives clip 1, 85 s gives clip 2, and over 100 s calls
			// WorkingBd, which moves the building to Working.
			case BdState.Building:
			{
				if (objReady.activeSelf) 	objReady.SetActive(false);
				
				if (building)
				{
					// Assigning through WorkingTime also resizes the progress bar while
					// WorkingAnimation is on.
					WorkingTime = (float)(nowTime - workingStartTime).TotalSeconds;
					
					// The comparison is strict, so a timer exactly at its maximum keeps animating
					// for one more frame.
					if (WorkingTime > workingTimeMax)
					{
						WorkingBd();
					}
					else if ((WorkingTime / workingTimeMax) < 0.4f)
					{
						// Play is called only when the clip differs, so the clip is not restarted
						// every frame.
						if (sprAniConstruct.clipId != 0)	sprAniConstruct.Play(0);
					}
					else if ((WorkingTime / workingTimeMax) >= 0.4f && (WorkingTime / workingTimeMax) < 0.8f)
					{
						if (sprAniConstruct.clipId != 1)	sprAniConstruct.Play(1);
					}
					else
					{
						if (sprAniConstruct.clipId != 2)	sprAniConstruct.Play(2);
					}	
				}
				break;
			}
			case BdState.Working:
			{
				// Production timer. When it expires the work type decides the completion path;
				// while it runs, the clips show progress.
				if (working)
				{
					WorkingTime = (float)(nowTime - workingStartTime).TotalSeconds;
					
					if (WorkingTime > workingTimeMax)
					{
						if (refBd.bdType == "bd")
						{
							if (refBd.bdWorkType == "make")
							{
								if (objReady.activeSelf) 	objReady.SetActive(false);
								// CompletePlantProduct clears working, so this completion branch
								// runs only once. Each listed product then sends two achievement
								// updates of 1; indices not listed send none.
								CompletePlantProduct();
								
								//201505 추가 업적용
								if(refBd.bdNameEng == "farm")
								{
									if(refProduct.index == (int)FarmProduct_.Boori) 
									{
										UserData.Instance.UserSendMyAchivement((int)AchName.FarmBoori, 1);
										UserData.Instance.UserSendMyAchivement((int)AchName.FarmBori, 1);
									}
									else if(refProduct.index == (int)FarmProduct_.Potato) 
									{
										UserData.Instance.UserSendMyAchivement((int)AchName.FarmPotato, 1);
										UserData.Instance.UserSendMyAchivement((int)AchName.FarmPotato2, 1);
									}
									else if(refProduct.index == (int)FarmProduct_.Corn) 
									{
										UserData.Instance.UserSendMyAchivement((int)AchName.FarmCorn, 1);
										UserData.Instance.UserSendMyAchivement((int)AchName.FarmCorn2, 1);
									}
									else if(refProduct.index == (int)FarmProduct_.Tomato) 
									{
										UserData.Instance.UserSendMyAchivement((int)AchName.FarmTomato, 1);
										UserData.Instance.UserSendMyAchivement((int)AchName.FarmTomato2, 1);
									}
									else if(refProduct.index == (int)FarmProduct_.Grape) 
									{
										UserData.Instance.UserSendMyAchivement((int)AchName.FarmGrape, 1);
										UserData.Instance.UserSendMyAchivement((int)AchName.FarmGrape2, 1);
									}
									else if(refProduct.index == (int)FarmProduct_.Apple) 
									{
										UserData.Instance.UserSendMyAchivement((int)AchName.FarmApple, 1);
										UserData.Instance.UserSendMyAchivement((int)AchName.FarmApple2, 1);
									}
									else if(refProduct.index == (int)FarmProduct_.Carrot) 
									{
										UserData.Instance.UserSendMyAchivement((int)AchName.FarmCarrot, 1);
										UserData.Instance.UserSendMyAchivement((int)AchName.FarmCarrot2, 1);
									}
									else if(refProduct.index == (int)FarmProduct_.Moo) 
									{
										UserData.Instance.UserSendMyAchivement((int)AchName.FarmMoo, 1);
										UserData.Instance.UserSendMyAchivement((int)AchName.FarmMoo2, 1);
									}
								}
								else if(refBd.bdNameEng == "logging")
								{
									if(refProduct.index == (int)LogginProduct_.Bamboo) 
									{
										UserData.Instance.UserSendMyAchivement((int)AchName.LogBamboo, 1);
										UserData.Instance.UserSendMyAchivement((int)AchName.LogBamboo2, 1);
									}
									else if(refProduct.index == (int)LogginProduct_.Log) 
									{
										UserData.Instance.UserSendMyAchivement((int)AchName.LogLog, 1);
										UserData.Instance.UserSendMyAchivement((int)AchName.LogLog2, 1);
									}
									else if(refProduct.index == (int)LogginProduct_.HalfTimber) 
									{
										UserData.Instance.UserSendMyAchivement((int)AchName.LogHalfTimber, 1);
										UserData.Instance.UserSendMyAchivement((int)AchName.LogHalfTimber2, 1);
									}
									else if(refProduct.index == (int)LogginProduct_.Plywood) 
									{
										UserData.Instance.UserSendMyAchivement((int)AchName.LogPlywood, 1);
										UserData.Instance.UserSendMyAchivement((int)AchName.LogPlywood2, 1);
									}
									else if(refProduct.index == (int)LogginProduct_.BambooCraft) 
									{
										UserData.Instance.UserSendMyAchivement((int)AchName.LogBambooCraft, 1);
										UserData.Instance.UserSendMyAchivement((int)AchName.LogBambooCraft2, 1);
									}
									else if(refProduct.index == (int)LogginProduct_.File) 
									{
										UserData.Instance.UserSendMyAchivement((int)AchName.LogFile, 1);
										UserData.Instance.UserSendMyAchivement((int)AchName.LogFile2, 1);
									}
									else if(refProduct.index == (int)LogginProduct_.FileCraft) 
									{
										UserData.Instance.UserSendMyAchivement((int)AchName.LogFileCraft, 1);
										UserData.Instance.UserSendMyAchivement((int)AchName.LogFileCraft2, 1);
									}
									else if(refProduct.index == (int)LogginProduct_.PlywoodFile) 
									{
										UserData.Instance.UserSendMyAchivement((int)AchName.LogSawPlywood, 1);
										UserData.Instance.UserSendMyAchivement((int)AchName.LogSawPlywood2, 1);
									}
								}
								else if(refBd.bdNameEng == "stockfarm")
								{
									if(refProduct.index == (int)StockProduct_.Rabbit) 
									{
										UserData.Instance.UserSendMyAchivement((int)AchName.CattleRabbit, 1);
										UserData.Instance.UserSendMyAchivement((int)AchName.CattleRabbit2, 1);
									}
									else if(refProduct.index == (int)StockProduct_.Chicken) 
									{
										UserData.Instance.UserSendMyAchivement((int)AchName.CattleChicken, 1);
										UserData.Instance.UserSendMyAchivement((int)AchName.CattleChicken2, 1);
									}
									else if(refProduct.index == (int)StockProduct_.Duck) 
									{
										UserData.Instance.UserSendMyAchivement((int)AchName.CattleDuck, 1);
										UserData.Instance.UserSendMyAchivement((int)AchName.CattleDuck2, 1);
									}
									else if(refProduct.index == (int)StockProduct_.Goat) 
									{
										UserData.Instance.UserSendMyAchivement((int)AchName.CattleGoat, 1);
										UserData.Instance.UserSendMyAchivement((int)AchName.CattleGoat2, 1);
									}
									else if(refProduct.index == (int)StockProduct_.Sheep) 
									{
										UserData.Instance.UserSendMyAchivement((int)AchName.CattleSheep, 1);
										UserData.Instance.UserSendMyAchivement((int)AchName.CattleSheep2, 1);
									}
									else if(refProduct.index == (int)StockProduct_.Pig) 
									{
										UserData.Instance.UserSendMyAchivement((int)AchName.CattlePig, 1);
										UserData.Instance.UserSendMyAchivement((int)AchName.CattlePig2, 1);
									}
									else if(refProduct.index == (int)StockProduct_.Horse) 
									{
										UserData.Instance.UserSendMyAchivement((int)AchName.CattleHorse, 1);
										UserData.Instance.UserSendMyAchivement((int)AchName.CattleHorse2, 1);
									}
									else if(refProduct.index == (int)StockProduct_.Cow) 
									{
										UserData.Instance.UserSendMyAchivement((int)AchName.CattleCow, 1);
										UserData.Instance.UserSendMyAchivement((int)AchName.CattleCow2, 1);
									}
								}
								else if(refBd.bdNameEng == "mine")
								{
									if(refProduct.index == (int)StoneProduct_.Coal) 
									{
										UserData.Instance.UserSendMyAchivement((int)AchName.MineCoal, 1);
										UserData.Instance.UserSendMyAchivement((int)AchName.MineCoal2, 1);
									}
									else if(refProduct.index == (int)StoneProduct_.Iron) 
									{
										UserData.Instance.UserSendMyAchivement((int)AchName.MineIron, 1);
										UserData.Instance.UserSendMyAchivement((int)AchName.MineIron2, 1);
									}
									else if(refProduct.index == (int)StoneProduct_.Silver) 
									{
										UserData.Instance.UserSendMyAchivement((int)AchName.MineSilver, 1);
										UserData.Instance.UserSendMyAchivement((int)AchName.MineSilver2, 1);
									}
									else if(refProduct.index == (int)StoneProduct_.Gold) 
									{
										UserData.Instance.UserSendMyAchivement((int)AchName.MineGold, 1);
										UserData.Instance.UserSendMyAchivement((int)AchName.MineGold2, 1);
									}
									else if(refProduct.index == (int)StoneProduct_.Emerald) 
									{
										UserData.Instance.UserSendMyAchivement((int)AchName.MineEmerald, 1);
										UserData.Instance.UserSendMyAchivement((int)AchName.MineEmerald2, 1);
									}
									else if(refProduct.index == (int)StoneProduct_.Ruby) 
									{
										UserData.Instance.UserSendMyAchivement((int)AchName.MineRuby, 1);
										UserData.Instance.UserSendMyAchivement((int)AchName.MineRuby2, 1);
									}
									else if(refProduct.index == (int)StoneProduct_.Sapphire) 
									{
										UserData.Instance.UserSendMyAchivement((int)AchName.MineSapphire, 1);
										UserData.Instance.UserSendMyAchivement((int)AchName.MineSapphire2, 1);
									}
									else if(refProduct.index == (int)StoneProduct_.Diamond) 
									{
										UserData.Instance.UserSendMyAchivement((int)AchName.MineDiamond, 1);
										UserData.Instance.UserSendMyAchivement((int)AchName.MineDiamond2, 1);
									}
								}
							}
							else if (refBd.bdWorkType == "reward")
							{
								if (objReady.activeSelf) 	objReady.SetActive(false);
								// Reward buildings complete the same way, leaving a result bubble
								// until RewardProduct is called.
								CompleteRewardProduct();
							}
							else if (refBd.bdWorkType == "special")
							{
								if (objReady.activeSelf) 	objReady.SetActive(false);
								
								// Training buildings finish only if a hero or soldier that is
								// training has this bdKey. If none matches, working stays true and
								// the same check repeats every frame.
								if (refBd.bdNameEng == "herotraining")
								{
									for (int i = 0; i < UserData.Instance.myHeroes.Count; i ++)
									{
										if (UserData.Instance.myHeroes[i].training)
										{
											if (UserData.Instance.myHeroes[i].trainBdKey == bdKey)
											{
												CompleteSpecialOpen();
												
												// When training ends while the training info panel
												// is open, it is closed.
												GameObject obj = GameObject.Find("Map Main UI");
												MapUIManager mapUI = obj.GetComponent<MapUIManager>();
												if (mapUI.curBdInfoUI == MapUIManager.BdInfoType.Training)
												{
													mapUI.BdInfoCloseClicked();
												}
												break;
											}	
										}	
									}
								}
								else if (refBd.bdNameEng == "soldiertraining")
								{
									for (int i = 0; i < UserData.Instance.mySoldiers.Count; i ++)
									{
										if (UserData.Instance.mySoldiers[i].training)
										{
											if (UserData.Instance.mySoldiers[i].trainBdKey == bdKey)
											{
												CompleteSpecialOpen();
												
												GameObject obj = GameObject.Find("Map Main UI");
												MapUIManager mapUI = obj.GetComponent<MapUIManager>();
												if (mapUI.curBdInfoUI == MapUIManager.BdInfoType.Training)
												{
													mapUI.BdInfoCloseClicked();
												}
												break;
											}	
										}	
									}
								}
								else
								{
									// Any other special building completes without a unit check.
									CompleteSpecialOpen();
								}	
							}
						}	
					}
					else
					{
						// Timer still running: choose a clip for the building type.
						if (objReady.activeSelf) 	objReady.SetActive(false);
						
						if (refBd.bdType == "bd")
						{
							if (refBd.bdNameEng == "farm" )
							{
								// Farms move through three clips by thirds of the timer. With
								// workingTimeMax 90: 30 s plays work_0 (≤30), 45 s plays work_1,
								// 61 s plays work_2.
								tk2dAnimatedSprite sprite = sprBd.GetComponent<tk2dAnimatedSprite>();
								
								if (WorkingTime <= (workingTimeMax / 3))
								{
									string aniCompleteName = "work_0";
									if (sprite.clipId != sprite.GetClipIdByName(aniCompleteName))
									{
										sprite.clipId = sprite.GetClipIdByName(aniCompleteName);
										sprite.Play();
									}
								}
								else if (WorkingTime > (workingTimeMax / 3) && WorkingTime <= (workingTimeMax / 3) * 2)
								{
									string aniCompleteName = "work_1";
									if (sprite.clipId != sprite.GetClipIdByName(aniCompleteName))
									{
										sprite.clipId = sprite.GetClipIdByName(aniCompleteName);
										sprite.Play();
									}
								}
								else if (WorkingTime > (workingTimeMax / 3) * 2)
								{
									string aniCompleteName = "work_2"; 
									if (sprite.clipId != sprite.GetClipIdByName(aniCompleteName))
									{
										sprite.clipId = sprite.GetClipIdByName(aniCompleteName);
										sprite.Play();
									}
								}
								
								// Restarts the current clip if it has stopped playing.
								if (!sprite.Playing)
								{
									sprite.Play();
								}
							}
							else if (refBd.bdNameEng == "logging" || refBd.bdNameEng == "stockfarm")
							{
								tk2dAnimatedSprite sprite = sprBd.GetComponent<tk2dAnimatedSprite>();
								
								// Logging and stock farms play work_0 for the first half of the
								// time and work_1 for the second.
								if (WorkingTime <= (workingTimeMax / 2))
								{
									string aniCompleteName = "work_0";
									if (sprite.clipId != sprite.GetClipIdByName(aniCompleteName))
									{
										sprite.clipId = sprite.GetClipIdByName(aniCompleteName);
										sprite.Play();
									}
								}
								else if (WorkingTime > (workingTimeMax / 2))
								{
									string aniCompleteName = "work_1";
									if (sprite.clipId != sprite.GetClipIdByName(aniCompleteName))
									{
										sprite.clipId = sprite.GetClipIdByName(aniCompleteName);
										sprite.Play();
									}
								}
							}
							else if (refBd.bdNameEng == "mine")
							{
								// Mines switch to work_0 only during the first half. In the second
								// half the current clip is left as it is.
								tk2dAnimatedSprite sprite = sprBd.GetComponent<tk2dAnimatedSprite>();
								
								if (WorkingTime <= (workingTimeMax / 2))
								{
									string aniCompleteName = "work_0";
									if (sprite.clipId != sprite.GetClipIdByName(aniCompleteName))
									{
										sprite.clipId = sprite.GetClipIdByName(aniCompleteName);
										sprite.Play();
									}
								}
							}
							else if (refBd.bdNameEng == "herotraining" || refBd.bdNameEng == "soldiertraining")
							{
								// Runs once per training because isTrainingAni is set first. The
								// timer keeps its original start time. With a faceUrl, the length
								// is replaced by a fixed table: 60 minutes becomes 50, 120 becomes
								// 80, 240 becomes 160, 480 becomes 360 and 1440 becomes 1200. Any
								// other length gives 0, which the next frame treats as finished.
								if (isTrainingAni == false)
								{
									isTrainingAni = true;
									
									if (faceUrl != null && faceUrl != string.Empty)
                                    {
                                        float trainTimeChecker = 0;
                                        if (workingTimeMax == 60 * 60)
                                        {
                                            trainTimeChecker = 50 * 60;
                                        }
                                        else if (workingTimeMax == 120 * 60)
                                        {
                                            trainTimeChecker = 80 * 60;
                                        }
                                        else if (workingTimeMax == 240 * 60)
                                        {
                                            trainTimeChecker = 160 * 60;
                                        }
                                        else if (workingTimeMax == 480 * 60)
                                        {
                                            trainTimeChecker = 360 * 60;
                                        }
                                        else if (workingTimeMax == 1440 * 60)
                                        {
                                            trainTimeChecker = 1200 * 60;
                                        }
                                        SpecialOpenInBd(workingStartTime, trainTimeChecker);
                                    }
                                    else
                                    {
										SpecialOpenInBd(workingStartTime, workingTimeMax);			
									}
								}	
							}	
						}
					}	
				}
				else
				{
					// Not working: the building is waiting for a harvest or is idle.
					if (refBd.bdType == "bd")
					{
						if (refBd.bdWorkType == "make")
						{
							// The ready indicator stays hidden while harvesting and in visit mode.
							if (harvesting)
							{
								if (objReady.activeSelf) 	objReady.SetActive(false);
							}
							else
							{
								if (UserData.Instance.isVisit == false)
								{
									if (!objReady.activeSelf)	objReady.SetActive(true);
								}
								else
								{
									if (objReady.activeSelf) 	objReady.SetActive(false);
								}
							}	
							
							// Rot limit is buildTime with a 30-minute floor. A 600 s buildTime
							// becomes 1800 s, so produce rots 30 minutes after
							// CompletePlantProduct. The marker is shown even with a faceUrl, but
							// rottened then stays false.
							if (harvesting && rottened == false)
							{
								float	timerMax = refBd.buildTime;
								
								if (timerMax < 30 * 60)		timerMax = 30 * 60;
								
								float time = (float)(nowTime - rottenStarTime).TotalSeconds;
								if (time > timerMax)
								{
									if (sprBubbleRotten.activeSelf == false)
									{
										sprBubbleRotten.SetActive(true);
									}
									
									if (faceUrl != null && faceUrl != string.Empty)
                                    {
                                        rottened = false;
                                    }
                                    else
                                    {
										rottened = true;
									}
								}		
							}	
						}
						else
						{
							// Non-"make" buildings never rot.
							rottened = false;
						}
					}	
					else
					{
						if (objReady.activeSelf) 	objReady.SetActive(false);
					}	
				}			
				break;
			}
			// Upgrade timer. Until it ends, the construction overlay stays on clip 2.
			case BdState.Upgrading:
			{
				if (objReady.activeSelf) 	objReady.SetActive(false);
				
				if (upgrading)
				{
					WorkingTime = (float)(nowTime - workingStartTime).TotalSeconds;
					
					if (WorkingTime > workingTimeMax)
					{
						if (refBd.bdType == "bd")
						{
							// The level is raised before WorkingBd and before the quest checks, so
							// the level 2 to 5 actions see the new level. Only "bd" buildings take
							// this path.
							bdLevel ++;
							
							WorkingBd();
							
							if (refBd.bdNameEng == "farm")
							{
								QuestObserver.SendQuestAction(QuestObserver.QuestAction.QA_Farm_Upgrade);
								
								if (bdLevel == 2)		QuestObserver.SendQuestAction(QuestObserver.QuestAction.QA_Farm_Upgrade_Lv2);
								else if (bdLevel == 3)	QuestObserver.SendQuestAction(QuestObserver.QuestAction.QA_Farm_Upgrade_Lv3);
								else if (bdLevel == 4)	QuestObserver.SendQuestAction(QuestObserver.QuestAction.QA_Farm_Upgrade_Lv4);
								else if (bdLevel == 5)	QuestObserver.SendQuestAction(QuestObserver.QuestAction.QA_Farm_Upgrade_Lv5);
							}
							else if (refBd.bdNameEng == "logging")
							{
								QuestObserver.SendQuestAction(QuestObserver.QuestAction.QA_Log_Upgrade);
								
								if (bdLevel == 2)		QuestObserver.SendQuestAction(QuestObserver.QuestAction.QA_Log_Upgrade_Lv2);
								else if (bdLevel == 3)	QuestObserver.SendQuestAction(QuestObserver.QuestAction.QA_Log_Upgrade_Lv3);
								else if (bdLevel == 4)	QuestObserver.SendQuestAction(QuestObserver.QuestAction.QA_Log_Upgrade_Lv4);
								else if (bdLevel == 5)	QuestObserver.SendQuestAction(QuestObserver.QuestAction.QA_Log_Upgrade_Lv5);
							}
							else if (refBd.bdNameEng == "stockfarm")
							{
								QuestObserver.SendQuestAction(QuestObserver.QuestAction.QA_Stock_Upgrade);
								
								if (bdLevel == 2)		QuestObserver.SendQuestAction(QuestObserver.QuestAction.QA_Stock_Upgrade_Lv2);
								else if (bdLevel == 3)	QuestObserver.SendQuestAction(QuestObserver.QuestAction.QA_Stock_Upgrade_Lv3);
								else if (bdLevel == 4)	QuestObserver.SendQuestAction(QuestObserver.QuestAction.QA_Stock_Upgrade_Lv4);
								else if (bdLevel == 5)	QuestObserver.SendQuestAction(QuestObserver.QuestAction.QA_Stock_Upgrade_Lv5);
							}
							else if (refBd.bdNameEng == "mine")
							{
								QuestObserver.SendQuestAction(QuestObserver.QuestAction.QA_Mine_Upgrade);
								
								if (bdLevel == 2)		QuestObserver.SendQuestAction(QuestObserver.QuestAction.QA_Mine_Upgrade_Lv2);
								else if (bdLevel == 3)	QuestObserver.SendQuestAction(QuestObserver.QuestAction.QA_Mine_Upgrade_Lv3);
								else if (bdLevel == 4)	QuestObserver.SendQuestAction(QuestObserver.QuestAction.QA_Mine_Upgrade_Lv4);
								else if (bdLevel == 5)	QuestObserver.SendQuestAction(QuestObserver.QuestAction.QA_Mine_Upgrade_Lv5);
							}
							else if (refBd.bdNameEng == "dungeon")
							{								
								// Dungeon upgrades report levels 2 to 4 only, and send no generic
								// upgrade action.
								if (bdLevel == 2)		QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Dungion_Upgrade_Lv2);
								else if (bdLevel == 3)	QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Dungion_Upgrade_Lv3);
								else if (bdLevel == 4)	QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Dungion_Upgrade_Lv4);
							}
							
							//200501  추가 업적용
							if(bdLevel == 5)
							{
								if(refBd.bdNameEng == "farm")
								{
									UserData.Instance.UserSendMyAchivement((int)AchName.FarmMax, 1);
								}
								else if(refBd.bdNameEng == "logging")
								{
									UserData.Instance.UserSendMyAchivement((int)AchName.LogMax, 1);
								}
								else if(refBd.bdNameEng == "stockfarm")
								{
									UserData.Instance.UserSendMyAchivement((int)AchName.CattleMax, 1);
								}
								else if(refBd.bdNameEng == "mine")
								{
									UserData.Instance.UserSendMyAchivement((int)AchName.MineMax, 1);
								}
							}
						}
					}
					else if (sprAniConstruct.clipId != 2)	sprAniConstruct.Play(2);
				}
			break;
			}
	
			case BdState.Stop:
			{
				if (objReady.activeSelf) 	objReady.SetActive(false);
				break;
			}
		}

		// Reward buildings restart the main sprite whenever it stops, whatever the state.
		if (refBd.bdType == "bd" && refBd.bdWorkType == "reward")
		{
			tk2dAnimatedSprite sprite = sprBd.GetComponent<tk2dAnimatedSprite>();
			
			if (sprite.Playing == false)
			{
				sprite.Play();
			}
		}

		// While a timer is shown, the bubble is hidden when zoomed past bubbleOffScale or when the
		// player's own selected building is in focus. Otherwise the text blinks on even seconds of
		// nowTime: second 14 shows it, second 15 hides it. While nowTime is pinned the text stops
		// blinking.
		if (WorkingAnimation)
		{
			if (mapMgr.mapZoomMgr.GetZoomScale() > bubbleOffScale)
			{
				if (objBubble.activeSelf)		objBubble.SetActive(false);
				if (objAniWorking.activeSelf)	objAniWorking.SetActive(false);
			}
			else
			{
				if (UserData.Instance.isVisit == false && Selected == true)
				{
					objBubble.SetActive(false);
					objAniWorking.SetActive(false);
				}
				else
				{
					if (!objBubble.activeSelf)		objBubble.SetActive(true);
					if (!objAniWorking.activeSelf)	objAniWorking.SetActive(true);
					
					if (sprBubbleResult.activeSelf)	sprBubbleResult.SetActive(false);
					if (sprBubbleRotten.activeSelf)	sprBubbleRotten.SetActive(false);
					
					if (nowTime.Second % 2 == 0)
					{
						if (!objWorkingFont.activeSelf)		objWorkingFont.SetActive(true);
					}
					else
					{
						if (objWorkingFont.activeSelf) 	objWorkingFont.SetActive(false);
					}
				}	
			}
		}
		else if (ResultAnimation)
		{
			if (mapMgr.mapZoomMgr.GetZoomScale() > bubbleOffScale)
			{
				if (objBubble.activeSelf)		objBubble.SetActive(false);
			}
			else
			{
				if (!objBubble.activeSelf)		objBubble.SetActive(true);
				
				// An active face object keeps the icon and the rotten marker off, so the two are
				// never drawn together.
				if (sprBubbleResult.activeSelf == false)
				{
					if(faceGO != null && faceGO.active)
                    {
                        sprBubbleResult.SetActive(false);
						sprBubbleRotten.SetActive(false);
					}
					else
					{
						sprBubbleResult.SetActive(true);
						sprBubbleRotten.SetActive(rottened);
					}
				}
			}	
		}
			
		// One-time rebuild, run in the first Update after isBubbleRefreshed is cleared.
		if(isBubbleRefreshed == false)
		{
			isBubbleRefreshed = true;

			// A building being placed shows no bubble. Return skips the rest of this frame, and
			// the rebuild does not repeat because the flag is already set.
			if(curBdState == BdState.Placing)
			{
				if(objBubble.active == false && objBubble.GetComponent<TweenScale>() != null)
				{
					Destroy(objBubble.GetComponent<TweenScale>());
				}

				objBubble.SetActive(false);	
				objAniWorking.SetActive(false);
                if (faceGO != null)
                    faceGO.GetComponent<MeshRenderer>().enabled = false;
				sprBubbleResult.SetActive(false);
				sprBubbleRotten.SetActive(false);
				return;
			}


			// Own town: the bubble depends on the work type, whether a face is attached and
			// whether a result is waiting.
			if (UserData.Instance.isVisit == false)
			{
				UISprite resultSprite	= sprBubbleResult.GetComponent<UISprite>();
				
				// Make buildings. With a face attached, a waiting result alternates between face
				// and product icon on isFaceDraw, and no result shows the face alone. Without a
				// face, the icon shows only while a result waits.
				if (refBd.bdWorkType == "make")
				{
				   if (faceUrl != null && faceUrl != string.Empty)
                   {
                       if (ResultAnimation)
                       {
                           if (isFaceDraw)	//face draw
                           {
                               objBubble.SetActive(true);
                               if (faceGO != null)
                                   faceGO.GetComponent<MeshRenderer>().enabled = true;
                               sprBubbleResult.SetActive(false);
                               sprBubbleRotten.SetActive(false);
                           }
                           else	//icon
                           {
                               objBubble.SetActive(true);
                               if (faceGO != null)
                                   faceGO.GetComponent<MeshRenderer>().enabled = false;
                               sprBubbleResult.SetActive(true);
                               sprBubbleRotten.SetActive(rottened);
                               // The product row supplies the icon's atlas and sprite name.
                               resultSprite.atlas = Utility.GetTownAtlas(refProduct.atlasName);
                               resultSprite.spriteName = refProduct.spriteName;
                               resultSprite.MakePixelPerfect();
                           }
                       }
                       else
                       {
                           objBubble.SetActive(true);
                           if (faceGO != null)
                               faceGO.GetComponent<MeshRenderer>().enabled = true;
                           sprBubbleResult.SetActive(false);
                           sprBubbleRotten.SetActive(false);
                       }
                   }
                   else
                   {
                       if (ResultAnimation)
                       {
                           objBubble.SetActive(true);
                           if (faceGO != null)
                               faceGO.GetComponent<MeshRenderer>().enabled = false;
                           sprBubbleResult.SetActive(true);
                           sprBubbleRotten.SetActive(rottened);
                           resultSprite.atlas = Utility.GetTownAtlas(refProduct.atlasName);
                           resultSprite.spriteName = refProduct.spriteName;
                           resultSprite.MakePixelPerfect();
                       }
                       else
                       {
                           objBubble.SetActive(false);
                           if (faceGO != null)
                               faceGO.GetComponent<MeshRenderer>().enabled = false;
                           sprBubbleResult.SetActive(false);
                           sprBubbleRotten.SetActive(false);
                       }
                   }
				}
				else if (refBd.bdWorkType == "reward")
				{
				   // Reward buildings follow the same pattern. The face frame uses a fixed sprite
				   // from the build map atlas, scaled to 66.
				   if (faceUrl != null && faceUrl != string.Empty)
                   {
                       if (ResultAnimation)
                       {
                           if (isFaceDraw)	//face draw
                           {
                               objBubble.SetActive(true);
                               if (faceGO != null)
                                   faceGO.GetComponent<MeshRenderer>().enabled = true;
                               sprBubbleResult.SetActive(true);
                               sprBubbleRotten.SetActive(false);
                               resultSprite.atlas = Utility.GetTownAtlas("AOH_Build/Atlas/BuildMapMain/AtlasBuildMapMain");
                               resultSprite.spriteName = "ui_town_friends_sbottonlow_steal_up";
                               resultSprite.MakePixelPerfect();
                               sprBubbleResult.transform.localScale = new Vector3(66, 66, 1);
                           }
                           else	//icon
                           {
                               objBubble.SetActive(true);
                               if (faceGO != null)
                                   faceGO.GetComponent<MeshRenderer>().enabled = false;
                               sprBubbleResult.SetActive(true);
                               sprBubbleRotten.SetActive(rottened);
                               resultSprite.atlas = Utility.GetTownAtlas("AOH_Build/Atlas/BuildMapMain/AtlasBuildMapMain");
                               // Only the Gold and Exp reward types set a sprite. Other types keep
                               // the previous sprite name.
                               if (refBd.rewardType == (int)Collect.CollectType.Gold)
                               {
                                   resultSprite.spriteName = "ui_town_icon_gold";
                               }
                               else if (refBd.rewardType == (int)Collect.CollectType.Exp)
                               {
                                   resultSprite.spriteName = "ui_town_icon_exp";
                               }
                               resultSprite.MakePixelPerfect();
                           }
                       }
                       else
                       {
                           objBubble.SetActive(true);
                           if (faceGO != null)
                               faceGO.GetComponent<MeshRenderer>().enabled = true;
                           sprBubbleResult.SetActive(true);
                           sprBubbleRotten.SetActive(false);
                           resultSprite.atlas = Utility.GetTownAtlas("AOH_Build/Atlas/BuildMapMain/AtlasBuildMapMain");
                           resultSprite.spriteName = "ui_town_friends_sbottonlow_steal_up";
                           resultSprite.MakePixelPerfect();
                           sprBubbleResult.transform.localScale = new Vector3(66, 66, 1);
                       }
                   }
                   else
                   {
                       if (ResultAnimation)
                       {
                           objBubble.SetActive(true);
                           if (faceGO != null)
                               faceGO.GetComponent<MeshRenderer>().enabled = false;
                           sprBubbleResult.SetActive(true);
                           sprBubbleRotten.SetActive(rottened);
                           resultSprite.atlas = Utility.GetTownAtlas("AOH_Build/Atlas/BuildMapMain/AtlasBuildMapMain");
                           if (refBd.rewardType == (int)Collect.CollectType.Gold)
                           {
                               resultSprite.spriteName = "ui_town_icon_gold";
                           }
                           else if (refBd.rewardType == (int)Collect.CollectType.Exp)
                           {
                               resultSprite.spriteName = "ui_town_icon_exp";
                           }
                           resultSprite.MakePixelPerfect();
                       }
                       else
                       {
                           objBubble.SetActive(false);
                           if (faceGO != null)
                               faceGO.GetComponent<MeshRenderer>().enabled = false;
                           sprBubbleResult.SetActive(false);
                           sprBubbleRotten.SetActive(false);
                       }
                   }
				}
				else if (refBd.bdNameEng == "herotraining" || refBd.bdNameEng == "soldiertraining")
				{
					if (curBdState == BdState.Working)
					{
						if (faceUrl != null && faceUrl != string.Empty)
                        {
                            if (mResultAnimation)
                            {
                                if (isFaceDraw)	//face draw
                                {
                                    objBubble.SetActive(true);
                                    if (faceGO != null)
                                        faceGO.GetComponent<MeshRenderer>().enabled = true;
                                    sprBubbleResult.SetActive(false);
                                    sprBubbleRotten.SetActive(false);
                                }
                                else	//icon
                                {
                                    objBubble.SetActive(true);
                                    if (faceGO != null)
                                        faceGO.GetComponent<MeshRenderer>().enabled = false;
                                    sprBubbleResult.SetActive(true);
                                    sprBubbleRotten.SetActive(rottened);
                                    // Heroes and soldiers both use this atlas; only the sprite
                                    // name differs.
                                    resultSprite.atlas = Utility.GetTownCardAtlas(Xmls.Instance.heroNames[(int)HeroName.Slayer].iconAtlas);
                                    resultSprite.spriteName = resultSpriteName;
                                    resultSprite.MakePixelPerfect();
                                    sprBubbleResult.transform.localScale = new Vector3(66, 66, 1);
                                }
                            }
                            else
                            {
                                objBubble.SetActive(true);
                                if (faceGO != null)
                                    faceGO.GetComponent<MeshRenderer>().enabled = true;
                                sprBubbleResult.SetActive(false);
                                sprBubbleRotten.SetActive(false);
                            }
                        }
                        else
                        {
                            if (mResultAnimation)
                            {
                                objBubble.SetActive(true);
                                if (faceGO != null)
                                    faceGO.GetComponent<MeshRenderer>().enabled = false;
                                sprBubbleResult.SetActive(true);
                                sprBubbleRotten.SetActive(rottened);
                                resultSprite.atlas = Utility.GetTownCardAtlas(Xmls.Instance.heroNames[(int)HeroName.Slayer].iconAtlas);
                                resultSprite.spriteName = resultSpriteName;
                                resultSprite.MakePixelPerfect();
                                sprBubbleResult.transform.localScale = new Vector3(66, 66, 1);
                            }
                            else
                            {
                                objBubble.SetActive(false);
                                if (faceGO != null)
                                    faceGO.GetComponent<MeshRenderer>().enabled = false;
                                sprBubbleResult.SetActive(false);
                                sprBubbleRotten.SetActive(false);
                            }
                        }
					}
					else
					{
						objBubble.SetActive(false);
                        if (faceGO != null)
                            faceGO.GetComponent<MeshRenderer>().enabled = false;
						sprBubbleResult.SetActive(false);
						sprBubbleRotten.SetActive(false);
					}
				}

				// An active bubble gets a pulsing tween: ping-pong every 0.5 s between 1.2 and 1.0
				// scale. It is removed when the bubble is hidden, so the next time the bubble
				// shows, a fresh tween is added.
				if (objBubble.active == true)
				{
					if (objBubble.GetComponent<TweenScale>() == null)
					{
						objBubble.AddComponent<TweenScale>();
						TweenScale tween = objBubble.GetComponent<TweenScale>();
						tween.style		= UITweener.Style.PingPong;
						tween.duration	= 0.5f;
						tween.to		= new Vector3(1.0f, 1.0f, 1.0f);
						tween.from		= new Vector3(1.2f, 1.2f, 1.2f);
					}
				}
				else
				{
					if (objBubble.GetComponent<TweenScale>() != null)
					{
						Destroy(objBubble.GetComponent<TweenScale>());
					}
				}

				// With no result waiting, the progress group is hidden.
				if (ResultAnimation == false)
				{
					objAniWorking.SetActive(false);	
				}
			}
			else
			{
				if (refBd.bdType == "bd")
				{
					UISprite resultSprite = sprBubbleResult.GetComponent<UISprite>();
					
					if (refBd.bdWorkType == "make")
					{
						if (working || harvesting)
						{
							objBubble.SetActive(true);
							
							if(faceUrl != null && faceUrl != string.Empty && isFaceDraw == true)
							{
                                if (faceGO != null)
                                    faceGO.GetComponent<MeshRenderer>().enabled = true;
								sprBubbleResult.SetActive(false);
								sprBubbleRotten.SetActive(false);
							}
							else
							{
                                if (faceGO != null)
                                    faceGO.GetComponent<MeshRenderer>().enabled = false;
								sprBubbleResult.SetActive(true);
								sprBubbleRotten.SetActive(rottened);
								resultSprite.atlas = Utility.GetTownAtlas(refProduct.atlasName);
								resultSprite.spriteName = refProduct.spriteName;
								resultSprite.MakePixelPerfect();
							}
							
							if (objBubble.GetComponent<TweenScale>() == null)
							{
								objBubble.AddComponent<TweenScale>();
								TweenScale ts = objBubble.GetComponent<TweenScale>();
								ts.style		= UITweener.Style.PingPong;
								ts.duration		= 0.5f;
								ts.to			= new Vector3(1.0f, 1.0f, 1.0f);
								ts.from			= new Vector3(1.2f, 1.2f, 1.2f);
							}
						}
					}
					else if (refBd.bdWorkType == "reward")
					{
						// Reward buildings show a bubble only while a result waits.
						if (ResultAnimation)
						{
							objBubble.SetActive(true);
							
							if(faceUrl != null && faceUrl != string.Empty && isFaceDraw == true)
							{
                                if (faceGO != null)
                                    faceGO.GetComponent<MeshRenderer>().enabled = true;
								sprBubbleResult.SetActive(false);
								sprBubbleRotten.SetActive(false);
							}
							else
							{
                                if (faceGO != null)
                                    faceGO.GetComponent<MeshRenderer>().enabled = false;
								sprBubbleResult.SetActive(true);
								sprBubbleRotten.SetActive(false);
								resultSprite.atlas = Utility.GetTownAtlas("AOH_Build/Atlas/BuildMapMain/AtlasBuildMapMain");
								
								if (refBd.rewardType == (int)Collect.CollectType.Gold)
								{
									resultSprite.spriteName = "ui_town_icon_gold";
								}
								else if (refBd.rewardType == (int)Collect.CollectType.Exp)
								{
									resultSprite.spriteName = "ui_town_icon_exp";
								}
								resultSprite.MakePixelPerfect();
							}
							
							if (objBubble.GetComponent<TweenScale>() == null)
							{
								objBubble.AddComponent<TweenScale>();
								TweenScale ts = objBubble.GetComponent<TweenScale>();
								ts.style		= UITweener.Style.PingPong;
								ts.duration		= 0.5f;
								ts.to			= new Vector3(1.0f, 1.0f, 1.0f);
								ts.from			= new Vector3(1.2f, 1.2f, 1.2f);
							}
						}
					}
					else if (curBdState == BdState.Working)
					{
						if (refBd.bdNameEng == "herotraining" || refBd.bdNameEng == "soldiertraining")
						{
							if (mResultAnimation == false && working)
							{	
								objBubble.SetActive(true);
								
								if(faceUrl != null && faceUrl != string.Empty && isFaceDraw == true)
								{
                                    if (faceGO != null)
                                        faceGO.GetComponent<MeshRenderer>().enabled = true;
									sprBubbleResult.SetActive(false);
									sprBubbleRotten.SetActive(false);
								}
								else
								{
                                    if (faceGO != null)
                                        faceGO.GetComponent<MeshRenderer>().enabled = false;
									sprBubbleResult.SetActive(true);
									sprBubbleRotten.SetActive(false);
									resultSprite.atlas = Utility.GetTownCardAtlas(Xmls.Instance.heroNames[(int)HeroName.Slayer].iconAtlas);
									resultSprite.spriteName = resultSpriteName;
									resultSprite.MakePixelPerfect();
									sprBubbleResult.transform.localScale = new Vector3(66, 66, 1);
								}
								
								if (objBubble.GetComponent<TweenScale>() == null)
								{
									objBubble.AddComponent<TweenScale>();
									TweenScale ts = objBubble.GetComponent<TweenScale>();
									ts.style		= UITweener.Style.PingPong;
									ts.duration		= 0.5f;
									ts.to			= new Vector3(1.0f, 1.0f, 1.0f);
									ts.from			= new Vector3(1.2f, 1.2f, 1.2f);
								}
							}
							else
							{
                                if (faceGO != null)
                                    faceGO.GetComponent<MeshRenderer>().enabled = false;
								sprBubbleResult.SetActive(false);
								sprBubbleRotten.SetActive(false);
							}
						}
						else
						{
                            if (faceGO != null)
                                faceGO.GetComponent<MeshRenderer>().enabled = false;
						}
					}
				}
			}
			
		}
		else
		{
			if (faceUrl != null && faceUrl != string.Empty)
            {
                if (Time.time > faceAniTime)
                {
                    faceAniTime = Time.time + faceAniTimeGap;
					if (isFaceDraw)	isFaceDraw = false; 
					else			isFaceDraw = true;
					isBubbleRefreshed = false;
				}		
			}	
			else if (isFaceDraw)
			{
				isFaceDraw = false;
			}
		}	
	}

	/// <summary>
	/// Replaces any existing thumbnail with a new BdFace prefab under objBubble, placed where the
	/// result icon sits. It is scaled (6, 1, 6) and rotated 90° about X and 180° about Y.
	/// MyThumbnail receives the URL. It needs objBubble and sprBubbleResult, so call it only after
	/// Awake.
	/// </summary>
	public void CreateThumbnail(string url)
	{
        if (faceGO != null)
        {
            Destroy(faceGO);
        }
		faceGO = Instantiate(Utility.GetTownPrefab("Map/BdFace"), Vector3.zero, Quaternion.identity) as GameObject;
		faceGO.transform.parent = objBubble.transform;
		faceGO.transform.localPosition = sprBubbleResult.transform.localPosition;
		Vector3 v = new Vector3(6, 1, 6);
		faceGO.transform.localScale = v;
		Quaternion rot = Quaternion.Euler(new Vector3(90, 180, 0));
		faceGO.transform.localRotation = rot;
		faceGO.GetComponent<MyThumbnail>().SetUrl(url);
	}

	
    /// <summary>
    /// Binds this building to row index of the buildings table and loads that row's animation
    /// library. It then plays "stand", gives out a new key, resets level, tutorial flag and
    /// experience, and records the sprite bounds and colour. Call it before the first Update, which
    /// reads refBd.
    /// </summary>
    public void InitBd(int index, string type)
	{
		refBd = Xmls.Instance.buildings[index];
		
		//201512  변경사항
		string state = "stand";
        tk2dAnimatedSprite spBd = sprBd.GetComponent<tk2dAnimatedSprite>();
        tk2dSpriteAnimation spAni = Utility.GetTownTk2dSpriteAnimation(refBd.atlasName);
        spBd.anim = spAni;
        spBd.GetClipIdByName(state);
        spBd.SetFrame(0);
        spBd.Build();
		spBd.Play(state);

		// Post-increment: if the counter is 7, this building gets key 7 and the counter becomes 8.
		bdKey = UserData.Instance.buildingKeyCount++;
		bdLevel = 1;
		tutorialBd = false;

		exp = 0;
		expMax = 100;
		
		// Bounds are read after the "stand" clip is built, so they reflect that clip's frame.
		sprBdWidth = sprBd.GetBounds().size.x;
		sprBdHeight = sprBd.GetBounds().size.y;
		sprBdOriginColor = sprBd.color;
	}
	
	//--------------------------------------------------------------------
	// bd state change
	//--------------------------------------------------------------------
	
	public void SetBdState(BdState state)
	{
		// Stores the state, then sets the visuals for it. Placing and Stop also clear all work
		// flags, the face and the social type. Building, Upgrading and Working leave the flags
		// alone, so their callers set them.
		curBdState = state;
		switch (state)
		{
			case BdState.Placing:
			{
				objBd.SetActive(true);
				objConstruct.SetActive(false);
				
				// The Selected setter hides the selection marker.
				Selected = false;
				
				building = false;
				working = false;
				upgrading = false;
				harvesting = false;
				rewarding = false;
				rottened = false;
				faceUrl = string.Empty;
				socialType = 0;
				isTrainingAni = false;
				
				// Going through the property also hides the bubble and the progress group.
				if (WorkingAnimation)
					WorkingAnimation = false;
				
				if (ResultAnimation)
					ResultAnimation = false;
					
				// A building being placed is drawn at 0.7 alpha.
				sprBd.GetComponent<tk2dAnimatedSprite>().color = new Color(1.0f, 1.0f, 1.0f, 0.7f);
				break;
			}	
			case BdState.RePlacing:
			{
				objBd.SetActive(true);
				objConstruct.SetActive(false);
				
				sprBd.GetComponent<tk2dAnimatedSprite>().color = new Color(1.0f, 1.0f, 1.0f, 0.7f);
				break;
			}
			case BdState.Building:
			{
				objBd.SetActive(false);
				objConstruct.SetActive(true);
				
				sprBd.GetComponent<tk2dAnimatedSprite>().color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
				break;
			}
			case BdState.Working:
			{
				objBd.SetActive(true);
				objConstruct.SetActive(false);
				
				sprBd.GetComponent<tk2dAnimatedSprite>().color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
				break;
			}
			case BdState.Upgrading:
			{
				objBd.SetActive(false);
				objConstruct.SetActive(true);
				
				sprBd.GetComponent<tk2dAnimatedSprite>().color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
				break;
			}
			case BdState.Stop:
			{
				objBd.SetActive(true);
				objConstruct.SetActive(false);
				
				building = false;
				working = false;
				upgrading = false;
				harvesting = false;
				rewarding = false;
				rottened = false;
				faceUrl = string.Empty;
				socialType = 0;
				isTrainingAni = false;
				
				if (WorkingAnimation)
					WorkingAnimation = false;
				
				// Assigned without a check, so the next Update always rebuilds the bubble.
				ResultAnimation = false;
				
				sprBd.GetComponent<tk2dAnimatedSprite>().color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
				break;
			}
		}
	}
	
	//--------------------------------------------------------------------
	// bd work
	//--------------------------------------------------------------------
	public void InstantBuilding()
	{
		// Moves the construction start back by its full length, so the next Update finishes the
		// build.
		workingStartTime = UserData.Instance.NowTime().AddSeconds(-workingTimeMax);	
	}

	public void PlacingBd()
	{
		// Placing resets state before the sprite is frozen on its first frame.
		SetBdState(BdState.Placing);
		
		tk2dAnimatedSprite spBd = sprBd.GetComponent<tk2dAnimatedSprite>();
		spBd.StopAndResetFrame();
	}

	public void RePlacingBd()
	{
		SetBdState(BdState.RePlacing);
		
		tk2dAnimatedSprite spBd = sprBd.GetComponent<tk2dAnimatedSprite>();
		spBd.StopAndResetFrame();
	}
	
	/// <summary>
	/// Starts construction from the current clock with buildTime as the length, and shows the
	/// progress bubble. Update's Building case then finishes it through WorkingBd.
	/// </summary>
	public void BuildingBd()
	{
		SetBdState(BdState.Building);
		
		workingStartTime = UserData.Instance.NowTime();
		workingTimeMax = refBd.buildTime;
		
		if (!WorkingAnimation)
			WorkingAnimation = true;
		
		building = true;
	}

	/// <summary>
	/// Called when construction or an upgrade ends. If this building is selected with its info
	/// panel open, the map UI goes back to the select menu. A make building still producing resumes
	/// its clip; otherwise "stand" is loaded, and reward buildings start their first reward timer
	/// at once.
	/// </summary>
	public void WorkingBd()
	{
		if (mapMgr.selectedBd != null && mapMgr.selectedBdInfo != null && bdKey == mapMgr.selectedBdInfo.bdKey)
		{
			if (mapMgr.mapUIMgr.IsBdInfoActive())
			{
				mapMgr.mapUIMgr.SetMapUIMod(MapUIManager.MapUIMod.SelectMenu);
				mapMgr.BdSelectCancel();
			}
		}
		
		if (refBd.bdType == "bd")
		{
			if (working)
			{
				if (refBd.bdWorkType == "make")
				{
					tk2dAnimatedSprite spBd = sprBd.GetComponent<tk2dAnimatedSprite>();
					spBd.Play();
				}
			}
			else
			{
				string state = "stand";
				tk2dAnimatedSprite spBd = sprBd.GetComponent<tk2dAnimatedSprite>();
				tk2dSpriteAnimation spAni = Utility.GetTownTk2dSpriteAnimation(refBd.atlasName);
				spBd.anim = spAni;
				spBd.clipId = spBd.GetClipIdByName(state);
				spBd.Play();
				
				if (refBd.bdWorkType == "reward")
				{
					RewardProductInBd();
				}
			}
		}
		else if (refBd.bdType == "deco")
		{
			string state = "stand";
			tk2dAnimatedSprite spBd = sprBd.GetComponent<tk2dAnimatedSprite>();
			tk2dSpriteAnimation spAni = Utility.GetTownTk2dSpriteAnimation(refBd.atlasName);
			spBd.anim = spAni;
			spBd.clipId = spBd.GetClipIdByName(state);
			spBd.Play();
		}
		
		// The state is changed after the animation choice. SetBdState(Working) keeps the flags,
		// and the two cleared below end construction and upgrade.
		SetBdState(BdState.Working);
		
		if (WorkingAnimation)
			WorkingAnimation = false;
		
		building = false;
		upgrading = false;
	}
	
	/// <summary>
	/// Finishes production on the next frame and cancels local notification 1. Planting, cancelling
	/// and instant finishing all share that one notification id.
	/// </summary>
	public void InstantPlanting()
	{
		workingStartTime = UserData.Instance.NowTime().AddSeconds(-workingTimeMax);	
		DRATADEXHub2Plugin.DRATADEXHub.plugin.LocalPushCancel(1);
	}
	
	/// <summary>
	/// Starts production of a product from the table for its type. The length is productTime, cut
	/// by a level percentage above level 1. Example: productTime 600, level 3,
	/// upgradeEffectReduceWorkTime[1] = 20 gives 600 − 120 = 480 s. The durability change is only
	/// animated here; the durability field is not changed.
	/// </summary>
	public void PlantProductInBd(BdProductType productType, int productIndex, bool isSubDurability)
	{
		int reduceDurability = 0;
		
		bdProductType = productType;
		bdProductIndex = productIndex;
			
		if (productType == BdProductType.Crop)
		{
			refProduct				= Xmls.Instance.crops[productIndex];
			workingTimeMax			= refProduct.productTime;
			reduceDurability		= Xmls.Instance.crops[productIndex].durablityReduce;
		}
		else if (productType == BdProductType.Wood)
		{
			refProduct				= Xmls.Instance.woods[productIndex];
			workingTimeMax			= refProduct.productTime;
			reduceDurability		= Xmls.Instance.woods[productIndex].durablityReduce;
		}
		else if (productType == BdProductType.Stock)
		{
			refProduct				= Xmls.Instance.stocks[productIndex];
			workingTimeMax			= refProduct.productTime;
			reduceDurability		= Xmls.Instance.stocks[productIndex].durablityReduce;
		}
		else if (productType == BdProductType.Stone)
		{
			refProduct				= Xmls.Instance.stones[productIndex];
			workingTimeMax			= refProduct.productTime;
			reduceDurability		= Xmls.Instance.stones[productIndex].durablityReduce;
		}
		
		if (bdLevel > 1)
		{
			// Level 2 reads entry 0, level 3 entry 1, and so on.
			workingTimeMax = workingTimeMax - (workingTimeMax * (refBd.upgradeEffectReduceWorkTime[bdLevel - 2] / 100.0f));
		}
		
		workingStartTime = UserData.Instance.NowTime();
		
		if (WorkingAnimation)
			WorkingAnimation = false;

		working = true;
		
		if (reduceDurability > 0)
			mapMgr.mapUIMgr.CostUpDrbStartAnimation(this.gameObject.transform.position, -reduceDurability);
		
		if (refBd.bdType == "bd")
		{
			string state = "work_0";
			tk2dAnimatedSprite spBd = sprBd.GetComponent<tk2dAnimatedSprite>();
			spBd.clipId = spBd.GetClipIdByName(state);
			spBd.Play();
		}
		
		//200401  - Quest Observer
		if (refBd.bdNameEng == "farm")
		{
			if (refProduct.index == (int)FarmProduct_.Boori)
				QuestObserver.SendQuestAction(QuestObserver.QuestAction.QA_Farm_Make_Boori);
			else if (refProduct.index == (int)FarmProduct_.Potato)
				QuestObserver.SendQuestAction(QuestObserver.QuestAction.QA_Farm_Make_Potato);
		}
		
		// The notification delay uses the table's productTime, not the level-reduced
		// workingTimeMax.
		if (UserData.Instance.isPushMsg == true)
		{
			DRATADEXHub2Plugin.DRATADEXHub.plugin.LocalPushCall(1, 
				StringText.Init(StringId.Str_PushProductCompletedTitle), 
				StringText.InitToken(StringId.Str_PushProductCompletedMsg, new string[]{refProduct.name}), 
				StringText.Init(StringId.Str_PushProductCompletedTicker), 
				(long)refProduct.productTime);
		}
	}
	
	/// <summary>
	/// Stops production without a result and returns the sprite to "stand". Unlike
	/// CompletePlantProduct, it does not start a harvest wait.
	/// </summary>
	public void CancelPlantProduct()
	{
		if (WorkingAnimation)
			WorkingAnimation = false;

		working = false;
		
		isTrainingAni = false;

		if (refBd.bdType == "bd")
		{
			string state = "stand";
			tk2dAnimatedSprite spBd = sprBd.GetComponent<tk2dAnimatedSprite>();
			spBd.clipId = spBd.GetClipIdByName(state);
			spBd.Play();
		}
		
		DRATADEXHub2Plugin.DRATADEXHub.plugin.LocalPushCancel(1);
	}

	/// <summary>
	/// Ends production and opens the harvest wait. It stores the product icon, sets ResultAnimation
	/// so the bubble rebuilds, and starts the rot clock that Update checks. If this building's info
	/// panel is open, it is closed first.
	/// </summary>
	public void CompletePlantProduct()
	{
		if (mapMgr.selectedBd != null && mapMgr.selectedBdInfo != null && bdKey == mapMgr.selectedBdInfo.bdKey)
		{
			if (mapMgr.mapUIMgr.IsBdInfoActive())
			{
				mapMgr.mapUIMgr.SetMapUIMod(MapUIManager.MapUIMod.SelectMenu);
				mapMgr.BdSelectCancel();
			}
		}
		
		if (WorkingAnimation)
			WorkingAnimation = false;

		working = false;
		isTrainingAni = false;

		resultAtlasName = refProduct.atlasName;
		resultSpriteName = refProduct.spriteName;
		ResultAnimation = true;

		harvesting = true;
		rottened = false;
		rottenStarTime = UserData.Instance.NowTime();

		if (refBd.bdType == "bd")
		{
			string state = "complete";
			tk2dAnimatedSprite spBd = sprBd.GetComponent<tk2dAnimatedSprite>();
			spBd.clipId = spBd.GetClipIdByName(state);
			spBd.Play();
		}
	}
	
	/// <summary>
	/// Collects a finished product. Rotten produce pays nothing and sends rotten quest actions.
	/// Otherwise the gold is sellPriceGold plus the product skill bonus plus the building upgrade
	/// bonus. Example: 50, plus addGold[1] = 5 at product level 2, plus
	/// upgradeEffectIncreaseGold[1] = 10 at level 3, gives 65. Experience is productExp.
	/// </summary>
	public void HarvestProduct()
	{
		BdProductType _productType = refProduct.type;
		int	_itemIndex = refProduct.index;
		
		if (rottened)
		{
			ResultAnimation = false;
			harvesting = false;
			rottened = false;
			faceUrl = string.Empty;
			socialType = 0;
			
			if (refBd.bdType == "bd")
			{
				string state = "stand";
				tk2dAnimatedSprite spBd = sprBd.GetComponent<tk2dAnimatedSprite>();
				spBd.clipId = spBd.GetClipIdByName(state);
				spBd.Play();
				
				if (_productType == BdProductType.Crop)
				{
					if (_itemIndex == (int)FarmProduct_.Boori)			QuestObserver.SendQuestAction(QuestObserver.QuestAction.QA_ProductRotten_Boori);
					else if (_itemIndex == (int)FarmProduct_.Potato)	QuestObserver.SendQuestAction(QuestObserver.QuestAction.QA_ProductRotten_Potato);
				}
				else if (_productType == BdProductType.Wood)
				{
					if (_itemIndex == (int)LogginProduct_.Bamboo)		QuestObserver.SendQuestAction(QuestObserver.QuestAction.QA_ProductRotten_Bamboo);
					else if (_itemIndex == (int)LogginProduct_.File)	QuestObserver.SendQuestAction(QuestObserver.QuestAction.QA_ProductRotten_BambooFile);
				}
				else if (_productType == BdProductType.Stock)
				{
					if (_itemIndex == (int)StockProduct_.Rabbit)		QuestObserver.SendQuestAction(QuestObserver.QuestAction.QA_ProductRotten_Rabbit);
					else if (_itemIndex == (int)StockProduct_.Chicken)	QuestObserver.SendQuestAction(QuestObserver.QuestAction.QA_ProductRotten_Chicken);
				}
				else
				{
					if (_itemIndex == (int)StoneProduct_.Coal)			QuestObserver.SendQuestAction(QuestObserver.QuestAction.QA_ProductRotten_Coal);
					else if (_itemIndex == (int)StoneProduct_.Iron)		QuestObserver.SendQuestAction(QuestObserver.QuestAction.QA_ProductRotten_Iron);
				}
			}
		}
		else
		{
			int			addGold = refProduct.sellPriceGold;
			int			itemSkillExtraGold = 0;

			if (_productType == BdProductType.Crop)
			{
				if (UserData.Instance.crops[_itemIndex].level > 0)
				{
					// The skill bonus table is indexed by item index alone, for every product
					// type; level 1 reads entry 0.
					itemSkillExtraGold = Xmls.Instance.productSkillLevelInfo[_itemIndex].addGold[
						UserData.Instance.crops[_itemIndex].level - 1];
				}
			}
			else if (_productType == BdProductType.Wood)
			{
				if (UserData.Instance.woods[_itemIndex].level > 0)
				{
					itemSkillExtraGold = Xmls.Instance.productSkillLevelInfo[_itemIndex].addGold[
						UserData.Instance.woods[_itemIndex].level - 1];
				}
			}
			else if (_productType == BdProductType.Stock)
			{
				if (UserData.Instance.stocks[_itemIndex].level > 0)
				{
					itemSkillExtraGold = Xmls.Instance.productSkillLevelInfo[_itemIndex].addGold[
						UserData.Instance.stocks[_itemIndex].level - 1];
				}
			}
			else
			{
				if (UserData.Instance.stones[_itemIndex].level > 0)
				{
					itemSkillExtraGold = Xmls.Instance.productSkillLevelInfo[_itemIndex].addGold[
						UserData.Instance.stones[_itemIndex].level - 1];
				}
			}	
			
			addGold += itemSkillExtraGold;
			
			if (bdLevel > 1)
			{
				addGold += refBd.upgradeEffectIncreaseGold[bdLevel - 2];
			}

			ResultAnimation = false;
			harvesting = false;
			faceUrl = string.Empty;
			socialType = 0;
			//최종 결과 표시	
			
			if (refBd.bdType == "bd")
			{
				string state = "stand";
				tk2dAnimatedSprite spBd = sprBd.GetComponent<tk2dAnimatedSprite>();
				spBd.clipId = spBd.GetClipIdByName(state);
				spBd.Play();
			}
			
			//수확량 기록
			
			int startLevel;

			if (_productType == BdProductType.Crop)
			{
				startLevel = UserData.Instance.crops[_itemIndex].level;
			}
			else if (_productType == BdProductType.Wood)
			{
				startLevel = UserData.Instance.woods[_itemIndex].level;
			}
			else if (_productType == BdProductType.Stock)
			{
				startLevel = UserData.Instance.stocks[_itemIndex].level;
			}
			else
			{
				startLevel = UserData.Instance.stones[_itemIndex].level;
			}
      
			// Adds one experience to this product's record in UserData.
			int newLevel = UserData.Instance.UserProductExpUp(_productType, _itemIndex, 1);
			
			if (refBd.bdType == "bd")
			{
				//quest
				//200401  - Quest Observer
				if (_productType == BdProductType.Crop)
				{
					if (_itemIndex == (int)FarmProduct_.Boori)			QuestObserver.SendQuestAction(QuestObserver.QuestAction.QA_Farm_Harvest_Boori);	
					else if (_itemIndex == (int)FarmProduct_.Potato)	QuestObserver.SendQuestAction(QuestObserver.QuestAction.QA_Farm_Harvest_Potato);	
					else if (_itemIndex == (int)FarmProduct_.Corn)	QuestObserver.SendQuestAction(QuestObserver.QuestAction.QA_Farm_Harvest_Corn);				
					else if (_itemIndex == (int)FarmProduct_.Tomato)	QuestObserver.SendQuestAction(QuestObserver.QuestAction.QA_Farm_Harvest_Tomato);				
					else if (_itemIndex == (int)FarmProduct_.Grape)	QuestObserver.SendQuestAction(QuestObserver.QuestAction.QA_Farm_Harvest_Grape);						
					else if (_itemIndex == (int)FarmProduct_.Apple)	QuestObserver.SendQuestAction(QuestObserver.QuestAction.QA_Farm_Harvest_Apple);
					else if (_itemIndex == (int)FarmProduct_.Moo)		QuestObserver.SendQuestAction(QuestObserver.QuestAction.QA_Farm_Harvest_Moo);
					else if (_itemIndex == (int)FarmProduct_.Carrot)	QuestObserver.SendQuestAction(QuestObserver.QuestAction.QA_Farm_Harvest_Carrot);
				}
				else if (_productType == BdProductType.Wood)
				{
					if (_itemIndex == (int)LogginProduct_.Bamboo)				QuestObserver.SendQuestAction(QuestObserver.QuestAction.QA_Log_Harvest_Bamboo);					
					else if (_itemIndex == (int)LogginProduct_.File)		QuestObserver.SendQuestAction(QuestObserver.QuestAction.QA_Log_Harvest_BambooFile);				
					else if (_itemIndex == (int)LogginProduct_.Log)			QuestObserver.SendQuestAction(QuestObserver.QuestAction.QA_Log_Harvest_Log);						
					else if (_itemIndex == (int)LogginProduct_.FileCraft)			QuestObserver.SendQuestAction(QuestObserver.QuestAction.QA_Log_Harvest_LogFile);					
					else if (_itemIndex == (int)LogginProduct_.HalfTimber)	QuestObserver.SendQuestAction(QuestObserver.QuestAction.QA_Log_Harvest_HalfWood);				
					else if (_itemIndex == (int)LogginProduct_.File2)	QuestObserver.SendQuestAction(QuestObserver.QuestAction.QA_Log_Harvest_HalfWoodFile);			
					else if (_itemIndex == (int)LogginProduct_.Plywood)		QuestObserver.SendQuestAction(QuestObserver.QuestAction.QA_Log_Harvest_PlyWood);					
					else if (_itemIndex == (int)LogginProduct_.PlywoodFile)	QuestObserver.SendQuestAction(QuestObserver.QuestAction.QA_Log_Harvest_PlyWoodFile);				
				}
				else if (_productType == BdProductType.Stock)
				{
					if (_itemIndex == (int)StockProduct_.Rabbit)	QuestObserver.SendQuestAction(QuestObserver.QuestAction.QA_Stock_Harvest_Rabbit);					
					else if (_itemIndex == (int)StockProduct_.Chicken)	QuestObserver.SendQuestAction(QuestObserver.QuestAction.QA_Stock_Harvest_Chicken);				
					else if (_itemIndex == (int)StockProduct_.Duck)		QuestObserver.SendQuestAction(QuestObserver.QuestAction.QA_Stock_Harvest_Duck);					
					else if (_itemIndex == (int)StockProduct_.Goat)	QuestObserver.SendQuestAction(QuestObserver.QuestAction.QA_Stock_Harvest_Goat);				
					else if (_itemIndex == (int)StockProduct_.Sheep)	QuestObserver.SendQuestAction(QuestObserver.QuestAction.QA_Stock_Harvest_Sheep);					
					else if (_itemIndex == (int)StockProduct_.Pig)		QuestObserver.SendQuestAction(QuestObserver.QuestAction.QA_Stock_Harvest_Pig);					
					else if (_itemIndex == (int)StockProduct_.Horse)	QuestObserver.SendQuestAction(QuestObserver.QuestAction.QA_Stock_Harvest_Horse);					
					else if (_itemIndex == (int)StockProduct_.Cow)	QuestObserver.SendQuestAction(QuestObserver.QuestAction.QA_Stock_Harvest_Cow);						
				}
				else if (_productType == BdProductType.Stone)
				{
					if (_itemIndex == (int)StoneProduct_.Coal)		QuestObserver.SendQuestAction(QuestObserver.QuestAction.QA_Mine_Harvest_Coal);						
					else if (_itemIndex == (int)StoneProduct_.Iron)		QuestObserver.SendQuestAction(QuestObserver.QuestAction.QA_Mine_Harvest_Iron);					
					else if (_itemIndex == (int)StoneProduct_.Silver)		QuestObserver.SendQuestAction(QuestObserver.QuestAction.QA_Mine_Harvest_Silver);					
					else if (_itemIndex == (int)StoneProduct_.Gold)	QuestObserver.SendQuestAction(QuestObserver.QuestAction.QA_Mine_Harvest_Gold);						
					else if (_itemIndex == (int)StoneProduct_.Emerald)	QuestObserver.SendQuestAction(QuestObserver.QuestAction.QA_Mine_Harvest_Emerald);					
					else if (_itemIndex == (int)StoneProduct_.Ruby)		QuestObserver.SendQuestAction(QuestObserver.QuestAction.QA_Mine_Harvest_Ruby);						
					else if (_itemIndex == (int)StoneProduct_.Sapphire)	QuestObserver.SendQuestAction(QuestObserver.QuestAction.QA_Mine_Harvest_Saphaire);				
					else if (_itemIndex == (int)StoneProduct_.Diamond)	QuestObserver.SendQuestAction(QuestObserver.QuestAction.QA_Mine_Harvest_Diamond);					
				}					
			}

			// Payouts are handed to the map UI as collect effects, gold first, then experience.
			mapMgr.mapUIMgr.CreateCollectEffect(this.gameObject, Collect.CollectType.Gold, addGold);
			mapMgr.mapUIMgr.CreateCollectEffect(this.gameObject, Collect.CollectType.Exp, refProduct.productExp);
		}
	}	
	
	/// <summary>
	/// Finishes the reward timer on the next frame by moving its start back.
	/// </summary>
	public void InstantReward()
	{
		workingStartTime = UserData.Instance.NowTime().AddSeconds(-workingTimeMax);	
	}
	
	/// <summary>
	/// Starts a reward cycle of rewardTime seconds from now. WorkingBd and RewardProduct call it,
	/// so reward buildings cycle without stopping.
	/// </summary>
	public void RewardProductInBd()
	{
		workingStartTime = UserData.Instance.NowTime();
		workingTimeMax = refBd.rewardTime;
		
		if (WorkingAnimation)
			WorkingAnimation = false;

		working = true;
	}

	/// <summary>
	/// Ends a reward cycle. It sets the gold or experience icon, raises ResultAnimation so the
	/// bubble rebuilds, and marks rewarding until RewardProduct collects.
	/// </summary>
	public void CompleteRewardProduct()
	{
		if (mapMgr.selectedBd != null && mapMgr.selectedBdInfo != null && bdKey == mapMgr.selectedBdInfo.bdKey)
		{
			if (mapMgr.mapUIMgr.IsBdInfoActive())
			{
				mapMgr.mapUIMgr.SetMapUIMod(MapUIManager.MapUIMod.SelectMenu);
				mapMgr.BdSelectCancel();
			}
		}
		
		if (WorkingAnimation)
			WorkingAnimation = false;

		working = false;
		isTrainingAni = false;
		
		resultAtlasName = "AOH_Build/Atlas/BuildMapMain/AtlasBuildMapMain";
		if (refBd.rewardType == (int)Collect.CollectType.Gold)
		{
			resultSpriteName = "ui_town_icon_gold";	
		}
		else if (refBd.rewardType == (int)Collect.CollectType.Exp)
		{
			resultSpriteName = "ui_town_icon_exp";
		}
		
		ResultAnimation = true;

		rewarding = true;
		rottened = false;
	}
	
	/// <summary>
	/// Pays the reward through the map UI and at once starts the next cycle. With a faceUrl set the
	/// amount is halved by integer division, so 25 gold pays 12. faceUrl is cleared only after the
	/// amount is chosen.
	/// </summary>
	public void RewardProduct()
	{
		if (refBd.rewardType == (int)Collect.CollectType.Gold)
		{
            if (faceUrl != null && faceUrl != string.Empty)
            {
                mapMgr.mapUIMgr.CreateCollectEffect(this.gameObject, Collect.CollectType.Gold, refBd.rewardGold / 2);
            }
            else
            {
                mapMgr.mapUIMgr.CreateCollectEffect(this.gameObject, Collect.CollectType.Gold, refBd.rewardGold);
            }
		}
		else if (refBd.rewardType == (int)Collect.CollectType.Exp)
		{
            if (faceUrl != null && faceUrl != string.Empty)
            {
                mapMgr.mapUIMgr.CreateCollectEffect(this.gameObject, Collect.CollectType.Exp, refBd.rewardExp / 2);
            }
            else
            {
                mapMgr.mapUIMgr.CreateCollectEffect(this.gameObject, Collect.CollectType.Exp, refBd.rewardExp);
            }
		}
		
		ResultAnimation = false;
		rewarding = false;
		rottened = false;
		RewardProductInBd();
		faceUrl = string.Empty;
		socialType = 0;
	}
	
	/// <summary>
	/// Starts or resumes training with a start time supplied by the caller. Passing the original
	/// start keeps elapsed time correct when Update re-enters after a restart.
	/// </summary>
	public void SpecialOpenInBd(DateTime startTime, float timeMax)
	{
		workingStartTime = startTime;
		workingTimeMax = timeMax;

		if (WorkingAnimation)
			WorkingAnimation = false;

		working = true;
		
		string state = "work_0";
		tk2dAnimatedSprite spBd = sprBd.GetComponent<tk2dAnimatedSprite>();
		spBd.clipId = spBd.GetClipIdByName(state);
		spBd.Play();		
	}
	
	/// <summary>
	/// Ends training and picks the result icon from the first training hero or soldier whose
	/// trainBdKey matches. If none matches, resultSpriteName keeps its previous value.
	/// ResultAnimation then triggers the bubble rebuild.
	/// </summary>
	public void CompleteSpecialOpen()
	{	
		if (WorkingAnimation)
			WorkingAnimation = false;

		working = false;
		isTrainingAni = false;
		
		string state = "stand";
		tk2dAnimatedSprite spBd = sprBd.GetComponent<tk2dAnimatedSprite>();
		spBd.clipId = spBd.GetClipIdByName(state);
		spBd.Play();
		
		
		//결과물 표시
		resultAtlasName = Xmls.Instance.heroNames[(int)HeroName.Slayer].iconAtlas;
		
		if (refBd.bdNameEng == "herotraining")
		{	
			for (int i = 0; i < UserData.Instance.myHeroes.Count; i ++)
			{
				if (UserData.Instance.myHeroes[i].training)
				{
					if (UserData.Instance.myHeroes[i].trainBdKey == bdKey)
					{
						resultSpriteName = Xmls.Instance.heroNames[UserData.Instance.myHeroes[i].nameId].iconSpriteName;
						break;
					}	
				}	
			}
		}
		else if (refBd.bdNameEng == "soldiertraining")
		{
			for (int i = 0; i < UserData.Instance.mySoldiers.Count; i ++)
			{
				if (UserData.Instance.mySoldiers[i].training)
				{
					if (UserData.Instance.mySoldiers[i].trainBdKey == bdKey)
					{
						resultSpriteName = Xmls.Instance.soldierNames[UserData.Instance.mySoldiers[i].nameId].iconSpriteName;
						break;
					}	
				}
			}
		}
		
		ResultAnimation = true;
		rottened = false;
	}
	
	/// <summary>
	/// Clears a finished training result and returns the building to "stand" with no bubble.
	/// </summary>
	public void EndSpecialProduct()
	{
		if (WorkingAnimation)
			WorkingAnimation = false;

		working = false;
		isTrainingAni = false;

		//최종 결과 표시	
		string state = "stand";
		tk2dAnimatedSprite spBd = sprBd.GetComponent<tk2dAnimatedSprite>();
		spBd.clipId = spBd.GetClipIdByName(state);
		spBd.Play();
		
		ResultAnimation = false;
		rottened = false;
		socialType = 0;
	}
	
	//--------------------------------------------------------------------
	// upgradingBd
	//--------------------------------------------------------------------
	public void upgradingBd()
	{
		SetBdState(BdState.Upgrading);
		
		workingStartTime = UserData.Instance.NowTime();
		workingTimeMax = refBd.upgradeTime;
		
		if (!WorkingAnimation)
			WorkingAnimation = true;
		
		upgrading = true;
	}
	
	//--------------------------------------------------------------------
	// etc
	//--------------------------------------------------------------------
	public int GetDurabilityMax()
	{
		return (refBd.defaultDurablity + ((bdLevel-1)*2));
	}	
	
	public void ReplayStandAnimation()
	{
		sprBd.Stop();
		sprBd.Play("stand");
	}
	
	/// <summary>
	/// Five stars per started 30 minutes remaining. 2000 s left gives ceil(1.11) = 2, so 10 stars;
	/// exactly 1800 s gives 5. Between 0 and −1800 s remaining it returns 0, and it goes negative
	/// past that. The other Instant star methods use the same formula.
	/// </summary>
	public int GetInstantBuildStar()
	{
		float buildingSpeedUp= (float)(UserData.Instance.NowTime() - workingStartTime).TotalSeconds;
		
		float remainingTime  = workingTimeMax - buildingSpeedUp;
		int result = Mathf.CeilToInt(remainingTime / 60.0f / 30.0f) * 5;
        
		return  result;
	}
	
	public int GetInstantUpgradeStar()
	{
		float buildingSpeedUp= (float)(UserData.Instance.NowTime() - workingStartTime).TotalSeconds;
		
		float remainingTime  = workingTimeMax - buildingSpeedUp;
		int result = Mathf.CeilToInt(remainingTime / 60.0f / 30.0f) * 5;
        
		return  result;
	}
	
	/// <summary>
	/// Reads upgradeGold at bdLevel − 1, so level 1 pays entry 0 to reach level 2. At level 5 or
	/// above it returns 0.
	/// </summary>
	public int GetUpgradeGold()
	{
		int _upgradeGold = 0;
		
		if (bdLevel < 5)
		{
			_upgradeGold = refBd.upgradeGold[(bdLevel + 1) -2];	
		}
		
		return _upgradeGold;
	}

	public int GetInstantMakeStar()
	{
		float buildingSpeedUp= (float)(UserData.Instance.NowTime() - workingStartTime).TotalSeconds;
		
		float remainingTime  = workingTimeMax - buildingSpeedUp;
		
		int result = Mathf.CeilToInt(remainingTime / 60.0f / 30.0f) * 5;
        
		return  result;
	}
	
	/// <summary>
	/// Always returns zero.
	/// </summary>
	public int GetRepairGold()
	{
		return 0;
	}
	
	public int GetInstantRewardStar()
	{
		float buildingSpeedUp= (float)(UserData.Instance.NowTime() - workingStartTime).TotalSeconds;
		
		float remainingTime  = workingTimeMax - buildingSpeedUp;
		
		int result = Mathf.CeilToInt(remainingTime / 60.0f / 30.0f) * 5;
        
		return  result;
	}
	
	/// <summary>
	/// The setter stores elapsed seconds and, while WorkingAnimation is on, sets the bar width in
	/// proportion. 45 of 90 s gives 28. The width is not capped at MAX_BAR_WIDTH.
	/// </summary>
	public float WorkingTime
	{
   		set 
		{
			mWorkingTime = value;
			
			if(WorkingAnimation)
				sprWorkingBar.dimensions = new Vector2((mWorkingTime * MAX_BAR_WIDTH / workingTimeMax), MAX_BAR_HEIGHT);
		}
		get
		{
			return mWorkingTime;
		}
	}
	
	/// <summary>
	/// Mirrors only the building sprite, by flipping objBd's X scale. The bubble and overlays are
	/// not mirrored.
	/// </summary>
	public bool RotateState
	{
		set 
		{
			rotated = value;
			
			if (rotated)
			{
				objBd.transform.localScale = new Vector3(-1, 1, 1);
			}
			else
			{
				objBd.transform.localScale = new Vector3(1, 1, 1);
			}
		}
		get 
		{
			return rotated;
		}
	}

	/// <summary>
	/// True shows the bubble and the progress group, hides the face and result icon, and resets the
	/// bar to zero width. False hides the bubble, progress group, face renderer and result icon,
	/// but leaves the rotten marker as it was.
	/// </summary>
	public bool WorkingAnimation
	{
		set 
		{
			mWorkingAnimation = value;
			
			if (mWorkingAnimation)
			{
				objBubble.SetActive(true);
				objAniWorking.SetActive(true);

                if (faceGO != null)
                    faceGO.GetComponent<MeshRenderer>().enabled = false;
				sprBubbleResult.SetActive(false);
				sprBubbleRotten.SetActive(false);
				
				sprWorkingBar.dimensions = new Vector2(0, MAX_BAR_HEIGHT);
			}
			else
			{
				objBubble.SetActive(false);
				objAniWorking.SetActive(false);

                if (faceGO != null)
                    faceGO.GetComponent<MeshRenderer>().enabled = false;
				sprBubbleResult.SetActive(false);
			}
		}
		get
		{
			return mWorkingAnimation;
		}
	}
	
	/// <summary>
	/// Clearing isBubbleRefreshed on every assignment makes the next Update rebuild the bubble,
	/// even when the value does not change.
	/// </summary>
	public bool ResultAnimation
	{
		set
		{
			mResultAnimation = value;
			isBubbleRefreshed = false;
		}
		get
		{
			return mResultAnimation;
		}
	}
	
	/// <summary>
	/// The setter stores the value and deactivates the selection marker whether true or false is
	/// passed.
	/// </summary>
	public bool Selected
	{
   		set 
		{
			_selected = value;
			
			objAniSelect.SetActive(false);
		}
		
		get
		{
			return _selected;
		}
	}
}
