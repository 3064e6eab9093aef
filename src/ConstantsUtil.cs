/*
 * Enumerations with fixed integer values for hero names, hero classes, item slots, item classes,
 * item rarities, character sides and map depth layers.
 */
using UnityEngine;

public enum HeroName {
	Slayer = 0,
	Slayer1 = 1,
	Slayer2 = 2,
	Destroyer1 = 3,
	Destroyer2 = 4,
	Destroyer3 = 5,
	Lancer1 = 6,
	Lancer2 = 7,
	Lancer3 = 8,
	Fighter1 = 9,
	Fighter2 = 10,
	Fighter3 = 11,
	Magician1 = 12,
	Magician2 = 13,
	Magician3 = 14,
	Magician4 = 15,
	Hunter1 = 16,
	Hunter2 = 17,
	Hunter3 = 18
};
public enum HeroType {
	Slayer = 0,
	Destroyer = 1,
	Lancer = 2,
	Fighter = 3,
	Magician = 4,
	Hunter = 5,
	/// <summary>
	/// All is 999, well apart from the class values 0 to 5, so it never equals a single class.
	/// </summary>
	All = 999
};

public enum HeroItemType
{
    Weapon = 0,
    Head = 1,
    Armor = 2,
    Accessory = 3
}

public enum HeroItemClass
{
    None = 0,
    Sword = 1,
    Spear = 2,
    Bow = 3,
    Helmet = 4,
    Tunic = 5,
    Ring = 6,
    Neck = 7,
    Armor = 8,
    Robe = 9,
    Club = 10,
    Knuckle = 11,
    Wand = 12
}

public enum HeroItemRare
{
    Normal = 0,
    Magic = 1,
    Rare = 2,
}

public enum CharacterSide
{
    Hero = 0,
    Soldier = 1,
    EnemyBoss = 2,
    EnemySoldier = 3
};

/// <summary>
/// Values count down from 30 to 27, from Background to BdBase.
/// </summary>
public enum MapZ
{
    Background = 30,
    TileMap = 29,
    BdSet = 28,
    BdBase = 27
};
