// Rules of the core the jobs rest on (character stats, saves, server replies), each through the game's own entry.
using System;
using UnityEngine;
using Xunit;

public class RulesCoreTests
{
	[Fact]
	public void AStarterSoldiersAvoidanceComesFromTheAvoidanceColumnsOfItsFormula()
	{
		UserData ud = TestGame.NewPlayer();                     // the tables' Start makes the starter soldiers
		foreach (CharacterData s in ud.mySoldiers)
		{
			XmlData.XmlCharacterFomula f = Xmls.Instance.npcFomula[s.typeId];
			Assert.Equal(s.level * f.avoVal1 + s.dex * f.avoVal2, s.avo, 3);
			Assert.Equal(s.level * f.hitVal1 + s.dex * f.hitVal2, s.hit, 3);
		}
	}

	[Fact]
	public void AFriendSearchCountsAsInFlightUntilItsReplyComes()
	{
		TestGame.NewPlayer();
		TestGame.StartServer();
		NetworkManager.CMD012("nobody", NetworkManager.CODE_FRIENDSEARCH_END);   // the search button's lookup
		Assert.True(NetworkManager.CheckNet());                 // the net-load screen holds input until the reply
		TestGame.Reset();                                       // the request is dropped with the engine
	}

	[Fact]
	public void QueuedStarAndGoldChangesApplyOnceEachOnlyAfterTheServerKeepsTheSave()
	{
		UserData ud = TestGame.NewPlayer();
		TestGame.SignUp();
		ud.tutorialCompleted = true;
		ud.UserStarChange(10);
		int gold = ud.getUserGold(), star = ud.getUserStar();
		float exp = ud.userExp;
		NetworkManager.UserStar_ExpChangeNet(0, NetworkManager.ACT_ID_QUEST_FINISH_COST, NetLog.Init(NetLogId.QuestFinishCost), -3, null, string.Empty);
		NetworkManager.UserGold_ExpChangeNet(4, NetworkManager.ACT_ID_STARSHOP_BUY_GOLD, NetLog.Init(NetLogId.StarshopBuyGold), 100, null, string.Empty);
		NetworkManager.CMD028_NetLogStart();                    // as the quest menu's finish-now sends it
		Assert.Equal(new[] { gold, star }, new[] { ud.getUserGold(), ud.getUserStar() });
		TestGame.RunUntil(() => !NetworkManager.CheckNet());
		Assert.Equal(new[] { gold + 100, star - 3 }, new[] { ud.getUserGold(), ud.getUserStar() });
		Assert.Equal(exp + 4, ud.userExp);
		Assert.Empty(NetworkManager.netLogList);
	}
}
