/// <summary>
/// Declares three enums: skill kinds, soldier kinds and training durations.
/// </summary>
public enum SkillType
{
    Active,
    Passive,
}

public enum SoldierName
{
    SwordMan,
    SpearMan,
    Wizard,
    Healer,
    Archer,
}

public enum TrainTime
{
    /// <summary>
    /// Values count seconds: Hour2 is 7200, twice 3600.
    /// </summary>
    Hour1 = 3600,
    Hour2 = 7200,
    Hour4 = 14400,
    Hour8 = 28800,
    Hour24 = 86400,
    None = 0
}
