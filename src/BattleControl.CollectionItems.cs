/*
 * Grants quest collection items for the monster given by char_id. SetCollectionItem picks the
 * branch for that monster, then walks an else-if chain of items, each gated by a per-item boolean
 * field on BattleControl and a random roll, so a call grants at most one item. A granted item
 * sends a quest action through QuestObserver, reads the player's current count from UserData and
 * the target from the first goal of the matching sub-quest in Xmls, then writes a magenta progress
 * line through CreateLog and plays the quest-item sound. Once the count reaches the target, the
 * item's flag is cleared, so later calls skip that item without rolling.
 */
using UnityEngine;
using System;

public partial class BattleControl : MonoBehaviour
{	
	// --------------------------------------------------------------------
	// Collection
	// --------------------------------------------------------------------	
	public void SetCollectionItem(int char_id)
	{
		// Every branch shares questHead and log, and each granted branch overwrites both before
		// use, so their empty starting values never reach the log. When char_id matches no branch,
		// or every flag or roll fails, the method returns with no quest action, log line or sound.
		string questHead = string.Empty;
		string log = string.Empty;

		// Monster ids are tested in order and only the first match runs. Within a monster, the
		// item checks form an else-if chain, so one call grants at most one item.
		if(char_id == CodeDefine.MONSTER_GOBLIN1_MACE) {
			// Random.Range with int bounds includes 0 and excludes 400, giving 400 equally likely
			// values from 0 to 399. The test <= 240 passes for 241 of them, 241/400 = 60.25%,
			// which the trailing comment rounds to 60%. Because && short-circuits, no roll is made
			// while the flag is false. A true flag with a failed roll falls through to the next
			// else-if, which rolls again on its own.
			if(isQAB_GetItem_Goblin_ToughLether && UnityEngine.Random.Range(0, 400) <= 240) {		//60%
				// The quest action is sent before the count is read, so the log line and
				// completion check below see whatever the action has already recorded for this
				// sub-quest.
				QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_GetItem_Goblin_ToughLether);
				
				// The first two arguments name the quest and sub-quest, here 101 and 2. They must
				// match the pair passed to GetSubQuestIndex on the next line, so that the player's
				// count is compared with the target of the same sub-quest.
				int userGoalNum = UserData.Instance.UserMyQuestCurrentGoalNum(101,2,1);
				// GetSubQuestIndex turns the quest and sub-quest pair into a position in the
				// subQuests list, which is then indexed directly.
				int subIdx = Xmls.Instance.GetSubQuestIndex(101,2);
				// subData holds the quest definition, and only its goals list is read here.
				XmlData.XmlSubQuests subData = Xmls.Instance.subQuests[subIdx];
				// Only the first goal of the sub-quest is used as the target count.
				int xmlGoalNum = subData.goals[0].goalNum;
				questHead = StringText.Init(StringId.Str_Goblin_ToughLether);
				// Worked example: a count of 3 against a target of 5 logs the item name followed
				// by 3 / 5.
				log = questHead + " " + userGoalNum + " / " + xmlGoalNum;
				// Magenta marks quest-item progress lines. A line is written every time an item is
				// granted, including the grant that completes the goal.
				CreateLog(log, Color.magenta);
				// With the same example, the flag stays set at 3 / 5. At 5 / 5 or above it is
				// cleared, later calls stop rolling for this item, and the else-if chain reaches
				// the items below it directly.
				if(userGoalNum >= xmlGoalNum) {
					// Clearing the flag is the only change this method makes to it; nothing here
					// sets it back to true.
					isQAB_GetItem_Goblin_ToughLether = false;
				}
				// The sound plays only in a granted branch, after logging, whether or not the goal
				// was just met.
				PlaySound(BattleSound.QUEST_ITEM);
			}
			else if(isQAB_GetItem_Goblin_BrokenClub && UnityEngine.Random.Range(0, 400) <= 240) {		//60%
				QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_GetItem_Goblin_BrokenClub);
				
				int userGoalNum = UserData.Instance.UserMyQuestCurrentGoalNum(103,0,1);
				int subIdx = Xmls.Instance.GetSubQuestIndex(103,0);
				XmlData.XmlSubQuests subData = Xmls.Instance.subQuests[subIdx];
				int xmlGoalNum = subData.goals[0].goalNum;
				questHead = StringText.Init(StringId.Str_Goblin_BrokenClub);
				log = questHead + " " + userGoalNum + " / " + xmlGoalNum;
				CreateLog(log, Color.magenta);
				if(userGoalNum >= xmlGoalNum) {
					isQAB_GetItem_Goblin_BrokenClub = false;
				}
				PlaySound(BattleSound.QUEST_ITEM);
			}
			else if(isQAB_GetItem_Goblin_Helmet && UnityEngine.Random.Range(0, 400) <= 240) {		//60%
				// Helmet follows the same steps as the items above, reporting against quest 103,
				// sub-quest 1.
				QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_GetItem_Goblin_Helmet);
				
				int userGoalNum = UserData.Instance.UserMyQuestCurrentGoalNum(103,1,1);
				int subIdx = Xmls.Instance.GetSubQuestIndex(103,1);
				XmlData.XmlSubQuests subData = Xmls.Instance.subQuests[subIdx];
				int xmlGoalNum = subData.goals[0].goalNum;
				questHead = StringText.Init(StringId.Str_Goblin_Helmet);
				log = questHead + " " + userGoalNum + " / " + xmlGoalNum;
				CreateLog(log, Color.magenta);
				if(userGoalNum >= xmlGoalNum) {
					isQAB_GetItem_Goblin_Helmet = false;
				}
				PlaySound(BattleSound.QUEST_ITEM);
			}
			else if(isQAB_GetItem_Goblin_UnderWear && UnityEngine.Random.Range(0, 400) <= 240) {		//60%
				// UnderWear is the last 60.25% item for this monster. With all four 60.25% items
				// active it runs only after three misses, (159/400)^3 × 241/400, about 3.8% per
				// call.
				QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_GetItem_Goblin_UnderWear);
				
				int userGoalNum = UserData.Instance.UserMyQuestCurrentGoalNum(103,2,1);
				int subIdx = Xmls.Instance.GetSubQuestIndex(103,2);
				XmlData.XmlSubQuests subData = Xmls.Instance.subQuests[subIdx];
				int xmlGoalNum = subData.goals[0].goalNum;
				questHead = StringText.Init(StringId.Str_Goblin_UnderWear);
				log = questHead + " " + userGoalNum + " / " + xmlGoalNum;
				CreateLog(log, Color.magenta);
				if(userGoalNum >= xmlGoalNum) {
					isQAB_GetItem_Goblin_UnderWear = false;
				}
				PlaySound(BattleSound.QUEST_ITEM);
			}
			else if(isQAB_GetItem_Goblin_StrangeMap && UnityEngine.Random.Range(0, 400) <= 160) {		//40%
				QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_GetItem_Goblin_StrangeMap);
				
				int userGoalNum = UserData.Instance.UserMyQuestCurrentGoalNum(106,0,1);
				int subIdx = Xmls.Instance.GetSubQuestIndex(106,0);
				XmlData.XmlSubQuests subData = Xmls.Instance.subQuests[subIdx];
				int xmlGoalNum = subData.goals[0].goalNum;
				questHead = StringText.Init(StringId.Str_Goblin_StrangeMap);
				log = questHead + " " + userGoalNum + " / " + xmlGoalNum;
				CreateLog(log, Color.magenta);
				if(userGoalNum >= xmlGoalNum) {
					isQAB_GetItem_Goblin_StrangeMap = false;
				}
				PlaySound(BattleSound.QUEST_ITEM);
			}
		}
		else if(char_id == CodeDefine.MONSTER_ORC1_MACE) {
			// The threshold 200 passes for 201 of 400 values, about 50.25%.
			if(isQAB_GetItem_Orc_RustySword && UnityEngine.Random.Range(0, 400) <= 200) {		//50%
				QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_GetItem_Orc_RustySword);
				
				int userGoalNum = UserData.Instance.UserMyQuestCurrentGoalNum(111,1,1);
				int subIdx = Xmls.Instance.GetSubQuestIndex(111,1);
				XmlData.XmlSubQuests subData = Xmls.Instance.subQuests[subIdx];
				int xmlGoalNum = subData.goals[0].goalNum;
				questHead = StringText.Init(StringId.Str_Orc_RustySword);
				log = questHead + " " + userGoalNum + " / " + xmlGoalNum;
				CreateLog(log, Color.magenta);
				if(userGoalNum >= xmlGoalNum) {
					isQAB_GetItem_Orc_RustySword = false;
				}
				PlaySound(BattleSound.QUEST_ITEM);
			}
			else if(isQAB_GetItem_Orc_IronOre && UnityEngine.Random.Range(0, 400) <= 200) {		//50%
				QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_GetItem_Orc_IronOre);
				
				int userGoalNum = UserData.Instance.UserMyQuestCurrentGoalNum(111,2,1);
				int subIdx = Xmls.Instance.GetSubQuestIndex(111,2);
				XmlData.XmlSubQuests subData = Xmls.Instance.subQuests[subIdx];
				int xmlGoalNum = subData.goals[0].goalNum;
				questHead = StringText.Init(StringId.Str_Orc_IronOre);
				log = questHead + " " + userGoalNum + " / " + xmlGoalNum;
				CreateLog(log, Color.magenta);
				if(userGoalNum >= xmlGoalNum) {
					isQAB_GetItem_Orc_IronOre = false;
				}
				PlaySound(BattleSound.QUEST_ITEM);
			}
			else if(isQAB_GetItem_Orc_IronOre2 && UnityEngine.Random.Range(0, 400) <= 240) {		//60%
				QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_GetItem_Orc_IronOre);
				
				int userGoalNum = UserData.Instance.UserMyQuestCurrentGoalNum(111,2,1);
				int subIdx = Xmls.Instance.GetSubQuestIndex(111,2);
				XmlData.XmlSubQuests subData = Xmls.Instance.subQuests[subIdx];
				int xmlGoalNum = subData.goals[0].goalNum;
				questHead = StringText.Init(StringId.Str_Orc_IronOre);
				log = questHead + " " + userGoalNum + " / " + xmlGoalNum;
				CreateLog(log, Color.magenta);
				if(userGoalNum >= xmlGoalNum) {
					isQAB_GetItem_Orc_IronOre2 = false;
				}
				PlaySound(BattleSound.QUEST_ITEM);
			}
		}
		else if(char_id == CodeDefine.MONSTER_ORC1_BOW) {
			if(isQAB_GetItem_Goblin_CrackedBow && UnityEngine.Random.Range(0, 400) <= 240) {	//60%
				QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_GetItem_Goblin_CrackedBow);
				
				int userGoalNum = UserData.Instance.UserMyQuestCurrentGoalNum(112,1,1);
				int subIdx = Xmls.Instance.GetSubQuestIndex(112,1);
				XmlData.XmlSubQuests subData = Xmls.Instance.subQuests[subIdx];
				int xmlGoalNum = subData.goals[0].goalNum;
				questHead = StringText.Init(StringId.Str_Goblin_CrackedBow);
				log = questHead + " " + userGoalNum + " / " + xmlGoalNum;
				CreateLog(log, Color.magenta);
				if(userGoalNum >= xmlGoalNum) {
					isQAB_GetItem_Goblin_CrackedBow = false;
				}
				PlaySound(BattleSound.QUEST_ITEM);
			}
		}
		else if(char_id == CodeDefine.MONSTER_MBOSS00) {
			// The moss roll passes for 161 of 400 values, about 40.25%, and comes first in this
			// monster's chain.
			if(isQAB_GetItem_Golem_Moss && UnityEngine.Random.Range(0, 400) <= 160) {			//40%
				QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_GetItem_Golem_Moss);
				
				int userGoalNum = UserData.Instance.UserMyQuestCurrentGoalNum(113,2,1);
				int subIdx = Xmls.Instance.GetSubQuestIndex(113,2);
				XmlData.XmlSubQuests subData = Xmls.Instance.subQuests[subIdx];
				int xmlGoalNum = subData.goals[0].goalNum;
				questHead = StringText.Init(StringId.Str_Golem_Moss);
				log = questHead + " " + userGoalNum + " / " + xmlGoalNum;
				CreateLog(log, Color.magenta);
				if(userGoalNum >= xmlGoalNum) {
					isQAB_GetItem_Golem_Moss = false;
				}
				PlaySound(BattleSound.QUEST_ITEM);
			}
			else if(isQAB_GetItem_Golem01_Core && UnityEngine.Random.Range(0, 400) <= 120) {		//30%
				QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_GetItem_Golem01_Core);
				
				int userGoalNum = UserData.Instance.UserMyQuestCurrentGoalNum(113,3,1);
				int subIdx = Xmls.Instance.GetSubQuestIndex(113,3);
				XmlData.XmlSubQuests subData = Xmls.Instance.subQuests[subIdx];
				int xmlGoalNum = subData.goals[0].goalNum;
				questHead = StringText.Init(StringId.Str_Golem_Core);
				log = questHead + " " + userGoalNum + " / " + xmlGoalNum;
				CreateLog(log, Color.magenta);
				if(userGoalNum >= xmlGoalNum) {
					isQAB_GetItem_Golem01_Core = false;
				}
				PlaySound(BattleSound.QUEST_ITEM);
			}
			else if(isQAB_GetItem_SecretMail && UnityEngine.Random.Range(0, 400) <= 160) {		//40%
				QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_GetItem_SecretMail);
				
				int userGoalNum = UserData.Instance.UserMyQuestCurrentGoalNum(114,3,1);
				int subIdx = Xmls.Instance.GetSubQuestIndex(114,3);
				XmlData.XmlSubQuests subData = Xmls.Instance.subQuests[subIdx];
				int xmlGoalNum = subData.goals[0].goalNum;
				questHead = StringText.Init(StringId.Str_SecretMail);
				log = questHead + " " + userGoalNum + " / " + xmlGoalNum;
				CreateLog(log, Color.magenta);
				if(userGoalNum >= xmlGoalNum) {
					isQAB_GetItem_SecretMail = false;
				}
				PlaySound(BattleSound.QUEST_ITEM);
			}
		}
		else if(char_id == CodeDefine.MONSTER_BOSS00) {
			// This is a single-item branch: if the flag is false or the 30.25% roll fails, this
			// monster yields nothing on this call.
			if(isQAB_GetItem_ForestMap && UnityEngine.Random.Range(0, 400) <= 120) {			//30%
				QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_GetItem_ForestMap);
				
				int userGoalNum = UserData.Instance.UserMyQuestCurrentGoalNum(115,2,1);
				int subIdx = Xmls.Instance.GetSubQuestIndex(115,2);
				XmlData.XmlSubQuests subData = Xmls.Instance.subQuests[subIdx];
				int xmlGoalNum = subData.goals[0].goalNum;
				questHead = StringText.Init(StringId.Str_ForestMap);
				log = questHead + " " + userGoalNum + " / " + xmlGoalNum;
				CreateLog(log, Color.magenta);
				if(userGoalNum >= xmlGoalNum) {
					isQAB_GetItem_ForestMap = false;
				}
				PlaySound(BattleSound.QUEST_ITEM);
			}
		}
		else if(char_id == CodeDefine.MONSTER_GOBLIN2_MACE) {
			// Both weed bunch branches roll at 50.25%, and the second is reached only when the
			// first is off or misses.
			if(isQAB_GetItem_WeedBunch && UnityEngine.Random.Range(0, 400) <= 200) {			//50%
				QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_GetItem_WeedBunch);
				
				int userGoalNum = UserData.Instance.UserMyQuestCurrentGoalNum(117,1,1);
				int subIdx = Xmls.Instance.GetSubQuestIndex(117,1);
				XmlData.XmlSubQuests subData = Xmls.Instance.subQuests[subIdx];
				int xmlGoalNum = subData.goals[0].goalNum;
				questHead = StringText.Init(StringId.Str_WeedBunch);
				log = questHead + " " + userGoalNum + " / " + xmlGoalNum;
				CreateLog(log, Color.magenta);
				if(userGoalNum >= xmlGoalNum) {
					isQAB_GetItem_WeedBunch = false;
				}
				PlaySound(BattleSound.QUEST_ITEM);
			}
			else if(isQAB_GetItem_WeedBunch2 && UnityEngine.Random.Range(0, 400) <= 200) {		//50%
				QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_GetItem_WeedBunch);
				
				int userGoalNum = UserData.Instance.UserMyQuestCurrentGoalNum(117,2,1);
				int subIdx = Xmls.Instance.GetSubQuestIndex(117,2);
				XmlData.XmlSubQuests subData = Xmls.Instance.subQuests[subIdx];
				int xmlGoalNum = subData.goals[0].goalNum;
				questHead = StringText.Init(StringId.Str_WeedBunch);
				log = questHead + " " + userGoalNum + " / " + xmlGoalNum;
				CreateLog(log, Color.magenta);
				if(userGoalNum >= xmlGoalNum) {
					isQAB_GetItem_WeedBunch2 = false;
				}
				PlaySound(BattleSound.QUEST_ITEM);
			}
		}
		else if(char_id == CodeDefine.MONSTER_GOBLIN2_SPEAR) {
			// This monster has a single item, rolled at 50.25%, counting toward quest 120,
			// sub-quest 2.
			if(isQAB_GetItem_PoisonBottle && UnityEngine.Random.Range(0, 400) <= 200) {			//50%
				QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_GetItem_PoisonBottle);
				
				int userGoalNum = UserData.Instance.UserMyQuestCurrentGoalNum(120,2,1);
				int subIdx = Xmls.Instance.GetSubQuestIndex(120,2);
				XmlData.XmlSubQuests subData = Xmls.Instance.subQuests[subIdx];
				int xmlGoalNum = subData.goals[0].goalNum;
				questHead = StringText.Init(StringId.Str_PoisonBottle);
				log = questHead + " " + userGoalNum + " / " + xmlGoalNum;
				CreateLog(log, Color.magenta);
				if(userGoalNum >= xmlGoalNum) {
					isQAB_GetItem_PoisonBottle = false;
				}
				PlaySound(BattleSound.QUEST_ITEM);
			}
		}
		else if(char_id == CodeDefine.MONSTER_ORC2_MACE) {
			if(isQAB_GetItem_OrcMask && UnityEngine.Random.Range(0, 400) <= 200) {				//50%
				QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_GetItem_OrcMask);
				
				int userGoalNum = UserData.Instance.UserMyQuestCurrentGoalNum(121,1,1);
				int subIdx = Xmls.Instance.GetSubQuestIndex(121,1);
				XmlData.XmlSubQuests subData = Xmls.Instance.subQuests[subIdx];
				int xmlGoalNum = subData.goals[0].goalNum;
				questHead = StringText.Init(StringId.Str_OrcMask);
				log = questHead + " " + userGoalNum + " / " + xmlGoalNum;
				CreateLog(log, Color.magenta);
				if(userGoalNum >= xmlGoalNum) {
					isQAB_GetItem_OrcMask = false;
				}
				PlaySound(BattleSound.QUEST_ITEM);
			}
			else if(isQAB_GetItem_OrcMask2 && UnityEngine.Random.Range(0, 400) <= 160) {		//40%
				QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_GetItem_OrcMask);
				
				int userGoalNum = UserData.Instance.UserMyQuestCurrentGoalNum(121,2,1);
				int subIdx = Xmls.Instance.GetSubQuestIndex(121,2);
				XmlData.XmlSubQuests subData = Xmls.Instance.subQuests[subIdx];
				int xmlGoalNum = subData.goals[0].goalNum;
				questHead = StringText.Init(StringId.Str_OrcMask);
				log = questHead + " " + userGoalNum + " / " + xmlGoalNum;
				CreateLog(log, Color.magenta);
				if(userGoalNum >= xmlGoalNum) {
					isQAB_GetItem_OrcMask2 = false;
				}
				PlaySound(BattleSound.QUEST_ITEM);
			}
			else if(isQAB_GetItem_OrderPaper1 && UnityEngine.Random.Range(0, 400) <= 160) {		//40%
				QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_GetItem_OrderPaper1);
				
				int userGoalNum = UserData.Instance.UserMyQuestCurrentGoalNum(124,2,1);
				int subIdx = Xmls.Instance.GetSubQuestIndex(124,2);
				XmlData.XmlSubQuests subData = Xmls.Instance.subQuests[subIdx];
				int xmlGoalNum = subData.goals[0].goalNum;
				questHead = StringText.Init(StringId.Str_OrderPaper1);
				log = questHead + " " + userGoalNum + " / " + xmlGoalNum;
				CreateLog(log, Color.magenta);
				if(userGoalNum >= xmlGoalNum) {
					isQAB_GetItem_OrderPaper1 = false;
				}
				PlaySound(BattleSound.QUEST_ITEM);
			}
		}
		else if(char_id == CodeDefine.MONSTER_GOBLIN2_BOW) {
			if(isQAB_GetItem_HeadBird && UnityEngine.Random.Range(0, 400) <= 160) {				//40%
				QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_GetItem_HeadBird);
				
				int userGoalNum = UserData.Instance.UserMyQuestCurrentGoalNum(122,1,1);
				int subIdx = Xmls.Instance.GetSubQuestIndex(122,1);
				XmlData.XmlSubQuests subData = Xmls.Instance.subQuests[subIdx];
				int xmlGoalNum = subData.goals[0].goalNum;
				questHead = StringText.Init(StringId.Str_HeadBird);
				log = questHead + " " + userGoalNum + " / " + xmlGoalNum;
				CreateLog(log, Color.magenta);
				if(userGoalNum >= xmlGoalNum) {
					isQAB_GetItem_HeadBird = false;
				}
				PlaySound(BattleSound.QUEST_ITEM);
			}
			else if(isQAB_GetItem_HeadBird2 && UnityEngine.Random.Range(0, 400) <= 160) {		//40%
				QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_GetItem_HeadBird);
				
				int userGoalNum = UserData.Instance.UserMyQuestCurrentGoalNum(122,2,1);
				int subIdx = Xmls.Instance.GetSubQuestIndex(122,2);
				XmlData.XmlSubQuests subData = Xmls.Instance.subQuests[subIdx];
				int xmlGoalNum = subData.goals[0].goalNum;
				questHead = StringText.Init(StringId.Str_HeadBird);
				log = questHead + " " + userGoalNum + " / " + xmlGoalNum;
				CreateLog(log, Color.magenta);
				if(userGoalNum >= xmlGoalNum) {
					isQAB_GetItem_HeadBird2 = false;
				}
				PlaySound(BattleSound.QUEST_ITEM);
			}
		}
		else if(char_id == CodeDefine.MONSTER_MBOSS01) {
			// OrderPaper2 counts toward quest 124, sub-quest 3, the sub-quest after the one
			// OrderPaper1 uses.
			if(isQAB_GetItem_OrderPaper2 && UnityEngine.Random.Range(0, 400) <= 120) {			//30%
				QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_GetItem_OrderPaper2);
				
				int userGoalNum = UserData.Instance.UserMyQuestCurrentGoalNum(124,3,1);
				int subIdx = Xmls.Instance.GetSubQuestIndex(124,3);
				XmlData.XmlSubQuests subData = Xmls.Instance.subQuests[subIdx];
				int xmlGoalNum = subData.goals[0].goalNum;
				questHead = StringText.Init(StringId.Str_OrderPaper2);
				log = questHead + " " + userGoalNum + " / " + xmlGoalNum;
				CreateLog(log, Color.magenta);
				if(userGoalNum >= xmlGoalNum) {
					isQAB_GetItem_OrderPaper2 = false;
				}
				PlaySound(BattleSound.QUEST_ITEM);
			}
		}
		else if(char_id == CodeDefine.MONSTER_GOBLIN3_MACE) {
			// All four items for this monster roll at 40.25%, so with every flag set the fourth is
			// reached only after three misses in a row.
			if(isQAB_GetItem_WinterClose && UnityEngine.Random.Range(0, 400) <= 160) {			//40%
				QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_GetItem_WinterClose);
				
				int userGoalNum = UserData.Instance.UserMyQuestCurrentGoalNum(127,0,1);
				int subIdx = Xmls.Instance.GetSubQuestIndex(127,0);
				XmlData.XmlSubQuests subData = Xmls.Instance.subQuests[subIdx];
				int xmlGoalNum = subData.goals[0].goalNum;
				questHead = StringText.Init(StringId.Str_WinterClose);
				log = questHead + " " + userGoalNum + " / " + xmlGoalNum;
				CreateLog(log, Color.magenta);
				if(userGoalNum >= xmlGoalNum) {
					isQAB_GetItem_WinterClose = false;
				}
				PlaySound(BattleSound.QUEST_ITEM);
			}
			else if(isQAB_GetItem_WinterClose2 && UnityEngine.Random.Range(0, 400) <= 160) {	//40%
				QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_GetItem_WinterClose);
				
				int userGoalNum = UserData.Instance.UserMyQuestCurrentGoalNum(127,1,1);
				int subIdx = Xmls.Instance.GetSubQuestIndex(127,1);
				XmlData.XmlSubQuests subData = Xmls.Instance.subQuests[subIdx];
				int xmlGoalNum = subData.goals[0].goalNum;
				questHead = StringText.Init(StringId.Str_WinterClose);
				log = questHead + " " + userGoalNum + " / " + xmlGoalNum;
				CreateLog(log, Color.magenta);
				if(userGoalNum >= xmlGoalNum) {
					isQAB_GetItem_WinterClose2 = false;
				}
				PlaySound(BattleSound.QUEST_ITEM);
			}
			else if(isQAB_GetItem_EarPlug && UnityEngine.Random.Range(0, 400) <= 160) {			//40%
				QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_GetItem_EarPlug);
				
				int userGoalNum = UserData.Instance.UserMyQuestCurrentGoalNum(127,2,1);
				int subIdx = Xmls.Instance.GetSubQuestIndex(127,2);
				XmlData.XmlSubQuests subData = Xmls.Instance.subQuests[subIdx];
				int xmlGoalNum = subData.goals[0].goalNum;
				questHead = StringText.Init(StringId.Str_EarPlug);
				log = questHead + " " + userGoalNum + " / " + xmlGoalNum;
				CreateLog(log, Color.magenta);
				if(userGoalNum >= xmlGoalNum) {
					isQAB_GetItem_EarPlug = false;
				}
				PlaySound(BattleSound.QUEST_ITEM);
			}
			else if(isQAB_GetItem_Goblin_Leather && UnityEngine.Random.Range(0, 400) <= 160) {	//40%
				QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_GetItem_Goblin_Leather);
				
				int userGoalNum = UserData.Instance.UserMyQuestCurrentGoalNum(130,0,1);
				int subIdx = Xmls.Instance.GetSubQuestIndex(130,0);
				XmlData.XmlSubQuests subData = Xmls.Instance.subQuests[subIdx];
				int xmlGoalNum = subData.goals[0].goalNum;
				questHead = StringText.Init(StringId.Str_Goblin_Leather);
				log = questHead + " " + userGoalNum + " / " + xmlGoalNum;
				CreateLog(log, Color.magenta);
				if(userGoalNum >= xmlGoalNum) {
					isQAB_GetItem_Goblin_Leather = false;
				}
				PlaySound(BattleSound.QUEST_ITEM);
			}
		}
		//130. 무시무시한 고블린 창병
		else if(char_id == CodeDefine.MONSTER_GOBLIN3_SPEAR) {
			if(isQAB_GetItem_Spear_Armor && UnityEngine.Random.Range(0, 400) <= 160) {		//40%
				QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_GetItem_Spear_Armor);
				
				int userGoalNum = UserData.Instance.UserMyQuestCurrentGoalNum(130,1,1);
				int subIdx = Xmls.Instance.GetSubQuestIndex(130,1);
				XmlData.XmlSubQuests subData = Xmls.Instance.subQuests[subIdx];
				int xmlGoalNum = subData.goals[0].goalNum;
				questHead = StringText.Init(StringId.Str_Spear_Armor);
				log = questHead + " " + userGoalNum + " / " + xmlGoalNum;
				CreateLog(log, Color.magenta);
				if(userGoalNum >= xmlGoalNum) {
					isQAB_GetItem_Spear_Armor = false;
				}
				PlaySound(BattleSound.QUEST_ITEM);
			}
			else if(isQAB_GetItem_Spear_Horn && UnityEngine.Random.Range(0, 400) <= 120) {	//30%
				QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_GetItem_Spear_Horn);
				
				int userGoalNum = UserData.Instance.UserMyQuestCurrentGoalNum(130,2,1);
				int subIdx = Xmls.Instance.GetSubQuestIndex(130,2);
				XmlData.XmlSubQuests subData = Xmls.Instance.subQuests[subIdx];
				int xmlGoalNum = subData.goals[0].goalNum;
				questHead = StringText.Init(StringId.Str_Spear_Horn);
				log = questHead + " " + userGoalNum + " / " + xmlGoalNum;
				CreateLog(log, Color.magenta);
				if(userGoalNum >= xmlGoalNum) {
					isQAB_GetItem_Spear_Horn = false;
				}
				PlaySound(BattleSound.QUEST_ITEM);
			}
		}
		//131. 오크 전사
		else if(char_id == CodeDefine.MONSTER_ORC3_MACE) {
			// This monster has a single item, rolled at 30.25%, counting toward quest 131,
			// sub-quest 1.
			if(isQAB_GetItem_Orc_WinterClose && UnityEngine.Random.Range(0, 400) <= 120) {	//30%
				QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_GetItem_Orc_WinterClose);
				
				int userGoalNum = UserData.Instance.UserMyQuestCurrentGoalNum(131,1,1);
				int subIdx = Xmls.Instance.GetSubQuestIndex(131,1);
				XmlData.XmlSubQuests subData = Xmls.Instance.subQuests[subIdx];
				int xmlGoalNum = subData.goals[0].goalNum;
				questHead = StringText.Init(StringId.Str_Orc_WinterClose);
				log = questHead + " " + userGoalNum + " / " + xmlGoalNum;
				CreateLog(log, Color.magenta);
				if(userGoalNum >= xmlGoalNum) {
					isQAB_GetItem_Orc_WinterClose = false;
				}
				PlaySound(BattleSound.QUEST_ITEM);
			}
		}
		//133. 폭설 숲의 화이트베어
		else if(char_id == CodeDefine.MONSTER_MBOSS02) {
			// The threshold 80 passes for 81 of 400 values, about 20.25%.
			if(isQAB_GetItem_WhiteBear_Leather && UnityEngine.Random.Range(0, 400) <= 80) {	//20%
				QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_GetItem_WhiteBear_Leather);
				
				int userGoalNum = UserData.Instance.UserMyQuestCurrentGoalNum(133,1,1);
				int subIdx = Xmls.Instance.GetSubQuestIndex(133,1);
				XmlData.XmlSubQuests subData = Xmls.Instance.subQuests[subIdx];
				int xmlGoalNum = subData.goals[0].goalNum;
				questHead = StringText.Init(StringId.Str_WhiteBear_Leather);
				log = questHead + " " + userGoalNum + " / " + xmlGoalNum;
				CreateLog(log, Color.magenta);
				if(userGoalNum >= xmlGoalNum) {
					isQAB_GetItem_WhiteBear_Leather = false;
				}
				PlaySound(BattleSound.QUEST_ITEM);
			}
		}		
		//136. 제련실 고블린 쇠망치
		else if(char_id == CodeDefine.MONSTER_GOBLIN4_MACE) {
			// Both helmet branches roll at 30.25% and write the same Goblin04_Helmet string in the
			// log.
			if(isQAB_GetItem_Goblin04_Helmet && UnityEngine.Random.Range(0, 400) <= 120) {	//30%
				QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_GetItem_Goblin04_Helmet);
				
				int userGoalNum = UserData.Instance.UserMyQuestCurrentGoalNum(136,3,1);
				int subIdx = Xmls.Instance.GetSubQuestIndex(136,3);
				XmlData.XmlSubQuests subData = Xmls.Instance.subQuests[subIdx];
				int xmlGoalNum = subData.goals[0].goalNum;
				questHead = StringText.Init(StringId.Str_Goblin04_Helmet);
				log = questHead + " " + userGoalNum + " / " + xmlGoalNum;
				CreateLog(log, Color.magenta);
				if(userGoalNum >= xmlGoalNum) {
					isQAB_GetItem_Goblin04_Helmet = false;
				}
				PlaySound(BattleSound.QUEST_ITEM);
			}
			else if(isQAB_GetItem_Goblin04_Helmet2 && UnityEngine.Random.Range(0, 400) <= 120) {	//30%
				QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_GetItem_Goblin04_Helmet);
				
				int userGoalNum = UserData.Instance.UserMyQuestCurrentGoalNum(137,0,1);
				int subIdx = Xmls.Instance.GetSubQuestIndex(137,0);
				XmlData.XmlSubQuests subData = Xmls.Instance.subQuests[subIdx];
				int xmlGoalNum = subData.goals[0].goalNum;
				questHead = StringText.Init(StringId.Str_Goblin04_Helmet);
				log = questHead + " " + userGoalNum + " / " + xmlGoalNum;
				CreateLog(log, Color.magenta);
				if(userGoalNum >= xmlGoalNum) {
					isQAB_GetItem_Goblin04_Helmet2 = false;
				}
				PlaySound(BattleSound.QUEST_ITEM);
			}
		}
		else if(char_id == CodeDefine.MONSTER_ORC4_MACE) {
			// Armor and leather both report against quest 142, on sub-quests 0 and 3 respectively.
			if(isQAB_GetItem_Orc04_Armor && UnityEngine.Random.Range(0, 400) <= 120) {		// 30%
				QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_GetItem_Orc04_Armor);
				
				int userGoalNum = UserData.Instance.UserMyQuestCurrentGoalNum(142,0,1);
				int subIdx = Xmls.Instance.GetSubQuestIndex(142,0);
				XmlData.XmlSubQuests subData = Xmls.Instance.subQuests[subIdx];
				int xmlGoalNum = subData.goals[0].goalNum;
				questHead = StringText.Init(StringId.Str_Orc04_Armor);
				log = questHead + " " + userGoalNum + " / " + xmlGoalNum;
				CreateLog(log, Color.magenta);
				if(userGoalNum >= xmlGoalNum) {
					isQAB_GetItem_Orc04_Armor = false;
				}
				PlaySound(BattleSound.QUEST_ITEM);
			}
			else if(isQAB_GetItem_Orc04_Leather && UnityEngine.Random.Range(0, 400) <= 120) {		// 30%
				QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_GetItem_Orc04_Leather);
				
				int userGoalNum = UserData.Instance.UserMyQuestCurrentGoalNum(142,3,1);
				int subIdx = Xmls.Instance.GetSubQuestIndex(142,3);
				XmlData.XmlSubQuests subData = Xmls.Instance.subQuests[subIdx];
				int xmlGoalNum = subData.goals[0].goalNum;
				questHead = StringText.Init(StringId.Str_Orc04_Leather);
				log = questHead + " " + userGoalNum + " / " + xmlGoalNum;
				CreateLog(log, Color.magenta);
				if(userGoalNum >= xmlGoalNum) {
					isQAB_GetItem_Orc04_Leather = false;
				}
				PlaySound(BattleSound.QUEST_ITEM);
			}
		}
		//143. 지하 광산의 마그마 골렘
		else if(char_id == CodeDefine.MONSTER_MBOSS03) {
			// The threshold 40 passes for 41 of 400 values, about 10.25%.
			if(isQAB_GetItem_MagmaGolemPiece && UnityEngine.Random.Range(0, 400) <= 40) {	//10%
				QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_GetItem_MagmaGolemPiece);
				
				// This is quest 143, sub-quest 1; the mark below counts toward quest 144 instead.
				int userGoalNum = UserData.Instance.UserMyQuestCurrentGoalNum(143,1,1);
				int subIdx = Xmls.Instance.GetSubQuestIndex(143,1);
				XmlData.XmlSubQuests subData = Xmls.Instance.subQuests[subIdx];
				int xmlGoalNum = subData.goals[0].goalNum;
				questHead = StringText.Init(StringId.Str_MagmaGolemPiece);
				log = questHead + " " + userGoalNum + " / " + xmlGoalNum;
				CreateLog(log, Color.magenta);
				if(userGoalNum >= xmlGoalNum) {
					isQAB_GetItem_MagmaGolemPiece = false;
				}
				PlaySound(BattleSound.QUEST_ITEM);
			}else if(isQAB_GetItem_MagmaGolemMark && UnityEngine.Random.Range(0, 400) <= 20) {	//5%
				QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_GetItem_MagmaGolemMark);
				
				int userGoalNum = UserData.Instance.UserMyQuestCurrentGoalNum(144,0,1);
				int subIdx = Xmls.Instance.GetSubQuestIndex(144,0);
				XmlData.XmlSubQuests subData = Xmls.Instance.subQuests[subIdx];
				int xmlGoalNum = subData.goals[0].goalNum;
				questHead = StringText.Init(StringId.Str_MagmaGolemMark);
				log = questHead + " " + userGoalNum + " / " + xmlGoalNum;
				CreateLog(log, Color.magenta);
				if(userGoalNum >= xmlGoalNum) {
					isQAB_GetItem_MagmaGolemMark = false;
				}
				PlaySound(BattleSound.QUEST_ITEM);
			}
		}
	}
}
