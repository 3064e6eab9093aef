/*
 * Builds one shop card per land-expansion entry in Xmls.Instance.expands and handles buying them.
 * Awake caches the map managers and the grid, then Start fills the grid, marking each card Open or
 * Lock by comparing the entry's required level with the user's level. Tapping a card runs the
 * level, land and funds checks in ScrollCardClicked; if they pass, it opens a confirm popup.
 * PopupSelectBtnClicked then charges the price and expands the land. selectedCardIndex carries the
 * chosen entry from the first handler to the second. cardMode records each card's state by index,
 * and that index also serves as the card's object name.
 */
using UnityEngine;
using System.Collections;


public class ShopMenuExpandManager : MonoBehaviour
{
    private enum ItemCardSide
    {
        Front = 0,
        Back,
    };
    private enum ItemCardMode
    {
        Open = 0,
        Lock,
    };

    private const string UI_OBJ_UIGRID = "UIGrid";

    private GameObject scrollGrid;

    /// <summary>
    /// Card transforms in the same order as Xmls.Instance.expands. They are only added here and
    /// cleared on destroy.
    /// </summary>
    private ArrayList itemCardList = new ArrayList();

    /// <summary>
    /// Parallel to Xmls.Instance.expands. ScrollCardInfoClicked reads it by parsing the card's name
    /// back to an index.
    /// </summary>
    private ItemCardMode[] cardMode;

    /// <summary>
    /// Index of the card last tapped, or -1 before any tap. PopupSelectBtnClicked reads it only
    /// when handling the expand confirmation, which ScrollCardClicked opens only after setting it.
    /// </summary>
    private int selectedCardIndex;
    private MapManager mapMgr;
    private MapUIManager mapUIMgr;
    void Awake()
    {
        mapMgr = GameObject.Find("Map Manager").GetComponent<MapManager>();
        mapUIMgr = GameObject.Find("Map Main UI").GetComponent<MapUIManager>();

        scrollGrid = Utility.FindGameObject(gameObject, UI_OBJ_UIGRID);
    }

    void Start()
    {
        // Cards are built in Start rather than Awake, so scrollGrid and the manager references
        // found in Awake are already set.
        selectedCardIndex = -1;
        InitItemCard();
    }

    void Update()
    {

    }
    /// <summary>
    /// Drops cached references, releases assets no longer referenced, and forces a garbage
    /// collection once the shop view is gone.
    /// </summary>
    void OnDestroy()
    {
        scrollGrid = null;
        if (itemCardList != null)
        {
            itemCardList.Clear();
        }
        itemCardList = null;
        cardMode = null;
        mapMgr = null;
        mapUIMgr = null;

		Resources.UnloadUnusedAssets();
		System.GC.Collect();
    }

    /// <summary>
    /// Instantiates one prefab per expansion entry under the grid and fills its text and sprites.
    /// Each button is wired through NGUI's UIButtonMessage, which sends the named method to this
    /// object. The card body goes to ScrollCardClicked and its BtnInfo child goes to
    /// ScrollCardInfoClicked.
    /// </summary>
    private void InitItemCard()
    {
        cardMode = new ItemCardMode[Xmls.Instance.expands.Length];

        for (int i = 0; i < Xmls.Instance.expands.Length; i++)
        {
            GameObject objLighter = Instantiate(Utility.GetTownPrefab("Shop/ShopMenuExpandItem"), Vector3.zero, Quaternion.identity) as GameObject;
            Transform child = objLighter.transform;
            // Local position and scale are reset after reparenting, so every card starts at the
            // grid origin at unit scale for the grid to lay out.
            child.parent = scrollGrid.transform;
            child.localPosition = new Vector3(0, 0, 0);
            child.localScale = new Vector3(1, 1, 1);

            UIButtonMessage btnMsg = child.GetComponent<UIButtonMessage>();
            btnMsg.target = this.gameObject;
            btnMsg.functionName = "ScrollCardClicked";
            GameObject infoBtn = Utility.FindGameObject(child.gameObject, "BtnInfo");
            btnMsg = infoBtn.GetComponent<UIButtonMessage>();
            btnMsg.target = this.gameObject;
			btnMsg.functionName = "ScrollCardInfoClicked";

            SetItemInfo(child, Xmls.Instance.expands[i]);
			// A card is open when the required level is at or below the user's level. For example,
			// an entry needing level 5 is open at level 5 and locked at level 4.
			if (Xmls.Instance.expands[i].preUserLevel <= UserData.Instance.getUserLevel())
            {
                SetItemCardSide(child, ItemCardSide.Front, ItemCardMode.Open);
                cardMode[i] = ItemCardMode.Open;

                Utility.FindGameObject(child.gameObject, "SprBg").GetComponent<UISprite>().spriteName = "ui_shop_build_base_on";
                Utility.FindGameObject(child.gameObject, "SprFrontBase").GetComponent<UISprite>().spriteName = "ui_shop_build_infobase00";

                SetItemCardMode(child, ItemCardMode.Open);
            }
            else
            {
                SetItemCardSide(child, ItemCardSide.Front, ItemCardMode.Lock);
                cardMode[i] = ItemCardMode.Lock;

                Utility.FindGameObject(child.gameObject, "SprBg").GetComponent<UISprite>().spriteName = "ui_shop_build_base_off";
                Utility.FindGameObject(child.gameObject, "SprFrontBase").GetComponent<UISprite>().spriteName = "ui_shop_build_infobase03";

                SetItemCardMode(child, ItemCardMode.Lock);
            }
            // The card's name is its index as a string. The click handlers recover the index with
            // int.Parse, so renaming the card would break them.
            child.name = "" + i;

            itemCardList.Add(child);
        }

        // The arrows show only when there are more than five entries. With 5 entries, 5 - 1 = 4 ≤
        // 4 hides them; with 6 entries, 5 > 4 shows them.
        if (Xmls.Instance.expands.Length - 1 <= 4)
        {
            Utility.FindGameObject(gameObject, "SprLeftArrow").SetActiveRecursively(false);
            Utility.FindGameObject(gameObject, "SprRightArrow").SetActiveRecursively(false);
        }
        else
        {
            Utility.FindGameObject(gameObject, "SprLeftArrow").SetActiveRecursively(true);
            Utility.FindGameObject(gameObject, "SprRightArrow").SetActiveRecursively(true);
        }
    }

    /// <summary>
    /// Toggles which labels a card shows for its state. Open shows the coin price. Lock shows the
    /// level requirement instead and greys the building sprite to half brightness.
    /// </summary>
    private void SetItemCardMode(Transform card, ItemCardMode mode)
    {
        switch (mode)
        {
            case ItemCardMode.Open:
                Utility.FindGameObject(card.gameObject, "BtnInfo").SetActive(true);
                Utility.FindGameObject(card.gameObject, "SprLocked").SetActive(false);
                Utility.FindGameObject(card.gameObject, "SprRewardIcon").SetActive(false);
                Utility.FindGameObject(card.gameObject, "LblLevel").SetActive(false);
                Utility.FindGameObject(card.gameObject, "LblCoin").SetActive(true);
                Utility.FindGameObject(card.gameObject, "SprCoinIcon").SetActive(true);
                break;
            case ItemCardMode.Lock:
                Utility.FindGameObject(card.gameObject, "BtnInfo").SetActive(true);
                Utility.FindGameObject(card.gameObject, "SprLocked").SetActive(false);
                Utility.FindGameObject(card.gameObject, "SprRewardIcon").SetActive(false);
                Utility.FindGameObject(card.gameObject, "LblLevel").SetActive(true);
                Utility.FindGameObject(card.gameObject, "LblCoin").SetActive(false);
                Utility.FindGameObject(card.gameObject, "SprCoinIcon").SetActive(false);
                Utility.FindGameObject(card.gameObject, "SprBd").GetComponent<UISprite>().color = new Color(0.5f, 0.5f, 0.5f);
                break;
        }
    }

    /// <summary>
    /// Shows one face of the card and hides the other. The front's base sprite depends on the mode;
    /// the back always uses the infobase01 base.
    /// </summary>
    private void SetItemCardSide(Transform card, ItemCardSide side, ItemCardMode mode)
    {
        switch (side)
        {
            case ItemCardSide.Front:
                Utility.FindGameObject(card.gameObject, "BackRoot").SetActive(false);
                Utility.FindGameObject(card.gameObject, "FrontRoot").SetActive(true);

                if (mode == ItemCardMode.Open)
                {
                    Utility.FindGameObject(card.gameObject, "SprFrontBase").GetComponent<UISprite>().spriteName = "ui_shop_build_infobase00";
                }
                else
                {
                    Utility.FindGameObject(card.gameObject, "SprFrontBase").GetComponent<UISprite>().spriteName = "ui_shop_build_infobase03";
                }
                break;
            case ItemCardSide.Back:
                Utility.FindGameObject(card.gameObject, "FrontRoot").SetActive(false);
                Utility.FindGameObject(card.gameObject, "BackRoot").SetActive(true);

                Utility.FindGameObject(card.gameObject, "SprFrontBase").GetComponent<UISprite>().spriteName = "ui_shop_build_infobase01";
                break;
        }
    }


    /// <summary>
    /// Copies one expansion entry onto a card's labels and building sprite. MakePixelPerfect
    /// resizes the sprite to match the atlas art just assigned.
    /// </summary>
    private void SetItemInfo(Transform card, XmlData.XmlExpand expand)
    {
        GameObject curObj = Utility.FindGameObject(card.gameObject, "LblName");
        UILabel label = curObj.GetComponent<UILabel>();
        label.text = expand.name;
        curObj = Utility.FindGameObject(card.gameObject, "SprBd");
        UISprite sprite = curObj.GetComponent<UISprite>();
        sprite.atlas = Utility.GetTownAtlas(expand.atlasName);
        sprite.spriteName = expand.spriteName;
        sprite.MakePixelPerfect();

		curObj = Utility.FindGameObject(card.gameObject, "LblLevel");
		label = curObj.GetComponent<UILabel>();
		label.text = string.Format("LV.{0}", expand.preUserLevel);

        curObj = Utility.FindGameObject(card.gameObject, "LblCoin");
        label = curObj.GetComponent<UILabel>();
        label.text = Utility.GetMoneyFormatString(expand.priceGold);

        curObj = Utility.FindGameObject(card.gameObject, "LblExplain");
        label = curObj.GetComponent<UILabel>();
        label.text = expand.text;

        curObj = Utility.FindGameObject(card.gameObject, "LblBonusExp");
        label = curObj.GetComponent<UILabel>();
        label.text = "+" + Utility.GetMoneyFormatString(expand.buildExp) + " EXP";

    }

    /// <summary>
    /// The sender is the BtnInfo button, so its parent is the card. The code flips the card by
    /// checking whether FrontRoot is currently active. When turning back to the front, it also
    /// reapplies the mode so the open or locked labels match cardMode again.
    /// </summary>
    private void ScrollCardInfoClicked(GameObject sender)
    {
		Debug.Log("ScrollCardInfoClicked");
		GameObject frontRoot = Utility.FindGameObject(sender.transform.parent.gameObject, "FrontRoot");
		if (frontRoot.active)
        {
			SetItemCardSide(sender.transform.parent, ItemCardSide.Back, cardMode[int.Parse(sender.transform.parent.name)]);
        }
        else
        {
            SetItemCardSide(sender.transform.parent, ItemCardSide.Front, cardMode[int.Parse(sender.transform.parent.name)]);
            SetItemCardMode(sender.transform.parent, cardMode[int.Parse(sender.transform.parent.name)]);
        }

		mapUIMgr.PlaySound(MapSound.EFT_016_BUTTON);
    }

    /// <summary>
    /// Runs the checks in order, and the first failure plays the error sound and returns. The order
    /// is: user level too low (an alert), this land level already reached, then not enough currency
    /// for the price type. Only if all pass does it show the confirm popup.
    /// </summary>
    private void ScrollCardClicked(GameObject sender)
    {
		selectedCardIndex = int.Parse(sender.name);

		string[] buttonTextList;
		if (UserData.Instance.getUserLevel() < Xmls.Instance.expands[selectedCardIndex].preUserLevel)
		{
			buttonTextList = new string[]{ Xmls.Instance.expands[selectedCardIndex].name };
			Strings.ShowPopupAlertMsg(this.gameObject, MsgId.MsgExpandLockForLevel, buttonTextList);

			mapUIMgr.PlaySound(MapSound.EFT_018_ERROR);
			return;
		}
		// Card index i stands for land level i + 1. For example, at landLevel 3, card index 2
		// (level 3) and lower are rejected.
		if (UserData.Instance.landLevel >= (selectedCardIndex + 1))
		{
			buttonTextList = new string[]{ Xmls.Instance.expands[selectedCardIndex].name };
			Strings.ShowPopupAlertMsg(this.gameObject, MsgId.MsgShopExpandLandLowLevel, buttonTextList);
			mapUIMgr.PlaySound(MapSound.EFT_018_ERROR);
			return;
		}

        // priceType 0 charges gold only, 1 charges stars only, and 2 needs both priceGold and
        // priceStar to be affordable.
        if (Xmls.Instance.expands[selectedCardIndex].priceType == 0 && (Xmls.Instance.expands[selectedCardIndex].priceGold > UserData.Instance.getUserGold()))
        {
            Strings.ShowPopupSelectMsg(this.gameObject, MsgId.MsgNoGold);

			mapUIMgr.PlaySound(MapSound.EFT_018_ERROR);
			return;
        }
        else if (Xmls.Instance.expands[selectedCardIndex].priceType == 1 && (Xmls.Instance.expands[selectedCardIndex].priceStar > UserData.Instance.getUserStar()))
        {
            Strings.ShowPopupSelectMsg(this.gameObject, MsgId.MsgNoStar);

			mapUIMgr.PlaySound(MapSound.EFT_018_ERROR);
			return;
        }
        else if (Xmls.Instance.expands[selectedCardIndex].priceType == 2 && (Xmls.Instance.expands[selectedCardIndex].priceStar > UserData.Instance.getUserStar() || Xmls.Instance.expands[selectedCardIndex].priceGold > UserData.Instance.getUserGold()))
        {
            Strings.ShowPopupSelectMsg(this.gameObject, MsgId.MsgNoGoldNoStar);

			mapUIMgr.PlaySound(MapSound.EFT_018_ERROR);
			return;
        }

		buttonTextList = new string[]{ Xmls.Instance.expands[selectedCardIndex].name };
		Strings.ShowPopupSelectMsg(this.gameObject, MsgId.MsgShopExpandLand, buttonTextList);
		// Recorded only when the purchase confirmation is actually shown, not when a check fails.
		mapUIMgr.lastShopView = MapUIManager.LastShopView.ImExpand;
		
		mapUIMgr.PlaySound(MapSound.EFT_016_BUTTON);
    }

    /// <summary>
    /// Handles a select popup's button press, branching on the popup's message id. Only the button
    /// tagged "0" acts. Any other button, or an unrecognised id, just closes the popup at the end.
    /// </summary>
    private void PopupSelectBtnClicked(GameObject sender)
    {
        GameObject popupObj = sender.transform.parent.gameObject;
        PopupSelectManager selectMng = popupObj.GetComponent<PopupSelectManager>();
        if (selectMng.msgId == MsgId.MsgShopExpandLand)
        {
            if (sender.tag == "0")
            {
                // This mirrors the checks in ScrollCardClicked. Any priceType other than 0 or 1
                // falls to the last branch and deducts both gold and stars.
                if (Xmls.Instance.expands[selectedCardIndex].priceType == 0)
                {
                    UserData.Instance.UserGoldChange(-Xmls.Instance.expands[selectedCardIndex].priceGold);
                }
                else if (Xmls.Instance.expands[selectedCardIndex].priceType == 1)
                {
                    UserData.Instance.UserStarChange(-Xmls.Instance.expands[selectedCardIndex].priceStar);
                }
                else
                {
                    UserData.Instance.UserGoldChange(-Xmls.Instance.expands[selectedCardIndex].priceGold);
                    UserData.Instance.UserStarChange(-Xmls.Instance.expands[selectedCardIndex].priceStar);
                }

                // The chosen card index plus one is the land level being bought, matching the
                // landLevel check in ScrollCardClicked.
                mapMgr.ExpandLand(selectedCardIndex + 1);

                // Levels 1 through 10 each report their own quest action. A level above 10 expands
                // the land but sends none.
                if ((selectedCardIndex + 1) == 1)
                {
                    QuestObserver.SendQuestAction(QuestObserver.QuestAction.QA_Land_Expand_Lv1);
                }
                else if ((selectedCardIndex + 1) == 2)
                {
                    QuestObserver.SendQuestAction(QuestObserver.QuestAction.QA_Land_Expand_Lv2);
                }
                else if ((selectedCardIndex + 1) == 3)
                {
                    QuestObserver.SendQuestAction(QuestObserver.QuestAction.QA_Land_Expand_Lv3);
                }
                else if ((selectedCardIndex + 1) == 4)
                {
                    QuestObserver.SendQuestAction(QuestObserver.QuestAction.QA_Land_Expand_Lv4);
                }
                else if ((selectedCardIndex + 1) == 5)
                {
                    QuestObserver.SendQuestAction(QuestObserver.QuestAction.QA_Land_Expand_Lv5);
                }
                else if ((selectedCardIndex + 1) == 6)
                {
                    QuestObserver.SendQuestAction(QuestObserver.QuestAction.QA_Land_Expand_Lv6);
                }
                else if ((selectedCardIndex + 1) == 7)
                {
                    QuestObserver.SendQuestAction(QuestObserver.QuestAction.QA_Land_Expand_Lv7);
                }
                else if ((selectedCardIndex + 1) == 8)
                {
                    QuestObserver.SendQuestAction(QuestObserver.QuestAction.QA_Land_Expand_Lv8);
                }
                else if ((selectedCardIndex + 1) == 9)
                {
                    QuestObserver.SendQuestAction(QuestObserver.QuestAction.QA_Land_Expand_Lv9);
                }
                else if ((selectedCardIndex + 1) == 10)
                {
                    QuestObserver.SendQuestAction(QuestObserver.QuestAction.QA_Land_Expand_Lv10);
                }

                // After a purchase, this closes the shop, returns the UI to the main menu,
                // re-enables map touch and removes the blur.
                ShopMenuManager shopMng = GameObject.Find("ShopMenu").GetComponent<ShopMenuManager>();
                shopMng.CloseShopMenu();
                mapUIMgr.SetMapUIMod(MapUIManager.MapUIMod.MainMenu);
                MapManager.isMapTouchActive = true;
                mapMgr.SetMapBlurEffect(false);
            }
        }
        else if (selectMng.msgId == MsgId.MsgNoGold)
        {
            if (sender.tag == "0")
            {
                // A gold shortfall opens the star shop with argument 2. The star-only and combined
                // shortfalls below pass 0.
                UserData.Instance.OpenStarShop(2);
            }
        }
        else if (selectMng.msgId == MsgId.MsgNoStar)
        {
            if (sender.tag == "0")
            {
                UserData.Instance.OpenStarShop(0);
            }
        }
        else if (selectMng.msgId == MsgId.MsgNoGoldNoStar)
        {
            if (sender.tag == "0")
            {
                UserData.Instance.OpenStarShop(0);
            }
        }

        // The popup is destroyed on every path, whichever message id or button was involved.
        Destroy(selectMng.uiRoot);
    }

    /// <summary>
    /// Alerts have no choices, so any button press just removes the alert.
    /// </summary>
    private void PopupAlertBtnClicked(GameObject sender)
    {
        GameObject popupObj = sender.transform.parent.gameObject;
        PopupAlertManager alertMng = popupObj.GetComponent<PopupAlertManager>();
        Destroy(alertMng.uiRoot);
    }

}
