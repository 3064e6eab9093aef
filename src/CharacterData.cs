/*
 * Holds one combat unit's table data, stats, skills, equipment and progress, and computes its
 * derived combat numbers. Hero, soldier and monster instances are built by static creators that
 * copy a row from the Xmls tables, set runtime flags, then run a formula pass. Heroes use
 * RefreshCharacterFomulaDatas followed by RefreshFullHp, while soldiers and monsters use
 * RefreshNPCFomulaDatas. The hero pass mixes current stats, equipped item values, the bonus fields
 * and passive skill values from GetPassive and GetPassiveTotalValue1, so it has to run again after
 * stats, level, items or passive levels change. CharacterChangeExp and CharacterChangeLevel drive
 * leveling with thresholds from GetNextExp, and the other helpers reset points, format item stats,
 * price units and roll hero cards.
 */
using UnityEngine;
using System.Collections;

public class CharacterData {

	/// <summary>
	/// For heroes this is the table index name * 5 + grade. Soldiers and monsters get 0. The
	/// creators set -1 just before returning null, so a returned object never carries -1.
	/// </summary>
	public int		key;
	public int		typeId;
	public int		nameId;
	public string	sizeType;
	public string	grade;
	/// <summary>
	/// Numeric grade from GetGradeIntFromString: D=1, C=2, B=3, A=4, and any other string gives 5.
	/// </summary>
	public int		gradeInt;
	public int		priceType;
	public int		priceGold;
	public int		priceStar;
	
	/// <summary>
	/// Base stats as rolled or copied at creation. CheckDeaultStat, GetUsedTotalHeroStat and
	/// ResetHeroStatPoint measure the current stats against them.
	/// </summary>
	public int	baseStr;
	public int	baseCon;
	public int	baseDex;
	public int	baseIntel;
	public int	baseWis;

	/// <summary>
	/// Current stats start equal to the base ones. Their excess over base is what
	/// ResetHeroStatPoint hands back as statPoint.
	/// </summary>
	public int	str;
	public int	con;
	public int	dex;
	public int	intel;
	public int	wis;
	
	public CharacterSkill skillBase1;
	public CharacterSkill skillBase2;
	public CharacterSkill skillBase3;
	public CharacterSkill skillBase4;
	public CharacterSkill skillA1;
	public CharacterSkill skillA2;
	public CharacterSkill skillA3;
	/// <summary>
	/// These defaults of 3 hold only until a creator overwrites them with the table's act values.
	/// </summary>
	public int actBase1 = 3;
	public int actBase2 = 3;
	public int actBase3 = 3;
	public int actBase4 = 3;
	public int actA1 = 3;
	public int actA2 = 3;
	public int actA3 = 3;
	
	public CharacterSkill skillP1;
	public CharacterSkill skillP2;
	public CharacterSkill skillP3;
	public CharacterSkill skillP4;

	public XmlData.XmlItem	weapon;
	public XmlData.XmlItem	head;
	public XmlData.XmlItem	armor;
	public XmlData.XmlItem	accessory;

	public float	handPosX;
	public float	handPosY;

	public bool		isNewAdd = false;
	public int  	usedType;
	public int 		useSlot = 0;

	public bool		isLevelup;
	public bool		isDeath = false;

	public bool		training;
	public float	trainTime;
	public System.DateTime	trainStartTime;
	public int				trainBdKey;

	public bool		trading;
	public int		tradeSlot;

	/// <summary>
	/// CharacterChangeLevel adds 4 stat points and 1 skill point on each call. The reset methods
	/// return spent points here.
	/// </summary>
	public int		statPoint;
	public int		skillPoint;

	/// <summary>
	/// Stays 0 until a creator sets it. Every formula multiplies by level, so it must be set before
	/// the formula pass runs.
	/// </summary>
	public int		level = 0;
	public float	hp;
	public float	hpMax;
	public float	hpGen;
	public float	mp;
	public float	mpMax;
	public float	mpGen;
	public float	exp;
	public float	expMax;
	public float	atk;
	public float	mAtk;
	public float	def;
	public float	mDef;
	public float	acc;
	public float	avo;
	public float	cri;
	public float	criBns;
	public float	res;
	public float	hit;
	public float	moveSpd;
	public float	atkSpd;

	/// <summary>
	/// Flat additions applied on top of items and passives in RefreshCharacterFomulaDatas. No
	/// method in this class changes them.
	/// </summary>
	public int		strBonus;
	public int		conBonus;
	public int		dexBonus;
	public int		intelBonus;
	public int		wisBonus;
	public float	atkBonus;
	public float	mAtkBonus;
	public float	defBonus;
	public float	mDefBonus;
	public float	accBonus;
	public float	avoBonus;

	public ArrayList buff = new ArrayList();

	/// <summary>
	/// Although named as exp values, these are compared against level and act as level caps for
	/// heroes and non-heroes in CharacterChangeExp and CharacterChangeLevel.
	/// </summary>
	public static int HERO_MAX_EXP  = 50;
	public static int BOT_MAX_EXP   = 30;

	public enum HeroCardType{
		Bronze,
		Silver,
		Gold,
	};
	
	public static CharacterData CreateHero(int name, int grade){
		// create new hero data
		CharacterData hero = new CharacterData();
		
		//key
		int heroIndex = name * 5 + grade;
		// Rejects any name and grade pair whose combined index falls outside the heroes table. For
		// example, name 3 with grade 2 gives index 17.
		if(heroIndex < 0 || heroIndex >= Xmls.Instance.heroes.Length){
			hero.key = -1;
			return null;
		}
		hero.key = heroIndex;
		
		hero.typeId = Xmls.Instance.heroes[heroIndex].typeId;
		hero.nameId = Xmls.Instance.heroes[heroIndex].nameId;
		hero.sizeType = Xmls.Instance.heroes[heroIndex].sizeType;
		hero.grade = Xmls.Instance.heroes[heroIndex].grade;
		hero.gradeInt = GetGradeIntFromString(Xmls.Instance.heroes[heroIndex].grade);
		hero.priceType = Xmls.Instance.heroes[heroIndex].priceType;
		hero.priceGold = Xmls.Instance.heroes[heroIndex].priceGold;
		hero.priceStar = Xmls.Instance.heroes[heroIndex].priceStar;
		
		//BaseStat
		int		bStr = Xmls.Instance.heroes[heroIndex].str;
		int		bCon = Xmls.Instance.heroes[heroIndex].con;
		int		bDex = Xmls.Instance.heroes[heroIndex].dex;
		int		bInt = Xmls.Instance.heroes[heroIndex].intel;
		int		bWis = Xmls.Instance.heroes[heroIndex].wis;
		
		// Each of the five iterations adds one point to a random stat. Random.Range(0, 499)
		// returns 0..498, so dividing by 100 gives 0..3 for 100 values each and 4 (wis) for 99
		// values. The stat total is the table total plus 5.
		int 	rNum = Xmls.Instance.heroes[heroIndex].str;
		for(int j=0; j<5; j++) {
			rNum = Random.Range(0, 499) / 100;
			if(rNum == 0) {
				bStr++;
			} else if(rNum == 1) {
				bCon++;
			} else if(rNum == 2) {
				bDex++;
			} else if(rNum == 3) {
				bInt++;
			} else {
				bWis++;
			}
		}
		
		//my stat...
		hero.baseStr = bStr;
		hero.baseCon = bCon;
		hero.baseDex = bDex;
		hero.baseIntel = bInt;
		hero.baseWis = bWis;
		// Current stats start equal to base, so the hero begins with no spent stat points.
		hero.str = hero.baseStr;
		hero.con = hero.baseCon;
		hero.dex = hero.baseDex;
		hero.intel = hero.baseIntel;
		hero.wis = hero.baseWis;
		
		//Base Skill
		hero.skillBase1 = CharacterSkill.CreateSkill(Xmls.Instance.heroes[heroIndex].skillBase1, SkillType.Active);
		hero.skillBase2 = CharacterSkill.CreateSkill(Xmls.Instance.heroes[heroIndex].skillBase2, SkillType.Active);
		hero.skillBase3 = CharacterSkill.CreateSkill(Xmls.Instance.heroes[heroIndex].skillBase3, SkillType.Active);
		hero.skillBase4 = CharacterSkill.CreateSkill(Xmls.Instance.heroes[heroIndex].skillBase4, SkillType.Active);
		
		//A Skill
		hero.skillA1 = CharacterSkill.CreateSkill(Xmls.Instance.heroes[heroIndex].skillA1, SkillType.Active);
		// Active skills start at level 1. ReturnLimitSkillPoint and ResetHeroSkillPoint treat 1 as
		// the unspent level for these three slots.
		hero.skillA1.level = 1;
		hero.skillA2 = CharacterSkill.CreateSkill(Xmls.Instance.heroes[heroIndex].skillA2, SkillType.Active);
		hero.skillA2.level = 1;
		hero.skillA3 = CharacterSkill.CreateSkill(Xmls.Instance.heroes[heroIndex].skillA3, SkillType.Active);
		hero.skillA3.level = 1;
		hero.actBase1 = Xmls.Instance.heroes[heroIndex].actBase1;
		hero.actBase2 = Xmls.Instance.heroes[heroIndex].actBase2;
		hero.actBase3 = Xmls.Instance.heroes[heroIndex].actBase3;
		hero.actBase4 = Xmls.Instance.heroes[heroIndex].actBase4;
		hero.actA1 = Xmls.Instance.heroes[heroIndex].actA1;
		hero.actA2 = Xmls.Instance.heroes[heroIndex].actA2;
		hero.actA3 = Xmls.Instance.heroes[heroIndex].actA3;
		
		//P Skill
		hero.skillP1 = CharacterSkill.CreateSkill(Xmls.Instance.heroes[heroIndex].skillP1, SkillType.Passive);
		hero.skillP2 = CharacterSkill.CreateSkill(Xmls.Instance.heroes[heroIndex].skillP2, SkillType.Passive);
		hero.skillP3 = CharacterSkill.CreateSkill(Xmls.Instance.heroes[heroIndex].skillP3, SkillType.Passive);
		hero.skillP4 = CharacterSkill.CreateSkill(Xmls.Instance.heroes[heroIndex].skillP4, SkillType.Passive);
		
		//My Position
		hero.handPosX = Xmls.Instance.heroes[heroIndex].handPosX;
		hero.handPosY = Xmls.Instance.heroes[heroIndex].handPosY;
		
		// Every item slot is marked with itemName "0" at creation. The equip helpers below read
		// str, atk, itemClass and similar fields from all four slots, so the slots must hold
		// values before a formula pass.
		hero.weapon.itemName = "0";
		hero.head.itemName = "0";
		hero.armor.itemName = "0";
		hero.accessory.itemName = "0";
		hero.isNewAdd = false;
		
		// Starts with no battle position and no slot assigned.
		hero.usedType = CodeDefine.BTLPOS_NONE;
		hero.useSlot = 0;
		
		hero.isLevelup = false;
		
		hero.isDeath = false;
		
		hero.training = false;

		// character status
		hero.statPoint = 0;
		hero.skillPoint = 0;
		
		// These fixed starters are placeholders. RefreshCharacterFomulaDatas below recomputes
		// hpMax, mp and the combat stats from level 1, and RefreshFullHp then replaces hp.
		hero.level = 1;
		hero.hp = 100;
		hero.hpMax = 100;
		hero.hpGen = 1;
		hero.mp = 100;
		hero.mpMax = 100;
		hero.mpGen = 1;
		hero.exp = 0;
		hero.expMax = 100;
		hero.atk = 0;
		hero.mAtk = 0;
		hero.def = 0;
		hero.mDef = 0;
		hero.acc = 0;
		hero.cri = 0;
		hero.criBns = 1;
		hero.res = 0;
		hero.hit = 0;
		hero.avo = 0;

		// Only logs when a passive slot came back null. Creation continues either way, even though
		// GetPassive later reads skillInfo from all four passive slots.
		if(hero.skillP1 == null){
			Debug.Log("p1 !");
		}
		if(hero.skillP2 == null){
			Debug.Log("p2 !");
		}
		if(hero.skillP3 == null){
			Debug.Log("p3 !");
		}
		if(hero.skillP4 == null){
			Debug.Log("p4 !");
		}

		//Setter...
		RefreshCharacterFomulaDatas(hero);
		// The order matters: the formula pass sets hpMax first, and only then can hp be filled to
		// it.
		RefreshFullHp(hero);

		return hero;
	}
	
	/// <summary>
	/// Builds a non-hero unit from the soldiers table at the given level. Stats are copied without
	/// the random bonus, and derived values come from the NPC formula.
	/// </summary>
	public static CharacterData CreateSoldier(int name, int level){
		// create new soldier data
		CharacterData soldier = new CharacterData();
		
		//key
		int soldierIndex = name;
		if(soldierIndex < 0 || soldierIndex >= Xmls.Instance.soldiers.Length){
			soldier.key = -1;
			return null;
		}
		// Unlike heroes, soldiers do not keep their table index in key.
		soldier.key = 0;
		
		soldier.typeId = Xmls.Instance.soldiers[soldierIndex].typeId;
		soldier.nameId = Xmls.Instance.soldiers[soldierIndex].nameId;
		soldier.sizeType = Xmls.Instance.soldiers[soldierIndex].sizeType;
		soldier.grade = Xmls.Instance.soldiers[soldierIndex].grade;
		soldier.gradeInt = GetGradeIntFromString(Xmls.Instance.soldiers[soldierIndex].grade);
		soldier.priceType = Xmls.Instance.soldiers[soldierIndex].priceType;
		soldier.priceGold = Xmls.Instance.soldiers[soldierIndex].priceGold;
		soldier.priceStar = Xmls.Instance.soldiers[soldierIndex].priceStar;
		
		//BaseStat
		soldier.baseStr = Xmls.Instance.soldiers[soldierIndex].str;
		soldier.baseCon = Xmls.Instance.soldiers[soldierIndex].con;
		soldier.baseDex = Xmls.Instance.soldiers[soldierIndex].dex;
		soldier.baseIntel = Xmls.Instance.soldiers[soldierIndex].intel;
		soldier.baseWis = Xmls.Instance.soldiers[soldierIndex].wis;
		
		//my stat...
		soldier.str = soldier.baseStr;
		soldier.con = soldier.baseCon;
		soldier.dex = soldier.baseDex;
		soldier.intel = soldier.baseIntel;
		soldier.wis = soldier.baseWis;
		
		//Base Skill
		soldier.skillBase1 = CharacterSkill.CreateSkill(Xmls.Instance.soldiers[soldierIndex].skillBase1, SkillType.Active);
		soldier.skillBase2 = CharacterSkill.CreateSkill(Xmls.Instance.soldiers[soldierIndex].skillBase2, SkillType.Active);
		soldier.skillBase3 = CharacterSkill.CreateSkill(Xmls.Instance.soldiers[soldierIndex].skillBase3, SkillType.Active);
		soldier.skillBase4 = CharacterSkill.CreateSkill(Xmls.Instance.soldiers[soldierIndex].skillBase4, SkillType.Active);
		
		//A Skill
		soldier.skillA1 = CharacterSkill.CreateSkill(Xmls.Instance.soldiers[soldierIndex].skillA1, SkillType.Active);
		soldier.skillA2 = CharacterSkill.CreateSkill(Xmls.Instance.soldiers[soldierIndex].skillA2, SkillType.Active);
		soldier.skillA3 = CharacterSkill.CreateSkill(Xmls.Instance.soldiers[soldierIndex].skillA3, SkillType.Active);
		soldier.actBase1 = Xmls.Instance.soldiers[soldierIndex].actBase1;
		soldier.actBase2 = Xmls.Instance.soldiers[soldierIndex].actBase2;
		soldier.actBase3 = Xmls.Instance.soldiers[soldierIndex].actBase3;
		soldier.actBase4 = Xmls.Instance.soldiers[soldierIndex].actBase4;
		soldier.actA1 = Xmls.Instance.soldiers[soldierIndex].actA1;
		soldier.actA2 = Xmls.Instance.soldiers[soldierIndex].actA2;
		soldier.actA3 = Xmls.Instance.soldiers[soldierIndex].actA3;
		
		//P Skill
		soldier.skillP1 = CharacterSkill.CreateSkill(Xmls.Instance.soldiers[soldierIndex].skillP1, SkillType.Passive);
		soldier.skillP2 = CharacterSkill.CreateSkill(Xmls.Instance.soldiers[soldierIndex].skillP2, SkillType.Passive);
		soldier.skillP3 = CharacterSkill.CreateSkill(Xmls.Instance.soldiers[soldierIndex].skillP3, SkillType.Passive);
		soldier.skillP4 = CharacterSkill.CreateSkill(Xmls.Instance.soldiers[soldierIndex].skillP4, SkillType.Passive);
		
		//My Position
		soldier.handPosX = Xmls.Instance.soldiers[soldierIndex].handPosX;
		soldier.handPosY = Xmls.Instance.soldiers[soldierIndex].handPosY;
		
		soldier.weapon.itemName = "0";
		soldier.head.itemName = "0";
		soldier.armor.itemName = "0";
		soldier.accessory.itemName = "0";
		soldier.isNewAdd = false;
		
		soldier.usedType = CodeDefine.BTLPOS_NONE;
		soldier.useSlot = 0;
		
		soldier.isLevelup = false;
		
		soldier.isDeath = false;
		
		soldier.training = false;

		// character status
		soldier.statPoint = 0;
		soldier.skillPoint = 0;
		
		soldier.level = level;
		
		//Setter...
		RefreshNPCFomulaDatas(soldier);

		return soldier;
	}
	
	/// <summary>
	/// Same flow as CreateSoldier, but reads the monsters table and leaves the price fields at
	/// their defaults.
	/// </summary>
	public static CharacterData CreateMonster(int name, int level){
		// create new monster data
		CharacterData ds = new CharacterData();
		//key
		int soldierIndex = name;
		if(soldierIndex < 0 || soldierIndex >= Xmls.Instance.monsters.Length){
			ds.key = -1;
			return null;
		}
		ds.key = 0;
		
		ds.typeId = Xmls.Instance.monsters[soldierIndex].typeId;
		ds.nameId = Xmls.Instance.monsters[soldierIndex].nameId;
		ds.sizeType = Xmls.Instance.monsters[soldierIndex].sizeType;
		ds.grade = Xmls.Instance.monsters[soldierIndex].grade;
		ds.gradeInt = GetGradeIntFromString(Xmls.Instance.monsters[soldierIndex].grade);
		
		// Level is set before the stats and skills are copied. Only the order against
		// RefreshNPCFomulaDatas matters, because that pass multiplies by level.
		ds.level = level;
		
		//BaseStat
		ds.baseStr = Xmls.Instance.monsters[soldierIndex].str;
		ds.baseCon = Xmls.Instance.monsters[soldierIndex].con;
		ds.baseDex = Xmls.Instance.monsters[soldierIndex].dex;
		ds.baseIntel = Xmls.Instance.monsters[soldierIndex].intel;
		ds.baseWis = Xmls.Instance.monsters[soldierIndex].wis;
		
		//my stat...
		ds.str = ds.baseStr;
		ds.con = ds.baseCon;
		ds.dex = ds.baseDex;
		ds.intel = ds.baseIntel;
		ds.wis = ds.baseWis;
		
		//Base Skill
		ds.skillBase1 = CharacterSkill.CreateSkill(Xmls.Instance.monsters[soldierIndex].skillBase1, SkillType.Active);
		ds.skillBase2 = CharacterSkill.CreateSkill(Xmls.Instance.monsters[soldierIndex].skillBase2, SkillType.Active);
		ds.skillBase3 = CharacterSkill.CreateSkill(Xmls.Instance.monsters[soldierIndex].skillBase3, SkillType.Active);
		ds.skillBase4 = CharacterSkill.CreateSkill(Xmls.Instance.monsters[soldierIndex].skillBase4, SkillType.Active);
		
		//A Skill
		ds.skillA1 = CharacterSkill.CreateSkill(Xmls.Instance.monsters[soldierIndex].skillA1, SkillType.Active);
		ds.skillA2 = CharacterSkill.CreateSkill(Xmls.Instance.monsters[soldierIndex].skillA2, SkillType.Active);
		ds.skillA3 = CharacterSkill.CreateSkill(Xmls.Instance.monsters[soldierIndex].skillA3, SkillType.Active);
		ds.actBase1 = Xmls.Instance.monsters[soldierIndex].actBase1;
		ds.actBase2 = Xmls.Instance.monsters[soldierIndex].actBase2;
		ds.actBase3 = Xmls.Instance.monsters[soldierIndex].actBase3;
		ds.actBase4 = Xmls.Instance.monsters[soldierIndex].actBase4;
		ds.actA1 = Xmls.Instance.monsters[soldierIndex].actA1;
		ds.actA2 = Xmls.Instance.monsters[soldierIndex].actA2;
		ds.actA3 = Xmls.Instance.monsters[soldierIndex].actA3;
		
		//P Skill
		ds.skillP1 = CharacterSkill.CreateSkill(Xmls.Instance.monsters[soldierIndex].skillP1, SkillType.Passive);
		ds.skillP2 = CharacterSkill.CreateSkill(Xmls.Instance.monsters[soldierIndex].skillP2, SkillType.Passive);
		ds.skillP3 = CharacterSkill.CreateSkill(Xmls.Instance.monsters[soldierIndex].skillP3, SkillType.Passive);
		ds.skillP4 = CharacterSkill.CreateSkill(Xmls.Instance.monsters[soldierIndex].skillP4, SkillType.Passive);
		
		//My Position
		ds.handPosX = Xmls.Instance.monsters[soldierIndex].handPosX;
		ds.handPosY = Xmls.Instance.monsters[soldierIndex].handPosY;
		
		ds.weapon.itemName = "0";
		ds.head.itemName = "0";
		ds.armor.itemName = "0";
		ds.accessory.itemName = "0";
		ds.isNewAdd = false;
		
		ds.usedType = CodeDefine.BTLPOS_NONE;
		ds.useSlot = 0;
		
		ds.isLevelup = false;
		
		ds.isDeath = false;
		
		ds.training = false;
		
		//Setter...
		RefreshNPCFomulaDatas(ds);

		return ds;
	}

	/// <summary>
	/// These setters only store the item. Derived values such as atk and def keep their old numbers
	/// until RefreshCharacterFomulaDatas runs again.
	/// </summary>
	public static void SetWeaponItem(CharacterData cd, XmlData.XmlItem item){
		cd.weapon = item;
	}
	public static void SetHeadItem(CharacterData cd, XmlData.XmlItem item){
		cd.head = item;
	}
	public static	void SetArmorItem(CharacterData cd, XmlData.XmlItem item){
		cd.armor = item;
	}
	public static void SetAccessoryItem(CharacterData cd, XmlData.XmlItem item){
		cd.accessory = item;
	}
	
	/// <summary>
	/// Each GetEquipItem method sums one field across the weapon, head, armor and accessory slots.
	/// For example, weapon str 2 and armor str 1 with the others 0 gives 3.
	/// </summary>
	public static int GetEquipItemStr(CharacterData cd)
	{
		int result = 0;
		result += cd.weapon.str;
		result += cd.head.str;
		result += cd.armor.str;
		result += cd.accessory.str;
		return result;
	}
	public static int GetEquipItemCon(CharacterData cd)
	{
		int result = 0;
		result += cd.weapon.con;
		result += cd.head.con;
		result += cd.armor.con;
		result += cd.accessory.con;
		return result;
	}
	public static int GetEquipItemDex(CharacterData cd)
	{
		int result = 0;
		result += cd.weapon.dex;
		result += cd.head.dex;
		result += cd.armor.dex;
		result += cd.accessory.dex;
		return result;
	}
	public static int GetEquipItemInt(CharacterData cd)
	{
		int result = 0;
		result += cd.weapon.intel;
		result += cd.head.intel;
		result += cd.armor.intel;
		result += cd.accessory.intel;
		return result;
	}
	public static int GetEquipItemWis(CharacterData cd)
	{
		int result = 0;
		result += cd.weapon.wis;
		result += cd.head.wis;
		result += cd.armor.wis;
		result += cd.accessory.wis;
		return result;
	}
	/// <summary>
	/// Cri and res are kept as floats here, while the other item sums are ints.
	/// </summary>
	public static float GetEquipItemCri(CharacterData cd)
	{
		float	result = 0f;
		result += cd.weapon.cri;
		result += cd.head.cri;
		result += cd.armor.cri;
		result += cd.accessory.cri;
		return result;
	}
	public static float GetEquipItemRes(CharacterData cd)
	{
		float	result = 0f;
		result += cd.weapon.res;
		result += cd.head.res;
		result += cd.armor.res;
		result += cd.accessory.res;
		return result;
	}
	public static int GetEquipItemAtk(CharacterData cd)
	{
		int	result = 0;
		result += cd.weapon.atk;
		result += cd.head.atk;
		result += cd.armor.atk;
		result += cd.accessory.atk;
		return result;
	}
	public static int GetEquipItemMatk(CharacterData cd)
	{
		int	result = 0;
		result += cd.weapon.mAtk;
		result += cd.head.mAtk;
		result += cd.armor.mAtk;
		result += cd.accessory.mAtk;
		return result;
	}
	public static int GetEquipItemDef(CharacterData cd)
	{
		int	result = 0;
		result += cd.weapon.def;
		result += cd.head.def;
		result += cd.armor.def;
		result += cd.accessory.def;
		return result;
	}
	public static int GetEquipItemMdef(CharacterData cd)
	{
		int	result = 0;
		result += cd.weapon.mDef;
		result += cd.head.mDef;
		result += cd.armor.mDef;
		result += cd.accessory.mDef;
		return result;
	}
	
	/// <summary>
	/// Recomputes every derived hero stat from the current stats, level, equipment, passives, bonus
	/// fields and the heroFomula row picked by typeId. A null argument returns without changes. The
	/// order of steps matters: the complete stats are computed first and feed every later formula,
	/// and the armor class chooses which passive adds to mAtk, def, hit, avo and res.
	/// </summary>
	public static void RefreshCharacterFomulaDatas(CharacterData cd){

		if(cd == null) {
			return;
		}

		// A complete stat is the current stat plus the item sum plus the bonus field. For example,
		// con 10, items 3 and conBonus 2 give 15.
		int 	i_completeCon = cd.con + GetEquipItemCon(cd) + cd.conBonus;
		int 	i_completeStr = cd.str + GetEquipItemStr(cd) + cd.strBonus;

		// When the WINWIN passive is active, str gains complete con divided by its value. For
		// example, con 30 with a value of 3 adds 10 str. Because str is raised here, the raised
		// value also feeds atk and def.
		float 	f_winWin = GetPassiveTotalValue1(cd, CodeDefine.PASSIVE_WINWIN);
		if(f_winWin > 0f)
		{
			i_completeStr += (int)(i_completeCon / f_winWin);
		}

		int i_completeDex = cd.dex + GetEquipItemDex(cd) + cd.dexBonus;
		int i_completeInt = cd.intel + GetEquipItemInt(cd) + cd.intelBonus;
		int i_completeWis = cd.wis + GetEquipItemWis(cd) + cd.wisBonus;

		int 	i_atkBase = 0;
		int 	i_mAtkBase = 0;
		// The table's second attack stat picks CON or WIS, and any other string falls back to dex.
		// The same pick feeds both atk and mAtk.
		if(Xmls.Instance.heroFomula[cd.typeId].atkValType2 == "CON")
		{
			i_atkBase = i_completeCon;
			i_mAtkBase = i_completeCon;
		}
		else if(Xmls.Instance.heroFomula[cd.typeId].atkValType2 == "WIS")
		{
			i_atkBase = i_completeWis;
			i_mAtkBase = i_completeWis;
		}
		else
		{
			i_atkBase = i_completeDex;
			i_mAtkBase = i_completeDex;
		}
		
		//ATK
		float 	f_atk = i_completeStr * cd.level * Xmls.Instance.heroFomula[cd.typeId].atkVal1 + 
						i_atkBase * cd.level * Xmls.Instance.heroFomula[cd.typeId].atkVal2 + 
						GetEquipItemAtk(cd) + Xmls.Instance.heroFomula[cd.typeId].atkVal3;
		// The RESOLVE passive is a flat addition to atk. The result is cast to int, so fractions
		// are dropped.
		float 	f_rsv = GetPassiveTotalValue1(cd, CodeDefine.PASSIVE_RESOLVE);
		cd.atk = (int)(f_atk + f_rsv + cd.atkBonus);

		//mATK
		int 	i_mAtk = (int)(i_completeInt * cd.level * Xmls.Instance.heroFomula[cd.typeId].mAtkVal1 + 
								i_mAtkBase * cd.level * Xmls.Instance.heroFomula[cd.typeId].mAtkVal2 + 
								GetEquipItemMatk(cd) + Xmls.Instance.heroFomula[cd.typeId].mAtkVal3);
		
		// With a Robe equipped, the ROBE passive adds mAtk times its value, with the skill level
		// as a floor. For example, mAtk 40 times 0.02 gives 0.8, which is below level 2, so 2 is
		// added. At skill level 0 the passive value is 0 and the floor is 0, so nothing is added.
		float	f_armorPassive = 0f;
		if(cd.armor.itemClass == HeroItemClass.Robe)
		{
			f_armorPassive += i_mAtk * GetPassiveTotalValue1(cd, CodeDefine.PASSIVE_ROBE);
			CharacterSkill skillRobe = GetPassive(cd, CodeDefine.PASSIVE_ROBE);
			if(skillRobe != null && f_armorPassive < skillRobe.level)
			{
				f_armorPassive = skillRobe.level;
			}
		}
		cd.mAtk = (int)(i_mAtk + f_armorPassive + cd.mAtkBonus);

		//DEF
		int 	i_def = (int)(i_completeStr * cd.level * Xmls.Instance.heroFomula[cd.typeId].defVal1 + 
							i_completeCon * cd.level * Xmls.Instance.heroFomula[cd.typeId].defVal2 + 
							GetEquipItemDef(cd));
		
		// HEAVYARMOR applies to Armor and ROBE to Robe, each as i_def times the passive value with
		// the skill level as a floor. Because itemClass can hold only one value, at most one of
		// the two blocks runs.
		float	f_armorPassiveDef = 0f;
		if(cd.armor.itemClass == HeroItemClass.Armor)
		{
			f_armorPassiveDef += i_def * GetPassiveTotalValue1(cd, CodeDefine.PASSIVE_HEAVYARMOR);
			CharacterSkill skillHeavyArmor = GetPassive(cd, CodeDefine.PASSIVE_HEAVYARMOR);
			if(skillHeavyArmor != null && f_armorPassiveDef < skillHeavyArmor.level)
			{
				f_armorPassiveDef = skillHeavyArmor.level;
			}
		}
		if(cd.armor.itemClass == HeroItemClass.Robe)
		{
			f_armorPassiveDef += i_def * GetPassiveTotalValue1(cd, CodeDefine.PASSIVE_ROBE);
			CharacterSkill skillRobe = GetPassive(cd, CodeDefine.PASSIVE_ROBE);
			if(skillRobe != null && f_armorPassiveDef < skillRobe.level)
			{
				f_armorPassiveDef = skillRobe.level;
			}
		}
		
		// HARDLAND adds the same truncated flat value to both def and mDef.
		f_armorPassiveDef += (int)GetPassiveTotalValue1(cd, CodeDefine.PASSIVE_HARDLAND);
		
		cd.def = (int)(i_def + f_armorPassiveDef + cd.defBonus);
		
		//mDEF
		int 	i_mDef = (int)(i_completeInt * cd.level * Xmls.Instance.heroFomula[cd.typeId].mDefVal1 + 
								i_completeWis * cd.level * Xmls.Instance.heroFomula[cd.typeId].mDefVal2 + 
								GetEquipItemMdef(cd));
		
		int		i_armorPassive = (int)GetPassiveTotalValue1(cd, CodeDefine.PASSIVE_HARDLAND);
		
		cd.mDef = i_mDef + i_armorPassive + cd.mDefBonus;
		
		//HpMax
		float	f_Hp = (int)GetPassiveTotalValue1(cd, CodeDefine.PASSIVE_HPBOOST);
		cd.hpMax = i_completeCon * Xmls.Instance.heroFomula[cd.typeId].hpVal1 + 
						cd.level * Xmls.Instance.heroFomula[cd.typeId].hpVal2 + f_Hp;
		if(cd.hp > cd.hpMax)
		{
			cd.hp = cd.hpMax;
		}
		
		//HpGen
		float	f_HpRecover = (int)GetPassiveTotalValue1(cd, CodeDefine.PASSIVE_HPRECOVERY);
		cd.hpGen = cd.level * Xmls.Instance.heroFomula[cd.typeId].hpGenVal1 + 
					i_completeCon * Xmls.Instance.heroFomula[cd.typeId].hpGenVal2 + f_HpRecover;
		
		//MpMax
		float	f_Mp = (int)GetPassiveTotalValue1(cd, CodeDefine.PASSIVE_MPBOOST);
		cd.mpMax = i_completeWis * Xmls.Instance.heroFomula[cd.typeId].mpVal1 + 
						cd.level * Xmls.Instance.heroFomula[cd.typeId].mpVal2 + f_Mp;
		// Unlike hp, mp is refilled to the maximum on every refresh.
		cd.mp = cd.mpMax;
		
		//MpGen
		float	f_MpRestore = (int)GetPassiveTotalValue1(cd, CodeDefine.PASSIVE_MPRECOVERY);
		cd.mpGen = cd.level * Xmls.Instance.heroFomula[cd.typeId].mpGenVal1 + 
					i_completeWis * Xmls.Instance.heroFomula[cd.typeId].mpGenVal2 + f_MpRestore;
		
		//ExpMax
		cd.expMax = GetNextExp(cd.level, cd.grade);
		
		//HIT
		float 	f_hit = cd.level * Xmls.Instance.heroFomula[cd.typeId].hitVal1 + 
						i_completeDex * Xmls.Instance.heroFomula[cd.typeId].hitVal2;

		// A Tunic adds LIGHTARMOR times 100 to hit, avo and res, while SOFTWIND adds to hit and
		// avo no matter what armor is worn.
		float	f_armorPassiveHit = 0f;
		if(cd.armor.itemClass == HeroItemClass.Tunic)
		{
			f_armorPassiveHit += GetPassiveTotalValue1(cd, CodeDefine.PASSIVE_LIGHTARMOR) * 100f;
		}
		f_armorPassiveHit += GetPassiveTotalValue1(cd, CodeDefine.PASSIVE_SOFTWIND);
		
		// Multiplying by 10, casting to int and dividing by 10 keeps one decimal, truncated toward
		// zero. For example, 12.37 becomes 12.3. Note that hit gains accBonus here, not a separate
		// hit bonus.
		cd.hit = (int)((f_hit + f_armorPassiveHit + cd.accBonus) * 10) / 10f;

		//AVO
		float 	f_avo = cd.level * Xmls.Instance.heroFomula[cd.typeId].avoVal1 + 
						i_completeDex * Xmls.Instance.heroFomula[cd.typeId].avoVal2;

		float	f_armorPassiveAvo = 0f;
		if(cd.armor.itemClass == HeroItemClass.Tunic)
		{
			f_armorPassiveAvo += GetPassiveTotalValue1(cd, CodeDefine.PASSIVE_LIGHTARMOR) * 100f;
		}
		f_armorPassiveAvo += GetPassiveTotalValue1(cd, CodeDefine.PASSIVE_SOFTWIND);

		// avo uses the same one-decimal truncation, and avoBonus is added before it.
		cd.avo = (int)((f_avo + f_armorPassiveAvo + cd.avoBonus) * 10) / 10f;

		//CRI
		float 	f_cri = Xmls.Instance.heroFomula[cd.typeId].criVal1 + 
						i_completeDex * Xmls.Instance.heroFomula[cd.typeId].criVal2 + GetEquipItemCri(cd);

		// The FINISHUP passive adds directly to cri before the one-decimal truncation.
		float	f_fup = GetPassiveTotalValue1(cd, CodeDefine.PASSIVE_FINISHUP);
		cd.cri = (int)((f_cri + f_fup) * 10) / 10f;

		// criBns is taken straight from the table, replacing the creation value of 1.
		cd.criBns = Xmls.Instance.heroFomula[cd.typeId].criBnsVal1;
		//RES
		float 	f_res = Xmls.Instance.heroFomula[cd.typeId].resVal1 + 
						i_completeDex * Xmls.Instance.heroFomula[cd.typeId].resVal2 + GetEquipItemRes(cd);

		float	f_armorPassiveRes = 0f;
		if(cd.armor.itemClass == HeroItemClass.Tunic)
		{
			f_armorPassiveRes += GetPassiveTotalValue1(cd, CodeDefine.PASSIVE_LIGHTARMOR) * 100f;
		}

		cd.res = (int)((f_res + f_armorPassiveRes) * 10) / 10f;
		cd.moveSpd = Xmls.Instance.heroFomula[cd.typeId].moveSpdVal1;
		cd.atkSpd = Xmls.Instance.heroFomula[cd.typeId].atkSpdVal1;

	}
	
	/// <summary>
	/// This is a separate step so that callers can refill hp after a formula pass, which on its own
	/// only clamps hp.
	/// </summary>
	public static void RefreshFullHp(CharacterData cd){
		cd.hp = cd.hpMax;
	}
	
	/// <summary>
	/// NPC formulas use only the current stats and level, with no items, bonus fields or passives.
	/// hp is always refilled to hpMax, and cri and res grow with level instead of with dex. The
	/// typeId indexes npcFomula, not heroFomula.
	/// </summary>
	public static void RefreshNPCFomulaDatas(CharacterData cd){
		//ATK
		cd.atk = (int)(cd.str * cd.level * Xmls.Instance.npcFomula[cd.typeId].atkVal1) + Xmls.Instance.npcFomula[cd.typeId].atkVal2;
		
		//mATK
		cd.mAtk = (int)(cd.intel * cd.level * Xmls.Instance.npcFomula[cd.typeId].mAtkVal1) + Xmls.Instance.npcFomula[cd.typeId].mAtkVal2;
		
		//DEF
		cd.def = (int)(cd.str * cd.level * Xmls.Instance.npcFomula[cd.typeId].defVal1 + cd.con * cd.level * Xmls.Instance.npcFomula[cd.typeId].defVal2);
		
		//mDEF
		cd.mDef = (int)(cd.intel * cd.level * Xmls.Instance.npcFomula[cd.typeId].mDefVal1 + cd.wis * cd.level * Xmls.Instance.npcFomula[cd.typeId].mDefVal2);
		
		//HpMax
		cd.hpMax = cd.con * Xmls.Instance.npcFomula[cd.typeId].hpVal1 + cd.level * Xmls.Instance.npcFomula[cd.typeId].hpVal2;
		cd.hp = cd.hpMax;
		
		//HpGen
		cd.hpGen = cd.level * Xmls.Instance.npcFomula[cd.typeId].hpGenVal1;
		
		//ExpMax
		cd.expMax = GetNextExp(cd.level, cd.grade);
		
		//HIT
		cd.hit = cd.level * Xmls.Instance.npcFomula[cd.typeId].hitVal1 + cd.dex * Xmls.Instance.npcFomula[cd.typeId].hitVal2;

		//AVO
		cd.avo = cd.level * Xmls.Instance.npcFomula[cd.typeId].avoVal1 + cd.dex * Xmls.Instance.npcFomula[cd.typeId].avoVal2;

		//CRI
		cd.cri = Xmls.Instance.npcFomula[cd.typeId].criVal1 + cd.level * Xmls.Instance.npcFomula[cd.typeId].criVal2;
		cd.criBns = Xmls.Instance.npcFomula[cd.typeId].criBnsVal1;
		
		//RES
		cd.res = Xmls.Instance.npcFomula[cd.typeId].resVal1 + cd.level * Xmls.Instance.npcFomula[cd.typeId].resVal2;
		
		//MoveSpeed
		cd.moveSpd = Xmls.Instance.npcFomula[cd.typeId].moveSpdVal1;
		cd.atkSpd = Xmls.Instance.npcFomula[cd.typeId].atkSpdVal1;
	}
	
	//S,A,B,C,D
	public static int GetGradeIntFromString(string grade){
	    if(grade == "D"){
	        return 1;
	    }
        if(grade == "C"){
            return 2;
        }
        if(grade == "B"){
            return 3;
        }
        if(grade == "A"){
            return 4;
        }
        return 5;
	}
    /// <summary>
    /// This is the inverse of GetGradeIntFromString. Any value other than 1 to 4 returns "S".
    /// </summary>
    public static string GetGradeStringFromInt(int grade){
        if(grade == 1){
            return "D";
        }
        if(grade == 2){
            return "C";
        }
        if(grade == 3){
            return "B";
        }
        if(grade == 4){
            return "A";
        }
        return "S";
    }

	//Grade + 1 = Stat + 1
	public static void SetIncreasedGradeStat(CharacterData hero, int pre_grade, int next_grade){
		if(pre_grade < next_grade) {
			hero.str ++;
			hero.dex ++;
			hero.con ++;
			hero.intel ++;
			hero.wis ++;
		}
	}

	/// <summary>
	/// Returns true only when all five current stats equal their base values, which means no points
	/// are spent and no grade bonus is applied.
	/// </summary>
	public static bool CheckDeaultStat(CharacterData hero){
		if(hero.str != hero.baseStr || hero.dex != hero.baseDex || hero.con != hero.baseCon || 
			hero.intel != hero.baseIntel || hero.wis != hero.baseWis){
				return false;
		}
		return true;
	}
	/// <summary>
	/// Adds up the gaps between current and base stats. Points from SetIncreasedGradeStat are
	/// included, and negative gaps would reduce the total.
	/// </summary>
	public static int GetUsedTotalHeroStat(CharacterData hero){
		int 	resultPoint = 0;
		resultPoint += hero.str - hero.baseStr;
		resultPoint += hero.dex - hero.baseDex;
		resultPoint += hero.con - hero.baseCon;
		resultPoint += hero.intel - hero.baseIntel;
		resultPoint += hero.wis - hero.baseWis;
		return	resultPoint;
	}
	/// <summary>
	/// Refunds the total current-over-base gap to statPoint and then snaps each stat back to base.
	/// The sum has to be taken before the reset, or it would be 0.
	/// </summary>
	public static void ResetHeroStatPoint(CharacterData hero){
		int 	resultPoint = 0;
		resultPoint += hero.str - hero.baseStr;
		resultPoint += hero.dex - hero.baseDex;
		resultPoint += hero.con - hero.baseCon;
		resultPoint += hero.intel - hero.baseIntel;
		resultPoint += hero.wis - hero.baseWis;
		hero.statPoint += resultPoint;

		hero.str = hero.baseStr;
		hero.dex = hero.baseDex;
		hero.con = hero.baseCon;
		hero.intel = hero.baseIntel;
		hero.wis = hero.baseWis;
	}

	/// <summary>
	/// Adds unspent points to spent ones, counting actives above level 1 and passives above 0, then
	/// subtracts the level - 1 points earned from leveling. For example, level 5 with skillPoint 1,
	/// A1 at 2 and P1 at 2 gives 1 + 1 + 2 - 4 = 0, which means the totals agree.
	/// </summary>
	public static int ReturnLimitSkillPoint(CharacterData hero){
		int 	resultPoint = 0;
		resultPoint += hero.skillPoint;
		resultPoint += hero.skillA1.level-1;
		resultPoint += hero.skillA2.level-1;
		resultPoint += hero.skillA3.level-1;
		resultPoint += hero.skillP1.level;
		resultPoint += hero.skillP2.level;
		resultPoint += hero.skillP3.level;
		resultPoint += hero.skillP4.level;
		resultPoint -= hero.level-1;
		return resultPoint;
	}
	/// <summary>
	/// Returns true when actives sit at 1 and passives at 0, the levels that ResetHeroSkillPoint
	/// restores.
	/// </summary>
	public static bool CheckDefaultSkill(CharacterData hero){
		if(hero.skillA1.level > 1 || hero.skillA2.level > 1 || hero.skillA3.level > 1 || 
			hero.skillP1.level > 0 || hero.skillP2.level > 0 || hero.skillP3.level > 0 || hero.skillP4.level > 0){
			return false;
		}
		return true;
	}
	/// <summary>
	/// Refunds spent skill levels to skillPoint and then puts the actives back to level 1 and the
	/// passives to 0. Derived stats from passives stay as they were until the next formula pass.
	/// </summary>
	public static void ResetHeroSkillPoint(CharacterData hero){
		int 	resultPoint = 0;
		resultPoint += hero.skillA1.level-1;
		resultPoint += hero.skillA2.level-1;
		resultPoint += hero.skillA3.level-1;
		resultPoint += hero.skillP1.level;
		resultPoint += hero.skillP2.level;
		resultPoint += hero.skillP3.level;
		resultPoint += hero.skillP4.level;
		hero.skillPoint += resultPoint;

		hero.skillA1.level = 1;
		hero.skillA2.level = 1;
		hero.skillA3.level = 1;
		hero.skillP1.level = 0;
		hero.skillP2.level = 0;
		hero.skillP3.level = 0;
		hero.skillP4.level = 0;
	}

	/// <summary>
	/// Builds a label for each nonzero combat field, each followed by two spaces, in a fixed order.
	/// For example, atk 5 and def 3 give "ATK+5  DEF+3  ". If every field is zero the result is
	/// empty.
	/// </summary>
	public static string ReturnStringMainStat(XmlData.XmlItem data){
		string 		statEffect = string.Empty;
		if(data.cri != 0)
		{
			statEffect += "CRI+" + data.cri + "  ";
		}
		if(data.res != 0)
		{
			statEffect += "RES+" + data.res + "  ";
		}
		if(data.atk != 0)
		{
			statEffect += "ATK+" + data.atk + "  ";
		}
		if(data.mAtk != 0)
		{
			statEffect += "MATK+" + data.mAtk + "  ";
		}
		if(data.def != 0)
		{
			statEffect += "DEF+" + data.def + "  ";
		}
		if(data.mDef != 0)
		{
			statEffect += "MDEF+" + data.mDef + "  ";
		}

		return statEffect;
	}
	/// <summary>
	/// Works the same way for the secondary fields, from speed and regen through the five stats.
	/// </summary>
	public static string ReturnStringSubStat(XmlData.XmlItem data){
		string 		statEffect = string.Empty;
		if(data.spd != 0)
		{
			statEffect += "SPD+" + data.spd + "  ";
		}
		if(data.hpGen != 0)
		{
			statEffect += "HP.R+" + data.hpGen + "  ";
		}
		if(data.mpGen != 0)
		{
			statEffect += "MP.R+" + data.mpGen + "  ";
		}
		if(data.str != 0)
		{
			statEffect += "STR+" + data.str + "  ";
		}
		if(data.con != 0)
		{
			statEffect += "CON+" + data.con + "  ";
		}
		if(data.dex != 0)
		{
			statEffect += "DEX+" + data.dex + "  ";
		}
		if(data.intel != 0)
		{
			statEffect += "INT+" + data.intel + "  ";
		}
		if(data.wis != 0)
		{
			statEffect += "WIS+" + data.wis + "  ";
		}
		
		return statEffect;
	}

	/// <summary>
	/// Takes half of the S-grade threshold for the next level, then scales it by grade. For
	/// example, a threshold of 1000 gives 500, and grade B gives 500 * 6 / 10 = 300. Integer
	/// division truncates at each step, and any grade outside D to A keeps the full half.
	/// </summary>
	public static int GetCombineExp(int level, string grade){
		int result = GetNextExp(level + 1, "S") * 50 / 100;
		int resultTemp = 0;
		if(grade == "D") {
			resultTemp = result * 2 / 10;
		}else if(grade == "C") {
			resultTemp = result * 4 / 10;
		}else if(grade == "B") {
			resultTemp = result * 6 / 10;
		}else if(grade == "A") {
			resultTemp = result * 8 / 10;
		}else {
			resultTemp = result;
		}
		result = resultTemp;
		return result;
	}
	/// <summary>
	/// Picks the first exps row whose lvMarker is at least the level, then multiplies two linear
	/// terms and subtracts a grade bonus. If no row qualifies, row 0 is used. For example, baseNum1
	/// 10 + 5 * 2 = 20 and baseNum2 3 + 5 * 1 = 8 give 160, and a bonusRate of 0.25 takes off 40,
	/// which leaves 120.
	/// </summary>
	public static int GetNextExp(int level, string grade){
		int grade_int = GetGradeIntFromString(grade) - 1;
		
		int base_num1 = 0;
		int findIndex = 0;
		for(int i=0; i<Xmls.Instance.exps.Length; i++)
		{
			if(level <= Xmls.Instance.exps[i].lvMarker)
			{
				findIndex = i;
				break;
			}
		}
		base_num1 = Xmls.Instance.exps[findIndex].baseNum1 + level * Xmls.Instance.exps[findIndex].lvOffset1;

		int expResu = base_num1;
		int bon_num = Xmls.Instance.exps[findIndex].baseNum2 + level * Xmls.Instance.exps[findIndex].lvOffset2;
        expResu = expResu * bon_num;

		// grade_int runs from 0 for D to 4 for S and is clamped into the range of the expBnses
		// table, so fewer rows just reuse the last one.
		int check_num = grade_int;
		if(check_num < 0){
			check_num = 0;
		}
		if(check_num > Xmls.Instance.expBnses.Length - 1){
			check_num = Xmls.Instance.expBnses.Length - 1;
		}
		int gradeBonus = (int)(expResu * Xmls.Instance.expBnses[check_num].bonusRate);
		return expResu - gradeBonus;
	}

	/// <summary>
	/// A base price set by grade, with any grade that is not D to A pricing as 2000. Level 1
	/// returns the base price. Higher levels add base * level * 0.5, so grade B at level 3 gives
	/// 500 + 750 = 1250.
	/// </summary>
	public static int GetPrice(int level, string grade){
		float	result = 100f;
		if(grade == "D") {
			result = 100f;
		}else if(grade == "C") {
			result = 300f;
		}else if(grade == "B") {
			result = 500f;
		}else if(grade == "A") {
			result = 1000f;
		}else {
			result = 2000f;
		}
		if(level == 1){
			return (int)result;
		}
		return (int)(result + result * level * 0.5f);
	}

	/// <summary>
	/// Adds exp and levels up as many times as the pool allows, fetching the threshold again for
	/// each new level. It returns true only if at least one level was gained, and nothing happens
	/// when the unit is already at the cap.
	/// </summary>
	public static bool CharacterChangeExp(CharacterData cd, int exp, bool isHero){
		int 		max_lvmarker = HERO_MAX_EXP;
		if(isHero == false){
			max_lvmarker = BOT_MAX_EXP;
		}
		if(cd.level < max_lvmarker){
			bool		blnLevelup = false;
			bool		runWhile = true;
			
			cd.exp += exp;
			while(runWhile == true)
			{
				cd.expMax = GetNextExp(cd.level, cd.grade);
				if(cd.level < max_lvmarker)
				{
					if(cd.exp >= cd.expMax)
					{
						// The surplus carries into the next level. Because CharacterChangeLevel
						// raises level before the loop runs again, the next threshold matches the
						// new level.
						cd.exp = cd.exp - cd.expMax;
						CharacterChangeLevel(cd, 1, isHero);
						blnLevelup = true;
					}
					else{
						runWhile = false;
					}
				}
				else{
					// Once the cap is reached inside the loop, leftover exp is discarded.
					cd.exp = 0;
					runWhile = false;
				}
			}

			if(blnLevelup == true)
			{
				// Recomputes stats for the new level and refills hp, for heroes and non-heroes
				// alike. Even a non-hero therefore goes through the hero formula table here.
				RefreshCharacterFomulaDatas(cd);
				RefreshFullHp(cd);
				
				if(isHero == true)
				{
					// The checks are nested, so a hero at level 30 sends the 8, 20 and 30 actions
					// on every level-up call that reaches this point, not only the first time.
					if(cd.level >= 8)
					{
						QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_HeroLevel_8);
						if(cd.level >= 20)
						{
							QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_HeroLevel_20);
						}
						if(cd.level >= 30)
						{
							QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_HeroLevel_30);
						}
					}
					AppGlobals.isHeroNew = true;
				}
				return	true;
			}
			return	false;
		}
		return false;
	}

	/// <summary>
	/// The cap is checked before the amount is added, so it only blocks a unit already at the cap.
	/// Each call grants 4 stat points and 1 skill point whatever the amount is, and derived stats
	/// are not recalculated here.
	/// </summary>
	public static bool CharacterChangeLevel(CharacterData cd, int level, bool isHero){
		int 		max_lvmarker = HERO_MAX_EXP;
		//hero?
		if(isHero == false){
			max_lvmarker = BOT_MAX_EXP;
		}
		if(cd.level < max_lvmarker){
			cd.level += level;
			cd.isLevelup = true;
			cd.statPoint += 4;
			cd.skillPoint++;
			return	true;
		}
		return false;
	}
	
	/// <summary>
	/// Compares the id against each active slot's skillInfo id in order, base slots first, and
	/// returns the first match or null. All seven slots are dereferenced until a match is found.
	/// </summary>
	public static CharacterSkill GetActive(CharacterData cd, int id){
		if(id == cd.skillBase1.skillInfo.id){
			return cd.skillBase1;
		}
		if(id == cd.skillBase2.skillInfo.id){
			return cd.skillBase2;
		}
		if(id == cd.skillBase3.skillInfo.id){
			return cd.skillBase3;
		}
		if(id == cd.skillBase4.skillInfo.id){
			return cd.skillBase4;
		}
		
		if(id == cd.skillA1.skillInfo.id){
			return cd.skillA1;
		}
		if(id == cd.skillA2.skillInfo.id){
			return cd.skillA2;
		}
		if(id == cd.skillA3.skillInfo.id){
			return cd.skillA3;
		}

		return null;
	}
	
	/// <summary>
	/// Looks up the passive slot whose skill id matches, checking P1 to P4 in order. The refresh
	/// passes call it with passive ids from CodeDefine.
	/// </summary>
	public static CharacterSkill GetPassive(CharacterData cd, int id){
		if(id == cd.skillP1.skillInfo.id){
			return cd.skillP1;
		}
		if(id == cd.skillP2.skillInfo.id){
			return cd.skillP2;
		}
		if(id == cd.skillP3.skillInfo.id){
			return cd.skillP3;
		}
		if(id == cd.skillP4.skillInfo.id){
			return cd.skillP4;
		}
		
		return null;
	}

	/// <summary>
	/// Returns eftVal1 + level * eftLvupGap1 from the passiveEffects row indexed by the passive id,
	/// or 0 when the hero lacks the passive or has it at level 0. For example, a value of 1 and a
	/// gap of 0.5 at level 2 give 2.
	/// </summary>
	public static float GetPassiveTotalValue1(CharacterData cd, int id){
		CharacterSkill skill = GetPassive(cd, id);
		if(skill != null && skill.level > 0){
			int  level = skill.level;
			return Xmls.Instance.passiveEffects[id].eftVal1 + level * Xmls.Instance.passiveEffects[id].eftLvupGap1;
		}else{
			return 0f;
		}
	}
	/// <summary>
	/// Same lookup as above, using the second effect value and gap.
	/// </summary>
	public static float GetPassiveTotalValue2(CharacterData cd, int id){
		CharacterSkill skill = GetPassive(cd, id);
		if(skill != null && skill.level > 0){
			int	 level = skill.level;
			return Xmls.Instance.passiveEffects[id].eftVal2 + level * Xmls.Instance.passiveEffects[id].eftLvupGap2;
		}else{
			return 0f;
		}
	}

	//Card Info
	private static	int	GetRandomHeroNameID(HeroCardType cardType)
	{
		// Walks scoutRate, adding up the positive rates until the roll of 0 to 998 falls below the
		// running total. Rows with a rate of 0 or less are skipped. If the rates never pass the
		// roll, nameID stays 2.
		int		scoutLen	 =	Xmls.Instance.scoutRate.Length;
		int		rndNum		 =	UnityEngine.Random.Range(0, 999);
		int		nameID		 =	2;
		int		checkBnd	 =	0;
		for(int i=0; i<scoutLen; ++i)
		{
			if(Xmls.Instance.scoutRate[i].rate > 0)
			{
				checkBnd +=	Xmls.Instance.scoutRate[i].rate;
				if(rndNum < checkBnd)
				{
					nameID	 =	Xmls.Instance.scoutRate[i].nameId;
					break;
				}
			}
		}

		if(cardType == HeroCardType.Bronze) // Normal card
		{
			// During the tutorial a Bronze card ignores the roll and picks a fixed name by how
			// many heroes the user already has.
			if(!UserData.Instance.tutorialCompleted)
			{
				if(UserData.Instance.myHeroes.Count == 1)
				{
					nameID = 16;
				}
				else if(UserData.Instance.myHeroes.Count == 2)
				{
					nameID = 12;
				}
				else if(UserData.Instance.myHeroes.Count == 3)
				{
					nameID = 10;
				}
				else
				{
					nameID = 3;
				}
			}
		}
		return nameID;
	}
		
	//rate_boost => Ex. 1.5 => boost 50% up
	public static CharacterData CreateHeroCard(HeroCardType cardType, float rate_boost)
	{
		int		nameID	 =	GetRandomHeroNameID(cardType);
		
		//call random
		int		rndGrade	=	0;
		// The roll runs from 1 to 99999. Each table rate is multiplied by 1000 and stacked from S
		// down to C. For example, rateS 5 gives 5000, so a roll below 5000 yields grade 4. A boost
		// of 1.5 raises that to 7500.
		int		rndNum		=	UnityEngine.Random.Range(1, 100000);

		int		rate_S		=	0;
		int		rate_A		=	0;
		int		rate_B		=	0;
		int		rate_C		=	0;
		int		rate_D		=	0;
		int	setKey	 =	0;
		// Gold reads scout row 2, Silver row 1 and Bronze row 0.
		if(cardType == HeroCardType.Gold)			{	setKey	 =	2;	}
		else if(cardType == HeroCardType.Silver)	{	setKey	 =	1;	}
		else										{	setKey	 =	0;	}
		// A boost of 0 means no boost, so the plain rates are used. Before the tutorial is
		// completed, every card is grade 0.
		if(UserData.Instance.tutorialCompleted == true)		//no rate boost if not completed tutorial
		{
			if(rate_boost != 0f)
			{
				rate_S = (int)(Xmls.Instance.scout[setKey].rateS * rate_boost * 1000f);
				rate_A = (int)(Xmls.Instance.scout[setKey].rateA * rate_boost * 1000f);
				rate_B = (int)(Xmls.Instance.scout[setKey].rateB * rate_boost * 1000f);
				rate_C = (int)(Xmls.Instance.scout[setKey].rateC * rate_boost * 1000f);
				rate_D = (int)(Xmls.Instance.scout[setKey].rateD * rate_boost * 1000f);
			}
			else
			{
				rate_S = (int)(Xmls.Instance.scout[setKey].rateS * 1000f);
				rate_A = (int)(Xmls.Instance.scout[setKey].rateA * 1000f);
				rate_B = (int)(Xmls.Instance.scout[setKey].rateB * 1000f);
				rate_C = (int)(Xmls.Instance.scout[setKey].rateC * 1000f);
				rate_D = (int)(Xmls.Instance.scout[setKey].rateD * 1000f);
			}
			Debug.Log("-rndNum=" + rndNum);
			Debug.Log("-d=" + rate_D + ", c=" + rate_C + ", b=" + rate_B + ", a=" + rate_A + ", s=" + rate_S);
			if(rndNum < rate_S)
			{
				rndGrade = 4;
			}else if(rndNum < rate_S + rate_A) {
				rndGrade = 3;
			}else if(rndNum < rate_S + rate_A + rate_B) {
				rndGrade = 2;
			}else if(rndNum < rate_S + rate_A + rate_B + rate_C) {
				rndGrade = 1;
			}else {
				rndGrade = 0;
			}
		}
		else{
			rndGrade = 0;
		}

		// When this user flag is set, the rolled grade is replaced with 4.
		if(UserData.Instance.isSCardCheat == true)
		{
			rndGrade = 4;
		}
		// rndGrade 0 to 4 becomes the grade argument, so the hero index is nameID * 5 + rndGrade.
		// This can still return null if that index falls outside the heroes table.
		return CreateHero(nameID, rndGrade);
	}
	
	/// <summary>
	/// Maps hero_type 0 to 4 to a fixed weapon class. Any other value, including negatives, gives
	/// Bow, so None is never returned.
	/// </summary>
	public static	HeroItemClass	GetHeroWeaponType(int hero_type)
	{
		HeroItemClass	item_class = HeroItemClass.None;
		if(hero_type == 0) {
			item_class = HeroItemClass.Sword;
		}else if(hero_type == 1) {
			item_class = HeroItemClass.Club;
		}else if(hero_type == 2) {
			item_class = HeroItemClass.Spear;
		}else if(hero_type == 3) {
			item_class = HeroItemClass.Knuckle;
		}else if(hero_type == 4) {
			item_class = HeroItemClass.Wand;
		}else {
			item_class = HeroItemClass.Bow;
		}
		return	item_class;
	}
	/// <summary>
	/// Type 4 gets Robe, types 0, 3 and 5 get Tunic, and all others get Armor. These are the
	/// classes that decide which armor passives RefreshCharacterFomulaDatas applies.
	/// </summary>
	public static	HeroItemClass	GetHeroArmorType(int hero_type)
	{
		HeroItemClass	item_class = HeroItemClass.None;
		if(hero_type == 4) {
			item_class = HeroItemClass.Robe;
		}else if(hero_type == 0 || hero_type == 3 || hero_type == 5) {
			item_class = HeroItemClass.Tunic;
		}else {
			item_class = HeroItemClass.Armor;
		}
		return	item_class;
	}
	
}
