/// <summary>
/// The production achievements' numbers (rows of the Achievements table), after the numbers up to
/// 119 that the other achievement calls use.
/// </summary>
public enum AchName
{
	FarmBoori = 120, FarmBori, FarmPotato, FarmPotato2, FarmCorn, FarmCorn2, FarmTomato, FarmTomato2,
	FarmGrape, FarmGrape2, FarmApple, FarmApple2, FarmCarrot, FarmCarrot2, FarmMoo, FarmMoo2, FarmMax,
	LogBamboo, LogBamboo2, LogLog, LogLog2, LogHalfTimber, LogHalfTimber2, LogPlywood, LogPlywood2,
	LogBambooCraft, LogBambooCraft2, LogFile, LogFile2, LogFileCraft, LogFileCraft2, LogSawPlywood, LogSawPlywood2, LogMax,
	CattleRabbit, CattleRabbit2, CattleChicken, CattleChicken2, CattleDuck, CattleDuck2, CattleGoat, CattleGoat2,
	CattleSheep, CattleSheep2, CattlePig, CattlePig2, CattleHorse, CattleHorse2, CattleCow, CattleCow2, CattleMax,
	MineCoal, MineCoal2, MineIron, MineIron2, MineSilver, MineSilver2, MineGold, MineGold2,
	MineEmerald, MineEmerald2, MineRuby, MineRuby2, MineSapphire, MineSapphire2, MineDiamond, MineDiamond2, MineMax,
}
