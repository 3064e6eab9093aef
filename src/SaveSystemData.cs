using UnityEngine;

// 파일 저장을 위해 [System.Serializable] 해줘야한다.
[System.Serializable]
public class SaveSystemData
{
	/// <summary>
	/// A fresh record reads index 0 and every switch off, since fields take type defaults.
	/// </summary>
	public int languageIndex;
	
	public bool isMusic;
	public bool isSound;
	public bool isPushMsg;
}
