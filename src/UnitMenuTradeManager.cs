/*
 * Runs the hero combine screen: one main hero plus up to four material heroes, a random success
 * and grade-up roll, and a card animation that reveals the result. Button and popup callbacks
 * wired in Awake fill mainHero and the four-entry tradeHero array, and they set each chosen hero's
 * trading flag and tradeSlot in UserData. Each assignment to TradeProcessing rebuilds the UI for
 * Ready, Get, CardAni or Complete. Update polls that state to pulse the get button and to reach
 * Complete once the card animation stops. The expected order is UpdateTradeSlots to Get, the
 * confirm popup to StartTrade, SetCombineAnimation to CardAni where the materials are consumed,
 * then Complete.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class UnitMenuTradeManager : MonoBehaviour
{
	/// <summary>
	/// Drops every cached UI and hero reference and empties the StringBuilder. It then asks Unity
	/// to unload assets that are no longer referenced and forces a garbage collection.
	/// </summary>
	void OnDestroy()
	{
		panelTradeSlot = null;
		panelTradeSlotBase = null;
		panelRightBaseTradeCard = null;
		
		sprLine0 = null;
		sprLine1 = null;
		sprLine2 = null;
		sprLine3 = null;
		
		sprBox0 = null;
		sprBox1 = null;
		sprBox2 = null;
		sprBox3 = null;
		
		sprGetBg = null;
		btnGet = null;
		rootRightBaseTradeCardSlot = null;
		
		panelTradeCard = null;
		sprbtnMainCard = null;
		sprEventTag = null;
		panelTradeCardHeroFace = null;
		panelTradeCardHeroInfo = null;
		sprCardHeroClassColor = null;
		
		panelArrows = null;
		sprMainArrow = null;
		sprSubArrow0 = null;
		sprSubArrow1 = null;
		sprSubArrow2 = null;
		sprSubArrow3 = null;
		
		panelChance = null;
		progChance = null;
		
		panelEffect = null;
		sprEffect = null;
		
		mapUIMgr = null;
		mainHero = null;
		tradeHero = null;
		
		panelUnitHero = null;
		
		if (sb != null) {
			sb.Remove(0, sb.Length);
		}
		sb = null;
		
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}
	
	/// <summary>
	/// Which view the shared hero list is in. Trade shows the combine panel, MainHero means the
	/// next list click picks the main hero, and Hero means list clicks toggle material heroes.
	/// HeroListClicked branches on this value.
	/// </summary>
	public enum TradeUI
	{
		Trade,
		MainHero,
		Hero
	}
	
	/// <summary>
	/// Combine progress, read and written through TradeProcessing, whose setter redraws the panel
	/// for each value. Ready is the idle or editing state. Get is entered once at least one
	/// material is placed and shows the get button. CardAni plays the main card animation, and
	/// Complete shows the outcome.
	/// </summary>
	public enum TradeState
	{
		Ready,
		Get,
		CardAni,
		Complete
	}
	
	private MapUIManager mapUIMgr;

	private GameObject panelTradeSlot;
	private GameObject panelTradeSlotBase;
	private GameObject panelRightBaseTradeCard;
	
	private GameObject sprLine0; 
	private GameObject sprLine1; 
	private GameObject sprLine2; 
	private GameObject sprLine3; 
	
	private GameObject sprBox0;
	private GameObject sprBox1;	
	private GameObject sprBox2;
	private GameObject sprBox3;
	
	private GameObject sprGetBg; 
	private GameObject btnGet;
	private GameObject rootRightBaseTradeCardSlot;

	private GameObject panelTradeCard;
	private GameObject sprbtnMainCard;
	private GameObject sprEventTag;
	private GameObject panelTradeCardHeroFace;
	private GameObject panelTradeCardHeroInfo;
	private GameObject sprCardHeroClassColor;
	
	private GameObject panelArrows; 
	private GameObject sprMainArrow; 
	private GameObject sprSubArrow0; 
	private GameObject sprSubArrow1; 
	private GameObject sprSubArrow2; 
	private GameObject sprSubArrow3; 
	
	private GameObject panelChance;
	private GameObject progChance;
	
	private GameObject panelEffect;
	private GameObject sprEffect;
	
	private GameObject panelUnitHero;
	
	/// <summary>
	/// Current list view. Change it through SetTradeUI, which also reconfigures the hero list, the
	/// tab and the arrows.
	/// </summary>
	public TradeUI mTradeUI;
	/// <summary>
	/// Backing field for TradeProcessing. Writing it directly skips the UI refresh that the setter
	/// performs.
	/// </summary>
	private TradeState mTradeState;
	
	/// <summary>
	/// Results of the last StartTrade roll. The Complete state reads them later to choose between
	/// the effect card and the failure popup.
	/// </summary>
	private bool isTradeSuccess = false;
	private bool isUpgrade = false;
	/// <summary>
	/// bonusExp is the summed combine exp of the materials. totalBonusExp is that sum after the
	/// event exp multiplier, and it is what the main hero actually gains.
	/// </summary>
	private int bonusExp = 0;
	private int totalBonusExp = 0;
	
	public CharacterData mainHero;
	/// <summary>
	/// Four material slots indexed 0 to 3. An entry's index matches that hero's tradeSlot, and null
	/// means the slot is empty.
	/// </summary>
	private CharacterData[] tradeHero;

	/// <summary>
	/// Time at which the current get-button pulse cycle ends. It starts at 0, so the first Get
	/// frame immediately begins a new 1.2 second cycle.
	/// </summary>
	private float getBtnAniStartTime = 0;
	private float getBtnAniTime = 1.2f;
	
	/// <summary>
	/// Displayed and target wave height as a fraction from 0 to 1. The target is the filled
	/// material count divided by four, and Update eases the current value toward it.
	/// </summary>
	private float waveCurSlide = 0;
	public float waveTargetSlide = 0;

	/// <summary>
	/// Each wave tint channel bounces between 0.7 and 1 at its own speed. Every bounce picks a
	/// fresh random speed of 0.1 to 0.5 per second.
	/// </summary>
	private float waveColorR = 1f;
	private float waveColorG = 1f;
	private float waveColorB = 1f;
	private float waveColorRSpeed = 0.2f;
	private float waveColorGSpeed = 0.3f;
	private float waveColorBSpeed = 0.1f;
	
	/// <summary>
	/// Material count last announced with a sound, so UpdateTradeSlots plays WAVE_UP only when the
	/// count changes.
	/// </summary>
	private int memoSlotCount = 0;

	/// <summary>
	/// Hero list index from the latest HeroListClicked. It is kept so the used-hero confirmation
	/// popup knows which hero to add.
	/// </summary>
	private int selectedIndex;
	// StringBuilder 클래스
	private StringBuilder sb = new StringBuilder();

	/// <summary>
	/// Caches the UI parts by name and wires the get button, the four mini-card buttons and the
	/// main card to this object's handlers. It starts with all lines, boxes and checkmarks off and
	/// all four material slots empty. It also sorts the user's hero list by grade before any index
	/// into that list is used here.
	/// </summary>
	void Awake()
	{
		mapUIMgr = GameObject.Find("Map Main UI").GetComponent<MapUIManager>();

		panelTradeSlot = Utility.FindGameObject(gameObject, "UT_TradeSlotPanel");
		panelTradeSlotBase = Utility.FindGameObject(panelTradeSlot, "UT_BasePanel");
		
		sprLine0 = Utility.FindGameObject(panelTradeSlotBase, "SprLine0");
		sprLine1 = Utility.FindGameObject(panelTradeSlotBase, "SprLine1");
		sprLine2 = Utility.FindGameObject(panelTradeSlotBase, "SprLine2");
		sprLine3 = Utility.FindGameObject(panelTradeSlotBase, "SprLine3");
		
		sprBox0 = Utility.FindGameObject(panelTradeSlotBase, "SprBox0");
		sprBox1 = Utility.FindGameObject(panelTradeSlotBase, "SprBox1");
		sprBox2 = Utility.FindGameObject(panelTradeSlotBase, "SprBox2");
		sprBox3 = Utility.FindGameObject(panelTradeSlotBase, "SprBox3");
		
		sprGetBg = Utility.FindGameObject(panelTradeSlotBase, "SprGetBg");
		panelRightBaseTradeCard = Utility.FindGameObject(panelTradeSlotBase, "MiniCardPanel");
		rootRightBaseTradeCardSlot = Utility.FindGameObject(panelTradeSlotBase, "MiniCardSlotRoot");
		
		btnGet = Utility.FindGameObject(panelTradeSlotBase, "BtnGet");
		
		panelTradeCard = Utility.FindGameObject(panelTradeSlot, "UT_BigCardPanel");
		
		sprbtnMainCard = Utility.FindGameObject(panelTradeCard, "SprHeroCard");
		sprEventTag = Utility.FindGameObject(panelTradeCard, "SprEventTag");
		panelTradeCardHeroFace = Utility.FindGameObject(panelTradeSlot, "UT_BigCardFacePanel");
		panelTradeCardHeroInfo = Utility.FindGameObject(panelTradeSlot, "UT_BigCardInfoPanel");
		sprCardHeroClassColor = Utility.FindGameObject(panelTradeSlot, "ClassBack");
	
		panelArrows = Utility.FindGameObject(panelTradeSlot, "ArrowsPanel");
		sprMainArrow = Utility.FindGameObject(panelArrows, "SprMainArrow");
		sprSubArrow0 = Utility.FindGameObject(panelArrows, "SprSubArrow0");
		sprSubArrow1 = Utility.FindGameObject(panelArrows, "SprSubArrow1");
		sprSubArrow2 = Utility.FindGameObject(panelArrows, "SprSubArrow2");
		sprSubArrow3 = Utility.FindGameObject(panelArrows, "SprSubArrow3");
		
		panelChance = Utility.FindGameObject(panelTradeSlot, "UT_ChancePanel");
		progChance = Utility.FindGameObject(panelChance, "ProgChance");
		
		panelEffect = Utility.FindGameObject(gameObject, "EftPanel");
		sprEffect = Utility.FindGameObject(panelEffect, "SprAni");

		UIButtonMessage t_btn;
		t_btn = btnGet.GetComponent<UIButtonMessage>();
		t_btn.target = gameObject;
		t_btn.functionName = "BaseGetClicked";
		
		// Each ChkMiniCard is renamed to its digit and wired to TradeCardClicked. The loop below
		// and later slot lookups find objects named "0" to "3" under this panel, so the renaming
		// must come first.
		for(int i=0; i<4; i++)
		{
			GameObject t;
			t = Utility.FindGameObject(panelTradeSlotBase, "ChkMiniCard"+i);
			t_btn = t.GetComponent<UIButtonMessage>();
			t.name = ""+i;
			t_btn.target = gameObject;
			t_btn.functionName = "TradeCardClicked";
		}
		
		t_btn = sprbtnMainCard.GetComponent<UIButtonMessage>();
		t_btn.target = gameObject;
		t_btn.functionName = "MainCardSlotClicked";
		
		for(int i=0; i<4; i++)
		{
			GameObject t;
			t = Utility.FindGameObject(panelTradeSlotBase, ""+i);
			Utility.FindGameObject(t, "Checkmark").SetActive(false);
		}
		
		sprLine0.GetComponent<UISprite>().spriteName = "ui_unit_combine_guage_base";
		sprLine1.GetComponent<UISprite>().spriteName = "ui_unit_combine_guage_base";
		sprLine2.GetComponent<UISprite>().spriteName = "ui_unit_combine_guage_base";
		sprLine3.GetComponent<UISprite>().spriteName = "ui_unit_combine_guage_base";
		
		sprBox0.SetActive(false);
		sprBox1.SetActive(false);
		sprBox2.SetActive(false);
		sprBox3.SetActive(false);
		
		tradeHero = new CharacterData[4];
		for(int i=0; i<tradeHero.Length; i++)
		{
			tradeHero[i] = null;
		}
			
		UserData.Instance.UserMyHeroSortByGrade();
	}

	/// <summary>
	/// Clears every hero's trading flag and slot index, since these live in shared UserData and not
	/// in this component. Then it enters Ready and the Trade view.
	/// </summary>
	void Start()
	{
		for(int i=0; i<UserData.Instance.myHeroes.Count; i++)
		{
			UserData.Instance.myHeroes[i].trading = false;
			UserData.Instance.myHeroes[i].tradeSlot = -1;
		}
		
		TradeProcessing = TradeState.Ready;
		SetTradeUI(TradeUI.Trade);
	}
	
	/// <summary>
	/// All of this runs only while the combine panel is shown, so the hero list views freeze the
	/// pulse, the wave and the state polling.
	/// </summary>
	void Update()
	{
		if(mTradeUI == TradeUI.Trade)
		{
			// The chance bar reads the per-mille rate, so 80 becomes 0.08.
			progChance.GetComponent<UISlider>().sliderValue = ReturnGradeUpRateInt()/1000f;
			
			switch (TradeProcessing)
			{
				case TradeState.Get:
					// t runs from 0 to 1 across each 1.2 second cycle. Right after a reset,
					// getBtnAniStartTime is now plus 1.2, giving 1 - 1.2/1.2 = 0, and t reaches 1
					// as the time catches up. On the very first frame the start time is still 0,
					// so t comes out above 1 and is clamped.
					float t = (1-(getBtnAniStartTime - Time.time)/getBtnAniTime);
					
					if(t<0)
						t=0;
					if(t>1)
						t=1;
					
					float a = 0.0f;
					
					// Alpha dips from 1 down to 0.5 at mid-cycle and climbs back to 1, a V shape
					// that makes the background pulse.
					if (t< 0.5f)
					{
						a = 1-t;
					}
					else
					{
						a = t;
					}
					
					sprGetBg.GetComponent<UISprite>().alpha = a;
					
					// Once the cycle end passes, the next cycle is scheduled, so the pulse repeats
					// for as long as the state stays Get.
					if (Time.time > getBtnAniStartTime)
					{
						getBtnAniStartTime = Time.time + getBtnAniTime;
					}
					break;
				case TradeState.CardAni:
					// CardAni ends on its own when the main card animation stops playing. The
					// animation is turned off and the Complete state shows the result.
					if (!sprbtnMainCard.GetComponent<UISpriteAnimation>().isPlaying)
					{
						sprbtnMainCard.GetComponent<UISpriteAnimation>().enabled = false;
						TradeProcessing = TradeState.Complete;
					}
					break;
			}
			
			waveColorR += waveColorRSpeed*Time.deltaTime;
			if( waveColorR > 1f){
				waveColorR = 1f;
				waveColorRSpeed = -Random.Range(0.1f, 0.5f);
			}
			if( waveColorR < 0.7f){
				waveColorR = 0.7f;
				waveColorRSpeed = Random.Range(0.1f, 0.5f);
			}
			
			waveColorG += waveColorGSpeed*Time.deltaTime;
			if( waveColorG > 1f){
				waveColorG = 1f;
				waveColorGSpeed = -Random.Range(0.1f, 0.5f);
			}
			if( waveColorG < 0.7f){
				waveColorG = 0.7f;
				waveColorGSpeed = Random.Range(0.1f, 0.5f);
			}
			
			waveColorB += waveColorBSpeed*Time.deltaTime;
			if( waveColorB > 1f){
				waveColorB = 1f;
				waveColorBSpeed = -Random.Range(0.1f, 0.5f);
			}
			if( waveColorB < 0.7f){
				waveColorB = 0.7f;
				waveColorBSpeed = Random.Range(0.1f, 0.5f);
			}

			sprEffect.GetComponent<UISprite>().color = new Color(waveColorR, waveColorG, waveColorB, 0.7f);

			
			// The target height is the filled fraction of the four slots. It drops to 0 when there
			// is no main hero, even if materials remain.
			int cnt = 0;
			if(mainHero != null)
			{
				for(int i=0; i<tradeHero.Length; i++)
				{
					if(tradeHero[i] != null)
						cnt++;
				}
				
				waveTargetSlide = (( (float)cnt) /4.0f);
			}
			else
			{
				waveTargetSlide = 0f;
			}
			
			// The height moves 0.3 per second toward the target and snaps to it on overshoot, so a
			// full rise from 0 to 1 takes about 3.3 seconds.
			if(waveCurSlide != waveTargetSlide)
			{
				if(waveCurSlide < waveTargetSlide)
				{
					waveCurSlide += 0.3f*Time.deltaTime;
					
					if(waveCurSlide > waveTargetSlide)
					{
						waveCurSlide = waveTargetSlide;
					}
				}
				else
				{
					waveCurSlide -= 0.3f*Time.deltaTime;
					
					if(waveCurSlide < waveTargetSlide)
					{
						waveCurSlide = waveTargetSlide;
					}
				}
				
				Vector3 Lpos = sprEffect.GetComponent<Transform>().localPosition;
				// Maps the fraction onto a y range from -295 at 0 to -71 at 1. With two filled
				// slots, 0.5 gives -295 + 112 = -183.
				Lpos.y = -295f + 224f*waveCurSlide;
				sprEffect.GetComponent<Transform>().localPosition = Lpos;
				
			}
		}
	}
	
	/// <summary>
	/// Switches the shared UnitMenuHero list between plain browsing beside the combine panel and a
	/// selectable list. For MainHero and Hero the list is sorted for trading and its clicks are
	/// routed to this object, where HeroListClicked checks mTradeUI to decide what a click means.
	/// The arrows are refreshed in both cases.
	/// </summary>
	public void SetTradeUI(TradeUI t_ui)
	{
		mTradeUI = t_ui;
		
		if(t_ui == TradeUI.Trade)
		{
			GameObject t_obj = GameObject.Find("UnitMenu");
			t_obj.GetComponent<UnitMenuManager>().SetTabView(UnitMenuManager.TabView.Trade);
			GameObject UnitMenuHeroObject = Utility.FindGameObject(t_obj, "UnitMenuHero(Clone)");
			UnitMenuHeroManager t_manager = UnitMenuHeroObject.GetComponent<UnitMenuHeroManager>();
			t_manager.heroUIMod = UnitMenuHeroManager.HeroUIMod.List;
			t_manager.SetHeroUIMode(t_manager.heroUIMod);
			t_manager.SetHeroList(UnitMenuHeroManager.SortType.Normal);
			t_manager.SetHideBottomUI();
			t_manager.SetTitle(false);
		}
		else
		{
			GameObject t_obj = GameObject.Find("UnitMenu");
			t_obj.GetComponent<UnitMenuManager>().SetTabView(UnitMenuManager.TabView.Hero);
			GameObject UnitMenuHeroObject = Utility.FindGameObject(t_obj, "UnitMenuHero(Clone)");
			UnitMenuHeroManager t_manager = UnitMenuHeroObject.GetComponent<UnitMenuHeroManager>();
			
			t_manager.heroUIActionTarget = gameObject;
			t_manager.heroUIMod = UnitMenuHeroManager.HeroUIMod.ListSelect;
			
			t_manager.SetHeroUIMode(t_manager.heroUIMod);
			t_manager.SetHeroList(UnitMenuHeroManager.SortType.Trade);
			t_manager.SetTitle(true);
		}
		
		SetArrows();
	}
	
	/// <summary>
	/// Returns the same value as the property getter, as a plain method.
	/// </summary>
	public TradeState GetTradeProcessing()
	{
		return mTradeState;
	}

	/// <summary>
	/// Each assignment rebuilds the UI for that state, even when the value is unchanged. Callers
	/// guard with a comparison where a rebuild is not wanted.
	/// </summary>
	public TradeState TradeProcessing
	{
		get
		{
			return mTradeState;
		}
		
		set
		{
			mTradeState = value;
			
			switch (mTradeState)
			{
				// Ready syncs the checkmarks to the slots, destroys the mini cards of empty slots
				// and counts the filled ones.
				case TradeState.Ready:
					int maxSlot = 0;
					for(int i=0; i<4; i++)
					{
						GameObject slot = Utility.FindGameObject(panelTradeSlotBase, ""+i);
						if(tradeHero[i] == null)
						{
							Utility.FindGameObject(slot, "Checkmark").SetActive(false);
							GameObject miniCard;
							miniCard = Utility.FindGameObject(panelRightBaseTradeCard, ""+i);
							Destroy(miniCard);
						}
						else
						{
							Utility.FindGameObject(slot, "Checkmark").SetActive(true);
							maxSlot++;
						}
					}
					
					SetLineAndBox();
					
					// The main card animation is enabled only when all four slots are filled.
					if(maxSlot <4)
						sprbtnMainCard.GetComponent<UISpriteAnimation>().enabled = false;
					else
						sprbtnMainCard.GetComponent<UISpriteAnimation>().enabled = true;
					
					
					sprbtnMainCard.GetComponent<UISprite>().spriteName = "ui_shop_scout_herocard_off";
					sprbtnMainCard.GetComponent<UISprite>().MakePixelPerfect();
					
					btnGet.SetActive(false);
					sprGetBg.SetActive(false);
					
					panelTradeCardHeroFace.SetActive(false);
					panelTradeCardHeroInfo.SetActive(false);
					sprCardHeroClassColor.SetActive(false);
					
					
					// The event tag appears only on an empty setup while an event multiplier for
					// grade-up or exp is active.
					if(maxSlot == 0)
					{
						if(UserData.Instance.rateHeroTradeUp != 0 || UserData.Instance.rateHeroTradeExp != 0)
							sprEventTag.SetActive(true);
						else
							sprEventTag.SetActive(false);							
					}
					else
						sprEventTag.SetActive(false);
					break;
				case TradeState.Get:
					btnGet.SetActive(true);
					sprGetBg.SetActive(true);
					sprEventTag.SetActive(false);
					break;
				
				// CardAni consumes the materials through TradeNewHeroCard and hides the card
				// details until the flip is done. It then restarts the main card animation from
				// its first frame, so Update can detect when it ends.
				case TradeState.CardAni:
					sprMainArrow.SetActive(false);
					sprSubArrow0.SetActive(false);
					sprSubArrow1.SetActive(false);
					sprSubArrow2.SetActive(false);
					sprSubArrow3.SetActive(false);
					TradeNewHeroCard();
					panelTradeCardHeroFace.SetActive(false);
					panelTradeCardHeroInfo.SetActive(false);
					sprCardHeroClassColor.SetActive(false);
					
					sprbtnMainCard.GetComponent<UISpriteAnimation>().Reset();
					sprbtnMainCard.GetComponent<UISpriteAnimation>().enabled = true;
					
					btnGet.SetActive(false);
					sprGetBg.SetActive(false);
					SetLineAndBox();
					sprEventTag.SetActive(false);
					break;
				// Complete reveals the card and clears the checkmarks. On success it spawns the
				// effect card for the main hero, passing the bonus exp when there was no grade-up.
				// On failure it shows the failure popup, whose OK leads to OpenPopAddHero.
				case TradeState.Complete:
					
					btnGet.SetActive(false);
					sprGetBg.SetActive(false);
					panelTradeCardHeroFace.SetActive(true);
					panelTradeCardHeroInfo.SetActive(true);
					sprCardHeroClassColor.SetActive(true);
					
					for(int i=0; i<4; i++)
					{
						GameObject slot = Utility.FindGameObject(panelTradeSlotBase, ""+i);
						Utility.FindGameObject(slot, "Checkmark").SetActive(false);
					}
					
					if(isTradeSuccess)
					{ 	  
						// 일러스트 설정					
						GameObject HeroEffectCard = (GameObject)Instantiate( Utility.GetTownPrefab("HeroEffectCard/HeroEffectCard"));
						HeroEffectCardControll heroEffectCardControll = HeroEffectCard.GetComponent<HeroEffectCardControll>();
						
						if(isUpgrade)
						{
							heroEffectCardControll.SetHeroData(mainHero, 0, 1);
						}
						else
						{
							heroEffectCardControll.SetHeroData(mainHero, 0, 2);
							heroEffectCardControll.SetBonusExp(totalBonusExp);
						}
						
						heroEffectCardControll.uiActionTarget = gameObject;					
					}
					else
					{
						Strings.ShowPopupAlertMsg( gameObject, MsgId.MsgCombineFail);				
						mapUIMgr.PlaySound(MapSound.UPGRADE_FAIL);
					}
					
					sprEventTag.SetActive(false);
					break;
			}
		}
	}

	/// <summary>
	/// Grade-up chance in thousandths, summed over the filled slots. Each material adds its grade
	/// value times 20, plus 10, plus 10 for a matching typeId, plus 30 for a matching nameId, plus
	/// its level times 2. For example, a grade value 2, level 10 material that matches only the
	/// type gives 40 + 10 + 10 + 20 = 80. With a main hero the result is clamped to 1..1000;
	/// without one it is 0.
	/// </summary>
	private int ReturnGradeUpRateInt()
	{
		int gradeUpRate = 0;	// X 1000 : 10%=100 ~ 100%=1000
		if(mainHero != null)
		{
			for(int i=0; i<4; i++)
			{			
				if(tradeHero[i] != null)				
				{
					gradeUpRate += CharacterData.GetGradeIntFromString(tradeHero[i].grade)*20;
					gradeUpRate += 10;
					
					if(mainHero.typeId == tradeHero[i].typeId)
					{
						gradeUpRate += 10;
					}
	
					if(mainHero.nameId == tradeHero[i].nameId)
					{
						gradeUpRate += 30;
					}
	
					gradeUpRate += (tradeHero[i].level*2);
				}
			}
			
			if(gradeUpRate < 1)
				gradeUpRate = 1;
			if(gradeUpRate > 1000)
				gradeUpRate = 1000;
		}
		
		return gradeUpRate;
	}
	
	/// <summary>
	/// Rolls the combine and applies it to mainHero; the matching UI happens later in CardAni and
	/// Complete. A single roll from 0 to 9999 decides both outcomes: below 9000 the combine
	/// succeeds, and below the grade-up threshold b it also upgrades. Because both tests use the
	/// same number, any b at or above 9000 upgrades every success, as long as the hero is below the
	/// top grade.
	/// </summary>
	void StartTrade()
	{
		int mainHeroGradeInt = CharacterData.GetGradeIntFromString(mainHero.grade);
		int gradeUpRateA = 9000;

		isUpgrade = false;

		bool isGrowUp = false;
		
		int rndNum = Random.Range(0, 10000);
		
		if(rndNum < gradeUpRateA)
		{
			bonusExp = 0;

			for(int i=0; i<4; i++)
			{
				if(tradeHero[i] != null)
				{
					// Exp from every filled slot is summed from that material's level and grade,
					// whether or not the grade-up happens.
					bonusExp += CharacterData.GetCombineExp(tradeHero[i].level, tradeHero[i].grade);
				}
			}

			// A zero event rate means no event. Otherwise the rate multiplies the sum and the
			// result is truncated, so 250 exp at 1.5 gives 375.
			if(UserData.Instance.rateHeroTradeExp != 0)
			{
				totalBonusExp = (int)(bonusExp * UserData.Instance.rateHeroTradeExp);				
			}
			else
			{
				totalBonusExp = bonusExp;
			}

			
			// Scales the per-mille rate to the 0..9999 roll, then keeps a share by current grade:
			// all of it for D, half for C, a fifth for B, a twentieth for A and none for other
			// grades. For example, 80 becomes 800, and a C main hero keeps 400, a 4 percent
			// upgrade chance.
			int gradeUpRate = ReturnGradeUpRateInt()*10;

			int a = 0;
			int b = 0;
			
			if(mainHero.grade == "D")
			{
				a = (gradeUpRate*100)/100;
			}
			else if(mainHero.grade == "C")
			{
				a = (gradeUpRate*50)/100;
			}
			else if(mainHero.grade == "B")
			{
				a = (gradeUpRate*20)/100;
			}
			else if(mainHero.grade == "A")
			{
				a = (gradeUpRate*5)/100;
			}
			else
			{	
				a = 0;
			}


			// The event grade-up multiplier works the same way as the exp one, with zero meaning
			// none.
			if(UserData.Instance.rateHeroTradeUp != 0)
			{
				b = (int)(a * UserData.Instance.rateHeroTradeUp);							
			}
			else
			{
				b = a;
			}

			Debug.Log("rndNum:gradeUpRate="+ rndNum +":"+ b);
						
			if(rndNum < b)
			{
				// Grade values stop at 5. Below that, stats are raised for the step before grade
				// and gradeInt are rewritten from the new value.
				if(mainHeroGradeInt < 5)
				{
					int origigainHeroGradeInt = mainHeroGradeInt;
					mainHeroGradeInt++;
					CharacterData.SetIncreasedGradeStat(mainHero, origigainHeroGradeInt, mainHeroGradeInt);
					
					mainHero.grade = CharacterData.GetGradeStringFromInt(mainHeroGradeInt);
					mainHero.gradeInt = CharacterData.GetGradeIntFromString(mainHero.grade);
					
					isGrowUp = true;
					isUpgrade = true;
				}
			}
			
			// An upgrade resets exp to 0 instead of granting the bonus exp.
			if(isGrowUp)
			{
				mainHero.exp = 0;
			}
			else
			{
				CharacterData.CharacterChangeExp(mainHero, totalBonusExp, true);
			}
			
			isTradeSuccess = true;
		}
		else
		{
			isTradeSuccess = false;
		}
		
		// The server save and the upgrade push happen only after the tutorial. The save strings
		// are built right after the roll and before TradeNewHeroCard removes the materials from
		// UserData.
		if(UserData.Instance.tutorialCompleted == true)
		{
			// 서버 저장
			string i_sUserData = SaveManager.GetSaveNetUserData();
			string i_sCharItemData = SaveManager.GetSaveNetCharItemData();
			
			NetworkManager.CMD010(
				AppGlobals.USER_FACE_URL
				, UserData.Instance.getUserLevel()
				, AppGlobals.USER_WIN
				, AppGlobals.USER_BATTLE
				, UserData.Instance.getUserGold()
				, UserData.Instance.getUserStar()
				, UserData.Instance.getUserPotion()
				, UserData.Instance.userSocial
				, AppGlobals.USER_COMMENT
				, i_sUserData
				, i_sCharItemData
				, NetworkManager.CODE_COMBINE_START, null
				, "");
 
			if(isUpgrade)
			{
				// A push message goes out only for a grade-up to S or A, and only for test users
				// or non-guest accounts.
				if(UserData.Instance.isTest || !HubManager.Instance.IsGuest())
				{
					if(mainHero.grade == "S" || mainHero.grade == "A")
					{
						string heroName = Xmls.Instance.heroNames[mainHero.nameId].name;
						sb.Remove(0, sb.Length);
						sb.AppendFormat(StringText.Init(StringId.Str_PushHero), UserData.Instance.userName, mainHero.grade, heroName);
						NetworkManager.CMD026(sb.ToString());
					}
				}
			}
		}
		
		// The log string is the entry count, here 1, followed by one hero entry. TradeNewHeroCard
		// uses the same count-then-entries form for removals.
		string mainHeroAdd = UserData.Instance.GetHeroAddSingleLog(mainHero);
		// 데이터 로그 적재 - 영웅 획득
		NetworkManager.CMD032(1+mainHeroAdd);
	}
	
	// 조합 후 소진된 영웅 카드 정보 수정
	void TradeNewHeroCard()
	{
		// Runs on entering CardAni, after StartTrade. Every material is logged, has its mini card
		// destroyed, is removed from the user's heroes and is cleared from its slot, on success
		// and failure alike. The big card is then filled from mainHero, which already carries any
		// new grade and exp.
		int i_removeCnt = 0;
		string sType = string.Empty;
		
		for(int i=0; i<4; i++)
		{
			if(tradeHero[i] != null)
			{
				i_removeCnt++;
				
				sType += UserData.Instance.GetHeroRemoveSingleLog(tradeHero[i]);
				
				GameObject miniCard;
				miniCard = Utility.FindGameObject(panelRightBaseTradeCard, ""+i);
				Destroy(miniCard);
				
				UserData.Instance.UserRemoveMyHero(tradeHero[i]);
				tradeHero[i] = null;
			}
		}
		
		UISprite sprHeroFace = Utility.FindGameObject(panelTradeCardHeroFace, "SprHeroFace").GetComponent<UISprite>();
		sprHeroFace.atlas = Utility.GetTownCardAtlas(Xmls.Instance.heroNames[mainHero.nameId].standAtlas);
		sprHeroFace.spriteName = Xmls.Instance.heroNames[mainHero.nameId].standSpritePrefixName +"0";
		sprHeroFace.MakePixelPerfect();
		
		sprHeroFace = sprCardHeroClassColor.GetComponent<UISprite>();
		sprHeroFace.spriteName = Xmls.Instance.heroNames[mainHero.nameId].cardColorType;
		sprHeroFace.MakePixelPerfect();		
		
		sprHeroFace = Utility.FindGameObject(panelTradeCardHeroInfo, "SprRank").GetComponent<UISprite>();
		sprHeroFace.spriteName = "ui_shop_scout_herocard_rank_"+ mainHero.grade;
		sprHeroFace.MakePixelPerfect();
		
		Utility.FindGameObject(panelTradeCardHeroInfo, "LblName").GetComponent<UISysFontLabel>().Text = Xmls.Instance.heroNames[mainHero.nameId].name;
		Utility.FindGameObject(panelTradeCardHeroInfo, "LblName").GetComponent<UISysFontLabel>().MakePixelPerfect();	
				
		Utility.FindGameObject(panelTradeCardHeroInfo, "LblLevel").GetComponent<UISysFontLabel>().Text = "LV."+mainHero.level;
		Utility.FindGameObject(panelTradeCardHeroInfo, "LblLevel").GetComponent<UISysFontLabel>().MakePixelPerfect();	

		// The bars show current over maximum for HP, MP and exp.
		Utility.FindGameObject(panelTradeCardHeroInfo, "ProgHP").GetComponent<UISlider>().sliderValue = mainHero.hp/mainHero.hpMax;
		Utility.FindGameObject(panelTradeCardHeroInfo, "ProgMP").GetComponent<UISlider>().sliderValue = mainHero.mp/mainHero.mpMax;
		Utility.FindGameObject(panelTradeCardHeroInfo, "ProgEXP").GetComponent<UISlider>().sliderValue = mainHero.exp/mainHero.expMax;

		// Three achievement counters each advance by one, only on a successful combine.
		if(isTradeSuccess)
		{
			UserData.Instance.UserSendMyAchivement(117, 1);
			UserData.Instance.UserSendMyAchivement(118, 1);
			UserData.Instance.UserSendMyAchivement(119, 1);
		}
		
		SetArrows();
		
		// 데이터 로그 적재 - 영웅 소진 (컴바인)
		if(i_removeCnt > 0)
		{
			NetworkManager.CMD032(i_removeCnt+sType);
		}
	}
	
	private void SetLineAndBox()
	{
		int cnt = 0;
		// Line
		if(tradeHero[0] == null)
		{
			sprLine0.GetComponent<UISprite>().spriteName = "ui_unit_combine_guage_base";
		}
		else
		{
			sprLine0.GetComponent<UISprite>().spriteName = "ui_unit_combine_guage_bar";
			cnt++;
		}
		
		if(tradeHero[1] == null)
		{
			sprLine1.GetComponent<UISprite>().spriteName = "ui_unit_combine_guage_base";
		}
		else
		{
			sprLine1.GetComponent<UISprite>().spriteName = "ui_unit_combine_guage_bar";
			cnt++;
		}
		
		if(tradeHero[2] == null)
		{
			sprLine2.GetComponent<UISprite>().spriteName = "ui_unit_combine_guage_base";
		}
		else
		{
			sprLine2.GetComponent<UISprite>().spriteName = "ui_unit_combine_guage_bar";
			cnt++;
		}
		
		if(tradeHero[3] == null)
		{
			sprLine3.GetComponent<UISprite>().spriteName = "ui_unit_combine_guage_base";
		}
		else
		{
			sprLine3.GetComponent<UISprite>().spriteName = "ui_unit_combine_guage_bar";
			cnt++;
		}
		
		// Box
		if(cnt == 0)
		{
			sprBox0.SetActive(false);
			sprBox1.SetActive(false);
			sprBox2.SetActive(false);
			sprBox3.SetActive(false);			
		}
		else if(cnt == 1)
		{
			sprBox0.SetActive(true);
			sprBox1.SetActive(false);
			sprBox2.SetActive(false);
			sprBox3.SetActive(false);
		}
		else if(cnt == 2)
		{
			sprBox0.SetActive(true);
			sprBox1.SetActive(true);
			sprBox2.SetActive(false);
			sprBox3.SetActive(false);
		}
		else if(cnt == 3)
		{
			sprBox0.SetActive(true);
			sprBox1.SetActive(true);
			sprBox2.SetActive(true);
			sprBox3.SetActive(false);			
		}
		else
		{
			sprBox0.SetActive(true);
			sprBox1.SetActive(true);
			sprBox2.SetActive(true);
			sprBox3.SetActive(true);
		}
	}
	
	/// <summary>
	/// Called right after StartTrade to blank the gauge, the boxes and the checkmarks under the
	/// mini-card slot root before the card animation.
	/// </summary>
	private void SetHideAllLineAndBox()
	{
		sprLine0.GetComponent<UISprite>().spriteName = "ui_unit_combine_guage_base";
		sprLine1.GetComponent<UISprite>().spriteName = "ui_unit_combine_guage_base";
		sprLine2.GetComponent<UISprite>().spriteName = "ui_unit_combine_guage_base";
		sprLine3.GetComponent<UISprite>().spriteName = "ui_unit_combine_guage_base";
		
		sprBox0.SetActive(false);
		sprBox1.SetActive(false);
		sprBox2.SetActive(false);
		sprBox3.SetActive(false);

		for(int i=0; i<4; i++)
		{
			GameObject t = Utility.FindGameObject(rootRightBaseTradeCardSlot, ""+i);
			GameObject c = Utility.FindGameObject(t, "Checkmark");
			c.SetActive(false);
		}
	}

	/// <summary>
	/// Only opens the confirm popup. The trade itself starts in PopupSelectBtnClicked when the
	/// confirm button is pressed.
	/// </summary>
	private void BaseGetClicked()
	{
		Strings.ShowPopupSelectMsg(gameObject, MsgId.MsgHeroTradeGet);
		mapUIMgr.PlaySound(MapSound.EFT_016_BUTTON);
	}
	
	/// <summary>
	/// Used after a failed combine: releases the main hero from trading and returns to Ready with
	/// an empty main card.
	/// </summary>
	public void OpenPopAddHero(int val)
	{
		mainHero.trading = false;
		mainHero = null;
		TradeProcessing = TradeState.Ready;
		SetArrows();
	}
	
	/// <summary>
	/// Fills the big card from the user's hero at heroIndex and makes that hero the main hero. The
	/// previous main hero, if any, loses its trading flag first, so only the new one stays marked.
	/// </summary>
	private void SetMainCard(int heroIndex)
	{
		if(mainHero != null)
		{
			mainHero.trading = false;
		}
		
		panelTradeCardHeroFace.SetActive(true);
		panelTradeCardHeroInfo.SetActive(true);
		sprCardHeroClassColor.SetActive(true);
		
		sprbtnMainCard.GetComponent<UISpriteAnimation>().enabled = false;
		sprbtnMainCard.GetComponent<UISprite>().spriteName = "ui_shop_scout_herocard05";
		sprbtnMainCard.GetComponent<UISprite>().MakePixelPerfect();
		
		
		UISprite sprHeroFace = Utility.FindGameObject(panelTradeCardHeroFace, "SprHeroFace").GetComponent<UISprite>();
		sprHeroFace.atlas = Utility.GetTownCardAtlas(Xmls.Instance.heroNames[UserData.Instance.myHeroes[heroIndex].nameId].standAtlas);
		sprHeroFace.spriteName = Xmls.Instance.heroNames[UserData.Instance.myHeroes[heroIndex].nameId].standSpritePrefixName +"0";
		sprHeroFace.MakePixelPerfect();
		
		sprHeroFace = sprCardHeroClassColor.GetComponent<UISprite>();
		sprHeroFace.spriteName = Xmls.Instance.heroNames[UserData.Instance.myHeroes[heroIndex].nameId].cardColorType;
		sprHeroFace.MakePixelPerfect();		
		
		sprHeroFace = Utility.FindGameObject(panelTradeCardHeroInfo, "SprRank").GetComponent<UISprite>();
		sprHeroFace.spriteName = "ui_shop_scout_herocard_rank_"+ UserData.Instance.myHeroes[heroIndex].grade;
		sprHeroFace.MakePixelPerfect();
		
		Utility.FindGameObject(panelTradeCardHeroInfo, "LblName").GetComponent<UISysFontLabel>().Text = Xmls.Instance.heroNames[UserData.Instance.myHeroes[heroIndex].nameId].name;
		Utility.FindGameObject(panelTradeCardHeroInfo, "LblName").GetComponent<UISysFontLabel>().MakePixelPerfect();		
		
		Utility.FindGameObject(panelTradeCardHeroInfo, "LblLevel").GetComponent<UISysFontLabel>().Text = "LV."+UserData.Instance.myHeroes[heroIndex].level;
		Utility.FindGameObject(panelTradeCardHeroInfo, "LblLevel").GetComponent<UISysFontLabel>().MakePixelPerfect();
		
		Utility.FindGameObject(panelTradeCardHeroInfo, "ProgHP").GetComponent<UISlider>().sliderValue = UserData.Instance.myHeroes[heroIndex].hp/UserData.Instance.myHeroes[heroIndex].hpMax;
		Utility.FindGameObject(panelTradeCardHeroInfo, "ProgMP").GetComponent<UISlider>().sliderValue = UserData.Instance.myHeroes[heroIndex].mp/UserData.Instance.myHeroes[heroIndex].mpMax;
		Utility.FindGameObject(panelTradeCardHeroInfo, "ProgEXP").GetComponent<UISlider>().sliderValue = UserData.Instance.myHeroes[heroIndex].exp/UserData.Instance.myHeroes[heroIndex].expMax;
		
		UserData.Instance.myHeroes[heroIndex].trading = true;
		mainHero = UserData.Instance.myHeroes[heroIndex];
		sprEventTag.SetActive(false);
	}
	
	/// <summary>
	/// Opening the main hero picker is allowed only before the combine starts, in Ready or Get.
	/// </summary>
	public void MainCardSlotClicked()
	{
		if(TradeProcessing == TradeState.Ready || TradeProcessing == TradeState.Get)
		{
			SetTradeUI(TradeUI.MainHero);
			mapUIMgr.PlaySound(MapSound.EFT_016_BUTTON);
		}
	}
	
	/// <summary>
	/// With no main hero only the main arrow shows. With one, a sub arrow shows on each empty
	/// material slot.
	/// </summary>
	private void SetArrows()
	{
		if(mainHero != null)
		{
			sprMainArrow.SetActive(false);
			if(tradeHero[0] != null)
			{
				sprSubArrow0.SetActive(false);
			}
			else
			{
				sprSubArrow0.SetActive(true);
			}
			
			if(tradeHero[1] != null)
			{
				sprSubArrow1.SetActive(false);
			}
			else
			{
				sprSubArrow1.SetActive(true);
			}
			
			if(tradeHero[2] != null)
			{
				sprSubArrow2.SetActive(false);
			}
			else
			{
				sprSubArrow2.SetActive(true);
			}
			
			if(tradeHero[3] != null)
			{
				sprSubArrow3.SetActive(false);
			}
			else
			{
				sprSubArrow3.SetActive(true);
			}
		}
		else
		{
			sprMainArrow.SetActive(true);
			sprSubArrow0.SetActive(false);
			sprSubArrow1.SetActive(false);
			sprSubArrow2.SetActive(false);
			sprSubArrow3.SetActive(false);
		}
	}
	
	/// <summary>
	/// Picking materials needs a main hero first and, like the main card, only works in Ready or
	/// Get.
	/// </summary>
	private void TradeCardClicked(GameObject sender)
	{
			if(mainHero != null)
			{
				if(TradeProcessing == TradeState.Ready || TradeProcessing == TradeState.Get)
				{
					SetTradeUI(TradeUI.Hero);
					mapUIMgr.PlaySound(MapSound.EFT_016_BUTTON);
				}
			}
	}
	
	/// <summary>
	/// Releases every material and the main hero from trading, clears their slots and the big card,
	/// and returns to Ready if not already there.
	/// </summary>
	public void ResetAllSlot()
	{
		for(int i=0; i<4; i++)
		{
			if(tradeHero[i] != null)
			{
				GameObject miniCard;
				miniCard = Utility.FindGameObject(panelRightBaseTradeCard, ""+i);
				Destroy(miniCard);
				tradeHero[i].trading = false;
				tradeHero[i] = null;
				GameObject trdaeSlot;
				trdaeSlot = Utility.FindGameObject(panelTradeSlotBase, ""+i);
				Utility.FindGameObject(trdaeSlot, "Checkmark").SetActive(false);
			}
		}
		
		if(mainHero != null)
		{
			mainHero.trading = false;
			mainHero = null;
		}
		
		panelTradeCardHeroFace.SetActive(false);
		panelTradeCardHeroInfo.SetActive(false);
		sprCardHeroClassColor.SetActive(false);
		
		sprbtnMainCard.GetComponent<UISprite>().spriteName = "ui_shop_scout_herocard_off";
		sprbtnMainCard.GetComponent<UISprite>().MakePixelPerfect();
		
		if(TradeProcessing != TradeState.Ready)
		{
			TradeProcessing = TradeState.Ready;
		}
		
		SetArrows();
	}
	
	/// <summary>
	/// In MainHero mode a click sets the main card and returns to the combine panel. In Hero mode
	/// it toggles the hero as a material, after rejecting heroes with any equipment atlas set and
	/// rejecting the main hero itself. A hero placed in a battle position instead gets a
	/// confirmation popup that can add it.
	/// </summary>
	private void HeroListClicked(int heroIndex)
	{
		selectedIndex = heroIndex;
		if(mTradeUI == TradeUI.MainHero)
		{
			SetMainCard(heroIndex);
			SetTradeUI(TradeUI.Trade);
		}
		else
		{
			// Any equipped slot, meaning a non-empty atlas name on weapon, head, armor or
			// accessory, blocks the hero.
			if( UserData.Instance.myHeroes[heroIndex].weapon.atlasName != null && UserData.Instance.myHeroes[heroIndex].weapon.atlasName != string.Empty ||
			    UserData.Instance.myHeroes[heroIndex].head.atlasName != null && UserData.Instance.myHeroes[heroIndex].head.atlasName != string.Empty ||
			    UserData.Instance.myHeroes[heroIndex].armor.atlasName != null && UserData.Instance.myHeroes[heroIndex].armor.atlasName != string.Empty ||
			    UserData.Instance.myHeroes[heroIndex].accessory.atlasName != null && UserData.Instance.myHeroes[heroIndex].accessory.atlasName != string.Empty )
			{
				Strings.ShowPopupAlertMsg(this.gameObject, MsgId.MsgHeroTradeExistItem);
				mapUIMgr.PlaySound(MapSound.EFT_018_ERROR);			
				return;
			}
			
			if(UserData.Instance.myHeroes[heroIndex].usedType != CodeDefine.BTLPOS_NONE)
			{
				Strings.ShowPopupSelectMsg(this.gameObject, MsgId.MsgUsedHeroTdade);
				mapUIMgr.PlaySound(MapSound.EFT_016_BUTTON);				
				return;
			}
			
			// Clicking the main hero in the material list is refused with an error sound.
			if(UserData.Instance.myHeroes[heroIndex].trading && mainHero != null && mainHero.key == UserData.Instance.myHeroes[heroIndex].key)
			{
				mapUIMgr.PlaySound(MapSound.EFT_018_ERROR);
				return;
			}
			
			// The count covers every trading hero, the main hero included, so five means the main
			// hero plus four full material slots. At that count adding is refused, but removing
			// still works.
			int maxSlot = 0;
			
			for(int i=0; i<UserData.Instance.myHeroes.Count; i++)
			{
				if(UserData.Instance.myHeroes[i].trading)
				{
				   maxSlot++;
				}						
			}
						
			if(maxSlot >= 5 && !UserData.Instance.myHeroes[heroIndex].trading)
			{				
				mapUIMgr.PlaySound(MapSound.EFT_018_ERROR);
				return;
			}
			
			// Adding takes the lowest empty slot and records its index on the hero. Removing
			// clears that slot by the recorded index.
			if(!UserData.Instance.myHeroes[heroIndex].trading)
			{
				UserData.Instance.myHeroes[heroIndex].trading = true;
				
				for(int i=0; i<4; i++)
				{
					if(tradeHero[i] == null)
					{
						UserData.Instance.myHeroes[heroIndex].tradeSlot = i;
						tradeHero[i] = UserData.Instance.myHeroes[heroIndex];
						break;
					}
				}
			}
			else
			{
				UserData.Instance.myHeroes[heroIndex].trading = false;
				if(UserData.Instance.myHeroes[heroIndex].tradeSlot != -1)
				{
					tradeHero[UserData.Instance.myHeroes[heroIndex].tradeSlot] = null;
					UserData.Instance.myHeroes[heroIndex].tradeSlot = -1;
				}
			}
			
			GameObject t_obj = GameObject.Find("UnitMenu");
			GameObject UnitMenuHeroObject = Utility.FindGameObject(t_obj, "UnitMenuHero(Clone)");
			UnitMenuHeroManager t_manager = UnitMenuHeroObject.GetComponent<UnitMenuHeroManager>();
			
			// Only the list card is refreshed here. The slot mini cards are rebuilt in
			// UpdateTradeSlots.
			t_manager.UpdateSelectedListCard(heroIndex);
		}
	}
	
	/// <summary>
	/// Rebuilds the slot display from scratch by destroying all mini cards and clearing the
	/// checkmarks. It then creates a mini card for each filled slot whose hero is found in the user
	/// list by key with a slot index set.
	/// </summary>
	public void UpdateTradeSlots()
	{
		for(int i=0; i<4; i++)
		{
			if(Utility.FindGameObject(panelRightBaseTradeCard, ""+i) != null)
			{
				Destroy(Utility.FindGameObject(panelRightBaseTradeCard, ""+i));
			}
			
			GameObject slot = Utility.FindGameObject(panelTradeSlotBase, ""+i);
			if(slot != null)
			{
				Utility.FindGameObject(slot, "Checkmark").SetActive(false);
			}
		}
		
		int maxSlot = 0;
		
		for(int i=0; i<4; i++)
		{
			if(tradeHero[i] != null)
			{
				for(int i2=0; i2<UserData.Instance.myHeroes.Count; i2++)
				{
					if(tradeHero[i].key == UserData.Instance.myHeroes[i2].key && UserData.Instance.myHeroes[i2].tradeSlot != -1)
					{
						SetSlot(UserData.Instance.myHeroes[i2].tradeSlot, i2);
						maxSlot++;
					}
				}
			}
		}

		// Any filled slot moves the state to Get. When every slot is empty the state is left
		// unchanged.
		if(tradeHero[0] != null || tradeHero[1] != null || tradeHero[2] != null || tradeHero[3] != null )
		{
			if(TradeProcessing != TradeState.Get)
				TradeProcessing = TradeState.Get;
		}
		
		SetLineAndBox();
		
		// The wave sound plays only for a nonzero count that differs from the last one announced.
		if(maxSlot > 0 && memoSlotCount != maxSlot)
		{
			memoSlotCount = maxSlot;
			mapUIMgr.PlaySound(MapSound.WAVE_UP);	
		}
	}
	
	/// <summary>
	/// Spawns a mini card named after the slot, at that slot's position under the mini-card panel,
	/// and fills it from the user's hero at heroIndex. The name lets later lookups by the slot
	/// digit find and destroy the card.
	/// </summary>
	private void SetSlot(int slot, int heroIndex)
	{
		// 장착용 슬롯 찾아 체크표시
		GameObject t = Utility.FindGameObject(rootRightBaseTradeCardSlot, ""+slot);
		GameObject c = Utility.FindGameObject(t, "Checkmark");
		c.SetActive(true);
		
		GameObject a = (GameObject)Instantiate(Utility.GetTownPrefab("Unit/UnitMenuTradeHero"), Vector3.one, Quaternion.identity);
		Transform miniCard = a.transform;
		
		miniCard.parent = panelRightBaseTradeCard.transform;
		miniCard.name = "" + slot;
		miniCard.localScale = Vector3.one;
		miniCard.localPosition = new Vector3(t.transform.localPosition.x, t.transform.localPosition.y);
		
		UISprite t2;
		GameObject t3 = Utility.FindGameObject(miniCard.gameObject, "SprFaceAni");
		
		t2 = t3.GetComponent<UISprite>();
		t2.atlas = Utility.GetTownCardAtlas(Xmls.Instance.heroNames[UserData.Instance.myHeroes[heroIndex].nameId].faceAniAtlas);
		t2.spriteName = Xmls.Instance.heroNames[UserData.Instance.myHeroes[heroIndex].nameId].faceAniSpritePrefixName +"0";
		t2.MakePixelPerfect();
		
		t2 = Utility.FindGameObject(miniCard.gameObject, "SprTypeColor").GetComponent<UISprite>();
		t2.spriteName = Xmls.Instance.heroNames[UserData.Instance.myHeroes[heroIndex].nameId].listGuideColorType;
		t2.MakePixelPerfect();	

		t2 = Utility.FindGameObject(miniCard.gameObject, "SprTypeBg").GetComponent<UISprite>();
		t2.spriteName = Xmls.Instance.heroNames[UserData.Instance.myHeroes[heroIndex].nameId].listColorType;
		t2.MakePixelPerfect();	

		
		t2 = Utility.FindGameObject(miniCard.gameObject, "SprGrade").GetComponent<UISprite>();
		t2.spriteName = "ui_unit_sellectcard_rank_"+UserData.Instance.myHeroes[heroIndex].grade;
		t2.MakePixelPerfect();
		
		Utility.FindGameObject(miniCard.gameObject, "LblLevel").GetComponent<UILabel>().text = ""+UserData.Instance.myHeroes[heroIndex].level;
		Utility.FindGameObject(miniCard.gameObject, "ProgHp").GetComponent<UISlider>().sliderValue = UserData.Instance.myHeroes[heroIndex].hp/UserData.Instance.myHeroes[heroIndex].hpMax;
		Utility.FindGameObject(miniCard.gameObject, "ProgExp").GetComponent<UISlider>().sliderValue = UserData.Instance.myHeroes[heroIndex].exp/UserData.Instance.myHeroes[heroIndex].expMax;
		
		GameObject t4 = Utility.FindGameObject(panelTradeSlotBase, ""+slot);
		Utility.FindGameObject(t4, "Checkmark").SetActive(true);
	}
	
	/// <summary>
	/// Clears one slot and releases its hero from trading. It drops back to Ready only when the
	/// slot was actually filled.
	/// </summary>
	private void ResetSlot(int index)
	{
		if(tradeHero[index] != null)
		{
			GameObject miniCard;
			miniCard = Utility.FindGameObject(panelRightBaseTradeCard, ""+index);
			Destroy(miniCard);
			tradeHero[index].trading = false;
			tradeHero[index] = null;
			GameObject trdaeSlot;
			trdaeSlot = Utility.FindGameObject(panelTradeSlotBase, ""+index);
			Utility.FindGameObject(trdaeSlot, "Checkmark").SetActive(false);
			
			if(TradeProcessing != TradeState.Ready)
			{
				TradeProcessing = TradeState.Ready;
			}
		}
	}
	
	/// <summary>
	/// Offers a retry of the combine save after a CMD010 network error. The answer is handled in
	/// PopupSelectBtnClicked.
	/// </summary>
	public void OpenPopSelectNetErrorCmd010Trade()
	{
		Strings.ShowPopupSelectMsg( gameObject, MsgId.MsgNetErrorCmd010Trade);
		mapUIMgr.PlaySound(MapSound.EFT_018_ERROR);
	}
	
	public void OpenPopLoginQuitCmd010Trade()
	{
		Strings.ShowPopupAlertMsg( gameObject, MsgId.MsgLoginQuitCmd010Trade);
		mapUIMgr.PlaySound(MapSound.EFT_018_ERROR);
	}
	
	/// <summary>
	/// Turns a '^'-separated message into lines, so "a^b" becomes "a" and "b" on two lines, and
	/// shows it in an alert whose OK quits the application.
	/// </summary>
	public void OpenAlertPopFreeMsg( string block_ment) 
	{
		string[] ment = block_ment.Split('^');
		
		sb.Remove(0, sb.Length);
		
		string strTemp = "";
		if(ment.Length > 0)
		{
			strTemp = ment[0].ToString(); 
			
			for(int i = 0 ; i < ment.Length-1 ; i++)
			{
				strTemp = strTemp +"\n"+ ment[i+1].ToString();
			}	
			sb.Append(strTemp);
		}
		else
		{
			sb.Append(block_ment);		
		}
			
		Strings.ShowPopupAlertMsg( gameObject, MsgId.MsgFreeMsg, sb);
	}
	
	/// <summary>
	/// Popup buttons report through the sender's parent, and tag "0" is the confirm button.
	/// Confirming the get popup runs the roll, confirming the used-hero popup adds that hero, and
	/// the network-error popup either resends the save or quits.
	/// </summary>
	public void PopupSelectBtnClicked(GameObject sender)
	{
		GameObject uiRoot =  sender.transform.parent.gameObject;
		PopupSelectManager popupManager = uiRoot.GetComponent<PopupSelectManager>();
		
		if(popupManager.msgId == MsgId.MsgHeroTradeGet)
		{
			if(sender.tag == "0")
			{
				StartTrade();
				SetHideAllLineAndBox();
			}
		}
		else if(popupManager.msgId == MsgId.MsgUsedHeroTdade)
		{
			if(sender.tag == "0")
			{
				// Confirming takes the hero out of its battle position before placing it in the
				// lowest empty slot.
				UserData.Instance.myHeroes[selectedIndex].usedType = CodeDefine.BTLPOS_NONE;
			
				UserData.Instance.myHeroes[selectedIndex].trading = true;
				
				for(int i=0; i<4; i++)
				{
					if(tradeHero[i] == null)
					{
						UserData.Instance.myHeroes[selectedIndex].tradeSlot = i;
						tradeHero[i] = UserData.Instance.myHeroes[selectedIndex];
						break;
					}
				}
				
				GameObject t_obj = GameObject.Find("UnitMenu");
				GameObject UnitMenuHeroObject = Utility.FindGameObject(t_obj, "UnitMenuHero(Clone)");
				UnitMenuHeroManager t_manager = UnitMenuHeroObject.GetComponent<UnitMenuHeroManager>();
				
				t_manager.UpdateSelectedListCard(selectedIndex);
			}
			
		}		
		else if(popupManager.msgId == MsgId.MsgNetErrorCmd010Trade)
		{
			if(sender.tag == "0")
			{
				string i_sUserData = SaveManager.GetSaveNetUserData();
				string i_sCharItemData = SaveManager.GetSaveNetCharItemData();
				
				NetworkManager.CMD010(
					AppGlobals.USER_FACE_URL
					, UserData.Instance.getUserLevel()
					, AppGlobals.USER_WIN
					, AppGlobals.USER_BATTLE
					, UserData.Instance.getUserGold()
					, UserData.Instance.getUserStar()
					, UserData.Instance.getUserPotion()
					, UserData.Instance.userSocial
					, AppGlobals.USER_COMMENT
					, i_sUserData
					, i_sCharItemData
					, NetworkManager.CODE_COMBINE_START, null
					, "");
			}
			else
			{
				// Returns before destroying the popup, since the application is quitting.
				Application.Quit();
				return;
			}
		}
		
		// Every other path, including declined choices, closes the popup.
		Destroy(popupManager.uiRoot);		
	}
	
	/// <summary>
	/// Enters the card animation state, which consumes the materials. This is a separate call from
	/// the trade roll in StartTrade.
	/// </summary>
	public void SetCombineAnimation()
	{
		TradeProcessing = TradeState.CardAni;
	}
	
	/// <summary>
	/// The failure alert resets the main hero for a new attempt. The login-quit and free-message
	/// alerts close the application instead of the popup.
	/// </summary>
	public void PopupAlertBtnClicked(GameObject sender)
	{
		GameObject uiRoot =  sender.transform.parent.gameObject;
		PopupAlertManager popupManager = uiRoot.GetComponent<PopupAlertManager>();
		
		if(popupManager.msgId == MsgId.MsgCombineFail)
		{
			OpenPopAddHero(-1);
		}
		else if(popupManager.msgId == MsgId.MsgLoginQuitCmd010Trade)
		{
			Application.Quit();
			return;
		}
		else if( popupManager.msgId == MsgId.MsgFreeMsg )
		{
			Application.Quit();
			return;
		}
		
		Destroy(popupManager.uiRoot);
	}
}
