/*
 * Holds one battle character's stats, skill slots, combat flags and links to its HP bar and HP
 * number objects as public fields on a MonoBehaviour. Instance methods map skill ids to slots and
 * clamp HP changes. The static helpers look up the CharData on a given game object on every call,
 * then read or write its power count and smash flags. OnDestroy drops the object, string and skill
 * references and empties the buff list.
 */
using UnityEngine;
using System.Collections;

public class CharData : MonoBehaviour
{
    GameObject miniMapPoint = null;
    /// <summary>
    /// The HP bar and HP number objects are only stored and returned by their setters and getters;
    /// nothing here creates or updates them.
    /// </summary>
    GameObject hpBar = null;
    GameObject hpNum = null;

    public int heroIndex = 0;
    public CharacterSkill useSkill = null;

    public int keyID = -1;
    public int team = 0;
    public int charType = 0;
    public int charID = 0;
    public int charClass = 0;
    public string sizeType = "S";
    public string name = string.Empty;
    public string grade = string.Empty;
    public int level = 1;
    public float hp = 100;
    public float hpMax = 100;
    public float hpGen = 0;
    public float mp = 100;
    public float mpMax = 100;
    public float mpGen = 0;
    public int exp = 100;
    public int maxExp = 100;
    public int str = 0;
    public int con = 0;
    public int dex = 0;
    public int intel = 0;
    public int wis = 0;
    public int atk = 0;
    public int mAtk = 0;
    public int def = 0;
    public int mDef = 0;
    public int expBns = 0;
    public float hit = 0;
    public float avo = 0;
    public float cri = 10;
    public float criBns = 1.5f;
    public float res = 10;
    public float acc = 0;
    public float moveSpd = 0;
    public float atkSpd = 0;

    public bool isSmash = false;
    public bool isComboSmash = false;
    public int powerCount = 0;

    public CharacterSkill skillBase1 = null;
    public CharacterSkill skillBase2 = null;
    public CharacterSkill skillBase3 = null;
    public CharacterSkill skillBase4 = null;
    public CharacterSkill skillA1 = null;
    public CharacterSkill skillA2 = null;
    public CharacterSkill skillA3 = null;
    public int actBase1 = 3;
    public int actBase2 = 3;
    public int actBase3 = 3;
    public int actBase4 = 3;
    public int actA1 = 3;
    public int actA2 = 3;
    public int actA3 = 3;
    public float coolBase = 0;
    public float coolA1 = 0;
    public float coolA2 = 0;
    public float coolA3 = 0;

    /// <summary>
    /// Untyped list of buff entries; OnDestroy clears it and then sets it to null.
    /// </summary>
    public System.Collections.ArrayList buff = new System.Collections.ArrayList();

    public float handPosX = 0;
    public float handPosY = 0;

    public float revengeCount = 0;

    public bool isDropItem = false;

    public int comboCount = 0;
    public int comboDef = 0;
    public int comboDefMax = 0;
    public int comboAtk = 0;
    public int comboAtkMax = 0;

    public float hpGenHit = 0;
    public float hpGenHitRate = 0;

    public int hpLowBoostAtk = 0;
    public int hpLowBoostMatk = 0;
    public float hpLowBoostRate = 0;

    public float hpGenDrain = 0;
    public float hpGenDrainRate = 0;

    public float skillGenRate = 0;
    public int skillGenLv = 0;
    public float nuckbackRate = 0;

    public float fireRate = 0;
    public float fireVal = 0;

    public float bindRate = 0;
    public float bindTime = 0;

    public float silenceRate = 0;
    public float silenceTime = 0;

    public float bloodRate = 0;
    public float bloodVal = 0;

    public float superArmorTime = 0;

	public void SetHpBar(GameObject hp_bar_go)
	{
        hpBar = hp_bar_go;
	}

    public GameObject GetHpBar()
    {
        return hpBar;
    }

    public void SetHpNum(GameObject hp_num_go)
    {
        hpNum = hp_num_go;
    }

    public GameObject GetHpNum()
    {
        return hpNum;
    }
    
	/// <summary>
	/// Compares id against the skill ids of skillBase1, skillA1, skillA2 and skillA3 in that order
	/// and returns the first slot that matches, or null if none do; skillBase2 to skillBase4 are
	/// not searched. Each checked slot and its skillInfo must be set, because the comparisons read
	/// them directly. Example: if skillA1 and skillA2 both have id 7, GetActive(7) returns skillA1.
	/// </summary>
	public CharacterSkill GetActive(int id)
	{
        if (id == skillBase1.skillInfo.id)
        {
            return skillBase1;
        }
		else if (id == skillA1.skillInfo.id )
		{
            return skillA1;
		}
        else if (id == skillA2.skillInfo.id)
        {
            return skillA2;
        }
        else if (id == skillA3.skillInfo.id)
        {
            return skillA3;
        }

		return null;
	}

    /// <summary>
    /// Index 1 to 3 picks skillA1 to skillA3; any other index, including 0 or a negative number,
    /// falls back to skillBase1.
    /// </summary>
    public CharacterSkill GetActiveIndex(int index)
    {
        if (index == 1)
        {
            return skillA1;
        }
        else if (index == 2)
        {
            return skillA2;
        }
        else if (index == 3)
        {
            return skillA3;
        }

        return skillBase1;
    }

    /// <summary>
    /// Inverse of GetActiveIndex: it returns 0 for skillBase1 and 1 to 3 for skillA1 to skillA3. An
    /// id that matches no slot also returns 0, so the result alone cannot tell skillBase1 from an
    /// unknown id.
    /// </summary>
    public int GetActiveIDToIndex(int id)
    {
        if (id == skillBase1.skillInfo.id)
        {
            return 0;
        }
        else if (id == skillA1.skillInfo.id)
        {
            return 1;
        }
        else if (id == skillA2.skillInfo.id)
        {
            return 2;
        }
        else if (id == skillA3.skillInfo.id)
        {
            return 3;
        }

        return 0;
    }

    /// <summary>
    /// Steps the target's power count through 0, 1, 2 and back to 0: from 2 the increment gives 3,
    /// which is above 2 and is reset to 0. A value set above 2 through SetPowerCount also resets to
    /// 0 on the next call. The target must carry a CharData component.
    /// </summary>
    public static void AddPowerCount(GameObject target)
    {
        target.GetComponent<CharData>().powerCount++;
        if (target.GetComponent<CharData>().powerCount > 2)
        {
            target.GetComponent<CharData>().powerCount = 0;
        }
    }

    public static void SetPowerCount(GameObject target, int val)
    {
        target.GetComponent<CharData>().powerCount = val;
    }

    public static int GetPowerCount(GameObject target)
    {
        return target.GetComponent<CharData>().powerCount;
    }

    public static void ResetPowerCount(GameObject target)
    {
        target.GetComponent<CharData>().powerCount = 0;
    }

    public static void SetSmash(GameObject target, bool isBool)
    {
        target.GetComponent<CharData>().isSmash = isBool;
    }

    public static bool IsSmash(GameObject target)
    {
        return target.GetComponent<CharData>().isSmash;
    }

    public static void SetComboSmash(GameObject target, bool isBool)
    {
        target.GetComponent<CharData>().isComboSmash = isBool;
    }

    public static bool IsComboSmash(GameObject target)
    {
        return target.GetComponent<CharData>().isComboSmash;
    }

    /// <summary>
    /// Adds val, which may be negative, then clamps hp into 0..hpMax. Example: with hp 90 and hpMax
    /// 100, AddHP(25) gives 100, and AddHP(-120) from 90 gives 0.
    /// </summary>
    public void AddHP(float val)
    {
        this.hp += val;

        if (hp > hpMax)
        {
            hp = hpMax;
        }

        if (hp < 0)
        {
            hp = 0;
        }
    }

    /// <summary>
    /// The buff list is emptied before the field is released, and the skill and UI references are
    /// dropped with it.
    /// </summary>
    private void OnDestroy()
    {
        miniMapPoint = null;
        hpBar = null;
        hpNum = null;
        useSkill = null;
        sizeType = null;
        name = null;
        grade = null;
        skillBase1 = null;
        skillBase2 = null;
        skillBase3 = null;
        skillBase4 = null;
        skillA1 = null;
        skillA2 = null;
        skillA3 = null;

        if (buff != null && buff.Count > 0)
        {
            buff.Clear();
        }

        buff = null;
    }
}
