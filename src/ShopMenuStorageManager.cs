/*
 * Builds the storage tab of the shop menu as a scrollable row of item cards, one per stored
 * building, under the "UIGrid" child. Awake must find the grid before Start creates the cards,
 * since each card is parented to it. Each card's GameObject name is its list index, and the click
 * handlers and side setter parse that name back into an index into
 * UserData.Instance.storageBuilding. Clicking a card's info button flips it between front and
 * back; clicking the card places a building on the map and closes the shop.
 */
using System;
using System.Collections;

using UnityEngine;

public class ShopMenuStorageManager : MonoBehaviour
{
    //# Private Field declaration section.

    #region + Private Field declaration section.

    private GameObject scrollGrid;
    /// <summary>
    /// Display mode per card, indexed like the card names; the entries are never assigned here, so
    /// each keeps the default value 0, which is ItemCardMode.Open.
    /// </summary>
    private ItemCardMode[] cardMode;
    private ArrayList itemCardList = new ArrayList();
    
    #endregion

    //# Constructor / Destructor / Initialize.

    #region + Constructor / Destructor / Initialize.
    
    // built in fuctions.
    void Awake()
    {
        // Cached here so that InitItemCard, run later from Start, can parent the new cards to the
        // grid.
        scrollGrid = Utility.FindGameObject(gameObject, "UIGrid");    
    }

	// Use this for initialization
	void Start ()
    {
        InitItemCard();
	}
	
	// Update is called once per frame
	void Update ()
    {

	}
    #endregion

    //# Destructor, Finalizer section.

    #region + Destructor, Finalizer section.
    void OnDestroy()
    {
        // Drops the card references, then asks Unity to unload assets nothing references anymore
        // and forces a garbage collection.
        scrollGrid = null;

        if (itemCardList != null)
        {
            itemCardList.Clear();
        }
        itemCardList = null;
        cardMode = null;

        Resources.UnloadUnusedAssets();
        GC.Collect(); 
    }
    #endregion

    //# Private method declarations section.

    #region + Private method declarations section.

    private void InitItemCard()
    {
        int count = 0;
        count = UserData.Instance.UserGetStorageItemNum();

        // With no stored items, cardMode stays null and no cards are made, but the arrow
        // visibility below is still set.
        if (count > 0)
        {
            // create card mode setting variable.
            cardMode = new ItemCardMode[count];
            // create scroll card.
            int temp = 0;

            // The loop runs over storageBuilding.Count rather than count, while cardMode is sized
            // by count.
            for (int i = 0; i < UserData.Instance.storageBuilding.Count; i++)
            {
                GameObject obj = Instantiate(Utility.GetTownPrefab("Shop/ShopMenuStorageItem"), Vector3.zero, Quaternion.identity) as GameObject;

                Transform objTrans = obj.transform;
                objTrans.transform.parent = scrollGrid.transform;
                objTrans.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
                objTrans.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                // Names cards "0", "1", "2"… so later handlers can parse the index back out of the
                // name.
                objTrans.name = string.Empty + temp++;

                UIButtonMessage um = objTrans.GetComponent<UIButtonMessage>();
                um.target = gameObject;
                // UIButtonMessage calls the named method on the target, passing the clicked
                // object; the info button below is wired the same way.
                um.functionName = "ScrollCardClicked";

                GameObject btnObj = Utility.FindGameObject(objTrans.gameObject, "BtnInfo");
                um = btnObj.GetComponent<UIButtonMessage>();
                um.target = gameObject;
                um.functionName = "ScrollCardInfoClicked";

                SetItemCardSide(objTrans, ItemCardSide.Front);
                SetBdItemInfo(objTrans, UserData.Instance.storageBuilding[i]);

                itemCardList.Add(objTrans);
            }
            temp = 0;
        }

        // Scroll arrows appear only when there are more than four items, e.g. five items show both
        // arrows and four hide them.
        if (count <= 4)
        {
            Utility.FindGameObject(this.gameObject, "SprLeftArrow").SetActiveRecursively(false);
            Utility.FindGameObject(this.gameObject, "SprRightArrow").SetActiveRecursively(false);
        }
        else
        {
            Utility.FindGameObject(this.gameObject, "SprLeftArrow").SetActiveRecursively(true);
            Utility.FindGameObject(this.gameObject, "SprRightArrow").SetActiveRecursively(true);

        }
        
    }

    /// <summary>
    /// Open shows the info button and hides the lock icon; Lock does the reverse and greys the
    /// building sprite to half brightness.
    /// </summary>
    private void SetItemCardMode(Transform bdCard, ItemCardMode mode)
    {
        switch (mode)
        {
            case ItemCardMode.Open:
                Utility.FindGameObject(bdCard.gameObject, "BtnInfo").SetActive(true);
                Utility.FindGameObject(bdCard.gameObject, "SprLocked").SetActive(false);
                break;
            case ItemCardMode.Lock:
                Utility.FindGameObject(bdCard.gameObject, "BtnInfo").SetActive(false);
                Utility.FindGameObject(bdCard.gameObject, "SprLocked").SetActive(true);
                Utility.FindGameObject(bdCard.gameObject, "SprBd").GetComponent<UISprite>().color = new Color(0.5f, 0.5f, 0.5f);
                break;
        }
    }

    /// <summary>
    /// Swaps which root is visible and picks the base sprite, with reward buildings getting their
    /// own front base.
    /// </summary>
    private void SetItemCardSide(Transform bdCard, ItemCardSide side)
    {
        switch (side)
        {
            case ItemCardSide.Front:
                Utility.FindGameObject(bdCard.gameObject, "BackRoot").SetActive(false);
                Utility.FindGameObject(bdCard.gameObject, "FrontRoot").SetActive(true);

                // The card's GameObject name is its index as set in InitItemCard, so renaming
                // cards breaks this parse.
                int idx = int.Parse(bdCard.gameObject.name.Trim());
                if (UserData.Instance.storageBuilding[idx].bdWorkType == "reward")
                {
                    Utility.FindGameObject(bdCard.gameObject, "SprFrontBase").GetComponent<UISprite>().spriteName = "ui_shop_build_infobase02";
                }
                else
                {
                    Utility.FindGameObject(bdCard.gameObject, "SprFrontBase").GetComponent<UISprite>().spriteName = "ui_shop_build_infobase00";
                }
                break;
            case ItemCardSide.Back:
                Utility.FindGameObject(bdCard.gameObject, "FrontRoot").SetActive(false);
                Utility.FindGameObject(bdCard.gameObject, "BackRoot").SetActive(true);

                Utility.FindGameObject(bdCard.gameObject, "SprFrontBase").GetComponent<UISprite>().spriteName = "ui_shop_build_infobase01";
                break;
            // Empty hides both sides and the info button, leaving a blank card.
            case ItemCardSide.Empty:
                Utility.FindGameObject(bdCard.gameObject, "FrontRoot").SetActiveRecursively(false);
                Utility.FindGameObject(bdCard.gameObject, "BackRoot").SetActiveRecursively(false);
                Utility.FindGameObject(bdCard.gameObject, "BtnInfo").SetActiveRecursively(false);
                break;
        }
    }

    /// <summary>
    /// Fills the card's front labels and building sprite from the building's data.
    /// </summary>
    private void SetBdItemInfo(Transform bdCard, XmlData.XmlBuilding bd)
    {
        GameObject obj = Utility.FindGameObject(bdCard.gameObject, "LblName");
        UILabel ul = obj.GetComponent<UILabel>();
        ul.text = bd.bdName;

        obj = Utility.FindGameObject(bdCard.gameObject, "SprBd");
        UISprite us = obj.GetComponent<UISprite>();
        us.atlas = Utility.GetTownAtlas(bd.atlasName);
        us.spriteName = bd.spriteName;
        us.MakePixelPerfect();

        obj = Utility.FindGameObject(bdCard.gameObject, "LblCoin");
        ul = obj.GetComponent<UILabel>();
        // The coin label is always set to 0 here.
        ul.text = string.Empty + 0;

        obj = Utility.FindGameObject(bdCard.gameObject, "LblTime");
        ul = obj.GetComponent<UILabel>();
        // Shows half of buildTime split into hours, minutes and seconds, e.g. buildTime 7384
        // halves to 3692, giving "1H 1M 32S".
        int timeH = (bd.buildTime / 2) / 3600;
        int timeM = (bd.buildTime / 2 % 3600) / 60;
        int timeS = (bd.buildTime / 2 % 3600) % 60;
        ul.text = timeH + "H " + timeM + "M " + timeS + "S";

        obj = Utility.FindGameObject(bdCard.gameObject, "LblExplain");
        ul = obj.GetComponent<UILabel>();
        ul.text = bd.explainText;
    }
    #endregion

    //# GUI Button response section.

    #region + GUI Button response section.

    private void ScrollCardInfoClicked(GameObject sender)
    {
        Debug.Log("ScrollCardInfoClicked");

        // Takes the info button's direct parent as the card, so the button must sit directly under
        // the card root.
        GameObject obj = Utility.FindGameObject(sender.transform.parent.gameObject, "FrontRoot");
        if (obj.active == true)
        {
            SetItemCardSide(sender.transform.parent, ItemCardSide.Back);
        }
        else
        {
            SetItemCardSide(sender.transform.parent, ItemCardSide.Front);
            // Flipping back to the front reapplies the card's mode, using the card name as the
            // index into cardMode.
            SetItemCardMode(sender.transform.parent, cardMode[int.Parse(sender.transform.parent.name)]);
        }
    }

    private void ScrollCardClicked(GameObject sender)
    {
        Debug.Log("Card Name : " + sender.name);

        // The name is read as page*100 + column, e.g. "7" gives page 0, column 7; cards named from
        // 0 to 99 fall on page 0.
        int col = int.Parse(sender.name);
        int page = (col / 100);
        col = (col % 100);

        switch (page)
        {
            case 0:
                // builidings.
                if (UserData.Instance.storageBuilding[col].bdType == "bd")
                {
                    MapManager mm = GameObject.Find("Map Manager").GetComponent<MapManager>();
                    // Hands the storage index to MapManager to start build mode, then closes the
                    // shop so the map can be used.
                    mm.EnterBdBuildMode(col, 0, -1.0f, -1.0f);

                    ShopMenuManager smm = GameObject.Find("ShopMenu").GetComponent<ShopMenuManager>();
                    smm.CloseShopMenu();
                }
                break;
        }
    }
    #endregion

    // Item card display mode.
    private enum ItemCardMode
    {
        /// <summary>
        /// Open is 0, so it is the value new cardMode elements start with.
        /// </summary>
        Open = 0,
        Lock = 1
    }

    // Item card display side.
    private enum ItemCardSide
    {
        Front = 0,
        Back = 1,
        Empty = 2
    }
}
