/*
 * A progress bar that fills from empty to full over endTime seconds of unpaused play while fading
 * in. It then empties, fades out and hands over to BattleControl's game-clear effect before
 * destroying itself.
 */
using UnityEngine;

public class EndGameBar : MonoBehaviour {
	
	private BattleControl btlCtrl;
    private GameObject background;
    
    public float endTime = 5.0f;
    private float playTime;
    
    private float alpha;
	/// <summary>
	/// Alpha change per second, so each fade takes half a second.
	/// </summary>
	private float alphaSpeed = 2;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		if (btlCtrl == null){
			btlCtrl = GameObject.Find("BattleControl").GetComponent<BattleControl>();
		}
		
        if (background == null){
            background = GetComponentInChildren<UISprite>().gameObject;
        }
        
        // While paused nothing advances, because playTime grows only here from Time.deltaTime.
        if (btlCtrl.IsPause() == false){
            playTime += Time.deltaTime;
            float bar;
            
            if (playTime < endTime){
                if (alpha < 1.0f){
                    alpha += alphaSpeed * Time.deltaTime;
                    if (alpha > 1){ alpha = 1; }
                    GetComponent<UISlider>().foreground.GetComponent<UIFilledSprite>().color = new Color(1.0f, 1.0f, 1.0f, alpha);
                    background.GetComponent<UISprite>().color = new Color(1.0f, 1.0f, 1.0f, alpha);
                }

                // With the default endTime of 5, 2.5 seconds of play gives a slider value of 0.5.
                bar = playTime / endTime;
                if (bar <= 0){
                    bar = 0;
                }
                GetComponent<UISlider>().sliderValue = bar;
            }
            else{
                GetComponent<UISlider>().sliderValue = 0;
                
                alpha -= alphaSpeed * Time.deltaTime;
                if (alpha < 0){ alpha = 0; }
                GetComponent<UISlider>().foreground.GetComponent<UIFilledSprite>().color = new Color(1.0f, 1.0f, 1.0f, alpha);
                background.GetComponent<UISprite>().color = new Color(1.0f, 1.0f, 1.0f, alpha);
                if (alpha <= 0.0f){
                    // Reached on the frame the fade-out hits zero, after which the bar is gone.
                    btlCtrl.CreateEftGameClear();
                    Destroy(gameObject);
                }
            }
        }
	}
	
    void OnDestroy(){
        btlCtrl = null;
        background = null;
    }
}
