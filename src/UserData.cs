/*
 * Holds the player's account, currency, town, heroes, inventory, production skills, quests,
 * achievements, dungeons, social lists and messages in one component that lives across scenes.
 * Reset builds a fresh player. SetUserData, SetCharacterItems, SetMapDatas and the message setters
 * rebuild the state from save strings, which are ';'-separated lists that start with a count and
 * whose entries split further on '^'. Level, gold, star, potion and ticket change only through
 * their set and Change methods, which keep the changed* shadow fields in step. Gains feed quest
 * and achievement progress, and rewards open through whichever of "Map Main UI" or "BattleControl"
 * the current scene holds.
 */
using UnityEngine;
using System;
using System.Text;
using System.Linq;
using System.Collections.Generic;

/// <summary>
/// 유저 데이터 : the player's state. One instance lives on the "User Data" object, made on first
/// touch of Instance and kept across scene loads.
/// </summary>
public class UserData : MonoBehaviour
{
	#region Singleton
	private static UserData _instance = null;
	public static UserData Instance
	{
		get
		{
			if (_instance == null)
			{
				// A UserData already present in the scene is used before a new object is made. A
				// found instance is not passed to DontDestroyOnLoad here.
				_instance = FindObjectOfType(typeof(UserData)) as UserData;
				if (_instance == null)
				{
					GameObject go = new GameObject("User Data", typeof(UserData));
					DontDestroyOnLoad(go);
					_instance = go.GetComponent<UserData>();
				}
			}
			return _instance;
		}
	}
	#endregion

	/// <summary>
	/// 생산 스킬 : level 0 to 5 and the exp toward the next level of one product.
	/// </summary>
	public class ProductSkill
	{
		public int level;
		/// <summary>
		/// Leftover exp carries past a level-up. UserProductExpUp zeroes it once the level reaches
		/// PRODUCT_SKILL_MAX.
		/// </summary>
		public int exp;
	}

	/// <summary>
	/// UserProductExpUp adds no exp at this level and returns at once.
	/// </summary>
	public const int PRODUCT_SKILL_MAX = 5;
	/// <summary>
	/// GetHeroLimit adds userHeroSlotPack to this base.
	/// </summary>
	public const int HERO_LIMIT_BASE = 10;
	/// <summary>
	/// UserSocialChange clamps userSocial to 0 through this value.
	/// </summary>
	public const float SOCIAL_MAX = 100f;

	// 시스템 설정 (SaveManager.LoadSystem runs before Init, so Init and Reset leave these alone)
	public int languageIndex;
	public bool isMusic = true;
	public bool isSound = true;
	public bool isPushMsg = true;

	public bool isTest;
	public bool isTimeLimit;
	public bool isGameReset;
	public bool isLogIn;
	public bool saveDataLoadCompleted;

	// 계정
	public string userName = string.Empty;
	public string userMemo = string.Empty;
	/// <summary>
	/// These fields are private so that every write goes through its set method, which also updates
	/// the matching changed field the UI reads.
	/// </summary>
	private int userLevel;
	private int userGold;
	private int userStar;
	private int userPotion;
	private int userGoldTicket;
	/// <summary>
	/// Exp inside the current level. After UserExpChange it is always below
	/// UserGetExpMax(userLevel).
	/// </summary>
	public float userExp;
	public float userSocial;
	public int userHeroSlotPack;

	// 화면 갱신용 값과 변조 검사용 값 (A: 바뀌기 전 값, B: 바뀐 양)
	public int changedUserGold;
	public int changedUserStar;
	public int changedUserPotion;
	public int changedUserGoldTicket;
	public int changedUserLevel;
	/// <summary>
	/// changedGoldA plus changedGoldB always equals the new gold. For example, spending 200 of 500
	/// gives A = 500 and B = -200 next to a gold of 300.
	/// </summary>
	public int changedGoldA, changedGoldB;
	public int changedStarA, changedStarB;
	public int memoUserLv;
	public bool lvAchivementSkip;

	// 마을
	public int landLevel;
	public int wallLevel;
	public int maxStorageSlot;
	/// <summary>
	/// Holds the next free building key. SetMapDatas raises it to one past the highest key loaded,
	/// so keys 0, 3 and 7 give 8.
	/// </summary>
	public int buildingKeyCount;
	public int focusedBdIndex;
	/// <summary>
	/// Collect subtracts each pickup's value from this total, gold or exp, when the pickup's rise
	/// ends.
	/// </summary>
	public int droppedCollectGold;
	public List<XmlData.XmlBuilding> storageBuilding = new List<XmlData.XmlBuilding>();

	// 용사, 병사, 아이템
	public List<CharacterData> myHeroes = new List<CharacterData>();
	public List<CharacterData> mySoldiers = new List<CharacterData>();
	/// <summary>
	/// Holds five entries by default. SetCharacterItems resizes the array to the count in the save.
	/// </summary>
	public int[] mySoldiersBuyed = new int[5];
	public List<XmlData.XmlItem> invenItemWeapon = new List<XmlData.XmlItem>();
	public List<XmlData.XmlItem> invenItemHead = new List<XmlData.XmlItem>();
	public List<XmlData.XmlItem> invenItemArmor = new List<XmlData.XmlItem>();
	public List<XmlData.XmlItem> invenItemAccessory = new List<XmlData.XmlItem>();
	public XmlData.XmlItem selectedSingleItem;
	public int selectedSingleItemIndex;
	public int selectedSingleItemTab = -1;
	public bool isSingleInventory;
	public int selecedGuideHeroKey;

	// 생산 스킬
	public ProductSkill[] crops = NewSkills();
	public ProductSkill[] woods = NewSkills();
	public ProductSkill[] stocks = NewSkills();
	public ProductSkill[] stones = NewSkills();

	// 퀘스트, 업적, 튜토리얼
	public List<QuestData> myQuest = new List<QuestData>();
	public List<AchivementData> myAchivement = new List<AchivementData>();
	public List<int> newQuestCheckStack = new List<int>();
	public bool firstQuestCheck;
	public bool questChanged;
	public bool tutorialCompleted;
	public int tutorialIndex;
	public long commentLinkDate;
	public bool isCommentEnd;

	// 던전
	public int clearDungeonChapter1, clearDungeonChapter2, clearDungeonChapter3, clearDungeonChapter4;
	/// <summary>
	/// Each array holds one entry per stage, ten stages a chapter. SetUserData rebuilds them from
	/// ten numbered save fields each.
	/// </summary>
	public int[] openDifficultDungeonChapter1 = new int[10];
	public int[] openDifficultDungeonChapter2 = new int[10];
	public int[] openDifficultDungeonChapter3 = new int[10];
	public int[] openDifficultDungeonChapter4 = new int[10];
	/// <summary>
	/// An entry stays default(DateTime) until SetDungionResetTime stamps it.
	/// </summary>
	public DateTime[] resetTimeDungeonChapter1 = new DateTime[10];
	public DateTime[] resetTimeDungeonChapter2 = new DateTime[10];
	public DateTime[] resetTimeDungeonChapter3 = new DateTime[10];
	public DateTime[] resetTimeDungeonChapter4 = new DateTime[10];
	public string playChapter = string.Empty;
	public int playStage;
	public string playDifficult = string.Empty;
	public bool isNewDungionView;
	public bool isLoseGuide;

	// 이벤트 배율 (0 : 이벤트 없음)
	public int rateShopSale;
	public float rateHeroTradeExp, rateHeroTradeUp;
	public float rateDungeonGold, rateDungeonItem, rateDungeonHeroExp;
	public float rateAttackGold, rateAttackItem, rateAttackHeroExp;
	public float rateHeroScout;

	// 소셜, 방문, 전투 상대
	public int socialUpdateDay;
	public List<NetData.UserData> friendUsers = new List<NetData.UserData>();
	public List<NetData.UserData> randomUsers = new List<NetData.UserData>();
	public List<NetData.UserData> searchUsers = new List<NetData.UserData>();
	public List<NetData.UserData> btlRandomUsers = new List<NetData.UserData>();
	public List<CharacterData> friendHeroes = new List<CharacterData>();
	public List<CharacterData> friendSoldiers = new List<CharacterData>();
	public NetData.UserData selectedNetUser;
	public NetData.UserData msgSelectedNetUser;
	public NetData.UserData selectedVisitUser;
	public int selectedNetUserIdx;
	public int selectedVisitUserIdx;
	public XmlData.BattleFriend selectedUser;
	public Transform selectedVisitBd;
	public bool isVisit;
	public bool isBattleRoot;
	public bool isRandomUserPop;
	public string friendInfoType = string.Empty;
	public int friendPageIndex;
	public string btlTargetUserCode = string.Empty;

	// 메시지, 공지
	public List<NetData.MsgData> messages = new List<NetData.MsgData>();
	public List<NetData.MsgData> btlMessages = new List<NetData.MsgData>();
	public List<NetData.MsgData> visitMessages = new List<NetData.MsgData>();
	public List<NetData.ServerGift> serverRecalls = new List<NetData.ServerGift>();
	public List<NetData.SimpleNotice> simpleNotices = new List<NetData.SimpleNotice>();
	public bool IsNewMessage;
	public int selectedMsgIdx;
	public bool isMsgApplySave;
	public float btlMsgTimer;
	public float btlMsgTimerGap = 60f;

	public bool isSCardCheat;

	/// <summary>
	/// Reused by OpenAlertPopFreeMsg, which clears it before each message.
	/// </summary>
	private StringBuilder sb = new StringBuilder();

	/// <summary>
	/// Returns eight new skills at level 0 and exp 0. Reset assigns fresh arrays rather than
	/// zeroing the old ones, so a reference to an old array keeps its old values.
	/// </summary>
	static ProductSkill[] NewSkills()
	{
		ProductSkill[] skills = new ProductSkill[8];
		for (int i = 0; i < skills.Length; i++) skills[i] = new ProductSkill();
		return skills;
	}

	#region Init / Reset
	/// <summary>
	/// Works as a Reset that keeps the name, memo and login flag.
	/// </summary>
	public void Init()
	{
		Reset(false);
	}

	/// <summary>
	/// Starts a new player. With is_logout the account name and memo go too.
	/// </summary>
	public void Reset(bool is_logout)
	{
		if (is_logout)
		{
			userName = string.Empty;
			userMemo = string.Empty;
			isLogIn = false;
		}
		// The setters are used so the shadow fields reset as well. A change of 0 leaves both A and
		// B at 0.
		setUserLevel(1);
		setUserGold(0, 0);
		setUserStar(0, 0);
		setUserPotion(0);
		setUserGoldTicket(0);
		userExp = 0;
		userSocial = 0;
		userHeroSlotPack = 0;
		saveDataLoadCompleted = false;

		landLevel = 0;
		wallLevel = 0;
		maxStorageSlot = 0;
		buildingKeyCount = 0;
		focusedBdIndex = 0;
		droppedCollectGold = 0;
		storageBuilding.Clear();

		myHeroes.Clear();
		mySoldiers.Clear();
		// a new player starts with the five soldiers at level 1 (Xmls adds them itself when its
		// tables load after this)
		if (Xmls.Instance.soldierNames != null)
		{
			// Reads soldierNames[0] to [4], so the table needs at least five rows.
			for (int i = 0; i < 5; i++)
			{
				UserAddMySoldier(CharacterData.CreateSoldier(Xmls.Instance.soldierNames[i].id, 1));
			}
		}
		mySoldiersBuyed = new int[5];
		invenItemWeapon.Clear();
		invenItemHead.Clear();
		invenItemArmor.Clear();
		invenItemAccessory.Clear();
		// These arrays are replaced, not cleared, so product skills start at level 0.
		crops = NewSkills();
		woods = NewSkills();
		stocks = NewSkills();
		stones = NewSkills();

		myQuest.Clear();
		myAchivement.Clear();
		newQuestCheckStack.Clear();
		firstQuestCheck = false;
		questChanged = false;
		tutorialCompleted = false;
		tutorialIndex = 0;
		commentLinkDate = 0;
		isCommentEnd = false;

		clearDungeonChapter1 = clearDungeonChapter2 = clearDungeonChapter3 = clearDungeonChapter4 = 0;
		// New zeroed arrays replace the old ones, and every reset time returns to
		// default(DateTime).
		openDifficultDungeonChapter1 = new int[10];
		openDifficultDungeonChapter2 = new int[10];
		openDifficultDungeonChapter3 = new int[10];
		openDifficultDungeonChapter4 = new int[10];
		resetTimeDungeonChapter1 = new DateTime[10];
		resetTimeDungeonChapter2 = new DateTime[10];
		resetTimeDungeonChapter3 = new DateTime[10];
		resetTimeDungeonChapter4 = new DateTime[10];

		socialUpdateDay = 0;
		friendUsers.Clear();
		randomUsers.Clear();
		searchUsers.Clear();
		btlRandomUsers.Clear();
		friendHeroes.Clear();
		friendSoldiers.Clear();
		isVisit = false;

		messages.Clear();
		btlMessages.Clear();
		visitMessages.Clear();
		serverRecalls.Clear();
		simpleNotices.Clear();
		IsNewMessage = false;
	}
	#endregion

	#region Gold / Star / Potion / Ticket / Level
	public int getUserGold() { return userGold; }
	public int getUserStar() { return userStar; }
	public int getUserPotion() { return userPotion; }
	public int getUserGoldTicket() { return userGoldTicket; }
	public int getUserLevel() { return userLevel; }

	/// <summary>
	/// Sets gold; change_val is the amount this set moved it by, kept with the value before as the
	/// shadow pair the map UI checks against the shown gold.
	/// </summary>
	public void setUserGold(int gold, int change_val)
	{
		userGold = gold;
		// The value before the change is worked back from the amount. setUserGold(300, -200)
		// stores A = 500, B = -200 and changedUserGold = 300.
		changedGoldA = gold - change_val;
		changedGoldB = change_val;
		changedUserGold = gold;
	}

	public void setUserStar(int star, int change_val)
	{
		userStar = star;
		changedStarA = star - change_val;
		changedStarB = change_val;
		changedUserStar = star;
	}

	public void setUserPotion(int potion)
	{
		userPotion = potion;
		changedUserPotion = potion;
	}

	public void setUserGoldTicket(int ticket)
	{
		userGoldTicket = ticket;
		changedUserGoldTicket = ticket;
	}

	public void setUserLevel(int level)
	{
		userLevel = level;
		changedUserLevel = level;
	}

	/// <summary>
	/// Adds (or with a negative value takes) gold; it never goes below 0. Owning 100,000, 300,000
	/// or 500,000 gold counts toward the gold quests.
	/// </summary>
	public void UserGoldChange(int add_gold)
	{
		// The amount recorded is the actual move, not the request. With 150 gold, adding -200
		// gives 0 gold and a change of -150.
		int gold = userGold + add_gold;
		if (gold < 0) gold = 0;
		setUserGold(gold, gold - userGold);

		// Quests are checked only on gains. Every threshold already passed is sent again on each
		// later gain, so going from 350,000 to 350,001 sends both the 100,000 and the 300,000
		// actions.
		if (add_gold > 0)
		{
			if (gold >= 100000) QuestObserver.SendQuestAction(QuestObserver.QuestAction.QA_Gold_100000Over);
			if (gold >= 300000) QuestObserver.SendQuestAction(QuestObserver.QuestAction.QA_Gold_300000Over);
			if (gold >= 500000) QuestObserver.SendQuestAction(QuestObserver.QuestAction.QA_Gold_500000Over);
		}
	}

	public void UserStarChange(int add_star)
	{
		int star = userStar + add_star;
		if (star < 0) star = 0;
		setUserStar(star, star - userStar);
	}

	/// <summary>
	/// Exp needed to leave the given level: level 1 needs 10, and the base rises by 10 every five
	/// levels (level 6 needs 245).
	/// </summary>
	public static float UserGetExpMax(int level)
	{
		// Traced for level 6: expBase = (1 + 5/5) * 10 = 20, expPlus = 5 + 6*20 = 125, and the
		// result is 125 + 120 = 245. Level 2 gives 1 + 20 + 20 = 41.
		int expBase = (1 + (level - 1) / 5) * 10;
		int expPlus = 0;
		if (level > 1)
		{
			expPlus = (level - 1) + (level * expBase);
		}
		return expPlus + (level * expBase);
	}

	public float UserGetExpMax()
	{
		return UserGetExpMax(userLevel);
	}

	/// <summary>
	/// What the level (is_level) or exp would become after adding add_exp; nothing is changed.
	/// Each full bar raises the level by one and the rest carries over.
	/// </summary>
	public float CheckUserExpChange(int add_exp, bool is_level)
	{
		int level = userLevel;
		float exp = userExp + add_exp;
		// A loss can lower exp to 0 but never lowers the level.
		if (exp < 0) exp = 0;
		// Starting at level 1 with exp 5 and adding 50 gives 55. Subtracting 10 leaves 45 at level
		// 2. Subtracting 41 leaves 4 at level 3, whose bar is 62, so the loop stops with level 3
		// and exp 4.
		while (exp >= UserGetExpMax(level))
		{
			exp -= UserGetExpMax(level);
			level++;
		}
		return is_level ? level : exp;
	}

	public void UserExpChange(int add_exp)
	{
		// The same loop runs twice, once for the level and once for the leftover exp. The level
		// setter runs only on a level change, so changedUserLevel is otherwise left alone.
		int level = (int)CheckUserExpChange(add_exp, true);
		userExp = CheckUserExpChange(add_exp, false);
		if (level != userLevel)
		{
			setUserLevel(level);
		}
	}

	public float UserGetSocialMax()
	{
		return SOCIAL_MAX;
	}

	public void UserSocialChange(int add_social)
	{
		// The value always stays between 0 and SOCIAL_MAX. A gain of 30 at 90 gives 100.
		userSocial = Mathf.Clamp(userSocial + add_social, 0f, UserGetSocialMax());
	}
	#endregion

	#region Heroes / Soldiers
	/// <summary>
	/// Base hero slots plus the bought slot packs.
	/// </summary>
	public int GetHeroLimit()
	{
		// Two slot packs give 12 hero slots.
		return HERO_LIMIT_BASE + userHeroSlotPack;
	}

	public void UserAddMyHero(CharacterData hero)
	{
		myHeroes.Add(hero);
	}

	public void UserRemoveMyHero(int index)
	{
		myHeroes.RemoveAt(index);
	}

	public void UserRemoveMyHero(CharacterData hero)
	{
		myHeroes.Remove(hero);
	}

	public void UserAddMySoldier(CharacterData soldier)
	{
		mySoldiers.Add(soldier);
	}

	// 큰 순서로 정렬 (같으면 기존 순서 유지)
	public void UserMyHeroSortByLevel()
	{
		// Sorts by level first, with grade breaking ties. A new list replaces myHeroes, so
		// anything holding the old list does not see the new order.
		myHeroes = myHeroes.OrderByDescending(h => h.level).ThenByDescending(h => h.gradeInt).ToList();
	}

	public void UserMyHeroSortByGrade()
	{
		myHeroes = myHeroes.OrderByDescending(h => h.gradeInt).ThenByDescending(h => h.level).ToList();
	}

	public void UserMyHeroResetAttackSlot()
	{
		ResetAttackSlot(myHeroes);
	}

	public void UserMySoldierResetAttackSlot()
	{
		ResetAttackSlot(mySoldiers);
	}

	/// <summary>
	/// Only attack-slot characters are changed, to no position and slot 0. Defence characters keep
	/// their slots.
	/// </summary>
	static void ResetAttackSlot(List<CharacterData> list)
	{
		foreach (CharacterData cd in list)
		{
			if (cd.usedType == CodeDefine.BTLPOS_ATTACK)
			{
				cd.usedType = CodeDefine.BTLPOS_NONE;
				cd.useSlot = 0;
			}
		}
	}

	/// <summary>
	/// 파티 보너스 : heroes in a party (attack or defence) get the PartyBonus row whose Id is the
	/// number of heroes in that party; heroes in no party get none.
	/// </summary>
	public void SetHeroBonusStatus()
	{
		foreach (CharacterData hero in myHeroes)
		{
			// Every bonus is zeroed first so a hero who left a party loses it. If partyBonus is
			// null, every hero ends with zero bonuses.
			hero.strBonus = hero.conBonus = hero.dexBonus = hero.intelBonus = hero.wisBonus = 0;
			hero.atkBonus = hero.mAtkBonus = hero.defBonus = hero.mDefBonus = hero.accBonus = hero.avoBonus = 0;
			if (hero.usedType != CodeDefine.BTLPOS_NONE && Xmls.Instance.partyBonus != null)
			{
				// Counts heroes sharing this hero's position type. Three attackers all take the
				// row with Id 3. If no row matches, the zeros stay.
				int partyNum = myHeroes.Count(h => h.usedType == hero.usedType);
				foreach (XmlData.XmlPartyBonus pb in Xmls.Instance.partyBonus)
				{
					if (pb.id == partyNum)
					{
						hero.strBonus = pb.strBns;
						hero.conBonus = pb.conBns;
						hero.dexBonus = pb.dexBns;
						hero.intelBonus = pb.intBns;
						hero.wisBonus = pb.wisBns;
						hero.atkBonus = pb.atkBns;
						hero.mAtkBonus = pb.mAtkBns;
						hero.defBonus = pb.defBns;
						hero.mDefBonus = pb.mDefBns;
						hero.accBonus = pb.accBns;
						hero.avoBonus = pb.avoBns;
					}
				}
			}
			// Runs for every hero, in a party or not, so derived stats follow the new bonuses.
			CharacterData.RefreshCharacterFomulaDatas(hero);
		}
	}

	// 서버 로그 : "|key^nameId^grade^level^exp" per character
	public string GetHeroAddSingleLog(CharacterData hero)
	{
		// The (int) cast truncates exp, so 40.7 is written as 40.
		return string.Format("|{0}^{1}^{2}^{3}^{4}", hero.key, hero.nameId, hero.grade, hero.level, (int)hero.exp);
	}

	public string GetHeroRemoveSingleLog(CharacterData hero)
	{
		// A removal log entry uses the same format as an addition.
		return GetHeroAddSingleLog(hero);
	}

	public string GetHeroLogData()
	{
		return GetCharacterLogData(myHeroes);
	}

	public string GetSoldierLogData()
	{
		return GetCharacterLogData(mySoldiers);
	}

	string GetCharacterLogData(List<CharacterData> list)
	{
		StringBuilder log = new StringBuilder();
		// The count comes first, then one '|' entry per character. Two heroes give "2|...|...",
		// and an empty list gives "0".
		log.Append(list.Count);
		foreach (CharacterData cd in list)
		{
			log.Append(GetHeroAddSingleLog(cd));
		}
		return log.ToString();
	}
	#endregion

	#region Inventory
	public void UserAddItemWeaponToInven(XmlData.XmlItem item, bool is_new) { invenItemWeapon.Add(item); }
	public void UserAddItemHeadToInven(XmlData.XmlItem item, bool is_new) { invenItemHead.Add(item); }
	public void UserAddItemArmorToInven(XmlData.XmlItem item, bool is_new) { invenItemArmor.Add(item); }
	public void UserAddItemAccessoryToInven(XmlData.XmlItem item, bool is_new) { invenItemAccessory.Add(item); }

	public void UserRemoveItemWeaponFromInven(int index) { invenItemWeapon.RemoveAt(index); }
	public void UserRemoveItemHeadFromInven(int index) { invenItemHead.RemoveAt(index); }
	public void UserRemoveItemArmorFromInven(int index) { invenItemArmor.RemoveAt(index); }
	public void UserRemoveItemAccessoryFromInven(int index) { invenItemAccessory.RemoveAt(index); }

	public void UserInvenWeaponSort() { invenItemWeapon = SortItems(invenItemWeapon); }
	public void UserInvenHeadSort() { invenItemHead = SortItems(invenItemHead); }
	public void UserInvenArmorSort() { invenItemArmor = SortItems(invenItemArmor); }
	public void UserInvenAccessorySort() { invenItemAccessory = SortItems(invenItemAccessory); }

	// 분류, 높은 등급, 높은 레벨 순
	static List<XmlData.XmlItem> SortItems(List<XmlData.XmlItem> items)
	{
		// Sorts by item class ascending, then rarity descending, then limit level descending. The
		// sort is stable, so equal items keep their order.
		return items.OrderBy(i => i.itemClass).ThenByDescending(i => i.itemRare).ThenByDescending(i => i.limitLevel).ToList();
	}

	public int UserGetStorageItemNum()
	{
		return storageBuilding.Count;
	}
	#endregion

	#region Product skill
	ProductSkill[] GetProductSkills(BdProductType type)
	{
		if (type == BdProductType.Crop) return crops;
		if (type == BdProductType.Wood) return woods;
		if (type == BdProductType.Stock) return stocks;
		// Any type other than Crop, Wood or Stock maps to the stone skills.
		return stones;
	}

	public int UserGetSkillLevel(BdProductType type, int product_index)
	{
		// product_index runs 0 to 7 in the building's product enum order. An index outside that
		// range throws.
		return GetProductSkills(type)[product_index].level;
	}

	public int UserGetSkillLevelExp(BdProductType type, int product_index)
	{
		return GetProductSkills(type)[product_index].exp;
	}

	/// <summary>
	/// Adds production exp; a full needExp bar raises the skill level (up to 5) and opens the
	/// grade-up reward of the new level. Returns the level after the change.
	/// </summary>
	public int UserProductExpUp(BdProductType type, int product_index, int add_exp)
	{
		ProductSkill skill = GetProductSkills(type)[product_index];
		if (skill.level >= PRODUCT_SKILL_MAX)
		{
			return skill.level;
		}
		// The level table row is picked by product_index alone, the same row for every building
		// type.
		XmlData.XmlProductSkillLevelInfo info = Xmls.Instance.productSkillLevelInfo[product_index];
		skill.exp += add_exp;
		// Levels 0 and 1 both use needExp[0], and level 2 uses needExp[1]. For example, at level 1
		// with exp 30 and need 50, adding 40 gives 70, which leaves 20 at level 2.
		int need = info.needExp[Math.Max(skill.level - 1, 0)];   // the bar ProductPopup shows
		if (skill.exp >= need)
		{
			skill.exp -= need;
			// At most one level is gained per call. Exp beyond a second bar stays in exp until the
			// next call.
			skill.level++;
			if (skill.level >= PRODUCT_SKILL_MAX) skill.exp = 0;

			// The reward opens only in the town scene. Elsewhere the level still rises but no
			// reward is made. The reward arrays use index level - 1, so reaching level 2 reads
			// rewardGold[1].
			GameObject mapUI = GameObject.Find("Map Main UI");
			if (mapUI != null)
			{
				mapUI.GetComponent<MapUIManager>().CreateGradeUpReward(type, product_index, skill.level,
					info.rewardGold[skill.level - 1], info.rewardStar[skill.level - 1]);
			}
		}
		return skill.level;
	}
	#endregion

	#region Quest / Achivement
	public void UserAddMyQuest(QuestData qd)
	{
		myQuest.Add(qd);
		// questChanged is raised on every add and remove.
		questChanged = true;
	}

	public void UserRemoveMyQuest(QuestData qd)
	{
		myQuest.Remove(qd);
		questChanged = true;
	}

	public bool UserQuestExistInMyQuest(int quest_no, int sub_quest_no)
	{
		return myQuest.Exists(q => q.questNo == quest_no && q.subQuestNo == sub_quest_no);
	}

	/// <summary>
	/// The counter of goal goal_index of that quest step, 0 when the player is not on it.
	/// </summary>
	public int UserMyQuestCurrentGoalNum(int quest_no, int sub_quest_no, int goal_index)
	{
		// goal_index counts from 1: the callers pass 1 for the sub-quest's goals[0].
		QuestData qd = myQuest.Find(q => q.questNo == quest_no && q.subQuestNo == sub_quest_no);
		// Out-of-range indexes and quests the player is not on both give 0 rather than throwing.
		if (qd == null || goal_index < 1 || goal_index > qd.goalAchivement.Length)
		{
			return 0;
		}
		return qd.goalAchivement[goal_index - 1];
	}

	/// <summary>
	/// Counts add_num toward achievement ach_index. Reaching the goal completes it and opens its
	/// reward; a repeatable one starts counting again, another stops counting.
	/// </summary>
	public void UserSendMyAchivement(int ach_index, int add_num)
	{
		AchivementData ad = myAchivement.Find(a => a.refId == ach_index);
		if (ad == null)
		{
			// The record is made on first use, so any ach_index gets one even before it has
			// progress.
			ad = AchivementData.CreateAchivement(ach_index);
			myAchivement.Add(ad);
		}
		// ach_index indexes the achievements table directly. The production achievements start at
		// AchName value 120.
		XmlData.XmlAchivement xa = Xmls.Instance.achivements[ach_index];
		if (ad.completed && !xa.repeatable)
		{
			return;
		}
		ad.completedNum += add_num;
		if (ad.completedNum >= xa.goal)
		{
			ad.completed = true;
			if (xa.repeatable)
			{
				// The overflow carries into the next round. With a goal of 10, adding 5 to 8 gives
				// 13, which completes once and leaves 3. Only one completion counts per call.
				ad.completedNum -= xa.goal;
			}
			else
			{
				// The count stays capped at the goal, so later calls return early at the completed
				// check.
				ad.completedNum = xa.goal;
			}

			GameObject mapUI = GameObject.Find("Map Main UI");
			GameObject btlCtrl = GameObject.Find("BattleControl");
			// The town UI is tried first, then the battle scene. With neither present, progress is
			// still recorded but no reward opens.
			if (mapUI != null)
			{
				mapUI.GetComponent<MapUIManager>().CreateAchivementReward(ach_index);
			}
			else if (btlCtrl != null)
			{
				btlCtrl.GetComponent<BattleControl>().CreateAchivementReward(ach_index);
			}
		}
	}
	#endregion

	#region Dungeon / Time / Cost
	public DateTime NowTime()
	{
		return AppGlobals.NowTime();
	}

	DateTime[] GetResetTimes(int chapter_idx)
	{
		// chapter_idx 0 to 2 select chapters 1 to 3. Any other value selects chapter 4.
		if (chapter_idx == 0) return resetTimeDungeonChapter1;
		if (chapter_idx == 1) return resetTimeDungeonChapter2;
		if (chapter_idx == 2) return resetTimeDungeonChapter3;
		return resetTimeDungeonChapter4;
	}

	public DateTime GetDungionResetTime(int chapter_idx, int stage_idx)
	{
		return GetResetTimes(chapter_idx)[stage_idx];
	}

	// 쿨타임 초기화 : the stage opens now
	public void SetDungionResetTime(int chapter_idx, int stage_idx)
	{
		// Stamps the stage with the current time.
		GetResetTimes(chapter_idx)[stage_idx] = NowTime();
	}

	/// <summary>
	/// Stars to continue a lost battle: 1 plus 1 for every 10 hero levels.
	/// </summary>
	public int GetCostBattleContinue(int hero_level)
	{
		// Hero level 25 costs 1 + 2 = 3 stars, and level 9 costs 1.
		return 1 + hero_level / 10;
	}

	/// <summary>
	/// Stars to see an opponent's heroes: 1 plus 1 for every 10 levels of the opponent.
	/// </summary>
	public int GetCostObserveBattleInfo(int user_level)
	{
		return 1 + user_level / 10;
	}

	/// <summary>
	/// True while the server time lies inside [start_time, end_time].
	/// </summary>
	public bool CheckApplyTime(string sub_condition, DateTime start_time, DateTime end_time)
	{
		DateTime now = NowTime();
		// Both ends of the range are inclusive.
		return now >= start_time && now <= end_time;
	}

	/// <summary>
	/// Schedules the server's periodic "long time no see" pushes on the device, pushTime seconds
	/// ahead, under their own push ids.
	/// </summary>
	public void SetPeirodPush()
	{
		foreach (NetData.PeriodPushData push in AppGlobals.periodPushs)
		{
			// Each entry schedules one local push under its own id. pushTime is cast to long,
			// which drops any fraction.
			DRATADEXHub2Plugin.DRATADEXHub.plugin.LocalPushCall(push.pushID,
				StringText.Init(StringId.Str_PushLongTimeNoSeeTitle),
				push.comment,
				StringText.Init(StringId.Str_PushLongTimeNoSeeMsg),
				(long)push.pushTime);
		}
	}
	#endregion

	#region Social / Message
	public NetData.UserData CopyNetUserData(NetData.UserData src)
	{
		NetData.UserData copy = src;
		return copy;
	}

	static List<NetData.MsgData> SortByDate(List<NetData.MsgData> list)
	{
		// The newest message comes first. A sendDate that fails to parse becomes default(DateTime)
		// and sorts last.
		return list.OrderByDescending(m => { DateTime d; DateTime.TryParse(m.sendDate, out d); return d; }).ToList();
	}

	// 최신 메시지가 앞
	public void UserMessageSortByDate() { messages = SortByDate(messages); }
	public void BattleMessageSortByDate() { btlMessages = SortByDate(btlMessages); }

	public void SetMessages(SaveMessageData data)
	{
		messages = ParseMessages(data.messages);
		// Only the main message list sets the new-message flag. Battle messages leave it alone.
		IsNewMessage = data.isNew;
	}

	public void SetBattleMessages(SaveMessageData data)
	{
		btlMessages = ParseMessages(data.messages);
	}

	static List<NetData.MsgData> ParseMessages(string data)
	{
		List<NetData.MsgData> list = new List<NetData.MsgData>();
		// The format is a count, then eight fields per message: type, sender id, sender code,
		// text, info, date, applied and opened. For example, "1;t;i;c;m;x;d;1;0" gives one
		// applied, unopened message. No field may contain ';'.
		string[] split = data.Split(';');
		int num = int.Parse(split[0]);
		for (int i = 0; i < num; i++)
		{
			int p = 1 + i * 8;
			NetData.MsgData msg = new NetData.MsgData();
			msg.msgType = split[p];
			msg.senderID = split[p + 1];
			msg.senderCode = split[p + 2];
			msg.message = split[p + 3];
			msg.info = split[p + 4];
			msg.sendDate = split[p + 5];
			msg.isApply = split[p + 6] == "1";
			msg.isOpened = split[p + 7] == "1";
			list.Add(msg);
		}
		return list;
	}
	#endregion

	#region Star shop
	/// <summary>
	/// Opens the star shop on tab (StarShopMenu.TabMenu) in the town or in battle.
	/// </summary>
	public void OpenStarShop(int tab)
	{
		GameObject mapUI = GameObject.Find("Map Main UI");
		GameObject btlCtrl = GameObject.Find("BattleControl");
		if (mapUI != null)
		{
			mapUI.GetComponent<MapUIManager>().OpenStarShop();
			GameObject shop = GameObject.Find("ShopMenu");
			if (shop == null) return;
			StarShopMenu menu = shop.GetComponent<StarShopMenu>();
			if (tab == (int)StarShopMenu.TabMenu.Item) menu.TabItemClicked();
			else if (tab == (int)StarShopMenu.TabMenu.Gold) menu.TabGoldClicked();
		}
		else if (btlCtrl != null)
		{
			btlCtrl.GetComponent<BattleControl>().CreateStarShopUI();
			GameObject shop = GameObject.Find("StarShopMenu");
			// In battle the Cash tab is never set, so the shop stays on the tab it starts on.
			if (shop != null && tab != (int)StarShopMenu.TabMenu.Cash)
			{
				shop.GetComponent<StarShopMenu>().SelectedTabMenu = (StarShopMenu.TabMenu)tab;
			}
		}
	}
	#endregion

	#region Save data restore
	/// <summary>
	/// Restores what SaveManager.CreateSaveUserData wrote. On a first load (not is_reloaded) the
	/// stored level was reached in earlier sessions, so no level-up reward is made for it.
	/// </summary>
	public void SetUserData(SaveUserData d, bool is_reloaded)
	{
		userName = d.userName;
		userMemo = d.userMemo;
		setUserLevel(d.userLevel);
		// A change of 0 makes the shadow pair A = value and B = 0, so loading shows no gold or
		// star movement.
		setUserGold(d.userGold, 0);
		setUserStar(d.userStar, 0);
		userExp = d.userExp;
		userSocial = d.userSocial;
		setUserPotion(d.userPotion);
		setUserGoldTicket(d.userGoldTicket);
		userHeroSlotPack = d.userHeroSlotPack;
		landLevel = d.landLevel;
		wallLevel = d.wallLevel;
		maxStorageSlot = d.maxStorageSlot;
		socialUpdateDay = d.socialUpdateDay;

		clearDungeonChapter1 = d.clearDungeonChapter1;
		clearDungeonChapter2 = d.clearDungeonChapter2;
		clearDungeonChapter3 = d.clearDungeonChapter3;
		clearDungeonChapter4 = d.clearDungeonChapter4;
		// Each chapter's ten numbered save fields become one array in stage order.
		openDifficultDungeonChapter1 = new int[] { d.openDifficultDungeonChapter1_1, d.openDifficultDungeonChapter1_2, d.openDifficultDungeonChapter1_3, d.openDifficultDungeonChapter1_4, d.openDifficultDungeonChapter1_5, d.openDifficultDungeonChapter1_6, d.openDifficultDungeonChapter1_7, d.openDifficultDungeonChapter1_8, d.openDifficultDungeonChapter1_9, d.openDifficultDungeonChapter1_10 };
		openDifficultDungeonChapter2 = new int[] { d.openDifficultDungeonChapter2_1, d.openDifficultDungeonChapter2_2, d.openDifficultDungeonChapter2_3, d.openDifficultDungeonChapter2_4, d.openDifficultDungeonChapter2_5, d.openDifficultDungeonChapter2_6, d.openDifficultDungeonChapter2_7, d.openDifficultDungeonChapter2_8, d.openDifficultDungeonChapter2_9, d.openDifficultDungeonChapter2_10 };
		openDifficultDungeonChapter3 = new int[] { d.openDifficultDungeonChapter3_1, d.openDifficultDungeonChapter3_2, d.openDifficultDungeonChapter3_3, d.openDifficultDungeonChapter3_4, d.openDifficultDungeonChapter3_5, d.openDifficultDungeonChapter3_6, d.openDifficultDungeonChapter3_7, d.openDifficultDungeonChapter3_8, d.openDifficultDungeonChapter3_9, d.openDifficultDungeonChapter3_10 };
		openDifficultDungeonChapter4 = new int[] { d.openDifficultDungeonChapter4_1, d.openDifficultDungeonChapter4_2, d.openDifficultDungeonChapter4_3, d.openDifficultDungeonChapter4_4, d.openDifficultDungeonChapter4_5, d.openDifficultDungeonChapter4_6, d.openDifficultDungeonChapter4_7, d.openDifficultDungeonChapter4_8, d.openDifficultDungeonChapter4_9, d.openDifficultDungeonChapter4_10 };
		resetTimeDungeonChapter1 = new DateTime[] { d.lastTimeDungeonChapter1_1, d.lastTimeDungeonChapter1_2, d.lastTimeDungeonChapter1_3, d.lastTimeDungeonChapter1_4, d.lastTimeDungeonChapter1_5, d.lastTimeDungeonChapter1_6, d.lastTimeDungeonChapter1_7, d.lastTimeDungeonChapter1_8, d.lastTimeDungeonChapter1_9, d.lastTimeDungeonChapter1_10 };
		resetTimeDungeonChapter2 = new DateTime[] { d.lastTimeDungeonChapter2_1, d.lastTimeDungeonChapter2_2, d.lastTimeDungeonChapter2_3, d.lastTimeDungeonChapter2_4, d.lastTimeDungeonChapter2_5, d.lastTimeDungeonChapter2_6, d.lastTimeDungeonChapter2_7, d.lastTimeDungeonChapter2_8, d.lastTimeDungeonChapter2_9, d.lastTimeDungeonChapter2_10 };
		resetTimeDungeonChapter3 = new DateTime[] { d.lastTimeDungeonChapter3_1, d.lastTimeDungeonChapter3_2, d.lastTimeDungeonChapter3_3, d.lastTimeDungeonChapter3_4, d.lastTimeDungeonChapter3_5, d.lastTimeDungeonChapter3_6, d.lastTimeDungeonChapter3_7, d.lastTimeDungeonChapter3_8, d.lastTimeDungeonChapter3_9, d.lastTimeDungeonChapter3_10 };
		resetTimeDungeonChapter4 = new DateTime[] { d.lastTimeDungeonChapter4_1, d.lastTimeDungeonChapter4_2, d.lastTimeDungeonChapter4_3, d.lastTimeDungeonChapter4_4, d.lastTimeDungeonChapter4_5, d.lastTimeDungeonChapter4_6, d.lastTimeDungeonChapter4_7, d.lastTimeDungeonChapter4_8, d.lastTimeDungeonChapter4_9, d.lastTimeDungeonChapter4_10 };

		// Eight levels and eight exps per kind, in product index order.
		SetSkills(crops, new int[] { d.cropLevel0, d.cropLevel1, d.cropLevel2, d.cropLevel3, d.cropLevel4, d.cropLevel5, d.cropLevel6, d.cropLevel7 },
			new int[] { d.cropExp0, d.cropExp1, d.cropExp2, d.cropExp3, d.cropExp4, d.cropExp5, d.cropExp6, d.cropExp7 });
		SetSkills(woods, new int[] { d.woodLevel0, d.woodLevel1, d.woodLevel2, d.woodLevel3, d.woodLevel4, d.woodLevel5, d.woodLevel6, d.woodLevel7 },
			new int[] { d.woodExp0, d.woodExp1, d.woodExp2, d.woodExp3, d.woodExp4, d.woodExp5, d.woodExp6, d.woodExp7 });
		SetSkills(stocks, new int[] { d.stockLevel0, d.stockLevel1, d.stockLevel2, d.stockLevel3, d.stockLevel4, d.stockLevel5, d.stockLevel6, d.stockLevel7 },
			new int[] { d.stockExp0, d.stockExp1, d.stockExp2, d.stockExp3, d.stockExp4, d.stockExp5, d.stockExp6, d.stockExp7 });
		SetSkills(stones, new int[] { d.stoneLevel0, d.stoneLevel1, d.stoneLevel2, d.stoneLevel3, d.stoneLevel4, d.stoneLevel5, d.stoneLevel6, d.stoneLevel7 },
			new int[] { d.stoneExp0, d.stoneExp1, d.stoneExp2, d.stoneExp3, d.stoneExp4, d.stoneExp5, d.stoneExp6, d.stoneExp7 });

		myQuest.Clear();
		// Quests are a count followed by one '^'-separated entry each. "0" gives an empty list.
		string[] split = d.quests.Split(';');
		for (int i = 0; i < int.Parse(split[0]); i++)
		{
			myQuest.Add(SaveManager.ReturnStringToQuestData(split[1 + i], '^'));
		}
		myAchivement.Clear();
		split = d.achivements.Split(';');
		// Each achievement takes three slots: id, count and a completed flag. "2;121;4;0;130;10;1"
		// gives 121 in progress at 4 and 130 completed at 10.
		for (int i = 0; i < int.Parse(split[0]); i++)
		{
			AchivementData ad = AchivementData.CreateAchivement(int.Parse(split[1 + i * 3]));
			ad.completedNum = int.Parse(split[2 + i * 3]);
			ad.completed = split[3 + i * 3] == "1";
			myAchivement.Add(ad);
		}
		newQuestCheckStack.Clear();
		split = d.newQuestCheckStacks.Split(';');
		for (int i = 0; i < int.Parse(split[0]); i++)
		{
			newQuestCheckStack.Add(int.Parse(split[1 + i]));
		}
		// Raised so the quest display rebuilds from the loaded list.
		questChanged = true;

		tutorialCompleted = d.tutorialCompleted;
		tutorialIndex = d.tutorialIndex;
		firstQuestCheck = d.firstQuestCheck;
		commentLinkDate = d.commentLinkDate;
		isCommentEnd = d.isCommentEnd;

		if (!is_reloaded)
		{
			// Only ever set to true here. A reload leaves it as it was.
			lvAchivementSkip = true;
		}
	}

	/// <summary>
	/// Writes into the existing skill objects, unlike Reset, so the arrays keep their identity.
	/// levels and exps need at least as many entries as skills.
	/// </summary>
	static void SetSkills(ProductSkill[] skills, int[] levels, int[] exps)
	{
		for (int i = 0; i < skills.Length; i++)
		{
			skills[i].level = levels[i];
			skills[i].exp = exps[i];
		}
	}

	public void SetCharacterItems(SaveCharItemData data)
	{
		// Each list is replaced with a new one, not merged with the old.
		invenItemWeapon = ParseItems(data.weapons);
		invenItemHead = ParseItems(data.heads);
		invenItemArmor = ParseItems(data.armors);
		invenItemAccessory = ParseItems(data.accessorys);
		myHeroes = ParseCharacters(data.heros);
		mySoldiers = ParseCharacters(data.soldiers);

		// Holds a count, then that many numbers. "5;0;0;1;0;0" gives five buy counts.
		string[] split = data.soldierBuyed.Split(';');
		mySoldiersBuyed = new int[int.Parse(split[0])];
		for (int i = 0; i < mySoldiersBuyed.Length; i++)
		{
			mySoldiersBuyed[i] = int.Parse(split[1 + i]);
		}
	}

	public void SetFriendCharacterItems(SaveCharItemData data)
	{
		friendHeroes = ParseCharacters(data.heros);
		friendSoldiers = ParseCharacters(data.soldiers);
	}

	/// <summary>
	/// Restores a town: its buildings and decorations, land level, and the next building key past
	/// every key in use.
	/// </summary>
	public void SetMapDatas(SaveMapData data)
	{
		BuildingManager.Instance.bdsData = ParseBds(data.bdDatas);
		BuildingManager.Instance.decosData = ParseBds(data.decoDatas);
		landLevel = data.landLevel;
		// Buildings and decorations share one key space. The count is only raised here, never
		// lowered, so after Reset keys 0, 4 and 9 give 10.
		foreach (SaveData.BdData bd in BuildingManager.Instance.bdsData.Concat(BuildingManager.Instance.decosData))
		{
			if (bd.bdKey >= buildingKeyCount) buildingKeyCount = bd.bdKey + 1;
		}
	}

	static List<SaveData.BdData> ParseBds(string data)
	{
		List<SaveData.BdData> list = new List<SaveData.BdData>();
		string[] split = data.Split(';');
		for (int i = 0; i < int.Parse(split[0]); i++)
		{
			// Each entry after the count is one '^'-separated building, in save order.
			list.Add(SaveManager.ReturnStringToBdsData(split[1 + i], '^'));
		}
		return list;
	}

	static List<XmlData.XmlItem> ParseItems(string data)
	{
		List<XmlData.XmlItem> list = new List<XmlData.XmlItem>();
		string[] split = data.Split(';');
		for (int i = 0; i < int.Parse(split[0]); i++)
		{
			list.Add(ParseItem(split[1 + i]));
		}
		return list;
	}

	// The save keeps no item name or text; an item without art is an empty slot ("0").
	static XmlData.XmlItem ParseItem(string data)
	{
		XmlData.XmlItem item = SaveManager.ReturnStringToItemData(data, '^');
		// An item with no atlas name is treated as an empty slot. Only real items get their name
		// and text from the item tables.
		if (string.IsNullOrEmpty(item.atlasName))
		{
			item.itemName = "0";
		}
		else
		{
			item.itemName = Xmls.Instance.GetItemName(item);
			item.explainText = Xmls.Instance.GetItemText(item);
		}
		return item;
	}

	// One character is 75 fields in the order SaveManager.CreateSaveCharItemData writes them.
	static List<CharacterData> ParseCharacters(string data)
	{
		List<CharacterData> list = new List<CharacterData>();
		string[] s = data.Split(';');
		// All characters sit in one flat list after the count, and p walks through it. A missing
		// or extra field shifts every later field and character.
		int num = int.Parse(s[0]);
		int p = 1;
		for (int n = 0; n < num; n++)
		{
			CharacterData cd = new CharacterData();
			cd.key = int.Parse(s[p++]);
			cd.typeId = int.Parse(s[p++]);
			cd.nameId = int.Parse(s[p++]);
			cd.sizeType = s[p++];
			cd.grade = s[p++];
			// gradeInt is not saved. It is worked out from the grade string.
			cd.gradeInt = CharacterData.GetGradeIntFromString(cd.grade);
			cd.priceType = int.Parse(s[p++]);
			cd.priceGold = int.Parse(s[p++]);
			cd.priceStar = int.Parse(s[p++]);
			cd.baseStr = int.Parse(s[p++]);
			cd.baseCon = int.Parse(s[p++]);
			cd.baseDex = int.Parse(s[p++]);
			cd.baseIntel = int.Parse(s[p++]);
			cd.baseWis = int.Parse(s[p++]);
			cd.str = int.Parse(s[p++]);
			cd.con = int.Parse(s[p++]);
			cd.dex = int.Parse(s[p++]);
			cd.intel = int.Parse(s[p++]);
			cd.wis = int.Parse(s[p++]);
			cd.actBase1 = int.Parse(s[p++]);
			cd.actBase2 = int.Parse(s[p++]);
			cd.actBase3 = int.Parse(s[p++]);
			cd.actBase4 = int.Parse(s[p++]);
			cd.actA1 = int.Parse(s[p++]);
			cd.actA2 = int.Parse(s[p++]);
			cd.actA3 = int.Parse(s[p++]);
			cd.skillBase1 = SaveManager.ReturnStringToSkillData(s[p++], '^');
			cd.skillBase2 = SaveManager.ReturnStringToSkillData(s[p++], '^');
			cd.skillBase3 = SaveManager.ReturnStringToSkillData(s[p++], '^');
			cd.skillBase4 = SaveManager.ReturnStringToSkillData(s[p++], '^');
			cd.skillA1 = SaveManager.ReturnStringToSkillData(s[p++], '^');
			cd.skillA2 = SaveManager.ReturnStringToSkillData(s[p++], '^');
			cd.skillA3 = SaveManager.ReturnStringToSkillData(s[p++], '^');
			cd.skillP1 = SaveManager.ReturnStringToSkillData(s[p++], '^');
			cd.skillP2 = SaveManager.ReturnStringToSkillData(s[p++], '^');
			cd.skillP3 = SaveManager.ReturnStringToSkillData(s[p++], '^');
			cd.skillP4 = SaveManager.ReturnStringToSkillData(s[p++], '^');
			cd.weapon = ParseItem(s[p++]);
			cd.head = ParseItem(s[p++]);
			cd.armor = ParseItem(s[p++]);
			cd.accessory = ParseItem(s[p++]);
			cd.handPosX = float.Parse(s[p++]);
			cd.handPosY = float.Parse(s[p++]);
			cd.isNewAdd = s[p++] == "1";
			cd.usedType = int.Parse(s[p++]);
			cd.useSlot = int.Parse(s[p++]);
			cd.isLevelup = s[p++] == "1";
			cd.isDeath = s[p++] == "1";
			cd.training = s[p++] == "1";
			cd.trainTime = float.Parse(s[p++]);
			// DateTime.Parse throws on a date it cannot read, which stops the whole load.
			cd.trainStartTime = DateTime.Parse(s[p++]);
			cd.trainBdKey = int.Parse(s[p++]);
			cd.trading = s[p++] == "1";
			cd.statPoint = int.Parse(s[p++]);
			cd.skillPoint = int.Parse(s[p++]);
			cd.level = int.Parse(s[p++]);
			cd.hp = float.Parse(s[p++]);
			cd.hpMax = float.Parse(s[p++]);
			cd.hpGen = float.Parse(s[p++]);
			cd.mp = float.Parse(s[p++]);
			cd.mpMax = float.Parse(s[p++]);
			cd.mpGen = float.Parse(s[p++]);
			cd.exp = float.Parse(s[p++]);
			cd.expMax = float.Parse(s[p++]);
			cd.atk = float.Parse(s[p++]);
			cd.mAtk = float.Parse(s[p++]);
			cd.def = float.Parse(s[p++]);
			cd.mDef = float.Parse(s[p++]);
			cd.acc = float.Parse(s[p++]);
			cd.avo = float.Parse(s[p++]);
			cd.cri = float.Parse(s[p++]);
			cd.criBns = float.Parse(s[p++]);
			cd.res = float.Parse(s[p++]);
			cd.hit = float.Parse(s[p++]);
			cd.moveSpd = float.Parse(s[p++]);
			cd.atkSpd = float.Parse(s[p++]);
			list.Add(cd);
		}
		return list;
	}
	#endregion

	#region Net error popups
	public void OpenPopLoginQuitUserData()
	{
		// The button is handled by PopupAlertBtnClicked below, which quits the app for this
		// message.
		Strings.ShowPopupAlertMsg(gameObject, MsgId.MsgLoginQuitUserData);
	}

	public void OpenPopSelectNetErrorCmd006UserSave()
	{
		Strings.ShowPopupSelectMsg(gameObject, MsgId.MsgNetErrorCmd006UserSave);
	}

	public void OpenPopSelectNetErrorCmd028UserSave()
	{
		Strings.ShowPopupSelectMsg(gameObject, MsgId.MsgNetErrorCmd028UserSave);
	}

	// '^' in the server text starts a new line.
	public void OpenAlertPopFreeMsg(string block_ment)
	{
		// Clears the shared builder so no earlier message text remains.
		sb.Remove(0, sb.Length);
		sb.Append(block_ment.Replace('^', '\n'));
		Strings.ShowPopupAlertMsg(gameObject, MsgId.MsgFreeMsg, sb);
	}

	/// <summary>
	/// A failed user save is retried from the queued log entry it stopped at; declining quits.
	/// </summary>
	public void PopupSelectBtnClicked(GameObject sender)
	{
		PopupSelectManager popup = sender.transform.parent.gameObject.GetComponent<PopupSelectManager>();
		// Only the two save-error popups act. Any other select popup just closes.
		if (popup.msgId == MsgId.MsgNetErrorCmd006UserSave || popup.msgId == MsgId.MsgNetErrorCmd028UserSave)
		{
			// The button tagged "0" retries. Any other button quits the app without closing the
			// popup.
			if (sender.tag != "0")
			{
				Application.Quit();
				return;
			}
			// Restarts the log upload, then the popup is closed.
			NetworkManager.CMD028_NetLogStart();
		}
		Destroy(popup.uiRoot);
	}

	public void PopupAlertBtnClicked(GameObject sender)
	{
		PopupAlertManager popup = sender.transform.parent.gameObject.GetComponent<PopupAlertManager>();
		// These two alerts quit the app. Any other alert just closes.
		if (popup.msgId == MsgId.MsgLoginQuitUserData || popup.msgId == MsgId.MsgFreeMsg)
		{
			Application.Quit();
			return;
		}
		Destroy(popup.uiRoot);
	}
	#endregion
}
