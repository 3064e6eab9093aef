/*
 * Numeric codes for the game, kept as static int fields grouped by topic: battle side, game phase,
 * stat slots, actions, character and monster kinds, skills, effects, passives, traps, buffs, AI
 * modes and UI states. Each group has its own numbering, mostly starting at 0 through a field with
 * no initializer. So the same number recurs from group to group, and a value only has meaning
 * within its group.
 */
using UnityEngine;

/// <summary>
/// These are mutable static fields rather than const, so they cannot be used as switch case labels
/// or attribute arguments, and assigning one at run time changes what every later comparison
/// against it means.
/// </summary>
public static class CodeDefine {
	/// <summary>
	/// A field here with no initializer holds the int default 0, so BTLPOS_NONE is 0 and every
	/// field written the same way below is the zero member of its group.
	/// </summary>
	public static int BTLPOS_NONE;
	public static int BTLPOS_ATTACK = 1;
	public static int BTLPOS_DEFENCE = 2;
	/// <summary>
	/// Phase codes rise by one from GAME_INIT at 0 to GAME_POPPAUSE at 13 with no gaps, so any
	/// value outside 0..13 matches no phase.
	/// </summary>
	public static int GAME_INIT;
	public static int GAME_PROLOG = 1;
	public static int GAME_STARTING_MOVE = 2;
	public static int GAME_BATTLE_TUTORIAL = 3;
	public static int GAME_BATTLE_TUTORIAL_RUNNING = 4;
	public static int GAME_START = 5;
	public static int GAME_BATTLE = 6;
	public static int GAME_FINISHATTACK = 7;
	public static int GAME_END = 8;
	public static int GAME_ACCOUNT = 9;
	public static int GAME_CONTINUE = 10;
	public static int GAME_MAPSET = 11;
	public static int GAME_BOSSINTRO = 12;
	public static int GAME_POPPAUSE = 13;
	/// <summary>
	/// Stat slots pair each current value with its maximum at the next number: HP 2 and MAXHP 3, MP
	/// 4 and MAXMP 5, EXP 6 and MAXEXP 7, with DATA_ID at 0 and DATA_LEVEL at 1.
	/// </summary>
	public static int DATA_ID;
	public static int DATA_LEVEL = 1;
	public static int DATA_HP = 2;
	public static int DATA_MAXHP = 3;
	public static int DATA_MP = 4;
	public static int DATA_MAXMP = 5;
	public static int DATA_EXP = 6;
	public static int DATA_MAXEXP = 7;
	/// <summary>
	/// FRIEND is 0 and ENEMY 1, so an int side left at its default reads as FRIEND; RIGHT and LEFT
	/// below follow the same pattern, with RIGHT at 0.
	/// </summary>
	public static int FRIEND;
	public static int ENEMY = 1;
	/// <summary>
	/// Action codes run 0 to 11; ATTACK3 and ATTACK4 come after SLEEP at 10 and 11, not beside
	/// ATTACK2 at 4, so a value range such as 3..4 covers only the first two attacks.
	/// </summary>
	public static int STAND;
	public static int MOVE = 1;
	public static int HIT = 2;
	public static int ATTACK = 3;
	public static int ATTACK2 = 4;
	public static int SKILL = 5;
	public static int SKILL2 = 6;
	public static int BUFF = 7;
	public static int DEAD = 8;
	public static int SLEEP = 9;
	public static int ATTACK3 = 10;
	public static int ATTACK4 = 11;
	public static int RIGHT;
	public static int LEFT = 1;
	public static int CAMERA_DEFAULT;
	public static int CAMERA_ZOOMIN = 1;
	public static int CAMERA_ZOOMOUT = 2;
	public static int CAMERA_MOVE = 3;
	public static int CAMERA_MOVE_PLAYERBACK = 4;
	public static int CAMERA_MOVE_STOP = 5;
	public static int SHAKE_VERTICAL;
	public static int SHAKE_HORIZONTAL = 1;
	/// <summary>
	/// Character kinds run 0 to 5; HERO 0 and ENEMYHERO 4, and BOT 2 and ENEMYBOT 5, are distinct
	/// codes, so a check for one does not match the other.
	/// </summary>
	public static int CHARTYPE_HERO;
	public static int CHARTYPE_BOSS = 1;
	public static int CHARTYPE_BOT = 2;
	public static int CHARTYPE_MONSTER = 3;
	public static int CHARTYPE_ENEMYHERO = 4;
	public static int CHARTYPE_ENEMYBOT = 5;
	/// <summary>
	/// HERO_00_MAX is 0 and the hero ids run 1 to 23 with no gaps, each equal to the two digits in
	/// its name, for example HERO_07_BELICA is 7.
	/// </summary>
	public static int HERO_00_MAX;
	public static int HERO_01_RAY = 1;
	public static int HERO_02_SHAPE = 2;
	public static int HERO_03_RAKELS = 3;
	public static int HERO_04_RODERE = 4;
	public static int HERO_05_OXHORN = 5;
	public static int HERO_06_STING = 6;
	public static int HERO_07_BELICA = 7;
	public static int HERO_08_RALP = 8;
	public static int HERO_09_GREGORY = 9;
	public static int HERO_10_NAOMI = 10;
	public static int HERO_11_RAUL = 11;
	public static int HERO_12_FLEBERE = 12;
	public static int HERO_13_PECINATE = 13;
	public static int HERO_14_HONET = 14;
	public static int HERO_15_RIM = 15;
	public static int HERO_16_ROBIN = 16;
	public static int HERO_17_CIEL = 17;
	public static int HERO_18_MARKER = 18;
	public static int HERO_19_BELEDIN = 19;
	public static int HERO_20_EDAN = 20;
	public static int HERO_21_RINDA = 21;
	public static int HERO_22_CAILA = 22;
	public static int HERO_23_NELIA = 23;
	public static int BOT_SWORD;
	public static int BOT_SPEAR = 1;
	public static int BOT_BOW = 2;
	public static int BOT_MAGE = 3;
	public static int BOT_HEAL = 4;
	/// <summary>
	/// Tier 1 goblins and orcs sit at 0..5, bosses and mid-bosses at 6..13, then tiers 2, 3 and 4
	/// in blocks of six at 14..19, 20..25 and 26..31. Each block runs goblin mace, spear, bow, then
	/// orc mace, spear, bow. The weapon cannot be read from one formula on the value: goblin mace
	/// is 0 in tier 1 but 14 in tier 2.
	/// </summary>
	public static int MONSTER_GOBLIN1_MACE;
	public static int MONSTER_GOBLIN1_SPEAR = 1;
	public static int MONSTER_GOBLIN1_BOW = 2;
	public static int MONSTER_ORC1_MACE = 3;
	public static int MONSTER_ORC1_SPEAR = 4;
	public static int MONSTER_ORC1_BOW = 5;
	public static int MONSTER_MBOSS00 = 6;
	public static int MONSTER_BOSS00 = 7;
	public static int MONSTER_BOSS01 = 8;
	public static int MONSTER_BOSS02 = 9;
	public static int MONSTER_BOSS03 = 10;
	public static int MONSTER_MBOSS01 = 11;
	public static int MONSTER_MBOSS02 = 12;
	public static int MONSTER_MBOSS03 = 13;
	public static int MONSTER_GOBLIN2_MACE = 14;
	public static int MONSTER_GOBLIN2_SPEAR = 15;
	public static int MONSTER_GOBLIN2_BOW = 16;
	public static int MONSTER_ORC2_MACE = 17;
	public static int MONSTER_ORC2_SPEAR = 18;
	public static int MONSTER_ORC2_BOW = 19;
	public static int MONSTER_GOBLIN3_MACE = 20;
	public static int MONSTER_GOBLIN3_SPEAR = 21;
	public static int MONSTER_GOBLIN3_BOW = 22;
	public static int MONSTER_ORC3_MACE = 23;
	public static int MONSTER_ORC3_SPEAR = 24;
	public static int MONSTER_ORC3_BOW = 25;
	public static int MONSTER_GOBLIN4_MACE = 26;
	public static int MONSTER_GOBLIN4_SPEAR = 27;
	public static int MONSTER_GOBLIN4_BOW = 28;
	public static int MONSTER_ORC4_MACE = 29;
	public static int MONSTER_ORC4_SPEAR = 30;
	public static int MONSTER_ORC4_BOW = 31;
	public static int HPBAR_WHITE;
	public static int HPBAR_YELLOW = 1;
	public static int HPBAR_BLUE = 2;
	public static int HPBAR_SUBBOSS = 3;
	public static int HPBAR_BOSS = 4;
	public static int MISSON_ALLKILL;
	public static int MISSON_BOSS = 1;
	public static int MISSON_VSHERO = 2;
        //ゲージ増加タイプ
    public static int INSTANT;
	/// <summary>
	/// INSTANT has no initializer and so is 0, making the gauge types INSTANT 0, SHOT 1, SUBEFT 2,
	/// TIME 3.
	/// </summary>
	public static int SHOT = 1;
	public static int SUBEFT = 2;
	public static int TIME = 3;
	/// <summary>
	/// ALPHA_FADEIN is 0 while ALPHA_NONE is -1, so an alpha mode left at the default int means
	/// fade-in, not none.
	/// </summary>
	public static int ALPHA_FADEIN;
	public static int ALPHA_NONE = -1;
	public static int ALPHA_FADEOUT = 1;
	public static int ALPHA_BLINK = 2;
	public static int BLEND_BLACK;
	public static int BLEND_WHITE = 1;
	public static int PUSH_GRAVITY;
	public static int PUSH_REPULSION = 1;
	public static int PUSH_HIT = 2;
	/// <summary>
	/// SKILL_SLASH_DOWN00 is 0 and SKILL_NONE is -1, so a skill field left at 0 names SLASH_DOWN00
	/// rather than no skill.
	/// </summary>
	public static int SKILL_SLASH_DOWN00;
	public static int SKILL_NONE = -1;
	public static int SKILL_SLASH00 = 1;
	public static int SKILL_SLASH_UP00 = 2;
	public static int SKILL_PIERCE00 = 3;
	public static int SKILL_STRIKE00 = 4;
	public static int SKILL_MAGIC00 = 5;
	public static int SKILL_ARROW_HERO04 = 6;
	public static int SKILL_ARROW_GOBLIN02 = 7;
	public static int SKILL_EARTHBREAK = 8;
	public static int SKILL_WINDCUTTER = 9;
	public static int SKILL_BLUNTSHOCK = 10;
	public static int SKILL_FATALSPEAR = 11;
	public static int SKILL_STRIKE01 = 12;
	public static int SKILL_ENERGYBALL = 13;
	public static int SKILL_MULTYSHOT = 14;
	public static int SKILL_DASH = 15;
	public static int SKILL_BACKSTEP = 16;
	public static int SKILL_BATTLECOMMAND = 17;
	public static int SKILL_BATTLECRY = 18;
	public static int SKILL_EAGLEEYE = 19;
	public static int SKILL_BLOODREVENGE = 20;
	public static int SKILL_WINDSTEP = 21;
	public static int SKILL_FINGERSNAP = 22;
	public static int SKILL_HEALING = 23;
	public static int SKILL_ARMORBREAK = 24;
	public static int SKILL_WEAPONBREAK = 25;
	/// <summary>
	/// Skill values jump here from SKILL_WEAPONBREAK at 25 to 29; no field in this class holds 26,
	/// 27 or 28, so a loop over the skill range meets three values without a name.
	/// </summary>
	public static int SKILL_ARROW_ORC02 = 29;
	public static int SKILL_SLASH_UP01 = 30;
	public static int SKILL_SLASH01 = 31;
	public static int SKILL_BOTHEALING = 32;
	public static int SKILL_MUSCLEUP = 33;
	public static int SKILL_CRITICALSLASH = 34;
	public static int SKILL_ROOTPIERCE = 35;
	public static int SKILL_ARROWWALL = 36;
	public static int SKILL_PIERCESHOWER = 37;
	public static int SKILL_WHIRLWIND = 38;
	public static int SKILL_HELLFIRE = 39;
	public static int SKILL_STATBOOST = 40;
	public static int SKILL_SLASH_UP02 = 41;
	public static int SKILL_SLASHPOW00 = 42;
	public static int SKILL_PIERCE01_UP = 43;
	public static int SKILL_PIERCE01_DOWN = 44;
	public static int SKILL_SLASH_UP03 = 45;
	public static int SKILL_PIERCEPOW01 = 46;
	public static int SKILL_SLASHWAVE = 47;
	public static int SKILL_SLASH_UP04 = 48;
	public static int SKILL_STRIKEPOW00 = 49;
	public static int SKILL_SLASHDOWNPOW00 = 50;
	public static int SKILL_MAGICPOW00 = 51;
	public static int SKILL_ARROW_HERO04_2 = 52;
	public static int SKILL_ARROWPOW_HERO04 = 53;
	public static int SKILL_SWORDFIELD = 54;
	//ボス
	public static int SKILL_SLASH02 = 55;
	/// <summary>
	/// Skill numbering carries on from SKILL_SLASH02 at 55 without restarting and ends at
	/// SKILL_GIANTFURY 79, so every value from 0 to 79 except 26..28 has a skill name, plus -1 for
	/// none.
	/// </summary>
	public static int SKILL_SLASH_DOWN01 = 56;
	public static int SKILL_SLASH_UP05 = 57;
	public static int SKILL_EARTHQUAKE = 58;
	public static int SKILL_GIANTSWING = 59;
	public static int SKILL_FROGSTAMP = 60;
	public static int SKILL_SWITCH = 61;
	public static int SKILL_DRAGONFANG = 62;
	public static int SKILL_FLAMEBLOW = 63;
	public static int SKILL_BEASTCRY = 64;
	public static int SKILL_ICYDAGGER = 65;
	public static int SKILL_BREAKSOUL = 66;
	public static int SKILL_FLAMEARROW = 67;
	public static int SKILL_PLANTEDBOMB = 68;
	public static int SKILL_PLANTEDBOMBTRIGGER = 69;
	public static int SKILL_THUNDERBLADE = 70;
	public static int SKILL_TORNADO = 71;
	public static int SKILL_RQ78 = 72;
	public static int SKILL_STARVOICE = 73;
	public static int SKILL_SPIRITARROW = 74;
	public static int SKILL_ICICLE = 75;
	public static int SKILL_STONEPIERCE = 76;
	public static int SKILL_FLAMEBOSSRUSH = 77;
	public static int SKILL_HELLFIREBOSS = 78;
	public static int SKILL_GIANTFURY = 79;
	
	/// <summary>
	/// Hit and cast effect codes share one run from 0 to 48: HIT_NORMAL_A 0 up to HIT_MAGIC00_CRI
	/// 5, then the casting and cast codes from 6 to 48, where CASTING_02_HELLFIRE 8 comes before
	/// CASTING_02 9.
	/// </summary>
	public static int HIT_NORMAL_A;
	public static int HIT_NORMAL_B = 1;
	public static int HIT_NORMAL_C = 2;
	public static int HIT_NORMAL_CRI = 3;
	public static int HIT_MAGIC00 = 4;
	public static int HIT_MAGIC00_CRI = 5;
	public static int CASTING_00 = 6;
	public static int CASTING_01 = 7;
	public static int CASTING_02_HELLFIRE = 8;
	public static int CASTING_02 = 9;
	public static int CASTDASH00 = 10;
	public static int CASTDASH01 = 11;
	public static int CAST_MAGIC00 = 12;
	public static int CAST_EARTHBREAK = 13;
	public static int CAST_BATTLECOMMAND = 14;
	public static int CAST_BATTLECRY = 15;
	public static int CAST_EAGLEEYE = 16;
	public static int CAST_WINDSTEP = 17;
	public static int CAST_BLOODREVENGE = 18;
	public static int CAST_FINGERSNAP = 19;
	public static int CAST_HEALING = 20;
	public static int CAST_ARMORBREAK = 21;
	public static int CAST_WEAPONBREAK = 22;
	public static int CAST_ARROWWALL = 23;
	public static int CAST_MUSCLEUP = 24;
	public static int CAST_STATBOOST = 25;
	public static int CAST_HELLFIRE = 26;
	public static int CAST_SLASHWAVE = 27;
	public static int CAST_ARROWPOW = 28;
	public static int CAST_SLASHDOWN00 = 29;
	public static int CAST_BOTHEALING = 30;
	public static int CAST_TAG = 31;
	public static int CAST_SOMBOSS00 = 32;
	public static int CAST_SOMBOSS01 = 33;
	public static int CAST_DEADHERO = 34;
	public static int CAST_DEADBOSS00 = 35;
	public static int CAST_DEADBOSS01 = 36;
	public static int CAST_GIANTSWING = 37;
	public static int CAST_FROGSTAMP00 = 38;
	public static int CAST_FROGSTAMP01 = 39;
	public static int CAST_SWITCH = 40;
	public static int CAST_ICYDAGGER = 41;
	public static int CAST_BREAKSOUL = 42;
	public static int CAST_PLANTEDBOMB = 43;
	public static int CAST_STARVOICE00 = 44;
	public static int CAST_STARVOICE01 = 45;
	public static int CAST_ICICLE = 46;
	public static int CAST_HELLFIREBOSS00 = 47;
	public static int CAST_HELLFIREBOSS = 48;
	/// <summary>
	/// PASSIVE_NONE is 0 and the passives run 1 to 23 with no gaps, unlike the skill and buff
	/// groups where the empty value is -1.
	/// </summary>
	public static int PASSIVE_NONE;
	public static int PASSIVE_HEAVYARMOR = 1;
	public static int PASSIVE_LIGHTARMOR = 2;
	public static int PASSIVE_ROBE = 3;
	public static int PASSIVE_HPRECOVERY = 4;
	public static int PASSIVE_HPBOOST = 5;
	public static int PASSIVE_MPRECOVERY = 6;
	public static int PASSIVE_MPBOOST = 7;
	public static int PASSIVE_RESOLVE = 8;
	public static int PASSIVE_REVENGE = 9;
	public static int PASSIVE_IRONWALL = 10;
	public static int PASSIVE_PINPOINT = 11;
	public static int PASSIVE_FINISHUP = 12;
	public static int PASSIVE_WINWIN = 13;
	public static int PASSIVE_HARDLAND = 14;
	public static int PASSIVE_SOFTWIND = 15;
	public static int PASSIVE_BUTTERFLY = 16;
	public static int PASSIVE_HPDRAIN = 17;
	public static int PASSIVE_COMMANDER = 18;
	public static int PASSIVE_UNTOUCHERBLE = 19;
	public static int PASSIVE_ENVYFLAME = 20;
	public static int PASSIVE_BINDER = 21;
	public static int PASSIVE_SILENCER = 22;
	public static int PASSIVE_BLOWER = 23;
	/// <summary>
	/// Trap codes run 0 to 34 in one sequence, with a trap's trigger, cast and effect stages given
	/// separate consecutive numbers where they exist, for example the spear trap at 0, 1, 2 and the
	/// fallen rock at 19, 20, 21.
	/// </summary>
	public static int TRAP_SPEARTRAP_TRIGGER;
	public static int TRAP_SPEARTRAP_CAST = 1;
	public static int TRAP_SPEARTRAP = 2;
	public static int TRAP_BOMBTRAP_CAST0 = 3;
	public static int TRAP_BOMBTRAP_CAST1 = 4;
	public static int TRAP_BOMBTRAP = 5;
	public static int TRAP_FIRETRAP_DOWN_CAST = 6;
	public static int TRAP_FIRETRAP_DOWN = 7;
	public static int TRAP_FIRETRAP_UP_CAST = 8;
	public static int TRAP_FIRETRAP_UP = 9;
	public static int TRAP_FIRECONTACT_DOWN_TRIGGER = 10;
	public static int TRAP_FIRECONTACT_DOWN_CAST = 11;
	public static int TRAP_FIRECONTACT_UP_TRIGGER = 12;
	public static int TRAP_FIRECONTACT_UP_CAST = 13;
	public static int TRAP_SWAMPC00 = 14;
	public static int TRAP_SWAMPC01 = 15;
	public static int TRAP_SWAMPC02 = 16;
	public static int TRAP_SWAMPC03 = 17;
	public static int TRAP_SWAMPC04 = 18;
	public static int TRAP_FALLENROCK_TRIGGER = 19;
	public static int TRAP_FALLENROCK_CAST = 20;
	public static int TRAP_FALLENROCK = 21;
	public static int TRAP_ROCKRUSH_CAST_A = 22;
	public static int TRAP_ROCKRUSH_CAST_B = 23;
	public static int TRAP_ROCKRUSH_A = 24;
	public static int TRAP_ROCKRUSH_B = 25;
	public static int TRAP_WOODRUSH_CAST_A_UP = 26;
	public static int TRAP_WOODRUSH_CAST_A_DOWN = 27;
	public static int TRAP_WOODRUSH_CAST_B = 28;
	public static int TRAP_WOODRUSH_LEFT = 29;
	public static int TRAP_WOODRUSH_RIGHT = 30;
	public static int TRAP_JAIL_CAST0_FRONT = 31;
	public static int TRAP_JAIL_CAST0_REAR = 32;
	public static int TRAP_JAIL_CAST1_FRONT = 33;
	public static int TRAP_JAIL_CAST1_REAR = 34;
	/// <summary>
	/// Trap generator kinds are a separate 0..3 numbering: TRAPGEN_FALLENROCK is 1 while
	/// TRAP_FALLENROCK is 21, so values from the two groups cannot stand in for each other.
	/// </summary>
	public static int TRAPGEN_SINGLE;
	public static int TRAPGEN_FALLENROCK = 1;
	public static int TRAPGEN_FIRE = 2;
	public static int TRAPGEN_FIRECONTACT = 3;
	public static int EFTTYPE_NONE;
	public static int EFTTYPE_PHYSICAL = 1;
	public static int EFTTYPE_MAGIC = 2;
	public static int TGTSORT_ENEMY;
	public static int TGTSORT_FRIEND = 1;
	public static int TGTSORT_MYSELF = 2;
	public static int TGTSORT_OTHERALL = 3;
	public static int TGTSORT_ALL = 4;
	/// <summary>
	/// MASS_CHAPTER02 holds 1 and MASS_CHAPTER01 holds 2, so the value order is CHAPTER00, 02, 01,
	/// 03, 04; code comparing these has to use the fields, since the number in a name does not give
	/// its value.
	/// </summary>
	public static int MASS_CHAPTER00;
	public static int MASS_CHAPTER02 = 1;
	public static int MASS_CHAPTER01 = 2;
	public static int MASS_CHAPTER03 = 3;
	public static int MASS_CHAPTER04 = 4;
	/// <summary>
	/// MASS_NONE and MASS_BREAK form a second pair that reuses 0 and 1, the same numbers as
	/// MASS_CHAPTER00 and MASS_CHAPTER02.
	/// </summary>
	public static int MASS_NONE;
	public static int MASS_BREAK = 1;
	//Item
	public static int ETC_HPCURE00;
	public static int ETC_HPCURE01 = 1;
	public static int ETC_HPCURE02 = 2;
	public static int ETC_MPCURE00 = 3;
	public static int ETC_MPCURE01 = 4;
	public static int ETC_MPCURE02 = 5;
	public static int ETC_GOLDADD00 = 6;
	public static int ETC_GOLDADD01 = 7;
	public static int ETC_GOLDADD02 = 8;
	public static int ETC_GOLDADD03 = 9;

	//NumberFlow
	public static int FLOW_NUM_DAMAGE_HERO;
	/// <summary>
	/// FLOW_NUM_DAMAGE_HERO above is 0; damage numbers come in normal and critical pairs, 0 and 1
	/// for heroes and 2 and 3 for the other pair, so each critical code is its normal code plus 1.
	/// </summary>
	public static int FLOW_NUM_DAMAGE_CRI_HERO = 1;
	public static int FLOW_NUM_DAMAGE = 2;
	public static int FLOW_NUM_DAMAGE_CRI = 3;
	public static int FLOW_NUM_MP_CURE = 4;
	public static int FLOW_NUM_HP_CURE = 5;
	public static int FLOW_MISS = 6;
	public static int FLOW_SMASH = 7;

	//Buff
	public static int BUFF_NONE = -1;
	/// <summary>
	/// BUFF_BATTLECOMMAND is 1 while BUFF_BATTLECOMMAND_GEN, with no initializer, is 0. This pair
	/// therefore runs opposite to the later _GEN pairs, where the _GEN code is the lower one, such
	/// as BATTLECRY_GEN 2 and BATTLECRY 3, or HEALING_GEN 8 and HEALING 9.
	/// </summary>
	public static int BUFF_BATTLECOMMAND = 1;
	public static int BUFF_BATTLECOMMAND_GEN;
	public static int BUFF_BATTLECRY_GEN = 2;
	public static int BUFF_BATTLECRY = 3;
	public static int BUFF_EAGLEEYE = 4;
	public static int BUFF_BLOODREVENGE = 5;
	public static int BUFF_WINDSTEP = 6;	
	public static int BUFF_FINGERSNAP = 7;
	public static int BUFF_HEALING_GEN = 8;
	public static int BUFF_HEALING = 9;
	public static int BUFF_ARMORBREAK_GEN = 10;
	public static int BUFF_ARMORBREAK = 11;
	public static int BUFF_WEAPONBREAK_GEN = 12;
	public static int BUFF_WEAPONBREAK = 13;
	public static int BUFF_MUSCLEUP = 14;
	public static int BUFF_STATBOOST_F = 15;
	public static int BUFF_STATBOOST_B = 16;
	public static int BUFF_IRONWALL = 17;
	public static int BUFF_PINPOINT = 18;
	public static int BUFF_COMMANDER = 19;
	public static int BUFF_ENVYFLAME = 20;
	public static int BUFF_SWORDFIELD_F = 21;
	public static int BUFF_SWORDFIELD_B = 22;
	public static int BUFF_DASH = 23;
	public static int BUFF_BACKSTEP = 24;
	public static int BUFF_BIND = 25;
	public static int BUFF_SILENCE = 26;
	public static int BUFF_BLOODY = 27;
	public static int BUFF_STUN = 28;
	public static int BUFF_ICE = 29;
	public static int BUFF_STAR_ALLATKUP = 30;
	public static int BUFF_STAR_ALLDEFUP = 31;
	public static int BUFF_STAR_IMUNE = 32;
	public static int BUFF_SWITCH = 33;
	public static int BUFF_FLAMEBLOW = 34;
	public static int BUFF_BEASTCRY = 35;
	public static int BUFF_FLAMEARROW = 36;
	public static int BUFF_PLANTEDBOMB = 37;
	public static int BUFF_RQ78 = 38;
	public static int BUFF_STARVOICE = 39;
	public static int BUFF_SPIRITARROW = 40;
	public static int BUFF_ICICLE = 41;
	public static int BUFF_FLAMEBOSSRUSH = 42;
	public static int BUFF_HELLFIREBOSS = 43;
	/// <summary>
	/// Buff codes reach 44 with BUFF_SWAMP, so with BUFF_NONE at -1 the named range is -1..44 with
	/// every number in it used.
	/// </summary>
	public static int BUFF_SWAMP = 44;
	
	//Color
	public static int COLOR_WHITE;
	public static int COLOR_BLACK = 1;
	public static int COLOR_RED = 2;
	public static int COLOR_BLUE = 3;

	//GroupType
	public static int GROUPTYPE_ALLSCOUT_N = 1;
	/// <summary>
	/// GROUPTYPE_ALLSCOUT_V has no initializer and is 0 although it follows ALLSCOUT_N at 1, so the
	/// scout group types are V 0, N 1, H 2, E 3.
	/// </summary>
	public static int GROUPTYPE_ALLSCOUT_V;
	public static int GROUPTYPE_ALLSCOUT_H = 2;
	public static int GROUPTYPE_ALLSCOUT_E = 3;
	public static int GROUPTYPE_ALLSTAND = 4;
	public static int GROUPTYPE_ALLSLEEP = 5;
	public static int GROUPTYPE_ALLRANDOM = 6;
	public static int GROUPTYPE_BOWTROOPER = 7;
	
	//AI
	public static int AI_BASE;
	public static int AI_SLEEP = 1;
	public static int AI_SLEEPHALF = 2;
	public static int AI_LOOKAROUND = 3;
	public static int AI_HOLDAROUND = 4;	
	public static int AI_TRAINING = 5;
	public static int AI_RAGE = 6;
	public static int AI_CHARGE = 7;
	public static int AI_INTERVAL = 8;
	public static int AI_ZIGZAG = 9;
	/// <summary>
	/// The four scout AI modes keep the same V, N, H, E order as the scout group types, each at its
	/// group type plus 10: VERTICAL 10 for ALLSCOUT_V 0 through EXPLOROR 13 for ALLSCOUT_E 3.
	/// BOWTROOPER does not follow this, being 7 as a group type and 14 as an AI mode.
	/// </summary>
	public static int AI_SCOUT_VERTICAL = 10;
	public static int AI_SCOUT_NORMAL = 11;
	public static int AI_SCOUT_HORIZONTAL = 12;
	public static int AI_SCOUT_EXPLOROR = 13;
	public static int AI_BOWTROOPER = 14;
	public static int AI_HEROGUARD = 15;
	
	//WordBoxType
	public static int WORDBOX_HELPME;
	public static int WORDBOX_HIT = 1;
	public static int WORDBOX_TALK = 2;
	public static int WORDBOX_DEAD = 3;
	public static int WORDBOX_RUN = 4;
	
	//TopLeftUI
	public static int TOPLEFTUI_NONE;
	/// <summary>
	/// TOPLEFTUI_NONE above is 0, so an unset top-left UI state reads as none.
	/// </summary>
	public static int TOPLEFTUI_QUEST = 1;
	public static int TOPLEFTUI_MULTYMAKE = 2;

	//MultyMake
	public static int MULTYMAKE_BASE;
	public static int MULTYMAKE_BDSELECT = 1;
	public static int MULTYMAKE_MAKESELECT = 2;

	//Shop
	public static int POTION_BUY_COST = 1000;
}
