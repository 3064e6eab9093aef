/*
 * Drives the battle skill-button panel, which has three hero skill buttons, a potion button and a
 * base-attack button, using the player hero's CharData and the scene's BattleControl. Start, or
 * Update once BattleControl is found, locates the child objects and then calls SetButtonImages
 * before SetAllCoolMax, because the latter reads the playHeroCharData that the former caches. Each
 * unpaused frame, Update counts down the skill and potion cooldowns into slider fill, tints icons
 * by whether the hero can pay for them, expires the power-attack counter and runs the charge
 * effect. Clicks, presses and releases arrive with the button as sender, or as arrow keys when
 * isKeyControl is set, and both paths reach SetBaseAttackButton and SetSkillButton, which share
 * attackCool and the hero's globalCoolTime as gates.
 */
using UnityEngine;

/// <summary>
/// class SkillButtonsManager
/// </summary>
public class SkillButtonsManager : MonoBehaviour {

	/// <summary>
	/// Found by a scene lookup of the object named "BattleControl". While it is null, Update only
	/// retries that lookup and does nothing else.
	/// </summary>
	BattleControl btlCtrl;							// BattleControlクラス

	/// <summary>
	/// Each button keeps four references: the button root, its "ProgIcon" slider that shows the
	/// cooldown fraction, and the Foreground and Background sprites that are tinted by cost.
	/// </summary>
	GameObject btnA1;								// 主人公スキルボタン1のボタンアタッチゲームオブジェクト
	GameObject progIconA1;							// 主人公スキルボタン1のプログレスバーゲームオブジェクト
	GameObject sprIconA1F;							// 主人公スキルボタン1のアイコン(前景)ゲームオブジェクト
	GameObject sprIconA1B;							// 主人公スキルボタン1のアイコン(背景)ゲームオブジェクト
	GameObject btnA2;								// 主人公スキルボタン2のボタンアタッチゲームオブジェクト
	GameObject progIconA2;							// 主人公スキルボタン2のプログレスバーゲームオブジェクト
	GameObject sprIconA2F;							// 主人公スキルボタン2のアイコン(前景)ゲームオブジェクト
	GameObject sprIconA2B;							// 主人公スキルボタン2のアイコン(背景)ゲームオブジェクト
	GameObject btnA3;								// 主人公スキルボタン3のボタンアタッチゲームオブジェクト
	GameObject progIconA3;							// 主人公スキルボタン3のプログレスバーゲームオブジェクト
	GameObject sprIconA3F;							// 主人公スキルボタン3のアイコン(前景)ゲームオブジェクト
	GameObject sprIconA3B;							// 主人公スキルボタン3のアイコン(背景)ゲームオブジェクト

	GameObject btnPotion;							// ポーションボタンのボタンアタッチゲームオブジェクト
	GameObject progIconPotion;						// ポーションボタンのプログレスバーゲームオブジェクト
	GameObject sprIconPotionF;						// ポーションボタンのアイコン(前景)ゲームオブジェクト
	GameObject sprIconPotionB;						// ポーションボタンのアイコン(背景)ゲームオブジェクト
	/// <summary>
	/// Shows the stock count through a sprite whose name is built from the value, so a count of 3
	/// selects "ui_town_number03_icon".
	/// </summary>
	GameObject sprPotionEA;							// ポーションの所持数を表す数字(スプライト)ゲームオブジェクト
	/// <summary>
	/// Set by SkillButtonsPressed on the base attack button. It is cleared on release, while
	/// paused, on a click during silence or stun, and at the start of SetBaseAttackButton.
	/// </summary>
	bool isCharge;									// 基本攻撃が強化中かどうか
	/// <summary>
	/// Holds Time.time plus one second from the press. Once that moment passes while charging,
	/// Update raises the smash flag every frame.
	/// </summary>
	float chargeTimer = 0.0f;						// 強化基本攻撃のチャージに関わるタイマー
	/// <summary>
	/// Holds the next time the charging dust effect and sound may fire, which limits them to once
	/// every 0.4 s.
	/// </summary>
	float chargeEftTimer = 0.0f;					// 基本攻撃強化中のエフェクトを発生させるタイマー
	/// <summary>
	/// Seconds left before another base attack or skill is allowed. Update counts it down and
	/// clamps it at 0. It is set to atkSpd for normal hits and to atkSpd × 1.25 for strong hits,
	/// crits and skills.
	/// </summary>
	float attackCool = 0.0f;						// 基本攻撃のクールタイム
	public float resetTime = 2.0f;					// 強化攻撃のカウンタが戻る時間

	/// <summary>
	/// An absolute time equal to Time.time + resetTime at the last base attack. Once it is passed,
	/// Update clears the smash and combo flags and the power count on every frame. Because it
	/// starts at 0, this reset runs every frame until the first attack.
	/// </summary>
	float powerAtkChecker;							// 基本攻撃のカウンタが戻る時間を決めるタイマー

	CharData playHeroCharData;						// 主人公のキャラデータ
	/// <summary>
	/// Scratch values shared by Update and SetSkillButton, computed as base + per-level gap ×
	/// level. With an mpCost of 10, a gap of 2 and level 3, the result is 16.
	/// </summary>
	float mpCost;									// スキル使用に必要なMP
	float hpCost;									// スキル使用に必要なHP
	float coolTime;									// プログレスバー(クールタイム)の値

	//色
	Color onColor = new Color (1.0f, 1.0f, 1.0f, 1.0f);
	/// <summary>
	/// A dimmed reddish grey, used when a skill cannot be paid for or no potions remain.
	/// </summary>
	Color offColor = new Color (0.7f, 0.5f, 0.5f, 1.0f);

	// キー操作かどうか
	bool isKeyControl = false;


	/// <summary>
	/// 初期化
	/// </summary>
	void Start () {

		//BattleControlのアタッチを保障
		if ( btlCtrl == null ) {
			// If BattleControl is absent here, the children are still located, but the images and
			// cooldowns are set later by Update.
			GameObject btlCtrlGameObject = GameObject.Find ("BattleControl");
			if ( btlCtrlGameObject != null ) {
				btlCtrl = GameObject.Find("BattleControl").GetComponent<BattleControl> ();
			}
		}

		//各ボタンのゲームオブジェクトを参照
		btnA1 = Utility.FindGameObject (this.gameObject, "BtnProgSkill1A1");
		progIconA1 = Utility.FindGameObject (btnA1, "ProgIcon");
		sprIconA1F = Utility.FindGameObject (progIconA1, "Foreground");
		sprIconA1B = Utility.FindGameObject (progIconA1, "Background");

		btnA2 = Utility.FindGameObject (this.gameObject, "BtnProgSkill2A2");
		progIconA2 = Utility.FindGameObject (btnA2, "ProgIcon");
		sprIconA2F = Utility.FindGameObject (progIconA2, "Foreground");
		sprIconA2B = Utility.FindGameObject (progIconA2, "Background");

		btnA3 = Utility.FindGameObject (this.gameObject, "BtnProgSkill3A3");
		progIconA3 = Utility.FindGameObject (btnA3, "ProgIcon");
		sprIconA3F = Utility.FindGameObject (progIconA3, "Foreground");
		sprIconA3B = Utility.FindGameObject (progIconA3, "Background");

		btnPotion = Utility.FindGameObject (this.gameObject, "BtnProgPotion");
		progIconPotion = Utility.FindGameObject (btnPotion, "ProgIcon");
		sprIconPotionF = Utility.FindGameObject (progIconPotion, "Foreground");
		sprIconPotionB = Utility.FindGameObject (progIconPotion, "Background");
		sprPotionEA = Utility.FindGameObject (btnPotion, "SprPotionNum");

		// Returning here leaves playHeroCharData null. Update makes the two setup calls once the
		// lookup succeeds.
		if ( btlCtrl == null ) {
			return;
		}

		// スキルボタンの背景・アイコン画像を主人公のスキルの保持状態に合わせて変化させる
		SetButtonImages ();

		// Must come after SetButtonImages, which assigns playHeroCharData. Every skill starts the
		// battle fully on cooldown.
		SetAllCoolMax ();
	}

	/// <summary>
	/// 各フレームを更新する
	/// </summary>
	void Update () {

		//BattleControlのアタッチを保障
		if ( btlCtrl == null ) {
			// Uses the same lookup as Start. On success it runs the setup in the same order; while
			// BattleControl is missing, the whole frame is skipped.
			GameObject btlCtrlGameObject = GameObject.Find ("BattleControl");
			if ( btlCtrlGameObject != null ) {
				btlCtrl = GameObject.Find("BattleControl").GetComponent<BattleControl> ();
				SetButtonImages ();
				SetAllCoolMax ();
			} else {
				return;
			}
		}

		//ポーズ画面中
		if ( btlCtrl.IsPause () ) {
			// While paused, all cooldowns freeze and any charge is dropped. The cost tinting,
			// power reset and key handling below still run.
			isCharge = false;

		} else {

			//スキル1のクールタイムのための、スキルボタンゲージの挙動

			if ( playHeroCharData.coolA1 > 0.0f ) {
				// The countdown is clamped to exactly 0 so that the `!= 0.0f` readiness checks
				// elsewhere pass. The slider shows the remaining fraction: a coolTime of 10 with
				// 2.5 s left gives 0.25. The slider is only written while the value is above zero,
				// so its last write is the clamped 0.
				playHeroCharData.coolA1 -= Time.deltaTime;

				if ( playHeroCharData.coolA1 < 0.0f ) {
					playHeroCharData.coolA1 = 0.0f;
				}
				progIconA1.GetComponent<UISlider> ().sliderValue = playHeroCharData.coolA1 / Xmls.Instance.activeEffects [playHeroCharData.skillA1.skillInfo.id].coolTime;
			}

			//スキル2のクールタイムのための、スキルボタンゲージの挙動

			if ( playHeroCharData.coolA2 > 0.0f ) {
				playHeroCharData.coolA2 -= Time.deltaTime;

				if ( playHeroCharData.coolA2 < 0.0f ) {
					playHeroCharData.coolA2 = 0.0f;
				}
				progIconA2.GetComponent<UISlider> ().sliderValue = playHeroCharData.coolA2 / Xmls.Instance.activeEffects [playHeroCharData.skillA2.skillInfo.id].coolTime;
			}

			//スキル3のクールタイムのための、スキルボタンゲージの挙動

			if ( playHeroCharData.coolA3 > 0.0f ) {
				playHeroCharData.coolA3 -= Time.deltaTime;

				if ( playHeroCharData.coolA3 < 0.0f ) {
					playHeroCharData.coolA3 = 0.0f;
				}
				progIconA3.GetComponent<UISlider> ().sliderValue = playHeroCharData.coolA3 / Xmls.Instance.activeEffects [playHeroCharData.skillA3.skillInfo.id].coolTime;
			}

			//ポーションクールタイムのための、ポーションボタンゲージの挙動

			if ( btlCtrl.potionCool > 0.0f ) {
				// The potion cooldown is stored on BattleControl and divided by its potionCoolTime
				// in the same way as the skill cooldowns.
				btlCtrl.potionCool -= Time.deltaTime;

				if ( btlCtrl.potionCool < 0.0f ) {
					btlCtrl.potionCool = 0.0f;
				}
				progIconPotion.GetComponent<UISlider> ().sliderValue = btlCtrl.potionCool / btlCtrl.potionCoolTime;
			}
		}

		//スキルボタンのコストによる色

		int tempLevel = btlCtrl.GetHeroSkillA1 ().level;
		int tempId = btlCtrl.GetHeroSkillA1 ().skillInfo.id;

		mpCost = Xmls.Instance.activeEffects [tempId].mpCost + Xmls.Instance.activeEffects [tempId].mpCostLvupGap * tempLevel;
		hpCost = Xmls.Instance.activeEffects [tempId].hpCost + Xmls.Instance.activeEffects [tempId].hpCostLvupGap * tempLevel;

		if (btlCtrl.CheckPlayHeroCost (mpCost, hpCost) == false) {
			sprIconA1F.GetComponent<UISprite> ().color = offColor;
			sprIconA1B.GetComponent<UISprite> ().color = offColor;
		} else {
			sprIconA1F.GetComponent<UISprite> ().color = onColor;
			sprIconA1B.GetComponent<UISprite> ().color = onColor;
		}

		tempLevel = btlCtrl.GetHeroSkillA2 ().level;
		tempId = btlCtrl.GetHeroSkillA2 ().skillInfo.id;

		mpCost = Xmls.Instance.activeEffects [tempId].mpCost + Xmls.Instance.activeEffects [tempId].mpCostLvupGap * tempLevel;
		hpCost = Xmls.Instance.activeEffects [tempId].hpCost + Xmls.Instance.activeEffects [tempId].hpCostLvupGap * tempLevel;

		if (btlCtrl.CheckPlayHeroCost (mpCost, hpCost) == false) {
			sprIconA2F.GetComponent<UISprite> ().color = offColor;
			sprIconA2B.GetComponent<UISprite> ().color = offColor;
		} else {
			sprIconA2F.GetComponent<UISprite> ().color = onColor;
			sprIconA2B.GetComponent<UISprite> ().color = onColor;
		}

		tempLevel = btlCtrl.GetHeroSkillA3 ().level;
		tempId = btlCtrl.GetHeroSkillA3 ().skillInfo.id;

		mpCost = Xmls.Instance.activeEffects [tempId].mpCost + Xmls.Instance.activeEffects [tempId].mpCostLvupGap * tempLevel;
		hpCost = Xmls.Instance.activeEffects [tempId].hpCost + Xmls.Instance.activeEffects [tempId].hpCostLvupGap * tempLevel;

		if (btlCtrl.CheckPlayHeroCost (mpCost, hpCost) == false) {
			sprIconA3F.GetComponent<UISprite> ().color = offColor;
			sprIconA3B.GetComponent<UISprite> ().color = offColor;
		} else {
			sprIconA3F.GetComponent<UISprite> ().color = onColor;
			sprIconA3B.GetComponent<UISprite> ().color = onColor;
		}

		//ポーション

		sprPotionEA.GetComponent<UISprite> ().spriteName = "ui_town_number0" + btlCtrl.potionEA + "_icon";
		// With no potions left, the potion icon is dimmed. It is not dimmed while the potion is on
		// cooldown.
		if (btlCtrl.potionEA == 0) {
			sprIconPotionF.GetComponent<UISprite> ().color = offColor;
			sprIconPotionB.GetComponent<UISprite> ().color = offColor;
		} else {
			sprIconPotionF.GetComponent<UISprite> ().color = onColor;
			sprIconPotionB.GetComponent<UISprite> ().color = onColor;
		}

		//主人公の基本攻撃に関する処理

		//強化攻撃のカウンタが戻る
		if (Time.time > powerAtkChecker) {
			CharData.SetSmash( btlCtrl.GetPlayHero(), false );
			CharData.SetComboSmash( btlCtrl.GetPlayHero(), false );
			CharData.ResetPowerCount( btlCtrl.GetPlayHero() );
		}

		//強化基本攻撃のチャージ中の処理
		if (isCharge && Time.time > chargeTimer) {
			CharData.SetSmash( btlCtrl.GetPlayHero(), true );

			//基本攻撃強化中の土煙
			if (Time.time > chargeEftTimer) {
				// Limits the dust effect and sound to once every 0.4 s for as long as the charge
				// is held.
				chargeEftTimer = Time.time + 0.4f;
				btlCtrl.CreateSubEffect ( CodeDefine.CASTING_01, 0, btlCtrl.GetPlayHero(), btlCtrl.GetPlayHero(), btlCtrl.GetPlayHero(), false, true, 0.0f, -0.01f, 0.01f );
				btlCtrl.PlaySound (BattleSound.SKILL_SP_1_1);
			}
		}
		//基本攻撃のクールタイム
		if ( attackCool > 0.0f ) {
			attackCool -= Time.deltaTime;
			if ( attackCool < 0.0f ) {
				attackCool = 0.0f;
			}
		}

		//キーボード操作----------------------------

		if (isKeyControl) {
			// The keyboard path uses the same gate as clicks. It skips the pause, silence and stun
			// checks that SkillButtonsClicked makes.
			if (attackCool != 0.0f ||	btlCtrl.GetPlayHero ().GetComponent<CharacterAniController> ().globalCoolTime != 0.0f) {
				return;
			}

			// ↓
			if (Input.GetKeyDown (KeyCode.DownArrow)) {
				// The down arrow triggers the base attack, and left, up and right trigger skills
				// 1, 2 and 3.
				SetBaseAttackButton ();
			}

			// ←
			if (Input.GetKeyDown (KeyCode.LeftArrow)) {
				SetSkillButton (1, btlCtrl.GetHeroSkillA1 ());
			}

			// ↑
			if (Input.GetKeyDown (KeyCode.UpArrow)) {
				SetSkillButton (2, btlCtrl.GetHeroSkillA2 ());
			}

			// →
			if (Input.GetKeyDown (KeyCode.RightArrow)) {
				SetSkillButton (3, btlCtrl.GetHeroSkillA3 ());
			}
		}
	}

	/// <summary>
	/// クールタイムを0%の状態にする
	/// </summary>
	public void SetAllCoolClear() {
	
		// Zeroes all four cooldowns, including the potion, and empties the sliders. It needs
		// playHeroCharData, which SetButtonImages assigns.
		playHeroCharData.coolA1 = 0.0f;
		playHeroCharData.coolA2 = 0.0f;
		playHeroCharData.coolA3 = 0.0f;
		btlCtrl.potionCool = 0.0f;
		progIconA1.GetComponent<UISlider> ().sliderValue = playHeroCharData.coolA1 / Xmls.Instance.activeEffects [playHeroCharData.skillA1.skillInfo.id].coolTime;
		progIconA2.GetComponent<UISlider> ().sliderValue = playHeroCharData.coolA2 / Xmls.Instance.activeEffects [playHeroCharData.skillA2.skillInfo.id].coolTime;
		progIconA3.GetComponent<UISlider> ().sliderValue = playHeroCharData.coolA3 / Xmls.Instance.activeEffects [playHeroCharData.skillA3.skillInfo.id].coolTime;
		progIconPotion.GetComponent<UISlider> ().sliderValue = btlCtrl.potionCool / btlCtrl.potionCoolTime;
	}

	/// <summary>
	/// クールタイムを100%の状態にする
	/// </summary>
	public void SetAllCoolMax() {
		
		// Fills the three skill cooldowns to their full coolTime, so each slider reads 1.
		// potionCool is left as it was; only its slider is redrawn.
		playHeroCharData.coolA1 = Xmls.Instance.activeEffects [playHeroCharData.skillA1.skillInfo.id].coolTime;
		playHeroCharData.coolA2 = Xmls.Instance.activeEffects [playHeroCharData.skillA2.skillInfo.id].coolTime;
		playHeroCharData.coolA3 = Xmls.Instance.activeEffects [playHeroCharData.skillA3.skillInfo.id].coolTime;
		progIconA1.GetComponent<UISlider> ().sliderValue = playHeroCharData.coolA1 / Xmls.Instance.activeEffects [playHeroCharData.skillA1.skillInfo.id].coolTime;
		progIconA2.GetComponent<UISlider> ().sliderValue = playHeroCharData.coolA2 / Xmls.Instance.activeEffects [playHeroCharData.skillA2.skillInfo.id].coolTime;
		progIconA3.GetComponent<UISlider> ().sliderValue = playHeroCharData.coolA3 / Xmls.Instance.activeEffects [playHeroCharData.skillA3.skillInfo.id].coolTime;
		progIconPotion.GetComponent<UISlider> ().sliderValue = btlCtrl.potionCool / btlCtrl.potionCoolTime;
	}

	/// <summary>
	/// 各ボタン画像を主人公の保持する技に応じて変化させる
	/// </summary>
	public void SetButtonImages() {

		//主人公のキャラデータのアタッチ
		playHeroCharData = btlCtrl.GetPlayHero().GetComponent<CharData>();

		//各スキルボタン+ポーションボタン

		if (btlCtrl.GetPlayHero ().GetComponent<CharData> ().skillA1.level > 0) {
			btnA1.SetActive (true);

			UISprite tempSprite = Utility.FindGameObject (progIconA1, "Foreground").GetComponent<UISprite> ();
			tempSprite.spriteName = btlCtrl.GetPlayHero ().GetComponent<CharData> ().skillA1.skillInfo.spriteOffName;
			tempSprite = Utility.FindGameObject (progIconA1, "Background").GetComponent<UISprite> ();
			tempSprite.spriteName = btlCtrl.GetPlayHero ().GetComponent<CharData> ().skillA1.skillInfo.spriteOnName;

		} else {
			btnA1.SetActive (false);
		}

		if (btlCtrl.GetPlayHero ().GetComponent<CharData> ().skillA2.level > 0) {
			btnA2.SetActive (true);

			UISprite tempSprite = Utility.FindGameObject (progIconA2, "Foreground").GetComponent<UISprite> ();
			tempSprite.spriteName = btlCtrl.GetPlayHero ().GetComponent<CharData> ().skillA2.skillInfo.spriteOffName;
			tempSprite = Utility.FindGameObject (progIconA2, "Background").GetComponent<UISprite> ();
			tempSprite.spriteName = btlCtrl.GetPlayHero ().GetComponent<CharData> ().skillA2.skillInfo.spriteOnName;

		} else {
			btnA2.SetActive (false);
		}

		if (btlCtrl.GetPlayHero ().GetComponent<CharData> ().skillA3.level > 0) {
			btnA3.SetActive (true);

			UISprite tempSprite = Utility.FindGameObject (progIconA3, "Foreground").GetComponent<UISprite> ();
			tempSprite.spriteName = btlCtrl.GetPlayHero ().GetComponent<CharData> ().skillA3.skillInfo.spriteOffName;
			tempSprite = Utility.FindGameObject (progIconA3, "Background").GetComponent<UISprite> ();
			tempSprite.spriteName = btlCtrl.GetPlayHero ().GetComponent<CharData> ().skillA3.skillInfo.spriteOnName;

		} else {
			btnA3.SetActive (false);
		}

		// Refreshes the potion count sprite, using the same name pattern as Update.
		sprPotionEA.GetComponent<UISprite> ().spriteName = "ui_town_number0" + btlCtrl.potionEA + "_icon";
	}

	/// <summary>
	/// 選択されたボタンに応じて主人公にスキルを使わせる
	/// </summary>
	/// <param name="sender">Sender.</param>
	private void SkillButtonsClicked(GameObject sender) {

		//ポーズ画面中は無効
		if ( btlCtrl.IsPause() == false ) {

			//沈黙・スタンのときは使えない
			if( btlCtrl.GetPlayHero().GetComponent<CharacterAniController>().GetIsSilence() == false && btlCtrl.GetPlayHero().GetComponent<CharacterAniController>().GetIsStun() == false ) {

				// Both attackCool and the hero's globalCoolTime must be exactly 0. This gate also
				// holds back the potion button.
				if (attackCool != 0.0f || btlCtrl.GetPlayHero ().GetComponent<CharacterAniController> ().globalCoolTime != 0.0f) {
					return;
				}

				//基本攻撃
				if (sender.name == "Button Skill0") {
					SetBaseAttackButton ();
					
					//スキル1
				} else if (sender.name == "BtnProgSkill1A1") {
					SetSkillButton (1, btlCtrl.GetHeroSkillA1 ());
					
					//スキル2
				} else if (sender.name == "BtnProgSkill2A2") {
					SetSkillButton (2, btlCtrl.GetHeroSkillA2 ());
					
					//スキル3
				} else if (sender.name == "BtnProgSkill3A3") {
					SetSkillButton (3, btlCtrl.GetHeroSkillA3 ());
					
					//ポーション
				} else if (sender.name == "BtnProgPotion") {

					//クールタイム確認
					if (btlCtrl.potionCool != 0.0f) {
						btlCtrl.PlaySound (BattleSound.EFT_018_ERORR);
						return;
					}

					//HPが満タン
					if (btlCtrl.GetPlayHero ().GetComponent<CharData> ().hp >= btlCtrl.GetPlayHero ().GetComponent<CharData> ().hpMax) {
						btlCtrl.PlaySound (BattleSound.EFT_018_ERORR);
						return;
					}

					//ポーションの残弾がない
					if (btlCtrl.potionEA == 0) {

						if ( UserData.Instance.tutorialCompleted )
						{
							//金が足りればポーション補充画面を出す
							if (UserData.Instance.getUserGold () >= CodeDefine.POTION_BUY_COST) {
								btlCtrl.OpenPopSelectBuyPotion ();
							} else {
								btlCtrl.OpenPopSelectNoGold();
							}
						}

						//ポーション残弾がないという表示
						btlCtrl.CreateLog (StringText.Init (StringId.Str_NotUsePotion), Color.red);
						btlCtrl.PlaySound (BattleSound.EFT_018_ERORR);
						return;
					}

					//HPが満タンでない
					if (btlCtrl.GetPlayHero ().GetComponent<CharData> ().hp < btlCtrl.GetPlayHero ().GetComponent<CharData> ().hpMax) {

						// Using a potion restarts the potion cooldown, removes one from the stock,
						// counts the use, refreshes the count sprite and then triggers
						// SetPotionEffect.
						btlCtrl.potionCool = btlCtrl.potionCoolTime;
						btlCtrl.potionEA--;
						btlCtrl.potionUse++;
						sprPotionEA.GetComponent<UISprite> ().spriteName = "ui_town_number0" + btlCtrl.potionEA + "_icon";
						btlCtrl.SetPotionEffect ();
					}
				}
				//沈黙・スタンのとき
			} else {
				isCharge = false;
			}
		}
	}

	/// <summary>
	/// 基本攻撃に応じて主人公にスキルを使わせる
	/// </summary>
	private void SetBaseAttackButton() {

		// Any tap ends a charge. The action only happens when attackCool is 0.
		isCharge = false;

		if (attackCool == 0.0f) {


			//牢獄中は強制で通常攻撃
			if (btlCtrl.GetJailCount () != 0) {
				// While jailed, each tap spends one jail count on a forced plain attack and skips
				// the combo and crit logic.
				btlCtrl.SubJailCount ();
				btlCtrl.SetHeroAction (CodeDefine.ATTACK, null, false, 0);
				btlCtrl.PlaySound (BattleSound.EFT_042_ACT_SLOW2);
				return;
			}

			// 連打時は強攻撃を出すよう調整
			int tempPowerCount = CharData.GetPowerCount (btlCtrl.GetPlayHero ());

			//3回攻撃しないと強攻撃のチャージに入らない
			if (tempPowerCount <= 2) {

				//カウンタ値の取得し、攻撃アニメーション変数を調整する
				int atkAni = CharData.GetPowerCount (btlCtrl.GetPlayHero ());

				//バフによるCRI効果
				bool isCriBuff = false;

				// skillGenRate acts as a percentage. Random.Range(0, 1000) returns 0 to 999, so a
				// rate of 15 succeeds for rolls 0 to 149, a 15% chance. A success adds the
				// commander buff. Separately, any commander buff already on the hero also marks a
				// crit, but that scan only runs when the rate is non-zero.
				if( btlCtrl.GetPlayHero ().GetComponent<CharData>().skillGenRate != 0.0f ) {
					if (Random.Range(0, 1000) < btlCtrl.GetPlayHero ().GetComponent<CharData>().skillGenRate*10.0f) {
						isCriBuff = true;

						//コマンダーバフが付与される
						btlCtrl.AddBuff( btlCtrl.GetPlayHero(), CodeDefine.BUFF_COMMANDER, false, CodeDefine.PASSIVE_COMMANDER, 0.0f, Xmls.Instance.passiveEffects[ CodeDefine.PASSIVE_COMMANDER ].buffDuration, btlCtrl.ReturnBuffScale( btlCtrl.GetPlayHero ().GetComponent<CharData>().sizeType, CodeDefine.BUFF_COMMANDER ) );
					}

					//ついていれば発動する
					int hnum = btlCtrl.GetHeroIndex();
					if ( btlCtrl.heroD[hnum].buff != null && btlCtrl.heroD [hnum].buff.Count > 0) {
						for ( int i = btlCtrl.heroD[hnum].buff.Count -1; 0 <= i; i-- ) {
							if ( ((BuffData)btlCtrl.heroD [hnum].buff [i]).buffID == CodeDefine.BUFF_COMMANDER ) {
								isCriBuff = true;
								break;
							}
						}
					}
				}


				if (isCriBuff) {
					// A crit casts SKILL_EARTHBREAK in place of the normal hit, taking 1.25 ×
					// atkSpd of cooldown and restarting the reset window.
					btlCtrl.SetHeroAction ( btlCtrl.ReturnSkillAction (btlCtrl.GetPlayHero (), btlCtrl.GetPlayHero ().GetComponent<CharData>().GetActiveIDToIndex( CodeDefine.SKILL_EARTHBREAK ), 0), btlCtrl.GetPlayHero ().GetComponent<CharData>().GetActive( CodeDefine.SKILL_EARTHBREAK ), false, 0);
					attackCool = playHeroCharData.atkSpd * 1.25f;
					powerAtkChecker = Time.time + resetTime;
					
					
				} else {

					//コンボ判定を調整する処理
					if ( CharData.GetPowerCount ( btlCtrl.GetPlayHero() ) == 0 && CharData.IsComboSmash( btlCtrl.GetPlayHero() ) && Time.time > powerAtkChecker - resetTime*12.0f/20.0f && Time.time <= powerAtkChecker - resetTime*6.0f/20.0f) {
						CharData.SetSmash ( btlCtrl.GetPlayHero(), true );
					}

					//強打フラグが立っていたら、強打を打つ
					if (CharData.IsSmash (btlCtrl.GetPlayHero ())) {
						// A smash uses base skill slot 3 with animation 3, adds the casting effect
						// and costs 1.25 × atkSpd.
						btlCtrl.SetHeroAction ( btlCtrl.ReturnSkillAction (btlCtrl.GetPlayHero (), 0, 3), btlCtrl.GetHeroSkillBase (3), false, 0);
						btlCtrl.CreateSubEffect ( CodeDefine.CASTING_01, 0, btlCtrl.GetPlayHero(), btlCtrl.GetPlayHero(), btlCtrl.GetPlayHero(), false, true, 0.0f, -0.01f, 0.01f );
						attackCool = playHeroCharData.atkSpd * 1.25f;
						powerAtkChecker = Time.time + resetTime;
						
						
						
					} else {
						//通常時
						btlCtrl.SetHeroAction ( btlCtrl.ReturnSkillAction (btlCtrl.GetPlayHero (), 0, atkAni), btlCtrl.GetHeroSkillBase (atkAni), false, 0);
						// A normal hit uses the power count as both animation and base skill
						// index, and costs exactly atkSpd.
						attackCool = playHeroCharData.atkSpd;
						powerAtkChecker = Time.time + resetTime;
					}
				}
			}
		}
	}

	/// <summary>
	/// 選択された番号のスキルボタンに応じて主人公にスキルを使わせる
	/// </summary>
	/// <param name="btn_idx">スキルボタン番号.</param>
	/// <param name="skill">スキル情報.</param>
	private void SetSkillButton(int btn_idx, CharacterSkill skill) {

		//ボタンが押せるかどうか確認
		if (btlCtrl.GetJailCount () != 0) {
			// Skills cannot be used while jailed.
			btlCtrl.PlaySound (BattleSound.EFT_018_ERORR);
			return;
		}

		//スキルレベルに応じた必要コスト
		mpCost = Xmls.Instance.activeEffects [skill.skillInfo.id].mpCost + Xmls.Instance.activeEffects [skill.skillInfo.id].mpCostLvupGap * skill.level;
		hpCost = Xmls.Instance.activeEffects [skill.skillInfo.id].hpCost + Xmls.Instance.activeEffects [skill.skillInfo.id].hpCostLvupGap * skill.level;

		//HPとMPが必要量に足りない
		if (btlCtrl.CheckPlayHeroCost (mpCost, hpCost) == false) {
			// The HP rule needs hp to exceed the cost: with an hpCost of 20, an hp of 20 still
			// counts as too little. If CheckPlayHeroCost rejects the cost but none of these three
			// tests matches, the call returns silently.
			if (btlCtrl.GetPlayHero ().GetComponent<CharData> ().mp < mpCost && btlCtrl.GetPlayHero ().GetComponent<CharData> ().hp < (hpCost + 1)) {
				btlCtrl.CreateLog (StringText.Init (StringId.Str_NotEnoughMpHp), Color.red);
				btlCtrl.PlaySound (BattleSound.EFT_018_ERORR);
				
				//MPが足りない
			} else if (btlCtrl.GetPlayHero ().GetComponent<CharData> ().mp < mpCost) {
				btlCtrl.CreateLog (StringText.Init (StringId.Str_NotEnoughMp), Color.red);
				btlCtrl.PlaySound (BattleSound.EFT_018_ERORR);
				
				//HPが足りない
			} else if (btlCtrl.GetPlayHero ().GetComponent<CharData> ().hp < (hpCost + 1)) {
				btlCtrl.CreateLog (StringText.Init (StringId.Str_NotEnoughHp), Color.red);
				btlCtrl.PlaySound (BattleSound.EFT_018_ERORR);
			}
			
			return;
		}


		//クールタイムとグローバルクールタイムが0ではない場合は戻される
		if (btn_idx == 0) {

		} else if (btn_idx == 1) {

			if (playHeroCharData.coolA1 != 0.0f) {
				btlCtrl.CreateLog (StringText.Init (StringId.Str_NotEnoughCool), Color.red);
				btlCtrl.PlaySound (BattleSound.EFT_018_ERORR);
				return;
			}
			//クールタイムが0だったら

			if (attackCool == 0.0f && btlCtrl.GetPlayHero ().GetComponent<CharacterAniController> ().globalCoolTime == 0.0f) {
				btlCtrl.GetPlayHero ().GetComponent<CharacterAniController> ().globalCoolTime = CharacterAniController.GLOBAL_COOL * 0.6f;

			} else {
				return;
			}

		} else if (btn_idx == 2) {

			if (playHeroCharData.coolA2 != 0.0f) {
				btlCtrl.CreateLog (StringText.Init (StringId.Str_NotEnoughCool), Color.red);
				btlCtrl.PlaySound (BattleSound.EFT_018_ERORR);
				return;
			}
			//クールタイムが0だったら

			if (attackCool == 0.0f && btlCtrl.GetPlayHero ().GetComponent<CharacterAniController> ().globalCoolTime == 0.0f) {
				btlCtrl.GetPlayHero ().GetComponent<CharacterAniController> ().globalCoolTime = CharacterAniController.GLOBAL_COOL * 1.0f;

			} else {
				return;
			}

		} else if (btn_idx == 3) {

			if (playHeroCharData.coolA3 != 0.0f) {
				btlCtrl.CreateLog (StringText.Init (StringId.Str_NotEnoughCool), Color.red);
				btlCtrl.PlaySound (BattleSound.EFT_018_ERORR);
				return;
			}
			//クールタイムが0だったら

			if (attackCool == 0.0f && btlCtrl.GetPlayHero ().GetComponent<CharacterAniController> ().globalCoolTime == 0.0f) {
				btlCtrl.GetPlayHero ().GetComponent<CharacterAniController> ().globalCoolTime = CharacterAniController.GLOBAL_COOL * 1.0f;

			} else {
				return;
			}
		}
		



		// The action is sent with the button index. Skills 1 and 3 then add casting dust and a
		// sound.
		btlCtrl.SetHeroAction ( btlCtrl.ReturnSkillAction(btlCtrl.GetPlayHero(), btn_idx, 0), skill, true, btn_idx);

		//土ぼこり
		if (btn_idx == 1) {
			btlCtrl.CreateSubEffect ( CodeDefine.CASTING_01, 0, btlCtrl.GetPlayHero(), btlCtrl.GetPlayHero(), btlCtrl.GetPlayHero(), false, true, 0.0f, -0.01f, 0.01f );

			btlCtrl.PlaySound (BattleSound.SKILL_SP_1_1);

		} else if (btn_idx == 3) {
			btlCtrl.CreateSubEffect ( CodeDefine.CASTING_02, 0, btlCtrl.GetPlayHero(), btlCtrl.GetPlayHero(), btlCtrl.GetPlayHero(), false, true, 0.0f, -0.01f, 0.01f );

			btlCtrl.PlaySound (BattleSound.SKILL_SP_1_2);
		}
		// After any skill, base attacks wait 1.25 × atkSpd.
		attackCool = playHeroCharData.atkSpd * 1.25f;


		// Records battle statistics: skill 1 adds to a use count, while skills 2 and 3 only set
		// flags.
		if (btn_idx != 0) {
			btlCtrl.isUsedSkill = true;
			if (btn_idx == 1) {
				btlCtrl.usedATSkillCount++;
			} else if (btn_idx == 2) {
				btlCtrl.isUsedASSkill = true;
			} else if (btn_idx == 3) {
				btlCtrl.isUsedSPSkill = true;
			}
		}
	}

	/// <summary>
	/// ボタンが押された時の処理
	/// </summary>
	/// <param name="sender"></param>
	private void SkillButtonsPressed(GameObject sender) {

		//ポーズ画面中と沈黙・スタン中は無効
		if (btlCtrl.IsPause () == false && btlCtrl.GetPlayHero ().GetComponent<CharacterAniController> ().GetIsSilence () == false && btlCtrl.GetPlayHero ().GetComponent<CharacterAniController> ().GetIsStun () == false ) {	

			//基本攻撃
			if (sender.name == "Button Skill0") {
				// Only the base attack button charges. Release clears the charge whatever the
				// pause or status state.
				isCharge = true;
				chargeTimer = Time.time + 1.0f;
			}
		}
	}

	/// <summary>
	/// ボタンが離された時の処理
	/// </summary>
	/// <param name="sender"></param>
	private void SkillButtonsReleased(GameObject sender) {
		
		//基本攻撃
		if (sender.name == "Button Skill0") {
			isCharge = false;
		}
	}

	/// <summary>
	/// 子の全ボタンを押せなくする
	/// </summary>
	public void SetAllButtonFreeze() {
		
		// GetComponentsInChildren without includeInactive skips inactive objects, so the buttons
		// of hidden skills are not disabled here. No re-enable appears in this class.
		UIImageButton[] btns = this.GetComponentsInChildren<UIImageButton> ();
		for (int i = 0; i < btns.Length; i++) {
			btns [i].GetComponent<UIImageButton> ().enabled = false;
		}
	}

	private void OnDestroy() {

		//以下はnullにしないとメモリリークする
		btlCtrl = null;

		btnA1 = null;
		progIconA1 = null;
		sprIconA1F = null;
		sprIconA1B = null;
		btnA2 = null;
		progIconA2 = null;
		sprIconA2F = null;
		sprIconA2B = null;
		btnA3 = null;
		progIconA3 = null;
		sprIconA3F = null;
		sprIconA3B = null;

		btnPotion = null;
		progIconPotion = null;
		sprIconPotionF = null;
		sprIconPotionB = null;
		sprPotionEA = null;

		playHeroCharData = null;
	}
}
