/*
 * Drives one of the hero-swap buttons, linked to two sibling ButtonSwap objects through forwardBtn
 * and backBtn. Each frame it fills in the slot's level digits, HP bar and icons from
 * BattleControl.GetHeroData(myIndex). It also advances its own tag cooldown, and when a swap
 * starts it slides toward a neighbour's base position. A click picks the button whose hero would
 * come in next from heroIndex and the hero count. The swap goes ahead only if that button's
 * cooldown is full. Then all three buttons animate and reset their cooldowns, and BattleControl
 * changes the hero.
 */
using UnityEngine;

public class ButtonSwap : MonoBehaviour {
	private BattleControl btlCtrl;

	public GameObject forwardBtn,backBtn;
	public GameObject myIconHpBar,myIconTagTimeBar,myIconLevel10,myIconLevel1;
	public GameObject btnBackground,tagTimeBackground,tagTimeForeground;

	private int heroIndex;
	/// <summary>
	/// Sets how many frames the slide lasts after StartMoveAni; moveAni counts down from it, and -1
	/// means idle.
	/// </summary>
	public int moveFrame = 5;
	private Vector3 startPos;
	private int moveAni = -1;

	public int myIndex;

	private int heroID = -1;
	private int level, memoLevel = -1;
	private float hp, hpMax;

	/// <summary>
	/// restTime starts at 0 and grows by unpaused frame time up to coolTime, so a fresh button can
	/// only be swapped to after 10 seconds of unpaused play.
	/// </summary>
	private float restTime, coolTime = 10f;

	// Use this for initialization
	void  Start (){
		startPos = GetComponent<Transform>().position;
	}
	
	// Update is called once per frame
	void  Update (){
		if( btlCtrl == null ){
			GameObject obj =  GameObject.Find( "BattleControl" );
			if( obj != null ){
	  			btlCtrl = GameObject.Find( "BattleControl" ).GetComponent<BattleControl>();

				// When the screen rate is at least 1, the base position is shifted by the cut-off
				// margins. For example, with screen width 1600 the rate is 0.5, and a width cut of
				// 96 moves x by 96 * 0.5 / 240 = 0.2.
				if (btlCtrl.GetScreenRate() < 1.0f) {
					startPos = GetComponent<Transform>().position;
				} else {
					float rate = 800.0f / btlCtrl.GetScreenW();
					startPos = new Vector3( GetComponent<Transform>().position.x + (btlCtrl.GetScreenCutW()*rate)/240.0f, GetComponent<Transform>().position.y + (btlCtrl.GetScreenCutH())/240.0f, GetComponent<Transform>().position.z );
				}
			}else{
				return;
			}

			// An empty slot hides its HP bar, level digits and background and shows the base
			// sprite in both tag-time layers. This runs only on the frame BattleControl is first
			// found.
			if( btlCtrl.GetHeroData( myIndex ) == null ){
				NGUITools.SetActive( myIconHpBar ,false );
				NGUITools.SetActive( myIconLevel10 ,false );
				NGUITools.SetActive( myIconLevel1 ,false );
				NGUITools.SetActive( btnBackground ,false );
	
				string soillName = "ui_battle_heroinfo_hero_base";
				tagTimeBackground.GetComponent<UISprite>().spriteName = soillName;
				tagTimeForeground.GetComponent<UISprite>().spriteName = soillName;
			}
		}

		heroIndex = btlCtrl.GetHeroIndex();
		// Each frame while moveAni > 0, the button moves halfway from its position to the target.
		// At 0 it snaps exactly onto the target. With moveFrame 5, a gap of 32 shrinks to 16, 8,
		// 4, 2 and 1, then closes.
		if( moveAni > -1 ){
			Vector3 playerPos;
			// The target is this button's own base position or a neighbour's. Which one depends on
			// the hero count, the active heroIndex and this button's myIndex.
			if( btlCtrl.GetPlayHeroEA () == 2 ) {
				if( heroIndex == 0 ){
					playerPos = startPos;
				}else if( myIndex == 0 ){
					playerPos = backBtn.GetComponent<ButtonSwap>().GetBasePosition();
				}else if( myIndex == 1 ){
					playerPos = forwardBtn.GetComponent<ButtonSwap>().GetBasePosition();
				}else{
					playerPos = startPos;
				}
			} else {
				if( heroIndex == 0 ){
					playerPos = startPos;
				}else if( heroIndex == 1 ){
					playerPos = forwardBtn.GetComponent<ButtonSwap>().GetBasePosition();
				}else{
					playerPos = backBtn.GetComponent<ButtonSwap>().GetBasePosition();
				}
			}
			
			Vector3 nowPos;
			if( moveAni == 0 ){
				nowPos = playerPos;
			}else{
				nowPos = playerPos;
				nowPos.x += (GetComponent<Transform>().position.x - playerPos.x)/2.0f;
				nowPos.y += (GetComponent<Transform>().position.y - playerPos.y)/2.0f;
			}
			
			GetComponent<Transform>().position = nowPos;
			moveAni--;
		}

		if( btlCtrl.GetHeroData( myIndex ) != null ){
			level = btlCtrl.GetHeroData( myIndex ).level;
			// memoLevel starts at -1, so the first frame always draws the digits. Level 27 becomes
			// sprites "ui_battle_heroinfo_levelfont02" and "ui_battle_heroinfo_levelfont07".
			if( memoLevel != level ){
				memoLevel = level;

				string soillName = "ui_battle_heroinfo_levelfont0";
				int level10 = level / 10;
				int level1 = level % 10;
				
				SetNumber( myIconLevel10, soillName, level10 );
				SetNumber( myIconLevel1, soillName, level1 );
			}

			hp = btlCtrl.GetHeroData( myIndex ).hp;
			hpMax = btlCtrl.GetHeroData( myIndex ).hpMax;
			myIconHpBar.GetComponent<UISlider>().sliderValue = hp / hpMax;

			// The sprite setup runs only the first time hero data is seen, because heroID keeps
			// the first nameId read.
			if( heroID == -1 ){
				heroID = btlCtrl.GetHeroData( myIndex ).nameId;
				string spriteName = Xmls.Instance.heroNames[heroID].iconSpriteName;
				string spriteNone = Xmls.Instance.heroNames[heroID].iconSpriteNoneName;

				GetComponentInChildren<UISprite>().spriteName = spriteName;
				GetComponent<UIImageButton>().normalSprite = spriteName;
				GetComponent<UIImageButton>().hoverSprite = spriteName;
				GetComponent<UIImageButton>().pressedSprite = spriteNone;

				btnBackground.GetComponent<UISprite>().spriteName = spriteName;
				tagTimeBackground.GetComponent<UISprite>().spriteName = spriteNone;
				tagTimeForeground.GetComponent<UISprite>().spriteName = spriteName;
			}
		}

		// Cooldown is clamped so restTime ends exactly equal to coolTime; the equality test in
		// OnClick relies on this. For example, at 9.99 plus a 0.02 frame it becomes 10, and the
		// bar reads 1.
		if( !btlCtrl.IsPause() && restTime < coolTime ){
			restTime += Time.deltaTime;
			if( restTime >= coolTime ) restTime = coolTime;
			myIconTagTimeBar.GetComponent<UISlider>().sliderValue = restTime / coolTime;
		}
	}
	
	void  OnClick (){
		if( !btlCtrl.IsPause() ){
			// Clicks are ignored while paused, when this slot has no hero, or when only one hero
			// is in play.
			if( btlCtrl.GetHeroData( myIndex ) == null || btlCtrl.GetPlayHeroEA () == 1 ){
				return;
			}

			GameObject nextHeroBtn;  // このボタンがクリックされて、次に出す英雄のボタンを格納する

			if( btlCtrl.GetPlayHeroEA () == 2 ) {
				if( heroIndex == 0 ){
					if( myIndex == 0 ){
						nextHeroBtn = backBtn;
					}else if( myIndex == 1 ){
						nextHeroBtn = gameObject;
					}else{
						return;
					}
				}else if( myIndex == 0 ){
					nextHeroBtn = forwardBtn;
				}else if( myIndex == 1 ){
					nextHeroBtn = backBtn;
				}else{
					return;
				}
			} else {
				if( heroIndex == 0 ){
					if( myIndex == 0 ){
						nextHeroBtn = backBtn;
					}else if( myIndex == 1 ){
						nextHeroBtn = gameObject;
					}else{
						return;
					}
				}else if( heroIndex == 1 ){
					if( myIndex == 0 ){
						return;
					}else if( myIndex == 1 ){
						nextHeroBtn = backBtn;
					}else{
						nextHeroBtn = gameObject;
					}
				}else{
					if( myIndex == 0 ){
						nextHeroBtn = gameObject;
					}else if( myIndex == 1 ){
						return;
					}else{
						nextHeroBtn = backBtn;
					}
				}
			}

			// The swap needs the incoming button's restTime to equal this button's coolTime, i.e.
			// its cooldown must be full. Otherwise an error log and sound are shown.
			if( coolTime == nextHeroBtn.GetComponent<ButtonSwap>().GetTagCoolTime() ){
				// All three buttons slide and restart their cooldowns together, so no swap is
				// possible for the next coolTime seconds.
				forwardBtn.GetComponent<ButtonSwap>().StartMoveAni();
				StartMoveAni();
				backBtn.GetComponent<ButtonSwap>().StartMoveAni();
				
				GetComponent<ButtonSwap>().SetTagCoolTime();
				forwardBtn.GetComponent<ButtonSwap>().SetTagCoolTime();
				backBtn.GetComponent<ButtonSwap>().SetTagCoolTime();
				
				// The returned index is used by the next OnClick; Update overwrites it from
				// GetHeroIndex each frame.
				heroIndex = btlCtrl.ChangeHero();
				
				// 交代時のエフェクト
				btlCtrl.CreateSubEffect( CodeDefine.CAST_TAG, 0, btlCtrl.GetPlayHero(), btlCtrl.GetPlayHero(), btlCtrl.GetPlayHero(), false, false, 0f, -0.01f, 0 ); 
				btlCtrl.SetKnockback( btlCtrl.GetPlayHero(), CodeDefine.ENEMY );
				btlCtrl.ResetSkillButtonImage();
				btlCtrl.SetPlayHeroAllCoolClear();
				
				UserData.Instance.UserSendMyAchivement( 0,1 );
				UserData.Instance.UserSendMyAchivement( 1,1 );
				UserData.Instance.UserSendMyAchivement( 2,1 );
				UserData.Instance.UserSendMyAchivement( 3,1 );
				btlCtrl.tagCount++;

				btlCtrl.PlaySound( BattleSound.SKILL_SP_2 );
			}else{
				btlCtrl.CreateLog( StringText.Init (StringId.Str_NotEnoughCool), Color.red );
				btlCtrl.PlaySound( BattleSound.EFT_018_ERORR );
			}
		}
	}

	public void StartMoveAni() {
		moveAni = moveFrame;
	}

	public float GetTagCoolTime() {
		return restTime;
	}
	
	public void SetTagCoolTime() {
		restTime = 0f;
	}

	public Vector3 GetBasePosition() {
		return startPos;
	}

	/// <summary>
	/// Sets go's sprite to sprite_file followed by the digit; a negative number is made positive
	/// first.
	/// </summary>
	public void SetNumber( GameObject go, string sprite_file, int num )
	{
		if( num < 0 )
			num *= (-1);
		go.GetComponent<UISprite>().spriteName = sprite_file + num;
	}

	new void OnDestroy(){
		btlCtrl = null;
		forwardBtn = null;
		backBtn = null;
		myIconHpBar = null;
		myIconTagTimeBar = null;
		myIconLevel10 = null;
		myIconLevel1 = null;
		btnBackground = null;
		tagTimeBackground = null;
		tagTimeForeground = null;
	}
}
