// UserData, the player's state: currency and exp rules with the level-up they cause, the hero
// roster and inventories, achievements, and a SaveManager save and load giving the same player.
using System;
using UnityEngine;
using Xunit;

public class UserDataTests
{
	readonly UserData ud;

	/// <summary>
	/// xUnit builds a new instance for each fact, so every test first calls EngineHost.Reset and
	/// then Init on the shared UserData singleton, and does not depend on what an earlier test left
	/// behind.
	/// </summary>
	public UserDataTests()
	{
		EngineHost.Reset();
		ud = UserData.Instance;
		ud.Init();
	}

	[Fact]
	public void GoldAndStarChangesStopAtZeroAndKeepTheShadowValuesInStep()
	{
		// Gold goes up by 1500, then the 2000 loss is stopped at zero, so the change actually
		// applied is -1500 rather than -2000; stars simply go 30 - 12 = 18.
		ud.UserGoldChange(1500);
		ud.UserGoldChange(-2000);
		ud.UserStarChange(30);
		ud.UserStarChange(-12);

		Assert.Equal(0, ud.getUserGold());
		Assert.Equal(18, ud.getUserStar());
		// the map UI's tamper check compares the shown value with value-before plus change
		Assert.Equal(-1500, ud.changedGoldB);
		// For each currency, the stored change must equal the value after minus the value before.
		Assert.Equal(ud.changedUserGold - ud.changedGoldA, ud.changedGoldB);
		Assert.Equal(ud.changedUserStar - ud.changedStarA, ud.changedStarB);
	}

	[Fact]
	public void ExpPastTheBarRaisesTheLevelAndCarriesTheRest()
	{
		// level 1 needs 10 exp, level 2 needs 41: 60 exp gives level 3 with 9 left
		Assert.Equal(3f, ud.CheckUserExpChange(60, true));
		// Passing true to CheckUserExpChange only predicts the level; the real level stays 1 until
		// UserExpChange applies the exp.
		Assert.Equal(1, ud.getUserLevel());

		// 60 - 10 = 50 clears level 1, then 50 - 41 = 9 clears level 2, which leaves level 3 with
		// 9 exp.
		ud.UserExpChange(60);

		Assert.Equal(3, ud.changedUserLevel);
		Assert.Equal(9f, ud.userExp);
	}

	[Fact]
	public void HeroesAndItemsAreAddedSortedAndRemoved()
	{
		CharacterData low = new CharacterData { key = 5, level = 3 };
		CharacterData high = new CharacterData { key = 10, level = 7 };
		ud.UserAddMyHero(low);
		ud.UserAddMyHero(high);
		// The sort puts the higher level first, so the level 7 hero comes before the level 3 one.
		ud.UserMyHeroSortByLevel();
		Assert.Same(high, ud.myHeroes[0]);
		// The first call removes a hero by reference and the second removes one by index.
		ud.UserRemoveMyHero(high);
		ud.UserRemoveMyHero(0);
		Assert.Empty(ud.myHeroes);

		ud.UserAddItemWeaponToInven(new XmlData.XmlItem { itemName = "a", itemClass = HeroItemClass.Sword, itemRare = HeroItemRare.Normal }, true);
		ud.UserAddItemWeaponToInven(new XmlData.XmlItem { itemName = "b", itemClass = HeroItemClass.Sword, itemRare = HeroItemRare.Rare }, true);
		// After sorting, the Rare sword comes before the Normal one.
		ud.UserInvenWeaponSort();
		Assert.Equal("b", ud.invenItemWeapon[0].itemName);
		ud.UserRemoveItemWeaponFromInven(0);
		Assert.Equal("a", Assert.Single(ud.invenItemWeapon).itemName);
	}

	[Fact]
	public void AnAchievementCompletesAtItsGoalAndOnlyARepeatableOneCountsOn()
	{
		Xmls.Instance.achivements = new XmlData.XmlAchivement[] {
			new XmlData.XmlAchivement { no = 0, goal = 3 },
			new XmlData.XmlAchivement { no = 1, goal = 2, repeatable = true } };

		ud.UserSendMyAchivement(0, 2);
		// A value of 2 is still below the goal of 3, so the achievement is not complete yet.
		Assert.False(ud.myAchivement[0].completed);
		ud.UserSendMyAchivement(0, 5);
		ud.UserSendMyAchivement(0, 1);
		ud.UserSendMyAchivement(1, 3);

		Assert.True(ud.myAchivement[0].completed);
		Assert.Equal(3, ud.myAchivement[0].completedNum);
		Assert.True(ud.myAchivement[1].completed);
		Assert.Equal(1, ud.myAchivement[1].completedNum);
	}

	[Fact]
	public void SaveThenLoadGivesTheSamePlayerBack()
	{
		// A fixed time lets the reloaded value be compared exactly.
		DateTime reset = new DateTime(2026, 1, 2, 3, 4, 5);
		ud.userName = "tester";
		ud.setUserLevel(4);
		ud.UserGoldChange(1234);
		ud.UserStarChange(56);
		ud.userExp = 7;
		ud.crops[2].level = 3;
		ud.stones[7].exp = 11;
		ud.clearDungeonChapter2 = 6;
		ud.openDifficultDungeonChapter3[4] = 2;
		ud.resetTimeDungeonChapter4[9] = reset;
		ud.myQuest.Add(new QuestData { questNo = 101, subQuestNo = 2, sortId = 9999, goalAchivement = new[] { 3, 1 } });
		AchivementData ach = AchivementData.CreateAchivement(4);
		ach.completedNum = 2;
		ud.myAchivement.Add(ach);
		ud.tutorialCompleted = true;
		ud.tutorialIndex = 9;

		string saved = SaveManager.GetSaveNetUserData();
		// The reset between save and load means each assert below can only pass through the saved
		// string.
		ud.Reset(true);
		SaveManager.LoadNetUserData(saved, false);

		Assert.Equal("tester", ud.userName);
		Assert.Equal(4, ud.getUserLevel());
		Assert.Equal(1234, ud.getUserGold());
		Assert.Equal(56, ud.getUserStar());
		Assert.Equal(7f, ud.userExp);
		Assert.Equal(3, ud.UserGetSkillLevel(BdProductType.Crop, 2));
		Assert.Equal(11, ud.UserGetSkillLevelExp(BdProductType.Stone, 7));
		Assert.Equal(6, ud.clearDungeonChapter2);
		Assert.Equal(2, ud.openDifficultDungeonChapter3[4]);
		// The test expects chapter argument 3 to read back the array named for chapter 4.
		Assert.Equal(reset, ud.GetDungionResetTime(3, 9));
		Assert.Equal(3, ud.UserMyQuestCurrentGoalNum(101, 2, 1));
		Assert.Equal(2, Assert.Single(ud.myAchivement).completedNum);
		Assert.True(ud.tutorialCompleted);
		Assert.Equal(9, ud.tutorialIndex);
	}
}
