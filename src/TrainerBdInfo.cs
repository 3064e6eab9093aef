/*
 * Drives the info panel of a training building, where one hero or soldier is slotted, gold is paid
 * and timed training starts that fills the unit's experience. Awake finds the child widgets and
 * binds the close, start and slot buttons to methods of this component by name. Start and the
 * curTrainState setter reset the labels, and Update refreshes the title and help arrow.
 * StartTrainingClicked checks gold, then StartTraining writes unit, building and map UI state and
 * closes the panel through TrainerInfoCloseClicked. The static methods work on a building and unit
 * passed in rather than on panel state.
 */
using UnityEngine;
using System;
using System.Text;

public class TrainerBdInfo : MonoBehaviour 
{
    #region 오브젝트 변수
    GameObject btnTrainerClose;
    GameObject btnTrainerStart;
    GameObject btnTrainerUnitSlot;

    GameObject panelTrainerData;
    GameObject panelTrainerTime;

    GameObject lblTime;
    GameObject lblUseGold;

    GameObject lblLvMarker;
    GameObject lblMaxLv;

    GameObject sprArrow;
    GameObject slicedHelpBox;
    GameObject lblHelp;
    GameObject lblBdName;
    #endregion

    #region 클래스 변수
    Transform trainCard;

    /// <summary>
    /// Holds the last title written to lblBdName; Update rebuilds the title and help text only when
    /// the label no longer matches it.
    /// </summary>
    string memoBdName = string.Empty;
    System.Text.StringBuilder sb = new System.Text.StringBuilder();
    #endregion

    #region 숫자 변수
    /// <summary>
    /// Duration in seconds and gold price of the pending training; entering the Empty state sets
    /// both to 0.
    /// </summary>
    float trainingTime;
    int trainingGold;

    int selectUnit;
    #endregion

    #region 열거형 변수
    enum TrainState
    {
        Empty,
        Equip,
        Training,
        Complete,
    };

    TrainState trainState;
    #endregion

    #region 클래스
    MapManager mapMgr;
    MapUIManager mapUIMgr;

    /// <summary>
    /// The unit in the slot; StartTraining dereferences it, so it must be set before training
    /// starts, and closing the panel clears it.
    /// </summary>
    CharacterData trainingUnit;

    void OnDestroy()
    {
        btnTrainerClose = null;
        btnTrainerStart = null;
        btnTrainerUnitSlot = null;

        panelTrainerData = null;
        panelTrainerTime = null;

        lblTime = null;
        lblUseGold = null;

        lblLvMarker = null;
        lblMaxLv = null;

        sprArrow = null;
        slicedHelpBox = null;
        lblHelp = null;
        lblBdName = null;

        trainCard = null;

        memoBdName = null;

        mapMgr = null;
        mapUIMgr = null;

        trainingUnit = null;

        // Every destruction of this panel empties and drops the builder, unloads unused assets and
        // forces a garbage collection.
        if (sb != null)
        {
            sb.Remove(0, sb.Length);
        }
        sb = null;

        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }

    #region - Awake -
    void Awake()
    {
        // Both lookups need scene objects with these exact names; Find returns null otherwise, and
        // GetComponent then throws.
        mapMgr = GameObject.Find("Map Manager").GetComponent<MapManager>();
        mapUIMgr = GameObject.Find("Map Main UI").GetComponent<MapUIManager>();

        btnTrainerStart = Utility.FindGameObject(base.gameObject, "BtnTraining");
        btnTrainerClose = Utility.FindGameObject(base.gameObject, "BtnClose");

        btnTrainerUnitSlot = Utility.FindGameObject(base.gameObject, "SprIconBox");

        panelTrainerData = Utility.FindGameObject(base.gameObject, "DataPanel");

        panelTrainerTime = Utility.FindGameObject(panelTrainerData, "TimePanel");

        lblTime = Utility.FindGameObject(panelTrainerData, "Lbl1Time");
        lblUseGold = Utility.FindGameObject(panelTrainerData, "Lbl2Gold");

        lblLvMarker = Utility.FindGameObject(panelTrainerData, "LblLvMarker");
        lblMaxLv = Utility.FindGameObject(panelTrainerData, "LblMaxLv");

        lblHelp = Utility.FindGameObject(panelTrainerData, "LblHelp");
        lblBdName = Utility.FindGameObject(panelTrainerData, "LblBdName");
        slicedHelpBox = Utility.FindGameObject(base.gameObject, "SlicedHelpBox");

        sprArrow = Utility.FindGameObject(base.gameObject, "SprArrow");

        // UIButtonMessage calls the method named in functionName on target, so renaming
        // TrainerInfoCloseClicked, StartTrainingClicked or TrainerUnitListOpenClicked breaks these
        // buttons.
        UIButtonMessage o_message = btnTrainerClose.GetComponent<UIButtonMessage>();
        o_message.target = base.gameObject;
        o_message.functionName = "TrainerInfoCloseClicked";

        o_message = btnTrainerStart.GetComponent<UIButtonMessage>();
        o_message.target = base.gameObject;
        o_message.functionName = "StartTrainingClicked";

        o_message = btnTrainerUnitSlot.GetComponent<UIButtonMessage>();
        o_message.target = base.gameObject;
        o_message.functionName = "TrainerUnitListOpenClicked";
    }
    #endregion

    #region - Start -
    void Start()
    {
        // Awake has already found lblTime and lblUseGold, which the setter writes to; the unit
        // labels start as NONE and UNIT, and the start button stays hidden.
        curTrainState = TrainState.Empty;

        lblLvMarker.GetComponent<UISysFontLabel>().Text = "NONE";
        lblLvMarker.GetComponent<UISysFontLabel>().MakePixelPerfect();
        lblMaxLv.GetComponent<UISysFontLabel>().Text = "UNIT";
        lblMaxLv.GetComponent<UISysFontLabel>().MakePixelPerfect();

        btnTrainerStart.SetActive(false);
    }
    #endregion

    #region - Update -
    void Update()
    {
        // Builds a title such as "LV.3 " plus the building name from the table entry for the
        // selected building's English key; storing memoBdName last makes later frames skip this
        // block.
        if (memoBdName != lblBdName.GetComponent<UISysFontLabel>().Text)
        {
            sb.Remove(0, sb.Length);
            lblBdName.GetComponent<UISysFontLabel>().Text = sb.AppendFormat("LV.{0} {1}", mapMgr.selectedBdInfo.bdLevel, Xmls.Instance.buildings[Xmls.Instance.GetBdArrayIndex(mapMgr.selectedBdInfo.refBd.bdNameEng)].bdName).ToString();
            lblBdName.GetComponent<UISysFontLabel>().MakePixelPerfect();

            sb.Remove(0, sb.Length);
            lblHelp.GetComponent<UISysFontLabel>().Text = sb.AppendFormat("{0}", StringText.Init(StringId.Str_TrainerHelp)).ToString();
            lblHelp.GetComponent<UISysFontLabel>().MakePixelPerfect();

            memoBdName = lblBdName.GetComponent<UISysFontLabel>().Text;
        }

        // The arrow, help text and help box show only while no train card exists; SetActive runs
        // only when the arrow's state differs.
        if (sprArrow != null)
        {
            if (trainCard != null)
            {
                if (sprArrow.active)
                {
                    sprArrow.SetActive(false);
                    lblHelp.SetActive(false);
                    slicedHelpBox.SetActive(false);
                }
            }
            else
            {
                if (!sprArrow.active)
                {
                    sprArrow.SetActive(true);
                    lblHelp.SetActive(true);
                    slicedHelpBox.SetActive(true);
                }
            }
        }
    }
    #endregion
    #endregion

    #region Property and Method

    TrainState curTrainState
    {
        get
        {
            return trainState;
        }
        set
        {
            // Entering Empty zeroes time and gold and shows a zero duration and zero gold; the
            // other states only store the value.
            trainState = value;

            switch (trainState)
            {
                case TrainState.Empty:
                    trainingTime = 0;
                    trainingGold = 0;

                    lblTime.GetComponent<UISysFontLabel>().Text = "TIME " + Utility.ReturnTimeString(0);
                    lblTime.GetComponent<UISysFontLabel>().MakePixelPerfect();

                    lblUseGold.GetComponent<UISysFontLabel>().Text = Utility.GetMoneyFormatString(0);
                    lblUseGold.GetComponent<UISysFontLabel>().MakePixelPerfect();
                    break;

                case TrainState.Equip:
                    break;

                case TrainState.Training:
                    break;

                case TrainState.Complete:
                    break;
            }
        }
    }

    #region - StartTraining -
    void StartTraining()
    {
        // The gold and time must be used here, before the closing call at the end switches to
        // Empty and zeroes them.
        curTrainState = TrainState.Training;

        UserData.Instance.UserGoldChange(-trainingGold);

        // The unit records the duration, its start time and the building key, while the building
        // starts its own timer with the same start and duration.
        trainingUnit.training = true;
        trainingUnit.trainTime = trainingTime;
        trainingUnit.trainStartTime = UserData.Instance.NowTime();
        trainingUnit.trainBdKey = mapMgr.selectedBdInfo.bdKey;

        mapMgr.selectedBdInfo.SpecialOpenInBd(UserData.Instance.NowTime(), trainingTime);

        // The result icon comes from the hero table for herotraining and from the soldier table
        // for any other building, both indexed by the unit's nameId.
        if (mapMgr.selectedBdInfo.refBd.bdNameEng == "herotraining")
        {
            mapMgr.selectedBdInfo.resultAtlasName = Xmls.Instance.heroNames[trainingUnit.nameId].iconAtlas;
            mapMgr.selectedBdInfo.resultSpriteName = Xmls.Instance.heroNames[trainingUnit.nameId].iconSpriteName;
        }
        else
        {
            mapMgr.selectedBdInfo.resultAtlasName = Xmls.Instance.soldierNames[trainingUnit.nameId].iconAtlas;
            mapMgr.selectedBdInfo.resultSpriteName = Xmls.Instance.soldierNames[trainingUnit.nameId].iconSpriteName;
        }
        mapMgr.selectedBdInfo.faceUrl = string.Empty;

        mapUIMgr.curBdInfoUI = MapUIManager.BdInfoType.Training;
        mapUIMgr.curBdInfoTrainingUnit = trainingUnit;

        TrainerInfoCloseClicked();
    }
    #endregion
    #endregion

    #region Request
    /// <summary>
    /// BdInfo 취소 버튼 클릭 이벤트 
    /// </summary>
    public void TrainerInfoCloseClicked()
    {
        // Resets the panel for its next use: clears the slot and card, returns to Empty, restores
        // the NONE/UNIT labels and hides the start button before the map UI closes the view.
        selectUnit = -1;
        if (trainingUnit != null) trainingUnit = null;

        if (trainCard != null)
        {
            GameObject.Destroy(trainCard.gameObject);
        }

        curTrainState = TrainState.Empty;

        lblLvMarker.GetComponent<UISysFontLabel>().Text = "NONE";
        lblLvMarker.GetComponent<UISysFontLabel>().MakePixelPerfect();
        lblMaxLv.GetComponent<UISysFontLabel>().Text = "UNIT";
        lblMaxLv.GetComponent<UISysFontLabel>().MakePixelPerfect();

        btnTrainerStart.SetActive(false);

        mapUIMgr.BdInfoCloseClicked();
    }

    void TrainerUnitListOpenClicked()
    {
        Debug.Log("Open UnitList Clicked!!");

        GameObject trainerMenuPf = Instantiate(Utility.GetTownPrefab("Trainer/TrainerMenu")) as GameObject;
        trainerMenuPf.name = "TrainerMenu";
        TrainerMenuManager trainerMenuMgr = trainerMenuPf.GetComponent<TrainerMenuManager>();
        // The hero list opens for herotraining and the soldier list for any other building; the
        // menu becomes the map UI's current menu view.
        trainerMenuMgr.uiActionTarget = base.gameObject;

        if (mapMgr.selectedBdInfo.refBd.bdNameEng == "herotraining")
        {
            trainerMenuMgr.SetView(TrainerMenuManager.ViewMode.Hero);
        }
        else
        {
            trainerMenuMgr.SetView(TrainerMenuManager.ViewMode.Soldier);
        }

        mapUIMgr.curMenuView = trainerMenuPf.transform;
    }

    /// <summary>
    /// BdInfo 수련 버튼 클릭 이벤트
    /// </summary>
    void StartTrainingClicked()
    {
        // Does nothing unless the state is Equip; when gold is short, it shows a MsgNoGold select
        // pop-up and plays an error sound instead.
        if (curTrainState == TrainState.Equip)
        {
            if (UserData.Instance.getUserGold() < trainingGold)
            {
                Strings.ShowPopupSelectMsg(base.gameObject, MsgId.MsgNoGold);
                mapUIMgr.PlaySound(MapSound.EFT_018_ERROR);
                return;
            }

            // Gold is read before StartTraining deducts it, so the log gets the old value, the
            // change and the new value: 1000, -300 and 700 for a cost of 300.
            int goldOld = UserData.Instance.getUserGold();
            int gold = -trainingGold;
            int goldNew = goldOld + gold;

            StartTraining();

            NetworkManager.CMD028(AppGlobals.HUB_USER_ID, UserData.Instance.getUserLevel(), (int)UserData.Instance.userExp, 
                                    NetworkManager.ACT_ID_TRAINING_COST, NetLog.Init(NetLogId.TrainingCost), 0, 
                                    "None",	NetworkManager.ASSET_GOLD, NetLog.Init(NetLogId.Gold),
                                    goldOld, gold, goldNew, NetworkManager.CODE_DEFALT, null, string.Empty, false); 
        }
    }
    #endregion

    #region Training Complate or Cancel

    public static void TrainingComplate(BuildingData bd_info, int char_idx, bool isHero)
    {
        if (isHero)
        {
            // The unit gains exactly the experience it lacks (expMax minus exp, e.g. 60 for exp 40
            // of 100), and its training flag is cleared.
            int exp_full = (int)UserData.Instance.myHeroes[char_idx].expMax - (int)UserData.Instance.myHeroes[char_idx].exp;
            CharacterData.CharacterChangeExp(UserData.Instance.myHeroes[char_idx], exp_full, isHero);
            UserData.Instance.myHeroes[char_idx].training = false;
        }
        else // Soldier
        {
            int exp_full = (int)UserData.Instance.mySoldiers[char_idx].expMax - (int)UserData.Instance.mySoldiers[char_idx].exp;
            CharacterData.CharacterChangeExp(UserData.Instance.mySoldiers[char_idx], exp_full, isHero);
            UserData.Instance.mySoldiers[char_idx].training = false;
        }

        // After the product ends, herotraining also sends a quest action and three achievement
        // updates, soldiertraining sends three other updates, and other buildings send none.
        bd_info.EndSpecialProduct();

        if (bd_info.refBd.bdNameEng == "herotraining")
        {
            QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Hero_Train);

            UserData.Instance.UserSendMyAchivement(69, 1);
            UserData.Instance.UserSendMyAchivement(70, 1);
            UserData.Instance.UserSendMyAchivement(71, 1);
        }
        else if (bd_info.refBd.bdNameEng == "soldiertraining")
        {
            UserData.Instance.UserSendMyAchivement(72, 1);
            UserData.Instance.UserSendMyAchivement(73, 1);
            UserData.Instance.UserSendMyAchivement(74, 1);
        }
    }

    public static void TrainingCancel(BuildingData bd_info, CharacterData hero)
    {
        // Grants no experience and refunds no gold; only the flag and the building's product end.
        hero.training = false;
        bd_info.EndSpecialProduct();
    }

    public static int GetTrainingStarCost(CharacterData unit)
    {
        // Costs 5 per started half hour left: 2700 seconds left gives 5 for the full half hour
        // plus 5 for the 900-second remainder, so 10; exactly 3600 gives 10. Once the time has
        // passed, the result is 0 or negative.
        float elapsed = (float)(UserData.Instance.NowTime() - unit.trainStartTime).TotalSeconds;
        float leftTime = unit.trainTime - elapsed;

        int result = 5 * (int)(leftTime / 30.0f / 60.0f);

        if (leftTime % (30.0f * 60.0f) > 0) result += 5;

        return result;
    }
    #endregion

    void PopupSelectBtnClicked(GameObject sender)
    {
        // The pop-up's manager sits on the clicked button's parent; destroying its uiRoot closes
        // the whole pop-up.
        GameObject go = sender.transform.parent.gameObject;
        PopupSelectManager uiManager = go.GetComponent<PopupSelectManager>();

        // Only the button tagged "0" on the no-gold message opens the star shop; every button
        // then closes the pop-up.
        if (uiManager.msgId == MsgId.MsgNoGold && sender.tag == "0") // Go to Buy Gold
        {
            UserData.Instance.OpenStarShop(2);
        }
        Destroy(uiManager.uiRoot);
    }

    void PopupAlertBtnClicked(GameObject sender)
    {
        GameObject go = sender.transform.parent.gameObject;
        PopupAlertManager uiManager = go.GetComponent<PopupAlertManager>();

        Destroy(uiManager.uiRoot);
    }
}
