/*
 * Drives one tk2d battle-effect sprite: each frame Move shifts it by the speeds from SetShot,
 * fades it out over a distance from SetRange or a duration from SetTimer, and destroys it at the
 * map edges. A child EffectCollision, if there is one, is reset on a fixed cycle so the effect can
 * hit again. Animation frame events, hooked up by SetAnimation, spawn follow-up effects, sounds or
 * a boss through BattleControl. The setters are meant to be called after the object is created and
 * before its frames run, because Update reads the state they store.
 */
using UnityEngine;

public class EffectAniController : MonoBehaviour {

	private BattleControl	btlCtrl;

	private float			myPosX;
	private float			myPosY;
	private float			myPosZ;
	private float			moveX;
	private float			moveY;
	private float			moveZ;
	private float			speedX;
	private float			speedY;
	/// <summary>
	/// Total horizontal distance travelled, always added as a positive amount. It only grows while
	/// maxRange is above zero.
	/// </summary>
	private float			moveRange;
	/// <summary>
	/// A value of zero or below turns off all the range fading and reflection logic in Move.
	/// </summary>
	public	  float			maxRange;
	private	  float			startLifeTime;
	private	  float			lifeTime;
	/// <summary>
	/// Time.time of the next collision reset. SetTimer sets it to 0, so the first timed reset
	/// happens on the first Update.
	/// </summary>
	private	  float			memoCycleTime;
	private	  float			cycleTime;
	public	  GameObject	impactGO;
	public	  GameObject	masterGO;

	private	  int			playType;
	/// <summary>
	/// Start overwrites this with the sprite's own alpha. It then carries over from frame to frame,
	/// because both the lifetime fade and the range fade change it step by step.
	/// </summary>
	private	  float			alpha					= 1f;

	// テクスチャ用
	tk2dAnimatedSprite				animatedSprite;

	// 攻撃跳ね返り用
	private	bool				isReflect;
	/// <summary>
	/// isReflect comes from SetReflectMove. isReflected makes sure speedX is flipped only once.
	/// </summary>
	private	bool				isReflected;

void Start(){
	// テクスチャ設定
	animatedSprite = GetComponent<tk2dAnimatedSprite>();
	// Taking the alpha from the sprite makes the fade start from its prefab value rather than from
	// 1.
	alpha = animatedSprite.color.a;

	// 当り判定のあるサブオブジェクトをみつける
	EffectCollision hoge = GetComponentInChildren<EffectCollision>();
	if( hoge != null ){
		impactGO = hoge.gameObject;
	}
}

void Update(){
	// GameObject.Find returns null when no object has that name, and the chained GetComponent call
	// then throws, so the scene must hold an object named "BattleControl".
	if( btlCtrl == null ){
		btlCtrl = GameObject.Find("BattleControl").GetComponent<BattleControl>();
	}

	// Move runs before the lifetime check, so on the frame an effect expires it still moves one
	// more time.
	Move();

	// 生存時間で処理
	if( lifeTime > 0f ){
		// 生存時間が過ぎたら消える
		if( Time.time > startLifeTime + lifeTime ){
			// On expiry the planted-bomb trigger spawns the bomb cast at its own position before
			// it is destroyed. That is also why the lifetime fade below skips it.
			if( GetComponent<EffectData>() != null && GetComponent<EffectData>().eftID == CodeDefine.SKILL_PLANTEDBOMBTRIGGER ){	// プラントテッドボンバトリガー
				btlCtrl.CreateSubEffect( CodeDefine.CAST_PLANTEDBOMB, GetComponent<EffectData>().eftLevel, masterGO, gameObject, gameObject, false, false, 0f, -0.01f, 0.4f);
			}

			animatedSprite.Stop();
			Destroy( gameObject );
		}
		// 生存時間で消えていく処理（プラントテッドボンバは除く）
		else {
			bool hoge = false;
			if( GetComponent<EffectData>() != null && GetComponent<EffectData>().eftID == CodeDefine.SKILL_PLANTEDBOMBTRIGGER )	hoge = true;

			// プラントテッドボンバトリガーかどうか
			if( hoge == false ){
				// Fraction of the lifetime used so far. For example, with lifeTime 2 and 1 s gone,
				// tim is 0.5. Until 0.9 (1.8 s) alpha rises by 0.1 each frame, and after that it
				// falls by 0.25 each frame. The steps are per frame, so how fast it fades depends
				// on the frame rate.
				float tim = ( Time.time - startLifeTime ) / lifeTime;
				if( tim < 0.9f ){
					alpha += 0.1f;
				}
				else {
					alpha -= 0.25f;
				}

				if( alpha < 0f )	alpha = 0f;
				if( alpha > 1f )	alpha = 1f;
				
				SetAlpha( alpha );			
			}
			
			// サブオブジェクトを持つオブジェクトなら当り判定の周期を持つ
			if( impactGO != null && cycleTime > 0f ){
				// With cycle 0.5 the collider is reset at the first frame, then about every 0.5 s.
				// When cycleTime is 0 it is never reset here.
				if( Time.time > memoCycleTime ){
					memoCycleTime = Time.time + cycleTime;
					
					// インパクトリセット
					impactGO.GetComponent<EffectCollision>().ResetColider();
				}
			}
		}
	}
}

private void Move()
{
	// This position is read before Translate, so the Z target and the map-limit check both use
	// where the object was at the start of this frame.
	myPosX = GetComponent<Transform>().position.x;
	myPosY = GetComponent<Transform>().position.y;
	myPosZ = GetComponent<Transform>().position.z;

	// A negative X scale moves the object toward +X, and a positive scale moves it toward -X. A
	// positive speedX therefore means travel in the facing direction.
	if( GetComponent<Transform>().localScale.x < 0 ){
		moveX = Time.deltaTime * speedX;
	}
	else {
		moveX = -(Time.deltaTime * speedX );
	}

	moveY = Time.deltaTime * speedY;

	// 範囲設定値がセットされていたら
	if( maxRange > 0 ){
		if( moveX < 0f ) {
			moveRange += -moveX;
		}
		else {
			moveRange +=  moveX;
		}

		// 先ほど移動した距離が範囲設定値を越えたら半分消え、折り返して戻る
		if( moveRange > maxRange/2 ) {
			if( isReflect == false ) {
				// 範囲設定値を越えた時点を透明とする1/2で来た道を戻してくる
				alpha = 1 - ( moveRange-(maxRange/2) )/(maxRange/2);
				if( alpha < 0f ) {
					alpha = 0;
					// Destroy takes effect at the end of the frame. The return stops this frame's
					// Translate from running.
					Destroy(gameObject);		// 0になったら消える
					return;
				}
				
				// 透明度を変化させる
				SetAlpha( alpha );
			}
			else {
				// 一回折り返し処理を行えたら折り返し処理は行わない
				if( isReflected == false ) {
					isReflected = true;
					speedX = speedX * -1;
				}
			}
		}
	}


	if( speedY != 0 ){
		// Ｙ軸をもつ飛び道具はＺ軸も同時に使う
		float zPos = btlCtrl.GetPlayHeroBasePosZ()+((myPosY-(btlCtrl.GetPlayHeroBasePosY()-btlCtrl.GetScreenOffsetDown())-btlCtrl.GetPlayHeroBasePosY() )/2);
		if( myPosZ != zPos ){
			moveZ = zPos - myPosZ;
		}
		else {
			moveZ = 0f;
		}
	}

	// moveZ is a field, so when speedY is 0 it keeps its last value, which is 0 unless speedY was
	// set before. Translate moves along the object's local axes, since Space.Self is the default.
	GetComponent<Transform>().Translate( moveX,moveY,moveZ );

	// 移動限界位置に当っていたら消える
	if( myPosX < btlCtrl.GetMapLimitStartW()-100 || myPosX > btlCtrl.GetMapLimitEndW()+100 ){
		Destroy(gameObject);
	}
}



public void SetMasterGameObject( GameObject target ){
	masterGO = target;
}

public void SetReflectMove()
{
	isReflect = true;
}

private void SetAlpha( float alpha ){
	animatedSprite.color = new Color( 1f,1f,1f,alpha );
}

private void SetColor( float r,float g,float b,float a ){
	animatedSprite.color = new Color( r,g,b,a );
}

public void SetAnimation( int play_type ){
	playType = play_type;

	// SetAnimation can be called right after the object is instantiated, before Start has run, so
	// the sprite is looked up here if it is not yet set.
	if( animatedSprite == null ){
		animatedSprite = GetComponent<tk2dAnimatedSprite>();
	}

	animatedSprite.Play("Ani");
	// Only INSTANT effects get the complete callback, which destroys them when the clip ends.
	// Every other effect stays until Move or the lifetime removes it.
	if( play_type == CodeDefine.INSTANT ){
		animatedSprite.animationCompleteDelegate = AnimationCompleteDelegate;
		animatedSprite.animationEventDelegate = AnimationEventDelegate;
	}
	else {
		animatedSprite.animationEventDelegate = AnimationEventDelegate;
	}
}

public void SetShot( float speed_x,float speed_y ){
	speedX = speed_x;
	speedY = speed_y;
}

public void SetRange( float range ){
	maxRange = range;
}

public void SetTimer(float timer,float cycle){
	// A timer of 0 turns off the whole lifetime branch in Update, including the periodic collider
	// resets.
	startLifeTime	= Time.time;
	lifeTime		= timer;
	memoCycleTime	= 0;
	cycleTime		= cycle;
}

public int GetPlayType(){
	return playType;
}

void AnimationCompleteDelegate (tk2dAnimatedSprite sprite, int clipId){
	Destroy(gameObject);
}

void AnimationEventDelegate (tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int frameNum)
{
	// eventInt 1 picks an action by the frame's eventInfo string, and eventInt 2 spawns the boss.
	// These branches need an EffectData on this object.
	if( frame.triggerEvent ) {
		// 0フレームイベントで処理
		if( frame.eventInt == 0 ) {
		}
		// 1フレームイベントで処理
		else if( frame.eventInt == 1 ) {
			float force = 0;
			if( frame.eventInfo == "ArrowWall" ){
				force = Xmls.Instance.activeEffects[CodeDefine.SKILL_MULTYSHOT].moveForce;
				int max = 6;
				// Six arrows are fired. The eighth argument steps through 400, 250, 100, -50, -200
				// and -350.
				for( int i=0;i < max;i++ ) {
					btlCtrl.CreateEffect( CodeDefine.SKILL_MULTYSHOT,GetComponent<EffectData>().eftLevel,masterGO,null, 0f,-0.01f, force, (8f-(i*3)) * 50f, GetComponent<EffectData>().dmgRate, 0.2f);
				}
			}
			else if( frame.eventInfo == "HellFire" ){
				// フェニックス
				force = Xmls.Instance.activeEffects[CodeDefine.SKILL_HELLFIRE].moveForce;
				btlCtrl.CreateEffect( CodeDefine.SKILL_HELLFIRE,GetComponent<EffectData>().eftLevel,masterGO,gameObject, 0f,-0.01f, force, 0f, 1f, 0.4f);
				btlCtrl.PlaySound( BattleSound.SKILL_SP_6 );
			}
			else if( frame.eventInfo == "Earthquake" ){
				// アースクエイク
				if( GetComponent<EffectData>().skillTurn < 2 ){
					if( GetComponent<Transform>().localScale.x < 0 ){
						btlCtrl.CreateEffect( CodeDefine.SKILL_EARTHQUAKE,GetComponent<EffectData>().eftLevel,masterGO,gameObject, 130f,-0.01f, 0f, 0f, 1f, 0.4f, false, 0f, GetComponent<EffectData>().skillTurn+1);
					}
					else {
						btlCtrl.CreateEffect( CodeDefine.SKILL_EARTHQUAKE,GetComponent<EffectData>().eftLevel,masterGO,gameObject, -130f,-0.01f, 0f, 0f, 1f, 0.4f, false, 0f, GetComponent<EffectData>().skillTurn+1);
					}
					btlCtrl.PlaySound( BattleSound.SKILL_1 );
				}
			}
			else if( frame.eventInfo == "FrogStamp" ){
				// フロッグスタンプ
				force = Xmls.Instance.activeEffects[CodeDefine.SKILL_FROGSTAMP].moveForce;
				btlCtrl.CreateSubEffect( CodeDefine.CAST_FROGSTAMP01, GetComponent<EffectData>().eftLevel, masterGO, gameObject, gameObject, false, false, 0f, 0.01f, 0.4f);
				// After the effect is created, the buff fields on its EffectData are overwritten.
				// buffVal = buffPower + level*buffLvupGap, so power 10, level 3 and gap 2 give 16.
				GameObject thisGO = btlCtrl.CreateEffect( CodeDefine.SKILL_FROGSTAMP,GetComponent<EffectData>().eftLevel,masterGO,gameObject, 0f,-0.01f, force, 0f, 1f, 0.4f);
				thisGO.GetComponent<EffectData>().buffType	= Xmls.Instance.activeEffects[CodeDefine.SKILL_FROGSTAMP].buffType;
				thisGO.GetComponent<EffectData>().buffVal	= Xmls.Instance.activeEffects[CodeDefine.SKILL_FROGSTAMP].buffPower + (GetComponent<EffectData>().eftLevel*Xmls.Instance.activeEffects[CodeDefine.SKILL_FROGSTAMP].buffLvupGap);
				thisGO.GetComponent<EffectData>().buffTime	= Xmls.Instance.activeEffects[CodeDefine.SKILL_FROGSTAMP].buffDuration;
				btlCtrl.PlaySound( BattleSound.SKILL_SP_2 );
			}
			else if( frame.eventInfo == "StarVoice" ){
				// スターボイス
				force = Xmls.Instance.activeEffects[CodeDefine.SKILL_STARVOICE].moveForce;
				btlCtrl.CreateSubEffect( CodeDefine.CAST_STARVOICE01, GetComponent<EffectData>().eftLevel, masterGO, gameObject, gameObject, false, false, 0f, 0.01f, 0.4f);
				GameObject thisGO = btlCtrl.CreateEffect( CodeDefine.SKILL_STARVOICE,GetComponent<EffectData>().eftLevel,masterGO,gameObject, 0f,-0.01f, force, 0f, 1f, 0.4f);
				thisGO.GetComponent<EffectData>().buffType	= Xmls.Instance.activeEffects[CodeDefine.SKILL_STARVOICE].buffType;
				thisGO.GetComponent<EffectData>().buffVal	= Xmls.Instance.activeEffects[CodeDefine.SKILL_STARVOICE].buffPower + (GetComponent<EffectData>().eftLevel*Xmls.Instance.activeEffects[CodeDefine.SKILL_STARVOICE].buffLvupGap);
				thisGO.GetComponent<EffectData>().buffTime	= Xmls.Instance.activeEffects[CodeDefine.SKILL_STARVOICE].buffDuration;
				btlCtrl.PlaySound( BattleSound.SKILL_SP_3 );
			}
			else if( frame.eventInfo == "PlantedBomb" ){
				// プラントテッドボンバ
				force = Xmls.Instance.activeEffects[CodeDefine.SKILL_PLANTEDBOMB].moveForce;
				GameObject thisGO = btlCtrl.CreateEffect( CodeDefine.SKILL_PLANTEDBOMB,GetComponent<EffectData>().eftLevel,masterGO,gameObject, 0f,-0.01f, force, 0f, 1f, 0.4f);
				thisGO.GetComponent<EffectData>().buffType	= Xmls.Instance.activeEffects[CodeDefine.SKILL_PLANTEDBOMB].buffType;
				thisGO.GetComponent<EffectData>().buffVal	= Xmls.Instance.activeEffects[CodeDefine.SKILL_PLANTEDBOMB].buffPower + (GetComponent<EffectData>().eftLevel*Xmls.Instance.activeEffects[CodeDefine.SKILL_PLANTEDBOMB].buffLvupGap);
				thisGO.GetComponent<EffectData>().buffTime	= Xmls.Instance.activeEffects[CodeDefine.SKILL_PLANTEDBOMB].buffDuration;
				btlCtrl.PlaySound( BattleSound.SKILL_SP_2 );
			}
			else if( frame.eventInfo == "Icicle" ){
				// アイシクル
				force = Xmls.Instance.activeEffects[CodeDefine.SKILL_ICICLE].moveForce;
				GameObject thisGO = btlCtrl.CreateEffect( CodeDefine.SKILL_ICICLE,GetComponent<EffectData>().eftLevel,masterGO,gameObject, 0f,-0.01f, force, 0f, 1f, 0.4f);
				thisGO.GetComponent<EffectData>().buffType	= Xmls.Instance.activeEffects[CodeDefine.SKILL_ICICLE].buffType;
				thisGO.GetComponent<EffectData>().buffVal	= Xmls.Instance.activeEffects[CodeDefine.SKILL_ICICLE].buffPower + (GetComponent<EffectData>().eftLevel*Xmls.Instance.activeEffects[CodeDefine.SKILL_ICICLE].buffLvupGap);
				thisGO.GetComponent<EffectData>().buffTime	= Xmls.Instance.activeEffects[CodeDefine.SKILL_ICICLE].buffDuration;
				btlCtrl.PlaySound( BattleSound.SKILL_SP_3 );
			}
			else if( frame.eventInfo == "CastHellFireBoss00" ){
				// キャストヘルファイアボス(移動型)
				if( GetComponent<EffectData>().skillTurn < 7 ){
					if( GetComponent<Transform>().localScale.x < 0 ){
						btlCtrl.CreateSubEffect( CodeDefine.CAST_HELLFIREBOSS00, GetComponent<EffectData>().eftLevel, masterGO, gameObject, gameObject, false, false, 200f, 0f, 0.4f, GetComponent<EffectData>().skillTurn+1 );
					}
					else {
						btlCtrl.CreateSubEffect( CodeDefine.CAST_HELLFIREBOSS00, GetComponent<EffectData>().eftLevel, masterGO, gameObject, gameObject, false, false, -200f, 0f, 0.4f, GetComponent<EffectData>().skillTurn+1 );
					}
				}
			}
			else if( frame.eventInfo == "CastHellFireBoss" ){
				// キャストヘルファイアボス
				if( GetComponent<Transform>().localScale.x < 0 ){
					btlCtrl.CreateSubEffect( CodeDefine.CAST_HELLFIREBOSS, GetComponent<EffectData>().eftLevel, masterGO, gameObject, gameObject, false, false, 200f, 0f, 0.4f, GetComponent<EffectData>().skillTurn+1 );
				}
				else {
					btlCtrl.CreateSubEffect( CodeDefine.CAST_HELLFIREBOSS, GetComponent<EffectData>().eftLevel, masterGO, gameObject, gameObject, false, false, -200f, 0f, 0.4f, GetComponent<EffectData>().skillTurn+1 );
				}
			}
			else if( frame.eventInfo == "HellFireBoss" ){
				// ヘルファイアボス
				force = Xmls.Instance.activeEffects[CodeDefine.SKILL_HELLFIREBOSS].moveForce;
				GameObject thisGO = btlCtrl.CreateEffect( CodeDefine.SKILL_HELLFIREBOSS,GetComponent<EffectData>().eftLevel,masterGO,gameObject, 0f,-0.01f, force, 0f, 1f, 0.4f);
				thisGO.GetComponent<EffectData>().buffType	= Xmls.Instance.activeEffects[CodeDefine.SKILL_HELLFIREBOSS].buffType;
				thisGO.GetComponent<EffectData>().buffVal	= Xmls.Instance.activeEffects[CodeDefine.SKILL_HELLFIREBOSS].buffPower + (GetComponent<EffectData>().eftLevel*Xmls.Instance.activeEffects[CodeDefine.SKILL_HELLFIREBOSS].buffLvupGap);
				thisGO.GetComponent<EffectData>().buffTime	= Xmls.Instance.activeEffects[CodeDefine.SKILL_HELLFIREBOSS].buffDuration;
				btlCtrl.PlaySound( BattleSound.SKILL_SP_6 );
			}
			else if( frame.eventInfo == "Reset" ){
				// インパクト消し
				if( impactGO != null ){
					// Reset clears the collider on a chosen animation frame, not on the timed
					// cycle in Update.
					impactGO.GetComponent<EffectCollision>().ResetColider();
				}
			}
		}
		else if( frame.eventInt == 2 ) {
			// The boss ID and level come from BattleControl, not from this effect's data.
			btlCtrl.CreateEnemy( CodeDefine.CHARTYPE_BOSS,btlCtrl.GetBossID(),0,btlCtrl.GetBossLv(),true );
		}
	}
}

void OnDestroy()
{
	// The references are dropped when the object is destroyed, so the destroyed object keeps none
	// of them.
	btlCtrl = null;
	impactGO = null;
	masterGO = null;
	animatedSprite = null;
}


}
