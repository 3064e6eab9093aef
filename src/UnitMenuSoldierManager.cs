/*
 * Runs the five soldier cards of a unit menu panel, each showing an entry of
 * UserData.Instance.mySoldiers. A card flips between front and back, and its front appears as open
 * (bought), unlocked (for sale) or locked, depending on whether the soldier was bought, the
 * player's level and the soldier training building's level. Awake wires the card buttons to this
 * component through UIButtonMessage and stores each card index in the button's tag. Start then
 * finds the building manager and builds every card. Click handlers parse the tag back into an
 * index and open gold or star purchase popups. PopupSelectBtnClicked completes a purchase,
 * refreshes the card and sends an asset log through NetworkManager.CMD028.
 */
using System;





using UnityEngine;



/// <summary>
/// Expects a child named SL_CardPanel holding Soldier0 through Soldier4, plus scene objects named
/// "Map Main UI" and "Building Manager". Most GameObject fields are scratch references that
/// SetSoldierInfo, SetSoldierCardSide and the tag setters reassign to the card they are working on,
/// so after any call they point at the last card touched.
/// </summary>
public class UnitMenuSoldierManager : MonoBehaviour

{

    /// <summary>
    /// Open is a bought soldier: info button, HP base and bars shown, face animated. UnLocked is
    /// for sale: buy button and gold price shown, bars hidden, face still. Lock shows the buy
    /// button but hides price and bars, and tints the face black.
    /// </summary>
    private enum ItemCardMode

    {

        Open = 0,

        Lock,

        UnLocked

    }



    /// <summary>
    /// Front shows the face, top panel and lock overlay as computed by SetSoldierCardSide; Back
    /// shows only the explanation text.
    /// </summary>
    private enum CardSide

    {

        Front = 0,

        Back

    }



    /// <summary>
    /// Each value equals its card index (0 to 4). It is cast back to int to build "Soldier" + index
    /// names and to index mySoldiers and mySoldiersBuyed.
    /// </summary>
    private enum CardView

    {

        Card0 = 0,

        Card1,

        Card2,

        Card3,

        Card4

    }



    /// <summary>
    /// Info routes a card tap to CardClicked and Action routes it to CardPlusClicked. The mode is
    /// read only in SetSoldierInfo, so a change takes effect the next time card info is set, for
    /// example through InitSoldierCard.
    /// </summary>
    public enum SoldierUIMod

    {

        Info = 0,

        Action

    }



    private GameObject panelCard;



    private GameObject rootSoldier;



    private GameObject rootSoldierFront;



    private GameObject sprSoldierFrontFace;



    private GameObject rootSoldierBack;



    private GameObject lblSoldierBackExplain;



    private GameObject panelSoldierFrontTop;



    private GameObject lblSoldierTopClass;



    private GameObject lblSoldierTopLevel;



    private GameObject progSoldierTopHP;



    private GameObject progSoldierTopEXP;



    private GameObject panelSoldierTop;



    private GameObject lblSoldierTopPrice;



    private GameObject btnSoldierTopInfo;



    private GameObject rootLock;



    private GameObject lblLockLevel;



    private GameObject sprLock;



    private GameObject lblLockText;



    /// <summary>
    /// In Action mode, receives a SoldierPlusClicked message with the card index when a bought card
    /// is tapped; while null, taps in Action mode do nothing.
    /// </summary>
    public GameObject soldierUIActionTarget = null;



    public SoldierUIMod soldierUIMod;



    /// <summary>
    /// Written by BtnBuyNowClicked, CardClicked and CardPlusClicked, and read later by
    /// PopupSelectBtnClicked when a popup answer arrives, so it must still hold the card whose
    /// popup is open.
    /// </summary>
    private int selectedCardIndex;



    private MapManager mapMgr;



    private MapUIManager mapUIMgr;



    private BuildingManager bdMgr;



    /// <summary>
    /// Drops every reference, then asks Unity to unload assets that nothing references any more and
    /// forces a garbage collection.
    /// </summary>
    private void OnDestroy()

    {

        panelCard = null;

        rootSoldier = null;

        rootSoldierFront = null;

        sprSoldierFrontFace = null;

        rootSoldierBack = null;

        lblSoldierBackExplain = null;

        panelSoldierFrontTop = null;

        lblSoldierTopClass = null;

        lblSoldierTopLevel = null;

        progSoldierTopHP = null;

        progSoldierTopEXP = null;

        panelSoldierTop = null;

        lblSoldierTopPrice = null;

        btnSoldierTopInfo = null;

        rootLock = null;

        lblLockLevel = null;

        sprLock = null;

        lblLockText = null;

        soldierUIActionTarget = null;

        mapMgr = null;

        mapUIMgr = null;

        bdMgr = null;

        Resources.UnloadUnusedAssets();

        GC.Collect();

    }



    /// <summary>
    /// Finds mapUIMgr here because every click handler plays its sounds through it. Each button's
    /// tag is set to its position in the array FindGameObjects returns, so the indices the handlers
    /// parse match the cards only if that order runs Soldier0 to Soldier4. Unity accepts only tags
    /// defined in the project's tag list, so tags "0" through "4" must exist there.
    /// </summary>
    private void Awake()

    {

        mapUIMgr = GameObject.Find("Map Main UI").GetComponent<MapUIManager>();

        panelCard = Utility.FindGameObject(gameObject, "SL_CardPanel");

        GameObject[] btnInfos = Utility.FindGameObjects(panelCard, "BtnInfo");

        GameObject[] btnBuyNows = Utility.FindGameObjects(panelCard, "BtnBuyNow");

        // btnBuyNows is indexed with the bounds of btnInfos, so there must be at least as many
        // BtnBuyNow objects as BtnInfo objects.
        for (int i = 0; i < btnInfos.Length; i++)

        {

            UIButtonMessage buttonMessage = btnInfos[i].GetComponent<UIButtonMessage>();

            btnInfos[i].tag = string.Empty + i;

            buttonMessage.target = gameObject;

            buttonMessage.functionName = "BtnInfoClicked";

            buttonMessage = btnBuyNows[i].GetComponent<UIButtonMessage>();

            btnBuyNows[i].tag = string.Empty + i;

            buttonMessage.target = gameObject;

            buttonMessage.functionName = "BtnBuyNowClicked";

        }

        // Overrides any Inspector value. Another script can switch to Action between Awake and
        // Start, or change the mode and call InitSoldierCard again.
        soldierUIMod = SoldierUIMod.Info;

    }



    /// <summary>
    /// bdMgr must be set before InitSoldierCard, because SetSoldierCardSide reads
    /// bdMgr.bdSoldierTrainer on the front-side path.
    /// </summary>
    private void Start()

    {

        bdMgr = GameObject.Find("Building Manager").GetComponent<BuildingManager>();

        InitSoldierCard();

    }



    private void Update()

    {

    }



    /// <summary>
    /// Public so the whole panel can be rebuilt after data changes. For each card it sets the front
    /// side first, which picks the mode and lock overlay, and then fills in the soldier's art and
    /// text. UpdateSoldierStateTag refreshes the markers of all five cards itself, and it only
    /// toggles the level-up and in-use markers, so its position in the loop does not affect the
    /// other steps.
    /// </summary>
    public void InitSoldierCard()

    {

        for (int i = 0; i < 5; i++)

        {

            SetSoldierCardSide((CardView)i, CardSide.Front);

            SetSoldierInfo((CardView)i, UserData.Instance.mySoldiers[i]);

            UpdateSoldierStateTag();

        }

    }



    /// <summary>
    /// Looks up the card's parts by child name, so every Soldier root needs all eight named objects
    /// plus Front/SprFrontBase and Front/SprFace. The three modes differ only in which parts are
    /// active, whether the face animation runs and the face tint. The front base sprite is the same
    /// in every mode, and index is used only for the log line.
    /// </summary>
    private void SetSoldierCardMode(GameObject card, ItemCardMode mode, int index)

    {

        Debug.Log("SetSoldierCardMode - mode : " + mode + ", index : " + index);

        switch (mode)

        {

            case ItemCardMode.Open:

            {

                Utility.FindGameObject(card.gameObject, "BtnInfo").SetActive(true);

                Utility.FindGameObject(card.gameObject, "BtnBuyNow").SetActive(false);

                Utility.FindGameObject(card.gameObject, "SprPriceBase").SetActive(false);

                Utility.FindGameObject(card.gameObject, "SprPriceIcon").SetActive(false);

                Utility.FindGameObject(card.gameObject, "LblPriceFont").SetActive(false);

                Utility.FindGameObject(card.gameObject, "SprHPBase").SetActive(true);

                Utility.FindGameObject(card.gameObject, "ProgHP").SetActive(true);

                Utility.FindGameObject(card.gameObject, "ProgEXP").SetActive(true);

                GameObject cardFront = Utility.FindGameObject(card, "Front");

                UISprite sprite = Utility.FindGameObject(cardFront, "SprFrontBase").GetComponent<UISprite>();

                sprite.spriteName = "ui_unit_soldier_card_front";

                UISpriteAnimation faceAnimation = Utility.FindGameObject(cardFront, "SprFace").GetComponent<UISpriteAnimation>();

                faceAnimation.enabled = true;

                sprite = Utility.FindGameObject(cardFront, "SprFace").GetComponent<UISprite>();

                // A white tint draws the face sprite in its own colours.
                sprite.color = new Color(1f, 1f, 1f, 1f);

                break;
            }

            case ItemCardMode.UnLocked:

            {

                Utility.FindGameObject(card.gameObject, "BtnInfo").SetActive(true);

                Utility.FindGameObject(card.gameObject, "BtnBuyNow").SetActive(true);

                Utility.FindGameObject(card.gameObject, "SprPriceBase").SetActive(true);

                Utility.FindGameObject(card.gameObject, "SprPriceIcon").SetActive(true);

                Utility.FindGameObject(card.gameObject, "LblPriceFont").SetActive(true);

                Utility.FindGameObject(card.gameObject, "SprHPBase").SetActive(false);

                Utility.FindGameObject(card.gameObject, "ProgHP").SetActive(false);

                Utility.FindGameObject(card.gameObject, "ProgEXP").SetActive(false);

                GameObject cardFront = Utility.FindGameObject(card, "Front");

                UISprite sprite = Utility.FindGameObject(cardFront, "SprFrontBase").GetComponent<UISprite>();

                sprite.spriteName = "ui_unit_soldier_card_front";

                UISpriteAnimation faceAnimation = Utility.FindGameObject(cardFront, "SprFace").GetComponent<UISpriteAnimation>();

                // Turning off UISpriteAnimation leaves the face on whatever frame it currently
                // shows.
                faceAnimation.enabled = false;

                sprite = Utility.FindGameObject(cardFront, "SprFace").GetComponent<UISprite>();

                sprite.color = new Color(1f, 1f, 1f, 1f);

                break;
            }

            case ItemCardMode.Lock:

            {

                Utility.FindGameObject(card.gameObject, "BtnInfo").SetActive(true);

                Utility.FindGameObject(card.gameObject, "BtnBuyNow").SetActive(true);

                Utility.FindGameObject(card.gameObject, "SprPriceBase").SetActive(false);

                Utility.FindGameObject(card.gameObject, "SprPriceIcon").SetActive(false);

                Utility.FindGameObject(card.gameObject, "LblPriceFont").SetActive(false);

                Utility.FindGameObject(card.gameObject, "SprHPBase").SetActive(false);

                Utility.FindGameObject(card.gameObject, "ProgHP").SetActive(false);

                Utility.FindGameObject(card.gameObject, "ProgEXP").SetActive(false);

                GameObject cardFront = Utility.FindGameObject(card, "Front");

                UISprite sprite = Utility.FindGameObject(cardFront, "SprFrontBase").GetComponent<UISprite>();

                sprite.spriteName = "ui_unit_soldier_card_front";

                UISpriteAnimation faceAnimation = Utility.FindGameObject(cardFront, "SprFace").GetComponent<UISpriteAnimation>();

                faceAnimation.enabled = false;

                sprite = Utility.FindGameObject(cardFront, "SprFace").GetComponent<UISprite>();

                // A black tint draws the face as a solid black shape, hiding the soldier until it
                // is unlocked.
                sprite.color = new Color(0f, 0f, 0f, 1f);

                break;
            }
        }
    }



    /// <summary>
    /// Points the shared fields at card viewId and fills it from
    /// Xmls.Instance.soldierNames[soldier.nameId] (stand atlas, sprite prefix, name and
    /// explanation) and from the soldier's level, HP and EXP. It then rewires the card root's tap
    /// handler for the current soldierUIMod. It leaves rootSoldier on this card, and
    /// PopupSelectBtnClicked relies on that.
    /// </summary>
    private void SetSoldierInfo(CardView viewId, CharacterData soldier)

    {

        rootSoldier = Utility.FindGameObject(panelCard, "Soldier" + (int)viewId);

        rootSoldierFront = Utility.FindGameObject(rootSoldier, "Front");

        sprSoldierFrontFace = Utility.FindGameObject(rootSoldierFront, "SprFace");

        rootSoldierBack = Utility.FindGameObject(rootSoldier, "Back");

        lblSoldierBackExplain = Utility.FindGameObject(rootSoldierBack, "LblExplain");

        panelSoldierFrontTop = Utility.FindGameObject(rootSoldier, "FrontTop");

        lblSoldierTopClass = Utility.FindGameObject(panelSoldierFrontTop, "LblClass");

        lblSoldierTopLevel = Utility.FindGameObject(panelSoldierFrontTop, "LblLevel");

        progSoldierTopHP = Utility.FindGameObject(panelSoldierFrontTop, "ProgHP");

        progSoldierTopEXP = Utility.FindGameObject(panelSoldierFrontTop, "ProgEXP");

        lblSoldierTopPrice = Utility.FindGameObject(panelSoldierFrontTop, "LblPriceFont");

        panelSoldierTop = Utility.FindGameObject(rootSoldier, "TopPanel");

        btnSoldierTopInfo = Utility.FindGameObject(panelSoldierTop, "BtnInfo");

        rootLock = Utility.FindGameObject(rootSoldier, "LockRoot");

        lblLockLevel = Utility.FindGameObject(rootLock, "LblLevel");

        sprLock = Utility.FindGameObject(rootLock, "SprLock");

        lblLockText = Utility.FindGameObject(rootLock, "LblLockText");

        UISprite faceSprite = sprSoldierFrontFace.GetComponent<UISprite>();

        UISpriteAnimation faceAnimation = sprSoldierFrontFace.GetComponent<UISpriteAnimation>();

        faceSprite.atlas = Utility.GetTownAtlas(Xmls.Instance.soldierNames[soldier.nameId].standAtlas);

        // The stand sprite prefix plus "0" is the first animation frame. The namePrefix set below
        // lets UISpriteAnimation cycle through the frames that share that prefix.
        faceSprite.spriteName = Xmls.Instance.soldierNames[soldier.nameId].standSpritePrefixName + "0";

        faceSprite.MakePixelPerfect();

        faceAnimation.namePrefix = Xmls.Instance.soldierNames[soldier.nameId].standSpritePrefixName;

        lblSoldierTopClass.GetComponent<UISysFontLabel>().Text = Xmls.Instance.soldierNames[soldier.nameId].name;

        lblSoldierTopClass.GetComponent<UISysFontLabel>().MakePixelPerfect();

        lblSoldierTopLevel.GetComponent<UISysFontLabel>().Text = "LV." + soldier.level;

        lblSoldierTopLevel.GetComponent<UISysFontLabel>().MakePixelPerfect();

        progSoldierTopHP.GetComponent<UISlider>().sliderValue = soldier.hp / soldier.hpMax;

        progSoldierTopEXP.GetComponent<UISlider>().sliderValue = soldier.exp / soldier.expMax;

        // The price is read from mySoldiers[viewId] rather than from soldier; every shown caller
        // passes that same entry, so the two agree.
        lblSoldierTopPrice.GetComponent<UILabel>().text = Utility.GetMoneyFormatString(UserData.Instance.mySoldiers[(int)viewId].priceGold);

        lblSoldierBackExplain.GetComponent<UISysFontLabel>().Text = Xmls.Instance.soldierNames[soldier.nameId].text;

        lblSoldierBackExplain.GetComponent<UISysFontLabel>().MakePixelPerfect();

        string bdName = Xmls.Instance.buildings[Xmls.Instance.GetBdArrayIndex("soldiertraining")].bdName;

        // The required level shown is nameId + 1, so nameId 2 gives "Level 3". The unlock checks
        // use card index + 1, so the text and the rule agree when a card's soldier nameId equals
        // its index.
        lblLockText.GetComponent<UISysFontLabel>().Text = bdName + "\n Level " + (soldier.nameId + 1);

        // The tag stores the card index so CardClicked and CardPlusClicked can parse it from the
        // sender; Unity requires tags "0" to "4" to be defined.
        if (soldierUIMod == SoldierUIMod.Info)

        {

            rootSoldier.tag = string.Empty + (int)viewId;

            UIButtonMessage buttonMessage = rootSoldier.GetComponent<UIButtonMessage>();

            buttonMessage.target = gameObject;

            buttonMessage.functionName = "CardClicked";

        }

        else if (soldierUIMod == SoldierUIMod.Action)

        {

            rootSoldier.tag = string.Empty + (int)viewId;

            UIButtonMessage buttonMessage = rootSoldier.GetComponent<UIButtonMessage>();

            buttonMessage.target = gameObject;

            buttonMessage.functionName = "CardPlusClicked";

        }

    }



    /// <summary>
    /// Public so other code can refresh the level-up and in-use markers of all five cards without
    /// rebuilding them.
    /// </summary>
    public void UpdateSoldierStateTag()

    {

        for (int i = 0; i < 5; i++)

        {

            SetSoldierLevelupTag((CardView)i, UserData.Instance.mySoldiers[i].isLevelup);

            SetSoldieUseTag((CardView)i, UserData.Instance.mySoldiers[i].usedType);

        }

    }



    /// <summary>
    /// Shows the card's SprAniLevelUp object exactly when bTag is true.
    /// </summary>
    private void SetSoldierLevelupTag(CardView viewId, bool bTag)

    {

        rootSoldier = Utility.FindGameObject(panelCard, "Soldier" + (int)viewId);

        panelSoldierTop = Utility.FindGameObject(rootSoldier, "TopPanel");

        GameObject sprAniLevelUp = Utility.FindGameObject(panelSoldierTop, "SprAniLevelUp");

        if (bTag)

        {

            sprAniLevelUp.SetActive(true);

        }

        else

        {

            sprAniLevelUp.SetActive(false);

        }

    }



    /// <summary>
    /// Any usedType other than CodeDefine.BTLPOS_NONE shows the card's SprAniUse marker; only
    /// BTLPOS_NONE hides it.
    /// </summary>
    private void SetSoldieUseTag(CardView viewId, int bTag)

    {

        rootSoldier = Utility.FindGameObject(panelCard, "Soldier" + (int)viewId);

        panelSoldierTop = Utility.FindGameObject(rootSoldier, "TopPanel");

        GameObject sprAniUse = Utility.FindGameObject(panelSoldierTop, "SprAniUse");

        if (bTag != CodeDefine.BTLPOS_NONE)

        {

            sprAniUse.SetActive(true);

        }

        else

        {

            sprAniUse.SetActive(false);

        }

    }



    /// <summary>
    /// Front side decides the card's mode and lock overlay. A bought soldier is Open with no
    /// overlay. With a training building, card 0 is always UnLocked; cards 1 and 2 need user level
    /// 8 and cards 3 and 4 need level 15, and both also need building level of at least index + 1.
    /// For example, card 2 at user level 10 is Lock with the lock sprite and text at building level
    /// 2, and UnLocked at building level 3. In the overlay, LblLevel appears when the user level is
    /// short, and SprLock with LblLockText appears when only the building level is short.
    /// </summary>
    private void SetSoldierCardSide(CardView viewId, CardSide side)

    {

        rootSoldier = Utility.FindGameObject(panelCard, "Soldier" + (int)viewId);

        rootSoldierFront = Utility.FindGameObject(rootSoldier, "Front");

        rootSoldierBack = Utility.FindGameObject(rootSoldier, "Back");

        panelSoldierFrontTop = Utility.FindGameObject(rootSoldier, "FrontTop");

        panelSoldierTop = Utility.FindGameObject(rootSoldier, "TopPanel");

        btnSoldierTopInfo = Utility.FindGameObject(panelSoldierTop, "BtnInfo");

        rootLock = Utility.FindGameObject(rootSoldier, "LockRoot");

        lblLockLevel = Utility.FindGameObject(rootLock, "LblLevel");

        sprLock = Utility.FindGameObject(rootLock, "SprLock");

        lblLockText = Utility.FindGameObject(rootLock, "LblLockText");

        if (side == CardSide.Front)

        {

            rootSoldierFront.SetActive(true);

            panelSoldierFrontTop.SetActive(true);

            rootSoldierBack.SetActive(false);

            // 1 marks a bought soldier; SoldierMessage treats 0 as not bought.
            if (UserData.Instance.mySoldiersBuyed[(int)viewId] == 1)

            {

                SetSoldierCardMode(rootSoldier, ItemCardMode.Open, (int)viewId);

                rootLock.SetActive(false);

                return;

            }

            // A null bdSoldierTrainer means no training building exists; every unbought card then
            // falls to the Lock path below.
            if (bdMgr.bdSoldierTrainer != null)

            {

                BuildingData bdData = bdMgr.bdSoldierTrainer.GetComponent<BuildingData>();

                switch (viewId)

                {

                    case CardView.Card0:

                    {

                        SetSoldierCardMode(rootSoldier, ItemCardMode.UnLocked, (int)viewId);

                        // For unlocked cards the whole overlay is hidden, so the child states set
                        // below only prepare it for a later lock.
                        rootLock.SetActive(false);

                        lblLockLevel.SetActive(false);

                        sprLock.SetActive(true);

                        lblLockText.SetActive(false);

                        break;

                    }

                    case CardView.Card1:

                    case CardView.Card2:

                    {

                        if (UserData.Instance.getUserLevel() >= 8)

                        {

                            if (bdData.bdLevel >= (int)viewId + 1)

                            {

                                SetSoldierCardMode(rootSoldier, ItemCardMode.UnLocked, (int)viewId);

                                rootLock.SetActive(false);

                                lblLockLevel.SetActive(false);

                                sprLock.SetActive(true);

                                lblLockText.SetActive(false);

                                break;

                            }

                            SetSoldierCardMode(rootSoldier, ItemCardMode.Lock, (int)viewId);

                            rootLock.SetActive(true);

                            lblLockLevel.SetActive(false);

                            sprLock.SetActive(true);

                            lblLockText.SetActive(true);

                            break;

                        }

                        SetSoldierCardMode(rootSoldier, ItemCardMode.Lock, (int)viewId);

                        rootLock.SetActive(true);

                        lblLockLevel.SetActive(true);

                        sprLock.SetActive(false);

                        lblLockText.SetActive(false);

                        break;

                    }

                    case CardView.Card3:

                    case CardView.Card4:

                    {

                        if (UserData.Instance.getUserLevel() >= 15)

                        {

                            if (bdData.bdLevel >= (int)viewId + 1)

                            {

                                SetSoldierCardMode(rootSoldier, ItemCardMode.UnLocked, (int)viewId);

                                rootLock.SetActive(false);

                                lblLockLevel.SetActive(false);

                                sprLock.SetActive(true);

                                lblLockText.SetActive(false);

                                break;

                            }

                            SetSoldierCardMode(rootSoldier, ItemCardMode.Lock, (int)viewId);

                            rootLock.SetActive(true);

                            lblLockLevel.SetActive(false);

                            sprLock.SetActive(true);

                            lblLockText.SetActive(true);

                            break;

                        }

                        SetSoldierCardMode(rootSoldier, ItemCardMode.Lock, (int)viewId);

                        rootLock.SetActive(true);

                        lblLockLevel.SetActive(true);

                        sprLock.SetActive(false);

                        lblLockText.SetActive(false);

                        break;

                    }

                }

                // Returning here keeps the no-building path below for the case where
                // bdSoldierTrainer is null.
                return;

            }

            // Without a training building every unbought card is Lock. Card 0 and any card whose
            // user level is met show the lock sprite and building text; cards whose user level is
            // short show the level label instead.
            SetSoldierCardMode(rootSoldier, ItemCardMode.Lock, (int)viewId);

            switch (viewId)

            {

                case CardView.Card0:

                {

                    rootLock.SetActive(true);

                    lblLockLevel.SetActive(false);

                    sprLock.SetActive(true);

                    lblLockText.SetActive(true);

                    break;

                }

                case CardView.Card1:

                case CardView.Card2:

                {

                    if (UserData.Instance.getUserLevel() >= 8)

                    {

                        rootLock.SetActive(true);

                        lblLockLevel.SetActive(false);

                        sprLock.SetActive(true);

                        lblLockText.SetActive(true);

                        break;

                    }

                    rootLock.SetActive(true);

                    lblLockLevel.SetActive(true);

                    sprLock.SetActive(false);

                    lblLockText.SetActive(false);

                    break;

                }

                case CardView.Card3:

                case CardView.Card4:

                {

                    if (UserData.Instance.getUserLevel() >= 15)

                    {

                        rootLock.SetActive(true);

                        lblLockLevel.SetActive(false);

                        sprLock.SetActive(true);

                        lblLockText.SetActive(true);

                        break;

                    }

                    rootLock.SetActive(true);

                    lblLockLevel.SetActive(true);

                    sprLock.SetActive(false);

                    lblLockText.SetActive(false);

                    break;

                }

            }

        }

        else if (side == CardSide.Back)

        {

            // Flipping to the back also hides the lock overlay; the mode objects set for the front
            // are left as they were.
            rootSoldierFront.SetActive(false);

            panelSoldierFrontTop.SetActive(false);

            rootSoldierBack.SetActive(true);

            rootLock.SetActive(false);

        }

    }



    /// <summary>
    /// Flips card index between its two sides, judged by whether its Front object is active.
    /// Flipping back to the front runs the full lock evaluation again, so the card reflects current
    /// levels and purchases.
    /// </summary>
    private void BtnInfoClicked(GameObject sender)

    {

        // int.Parse throws FormatException if the tag is not a number; the tags come from Awake as
        // "0", "1" and so on.
        int index = int.Parse(sender.tag);

        Debug.Log("BtnInfoClicked : " + index);

        rootSoldier = Utility.FindGameObject(panelCard, "Soldier" + index);

        rootSoldierFront = Utility.FindGameObject(rootSoldier, "Front");

        panelSoldierFrontTop = Utility.FindGameObject(rootSoldier, "FrontTop");

        if (rootSoldierFront.activeSelf)

        {

            SetSoldierCardSide((CardView)index, CardSide.Back);

        }

        else

        {

            SetSoldierCardSide((CardView)index, CardSide.Front);

        }

        mapUIMgr.PlaySound(MapSound.EFT_016_BUTTON);

    }



    /// <summary>
    /// Star hiring checks the star balance here. If it is short, the player is offered the star
    /// shop through the MsgUnitHeroAddStatNone popup, which the accept handler routes to
    /// OpenStarShop on the Cash tab.
    /// </summary>
    private void BtnBuyNowClicked(GameObject sender)

    {

        selectedCardIndex = int.Parse(sender.tag);

        if (UserData.Instance.getUserStar() < UserData.Instance.mySoldiers[selectedCardIndex].priceStar)

        {

            string[] noStarArgs = new string[1];

            noStarArgs[0] = Convert.ToString(UserData.Instance.mySoldiers[selectedCardIndex].priceStar);

            Strings.ShowPopupSelectMsg(gameObject, MsgId.MsgUnitHeroAddStatNone, noStarArgs);

            return;

        }

        // The confirmation popup shows the soldier name and star price; the stars are deducted
        // only in PopupSelectBtnClicked under MsgSoldierBuyNow.
        string[] buyNowArgs = new string[2];

        buyNowArgs[0] = Xmls.Instance.soldierNames[UserData.Instance.mySoldiers[selectedCardIndex].nameId].name;

        buyNowArgs[1] = Convert.ToString(UserData.Instance.mySoldiers[selectedCardIndex].priceStar);

        Strings.ShowPopupSelectMsg(gameObject, MsgId.MsgSoldierBuyNow, buyNowArgs);

        mapUIMgr.PlaySound(MapSound.EFT_016_BUTTON);

    }



    /// <summary>
    /// Handles a tap on a card root in Info mode; SetSoldierInfo put the card index in the root's
    /// tag.
    /// </summary>
    private void CardClicked(GameObject sender)

    {

        selectedCardIndex = int.Parse(sender.tag);

        Debug.Log("CardClicked : " + selectedCardIndex);

        SoldierMessage(selectedCardIndex);

    }



    /// <summary>
    /// Works out the message a card tap shows. msgType stays 99 when the soldier is already bought,
    /// and 99 matches no branch below, so nothing is shown. -1 means it can be hired with gold, 0
    /// means there is no training building, 1 means the building level is too low, 2 means the
    /// player is below level 8, and 3 means the player is below level 15.
    /// </summary>
    private void SoldierMessage(int index)

    {

        int msgType = 99;

        // For cards 1 to 4, the user level is checked before the building exists, so a low-level
        // player sees the level message even with no training building. Card 0 has no user-level
        // requirement.
        if (UserData.Instance.mySoldiersBuyed[index] == 0)

        {

            switch (index)

            {

                case 0:

                {

                    if (bdMgr.bdSoldierTrainer == null)

                    {

                        msgType = 0;

                        break;

                    }

                    msgType = -1;

                    break;

                }

                case 1:

                case 2:

                {

                    if (UserData.Instance.getUserLevel() < 8)

                    {

                        msgType = 2;

                        break;

                    }

                    if (bdMgr.bdSoldierTrainer == null)

                    {

                        msgType = 0;

                        break;

                    }

                    BuildingData bdData = bdMgr.bdSoldierTrainer.GetComponent<BuildingData>();

                    if (bdData.bdLevel >= index + 1)

                    {

                        msgType = -1;

                        break;

                    }

                    msgType = 1;

                    break;

                }

                case 3:

                case 4:

                {

                    if (UserData.Instance.getUserLevel() < 15)

                    {

                        // For example, tapping unbought card 3 at user level 12 sets msgType 3,
                        // which shows the level-low alert with "15".
                        msgType = 3;

                        break;

                    }

                    if (bdMgr.bdSoldierTrainer == null)

                    {

                        msgType = 0;

                        break;

                    }

                    BuildingData bdData = bdMgr.bdSoldierTrainer.GetComponent<BuildingData>();

                    if (bdData.bdLevel >= index + 1)

                    {

                        msgType = -1;

                        break;

                    }

                    msgType = 1;

                    break;

                }

            }

        }

        Debug.Log("++++++++++++++++++++++++++++++ msgType : " + msgType);

        if (msgType == -1)

        {

            // Gold is only checked here. If it is short, the MsgNoGold select popup offers the
            // Gold tab of the star shop; otherwise the confirmation popup leads to the deduction
            // in PopupSelectBtnClicked.
            if (UserData.Instance.getUserGold() < UserData.Instance.mySoldiers[index].priceGold)

            {

                Strings.ShowPopupSelectMsg(gameObject, MsgId.MsgNoGold);

                return;

            }

            string[] msgArgs = new string[2];

            msgArgs[0] = Xmls.Instance.soldierNames[UserData.Instance.mySoldiers[index].nameId].name;

            msgArgs[1] = Utility.GetMoneyFormatString(UserData.Instance.mySoldiers[index].priceGold);

            Strings.ShowPopupSelectMsg(gameObject, MsgId.MsgSoldierBuyConfirm, msgArgs);

            mapUIMgr.PlaySound(MapSound.EFT_016_BUTTON);

            return;

        }

        if (msgType == 0)

        {

            Strings.ShowPopupAlertMsg(gameObject, MsgId.MsgSoldierBuyBdNone);

            mapUIMgr.PlaySound(MapSound.EFT_018_ERROR);

            return;

        }

        if (msgType == 1)

        {

            string[] msgArgs = new string[1];

            // The required building level is the card index + 1, so card 2 shows "3".
            msgArgs[0] = string.Empty + (index + 1);

            Strings.ShowPopupAlertMsg(gameObject, MsgId.MsgSoldierBuyBdLevelLow, msgArgs);

            mapUIMgr.PlaySound(MapSound.EFT_018_ERROR);

            return;

        }

        if (msgType == 2)

        {

            string[] msgArgs = new string[1];

            msgArgs[0] = "8";

            Strings.ShowPopupAlertMsg(gameObject, MsgId.MsgSoldierBuyUserLevelLow, msgArgs);

            mapUIMgr.PlaySound(MapSound.EFT_018_ERROR);

            return;

        }

        if (msgType == 3)

        {

            string[] msgArgs = new string[1];

            msgArgs[0] = "15";

            Strings.ShowPopupAlertMsg(gameObject, MsgId.MsgSoldierBuyUserLevelLow, msgArgs);

            mapUIMgr.PlaySound(MapSound.EFT_018_ERROR);

        }

    }



    /// <summary>
    /// Handles a card tap in Action mode; sender is the card root wired by SetSoldierInfo. An
    /// active BtnBuyNow means the card is Lock or UnLocked, so the tap goes to SoldierMessage to
    /// explain the lock or offer a gold purchase. Only a bought card's index is passed to
    /// soldierUIActionTarget, through Unity's SendMessage.
    /// </summary>
    private void CardPlusClicked(GameObject sender)

    {

        selectedCardIndex = int.Parse(sender.tag);

        Debug.Log("soldierMgr-CardPlusClicked");

        if (soldierUIActionTarget != null)

        {

            mapUIMgr.PlaySound(MapSound.EFT_016_BUTTON);

            GameObject btnBuyNow = Utility.FindGameObject(sender, "BtnBuyNow");

            if (!btnBuyNow.activeSelf)

            {

                soldierUIActionTarget.SendMessage("SoldierPlusClicked", selectedCardIndex);

            }

            else

            {

                SoldierMessage(selectedCardIndex);

            }

        }

    }



    /// <summary>
    /// Handles every select popup this component opens; the popup component sits on the pressed
    /// button's parent. Only a button tagged "0" carries out the action, and any other button just
    /// closes the popup. The purchase branches act on selectedCardIndex as it was when the popup
    /// opened.
    /// </summary>
    public void PopupSelectBtnClicked(GameObject sender)

    {

        GameObject popup = sender.transform.parent.gameObject;

        PopupSelectManager popupMgr = popup.GetComponent<PopupSelectManager>();

        if (popupMgr.msgId == MsgId.MsgSoldierBuyConfirm)

        {

            if (sender.tag == "0")

            {

                // The balance is read before UserGoldChange so the server log gets both the before
                // and after amounts. For example, 1,000 gold and a 300 price give goldChange = -300
                // and to_asset = 700.
                int userGold = UserData.Instance.getUserGold();

                int goldChange = -UserData.Instance.mySoldiers[selectedCardIndex].priceGold;

                int to_asset = userGold + goldChange;

                UserData.Instance.UserGoldChange(goldChange);

                // The soldier is marked bought before the refresh. SetSoldierInfo leaves
                // rootSoldier on the purchased card, so the next SetSoldierCardMode call acts on
                // that card.
                UserData.Instance.mySoldiersBuyed[selectedCardIndex] = 1;

                SetSoldierInfo((CardView)selectedCardIndex, UserData.Instance.mySoldiers[selectedCardIndex]);

                SetSoldierCardMode(rootSoldier, ItemCardMode.Open, selectedCardIndex);

                // Logs the hire against the gold asset with the balance before, the change and the
                // balance after.
                NetworkManager.CMD028(AppGlobals.HUB_USER_ID, UserData.Instance.getUserLevel(), (int)UserData.Instance.userExp, NetworkManager.ACT_ID_BOT_HIRE_COST, NetLog.Init(NetLogId.BotHireCost), 0, "None", NetworkManager.ASSET_GOLD, NetLog.Init(NetLogId.Gold), userGold, goldChange, to_asset, NetworkManager.CODE_DEFALT, null, string.Empty, false);

            }

        }

        else if (popupMgr.msgId == MsgId.MsgSoldierBuyNow)

        {

            if (sender.tag == "0")

            {

                // Mirrors the gold path with stars. For example, 50 stars and a 20 star price give
                // starChange = -20 and to_asset = 30.
                int userStar = UserData.Instance.getUserStar();

                int starChange = -UserData.Instance.mySoldiers[selectedCardIndex].priceStar;

                int to_asset = userStar + starChange;

                UserData.Instance.UserStarChange(starChange);

                UserData.Instance.mySoldiersBuyed[selectedCardIndex] = 1;

                SetSoldierInfo((CardView)selectedCardIndex, UserData.Instance.mySoldiers[selectedCardIndex]);

                SetSoldierCardMode(rootSoldier, ItemCardMode.Open, selectedCardIndex);

                NetworkManager.CMD028(AppGlobals.HUB_USER_ID, UserData.Instance.getUserLevel(), (int)UserData.Instance.userExp, NetworkManager.ACT_ID_BOT_HIRE_COST, NetLog.Init(NetLogId.BotHireCost), 0, "None", NetworkManager.ASSET_STAR, NetLog.Init(NetLogId.Star), userStar, starChange, to_asset, NetworkManager.CODE_DEFALT, null, string.Empty, false);

                UserData.Instance.mySoldiersBuyed[selectedCardIndex] = 1;

                SetSoldierInfo((CardView)selectedCardIndex, UserData.Instance.mySoldiers[selectedCardIndex]);

                SetSoldierCardMode(rootSoldier, ItemCardMode.Open, selectedCardIndex);

                // Star hiring can start from a Lock card, whose BtnBuyNow is active while LockRoot
                // shows, and SetSoldierCardMode never touches LockRoot, so it is hidden here. Gold
                // hiring only follows msgType -1, where the card was already UnLocked with
                // LockRoot hidden.
                GameObject soldierCard = Utility.FindGameObject(gameObject, "Soldier" + selectedCardIndex);

                GameObject lockRoot = Utility.FindGameObject(soldierCard, "LockRoot");

                lockRoot.SetActive(false);

            }

        }

        else if (popupMgr.msgId == MsgId.MsgNoGold)

        {

            if (sender.tag == "0")

            {

                // Accepting the no-gold popup opens the star shop on its Gold tab.
                UserData.Instance.OpenStarShop((int)StarShopMenu.TabMenu.Gold);

            }

        }

        else if (popupMgr.msgId == MsgId.MsgUnitHeroAddStatNone && sender.tag == "0")

        {

            UserData.Instance.OpenStarShop((int)StarShopMenu.TabMenu.Cash);

        }

        // Runs for every message id, including ones no branch handles, so each select popup is
        // closed once any of its buttons is pressed.
        UnityEngine.Object.Destroy(popupMgr.uiRoot);

    }



    /// <summary>
    /// Alert popups (no building, building level low, user level low) need no action, so any button
    /// press just destroys the popup's UI root.
    /// </summary>
    public void PopupAlertBtnClicked(GameObject sender)

    {

        GameObject popup = sender.transform.parent.gameObject;

        PopupAlertManager popupMgr = popup.GetComponent<PopupAlertManager>();

        UnityEngine.Object.Destroy(popupMgr.uiRoot);

    }

}
