/*
 * Holds app-wide static state that the rest of the game reads and writes directly. This includes
 * the device and app identity strings that HttpInstance sends as request headers, the server
 * clock, CDN entries, and the shop, event and quest lists. NowTime estimates the current server
 * time from SERVER_TIME plus the Unity seconds elapsed since LAST_SERVER_PLAYTIME, so both must be
 * set together when the server reply arrives. GetTodayDate builds on NowTime, and GetCDNIndex
 * needs cdnInfo to be loaded first.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using static NetData;

//22.12

public class AppGlobals {

	// DB LOAD 추가
	public static XmlData.XmlCDN[] cdnInfo;

		// Server Default Setting
		public static string url=string.Empty;
		public static string default_url= string.Empty;
		public static string gallery_path= string.Empty;
		public static string rooturl= string.Empty;
		public static string SERVER_URL = "http://api.game.example:8080/aoh114/main.aoh";
		public static string PHONE_NUM = "000";
		public static string APP_ID		= "YOUR_APP_ID";
		public static string MARKET		= "GO";
		public static string APP_VERSION	= "1.1.4";
		public static string OS			= "AND";
		public static string OS_VERSION	= "2.3.1";
		public static string COUNTRY	= "KO";
		public static string LANGUAGE	= "KOR";
		public static string SCREEN		= "480";
		public static string MODEL		= "PHONE";
		public static string EMAIL		= string.Empty;
		public static string BIRTHDAY	= string.Empty;
		public static string SESSION_KEY = string.Empty;
		public static string DID			= "000000000000000";
		public static string MAC_ADDRESS= "000000000000000";
		public static string GAME_NAME	= "gamename";
		public static string PACK		= "0";
		public static string DEX			= "0";

		public static float AUTO_TOWNSAVE_GAP = 600f;	// 10분 30 -> 1800 은  30분 -> 10분 (600)

		public static string HUB_USER_ID = "99999999";
		public static string USER_CODE = "0";
		public static string FRIEND_TABLE_ID = "0";
		public static string USER_FACE_URL = "0";
		public static int 	 USER_GENDER	= 0;
		public static string USER_COMMENT = " ";
		public static string HUB_COMMENT = " ";
		public static string EMPTY_COMMENT_NOTE = " ";
		public static int USER_WIN = 0;
		public static int USER_BATTLE = 0;

		public static string INMOBI_APP_ID = "YOUR_INMOBI_APP_ID";
		
		public static bool isPopsNetLoad = false;
		public static float popsTimer = 2.5f;
		public static float POPSTIMER_GAP_FIRST_DELAY = 2.5f;
		public static float POPSTIMER_GAP		  = 1.0f;
	
		public static int   URL_NOTICE_ID = -1;		// 접속한 공지사항은 게임 내에서 유일하다는 전제로 
		public static bool  isOpenedNotices = false;
		
		public static string SEVER_CHECK_URL = "http://notice.example:8080/aoh_notice.txt";

		public static string COMMENT_LINK_URL_GOOGLE = "market://details?id="+SConfig.PACKAGE;
		public static string COMMENT_LINK_URL_TSTORE = SConfig.TSTORE_URL;
		public static int	commentLinkScequence = 0; 
		public static int COMMENT_STAR_BONUS = 20;
		
		// AppQuestManager Variables	//22.12
		public static float LAST_SERVER_PLAYTIME = 0f;	// 최종 서버 접속시간(unity_time)

		public static bool isGameReload = false;

		public static bool isMajorLogin = false;

		/// <summary>
		/// Until it is assigned, this holds DateTime.MinValue (zero ticks), so NowTime then returns
		/// a time measured from year 1.
		/// </summary>
		public static System.DateTime SERVER_TIME;		// DB LOAD 추가
		
		// 5월 15일 CDN 관련 수정
		public static bool isCDN = true;
		public static bool isTCDN = false;
		public static bool testCdnFile = false;

		public static string bundleBaseUrl = string.Empty;
			
		// PeriodPush 
		public static List<PeriodPushData> periodPushs = new List<PeriodPushData>();

		// PeriodEvent	// 09.1.12
		public static List<PeriodEventData> periodEvents = new List<PeriodEventData>();
		
		public static List<StarShopEventData> starShopEvents = new List<StarShopEventData>();
		public static List<StarShopBestData>  starShopBests = new List<StarShopBestData>(); 

		public static List<NoticePosterData>  noticePosters = new List<NoticePosterData>(); 
		public static int					  cashBestID = -1;
		public static int					  itemBestID = -1;
		public static int					  goldBestID = -1;
		public static int					  setBestID = -1;

		public static bool					  isFirstShopEventNotice = false;

		public static bool					  isStartBlockPackageEventPop = false;
		public static long					  startDailyTick = 0;
		public static long					  lastDateTick = 0;
		public static int 				      dailyCount = 0;
		public static int					  BACKUSER_GOLDBONUS = 200;
		public static System.DateTime NowTime(){
			// DateTime ticks are 100 ns each, so elapsed seconds are multiplied by 10,000,000. For
			// example, if LAST_SERVER_PLAYTIME is 100 and Time.time is 130.5, then 30.5 s is added
			// and a SERVER_TIME of 12:00:00 becomes 12:00:30.5.
			long deltaTick = SERVER_TIME.Ticks + (long)((Time.time-LAST_SERVER_PLAYTIME)*10000000);
			System.DateTime playTimeDateTime = new System.DateTime(deltaTick);
			return playTimeDateTime;
		}
	
		/// <summary>
		/// Expects at least four colon-separated integers, in year:month:day:hour order. Any extra
		/// fields are ignored. Non-numeric parts throw FormatException, fewer than four parts throw
		/// IndexOutOfRangeException, and an invalid month or day makes the DateTime constructor
		/// throw.
		/// </summary>
		public static System.DateTime ReturnDateTime(string tgt_time, bool isEnd){
			string[] dateSplit = tgt_time.Split(':');
			int _year = int.Parse(dateSplit[0].ToString());
			int _month = int.Parse (dateSplit[1].ToString());
			int _day = int.Parse(dateSplit[2].ToString());
			// The hour is taken modulo 24, so an hour of 24 becomes 00 on the same day, not on the
			// next day.
			int _hour = int.Parse(dateSplit[3].ToString())%24;
			int _minite = 0;
			int _sec = 0;
			// An end boundary covers the whole hour (hh:59:59), while a start boundary is
			// hh:00:00. For example, "y:m:d:24" with isEnd true gives 00:59:59 on day d.
			if(isEnd){
				_minite = 59;
				_sec = 59;
			} 
			
			return new System.DateTime(_year,_month,_day,_hour,_minite,_sec);
		}

		// 11.15 월드보스 Quest
		public static bool 				isQuestRefresh = false;
		public static List<QuestData>	targetQuests = new List<QuestData>();
		
		/// <summary>
		/// Returns the server-estimated date as yyyyMMdd, padding month and day below 10 with a
		/// leading zero. For example, the 7th of March gives year + "0307".
		/// </summary>
		public static string GetTodayDate(){
			string todayDate =  NowTime().Year.ToString();
			int temp = NowTime().Month;
			if(temp < 10) {
				todayDate += "0"+temp;		
			}else{
				todayDate += temp;
			}
			temp = NowTime().Day;
			if(temp < 10) {
				todayDate += "0"+temp;		
			}else{
				todayDate += temp;
			}

			return todayDate;
		}
	
		/// <summary>
		/// Does a linear scan and returns the index of the first entry whose resId matches, or -1
		/// if none does. It throws NullReferenceException if cdnInfo has not been assigned.
		/// </summary>
		public static int GetCDNIndex(string resId){
			for (int i = 0; i < cdnInfo.Length; i++) {
				if(cdnInfo[i].resId == resId) return i;
			}
			return -1;
		}
		
		// 튜토리얼 관련
		public static bool isHeroNew = false;
	
		public static bool isHeroScoutEvent = false;
		public static bool isHeroCombineEvent = false;
		public static bool isItemEvent = false;
		public static bool isItemNew = false;
		public static bool isSoldierNew = false;
		public static bool isAttackEvent = false;

		public static bool isStarShopEvent = false;
		public static bool isDungeonEvent = false;

		public enum YES_OR_NO { NO = 0, YES = 1 }

	/// <summary>
	/// Unlike the static state above, these rates belong to each AppGlobals instance. The float
	/// rates default to 1.0, while rateShopSale and rateHeroTradeUp default to 0.
	/// </summary>
	public int rateShopSale          =   0;

	public float rateHeroTradeExp    =   1.0f;
	public float rateHeroTradeUp     = 	 0.0f;

	public float rateDungeonGold     =   1.0f;
	public float rateDungeonItem     =   1.0f; 
	public float rateDungeonHeroExp  =   1.0f;

	public float rateAttackGold      =   1.0f;
	public float rateAttackItem      =   1.0f;
	public float rateAttackHeroExp   =   1.0f;

	public float rateHeroScout       =   1.0f;
	
	/// <summary>
	/// Clears and then nulls the shared push and event lists and drops the CDN table. After this
	/// runs, code that reads periodPushs or periodEvents gets null rather than an empty list.
	/// </summary>
	void OnDestroy()
	{
		if (cdnInfo != null)
		{ 
			cdnInfo = null;
		}
		if(periodPushs != null && periodPushs.Count > 0)
		{
			periodPushs.Clear();
		}
		periodPushs = null;
		
		if(periodEvents != null && periodEvents.Count > 0)
		{
		
			periodEvents.Clear();
		
		}
			
		periodEvents = null;
	}

}
