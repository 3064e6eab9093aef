/// <summary>
/// Product indexes within each production building's table (ProductCrop, ProductWood, ProductStock,
/// ProductStone), the same numbers QuestObserver passes to UserGetSkillLevel.
/// </summary>
public enum FarmProduct_ { Boori, Potato, Corn, Tomato, Grape, Apple, Moo, Carrot }

/// <summary>
/// File is the bamboo file (BambooCraft), FileCraft the log file and File2 the half-timber file.
/// </summary>
public enum LogginProduct_ { Bamboo, File, Log, FileCraft, HalfTimber, File2, Plywood, PlywoodFile, BambooCraft = File }

public enum StockProduct_ { Rabbit, Chicken, Duck, Goat, Sheep, Pig, Horse, Cow }

public enum StoneProduct_ { Coal, Iron, Silver, Gold, Emerald, Ruby, Sapphire, Diamond }
