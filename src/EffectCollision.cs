/*
 * Resolves the contact between an attack effect's trigger collider and either a character or a
 * breakable mass object. It finds the struck object, gathers buff modifiers for attacker and
 * target, rolls critical and miss chances, computes and applies damage, and then drives hit
 * motions, knockback, deaths, drops, sounds and achievement counters. OnTriggerEnter does almost
 * all of this work, calling SetPush for knockback and RefreshCharacterList when a non-hero target
 * dies. The parent object must carry EffectAniController and EffectData. After an enemy hit the
 * child collider is disabled, so ResetColider must run before the same effect can hit again.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Lives on a child of the effect object, and transform.parent is read for two components:
/// EffectAniController, whose masterGO is the caster, and EffectData, which holds the skill
/// numbers. Each instance tracks its own hits in arrContacters. Battle-wide state lives in
/// BattleControl and in the two CharData components involved in a hit.
/// </summary>
public class EffectCollision : MonoBehaviour {

    // 필요한 변수 선언
    BattleControl btlCtrl;      // 배틀 컨트롤러
    /// <summary>
    /// Reassigned from the struck character on every character hit and then read by SetPush.
    /// SetPush therefore relies on OnTriggerEnter having set it during the same contact.
    /// </summary>
    CharacterAniController charAniCtrl;     // 캐릭터 애니메이션 컨트롤러
    /// <summary>
    /// Also reassigned on each character hit. SetPush pushes away from its masterGO in most cases,
    /// and the death handlers pass that masterGO on as the killer.
    /// </summary>
    EffectAniController masterAniCtrl;      // 이펙트 애니메이션 컨트롤러;
    /// <summary>
    /// Characters already struck by this instance. A target found in this list is skipped, which
    /// gives one hit per character per instance. ResetColider empties it so the same targets can be
    /// struck again.
    /// </summary>
    ArrayList arrContacters = new ArrayList();      // 충돌 대상 배열
    bool isUseGravity;      // Gravity 사용 여부

    /// <summary>
    /// Upper bound on how many distinct characters this instance may record in arrContacters; once
    /// the count reaches it, further contacts are ignored. With this value the bound is not reached
    /// in practice.
    /// </summary>
    int limitEA = 99999999;

    /// <summary>
    /// Unity calls Start once before the object's first frame update. The lookup needs an active
    /// scene object named exactly BattleControl that holds a BattleControl component; otherwise
    /// GetComponent is called on null and throws.
    /// </summary>
    void Start()
    {
        // BattleControl 이 있는지 캐시해둔다
        if (btlCtrl == null)
        {
            btlCtrl = GameObject.Find("BattleControl").GetComponent<BattleControl>();
        }
    }

    /// <summary>
    /// Re-arms the effect for another round of hits. Forgetting earlier targets lets them be struck
    /// again, and re-enabling the collider undoes the switch-off that OnTriggerEnter performs after
    /// its first enemy hit.
    /// </summary>
    public void ResetColider()
    {
        arrContacters.Clear();
        // GetComponentInChildren also searches this object itself and returns the first Collider
        // it finds, the same one that OnTriggerEnter disables.
        this.GetComponentInChildren<Collider>().enabled = true;
    }

    /// <summary>
    /// 충돌 감지
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        // BattleControl 이 있는지 캐시해둔다
        if (btlCtrl == null)
        {
            // Refills the cache when Start has not run yet or the reference was cleared, so the
            // rest of the method can use btlCtrl.
            btlCtrl = GameObject.Find("BattleControl").GetComponent<BattleControl>();
        }

        // Only colliders named Character produce a character target. Colliders named Mass go to
        // the branch at the end, and contacts with anything else do nothing.
        GameObject target = null;

        if (other.gameObject.name == "Character")
        {
            // The Character collider object sits two levels below the character's root. Its
            // grandparent is the object whose name and CharData are checked next, and the collider
            // must have a grandparent for this line to work.
            target = other.gameObject.transform.parent.parent.gameObject;   // 기본공격처럼 캐릭터가 목표인 경우
        }

        if(target != null)
        {
            // Only roots named Hero, Bot, Monster or Boss are treated as characters. Any other
            // grandparent ends the contact with no effect.
            if (target.name == "Hero" || target.name == "Bot" || target.name == "Monster" || target.name == "Boss") // 대상이 캐릭터인 경우
            {
                // Three gates: the root must have CharData, must not already be in arrContacters,
                // and the recorded count must be under limitEA. A character touched a second time
                // by the same instance stops here.
                if (target.GetComponent<CharData>() != null && !arrContacters.Contains(target) && limitEA > arrContacters.Count)
                {
                    // 이펙트 컨트롤러 가져오기
                    masterAniCtrl = transform.parent.GetComponent<EffectAniController>();
                    // 시전자가 없는 경우 공격 취소
                    if(masterAniCtrl.masterGO == null)
                    {
                        // A caster that no longer exists cancels the hit before any roll, buff or
                        // damage is applied.
                        return;
                    }
                    // 공격자와 목표가 동일하면 취소
                    if (masterAniCtrl.masterGO == target)
                    {
                        // Keeps an effect from striking its own caster.
                        return;
                    }

                    // mCData is the attacker's data and tCData the target's. Every later roll and
                    // formula reads these two, and several of their fields (comboCount,
                    // revengeCount, hp) are changed further down.
                    CharData mCData = masterAniCtrl.masterGO.GetComponent<CharData>();
                    CharData tCData = target.GetComponent<CharData>();

                    // BUFF 강화 변수
                    float dmgRateUp = 1;    // 주는 데미지량 증가
                    // These attacker-side modifiers start at neutral values. dmgRateUp multiplies
                    // the power of hits on non-hero targets, avoRateUp is subtracted from the
                    // target's miss chance, and backstepVal is added to the critical chance.
                    float avoRateUp = 0;    // 회피증가
                    float backstepVal = 0;  // 후퇴 충전량 증가

                    // For a hero attacker, buffs are read from BattleControl's data for the
                    // current hero index, not from mCData.buff. Every other attacker type reads
                    // its own buff list.
                    if (mCData.charType == CodeDefine.CHARTYPE_HERO)    // 히어로 타입이면...
                    {
                        if (btlCtrl.GetHeroData(btlCtrl.GetHeroIndex()).buff.Count > 0)     // 버프가 있다면...
                        {
                            for (int i = 0; i < btlCtrl.GetHeroData(btlCtrl.GetHeroIndex()).buff.Count; i++)
                            {
                                if (((BuffData)btlCtrl.GetHeroData(btlCtrl.GetHeroIndex()).buff[i]).buffID == CodeDefine.BUFF_STAR_ALLATKUP)   // 전체 공격력 증가
                                {
                                    // This is an assignment, not a sum, so when several
                                    // BUFF_STAR_ALLATKUP entries exist the last one in the list
                                    // wins. The value is a percentage: val 120 gives dmgRateUp
                                    // 1.2.
                                    dmgRateUp = ((BuffData)btlCtrl.GetHeroData(btlCtrl.GetHeroIndex()).buff[i]).val / 100f;
                                }
                                else if (((BuffData)btlCtrl.GetHeroData(btlCtrl.GetHeroIndex()).buff[i]).buffID == CodeDefine.BUFF_STATBOOST_F)  // 지속되는 스탯 변화 버프
                                {
                                    // On the attacker side BUFF_STATBOOST_F lowers the target's
                                    // miss chance. The same buff on the target side raises it
                                    // through windstepChance. Both add val straight into a percent
                                    // chance, and several entries stack.
                                    avoRateUp += ((BuffData)btlCtrl.GetHeroData(btlCtrl.GetHeroIndex()).buff[i]).val;
                                }
                                else if (((BuffData)btlCtrl.GetHeroData(btlCtrl.GetHeroIndex()).buff[i]).buffID == CodeDefine.BUFF_BACKSTEP)    // 후퇴 충전량 증가 버프
                                {
                                    // backstepVal is added to criticalFactor below, so val 5
                                    // raises the critical chance by 5 percentage points.
                                    backstepVal += ((BuffData)btlCtrl.GetHeroData(btlCtrl.GetHeroIndex()).buff[i]).val;
                                }
                            }
                        }
                    }
                    else    // 히어로 타입 아니면...(몬스터 등)
                    {
                        // Non-hero attackers have no BUFF_STAR_ALLATKUP path, so for them
                        // dmgRateUp stays 1.
                        if (mCData.buff.Count > 0)  // 공격자 버프가 있다면...
                        {
                            for (int i = 0; i < mCData.buff.Count; i++)
                            {
                                if (((BuffData)mCData.buff[i]).buffID == CodeDefine.BUFF_STATBOOST_F)
                                {
                                    avoRateUp += ((BuffData)mCData.buff[i]).val;
                                }
                                else if (((BuffData)mCData.buff[i]).buffID == CodeDefine.BUFF_BACKSTEP)
                                {
                                    backstepVal += ((BuffData)mCData.buff[i]).val;
                                }
                            }
                        }
                    }

                    // Target-side modifiers. defRateUp multiplies the target's defence, but only
                    // in the hero-target formulas. immuneTime forces the final damage to zero, and
                    // windstepChance is added to the miss chance.
                    float defRateUp = 1;    // 받는 데미지량 증가
                    bool immuneTime = false;
                    float windstepChance = 0;   // 뒤로 후퇴 확률 증가

                    if (tCData.charType == CodeDefine.CHARTYPE_HERO)    // 히어로 타입이면...
                    {
                        if (btlCtrl.GetHeroData(btlCtrl.GetHeroIndex()).buff.Count > 0)     // 버프가 있다면...
                        {
                            for (int i = 0; i < btlCtrl.GetHeroData(btlCtrl.GetHeroIndex()).buff.Count; i++)
                            {
                                if (((BuffData)btlCtrl.GetHeroData(btlCtrl.GetHeroIndex()).buff[i]).buffID == CodeDefine.BUFF_STAR_ALLDEFUP)   // 전체 방어력 증가
                                {
                                    // Again an assignment, so the last matching entry wins. val
                                    // 150 multiplies the target's def or mDef by 1.5 in the
                                    // hero-target formulas.
                                    defRateUp = ((BuffData)btlCtrl.GetHeroData(btlCtrl.GetHeroIndex()).buff[i]).val / 100f;
                                }
                                else if (((BuffData)btlCtrl.GetHeroData(btlCtrl.GetHeroIndex()).buff[i]).buffID == CodeDefine.BUFF_STAR_IMUNE)  // 무적 부여
                                {
                                    // This does not stop the hit from landing or from applying
                                    // debuffs. It only zeroes the damage at the very end, after
                                    // every other modifier.
                                    immuneTime = true;
                                }
                                else if (((BuffData)btlCtrl.GetHeroData(btlCtrl.GetHeroIndex()).buff[i]).buffID == CodeDefine.BUFF_WINDSTEP)  // 뒤로 후퇴할 확률
                                {
                                    windstepChance += ((BuffData)btlCtrl.GetHeroData(btlCtrl.GetHeroIndex()).buff[i]).val;
                                }
                                else if (((BuffData)btlCtrl.GetHeroData(btlCtrl.GetHeroIndex()).buff[i]).buffID == CodeDefine.BUFF_STATBOOST_F)  // 지속되는 스탯 변화 버프
                                {
                                    // BUFF_WINDSTEP and BUFF_STATBOOST_F each raise the hero
                                    // target's miss chance by their val.
                                    windstepChance += ((BuffData)btlCtrl.GetHeroData(btlCtrl.GetHeroIndex()).buff[i]).val;
                                }
                            }
                        }
                    }
                    else    // 히어로 타입 아니면...(몬스터 등)
                    {
                        // Non-hero targets get no defence multiplier and no BUFF_STAR_IMUNE from
                        // buffs, so for them defRateUp stays 1 and immuneTime stays false.
                        if (tCData.buff.Count > 0)  // 피격자 버프가 있다면...
                        {
                            for (int i = 0; i < tCData.buff.Count; i++)
                            {
                                if (((BuffData)tCData.buff[i]).buffID == CodeDefine.BUFF_WINDSTEP)
                                {
                                    windstepChance += ((BuffData)tCData.buff[i]).val;
                                }
                                else if (((BuffData)tCData.buff[i]).buffID == CodeDefine.BUFF_STATBOOST_F)
                                {
                                    windstepChance += ((BuffData)tCData.buff[i]).val;
                                }
                            }
                        }
                    }

                    // Stored in the field because the miss and immune checks below, and SetPush,
                    // read it. The target must carry a CharacterAniController.
                    charAniCtrl = target.GetComponent<CharacterAniController>();

                    // The skill numbers used below all come from the parent's EffectData: eftID,
                    // power, dmgRate, eftType, eftLevel, the buff settings and the hit effect
                    // names.
                    EffectData effectData = transform.parent.GetComponent<EffectData>();

                    bool isDmgCritical = false;     // 크리티컬 공격 여부
                    // comboCritical multiplies the damage. It stays 1 on a normal hit and becomes
                    // mCData.criBns on a critical.
                    float comboCritical = 1;    // 크리티컬 콤보 배수 (없으면 1, 있으면 100% 초과)
                    float criticalFactor = 0;
                    // Multishot effects whose dmgRate is above 1 get 50, plus 3 per effect level,
                    // added to the critical chance.
                    if (effectData.eftID == CodeDefine.SKILL_MULTYSHOT && effectData.dmgRate > 1) // 스킬이 연발이고, 데미지 배율이 2배수 이상이면 크리티컬 확률 증가
                    {
                        // Example: cri 15, backstepVal 5, res 10 and eftLevel 2 give
                        // 10+15+5-10+50+6 = 76, so a roll below 76 is a critical.
                        criticalFactor = 10 + mCData.cri + backstepVal - tCData.res + 50 + effectData.eftLevel * 3;
                    }
                    else
                    {
                        // Base critical chance in percent: 10 plus the attacker's cri and backstep
                        // bonus, minus the target's res. Example: cri 15, backstepVal 0 and res 5
                        // give 20. A factor of 0 or less never crits, and one above 99 always
                        // does.
                        criticalFactor = 10 + mCData.cri + backstepVal - tCData.res;
                    }
                    
                    // Random.Range with int arguments excludes the upper bound. The roll is
                    // therefore 0 to 99, and a factor of 20 succeeds on 20 of the 100 values.
                    if (UnityEngine.Random.Range(0, 100) < criticalFactor)
                    {
                        isDmgCritical = true;
                        comboCritical = mCData.criBns;
                    }

                    bool isMiss = false;    // 회피 여부

                    // No miss roll happens while the target's miss cool-time is running. A miss
                    // sets that cool-time to 1 below, so the target cannot dodge again until it
                    // reads 0.
                    if (charAniCtrl.GetMissCoolTime() == 0)
                    {
                        // Miss chance in percent: 20 plus the target's avo, minus the attacker's
                        // hit, plus the target's windstep bonus, minus the attacker's accuracy
                        // bonus. Example: avo 10, hit 15, windstepChance 5 and avoRateUp 0 give
                        // 20.
                        float missFactor = 20 + tCData.avo - mCData.hit + windstepChance - avoRateUp;
                        if (UnityEngine.Random.Range(0, 100) < missFactor)
                        {
                            isMiss = true;
                        }
                    }

                    bool isNuckback = false;

                    // Checked after the rolls. SLASHWAVE therefore always counts as critical
                    // whatever criticalFactor was, and GIANTSWING and TORNADO always knock back.
                    // The miss roll still applies to all of them.
                    if (effectData.eftID == CodeDefine.SKILL_SLASHWAVE)
                    {
                        isDmgCritical = true;
                        comboCritical = mCData.criBns;
                    }
                    else if(effectData.eftID == CodeDefine.SKILL_GIANTSWING || effectData.eftID == CodeDefine.SKILL_TORNADO)
                    {
                        isNuckback = true;
                    }

                    // The rolls above happen on every contact, but only hits on a different team
                    // continue. A same-team contact changes nothing and is not recorded in
                    // arrContacters, so it can recur.
                    if (mCData.team != tCData.team)
                    {
                        // 설치폭탄
                        if (effectData.eftID == CodeDefine.SKILL_PLANTEDBOMBTRIGGER)
                        {
                            // A planted bomb trigger deals no damage itself. Meeting an enemy
                            // spawns the CAST_PLANTEDBOMB sub-effect for the caster and destroys
                            // the whole effect, before the target is recorded or any debuff or
                            // damage is applied.
                            btlCtrl.CreateSubEffect(CodeDefine.CAST_PLANTEDBOMB, effectData.eftLevel, transform.parent.GetComponent<EffectAniController>().masterGO, transform.parent.GetComponent<EffectAniController>().gameObject, transform.parent.GetComponent<EffectAniController>().gameObject, false, false, 0, -0.01f, 0.4f);

                            Destroy(gameObject.transform.parent.gameObject);
                            return;
                        }

                        // Recorded before the immune and pause checks. A contact that ends up
                        // dealing nothing still counts as this instance's one hit on that
                        // character.
                        arrContacters.Add(target);  // 타격 받은 캐릭터 배열에 기록
                        if (mCData.charType == CodeDefine.CHARTYPE_HERO)    // 영웅이면 목표(에너미) 을 정보창에 표시
                        {
                            // Only hero attacks update the enemy info panel. lastTarget must be
                            // set before SetEnemyInfo reads it.
                            btlCtrl.lastTarget = target;
                            btlCtrl.SetEnemyInfo();
                        }

                        // Turning the collider off stops further trigger events from this instance
                        // after its first enemy hit. ResetColider turns it back on.
                        this.GetComponentInChildren<Collider>().enabled = false;

                        // 피격자에게 버프 적용
                        if (!isMiss && effectData.buffType != CodeDefine.BUFF_NONE)
                        {
                            // The skill's buff lands on every non-missed hit, even when the target
                            // is currently immune or the battle is paused, because those checks
                            // come later.
                            btlCtrl.AddBuff(tCData.gameObject, effectData.buffType, true, effectData.eftID, effectData.buffVal, effectData.buffTime, 1);
                        }

                        int flowType = 0;       // 오브젝트 타입
                        float dmg = 0;          // 입힌 데미지
                        // An immune target skips the whole hit: no damage, motion, sound or hit
                        // effect. The matching else at the end only destroys a SHOT effect.
                        if (charAniCtrl.GetImmuneTime() == 0)
                        {
                            // While the battle is paused nothing below runs. The target has still
                            // been recorded and the collider disabled, so this instance will not
                            // hit it again.
                            if (!btlCtrl.IsPause())
                            {
                                if (isMiss) // 회피성공; MISS
                                {
                                    // A miss grants a short immune window, starts the miss
                                    // cool-time and shows a MISS popup at the struck collider's
                                    // height. No damage is dealt, but the hero and monster
                                    // follow-up blocks below still run, including the hit motion
                                    // and push.
                                    charAniCtrl.SetImmuneTime(0.2f);      // 회피 후 무적시간 부여
                                    charAniCtrl.SetMissCoolTime(1);       // 이때 무적시간을 줄 것
                                    // The popup height comes from the struck object's BoxCollider,
                                    // so the Character object must carry one. The same holds for
                                    // every popup below.
                                    btlCtrl.CreateFlowObject(CodeDefine.FLOW_MISS, 0, other.gameObject, other.gameObject.GetComponent<BoxCollider>().bounds.size.y, false);
                                }
                                else
                                {
                                    // 피격 데미지 계산
                                    if (tCData.charType == CodeDefine.CHARTYPE_HERO)    // 히어로이면
                                    {
                                        if (isDmgCritical)  // 크리티컬이면
                                        {
                                            flowType = CodeDefine.FLOW_NUM_DAMAGE_CRI_HERO;
                                        }
                                        else
                                        {
                                            flowType = CodeDefine.FLOW_NUM_DAMAGE_HERO;
                                        }
                                        btlCtrl.ShakeCamera(CodeDefine.SHAKE_VERTICAL, 0.12f);
                                        // 방어력 적용

                                        if (effectData.eftType == CodeDefine.EFTTYPE_PHYSICAL)
                                        {
                                            // Hero target: defence is scaled by defRateUp, and the
                                            // attacker's dmgRateUp is not used. Example: power
                                            // 100, def 30, defRateUp 1, dmgRate 1.5 and no
                                            // critical give (100-30)*1.5 = 105. An eftType that is
                                            // neither physical nor magic leaves dmg at 0.
                                            dmg = (effectData.power - tCData.def * defRateUp) * effectData.dmgRate * comboCritical;
                                        }
                                        else if (effectData.eftType == CodeDefine.EFTTYPE_MAGIC)
                                        {
                                            dmg = (effectData.power - tCData.mDef * defRateUp) * effectData.dmgRate * comboCritical;
                                        }

                                        // A hero taking a hit breaks the player's chain. The combo
                                        // log is reset and the hero's smash, combo smash and power
                                        // counters are cleared before the hit is counted.
                                        if (btlCtrl.comboCount > 0)
                                        {
                                            btlCtrl.ResetComboLog();
                                        }

                                        CharData.SetSmash(tCData.gameObject, false);
                                        CharData.SetComboSmash(tCData.gameObject, false);
                                        CharData.ResetPowerCount(tCData.gameObject);
                                        btlCtrl.CountHit();
                                    }
                                    else   // 적이면
                                    {
                                        if (isDmgCritical)
                                        {
                                            // Critical hits on enemies shake the camera only when
                                            // a hero dealt them.
                                            flowType = CodeDefine.FLOW_NUM_DAMAGE_CRI;
                                            if (mCData.charType == CodeDefine.CHARTYPE_HERO)
                                            {
                                                btlCtrl.ShakeCamera(CodeDefine.SHAKE_VERTICAL, 0.12f);
                                            }
                                        }
                                        else
                                        {
                                            flowType = CodeDefine.FLOW_NUM_DAMAGE;
                                        }

                                        if (effectData.eftType == CodeDefine.EFTTYPE_PHYSICAL)
                                        {
                                            // Enemy target: dmgRateUp scales the attack power
                                            // before defence is subtracted. Example: power 100,
                                            // dmgRateUp 1.2, def 30, dmgRate 1.5 and criBns 2 on a
                                            // critical give (120-30)*1.5*2 = 270.
                                            dmg = (effectData.power * dmgRateUp - tCData.def) * effectData.dmgRate * comboCritical;
                                        }
                                        else if (effectData.eftType == CodeDefine.EFTTYPE_MAGIC)
                                        {
                                            dmg = (effectData.power * dmgRateUp - tCData.mDef) * effectData.dmgRate * comboCritical;
                                        }

                                        if (mCData.charType == CodeDefine.CHARTYPE_HERO)
                                        {
                                            // Only hero attackers extend the on-screen combo log.
                                            // Every attacker still raises its own comboCount
                                            // below.
                                            btlCtrl.CreateComboLog();
                                        }
                                    }


                                    // Low-HP bonus: while the attacker's hp is below hpMax times
                                    // hpLowBoostRate, a flat bonus matching the effect type is
                                    // added. Example: hpMax 1000 and rate 0.3 turn it on below 300
                                    // hp.
                                    if (mCData.hpLowBoostRate > 0)
                                    {
                                        if (mCData.hp < (mCData.hpMax * mCData.hpLowBoostRate))        // HP 가 기준 비율 미만일 때
                                        {
                                            if (effectData.eftType == CodeDefine.EFTTYPE_PHYSICAL)
                                            {
                                                dmg += mCData.hpLowBoostAtk;
                                            }
                                            else if (effectData.eftType == CodeDefine.EFTTYPE_MAGIC)
                                            {
                                                dmg += mCData.hpLowBoostMatk;
                                            }
                                        }
                                    }


                                    // The attacker's comboCount rises on every landed hit before
                                    // the bonus below is computed, so the first hit already counts
                                    // as 1.
                                    mCData.comboCount++;     // 콤보 누적

                                    if (mCData.comboAtk > 0)    // 콤보 마다 공격력 올라가는 캐릭터
                                    {
                                        // Example: comboAtk 3 and comboCount 4 give 12, cut down
                                        // to comboAtkMax if that is lower.
                                        int bonusPerCombo = mCData.comboAtk * mCData.comboCount;
                                        if (bonusPerCombo > mCData.comboAtkMax)
                                        {
                                            bonusPerCombo = mCData.comboAtkMax;
                                        }
                                        dmg += bonusPerCombo;
                                    }

                                    if (tCData.comboDef > 0)    // 콤보 마다 방어력 내려가는 캐릭터
                                    {
                                        // Uses the target's comboCount from before it is zeroed on
                                        // the next step. Example: comboDef 2 and comboCount 5
                                        // subtract 10, cut down to comboDefMax if that is lower.
                                        int minusPerCombo = tCData.comboDef * tCData.comboCount;
                                        if (minusPerCombo > tCData.comboDefMax)
                                        {
                                            minusPerCombo = tCData.comboDefMax;
                                        }
                                        dmg -= minusPerCombo;
                                    }

                                    // Being hit ends the target's own chain, so any combo bonus it
                                    // builds as an attacker starts over from 1.
                                    tCData.comboCount = 0;      // 맞은 사람은 캐릭터의 콤보 초기화

                                    // 특별 스킬 효과 발생
                                    if (mCData.hpGenDrain > 0 && (UnityEngine.Random.Range(0, 1000) < (int)(mCData.hpGenDrainRate * 10)))    // 생혈의 대가
                                    {
                                        // 흡혈양이 1보다 작으면1로 계산
                                        float minHp = mCData.hpGenDrain / 3;
                                        if (minHp < 1)
                                        {
                                            minHp = 1;
                                        }

                                        // 이펙트 방향 정하기
                                        float xForce = 0;
                                        // The sign of xForce follows the caster's facing: a
                                        // negative localScale.x gives 60, otherwise -60.
                                        if (masterAniCtrl.masterGO.GetComponent<Transform>().localScale.x < 0)
                                        {
                                            xForce = 60;
                                        }
                                        else
                                        {
                                            xForce = -60;
                                        }

                                        // 캐릭터 찾기
                                        GameObject goTargetCharacter = Utility.FindGameObject(target, "Character");
                                        GameObject goMasterCharacter = Utility.FindGameObject(mCData.gameObject, "Character");

                                        // Three spheres are created between the target's and the
                                        // caster's Character objects. Each carries minHp and the
                                        // same xForce, with a different value (320, 0, -240) as
                                        // the next argument.
                                        btlCtrl.CreateEftHpSphere(goTargetCharacter, goMasterCharacter, xForce, 320, minHp);
                                        btlCtrl.CreateEftHpSphere(goTargetCharacter, goMasterCharacter, xForce, 0, minHp);
                                        btlCtrl.CreateEftHpSphere(goTargetCharacter, goMasterCharacter, xForce, -240, minHp);
                                    }

                                    if (mCData.nuckbackRate > 0)
                                    {
                                        // These proc rolls use Random.Range(0, 1000) against the
                                        // rate times ten, so rates are percentages with one
                                        // decimal. nuckbackRate 12.5 gives 125 of 1000, a 12.5%
                                        // chance. This one only sets the flag used later by
                                        // SetPush.
                                        if (UnityEngine.Random.Range(0, 1000) < (int)(mCData.nuckbackRate * 10))
                                        {
                                            isNuckback = true;
                                        }
                                    }

                                    if (mCData.fireRate > 0)
                                    {
                                        if (UnityEngine.Random.Range(0, 1000) < (int)(mCData.fireRate * 10))
                                        {
                                            // Each proc rolls on its own. Fire and bloody last 5,
                                            // while bind and silence use the attacker's bindTime
                                            // and silenceTime.
                                            btlCtrl.AddBuff(target, CodeDefine.BUFF_ENVYFLAME, false, CodeDefine.PASSIVE_ENVYFLAME, mCData.fireVal, 5, 1);
                                        }
                                    }

                                    if(mCData.bindRate > 0)
                                    {
                                        if (UnityEngine.Random.Range(0, 1000) < (int)(mCData.bindRate * 10))
                                        {
                                            btlCtrl.AddBuff(tCData.gameObject, CodeDefine.BUFF_BIND, false, -1, 0, mCData.bindTime, 1);
                                        }
                                    }

                                    if (mCData.silenceRate > 0)
                                    {
                                        if (UnityEngine.Random.Range(0, 1000) < (int)(mCData.silenceRate * 10))
                                        {
                                            btlCtrl.AddBuff(tCData.gameObject, CodeDefine.BUFF_SILENCE, false, -1, 0, mCData.silenceTime, 1);
                                        }
                                    }

                                    if (mCData.bloodRate > 0)
                                    {
                                        if (UnityEngine.Random.Range(0, 1000) < (int)(mCData.bloodRate * 10))
                                        {
                                            btlCtrl.AddBuff(tCData.gameObject, CodeDefine.BUFF_BLOODY, false, CodeDefine.PASSIVE_BLOWER, mCData.bloodVal, 5, 1);
                                        }
                                    }
                                    
                                    // 특별 버프 효과 공격력 증감
                                    if (mCData.charType == CodeDefine.CHARTYPE_HERO)
                                    {
                                        // The attack-side buff adjustments run after the flat
                                        // bonuses and read dmg as it stands at each step, so the
                                        // order of entries in the buff list matters. Example: dmg
                                        // 100 with BUFF_BATTLECRY 20 then BUFF_FINGERSNAP 10 gives
                                        // 120, then 132; in the reverse order it gives 110, then
                                        // 130.
                                        if (btlCtrl.GetHeroData(btlCtrl.GetHeroIndex()).buff.Count > 0)
                                        {
                                            for (int i = 0; i < btlCtrl.GetHeroData(btlCtrl.GetHeroIndex()).buff.Count; i++)
                                            {
                                                if (((BuffData)btlCtrl.GetHeroData(btlCtrl.GetHeroIndex()).buff[i]).buffID == CodeDefine.BUFF_BATTLECRY_GEN ||
                                                    ((BuffData)btlCtrl.GetHeroData(btlCtrl.GetHeroIndex()).buff[i]).buffID == CodeDefine.BUFF_BATTLECRY)
                                                {
                                                    dmg += ((BuffData)btlCtrl.GetHeroData(btlCtrl.GetHeroIndex()).buff[i]).val;
                                                }
                                                else if (((BuffData)btlCtrl.GetHeroData(btlCtrl.GetHeroIndex()).buff[i]).buffID == CodeDefine.BUFF_FINGERSNAP)
                                                {
                                                    float fingerSnap = dmg * ((BuffData)btlCtrl.GetHeroData(btlCtrl.GetHeroIndex()).buff[i]).val / 100f;
                                                    dmg += fingerSnap;
                                                }
                                                else if (((BuffData)btlCtrl.GetHeroData(btlCtrl.GetHeroIndex()).buff[i]).buffID == CodeDefine.BUFF_BLOODREVENGE)
                                                {
                                                    // Adds 3 per revenge stack the attacker holds. A
                                                    // character gains stacks when it is hit while
                                                    // holding BUFF_BLOODREVENGE, in the defensive block
                                                    // further down.
                                                    dmg += 3 * mCData.revengeCount;
                                                }
                                                else if (((BuffData)btlCtrl.GetHeroData(btlCtrl.GetHeroIndex()).buff[i]).buffID == CodeDefine.BUFF_WEAPONBREAK)
                                                {
                                                    // Weapon break removes val percent of the current
                                                    // damage but never less than 1. Example: dmg 50 and
                                                    // val 1 give 0.5, so dmg drops by exactly 1 to 49;
                                                    // dmg 200 and val 10 give 180.
                                                    if (dmg * ((BuffData)btlCtrl.GetHeroData(btlCtrl.GetHeroIndex()).buff[i]).val / 100f < 1)
                                                    {
                                                        dmg--;
                                                    }
                                                    else
                                                    {
                                                        dmg -= dmg * ((BuffData)btlCtrl.GetHeroData(btlCtrl.GetHeroIndex()).buff[i]).val / 100f;
                                                    }
                                                }
                                                else if (((BuffData)btlCtrl.GetHeroData(btlCtrl.GetHeroIndex()).buff[i]).buffID == CodeDefine.BUFF_STATBOOST_F)
                                                {
                                                    // Adds val percent of the current hero's atk, not of
                                                    // the damage. Example: atk 80 and val 25 add 20.
                                                    float valUp = (float)btlCtrl.GetHeroData(btlCtrl.GetHeroIndex()).atk * ((BuffData)btlCtrl.GetHeroData(btlCtrl.GetHeroIndex()).buff[i]).val / 100f;
                                                    dmg += valUp;
                                                }
                                            }
                                        }
                                    }
                                    else if (mCData.charType == CodeDefine.CHARTYPE_ENEMYHERO)
                                    {
                                        // Enemy heroes follow the same attack-side buff rules as
                                        // heroes, but read their own buff list and their own atk.
                                        if (mCData.buff.Count > 0)
                                        {
                                            for (int i = 0; i < mCData.buff.Count; i++)
                                            {
                                                if (((BuffData)mCData.buff[i]).buffID == CodeDefine.BUFF_BATTLECRY_GEN ||
                                                    ((BuffData)mCData.buff[i]).buffID == CodeDefine.BUFF_BATTLECRY)
                                                {
                                                    dmg += ((BuffData)mCData.buff[i]).val;
                                                }
                                                else if (((BuffData)mCData.buff[i]).buffID == CodeDefine.BUFF_FINGERSNAP)
                                                {
                                                    float fingerSnap = dmg * ((BuffData)mCData.buff[i]).val / 100f;
                                                    dmg += fingerSnap;
                                                }
                                                else if (((BuffData)mCData.buff[i]).buffID == CodeDefine.BUFF_BLOODREVENGE)
                                                {
                                                    dmg += 3 * mCData.revengeCount;
                                                }
                                                else if (((BuffData)mCData.buff[i]).buffID == CodeDefine.BUFF_WEAPONBREAK)
                                                {
                                                    if (dmg * ((BuffData)mCData.buff[i]).val / 100f < 1)
                                                    {
                                                        dmg--;
                                                    }
                                                    else
                                                    {
                                                        dmg -= dmg * ((BuffData)mCData.buff[i]).val / 100f;
                                                    }
                                                }
                                                else if (((BuffData)mCData.buff[i]).buffID == CodeDefine.BUFF_STATBOOST_F)
                                                {
                                                    float valUp = mCData.atk * ((BuffData)mCData.buff[i]).val / 100f;
                                                    dmg += valUp;
                                                }
                                            }
                                        }
                                    }
                                    else        // 몬스터 등
                                    {
                                        // All other attacker types, bots included, only have
                                        // weapon break applied, with the same minimum of 1.
                                        if (mCData.buff.Count > 0)
                                        {
                                            for (int i = 0; i < mCData.buff.Count; i++)
                                            {
                                                // 공격력 감소를 위한 분기가 추가됨 : 아르고르 - 선조의 분노
                                                if (((BuffData)mCData.buff[i]).buffID == CodeDefine.BUFF_WEAPONBREAK)
                                                {
                                                    if (dmg * ((BuffData)mCData.buff[i]).val / 100f < 1)
                                                    {
                                                        dmg--;
                                                    }
                                                    else
                                                    {
                                                        dmg -= dmg * ((BuffData)mCData.buff[i]).val / 100f;
                                                    }
                                                }
                                            }
                                        }
                                    }

                                    // 방어력 연관 특수고유능력
                                    if (tCData != null)
                                    {
                                        // Defensive adjustments. The percentage reductions act on
                                        // the running dmg, so list order matters here as well.
                                        // Armor break is the one entry that raises damage.
                                        if (tCData.charType == CodeDefine.CHARTYPE_HERO)
                                        {
                                            if (btlCtrl.GetHeroData(btlCtrl.GetHeroIndex()).buff.Count > 0)
                                            {
                                                for (int i = 0; i < btlCtrl.GetHeroData(btlCtrl.GetHeroIndex()).buff.Count; i++)
                                                {
                                                    if (((BuffData)btlCtrl.GetHeroData(btlCtrl.GetHeroIndex()).buff[i]).buffID == CodeDefine.BUFF_BATTLECOMMAND_GEN ||
                                                        ((BuffData)btlCtrl.GetHeroData(btlCtrl.GetHeroIndex()).buff[i]).buffID == CodeDefine.BUFF_BATTLECOMMAND)
                                                    {
                                                        float dmgDown = dmg * ((BuffData)btlCtrl.GetHeroData(btlCtrl.GetHeroIndex()).buff[i]).val / 100f;
                                                        dmg -= dmgDown;
                                                    }
                                                    else if (((BuffData)btlCtrl.GetHeroData(btlCtrl.GetHeroIndex()).buff[i]).buffID == CodeDefine.BUFF_BLOODREVENGE)
                                                    {
                                                        // Each hit taken while holding blood revenge adds a
                                                        // stack to the target, capped at val. Example: val 5
                                                        // holds revengeCount at 5 at most, which later adds
                                                        // up to 15 damage when this character attacks with
                                                        // the buff.
                                                        tCData.revengeCount++;
                                                        if (tCData.revengeCount > ((BuffData)btlCtrl.GetHeroData(btlCtrl.GetHeroIndex()).buff[i]).val)
                                                        {
                                                            tCData.revengeCount = ((BuffData)btlCtrl.GetHeroData(btlCtrl.GetHeroIndex()).buff[i]).val;
                                                        }
                                                    }
                                                    else if (((BuffData)btlCtrl.GetHeroData(btlCtrl.GetHeroIndex()).buff[i]).buffID == CodeDefine.BUFF_ARMORBREAK)
                                                    {
                                                        // Example: def 40 and val 10 add 4, while def 5 and
                                                        // val 10 give 0.5, which is raised to 1.
                                                        float defDown = (float)tCData.def * ((BuffData)btlCtrl.GetHeroData(btlCtrl.GetHeroIndex()).buff[i]).val / 100f;
                                                        if (defDown < 1)
                                                        {
                                                            defDown = 1;
                                                        }
                                                        dmg += defDown;
                                                    }
                                                    else if (((BuffData)btlCtrl.GetHeroData(btlCtrl.GetHeroIndex()).buff[i]).buffID == CodeDefine.BUFF_MUSCLEUP)
                                                    {
                                                        float dmgDown = dmg * ((BuffData)btlCtrl.GetHeroData(btlCtrl.GetHeroIndex()).buff[i]).val / 100f;
                                                        dmg -= dmgDown;
                                                    }
                                                    else if (((BuffData)btlCtrl.GetHeroData(btlCtrl.GetHeroIndex()).buff[i]).buffID == CodeDefine.BUFF_STATBOOST_F)
                                                    {
                                                        // For a hero target, STATBOOST_F and DASH subtract
                                                        // val percent of the current hero's def, taken from
                                                        // BattleControl's hero data rather than from tCData.
                                                        float valDown = (float)btlCtrl.GetHeroData(btlCtrl.GetHeroIndex()).def * ((BuffData)btlCtrl.GetHeroData(btlCtrl.GetHeroIndex()).buff[i]).val / 100f;
                                                        dmg -= valDown;
                                                    }
                                                    else if (((BuffData)btlCtrl.GetHeroData(btlCtrl.GetHeroIndex()).buff[i]).buffID == CodeDefine.BUFF_DASH)
                                                    {
                                                        float downDef = (float)btlCtrl.GetHeroData(btlCtrl.GetHeroIndex()).def * ((BuffData)btlCtrl.GetHeroData(btlCtrl.GetHeroIndex()).buff[i]).val / 100f;
                                                        dmg -= downDef;
                                                    }
                                                    else if (((BuffData)btlCtrl.GetHeroData(btlCtrl.GetHeroIndex()).buff[i]).buffID == CodeDefine.BUFF_SWITCH)
                                                    {
                                                        // 방어 감소
                                                        float switchDefDown = dmg * ((BuffData)btlCtrl.GetHeroData(btlCtrl.GetHeroIndex()).buff[i]).val / 100f;
                                                        // The switch buff first removes val percent of the
                                                        // damage and then rolls for a reflection.
                                                        dmg -= switchDefDown;

                                                        // 데미지 반사
                                                        float ratioUp = ((BuffData)btlCtrl.GetHeroData(btlCtrl.GetHeroIndex()).buff[i]).val - Xmls.Instance.activeEffects[CodeDefine.SKILL_SWITCH].buffPower;
                                                        // ratioUp is how far val exceeds the SKILL_SWITCH
                                                        // buffPower from Xmls, and it counts double toward a
                                                        // chance out of 1000. Example: val 12 and buffPower
                                                        // 10 give ratioUp 2 and ratio (12+4)*10 = 160, a 16%
                                                        // chance.
                                                        float ratio = (((BuffData)btlCtrl.GetHeroData(btlCtrl.GetHeroIndex()).buff[i]).val + (ratioUp * 2f)) * 10f;
                                                        if (UnityEngine.Random.Range(0, 1000) < (int)ratio)
                                                        {
                                                            // The reflected amount is a share of the attacker's
                                                            // atk. With val 12, ratioUp 2 and atk 50 it is
                                                            // 50*(24+10)/100 = 17, raised to 10 if lower. It is
                                                            // taken straight from mCData.hp and shown over the
                                                            // attacker's Character object.
                                                            float reflectDmg = mCData.atk * (((BuffData)btlCtrl.GetHeroData(btlCtrl.GetHeroIndex()).buff[i]).val * 2f + ratioUp * 5f) / 100f;
                                                            if (reflectDmg < 10)
                                                            {
                                                                reflectDmg = 10;
                                                            }

                                                            mCData.hp -= reflectDmg;
                                                            GameObject masterCharacter = Utility.FindGameObject(mCData.gameObject, "Character");
                                                            btlCtrl.CreateFlowObject(CodeDefine.FLOW_NUM_DAMAGE, (int)reflectDmg, masterCharacter, masterCharacter.GetComponent<BoxCollider>().bounds.size.y, false);
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // Non-hero targets apply the same defensive rules from
                                            // their own buff list. Here STATBOOST_F and DASH use
                                            // tCData.def.
                                            if (tCData.buff.Count > 0)
                                            {
                                                for (int i = 0; i < tCData.buff.Count; i++)
                                                {
                                                    if (((BuffData)tCData.buff[i]).buffID == CodeDefine.BUFF_BATTLECOMMAND_GEN ||
                                                        ((BuffData)tCData.buff[i]).buffID == CodeDefine.BUFF_BATTLECOMMAND)
                                                    {
                                                        float dmgDown = dmg * ((BuffData)tCData.buff[i]).val / 100f;
                                                        dmg -= dmgDown;
                                                    }
                                                    else if (((BuffData)tCData.buff[i]).buffID == CodeDefine.BUFF_BLOODREVENGE)
                                                    {
                                                        tCData.revengeCount++;
                                                        if (tCData.revengeCount > ((BuffData)tCData.buff[i]).val)
                                                        {
                                                            tCData.revengeCount = ((BuffData)tCData.buff[i]).val;
                                                        }
                                                    }
                                                    else if (((BuffData)tCData.buff[i]).buffID == CodeDefine.BUFF_ARMORBREAK)
                                                    {
                                                        float defDown = (float)tCData.def * ((BuffData)tCData.buff[i]).val / 100f;
                                                        if (defDown < 1)
                                                        {
                                                            defDown = 1;
                                                        }
                                                        dmg += defDown;
                                                    }
                                                    else if (((BuffData)tCData.buff[i]).buffID == CodeDefine.BUFF_MUSCLEUP)
                                                    {
                                                        float dmgDown = dmg * ((BuffData)tCData.buff[i]).val / 100f;
                                                        dmg -= dmgDown;
                                                    }
                                                    else if (((BuffData)tCData.buff[i]).buffID == CodeDefine.BUFF_STATBOOST_F)
                                                    {
                                                        float valDown = (float)tCData.def * ((BuffData)tCData.buff[i]).val / 100f;
                                                        dmg -= valDown;
                                                    }
                                                    else if (((BuffData)tCData.buff[i]).buffID == CodeDefine.BUFF_DASH)
                                                    {
                                                        float downDef = (float)tCData.def * ((BuffData)tCData.buff[i]).val / 100f;
                                                        dmg -= downDef;
                                                    }
                                                    else if (((BuffData)tCData.buff[i]).buffID == CodeDefine.BUFF_SWITCH)
                                                    {
                                                        // 방어 감소
                                                        float switchDefDown = dmg * ((BuffData)tCData.buff[i]).val / 100f;
                                                        dmg -= switchDefDown;

                                                        // 데미지 반사
                                                        float ratioUp = ((BuffData)tCData.buff[i]).val - Xmls.Instance.activeEffects[CodeDefine.SKILL_SWITCH].buffPower;
                                                        float ratio = (((BuffData)tCData.buff[i]).val + (ratioUp * 2f)) * 10f;
                                                        if (UnityEngine.Random.Range(0, 1000) < (int)ratio)
                                                        {
                                                            float reflectDmg = mCData.atk * (((BuffData)tCData.buff[i]).val * 2f + ratioUp * 5f) / 100f;
                                                            if (reflectDmg < 10)
                                                            {
                                                                reflectDmg = 10;
                                                            }

                                                            mCData.hp -= reflectDmg;
                                                            GameObject masterCharacter = Utility.FindGameObject(mCData.gameObject, "Character");
                                                            btlCtrl.CreateFlowObject(CodeDefine.FLOW_NUM_DAMAGE, (int)reflectDmg, masterCharacter, masterCharacter.GetComponent<BoxCollider>().bounds.size.y, false);
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }



                                    // Final clamp: an immune hero takes 0, and every other hit
                                    // deals at least 10. Example: power 20 against def 50 gives
                                    // -30 before buffs, which is shown and applied as 10.
                                    if (immuneTime)
                                    {
                                        dmg = 0;
                                    }
                                    else if (dmg < 10)
                                    {
                                        dmg = 10;
                                    }

                                    // The popup shows the damage truncated to an int, while hp is
                                    // reduced by the full float value.
                                    btlCtrl.CreateFlowObject(flowType, (int)dmg, other.gameObject, other.gameObject.GetComponent<BoxCollider>().bounds.size.y, isDmgCritical);

                                    if (mCData.charType == CodeDefine.CHARTYPE_HERO)
                                    {
                                        // Hero effects flagged isSmashMark also show a smash mark
                                        // above the target, placed 40 above the collider on a
                                        // critical and 20 otherwise.
                                        if(effectData.isSmashMark)
                                        {
                                            if (isDmgCritical)
                                            {
                                                btlCtrl.CreateFlowObject(CodeDefine.FLOW_SMASH, 0, tCData.gameObject, other.gameObject.GetComponent<BoxCollider>().bounds.size.y + 40, true);
                                            }
                                            else
                                            {
                                                btlCtrl.CreateFlowObject(CodeDefine.FLOW_SMASH, 0, tCData.gameObject, other.gameObject.GetComponent<BoxCollider>().bounds.size.y + 20, true);
                                            }
                                        }
                                    }
                                    // Before the tutorial is completed, a hero at or below 30% HP
                                    // loses no HP. The popup, debuffs and reactions still happen.
                                    if(UserData.Instance.tutorialCompleted == false)
                                    {
                                        if (tCData.charType == CodeDefine.CHARTYPE_HERO && tCData.hp / tCData.hpMax <= 0.3f)
                                        {
                                            // 튜토리얼 중에는 HP 가 30% 이하인 영웅에게 피해를 주지 않는다
                                        }
                                        else
                                        {
                                            tCData.hp -= dmg;
                                        }
                                    }
                                    else
                                    {
                                        tCData.hp -= dmg;
                                    }
                                }

                                // Runs after both hits and misses. For a hero target it refreshes
                                // that hero's UI and reports achievement progress, then handles
                                // death or the hit reaction.
                                if (tCData.charType == CodeDefine.CHARTYPE_HERO)
                                {
                                    btlCtrl.UpdateUI_HeroData(tCData.heroIndex);
                                    UserData.Instance.UserSendMyAchivement(4, 1);   //전투중 총 HP소모량
                                    UserData.Instance.UserSendMyAchivement(5, 1);   //전투중 총 HP소모량
                                    UserData.Instance.UserSendMyAchivement(6, 1);   //전투중 총 HP소모량
                                    UserData.Instance.UserSendMyAchivement(7, 1);   //전투중 총 HP소모량
                                    if (tCData.hp <= 0) // 주인공 죽음!
                                    {
                                        // The dead hero is passed to CreateDeadHero with the
                                        // caster as the other object, and is then deactivated
                                        // rather than destroyed.
                                        btlCtrl.CreateDeadHero(target, masterAniCtrl.masterGO);
                                        target.SetActive(false);
                                        UserData.Instance.UserSendMyAchivement(11, 1);   //한 판에 영웅 사망 누적
                                        UserData.Instance.UserSendMyAchivement(12, 1);   //한 판에 영웅 사망 누적
                                        UserData.Instance.UserSendMyAchivement(13, 1);   //한 판에 영웅 사망 누적
                                        UserData.Instance.UserSendMyAchivement(14, 1);   //한 판에 영웅 사망 누적
                                    }
                                    else // 캐릭터는 살아 있는 경우
                                    {
                                        // 무넉 상태가 아니면 맞은 모션
                                        if (tCData.superArmorTime == 0)
                                        {
                                            // Super armor, meaning superArmorTime above 0,
                                            // suppresses both the hit animation and the push.
                                            // Heroes are pushed with no extra height force.
                                            charAniCtrl.SetAniAction(CodeDefine.HIT, null, false, 0);
                                            SetPush(effectData.eftID, isDmgCritical, isNuckback, 0);
                                        }

                                        if (tCData.hpGenHit > 0)
                                        {
                                            // On-hit healing: with a chance of hpGenHitRate
                                            // percent the hero regains hpGenHit, shown as a cure
                                            // popup with a heal effect.
                                            if (UnityEngine.Random.Range(0, 1000) < (int)(tCData.hpGenHitRate * 10))
                                            {
                                                tCData.AddHP(tCData.hpGenHit);
                                                btlCtrl.CreateFlowObject(CodeDefine.FLOW_NUM_HP_CURE, (int)tCData.hpGenHit, tCData.gameObject, other.gameObject.GetComponent<BoxCollider>().bounds.size.y, false);
                                                btlCtrl.CreateSubEffect(CodeDefine.CAST_BOTHEALING, 1, tCData.gameObject, tCData.gameObject, tCData.gameObject, false, false, 0, -0.01f, 0.01f);
                                            }
                                        }
                                    }
                                }
                                else // 몬스터
                                {
                                    if (tCData.hp <= 0) // 몬스터 사망
                                    {
                                        // Any non-hero target at 0 HP or below is removed from
                                        // BattleControl's character list first.
                                        RefreshCharacterList(target);   // 캐릭터 리스트를 갱신한다
                                        if (tCData.charType == CodeDefine.CHARTYPE_MONSTER || tCData.charType == CodeDefine.CHARTYPE_ENEMYHERO || tCData.charType == CodeDefine.CHARTYPE_ENEMYBOT)
                                        {
                                            // Enemies freeze their AI, play the death motion and
                                            // are pushed as hard as a critical hit (isCri true),
                                            // then remove themselves. Kills count only for hero or
                                            // bot attackers.
                                            target.GetComponent<EnemyAI>().SetFreezeTime();     // AI 정지
                                            charAniCtrl.SetAniAction(CodeDefine.DEAD, null, false, 0);  // 정지 모션
                                            SetPush(effectData.eftID, true, isNuckback, 0); // 사망 모션
                                            charAniCtrl.SetAutoDestroy();       // 자동 삭제 설정
                                            if (mCData.charType == CodeDefine.CHARTYPE_HERO || mCData.charType == CodeDefine.CHARTYPE_BOT)
                                            {
                                                btlCtrl.CountKill(tCData);
                                            }

                                            // Experience goes to the current hero, whoever landed
                                            // the kill. level is integral here, so level/2 rounds
                                            // down: level 5 gives (1+2)*3 = 9, and level 1 gives
                                            // 3.
                                            int heroExp = (1 + tCData.level / 2) * 3;
                                            btlCtrl.AddHeroExp(heroExp, btlCtrl.GetHeroIndex());     // 경험치 획득
                                            
                                            // 아이템 드릅
                                            if (!tCData.isDropItem)
                                            {
                                                // The flag is set before the drop is created, so a
                                                // later lethal contact on the same body cannot drop
                                                // items again.
                                                tCData.isDropItem = true;
                                                btlCtrl.CreateMonsterInstantItem(target, false);
                                            }
                                            
                                            // Range(0, 299) yields 0 to 298, so a death line
                                            // appears on 100 of 299 rolls, about one in three.
                                            // wordFreezeTime then blocks further lines for 3
                                            // seconds.
                                            if (target.GetComponent<EnemyAI>().wordFreezeTime == 0 && UnityEngine.Random.Range(0, 299) < 100)
                                            {
                                                btlCtrl.CreateCharWordBox(tCData.gameObject, CodeDefine.WORDBOX_DEAD);
                                                target.GetComponent<EnemyAI>().wordFreezeTime = 3.0f;
                                            }
                                            if (tCData.charType == CodeDefine.CHARTYPE_MONSTER || tCData.charType == CodeDefine.CHARTYPE_ENEMYBOT)
                                            {
                                                // The achievement counters are split by sizeType:
                                                // "S" against every other value.
                                                if (tCData.sizeType == "S")
                                                {
                                                    UserData.Instance.UserSendMyAchivement(53, 1);  //일반/친구몬스터 처치
                                                    UserData.Instance.UserSendMyAchivement(54, 1);  //일반/친구몬스터 처치
                                                }
                                                else
                                                {
                                                    UserData.Instance.UserSendMyAchivement(55, 1);  //엘리트/친구몬스터 처치
                                                    UserData.Instance.UserSendMyAchivement(56, 1);  //엘리트/친구몬스터 처치
                                                }
                                            }
                                        }
                                        else if (tCData.charType == CodeDefine.CHARTYPE_BOSS)
                                        {
                                            // A boss freezes, counts the kill and grants
                                            // experience like other enemies, but is passed to
                                            // CreateDeadBoss and deactivated instead of set to
                                            // remove itself.
                                            target.GetComponent<EnemyAI>().SetFreezeTime();     // 보스 사망시의 처리
                                            if (mCData.charType == CodeDefine.CHARTYPE_HERO || mCData.charType == CodeDefine.CHARTYPE_BOT)
                                            {
                                                btlCtrl.CountKill(tCData);
                                            }

                                            int heroExp = (1 + tCData.level / 2) * 3;
                                            btlCtrl.AddHeroExp(heroExp, btlCtrl.GetHeroIndex());     // 경험치 획득
                                            btlCtrl.CreateDeadBoss(target, masterAniCtrl.masterGO);

                                            target.SetActive(false);

                                            UserData.Instance.UserSendMyAchivement(57, 1);  //보스/엘리트보스몬스터 처치
                                            UserData.Instance.UserSendMyAchivement(58, 1);  //보스/엘리트보스몬스터 처치
                                            // Chapter-specific boss counters exist only for
                                            // chapters 1 to 4. Other chapters send none.
                                            if (BattleControl.chapter == 1)
                                            {
                                                UserData.Instance.UserSendMyAchivement(59, 1);  //챕터별 보스 몬스터 처치
                                            }
                                            else if (BattleControl.chapter == 2)
                                            {
                                                UserData.Instance.UserSendMyAchivement(60, 1);  //챕터별 보스 몬스터 처치
                                            }
                                            else if (BattleControl.chapter == 3)
                                            {
                                                UserData.Instance.UserSendMyAchivement(61, 1);  //챕터별 보스 몬스터 처치
                                            }
                                            else if (BattleControl.chapter == 4)
                                            {
                                                UserData.Instance.UserSendMyAchivement(62, 1);  //챕터별 보스 몬스터 처치
                                            }
                                        }
                                        else if (tCData.charType == CodeDefine.CHARTYPE_BOT)
                                        {
                                            // A friendly bot that dies freezes its FriendAI and
                                            // removes itself. It gives no experience or kill
                                            // count.
                                            target.GetComponent<FriendAI>().SetFreezeTime();
                                            charAniCtrl.SetAutoDestroy();       // 동료도 자동 삭제 설정
                                        }

                                        if(tCData.GetHpBar() != null)
                                        {
                                            // The HP bar object is destroyed 0.1 seconds later,
                                            // when one exists.
                                            Destroy(tCData.GetHpBar(), .1f);
                                        }
                                    }
                                    else
                                    {
                                        if (tCData.charType == CodeDefine.CHARTYPE_MONSTER || tCData.charType == CodeDefine.CHARTYPE_ENEMYHERO || tCData.charType == CodeDefine.CHARTYPE_ENEMYBOT || tCData.charType == CodeDefine.CHARTYPE_BOSS)
                                        {
                                            target.GetComponent<EnemyAI>().SetFreezeTime();     // 사망이 아니면 3초 동안 AI 를 정지 시키기 위한 트리거
                                            // A surviving enemy may call out a hit line on 100 of
                                            // 599 rolls, about 17%, but only while its word
                                            // cool-down is 0.
                                            if (target.GetComponent<EnemyAI>().wordFreezeTime == 0 && UnityEngine.Random.Range(0, 599) < 100)
                                            {
                                                btlCtrl.CreateCharWordBox(tCData.gameObject, CodeDefine.WORDBOX_HIT);
                                                target.GetComponent<EnemyAI>().wordFreezeTime = 3.0f;
                                            }
                                        }
                                        else if (tCData.charType == CodeDefine.CHARTYPE_BOT)
                                        {
                                            target.GetComponent<FriendAI>().SetFreezeTime();    // 동료일 때
                                        }

                                        if (tCData.charType == CodeDefine.CHARTYPE_MONSTER) // 피격 보이스 시작
                                        {
                                            // 이펙트 오브젝트의 컴포넌트로 피격 보이스를 제어하던 코드를 이곳으로 변경
                                            if (tCData.hp / tCData.hpMax <= 0.7f)
                                            {
                                                // A monster at or below 70% HP switches to the rage
                                                // pattern on 40 of 400 rolls, a 10% chance per hit.
                                                if (UnityEngine.Random.Range(0, 400) < 40)
                                                {
                                                    target.GetComponent<EnemyAI>().SetAIPattern(CodeDefine.AI_RAGE);
                                                }
                                            }

                                            int voiceIndex = 0;
                                            if (tCData.sizeType == "S")   // 크기에 따라 다른 보이스를 넣어준다
                                            {
                                                // Range(0, 699) gives 0 to 698, so dividing by 100
                                                // yields 0 to 6. Indexes 0 to 5 each cover 100 rolls
                                                // and 6 covers 99, choosing among seven voices.
                                                voiceIndex = UnityEngine.Random.Range(0, 699) / 100;
                                                if (voiceIndex == 0)
                                                {
                                                    btlCtrl.PlaySound(BattleSound.MONSTER_HIT_S01);
                                                }
                                                else if (voiceIndex == 1)
                                                {
                                                    btlCtrl.PlaySound(BattleSound.MONSTER_HIT_S02);
                                                }
                                                else if (voiceIndex == 2)
                                                {
                                                    btlCtrl.PlaySound(BattleSound.MONSTER_HIT_S03);
                                                }
                                                else if (voiceIndex == 3)
                                                {
                                                    btlCtrl.PlaySound(BattleSound.MONSTER_HIT_S04);
                                                }
                                                else if (voiceIndex == 4)
                                                {
                                                    btlCtrl.PlaySound(BattleSound.MONSTER_HIT_S05);
                                                }
                                                else if (voiceIndex == 5)
                                                {
                                                    btlCtrl.PlaySound(BattleSound.MONSTER_HIT_S06);
                                                }
                                                else
                                                {
                                                    btlCtrl.PlaySound(BattleSound.MONSTER_HIT_S07);
                                                }
                                            }
                                            else
                                            {
                                                // The same scheme over 0 to 1098. Indexes 0 to 9
                                                // cover 100 rolls each and 10 covers 99, choosing
                                                // among eleven voices for any sizeType other than
                                                // "S".
                                                voiceIndex = UnityEngine.Random.Range(0, 1099) / 100;
                                                if (voiceIndex == 0)
                                                {
                                                    btlCtrl.PlaySound(BattleSound.MONSTER_HIT_B01);
                                                }
                                                else if (voiceIndex == 1)
                                                {
                                                    btlCtrl.PlaySound(BattleSound.MONSTER_HIT_B02);
                                                }
                                                else if (voiceIndex == 2)
                                                {
                                                    btlCtrl.PlaySound(BattleSound.MONSTER_HIT_B03);
                                                }
                                                else if (voiceIndex == 3)
                                                {
                                                    btlCtrl.PlaySound(BattleSound.MONSTER_HIT_B04);
                                                }
                                                else if (voiceIndex == 4)
                                                {
                                                    btlCtrl.PlaySound(BattleSound.MONSTER_HIT_B05);
                                                }
                                                else if (voiceIndex == 5)
                                                {
                                                    btlCtrl.PlaySound(BattleSound.MONSTER_HIT_B06);
                                                }
                                                else if (voiceIndex == 6)
                                                {
                                                    btlCtrl.PlaySound(BattleSound.MONSTER_HIT_B07);
                                                }
                                                else if (voiceIndex == 7)
                                                {
                                                    btlCtrl.PlaySound(BattleSound.MONSTER_HIT_B08);
                                                }
                                                else if (voiceIndex == 8)
                                                {
                                                    btlCtrl.PlaySound(BattleSound.MONSTER_HIT_B09);
                                                }
                                                else if (voiceIndex == 9)
                                                {
                                                    btlCtrl.PlaySound(BattleSound.MONSTER_HIT_B10);
                                                }
                                                else
                                                {
                                                    btlCtrl.PlaySound(BattleSound.MONSTER_HIT_B11);
                                                }
                                            }
                                        } // 피격 보이스 끝

                                        if (tCData.superArmorTime == 0)
                                        {
                                            charAniCtrl.SetAniAction(CodeDefine.HIT, null, false, 0);
                                            // Enemies are pushed with an extra height force of 5
                                            // plus the effect's hForce, unless super armor is
                                            // active.
                                            SetPush(effectData.eftID, isDmgCritical, isNuckback, 5 + effectData.hForce);
                                        }
                                    }
                                }

                                // 이펙트 효과 (마크)
                                // 소모되는 이펙트가 있다면 이펙트 파괴
                                if (transform.parent.GetComponent<EffectAniController>().GetPlayType() == CodeDefine.SHOT)
                                {
                                    // A SHOT effect spawns its hit effect and is then destroyed
                                    // whole, so it is used up by its first enemy hit. Nothing
                                    // spawns when hitEffect is empty, and on a critical nothing
                                    // spawns when criHitEffect is empty.
                                    if (effectData.hitEffect != string.Empty)
                                    {
                                        if (isDmgCritical)
                                        {
                                            if (effectData.criHitEffect != string.Empty)
                                            {
                                                btlCtrl.CreateSubEffect(effectData.criHitEffect, 0, target, target, effectData.gameObject, true, true, -0.01f, 0.2f);
                                                btlCtrl.PlaySound(BattleSound.HIT_CRITICAL);
                                            }
                                        }
                                        else
                                        {
                                            btlCtrl.CreateSubEffect(effectData.hitEffect, 0, target, target, effectData.gameObject, true, true, -0.01f, 0.2f);
                                            // The hit sound is chosen by the hit effect's name,
                                            // and names not listed play no extra sound. For
                                            // NormalHitB, charClass 0 plays the slash sound and
                                            // any other class plays the impact.
                                            if (effectData.hitEffect == "NormalHitA")
                                            {
                                                btlCtrl.PlaySound(BattleSound.EFT_035_POW_IMPACT);
                                            }
                                            else if (effectData.hitEffect == "NormalHitB")
                                            {
                                                if (mCData.charClass == 0)
                                                {
                                                    btlCtrl.PlaySound(BattleSound.HIT_SLASH);
                                                }
                                                else
                                                {
                                                    btlCtrl.PlaySound(BattleSound.EFT_035_POW_IMPACT);
                                                }
                                            }
                                            else if (effectData.hitEffect == "NormalHitC")
                                            {
                                                btlCtrl.PlaySound(BattleSound.HIT_ARROW);
                                            }
                                            else if (effectData.hitEffect == "Magic00Hit")
                                            {
                                                btlCtrl.PlaySound(BattleSound.HIT_MAGIC);
                                            }
                                        }
                                    }

                                    // Destroying the parent also removes this component. The
                                    // return stops any further use of the objects being destroyed.
                                    Destroy(gameObject.transform.parent.gameObject);
                                    return;
                                }
                                else
                                {
                                    // Non-SHOT effects spawn the same hit effects and sounds but
                                    // stay alive. Their collider stays off until ResetColider.
                                    if (effectData.hitEffect != string.Empty)
                                    {
                                        if (isDmgCritical)
                                        {
                                            if (effectData.criHitEffect != string.Empty)
                                            {
                                                btlCtrl.CreateSubEffect(effectData.criHitEffect, 0, target, target, effectData.gameObject, true, true, -0.01f, 0.2f);
                                                btlCtrl.PlaySound(BattleSound.HIT_CRITICAL);
                                            }
                                        }
                                        else
                                        {
                                            btlCtrl.CreateSubEffect(effectData.hitEffect, 0, target, target, effectData.gameObject, true, true, -0.01f, 0.2f);
                                            if (effectData.hitEffect == "NormalHitA")
                                            {
                                                btlCtrl.PlaySound(BattleSound.EFT_035_POW_IMPACT);
                                            }
                                            else if (effectData.hitEffect == "NormalHitB")
                                            {
                                                if (mCData.charClass == 0)
                                                {
                                                    btlCtrl.PlaySound(BattleSound.HIT_SLASH);
                                                }
                                                else
                                                {
                                                    btlCtrl.PlaySound(BattleSound.EFT_035_POW_IMPACT);
                                                }
                                            }
                                            else if (effectData.hitEffect == "NormalHitC")
                                            {
                                                btlCtrl.PlaySound(BattleSound.HIT_ARROW);
                                            }
                                            else if (effectData.hitEffect == "Magic00Hit")
                                            {
                                                btlCtrl.PlaySound(BattleSound.HIT_MAGIC);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Reached only when the target was immune. A SHOT effect is still used
                            // up, and other effects continue unchanged.
                            if (transform.parent.GetComponent<EffectAniController>().GetPlayType() == CodeDefine.SHOT)
                            {
                                Destroy(gameObject.transform.parent.gameObject);
                                return;
                            }
                        }
                    }
                }
            }
        }
        else if(other.gameObject.name == "Mass")
        {
            // Mass objects are hit only when they have MassData and their alpha mode is
            // ALPHA_NONE. This branch runs only for colliders that are not named Character.
            if(other.gameObject.GetComponent<MassData>() != null && other.gameObject.GetComponent<MassAniController>().GetAlphaMode() == CodeDefine.ALPHA_NONE)
            {
                // 이펙트 컨트롤러 가져오기
                EffectAniController effectAniCtrl = transform.parent.GetComponent<EffectAniController>();
                // 시전자가 없는 경우 공격 취소
                if (effectAniCtrl.masterGO == null)
                {
                    // The same caster guards as for characters, except that the caster is compared
                    // with the mass object itself.
                    return;
                }
                // 공격자와 목표가 동일하면 취소
                if (effectAniCtrl.masterGO == other.gameObject)
                {
                    return;
                }

                // Only Hero or Bot casters can damage mass objects. Effects from other casters
                // pass through.
                if (effectAniCtrl.masterGO.name == "Hero" || effectAniCtrl.masterGO.name == "Bot")
                {
                    CharData mCData = effectAniCtrl.masterGO.GetComponent<CharData>();

                    bool isDmgCritical = false;     // 크리티컬 공격 여부
                    float comboCritical = 1;    // 크리티컬 콤보 배수 (없으면 1, 있으면 100% 초과)
                    // Mass hits use a simpler critical chance, 10 plus cri, with no resistance or
                    // backstep term. cri 20 gives a 30% chance.
                    float criticalFactor = 10 + mCData.cri; // 크리티컬 비율
                    if (UnityEngine.Random.Range(0, 100) < criticalFactor)
                    {
                        isDmgCritical = true;
                        comboCritical = mCData.criBns;
                    }

                    MassData mData = other.gameObject.GetComponent<MassData>();
                    MassAniController mAniCtrl = other.gameObject.GetComponent<MassAniController>();
                    EffectData effectData = transform.parent.GetComponent<EffectData>();

                    // Only effects whose targetSort is TGTSORT_ENEMY break mass objects. Mass hits
                    // are not recorded in arrContacters, so only the disabled collider keeps this
                    // instance from hitting again.
                    if (effectData.targetSort == CodeDefine.TGTSORT_ENEMY)
                    {
                        GetComponentInChildren<Collider>().enabled = false;

                        int flowType = 0;       // 오브젝트 타입
                        float dmg = 0;          // 입힌 데미지
                        // The mass object's ImmuneTime plays the role that GetImmuneTime plays for
                        // characters.
                        if (mData.ImmuneTime == 0)
                        {
                            if (!btlCtrl.IsPause())
                            {
                                if (isDmgCritical)  // 크리티컬이면
                                {
                                    flowType = CodeDefine.FLOW_NUM_DAMAGE_CRI;
                                }
                                else
                                {
                                    flowType = CodeDefine.FLOW_NUM_DAMAGE;
                                }
                                // No defence, buff or 10-damage floor applies to mass objects.
                                // Example: power 40, dmgRate 1.5 and no critical give 60, plus any
                                // combo bonus.
                                dmg = effectData.power * effectData.dmgRate * comboCritical;

                                if (mCData.charType == CodeDefine.CHARTYPE_HERO)
                                {
                                    btlCtrl.CreateComboLog();
                                }

                                // Hitting a mass object also extends the attacker's comboCount,
                                // and its combo log when the attacker is a hero.
                                mCData.comboCount++;     // 콤보 누적

                                if (mCData.comboAtk > 0)    // 콤보 마다 공격력 올라가는 캐릭터
                                {
                                    int bonusPerCombo = mCData.comboAtk * mCData.comboCount;
                                    if (bonusPerCombo > mCData.comboAtkMax)
                                    {
                                        bonusPerCombo = mCData.comboAtkMax;
                                    }
                                    dmg += bonusPerCombo;
                                }

                                btlCtrl.CreateFlowObject(flowType, (int)dmg, other.gameObject, other.gameObject.GetComponent<BoxCollider>().bounds.size.y, isDmgCritical);
                                mData.Hp -= dmg;
                            }

                            // This check runs even when the battle is paused, so a mass object
                            // already at 0 HP breaks on that contact. Breaking plays the break
                            // animation, drops an item, counts the break by massID and destroys
                            // the object after 0.5 seconds.
                            if (mData.Hp <= 0)
                            {
                                mAniCtrl.SetAniAction(CodeDefine.MASS_BREAK);
                                btlCtrl.CreateInstantItem(other.gameObject, false);
                                btlCtrl.CountMassBreak(mData.massID);
                                Destroy(other.gameObject, .5f);
                            }

                            // 이펙트 효과 (마크)
                            if (transform.parent.GetComponent<EffectAniController>().GetPlayType() == CodeDefine.SHOT)
                            {
                                // As with characters, a SHOT effect is used up after the hit.
                                Destroy(gameObject.transform.parent.gameObject);
                                return;
                            }
                        }
                        else
                        {
                            // An immune mass object still uses up a SHOT effect without taking
                            // damage.
                            if (transform.parent.GetComponent<EffectAniController>().GetPlayType() == CodeDefine.SHOT)
                            {
                                Destroy(gameObject.transform.parent.gameObject);
                                return;
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// 넉백 효과
    /// </summary>
    // Usual nuckback treat : PUSH_HIT, enemy, 8, 120
    void SetPush(int eft_id, bool isCri, bool isNuckback, float h_force)
    {
        // Chooses a push kind, a source and two strength values. PIERCESHOWER and WHIRLWIND push
        // away from this effect's own object, and every other case pushes from the caster.
        // Knockback outranks critical, so a knocked-back critical uses 8 and 120 rather than 5 and
        // 60. It reads charAniCtrl and masterAniCtrl, so OnTriggerEnter must set them first.
        if (eft_id == CodeDefine.SKILL_PIERCESHOWER)
        {
            charAniCtrl.PushCharacter(CodeDefine.PUSH_GRAVITY, gameObject, 1, 20);
        }
        else if (eft_id == CodeDefine.SKILL_WHIRLWIND)
        {
            if (isCri)
            {
                // Whirlwind doubles both values on a critical: 8 and 120 against 4 and 60.
                charAniCtrl.PushCharacter(CodeDefine.PUSH_REPULSION, gameObject, 8, 120);
            }
            else
            {
                charAniCtrl.PushCharacter(CodeDefine.PUSH_REPULSION, gameObject, 4, 60);
            }

        }
        else if (isNuckback)
        {
            // The usual strengths step down from 8 and 120 for knockback to 5 and 60 for a
            // critical and 2.5 and 40 for a plain hit.
            charAniCtrl.PushCharacter(CodeDefine.PUSH_HIT, masterAniCtrl.masterGO, 8, 120);
        }
        else if (isCri)
        {
            charAniCtrl.PushCharacter(CodeDefine.PUSH_HIT, (masterAniCtrl.masterGO), 5, 60);
        }
        else
        {
            charAniCtrl.PushCharacter(CodeDefine.PUSH_HIT, (masterAniCtrl.masterGO), 2.5f, 40);
        }

        // Applied after every push kind. OnTriggerEnter passes 0 for heroes and 5 plus the
        // effect's hForce for surviving enemies.
        charAniCtrl.SetHForce(h_force);
    }

    /// <summary>
    /// 탑승자 or 시전자가 죽은 경우 캐릭터 리스트에서 제거
    /// 다른 오브젝트가 해당 오브젝트에 우회하여 공격하는 것을 차단
    /// </summary>
    /// <param name="go"></param>
    void RefreshCharacterList(GameObject go)
    {
        // BattleControl 이 있는지 캐시해둔다
        if (btlCtrl == null)
        {
            // Same cache rule as in OnTriggerEnter, so this method also works when it is called
            // before Start.
            btlCtrl = GameObject.Find("BattleControl").GetComponent<BattleControl>();
        }

        ArrayList arr = btlCtrl.GetArrCharacters();
        // The Contains check guards Remove, which takes out only the first matching entry of go.
        if (arr.Contains(go))
        {
            arr.Remove(go);
        }
    }

    void OnDestroy()
    {
        // Unity calls OnDestroy when this object is destroyed, which includes the Destroy calls on
        // the parent above. The cached references and the contact list are dropped at that point.
        btlCtrl = null;
        if (arrContacters != null && arrContacters.Count > 0)
        {
            arrContacters.Clear();
        }
        arrContacters = null;
        charAniCtrl = null;
        masterAniCtrl = null;
    }
}
