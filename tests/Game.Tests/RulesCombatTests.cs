// Rules of combat the battle jobs rest on (passives carried by the playing hero, buffs' effect on damage).
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test builds a battle through TestGame and drives it through the same BattleControl calls
/// the game's buttons, traps and skills reach, reading back CharData fields or the objects the
/// engine holds.
/// </summary>
public class RulesCombatTests
{
	[Fact]
	public void AHeroTaggedInWithoutTheButterflyPassiveGetsNoLowHpBonusFromTheOneBefore()
	{
		TestGame.NewPlayer();
		CharacterData butterfly = CharacterData.CreateHero(0, 0), plain = CharacterData.CreateHero(1, 0);
		// The butterfly hero gets the passive at level 1, and its table row is given known values,
		// so the bonus fields on the playing hero are set when the battle starts with that hero in
		// front.
		butterfly.skillP1 = CharacterSkill.CreateSkill(CodeDefine.PASSIVE_BUTTERFLY, SkillType.Passive);
		butterfly.skillP1.level = 1;
		Xmls.Instance.passiveEffects[CodeDefine.PASSIVE_BUTTERFLY].eftVal1 = 15f;    // +15% atk
		Xmls.Instance.passiveEffects[CodeDefine.PASSIVE_BUTTERFLY].eftVal2 = 0.3f;   // below 30% hp
		BattleControl btl = TestGame.Battle(butterfly, plain);
		CharData playing = btl.GetPlayHero().GetComponent<CharData>();
		Assert.True(playing.hpLowBoostRate > 0f && playing.hpLowBoostAtk > 0);

		// The test keeps reading the playing CharData it fetched before the tag; after the tag,
		// with the second hero (who has no passive) in, that object's rate is expected to be zero.
		btl.ChangeHero();                                        // what the hero button's tag calls
		Assert.Equal(1, btl.GetHeroIndex());
		Assert.Equal(0f, playing.hpLowBoostRate);                // the gate EffectCollision reads for the bonus
	}

	[Fact]
	public void AnUpwardFireTrapsTriggerSpringsItsCastAtTheUpCastsOwnOffset()
	{
		BattleControl btl = TestGame.BattleScene("Chapter1", 1);
		TestGame.RunUntil(() => !btl.IsPause(), 200);
		// The up cast gets offset 50 and the down cast 0, so a cast found at the trigger's x + 50
		// can only be the up cast placed by its own offset.
		Xmls.Instance.trapEffects[CodeDefine.TRAP_FIRECONTACT_UP_CAST].offsetX = 50f;
		Xmls.Instance.trapEffects[CodeDefine.TRAP_FIRECONTACT_DOWN_CAST].offsetX = 0f;
		GameObject hero = btl.GetPlayHero();
		GameObject trigger = btl.CreateTrap(CodeDefine.TRAP_FIRECONTACT_UP_TRIGGER, Utility.FindGameObject(hero, "Character"), hero, 0f, -0.01f, 0f);
		float x = trigger.transform.position.x;
		EngineHost.Step();                                       // stepped on
		// Unity's overloaded == is used, so a destroyed trigger counts as null even while the C#
		// reference remains.
		Assert.True(trigger == null);
		Assert.Contains(EngineHost.AllObjects, go => go.GetComponent<TrapData>()?.trapID == CodeDefine.TRAP_FIRECONTACT_UP_CAST
			&& Mathf.Abs(go.transform.position.x - (x + 50f)) < 1f);
	}

	[Fact]
	public void TheStarAttackBuffRaisesTheHerosPowerByItsPercentBeforeTheEnemysDefence()
	{
		BattleControl btl = TestGame.BattleScene("Chapter1", 1);
		TestGame.RunUntil(() => !btl.IsPause(), 200);
		GameObject hero = btl.GetPlayHero();
		CharData enemy = EngineHost.AllObjects.Select(go => go.GetComponent<CharData>()).First(cd => cd != null && cd.charType == CodeDefine.CHARTYPE_MONSTER);
		enemy.avo = -1000;                                       // no miss
		enemy.res = 1000;                                        // no critical
		enemy.def = 5;
		enemy.hp = enemy.hpMax = 1000;
		enemy.GetComponent<CharacterAniController>().SetPosition(btl.GetHeroPosition().x + 300f, btl.GetPlayHeroBasePosY());
		// 150 is read as a percent: a power of 100 becomes 150, then the defence of 5 is taken
		// off, leaving 1000 - 145 = 855 hp.
		btl.AddBuff(hero, CodeDefine.BUFF_STAR_ALLATKUP, true, 0, 150f, 30f, 1f);   // what the battle star shop's attack item adds

		EffectData hit = btl.CreateEffect(hero.GetComponent<CharData>().skillBase1.skillInfo.id, 1, hero, enemy.gameObject, 0f, -0.01f, 0f, 0f, 1f, 0f).GetComponent<EffectData>();
		// The power is set after the effect is created but before the step that resolves the hit,
		// so the hit uses 100 and not the skill's own power.
		hit.power = 100f;                                        // a blow well above the floor of 10
		EngineHost.Step();
		Assert.Equal(1000f - (100f * 1.5f - 5f), enemy.hp, 2);
	}
}
