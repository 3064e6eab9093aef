/*
 * A pulsing game-clear overlay that waits for the player to move on. A completed tap (finger down,
 * then up) or the Escape key while no MainReward object exists asks BattleControl for the account
 * UI, swaps the battle music for the win sound and destroys the overlay.
 */
using UnityEngine;

public class EndGameEft : MonoBehaviour {
	
	private BattleControl btlCtrl;
    
    // Timer Variable
    public float endTime = 2.0f;
    private float startTime;
    
    private float alpha;
    private float alphaSpeed = 1.0f;
    /// <summary>
    /// Alpha bounces between these limits at alphaSpeed per second, about 0.35 seconds each way
    /// with the defaults.
    /// </summary>
    private float minLimit = 0.25f;
    private float maxLimit = 0.6f;
    private bool isUp = true;
    
    // Event Variable
    private int scequence = 0;
    
    // Use this for initialization
    void Start () {
		startTime = Time.time;
	}
	
    /// <summary>
    /// Touch handlers are attached only while the component is enabled, so a disabled or destroyed
    /// overlay stops reacting.
    /// </summary>
    void OnEnable(){
        FingerGestures.OnFingerDown += FingerGestures_OnFingerDown;
        FingerGestures.OnFingerUp += FingerGestures_OnFingerUp;
    }

    void OnDisable(){
        FingerGestures.OnFingerDown -= FingerGestures_OnFingerDown;
        FingerGestures.OnFingerUp -= FingerGestures_OnFingerUp;
    }
	
	// Update is called once per frame
	void Update () {
		if (btlCtrl == null){
			btlCtrl = GameObject.Find("BattleControl").GetComponent<BattleControl>();
		}
		
		if (isUp){
            alpha += alphaSpeed * Time.deltaTime;
            if (alpha >= maxLimit){
                alpha = maxLimit;
                isUp = false;
            }
        }
        else{
            alpha -= alphaSpeed * Time.deltaTime;
            if (alpha <= minLimit){
                alpha = minLimit;
                isUp = true;
            }
        }
        GetComponent<tk2dSprite>().color = new Color(1.0f, 1.0f, 1.0f, alpha);
		
		if (Input.GetKey(KeyCode.Escape)){
            if (GameObject.Find("MainReward") != null){
                return;
            }
            NextScreen();
        }
	}
    
    private void NextScreen(){
        btlCtrl.CreateAccountUI(true);
        btlCtrl.StopSound(BattleSound.BGM);
        btlCtrl.StopSound(BattleSound.BGM_007_BATTLE2);
        btlCtrl.PlaySound(BattleSound.EFT_021_BATTLE_WIN);
        Destroy(gameObject);
    }
    
    // Screenをリリースした場合、画面遷移
    // FingerGestures.OnFingerUpイベント中のコード
    void FingerGestures_OnFingerUp(int fingerIndex,
                                Vector2 fingerPos,
                                float timeHeldDown)
    {
        // Only a finger up that follows a finger down leaves the screen. Setting 2 blocks further
        // finger-up calls until the next finger down.
        if (scequence == 1){
            NextScreen();
            scequence = 2;
        }
    }
    
    // Screenをタップした場合、リリース待ちにする
    // FingerGestures.OnFingerDownイベント中のコード
    void FingerGestures_OnFingerDown(int fingerIndex, Vector2 fingerPos)
    {
        // Any finger down anywhere on screen arms the release, because there is no position check.
        scequence = 1;
    }
    
    void OnDestroy(){
        btlCtrl = null;
    }
}
