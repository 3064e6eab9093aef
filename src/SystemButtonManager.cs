/*
 * Manages the battle system button and the star shop button. Both are dimmed until the tutorial is
 * completed, and their clicks then only show a notice and switch the game mode to GAME_POPPAUSE
 * until the alert is closed. Once BattleControl is found, a check runs once per second in
 * GAME_BATTLE mode. It tests whether the active hero has less than half HP or MP, or whether a
 * soldier is placed while no CHARTYPE_BOT character exists. If so, the star shop button pulses in
 * scale between 0.9 and 1.1.
 */
using UnityEngine;

public class SystemButtonManager : MonoBehaviour {
	private BattleControl btlCtrl;

	private GameObject starShopBtn;

	private bool isBtnBtlShopAni, isBtnBtlShopAniUp;
	/// <summary>
	/// The check timer starts at 1, so the first check runs about one second after BattleControl is
	/// found.
	/// </summary>
	private float btlShopCheckTimer = 1f, aniScale = 1f;

	// Use this for initialization
	void  Awake (){
		starShopBtn = Utility.FindGameObject( gameObject, "Button StarShop" );
	}
	
	// Use this for initialization
	void Start () {
		if( btlCtrl == null ){
			GameObject obj =  GameObject.Find( "BattleControl" );
			if( obj != null ){
				btlCtrl = GameObject.Find( "BattleControl" ).GetComponent<BattleControl>();
			}
		}

		// 튜토리얼 완료 전까지 시스템 버튼 막힘
		if( !UserData.Instance.tutorialCompleted )
		{
			GameObject btnSystem = Utility.FindGameObject( gameObject, "Button System" );
			// Dimming to 0.3 alpha only changes the look; the click handlers check
			// tutorialCompleted themselves.
			Utility.FindGameObject( btnSystem, "Background").GetComponent<UISprite>().alpha = 0.3f;
			Utility.FindGameObject( starShopBtn, "Background").GetComponent<UISprite>().alpha = 0.3f;
		}
	}
	
	// Update is called once per frame
	void Update () {
		if( btlCtrl == null ){
			GameObject obj =  GameObject.Find( "BattleControl" );
			if( obj != null ){
				btlCtrl = GameObject.Find( "BattleControl" ).GetComponent<BattleControl>();
			}else{
				return;
			}
		}else{
			btlShopCheckTimer -= Time.deltaTime;
			if( btlShopCheckTimer < 0f ){
				// 1초마다 체크해서 사용을 추천할 만한 상황이면 아이템 상점 버튼 깜빡이기
				btlShopCheckTimer = 1f;
				// The flag is cleared before each check, so in any mode other than GAME_BATTLE the
				// pulse stops.
				isBtnBtlShopAni = false;

				// 던전전투와 로컬전투에서만 출력
				if( btlCtrl.GetGameMode() == CodeDefine.GAME_BATTLE ){
					// 체력이 절반 이하인지
					if( btlCtrl.GetPlayHero().GetComponent<CharData>().hp < btlCtrl.GetPlayHero().GetComponent<CharData>().hpMax / 2f 
					    || btlCtrl.GetPlayHero().GetComponent<CharData>().mp < btlCtrl.GetPlayHero().GetComponent<CharData>().mpMax / 2f ){
						isBtnBtlShopAni = true;
					}else if( UserData.Instance.mySoldiers != null ){
						// 부활 가능한 캐릭터가 있는지
						for( int i=0 ; i<UserData.Instance.mySoldiers.Count ; i++ ) {
							// Only the first placed soldier matters; the loop ends there whether
							// or not the button is flagged.
							if( UserData.Instance.mySoldiers[i].usedType != CodeDefine.BTLPOS_NONE ) {
								// 초반 부활의 보물이 없을 경우에만
								if( !btlCtrl.CheckArrCharactersType( CodeDefine.CHARTYPE_BOT ) ){
									isBtnBtlShopAni = true;
								}
								break;
							}
						}
					}
				}


				// When nothing is recommended, the scale snaps straight back to 1.
				if( !isBtnBtlShopAni ){
					aniScale = 1f;
					Vector3 scale = starShopBtn.GetComponent<Transform>().localScale;
					scale.x = aniScale;
					scale.y = aniScale;
					starShopBtn.GetComponent<Transform>().localScale = scale;
				}
			}

			// Scale changes by one unit per second. Since the pulse starts shrinking, it goes 1.0
			// to 0.9 in 0.1 s, then 0.9 to 1.1 in 0.2 s, for a full cycle of about 0.4 s.
			if( isBtnBtlShopAni ){
				if( isBtnBtlShopAniUp ){
					aniScale += Time.deltaTime;
					if( aniScale > 1.1f ){
						aniScale = 1.1f;
						isBtnBtlShopAniUp = false;
					}
				}else{
					aniScale -= Time.deltaTime;
					if( aniScale < 0.9f ){
						aniScale = 0.9f;
						isBtnBtlShopAniUp = true;
					}
				}

				Vector3 scale = starShopBtn.GetComponent<Transform>().localScale;
				scale.x = aniScale;
				scale.y = aniScale;
				starShopBtn.GetComponent<Transform>().localScale = scale;
			}
		}
	}

	public void SystemButtonClicked( GameObject sender ) {
		Debug.Log("SystemButtonClicked");

		if( UserData.Instance.tutorialCompleted ) {
			if( !btlCtrl.IsPause() ){
				btlCtrl.CreateBattleOptionUI();
				// The shop click path below opens its UI and blocks the system buttons in the same
				// way.
				btlCtrl.BlockedSystemButtons();
			}

		}else{
			Strings.ShowPopupAlertMsg( gameObject, MsgId.MsgUseNotTutorial );
			// GAME_POPPAUSE lasts until PopupAlertBtnClicked sets the mode back to GAME_BATTLE.
			btlCtrl.SetGameMode( CodeDefine.GAME_POPPAUSE );
		}
	}

	public void StarShopButtonClicked( GameObject sender ) {
		Debug.Log("StarShopButtonClicked");

		if( UserData.Instance.tutorialCompleted ) {
			if( !btlCtrl.IsPause() ){
				btlCtrl.CreateBattleStarShopUI();
				btlCtrl.BlockedSystemButtons();
			}
		}else{
			Strings.ShowPopupAlertMsg( gameObject, MsgId.MsgUseNotTutorial );
			btlCtrl.SetGameMode( CodeDefine.GAME_POPPAUSE );
		}
	}

	private void PopupAlertBtnClicked( GameObject sender ) {
		GameObject popupObj = sender.transform.parent.gameObject;
		PopupAlertManager obj = popupObj.GetComponent("PopupAlertManager") as PopupAlertManager;
		// The mode is set to GAME_BATTLE whatever it was before the alert opened.
		btlCtrl.SetGameMode( CodeDefine.GAME_BATTLE );

		Destroy( obj.uiRoot );
	}

	new void  OnDestroy (){
		btlCtrl = null;

		starShopBtn = null;
	}
}
