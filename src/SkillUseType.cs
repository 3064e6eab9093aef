/// <summary>
/// What an active skill costs: 0 HP only, 1 MP only, 2 both (UnitMenuHeroSkillInfoManager reads the numbers).
/// </summary>
public enum SkillUseType { HP, MP, HPMP }
