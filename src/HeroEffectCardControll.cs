/*
 * Plays a hero card reveal: a shadow fades in, then all panels appear, filled from the hero data,
 * and a guide background fades out. Update drives this through a stage counter, and memoTime marks
 * when the current stage began. A caller supplies the hero, card index and message mode through
 * SetHeroData, and SetBonusExp for the experience message, before the panels fill, and sets
 * uiActionTarget. Tapping the effect button or pressing Escape ends the effect, which hands the
 * card index to uiActionTarget and destroys this object.
 */
using UnityEngine;

public class HeroEffectCardControll : MonoBehaviour {

	/// <summary>
	/// Divisor for the shadow fade-in; because alpha is capped at 0.7, the cap is reached after
	/// 0.42 seconds.
	/// </summary>
	private float shadowTime = 0.6f;
	/// <summary>
	/// Length in seconds of the guide background fade-out in stage 1.
	/// </summary>
	private float lightTime = 0.6f;
	private float waitTime = 0.8f;

	private MapUIManager mapUIMgr;

	private GameObject panelShadow;
	private GameObject sprShadow;
	private GameObject panelBase;
	private GameObject panelEffect;
	private GameObject sprBtnBg;
	private GameObject panelFace;
	private GameObject sprHeroFace;
	private GameObject sprHeroClass;
	private GameObject panelData;
	private GameObject lblLevel;
	private GameObject lblName;
	private GameObject progExp;
	private GameObject progHp;
	private GameObject progMp;
	private GameObject sprGrade;
	private GameObject panelGuide;
	private GameObject lblMsg;
	private GameObject slicedBackgroud;

	private float startTime ;
	private float memoTime ;
	/// <summary>
	/// Stage of the reveal: 0 while the shadow fades in, 1 while the background fades out, 2 once
	/// animation is done; it starts at 0 by default.
	/// </summary>
	private int scequence ;

	/// <summary>
	/// Receives the OpenPopAddHero message when the effect ends, so it must be assigned before
	/// EndEffect runs.
	/// </summary>
	public GameObject uiActionTarget;

	private CharacterData heroData;
	private int selectedCardIndex;
	/// <summary>
	/// 0 selects the get-hero message, 1 the upgrade message, and any other value the
	/// bonus-experience message.
	/// </summary>
	private int textMode;
	private int bonusExp;

	// 終了処理
	void OnDestroy() {
		mapUIMgr = null;
		panelShadow = null;
		sprShadow = null;
		panelBase = null;
		panelEffect = null;
		sprBtnBg = null;
		panelFace = null;
		sprHeroFace = null;
		sprHeroClass = null;
		panelData = null;
		lblLevel = null;
		lblName = null;
		progExp = null;
		progHp = null;
		progMp = null;
		sprGrade = null;
		panelGuide = null;
		lblMsg = null;
		slicedBackgroud = null;
		uiActionTarget = null;
		// References are cleared first so the UI objects can be released, then assets no longer
		// referenced are unloaded and a collection is forced.
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}

	// Use this for initialization
	void Awake () {
		mapUIMgr = GameObject.Find ("Map Main UI").GetComponent<MapUIManager>();
		panelShadow = Utility.FindGameObject(gameObject, "ShdowPanel");
		sprShadow = Utility.FindGameObject(panelShadow, "Shadow");
		panelBase = Utility.FindGameObject(gameObject, "BasePanel");
		panelEffect = Utility.FindGameObject(gameObject, "EffectPanel");
		sprBtnBg = Utility.FindGameObject(panelEffect, "SprBgAni");
		panelFace = Utility.FindGameObject(gameObject, "FacePanel");
		sprHeroFace = Utility.FindGameObject(panelFace, "SprHeroFace");
		sprHeroClass = Utility.FindGameObject(panelFace, "SprHeroClass");
		panelData = Utility.FindGameObject(gameObject, "DataPanel");
		lblLevel = Utility.FindGameObject(panelData, "LblLevel");
		lblName = Utility.FindGameObject(panelData, "LblName");
		progExp = Utility.FindGameObject(panelData, "ProgExp");
		progHp = Utility.FindGameObject(panelData, "ProgHp");
		progMp = Utility.FindGameObject(panelData, "ProgMp");
		sprGrade = Utility.FindGameObject(panelData, "SprGrade");
		panelGuide = Utility.FindGameObject(gameObject, "GuidePanel");
		lblMsg = Utility.FindGameObject(panelGuide, "LblMsg");
		slicedBackgroud = Utility.FindGameObject(panelGuide, "Background");

		// Routes taps on the animated background sprite to EndEffect, so a tap can end the effect
		// at any stage once that panel is shown.
		UIButtonMessage uibm = sprBtnBg.GetComponent<UIButtonMessage>();
		uibm.target = gameObject;
		uibm.functionName = "EndEffect";
		
		// Both stamps start the stage-0 timing from the moment this object wakes.
		startTime = Time.time;
		memoTime = Time.time;
	}

	// Use this for initialization
	void Start () {
		// Only the shadow panel shows until stage 0 finishes.
		panelShadow.SetActive(true);
		panelBase.SetActive(false);
		panelEffect.SetActive(false);
		panelFace.SetActive(false);
		panelData.SetActive(false);
		panelGuide.SetActive(false);
	}
	
	// Update is called once per frame
	void Update () {
		if ( scequence == 0 ) {
			float n_alpha;
			// Alpha grows with elapsed time and is capped at 0.7; for example, 0.3 s gives 0.3 /
			// 0.6 = 0.5.
			n_alpha = (Time.time - memoTime) / shadowTime;
			if ( n_alpha > 0.7f ) {
				n_alpha = 0.7f;
			}
			sprShadow.GetComponent<UISlicedSprite>().alpha = n_alpha;

			// Once capped, every panel is shown and filled by SetDatas, so heroData must be set by
			// now; memoTime restarts for stage 1.
			if ( n_alpha >= 0.7f ) {
				panelShadow.SetActive(true);
				panelBase.SetActive(true);
				panelEffect.SetActive(true);
				panelFace.SetActive(true);
				panelData.SetActive(true);
				panelGuide.SetActive(true);
				SetDatas();
				scequence = 1;
				memoTime = Time.time;
			}
		}
		else if ( scequence == 1 ) {
			float n_alpha;
			// Alpha falls from 1 to 0 over lightTime; for example, 0.3 s gives (0.6 - 0.3) / 0.6 =
			// 0.5. Once clamped at 0, the effect moves to stage 2, where Update only watches for
			// Escape.
			n_alpha = (lightTime - (Time.time - memoTime)) / lightTime;
			if ( n_alpha < 0f ) {
				n_alpha = 0f;
			}
			slicedBackgroud.GetComponent<UISprite>().alpha = n_alpha;

			if ( n_alpha <= 0.0f ) {
				scequence = 2;
				memoTime = Time.time;
			}
		}
		
		// Escape is honored only when both network checks return false, and it is ignored while a
		// MainReward object exists in the scene.
		if( NetworkManager.CheckNet() == false && NetLoad.isNetLoad == false ) {
			//戻るボタンが押された場合
			if( (Input.GetKeyDown( KeyCode.Escape )) ) {
				//---------------------------------------
				//バトル報酬が起動したら終了
				//---------------------------------------
				if(GameObject.Find("MainReward") != null) {
					return;
				}
				
				EndEffect();
				return;
			}
		}
	}
	
	public void EndEffect() {
		// 終了処理
		Debug.Log( "---End" );
		// Passes the selected card index on, then removes the whole effect object.
		uiActionTarget.SendMessage("OpenPopAddHero", selectedCardIndex );
		Destroy(gameObject);
	}

	/// <summary>
	/// txt_mod picks the guide message that SetDatas shows; see textMode.
	/// </summary>
	public void SetHeroData(CharacterData data, int card_idx, int txt_mod) {
		heroData = data;
		selectedCardIndex = card_idx;
		textMode = txt_mod;
	}

	public void SetBonusExp(int bonus_exp) {
		bonusExp = bonus_exp;
	}
	
	private void SetDatas() {
		UISprite uiSpr = sprHeroFace.GetComponent<UISprite>();
		// Face atlas, sprite prefix, card colour and name all come from the hero name table entry
		// at heroData.nameId.
		uiSpr.atlas = Utility.GetTownCardAtlas(Xmls.Instance.heroNames[heroData.nameId].standAtlas);
		uiSpr.spriteName = Xmls.Instance.heroNames[heroData.nameId].standSpritePrefixName + "0"; // 立ち絵ノーマル
		uiSpr.MakePixelPerfect();

		uiSpr = sprHeroClass.GetComponent<UISprite>();
		uiSpr.spriteName = Xmls.Instance.heroNames[heroData.nameId].cardColorType;
		uiSpr.MakePixelPerfect();

		uiSpr = sprGrade.GetComponent<UISprite>();
		// Grade is a string appended to the sprite name; for example, grade S gives
		// ui_shop_scout_herocard_rank_S.
		uiSpr.spriteName = "ui_shop_scout_herocard_rank_" + heroData.grade;
		uiSpr.MakePixelPerfect();

		lblName.GetComponent<UISysFontLabel>().Text = Xmls.Instance.heroNames[heroData.nameId].name;
		lblName.GetComponent<UISysFontLabel>().MakePixelPerfect();
		lblLevel.GetComponent<UISysFontLabel>().Text = "LV." + heroData.level;
		lblLevel.GetComponent<UISysFontLabel>().MakePixelPerfect();

		// Each bar is set to its current value divided by its maximum.
		progHp.GetComponent<UISlider>().sliderValue = heroData.hp / heroData.hpMax ;
		progMp.GetComponent<UISlider>().sliderValue = heroData.mp / heroData.mpMax ;
		progExp.GetComponent<UISlider>().sliderValue = heroData.exp / heroData.expMax ;

		if ( lblMsg == null ) {
			Debug.Log( "lblMsg null" );
		}

		if ( textMode == 0 ) {
			lblMsg.GetComponent<UISysFontLabel>().Text = StringText.InitToken(StringId.Str_GetHero, new string[]{heroData.grade, Xmls.Instance.heroNames[heroData.nameId].name});
			lblMsg.GetComponent<UISysFontLabel>().MakePixelPerfect();
		}
		else if ( textMode == 1 ) {
			lblMsg.GetComponent<UISysFontLabel>().Text = StringText.InitToken(StringId.Str_CombineUpgrade, new string[]{heroData.grade});
			lblMsg.GetComponent<UISysFontLabel>().MakePixelPerfect();
		}
		else {
			// Uses the value from SetBonusExp, which is 0 if that was never called.
			lblMsg.GetComponent<UISysFontLabel>().Text = StringText.InitToken(StringId.Str_CombineAddExp, new string[]{(bonusExp).ToString()});
			lblMsg.GetComponent<UISysFontLabel>().MakePixelPerfect();
		}

		// Grades A and S get the second card sound, and every other grade gets the plain one.
		if ( heroData.grade == "A" ||heroData.grade == "S" ) {
			mapUIMgr.PlaySound(MapSound.HEROCARD_GET2);
		}
		else {
			mapUIMgr.PlaySound(MapSound.HEROCARD_GET);
		}
	}
}
