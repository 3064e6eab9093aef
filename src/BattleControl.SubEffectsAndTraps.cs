/*
 * Spawns battle visuals and hazards: skill effects, sub-effects, traps, copy shadows, corpses,
 * gold drops, HP spheres and the clear box. Most creators look up a bundle pack and prefab path in
 * the Xmls tables, load and instantiate the prefab at a GameObject's position plus offsets, and
 * mirror its x scale to match a reference object's facing. They then fill EffectData or TrapData
 * and configure the animation controller by the table's liveType. The two path builders share the
 * sb StringBuilder field and empty it before and after use. Several trap helpers build a temporary
 * empty GameObject only to carry a position and facing, then destroy it once the trap is created.
 */
using UnityEngine;

public partial class BattleControl : MonoBehaviour
{
	/// <summary>
	/// Spawns the skill effect for type, fills its EffectData from activeEffects scaled by level
	/// and the caster's attack, and sets its animation by liveType. It returns null when liveType
	/// is none of INSTANT, SHOT or TIME.
	/// </summary>
	public GameObject CreateEffect(int type, int level, GameObject data_go, GameObject pos_go, float offsetX, float offsetZ, float forceX, float forceY, float dmg_rate, float add_size, bool isSmash = false, float h_force = 0f, int skill_turn = 0)
	{
		string bundlePack = Xmls.Instance.eftBundleCodes[type].bundlePack;
		string name = ReturnSkillCode(type);
		GameObject battleEffectsPrefab = Utility.GetBattleEffectsPrefab(bundlePack, name);
		// GetComponentsInChildren includes data_go's own Transform, so data_go itself can be the
		// "EffectPoint". If pos_go is null and no such child exists, the effect stays at the
		// origin plus offsets.
		Transform[] transforms = data_go.GetComponentsInChildren<Transform>();
		Vector3 position = new Vector3(0f, 0f, 0f);
		if (pos_go != null)
		{
			position = pos_go.GetComponent<Transform>().position;
		}
		else
		{
			for (int i = 0; i < transforms.Length; i++)
			{
				if (transforms[i].gameObject.name == "EffectPoint")
				{
					position = transforms[i].position;
					break;
				}
			}
		}
		position.x += offsetX;
		position.z += offsetZ;
		GameObject effect = UnityEngine.Object.Instantiate(battleEffectsPrefab, position, battleEffectsPrefab.transform.localRotation) as GameObject;
		// A negative caster x scale means the caster is mirrored, so the effect is mirrored too.
		// Size is 1 + level*0.01 + add_size whatever the caster's scale magnitude is; for example
		// level 20 with add_size 0.1 gives 1.3, or -1.3 on x when mirrored.
		if (data_go.GetComponent<Transform>().localScale.x < 0f)
		{
			Vector3 localScale = data_go.GetComponent<Transform>().localScale;
			localScale.x = - (1f + level * 0.01f + add_size);
			localScale.y = 1f + (level * 0.01f + add_size);
			localScale.z = 1f + (level * 0.01f + add_size);
			effect.GetComponent<Transform>().localScale = localScale;
		}
		else
		{
			Vector3 localScale = data_go.GetComponent<Transform>().localScale;
			localScale.x = 1f + (level * 0.01f + add_size);
			localScale.y = 1f + (level * 0.01f + add_size);
			localScale.z = 1f + (level * 0.01f + add_size);
			effect.GetComponent<Transform>().localScale = localScale;
		}
		// For an unmirrored caster, any z tilt baked into the prefab is negated, for example 30
		// becomes -30.
		if (data_go.GetComponent<Transform>().localScale.x >= 0f && effect.GetComponent<Transform>().localEulerAngles.z != 0f)
		{
			Vector3 localEulerAngles = effect.GetComponent<Transform>().localEulerAngles;
			localEulerAngles.z *= -1f;
			effect.GetComponent<Transform>().localEulerAngles = localEulerAngles;
		}
		// These two skills also spawn the earthbreak cast sub-effect at the new effect's position,
		// offset 0.01 on z and enlarged by 0.4. At this point effect still has its instantiated
		// name, so CreateSubEffect reads its position directly rather than searching for a
		// "Character" child.
		if (type == CodeDefine.SKILL_EARTHBREAK || type == CodeDefine.SKILL_EARTHQUAKE)
		{
			CreateSubEffect(CodeDefine.CAST_EARTHBREAK, level, data_go, effect, data_go, false, false, 0f, 0.01f, 0.4f);
		}
		effect.GetComponent<EffectAniController>().SetMasterGameObject(data_go);
		EffectData effectData = effect.GetComponent<EffectData>();
		effectData.eftID = type;
		effectData.dmgRate = dmg_rate;
		effectData.maxCount = Xmls.Instance.activeEffects[type].maxCount;
		effectData.eftType = Xmls.Instance.activeEffects[type].eftType;
		// eftPower is a percentage of the caster's atk or mAtk: base 150, gap 2 and level 10 give
		// 170, and atk 200 then gives power 340. This step needs CharData on data_go.
		float eftPower = Xmls.Instance.activeEffects[type].eftPower + level * Xmls.Instance.activeEffects[type].eftLvupGap;
		if (effectData.eftType == CodeDefine.EFTTYPE_PHYSICAL)
		{
			effectData.power = data_go.GetComponent<CharData>().atk * eftPower / 100f;
		}
		else if (effectData.eftType == CodeDefine.EFTTYPE_MAGIC)
		{
			effectData.power = data_go.GetComponent<CharData>().mAtk * eftPower / 100f;
		}
		else
		{
			effectData.power = 0f;
		}
		effectData.targetSort = Xmls.Instance.activeEffects[type].triggerType;
		effectData.isSmashMark = isSmash;
		effectData.hForce = h_force;
		effectData.skillTurn = skill_turn;
		effect.name = "Effect" + effectData.eftID;
		int liveType = Xmls.Instance.activeEffects[type].liveType;
		// INSTANT effects get a timer only when eftDuration is positive, while TIME effects get
		// one unconditionally.
		if (liveType == CodeDefine.INSTANT)
		{
			effect.GetComponent<EffectAniController>().SetAnimation(liveType);
			effect.GetComponent<EffectAniController>().SetShot(forceX, forceY);
			effect.GetComponent<EffectAniController>().SetRange(Xmls.Instance.activeEffects[type].range);
			if (Xmls.Instance.activeEffects[type].eftDuration > 0f)
			{
				effect.GetComponent<EffectAniController>().SetTimer(Xmls.Instance.activeEffects[type].eftDuration, Xmls.Instance.activeEffects[type].eftCycle);
			}
		}
		else if (liveType == CodeDefine.SHOT)
		{
			effect.GetComponent<EffectAniController>().SetAnimation(CodeDefine.SHOT);
			effect.GetComponent<EffectAniController>().SetShot(forceX, forceY);
			effect.GetComponent<EffectAniController>().SetRange(Xmls.Instance.activeEffects[type].range);
		}
		else if (liveType == CodeDefine.TIME)
		{
			effect.GetComponent<EffectAniController>().SetAnimation(CodeDefine.TIME);
			effect.GetComponent<EffectAniController>().SetShot(forceX, forceY);
			effect.GetComponent<EffectAniController>().SetRange(Xmls.Instance.activeEffects[type].range);
			effect.GetComponent<EffectAniController>().SetTimer(Xmls.Instance.activeEffects[type].eftDuration, Xmls.Instance.activeEffects[type].eftCycle);
		}
		else
		{
			return null;
		}
		// Runs after the liveType setup, so the planted bomb trigger always ends up as a TIME
		// effect with a fixed 5 second timer and no cycle.
		if (type == CodeDefine.SKILL_PLANTEDBOMBTRIGGER)
		{
			effect.GetComponent<EffectAniController>().SetAnimation(CodeDefine.TIME);
			effect.GetComponent<EffectAniController>().SetTimer(5f, 0f);
		}
		return effect;
	}

	/// <summary>
	/// Spawns a CopyCat clone that plays ani_name from the target hero's animation collection and
	/// copies the target's scale so it faces the same way. It is nudged 0.01 toward -z so it does
	/// not sit at exactly the target's depth. The target needs CharData.
	/// </summary>
	public void CreateCopyShadow(string ani_name, GameObject target)
	{
		GameObject battleHerosPrefab = Utility.GetBattleHerosPrefab("Heros/Prefabs/CopyCat");
		Vector3 position = target.transform.position;
		position.z += -0.01f;
		GameObject shadow = UnityEngine.Object.Instantiate(battleHerosPrefab, position, target.transform.rotation) as GameObject;
		shadow.GetComponent<CharacterAniAutoDestroyer>().ChangeAniCollection(Xmls.Instance.heroNames[target.GetComponent<CharData>().charID].bundlePack, ReturnHeroPath(target.GetComponent<CharData>().charID), ani_name, true);
		shadow.GetComponent<Transform>().localScale = target.GetComponent<Transform>().localScale;
		PlaySound(BattleSound.SKILL_SUB_4);
	}

	/// <summary>
	/// Builds the sub-effect prefab path from subEftBundleCodes. The shared sb is emptied
	/// afterwards as well, so the next caller starts from an empty builder.
	/// </summary>
	public string ReturnSubEffectPath(int code)
	{
		sb.Remove(0, sb.Length);
		sb.AppendFormat("Packs/EffectPacks/{0}", Xmls.Instance.subEftBundleCodes[code].prefabPath);
		string result = sb.ToString();
		sb.Remove(0, sb.Length);
		return result;
	}

	/// <summary>
	/// Linear search by strCode that returns the index of the first match, so duplicate codes
	/// resolve to the lowest index. An unknown name falls back to CAST_TAG.
	/// </summary>
	private int ReturnSubEffectType(string name)
	{
		int result = CodeDefine.CAST_TAG;
		int count = Xmls.Instance.subEftBundleCodes.Length;
		for (int i = 0; i < count; i++)
		{
			if (name == Xmls.Instance.subEftBundleCodes[i].strCode)
			{
				return i;
			}
		}
		return result;
	}

	/// <summary>
	/// Wraps a bare position in a temporary GameObject so the GameObject overload can be used. Its
	/// name matches none of the character names, so the position is used directly and isCenterY has
	/// no effect. No data target is passed, so no master is set.
	/// </summary>
	public void CreateSubEffect(int type, int level, Vector3 pos, GameObject loc_tgt, bool isReverseX, bool isCenterY, float offsetX, float offsetZ, float add_size)
	{
		GameObject spawnPoint = new GameObject();
		spawnPoint.transform.position = pos;
		spawnPoint.name = "tempSubEftGo1";
		CreateSubEffect(type, level, null, spawnPoint, loc_tgt, isReverseX, isCenterY, offsetX, offsetZ, add_size);
		UnityEngine.Object.Destroy(spawnPoint);
	}

	/// <summary>
	/// Resolves the sub-effect by string code and uses no x offset; the created object is not
	/// returned.
	/// </summary>
	public void CreateSubEffect(string name, int level, GameObject data_tgt, GameObject pos_tgt, GameObject loc_tgt, bool isReverseX, bool isCenterY, float offsetZ, float add_size)
	{
		CreateSubEffect(ReturnSubEffectType(name), level, data_tgt, pos_tgt, loc_tgt, isReverseX, isCenterY, 0f, offsetZ, add_size);
	}

	/// <summary>
	/// Same as the main overload, then stamps skillTurn onto the effect's EffectData.
	/// </summary>
	public GameObject CreateSubEffect(int type, int level, GameObject data_tgt, GameObject pos_tgt, GameObject loc_tgt, bool isReverseX, bool isCenterY, float offsetX, float offsetZ, float add_size, int skill_turn)
	{
		GameObject result = CreateSubEffect(type, level, data_tgt, pos_tgt, loc_tgt, isReverseX, isCenterY, offsetX, offsetZ, add_size);
		result.GetComponent<EffectData>().skillTurn = skill_turn;
		return result;
	}

	/// <summary>
	/// Creates a sub-effect. When pos_tgt is named Hero, Bot, Boss or Monster, it is placed at that
	/// object's "Character" child. Its facing follows loc_tgt, optionally flipped, and its size
	/// grows with level and add_size. pos_tgt and loc_tgt must be non-null.
	/// </summary>
	public GameObject CreateSubEffect(int type, int level, GameObject data_tgt, GameObject pos_tgt, GameObject loc_tgt, bool isReverseX, bool isCenterY, float offsetX, float offsetZ, float add_size = 0f)
	{
		string bundlePack = Xmls.Instance.subEftBundleCodes[type].bundlePack;
		string name = ReturnSubEffectPath(type);
		GameObject battleEffectsPrefab = Utility.GetBattleEffectsPrefab(bundlePack, name);
		GameObject character = null;
		Vector3 position = Vector3.zero;
		if (pos_tgt.name == "Hero" || pos_tgt.name == "Bot" || pos_tgt.name == "Boss" || pos_tgt.name == "Monster")
		{
			character = Utility.FindGameObject(pos_tgt, "Character");
			position = character.GetComponent<Transform>().position;
		}
		else
		{
			position = pos_tgt.GetComponent<Transform>().position;
		}
		position.x += offsetX;
		// character is set only in the named-character case, so lifting by half the BoxCollider
		// height to its vertical centre happens only there.
		if (isCenterY && character != null)
		{
			position.y += character.GetComponent<BoxCollider>().bounds.size.y / 2f;
		}
		position.z += offsetZ;
		GameObject subEffect = UnityEngine.Object.Instantiate(battleEffectsPrefab, position, battleEffectsPrefab.transform.localRotation) as GameObject;
		// isReverseX flips the result of loc_tgt's facing; for example, a mirrored loc_tgt with
		// isReverseX true, level 10 and add_size 0 gives x = +1.1.
		if (loc_tgt.GetComponent<Transform>().localScale.x < 0f)
		{
			Vector3 localScale = loc_tgt.GetComponent<Transform>().localScale;
			if (!isReverseX)
			{
				localScale.x = - (1f + level * 0.01f + add_size);
			}
			else
			{
				localScale.x = 1f + level * 0.01f + add_size;
			}
			localScale.y = 1f + (level * 0.01f + add_size);
			localScale.z = 1f + (level * 0.01f + add_size);
			subEffect.GetComponent<Transform>().localScale = localScale;
		}
		else
		{
			Vector3 localScale = loc_tgt.GetComponent<Transform>().localScale;
			if (!isReverseX)
			{
				localScale.x = 1f + level * 0.01f + add_size;
			}
			else
			{
				localScale.x = - (1f + level * 0.01f + add_size);
			}
			localScale.y = 1f + (level * 0.01f + add_size);
			localScale.z = 1f + (level * 0.01f + add_size);
			subEffect.GetComponent<Transform>().localScale = localScale;
		}
		EffectData effectData = subEffect.GetComponent<EffectData>();
		effectData.eftID = type;
		if (data_tgt != null)
		{
			subEffect.GetComponent<EffectAniController>().SetMasterGameObject(data_tgt);
		}
		subEffect.name = "SubEffect" + effectData.eftID;
		// Hellfire cast effects last their skill's eftDuration plus 0.5 s as TIME animations.
		// Every other type, the listed ones included, ends up INSTANT with no timer.
		if (type == CodeDefine.CASTING_02_HELLFIRE)
		{
			subEffect.GetComponent<EffectAniController>().SetAnimation(CodeDefine.TIME);
			subEffect.GetComponent<EffectAniController>().SetTimer(Xmls.Instance.activeEffects[CodeDefine.SKILL_HELLFIRE].eftDuration + 0.5f, 0f);
		}
		else if (type == CodeDefine.CAST_HELLFIREBOSS)
		{
			subEffect.GetComponent<EffectAniController>().SetAnimation(CodeDefine.TIME);
			subEffect.GetComponent<EffectAniController>().SetTimer(Xmls.Instance.activeEffects[CodeDefine.SKILL_HELLFIREBOSS].eftDuration + 0.5f, 0f);
		}
		else if (type == CodeDefine.CAST_FROGSTAMP00)
		{
			subEffect.GetComponent<EffectAniController>().SetAnimation(CodeDefine.INSTANT);
		}
		else if (type == CodeDefine.CAST_STARVOICE00)
		{
			subEffect.GetComponent<EffectAniController>().SetAnimation(CodeDefine.INSTANT);
		}
		else if (type == CodeDefine.CAST_PLANTEDBOMB)
		{
			subEffect.GetComponent<EffectAniController>().SetAnimation(CodeDefine.INSTANT);
		}
		else
		{
			subEffect.GetComponent<EffectAniController>().SetAnimation(CodeDefine.INSTANT);
		}
		return subEffect;
	}

	/// <summary>
	/// Same pattern as ReturnSubEffectPath, reading from trapBundleCodes and the TrapPacks folder.
	/// </summary>
	public string ReturnTrapCode(int code)
	{
		sb.Remove(0, sb.Length);
		sb.AppendFormat("Packs/TrapPacks/{0}", Xmls.Instance.trapBundleCodes[code].prefabPath);
		string result = sb.ToString();
		sb.Remove(0, sb.Length);
		return result;
	}

	/// <summary>
	/// Spawns a trap whose strength comes from trapEffects scaled by the current chapter's trapGen
	/// dmgRate rather than from any character's attack. Scale depends only on add_size and loc_go's
	/// facing, with no level term. It returns null for an unknown liveType.
	/// </summary>
	public GameObject CreateTrap(int type, GameObject pos_go, GameObject loc_go, float offsetX, float offsetZ, float forceX, float dmg_rate = 1f, float add_size = 0f, float h_force = 0f)
	{
		// A chapter of 0 or less maps to the first trapGen row.
		int chapterIdx = GetChapter() - 1;
		if (chapterIdx < 0)
		{
			chapterIdx = 0;
		}
		string bundlePack = Xmls.Instance.trapBundleCodes[type].bundlePack;
		string name = ReturnTrapCode(type);
		GameObject battleTrapsPrefab = Utility.GetBattleTrapsPrefab(bundlePack, name);
		Vector3 position = new Vector3(0f, 0f, 0f);
		if (pos_go != null)
		{
			// With pos_go null the trap starts at the origin, but loc_go is still dereferenced and
			// must be non-null.
			position = pos_go.GetComponent<Transform>().position;
		}
		position.x += offsetX;
		position.z += offsetZ;
		GameObject trap = UnityEngine.Object.Instantiate(battleTrapsPrefab, position, battleTrapsPrefab.transform.localRotation) as GameObject;
		Vector3 localScale = loc_go.GetComponent<Transform>().localScale;
		if (loc_go.GetComponent<Transform>().localScale.x < 0f)
		{
			localScale.x = - (1f + add_size);
		}
		else
		{
			localScale.x = 1f + add_size;
		}
		localScale.y = 1f + add_size;
		localScale.z = 1f + add_size;
		trap.GetComponent<Transform>().localScale = localScale;
		TrapData trapData = trap.GetComponent<TrapData>();
		trapData.trapID = type;
		trapData.dmgRate = dmg_rate;
		trapData.maxCount = Xmls.Instance.trapEffects[type].maxCount;
		trapData.eftType = Xmls.Instance.trapEffects[type].eftType;
		// Power is eftPower times the chapter rate over 100: eftPower 200 with dmgRate 1.5 gives
		// 3. Other eftTypes get 0. dmg_rate is stored separately and is not part of this product.
		float eftPower = Xmls.Instance.trapEffects[type].eftPower * Xmls.Instance.trapGen[chapterIdx].dmgRate;
		if (trapData.eftType == CodeDefine.EFTTYPE_PHYSICAL)
		{
			trapData.power = eftPower / 100f;
		}
		else if (trapData.eftType == CodeDefine.EFTTYPE_MAGIC)
		{
			trapData.power = eftPower / 100f;
		}
		else
		{
			trapData.power = 0f;
		}
		trapData.targetSort = Xmls.Instance.trapEffects[type].triggerType;
		trap.name = "Trap" + trapData.trapID;
		int liveType = Xmls.Instance.trapEffects[type].liveType;
		if (liveType == CodeDefine.INSTANT)
		{
			trap.GetComponent<TrapAniController>().SetAnimation(liveType);
			// The horizontal shot force is scaled by the same chapter rate, and the vertical force
			// is always 0.
			trap.GetComponent<TrapAniController>().SetShot(forceX * Xmls.Instance.trapGen[chapterIdx].dmgRate, 0f);
			trap.GetComponent<TrapAniController>().SetRange(Xmls.Instance.trapEffects[type].range);
			if (Xmls.Instance.trapEffects[type].eftDuration > 0f)
			{
				trap.GetComponent<TrapAniController>().SetTimer(Xmls.Instance.trapEffects[type].eftDuration, Xmls.Instance.trapEffects[type].eftCycle);
			}
		}
		else if (liveType == CodeDefine.SHOT)
		{
			trap.GetComponent<TrapAniController>().SetAnimation(CodeDefine.SHOT);
			trap.GetComponent<TrapAniController>().SetShot(forceX * Xmls.Instance.trapGen[chapterIdx].dmgRate, 0f);
			trap.GetComponent<TrapAniController>().SetRange(Xmls.Instance.trapEffects[type].range);
		}
		else if (liveType == CodeDefine.TIME)
		{
			trap.GetComponent<TrapAniController>().SetAnimation(CodeDefine.TIME);
			trap.GetComponent<TrapAniController>().SetShot(forceX * Xmls.Instance.trapGen[chapterIdx].dmgRate, 0f);
			trap.GetComponent<TrapAniController>().SetRange(Xmls.Instance.trapEffects[type].range);
			trap.GetComponent<TrapAniController>().SetTimer(Xmls.Instance.trapEffects[type].eftDuration, Xmls.Instance.trapEffects[type].eftCycle);
			// The fire trap cast variants also arm an auto-generation timer that produces the
			// matching DOWN or UP fire trap every coolTime.
			if (type == CodeDefine.TRAP_FIRETRAP_DOWN_CAST)
			{
				trap.GetComponent<TrapAniController>().SetAutoGenTimer(CodeDefine.TRAP_FIRETRAP_DOWN, Xmls.Instance.trapEffects[type].coolTime);
			}
			else if (type == CodeDefine.TRAP_FIRETRAP_UP_CAST)
			{
				trap.GetComponent<TrapAniController>().SetAutoGenTimer(CodeDefine.TRAP_FIRETRAP_UP, Xmls.Instance.trapEffects[type].coolTime);
			}
		}
		else
		{
			return null;
		}
		return trap;
	}

	/// <summary>
	/// Places two wood rush traps at the camera's x in adjacent lanes. The lanes are (y, z) = (300,
	/// -265), (190, -325) and (80, -375). When isDown is false the traps go in the top and middle
	/// lanes; when it is true they go in the middle and bottom lanes.
	/// </summary>
	public void CreateWoodTrap(bool isDown)
	{
		float add_size = 1f;
		float x = mapCamera.transform.position.x;
		int upType = CodeDefine.TRAP_WOODRUSH_CAST_A_UP;
		GameObject upPoint = new GameObject();
		Vector3 localScale = upPoint.transform.localScale;
		// An x scale of 1 keeps the spawn point facing +x, so CreateTrap builds the trap
		// unmirrored.
		localScale.x = add_size;
		upPoint.transform.localScale = localScale;
		Vector3 upPosition = upPoint.transform.position;
		upPosition.x = x;
		if (!isDown)
		{
			upPosition.y = 300f;
			upPosition.z = -265f;
		}
		else
		{
			upPosition.y = 190f;
			upPosition.z = -325f;
		}
		upPoint.transform.position = upPosition;
		CreateTrap(upType, upPoint, upPoint, Xmls.Instance.trapEffects[upType].offsetX, Xmls.Instance.trapEffects[upType].offsetZ, 0f, 1f, 0f, 0f);
		int downType = CodeDefine.TRAP_WOODRUSH_CAST_A_DOWN;
		GameObject downPoint = new GameObject();
		Vector3 localScale2 = upPoint.transform.localScale;
		localScale2.x = add_size;
		upPoint.transform.localScale = localScale2;
		Vector3 downPosition = upPoint.transform.position;
		downPosition.x = x;
		if (!isDown)
		{
			downPosition.y = 190f;
			downPosition.z = -325f;
		}
		else
		{
			downPosition.y = 80f;
			downPosition.z = -375f;
		}
		downPoint.transform.position = downPosition;
		CreateTrap(downType, downPoint, downPoint, Xmls.Instance.trapEffects[downType].offsetX, Xmls.Instance.trapEffects[downType].offsetZ, 0f, 1f, 0f, 0f);
		// Both temporary points are destroyed only after their traps have been instantiated with
		// copied positions.
		UnityEngine.Object.Destroy(upPoint);
		UnityEngine.Object.Destroy(downPoint);
		PlaySound(BattleSound.EFT_038_BUFF);
	}

	/// <summary>
	/// Places one rock rush trap at the camera's x. A line_idx of 0 selects the top lane, 1 the
	/// middle lane, and any other value the bottom lane.
	/// </summary>
	public void CreateRockTrap(int line_idx)
	{
		float add_size = 1f;
		float x = mapCamera.transform.position.x;
		int trapType = CodeDefine.TRAP_ROCKRUSH_CAST_A;
		GameObject spawnPoint = new GameObject();
		Vector3 localScale = spawnPoint.transform.localScale;
		localScale.x = add_size;
		spawnPoint.transform.localScale = localScale;
		Vector3 position = spawnPoint.transform.position;
		position.x = x;
		if (line_idx == 0)
		{
			position.y = 300f;
			position.z = -265f;
		}
		else if (line_idx == 1)
		{
			position.y = 190f;
			position.z = -325f;
		}
		else
		{
			position.y = 80f;
			position.z = -375f;
		}
		spawnPoint.transform.position = position;
		CreateTrap(trapType, spawnPoint, spawnPoint, Xmls.Instance.trapEffects[trapType].offsetX, Xmls.Instance.trapEffects[trapType].offsetZ, 0f, 1f, 0f, 0f);
		UnityEngine.Object.Destroy(spawnPoint);
		PlaySound(BattleSound.EFT_038_BUFF);
	}

	/// <summary>
	/// Maps pos_idx to a fire trap slot. Even indices use the top lane with DOWN variants, and odd
	/// indices use the bottom lane with UP variants. TRAPGEN_FIRE selects the self-repeating cast
	/// traps; any other gen_type selects contact triggers.
	/// </summary>
	public void CreateFireTrap(int gen_type, int pos_idx)
	{
		int type = 0;
		GameObject spawnPoint = new GameObject();
		Vector3 position = spawnPoint.transform.position;
		// Integer division pairs the indices: 0 and 1 give x 700, 2 and 3 give 1000, 4 and 5 give
		// 1300. From index 6 and from index 16 the next map part starts at mapPartW + 100 and
		// 2*mapPartW + 100, with 300 per pair.
		if (pos_idx < 6)
		{
			position.x = 100 + (pos_idx + 4) / 2 * 300;
		}
		else if (pos_idx < 16)
		{
			position.x = mapPartW * 1f + 100 + (pos_idx - 6) / 2 * 300;
		}
		else
		{
			position.x = mapPartW * 2f + 100 + (pos_idx - 16) / 2 * 300;
		}
		if (pos_idx % 2 == 0)
		{
			if (gen_type == CodeDefine.TRAPGEN_FIRE)
			{
				type = CodeDefine.TRAP_FIRETRAP_DOWN_CAST;
			}
			else
			{
				type = CodeDefine.TRAP_FIRECONTACT_DOWN_TRIGGER;
			}
			position.y = 300f;
			position.z = -265f;
		}
		else
		{
			if (gen_type == CodeDefine.TRAPGEN_FIRE)
			{
				type = CodeDefine.TRAP_FIRETRAP_UP_CAST;
			}
			else
			{
				type = CodeDefine.TRAP_FIRECONTACT_UP_TRIGGER;
			}
			position.y = 80f;
			position.z = -375f;
		}
		spawnPoint.transform.position = position;
		CreateTrap(type, spawnPoint, spawnPoint, Xmls.Instance.trapEffects[type].offsetX, Xmls.Instance.trapEffects[type].offsetZ, 0f, 0f, 0f, 0f);
		UnityEngine.Object.Destroy(spawnPoint);
	}

	/// <summary>
	/// Picks a single trap for a slot. TRAPGEN_FALLENROCK gives a fallen rock; otherwise there is a
	/// 150/300 (50%) chance of a spear trap, and the rest get the current chapter's swamp (SWAMPC00
	/// when chapter is not 1 to 4).
	/// </summary>
	public void CreateSingleTrap(int gen_type, int pos_idx)
	{
		int trapType = 0;
		bool isSwamp = false;
		if (gen_type == CodeDefine.TRAPGEN_FALLENROCK)
		{
			trapType = CodeDefine.TRAP_FALLENROCK_TRIGGER;
			isSwamp = false;
		}
		else if (UnityEngine.Random.Range(0, 300) < 150)
		{
			trapType = CodeDefine.TRAP_SPEARTRAP_TRIGGER;
			isSwamp = false;
		}
		else
		{
			if (chapter == 1)
			{
				trapType = CodeDefine.TRAP_SWAMPC01;
			}
			else if (chapter == 2)
			{
				trapType = CodeDefine.TRAP_SWAMPC02;
			}
			else if (chapter == 3)
			{
				trapType = CodeDefine.TRAP_SWAMPC03;
			}
			else if (chapter == 4)
			{
				trapType = CodeDefine.TRAP_SWAMPC04;
			}
			else
			{
				trapType = CodeDefine.TRAP_SWAMPC00;
			}
			isSwamp = true;
		}
		GameObject spawnPoint = new GameObject();
		Vector3 position = spawnPoint.transform.position;
		// The map part is pos_idx/16, with four 300-wide columns per part, a 150 stagger and
		// -10..+9.9 jitter. For example, pos_idx 5 gives 0 + 500 + 300 + 0 - 10 + jitter, so x is
		// 790..799.9.
		position.x = mapPartW * (pos_idx / 16) + 500f + (pos_idx / 2 % 8 / 2 * 300) + (pos_idx / 2 % 2 * 150) - 10f + UnityEngine.Random.Range(0, 200) / 10f;
		// Odd indices sit 100 higher, an integer coin flip adds 0 or 50, and fractional jitter
		// adds -5..+4.9. For example, pos_idx 5 gives y 210..264.9. z is then derived from y.
		position.y = 115f + (pos_idx % 2 * 100) + (UnityEngine.Random.Range(0, 200) / 100 * 50) - 5f + UnityEngine.Random.Range(0, 100) / 10f;
		position.z = ReturnPosYToPosZ(position.y);
		spawnPoint.transform.position = position;
		if (!isSwamp)
		{
			CreateTrap(trapType, spawnPoint, spawnPoint, Xmls.Instance.trapEffects[trapType].offsetX, Xmls.Instance.trapEffects[trapType].offsetZ, 0f, 0f, 0f, 0f);
		}
		else
		{
			// Only swamps receive dmg_rate 1 and copy their buff type, value and duration into
			// TrapData.
			GameObject swamp = CreateTrap(trapType, spawnPoint, spawnPoint, Xmls.Instance.trapEffects[trapType].offsetX, Xmls.Instance.trapEffects[trapType].offsetZ, 0f, 1f, 0f, 0f);
			swamp.GetComponent<TrapData>().buffType = Xmls.Instance.trapEffects[trapType].buffType;
			swamp.GetComponent<TrapData>().buffVal = Xmls.Instance.trapEffects[trapType].buffPower;
			swamp.GetComponent<TrapData>().buffTime = Xmls.Instance.trapEffects[trapType].buffDuration;
		}
		UnityEngine.Object.Destroy(spawnPoint);
	}

	/// <summary>
	/// Drops one fallen rock on the target. There is an 80/400 (20%) chance of an extra burst of 4,
	/// 6, 8 or 10 rocks for difficulty 0, 1, 2 or higher respectively, giving count+1 rocks in all.
	/// </summary>
	public void CreateFallenTraps(GameObject target)
	{
		int count = 1;
		if (difficult == 0)
		{
			if (UnityEngine.Random.Range(0, 400) < 80)
			{
				count = 4;
			}
		}
		else if (difficult == 1)
		{
			if (UnityEngine.Random.Range(0, 400) < 80)
			{
				count = 6;
			}
		}
		else if (difficult == 2)
		{
			if (UnityEngine.Random.Range(0, 400) < 80)
			{
				count = 8;
			}
		}
		else if (UnityEngine.Random.Range(0, 400) < 80)
		{
			count = 10;
		}
		if (count <= 1)
		{
			CreateTrap(CodeDefine.TRAP_FALLENROCK_CAST, target, target, Xmls.Instance.trapEffects[CodeDefine.TRAP_FALLENROCK_CAST].offsetX, Xmls.Instance.trapEffects[CodeDefine.TRAP_FALLENROCK_CAST].offsetZ, Xmls.Instance.trapEffects[CodeDefine.TRAP_FALLENROCK_CAST].moveForce, 0f, 0f, 0f);
			return;
		}
		CreateTrap(CodeDefine.TRAP_FALLENROCK_CAST, target, target, Xmls.Instance.trapEffects[CodeDefine.TRAP_FALLENROCK_CAST].offsetX, Xmls.Instance.trapEffects[CodeDefine.TRAP_FALLENROCK_CAST].offsetZ, Xmls.Instance.trapEffects[CodeDefine.TRAP_FALLENROCK_CAST].moveForce, 0f, 0f, 0f);
		for (int i = 0; i < count; i++)
		{
			GameObject spawnPoint = new GameObject();
			Vector3 position = spawnPoint.transform.position;
			// k = Range(0,600)/100 is 0..5 by integer division, so x = target.x - 300 + 120k - 10
			// + 0..19, which spans target.x-310 to target.x+309.
			position.x = target.transform.position.x - 300f + (UnityEngine.Random.Range(0, 600) / 100 * 120) - 10f + (UnityEngine.Random.Range(0, 200) / 10);
			// In the same way y = 100 + 45*(0..4) - 10 + 0..19, which spans 90..289, and z follows
			// from y.
			position.y = 100f + (UnityEngine.Random.Range(0, 500) / 100 * 45) - 10f + (UnityEngine.Random.Range(0, 200) / 10);
			position.z = ReturnPosYToPosZ(position.y);
			spawnPoint.transform.position = position;
			CreateTrap(CodeDefine.TRAP_FALLENROCK_CAST, spawnPoint, spawnPoint, Xmls.Instance.trapEffects[CodeDefine.TRAP_FALLENROCK_CAST].offsetX, Xmls.Instance.trapEffects[CodeDefine.TRAP_FALLENROCK_CAST].offsetZ, Xmls.Instance.trapEffects[CodeDefine.TRAP_FALLENROCK_CAST].moveForce, 0f, 0f, 0f);
			UnityEngine.Object.Destroy(spawnPoint);
		}
	}

	/// <summary>
	/// Launches an HP sphere from the vertical centre of start's BoxCollider, 0.01 further along z,
	/// and hands it the destination, launch forces and value. start must have a BoxCollider.
	/// </summary>
	public void CreateEftHpSphere(GameObject start, GameObject end, float gen_fx, float gen_fy, float val)
	{
		GameObject battleMapsPrefab = Utility.GetBattleMapsPrefab("Maps/Etc/Prefabs/EftHpSphere");
		Vector3 position = start.GetComponent<Transform>().position;
		position.y += start.GetComponent<BoxCollider>().bounds.size.y / 2f;
		position.z += 0.01f;
		GameObject hpSphere = UnityEngine.Object.Instantiate(battleMapsPrefab, position, battleMapsPrefab.transform.localRotation) as GameObject;
		hpSphere.GetComponent<HpSphere>().Set(end, gen_fx, gen_fy, val);
	}

	/// <summary>
	/// Replaces a fallen hero with a DeadCharacter body that uses the hero's animation collection,
	/// the given hit effect and the same scale. It then plays the death sound and removes the jail
	/// trap.
	/// </summary>
	public void CreateDeadHero(GameObject target, GameObject hit_eft)
	{
		GameObject battleHerosPrefab = Utility.GetBattleHerosPrefab("Heros/Prefabs/DeadCharacter");
		GameObject deadHero = UnityEngine.Object.Instantiate(battleHerosPrefab, target.transform.position, target.transform.rotation) as GameObject;
		deadHero.AddComponent<DeadHero>();
		deadHero.GetComponent<DeadHero>().ChangeAniCollection(Xmls.Instance.heroNames[target.GetComponent<CharData>().charID].bundlePack, ReturnHeroPath(target.GetComponent<CharData>().charID));
		deadHero.GetComponent<DeadHero>().SetHitEft(hit_eft);
		deadHero.GetComponent<Transform>().localScale = target.GetComponent<Transform>().localScale;
		PlaySound(BattleSound.HERODEAD_01);
		RemoveJailTrap();
	}

	/// <summary>
	/// Spawns the boss corpse at the fixed depth -501 while passing the boss's real position as its
	/// master position. It clears bot monsters, switches to the finish-attack mode and stops the
	/// battle timer and lingering buff sounds.
	/// </summary>
	public void CreateDeadBoss(GameObject target, GameObject hit_eft)
	{
		GameObject battleHerosPrefab = Utility.GetBattleHerosPrefab("Heros/Prefabs/DeadCharacter");
		Vector3 position = target.GetComponent<Transform>().position;
		position.z = -501f;
		GameObject deadBoss = UnityEngine.Object.Instantiate(battleHerosPrefab, position, target.transform.rotation) as GameObject;
		deadBoss.AddComponent<DeadBoss>();
		deadBoss.GetComponent<DeadBoss>().SetMasterPosition(target.transform.position);
		deadBoss.GetComponent<DeadBoss>().ChangeAniCollection(target);
		deadBoss.GetComponent<DeadBoss>().SetHitEft(hit_eft);
		deadBoss.GetComponent<Transform>().localScale = target.GetComponent<Transform>().localScale;
		RemoveAllBotMonsters();
		gameMode = CodeDefine.GAME_FINISHATTACK;
		isTimer = false;
		StopSound(BattleSound.BUFF_FIRE_1);
		StopSound(BattleSound.EFT_044_SPEEDDOWN);
		StopSound(BattleSound.BUFF_SILENCE);
		StopSound(BattleSound.BUFF_BLOOD);
		StopSound(BattleSound.EFT_041_ACT_STUN);
		StopSound(BattleSound.EFT_044_SPEEDDOWN);
		StopSound(BattleSound.SKILL_SUB_3_1);
	}

	public void CreateHeroPrice(GameObject target)
	{
		// Coin counts are 80% and 20% of 1 + level/2, truncated. Level 10 gives 6, so 4 large and
		// 1 small; level 2 gives 2, so 1 large and 0 small.
		int level = target.GetComponent<CharData>().level;
		int largeGoldCount = (int)((1f + level * 0.5f) * 0.8f);
		int smallGoldCount = (int)((1f + level * 0.5f) * 0.2f);
		// Low levels truncate both counts to zero, for example level 0 gives 0.8 and 0.2, so at
		// least one small coin is guaranteed.
		if (largeGoldCount == 0 && smallGoldCount == 0)
		{
			smallGoldCount = 1;
		}
		for (int i = 0; i < largeGoldCount; i++)
		{
			CreateEtc(CodeDefine.ETC_GOLDADD01, target, true);
		}
		for (int j = 0; j < smallGoldCount; j++)
		{
			CreateEtc(CodeDefine.ETC_GOLDADD00, target, true);
		}
	}

	/// <summary>
	/// Spawns the clear box at pos and sets gameMode to GAME_END.
	/// </summary>
	public void CreateClearBox(Vector3 pos)
	{
		GameObject battleMapsPrefab = Utility.GetBattleMapsPrefab("Maps/Etc/Prefabs/EftClearBox");
		UnityEngine.Object.Instantiate(battleMapsPrefab, pos, Quaternion.identity);
		gameMode = CodeDefine.GAME_END;
	}
}
