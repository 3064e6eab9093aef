/*
 * Shows a queue of reward screens (level up, quest, full-quest special reward, achievement, crop
 * grade-up, tutorial) one after another and grants each reward to UserData as its screen is
 * filled. Callers queue views with AddReserveView and then start the sequence, usually through
 * OKButtonClicked. HeroEffectPopupClicked takes the head of the queue, calls InitView to switch
 * panels and play a sound, then calls the matching Set*Data method, which fills the labels and
 * immediately calls a Set*Reward method that changes UserData and sends log commands. When the
 * queue is empty, it restores map or battle control and destroys this object.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine;

/**
 * @brief 報酬表示のメニュー制御クラス
 *
 * ＜説明＞
 * レベルアップ、クエスト、アチーブメント、グレードアップ、
 * チュートリアルの報酬表示と付与を行う。
 */
public class RewardMenuManager : MonoBehaviour
{
    /// <summary>
    /// Selects which panel set InitView shows and how HeroEffectPopupClicked reads the queued data
    /// entry for that view.
    /// </summary>
    public enum ViewMode
    {
        LevelUp,
        Quest,
        QuestSpecial,
        Achivement,
        GradeUp,
        Tutorial,
    }

    // バトルコントロール スクリプト
    private BattleControl btlCtrl;
    // マップマネージャクラス
    private MapManager mapMgr;
    // マップUIマネージャ クラス
    private MapUIManager mapUIMgr;

    /// <summary>
    /// Instance of the Map/ThumbnailFace prefab created for the level-up view; InitView destroys
    /// the previous one before creating another.
    /// </summary>
    private GameObject myThumbnail;     // thumbnail on
    
    // BG 初期化パネル
    private GameObject panelBase = null;
    // BG 初期化パネル
    private GameObject panelBase2 = null;
    // エフェクト 初期化パネル
    private GameObject panelEffect = null;
    // OKボタン
    private GameObject btnOK = null;
    // OKボタン2
    private GameObject btnOK2 = null;
    // タイトルエフェクト
    private GameObject sprTitleEffect = null;

    //
    // レベルアップ場合
    //
    private GameObject panelLevelUpReward = null;
    /// <summary>
    /// The level-up panel reuses the generic LblVal1Num/LblVal2Num names, so these fields map them
    /// to star and gold-ticket values by position only.
    /// </summary>
    private GameObject lblLevel = null;
    private GameObject lblLevelUpStarNum = null;
    private GameObject lblLevelUpGoldNum = null;
    
    //
    // クエスト場合
    //
    private GameObject panelQuestReward = null;
    /// <summary>
    /// The tutorial view reuses these quest labels and fills them from tutorial data.
    /// </summary>
    private GameObject lblQuestExpNum = null;
    private GameObject lblQuestGoldNum = null;
    private GameObject lblQuestStarNum = null;
    private GameObject lblQuestName = null;
    private GameObject lblSubQuestGoalText;
    private GameObject lblSubQuestGoal;
    /// <summary>
    /// Visibility is set per view: SetTutorialData hides it, and SetQuestData shows it only on the
    /// last sub-quest.
    /// </summary>
    private GameObject btnSpecialReward;

    /// <summary>
    /// Children of panelQuestSpecial, found in Awake; of these, SetQuestSpecialData writes only the
    /// two labels.
    /// </summary>
    private GameObject sprRewardItem;
    private GameObject lblRewardNum;
    private GameObject lblRewardItemName;
    private GameObject panelQuestSpecial;

    //
    // アチーブメント達成報酬
    //
    private GameObject panelAchivementReward = null;
    /// <summary>
    /// Under AchivementRewardPanel, LblVal1..4Num hold experience, gold, star and hero-card counts
    /// in that order.
    /// </summary>
    private GameObject lblAchivementExpNum = null;
    private GameObject lblAchivementGoldNum = null;
    private GameObject lblAchivementStarNum = null;
    private GameObject lblAchivementHeroCard = null;
    private GameObject lblAchivementName;
    private GameObject lblAchivementText;

    /// <summary>
    /// Index into Xmls.Instance.achivements used by SetAchivementReward; Awake sets it to -1, so
    /// SetAchivementData must run first to give it a valid index.
    /// </summary>
    private int achivmentIndex;

    //
    // グレードアップ
    //
    private GameObject panelGradeUpReward;
    /// <summary>
    /// The grade-up panel has no LblVal1Num; gold and star use Val2 and Val3 to match the other
    /// panels.
    /// </summary>
    private GameObject lblGradeUpGoldNum;
    private GameObject lblGradeUpStarNum;
    private GameObject lblGradeUpText;
    /// <summary>
    /// Parent of the SprStar0, SprStar1, ... sprites that SetGradeUpData turns on for the product
    /// level.
    /// </summary>
    private GameObject rootSkillLevel;

    // クエスト成功時のデータ
    private QuestData questData;

    // チュートリアル
    private int tutorialIndex;
    /// <summary>
    /// Written by InitView; only read in the OKButtonClicked log message.
    /// </summary>
    private ViewMode selectMode;

    /// <summary>
    /// Set by SetGradeUpData before SetGradeUpReward reads them, so the displayed and granted
    /// amounts are the same.
    /// </summary>
    private int gradeUpRewardGold;
    private int gradeUpRewardStar;

    /// <summary>
    /// While true, OK presses are ignored and Update polls for the hero card popup to close before
    /// advancing the queue.
    /// </summary>
    private bool heroEffectPopuped;

    /// <summary>
    /// reservedView and reservedData are parallel queues: entry i of each belongs to the same view,
    /// so both must always be added and removed together.
    /// </summary>
    private List<ViewMode> reservedView;
    private List<object> reservedData;

    /// <summary>
    /// Drops every cached reference and empties the queues, then asks Unity to unload unused assets
    /// and forces a garbage collection.
    /// </summary>
    void OnDestroy()
    {
        this.btlCtrl = null;
        this.mapMgr = null;
        this.mapUIMgr = null;
        this.panelBase = null;
        this.panelBase2 = null;
        this.panelEffect = null;
        this.btnOK = null;
        this.btnOK2 = null;
        this.sprTitleEffect = null;
        this.panelLevelUpReward = null;
        this.lblLevel = null;
        this.lblLevelUpStarNum = null;
        this.lblLevelUpGoldNum = null;
        this.panelQuestReward = null;
        this.lblQuestExpNum = null;
        this.lblQuestGoldNum = null;
        this.lblQuestStarNum = null;
        this.lblQuestName = null;
        this.lblSubQuestGoalText = null;
        this.lblSubQuestGoal = null;
        this.btnSpecialReward = null;
        this.sprRewardItem = null;
        this.lblRewardNum = null;
        this.lblRewardItemName = null;
        this.panelQuestSpecial = null;
        this.panelAchivementReward = null;
        this.lblAchivementExpNum = null;
        this.lblAchivementGoldNum = null;
        this.lblAchivementStarNum = null;
        this.lblAchivementHeroCard = null;
        this.lblAchivementName = null;
        this.lblAchivementText = null;
        this.panelGradeUpReward = null;
        this.lblGradeUpGoldNum = null;
        this.lblGradeUpStarNum = null;
        this.lblGradeUpText = null;
        this.rootSkillLevel = null;

        // The lists are null only if Awake never ran, so each is checked before clearing.
        if (this.reservedView != null)
        {
            this.reservedView.Clear();
        }
        this.reservedView = null;
        if (this.reservedData != null)
        {
            this.reservedData.Clear();
        }
        this.reservedData = null;

        myThumbnail = null;

        // Runs after the references are nulled so the UI objects they pointed to can be unloaded.
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }
    
    /**
    * @brief Awake
    *
    * @param nonee
    * @return none
    */
    void Awake()
    {
        // 各オブジェクトの取込み
        panelBase = Utility.FindGameObject(this.gameObject, "BasePanel");
        // Both OK buttons are looked up inside their own base panels, because each panel has its
        // own child named btnOK.
        btnOK = Utility.FindGameObject(panelBase, "btnOK");
        sprTitleEffect = Utility.FindGameObject(panelBase, "SprTitleEffect");

        panelBase2 = Utility.FindGameObject(this.gameObject, "Base2Panel");
        btnOK2 = Utility.FindGameObject(panelBase2, "btnOK");

        panelEffect = Utility.FindGameObject(this.gameObject, "EffectPanel");

        //############################################################
        // For Map Travel -- Level UP        
        panelLevelUpReward = Utility.FindGameObject(this.gameObject, "LevelUpRewardPanel");
        // Children are found by name under each panel. Several panels reuse names such as
        // LblVal1Num, so searching under the right parent is what tells them apart.
        lblLevel = Utility.FindGameObject(panelLevelUpReward, "LblLevel");
        lblLevelUpStarNum = Utility.FindGameObject(panelLevelUpReward, "LblVal1Num");
        lblLevelUpGoldNum = Utility.FindGameObject(panelLevelUpReward, "LblVal2Num");
        //############################################################
        // For Map Travel -- Quest
        panelQuestReward = Utility.FindGameObject(this.gameObject, "QuestRewardPanel");
        lblQuestExpNum = Utility.FindGameObject(panelQuestReward, "LblVal1Num");
        lblQuestGoldNum = Utility.FindGameObject(panelQuestReward, "LblVal2Num");
        lblQuestStarNum = Utility.FindGameObject(panelQuestReward, "LblVal3Num");
        lblQuestName = Utility.FindGameObject(panelQuestReward, "LblName");
        lblSubQuestGoalText = Utility.FindGameObject(panelQuestReward, "LblGoalText");
        lblSubQuestGoal = Utility.FindGameObject(panelQuestReward, "LblGoal");

        // Lives inside the quest panel, not the special panel, so it is shown together with the
        // regular quest rewards.
        btnSpecialReward = Utility.FindGameObject(panelQuestReward, "BtnSpecialReward");

        // Sibling of the other reward panels; InitView shows it only for ViewMode.QuestSpecial.
        panelQuestSpecial = Utility.FindGameObject(this.gameObject, "QuestSpecialRewardPanel");
        sprRewardItem = Utility.FindGameObject(panelQuestSpecial, "SprRewardItem");
        lblRewardNum = Utility.FindGameObject(panelQuestSpecial, "LblRewardNum");
        lblRewardItemName = Utility.FindGameObject(panelQuestSpecial, "LblRewardItemName");
        
        //############################################################
        // For Map Travel -- Achivement
        panelAchivementReward = Utility.FindGameObject(this.gameObject, "AchivementRewardPanel");
        lblAchivementExpNum = Utility.FindGameObject(panelAchivementReward, "LblVal1Num");
        lblAchivementGoldNum = Utility.FindGameObject(panelAchivementReward, "LblVal2Num");
        lblAchivementStarNum = Utility.FindGameObject(panelAchivementReward, "LblVal3Num");
        lblAchivementHeroCard = Utility.FindGameObject(panelAchivementReward, "LblVal4Num");
        lblAchivementName = Utility.FindGameObject(panelAchivementReward, "LblAchivementName");
        lblAchivementText = Utility.FindGameObject(panelAchivementReward, "LblText");

        //############################################################
        // For Production Grade Up
        panelGradeUpReward = Utility.FindGameObject(this.gameObject, "GradeUpPanel");
        lblGradeUpGoldNum = Utility.FindGameObject(panelGradeUpReward, "LblVal2Num");
        lblGradeUpStarNum = Utility.FindGameObject(panelGradeUpReward, "LblVal3Num");
        lblGradeUpText = Utility.FindGameObject(panelGradeUpReward, "LblText");
        rootSkillLevel = Utility.FindGameObject(panelGradeUpReward, "SkillLevel");

        // イベント登録
        UIButtonMessage button;
        // Both OK buttons send the OKButtonClicked message to this object through the
        // UIButtonMessage component, so each button press takes the same path as the Escape key in
        // Update.
        button = btnOK.GetComponent<UIButtonMessage>();
        button.target = this.gameObject;
        button.functionName = "OKButtonClicked";
        button = btnOK2.GetComponent<UIButtonMessage>();
        button.target = this.gameObject;
        button.functionName = "OKButtonClicked";

        // The queues are created here, so AddReserveView must not be called before this object's
        // Awake has run.
        reservedView = new List<ViewMode>();
        reservedData = new List<object>();
        // -1 marks that no achievement has been chosen yet.
        achivmentIndex = -1;

        heroEffectPopuped = false;
    }

    /**
    * @brief Start
    *
    * @param nonee
    * @return none
    */
    void Start()
    {
    }

    /**
    * @brief Update
    *
    * @param nonee
    * @return none
    */
    void Update()
    {
        // Once the popup clone named HeroEffectCard(Clone) no longer exists, the next queued view
        // is shown and the flag is cleared, so the queue advances only after the popup closes.
        if (heroEffectPopuped)
        {
            GameObject cObj = GameObject.Find("HeroEffectCard(Clone)");
            if (cObj == null)
            {
                HeroEffectPopupClicked();
                heroEffectPopuped = false;
            }
        }

        // 戻るキーでOKボタン押下扱い
        if (!NetworkManager.CheckNet() && !NetLoad.isNetLoad && Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape acts as OK only when NetworkManager.CheckNet() returns false and
            // NetLoad.isNetLoad is false, so the key does not advance the queue while either check
            // holds.
            OKButtonClicked();
        }
    }

    /// <summary>
    /// 表示予約
    /// </summary>
    /// <param name="mod"></param>
    public void AddReserveView(ViewMode mod, object data)
    {
        // Appends the mode and its payload at the same position. Payload types: LevelUp,
        // Achivement and Tutorial take a numeric string, GradeUp takes
        // "type|productIndex|level|gold|star", and Quest and QuestSpecial take a QuestData. A
        // wrong type makes the cast or int.Parse in HeroEffectPopupClicked throw.
        reservedView.Add(mod);
        reservedData.Add(data);
    }

    /// <summary>
    /// 表示
    /// </summary>
    /// <param name="mod"></param>
    public void InitView(ViewMode mod)
    {
        // Only switches panels, builds the thumbnail and plays sound; the Set*Data method called
        // after it fills the values and grants the reward.
        selectMode = mod;
        UILabel label = null;
        // ---------------------------------------------
        // レベルアップ
        if (mod == ViewMode.LevelUp)
        {
            // LevelUp and QuestSpecial use panelBase with the effect panel; Quest, Tutorial,
            // Achivement and GradeUp use panelBase2 without effects. Exactly one reward panel is
            // active in each branch.
            panelBase.SetActive(true);
            panelBase2.SetActive(false);
            panelEffect.SetActive(true);
            panelLevelUpReward.SetActive(true);
            panelQuestReward.SetActive(false);
            panelQuestSpecial.SetActive(false);
            panelAchivementReward.SetActive(false);
            panelGradeUpReward.SetActive(false);

            // Shows the current user level from UserData; SetLevelUpData later writes to a
            // LblLevel label with the level passed to it.
            lblLevel.GetComponent<UILabel>().text = "Lv." + UserData.Instance.getUserLevel();

            // サムネイル生成
            GameObject photo = Utility.FindGameObject(panelLevelUpReward, "FacePanel");
            GameObject face = Utility.FindGameObject(photo, "SprPhotoGuide");

            // Destroying the old thumbnail first keeps only one face object when several level-ups
            // are queued.
            if (myThumbnail != null)
            {
                GameObject.Destroy(myThumbnail);
            }
            GameObject prefab = (GameObject)Utility.GetTownPrefab("Map/ThumbnailFace");
            myThumbnail = (GameObject)GameObject.Instantiate(prefab, Vector3.zero, Quaternion.identity);
            myThumbnail.GetComponent<MyThumbnail>().SetUrl(AppGlobals.USER_FACE_URL);

            // Parented beside the SprPhotoGuide placeholder and copies its local position with z
            // increased by 1, so it sits directly behind the placeholder.
            myThumbnail.transform.parent = face.transform.parent;

            Vector3 pos = face.transform.localPosition;
            pos.z += 1;
            myThumbnail.transform.localPosition = pos;

            // Scale (6, 1, 6) with rotation (90, 180, 0) sets the size and facing of the prefab's
            // face inside the UI.
            Vector3 scale = new Vector3(6f, 1f, 6f);
            myThumbnail.transform.localScale = scale;

            Quaternion rotate = Quaternion.Euler(new Vector3(90, 180, 0));
            myThumbnail.transform.localRotation = rotate;            
        }
        // ---------------------------------------------
        // クエスト達成
        // チュートリアル達成
        else if ((mod == ViewMode.Quest) ||
                 (mod == ViewMode.Tutorial))
        {
            panelBase.SetActive(false);
            panelBase2.SetActive(true);
            panelEffect.SetActive(false);
            panelLevelUpReward.SetActive(false);
            panelQuestReward.SetActive(true);
            panelQuestSpecial.SetActive(false);
            panelAchivementReward.SetActive(false);
            panelGradeUpReward.SetActive(false);
        }
        // ---------------------------------------------
        // クエスト達成(Special報酬あり）
        else if (mod == ViewMode.QuestSpecial)
        {
            panelBase.SetActive(true);
            panelBase2.SetActive(false);
            panelEffect.SetActive(true);
            panelLevelUpReward.SetActive(false);
            panelQuestReward.SetActive(false);
            panelQuestSpecial.SetActive(true);
            panelAchivementReward.SetActive(false);
            panelGradeUpReward.SetActive(false);
        }
        // ---------------------------------------------
        // アチーブメント
        else if (mod == ViewMode.Achivement)
        {
            panelBase.SetActive(false);
            panelBase2.SetActive(true);
            panelEffect.SetActive(false);
            panelLevelUpReward.SetActive(false);
            panelQuestReward.SetActive(false);
            panelQuestSpecial.SetActive(false);
            panelAchivementReward.SetActive(true);
            panelGradeUpReward.SetActive(false);
        }
        // ---------------------------------------------
        // グレードアップ
        else if (mod == ViewMode.GradeUp)
        {
            panelBase.SetActive(false);
            panelBase2.SetActive(true);
            panelEffect.SetActive(false);
            panelLevelUpReward.SetActive(false);
            panelQuestReward.SetActive(false);
            panelQuestSpecial.SetActive(false);
            panelAchivementReward.SetActive(false);
            panelGradeUpReward.SetActive(true);
        }

        // SE + BGM
        if (mod == ViewMode.LevelUp)
        {
            // The presence of an object named "Map Manager" decides map versus battle context. The
            // branch also caches mapMgr/mapUIMgr or btlCtrl, which HeroEffectPopupClicked later
            // uses to choose how to hand control back.
            GameObject fld = GameObject.Find("Map Manager");
            if (fld != null)
            {
                this.mapMgr = fld.GetComponent<MapManager>();
                this.mapUIMgr = GameObject.Find("Map Main UI").GetComponent<MapUIManager>();
                this.mapUIMgr.PlaySound(MapSound.EFT_068_LEVELUP);
            }
            else
            {
                // With no map manager, an object named "BattleControl" is expected to exist.
                GameObject fld2 = GameObject.Find("BattleControl");
                this.btlCtrl = fld2.GetComponent<BattleControl>();
                this.btlCtrl.PlaySound(BattleSound.EFT_068_LEVELUP);
            }
        }
        else
        {
            // Same context check as the level-up case; only the sound ids differ (REWARD on the
            // map, EFT_021_BATTLE_WIN in battle).
            GameObject fld = GameObject.Find("Map Manager");
            if (fld != null)
            {
                this.mapMgr = fld.GetComponent<MapManager>();
                this.mapUIMgr = GameObject.Find("Map Main UI").GetComponent<MapUIManager>();
                this.mapUIMgr.PlaySound(MapSound.REWARD);
            }
            else
            {
                GameObject fld2 = GameObject.Find("BattleControl");
                this.btlCtrl = fld2.GetComponent<BattleControl>();
                this.btlCtrl.PlaySound(BattleSound.EFT_021_BATTLE_WIN);
            }
        }
    }

    /// <summary>
    /// レベルアップに伴う
    /// </summary>
    /// <param name="level"></param>
    public void SetLevelUpData(int level)
    {
        UILabel label = null;
        // Finds the level-up panel and its children by name again instead of using the fields
        // cached in Awake.
        GameObject panel = Utility.FindGameObject(this.gameObject, "LevelUpRewardPanel");
        GameObject lblT = Utility.FindGameObject(panelLevelUpReward, "LblLevelUpText");
        // The header text comes from StringText.Init(StringId.Str_LevelUp); MakePixelPerfect then
        // resizes the label.
        lblT.GetComponent<UISysFontLabel>().Text = StringText.Init(StringId.Str_LevelUp);
        lblT.GetComponent<UISysFontLabel>().MakePixelPerfect();

        GameObject obj = Utility.FindGameObject(panel, "LblLevel");
        label = obj.GetComponent<UILabel>();
        // Level text uses the parameter, but both reward values below use the current UserData
        // level.
        label.text = "LV. " + level;
        // 報酬値
        label = Utility.FindGameObject(panel, "LblVal1Num").GetComponent<UILabel>();
        // Star reward is 1 plus one more for every full 20 levels, using integer division. Level
        // 19 gives 1 and level 45 gives 1 + 45/20 = 3. This must match rewardStar in
        // SetUserLevelUpReward, which does the same calculation.
        label.text = Utility.GetMoneyFormatString(1 + 1 * (UserData.Instance.getUserLevel() / 20));
        label = Utility.FindGameObject(panel, "LblVal2Num").GetComponent<UILabel>();
        // One gold ticket is shown at levels divisible by 5 (for example 45 shows +1, 46 shows
        // +0), matching the grant in SetUserLevelUpReward.
        if ((UserData.Instance.getUserLevel() % 5) == 0)
        {
            label.text = "+1";
        }
        else
        {
            label.text = "+0";
        }

        // The reward is granted when the screen is filled, not when OK is pressed.
        SetUserLevelUpReward();
    }

    /// <summary>
    /// アチーブメント獲保酬に伴う
    /// </summary>
    /// <param name="achivIndex"></param>
    public void SetAchivementData(int achivIndex)
    {
        // Stored before the reward call, because SetAchivementReward reads this field instead of
        // taking a parameter.
        achivmentIndex = achivIndex;
        
        UILabel label = null;

        // achivIndex indexes the achievements array directly; an out-of-range value throws here
        // before any reward is granted.
        lblAchivementName.GetComponent<UISysFontLabel>().Text = Xmls.Instance.achivements[achivIndex].title;
        lblAchivementText.GetComponent<UISysFontLabel>().Text = Xmls.Instance.achivements[achivIndex].text;

        // 報酬値
        label = lblAchivementExpNum.GetComponent<UILabel>();
        label.text = Utility.GetMoneyFormatString(Xmls.Instance.achivements[achivIndex].rewardExp);
        label = lblAchivementGoldNum.GetComponent<UILabel>();
        label.text = Utility.GetMoneyFormatString(Xmls.Instance.achivements[achivIndex].rewardGold);
        label = lblAchivementStarNum.GetComponent<UILabel>();
        label.text = Utility.GetMoneyFormatString(Xmls.Instance.achivements[achivIndex].rewardStar);
        label = lblAchivementHeroCard.GetComponent<UILabel>();
        // Hero-card count has a "+" prefix and no money formatting, unlike the other three values.
        label.text = "+" + Xmls.Instance.achivements[achivIndex].rewardHeroNum;

        // Grants experience, gold, star and gold tickets as soon as the screen is filled.
        SetAchivementReward();
    }

    /// <summary>
    /// チュートリアル達成に伴う
    /// </summary>
    /// <param name="tutoIndex"></param>
    public void SetTutorialData(int tutoIndex)
    {
        Debug.Log("SetTutorialData tutoIndex = " + tutoIndex);
        // Stored so SetTutorialReward can fetch the same tutorial entry again.
        tutorialIndex = tutoIndex;
        XmlData.XmlTutorials xmlTuto = Xmls.Instance.GetTutorial(tutorialIndex);

        UILabel label = null;
        UISprite sprite = null;

        lblQuestName.GetComponent<UISysFontLabel>().Text = xmlTuto.tutoQuestName;
        // Tutorial screens never offer the special reward button.
        btnSpecialReward.SetActive(false);

        // Splitting on '|' and joining with newlines turns each '|' into a line break, with no
        // trailing newline. "A|B|C" becomes "A\nB\nC"; text with no '|' is unchanged.
        string[] texts = xmlTuto.tutoQuestText.Split(new char[] { '|' });
        string strWk = string.Empty;
        int wk = 0;
        foreach (string text in texts)
        {
            strWk += text;
            if (wk < texts.Length - 1)
            {
                strWk += "\n";
            }
            wk += 1;
        }
        lblSubQuestGoalText.GetComponent<UISysFontLabel>().Text = strWk;

        texts = xmlTuto.tutoQuestGoal.Split(new char[] { '|' });
        strWk = string.Empty;
        wk = 0;
        foreach (string text in texts)
        {
            strWk += text;
            if (wk < texts.Length - 1)
            {
                strWk += "\n";
            }
            wk += 1;
        }
        // A goal value of exactly "0" means no goal text, so the label is left empty.
        if (strWk == "0")
        {
            lblSubQuestGoal.GetComponent<UISysFontLabel>().Text = string.Empty;
        }
        else
        {
            lblSubQuestGoal.GetComponent<UISysFontLabel>().Text = strWk;
        }
        
        label = lblQuestExpNum.GetComponent<UILabel>();
        label.text = Utility.GetMoneyFormatString(xmlTuto.rewardExp);
        label = lblQuestGoldNum.GetComponent<UILabel>();
        label.text = Utility.GetMoneyFormatString(xmlTuto.rewardGold);
        label = lblQuestStarNum.GetComponent<UILabel>();
        label.text = Utility.GetMoneyFormatString(xmlTuto.rewardStar);

        // The tutorial reward is applied now, while the screen is being filled.
        SetTutorialReward();
    }

    /// <summary>
    /// 攻略成功に伴う
    /// </summary>
    /// <param name="qd"></param>
    public void SetQuestData(QuestData qd)
    {
        // Saved in a field because SetSubQuestReward reads questData instead of taking it as a
        // parameter.
        questData = qd;

        // The quest number is converted into array positions through Xmls lookups, because quests
        // and subQuests are flat arrays.
        int questArrayIndex = Xmls.Instance.GetQuestArrayIndex(questData.questNo);
        XmlData.XmlQuests xmlQuest = Xmls.Instance.quests[questArrayIndex];

        int subQuestIndex = Xmls.Instance.GetSubQuestIndex(questData.questNo, questData.subQuestNo);
        XmlData.XmlSubQuests xmlSubQuest = Xmls.Instance.subQuests[subQuestIndex];

        int subQuestNum = Xmls.Instance.GetSubQuestNumForQuestNo(qd.questNo);
        // This setting does not last, because the sub-quest check below sets the button's
        // visibility again.
        if (xmlQuest.specialRewardName == "none")
        {
            btnSpecialReward.SetActive(false);
        }
        else
        {
            btnSpecialReward.SetActive(true);
        }

        UILabel label = null;
        // subQuestNo is 0-based, so adding 1 gives a 1-based count. Sub-quest 2 of a 3-step quest
        // shows "Title (3 / 3)".
        lblQuestName.GetComponent<UISysFontLabel>().Text = xmlQuest.titleText + " (" + (questData.subQuestNo + 1) + " / " + subQuestNum + ")";
        // Every sub-quest except the last hides the button. Finishing the last one (subQuestNo ==
        // subQuestNum - 1) shows it and queues a QuestSpecial view at the end of the queue. The
        // caller in HeroEffectPopupClicked has already read reservedData[0], so the parallel lists
        // stay aligned.
        if (questData.subQuestNo < (subQuestNum - 1))
        {
            btnSpecialReward.SetActive(false);
        }
        else
        {
            btnSpecialReward.SetActive(true);
            // 全クリアなら特別報酬ビュー
            AddReserveView(ViewMode.QuestSpecial, qd);
        }

        // Both labels are cleared first because the loop appends to them. Each goal adds one line,
        // such as "3 / 5"; goalAchivement needs at least as many entries as the sub-quest has
        // goals.
        lblSubQuestGoalText.GetComponent<UISysFontLabel>().Text = string.Empty;
        lblSubQuestGoal.GetComponent<UISysFontLabel>().Text = string.Empty;
        for (int i = 0; i < xmlSubQuest.goals.Length; i++)
        {
            lblSubQuestGoalText.GetComponent<UISysFontLabel>().Text +=
                xmlSubQuest.goals[i].goalText + "\n";
            lblSubQuestGoal.GetComponent<UISysFontLabel>().Text +=
                questData.goalAchivement[i] + " / " + xmlSubQuest.goals[i].goalNum + "\n";
        }

        label = lblQuestExpNum.GetComponent<UILabel>();
        label.text = Utility.GetMoneyFormatString(xmlSubQuest.rewardExp);
        label = lblQuestGoldNum.GetComponent<UILabel>();
        label.text = Utility.GetMoneyFormatString(xmlSubQuest.rewardGold);
        label = lblQuestStarNum.GetComponent<UILabel>();
        label.text = Utility.GetMoneyFormatString(xmlSubQuest.rewardStar);

        // Grants the sub-quest reward and sends the log and progress commands while the screen is
        // being filled.
        SetSubQuestReward();
    }

    /// <summary>
    /// クエスト全クリの特別報酬
    /// </summary>
    /// <param name="qd"></param>
    public void SetQuestSpecialData(QuestData qd)
    {
        // Only xmlQuest.specialRewardText is used below; the index lookups match SetQuestData.
        questData = qd;

        int questArrayIndex = Xmls.Instance.GetQuestArrayIndex(questData.questNo);
        XmlData.XmlQuests xmlQuest = Xmls.Instance.quests[questArrayIndex];

        int subQuestIndex = Xmls.Instance.GetSubQuestIndex(questData.questNo, questData.subQuestNo);
        XmlData.XmlSubQuests xmlSubQuest = Xmls.Instance.subQuests[subQuestIndex];

        int subQuestNum = Xmls.Instance.GetSubQuestNumForQuestNo(qd.questNo);

        UILabel label = null;
        UISprite sprite = null;

        lblRewardItemName.GetComponent<UISysFontLabel>().Text = xmlQuest.specialRewardText;

        label = lblRewardNum.GetComponent<UILabel>();
        // The count label always reads "/1", matching the single gold ticket granted by
        // SetQuestCardReward.
        label.text = "/1";

        SetQuestCardReward();
    }

    /// <summary>
    /// 作物 グレードアップに伴う
    /// </summary>
    public void SetGradeUpData(BdProductType type, int productIndex, int pLevel, int gold, int star)
    {
        // Stored in fields so SetGradeUpReward grants the same amounts that are shown.
        gradeUpRewardGold = gold;
        gradeUpRewardStar = star;
        UILabel label = null;
        UISprite sprite = null;
        string name = string.Empty;

        sprite = Utility.FindGameObject(panelGradeUpReward, "SprProdcutIcon").GetComponent<UISprite>();
        // The product type picks the data table (crops, woods, stocks or stones) for the icon
        // atlas, sprite and name. For any other type the sprite keeps its previous look and the
        // name stays empty.
        if (type == BdProductType.Crop)
        {
            sprite.atlas = Utility.GetTownAtlas(Xmls.Instance.crops[productIndex].atlasName);
            sprite.spriteName = Xmls.Instance.crops[productIndex].spriteName;
            name = Xmls.Instance.crops[productIndex].name;
        }
        else if (type == BdProductType.Wood)
        {
            sprite.atlas = Utility.GetTownAtlas(Xmls.Instance.woods[productIndex].atlasName);
            sprite.spriteName = Xmls.Instance.woods[productIndex].spriteName;
            name = Xmls.Instance.woods[productIndex].name;
        }
        else if (type == BdProductType.Stock)
        {
            sprite.atlas = Utility.GetTownAtlas(Xmls.Instance.stocks[productIndex].atlasName);
            sprite.spriteName = Xmls.Instance.stocks[productIndex].spriteName;
            name = Xmls.Instance.stocks[productIndex].name;
        }
        else if (type == BdProductType.Stone)
        {
            sprite.atlas = Utility.GetTownAtlas(Xmls.Instance.stones[productIndex].atlasName);
            sprite.spriteName = Xmls.Instance.stones[productIndex].spriteName;
            name = Xmls.Instance.stones[productIndex].name;
        }
        sprite.MakePixelPerfect();

        // Turns on pLevel stars named SprStar0 up to SprStar(pLevel-1). pLevel 3 lights SprStar0,
        // 1 and 2, and 0 lights none. Stars are only turned on here, never reset to off.
        for (int i = 0; i < pLevel; i++)
        {
            sprite = Utility.FindGameObject(rootSkillLevel, "SprStar" + i).GetComponent<UISprite>();
            sprite.spriteName = "ui_buildinfo_make_skilllevel_icon_on";
        }

        // Text is the product name, a space, the level number, then the localized Str_ProdutUp
        // text.
        lblGradeUpText.GetComponent<UISysFontLabel>().Text = name + " " + pLevel + StringText.Init(StringId.Str_ProdutUp);
        label = lblGradeUpGoldNum.GetComponent<UILabel>();
        label.text = Utility.GetMoneyFormatString(gradeUpRewardGold);
        label = lblGradeUpStarNum.GetComponent<UILabel>();
        label.text = Utility.GetMoneyFormatString(gradeUpRewardStar);

        SetGradeUpReward();
    }

    /// <summary>
    /// Applies the reward for achivmentIndex to UserData, then sends CMD028 logs. A gold entry is
    /// always sent, and a star entry only when the star reward is non-zero. The "before" value is
    /// the new total minus the reward; for example, 1,000 gold after a 200 reward logs 800 → +200 →
    /// 1,000.
    /// </summary>
    public void SetAchivementReward()
    {
        Debug.Log("--SetAchivementReward");
        
        UserData.Instance.UserExpChange(Xmls.Instance.achivements[achivmentIndex].rewardExp);
        UserData.Instance.UserGoldChange(Xmls.Instance.achivements[achivmentIndex].rewardGold);
        UserData.Instance.UserStarChange(Xmls.Instance.achivements[achivmentIndex].rewardStar);
        // Hero-card rewards are added to the gold ticket count; there is no UserData change method
        // for them, so it reads the value and writes it back.
        UserData.Instance.setUserGoldTicket(UserData.Instance.getUserGoldTicket() + Xmls.Instance.achivements[achivmentIndex].rewardHeroNum);

        // ユーザーログ記録
        NetworkManager.CMD028(AppGlobals.HUB_USER_ID, UserData.Instance.getUserLevel(), (int)UserData.Instance.userExp,
            NetworkManager.ACT_ID_ACHIVEMENT_REWARD, NetLog.Init(NetLogId.AchivementReward), 0, "None", NetworkManager.ASSET_GOLD, NetLog.Init(NetLogId.Gold),
            UserData.Instance.getUserGold() - Xmls.Instance.achivements[achivmentIndex].rewardGold, Xmls.Instance.achivements[achivmentIndex].rewardGold, UserData.Instance.getUserGold(),
            string.Empty);
        if (Xmls.Instance.achivements[achivmentIndex].rewardStar != 0)
        {
            NetworkManager.CMD028(AppGlobals.HUB_USER_ID, UserData.Instance.getUserLevel(), (int)UserData.Instance.userExp,
                NetworkManager.ACT_ID_ACHIVEMENT_REWARD, NetLog.Init(NetLogId.AchivementReward), 0, "None", NetworkManager.ASSET_STAR, NetLog.Init(NetLogId.Star),
                UserData.Instance.getUserStar() - Xmls.Instance.achivements[achivmentIndex].rewardStar, Xmls.Instance.achivements[achivmentIndex].rewardStar, UserData.Instance.getUserStar(),
                NetworkManager.CODE_DEFALT);
        }
    }

    /// <summary>
    /// Gets the tutorial entry again by tutorialIndex and grants experience, gold and star. It
    /// always sends both gold and star log entries, even when an amount is zero, using the same
    /// total-minus-reward "before" value.
    /// </summary>
    public void SetTutorialReward()
    {
        Debug.Log("--SetTutorialReward");

        XmlData.XmlTutorials xmlTutorial = Xmls.Instance.GetTutorial(tutorialIndex);

        UserData.Instance.UserExpChange(xmlTutorial.rewardExp);
        UserData.Instance.UserGoldChange(xmlTutorial.rewardGold);
        UserData.Instance.UserStarChange(xmlTutorial.rewardStar);

        // ユーザーログ記録
        NetworkManager.CMD028(AppGlobals.HUB_USER_ID, UserData.Instance.getUserLevel(), (int)UserData.Instance.userExp,
            NetworkManager.ACT_ID_TUTORIAL_REWARD, NetLog.Init(NetLogId.TutorialReward), 0, "None", NetworkManager.ASSET_GOLD, NetLog.Init(NetLogId.Gold),
            UserData.Instance.getUserGold() - xmlTutorial.rewardGold, xmlTutorial.rewardGold, UserData.Instance.getUserGold(),
            string.Empty);
        NetworkManager.CMD028(AppGlobals.HUB_USER_ID, UserData.Instance.getUserLevel(), (int)UserData.Instance.userExp,
            NetworkManager.ACT_ID_TUTORIAL_REWARD, NetLog.Init(NetLogId.TutorialReward), 0, "None", NetworkManager.ASSET_STAR, NetLog.Init(NetLogId.Star),
            UserData.Instance.getUserStar() - xmlTutorial.rewardStar, xmlTutorial.rewardStar, UserData.Instance.getUserStar(),
            NetworkManager.CODE_DEFALT);
    }

    /// <summary>
    /// Grants the current sub-quest reward from questData, logs gold and star with CMD028, then
    /// reports progress with CMD030. SetQuestData must have set questData before this runs.
    /// </summary>
    public void SetSubQuestReward()
    {
        Debug.Log("--SetSubQuestReward");

        int subQuestIndex = Xmls.Instance.GetSubQuestIndex(questData.questNo, questData.subQuestNo);
        XmlData.XmlSubQuests xmlSubQuest = Xmls.Instance.subQuests[subQuestIndex];

        UserData.Instance.UserExpChange(xmlSubQuest.rewardExp);
        UserData.Instance.UserGoldChange(xmlSubQuest.rewardGold);
        UserData.Instance.UserStarChange(xmlSubQuest.rewardStar);

        // ユーザーログ記録
        NetworkManager.CMD028(AppGlobals.HUB_USER_ID, UserData.Instance.getUserLevel(), (int)UserData.Instance.userExp,
            NetworkManager.ACT_ID_QUEST_REWARD, NetLog.Init(NetLogId.QuestReward), 0, "None", NetworkManager.ASSET_GOLD, NetLog.Init(NetLogId.Gold),
            UserData.Instance.getUserGold() - xmlSubQuest.rewardGold, xmlSubQuest.rewardGold, UserData.Instance.getUserGold(),
            string.Empty);
        NetworkManager.CMD028(AppGlobals.HUB_USER_ID, UserData.Instance.getUserLevel(), (int)UserData.Instance.userExp,
            NetworkManager.ACT_ID_QUEST_REWARD, NetLog.Init(NetLogId.QuestReward), 0, "None", NetworkManager.ASSET_STAR, NetLog.Init(NetLogId.Star),
            UserData.Instance.getUserStar() - xmlSubQuest.rewardStar, xmlSubQuest.rewardStar, UserData.Instance.getUserStar(),
            NetworkManager.CODE_DEFALT);

        // ユーザー進捗記録
        string goal1 = "0";
        // Each goal string is "achieved/target" when that goal exists and "0" otherwise; only the
        // first two goals are reported.
        if (questData.goalAchivement != null && questData.goalAchivement.Length >= 1)
        {
            goal1 = questData.goalAchivement[0] + "/" + xmlSubQuest.goals[0].goalNum;
        }
        string goal2 = "0";
        if (questData.goalAchivement != null && questData.goalAchivement.Length >= 2)
        {
            goal2 = questData.goalAchivement[1] + "/" + xmlSubQuest.goals[1].goalNum;
        }
        // sortId 9999 is reported as Battle, 9998 as Social, and any other value as Town.
        string category = "Town";
        if (questData.sortId == 9999)
        {
            category = "Battle";
        }
        else if (questData.sortId == 9998)
        {
            category = "Social";
        }
        // Sends a '|' separated record: 1, quest number, sub-quest number, category, sub-quest
        // title, 1, goal1, goal2. For example "1|12|0|Town|Title|1|3/5|0".
        NetworkManager.CMD030("" + 1 + "|" + questData.questNo + "|" + questData.subQuestNo + "|" + category + "|" +
            xmlSubQuest.titleText + "|" + 1 + "|" + goal1 + "|" + goal2 + "");

    }

    /// <summary>
    /// 特別報酬のゴールドチケット
    /// </summary>
    public void SetQuestCardReward()
    {
        // Adds exactly one gold ticket for clearing a whole quest. The log entry uses the gold
        // asset with amount 0 and equal before and after values, because gold does not change.
        Debug.Log("--SetQuestCardReward");

        UserData.Instance.setUserGoldTicket(UserData.Instance.getUserGoldTicket() + 1);

        // ユーザーログ記録
        NetworkManager.CMD028(AppGlobals.HUB_USER_ID, UserData.Instance.getUserLevel(), (int)UserData.Instance.userExp,
            NetworkManager.ACT_ID_QUEST_REWARD, NetLog.Init(NetLogId.QuestReward), 0, "None", NetworkManager.ASSET_GOLD, NetLog.Init(NetLogId.Gold),
            UserData.Instance.getUserGold(), 0, UserData.Instance.getUserGold(),
            NetworkManager.CODE_DEFALT);
    }

    /// <summary>
    /// 作物 グレードアップ報酬
    /// </summary>
    public void SetGradeUpReward()
    {
        // Grants the amounts stored by SetGradeUpData and logs gold and star with the new total
        // minus the reward as the "before" value.
        Debug.Log("--SetGradeUpReward");

        UserData.Instance.UserGoldChange(gradeUpRewardGold);
        UserData.Instance.UserStarChange(gradeUpRewardStar);

        // ユーザーログ記録
        NetworkManager.CMD028(AppGlobals.HUB_USER_ID, UserData.Instance.getUserLevel(), (int)UserData.Instance.userExp,
            NetworkManager.ACT_ID_GRADEUP_REWARD, NetLog.Init(NetLogId.GradeUpReward), 0, "None", NetworkManager.ASSET_GOLD, NetLog.Init(NetLogId.Gold),
            UserData.Instance.getUserGold() - gradeUpRewardGold, gradeUpRewardGold, UserData.Instance.getUserGold(),
            string.Empty);
        NetworkManager.CMD028(AppGlobals.HUB_USER_ID, UserData.Instance.getUserLevel(), (int)UserData.Instance.userExp,
            NetworkManager.ACT_ID_GRADEUP_REWARD, NetLog.Init(NetLogId.GradeUpReward), 0, "None", NetworkManager.ASSET_STAR, NetLog.Init(NetLogId.Star),
            UserData.Instance.getUserStar() - gradeUpRewardStar, gradeUpRewardStar, UserData.Instance.getUserStar(),
            NetworkManager.CODE_DEFALT);
    }

    /// <summary>
    /// レベルアップ報酬
    /// </summary>
    public void SetUserLevelUpReward()
    {
        // Repeats the star formula used on screen by SetLevelUpData: level 40 gives 1 + 40/20 = 3
        // stars. Both read the current user level, so the level must already be raised before this
        // runs.
        Debug.Log("--SetUserLevelUpReward");

        // スター基本 + レベルアップ現在値 / 20
        int rewardStar = 1 + 1 * (UserData.Instance.getUserLevel() / 20);
        UserData.Instance.UserStarChange(rewardStar);
        // Levels divisible by 5 also add one gold ticket. This is not included in the CMD028 log
        // below, which covers stars only.
        if ((UserData.Instance.getUserLevel() % 5) == 0)
        {
            UserData.Instance.setUserGoldTicket(UserData.Instance.getUserGoldTicket() + 1);
        }

        // ユーザーログ記録
        NetworkManager.CMD028(AppGlobals.HUB_USER_ID, UserData.Instance.getUserLevel(), (int)UserData.Instance.userExp,
            NetworkManager.ACT_ID_USER_LEVELUP_REWARD, NetLog.Init(NetLogId.UserLevelUpReward), 0, "None", NetworkManager.ASSET_STAR, NetLog.Init(NetLogId.Star),
            UserData.Instance.getUserStar() - rewardStar, rewardStar, UserData.Instance.getUserStar(),
            NetworkManager.CODE_DEFALT);


        // レベルアップ時は、コメント板のリンク判定日時を更新
        UserData.Instance.commentLinkDate = UserData.Instance.NowTime().Ticks;
    }

    /// <summary>
    /// OKボタン押下
    /// </summary>
    public void OKButtonClicked()
    {
        // OK is ignored while the hero card popup flag is set; Update advances the queue once the
        // popup has closed.
        Debug.Log("--OKButtonClicked-" + this.selectMode);
        if (!heroEffectPopuped)
        {
            HeroEffectPopupClicked();
        }
    }
    /// <summary>
    /// OKボタン押下
    /// </summary>
    private void HeroEffectPopupClicked()
    {
        // 順番にビュー表示
        if (reservedView.Count > 0)
        {
            // The mode is removed now, but its payload stays at reservedData[0] until the Set*Data
            // call has read it. Removing it earlier would give the next view's data to this one.
            ViewMode wk = this.reservedView[0];
            this.reservedView.RemoveAt(0);


            // InitView runs before the Set*Data call so the right panel is active and the map or
            // battle references are cached before values are written and rewards granted.
            InitView(wk);

            if (wk == ViewMode.LevelUp)
            {
                int levelUpStat = int.Parse((string)this.reservedData[0]);
                SetLevelUpData(levelUpStat);
            }
            else if (wk == ViewMode.Achivement)
            {
                int achivIndex = int.Parse((string)this.reservedData[0]);
                SetAchivementData(achivIndex);
            }
            else if (wk == ViewMode.GradeUp)
            {
                // GradeUp payload is "type|productIndex|level|gold|star", parsed in that order
                // into SetGradeUpData's parameters. "0|3|2|500|1" means product type 0, index 3,
                // level 2, 500 gold and 1 star.
                string[] vals = ((string)this.reservedData[0]).Split(new char[] { '|' });
                SetGradeUpData((BdProductType)(int.Parse(vals[0])), int.Parse(vals[1]),
                    int.Parse(vals[2]), int.Parse(vals[3]), int.Parse(vals[4]));
            }
            else if (wk == ViewMode.Tutorial)
            {
                int tutorialIndex = int.Parse((string)this.reservedData[0]);
                SetTutorialData(tutorialIndex);
            }
            else if (wk == ViewMode.Quest)
            {
                QuestData qd = (QuestData)this.reservedData[0];
                SetQuestData(qd);
            }
            else if (wk == ViewMode.QuestSpecial)
            {
                QuestData qd = (QuestData)this.reservedData[0];
                SetQuestSpecialData(qd);
            }

            // Each click shows exactly one queued view and returns; the code below runs only on a
            // click when the queue is already empty.
            this.reservedData.RemoveAt(0);
            return;
        }
        
        // 全ビュー表示後に終了
        if (mapUIMgr != null)
        {
            // Map touch input is turned back on only when no other map menu view is open.
            if (mapUIMgr.curMenuView == null)
            {
                MapManager.isMapTouchActive = true;
            }
        }

        // While the tutorial is incomplete, battle returns to GAME_START, and on the map the blur
        // is removed and the tutorial step in UserData.tutorialIndex starts. After the tutorial,
        // only battle needs restarting.
        if (!UserData.Instance.tutorialCompleted)
        {
            if (this.btlCtrl != null)
            {
                this.btlCtrl.SetGameMode(CodeDefine.GAME_START);
            }
            else
            {
                if (this.mapMgr != null)
                {
                    this.mapMgr.SetMapBlurEffect(false);
                }
                this.mapMgr.TutorialStart(UserData.Instance.tutorialIndex);
            }
        }
        else
        {
            if (this.btlCtrl != null)
            {
                this.btlCtrl.SetGameMode(CodeDefine.GAME_START);
            }
        }

        // ビュー削除
        Destroy(this.gameObject);
    }
}
