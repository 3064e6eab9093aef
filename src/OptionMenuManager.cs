/*
 * Drives an options menu that has two faces: a battle pause panel (close, give up, open options)
 * and a main options panel with an Option tab (music, sound, push alerts, language, reset, log
 * out) and an Info tab (customer-center text, terms). Awake finds every child control by name and
 * points each UIButtonMessage at a public handler here. SetOptionMenu records where the menu was
 * opened and caches the map or battle controller. The close, give-up, reset and log-out paths all
 * depend on that stored open point. Toggles are written to UserData, and closing the main panel
 * saves them through SaveManager.
 */
using UnityEngine;

public class OptionMenuManager : MonoBehaviour {

	/// <summary>
	/// Main shows the options panel and Battle shows the pause panel; SetView treats every value
	/// other than Main as Battle.
	/// </summary>
	public enum ViewMode
	{
		Main = 0,
		Battle,
	
	}

	/// <summary>
	/// None goes with the Battle view; in Main view SetView shows the Info panel for any value
	/// other than Option.
	/// </summary>
	public enum TabView
	{
		Option = 0,
		Info,
		None,
	}

	/// <summary>
	/// Stored by SetOptionMenu; it decides which buttons are visible and what closing the main
	/// panel does.
	/// </summary>
	public enum OpenPoint
	{
		Title,
		Build,
		Battle,
	}

	/// <summary>
	/// Filled by SetOptionMenu (and by the battle close or Escape paths); for a Build opening
	/// btlCtrl is cleared and mapMgr is set, and for a Battle opening the reverse.
	/// </summary>
	private BattleControl btlCtrl = null;
	private MapManager mapMgr = null;

	private GameObject panelBattleOption  = null;
	private GameObject btnBtlOptionClose = null;
	private GameObject btnGiveUp = null;
	private GameObject btnOptionOpen = null;

	private GameObject panelMainOption = null;
	private GameObject btnMainOptionClose = null;

	private GameObject cboxOption = null;
	private GameObject cboxInfo = null;

	/// <summary>
	/// Sprite names swapped onto the two tab backgrounds, so the selected tab shows the active
	/// look.
	/// </summary>
	private string activeBgName = "ui_message_fontbase00";
	private string inactiveBgName = "ui_userinfo_fontbase01";

	private GameObject sprCboxOptionBg = null;
	private GameObject sprCboxInfoBg = null;

	private GameObject panelOption = null;

	private GameObject btnMusic = null;
	private GameObject btnSound = null;

	private GameObject btnPush = null;
	private GameObject cboxPush = null;

	private GameObject btnLanguage = null;
	private GameObject btnLanguageLeft = null;
	private GameObject btnLanguageRight = null;
	/// <summary>
	/// Highest language index; the left and right buttons wrap langIndex within 1 to this value.
	/// </summary>
	private int languageEA = 5;

	private GameObject btnReset = null;
	private GameObject btnLogOut = null;

	private GameObject panelInfo = null;
	private GameObject btnTerms = null;

	/// <summary>
	/// Looked up by name in Awake; whichever scene is loaded may lack some of them, so every use
	/// checks for null first.
	/// </summary>
	private GameObject mapSound = null;
	private GameObject btlSound = null;
	private GameObject titleSound = null;

	private OpenPoint openPoint = OpenPoint.Title;
	private ViewMode selectMode = ViewMode.Main;
	private TabView selectTab = TabView.Option;

	/// <summary>
	/// Set while a toggle's slide tween runs, so further clicks are ignored until the tween's
	/// finish callback clears them.
	/// </summary>
	private bool isMusicAni = false;
	private bool isSoundAni = false;

	/// <summary>
	/// Receives the log-out and save-before-log-out callbacks; nothing in this class assigns it.
	/// </summary>
	public GameObject targetObject = null;

	/// <summary>
	/// Drops every cached reference, then asks Unity to unload unreferenced assets and forces a
	/// garbage collection.
	/// </summary>
	void OnDestroy()
	{
		btlCtrl = null;
		mapMgr = null;
		activeBgName = null;
		inactiveBgName = null;
		
		targetObject = null;
		
		panelBattleOption = null;	
		btnBtlOptionClose = null;
		btnGiveUp = null;
		btnOptionOpen = null;
		
		panelMainOption = null;
		btnMainOptionClose = null;
	
		cboxOption = null;
		cboxInfo = null;
		
		sprCboxOptionBg = null;
		sprCboxInfoBg = null;
		
		panelOption = null;
		
		btnMusic = null;
		btnSound = null;
		
		btnPush = null;
		cboxPush = null;
		
		btnLanguage = null;
		btnLanguageLeft = null;
		btnLanguageRight = null;
		
		btnReset = null;
		btnLogOut = null;
		
		panelInfo = null;
		btnTerms = null;

		titleSound = null;
		mapSound = null;
		btlSound = null;

		Resources.UnloadUnusedAssets();
		System.GC.Collect ();
	}

	/// <summary>
	/// Resolves the panel hierarchy by child name, then binds each control to a handler on this
	/// object. Each UIButtonMessage then invokes the method named in functionName, so renaming a
	/// handler breaks its button.
	/// </summary>
	void Awake()
	{
		panelBattleOption = Utility.FindGameObject(gameObject, "BattleOptionPanel");
		btnBtlOptionClose = Utility.FindGameObject(panelBattleOption, "BtnClose");
		btnGiveUp = Utility.FindGameObject(panelBattleOption, "BtnGiveup");
		btnOptionOpen = Utility.FindGameObject(panelBattleOption, "BtnOption");
		
		panelMainOption = Utility.FindGameObject(gameObject, "MainOptionPanel");
		GameObject basePanel = Utility.FindGameObject(panelMainOption, "BasePanel");
		btnMainOptionClose = Utility.FindGameObject(basePanel, "BtnClose");

		cboxOption = Utility.FindGameObject(basePanel, "CboxOption");
		cboxInfo = Utility.FindGameObject(basePanel, "CboxInfo");

		sprCboxOptionBg = Utility.FindGameObject(basePanel, "SlicedOptionBtnBg");
		sprCboxInfoBg = Utility.FindGameObject(basePanel, "SlicedInfoBtnBg");
		
		panelOption = Utility.FindGameObject(panelMainOption, "OptionPanel");
		
		btnMusic = Utility.FindGameObject(panelMainOption, "BtnMusic");
		btnSound = Utility.FindGameObject(panelMainOption, "BtnSound");

		btnPush = Utility.FindGameObject(panelMainOption, "BtnPush");
		cboxPush = Utility.FindGameObject(panelMainOption, "CboxPush");

		btnLanguage = Utility.FindGameObject(panelMainOption, "BtnLanguage");
		btnLanguageLeft = Utility.FindGameObject(panelMainOption, "BtnLangLeft");
		btnLanguageRight = Utility.FindGameObject(panelMainOption, "BtnLangRight");
		
		btnReset = Utility.FindGameObject(panelMainOption, "BtnReset");
		btnLogOut = Utility.FindGameObject(panelMainOption, "BtnLogOut");
		
		panelInfo = Utility.FindGameObject(panelMainOption, "InfoPanel");
		btnTerms = Utility.FindGameObject(panelMainOption, "BtnTerms");
		
		UIButtonMessage button;
		
		button = btnBtlOptionClose.GetComponent<UIButtonMessage>();
		button.target = this.gameObject;
		button.functionName = "BattleOptionCloseClicked";
		
		button = btnGiveUp.GetComponent<UIButtonMessage>();
		button.target = this.gameObject;
		button.functionName = "GiveUpClicked";
		
		button = btnOptionOpen.GetComponent<UIButtonMessage>();
		button.target = this.gameObject;
		button.functionName = "OptionOpenClicked";
		
		button = btnMainOptionClose.GetComponent<UIButtonMessage>();
		button.target = this.gameObject;
		button.functionName = "MainOptionCloseClicked";
		
		button = cboxOption.GetComponent<UIButtonMessage>();
		button.target = this.gameObject;
		button.functionName = "ChangeTabOptionClicked";
		
		button = cboxInfo.GetComponent<UIButtonMessage>();
		button.target = this.gameObject;
		button.functionName = "ChangeTabInfoClicked";
		
		button = btnMusic.GetComponent<UIButtonMessage>();
		button.target = this.gameObject;
		button.functionName = "MusicButtonClicked";
		
		button = btnSound.GetComponent<UIButtonMessage>();
		button.target = this.gameObject;
		button.functionName = "SoundButtonClicked";
		
		button = btnPush.GetComponent<UIButtonMessage>();
		button.target = this.gameObject;
		button.functionName = "PushButtonClicked";

		button = cboxPush.GetComponent<UIButtonMessage>();
		button.target = this.gameObject;
		button.functionName = "PushCheckBoxClicked";
		
		button = btnLanguage.GetComponent<UIButtonMessage>();
		button.target = this.gameObject;
		button.functionName = "LanguageButtonClicked";
		
		button = btnLanguageLeft.GetComponent<UIButtonMessage>();
		button.target = this.gameObject;
		button.functionName = "LanguageLeftClicked";
		
		button = btnLanguageRight.GetComponent<UIButtonMessage>();
		button.target = this.gameObject;
		button.functionName = "LanguageRightClicked";
		
		button = btnReset.GetComponent<UIButtonMessage>();
		button.target = this.gameObject;
		button.functionName = "ResetButtonClicked";
		
		button = btnLogOut.GetComponent<UIButtonMessage>();
		button.target = this.gameObject;
		button.functionName = "LogOutButtonClicked";
		
		button = btnTerms.GetComponent<UIButtonMessage>();
		button.target = this.gameObject;
		button.functionName = "TermsButtonClicked";
		
		// Keeps log-out hidden until Start or SetOptionMenu decides whether it may show.
		Utility.FindGameObject(gameObject, "BtnLogOut").SetActive(false);

		mapSound = GameObject.Find("MapSound");
		btlSound = GameObject.Find("BattleSound");
		titleSound = GameObject.Find("TitleSound");

		// custumer center
		SetCustumerCenterText();
	}

	// Use this for initialization
	void Start () {
		// Maps the saved language code to langIndex. For example, "jpn" gives 3, and any code not
		// listed gives 2, which SetLangauge draws as English.
		string lang = Utility.GetLanguage();

		if(lang == "kor")
		{
			langIndex = 1;
		}
		else if(lang == "jpn")
		{
			langIndex = 3;
		}
		else if(lang == "chn_gan")
		{
			langIndex = 4;
		}
		else if(lang == "chn_bun")
		{
			langIndex = 5;
		}
		else
		{
			langIndex = 2;
		}

		SetLangauge(langIndex);
		
		// Only non-guest accounts see log-out, except in test mode where it is always shown here.
		if(!UserData.Instance.isTest)
		{
			if(HubManager.Instance.IsGuest())
			{
				btnLogOut.SetActive(false);
			}
			else
			{
				btnLogOut.SetActive(true);
			}
		}
		else
		{
			btnLogOut.SetActive(true);
		}

		// When SetOptionMenu is called right after instantiation, Start runs later and would
		// otherwise re-show log-out, so a Battle opening hides log-out and reset again here.
		if(openPoint == OpenPoint.Battle)
		{
			btnLogOut.SetActive(false);
			btnReset.SetActive(false);
		}

		string spriteName = string.Empty;
		string pressSpriteName = string.Empty;

		// The knob positions match the tween endpoints used by MusicButtonClicked: music off sits
		// at x = -21 and music on at x = -70.
		if(!UserData.Instance.isMusic)
		{
			btnMusic.GetComponent<Transform>().localPosition = new Vector3(-21f, 54f, 0f);
			spriteName = "ui_option_music_offbutn_up";
			pressSpriteName = "ui_option_music_offbutn_down";
		}
		else
		{
			btnMusic.GetComponent<Transform>().localPosition = new Vector3(-70f, 54f, 0f);
			spriteName = "ui_option_music_onbutn_up";
			pressSpriteName = "ui_option_music_onbutn_down";
		}
		
		UIImageButton imageButton = btnMusic.GetComponent<UIImageButton>();
		imageButton.normalSprite = spriteName;
		imageButton.hoverSprite = spriteName;
		imageButton.pressedSprite = pressSpriteName;

		// The visible sprite is on a "Background" child; setting only the UIImageButton sprites
		// would not redraw it until the next hover or press.
		GameObject backgroundSprite = Utility.FindGameObject(btnMusic, "Background");

		if(backgroundSprite != null)
		{
			backgroundSprite.GetComponent<UISprite>().spriteName = spriteName;
			backgroundSprite.GetComponent<UISprite>().MakePixelPerfect();
		}

		if(!UserData.Instance.isSound)
		{
			// The sound knob is placed the same way as music: off at x = 126 and on at x = 77.
			btnSound.GetComponent<Transform>().localPosition = new Vector3(126f, 54f, 0f);
			spriteName = "ui_option_sound_offbutn_up";
			pressSpriteName = "ui_option_sound_offbutn_down";
		}
		else
		{
			btnSound.GetComponent<Transform>().localPosition = new Vector3(77f, 54f, 0f);
			spriteName = "ui_option_sound_onbutn_up";
			pressSpriteName = "ui_option_sound_onbutn_down";
		}
		
		imageButton = btnSound.GetComponent<UIImageButton>();
		imageButton.normalSprite = spriteName;
		imageButton.hoverSprite = spriteName;
		imageButton.pressedSprite = pressSpriteName;

		backgroundSprite = Utility.FindGameObject(btnSound, "Background");

		if(backgroundSprite != null)
		{
			backgroundSprite.GetComponent<UISprite>().spriteName = spriteName;
			backgroundSprite.GetComponent<UISprite>().MakePixelPerfect();
		}

		// Shows the stored push preference; PushOptionCallBack keeps this box and UserData in step
		// after each server reply.
		cboxPush.GetComponent<UICheckbox>().isChecked = UserData.Instance.isPushMsg;
	}

	/// <summary>
	/// Rewrites the Info tab text from the string table, so it has to be called again after each
	/// language change.
	/// </summary>
	void SetCustumerCenterText()
	{
		GameObject customer = Utility.FindGameObject(panelInfo, "LblInfoText");
		
		customer.GetComponent<UISysFontLabel>().Text = StringText.Init(StringId.Str_CustomCenter);
		customer.GetComponent<UISysFontLabel>().MakePixelPerfect();
	}

	// Update is called once per frame
	void Update () {
		// Escape is handled only when NetworkManager.CheckNet() returns false and no network load
		// is in progress. It closes the topmost thing in this order: an alert (as OK), a select
		// popup (as Cancel), nothing while a MainReward object exists, then the menu itself.
		if(!NetworkManager.CheckNet()&& !NetLoad.isNetLoad && Input.GetKeyDown(KeyCode.Escape))
		{
			if(GameObject.Find("PopupAlert(Clone)") != null)
			{
				PopupAlertBtnClicked(Utility.FindGameObject(GameObject.Find("PopupAlert(Clone)"), "BtnOk"));
			}
			else if(GameObject.Find("PopupSelect(Clone)") != null)
			{
				PopupSelectBtnClicked(Utility.FindGameObject(GameObject.Find("PopupSelect(Clone)"), "BtnCancel"));
			}
			else if(GameObject.Find("MainReward") != null)
			{
				return;
			}
			else
			{
				// In battle the BattleControl owns this menu and tears it down through
				// DestroyOption; elsewhere the normal close path runs.
				GameObject control = GameObject.Find("BattleControl");
				
				if(control != null)
				{
					btlCtrl = control.GetComponent<BattleControl>();
					btlCtrl.DestroyOption();
				}
				else
				{
					MainOptionCloseClicked();
				}
			}
		}
	}

	#region AwakeStartUpdate

	/// <summary>
	/// Must be called after creating the menu. It selects the panel, caches the controller for that
	/// scene, and sets reset and log-out visibility: log-out shows only for a non-guest outside
	/// test mode, and neither shows in battle.
	/// </summary>
	public void SetOptionMenu(OpenPoint open_point)
	{
		openPoint = open_point;
		
		if(openPoint == OpenPoint.Title)
		{
			SetView(ViewMode.Main, TabView.Option);

			btnReset.SetActive(true);
			if(!UserData.Instance.isTest)
			{
				if(HubManager.Instance.IsGuest())
				{
					btnLogOut.SetActive(false);
				}
				else
				{
					btnLogOut.SetActive(true);
				}
			}
			else
			{
				btnLogOut.SetActive(false);
			}
		}
		else if(openPoint == OpenPoint.Build)
		{
			SetView(ViewMode.Main, TabView.Option);

			btlCtrl = null;

			// A Build opening requires an object named "Map Manager"; MainOptionCloseClicked later
			// uses mapMgr to restore map touch and blur.
			GameObject control = GameObject.Find("Map Manager");
			mapMgr = control.GetComponent<MapManager>();

			btnReset.SetActive(true);
			if(!UserData.Instance.isTest)
			{
				if(HubManager.Instance.IsGuest())
				{
					btnLogOut.SetActive(false);
				}
				else
				{
					btnLogOut.SetActive(true);
				}
			}
			else
			{
				btnLogOut.SetActive(false);
			}
		}
		else if(openPoint == OpenPoint.Battle)
		{
			SetView(ViewMode.Battle, TabView.None);
			
			// GiveUpClicked and PopupSelectBtnClicked rely on btlCtrl being set here.
			GameObject control = GameObject.Find("BattleControl");
			btlCtrl = control.GetComponent<BattleControl>();
			mapMgr = null;

			btnLogOut.SetActive(false);
			btnReset.SetActive(false);
		}
	}

	/// <summary>
	/// Stores the mode and tab, then toggles panels: Main shows the options panel with the Option
	/// or Info sub-panel, and any other mode shows only the battle panel.
	/// </summary>
	public void SetView(ViewMode mod, TabView tab)
	{
		selectMode = mod;
		selectTab = tab;
		
		if(selectMode == ViewMode.Main)
		{
			panelBattleOption.SetActive(false);
			panelMainOption.SetActive(true);
			
			if(selectTab == TabView.Option)
			{
				panelOption.SetActive(true);
				panelInfo.SetActive(false);
			}
			else
			{
				panelOption.SetActive(false);
				panelInfo.SetActive(true);
			}
		}
		else
		{
			panelBattleOption.SetActive(true);
			panelMainOption.SetActive(false);
		}
	}

	/// <summary>
	/// Picks the button sprite for index 1 to 5, with any other index drawn as English. It then
	/// switches the global language and reloads the XML data before redrawing the button.
	/// </summary>
	void SetLangauge(int index)
	{
		//1.KOR, 2.ENG, 3.JPN, 4.CHN(GAN), 5.CHN(BUN)
		string spriteName = string.Empty;
		string pressSpriteName = string.Empty;
		
		if(index == 1)
		{
			spriteName = "ui_option_button_kor_up";
			pressSpriteName = "ui_option_button_kor_down";
		}
		else if(index == 3)
		{
			spriteName = "ui_option_button_jpn_up";
			pressSpriteName = "ui_option_button_jpn_down";
		}
		else if(index == 4)
		{
			spriteName = "ui_option_button_cns_up";
			pressSpriteName = "ui_option_button_cns_down";
		}
		else if(index == 5)
		{
			spriteName = "ui_option_button_cnt_up";
			pressSpriteName = "ui_option_button_cnt_down";
		}
		else
		{
			spriteName = "ui_option_button_eng_up";
			pressSpriteName = "ui_option_button_eng_down";
		}

		// The reload has to follow SetLanguage so later text lookups, such as
		// SetCustumerCenterText, read the new language.
		Utility.SetLanguage (index);
		Xmls.Instance.LoadXmls();

		UIImageButton imageButton = btnLanguage.GetComponent<UIImageButton>();
		imageButton.normalSprite = spriteName;
		imageButton.hoverSprite = spriteName;
		imageButton.pressedSprite = pressSpriteName;

		GameObject backgroundSprite = Utility.FindGameObject(btnLanguage, "Background");

		if(backgroundSprite != null)
		{
			backgroundSprite.GetComponent<UISprite>().spriteName = spriteName;
			backgroundSprite.GetComponent<UISprite>().MakePixelPerfect();
		}
	}

	#endregion

	#region ButtonClicked

	/// <summary>
	/// Re-finds BattleControl on each click so a stale or missing reference still closes correctly.
	/// With a controller, DestroyOption does the teardown; without one the menu destroys itself.
	/// </summary>
	public void BattleOptionCloseClicked()
	{
		Debug.Log("--BattleOptionCloseClicked");

		GameObject control = GameObject.Find("BattleControl");
		
		if(control != null)
		{
			btlCtrl = control.GetComponent<BattleControl>();
		}
		
		if(btlCtrl != null)
		{
			btlCtrl.DestroyOption();
		}
		else
		{
			Destroy(gameObject);
		}
	}

	/// <summary>
	/// Does nothing unless a battle controller was cached. Before the tutorial is completed it
	/// shows the battle's cannot-open alert instead of the give-up confirmation.
	/// </summary>
	public void GiveUpClicked()
	{
		Debug.Log("--GiveUpClicked");

		if(btlCtrl != null)
		{
			if(UserData.Instance.tutorialCompleted)
			{
				OpenPopSelectGiveUp ();
			}
			else
			{
				btlCtrl.OpenPopAlertCanNotOpenOption ();
			}
		}
	}

	public void OptionOpenClicked()
	{
		Debug.Log("--OptionOpenClicked");

		SetView(ViewMode.Main, TabView.Option);
	}

	/// <summary>
	/// Saves system settings first, so toggles changed in the panel persist on every close path.
	/// Title closes by destroying the menu, Build also re-enables map touch and removes the blur,
	/// and Battle only returns to the pause panel.
	/// </summary>
	public void MainOptionCloseClicked()
	{
		Debug.Log("--MainOptionCloseClicked");

		SaveManager.SaveSystem ();

		if(openPoint == OpenPoint.Title)
		{
			Destroy(gameObject);
		}
		else if(openPoint == OpenPoint.Build)
		{
			MapManager.isMapTouchActive = true;
			mapMgr.SetMapBlurEffect(false);

			if(btlCtrl != null)
			{
				btlCtrl.DestroyOption();
			}
			else
			{
				Destroy(gameObject);
			}
		}
		else
		{
			SetView(ViewMode.Battle, TabView.None);
		}
	}

	/// <summary>
	/// Swaps the tab background sprites and ticks the tab checkbox before switching the sub-panel,
	/// so the tab look and the panel stay in step.
	/// </summary>
	public void ChangeTabOptionClicked()
	{
		Debug.Log("--ChangeTabOptionClicked");

		sprCboxOptionBg.GetComponent<UISlicedSprite>().spriteName = activeBgName;
		sprCboxInfoBg.GetComponent<UISlicedSprite>().spriteName = inactiveBgName;
		
		cboxOption.GetComponent<UICheckbox>().isChecked = true;
		
		SetView(ViewMode.Main, TabView.Option);
	}

	public void ChangeTabInfoClicked()
	{
		Debug.Log("--ChangeTabInfoClicked");
		
		sprCboxOptionBg.GetComponent<UISlicedSprite>().spriteName = inactiveBgName;
		sprCboxInfoBg.GetComponent<UISlicedSprite>().spriteName = activeBgName;
		
		cboxInfo.GetComponent<UICheckbox>().isChecked = true;
		
		SetView(ViewMode.Main, TabView.Info);
	}

	/// <summary>
	/// Flips UserData.isMusic, slides the knob for 0.25 s (on → off goes from x -70 to -21), swaps
	/// the sprites, and stops or starts background music on whichever sound objects exist.
	/// </summary>
	public void MusicButtonClicked()
	{
		Debug.Log("--MusicButtonClicked");

		if(!isMusicAni)
		{
			isMusicAni = true;
			
			string spriteName = string.Empty;
			string pressSpriteName = string.Empty;

			if(UserData.Instance.isMusic)
			{
				// The tween is added fresh on each toggle and removed in MusicBtnAniEnd, which its
				// finish callback calls by name.
				btnMusic.AddComponent<TweenPosition>();

				TweenPosition twPos = btnMusic.GetComponent<TweenPosition>();
				twPos.method = UITweener.Method.EaseInOut;
				twPos.style = UITweener.Style.Once;
				twPos.duration = 0.25f;
				twPos.from = new Vector3(-70f, 54f, 0f);
				twPos.to = new Vector3(-21f, 54f, 0f);
				twPos.eventReceiver = this.gameObject;
				twPos.callWhenFinished = "MusicBtnAniEnd";

				UserData.Instance.isMusic = false;
				spriteName = "ui_option_music_offbutn_up";
				pressSpriteName = "ui_option_music_offbutn_down";

				if(mapSound != null)
					mapSound.GetComponent<MapSound>().Stop(MapSound.BGM);

				if(btlSound != null)
				{
					btlSound.GetComponent<BattleSound>().Stop(BattleSound.BGM);
					btlSound.GetComponent<BattleSound>().Stop(BattleSound.BGM_007_BATTLE2);
				}

				if(titleSound != null)
					titleSound.GetComponent<TitleSound>().Stop(TitleSound.BGM);
			}
			else
			{
				btnMusic.AddComponent<TweenPosition>();

				TweenPosition twPos = btnMusic.GetComponent<TweenPosition>();
				twPos.method = UITweener.Method.EaseOut;
				twPos.style = UITweener.Style.Once;
				twPos.duration = 0.25f;
				twPos.from = new Vector3(-21f, 54f, 0f);
				twPos.to = new Vector3(-70f, 54f, 0f);
				twPos.eventReceiver = this.gameObject;
				twPos.callWhenFinished = "MusicBtnAniEnd";

				UserData.Instance.isMusic = true;
				spriteName = "ui_option_music_onbutn_up";
				pressSpriteName = "ui_option_music_onbutn_down";

				if(mapSound != null)
					mapSound.GetComponent<MapSound>().Play(MapSound.BGM);

				if(btlSound != null)
				{
					// When an "Overlay(Clone)" object exists, the alternate battle track is played
					// instead of the normal battle BGM.
					if(GameObject.Find("Overlay(Clone)") != null)
					{
						btlSound.GetComponent<BattleSound>().Play(BattleSound.BGM_007_BATTLE2);
					}
					else
					{
						btlSound.GetComponent<BattleSound>().Play(BattleSound.BGM);
					}
				}

				if(titleSound != null)
					titleSound.GetComponent<TitleSound>().Play(TitleSound.BGM);
			}

			UIImageButton imageButton = btnMusic.GetComponent<UIImageButton>();
			imageButton.normalSprite = spriteName;
			imageButton.hoverSprite = spriteName;
			imageButton.pressedSprite = pressSpriteName;
			
			// Uses the first UISprite under the button, expected to be the Background child
			// updated in Start.
			UISprite backGround = btnMusic.GetComponentInChildren<UISprite>();
			backGround.spriteName = spriteName;
			backGround.MakePixelPerfect();
		}
	}

	/// <summary>
	/// Reopens the music toggle for clicks and removes the finished tween, so the next click can
	/// add a new one.
	/// </summary>
	public void MusicBtnAniEnd()
	{
		isMusicAni = false;
		
		Destroy(btnMusic.GetComponent<TweenPosition>());
	}

	/// <summary>
	/// Same pattern as the music toggle, moving from x 77 to 126 when turning off. Turning sound
	/// off stops all current effects; turning it on starts nothing.
	/// </summary>
	public void SoundButtonClicked()
	{
		Debug.Log("--SoundButtonClicked");

		if(!isSoundAni)
		{
			isSoundAni = true;
			
			string spriteName = string.Empty;
			string pressSpriteName = string.Empty;

			if(UserData.Instance.isSound)
			{
				btnSound.AddComponent<TweenPosition>();

				TweenPosition twPos = btnSound.GetComponent<TweenPosition>();
				twPos.method = UITweener.Method.EaseInOut;
				twPos.style = UITweener.Style.Once;
				twPos.duration = 0.25f;
				twPos.from = new Vector3(77f, 54f, 0f);
				twPos.to = new Vector3(126f, 54f, 0f);
				twPos.eventReceiver = this.gameObject;
				twPos.callWhenFinished = "SoundBtnAniEnd";
				
				UserData.Instance.isSound = false;
				spriteName = "ui_option_sound_offbutn_up";
				pressSpriteName = "ui_option_sound_offbutn_down";

				if(mapSound != null)
					mapSound.GetComponent<MapSound>().StopEffectAll();

				if(btlSound != null)
					btlSound.GetComponent<BattleSound>().StopEffectAll();

				if(titleSound != null)
					titleSound.GetComponent<TitleSound>().StopEffectAll();
			}
			else
			{
				btnSound.AddComponent<TweenPosition>();

				TweenPosition twPos = btnSound.GetComponent<TweenPosition>();
				twPos.method = UITweener.Method.EaseOut;
				twPos.style = UITweener.Style.Once;
				twPos.duration = 0.25f;
				twPos.from = new Vector3(126f, 54f, 0f);
				twPos.to = new Vector3(77f, 54f, 0f);
				twPos.eventReceiver = this.gameObject;
				twPos.callWhenFinished = "SoundBtnAniEnd";

				UserData.Instance.isSound = true;
				spriteName = "ui_option_sound_onbutn_up";
				pressSpriteName = "ui_option_sound_onbutn_down";
			}

			UIImageButton imageButton = btnSound.GetComponent<UIImageButton>();
			imageButton.normalSprite = spriteName;
			imageButton.hoverSprite = spriteName;
			imageButton.pressedSprite = pressSpriteName;
			
			UISprite backGround = btnSound.GetComponentInChildren<UISprite>();
			backGround.spriteName = spriteName;
			backGround.MakePixelPerfect();
		}
	}

	/// <summary>
	/// Reopens the sound toggle and removes its finished tween.
	/// </summary>
	public void SoundBtnAniEnd()
	{
		isSoundAni = false;
		
		Destroy(btnSound.GetComponent<TweenPosition>());
	}

	/// <summary>
	/// The label button flips the checkbox itself, then sends the new state to the server. UserData
	/// is changed only when PushOptionCallBack gets the reply.
	/// </summary>
	public void PushButtonClicked()
	{
		Debug.Log ("--PushButtonClicked");

		if(cboxPush.GetComponent<UICheckbox>().isChecked)
		{
			cboxPush.GetComponent<UICheckbox>().isChecked = false;
		}
		else
		{
			cboxPush.GetComponent<UICheckbox>().isChecked = true;
		}

		if(cboxPush.GetComponent<UICheckbox>().isChecked)
		{
			NetworkManager.CMD027(true, gameObject, "PushOptionCallBack");
		}
		else
		{
			NetworkManager.CMD027(false, gameObject, "PushOptionCallBack");
		}
	}

	/// <summary>
	/// The checkbox has already toggled itself by the time this runs, so its current state is what
	/// gets sent.
	/// </summary>
	public void PushCheckBoxClicked()
	{
		Debug.Log ("--PushCheckBoxClicked");
		
		if(cboxPush.GetComponent<UICheckbox>().isChecked)
		{
			NetworkManager.CMD027(true, gameObject, "PushOptionCallBack");
		}
		else
		{
			NetworkManager.CMD027(false, gameObject, "PushOptionCallBack");
		}
	}

	/// <summary>
	/// Reply code "1" commits the checkbox state to UserData. Any other code flips the checkbox
	/// back and stores that reverted state, so a failed enable ends unchecked and false. The result
	/// is saved either way.
	/// </summary>
	public void PushOptionCallBack(string code)
	{
		if(code == "1")
		{
			Debug.Log ("--push message success");
			
			if(cboxPush.GetComponent<UICheckbox>().isChecked)
			{
				UserData.Instance.isPushMsg = true;
			}
			else
			{
				UserData.Instance.isPushMsg = false;
			}
		}
		else
		{
			Debug.Log ("--push message fail");
			
			if(cboxPush.GetComponent<UICheckbox>().isChecked)
			{
				cboxPush.GetComponent<UICheckbox>().isChecked = false;
				UserData.Instance.isPushMsg = false;
			}
			else
			{
				cboxPush.GetComponent<UICheckbox>().isChecked = true;
				UserData.Instance.isPushMsg = true;
			}
		}

		SaveManager.SaveSystem ();
	}

	/// <summary>
	/// The main language button steps forward, the same as the right arrow.
	/// </summary>
	public void LanguageButtonClicked()
	{
		Debug.Log("--LanguageButtonClicked");

		LanguageRightClicked ();
	}

	/// <summary>
	/// Current language index, from 1 to languageEA, first set in Start from the saved language.
	/// </summary>
	private int langIndex;
	private bool isCheat = false;

	public void LanguageLeftClicked()
	{
		Debug.Log("--LanguageLeftClicked");

		// Wraps downward: from 1, the decrement gives 0, which is below 1, so it becomes 5.
		langIndex--;
		if(langIndex < 1) langIndex = languageEA;

		SetLangauge(langIndex);
		SetCustumerCenterText();
	}

	public void LanguageRightClicked()
	{
		Debug.Log("--LanguageRightClicked");

		// Wraps upward: from 5, the increment gives 6, which is above 5, so it becomes 1.
		langIndex++;
		if(langIndex > languageEA) langIndex = 1;

		SetLangauge(langIndex);
		SetCustumerCenterText();
	}

	/// <summary>
	/// Only asks for confirmation; the reset runs in PopupSelectBtnClicked when the confirm button
	/// is pressed.
	/// </summary>
	public void ResetButtonClicked()
	{
		Debug.Log("--ResetButtonClicked");

		Strings.ShowPopupSelectMsg(gameObject, MsgId.MsgResetMyGame);
	}

	public void LogOutButtonClicked()
	{
		Debug.Log("--LogOutButtonClicked");

		Strings.ShowPopupSelectMsg(gameObject, MsgId.MsgLogOut);
	}

	/// <summary>
	/// Spawns the cheat panel prefab as a separate object.
	/// </summary>
	private void CreateCheat()
	{
		GameObject cheat = Instantiate(Utility.GetTownPrefab("Option/MainOptionCheat")) as GameObject;
	}

	private void CreateResetPop()
	{
		GameObject reset = Instantiate(Utility.GetTownPrefab("Map/ResetPop")) as GameObject;
	}

	/// <summary>
	/// In test mode, or with isCheat set, a Build opening shows the cheat panel instead; every
	/// other case opens the policy page in the browser.
	/// </summary>
	public void TermsButtonClicked()
	{
		Debug.Log("--TermsButtonClicked");

		if(UserData.Instance.isTest || isCheat)
		{
			if(openPoint == OpenPoint.Build)
			{
				CreateCheat();
			}
			else
			{
				Application.OpenURL("http://m.member.example/mobilepolicy2");
			}
		}
		else
		{
			Application.OpenURL("http://m.member.example/mobilepolicy2");
		}
	}

	#endregion

	public void OpenPopSelectGiveUp()
	{
		Strings.ShowPopupSelectMsg(gameObject, MsgId.MsgGiveUp);
	}

	/// <summary>
	/// The popup root is the sender's parent and carries the message id. An action runs only when
	/// the sender's tag is "0"; any other button just closes the popup.
	/// </summary>
	private void PopupSelectBtnClicked(GameObject sender)
	{
		GameObject alertRoot = sender.transform.parent.gameObject;

		PopupSelectManager msgManager = alertRoot.GetComponent<PopupSelectManager>();

		if(msgManager.msgId == MsgId.MsgGiveUp)
		{
			// Giving up opens the account UI, swaps battle music for the lose effect, and destroys
			// the menu. This path needs btlCtrl, which only a Battle opening sets.
			if(sender.tag == "0")
			{
				// 계정 생성 팝업 열기
				btlCtrl.CreateAccountUI(false);
				btlCtrl.StopSound(BattleSound.BGM);
				btlCtrl.StopSound(BattleSound.BGM_007_BATTLE2);
				btlCtrl.PlaySound(BattleSound.EFT_022_BATTLE_LOSE);
				Destroy(gameObject);
			}
		}
		else if(msgManager.msgId == MsgId.MsgResetMyGame)
		{
			if(sender.tag == "0")
			{
				// The reset popup is created before the menu closes.
				CreateResetPop();
				MainOptionCloseClicked(); 
			}
		}
		else if(msgManager.msgId == MsgId.MsgLogOut)
		{
			if(sender.tag == "0")
			{
				// From Build, after the tutorial and when the user is not visiting, buildings and
				// data are saved and uploaded before log-out, and the reply goes to targetObject
				// as "LogoutSaveData". Every other case logs out through the plugin right away.
				if(openPoint == OpenPoint.Build)
				{
					if(UserData.Instance.tutorialCompleted)
					{
						if(!UserData.Instance.isVisit)
						{
							BuildingManager.Instance.SaveBdDatas();
							
							SaveManager.SaveDatas();
							
							string userData = SaveManager.GetSaveNetUserData();
							string townData = SaveManager.GetSaveNetTownData();
							string charData = SaveManager.GetSaveNetCharItemData();

							NetworkManager.CMD001(UserData.Instance.userName,
							                      AppGlobals.USER_FACE_URL,
							                      UserData.Instance.getUserLevel(),
							                      AppGlobals.USER_WIN,
							                      AppGlobals.USER_BATTLE,
							                      UserData.Instance.getUserGold(),
							                      UserData.Instance.getUserStar(),
							                      UserData.Instance.getUserPotion(),
							                      UserData.Instance.userSocial,
							                      AppGlobals.USER_COMMENT,
							                      userData,
							                      townData,
							                      charData,
							                      targetObject,
							                      "LogoutSaveData");
						}
						else
						{
							DRATADEXHub2Plugin.DRATADEXHub.plugin.Logout(targetObject, "LogoutCallback");
						}
					}
					else
					{
						DRATADEXHub2Plugin.DRATADEXHub.plugin.Logout(targetObject, "LogoutCallback");
					}
				}
				else
				{
					DRATADEXHub2Plugin.DRATADEXHub.plugin.Logout(targetObject, "LogoutCallback");
				}

				// Closes the menu the same way as the close button, which also saves system
				// settings.
				MainOptionCloseClicked();
			}
		}

		// The popup's uiRoot is destroyed on every path, confirmed or not.
		Destroy(msgManager.uiRoot);
	}

	/// <summary>
	/// An alert has only an OK action, so this just destroys the popup's root.
	/// </summary>
	private void PopupAlertBtnClicked(GameObject sender)
	{
		GameObject alertRoot = sender.transform.parent.gameObject;
		PopupAlertManager msgManager = alertRoot.GetComponent<PopupAlertManager>();

		Destroy (msgManager.uiRoot);
	}
}
