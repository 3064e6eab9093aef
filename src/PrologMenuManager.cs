/*
 * Runs a chapter's opening prolog before battle. Awake binds panels, sprites and the OK button,
 * loads the chapter and boss cut-in images, and hides the boss and monsters; Start then opens the
 * guide view. Update loads the first text block and four monster sprites once the prolog XML data
 * exists. It also fades the guide in or, in alarm mode, shakes a sphere sprite on a timed cycle
 * that CheckAlarmEnd and CheckAlarmCount report on. OK clicks page through three text blocks, and
 * the last page tells BattleControl to start moving.
 */
using System;
using UnityEngine;

public class PrologMenuManager : MonoBehaviour
{
    private BattleControl btlCtrl;
	
    private GameObject panelProlog;
    
    private GameObject lblText;
    private GameObject btnOK;
    private GameObject sprChapter;
    private GameObject sprBoss;
    
    private GameObject rootMonster;
    private GameObject monster0;
    private GameObject monster1;
    private GameObject monster2;
    private GameObject monster3;
    
    private GameObject panelGuide;
    private GameObject slicedGuide;
    
    private GameObject panelBase;
    
    private GameObject panelAlarm;
    private GameObject sprSphere;
    private GameObject lblGGG;
    
    private GameObject anchorLeft;
    
    private string[] texts;
    
    /// <summary>
    /// Copied from BattleControl.chapter when the texts load; OKButtonClicked reads the later text
    /// blocks from the same entry.
    /// </summary>
    private int chapter = 1;
    
	/// <summary>
	/// Selects the text block being paged: 0 is text0, 1 is text1 with the monsters shown, and 2 is
	/// text2 with the boss shown.
	/// </summary>
	private int scequence;
    private int textIndex;
    
    private int viewMode;
    /// <summary>
    /// Mode values for SetView; BossIntroManager also compares its own mode against MODE_GUIDE_IN.
    /// </summary>
    public static int MODE_GUIDE_IN = 0;
    public static int MODE_ALARM = 1;
    public static int MODE_PROLOGPOP = 2;
    
    private float guideAlphaTimer;
    private float guideAlphaTimeMax = 0.8f;
    
    /// <summary>
    /// Alarm shake state. alarmAni cycles 0 to 2 while shaking, isAlarmWait marks the still phase,
    /// and alarmCount counts phase switches.
    /// </summary>
    private int alarmAni;
    private int alarmCount;
    private float alarmTimer;
    private float alarmTimeMax = 0.4f;
    private bool isAlarmWait;
    private float alarmStartPosX;
	
    private void Awake()
    {
        GameObject anchor = Utility.FindGameObject(this.gameObject, "Anchor");

        // A scene-wide GameObject.Find returns only active objects, so PrologPanel must be active
        // when Awake runs; the same holds for AnchorLeft below.
        panelProlog = GameObject.Find("PrologPanel");
        
        lblText = Utility.FindGameObject(panelProlog, "LblText");
        btnOK = Utility.FindGameObject(panelProlog, "BtnOk");
        sprChapter = Utility.FindGameObject(panelProlog, "SprChapterCut");
        sprBoss = Utility.FindGameObject(panelProlog, "SprBossCut");
        
        rootMonster = Utility.FindGameObject(panelProlog, "rootMonster");
        monster0 = Utility.FindGameObject(rootMonster, "mon0");
        monster1 = Utility.FindGameObject(rootMonster, "mon1");
        monster2 = Utility.FindGameObject(rootMonster, "mon2");
        monster3 = Utility.FindGameObject(rootMonster, "mon3");
        
        panelGuide = Utility.FindGameObject(anchor, "GuidePanel");
        
        slicedGuide = Utility.FindGameObject(panelGuide, "SSprGuideBg");

        panelBase = Utility.FindGameObject(anchor, "BasePanel");

        GameObject anchorTR = Utility.FindGameObject(this.gameObject, "AnchorTR");

        panelAlarm = Utility.FindGameObject(anchorTR, "AlarmPanel");
        
        sprSphere = Utility.FindGameObject(anchorTR, "SprSphere");
        
        lblGGG = Utility.FindGameObject(anchorTR, "LblText");

        anchorLeft = GameObject.Find("AnchorLeft");
        
        UIButtonMessage btnMsg = btnOK.GetComponent<UIButtonMessage>();
        btnMsg.target = this.gameObject;
        btnMsg.functionName = "OKButtonClicked";    
        
        GameObject btlCtrlGO = GameObject.Find("BattleControl");

        if (btlCtrlGO != null)
        {
            btlCtrl = btlCtrlGO.GetComponent<BattleControl>();   
        }
        
        int bossChapter = BattleControl.chapter;
        
        UISprite sprite = sprChapter.GetComponent<UISprite>();
		
        // The atlas name uses the chapter itself, but the sprite names use the chapter minus one:
        // chapter 2 loads the AtlasDungionCut02 atlas with the cut01 sprites.
        sprite.atlas = Utility.GetTownAtlas("AOH_Build/Atlas/Battle/AtlasDungionCut0" + bossChapter);
        sprite.spriteName = "ui_battle_newchapter_op_cut0" + (bossChapter-1);
        
        //NGUIの座標補正
        sprite.MakePixelPerfect();
        
		
        sprite = sprBoss.GetComponent<UISprite>();
        
        sprite.atlas = Utility.GetTownAtlas("AOH_Build/Atlas/Battle/AtlasDungionCut0" + bossChapter);
        sprite.spriteName = "ui_battle_newchapter_op_bosscut0" + (bossChapter - 1);
        
        //NGUIの座標補正
        sprite.MakePixelPerfect();
        
        // Fills the top-right label from the string table once; nothing here changes it later.
        lblGGG.GetComponent<UISysFontLabel>().Text = StringText.Init(StringId.Str_GGG);
        
        //NGUIの座標補正
        lblGGG.GetComponent<UISysFontLabel>().MakePixelPerfect();
        
        // The boss and the monsters stay hidden until OKButtonClicked reaches their text blocks.
        sprBoss.SetActive(false);
        
        rootMonster.SetActive(false);
    }

    private void Start()
    {
        // Start runs after every Awake, so all panels are bound before SetView touches them.
        SetView(MODE_GUIDE_IN);
    }
    
    private void Update()
    {
        // テキスト設定
        if (texts == null && Xmls.Instance.prologs != null)
        {
            // Runs once, when prologs first becomes available; texts stays set afterwards. Each
            // text block is split on '|' into pages, and chapter 1 reads entry 0.
            chapter = BattleControl.chapter;
            
            texts = Xmls.Instance.prologs[chapter - 1].text0.Split('|');
            
            lblText.GetComponent<UISysFontLabel>().Text = texts[0];
            
            //NGUIの座標補正
            lblText.GetComponent<UISysFontLabel>().MakePixelPerfect();
            
            // モンスター設定
            ChangeTk2dSprite(monster0, Xmls.Instance.prologs[chapter - 1].bundlePack0, Xmls.Instance.prologs[chapter - 1].tk2dMonCol0, Xmls.Instance.prologs[chapter - 1].tk2dMonSprite0);
            ChangeTk2dSprite(monster1, Xmls.Instance.prologs[chapter - 1].bundlePack1, Xmls.Instance.prologs[chapter - 1].tk2dMonCol1, Xmls.Instance.prologs[chapter - 1].tk2dMonSprite1);
            ChangeTk2dSprite(monster2, Xmls.Instance.prologs[chapter - 1].bundlePack2, Xmls.Instance.prologs[chapter - 1].tk2dMonCol2, Xmls.Instance.prologs[chapter - 1].tk2dMonSprite2);
            ChangeTk2dSprite(monster3, Xmls.Instance.prologs[chapter - 1].bundlePack3, Xmls.Instance.prologs[chapter - 1].tk2dMonCol3, Xmls.Instance.prologs[chapter - 1].tk2dMonSprite3);
        }
        
        // ガイドのアルファ変更
        if (viewMode == MODE_GUIDE_IN)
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
                // Ramps from 0 at the start to 1 after guideAlphaTimeMax: for example, 0.5 at 0.4
                // s.
                guideAlpha = (1f + ((Time.time - guideAlphaTimer) / guideAlphaTimeMax));

                slicedGuide.GetComponent<UISprite>().alpha = guideAlpha;
            }
        }
        else if (viewMode == MODE_ALARM)
        {
            Vector3 actualPos = sprSphere.GetComponent<Transform>().localPosition;
            // The position uses last frame's alarmAni. Values 0, 1 and 2 give x offsets of +2, 0
            // and -2 from the starting x, so the sprite jitters each frame while shaking and rests
            // at +2 while waiting.
            actualPos.x = alarmStartPosX + ((1-alarmAni) * 2f);
            sprSphere.GetComponent<Transform>().localPosition = actualPos;

            if (isAlarmWait)
            {
                alarmAni = 0;
            }
            else
            {
                alarmAni++;
                if (alarmAni > 2)
                {
                    alarmAni = 0;
                }
            }
            
            // Phases alternate. A switch into waiting lasts alarmTimeMax (0.4 s), and a switch
            // into shaking lasts half of that. Starting with isAlarmWait false gives shake 0.4,
            // wait 0.4, shake 0.2, wait 0.4, shake 0.2, wait 0.4, so alarmCount reaches 6 after
            // about 2 s.
            if (Time.time > alarmTimer)
            {
                if (isAlarmWait)
                {
                    isAlarmWait = false;
                    alarmTimer = Time.time + ((float)alarmTimeMax / 2f);    
                }
                else
                {
                    isAlarmWait = true;
                    alarmTimer = Time.time + alarmTimeMax;    
                }
                
                alarmCount++;
                
                alarmAni = 0;
            }
        }
    }
    
    public void SetView(int mode)
    {
        viewMode = mode;
        
        if (mode == MODE_GUIDE_IN)
        {
            panelGuide.SetActive(true);
            
            panelAlarm.SetActive(false);
            
            panelProlog.SetActive(false);
            
            panelBase.SetActive(false);
            
            anchorLeft.SetActive(false);
            
            guideAlphaTimer = Time.time + guideAlphaTimeMax;
        }
        else if (mode == MODE_ALARM)
        {
            panelGuide.SetActive(true);
            
            panelAlarm.SetActive(true);
            
            panelProlog.SetActive(false);
            
            panelBase.SetActive(false);
            
            anchorLeft.SetActive(false);
         
            // The count restarts here, but isAlarmWait keeps its last value, so that value decides
            // whether the first 0.4 s phase shakes or waits.
            alarmTimer = Time.time + alarmTimeMax;
        
            alarmCount = 0;
            // Recorded before any shake so the jitter is measured from where the sprite was
            // placed.
            alarmStartPosX = sprSphere.GetComponent<Transform>().localPosition.x;
        }
        else
        {
            // Any mode other than guide-in and alarm, such as MODE_PROLOGPOP, shows the prolog
            // text panel, the base panel and the left anchor.
            panelGuide.SetActive(true);
            
            panelAlarm.SetActive(false);
            
            panelProlog.SetActive(true);
            
            panelBase.SetActive(true);
            
            anchorLeft.SetActive(true);
        }
    }
    
    public bool CheckAlarmEnd()
    {
        // Becomes true from the sixth phase switch on.
        if (alarmCount > 5)
        {
            return true;
        }
        
        return false;
    }
    
    public int CheckAlarmCount()
    {
        // Integer division: 3 switches give 1 and 6 give 3, which is roughly one per
        // shake-and-wait pair.
        return alarmCount/2;
    }
    
    private void ChangeTk2dSprite(GameObject target, string bundle_name, string col_name, string sprite_name)
    {
        // The collection is loaded from the named bundle under Packs/MonsterPacks/. Switching to
        // it first, with sprite 0, makes the name lookup on the next line search the new
        // collection.
        tk2dSpriteCollection col = Utility.GetBattleTk2dSpriteCollection(bundle_name, "Packs/MonsterPacks/" + col_name);
        target.GetComponent<tk2dSprite>().SwitchCollectionAndSprite(col.spriteCollection, 0);
        target.GetComponent<tk2dSprite>().spriteId = target.GetComponent<tk2dSprite>().GetSpriteIdByName(sprite_name);
    }
    
    private void OKButtonClicked()
    {
        // texts must already hold text0 from Update; a click before the prolog data loads would
        // find it null.
        if (scequence == 0)
        {
            // Example: if text0 splits into 2 pages, page 0 shows first. The first click shows
            // page 1, and the second click reaches 2 >= 2 and moves on to text1.
            textIndex += 1;
            
            if (textIndex >= texts.Length)
            {   
                texts = Xmls.Instance.prologs[chapter - 1].text1.Split('|');
                
                lblText.GetComponent<UISysFontLabel>().Text = texts[0];
                
                //NGUIの座標補正
                lblText.GetComponent<UISysFontLabel>().MakePixelPerfect();
                
                textIndex = 0;
            
                scequence = 1;
                
                // モンスター表示
                rootMonster.SetActive(true);
            }
            else
            {   
                lblText.GetComponent<UISysFontLabel>().Text = texts[textIndex];
                
                //NGUIの座標補正
                lblText.GetComponent<UISysFontLabel>().MakePixelPerfect();
            }
        }
        else if (scequence == 1)
        {
            textIndex += 1;

            if (textIndex >= texts.Length)
            {   
                texts = Xmls.Instance.prologs[chapter - 1].text2.Split('|');
                
                lblText.GetComponent<UISysFontLabel>().Text = texts[0];
                
                //NGUIの座標補正
                lblText.GetComponent<UISysFontLabel>().MakePixelPerfect();
                
                textIndex = 0;
            
                scequence = 2;
                
                // ボス表示
                sprBoss.SetActive(true);

                // モンスター非表示
                rootMonster.SetActive(false);
            }
            else
            {
                lblText.GetComponent<UISysFontLabel>().Text = texts[textIndex];
                
                //NGUIの座標補正
                lblText.GetComponent<UISysFontLabel>().MakePixelPerfect();
            }
        }
        else
        {
            textIndex += 1;

            if (textIndex >= texts.Length)
            {	
                // The last page of text2 ends the prolog. BattleControl switches to its
                // starting-move mode, the prolog data is released, and this object is destroyed,
                // with OnDestroy running at the end of the frame.
                btlCtrl.SetGameMode(CodeDefine.GAME_STARTING_MOVE);
                
                Xmls.Instance.RemoveBattlePrologs();
                Destroy(this.gameObject);
            }
            else
            {
                lblText.GetComponent<UISysFontLabel>().Text = texts[textIndex];
                
                //NGUIの座標補正
                lblText.GetComponent<UISysFontLabel>().MakePixelPerfect();
            }

        }
    }
    
    private void OnDestroy()
    {
        btlCtrl = null;
        
        panelProlog = null;

        lblText = null;
        btnOK = null;
        
        sprChapter = null;
        sprBoss = null;
        
        rootMonster = null;
        monster0 = null;
        monster1 = null;
        monster2 = null;
        monster3 = null;

        panelGuide = null;
        slicedGuide = null;
        
        panelBase = null;
        
        panelAlarm = null;
        sprSphere = null;
        lblGGG = null;
        
        anchorLeft = null;
        
        texts = null;
        
        // Clearing the fields first lets assets that nothing else references be unloaded. A full
        // garbage collection is then forced.
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }
}
