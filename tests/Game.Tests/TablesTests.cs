// Game data: Xmls loads every table from Resources/Xml as the game starts it (StartXmls, then
// its Start on the next frame), for the default language and for English (no _eng files: the
// unsuffixed file is read), the string helpers find their texts, and a new player gets the five
// starter soldiers.
using System;
using UnityEngine;
using Xunit;

public class TablesTests
{
	// savedlanguage: 1 is the default (Korean, unsuffixed files), 2 is English (_eng suffix)
	static Xmls StartGameData(int savedLanguage)
	{
		EngineHost.Reset();
		AppGlobals.isCDN = false;                   // tables from Resources/Xml, not the downloaded Data_New bundle
		PlayerPrefs.SetInt("savedlanguage", savedLanguage);
		Xmls.Instance.StartXmls();
		EngineHost.Step();
		return Xmls.Instance;
	}

	[Fact]
	public void StartingTheGameDataFillsEveryTableAndGivesANewPlayerTheStarterSoldiers()
	{
		Xmls x = StartGameData(1);

		foreach (Array table in new Array[] { x.heroTypes, x.heroNames, x.heroes, x.soldierNames, x.soldiers, x.monsterNames,
			x.monsters, x.itemUpgrade, x.btlStarShopItem, x.crops, x.woods, x.stocks, x.stones, x.productSkillLevelInfo,
			x.buildings, x.expands, x.btlmapBundleCode, x.dungeonInfo, x.trapRockPattern, x.exps, x.expBnses, x.heroFomula,
			x.npcFomula, x.scout, x.scoutRate, x.instantItem, x.instantItemDrop, x.instantEnemyItemDrop, x.activeSkills,
			x.passiveSkills, x.activeEffects, x.passiveEffects, x.buffEffects, x.trapEffects, x.eftBundleCodes,
			x.subEftBundleCodes, x.buffBundleCodes, x.trapBundleCodes, x.aiHero, x.aiMonster, x.aiBot, x.quests,
			x.subQuests, x.achivements, x.chapterInfos, x.starShop, x.partyBonus, x.tutorials, x.daily })
		{
			Assert.NotNull(table);
			Assert.NotEmpty(table);
		}
		Assert.Equal(x.heroNames.Length * 5, x.heroes.Length);
		Assert.Equal(new[] { 120, 20, 60, 20 }, new[] { x.weapons.Count, x.heads.Count, x.armors.Count, x.accessorys.Count });
		Assert.True(x.GetBdArrayIndex("commander") >= 0);
		Assert.Equal("Not enough gold.", Strings.Init(MsgId.MsgNoGold));

		Assert.Equal(5, UserData.Instance.mySoldiers.Count);
		for (int i = 0; i < 5; i++)
		{
			Assert.Equal(x.soldierNames[i].id, UserData.Instance.mySoldiers[i].nameId);
			Assert.Equal(1, UserData.Instance.mySoldiers[i].level);
		}
	}

	[Fact]
	public void EnglishReadsTheUnsuffixedTablesAndFindsTheSameStrings()
	{
		Xmls x = StartGameData(2);

		Assert.Equal("eng", Utility.GetLanguage());
		Assert.NotEmpty(x.buildings);
		Assert.Equal("Not enough gold.", Strings.Init(MsgId.MsgNoGold));
		Assert.Equal("Gold", StringText.Init(StringId.Str_Gold));
	}

	[Fact]
	public void EveryIdTheStringHelpersLookUpHasAText()
	{
		StartGameData(1);

		foreach (MsgId id in Enum.GetValues(typeof(MsgId)))
			if (id != MsgId.None) Assert.False(string.IsNullOrEmpty(Strings.InitString(id)), id.ToString());
		foreach (StringId id in Enum.GetValues(typeof(StringId)))
			if (id != StringId.Str_None) Assert.False(string.IsNullOrEmpty(StringText.Init(id)), id.ToString());
		foreach (NetLogId id in Enum.GetValues(typeof(NetLogId)))
			if (id != NetLogId.None) Assert.False(string.IsNullOrEmpty(NetLog.Init(id)), id.ToString());
		Assert.False(string.IsNullOrEmpty(StringLang.GetTextLang(TextLang.TextLang1)));

		// tokens fill the {n} slots and '|' becomes a line break
		Assert.Equal("Got 50 gold.", Strings.InitToken(MsgId.MsgTakeGold, new[] { "50" }));
		Assert.Equal("Tap to build a farm.\nOther buildings are not ready yet.", Strings.Init(MsgId.MsgTutorialFarmSelect));
	}

	[Fact]
	public void EachDungeonChapterTheMenuOffersHasItsTables()
	{
		Xmls x = StartGameData(1);

		foreach (BattleMenuDungeonManager.DungeonChapter chapter in Enum.GetValues(typeof(BattleMenuDungeonManager.DungeonChapter)))
		{
			int ch = (int)chapter;
			x.LoadXmlDungeonWave(ch);
			x.LoadXmlDungeonAccount(ch);
			x.LoadXmlDungeonItemDrop(ch);
			x.LoadXmlTrap(ch);
			x.LoadXmlRandMapData(ch);

			Assert.Equal(ch, x.dungeonGen[0].chapter);
			Assert.All(x.dungeonGen, g => Assert.InRange(g.charId, 0, x.monsters.Length - 1));
			Assert.Equal(40, x.dungeonAccount.Length);
			Assert.NotEmpty(x.dungeonItemDrop);
			Assert.Equal(10, x.trapGen.Length);
			Assert.NotEmpty(x.randMap);
			XmlData.XmlDungeonInfo last = x.GetDungeonInfo(ch, 10, 3);
			Assert.Equal(new[] { ch, 10, 3 }, new[] { last.chapter, last.stage, last.difficult });
		}
		// the loading scene's tips and the battle's prologue and boss intro are read per chapter
		x.LoadXmlTips();
		x.LoadXmlBattleTips();
		x.LoadXmlBattlePrologs();
		x.LoadXmlBossIntros();
		Assert.NotEmpty(x.tips);
		Assert.NotEmpty(x.battleTips);
		Assert.Equal(4, x.prologs[3].chapter);
		Assert.Equal(4, x.bossIntros[3].chapter);
	}

	[Fact]
	public void ASetPackageAtTheLevelCapGivesTheJobsOwnWeaponAndArmor()
	{
		UserData ud = TestGame.NewPlayer();

		Xmls.Instance.CreateSetPackageEquipItems(Xmls.JobClass.Slayer, 50, 50);   // the top star shop set's highest level

		Assert.Equal(HeroItemClass.Sword, Assert.Single(ud.invenItemWeapon).itemClass);
		Assert.Equal(HeroItemClass.Tunic, Assert.Single(ud.invenItemArmor).itemClass);
	}

	[Fact]
	public void ReloadingTheTablesDoesNotGrantTheStarterSoldiersAgain()
	{
		Xmls x = StartGameData(1);

		// the option menu's language switch reloads every table
		Utility.SetLanguage(2);
		x.LoadXmls();

		Assert.Equal(5, UserData.Instance.mySoldiers.Count);
		Assert.NotEmpty(x.msgs);
	}
}
