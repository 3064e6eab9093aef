/*
 * Holds one quest's progress and creates a new quest at its first sub-quest, with zeroed goal
 * counters.
 */
using UnityEngine;

public class QuestData
{
	public int questNo;

	public int subQuestNo;

	public int sortId;

	public int[] goalAchivement;

	public bool completed;

	public QuestData()
	{
	}

	public static QuestData CreateQuest(int qNo)
	{
		QuestData quest = new QuestData();

		quest.questNo = qNo;
		quest.subQuestNo = 0;
		// Each new quest gets a lower sort id than the one before it; with 3 quests already held,
		// sortId is 9997.
		quest.sortId = 10000 - UserData.Instance.myQuest.Count;

		int qIndex = Xmls.Instance.GetQuestArrayIndex(quest.questNo);

		int sqIndex = Xmls.Instance.GetSubQuestIndex(quest.questNo, quest.subQuestNo);
		XmlData.XmlSubQuests subQuestData = Xmls.Instance.subQuests[sqIndex];

		quest.goalAchivement = new int[subQuestData.goals.Length];

		for (int i = 0; i < subQuestData.goals.Length; i++)
		{
			quest.goalAchivement[i] = 0;
		}

		quest.completed = false;

		return quest;
	}

}
