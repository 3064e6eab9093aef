/*
 * An on-screen joystick for the left half of the screen, driven by FingerGestures touch events. A
 * finger down there places the base at the touch point, clamped away from the edges and scaled
 * into the 800x480 layout space. Finger moves offset the lever within limits from GetLeverYLimit,
 * and finger up or pause hides the joystick and recentres the lever. Other code reads the offset
 * through GetJoystickPowerX and GetJoystickPowerY, which return 0 whenever the lever sits on the
 * base.
 */
using UnityEngine;

public class JoystickControl : MonoBehaviour {
    
    private BattleControl btlCtrl;
    
    public GameObject joystic;
    public GameObject joysticBracket;
    public GameObject joysticLever;
    public Camera mainCamera;
    
    /// <summary>
    /// Lever and base positions are in layout units, and every assignment puts the lever one unit
    /// lower in z than the base.
    /// </summary>
    private Vector3 leverPos;
    private Vector3 basePos;
    
    public float chargeDelay = 0.5f;
    public float chargeTime = 5.0f;

    /// <summary>
    /// The layout size the joystick coordinates use; touch positions are scaled by
    /// baseScreen/screen on each axis.
    /// </summary>
    private float baseScreenW = 800;
    private float baseScreenH = 480;
    private float screenW = 800;
    private float screenH = 480;

    private bool isKeyboard;

    // Use this for initialization
    void Start () {
        // Screen size is read only here, so it stays fixed from Start onward.
        screenW = mainCamera.GetScreenWidth();
        screenH = mainCamera.GetScreenHeight();
    }

    // Update is called once per frame
    void Update () {
        // Update does nothing until a BattleControl object exists in the scene.
        if (btlCtrl == null){
            GameObject battleControl = GameObject.Find("BattleControl");
            if (battleControl != null){
                btlCtrl = GameObject.Find("BattleControl").GetComponent<BattleControl>();
            }
            else{
                return;
            }
        }

        // While paused, the joystick is hidden and the lever recentred on every frame, so the
        // power getters return 0.
        if (btlCtrl.IsPause() == true){
            joysticLever.SetActive(false);
            joysticBracket.SetActive(false);

            // Joystic Clear
            joystic.GetComponent<Transform>().position = basePos;
            leverPos = basePos;
            leverPos.z = basePos.z - 1;
            joysticLever.GetComponent<Transform>().position = leverPos;
        }
        
        if (isKeyboard == true){
            joysticLever.SetActive(true);
            joysticBracket.SetActive(true);
            
            // Joystick Set
            Vector3 joyPos = Vector3.zero;
            joyPos.x = 100 * baseScreenW / screenW;
            joyPos.y = 100 * baseScreenH / screenH;
            joyPos.z = -500;
            basePos = joyPos;
            joystic.GetComponent<Transform>().position = basePos;
            leverPos = basePos;
            
            // キー入力
            leverPos.x = basePos.x;
            leverPos.y = basePos.y;
            if (Input.GetKey(KeyCode.W)){
                leverPos.y = basePos.y + 76;
            }
            if (Input.GetKey(KeyCode.S)){
                leverPos.y = basePos.y - 76;
            }
            if (Input.GetKey(KeyCode.A)){
                leverPos.x = basePos.x - 76;
            }
            if (Input.GetKey(KeyCode.D)){
                leverPos.x = basePos.x + 76;
            }

            leverPos.z = basePos.z - 1;
            joysticLever.GetComponent<Transform>().position = leverPos;
        }
    }
    
    void OnEnable(){
        FingerGestures.OnFingerDown += FingerGestures_OnFingerDown;
        FingerGestures.OnFingerUp += FingerGestures_OnFingerUp;
        FingerGestures.OnFingerMove += FingerGestures_OnFingerMove;
    }

    void OnDisable(){
        FingerGestures.OnFingerDown -= FingerGestures_OnFingerDown;
        FingerGestures.OnFingerUp -= FingerGestures_OnFingerUp;
        FingerGestures.OnFingerMove -= FingerGestures_OnFingerMove;
    }
    
    // タッチイベント
    private void FingerGestures_OnFingerDown(int fingerIndex, Vector2 fingerPos){
        // Touches are ignored before BattleControl has been found and while the game is paused.
        if (btlCtrl != null && btlCtrl.IsPause() == false){

            //  リターンボタンの領域ではジョイスティックを出さない
            if (fingerPos.x < 110 && fingerPos.y > screenH - 150){
                return;
            }
            
            // 左タッチの場合のみ
            if (fingerPos.x < screenW / 2){
                // lever, joystic Set
                joysticLever.SetActive(true);
                // Before becoming the base, the touch point is clamped to at least 80 from the
                // left edge and from the screen middle, and to 70 from the bottom and top.
                joysticBracket.SetActive(true);
                
                // Joystick Set
                if (fingerPos.x < 80){
                    fingerPos.x = 80;
                } else if (fingerPos.x > screenW / 2 - 80){
                    fingerPos.x = screenW / 2 - 80;
                }
                if (fingerPos.y < 70){
                    fingerPos.y = 70;
                } else if (fingerPos.y > screenH - 70){
                    fingerPos.y = screenH - 70;
                }
                // Example: on a 1600x960 screen, a touch at (400, 300) passes the clamps unchanged
                // and becomes a base of (200, 150, -500).
                Vector3 joyPos = (Vector3)fingerPos;
                joyPos.x = fingerPos.x * baseScreenW / screenW;
                joyPos.y = fingerPos.y * baseScreenH / screenH;
                joyPos.z = -500;
                basePos = joyPos;
                joystic.GetComponent<Transform>().position = basePos;
                leverPos = basePos;
                leverPos.z = basePos.z - 1;
                joysticLever.GetComponent<Transform>().position = leverPos;
            }
        }
    }
    
    // タッチ終了イベント
    private void FingerGestures_OnFingerUp(int fingerIndex,
                                Vector2 fingerPos,
                                float timeHeldDown){
        // Hide Joystick
        if (btlCtrl != null && btlCtrl.IsPause() == false){
            // This groups as (left half and lever shown) or no touches remaining. Lifting the last
            // finger anywhere hides the joystick, but lifting a right-half finger while others are
            // still down does not.
            if (fingerPos.x < screenW / 2 && joysticLever.active == true || FingerGestures.Touches.Count == 0){
                joysticLever.SetActive(false);
                joysticBracket.SetActive(false);
                
                // Joystic Clear
                joystic.GetComponent<Transform>().position = basePos;
                leverPos = basePos;
                leverPos.z = basePos.z - 1;
                joysticLever.GetComponent<Transform>().position = leverPos;
            }
        }
    }
    
    // タッチ移動イベント
    private void FingerGestures_OnFingerMove(int fingerIndex, Vector2 fingerPos){
        if (btlCtrl != null && btlCtrl.IsPause() == false){
            if (fingerPos.x < screenW / 2 && joysticLever.active == true){
                // The lever offset is measured in layout units from the base, using the raw finger
                // position without the edge clamps applied to the base.
                float powerX = fingerPos.x * baseScreenW / screenW - basePos.x;
                float powerY = fingerPos.y * baseScreenH / screenH - basePos.y;
                // The Y limit comes from the unclamped X offset; X itself is then capped at 73
                // either way.
                float yLimit = GetLeverYLimit(powerX, powerY);
                
                if (powerY > yLimit){
                    powerY = yLimit;
                } else if (powerY < -yLimit){
                    powerY = -yLimit;
                }
                if (powerX > 73){
                    powerX = 73;
                } else if (powerX < -73){
                    powerX = -73;
                }
                
                // Joystick Reflect
                leverPos.x = basePos.x + powerX;
                leverPos.y = basePos.y + powerY;
                leverPos.z = basePos.z - 1;
                joysticLever.GetComponent<Transform>().position = leverPos;
            }
        }
    }
    
    /// <summary>
    /// Returns how far the lever may move vertically for the slope y/x, from 15 near horizontal up
    /// to 63 near vertical. Each band tests both signs, so the limit is symmetric. Example: x 40
    /// and y 30 give a slope of 0.75, which falls in the 0.91 band, so the limit is 27.
    /// </summary>
    private float GetLeverYLimit(float x, float y){
        float kokei;
        
        // A zero x means straight up or down, and returning here also avoids dividing by zero.
        if (x == 0){
            return 63;
        }
        
        kokei = y / x;
        
        if (kokei > -0.55f && kokei < 0.55f){   // 30~-30
            return 15;
        }
        if (kokei > -0.91f && kokei < 0.91f){   // 45~-45
            return 27;
        }
        if (kokei > -1.28f && kokei < 1.28f){   // 52~-52
            return 38;
        }
        if (kokei > -1.5f && kokei < 1.5f){   // 56~-56
            return 45;
        }
        if (kokei > -2.9f && kokei < 2.9f){   // 71~-71
            return 52;
        }
        if (kokei > -4.8f && kokei < 4.8f){   // 78~-78
            return 59;
        }
        return 63;
    }
    
    // タッチパネルの移動方向からオブジェクトを特定（タッチパネル上にあるオブジェクトに対応）
    private bool CheckContact(Vector2 fingerPos, GameObject targetObject)
    {
        GameObject go = PickObject(fingerPos);
        if (!go || go != targetObject)
            return false;
        return true;
    }
    
    // オブジェクトを特定
    //  タッチパネル上から取得
    //  スクリーン座標にあるオブジェクトを特定
    public GameObject PickObject(Vector2 screenPos)
    {
        // カメラからスクリーン座標にRayを飛ばす
        Ray ray = Camera.main.ScreenPointToRay(screenPos);
     
        // Rayが当たったものを返す
        RaycastHit hit;
        // Casts a ray from Camera.main, not the mainCamera field, and returns the object of the
        // first collider hit, or null on a miss.
        if (Physics.Raycast(ray, out hit)) return hit.collider.gameObject;
        else                               return null;
    }

    public float GetJoystickPowerX(){
        // Full power is reached at 40 layout units, so travel beyond that, up to the 73 X cap,
        // adds nothing. With the limit of 27 from the example above, Y power would be 27/40 =
        // 0.675.
        float num = (leverPos.x - basePos.x) / 40;
        if (num > 1){ num = 1; }
        if (num < -1){ num = -1; }
        return num;
    }

    /// <summary>
    /// Same scaling as X; the largest Y limit, 63, also lies beyond the 40 that gives full power.
    /// </summary>
    public float GetJoystickPowerY(){
        float num = (leverPos.y - basePos.y) / 40;
        if (num > 1){ num = 1; }
        if (num < -1){ num = -1; }

        return num;
    }

    void OnDestroy(){
        btlCtrl = null;
        joystic = null;
        joysticBracket = null;
        joysticLever = null;
        mainCamera = null;
    }
}
