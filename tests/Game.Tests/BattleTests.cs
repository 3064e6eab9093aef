// The battle's jobs through the battle scene (AOH_Battle) as the Player builds it, with the scene objects
// and prefab art its scripts look up (TestGame.BattleScene): stage set-up and the GAME_* steps, the cutscenes,
// hero control, attacks and damage, enemy waves, soldiers, areas, traps, boxes, buffs and the hero tag.
using System.Linq;
using UnityEngine;
using Xunit;

public class BattleTests
{
	static CharData[] Team(int team, int type)
	{
		return EngineHost.AllObjects.Select(go => go.GetComponent<CharData>())
			.Where(cd => cd != null && cd.gameObject.activeInHierarchy && cd.team == team && cd.charType == type).ToArray();
	}

	[Fact]
	public void ADungeonStageSetsUpItsWavesAndWalksTheHeroInToTheBattle()
	{
		BattleControl btl = TestGame.BattleScene("Chapter1", 2, 1, ud => ud.setUserPotion(5));
		Assert.Equal(1, BattleControl.GetChapter());
		Assert.Equal(2, BattleControl.GetStage());
		Assert.Equal(3, btl.potionEA);                          // at most three potions go into a battle
		Assert.Equal(CodeDefine.GAME_INIT, btl.GetGameMode());

		Assert.True(TestGame.RunUntil(() => btl.GetGameMode() == CodeDefine.GAME_BATTLE, 200));
		Assert.True(btl.GetHeroPosition().x >= 240f);           // walked in from the left edge to the start point
		Assert.Equal("Hero", btl.GetPlayHero().name);
	}

	[Fact]
	public void ASecondBattleInOneRunStillLoadsItsArtAheadOfTheFight()
	{
		for (int battle = 0; battle < 2; battle++)
		{
			TestGame.BattleScene("Chapter1", 2);
			Transform loader = GameObject.Find("ResourceLoader").transform;
			Assert.True(TestGame.RunUntil(() => loader.Cast<Transform>().Any(r => r.name.StartsWith("rBuf")), 30));
		}
	}

	[Fact]
	public void APartyBattlePutsEachEnemyHeroInAnAreaOfItsOwnWithTheBotsBesideIt()
	{
		BattleControl btl = TestGame.BattleScene("Chapter1", 1, 1, ud => {
			CharacterData first = CharacterData.CreateHero(1, 0), second = CharacterData.CreateHero(2, 0);
			first.level = 7;
			second.level = 9;
			BattleControl.SetEnemyHerosBattle(new[] { first, null, second }, new[] { CharacterData.CreateSoldier(Xmls.Instance.soldierNames[0].id, 3) });
		});
		Assert.Equal(0, BattleControl.GetChapter());
		EngineHost.Step();                                       // GAME_INIT: area 1
		CharData hero = Assert.Single(Team(CodeDefine.ENEMY, CodeDefine.CHARTYPE_ENEMYHERO));
		Assert.Equal(7, hero.level);
		Assert.Equal(3, Assert.Single(Team(CodeDefine.ENEMY, CodeDefine.CHARTYPE_ENEMYBOT)).level);
	}

	[Fact]
	public void TheFirstWaveOfTheStageIsSpawnedWithTheLevelsOfItsTable()
	{
		BattleControl btl = TestGame.BattleScene("Chapter1", 2);
		EngineHost.Step();                                      // GAME_INIT: GenAI for area 1
		CharData[] enemies = Team(CodeDefine.ENEMY, CodeDefine.CHARTYPE_MONSTER);
		// Chapter 1 stage 2 easy, area 1: two Goblin 1 Mace and one Goblin 1 Bow at level 2
		Assert.Equal(3, enemies.Length);
		Assert.All(enemies, e => Assert.Equal(2, e.level));
		Assert.Equal(2, enemies.Count(e => e.charID == 0));
		Assert.All(enemies, e => Assert.NotNull(e.GetComponent<EnemyAI>()));
	}

	static BattleControl BattleOn(int heroes = 1)
	{
		BattleControl btl = TestGame.BattleScene("Chapter1", 1, heroes);
		TestGame.RunUntil(() => !btl.IsPause(), 200);          // the battle is on once the start marker has played
		return btl;
	}

	[Fact]
	public void DraggingTheJoystickMovesTheHero()
	{
		BattleControl btl = BattleOn();
		float x = btl.GetHeroPosition().x;
		FingerGestures.RaiseFingerDown(0, new Vector2(200f, 200f));
		FingerGestures.RaiseFingerMove(0, new Vector2(300f, 200f));   // to the right, full power
		EngineHost.RunFrames(10);
		Assert.True(btl.GetHeroPosition().x > x + 20f);
		FingerGestures.RaiseFingerUp(0, new Vector2(300f, 200f));
		x = btl.GetHeroPosition().x;
		EngineHost.RunFrames(10);
		Assert.Equal(x, btl.GetHeroPosition().x, 1);
	}

	[Fact]
	public void TheAttackButtonSwingsTheHeroAndTheClipsEventFrameSendsItsEffect()
	{
		BattleControl btl = BattleOn();
		GameObject hero = btl.GetPlayHero();
		Utility.FindGameObject(hero, "Character").GetComponent<tk2dAnimatedSprite>().anim.clips = new[] {
			new tk2dSpriteAnimationClip { name = "Stand", frames = new[] { new tk2dSpriteAnimationFrame() } },
			new tk2dSpriteAnimationClip { name = "Attack", wrapMode = tk2dSpriteAnimationClip.WrapMode.Once, frames = new[] {
				new tk2dSpriteAnimationFrame(), new tk2dSpriteAnimationFrame { triggerEvent = true }, new tk2dSpriteAnimationFrame() } } };
		GameObject panel = GameObject.Find("Panel Skill Buttons");
		GameObject button = Utility.FindGameObject(panel, "Button Skill0");

		panel.SendMessage("SkillButtonsClicked", button);        // what the button's UIButtonMessage sends
		Assert.Equal(CodeDefine.ATTACK, hero.GetComponent<CharacterAniController>().GetActCode());
		EngineHost.Step();                                       // frame 1 carries the clip's event
		EffectAniController eft = EngineHost.AllObjects.Select(go => go.GetComponent<EffectAniController>()).Single(e => e != null && e.masterGO == hero);
		Assert.Equal(hero.GetComponent<CharData>().skillBase1.skillInfo.id, eft.GetComponent<EffectData>().eftID);
	}

	[Fact]
	public void ASkillButtonWaitsForItsCoolDownAndTheManaItCostsThenCastsTheSkill()
	{
		BattleControl btl = BattleOn();
		CharData data = btl.GetPlayHero().GetComponent<CharData>();
		GameObject panel = GameObject.Find("Panel Skill Buttons");
		GameObject button = Utility.FindGameObject(panel, "BtnProgSkill1A1");
		Assert.True(data.coolA1 > 0f);                           // the skills start the battle cooling down
		panel.SendMessage("SkillButtonsClicked", button);
		data.coolA1 = 0f;
		btl.AddHeroMP(-data.mpMax, 0);                           // no mana left
		panel.SendMessage("SkillButtonsClicked", button);
		Assert.Equal(0, btl.usedATSkillCount);

		btl.AddHeroMP(data.mpMax, 0);
		panel.SendMessage("SkillButtonsClicked", button);
		Assert.Equal(1, btl.usedATSkillCount);
		Assert.Equal(data.actA1, btl.GetPlayHero().GetComponent<CharacterAniController>().GetActCode());
	}

	[Fact]
	public void AnEffectTouchingAnEnemyTakesItsPowerLessDefenceAndAKillTakesTheEnemyOut()
	{
		BattleControl btl = BattleOn();
		GameObject hero = btl.GetPlayHero();
		CharData enemy = Team(CodeDefine.ENEMY, CodeDefine.CHARTYPE_MONSTER)[0];
		enemy.avo = -1000;                                       // no miss, no critical
		enemy.res = 1000;
		enemy.def = 5;
		enemy.hp = enemy.hpMax = 1000;
		enemy.GetComponent<CharacterAniController>().SetPosition(btl.GetHeroPosition().x + 300f, btl.GetPlayHeroBasePosY());   // apart from its group
		int type = hero.GetComponent<CharData>().skillBase1.skillInfo.id;

		EffectData hit = btl.CreateEffect(type, 1, hero, enemy.gameObject, 0f, -0.01f, 0f, 0f, 1f, 0f).GetComponent<EffectData>();
		EngineHost.Step();
		Assert.Equal(1000f - Mathf.Max(10f, hit.power - 5f), enemy.hp, 2);
		Assert.Equal(enemy.gameObject, btl.lastTarget);

		enemy.hp = 1f;
		EngineHost.RunFrames(20);                                // the hit has thrown it back; it lands
		enemy.GetComponent<CharacterAniController>().SetImmuneTime(0f);
		btl.CreateEffect(type, 1, hero, Utility.FindGameObject(enemy.gameObject, "Character"), 0f, -0.01f, 0f, 0f, 1f, 0f);
		EngineHost.Step();
		Assert.DoesNotContain(enemy.gameObject, btl.GetArrCharacters().Cast<GameObject>());
		Assert.Equal(CodeDefine.DEAD, enemy.GetComponent<CharacterAniController>().GetActCode());
	}

	[Fact]
	public void ABrokenBoxDropsAPickupThatTheHeroCollects()
	{
		BattleControl btl = BattleOn();
		for (int i = 0; i < Xmls.Instance.instantItemDrop.Length; i++)   // every box and kill drops a silver coin
			Xmls.Instance.instantItemDrop[i] = new XmlData.XmlInstantDropItem { silver = 100 };
		GameObject hero = btl.GetPlayHero();
		GameObject box = EngineHost.AllObjects.First(go => go.name == "Mass" && go.GetComponent<MassData>() != null);
		box.GetComponent<MassData>().Hp = 1f;

		btl.CreateEffect(hero.GetComponent<CharData>().skillBase1.skillInfo.id, 1, hero, box, 0f, -0.01f, 0f, 0f, 1f, 0f);
		EngineHost.Step();
		EtcData coin = EngineHost.AllObjects.Select(go => go.GetComponent<EtcData>()).Single(d => d != null);
		Assert.Equal(CodeDefine.ETC_GOLDADD00, coin.etcID);

		coin.transform.position = Utility.FindGameObject(hero, "Character").transform.position;   // the hero walks over it
		EngineHost.Step();
		Assert.Equal(coin.val, btl.GetGoldGet());
		Assert.True(coin == null);
	}

	[Fact]
	public void ABuffOnTheHeroShowsItsIconRefreshesWhenAddedAgainAndItsEndFreesTheHero()
	{
		BattleControl btl = BattleOn();
		GameObject hero = btl.GetPlayHero();
		CharacterAniController ani = hero.GetComponent<CharacterAniController>();
		ani.SetIsBind(true);                                     // as a binding hit does with its buff
		btl.AddBuff(hero, CodeDefine.BUFF_BIND, true, CodeDefine.SKILL_DASH, 0f, 0.5f, 1f);
		EngineHost.RunFrames(9);
		btl.AddBuff(hero, CodeDefine.BUFF_BIND, true, CodeDefine.SKILL_DASH, 0f, 0.5f, 1f);   // again: its time restarts
		BuffData buff = (BuffData)Assert.Single(btl.heroD[0].buff);
		Assert.Equal(0.5f, buff.duration);
		GameObject icon = buff.targetUI;
		Assert.Equal("Buff Base Point", icon.transform.parent.name);

		EngineHost.RunFrames(12);                                // 0.4 s on: still bound
		Assert.True(ani.GetIsBind());
		EngineHost.RunFrames(6);
		Assert.Empty(btl.heroD[0].buff);
		Assert.False(ani.GetIsBind());
		Assert.True(icon == null);
	}

	// The three hero buttons of the battle's hero panel, each pointing at the other two.
	static ButtonSwap[] HeroButtons()
	{
		ButtonSwap[] buttons = new ButtonSwap[3];
		for (int i = 0; i < 3; i++)
		{
			GameObject go = new GameObject("BtnHero" + i, typeof(UIImageButton), typeof(UISprite));
			buttons[i] = go.AddComponent<ButtonSwap>();
			buttons[i].myIndex = i;
			buttons[i].myIconHpBar = TestGame.Art(go, "HpBar", typeof(UISlider));
			buttons[i].myIconTagTimeBar = TestGame.Art(go, "TagBar", typeof(UISlider));
			buttons[i].myIconLevel10 = TestGame.Art(go, "Level10", typeof(UISprite));
			buttons[i].myIconLevel1 = TestGame.Art(go, "Level1", typeof(UISprite));
			buttons[i].btnBackground = TestGame.Art(go, "Bg", typeof(UISprite));
			buttons[i].tagTimeBackground = TestGame.Art(go, "TagBg", typeof(UISprite));
			buttons[i].tagTimeForeground = TestGame.Art(go, "TagFg", typeof(UISprite));
		}
		for (int i = 0; i < 3; i++)
		{
			buttons[i].forwardBtn = buttons[(i + 1) % 3].gameObject;
			buttons[i].backBtn = buttons[(i + 2) % 3].gameObject;
		}
		return buttons;
	}

	[Fact]
	public void TappingTheSecondHerosButtonTagsHimInOnceTheTagTimeIsUp()
	{
		BattleControl btl = BattleOn(2);
		ButtonSwap[] buttons = HeroButtons();
		EngineHost.RunFrames(10);
		buttons[1].SendMessage("OnClick");                       // too early: the tag time runs 10 s
		Assert.Equal(0, btl.GetHeroIndex());

		EngineHost.RunFrames(300);
		buttons[1].SendMessage("OnClick");
		Assert.Equal(1, btl.GetHeroIndex());
		CharData playing = btl.GetPlayHero().GetComponent<CharData>();
		Assert.Equal(btl.heroD[1].nameId, playing.charID);
		Assert.Equal(btl.heroD[1].hpMax, playing.hpMax);
		buttons[0].SendMessage("OnClick");                       // and no way back until it has run again
		Assert.Equal(1, btl.GetHeroIndex());
	}

	[Fact]
	public void ClearingAnAreaOpensTheRoadAndSendsTheNextWave()
	{
		BattleControl btl = BattleOn();                          // chapter 1 stage 1: three areas, all to be killed
		btl.patternTrap = new[] { -1, -1, -1 };                  // no rock pattern between the areas
		Assert.Equal(1598f, btl.GetMapLimitEndW());
		btl.RemoveAllEnemy();
		EngineHost.RunFrames(31);                                // the areas are checked once a second
		Assert.Equal(2, btl.GetCurGenPosition());
		Assert.Equal(2 * 1598f, btl.GetMapLimitEndW());
		Assert.NotNull(GameObject.Find("GateArrow"));
		CharData[] wave = Team(CodeDefine.ENEMY, CodeDefine.CHARTYPE_MONSTER);
		Assert.Equal(3, wave.Length);                            // area 2: two Orc 1 Mace, one Orc 1 Spear at level 2
		Assert.All(wave, e => Assert.Equal(2, e.level));
	}

	[Fact]
	public void ABossStagesGateLeadsThroughTheBossIntroBackToTheBattle()
	{
		BattleControl btl = TestGame.BattleScene("Chapter1", 10); // its boss waits in area 3
		TestGame.RunUntil(() => !btl.IsPause(), 200);
		btl.RemoveAllEnemy();
		EngineHost.RunFrames(31);
		GameObject gate = GameObject.Find("Gate");
		Assert.NotNull(gate);
		Assert.Equal(btl.GetMapLimitEndW(), gate.transform.position.x);

		btl.GetPlayHero().GetComponent<CharacterAniController>().SetPosition(btl.GetMapLimitEndW() - 60f, btl.GetPlayHeroBasePosY());
		EngineHost.Step();                                       // through the gate: the map is set again
		Assert.Equal(CodeDefine.GAME_MAPSET, btl.GetGameMode());
		Assert.True(TestGame.RunUntil(() => GameObject.Find("BossIntro(Clone)") != null, 60));
		Assert.Equal(CodeDefine.GAME_BOSSINTRO, btl.GetGameMode());
		GameObject boss = GameObject.Find("DecoBoss");
		Assert.NotNull(boss.GetComponent<DecoBossAI>());
		UIButtonMessage ok = Utility.FindGameObject(GameObject.Find("BossIntro(Clone)"), "BtnOk").GetComponent<UIButtonMessage>();
		Assert.True(TestGame.RunUntil(() => ok.gameObject.activeInHierarchy, 200));   // the camera has reached the boss: its talk

		ok.target.SendMessage(ok.functionName, ok.gameObject);
		Assert.True(TestGame.RunUntil(() => btl.GetGameMode() == CodeDefine.GAME_BATTLE, 300));
		Assert.True(boss == null);
		Assert.Equal(3, Team(CodeDefine.ENEMY, CodeDefine.CHARTYPE_MONSTER).Length);   // area 2's wave
	}

	[Fact]
	public void ADeployedSoldierJoinsTheBattleOnceAsABotThatGoesForTheEnemy()
	{
		BattleControl btl = TestGame.BattleScene("Chapter1", 1, 1, ud => ud.mySoldiers[2].usedType = CodeDefine.BTLPOS_ATTACK);
		TestGame.RunUntil(() => !btl.IsPause(), 200);
		CharData bot = Assert.Single(Team(CodeDefine.FRIEND, CodeDefine.CHARTYPE_BOT));
		Assert.Equal(UserData.Instance.mySoldiers[2].nameId, bot.charID);
		Assert.NotNull(bot.GetComponent<FriendAI>());
		btl.GenMySoldiers();                                     // a soldier already out is not sent twice
		Assert.Single(Team(CodeDefine.FRIEND, CodeDefine.CHARTYPE_BOT));

		float x = bot.transform.position.x;
		EngineHost.RunFrames(90);
		Assert.True(bot.transform.position.x > x + 100f);       // off towards the first wave on the right
	}

	[Fact]
	public void ASpearTrapsTriggerSpringsTheSpearsOnTheHero()
	{
		BattleControl btl = BattleOn();
		GameObject hero = btl.GetPlayHero();
		CharData data = hero.GetComponent<CharData>();
		Assert.Equal(data.hpMax, data.hp);
		GameObject trigger = btl.CreateTrap(CodeDefine.TRAP_SPEARTRAP_TRIGGER, Utility.FindGameObject(hero, "Character"), hero, 0f, -0.01f, 0f);
		EngineHost.Step();                                       // stepped on: the trigger gives way to the spears
		Assert.True(trigger == null);
		Assert.Contains(EngineHost.AllObjects, go => go.GetComponent<TrapData>()?.trapID == CodeDefine.TRAP_SPEARTRAP_CAST
			&& Mathf.Abs(go.transform.position.x - hero.transform.position.x) < 1f);
		EngineHost.Step();
		Assert.True(data.hp < data.hpMax);

		btl.CreateFireTrap(CodeDefine.TRAPGEN_FIRE, 0);          // a fire trap's cast spews its fire every CoolTime
		Assert.True(TestGame.RunUntil(() => EngineHost.AllObjects.Any(go => go.GetComponent<TrapData>()?.trapID == CodeDefine.TRAP_FIRETRAP_DOWN), 120));
	}

	[Fact]
	public void TheJailHoldsTheHeroUntilTheAttackButtonIsTappedTenTimes()
	{
		BattleControl btl = BattleOn();
		GameObject panel = GameObject.Find("Panel Skill Buttons");
		GameObject attack = Utility.FindGameObject(panel, "Button Skill0");
		btl.InitJailTrap();
		Assert.Equal(10, btl.GetJailCount());
		float x = btl.GetHeroPosition().x;
		FingerGestures.RaiseFingerDown(0, new Vector2(200f, 200f));
		FingerGestures.RaiseFingerMove(0, new Vector2(300f, 200f));
		EngineHost.RunFrames(5);
		Assert.Equal(x, btl.GetHeroPosition().x);                // jailed: the joystick does not move the hero
		Assert.Contains(EngineHost.AllObjects, go => go.GetComponent<TrapData>()?.trapID == CodeDefine.TRAP_JAIL_CAST0_FRONT);   // the jail stays till it breaks
		FingerGestures.RaiseFingerUp(0, new Vector2(300f, 200f));

		for (int i = 0; i < 9; i++) panel.SendMessage("SkillButtonsClicked", attack);
		Assert.Equal(1, btl.GetJailCount());
		panel.SendMessage("SkillButtonsClicked", attack);
		Assert.Equal(0, btl.GetJailCount());
		Assert.Contains(EngineHost.AllObjects, go => go.GetComponent<TrapData>()?.trapID == CodeDefine.TRAP_JAIL_CAST1_FRONT);   // the jail breaks open
		EngineHost.Step();                                       // the release plays once and is gone
		Assert.DoesNotContain(EngineHost.AllObjects, go => go.GetComponent<TrapData>()?.trapID >= CodeDefine.TRAP_JAIL_CAST1_FRONT);
	}

	[Fact]
	public void AnUnclearedChaptersPrologueBringsThePartyInAndItsLastPageStartsTheBattle()
	{
		BattleControl btl = TestGame.BattleScene("Chapter1", 1, 3, ud => {
			ud.clearDungeonChapter1 = 0;
			Xmls.Instance.LoadXmlBattlePrologs();                // as the loading scene does for an uncleared chapter
		});
		Assert.True(TestGame.RunUntil(() => btl.GetGameMode() == CodeDefine.GAME_PROLOG, 60));
		Assert.True(TestGame.RunUntil(() => GameObject.Find("DecoHero") != null, 300));
		Assert.Equal(2, EngineHost.AllObjects.Count(go => go.GetComponent<DecoHeroAI>() != null));   // the two other heroes walk in
		Assert.True(TestGame.RunUntil(() => GameObject.Find("PrologPanel") != null, 300));
		Assert.Null(GameObject.Find("DecoHero"));

		UIButtonMessage ok = GameObject.Find("BtnOk").GetComponent<UIButtonMessage>();
		for (int page = 0; page < 30 && btl.GetGameMode() == CodeDefine.GAME_PROLOG; page++)
			ok.target.SendMessage(ok.functionName, ok.gameObject);
		Assert.Equal(CodeDefine.GAME_STARTING_MOVE, btl.GetGameMode());
		Assert.True(TestGame.RunUntil(() => btl.GetGameMode() == CodeDefine.GAME_BATTLE, 100));
	}
}
