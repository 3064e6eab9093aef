/*
 * Holds the plain record types used elsewhere in the program as public structs nested in the
 * static class XmlData. None of them has methods, constructors or checks: each is only a set of
 * public fields that other code fills and reads. Because they are value types, assigning a record
 * or passing it to a method copies every field. Array and string fields inside a record are
 * references, so those copies share them. A default-constructed record holds zero numbers, false
 * flags, null strings and null arrays.
 */
using UnityEngine;
using System.Xml.Serialization;
using Ionic.Zip;

/// <summary>
/// 실행시 사용되는 정적 XML
/// </summary>
public static class XmlData
{
    /// <summary>
    /// The counts userLevel, userWin and userBattle are ints, while reward, exp, gold and time are
    /// strings. Any arithmetic on the string fields needs parsing by the reader first, including
    /// handling empty or non-numeric text.
    /// </summary>
    public struct BattleDefenseMsg
    {
        public string sanderID;
        public string sanderCode;
        public int userLevel;
        public int userWin;
        public int userBattle;
        public string msg;
        public string reward;
        public string exp;
        public string gold;
        public string time;
    }
    /// <summary>
    /// The two CharacterData arrays are references. Copying a BattleFriend copies the references,
    /// not the elements, so an element changed through one copy is seen through every copy. In a
    /// default value both arrays are null rather than empty.
    /// </summary>
    public struct BattleFriend
    {
        public string userCode;
        public int level;
        public string name;
        public string macAddress;
        public string os;
        public string hubUID;
        public string country;
        public string gender;
        public int win;
        public int lose;
        public int score;
        public int rank;
        public string faceImageUrl;
        public CharacterData[] usedDefenseHeroes;
        public CharacterData[] usedDefenseBots;
    }
    /// <summary>
    /// Five skill slots are spread over fifteen separate fields, an id, a rate and a rate level gap
    /// per slot, rather than an array. Code that walks the slots has to name each field, and a
    /// sixth slot would need new fields plus every place that reads them.
    /// </summary>
    public struct XmlAIPattern
    {
        public int charId;
        public float moveDetect;
        public float runDetect;
        public float runHpRate;
        public int skill1st;
        public float skill1stRate;
        public float skill1stRateLvGap;
        public int skill2nd;
        public float skill2ndRate;
        public float skill2ndRateLvGap;
        public int skill3rd;
        public float skill3rdRate;
        public float skill3rdRateLvGap;
        public int skill4th;
        public float skill4thRate;
        public float skill4thRateLvGap;
        public int skill5th;
        public float skill5thRate;
        public float skill5thRateLvGap;
    }
    /// <summary>
    /// The five reward fields are independent ints with nothing tying them together, and a default
    /// value holds zero in each. Unlike XmlQuests, visible is a bool here.
    /// </summary>
    public struct XmlAchivement
    {
        public int no;
        public bool visible;
        public string type;
        public string title;
        public string text;
        public int goal;
        public bool repeatable;
        public int rewardExp;
        public int rewardGold;
        public int rewardStar;
        public int rewardHeroNum;
    }
    /// <summary>
    /// Level-related values come as base and gap pairs: eftPower with eftLvupGap, buffPower with
    /// buffLvupGap, mpCost with mpCostLvupGap and hpCost with hpCostLvupGap. The struct stores both
    /// halves and computes nothing from them. The type codes liveType, genType, moveType,
    /// triggerType, eftType and buffType are plain ints, so no enum restricts their range.
    /// </summary>
    public struct XmlActiveEffect
    {
        public int id;
        public int liveType;
        public int genType;
        public int moveType;
        public float moveForce;
        public float range;
        public float offsetX;
        public float aiRange;
        public float aiHpRate;
        public int triggerType;
        public int maxCount;
        public int eftType;
        public float eftPower;
        public float eftDuration;
        public float eftCycle;
        public float eftLvupGap;
        public int buffType;
        public float buffPower;
        public float buffDuration;
        public float buffLvupGap;
        public float mpCost;
        public float mpCostLvupGap;
        public float hpCost;
        public float hpCostLvupGap;
        public float coolTime;
    }
    public struct XmlBattleMap
    {
        public string name;
        public string type;
        public int baseOffX;
        public int randOffX;
        public int preOffX;
        public int nextOffX;
    }
    /// <summary>
    /// The four numbered groups of bundlePack, tk2dMonCol and tk2dMonSprite (suffixes 0 to 3) and
    /// the three text fields (0 to 2) are separate members rather than arrays. Code that selects a
    /// group by index has to map the index to the matching field itself.
    /// </summary>
    public struct XmlBattleProlog
    {
        public int chapter;
        public string text0;
        public string text1;
        public string text2;
        public string bundlePack0;
        public string tk2dMonCol0;
        public string tk2dMonSprite0;
        public string bundlePack1;
        public string tk2dMonCol1;
        public string tk2dMonSprite1;
        public string bundlePack2;
        public string tk2dMonCol2;
        public string tk2dMonSprite2;
        public string bundlePack3;
        public string tk2dMonCol3;
        public string tk2dMonSprite3;
    }
    public struct XmlBossIntro
    {
        public int chapter;
        public string text0;
    }
    /// <summary>
    /// usedTime sits beside fixed values such as starCost and coolTime. Because the record is a
    /// struct, setting usedTime on a local copy leaves the stored record unchanged; the change has
    /// to be written back.
    /// </summary>
    public struct XmlBtlStarShopItem
    {
        public int nameID;
        public string name;
        public string iconAtlas;
        public string iconSprite;
        public string text;
        public int starCost;
        public float coolTime;
        public string eftType;
        public float duration;
        public float eftVal;
        public float usedTime;
    }
    /// <summary>
    /// pairBuffID and genBuffID are strings even though id is an int. Linking to another record by
    /// these fields needs a conversion, and empty or non-numeric text has to be handled there.
    /// </summary>
    public struct XmlBuffEffect
    {
        public int id;
        public string layer;
        public string boundY;
        public float offsetY;
        public string pairBuffID;
        public string genBuffID;
        public string triggerTgt;
        public float triggerW;
        public float triggerH;
    }
    /// <summary>
    /// upgradeGold and the three upgradeEffect arrays are separate arrays. Nothing in the struct
    /// ties their lengths to each other or to upgradeMaxTimes, so code that indexes them by upgrade
    /// step must check each length. baseSize is a Vector2 held by value, so changing it on a copy
    /// leaves the original untouched.
    /// </summary>
    public struct XmlBuilding
    {
        public string bdName;
        public string bdNameEng;
        public int bdIndex;
        public string bdType;
        public string bdWorkType;
        public bool shopVisible;
        public string shopCategory;
        public string shopSubCategory;
        public string atlasName;
        public string shopAtlas;
        public string spriteName;
        public int priceType;
        public int priceGold;
        public int priceStar;
        public int instantBuildStar;
        public int limitBuildNum;
        public int tutorialBuildBonusExp;
        public int buildExp;
        public int preUserLevel;
        public string preBdNameEng;
        public int preBdLevel;
        public Vector2 baseSize;
        public int tutorialBuildTime;
        public int buildTime;
        public int upgradeTime;
        public int defaultDurablity;
        public int rewardTime;
        public int rewardInstantStar;
        public int rewardType;
        public int rewardGold;
        public int rewardExp;
        public int upgradeMaxTimes;
        public int[] upgradeGold;
        public int[] upgradeEffectReduceWorkTime;
        public int[] upgradeEffectIncreaseGold;
        public int[] upgradeEffectIncreaseExp;
        public string explainText;
    }
    /// <summary>
    /// size is a long, so values above int.MaxValue (2147483647) fit without overflow, while
    /// version is a plain int.
    /// </summary>
    public struct XmlCDN
    {
        public string resId;
        public string typeText;
        public int version;
        public long size;
        public string downloadUrl;
    }
    public struct XmlChapterInfo
    {
        public int chapter;
        public string text;
    }
    /// <summary>
    /// The skill ids fall into groups whose counts line up: skillBase1 to 4 with actBase1 to 4;
    /// skillA1 to 3 with actA1 to 3 and openA1 to 3; skillP1 to 4 with openP1 to 4. They are
    /// separate fields, so this correspondence is only a naming pattern that whatever fills the
    /// record must keep.
    /// </summary>
    public struct XmlCharacter
    {
        public int typeId;
        public int nameId;
        public string sizeType;
        public string grade;

        public int priceType;
        public int priceGold;
        public int priceStar;

        public int str;
        public int con;
        public int dex;
        public int intel;
        public int wis;
        /// <summary>
        /// pointSum is stored, not computed. Nothing here keeps it equal to the total of str, con,
        /// dex, intel and wis, so after any stat is changed it has to be updated separately.
        /// </summary>
        public int pointSum;
        
        public int skillBase1;
        public int skillBase2;
        public int skillBase3;
        public int skillBase4;
        public int skillA1;
        public int skillA2;
        public int skillA3;

        public int actBase1;
        public int actBase2;
        public int actBase3;
        public int actBase4;
        public int actA1;
        public int actA2;
        public int actA3;

        public int skillP1;
        public int skillP2;
        public int skillP3;
        public int skillP4;
        public int openA1;
        public int openA2;
        public int openA3;
        public int openP1;
        public int openP2;
        public int openP3;
        public int openP4;

        public float handPosX;
        public float handPosY;
    }
    /// <summary>
    /// The attack and magic attack values each pair a string type field with numeric values:
    /// atkValType1 with atkVal1, atkValType2 with atkVal2, and the same for mAtk. The strings stay
    /// as text, so the reader decides how each is interpreted. atkVal3 and mAtkVal3 have no type
    /// field of their own.
    /// </summary>
    public struct XmlCharacterFomula
    {
        public int type;
        public string atkValType1;
        public float atkVal1;
        public string atkValType2;
        public float atkVal2;
        public float atkVal3;
        public string mAtkValType1;
        public float mAtkVal1;
        public string mAtkValType2;
        public float mAtkVal2;
        public float mAtkVal3;
        public float defVal1;
        public float defVal2;
        public float mDefVal1;
        public float mDefVal2;
        public float criVal1;
        public float criVal2;
        public float criBnsVal1;
        public float resVal1;
        public float resVal2;
        public float hpVal1;
        public float hpVal2;
        public float hpGenVal1;
        public float hpGenVal2;
        public float mpVal1;
        public float mpVal2;
        public float mpGenVal1;
        public float mpGenVal2;
        public float hitVal1;
        public float hitVal2;
        public float avoVal1;
        public float avoVal2;
        public float moveSpdVal1;
        public float atkSpdVal1;
        public int killExpVal1;
        public int killExpVal2;
    }
    public struct XmlCharacterName
    {
        public int id;
        public string name;
        public string bundlePack;
        public string btlAniCol;
        public string iconAtlas;
        public string iconSpriteName;
        public string iconSpriteNoneName;
        public string standAtlas;
        public string standSpritePrefixName;
        public string faceAniAtlas;
        public string faceAniSpritePrefixName;
        public string cardColorType;
        public string listColorType;
        public string listGuideColorType;
        public string dungionColorType;
        public string text;
    }
    public struct XmlCharacterType
    {
        public int id;
        public string name;
        public int weapon;
        public int armor;
    }
    public struct XmlDailyPop
    {
        public int id;
        public string priceType;
        public int priceVal;
    }
    /// <summary>
    /// chapter, stage and difficult appear with the same names and types in XmlDungeonGen,
    /// XmlDungeonInfo and XmlDungeonItemDrop, so records of these kinds can be matched on the three
    /// values together.
    /// </summary>
    public struct XmlDungeonAccount
    {
        //수정불가 항목
        public int chapter;
        public int stage;
        public int difficult;

        //수정가능 항목
        public float timeBase;
        public float timeBaseGap;
        public int timePenalty;
        public int comboVal1;
        public int killVal1;
        public int hitPenalty;
        public int clearBonus;

        //점수계산식
        public int scoreS;
        public int scoreGap;
    }
    /// <summary>
    /// groupMin and groupMax are separate ints, and nothing checks that the minimum does not exceed
    /// the maximum. Any code drawing a count between them has to cope with equal or reversed
    /// bounds.
    /// </summary>
    public struct XmlDungeonGen
    {
        public int chapter;
        public int stage;
        public int difficult;
        public int genPosition;
        public int objectEA;
        public int groupMin;
        public int groupMax;
        public int order;
        public int charType;
        public int charId;
        public string charName;
        public int genLevel;
        public int genEA;
        public bool isBoss;
    }
    public struct XmlDungeonInfo
    {
        public int chapter;
        public int stage;
        public int difficult;
        public int priceType;
        public int priceGold;
        public int priceStar;
        public int preDungeonLevel;
        public int minLevel;
        public int maxLevel;
        public int wave;
        public int resetTime;
        public string textMonster;
        public string textExplain;
    }
    /// <summary>
    /// rateNormal, rateMagic and rateRare are independent floats; no rule here makes them sum to
    /// any total. minLevel/maxLevel and minGold/maxGold are unchecked pairs in the same way.
    /// </summary>
    public struct XmlDungeonItemDrop
    {
        public int chapter;
        public int stage;
        public int difficult;
        public string grade;
        public float rateNormal;
        public float rateMagic;
        public float rateRare;
        public int minLevel;
        public int maxLevel;
        public int minGold;
        public int maxGold;
    }
    public struct XmlEftBundleCode
    {
        public int id;
        public string bundlePack;
        public string prefabPath;
        public string strCode;
    }
    public struct XmlExp
    {
        public int lvMarker;
        public int baseNum1;
        public int lvOffset1;
        public int baseNum2;
        public int lvOffset2;
    }
    public struct XmlExpBonus
    {
        public string grade;
        public float bonusRate;
    }
    /// <summary>
    /// preBdName is an int here, whereas XmlBuilding keeps its prerequisite building as the string
    /// preBdNameEng. Matching one record's prerequisite against the other's needs a lookup between
    /// the two forms.
    /// </summary>
    public struct XmlExpand
    {
        public string name;
        public string atlasName;
        public string spriteName;
        public int priceType;
        public int priceGold;
        public int priceStar;
        public int buildTime;
        public int buildExp;
        public int preUserLevel;
        public int preBdName;
        public int preBdLevel;
        public string text;
    }
    public struct XmlGoldIcon
    {
        public int goldVal;
    }
    /// <summary>
    /// Holds one int per drop kind, keyed by chapter and stage only, with no difficult field,
    /// unlike the dungeon records.
    /// </summary>
    public struct XmlInstantDropItem
    {
        public int chapter;
        public int stage;
        public int cock;
        public int steak;
        public int pig;
        public int appleH;
        public int apple;
        public int banana;
        public int silver;
        public int gold;
        public int sack;
        public int ingot;
        public int boom;
        public int jail;
        public int smallMonDrop;
        public int bigMonDrop;
        public int boxGold;
    }
    public struct XmlInstantItem
    {
        public int itemID;
        public string prefab;
        public string ani;
        public string effect;
        public int val;
    }
    /// <summary>
    /// itemType, itemClass, itemRare and useableHero are enums, so a default-constructed XmlItem
    /// holds each enum's zero value whether or not that is a named member.
    /// </summary>
    public struct XmlItem
    {
        //아이템 정보
        public string itemName;
        public HeroItemType itemType;
        public HeroItemClass itemClass;
        public HeroItemRare itemRare;
        public HeroType useableHero;

        //아이템 표시정보
        public string atlasName;
        public string spriteName;
        public string explainText;
        public int price;

        //아이템 레벨
        public int itemLevel;
        public int limitLevel;
        

        //공격정보
        public int atk;
        public int mAtk;

        //방어정보
        public int def;
        public int mDef;

        //주스텟
        public int str;
        public int con;
        public int dex;
        public int intel;
        public int wis;

        //부스텟
        public float cri;   //치명타
        public float res;   //상태 이상 저항
        public int spd;     //공격속도 증가
        public float hpGen; //지속 체력 회복
        public float mpGen; //지속 마나 회복
    }
    /// <summary>
    /// Each of the six stat slots, M1 to M3 and S1 to S3, is a type string with a min and max
    /// float. Nothing here enforces min not above max, so any value chosen between them depends on
    /// the reader handling equal or reversed bounds.
    /// </summary>
    public struct XmlItemFomula
    {
        public string rareType;
        
        public int minLevel;
        public int maxLevel;
        public string typeValM1;
        public float minValM1;
        public float maxValM1;
        public string typeValM2;
        public float minValM2;
        public float maxValM2;
        public string typeValM3;
        public float minValM3;
        public float maxValM3;
        public string typeValS1;
        public float minValS1;
        public float maxValS1;
        public string typeValS2;
        public float minValS2;
        public float maxValS2;
        public string typeValS3;
        public float minValS3;
        public float maxValS3;

    }
    /// <summary>
    /// Repeats the identity and display fields of XmlItem without rarity, level or stats. The two
    /// are separate types, so converting one into the other means copying field by field.
    /// </summary>
    public struct XmlItemInfo
    {
        public string itemName;
        public HeroItemType itemType;
        public HeroItemClass itemClass;
        public HeroType useableHero;
        public string atlasName;
        public string spriteName;
        public string explainText;
        public int price;
    }
    /// <summary>
    /// Each weapon kind has its own atk/matk int pair and each armor kind its own def/mdef pair as
    /// named fields. Choosing the value for an item needs an explicit mapping from its kind to a
    /// field. accesoryRes is the only float.
    /// </summary>
    public struct XmlItemUpgrade
    {
        //아이템 정보
        public int grade;
        public int goldRate;
        public int goldCost;
        public int starRate;
        public int starCost;
        public string penulty;

        public int swordAtk;
        public int swordMatk;
        public int clubAtk;
        public int clubMatk;
        public int spearAtk;
        public int spearMatk;
        public int knuckleAtk;
        public int knuckleMatk;
        public int wandAtk;
        public int wandMatk;
        public int bowAtk;
        public int bowMatk;
        public int robDef;
        public int robMdef;
        public int tunicDef;
        public int tunicMdef;
        public int armorDef;
        public int armorMdef;
        public int headDef;
        public int headMdef;
        public float accesoryRes;
    }
    public struct XmlMapBundleCode
    {
        public int id;
        public string bundlePack;
        public string mapPath;
        public string objPath;
        public string massPath;
    }
    /// <summary>
    /// Has the same two string fields as XmlTextlang but is a distinct type, so a value of one
    /// cannot be assigned to the other.
    /// </summary>
    public struct XmlMsg
    {
        public string tag;
        public string text;
    }
    public struct XmlPartyBonus
    {
        public int id;
        public string title;

        public int strBns;
        public int dexBns;
        public int conBns;
        public int intBns;
        public int wisBns;

        public int atkBns;
        public int mAtkBns;
        public int defBns;
        public int mDefBns;

        public int accBns;
        public int avoBns;
    }
    /// <summary>
    /// Both passive values come as base and gap pairs, eftVal1 with eftLvupGap1 and eftVal2 with
    /// eftLvupGap2, alongside a buff block laid out like the one in XmlActiveEffect.
    /// </summary>
    public struct XmlPassiveEffect
    {
        public int id;

        //패시브 효과
        public int eftType;
        public float eftVal1;
        public float eftLvupGap1;
        public float eftVal2;
        public float eftLvupGap2;

        //버프상태 부여
        public int buffType;
        public float buffPower;
        public float buffDuration;
        public float buffLvupGap;
    }
    /// <summary>
    /// type is a BdProductType enum, while refBdType is kept as a string. buyPriceGold and
    /// sellPriceGold are separate ints with no rule relating them.
    /// </summary>
    public struct XmlProduct
    {
        public int index;
        public string name;
        public string refBdType;
        public string refBdNameEng;
        public int refBdLevel;
        public BdProductType type;

        public string atlasName;
        public string spriteName;

        public int buyPriceGold;
        public int sellPriceGold;

        public int productExp;
        public int productTime;
        public int harvestTime;
        public int durablityReduce;
        public int harvestPeriod;

        public string explainText;
    }
    /// <summary>
    /// The four arrays are independent, and nothing ties their lengths together. Code reading the
    /// same index from each must check every array's length.
    /// </summary>
    public struct XmlProductSkillLevelInfo
    {
        public int no;

        public int[] needExp;
        public int[] addGold;
        public int[] rewardGold;
        public int[] rewardStar;
    }
    /// <summary>
    /// visible is an int here, while XmlAchivement uses a bool for a field of the same name, so
    /// readers test this one by value.
    /// </summary>
    public struct XmlQuests
    {
        public int questNo;
        public int visible;
        public string type;
        public int preUserLevel;
        public int preQuestNo;
        public string specialRewardName;
        public string specialRewardText;
        public string specialRewardAtlas;
        public string specialRewardSprite;
        public string titleText;
        public string scriptText;
    }
    /// <summary>
    /// rateD to rateS are five independent floats; nothing here requires them to sum to a fixed
    /// total. XmlScoutRate, by contrast, stores its rate as an int.
    /// </summary>
    public struct XmlScout
    {
        public string name;
        public string costType;
        public int costVal;
        public float rateD;
        public float rateC;
        public float rateB;
        public float rateA;
        public float rateS;
    }
    public struct XmlScoutRate
    {
        public int nameId;
        public int rate;
    }
    public struct XmlSkill
    {
        public int id;
        public string name;
        public string textEffect;
        public string atlasName;
        public string spriteOnName;     //획득 가능시
        public string spriteOffName;    //획득 불가능시
    }
    /// <summary>
    /// price and priceTS are floats and eventSaleRate is an int. The three in-app code strings are
    /// independent, so a record may fill some and leave others null.
    /// </summary>
    public struct XmlStarShop
    {
        public int no;

        public string name;
        
        public string inappCodeIOS;
        public string inappCodeAndroid;
        public string inappTStorePID;

        public string atlas;
        public string sprite;
        public string category;

        public string eventType;
        public int eventSaleRate;

        public string priceType;
        public float price;
        public float priceTS;

        public string itemType;
        public int itemQuantity;
        public int itemQuantityBonus;

        public string explainText;
    }
    /// <summary>
    /// goalNum is stored separately from goals. Nothing keeps it equal to goals.Length, and goals
    /// is null in a default value, so loops over the goals should use the array itself after a null
    /// check.
    /// </summary>
    public struct XmlSubQuests
    {
        public int questNo;
        public int subQuestNo;

        public int rewardExp;
        public int rewardGold;
        public int rewardStar;

        public string titleText;
        public string scriptText;

        public int goalNum;
        public XmlSubQuestsGoal[] goals;
    }
    public struct XmlSubQuestsGoal
    {
        public string goalText;
        public string tag;
        public int goalNum;
        public int linkBtn;
        public int starBtn;
        public int starPrice;
    }
    public struct XmlTextlang
    {
        public string tag;
        public string text;
    }
    public struct XmlTips
    {
        public int tipNo;
        public string tipText;
    }
    /// <summary>
    /// Shares XmlActiveEffect's movement, trigger, effect, buff and coolTime fields and adds
    /// offsetZ, but has no AI or cost fields. It is a distinct type, so values cannot be moved
    /// between the two without copying field by field.
    /// </summary>
    public struct XmlTrapEffect
    {
        public int id;
        public int liveType;
        public int genType;
        public int moveType;
        public float moveForce;

        public float range;
        public float offsetX;
        public float offsetZ;
        public int triggerType;
        public int maxCount;

        public int eftType;
        public float eftPower;
        public float eftDuration;
        public float eftCycle;
        public float eftLvupGap;

        public int buffType;
        public float buffPower;
        public float buffDuration;
        public float buffLvupGap;

        public float coolTime;
    }
    /// <summary>
    /// The six bool flags and the min/max int pairs are independent fields; nothing checks that a
    /// min does not exceed its max.
    /// </summary>
    public struct XmlTrapGen
    {
        public int chapter;
        public int stage;
        public bool isRock;
        public bool isWood;
        public bool isFallenRock;
        public bool isFire;
        public bool isSpear;
        public bool isSwamp;
        public float dmgRate;
        public float dotDmgRate;
        public float rockSpdRate;
        public float woodSpdRate;

        //유효범위
        public int patternMin;
        public int patternMax;
        public int singleMin;
        public int singleMax;
        public int fallenRockMin;
        public int fallenRockMax;
        public int fireMin;
        public int fireMax;
    }
    public struct XmlTrapRockPattern
    {
        public int id;

        public int rock0;
        public int rock1;
        public int rock2;
    }
    public struct XmlTutorialScript
    {
        public int helper;          //0:god, 1:keeper, 2:blacksmith, 3:supervisor
        public bool helpFinger;
        public string helpFingerDirect;   //up, down, left, right
        public string script;
    }
    /// <summary>
    /// totalPage is stored apart from scripts. Nothing keeps it equal to scripts.Length, so paging
    /// code should bound its index by the array length and handle a null array.
    /// </summary>
    public struct XmlTutorials
    {
        //튜토리얼 정보
        public int no;
        public int rewardExist;
        public int rewardExp;
        public int rewardGold;
        public int rewardStar;
        public int rewardCard;
        public string tutoQuestName;
        public string tutoQuestText;
        public string tutoQuestGoal;

        //튜토리얼 스크립트
        public int totalPage;
        public XmlTutorialScript[] scripts;
    }


}
