/*
 * Loads the game's data tables from XML documents into public arrays, lists and dictionaries held
 * on one persistent MonoBehaviour, and builds equipment items from those tables. Instance finds or
 * creates the single component, Awake keeps it alive across scene loads, and Start calls LoadXmls,
 * which runs the table loaders one after another. Chapter-specific tables, tips, battle prologs
 * and boss intros are loaded later through their public methods. Each loader opens a document
 * through XmlManager, copies every Data element's attributes into a freshly sized array and closes
 * the document. The item info and formula tables then feed the shop lists and the item creators,
 * which pick rows by computed indexes and roll random levels and stats.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;


/// <summary>
/// Other code reads these tables directly through the public fields. A field stays null until its
/// loader has run and its document holds at least one Data row, so callers reading early, or after
/// a failed load, see null rather than an empty table.
/// </summary>
public class Xmls : MonoBehaviour
{
	#region Character
	/// <summary>
	/// Rows from Character_Type in document order. TypeId is parsed into id, and each row also
	/// carries a name and integer weapon and armor values.
	/// </summary>
	public XmlData.XmlCharacterType [] heroTypes;
	/// <summary>
	/// Hero name and art rows. The document's NameId goes into id, and the character rows below
	/// keep their own separate nameId field.
	/// </summary>
	public XmlData.XmlCharacterName [] heroNames;
	/// <summary>
	/// Hero stat and skill rows from Character_Hero. This is the only character table whose skill
	/// open levels are read from the document.
	/// </summary>
	public XmlData.XmlCharacter [] heroes;

	/// <summary>
	/// Soldier name rows. LoadXmls reads entries 0 to 4 of this array to seed a new user's
	/// soldiers, so the document needs at least five rows.
	/// </summary>
	public XmlData.XmlCharacterName [] soldierNames;
	/// <summary>
	/// Soldier stat rows. They add price fields to the hero layout and keep every skill open level
	/// at 0.
	/// </summary>
	public XmlData.XmlCharacter [] soldiers;

	/// <summary>
	/// Monster name rows. Only id, name, bundle, animation collection and icon fields are filled;
	/// the other name fields keep their defaults.
	/// </summary>
	public XmlData.XmlCharacterName [] monsterNames;
	/// <summary>
	/// Monster stat rows in the hero layout, with every open level fixed at 0.
	/// </summary>
	public XmlData.XmlCharacter [] monsters; 
	#endregion //Character

	#region EquipItem
	/// <summary>
	/// Equipment info rows, one array per slot. CreateEquipItem treats each row as one item kind
	/// and expects three formula rows for each info row.
	/// </summary>
	public XmlData.XmlItemInfo [] weaponInfos;
	public XmlData.XmlItemInfo [] armorInfos;
	public XmlData.XmlItemInfo [] headInfos;
	public XmlData.XmlItemInfo [] accessoryInfos;

	/// <summary>
	/// Formula rows per slot, three for each info row, one per rarity column, so info row r at
	/// rarity c uses formula row r*3 + c.
	/// </summary>
	public XmlData.XmlItemFomula [] weaponFomulas;
	public XmlData.XmlItemFomula [] armorFomulas;
	public XmlData.XmlItemFomula [] headFomulas;
	public XmlData.XmlItemFomula [] accessoryFomulas;

	/// <summary>
	/// Shop stock built by SetShopItems from the info and formula arrays and sorted by limitLevel.
	/// Once created, each list is cleared and refilled on later calls and is not replaced.
	/// </summary>
	public List<XmlData.XmlItem> weapons;
	public List<XmlData.XmlItem> heads;
	public List<XmlData.XmlItem> armors;
	public List<XmlData.XmlItem> accessorys;
	#endregion //EquipItem

	#region ItemUpgrade
	/// <summary>
	/// Upgrade rows from ItemUpgrade, one per upgrade grade, holding success rates, costs and
	/// per-class stat gains.
	/// </summary>
	public XmlData.XmlItemUpgrade [] itemUpgrade;
	#endregion

	#region BattleStarShopItem
	/// <summary>
	/// Star-priced battle items from BattleStarShopItem, with cost, cool time, effect type,
	/// duration and value.
	/// </summary>
	public XmlData.XmlBtlStarShopItem [] btlStarShopItem;
	#endregion

	#region Production
	/// <summary>
	/// Production tables for four building kinds. All four share the XmlProduct layout and are
	/// filled by loaders that read the same attributes.
	/// </summary>
	public XmlData.XmlProduct [] crops;
	public XmlData.XmlProduct [] woods;
	public XmlData.XmlProduct [] stocks;
	public XmlData.XmlProduct [] stones;
	/// <summary>
	/// Production skill rows, each holding exactly five levels of required experience, extra gold
	/// and rewards.
	/// </summary>
	public XmlData.XmlProductSkillLevelInfo [] productSkillLevelInfo;
	#endregion

	#region Building & Expands
	/// <summary>
	/// Building definitions. GetBdArrayIndex returns positions in this array by English name or by
	/// index.
	/// </summary>
	public XmlData.XmlBuilding [] buildings;
	/// <summary>
	/// Town expansion rows from TownExpands.
	/// </summary>
	public XmlData.XmlExpand [] expands;
	#endregion

	#region BattleMap & Dungeon
	/// <summary>
	/// Battle map asset rows: bundle pack plus map, object and mass paths for each id.
	/// </summary>
	public XmlData.XmlMapBundleCode [] btlmapBundleCode;

	/// <summary>
	/// Dungeon rows for all chapters in one flat array. GetDungeonInfo reads it by computed
	/// position, so row order is significant.
	/// </summary>
	public XmlData.XmlDungeonInfo [] dungeonInfo;
	/// <summary>
	/// Spawn, scoring and drop rows for a single chapter. Each chapter load replaces the previous
	/// chapter's array.
	/// </summary>
	public XmlData.XmlDungeonGen [] dungeonGen;
	public XmlData.XmlDungeonAccount [] dungeonAccount;
	public XmlData.XmlDungeonItemDrop [] dungeonItemDrop;

	/// <summary>
	/// Trap settings for the chapter most recently passed to LoadXmlTrap.
	/// </summary>
	public XmlData.XmlTrapGen[] trapGen;
	/// <summary>
	/// Rock trap patterns, each an id and three integer rock values.
	/// </summary>
	public XmlData.XmlTrapRockPattern [] trapRockPattern;
	#endregion// BattleMap & Dungeon

	#region String
	/// <summary>
	/// String tables keyed by each row's Tag attribute. Dictionary.Add throws ArgumentException on
	/// a repeated key, which the loaders do not catch, so tags must be unique within a document.
	/// </summary>
	public Dictionary<string, string> msgs;
	public Dictionary<string, string> textLang;
	public Dictionary<string, string> stringText;

	public Dictionary<string, string> netLog;
	#endregion //String

	#region Exp, Fomula
	/// <summary>
	/// Experience formula rows of a level marker, two base numbers and two level offsets.
	/// </summary>
	public XmlData.XmlExp [] exps;
	/// <summary>
	/// Experience bonus rows of grade and rate. Unlike the other tables, a reload keeps this array
	/// and overwrites its entries.
	/// </summary>
	public XmlData.XmlExpBonus[] expBnses;

	/// <summary>
	/// Per-type combat coefficients for heroes, including the attack value-type strings.
	/// </summary>
	public XmlData.XmlCharacterFomula[] heroFomula;
	/// <summary>
	/// Per-type combat coefficients for NPCs. The attack value-type strings and the third attack
	/// values are not read for this table.
	/// </summary>
	public XmlData.XmlCharacterFomula[] npcFomula;


	/// <summary>
	/// Hero 모집에 대한 데이터들
	/// Table 이름 : HeroScoutFomula
	/// </summary>
	public XmlData.XmlScout [] scout;

	/// <summary>
	/// Hero 모집 라운드별 D~S확률.
	/// Table 이름 : HeroScoutRateFomula
	/// </summary>
	public XmlData.XmlScoutRate [] scoutRate;

	/// <summary>
	/// Instant Items
	/// Table 이름 : InstantItem
	/// </summary>
	public XmlData.XmlInstantItem[] instantItem;

	/// <summary>
	/// DropInstantItems. 스테이지별 확률.
	/// Table 이름 : InstantDropItem_Fomula
	/// </summary>
	public XmlData.XmlInstantDropItem[] instantItemDrop;

	/// <summary>
	/// Table 이름 : InstantEnemyDropItem_Fomula
	/// </summary>
	public XmlData.XmlInstantDropItem[] instantEnemyItemDrop;
	#endregion // Exp, Fomula

	#region Character 스킬, 이펙트
	/// <summary>
	/// Skill display rows of id, name, text, atlas and on and off sprites, split into active and
	/// passive.
	/// </summary>
	public XmlData.XmlSkill[] activeSkills;
	public XmlData.XmlSkill[] passiveSkills;
	/// <summary>
	/// Skill and trap effect parameter rows, one array per document, each keyed by an id read from
	/// the document.
	/// </summary>
	public XmlData.XmlActiveEffect[] activeEffects;
	public XmlData.XmlPassiveEffect[] passiveEffects;
	public XmlData.XmlBuffEffect[] buffEffects;
	public XmlData.XmlTrapEffect[] trapEffects;
	#endregion // Character 스킬, 이펙트 
	#region Effect 번들코드
	/// <summary>
	/// Effect bundle code rows, one array per effect family, all with the same four fields.
	/// </summary>
	public XmlData.XmlEftBundleCode[] eftBundleCodes;
	public XmlData.XmlEftBundleCode[] subEftBundleCodes;
	public XmlData.XmlEftBundleCode[] buffBundleCodes;
	public XmlData.XmlEftBundleCode[] trapBundleCodes;
	#endregion // Effect 번들코드

	#region AI
	/// <summary>
	/// AI pattern rows for heroes, monsters and bots, each holding detect values and up to five
	/// weighted skills.
	/// </summary>
	public XmlData.XmlAIPattern[] aiHero;
	public XmlData.XmlAIPattern[] aiMonster;
	public XmlData.XmlAIPattern[] aiBot;
	#endregion // AI


	#region Quest
	/// <summary>
	/// Quest, sub-quest and achievement definitions. The lookup helpers near the end search these
	/// arrays linearly.
	/// </summary>
	public XmlData.XmlQuests[] quests;
	public XmlData.XmlSubQuests[] subQuests;
	public XmlData.XmlAchivement[] achivements;
	#endregion //Quest

	#region Battle
	/// <summary>
	/// Prologs and boss intros are filled only when their public loaders are called and are dropped
	/// by the matching Remove methods. randMap holds one chapter at a time.
	/// </summary>
	public XmlData.XmlBattleProlog [] prologs;
	public XmlData.XmlBossIntro [] bossIntros;
	public XmlData.XmlChapterInfo [] chapterInfos;
	public XmlData.XmlPartyBonus [] partyBonus;
	public XmlData.XmlBattleMap[] randMap;
	#endregion //Battle

	#region StarShop
	/// <summary>
	/// Store product rows with in-app product codes, prices and item quantities.
	/// </summary>
	public XmlData.XmlStarShop [] starShop;
	#endregion // StarShop

	#region Tutorials
	/// <summary>
	/// Tutorial rows, each with its own array of page scripts.
	/// </summary>
	public XmlData.XmlTutorials [] tutorials;
	#endregion // Tutorials

	#region DailyPop
	/// <summary>
	/// Daily popup rows of id, price type and price value.
	/// </summary>
	public XmlData.XmlDailyPop[] daily;
	#endregion//DailyPop

	#region Tips
	/// <summary>
	/// Tips for the general and battle screens. They are loaded and released on demand rather than
	/// at startup.
	/// </summary>
	public XmlData.XmlTips[] tips;
	public XmlData.XmlTips[] battleTips;
	#endregion//Tips
	/// <summary>
	/// Cached reference to the one component. OnDestroy and OnApplicationQuit reset it to null so
	/// the next Instance call searches again.
	/// </summary>
	private static Xmls _instance = null;
	/// <summary>
	/// Returns the cached component, or else the first active Xmls found in the loaded scenes, or
	/// else a new GameObject named Xml with the component added. A component created here runs
	/// Awake immediately but reaches Start, and so LoadXmls, only before its first frame update.
	/// Tables are therefore still null right after that first call unless LoadXmls is called
	/// directly.
	/// </summary>
	public static Xmls Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType(typeof(Xmls)) as Xmls;
				if (_instance == null)
				{
					_instance = new GameObject("Xml", typeof(Xmls)).GetComponent<Xmls>();
				}
			}
			return _instance;
		}
	}

	/// <summary>
	/// Drops every table reference and clears the singleton, so the next Instance call finds or
	/// creates a fresh component that loads everything again. It then forces a garbage collection
	/// so the released arrays and dictionaries can be reclaimed at once instead of at the
	/// collector's next scheduled pass.
	/// </summary>
	private void OnDestroy()
	{
		heroTypes = null;
		heroNames = null;
		heroes = null;

		soldierNames = null;
		soldiers = null;

		monsterNames = null;
		monsters = null;

		weaponInfos = null;
		armorInfos = null;
		headInfos = null;
		accessoryInfos = null;

		weaponFomulas = null;
		armorFomulas = null;
		headFomulas = null;
		accessoryFomulas = null;

		weapons = null;
		heads = null;
		armors = null;
		accessorys = null;

		itemUpgrade = null;

		btlStarShopItem = null;

		crops = null;
		woods = null;
		stocks = null;
		stones = null;
		productSkillLevelInfo = null;

		buildings = null;
		expands = null;

		btlmapBundleCode = null;

		dungeonInfo = null;
		dungeonGen = null;
		dungeonAccount = null;
		dungeonItemDrop = null;

		trapGen = null;
		trapRockPattern = null;

		msgs = null;
		textLang = null;
		stringText = null;

		netLog = null;

		exps = null;
		expBnses = null;
		heroFomula = null;
		npcFomula = null;

		scout = null;
		scoutRate = null;

		instantItem = null;
		instantItemDrop = null;
		instantEnemyItemDrop = null;



		activeSkills = null;
		passiveSkills = null;
		activeEffects = null;
		passiveEffects = null;
		buffEffects = null;
		trapEffects = null;

		eftBundleCodes = null;
		subEftBundleCodes = null;
		buffBundleCodes = null;
		trapBundleCodes = null;

		daily = null;

		tips = null;
		battleTips = null;

		aiHero = null;
		aiMonster = null;
		aiBot = null;

		quests = null;
		subQuests = null;
		achivements = null;

		prologs = null;
		bossIntros = null;
		chapterInfos = null;
		partyBonus = null;
		randMap = null;


		starShop = null;
		tutorials = null;

		_instance = null;

		System.GC.Collect();
	}	
	/// <summary>
	/// Clears only the cached reference on quit. The tables remain until OnDestroy runs.
	/// </summary>
	private  void OnApplicationQuit()
	{
		_instance = null;
	}	

	/// <summary>
	/// Keeps this object through scene changes, so the tables are loaded once per run rather than
	/// once per scene. Unity applies this only to root objects, which the object created by
	/// Instance is.
	/// </summary>
	private  void Awake(){
		DontDestroyOnLoad(gameObject);
	}

	// Use this for initialization
	private  void Start () {
		// Loading runs from Start rather than Awake, so code that reads the tables in its own
		// Awake can still find null fields.
		LoadXmls ();
	}

	/// <summary>
	/// Runs each startup table loader in a fixed order. The order matters in two places: the four
	/// info arrays and the four formula arrays must be loaded before SetShopItems builds the shop
	/// lists from them, and soldierNames must be loaded before the final block reads its first five
	/// rows. Calling it again rebuilds every one of these tables. The per-chapter tables, tips,
	/// prologs and boss intros are not loaded here.
	/// </summary>
	public void LoadXmls()   {
		LoadXmlHeroTypes ();
		LoadXmlHeroNames ();
		LoadXmlHeroes ();
		LoadXmlSoldierNames ();
		LoadXmlSoldiers ();
		LoadXmlMonsterNames ();
		LoadXmlMonsters ();

		// Every slot's info and formula documents go through the same two generic loaders. These
		// return null for an empty document or a missing attribute, and SetShopItems then leaves
		// that slot's list empty.
		weaponInfos = LoadXmlEquipItemInfos ("ItemWeapon_Info");
		headInfos = LoadXmlEquipItemInfos ("ItemHead_Info");
		armorInfos = LoadXmlEquipItemInfos ("ItemArmor_Info");
		accessoryInfos = LoadXmlEquipItemInfos ("ItemAccessory_Info");

		weaponFomulas = LoadXmlEquipItemFomulas ("ItemWeapon_Fomula");
		headFomulas = LoadXmlEquipItemFomulas ("ItemHead_Fomula");
		armorFomulas = LoadXmlEquipItemFomulas ("ItemArmor_Fomula");
		accessoryFomulas = LoadXmlEquipItemFomulas ("ItemAccessory_Fomula");


		// Builds the shop stock and sorts it, so it must come after all eight info and formula
		// loads above.
		SetShopItems ();		

		LoadXmlItemUpgrade ();




		LoadXmlBattleStarShopItem ();


		LoadXmlBuildings ();
		LoadXmlExpands ();



		LoadXmlMapBundleCode ();
		LoadXmlDungeonInfo ();
		LoadXmlTrapRockPattern ();



		LoadXmlMsgs ();
		LoadXmlTextLang ();
		LoadXmlStringText ();

		LoadXmlStringNetLog ();


		LoadXmlProductCrops ();
		LoadXmlProductWoods ();
		LoadXmlProductStocks ();
		LoadXmlProductStones ();
		LoadXmlProductSkillLevelInfo ();

		LoadXmlEftBundleCodes ();
		LoadXmlSubEftBundleCodes ();
		LoadXmlBuffBundleCodes ();
		LoadXmlTrapBundleCodes ();


		LoadXmlActiveSkills ();
		LoadXmlPassiveSkills ();
		LoadXmlActiveEffects ();
		LoadXmlPassiveEffects ();
		LoadXmlBuffEffects ();
		LoadXmlTrapEffects ();


		LoadXmlAIHero ();
		LoadXmlAIMonster ();
		LoadXmlAIBot ();


		LoadXmlQuest ();
		LoadXmlSubQuest ();
		LoadXmlAchivement ();


		LoadCharExpFomula ();
		LoadCharExpBonusFomula ();


		LoadInstantItem ();
		LoadInstantDropItemFomula ();
		LoadInstantEnemyDropItemFomula ();
		LoadHeroScoutFomula ();
		LoadHeroScoutRateFomula ();
		LoadHeroFomula ();
		LoadNpcFomula ();

		LoadXmlChapterLoadInfo ();
		LoadXmlStarShop ();
		LoadXmlPartyBonus ();

		LoadXmlTutorials ();

		LoadXmlDailyPop ();

		// Seeds five level-1 soldiers from the first five soldier name ids. This happens only when
		// the user's soldier list exists and is empty, so a user who already has soldiers is left
		// alone, and a null list skips the seeding as well. soldierNames must hold at least five
		// rows for the loop to stay in range.
		if (UserData.Instance.mySoldiers != null && UserData.Instance.mySoldiers.Count == 0) {
			for(int i=0; i<5;i++)
			{
				CharacterData data = CharacterData.CreateSoldier(soldierNames[i].id, 1);
				UserData.Instance.UserAddMySoldier(data);
			}
		}
	}

	private void Update() {		
	}

	public void StartXmls() {
	}

	#region XML(HeroTypes) LOAD,SET
	/// <summary>
	/// Follows the steps that every table loader in this class shares. It clears the field, opens
	/// the named document, and collects all Data elements in document order. When there are none,
	/// it closes the document and returns with the field left null. Otherwise it allocates one
	/// entry per element before reading any attributes, then fills entry i from element i, so array
	/// positions match document order.
	/// </summary>
	private void LoadXmlHeroTypes() {
		// Clearing before the load means an empty document leaves null here instead of the
		// previous table.
		if (heroTypes != null) {
			heroTypes = null;
		}
		
		XmlManager.OpenXmlDoc ("Character_Type");
		try {
			// GetXmlDoc takes no name and returns whichever document the preceding OpenXmlDoc
			// opened. Because of that, loaders must run one after another, each closing its
			// document before the next one opens.
			XmlNodeList xmlData = XmlManager.GetXmlDoc().GetElementsByTagName("Data");
			int nxmlData = xmlData.Count;
			if (nxmlData <= 0) {
				XmlManager.CloseXmlDoc ();
				return;
			}
			
			// Entries are constructed before any attribute is read. If a later row fails, the
			// array stays assigned: rows before it are filled and the rest keep their default
			// values.
			heroTypes = new XmlData.XmlCharacterType [nxmlData];
			for (int i = 0; i < nxmlData; i++) {
				heroTypes[i] = new XmlData.XmlCharacterType();
			}
			
			for (int i = 0; i < nxmlData; i++) {
				XmlNode node = xmlData.Item(i);
				XmlNamedNodeMap attributes = node.Attributes;
				
				// GetNamedItem returns null for an attribute the element lacks, and reading
				// InnerText on that null throws the NullReferenceException caught below. Text that
				// is not a valid number makes int.Parse throw FormatException instead, and that
				// exception is not caught here.
				heroTypes[i].id = int.Parse(attributes.GetNamedItem("TypeId").InnerText);
				heroTypes[i].name = attributes.GetNamedItem("TypeName").InnerText;
				heroTypes[i].weapon = int.Parse(attributes.GetNamedItem("TypeWeapon").InnerText);
				heroTypes[i].armor = int.Parse(attributes.GetNamedItem("TypeArmor").InnerText);
			}
		} catch (NullReferenceException) {
			// A missing attribute ends the whole load here, after closing the document, and keeps
			// the rows read so far.
			XmlManager.CloseXmlDoc ();
			return;
		}
		XmlManager.CloseXmlDoc ();
	}
	#endregion

	#region XML(Hero) LOAD, SET
	/// <summary>
	/// Reads hero name rows: NameId, display name and text, plus asset names for the bundle, battle
	/// animation collection, icon, portrait and face animation atlases and sprites, and four color
	/// type strings. Every attribute listed is required, and one missing attribute stops the load
	/// for that row and all later rows.
	/// </summary>
	private void LoadXmlHeroNames() {
		if (heroNames != null) {
			heroNames = null;
		}
		
		XmlManager.OpenXmlDoc ("Character_Hero_Name");
		try {
			XmlNodeList xmlData = XmlManager.GetXmlDoc().GetElementsByTagName ("Data");
			int nxmlData = xmlData.Count;
			if (nxmlData <= 0) {
				XmlManager.CloseXmlDoc ();
				return;
			}
			
			heroNames = new XmlData.XmlCharacterName [nxmlData];
			for (int i = 0; i < nxmlData; i++) {
				heroNames[i] = new XmlData.XmlCharacterName();
			}
			
			for (int i = 0; i < nxmlData; i++) {
				XmlNode node = xmlData.Item(i);
				XmlNamedNodeMap attributes = node.Attributes;
				
				heroNames[i].id = int.Parse(attributes.GetNamedItem("NameId").InnerText);
				heroNames[i].name = attributes.GetNamedItem("Name").InnerText;
				heroNames[i].bundlePack = attributes.GetNamedItem("BundlePack").InnerText;
				heroNames[i].btlAniCol = attributes.GetNamedItem("BtlAniCol").InnerText;
				heroNames[i].iconAtlas = attributes.GetNamedItem("IconAtlas").InnerText;
				heroNames[i].iconSpriteName = attributes.GetNamedItem("IconSprite").InnerText;
				heroNames[i].iconSpriteNoneName = attributes.GetNamedItem("IconNoneSprite").InnerText;
				heroNames[i].standAtlas = attributes.GetNamedItem("StandAtlas").InnerText;
				heroNames[i].standSpritePrefixName = attributes.GetNamedItem("StandSpritePrefix").InnerText;
				heroNames[i].faceAniAtlas = attributes.GetNamedItem("FaceAniAtlas").InnerText;
				heroNames[i].faceAniSpritePrefixName = attributes.GetNamedItem("FaceAniSpritePrefix").InnerText;
				heroNames[i].cardColorType = attributes.GetNamedItem("CardColorType").InnerText;
				heroNames[i].listColorType = attributes.GetNamedItem("ListColorType").InnerText;
				heroNames[i].listGuideColorType = attributes.GetNamedItem("ListGuideColorType").InnerText;
				heroNames[i].dungionColorType = attributes.GetNamedItem("DungionColorType").InnerText;
				heroNames[i].text = attributes.GetNamedItem("Text").InnerText;
			}
		} catch (NullReferenceException) {
			XmlManager.CloseXmlDoc ();
			return;
		}
		XmlManager.CloseXmlDoc ();
	}
	#endregion

	#region XML(Soldier) LOAD, SET
	/// <summary>
	/// Reads soldier names with the hero name layout minus the empty-icon sprite, face animation
	/// and card color attributes. Those fields keep their defaults on soldier rows.
	/// </summary>
	private void LoadXmlSoldierNames() {
		if (soldierNames != null) {
			soldierNames = null;
		}
		
		XmlManager.OpenXmlDoc ("Character_Soldier_Name");
		try {
			XmlNodeList xmlData = XmlManager.GetXmlDoc().GetElementsByTagName ("Data");
			int nxmlData = xmlData.Count;
			if (nxmlData <= 0) {
				XmlManager.CloseXmlDoc ();
				return;
			}
			
			soldierNames = new XmlData.XmlCharacterName [nxmlData];
			for (int i = 0; i < nxmlData; i++) {
				soldierNames[i] = new XmlData.XmlCharacterName();
			}
			
			for (int i = 0; i < nxmlData; i++) {
				XmlNode node = xmlData.Item(i);
				XmlNamedNodeMap attributes = node.Attributes;
				
				soldierNames[i].id = int.Parse(attributes.GetNamedItem("NameId").InnerText);
				soldierNames[i].name = attributes.GetNamedItem("Name").InnerText;
				soldierNames[i].bundlePack = attributes.GetNamedItem("BundlePack").InnerText;
				soldierNames[i].btlAniCol = attributes.GetNamedItem("BtlAniCol").InnerText;
				soldierNames[i].iconAtlas = attributes.GetNamedItem("IconAtlas").InnerText;
				soldierNames[i].iconSpriteName = attributes.GetNamedItem("IconSprite").InnerText;
				soldierNames[i].standAtlas = attributes.GetNamedItem("StandAtlas").InnerText;
				soldierNames[i].standSpritePrefixName = attributes.GetNamedItem("StandSpritePrefix").InnerText;
				soldierNames[i].listColorType = attributes.GetNamedItem("ListColorType").InnerText;
				soldierNames[i].listGuideColorType = attributes.GetNamedItem("ListGuideColorType").InnerText;
				soldierNames[i].dungionColorType = attributes.GetNamedItem("DungionColorType").InnerText;
				soldierNames[i].text = attributes.GetNamedItem("Text").InnerText;
			}
		} catch (NullReferenceException) {
			XmlManager.CloseXmlDoc ();
			return;
		}
		XmlManager.CloseXmlDoc ();
	}
	#endregion

	#region XML(Mosnter) LOAD, SET
	/// <summary>
	/// Reads monster names with only id, name, bundle, battle animation collection, icon atlas and
	/// icon sprite. The remaining name fields stay at their defaults.
	/// </summary>
	private void LoadXmlMonsterNames() {
		if (monsterNames != null) {
			monsterNames = null;
		}
		
		XmlManager.OpenXmlDoc ("Character_Monster_Name");
		try {
			XmlNodeList xmlData = XmlManager.GetXmlDoc().GetElementsByTagName ("Data");
			int nxmlData = xmlData.Count;
			if (nxmlData <= 0) {
				XmlManager.CloseXmlDoc ();
				return;
			}
			
			monsterNames = new XmlData.XmlCharacterName [nxmlData];
			for (int i = 0; i < nxmlData; i++) {
				monsterNames[i] = new XmlData.XmlCharacterName();
			}
			
			for (int i = 0; i < nxmlData; i++) {
				XmlNode node = xmlData.Item(i);
				XmlNamedNodeMap attributes = node.Attributes;
				
				monsterNames[i].id = int.Parse(attributes.GetNamedItem("NameId").InnerText);
				monsterNames[i].name = attributes.GetNamedItem("Name").InnerText;
				monsterNames[i].bundlePack = attributes.GetNamedItem("BundlePack").InnerText;
				monsterNames[i].btlAniCol = attributes.GetNamedItem("BtlAniCol").InnerText;
				monsterNames[i].iconAtlas = attributes.GetNamedItem("IconAtlas").InnerText;
				monsterNames[i].iconSpriteName = attributes.GetNamedItem("IconSprite").InnerText;

			}
		} catch (NullReferenceException) {
			XmlManager.CloseXmlDoc ();
			return;
		}
		XmlManager.CloseXmlDoc ();
	}
	#endregion

	#region XML(Character Hero) LOAD,SET
	/// <summary>
	/// Each hero row holds type and name ids, size type and grade strings, five base stats with
	/// their point sum, four basic, three active and four passive skill ids, the matching basic and
	/// active action ids, the level at which each active and passive skill opens, and a hand
	/// position.
	/// </summary>
	private void LoadXmlHeroes() {
		if (heroes != null) {
			heroes = null;
		}
		
		XmlManager.OpenXmlDoc ("Character_Hero");
		try {
			XmlNodeList xmlData = XmlManager.GetXmlDoc().GetElementsByTagName ("Data");
			int nxmlData = xmlData.Count;
			if (nxmlData <= 0) {
				XmlManager.CloseXmlDoc ();
				return;
			}
			
			heroes = new XmlData.XmlCharacter [nxmlData];
			for (int i = 0; i < nxmlData; i++) {
				heroes[i] = new XmlData.XmlCharacter();
			}
			
			for (int i = 0; i < nxmlData; i++) {
				XmlNode node = xmlData.Item(i);
				XmlNamedNodeMap attributes = node.Attributes;
				
				// The ids are stored as read. Nothing here checks that they match a row in
				// heroTypes or heroNames.
				heroes[i].typeId =int.Parse( attributes.GetNamedItem("TypeId").InnerText);
				heroes[i].nameId =int.Parse( attributes.GetNamedItem("NameId").InnerText);		
				heroes[i].sizeType =attributes.GetNamedItem("SizeType").InnerText;				
				heroes[i].grade =attributes.GetNamedItem("Grade").InnerText;
				heroes[i].str = int.Parse( attributes.GetNamedItem("Str").InnerText);
				heroes[i].con = int.Parse( attributes.GetNamedItem("Con").InnerText);
				heroes[i].dex = int.Parse( attributes.GetNamedItem("Dex").InnerText);
				heroes[i].intel = int.Parse( attributes.GetNamedItem("Int").InnerText);
				heroes[i].wis = int.Parse( attributes.GetNamedItem("Wis").InnerText);
				heroes[i].pointSum = int.Parse(attributes.GetNamedItem("PointSum").InnerText);
				heroes[i].skillBase1 = int.Parse (attributes.GetNamedItem("BasicSkill1").InnerText);
				heroes[i].skillBase2 = int.Parse (attributes.GetNamedItem("BasicSkill2").InnerText);
				heroes[i].skillBase3 = int.Parse (attributes.GetNamedItem("BasicSkill3").InnerText);
				heroes[i].skillBase4 = int.Parse (attributes.GetNamedItem("BasicSkill4").InnerText);
				heroes[i].skillA1 = int.Parse (attributes.GetNamedItem("ActiveSkill1").InnerText);
				heroes[i].skillA2 = int.Parse (attributes.GetNamedItem("ActiveSkill2").InnerText);
				heroes[i].skillA3 = int.Parse (attributes.GetNamedItem("ActiveSkill3").InnerText);
				heroes[i].actBase1 = int.Parse (attributes.GetNamedItem("BasicAction1").InnerText);
				heroes[i].actBase2 = int.Parse (attributes.GetNamedItem("BasicAction2").InnerText);
				heroes[i].actBase3 = int.Parse (attributes.GetNamedItem("BasicAction3").InnerText);
				heroes[i].actBase4 = int.Parse (attributes.GetNamedItem("BasicAction4").InnerText);
				heroes[i].actA1 = int.Parse (attributes.GetNamedItem("A1Action").InnerText);
				heroes[i].actA2 = int.Parse (attributes.GetNamedItem("A2Action").InnerText);
				heroes[i].actA3 = int.Parse (attributes.GetNamedItem("A3Action").InnerText);
				heroes[i].skillP1 = int.Parse (attributes.GetNamedItem("PassiveSkill1").InnerText);
				heroes[i].skillP2 = int.Parse (attributes.GetNamedItem("PassiveSkill2").InnerText);
				heroes[i].skillP3 = int.Parse (attributes.GetNamedItem("PassiveSkill3").InnerText);
				heroes[i].skillP4 = int.Parse (attributes.GetNamedItem("PassiveSkill4").InnerText);
				// Open levels are read from the document only for heroes. The soldier and monster
				// loaders set them to 0 instead.
				heroes[i].openA1 = int.Parse (attributes.GetNamedItem("AOpenLv1").InnerText);
				heroes[i].openA2 = int.Parse (attributes.GetNamedItem("AOpenLv2").InnerText);
				heroes[i].openA3 = int.Parse (attributes.GetNamedItem("AOpenLv3").InnerText);
				heroes[i].openP1 = int.Parse (attributes.GetNamedItem("POpenLv1").InnerText);
				heroes[i].openP2 = int.Parse (attributes.GetNamedItem("POpenLv2").InnerText);
				heroes[i].openP3 = int.Parse (attributes.GetNamedItem("POpenLv3").InnerText);
				heroes[i].openP4 = int.Parse (attributes.GetNamedItem("POpenLv4").InnerText);
				// Hand positions are the only float fields in a character row and are parsed with
				// float.Parse.
				heroes[i].handPosX = float.Parse (attributes.GetNamedItem("HandPosX").InnerText);
				heroes[i].handPosY = float.Parse (attributes.GetNamedItem("HandPosY").InnerText);
			}
		} catch (NullReferenceException) {
			XmlManager.CloseXmlDoc ();
			return;
		}
		XmlManager.CloseXmlDoc ();
	}
	#endregion

	#region XML(Character Soldier) LOAD,SET
	/// <summary>
	/// Reads soldiers with the hero layout plus priceType, priceGold and priceStar. Those three
	/// attribute names start lower-case, unlike every other attribute in this table.
	/// </summary>
	private void LoadXmlSoldiers() {
		if (soldiers != null) {
			soldiers = null;
		}
		
		XmlManager.OpenXmlDoc ("Character_Soldier");
		try {
			XmlNodeList xmlData = XmlManager.GetXmlDoc().GetElementsByTagName ("Data");
			int nxmlData = xmlData.Count;
			if (nxmlData <= 0) {
				XmlManager.CloseXmlDoc ();
				return;
			}
			
			soldiers = new XmlData.XmlCharacter [nxmlData];
			for (int i = 0; i < nxmlData; i++) {
				soldiers[i] = new XmlData.XmlCharacter();
			}
			
			for (int i = 0; i < nxmlData; i++) {
				XmlNode node = xmlData.Item(i);
				XmlNamedNodeMap attributes = node.Attributes;
				
				soldiers[i].typeId =int.Parse( attributes.GetNamedItem("TypeId").InnerText);
				soldiers[i].nameId =int.Parse( attributes.GetNamedItem("NameId").InnerText);		
				soldiers[i].sizeType =attributes.GetNamedItem("SizeType").InnerText;				
				soldiers[i].grade =attributes.GetNamedItem("Grade").InnerText;				
				soldiers[i].priceType =int.Parse( attributes.GetNamedItem("priceType").InnerText);
				soldiers[i].priceGold = int.Parse( attributes.GetNamedItem("priceGold").InnerText);
				soldiers[i].priceStar = int.Parse( attributes.GetNamedItem("priceStar").InnerText);				
				soldiers[i].str = int.Parse( attributes.GetNamedItem("Str").InnerText);
				soldiers[i].con = int.Parse( attributes.GetNamedItem("Con").InnerText);
				soldiers[i].dex = int.Parse( attributes.GetNamedItem("Dex").InnerText);
				soldiers[i].intel = int.Parse( attributes.GetNamedItem("Int").InnerText);
				soldiers[i].wis = int.Parse( attributes.GetNamedItem("Wis").InnerText);
				soldiers[i].pointSum = int.Parse(attributes.GetNamedItem("PointSum").InnerText);
				soldiers[i].skillBase1 = int.Parse (attributes.GetNamedItem("BasicSkill1").InnerText);
				soldiers[i].skillBase2 = int.Parse (attributes.GetNamedItem("BasicSkill2").InnerText);
				soldiers[i].skillBase3 = int.Parse (attributes.GetNamedItem("BasicSkill3").InnerText);
				soldiers[i].skillBase4 = int.Parse (attributes.GetNamedItem("BasicSkill4").InnerText);
				soldiers[i].skillA1 = int.Parse (attributes.GetNamedItem("ActiveSkill1").InnerText);
				soldiers[i].skillA2 = int.Parse (attributes.GetNamedItem("ActiveSkill2").InnerText);
				soldiers[i].skillA3 = int.Parse (attributes.GetNamedItem("ActiveSkill3").InnerText);
				soldiers[i].actBase1 = int.Parse (attributes.GetNamedItem("BasicAction1").InnerText);
				soldiers[i].actBase2 = int.Parse (attributes.GetNamedItem("BasicAction2").InnerText);
				soldiers[i].actBase3 = int.Parse (attributes.GetNamedItem("BasicAction3").InnerText);
				soldiers[i].actBase4 = int.Parse (attributes.GetNamedItem("BasicAction4").InnerText);
				soldiers[i].actA1 = int.Parse (attributes.GetNamedItem("A1Action").InnerText);
				soldiers[i].actA2 = int.Parse (attributes.GetNamedItem("A2Action").InnerText);
				soldiers[i].actA3 = int.Parse (attributes.GetNamedItem("A3Action").InnerText);
				soldiers[i].skillP1 = int.Parse (attributes.GetNamedItem("PassiveSkill1").InnerText);
				soldiers[i].skillP2 = int.Parse (attributes.GetNamedItem("PassiveSkill2").InnerText);
				soldiers[i].skillP3 = int.Parse (attributes.GetNamedItem("PassiveSkill3").InnerText);
				soldiers[i].skillP4 = int.Parse (attributes.GetNamedItem("PassiveSkill4").InnerText);
				// The soldier document has no open-level attributes, so every active and passive
				// skill of a soldier has open level 0.
				soldiers[i].openA1 = 0;
				soldiers[i].openA2 = 0;
				soldiers[i].openA3 = 0;
				soldiers[i].openP1 = 0;
				soldiers[i].openP2 = 0;
				soldiers[i].openP3 = 0;
				soldiers[i].openP4 = 0;
				soldiers[i].handPosX = float.Parse (attributes.GetNamedItem("HandPosX").InnerText);
				soldiers[i].handPosY = float.Parse (attributes.GetNamedItem("HandPosY").InnerText);
			}
		} catch (NullReferenceException) {
			XmlManager.CloseXmlDoc ();
			return;
		}
		XmlManager.CloseXmlDoc ();
	}
	#endregion

	#region XML(Character Monster) LOAD,SET
	/// <summary>
	/// Reads monsters with the same attributes as soldiers minus the price fields. Open levels are
	/// again fixed at 0.
	/// </summary>
	private void LoadXmlMonsters() {
		if (monsters != null) {
			monsters = null;
		}
		
		XmlManager.OpenXmlDoc ("Character_Monster");
		try {
			XmlNodeList xmlData = XmlManager.GetXmlDoc().GetElementsByTagName ("Data");
			int nxmlData = xmlData.Count;
			if (nxmlData <= 0) {
				XmlManager.CloseXmlDoc ();
				return;
			}
			
			monsters = new XmlData.XmlCharacter [nxmlData];
			for (int i = 0; i < nxmlData; i++) {
				monsters[i] = new XmlData.XmlCharacter();
			}
			
			for (int i = 0; i < nxmlData; i++) {
				XmlNode node = xmlData.Item(i);
				XmlNamedNodeMap attributes = node.Attributes;
				
				monsters[i].typeId =int.Parse( attributes.GetNamedItem("TypeId").InnerText);
				monsters[i].nameId =int.Parse( attributes.GetNamedItem("NameId").InnerText);		
				monsters[i].sizeType =attributes.GetNamedItem("SizeType").InnerText;				
				monsters[i].grade =attributes.GetNamedItem("Grade").InnerText;
				monsters[i].str = int.Parse( attributes.GetNamedItem("Str").InnerText);
				monsters[i].con = int.Parse( attributes.GetNamedItem("Con").InnerText);
				monsters[i].dex = int.Parse( attributes.GetNamedItem("Dex").InnerText);
				monsters[i].intel = int.Parse( attributes.GetNamedItem("Int").InnerText);
				monsters[i].wis = int.Parse( attributes.GetNamedItem("Wis").InnerText);
				monsters[i].pointSum = int.Parse(attributes.GetNamedItem("PointSum").InnerText);
				monsters[i].skillBase1 = int.Parse (attributes.GetNamedItem("BasicSkill1").InnerText);
				monsters[i].skillBase2 = int.Parse (attributes.GetNamedItem("BasicSkill2").InnerText);
				monsters[i].skillBase3 = int.Parse (attributes.GetNamedItem("BasicSkill3").InnerText);
				monsters[i].skillBase4 = int.Parse (attributes.GetNamedItem("BasicSkill4").InnerText);
				monsters[i].skillA1 = int.Parse (attributes.GetNamedItem("ActiveSkill1").InnerText);
				monsters[i].skillA2 = int.Parse (attributes.GetNamedItem("ActiveSkill2").InnerText);
				monsters[i].skillA3 = int.Parse (attributes.GetNamedItem("ActiveSkill3").InnerText);
				monsters[i].actBase1 = int.Parse (attributes.GetNamedItem("BasicAction1").InnerText);
				monsters[i].actBase2 = int.Parse (attributes.GetNamedItem("BasicAction2").InnerText);
				monsters[i].actBase3 = int.Parse (attributes.GetNamedItem("BasicAction3").InnerText);
				monsters[i].actBase4 = int.Parse (attributes.GetNamedItem("BasicAction4").InnerText);
				monsters[i].actA1 = int.Parse (attributes.GetNamedItem("A1Action").InnerText);
				monsters[i].actA2 = int.Parse (attributes.GetNamedItem("A2Action").InnerText);
				monsters[i].actA3 = int.Parse (attributes.GetNamedItem("A3Action").InnerText);
				monsters[i].skillP1 = int.Parse (attributes.GetNamedItem("PassiveSkill1").InnerText);
				monsters[i].skillP2 = int.Parse (attributes.GetNamedItem("PassiveSkill2").InnerText);
				monsters[i].skillP3 = int.Parse (attributes.GetNamedItem("PassiveSkill3").InnerText);
				monsters[i].skillP4 = int.Parse (attributes.GetNamedItem("PassiveSkill4").InnerText);
				monsters[i].openA1 = 0;
				monsters[i].openA2 = 0;
				monsters[i].openA3 = 0;
				monsters[i].openP1 = 0;
				monsters[i].openP2 = 0;
				monsters[i].openP3 = 0;
				monsters[i].openP4 = 0;
				monsters[i].handPosX = float.Parse (attributes.GetNamedItem("HandPosX").InnerText);
				monsters[i].handPosY = float.Parse (attributes.GetNamedItem("HandPosY").InnerText);
			}
		} catch (NullReferenceException) {
			XmlManager.CloseXmlDoc ();
			return;
		}
		XmlManager.CloseXmlDoc ();
	}
	#endregion


	#region XML(CharExpFomula) LOAD,SET
	/// <summary>
	/// Stores five integers per row from CharExp_Fomula: a level marker, two base numbers and two
	/// level offsets. This loader does no arithmetic on them.
	/// </summary>
	private void LoadCharExpFomula() {
		if (exps != null) {
			exps = null;
		}
		
		XmlManager.OpenXmlDoc ("CharExp_Fomula");
		try {
			XmlNodeList xmlData = XmlManager.GetXmlDoc().GetElementsByTagName ("Data");
			int nxmlData = xmlData.Count;
			if (nxmlData <= 0) {
				XmlManager.CloseXmlDoc ();
				return;
			}
			
			exps = new XmlData.XmlExp [nxmlData];
			for (int i = 0; i < nxmlData; i++) {
				exps[i] = new XmlData.XmlExp();
			}
			
			for (int i = 0; i < nxmlData; i++) {
				XmlNode node = xmlData.Item(i);
				XmlNamedNodeMap attributes = node.Attributes;
				
				exps[i].lvMarker =int.Parse( attributes.GetNamedItem("LvMarker").InnerText);
				exps[i].baseNum1 = int.Parse( attributes.GetNamedItem("BaseNum1").InnerText);
				exps[i].lvOffset1 = int.Parse( attributes.GetNamedItem("LvOffset1").InnerText);
				exps[i].baseNum2 = int.Parse( attributes.GetNamedItem("BaseNum2").InnerText);
				exps[i].lvOffset2 = int.Parse( attributes.GetNamedItem("LvOffset2").InnerText);
			}
		} catch (NullReferenceException) {
			XmlManager.CloseXmlDoc ();
			return;
		}
		XmlManager.CloseXmlDoc ();
	}
	#endregion


	#region XML(CharExpBonusFomula) LOAD,SET
	/// <summary>
	/// Unlike the other loaders, this one keeps an existing array. The array is allocated only when
	/// expBnses is null, and later loads overwrite its entries in place. A reload therefore needs
	/// no more rows than the first load had, and an empty document leaves the old values untouched.
	/// </summary>
	private void LoadCharExpBonusFomula() {
		XmlManager.OpenXmlDoc ("CharExpbonus_Fomula");
		try {
			XmlNodeList xmlData = XmlManager.GetXmlDoc().GetElementsByTagName ("Data");
			int nxmlData = xmlData.Count;
			if (nxmlData <= 0) {
				XmlManager.CloseXmlDoc ();
				return;
			}
			
			if(expBnses == null)
			{
				expBnses = new XmlData.XmlExpBonus [nxmlData];
				for (int i = 0; i < nxmlData; i++) {
					expBnses[i] = new XmlData.XmlExpBonus();
				}
			}

			for (int i = 0; i < nxmlData; i++) {
				XmlNode node = xmlData.Item(i);
				XmlNamedNodeMap attributes = node.Attributes;				
				// Grade stays a string and BonusRate is parsed as a float.
				expBnses[i].grade =attributes.GetNamedItem("Grade").InnerText;
				expBnses[i].bonusRate =float.Parse( attributes.GetNamedItem("BonusRate").InnerText);
			}
		} catch (NullReferenceException) {
			XmlManager.CloseXmlDoc ();
			return;
		}
		XmlManager.CloseXmlDoc ();
	}
	#endregion

	#region XML(HeroScoutFomula) LOAD,SET
	/// <summary>
	/// Each row holds a name, a cost type string, an integer cost value and one float rate for each
	/// grade D, C, B, A and S. The rates are stored as read, with no check that they add up to any
	/// total.
	/// </summary>
	private void LoadHeroScoutFomula() {
		if (scout != null) {
			scout = null;
		}
		
		XmlManager.OpenXmlDoc ("HeroScoutFomula");
		try {
			XmlNodeList xmlData = XmlManager.GetXmlDoc().GetElementsByTagName ("Data");
			int nxmlData = xmlData.Count;
			if (nxmlData <= 0) {
				XmlManager.CloseXmlDoc ();
				return;
			}
			
			scout = new XmlData.XmlScout [nxmlData];
			for (int i = 0; i < nxmlData; i++) {
				scout[i] = new XmlData.XmlScout();
			}
			
			for (int i = 0; i < nxmlData; i++) {
				XmlNode node = xmlData.Item(i);
				XmlNamedNodeMap attributes = node.Attributes;
				
				scout[i].name =attributes.GetNamedItem("Name").InnerText;
				scout[i].costType =attributes.GetNamedItem("CostType").InnerText;
				scout[i].costVal =int.Parse( attributes.GetNamedItem("CostVal").InnerText);
				scout[i].rateD =float.Parse( attributes.GetNamedItem("RateD").InnerText);
				scout[i].rateC =float.Parse( attributes.GetNamedItem("RateC").InnerText);
				scout[i].rateB =float.Parse( attributes.GetNamedItem("RateB").InnerText);
				scout[i].rateA =float.Parse( attributes.GetNamedItem("RateA").InnerText);
				scout[i].rateS =float.Parse( attributes.GetNamedItem("RateS").InnerText);
			}
		} catch (NullReferenceException) {
			XmlManager.CloseXmlDoc ();
			return;
		}
		XmlManager.CloseXmlDoc ();
	}
	#endregion

	#region XML(HeroScoutRateFomula) LOAD,SET
	/// <summary>
	/// Pairs each hero NameId with an integer rate taken from the ScoutRate attribute.
	/// </summary>
	private void LoadHeroScoutRateFomula() {
		if (scoutRate != null) {
			scoutRate = null;
		}
		
		XmlManager.OpenXmlDoc ("HeroScoutRateFomula");
		try {
			XmlNodeList xmlData = XmlManager.GetXmlDoc().GetElementsByTagName ("Data");
			int nxmlData = xmlData.Count;
			if (nxmlData <= 0) {
				XmlManager.CloseXmlDoc ();
				return;
			}
			
			scoutRate = new XmlData.XmlScoutRate [nxmlData];
			for (int i = 0; i < nxmlData; i++) {
				scoutRate[i] = new XmlData.XmlScoutRate();
			}
			
			for (int i = 0; i < nxmlData; i++) {
				XmlNode node = xmlData.Item(i);
				XmlNamedNodeMap attributes = node.Attributes;
				
				scoutRate[i].nameId =int.Parse( attributes.GetNamedItem("NameId").InnerText);
				scoutRate[i].rate =int.Parse( attributes.GetNamedItem("ScoutRate").InnerText);
			}
		} catch (NullReferenceException) {
			XmlManager.CloseXmlDoc ();
			return;
		}
		XmlManager.CloseXmlDoc ();
	}
	#endregion

	#region XML(InstantItem) LOAD,SET
	/// <summary>
	/// Each instant item row gives an item id, prefab, animation and effect names, and an integer
	/// value.
	/// </summary>
	private void LoadInstantItem() {
		if (instantItem != null) {
			instantItem = null;
		}
		
		XmlManager.OpenXmlDoc ("InstantItem");
		try {
			XmlNodeList xmlData = XmlManager.GetXmlDoc().GetElementsByTagName ("Data");
			int nxmlData = xmlData.Count;
			if (nxmlData <= 0) {
				XmlManager.CloseXmlDoc ();
				return;
			}
			
			instantItem = new XmlData.XmlInstantItem [nxmlData];
			for (int i = 0; i < nxmlData; i++) {
				instantItem[i] = new XmlData.XmlInstantItem();
			}
			
			for (int i = 0; i < nxmlData; i++) {
				XmlNode node = xmlData.Item(i);
				XmlNamedNodeMap attributes = node.Attributes;
				
				instantItem[i].itemID = int.Parse( attributes.GetNamedItem("ItemID").InnerText);
				instantItem[i].prefab = attributes.GetNamedItem("Prefab").InnerText;
				instantItem[i].ani = attributes.GetNamedItem("Ani").InnerText;
				instantItem[i].effect =attributes.GetNamedItem("Effect").InnerText;
				instantItem[i].val =int.Parse( attributes.GetNamedItem("Value").InnerText);
			}
		} catch (NullReferenceException) {
			XmlManager.CloseXmlDoc ();
			return;
		}
		XmlManager.CloseXmlDoc ();
	}
	#endregion

	#region XML(InstantDropItemFomula) LOAD,SET
	/// <summary>
	/// Rows are keyed by chapter and stage. Each holds one integer per droppable kind, from food
	/// through coins, sacks, ingots, bombs and jails, plus small and big monster drop values and a
	/// box gold value.
	/// </summary>
	private void LoadInstantDropItemFomula() {
		if (instantItemDrop != null) {
			instantItemDrop = null;
		}
		
		XmlManager.OpenXmlDoc ("InstantDropItem_Fomula");
		try {
			XmlNodeList xmlData = XmlManager.GetXmlDoc().GetElementsByTagName ("Data");
			int nxmlData = xmlData.Count;
			if (nxmlData <= 0) {
				XmlManager.CloseXmlDoc ();
				return;
			}
			
			instantItemDrop = new XmlData.XmlInstantDropItem [nxmlData];
			for (int i = 0; i < nxmlData; i++) {
				instantItemDrop[i] = new XmlData.XmlInstantDropItem();
			}
			
			for (int i = 0; i < nxmlData; i++) {
				XmlNode node = xmlData.Item(i);
				XmlNamedNodeMap attributes = node.Attributes;
				
				instantItemDrop[i].chapter = int.Parse( attributes.GetNamedItem("Chapter").InnerText);
				instantItemDrop[i].stage = int.Parse( attributes.GetNamedItem("Stage").InnerText);
				instantItemDrop[i].cock = int.Parse( attributes.GetNamedItem("Cock").InnerText);
				instantItemDrop[i].steak = int.Parse( attributes.GetNamedItem("Steak").InnerText);
				instantItemDrop[i].pig = int.Parse( attributes.GetNamedItem("Pig").InnerText);
				instantItemDrop[i].appleH = int.Parse( attributes.GetNamedItem("HApple").InnerText);
				instantItemDrop[i].apple = int.Parse( attributes.GetNamedItem("Apple").InnerText);
				instantItemDrop[i].banana = int.Parse( attributes.GetNamedItem("Banana").InnerText);
				instantItemDrop[i].silver = int.Parse( attributes.GetNamedItem("Silver").InnerText);
				instantItemDrop[i].gold = int.Parse( attributes.GetNamedItem("Gold").InnerText);
				instantItemDrop[i].sack = int.Parse( attributes.GetNamedItem("Sack").InnerText);
				instantItemDrop[i].ingot = int.Parse( attributes.GetNamedItem("Ingot").InnerText);
				instantItemDrop[i].boom = int.Parse( attributes.GetNamedItem("Boom").InnerText);
				instantItemDrop[i].jail = int.Parse( attributes.GetNamedItem("Jail").InnerText);
				instantItemDrop[i].smallMonDrop = int.Parse( attributes.GetNamedItem("SmallMonDrop").InnerText);
				instantItemDrop[i].bigMonDrop = int.Parse( attributes.GetNamedItem("BigMonDrop").InnerText);
				instantItemDrop[i].boxGold = int.Parse( attributes.GetNamedItem("BoxGold").InnerText);
			}
		} catch (NullReferenceException) {
			XmlManager.CloseXmlDoc ();
			return;
		}
		XmlManager.CloseXmlDoc ();
	}
	#endregion

	#region XML(InstantEnemyDropItemFomula) LOAD,SET
	/// <summary>
	/// Same row layout and fields as LoadInstantDropItemFomula, read from a separate document into
	/// instantEnemyItemDrop.
	/// </summary>
	private void LoadInstantEnemyDropItemFomula() {
		if (instantEnemyItemDrop != null) {
			instantEnemyItemDrop = null;
		}
		
		XmlManager.OpenXmlDoc ("InstantEnemyDropItem_Fomula");
		try {
			XmlNodeList xmlData = XmlManager.GetXmlDoc().GetElementsByTagName ("Data");
			int nxmlData = xmlData.Count;
			if (nxmlData <= 0) {
				XmlManager.CloseXmlDoc ();
				return;
			}
			
			instantEnemyItemDrop = new XmlData.XmlInstantDropItem [nxmlData];
			for (int i = 0; i < nxmlData; i++) {
				instantEnemyItemDrop[i] = new XmlData.XmlInstantDropItem();
			}
			
			for (int i = 0; i < nxmlData; i++) {
				XmlNode node = xmlData.Item(i);
				XmlNamedNodeMap attributes = node.Attributes;
				
				instantEnemyItemDrop[i].chapter = int.Parse( attributes.GetNamedItem("Chapter").InnerText);
				instantEnemyItemDrop[i].stage = int.Parse( attributes.GetNamedItem("Stage").InnerText);
				instantEnemyItemDrop[i].cock = int.Parse( attributes.GetNamedItem("Cock").InnerText);
				instantEnemyItemDrop[i].steak = int.Parse( attributes.GetNamedItem("Steak").InnerText);
				instantEnemyItemDrop[i].pig = int.Parse( attributes.GetNamedItem("Pig").InnerText);
				instantEnemyItemDrop[i].appleH = int.Parse( attributes.GetNamedItem("HApple").InnerText);
				instantEnemyItemDrop[i].apple = int.Parse( attributes.GetNamedItem("Apple").InnerText);
				instantEnemyItemDrop[i].banana = int.Parse( attributes.GetNamedItem("Banana").InnerText);
				instantEnemyItemDrop[i].silver = int.Parse( attributes.GetNamedItem("Silver").InnerText);
				instantEnemyItemDrop[i].gold = int.Parse( attributes.GetNamedItem("Gold").InnerText);
				instantEnemyItemDrop[i].sack = int.Parse( attributes.GetNamedItem("Sack").InnerText);
				instantEnemyItemDrop[i].ingot = int.Parse( attributes.GetNamedItem("Ingot").InnerText);
				instantEnemyItemDrop[i].boom = int.Parse( attributes.GetNamedItem("Boom").InnerText);
				instantEnemyItemDrop[i].jail = int.Parse( attributes.GetNamedItem("Jail").InnerText);
				instantEnemyItemDrop[i].smallMonDrop = int.Parse( attributes.GetNamedItem("SmallMonDrop").InnerText);
				instantEnemyItemDrop[i].bigMonDrop = int.Parse( attributes.GetNamedItem("BigMonDrop").InnerText);
				instantEnemyItemDrop[i].boxGold = int.Parse( attributes.GetNamedItem("BoxGold").InnerText);
			}
		} catch (NullReferenceException) {
			XmlManager.CloseXmlDoc ();
			return;
		}
		XmlManager.CloseXmlDoc ();
	}
	#endregion

	#region XML(HeroFomula) LOAD,SET
	/// <summary>
	/// Reads per-type combat coefficients. Attack and magic attack each have two value-type strings
	/// beside their numbers and a third value. All other stats are plain floats in pairs, and the
	/// two kill experience values are integers.
	/// </summary>
	private void LoadHeroFomula() {
		if (heroFomula != null) {
			heroFomula = null;
		}
		
		XmlManager.OpenXmlDoc ("HeroFomula");
		try {
			XmlNodeList xmlData = XmlManager.GetXmlDoc().GetElementsByTagName ("Data");
			int nxmlData = xmlData.Count;
			if (nxmlData <= 0) {
				XmlManager.CloseXmlDoc ();
				return;
			}
			
			heroFomula = new XmlData.XmlCharacterFomula [nxmlData];
			for (int i = 0; i < nxmlData; i++) {
				heroFomula[i] = new XmlData.XmlCharacterFomula();
			}
			
			for (int i = 0; i < nxmlData; i++) {
				XmlNode node = xmlData.Item(i);
				XmlNamedNodeMap attributes = node.Attributes;
				
				heroFomula[i].type = int.Parse(attributes.GetNamedItem("Type").InnerText);
				heroFomula[i].atkValType1 = attributes.GetNamedItem("AtkValType1").InnerText;
				heroFomula[i].atkVal1 = float.Parse(attributes.GetNamedItem("AtkVal1").InnerText);
				heroFomula[i].atkValType2 = attributes.GetNamedItem("AtkValType2").InnerText;
				heroFomula[i].atkVal2 = float.Parse(attributes.GetNamedItem("AtkVal2").InnerText);
				heroFomula[i].atkVal3 = float.Parse(attributes.GetNamedItem("AtkVal3").InnerText);
				heroFomula[i].mAtkValType1 = attributes.GetNamedItem("MatkValType1").InnerText;
				heroFomula[i].mAtkVal1 = float.Parse(attributes.GetNamedItem("MatkVal1").InnerText);
				heroFomula[i].mAtkValType2 = attributes.GetNamedItem("MatkValType2").InnerText;
				heroFomula[i].mAtkVal2 = float.Parse(attributes.GetNamedItem("MatkVal2").InnerText);
				heroFomula[i].mAtkVal3 = float.Parse(attributes.GetNamedItem("MatkVal3").InnerText);
				heroFomula[i].defVal1 = float.Parse(attributes.GetNamedItem("DefVal1").InnerText);
				heroFomula[i].defVal2 = float.Parse(attributes.GetNamedItem("DefVal2").InnerText);
				heroFomula[i].mDefVal1 = float.Parse(attributes.GetNamedItem("MdefVal1").InnerText);
				heroFomula[i].mDefVal2 = float.Parse(attributes.GetNamedItem("MdefVal2").InnerText);

				heroFomula[i].criVal1 = float.Parse(attributes.GetNamedItem("CriVal1").InnerText);
				heroFomula[i].criVal2 = float.Parse(attributes.GetNamedItem("CriVal2").InnerText);
				heroFomula[i].criBnsVal1 = float.Parse(attributes.GetNamedItem("CriBnsVal1").InnerText);
				
				heroFomula[i].resVal1 = float.Parse(attributes.GetNamedItem("ResVal1").InnerText);
				heroFomula[i].resVal2 = float.Parse(attributes.GetNamedItem("ResVal2").InnerText);

				heroFomula[i].hpVal1 = float.Parse(attributes.GetNamedItem("HpVal1").InnerText);
				heroFomula[i].hpVal2 = float.Parse(attributes.GetNamedItem("HpVal2").InnerText);
				heroFomula[i].hpGenVal1 = float.Parse(attributes.GetNamedItem("HpGenVal1").InnerText);
				heroFomula[i].hpGenVal2 = float.Parse(attributes.GetNamedItem("HpGenVal2").InnerText);
				heroFomula[i].mpVal1 = float.Parse(attributes.GetNamedItem("MpVal1").InnerText);
				heroFomula[i].mpVal2 = float.Parse(attributes.GetNamedItem("MpVal2").InnerText);
				heroFomula[i].mpGenVal1 = float.Parse(attributes.GetNamedItem("MpGenVal1").InnerText);
				heroFomula[i].mpGenVal2 = float.Parse(attributes.GetNamedItem("MpGenVal2").InnerText);

				heroFomula[i].hitVal1 = float.Parse(attributes.GetNamedItem("HitVal1").InnerText);
				heroFomula[i].hitVal2 = float.Parse(attributes.GetNamedItem("HitVal2").InnerText);
				heroFomula[i].avoVal1 = float.Parse(attributes.GetNamedItem("AvoVal1").InnerText);
				heroFomula[i].avoVal2 = float.Parse(attributes.GetNamedItem("AvoVal2").InnerText);

				heroFomula[i].moveSpdVal1 = float.Parse(attributes.GetNamedItem("MoveSpdVal1").InnerText);
				heroFomula[i].atkSpdVal1 = float.Parse(attributes.GetNamedItem("AtkSpdVal1").InnerText);


				heroFomula[i].killExpVal1 = int.Parse(attributes.GetNamedItem("KillExpVal1").InnerText);
				heroFomula[i].killExpVal2 = int.Parse(attributes.GetNamedItem("KillExpVal2").InnerText);
			}
		} catch (NullReferenceException) {
			XmlManager.CloseXmlDoc ();
			return;
		}
		XmlManager.CloseXmlDoc ();
	}
	#endregion

	#region XML(NpcFomula) LOAD,SET
	/// <summary>
	/// Same XmlCharacterFomula layout as heroFomula, but this document has no AtkValType,
	/// MatkValType, AtkVal3 or MatkVal3 attributes. Those fields keep their defaults on NPC rows.
	/// </summary>
	private void LoadNpcFomula() {
		if (npcFomula != null) {
			npcFomula = null;
		}
		
		XmlManager.OpenXmlDoc ("NpcFomula");
		try {
			XmlNodeList xmlData = XmlManager.GetXmlDoc().GetElementsByTagName ("Data");
			int nxmlData = xmlData.Count;
			if (nxmlData <= 0) {
				XmlManager.CloseXmlDoc ();
				return;
			}
			
			npcFomula = new XmlData.XmlCharacterFomula [nxmlData];
			for (int i = 0; i < nxmlData; i++) {
				npcFomula[i] = new XmlData.XmlCharacterFomula();
			}
			
			for (int i = 0; i < nxmlData; i++) {
				XmlNode node = xmlData.Item(i);
				XmlNamedNodeMap attributes = node.Attributes;
				
				npcFomula[i].type = int.Parse(attributes.GetNamedItem("Type").InnerText);
				npcFomula[i].atkVal1 = float.Parse(attributes.GetNamedItem("AtkVal1").InnerText);
				npcFomula[i].atkVal2 = float.Parse(attributes.GetNamedItem("AtkVal2").InnerText);
				npcFomula[i].mAtkVal1 = float.Parse(attributes.GetNamedItem("MatkVal1").InnerText);
				npcFomula[i].mAtkVal2 = float.Parse(attributes.GetNamedItem("MatkVal2").InnerText);
				npcFomula[i].defVal1 = float.Parse(attributes.GetNamedItem("DefVal1").InnerText);
				npcFomula[i].defVal2 = float.Parse(attributes.GetNamedItem("DefVal2").InnerText);
				npcFomula[i].mDefVal1 = float.Parse(attributes.GetNamedItem("MdefVal1").InnerText);
				npcFomula[i].mDefVal2 = float.Parse(attributes.GetNamedItem("MdefVal2").InnerText);
				
				npcFomula[i].criVal1 = float.Parse(attributes.GetNamedItem("CriVal1").InnerText);
				npcFomula[i].criVal2 = float.Parse(attributes.GetNamedItem("CriVal2").InnerText);
				npcFomula[i].criBnsVal1 = float.Parse(attributes.GetNamedItem("CriBnsVal1").InnerText);
				
				npcFomula[i].resVal1 = float.Parse(attributes.GetNamedItem("ResVal1").InnerText);
				npcFomula[i].resVal2 = float.Parse(attributes.GetNamedItem("ResVal2").InnerText);
				
				npcFomula[i].hpVal1 = float.Parse(attributes.GetNamedItem("HpVal1").InnerText);
				npcFomula[i].hpVal2 = float.Parse(attributes.GetNamedItem("HpVal2").InnerText);
				npcFomula[i].hpGenVal1 = float.Parse(attributes.GetNamedItem("HpGenVal1").InnerText);
				npcFomula[i].hpGenVal2 = float.Parse(attributes.GetNamedItem("HpGenVal2").InnerText);
				npcFomula[i].mpVal1 = float.Parse(attributes.GetNamedItem("MpVal1").InnerText);
				npcFomula[i].mpVal2 = float.Parse(attributes.GetNamedItem("MpVal2").InnerText);
				npcFomula[i].mpGenVal1 = float.Parse(attributes.GetNamedItem("MpGenVal1").InnerText);
				npcFomula[i].mpGenVal2 = float.Parse(attributes.GetNamedItem("MpGenVal2").InnerText);
				
				npcFomula[i].hitVal1 = float.Parse(attributes.GetNamedItem("HitVal1").InnerText);
				npcFomula[i].hitVal2 = float.Parse(attributes.GetNamedItem("HitVal2").InnerText);
				npcFomula[i].avoVal1 = float.Parse(attributes.GetNamedItem("AvoVal1").InnerText);
				npcFomula[i].avoVal2 = float.Parse(attributes.GetNamedItem("AvoVal2").InnerText);
				
				npcFomula[i].moveSpdVal1 = float.Parse(attributes.GetNamedItem("MoveSpdVal1").InnerText);
				npcFomula[i].atkSpdVal1 = float.Parse(attributes.GetNamedItem("AtkSpdVal1").InnerText);
				
				
				npcFomula[i].killExpVal1 = int.Parse(attributes.GetNamedItem("KillExpVal1").InnerText);
				npcFomula[i].killExpVal2 = int.Parse(attributes.GetNamedItem("KillExpVal2").InnerText);
			}
		} catch (NullReferenceException) {
			XmlManager.CloseXmlDoc ();
			return;
		}
		XmlManager.CloseXmlDoc ();
	}
	#endregion


	#region XML(ItemInfo) LOAD
	/// <summary>
	/// Generic info loader shared by the four equipment slots. Instead of assigning a field, it
	/// returns the array, or null for an empty document or a missing attribute. Type, Class and
	/// UseableType are parsed as integers and cast straight to their enums, so a number with no
	/// matching enum member is kept as an unnamed enum value.
	/// </summary>
	private XmlData.XmlItemInfo[] LoadXmlEquipItemInfos(string xml_name) {

		XmlManager.OpenXmlDoc (xml_name);
		XmlData.XmlItemInfo[] item_infos = null;
		try {
			XmlNodeList xmlData = XmlManager.GetXmlDoc().GetElementsByTagName ("Data");
			int nxmlData = xmlData.Count;
			if (nxmlData <= 0) {
				XmlManager.CloseXmlDoc ();
				return null;
			}
			item_infos = new XmlData.XmlItemInfo [nxmlData];
			for (int i = 0; i < nxmlData; i++) {
				item_infos[i] = new XmlData.XmlItemInfo();
			}

			for (int i = 0; i < nxmlData; i++) {
				XmlNode node = xmlData.Item(i);
				XmlNamedNodeMap attributes = node.Attributes;

				item_infos[i].itemName =attributes.GetNamedItem("Name").InnerText;
				item_infos[i].itemType =(HeroItemType)int.Parse(attributes.GetNamedItem("Type").InnerText);
				item_infos[i].itemClass =(HeroItemClass)int.Parse(attributes.GetNamedItem("Class").InnerText);
				item_infos[i].useableHero =(HeroType)int.Parse(attributes.GetNamedItem("UseableType").InnerText);
				item_infos[i].atlasName =attributes.GetNamedItem("Atlas").InnerText;
				item_infos[i].spriteName =attributes.GetNamedItem("Sprite").InnerText;
				item_infos[i].explainText =attributes.GetNamedItem("ExplainText").InnerText;
				
				item_infos[i].price = int.Parse(attributes.GetNamedItem("Price").InnerText);
			}
		} catch (NullReferenceException) {
			XmlManager.CloseXmlDoc ();
			return null;
		}
		XmlManager.CloseXmlDoc ();
		return item_infos;
	}

	/// <summary>
	/// Generic formula loader. Each row holds a rarity name, a level range and six stat lines,
	/// three marked M and three marked S, each with a type string and a min and max value.
	/// CreateEquipItem treats a line whose type is "0" or whose max is not above 0 as empty.
	/// </summary>
	private XmlData.XmlItemFomula[] LoadXmlEquipItemFomulas(string xml_name) {
		
		XmlManager.OpenXmlDoc (xml_name);
		XmlData.XmlItemFomula[] item_fomulas = null;
		try {
			XmlNodeList xmlData = XmlManager.GetXmlDoc().GetElementsByTagName ("Data");
			int nxmlData = xmlData.Count;
			if (nxmlData <= 0) {
				XmlManager.CloseXmlDoc ();
				return null;
			}
			item_fomulas = new XmlData.XmlItemFomula [nxmlData];
			for (int i = 0; i < nxmlData; i++) {
				item_fomulas[i] = new XmlData.XmlItemFomula();
			}
			
			for (int i = 0; i < nxmlData; i++) {
				XmlNode node = xmlData.Item(i);
				XmlNamedNodeMap attributes = node.Attributes;
				
				item_fomulas[i].rareType =attributes.GetNamedItem("RareType").InnerText;
				item_fomulas[i].minLevel = int.Parse(attributes.GetNamedItem("MinLevel").InnerText);
				item_fomulas[i].maxLevel = int.Parse(attributes.GetNamedItem("MaxLevel").InnerText);
				
				item_fomulas[i].typeValM1 =attributes.GetNamedItem("TypeValM1").InnerText;
				item_fomulas[i].minValM1 = float.Parse(attributes.GetNamedItem("MinValM1").InnerText);
				item_fomulas[i].maxValM1 = float.Parse(attributes.GetNamedItem("MaxValM1").InnerText);

				item_fomulas[i].typeValM2 =attributes.GetNamedItem("TypeValM2").InnerText;
				item_fomulas[i].minValM2 = float.Parse(attributes.GetNamedItem("MinValM2").InnerText);
				item_fomulas[i].maxValM2 = float.Parse(attributes.GetNamedItem("MaxValM2").InnerText);

				item_fomulas[i].typeValM3 =attributes.GetNamedItem("TypeValM3").InnerText;
				item_fomulas[i].minValM3 = float.Parse(attributes.GetNamedItem("MinValM3").InnerText);
				item_fomulas[i].maxValM3 = float.Parse(attributes.GetNamedItem("MaxValM3").InnerText);

				item_fomulas[i].typeValS1 =attributes.GetNamedItem("TypeValS1").InnerText;
				item_fomulas[i].minValS1 = float.Parse(attributes.GetNamedItem("MinValS1").InnerText);
				item_fomulas[i].maxValS1 = float.Parse(attributes.GetNamedItem("MaxValS1").InnerText);

				item_fomulas[i].typeValS2 =attributes.GetNamedItem("TypeValS2").InnerText;
				item_fomulas[i].minValS2 = float.Parse(attributes.GetNamedItem("MinValS2").InnerText);
				item_fomulas[i].maxValS2 = float.Parse(attributes.GetNamedItem("MaxValS2").InnerText);

				item_fomulas[i].typeValS3 =attributes.GetNamedItem("TypeValS3").InnerText;
				item_fomulas[i].minValS3 = float.Parse(attributes.GetNamedItem("MinValS3").InnerText);
				item_fomulas[i].maxValS3 = float.Parse(attributes.GetNamedItem("MaxValS3").InnerText);
			}
		} catch (NullReferenceException) {
			XmlManager.CloseXmlDoc ();
			return null;
		}
		XmlManager.CloseXmlDoc ();
		return item_fomulas;
	}

	/// <summary>
	/// Rebuilds the four shop lists. For each slot, i runs from 0 to a fixed count and picks info
	/// row i/2 with rarity column i%2, so every covered info row yields one rarity-0 item and one
	/// rarity-1 item, and rarity 2 is never stocked here. The counts 120, 20, 60 and 20 cover info
	/// rows 0-59, 0-9, 0-29 and 0-9. Levels and stats are rolled again on every call, and each list
	/// is then sorted by limitLevel.
	/// </summary>
	public void SetShopItems() {
		// Lists are created once and cleared on later calls, so other code holding a list
		// reference sees the new contents.
		if (weapons == null) {
			weapons = new List<XmlData.XmlItem>();
		} else {
			weapons.Clear();
		}
		// A slot whose info or formula array is null gets an empty list instead of an exception.
		if (weaponInfos != null && weaponFomulas != null) {
			// The info table must have at least count/2 rows, and the formula table at least three
			// rows per covered info row. For weapons that means 60 info rows, and formula indexes
			// up to 59*3 + 1 = 178, so at least 179 formula rows.
			int item_count = 120;
			int row_idx = 0;
			int col_idx = 0;
			for(int i=0; i<item_count; i++) {
				// Example: i = 7 gives info row 3 and rarity column 1, which CreateEquipItem maps
				// to formula row 3*3 + 1 = 10.
				row_idx = i/2;
				col_idx = i%2;
				XmlData.XmlItem equipItem = this.CreateEquipItem(row_idx, col_idx, weaponInfos, weaponFomulas);
				weapons.Add(equipItem);
			}
		}
		
		if (heads == null) {
			heads = new List<XmlData.XmlItem>();
		} else { 
			heads.Clear();
		}
		if (headInfos != null && headFomulas != null) {
			int item_count = 20;
			int row_idx = 0;
			int col_idx = 0;
			for(int i=0; i<item_count; i++) {
				row_idx = i/2;
				col_idx = i%2;
				XmlData.XmlItem equipItem = this.CreateEquipItem(row_idx, col_idx, headInfos, headFomulas);
				heads.Add(equipItem);
			}
		}
		
		if (armors == null) {
			armors = new List<XmlData.XmlItem>();
		} else { 
			armors.Clear();
		}
		if (armorInfos != null && armorFomulas != null) {
			int item_count = 60;
			int row_idx = 0;
			int col_idx = 0;
			for(int i=0; i<item_count; i++) {
				row_idx = i/2;
				col_idx = i%2;
				XmlData.XmlItem equipItem = this.CreateEquipItem(row_idx, col_idx, armorInfos, armorFomulas);
				armors.Add(equipItem);
			}
		}
		
		if (accessorys == null) {
			accessorys = new List<XmlData.XmlItem>();
		} else { 
			accessorys.Clear();
		}
		if (accessoryInfos != null && accessoryFomulas != null) {
			int item_count = 20;
			int row_idx = 0;
			int col_idx = 0;
			for(int i=0; i<item_count; i++) {
				row_idx = i/2;
				col_idx = i%2;
				XmlData.XmlItem equipItem = this.CreateEquipItem(row_idx, col_idx, accessoryInfos, accessoryFomulas);
				accessorys.Add(equipItem);
			}
		}

		ShopItemWeaponSort ();
		ShopItemHeadSort ();
		ShopItemArmorSort ();
		ShopItemAccessorySort ();
	}
	
	
	/// <summary>
	/// Orders weapons by limitLevel ascending. List.Sort is not stable, so items with equal
	/// limitLevel can come out in any order. The count check skips lists with fewer than two items.
	/// </summary>
	public void ShopItemWeaponSort() {
		if (weapons.Count > 1) {
			weapons.Sort(delegate(XmlData.XmlItem item1,XmlData.XmlItem item2) {
				int result = item1.limitLevel.CompareTo(item2.limitLevel);
				return result;});
		}
	}
	
	/// <summary>
	/// Same limitLevel ordering as ShopItemWeaponSort, applied to heads.
	/// </summary>
	public void ShopItemHeadSort() {
		if (heads.Count > 1) {
			heads.Sort(delegate(XmlData.XmlItem item1,XmlData.XmlItem item2) {
				int result = item1.limitLevel.CompareTo(item2.limitLevel);
				return result;});
		}
	}
	
	/// <summary>
	/// Same limitLevel ordering, applied to body armor.
	/// </summary>
	public void ShopItemArmorSort() {
		if (armors.Count > 1) {
			armors.Sort(delegate(XmlData.XmlItem item1,XmlData.XmlItem item2) {
				int result = item1.limitLevel.CompareTo(item2.limitLevel);
				return result;});
		}
	}
	
	/// <summary>
	/// Same limitLevel ordering, applied to accessories.
	/// </summary>
	public void ShopItemAccessorySort() {
		if (accessorys.Count > 1) {
			accessorys.Sort(delegate(XmlData.XmlItem item1,XmlData.XmlItem item2) {
				int result = item1.limitLevel.CompareTo(item2.limitLevel);
				return result;});
		}
	}
	
	/// <summary>
	/// Creates the equip item
	/// </summary>
	/// <returns>The equip item.</returns>
	public XmlData.XmlItem CreateEquipItem(int id_idx, int rare_idx, XmlData.XmlItemInfo[] infos, XmlData.XmlItemFomula[] fomulas) {
		// Three formula rows belong to each info row, one per rarity, so the formula index is
		// id_idx*3 + rare_idx. For example, info row 5 at rarity 2 uses formula row 17. rare_idx
		// is also cast directly to HeroItemRare, so the rarity column number and the enum value
		// must agree.
		int mk_idx = id_idx*3 + rare_idx;
		XmlData.XmlItem item;
		item = new XmlData.XmlItem ();
		// Name, type, class, usable hero, atlas, sprite, text and price are copied from the info
		// row. Only the level and the stats come from the formula row.
		item.itemName = infos[id_idx].itemName;
		item.itemType = infos[id_idx].itemType;
		item.itemClass = infos[id_idx].itemClass;
		item.itemRare = (HeroItemRare)rare_idx;
		item.useableHero = infos[id_idx].useableHero;
		item.atlasName = infos[id_idx].atlasName;
		item.spriteName = infos[id_idx].spriteName;
		item.explainText = infos[id_idx].explainText;
		item.price = infos[id_idx].price;
		
		mk_idx = id_idx*3 + rare_idx;
		
		// Unity's integer Random.Range excludes its upper bound, so minLevel 10 and maxLevel 15
		// give a level from 10 to 14. A formula row with maxLevel 0 or less leaves limitLevel at
		// its default.
		if (fomulas[mk_idx].maxLevel > 0) {
			item.limitLevel = UnityEngine.Random.Range(fomulas[mk_idx].minLevel, fomulas[mk_idx].maxLevel);
		}
		// Each of the six lines is checked separately. Lines naming the same stat add together
		// because SetStatus uses +=. The result is assigned back to item, so the change holds
		// whether XmlItem is a value type or a reference type.
		if (fomulas[mk_idx].typeValM1 != "0" && fomulas[mk_idx].maxValM1 > 0f  ) {
			item = SetStatus(item, fomulas[mk_idx].typeValM1, fomulas[mk_idx].minValM1, fomulas[mk_idx].maxValM1);
		}
		if (fomulas[mk_idx].typeValM2 != "0" && fomulas[mk_idx].maxValM2 > 0f  ) {
			item = SetStatus(item, fomulas[mk_idx].typeValM2, fomulas[mk_idx].minValM2, fomulas[mk_idx].maxValM2);
		}
		if (fomulas[mk_idx].typeValM3 != "0" && fomulas[mk_idx].maxValM3 > 0f  ) {
			item = SetStatus(item, fomulas[mk_idx].typeValM3, fomulas[mk_idx].minValM3, fomulas[mk_idx].maxValM3);
		}
		if (fomulas[mk_idx].typeValS1 != "0" && fomulas[mk_idx].maxValS1 > 0f) {
			item = SetStatus(item, fomulas[mk_idx].typeValS1, fomulas[mk_idx].minValS1, fomulas[mk_idx].maxValS1);
		}
		if (fomulas[mk_idx].typeValS2 != "0" && fomulas[mk_idx].maxValS2 > 0f) {
			item = SetStatus(item, fomulas[mk_idx].typeValS2, fomulas[mk_idx].minValS2, fomulas[mk_idx].maxValS2);
		}
		if (fomulas[mk_idx].typeValS3 != "0" && fomulas[mk_idx].maxValS3 > 0f) {
			item = SetStatus(item, fomulas[mk_idx].typeValS3, fomulas[mk_idx].minValS3, fomulas[mk_idx].maxValS3);
		}
		
		return item;
	}

	//용병 컨텐츠에서 10레벨 단위로 사용.
	public void CreateSetPackageEquipItems(JobClass job_class, int min_level, int max_level) {
		// Adds one equipment set for job_class to the user's inventories: a weapon and body armor
		// chosen by job, then a helmet and a ring for every job. Both levels are first clamped
		// into 1-50. When min_level is not below max_level, every piece takes max_level. The level
		// comment above this method says callers use it in ten-level bands.
		if (min_level < 1) { min_level = 1; }
		if (min_level > 50) { min_level = 50; }
		if (max_level < 1) { max_level = 1; }
		if (max_level > 50) { max_level = 50; }
		
		int limitLv = 1;
		int item_rare = 1;
		
		
		// One roll sets the rarity for the whole set. Random.Range(0, 400) yields 0-399, so values
		// under 80 (80 of 400, or 20 percent) give rarity 2 and all others rarity 1. Rarity 0
		// never appears in a set.
		if (UnityEngine.Random.Range (0, 400) < 80) {
			item_rare = 2;
		}
		if (job_class == JobClass.Slayer) {
			if  (max_level > min_level) {
				// Each piece rolls its own level uniformly in min_level..max_level by scaling the
				// range by 100 and dividing back. For min 10 and max 19 the roll is 0-999,
				// dividing by 100 gives 0-9, and so each level from 10 to 19 has a 1 in 10 chance.
				limitLv = min_level + UnityEngine.Random.Range(0, ((max_level+1)-min_level)*100)/100;
			} else { limitLv = max_level; }
			UserData.Instance.UserAddItemWeaponToInven(this.CreateUsableEquipItem(ItemClass.Sword, limitLv, item_rare), true);
			if (max_level > min_level) {
				limitLv = min_level + UnityEngine.Random.Range(0, ((max_level+1)-min_level)*100)/100;
			} else { limitLv = max_level; }
			UserData.Instance.UserAddItemArmorToInven(this.CreateUsableEquipItem(ItemClass.Tunic, limitLv, item_rare), true);
		} else if (job_class == JobClass.Destroyer) {
			if  (max_level > min_level) {
				limitLv = min_level + UnityEngine.Random.Range(0, ((max_level+1)-min_level)*100)/100;
			} else { limitLv = max_level; }
			UserData.Instance.UserAddItemWeaponToInven(this.CreateUsableEquipItem(ItemClass.Club, limitLv, item_rare), true);
			if (max_level > min_level) {
				limitLv = min_level + UnityEngine.Random.Range(0, ((max_level+1)-min_level)*100)/100;
			} else { limitLv = max_level; }
			UserData.Instance.UserAddItemArmorToInven(this.CreateUsableEquipItem(ItemClass.Armor, limitLv, item_rare), true);
		} else if (job_class == JobClass.Lancer) {
			if  (max_level > min_level) {
				limitLv = min_level + UnityEngine.Random.Range(0, ((max_level+1)-min_level)*100)/100;
			} else { limitLv = max_level; }
			UserData.Instance.UserAddItemWeaponToInven(this.CreateUsableEquipItem(ItemClass.Spear, limitLv, item_rare), true);
			if (max_level > min_level) {
				limitLv = min_level + UnityEngine.Random.Range(0, ((max_level+1)-min_level)*100)/100;
			} else { limitLv = max_level; }
			UserData.Instance.UserAddItemArmorToInven(this.CreateUsableEquipItem(ItemClass.Armor, limitLv, item_rare), true);
		} else if (job_class == JobClass.Fighter) {
			if  (max_level > min_level) {
				limitLv = min_level + UnityEngine.Random.Range(0, ((max_level+1)-min_level)*100)/100;
			} else { limitLv = max_level; }
			UserData.Instance.UserAddItemWeaponToInven(this.CreateUsableEquipItem(ItemClass.Knuckle, limitLv, item_rare), true);
			if (max_level > min_level) {
				limitLv = min_level + UnityEngine.Random.Range(0, ((max_level+1)-min_level)*100)/100;
			} else { limitLv = max_level; }
			UserData.Instance.UserAddItemArmorToInven(this.CreateUsableEquipItem(ItemClass.Tunic, limitLv, item_rare), true);
		} else if (job_class == JobClass.Magician) {
			if  (max_level > min_level) {
				limitLv = min_level + UnityEngine.Random.Range(0, ((max_level+1)-min_level)*100)/100;
			} else { limitLv = max_level; }
			UserData.Instance.UserAddItemWeaponToInven(this.CreateUsableEquipItem(ItemClass.Wand, limitLv, item_rare), true);
			if (max_level > min_level) {
				limitLv = min_level + UnityEngine.Random.Range(0, ((max_level+1)-min_level)*100)/100;
			} else { limitLv = max_level; }
			UserData.Instance.UserAddItemArmorToInven(this.CreateUsableEquipItem(ItemClass.Robe, limitLv, item_rare), true);
		} else if (job_class == JobClass.Hunter) {
			if  (max_level > min_level) {
				limitLv = min_level + UnityEngine.Random.Range(0, ((max_level+1)-min_level)*100)/100;
			} else { limitLv = max_level; }
			UserData.Instance.UserAddItemWeaponToInven(this.CreateUsableEquipItem(ItemClass.Bow, limitLv, item_rare), true);
			if (max_level > min_level) {
				limitLv = min_level + UnityEngine.Random.Range(0, ((max_level+1)-min_level)*100)/100;
			} else { limitLv = max_level; }
			UserData.Instance.UserAddItemArmorToInven(this.CreateUsableEquipItem(ItemClass.Tunic, limitLv, item_rare), true);
		}
		// The helmet and ring are added after the job branches, so every job, and any JobClass
		// value that no branch matches, still receives them.
		if (max_level > min_level) {
			limitLv = min_level + UnityEngine.Random.Range(0, ((max_level+1)-min_level)*100)/100;
		} else { limitLv = max_level; }
		UserData.Instance.UserAddItemHeadToInven(this.CreateUsableEquipItem(ItemClass.Helmet, limitLv, item_rare), true);
		if (max_level > min_level) {
			limitLv = min_level + UnityEngine.Random.Range(0, ((max_level+1)-min_level)*100)/100;
		} else { limitLv = max_level; }
		UserData.Instance.UserAddItemAccessoryToInven(this.CreateUsableEquipItem(ItemClass.Ring, limitLv, item_rare), true);
		
		// Sorting runs once, after all four pieces have been added, rather than after each insert.
		UserData.Instance.UserInvenWeaponSort ();
		UserData.Instance.UserInvenArmorSort ();
		UserData.Instance.UserInvenHeadSort ();
		UserData.Instance.UserInvenAccessorySort ();
	}
	
	//하위호환성을 위한 하위 버전 : 가챠에서 사용함. 
	//min 레벨을 결정하지 않음.
	public XmlData.XmlItem CreateUsableEquipItem(ItemClass item_class, int level, int rare) {
		// Maps item_class to a slot id_idx (0 weapon, 1 head, 2 body armor, 3 accessory) and to a
		// subtype block idx within that slot's info table. The mapping goes by enum member, not by
		// the enum's numeric values, so reordering ItemClass does not change which rows are used.
		int id_idx = 0;
		int idx = 0;
		if(item_class == ItemClass.Sword) {
			id_idx = 0;
			idx = 0;
		} else if(item_class == ItemClass.Club) {
			id_idx = 0;
			idx = 1;
		} else if(item_class == ItemClass.Spear) {
			id_idx = 0;
			idx = 2;
		} else if(item_class == ItemClass.Knuckle) {
			id_idx = 0;
			idx = 3;
		} else if(item_class == ItemClass.Wand) {
			id_idx = 0;
			idx = 4;
		} else if(item_class == ItemClass.Bow) {
			id_idx = 0;
			idx = 5;
		}else if(item_class == ItemClass.Helmet) {
			id_idx = 1;
			idx = 0;
		}else if(item_class == ItemClass.Tunic) {
			id_idx = 2;
			idx = 0;
		}else if(item_class == ItemClass.Armor) {
			id_idx = 2;
			idx = 1;
		}else if(item_class == ItemClass.Robe) {
			id_idx = 2;
			idx = 2;
		}else if(item_class == ItemClass.Ring) {
			id_idx = 3;
			idx = 0;
		}else {
			// None, Neck and any other unmapped class pick a random slot and subtype.
			// Random.Range(0, 399) returns 0-398, so dividing by 100 gives slot 0-3, with slot 3
			// covering only 99 of the 399 values. A weapon then takes subtype 0-5 from 0-598, body
			// armor takes 0-3 from 0-398, and heads and accessories use subtype 0.
			id_idx = UnityEngine.Random.Range(0, 399)/100;
			if(id_idx == 0) {
				idx = UnityEngine.Random.Range(0, 599)/100;
			} else if(id_idx == 2) {
				idx = UnityEngine.Random.Range(0, 399)/100;
			} else {
				idx = 0;
			}
		}
		
		bool bLelvZero = false;
		// A level outside 1-50 marks the request as levelless. A level from 1 to 50 is drawn only
		// to choose the info row, and the final limitLevel is drawn later from that formula row's
		// range.
		if (level <= 0 || level > 50) {
			bLelvZero = true;
			level = UnityEngine.Random.Range(0,50) + 1;
		}
		
		int iRare = 0;
		// A rare of 0, 1 or 2 is used directly. Any other value rolls Random.Range(0, 499), which
		// gives 0-498: 0-3 become rarity 2 (4 of 499), 4-103 become rarity 1 (100 of 499), and the
		// rest become rarity 0.
		if (rare >= 0 && rare <= 2) {// 일반, 레어, 전설에 대한 값 optional
			iRare = rare;
		} else {
			int rnd = UnityEngine.Random.Range (0, 499);
			if (rnd < 4) {
				iRare = 2; //전설
			} else if (rnd < 104) {
				iRare = 1; //레어	
			} else {
				iRare = 0; //일반
			}
		}
		
		int row_idx = 0;
		int col_idx = 0;
		int mk_idx = 0;
		XmlData.XmlItem resultItem;
		// The tables are read through the cached _instance field, not through this, so they always
		// come from the singleton component.
		if (id_idx == 0) {
			// Each weapon subtype owns a block of ten info rows, and each row covers five levels,
			// so the row is idx*10 + level/5, with level 50 kept in the block's last row. A Spear
			// (idx 2) at level 23 maps to row 24.
			row_idx = idx*10 + Math.Min(level/5, 9);
			if(row_idx < 0) {
				row_idx = 0;
			}
			// A row past the end of the info table is pulled back to the last row. An out-of-range
			// subtype or level therefore still produces an item, built from that last row.
			if(row_idx > _instance.weaponInfos.Length-1) {
				row_idx = _instance.weaponInfos.Length-1;
			}
			col_idx = iRare;
			// This repeats CreateEquipItem's formula index so that the levelless case reads the
			// same formula row the item was built from.
			mk_idx = row_idx*3 + col_idx;
			resultItem =_instance.CreateEquipItem(row_idx, col_idx, _instance.weaponInfos, _instance.weaponFomulas); 
			if(!bLelvZero) {
				resultItem.limitLevel = level;
			} else {
				// CreateEquipItem has already rolled a level. This replaces it with the requested
				// level, or in the levelless case with a new roll in the formula's range, whose
				// max is excluded.
				resultItem.limitLevel = UnityEngine.Random.Range(_instance.weaponFomulas[mk_idx].minLevel, Instance.weaponFomulas[mk_idx].maxLevel);
			}
		} else if (id_idx == 1) {
			// Heads have no Math.Min cap, so level 50 gives row idx*10 + 10 = 10 for the single
			// helmet subtype. The clamp below lowers that only when row 10 lies past the table's
			// end.
			row_idx = idx*10 + level/5;
			if(row_idx < 0) {
				row_idx = 0;
			}
			if(row_idx > _instance.headInfos.Length-1) {
				row_idx = _instance.headInfos.Length-1;
			}
			col_idx = iRare;
			mk_idx = row_idx*3 + col_idx;
			resultItem= _instance.CreateEquipItem(row_idx, col_idx, _instance.headInfos, _instance.headFomulas); 
			if(!bLelvZero) {
				resultItem.limitLevel = level;
			} else {
				resultItem.limitLevel = UnityEngine.Random.Range(_instance.headFomulas[mk_idx].minLevel, _instance.headFomulas[mk_idx].maxLevel);
			}
		} else if (id_idx == 2) {
			// Body armor uses ten-row blocks like weapons: Tunic in rows 0-9, Armor in 10-19, Robe
			// in 20-29. For example, a level 37 Robe maps to row 20 + 7 = 27.
			row_idx = idx*10 + Math.Min(level/5, 9);
			if(row_idx < 0) {
				row_idx = 0;
			}
			if(row_idx > _instance.armorInfos.Length-1) {
				row_idx = _instance.armorInfos.Length-1;
			}
			col_idx = iRare;
			mk_idx = row_idx*3 + col_idx;
			resultItem= _instance.CreateEquipItem(row_idx, col_idx, _instance.armorInfos, _instance.armorFomulas); 
			resultItem.limitLevel = level;
			if(!bLelvZero) {
				resultItem.limitLevel = level;
			} else {
				resultItem.limitLevel = UnityEngine.Random.Range(_instance.armorFomulas[mk_idx].minLevel, _instance.armorFomulas[mk_idx].maxLevel);
			}
		} else {
			// Accessories compute the row like heads, without the cap at 9. Ring, the only mapped
			// accessory class, uses block 0.
			row_idx = idx*10 + level/5;
			if(row_idx < 0) {
				row_idx = 0;
			}
			if(row_idx > _instance.accessoryInfos.Length-1) {
				row_idx = _instance.accessoryInfos.Length-1;
			}
			col_idx = iRare;
			mk_idx = row_idx*3 + col_idx;
			resultItem= _instance.CreateEquipItem(row_idx, col_idx, _instance.accessoryInfos, _instance.accessoryFomulas); 
			resultItem.limitLevel = level;
			if(!bLelvZero) {
				resultItem.limitLevel = level;
			} else {
				resultItem.limitLevel = UnityEngine.Random.Range(_instance.accessoryFomulas[mk_idx].minLevel, _instance.accessoryFomulas[mk_idx].maxLevel);
			}
		}
		
		return resultItem;
	}
	
	/// <summary>
	/// Adds one rolled value to the stat named by type. Most stats use the float overload
	/// Random.Range(min, max + 1), which includes both ends, and the cast truncates: min 3 and max
	/// 5 give 3, 4 or 5, and 6 only when the roll lands exactly on 6.0. CRI and RES add max with no
	/// roll. HPGEN and the final branch use the integer overload, where (3, 6) gives 3 to 5. Any
	/// type not listed here, misspellings included, raises mpGen.
	/// </summary>
	private XmlData.XmlItem SetStatus(XmlData.XmlItem item, string type, float min, float max) {
		if (type == "ATK") {
			item.atk += (int)UnityEngine.Random.Range(min, max+1);
		} else if (type == "MATK") {
			item.mAtk += (int)UnityEngine.Random.Range(min, max+1);
		} else if (type == "DEF") {
			item.def += (int)UnityEngine.Random.Range(min, max+1);
		} else if (type == "MDEF") {
			item.mDef += (int)UnityEngine.Random.Range(min, max+1);
		} else if (type == "CRI") {
				item.cri += max ;
		} else if (type == "RES") {
				item.res += max ;
		} else if (type == "STR") {
			item.str += (int)UnityEngine.Random.Range(min, max+1);
		} else if (type == "DEX") {
			item.dex += (int)UnityEngine.Random.Range(min, max+1);
		} else if (type == "CON") {
			item.con += (int)UnityEngine.Random.Range(min, max+1);
		} else if (type == "INT") {
			item.intel += (int)UnityEngine.Random.Range(min, max+1);
		} else if (type == "WIS") {
			item.wis += (int)UnityEngine.Random.Range(min, max+1);
		} else if (type == "SPD") {
			item.spd += (int)UnityEngine.Random.Range(min, max+1);
		} else if (type == "HPGEN") {
			item.hpGen += UnityEngine.Random.Range((int)min, (int)(max+1));
		} else {
			item.mpGen += UnityEngine.Random.Range((int)min, (int)(max+1));
		}
		return item;
	}
	#endregion

	#region XML(ItemUpgrade) LOAD
	/// <summary>
	/// Reads one row per upgrade grade. Each row holds gold and star success rates and costs, a
	/// penalty string, attack and magic attack gains for each weapon class, defense and magic
	/// defense gains for robe, tunic, armor and head items, and a float resistance gain for
	/// accessories.
	/// </summary>
	private void LoadXmlItemUpgrade() {
		if (itemUpgrade != null) {
			itemUpgrade = null;
		}
		
		XmlManager.OpenXmlDoc ("ItemUpgrade");
		try {
			XmlNodeList xmlData = XmlManager.GetXmlDoc().GetElementsByTagName ("Data");
			int nxmlData = xmlData.Count;
			if (nxmlData <= 0) {
				XmlManager.CloseXmlDoc ();
				return;
			}
			
			itemUpgrade = new XmlData.XmlItemUpgrade [nxmlData];
			for (int i = 0; i < nxmlData; i++) {
				itemUpgrade[i] = new XmlData.XmlItemUpgrade();
			}
			
			for (int i = 0; i < nxmlData; i++) {
				XmlNode node = xmlData.Item(i);
				XmlNamedNodeMap attributes = node.Attributes;
				
				itemUpgrade[i].grade = int.Parse( attributes.GetNamedItem("Grade").InnerText);				
				itemUpgrade[i].goldRate = int.Parse(attributes.GetNamedItem("GoldRate").InnerText);
				itemUpgrade[i].goldCost = int.Parse(attributes.GetNamedItem("GoldCost").InnerText);
				itemUpgrade[i].starRate = int.Parse(attributes.GetNamedItem("StarRate").InnerText);
				itemUpgrade[i].starCost = int.Parse(attributes.GetNamedItem("StarCost").InnerText);
				itemUpgrade[i].penulty =attributes.GetNamedItem("Penulty").InnerText;
				itemUpgrade[i].swordAtk = int.Parse( attributes.GetNamedItem("SwordAtk").InnerText);
				itemUpgrade[i].swordMatk = int.Parse(attributes.GetNamedItem("SwordMAtk").InnerText);
				itemUpgrade[i].clubAtk = int.Parse(attributes.GetNamedItem("ClubAtk").InnerText);
				itemUpgrade[i].clubMatk = int.Parse(attributes.GetNamedItem("ClubMAtk").InnerText);				
				itemUpgrade[i].spearAtk = int.Parse(attributes.GetNamedItem("SpearAtk").InnerText);
				itemUpgrade[i].spearMatk = int.Parse(attributes.GetNamedItem("SpearMAtk").InnerText);				
				itemUpgrade[i].knuckleAtk = int.Parse(attributes.GetNamedItem("KnuckleAtk").InnerText);
				itemUpgrade[i].knuckleMatk = int.Parse(attributes.GetNamedItem("KnuckleMAtk").InnerText);
				itemUpgrade[i].wandAtk = int.Parse(attributes.GetNamedItem("WandAtk").InnerText);
				itemUpgrade[i].wandMatk = int.Parse(attributes.GetNamedItem("WandMAtk").InnerText);
				itemUpgrade[i].bowAtk = int.Parse(attributes.GetNamedItem("BowAtk").InnerText);
				itemUpgrade[i].bowMatk = int.Parse(attributes.GetNamedItem("BowMAtk").InnerText);
				itemUpgrade[i].robDef = int.Parse(attributes.GetNamedItem("RobDef").InnerText);
				itemUpgrade[i].robMdef = int.Parse(attributes.GetNamedItem("RobMDef").InnerText);
				itemUpgrade[i].tunicDef = int.Parse(attributes.GetNamedItem("TunicDef").InnerText);
				itemUpgrade[i].tunicMdef = int.Parse(attributes.GetNamedItem("TunicMDef").InnerText);
				itemUpgrade[i].armorDef = int.Parse(attributes.GetNamedItem("ArmorDef").InnerText);
				itemUpgrade[i].armorMdef = int.Parse(attributes.GetNamedItem("ArmorMDef").InnerText);
				itemUpgrade[i].headDef = int.Parse(attributes.GetNamedItem("HeadDef").InnerText);
				itemUpgrade[i].headMdef = int.Parse(attributes.GetNamedItem("HeadMDef").InnerText);
				itemUpgrade[i].accesoryRes = float.Parse(attributes.GetNamedItem("AccesoryRes").InnerText);
			}
		} catch (NullReferenceException) {
			XmlManager.CloseXmlDoc ();
			return;
		}
		XmlManager.CloseXmlDoc ();
	}
	#endregion




	#region XML(BattleStarShopItem) LOAD,SET
	/// <summary>
	/// Reads battle star shop items. Id goes into nameID, and cool time, duration and effect value
	/// are parsed as floats.
	/// </summary>
	private void LoadXmlBattleStarShopItem() {
		if (btlStarShopItem != null) {
			btlStarShopItem = null;
		}
		
		XmlManager.OpenXmlDoc ("BattleStarShopItem");
		try {
			XmlNodeList xmlData = XmlManager.GetXmlDoc().GetElementsByTagName ("Data");
			int nxmlData = xmlData.Count;
			if (nxmlData <= 0) {
				XmlManager.CloseXmlDoc ();
				return;
			}
			
			btlStarShopItem = new XmlData.XmlBtlStarShopItem [nxmlData];
			for (int i = 0; i < nxmlData; i++) {
				btlStarShopItem[i] = new XmlData.XmlBtlStarShopItem();
			}
			
			for (int i = 0; i < nxmlData; i++) {
				XmlNode node = xmlData.Item(i);
				XmlNamedNodeMap attributes = node.Attributes;
				btlStarShopItem[i].nameID = int.Parse( attributes.GetNamedItem("Id").InnerText);
				btlStarShopItem[i].name = attributes.GetNamedItem("Name").InnerText;
				btlStarShopItem[i].iconAtlas = attributes.GetNamedItem("IconAtlas").InnerText;
				btlStarShopItem[i].iconSprite = attributes.GetNamedItem("IconSprite").InnerText;
				btlStarShopItem[i].text = attributes.GetNamedItem("Text").InnerText;
				btlStarShopItem[i].starCost = int.Parse( attributes.GetNamedItem("StarCost").InnerText);
				btlStarShopItem[i].coolTime = float.Parse( attributes.GetNamedItem("CoolTime").InnerText);
				btlStarShopItem[i].eftType =attributes.GetNamedItem("EffectType").InnerText;
				btlStarShopItem[i].duration = float.Parse( attributes.GetNamedItem("Duration").InnerText);
				btlStarShopItem[i].eftVal = float.Parse( attributes.GetNamedItem("Value").InnerText);
			}
		} catch (NullReferenceException) {
			XmlManager.CloseXmlDoc ();
			return;
		}
		XmlManager.CloseXmlDoc ();
	}
	#endregion
	
	#region XML(Building) LOAD
	/// <summary>
	/// Reads building definitions. Upgrade data is stored in numbered attributes: with
	/// UpgradeMaxTimes 3, the loader reads UpgradeGold1 to UpgradeGold3 into indexes 0-2, and does
	/// the same for the three upgrade effect arrays. With 0 or less, all four arrays stay null.
	/// </summary>
	private void LoadXmlBuildings() {
		if (buildings != null) {
			buildings = null;
		}
		
		XmlManager.OpenXmlDoc ("BuildingBd");
		try {
			XmlNodeList xmlData = XmlManager.GetXmlDoc().GetElementsByTagName ("Data");
			int nxmlData = xmlData.Count;
			if (nxmlData <= 0) {
				XmlManager.CloseXmlDoc ();
				return;
			}
			
			buildings = new XmlData.XmlBuilding [nxmlData];
			for (int i = 0; i < nxmlData; i++) {
				buildings[i] = new XmlData.XmlBuilding();
			}
			
			for (int i = 0; i < nxmlData; i++) {
				XmlNode node = xmlData.Item(i);
				XmlNamedNodeMap attributes = node.Attributes;
				
				buildings[i].bdName = attributes.GetNamedItem("Name").InnerText;
				buildings[i].bdNameEng = attributes.GetNamedItem("NameEng").InnerText;
				buildings[i].bdIndex = int.Parse( attributes.GetNamedItem("Index").InnerText);
				buildings[i].bdType = attributes.GetNamedItem("Type").InnerText;
				buildings[i].bdWorkType = attributes.GetNamedItem("WorkType").InnerText;

				// A shopVisible value of 1 means true. Any other number, 2 included, means false.
				int shopVisible = int.Parse( attributes.GetNamedItem("shopVisible").InnerText);
				if (shopVisible == 1) {
					buildings[i].shopVisible = true;
				} else {
					buildings[i].shopVisible = false;
				}

				buildings[i].shopCategory = attributes.GetNamedItem("shopCategory").InnerText;
				buildings[i].shopSubCategory = attributes.GetNamedItem("shopSubCategory").InnerText;

				buildings[i].atlasName = attributes.GetNamedItem("Atlas").InnerText;
				buildings[i].shopAtlas = attributes.GetNamedItem("shopAtlas").InnerText;
				buildings[i].spriteName = attributes.GetNamedItem("Sprite").InnerText;
				buildings[i].priceType = int.Parse(attributes.GetNamedItem("PriceType").InnerText);
				buildings[i].priceGold = int.Parse(attributes.GetNamedItem("PriceGold").InnerText);
				buildings[i].priceStar = int.Parse(attributes.GetNamedItem("PriceStar").InnerText);
				buildings[i].instantBuildStar = int.Parse( attributes.GetNamedItem("InstantBuildStar").InnerText);
				buildings[i].limitBuildNum = int.Parse( attributes.GetNamedItem("LimitBuildNum").InnerText);
				buildings[i].tutorialBuildBonusExp = int.Parse( attributes.GetNamedItem("TutorialBuildBonusExp").InnerText);
				buildings[i].buildExp = int.Parse( attributes.GetNamedItem("BuildExp").InnerText);
				buildings[i].preUserLevel = int.Parse(attributes.GetNamedItem("PreUserLevel").InnerText);
				buildings[i].preBdNameEng = attributes.GetNamedItem("PreBdName").InnerText;
				buildings[i].preBdLevel = int.Parse(attributes.GetNamedItem("PreBdLevel").InnerText);
				// The footprint is built from the separate BaseSizeW and BaseSizeH attributes,
				// width as x and height as y.
				buildings[i].baseSize = new Vector2(float.Parse(attributes.GetNamedItem("BaseSizeW").InnerText),
				                                    float.Parse(attributes.GetNamedItem("BaseSizeH").InnerText));
				buildings[i].tutorialBuildTime = int.Parse(attributes.GetNamedItem("TutorialBuildTime").InnerText);
				buildings[i].buildTime = int.Parse(attributes.GetNamedItem("BuildTime").InnerText);
				buildings[i].upgradeTime = int.Parse(attributes.GetNamedItem("upgradeTime").InnerText);
				buildings[i].defaultDurablity = int.Parse(attributes.GetNamedItem("defaultDurablity").InnerText);
				buildings[i].upgradeMaxTimes = int.Parse( attributes.GetNamedItem("UpgradeMaxTimes").InnerText);
				buildings[i].rewardTime = int.Parse( attributes.GetNamedItem("RewardTime").InnerText);
				buildings[i].rewardInstantStar = int.Parse( attributes.GetNamedItem("rewardInstantStar").InnerText);
				buildings[i].rewardType = int.Parse( attributes.GetNamedItem("RewardType").InnerText);
				buildings[i].rewardGold = int.Parse( attributes.GetNamedItem("RewardGold").InnerText);
				buildings[i].rewardExp = int.Parse( attributes.GetNamedItem("RewardExp").InnerText);
				if(buildings[i].upgradeMaxTimes > 0) {
					buildings[i].upgradeGold = new int[buildings[i].upgradeMaxTimes];
					buildings[i].upgradeEffectReduceWorkTime = new int[buildings[i].upgradeMaxTimes];
					buildings[i].upgradeEffectIncreaseGold = new int[buildings[i].upgradeMaxTimes];
					buildings[i].upgradeEffectIncreaseExp = new int[buildings[i].upgradeMaxTimes];
					
					for(int j=0; j<buildings[i].upgradeMaxTimes; j++) {
						// Attribute numbers start at 1 while array indexes start at 0, hence j +
						// 1.
						buildings[i].upgradeGold[j] = int.Parse( attributes.GetNamedItem("UpgradeGold" + (j + 1)).InnerText);
						buildings[i].upgradeEffectReduceWorkTime[j] = int.Parse( attributes.GetNamedItem("UpgradeEffectReduceWorkTime" + (j + 1)).InnerText);
						buildings[i].upgradeEffectIncreaseGold[j] = int.Parse( attributes.GetNamedItem("UpgradeEffectIncreaseGold" + (j + 1)).InnerText);
						buildings[i].upgradeEffectIncreaseExp[j] = int.Parse( attributes.GetNamedItem("UpgradeEffectIncreaseExp" + (j + 1)).InnerText);
					}
				}
				buildings[i].explainText =attributes.GetNamedItem("ExplainText").InnerText;
			}
		} catch (NullReferenceException) {
			XmlManager.CloseXmlDoc ();
			return;
		}
		XmlManager.CloseXmlDoc ();
	}
	#endregion
	
	#region XML(Expand) LOAD
	/// <summary>
	/// Reads town expansion rows. PreBdName is parsed as an integer here, while the building table
	/// keeps its PreBdName as a string.
	/// </summary>
	private void LoadXmlExpands() {
		if (expands != null) {
			expands = null;
		}
		
		XmlManager.OpenXmlDoc ("TownExpands");
		try {
			XmlNodeList xmlData = XmlManager.GetXmlDoc().GetElementsByTagName ("Data");
			int nxmlData = xmlData.Count;
			if (nxmlData <= 0) {
				XmlManager.CloseXmlDoc ();
				return;
			}
			
			expands = new XmlData.XmlExpand [nxmlData];
			for (int i = 0; i < nxmlData; i++) {
				expands[i] = new XmlData.XmlExpand();
			}
			
			for (int i = 0; i < nxmlData; i++) {
				XmlNode node = xmlData.Item(i);
				XmlNamedNodeMap attributes = node.Attributes;
				
				expands[i].name = attributes.GetNamedItem("Name").InnerText;
				expands[i].atlasName = attributes.GetNamedItem("Atlas").InnerText;
				expands[i].spriteName = attributes.GetNamedItem("Sprite").InnerText;
				expands[i].priceType = int.Parse(attributes.GetNamedItem("PriceType").InnerText);
				expands[i].priceGold = int.Parse(attributes.GetNamedItem("PriceGold").InnerText);
				expands[i].priceStar = int.Parse(attributes.GetNamedItem("PriceStar").InnerText);
				expands[i].buildTime = int.Parse(attributes.GetNamedItem("BuildTime").InnerText);
				expands[i].buildExp = int.Parse(attributes.GetNamedItem("BuildExp").InnerText);
				expands[i].preUserLevel = int.Parse(attributes.GetNamedItem("PreUserLevel").InnerText);
				expands[i].preBdName = int.Parse(attributes.GetNamedItem("PreBdName").InnerText);
				expands[i].preBdLevel = int.Parse(attributes.GetNamedItem("PreBdLevel").InnerText);
				expands[i].text =attributes.GetNamedItem("Text").InnerText;
			}
		} catch (NullReferenceException) {
			XmlManager.CloseXmlDoc ();
			return;
		}
		XmlManager.CloseXmlDoc ();
	}
	#endregion
	#region XML(Msgs) LOAD, SET
	/// <summary>
	/// Fills msgs from Tag and Text pairs. The dictionary is created once and cleared on reload, so
	/// references held elsewhere stay valid. An empty document returns before the clear and keeps
	/// the previous entries.
	/// </summary>
	private void LoadXmlMsgs() {		
		XmlManager.OpenXmlDoc ("StringMsg");
		try {
			XmlNodeList xmlData = XmlManager.GetXmlDoc().GetElementsByTagName ("Data");
			int nxmlData = xmlData.Count;
			if (nxmlData <= 0) {
				XmlManager.CloseXmlDoc ();
				return;
			}
			
			if(msgs == null) {
				msgs = new Dictionary<string, string>();
			} else {
				msgs.Clear();
			}
			
			for (int i = 0; i < nxmlData; i++) {
				XmlNode node = xmlData.Item(i);
				XmlNamedNodeMap attributes = node.Attributes;
				
				msgs.Add(attributes.GetNamedItem("Tag").InnerText, attributes.GetNamedItem("Text").InnerText);

			}
		} catch (NullReferenceException) {
			XmlManager.CloseXmlDoc ();
			return;
		}
		XmlManager.CloseXmlDoc ();
	}
	#endregion

	#region XML(TextLang) LOAD,SET
	/// <summary>
	/// Same Tag-to-Text load as LoadXmlMsgs, into textLang from TextLang.
	/// </summary>
	private void LoadXmlTextLang() {
		XmlManager.OpenXmlDoc ("TextLang");
		try {
			XmlNodeList xmlData = XmlManager.GetXmlDoc().GetElementsByTagName ("Data");
			int nxmlData = xmlData.Count;
			if (nxmlData <= 0) {
				XmlManager.CloseXmlDoc ();
				return;
			}
			
			if(textLang == null) {
				textLang = new Dictionary<string, string>();
			} else {
				textLang.Clear();
			}
			
			for (int i = 0; i < nxmlData; i++) {
				XmlNode node = xmlData.Item(i);
				XmlNamedNodeMap attributes = node.Attributes;
				
				textLang.Add(attributes.GetNamedItem("Tag").InnerText, attributes.GetNamedItem("Text").InnerText);
				
			}
		} catch (NullReferenceException) {
			XmlManager.CloseXmlDoc ();
			return;
		}
		XmlManager.CloseXmlDoc ();
	}
	#endregion


	
	#region XML(StringText) LOAD, SET
	/// <summary>
	/// Same Tag-to-Text load, into stringText from StringText.
	/// </summary>
	private void LoadXmlStringText() {		
		XmlManager.OpenXmlDoc ("StringText");
		try {
			XmlNodeList xmlData = XmlManager.GetXmlDoc().GetElementsByTagName ("Data");
			int nxmlData = xmlData.Count;
			if (nxmlData <= 0) {
				XmlManager.CloseXmlDoc ();
				return;
			}
			
			if(stringText == null) {
				stringText = new Dictionary<string, string>();
			} else {
				stringText.Clear();
			}
			
			for (int i = 0; i < nxmlData; i++) {
				XmlNode node = xmlData.Item(i);
				XmlNamedNodeMap attributes = node.Attributes;
				
				stringText.Add(attributes.GetNamedItem("Tag").InnerText, attributes.GetNamedItem("Text").InnerText);
				
			}
		} catch (NullReferenceException) {
			XmlManager.CloseXmlDoc ();
			return;
		}
		XmlManager.CloseXmlDoc ();
	}
	#endregion
	
	#region XML(StringNetLog) LOAD, SET
	/// <summary>
	/// Same Tag-to-Text load, into netLog from StringNetLog.
	/// </summary>
	private void LoadXmlStringNetLog() {		
		XmlManager.OpenXmlDoc ("StringNetLog");
		try {
			XmlNodeList xmlData = XmlManager.GetXmlDoc().GetElementsByTagName ("Data");
			int nxmlData = xmlData.Count;
			if (nxmlData <= 0) {
				XmlManager.CloseXmlDoc ();
				return;
			}
			
			if(netLog == null) {
				netLog = new Dictionary<string, string>();
			} else {
				netLog.Clear();
			}
			
			for (int i = 0; i < nxmlData; i++) {
				XmlNode node = xmlData.Item(i);
				XmlNamedNodeMap attributes = node.Attributes;
				
				netLog.Add(attributes.GetNamedItem("Tag").InnerText, attributes.GetNamedItem("Text").InnerText);
				
			}
		} catch (NullReferenceException) {
			XmlManager.CloseXmlDoc ();
			return;
		}
		XmlManager.CloseXmlDoc ();
	}
	#endregion
	
	#region XML(ProductCrops) LOAD
	/// <summary>
	/// Reads crop products. Each row holds an index and name, the referenced building type, English
	/// name and level, a BdProductType cast from an integer, buy and sell gold prices, experience,
	/// production and harvest times, durability reduction, harvest period and explanation text. The
	/// wood, stock and stone loaders below read the same attributes from their own documents.
	/// </summary>
	private void LoadXmlProductCrops() {
		if (crops != null) {
			crops = null;
		}
		
		XmlManager.OpenXmlDoc ("ProductCrop");
		try {
			XmlNodeList xmlData = XmlManager.GetXmlDoc().GetElementsByTagName ("Data");
			int nxmlData = xmlData.Count;
			if (nxmlData <= 0) {
				XmlManager.CloseXmlDoc ();
				return;
			}
			
			crops = new XmlData.XmlProduct [nxmlData];
			for (int i = 0; i < nxmlData; i++) {
				crops[i] = new XmlData.XmlProduct();
			}
			
			for (int i = 0; i < nxmlData; i++) {
				XmlNode node = xmlData.Item(i);
				XmlNamedNodeMap attributes = node.Attributes;
				
				crops[i].index = int.Parse(attributes.GetNamedItem("Index").InnerText);
				crops[i].name = attributes.GetNamedItem("Name").InnerText;
				crops[i].refBdType = attributes.GetNamedItem("RefBdType").InnerText;
				crops[i].refBdNameEng = attributes.GetNamedItem("RefBdName").InnerText;
				crops[i].refBdLevel = int.Parse(attributes.GetNamedItem("RefBdLevel").InnerText);
				crops[i].type = (BdProductType)int.Parse(attributes.GetNamedItem("Type").InnerText);
				crops[i].atlasName = attributes.GetNamedItem("Atlas").InnerText;
				crops[i].spriteName = attributes.GetNamedItem("Sprite").InnerText;
				crops[i].buyPriceGold = int.Parse(attributes.GetNamedItem("BuyPriceGold").InnerText);
				crops[i].sellPriceGold = int.Parse(attributes.GetNamedItem("SellPriceGold").InnerText);
				crops[i].productExp = int.Parse(attributes.GetNamedItem("ProductExp").InnerText);
				crops[i].productTime = int.Parse(attributes.GetNamedItem("ProductTime").InnerText);
				crops[i].harvestTime = int.Parse(attributes.GetNamedItem("HarvestTime").InnerText);
				crops[i].durablityReduce = int.Parse( attributes.GetNamedItem("durablityReduce").InnerText);
				crops[i].harvestPeriod = int.Parse( attributes.GetNamedItem("harvestPeriod").InnerText);
				crops[i].explainText =attributes.GetNamedItem("ExplainText").InnerText;
			}
		} catch (NullReferenceException) {
			XmlManager.CloseXmlDoc ();
			return;
		}
		XmlManager.CloseXmlDoc ();
	}
	#endregion
	#region XML(ProductWoods) LOAD
	/// <summary>
	/// Same product layout, read from ProductWood into woods.
	/// </summary>
	private void LoadXmlProductWoods() {
		if (woods != null) {
			woods = null;
		}
		
		XmlManager.OpenXmlDoc ("ProductWood");
		try {
			XmlNodeList xmlData = XmlManager.GetXmlDoc().GetElementsByTagName ("Data");
			int nxmlData = xmlData.Count;
			if (nxmlData <= 0) {
				XmlManager.CloseXmlDoc ();
				return;
			}
			
			woods = new XmlData.XmlProduct [nxmlData];
			for (int i = 0; i < nxmlData; i++) {
				woods[i] = new XmlData.XmlProduct();
			}
			
			for (int i = 0; i < nxmlData; i++) {
				XmlNode node = xmlData.Item(i);
				XmlNamedNodeMap attributes = node.Attributes;
				
				woods[i].index = int.Parse(attributes.GetNamedItem("Index").InnerText);
				woods[i].name = attributes.GetNamedItem("Name").InnerText;
				woods[i].refBdType = attributes.GetNamedItem("RefBdType").InnerText;
				woods[i].refBdNameEng = attributes.GetNamedItem("RefBdName").InnerText;
				woods[i].refBdLevel = int.Parse(attributes.GetNamedItem("RefBdLevel").InnerText);
				woods[i].type = (BdProductType)int.Parse(attributes.GetNamedItem("Type").InnerText);
				woods[i].atlasName = attributes.GetNamedItem("Atlas").InnerText;
				woods[i].spriteName = attributes.GetNamedItem("Sprite").InnerText;
				woods[i].buyPriceGold = int.Parse(attributes.GetNamedItem("BuyPriceGold").InnerText);
				woods[i].sellPriceGold = int.Parse(attributes.GetNamedItem("SellPriceGold").InnerText);
				woods[i].productExp = int.Parse(attributes.GetNamedItem("ProductExp").InnerText);
				woods[i].productTime = int.Parse(attributes.GetNamedItem("ProductTime").InnerText);
				woods[i].harvestTime = int.Parse(attributes.GetNamedItem("HarvestTime").InnerText);
				woods[i].durablityReduce = int.Parse( attributes.GetNamedItem("durablityReduce").InnerText);
				woods[i].harvestPeriod = int.Parse( attributes.GetNamedItem("harvestPeriod").InnerText);
				woods[i].explainText =attributes.GetNamedItem("ExplainText").InnerText;
			}
		} catch (NullReferenceException) {
			XmlManager.CloseXmlDoc ();
			return;
		}
		XmlManager.CloseXmlDoc ();
	}
	#endregion
	#region XML(ProductStocks) LOAD
	/// <summary>
	/// Same product layout, read from ProductStock into stocks.
	/// </summary>
	private void LoadXmlProductStocks() {
		if (stocks != null) {
			stocks = null;
		}
		
		XmlManager.OpenXmlDoc ("ProductStock");
		try {
			XmlNodeList xmlData = XmlManager.GetXmlDoc().GetElementsByTagName ("Data");
			int nxmlData = xmlData.Count;
			if (nxmlData <= 0) {
				XmlManager.CloseXmlDoc ();
				return;
			}
			
			stocks = new XmlData.XmlProduct [nxmlData];
			for (int i = 0; i < nxmlData; i++) {
				stocks[i] = new XmlData.XmlProduct();
			}
			
			for (int i = 0; i < nxmlData; i++) {
				XmlNode node = xmlData.Item(i);
				XmlNamedNodeMap attributes = node.Attributes;
				
				stocks[i].index = int.Parse(attributes.GetNamedItem("Index").InnerText);
				stocks[i].name = attributes.GetNamedItem("Name").InnerText;
				stocks[i].refBdType = attributes.GetNamedItem("RefBdType").InnerText;
				stocks[i].refBdNameEng = attributes.GetNamedItem("RefBdName").InnerText;
				stocks[i].refBdLevel = int.Parse(attributes.GetNamedItem("RefBdLevel").InnerText);
				stocks[i].type = (BdProductType)int.Parse(attributes.GetNamedItem("Type").InnerText);
				stocks[i].atlasName = attributes.GetNamedItem("Atlas").InnerText;
				stocks[i].spriteName = attributes.GetNamedItem("Sprite").InnerText;
				stocks[i].buyPriceGold = int.Parse(attributes.GetNamedItem("BuyPriceGold").InnerText);
				stocks[i].sellPriceGold = int.Parse(attributes.GetNamedItem("SellPriceGold").InnerText);
				stocks[i].productExp = int.Parse(attributes.GetNamedItem("ProductExp").InnerText);
				stocks[i].productTime = int.Parse(attributes.GetNamedItem("ProductTime").InnerText);
				stocks[i].harvestTime = int.Parse(attributes.GetNamedItem("HarvestTime").InnerText);
				stocks[i].durablityReduce = int.Parse( attributes.GetNamedItem("durablityReduce").InnerText);
				stocks[i].harvestPeriod = int.Parse( attributes.GetNamedItem("harvestPeriod").InnerText);
				stocks[i].explainText =attributes.GetNamedItem("ExplainText").InnerText;
			}
		} catch (NullReferenceException) {
			XmlManager.CloseXmlDoc ();
			return;
		}
		XmlManager.CloseXmlDoc ();
	}
	#endregion
	#region XML(ProductStones) LOAD
	/// <summary>
	/// Same product layout, read from ProductStone into stones.
	/// </summary>
	private void LoadXmlProductStones() {
		if (stones != null) {
			stones = null;
		}
		
		XmlManager.OpenXmlDoc ("ProductStone");
		try {
			XmlNodeList xmlData = XmlManager.GetXmlDoc().GetElementsByTagName ("Data");
			int nxmlData = xmlData.Count;
			if (nxmlData <= 0) {
				XmlManager.CloseXmlDoc ();
				return;
			}
			
			stones = new XmlData.XmlProduct [nxmlData];
			for (int i = 0; i < nxmlData; i++) {
				stones[i] = new XmlData.XmlProduct();
			}
			
			for (int i = 0; i < nxmlData; i++) {
				XmlNode node = xmlData.Item(i);
				XmlNamedNodeMap attributes = node.Attributes;
				
				stones[i].index = int.Parse(attributes.GetNamedItem("Index").InnerText);
				stones[i].name = attributes.GetNamedItem("Name").InnerText;
				stones[i].refBdType = attributes.GetNamedItem("RefBdType").InnerText;
				stones[i].refBdNameEng = attributes.GetNamedItem("RefBdName").InnerText;
				stones[i].refBdLevel = int.Parse(attributes.GetNamedItem("RefBdLevel").InnerText);
				stones[i].type = (BdProductType)int.Parse(attributes.GetNamedItem("Type").InnerText);
				stones[i].atlasName = attributes.GetNamedItem("Atlas").InnerText;
				stones[i].spriteName = attributes.GetNamedItem("Sprite").InnerText;
				stones[i].buyPriceGold = int.Parse(attributes.GetNamedItem("BuyPriceGold").InnerText);
				stones[i].sellPriceGold = int.Parse(attributes.GetNamedItem("SellPriceGold").InnerText);
				stones[i].productExp = int.Parse(attributes.GetNamedItem("ProductExp").InnerText);
				stones[i].productTime = int.Parse(attributes.GetNamedItem("ProductTime").InnerText);
				stones[i].harvestTime = int.Parse(attributes.GetNamedItem("HarvestTime").InnerText);
				stones[i].durablityReduce = int.Parse( attributes.GetNamedItem("durablityReduce").InnerText);
				stones[i].harvestPeriod = int.Parse( attributes.GetNamedItem("harvestPeriod").InnerText);
				stones[i].explainText =attributes.GetNamedItem("ExplainText").InnerText;
			}
		} catch (NullReferenceException) {
			XmlManager.CloseXmlDoc ();
			return;
		}
		XmlManager.CloseXmlDoc ();
	}
	#endregion
	#region XML(ProductSkillLevelInfo) LOAD
	/// <summary>
	/// Each row has exactly five levels. Attributes numbered 1-5 go to indexes 0-4, so needExp[0]
	/// comes from needExp1, and a document row without all twenty numbered attributes stops the
	/// load.
	/// </summary>
	private void LoadXmlProductSkillLevelInfo() {
		if (productSkillLevelInfo != null) {
			productSkillLevelInfo = null;
		}
		
		XmlManager.OpenXmlDoc ("ProductSkillLevelInfo");
		try {
			XmlNodeList xmlData = XmlManager.GetXmlDoc().GetElementsByTagName ("Data");
			int nxmlData = xmlData.Count;
			if (nxmlData <= 0) {
				XmlManager.CloseXmlDoc ();
				return;
			}
			
			productSkillLevelInfo = new XmlData.XmlProductSkillLevelInfo [nxmlData];
			for (int i = 0; i < nxmlData; i++) {
				productSkillLevelInfo[i] = new XmlData.XmlProductSkillLevelInfo();
			}
			
			for (int i = 0; i < nxmlData; i++) {
				XmlNode node = xmlData.Item(i);
				XmlNamedNodeMap attributes = node.Attributes;
				
				productSkillLevelInfo[i].no = int.Parse(attributes.GetNamedItem("no").InnerText);
				
				productSkillLevelInfo[i].needExp = new int[5];
				productSkillLevelInfo[i].addGold = new int[5];
				productSkillLevelInfo[i].rewardGold = new int[5];
				productSkillLevelInfo[i].rewardStar = new int[5];
				
				productSkillLevelInfo[i].needExp[0] = int.Parse(attributes.GetNamedItem("needExp1").InnerText);
				productSkillLevelInfo[i].needExp[1] = int.Parse(attributes.GetNamedItem("needExp2").InnerText);
				productSkillLevelInfo[i].needExp[2] = int.Parse(attributes.GetNamedItem("needExp3").InnerText);
				productSkillLevelInfo[i].needExp[3] = int.Parse(attributes.GetNamedItem("needExp4").InnerText);
				productSkillLevelInfo[i].needExp[4] = int.Parse(attributes.GetNamedItem("needExp5").InnerText);
				
				productSkillLevelInfo[i].addGold[0] = int.Parse(attributes.GetNamedItem("addGold1").InnerText);
				productSkillLevelInfo[i].addGold[1] = int.Parse(attributes.GetNamedItem("addGold2").InnerText);
				productSkillLevelInfo[i].addGold[2] = int.Parse(attributes.GetNamedItem("addGold3").InnerText);
				productSkillLevelInfo[i].addGold[3] = int.Parse(attributes.GetNamedItem("addGold4").InnerText);
				productSkillLevelInfo[i].addGold[4] = int.Parse(attributes.GetNamedItem("addGold5").InnerText);
				
				productSkillLevelInfo[i].rewardGold[0] = int.Parse(attributes.GetNamedItem("rewardGold1").InnerText);
				productSkillLevelInfo[i].rewardGold[1] = int.Parse(attributes.GetNamedItem("rewardGold2").InnerText);
				productSkillLevelInfo[i].rewardGold[2] = int.Parse(attributes.GetNamedItem("rewardGold3").InnerText);
				productSkillLevelInfo[i].rewardGold[3] = int.Parse(attributes.GetNamedItem("rewardGold4").InnerText);
				productSkillLevelInfo[i].rewardGold[4] = int.Parse(attributes.GetNamedItem("rewardGold5").InnerText);
				
				productSkillLevelInfo[i].rewardStar[0] = int.Parse(attributes.GetNamedItem("rewardStar1").InnerText);
				productSkillLevelInfo[i].rewardStar[1] = int.Parse(attributes.GetNamedItem("rewardStar2").InnerText);
				productSkillLevelInfo[i].rewardStar[2] = int.Parse(attributes.GetNamedItem("rewardStar3").InnerText);
				productSkillLevelInfo[i].rewardStar[3] = int.Parse(attributes.GetNamedItem("rewardStar4").InnerText);
				productSkillLevelInfo[i].rewardStar[4] = int.Parse(attributes.GetNamedItem("rewardStar5").InnerText);
			}
		} catch (NullReferenceException) {
			XmlManager.CloseXmlDoc ();
			return;
		}
		XmlManager.CloseXmlDoc ();
	}
	#endregion



	#region XML(MapBundleCode) LOAD,SET
	/// <summary>
	/// Reads battle map asset rows: an integer id with its bundle pack and map, object and mass
	/// paths.
	/// </summary>
	private void LoadXmlMapBundleCode() {
		if (btlmapBundleCode != null) {
			btlmapBundleCode = null;
		}
		
		XmlManager.OpenXmlDoc ("BattleMapBundleCode");
		try {
			XmlNodeList xmlData = XmlManager.GetXmlDoc().GetElementsByTagName ("Data");
			int nxmlData = xmlData.Count;
			if (nxmlData <= 0) {
				XmlManager.CloseXmlDoc ();
				return;
			}
			
			btlmapBundleCode = new XmlData.XmlMapBundleCode [nxmlData];
			for (int i = 0; i < nxmlData; i++) {
				btlmapBundleCode[i] = new XmlData.XmlMapBundleCode();
			}
			
			for (int i = 0; i < nxmlData; i++) {
				XmlNode node = xmlData.Item(i);
				XmlNamedNodeMap attributes = node.Attributes;
				btlmapBundleCode[i].id = int.Parse( attributes.GetNamedItem("Id").InnerText);
				btlmapBundleCode[i].bundlePack = attributes.GetNamedItem("BundlePack").InnerText;
				btlmapBundleCode[i].mapPath = attributes.GetNamedItem("MapPath").InnerText;
				btlmapBundleCode[i].objPath = attributes.GetNamedItem("ObjPath").InnerText;
				btlmapBundleCode[i].massPath = attributes.GetNamedItem("MassPath").InnerText;
			}
		} catch (NullReferenceException) {
			XmlManager.CloseXmlDoc ();
			return;
		}
		XmlManager.CloseXmlDoc ();
	}
	#endregion

	#region XML(Dungeon_Info)
	/// <summary>
	/// GetDungeonInfo reads this array by position, so the document rows must be ordered by
	/// chapter, then stage, then difficulty, with 40 rows per chapter.
	/// </summary>
	private void LoadXmlDungeonInfo() {
		if (dungeonInfo != null) {
			dungeonInfo = null;
		}
		
		XmlManager.OpenXmlDoc ("Dungeon_Info");
		try {
			XmlNodeList xmlData = XmlManager.GetXmlDoc().GetElementsByTagName ("Data");
			int nxmlData = xmlData.Count;
			if (nxmlData <= 0) {
				XmlManager.CloseXmlDoc ();
				return;
			}
			
			dungeonInfo = new XmlData.XmlDungeonInfo [nxmlData];
			for (int i = 0; i < nxmlData; i++) {
				dungeonInfo[i] = new XmlData.XmlDungeonInfo();
			}
			
			for (int i = 0; i < nxmlData; i++) {
				XmlNode node = xmlData.Item(i);
				XmlNamedNodeMap attributes = node.Attributes;
				
				dungeonInfo[i].chapter = int.Parse(attributes.GetNamedItem("Chapter").InnerText);
				dungeonInfo[i].stage = int.Parse(attributes.GetNamedItem("Stage").InnerText);
				dungeonInfo[i].difficult = int.Parse(attributes.GetNamedItem("Difficult").InnerText);
				dungeonInfo[i].priceType = int.Parse(attributes.GetNamedItem("PriceType").InnerText);
				dungeonInfo[i].priceGold = int.Parse(attributes.GetNamedItem("PriceGold").InnerText);
				dungeonInfo[i].priceStar = int.Parse(attributes.GetNamedItem("PriceStar").InnerText);
				dungeonInfo[i].preDungeonLevel = int.Parse(attributes.GetNamedItem("PreDungeonLevel").InnerText);
				dungeonInfo[i].minLevel = int.Parse(attributes.GetNamedItem("MinLevel").InnerText);
				dungeonInfo[i].maxLevel = int.Parse(attributes.GetNamedItem("MaxLevel").InnerText);
				dungeonInfo[i].wave = int.Parse(attributes.GetNamedItem("Wave").InnerText);
				dungeonInfo[i].resetTime = int.Parse(attributes.GetNamedItem("ResetTime").InnerText);
				dungeonInfo[i].textMonster =attributes.GetNamedItem("TextMonster").InnerText;
				dungeonInfo[i].textExplain =attributes.GetNamedItem("TextExplain").InnerText;
			}
		} catch (NullReferenceException) {
			XmlManager.CloseXmlDoc ();
			return;
		}
		XmlManager.CloseXmlDoc ();
	}
	#endregion

	#region XML(DungeonGen)
	/// <summary>
	/// Loads spawn rows for one chapter, replacing any chapter loaded before. The document name is
	/// a fixed prefix ending in 0 followed by the chapter number: chapter 3 opens DundeonGen03 and
	/// chapter 12 opens DundeonGen012.
	/// </summary>
	public void LoadXmlDungeonWave(int chapter) {
		if (dungeonGen != null) {
			dungeonGen = null;
		}
		
		string xmlName = "DundeonGen0" + chapter;
		XmlManager.OpenXmlDoc (xmlName);
		try {
			XmlNodeList xmlData = XmlManager.GetXmlDoc().GetElementsByTagName ("Data");
			int nxmlData = xmlData.Count;
			if (nxmlData <= 0) {
				XmlManager.CloseXmlDoc ();
				return;
			}
			
			dungeonGen = new XmlData.XmlDungeonGen [nxmlData];
			for (int i = 0; i < nxmlData; i++) {
				dungeonGen[i] = new XmlData.XmlDungeonGen();
			}
			
			for (int i = 0; i < nxmlData; i++) {
				XmlNode node = xmlData.Item(i);
				XmlNamedNodeMap attributes = node.Attributes;
				
				dungeonGen[i].chapter = int.Parse(attributes.GetNamedItem("Chapter").InnerText);
				dungeonGen[i].stage = int.Parse(attributes.GetNamedItem("Stage").InnerText);
				dungeonGen[i].difficult = int.Parse(attributes.GetNamedItem("Difficult").InnerText);
				dungeonGen[i].genPosition = int.Parse(attributes.GetNamedItem("GenPosition").InnerText);
				dungeonGen[i].objectEA = int.Parse(attributes.GetNamedItem("ObjectEA").InnerText);
				dungeonGen[i].groupMin = int.Parse(attributes.GetNamedItem("GroupMin").InnerText);
				dungeonGen[i].groupMax = int.Parse(attributes.GetNamedItem("GroupMax").InnerText);
				dungeonGen[i].order = int.Parse(attributes.GetNamedItem("Order").InnerText);
				dungeonGen[i].charType = int.Parse(attributes.GetNamedItem("CharType").InnerText);
				dungeonGen[i].charId = int.Parse(attributes.GetNamedItem("CharId").InnerText);
				dungeonGen[i].charName =attributes.GetNamedItem("CharName").InnerText;
				dungeonGen[i].genLevel = int.Parse(attributes.GetNamedItem("Level").InnerText);
				dungeonGen[i].genEA = int.Parse(attributes.GetNamedItem("Ea").InnerText);
				// A Boss value of 1 marks a boss spawn. Any other number means a regular spawn.
				if(int.Parse(attributes.GetNamedItem("Boss").InnerText) == 1) {
					dungeonGen[i].isBoss = true;
				} else {
					dungeonGen[i].isBoss = false;
				}
			}
		} catch (NullReferenceException) {
			XmlManager.CloseXmlDoc ();
			return;
		}
		XmlManager.CloseXmlDoc ();
	}
	#endregion

	#region XML(DungeonAccount)
	/// <summary>
	/// Loads scoring rows for one chapter from the DundeonAccount0 prefix plus the chapter number,
	/// replacing the previous chapter's rows. The two time base values are floats, and the
	/// penalties, combo, kill, clear bonus, ScoreS and ScoreGap values are integers.
	/// </summary>
	public void LoadXmlDungeonAccount(int chapter) {
		if (dungeonAccount != null) {
			dungeonAccount = null;
		}
		
		string xmlName = "DundeonAccount0" + chapter;
		XmlManager.OpenXmlDoc (xmlName);
		try {
			XmlNodeList xmlData = XmlManager.GetXmlDoc().GetElementsByTagName ("Data");
			int nxmlData = xmlData.Count;
			if (nxmlData <= 0) {
				XmlManager.CloseXmlDoc ();
				return;
			}
			
			dungeonAccount = new XmlData.XmlDungeonAccount[nxmlData];
			for (int i = 0; i < nxmlData; i++) {
				dungeonAccount[i] = new XmlData.XmlDungeonAccount();
			}
			
			for (int i = 0; i < nxmlData; i++) {
				XmlNode node = xmlData.Item(i);
				XmlNamedNodeMap attributes = node.Attributes;
				
				dungeonAccount[i].chapter = int.Parse(attributes.GetNamedItem("Chapter").InnerText);
				dungeonAccount[i].stage = int.Parse(attributes.GetNamedItem("Stage").InnerText);
				dungeonAccount[i].difficult = int.Parse(attributes.GetNamedItem("Difficult").InnerText);
				dungeonAccount[i].timeBase = float.Parse(attributes.GetNamedItem("TimeBase").InnerText);
				dungeonAccount[i].timeBaseGap = float.Parse(attributes.GetNamedItem("TimeBaseGap").InnerText);
				dungeonAccount[i].timePenalty = int.Parse(attributes.GetNamedItem("TimePenalty").InnerText);
				dungeonAccount[i].comboVal1 = int.Parse(attributes.GetNamedItem("ComboVal1").InnerText);
				dungeonAccount[i].killVal1 = int.Parse(attributes.GetNamedItem("KillVal1").InnerText);
				dungeonAccount[i].hitPenalty = int.Parse(attributes.GetNamedItem("HitPenalty").InnerText);
				dungeonAccount[i].clearBonus = int.Parse(attributes.GetNamedItem("ClearBonus").InnerText);
				dungeonAccount[i].scoreS = int.Parse(attributes.GetNamedItem("ScoreS").InnerText);
				dungeonAccount[i].scoreGap = int.Parse(attributes.GetNamedItem("ScoreGap").InnerText);
			}
		} catch (NullReferenceException) {
			XmlManager.CloseXmlDoc ();
			return;
		}
		XmlManager.CloseXmlDoc ();
	}
	#endregion

	#region XML(DungeonItemDrop) LOAD
	/// <summary>
	/// Loads drop rows for one chapter from the DundeonItemDrop0 prefix plus the chapter number.
	/// Each row gives a grade, three float rates, and integer level and gold ranges.
	/// </summary>
	public void LoadXmlDungeonItemDrop(int chapter) {
		if (dungeonItemDrop != null) {
			dungeonItemDrop = null;
		}

		string xmlName = "DundeonItemDrop0" + chapter;
		XmlManager.OpenXmlDoc (xmlName);
		try {
			XmlNodeList xmlData = XmlManager.GetXmlDoc().GetElementsByTagName ("Data");
			int nxmlData = xmlData.Count;
			if (nxmlData <= 0) {
				XmlManager.CloseXmlDoc ();
				return;
			}
			
			dungeonItemDrop = new XmlData.XmlDungeonItemDrop[nxmlData];
			for (int i = 0; i < nxmlData; i++) {
				dungeonItemDrop[i] = new XmlData.XmlDungeonItemDrop();
			}
			
			for (int i = 0; i < nxmlData; i++) {
				XmlNode node = xmlData.Item(i);
				XmlNamedNodeMap attributes = node.Attributes;
				
				dungeonItemDrop[i].chapter = int.Parse(attributes.GetNamedItem("Chapter").InnerText);
				dungeonItemDrop[i].stage = int.Parse(attributes.GetNamedItem("Stage").InnerText);
				dungeonItemDrop[i].difficult = int.Parse(attributes.GetNamedItem("Difficult").InnerText);
				dungeonItemDrop[i].grade =attributes.GetNamedItem("Grade").InnerText;
				dungeonItemDrop[i].rateNormal = float.Parse(attributes.GetNamedItem("RateNormal").InnerText);
				dungeonItemDrop[i].rateMagic = float.Parse(attributes.GetNamedItem("RateMagic").InnerText);
				dungeonItemDrop[i].rateRare = float.Parse(attributes.GetNamedItem("RateRare").InnerText);
				dungeonItemDrop[i].minLevel = int.Parse(attributes.GetNamedItem("MinLevel").InnerText);
				dungeonItemDrop[i].maxLevel = int.Parse(attributes.GetNamedItem("MaxLevel").InnerText);
				dungeonItemDrop[i].minGold = int.Parse(attributes.GetNamedItem("MinGold").InnerText);
				dungeonItemDrop[i].maxGold = int.Parse(attributes.GetNamedItem("MaxGold").InnerText);
			}
		} catch (NullReferenceException) {
			XmlManager.CloseXmlDoc ();
			return;
		}
		XmlManager.CloseXmlDoc ();
	}
	#endregion

	#region XML(TrapGen)
	/// <summary>
	/// Loads trap settings for one chapter from the TrapGen0 prefix plus the chapter number,
	/// replacing the previous chapter's rows.
	/// </summary>
	public void LoadXmlTrap(int chapter) {
		if (trapGen != null) {
			trapGen = null;
		}
		
		string xmlName = "TrapGen0" + chapter;
		XmlManager.OpenXmlDoc (xmlName);
		try {
			XmlNodeList xmlData = XmlManager.GetXmlDoc().GetElementsByTagName ("Data");
			int nxmlData = xmlData.Count;
			if (nxmlData <= 0) {
				XmlManager.CloseXmlDoc ();
				return;
			}
			
			trapGen = new XmlData.XmlTrapGen[nxmlData];
			for (int i = 0; i < nxmlData; i++) {
				trapGen[i] = new XmlData.XmlTrapGen();
			}
			
			for (int i = 0; i < nxmlData; i++) {
				XmlNode node = xmlData.Item(i);
				XmlNamedNodeMap attributes = node.Attributes;
				
				trapGen[i].chapter = int.Parse(attributes.GetNamedItem("Chapter").InnerText);
				trapGen[i].stage = int.Parse(attributes.GetNamedItem("Stage").InnerText);
				// Each of the six trap flags is true only when its attribute is exactly 1.
				if(int.Parse(attributes.GetNamedItem("Rock").InnerText) == 1) {
					trapGen[i].isRock = true;
				} else {
					trapGen[i].isRock = false;
				}
				if(int.Parse(attributes.GetNamedItem("Wood").InnerText) == 1) {
					trapGen[i].isWood = true;
				} else {
					trapGen[i].isWood = false;
				}
				if(int.Parse(attributes.GetNamedItem("RockF").InnerText) == 1) {
					trapGen[i].isFallenRock = true;
				} else {
					trapGen[i].isFallenRock = false;
				}
				if(int.Parse(attributes.GetNamedItem("Fire").InnerText) == 1) {
					trapGen[i].isFire = true;
				} else {
					trapGen[i].isFire = false;
				}
				if(int.Parse(attributes.GetNamedItem("Spear").InnerText) == 1) {
					trapGen[i].isSpear = true;
				} else {
					trapGen[i].isSpear = false;
				}
				if(int.Parse(attributes.GetNamedItem("Swamp").InnerText) == 1) {
					trapGen[i].isSwamp = true;
				} else {
					trapGen[i].isSwamp = false;
				}
				trapGen[i].dmgRate = float.Parse(attributes.GetNamedItem("DmgRate").InnerText);
				trapGen[i].dotDmgRate = float.Parse(attributes.GetNamedItem("DotDmgRate").InnerText);
				trapGen[i].rockSpdRate = float.Parse(attributes.GetNamedItem("RockSpdRate").InnerText);
				trapGen[i].woodSpdRate = float.Parse(attributes.GetNamedItem("WoodSpdRate").InnerText);
				trapGen[i].patternMin = int.Parse(attributes.GetNamedItem("PatternMin").InnerText);
				trapGen[i].patternMax = int.Parse(attributes.GetNamedItem("PatternMax").InnerText);
				trapGen[i].singleMin = int.Parse(attributes.GetNamedItem("SingleMin").InnerText);
				trapGen[i].singleMax = int.Parse(attributes.GetNamedItem("SingleMax").InnerText);
				trapGen[i].fallenRockMin = int.Parse(attributes.GetNamedItem("RockFMin").InnerText);
				trapGen[i].fallenRockMax = int.Parse(attributes.GetNamedItem("RockFMax").InnerText);
				trapGen[i].fireMin = int.Parse(attributes.GetNamedItem("FireMin").InnerText);
				trapGen[i].fireMax = int.Parse(attributes.GetNamedItem("FireMax").InnerText);
			}
		} catch (NullReferenceException) {
			XmlManager.CloseXmlDoc ();
			return;
		}
		XmlManager.CloseXmlDoc ();
	}
	#endregion

	#region XML(TrapRockPattern) LOAD,SET
	/// <summary>
	/// Reads rock patterns: an id and three integer rock values per row.
	/// </summary>
	private void LoadXmlTrapRockPattern() {
		if (trapRockPattern != null) {
			trapRockPattern = null;
		}
		
		XmlManager.OpenXmlDoc ("TrapRockPattern");
		try {
			XmlNodeList xmlData = XmlManager.GetXmlDoc().GetElementsByTagName ("Data");
			int nxmlData = xmlData.Count;
			if (nxmlData <= 0) {
				XmlManager.CloseXmlDoc ();
				return;
			}
			
			trapRockPattern = new XmlData.XmlTrapRockPattern [nxmlData];
			for (int i = 0; i < nxmlData; i++) {
				trapRockPattern[i] = new XmlData.XmlTrapRockPattern();
			}
			
			for (int i = 0; i < nxmlData; i++) {
				XmlNode node = xmlData.Item(i);
				XmlNamedNodeMap attributes = node.Attributes;
				trapRockPattern[i].id = int.Parse( attributes.GetNamedItem("Id").InnerText);
				trapRockPattern[i].rock0 = int.Parse( attributes.GetNamedItem("Rock0").InnerText);
				trapRockPattern[i].rock1 = int.Parse( attributes.GetNamedItem("Rock1").InnerText);
				trapRockPattern[i].rock2 = int.Parse( attributes.GetNamedItem("Rock2").InnerText);
			}
		} catch (NullReferenceException) {
			XmlManager.CloseXmlDoc ();
			return;
		}
		XmlManager.CloseXmlDoc ();
	}
	#endregion

	#region XML(EftBundleCode)
	#region XML(EftBundleCodeEffect)
	/// <summary>
	/// The four bundle code loaders read the same Id, BundlePack, PrefabPath and StrCode
	/// attributes, each from its own document into its own array.
	/// </summary>
	private void LoadXmlEftBundleCodes() {
		if (eftBundleCodes != null) {
			eftBundleCodes = null;
		}
		
		XmlManager.OpenXmlDoc ("EftBundleCodeEffect");
		try {
			XmlNodeList xmlData = XmlManager.GetXmlDoc().GetElementsByTagName ("Data");
			int nxmlData = xmlData.Count;
			if (nxmlData <= 0) {
				XmlManager.CloseXmlDoc ();
				return;
			}
			
			eftBundleCodes = new XmlData.XmlEftBundleCode [nxmlData];
			for (int i = 0; i < nxmlData; i++) {
				eftBundleCodes[i] = new XmlData.XmlEftBundleCode();
			}
			
			for (int i = 0; i < nxmlData; i++) {
				XmlNode node = xmlData.Item(i);
				XmlNamedNodeMap attributes = node.Attributes;
				eftBundleCodes[i].id = int.Parse( attributes.GetNamedItem("Id").InnerText);
				eftBundleCodes[i].bundlePack = attributes.GetNamedItem("BundlePack").InnerText;
				eftBundleCodes[i].prefabPath = attributes.GetNamedItem("PrefabPath").InnerText;
				eftBundleCodes[i].strCode = attributes.GetNamedItem("StrCode").InnerText;
			}
		} catch (NullReferenceException) {
			XmlManager.CloseXmlDoc ();
			return;
		}
		XmlManager.CloseXmlDoc ();
	}
	#endregion
	#region XML(EftBundleCodeSubEft)
	/// <summary>
	/// Same bundle code layout, read from EftBundleCodeSubEft.
	/// </summary>
	private void LoadXmlSubEftBundleCodes() {
		if (subEftBundleCodes != null) {
			subEftBundleCodes = null;
		}
		
		XmlManager.OpenXmlDoc ("EftBundleCodeSubEft");
		try {
			XmlNodeList xmlData = XmlManager.GetXmlDoc().GetElementsByTagName ("Data");
			int nxmlData = xmlData.Count;
			if (nxmlData <= 0) {
				XmlManager.CloseXmlDoc ();
				return;
			}
			
			subEftBundleCodes = new XmlData.XmlEftBundleCode [nxmlData];
			for (int i = 0; i < nxmlData; i++) {
				subEftBundleCodes[i] = new XmlData.XmlEftBundleCode();
			}
			
			for (int i = 0; i < nxmlData; i++) {
				XmlNode node = xmlData.Item(i);
				XmlNamedNodeMap attributes = node.Attributes;
				subEftBundleCodes[i].id = int.Parse( attributes.GetNamedItem("Id").InnerText);
				subEftBundleCodes[i].bundlePack = attributes.GetNamedItem("BundlePack").InnerText;
				subEftBundleCodes[i].prefabPath = attributes.GetNamedItem("PrefabPath").InnerText;
				subEftBundleCodes[i].strCode = attributes.GetNamedItem("StrCode").InnerText;
			}
		} catch (NullReferenceException) {
			XmlManager.CloseXmlDoc ();
			return;
		}
		XmlManager.CloseXmlDoc ();
	}
	#endregion
	#region XML(EftBundleCodeBuff)
	/// <summary>
	/// Same bundle code layout, read from EftBundleCodeBuff.
	/// </summary>
	private void LoadXmlBuffBundleCodes() {
		if (buffBundleCodes != null) {
			buffBundleCodes = null;
		}
		
		XmlManager.OpenXmlDoc ("EftBundleCodeBuff");
		try {
			XmlNodeList xmlData = XmlManager.GetXmlDoc().GetElementsByTagName ("Data");
			int nxmlData = xmlData.Count;
			if (nxmlData <= 0) {
				XmlManager.CloseXmlDoc ();
				return;
			}
			
			buffBundleCodes = new XmlData.XmlEftBundleCode [nxmlData];
			for (int i = 0; i < nxmlData; i++) {
				buffBundleCodes[i] = new XmlData.XmlEftBundleCode();
			}
			
			for (int i = 0; i < nxmlData; i++) {
				XmlNode node = xmlData.Item(i);
				XmlNamedNodeMap attributes = node.Attributes;
				buffBundleCodes[i].id = int.Parse( attributes.GetNamedItem("Id").InnerText);
				buffBundleCodes[i].bundlePack = attributes.GetNamedItem("BundlePack").InnerText;
				buffBundleCodes[i].prefabPath = attributes.GetNamedItem("PrefabPath").InnerText;
				buffBundleCodes[i].strCode = attributes.GetNamedItem("StrCode").InnerText;
			}
		} catch (NullReferenceException) {
			XmlManager.CloseXmlDoc ();
			return;
		}
		XmlManager.CloseXmlDoc ();
	}
	#endregion
	#region XML(EftBundleCodeTrap)
	/// <summary>
	/// Same bundle code layout, read from EftBundleCodeTrap.
	/// </summary>
	private void LoadXmlTrapBundleCodes() {
		if (trapBundleCodes != null) {
			trapBundleCodes = null;
		}
		
		XmlManager.OpenXmlDoc ("EftBundleCodeTrap");
		try {
			XmlNodeList xmlData = XmlManager.GetXmlDoc().GetElementsByTagName ("Data");
			int nxmlData = xmlData.Count;
			if (nxmlData <= 0) {
				XmlManager.CloseXmlDoc ();
				return;
			}
			
			trapBundleCodes = new XmlData.XmlEftBundleCode [nxmlData];
			for (int i = 0; i < nxmlData; i++) {
				trapBundleCodes[i] = new XmlData.XmlEftBundleCode();
			}
			
			for (int i = 0; i < nxmlData; i++) {
				XmlNode node = xmlData.Item(i);
				XmlNamedNodeMap attributes = node.Attributes;
				trapBundleCodes[i].id = int.Parse( attributes.GetNamedItem("Id").InnerText);
				trapBundleCodes[i].bundlePack = attributes.GetNamedItem("BundlePack").InnerText;
				trapBundleCodes[i].prefabPath = attributes.GetNamedItem("PrefabPath").InnerText;
				trapBundleCodes[i].strCode = attributes.GetNamedItem("StrCode").InnerText;
			}
		} catch (NullReferenceException) {
			XmlManager.CloseXmlDoc ();
			return;
		}
		XmlManager.CloseXmlDoc ();
	}
	#endregion
	#endregion
	
	#region XML(Skill) LOAD
	#region XML(HeroActiveSkill)
	/// <summary>
	/// Reads active skill display rows. The Text attribute goes into textEffect.
	/// </summary>
	private void LoadXmlActiveSkills() {
		if (activeSkills != null) {
			activeSkills = null;
		}
		
		XmlManager.OpenXmlDoc ("HeroActiveSkill");
		try {
			XmlNodeList xmlData = XmlManager.GetXmlDoc().GetElementsByTagName ("Data");
			int nxmlData = xmlData.Count;
			if (nxmlData <= 0) {
				XmlManager.CloseXmlDoc ();
				return;
			}
			
			activeSkills = new XmlData.XmlSkill [nxmlData];
			for (int i = 0; i < nxmlData; i++) {
				activeSkills[i] = new XmlData.XmlSkill();
			}
			
			for (int i = 0; i < nxmlData; i++) {
				XmlNode node = xmlData.Item(i);
				XmlNamedNodeMap attributes = node.Attributes;
				
				activeSkills[i].id = int.Parse(attributes.GetNamedItem("Id").InnerText);
				activeSkills[i].name =attributes.GetNamedItem("Name").InnerText;
				activeSkills[i].textEffect =attributes.GetNamedItem("Text").InnerText;
				activeSkills[i].atlasName =attributes.GetNamedItem("Atlas").InnerText;
				activeSkills[i].spriteOnName =attributes.GetNamedItem("SpriteOn").InnerText;
				activeSkills[i].spriteOffName =attributes.GetNamedItem("SpriteOff").InnerText;
			}
		} catch (NullReferenceException) {
			XmlManager.CloseXmlDoc ();
			return;
		}
		XmlManager.CloseXmlDoc ();
	}
	#endregion
	#region XML(HeroPassiveSkill)
	/// <summary>
	/// Same display layout as the active skills, read from HeroPassiveSkill.
	/// </summary>
	private void LoadXmlPassiveSkills() {
		if (passiveSkills != null) {
			passiveSkills = null;
		}
		
		XmlManager.OpenXmlDoc ("HeroPassiveSkill");
		try {
			XmlNodeList xmlData = XmlManager.GetXmlDoc().GetElementsByTagName ("Data");
			int nxmlData = xmlData.Count;
			if (nxmlData <= 0) {
				XmlManager.CloseXmlDoc ();
				return;
			}
			
			passiveSkills = new XmlData.XmlSkill [nxmlData];
			for (int i = 0; i < nxmlData; i++) {
				passiveSkills[i] = new XmlData.XmlSkill();
			}
			
			for (int i = 0; i < nxmlData; i++) {
				XmlNode node = xmlData.Item(i);
				XmlNamedNodeMap attributes = node.Attributes;
				
				passiveSkills[i].id = int.Parse(attributes.GetNamedItem("Id").InnerText);
				passiveSkills[i].name =attributes.GetNamedItem("Name").InnerText;
				passiveSkills[i].textEffect =attributes.GetNamedItem("Text").InnerText;
				passiveSkills[i].atlasName =attributes.GetNamedItem("Atlas").InnerText;
				passiveSkills[i].spriteOnName =attributes.GetNamedItem("SpriteOn").InnerText;
				passiveSkills[i].spriteOffName =attributes.GetNamedItem("SpriteOff").InnerText;
			}
		} catch (NullReferenceException) {
			XmlManager.CloseXmlDoc ();
			return;
		}
		XmlManager.CloseXmlDoc ();
	}
	#endregion
	#endregion
	
	#region XML(Effect) LOAD
	#region XML(EffectActiveSkill)
	/// <summary>
	/// Reads active skill effect parameters. Generation, live, move, trigger, effect and buff types
	/// and the max count are integers. Force, range, offset, AI range and HP rate, effect and buff
	/// powers, durations, cycles, level-up gaps, MP and HP costs and cool time are floats.
	/// </summary>
	private void LoadXmlActiveEffects() {
		if (activeEffects != null) {
			activeEffects = null;
		}
		
		XmlManager.OpenXmlDoc ("EffectActiveSkill");
		try {
			XmlNodeList xmlData = XmlManager.GetXmlDoc().GetElementsByTagName ("Data");
			int nxmlData = xmlData.Count;
			if (nxmlData <= 0) {
				XmlManager.CloseXmlDoc ();
				return;
			}
			
			activeEffects = new XmlData.XmlActiveEffect [nxmlData];
			for (int i = 0; i < nxmlData; i++) {
				activeEffects[i] = new XmlData.XmlActiveEffect();
			}
			
			for (int i = 0; i < nxmlData; i++) {
				XmlNode node = xmlData.Item(i);
				XmlNamedNodeMap attributes = node.Attributes;
				
				activeEffects[i].id = int.Parse(attributes.GetNamedItem("Id").InnerText);
				activeEffects[i].genType = int.Parse(attributes.GetNamedItem("GenType").InnerText);
				activeEffects[i].liveType = int.Parse(attributes.GetNamedItem("LiveType").InnerText);
				activeEffects[i].moveType = int.Parse(attributes.GetNamedItem("MoveType").InnerText);
				activeEffects[i].moveForce =float.Parse( attributes.GetNamedItem("MoveForce").InnerText);
				activeEffects[i].range =float.Parse( attributes.GetNamedItem("Range").InnerText);
				activeEffects[i].offsetX = float.Parse(attributes.GetNamedItem("OffsetX").InnerText);
				activeEffects[i].aiRange = float.Parse(attributes.GetNamedItem("AIRange").InnerText);
				activeEffects[i].aiHpRate = float.Parse(attributes.GetNamedItem("AIHpRate").InnerText);
				activeEffects[i].triggerType =int.Parse( attributes.GetNamedItem("TriggerType").InnerText);
				activeEffects[i].maxCount = int.Parse(attributes.GetNamedItem("MaxCount").InnerText);
				activeEffects[i].eftType = int.Parse(attributes.GetNamedItem("EftType").InnerText);
				activeEffects[i].eftPower =float.Parse( attributes.GetNamedItem("EftPower").InnerText);
				activeEffects[i].eftDuration =float.Parse( attributes.GetNamedItem("EftDuration").InnerText);
				activeEffects[i].eftCycle =float.Parse( attributes.GetNamedItem("EftCycle").InnerText);
				activeEffects[i].eftLvupGap = float.Parse(attributes.GetNamedItem("EftLvupGap").InnerText);
				activeEffects[i].buffType = int.Parse(attributes.GetNamedItem("BuffType").InnerText);
				activeEffects[i].buffPower = float.Parse(attributes.GetNamedItem("BuffPower").InnerText);
				activeEffects[i].buffDuration = float.Parse(attributes.GetNamedItem("BuffDuration").InnerText);
				activeEffects[i].buffLvupGap = float.Parse(attributes.GetNamedItem("BuffLvupGap").InnerText);
				activeEffects[i].mpCost = float.Parse(attributes.GetNamedItem("MpCost").InnerText);
				activeEffects[i].mpCostLvupGap = float.Parse(attributes.GetNamedItem("MpCostLvupGap").InnerText);
				activeEffects[i].hpCost = float.Parse(attributes.GetNamedItem("HpCost").InnerText);
				activeEffects[i].hpCostLvupGap = float.Parse(attributes.GetNamedItem("HpCostLvupGap").InnerText);
				activeEffects[i].hpCostLvupGap = float.Parse(attributes.GetNamedItem("HpCostLvupGap").InnerText);
				activeEffects[i].coolTime = float.Parse(attributes.GetNamedItem("CoolTime").InnerText);
			}
		} catch (NullReferenceException) {
			XmlManager.CloseXmlDoc ();
			return;
		}
		XmlManager.CloseXmlDoc ();
	}
	#endregion
	#region XML(EffectPassiveSkill)
	/// <summary>
	/// Reads passive effects: an integer effect type, two effect values each with its own level-up
	/// gap, and a buff type with power, duration and level-up gap.
	/// </summary>
	private void LoadXmlPassiveEffects() {
		if (passiveEffects != null) {
			passiveEffects = null;
		}
		
		XmlManager.OpenXmlDoc ("EffectPassiveSkill");
		try {
			XmlNodeList xmlData = XmlManager.GetXmlDoc().GetElementsByTagName ("Data");
			int nxmlData = xmlData.Count;
			if (nxmlData <= 0) {
				XmlManager.CloseXmlDoc ();
				return;
			}
			
			passiveEffects = new XmlData.XmlPassiveEffect [nxmlData];
			for (int i = 0; i < nxmlData; i++) {
				passiveEffects[i] = new XmlData.XmlPassiveEffect();
			}
			
			for (int i = 0; i < nxmlData; i++) {
				XmlNode node = xmlData.Item(i);
				XmlNamedNodeMap attributes = node.Attributes;
				
				passiveEffects[i].id = int.Parse(attributes.GetNamedItem("Id").InnerText);
				passiveEffects[i].eftType =int.Parse( attributes.GetNamedItem("EftType").InnerText);
				passiveEffects[i].eftVal1 =float.Parse( attributes.GetNamedItem("EftVal1").InnerText);
				passiveEffects[i].eftLvupGap1 = float.Parse(attributes.GetNamedItem("EftLvupGap1").InnerText);
				passiveEffects[i].eftVal2 =float.Parse( attributes.GetNamedItem("EftVal2").InnerText);
				passiveEffects[i].eftLvupGap2 = float.Parse(attributes.GetNamedItem("EftLvupGap2").InnerText);
				passiveEffects[i].buffType = int.Parse(attributes.GetNamedItem("BuffType").InnerText);
				passiveEffects[i].buffPower = float.Parse(attributes.GetNamedItem("BuffPower").InnerText);
				passiveEffects[i].buffDuration = float.Parse(attributes.GetNamedItem("BuffDuration").InnerText);
				passiveEffects[i].buffLvupGap = float.Parse(attributes.GetNamedItem("BuffLvupGap").InnerText);
			}
		} catch (NullReferenceException) {
			XmlManager.CloseXmlDoc ();
			return;
		}
		XmlManager.CloseXmlDoc ();
	}
	#endregion
	#region XML(EffectBuff)
	/// <summary>
	/// Reads buff effect rows. Layer, BoundY, PairBuff, GenBuff and TriggerTarget stay strings,
	/// while OffSetY and the trigger width and height are floats.
	/// </summary>
	private void LoadXmlBuffEffects() {
		if (buffEffects != null) {
			buffEffects = null;
		}
		
		XmlManager.OpenXmlDoc ("EffectBuff");
		try {
			XmlNodeList xmlData = XmlManager.GetXmlDoc().GetElementsByTagName ("Data");
			int nxmlData = xmlData.Count;
			if (nxmlData <= 0) {
				XmlManager.CloseXmlDoc ();
				return;
			}
			
			buffEffects = new XmlData.XmlBuffEffect [nxmlData];
			for (int i = 0; i < nxmlData; i++) {
				buffEffects[i] = new XmlData.XmlBuffEffect();
			}
			
			for (int i = 0; i < nxmlData; i++) {
				XmlNode node = xmlData.Item(i);
				XmlNamedNodeMap attributes = node.Attributes;
				
				buffEffects[i].id = int.Parse(attributes.GetNamedItem("Id").InnerText);
				buffEffects[i].layer = attributes.GetNamedItem("Layer").InnerText;
				buffEffects[i].boundY = attributes.GetNamedItem("BoundY").InnerText;
				buffEffects[i].offsetY = float.Parse(attributes.GetNamedItem("OffSetY").InnerText);
				buffEffects[i].pairBuffID = attributes.GetNamedItem("PairBuff").InnerText;
				buffEffects[i].genBuffID = attributes.GetNamedItem("GenBuff").InnerText;
				buffEffects[i].triggerTgt = attributes.GetNamedItem("TriggerTarget").InnerText;
				buffEffects[i].triggerW = float.Parse(attributes.GetNamedItem("TriggerW").InnerText);
				buffEffects[i].triggerH = float.Parse(attributes.GetNamedItem("TriggerH").InnerText);
			}
		} catch (NullReferenceException) {
			XmlManager.CloseXmlDoc ();
			return;
		}
		XmlManager.CloseXmlDoc ();
	}
	#endregion
	#region XML(EffectTrap)
	/// <summary>
	/// Reads trap effects. The fields match the active effects except that there are no AI or cost
	/// values and there is an extra OffsetZ.
	/// </summary>
	private void LoadXmlTrapEffects() {
		if (trapEffects != null) {
			trapEffects = null;
		}
		
		XmlManager.OpenXmlDoc ("TrapEffect");
		try {
			XmlNodeList xmlData = XmlManager.GetXmlDoc().GetElementsByTagName ("Data");
			int nxmlData = xmlData.Count;
			if (nxmlData <= 0) {
				XmlManager.CloseXmlDoc ();
				return;
			}
			
			trapEffects = new XmlData.XmlTrapEffect [nxmlData];
			for (int i = 0; i < nxmlData; i++) {
				trapEffects[i] = new XmlData.XmlTrapEffect();
			}
			
			for (int i = 0; i < nxmlData; i++) {
				XmlNode node = xmlData.Item(i);
				XmlNamedNodeMap attributes = node.Attributes;
				
				trapEffects[i].id = int.Parse(attributes.GetNamedItem("Id").InnerText);
				trapEffects[i].genType = int.Parse(attributes.GetNamedItem("GenType").InnerText);
				trapEffects[i].liveType = int.Parse(attributes.GetNamedItem("LiveType").InnerText);
				trapEffects[i].moveType = int.Parse(attributes.GetNamedItem("MoveType").InnerText);
				trapEffects[i].moveForce =float.Parse( attributes.GetNamedItem("MoveForce").InnerText);
				trapEffects[i].range =float.Parse( attributes.GetNamedItem("Range").InnerText);
				trapEffects[i].offsetX = float.Parse(attributes.GetNamedItem("OffsetX").InnerText);
				trapEffects[i].offsetZ = float.Parse(attributes.GetNamedItem("OffsetZ").InnerText);
				trapEffects[i].triggerType =int.Parse( attributes.GetNamedItem("TriggerType").InnerText);
				trapEffects[i].maxCount = int.Parse(attributes.GetNamedItem("MaxCount").InnerText);
				trapEffects[i].eftType = int.Parse(attributes.GetNamedItem("EftType").InnerText);
				trapEffects[i].eftPower =float.Parse( attributes.GetNamedItem("EftPower").InnerText);
				trapEffects[i].eftDuration =float.Parse( attributes.GetNamedItem("EftDuration").InnerText);
				trapEffects[i].eftCycle =float.Parse( attributes.GetNamedItem("EftCycle").InnerText);
				trapEffects[i].eftLvupGap =float.Parse( attributes.GetNamedItem("EftLvupGap").InnerText);
				trapEffects[i].buffType = int.Parse(attributes.GetNamedItem("BuffType").InnerText);
				trapEffects[i].buffPower = float.Parse(attributes.GetNamedItem("BuffPower").InnerText);
				trapEffects[i].buffDuration = float.Parse(attributes.GetNamedItem("BuffDuration").InnerText);
				trapEffects[i].buffLvupGap = float.Parse(attributes.GetNamedItem("BuffLvupGap").InnerText);
				trapEffects[i].coolTime = float.Parse(attributes.GetNamedItem("CoolTime").InnerText);
			}
		} catch (NullReferenceException) {
			XmlManager.CloseXmlDoc ();
			return;
		}
		XmlManager.CloseXmlDoc ();
	}
	#endregion
	#endregion
	
	#region XML(AI) LOAD
	#region XML(AIHero)
	/// <summary>
	/// Reads hero AI rows keyed by CharId: move and run detect values, a run HP rate, and five
	/// skill slots, each with a skill id, a rate and a per-level rate gap.
	/// </summary>
	private void LoadXmlAIHero() {
		if (aiHero != null) {
			aiHero = null;
		}
		
		XmlManager.OpenXmlDoc ("AIHero");
		try {
			XmlNodeList xmlData = XmlManager.GetXmlDoc().GetElementsByTagName ("Data");
			int nxmlData = xmlData.Count;
			if (nxmlData <= 0) {
				XmlManager.CloseXmlDoc ();
				return;
			}
			
			aiHero = new XmlData.XmlAIPattern [nxmlData];
			for (int i = 0; i < nxmlData; i++) {
				aiHero[i] = new XmlData.XmlAIPattern();
			}
			
			for (int i = 0; i < nxmlData; i++) {
				XmlNode node = xmlData.Item(i);
				XmlNamedNodeMap attributes = node.Attributes;
				
				aiHero[i].charId = int.Parse(attributes.GetNamedItem("CharId").InnerText);
				aiHero[i].moveDetect =float.Parse( attributes.GetNamedItem("MoveDetect").InnerText);
				aiHero[i].runDetect =float.Parse( attributes.GetNamedItem("RunDetect").InnerText);
				aiHero[i].runHpRate =float.Parse( attributes.GetNamedItem("RunHpRate").InnerText);
				aiHero[i].skill1st =int.Parse( attributes.GetNamedItem("Skill1st").InnerText);
				aiHero[i].skill1stRate =float.Parse( attributes.GetNamedItem("Skill1stRate").InnerText);
				aiHero[i].skill1stRateLvGap =float.Parse( attributes.GetNamedItem("Skill1stRateLvGap").InnerText);
				aiHero[i].skill2nd =int.Parse( attributes.GetNamedItem("Skill2nd").InnerText);
				aiHero[i].skill2ndRate =float.Parse( attributes.GetNamedItem("Skill2ndRate").InnerText);
				aiHero[i].skill2ndRateLvGap =float.Parse( attributes.GetNamedItem("Skill2ndRateLvGap").InnerText);
				aiHero[i].skill3rd = int.Parse(attributes.GetNamedItem("Skill3rd").InnerText);
				aiHero[i].skill3rdRate = float.Parse(attributes.GetNamedItem("Skill3rdRate").InnerText);
				aiHero[i].skill3rdRateLvGap = float.Parse(attributes.GetNamedItem("Skill3rdRateLvGap").InnerText);
				aiHero[i].skill4th = int.Parse(attributes.GetNamedItem("Skill4th").InnerText);
				aiHero[i].skill4thRate = float.Parse(attributes.GetNamedItem("Skill4thRate").InnerText);
				aiHero[i].skill4thRateLvGap = float.Parse(attributes.GetNamedItem("Skill4thRateLvGap").InnerText);
				aiHero[i].skill5th = int.Parse(attributes.GetNamedItem("Skill5th").InnerText);
				aiHero[i].skill5thRate = float.Parse(attributes.GetNamedItem("Skill5thRate").InnerText);
				aiHero[i].skill5thRateLvGap = float.Parse(attributes.GetNamedItem("Skill5thRateLvGap").InnerText);
			}
		} catch (NullReferenceException) {
			XmlManager.CloseXmlDoc ();
			return;
		}
		XmlManager.CloseXmlDoc ();
	}
	#endregion
	#region XML(AIMonster)
	/// <summary>
	/// Same AI layout, read from AIMonster.
	/// </summary>
	private void LoadXmlAIMonster() {
		if (aiMonster != null) {
			aiMonster = null;
		}
		
		XmlManager.OpenXmlDoc ("AIMonster");
		try {
			XmlNodeList xmlData = XmlManager.GetXmlDoc().GetElementsByTagName ("Data");
			int nxmlData = xmlData.Count;
			if (nxmlData <= 0) {
				XmlManager.CloseXmlDoc ();
				return;
			}
			
			aiMonster = new XmlData.XmlAIPattern [nxmlData];
			for (int i = 0; i < nxmlData; i++) {
				aiMonster[i] = new XmlData.XmlAIPattern();
			}
			
			for (int i = 0; i < nxmlData; i++) {
				XmlNode node = xmlData.Item(i);
				XmlNamedNodeMap attributes = node.Attributes;
				
				aiMonster[i].charId = int.Parse(attributes.GetNamedItem("CharId").InnerText);
				aiMonster[i].moveDetect =float.Parse( attributes.GetNamedItem("MoveDetect").InnerText);
				aiMonster[i].runDetect =float.Parse( attributes.GetNamedItem("RunDetect").InnerText);
				aiMonster[i].runHpRate =float.Parse( attributes.GetNamedItem("RunHpRate").InnerText);
				aiMonster[i].skill1st =int.Parse( attributes.GetNamedItem("Skill1st").InnerText);
				aiMonster[i].skill1stRate =float.Parse( attributes.GetNamedItem("Skill1stRate").InnerText);
				aiMonster[i].skill1stRateLvGap =float.Parse( attributes.GetNamedItem("Skill1stRateLvGap").InnerText);
				aiMonster[i].skill2nd =int.Parse( attributes.GetNamedItem("Skill2nd").InnerText);
				aiMonster[i].skill2ndRate =float.Parse( attributes.GetNamedItem("Skill2ndRate").InnerText);
				aiMonster[i].skill2ndRateLvGap =float.Parse( attributes.GetNamedItem("Skill2ndRateLvGap").InnerText);
				aiMonster[i].skill3rd = int.Parse(attributes.GetNamedItem("Skill3rd").InnerText);
				aiMonster[i].skill3rdRate = float.Parse(attributes.GetNamedItem("Skill3rdRate").InnerText);
				aiMonster[i].skill3rdRateLvGap = float.Parse(attributes.GetNamedItem("Skill3rdRateLvGap").InnerText);
				aiMonster[i].skill4th = int.Parse(attributes.GetNamedItem("Skill4th").InnerText);
				aiMonster[i].skill4thRate = float.Parse(attributes.GetNamedItem("Skill4thRate").InnerText);
				aiMonster[i].skill4thRateLvGap = float.Parse(attributes.GetNamedItem("Skill4thRateLvGap").InnerText);
				aiMonster[i].skill5th = int.Parse(attributes.GetNamedItem("Skill5th").InnerText);
				aiMonster[i].skill5thRate = float.Parse(attributes.GetNamedItem("Skill5thRate").InnerText);
				aiMonster[i].skill5thRateLvGap = float.Parse(attributes.GetNamedItem("Skill5thRateLvGap").InnerText);
			}
		} catch (NullReferenceException) {
			XmlManager.CloseXmlDoc ();
			return;
		}
		XmlManager.CloseXmlDoc ();
	}
	#endregion
	#region XML(AIBot)
	/// <summary>
	/// Same AI layout, read from AIBot.
	/// </summary>
	private void LoadXmlAIBot() {
		if (aiBot != null) {
			aiBot = null;
		}
		
		XmlManager.OpenXmlDoc ("AIBot");
		try {
			XmlNodeList xmlData = XmlManager.GetXmlDoc().GetElementsByTagName ("Data");
			int nxmlData = xmlData.Count;
			if (nxmlData <= 0) {
				XmlManager.CloseXmlDoc ();
				return;
			}
			
			aiBot = new XmlData.XmlAIPattern [nxmlData];
			for (int i = 0; i < nxmlData; i++) {
				aiBot[i] = new XmlData.XmlAIPattern();
			}
			
			for (int i = 0; i < nxmlData; i++) {
				XmlNode node = xmlData.Item(i);
				XmlNamedNodeMap attributes = node.Attributes;
				
				aiBot[i].charId = int.Parse(attributes.GetNamedItem("CharId").InnerText);
				aiBot[i].moveDetect =float.Parse( attributes.GetNamedItem("MoveDetect").InnerText);
				aiBot[i].runDetect =float.Parse( attributes.GetNamedItem("RunDetect").InnerText);
				aiBot[i].runHpRate =float.Parse( attributes.GetNamedItem("RunHpRate").InnerText);
				aiBot[i].skill1st =int.Parse( attributes.GetNamedItem("Skill1st").InnerText);
				aiBot[i].skill1stRate =float.Parse( attributes.GetNamedItem("Skill1stRate").InnerText);
				aiBot[i].skill1stRateLvGap =float.Parse( attributes.GetNamedItem("Skill1stRateLvGap").InnerText);
				aiBot[i].skill2nd =int.Parse( attributes.GetNamedItem("Skill2nd").InnerText);
				aiBot[i].skill2ndRate =float.Parse( attributes.GetNamedItem("Skill2ndRate").InnerText);
				aiBot[i].skill2ndRateLvGap =float.Parse( attributes.GetNamedItem("Skill2ndRateLvGap").InnerText);
				aiBot[i].skill3rd = int.Parse(attributes.GetNamedItem("Skill3rd").InnerText);
				aiBot[i].skill3rdRate = float.Parse(attributes.GetNamedItem("Skill3rdRate").InnerText);
				aiBot[i].skill3rdRateLvGap = float.Parse(attributes.GetNamedItem("Skill3rdRateLvGap").InnerText);
				aiBot[i].skill4th = int.Parse(attributes.GetNamedItem("Skill4th").InnerText);
				aiBot[i].skill4thRate = float.Parse(attributes.GetNamedItem("Skill4thRate").InnerText);
				aiBot[i].skill4thRateLvGap = float.Parse(attributes.GetNamedItem("Skill4thRateLvGap").InnerText);
				aiBot[i].skill5th = int.Parse(attributes.GetNamedItem("Skill5th").InnerText);
				aiBot[i].skill5thRate = float.Parse(attributes.GetNamedItem("Skill5thRate").InnerText);
				aiBot[i].skill5thRateLvGap = float.Parse(attributes.GetNamedItem("Skill5thRateLvGap").InnerText);
			}
		} catch (NullReferenceException) {
			XmlManager.CloseXmlDoc ();
			return;
		}
		XmlManager.CloseXmlDoc ();
	}
	#endregion
	#endregion

	#region XML(BattleMap) LOAD
	/// <summary>
	/// Loads map piece rows for one chapter from the BattleMapChapter0 prefix plus the chapter
	/// number. Each row holds name and type strings and four integer x offsets.
	/// </summary>
	public void LoadXmlRandMapData(int chapter) {
		if (randMap != null) {
			randMap = null;
		}
		
		string xmlName = "BattleMapChapter0" + chapter.ToString ();
		XmlManager.OpenXmlDoc (xmlName);
		try {
			XmlNodeList xmlData = XmlManager.GetXmlDoc().GetElementsByTagName ("Data");
			int nxmlData = xmlData.Count;
			if (nxmlData <= 0) {
				XmlManager.CloseXmlDoc ();
				return;
			}
			
			randMap = new XmlData.XmlBattleMap[nxmlData];
			for (int i = 0; i < nxmlData; i++) {
				randMap[i] = new XmlData.XmlBattleMap();
			}
			
			for (int i = 0; i < nxmlData; i++) {
				XmlNode node = xmlData.Item(i);
				XmlNamedNodeMap attributes = node.Attributes;
				
				randMap[i].name = attributes.GetNamedItem("Name").InnerText;
				randMap[i].type = attributes.GetNamedItem("Type").InnerText;
				randMap[i].baseOffX = int.Parse(attributes.GetNamedItem("BaseOffX").InnerText);
				randMap[i].randOffX = int.Parse(attributes.GetNamedItem("RandOffX").InnerText);
				randMap[i].preOffX = int.Parse(attributes.GetNamedItem("PreOffX").InnerText);
				randMap[i].nextOffX = int.Parse(attributes.GetNamedItem("NextOffX").InnerText);
			}
		} catch (NullReferenceException) {
			XmlManager.CloseXmlDoc ();
			return;
		}
		XmlManager.CloseXmlDoc ();
	}
	#endregion

	#region XML(Tutorials) LOAD,SET
	/// <summary>
	/// Page attributes are numbered from 0: with totalPage 2, the loader reads page0Helper through
	/// page0Script and then page1Helper through page1Script. HelpFinger is true only when its
	/// number is 1.
	/// </summary>
	private void LoadXmlTutorials() {
		if (tutorials != null) {
			tutorials = null;
		}
		
		XmlManager.OpenXmlDoc ("Tutorials");
		try {
			XmlNodeList xmlData = XmlManager.GetXmlDoc().GetElementsByTagName ("Data");
			int nxmlData = xmlData.Count;
			if (nxmlData <= 0) {
				XmlManager.CloseXmlDoc ();
				return;
			}
			
			tutorials = new XmlData.XmlTutorials [nxmlData];
			for (int i = 0; i < nxmlData; i++) {
				tutorials[i] = new XmlData.XmlTutorials();
			}
			
			for (int i = 0; i < nxmlData; i++) {
				XmlNode node = xmlData.Item(i);
				XmlNamedNodeMap attributes = node.Attributes;
				
				tutorials[i].no = int.Parse(attributes.GetNamedItem("no").InnerText);
				tutorials[i].rewardExist = int.Parse(attributes.GetNamedItem("rewardExist").InnerText);
				tutorials[i].rewardExp = int.Parse(attributes.GetNamedItem("rewardExp").InnerText);
				tutorials[i].rewardGold = int.Parse(attributes.GetNamedItem("rewardGold").InnerText);
				tutorials[i].rewardStar = int.Parse(attributes.GetNamedItem("rewardStar").InnerText);
				tutorials[i].rewardCard = int.Parse(attributes.GetNamedItem("rewardCard").InnerText);
				tutorials[i].tutoQuestName =attributes.GetNamedItem("tutoQuestName").InnerText;
				tutorials[i].tutoQuestText =attributes.GetNamedItem("tutoQuestText").InnerText;
				tutorials[i].tutoQuestGoal =attributes.GetNamedItem("tutoQuestGoal").InnerText;
				tutorials[i].totalPage = int.Parse(attributes.GetNamedItem("totalPage").InnerText);
				
				// The script array is sized by totalPage as read, so that value must match the
				// number of page attribute groups in the row.
				tutorials[i].scripts = new XmlData.XmlTutorialScript[tutorials[i].totalPage];
				for(int j=0; j<tutorials[i].totalPage; j++) {
					tutorials[i].scripts[j].helper = int.Parse( attributes.GetNamedItem("page" + j + "Helper").InnerText);
					int helpFinger = int.Parse(attributes.GetNamedItem("page" + j + "HelpFinger").InnerText);
					if(helpFinger == 1) {
						tutorials[i].scripts[j].helpFinger = true;
					} else {
						tutorials[i].scripts[j].helpFinger = false;
					}
					tutorials[i].scripts[j].helpFingerDirect = attributes.GetNamedItem("page" + j + "HelpFingerDirect").InnerText;
					tutorials[i].scripts[j].script = attributes.GetNamedItem("page" + j + "Script").InnerText;
				}
			}
		} catch (NullReferenceException) {
			XmlManager.CloseXmlDoc ();
			return;
		}
		XmlManager.CloseXmlDoc ();
	}
	#endregion

	#region XML(Quest) LOAD,SET
	/// <summary>
	/// Reads quest rows. visible stays an integer here, while achievements turn their visible value
	/// into a bool.
	/// </summary>
	private void LoadXmlQuest() {
		if (quests != null) {
			quests = null;
		}
		
		XmlManager.OpenXmlDoc ("Quests");
		try {
			XmlNodeList xmlData = XmlManager.GetXmlDoc().GetElementsByTagName ("Data");
			int nxmlData = xmlData.Count;
			if (nxmlData <= 0) {
				XmlManager.CloseXmlDoc ();
				return;
			}
			
			quests = new XmlData.XmlQuests [nxmlData];
			for (int i = 0; i < nxmlData; i++) {
				quests[i] = new XmlData.XmlQuests();
			}
			
			for (int i = 0; i < nxmlData; i++) {
				XmlNode node = xmlData.Item(i);
				XmlNamedNodeMap attributes = node.Attributes;
				
				quests[i].questNo = int.Parse(attributes.GetNamedItem("questNo").InnerText);
				quests[i].visible = int.Parse(attributes.GetNamedItem("visible").InnerText);
				quests[i].type =attributes.GetNamedItem("type").InnerText;
				quests[i].preUserLevel = int.Parse(attributes.GetNamedItem("preUserLevel").InnerText);
				quests[i].preQuestNo = int.Parse(attributes.GetNamedItem("preQuestNo").InnerText);
				quests[i].specialRewardName =attributes.GetNamedItem("specialRewardName").InnerText;
				quests[i].specialRewardText =attributes.GetNamedItem("specialRewardText").InnerText;
				quests[i].specialRewardAtlas =attributes.GetNamedItem("specialRewardAtlas").InnerText;
				quests[i].specialRewardSprite =attributes.GetNamedItem("specialRewardSprite").InnerText;
				quests[i].titleText =attributes.GetNamedItem("titleText").InnerText;
				quests[i].scriptText =attributes.GetNamedItem("scriptText").InnerText;
			}
		} catch (NullReferenceException) {
			XmlManager.CloseXmlDoc ();
			return;
		}
		XmlManager.CloseXmlDoc ();
	}
	#endregion

	#region XML(QuestSubs) LOAD,SET
	/// <summary>
	/// Reads sub-quests. Goal attributes are numbered from 0 and repeated goalNum times, so goalNum
	/// 2 reads sub0GoalText through sub0StarPrice and then sub1GoalText through sub1StarPrice.
	/// </summary>
	private void LoadXmlSubQuest() {
		if (subQuests != null) {
			subQuests = null;
		}
		
		XmlManager.OpenXmlDoc ("QuestsSub");
		try {
			XmlNodeList xmlData = XmlManager.GetXmlDoc().GetElementsByTagName ("Data");
			int nxmlData = xmlData.Count;
			if (nxmlData <= 0) {
				XmlManager.CloseXmlDoc ();
				return;
			}
			
			subQuests = new XmlData.XmlSubQuests [nxmlData];
			for (int i = 0; i < nxmlData; i++) {
				subQuests[i] = new XmlData.XmlSubQuests();
			}
			
			for (int i = 0; i < nxmlData; i++) {
				XmlNode node = xmlData.Item(i);
				XmlNamedNodeMap attributes = node.Attributes;
				
				subQuests[i].questNo =int.Parse( attributes.GetNamedItem("questNo").InnerText);
				subQuests[i].subQuestNo = int.Parse(attributes.GetNamedItem("subQuestNo").InnerText);
				subQuests[i].rewardExp = int.Parse(attributes.GetNamedItem("rewardExp").InnerText);
				subQuests[i].rewardGold = int.Parse(attributes.GetNamedItem("rewardGold").InnerText);
				subQuests[i].rewardStar = int.Parse(attributes.GetNamedItem("rewardStar").InnerText);
				subQuests[i].titleText =attributes.GetNamedItem("titleText").InnerText;
				subQuests[i].scriptText =attributes.GetNamedItem("scriptText").InnerText;
				subQuests[i].goalNum =int.Parse( attributes.GetNamedItem("goalNum").InnerText);
				
				subQuests[i].goals = new XmlData.XmlSubQuestsGoal[subQuests[i].goalNum];
				for(int j=0; j<subQuests[i].goalNum; j++) {
					subQuests[i].goals[j].goalText =attributes.GetNamedItem("sub" + j + "GoalText").InnerText;
					subQuests[i].goals[j].tag =attributes.GetNamedItem("sub" + j + "Tag").InnerText;
					subQuests[i].goals[j].goalNum =int.Parse( attributes.GetNamedItem("sub" + j + "GoalNum").InnerText);
					subQuests[i].goals[j].linkBtn = int.Parse(attributes.GetNamedItem("sub" + j + "LinkBtn").InnerText);
					subQuests[i].goals[j].starBtn = int.Parse(attributes.GetNamedItem("sub" + j + "StarBtn").InnerText);
					subQuests[i].goals[j].starPrice = int.Parse(attributes.GetNamedItem("sub" + j + "StarPrice").InnerText);
				}
			}
		} catch (NullReferenceException) {
			XmlManager.CloseXmlDoc ();
			return;
		}
		XmlManager.CloseXmlDoc ();
	}
	#endregion
	#region XML(Achivement) LOAD,SET
	/// <summary>
	/// Reads achievements. The visible and repeatable values are true only when they equal 1.
	/// </summary>
	private void LoadXmlAchivement() {
		if (achivements != null) {
			achivements = null;
		}
		
		XmlManager.OpenXmlDoc ("Achievements");
		try {
			XmlNodeList xmlData = XmlManager.GetXmlDoc().GetElementsByTagName ("Data");
			int nxmlData = xmlData.Count;
			if (nxmlData <= 0) {
				XmlManager.CloseXmlDoc ();
				return;
			}
			
			achivements = new XmlData.XmlAchivement [nxmlData];
			for (int i = 0; i < nxmlData; i++) {
				achivements[i] = new XmlData.XmlAchivement();
			}
			
			for (int i = 0; i < nxmlData; i++) {
				XmlNode node = xmlData.Item(i);
				XmlNamedNodeMap attributes = node.Attributes;
				
				achivements[i].no = int.Parse(attributes.GetNamedItem("no").InnerText);
				int visible = int.Parse(attributes.GetNamedItem("visible").InnerText);
				if(visible == 1) {
					achivements[i].visible = true;
				} else {
					achivements[i].visible = false;
				}
				achivements[i].type =attributes.GetNamedItem("type").InnerText;
				achivements[i].title =attributes.GetNamedItem("title").InnerText;
				achivements[i].text =attributes.GetNamedItem("text").InnerText;
				achivements[i].goal = int.Parse(attributes.GetNamedItem("goal").InnerText);
				int repeatable = int.Parse(attributes.GetNamedItem("repeatable").InnerText);
				if(repeatable == 1) {
					achivements[i].repeatable = true;
				} else {
					achivements[i].repeatable = false;
				}
				achivements[i].rewardExp = int.Parse(attributes.GetNamedItem("rewardExp").InnerText);
				achivements[i].rewardGold = int.Parse(attributes.GetNamedItem("rewardGold").InnerText);
				achivements[i].rewardStar = int.Parse(attributes.GetNamedItem("rewardStar").InnerText);
				achivements[i].rewardHeroNum = int.Parse(attributes.GetNamedItem("rewardHeroNum").InnerText);
			}
		} catch (NullReferenceException) {
			XmlManager.CloseXmlDoc ();
			return;
		}
		XmlManager.CloseXmlDoc ();
	}
	#endregion
	#region XML(DailyPop) LOAD,SET
	/// <summary>
	/// Reads daily popup prices: an integer Id, a PriceType string and an integer PriceVal.
	/// LoadXmls calls it at startup, and it is public so callers can reload it.
	/// </summary>
	public void LoadXmlDailyPop() {
		if (daily != null) {
			daily = null;
		}
		
		XmlManager.OpenXmlDoc ("DailyPop");
		try {
			XmlNodeList xmlData = XmlManager.GetXmlDoc().GetElementsByTagName ("Data");
			int nxmlData = xmlData.Count;
			if (nxmlData <= 0) {
				XmlManager.CloseXmlDoc ();
			}
			
			daily = new XmlData.XmlDailyPop [nxmlData];
			for (int i = 0; i < nxmlData; i++) {
				daily[i] = new XmlData.XmlDailyPop();
			}
			
			for (int i = 0; i < nxmlData; i++) {
				XmlNode node = xmlData.Item(i);
				XmlNamedNodeMap attributes = node.Attributes;
				
				daily[i].id = int.Parse(attributes.GetNamedItem("Id").InnerText);
				daily[i].priceType =attributes.GetNamedItem("PriceType").InnerText;
				daily[i].priceVal = int.Parse(attributes.GetNamedItem("PriceVal").InnerText);
			}
		} catch (NullReferenceException) {
			XmlManager.CloseXmlDoc ();
		}
		XmlManager.CloseXmlDoc ();
	}
	#endregion

	#region XML(Tips) LOAD,SET
	/// <summary>
	/// Tips are not loaded at startup. Callers load them here and release them with RemoveTips.
	/// </summary>
	public void LoadXmlTips() {
		if (tips != null) {
			tips = null;
		}
		
		XmlManager.OpenXmlDoc ("Tips");
		try {
			XmlNodeList xmlData = XmlManager.GetXmlDoc().GetElementsByTagName ("Data");
			int nxmlData = xmlData.Count;
			if (nxmlData <= 0) {
				XmlManager.CloseXmlDoc ();
			}
			
			tips = new XmlData.XmlTips [nxmlData];
			for (int i = 0; i < nxmlData; i++) {
				tips[i] = new XmlData.XmlTips();
			}
			
			for (int i = 0; i < nxmlData; i++) {
				XmlNode node = xmlData.Item(i);
				XmlNamedNodeMap attributes = node.Attributes;
				tips[i].tipNo = int.Parse(attributes.GetNamedItem("tipNo").InnerText);
				tips[i].tipText = attributes.GetNamedItem("tipText").InnerText;
			}
		} catch (NullReferenceException) {
			XmlManager.CloseXmlDoc ();
		}
		XmlManager.CloseXmlDoc ();
	}
	/// <summary>
	/// Drops the tips array so it can be collected. The next LoadXmlTips reads the document again.
	/// </summary>
	public void RemoveTips() {
		if (tips != null) {
			tips = null;
		}
	}
	#endregion
	#region XML(Tips) LOAD,SET
	/// <summary>
	/// Same tip layout as LoadXmlTips, read from BattleTips into battleTips.
	/// </summary>
	public void LoadXmlBattleTips() {
		if (battleTips != null) {
			battleTips = null;
		}
		
		XmlManager.OpenXmlDoc ("BattleTips");
		try {
			XmlNodeList xmlData = XmlManager.GetXmlDoc().GetElementsByTagName ("Data");
			int nxmlData = xmlData.Count;
			if (nxmlData <= 0) {
				XmlManager.CloseXmlDoc ();
			}
			
			battleTips = new XmlData.XmlTips [nxmlData];
			for (int i = 0; i < nxmlData; i++) {
				battleTips[i] = new XmlData.XmlTips();
			}
			
			for (int i = 0; i < nxmlData; i++) {
				XmlNode node = xmlData.Item(i);
				XmlNamedNodeMap attributes = node.Attributes;
				battleTips[i].tipNo = int.Parse(attributes.GetNamedItem("tipNo").InnerText);
				battleTips[i].tipText = attributes.GetNamedItem("tipText").InnerText;
			}
		} catch (NullReferenceException) {
			XmlManager.CloseXmlDoc ();
		}
		XmlManager.CloseXmlDoc ();
	}
	/// <summary>
	/// Drops battleTips so it can be collected.
	/// </summary>
	public void RemoveBattleTips() {
		if (battleTips != null) {
			battleTips = null;
		}
	}
	#endregion
	
	#region XML(BattleProlog) LOAD,SET
	/// <summary>
	/// Each chapter row holds three text lines and four monster entries, each entry a bundle pack,
	/// a collection name and a sprite name.
	/// </summary>
	public void LoadXmlBattlePrologs() {
		if (prologs != null) {
			prologs = null;
		}
		
		XmlManager.OpenXmlDoc ("Battle_Prolog");
		try {
			XmlNodeList xmlData = XmlManager.GetXmlDoc().GetElementsByTagName ("Data");
			int nxmlData = xmlData.Count;
			if (nxmlData <= 0) {
				XmlManager.CloseXmlDoc ();
				return;
			}
			
			prologs = new XmlData.XmlBattleProlog [nxmlData];
			for (int i = 0; i < nxmlData; i++) {
				prologs[i] = new XmlData.XmlBattleProlog();
			}
			
			for (int i = 0; i < nxmlData; i++) {
				XmlNode node = xmlData.Item(i);
				XmlNamedNodeMap attributes = node.Attributes;
				prologs[i].chapter =int.Parse( attributes.GetNamedItem("Chapter").InnerText);
				prologs[i].text0 =attributes.GetNamedItem("Text0").InnerText;
				prologs[i].text1 =attributes.GetNamedItem("Text1").InnerText;
				prologs[i].text2 =attributes.GetNamedItem("Text2").InnerText;
				prologs[i].bundlePack0 =attributes.GetNamedItem("BundlePack0").InnerText;
				prologs[i].tk2dMonCol0 =attributes.GetNamedItem("Tk2dMonCol0").InnerText;
				prologs[i].tk2dMonSprite0 =attributes.GetNamedItem("Tk2dMonSprite0").InnerText;
				prologs[i].bundlePack1 =attributes.GetNamedItem("BundlePack1").InnerText;
				prologs[i].tk2dMonCol1 =attributes.GetNamedItem("Tk2dMonCol1").InnerText;
				prologs[i].tk2dMonSprite1 =attributes.GetNamedItem("Tk2dMonSprite1").InnerText;
				prologs[i].bundlePack2 =attributes.GetNamedItem("BundlePack2").InnerText;
				prologs[i].tk2dMonCol2 =attributes.GetNamedItem("Tk2dMonCol2").InnerText;
				prologs[i].tk2dMonSprite2 =attributes.GetNamedItem("Tk2dMonSprite2").InnerText;
				prologs[i].bundlePack3 =attributes.GetNamedItem("BundlePack3").InnerText;
				prologs[i].tk2dMonCol3 =attributes.GetNamedItem("Tk2dMonCol3").InnerText;
				prologs[i].tk2dMonSprite3 =attributes.GetNamedItem("Tk2dMonSprite3").InnerText;
			}
		} catch (NullReferenceException) {
			XmlManager.CloseXmlDoc ();
		}
		XmlManager.CloseXmlDoc ();
	}
	/// <summary>
	/// Releases the prolog array, which the next LoadXmlBattlePrologs rebuilds.
	/// </summary>
	public void RemoveBattlePrologs() {
		prologs = null;
	}
	#endregion
	#region XML(BossIntro) LOAD,SET
	/// <summary>
	/// Reads one intro text per chapter from Battle_BossIntro.
	/// </summary>
	public void LoadXmlBossIntros() {
		if (bossIntros != null) {
			bossIntros = null;
		}
		XmlManager.OpenXmlDoc ("Battle_BossIntro");
		try {
			XmlNodeList xmlData = XmlManager.GetXmlDoc().GetElementsByTagName ("Data");
			int nxmlData = xmlData.Count;
			if (nxmlData <= 0) {
				XmlManager.CloseXmlDoc ();
				return;
			}
			
			bossIntros = new XmlData.XmlBossIntro [nxmlData];
			for (int i = 0; i < nxmlData; i++) {
				bossIntros[i] = new XmlData.XmlBossIntro();
			}
			
			for (int i = 0; i < nxmlData; i++) {
				XmlNode node = xmlData.Item(i);
				XmlNamedNodeMap attributes = node.Attributes;
				bossIntros[i].chapter =int.Parse( attributes.GetNamedItem("Chapter").InnerText);
				bossIntros[i].text0 =attributes.GetNamedItem("Text0").InnerText;
			}
		} catch (NullReferenceException) {
			XmlManager.CloseXmlDoc ();
		}
		XmlManager.CloseXmlDoc ();
	}
	/// <summary>
	/// Releases the boss intro array.
	/// </summary>
	public void RemoveBossIntros() {
		bossIntros = null;
	}
	#endregion
	#region XML(PartyBonus) LOAD,SET
	/// <summary>
	/// Each party bonus row has an id, a title and integer bonuses for five base stats and six
	/// combat stats.
	/// </summary>
	public void LoadXmlPartyBonus() {
		if (partyBonus != null) {
			partyBonus = null;
		}
		
		XmlManager.OpenXmlDoc ("PartyBonus");
		try {
			XmlNodeList xmlData = XmlManager.GetXmlDoc().GetElementsByTagName ("Data");
			int nxmlData = xmlData.Count;
			if (nxmlData <= 0) {
				XmlManager.CloseXmlDoc ();
				return;
			}
			
			partyBonus = new XmlData.XmlPartyBonus [nxmlData];
			for (int i = 0; i < nxmlData; i++) {
				partyBonus[i] = new XmlData.XmlPartyBonus();
			}
			
			for (int i = 0; i < nxmlData; i++) {
				XmlNode node = xmlData.Item(i);
				XmlNamedNodeMap attributes = node.Attributes;
				partyBonus[i].id = int.Parse( attributes.GetNamedItem("Id").InnerText);
				partyBonus[i].title = attributes.GetNamedItem("Title").InnerText;
				partyBonus[i].strBns = int.Parse( attributes.GetNamedItem("StrBns").InnerText);
				partyBonus[i].dexBns = int.Parse( attributes.GetNamedItem("DexBns").InnerText);
				partyBonus[i].conBns = int.Parse( attributes.GetNamedItem("ConBns").InnerText);
				partyBonus[i].intBns = int.Parse( attributes.GetNamedItem("IntBns").InnerText);
				partyBonus[i].wisBns = int.Parse( attributes.GetNamedItem("WisBns").InnerText);
				partyBonus[i].atkBns = int.Parse( attributes.GetNamedItem("AtkBns").InnerText);
				partyBonus[i].mAtkBns = int.Parse( attributes.GetNamedItem("MatkBns").InnerText);
				partyBonus[i].defBns = int.Parse( attributes.GetNamedItem("DefBns").InnerText);
				partyBonus[i].mDefBns = int.Parse( attributes.GetNamedItem("MdefBns").InnerText);
				partyBonus[i].accBns = int.Parse( attributes.GetNamedItem("AccBns").InnerText);
				partyBonus[i].avoBns = int.Parse( attributes.GetNamedItem("AvoBns").InnerText);
			}
		} catch (NullReferenceException) {
			XmlManager.CloseXmlDoc ();
		}
		XmlManager.CloseXmlDoc ();
	}
	#endregion
	
	#region XML(ChapterLoadInfo) LOAD,SET
	/// <summary>
	/// Reads one loading text per chapter from Chapter_LoadInfo.
	/// </summary>
	public void LoadXmlChapterLoadInfo() {
		if (chapterInfos != null) {
			chapterInfos = null;
		}
		
		XmlManager.OpenXmlDoc ("Chapter_LoadInfo");
		try {
			XmlNodeList xmlData = XmlManager.GetXmlDoc().GetElementsByTagName ("Data");
			int nxmlData = xmlData.Count;
			if (nxmlData <= 0) {
				XmlManager.CloseXmlDoc ();
				return;
			}
			
			chapterInfos = new XmlData.XmlChapterInfo [nxmlData];
			for (int i = 0; i < nxmlData; i++) {
				chapterInfos[i] = new XmlData.XmlChapterInfo();
			}
			
			for (int i = 0; i < nxmlData; i++) {
				XmlNode node = xmlData.Item(i);
				XmlNamedNodeMap attributes = node.Attributes;
				chapterInfos[i].chapter =int.Parse( attributes.GetNamedItem("Chapter").InnerText);
				chapterInfos[i].text =attributes.GetNamedItem("Text").InnerText;
			}
		} catch (NullReferenceException) {
			XmlManager.CloseXmlDoc ();
		}
		XmlManager.CloseXmlDoc ();
	}
	#endregion
	
	#region XML(StarShop) LOAD,SET
	/// <summary>
	/// Each store row holds a number, name, three in-app product codes, art, category, an event
	/// type with an integer sale rate, a price type, two float prices, the item type, and base and
	/// bonus quantities.
	/// </summary>
	public void LoadXmlStarShop() {
		if (starShop != null) {
			starShop = null;
		}
		
		XmlManager.OpenXmlDoc ("Starshop");
		try {
			XmlNodeList xmlData = XmlManager.GetXmlDoc().GetElementsByTagName ("Data");
			int nxmlData = xmlData.Count;
			if (nxmlData <= 0) {
				XmlManager.CloseXmlDoc ();
				return;
			}
			
			starShop = new XmlData.XmlStarShop [nxmlData];
			for (int i = 0; i < nxmlData; i++) {
				starShop[i] = new XmlData.XmlStarShop();
			}
			
			for (int i = 0; i < nxmlData; i++) {
				XmlNode node = xmlData.Item(i);
				XmlNamedNodeMap attributes = node.Attributes;
				
				starShop[i].no = int.Parse(attributes.GetNamedItem("no").InnerText);
				starShop[i].name =attributes.GetNamedItem("Name").InnerText;
				starShop[i].inappCodeIOS =attributes.GetNamedItem("InappCodeIOS").InnerText;
				starShop[i].inappCodeAndroid =attributes.GetNamedItem("InappCodeAndroid").InnerText;
				starShop[i].inappTStorePID =attributes.GetNamedItem("InappTStorePID").InnerText;
				starShop[i].atlas =attributes.GetNamedItem("Atlas").InnerText;
				starShop[i].sprite =attributes.GetNamedItem("Sprite").InnerText;
				starShop[i].category =attributes.GetNamedItem("category").InnerText;
				starShop[i].eventType =attributes.GetNamedItem("eventType").InnerText;
				starShop[i].eventSaleRate = int.Parse(attributes.GetNamedItem("eventSaleRate").InnerText);
				starShop[i].priceType =attributes.GetNamedItem("PriceType").InnerText;
				starShop[i].price = float.Parse(attributes.GetNamedItem("Price").InnerText);
				starShop[i].priceTS = float.Parse(attributes.GetNamedItem("PriceTS").InnerText);
				starShop[i].itemType =attributes.GetNamedItem("ItemType").InnerText;
				starShop[i].itemQuantity = int.Parse(attributes.GetNamedItem("ItemQuantity").InnerText);
				starShop[i].itemQuantityBonus = int.Parse(attributes.GetNamedItem("ItemQuantityBonus").InnerText);
				starShop[i].explainText =attributes.GetNamedItem("ExplainText").InnerText;
			}
		} catch (NullReferenceException) {
			XmlManager.CloseXmlDoc ();
		}
		XmlManager.CloseXmlDoc ();
	}
	#endregion
	
	public XmlData.XmlDungeonInfo GetDungeonInfo(int chapter, int stage, int difficult) {
		// Assumes 10 stages per chapter and 4 difficulties per stage, with difficulty counted from
		// 0. For example, chapter 2, stage 3, difficulty 1 gives 40 + 8 + 1 = 49.
		int index = (chapter-1)*40 + (stage-1)*4 + difficult;
		// Values outside the table's range throw IndexOutOfRangeException, since nothing checks
		// the index first.
		return this.dungeonInfo[index];
	}
	
	/// <summary>
	/// Linear search by English name that returns the first matching position, or -1 when no
	/// building matches.
	/// </summary>
	public int GetBdArrayIndex(string bdNameEng) {
		for (int i=0; i<this.buildings.Length; i++) {
			if(this.buildings[i].bdNameEng == bdNameEng) {
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Linear search by the Index attribute value rather than by array position, with -1 when
	/// nothing matches.
	/// </summary>
	public int GetBdArrayIndex(int bdIndex) {
		for (int i=0; i<this.buildings.Length; i++) {
			if(this.buildings[i].bdIndex == bdIndex) {
				return i;
			}
		}
		return -1;
	}

	#region QUEST
	/// <summary>
	/// Returns the position of the first quest with this number, or -1.
	/// </summary>
	public int GetQuestArrayIndex(int questNo) {
		for (int i=0; i<this.quests.Length; i++) {
			if(this.quests[i].questNo == questNo) {
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Collects a quest's sub-quests, placing each at the position given by its subQuestNo.
	/// List.Insert accepts an index only up to the current count, so matching rows must be numbered
	/// from 0 and appear in order. With rows 0, 1, 2 in document order, each insert lands at the
	/// end.
	/// </summary>
	public List<XmlData.XmlSubQuests> GetSubQuestForQuestNo(int questNo) {
		List<XmlData.XmlSubQuests> list = new List<XmlData.XmlSubQuests>();
		foreach(XmlData.XmlSubQuests sub in this.subQuests) {
			if(sub.questNo == questNo) {
				list.Insert(sub.subQuestNo, sub);
			}
		}
		return list;
	}

	/// <summary>
	/// Counts the sub-quests belonging to the quest without building a list.
	/// </summary>
	public int GetSubQuestNumForQuestNo(int questNo) {
		int count = 0;
		foreach(XmlData.XmlSubQuests sub in this.subQuests) {
			if(sub.questNo == questNo) {
				++count;
			}
		}
		return count;
	}

	/// <summary>
	/// Returns the first sub-quest that matches both numbers, or a Nullable with no value when none
	/// does.
	/// </summary>
	public XmlData.XmlSubQuests? GetSubQuest(int questNo, int subQuestNo) {
		XmlData.XmlSubQuests? sub_quest = new XmlData.XmlSubQuests?();
		for (int i=0; i<this.subQuests.Length; i++) {
			if(this.subQuests[i].questNo == questNo && this.subQuests[i].subQuestNo == subQuestNo) {
				return this.subQuests[i];
			}
		}
		return sub_quest;
	}

	/// <summary>
	/// Same match as GetSubQuest but returns the array position, or -1.
	/// </summary>
	public int GetSubQuestIndex(int questNo, int subQuestNo) {
		for (int i=0; i<this.subQuests.Length; i++) {
			if(this.subQuests[i].questNo == questNo && this.subQuests[i].subQuestNo == subQuestNo) {
				return i;
			}
		}
		return -1;
	}
	#endregion

	#region TUTORIAL
	/// <summary>
	/// Returns the tutorial whose no matches, searching in array order. When the array is null or
	/// nothing matches, it returns a new default instance instead of null.
	/// </summary>
	public XmlData.XmlTutorials GetTutorial(int tutoIndex) {
		if (this.tutorials != null) {
			for (int i = 0; i < this.tutorials.Length; i++) {
				if (this.tutorials[i].no == tutoIndex) {
					return this.tutorials [i];
				}
			}
		}
		return new XmlData.XmlTutorials ();
	}
	#endregion

	#region ITEM
	/// <summary>
	/// Looks up the display name by matching the item's sprite name in the info table for its slot,
	/// since items copy their sprite name from their info row. The first match wins, so info rows
	/// sharing a sprite resolve to the earlier row's name. An unknown slot or sprite gives an empty
	/// string.
	/// </summary>
	public string GetItemName(XmlData.XmlItem item) {
		if (item.itemType == HeroItemType.Weapon) {
			for (int i=0; i<Instance.weaponInfos.Length; i++) {
				if (Instance.weaponInfos[i].spriteName == item.spriteName) {
					return Instance.weaponInfos[i].itemName;
				}
			}					
		} else if (item.itemType == HeroItemType.Head) {
			for (int i=0; i<Instance.headInfos.Length; i++) {
				if (Instance.headInfos[i].spriteName == item.spriteName) {
					return Instance.headInfos[i].itemName;
				}
			}					
		} else if (item.itemType == HeroItemType.Armor) {
			for (int i=0; i<Instance.armorInfos.Length; i++) {
				if (Instance.armorInfos[i].spriteName == item.spriteName) {
					return Instance.armorInfos[i].itemName;
				}
			}					
		} else if (item.itemType == HeroItemType.Accessory) {
			for (int i=0; i<Instance.accessoryInfos.Length; i++) {
				if (Instance.accessoryInfos[i].spriteName == item.spriteName) {
					return Instance.accessoryInfos[i].itemName;
				}
			}					
		}
		return string.Empty;
	}
	/// <summary>
	/// Same sprite-name lookup as GetItemName, returning the info row's explanation text instead.
	/// </summary>
	public string GetItemText(XmlData.XmlItem item) {
		if (item.itemType == HeroItemType.Weapon) {
			for (int i=0; i<Instance.weaponInfos.Length; i++) {
				if (Instance.weaponInfos[i].spriteName == item.spriteName) {
					return Instance.weaponInfos[i].explainText;
				}
			}					
		} else if (item.itemType == HeroItemType.Head) {
			for (int i=0; i<Instance.headInfos.Length; i++) {
				if (Instance.headInfos[i].spriteName == item.spriteName) {
					return Instance.headInfos[i].explainText;
				}
			}					
		} else if (item.itemType == HeroItemType.Armor) {
			for (int i=0; i<Instance.armorInfos.Length; i++) {
				if (Instance.armorInfos[i].spriteName == item.spriteName) {
					return Instance.armorInfos[i].explainText;
				}
			}					
		} else if (item.itemType == HeroItemType.Accessory) {
			for (int i=0; i<Instance.accessoryInfos.Length; i++) {
				if (Instance.accessoryInfos[i].spriteName == item.spriteName) {
					return Instance.accessoryInfos[i].explainText;
				}
			}					
		}
		return string.Empty;
	}
	#endregion
	#region enum
	/// <summary>
	/// Numeric values follow declaration order, with None at 0. CreateUsableEquipItem maps these by
	/// member, and since None and Neck have no mapping there, they go to its random branch.
	/// </summary>
	public enum ItemClass {
		None,
		Sword,
		Spear,
		Bow,
		Helmet,
		Tunic,
		Ring,
		Neck,
		Armor,
		Robe,
		Club,
		Knuckle,
		Wand
	}
	// 유저 컨텐츠 내 용병 전직을 위한 직업 enum (2행 10열)
	public enum JobClass {
		/// <summary>
		/// CreateSetPackageEquipItems has a branch for each of these six values.
		/// </summary>
		Slayer,
		Destroyer,
		Lancer,
		Fighter,
		Magician,
		Hunter
	}
	#endregion
}
