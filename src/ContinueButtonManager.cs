/*
 * Routes continue-screen input to BattleControl. Continue opens its continue popup. End, or Escape
 * while no "MainReward" object exists, closes the continue UI, builds the account UI, stops both
 * battle music tracks and plays the lose sound.
 */
using UnityEngine;

public class ContinueButtonManager : MonoBehaviour {
	BattleControl btlCtrl;
	// Use this for initialization
	void Start () {
		this.btlCtrl = GameObject.Find("BattleControl").GetComponent<BattleControl>();
	}
	
	// Update is called once per frame
	void Update () {
		if(this.btlCtrl == null)
		{
			this.btlCtrl = GameObject.Find("BattleControl").GetComponent<BattleControl>();
		}
		//Androidのバックキー＆Escキーの処理
		if(Input.GetKey(KeyCode.Escape))
		{
			if (GameObject.Find("MainReward")) {
				return;//ダイアログ表示中はやらない
			}
			// GetKey stays true while the key is held, so this can run on several frames in a row.
			EndButtonClicked();
		}
	}

	public void ContinueButtonClicked(GameObject sender)
	{
		this.btlCtrl.OpenContinuePop();
	}

	public void EndButtonClicked()
	{
		this.btlCtrl.DestroyContinu();
		this.btlCtrl.CreateAccountUI(false);
		this.btlCtrl.StopSound(BattleSound.BGM);
		this.btlCtrl.StopSound(BattleSound.BGM_007_BATTLE2);
		this.btlCtrl.PlaySound(BattleSound.EFT_022_BATTLE_LOSE);
	}
	void OnDestroy()
	{
		btlCtrl = null;
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}	
}
