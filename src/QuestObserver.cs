/*
 * Runs the quest loop. Game code reports actions through the static SendQuestAction, which adds
 * progress to every unfinished quest whose current sub-quest has a goal tagged with that action's
 * enum name. Once a second, while the map is idle on its main menu and no reward, quest menu or
 * hero card object is active, Update walks the player's quest list. It shows a reward for the
 * first quest whose goals are all met, moves rewarded quests on with NextSubQuest, and removes
 * quests that have no further sub-quest. CheckNewQuest hands out quests whose prerequisite is a
 * given quest number (-1 for starting quests), one per call. Both NextSubQuest and CheckNewQuest
 * credit goals the player already meets and send a pipe-separated progress line to the server.
 */
using UnityEngine;
using System;

/// <summary>
/// The only instance state is the tick timestamp. Everything else the methods read or write is
/// shared singleton or static state: UserData.Instance, Xmls.Instance, AppGlobals, MapManager and
/// MapUIManager flags. The static methods work on that shared state whichever object calls them,
/// while Update runs only on an active instance.
/// </summary>
public class QuestObserver : MonoBehaviour
{
    /// <summary>
    /// Time of the last quest tick. Start sets it, and Update resets it only after every gate and
    /// the one-second check pass. While a gate blocks, it keeps its old value, so the first frame
    /// after the gates open normally runs a tick at once: gates closed for ten seconds give a gap
    /// of about ten seconds on the first open frame.
    /// </summary>
    private DateTime     updateTime;

    /// <summary>
    /// Each member name doubles as a goal tag. SendQuestAction turns the member into its name with
    /// Enum.GetName and compares that string with the tags in the sub-quest data, so renaming or
    /// misspelling a member means it no longer matches any goal. NextSubQuest and CheckNewQuest
    /// also compare tags against hard-coded strings that must equal these names. Numeric values
    /// follow declaration order, so inserting a member shifts every later value.
    /// </summary>
    public enum QuestAction : int
    {
        /// <summary>
        /// The explicit 0 anchors the sequence, and each following member is one more than the one
        /// before it.
        /// </summary>
        QA_Bd_Move = 0 ,
        QA_Bd_Rotate ,
        QA_Farm_Install ,
        QA_Farm_Make_Boori ,
        QA_Farm_Harvest_Boori ,
        QA_Farm_Make_Potato ,
        QA_Farm_Harvest_Potato ,
        QA_Farm_Harvest_Corn ,
        QA_Farm_Harvest_Tomato ,
        QA_Farm_Harvest_Grape ,
        QA_Farm_Harvest_Apple ,
        QA_Farm_Harvest_Moo ,
        QA_Farm_Harvest_Carrot ,
        QA_Farm_Upgrade ,
        QA_Farm_Upgrade_Lv2 ,
        QA_Farm_Upgrade_Lv3 ,
        QA_Farm_Upgrade_Lv4 ,
        QA_Farm_Upgrade_Lv5 ,
        QA_Log_Install ,
        QA_Log_Harvest_Bamboo ,
        QA_Log_Harvest_BambooFile ,
        QA_Log_Harvest_Log ,
        QA_Log_Harvest_LogFile ,
        QA_Log_Harvest_HalfWood ,
        QA_Log_Harvest_HalfWoodFile ,
        QA_Log_Harvest_PlyWood ,
        QA_Log_Harvest_PlyWoodFile ,
        QA_Log_Upgrade ,
        QA_Log_Upgrade_Lv2,
        QA_Log_Upgrade_Lv3,
        QA_Log_Upgrade_Lv4,
        QA_Log_Upgrade_Lv5,
        QA_Stock_Install ,
        QA_Stock_Harvest_Rabbit ,
        QA_Stock_Harvest_Chicken ,
        QA_Stock_Harvest_Duck ,
        QA_Stock_Harvest_Goat ,
        QA_Stock_Harvest_Sheep ,
        QA_Stock_Harvest_Pig ,
        QA_Stock_Harvest_Horse ,
        QA_Stock_Harvest_Cow ,
        QA_Stock_Upgrade ,
        QA_Stock_Upgrade_Lv2,
        QA_Stock_Upgrade_Lv3,
        QA_Stock_Upgrade_Lv4,
        QA_Stock_Upgrade_Lv5,
        QA_Mine_Install ,
        QA_Mine_Harvest_Coal ,
        QA_Mine_Harvest_Iron ,
        QA_Mine_Harvest_Silver ,
        QA_Mine_Harvest_Gold ,
        QA_Mine_Harvest_Emerald ,
        QA_Mine_Harvest_Ruby ,
        QA_Mine_Harvest_Saphaire ,
        QA_Mine_Harvest_Diamond ,
        QA_Mine_Upgrade ,
        QA_Mine_Upgrade_Lv2 ,
        QA_Mine_Upgrade_Lv3 ,
        QA_Mine_Upgrade_Lv4 ,
        QA_Mine_Upgrade_Lv5 ,
        QA_Land_Expand_Lv1 ,
        QA_Land_Expand_Lv2 ,
        QA_Land_Expand_Lv3 ,
        QA_Land_Expand_Lv4 ,
        QA_Land_Expand_Lv5 ,
        QA_Land_Expand_Lv6 ,
        QA_Land_Expand_Lv7 ,
        QA_Land_Expand_Lv8 ,
        QA_Land_Expand_Lv9 ,
        QA_Land_Expand_Lv10 ,
        QA_ProductSkill_Corn_Lv2 ,
        QA_ProductSkill_Tomato_Lv2 ,
        QA_ProductSkill_Grape_Lv2 ,
        QA_ProductSkill_Grape_Lv3 ,
        QA_ProductSkill_Apple_Lv2 ,
        QA_ProductSkill_Apple_Lv3 ,
        QA_ProductSkill_Moo_Lv5 ,
        QA_ProductSkill_Carrot_Lv5 ,
        QA_ProductSkill_Log_Lv2 ,
        QA_ProductSkill_LogFile_Lv2 ,
        QA_ProductSkill_HalfWood_Lv3 ,
        QA_ProductSkill_HalfWoodFile_Lv3 ,
        QA_ProductSkill_HalfWood_Lv5 ,
        QA_ProductSkill_HalfWoodFile_Lv5 ,
        QA_ProductSkill_Duck_Lv2 ,
        QA_ProductSkill_Goat_Lv2 ,
        QA_ProductSkill_Pig_Lv3 ,
        QA_ProductSkill_Sheep_Lv3 ,
        QA_ProductSkill_Horse_Lv5 ,
        QA_ProductSkill_Cow_Lv5 ,
        QA_ProductSkill_Silver_Lv2 ,
        QA_ProductSkill_Gold_Lv2 ,
        QA_ProductSkill_Emerald_Lv2 ,
        QA_ProductSkill_Emerald_Lv3 ,
        QA_ProductSkill_Ruby_Lv2 ,
        QA_ProductSkill_Ruby_Lv3 ,
        QA_ProductSkill_Diamond_Lv5 ,
        QA_ProductSkill_Saphaire_Lv5 ,
        QA_ProductRotten_Boori ,
        QA_ProductRotten_Potato ,
        QA_ProductRotten_Bamboo ,
        QA_ProductRotten_BambooFile ,
        QA_ProductRotten_Rabbit ,
        QA_ProductRotten_Chicken ,
        QA_ProductRotten_Coal ,
        QA_ProductRotten_Iron ,
        QA_Deco_LogTree_Install ,
        QA_Deco_FineTree_Install ,
        QA_Deco_BambooTree_Install ,
        QA_Deco_GinkgoTree_Install ,
        QA_Deco_MapleTree_Install ,
        QA_Deco_YajaTree_Install ,
        QA_Deco_AppleTree_Install ,
        QA_Deco_HoyaTree_Install ,
        QA_Deco_LetterNumber_Install ,
        QA_Deco_LetterAlphabet_Install ,
        QA_Deco_ClockTower_Install ,
        QA_Deco_PisaTower_Install ,
        QA_Deco_LetterBox_Install ,
        QA_Deco_Rose_Install ,
        QA_Deco_FlowerShop_Install ,
        QA_Deco_RedRoofHouse_Install ,
        QA_Deco_StreetLight_Install ,
        QA_Gold_100000Over ,
        QA_Gold_300000Over ,
        QA_Gold_500000Over ,
        QAB_Medical_Install ,
        QAB_Hero_Cure ,
        QAB_HeroTraining_Install ,
        QAB_Hero_Train ,
        QAB_Smelt_Install ,
        QAB_Item_Buy ,
        QAB_Item_Upgrade ,
        QAB_Dungion_Upgrade_Lv2 ,
        QAB_Dungion_Upgrade_Lv3 ,
        QAB_Dungion_Upgrade_Lv4 ,
        QAB_Stage_11_Easy_Clear ,
        QAB_Stage_11_Normal_Clear ,
        QAB_Stage_12_Easy_Clear ,
        QAB_Stage_12_Normal_Clear ,
        QAB_Stage_13_Easy_Clear ,
        QAB_Stage_13_Normal_Clear ,
        QAB_Stage_14_Easy_Clear ,
        QAB_Stage_14_Normal_Clear ,
        QAB_Stage_15_Easy_Clear ,
        QAB_Stage_15_Normal_Clear ,
        QAB_Stage_16_Easy_Clear ,
        QAB_Stage_16_Normal_Clear ,
        QAB_Stage_17_Easy_Clear ,
        QAB_Stage_17_Normal_Clear ,
        QAB_Stage_18_Easy_Clear ,
        QAB_Stage_18_Normal_Clear ,
        QAB_Stage_19_Easy_Clear ,
        QAB_Stage_19_Normal_Clear ,
        QAB_Stage_110_Easy_Clear ,
        QAB_Stage_110_Normal_Clear ,
        QAB_Stage_21_Easy_Clear ,
        QAB_Stage_21_Normal_Clear ,
        QAB_Stage_22_Easy_Clear ,
        QAB_Stage_22_Normal_Clear ,
        QAB_Stage_23_Easy_Clear ,
        QAB_Stage_23_Normal_Clear ,
        QAB_Stage_24_Easy_Clear ,
        QAB_Stage_24_Normal_Clear ,
        QAB_Stage_25_Easy_Clear ,
        QAB_Stage_25_Normal_Clear ,
        QAB_Stage_26_Easy_Clear ,
        QAB_Stage_26_Normal_Clear ,
        QAB_Stage_27_Easy_Clear ,
        QAB_Stage_27_Normal_Clear ,
        QAB_Stage_28_Easy_Clear ,
        QAB_Stage_28_Normal_Clear ,
        QAB_Stage_29_Easy_Clear ,
        QAB_Stage_29_Normal_Clear ,
        QAB_Stage_210_Easy_Clear ,
        QAB_Stage_210_Normal_Clear ,
        QAB_Stage_31_Easy_Clear ,
        QAB_Stage_31_Normal_Clear ,
        QAB_Stage_32_Easy_Clear ,
        QAB_Stage_32_Normal_Clear ,
        QAB_Stage_33_Easy_Clear ,
        QAB_Stage_33_Normal_Clear ,
        QAB_Stage_34_Easy_Clear ,
        QAB_Stage_34_Normal_Clear ,
        QAB_Stage_35_Easy_Clear ,
        QAB_Stage_35_Normal_Clear ,
        QAB_Stage_36_Easy_Clear ,
        QAB_Stage_36_Normal_Clear ,
        QAB_Stage_37_Easy_Clear ,
        QAB_Stage_37_Normal_Clear ,
        QAB_Stage_38_Easy_Clear ,
        QAB_Stage_38_Normal_Clear ,
        /// <summary>
        /// Unlike its neighbours, this member has no Easy or Normal part. A goal only counts it if
        /// the data tag is spelled exactly the same way.
        /// </summary>
        QAB_Stage_38_Clear ,
        QAB_Stage_39_Easy_Clear ,
        QAB_Stage_39_Normal_Clear ,
        QAB_Stage_310_Easy_Clear ,
        QAB_Stage_310_Normal_Clear ,
        QAB_Stage_41_Easy_Clear ,
        QAB_Stage_41_Normal_Clear ,
        QAB_Stage_42_Easy_Clear ,
        QAB_Stage_42_Normal_Clear ,
        QAB_Stage_43_Easy_Clear ,
        QAB_Stage_43_Normal_Clear ,
        QAB_Stage_44_Easy_Clear ,
        QAB_Stage_44_Normal_Clear ,
        QAB_Stage_45_Easy_Clear ,
        QAB_Stage_45_Normal_Clear ,
        QAB_Stage_46_Easy_Clear ,
        QAB_Stage_46_Normal_Clear ,
        QAB_Stage_47_Easy_Clear ,
        QAB_Stage_47_Normal_Clear ,
        QAB_Stage_48_Easy_Clear ,
        QAB_Stage_48_Normal_Clear ,
        QAB_Stage_49_Easy_Clear ,
        QAB_Stage_49_Normal_Clear ,
        QAB_Stage_410_Easy_Clear ,
        QAB_Stage_410_Normal_Clear ,
        QAB_TimeAttack_11_5Min ,
        QAB_TimeAttack_12_4Min30Sec ,
        QAB_TimeAttack_14_4Min ,
        QAB_TimeAttack_19_5Min ,
        QAB_TimeAttack_23_5Min ,
        QAB_TimeAttack_27_4Min ,
        QAB_TimeAttack_33_4Min ,
        QAB_TimeAttack_39_4Min ,
        QAB_TimeAttack_39_3Min30Sec ,
        QAB_TimeAttack_310_4Min ,
        QAB_TimeAttack_44_4Min ,
        QAB_TimeAttack_46_4Min ,
        QAB_TimeAttack_47_4Min ,
        QAB_TimeAttack_410_4Min ,
        QAB_GoblinSword01_Kill ,
        QAB_GoblinSpear01_Kill ,
        QAB_GoblinBow01_Kill ,
        QAB_OrcSword01_Kill ,
        QAB_OrcSpear01_Kill ,
        QAB_Golem01_Kill ,
        QAB_HobGoblin01_Kill ,
        QAB_GoblinSword02_Kill ,
        QAB_GoblinSpear02_Kill ,
        QAB_GoblinBow02_Kill ,
        QAB_OrcSword02_Kill ,
        QAB_OrcSpear02_Kill ,
        QAB_OrcBow02_Kill ,
        QAB_Ent02_Kill ,
        QAB_OrcLord02_Kill ,
        QAB_GoblinSword03_Kill ,
        QAB_GoblinSpear03_Kill ,
        QAB_OrcSword03_Kill ,
        QAB_WhiteBear03_Kill ,
        QAB_Yettie03_Kill ,
        QAB_GoblinSword04_Kill ,
        QAB_GoblinSpear04_Kill ,
        QAB_OrcSword04_Kill ,
        QAB_MagmaGolem04_Kill ,
        QAB_Ifrit_Kill ,
        QAB_OrcSword02_OrcSpear02_Kill ,
        QAB_Orc03All_Kill ,
        QAB_Goblin04All_Kill ,
        QAB_Orc04All_Kill ,
        QAB_Monster_Kill ,
        QAB_Destroy_Mass02 ,
        QAB_Destroy_Mass03 ,
        QAB_Destroy_Mass04 ,
        QAB_GetItem_Goblin_ToughLether ,
        QAB_GetItem_Goblin_BrokenClub ,
        QAB_GetItem_Goblin_Helmet ,
        QAB_GetItem_Goblin_UnderWear ,
        QAB_GetItem_Goblin_StrangeMap ,
        QAB_GetItem_Orc_RustySword ,
        QAB_GetItem_Orc_IronOre ,
        QAB_GetItem_Goblin_CrackedBow ,
        QAB_GetItem_Golem_Moss ,
        QAB_GetItem_Golem01_Core ,
        QAB_GetItem_SecretMail ,
        QAB_GetItem_ForestMap ,
        QAB_GetItem_WeedBunch ,
        QAB_GetItem_PoisonBottle ,
        QAB_GetItem_OrcMask ,
        QAB_GetItem_HeadBird ,
        QAB_GetItem_FishyMark ,
        QAB_GetItem_OrderPaper1 ,
        QAB_GetItem_OrderPaper2 ,
        QAB_GetItem_StrangeMap2 ,
        QAB_GetItem_WinterClose ,
        QAB_GetItem_EarPlug ,
        QAB_GetItem_Goblin_Leather ,
        QAB_GetItem_Spear_Armor ,
        QAB_GetItem_Spear_Horn ,
        QAB_GetItem_Orc_WinterClose ,
        QAB_GetItem_WhiteHair ,
        QAB_GetItem_WhiteBear_Leather ,
        QAB_GetItem_Goblin04_Helmet ,
        QAB_GetItem_Orc04_Armor ,
        QAB_GetItem_Orc04_Leather ,
        QAB_GetItem_MagmaGolemTrace ,
        QAB_GetItem_MagmaGolemPiece ,
        QAB_GetItem_MagmaGolemMark ,
        QAB_Hit_Count_30 ,
        QAB_Hit_Count_25 ,
        QAB_Hit_Count_20 ,
        QAB_Hit_Count_18 ,
        QAB_Hit_Count_16 ,
        QAB_Hit_Count_14 ,
        QAB_Hit_Count_12 ,
        QAB_Hit_Count_10 ,
        QAB_Hit_Count_8 ,
        QAB_Clear_Rank_B ,
        QAB_Clear_Rank_A ,
        QAB_Clear_Rank_S ,
        QAB_Action_Combo_4 ,
        QAB_Action_Combo_6 ,
        QAB_Action_Combo_8 ,
        QAB_Action_Combo_10 ,
        QAB_Action_Combo_12 ,
        QAB_Action_Combo_14 ,
        QAB_Action_Combo_16 ,
        QAB_Action_Combo_18 ,
        QAB_Action_Tag ,
        QAB_Use_Attack_SKill ,
        QAB_Use_Sub_SKill ,
        QAB_Use_Special_SKill ,
        /// <summary>
        /// Besides being reported directly, this action is also credited by NextSubQuest and
        /// CheckNewQuest when a new goal carries this tag and the hub reports a logged-in,
        /// non-guest session.
        /// </summary>
        QAS_Hub_Login ,
        QAS_Neighbor_Visit ,
        QAS_Neighbor_Support ,
        QAS_Neighbor_Steal ,
        QAS_Neighbor_Care ,
        QAS_Friendship_10 ,
        QAS_Friendship_30 ,
        QAS_Friendship_70 ,
        QAS_Friendship_100 ,
        QAS_Favorite_1 ,
        QAS_SendMsg ,
        QAS_SendItemMsg ,
        QAS_RandFriend_Add ,
        QAS_RandFriend_Visit ,
        QAS_FriendEA_30 ,
        QAS_FriendEA_50 ,
        /// <summary>
        /// These hero members are declared after the social ones, so their numeric values sit above
        /// every QAS value. Goal matching uses only their names, so the placement has no effect
        /// there.
        /// </summary>
        QAB_Item_Equip ,
        QAB_HeroStatPoint_Up ,
        QAB_HeroSkillPoint_Up ,
        QAB_HeroLevel_8 ,
        QAB_HeroLevel_20 ,
        QAB_HeroLevel_30 ,
        QAB_HeroStat_30 ,
        QAB_HeroStat_50 , 
        /// <summary>
        /// Last member, with value 346 given the declaration order above. No code in this class
        /// sends it as an action.
        /// </summary>
        QA_None,
    };

	//=======================================
	// Mono
	//=======================================
	void Start()
	{
		// Seeds the tick timestamp from the same NowTime clock that Update subtracts from, so the
		// first quest tick comes at least one second after Start.
		updateTime = UserData.Instance.NowTime();
	}

	/// <summary>
	/// Runs every frame but does quest work at most once per second, and only after a series of
	/// gates pass: cheap flags first, then scene lookups, then map and UI modes. A tick makes at
	/// most one visible quest step. It stops at the first quest that shows a reward or moves to a
	/// new sub-quest, though it can remove several finished quests in the same pass.
	/// </summary>
	void Update()
	{
        // Quest work waits until save data has loaded and the tutorial is completed. It also
        // pauses while isVisit is set, before the command centre is built, and while edit mode is
        // on. SendQuestAction makes the same command centre check on its own.
        if( !UserData.Instance.saveDataLoadCompleted ) return;
        if( !UserData.Instance.tutorialCompleted ) return;
        if( UserData.Instance.isVisit ) return;
        if( !MapManager.commandCenterBuilt ) return;
        if( MapUIManager.isEditMode ) return;
	
        // GameObject.Find returns only active objects with exactly these names. So the tick is
        // skipped while any of the three is present, and renaming those objects elsewhere would
        // remove this pause without any error.
        GameObject	rewardObj = GameObject.Find("MainReward");
        GameObject questMenuObj = GameObject.Find("QuestMenu");
        GameObject  cardObj     = GameObject.Find("HeroEffectCard(Clone)");
        if( rewardObj != null || questMenuObj != null || cardObj != null ) return;

        // Both manager objects are found by name on every frame that gets this far. If either is
        // missing, the tick is skipped and updateTime keeps its old value.
        GameObject mapManagerObj = GameObject.Find("Map Manager");
        GameObject mapUIMenuObj = GameObject.Find("Map Main UI");

        if( mapManagerObj == null || mapUIMenuObj == null )
            return;

        // Both objects must carry these components, since their fields are read on the next lines
        // without a check.
        MapManager mapManagerScript = mapManagerObj.GetComponent<MapManager>();
        MapUIManager mapUIManagerScript = mapUIMenuObj.GetComponent<MapUIManager>();

        // A quest step runs only in the map's Normal mode with the UI on its main menu. Any other
        // map mode or UI mode skips the tick.
        if( mapManagerScript.curMapMode != MapManager.MapMode.Normal ) return;
        if( mapUIManagerScript.curMapUIMod != MapUIManager.MapUIMod.MainMenu ) return;

        // Seconds since the last tick. For example, a last tick at 10.0 s and a current time of
        // 10.6 s give 0.6 and return early, while 11.2 s gives 1.2 and runs the tick.
        float timeGap = (float)(UserData.Instance.NowTime() - updateTime).TotalSeconds;

        if( timeGap < 1.0f ) return;

        // Reset before any quest work, so the next tick is measured from this point even when the
        // start-up branch below returns early.
        updateTime = UserData.Instance.NowTime();

        // While firstQuestCheck is set, normal quest processing is held back. Each tick offers at
        // most one starting quest through CheckNewQuest(-1), which clears the flag only on a call
        // that finds nothing left to add. With three starting quests this takes four ticks: three
        // that each add one quest and a fourth that clears the flag. While changedUserLevel is
        // below 5, nothing is offered and the flag stays set.
        if( UserData.Instance.firstQuestCheck )
        {
            if( UserData.Instance.changedUserLevel >= 5 )
            {
                CheckNewQuest(-1);
                // popsTimer is set to the first-delay constant on every such tick, including the
                // last one, which adds nothing and only clears the flag.
                AppGlobals.popsTimer = AppGlobals.POPSTIMER_GAP_FIRST_DELAY;
            }
            // Returning here in every case means ordinary quest steps start only on the tick after
            // firstQuestCheck has been cleared.
            return;
        }

        // Walks the list from the end. Removing the entry at index i then does not shift the
        // lower-index entries that are still to be visited.
        for( int i = UserData.Instance.myQuest.Count -1 ; i >= 0 ; i-- )
        {
            QuestData   qd = UserData.Instance.myQuest[i];

            // A quest flagged completed, which the branch below sets right after creating its
            // reward, now either moves to its next sub-quest or leaves the list.
            if( qd.completed )
            {
                int     idxQuest = Xmls.Instance.GetQuestArrayIndex(qd.questNo);
                int     idxSubQuest = Xmls.Instance.GetSubQuestIndex(qd.questNo, qd.subQuestNo);

                // NextSubQuest changes qd itself. It increments subQuestNo even when no further
                // sub-quest exists, so after a false result qd points past its last sub-quest and
                // is removed straight away.
                bool    bNextSubQuest = NextSubQuest(qd);

                // No further sub-quest. Remove the quest, offer at most one follow-up quest whose
                // preQuestNo equals this quest's number, and refresh the left-side quest icons.
                // There is no break, so the loop goes on to lower indices and several finished
                // quests can be removed in one tick.
                if( bNextSubQuest == false )
                {
                    UserData.Instance.UserRemoveMyQuest(qd);
                    CheckNewQuest(qd.questNo);
                    GameObject.Find("Map Main UI").GetComponent<MapUIManager>().LeftQuestIconRefresh();
                }
                else
                {
                    // A new sub-quest has started. Show its info effect and stop, so only one
                    // sub-quest change is presented per tick.
                    GameObject.Find("Map Main UI").GetComponent<MapUIManager>().CreateQuestInfoEffect(qd);
                    break;
                }
            }
            else
            {
                // For an unfinished quest, test whether every goal counter has reached its target
                // in the current sub-quest's data.
                bool    bSubQuestComplete = CheckSubQuestComplete(qd);

                if( bSubQuestComplete )
                {
                    // All goals are met. Create the reward, flag the quest completed so a later
                    // tick moves it on, and stop after this one quest. For example, counters [3,
                    // 2] against targets [3, 2] reach this point, while [3, 1] does not.
                    GameObject.Find("Map Main UI").GetComponent<MapUIManager>().CreateQuestReward(qd);
                    qd.completed = true;
                    break;
                }
            }
        }
	}

    /// <summary>
    /// Records one occurrence of an action against every unfinished quest in myQuest. For each
    /// quest it finds the current sub-quest's data. For every goal whose tag equals the action's
    /// enum name, it adds one to that goal's counter, unless the counter has already reached the
    /// target. A goal with target 3 at 2 goes to 3, and later reports leave it at 3. Completion is
    /// not decided here; Update's CheckSubQuestComplete sees the counters on its next tick.
    /// </summary>
    public static void SendQuestAction( QuestAction action )
    {
        // Before the command centre is built, actions are dropped, not queued. Earlier activity
        // then counts only through the state checks that NextSubQuest and CheckNewQuest make when
        // a sub-quest begins.
        if( !MapManager.commandCenterBuilt )
        {
            return;
        }

        foreach( QuestData  qd in UserData.Instance.myQuest )
        {
            // Completed quests are skipped, so a quest waiting to be moved on by Update gains no
            // further progress.
            if( qd.completed )
            {
                continue;
            }

            int     idxQuest = Xmls.Instance.GetQuestArrayIndex(qd.questNo);
            // Goal definitions come from the data row for the quest's current sub-quest number.
            // goalAchivement is indexed in step with that row's goals.
            int     idxSubQuest = Xmls.Instance.GetSubQuestIndex(qd.questNo, qd.subQuestNo);

            // Enum.GetName gives the member name as a string; for example,
            // QuestAction.QA_Farm_Harvest_Corn becomes "QA_Farm_Harvest_Corn". Goal tags in the
            // data must use this exact form.
            string  tag = Enum.GetName(typeof(QuestAction), action);

            // The loop count comes from the row's goalNum, while goalAchivement is indexed with
            // the same i. The counter array therefore needs at least that many entries.
            for( int i=0 ; i<Xmls.Instance.subQuests[idxSubQuest].goalNum; i++ )
            {
                if( Xmls.Instance.subQuests[idxSubQuest].goals[i].tag == tag )
                {
                    // The cap keeps a counter from passing its target. If two goals in one
                    // sub-quest share a tag, each gets its own increment from a single report.
                    if( qd.goalAchivement[i] < Xmls.Instance.subQuests[idxSubQuest].goals[i].goalNum )
                    {
                        qd.goalAchivement[i]++;
                        // A shared flag signalling that quest displays need refreshing. It is set
                        // only when a counter actually changed.
                        AppGlobals.isQuestRefresh = true;
                        
                        // 슈퍼퀘스트 진행도가 바꼈다면 슈퍼 퀘스트 리스트에 추가
                        bool    foundTargetQuest = false;

                        // Matches on quest number and sub-quest number together. qd is added to
                        // targetQuests only when no entry matches, so repeated reports for the
                        // same quest and sub-quest add it once.
                        for( int j = 0 ; j < AppGlobals.targetQuests.Count ; j++ )
                        {
                            if( qd.questNo == AppGlobals.targetQuests[j].questNo  &&  qd.subQuestNo == AppGlobals.targetQuests[j].subQuestNo)
                            {
                                foundTargetQuest = true;
                                break;
                            }
                        }   // per target quests

                        if( foundTargetQuest == false )
                        {
                            AppGlobals.targetQuests.Add(qd);
                        }

                        // The left quest icons are refreshed after each increment. The null check
                        // lets this method run even when the main UI object is not active in the
                        // scene.
                        GameObject  goMapUIMain = GameObject.Find("Map Main UI");
                        if( goMapUIMain != null )
                        {
                            goMapUIMain.GetComponent<MapUIManager>().LeftQuestIconRefresh();
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns true when every counter in qd.goalAchivement has reached the matching goal's target
    /// in the current sub-quest's data, and false at the first shortfall. The loop length comes
    /// from the counter array, so an empty array gives true at once. For example, counters [5, 0]
    /// against targets [5, 1] stop at index 1 and return false.
    /// </summary>
    public static bool CheckSubQuestComplete( QuestData qd )
    {
        int     idxSubQuest = Xmls.Instance.GetSubQuestIndex(qd.questNo, qd.subQuestNo);

        for( int i=0 ; i<qd.goalAchivement.Length ; i++ )
        {
            if( qd.goalAchivement[i] < Xmls.Instance.subQuests[idxSubQuest].goals[i].goalNum )
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Moves qd to sub-quest subQuestNo + 1. If data for that sub-quest exists, the counters are
    /// replaced with a zeroed array sized to its goals, completed is cleared, and goals the player
    /// already meets are credited from current game state. A progress line is then sent to the
    /// server and the method returns true. Otherwise it returns false with subQuestNo already
    /// incremented and nothing else changed.
    /// </summary>
    public static bool NextSubQuest( QuestData qd )
    {
        // Incremented before the lookup. Update treats a false result as the end of the quest and
        // removes it, so the increment is never undone.
        qd.subQuestNo++;

        int     idxSubQuest = Xmls.Instance.GetSubQuestIndex(qd.questNo, qd.subQuestNo);

        // Only an index greater than zero continues. Any other value from the lookup ends the
        // quest.
        if( idxSubQuest > 0 )
        {
            XmlData.XmlSubQuests    subQuest = Xmls.Instance.subQuests[idxSubQuest];

            // A fresh array replaces the old counters. Progress from the previous sub-quest never
            // carries over, and the array length follows this sub-quest's goal list.
            qd.goalAchivement = new int[subQuest.goals.Length];

            for( int i=0 ; i<subQuest.goals.Length; i++ )
            {
                qd.goalAchivement[i] = 0;
            }

            // Cleared before the crediting pass below. SendQuestAction skips quests flagged
            // completed, so it would otherwise ignore qd.
            qd.completed = false;

            // 다음 퀘스트에서 이미 완료된 조건인지 검사
            for( int i=0 ; i<subQuest.goals.Length; i++ )
            {
                // Each branch credits a goal that current state already satisfies by calling
                // SendQuestAction. That call adds one to every matching unfinished goal in
                // myQuest, not only qd's. One call moves a counter by one, so a goal with a target
                // above 1 is only partly credited. Tags with no branch here start at zero.
                if( subQuest.goals[i].tag == "QAS_Hub_Login" )
                {
                    // Credited only while the hub reports a logged-in session that is not a guest.
                    if( HubManager.Instance.loggedin && !HubManager.Instance.IsGuest() )
                        SendQuestAction(QuestAction.QAS_Hub_Login);
                }
                else if( subQuest.goals[i].tag == "QA_Farm_Install" )
                {
                    // The Building Manager object is looked up by name in each branch that needs
                    // it. CheckBuildNumLimit returning true for the given building type string is
                    // taken as this install goal being met.
                    BuildingManager     statueScript = GameObject.Find("Building Manager").GetComponent<BuildingManager>();

                    if( statueScript.CheckBuildNumLimit("farm") )
                        SendQuestAction(QuestAction.QA_Farm_Install);
                }
                else if( subQuest.goals[i].tag == "QA_Log_Install" )
                {
                    BuildingManager     statueScript = GameObject.Find("Building Manager").GetComponent<BuildingManager>();

                    if( statueScript.CheckBuildNumLimit("logging") )
                        SendQuestAction(QuestAction.QA_Log_Install);
                }
                else if( subQuest.goals[i].tag == "QA_Stock_Install" )
                {
                    BuildingManager     statueScript = GameObject.Find("Building Manager").GetComponent<BuildingManager>();

                    if( statueScript.CheckBuildNumLimit("stockfarm") )
                        SendQuestAction(QuestAction.QA_Stock_Install);
                }
                else if( subQuest.goals[i].tag == "QA_Mine_Install" )
                {
                    BuildingManager     statueScript = GameObject.Find("Building Manager").GetComponent<BuildingManager>();

                    if( statueScript.CheckBuildNumLimit("mine") )
                        SendQuestAction(QuestAction.QA_Mine_Install);
                }
                else if( subQuest.goals[i].tag == "QAB_Medical_Install" )
                {
                    BuildingManager     statueScript = GameObject.Find("Building Manager").GetComponent<BuildingManager>();
                    
                    // A non-null medical centre reference on the manager counts as the goal being
                    // met. The smelt branch below uses bdSmelt the same way.
                    if( statueScript.bdMedicalCenter != null )
                        SendQuestAction(QuestAction.QAB_Medical_Install);
                }
                else if( subQuest.goals[i].tag == "QAB_Smelt_Install" )
                {
                    BuildingManager     statueScript = GameObject.Find("Building Manager").GetComponent<BuildingManager>();
                    
                    if( statueScript.bdSmelt != null )
                        SendQuestAction(QuestAction.QAB_Smelt_Install);
                }
                else if( subQuest.goals[i].tag == "QA_Land_Expand_Lv1" )
                {
                    // Land goals compare the stored landLevel with the level in the tag. For
                    // example, landLevel 4 credits the Lv1 to Lv4 goals and leaves Lv5 and above
                    // at zero.
                    if( UserData.Instance.landLevel >= 1 )
                        SendQuestAction(QuestAction.QA_Land_Expand_Lv1);
                }
                else if( subQuest.goals[i].tag == "QA_Land_Expand_Lv2" )
                {
                    if( UserData.Instance.landLevel >= 2 )
                    {
                        SendQuestAction(QuestAction.QA_Land_Expand_Lv2);

                        // For this level only, the counter is also set straight to the target, so
                        // the goal is fully met whatever its goalNum. For example, with target 2
                        // and landLevel 3, SendQuestAction moves the counter from 0 to 1 and this
                        // line sets it to 2.
                        qd.goalAchivement[i] = subQuest.goals[i].goalNum;
                    }
                }
                else if( subQuest.goals[i].tag == "QA_Land_Expand_Lv3" )
                {
                    if( UserData.Instance.landLevel >= 3 )
                        SendQuestAction(QuestAction.QA_Land_Expand_Lv3);
                }
                else if( subQuest.goals[i].tag == "QA_Land_Expand_Lv4" )
                {
                    if( UserData.Instance.landLevel >= 4 )
                        SendQuestAction(QuestAction.QA_Land_Expand_Lv4);
                }
                else if( subQuest.goals[i].tag == "QA_Land_Expand_Lv5" )
                {
                    if( UserData.Instance.landLevel >= 5 )
                        SendQuestAction(QuestAction.QA_Land_Expand_Lv5);
                }
                else if( subQuest.goals[i].tag == "QA_Land_Expand_Lv6" )
                {
                    if( UserData.Instance.landLevel >= 6 )
                        SendQuestAction(QuestAction.QA_Land_Expand_Lv6);
                }
                else if( subQuest.goals[i].tag == "QA_Land_Expand_Lv7" )
                {
                    if( UserData.Instance.landLevel >= 7 )
                        SendQuestAction(QuestAction.QA_Land_Expand_Lv7);
                }
                else if( subQuest.goals[i].tag == "QA_Land_Expand_Lv8" )
                {
                    if( UserData.Instance.landLevel >= 8 )
                        SendQuestAction(QuestAction.QA_Land_Expand_Lv8);
                }
                else if( subQuest.goals[i].tag == "QA_Land_Expand_Lv9" )
                {
                    if( UserData.Instance.landLevel >= 9 )
                        SendQuestAction(QuestAction.QA_Land_Expand_Lv9);
                }
                else if( subQuest.goals[i].tag == "QA_Land_Expand_Lv10" )
                {
                    if( UserData.Instance.landLevel >= 10 )
                        SendQuestAction(QuestAction.QA_Land_Expand_Lv10);
                }
                else if( subQuest.goals[i].tag == "QA_Farm_Upgrade" )
                {
                    BuildingManager     statueScript = GameObject.Find("Building Manager").GetComponent<BuildingManager>();

                    // Upgrade goals are credited when CheckUpgradableProductBd returns false for
                    // the given building type and level. The plain upgrade tags for farm, logging,
                    // stockfarm and mine all pass level 5, the same value as their Lv5 tags.
                    if( statueScript.CheckUpgradableProductBd("farm", 5) == false )
                        SendQuestAction(QuestAction.QA_Farm_Upgrade);
                }
                else if( subQuest.goals[i].tag == "QA_Farm_Upgrade_Lv2" )
                {
                    BuildingManager     statueScript = GameObject.Find("Building Manager").GetComponent<BuildingManager>();

                    if( statueScript.CheckUpgradableProductBd("farm", 2) == false )
                        SendQuestAction(QuestAction.QA_Farm_Upgrade_Lv2);
                }
                else if( subQuest.goals[i].tag == "QA_Farm_Upgrade_Lv3" )
                {
                    BuildingManager     statueScript = GameObject.Find("Building Manager").GetComponent<BuildingManager>();

                    if( statueScript.CheckUpgradableProductBd("farm", 3) == false )
                        SendQuestAction(QuestAction.QA_Farm_Upgrade_Lv3);
                }
                else if( subQuest.goals[i].tag == "QA_Farm_Upgrade_Lv4" )
                {
                    BuildingManager     statueScript = GameObject.Find("Building Manager").GetComponent<BuildingManager>();

                    if( statueScript.CheckUpgradableProductBd("farm", 4) == false )
                        SendQuestAction(QuestAction.QA_Farm_Upgrade_Lv4);
                }
                else if( subQuest.goals[i].tag == "QA_Farm_Upgrade_Lv5" )
                {
                    BuildingManager     statueScript = GameObject.Find("Building Manager").GetComponent<BuildingManager>();

                    if( statueScript.CheckUpgradableProductBd("farm", 5) == false )
                        SendQuestAction(QuestAction.QA_Farm_Upgrade_Lv5);
                }
                else if( subQuest.goals[i].tag == "QA_Log_Upgrade" )
                {
                    BuildingManager     statueScript = GameObject.Find("Building Manager").GetComponent<BuildingManager>();

                    if( statueScript.CheckUpgradableProductBd("logging", 5) == false )
                        SendQuestAction(QuestAction.QA_Log_Upgrade);
                }
                else if( subQuest.goals[i].tag == "QA_Log_Upgrade_Lv2" )
                {
                    BuildingManager     statueScript = GameObject.Find("Building Manager").GetComponent<BuildingManager>();

                    if( statueScript.CheckUpgradableProductBd("logging", 2) == false )
                        SendQuestAction(QuestAction.QA_Log_Upgrade_Lv2);
                }
                else if( subQuest.goals[i].tag == "QA_Log_Upgrade_Lv3" )
                {
                    BuildingManager     statueScript = GameObject.Find("Building Manager").GetComponent<BuildingManager>();

                    if( statueScript.CheckUpgradableProductBd("logging", 3) == false )
                        SendQuestAction(QuestAction.QA_Log_Upgrade_Lv3);
                }
                else if( subQuest.goals[i].tag == "QA_Log_Upgrade_Lv4" )
                {
                    BuildingManager     statueScript = GameObject.Find("Building Manager").GetComponent<BuildingManager>();

                    if( statueScript.CheckUpgradableProductBd("logging", 4) == false )
                        SendQuestAction(QuestAction.QA_Log_Upgrade_Lv4);
                }
                else if( subQuest.goals[i].tag == "QA_Log_Upgrade_Lv5" )
                {
                    BuildingManager     statueScript = GameObject.Find("Building Manager").GetComponent<BuildingManager>();

                    if( statueScript.CheckUpgradableProductBd("logging", 5) == false )
                        SendQuestAction(QuestAction.QA_Log_Upgrade_Lv5);
                }
                else if( subQuest.goals[i].tag == "QA_Stock_Upgrade" )
                {
                    BuildingManager     statueScript = GameObject.Find("Building Manager").GetComponent<BuildingManager>();
                    
                    if( statueScript.CheckUpgradableProductBd("stockfarm", 5) == false )
                        SendQuestAction(QuestAction.QA_Stock_Upgrade);
                }
                else if( subQuest.goals[i].tag == "QA_Stock_Upgrade_Lv2" )
                {
                    BuildingManager     statueScript = GameObject.Find("Building Manager").GetComponent<BuildingManager>();
                    
                    if( statueScript.CheckUpgradableProductBd("stockfarm", 2) == false )
                        SendQuestAction(QuestAction.QA_Stock_Upgrade_Lv2);
                }
                else if( subQuest.goals[i].tag == "QA_Stock_Upgrade_Lv3" )
                {
                    BuildingManager     statueScript = GameObject.Find("Building Manager").GetComponent<BuildingManager>();
                    
                    if( statueScript.CheckUpgradableProductBd("stockfarm", 3) == false )
                        SendQuestAction(QuestAction.QA_Stock_Upgrade_Lv3);
                }
                else if( subQuest.goals[i].tag == "QA_Stock_Upgrade_Lv4" )
                {
                    BuildingManager     statueScript = GameObject.Find("Building Manager").GetComponent<BuildingManager>();
                    
                    if( statueScript.CheckUpgradableProductBd("stockfarm", 4) == false )
                        SendQuestAction(QuestAction.QA_Stock_Upgrade_Lv4);
                }
                else if( subQuest.goals[i].tag == "QA_Stock_Upgrade_Lv5" )
                {
                    BuildingManager     statueScript = GameObject.Find("Building Manager").GetComponent<BuildingManager>();
                    
                    if( statueScript.CheckUpgradableProductBd("stockfarm", 5) == false )
                        SendQuestAction(QuestAction.QA_Stock_Upgrade_Lv5);
                }
                else if( subQuest.goals[i].tag == "QA_Mine_Upgrade" )
                {
                    BuildingManager     statueScript = GameObject.Find("Building Manager").GetComponent<BuildingManager>();
                    
                    if( statueScript.CheckUpgradableProductBd("mine", 5) == false )
                        SendQuestAction(QuestAction.QA_Mine_Upgrade);
                }
                else if( subQuest.goals[i].tag == "QA_Mine_Upgrade_Lv2" )
                {
                    BuildingManager     statueScript = GameObject.Find("Building Manager").GetComponent<BuildingManager>();
                    
                    if( statueScript.CheckUpgradableProductBd("mine", 2) == false )
                        SendQuestAction(QuestAction.QA_Mine_Upgrade_Lv2);
                }
                else if( subQuest.goals[i].tag == "QA_Mine_Upgrade_Lv3" )
                {
                    BuildingManager     statueScript = GameObject.Find("Building Manager").GetComponent<BuildingManager>();
                    
                    if( statueScript.CheckUpgradableProductBd("mine", 3) == false )
                        SendQuestAction(QuestAction.QA_Mine_Upgrade_Lv3);
                }
                else if( subQuest.goals[i].tag == "QA_Mine_Upgrade_Lv4" )
                {
                    BuildingManager     statueScript = GameObject.Find("Building Manager").GetComponent<BuildingManager>();
                    
                    if( statueScript.CheckUpgradableProductBd("mine", 4) == false )
                        SendQuestAction(QuestAction.QA_Mine_Upgrade_Lv4);
                }
                else if( subQuest.goals[i].tag == "QA_Mine_Upgrade_Lv5" )
                {
                    BuildingManager     statueScript = GameObject.Find("Building Manager").GetComponent<BuildingManager>();
                    
                    if( statueScript.CheckUpgradableProductBd("mine", 5) == false )
                        SendQuestAction(QuestAction.QA_Mine_Upgrade_Lv5);
                }
                else if( subQuest.goals[i].tag == "QAB_Dungion_Upgrade_Lv2" )
                {
                    BuildingManager     statueScript = GameObject.Find("Building Manager").GetComponent<BuildingManager>();
                    
                    // Dungeon upgrade goals use the same check with the "dungeon" type string and
                    // levels 2 to 4.
                    if( statueScript.CheckUpgradableProductBd("dungeon", 2) == false )
                        SendQuestAction(QuestAction.QAB_Dungion_Upgrade_Lv2);
                }
                else if( subQuest.goals[i].tag == "QAB_Dungion_Upgrade_Lv3" )
                {
                    BuildingManager     statueScript = GameObject.Find("Building Manager").GetComponent<BuildingManager>();
                    
                    if( statueScript.CheckUpgradableProductBd("dungeon", 3) == false )
                        SendQuestAction(QuestAction.QAB_Dungion_Upgrade_Lv3);
                }
                else if( subQuest.goals[i].tag == "QAB_Dungion_Upgrade_Lv4" )
                {
                    BuildingManager     statueScript = GameObject.Find("Building Manager").GetComponent<BuildingManager>();
                    
                    if( statueScript.CheckUpgradableProductBd("dungeon", 4) == false )
                        SendQuestAction(QuestAction.QAB_Dungion_Upgrade_Lv4);
                }
                else if( subQuest.goals[i].tag == "QA_ProductSkill_Corn_Lv2" )
                {
                    // Product skill goals pass a product type and the number written in each
                    // branch to UserGetSkillLevel, and credit the goal when the result reaches the
                    // level in the tag. Some tags share an argument pair: the Grape Lv2 and Lv3
                    // goals both read Crop with 4, against thresholds 2 and 3.
                    if( UserData.Instance.UserGetSkillLevel(BdProductType.Crop, 2) >= 2 )
                        SendQuestAction(QuestAction.QA_ProductSkill_Corn_Lv2);
                }
                else if( subQuest.goals[i].tag == "QA_ProductSkill_Tomato_Lv2" )
                {
                    if( UserData.Instance.UserGetSkillLevel(BdProductType.Crop, 3) >= 2 )
                        SendQuestAction(QuestAction.QA_ProductSkill_Tomato_Lv2);
                }
                else if( subQuest.goals[i].tag == "QA_ProductSkill_Grape_Lv2" )
                {
                    if( UserData.Instance.UserGetSkillLevel(BdProductType.Crop, 4) >= 2 )
                        SendQuestAction(QuestAction.QA_ProductSkill_Grape_Lv2);
                }
                else if( subQuest.goals[i].tag == "QA_ProductSkill_Grape_Lv3" )
                {
                    if( UserData.Instance.UserGetSkillLevel(BdProductType.Crop, 4) >= 3 )
                        SendQuestAction(QuestAction.QA_ProductSkill_Grape_Lv3);
                }
                else if( subQuest.goals[i].tag == "QA_ProductSkill_Apple_Lv2" )
                {
                    if( UserData.Instance.UserGetSkillLevel(BdProductType.Crop, 5) >= 2 )
                        SendQuestAction(QuestAction.QA_ProductSkill_Apple_Lv2);
                }
                else if( subQuest.goals[i].tag == "QA_ProductSkill_Apple_Lv3" )
                {
                    if( UserData.Instance.UserGetSkillLevel(BdProductType.Crop, 5) >= 3 )
                        SendQuestAction(QuestAction.QA_ProductSkill_Apple_Lv3);
                }
                else if( subQuest.goals[i].tag == "QA_ProductSkill_Moo_Lv5" )
                {
                    if( UserData.Instance.UserGetSkillLevel(BdProductType.Crop, 6) >= 5 )
                        SendQuestAction(QuestAction.QA_ProductSkill_Moo_Lv5);
                }
                else if( subQuest.goals[i].tag == "QA_ProductSkill_Carrot_Lv5" )
                {
                    if( UserData.Instance.UserGetSkillLevel(BdProductType.Crop, 7) >= 5 )
                        SendQuestAction(QuestAction.QA_ProductSkill_Carrot_Lv5);
                }
                else if( subQuest.goals[i].tag == "QA_ProductSkill_Log_Lv2" )
                {
                    // Wood skills follow the same pattern. The HalfWood Lv3 and Lv5 tags both read
                    // Wood with 4, and the HalfWoodFile tags both read Wood with 5, each against
                    // its own threshold.
                    if( UserData.Instance.UserGetSkillLevel(BdProductType.Wood, 2) >= 2 )
                        SendQuestAction(QuestAction.QA_ProductSkill_Log_Lv2);
                }
                else if( subQuest.goals[i].tag == "QA_ProductSkill_LogFile_Lv2" )
                {
                    if( UserData.Instance.UserGetSkillLevel(BdProductType.Wood, 3) >= 2 )
                        SendQuestAction(QuestAction.QA_ProductSkill_LogFile_Lv2);
                }
                else if( subQuest.goals[i].tag == "QA_ProductSkill_HalfWood_Lv3" )
                {
                    if( UserData.Instance.UserGetSkillLevel(BdProductType.Wood, 4) >= 3 )
                        SendQuestAction(QuestAction.QA_ProductSkill_HalfWood_Lv3);
                }
                else if( subQuest.goals[i].tag == "QA_ProductSkill_HalfWoodFile_Lv3" )
                {
                    if( UserData.Instance.UserGetSkillLevel(BdProductType.Wood, 5) >= 3 )
                        SendQuestAction(QuestAction.QA_ProductSkill_HalfWoodFile_Lv3);
                }
                else if( subQuest.goals[i].tag == "QA_ProductSkill_HalfWood_Lv5" )
                {
                    if( UserData.Instance.UserGetSkillLevel(BdProductType.Wood, 4) >= 5 )
                        SendQuestAction(QuestAction.QA_ProductSkill_HalfWood_Lv5);
                }
                else if( subQuest.goals[i].tag == "QA_ProductSkill_HalfWoodFile_Lv5" )
                {
                    if( UserData.Instance.UserGetSkillLevel(BdProductType.Wood, 5) >= 5 )
                        SendQuestAction(QuestAction.QA_ProductSkill_HalfWoodFile_Lv5);
                }
                else if( subQuest.goals[i].tag == "QA_ProductSkill_Duck_Lv2" )
                {
                    // The Stock and Stone skill branches that follow use the same rule, each with
                    // the argument pair written in the branch.
                    if( UserData.Instance.UserGetSkillLevel(BdProductType.Stock, 2) >= 2 )
                        SendQuestAction(QuestAction.QA_ProductSkill_Duck_Lv2);
                }
                else if( subQuest.goals[i].tag == "QA_ProductSkill_Goat_Lv2" )
                {
                    if( UserData.Instance.UserGetSkillLevel(BdProductType.Stock, 3) >= 2 )
                        SendQuestAction(QuestAction.QA_ProductSkill_Goat_Lv2);
                }
                else if( subQuest.goals[i].tag == "QA_ProductSkill_Pig_Lv3" )
                {
                    if( UserData.Instance.UserGetSkillLevel(BdProductType.Stock, 5) >= 3 )
                        SendQuestAction(QuestAction.QA_ProductSkill_Pig_Lv3);
                }
                else if( subQuest.goals[i].tag == "QA_ProductSkill_Sheep_Lv3" )
                {
                    if( UserData.Instance.UserGetSkillLevel(BdProductType.Stock, 4) >= 3 )
                        SendQuestAction(QuestAction.QA_ProductSkill_Sheep_Lv3);
                }
                else if( subQuest.goals[i].tag == "QA_ProductSkill_Horse_Lv5" )
                {
                    if( UserData.Instance.UserGetSkillLevel(BdProductType.Stock, 6) >= 5 )
                        SendQuestAction(QuestAction.QA_ProductSkill_Horse_Lv5);
                }
                else if( subQuest.goals[i].tag == "QA_ProductSkill_Cow_Lv5" )
                {
                    if( UserData.Instance.UserGetSkillLevel(BdProductType.Stock, 7) >= 5 )
                        SendQuestAction(QuestAction.QA_ProductSkill_Cow_Lv5);
                }
                else if( subQuest.goals[i].tag == "QA_ProductSkill_Silver_Lv2" )
                {
                    if( UserData.Instance.UserGetSkillLevel(BdProductType.Stone, 2) >= 2 )
                        SendQuestAction(QuestAction.QA_ProductSkill_Silver_Lv2);
                }
                else if( subQuest.goals[i].tag == "QA_ProductSkill_Gold_Lv2" )
                {
                    if( UserData.Instance.UserGetSkillLevel(BdProductType.Stone, 3) >= 2 )
                        SendQuestAction(QuestAction.QA_ProductSkill_Gold_Lv2);
                }
                else if( subQuest.goals[i].tag == "QA_ProductSkill_Emerald_Lv2" )
                {
                    if( UserData.Instance.UserGetSkillLevel(BdProductType.Stone, 4) >= 2 )
                        SendQuestAction(QuestAction.QA_ProductSkill_Emerald_Lv2);
                }
                else if( subQuest.goals[i].tag == "QA_ProductSkill_Emerald_Lv3" )
                {
                    if( UserData.Instance.UserGetSkillLevel(BdProductType.Stone, 4) >= 3 )
                        SendQuestAction(QuestAction.QA_ProductSkill_Emerald_Lv3);
                }
                else if( subQuest.goals[i].tag == "QA_ProductSkill_Ruby_Lv2" )
                {
                    if( UserData.Instance.UserGetSkillLevel(BdProductType.Stone, 5) >= 2 )
                        SendQuestAction(QuestAction.QA_ProductSkill_Ruby_Lv2);
                }
                else if( subQuest.goals[i].tag == "QA_ProductSkill_Ruby_Lv3" )
                {
                    if( UserData.Instance.UserGetSkillLevel(BdProductType.Stone, 5) >= 3 )
                        SendQuestAction(QuestAction.QA_ProductSkill_Ruby_Lv3);
                }
                else if( subQuest.goals[i].tag == "QA_ProductSkill_Diamond_Lv5" )
                {
                    if( UserData.Instance.UserGetSkillLevel(BdProductType.Stone, 7) >= 5 )
                        SendQuestAction(QuestAction.QA_ProductSkill_Diamond_Lv5);
                }
                else if( subQuest.goals[i].tag == "QA_ProductSkill_Saphaire_Lv5" )
                {
                    if( UserData.Instance.UserGetSkillLevel(BdProductType.Stone, 6) >= 5 )
                        SendQuestAction(QuestAction.QA_ProductSkill_Saphaire_Lv5);
                }
                else if( subQuest.goals[i].tag == "QAB_HeroLevel_8" )
                {
                    // Credits the goal once if any hero in myHeroes has a level at or above the
                    // threshold. The break stops at the first such hero, so the goal gets one
                    // increment. An empty hero list gives no credit.
                    for( int j=0,count = UserData.Instance.myHeroes.Count; j<count; j++ )
                    {
                        if(UserData.Instance.myHeroes[j].level>=8)
                        {
                            SendQuestAction(QuestAction.QAB_HeroLevel_8);
                            break;
                        }
                    }
                }
                else if( subQuest.goals[i].tag == "QAB_HeroLevel_20" )
                {
                    for( int j=0,count = UserData.Instance.myHeroes.Count; j<count; j++ )
                    {
                        if(UserData.Instance.myHeroes[j].level>=20)
                        {
                            SendQuestAction(QuestAction.QAB_HeroLevel_20);
                            break;
                        }
                    }
                }
                else if( subQuest.goals[i].tag == "QAB_HeroLevel_30" )
                {
                    for( int j=0,count = UserData.Instance.myHeroes.Count; j<count; j++ )
                    {
                        if(UserData.Instance.myHeroes[j].level>=30)
                        {
                            SendQuestAction(QuestAction.QAB_HeroLevel_30);
                            break;
                        }
                    }
                }
                else if( subQuest.goals[i].tag == "QAB_HeroStat_30" )
                {
                    for( int j=0,count = UserData.Instance.myHeroes.Count; j<count; j++ )
                    {
                        // Stat goals apply the same first-match rule to
                        // CharacterData.GetUsedTotalHeroStat for each hero. For example, heroes at
                        // 12 and 35 credit the 30 goal on the second hero and leave the 50 goal
                        // untouched.
                        if(CharacterData.GetUsedTotalHeroStat (UserData.Instance.myHeroes[j])>=30)
                        {
                            SendQuestAction(QuestAction.QAB_HeroStat_30);
                            break;
                        }
                    }
                }
                else if( subQuest.goals[i].tag == "QAB_HeroStat_50" )
                {
                    for( int j=0,count = UserData.Instance.myHeroes.Count; j<count; j++ )
                    {
                        if(CharacterData.GetUsedTotalHeroStat (UserData.Instance.myHeroes[j])>=50)
                        {
                            SendQuestAction(QuestAction.QAB_HeroStat_50);
                            break;
                        }
                    }
                }
            }


            // 신규 서버 로그 : 퀘스트
            string  goalProgress_1 = "0";
            string  goalProgress_2 = "0";
            string  questType      = "Town";
            
            // The progress strings for the server log read counter/target for the first two goals,
            // and stay "0" when a goal does not exist; goals past the second are not reported.
            // They are built after the crediting pass, so credited progress is included. For
            // example, counters [1, 0] with targets [1, 5] give "1/1" and "0/5".
            if( qd.goalAchivement != null )
            {
                if( qd.goalAchivement.Length >= 1 )
                    goalProgress_1 = qd.goalAchivement[0] + "/" + subQuest.goals[0].goalNum;
                
                if( qd.goalAchivement.Length >= 2 )
                    goalProgress_2 = qd.goalAchivement[1] + "/" + subQuest.goals[1].goalNum;
            }
            
            // sortId 9999 selects the Battle label and 9998 the Social label. Every other sortId
            // is logged as Town.
            if( qd.sortId == 9999 )
            {
                questType = "Battle";
            }
            else if( qd.sortId == 9998 )
            {
                questType = "Social";
            }
            
            // Pipe-separated fields: a leading 1, quest number, sub-quest number, type label,
            // sub-quest title, a literal 0, then the two progress strings. For quest 12 at
            // sub-quest 3 this gives 1|12|3|Town|, the title, then |0|1/1|0/5.
            NetworkManager.CMD030( ( 1 ) + "|" + qd.questNo + "|" + qd.subQuestNo + "|" + questType + "|" + subQuest.titleText + "|"
                                   + "0" + "|" + goalProgress_1 + "|" + goalProgress_2 );
            
            // 퀘스트를 처리한 뒤 빠져나간다. 문제 발생 확률을 줄이기 위해서 하나씩 처리한다.
            return true;
        }

        // Reached only when no data row exists for the incremented sub-quest number.
        return false;
    }

    /// <summary>
    /// Scans quest data in order for quests with visible equal to 1, a preQuestNo equal to the
    /// argument, and no entry yet in myQuest, and adds the first one found. It creates the quest
    /// with QuestData.CreateQuest, stores it, credits goals already met, shows the give effect and
    /// returns true, so one call adds at most one quest. When nothing qualifies, it clears
    /// firstQuestCheck and returns false, which is how Update's start-up phase ends. Pass -1 for
    /// starting quests.
    /// </summary>
    public static bool CheckNewQuest( int preQuestNo )
    {
        // The order of Xmls.Instance.quests decides which eligible quest is given first when
        // several share the same prerequisite.
        foreach( XmlData.XmlQuests  data in Xmls.Instance.quests )
        {
            // The prerequisite comparison is exact. A quest with a different preQuestNo is never
            // offered by this call, even if its own prerequisite has been finished.
            if( data.visible == 1  &&  data.preQuestNo == preQuestNo )
            {
                bool    exist = false;

                // Presence is checked by questNo only. An entry for the quest at any sub-quest,
                // completed or not, prevents it from being added twice.
                foreach( QuestData  val in UserData.Instance.myQuest )
                {
                    if( val.questNo == data.questNo )
                    {
                        exist = true;
                    }
                }

                if( exist == false )
                {
                    // CreateQuest sets the starting sub-quest number and counters; the lookup
                    // below uses whatever subQuestNo it set.
                    QuestData   qd = QuestData.CreateQuest(data.questNo);
                    // Stored before the crediting pass, because SendQuestAction credits only
                    // quests it finds in myQuest.
                    UserData.Instance.UserAddMyQuest(qd);

                    int     idxSubQuest = Xmls.Instance.GetSubQuestIndex(qd.questNo, qd.subQuestNo);

                    // A zero index is accepted here. If no data row is found, the quest stays
                    // added and true is still returned, but with no crediting, give effect or log
                    // line.
                    if( idxSubQuest >= 0 )
                    {
                        XmlData.XmlSubQuests    subQuest = Xmls.Instance.subQuests[idxSubQuest];

                        // 다음 퀘스트에서 이미 완료된 조건인지 검사
                        for( int i=0 ; i<subQuest.goals.Length; i++ )
                        {
                            // Same state checks as in NextSubQuest, with the same one-increment
                            // rule and the same Lv2 land override. The hero level and hero stat
                            // tags have no branch in this list, so those goals start at zero for a
                            // newly given quest.
                            if( subQuest.goals[i].tag == "QAS_Hub_Login" )
                            {
                                if( HubManager.Instance.loggedin && !HubManager.Instance.IsGuest() )
                                    SendQuestAction(QuestAction.QAS_Hub_Login);
                            }
                            else if( subQuest.goals[i].tag == "QA_Farm_Install" )
                            {
                                BuildingManager     statueScript = GameObject.Find("Building Manager").GetComponent<BuildingManager>();

                                if( statueScript.CheckBuildNumLimit("farm") )
                                    SendQuestAction(QuestAction.QA_Farm_Install);
                            }
                            else if( subQuest.goals[i].tag == "QA_Log_Install" )
                            {
                                BuildingManager     statueScript = GameObject.Find("Building Manager").GetComponent<BuildingManager>();

                                if( statueScript.CheckBuildNumLimit("logging") )
                                    SendQuestAction(QuestAction.QA_Log_Install);
                            }
                            else if( subQuest.goals[i].tag == "QA_Stock_Install" )
                            {
                                BuildingManager     statueScript = GameObject.Find("Building Manager").GetComponent<BuildingManager>();

                                if( statueScript.CheckBuildNumLimit("stockfarm") )
                                    SendQuestAction(QuestAction.QA_Stock_Install);
                            }
                            else if( subQuest.goals[i].tag == "QA_Mine_Install" )
                            {
                                BuildingManager     statueScript = GameObject.Find("Building Manager").GetComponent<BuildingManager>();

                                if( statueScript.CheckBuildNumLimit("mine") )
                                    SendQuestAction(QuestAction.QA_Mine_Install);
                            }
                            else if( subQuest.goals[i].tag == "QAB_Medical_Install" )
                            {
                                BuildingManager     statueScript = GameObject.Find("Building Manager").GetComponent<BuildingManager>();

                                // As in NextSubQuest, a non-null building reference on the manager
                                // is taken as the install goal being met.
                                if( statueScript.bdMedicalCenter != null )
                                    SendQuestAction(QuestAction.QAB_Medical_Install);
                            }
                            else if( subQuest.goals[i].tag == "QAB_Smelt_Install" )
                            {
                                BuildingManager     statueScript = GameObject.Find("Building Manager").GetComponent<BuildingManager>();

                                if( statueScript.bdSmelt != null )
                                    SendQuestAction(QuestAction.QAB_Smelt_Install);
                            }
                            else if( subQuest.goals[i].tag == "QA_Land_Expand_Lv1" )
                            {
                                // landLevel is compared with the level in each tag, as in
                                // NextSubQuest.
                                if( UserData.Instance.landLevel >= 1 )
                                    SendQuestAction(QuestAction.QA_Land_Expand_Lv1);
                            }
                            else if( subQuest.goals[i].tag == "QA_Land_Expand_Lv2" )
                            {
                                if( UserData.Instance.landLevel >= 2 )
                                {
                                    SendQuestAction(QuestAction.QA_Land_Expand_Lv2);

                                    // As in NextSubQuest, the Lv2 land goal is set straight to its
                                    // target after the single increment.
                                    qd.goalAchivement[i] = subQuest.goals[i].goalNum;
                                }
                            }
                            else if( subQuest.goals[i].tag == "QA_Land_Expand_Lv3" )
                            {
                                if( UserData.Instance.landLevel >= 3 )
                                    SendQuestAction(QuestAction.QA_Land_Expand_Lv3);
                            }
                            else if( subQuest.goals[i].tag == "QA_Land_Expand_Lv4" )
                            {
                                if( UserData.Instance.landLevel >= 4 )
                                    SendQuestAction(QuestAction.QA_Land_Expand_Lv4);
                            }
                            else if( subQuest.goals[i].tag == "QA_Land_Expand_Lv5" )
                            {
                                if( UserData.Instance.landLevel >= 5 )
                                    SendQuestAction(QuestAction.QA_Land_Expand_Lv5);
                            }
                            else if( subQuest.goals[i].tag == "QA_Land_Expand_Lv6" )
                            {
                                if( UserData.Instance.landLevel >= 6 )
                                    SendQuestAction(QuestAction.QA_Land_Expand_Lv6);
                            }
                            else if( subQuest.goals[i].tag == "QA_Land_Expand_Lv7" )
                            {
                                if( UserData.Instance.landLevel >= 7 )
                                    SendQuestAction(QuestAction.QA_Land_Expand_Lv7);
                            }
                            else if( subQuest.goals[i].tag == "QA_Land_Expand_Lv8" )
                            {
                                if( UserData.Instance.landLevel >= 8 )
                                    SendQuestAction(QuestAction.QA_Land_Expand_Lv8);
                            }
                            else if( subQuest.goals[i].tag == "QA_Land_Expand_Lv9" )
                            {
                                if( UserData.Instance.landLevel >= 9 )
                                    SendQuestAction(QuestAction.QA_Land_Expand_Lv9);
                            }
                            else if( subQuest.goals[i].tag == "QA_Land_Expand_Lv10" )
                            {
                                if( UserData.Instance.landLevel >= 10 )
                                    SendQuestAction(QuestAction.QA_Land_Expand_Lv10);
                            }
                            else if( subQuest.goals[i].tag == "QA_Farm_Upgrade" )
                            {
                                BuildingManager     statueScript = GameObject.Find("Building Manager").GetComponent<BuildingManager>();

                                // The plain upgrade tags here also pass level 5, the same value as
                                // their Lv5 counterparts.
                                if( statueScript.CheckUpgradableProductBd("farm", 5) == false )
                                    SendQuestAction(QuestAction.QA_Farm_Upgrade);
                            }
                            else if( subQuest.goals[i].tag == "QA_Farm_Upgrade_Lv2" )
                            {
                                BuildingManager     statueScript = GameObject.Find("Building Manager").GetComponent<BuildingManager>();

                                if( statueScript.CheckUpgradableProductBd("farm", 2) == false )
                                    SendQuestAction(QuestAction.QA_Farm_Upgrade_Lv2);
                            }
                            else if( subQuest.goals[i].tag == "QA_Farm_Upgrade_Lv3" )
                            {
                                BuildingManager     statueScript = GameObject.Find("Building Manager").GetComponent<BuildingManager>();

                                if( statueScript.CheckUpgradableProductBd("farm", 3) == false )
                                    SendQuestAction(QuestAction.QA_Farm_Upgrade_Lv3);
                            }
                            else if( subQuest.goals[i].tag == "QA_Farm_Upgrade_Lv4" )
                            {
                                BuildingManager     statueScript = GameObject.Find("Building Manager").GetComponent<BuildingManager>();

                                if( statueScript.CheckUpgradableProductBd("farm", 4) == false )
                                    SendQuestAction(QuestAction.QA_Farm_Upgrade_Lv4);
                            }
                            else if( subQuest.goals[i].tag == "QA_Farm_Upgrade_Lv5" )
                            {
                                BuildingManager     statueScript = GameObject.Find("Building Manager").GetComponent<BuildingManager>();

                                if( statueScript.CheckUpgradableProductBd("farm", 5) == false )
                                    SendQuestAction(QuestAction.QA_Farm_Upgrade_Lv5);
                            }
                            else if( subQuest.goals[i].tag == "QA_Log_Upgrade" )
                            {
                                BuildingManager     statueScript = GameObject.Find("Building Manager").GetComponent<BuildingManager>();

                                if( statueScript.CheckUpgradableProductBd("logging", 5) == false )
                                    SendQuestAction(QuestAction.QA_Log_Upgrade);
                            }
                            else if( subQuest.goals[i].tag == "QA_Log_Upgrade_Lv2" )
                            {
                                BuildingManager     statueScript = GameObject.Find("Building Manager").GetComponent<BuildingManager>();

                                if( statueScript.CheckUpgradableProductBd("logging", 2) == false )
                                    SendQuestAction(QuestAction.QA_Log_Upgrade_Lv2);
                            }
                            else if( subQuest.goals[i].tag == "QA_Log_Upgrade_Lv3" )
                            {
                                BuildingManager     statueScript = GameObject.Find("Building Manager").GetComponent<BuildingManager>();

                                if( statueScript.CheckUpgradableProductBd("logging", 3) == false )
                                    SendQuestAction(QuestAction.QA_Log_Upgrade_Lv3);
                            }
                            else if( subQuest.goals[i].tag == "QA_Log_Upgrade_Lv4" )
                            {
                                BuildingManager     statueScript = GameObject.Find("Building Manager").GetComponent<BuildingManager>();

                                if( statueScript.CheckUpgradableProductBd("logging", 4) == false )
                                    SendQuestAction(QuestAction.QA_Log_Upgrade_Lv4);
                            }
                            else if( subQuest.goals[i].tag == "QA_Log_Upgrade_Lv5" )
                            {
                                BuildingManager     statueScript = GameObject.Find("Building Manager").GetComponent<BuildingManager>();

                                if( statueScript.CheckUpgradableProductBd("logging", 5) == false )
                                    SendQuestAction(QuestAction.QA_Log_Upgrade_Lv5);
                            }
                            else if( subQuest.goals[i].tag == "QA_Stock_Upgrade" )
                            {
                                BuildingManager     statueScript = GameObject.Find("Building Manager").GetComponent<BuildingManager>();

                                if( statueScript.CheckUpgradableProductBd("stockfarm", 5) == false )
                                    SendQuestAction(QuestAction.QA_Stock_Upgrade);
                            }
                            else if( subQuest.goals[i].tag == "QA_Stock_Upgrade_Lv2" )
                            {
                                BuildingManager     statueScript = GameObject.Find("Building Manager").GetComponent<BuildingManager>();

                                if( statueScript.CheckUpgradableProductBd("stockfarm", 2) == false )
                                    SendQuestAction(QuestAction.QA_Stock_Upgrade_Lv2);
                            }
                            else if( subQuest.goals[i].tag == "QA_Stock_Upgrade_Lv3" )
                            {
                                BuildingManager     statueScript = GameObject.Find("Building Manager").GetComponent<BuildingManager>();

                                if( statueScript.CheckUpgradableProductBd("stockfarm", 3) == false )
                                    SendQuestAction(QuestAction.QA_Stock_Upgrade_Lv3);
                            }
                            else if( subQuest.goals[i].tag == "QA_Stock_Upgrade_Lv4" )
                            {
                                BuildingManager     statueScript = GameObject.Find("Building Manager").GetComponent<BuildingManager>();

                                if( statueScript.CheckUpgradableProductBd("stockfarm", 4) == false )
                                    SendQuestAction(QuestAction.QA_Stock_Upgrade_Lv4);
                            }
                            else if( subQuest.goals[i].tag == "QA_Stock_Upgrade_Lv5" )
                            {
                                BuildingManager     statueScript = GameObject.Find("Building Manager").GetComponent<BuildingManager>();

                                if( statueScript.CheckUpgradableProductBd("stockfarm", 5) == false )
                                    SendQuestAction(QuestAction.QA_Stock_Upgrade_Lv5);
                            }
                            else if( subQuest.goals[i].tag == "QA_Mine_Upgrade" )
                            {
                                BuildingManager     statueScript = GameObject.Find("Building Manager").GetComponent<BuildingManager>();

                                if( statueScript.CheckUpgradableProductBd("mine", 5) == false )
                                    SendQuestAction(QuestAction.QA_Mine_Upgrade);
                            }
                            else if( subQuest.goals[i].tag == "QA_Mine_Upgrade_Lv2" )
                            {
                                BuildingManager     statueScript = GameObject.Find("Building Manager").GetComponent<BuildingManager>();

                                if( statueScript.CheckUpgradableProductBd("mine", 2) == false )
                                    SendQuestAction(QuestAction.QA_Mine_Upgrade_Lv2);
                            }
                            else if( subQuest.goals[i].tag == "QA_Mine_Upgrade_Lv3" )
                            {
                                BuildingManager     statueScript = GameObject.Find("Building Manager").GetComponent<BuildingManager>();

                                if( statueScript.CheckUpgradableProductBd("mine", 3) == false )
                                    SendQuestAction(QuestAction.QA_Mine_Upgrade_Lv3);
                            }
                            else if( subQuest.goals[i].tag == "QA_Mine_Upgrade_Lv4" )
                            {
                                BuildingManager     statueScript = GameObject.Find("Building Manager").GetComponent<BuildingManager>();

                                if( statueScript.CheckUpgradableProductBd("mine", 4) == false )
                                    SendQuestAction(QuestAction.QA_Mine_Upgrade_Lv4);
                            }
                            else if( subQuest.goals[i].tag == "QA_Mine_Upgrade_Lv5" )
                            {
                                BuildingManager     statueScript = GameObject.Find("Building Manager").GetComponent<BuildingManager>();

                                if( statueScript.CheckUpgradableProductBd("mine", 5) == false )
                                    SendQuestAction(QuestAction.QA_Mine_Upgrade_Lv5);
                            }
                            else if( subQuest.goals[i].tag == "QAB_Dungion_Upgrade_Lv2" )
                            {
                                BuildingManager     statueScript = GameObject.Find("Building Manager").GetComponent<BuildingManager>();

                                // The dungeon checks pass the "dungeon" type string with levels 2
                                // to 4, matching NextSubQuest.
                                if( statueScript.CheckUpgradableProductBd("dungeon", 2) == false )
                                    SendQuestAction(QuestAction.QAB_Dungion_Upgrade_Lv2);
                            }
                            else if( subQuest.goals[i].tag == "QAB_Dungion_Upgrade_Lv3" )
                            {
                                BuildingManager     statueScript = GameObject.Find("Building Manager").GetComponent<BuildingManager>();

                                if( statueScript.CheckUpgradableProductBd("dungeon", 3) == false )
                                    SendQuestAction(QuestAction.QAB_Dungion_Upgrade_Lv3);
                            }
                            else if( subQuest.goals[i].tag == "QAB_Dungion_Upgrade_Lv4" )
                            {
                                BuildingManager     statueScript = GameObject.Find("Building Manager").GetComponent<BuildingManager>();

                                if( statueScript.CheckUpgradableProductBd("dungeon", 4) == false )
                                    SendQuestAction(QuestAction.QAB_Dungion_Upgrade_Lv4);
                            }
                            else if( subQuest.goals[i].tag == "QA_ProductSkill_Corn_Lv2" )
                            {
                                // The second argument to UserGetSkillLevel and the threshold match
                                // the NextSubQuest branch for the same tag.
                                if( UserData.Instance.UserGetSkillLevel(BdProductType.Crop, 2) >= 2 )
                                    SendQuestAction(QuestAction.QA_ProductSkill_Corn_Lv2);
                            }
                            else if( subQuest.goals[i].tag == "QA_ProductSkill_Tomato_Lv2" )
                            {
                                if( UserData.Instance.UserGetSkillLevel(BdProductType.Crop, 3) >= 2 )
                                    SendQuestAction(QuestAction.QA_ProductSkill_Tomato_Lv2);
                            }
                            else if( subQuest.goals[i].tag == "QA_ProductSkill_Grape_Lv2" )
                            {
                                if( UserData.Instance.UserGetSkillLevel(BdProductType.Crop, 4) >= 2 )
                                    SendQuestAction(QuestAction.QA_ProductSkill_Grape_Lv2);
                            }
                            else if( subQuest.goals[i].tag == "QA_ProductSkill_Grape_Lv3" )
                            {
                                if( UserData.Instance.UserGetSkillLevel(BdProductType.Crop, 4) >= 3 )
                                    SendQuestAction(QuestAction.QA_ProductSkill_Grape_Lv3);
                            }
                            else if( subQuest.goals[i].tag == "QA_ProductSkill_Apple_Lv2" )
                            {
                                if( UserData.Instance.UserGetSkillLevel(BdProductType.Crop, 5) >= 2 )
                                    SendQuestAction(QuestAction.QA_ProductSkill_Apple_Lv2);
                            }
                            else if( subQuest.goals[i].tag == "QA_ProductSkill_Apple_Lv3" )
                            {
                                if( UserData.Instance.UserGetSkillLevel(BdProductType.Crop, 5) >= 3 )
                                    SendQuestAction(QuestAction.QA_ProductSkill_Apple_Lv3);
                            }
                            else if( subQuest.goals[i].tag == "QA_ProductSkill_Moo_Lv5" )
                            {
                                if( UserData.Instance.UserGetSkillLevel(BdProductType.Crop, 6) >= 5 )
                                    SendQuestAction(QuestAction.QA_ProductSkill_Moo_Lv5);
                            }
                            else if( subQuest.goals[i].tag == "QA_ProductSkill_Carrot_Lv5" )
                            {
                                if( UserData.Instance.UserGetSkillLevel(BdProductType.Crop, 7) >= 5 )
                                    SendQuestAction(QuestAction.QA_ProductSkill_Carrot_Lv5);
                            }
                            else if( subQuest.goals[i].tag == "QA_ProductSkill_Log_Lv2" )
                            {
                                if( UserData.Instance.UserGetSkillLevel(BdProductType.Wood, 2) >= 2 )
                                    SendQuestAction(QuestAction.QA_ProductSkill_Log_Lv2);
                            }
                            else if( subQuest.goals[i].tag == "QA_ProductSkill_LogFile_Lv2" )
                            {
                                if( UserData.Instance.UserGetSkillLevel(BdProductType.Wood, 3) >= 2 )
                                    SendQuestAction(QuestAction.QA_ProductSkill_LogFile_Lv2);
                            }
                            else if( subQuest.goals[i].tag == "QA_ProductSkill_HalfWood_Lv3" )
                            {
                                if( UserData.Instance.UserGetSkillLevel(BdProductType.Wood, 4) >= 3 )
                                    SendQuestAction(QuestAction.QA_ProductSkill_HalfWood_Lv3);
                            }
                            else if( subQuest.goals[i].tag == "QA_ProductSkill_HalfWoodFile_Lv3" )
                            {
                                if( UserData.Instance.UserGetSkillLevel(BdProductType.Wood, 5) >= 3 )
                                    SendQuestAction(QuestAction.QA_ProductSkill_HalfWoodFile_Lv3);
                            }
                            else if( subQuest.goals[i].tag == "QA_ProductSkill_HalfWood_Lv5" )
                            {
                                if( UserData.Instance.UserGetSkillLevel(BdProductType.Wood, 4) >= 5 )
                                    SendQuestAction(QuestAction.QA_ProductSkill_HalfWood_Lv5);
                            }
                            else if( subQuest.goals[i].tag == "QA_ProductSkill_HalfWoodFile_Lv5" )
                            {
                                if( UserData.Instance.UserGetSkillLevel(BdProductType.Wood, 5) >= 5 )
                                    SendQuestAction(QuestAction.QA_ProductSkill_HalfWoodFile_Lv5);
                            }
                            else if( subQuest.goals[i].tag == "QA_ProductSkill_Duck_Lv2" )
                            {
                                if( UserData.Instance.UserGetSkillLevel(BdProductType.Stock, 2) >= 2 )
                                    SendQuestAction(QuestAction.QA_ProductSkill_Duck_Lv2);
                            }
                            else if( subQuest.goals[i].tag == "QA_ProductSkill_Goat_Lv2" )
                            {
                                if( UserData.Instance.UserGetSkillLevel(BdProductType.Stock, 3) >= 2 )
                                    SendQuestAction(QuestAction.QA_ProductSkill_Goat_Lv2);
                            }
                            else if( subQuest.goals[i].tag == "QA_ProductSkill_Pig_Lv3" )
                            {
                                if( UserData.Instance.UserGetSkillLevel(BdProductType.Stock, 5) >= 3 )
                                    SendQuestAction(QuestAction.QA_ProductSkill_Pig_Lv3);
                            }
                            else if( subQuest.goals[i].tag == "QA_ProductSkill_Sheep_Lv3" )
                            {
                                if( UserData.Instance.UserGetSkillLevel(BdProductType.Stock, 4) >= 3 )
                                    SendQuestAction(QuestAction.QA_ProductSkill_Sheep_Lv3);
                            }
                            else if( subQuest.goals[i].tag == "QA_ProductSkill_Horse_Lv5" )
                            {
                                if( UserData.Instance.UserGetSkillLevel(BdProductType.Stock, 6) >= 5 )
                                    SendQuestAction(QuestAction.QA_ProductSkill_Horse_Lv5);
                            }
                            else if( subQuest.goals[i].tag == "QA_ProductSkill_Cow_Lv5" )
                            {
                                if( UserData.Instance.UserGetSkillLevel(BdProductType.Stock, 7) >= 5 )
                                    SendQuestAction(QuestAction.QA_ProductSkill_Cow_Lv5);
                            }
                            else if( subQuest.goals[i].tag == "QA_ProductSkill_Silver_Lv2" )
                            {
                                if( UserData.Instance.UserGetSkillLevel(BdProductType.Stone, 2) >= 2 )
                                    SendQuestAction(QuestAction.QA_ProductSkill_Silver_Lv2);
                            }
                            else if( subQuest.goals[i].tag == "QA_ProductSkill_Gold_Lv2" )
                            {
                                if( UserData.Instance.UserGetSkillLevel(BdProductType.Stone, 3) >= 2 )
                                    SendQuestAction(QuestAction.QA_ProductSkill_Gold_Lv2);
                            }
                            else if( subQuest.goals[i].tag == "QA_ProductSkill_Emerald_Lv2" )
                            {
                                if( UserData.Instance.UserGetSkillLevel(BdProductType.Stone, 4) >= 2 )
                                    SendQuestAction(QuestAction.QA_ProductSkill_Emerald_Lv2);
                            }
                            else if( subQuest.goals[i].tag == "QA_ProductSkill_Emerald_Lv3" )
                            {
                                if( UserData.Instance.UserGetSkillLevel(BdProductType.Stone, 4) >= 3 )
                                    SendQuestAction(QuestAction.QA_ProductSkill_Emerald_Lv3);
                            }
                            else if( subQuest.goals[i].tag == "QA_ProductSkill_Ruby_Lv2" )
                            {
                                if( UserData.Instance.UserGetSkillLevel(BdProductType.Stone, 5) >= 2 )
                                    SendQuestAction(QuestAction.QA_ProductSkill_Ruby_Lv2);
                            }
                            else if( subQuest.goals[i].tag == "QA_ProductSkill_Ruby_Lv3" )
                            {
                                if( UserData.Instance.UserGetSkillLevel(BdProductType.Stone, 5) >= 3 )
                                    SendQuestAction(QuestAction.QA_ProductSkill_Ruby_Lv3);
                            }
                            else if( subQuest.goals[i].tag == "QA_ProductSkill_Diamond_Lv5" )
                            {
                                if( UserData.Instance.UserGetSkillLevel(BdProductType.Stone, 7) >= 5 )
                                    SendQuestAction(QuestAction.QA_ProductSkill_Diamond_Lv5);
                            }
                            else if( subQuest.goals[i].tag == "QA_ProductSkill_Saphaire_Lv5" )
                            {
                                // Last branch of this pass. Goals with any other tag keep the zero
                                // counters CreateQuest gave them.
                                if( UserData.Instance.UserGetSkillLevel(BdProductType.Stone, 6) >= 5 )
                                    SendQuestAction(QuestAction.QA_ProductSkill_Saphaire_Lv5);
                            }
                        }
                        
                        // 슬라이드로 보여주기

                        GameObject.Find("Map Main UI").GetComponent<MapUIManager>().CreateQuestGiveEffect(qd);

                        // 신규 서버 로그 : 퀘스트
                        if( preQuestNo == -1 )
                        {
                            // This block runs only for starting quests (preQuestNo -1); follow-up
                            // quests get no log line from this method. The fields are built
                            // exactly as in NextSubQuest, so the progress strings include goals
                            // credited just above.
                            string  goalProgress_1 = "0";
                            string  goalProgress_2 = "0";
                            string  questType      = "Town";
                            
                            if( qd.goalAchivement != null )
                            {
                                if( qd.goalAchivement.Length >= 1 )
                                    goalProgress_1 = qd.goalAchivement[0] + "/" + subQuest.goals[0].goalNum;
                                
                                if( qd.goalAchivement.Length >= 2 )
                                    goalProgress_2 = qd.goalAchivement[1] + "/" + subQuest.goals[1].goalNum;
                            }
                            
                            // The same sortId mapping as in NextSubQuest: 9999 is Battle, 9998 is
                            // Social, and every other value is Town.
                            if( qd.sortId == 9999 )
                            {
                                questType = "Battle";
                            }
                            else if( qd.sortId == 9998 )
                            {
                                questType = "Social";
                            }
                            
                            // Same field layout as the NextSubQuest log line, with the sub-quest
                            // number set by CreateQuest.
                            NetworkManager.CMD030( ( 1 ) + "|" + qd.questNo + "|" + qd.subQuestNo + "|" + questType + "|" + subQuest.titleText + "|"
                                                   + "0" + "|" + goalProgress_1 + "|" + goalProgress_2 );
                        }
                    }

                    // Returning after the first added quest is what limits each call to one new
                    // quest and leaves firstQuestCheck set. During start-up, Update calls again on
                    // a later tick to add the next starting quest.
                    return true;
                }
            }
        }

        // Reached only when no visible quest with this prerequisite is missing from myQuest. The
        // start-up flag is cleared at that point, whatever preQuestNo was passed, including calls
        // made after a quest has been removed.
        if( UserData.Instance.firstQuestCheck )
        {
            UserData.Instance.firstQuestCheck = false;
        }

        return false;
    }
}
