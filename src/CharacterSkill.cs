using UnityEngine;

/* ----------------------------------------------------------------------- */
/**
	[class] CharacterSkillClass
	@brief 캐릭터 스킬&gt;
	@date 2012-??-??
	@version 0.1
*/
/* ----------------------------------------------------------------------- */
public class CharacterSkill
{
    public XmlData.XmlSkill skillInfo;
    public SkillType skillType;
    public int level;
	public int useType;
	public int id;

	/// <summary>
	/// Returns null when id is outside the table for the given type. The cost check below
	/// reads activeEffects by the same id for active skills only; passive skills fall to MP.
	/// </summary>
	public static CharacterSkill CreateSkill(int id, SkillType type)
	{
		CharacterSkill skill = new CharacterSkill();
		if(type == SkillType.Active) {
			if(id < 0 || id >= Xmls.Instance.activeSkills.Length) {
				return null;
			}
			skill.skillInfo = Xmls.Instance.activeSkills[id];
			skill.id = id;
		}else{
			if(id < 0 || id >= Xmls.Instance.passiveSkills.Length) {
				return null;
			}
			skill.skillInfo = Xmls.Instance.passiveSkills[id];
			skill.id = id;
		}
    	skill.skillType = type;
    	skill.level = 0;
		
		// HP and MP both above zero gives HPMP; HP only gives HP; anything else, including no cost
		// at all, falls to MP.
		if(type == SkillType.Active && Xmls.Instance.activeEffects[id].hpCost > 0 && Xmls.Instance.activeEffects[id].mpCost > 0) {
			skill.useType = (int)SkillUseType.HPMP;
		}else if(type == SkillType.Active && Xmls.Instance.activeEffects[id].hpCost > 0) {
			skill.useType = (int)SkillUseType.HP;
		}else{
			skill.useType = (int)SkillUseType.MP;
		}
		return skill;
	}

	/// <summary>
	/// Cost grows linearly with level and is truncated to int. Example: hpCost 10, gap 2.5, level 3
	/// gives 17.
	/// </summary>
	public static int GetLastHpCost(int id, int level)
	{
		return (int)(Xmls.Instance.activeEffects[id].hpCost + Xmls.Instance.activeEffects[id].hpCostLvupGap*level);
	}

    public static int GetLastMpCost(int id, int level)
	{
		return (int)(Xmls.Instance.activeEffects[id].mpCost + Xmls.Instance.activeEffects[id].mpCostLvupGap*level);
	}

    /// <summary>
    /// Same linear rule for effect power: base eftPower plus eftLvupGap per level, truncated.
    /// </summary>
    public static int GetLastEftValue(int id, int level)
	{
		return (int)(Xmls.Instance.activeEffects[id].eftPower + Xmls.Instance.activeEffects[id].eftLvupGap*level);
	}

}
