/*
 * Runs a shop screen where the player buys one of three tiers of hero card with gold, stars or a
 * gold ticket. TabCardClicked picks the tier, rolls the cards and asks for confirmation through a
 * select popup. PopupSelectBtnClicked then calls StartScoutHeroAdd, which charges the price, adds
 * the hero and sends logs and user data to the server. A ScoutState machine drives the screen: the
 * ScoutProcessing setter changes the visuals and Update moves it forward. It goes Ready, then Get
 * a frame later with the tabs clickable, then CardAni while the flip animation plays, then
 * Complete with the drawn heroes shown. selectedCard, cost, the price type and cardHeroes are
 * shared fields that TabCardClicked fills before any popup or purchase code reads them.
 */
using UnityEngine;
using System.Collections.Generic;
using Ionic.Zip;
using System.Text;

public class ShopMenuScoutManager : MonoBehaviour {

    private MapManager mapMgr;
    /// <summary>
    /// Used here only to play the button and error sounds that go with each popup.
    /// </summary>
    private MapUIManager mapUIMgr;

    /// <summary>
    /// Ticket count label; UpdateUI rewrites it only when the user's ticket change counter moves.
    /// </summary>
    private GameObject lblTicketNum;
    //base scout menu
    private GameObject panelBase;
    /// <summary>
    /// The three clickable tab cards are named "Card0" to "Card2", and TabCardClicked chooses the
    /// tier from those names, so renaming them in the scene changes which price is charged.
    /// </summary>
    private GameObject chkBaseTabCard0;
    /// <summary>
    /// Card back sprite; its UISpriteAnimation plays the flip in CardAni, and card 0's animation
    /// alone decides when the flip is over.
    /// </summary>
    private GameObject sprBaseTabCard0Back;
    private GameObject sprBaseTabCard0Arrow;
    /// <summary>
    /// Event tag, shown in Ready and Get whenever UserData.Instance.rateHeroScout is non-zero; that
    /// same rate is passed as the rate boost when the cards are rolled.
    /// </summary>
    private GameObject sprBaseTabCard0EventTag;
    private GameObject chkBaseTabCard1;
    private GameObject sprBaseTabCard1Back;
    private GameObject sprBaseTabCard1Arrow;
    private GameObject sprBaseTabCard1EventTag;
    private GameObject chkBaseTabCard2;
    private GameObject sprBaseTabCard2Back;
    private GameObject sprBaseTabCard2Arrow;
    private GameObject sprBaseTabCard2EventTag;

    // card back scout menu
    private GameObject panelCardBack;
    /// <summary>
    /// Each card back root holds a hero face sprite and a class sprite; both stay hidden until the
    /// Complete state, when SetCardHeroes fills them.
    /// </summary>
    private GameObject rootCardBack0;
    private GameObject rootCardBackFace0;
    private GameObject rootCardBackClass0;
    private GameObject rootCardBack1;
    private GameObject rootCardBackFace1;
    private GameObject rootCardBackClass1;
    private GameObject rootCardBack2;
    private GameObject rootCardBackFace2;
    private GameObject rootCardBackClass2;

    // card scout menu
    private GameObject panelCard;
    /// <summary>
    /// Detail card roots (grade, name, level and bars), shown only in Complete; SetCardHeroes finds
    /// them again by the name "Card" + index.
    /// </summary>
    private GameObject rootCard0;
    private GameObject rootCard1;
    private GameObject rootCard2;

	/// <summary>
	/// Public backing field for ScoutProcessing; writing it directly skips all the UI changes the
	/// property setter makes for each state.
	/// </summary>
	public ScoutState mScoutState;
    // selected card
    private int selectedCard;
    // price
    private PriceType mPriceType;
    /// <summary>
    /// Price charged by StartScoutHeroAdd. It is 0 for a StarHigh purchase while the user holds a
    /// gold ticket, so the star deduction does nothing and the ticket is spent instead.
    /// </summary>
    private int cost;

    // cards data
    private CharacterData[] cardHeroes;

    /// <summary>
    /// Reused for the ticket label, the push message and the free alert text; it is cleared before
    /// each use so no earlier text leaks into the next string.
    /// </summary>
    private StringBuilder sb = new StringBuilder();
    /// <summary>
    /// Last ticket change counter seen by UpdateUI; the label is rewritten only when the counter
    /// differs from this value.
    /// </summary>
    private int oldTicket;

    /// <summary>
    /// Caches every scene node once. Start and the ScoutProcessing setter use these references
    /// straight away, so Awake must run first, and a node missing from the hierarchy will fail the
    /// first time it is used.
    /// </summary>
    private void Awake()
    {
        // The managers are looked up by scene object name, so this menu only works in a scene that
        // contains objects with exactly these names.
        mapMgr = GameObject.Find("Map Manager").GetComponent<MapManager>();
        mapUIMgr = GameObject.Find("Map Main UI").GetComponent<MapUIManager>();

        lblTicketNum = Utility.FindGameObject(gameObject, "LblTicket");
        //base scout menu
        panelBase = Utility.FindGameObject(gameObject, "BasePanel");
        chkBaseTabCard0 = Utility.FindGameObject(panelBase, "Card0");
        sprBaseTabCard0Back = Utility.FindGameObject(chkBaseTabCard0, "SprCard");
        sprBaseTabCard0Arrow = Utility.FindGameObject(chkBaseTabCard0, "SprSelectArrow");
        sprBaseTabCard0EventTag = Utility.FindGameObject(chkBaseTabCard0, "SprEventTag");
        chkBaseTabCard1 = Utility.FindGameObject(panelBase, "Card1");
        sprBaseTabCard1Back = Utility.FindGameObject(chkBaseTabCard1, "SprCard");
        sprBaseTabCard1Arrow = Utility.FindGameObject(chkBaseTabCard1, "SprSelectArrow");
        sprBaseTabCard1EventTag = Utility.FindGameObject(chkBaseTabCard1, "SprEventTag");
        chkBaseTabCard2 = Utility.FindGameObject(panelBase, "Card2");
        sprBaseTabCard2Back = Utility.FindGameObject(chkBaseTabCard2, "SprCard");
        sprBaseTabCard2Arrow = Utility.FindGameObject(chkBaseTabCard2, "SprSelectArrow");
        sprBaseTabCard2EventTag = Utility.FindGameObject(chkBaseTabCard2, "SprEventTag");

        // card back scout menu
        panelCardBack = Utility.FindGameObject(gameObject, "CardBackPanel");
        rootCardBack0 = Utility.FindGameObject(panelCardBack, "Card0");
        rootCardBackFace0 = Utility.FindGameObject(rootCardBack0, "SprHeroFace");
        rootCardBackClass0 = Utility.FindGameObject(rootCardBack0, "ClassBack");
        rootCardBack1 = Utility.FindGameObject(panelCardBack, "Card1");
        rootCardBackFace1 = Utility.FindGameObject(rootCardBack1, "SprHeroFace");
        rootCardBackClass1 = Utility.FindGameObject(rootCardBack1, "ClassBack");
        rootCardBack2 = Utility.FindGameObject(panelCardBack, "Card2");
        rootCardBackFace2 = Utility.FindGameObject(rootCardBack2, "SprHeroFace");
        rootCardBackClass2 = Utility.FindGameObject(rootCardBack2, "ClassBack");

        // card scout menu
        panelCard = Utility.FindGameObject(gameObject, "CardPanel");
        rootCard0 = Utility.FindGameObject(panelCard, "Card0");
        rootCard1 = Utility.FindGameObject(panelCard, "Card1");
        rootCard2 = Utility.FindGameObject(panelCard, "Card2");

        // Cost labels are filled once from the scout table at indexes 0 to 2, in the same order as
        // the tab cards. The third label always shows the star price, even while a gold ticket
        // makes the real charge 0.
        GameObject costPanel = Utility.FindGameObject(gameObject, "CardCostPanel");

        GameObject coseMark0 = Utility.FindGameObject(costPanel, "Card0");
        GameObject cose0 = Utility.FindGameObject(coseMark0, "LblValue");
        cose0.GetComponent<UILabel>().text = Xmls.Instance.scout[0].costVal.ToString();
        GameObject coseMark1 = Utility.FindGameObject(costPanel, "Card1");
        GameObject cose1 = Utility.FindGameObject(coseMark1, "LblValue");
        cose1.GetComponent<UILabel>().text = Xmls.Instance.scout[1].costVal.ToString();
        GameObject coseMark2 = Utility.FindGameObject(costPanel, "Card2");
        GameObject cose2 = Utility.FindGameObject(coseMark2, "LblValue");
        cose2.GetComponent<UILabel>().text = Xmls.Instance.scout[2].costVal.ToString();

        // event
        UIButtonMessage btnMsg = chkBaseTabCard0.GetComponent<UIButtonMessage>();
        // Each tab sends a "TabCardClicked" message to this object with the clicked tab as sender,
        // which is how TabCardClicked tells the tiers apart.
        btnMsg.target = gameObject;
        btnMsg.functionName = "TabCardClicked";
        btnMsg = chkBaseTabCard1.GetComponent<UIButtonMessage>();
        btnMsg.target = gameObject;
        btnMsg.functionName = "TabCardClicked";
        btnMsg = chkBaseTabCard2.GetComponent<UIButtonMessage>();
        btnMsg.target = gameObject;
        btnMsg.functionName = "TabCardClicked";

        // Exactly three slots, one per tier. GetRandomHeroes and SetCardHeroes map index 0, 1 and
        // 2 to bronze, silver and gold.
        cardHeroes = new CharacterData[3];

    }

    // Use this for initialization
	void Start () {
        // Setting Ready through the property hides the results and disables the tabs; Update moves
        // the state to Get on the next frame.
        ScoutProcessing = ScoutState.Ready;
	}

    // Update is called once per frame
    void Update()
    {
        // Only Ready and CardAni move forward on their own; Get waits for a click and a
        // confirmation, and Complete waits for OpenPopAddHero or a popup to reset it.
        switch (ScoutProcessing)
        {
            case ScoutState.Ready:
                // Ready lasts one frame. Its setter resets the visuals, and Get then turns input
                // back on. For example, OpenPopAddHero sets Ready, and the tabs are clickable
                // again on the next Update.
                ScoutProcessing = ScoutState.Get;
                break;
            case ScoutState.CardAni:
                // Only card 0's animation is polled, on the basis that SelectedCard starts all
                // three together and they finish together. The animations are then disabled so
                // they do not restart before the Complete sprites are set.
                if (!sprBaseTabCard0Back.GetComponent<UISpriteAnimation>().isPlaying)
                {
                    sprBaseTabCard0Back.GetComponent<UISpriteAnimation>().enabled = false;
                    sprBaseTabCard1Back.GetComponent<UISpriteAnimation>().enabled = false;
                    sprBaseTabCard2Back.GetComponent<UISpriteAnimation>().enabled = false;
                    ScoutProcessing = ScoutState.Complete;
                }
                break;
        }
        // Runs every frame whatever the state, so the ticket count stays current while popups are
        // open.
        UpdateUI();
    }

    private void UpdateUI()
    {
        // Compares the change counter, not the ticket count, so the label is formatted only on
        // frames where the counter has moved.
        if (UserData.Instance.changedUserGoldTicket != oldTicket)
        {
            sb.Remove(0, sb.Length);
            // Shows the count after a slash with money formatting; for example, 1200 tickets would
            // read "/" followed by Utility's formatted 1200.
            lblTicketNum.GetComponent<UILabel>().text = sb.AppendFormat("/{0}", Utility.GetMoneyFormatString(UserData.Instance.getUserGoldTicket())).ToString();
            oldTicket = UserData.Instance.changedUserGoldTicket;
        }
    }

    /// <summary>
    /// Drops every cached reference and the builder, then unloads unused assets and forces a
    /// garbage collection so the menu's sprites and card data can be freed once it is gone.
    /// </summary>
    void OnDestroy()
    {
        mapMgr = null;
        mapUIMgr = null;

        lblTicketNum = null;
        //base scout menu
        panelBase = null;
        chkBaseTabCard0 = null;
        sprBaseTabCard0Back = null;
        sprBaseTabCard0Arrow = null;
        sprBaseTabCard0EventTag = null;
        chkBaseTabCard1 = null;
        sprBaseTabCard1Back = null;
        sprBaseTabCard1Arrow = null;
        sprBaseTabCard1EventTag = null;
        chkBaseTabCard2 = null;
        sprBaseTabCard2Back = null;
        sprBaseTabCard2Arrow = null;
        sprBaseTabCard2EventTag = null;

        // card back scout menu
        panelCardBack = null;
        rootCardBack0 = null;
        rootCardBackFace0 = null;
        rootCardBackClass0 = null;
        rootCardBack1 = null;
        rootCardBackFace1 = null;
        rootCardBackClass1 = null;
        rootCardBack2 = null;
        rootCardBackFace2 = null;
        rootCardBackClass2 = null;

        // card scout menu
        panelCard = null;
        rootCard0 = null;
        rootCard1 = null;
        rootCard2 = null;

        // cards data
        cardHeroes = null;

        if (sb != null) sb.Remove(0, sb.Length);
        sb = null;

        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }

    /// <summary>
    /// Every state change goes through this setter. It stores the value first and then updates the
    /// tabs, arrows, event tags and card roots for the new state; Update and the handlers rely on
    /// that single path.
    /// </summary>
    public ScoutState ScoutProcessing
    {
        get { return mScoutState; }
        set
        {
            mScoutState = value;
            switch (mScoutState)
            {
                // Ready hides all result cards, unchecks and disables the three tabs, turns off
                // their click messages and shows the "off" card art. Clicks do nothing until Get
                // re-enables them.
                case ScoutState.Ready:
                    NGUITools.SetActive(rootCard0, false);
                    NGUITools.SetActive(rootCard1, false);
                    NGUITools.SetActive(rootCard2, false);

                    rootCardBackFace0.SetActive(false);
                    rootCardBackFace1.SetActive(false);
                    rootCardBackFace2.SetActive(false);

                    rootCardBackClass0.SetActive(false);
                    rootCardBackClass1.SetActive(false);
                    rootCardBackClass2.SetActive(false);

                    // The checkbox and its UIButtonMessage are both disabled here, so neither a
                    // toggle nor a TabCardClicked message can fire while the state is Ready.
                    chkBaseTabCard0.GetComponent<UICheckbox>().isChecked = false;
                    chkBaseTabCard0.GetComponent<UICheckbox>().enabled = false;
                    chkBaseTabCard0.GetComponent<UIButtonMessage>().enabled = false;

                    chkBaseTabCard1.GetComponent<UICheckbox>().isChecked = false;
                    chkBaseTabCard1.GetComponent<UICheckbox>().enabled = false;
                    chkBaseTabCard1.GetComponent<UIButtonMessage>().enabled = false;

                    chkBaseTabCard2.GetComponent<UICheckbox>().isChecked = false;
                    chkBaseTabCard2.GetComponent<UICheckbox>().enabled = false;
                    chkBaseTabCard2.GetComponent<UIButtonMessage>().enabled = false;

                    sprBaseTabCard0Back.GetComponent<UISprite>().spriteName = "ui_shop_scout_herocard_off";
                    sprBaseTabCard1Back.GetComponent<UISprite>().spriteName = "ui_shop_scout_herocard_off";
                    sprBaseTabCard2Back.GetComponent<UISprite>().spriteName = "ui_shop_scout_herocard_off";

                    NGUITools.SetActive(sprBaseTabCard0Arrow, false);
                    NGUITools.SetActive(sprBaseTabCard1Arrow, false);
                    NGUITools.SetActive(sprBaseTabCard2Arrow, false);
                    
                    // The event tag appears in Ready and again in Get whenever the rate boost is
                    // non-zero.
                    if (UserData.Instance.rateHeroScout != 0)
                    {
                        NGUITools.SetActive(sprBaseTabCard0EventTag, true);
                        NGUITools.SetActive(sprBaseTabCard1EventTag, true);
                        NGUITools.SetActive(sprBaseTabCard2EventTag, true);
                    }
                    else
                    {
                        NGUITools.SetActive(sprBaseTabCard0EventTag, false);
                        NGUITools.SetActive(sprBaseTabCard1EventTag, false);
                        NGUITools.SetActive(sprBaseTabCard2EventTag, false);
                    }
                    break;
                // Get turns input back on and shows the selection arrows. It sets each tier's
                // first frame and the animation name prefix that SelectedCard's flip will play
                // through.
                case ScoutState.Get:
                    chkBaseTabCard0.GetComponent<UICheckbox>().enabled = true;
                    chkBaseTabCard0.GetComponent<UIButtonMessage>().enabled = true;

                    chkBaseTabCard1.GetComponent<UICheckbox>().enabled = true;
                    chkBaseTabCard1.GetComponent<UIButtonMessage>().enabled = true;

                    chkBaseTabCard2.GetComponent<UICheckbox>().enabled = true;
                    chkBaseTabCard2.GetComponent<UIButtonMessage>().enabled = true;
                    
                    NGUITools.SetActive(sprBaseTabCard0Arrow, true);
                    NGUITools.SetActive(sprBaseTabCard1Arrow, true);
                    NGUITools.SetActive(sprBaseTabCard2Arrow, true);

                    // The sprite name is the prefix plus "0", so the animation starts on the frame
                    // that is already showing.
                    sprBaseTabCard0Back.GetComponent<UISprite>().spriteName = "ui_shop_scout_herocard_bronze00";
                    sprBaseTabCard0Back.GetComponent<UISpriteAnimation>().namePrefix = "ui_shop_scout_herocard_bronze0";

                    sprBaseTabCard1Back.GetComponent<UISprite>().spriteName = "ui_shop_scout_herocard_silver00";
                    sprBaseTabCard1Back.GetComponent<UISpriteAnimation>().namePrefix = "ui_shop_scout_herocard_silver0";

                    sprBaseTabCard2Back.GetComponent<UISprite>().spriteName = "ui_shop_scout_herocard_gold00";
                    sprBaseTabCard2Back.GetComponent<UISpriteAnimation>().namePrefix = "ui_shop_scout_herocard_gold0";
                    
                    if (UserData.Instance.rateHeroScout != 0)
                    {
                        NGUITools.SetActive(sprBaseTabCard0EventTag, true);
                        NGUITools.SetActive(sprBaseTabCard1EventTag, true);
                        NGUITools.SetActive(sprBaseTabCard2EventTag, true);
                    }
                    else
                    {
                        NGUITools.SetActive(sprBaseTabCard0EventTag, false);
                        NGUITools.SetActive(sprBaseTabCard1EventTag, false);
                        NGUITools.SetActive(sprBaseTabCard2EventTag, false);
                    }
                    break;
                // CardAni only hides the arrows and event tags. The flip itself is started by
                // SelectedCard and ended by Update.
                case ScoutState.CardAni:
                    NGUITools.SetActive(chkBaseTabCard0, true);
                    NGUITools.SetActive(chkBaseTabCard1, true);
                    NGUITools.SetActive(chkBaseTabCard2, true);
                    NGUITools.SetActive(sprBaseTabCard0Arrow, false);
                    NGUITools.SetActive(sprBaseTabCard1Arrow, false);
                    NGUITools.SetActive(sprBaseTabCard2Arrow, false);
                    NGUITools.SetActive(sprBaseTabCard0EventTag, false);
                    NGUITools.SetActive(sprBaseTabCard1EventTag, false);
                    NGUITools.SetActive(sprBaseTabCard2EventTag, false);
                    break;
                // Complete shows the detail cards, faces and class sprites and gives every back
                // the same final sprite. SetCardHeroes then fills in the rolled heroes and spawns
                // the effect card for the selected tier.
                case ScoutState.Complete:
                    NGUITools.SetActive(chkBaseTabCard0, true);
                    NGUITools.SetActive(chkBaseTabCard1, true);
                    NGUITools.SetActive(chkBaseTabCard2, true);
                    NGUITools.SetActive(sprBaseTabCard0Arrow, false);
                    NGUITools.SetActive(sprBaseTabCard1Arrow, false);
                    NGUITools.SetActive(sprBaseTabCard2Arrow, false);

                    NGUITools.SetActive(rootCard0, true);
                    NGUITools.SetActive(rootCard1, true);
                    NGUITools.SetActive(rootCard2, true);

                    rootCardBackFace0.SetActive(true);
                    rootCardBackFace1.SetActive(true);
                    rootCardBackFace2.SetActive(true);

                    // MakePixelPerfect resizes each sprite to the new frame's native size, since
                    // the final sprite may differ in size from the animation frames.
                    sprBaseTabCard0Back.GetComponent<UISprite>().spriteName = "ui_shop_scout_herocard05";
                    sprBaseTabCard0Back.GetComponent<UISprite>().MakePixelPerfect();
                    sprBaseTabCard1Back.GetComponent<UISprite>().spriteName = "ui_shop_scout_herocard05";
                    sprBaseTabCard1Back.GetComponent<UISprite>().MakePixelPerfect();
                    sprBaseTabCard2Back.GetComponent<UISprite>().spriteName = "ui_shop_scout_herocard05";
                    sprBaseTabCard2Back.GetComponent<UISprite>().MakePixelPerfect();

                    rootCardBackClass0.SetActive(true);
                    rootCardBackClass1.SetActive(true);
                    rootCardBackClass2.SetActive(true);
                    
                    // Called after the roots are activated, because SetCardHeroes finds the detail
                    // labels and bars by name under them.
                    SetCardHeroes();

                    NGUITools.SetActive(sprBaseTabCard0EventTag, false);
                    NGUITools.SetActive(sprBaseTabCard1EventTag, false);
                    NGUITools.SetActive(sprBaseTabCard2EventTag, false);
                    break;
            }
        }
    }

    /// <summary>
    /// Plain wrapper around mPriceType, with no side effects.
    /// </summary>
    private PriceType PriceTyping
    {
        get { return mPriceType; }
        set { mPriceType = value; }
    }

    /// <summary>
    /// Rolls a fresh hero for all three slots on every click, not just the selected one. Index 0 is
    /// bronze, 1 is silver and 2 is gold, and each roll uses the current rateHeroScout boost.
    /// </summary>
    private void GetRandomHeroes()
    {
        Debug.Log("-set random cards");

        int i;
        // The loop uses cardHeroes.Length, which Awake sets to 3; any index above 1 falls to the
        // gold branch.
        for (i = 0; i < cardHeroes.Length; i++)
        {
            if (i == 0)
            {
                // bronze
                cardHeroes[i] = CharacterData.CreateHeroCard(CharacterData.HeroCardType.Bronze, rate_boost: UserData.Instance.rateHeroScout);
            }
            else if (i == 1)
            {
                // silver
                cardHeroes[i] = CharacterData.CreateHeroCard(CharacterData.HeroCardType.Silver, rate_boost: UserData.Instance.rateHeroScout);
            }
            else
            {
                // gold
                cardHeroes[i] = CharacterData.CreateHeroCard(CharacterData.HeroCardType.Gold, rate_boost: UserData.Instance.rateHeroScout);
            }
        }
    }

    /// <summary>
    /// Fills each card's face, class colour, grade, name, level and bars from cardHeroes and the
    /// heroNames table, then starts the reveal of the selected card. It needs the card objects made
    /// active by the Complete case first.
    /// </summary>
    private void SetCardHeroes()
    {
        for (int i = 0; i < cardHeroes.Length; i++)
        {
            UISprite sprite;
            if (i == 0)
            {
                sprite = rootCardBackFace0.GetComponent<UISprite>();
                // nameId indexes Xmls.Instance.heroNames; the face atlas, sprite prefix and class
                // sprite all come from that one table entry.
                sprite.atlas = Utility.GetTownCardAtlas(Xmls.Instance.heroNames[cardHeroes[i].nameId].standAtlas);
                // The stand sprite's first frame is its prefix plus "0".
                sprite.spriteName = Xmls.Instance.heroNames[cardHeroes[i].nameId].standSpritePrefixName + "0";
                sprite.MakePixelPerfect();

                sprite = rootCardBackClass0.GetComponent<UISprite>();
                sprite.spriteName = Xmls.Instance.heroNames[cardHeroes[i].nameId].cardColorType;
                sprite.MakePixelPerfect();
            }
            else if (i == 1)
            {
                sprite = rootCardBackFace1.GetComponent<UISprite>();
                sprite.atlas = Utility.GetTownCardAtlas(Xmls.Instance.heroNames[cardHeroes[i].nameId].standAtlas);
                sprite.spriteName = Xmls.Instance.heroNames[cardHeroes[i].nameId].standSpritePrefixName + "0";
                sprite.MakePixelPerfect();

                sprite = rootCardBackClass1.GetComponent<UISprite>();
                sprite.spriteName = Xmls.Instance.heroNames[cardHeroes[i].nameId].cardColorType;
                sprite.MakePixelPerfect();
            }
            else
            {
                sprite = rootCardBackFace2.GetComponent<UISprite>();
                sprite.atlas = Utility.GetTownCardAtlas(Xmls.Instance.heroNames[cardHeroes[i].nameId].standAtlas);
                sprite.spriteName = Xmls.Instance.heroNames[cardHeroes[i].nameId].standSpritePrefixName + "0";
                sprite.MakePixelPerfect();

                sprite = rootCardBackClass2.GetComponent<UISprite>();
                sprite.spriteName = Xmls.Instance.heroNames[cardHeroes[i].nameId].cardColorType;
                sprite.MakePixelPerfect();
            }

            // The detail card is found again by "Card" + i instead of the cached rootCard fields,
            // so the child names must match the loop index.
            GameObject cardRoot = Utility.FindGameObject(panelCard, "Card" + i);
            sprite = Utility.FindGameObject(cardRoot, "SprGrade").GetComponent<UISprite>();
            // The grade string is appended to the sprite name; for example, grade "S" selects
            // "ui_shop_scout_herocard_rank_S".
            sprite.spriteName = "ui_shop_scout_herocard_rank_" + cardHeroes[i].grade;
            sprite.MakePixelPerfect();

            Utility.FindGameObject(cardRoot, "LblName").GetComponent<UISysFontLabel>().Text = Xmls.Instance.heroNames[cardHeroes[i].nameId].name;
            Utility.FindGameObject(cardRoot, "LblName").GetComponent<UISysFontLabel>().MakePixelPerfect();
            Utility.FindGameObject(cardRoot, "LblLevel").GetComponent<UISysFontLabel>().Text = "LV." + cardHeroes[i].level;
            Utility.FindGameObject(cardRoot, "LblLevel").GetComponent<UISysFontLabel>().MakePixelPerfect();

            // Each bar's value is the current value divided by its maximum.
            Utility.FindGameObject(cardRoot, "ProgHp").GetComponent<UISlider>().sliderValue = cardHeroes[i].hp / cardHeroes[i].hpMax;
            Utility.FindGameObject(cardRoot, "ProgMp").GetComponent<UISlider>().sliderValue = cardHeroes[i].mp / cardHeroes[i].mpMax;
            Utility.FindGameObject(cardRoot, "ProgExp").GetComponent<UISlider>().sliderValue = cardHeroes[i].exp / cardHeroes[i].expMax;
        }

        // Reveals only the card the player paid for; the other two are shown on the cards but
        // never added.
        ScoutHeroComplate(selectedCard);
    }

    /// <summary>
    /// Completes a confirmed purchase. It marks the hero as new, adds it, deducts cost in stars for
    /// StarHigh or in gold otherwise, and logs the change. After the tutorial it also syncs user
    /// data and may push a notice; during the tutorial it starts the flip directly. An add log is
    /// sent at the end on both paths.
    /// </summary>
    public void StartScoutHeroAdd(int cardIndex)
    {
        AppGlobals.isHeroNew = true;
        // For the gold-ticket case, PopupSelectBtnClicked has already used up the ticket and cost
        // is 0, so this branch adds the hero without changing stars.
        if (PriceTyping == PriceType.StarHigh)
        {
            // Before, offset and after values for the currency log; for example, 500 stars and a
            // cost of 120 give 500, -120 and 380.
            int nBef = UserData.Instance.getUserStar();
            int nOffset = -cost;
            int nLast = nBef + nOffset;

            cardHeroes[cardIndex].isNewAdd = true;
            // The hero is flagged as newly added before it goes into the roster, so the flag is
            // set on the stored card.
            UserData.Instance.UserAddMyHero(cardHeroes[cardIndex]);
            UserData.Instance.UserStarChange(-(cost));
            NetworkManager.CMD028(AppGlobals.HUB_USER_ID, UserData.Instance.getUserLevel(), (int)UserData.Instance.userExp, NetworkManager.ACT_ID_HEROSCOUT_COST, NetLog.Init(NetLogId.HeroScoutCost), 0, "None", NetworkManager.ASSET_STAR, NetLog.Init(NetLogId.Star), nBef, nOffset, nLast, NetworkManager.CODE_DEFALT);
        }
        else
        {
            int nBef = UserData.Instance.getUserGold();
            int nOffset = -cost;
            int nLast = nBef + nOffset;

            cardHeroes[cardIndex].isNewAdd = true;
            UserData.Instance.UserAddMyHero(cardHeroes[cardIndex]);
            UserData.Instance.UserGoldChange(-(cost));
            NetworkManager.CMD028(AppGlobals.HUB_USER_ID, UserData.Instance.getUserLevel(), (int)UserData.Instance.userExp, NetworkManager.ACT_ID_HEROSCOUT_COST, NetLog.Init(NetLogId.HeroScoutCost), 0, "None", NetworkManager.ASSET_GOLD, NetLog.Init(NetLogId.Gold), nBef, nOffset, nLast, NetworkManager.CODE_DEFALT);
        }

        // lobby
        if (UserData.Instance.tutorialCompleted)
        {
            
            // cmd10
            string curUserData = SaveManager.GetSaveNetUserData();
            string curCharUserData = SaveManager.GetSaveNetCharItemData();
            // Sends the full user state after the purchase, tagged with the hero scout code;
            // OpenPopSelectNetErrorCmd010ScoutMenu offers to resend the same call. On this path
            // the flip animation is not started here.
            NetworkManager.CMD010(
                    AppGlobals.USER_FACE_URL,
                    UserData.Instance.getUserLevel(),
                    AppGlobals.USER_WIN,
                    AppGlobals.USER_BATTLE,
                    UserData.Instance.getUserGold(),
                    UserData.Instance.getUserStar(),
                    UserData.Instance.getUserPotion(),
                    UserData.Instance.userSocial,
                    AppGlobals.USER_COMMENT,
					curUserData,
                    curCharUserData,
                    NetworkManager.CODE_HEROSCOUT);

            // The broadcast goes out only for non-guest accounts or when the test flag is set, and
            // only for heroes of grade "S" or "A".
            if (UserData.Instance.isTest || !HubManager.Instance.IsGuest())
            {
                // push all user
                if (cardHeroes[cardIndex].grade == "S" || cardHeroes[cardIndex].grade == "A")
                {
                    // The push text is built from a localized format string filled with the user
                    // name, the grade and the hero name.
                    string heroName = Xmls.Instance.heroNames[cardHeroes[cardIndex].nameId].name;
                    sb.Remove(0, sb.Length);
                    sb.AppendFormat(StringText.Init(StringId.Str_PushHero), UserData.Instance.userName, cardHeroes[cardIndex].grade, heroName);
                    NetworkManager.CMD026(sb.ToString());
                }
            }
            
        }
        else
            SelectedCard();

        // cmd32
        string logStr = UserData.Instance.GetHeroAddSingleLog(cardHeroes[cardIndex]);
        // The int 1 plus a string makes string concatenation, so the log sent starts with the
        // character "1".
        NetworkManager.CMD032(1 + logStr);
    }

    /// <summary>
    /// Ignores cardIndex; the effect card always uses selectedCard.
    /// </summary>
    public void ScoutHeroComplate(int cardIndex)
    {
        CreateHeroEffectCard();
    }

    /// <summary>
    /// Spawns the reveal effect for the selected hero and gives it this object as its action
    /// target, so it can send its callbacks back to this menu.
    /// </summary>
    public void CreateHeroEffectCard()
    {
        // The prefab is loaded by path through Utility and instantiated with no parent.
        GameObject effectHeroCard = Instantiate(Utility.GetTownPrefab("HeroEffectCard/HeroEffectCard")) as GameObject;

        Transform tr = effectHeroCard.transform;
        HeroEffectCardControll heroEffectCard = tr.GetComponent<HeroEffectCardControll>();

        heroEffectCard.SetHeroData(cardHeroes[selectedCard], selectedCard, 0);

        heroEffectCard.uiActionTarget = gameObject;
    }

    /// <summary>
    /// Ends a scout: it returns to Ready, re-enables the tab colliders turned off in TabCardClicked
    /// and adds progress to four achievements. The four IDs depend on whether the purchase was a
    /// star or a gold purchase.
    /// </summary>
    public void OpenPopAddHero(int cardIndex)
    {
        Debug.Log("scout end");
        
        ScoutProcessing = ScoutState.Ready;

        chkBaseTabCard0.GetComponent<BoxCollider>().enabled = true;
        chkBaseTabCard1.GetComponent<BoxCollider>().enabled = true;
        chkBaseTabCard2.GetComponent<BoxCollider>().enabled = true;

        // A gold-ticket purchase is also StarHigh, so it counts toward the star achievements.
        if (PriceTyping == PriceType.StarHigh)
        {
            UserData.Instance.UserSendMyAchivement(216, 1);
            UserData.Instance.UserSendMyAchivement(217, 1);
            UserData.Instance.UserSendMyAchivement(218, 1);
            UserData.Instance.UserSendMyAchivement(219, 1);
        }
        else
        {
            UserData.Instance.UserSendMyAchivement(212, 1);
            UserData.Instance.UserSendMyAchivement(213, 1);
            UserData.Instance.UserSendMyAchivement(214, 1);
            UserData.Instance.UserSendMyAchivement(215, 1);
        }
    }

    /// <summary>
    /// Handles a tab click. It ignores clicks during the flip or while results are shown, then
    /// chooses the price and index from the tab name and rolls the cards. It checks the hero limit
    /// and currency and opens the matching confirm or error popup. Input stays locked until a popup
    /// handler runs.
    /// </summary>
    private void TabCardClicked(GameObject sender)
    {
        // Together with the Complete check below, a new purchase can begin only in Ready or Get;
        // Ready disables the tab messages, so in practice only Get gets through.
        if (ScoutProcessing == ScoutState.CardAni)  return;

        Debug.Log("ScoutProcessing=" + ScoutProcessing);
        if (ScoutProcessing == ScoutState.Complete)
            return;

        string[] param = null;

		// set price
		if (sender.name == "Card0") {
			// Any sender not named "Card0" or "Card1" is treated as the gold card, so an
			// unexpected sender is charged at the star tier.
			PriceTyping = PriceType.GoldLow;
			cost = Xmls.Instance.scout [0].costVal;
			selectedCard = 0;
		} else if (sender.name == "Card1") {
			PriceTyping = PriceType.GoldMid;
			cost = Xmls.Instance.scout [1].costVal;
			selectedCard = 1;
		} else {
			PriceTyping = PriceType.StarHigh;
            // Holding at least one gold ticket makes the top tier free in stars; the ticket is
            // only taken when the ticket popup is confirmed.
            if (UserData.Instance.getUserGoldTicket() > 0)
            {
                cost = 0;
            }
            else
            {
                cost = Xmls.Instance.scout[2].costVal;
            }
			selectedCard = 2;
		}

        // Cards are rolled before the limit and currency checks, so even a rejected click replaces
        // the previous roll.
        GetRandomHeroes();

        // The limit is tested before adding, so a roster of exactly GetHeroLimit() heroes is
        // refused; for example, a limit of 30 allows a purchase at 29 heroes.
        if (UserData.Instance.myHeroes.Count < UserData.Instance.GetHeroLimit())
        {
             if (PriceTyping == PriceType.StarHigh)
            {
                if (UserData.Instance.getUserGoldTicket() > 0)
                {
                    // The ticket prompt has priority over the star balance check, so a user with a
                    // ticket and no stars can still buy.
                    Strings.ShowPopupSelectMsg(gameObject, MsgId.MsgHeroScoutGoldTicket);
                    mapUIMgr.PlaySound(MapSound.EFT_016_BUTTON);
                }
                else if (UserData.Instance.getUserStar() < cost)
                {
                    Strings.ShowPopupSelectMsg(gameObject, MsgId.MsgNoStar);
                    mapUIMgr.PlaySound(MapSound.EFT_018_ERROR);
                }
                else
                {
                    param = new string[1];
                    // The prompt shows the table price, which here equals cost.
                    param[0] = Utility.ReturnCommaNum(Xmls.Instance.scout[selectedCard].costVal, false);
                    Strings.ShowPopupSelectMsg(gameObject, MsgId.MsgHeroScoutGetHigh, param);
                    mapUIMgr.PlaySound(MapSound.EFT_016_BUTTON);
                }
            }
            else if (PriceTyping == PriceType.GoldMid)
            {
                if (UserData.Instance.getUserGold()  < cost)
                {
                    Strings.ShowPopupSelectMsg(gameObject, MsgId.MsgNoGold);
                    mapUIMgr.PlaySound(MapSound.EFT_018_ERROR);
                }
                else
                {
                    param = new string[1];
                    param[0] = Utility.ReturnCommaNum(Xmls.Instance.scout[selectedCard].costVal, false);
                    Strings.ShowPopupSelectMsg(gameObject, MsgId.MsgHeroScoutGetMid, param);
                    mapUIMgr.PlaySound(MapSound.EFT_016_BUTTON);
                }
            }
            else
            {
                if (UserData.Instance.getUserGold()  < cost)
                {
                    Strings.ShowPopupSelectMsg(gameObject, MsgId.MsgNoGold);
                    mapUIMgr.PlaySound(MapSound.EFT_018_ERROR);
                }
                else
                {
                    param = new string[1];
                    param[0] = Utility.ReturnCommaNum(Xmls.Instance.scout[selectedCard].costVal, false);
                    Strings.ShowPopupSelectMsg(gameObject, MsgId.MsgHeroScoutGetLow, param);
                    mapUIMgr.PlaySound(MapSound.EFT_016_BUTTON);
                }
            }
        }
        else
        {
			// On the limit branch the method returns before the colliders are disabled, so the
			// tabs stay clickable behind the popup.
			chkBaseTabCard0.GetComponent<UICheckbox>().isChecked = false;
			chkBaseTabCard1.GetComponent<UICheckbox>().isChecked = false;
			chkBaseTabCard2.GetComponent<UICheckbox>().isChecked = false;
			Strings.ShowPopupSelectMsg(gameObject, MsgId.MsgScoutLimitHero);
            mapUIMgr.PlaySound(MapSound.EFT_018_ERROR);
			return;
        }

		// Only the chosen tab is left checked, so the pending tier stays visible while the popup
		// is open.
		chkBaseTabCard0.GetComponent<UICheckbox>().isChecked = false;
		chkBaseTabCard1.GetComponent<UICheckbox>().isChecked = false;
		chkBaseTabCard2.GetComponent<UICheckbox>().isChecked = false;
		if (selectedCard == 0) {
			chkBaseTabCard0.GetComponent<UICheckbox>().isChecked = true;
		} else if (selectedCard == 1) {
			chkBaseTabCard1.GetComponent<UICheckbox>().isChecked = true;
		} else {
			chkBaseTabCard2.GetComponent<UICheckbox>().isChecked = true;
		}

        // Colliders stay off until the player answers the popup. PopupSelectBtnClicked,
        // PopupAlertBtnClicked or OpenPopAddHero turn them back on.
        chkBaseTabCard0.GetComponent<BoxCollider>().enabled = false;
        chkBaseTabCard1.GetComponent<BoxCollider>().enabled = false;
        chkBaseTabCard2.GetComponent<BoxCollider>().enabled = false;
    }

    /// <summary>
    /// Starts the flip on all three cards unless results are already showing. Update then polls
    /// card 0's animation to decide when to move to Complete.
    /// </summary>
    public void SelectedCard()
    {
        if (ScoutProcessing == ScoutState.Complete) return;

        ScoutProcessing = ScoutState.CardAni;
        // Reset rewinds each animation to its first frame before enabling it, so a replay starts
        // from the beginning.
        UISpriteAnimation sprAni = sprBaseTabCard0Back.GetComponent<UISpriteAnimation>();
        sprAni.Reset();
        sprAni.enabled = true;

        sprAni = sprBaseTabCard1Back.GetComponent<UISpriteAnimation>();
        sprAni.Reset();
        sprAni.enabled = true;

        sprAni = sprBaseTabCard2Back.GetComponent<UISpriteAnimation>();
        sprAni.Reset();
        sprAni.enabled = true;
    }
    
    /// <summary>
    /// Offers to retry the user data sync. In PopupSelectBtnClicked, the button tagged "0" resends
    /// CMD010 and any other button quits the app.
    /// </summary>
    public void OpenPopSelectNetErrorCmd010ScoutMenu()
    {
        Strings.ShowPopupSelectMsg(gameObject, MsgId.MsgNetErrorCmd010ScoutMenu);
        mapUIMgr.PlaySound(MapSound.EFT_018_ERROR);
    }

    /// <summary>
    /// Shows an alert; PopupAlertBtnClicked quits the application when it is dismissed.
    /// </summary>
    public void OpenPopLoginQuitScoutMenu()
    {
        Strings.ShowPopupAlertMsg(gameObject, MsgId.MsgLoginQuitScoutMenu);
        mapUIMgr.PlaySound(MapSound.EFT_018_ERROR);
    }

    /// <summary>
    /// Shows server text as an alert, turning each '^' into a line break; for example, "a^b^c"
    /// becomes "a", "b" and "c" on three lines. Dismissing this alert quits the application.
    /// </summary>
    public void OpenAlertPopFreeMsg(string block_ment)
    {
        string[] x = block_ment.Split('^');
        sb.Remove(0, sb.Length);

        string s = string.Empty;
        if (x.Length > 0)
        {
            s = x[0].ToString();
            // Joins elements 1 to n-1 after element 0; a text with no '^' gives one element and is
            // shown unchanged.
            for (int i = 0; i < x.Length - 1; i++)
            {
                s = s + "\n" + x[i + 1].ToString();
            }
            sb.Append(s);
        }
        else
        {
            sb.Append(block_ment);
        }

        Strings.ShowPopupAlertMsg(gameObject, MsgId.MsgFreeMsg, sb);
    }

    /// <summary>
    /// Routes a select popup's answer by its message id; the popup is the button's parent. The
    /// button tagged "0" accepts and any other tag declines. Declining a purchase only re-enables
    /// the tabs, while every error popup also resets to Ready. The popup is destroyed at the end
    /// except when the app quits.
    /// </summary>
    public void PopupSelectBtnClicked(GameObject sender)
    {
        GameObject msgPanel = sender.transform.parent.gameObject;
        PopupSelectManager ui = msgPanel.GetComponent<PopupSelectManager>();
        
		if (ui.msgId == MsgId.MsgHeroScoutGetHigh || ui.msgId == MsgId.MsgHeroScoutGetMid || ui.msgId == MsgId.MsgHeroScoutGetLow)
        {
            // Accepting buys the card chosen in TabCardClicked, using the cost and price type
            // stored then.
            if (sender.tag == "0")
            {
                StartScoutHeroAdd(selectedCard);
            }
            else
            {
                chkBaseTabCard0.GetComponent<BoxCollider>().enabled = true;
                chkBaseTabCard1.GetComponent<BoxCollider>().enabled = true;
                chkBaseTabCard2.GetComponent<BoxCollider>().enabled = true;
            }
        }
        else if (ui.msgId == MsgId.MsgHeroScoutGoldTicket)
        {
            if (sender.tag == "0")
            {
                // The ticket is taken before StartScoutHeroAdd, which then charges a cost of 0 in
                // stars.
                UserData.Instance.setUserGoldTicket(UserData.Instance.getUserGoldTicket() - 1);
                StartScoutHeroAdd(selectedCard);
            }
            else
            {
                chkBaseTabCard0.GetComponent<BoxCollider>().enabled = true;
                chkBaseTabCard1.GetComponent<BoxCollider>().enabled = true;
                chkBaseTabCard2.GetComponent<BoxCollider>().enabled = true;
            }
        }
		else if (ui.msgId == MsgId.MsgNoGold)
        {
            if (sender.tag == "0")
            {
                UserData.Instance.OpenStarShop((int)StarShopMenu.TabMenu.Gold);
            }

			// Map touch is turned off on every answer, and a shop tab opens only when the "0"
			// button is chosen.
			MapManager.isMapTouchActive = false;
            ScoutProcessing = ScoutState.Ready;
            chkBaseTabCard0.GetComponent<BoxCollider>().enabled = true;
            chkBaseTabCard1.GetComponent<BoxCollider>().enabled = true;
            chkBaseTabCard2.GetComponent<BoxCollider>().enabled = true;
        }
		else if (ui.msgId == MsgId.MsgNoStar)
        {
            if (sender.tag == "0")
            {
                UserData.Instance.OpenStarShop((int)StarShopMenu.TabMenu.Cash);
            }

            MapManager.isMapTouchActive = false;
            ScoutProcessing = ScoutState.Ready;
            chkBaseTabCard0.GetComponent<BoxCollider>().enabled = true;
            chkBaseTabCard1.GetComponent<BoxCollider>().enabled = true;
            chkBaseTabCard2.GetComponent<BoxCollider>().enabled = true;
        }
		else if (ui.msgId == MsgId.MsgScoutLimitHero)
        {
            if (sender.tag == "0")
            {
                UserData.Instance.OpenStarShop((int)StarShopMenu.TabMenu.Item);
            }

            MapManager.isMapTouchActive = false;
            ScoutProcessing = ScoutState.Ready;
            chkBaseTabCard0.GetComponent<BoxCollider>().enabled = true;
            chkBaseTabCard1.GetComponent<BoxCollider>().enabled = true;
            chkBaseTabCard2.GetComponent<BoxCollider>().enabled = true;
        }
		else if (ui.msgId == MsgId.MsgNetErrorCmd010ScoutMenu)
		{
			// Accepting resends the user data sync with the current values; declining quits the
			// application without destroying the popup.
			if (sender.tag == "0") {
				// cmd10
				string curUserData = SaveManager.GetSaveNetUserData();
                string curCharUserData = SaveManager.GetSaveNetCharItemData();
                NetworkManager.CMD010(
						AppGlobals.USER_FACE_URL,
						UserData.Instance.getUserLevel(),
						AppGlobals.USER_WIN,
						AppGlobals.USER_BATTLE,
						UserData.Instance.getUserGold(),
						UserData.Instance.getUserStar(),
						UserData.Instance.getUserPotion(),
						UserData.Instance.userSocial,
						AppGlobals.USER_COMMENT,
						curUserData,
                        curCharUserData,
						NetworkManager.CODE_HEROSCOUT);
			}else{
				Application.Quit ();
				return;
			}
		}
        // Removes the whole popup hierarchy through its root, after its answer has been handled.
        Destroy(ui.uiRoot);
    }

    /// <summary>
    /// Handles alert dismissal by message id. GetComplete resets to Ready, the login-quit and
    /// free-message alerts quit the application, and in every other case the tab colliders are
    /// re-enabled and the alert destroyed.
    /// </summary>
    public void PopupAlertBtnClicked(GameObject sender)
    {
        GameObject msgPanel = sender.transform.parent.gameObject;
        PopupAlertManager ui = msgPanel.GetComponent<PopupAlertManager>();
        
		// Only this id resets the state; other alerts leave ScoutProcessing as it was.
		if (ui.msgId == MsgId.MsgHeroScoutGetComplete)
        {
            ScoutProcessing = ScoutState.Ready;
        }
		else if (ui.msgId == MsgId.MsgLoginQuitScoutMenu)
        {
            // Quits and returns without re-enabling the tabs or destroying the alert.
            Application.Quit();
            return;
        }
        else if (ui.msgId == MsgId.MsgFreeMsg)
        {
            Application.Quit();
            return;
        }

        chkBaseTabCard0.GetComponent<BoxCollider>().enabled = true;
        chkBaseTabCard1.GetComponent<BoxCollider>().enabled = true;
        chkBaseTabCard2.GetComponent<BoxCollider>().enabled = true;

        Destroy(ui.uiRoot);

    }

    /// <summary>
    /// States of the scout screen. ScoutProcessing's setter applies each one's visuals, and Update
    /// moves Ready to Get and CardAni to Complete.
    /// </summary>
    public enum ScoutState
    { 
        Ready = 0,
        Get = 1,
        CardAni = 2,
        Complete = 3
    }

    /// <summary>
    /// The price tier set by TabCardClicked: Card0 gives GoldLow, Card1 gives GoldMid and any other
    /// tab gives StarHigh.
    /// </summary>
    private enum PriceType
    { 
        GoldLow = 0,
        GoldMid = 1,
        GoldHigh = 2,
        StarHigh = 3
    };
}
