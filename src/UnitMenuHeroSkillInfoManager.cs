/*
 * Fills a hero skill detail popup with the skill's name, level, type, cost and the effect text for
 * its current and next level. Awake resolves the six text labels by child name and points the
 * popup's own UIButtonMessage at CloseSkillInfo, so Awake must run before InitUnitSkillInfo is
 * called. InitUnitSkillInfo writes the header labels and then calls SetSkillInfoText twice: once
 * for the current level and once for the level after it. SetSkillInfoText takes an effect template
 * from Xmls and computes a per-skill-id array of values for that level. It then replaces each
 * placeholder in the template with one of those values.
 */
using UnityEngine;

public class UnitMenuHeroSkillInfoManager : MonoBehaviour {
	/// <summary>
	/// Awake overwrites this with the component found on the object named "Map Main UI", so any
	/// value set in the inspector is replaced.
	/// </summary>
	public MapUIManager mapUIMgr;
	public GameObject unitMenuHero;

	/// <summary>
	/// These six labels stay null until Awake finds them among this object's children.
	/// </summary>
	UISysFontLabel skillName;
	UISysFontLabel skillLevel;
	UISysFontLabel skillType;
	UISysFontLabel skillMP;
	UISysFontLabel skillCurEffect;
	UISysFontLabel skillNextEffect;

	/// <summary>
	/// Sets every reference field to null so the destroyed component no longer points at any of
	/// these objects.
	/// </summary>
	void OnDestroy() {
		unitMenuHero = null;
		mapUIMgr = null;
		skillName = null;
		skillLevel = null;
		skillType = null;
		skillMP = null;
		skillCurEffect =null;
		skillNextEffect = null;
	}

	void Awake() {
		// GameObject.Find only returns active objects, so "Map Main UI" must exist and be active
		// when this popup wakes, or GetComponent is called on null.
		mapUIMgr = GameObject.Find("Map Main UI").GetComponent<MapUIManager>();

		// Each lookup requires a child with exactly this name that carries a UISysFontLabel,
		// because the results are used without null checks.
		GameObject LblSkillName = Utility.FindGameObject( this.gameObject, "LblName" );
		skillName = LblSkillName.GetComponent<UISysFontLabel>();
		
		GameObject LblSkillLevel = Utility.FindGameObject( this.gameObject, "LblLevel" );
		skillLevel = LblSkillLevel.GetComponent<UISysFontLabel>();

		GameObject LblSkillType = Utility.FindGameObject( this.gameObject, "LblType" );
		skillType = LblSkillType.GetComponent<UISysFontLabel>();

		GameObject LblSkillMP = Utility.FindGameObject( this.gameObject, "LblMP" );
		skillMP = LblSkillMP.GetComponent<UISysFontLabel>();

		GameObject LblSkillCurEff = Utility.FindGameObject( this.gameObject, "LblCurEffect" );
		skillCurEffect = LblSkillCurEff.GetComponent<UISysFontLabel>();
		
		GameObject LblSkillNextEff = Utility.FindGameObject( this.gameObject, "LblNextEffect" );
		skillNextEffect = LblSkillNextEff.GetComponent<UISysFontLabel>();

		// The close button is the popup object itself, and it calls CloseSkillInfo by name through
		// UIButtonMessage, so renaming that method silently breaks closing.
		UIButtonMessage BtnCloseInfo = this.gameObject.GetComponent<UIButtonMessage>();
		BtnCloseInfo.target = this.gameObject;
		BtnCloseInfo.functionName = "CloseSkillInfo";
	}

	void Start () {
	
	}
	
	void Update () {
	
	}

	/// <summary>
	/// Needs Awake to have run, and skill.skillInfo must be set, because every label is written
	/// without null checks. Each Text assignment is followed by MakePixelPerfect so the label is
	/// resized to its new text.
	/// </summary>
	public void InitUnitSkillInfo(CharacterSkill skill) {
		skillName.Text = skill.skillInfo.name;
		skillName.MakePixelPerfect();

		int skill_level = skill.level;
		// Both costs are looked up for the current level whichever of them is shown, since the
		// choice of HP, MP or both is only made below.
		int hpCost = CharacterSkill.GetLastHpCost(skill.skillInfo.id, skill_level);
		int mpCost = CharacterSkill.GetLastMpCost(skill.skillInfo.id, skill_level);

		skillLevel.Text = "LV." + skill_level.ToString();
		skillLevel.MakePixelPerfect();

		if(skill.skillType == SkillType.Active) {
			skillType.Text = "ACTIVE";
			skillType.MakePixelPerfect();

			// useType 0 shows the HP cost only and 1 shows the MP cost only. Any other value shows
			// both; for example, HP cost 5 and MP cost 12 give "HP 5 MP 12".
			if(skill.useType == 0){
				skillMP.Text = "HP " + hpCost.ToString();
				skillMP.MakePixelPerfect();
			}
			else if(skill.useType == 1) {
				skillMP.Text = "MP " + mpCost.ToString();
				skillMP.MakePixelPerfect();
			}
			else {
				skillMP.Text = "HP " + hpCost.ToString() + " MP " + mpCost.ToString();
				skillMP.MakePixelPerfect();
			}
		}
		else if(skill.skillType == SkillType.Passive) {
			// Passive skills have no use cost, so the cost label is emptied. A skillType that is
			// neither Active nor Passive leaves both the type label and the cost label unchanged.
			skillType.Text = "PASSIVE";
			skillType.MakePixelPerfect();

			skillMP.Text = string.Empty;
			skillMP.MakePixelPerfect();
		}

		// The next-level call passes level + 1, so a skill at level 10 shows "LV.MAX" in the
		// next-effect label, because SetSkillInfoText treats any level above 10 as max.
		SetSkillInfoText(skillCurEffect, skill, skill_level, false);
		SetSkillInfoText(skillNextEffect, skill, skill_level + 1, true);
	}

	/// <summary>
	/// Builds the label text in three steps: pick the template, compute the tag values for
	/// print_lv, then substitute the tags. The template is indexed by skill.id, while the effect
	/// numbers are indexed by skill.skillInfo.id.
	/// </summary>
	public void SetSkillInfoText(UISysFontLabel targetLbl, CharacterSkill skill, int print_lv, bool isNext) {
		string resultText = string.Empty;

		// isNext only changes the prefix ("NEXT LV." or "LV."). The template text itself is the
		// same for both calls.
		if(isNext) {
			if(skill.skillType == SkillType.Active) {
				resultText = "NEXT LV." + print_lv + "\n" + Xmls.Instance.activeSkills[skill.id].textEffect;
			}
			else {
				resultText = "NEXT LV." + print_lv + "\n" + Xmls.Instance.passiveSkills[skill.id].textEffect;
			}	
		}
		else {
			if(skill.skillType == SkillType.Active) {
				resultText = "LV." + print_lv + "\n" + Xmls.Instance.activeSkills[skill.id].textEffect;
			}
			else {
				resultText = "LV." + print_lv + "\n" + Xmls.Instance.passiveSkills[skill.id].textEffect;
			}
		}

		// tag[n] supplies the text for placeholder {n} in the template. A null tag means the text
		// is shown as built, with no substitution.
		string[] tag;

		// Level 0 and levels above 10 replace the whole text with a dash line. The template lookup
		// above still runs for these levels.
		if(print_lv == 0) { // level 0
			resultText = "LV.0" + "\n" + "----";
			tag = null;
		}
		else if(print_lv > 10) { // 10+
			resultText = "LV.MAX" + "\n" + "----";
			tag = null;
		}
		else if(skill.skillType == SkillType.Active) {
			// The branches below are ordered ranges on the active skill id, each checking "<=
			// bound" after all earlier bounds failed. A new id must therefore fall inside the
			// intended range, and the order of the CodeDefine bounds matters.
			XmlData.XmlActiveEffect xmlData = Xmls.Instance.activeEffects[skill.skillInfo.id];

			//=====< id = 0 ~ 9 >=====
			if(skill.skillInfo.id <= 9) {
				tag = new string[1];
				tag[0] = CharacterSkill.GetLastEftValue(skill.skillInfo.id, print_lv) + "";
			}
			//=====< id = 10 ~ 11 >=====
			else if(skill.skillInfo.id <= 11) {
				tag = new string[2];
				tag[0] = CharacterSkill.GetLastEftValue(skill.skillInfo.id, print_lv) + "";
				tag[1] = print_lv + "";
			}
			//=====< id = 12 ~ 14 >=====
			else if(skill.skillInfo.id <= 14) {
				tag = new string[1];
				tag[0] = CharacterSkill.GetLastEftValue(skill.skillInfo.id, print_lv) + "";
			}
			//=====< id = 15 ~ 25 >=====
			else if(skill.skillInfo.id <= 25) {
				tag = new string[2];
				// Buff power grows linearly with level. For example, buffPower 10, buffLvupGap 2
				// and level 3 give 10 + 3 * 2 = 16, while the duration is truncated to an int.
				tag[0] = (xmlData.buffPower + (print_lv * xmlData.buffLvupGap)) + "";
				tag[1] = ((int)xmlData.buffDuration) + "";
			}
			//=====< id = 26 >=====
			else if(skill.skillInfo.id == 26) {
				tag = new string[1];
				tag[0] = CharacterSkill.GetLastEftValue(skill.skillInfo.id, print_lv) + "";
			}
			//=====< id = 27 ~ 28 >=====
			else if(skill.skillInfo.id <= 28) {
				tag = new string[2];
				tag[0] = (xmlData.buffPower + (print_lv * xmlData.buffLvupGap)) + "";
				tag[1] = ((int)xmlData.buffDuration) + "";
			}
			//=====< id = 29 ~ 31 >=====
			else if(skill.skillInfo.id <= 31) {
				tag = new string[1];
				tag[0] = CharacterSkill.GetLastEftValue(skill.skillInfo.id, print_lv) + "";
			}
			//=====< id = 32 >=====
			else if(skill.skillInfo.id <= 32) {
				tag = null;
			}
			else if(skill.skillInfo.id <= CodeDefine.SKILL_MUSCLEUP) {
				tag = new string[2];
				tag[0] = (xmlData.buffPower + (print_lv * xmlData.buffLvupGap)) + "";
				// Here the duration also grows by half the power gap per level. For example, a
				// duration of 5, a gap of 1 and level 4 give 5 + 4 * 1 / 2 = 7.
				tag[1] = ((int)xmlData.buffDuration + (print_lv * xmlData.buffLvupGap / 2f))	+ "";
			}
			else if(skill.skillInfo.id <= CodeDefine.SKILL_CRITICALSLASH) {
				tag = new string[3];
				tag[0] = CharacterSkill.GetLastEftValue(skill.skillInfo.id, print_lv) + "";
				tag[1] = ((int)xmlData.buffDuration) + "";
				tag[2] = (xmlData.buffPower + (print_lv * xmlData.buffLvupGap)) + "";
			}
			else if(skill.skillInfo.id <= 35) {
				tag = null;	
			}
			else if(skill.skillInfo.id <= CodeDefine.SKILL_ARROWWALL) {
				tag = new string[1];
				tag[0] = CharacterSkill.GetLastEftValue(skill.skillInfo.id, print_lv) + "";
			}
			else if(skill.skillInfo.id <= CodeDefine.SKILL_PIERCESHOWER) {
				tag = new string[1];
				tag[0] = CharacterSkill.GetLastEftValue(skill.skillInfo.id, print_lv) + "";
			}
			else if(skill.skillInfo.id <= 38) {
				tag = null;
			}
			else if(skill.skillInfo.id <= CodeDefine.SKILL_HELLFIRE) {
				tag = new string[2];
				tag[0] = CharacterSkill.GetLastEftValue(skill.skillInfo.id, print_lv) + "";
				tag[1] = ((int)xmlData.eftDuration) + "";
			}
			else if(skill.skillInfo.id <= CodeDefine.SKILL_STATBOOST) {
				tag = new string[2];
				tag[0] = (xmlData.buffPower + (print_lv * xmlData.buffLvupGap)) + "";
				tag[1] = ((int)xmlData.buffDuration) + "";
			}
			else if(skill.skillInfo.id <= CodeDefine.SKILL_SLASHWAVE) {
				tag = new string[1];
				tag[0] = CharacterSkill.GetLastEftValue(skill.skillInfo.id, print_lv) + "";
			}
			else if(skill.skillInfo.id <= CodeDefine.SKILL_SWORDFIELD) {
				tag = new string[2];
				tag[0] = (xmlData.buffPower + (print_lv * xmlData.buffLvupGap)) + "";
				tag[1] = ((int)xmlData.buffDuration) + "";
			}
			else if(skill.skillInfo.id <= CodeDefine.SKILL_GIANTSWING) {
				tag = new string[1];
				tag[0] = CharacterSkill.GetLastEftValue(skill.skillInfo.id, print_lv) + "";
			}
			else if(skill.skillInfo.id <= CodeDefine.SKILL_FROGSTAMP) {
				tag = new string[2];
				tag[0] = CharacterSkill.GetLastEftValue(skill.skillInfo.id, print_lv) + "";
				tag[1] = ((int)xmlData.buffDuration) + "";
			}
			else if(skill.skillInfo.id <= CodeDefine.SKILL_SWITCH) {
				// Four values come from one effect entry: power + gap*lv, power + gap*lv*2,
				// power*2 + gap*lv*5, and the duration. For example, power 10, gap 1 and level 2
				// give 12, 14, 30 and the duration.
				tag = new string[4];
				tag[0] = (Xmls.Instance.activeEffects[skill.skillInfo.id].buffPower + 
					Xmls.Instance.activeEffects[skill.skillInfo.id].buffLvupGap * print_lv) + "";

				tag[1] = (Xmls.Instance.activeEffects[skill.skillInfo.id].buffPower + 
					Xmls.Instance.activeEffects[skill.skillInfo.id].buffLvupGap * print_lv*2f) + "";

				tag[2] = ( (Xmls.Instance.activeEffects[skill.skillInfo.id].buffPower * 2f) + 
					Xmls.Instance.activeEffects[skill.skillInfo.id].buffLvupGap * print_lv*5f) + "";	

				tag[3] = ((int)xmlData.buffDuration) + "";
			}
			else if(skill.skillInfo.id <= CodeDefine.SKILL_DRAGONFANG) {
				tag = new string[1];
				tag[0] = CharacterSkill.GetLastEftValue(skill.skillInfo.id, print_lv) + "";
			}
			else if(skill.skillInfo.id <= CodeDefine.SKILL_FLAMEBLOW) {
				tag = new string[3];
				tag[0] = CharacterSkill.GetLastEftValue(skill.skillInfo.id, print_lv) + "";
				tag[1] = ((int)xmlData.buffDuration) + "";
				tag[2] = (xmlData.buffPower + (print_lv * xmlData.buffLvupGap)) + "";
			}
			else if(skill.skillInfo.id <= CodeDefine.SKILL_BEASTCRY) {
				tag = new string[3];
				tag[0] = CharacterSkill.GetLastEftValue(skill.skillInfo.id, print_lv) + "";
				tag[1] = ((int)xmlData.buffDuration) + "";
				tag[2] = (xmlData.buffPower + (print_lv * xmlData.buffLvupGap)) + "";
			}
			else if(skill.skillInfo.id <= CodeDefine.SKILL_ICYDAGGER) {
				tag = new string[2];
				tag[0] = CharacterSkill.GetLastEftValue(skill.skillInfo.id, print_lv) + "";
				tag[1] = ((int)xmlData.buffDuration) + "";
			}
			else if(skill.skillInfo.id <= CodeDefine.SKILL_BREAKSOUL) {
				tag = new string[2];
				tag[0] = CharacterSkill.GetLastEftValue(skill.skillInfo.id,print_lv) + "";
				tag[1] = ((int)xmlData.buffDuration) + "";
			}
			else if(skill.skillInfo.id <= CodeDefine.SKILL_FLAMEARROW) {
				tag = new string[3];
				tag[0] = CharacterSkill.GetLastEftValue(skill.skillInfo.id, print_lv) + "";
				tag[1] = ((int)xmlData.buffDuration) + "";
				tag[2] = (xmlData.buffPower + (print_lv * xmlData.buffLvupGap)) + "";
			}
			else if(skill.skillInfo.id <= CodeDefine.SKILL_PLANTEDBOMB) {
				tag = new string[3];
				tag[0] = CharacterSkill.GetLastEftValue(skill.skillInfo.id, print_lv) + "";
				tag[1] = ((int)xmlData.buffDuration) + "";
				tag[2] = (xmlData.buffPower + (print_lv * xmlData.buffLvupGap)) + "";
			}
			else if(skill.skillInfo.id <= CodeDefine.SKILL_THUNDERBLADE) {
				tag = new string[1];
				tag[0] = CharacterSkill.GetLastEftValue(skill.skillInfo.id,print_lv) + "";
			}
			else if(skill.skillInfo.id <= CodeDefine.SKILL_TORNADO) {
				tag = new string[1];
				tag[0] = CharacterSkill.GetLastEftValue(skill.skillInfo.id,print_lv) + "";
			}
			else if(skill.skillInfo.id <= CodeDefine.SKILL_RQ78) {
				tag = new string[3];
				tag[0] = CharacterSkill.GetLastEftValue(skill.skillInfo.id, print_lv) + "";
				tag[1] = ((int)xmlData.buffDuration) + "";
				tag[2] = (xmlData.buffPower + (print_lv * xmlData.buffLvupGap)) + "";
			}
			else if(skill.skillInfo.id <= CodeDefine.SKILL_STARVOICE) {
				tag = new string[2];
				tag[0] = CharacterSkill.GetLastEftValue(skill.skillInfo.id, print_lv) + "";
				tag[1] = ((int)xmlData.buffDuration) + "";
			}
			else if(skill.skillInfo.id <= CodeDefine.SKILL_SPIRITARROW) {
				tag = new string[2];
				tag[0] = CharacterSkill.GetLastEftValue(skill.skillInfo.id, print_lv) + "";
				tag[1] = ((int)xmlData.buffDuration) + "";
			}
			else {
				// Any active id above the SKILL_SPIRITARROW bound falls here and gets a
				// power-by-level value and a duration.
				tag = new string[2];
				tag[0] = (xmlData.buffPower + (print_lv * xmlData.buffLvupGap)) + "";
				tag[1] = ((int)xmlData.buffDuration) + "";
			}
		}
		else { // passive skill
			// Passive ids use the same ordered-range pattern, but they read eftVal1/eftVal2 with
			// their own level gaps from the passive effect table.
			XmlData.XmlPassiveEffect xmlData = Xmls.Instance.passiveEffects[skill.skillInfo.id];

			//=====< id = 0 >=====
			if(skill.skillInfo.id <= 0) {
				tag = null;
			}
			//=====< id = 1 >=====
			else if(skill.skillInfo.id <= 1) {
				tag = new string[2];
				// For ids 1 to 3 only the per-level gap is multiplied by 100 before it is added to
				// the base. For example, eftVal1 5, a gap of 0.02 and level 3 give 5 + 3 * 2 = 11.
				tag[0] = (xmlData.eftVal1 + (print_lv * (xmlData.eftLvupGap1 * 100))) + "";
				tag[1] = (print_lv) + "";
			}
			//=====< id = 2 >=====
			else if(skill.skillInfo.id <= 2) {
				tag = new string[1];
				tag[0] = (xmlData.eftVal1 + (print_lv * (xmlData.eftLvupGap1 * 100))) + "";
			}
			//=====< id = 3 >=====
			else if(skill.skillInfo.id <= 3) {
				tag = new string[2];
				tag[0] = (xmlData.eftVal1 + (print_lv * (xmlData.eftLvupGap1 * 100))) + "";
				tag[1] = print_lv + "";
			}
			//=====< id = 4 ~ 9 >=====
			else if(skill.skillInfo.id <= 9) {
				tag = new string[1];
				tag[0] = (xmlData.eftVal1 + (print_lv * xmlData.eftLvupGap1)) + "";
			}
			//=====< id = 10 ~ 11 >=====
			else if(skill.skillInfo.id <= 11) {
				tag = new string[3];
				tag[0] = (xmlData.eftVal1 + (print_lv * xmlData.eftLvupGap1)) + "";
				tag[1] = (xmlData.eftVal2 + (print_lv * xmlData.eftLvupGap2)) + "";
				tag[2] = (int)xmlData.buffDuration + "";
			}
			//=====< id = 12 ~ 15 >=====
			else if(skill.skillInfo.id <= 15) {
				tag = new string[1];
				tag[0] = (xmlData.eftVal1 + (print_lv * xmlData.eftLvupGap1)) + "";
			}
			//=====< id = 16 >=====
			else if(skill.skillInfo.id <= 16) {
				tag = new string[2];
				tag[0] = (xmlData.eftVal1) +  "";
				// Unlike ids 1 to 3, the whole sum is multiplied by 100 here, while the first
				// value stays at its base with no level growth.
				tag[1] = ((xmlData.eftVal2 + (print_lv * xmlData.eftLvupGap2)) * 100) +  "";
			}
			//=====< id = 17 >=====
			else if(skill.skillInfo.id <= 17) {
				tag = new string[2];
				tag[0] = (xmlData.eftVal1 + (print_lv * xmlData.eftLvupGap1)) + "";
				tag[1] = (xmlData.eftVal2 + (print_lv * xmlData.eftLvupGap2)) + "";
			}
			//=====< id = 18 >=====
			else if(skill.skillInfo.id <= 18) {
				tag = new string[2];
				tag[0] = (xmlData.eftVal2 + (print_lv * xmlData.eftLvupGap2)) + "";
				tag[1] = (int)xmlData.buffDuration + "";
			}
			//=====< id = 19 >=====
			else if(skill.skillInfo.id <= 19) {
				tag = new string[1];
				tag[0] = (xmlData.eftVal2 + (print_lv * xmlData.eftLvupGap2))+ "";
			}
			//=====< id = 20 >=====
			else if(skill.skillInfo.id <= 20) {
				tag = new string[3];
				tag[0] = (xmlData.eftVal1 + (print_lv * xmlData.eftLvupGap1)) + "";
				tag[1] = (xmlData.buffPower + (print_lv * xmlData.buffLvupGap)) + "";
				tag[2] = (int)xmlData.buffDuration + "";
			}
			//=====< id = 21 ~ 22 >=====
			else if(skill.skillInfo.id <= 22) {
				tag = new string[2];
				tag[0] = (xmlData.eftVal2 + (print_lv * xmlData.eftLvupGap2)) + "";
				// For ids 21 and 22 the duration grows by buffLvupGap per level and is not
				// truncated to an int.
				tag[1] = (xmlData.buffDuration + (print_lv * xmlData.buffLvupGap)) + "";
			}
			//=====< id = 23 +>=====
			else {
				tag = new string[3];
				tag[0] = (xmlData.eftVal1 + (print_lv * xmlData.eftLvupGap1)) + "";
				tag[1] = (xmlData.buffPower + (print_lv * xmlData.buffLvupGap)) + "";
				tag[2] = (int)xmlData.buffDuration + "";
			}
		}

		// Copies the template character by character, replacing each "{" together with the next
		// two characters by the matching tag entry.
		if(tag != null) {
			string print_text = string.Empty;
			int index = 0;

			while(index < resultText.Length) {
				// A placeholder must be exactly "{", one digit and "}". The digit is the tag
				// index, so {0} to {9} are the only indices that can be reached, and a digit at or
				// above tag.Length throws.
				if(resultText[index].Equals('{')) {
					int value = System.Convert.ToInt32(resultText[index+1] - 48);	// 0~9 이므로 48을 빼서 ASCII 넘버값을 얻음

					print_text += tag[value];
					// Skipping three characters jumps over "{", the digit and the closing brace.
					// For example, "Deals {0} for {1}s" with tags 16 and 5 becomes "Deals 16 for
					// 5s".
					index += 3; // 현재 index에서 3 후방
				}
				else {
					print_text += resultText[index];
					index += 1;
				}
			}

			targetLbl.Text = print_text;
			targetLbl.MakePixelPerfect();
		}
		else {
			// Taken for level 0, for levels above 10, and for ids that have no values to insert,
			// so any braces in the template stay as written.
			targetLbl.Text = resultText;
			targetLbl.MakePixelPerfect();
		}
	}

	/// <summary>
	/// Only hides the popup. The labels keep their text until InitUnitSkillInfo writes them again.
	/// </summary>
	void CloseSkillInfo() {
		gameObject.SetActive(false);
	}
}
