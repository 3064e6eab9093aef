/*
 * Each frame, reads the current hero's data from the scene's BattleControl object and sets the HP,
 * MP and experience sliders to each stat's current-over-maximum ratio. When no hero data comes
 * back, all three bars are shown full.
 */
using UnityEngine;

public class HeroInfoUI : MonoBehaviour {
	private BattleControl btlCtrl = null;
	public GameObject hpBar, mpBar, expBar;
	
	private int heroIndex;

	// Use this for initialization
	void Start () {
		btlCtrl = GameObject.Find ("BattleControl").GetComponent<BattleControl> ();
	}
	
	// Update is called once per frame
	void Update () {
		// Looks the controller up again if Start found none or OnDestroy cleared the reference.
		if (btlCtrl == null) {
			btlCtrl = GameObject.Find("BattleControl").GetComponent<BattleControl>();
		}
		heroIndex = btlCtrl.GetComponent<BattleControl>().GetHeroIndex();
		CharacterData heroDataTemp = btlCtrl.GetHeroData (heroIndex);
		if (heroDataTemp != null) {
			hpBar.GetComponent<UISlider>().sliderValue = btlCtrl.GetHeroData(heroIndex).hp/btlCtrl.GetHeroData(heroIndex).hpMax;
			mpBar.GetComponent<UISlider>().sliderValue = btlCtrl.GetHeroData(heroIndex).mp/btlCtrl.GetHeroData(heroIndex).mpMax;
			expBar.GetComponent<UISlider>().sliderValue = btlCtrl.GetHeroData(heroIndex).exp/btlCtrl.GetHeroData(heroIndex).expMax;
		}else{
			hpBar.GetComponent<UISlider>().sliderValue = 1f;
			mpBar.GetComponent<UISlider>().sliderValue = 1f;
			expBar.GetComponent<UISlider>().sliderValue = 1f;
		}
	}
	
	/// <summary>
	/// Clears the controller and bar references when this object is destroyed.
	/// </summary>
	void OnDestroy(){
		btlCtrl = null;
		hpBar = null;
		mpBar = null;
		expBar = null;
	}
}
