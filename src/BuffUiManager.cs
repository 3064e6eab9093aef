using UnityEngine;

/// <summary>
/// バフに関するデータを集結させるクラス
/// </summary>
public class BuffData {

	public int buffID;			// バフのID
	public bool isActiveMasterSkill;	// マスタースキルのバフかどうか
	public int masterSkillID;	// マスタースキルのバフが属するマスタースキルID
	/// <summary>
	/// This defaults to 1.0 rather than 0.
	/// </summary>
	public float val = 1.0f;	// バフによる影響値
	public float duration;		// バフの持続時間
	public float durationMax;	// バフの持続時間の最大
	/// <summary>
	/// This holds the time elapsed since the previous tick of this buff.
	/// </summary>
	public float cycle; 		// 一つ前のバフの処理からの時間
	public GameObject targetUI;	// Uiで起動しているパーティクル
	public GameObject targetAni; // アニメーションで起動しているパーティクル
	public GameObject targetAni2; // もう一つアニメーションで起動しているアニメーションパーティクル
}

/// <summary>
/// class BuffMarker
/// </summary>
public class BuffMarker : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
