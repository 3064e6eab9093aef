/*
 * Serializable record of two string fields and an integer level, for saving.
 */
using UnityEngine;

[System.Serializable]
public class SaveMapData
{
	public string bdDatas; 
	public string decoDatas;
	public int landLevel;
}
