/*
 * Runs a dungeon selection screen with four chapters of ten stage spots each, a details popup per
 * stage with a difficulty picker, per-stage reset cooldowns, and an intro popup for a newly opened
 * chapter. Awake finds every widget by child name and points each button's UIButtonMessage at a
 * method here by name, so the click handlers are reached by message, not by direct calls.
 * selectedChapter, selectedStage and selectedDifficult are the shared state that the map, popup,
 * cooldown and entry code all read. Update refreshes cooldown labels once per second. Entering a
 * stage and resetting a cooldown both go through select popups whose answers return to
 * PopupSelectBtnClicked, which saves data and then either sends a network command or loads the
 * battle scene.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;

public class BattleMenuDungeonManager : MonoBehaviour {
	
	#region Variables	
	private GameObject panelTop;
	private GameObject sprEventIcon;//던전 이벤트 현황 
	private GameObject lblEventText;//던전 이벤트 현황 
	/// <summary>
	/// Parent of the stage details popup. Update, IsDungeonInfo and HideDungeonInfo read or set its
	/// active flag to tell whether the popup is open.
	/// </summary>
	private GameObject rootInfoPopup;
	private GameObject panelInfo;		//정보 팝업
	private GameObject sprTopTitle;
	private GameObject btnTopMapLeft; 	//이전 버튼
	private GameObject btnTopMapRight;	//다음 버튼
	private GameObject btnTopMapNewRight;	//다음 new 버튼
	private GameObject btnTopDifficulty;	//난이도 메인 버튼
	private GameObject btnTopDifficultyArrowLeft;	//난이도 왼쪽 버튼
	private GameObject btnTopDifficultyArrowRight;	//난이도 오른쪽 버튼
	/// <summary>
	/// Parent of the new-chapter intro popup. ShowNewDungeonInfo and HideNewDungeonInfo toggle it,
	/// and IsNewDungionPopup reports its active flag.
	/// </summary>
	private GameObject rootNewDungionPopup;
	private GameObject panelNewDungionInfo;		//신규던전 팝업
	/// <summary>
	/// Illustration sprite inside the intro popup. ShowNewDungeonInfo swaps both its atlas and its
	/// sprite for the selected chapter.
	/// </summary>
	private GameObject sprDungionCut;
	private GameObject sprDungionCutTitle;
	private GameObject btnNewDungionOK;			//신규던전 버튼
	private GameObject btnTopClosePop;			//스테이지 상세정보 닫기 버튼
	private GameObject LblLimiter;				//스테이지 상세정보 도전조건
	private GameObject LblDungeonName;			//스테이지 상세정보 던전 이름
	private GameObject panelCoolTime;			//스테이지 상세정보 던전 리셋시간  
	private GameObject btnTopReset;				//스테이지 상세정보 던전 리셋버튼
	private GameObject lblCoolTime;				//스테이지 상세정보 남은시간
	private GameObject lblStarCost;				//스테이지 상세정보 리셋에 필요한 별개수
	private GameObject sprCostStarIcon;
	private GameObject sprStarCostBar;
	private GameObject panelMap;		//맵 이미지 컨트롤 부모
	private GameObject sprMapMap;	  	//맵 이미지
	private GameObject panelPath;	  	//맵 컨트롤 부모
	private GameObject rootPathChapter1;	//(루트) 0번 맵
	private GameObject rootPathChapter1Line; 	//(루트) 0번 맵 라인
	private GameObject rootPathChapter1Spot;	//(루트) 0번 맵 선택아이콘
	private GameObject rootPathChapter2;	//(루트) 1번 맵
	private GameObject rootPathChapter2Line; 	//(루트) 1번 맵 라인
	private GameObject rootPathChapter2Spot;	//(루트) 1번 맵 선택아이콘
	private GameObject rootPathChapter3;	//(루트) 2번 맵
	private GameObject rootPathChapter3Line; 	//(루트) 2번 맵 라인
	private GameObject rootPathChapter3Spot;	//(루트) 2번 맵 선택아이콘
	private GameObject rootPathChapter4;	//(루트) 3번 맵
	private GameObject rootPathChapter4Line; 	//(루트) 3번 맵 라인
	private GameObject rootPathChapter4Spot;	//(루트) 3번 맵 선택아이콘
	
	/// <summary>
	/// Enum values start at 1, so code subtracts 1 wherever a zero-based chapter index is needed
	/// for cooldown storage or sprite names.
	/// </summary>
	public DungeonChapter selectedChapter;		//선택된 던전 챕터
	/// <summary>
	/// One-based stage number, equal to the clicked spot index plus 1. It stays 0 until a spot is
	/// clicked, and the 1..10 range checks in ShowDungeonInfo and HideDungeonInfo skip that case.
	/// </summary>
	public int selectedStage;					//선택된 던전 스테이지
	public DungeonDifficult selectedDifficult;	//선택된 던전 난이도
	public BattleMenuManager battleMenuMgr;		//배틀 메뉴 매니저
	/// <summary>
	/// Single builder shared by Awake, Update, SetDungeonDifficulty, ShowDungeonInfo and
	/// OpenAlertPopFreeMsg. Each user clears it before appending, so text from one caller never
	/// leaks into another.
	/// </summary>
	private System.Text.StringBuilder sb = new StringBuilder();	//공용 스트링빌더

    /// <summary>
    /// Time.time value after which Update runs its next refresh. It starts at 0, so the first frame
    /// refreshes at once.
    /// </summary>
    float checkCoolTimer = 0;
    /// <summary>
    /// These three fields are scratch values written by both Update and SetDungeonDifficulty when
    /// formatting the countdown.
    /// </summary>
    int updateHour;             //D생성관리시간 중 시
    int updateMinute;           //D생성관리시간 중 분
    int updateSecond;           //D생성관리시간 중 초

    /// <summary>
    /// Casting gives 1..4. The member names themselves matter: SetDungeionMap compares them as
    /// strings, and the entry handler stores them in playChapter for SetLoadDungeon to compare.
    /// </summary>
    public enum DungeonChapter
    {
        Chapter1=1,	//첫번째 던전
		Chapter2,	//두번째 던전
        Chapter3,  //세번째 던전
        Chapter4   //네번째 던전
    }
	
	/// <summary>
	/// Casting gives 0..3. These values are compared directly with the numbers stored in the
	/// openDifficultDungeonChapter arrays.
	/// </summary>
	public enum DungeonDifficult
	{
		Easy = 0,	//이지 난이도
		Normal,		//노멀 난이도
		Hard,		//하드 던전
		Expert,		//익스퍼트 던전
	}
	
	/// <summary>
	/// Star price captured when the reset button is pressed. The confirmation handler deducts it,
	/// and CallbackCmd006CoolTimeCostSave logs the before and after balance from it, so it must
	/// keep its value across those steps.
	/// </summary>
	private int coolTimeCost = 0;
	#endregion

	#region Initialize	
	/// <summary>
	/// Looks up all widgets by child name, wires button messages, sets the default selection, finds
	/// the battle menu manager and builds the event banner text. A renamed child in the scene
	/// leaves its field null and fails later, where that field is first used.
	/// </summary>
	void Awake () {		
		panelTop = Utility.FindGameObject(this.gameObject, "TopPanel");
		sprTopTitle = Utility.FindGameObject(panelTop, "SprTitle");
		sprEventIcon = Utility.FindGameObject(panelTop, "SprEventIcon");
		lblEventText = Utility.FindGameObject(panelTop, "LblEventText");
		btnTopMapLeft = Utility.FindGameObject(panelTop, "BtnLeft");
		btnTopMapRight = Utility.FindGameObject(panelTop, "BtnRight");
		btnTopMapNewRight = Utility.FindGameObject(panelTop, "SprBtnRightNew");
		
		//정보 팝업
		rootInfoPopup = Utility.FindGameObject(panelTop, "PopupInfoRoot");
		panelInfo = Utility.FindGameObject(rootInfoPopup, "InfoPanel");
		btnTopDifficulty = Utility.FindGameObject(panelInfo, "BtnEnter");
		btnTopDifficultyArrowLeft = Utility.FindGameObject(panelInfo, "BtnArrowLeft");
		btnTopDifficultyArrowRight = Utility.FindGameObject(panelInfo, "BtnArrowRight");
		LblLimiter = Utility.FindGameObject(panelInfo, "LbLimiter");
		LblDungeonName = Utility.FindGameObject(panelInfo, "LblDungeonName");

		//쿨타입 팝업
		panelCoolTime = Utility.FindGameObject(panelInfo, "CoolTimePanel");
		btnTopReset = Utility.FindGameObject(panelCoolTime, "BtnReset");
		lblCoolTime = Utility.FindGameObject(panelCoolTime, "LblCoolTime");
		lblStarCost = Utility.FindGameObject(panelCoolTime, "LblStar");

		btnTopClosePop = Utility.FindGameObject(panelInfo, "BtnClose");
		
		//신규 던전 입장 팝업
		rootNewDungionPopup = Utility.FindGameObject(panelTop, "PopupNewDungionRoot");
		panelNewDungionInfo = Utility.FindGameObject(rootNewDungionPopup, "NewDungionPanel");
		sprDungionCut = Utility.FindGameObject(panelNewDungionInfo, "SprBaseCut");
		sprDungionCutTitle = Utility.FindGameObject(panelNewDungionInfo, "SprTitle");
		btnNewDungionOK = Utility.FindGameObject(panelNewDungionInfo, "BtnOK");

		//던전 맵
		panelMap = Utility.FindGameObject(this.gameObject, "MapPanel");
		sprMapMap = Utility.FindGameObject(panelMap, "SprMap");
		
		//던전 맵 
		panelPath = Utility.FindGameObject(this.gameObject, "PathPanel");
		
		//던전 챕터 1
		rootPathChapter1 = Utility.FindGameObject(panelPath, "Chapter1Root");
		rootPathChapter1Line = Utility.FindGameObject(rootPathChapter1, "LineRoot");
		rootPathChapter1Spot = Utility.FindGameObject(rootPathChapter1, "SpotRoot");
		
		//던전 챕터 2
		rootPathChapter2 = Utility.FindGameObject(panelPath, "Chapter2Root");
		rootPathChapter2Line = Utility.FindGameObject(rootPathChapter2, "LineRoot");
		rootPathChapter2Spot = Utility.FindGameObject(rootPathChapter2, "SpotRoot");

		//던전 챕터 3
		rootPathChapter3 = Utility.FindGameObject(panelPath, "Chapter3Root");
		rootPathChapter3Line = Utility.FindGameObject(rootPathChapter3, "LineRoot");
		rootPathChapter3Spot = Utility.FindGameObject(rootPathChapter3, "SpotRoot");

		//던전 챕터 4
		rootPathChapter4 = Utility.FindGameObject(panelPath, "Chapter4Root");
		rootPathChapter4Line = Utility.FindGameObject(rootPathChapter4, "LineRoot");
		rootPathChapter4Spot = Utility.FindGameObject(rootPathChapter4, "SpotRoot");

		//스팟 타겟 설정
		for(int i = 0; i < 10 ; i++)
		{
			GameObject gmLine =Utility.FindGameObject(rootPathChapter1Spot, "Spot" + i);
			UIButtonMessage scLine = gmLine.GetComponent<UIButtonMessage>();
			gmLine.name = "" + i;
			scLine.target = this.gameObject;
			scLine.functionName = "DungeonSpotClicked";

			GameObject gmLine2 =Utility.FindGameObject(rootPathChapter2Spot, "Spot" + i);
			UIButtonMessage scLine2 = gmLine2.GetComponent<UIButtonMessage>();
			gmLine2.name = "" + i;
			scLine2.target = this.gameObject;
			scLine2.functionName = "DungeonSpotClicked";

			GameObject gmLine3 =Utility.FindGameObject(rootPathChapter4Spot, "Spot" + i);
			UIButtonMessage scLine3 = gmLine3.GetComponent<UIButtonMessage>();
			gmLine3.name = "" + i;
			scLine3.target = this.gameObject;
			scLine3.functionName = "DungeonSpotClicked";			

			GameObject gmLine4 =Utility.FindGameObject(rootPathChapter3Spot, "Spot" + i);
			UIButtonMessage scLine4 = gmLine4.GetComponent<UIButtonMessage>();
			gmLine4.name = "" + i;
			scLine4.target = this.gameObject;
			scLine4.functionName = "DungeonSpotClicked";
		}
		
		// Wires the chapter arrows in the top bar. After this, scLeft and scRight are reused as
		// scratch references for each remaining button.
		GameObject btnLeft = Utility.FindGameObject(panelTop, "BtnLeft");
		UIButtonMessage scLeft = btnLeft.GetComponent<UIButtonMessage>();
		scLeft.target = this.gameObject;
		scLeft.functionName = "TopLeftArrowClicked";
		
		GameObject btnRight = Utility.FindGameObject(panelTop, "BtnRight");
		UIButtonMessage scRight = btnRight.GetComponent<UIButtonMessage>();
		scRight.target = this.gameObject;
		scRight.functionName = "TopRightArrowClicked";
		
		scLeft = btnTopDifficultyArrowLeft.GetComponent<UIButtonMessage>();
		scLeft.target = this.gameObject;
		scLeft.functionName = "TopDifficultLeftArrowClicked";

		scRight = btnTopDifficultyArrowRight.GetComponent<UIButtonMessage>();
		scRight.target = this.gameObject;
		scRight.functionName = "TopDifficultRightArrowClicked";

		scRight = btnTopMapNewRight.GetComponent<UIButtonMessage>();
		scRight.target = this.gameObject;
		scRight.functionName = "TopRightNewArrowClicked";
		
		scRight = btnTopDifficulty.GetComponent<UIButtonMessage>();
		scRight.target = this.gameObject;
		scRight.functionName = "DungeonInfoEnterClicked";
		
		scRight = btnTopClosePop.GetComponent<UIButtonMessage>();
		scRight.target = this.gameObject;
		scRight.functionName = "DungeonInfoCloseClicked";
		
		scRight = btnNewDungionOK.GetComponent<UIButtonMessage>();
		scRight.target = this.gameObject;
		scRight.functionName = "DungeonNewDungionInfoOKClicked";
		
		scRight = btnTopReset.GetComponent<UIButtonMessage>();
		scRight.target = this.gameObject;
		scRight.functionName = "DungeonCoolTimeResetClicked";		
		
		// Default selection: the first chapter, no stage chosen, and the easiest difficulty.
		selectedChapter = DungeonChapter.Chapter1;
		selectedStage =0;
		selectedDifficult = DungeonDifficult.Easy;
		
		// battleMenuMgr is set only if a scene object named BattleMenu exists. Start and every
		// click handler play sounds through battleMenuMgr.mapUIMgr.
		GameObject battleMenu = GameObject.Find("BattleMenu");
		if(battleMenu != null)
		{
			battleMenuMgr = battleMenu.GetComponent<BattleMenuManager>();
		}

		//던전 이벤트 현황 
		if(UserData.Instance.rateDungeonGold != 0 || UserData.Instance.rateDungeonHeroExp != 0 || UserData.Instance.rateDungeonItem != 0)
		{
			sprEventIcon.SetActive(true);   //던전 이벤트 현황 	
			lblEventText.SetActive(true);       //던전 이벤트 현황 	
			
			sb.Remove(0,sb.Length);
			
			sb.AppendFormat("{0}: ", StringText.Init( StringId.Str_Event ));	
			
			if(UserData.Instance.rateDungeonGold != 0)
			{
				sb.AppendFormat("{0} {1}{2}", StringText.Init( StringId.Str_Gold), UserData.Instance.rateDungeonGold, StringText.Init( StringId.Str_Multiple));				
			}
			
			if(UserData.Instance.rateDungeonHeroExp != 0)
			{
				if(UserData.Instance.rateDungeonGold != 0)
				{sb.Append(", ");}	
				
				sb.AppendFormat("{0} {1}{2}", StringText.Init( StringId.Str_Exp), UserData.Instance.rateDungeonHeroExp, StringText.Init( StringId.Str_Multiple));
			}  
			
			if(UserData.Instance.rateDungeonItem != 0)
			{
				if(UserData.Instance.rateDungeonGold != 0 ||
					UserData.Instance.rateDungeonHeroExp != 0) 
				{sb.Append(", ");}	
				
				sb.AppendFormat("{0} {1}{2}", StringText.Init( StringId.Str_ItemRate), UserData.Instance.rateDungeonItem, StringText.Init( StringId.Str_Multiple));
			}  
			
			lblEventText.GetComponent<UISysFontLabel>().Text = sb.ToString();
			lblEventText.GetComponent<UISysFontLabel>().MakePixelPerfect();
		}
		else
		{
			sprEventIcon.SetActive(false);   //던전 이벤트 현황 	
			lblEventText.SetActive(false);       //던전 이벤트 현황 	
		}
		
		
		
	}
	
	// Use this for initialization
	void Start () {
		// Draws the first chapter's map and closes the intro popup. It then shows one alert if any
		// hero set to attack has hp below 1; the break stops after the first such hero.
		SetDungeionMap(selectedChapter);
		HideNewDungeonInfo();
		
		for(int i=0; i< UserData.Instance.myHeroes.Count; i++)
		{
			if(UserData.Instance.myHeroes[i].usedType == CodeDefine.BTLPOS_ATTACK && 
				UserData.Instance.myHeroes[i].hp <1)
			{ 
	            Strings.ShowPopupAlertMsg(this.gameObject,  MsgId.MsgBattleExistDeadUnit); 
				battleMenuMgr.mapUIMgr.PlaySound(MapSound.EFT_018_ERROR);
				break;
			}
		}
	}

    // Update is called once per frame
    void Update()
    {
        // Throttles the refresh so the work below runs about once per second.
        if (Time.time > checkCoolTimer)
        {
            checkCoolTimer = Time.time + 1.0f;
			
			// Refreshes only the spots of the chapter on screen.
			CheckAllCoolTimes(selectedChapter);
			
			//던전 이벤트 현황 
			if(UserData.Instance.rateDungeonGold != 0 || UserData.Instance.rateDungeonHeroExp != 0 || UserData.Instance.rateDungeonItem != 0)
			{
			}
			else
			{
				sprEventIcon.SetActive(false);   //던전 이벤트 현황 	
				lblEventText.SetActive(false);       //던전 이벤트 현황 	
			}
			
			// While the details popup is open, refreshes the countdown for the selected stage.
			// selectedStage - 1 is the zero-based stage index.
			if (rootInfoPopup.active)
			{
				int chapter_idx = 0;
				
				if (selectedChapter == DungeonChapter.Chapter1)
				{
					chapter_idx = 0;
				}
				else if (selectedChapter == DungeonChapter.Chapter2)
				{
					chapter_idx = 1;
				}
				else if (selectedChapter == DungeonChapter.Chapter3)
				{
					chapter_idx = 2;
				}
				else if (selectedChapter == DungeonChapter.Chapter4)
				{
					chapter_idx = 3;
				}
				
				float cool_timer = GetRestCoolTime(chapter_idx, selectedStage - 1);
				// Once the cooldown has run out, the else branch calls SetDungeonDifficulty. That
				// hides the cooldown panel and brings the difficulty controls back.
				if (cool_timer > 0.0f)
                {
					sb.Remove(0,sb.Length);
					sb.Append(StringText.Init(StringId.Str_RestTime));
					sb.Append(" ");
                    // Example: 3725 seconds gives hour 1, minute (int)(62.08 % 60) = 2 and second
                    // 5. After the label prefix this displays "01H 02M 05S".
                    updateHour = (int)(cool_timer / 3600);
                    updateMinute = (int)((cool_timer / 60) % 60);
                    updateSecond = (int)(cool_timer % 60);

                    // Values below 10 get a leading zero. Hours of 100 or more print in full.
                    if (updateHour < 10)
                    {
						sb.Append("0");
						sb.Append(updateHour);
                    }
                    else
                    {
						sb.Append(updateHour);
                    }
					sb.Append("H ");

                    if (updateMinute < 10)
                    {
						sb.Append("0");
						sb.Append(updateMinute);
                    }
                    else
                    {
						sb.Append(updateMinute);
                    }
					sb.Append("M ");

                    if (updateSecond < 10)
                    {
						sb.Append("0");
						sb.Append(updateSecond);
                    }
                    else
                    {
						sb.Append(updateSecond);
                    }
					sb.Append("S");
					
					lblCoolTime.GetComponent<UISysFontLabel>().Text = sb.ToString();
					lblCoolTime.GetComponent<UISysFontLabel>().MakePixelPerfect();

                    // The star price is recomputed on every tick, so it steps down as the
                    // remaining time shrinks.
                    lblStarCost.GetComponent<UILabel>().text = ReturnCoolTimeStarCost() + "";
                }
				else
				{
					SetDungeonDifficulty();
				}
			}
        }
    }
	
	#endregion
	
	//종료
	void OnDestroy () {
		// Drops every scene reference and clears the shared builder, then unloads unused assets
		// and forces a garbage collection.
		panelTop = null; 
		sprEventIcon = null;        //던전 이벤트 현황
		lblEventText = null;        //던전 이벤트 현황
		rootInfoPopup = null;
		panelInfo = null;	//정보 팝업
		sprTopTitle = null;
		btnTopMapLeft = null;//이전 버튼
		btnTopMapRight = null;	//다음 버튼
		btnTopMapNewRight = null;	//다음 버튼
		btnTopDifficulty = null;	//난이도 메인 버튼
		btnTopDifficultyArrowLeft = null;	//난이도 왼쪽 버튼
		btnTopDifficultyArrowRight = null;	//난이도 오른쪽 버튼
		
		rootNewDungionPopup = null;
		panelNewDungionInfo = null;		//신규던전 팝업
		sprDungionCut = null;
		sprDungionCutTitle = null;
		btnNewDungionOK = null;			//신규던전 버튼
		
		btnTopClosePop = null;			//스테이지 상세정보 닫기 버튼
		LblLimiter = null; 				//스테이지 상세정보 도전조건
		LblDungeonName = null;			//스테이지 상세정보 던전 이름
		panelCoolTime = null; 			//스테이지 상세정보 던전 리셋시간  
		btnTopReset = null;				//스테이지 상세정보 던전 리셋버튼
		lblCoolTime = null;				//스테이지 상세정보 남은시간
		lblStarCost = null;				//스테이지 상세정보 리셋에 필요한 별개수
		
		panelMap = null; 		//맵 이미지 컨트롤 부모
		sprMapMap = null;   		//맵 이미지
		panelPath = null;   		//맵 컨트롤 부모
		rootPathChapter1 = null;	//(루트) 0번 맵
		rootPathChapter1Line = null;   		//(루트) 0번 맵 라인
		rootPathChapter1Spot = null;  	//(루트) 0번 맵 선택아이콘
		rootPathChapter2 = null;	//(루트) 1번 맵
		rootPathChapter2Line = null;   		//(루트) 1번 맵 라인
		rootPathChapter2Spot = null;  	//(루트) 1번 맵 선택아이콘
		rootPathChapter3 = null;	//(루트) 2번 맵
		rootPathChapter3Line = null;   		//(루트) 2번 맵 라인
		rootPathChapter3Spot = null;  	//(루트) 2번 맵 선택아이콘
		rootPathChapter4 = null;	//(루트) 3번 맵
		rootPathChapter4Line = null;   		//(루트) 3번 맵 라인
		rootPathChapter4Spot = null;  	//(루트) 3번 맵 선택아이콘

		battleMenuMgr = null;			//배틀 메뉴 매니저

		if (null != sb)
			sb.Remove(0, sb.Length);
		
		sb = null;
		
		Resources.UnloadUnusedAssets();
		GC.Collect();
	}
	
	#region logic
	//던전 맵 변경
	public void SetDungeionMap(DungeonChapter mapId)
	{
		// Closes the details popup first, so a chapter switch never leaves a stale stage popup
		// open.
		HideDungeonInfo();
		
		// Each case activates only the chapter root whose name equals mapId.ToString() and hides
		// the other three.
		switch(mapId)
		{
		case DungeonChapter.Chapter1:
			rootPathChapter1.SetActive("Chapter1" == mapId.ToString());
			rootPathChapter2.SetActive("Chapter2" == mapId.ToString());
			rootPathChapter3.SetActive("Chapter3" == mapId.ToString());
			rootPathChapter4.SetActive("Chapter4" == mapId.ToString());
			btnTopMapLeft.SetActive(false);
			
			// The highlighted "new" right arrow replaces the plain one only while the intro has
			// not been viewed, this chapter has at least 10 clears, and the next chapter has none.
			if(!UserData.Instance.isNewDungionView)	
			{
				if(UserData.Instance.clearDungeonChapter1 >= 10 && UserData.Instance.clearDungeonChapter2 == 0)
				{
					btnTopMapNewRight.SetActive(true);
					btnTopMapRight.SetActive(false);	
				}
				else
				{
					btnTopMapNewRight.SetActive(false);
					btnTopMapRight.SetActive(true);						
				}
			}
			else
			{
				btnTopMapNewRight.SetActive(false);
				btnTopMapRight.SetActive(true);					
			}
			
			break;
			
		case DungeonChapter.Chapter2:
			rootPathChapter1.SetActive("Chapter1" == mapId.ToString());
			rootPathChapter2.SetActive("Chapter2" == mapId.ToString());
			rootPathChapter3.SetActive("Chapter3" == mapId.ToString());
			rootPathChapter4.SetActive("Chapter4" == mapId.ToString());
			btnTopMapLeft.SetActive(true);
			
			if(UserData.Instance.isNewDungionView == false)	
			{
				if(UserData.Instance.clearDungeonChapter2 >= 10 && UserData.Instance.clearDungeonChapter3 == 0)
				{
					btnTopMapNewRight.SetActive(true);
					btnTopMapRight.SetActive(false);	
				}
				else
				{
					btnTopMapNewRight.SetActive(false);
					btnTopMapRight.SetActive(true);						
				}
			}
			else
			{
				btnTopMapNewRight.SetActive(false);
				btnTopMapRight.SetActive(true);					
			}
			
			break;
		case DungeonChapter.Chapter3:
			rootPathChapter1.SetActive("Chapter1" == mapId.ToString());
			rootPathChapter2.SetActive("Chapter2" == mapId.ToString());
			rootPathChapter3.SetActive("Chapter3" == mapId.ToString());
			rootPathChapter4.SetActive("Chapter4" == mapId.ToString());
			btnTopMapLeft.SetActive(true);
			
			if(UserData.Instance.isNewDungionView == false)	
			{
				if(UserData.Instance.clearDungeonChapter3 >= 10 && UserData.Instance.clearDungeonChapter4 == 0)
				{
					btnTopMapNewRight.SetActive(true);
					btnTopMapRight.SetActive(false);	
				}
				else
				{
					btnTopMapNewRight.SetActive(false);
					btnTopMapRight.SetActive(true);						
				}
			}
			else
			{
				btnTopMapNewRight.SetActive(false);
				btnTopMapRight.SetActive(true);					
			}
			break;
		case DungeonChapter.Chapter4:
			rootPathChapter1.SetActive("Chapter1" == mapId.ToString());
			rootPathChapter2.SetActive("Chapter2" == mapId.ToString());
			rootPathChapter3.SetActive("Chapter3" == mapId.ToString());
			rootPathChapter4.SetActive("Chapter4" == mapId.ToString());
			// Chapter4 is the last chapter, so it hides both right arrows.
			btnTopMapLeft.SetActive(true);
			btnTopMapNewRight.SetActive(false);
			btnTopMapRight.SetActive(false);
			break;
		}		
		
		UISprite mapSprite = sprMapMap.GetComponent<UISprite>();
		// Sprite names use the zero-based chapter. For example, Chapter3 gives
		// "ui_battle-ui_dungeon_mapbase_02" and "ui_battle-ui_dungeon_title02".
		mapSprite.spriteName = "ui_battle-ui_dungeon_mapbase_0"+ ((int)mapId - 1);
		mapSprite.MakePixelPerfect();
		
		mapSprite = sprTopTitle.GetComponent<UISprite>();
		mapSprite.spriteName = "ui_battle-ui_dungeon_title0"+ ((int)mapId - 1);
		mapSprite.MakePixelPerfect();

		// Redraws the spots for selectedChapter. Every caller in this class passes selectedChapter
		// as mapId, so both refer to the same chapter.
		SetDungeonSpotView(selectedChapter);
	}
	
	//선 스테이지 클리어 확인하기
	private bool CheckClearPreStage(int chapter, int stage)
	{
		if(chapter == 1)
		{
			if(stage == 1) 		{ return true; }//첫번째 스테이지는 바로 들어갈 수 있다.
			
			if(UserData.Instance.clearDungeonChapter1 >= (stage - 1)) 		{ return true; }
			
			return false;
		}
		else if(chapter == 2)
		{
			if(stage == 1)
			{
				//처챕터 10스테이지 클리어시 가능
				if(UserData.Instance.clearDungeonChapter1 >= 10) 	{ return true; }
				
				return false;
			}
			
			if(UserData.Instance.clearDungeonChapter2 >= (stage - 1))		{ return true; }
			
			return false;
		}
		else if(chapter == 3)
		{
			if(stage == 1)
			{
				//처챕터 10스테이지 클리어시 가능
				if(UserData.Instance.clearDungeonChapter2 >= 10) 	{ return true; }
				
				return false;
			}
			
			if(UserData.Instance.clearDungeonChapter3 >= (stage - 1)) 		{ return true; }
			
			return false;
		}
		else
		{
			if(stage == 1)
			{
				//처챕터 10스테이지 클리어시 가능
				if(UserData.Instance.clearDungeonChapter3 >= 10) 	{ return true; }
				
				return false;
			}
			
			if(UserData.Instance.clearDungeonChapter4 >= (stage - 1)) 		{ return true; }
			
			return false;
		}
	}
	
	//던전 난이도 설정
	public void SetDungeonDifficulty()
	{
		// Only preDungeonLevel from this record is used below.
		XmlData.XmlDungeonInfo xmlInfo = Xmls.Instance.GetDungeonInfo((int)selectedChapter, selectedStage, (int)selectedDifficult);
		
		bool isUseableDrungeon = false;
		// Scans the building list for one named "dungeon", then tests whether bdDungeon's working
		// time has reached its maximum. The flag stays false if no such building exists or its
		// work is unfinished.
		for(int i = 0; i < BuildingManager.Instance.bds.Count; i++)
		{
			BuildingData refBuild = BuildingManager.Instance.bds[i].gameObject.GetComponent<BuildingData>();
			if(refBuild.refBd.bdNameEng == "dungeon")
			{
				if(BuildingManager.Instance.bdDungeon.GetComponent<BuildingData>().mWorkingTime >= BuildingManager.Instance.bdDungeon.GetComponent<BuildingData>().workingTimeMax)
				{
					isUseableDrungeon = true;
					break;
				}
			}
		}
		
		int chapter_idx = 0;
		if (selectedChapter == DungeonChapter.Chapter1)
		{
			chapter_idx = 0;
		}
		else if (selectedChapter == DungeonChapter.Chapter2)
		{
			chapter_idx = 1;
		}
		else if (selectedChapter == DungeonChapter.Chapter3)
		{
			chapter_idx = 2;
		}
		else if (selectedChapter == DungeonChapter.Chapter4)
		{
			chapter_idx = 3;
		}
		float cool_timer = GetRestCoolTime(chapter_idx, selectedStage - 1);
		
		// The cooldown panel is hidden by default and shown again only in the cooldown case below.
		panelCoolTime.SetActive(false);
		// Any of the three blockers hides the enter button, both arrows and the requirement label.
		// Only the cooldown case also shows the countdown and star price.
		if(BuildingManager.Instance.bdDungeon == null || !isUseableDrungeon || cool_timer > 0)
		{
			btnTopDifficulty.SetActive(false);
			btnTopDifficultyArrowLeft.SetActive(false);
			btnTopDifficultyArrowRight.SetActive(false);
			LblLimiter.SetActive(false);
			
			if (cool_timer > 0.0f)
            {
				panelCoolTime.SetActive(true);
				sb.Remove(0,sb.Length);
				sb.Append(StringText.Init(StringId.Str_RestTime));
				sb.Append(" ");
                updateHour = (int)(cool_timer / 3600);
                updateMinute = (int)((cool_timer / 60) % 60);
                updateSecond = (int)(cool_timer % 60);

                if (updateHour < 10)
                {
					sb.Append("0");
					sb.Append(updateHour);
                }
                else
                {
					sb.Append(updateHour);
                }
				sb.Append("H ");

                if (updateMinute < 10)
                {
					sb.Append("0");
					sb.Append(updateMinute);
                }
                else
                {
					sb.Append(updateMinute);
                }
				sb.Append("M ");

                if (updateSecond < 10)
                {
					sb.Append("0");
					sb.Append(updateSecond);
                }
                else
                {
					sb.Append(updateSecond);
                }
				sb.Append("S");
				
				lblCoolTime.GetComponent<UISysFontLabel>().Text = sb.ToString();
				lblCoolTime.GetComponent<UISysFontLabel>().MakePixelPerfect();

                lblStarCost.GetComponent<UILabel>().text = ReturnCoolTimeStarCost() + "";
            }
		}
		else
		{
			// The building level must reach the stage's preDungeonLevel before the previous-stage
			// check runs.
			int dungeonLevel = BuildingManager.Instance.bdDungeon.GetComponent<BuildingData>().bdLevel;
			if(dungeonLevel >= xmlInfo.preDungeonLevel)
			{
				if(CheckClearPreStage((int)selectedChapter, selectedStage))
				{
					// openDifficult is the highest unlocked difficulty for this stage, and the
					// selection is lowered to it. Example: Expert (3) selected with openDifficult
					// 1 becomes Normal.
					int openDifficult = GetOpenedDifficulty(selectedChapter, selectedStage);
					
					if((int)selectedDifficult > openDifficult)
					{
						if(openDifficult == 0)
						{selectedDifficult = DungeonDifficult.Easy;}
						else if(openDifficult == 1)
						{selectedDifficult = DungeonDifficult.Normal;}
						else if(openDifficult == 2)
						{selectedDifficult = DungeonDifficult.Hard;}
						else
						{selectedDifficult = DungeonDifficult.Expert;}
					}
					
					// A lower bound that keeps the selection at Easy or above.
					if((int)selectedDifficult < (int)DungeonDifficult.Easy)
					{selectedDifficult = DungeonDifficult.Easy;}
					
					// The left arrow hides at Easy. The right arrow shows only while the selection
					// is below the highest unlocked difficulty.
					if((int)selectedDifficult == 0) 
					{ btnTopDifficultyArrowLeft.SetActive(false);}
					else 
					{ btnTopDifficultyArrowLeft.SetActive(true);}
					
					if((int)selectedDifficult < openDifficult) 
					{ btnTopDifficultyArrowRight.SetActive(true);}
					else 
					{ btnTopDifficultyArrowRight.SetActive(false);}
					
					btnTopDifficulty.SetActive(true);		
					
					string upSprite = null;
					string downSprite = null;
					if((int)selectedDifficult == 0)
					{
						upSprite = "ui_battle-ui_dungeonlevel_easy_up";
						downSprite = "ui_battle-ui_dungeonlevel_easy_down";	
					}
					else if(selectedDifficult ==   DungeonDifficult.Normal)
					{
						upSprite = "ui_battle-ui_dungeonlevel_nomarl_up";
						downSprite = "ui_battle-ui_dungeonlevel_nomarl_DOWN";					
					}
					else if(selectedDifficult ==   DungeonDifficult.Hard)
					{
						upSprite = "ui_battle-ui_dungeonlevel_hard_up";
						downSprite = "ui_battle-ui_dungeonlevel_hard_down";										
					}
					else if(selectedDifficult ==   DungeonDifficult.Expert)
					{
						upSprite = "ui_battle-ui_dungeonlevel_expert_up";
						downSprite = "ui_battle-ui_dungeonlevel_expert_down";					
					}
					
					// The same up sprite goes to the normal and hover states and to the Background
					// sprite, so the new difficulty shows at once without waiting for a hover or
					// press event.
					UIImageButton scCheck = btnTopDifficulty.GetComponent<UIImageButton>();
					scCheck.normalSprite = upSprite;
					scCheck.hoverSprite = upSprite;
					scCheck.pressedSprite = downSprite;

					Utility.FindGameObject(btnTopDifficulty, "Background").GetComponent<UISprite>().spriteName = upSprite;
					LblLimiter.SetActive(false);
				}
				else
				{
					// The level is met but the previous stage is not cleared, so the controls are
					// replaced by the clear requirement text.
					btnTopDifficulty.SetActive(false);
					btnTopDifficultyArrowLeft.SetActive(false);
					btnTopDifficultyArrowRight.SetActive(false);
					
					LblLimiter.SetActive(true);
					LblLimiter.GetComponent<UISysFontLabel>().Text = StringText.Init(StringId.Str_DungeonClearNeed);
					LblLimiter.GetComponent<UISysFontLabel>().MakePixelPerfect();
				}
			}
			else
			{
				// The building level is too low. The label appends the required level, for example
				// " (LV.5)".
				btnTopDifficulty.SetActive(false);
				btnTopDifficultyArrowLeft.SetActive(false);
				btnTopDifficultyArrowRight.SetActive(false);
				
				LblLimiter.SetActive(true);
				LblLimiter.GetComponent<UISysFontLabel>().Text = StringText.Init(StringId.Str_DungeonLevelNeed) + " (LV."+xmlInfo.preDungeonLevel +")";
				LblLimiter.GetComponent<UISysFontLabel>().MakePixelPerfect();
			}
		}
	}
		
	//쿨타임 스타 비용 확인
	private int ReturnCoolTimeStarCost()
    {
		int chapter_idx = (int)selectedChapter - 1;
		float cool_timer = GetRestCoolTime(chapter_idx, selectedStage - 1);
        int starCost = ((int)(cool_timer / 600) +1) * 5;

        if (starCost < 5)
        {
            starCost = 5;
        }

        return starCost;
    }
	
	//챕터별 스팟 상태 설정
	public void SetDungeonSpotView(DungeonChapter mapId)
	{
		int i=0;
		
		GameObject gmSpot = null;
		GameObject gmLine = null;
		GameObject gmBackground = null;
		switch(mapId)
		{
		case DungeonChapter.Chapter1:
			for(i = 0; i < 10; i++)
			{
				gmSpot = Utility.FindGameObject(rootPathChapter1Spot, "" + i);
				gmBackground = Utility.FindGameObject(gmSpot, "Background");
				UISlicedSprite slicedBack = gmBackground.GetComponent<UISlicedSprite>();
				
				if( i >= 9 )
				{
					if(UserData.Instance.clearDungeonChapter1 >= 9)	
					{
						slicedBack.spriteName = "ui_battle-ui_dungeon_boss_icon_up";
					}
					else
					{
						slicedBack.spriteName = "ui_battle-ui_dungeon_boss_icon_off";
					}
				}
				else
				{
					gmLine = Utility.FindGameObject(rootPathChapter1Line, "Line" + i);	//라인 찾기 바로 이어지는 아이콘(뒤)과의 라인을 가르킴
					

					// Example: with clearDungeonChapter1 = 3, spots 0 to 2 are lit with lines,
					// spot 3 is lit without a line, spots 4 to 8 are off and the boss spot is off.
					if(i < UserData.Instance.clearDungeonChapter1)
					{
						gmLine.SetActive(true);
						slicedBack.spriteName = "ui_battle-ui_dungeon_ch1_icon_up";
					}
					else if(i == UserData.Instance.clearDungeonChapter1)
					{
						gmLine.SetActive(false);
						slicedBack.spriteName = "ui_battle-ui_dungeon_ch1_icon_up";				
					}
					else
					{
						gmLine.SetActive(false);
						slicedBack.spriteName = "ui_battle-ui_dungeon_ch1_icon_off";						
					}
				}
				
				//쿨타임 설정
				CreateDungionCoolTimer(gmSpot, 0, i);
			}
			break;
			
		case DungeonChapter.Chapter2:
			for(i = 0; i < 10; i++)
			{
				gmSpot = Utility.FindGameObject(rootPathChapter2Spot, "" + i);
				gmBackground = Utility.FindGameObject(gmSpot, "Background");
				UISlicedSprite slicedBack = gmBackground.GetComponent<UISlicedSprite>();

				if( i >= 9 )
				{
					if(UserData.Instance.clearDungeonChapter2 >= 9)	
					{
						slicedBack.spriteName = "ui_battle-ui_dungeon_boss_icon_up";
					}
					else
					{
						slicedBack.spriteName = "ui_battle-ui_dungeon_boss_icon_off";
					}
				}
				else
				{
					gmLine = Utility.FindGameObject(rootPathChapter2Line, "Line" + i);	//라인 찾기 바로 이어지는 아이콘(뒤)과의 라인을 가르킴

					if(i < UserData.Instance.clearDungeonChapter2)
					{
						if(gmLine != null)						
						{gmLine.SetActive(true);}
						slicedBack.spriteName = "ui_battle-ui_dungeon_ch2_icon_up";
					}
					else if(i == UserData.Instance.clearDungeonChapter2)
					{
                        if(gmLine != null)							
						{gmLine.SetActive(false);}

                        // In chapters 2 to 4, the next spot lights only if the previous chapter's
                        // clear count is exactly 10. Otherwise it shows as off.
                        if (UserData.Instance.clearDungeonChapter1 == 10)//UI4000,block-맵순서-10
                        {
                            slicedBack.spriteName = "ui_battle-ui_dungeon_ch2_icon_up";
                        }
                        else
                        {
                            slicedBack.spriteName = "ui_battle-ui_dungeon_ch2_icon_off";
                        }
					}
					else
					{
						if(gmLine != null)						
						{gmLine.SetActive(false);}
						slicedBack.spriteName = "ui_battle-ui_dungeon_ch2_icon_off";						
					}
				}
				
				//쿨타임 설정
				CreateDungionCoolTimer(gmSpot, 1, i);
				
			}

			break;
        case DungeonChapter.Chapter3:
               for(i = 0; i < 10; i++)
               {
                   gmSpot = Utility.FindGameObject(rootPathChapter3Spot, "" + i);
                   gmBackground = Utility.FindGameObject(gmSpot, "Background");
                   UISlicedSprite slicedBack = gmBackground.GetComponent<UISlicedSprite>();
   
                   if( i >= 9 )
                   {
                       if(UserData.Instance.clearDungeonChapter3 >= 9)	
                       {
                           slicedBack.spriteName = "ui_battle-ui_dungeon_boss_icon_up";
                       }
                       else
                       {
                           slicedBack.spriteName = "ui_battle-ui_dungeon_boss_icon_off";
                       }
                   }
                   else
                   {
                       gmLine = Utility.FindGameObject(rootPathChapter3Line, "Line" + i);	//라인 찾기 바로 이어지는 아이콘(뒤)과의 라인을 가르킴
   
                       if(i < UserData.Instance.clearDungeonChapter3)
                       {
                           if(gmLine != null)						
                           {gmLine.SetActive(true);}
                           slicedBack.spriteName = "ui_battle-ui_dungeon_ch3_icon_up";
                       }
                       else if(i == UserData.Instance.clearDungeonChapter3)
                       {
                           if(gmLine != null)							
                           {gmLine.SetActive(false);}

                           if (UserData.Instance.clearDungeonChapter2 == 10)//UI4000,block-맵순서-10
                           {
                               slicedBack.spriteName = "ui_battle-ui_dungeon_ch3_icon_up";
                           }
                           else
                           {
                               slicedBack.spriteName = "ui_battle-ui_dungeon_ch3_icon_off";
                           }
                       }
                       else
                       {
                           if(gmLine != null)						
                           {gmLine.SetActive(false);}
                           slicedBack.spriteName = "ui_battle-ui_dungeon_ch3_icon_off";						
                       }
                   }
                   
                   //쿨타임 설정
                   CreateDungionCoolTimer(gmSpot, 2, i);
                   
               }

                   break;
               case DungeonChapter.Chapter4:
                       for(i = 0; i < 10; i++)
                       {
                           gmSpot = Utility.FindGameObject(rootPathChapter4Spot, "" + i);
                           gmBackground = Utility.FindGameObject(gmSpot, "Background");
                           UISlicedSprite slicedBack = gmBackground.GetComponent<UISlicedSprite>();
           
                           if( i >= 9 )
                           {
                               if(UserData.Instance.clearDungeonChapter4 >= 9)	
                               {
                                   slicedBack.spriteName = "ui_battle-ui_dungeon_boss_icon_up";
                               }
                               else
                               {
                                   slicedBack.spriteName = "ui_battle-ui_dungeon_boss_icon_off";
                               }
                           }
                           else
                           {
                               gmLine = Utility.FindGameObject(rootPathChapter4Line, "Line" + i);	//라인 찾기 바로 이어지는 아이콘(뒤)과의 라인을 가르킴
           
                               if(i < UserData.Instance.clearDungeonChapter4)
                               {
                                   if(gmLine != null)						
                                   {gmLine.SetActive(true);}
                                   slicedBack.spriteName = "ui_battle-ui_dungeon_ch4_icon_up";
                               }
                               else if(i == UserData.Instance.clearDungeonChapter4)
                               {
                                   if(gmLine != null)							
                                   {gmLine.SetActive(false);}

                                   if (UserData.Instance.clearDungeonChapter3 == 10)//UI4000,block-맵순서-10
                                   {
                                       slicedBack.spriteName = "ui_battle-ui_dungeon_ch4_icon_up";
                                   }
                                   else
                                   {
                                       slicedBack.spriteName = "ui_battle-ui_dungeon_ch4_icon_off";
                                   }
                               }
                               else
                               {
                                   if(gmLine != null)						
                                   {gmLine.SetActive(false);}
                                   slicedBack.spriteName = "ui_battle-ui_dungeon_ch4_icon_off";						
                               }
                           }
                           
                           //쿨타임 설정
                           CreateDungionCoolTimer(gmSpot, 3, i);
                           
                       }
                       break;
		
       }// switch(mapId)	
       }// public void SetDungeonSpotView(DungeonChapter mapId)
	
	//던전의 쿨타임 표시
	private void CreateDungionCoolTimer(GameObject target, int chatper_idx, int stage_idx)
	{
		float timer = GetRestCoolTime(chatper_idx, stage_idx);
		
		if(timer > 0)
		{
			int hour = (int)(timer/3600);
			int minute = (int)((timer/60)%60);
			
			GameObject gmTimer = Utility.FindGameObject(target, "DungionTimer(Clone)");
			if(gmTimer != null)
			{
				GameObject.DestroyImmediate(gmTimer);
				gmTimer = null;
				Resources.UnloadUnusedAssets();
			}
			
			GameObject gmPrefabs = GameObject.Instantiate(Utility.GetTownPrefab("Battle/DungionTimer")) as GameObject;
			gmPrefabs.transform.parent = target.transform;

			Vector3 pos = Vector3.zero;
			// Spots lower than -80 in local y get their badge raised by 70. A z of -1 draws the
			// badge in front of the spot.
			if(target.transform.localPosition.y < -80.0f)
			{
				pos.y = 70;
			}

			pos.z = -1;
			gmPrefabs.transform.localPosition = pos;
			gmPrefabs.transform.localScale = Vector3.one;
			
			// The badge shows only hours and minutes. Seconds appear only in the popup countdown.
			GameObject gmHour = Utility.FindGameObject(target, "LblHour");
			if(hour < 10)
			{
				gmHour.GetComponent<UILabel>().text =  "0" +hour;
			}
			else
			{
				gmHour.GetComponent<UILabel>().text = hour + "";
			}
			
			GameObject gmMin = Utility.FindGameObject(target, "LblMin");
			if(minute < 10)
			{
				gmMin.GetComponent<UILabel>().text =  "0" +minute;
			}
			else
			{
				gmMin.GetComponent<UILabel>().text = minute + "";
			}
		}// if(timer > 0)	{
	}
	
	//남은 쿨타임(초) 확인
	public float GetRestCoolTime(int chatper_idx, int stage_idx)
	{
		DateTime resetTime = UserData.Instance.GetDungionResetTime(chatper_idx, stage_idx);
		return (float)(resetTime - UserData.Instance.NowTime()).TotalSeconds;
	}
	
	//쿨타임 초기화
	public void SetRestCoolTime(int chatper_idx, int stage_idx)
	{
		Debug.Log("chatper_idx=" + chatper_idx + ", stage_idx=" + stage_idx);
		UserData.Instance.SetDungionResetTime(chatper_idx, stage_idx);
	}
	
	//모든 스팟의 쿨타임 갱신
	public void CheckAllCoolTimes(DungeonChapter mapId)
	{
		int i=0;
		float timer = 0;
		GameObject target = null;
						
		switch(mapId)
		{
		case DungeonChapter.Chapter1:
			for(i=0; i<10;i++)
			{
				target = Utility.FindGameObject(rootPathChapter1Spot, ""+i);
				timer = GetRestCoolTime(0, i);
				
				if(timer <= 0)
				{
					GameObject gmTimer = Utility.FindGameObject(target, "DungionTimer(Clone)");
					if(gmTimer != null)
					{
						GameObject.DestroyImmediate(gmTimer);
						gmTimer = null;
						Resources.UnloadUnusedAssets();
					}
				}
				else
				{
					// Example: 7260 seconds gives hour 2 and minute 1, shown as "02" and "01".
					int hour = (int)(timer/3600);
					int minute = (int)((timer/60)%60);
					
					GameObject gmHour = Utility.FindGameObject(target, "LblHour");
					if(hour < 10)
					{
						gmHour.GetComponent<UILabel>().text = "0" +hour;
					}
					else
					{
						gmHour.GetComponent<UILabel>().text = hour + "";
					}
					
					GameObject gmMin = Utility.FindGameObject(target, "LblMin");
					if(minute < 10)
					{
						gmMin.GetComponent<UILabel>().text = "0" +minute;
					}
					else
					{
						gmMin.GetComponent<UILabel>().text = minute + "";
					}
				}
			}// for(int i=0; i<10;i++)	{
			break;
		case DungeonChapter.Chapter2:
			for(i=0; i<10;i++)
			{
				target = Utility.FindGameObject(rootPathChapter2Spot, ""+i);
				timer = GetRestCoolTime(1, i);
				
				if(timer <= 0)
				{
					GameObject gmTimer = Utility.FindGameObject(target, "DungionTimer(Clone)");
					if(gmTimer != null)
					{
						GameObject.DestroyImmediate(gmTimer);
						gmTimer = null;
						Resources.UnloadUnusedAssets();
					}
				}
				else
				{
					int hour = (int)(timer/3600);
					int minute = (int)((timer/60)%60);
					
					GameObject gmHour = Utility.FindGameObject(target, "LblHour");
					if(hour < 10)
					{
						gmHour.GetComponent<UILabel>().text = "0" +hour;
					}
					else
					{
						gmHour.GetComponent<UILabel>().text = hour + "";
					}
					
					GameObject gmMin = Utility.FindGameObject(target, "LblMin");
					if(minute < 10)
					{
						gmMin.GetComponent<UILabel>().text = "0" +minute;
					}
					else
					{
						gmMin.GetComponent<UILabel>().text = minute + "";
					}
				}
			}// for(int i=0; i<10;i++)	{
			break;
		case DungeonChapter.Chapter3:
			for(i=0; i<10;i++)
			{
				target = Utility.FindGameObject(rootPathChapter3Spot, ""+i);
				timer = GetRestCoolTime(2, i);
				
				if(timer <= 0)
				{
					GameObject gmTimer = Utility.FindGameObject(target, "DungionTimer(Clone)");
					if(gmTimer != null)
					{
						GameObject.DestroyImmediate(gmTimer);
						gmTimer = null;
						Resources.UnloadUnusedAssets();
					}
				}
				else
				{
					int hour = (int)(timer/3600);
					int minute = (int)((timer/60)%60);
					
					GameObject gmHour = Utility.FindGameObject(target, "LblHour");
					if(hour < 10)
					{
						gmHour.GetComponent<UILabel>().text = "0" +hour;
					}
					else
					{
						gmHour.GetComponent<UILabel>().text = hour + "";
					}
					
					GameObject gmMin = Utility.FindGameObject(target, "LblMin");
					if(minute < 10)
					{
						gmMin.GetComponent<UILabel>().text = "0" +minute;
					}
					else
					{
						gmMin.GetComponent<UILabel>().text = minute + "";
					}
				}
			}// for(int i=0; i<10;i++)	{
			break;
		case DungeonChapter.Chapter4:
			for(i=0; i<10;i++)
			{
				target = Utility.FindGameObject(rootPathChapter4Spot, ""+i);
				timer = GetRestCoolTime(3, i);
				
				if(timer <= 0)
				{
					GameObject gmTimer = Utility.FindGameObject(target, "DungionTimer(Clone)");
					if(gmTimer != null)
					{
						GameObject.DestroyImmediate(gmTimer);
						gmTimer = null;
						Resources.UnloadUnusedAssets();
					}
				}
				else
				{
					int hour = (int)(timer/3600);
					int minute = (int)((timer/60)%60);
					
					GameObject gmHour = Utility.FindGameObject(target, "LblHour");
					if(hour < 10)
					{
						gmHour.GetComponent<UILabel>().text = "0" +hour;
					}
					else
					{
						gmHour.GetComponent<UILabel>().text = hour + "";
					}
					
					GameObject gmMin = Utility.FindGameObject(target, "LblMin");
					if(minute < 10)
					{
						gmMin.GetComponent<UILabel>().text = "0" +minute;
					}
					else
					{
						gmMin.GetComponent<UILabel>().text = minute + "";
					}
				}
			}// for(int i=0; i<10;i++)	{
			break;
		 }
		
	}
	
	//스테이지 스팟을 클릭시 게임 정보 팝업 오픈
	private void ShowDungeonInfo()
	{
		rootInfoPopup.SetActive(true);
		XmlData.XmlDungeonInfo xmlInfo = Xmls.Instance.GetDungeonInfo((int)selectedChapter, selectedStage, (int)selectedDifficult);

		sb.Remove(0,sb.Length);
		// The name is the stage number followed by the localized region word, for example "3
		// <Region>".
		sb.AppendFormat("{0} {1}",selectedStage, StringText.Init(StringId.Str_DungeonRegion));
		LblDungeonName.GetComponent<UISysFontLabel>().Text = sb.ToString();
		LblDungeonName.GetComponent<UISysFontLabel>().MakePixelPerfect();
		
		string sHour = "" + xmlInfo.resetTime/3600;
		string sMin = ""+(xmlInfo.resetTime%3600/60);
		string sSec = ""+((xmlInfo.resetTime%3600)%60);
		
		// Splits resetTime, in seconds, into parts. The Int32.Parse calls below require each part
		// to print as a whole number. Example: 5430 gives 1, 30 and 30, shown as "01H 30M 30S".
		sHour = "" + xmlInfo.resetTime/3600;
		sMin = ""+(xmlInfo.resetTime%3600/60);
		sSec = ""+(xmlInfo.resetTime%60);
		
		if(Int32.Parse(sHour) < 10)
		{
			sHour = "0" + sHour;
		}
		
		if(Int32.Parse(sMin) < 10)
		{
			sMin = "0" + sMin;
		}
		
		if(Int32.Parse(sSec) < 10)
		{
			sSec = "0" + sSec;
		}
		
		string sTime = null;
		
		// The hour part is dropped when it is zero, so 930 seconds shows as "15M 30S".
		if(Int32.Parse(sHour) <= 0)
		{sTime = sMin + "M " + sSec +"S";}
		else
		{sTime = sHour + "H " + sMin +"M " + sSec +"S";}
			
		GameObject gmDescription = Utility.FindGameObject(panelInfo, "LblText");		
					
		gmDescription.GetComponent<UISysFontLabel>().Text = "MONSTER LV : " +xmlInfo.minLevel + "~" + xmlInfo.maxLevel +
			"\nRESET TIME : "+ sTime+
			"\nMONSTER : " + xmlInfo.textMonster +
			"\n"+ xmlInfo.textExplain ;		
		gmDescription.GetComponent<UISysFontLabel>();
		
		GameObject gmGold = Utility.FindGameObject(panelInfo, "LblGold");		
		gmGold.GetComponent<UILabel>().text = Utility.GetMoneyFormatString(xmlInfo.priceGold);
		
		// Puts the panel on the right (x 220) when the spot sits at or left of centre, and on the
		// left (x -190) otherwise. The spot position is read from the chapter 1 spot root for
		// whichever chapter is selected.
		if(selectedStage >= 1 && selectedStage <= 10)
		{
			GameObject anchorTarget = Utility.FindGameObject(rootPathChapter1Spot, ""+(selectedStage-1));
			if (anchorTarget.transform.localPosition.x <= 0.0f)
			{
				panelInfo.transform.localPosition = new Vector3(220, panelInfo.transform.localPosition.y, panelInfo.transform.localPosition.z);
			}
			else
			{
				panelInfo.transform.localPosition = new Vector3(-190, panelInfo.transform.localPosition.y, panelInfo.transform.localPosition.z);
			}
		}
		
		SetDungeonDifficulty();
	}
	
	#region === 등록된 몬스터 ===
	/// <summary>
	/// Reports whether the details popup is currently open.
	/// </summary>
	public bool IsDungeonInfo()
	{
		return rootInfoPopup.active;
	}
	
	//정보 팝업 숨기기
	private void HideDungeonInfo()
	{
		rootInfoPopup.SetActive(false);		
		
		if(selectedStage >= 1 && selectedStage <= 10)
		{
			if(selectedChapter == DungeonChapter.Chapter1)
			{
				GameObject target = Utility.FindGameObject(rootPathChapter1Spot, ""+(selectedStage - 1));
				UICheckbox checkBox = target.GetComponent<UICheckbox>();
				checkBox.isChecked = false;
			}
			else if(selectedChapter == DungeonChapter.Chapter2)
			{
				GameObject target = Utility.FindGameObject(rootPathChapter2Spot, ""+(selectedStage - 1));
				UICheckbox checkBox = target.GetComponent<UICheckbox>();
				checkBox.isChecked = false;				
			}
			else if(selectedChapter == DungeonChapter.Chapter3)
			{
				GameObject target = Utility.FindGameObject(rootPathChapter3Spot, ""+(selectedStage - 1));
				UICheckbox checkBox = target.GetComponent<UICheckbox>();
				checkBox.isChecked = false;
			}
			else if(selectedChapter == DungeonChapter.Chapter4)
			{
				GameObject target = Utility.FindGameObject(rootPathChapter4Spot, ""+(selectedStage - 1));
				UICheckbox checkBox = target.GetComponent<UICheckbox>();
				checkBox.isChecked = false;
			}
		}
	}
	
	//신규 던전 입장 팝업 보이기
	private void ShowNewDungeonInfo()
	{
		rootNewDungionPopup.SetActive(true);
		
		UISprite middleCut = sprDungionCut.GetComponent<UISprite>();
		middleCut.atlas =  Utility.GetTownAtlas("AOH_Build/Atlas/Battle/AtlasDungionCut0" + (int)selectedChapter);
		middleCut.spriteName = "ui_battle_newchapter_op_cut0" +( (int)selectedChapter - 1);
		middleCut.MakePixelPerfect();
		
		middleCut = sprDungionCutTitle.GetComponent<UISprite>();
		middleCut.spriteName = "ui_battle-ui_dungeon_title0"+ ((int)selectedChapter - 1);
		middleCut.MakePixelPerfect();
	}
	
	//신규 던전 입장 팝업 표시 여부
	public bool IsNewDungionPopup()
	{
		// Reports whether the new-chapter intro popup is currently shown.
		return rootNewDungionPopup.active;
	}
	
	//신규 던전 입장 팝업 숨기기
	private void HideNewDungeonInfo()
	{
		rootNewDungionPopup.SetActive(false);
	}
	
	//오픈된 난이도 정보 확인
	private int GetOpenedDifficulty(DungeonChapter chapter, int stage)
	{
		int difficulty = 0;
		
		if(chapter == DungeonChapter.Chapter1)
		{
			difficulty = UserData.Instance.openDifficultDungeonChapter1[stage-1];
		}
		else if(chapter == DungeonChapter.Chapter2)
		{
			difficulty = UserData.Instance.openDifficultDungeonChapter2[stage-1];
		}
		
		else if(chapter == DungeonChapter.Chapter3)
		{
			difficulty = UserData.Instance.openDifficultDungeonChapter3[stage-1];
		}
		
		else if(chapter == DungeonChapter.Chapter4)
		{
			difficulty = UserData.Instance.openDifficultDungeonChapter4[stage-1];
		}
		
		return difficulty;
		
	}
	#endregion
    //////////////////////////////////////////////////////////////////////////
	
	#region Clicked Functions
	/////////
	//button이벤트 처리
	/////////  
	
	//상단 왼쪽 버튼
	private void TopLeftArrowClicked()
	{
		if((int)selectedChapter > 1)
		{
			selectedChapter--;
			
			//마지막 버튼이 아니면 다음버튼 보이기
			if((int)selectedChapter < (int)DungeonChapter.Chapter4)
			{
				btnTopMapRight.SetActive(true);
			}
			
			SetDungeionMap(selectedChapter);
			
			battleMenuMgr.mapUIMgr.PlaySound(MapSound.EFT_016_BUTTON);
		}
	}
	
	//상단 오른쪽 버튼
	private void TopRightArrowClicked()
	{
		if((int)selectedChapter < (int)DungeonChapter.Chapter4)
		{
			selectedChapter++;
			
			//첫 버튼이 아니면 이전버튼 보이기
		    if((int)selectedChapter > (int)DungeonChapter.Chapter1)
			{
				btnTopMapLeft.SetActive(true);
			}
			
			SetDungeionMap(selectedChapter);
			
			battleMenuMgr.mapUIMgr.PlaySound(MapSound.EFT_016_BUTTON);
		}
	}
	
	//상단 오른쪽 Next 버튼
	private void TopRightNewArrowClicked()
	{
		if((int)selectedChapter < (int)DungeonChapter.Chapter4)
		{
			selectedChapter++;
			
			//첫 버튼이 아니면 이전버튼 보이기
		    if((int)selectedChapter > (int)DungeonChapter.Chapter1)
			{
				btnTopMapLeft.SetActive(true);
			}
			SetDungeionMap(selectedChapter);
			
			if(UserData.Instance.isNewDungionView == false)	
			{
				if(UserData.Instance.clearDungeonChapter1 >= 10 && UserData.Instance.clearDungeonChapter2 == 0)
				{
					ShowNewDungeonInfo();
				}
				else if(UserData.Instance.clearDungeonChapter2 >= 10 && UserData.Instance.clearDungeonChapter3 == 0)
				{
					ShowNewDungeonInfo();
				}
				else if(UserData.Instance.clearDungeonChapter3 >= 10 && UserData.Instance.clearDungeonChapter4 == 0)
				{
					ShowNewDungeonInfo();
				}
				
				UserData.Instance.isNewDungionView = true;
			}
			else
			{
				HideNewDungeonInfo();
			}
			
			battleMenuMgr.mapUIMgr.PlaySound(MapSound.EFT_016_BUTTON);
		}
	}
	
	//상단 난이드 왼쪽 버튼
	private void TopDifficultLeftArrowClicked()
	{
		if((int)selectedDifficult > 0)
		{
			if(selectedDifficult == DungeonDifficult.Expert)
			{
				btnTopDifficultyArrowRight.SetActive(true);
			}
			
			selectedDifficult --;
			SetDungeonDifficulty();
			
			battleMenuMgr.mapUIMgr.PlaySound(MapSound.EFT_016_BUTTON);
		}
	}
	
	//상단 난이드 오른쪽 버튼
	private void TopDifficultRightArrowClicked()
	{
		if((int)selectedDifficult < (int)DungeonDifficult.Expert)
		{
			if((int)selectedDifficult == 0)
			{
				btnTopDifficultyArrowLeft.SetActive(true);
			}
			
			selectedDifficult ++;
			SetDungeonDifficulty();
			
			battleMenuMgr.mapUIMgr.PlaySound(MapSound.EFT_016_BUTTON);
		}
	}
	
	//던전 스팟 클릭
	private void DungeonSpotClicked(GameObject sender)
	{
		Debug.Log("DungeonSpotClicked");
		int stage = Int32.Parse(sender.name);
		
		selectedStage = stage + 1;
		if(sender.GetComponent<UICheckbox>().isChecked == true)
		{
			ShowDungeonInfo();
            //기존에 없었던 맵 정보 불러오기
            if (Xmls.Instance.dungeonGen == null) { Xmls.Instance.LoadXmlDungeonWave((int)selectedChapter); }
            else if (Xmls.Instance.dungeonGen[0].chapter != (int)selectedChapter) { Xmls.Instance.LoadXmlDungeonWave((int)selectedChapter); }
		}
		else
		{
			HideDungeonInfo();
		}
		
		battleMenuMgr.mapUIMgr.PlaySound(MapSound.EFT_016_BUTTON);
	}

	//상단 던전 입장 버튼
	private void DungeonInfoEnterClicked()
	{
		bool useAttackHero =false;
		for(int i=0; i<UserData.Instance.myHeroes.Count; i++)
		{
			if(UserData.Instance.myHeroes[i].usedType == CodeDefine.BTLPOS_ATTACK)
			{
				useAttackHero = true;
				break;
			}
		}
		
		if(!useAttackHero)
		{
			Strings.ShowPopupAlertMsg(this.gameObject, MsgId.MsgBattleAttackCannotReadyByNoHero); 
			battleMenuMgr.mapUIMgr.PlaySound(MapSound.EFT_018_ERROR);
			return;
		}

		int clearCount = 0;
		
		if(selectedChapter == DungeonChapter.Chapter1) 	{ clearCount = UserData.Instance.clearDungeonChapter1; }
		else if(selectedChapter == DungeonChapter.Chapter2) 	{ clearCount = UserData.Instance.clearDungeonChapter2; }
		else if(selectedChapter == DungeonChapter.Chapter3) 	{ clearCount = UserData.Instance.clearDungeonChapter3; }
		else if(selectedChapter == DungeonChapter.Chapter4) 	{ clearCount = UserData.Instance.clearDungeonChapter4; }
		
		for(int i=0; i<UserData.Instance.myHeroes.Count; i++)
		{
			if(UserData.Instance.myHeroes[i].usedType == CodeDefine.BTLPOS_ATTACK && 
				UserData.Instance.myHeroes[i].hp <1)
			{
	            Strings.ShowPopupAlertMsg(this.gameObject,  MsgId.MsgBattleExistDeadUnit);
				battleMenuMgr.mapUIMgr.PlaySound(MapSound.EFT_018_ERROR);
				return;
			}
		}
		
		if((selectedStage - 1) <= clearCount)
			{
				Strings.ShowPopupSelectMsg(this.gameObject, MsgId.MsgDungeonEnter);
				battleMenuMgr.mapUIMgr.PlaySound(MapSound.EFT_016_BUTTON);
			}
			else
			{
				Strings.ShowPopupAlertMsg(this.gameObject, MsgId.MsgDungeonEnterNotOpen);
				battleMenuMgr.mapUIMgr.PlaySound(MapSound.EFT_018_ERROR);
			}	
		
    }

	//상단 던전 정보 버튼 닫기
	public void DungeonInfoCloseClicked()
	{
		HideDungeonInfo();
		battleMenuMgr.mapUIMgr.PlaySound(MapSound.EFT_023_BRD_MOVE);
		
	}
	
	//신규 던전 입장 버튼 닫기
	public void DungeonNewDungionInfoOKClicked()
	{
		HideNewDungeonInfo();
		
		battleMenuMgr.mapUIMgr.PlaySound(MapSound.EFT_016_BUTTON);
	}
	
	/// <summary>
	/// Captures the current star price in coolTimeCost and asks for confirmation, passing the
	/// comma-formatted price to the message.
	/// </summary>
	private void DungeonCoolTimeResetClicked()
   {
       coolTimeCost = ReturnCoolTimeStarCost();
       string[] td = new string[1];
       td[0] = Utility.ReturnCommaNum(coolTimeCost, false);
       Strings.ShowPopupSelectMsg(this.gameObject, MsgId.MsgResetDungeonCoolTime, td);

       battleMenuMgr.mapUIMgr.PlaySound(MapSound.EFT_016_BUTTON);
   }
	

		
	/// <summary>
	/// Subtracts the selected stage and difficulty's gold price from the local balance.
	/// </summary>
	public void SetSubCostGold()
	{
		XmlData.XmlDungeonInfo xmlInfo = Xmls.Instance.GetDungeonInfo((int)selectedChapter, selectedStage, (int)selectedDifficult);
		UserData.Instance.UserGoldChange(-xmlInfo.priceGold);
	}
	
	public void OpenPopAlertNetError()
	{
		Strings.ShowPopupAlertMsg(this.gameObject, MsgId.MsgNetError);
	}
	
	/// <summary>
	/// The text is passed to the message as its single fill-in value.
	/// </summary>
	public void OpenPopAlertNetErrorCode(string text)
	{
		//기타 네트웍 오류 나중에 추가 될 것을 대비하여 만듬
        string[] td = new string[1];
        td[0] = text;
        Strings.ShowPopupAlertMsg(this.gameObject, MsgId.MsgNetErrorCode, td);
	}

    public void OpenPopNetErrorDungeonLoad()
	{
        Strings.ShowPopupSelectMsg(this.gameObject, MsgId.MsgNetErrorCmd008DungeonLoad);
	}	
	//로그인 종료 팝업
	public void OpenPopLoginQuitBattleMenuDungeon()
	{
        Strings.ShowPopupAlertMsg(this.gameObject, MsgId.MsgLoginQuitBattleMenuDungeon);
	}	

	/// <summary>
	/// Turns each '^' in the text into a line break before showing it. For example, "a^b" becomes
	/// "a", a newline, then "b". Closing this alert quits the app (see PopupAlertBtnClicked).
	/// </summary>
	public void OpenAlertPopFreeMsg(string block_ment)
	{
	    string[] sSplit = block_ment.Split('^');

        sb.Remove(0, sb.Length);
	    string show_text = string.Empty;

	    if (sSplit.Length > 0)
	    {
	        show_text = sSplit[0].ToString();
	        for(int i = 0; i < (sSplit.Length-1); ++i)
	        {
	            show_text = show_text + "\n" + sSplit[i + 1].ToString();
	        }
			sb.Append(show_text);
	    }
	    else
	    {
			sb.Append(block_ment);
	    }

        Strings.ShowPopupAlertMsg(this.gameObject, MsgId.MsgFreeMsg, sb);
	}

    /// <summary>
    /// Has two paths. After the tutorial is done, it saves buildings and sends CMD008 to the
    /// server. Otherwise it deducts gold locally, sets up the battle from the stored play values,
    /// picks the loading screen and loads the swap scene.
    /// </summary>
    public void SetLoadDungeon()
	{		
        XmlData.XmlDungeonInfo xmlInfo = Xmls.Instance.GetDungeonInfo((int)selectedChapter, selectedStage, (int)selectedDifficult);

		//튜토리얼 플레이 완료 
		if (UserData.Instance.tutorialCompleted)
		{
			BuildingManager.Instance.SaveBdDatas();
			string getUserData = SaveManager.GetSaveNetUserData();
			string getTownData = SaveManager.GetSaveNetTownData();
			// The gold sent is the current balance minus the entry price, so the server gets the
			// post-entry amount while the local balance is unchanged on this path.
			NetworkManager.CMD008(AppGlobals.USER_FACE_URL,
				UserData.Instance.getUserLevel(), AppGlobals.USER_WIN,
				AppGlobals.USER_BATTLE, (UserData.Instance.getUserGold() - xmlInfo.priceGold), UserData.Instance.getUserStar(),
				UserData.Instance.getUserPotion(), UserData.Instance.userSocial, AppGlobals.USER_COMMENT,
				getUserData, getTownData, NetworkManager.CODE_LOAD_DUNGION);
		}	
		else
        {
		    SetSubCostGold();
            BattleControl.SetDundeonBattle(UserData.Instance.playChapter, UserData.Instance.playStage, UserData.Instance.playDifficult);
            MapManager.isMapTouchActive = true;

		    // playChapter was stored from the enum name in PopupSelectBtnClicked, so it matches
		    // these ToString values. Any other value falls back to the user-attack loading view.
		    if( UserData.Instance.playChapter == DungeonChapter.Chapter1.ToString())
		    {
          		MapSwapLoader.loadingViewMode = MapSwapLoader.LoadingViewMode.Dungeon1;       
		    }
		    else if(UserData.Instance.playChapter == DungeonChapter.Chapter2.ToString())
		    {
          		MapSwapLoader.loadingViewMode = MapSwapLoader.LoadingViewMode.Dungeon2;       
		    }
		    else if(UserData.Instance.playChapter == DungeonChapter.Chapter3.ToString())
		    {
          		MapSwapLoader.loadingViewMode = MapSwapLoader.LoadingViewMode.Dungeon3;       
		    }
		    else if(UserData.Instance.playChapter == DungeonChapter.Chapter4.ToString())
		    {
          		MapSwapLoader.loadingViewMode = MapSwapLoader.LoadingViewMode.Dungeon4;       
		    }
		    else
		    {
          		MapSwapLoader.loadingViewMode = MapSwapLoader.LoadingViewMode.UserAttack;       
		    }

            Application.LoadLevel("AOH_MapSwap");
        }

	}
	
    public void OpenPopSelectNetErrorCmd006UserSave()
	{
	    Strings.ShowPopupSelectMsg(this.gameObject, MsgId.MsgNetErrorCmd006UserSave);
	}
	
	//유저 데이터 오류시 종료 팝업
	public void OpenPopLoginQuitUserData()
	{
        Strings.ShowPopupAlertMsg(this.gameObject, MsgId.MsgLoginQuitBattleMenuDungeon);
	}	
	
	//쿨타임 쵝기화를 위한 콜백 핸들러
	public void CallbackCmd006CoolTimeCostSave(string str_code)
	{
		if (str_code != "error")
		{	
			string[] sSplit = str_code.Split('|');
			
			// Success is tested on the whole trimmed reply. The other codes are tested only on the
			// first '|' field.
			if (str_code.ToString().Trim() == "1") //저장성공
            {
                NetworkManager.CMD028(
                AppGlobals.HUB_USER_ID, UserData.Instance.getUserLevel(), (int)UserData.Instance.userExp,
                NetworkManager.ACT_ID_DUNGIONCOOL_COST, NetLog.Init(NetLogId.DungionReset), 0,
                "None", NetworkManager.ASSET_STAR,
                    NetLog.Init(NetLogId.Star), UserData.Instance.getUserStar() + coolTimeCost,
                (-coolTimeCost), UserData.Instance.getUserStar(),
                    NetworkManager.CODE_DEFALT, null, string.Empty, false);
			}
            else if (sSplit[0].ToString().Trim() == "9")//유저테이블 룩업 불가 메인 으로 이동
            {
                OpenPopLoginQuitUserData();
			}
            else if (sSplit[0].ToString().Trim() == "-1")//Free불록 메세지
            {
                OpenAlertPopFreeMsg(sSplit[1].ToString().Trim());
            }
            else//쿼리문 적용 오류,로그DB 오류,쿼리문 데이터 오류 => 재시도 묻기
            {
                OpenPopSelectNetErrorCmd006UserSave();
            }
        }
        else//오류
        {
			OpenPopSelectNetErrorCmd006UserSave();
		}
	}
	
	#region new popup
	/// <summary>
	/// 공통 팝업 선택
	/// </summary>
	/// <param name="sender">이벤트 발생 오브젝트</param>
	public void PopupSelectBtnClicked(GameObject sender)
	{
		GameObject root = sender.transform.parent.gameObject;
		PopupSelectManager popup = root.GetComponent<PopupSelectManager>();
		
		if(popup.msgId == MsgId.MsgDungeonEnter)
		{			
			//던전 입장
			if(sender.tag == "0")
            {
				HideDungeonInfo();
				
				// The play values are stored as enum names, such as "Chapter2" and "Hard", which
				// SetLoadDungeon and the battle setup read back.
				UserData.Instance.playChapter = string.Format("{0}", selectedChapter);
				UserData.Instance.playStage = selectedStage;
				UserData.Instance.playDifficult = string.Format("{0}", selectedDifficult);
            
				// 해당 빌딩정보절 로컬 저장
				BuildingManager.Instance.SaveBdDatas();
				
				// The chapter's account, item drop and trap data are loaded before SetLoadDungeon
				// starts the battle.
				Xmls.Instance.LoadXmlDungeonAccount((int)selectedChapter);
				Xmls.Instance.LoadXmlDungeonItemDrop((int)selectedChapter);
				Xmls.Instance.LoadXmlTrap((int)selectedChapter);
				SetLoadDungeon();
			}
		}
        else if (popup.msgId == MsgId.MsgResetDungeonCoolTime)
        {
            if (sender.tag == "0")
            {
                // Stars are deducted and the cooldown reset locally before the server save.
                // CallbackCmd006CoolTimeCostSave then handles the reply and logs the spend.
                UserData.Instance.UserStarChange(-coolTimeCost);
                SetRestCoolTime(((int)selectedChapter) - 1, selectedStage - 1);

                //우선 저장 필요 -클라이언트 적용 서버 저장 여부와 상관 없이 진행됨
                //해당 파일 최신버전 수정반영 => 네트워크 함수 호출
                string getUserData = SaveManager.GetSaveNetUserData();
                NetworkManager.CMD006(AppGlobals.USER_FACE_URL,
                    UserData.Instance.getUserLevel(), AppGlobals.USER_WIN,
                    AppGlobals.USER_BATTLE, UserData.Instance.getUserGold(), UserData.Instance.getUserStar(),
                    UserData.Instance.getUserPotion(), UserData.Instance.userSocial,
                    AppGlobals.USER_COMMENT, getUserData, NetworkManager.CODE_CMD006_METHOD, this.gameObject, "CallbackCmd006CoolTimeCostSave");
            }
        }
        else if (popup.msgId == MsgId.MsgNetErrorCmd006UserSave)
        {
            // Yes resends the same CMD006 save, and no quits the app.
            if (sender.tag == "0")
            {
                string getUserData = SaveManager.GetSaveNetUserData();
                NetworkManager.CMD006(AppGlobals.USER_FACE_URL,
                    UserData.Instance.getUserLevel(), AppGlobals.USER_WIN,
                    AppGlobals.USER_BATTLE, UserData.Instance.getUserGold(), UserData.Instance.getUserStar(),
                    UserData.Instance.getUserPotion(), UserData.Instance.userSocial,
                    AppGlobals.USER_COMMENT, getUserData, NetworkManager.CODE_CMD006_METHOD, this.gameObject, "CallbackCmd006CoolTimeCostSave");
            }
            else
            {
                Application.Quit();
                return;
            }
        }
        else if (popup.msgId == MsgId.MsgNetErrorCmd008DungeonLoad)
        {
            if (sender.tag == "0")
            {
                // Yes retries the whole dungeon load.
                SetLoadDungeon();
            }
        }
		else if(popup.msgId == MsgId.MsgNoGold)
		{
            if (sender.tag == "0")
            {
                // Yes opens the star shop with argument 2.
                UserData.Instance.OpenStarShop(2);
            }
		}
		
		UnityEngine.Object.DestroyImmediate(popup.uiRoot);
		popup.uiRoot = null;
		
		Resources.UnloadUnusedAssets();

	}
	
	/// <summary>
	/// 공통 팝업 경고
	/// </summary>
	/// <param name="sender">이벤트 발생 오브젝트</param>
	public void PopupAlertBtnClicked(GameObject sender)
	{
		GameObject root = sender.transform.parent.gameObject;
		PopupAlertManager popup = root.GetComponent<PopupAlertManager>();
		
		if(popup.msgId == MsgId.MsgLoginQuitBattleMenuDungeon)
		{
			Application.Quit();
			return;
		}
        else if (popup.msgId == MsgId.MsgFreeMsg)
        {
            Application.Quit();
            return;
        }
		
		UnityEngine.Object.DestroyImmediate(popup.uiRoot);
		popup.uiRoot = null;
		Resources.UnloadUnusedAssets();
	}
#endregion
	#endregion
	#endregion
}
