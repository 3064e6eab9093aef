using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// Rules of the battle's flow the jobs rest on (waves, areas, boss zone, end of game).
public class RulesBattleFlowTests
{
	static CharData[] Monsters()
	{
		return EngineHost.AllObjects.Select(go => go.GetComponent<CharData>())
			.Where(cd => cd != null && cd.gameObject.activeInHierarchy && cd.team == CodeDefine.ENEMY && cd.charType == CodeDefine.CHARTYPE_MONSTER).ToArray();
	}

	[Fact]
	public void InTheBossZoneHelpersCopyHalfOfTheAreaBeforeUpToHalfOfAllMonsters()
	{
		BattleControl btl = TestGame.BattleScene("Chapter1", 10); // areas: 2 Goblin Mace + 1 Bow, 2 Orc Mace + 1 Spear, the boss
		TestGame.RunUntil(() => !btl.IsPause(), 200);
		FieldInfo pos = typeof(BattleControl).GetField("genPosition", BindingFlags.NonPublic | BindingFlags.Instance);
		pos.SetValue(btl, 3);                                     // in the boss zone
		btl.RemoveAllEnemy();
		EngineHost.Step();
		btl.CreateEnemy(CodeDefine.CHARTYPE_MONSTER, 0, 0, 5, false);   // one enemy still standing
		EngineHost.RunFrames(31);                                 // the zone is checked once a second

		CharData[] helpers = Monsters().Where(m => m.charID == 3).ToArray();
		Assert.Single(helpers);                                   // half of 2 Orc Mace; half of 1 Spear is none
		Assert.Equal(11, helpers[0].level);
		Assert.Equal(2, Monsters().Length);                       // below the cap of 7 / 2 = 3
		Assert.Equal(3, (int)pos.GetValue(btl));
	}

	[Fact]
	public void ACallForAidWhereTheAreaHoldsOnlyTheBossBringsNoOneAndDoesNotThrow()
	{
		BattleControl btl = TestGame.BattleScene("Chapter2", 10); // area 3 holds only Boss 2
		TestGame.RunUntil(() => !btl.IsPause(), 200);
		TestGame.Set(btl, "genPosition", 3);
		CharData caller = Monsters()[0];
		int count = Monsters().Length;

		btl.SetCallAidMonster(caller.gameObject);                // what EnemyAI calls at 30% hp
		Assert.Equal(3f, caller.GetComponent<EnemyAI>().wordFreezeTime);
		Assert.Equal(count, Monsters().Length);
	}

	[Fact]
	public void AnAllKillStageEndsOnlyWhenItsLastAreaHasNoEnemyLeft()
	{
		BattleControl btl = TestGame.BattleScene("Chapter1", 1);  // three areas, all to be killed
		TestGame.RunUntil(() => !btl.IsPause(), 200);
		new GameObject("Anchor C");
		foreach (string button in new[] { "Button System", "Button StarShop" }) new GameObject(button, typeof(BoxCollider), typeof(UIButtonMessage));
		TestGame.Set(btl, "genPosition", 3);
		EngineHost.RunFrames(31);                                 // the last area's enemies still stand
		Assert.Equal(CodeDefine.GAME_BATTLE, btl.GetGameMode());
		Assert.Null(GameObject.Find("EndGameBar(Clone)"));

		btl.RemoveAllEnemy();
		EngineHost.RunFrames(31);
		Assert.Equal(CodeDefine.GAME_END, btl.GetGameMode());
		Assert.NotNull(GameObject.Find("EndGameBar(Clone)"));
		Assert.False(GameObject.Find("Button System").GetComponent<BoxCollider>().enabled);
	}
}
