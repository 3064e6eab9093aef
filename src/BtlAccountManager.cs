/*
 * Runs the post-battle result screen as a per-frame state machine. Update moves the integer
 * scequence through these steps in order: a medal fade, a count-up of time, kills, combo and hits,
 * a score and rank stamp, hero and user exp bars, gold totals and a four-slot reward pick, ending
 * with a call to CloseAccount. The battle side must fill in the inputs through the public setters
 * before the first Update. Step 0 already reads heroDatas, and the score and rank methods read the
 * dungeonAccount row chosen by accountIdx. Any finger press or the Escape key goes to
 * AccountClicked, which either jumps the running count-up to its final values or opens the next
 * panel; resultMode records which panel is shown. CloseAccount then writes exp, progress and
 * achievements into UserData, sends quest actions, and reports the rewards through NetworkManager.
 */
using UnityEngine;

/// <summary>
/// Expects a fixed child hierarchy, looked up by name in Awake: PanelBase, PanelLeftMedal,
/// PanelResult1 to PanelResult3 and PanelItemInfo, each holding the named sprites, labels and
/// sliders it uses.
/// </summary>
public class BtlAccountManager : MonoBehaviour {
	private BattleControl btlCtrl;

	private UISprite sprBg;
	private UISprite sprResult;

	private UISlicedSprite slicedWhite;

	private GameObject panelMedal;
	private UISprite spWinLose;
	private UISprite spRankGrade;
	private UISprite spRank;
	private UISprite spRankGradeEft;
	private UISprite spRankEft;
	/// <summary>
	/// Stays true until IsWin(false) is called. A loss forces rank 0, halves the hero exp, zeroes
	/// the gold reward and closes the account without showing the reward panel.
	/// </summary>
	private bool isWin = true;

	private GameObject panelResult1;
	private UILabel lbTime;
	private UILabel lbKill;
	private UILabel lbCombo;
	private UILabel lbHit;
	private GameObject myThumbnail;

	private GameObject panelResult2;
	private GameObject userSlot;
	private GameObject basePosGO;

	private UILabel lbTotalExp;
	private UILabel lbUserGetExp;
	private UILabel lbUserExp;
	private UILabel lbTotalGold;
	private UILabel lbUserGold;
	private UISlider progUserExp;

	private GameObject heroSlot0;
	private UISprite sprHero0Face;
	private UISprite sprHero0LvNum10;
	private UISprite sprHero0LvNum1;
	private UISysFontLabel lblHero0Name;
	private GameObject sprHero0Marker;
	private UISlider progHero0Hp;
	private UISlider progHero0Exp;
	private GameObject lblHero0Empty;

	private GameObject heroSlot1;
	private UISprite sprHero1Face;
	private UISprite sprHero1LvNum10;
	private UISprite sprHero1LvNum1;
	private UISysFontLabel lblHero1Name;
	private GameObject sprHero1Marker;
	private UISlider progHero1Hp;
	private UISlider progHero1Exp;
	private GameObject lblHero1Empty;

	private GameObject heroSlot2;
	private UISprite sprHero2Face;
	private UISprite sprHero2LvNum10;
	private UISprite sprHero2LvNum1;
	private UISysFontLabel lblHero2Name;
	private GameObject sprHero2Marker;
	private UISlider progHero2Hp;
	private UISlider progHero2Exp;
	private GameObject lblHero2Empty;

	/// <summary>
	/// Level-up marker animation prefix. Step 17 and the skip path set the marker's first frame to
	/// this prefix with "0" appended.
	/// </summary>
	private string levelupPrefixName = "ui_unit_sellectcard_tap_levelup0";
	/// <summary>
	/// Marker sprite and animation prefix used for heroes whose hp is 0 or below.
	/// </summary>
	private string deadPrefixName = "ui_unit_sellectcard_tap_death";
	/// <summary>
	/// SetNumber appends one number to this prefix to pick each level digit sprite.
	/// </summary>
	private string lvNumSpriteName = "ui_battle_heroinfo_levelfont0";
	
	private GameObject panelResult3;
	private GameObject itemSlot0;
	private GameObject itemArrow0;
	private GameObject itemFocus0;
	private GameObject itemCloud0;
	private GameObject itemButton0;
	private GameObject itemSlot1;
	private GameObject itemArrow1;
	private GameObject itemFocus1;
	private GameObject itemCloud1;
	private GameObject itemButton1;
	private GameObject itemSlot2;
	private GameObject itemArrow2;
	private GameObject itemFocus2;
	private GameObject itemCloud2;
	private GameObject itemButton2;
	private GameObject itemSlot3;
	private GameObject itemArrow3;
	private GameObject itemFocus3;
	private GameObject itemCloud3;
	private GameObject itemButton3;

	/// <summary>
	/// Child object names inside the ItemIcon prefab. CreateItemIcon looks them up to fill in the
	/// icon, the rarity badge, the frame and the +level label.
	/// </summary>
	private const string CARD_OBJ_ICON = "SpriteIcon";
	private const string CARD_OBJ_INITIAL = "SprInitial";
	private const string CARD_OBJ_OUTLINE = "SprOutline";
	private const string CARD_OBJ_ITEMLV = "LblItemLv";

	/// <summary>
	/// The info panel is turned on only in step 29, after the pick, and shows the text for the
	/// reward that was taken.
	/// </summary>
	private GameObject panelItemInfo;
	private UISysFontLabel lblItemInfo;
	private GameObject sprResultBlend;
	private GameObject sprItemEft;
	/// <summary>
	/// Second copy of the picked reward, made by SetClearPriceTypes under panelResult3 and moved
	/// toward sprItemEft in step 31. A new pick destroys the old copy, and OnDestroy destroys the
	/// last one.
	/// </summary>
	private GameObject itemIconGO;

	/// <summary>
	/// isItemIcon chooses which of these two feeds the info text: the item's name and stats, or the
	/// gold amount.
	/// </summary>
	private XmlData.XmlItem selectedItem;
	private XmlData.XmlGoldIcon selectedGold;
	private bool isItemIcon;

	/// <summary>
	/// Start y of the medal panel and the 0 to 1 fade progress; both step 1 and AccountClicked use
	/// them.
	/// </summary>
	private float medalStartY;
	private float medalAniRate;

	/// <summary>
	/// Battle time in hundredths of a second, the unit ReturnTimeString formats (18342 shows as
	/// 03:03:42). timeCount is the value shown while counting up.
	/// </summary>
	private int playTime;
	/// <summary>
	/// baseTime is in whole seconds, taken from the dungeonAccount row. ReturnLimitTimeRank
	/// multiplies it by 100 to compare it with playTime.
	/// </summary>
	private int baseTime;
	private int timeCount;
	
	/// <summary>
	/// Each *Count field is the value on screen. Update raises it toward its target by CountSpeed
	/// steps and clamps it there.
	/// </summary>
	private int combo;
	private int comboTotal;
	private int comboCount;
	
	private int hit;
	private int hitCount;
	
	private int kill;
	private int killCount;
	
	/// <summary>
	/// Sum of the four score parts, computed once every counter reaches its target. ReturnRank
	/// turns it into rankAccount.
	/// </summary>
	private int totalScore;

	/// <summary>
	/// rankAccount is 0 on a loss, otherwise 1 to 6 from ReturnRank. The sizes and base y below are
	/// captured in step 0, so the stamp animation can scale from them and end exactly on them.
	/// </summary>
	private int rankAccount;
	private float rankGradeW, rankGradeH;
	private float rankW, rankH;
	private float rankBaseY;

	/// <summary>
	/// Up to three heroes, indexed 0 to 2 to match the three hero slots. Null entries are empty
	/// slots.
	/// </summary>
	CharacterData[] heroDatas;
	/// <summary>
	/// heroExp is the base battle exp from SetExpGet. heroExpBonus is computed in AccountClicked
	/// from the rank and the level gap, and the two are summed in step 15.
	/// </summary>
	private int heroExp;
	private int heroExpCount;
	private int heroExpBonus;
	private int heroExpBonusCount;

	/// <summary>
	/// totalHeroExp is the exp shared by all heroes after the win/loss rule. heroEA counts the
	/// non-null heroes and divides that exp into per-hero shares.
	/// </summary>
	private int totalHeroExp;
	private int heroEA;
	
	/// <summary>
	/// Per-slot display state: current level, current exp and exp needed for the next level.
	/// heroBarMax is the slot's share, and heroBarCount is how much of it has been added so far.
	/// Slots 1 and 2 below use the same layout.
	/// </summary>
	private int heroLv0;
	private int heroExp0;
	private int heroExpMax0;
	private int heroBarCount0;
	private int heroBarMax0;
	
	private int heroLv1;
	private int heroExp1;
	private int heroExpMax1;
	private int heroBarCount1;
	private int heroBarMax1;
	
	private int heroLv2;
	private int heroExp2;
	private int heroExpMax2;
	private int heroBarCount2;
	private int heroBarMax2;
	
	/// <summary>
	/// userExp and userExpMax drive the user exp slider. userExpBarCount paces how much of
	/// userExpBarMax step 21 has added.
	/// </summary>
	private int userGetExpCount;
	/// <summary>
	/// The initial 10 is overwritten in step 0 by SetResult2Datas and again in step 18.
	/// </summary>
	public int userGetExp = 10;
	private int userExp;
	private int userExpMax;
	private int userExpBarCount;
	private int userExpBarMax;
	
	/// <summary>
	/// goldGet is the battle gold after SetGoldGet's rate, and goldBonus is the rank and level-gap
	/// bonus from step 22. Their sum becomes totalGold on a win.
	/// </summary>
	private int goldGet;
	private int goldGetCount;
	private int goldBonus;
	private int goldBonusCount;

	/// <summary>
	/// totalGold is what CloseAccount reports as gained. userGold is the balance read in step 0,
	/// and the gold label shows userGold plus userGoldCount.
	/// </summary>
	public int totalGold;
	private int userGold;
	private int userGoldCount;

	/// <summary>
	/// World y of each reward arrow, captured in step 0. arowAni is the bounce offset (0 to 3)
	/// added to them in step 26.
	/// </summary>
	private float arrow0Y, arrow1Y, arrow2Y, arrow3Y;
	private float arowAni;

	/// <summary>
	/// resultMode is the panel last set through SetResultMode: 0 none, 1 stats, 2 exp and gold, 3
	/// rewards. scequence is the current Update step.
	/// </summary>
	private int resultMode;
	private int scequence;

	/// <summary>
	/// Timed steps wait until Time.time passes memoTime + duration, and each step that starts a
	/// wait sets both values. delay is the usual pause between steps.
	/// </summary>
	private float memoTime;
	private float duration = 1f;
	private float delay = 0.6f;

	/// <summary>
	/// accountIdx selects the dungeonAccount row that every score and rank method reads. itemIndex
	/// stays -1 until one of the four reward buttons is picked in step 26.
	/// </summary>
	private int accountIdx;
	private int itemIndex = -1;

	/// <summary>
	/// Caches every UI reference by child name. It then points the UIButtonMessage on each of the
	/// four reward buttons at this object, so each click calls the matching ItemButtonNClicked
	/// method.
	/// </summary>
	void Awake() {
		GameObject panelBase;

		panelBase = Utility.FindGameObject(gameObject, "PanelBase");
		sprBg = Utility.FindGameObject(panelBase, "SprBase").GetComponent<UISprite>();
		sprResult = Utility.FindGameObject(panelBase, "SprResult").GetComponent<UISprite>();

		panelMedal = Utility.FindGameObject(gameObject, "PanelLeftMedal");
		spWinLose = Utility.FindGameObject(panelMedal, "SprWinLose").GetComponent<UISprite>();
		spRankGrade = Utility.FindGameObject(panelMedal, "SprRankGrade").GetComponent<UISprite>();
		spRank = Utility.FindGameObject(panelMedal, "SprRank").GetComponent<UISprite>();
		spRankGradeEft = Utility.FindGameObject(panelMedal, "SprRankGradeEft").GetComponent<UISprite>();
		spRankEft = Utility.FindGameObject(panelMedal, "SprRankEft").GetComponent<UISprite>();

		slicedWhite = Utility.FindGameObject(panelMedal, "SlicedWhite").GetComponent<UISlicedSprite>();
		
		panelResult1 = Utility.FindGameObject(gameObject, "PanelResult1");
		lbKill = Utility.FindGameObject(panelResult1, "LblKillNum").GetComponent<UILabel>();
		lbCombo = Utility.FindGameObject(panelResult1, "LblComboNum").GetComponent<UILabel>();
		lbHit = Utility.FindGameObject(panelResult1, "LblHitNum").GetComponent<UILabel>();
		lbTime = Utility.FindGameObject(panelResult1, "LblTimeNum").GetComponent<UILabel>();
		
		panelResult2 = Utility.FindGameObject(gameObject, "PanelResult2");
		userSlot = Utility.FindGameObject(panelResult2, "PanelUserSlot");
		basePosGO = Utility.FindGameObject(userSlot, "SprGuide");
		
		lbTotalExp = Utility.FindGameObject(panelResult2, "LblGetExpNum").GetComponent<UILabel>();
		lbUserGetExp = Utility.FindGameObject(panelResult2, "LblGetUserExpNum").GetComponent<UILabel>();
		lbUserExp = Utility.FindGameObject(panelResult2, "LblUserExpNum").GetComponent<UILabel>();
		lbTotalGold = Utility.FindGameObject(panelResult2, "LblUserGetGoldNum").GetComponent<UILabel>();
		lbUserGold = Utility.FindGameObject(panelResult2, "LblUserGoldNum").GetComponent<UILabel>();
		
		progUserExp = Utility.FindGameObject(panelResult2, "ProgUserExp").GetComponent<UISlider>();
		
		heroSlot0 = Utility.FindGameObject(panelResult2, "PanelHeroSlot0");
		sprHero0Face = Utility.FindGameObject(heroSlot0, "SprFace").GetComponent<UISprite>();
		sprHero0LvNum10 = Utility.FindGameObject(heroSlot0, "SprLvNum10").GetComponent<UISprite>();
		sprHero0LvNum1 = Utility.FindGameObject(heroSlot0, "SprLvNum1").GetComponent<UISprite>();
		lblHero0Name = Utility.FindGameObject(heroSlot0, "LblName").GetComponent<UISysFontLabel>();
		sprHero0Marker = Utility.FindGameObject(heroSlot0, "SprMarkerAni");
		progHero0Hp = Utility.FindGameObject(heroSlot0, "ProgHp").GetComponent<UISlider>();
		progHero0Exp = Utility.FindGameObject(heroSlot0, "ProgExp").GetComponent<UISlider>();
		lblHero0Empty = Utility.FindGameObject(heroSlot0, "LblEmpty");
		
		heroSlot1 = Utility.FindGameObject(panelResult2, "PanelHeroSlot1");
		sprHero1Face = Utility.FindGameObject(heroSlot1, "SprFace").GetComponent<UISprite>();
		sprHero1LvNum10 = Utility.FindGameObject(heroSlot1, "SprLvNum10").GetComponent<UISprite>();
		sprHero1LvNum1 = Utility.FindGameObject(heroSlot1, "SprLvNum1").GetComponent<UISprite>();
		lblHero1Name = Utility.FindGameObject(heroSlot1, "LblName").GetComponent<UISysFontLabel>();
		sprHero1Marker = Utility.FindGameObject(heroSlot1, "SprMarkerAni");
		progHero1Hp = Utility.FindGameObject(heroSlot1, "ProgHp").GetComponent<UISlider>();
		progHero1Exp = Utility.FindGameObject(heroSlot1, "ProgExp").GetComponent<UISlider>();
		lblHero1Empty = Utility.FindGameObject(heroSlot1, "LblEmpty");
		
		heroSlot2 = Utility.FindGameObject(panelResult2, "PanelHeroSlot2");
		sprHero2Face = Utility.FindGameObject(heroSlot2, "SprFace").GetComponent<UISprite>();
		sprHero2LvNum10 = Utility.FindGameObject(heroSlot2, "SprLvNum10").GetComponent<UISprite>();
		sprHero2LvNum1 = Utility.FindGameObject(heroSlot2, "SprLvNum1").GetComponent<UISprite>();
		lblHero2Name = Utility.FindGameObject(heroSlot2, "LblName").GetComponent<UISysFontLabel>();
		sprHero2Marker = Utility.FindGameObject(heroSlot2, "SprMarkerAni");
		progHero2Hp = Utility.FindGameObject(heroSlot2, "ProgHp").GetComponent<UISlider>();
		progHero2Exp = Utility.FindGameObject(heroSlot2, "ProgExp").GetComponent<UISlider>();
		lblHero2Empty = Utility.FindGameObject(heroSlot2, "LblEmpty");

		panelResult3 = Utility.FindGameObject(gameObject, "PanelResult3");

		itemSlot0 = Utility.FindGameObject(panelResult3, "PanelItemSlot0");
		itemArrow0 = Utility.FindGameObject(itemSlot0, "SprArrow");
		itemFocus0 = Utility.FindGameObject(itemSlot0, "SprFocus");
		itemCloud0 = Utility.FindGameObject(itemSlot0, "SprCloud");
		itemButton0 = Utility.FindGameObject(itemSlot0, "SprItem");
		
		itemSlot1 = Utility.FindGameObject(panelResult3, "PanelItemSlot1");
		itemArrow1 = Utility.FindGameObject(itemSlot1, "SprArrow");
		itemFocus1 = Utility.FindGameObject(itemSlot1, "SprFocus");
		itemCloud1 = Utility.FindGameObject(itemSlot1, "SprCloud");
		itemButton1 = Utility.FindGameObject(itemSlot1, "SprItem");
		
		itemSlot2 = Utility.FindGameObject(panelResult3, "PanelItemSlot2");
		itemArrow2 = Utility.FindGameObject(itemSlot2, "SprArrow");
		itemFocus2 = Utility.FindGameObject(itemSlot2, "SprFocus");
		itemCloud2 = Utility.FindGameObject(itemSlot2, "SprCloud");
		itemButton2 = Utility.FindGameObject(itemSlot2, "SprItem");
		
		itemSlot3 = Utility.FindGameObject(panelResult3, "PanelItemSlot3");
		itemArrow3 = Utility.FindGameObject(itemSlot3, "SprArrow");
		itemFocus3 = Utility.FindGameObject(itemSlot3, "SprFocus");
		itemCloud3 = Utility.FindGameObject(itemSlot3, "SprCloud");
		itemButton3 = Utility.FindGameObject(itemSlot3, "SprItem");

		sprResultBlend = Utility.FindGameObject(panelResult3, "SprResultBlend");
		sprItemEft = Utility.FindGameObject(panelResult3, "SprItemEft");

		panelItemInfo = Utility.FindGameObject(gameObject, "PanelItemInfo");
		lblItemInfo = Utility.FindGameObject(panelItemInfo, "lblItemInfo").GetComponent<UISysFontLabel>();
		
		// Each button sends its own method name, so the slot index comes from which method is
		// called rather than from an argument.
		UIButtonMessage msg;
		msg = itemButton0.GetComponent<UIButtonMessage>();
		msg.target = gameObject;
		msg.functionName = "ItemButton0Clicked";
		
		msg = itemButton1.GetComponent<UIButtonMessage>();
		msg.target = gameObject;
		msg.functionName = "ItemButton1Clicked";
		
		msg = itemButton2.GetComponent<UIButtonMessage>();
		msg.target = gameObject;
		msg.functionName = "ItemButton2Clicked";
		
		msg = itemButton3.GetComponent<UIButtonMessage>();
		msg.target = gameObject;
		msg.functionName = "ItemButton3Clicked";
	}

	/// <summary>
	/// Looks up BattleControl and picks the dungeonAccount row for scoring before the first Update.
	/// </summary>
	void Start() {
		btlCtrl = GameObject.Find("BattleControl").GetComponent<BattleControl>();

		if (!BattleControl.isDundeon) {
			// Stage battles use the user level divided by 5, clamped to 0..9: level 23 gives row 4
			// and level 60 gives row 9.
			accountIdx = UserData.Instance.getUserLevel() / 5;
			if (accountIdx < 0) {
				accountIdx = 0;
			}
			if (accountIdx > 9) {
				accountIdx = 9;
			}
		} else {
			// Dungeons give each stage four rows, one per difficulty: stage 3 at difficulty 2
			// gives (3 - 1) * 4 + 2 = 10, clamped to the last row of the table.
			accountIdx = ((BattleControl.GetStage() - 1) * 4) + BattleControl.GetDifficult();
			if (accountIdx < 0) {
				accountIdx = 0;
			}
			if (accountIdx >= Xmls.Instance.dungeonAccount.Length - 1) {
				accountIdx = Xmls.Instance.dungeonAccount.Length - 1;
			}
		}
		// baseTime is read after the clamps, from the same row that the score methods use.
		baseTime = (int)Xmls.Instance.dungeonAccount[accountIdx].timeBase;
	}

	/// <summary>
	/// Shows at most one of the three result panels and always hides the info panel. Mode 0 hides
	/// them all, and any mode above 2 shows the reward panel.
	/// </summary>
	private void SetResultMode(int mode) {
		resultMode = mode;
		
		if (mode == 0) {
			panelResult1.SetActive(false);
			panelResult2.SetActive(false);
			panelResult3.SetActive(false);
			panelItemInfo.SetActive(false);
		} else if (mode == 1) {
			panelResult1.SetActive(true);
			panelResult2.SetActive(false);
			panelResult3.SetActive(false);
			panelItemInfo.SetActive(false);
		} else if (mode == 2) {
			panelResult1.SetActive(false);
			panelResult2.SetActive(true);
			panelResult3.SetActive(false);
			panelItemInfo.SetActive(false);
		} else {
			panelResult1.SetActive(false);
			panelResult2.SetActive(false);
			panelResult3.SetActive(true);
			panelItemInfo.SetActive(false);
		}
	}
	
	/// <summary>
	/// Called once, from step 0. First resets all three hero slots to the empty look so a missing
	/// hero keeps its empty label. It then fills each slot whose hero is present, seeds the user
	/// exp and gold displays, and creates the user thumbnail.
	/// </summary>
	private void SetResult2Datas() {
		sprHero0Face.gameObject.SetActive(false);
		lblHero0Name.alpha = 0;
		sprHero0Marker.SetActive(false);
		sprHero0LvNum10.gameObject.SetActive(false);
		sprHero0LvNum1.gameObject.SetActive(false);
		progHero0Hp.sliderValue = 0f;
		progHero0Exp.sliderValue = 0f;
		lblHero0Empty.SetActive(true);
		
		sprHero1Face.gameObject.SetActive(false);
		lblHero1Name.alpha = 0;
		sprHero1Marker.SetActive(false);
		sprHero1LvNum10.gameObject.SetActive(false);
		sprHero1LvNum1.gameObject.SetActive(false);
		progHero1Hp.sliderValue = 0f;
		progHero1Exp.sliderValue = 0f;
		lblHero1Empty.SetActive(true);
		
		sprHero2Face.gameObject.SetActive(false);
		lblHero2Name.alpha = 0;
		sprHero2Marker.SetActive(false);
		sprHero2LvNum10.gameObject.SetActive(false);
		sprHero2LvNum1.gameObject.SetActive(false);
		progHero2Hp.sliderValue = 0f;
		progHero2Exp.sliderValue = 0f;
		lblHero2Empty.SetActive(true);

		// heroEA counts the non-null heroes anywhere in the array and later divides totalHeroExp:
		// 100 exp over 3 heroes gives 33 each.
		heroEA = 0;
		for (int i = 0; i < heroDatas.Length; i++) {
			if (heroDatas[i] != null) {
				heroEA++;
			}
		}

		// Slot 0 is filled only when the array has a hero at index 0. Slots 1 and 2 repeat the
		// same steps for indexes 1 and 2.
		if (heroDatas.Length >= 1 && heroDatas[0] != null) {
			sprHero0Face.atlas = Utility.GetTownCardAtlas(Xmls.Instance.heroNames[heroDatas[0].nameId].iconAtlas);
			sprHero0Face.gameObject.SetActive(true);
			lblHero0Name.alpha = 1;
			sprHero0LvNum10.gameObject.SetActive(true);
			sprHero0LvNum1.gameObject.SetActive(true);
			lblHero0Empty.SetActive(false);
			
			string spriteName = Xmls.Instance.heroNames[heroDatas[0].nameId].iconSpriteName;
			string noneName = Xmls.Instance.heroNames[heroDatas[0].nameId].iconSpriteNoneName;
			// A hero with hp at 0 or below gets the "none" face sprite, the death marker animation
			// and an empty HP bar. A living hero gets hp / hpMax on its HP bar.
			if (heroDatas[0].hp <= 0f) {
				sprHero0Face.spriteName = noneName;
			} else {
				sprHero0Face.spriteName = spriteName;
			}
			lblHero0Name.Text = Xmls.Instance.heroNames[heroDatas[0].nameId].name;
			lblHero0Name.MakePixelPerfect();
			
			if (heroDatas[0].hp <= 0f) {
				sprHero0Marker.SetActive(true);
				sprHero0Marker.GetComponent<UISprite>().spriteName = deadPrefixName;
				sprHero0Marker.GetComponent<UISpriteAnimation>().namePrefix = deadPrefixName;
				progHero0Hp.sliderValue = 0f;
			} else {
				sprHero0Marker.SetActive(false);
				progHero0Hp.sliderValue = heroDatas[0].hp / heroDatas[0].hpMax;
			}
			// The level is drawn as two digit sprites: level 27 shows digit 2 and digit 7.
			SetNumber(sprHero0LvNum10, lvNumSpriteName, heroDatas[0].level / 10);
			SetNumber(sprHero0LvNum1, lvNumSpriteName, heroDatas[0].level % 10);
			
			progHero0Exp.sliderValue = heroDatas[0].exp / heroDatas[0].expMax;
			// totalHeroExp is still 0 at this point, so this share is 0. Step 15 sets the real
			// share for all three slots.
			heroBarMax0 = totalHeroExp / heroEA;
			// Step 17 and the skip path advance these copies. The hero objects themselves change
			// only in CloseAccount.
			heroLv0 = heroDatas[0].level;
			heroExp0 = (int)heroDatas[0].exp;
			heroExpMax0 = (int)heroDatas[0].expMax;
		}
		
		if (heroDatas.Length >= 2 && heroDatas[1] != null) {
			sprHero1Face.atlas = Utility.GetTownCardAtlas(Xmls.Instance.heroNames[heroDatas[1].nameId].iconAtlas);
			sprHero1Face.gameObject.SetActive(true);
			lblHero1Name.alpha = 1;
			sprHero1LvNum10.gameObject.SetActive(true);
			sprHero1LvNum1.gameObject.SetActive(true);
			lblHero1Empty.SetActive(false);
			
			string spriteName = Xmls.Instance.heroNames[heroDatas[1].nameId].iconSpriteName;
			string noneName = Xmls.Instance.heroNames[heroDatas[1].nameId].iconSpriteNoneName;
			if (heroDatas[1].hp <= 0f) {
				sprHero1Face.spriteName = noneName;
			} else {
				sprHero1Face.spriteName = spriteName;
			}
			lblHero1Name.Text = Xmls.Instance.heroNames[heroDatas[1].nameId].name;
			lblHero1Name.MakePixelPerfect();
			
			if (heroDatas[1].hp <= 0f) {
				sprHero1Marker.SetActive(true);
				sprHero1Marker.GetComponent<UISprite>().spriteName = deadPrefixName;
				sprHero1Marker.GetComponent<UISpriteAnimation>().namePrefix = deadPrefixName;
				progHero1Hp.sliderValue = 0f;
			} else {
				sprHero1Marker.SetActive(false);
				progHero1Hp.sliderValue = heroDatas[1].hp / heroDatas[1].hpMax;
			}
			SetNumber(sprHero1LvNum10, lvNumSpriteName, heroDatas[1].level / 10);
			SetNumber(sprHero1LvNum1, lvNumSpriteName, heroDatas[1].level % 10);
			
			progHero1Exp.sliderValue = heroDatas[1].exp / heroDatas[1].expMax;
			heroBarMax1 = totalHeroExp / heroEA;
			heroLv1 = heroDatas[1].level;
			heroExp1 = (int)heroDatas[1].exp;
			heroExpMax1 = (int)heroDatas[1].expMax;
		}
		
		if (heroDatas.Length >= 3 && heroDatas[2] != null) {
			sprHero2Face.atlas = Utility.GetTownCardAtlas(Xmls.Instance.heroNames[heroDatas[2].nameId].iconAtlas);
			sprHero2Face.gameObject.SetActive(true);
			lblHero2Name.alpha = 1;
			sprHero2LvNum10.gameObject.SetActive(true);
			sprHero2LvNum1.gameObject.SetActive(true);
			lblHero2Empty.SetActive(false);
			
			string spriteName = Xmls.Instance.heroNames[heroDatas[2].nameId].iconSpriteName;
			string noneName = Xmls.Instance.heroNames[heroDatas[2].nameId].iconSpriteNoneName;
			if (heroDatas[2].hp <= 0f) {
				sprHero2Face.spriteName = noneName;
			} else {
				sprHero2Face.spriteName = spriteName;
			}
			lblHero2Name.Text = Xmls.Instance.heroNames[heroDatas[2].nameId].name;
			lblHero2Name.MakePixelPerfect();
			
			if (heroDatas[2].hp <= 0f) {
				sprHero2Marker.SetActive(true);
				sprHero2Marker.GetComponent<UISprite>().spriteName = deadPrefixName;
				sprHero2Marker.GetComponent<UISpriteAnimation>().namePrefix = deadPrefixName;
				progHero2Hp.sliderValue = 0f;
			} else {
				sprHero2Marker.SetActive(false);
				progHero2Hp.sliderValue = heroDatas[2].hp / heroDatas[2].hpMax;
			}
			SetNumber(sprHero2LvNum10, lvNumSpriteName, heroDatas[2].level / 10);
			SetNumber(sprHero2LvNum1, lvNumSpriteName, heroDatas[2].level % 10);
			
			progHero2Exp.sliderValue = heroDatas[2].exp / heroDatas[2].expMax;
			heroBarMax2 = totalHeroExp / heroEA;
			heroLv2 = heroDatas[2].level;
			heroExp2 = (int)heroDatas[2].exp;
			heroExpMax2 = (int)heroDatas[2].expMax;
		}
		
		// Same user exp rule as step 18: 1% of hero exp, at least 1 if any was earned, and 0 until
		// the tutorial is completed. A totalHeroExp of 250 gives 2, and 50 gives 1. Here
		// totalHeroExp is still 0, so the result is 0 until step 18 recomputes it.
		if (UserData.Instance.tutorialCompleted) {
			userGetExp = totalHeroExp * 1 / 100;
			if (userGetExp == 0 && totalHeroExp > 0) {
				userGetExp = 1;
			}
		} else {
			userGetExp = 0;
		}
		userExp = (int)UserData.Instance.userExp;
		userExpMax = (int)UserData.Instance.UserGetExpMax();
		userExpBarMax = userGetExp;
		// Float division so the slider gets a fraction: userExp 40 with userExpMax 286 shows about
		// 0.14.
		progUserExp.sliderValue = (float)userExp / (float)userExpMax;

		userGold = UserData.Instance.getUserGold();
		lbUserGold.text = ReturnCommaNum(userGold);

		// Removes a thumbnail left from an earlier call before creating a new one, so only one
		// stays under userSlot.
		if (myThumbnail != null) {
			Destroy(myThumbnail);
		}
		
		// The thumbnail prefab is loaded by path, and MyThumbnail is given the user face URL to
		// show.
		myThumbnail = Instantiate(Utility.GetBattleUIsPrefab("UIs/NGUI UIs/Prefabs/BattleFace"), Vector3.zero, Quaternion.identity) as GameObject;
		myThumbnail.GetComponent<MyThumbnail>().SetUrl(AppGlobals.USER_FACE_URL);
		myThumbnail.transform.parent = userSlot.transform;
		// Placed at the SprGuide marker's local position with z pushed one unit further, then
		// given a fixed scale and rotation.
		Vector3 localPosition = basePosGO.transform.localPosition;
		localPosition.z += 1;
		myThumbnail.transform.localPosition = localPosition;
		Vector3 localScale = new Vector3(6f, 1f, 6f);
		myThumbnail.transform.localScale = localScale;
		Quaternion localRotation = Quaternion.Euler(new Vector3(90f, 180f, 0f));
		myThumbnail.transform.localRotation = localRotation;
	}

	/// <summary>
	/// Runs one step of the result sequence per frame. Each step animates, counts toward a target,
	/// or waits on memoTime + duration before setting the next scequence. Steps 14 and 25 have no
	/// body and wait for AccountClicked.
	/// </summary>
	void Update() {
		// Looks BattleControl up again whenever the cached reference is null, since most steps
		// call into it.
		if (btlCtrl == null) {
			btlCtrl = GameObject.Find("BattleControl").GetComponent<BattleControl>();
		}

		if (scequence == 0) {
			// Step 0 runs once. It switches the battle into account mode, hides all panels, sets
			// the win or lose title and captures the base values the later steps animate from,
			// then hands over to step 1.
			btlCtrl.SetGameMode(CodeDefine.GAME_ACCOUNT);

			SetResultMode(0);
			
			if (!isWin) {
				spWinLose.spriteName = "ui_battle_result_font_lose";
			} else {
				spWinLose.spriteName = "ui_battle_result_font_win";
			}
			
			// Captured before any animation touches them. Step 6 scales the rank sprites relative
			// to these values, and AccountClicked restores them.
			medalStartY = panelMedal.transform.localPosition.y;
			medalAniRate = 0f;
			rankGradeW = spRankGrade.transform.localScale.x;
			rankGradeH = spRankGrade.transform.localScale.y;
			rankW = spRank.transform.localScale.x;
			rankH = spRank.transform.localScale.y;
			rankBaseY = spRank.transform.position.y;

			// Fills the hero slots now while panelResult2 is hidden, so the data is ready when
			// that panel opens.
			SetResult2Datas();

			// Arrow heights are read in world space because step 26 writes world positions.
			arrow0Y = itemArrow0.transform.position.y;
			arrow1Y = itemArrow1.transform.position.y;
			arrow2Y = itemArrow2.transform.position.y;
			arrow3Y = itemArrow3.transform.position.y;
			
			// Focus frames stay hidden until a slot is picked in step 27.
			itemFocus0.SetActive(false);
			itemFocus1.SetActive(false);
			itemFocus2.SetActive(false);
			itemFocus3.SetActive(false);
			
			scequence = 1;
			memoTime = Time.time;
			duration = 1f;
		} else if (scequence == 1) {
			// Step 1 advances the fade and slide per frame, not by time. The rate rises by 0.07
			// each frame and reaches 1 on the 15th frame (0.07 * 15 = 1.05, clamped).
			sprBg.alpha = medalAniRate;	
			sprResult.alpha = medalAniRate;
			medalAniRate += 0.07f;
			if (medalAniRate > 1f) {
				medalAniRate = 1f;	
			}
			
			Vector3 localPosition = panelMedal.transform.localPosition;	
			// At rate 0 the panel sits at medalStartY + 10, and at rate 1 it sits at 10; it slides
			// linearly in between.
			localPosition.y = (medalStartY * (1f - medalAniRate) + 10f);
			panelMedal.transform.localPosition = localPosition;
			
			// The clamp sets the rate to exactly 1f, which is what lets this equality test pass.
			if (medalAniRate == 1f) {
				scequence = 2;
				memoTime = Time.time;
				duration = delay;
			}
		} else if (scequence == 2) {
			// Step 2 shows the stats panel after the pause and starts the counting.
			if (Time.time > memoTime + duration) {
				SetResultMode(1);
				scequence = 3;
				memoTime = Time.time;
				duration = delay;
			}
		} else if (scequence == 3) {
			// Step 3 raises each counter by a tenth of its target per frame (at least 1) and
			// clamps it to the target. A playTime of 18342 steps by 1834 and arrives on the 11th
			// frame.
			timeCount += CountSpeed(playTime);
			if (timeCount > playTime) {
				timeCount = playTime;	
			}
			lbTime.text = ReturnTimeString(timeCount);
			
			killCount += CountSpeed(kill);
			if (killCount > kill) {
				killCount = kill;
			}
			lbKill.text = ReturnCommaNum(killCount);
			
			comboCount += CountSpeed(combo);
			if (comboCount > combo) {
				comboCount = combo;
			}
			lbCombo.text = ReturnCommaNum(comboCount);
			
			hitCount += CountSpeed(hit);
			if (hitCount > hit) {
				hitCount = hit;
			}
			lbHit.text = ReturnCommaNum(hitCount);
			
			// The score is computed only when all four counters have arrived, and it uses the real
			// values rather than the counters.
			if (timeCount >= playTime && killCount >= kill && comboCount >= combo && hitCount >= hit) {
				// The score has four parts: a time penalty, kill points, combo points capped at
				// half of scoreS, and a hit bonus that shrinks with each hit. All four read the
				// dungeonAccount row at accountIdx.
				totalScore = ReturnTimeScorePenalty(playTime) + ReturnKillScore(kill) + ReturnComboScore(combo) + ReturnHitScore(hit);
				scequence = 4;
				memoTime = Time.time;
				duration = delay;
			}
		} else if (scequence == 4) {
			// Step 4 adds one more pause before the rank stamp.
			if (Time.time > memoTime + duration) {
				scequence = 5;
				memoTime = Time.time;
				duration = delay;
			}
		} else if (scequence == 5) { // buf rank
			// Step 5: a loss always shows rank 0, and a win rates the score with ReturnRank, which
			// also caps the rank by play time. The grade sprite and its effect copy get the same
			// sprite.
			if (Time.time > memoTime + duration) {
				if (!isWin) {
					rankAccount = 0;
				} else {
					rankAccount = ReturnRank(totalScore);
				}
				spRankGrade.spriteName = ReturnRankSpriteName(rankAccount);
				spRankGradeEft.spriteName = ReturnRankSpriteName(rankAccount);

				scequence = 6;
				memoTime = Time.time;
				// This 0.2 s is the stamp length that step 6 reads.
				duration = 0.2f;

				btlCtrl.PlaySound(BattleSound.GRADESTEMP);
			}
		} else if (scequence == 6) { // set rank
			// Step 6: rate runs from 0 to 1 over half the duration (0.1 s of the 0.2 s) because of
			// the factor 2, then holds at 1 until the duration ends.
			spRankGrade.alpha = 1f;
			spRank.alpha = 1f;

			spRankGradeEft.alpha = 0.5f;
			spRankEft.alpha = 0.5f;

			float rate = (Time.time - memoTime) * 2f / duration;
			if (rate > 1f) {
				rate = 1f;
			}

			if (rate < 0f) {
				rate = 0f;
			}
			
			Vector3 scale = spRankGrade.transform.localScale;
			// The factor 3 - 2 * rate shrinks the grade from three times its base size down to
			// exactly its base size.
			scale.x = rankGradeW * (3f -  2f * rate); 
			scale.y = rankGradeH * (3f -  2f * rate);
			spRankGrade.transform.localScale = scale;
			
			scale = spRankGradeEft.transform.localScale;
			// The effect copy uses rate - 0.1, so it trails the grade and ends at 1.2 times the
			// base size (3 - 2 * 0.9).
			scale.x = rankGradeW * (3f -  2f * (rate - 0.1f)); 
			scale.y = rankGradeH * (3f -  2f * (rate - 0.1f));
			spRankGradeEft.transform.localScale = scale;
			
			Vector3 pos = spRank.transform.position;
			// The rank sprite drops in from one world unit below its base y; its effect copy
			// starts two units below.
			pos.y = rankBaseY - (1f * (1f - rate));
			spRank.transform.position = pos;
			
			scale = spRank.transform.localScale;
			scale.x = rankW * (3f -  2f * rate); 
			scale.y = rankH * (3f -  2f * rate); 
			spRank.transform.localScale = scale;
			
			pos = spRankEft.transform.position;
			pos.y = rankBaseY - (2f * (1f - rate));
			spRankEft.transform.position = pos;
			
			scale = spRankEft.transform.localScale;
			scale.x = rankW * (3f -  2f * (rate - 0.1f)); 
			scale.y = rankH * (3f -  2f * (rate - 0.1f)); 
			spRankEft.transform.localScale = scale;

			// When the duration ends, the effect copies are hidden and the white overlay is set up
			// for the flash.
			if (Time.time > memoTime + duration) {
				spRankGradeEft.gameObject.SetActive(false);
				spRankEft.gameObject.SetActive(false);
				slicedWhite.alpha = 0.3f;
				scequence = 11;
			}
		} else if (scequence == 11) { // flash
			// Step 11 shows the white overlay at full alpha for 0.05 s. Step 12 then sets it to
			// 0.3 for one frame, and step 13 hides it.
			slicedWhite.alpha = 1f;

			memoTime = Time.time;
			duration = 0.05f;
			scequence = 12;
		} else if (scequence == 12) {
			if (Time.time > memoTime + duration) {
				slicedWhite.alpha = 0.3f;
				scequence = 13;
			}
		} else if (scequence == 13) {
			// Hides the overlay for good and moves to step 14, which has no body. A tap in
			// AccountClicked moves the sequence on to step 15.
			slicedWhite.alpha = 0f;
			slicedWhite.gameObject.SetActive(false);

			memoTime = Time.time;
			duration = delay;
			scequence = 14;
		} else if (scequence == 14) {
			
		} else if (scequence == 15) {
			// Step 15 is entered from AccountClicked once the bonus is known. The label shows the
			// final totals at once; the counters only set how many frames this step takes.
			heroExpCount += CountSpeed(heroExp);
			if (heroExpCount > heroExp) {
				heroExpCount = heroExp;	
			}

			heroExpBonusCount += CountSpeed(heroExpBonus);
			if (heroExpBonusCount > heroExpBonus) {
				heroExpBonusCount = heroExpBonus;	
			}

			lbTotalExp.text = ReturnCommaNum(heroExp) + " + " + ReturnCommaNum(heroExpBonus);

			if (heroExpCount >= heroExp &&  heroExpBonusCount >= heroExpBonus) {
				// A win keeps the full sum. A loss halves it with integer division but keeps at
				// least 1 when anything was earned: 7 becomes 3, and 1 stays 1.
				if (isWin) {
					totalHeroExp = heroExp + heroExpBonus;
				} else {
					totalHeroExp = (heroExp + heroExpBonus) / 2;
					if (heroExp + heroExpBonus > 0 && totalHeroExp < 1) {
						totalHeroExp = 1;
					}
				}

				// Per-hero share. With 2 exp over 3 heroes the division would give 0, and the
				// under-3 rule gives 1 instead. CloseAccount uses the same rule, so the bars match
				// what is saved.
				int getExp = totalHeroExp / heroEA;

				if (totalHeroExp < 3) {
					getExp = 1;
				}
				// All three slots get the same share; step 17 zeroes the share of any slot without
				// a hero.
				heroBarMax0 = getExp;
				heroBarMax1 = getExp;
				heroBarMax2 = getExp;

				scequence = 16;
				memoTime = Time.time;
				duration = delay;
			}
		} else if (scequence == 16) {
			// Step 16 plays the gauge sound only when there is exp to add.
			if (Time.time > memoTime + duration) {
				scequence = 17;
				if (totalHeroExp > 0) {
					btlCtrl.PlaySound(BattleSound.GAUGEUP);
				}
			}
		} else if (scequence == 17) {
			// Step 17 adds a tenth of each slot's share per frame, clamped so heroBarCount never
			// passes heroBarMax. Indexes 0 to 2 are read directly, so heroDatas needs at least
			// three entries (null entries allowed).
			if (heroDatas[0] != null) {
				int barCount = CountSpeed(heroBarMax0);
				if (heroBarCount0 + barCount > heroBarMax0) {
					barCount = heroBarMax0 - heroBarCount0;
				}
				heroBarCount0 += barCount;
				heroExp0 += barCount;
				
				// Only one level-up can happen per frame here, and the extra exp carries into the
				// new level. Example: exp 90 of 100 with a share of 33 adds 3 per frame, so after
				// 4 frames 102 becomes the next level with 2 exp, and GetNextExp gives the new
				// maximum for that level and grade.
				if (heroExp0 >= heroExpMax0) {
					heroExp0 -= heroExpMax0;
					heroLv0++;
					heroExpMax0 = CharacterData.GetNextExp(heroLv0, heroDatas[0].grade);

					SetNumber(sprHero0LvNum10, lvNumSpriteName, heroLv0 / 10);
					SetNumber(sprHero0LvNum1, lvNumSpriteName, heroLv0 % 10);
					sprHero0Marker.gameObject.SetActive(true);
					sprHero0Marker.GetComponent<UISprite>().spriteName = levelupPrefixName + "0";
					sprHero0Marker.GetComponent<UISpriteAnimation>().namePrefix = levelupPrefixName;

					btlCtrl.PlaySound(BattleSound.EFT_068_LEVELUP);
				}
				
				// Float division, so the slider shows the fraction of the current level.
				progHero0Exp.sliderValue = (float)heroExp0 / (float)heroExpMax0;
			} else {
				// An empty slot's share is zeroed so the completion check below does not wait on
				// it.
				heroBarCount0 = 0;
				heroBarMax0 = 0;
			}

			if (heroDatas[1] != null) {
				int barCount = CountSpeed(heroBarMax1);
				if (heroBarCount1 + barCount > heroBarMax1) {
					barCount = heroBarMax1 - heroBarCount1;
				}
				heroBarCount1 += barCount;
				heroExp1 += barCount;
				
				if (heroExp1 >= heroExpMax1) {
					heroExp1 -= heroExpMax1;
					heroLv1++;
					heroExpMax1 = CharacterData.GetNextExp(heroLv1, heroDatas[1].grade);

					SetNumber(sprHero1LvNum10, lvNumSpriteName, heroLv1 / 10);
					SetNumber(sprHero1LvNum1, lvNumSpriteName, heroLv1 % 10);
					sprHero1Marker.gameObject.SetActive(true);
					sprHero1Marker.GetComponent<UISprite>().spriteName = levelupPrefixName + "0";
					sprHero1Marker.GetComponent<UISpriteAnimation>().namePrefix = levelupPrefixName;

					btlCtrl.PlaySound(BattleSound.EFT_068_LEVELUP);
				}
				
				progHero1Exp.sliderValue = (float)heroExp1 / (float)heroExpMax1;
			} else {
				heroBarCount1 = 0;
				heroBarMax1 = 0;
			}

			if (heroDatas[2] != null) {
				int barCount = CountSpeed(heroBarMax2);
				if (heroBarCount2 + barCount > heroBarMax2) {
					barCount = heroBarMax2 - heroBarCount2;
				}
				heroBarCount2 += barCount;
				heroExp2 += barCount;
				
				if (heroExp2 >= heroExpMax2) {
					heroExp2 -= heroExpMax2;
					heroLv2++;
					heroExpMax2 = CharacterData.GetNextExp(heroLv2, heroDatas[2].grade);

					SetNumber(sprHero2LvNum10, lvNumSpriteName, heroLv2 / 10);
					SetNumber(sprHero2LvNum1, lvNumSpriteName, heroLv2 % 10);
					sprHero2Marker.gameObject.SetActive(true);
					sprHero2Marker.GetComponent<UISprite>().spriteName = levelupPrefixName + "0";
					sprHero2Marker.GetComponent<UISpriteAnimation>().namePrefix = levelupPrefixName;

					btlCtrl.PlaySound(BattleSound.EFT_068_LEVELUP);
				}
				
				progHero2Exp.sliderValue = (float)heroExp2 / (float)heroExpMax2;
			} else {
				heroBarCount2 = 0;
				heroBarMax2 = 0;
			}

			// Moves on only when every slot has added its full share.
			if (heroBarCount0 >= heroBarMax0 && heroBarCount1 >= heroBarMax1 && heroBarCount2 >= heroBarMax2) {
				scequence = 18;
				memoTime = Time.time;
				duration = delay;
			}
		} else if (scequence == 18) {
			// Step 18 recomputes user exp from the final totalHeroExp, replacing the 0 set in step
			// 0.
			if (Time.time > memoTime + duration) {
				scequence = 19;
				
				if (UserData.Instance.tutorialCompleted) {
					userGetExp = totalHeroExp * 1 / 100;
					if (userGetExp == 0 && totalHeroExp > 0) {
						userGetExp = 1;
					}
				} else {
					userGetExp = 0;
				}
			}
		} else if (scequence == 19) {
			// Step 19 uses the counter only to pace the step; the label shows the final value
			// right away.
			userGetExpCount += CountSpeed(userGetExp);
			if (userGetExpCount > userGetExp) {
				userGetExpCount = userGetExp;
			}
			lbUserGetExp.text = ReturnCommaNum(userGetExp);

			if (userGetExpCount >= userGetExp) {
				scequence = 20;
				memoTime = Time.time;
				duration = delay;

				// userExpBarMax is the amount step 21 adds to the user exp bar.
				userExpBarMax = userGetExp;
			}
		} else if (scequence == 20) {
			if (Time.time > memoTime + duration) {
				scequence = 21;
				if (userExpBarMax > 0) {
					btlCtrl.PlaySound(BattleSound.GAUGEUP);
				}
			}
		} else if (scequence == 21) {
			// Step 21 adds a tenth of the user exp gain per frame. When userExp reaches
			// userExpMax, the extra carries over and the new maximum comes from this class's
			// UserGetExpMax for the next level. Only one rollover is handled.
			int barCount = CountSpeed(userExpBarMax);
			if (userExpBarCount + barCount > userExpBarMax) {
				barCount = userExpBarMax - userExpBarCount;
			}

			userExpBarCount += barCount;
			userExp += barCount;

			if (userExp >= userExpMax) {
				userExp -= userExpMax;
				userExpMax = (int)UserGetExpMax(UserData.Instance.getUserLevel() + 1);
			}
			
			lbUserExp.text = userExp + "";
			progUserExp.sliderValue = (float)userExp / (float)userExpMax;

			if (userExpBarCount >= userExpBarMax) {
				scequence = 22;
				memoTime = Time.time;
				duration = delay;
			}
		} else if (scequence == 22) {

			// Step 22 computes goldBonus after the pause. Stage wins add a level-gap part, where
			// gap is the enemy average level minus the player's own: a gap of 4 adds 3 plus 3% of
			// heroExp. Dungeon battles and losses use only the rank part.
			if (Time.time > memoTime + duration) {
				if (!BattleControl.isDundeon && isWin) {
					int heroLvTotal = 0;
					int heroCount = 0;
					int avLevel = 0;
					for (int i = 0; i < heroDatas.Length; i++) {
						if (heroDatas[i] != null) {
							heroLvTotal += heroDatas[i].level;
							heroCount++;
						}
					}
					// Integer average over the non-null heroes: levels 12, 15 and 20 give 47 / 3 =
					// 15.
					avLevel = heroLvTotal / heroCount;

					int gap = btlCtrl.ReturnEnemyHeroAvorageLevel() - avLevel;
					int gapGoldBonus = ReturnLevelGapBonusGold(gap) + (int)((float)heroExp * ReturnLevelGapBonusRate(gap));

					if (UserData.Instance.rateAttackGold != 0) {
						// The rank part is ReturnRankBonusGold plus goldGet times the rank rate:
						// priceGold 200, rank 5 and goldGet 300 give 80 + 24 = 104. A nonzero
						// rateAttackGold multiplies the whole sum, gap part included.
						int attackGold = ReturnRankBonusGold(rankAccount) + (int)((float)goldGet * ReturnRankBonusRate(rankAccount)) + gapGoldBonus;
						goldBonus = (int)(attackGold * UserData.Instance.rateAttackGold);
					} else {
						goldBonus = ReturnRankBonusGold(rankAccount) + (int)((float)goldGet * ReturnRankBonusRate(rankAccount)) + gapGoldBonus;
					}
				} else {
					// Same rank part without the gap, scaled by rateDungeonGold when that rate is
					// nonzero.
					if (UserData.Instance.rateDungeonGold != 0) {
						int dungeonGold = ReturnRankBonusGold(rankAccount) + (int)((float)goldGet * ReturnRankBonusRate(rankAccount));
						goldBonus = (int)(dungeonGold * UserData.Instance.rateDungeonGold);
					} else {
						goldBonus = ReturnRankBonusGold(rankAccount) + (int)((float)goldGet * ReturnRankBonusRate(rankAccount));
					}
				}
				
				scequence = 23;
			}
		} else if (scequence == 23) {
			// Step 23: a loss shows 0 + 0 and sets totalGold to 0 at once, while a win counts both
			// parts up. The label shows the bonus first, then the battle gold.
			if (!isWin) {
				goldGetCount = 0;
				goldBonusCount = 0;
				totalGold = 0;
				lbTotalGold.text = "0 + 0";
				userGoldCount = userGold;

				scequence = 24;
				memoTime = Time.time;
				duration = delay;
			} else {
				goldGetCount += CountSpeed(goldGet);
				if (goldGetCount > goldGet) {
					goldGetCount = goldGet;	
				}

				goldBonusCount += CountSpeed(goldBonus);
				if (goldBonusCount > goldBonus) {
					goldBonusCount = goldBonus;	
				}
				
				lbTotalGold.text = ReturnCommaNum(goldBonusCount) + " + " + ReturnCommaNum(goldGetCount);
				
				if (goldGetCount >= goldGet &&  goldBonusCount >= goldBonus) {
					// totalGold is set only here or in the skip path, and CloseAccount reports
					// this value.
					totalGold = goldGet + goldBonus;
					userGoldCount = userGold;

					scequence = 24;
					memoTime = Time.time;
					duration = delay;
				}
			}
		} else if (scequence == 24) {
			// Step 24 raises the shown balance toward userGold + totalGold. The counter is clamped
			// to totalGold, so the label never shows more than that sum.
			userGoldCount += CountSpeed(totalGold);
			if (userGoldCount > totalGold) {
				userGoldCount = totalGold;	
			}
			lbUserGold.text = ReturnCommaNum(userGold + userGoldCount);

			if (userGoldCount >= totalGold) {
				scequence = 25;
				memoTime = Time.time;
				// This 1.2 s timer is still running when step 26 begins, because AccountClicked
				// moves from 25 to 26 without resetting it. The first arrow bounce therefore waits
				// on it.
				duration = 1.2f;
			}
		} else if (scequence == 25) {

		} else if (scequence == 26) {
			// Step 26 moves the arrows up by 1/240 world unit every 0.1 s, cycling through offsets
			// 0 to 3. The arrows are switched on only inside this timed block.
			if (Time.time > memoTime + duration) {
				itemArrow0.SetActive(true);
				itemArrow1.SetActive(true);
				itemArrow2.SetActive(true);
				itemArrow3.SetActive(true);
				
				arowAni += 1f;
				if (arowAni >= 4f) {
					arowAni = 0f;
				}

				// Once a slot is picked, the offset goes back to 0, so the arrows return to their
				// base height before they are hidden.
				if (itemIndex != -1) {
					arowAni = 0f;
				}
				
				Vector3 pos = itemArrow0.transform.position;
				pos.y = arrow0Y + arowAni / 240f;
				itemArrow0.transform.position = pos;

				pos = itemArrow1.transform.position;
				pos.y = arrow1Y + arowAni / 240f;
				itemArrow1.transform.position = pos;

				pos = itemArrow2.transform.position;
				pos.y = arrow2Y + arowAni / 240f;
				itemArrow2.transform.position = pos;
				
				pos = itemArrow3.transform.position;
				pos.y = arrow3Y + arowAni / 240f;
				itemArrow3.transform.position = pos;

				memoTime = Time.time;
				duration = 0.1f;
			}
			
			// A pick made through an ItemButtonNClicked method ends this step in the same frame.
			if (itemIndex != -1) {
				itemArrow0.SetActive(false);
				itemArrow1.SetActive(false);
				itemArrow2.SetActive(false);
				itemArrow3.SetActive(false);
				scequence = 27;
			}
		} else if (scequence == 27) {
			// Step 27: only the picked slot shows a focus frame.
			if (itemIndex == 0) {
				itemFocus0.SetActive(true);
			} else if (itemIndex == 1) {
				itemFocus1.SetActive(true);
			} else if (itemIndex == 2) {
				itemFocus2.SetActive(true);
			} else if (itemIndex == 3) {
				itemFocus3.SetActive(true);
			}
			
			// Every button gets a UISpriteAnimation that cycles frames starting with the given
			// prefix at 10 frames per second. The step lasts one frame, so each button gets one
			// added animation.
			itemButton0.AddComponent<UISpriteAnimation>();
			itemButton0.GetComponent<UISpriteAnimation>().namePrefix = "ui_shop_item_slot_icon_random0";
			itemButton0.GetComponent<UISpriteAnimation>().framesPerSecond = 10;
			
			itemButton1.AddComponent<UISpriteAnimation>();
			itemButton1.GetComponent<UISpriteAnimation>().namePrefix = "ui_shop_item_slot_icon_random0";
			itemButton1.GetComponent<UISpriteAnimation>().framesPerSecond = 10;
			
			itemButton2.AddComponent<UISpriteAnimation>();
			itemButton2.GetComponent<UISpriteAnimation>().namePrefix = "ui_shop_item_slot_icon_random0";
			itemButton2.GetComponent<UISpriteAnimation>().framesPerSecond = 10;
			
			itemButton3.AddComponent<UISpriteAnimation>();
			itemButton3.GetComponent<UISpriteAnimation>().namePrefix = "ui_shop_item_slot_icon_random0";
			itemButton3.GetComponent<UISpriteAnimation>().framesPerSecond = 10;
			
			scequence = 28;
			memoTime = Time.time;
			duration = delay;
		} else if (scequence == 28) {
			if (Time.time > memoTime + duration) {
				// Step 28 calls SetClearPriceTypes, which decides all four slots, grants only the
				// picked one and hides the buttons. The cloud animation then plays over every
				// slot.
				SetClearPriceTypes();
				
				itemCloud0.GetComponent<UISprite>().alpha = 1f;
				itemCloud0.AddComponent<UISpriteAnimation>();
				itemCloud0.GetComponent<UISpriteAnimation>().namePrefix = "ui_battle_result_item_faileff0";
				itemCloud0.GetComponent<UISpriteAnimation>().framesPerSecond = 10;
				
				itemCloud1.GetComponent<UISprite>().alpha = 1f;
				itemCloud1.AddComponent<UISpriteAnimation>();
				itemCloud1.GetComponent<UISpriteAnimation>().namePrefix = "ui_battle_result_item_faileff0";
				itemCloud1.GetComponent<UISpriteAnimation>().framesPerSecond = 10;
				
				itemCloud2.GetComponent<UISprite>().alpha = 1f;
				itemCloud2.AddComponent<UISpriteAnimation>();
				itemCloud2.GetComponent<UISpriteAnimation>().namePrefix = "ui_battle_result_item_faileff0";
				itemCloud2.GetComponent<UISpriteAnimation>().framesPerSecond = 10;
				
				itemCloud3.GetComponent<UISprite>().alpha = 1f;
				itemCloud3.AddComponent<UISpriteAnimation>();
				itemCloud3.GetComponent<UISpriteAnimation>().namePrefix = "ui_battle_result_item_faileff0";
				itemCloud3.GetComponent<UISpriteAnimation>().framesPerSecond = 10;
				
				scequence = 29; // 아이템 나옴
				memoTime = Time.time;
				duration = delay;

				btlCtrl.PlaySound(BattleSound.EFT_042_ACT_SLOW); 
			}
		} else if (scequence == 29) {
			// Step 29 hides the clouds and fills the info panel. Item text is the name, then the
			// main stat, then the sub stat when it is not empty, each on its own line. Gold uses a
			// localized message with the amount.
			if (Time.time > memoTime + duration) {
				itemCloud0.GetComponent<UISprite>().alpha = 0f;
				itemCloud1.GetComponent<UISprite>().alpha = 0f;
				itemCloud2.GetComponent<UISprite>().alpha = 0f;
				itemCloud3.GetComponent<UISprite>().alpha = 0f;
				
				scequence = 30; // 설명창 출력
				memoTime = Time.time;
				duration = 1.2f;
				
				// Nothing is shown when no reward icon was created.
				if (itemIconGO != null) {
					if (isItemIcon) {
						lblItemInfo.Text = selectedItem.itemName + "\n";
						lblItemInfo.Text += CharacterData.ReturnStringMainStat(selectedItem) + "\n";
						string subStat = CharacterData.ReturnStringSubStat(selectedItem);
						if (subStat != string.Empty) {
							lblItemInfo.Text += subStat;
						}
					} else {
						lblItemInfo.Text = Strings.InitToken(MsgId.MsgTakeGold, new string[] { selectedGold.goldVal + "" });
					}
					lblItemInfo.MakePixelPerfect();
					panelItemInfo.SetActive(true);
				}
			}
		} else if (scequence == 30) {
			// Step 30 is a fixed pause while the info panel is read.
			if (Time.time > memoTime + duration) {
				scequence = 31;
				memoTime = Time.time;
				duration = 1.2f;
			}
		} else if (scequence == 31) {
			// Step 31: aniRate runs from 0 to 1 over 1.2 s, and the result blend sprite fades in
			// with it.
			float aniRate = (Time.time - memoTime) / duration;
			if (aniRate > 1f) {
				aniRate = 1f;	
			}
			
			float resultBlend = 0f;
			
			if (itemIconGO != null) {
				// resultBlend is negative before 0.75 and is clamped to 0. It peaks at 1 at
				// exactly 0.75 and falls back to 0 at 1: aniRate 0.9 gives (1 - 0.9) * 4 = 0.4.
				if (aniRate >= 0.5 && aniRate < 0.75) {
					resultBlend = (aniRate - 0.75f) * 4f;
				} else if (aniRate >= 0.75) {
					resultBlend = (1f - aniRate) * 4f;
				}
				
				if (resultBlend < 0f) {
					resultBlend = 0f;	
				}
				if (resultBlend > 1f) {
					resultBlend = 1f;	
				}
				
				// Until aniRate reaches 0.75, the icon moves a tenth of its remaining distance to
				// sprItemEft each frame, an ease-out. From 0.75 on it snaps onto the target.
				float iconRate = aniRate / 0.75f;
				if (iconRate < 0f) {
					iconRate = 0f;
				}
				if (iconRate > 1f) {
					iconRate = 1f;	
				}
				
				Vector3 pos = itemIconGO.transform.position;
				
				if (iconRate < 1f) {
					pos.x += (sprItemEft.transform.position.x - pos.x) / 10f;
					pos.y += (sprItemEft.transform.position.y - pos.y) / 10f;
				} else {
					pos.x = sprItemEft.transform.position.x;
					pos.y = sprItemEft.transform.position.y;
				}
				itemIconGO.transform.position = pos;
			}
			
			sprResultBlend.GetComponent<UISlicedSprite>().alpha = aniRate;
			sprItemEft.GetComponent<UISprite>().alpha = resultBlend;
			
			// After the 1.2 s there is one more pause; step 32 then calls CloseAccount once and
			// parks in step 33, which has no body.
			if (Time.time > memoTime + duration) { // end, accountClose
				scequence = 32;
				memoTime = Time.time;
				duration = delay;
			}
		} else if (scequence == 32) {
			if (Time.time > memoTime + duration) {
				CloseAccount();
				scequence = 33;
			}
		} else if (scequence == 33) {
			
		}

		// Escape acts like a tap, except while an object named MainReward exists.
		if (Input.GetKeyDown(KeyCode.Escape)) {
			if (GameObject.Find("MainReward") != null) {
				return;
			}
			AccountClicked();
		}
	}
	
	/// <summary>
	/// User exp needed at a given level. expBase is 10 for each band of five levels, and from level
	/// 2 on expPlus adds (level - 1) + level * expBase. Level 1 gives 10. Level 7 gives expBase 20
	/// and expPlus 6 + 140 = 146, for 146 + 140 = 286.
	/// </summary>
	private float UserGetExpMax(int level) {
		int expBase = (1 + (level - 1) / 5) * 10;
		int expPlus = 0;
		
		if (level > 1) {
			expPlus = (level - 1) + (level * expBase);
		}
		
		float levelMax = expPlus + (level * expBase);
		
		return levelMax;
	}

	/// <summary>
	/// Subscribes while enabled so any finger press on screen drives the result screen. OnDisable
	/// removes the handler so a disabled instance no longer gets presses.
	/// </summary>
	private void OnEnable() {
		FingerGestures.OnFingerDown += FingerGestures_OnFingerDown;
	}
	
	private void OnDisable() {
		FingerGestures.OnFingerDown -= FingerGestures_OnFingerDown;
	}
	
	/// <summary>
	/// The finger index and position are ignored; any press counts as a tap.
	/// </summary>
	private void FingerGestures_OnFingerDown(int fingerIndex, Vector2 fingerPos) {
		AccountClicked();
	}

	/// <summary>
	/// Single handler for taps and Escape. It ignores input during step 0, skips animations by
	/// writing their final values, and is the only way out of the waiting steps 14 and 25.
	/// </summary>
	private void AccountClicked() {
		if (scequence > 0) {
			// In the stats phase, a tap during the medal fade finishes the fade and shows the
			// stats panel.
			if (resultMode == 0 || resultMode == 1) {
				if (resultMode == 0) {
					medalAniRate = 1f;
					
					sprBg.alpha = medalAniRate;
					sprResult.alpha = medalAniRate;
					
					Vector3 localPosition = panelMedal.transform.position;	
					localPosition.y = (medalStartY * (1f - medalAniRate));
					panelMedal.transform.position = localPosition;
					
					SetResultMode(1);
				}

				// Before step 13, a tap fills in the stats, rank and stamp at once and jumps to
				// step 13. This skips the count-up, the stamp animation and the flash.
				if (scequence < 13) {
					timeCount = playTime;
					lbTime.text = ReturnTimeString(timeCount);
					killCount = kill;
					lbKill.text = ReturnCommaNum(killCount);
					comboCount = combo;
					lbCombo.text = ReturnCommaNum(comboCount);
					hitCount = hit;
					lbHit.text = ReturnCommaNum(hitCount);
					
					// Same score and rank rules as steps 3 and 5.
					totalScore = ReturnTimeScorePenalty(playTime) + ReturnKillScore(kill) + ReturnComboScore(combo) + ReturnHitScore(hit);
					
					if (!isWin) {
						rankAccount = 0;
					} else {
						rankAccount = ReturnRank(totalScore);
					}
					spRankGrade.spriteName = ReturnRankSpriteName(rankAccount);
					
					Vector3 scale = spRankGrade.transform.localScale;
					scale.x = rankGradeW;
					scale.y = rankGradeH;
					spRankGrade.transform.localScale = scale;
					
					Vector3 pos = spRank.transform.position;
					pos.y = rankBaseY;
					spRank.transform.position = pos;
					
					scale = spRank.transform.localScale;
					scale.x = rankW;
					scale.y = rankH;
					spRank.transform.localScale = scale;
					
					spRankGrade.alpha = 1f;
					spRank.alpha = 1f;
					
					// The effect copies are hidden, as they would be at the end of step 6.
					spRankGradeEft.gameObject.SetActive(false);
					spRankEft.gameObject.SetActive(false);
					
					scequence = 13;
				} else {
					// From step 13 on, a tap computes the hero exp bonus and opens the exp and
					// gold panel. On a stage win the bonus is the rank's flat exp, plus heroExp
					// times the rank rate, plus the level-gap part. Rank 6, heroExp 400 and a gap
					// of 4 give 30 + 40 + (3 + 12) = 85.
					if (!BattleControl.isDundeon && isWin) {
						int heroLvTotal = 0;
						int heroCount = 0;
						int avLevel = 0;
						for (int i = 0; i < heroDatas.Length; i++) {
							if (heroDatas[i] != null) {
								heroLvTotal += heroDatas[i].level;
								heroCount++;
							}
						}
						avLevel = heroLvTotal / heroCount;

						int gap = btlCtrl.ReturnEnemyHeroAvorageLevel() - avLevel;
						int gapExpBonus = ReturnLevelGapBonusExp(gap) + (int)((float)heroExp * ReturnLevelGapBonusRate(gap));

						// A nonzero rateAttackHeroExp multiplies the whole bonus, gap part
						// included.
						if (UserData.Instance.rateAttackHeroExp != 0) {
							int attackExp = ReturnRankBonusExp(rankAccount) + (int)((float)heroExp * ReturnRankBonusRate(rankAccount)) + gapExpBonus;
							heroExpBonus = (int)(attackExp * UserData.Instance.rateAttackHeroExp);
						} else {
							heroExpBonus = ReturnRankBonusExp(rankAccount) + (int)((float)heroExp * ReturnRankBonusRate(rankAccount)) + gapExpBonus;
						}
					} else {
						// Dungeon battles and losses use only the rank part, scaled by
						// rateDungeonHeroExp when that rate is nonzero.
						if (UserData.Instance.rateDungeonHeroExp != 0) {
							int dungeonExp = ReturnRankBonusExp(rankAccount) + (int)((float)heroExp * ReturnRankBonusRate(rankAccount));
							heroExpBonus = (int)(dungeonExp * UserData.Instance.rateDungeonHeroExp);
						} else {
							heroExpBonus = ReturnRankBonusExp(rankAccount) + (int)((float)heroExp * ReturnRankBonusRate(rankAccount));
						}
					}
					
					SetResultMode(2);
					scequence = 15;
					
					// Shows the stored user exp until step 21 starts adding to it.
					lbUserExp.text = (int)UserData.Instance.userExp + "";
				}
				
				// The button sound plays for every tap handled in modes 0 and 1; the mode 2 branch
				// plays it too.
				btlCtrl.PlaySound(BattleSound.EFT_016_BUTTON);
			} else if (resultMode == 2) {
				// A tap during step 15 does nothing. Mode 2 is only entered at step 15, so Update
				// always sets totalHeroExp and the per-hero shares before any skip.
				if (scequence == 15) {
					
				} else if (scequence < 25) {
					// Between steps 16 and 24, a tap jumps every exp and gold value to its final
					// state with the same formulas as the Update steps, then waits in step 25.
					heroExpCount = heroExp;
					heroExpBonusCount = heroExpBonus;
					lbTotalExp.text = ReturnCommaNum(heroExp) + " + " + ReturnCommaNum(heroExpBonus);
					
					if (isWin) {
						totalHeroExp = heroExp + heroExpBonus;
					} else {
						totalHeroExp = (heroExp + heroExpBonus) / 2;
						if (heroExp + heroExpBonus > 0 && totalHeroExp < 1) {
							totalHeroExp = 1;
						}
					}
					
					if (UserData.Instance.tutorialCompleted) {
						userGetExp = totalHeroExp * 1 / 100;
						if (userGetExp == 0 && totalHeroExp > 0) {
							userGetExp = 1;
						}
					} else {
						userGetExp = 0;
					}
					
					if (heroDatas[0] != null) {
						// Adds only the part of the share that step 17 has not yet added, so a
						// partly filled bar is not counted twice.
						heroExp0 += heroBarMax0 - heroBarCount0;
						heroBarCount0 = heroBarMax0;
						
						bool isLevelUp = false;
						bool isExpAniEnd = true;
						// Unlike step 17, this loop applies as many level-ups as the remaining exp
						// covers, then updates the level digits and the marker once.
						while (isExpAniEnd) {
							if (heroExp0 >= heroExpMax0) {
								heroExp0 -= heroExpMax0;
								heroLv0++;
								heroExpMax0 = CharacterData.GetNextExp(heroLv0, heroDatas[0].grade);
								isLevelUp = true;
							} else {
								isExpAniEnd = false;
							}
						}
						
						if (isLevelUp) {
							SetNumber(sprHero0LvNum10, lvNumSpriteName, heroLv0 / 10);
							SetNumber(sprHero0LvNum1, lvNumSpriteName, heroLv0 % 10);
							sprHero0Marker.gameObject.SetActive(true);
							sprHero0Marker.GetComponent<UISprite>().spriteName = levelupPrefixName + "0";
							sprHero0Marker.GetComponent<UISpriteAnimation>().namePrefix = levelupPrefixName;

							btlCtrl.PlaySound(BattleSound.EFT_068_LEVELUP);
						}
						
						progHero0Exp.sliderValue = (float)heroExp0 / (float)heroExpMax0;
					} else {
						heroBarCount0 = 0;
						heroBarMax0 = 0;
					}
					
					if (heroDatas[1] != null) {
						heroExp1 += heroBarMax1 - heroBarCount1;
						heroBarCount1 = heroBarMax1;
						
						bool isLevelUp = false;
						bool isExpAniEnd = true;
						while (isExpAniEnd) {
							if (heroExp1 >= heroExpMax1) {
								heroExp1 -= heroExpMax1;
								heroLv1++;
								heroExpMax1 = CharacterData.GetNextExp(heroLv1, heroDatas[1].grade);
								isLevelUp = true;
							} else {
								isExpAniEnd = false;
							}
						}
						
						if (isLevelUp) {
							SetNumber(sprHero1LvNum10, lvNumSpriteName, heroLv1 / 10);
							SetNumber(sprHero1LvNum1, lvNumSpriteName, heroLv1 % 10);
							sprHero1Marker.gameObject.SetActive(true);
							sprHero1Marker.GetComponent<UISprite>().spriteName = levelupPrefixName + "0";
							sprHero1Marker.GetComponent<UISpriteAnimation>().namePrefix = levelupPrefixName;

							btlCtrl.PlaySound(BattleSound.EFT_068_LEVELUP);
						}
						
						progHero1Exp.sliderValue = (float)heroExp1 / (float)heroExpMax1;
					} else {
						heroBarCount1 = 0;
						heroBarMax1 = 0;
					}

					if (heroDatas[2] != null) {
						heroExp2 += heroBarMax2 - heroBarCount2;
						heroBarCount2 = heroBarMax2;
						
						bool isLevelUp = false;
						bool isExpAniEnd = true;
						while (isExpAniEnd) {
							if (heroExp2 >= heroExpMax2) {
								heroExp2 -= heroExpMax2;
								heroLv2++;
								heroExpMax2 = CharacterData.GetNextExp(heroLv2, heroDatas[2].grade);
								isLevelUp = true;
							} else {
								isExpAniEnd = false;
							}
						}
						
						if (isLevelUp) {
							SetNumber(sprHero2LvNum10, lvNumSpriteName, heroLv2 / 10);
							SetNumber(sprHero2LvNum1, lvNumSpriteName, heroLv2 % 10);
							sprHero2Marker.gameObject.SetActive(true);
							sprHero2Marker.GetComponent<UISprite>().spriteName = levelupPrefixName + "0";
							sprHero2Marker.GetComponent<UISpriteAnimation>().namePrefix = levelupPrefixName;

							btlCtrl.PlaySound(BattleSound.EFT_068_LEVELUP);
						}
						
						progHero2Exp.sliderValue = (float)heroExp2 / (float)heroExpMax2;
					} else {
						heroBarCount2 = 0;
						heroBarMax2 = 0;
					}
					
					// Adds the pending userExpBarMax to the stored user exp and handles one
					// rollover with this class's UserGetExpMax.
					userGetExpCount = userGetExp;
					lbUserGetExp.text = ReturnCommaNum(userGetExp);
					userExpBarCount = userExpBarMax;
					userExp = (int)UserData.Instance.userExp + userExpBarMax;
					if (userExp >= userExpMax) {
						userExp -= userExpMax;
						userExpMax = (int)UserGetExpMax(UserData.Instance.getUserLevel() + 1);
					}
					lbUserExp.text = userExp + "";
					progUserExp.sliderValue = (float)userExp / (float)userExpMax;
					
					// Recomputes goldBonus with the same rules as step 22.
					if (!BattleControl.isDundeon && isWin) {
						int heroLvTotal = 0;
						int heroCount = 0;
						int avLevel = 0;
						for (int i = 0; i < heroDatas.Length; i++) {
							if (heroDatas[i] != null) {
								heroLvTotal += heroDatas[i].level;
								heroCount++;
							}
						}
						avLevel = heroLvTotal / heroCount;

						int gap = btlCtrl.ReturnEnemyHeroAvorageLevel() - avLevel;
						int gapGoldBonus = ReturnLevelGapBonusGold(gap) + (int)((float)heroExp * ReturnLevelGapBonusRate(gap));

						if (UserData.Instance.rateAttackGold != 0) {
							int attackGold = ReturnRankBonusGold(rankAccount) + (int)((float)goldGet * ReturnRankBonusRate(rankAccount)) + gapGoldBonus;
							goldBonus = (int)(attackGold * UserData.Instance.rateAttackGold);
						} else {
							goldBonus = ReturnRankBonusGold(rankAccount) + (int)((float)goldGet * ReturnRankBonusRate(rankAccount)) + gapGoldBonus;
						}
					} else {
						if (UserData.Instance.rateDungeonGold != 0) {
							int dungeonGold = ReturnRankBonusGold(rankAccount) + (int)((float)goldGet * ReturnRankBonusRate(rankAccount));
							goldBonus = (int)(dungeonGold * UserData.Instance.rateDungeonGold);
						} else {
							goldBonus = ReturnRankBonusGold(rankAccount) + (int)((float)goldGet * ReturnRankBonusRate(rankAccount));
						}
					}
					
					// A loss gets no gold; a win gets both parts in full.
					if (!isWin) {
						goldGetCount = 0;
						goldBonusCount = 0;
						totalGold = 0;
						userGoldCount = userGold;
						lbTotalGold.text = "0 + 0";
					} else {
						goldGetCount = goldGet;
						goldBonusCount = goldBonus;
						
						lbTotalGold.text = ReturnCommaNum(goldBonusCount) + " + " + ReturnCommaNum(goldGetCount);
						
						if (goldGetCount >= goldGet &&  goldBonusCount >= goldBonus) {
							totalGold = goldGet + goldBonus;
							userGoldCount = userGold;
						}
					}
					
					// The shown balance jumps straight to userGold + totalGold.
					userGoldCount = totalGold;
					lbUserGold.text = ReturnCommaNum(userGold + userGoldCount);

					// Leaves the same state and timer that step 24 leaves behind.
					scequence = 25;
					memoTime = Time.time;
					duration = 1.2f;
				} else if (scequence == 25) {
					// At step 25, a loss closes the account at once and never shows the reward
					// panel, while a win opens that panel. Both continue at step 26.
					if (!isWin) {
						CloseAccount();
					} else {
						SetResultMode(3);
					}
					scequence = 26;
				}
				
				btlCtrl.PlaySound(BattleSound.EFT_016_BUTTON);
			} else if (resultMode == 3) {
			}
		}
	}
	
	/// <summary>
	/// Applies the battle results. It is called from step 32, or from a tap at step 25 after a
	/// loss. The order is: potion use, win count, hero and soldier exp, dungeon progress and reset
	/// timers, achievements, quest actions, shop refresh, user exp with the network reports, and
	/// finally the lose-guide flag.
	/// </summary>
	private void CloseAccount() {
		Debug.Log("CloseAccount");
		
		// Subtracts the potions used during the battle from the stored potion count.
		UserData.Instance.setUserPotion(UserData.Instance.getUserPotion() - btlCtrl.potionUse);
		
		// Only stage wins raise the global win counter.
		if (!BattleControl.isDundeon && isWin) {
			AppGlobals.USER_WIN++;
		}
		
		if (isWin) {
			// Same per-hero share as shown in step 15: 100 exp over 3 heroes saves 33 each, and a
			// total under 3 gives each hero 1.
			int setHeroExp = totalHeroExp / heroEA;
			if (totalHeroExp < 3) {
				setHeroExp = 1;
			}
			for (int i = 0; i < heroDatas.Length; i++) {
				if (heroDatas[i] != null) {
					CharacterData.CharacterChangeExp(heroDatas[i], setHeroExp, true);
				}
			}
			
			// Soldiers in a battle position get a ninth of totalHeroExp, at least 1 when the total
			// is under 9: 100 gives 11.
			setHeroExp = totalHeroExp / 3 / 3;
			if (totalHeroExp < 9) {
				setHeroExp = 1;
			}
			for (int i = 0; i < UserData.Instance.mySoldiers.Count; i++) {
				if (UserData.Instance.mySoldiers[i].usedType != CodeDefine.BTLPOS_NONE) {
					CharacterData.CharacterChangeExp(UserData.Instance.mySoldiers[i], setHeroExp, false);
				}
			}
			
			// stage is 1-based, so the per-stage arrays are indexed with stage - 1.
			int stage = BattleControl.GetStage();
			if (BattleControl.isDundeon) {
				UserData.Instance.isNewDungionView = false;
				
				if (BattleControl.GetChapter() == 1) {
					// Clearing at or above the open difficulty opens the next one, capped at 3.
					// With open 1, a clear on difficulty 1 makes it 2; replaying an easier
					// difficulty changes nothing.
					if (BattleControl.GetDifficult() >= UserData.Instance.openDifficultDungeonChapter1[stage - 1]) {
						UserData.Instance.openDifficultDungeonChapter1[stage - 1]++;
						if (UserData.Instance.openDifficultDungeonChapter1[stage - 1] > 3) {
							UserData.Instance.openDifficultDungeonChapter1[stage - 1] = 3;
						}
					}
					// The cleared-stage count rises by one only when this stage is past it, capped
					// at 10. Chapters 2 to 4 also send an achievement when the count reaches 10.
					if (BattleControl.GetStage() > UserData.Instance.clearDungeonChapter1) {
						UserData.Instance.clearDungeonChapter1++;
						if (UserData.Instance.clearDungeonChapter1 > 10) {
							UserData.Instance.clearDungeonChapter1 = 10;
						}
					}
				} else if (BattleControl.GetChapter() == 2) {
					if (BattleControl.GetDifficult() >= UserData.Instance.openDifficultDungeonChapter2[stage - 1]) {
						UserData.Instance.openDifficultDungeonChapter2[stage - 1]++;
						if (UserData.Instance.openDifficultDungeonChapter2[stage - 1] > 3) {
							UserData.Instance.openDifficultDungeonChapter2[stage - 1] = 3;
						}
					}
					if (BattleControl.GetStage() > UserData.Instance.clearDungeonChapter2) {
						UserData.Instance.clearDungeonChapter2++;
						if (UserData.Instance.clearDungeonChapter2 > 10) {
							UserData.Instance.clearDungeonChapter2 = 10;
						}
						if (UserData.Instance.clearDungeonChapter2 == 10) {
							UserData.Instance.UserSendMyAchivement(50, 1);
						}
					}
				} else if (BattleControl.GetChapter() == 3) {
					if (BattleControl.GetDifficult() >= UserData.Instance.openDifficultDungeonChapter3[stage - 1]) {
						UserData.Instance.openDifficultDungeonChapter3[stage - 1]++;
						if (UserData.Instance.openDifficultDungeonChapter3[stage - 1] > 3) {
							UserData.Instance.openDifficultDungeonChapter3[stage - 1] = 3;
						}
					}
					if (BattleControl.GetStage() > UserData.Instance.clearDungeonChapter3) {
						UserData.Instance.clearDungeonChapter3++;
						if (UserData.Instance.clearDungeonChapter3 > 10) {
							UserData.Instance.clearDungeonChapter3 = 10;
						}
						if (UserData.Instance.clearDungeonChapter3 == 10) {
							UserData.Instance.UserSendMyAchivement(51, 1);
						}
					}
				} else if (BattleControl.GetChapter() == 4) {
					if (BattleControl.GetDifficult() >= UserData.Instance.openDifficultDungeonChapter4[stage - 1]) {
						UserData.Instance.openDifficultDungeonChapter4[stage - 1]++;
						if (UserData.Instance.openDifficultDungeonChapter4[stage - 1] > 3) {
							UserData.Instance.openDifficultDungeonChapter4[stage - 1] = 3;
						}
					}
					if (BattleControl.GetStage() > UserData.Instance.clearDungeonChapter4) {
						UserData.Instance.clearDungeonChapter4++;
						if (UserData.Instance.clearDungeonChapter4 > 10) {
							UserData.Instance.clearDungeonChapter4 = 10;
						}
						if (UserData.Instance.clearDungeonChapter4 == 10) {
							UserData.Instance.UserSendMyAchivement(52, 1);
						}
					}
				}
			}
		} else {
			// On a loss totalHeroExp is already halved: the same per-hero share as on screen, at least 1.
			int setHeroExp = totalHeroExp / heroEA;
			if (totalHeroExp < 3) {
				setHeroExp = 1;
			}
			for (int i = 0; i < heroDatas.Length; i++) {
				if (heroDatas[i] != null) {
					CharacterData.CharacterChangeExp(heroDatas[i], setHeroExp, true);
				}
			}
			
			// Soldier exp after a loss uses the same ninth-share rule as after a win.
			setHeroExp = totalHeroExp / 3 / 3;
			if (totalHeroExp < 9) {
				setHeroExp = 1;
			}
			for (int i = 0; i < UserData.Instance.mySoldiers.Count; i++) {
				if (UserData.Instance.mySoldiers[i].usedType != CodeDefine.BTLPOS_NONE) {
					CharacterData.CharacterChangeExp(UserData.Instance.mySoldiers[i], setHeroExp, false);
				}
			}
		}
		
		// Dungeon wins start the stage's reset timer. The row is (chapter - 1) * 40 + (stage - 1)
		// * 4 + difficulty, so chapter 2, stage 3, difficulty 1 reads row 49. The stored time is
		// now plus resetTime seconds.
		if (BattleControl.isDundeon && isWin) {
			int stage = BattleControl.GetStage() - 1;
			int myIndex = ((BattleControl.GetChapter() - 1) * 40) + (stage * 4) + BattleControl.GetDifficult();
			int resetTime = Xmls.Instance.dungeonInfo[myIndex].resetTime;
			
			if (BattleControl.GetChapter() == 1) {
				UserData.Instance.resetTimeDungeonChapter1[stage] = UserData.Instance.NowTime().AddSeconds(resetTime);
			} else if (BattleControl.GetChapter() == 2) {
				UserData.Instance.resetTimeDungeonChapter2[stage] = UserData.Instance.NowTime().AddSeconds(resetTime);
			} else if (BattleControl.GetChapter() == 3) {
				UserData.Instance.resetTimeDungeonChapter3[stage] = UserData.Instance.NowTime().AddSeconds(resetTime);
			} else if (BattleControl.GetChapter() == 4) {
				UserData.Instance.resetTimeDungeonChapter4[stage] = UserData.Instance.NowTime().AddSeconds(resetTime);
			}
		}
		
		// achivement after battle update ---------------------------------------------------
		
		if (btlCtrl.tagCount >= 2) { // 태그 2회 이상
			// Achievement progress is sent with fixed ids and a count of 1. Dungeon and stage
			// battles send different id groups, and stage battles add a win group or a loss group.
			UserData.Instance.UserSendMyAchivement(8, 1);
		}
		
		if (hit == 0) { // 노히트
			UserData.Instance.UserSendMyAchivement(9, 1);
		}
		
		if (!btlCtrl.isUsedSkill) { // 스킬 미사용
			UserData.Instance.UserSendMyAchivement(10, 1);
		}
		
		if (BattleControl.isDundeon) { // 던전플래이
			UserData.Instance.UserSendMyAchivement(33, 1);
			UserData.Instance.UserSendMyAchivement(34, 1);
			UserData.Instance.UserSendMyAchivement(35, 1);
			UserData.Instance.UserSendMyAchivement(36, 1);
		} else { // 스테이지 플레이
			UserData.Instance.UserSendMyAchivement(19, 1);
			UserData.Instance.UserSendMyAchivement(20, 1);
			UserData.Instance.UserSendMyAchivement(21, 1);
			UserData.Instance.UserSendMyAchivement(22, 1);
			
			if (isWin) { // 스테이지 승리
				UserData.Instance.UserSendMyAchivement(23, 1);
				UserData.Instance.UserSendMyAchivement(24, 1);
				UserData.Instance.UserSendMyAchivement(25, 1);
				UserData.Instance.UserSendMyAchivement(26, 1);
				UserData.Instance.UserSendMyAchivement(27, 1);
			} else { // 스테이지 패배
				UserData.Instance.UserSendMyAchivement(28, 1);
				UserData.Instance.UserSendMyAchivement(29, 1);
				UserData.Instance.UserSendMyAchivement(30, 1);
				UserData.Instance.UserSendMyAchivement(31, 1);
				UserData.Instance.UserSendMyAchivement(32, 1);
			}
		}
		
		// Checked per hero, so each hero at level 10 or above sends id 41 on its own, and a
		// level-35 hero sends 41, 42 and 43.
		for (int i = 0; i < UserData.Instance.myHeroes.Count; i++) { // 캐릭터 유닛 레벨달성
			if (UserData.Instance.myHeroes[i].level >= 10) {
				UserData.Instance.UserSendMyAchivement(41, 1);
			}
			if (UserData.Instance.myHeroes[i].level >= 20) {
				UserData.Instance.UserSendMyAchivement(42, 1);
			}
			if (UserData.Instance.myHeroes[i].level >= 30) {
				UserData.Instance.UserSendMyAchivement(43, 1);
			}
			if (UserData.Instance.myHeroes[i].level >= 40) {
				UserData.Instance.UserSendMyAchivement(44, 1);
			}
			if (UserData.Instance.myHeroes[i].level >= 50) {
				UserData.Instance.UserSendMyAchivement(45, 1);
			}
		}

		// quest complete ------------------------------------------
		if (btlCtrl.tagCount >= 2) { // 태그 2회 이상
			QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Action_Tag);
		}
		
		// Hit and combo quest thresholds stack: 9 hits sends every hit quest from 30 down to 10
		// but not 8, and a combo of 11 sends the combo quests for 4, 6, 8 and 10.
		if ( hit <= 30 ) { // 히트수 30
			QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Hit_Count_30);
		}
		
		if ( hit <= 25 ) { // 히트수 25
			QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Hit_Count_25);
		}
		
		if ( hit <= 20 ) { // 히트수 20
			QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Hit_Count_20);
		}
		
		if ( hit <= 18 ) { // 히트수 18
			QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Hit_Count_18);
		}
		
		if ( hit <= 16 ) { // 히트수 16
			QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Hit_Count_16);
		}
		
		if ( hit <= 14 ) { // 히트수 14
			QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Hit_Count_14);
		}
		
		if ( hit <= 12 ) { // 히트수 12
			QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Hit_Count_12);
		}
		
		if ( hit <= 10 ) { // 히트수 10
			QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Hit_Count_10);
		}
		
		if ( hit <= 8 ) { // 히트수 8
			QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Hit_Count_8);
		}
		
		if ( combo >= 4 ) { // 연계4
			QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Action_Combo_4);
		}
		
		if ( combo >= 6 ) { // 연계6
			QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Action_Combo_6);
		}
		
		if ( combo >= 8 ) { // 연계8
			QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Action_Combo_8);
		}
		
		if ( combo >= 10 ) { // 연계10
			QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Action_Combo_10);
		}
		
		if ( combo >= 12 ) { // 연계12
			QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Action_Combo_12);
		}
		
		if ( combo >= 14 ) { // 연계14
			QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Action_Combo_14);
		}
		
		if ( combo >= 16 ) { // 연계16
			QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Action_Combo_16);
		}
		
		if ( combo >= 18 ) { // 연계18
			QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Action_Combo_18);
		}
		
		// A rankAccount of 4 or more counts for B, 5 for A and 6 for S. A loss has rank 0 and
		// sends none of these.
		if ( rankAccount >= 4 ) { // 등급 B
			QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Clear_Rank_B);
		}
		
		if ( rankAccount >= 5 ) { // 등급 A
			QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Clear_Rank_A);
		}
		
		if ( rankAccount >= 6 ) { // 등급 S
			QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Clear_Rank_S);
		}
		
		// Skill quests are checked only when a skill was used; the attack skill quest needs 4 or
		// more uses.
		if ( btlCtrl.isUsedSkill ) {
			if ( btlCtrl.usedATSkillCount >= 4 ) {
				QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Use_Attack_SKill);
			}
			
			if ( btlCtrl.isUsedASSkill ) {
				QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Use_Sub_SKill);
			}
			
			if ( btlCtrl.isUsedSPSkill ) {
				QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Use_Special_SKill);
			}
		}
		
		// Dungeon clear quests by chapter and stage; only difficulty 0 and 1 have clear quests.
		// Time-attack thresholds compare playTime in hundredths of a second, so 24000 means 240 s.
		if ( isWin && BattleControl.isDundeon ) {
			int chapter = BattleControl.GetChapter();
			int stage = BattleControl.GetStage();
			int difficult = BattleControl.GetDifficult();
			
			if ( chapter == 1 ) {
				switch ( stage ) {
				case 1:
					if ( difficult == 0 ) { // Easy Clear!
						QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Stage_11_Easy_Clear);
					} else if ( difficult == 1 ) { // Normal Clear!
						QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Stage_11_Normal_Clear);
					}
					
					if (playTime <= 30000) { // TIME ATTACK! 5min Clear!
						QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_TimeAttack_11_5Min);
					}
					
					break;
				case 2:
					if ( difficult == 0 ) { // Easy Clear!
						QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Stage_12_Easy_Clear);
					} else if ( difficult == 1 ) { // Normal Clear!
						QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Stage_12_Normal_Clear);
					}
					if (playTime <= 27000) { // TIME ATTACK! 4min30sec Clear!
						QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_TimeAttack_12_4Min30Sec);
					}
					break;
				case 3:
					if ( difficult == 0 ) { // Easy Clear!
						QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Stage_13_Easy_Clear);
					} else if ( difficult == 1 ) { // Normal Clear!
						QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Stage_13_Normal_Clear);
					}
					break;
				case 4:
					if ( difficult == 0 ) { // Easy Clear!
						QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Stage_14_Easy_Clear);
					} else if ( difficult == 1 ) { // Normal Clear!
						QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Stage_14_Normal_Clear);
					}
					if (playTime <= 24000) { // TIME ATTACK! 4min Clear!
						QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_TimeAttack_14_4Min);
					}
					break;
				case 5:
					if ( difficult == 0 ) { // Easy Clear!
						QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Stage_15_Easy_Clear);
					} else if ( difficult == 1 ) { // Normal Clear!
						QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Stage_15_Normal_Clear);
					}
					break;
				case 6:
					if ( difficult == 0 ) { // Easy Clear!
						QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Stage_16_Easy_Clear);
					} else if ( difficult == 1 ) { // Normal Clear!
						QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Stage_16_Normal_Clear);
					}
					break;
				case 7:
					if ( difficult == 0 ) { // Easy Clear!
						QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Stage_17_Easy_Clear);
					} else if ( difficult == 1 ) { // Normal Clear!
						QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Stage_17_Normal_Clear);
					}
					break;
				case 8:
					if ( difficult == 0 ) { // Easy Clear!
						QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Stage_18_Easy_Clear);
					} else if ( difficult == 1 ) { // Normal Clear!
						QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Stage_18_Normal_Clear);
					}
					break;
				case 9:
					if ( difficult == 0 ) { // Easy Clear!
						QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Stage_19_Easy_Clear);
					} else if ( difficult == 1 ) { // Normal Clear!
						QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Stage_19_Normal_Clear);
					}
					if (playTime <= 30000) { // TIME ATTACK! 5min Clear!
						QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_TimeAttack_19_5Min);
					}
					break;
				case 10:
					if ( difficult == 0 ) { // Easy Clear!
						QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Stage_110_Easy_Clear);
					} else if ( difficult == 1 ) { // Normal Clear!
						QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Stage_110_Normal_Clear);
					}
					break;
				}
			} else if ( chapter == 2 ) {
				switch ( stage ) {
				case 1:
					if ( difficult == 0 ) { // Easy Clear!
						QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Stage_21_Easy_Clear);
					} else if ( difficult == 1 ) { // Normal Clear!
						QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Stage_21_Normal_Clear);
					}
					break;
				case 2:
					if ( difficult == 0 ) { // Easy Clear!
						QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Stage_22_Easy_Clear);
					} else if ( difficult == 1 ) { // Normal Clear!
						QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Stage_22_Normal_Clear);
					}
					break;
				case 3:
					if ( difficult == 0 ) { // Easy Clear!
						QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Stage_23_Easy_Clear);
					} else if ( difficult == 1 ) { // Normal Clear!
						QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Stage_23_Normal_Clear);
					}
					if (playTime <= 30000) { // TIME ATTACK! 5min Clear!
						QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_TimeAttack_23_5Min);
					}
					break;
				case 4:
					if ( difficult == 0 ) { // Easy Clear!
						QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Stage_24_Easy_Clear);
					} else if ( difficult == 1 ) { // Normal Clear!
						QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Stage_24_Normal_Clear);
					}
					break;
				case 5:
					if ( difficult == 0 ) { // Easy Clear!
						QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Stage_25_Easy_Clear);
					} else if ( difficult == 1 ) { // Normal Clear!
						QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Stage_25_Normal_Clear);
					}
					break;
				case 6:
					if ( difficult == 0 ) { // Easy Clear!
						QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Stage_26_Easy_Clear);
					} else if ( difficult == 1 ) { // Normal Clear!
						QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Stage_26_Normal_Clear);
					}
					break;
				case 7:
					if ( difficult == 0 ) { // Easy Clear!
						QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Stage_27_Easy_Clear);
					} else if ( difficult == 1 ) { // Normal Clear!
						QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Stage_27_Normal_Clear);
					}
					if (playTime <= 24000) { // TIME ATTACK! 4min Clear!
						QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_TimeAttack_27_4Min);
					}
					break;
				case 8:
					if ( difficult == 0 ) { // Easy Clear!
						QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Stage_28_Easy_Clear);
					} else if ( difficult == 1 ) { // Normal Clear!
						QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Stage_28_Normal_Clear);
					}
					break;
				case 9:
					if ( difficult == 0 ) { // Easy Clear!
						QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Stage_29_Easy_Clear);
					} else if ( difficult == 1 ) { // Normal Clear!
						QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Stage_29_Normal_Clear);
					}
					break;
				case 10:
					if ( difficult == 0 ) { // Easy Clear!
						QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Stage_210_Easy_Clear);
					} else if ( difficult == 1 ) { // Normal Clear!
						QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Stage_210_Normal_Clear);
					}
					break;
				}
			} else if ( chapter == 3 ) {
				switch ( stage ) {
				case 1:
					if ( difficult == 0 ) { // Easy Clear!
						QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Stage_31_Easy_Clear);
					} else if ( difficult == 1 ) { // Normal Clear!
						QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Stage_31_Normal_Clear);
					}
					break;
				case 2:
					if ( difficult == 0 ) { // Easy Clear!
						QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Stage_32_Easy_Clear);
					} else if ( difficult == 1 ) { // Normal Clear!
						QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Stage_32_Normal_Clear);
					}
					break;
				case 3:
					if ( difficult == 0 ) { // Easy Clear!
						QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Stage_33_Easy_Clear);
					} else if ( difficult == 1 ) { // Normal Clear!
						QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Stage_33_Normal_Clear);
					}
					if (playTime <= 24000) { // TIME ATTACK! 4min Clear!
						QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_TimeAttack_33_4Min);
					}
					break;
				case 4:
					if ( difficult == 0 ) { // Easy Clear!
						QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Stage_34_Easy_Clear);
					} else if ( difficult == 1 ) { // Normal Clear!
						QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Stage_34_Normal_Clear);
					}
					break;
				case 5:
					if ( difficult == 0 ) { // Easy Clear!
						QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Stage_35_Easy_Clear);
					} else if ( difficult == 1 ) { // Normal Clear!
						QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Stage_35_Normal_Clear);
					}
					break;
				case 6:
					if ( difficult == 0 ) { // Easy Clear!
						QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Stage_36_Easy_Clear);
					} else if ( difficult == 1 ) { // Normal Clear!
						QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Stage_36_Normal_Clear);
					}
					break;
				case 7:
					if ( difficult == 0 ) { // Easy Clear!
						QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Stage_37_Easy_Clear);
					} else if ( difficult == 1 ) { // Normal Clear!
						QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Stage_37_Normal_Clear);
					}
					break;
				case 8:
					if ( difficult == 0 ) { // Easy Clear!
						QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Stage_38_Easy_Clear);
					} else if ( difficult == 1 ) { // Normal Clear!
						QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Stage_38_Normal_Clear);
					}
					QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Stage_38_Clear);
					break;
				case 9:
					if ( difficult == 0 ) { // Easy Clear!
						QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Stage_39_Easy_Clear);
					} else if ( difficult == 1 ) { // Normal Clear!
						QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Stage_39_Normal_Clear);
					}
					if (playTime <= 21000) { // TIME ATTACK! 3min30sec Clear!
						QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_TimeAttack_39_3Min30Sec);
					}
					if (playTime <= 24000) { // TIME ATTACK! 4min Clear!
						QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_TimeAttack_39_4Min);
					}
					break;
				case 10:
					if ( difficult == 0 ) { // Easy Clear!
						QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Stage_310_Easy_Clear);
					} else if ( difficult == 1 ) { // Normal Clear!
						QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Stage_310_Normal_Clear);
					}
					if (playTime <= 24000) { // TIME ATTACK! 4min Clear!
						QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_TimeAttack_310_4Min);
					}
					break;
				}
			} else if ( chapter == 4 ) {
				switch ( stage ) {
				case 1:
					if ( difficult == 0 ) { // Easy Clear!
						QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Stage_41_Easy_Clear);
					} else if ( difficult == 1 ) { // Normal Clear!
						QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Stage_41_Normal_Clear);
					}
					break;
				case 2:
					if ( difficult == 0 ) { // Easy Clear!
						QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Stage_42_Easy_Clear);
					} else if ( difficult == 1 ) { // Normal Clear!
						QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Stage_42_Normal_Clear);
					}
					break;
				case 3:
					if ( difficult == 0 ) { // Easy Clear!
						QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Stage_43_Easy_Clear);
					} else if ( difficult == 1 ) { // Normal Clear!
						QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Stage_43_Normal_Clear);
					}
					break;
				case 4:
					if ( difficult == 0 ) { // Easy Clear!
						QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Stage_44_Easy_Clear);
					} else if ( difficult == 1 ) { // Normal Clear!
						QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Stage_44_Normal_Clear);
					}
					if (playTime <= 24000) { // TIME ATTACK! 4min Clear!
						QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_TimeAttack_44_4Min);
					}
					break;
				case 5:
					if ( difficult == 0 ) { // Easy Clear!
						QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Stage_45_Easy_Clear);
					} else if ( difficult == 1 ) { // Normal Clear!
						QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Stage_45_Normal_Clear);
					}
					break;
				case 6:
					if ( difficult == 0 ) { // Easy Clear!
						QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Stage_46_Easy_Clear);
					} else if ( difficult == 1 ) { // Normal Clear!
						QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Stage_46_Normal_Clear);
					}
					if (playTime <= 24000) { // TIME ATTACK! 4min Clear!
						QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_TimeAttack_46_4Min);
					}
					break;
				case 7:
					if ( difficult == 0 ) { // Easy Clear!
						QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Stage_47_Easy_Clear);
					} else if ( difficult == 1 ) { // Normal Clear!
						QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Stage_47_Normal_Clear);
					}
					if (playTime <= 24000) { // TIME ATTACK! 4min Clear!
						QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_TimeAttack_47_4Min);
					}
					break;
				case 8:
					if ( difficult == 0 ) { // Easy Clear!
						QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Stage_48_Easy_Clear);
					} else if ( difficult == 1 ) { // Normal Clear!
						QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Stage_48_Normal_Clear);
					}
					break;
				case 9:
					if ( difficult == 0 ) { // Easy Clear!
						QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Stage_49_Easy_Clear);
					} else if ( difficult == 1 ) { // Normal Clear!
						QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Stage_49_Normal_Clear);
					}
					break;
				case 10:
					if ( difficult == 0 ) { // Easy Clear!
						QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Stage_410_Easy_Clear);
					} else if ( difficult == 1 ) { // Normal Clear!
						QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Stage_410_Normal_Clear);
					}
					if (playTime <= 24000) { // TIME ATTACK! 4min Clear!
						QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_TimeAttack_410_4Min);
					}
					break;
				}
			}
		}
		
		// end
		
		Xmls.Instance.SetShopItems();
		// After the shop refresh, the new-item flag is cleared.
		AppGlobals.isItemNew = false;
		
		// Both branches apply the user exp gain, then pass the CheckUserExpChange results and the
		// gold before, gained and after to CMD028. They differ in the return code given to CMD028
		// and the id sent to CMD029.
		if (BattleControl.isDundeon) {
			Debug.Log("account->cmd028->cmd010 root");
			UserData.Instance.UserExpChange(userGetExp);
			int mainId = (int)(UserData.Instance.CheckUserExpChange(userGetExp, true));
			int subId = (int)(UserData.Instance.CheckUserExpChange(userGetExp, false));
			NetworkManager.CMD028( AppGlobals.HUB_USER_ID ,mainId, subId, NetworkManager.ACT_ID_ACCOUNT_REWARD, NetLog.Init(NetLogId.AccountReward), 0, "None", NetworkManager.ASSET_GOLD, NetLog.Init(NetLogId.Gold), UserData.Instance.getUserGold(), totalGold, UserData.Instance.getUserGold() + totalGold, NetworkManager.CODE_BATTLE_TO_TOWN, null, string.Empty, false );
				
			int dungeonWinLose = 0;
			if (isWin) {
				dungeonWinLose = 1;
			}
			// The dungeon id is chapter * 100 + stage, so chapter 3, stage 7 gives 307; it is sent
			// with 1 for a win and 0 for a loss.
			NetworkManager.CMD029(BattleControl.GetChapter() * 100 + BattleControl.GetStage(), dungeonWinLose, UserData.Instance.getUserLevel());
		} else {
			Debug.Log("account->cmd018->cmd010 root");
			UserData.Instance.UserExpChange(userGetExp);
			int mainId = (int)(UserData.Instance.CheckUserExpChange(userGetExp, true));
			int subId = (int)(UserData.Instance.CheckUserExpChange(userGetExp, false));
			NetworkManager.CMD028( AppGlobals.HUB_USER_ID ,mainId, subId, NetworkManager.ACT_ID_ACCOUNT_REWARD, NetLog.Init(NetLogId.AccountReward), 0, "None", NetworkManager.ASSET_GOLD, NetLog.Init(NetLogId.Gold), UserData.Instance.getUserGold(), totalGold, UserData.Instance.getUserGold() + totalGold, NetworkManager.CODE_BATTLE_MSG, null, string.Empty, false );
			
			int dungeonWinLose = 0;
			if (isWin) {
				dungeonWinLose = 1;
			}
			// Stage battles report the fixed id 999 with the same win/loss flag.
			NetworkManager.CMD029(999, dungeonWinLose, UserData.Instance.getUserLevel());
		}
		
		// Clears usedTime on every battle star shop item.
		int itemLen = Xmls.Instance.btlStarShopItem.Length;
		for (int i = 0; i < itemLen; i++) {
			Xmls.Instance.btlStarShopItem[i].usedTime = 0f;
		}
		
		// The lose guide is flagged after a loss, or after a win rated 1 or lower.
		if (!isWin) {
			UserData.Instance.isLoseGuide = true;
		} else {
			if (rankAccount <= 1) {
				UserData.Instance.isLoseGuide = true;
			}
		}
	}

	/// <summary>
	/// Builds a value list joined by ^ and sends it with CMD018 to the target user code. The list
	/// holds the user level, win count and battle count, followed by 1 on a win, or on a loss by 0
	/// and two exp values.
	/// </summary>
	public void SendBattleMsg() {
		int btlType = 5;
		string uCode = UserData.Instance.btlTargetUserCode;
		string message = "btl msg";
		string now = AppGlobals.GetTodayDate();
		
		string valueList = UserData.Instance.getUserLevel() + "^" + AppGlobals.USER_WIN + "^" + AppGlobals.USER_BATTLE;
		if (isWin) {
			valueList += "^1";
		} else {
			// Each hero, and each soldier in a battle position, is worth (level + 1) * 3.
			int myHeroExp = 0;
			int heroLvTotal = 0;
			int heroCount = 0;
			int avLevel = 0;
			for (int i = 0; i < heroDatas.Length; i++) {
				if (heroDatas[i] != null) {
					myHeroExp += ((heroDatas[i].level + 1) * 3);
					heroLvTotal += heroDatas[i].level;
					heroCount++;
				}
			}
			avLevel = heroLvTotal / heroCount;

			int myMonExp = 0;
			for (int i = 0; i < UserData.Instance.mySoldiers.Count; i++) {
				if (UserData.Instance.mySoldiers[i].usedType != CodeDefine.BTLPOS_NONE) {
					myMonExp += ((UserData.Instance.mySoldiers[i].level + 1) * 3);
				}
			}
			
			// Soldier worth is counted once per hero, then 1% of the sum is taken, at least 1. Two
			// level-9 heroes (60) and two level-4 soldiers (30) give (60 + 30 * 2) / 100 = 1.
			int getExpResult = (myHeroExp + (myMonExp * heroCount)) * 1 / 100;
			if (getExpResult < 1) {
				getExpResult = 1;
			}
			
			// Here gap is the player's own average level minus the enemy's, the reverse of the gap
			// used for the player's own bonuses.
			int gap = avLevel - btlCtrl.ReturnEnemyHeroAvorageLevel();
			int gapExpBonus = ReturnLevelGapBonusExp(gap) + (int)((float)getExpResult * ReturnLevelGapBonusRate(gap));
			
			int attackBossExp = getExpResult + gapExpBonus;
			
			// setAttackExp is a flat 5 plus the same gap bonus.
			int setAttackExp = 5 + gapExpBonus;
			
			valueList += "^0^" + attackBossExp + "^" + setAttackExp;
		}
		
		NetworkManager.CMD018( btlType, UserData.Instance.userName, AppGlobals.USER_CODE, uCode, message, valueList, now, AppGlobals.FRIEND_TABLE_ID, NetworkManager.CODE_BATTLE_MSG );
	}
	
	/// <summary>
	/// A pick is accepted only during step 26, so once step 27 starts a click cannot change the
	/// slot. Buttons 1 to 3 below follow the same rule.
	/// </summary>
	public void ItemButton0Clicked() {
		if (scequence == 26) {
			itemIndex = 0;
		}
	}
	
	public void ItemButton1Clicked() {
		if (scequence == 26) {
			itemIndex = 1;
		}
	}
	public void ItemButton2Clicked() {
		if (scequence == 26) {
			itemIndex = 2;
		}
	}
	public void ItemButton3Clicked() {
		if (scequence == 26) {
			itemIndex = 3;
		}
	}
	
	/// <summary>
	/// Per-frame step for count-ups: a tenth of the target, at least 1. Targets from 0 to 19 step
	/// by 1 and 250 steps by 25; with a target of 0, the callers' clamp holds the counter at 0.
	/// </summary>
	private int CountSpeed(int val) {
		if (val / 10 < 1) {
			return 1;
		}
		return (val / 10);
	}
	
	/// <summary>
	/// Scales count / max onto val with integer math and returns 0 when max is 0: val 100, count 3,
	/// max 4 gives 75.
	/// </summary>
	private int CountRate(int val, int count, int max) {
		if (max == 0) {
			return 0;
		}
		return (val * count / max);
	}
	
	/// <summary>
	/// Uses the number's absolute value as the sprite suffix, so -3 and 3 pick the same sprite.
	/// </summary>
	private void SetNumber(UISprite target, string sprite_file, int num) {
		if (num < 0) {
			num *= (-1);
		}
		target.spriteName = sprite_file + num;
	}

	public void IsWin(bool isBool) {
		isWin = isBool;
	}

	/// <summary>
	/// accountIdx is recomputed here because this setter can run before Start; Start sets baseTime
	/// again from the dungeon's row. baseTime must match the row that ReturnLimitTimeRank reads later.
	/// </summary>
	public void SetPlayTime(int play_time) {
		playTime = play_time;
		
		if (!BattleControl.isDundeon) {
			accountIdx = UserData.Instance.getUserLevel() / 5;
			if (accountIdx < 0) {
				accountIdx = 0;
			}
			if (accountIdx > 9) {
				accountIdx = 9;
			}
		}
		baseTime = (int)Xmls.Instance.dungeonAccount[accountIdx].timeBase;
	}
	
	/// <summary>
	/// comboTotal is stored next to combo, but only combo feeds the score and the quests in this
	/// class.
	/// </summary>
	public void SetCombo(int count, int total) {
		combo = count;
		comboTotal = total;
	}

	public void SetKill(int count) {
		kill = count;
	}

	public void SetHit(int count) {
		hit = count;
	}

	/// <summary>
	/// Applies the event rate for the battle type. A rate of 0 means no scaling, not zero gold, and
	/// 120 with a rate of 1.5 becomes 180.
	/// </summary>
	public void SetGoldGet(int val) {
		if (!BattleControl.isDundeon) {
			if (UserData.Instance.rateAttackGold != 0) {
				goldGet = (int)(val * UserData.Instance.rateAttackGold);
			} else {
				goldGet = val;
			}
		} else {
			if (UserData.Instance.rateDungeonGold != 0) {
				goldGet = (int)(val * UserData.Instance.rateDungeonGold);
			} else {
				goldGet = val;
			}
		}
	}

	/// <summary>
	/// A null array is logged but still stored; SetResult2Datas reads its Length in step 0.
	/// </summary>
	public void SetHeroData(CharacterData[] datas) {
		if (datas == null) {
			Debug.Log("---------hero null");
		}
		heroDatas = datas;
	}

	/// <summary>
	/// Sums the exp entries, then applies the same rate rule as SetGoldGet using the hero exp
	/// rates. An empty array gives 0.
	/// </summary>
	public void SetExpGet(int[] vals) {
		int allExp = 0;
		for (int i = 0; i < vals.Length; i++) {
			allExp += vals[i];
		}
		
		if (!BattleControl.isDundeon) {
			if (UserData.Instance.rateAttackHeroExp != 0) {
				heroExp = (int)(allExp * UserData.Instance.rateAttackHeroExp);
			} else {
				heroExp = allExp;
			}
		} else {
			if (UserData.Instance.rateDungeonHeroExp != 0) {
				heroExp = (int)(allExp * UserData.Instance.rateDungeonHeroExp);
			} else {
				heroExp = allExp;
			}
		}
	}

	/// <summary>
	/// Formats the absolute value with thousands separators for up to nine digits: 1234567 becomes
	/// 1,234,567. No minus sign is ever shown, and ten or more digits get only two separators
	/// (1234567890 becomes 1234,567,890).
	/// </summary>
	public string ReturnCommaNum(int num) {
		int intNum = num;
		if (intNum < 0) {
			intNum *= (-1);	
		}
		string tempNum = intNum.ToString();
		if (tempNum.Length > 6) {
			tempNum = tempNum.Insert(tempNum.Length - 6, ",");
			tempNum = tempNum.Insert(tempNum.Length - 3, ",");
		} else if (tempNum.Length > 3) {
			tempNum = tempNum.Insert(tempNum.Length - 3, ",");
		}
		return tempNum;
	}
	
	/// <summary>
	/// Formats hundredths of a second as minutes:seconds:hundredths, two digits each: 18342 gives
	/// 03:03:42. Minutes wrap at 100, and the sign is dropped.
	/// </summary>
	public string ReturnTimeString(int time) {
		string minuteString = string.Empty;
		string secondString = string.Empty;
		string miliSecondString = string.Empty;

		int intTime = time;
		if (intTime < 0) {
			intTime *= (-1);	
		}

		int miliSecond = intTime % 100;
		int second = (intTime / 100) % 60;
		int minute = ((intTime / 100) / 60) % 100;

		if (minute < 10) {
			minuteString = "0" + minute;
		} else {
			minuteString = minute + "";
		}
		if (second < 10) {
			secondString = "0" + second;
		} else {
			secondString = second + "";
		}
		if (miliSecond < 10) {
			miliSecondString = "0" + miliSecond;
		} else {
			miliSecondString = miliSecond + "";
		}

		return minuteString + ":" + secondString + ":" + miliSecondString;
	}
	
	/// <summary>
	/// Thresholds step down by a fifth of scoreS. With scoreS 1000: 800 or more is rank 6, 600 is
	/// 5, 400 is 4, 200 is 3, 0 is 2, and anything lower is 1. The rank is then capped by
	/// ReturnLimitTimeRank.
	/// </summary>
	private int ReturnRank(int score) {
		int clearScore = Xmls.Instance.dungeonAccount[accountIdx].scoreS;
		int base_score = Xmls.Instance.dungeonAccount[accountIdx].scoreS / 5;
		int rank = 1;
		
		for (int i = 0; i < 6; i++) {
			if (score >= clearScore - base_score * (i+1)) {
				rank = 6 - i;
				break;
			}
		}

		int limitOverRank = ReturnLimitTimeRank(playTime);
		if (rank >= limitOverRank) {
			rank = limitOverRank;
		}
		
		return rank;
	}
	
	/// <summary>
	/// Rank 1 or lower, including the loss rank 0, maps to one sprite; rank 6 and above map to
	/// another.
	/// </summary>
	private string ReturnRankSpriteName(int rank_idx) {
		string prefixName = "ui_battle_result_font_rnak_";
		
		if (rank_idx <= 1) {
			return prefixName + "f";
		} else if (rank_idx == 2) {
			return prefixName + "d";
		} else if (rank_idx == 3) {
			return prefixName + "c";
		} else if (rank_idx == 4) {
			return prefixName + "b";
		} else if (rank_idx == 5) {
			return prefixName + "a";
		} else {
			return prefixName + "s";
		}
	}
	
	/// <summary>
	/// Takes a percentage of the stage's priceGold by rank: 0% up to rank 1, then 30, 32, 35, 40
	/// and 50%. Chapter, stage and difficulty below 1 are raised to 1 first, so difficulty 0 reads
	/// the same row as difficulty 1. With priceGold 200 and rank 4 the result is 200 * 35 / 100 =
	/// 70.
	/// </summary>
	private int ReturnRankBonusGold(int rank_idx) {
		int chapterNo = BattleControl.GetChapter();
		int stageNo = BattleControl.GetStage();
		int difficult = BattleControl.GetDifficult();
		if (chapterNo < 1) { chapterNo = 1; }
		if (stageNo < 1) { stageNo = 1; }
		if (difficult < 1) { difficult = 1; }
		
		XmlData.XmlDungeonInfo info = Xmls.Instance.GetDungeonInfo(chapterNo, stageNo, difficult);
		
		int ratio = 0; // 0 ~ 50
		
		if (rank_idx <= 1) {
			ratio = 0;
		} else if (rank_idx <= 2) {
			ratio = 30;
		} else if (rank_idx <= 3) {
			ratio = 32;
		} else if (rank_idx <= 4) {
			ratio = 35;
		} else if (rank_idx <= 5) {
			ratio = 40;
		} else {
			ratio = 50;
		}
		return info.priceGold * ratio / 100;
	}
	
	/// <summary>
	/// Flat exp bonus by rank: 0 up to rank 1, then 1, 5, 10, 20 and 30 for ranks 2 to 6 and above.
	/// </summary>
	private int ReturnRankBonusExp(int rank_idx) {
		if (rank_idx <= 1) {
			return 0;
		} else if (rank_idx <= 2) {
			return 1;
		} else if (rank_idx <= 3) {
			return 5;
		} else if (rank_idx <= 4) {
			return 10;
		} else if (rank_idx <= 5) {
			return 20;
		} else {
			return 30;
		}
	}
	
	/// <summary>
	/// Rank rate applied to base gold or exp: 0 up to rank 1, then 1%, 3%, 5%, 8% and 10%.
	/// </summary>
	private float ReturnRankBonusRate(int rank_idx) {
		if (rank_idx <= 1) {
			return 0f;
		} else if (rank_idx <= 2) {
			return 0.01f;
		} else if (rank_idx <= 3) {
			return 0.03f;
		} else if (rank_idx <= 4) {
			return 0.05f;
		} else if (rank_idx <= 5) {
			return 0.08f;
		} else {
			return 0.1f;
		}
	}
	
	/// <summary>
	/// The three level-gap tables share the same steps. A gap of 5 or more gives 5 (5%), 3 or 4
	/// gives 3 (3%), 1 or 2 gives 1 (1%), and a gap of 0 or below gives nothing.
	/// </summary>
	private int ReturnLevelGapBonusGold(int gap) {
		if (gap >= 5) {
			return 5;	
		} else if (gap >= 3) {
			return 3;	
		} else if (gap >= 1) {
			return 1;
		} else {
			return 0;
		}
	}
	
	private int ReturnLevelGapBonusExp(int gap) {
		if (gap >= 5) {
			return 5;	
		} else if (gap >= 3) {
			return 3;	
		} else if (gap >= 1) {
			return 1;
		} else {
			return 0;
		}
	}
	
	private float ReturnLevelGapBonusRate(int gap) {
		if (gap >= 5) {
			return 0.05f;	
		} else if (gap >= 3) {
			return 0.03f;	
		} else if (gap >= 1) {
			return 0.01f;
		} else {
			return 0f;
		}
	}

	/// <summary>
	/// Whole seconds played times the row's timePenalty, as a negative value: 18342 hundredths is
	/// 183 s, so a penalty of 2 gives -366.
	/// </summary>
	private int ReturnTimeScorePenalty(int play_time) {
		int penalty = (-(play_time / 100)) * Xmls.Instance.dungeonAccount[accountIdx].timePenalty;
		return penalty;
	}
	
	/// <summary>
	/// One third of scoreS plus comboVal1 per combo, capped at half of scoreS. scoreS 900,
	/// comboVal1 20 and a combo of 10 give 300 + 200 = 500, capped to 450.
	/// </summary>
	private int ReturnComboScore(int combo_count) {
		int bonus = Xmls.Instance.dungeonAccount[accountIdx].scoreS / 3 + (combo_count * Xmls.Instance.dungeonAccount[accountIdx].comboVal1);
		if (bonus > Xmls.Instance.dungeonAccount[accountIdx].scoreS / 2) {
			bonus = Xmls.Instance.dungeonAccount[accountIdx].scoreS / 2;
		}
		return bonus;
	}
	
	/// <summary>
	/// Kill points grow linearly with no cap.
	/// </summary>
	private int ReturnKillScore(int kill_count) {
		int bonus = kill_count * Xmls.Instance.dungeonAccount[accountIdx].killVal1;
		return bonus;
	}
	
	/// <summary>
	/// Half of scoreS minus hitPenalty per hit, never below 0. scoreS 900 with penalty 30 gives 450
	/// with no hits and 0 from 15 hits on.
	/// </summary>
	private int ReturnHitScore(int hit_count) {
		int bonus = Xmls.Instance.dungeonAccount[accountIdx].scoreS / 2 - (hit_count * Xmls.Instance.dungeonAccount[accountIdx].hitPenalty);
		if (bonus < 0) {
			bonus = 0;
		}
		return bonus;
	}
	
	/// <summary>
	/// Thresholds are baseTime + (6 - i) * gap seconds, times 100 to match playTime's hundredths.
	/// With baseTime 120 and gap 10, the first test is playTime &lt; 18000, which returns 6. A time
	/// under none of the thresholds returns 1.
	/// </summary>
	private int ReturnLimitTimeRank(int pTime) {
		int gap = (int)Xmls.Instance.dungeonAccount[accountIdx].timeBaseGap;
		
		for (int i = 0; i < 5; i++) {
			if (pTime < (baseTime + ((6 - i) * gap)) * 100) {
				return 6 - i;
			}
		}
		
		return 1;
	}

	/// <summary>
	/// Fills all four reward slots at once. Each slot rolls a drop type: -1 gives a gold icon, and
	/// 0 to 2 an item of that rarity. Only the slot matching itemIndex rolls with the real rank and
	/// is granted; the other slots roll as rank 6 and only show an icon. The slot after the pick,
	/// wrapping from 3 to 0, is set to type 0.
	/// </summary>
	private void SetClearPriceTypes() {
		int randomType = 0;

		if (itemIndex == 0) {
			randomType = ReturnDropItem(rankAccount, 0);
		} else if (itemIndex == 3) {
			randomType = 0;
		} else {
			randomType = ReturnDropItem(6, 0);
		}
		
		if (randomType > -1) {
			XmlData.XmlItem itemData = CreateItemData(rankAccount, randomType);
			CreateItemIcon(itemData, itemSlot0, itemButton0, -3f);
			// Granting the pick: any earlier flying icon is destroyed and a second copy is made
			// under panelResult3 for step 31. The item then goes into the inventory list for its
			// type, which is sorted; any type other than weapon, head or armor goes to
			// accessories.
			if (itemIndex == 0) {
				isItemIcon = true;
				if (itemIconGO != null) {
					Object.Destroy(itemIconGO);
					itemIconGO = null;
				}
				itemIconGO = CreateItemIcon(itemData, panelResult3, itemButton0, -8f);
				selectedItem = itemData;
				if (itemData.itemType == HeroItemType.Weapon) {
					UserData.Instance.UserAddItemWeaponToInven(itemData, true);
					UserData.Instance.UserInvenWeaponSort();
				} else if (itemData.itemType == HeroItemType.Head) {
					UserData.Instance.UserAddItemHeadToInven(itemData, true);
					UserData.Instance.UserInvenHeadSort();
				} else if (itemData.itemType == HeroItemType.Armor) {
					UserData.Instance.UserAddItemArmorToInven(itemData, true);
					UserData.Instance.UserInvenArmorSort();
				} else {
					UserData.Instance.UserAddItemAccessoryToInven(itemData, true);
					UserData.Instance.UserInvenAccessorySort();
				}
			}
			// The button is hidden so the created icon shows in its place.
			itemButton0.SetActive(false);
		} else {
			// For a gold slot, the amount comes from ReturnRandomGoldValue; for the picked slot it
			// is added to the user's gold at once.
			XmlData.XmlGoldIcon goldData;
			goldData = new XmlData.XmlGoldIcon();
			goldData.goldVal = ReturnRandomGoldValue(rankAccount);
			CreateGoldIcon(goldData, itemSlot0, itemButton0, -3f);
			if (itemIndex == 0) {
				isItemIcon = false;
				if (itemIconGO != null) {
					Object.Destroy(itemIconGO);
					itemIconGO = null;
				}
				itemIconGO = CreateGoldIcon(goldData, panelResult3, itemButton0, -8f);
				selectedGold = goldData;
				UserData.Instance.UserGoldChange(goldData.goldVal);
			}
			itemButton0.SetActive(false);
		}
		
		// Slots 1 to 3 repeat the slot 0 steps with their own index.
		if (itemIndex == 1) {
			randomType = ReturnDropItem(rankAccount, 1);
		} else if (itemIndex == 0) {
			randomType = 0;
		} else {
			randomType = ReturnDropItem(6, 1);
		}
		
		if ( randomType > -1 ) {
			XmlData.XmlItem itemData = CreateItemData(rankAccount, randomType);
			CreateItemIcon(itemData, itemSlot1, itemButton1, -3f);
			if (itemIndex == 1) {
				isItemIcon = true;
				if (itemIconGO != null) {
					Object.Destroy(itemIconGO);
					itemIconGO = null;
				}
				itemIconGO = CreateItemIcon(itemData, panelResult3, itemButton1, -8f);
				selectedItem = itemData;
				if (itemData.itemType == HeroItemType.Weapon) {
					UserData.Instance.UserAddItemWeaponToInven(itemData, true);
					UserData.Instance.UserInvenWeaponSort();
				} else if (itemData.itemType == HeroItemType.Head) {
					UserData.Instance.UserAddItemHeadToInven(itemData, true);
					UserData.Instance.UserInvenHeadSort();
				} else if (itemData.itemType == HeroItemType.Armor) {
					UserData.Instance.UserAddItemArmorToInven(itemData, true);
					UserData.Instance.UserInvenArmorSort();
				} else {
					UserData.Instance.UserAddItemAccessoryToInven(itemData, true);
					UserData.Instance.UserInvenAccessorySort();
				}
			}
			itemButton1.SetActive(false);
		} else {
			XmlData.XmlGoldIcon goldData;
			goldData = new XmlData.XmlGoldIcon();
			goldData.goldVal = ReturnRandomGoldValue(rankAccount);
			CreateGoldIcon(goldData, itemSlot1, itemButton1, -3f);
			if (itemIndex == 1) {
				isItemIcon = false;
				if (itemIconGO != null) {
					Object.Destroy(itemIconGO);
					itemIconGO = null;
				}
				itemIconGO = CreateGoldIcon(goldData, panelResult3, itemButton1, -8f);
				selectedGold = goldData;
				UserData.Instance.UserGoldChange(goldData.goldVal);
			}
			itemButton1.SetActive(false);
		}
		
		if (itemIndex == 2) {
			randomType = ReturnDropItem(rankAccount, 2);
		} else if (itemIndex == 1) {
			randomType = 0;
		} else {
			randomType = ReturnDropItem(6, 2);
		}
		
		if (randomType > -1) {
			XmlData.XmlItem itemData = CreateItemData(rankAccount, randomType);
			CreateItemIcon(itemData, itemSlot2, itemButton2, -3f);
			if (itemIndex == 2) {
				isItemIcon = true;
				if (itemIconGO != null) {
					Object.Destroy(itemIconGO);
					itemIconGO = null;
				}
				itemIconGO = CreateItemIcon(itemData, panelResult3, itemButton2, -8f);
				selectedItem = itemData;
				if (itemData.itemType == HeroItemType.Weapon) {
					UserData.Instance.UserAddItemWeaponToInven(itemData, true);
					UserData.Instance.UserInvenWeaponSort();
				} else if (itemData.itemType == HeroItemType.Head) {
					UserData.Instance.UserAddItemHeadToInven(itemData, true);
					UserData.Instance.UserInvenHeadSort();
				} else if (itemData.itemType == HeroItemType.Armor) {
					UserData.Instance.UserAddItemArmorToInven(itemData, true);
					UserData.Instance.UserInvenArmorSort();
				} else {
					UserData.Instance.UserAddItemAccessoryToInven(itemData, true);
					UserData.Instance.UserInvenAccessorySort();
				}
			}
			itemButton2.SetActive(false);
		} else {
			XmlData.XmlGoldIcon goldData;
			goldData = new XmlData.XmlGoldIcon();
			goldData.goldVal = ReturnRandomGoldValue(rankAccount);
			CreateGoldIcon(goldData, itemSlot2, itemButton2, -3f);
			if (itemIndex == 2) {
				isItemIcon = false;
				if (itemIconGO != null) {
					Object.Destroy(itemIconGO);
					itemIconGO = null;
				}
				itemIconGO = CreateGoldIcon(goldData, panelResult3, itemButton2, -8f);
				selectedGold = goldData;
				UserData.Instance.UserGoldChange(goldData.goldVal);
			}
			itemButton2.SetActive(false);
		}
		
		if (itemIndex == 3) {
			randomType = ReturnDropItem(rankAccount, 3);
		} else if (itemIndex == 2) {
			randomType = 0;
		} else {
			randomType = ReturnDropItem(6, 3);
		}
		
		if (randomType > -1) {
			XmlData.XmlItem itemData = CreateItemData(rankAccount, randomType);
			CreateItemIcon(itemData, itemSlot3, itemButton3, -3f);
			if (itemIndex == 3) {
				isItemIcon = true;
				if (itemIconGO != null) {
					Object.Destroy(itemIconGO);
					itemIconGO = null;
				}
				itemIconGO = CreateItemIcon(itemData, panelResult3, itemButton3, -8f);
				selectedItem = itemData;
				if (itemData.itemType == HeroItemType.Weapon) {
					UserData.Instance.UserAddItemWeaponToInven(itemData, true);
					UserData.Instance.UserInvenWeaponSort();
				} else if (itemData.itemType == HeroItemType.Head) {
					UserData.Instance.UserAddItemHeadToInven(itemData, true);
					UserData.Instance.UserInvenHeadSort();
				} else if (itemData.itemType == HeroItemType.Armor) {
					UserData.Instance.UserAddItemArmorToInven(itemData, true);
					UserData.Instance.UserInvenArmorSort();
				} else {
					UserData.Instance.UserAddItemAccessoryToInven(itemData, true);
					UserData.Instance.UserInvenAccessorySort();
				}
			}
			itemButton3.SetActive(false);
		} else {
			XmlData.XmlGoldIcon goldData;
			goldData = new XmlData.XmlGoldIcon();
			goldData.goldVal = ReturnRandomGoldValue(rankAccount);
			CreateGoldIcon(goldData, itemSlot3, itemButton3, -3f);
			if (itemIndex == 3) {
				isItemIcon = false;
				if (itemIconGO != null) {
					Object.Destroy(itemIconGO);
					itemIconGO = null;
				}
				itemIconGO = CreateGoldIcon(goldData, panelResult3, itemButton3, -8f);
				selectedGold = goldData;
				UserData.Instance.UserGoldChange(goldData.goldVal);
			}
			itemButton3.SetActive(false);
		}
	}
	
	private int ReturnRandomGoldValue(int rank_id) {
		// The rank picks how far down the drop rows to go: minusCount = 6 - rank, clamped to 0..4.
		// Rank 6 gives 0, and rank 2 or lower gives 4.
		int minusCount = 6 - rank_id;
		if (minusCount < 0) {
			minusCount = 0;
		}
		if (minusCount >= 4) {
			minusCount = 4;
		}
		
		int dungeonGroup = 0;
		int randomGold = 0;
		
		if (BattleControl.isDundeon) {
			// In a dungeon the row is (stage - 1) * 20 + difficulty * 5 + (6 - minusCount),
			// clamped to the table. Stage 2, difficulty 1 and rank 6 give 20 + 5 + 6 = 31.
			dungeonGroup = ((BattleControl.GetStage() - 1) * 20) + (BattleControl.GetDifficult() * 5) + (6 - minusCount);
			if (dungeonGroup < 0) {
				dungeonGroup = 0;
			}
			if (dungeonGroup >= Xmls.Instance.dungeonItemDrop.Length - 1) {
				dungeonGroup = Xmls.Instance.dungeonItemDrop.Length - 1;
			}
		} else {
			int addGroup = UserData.Instance.selectedUser.level / 5;
			if ( addGroup < 1 ) {
				addGroup = 1;
			}
			if ( addGroup > 10 ) {
				addGroup = 10;
			}
			dungeonGroup = ((addGroup - 1) * 20) + (6 - minusCount);
			if (dungeonGroup < 0) {
				dungeonGroup = 0;
			}
			if (dungeonGroup >= Xmls.Instance.dungeonItemDrop.Length - 1) {
				dungeonGroup = Xmls.Instance.dungeonItemDrop.Length - 1;
			}
			// Outside dungeons, the row read below is dungeonItemDrop[minusCount], somewhere from
			// 0 to 4.
			dungeonGroup = 0 + minusCount;
		}

		// Unity's integer Random.Range excludes its maximum, so the roll runs from minGold to
		// maxGold - 1.
		randomGold = Random.Range(Xmls.Instance.dungeonItemDrop[dungeonGroup].minGold, Xmls.Instance.dungeonItemDrop[dungeonGroup].maxGold);

		int rankedGold = 0;
		// Same event-rate rule as SetGoldGet.
		if (!BattleControl.isDundeon) {
			if (UserData.Instance.rateAttackGold != 0) {
				rankedGold = (int)(randomGold * UserData.Instance.rateAttackGold);
			} else {
				rankedGold = randomGold;
			}
		} else {
			if (UserData.Instance.rateDungeonGold != 0) {
				rankedGold = (int)(randomGold * UserData.Instance.rateDungeonGold);
			} else {
				rankedGold = randomGold;
			}
		}
		return rankedGold;
	}
	
	/// <summary>
	/// Picks the drop row exactly as ReturnRandomGoldValue does, then rolls from 0 to 100 against
	/// the row's cumulative rates.
	/// </summary>
	private int ReturnDropItem(int rank_id, int slot) {
		int minusCount = 6 - rank_id;
		if (minusCount < 0) {
			minusCount = 0;
		}
		if (minusCount >= 4) {
			minusCount = 4;
		}
		
		int dungeonGroup = 0;
		
		if (BattleControl.isDundeon) {
			dungeonGroup = ((BattleControl.GetStage() - 1) * 20) + (BattleControl.GetDifficult() * 5) + (6 - minusCount);
			if (dungeonGroup < 0) {
				dungeonGroup = 0;
			}
			if (dungeonGroup >= Xmls.Instance.dungeonItemDrop.Length - 1) {
				dungeonGroup = Xmls.Instance.dungeonItemDrop.Length - 1;
			}
		} else {
			int addGroup = UserData.Instance.selectedUser.level / 5;
			if ( addGroup < 1 ) {
				addGroup = 1;
			}
			if ( addGroup > 10 ) {
				addGroup = 10;
			}
			dungeonGroup = ((addGroup - 1) * 20) + (6 - minusCount);
			if (dungeonGroup < 0) {
				dungeonGroup = 0;
			}
			if (dungeonGroup >= Xmls.Instance.dungeonItemDrop.Length - 1) {
				dungeonGroup = Xmls.Instance.dungeonItemDrop.Length - 1;
			}
			dungeonGroup = 0 + minusCount;
		}
		
		float rateRare = Xmls.Instance.dungeonItemDrop[dungeonGroup].rateRare;
		float rateMagic = Xmls.Instance.dungeonItemDrop[dungeonGroup].rateMagic;
		float rateNormal = Xmls.Instance.dungeonItemDrop[dungeonGroup].rateNormal;
		
		// The float overload of Random.Range includes both ends.
		float randomPercent = Random.Range(0f, 100f);
		
		// A nonzero event rate multiplies all three rates, widening each band.
		if ( BattleControl.isDundeon ) {
			if (UserData.Instance.rateDungeonItem != 0) {
				rateRare = rateRare * UserData.Instance.rateDungeonItem;
				rateMagic = rateMagic * UserData.Instance.rateDungeonItem;
				rateNormal = rateNormal * UserData.Instance.rateDungeonItem;
			}
		} else {
			if (UserData.Instance.rateAttackItem != 0) {
				rateRare = rateRare * UserData.Instance.rateAttackItem;
				rateMagic = rateMagic * UserData.Instance.rateAttackItem;
				rateNormal = rateNormal * UserData.Instance.rateAttackItem;
			}
		}
		
		// Bands are tested rare first. With rare 5, magic 15 and normal 50, a roll of 3 gives 2,
		// 12 gives 1, 60 gives 0, and 80 gives -1, which SetClearPriceTypes turns into gold.
		if (randomPercent <= rateRare) {
			return 2;
		} else if (randomPercent <= rateRare + rateMagic) {
			return 1;
		} else if (randomPercent <= rateRare + rateMagic + rateNormal) {
			return 0;
		} else {
			return -1;
		}
	}
	
	/// <summary>
	/// Builds an item from the drop row's maxLevel and the rarity index rare_idx (0 to 2), choosing
	/// the row the same way as ReturnDropItem.
	/// </summary>
	private XmlData.XmlItem CreateItemData(int rank_id, int rare_idx) {
		int minusCount = 6 - rank_id;
		if (minusCount < 0) {
			minusCount = 0;
		}
		if (minusCount >= 4) {
			minusCount = 4;
		}
		
		int dungeonGroup = 0;

		if (BattleControl.isDundeon) {
			dungeonGroup = ((BattleControl.GetStage() - 1) * 20) + (BattleControl.GetDifficult() * 5) + (6 - minusCount);
			if (dungeonGroup < 0) {
				dungeonGroup = 0;
			}
			if (dungeonGroup >= Xmls.Instance.dungeonItemDrop.Length - 1) {
				dungeonGroup = Xmls.Instance.dungeonItemDrop.Length - 1;
			}
		} else {
			int addGroup = UserData.Instance.selectedUser.level / 5;
			if ( addGroup < 1 ) {
				addGroup = 1;
			}
			if ( addGroup > 10 ) {
				addGroup = 10;
			}
			dungeonGroup = ((addGroup - 1) * 20) + (6 - minusCount);
			if (dungeonGroup < 0) {
				dungeonGroup = 0;
			}
			if (dungeonGroup >= Xmls.Instance.dungeonItemDrop.Length - 1) {
				dungeonGroup = Xmls.Instance.dungeonItemDrop.Length - 1;
			}
			dungeonGroup = 0 + minusCount;
		}
		
		int maxLevel = Xmls.Instance.dungeonItemDrop[dungeonGroup].maxLevel;
		
		// Four equal bands of 100 out of 400 pick weapon, head, armor or accessory. Weapons then
		// pick one of six kinds and armor one of three.
		int itemType = Random.Range(0, 400);
		int kind = 0;
		int selItemGroup = 0;
		int selItemFomula = 0;
		XmlData.XmlItem iData;
		if (itemType < 100) {
			int randKind = Random.Range(0, 600);
			if (randKind < 100) {
				kind = 0; // sword
			} else if (randKind < 200) {
				kind = 1; // mace
			} else if (randKind < 300) {
				kind = 2; // axe
			} else if (randKind < 400) {
				kind = 3; // spear
			} else if (randKind < 500) {
				kind = 4; // staff
			} else {
				kind = 5; // bow
			}
			// Each kind owns ten consecutive groups, and maxLevel picks one of them: kind 2 with
			// maxLevel 25 gives 2 * 10 + 5 - 1 = 24, clamped to the info table.
			selItemGroup = (kind * 10) + (maxLevel / 5) - 1;
			if (selItemGroup < 0) {
				selItemGroup = 0;	
			}
			if (selItemGroup > Xmls.Instance.weaponInfos.Length - 1) {
				selItemGroup = Xmls.Instance.weaponInfos.Length - 1;
			}
			// Each group has three formula rows, one per rarity, so group 24 with rare_idx 1 uses
			// row 73.
			selItemFomula = selItemGroup * 3 + rare_idx;
			iData = Xmls.Instance.CreateEquipItem(selItemGroup, rare_idx, Xmls.Instance.weaponInfos, Xmls.Instance.weaponFomulas);
			// The item's level limit is drawn from the formula row's range, with the maximum
			// excluded.
			iData.limitLevel = Random.Range(Xmls.Instance.weaponFomulas[selItemFomula].minLevel, Xmls.Instance.weaponFomulas[selItemFomula].maxLevel);
		} else if (itemType < 200) {
			kind = 0;
			selItemGroup = (kind * 10) + (maxLevel / 5) - 1;
			if (selItemGroup < 0) {
				selItemGroup = 0;	
			}
			if (selItemGroup > Xmls.Instance.headInfos.Length - 1) {
				selItemGroup = Xmls.Instance.headInfos.Length - 1;
			}
			selItemFomula = selItemGroup * 3 + rare_idx;
			iData = Xmls.Instance.CreateEquipItem(selItemGroup, rare_idx, Xmls.Instance.headInfos, Xmls.Instance.headFomulas);
			iData.limitLevel = Random.Range(Xmls.Instance.headFomulas[selItemFomula].minLevel, Xmls.Instance.headFomulas[selItemFomula].maxLevel);
		} else if (itemType < 300) {
			int randKind = Random.Range(0, 300);
			if (randKind < 100) {
				kind = 0; // heavy
			} else if (randKind < 200) {
				kind = 1; // medi
			} else {
				kind = 2; // leight
			}
			selItemGroup = (kind * 10) + (maxLevel / 5) - 1;
			if (selItemGroup < 0) {
				selItemGroup = 0;	
			}
			if (selItemGroup > Xmls.Instance.armorInfos.Length - 1) {
				selItemGroup = Xmls.Instance.armorInfos.Length - 1;
			}
			selItemFomula = selItemGroup * 3 + rare_idx;
			iData = Xmls.Instance.CreateEquipItem(selItemGroup, rare_idx, Xmls.Instance.armorInfos, Xmls.Instance.armorFomulas);
			iData.limitLevel = Random.Range(Xmls.Instance.armorFomulas[selItemFomula].minLevel, Xmls.Instance.armorFomulas[selItemFomula].maxLevel);
		} else {
			kind = 0;
			selItemGroup = (kind * 10) + (maxLevel / 5) - 1;
			if (selItemGroup < 0) {
				selItemGroup = 0;	
			}
			if (selItemGroup > Xmls.Instance.accessoryInfos.Length - 1) {
				selItemGroup = Xmls.Instance.accessoryInfos.Length - 1;
			}
			selItemFomula = selItemGroup * 3 + rare_idx;
			iData = Xmls.Instance.CreateEquipItem(selItemGroup, rare_idx, Xmls.Instance.accessoryInfos, Xmls.Instance.accessoryFomulas);
			iData.limitLevel = Random.Range(Xmls.Instance.accessoryFomulas[selItemFomula].minLevel, Xmls.Instance.accessoryFomulas[selItemFomula].maxLevel);
		}
		
		return iData;
	}
	
	/// <summary>
	/// Instantiates the item icon prefab under parent, on center's world position with z moved by
	/// offSetZ / 240, and fills it from idata. Slot icons use -3 and the flying copy uses -8.
	/// </summary>
	public GameObject CreateItemIcon(XmlData.XmlItem idata, GameObject parent, GameObject center, float offSetZ) {
		GameObject item = Instantiate(Utility.GetTownPrefab("Item/ItemIcon"), Vector3.zero, Quaternion.identity) as GameObject;
		Transform t = item.transform;
		t.transform.parent = parent.transform;
		// Only z is offset; x and y copy the button so the icon covers it exactly.
		Vector3 pos = center.transform.position;
		pos.z += offSetZ/240f;
		t.position = pos;
		t.localScale = new Vector3(1f, 1f, 1f);
		// The prefab's click handler is removed, so the created icon sends no button messages.
		Destroy(t.GetComponent<UIButtonMessage>());
		
		GameObject spriteIconGO = Utility.FindGameObject(t.gameObject, CARD_OBJ_ICON);
		UISprite sprIcon = spriteIconGO.GetComponent<UISprite>();
		sprIcon.spriteName = idata.spriteName;
		sprIcon.MakePixelPerfect();
		
		GameObject sprInitialGO = Utility.FindGameObject(t.gameObject, CARD_OBJ_INITIAL);
		GameObject sprOutlineGO = Utility.FindGameObject(t.gameObject, CARD_OBJ_OUTLINE);
		// HeroItemRare.Normal uses the normal frame and has no initial badge. Any rarity other than
		// Normal or Magic gets the rare frame.
		if (idata.itemRare == HeroItemRare.Normal) { // nomal
			sprInitialGO.SetActive(false);
			sprIcon = sprOutlineGO.GetComponent<UISprite>();
			sprIcon.spriteName = "ui_shop_item_iconbox_nomal";
			sprIcon.MakePixelPerfect();
		} else if (idata.itemRare == HeroItemRare.Magic) { // magic
			sprIcon = sprInitialGO.GetComponent<UISprite>();
			sprIcon.spriteName = "ui_shop_item_iconbox_magicicon";
			sprIcon.MakePixelPerfect();
			sprIcon = sprOutlineGO.GetComponent<UISprite>();
			sprIcon.spriteName = "ui_shop_item_iconbox_magic";
			sprIcon.MakePixelPerfect();
		} else { // rare
			sprIcon = sprInitialGO.GetComponent<UISprite>();
			sprIcon.spriteName = "ui_shop_item_iconbox_rareicon";
			sprIcon.MakePixelPerfect();
			sprIcon = sprOutlineGO.GetComponent<UISprite>();
			sprIcon.spriteName = "ui_shop_item_iconbox_rare";
			sprIcon.MakePixelPerfect();
		}

		// An item level of 0 hides the level label; any other level shows "+" followed by the
		// level.
		GameObject lblLevelGO = Utility.FindGameObject(t.gameObject, CARD_OBJ_ITEMLV);
		if (idata.itemLevel == 0) {
			lblLevelGO.SetActive(false);
		} else {
			lblLevelGO.GetComponent<UISysFontLabel>().Text = "+" + idata.itemLevel;
			lblLevelGO.GetComponent<UISysFontLabel>().MakePixelPerfect();
		}

		return t.gameObject;
	}
	
	/// <summary>
	/// Places the gold icon prefab the same way as CreateItemIcon; its Label child shows the
	/// amount.
	/// </summary>
	public GameObject CreateGoldIcon(XmlData.XmlGoldIcon idata, GameObject parent, GameObject center, float offSetZ) {
		GameObject gold = Instantiate(Utility.GetBattleUIsPrefab("UIs/NGUI UIs/Prefabs/GoldIcon"), Vector3.zero, Quaternion.identity) as GameObject;
		Transform t = gold.transform;
		t.transform.parent = parent.transform;
		Vector3 pos = center.transform.position;
		pos.z += offSetZ/240f;
		t.position = pos;
		t.localScale = new Vector3(1f, 1f, 1f);
		
		GameObject spriteIconGO = Utility.FindGameObject(t.gameObject, "Label");
		UILabel lblLabel = spriteIconGO.GetComponent<UILabel>();
		lblLabel.text = idata.goldVal + "";

		return t.gameObject;
	}

	/// <summary>
	/// Destroys the flying reward icon, clears every cached reference, then unloads unused assets
	/// and forces a garbage collection.
	/// </summary>
	private void OnDestroy() {
		btlCtrl = null;
		
		// sprite
		sprBg = null;
		sprResult = null;
		
		slicedWhite = null;
		
		// medal
		panelMedal = null;
		spWinLose = null;
		spRankGrade = null;
		spRank = null;
		spRankGradeEft = null;
		spRankEft = null;
		
		// result 1
		panelResult1 = null;
		lbTime = null;
		lbKill = null;
		lbCombo = null;
		lbHit = null;
		myThumbnail = null;
		
		// result 2
		panelResult2 = null;
		userSlot = null;
		basePosGO = null;
		
		lbTotalExp = null;
		lbUserGetExp = null;
		lbUserExp = null;
		lbTotalGold = null;
		lbUserGold = null;
		
		progUserExp = null;
		
		heroSlot0 = null;
		sprHero0Face = null;
		sprHero0LvNum10 = null;
		sprHero0LvNum1 = null;
		lblHero0Name = null;
		sprHero0Marker = null;
		progHero0Hp = null;
		progHero0Exp = null;
		lblHero0Empty = null;
		
		heroSlot1 = null;
		sprHero1Face = null;
		sprHero1LvNum10 = null;
		sprHero1LvNum1 = null;
		lblHero1Name = null;
		sprHero1Marker = null;
		progHero1Hp = null;
		progHero1Exp = null;
		lblHero1Empty = null;
		
		heroSlot2 = null;
		sprHero2Face = null;
		sprHero2LvNum10 = null;
		sprHero2LvNum1 = null;
		lblHero2Name = null;
		sprHero2Marker = null;
		progHero2Hp = null;
		progHero2Exp = null;
		lblHero2Empty = null;
		
		panelResult3 = null;
		itemSlot0 = null;
		itemArrow0 = null;
		itemFocus0 = null;
		itemCloud0 = null;
		itemButton0 = null;
		
		itemSlot1 = null;
		itemArrow1 = null;
		itemFocus1 = null;
		itemCloud1 = null;
		itemButton1 = null;
		
		itemSlot2 = null;
		itemArrow2 = null;
		itemFocus2 = null;
		itemCloud2 = null;
		itemButton2 = null;
		
		itemSlot3 = null;
		itemArrow3 = null;
		itemFocus3 = null;
		itemCloud3 = null;
		itemButton3 = null;
		
		panelItemInfo = null;
		lblItemInfo = null;
		sprResultBlend = null;
		sprItemEft = null;
		
		if (itemIconGO != null) {
			Object.Destroy(itemIconGO);
		}
		itemIconGO = null;
		
		heroDatas = null;
		
		// These two calls run each time a result screen is destroyed.
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}
}
