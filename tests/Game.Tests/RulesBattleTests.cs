// Rules of the battle the jobs rest on (kills and drops, star items, continue, results: grade and exp).
// The results panel's art comes from BattleFlowTests.AccountArt.
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class RulesBattleTests
{
	[Fact]
	public void TheFullMpStarItemFillsEveryLivingHeroEvenAtZeroMpButNotAFallenOne()
	{
		TestGame.NewPlayer();
		CharacterData hero = CharacterData.CreateHero(0, 0), drained = CharacterData.CreateHero(1, 0), fallen = CharacterData.CreateHero(2, 0);
		hero.mp = 1f;
		drained.mp = 0f;                                         // spent every point: the item is for this
		fallen.hp = 0f;
		fallen.mp = 1f;
		BattleControl btl = TestGame.Battle(hero, drained, fallen);
		Assert.Equal("MpAllMax", Xmls.Instance.btlStarShopItem[1].eftType);

		btl.UseBattleStarShopItem(1);                            // what the shop's UseStarShopItem calls once the stars are paid
		Assert.Equal(hero.mpMax, hero.mp);
		Assert.Equal(drained.mpMax, drained.mp);
		Assert.Equal(1f, fallen.mp);                             // a fallen hero stays as it fell
	}

	[Fact]
	public void AKillGivesTheHeroExpByTheEnemysLevelAndDropsItsRewardOnce()
	{
		BattleControl btl = TestGame.BattleScene("Chapter1", 1);
		TestGame.RunUntil(() => !btl.IsPause(), 200);
		for (int i = 0; i < Xmls.Instance.instantEnemyItemDrop.Length; i++)   // every kill drops a silver coin
			Xmls.Instance.instantEnemyItemDrop[i] = new XmlData.XmlInstantDropItem { silver = 100 };
		GameObject hero = btl.GetPlayHero();
		CharData enemy = EngineHost.AllObjects.Select(go => go.GetComponent<CharData>()).First(cd => cd != null && cd.charType == CodeDefine.CHARTYPE_MONSTER);
		enemy.avo = -1000;                                       // no miss
		enemy.level = 7;
		enemy.hp = 1f;
		enemy.GetComponent<CharacterAniController>().SetPosition(btl.GetHeroPosition().x + 300f, btl.GetPlayHeroBasePosY());
		int type = hero.GetComponent<CharData>().skillBase1.skillInfo.id;
		int[] expGet = (int[])typeof(BattleControl).GetField("expGet", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(btl);

		btl.CreateEffect(type, 1, hero, enemy.gameObject, 0f, -0.01f, 0f, 0f, 1f, 0f);
		EngineHost.Step();
		Assert.Equal((1 + 7 / 2) * 3, expGet[0]);                // level 7: 12
		Assert.Single(EngineHost.AllObjects, go => go.GetComponent<EtcData>() != null);
		btl.CreateEffect(type, 1, hero, enemy.gameObject, 0f, -0.01f, 0f, 0f, 1f, 0f);   // a second blow on the falling body
		EngineHost.Step();
		Assert.Single(EngineHost.AllObjects, go => go.GetComponent<EtcData>() != null);
		Assert.Equal(12, expGet[0]);                             // nor a second reward
	}

	[Fact]
	public void ContinuingWithTooFewStarsOffersTheStarShopAndLeavesThePartyDown()
	{
		UserData ud = TestGame.NewPlayer();
		ud.tutorialCompleted = true;
		ud.UserStarChange(-ud.getUserStar());
		TestGame.TownPopups();
		GameObject continuePanel = Utility.GetBattleUIsPrefab("UIs/NGUI UIs/Prefabs/Panel Continue");
		TestGame.Art(continuePanel, "Button Continue", typeof(UIButtonMessage));
		continuePanel.AddComponent<ContinueButtonManager>();
		new GameObject("Anchor C");
		foreach (string button in new[] { "Button System", "Button StarShop" }) new GameObject(button, typeof(BoxCollider), typeof(UIButtonMessage));
		CharacterData hero = CharacterData.CreateHero(0, 0);
		BattleControl btl = TestGame.Battle(hero);
		btl.CreateContinueUI();
		EngineHost.Step();

		GameObject.Find("Panel Continue(Clone)").SendMessage("ContinueButtonClicked", GameObject.Find("Button Continue"));
		Assert.Equal(string.Format(Xmls.Instance.msgs["MsgGameContinueNeedStar"], ud.GetCostBattleContinue(hero.level)), TestGame.PopupText());
		TestGame.TapPopup("BtnOk");
		Assert.NotNull(GameObject.Find("StarShopMenu"));
		Assert.Equal(0, ud.getUserStar());
		Assert.Equal(0f, hero.hp);
		Assert.Equal(CodeDefine.GAME_CONTINUE, btl.GetGameMode());
	}

	[Fact]
	public void ADungeonClearsTimeGradeComesFromItsOwnStagesRow()
	{
		TestGame.NewPlayer();
		BattleControl.SetDundeonBattle("Chapter1", 2, "Normal");  // row (2-1)*4+1 = 5 of the chapter's account table
		Xmls.Instance.LoadXmlDungeonAccount(1);
		Xmls.Instance.LoadXmlDungeonItemDrop(1);
		Xmls.Instance.dungeonAccount[5].timeBase = 60;           // this stage's S time is under 60 + 6 * gap seconds
		BattleControl btl = TestGame.Battle(CharacterData.CreateHero(0, 0));
		typeof(BattleFlowTests).GetMethod("AccountArt", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
		BindingFlags own = BindingFlags.NonPublic | BindingFlags.Instance;
		typeof(BattleControl).GetField("playTime", own).SetValue(btl, 25000);   // 250 s: slow for this stage
		typeof(BattleControl).GetField("killCount", own).SetValue(btl, 500);    // a score worth an S

		btl.CreateAccountUI(true);
		EngineHost.Step();
		FingerGestures.RaiseFingerDown(0, Vector2.zero);         // a tap finishes the grade at once
		UISprite grade = Utility.FindGameObject(GameObject.Find("Panel Account(Clone)"), "SprRankGrade").GetComponent<UISprite>();
		Assert.Equal("ui_battle_result_font_rnak_f", grade.spriteName);
	}

	[Fact]
	public void ALostBattleGivesEachHeroTheHalvedShareTheResultsShow()
	{
		TestGame.NewPlayer();
		BattleControl.SetDundeonBattle("Chapter1", 1, "Easy");
		Xmls.Instance.LoadXmlDungeonAccount(1);
		Xmls.Instance.LoadXmlDungeonItemDrop(1);
		CharacterData first = CharacterData.CreateHero(0, 0), second = CharacterData.CreateHero(1, 0);
		float exp = first.exp;
		BattleControl btl = TestGame.Battle(first, second);
		typeof(BattleFlowTests).GetMethod("AccountArt", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
		((int[])typeof(BattleControl).GetField("expGet", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(btl))[0] = 40;
		EngineHost.BuildScene = name => { };

		btl.CreateAccountUI(false);                              // what the continue panel's give-up does
		TestGame.RunUntil(() => { FingerGestures.RaiseFingerDown(0, Vector2.zero); return first.exp != exp; }, 300);
		Assert.Equal(exp + 40 / 2 / 2, first.exp);               // a loss halves the 40, shared by two heroes
		Assert.Equal(first.exp, second.exp);
	}
}
