/*
 * Flat serializable snapshot of a player's progress: profile and currency values, per-chapter
 * dungeon values, per-stage timestamps, per-slot resource levels and experience, and string-held
 * achievement and quest data. Every member is a public field and there are no methods, so the
 * class enforces nothing; the code that fills and reads it gives the values meaning. Indexed data
 * is written out as separately named fields rather than arrays, so adding a slot means adding a
 * field.
 */
using UnityEngine;
using System;

// 파일 저장을 위해 [System.Serializable] 해줘야한다.
[System.Serializable]
public class SaveUserData
{
	public string userName;
	public string userMemo;
	public int userLevel;
	public int userGold;
	public int userStar;
	public float userExp;
	public float userSocial;
	public int userPotion;
	public int userGoldTicket;
	public int userHeroSlotPack;
	public int landLevel;
	public int wallLevel;
	public int maxStorageSlot;
	public int socialUpdateDay;
	
	/// <summary>
	/// Kept as a long rather than a DateTime, unlike the dungeon timestamps below; nothing here
	/// fixes its unit.
	/// </summary>
	public long commentLinkDate;
	public bool isCommentEnd;
	

	/// <summary>
	/// One value per chapter, chapters 1 through 4.
	/// </summary>
	public int clearDungeonChapter1, clearDungeonChapter2, clearDungeonChapter3, clearDungeonChapter4;
	
	/// <summary>
	/// Each chapter has ten numbered entries, _1 to _10, which gives forty fields across four
	/// chapters; keep each row in step with its lastTime counterpart.
	/// </summary>
	public int openDifficultDungeonChapter1_1,openDifficultDungeonChapter1_2,openDifficultDungeonChapter1_3,openDifficultDungeonChapter1_4,openDifficultDungeonChapter1_5;
	public int openDifficultDungeonChapter1_6,openDifficultDungeonChapter1_7,openDifficultDungeonChapter1_8,openDifficultDungeonChapter1_9,openDifficultDungeonChapter1_10;
	
	public int openDifficultDungeonChapter2_1,openDifficultDungeonChapter2_2,openDifficultDungeonChapter2_3,openDifficultDungeonChapter2_4,openDifficultDungeonChapter2_5;
	public int openDifficultDungeonChapter2_6,openDifficultDungeonChapter2_7,openDifficultDungeonChapter2_8,openDifficultDungeonChapter2_9,openDifficultDungeonChapter2_10;

	public int openDifficultDungeonChapter3_1,openDifficultDungeonChapter3_2,openDifficultDungeonChapter3_3,openDifficultDungeonChapter3_4,openDifficultDungeonChapter3_5;
	public int openDifficultDungeonChapter3_6,openDifficultDungeonChapter3_7,openDifficultDungeonChapter3_8,openDifficultDungeonChapter3_9,openDifficultDungeonChapter3_10;
	
	public int openDifficultDungeonChapter4_1,openDifficultDungeonChapter4_2,openDifficultDungeonChapter4_3,openDifficultDungeonChapter4_4,openDifficultDungeonChapter4_5;
	public int openDifficultDungeonChapter4_6,openDifficultDungeonChapter4_7,openDifficultDungeonChapter4_8,openDifficultDungeonChapter4_9,openDifficultDungeonChapter4_10;

	/// <summary>
	/// Matches the openDifficultDungeon grid one for one; an unset field holds default(DateTime),
	/// which is DateTime.MinValue.
	/// </summary>
	public  DateTime lastTimeDungeonChapter1_1,lastTimeDungeonChapter1_2,lastTimeDungeonChapter1_3,lastTimeDungeonChapter1_4,lastTimeDungeonChapter1_5;
	public  DateTime lastTimeDungeonChapter1_6,lastTimeDungeonChapter1_7,lastTimeDungeonChapter1_8,lastTimeDungeonChapter1_9,lastTimeDungeonChapter1_10;

	public  DateTime lastTimeDungeonChapter2_1,lastTimeDungeonChapter2_2,lastTimeDungeonChapter2_3,lastTimeDungeonChapter2_4,lastTimeDungeonChapter2_5;
	public  DateTime lastTimeDungeonChapter2_6,lastTimeDungeonChapter2_7,lastTimeDungeonChapter2_8,lastTimeDungeonChapter2_9,lastTimeDungeonChapter2_10;

	public  DateTime lastTimeDungeonChapter3_1,lastTimeDungeonChapter3_2,lastTimeDungeonChapter3_3,lastTimeDungeonChapter3_4,lastTimeDungeonChapter3_5;
	public  DateTime lastTimeDungeonChapter3_6,lastTimeDungeonChapter3_7,lastTimeDungeonChapter3_8,lastTimeDungeonChapter3_9,lastTimeDungeonChapter3_10;

	public  DateTime lastTimeDungeonChapter4_1,lastTimeDungeonChapter4_2,lastTimeDungeonChapter4_3,lastTimeDungeonChapter4_4,lastTimeDungeonChapter4_5;
	public  DateTime lastTimeDungeonChapter4_6,lastTimeDungeonChapter4_7,lastTimeDungeonChapter4_8,lastTimeDungeonChapter4_9,lastTimeDungeonChapter4_10;
	
	/// <summary>
	/// Eight slots per resource kind, suffixed 0 to 7, so these start at zero while the dungeon
	/// fields start at one.
	/// </summary>
	public int cropLevel0,cropLevel1,cropLevel2,cropLevel3,cropLevel4,cropLevel5,cropLevel6,cropLevel7;
	public int woodLevel0,woodLevel1,woodLevel2,woodLevel3,woodLevel4,woodLevel5,woodLevel6,woodLevel7;
	public int stockLevel0,stockLevel1,stockLevel2,stockLevel3,stockLevel4,stockLevel5,stockLevel6,stockLevel7;
	public int stoneLevel0,stoneLevel1,stoneLevel2,stoneLevel3,stoneLevel4,stoneLevel5,stoneLevel6,stoneLevel7;
	
	/// <summary>
	/// Each Exp field pairs with the Level field of the same kind and suffix, for example cropExp3
	/// with cropLevel3.
	/// </summary>
	public int cropExp0,cropExp1,cropExp2,cropExp3,cropExp4,cropExp5,cropExp6,cropExp7;
	public int woodExp0,woodExp1,woodExp2,woodExp3,woodExp4,woodExp5,woodExp6,woodExp7;
	public int stockExp0,stockExp1,stockExp2,stockExp3,stockExp4,stockExp5,stockExp6,stockExp7;
	public int stoneExp0,stoneExp1,stoneExp2,stoneExp3,stoneExp4,stoneExp5,stoneExp6,stoneExp7;

	/// <summary>
	/// Collections are kept as single strings and this class does no parsing, so the code that
	/// writes them sets the format.
	/// </summary>
	public string achivements;
	public string quests;
    public string newQuestCheckStacks;
	public bool firstQuestCheck;
	
	/// <summary>
	/// Nothing here links tutorialIndex to tutorialCompleted; both are plain values.
	/// </summary>
	public bool tutorialCompleted;
	public int tutorialIndex;
}
