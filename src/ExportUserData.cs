/*
 * Serializable data holders for saved user state: equipment, hero and soldier collections are kept
 * as plain strings, memorial dates as long tick counts with a daily count, plus friends and login
 * ID strings.
 */
using UnityEngine;
using System;

[Serializable]
public class SaveCharItemData
{
	public string weapons;
	public string heads;
	public string armors;
	public string accessorys;

	//英傑の館
	public string heros;

	//兵種
	public string soldiers;

	//すでに買った兵種
	public string soldierBuyed;
}

[Serializable]
public class SaveDateData
{
	//メモリアル用
	public long memoDateTick;
	public long memoDailyTick;
	public int memoDailyCount;
}

[Serializable]
public class SaveFriendsData
{
	public string friends;
}
[Serializable]
public class SaveLoginUserID 
{
	public string loginID = string.Empty;
}
