// Rules of production skills and quests: the skill bar the product pop-up shows and the harvest
// that fills it, and the first quest handed out with its goals already met, through the town scene (TestGame.LoadTown).
using System;
using System.IO;
using UnityEngine;
using Xunit;
using static TestGame;

public class RulesProductionTests : IDisposable
{
	readonly StringWriter log = new StringWriter();        // the engine's log, read for exceptions
	readonly TextWriter stdout = Console.Out;
	MapManager map;

	public RulesProductionTests() { Console.SetOut(log); }

	public void Dispose() { Console.SetOut(stdout); }

	void NoFaults() { Assert.DoesNotContain("Exception", log.ToString()); }

	// The skill gauge's text on the first crop's card of the product pop-up the idle farm opens, pop-up closed after.
	string Gauge(BuildingData idle)
	{
		Assert.True(RunUntil(() => !NetworkManager.CheckNet(), 300));
		Tap(idle);
		GameObject popup = GameObject.Find("ProductPopup");
		string text = Utility.FindGameObject(Utility.FindGameObject(popup, "0"), "LblValue").GetComponent<UISysFontLabel>().Text;
		while (Time.time < NGUITools.btnTimer) EngineHost.Step();
		Utility.FindGameObject(popup, "BtnClose").SendMessage("OnClick");
		EngineHost.Step();
		return text;
	}

	[Fact]
	public void AHarvestRaisesTheCropSkillWhenTheBarThePopupShowsIsFull()
	{
		map = LoadTown(false, () => {
			RewardArt();
			SaveData.BdData ripe = Saved("farm", 9, 3), ripe2 = Saved("farm", 3, 9), idle = Saved("farm", 6, 6);
			ripe.harvesting = ripe2.harvesting = true;
			Save(Saved("commander", 8, 8), ripe, ripe2, idle);
		});
		BuildingData[] bds = Array.ConvertAll(BuildingManager.Instance.bds.ToArray(), b => b.GetComponent<BuildingData>());
		int[] need = Xmls.Instance.productSkillLevelInfo[0].needExp;
		UserData.ProductSkill skill = UserData.Instance.crops[0];

		Assert.Equal("(0/" + need[0] + ")", Gauge(bds[3]));         // a new skill fills the table's first bar
		skill.exp = need[0] - 1;
		Tap(bds[1]);
		EngineHost.RunFrames(20);
		Assert.Equal(1, skill.level);
		Assert.Equal(0, skill.exp);
		GameObject.Find("MainReward").SendMessage("OKButtonClicked");  // the grade-up reward, closed
		EngineHost.Step();

		skill.level = 2;
		string bar = Gauge(bds[3]);
		skill.exp = int.Parse(bar.Substring(3, bar.Length - 4)) - 1;
		Tap(bds[2]);
		EngineHost.RunFrames(20);
		Assert.Equal(3, skill.level);                               // the harvest that fills the shown bar levels up
		NoFaults();
	}

	[Fact]
	public void TheFirstQuestIsShownAsGivenWithItsGoalAlreadyMet()
	{
		map = LoadTown(false, () => {
			QuestIconArt();
			Save(Saved("commander", 8, 8), Saved("farm", 0, 0), Saved("farm", 0, 2), Saved("farm", 0, 4),
				Saved("farm", 2, 0), Saved("farm", 2, 2), Saved("farm", 2, 4));
		});
		UserData.Instance.changedUserLevel = UserData.Instance.memoUserLv = 5;   // root quests come at level 5
		UserData.Instance.firstQuestCheck = true;
		EngineHost.RunFrames(40);                                // the observer's one-second pace
		QuestData first = UserData.Instance.myQuest.Find(q => q.questNo == Xmls.Instance.subQuests[0].questNo);
		Assert.NotNull(first);
		Assert.Equal(1, first.goalAchivement[0]);                   // "build a farm", met by the full six
		Assert.NotNull(GameObject.Find("QuestMenu"));               // the quest's give window
		NoFaults();
	}
}
