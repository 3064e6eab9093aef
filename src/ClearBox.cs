/*
 * A treasure box shown after battle. Two seconds after Start it switches to its treasure sprite at
 * half alpha and has BattleControl price it: as a hero box if SetHeroBox ran first, otherwise as a
 * clear box that also gets the game-clear bar. It then fades to full alpha, fades out and destroys
 * itself. Move runs every frame to keep it in bounds and set its depth.
 */
using UnityEngine;

public class ClearBox : MonoBehaviour {

    private BattleControl btlCtrl;
    
    private float myPosX;
    private float myPosY;
    private float myPosZ;
    
    private float moveX;
    private float moveY;
    private float moveZ;
    /// <summary>
    /// Sprite alpha: after the switch it goes 0.5, 0.7 and 0.9, then clamps to 1, taking three
    /// frames in all. It then drops 0.05 per frame and reaches 0 twenty frames later.
    /// </summary>
    private float alpha = 1;
    
    // Timer Variable
    private float startTime;
    
    // Event Variable
    private int scequence;
    
    private string nextSprite = "object_battle_treasure01";

    private bool isHeroBox;
    private int heroLv = 1;

    // Use this for initialization
    void Start () {
        startTime = Time.time;
    }
    
    // Update is called once per frame
    void Update () {
        if (btlCtrl == null){
            btlCtrl = GameObject.Find("BattleControl").GetComponent<BattleControl>();
        }
        
        if (scequence == 0){
            if (Time.time > startTime + 2){
                GetComponent<tk2dSprite>().spriteId = GetComponent<tk2dSprite>().GetSpriteIdByName(nextSprite);
                scequence = 1;
                alpha = 0.5f;
                GetComponent<tk2dSprite>().color = new Color(1, 1, 1, alpha);
                // SetHeroBox has to run before this branch, within the first two seconds, or the
                // box is priced as a clear box and heroLv stays at 1.
                if (isHeroBox == true){
                    btlCtrl.SetHeroBoxPrice(gameObject, heroLv);
                }
                else{
                    btlCtrl.SetClearBoxPrice(gameObject);
                    btlCtrl.CreateGameClearBar();
                }
            }
        }
        else if (scequence == 1){
            alpha += 0.2f;
            if (alpha > 1){ alpha = 1; }
            GetComponent<tk2dSprite>().color = new Color(1, 1, 1, alpha);
            if (alpha >= 1.0f){
                scequence = 2;
            }
        }
        else if (scequence == 2){
            alpha -= 0.05f;
            if (alpha < 0){ alpha = 0; }
            GetComponent<tk2dSprite>().color = new Color(1, 1, 1, alpha);
            if (alpha <= 0.0f){
                Destroy(gameObject);
                // Returning here skips Move once Destroy has been requested.
                return;
            }
        }

        Move();
    }
    
    private void Move(){
        myPosX = GetComponent<Transform>().position.x;
        myPosY = GetComponent<Transform>().position.y;
        myPosZ = GetComponent<Transform>().position.z;
        
        moveX = 0;
        moveY = 0;
        
        //  Map Limit XでのHitチェック
        if (myPosX + moveX < btlCtrl.GetMapLimitStartW() + btlCtrl.GetScreenOffsetLeft()){
            // Each axis is nudged one unit per frame back toward the allowed range rather than
            // snapped into it. The second X check already sees the moveX set by the first.
            moveX = 1;
        }
        if (myPosX + moveX > btlCtrl.GetMapLimitEndW() - btlCtrl.GetScreenOffsetRight()){
            moveX = -1;
        }
        
        //  画面LimitYでのHitチェック
        if (myPosY + moveY < btlCtrl.GetScreenOffsetDown()){
            moveY = 1;
        }
        if (myPosY + moveY > btlCtrl.GetPlayHeroBasePosY() + btlCtrl.GetScreenOffsetUp()){
            moveY = -1;
        }
        
        // モブ位置の奥行き
        float mobBasePosZ = btlCtrl.GetPlayHeroBasePosZ() + (myPosY - (btlCtrl.GetPlayHeroBasePosY() - btlCtrl.GetScreenOffsetDown()) - btlCtrl.GetPlayHeroBasePosY()) / 2;
        // The depth target works out to heroZ + (y - 2*heroY + offsetDown) / 2. With heroZ 0,
        // heroY 100, offsetDown 20 and y 150 it is -15, and moveZ closes the whole gap in this one
        // Translate.
        if (myPosZ != mobBasePosZ){
            moveZ = mobBasePosZ - myPosZ;
        }
        else{
            moveZ = 0;
        }
        
        GetComponent<Transform>().Translate(moveX, moveY, moveZ);
    }
    
    public void SetHeroBox(int hero_lv){
        Debug.Log("---hero_lv=" + hero_lv);
        isHeroBox = true;
        heroLv = hero_lv;
    }

    void OnDestroy(){
        btlCtrl = null;
    }
}
