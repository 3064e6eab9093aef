/*
 * Shows the battle's gold and elapsed time on labels, polling BattleControl every frame and
 * rewriting a label only when its polled value differs from the one last shown. Negative values
 * are shown by their magnitude. Time is treated as hundredths of a second and split into two-digit
 * minutes, seconds and hundredths.
 */
using UnityEngine;

/// <summary>
/// class UIGoldNTimeNumbers
/// </summary>
public class UIGoldNTimeNumbers : MonoBehaviour {

	BattleControl btlCtrl;						// BattleControlクラス

	public GameObject labelGold;				// 獲得ゴールド表示(数字)ゲームオブジェクト
	int goldNum;								// ゴールドの量
	/// <summary>
	/// Starts at 0, so a gold value of 0 never rewrites the label, which keeps its initial text
	/// until gold changes.
	/// </summary>
	int memoGold;								// 前回取得したゴールドの量

	/// <summary>
	/// Both start at -1, so any non-negative first reading counts as a change and fills the labels.
	/// </summary>
	int timeValue = -1;							// バトル開始からクリアまで経過した時間
	int memoTimeValue = -1;						// 前回取得した時間
	public GameObject labelMin;					// 時間表示「分」ゲームオブジェクト
	public GameObject labelSec;					// 時間表示「秒」ゲームオブジェクト
	public GameObject labelMili;				// 時間表示「ミリ秒」ゲームオブジェクト
	System.Text.StringBuilder sb = new System.Text.StringBuilder();

	/// <summary>
	/// 初期化
	/// </summary>
	void Start () {

		//BattleControlのアタッチを保障
		if ( btlCtrl == null ) {
			GameObject btlCtrlGameObject = GameObject.Find ("BattleControl");
			if ( btlCtrlGameObject != null ) {
				btlCtrl = GameObject.Find ("BattleControl").GetComponent<BattleControl> ();
			}
		}
	}

	/// <summary>
	/// 各フレームを更新する
	/// </summary>
	void Update () {
		
		//BattleControlのアタッチを保障
		if ( btlCtrl == null ) {
			GameObject btlCtrlGameObject = GameObject.Find ("BattleControl");
			if ( btlCtrlGameObject != null ) {
				btlCtrl = GameObject.Find ("BattleControl").GetComponent<BattleControl> ();
			} else {
				return;
			}
		}

		//ゴールド

		goldNum = btlCtrl.GetGoldGet ();

		//前回取得したゴールドから変わっている
		if (memoGold != goldNum) {

			//値の更新
			memoGold = goldNum;

			//取得が負の値なら-1倍し、カンマつきの数字を代入する
			int setGold = goldNum;
			if ( setGold < 0 ) {
				setGold *= -1;
			}
			// The absolute value is formatted with comma grouping before it is displayed.
			string goldString = Utility.ReturnCommaNum ( setGold, false );
			labelGold.GetComponent<UILabel>().text = goldString;
		}

		//バトル経過時間

		timeValue = btlCtrl.GetPlayTime ();

		//前回取得した時間から変わっている
		if (memoTimeValue != timeValue) {
			
			//値の更新
			memoTimeValue = timeValue;

			//取得が負の値なら-1倍する
			int setTime = timeValue;
			if ( setTime < 0 ) {
				setTime *= -1;
			}
			// For 12345 this gives 45 hundredths, 123 % 60 = 3 seconds and 2 minutes, shown as
			// "02", "03" and "45". Minutes wrap at 100.
			int tempMilli = setTime % 100;
			int tempSec = setTime / 100 % 60;
			int tempMin = setTime / 100 / 60 % 100;

			// The one StringBuilder is reused for all three labels, so it is emptied before each
			// part.
			sb.Remove (0, sb.Length);
			if (tempMin < 10) {
				sb.AppendFormat ("0{0}", tempMin);
			} else {
				sb.Append (tempMin);
			}
			labelMin.GetComponent<UILabel>().text = sb.ToString();

			sb.Remove (0, sb.Length);
			if (tempSec < 10) {
				sb.AppendFormat ("0{0}", tempSec);
			} else {
				sb.Append (tempSec);
			}
			labelSec.GetComponent<UILabel>().text = sb.ToString();

			sb.Remove (0, sb.Length);
			if (tempMilli < 10) {
				sb.AppendFormat ("0{0}", tempMilli);
			} else {
				sb.Append (tempMilli);
			}
			labelMili.GetComponent<UILabel>().text = sb.ToString();

			sb.Remove (0, sb.Length);
		}
	}

	private void OnDestroy() {
		
		//以下はnullにしないとメモリリークする
		btlCtrl = null;

		labelGold = null;

		labelMin = null;
		labelSec = null;
		labelMili = null;

		sb.Remove (0, sb.Length);
		sb = null;
	}
}
