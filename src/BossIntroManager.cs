/*
 * Shows a chapter's boss introduction. Awake binds the child panels, sends the OK button's click
 * to OKButtonClicked, finds BattleControl, loads the chapter's boss cut-in image and opens in
 * guide mode with only the guide panel visible. Update fills the talk label once the intro XML
 * data is available and fades the guide background in. SetView switches which panels are visible.
 * Pressing OK hands control back to BattleControl, drops the intro data and destroys this object;
 * OnDestroy then releases references and unloads unused assets.
 */
using System;
using UnityEngine;

public class BossIntroManager : MonoBehaviour
{
    /// <summary>
    /// OKButtonClicked calls through this reference, so an object named BattleControl must exist
    /// when Awake runs.
    /// </summary>
    private BattleControl btlCtrl;
	
    private GameObject panelTalk;
    private GameObject lblText;
    private GameObject btnOK;
    
    private GameObject panelGuide;
    private GameObject slicedGuide;
    
    private GameObject panelBase;
    
    private GameObject anchorLeft;
    private GameObject sprBoss;
    
    private string[] texts;
    
    private int chapter = 1;
    
	private int scequence;
    private int textIndex;
    
    private int viewMode;
    public static int MODE_GUIDE_IN = 0;
    public static int MODE_BOSSTALK = 1;
    
    /// <summary>
    /// Time.time at which the guide fade-in ends; SetView sets it to the current time plus
    /// guideAlphaTimeMax.
    /// </summary>
    private float guideAlphaTimer;
    private float guideAlphaTimeMax = 0.8f;
	
    private void Awake()
    {
        // ボスイントロ読み込み
        Xmls.Instance.LoadXmlBossIntros();
		
        GameObject anchor = Utility.FindGameObject(this.gameObject, "Anchor");
        
        panelTalk = Utility.FindGameObject(anchor, "TalkPanel");
        
        lblText = Utility.FindGameObject(panelTalk, "LblText");
        btnOK = Utility.FindGameObject(panelTalk, "BtnOk");
        
        panelGuide = Utility.FindGameObject(anchor, "GuidePanel");
        
        slicedGuide = Utility.FindGameObject(panelGuide, "SSprGuideBg");
        
        panelBase = Utility.FindGameObject(anchor, "BasePanel");
        
        anchorLeft = Utility.FindGameObject(this.gameObject, "AnchorLeft");
        sprBoss = Utility.FindGameObject(anchorLeft, "SprCharacter");
        
        // The button finds its handler by name, so renaming OKButtonClicked would leave clicks
        // with no handler.
        UIButtonMessage btnMsg = btnOK.GetComponent<UIButtonMessage>();
        btnMsg.target = this.gameObject;
        btnMsg.functionName = "OKButtonClicked";    
        
        GameObject btlCtrlGO = GameObject.Find("BattleControl");
        if (btlCtrlGO != null)
        {
            btlCtrl = btlCtrlGO.GetComponent<BattleControl>();   
        }
        
        int bossChapter = BattleControl.chapter;
        
        UISprite sprite = sprBoss.GetComponent<UISprite>();
        
        // Both the atlas and the sprite name use the chapter minus one, so chapter 1 loads the
        // AtlasBossIntroCut00 atlas and the bosscut00 sprite.
        sprite.atlas = Utility.GetBattleUIsAtlas("AOH_Battle/UIs/NGUI UIs/Atlas/BossIntro/AtlasBossIntroCut0" + (bossChapter - 1));   
        sprite.spriteName = "ui_battle_bossstage_bosscut0" + (bossChapter - 1);    
		
        //NGUIの座標補正
        sprite.MakePixelPerfect();
        
        // PrologMenuManager.MODE_GUIDE_IN has the same value, 0, as this class's own constant.
        // Only the guide panel is shown, and its fade timer starts.
        SetView(PrologMenuManager.MODE_GUIDE_IN);
    }

    private void Start()
    {
        
    }
    
    private void Update()
    {
        // テキスト設定
        if (texts == null && Xmls.Instance.bossIntros != null)
        {
            // This block runs once: texts stays null until the intro list exists and is set from
            // then on. The chapter's text0 is split on '|' into pages and the first page is shown;
            // chapter 1 reads entry 0.
            chapter = BattleControl.chapter;
            
            texts = Xmls.Instance.bossIntros[chapter -1].text0.Split('|');
            
            lblText.GetComponent<UISysFontLabel>().Text = texts[0];
            
            //NGUIの座標補正
            lblText.GetComponent<UISysFontLabel>().MakePixelPerfect();
        }
        
        // ガイドのアルファ変更
        if (viewMode == PrologMenuManager.MODE_GUIDE_IN)
        {
            float guideAlpha = 1f;

            if (Time.time > guideAlphaTimer)
            {
                if (guideAlpha < 1f)
                {
                    guideAlpha = 1f;

                    slicedGuide.GetComponent<UISprite>().alpha = guideAlpha;
                }
            }
            else
            {
                // Ramps from 0 to 1. guideAlphaTimer is the start time plus 0.8, so at the start
                // this gives 1 + (-0.8 / 0.8) = 0, at 0.4 s it gives 0.5, and at 0.8 s it gives 1.
                guideAlpha = (1f + ((Time.time - guideAlphaTimer) / guideAlphaTimeMax));

                slicedGuide.GetComponent<UISprite>().alpha = guideAlpha;
            }
        }
    }
    
    public void SetView(int mode)
    {
        viewMode = mode;
        
        if (mode == PrologMenuManager.MODE_GUIDE_IN)
        {
            panelGuide.SetActive(true);
            panelTalk.SetActive(false);
            panelBase.SetActive(false);
            anchorLeft.SetActive(false);
            
            guideAlphaTimer = Time.time + guideAlphaTimeMax;
        }
        else
        {
            // Any mode other than guide-in shows the talk panel, the base panel and the boss
            // cut-in alongside the guide.
            panelGuide.SetActive(true);
            panelTalk.SetActive(true);
            panelBase.SetActive(true);
            anchorLeft.SetActive(true);
        }
    }
    
    private void OKButtonClicked()
    {
        // BattleControl is told to move on before the intro data is removed. Destroy takes effect
        // at the end of the frame, and OnDestroy runs then.
        btlCtrl.NextBossIntroScequence();
        
        Xmls.Instance.RemoveBossIntros();
        Destroy(this.gameObject);
    }
    
    private void OnDestroy()
    {
        btlCtrl = null;
		
        panelTalk = null;
        lblText = null;
        btnOK = null;
        
        panelGuide = null;
        slicedGuide = null;
        
        panelBase = null;
        
        anchorLeft = null;
        sprBoss = null;
        
        texts = null;
        
        // Clearing the fields first lets assets that only they held be unloaded. A full garbage
        // collection is then forced.
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }
}
