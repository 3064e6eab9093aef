/*
 * Runs one enemy's battle behaviour. Update skips paused or staggered frames and dispatches on
 * aiPattern to a combat mode (base, charge, interval, zigzag, rage, bow trooper) or to an idle or
 * patrol mode. It then ticks buffs, the flee timer and the speech cooldown. Combat modes call
 * SetAI, where DetectSkill picks a skill slot and target from the XML AI pattern, and RunSkill
 * fires it through SetAction. The movement helpers turn a target into per-axis steps of -1, 0 or
 * 1, scaled by haste, for SetMoveLocation. Idle modes call Monitor, which wakes the group through
 * SetAwakeAI, and LateUpdate counts cooldowns down to exactly zero for CheckCoolTime.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Start finds CharData and CharacterAniController on this GameObject and a scene object named
/// BattleControl. Update and LateUpdate read all three every frame, so they must be present before
/// the first Update. The class reads and writes public fields and the private posMovePos of other
/// EnemyAI instances.
/// </summary>
public class EnemyAI : MonoBehaviour
{
    /// <summary>
    /// Start draws actDelayRate from BASE_AI_TIME plus up to AI_MAX_TIMEGAP, so 0.8 to 1.2, and
    /// multiplies it by 1.2 for bots and monsters, giving 0.96 to 1.44.
    /// </summary>
    private const float BASE_AI_TIME = 0.8f;
    private const float AI_MAX_TIMEGAP = 0.4f;
    /// <summary>
    /// RUN_CHECK_TIME_GAP spaces the flee rolls in AI_BASE. RUN_TIME_MAX is how long one flee
    /// lasts. RUN_BRAVE_TIME is how long the next flee roll waits after a flee ends.
    /// </summary>
    private const float RUN_CHECK_TIME_GAP = 3f;
    private const float RUN_BRAVE_TIME = 6f;
    private const float RUN_TIME_MAX = 2f;
    /// <summary>
    /// Serves as the pause between the bow trooper reaching its retreat point and firing, and also
    /// as the gap stored in aiActionTimer after the shot.
    /// </summary>
    private const float BOW_DELAY_TIME_MAX = 0.8f;
    /// <summary>
    /// AI_CHARGE alternates an attack phase of CHARGE_ATTACK_TIME with a move phase of
    /// CHARGE_MOVE_TIME.
    /// </summary>
    private const float CHARGE_ATTACK_TIME = 0.8f;
    private const float CHARGE_MOVE_TIME = 3f;
    /// <summary>
    /// AI_INTERVAL lasts INTERVAL_TIME_MAX seconds of active frames. AI_BASE rolls for it at most
    /// once every INTERVAL_CHECK_TIME.
    /// </summary>
    private const float INTERVAL_TIME_MAX = 3f;
    private const float INTERVAL_CHECK_TIME = 10f;
    /// <summary>
    /// ZIGZAG_MAX_OFFSET_H is also the inset from the map edges for the horizontal and explorer
    /// scouts, and the extra keep-away distance in IntervalMoveAI.
    /// </summary>
    private const float ZIGZAG_MAX_OFFSET_H = 100f; 
    /// <summary>
    /// ZigzagMoveAI flips its vertical offset at least every ZIGZAG_CHANGE_TIME. AI_ZIGZAG ends
    /// after ZIGZAG_TIME_MAX and, in the meantime, alternates ZIGZAG_MOVE_TIME of weaving with
    /// ZIGZAG_ATTACK_TIME of attacking.
    /// </summary>
    private const float ZIGZAG_CHANGE_TIME = 2f;
    private const float ZIGZAG_TIME_MAX = 5f;
    private const float ZIGZAG_CHECK_TIME = 10f;
    private const float ZIGZAG_ATTACK_TIME = 0.8f;
    private const float ZIGZAG_MOVE_TIME = 2f;
    /// <summary>
    /// The scout modes roll for a speech bubble once every SCOUT_TALK_GAP_MIN to SCOUT_TALK_GAP_MAX
    /// seconds.
    /// </summary>
    private const float SCOUT_TALK_GAP_MIN = 5f;
    private const float SCOUT_TALK_GAP_MAX = 8f;
    /// <summary>
    /// Cooldown after a speech bubble. No new bubble appears until wordFreezeTime has counted back
    /// to exactly 0.
    /// </summary>
    private const float WORD_FREEZE_TIME = 3f;
    /// <summary>
    /// BASE_FREEZE_TIME and FREEZE_GAP set the stagger length in SetFreezeTime. The same 0.3 and
    /// 0.1 also serve as the low-HP ratio for calling aid and tinting, and as the step of the tint
    /// pulse in LateUpdate.
    /// </summary>
    private const float BASE_FREEZE_TIME = 0.3f;
    private const float FREEZE_GAP = 0.1f;
    /// <summary>
    /// Move and wait phase lengths: a move lasts BASE_MOVE_TIME plus up to MOVE_TIMEGAP, and a wait
    /// lasts BASE_WAIT_TIME plus up to WAIT_TIMEGAP. The scout modes divide or multiply these.
    /// </summary>
    private const float BASE_MOVE_TIME = 2f;
    private const float MOVE_TIMEGAP = 1.6f;
    private const float BASE_WAIT_TIME = 0.4f;
    private const float WAIT_TIMEGAP = 1.6f;
    /// <summary>
    /// Monitor wakes an idle enemy when an opponent is within PROBE_X horizontally and PROBE_Y
    /// vertically. The bow trooper uses the wider BOW_PROBE_X, on x alone.
    /// </summary>
    private const float PROBE_X = 240f;
    private const float PROBE_Y = 90f;
    private const float BOW_PROBE_X = 450f;
    /// <summary>
    /// Each pair is the random range of seconds that the half-sleep, hold-around or training mode
    /// lasts before SetRandomAIPattern picks another idle mode.
    /// </summary>
    private const float SLEEPHALF_GAP_MIN = 6f;
    private const float SLEEPHALF_GAP_MAX = 10f;
    private const float HOLDAROUND_GAP_MIN = 5f;
    private const float HOLDAROUND_GAP_MAX = 8f;
    private const float TRAINING_GAP_MIN = 5f;
    private const float TRAINING_GAP_MAX = 8f;
    /// <summary>
    /// Seconds between training poses.
    /// </summary>
    private const float TRAINING_GAP = 1f;
    /// <summary>
    /// AI_RAGE sets aiActionMax to RAGE_ATTACK_EA and acts every RAGE_GAP seconds. See the exit
    /// check in Update for the resulting attack count.
    /// </summary>
    private const int RAGE_ATTACK_EA = 3;
    private const float RAGE_GAP = 0.7f;
    /// <summary>
    /// Seconds between the turn-around chances in AI_HOLDAROUND. LOCATION_CHANGE_GAP_MIN is also
    /// the stay length below which the speech roll comes after 1 second.
    /// </summary>
    private const float LOCATION_CHANGE_GAP_MIN = 3f;
    private const float LOCATION_CHANGE_GAP_MAX = 6f;
    /// <summary>
    /// Haste starts at HAIST_TIME_MAX and multiplies movement by up to HAIST_SPEED_MAX. See the
    /// haste block in MoveAI for how it decays.
    /// </summary>
    private const float HAIST_SPEED_MAX = 2f;
    private const float HAIST_TIME_MAX = 1.5f;

    private BattleControl       btlCtrl;
    /// <summary>
    /// Current target, chosen by SetAI or DetectSkill. It may be an opponent, an ally to heal, or
    /// this GameObject itself for self-cast skills, dashes and back-steps.
    /// </summary>
    private GameObject          detectGO;
    /// <summary>
    /// Child named Character. The height of its BoxCollider positions the damage-over-time numbers.
    /// </summary>
    private GameObject          aniGO;
    private CharData            charData;
    private CharacterAniController charAniCtrl;
    /// <summary>
    /// Per-character AI tuning from Xmls, picked in Start by charType. It supplies the five skill
    /// picks with their percent rates, plus runHpRate, runDetect and moveDetect.
    /// </summary>
    private XmlData.XmlAIPattern charAI;

    /// <summary>
    /// Only InitAI writes this. Nothing in this class reads it.
    /// </summary>
    public int                  order;
    public int groupID;                 // 이 몬스터가 속한 그룹 ID (스폰 시 지정)
    public Vector3 groupPos = Vector3.zero;    // 그룹 행동 기준 좌표

    public int groupInPosIdx;           // 그룹 스폰 시 만들어진 순번 (0 or 1 or 2 ...)
    public int groupSize;               // 그룹 스폰 몬스터 수
    public int groupPattern;            // 그룹 스폰 이동 패턴
    public int groupXIndex;             // 그룹 이동 명령에 따른 형태 순번
    public int groupYIndex;             // 그룹 이동 명령에 따른 형태 순번

    public int groupLeaderKey = -1;     // 그룹 인덱스에 맞는 몬스터 uniq key ( -1 or 1 or 2 ...)
    /// <summary>
    /// Resolved from groupLeaderKey by the horizontal and explorer scouts. While it is null the
    /// scout picks its own waypoints.
    /// </summary>
    public GameObject groupLeader;      // 그룹 리더

    /// <summary>
    /// Remaining haste seconds and the current multiplier. Waking with a shout and the bow
    /// trooper's retreat set them, and MoveAI, PositionMoveAI and ZigzagMoveAI consume them.
    /// </summary>
    public float haistTime;
    public float haistSpeed;


    /// <summary>
    /// Position sampled by the movement helpers, with posY measured on the ground line: transform y
    /// minus the current jump height.
    /// </summary>
    private float posX;
    private float posY;
    private float posZ;
    /// <summary>
    /// Last per-axis step sent to SetMoveLocation. It is normally -1, 0 or 1, is larger under
    /// haste, and shrinks each frame while the enemy is staggered in the air.
    /// </summary>
    private float locationX;
    private float locationY;
    /// <summary>
    /// Time.time at which the combat modes may next re-target and fire.
    /// </summary>
    private float actTime;
    /// <summary>
    /// Skill slot picked by the last SetAI, 0 for the base attack. RunSkill resets it to 0 when
    /// that slot's cooldown was ready, and the next SetAI replaces any leftover value.
    /// </summary>
    private int useSkillIdx;
    /// <summary>
    /// True while fleeing. runTimer is when the flee ends. runCheckTimer is the earliest time of
    /// the next flee roll.
    /// </summary>
    private bool isRun;
    private float runCheckTimer;
    private float runTimer;

    /// <summary>
    /// Current mode. Change it through SetAIPattern so that the mode's timers are seeded;
    /// SetAwakeAI is the only place that assigns AI_BASE directly.
    /// </summary>
    public int aiPattern = CodeDefine.AI_BASE;
    /// <summary>
    /// Shared by the idle and rage modes: patternTimer is when the mode ends or next acts,
    /// patternCounter counts its steps, aiActionMax caps them, and aiActionTimer is the time of the
    /// next step.
    /// </summary>
    public float patternTimer;
    public int patternCounter;
    public int aiActionMax = 4;
    public float aiActionTime;
    public float aiActionTimer;
    /// <summary>
    /// Time of the next speech roll. wordFreezeTime is the remaining speech cooldown and must be
    /// exactly 0 for a roll to create a bubble.
    /// </summary>
    public float wordTimer;
    public float wordFreezeTime;

    /// <summary>
    /// Step of the bow trooper sequence, 0 to 4. SetAIPattern leaves it unchanged, so the step
    /// reached earlier carries over when the mode is entered again.
    /// </summary>
    private int bowScequence;
    private float bowTimer;

    /// <summary>
    /// AI_CHARGE phase flag: true while moving, false while attacking. chargeTimer ends the current
    /// phase.
    /// </summary>
    private bool isChargeMove;
    private float chargeTimer;

    /// <summary>
    /// intervalTime is the remaining AI_INTERVAL time. intervalOffSet is the extra distance
    /// IntervalMoveAI keeps from the target, and intervalOffsetTimer spaces its changes.
    /// </summary>
    private float intervalTime;
    private float intervalCheckTimer;
    private float intervalOffSet;
    private float intervalOffsetTimer;

    /// <summary>
    /// isZigzagMove and zigzagActTimer run the move and attack phases, and zigzagTimer ends the
    /// mode. zigzagOffset is the vertical offset from the target that ZigzagMoveAI heads for, and
    /// its sign picks up or down.
    /// </summary>
    private bool isZigzagMove;
    private float zigzagCheckTimer;
    private float zigzagActTimer;
    private float zigzagChangeTimer;
    private float zigzagTimer;
    private float zigzagOffset;


    /// <summary>
    /// Destination for PositionMoveAI, shared by the charge, scout and bow trooper modes. Follower
    /// scouts read their leader's value to tell which way it is heading.
    /// </summary>
    private Vector3 posMovePos = Vector3.zero;

    /// <summary>
    /// Attack reach used to decide when to stop approaching and whether a skill can hit. SetRange
    /// overwrites rangeX only with a non-zero value, and rangeY stays at 20.
    /// </summary>
    private float rangeX = 100f;
    private float rangeY = 20f;
    /// <summary>
    /// Multiplier on the 0.6 or 1.0 second gaps between combat decisions, rolled once in Start.
    /// </summary>
    private float actDelayRate = 1f;
    /// <summary>
    /// Stagger seconds left. While this is positive, Update runs no AI mode and only fades or stops
    /// movement.
    /// </summary>
    private float freezeTime;

    /// <summary>
    /// Margin from each map edge. Fleeing, dashing, back-stepping and the interval and zigzag rolls
    /// all need the enemy to be more than this far inside both edges.
    /// </summary>
    private float runArea = 50f;

    /// <summary>
    /// movingTime and waitngTime count down the current move or wait phase. movingTimer and
    /// waitngTimer are the lengths each phase restarts with. MoveAI, ZigzagMoveAI and the scouts
    /// share these fields, so the cycle carries across modes.
    /// </summary>
    private float movingTime = BASE_MOVE_TIME;
    private float movingTimer;
    private float waitngTime;
    private float waitngTimer;

    private float buffGenTime;
    /// <summary>
    /// Damage-over-time total, summed until subHpNumCheckTimer reaches one second and then shown as
    /// a single number.
    /// </summary>
    private float subHpNum;
    private float subHpNumCheckTimer;

    /// <summary>
    /// Low-HP tint pulse state: hpAni runs between 0 and 1, stepping every 0.05 seconds, and
    /// isHpAniUp gives the direction.
    /// </summary>
    private bool isHpAniUp;
    private float hpAni;
    private float hpAniTimer;

    /// <summary>
    /// Set the first time HP falls to 30 percent, so the call-for-aid roll happens at most once
    /// while this stays true.
    /// </summary>
    public bool isCallAid;

    /// <summary>
    /// Caches components, picks the XML AI pattern by charType and charID, and rolls this enemy's
    /// own action delay and move and wait lengths.
    /// </summary>
    void Start()
    {
        if(btlCtrl == null)
            btlCtrl = GameObject.Find("BattleControl").GetComponent<BattleControl>();

        charData = GetComponent<CharData>();
        charAniCtrl = GetComponent<CharacterAniController>();
        aniGO = Utility.FindGameObject(gameObject, "Character");

        // Example: a hero rolling 0.2 gets actDelayRate 1.0, so base attacks come 0.6 seconds
        // apart; a monster with the same roll gets 1.2, so 0.72 seconds. waitngTime starts at 0,
        // so the first move phase runs before any wait.
        if (charData.charType == CodeDefine.CHARTYPE_ENEMYHERO)
        {
            charAI = Xmls.Instance.aiHero[charData.charID];
            actDelayRate = BASE_AI_TIME + Random.Range(0f, AI_MAX_TIMEGAP);

            movingTimer = BASE_MOVE_TIME + Random.Range(0f, MOVE_TIMEGAP);
            movingTime = movingTimer;
            waitngTimer = BASE_WAIT_TIME + Random.Range(0f, WAIT_TIMEGAP);
            waitngTime = 0f;
        }
        else if (charData.charType == CodeDefine.CHARTYPE_ENEMYBOT)
        {
            charAI = Xmls.Instance.aiBot[charData.charID];
            actDelayRate = (BASE_AI_TIME + Random.Range(0f, AI_MAX_TIMEGAP))*1.2f;


            movingTimer = BASE_MOVE_TIME + Random.Range(0f, MOVE_TIMEGAP);
            movingTime = movingTimer;
            waitngTimer = BASE_WAIT_TIME + Random.Range(0f, WAIT_TIMEGAP);
            waitngTime = 0f;


        }
        else
        {
            // Every charType other than enemy hero and enemy bot reads the monster table.
            charAI = Xmls.Instance.aiMonster[charData.charID];
            actDelayRate = (BASE_AI_TIME + Random.Range(0f, AI_MAX_TIMEGAP))*1.2f;

            movingTimer = BASE_MOVE_TIME + Random.Range(0f, MOVE_TIMEGAP);
            movingTime = movingTimer;
            waitngTimer = BASE_WAIT_TIME + Random.Range(0f, WAIT_TIMEGAP);
            waitngTime = 0f;

        }
    }
    
    // Update is called once per frame
    void Update()
    {
        // Re-finds BattleControl whenever the cached reference is null, as ChangeCharacter also
        // does.
        if(btlCtrl == null)
            btlCtrl = GameObject.Find("BattleControl").GetComponent<BattleControl>();

        // While paused, only the final else runs and zeroes movement, so none of the deltaTime
        // countdowns below advance.
        if (!btlCtrl.IsPause())
        {
            // AI modes run only when the enemy is not staggered and is standing on the ground.
            if (freezeTime <= 0)
            {
                if (charAniCtrl.GetHeight() == 0)
                {
                    // Returning here also skips the call-aid check, the buff ticking, the flee
                    // timer and the speech cooldown for this frame.
                    if (charAniCtrl.GetIsForceMoving())
                        return;

                    if (aiPattern == CodeDefine.AI_BASE)
                    {
                        // Between decisions MoveAI steers toward detectGO. When actTime passes,
                        // the enemy re-targets through SetAI, may start a flee or roll a mode
                        // change, and then fires or keeps moving.
                        if (Time.time > actTime)
                        {
                            SetAI();

                            // Flee and mode rolls only happen when the enemy is strictly more than
                            // runArea inside both map edges.
                            if (GetComponent<Transform>().position.x > btlCtrl.GetMapLimitStartW() + runArea)
                            {
                                if (GetComponent<Transform>().position.x < btlCtrl.GetMapLimitEndW() - runArea)
                                {
                                    // Example: with runHpRate 0.3 and hp 80 of 100, 0.3 < 0.8, so
                                    // the healthy branch runs, and it flees only when runDetect is
                                    // positive and the target is within runDetect on x. At 25 of
                                    // 100, the else-if below flees regardless of distance. A
                                    // runDetect of 0 or less never starts a healthy flee.
                                    if (charAI.runHpRate < GetComponent<CharData>().hp / GetComponent<CharData>().hpMax)
                                    {
                                        if (charAI.runDetect > 0)
                                        {
                                            if (GetComponent<EnemyAI>().GetLengthX(detectGO, gameObject) <= charAI.runDetect)
                                            {
                                                // Rolls at most once per RUN_CHECK_TIME_GAP.
                                                // Random.Range(0, 300) gives 0 to 299, so 200 of 300
                                                // values, two thirds, start a flee of RUN_TIME_MAX
                                                // seconds.
                                                if (isRun == false && Time.time > runCheckTimer)
                                                {
                                                    runCheckTimer = Time.time + RUN_CHECK_TIME_GAP;

                                                    if (Random.Range(0, 300) < 200)
                                                    {
                                                        isRun = true;
                                                        runTimer = Time.time + RUN_TIME_MAX; // 달리는 시간

                                                        // Remembers where the flee began. The AI_CHARGE that
                                                        // may follow the flee heads back to this point
                                                        // through PositionMoveAI.
                                                        posMovePos.x = transform.position.x;
                                                        posMovePos.y = transform.position.y;
                                                        posMovePos.z = transform.position.z;
                                                    }
                                                }
                                            }
                                        }

                                    }
                                    else if (isRun == false && Time.time > runCheckTimer)
                                    {
                                        runCheckTimer = Time.time + RUN_CHECK_TIME_GAP;

                                        if (Random.Range(0, 300) < 200)
                                        {
                                            isRun = true;
                                            runTimer = Time.time + RUN_TIME_MAX;

                                            posMovePos.x = transform.position.x;
                                            posMovePos.y = transform.position.y;
                                            posMovePos.z = transform.position.z;
                                        }
                                    }

                                    // Interval roll: once every INTERVAL_CHECK_TIME, 60 of 300
                                    // values (20 percent), and only below 80 percent HP. The
                                    // zigzag roll is the else branch, so it is checked only on
                                    // decisions where the interval check is not due.
                                    if (Time.time > intervalCheckTimer)
                                    {
                                        intervalCheckTimer = Time.time + INTERVAL_CHECK_TIME;

                                        if (Random.Range(0, 300) < 60)
                                        {
                                            if (GetComponent<CharData>().hp / GetComponent<CharData>().hpMax < 0.8f)
                                            {
                                                SetAIPattern(CodeDefine.AI_INTERVAL); // 치고 빠지는 공격
                                            }
                                        }
                                    }
                                    else if (Time.time > zigzagCheckTimer)
                                    {
                                        zigzagCheckTimer = Time.time + ZIGZAG_CHECK_TIME;

                                        if (Random.Range(0, 300) < 60)
                                        {
                                            SetAIPattern(CodeDefine.AI_ZIGZAG);
                                        }
                                    }
                                }
                            }

                            // Not fleeing: fire at the target. RunSkill leaves useSkillIdx
                            // non-zero only when the picked slot's cooldown was not ready, and
                            // that case waits 1.0 × actDelayRate; otherwise the next decision
                            // comes 0.6 × actDelayRate later.
                            if (!isRun)
                            {
                                if (detectGO != null)
                                {
                                    RunSkill();

                                    if (useSkillIdx == 0)
                                        actTime = Time.time + (0.6f * actDelayRate);
                                    else
                                        actTime = Time.time + (1f * actDelayRate);
                                }
                            }
                            else
                            {
                                // While fleeing, useSkillIdx is non-zero only when SetAI just
                                // picked a slotted skill, and that skill still fires. With none
                                // picked the enemy keeps moving away, and actTime is not pushed
                                // forward, so SetAI runs again on the next frame.
                                if (useSkillIdx != 0)
                                {
                                    if (detectGO != null)
                                    {
                                        RunSkill();

                                        if (useSkillIdx == 0)
                                            actTime = Time.time + (0.6f * actDelayRate);
                                        else
                                            actTime = Time.time + (1f * actDelayRate);
                                    }
                                }
                                else
                                {
                                    MoveAI();
                                }
                            }

                        }
                        else
                        {
                            // Between decisions the enemy keeps closing in. If it is fleeing,
                            // MoveAI reverses the x step.
                            MoveAI();
                        }
                    }
                    else if (aiPattern == CodeDefine.AI_CHARGE)
                    {
                        // Move phase: head for posMovePos, and once chargeTimer passes switch to
                        // the attack phase for CHARGE_ATTACK_TIME.
                        if (isChargeMove)
                        {
                            PositionMoveAI(posMovePos);

                            if (Time.time > chargeTimer)
                            {
                                chargeTimer = Time.time + CHARGE_ATTACK_TIME;
                                isChargeMove = false;
                            }

                            // Within 20 units of posMovePos on both axes the charge is over and
                            // AI_BASE resumes.
                            if ((GetComponent<Transform>().position.x <= posMovePos.x + 20) && (GetComponent<Transform>().position.x >= posMovePos.x - 20))
                            {
                                if ((GetComponent<Transform>().position.y <= posMovePos.y + 20) && (GetComponent<Transform>().position.y >= posMovePos.y - 20))
                                {
                                    SetAIPattern(CodeDefine.AI_BASE);
                                }
                            }
                        }
                        else
                        {
                            // Attack phase. SetAIPattern enters it with chargeTimer 0, so the
                            // first frame may attack once and then starts a move phase right away.
                            if (Time.time > actTime)
                            {
                                locationX = 0;
                                locationY = 0;
                                charAniCtrl.SetMoveLocation(locationX, locationY);

                                SetAI();

                                if (detectGO != null)
                                {
                                    Vector3 tmpPosition = detectGO.GetComponent<Transform>().position;

                                    if (GetComponent<Transform>().position.x > tmpPosition.x)
                                    {
                                        charAniCtrl.SetHeadLocation(CodeDefine.LEFT);
                                    }
                                    else if (GetComponent<Transform>().position.x < tmpPosition.x)
                                    {
                                        charAniCtrl.SetHeadLocation(CodeDefine.RIGHT);
                                    }

                                    // Charge attacks use slot 0 with isSkill true, whereas the
                                    // base attack sent by RunSkill passes false.
                                    SetAction(btlCtrl.ReturnSkillAction(gameObject, 0, 0), btlCtrl.ReturnSkill(gameObject, 0, 0), true, 0);
                                    actTime = Time.time + (0.6f * actDelayRate);
                                }
                                else
                                {
                                    // With no target the enemy skips straight to moving.
                                    chargeTimer = Time.time + CHARGE_MOVE_TIME;
                                    isChargeMove = true;
                                }
                            }


                            // When the attack phase's chargeTimer runs out, another move phase of
                            // CHARGE_MOVE_TIME begins.
                            if (Time.time > chargeTimer)
                            {
                                chargeTimer = Time.time + CHARGE_MOVE_TIME;
                                isChargeMove = true;

                            }
                        }
                    }
                    else if (aiPattern == CodeDefine.AI_INTERVAL)
                    {
                        // At each decision the enemy stops and re-targets. Then 90 of 200 rolls
                        // (45 percent) use slot 0 directly, and the rest go through RunSkill with
                        // whatever SetAI picked.
                        if (Time.time > actTime)
                        {
                            locationX = 0;
                            locationY = 0;
                            charAniCtrl.SetMoveLocation(locationX, locationY);

                            SetAI();

                            if (detectGO != null)
                            {
                                if (Random.Range(0, 200) < 90)
                                {
                                    SetAction(btlCtrl.ReturnSkillAction(gameObject, 0, 0), btlCtrl.ReturnSkill(gameObject, 0, 0), true, 0);
                                    actTime = Time.time + (0.6f * actDelayRate);
                                }
                                else
                                {
                                    RunSkill();

                                    if (useSkillIdx == 0)
                                        actTime = Time.time + (0.6f * actDelayRate);
                                    else
                                        actTime = Time.time + (1f * actDelayRate);
                                }
                            }

                        }
                        else
                        {
                            // Between decisions IntervalMoveAI keeps the enemy hovering just
                            // outside its reach.
                            IntervalMoveAI();
                        }

                        // Counted only on frames where this mode actually runs, so staggered,
                        // airborne or force-moved frames do not shorten it.
                        if (intervalTime > 0)
                        {
                            intervalTime -= Time.deltaTime;
                            if (intervalTime <= 0)
                            {
                                intervalTime = 0;
                                SetAIPattern(CodeDefine.AI_BASE);
                            }
                        }
                    }
                    else if (aiPattern == CodeDefine.AI_ZIGZAG)
                    {
                        if (isZigzagMove)
                        {
                            // ZigzagMoveAI runs for ZIGZAG_MOVE_TIME, and then an attack phase of
                            // ZIGZAG_ATTACK_TIME begins.
                            ZigzagMoveAI();

                            if (Time.time > zigzagActTimer)
                            {
                                zigzagActTimer = Time.time + ZIGZAG_ATTACK_TIME;
                                isZigzagMove = false;
                            }
                        }
                        else
                        {
                            // Attack phase, using the same 45 percent split between slot 0 and
                            // RunSkill as AI_INTERVAL.
                            if (Time.time > actTime)
                            {
                                locationX = 0;
                                locationY = 0;
                                charAniCtrl.SetMoveLocation(locationX, locationY);

                                SetAI();

                                if (detectGO != null)
                                {
                                    if (Random.Range(0, 200) < 90)
                                    {
                                        SetAction(btlCtrl.ReturnSkillAction(gameObject, 0, 0), btlCtrl.ReturnSkill(gameObject, 0, 0), true, 0);
                                        actTime = Time.time + (0.6f * actDelayRate);
                                    }
                                    else
                                    {
                                        RunSkill();

                                        if (useSkillIdx == 0)
                                            actTime = Time.time + (0.6f * actDelayRate);
                                        else
                                            actTime = Time.time + (1f * actDelayRate);
                                    }
                                }
                                else
                                {
                                    // With no target the enemy goes straight back to weaving.
                                    zigzagActTimer = Time.time + ZIGZAG_MOVE_TIME;
                                    isZigzagMove = true;
                                }
                            }


                            // When the attack phase is over, the enemy resumes weaving.
                            if (Time.time > zigzagActTimer)
                            {
                                zigzagActTimer = Time.time + ZIGZAG_MOVE_TIME;
                                isZigzagMove = true;
                            }
                        }

                        // The whole pattern ends ZIGZAG_TIME_MAX after SetAIPattern set
                        // zigzagTimer, whichever phase is running.
                        if (Time.time > zigzagTimer)
                        {
                            SetAIPattern(CodeDefine.AI_BASE);
                        }
                    }
                    else if (aiPattern == CodeDefine.AI_SLEEP)
                    {
                        // Sleeps until Monitor sees an opponent. There is no timeout.
                        SetAction(CodeDefine.SLEEP, null, false, 0);
                        Monitor();
                    }
                    else if (aiPattern == CodeDefine.AI_SLEEPHALF)
                    {
                        // Like AI_SLEEP, but after SLEEPHALF_GAP_MIN to SLEEPHALF_GAP_MAX seconds
                        // another idle mode is drawn through SetRandomAIPattern.
                        SetAction(CodeDefine.SLEEP, null, false, 0);
                        Monitor();

                        if (Time.time > patternTimer)
                        {
                            SetRandomAIPattern();
                        }


                    }
                    else if (aiPattern == CodeDefine.AI_LOOKAROUND)
                    {
                        // Stands, watches, and turns from side to side.
                        SetAction(CodeDefine.STAND, null, false, 0);
                        Monitor();

                        if (Time.time > patternTimer)
                        {
                            // SetAIPattern leaves patternTimer at 0, so the first turn is
                            // immediate and the rest come one per second. Each turn negates
                            // localScale.x and shows a question mark, aiActionMax times (3 to 5).
                            if (patternCounter < aiActionMax)
                            {
                                Vector3 tmp2 = transform.localScale;
                                tmp2.x *= -1;
                                transform.localScale = tmp2;

                                btlCtrl.CreateQuestion(gameObject);
                                patternTimer = Time.time + 1f;
                                patternCounter++;
                            }
                            else
                            {
                                // Random.Range(0, 199) gives 0 to 198, so 100 of 199 rolls go to
                                // AI_SLEEPHALF and the rest to AI_HOLDAROUND.
                                if (Random.Range(0, 199) < 100)
                                {
                                    SetAIPattern(CodeDefine.AI_SLEEPHALF);
                                }
                                else
                                {
                                    SetAIPattern(CodeDefine.AI_HOLDAROUND);
                                }
                            }
                        }
                    }
                    else if (aiPattern == CodeDefine.AI_HOLDAROUND)
                    {
                        // Stands in place, now and then turning and speaking, until patternTimer
                        // ends the stay.
                        SetAction(CodeDefine.STAND, null, false, 0);
                        Monitor();

                        // Up to aiActionMax times (0 to 2), every 3 to 6 seconds, 30 of 299 rolls
                        // (about 10 percent) turn around.
                        if (Time.time > aiActionTimer && patternCounter < aiActionMax)
                        {
                            if (Random.Range(0, 299) < 30)
                            {
                                Vector3 tmpScale = transform.localScale;
                                tmpScale.x *= -1;
                                transform.localScale = tmpScale;
                            }

                            aiActionTimer = Time.time + Random.Range(LOCATION_CHANGE_GAP_MIN, LOCATION_CHANGE_GAP_MAX);
                            patternCounter++;
                        }

                        
                        // One speech roll per stay: after it fires, wordTimer is pushed far into
                        // the future. 200 of 299 rolls, about two thirds, speak, but only once the
                        // speech cooldown has reached 0.
                        if (Time.time > wordTimer)
                        {
                            wordTimer = Time.time + 100000000f;

                            if ((wordFreezeTime == 0) && (Random.Range(0, 299) < 200))
                            {
                                btlCtrl.CreateCharWordBox(gameObject, CodeDefine.WORDBOX_TALK);
                                wordFreezeTime = WORD_FREEZE_TIME;
                            }
                        }

                        // Example: an aiActionTime of 6 ends the stay 6 seconds after entry, with
                        // the speech roll at 3 seconds.
                        if (Time.time > patternTimer)
                        {
                            SetRandomAIPattern();
                        }
                    }
                    else if (aiPattern == CodeDefine.AI_TRAINING)
                    {
                        // Alternates standing and swinging in place.
                        Monitor();

                        // Acts once per TRAINING_GAP: even counts stand and odd counts swing. The
                        // first step comes at once because SetAIPattern sets aiActionTimer to the
                        // entry time.
                        if (Time.time > aiActionTimer)
                        {
                            if (patternCounter % 2 == 0)
                            {
                                SetAction(CodeDefine.STAND, null, false, 0);
                            }
                            else
                            {
                                // No swing starts in the last 2 seconds before patternTimer ends
                                // the mode.
                                if(Time.time < patternTimer - 2f)
                                    SetAction(CodeDefine.ATTACK, null, false, 0);
                            }

                            if (Random.Range(0, 299) < 30)
                            {
                                Vector3 tmpScale = transform.localScale;
                                tmpScale.x *= -1;
                                transform.localScale = tmpScale;
                            }

                            aiActionTimer = Time.time + TRAINING_GAP;
                            patternCounter++;
                        }


                        if (Time.time > wordTimer)
                        {
                            wordTimer = Time.time + 100000000f;

                            if ((wordFreezeTime == 0) && (Random.Range(0, 299) < 200))
                            {
                                btlCtrl.CreateCharWordBox(gameObject, CodeDefine.WORDBOX_TALK);
                                wordFreezeTime = WORD_FREEZE_TIME;
                            }
                        }

                        if (Time.time > patternTimer)
                        {
                            SetRandomAIPattern();
                        }
                    }
                    else if (aiPattern == CodeDefine.AI_RAGE)
                    {
                        // Super armor is refreshed to 1 second every frame, and LateUpdate counts
                        // it down. freezeTime is zeroed on each raging frame.
                        GetComponent<CharData>().superArmorTime = 1f;
                        freezeTime = 0;

                        // Acts every RAGE_GAP: even counts stand and odd counts fire slot 0.
                        if (Time.time > aiActionTimer)
                        {
                            if ((patternCounter % 2) == 0)
                            {
                                SetAction(CodeDefine.STAND, null, false, 0);
                            }
                            else
                            {
                                SetAction(btlCtrl.ReturnSkillAction(gameObject, 0, 0), btlCtrl.ReturnSkill(gameObject, 0, 0), false, 0);
                            }

                            aiActionTimer = Time.time + RAGE_GAP;
                            patternCounter++;
                        }

                        // With aiActionMax 3 the mode ends when patternCounter reaches 7. It
                        // stands at counts 0, 2, 4 and 6 and attacks at 1, 3 and 5, so three
                        // attacks, ending about 4.2 seconds after entry.
                        if (patternCounter > (aiActionMax * 2))
                        {
                            SetAIPattern(CodeDefine.AI_BASE);
                            // Super armor is cleared on exit.
                            GetComponent<CharData>().superArmorTime = 0;
                        }

                    }
                    else if (aiPattern == CodeDefine.AI_SCOUT_VERTICAL)
                    {
                        // Patrols up and down between the top and bottom lane limits near
                        // groupPos.x, speaking now and then.
                        Monitor();

                        if (movingTime > 0)
                        {
                            SetAction(CodeDefine.MOVE, null, false, 0);
                            PositionMoveAI(posMovePos);

                            // Reaching the x waypoint, within 20 units, picks a new x within 120
                            // of groupPos.x.
                            if ((GetComponent<Transform>().position.x <= posMovePos.x + 20) && (GetComponent<Transform>().position.x >= posMovePos.x - 20))
                            {
                                posMovePos.x = groupPos.x + Random.Range(-120f, 120f);
                            }

                            // Reaching the y waypoint picks the opposite lane edge. Below
                            // GetPlayHeroBasePosY it aims 5 units inside the top limit, otherwise
                            // 5 inside the bottom limit.
                            if ((GetComponent<Transform>().position.y <= posMovePos.y + 20) && (GetComponent<Transform>().position.y >= posMovePos.y - 20))
                            {
                                if (transform.position.y < btlCtrl.GetPlayHeroBasePosY())
                                {
                                    posMovePos.y = btlCtrl.GetPlayHeroBasePosY() + btlCtrl.GetScreenOffsetUp() - 5;
                                }
                                else
                                {
                                    posMovePos.y = btlCtrl.GetPlayHeroBasePosY() - btlCtrl.GetScreenOffsetDown() + 5;
                                }
                            }

                            // When the move phase runs out, the enemy waits waitngTimer seconds
                            // (rolled in SetAIPattern) and then moves again for movingTimer.
                            movingTime -= Time.deltaTime;
                            if (movingTime < 0)
                            {
                                movingTime = 0;
                                waitngTime = waitngTimer;
                            }
                        }
                        else
                        {
                            // Wait phase: stands still until waitngTime runs out.
                            SetAction(CodeDefine.STAND, null, false, 0);
                            locationX = 0;
                            locationY = 0;
                            charAniCtrl.SetMoveLocation(locationX, locationY);

                            if (waitngTime > 0)
                            {
                                waitngTime -= Time.deltaTime;
                                if (waitngTime < 0)
                                {
                                    waitngTime = 0;
                                    movingTime = movingTimer;
                                }
                            }
                        }


                        // Unlike the hold-around and training modes, the scouts re-roll speech
                        // every SCOUT_TALK_GAP_MIN to SCOUT_TALK_GAP_MAX seconds.
                        if (Time.time > wordTimer)
                        {
                            wordTimer = Time.time + Random.Range(SCOUT_TALK_GAP_MIN, SCOUT_TALK_GAP_MAX);

                            if ((wordFreezeTime == 0) && (Random.Range(0, 299) < 200))
                            {
                                btlCtrl.CreateCharWordBox(gameObject, CodeDefine.WORDBOX_TALK);
                                wordFreezeTime = WORD_FREEZE_TIME;
                            }
                        }
                    }
                    else if (aiPattern == CodeDefine.AI_SCOUT_NORMAL)
                    {
                        // Wanders around groupPos in short legs with long pauses.
                        Monitor();

                        if (movingTime > 0)
                        {
                            SetAction(CodeDefine.MOVE, null, false, 0);
                            PositionMoveAI(posMovePos);

                            // Uses tighter arrival windows (10 on x, 5 on y) than the vertical
                            // scout. New waypoints stay within 120 horizontally and 50 vertically
                            // of groupPos.
                            if ((GetComponent<Transform>().position.x <= posMovePos.x + 10) && (GetComponent<Transform>().position.x >= posMovePos.x - 10))
                            {
                                posMovePos.x = groupPos.x + Random.Range(-120f, 120f);
                            }

                            if ((GetComponent<Transform>().position.y <= posMovePos.y + 5) && (GetComponent<Transform>().position.y >= posMovePos.y - 5))
                            {
                                posMovePos.y = groupPos.y + Random.Range(-50f, 50f);
                            }

                            movingTime -= Time.deltaTime;
                            if (movingTime < 0)
                            {
                                movingTime = 0;
                                // Each wait is freshly rolled as (0.4 to 2.0) × 6, so 2.4 to 12
                                // seconds, and a new waypoint is picked for the next leg.
                                waitngTime = (BASE_WAIT_TIME + Random.Range(0f, WAIT_TIMEGAP)) * 6f;

                                posMovePos.x = groupPos.x + Random.Range(-120f, 120f);
                                posMovePos.y = groupPos.y + Random.Range(-50f, 50f);
                            }
                        }
                        else
                        {
                            SetAction(CodeDefine.STAND, null, false, 0);
                            locationX = 0;
                            locationY = 0;
                            charAniCtrl.SetMoveLocation(locationX, locationY);

                            if (waitngTime > 0)
                            {
                                waitngTime -= Time.deltaTime;
                                if (waitngTime < 0)
                                {
                                    waitngTime = 0;
                                    // The next leg lasts (2 to 3.6) / 3, about 0.67 to 1.2
                                    // seconds.
                                    movingTime = (BASE_MOVE_TIME + Random.Range(0f, MOVE_TIMEGAP)) / 3f;
                                }
                            }
                        }


                        if (Time.time > wordTimer)
                        {
                            wordTimer = Time.time + Random.Range(SCOUT_TALK_GAP_MIN, SCOUT_TALK_GAP_MAX);

                            if ((wordFreezeTime == 0) && (Random.Range(0, 299) < 200))
                            {
                                btlCtrl.CreateCharWordBox(gameObject, CodeDefine.WORDBOX_TALK);
                                wordFreezeTime = WORD_FREEZE_TIME;
                            }
                        }
                    }
                    else if (aiPattern == CodeDefine.AI_SCOUT_HORIZONTAL)
                    {
                        // Crosses the map from one inset edge to the other, or trails a group
                        // leader when groupLeaderKey names one.
                        Monitor();

                        if (movingTime > 0)
                        {
                            SetAction(CodeDefine.MOVE, null, false, 0);
                            PositionMoveAI(posMovePos);

                            // Re-resolves the leader every frame from groupLeaderKey, so
                            // groupLeader follows whichever monster currently holds that key.
                            if (groupLeaderKey != -1)
                            {
                                ArrayList tmpCharacters;
                                tmpCharacters = btlCtrl.GetArrCharacters();

                                for (int i = 0; i < tmpCharacters.Count; i++)
                                {
                                    // Only the monster whose key matches groupLeaderKey is checked.
                                    // If it names this enemy as its own leader, this enemy drops its
                                    // leader so the two never follow each other. Otherwise that
                                    // monster becomes the leader.
                                    if ((tmpCharacters[i] as GameObject).GetComponent<CharData>().charType == CodeDefine.CHARTYPE_MONSTER && (tmpCharacters[i] as GameObject).GetComponent<CharData>().keyID == groupLeaderKey)
                                    {
                                        if ((tmpCharacters[i] as GameObject).GetComponent<EnemyAI>().groupLeaderKey == charData.keyID)
                                        {
                                            groupLeaderKey = -1;
                                            groupLeader = null;
                                            break;
                                        }
                                        else
                                        {
                                            groupLeader = (tmpCharacters[i] as GameObject);
                                            break;
                                        }
                                    }
                                }
                            }

                            // Without a leader: on reaching the x waypoint, head for the inset
                            // edge of the half the enemy is not in, 100 units in from the map
                            // limit. The y target wanders within 50 of groupPos.y.
                            if (groupLeader == null)
                            {
                                if ((GetComponent<Transform>().position.x <= posMovePos.x + 20) && (GetComponent<Transform>().position.x >= posMovePos.x - 20))
                                {
                                    if (transform.position.x < btlCtrl.GetMapLimitCenter())
                                    {
                                        posMovePos.x = btlCtrl.GetMapLimitEndW() - ZIGZAG_MAX_OFFSET_H;
                                    }
                                    else
                                    {
                                        posMovePos.x = btlCtrl.GetMapLimitStartW() + ZIGZAG_MAX_OFFSET_H;
                                    }
                                }

                                if ((GetComponent<Transform>().position.y <= posMovePos.y + 5) && (GetComponent<Transform>().position.y >= posMovePos.y - 5))
                                {
                                    posMovePos.y = groupPos.y + Random.Range(-50f, 50f);
                                }
                            }
                            else
                            {
                                // Follower: aim 50 units behind the leader, on the side away from
                                // the leader's own waypoint. Example: a leader at 400 with a
                                // waypoint left of the map centre gives a target of 450.
                                posMovePos.x = groupLeader.transform.position.x;
                                if (groupLeader.GetComponent<EnemyAI>().posMovePos.x < btlCtrl.GetMapLimitCenter())
                                {
                                    posMovePos.x = groupLeader.transform.position.x + 50;
                                }
                                else
                                {
                                    posMovePos.x = groupLeader.transform.position.x - 50;
                                }

                                // Within 20 units of that spot the follower stops and starts its
                                // wait phase at once, with a new y target.
                                if ((GetComponent<Transform>().position.x <= posMovePos.x + 20) 
                                    && (GetComponent<Transform>().position.x >= posMovePos.x - 20))
                                {
                                    movingTime = 0;
                                    waitngTime = waitngTimer;

                                    posMovePos.y = groupPos.y + Random.Range(-50f, 50f);
                                }

                                if ((GetComponent<Transform>().position.y <= posMovePos.y + 5) && (GetComponent<Transform>().position.y >= posMovePos.y - 5))
                                {
                                    posMovePos.y = groupPos.y + Random.Range(-50f, 50f);
                                }
                            }
                            // The move timer also ends the leg if the spot is never reached.
                            movingTime -= Time.deltaTime;
                            if (movingTime < 0)
                            {
                                movingTime = 0;
                                waitngTime = waitngTimer;

                                posMovePos.y = groupPos.y + Random.Range(-50f, 50f);
                            }
                        }
                        else
                        {
                            SetAction(CodeDefine.STAND, null, false, 0);
                            locationX = 0;
                            locationY = 0;
                            charAniCtrl.SetMoveLocation(locationX, locationY);

                            if (waitngTime > 0)
                            {
                                waitngTime -= Time.deltaTime;
                                if (waitngTime < 0)
                                {
                                    waitngTime = 0;
                                    movingTime = movingTimer;
                                }
                            }
                        }

                        if (Time.time > wordTimer)
                        {
                            wordTimer = Time.time + Random.Range(SCOUT_TALK_GAP_MIN, SCOUT_TALK_GAP_MAX);

                            if ((wordFreezeTime == 0) && (Random.Range(0, 299) < 200))
                            {
                                btlCtrl.CreateCharWordBox(gameObject, CodeDefine.WORDBOX_TALK);
                                wordFreezeTime = WORD_FREEZE_TIME;
                            }
                        }
                    }
                    else if (aiPattern == CodeDefine.AI_SCOUT_EXPLOROR)
                    {
                        // Roams to random points across the whole inset map, or trails a leader
                        // just as the horizontal scout does.
                        Monitor();

                        if (movingTime > 0)
                        {
                            SetAction(CodeDefine.MOVE, null, false, 0);
                            PositionMoveAI(posMovePos);

                            // Uses the same per-frame leader lookup and mutual-leader break as the
                            // horizontal scout.
                            if (groupLeaderKey != -1)
                            {
                                ArrayList tmpCharacters;
                                tmpCharacters = btlCtrl.GetArrCharacters();

                                for (int i = 0; i < tmpCharacters.Count; i++)
                                {
                                    if ((tmpCharacters[i] as GameObject).GetComponent<CharData>().charType == CodeDefine.CHARTYPE_MONSTER && (tmpCharacters[i] as GameObject).GetComponent<CharData>().keyID == groupLeaderKey)
                                    {
                                        if ((tmpCharacters[i] as GameObject).GetComponent<EnemyAI>().groupLeaderKey == charData.keyID)
                                        {
                                            groupLeaderKey = -1;
                                            groupLeader = null;
                                            break;
                                        }
                                        else
                                        {
                                            groupLeader = (tmpCharacters[i] as GameObject);
                                            break;
                                        }
                                    }
                                }
                            }

                            // Without a leader, a new random waypoint anywhere inside the inset
                            // map limits and lanes is picked only after arriving within 20 on x
                            // and 5 on y.
                            if (groupLeader == null)
                            {
                                if ((GetComponent<Transform>().position.x <= posMovePos.x + 20) && (GetComponent<Transform>().position.x >= posMovePos.x - 20))
                                {
                                    if ((GetComponent<Transform>().position.y <= posMovePos.y + 5) && (GetComponent<Transform>().position.y >= posMovePos.y - 5))
                                    {
                                        posMovePos.x = Random.Range(btlCtrl.GetMapLimitStartW()+ ZIGZAG_MAX_OFFSET_H, btlCtrl.GetMapLimitEndW()- ZIGZAG_MAX_OFFSET_H);
                                        posMovePos.y = btlCtrl.GetPlayHeroBasePosY() + Random.Range(btlCtrl.GetScreenOffsetDown() + 5, btlCtrl.GetScreenOffsetUp() -5);
                                    }
                                }
                            }
                            else
                            {
                                // Following works as in the horizontal scout, aiming 50 units
                                // behind the leader.
                                posMovePos.x = groupLeader.transform.position.x;
                                if (groupLeader.GetComponent<EnemyAI>().posMovePos.x < btlCtrl.GetMapLimitCenter())
                                {
                                    posMovePos.x = groupLeader.transform.position.x + 50;
                                }
                                else
                                {

                                    posMovePos.x = groupLeader.transform.position.x - 50;
                                }

                                if ((GetComponent<Transform>().position.x <= posMovePos.x + 20)
                                    && (GetComponent<Transform>().position.x >= posMovePos.x - 20))
                                {
                                    movingTime = 0;
                                    waitngTime = waitngTimer;

                                    posMovePos.y = groupPos.y + Random.Range(-50f, 50f);
                                }

                                if ((GetComponent<Transform>().position.y <= posMovePos.y + 5) && (GetComponent<Transform>().position.y >= posMovePos.y - 5))
                                {
                                    posMovePos.y = groupPos.y + Random.Range(-50f, 50f);
                                }
                            }
                            movingTime -= Time.deltaTime;
                            if (movingTime < 0)
                            {
                                movingTime = 0;
                                waitngTime = waitngTimer;

                                posMovePos.y = groupPos.y + Random.Range(-50f, 50f);
                            }
                        }
                        else
                        {
                            SetAction(CodeDefine.STAND, null, false, 0);
                            locationX = 0;
                            locationY = 0;
                            charAniCtrl.SetMoveLocation(locationX, locationY);

                            if (waitngTime > 0)
                            {
                                waitngTime -= Time.deltaTime;
                                if (waitngTime < 0)
                                {
                                    waitngTime = 0;
                                    movingTime = movingTimer;
                                }
                            }
                        }


                        if (Time.time > wordTimer)
                        {
                            wordTimer = Time.time + Random.Range(SCOUT_TALK_GAP_MIN, SCOUT_TALK_GAP_MAX);

                            if ((wordFreezeTime == 0) && (Random.Range(0, 299) < 200))
                            {
                                btlCtrl.CreateCharWordBox(gameObject, CodeDefine.WORDBOX_TALK);
                                wordFreezeTime = WORD_FREEZE_TIME;
                            }
                        }

                    } else if (aiPattern == CodeDefine.AI_BOWTROOPER)
                    {
                        // Step 0: stand and scan.
                        if (bowScequence == 0)
                        {
                            SetAction(CodeDefine.STAND, null, false, 0);

                            ArrayList tmpCharacters;
                            tmpCharacters = btlCtrl.GetArrCharacters();

                            // Any opponent within BOW_PROBE_X on x, with y ignored, starts the
                            // retreat. The waypoint is 150 units toward negative x at the same
                            // height, whichever side the opponent is on, and haste is full.
                            for (int i = 0; i < tmpCharacters.Count; i++)
                            {
                                if (GetComponent<CharData>().team != (tmpCharacters[i] as GameObject).GetComponent<CharData>().team)
                                {
                                    if (Mathf.Abs(transform.position.x - (tmpCharacters[i] as GameObject).transform.position.x) < BOW_PROBE_X)
                                    {
                                        bowScequence = 1;

                                        posMovePos.x = transform.position.x - 150;
                                        posMovePos.y = transform.position.y;

                                        haistTime = HAIST_TIME_MAX;
                                        haistSpeed = HAIST_SPEED_MAX;
                                    }
                                }
                            }
                        }
                        else if (bowScequence == 1)
                        {
                            // Step 1: walk to the retreat point under haste.
                            SetAction(CodeDefine.MOVE, null, false, 0);
                            PositionMoveAI(posMovePos);

                            // Arriving within 20 on x starts a hold of BOW_DELAY_TIME_MAX.
                            if ((GetComponent<Transform>().position.x <= posMovePos.x + 20) && (GetComponent<Transform>().position.x >= posMovePos.x - 20))
                            {
                                bowScequence = 2;
                                bowTimer = Time.time + BOW_DELAY_TIME_MAX;
                            }
                        }
                        else if (bowScequence == 2)
                        {
                            // Step 2: stand still until bowTimer passes.
                            SetAction(CodeDefine.STAND, null, false, 0);
                            locationX = 0;
                            locationY = 0;
                            charAniCtrl.SetMoveLocation(locationX, locationY);

                            if (Time.time > bowTimer)
                                bowScequence = 3;
                        }
                        else if (bowScequence == 3)
                        {
                            // Step 3: fire slot 0 once aiActionTimer allows, then go to step 4.
                            if (Time.time > aiActionTimer)
                            {
                                SetAction(btlCtrl.ReturnSkillAction(gameObject, 0, 0), btlCtrl.ReturnSkill(gameObject, 0, 0), false, 0);

                                aiActionTimer = Time.time + BOW_DELAY_TIME_MAX;
                                bowScequence = 4;
                            }
                        }
                        else if (bowScequence == 4)
                        {
                            // Step 4: return to AI_BASE on the next frame.
                            SetAIPattern(CodeDefine.AI_BASE);
                        }
                    }
                }
            }
            else
            {
                // Staggered in the air, the step shrinks fivefold each frame (1, 0.2, 0.04), so
                // drift fades. On the ground, movement stops.
                if (charAniCtrl.GetHeight() != 0)
                {
                    locationX /= 5;
                    locationY /= 5;
                }
                else
                {
                    locationX = 0;
                    locationY = 0;
                }
                charAniCtrl.SetMoveLocation(locationX, locationY);

                
                
                // Clamped to 0 so that the freezeTime <= 0 test lets the AI resume on the next
                // frame.
                freezeTime -= Time.deltaTime;

                if(freezeTime < 0f)
                {
                    freezeTime = 0f;
                }
            }

            // Runs in every mode, even while staggered. The first time HP falls to 30 percent
            // (BASE_FREEZE_TIME used as a ratio) while alive, isCallAid is set and 60 of 300 rolls
            // (20 percent) ask BattleControl for aid.
            if(!isCallAid && charData.hp > 0 && charData.hp / charData.hpMax <= BASE_FREEZE_TIME)
            {
                isCallAid = true;
                if (Random.Range(0, 300) < 60)
                {
                    btlCtrl.SetCallAidMonster(gameObject);
                }
            }

            if (charData.buff.Count > 0)
            {
                // Walks the list backward so that RemoveAt(i) never shifts an entry not yet
                // visited.
                for (int i = charData.buff.Count - 1; i >= 0; i--)
                {
                    (charData.buff[i] as BuffData).duration -= Time.deltaTime;

                    // An expired buff undoes its effect flag, destroys its effect object and is
                    // removed.
                    if ((charData.buff[i] as BuffData).duration <= 0)
                    {
                        // Bind and spirit arrow share the bind flag. Stun, ice, star voice and
                        // icicle share the stun flag. Windstep and swamp share the speed buff, and
                        // muscle-up drives super armor. An expiring buff clears the shared flag,
                        // and any same-flag buff still active sets it again when visited.
                        if (((charData.buff[i] as BuffData).buffID == CodeDefine.BUFF_BIND) || ((charData.buff[i] as BuffData).buffID == CodeDefine.BUFF_SPIRITARROW))
                        {
                            charAniCtrl.SetIsBind(false);
                        }
                        else if ((charData.buff[i] as BuffData).buffID == CodeDefine.BUFF_SILENCE)
                        {
                            charAniCtrl.SetIsSilence(false);
                        }
                        else if (((charData.buff[i] as BuffData).buffID == CodeDefine.BUFF_STUN)
                            || ((charData.buff[i] as BuffData).buffID == CodeDefine.BUFF_ICE)
                            || ((charData.buff[i] as BuffData).buffID == CodeDefine.BUFF_STARVOICE)
                            || ((charData.buff[i] as BuffData).buffID == CodeDefine.BUFF_ICICLE))
                        {
                            charAniCtrl.SetIsStun(false);
                        }
                        else if (((charData.buff[i] as BuffData).buffID == CodeDefine.BUFF_WINDSTEP)
                            || ((charData.buff[i] as BuffData).buffID == CodeDefine.BUFF_SWAMP))
                        {
                            charAniCtrl.SetSpeedBuff(0);
                        }
                        else if((charData.buff[i] as BuffData).buffID == CodeDefine.BUFF_MUSCLEUP)
                        {
                            charData.superArmorTime = 0f;
                        }

                        Destroy((charData.buff[i] as BuffData).targetAni);
                        charData.buff.RemoveAt(i);
                    }
                    else
                    {
                        // Active buffs reassert their flag or apply their per-second effect on
                        // every frame.
                        if (((charData.buff[i] as BuffData).buffID == CodeDefine.BUFF_BIND) || ((charData.buff[i] as BuffData).buffID == CodeDefine.BUFF_SPIRITARROW))
                        {
                            charAniCtrl.SetIsBind(true);
                        }
                        else if ((charData.buff[i] as BuffData).buffID == CodeDefine.BUFF_SILENCE)
                        {
                            charAniCtrl.SetIsSilence(true);
                        }
                        else if ((charData.buff[i] as BuffData).buffID == CodeDefine.BUFF_STUN)
                        {
                            charAniCtrl.SetIsStun(true);
                        }
                        else if (((charData.buff[i] as BuffData).buffID == CodeDefine.BUFF_ICE)
                            || ((charData.buff[i] as BuffData).buffID == CodeDefine.BUFF_STARVOICE)
                            || ((charData.buff[i] as BuffData).buffID == CodeDefine.BUFF_ICICLE))
                        {
                            charAniCtrl.SetIsStun(true);
                        }
                        else if ((charData.buff[i] as BuffData).buffID == CodeDefine.BUFF_WINDSTEP)
                        {
                            // Windstep sets the speed buff to +40, and swamp below sets it to −60.
                            charAniCtrl.SetSpeedBuff(40);
                        }
                        else if (((charData.buff[i] as BuffData).buffID == CodeDefine.BUFF_BLOODY)
                            || ((charData.buff[i] as BuffData).buffID == CodeDefine.BUFF_ENVYFLAME)
                            || ((charData.buff[i] as BuffData).buffID == CodeDefine.BUFF_FLAMEBLOW)
                            || ((charData.buff[i] as BuffData).buffID == CodeDefine.BUFF_BEASTCRY)
                            || ((charData.buff[i] as BuffData).buffID == CodeDefine.BUFF_FLAMEARROW)
                            || ((charData.buff[i] as BuffData).buffID == CodeDefine.BUFF_PLANTEDBOMB)
                            || ((charData.buff[i] as BuffData).buffID == CodeDefine.BUFF_RQ78)
                            || ((charData.buff[i] as BuffData).buffID == CodeDefine.BUFF_FLAMEBOSSRUSH)
                            || ((charData.buff[i] as BuffData).buffID == CodeDefine.BUFF_HELLFIREBOSS))
                        {
                            // Damage over time removes val percent of hpMax per second. Example:
                            // hpMax 1000 and val 5 remove 50 HP per second, about 0.83 per frame
                            // at 60 fps.
                            float tmpVal = (((charData.hpMax * (charData.buff[i] as BuffData).val) / 100) * Time.deltaTime);
                            AddHP(-tmpVal);

                          
                            // Ticks from all damage buffs add into one total, shown as a single
                            // int-truncated number. subHpNumCheckTimer gains deltaTime once per
                            // damage buff, so with two active buffs it reaches 1 in half a second.
                            subHpNum += tmpVal;
                            subHpNumCheckTimer += Time.deltaTime;

                            if (subHpNumCheckTimer >= 1f)
                            {
                                btlCtrl.CreateFlowObject(CodeDefine.FLOW_NUM_DAMAGE, (int)subHpNum, aniGO, aniGO.GetComponent<BoxCollider>().bounds.size.y, false);
                                subHpNumCheckTimer = 0;
                                subHpNum = 0;
                            }
                        }
                        else if ((charData.buff[i] as BuffData).buffID == CodeDefine.BUFF_SWAMP)
                        {
                            charAniCtrl.SetSpeedBuff(-60);
                        }
                        else if (((charData.buff[i] as BuffData).buffID == CodeDefine.BUFF_HEALING) || ((charData.buff[i] as BuffData).buffID == CodeDefine.BUFF_HEALING_GEN))
                        {
                            // Healing is a flat val HP per second, clamped by AddHP.
                            AddHP(Time.deltaTime * (charData.buff[i] as BuffData).val);
                        }
                        else if ((charData.buff[i] as BuffData).buffID == CodeDefine.BUFF_MUSCLEUP)
                        {
                            // Muscle-up keeps super armor at 1 second while active. Its expiry
                            // above sets it to 0.
                            charData.superArmorTime = 1f;
                        }
                    }
                }



                if (Time.time > buffGenTime)
                {
                    buffGenTime = Time.time + 1f;
                }


                // Second pass: area buffs apply their effect around this enemy on every frame
                // while they last.
                int tmpBuffID = 0;
                string tmpBuffTgt = string.Empty;
                float tmpBuffW = 0f;
                float tmpBuffH = 0f;
                for (int i = charData.buff.Count - 1; i >= 0; i--)
                {

                    tmpBuffID = (charData.buff[i] as BuffData).buffID;

                    if (tmpBuffID == CodeDefine.BUFF_SWORDFIELD_F)
                    {
                        tmpBuffW = Xmls.Instance.buffEffects[tmpBuffID].triggerW;
                        tmpBuffH = Xmls.Instance.buffEffects[tmpBuffID].triggerH;

                        int tmpSkillID = CodeDefine.SKILL_SWORDFIELD;

                        // The sword field's power is atk × (buffPower + skill level × buffLvupGap)
                        // / 100. Example: atk 200, buffPower 10, level 2 and buffLvupGap 5 give
                        // 200 × 20 / 100 = 40.
                        float tmpDpow = (((charData.atk * (Xmls.Instance.activeEffects[tmpSkillID].buffPower + (charData.skillA3.level * Xmls.Instance.activeEffects[tmpSkillID].buffLvupGap)))) / 100f);

                        btlCtrl.SetInnerAreaChangeHp(
                            tmpBuffID
                            , gameObject
                            , CodeDefine.FRIEND
                            , tmpBuffW
                            , tmpBuffH
                            , tmpDpow
                           );
                    }
                    else if(Xmls.Instance.buffEffects[tmpBuffID].genBuffID != "n")
                    {
                        // A buff whose table entry has a genBuffID other than "n" spreads that
                        // buff to characters in a triggerW by triggerH area. Here genBuffID must
                        // parse as an int, or int.Parse throws.
                        tmpBuffTgt = Xmls.Instance.buffEffects[tmpBuffID].triggerTgt;
                        tmpBuffW = Xmls.Instance.buffEffects[tmpBuffID].triggerW;
                        tmpBuffH = Xmls.Instance.buffEffects[tmpBuffID].triggerH;

                        // A triggerTgt of "Enemy" is passed as CodeDefine.FRIEND, and anything
                        // else as CodeDefine.ENEMY.
                        if(tmpBuffTgt == "Enemy")
                        {
                            btlCtrl.SetInnerAreaBuff(
                                gameObject
                                , int.Parse(Xmls.Instance.buffEffects[tmpBuffID].genBuffID)
                                , CodeDefine.FRIEND
                                , tmpBuffW
                                , tmpBuffH
                               );
                        }
                        else
                        {
                            btlCtrl.SetInnerAreaBuff(
                                gameObject
                                , int.Parse(Xmls.Instance.buffEffects[tmpBuffID].genBuffID)
                                , CodeDefine.ENEMY
                                , tmpBuffW
                                , tmpBuffH
                               );
                        }
                    }
                }
            }

            // A flee ends after RUN_TIME_MAX, and the next flee roll waits RUN_BRAVE_TIME. 100 of
            // 200 rolls (half) switch to AI_CHARGE, back toward where the flee began.
            if (isRun)
            {
                if (Time.time > runTimer)
                {
                    isRun = false;
                    runCheckTimer = Time.time + RUN_BRAVE_TIME;

                    if (Random.Range(0, 200) < 100)
                    {
                        SetAIPattern(CodeDefine.AI_CHARGE);
                    }
                }
            }

            // Speech cooldown, clamped to exactly 0 because the speech rolls test wordFreezeTime
            // == 0.
            if(wordFreezeTime != 0f)
            {
                wordFreezeTime -= Time.deltaTime;
                if (wordFreezeTime < 0)
                {
                    wordFreezeTime = 0;
                }
            }
        }
        else
        {
            // Paused: movement is held at zero.
            locationX = 0;
            locationY = 0;
            charAniCtrl.SetMoveLocation(locationX, locationY);
        }
    }

    /// <summary>
    /// Runs after every Update in the frame and handles regeneration, cooldowns, the low-HP tint
    /// and super armor.
    /// </summary>
    private void LateUpdate()
    {
        if (!btlCtrl.IsPause())
        {
            // Regenerates hpGen HP per second, clamped by AddHP.
            AddHP(Time.deltaTime * charData.hpGen);

            // Each cooldown is clamped to exactly 0 because CheckCoolTime treats only 0 as ready.
            if (charData.coolBase > 0)
            {
                charData.coolBase -= Time.deltaTime;
                if (charData.coolBase < 0)
                {
                    charData.coolBase = 0;
                }
            }

            if (charData.coolA1 > 0)
            {
                charData.coolA1 -= Time.deltaTime;
                if (charData.coolA1 < 0)
                {
                    charData.coolA1 = 0;
                }
            }

            if (charData.coolA2 > 0)
            {
                charData.coolA2 -= Time.deltaTime;
                if (charData.coolA2 < 0)
                {
                    charData.coolA2 = 0;
                }
            }

            if (charData.coolA3 > 0)
            {
                charData.coolA3 -= Time.deltaTime;
                if (charData.coolA3 < 0)
                {
                    charData.coolA3 = 0;
                }
            }

            // At or below 30 percent HP, every 0.05 seconds hpAni moves 0.1 toward 1 or 0 and
            // bounces at each end. The tint swings between (1, 0.4, 0.4) and (1, 0.8, 0.8), about
            // 1.1 seconds per full cycle.
            if (charData.hp / charData.hpMax <= BASE_FREEZE_TIME)
            {
                if (Time.time > hpAniTimer)
                {
                    hpAniTimer = Time.time + 0.05f;

                    if (isHpAniUp)
                    {
                        hpAni += FREEZE_GAP;
                        if (hpAni > 1)
                        {
                            hpAni = 1;
                            isHpAniUp = false;
                        }
                    }
                    else
                    {
                        hpAni -= FREEZE_GAP;

                        if (hpAni < 0)
                        {
                            hpAni = 0;
                            isHpAniUp = true;
                        }
                    }

                    charAniCtrl.SetColor(1f, 0.4f + (0.4f * hpAni), 0.4f + (0.4f * hpAni), 1f);
                }
            }
            else if(charAniCtrl.CheckColorWhite() == false)
            {
                // Above the threshold the tint is reset to white, but only when it is not white
                // already.
                charAniCtrl.SetColor(CodeDefine.COLOR_WHITE);
            }
        }

        // Super armor counts down even while paused, because it sits outside the pause check.
        if (charData.superArmorTime > 0)
        {
            charData.superArmorTime -= Time.deltaTime;

            if (charData.superArmorTime < 0)
            {
                charData.superArmorTime = 0;
            }
        }
    }

    /// <summary>
    /// Stagger length depends on BattleControl.GetDifficult() as d: tmpGap = (3 − d) × 0.1, and the
    /// freeze is drawn from 0.3 + tmpGap to 0.3 + 2 × tmpGap. Example: d = 1 gives 0.5 to 0.7
    /// seconds, and d = 3 gives exactly 0.3.
    /// </summary>
    public void SetFreezeTime()
    {
        float tmpGap = ((3 - BattleControl.GetDifficult()) * FREEZE_GAP);
        freezeTime = Random.Range(BASE_FREEZE_TIME + tmpGap, BASE_FREEZE_TIME + tmpGap * 2f);
    }

    /// <summary>
    /// Random.Range(0, 399) yields 0 to 398. Out of those 399 values, 120 (about 30 percent)
    /// half-sleep, 80 (20 percent) look around, 140 (35 percent) hold around and 59 (15 percent)
    /// train.
    /// </summary>
    public void SetRandomAIPattern()
    {
        int rand = Random.Range(0, 399);

        if (rand < 120)
        {
            SetAIPattern(CodeDefine.AI_SLEEPHALF);
        }
        else if (rand < 200)
        {
            SetAIPattern(CodeDefine.AI_LOOKAROUND);
        }
        else if (rand < 340)
        {
            SetAIPattern(CodeDefine.AI_HOLDAROUND);
        }
        else
        {
            SetAIPattern(CodeDefine.AI_TRAINING);
        }
    }

    /// <summary>
    /// First destroys any Zzz, Question or Steam indicator child, so leaving a mode clears its
    /// marker, then seeds the new mode's timers. AI_BASE resets nothing and keeps actTime and the
    /// flee timers.
    /// </summary>
    public void SetAIPattern(int pattern)
    {
        if (Utility.FindGameObject(gameObject, "Zzz") != null)
        {
            Destroy(Utility.FindGameObject(gameObject, "Zzz"));
        }

        if (Utility.FindGameObject(gameObject, "Question") != null)
        {
            Destroy(Utility.FindGameObject(gameObject, "Question"));
        }

        if (Utility.FindGameObject(gameObject, "Steam") != null)
        {
            Destroy(Utility.FindGameObject(gameObject, "Steam"));
        }

        aiPattern = pattern;

        if (pattern == CodeDefine.AI_BASE)
        {
        }
        else if (pattern == CodeDefine.AI_CHARGE)
        {
            // Starts in the attack phase with an expired timer. See the AI_CHARGE branch of
            // Update.
            chargeTimer = 0;
            isChargeMove = false;
        }
        else if (pattern == CodeDefine.AI_INTERVAL)
        {
            // Counted down with deltaTime in Update.
            intervalTime = INTERVAL_TIME_MAX;
        }
        else if (aiPattern == CodeDefine.AI_ZIGZAG)
        {
            zigzagTimer = Time.time + ZIGZAG_TIME_MAX;
        }
        else if (pattern == CodeDefine.AI_SLEEP)
        {
            btlCtrl.CreateZzzObject(gameObject);
        }
        else if (pattern == CodeDefine.AI_SLEEPHALF)
        {
            btlCtrl.CreateZzzObject(gameObject);

            patternTimer = Time.time + Random.Range(SLEEPHALF_GAP_MIN, SLEEPHALF_GAP_MAX);
            patternCounter = 0;
            aiActionTimer = 0;
        }
        else if (pattern == CodeDefine.AI_LOOKAROUND)
        {
            btlCtrl.CreateQuestion(gameObject);
            // Random.Range(0, 299) / 100 is integer division of 0 to 298, giving 0, 1 or 2. Adding
            // 3 means the enemy turns 3 to 5 times.
            aiActionMax = Random.Range(0, 299) / 100 + 3;

            patternTimer = 0;
            patternCounter = 0;
            aiActionTimer = 0;
        }
        else if (pattern == CodeDefine.AI_HOLDAROUND)
        {
            // Gives 0 to 2 turn-around chances during the stay.
            aiActionMax = Random.Range(0, 299) / 100;
            aiActionTime = Random.Range(HOLDAROUND_GAP_MIN, HOLDAROUND_GAP_MAX);
            patternTimer = Time.time + aiActionTime;

            patternCounter = 0;

            aiActionTimer = Time.time + Random.Range(LOCATION_CHANGE_GAP_MIN, LOCATION_CHANGE_GAP_MAX);
            // The speech roll comes at half the stay, or after 1 second for a stay shorter than
            // LOCATION_CHANGE_GAP_MIN.
            if (aiActionTime < LOCATION_CHANGE_GAP_MIN)
            {
                wordTimer = Time.time + 1f;
            }
            else
            {
                wordTimer = Time.time + (aiActionTime / 2);
            }
        }
        else if (pattern == CodeDefine.AI_TRAINING)
        {
            aiActionTime = Random.Range(TRAINING_GAP_MIN, TRAINING_GAP_MAX);

            patternTimer = Time.time + aiActionTime;

            patternCounter = 0;

            // Setting aiActionTimer to now makes the first pose immediate.
            aiActionTimer = Time.time;
            if (aiActionTime < LOCATION_CHANGE_GAP_MIN)
            {
                wordTimer = Time.time + 1f;
            }
            else
            {
                wordTimer = Time.time + (aiActionTime / 2);
            }
        }
        else if (pattern == CodeDefine.AI_RAGE)
        {
            // Shows steam, grants super armor, clears the stagger, re-targets and faces the
            // target, and stops movement before the first tick.
            btlCtrl.CreateSteam(gameObject);

            GetComponent<CharData>().superArmorTime = 1f;
            freezeTime = 0;
            aiActionMax = RAGE_ATTACK_EA;

            aiActionTime = 0f;
            patternCounter = 0;

            aiActionTimer = Time.time;

            SetAI();

            if (detectGO != null)
            {
                Vector3 tmpPosition = detectGO.GetComponent<Transform>().position;

                if (GetComponent<Transform>().position.x > tmpPosition.x)
                {
                    charAniCtrl.SetHeadLocation(CodeDefine.LEFT);
                }
                else if (GetComponent<Transform>().position.x < tmpPosition.x)
                {
                    charAniCtrl.SetHeadLocation(CodeDefine.RIGHT);
                }
            }

            locationX = 0;
            locationY = 0;
            charAniCtrl.SetMoveLocation(locationX, locationY);
        }
        else if (pattern == CodeDefine.AI_SCOUT_VERTICAL)
        {
            // Each leg moves for (2 to 3.6) / 2 = 1 to 1.8 seconds and each pause waits (0.4 to
            // 2.0) × 6 = 2.4 to 12 seconds. waitngTime 0 means the first leg starts moving at
            // once.
            posMovePos.x = groupPos.x + Random.Range(-120f, 120f);

            if (transform.position.y < btlCtrl.GetPlayHeroBasePosY())
            {
                posMovePos.y = btlCtrl.GetPlayHeroBasePosY() + btlCtrl.GetScreenOffsetUp() - 5;
            }
            else
            {
                posMovePos.y = btlCtrl.GetPlayHeroBasePosY() - btlCtrl.GetScreenOffsetDown() + 5;
            }

            movingTimer = (BASE_MOVE_TIME + Random.Range(0f, MOVE_TIMEGAP)) / 2f;
            movingTime = movingTimer;
            waitngTimer = (BASE_WAIT_TIME + Random.Range(0f, WAIT_TIMEGAP)) * 6f;
            waitngTime = 0f;
        }
        else if (aiPattern == CodeDefine.AI_SCOUT_NORMAL)
        {
            // The first waypoint stays within 30 of groupPos.y. Later waypoints in Update stay
            // within 50.
            posMovePos.x = groupPos.x + Random.Range(-120f, 120f);
            posMovePos.y = groupPos.y + Random.Range(-30f, 30f);

            movingTimer = (BASE_MOVE_TIME + Random.Range(0f, MOVE_TIMEGAP)) / 3f;
            movingTime = movingTimer;
            waitngTimer = (BASE_WAIT_TIME + Random.Range(0f, WAIT_TIMEGAP)) * 6f;
            waitngTime = 0f;
        }
        else if (aiPattern == CodeDefine.AI_SCOUT_HORIZONTAL)
        {
            // Starts toward either inset map edge with equal odds.
            if (Random.Range(0, 200) < 100)
            {
                posMovePos.x = btlCtrl.GetMapLimitEndW() - ZIGZAG_MAX_OFFSET_H;
            }
            else
            {
                posMovePos.x = btlCtrl.GetMapLimitStartW() + ZIGZAG_MAX_OFFSET_H;
            }

            posMovePos.y = groupPos.y + Random.Range(-50f, 50f);

            movingTimer = (BASE_MOVE_TIME + Random.Range(0f, MOVE_TIMEGAP)) / 2f;
            movingTime = movingTimer;
            waitngTimer = (BASE_WAIT_TIME + Random.Range(0f, WAIT_TIMEGAP)) * 6f;
            waitngTime = 0f;

            // Resolves the leader at entry, with the same mutual-leader break as in Update.
            if (groupLeaderKey != -1)
            {
                ArrayList tmpCharacters;
                tmpCharacters = btlCtrl.GetArrCharacters();

                for (int i = 0; i < tmpCharacters.Count; i++)
                {
                    if ((tmpCharacters[i] as GameObject).GetComponent<CharData>().charType == CodeDefine.CHARTYPE_MONSTER && (tmpCharacters[i] as GameObject).GetComponent<CharData>().keyID == groupLeaderKey)
                    {
                        if ((tmpCharacters[i] as GameObject).GetComponent<EnemyAI>().groupLeaderKey == GetComponent<CharData>().keyID)
                        {
                            groupLeaderKey = -1;
                            groupLeader = null;
                            break;
                        }
                        else
                        {
                            groupLeader = (tmpCharacters[i] as GameObject);
                            break;
                        }
                    }
                }
            }
        }
        else if (aiPattern == CodeDefine.AI_SCOUT_EXPLOROR)
        {
            // The first waypoint is random across the inset map and lanes, and the legs are timed
            // as for the vertical scout.
            posMovePos.x = Random.Range(btlCtrl.GetMapLimitStartW() + ZIGZAG_MAX_OFFSET_H, btlCtrl.GetMapLimitEndW() - ZIGZAG_MAX_OFFSET_H);
            posMovePos.y = btlCtrl.GetPlayHeroBasePosY() + Random.Range(btlCtrl.GetScreenOffsetDown() + 5, btlCtrl.GetScreenOffsetUp() - 5);
            movingTimer = (BASE_MOVE_TIME + Random.Range(0f, MOVE_TIMEGAP)) / 2f;
            movingTime = movingTimer;
            waitngTimer = (BASE_WAIT_TIME + Random.Range(0f, WAIT_TIMEGAP)) * 6f;
            waitngTime = 0f;

            if (groupLeaderKey != -1)
            {
                ArrayList tmpCharacters;
                tmpCharacters = btlCtrl.GetArrCharacters();

                for (int i = 0; i < tmpCharacters.Count; i++)
                {
                    if ((tmpCharacters[i] as GameObject).GetComponent<CharData>().charType == CodeDefine.CHARTYPE_MONSTER && (tmpCharacters[i] as GameObject).GetComponent<CharData>().keyID == groupLeaderKey)
                    {
                        if ((tmpCharacters[i] as GameObject).GetComponent<EnemyAI>().groupLeaderKey == GetComponent<CharData>().keyID)
                        {
                            groupLeaderKey = -1;
                            groupLeader = null;
                            break;
                        }
                        else
                        {
                            groupLeader = (tmpCharacters[i] as GameObject);
                            break;
                        }
                    }
                }
            }
        }
        else if (aiPattern == CodeDefine.AI_BOWTROOPER)
        {

        }
    }

    /// <summary>
    /// Calls SetAwakeAI(true) for each opponent within PROBE_X and PROBE_Y. After the first call
    /// the mode is AI_BASE, so further calls in the same loop do nothing.
    /// </summary>
    private void Monitor()
    {
        ArrayList tmpCharacters;
        tmpCharacters = btlCtrl.GetArrCharacters();

        for (int i = 0; i < tmpCharacters.Count; i++)
        {
            if (GetComponent<CharData>().team != (tmpCharacters[i] as GameObject).GetComponent<CharData>().team)
            {
                if (Mathf.Abs(transform.position.x - (tmpCharacters[i] as GameObject).transform.position.x) < PROBE_X)
                {
                    if (Mathf.Abs(transform.position.y - (tmpCharacters[i] as GameObject).transform.position.y) < PROBE_Y)
                    {
                        SetAwakeAI(true);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Acts only from a non-combat mode. That also ends the group wake-up: linked monsters are
    /// called with isLink false and, once awake, ignore later calls.
    /// </summary>
    public void SetAwakeAI(bool isLink)
    {
        if ((aiPattern != CodeDefine.AI_BASE) && (aiPattern != CodeDefine.AI_CHARGE) && (aiPattern != CodeDefine.AI_INTERVAL) && (aiPattern != CodeDefine.AI_ZIGZAG))
            {
            // Sets AI_BASE directly rather than through SetAIPattern, so the markers are removed
            // here by hand.
            aiPattern = CodeDefine.AI_BASE;

            if (Utility.FindGameObject(gameObject, "Zzz") != null)
            {
                Destroy(Utility.FindGameObject(gameObject, "Zzz"));
            }

            if (Utility.FindGameObject(gameObject, "Question") != null)
            {
                Destroy(Utility.FindGameObject(gameObject, "Question"));
            }


            if (Utility.FindGameObject(gameObject, "Steam") != null)
            {
                Destroy(Utility.FindGameObject(gameObject, "Steam"));
            }

            btlCtrl.CreateScreamer(gameObject);

            // 30 of 300 rolls (10 percent) shout and rush in with full haste. The rest are briefly
            // staggered by SetFreezeTime before acting.
            if (Random.Range(0, 300) < 30)
            {
                btlCtrl.CreateCharWordBox(gameObject, StringText.Init(StringId.Str_AITalk03));
                wordFreezeTime = WORD_FREEZE_TIME;

                // AWAKE
                haistTime = HAIST_TIME_MAX;
                haistSpeed = HAIST_SPEED_MAX;
            }
            else
            {
                SetFreezeTime();
            }

            // Wakes every monster with the same groupID, including this one, which is already
            // awake. Monsters still at the default 0 match when this one is 0, and other character
            // types are not linked.
            if (isLink == true)
            {
                ArrayList tmpCharacters;
                tmpCharacters = btlCtrl.GetArrCharacters();

                for (int i = 0; i < tmpCharacters.Count; i++)
                {
                    if ((tmpCharacters[i] as GameObject).GetComponent<CharData>().charType == CodeDefine.CHARTYPE_MONSTER)
                    {

                        if ((tmpCharacters[i] as GameObject).GetComponent<EnemyAI>().groupID == groupID)
                        {
                            (tmpCharacters[i] as GameObject).GetComponent<EnemyAI>().SetAwakeAI(false);
                        }
                    }
                }
            }
        }
        
    }

    /// <summary>
    /// Tries the five configured skill picks in order and stops at the first DetectSkill that
    /// succeeds. Otherwise it targets the nearest opponent by |dx| + |dy| with the base attack's
    /// reach, or BattleControl's play hero when there is none.
    /// </summary>
    private void SetAI()
    {
        // Each pick is a slot index and a percent chance from charAI. If SetAI is entered with a
        // slotted skill still pending, every pick fails and the fallback below resets useSkillIdx
        // to 0.
        if (DetectSkill(charAI.skill1st, charAI.skill1stRate)) return;
        if (DetectSkill(charAI.skill2nd, charAI.skill2ndRate)) return;
        if (DetectSkill(charAI.skill3rd, charAI.skill3rdRate)) return;
        if (DetectSkill(charAI.skill4th, charAI.skill4thRate)) return;
        if (DetectSkill(charAI.skill5th, charAI.skill5thRate)) return;

        ArrayList tmpCharacters;
        tmpCharacters = btlCtrl.GetArrCharacters();
        float tmpLength;
        GameObject tmpGO = null;
        float tmpMinLength = 100000000f;

        // Restores rangeX to the base attack's reach, since a failed DetectSkill may have left
        // another skill's range.
        SetRange(charData.GetActiveIndex(0).skillInfo.id);

        for (int i = 0; i < tmpCharacters.Count; i++)
        {
            GameObject tmpGO2 = tmpCharacters[i] as GameObject;

            if (tmpGO2.GetComponent<CharData>().team != GetComponent<CharData>().team)
            {
                // Example: opponents at (dx 100, dy 30) and (dx 60, dy 90) score 130 and 150, so
                // the first one is chosen.
                tmpLength = GetLengthX(tmpGO2, gameObject) + GetLengthY(tmpGO2, gameObject);

                if (tmpMinLength > tmpLength)
                {
                    tmpMinLength = tmpLength;
                    tmpGO = tmpGO2;
                }

            }
        }

        // If tmpMinLength still holds its start value, no opponent was found.
        if (tmpMinLength != 100000000f)
        {
            detectGO = tmpGO;
            useSkillIdx = 0;
        }
        else
        {
            detectGO = btlCtrl.GetPlayHero();
            useSkillIdx = 0;
        }
    }

    /// <summary>
    /// Reach is the skill's aiRange plus the absolute hand offset. Example: aiRange 80 with
    /// handPosX −30 gives 110. A sum of 0 leaves rangeX unchanged.
    /// </summary>
    private void SetRange(int skill_id)
    {
        float tmpRange = Xmls.Instance.activeEffects[skill_id].aiRange + Mathf.Abs(charData.handPosX);

        if (tmpRange != 0)
            rangeX = tmpRange;
    }

    /// <summary>
    /// Returns true after setting detectGO and useSkillIdx for a usable skill in slot skill_idx.
    /// </summary>
    private bool DetectSkill(int skill_idx, float rate)
    {
        // A slotted skill already pending against a target blocks every new pick.
        if ((detectGO != null) && (useSkillIdx != 0))
        {
            return false;
        }
        // rate is a percentage: rate 25 passes when Random.Range(0, 1000) is below 250, a 25
        // percent chance. Rate 0 never passes, and 100 always does.
        if (Random.Range(0, 1000) >= (int)(rate * 10))
        {
            return false;
        }

        CharacterSkill skill = charData.GetActiveIndex(skill_idx);

        // CheckCoolTime accepts slots 0 to 3 only, so a pick of any other slot never succeeds.
        if (CheckCoolTime(skill_idx) == false)
        {
            return false;
        }

        SetRange(skill.skillInfo.id);
        int tgtSort = Xmls.Instance.activeEffects[skill.skillInfo.id].triggerType;

        // Enemy-targeted skills take the first opponent in list order within rangeX and rangeY,
        // not the nearest one. A reach of 0 or less finds nothing.
        if (tgtSort == CodeDefine.TGTSORT_ENEMY)
        {
            if (rangeX > 0)
            {
                ArrayList tmpCharacters;
                int tmpI;

                tmpCharacters = btlCtrl.GetArrCharacters();

                for (tmpI = 0; tmpI < tmpCharacters.Count; tmpI++)
                {
                    GameObject tmpGO = tmpCharacters[tmpI] as GameObject;

                    if ((tmpGO.GetComponent<CharData>().team != GetComponent<CharData>().team) &&
                    (GetComponent<EnemyAI>().GetLengthX(tmpGO, gameObject) <= rangeX) &&
                    (GetComponent<EnemyAI>().GetLengthY(tmpGO, gameObject) <= rangeY))
                    {
                        detectGO = tmpGO;
                        useSkillIdx = skill_idx;
                        return true;
                    }
                }

                return false;
            }
        }
        else if (tgtSort == CodeDefine.TGTSORT_FRIEND)
        {
            // Friend-targeted skills: only the two healing skills can match, for a same-team
            // character (this enemy included) within rangeX whose HP ratio is below the skill's
            // aiHpRate. Bot healing also requires a bot type. A reach of 0 or less self-casts at
            // once.
            if (rangeX > 0)
            {
                ArrayList tmpCharacters;
                int tmpI;

                tmpCharacters = btlCtrl.GetArrCharacters();

                for (tmpI = 0; tmpI < tmpCharacters.Count; tmpI++)
                {
                    GameObject tmpGO = tmpCharacters[tmpI] as GameObject;

                    if ((tmpGO.GetComponent<CharData>().team == GetComponent<CharData>().team) &&
                    (GetComponent<EnemyAI>().GetLengthX(tmpGO, gameObject) <= rangeX) &&
                    (Xmls.Instance.activeEffects[skill.skillInfo.id].aiHpRate > tmpGO.GetComponent<CharData>().hp / tmpGO.GetComponent<CharData>().hpMax))
                    {
                        if (skill.skillInfo.id == CodeDefine.SKILL_HEALING)
                        {
                            detectGO = tmpGO;
                            useSkillIdx = skill_idx;
                            return true;
                        }
                        else if (skill.skillInfo.id == CodeDefine.SKILL_BOTHEALING)
                        { 
                            if ((tmpGO.GetComponent<CharData>().charType == CodeDefine.CHARTYPE_BOT) || (tmpGO.GetComponent<CharData>().charType == CodeDefine.CHARTYPE_ENEMYBOT))
                            {
                                detectGO = tmpGO;
                                useSkillIdx = skill_idx;
                                return true;
                            }
                        }
                    }
                }

                return false;
            }
            else
            {
                detectGO = gameObject;
                useSkillIdx = skill_idx;
                return true;
            }
        }
        else if (tgtSort == CodeDefine.TGTSORT_MYSELF)
        {
            // Dash: detectGO becomes the last opponent in the list, and the enemy must be inside
            // the map margins. At low HP it always dashes. When healthy with a positive runDetect,
            // it dashes if that opponent is within runDetect; without one, it dashes if the
            // opponent is farther than 1.5 × rangeX, so beyond 150 for rangeX 100.
            if (skill.skillInfo.id == CodeDefine.SKILL_DASH)
            {
                ArrayList tmpCharacters;
                int tmpI;
                tmpCharacters = btlCtrl.GetArrCharacters();

                for (tmpI = 0; tmpI < tmpCharacters.Count; tmpI++)
                {
                    GameObject tmpGO = tmpCharacters[tmpI] as GameObject;

                    if ((tmpGO.GetComponent<CharData>().team != GetComponent<CharData>().team))
                    {
                        detectGO = tmpGO;
                    }
                }

                if (GetComponent<Transform>().position.x > btlCtrl.GetMapLimitStartW() + runArea)
                {
                    if (GetComponent<Transform>().position.x < btlCtrl.GetMapLimitEndW() - runArea)
                    {
                        if (charAI.runHpRate < GetComponent<CharData>().hp / GetComponent<CharData>().hpMax)
                        {
                            if (charAI.runDetect > 0)
                            {
                                if (GetComponent<EnemyAI>().GetLengthX(detectGO, gameObject) <= charAI.runDetect)
                                {
                                    // A chosen dash targets this enemy itself.
                                    detectGO = gameObject;
                                    useSkillIdx = skill_idx;
                                    return true;
                                }
                            }
                            else
                            {
                                if (GetComponent<EnemyAI>().GetLengthX(detectGO, gameObject) > rangeX * 1.5f)
                                {
                                    detectGO = gameObject;
                                    useSkillIdx = skill_idx;
                                    return true;
                                }
                            }
                        }
                        else
                        {
                            detectGO = gameObject;
                            useSkillIdx = skill_idx;
                            return true;
                        }
                    }
                }

                return false;
            }
            else if (skill.skillInfo.id == CodeDefine.SKILL_BACKSTEP)
            {
                // Back-step works like the dash but also needs the opponent within rangeY
                // vertically. With no runDetect, it backs off only when the opponent is nearer
                // than 200 on x.
                ArrayList tmpCharacters;
                int tmpI;
                tmpCharacters = btlCtrl.GetArrCharacters();

                for (tmpI = 0; tmpI < tmpCharacters.Count; tmpI++)
                {
                    GameObject tmpGO = tmpCharacters[tmpI] as GameObject;

                    if ((tmpGO.GetComponent<CharData>().team != GetComponent<CharData>().team))
                    {
                        detectGO = tmpGO;
                    }
                }

                if (GetComponent<Transform>().position.x > btlCtrl.GetMapLimitStartW() + runArea)
                {
                    if (GetComponent<Transform>().position.x < btlCtrl.GetMapLimitEndW() - runArea)
                    {
                        if (rangeY > GetComponent<EnemyAI>().GetLengthY(detectGO, gameObject))
                        {
                            if (charAI.runHpRate < GetComponent<CharData>().hp / GetComponent<CharData>().hpMax)
                            {
                                if (charAI.runDetect > 0)
                                {
                                    if (GetComponent<EnemyAI>().GetLengthX(detectGO, gameObject) <= charAI.runDetect)
                                    {
                                        detectGO = gameObject;
                                        useSkillIdx = skill_idx;
                                        return true;
                                    }
                                }
                                else
                                {
                                    if (GetComponent<EnemyAI>().GetLengthX(detectGO, gameObject) < 200)
                                    {
                                        detectGO = gameObject;
                                        useSkillIdx = skill_idx;
                                        return true;
                                    }
                                }
                            }
                            else
                            {
                                detectGO = gameObject;
                                useSkillIdx = skill_idx;
                                return true;
                            }
                        }
                    }
                }

                return false;
            }
            else
            {
                // Other self-targeted skills always succeed on self.
                detectGO = gameObject;
                useSkillIdx = skill_idx;
                return true;
            }
        }
        else
        {//casting
            // Skills of any other trigger type are cast on self.
            detectGO = gameObject;
            useSkillIdx = skill_idx;
            return true;
        }
        return false;
    }


    /// <summary>
    /// Fires the slot in useSkillIdx only when grounded, off cooldown and not stunned. It then
    /// clears useSkillIdx, but leaves it set when the cooldown was not ready.
    /// </summary>
    private void RunSkill()
    {
        if (charAniCtrl.GetHeight() == 0)
        {
            if (CheckCoolTime(useSkillIdx))
            {
                if (charAniCtrl.GetIsStun() == false)
                {
                    int tmpSkillID = btlCtrl.ReturnSkill(gameObject, useSkillIdx, 0).skillInfo.id;

                    // A dash needs no bind. Facing is LEFT when detectGO lies to the right and
                    // RIGHT otherwise, so a self-target gives RIGHT. When healthy and the target
                    // is beyond a positive runDetect, facing is left unchanged.
                    if (tmpSkillID == CodeDefine.SKILL_DASH)
                    {
                        if (charAniCtrl.GetIsBind() == false)
                        {
                            if (charAI.runHpRate < GetComponent<CharData>().hp / GetComponent<CharData>().hpMax)
                            {
                                if (charAI.runDetect > 0)
                                {
                                    if (GetComponent<EnemyAI>().GetLengthX(detectGO, gameObject) <= charAI.runDetect)
                                    {
                                        if (gameObject.transform.position.x < detectGO.transform.position.x)
                                        {
                                            charAniCtrl.SetHeadLocation(CodeDefine.LEFT);
                                        }
                                        else
                                        {
                                            charAniCtrl.SetHeadLocation(CodeDefine.RIGHT);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                if (gameObject.transform.position.x < detectGO.transform.position.x)
                                {
                                    charAniCtrl.SetHeadLocation(CodeDefine.LEFT);
                                }
                                else
                                {
                                    charAniCtrl.SetHeadLocation(CodeDefine.RIGHT);
                                }
                            }

                            SetAction(btlCtrl.ReturnSkillAction(gameObject, useSkillIdx, 0), btlCtrl.ReturnSkill(gameObject, useSkillIdx, 0), true, useSkillIdx);
                        }
                    }
                    else if (tmpSkillID == CodeDefine.SKILL_BACKSTEP)
                    {
                        // A back-step needs no bind and faces the target, RIGHT when the target is
                        // to the right.
                        if (charAniCtrl.GetIsBind() == false)
                        {
                            if (gameObject.transform.position.x < detectGO.transform.position.x)
                            {
                                charAniCtrl.SetHeadLocation(CodeDefine.RIGHT);
                            }
                            else
                            {
                                charAniCtrl.SetHeadLocation(CodeDefine.LEFT);
                            }

                            SetAction(btlCtrl.ReturnSkillAction(gameObject, useSkillIdx, 0), btlCtrl.ReturnSkill(gameObject, useSkillIdx, 0), true, useSkillIdx);
                        }
                    }
                    else
                    {
                        // Other skills need no silence, and the target must lie strictly inside
                        // both reaches.
                        if (charAniCtrl.GetIsSilence() == false)
                        {
                            if (rangeX == 0)
                            {
                                bool state = true;
                                if (useSkillIdx == 0)
                                    state = false;

                                Debug.Log("range 0 s skil=" + btlCtrl.ReturnSkill(gameObject, useSkillIdx, 0).id);

                                SetAction(btlCtrl.ReturnSkillAction(gameObject, useSkillIdx, 0), btlCtrl.ReturnSkill(gameObject, useSkillIdx, 0), state, useSkillIdx);
                            }
                            else if ((rangeX > GetComponent<EnemyAI>().GetLengthX(detectGO, gameObject))
                                    && (rangeY > GetComponent<EnemyAI>().GetLengthY(detectGO, gameObject)))
                            {
                                bool tmpState = false;

                                // Base attack: a roll below skillGenRate percent adds the
                                // commander buff. While any commander buff is on, the base attack
                                // is swapped for SKILL_EARTHBREAK, still sent as a non-skill
                                // action on button 0.
                                if (useSkillIdx == 0)
                                {
                                    if (charData.skillGenRate != 0)
                                    {
                                        

                                        if (Random.Range(0, 1000) < charData.skillGenRate * 10)
                                        {
                                            tmpState = true;
                                            btlCtrl.AddBuff(
                                               gameObject
                                               , CodeDefine.BUFF_COMMANDER
                                               , false
                                               , CodeDefine.PASSIVE_COMMANDER
                                               , 0
                                               , Xmls.Instance.passiveEffects[CodeDefine.PASSIVE_COMMANDER].buffDuration
                                               , btlCtrl.ReturnBuffScale(charData.sizeType, CodeDefine.BUFF_COMMANDER)
                                               );
                                        }

                                        if (charData.buff != null)
                                        {
                                            if (charData.buff.Count > 0)
                                            {
                                                for (int i = charData.buff.Count - 1; i >= 0; i--)
                                                {
                                                    if ((charData.buff[i] as BuffData).buffID == CodeDefine.BUFF_COMMANDER)
                                                    {
                                                        tmpState = true;
                                                        break;
                                                    }
                                                }

                                            }
                                        }
                                    }

                                    if (tmpState)
                                    {
                                        useSkillIdx = charData.GetActiveIDToIndex(CodeDefine.SKILL_EARTHBREAK);
                                        SetAction(btlCtrl.ReturnSkillAction(gameObject, useSkillIdx, 0), charData.GetActive(CodeDefine.SKILL_EARTHBREAK), false, 0);
                                    }
                                    else
                                    {
                                        SetAction(btlCtrl.ReturnSkillAction(gameObject, useSkillIdx, 0), btlCtrl.ReturnSkill(gameObject, useSkillIdx, 0), false, useSkillIdx);
                                    }
                                }
                                else
                                {
                                    // Slotted skills are sent with isSkill true and their own
                                    // button index.
                                    SetAction(btlCtrl.ReturnSkillAction(gameObject, useSkillIdx, 0), btlCtrl.ReturnSkill(gameObject, useSkillIdx, 0), true, useSkillIdx);
                                }
                            }
                        }
                    }
                }

                // Cleared whether or not an action was sent, as long as the cooldown was ready.
                useSkillIdx = 0;
            }
        }
    }

    /// <summary>
    /// Steps toward detectGO until within reach, then applies the move and wait cycle, the lane
    /// limits and haste. Positions are measured on the ground line, y minus jump height.
    /// </summary>
    private void MoveAI()
    {
        posX = GetComponent<Transform>().position.x;
        posY = GetComponent<Transform>().position.y - charAniCtrl.GetHeight();
        posZ = GetComponent<Transform>().position.z;

        if (detectGO != null)
        {
            Vector3 tmpPosition = detectGO.GetComponent<Transform>().position;

            if (charAniCtrl.GetHeight() == 0)
            {
                // Example: rangeX 100 with the target at x 300 gives a step of −1 at 450, 0 at 350
                // and +1 at 150.
                if (posX > tmpPosition.x + rangeX)
                {
                    locationX = -1;
                }
                else if (posX < tmpPosition.x - rangeX)
                {
                    locationX = 1;
                }
                else
                {
                    locationX = 0;
                }

                // Vertical closing starts only once the enemy is within charAI.moveDetect
                // horizontally, and stops within rangeY.
                if (GetLengthX(detectGO, gameObject) < charAI.moveDetect)
                {
                    if (posY > tmpPosition.y + rangeY)
                    {
                        locationY = -1;
                    }
                    else if (posY < tmpPosition.y - rangeY)
                    {
                        locationY = 1;
                    }
                    else
                    {
                        locationY = 0;
                    }
                }
                else
                {
                    locationY = 0;
                }
            }
            else
            {
                locationX = 0;
                locationY = 0;
            }

            // Fleeing reverses the x step, so the enemy runs away while still measuring from the
            // target.
            if(isRun)
                locationX *= -1;

            if (locationX < 0)
            {
                charAniCtrl.SetHeadLocation(CodeDefine.LEFT);
            }
            else if (locationX > 0)
            {
                charAniCtrl.SetHeadLocation(CodeDefine.RIGHT);
            }
            else
            {
                // When not moving on x, the enemy faces the target.
                if (posX > tmpPosition.x)
                {
                    charAniCtrl.SetHeadLocation(CodeDefine.LEFT);
                }
                else if (posX < tmpPosition.x)
                {
                    charAniCtrl.SetHeadLocation(CodeDefine.RIGHT);
                }
            }

        }
        else
        {
            locationX = 0;
            locationY = 0;


            if (GetComponent<CharData>().team == CodeDefine.FRIEND)
            {
                charAniCtrl.SetHeadLocation(CodeDefine.RIGHT);
            }
            else
            {
                charAniCtrl.SetHeadLocation(CodeDefine.LEFT);
            }
        }

        // While airborne the enemy faces the play hero, overriding the facing chosen above.
        if (charAniCtrl.GetHeight() != 0)
        {
            if (gameObject.transform.position.x < btlCtrl.GetPlayHero().transform.position.x)
            {
                charAniCtrl.SetHeadLocation(CodeDefine.RIGHT);
            }
            else
            {
                charAniCtrl.SetHeadLocation(CodeDefine.LEFT);
            }
        }
        // Move and wait cycle: after movingTime runs out, the step is forced to zero for
        // waitngTimer seconds, and then movingTimer starts a new move phase.
        if (movingTime > 0)
        {
            movingTime -= Time.deltaTime;
            if (movingTime < 0)
            {
                movingTime = 0;
                waitngTime = waitngTimer;
            }
        }
        else
        {
            locationX = 0;
            locationY = 0;

            if (waitngTime > 0)
            {
                waitngTime -= Time.deltaTime;
                if (waitngTime < 0)
                {
                    waitngTime = 0;
                    movingTime = movingTimer;
                }
            }
        }

        // Lane limits: a step that would take the ground line below GetPlayHeroBasePosY −
        // GetScreenOffsetDown or above GetPlayHeroBasePosY + GetScreenOffsetUp is turned back
        // inward.
        if (posY + locationY < btlCtrl.GetPlayHeroBasePosY() - btlCtrl.GetScreenOffsetDown())
        {
            locationY = 1;
        }

        if (posY + locationY > btlCtrl.GetPlayHeroBasePosY() + btlCtrl.GetScreenOffsetUp())
        {
            locationY = -1;
        }

        // The animation switches only when the controller is not frozen, but the movement is still
        // sent below.
        if (charAniCtrl.IsFreeze() == false)
        {
            if ((locationX == 0) && (locationY == 0))
            {
                SetAction(CodeDefine.STAND, null, false, 0);
            }
            else
            {
                SetAction(CodeDefine.MOVE, null, false, 0);
            }
        }

        // Haste multiplier is 2 × haistTime / 1.5, never below 1, and haistTime drops to 0 once
        // below 1. Example: at 1.5 the step is doubled, at 1.2 it is 1.6×, and after about 0.5
        // seconds haste ends.
        if (haistTime > 0)
        {
            haistSpeed = 2 * haistTime / HAIST_TIME_MAX;
            if (haistSpeed < 1)
                haistSpeed = 1;

            locationX *= haistSpeed;
            locationY *= haistSpeed;

            haistTime -= Time.deltaTime;
            if (haistTime < 1f)
                haistTime = 0f;
        }


        charAniCtrl.SetMoveLocation(locationX, locationY);
    }

    /// <summary>
    /// Steps toward a fixed point with no dead zone, so callers test their own 20-unit arrival
    /// window and run their own move and wait timing.
    /// </summary>
    private void PositionMoveAI(Vector3 tgt_pos)
    {
        posX = GetComponent<Transform>().position.x;
        posY = GetComponent<Transform>().position.y - charAniCtrl.GetHeight();
        posZ = GetComponent<Transform>().position.z;

        if (charAniCtrl.GetHeight() == 0)
        {
            if (posX > tgt_pos.x)
            {
                locationX = -1;
            }
            else if (posX < tgt_pos.x)
            {
                locationX = 1;
            }
            else
            {
                locationX = 0;
            }

            if (posY > tgt_pos.y)
            {
                locationY = -1;
            }
            else if (posY < tgt_pos.y)
            {
                locationY = 1;
            }
            else
            {
                locationY = 0;
            }
        }
        else
        {
            locationX = 0;
            locationY = 0;
        }

        if (locationX < 0)
        {
            charAniCtrl.SetHeadLocation(CodeDefine.LEFT);
        }
        else if (locationX > 0)
        {
            charAniCtrl.SetHeadLocation(CodeDefine.RIGHT);
        }
        else
        {
            if (posX > tgt_pos.x)
            {
                charAniCtrl.SetHeadLocation(CodeDefine.LEFT);
            }
            else if (posX < tgt_pos.x)
            {
                charAniCtrl.SetHeadLocation(CodeDefine.RIGHT);
            }
        }

        if (charAniCtrl.GetHeight() != 0)
        {
            if (gameObject.transform.position.x < btlCtrl.GetPlayHero().transform.position.x)
            {
                charAniCtrl.SetHeadLocation(CodeDefine.RIGHT);
            }
            else
            {
                charAniCtrl.SetHeadLocation(CodeDefine.LEFT);
            }
        }
        // Applies the same lane limits, animation switch and haste as MoveAI.
        if (posY + locationY < btlCtrl.GetPlayHeroBasePosY() - btlCtrl.GetScreenOffsetDown())
        {
            locationY = 1;
        }

        if (posY + locationY > btlCtrl.GetPlayHeroBasePosY() + btlCtrl.GetScreenOffsetUp())
        {
            locationY = -1;
        }

        if (charAniCtrl.IsFreeze() == false)
        {
            if ((locationX == 0) && (locationY == 0))
            {
                SetAction(CodeDefine.STAND, null, false, 0);
            }
            else
            {
                SetAction(CodeDefine.MOVE, null, false, 0);
            }
        }

        if (haistTime > 0)
        {
            haistSpeed = 2 * haistTime / HAIST_TIME_MAX;
            if (haistSpeed < 1)
                haistSpeed = 1;

            locationX *= haistSpeed;
            locationY *= haistSpeed;

            haistTime -= Time.deltaTime;
            if (haistTime < 1f)
                haistTime = 0f;
        }


        charAniCtrl.SetMoveLocation(locationX, locationY);
    }

    /// <summary>
    /// Hit-and-run steering: the enemy advances from beyond rangeX + intervalOffSet and backs away
    /// when closer, so it hovers at that distance. Example: with rangeX 100 and an offset of 100 it
    /// advances at 250 and retreats at 150.
    /// </summary>
    private void IntervalMoveAI()
    {
        posX = GetComponent<Transform>().position.x;
        posY = GetComponent<Transform>().position.y - charAniCtrl.GetHeight();
        posZ = GetComponent<Transform>().position.z;

        if (detectGO != null)
        {
            Vector3 tmpPosition = detectGO.GetComponent<Transform>().position;

            if (charAniCtrl.GetHeight() == 0)
            {
                if (posX < tmpPosition.x)
                {
                    if (Mathf.Abs(posX - tmpPosition.x) > rangeX + intervalOffSet)
                    {
                        locationX = 1;
                    }
                    else
                    {
                        locationX = -1;
                    }
                }
                else if (posX > tmpPosition.x)
                {
                    if (Mathf.Abs(posX - tmpPosition.x) > rangeX + intervalOffSet)
                    {
                        locationX = -1;
                    }
                    else
                    {
                        locationX = 1;
                    }
                }
                else
                {
                    locationX = 0;
                }

                // Matches the target's line to within 5 units.
                if (posY > tmpPosition.y + 5)
                {
                    locationY = -1;
                }
                else if (posY < tmpPosition.y - 5)
                {
                    locationY = 1;
                }
                else
                {
                    locationY = 0;
                }
            }
            else
            {
                locationX = 0;
                locationY = 0;
            }

            // Always faces the target, so the enemy retreats while facing it. There is no move and
            // wait pause or haste here.
            if (posX > tmpPosition.x)
            {
                charAniCtrl.SetHeadLocation(CodeDefine.LEFT);
            }
            else if (posX < tmpPosition.x)
            {
                charAniCtrl.SetHeadLocation(CodeDefine.RIGHT);
            }


        }
        else
        {
            locationX = 0;
            locationY = 0;



            if (GetComponent<CharData>().team == CodeDefine.FRIEND)
            {
                charAniCtrl.SetHeadLocation(CodeDefine.RIGHT);
            }
            else
            {
                charAniCtrl.SetHeadLocation(CodeDefine.LEFT);
            }

        }

        if (charAniCtrl.GetHeight() != 0)
        {
            if (gameObject.transform.position.x < btlCtrl.GetPlayHero().transform.position.x)
            {
                charAniCtrl.SetHeadLocation(CodeDefine.RIGHT);
            }
            else
            {
                charAniCtrl.SetHeadLocation(CodeDefine.LEFT);
            }
        }

        if (posY + locationY < btlCtrl.GetPlayHeroBasePosY() - btlCtrl.GetScreenOffsetDown())
        {
            locationY = 1;
        }

        if (posY + locationY > btlCtrl.GetPlayHeroBasePosY() + btlCtrl.GetScreenOffsetUp())
        {
            locationY = -1;
        }

        if (charAniCtrl.IsFreeze() == false)
        {
            if ((locationX == 0) && (locationY == 0))
            {
                SetAction(CodeDefine.STAND, null, false, 0);
            }
            else
            {
                SetAction(CodeDefine.MOVE, null, false, 0);
            }
        }

        charAniCtrl.SetMoveLocation(locationX, locationY);

        // Offset by HP: below 50 percent it is 100. From 50 to 80 percent it is reset to 100 on
        // each call and set to 0 on calls where intervalOffsetTimer (0.6 seconds) has passed.
        // Above 80 percent it keeps its value.
        float tmpHp = (GetComponent<CharData>().hp / GetComponent<CharData>().hpMax);

        if (0.5f > tmpHp)
        {
            intervalOffSet = ZIGZAG_MAX_OFFSET_H;
        }
        else if (0.8f > tmpHp)
        {
            intervalOffSet = ZIGZAG_MAX_OFFSET_H;

            if (Time.time > intervalOffsetTimer)
            {
                intervalOffsetTimer = Time.time + ZIGZAG_CHANGE_TIME * 0.3f;

                if (intervalOffSet == ZIGZAG_MAX_OFFSET_H)
                {
                    intervalOffSet = 0;
                }
                else
                {
                    intervalOffSet = ZIGZAG_MAX_OFFSET_H;
                }
            }
        }
    }

    /// <summary>
    /// Approaches on x as MoveAI does while weaving on y around target.y + zigzagOffset.
    /// </summary>
    private void ZigzagMoveAI()
    {
        posX = GetComponent<Transform>().position.x;
        posY = GetComponent<Transform>().position.y - charAniCtrl.GetHeight();
        posZ = GetComponent<Transform>().position.z;

        if (detectGO != null)
        {
            Vector3 tmpPosition = detectGO.GetComponent<Transform>().position;

            if (charAniCtrl.GetHeight() == 0)
            {
                if (posX > tmpPosition.x + rangeX)
                {
                    locationX = -1;
                }
                else if (posX < tmpPosition.x - rangeX)
                {
                    locationX = 1;
                }
                else
                {
                    locationX = 0;
                }

                // A positive offset climbs until target.y + offset is reached, then flips to a
                // negative offset of 50 to 100. Example: with target y 200 and offset 70, the
                // enemy climbs to 270 and then heads 50 to 100 below 200. With offset 0 the
                // descending branch runs first.
                if (zigzagOffset > 0)
                {
                    if (posY < tmpPosition.y + zigzagOffset)
                    {
                        locationY = 1;
                    }
                    else
                    {
                        locationY = -1;

                        zigzagChangeTimer = Time.time + ZIGZAG_CHANGE_TIME;
                        if (zigzagOffset > 0)
                        {
                            zigzagOffset = -Random.Range(50f, ZIGZAG_MAX_OFFSET_H);
                        }
                        else
                        {
                            zigzagOffset = Random.Range(50f, ZIGZAG_MAX_OFFSET_H);
                        }
                    }
                }
                else
                {
                    if (posY > tmpPosition.y + zigzagOffset)
                    {
                        locationY = -1;
                    }
                    else
                    {
                        locationY = 1;

                        zigzagChangeTimer = Time.time + ZIGZAG_CHANGE_TIME;
                        if (zigzagOffset > 0)
                        {
                            zigzagOffset = -Random.Range(50f, ZIGZAG_MAX_OFFSET_H);
                        }
                        else
                        {
                            zigzagOffset = Random.Range(50f, ZIGZAG_MAX_OFFSET_H);
                        }
                    }
                }
            }
            else
            {
                locationX = 0;
                locationY = 0;
            }

            if (locationX < 0)
            {
                charAniCtrl.SetHeadLocation(CodeDefine.LEFT);
            }
            else if (locationX > 0)
            {
                charAniCtrl.SetHeadLocation(CodeDefine.RIGHT);
            }
            else
            {
                if (posX > tmpPosition.x)
                {
                    charAniCtrl.SetHeadLocation(CodeDefine.LEFT);
                }
                else if (posX < tmpPosition.x)
                {
                    charAniCtrl.SetHeadLocation(CodeDefine.RIGHT);
                }
            }

        }
        else
        {
            locationX = 0;
            locationY= 0;


            if (GetComponent<CharData>().team == CodeDefine.FRIEND)
            {
                charAniCtrl.SetHeadLocation(CodeDefine.RIGHT);
            }
            else
            {
                charAniCtrl.SetHeadLocation(CodeDefine.LEFT);
            }

        }

        if (charAniCtrl.GetHeight() != 0)
        {
            if (gameObject.transform.position.x < btlCtrl.GetPlayHero().transform.position.x)
            {
                charAniCtrl.SetHeadLocation(CodeDefine.RIGHT);
            }
            else
            {
                charAniCtrl.SetHeadLocation(CodeDefine.LEFT);
            }

        }

        // Uses the same move and wait cycle, lane limits and haste as MoveAI.
        if (movingTime > 0)
        {
            movingTime -= Time.deltaTime;
            if (movingTime < 0)
            {
                movingTime = 0;
                waitngTime = waitngTimer;
            }

        }
        else
        {
            locationX = 0;
            locationY = 0;

            if (waitngTime > 0)
            {
                waitngTime -= Time.deltaTime;
                if (waitngTime < 0)
                {
                    waitngTime = 0;
                    movingTime = movingTimer;
                }
            }
        }

        if (posY + locationY < btlCtrl.GetPlayHeroBasePosY() - btlCtrl.GetScreenOffsetDown())
        {
            locationY = 1;
        }

        if (posY + locationY > btlCtrl.GetPlayHeroBasePosY() + btlCtrl.GetScreenOffsetUp())
        {
            locationY = -1;
        }

        if (charAniCtrl.IsFreeze() == false)
        {
            if ((locationX == 0) && (locationY == 0))
            {
                SetAction(CodeDefine.STAND, null, false, 0);
            }
            else
            {
                SetAction(CodeDefine.MOVE, null, false, 0);
            }
        }

        if (haistTime > 0)
        {
            haistSpeed = 2 * haistTime / HAIST_TIME_MAX;
            if (haistSpeed < 1)
                haistSpeed = 1;

            locationX *= haistSpeed;
            locationY *= haistSpeed;

            haistTime -= Time.deltaTime;
            if (haistTime < 1f)
                haistTime = 0f;
        }

        charAniCtrl.SetMoveLocation(locationX, locationY);

        // The offset also flips every ZIGZAG_CHANGE_TIME even when its edge was not reached.
        if (Time.time > zigzagChangeTimer)
        {
            zigzagChangeTimer = Time.time + ZIGZAG_CHANGE_TIME;
            if (zigzagOffset > 0)
            {
                zigzagOffset = - Random.Range(50f, ZIGZAG_MAX_OFFSET_H);
            }
            else
            {
                zigzagOffset = Random.Range(50f, ZIGZAG_MAX_OFFSET_H);
            }
        }
    }

    /// <summary>
    /// Absolute x distance. A null target returns 100000000, which fails every reach test.
    /// </summary>
    public float GetLengthX(GameObject tgt_go, GameObject base_go)
    {
        if (tgt_go == null)
        {
            return 100000000;
        }

        float tmp = tgt_go.GetComponent<Transform>().position.x - base_go.GetComponent<Transform>().position.x;

        if (tmp < 0)
        {
            tmp *= -1;
        }

        return tmp;
    }

    /// <summary>
    /// Absolute y distance, with the same large result for a null target.
    /// </summary>
    public float GetLengthY(GameObject tgt_go, GameObject base_go)
    {
        if (tgt_go == null)
        {
            return 100000000;
        }

        float tmp = tgt_go.GetComponent<Transform>().position.y - base_go.GetComponent<Transform>().position.y;

        if (tmp < 0)
        {
            tmp *= -1;
        }

        return tmp;
    }


    /// <summary>
    /// Swaps the animation set by type: monsters and bosses use the monster names and path with
    /// false, bots and enemy bots use the soldier names with true, and all else uses the hero names
    /// with true. It finds its own references, so it can run before Start.
    /// </summary>
    public void ChangeCharacter(int char_type, int char_id)
    {
        if (btlCtrl == null)
        {
            btlCtrl = GameObject.Find("BattleControl").GetComponent<BattleControl>();
        }

        if (charAniCtrl == null)
        {
            charAniCtrl = GetComponent<CharacterAniController>();
        }

        if (char_type == CodeDefine.CHARTYPE_MONSTER || char_type == CodeDefine.CHARTYPE_BOSS)
            charAniCtrl.ChangeAniCollection(Xmls.Instance.monsterNames[char_id].bundlePack, btlCtrl.ReturnMonsterPath(char_id), false);
        else if (char_type == CodeDefine.CHARTYPE_BOT || char_type == CodeDefine.CHARTYPE_ENEMYBOT)
            charAniCtrl.ChangeAniCollection(Xmls.Instance.soldierNames[char_id].bundlePack, btlCtrl.ReturnBotPath(char_id), true);
        else
            charAniCtrl.ChangeAniCollection(Xmls.Instance.heroNames[char_id].bundlePack, btlCtrl.ReturnHeroPath(char_id), true);
    }

    /// <summary>
    /// Stores order only.
    /// </summary>
    public void InitAI( int order)
    {
        this.order = order;
    }

    /// <summary>
    /// Slot 0 reads coolBase and slots 1 to 3 read coolA1 to coolA3. A slot is ready only at
    /// exactly 0, which LateUpdate's clamps ensure, and any other slot is never ready.
    /// </summary>
    private bool CheckCoolTime(int btn_idx)
    {
        if (btn_idx == 0)
        {
            if (charData.coolBase == 0)
                return true;
            else
                return false;
        }

        if (btn_idx == 1)
        {
            if (charData.coolA1 == 0)
                return true;
            else
                return false;
        }

        if (btn_idx == 2)
        {
            if (charData.coolA2 == 0)
                return true;
            else
                return false;
        }

        if (btn_idx == 3)
        {
            if (charData.coolA3 == 0)
                return true;
            else
                return false;
        }

        return false;
    }

    /// <summary>
    /// While stunned, any requested action is replaced by STAND.
    /// </summary>
    public void SetAction(int act_code, CharacterSkill skill, bool isSkill, int skill_btn_idx)
    {
        if (charAniCtrl.GetIsStun() == false)
        {
            charAniCtrl.SetAniAction(act_code, skill, isSkill, skill_btn_idx);
        }
        else
        {
            charAniCtrl.SetAniAction(CodeDefine.STAND, null, false, 0);
        }
    }

    /// <summary>
    /// Adds val, negative for damage, and clamps hp to the range 0 to hpMax.
    /// </summary>
    public void AddHP(float val)
    {
        charData.hp += val;

        if (charData.hp > charData.hpMax)
        {
            charData.hp = charData.hpMax;
        }

        if (charData.hp < 0)
        {
            charData.hp = 0;
        }
    }

    /// <summary>
    /// Drops references to other objects when this component is destroyed.
    /// </summary>
    void OnDestroy()
    {
        btlCtrl = null;
        detectGO = null;
        aniGO = null;
        charData = null;
        charAniCtrl = null;
        groupLeader = null;
    }
}
