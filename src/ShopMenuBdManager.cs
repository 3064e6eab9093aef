/*
 * Builds a scrolling shop list of building cards for one shop category and subcategory, and routes
 * the cards' button presses to purchases, build mode or land expansion. InitItemCard tears down
 * the previous list and instantiates one card for each visible matching entry of
 * Xmls.Instance.buildings. It fills each card through SetItemInfoData, SetItemCardSide and
 * SetItemCardMode, and records the card and its building in two parallel lists. Each card is named
 * by its position, and the click handlers parse that name back into an index into buildingList.
 * Confirmations open a popup with this object passed in; PopupSelectBtnClicked acts on the popup's
 * message id, and land expansion completes only when the network call returns to
 * SetExpandLandForGold or SetExpandLandForStar.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Ionic.Zlib;

public class ShopMenuBdManager : MonoBehaviour 
{
    /// <summary>
    /// Root of the instantiated scroll prefab. ClearItemCardList destroys it and InitItemCard
    /// replaces it on every rebuild.
    /// </summary>
    private Transform panelScroll = null;
    /// <summary>
    /// The UIGrid object inside panelScroll that parents every card; calling Reposition on its
    /// UIGrid lays the cards out.
    /// </summary>
    private GameObject rootScrollGrid = null;
    /// <summary>
    /// Card transforms in creation order. Entry i is the card named "i" and matches
    /// buildingList[i].
    /// </summary>
    private ArrayList itemCardList = new ArrayList();


    /// <summary>
    /// Sized to the whole building table and indexed by table position, not card position. Entries
    /// for buildings that got no card keep the enum default, Open.
    /// </summary>
    private ItemCardMode[] cardMode = null;
    public string shopCategoryMode;     //bd
    public string shopSubCategoryMode;  //make
    /// <summary>
    /// Building data for each card, appended alongside itemCardList so that the index parsed from a
    /// card name selects its building.
    /// </summary>
    public List<XmlData.XmlBuilding> buildingList;
    /// <summary>
    /// Card index from the last buy-now press on a non-land card. PopupSelectBtnClicked reads it
    /// when the MsgDecoBuyNow popup is answered, so it must be set before that popup appears.
    /// </summary>
    private int buyNowBdIndex = -1;

    private MapManager mapMgr = null;
    private MapUIManager mapUIMgr = null;
    /// <summary>
    /// Must be assigned before InitItemCard runs, because InitItemCard calls
    /// SwitchCloseAndBackButton on it; several handlers instead look up "ShopMenu" by name.
    /// </summary>
    public ShopMenuManager shopMenuMgr = null;

    // Use this for initialization
    void Awake() 
    {
        // GameObject.Find only sees active objects, so "Map Manager" and "Map Main UI" must be
        // active when this wakes, or the GetComponent call fails.
        mapMgr = GameObject.Find("Map Manager").GetComponent<MapManager>();
        mapUIMgr = GameObject.Find("Map Main UI").GetComponent<MapUIManager>();
        buildingList = new List<XmlData.XmlBuilding>();
	}
	
    /// <summary>
    /// Drops every reference and empties both lists, then unloads assets nothing references anymore
    /// and forces a collection so the released cards and atlases can be freed.
    /// </summary>
    void OnDestroy()
    {
        panelScroll = null;
        rootScrollGrid = null;

        if (itemCardList != null)
        {
            itemCardList.Clear();
        }
        itemCardList = null;

        cardMode = null;
        shopCategoryMode = null;
        shopSubCategoryMode = null;
        if (buildingList != null)
        {
            buildingList.Clear();
        }
        buildingList = null;

        mapMgr = null;
        mapUIMgr = null;
        shopMenuMgr = null;


        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }

    void Start()
    {
    }

    // Update is called once per frame
	void Update () 
    {

	}

    /// <summary>
    /// Destroys every card, empties both parallel lists and destroys the scroll panel. Unity defers
    /// Destroy to the end of the frame, so the old objects still exist while InitItemCard builds
    /// the new ones.
    /// </summary>
    private void ClearItemCardList()
    {
        if (itemCardList != null && itemCardList.Count > 0)
        {
            for (int i = 0; i < itemCardList.Count; ++i)
            {
                Transform bdCard = (itemCardList[i] as Transform);
                Destroy(bdCard.gameObject);
            }
            itemCardList.Clear();
        }

        // Cleared together with itemCardList so card names restart at 0 and still match positions
        // in buildingList.
        buildingList.Clear();

        //Destroy panelScroll
        if (panelScroll != null)
        {
            Destroy(panelScroll.gameObject);
            panelScroll = null;
        }
    }

    /// <summary>
    /// Rebuilds the whole list for one category pair, keeping only entries with shopVisible set
    /// whose shopCategory and shopSubCategory both match. Cards are numbered by itemCardCnt, not by
    /// table position: if table entries 3, 7 and 9 match, their cards are named "0", "1" and "2",
    /// and buildingList holds those entries in that order.
    /// </summary>
    public void InitItemCard(string shopCategory, string shopSubCategory)
    {
        shopCategoryMode = shopCategory;
        shopSubCategoryMode = shopSubCategory;


        // The deco letter list, which the bdIndex 80 card opens, gets false for the close/back
        // switch; every other list gets true.
        if ((shopCategory == "deco") && (shopSubCategory == "letter"))
        {
            shopMenuMgr.SwitchCloseAndBackButton(false);
        }
        else
        {
            shopMenuMgr.SwitchCloseAndBackButton(true);
        }

        // Runs before the new panel is made so the old cards, lists and panel are gone first.
        // Without it, the new cards would be appended to the old lists and every parsed index
        // would shift.
        ClearItemCardList();

        GameObject instObject = Instantiate(Utility.GetTownPrefab("Shop/ShopMenuBdScroll"), Vector3.zero, Quaternion.identity) as GameObject;
        panelScroll = instObject.transform;

        panelScroll.parent = this.gameObject.transform;
        panelScroll.localPosition = new Vector3(0f, 0f, -5f);
        panelScroll.localScale = new Vector3(1f, 1f, 1f);

        // Searched inside the new panel's object, so the old panel still awaiting deferred
        // destruction cannot be matched.
        rootScrollGrid = Utility.FindGameObject(panelScroll.gameObject, "UIGrid");



        //아이템 카드 아이템 갯수
        cardMode = new ItemCardMode[Xmls.Instance.buildings.Length];
        int itemCardCnt = 0;
        for (int i = 0; i < Xmls.Instance.buildings.Length; ++i)
        {
            if (Xmls.Instance.buildings[i].shopVisible == false) continue;

            if (Xmls.Instance.buildings[i].shopCategory == shopCategoryMode && Xmls.Instance.buildings[i].shopSubCategory == shopSubCategory)
            {

                GameObject instObject2 = Instantiate(Utility.GetTownPrefab("Shop/ShopMenuBdItem"), Vector3.zero, Quaternion.identity) as GameObject;
                Transform bdCard = instObject2.transform;

                bdCard.parent = rootScrollGrid.transform;
                bdCard.localPosition = new Vector3(0, 0, 0);
                bdCard.localScale = new Vector3(1, 1, 1);

                // A card prefab carrying its own UIPanel would be drawn and clipped apart from the
                // scroll view. Removing it leaves the card to the scroll panel.
                if (bdCard.GetComponent<UIPanel>() != null)
                {
                    Destroy(bdCard.GetComponent<UIPanel>());
                }
                // Each UIButtonMessage sends its functionName to this object with the pressed
                // button's GameObject as the argument; that is how the handlers below receive
                // sender.
                UIButtonMessage bm;
                //Front Button
                bm = bdCard.GetComponent<UIButtonMessage>();
                // The front button sits on the card root itself, so ScrollCardClicked parses
                // sender.name directly.
                bm.target = this.gameObject;
                bm.functionName = "ScrollCardClicked";

                //info_button
                GameObject infoBtn = Utility.FindGameObject(bdCard.gameObject, "BtnInfo");
                bm = infoBtn.GetComponent<UIButtonMessage>();
                bm.target = this.gameObject;
                bm.functionName = "ScrollCardInfoClicked";

                //buy_now_button
                GameObject buyNowBtn = Utility.FindGameObject(bdCard.gameObject, "BtnBuy");
                bm = buyNowBtn.GetComponent<UIButtonMessage>();
                bm.target = this.gameObject;
                bm.functionName = "ScrollCardBuyNowClicked";

                // Info Set
                SetItemInfoData(bdCard, Xmls.Instance.buildings[i]);


                // The name is the card's index in itemCardList and buildingList; all three click
                // handlers read it back with int.Parse.
                bdCard.name = string.Empty + itemCardCnt;


                // Front is applied before the mode because SetItemCardMode overwrites the SprBg
                // and SprFrontBase sprites chosen here.
                SetItemCardSide(bdCard, Xmls.Instance.buildings[i], ItemCardSide.Front);

                // 레벨 체크 후 사용가능건물, or 잠김 설정
                if (Xmls.Instance.buildings[i].bdIndex == 10)
                {
                    if (Xmls.Instance.expands[UserData.Instance.landLevel].preUserLevel <= UserData.Instance.getUserLevel())
                    {
                        if (UserData.Instance.landLevel >= 10)
                        {
                            cardMode[i] = ItemCardMode.Lock;
                            SetItemCardMode(bdCard, ItemCardMode.Lock, Xmls.Instance.buildings[i]);
                        }
                        else
                        {
                            cardMode[i] = ItemCardMode.Open;
                            SetItemCardMode(bdCard, ItemCardMode.Open, Xmls.Instance.buildings[i]);
                        }
                    }
                    else
                    {
                        cardMode[i] = ItemCardMode.Lock;
                        SetItemCardMode(bdCard, ItemCardMode.Lock, Xmls.Instance.buildings[i]);
                    }
                }
                else
                {
                    // Other buildings open only when the level requirement is met and none of
                    // CheckBuildLimit, CheckBuildNumLimit and CheckBuildOnlyOne returns true; any
                    // one true locks the card.
                    if (Xmls.Instance.buildings[i].preUserLevel <= UserData.Instance.getUserLevel())
                    {
                        //공통으로 건물 갯수 체크
                        if (BuildingManager.Instance.CheckBuildLimit(Xmls.Instance.buildings[i].bdNameEng) == false && BuildingManager.Instance.CheckBuildNumLimit(Xmls.Instance.buildings[i].bdNameEng) == false && BuildingManager.Instance.CheckBuildOnlyOne(Xmls.Instance.buildings[i].bdNameEng) == false)
                        {
                            cardMode[i] = ItemCardMode.Open;
                            SetItemCardMode(bdCard, ItemCardMode.Open, Xmls.Instance.buildings[i]);
                        }
                        else
                        {
                            cardMode[i] = ItemCardMode.Lock;
                            SetItemCardMode(bdCard, ItemCardMode.Lock, Xmls.Instance.buildings[i]);
                        }
                    }
                    else
                    {
                        cardMode[i] = ItemCardMode.Lock;
                        SetItemCardMode(bdCard, ItemCardMode.Lock, Xmls.Instance.buildings[i]);
                    }
                }




                // Both lists grow together, so the card name itemCardCnt equals the card's
                // position in each.
                itemCardList.Add(bdCard);
                buildingList.Add(Xmls.Instance.buildings[i]); 

                ++itemCardCnt;
            }
        }


        // Only z is changed on the grid, to -1; the x and y set by the prefab are kept.
        rootScrollGrid.transform.localPosition = new Vector3(rootScrollGrid.transform.localPosition.x, rootScrollGrid.transform.localPosition.y, -1f);
        // Lays out the cards that were just parented to the grid.
        rootScrollGrid.GetComponent<UIGrid>().Reposition();

        //화살표 처리
        if ((buildingList.Count - 1)  <= 4)
        {
            // Arrows show only above five cards. With 5 cards, 5 - 1 = 4 passes the test and both
            // arrows hide; with 6 cards, 5 > 4 and both show. An empty list gives -1 and hides
            // them.
            Utility.FindGameObject(this.gameObject, "SprLeftArrow").SetActive(false);
            Utility.FindGameObject(this.gameObject, "SprRightArrow").SetActive(false);
        }
        else
        {
            Utility.FindGameObject(this.gameObject, "SprLeftArrow").SetActive(true);
            Utility.FindGameObject(this.gameObject, "SprRightArrow").SetActive(true);
        }
    }

    /// <summary>
    /// Applies the Open or Lock look to a card. In both modes BtnInfo shows. BtnBuy shows only for
    /// a deco item whose bdIndex is not 80, or for the land card in the "bd" category, whatever the
    /// mode. Open shows price and time with the "on" sprites; Lock hides them, uses the "off"
    /// sprites and dims SprBd.
    /// </summary>
    private void SetItemCardMode(Transform bdCard, ItemCardMode mode, XmlData.XmlBuilding bd)
    {
        switch(mode)
        {
            case ItemCardMode.Open:
                //Show Objects
                Utility.FindGameObject(bdCard.gameObject, "BtnInfo").SetActive(true);
                if((shopCategoryMode == "deco" && bd.bdIndex != 80) || (shopCategoryMode == "bd" && bd.bdIndex == 10))
                {
                    Utility.FindGameObject(bdCard.gameObject, "BtnBuy").SetActive(true);
                }
                else
                {
                    Utility.FindGameObject(bdCard.gameObject, "BtnBuy").SetActive(false);
                }
                
                Utility.FindGameObject(bdCard.gameObject, "LblLevel").SetActive(false);
                Utility.FindGameObject(bdCard.gameObject, "SprLock").SetActive(false);
                Utility.FindGameObject(bdCard.gameObject, "LblLockText").SetActive(false);
                Utility.FindGameObject(bdCard.gameObject, "LblCoin").SetActive(true);
                Utility.FindGameObject(bdCard.gameObject, "LblTime").SetActive(true);
                Utility.FindGameObject(bdCard.gameObject, "SprCoinIcon").SetActive(true);
                Utility.FindGameObject(bdCard.gameObject, "SprTimeIcon").SetActive(true);

                //BG
                Utility.FindGameObject(bdCard.gameObject, "SprBg").GetComponent<UISprite>().spriteName = "ui_shop_build_base_on";
                //Name Label
                Utility.FindGameObject(bdCard.gameObject, "SprFrontBase").GetComponent<UISprite>().spriteName = "ui_shop_build_infobase00";
                break;
            case ItemCardMode.Lock:
                //Show Object
                Utility.FindGameObject(bdCard.gameObject, "BtnInfo").SetActive(true);
                if ((shopCategoryMode == "deco" && bd.bdIndex != 80) || (shopCategoryMode == "bd" && bd.bdIndex == 10))
                {
                    Utility.FindGameObject(bdCard.gameObject, "BtnBuy").SetActive(true);
                }
                else
                {
                    Utility.FindGameObject(bdCard.gameObject, "BtnBuy").SetActive(false);
                }
                
                // Lock picks which reason to show. A reached level shows SprLock and LblLockText
                // for a limit; an unreached level shows LblLevel with the required level. For the
                // land card the level comes from the expands row, and landLevel 10 or more shows
                // the lock text.
                if (bd.bdIndex == 10)
                {
                    if (Xmls.Instance.expands[UserData.Instance.landLevel].preUserLevel <= UserData.Instance.getUserLevel())
                    {
                        if (UserData.Instance.landLevel >= 10)
                        {
                            Utility.FindGameObject(bdCard.gameObject, "LblLevel").SetActive(false);
                            Utility.FindGameObject(bdCard.gameObject, "SprLock").SetActive(true);
                            Utility.FindGameObject(bdCard.gameObject, "LblLockText").SetActive(true);
                        }
                        else
                        {
                            // Land with the level reached and landLevel below 10 shows none of the
                            // three. InitItemCard opens that case, so Lock does not normally reach
                            // it.
                            Utility.FindGameObject(bdCard.gameObject, "LblLevel").SetActive(false);
                            Utility.FindGameObject(bdCard.gameObject, "SprLock").SetActive(false);
                            Utility.FindGameObject(bdCard.gameObject, "LblLockText").SetActive(false);
                        }
                    }
                    else
                    {
                        Utility.FindGameObject(bdCard.gameObject, "LblLevel").SetActive(true);
                        Utility.FindGameObject(bdCard.gameObject, "SprLock").SetActive(false);
                        Utility.FindGameObject(bdCard.gameObject, "LblLockText").SetActive(false);
                    }
                }
                else
                {
                    if (bd.preUserLevel <= UserData.Instance.getUserLevel())
                    {
                        Utility.FindGameObject(bdCard.gameObject, "LblLevel").SetActive(false);
                        Utility.FindGameObject(bdCard.gameObject, "SprLock").SetActive(true);
                        Utility.FindGameObject(bdCard.gameObject, "LblLockText").SetActive(true);
                    }
                    else
                    {
                        Utility.FindGameObject(bdCard.gameObject, "LblLevel").SetActive(true);
                        Utility.FindGameObject(bdCard.gameObject, "SprLock").SetActive(false);
                        Utility.FindGameObject(bdCard.gameObject, "LblLockText").SetActive(false);
                    }
                }

                //Hide Object
                Utility.FindGameObject(bdCard.gameObject, "LblCoin").SetActive(false);
                Utility.FindGameObject(bdCard.gameObject, "LblTime").SetActive(false);
                Utility.FindGameObject(bdCard.gameObject, "SprCoinIcon").SetActive(false);
                Utility.FindGameObject(bdCard.gameObject, "SprTimeIcon").SetActive(false);

                //BG
                Utility.FindGameObject(bdCard.gameObject, "SprBg").GetComponent<UISprite>().spriteName = "ui_shop_build_base_off";
                //Name Label
                Utility.FindGameObject(bdCard.gameObject, "SprFrontBase").GetComponent<UISprite>().spriteName = "ui_shop_build_infobase03";
                // Color 0.5 halves each channel of SprBd. The Open branch leaves the prefab's
                // color, since every rebuild starts from freshly instantiated cards.
                Utility.FindGameObject(bdCard.gameObject, "SprBd").GetComponent<UISprite>().color = new Color(0.5f, 0.5f, 0.5f);
                break;
        }
    }

    /// <summary>
    /// Shows one face of a card. Front recomputes SprBg and SprFrontBase from preUserLevel and the
    /// three BuildingManager limits, so flipping back restores the on or off look. Back switches to
    /// BackRoot with its own name-base sprite. For the land card, Front reads the building row, not
    /// the expands row.
    /// </summary>
    private void SetItemCardSide(Transform bdCard, XmlData.XmlBuilding bd, ItemCardSide side)
    {
        switch (side)
        {
            case ItemCardSide.Front:
                Utility.FindGameObject(bdCard.gameObject, "BackRoot").SetActive(false);
                Utility.FindGameObject(bdCard.gameObject, "FrontRoot").SetActive(true);
                if (bd.preUserLevel <= UserData.Instance.getUserLevel())
                {
                    //공통으로 건물 갯수 체크
                    if (BuildingManager.Instance.CheckBuildLimit(bd.bdNameEng) || BuildingManager.Instance.CheckBuildNumLimit(bd.bdNameEng) || BuildingManager.Instance.CheckBuildOnlyOne(bd.bdNameEng))
                    {
                        Utility.FindGameObject(bdCard.gameObject, "SprBg").GetComponent<UISprite>().spriteName = "ui_shop_build_base_off";
                        Utility.FindGameObject(bdCard.gameObject, "SprFrontBase").GetComponent<UISprite>().spriteName = "ui_shop_build_infobase03";
                    }
                    else
                    {
                        Utility.FindGameObject(bdCard.gameObject, "SprBg").GetComponent<UISprite>().spriteName = "ui_shop_build_base_on";
                        Utility.FindGameObject(bdCard.gameObject, "SprFrontBase").GetComponent<UISprite>().spriteName = "ui_shop_build_infobase00";
                    }
                }
                else
                {
                    Utility.FindGameObject(bdCard.gameObject, "SprBg").GetComponent<UISprite>().spriteName = "ui_shop_build_base_off";
                    Utility.FindGameObject(bdCard.gameObject, "SprFrontBase").GetComponent<UISprite>().spriteName = "ui_shop_build_infobase03";
                }
                break;
            case ItemCardSide.Back:
                Utility.FindGameObject(bdCard.gameObject, "FrontRoot").SetActive(false);
                Utility.FindGameObject(bdCard.gameObject, "BackRoot").SetActive(true);
                Utility.FindGameObject(bdCard.gameObject, "SprFrontBase").GetComponent<UISprite>().spriteName = "ui_shop_build_infobase01";
                break;
        }
    }


    /// <summary>
    /// Fills a card's labels and sprites from one building row, or for the land card from
    /// Xmls.Instance.expands at the current landLevel. It only sets content; SetItemCardMode
    /// decides whether the level, lock and price objects are visible.
    /// </summary>
    private void SetItemInfoData(Transform bdCard, XmlData.XmlBuilding bd)
    {
        //bd Name
        GameObject tempGO = Utility.FindGameObject(bdCard.gameObject, "LblName");
        tempGO.GetComponent<UISysFontLabel>().Text = bd.bdName;

        UILabel tempLbl;
        UISprite tempSpt;
        UISpriteAnimation tempSptAnim;

        // Overwrites the name set just above with the expansion row's name.
        if (bd.bdIndex == 10)
        {
            //토지설정
            tempGO = Utility.FindGameObject(bdCard.gameObject, "LblName");
            tempGO.GetComponent<UISysFontLabel>().Text = Xmls.Instance.expands[UserData.Instance.landLevel].name;
            tempGO = Utility.FindGameObject(bdCard.gameObject, "SprBd");
            tempSpt = tempGO.GetComponent<UISprite>();
            tempSpt.atlas = Utility.GetTownAtlas(Xmls.Instance.expands[UserData.Instance.landLevel].atlasName);
            tempSpt.spriteName = Xmls.Instance.expands[UserData.Instance.landLevel].spriteName;
            tempSpt.MakePixelPerfect();

            //LblLevel or LblLockText 
            if (Xmls.Instance.expands[UserData.Instance.landLevel].preUserLevel <= UserData.Instance.getUserLevel())
            {
                // Maximum land gets the fixed "Level MAX" text; below maximum with the level
                // reached, no lock text is set.
                if (UserData.Instance.landLevel >= 10)
                {
                    tempGO = Utility.FindGameObject(bdCard.gameObject, "LblLockText");
                    tempGO.GetComponent<UISysFontLabel>().Text = "Level MAX";
                    tempGO.GetComponent<UISysFontLabel>().MakePixelPerfect();
                }

            }
            else
            {
                tempGO = Utility.FindGameObject(bdCard.gameObject, "LblLevel");
                tempLbl = tempGO.GetComponent<UILabel>();
                tempLbl.text = "L" + Xmls.Instance.expands[UserData.Instance.landLevel].preUserLevel;
            }

            //LblCoin
            tempGO = Utility.FindGameObject(bdCard.gameObject, "LblCoin");
            tempLbl = tempGO.GetComponent<UILabel>();
            // Price types 0 and 2 both display the gold price with the gold icon, and type 1
            // displays the star price. Any other type leaves the prefab's icon and label.
            if (Xmls.Instance.expands[UserData.Instance.landLevel].priceType == 0 || Xmls.Instance.expands[UserData.Instance.landLevel].priceType == 2)
            {
                tempSpt = Utility.FindGameObject(bdCard.gameObject, "SprCoinIcon").GetComponent<UISprite>();
                tempSpt.spriteName = "ui_town_userinfo_gamecoin_icon";
                tempSpt.MakePixelPerfect();
                tempLbl.text = Utility.GetMoneyFormatString(Xmls.Instance.expands[UserData.Instance.landLevel].priceGold);
            }
            else if (Xmls.Instance.expands[UserData.Instance.landLevel].priceType == 1)
            {
                tempSpt = Utility.FindGameObject(bdCard.gameObject, "SprCoinIcon").GetComponent<UISprite>();
                tempSpt.spriteName = "ui_town_userinfo_starcoin_icon";
                tempSpt.MakePixelPerfect();
                tempLbl.text = Utility.GetMoneyFormatString(Xmls.Instance.expands[UserData.Instance.landLevel].priceStar);
            }

            //LblTime
            tempGO = Utility.FindGameObject(bdCard.gameObject, "LblTime");
            tempLbl = tempGO.GetComponent<UILabel>();
            // Land expansion shows a fixed zero build time.
            tempLbl.text = "00H 00M 00S";

            //LblExplain
            tempGO = Utility.FindGameObject(bdCard.gameObject, "LblExplain");
            tempGO.GetComponent<UISysFontLabel>().Text = Xmls.Instance.expands[UserData.Instance.landLevel].text;
            tempGO.GetComponent<UISysFontLabel>().MakePixelPerfect();

            //LblBonusExp
            tempGO = Utility.FindGameObject(bdCard.gameObject, "LblBonusExp");
            tempLbl = tempGO.GetComponent<UILabel>();
            tempLbl.text = "+" + Utility.GetMoneyFormatString(Xmls.Instance.expands[UserData.Instance.landLevel].buildExp);
        }
        else
        {
            //SprBd
            tempGO = Utility.FindGameObject(bdCard.gameObject, "SprBd");
            tempSpt = tempGO.GetComponent<UISprite>();


            // bdIndex 80 takes its atlas from atlasName instead of shopAtlas. It also gets an
            // added UISpriteAnimation that loops at 2 frames per second through the sprites whose
            // names start with "ui_shop_deco_floor_".
            if (bd.bdIndex == 80)
            {
                tempSpt.atlas = Utility.GetTownAtlas(bd.atlasName);
                tempSpt.spriteName = bd.spriteName;
                tempSpt.MakePixelPerfect();

                tempGO.AddComponent<UISpriteAnimation>();
                tempSptAnim = tempGO.GetComponent<UISpriteAnimation>();
                tempSptAnim.framesPerSecond = 2;
                tempSptAnim.namePrefix = "ui_shop_deco_floor_";
                tempSptAnim.loop = true;
            }
            else
            {
                tempSpt.atlas = Utility.GetTownAtlas(bd.shopAtlas);
                tempSpt.spriteName = bd.spriteName;
                tempSpt.MakePixelPerfect();
            }

            //LblLevel or LblLockText or LblMax
            if (bd.preUserLevel <= UserData.Instance.getUserLevel())
            {
                //set max 
                if (BuildingManager.Instance.CheckBuildNumLimit(bd.bdNameEng))
                {
                    // The count text is fixed at 6 / 6, the same figure ScrollCardClicked passes
                    // with MsgBdBuildNumLimit; the live count is not read.
                    tempGO = Utility.FindGameObject(bdCard.gameObject, "LblLockText");
                    tempGO.GetComponent<UISysFontLabel>().Text = "6 / 6"+" MAX";
                    tempGO.GetComponent<UISysFontLabel>().MakePixelPerfect();
                }
                else if (BuildingManager.Instance.CheckBuildOnlyOne(bd.bdNameEng))
                {
                    tempGO = Utility.FindGameObject(bdCard.gameObject, "LblLockText");
                    tempGO.GetComponent<UISysFontLabel>().Text = "1 / 1"+" MAX";
                    tempGO.GetComponent<UISysFontLabel>().MakePixelPerfect();
                }
                else if (BuildingManager.Instance.CheckBuildLimit(bd.bdNameEng))
                {
                    tempGO = Utility.FindGameObject(bdCard.gameObject, "LblLockText");
                    // Names the required building by looking up preBdNameEng through
                    // GetBdArrayIndex, then puts the required preBdLevel on a new line.
                    tempGO.GetComponent<UISysFontLabel>().Text = Xmls.Instance.buildings[Xmls.Instance.GetBdArrayIndex(bd.preBdNameEng)].bdName + "\n"+" Level " + bd.preBdLevel;
                    tempGO.GetComponent<UISysFontLabel>().MakePixelPerfect();
                }
            }
            else
            {
                tempGO = Utility.FindGameObject(bdCard.gameObject, "LblLevel");
                tempLbl = tempGO.GetComponent<UILabel>();
                tempLbl.text = "L" + bd.preUserLevel;
            }

            //LblCoin
            tempGO = Utility.FindGameObject(bdCard.gameObject, "LblCoin");
            tempLbl = tempGO.GetComponent<UILabel>();
            // Only types 0 and 1 set a price; other values keep the prefab defaults.
            if (bd.priceType == 0)
            {
                tempSpt = Utility.FindGameObject(bdCard.gameObject, "SprCoinIcon").GetComponent<UISprite>();
                tempSpt.spriteName = "ui_town_userinfo_gamecoin_icon";
                tempSpt.MakePixelPerfect();
                tempLbl.text = Utility.GetMoneyFormatString(bd.priceGold);
            }
            else if (bd.priceType == 1)
            {
                tempSpt = Utility.FindGameObject(bdCard.gameObject, "SprCoinIcon").GetComponent<UISprite>();
                tempSpt.spriteName = "ui_town_userinfo_starcoin_icon";
                tempSpt.MakePixelPerfect();
                tempLbl.text = Utility.GetMoneyFormatString(bd.priceStar);
            }

            //LblTime
            tempGO = Utility.FindGameObject(bdCard.gameObject, "LblTime");
            tempLbl = tempGO.GetComponent<UILabel>();

            // Splits buildTime seconds into hours, minutes and seconds. For example, 3725 gives 1H
            // 2M 5S: 3725 / 3600 = 1, and the remainder 125 = 2 × 60 + 5. Hours are not capped, so
            // 90000 gives 25H 0M 0S, and no zero padding is added.
            int sec = bd.buildTime;
            int hour = (sec / 3600);
            int minute = ((sec % 3600) / 60);
            int second = ((sec % 3600) % 60);
            tempLbl.text = hour + "H " + minute + "M " + second + "S";

            //LblExplain
            tempGO = Utility.FindGameObject(bdCard.gameObject, "LblExplain");
            tempGO.GetComponent<UISysFontLabel>().Text = bd.explainText;
            tempGO.GetComponent<UISysFontLabel>().MakePixelPerfect();

            //LblBonusExp
            tempGO = Utility.FindGameObject(bdCard.gameObject, "LblBonusExp");
            tempLbl = tempGO.GetComponent<UILabel>();
            tempLbl.text = "+" + Utility.GetMoneyFormatString(bd.buildExp);
        }


    }

    /// <summary>
    /// Buy-now handler; the index comes from the name of the button's parent, the card root. The
    /// land card checks only maximum land and star balance before asking to confirm
    /// MsgExpandBuyNow. Other cards store the index in buyNowBdIndex and ask to confirm
    /// MsgDecoBuyNow with the name and star price. A star shortage opens MsgNoStar instead.
    /// </summary>
    void ScrollCardBuyNowClicked(GameObject sender)
    {
        int index = int.Parse(sender.transform.parent.gameObject.name);
        if (buildingList[index].bdIndex == 10)
        {
            if (UserData.Instance.landLevel >= 10)
            {
                // 토지를 다확장했을 때 토지건물확인시 메세지 변경
                Strings.ShowPopupAlertMsg(this.gameObject, MsgId.MsgExpandLockForMax);
                mapUIMgr.PlaySound(MapSound.EFT_018_ERROR);
                return;
            }

            if (Xmls.Instance.expands[UserData.Instance.landLevel].priceStar > UserData.Instance.getUserStar())
            {
                Strings.ShowPopupSelectMsg(this.gameObject, MsgId.MsgNoStar);
                mapUIMgr.PlaySound(MapSound.EFT_018_ERROR);
                return;
            }
            Strings.ShowPopupSelectMsg(this.gameObject, MsgId.MsgExpandBuyNow, Utility.GetMoneyFormatString(Xmls.Instance.expands[UserData.Instance.landLevel].priceStar));
            // Recorded when the popup opens, so it is set even if the player declines.
            mapUIMgr.lastShopView = MapUIManager.LastShopView.ImExpand;
            mapUIMgr.PlaySound(MapSound.EFT_016_BUTTON);
        }
        else
        {
            // Buy Now and Goto Map
            buyNowBdIndex = index;
            
            // buyNowBdIndex is already updated at this point, even when the star check then fails.
            if (buildingList[buyNowBdIndex].priceStar > UserData.Instance.getUserStar())
            {
                Strings.ShowPopupSelectMsg(this.gameObject, MsgId.MsgNoStar);
                mapUIMgr.PlaySound(MapSound.EFT_018_ERROR);
                return;
            }

            Strings.ShowPopupSelectMsg(this.gameObject, MsgId.MsgDecoBuyNow, buildingList[buyNowBdIndex].bdName, System.Convert.ToString(buildingList[buyNowBdIndex].priceStar));
            mapUIMgr.PlaySound(MapSound.EFT_016_BUTTON);
        }
    }

    /// <summary>
    /// Toggles a card between faces, using FrontRoot's own active flag as the current side.
    /// </summary>
    void ScrollCardInfoClicked(GameObject sender)
    {
        int index = int.Parse(sender.transform.parent.gameObject.name);
        
        GameObject froentRoot = Utility.FindGameObject(sender.transform.parent.gameObject, "FrontRoot");
        if (froentRoot.activeSelf)
        {
            SetItemCardSide(sender.transform.parent, buildingList[index], ItemCardSide.Back);
        }
        else
        {
            SetItemCardSide(sender.transform.parent, buildingList[index], ItemCardSide.Front);
        }
        mapUIMgr.PlaySound(MapSound.EFT_016_BUTTON);
    }



    /// <summary>
    /// Front-button handler; sender is the card root, whose name is the index. bdIndex 80 rebuilds
    /// this list as deco/letter. The land card checks maximum land, level and price before asking
    /// to confirm MsgShopExpandLand. Other buildings that pass every check go straight into build
    /// mode and close the shop, with no popup.
    /// </summary>
    void ScrollCardClicked(GameObject sender)
    {
        int index = int.Parse(sender.name);

        //Deco Letter Edit
        if (buildingList[index].bdIndex == 80)
        {
            // InitItemCard destroys the clicked card and rebuilds buildingList, so the return
            // stops any further reads of the old index.
            InitItemCard("deco", "letter");
            return;
        }
        else if (buildingList[index].bdIndex == 10)
        {
            if (UserData.Instance.landLevel >= 10)
            {
                Strings.ShowPopupAlertMsg(this.gameObject, MsgId.MsgExpandLockForMax);
                mapUIMgr.PlaySound(MapSound.EFT_018_ERROR);
                return;
            }

            if (UserData.Instance.getUserLevel() < Xmls.Instance.expands[UserData.Instance.landLevel].preUserLevel)
            {
                Strings.ShowPopupAlertMsg(this.gameObject, MsgId.MsgExpandLockForLevel, Xmls.Instance.expands[UserData.Instance.landLevel].name);
                mapUIMgr.PlaySound(MapSound.EFT_018_ERROR);
                return;
            }

            // Price checks follow priceType: 0 needs gold, 1 needs stars, and 2 needs both. For
            // example, a type 2 price of 100 gold and 5 stars against 200 gold and 3 stars falls
            // short on stars and opens MsgNoGoldNoStar.
            if (Xmls.Instance.expands[UserData.Instance.landLevel].priceType == 0 && Xmls.Instance.expands[UserData.Instance.landLevel].priceGold > UserData.Instance.getUserGold())
            {
                Strings.ShowPopupSelectMsg(this.gameObject, MsgId.MsgNoGold);
                return;
            }
            else if (Xmls.Instance.expands[UserData.Instance.landLevel].priceType == 1 && Xmls.Instance.expands[UserData.Instance.landLevel].priceStar > UserData.Instance.getUserStar())
            {
                Strings.ShowPopupSelectMsg(this.gameObject, MsgId.MsgNoStar);
                mapUIMgr.PlaySound(MapSound.EFT_018_ERROR);
                return;
            }
            else if (Xmls.Instance.expands[UserData.Instance.landLevel].priceType == 2 && ((Xmls.Instance.expands[UserData.Instance.landLevel].priceStar > UserData.Instance.getUserStar()) || (Xmls.Instance.expands[UserData.Instance.landLevel].priceGold > UserData.Instance.getUserGold())))
            {
                Strings.ShowPopupSelectMsg(this.gameObject, MsgId.MsgNoGoldNoStar);
                mapUIMgr.PlaySound(MapSound.EFT_018_ERROR);
                return;
            }
            
            // Land level is not changed here; that waits for the popup answer and the network
            // callback.
            Strings.ShowPopupSelectMsg(this.gameObject, MsgId.MsgShopExpandLand, Xmls.Instance.expands[UserData.Instance.landLevel].name);
            mapUIMgr.lastShopView = MapUIManager.LastShopView.ImExpand;
            mapUIMgr.PlaySound(MapSound.EFT_016_BUTTON);
        }
        else
        {
            //Check Level
            if (buildingList[index].preUserLevel > UserData.Instance.getUserLevel())
            {
                Strings.ShowPopupAlertMsg(this.gameObject, MsgId.MsgBdBuildLockForLevel, buildingList[index].bdName);
                mapUIMgr.PlaySound(MapSound.EFT_018_ERROR);
                return;
            }

            //Check OnlyOne
            if (BuildingManager.Instance.CheckBuildOnlyOne(buildingList[index].bdNameEng))
            {
                Strings.ShowPopupAlertMsg(this.gameObject, MsgId.MsgBdBuildOnlyOne, buildingList[index].bdName);
                mapUIMgr.PlaySound(MapSound.EFT_018_ERROR);
                return;
            }

            //Check Pre Building
            if (BuildingManager.Instance.CheckBuildLimit(buildingList[index].bdNameEng))
            {
                Strings.ShowPopupAlertMsg(this.gameObject, MsgId.MsgBdBuildLimit, Xmls.Instance.buildings[Xmls.Instance.GetBdArrayIndex(buildingList[index].preBdNameEng)].bdName, string.Empty + buildingList[index].preBdLevel);
                mapUIMgr.PlaySound(MapSound.EFT_018_ERROR);
                return;
            }

            //Check BdNumLimit 
            if (BuildingManager.Instance.CheckBuildNumLimit(buildingList[index].bdNameEng))
            {
                Strings.ShowPopupAlertMsg(this.gameObject, MsgId.MsgBdBuildNumLimit, "6");
                mapUIMgr.PlaySound(MapSound.EFT_018_ERROR);
                return;
            }

            //Check Gold
            if (buildingList[index].priceType == 0)
            {
                if (buildingList[index].priceGold > UserData.Instance.getUserGold())
                {
                    Strings.ShowPopupSelectMsg(this.gameObject, MsgId.MsgNoGold);
                    mapUIMgr.PlaySound(MapSound.EFT_018_ERROR);
                    return;
                }
            }

            //check Star
            if (buildingList[index].priceType == 1)
            {
                if (buildingList[index].priceStar > UserData.Instance.getUserStar())
                {
                    Strings.ShowPopupSelectMsg(this.gameObject, MsgId.MsgNoStar);
                    mapUIMgr.PlaySound(MapSound.EFT_018_ERROR);
                    return;
                }
            }

            // The second argument is the card's own price type (0 gold, 1 stars); a star buy-now confirm passes 1.
            mapMgr.EnterBdBuildMode(Xmls.Instance.GetBdArrayIndex(buildingList[index].bdNameEng), buildingList[index].priceType);
            // A local lookup of "ShopMenu" by name is used here, shadowing the shopMenuMgr field.
            ShopMenuManager shopMenuMgr = GameObject.Find("ShopMenu").GetComponent<ShopMenuManager>();
            shopMenuMgr.CloseShopMenu();

            mapUIMgr.lastShopView = MapUIManager.LastShopView.ImBd;
            mapUIMgr.PlaySound(MapSound.EFT_016_BUTTON);
        }
    }
    // 팝업창 관련
    //
    public void PopupSelectBtnClicked(GameObject sender)
    {
        // Handles a press on any select popup this object opened. The popup root is the button's
        // parent, its PopupSelectManager's msgId picks the action, and only a button tagged "0"
        // acts. Whichever button was pressed, the popup's uiRoot is destroyed at the end.
        GameObject uiRoot = sender.transform.parent.gameObject;
        PopupSelectManager popupSelect = uiRoot.GetComponent<PopupSelectManager>();
        if (popupSelect.msgId == MsgId.MsgDecoBuyNow)
        {
            if (sender.tag == "0")
            {
                // Builds the building stored by the last buy-now press, passing price type 1.
                mapMgr.EnterBdBuildMode(Xmls.Instance.GetBdArrayIndex(buildingList[buyNowBdIndex].bdNameEng), 1);
                ShopMenuManager shopMenuMgr = GameObject.Find("ShopMenu").GetComponent<ShopMenuManager>();
                shopMenuMgr.CloseShopMenu();
                
                mapUIMgr.lastShopView = MapUIManager.LastShopView.ImBd;
            }
        }
        else if(popupSelect.msgId == MsgId.MsgShopExpandLand)
        {
            if (sender.tag == "0")
            { 
                //확장으로 저장한다음
                //토지레벨을 1증가 시키는것
                int priceGold = 0;
                // A star-only expansion (type 1) sends its star price, as the buy-now confirm
                // does; any other type sends the gold price. The callback named in the last
                // argument applies the change locally.
                if (Xmls.Instance.expands[UserData.Instance.landLevel].priceType == 1)
                {
                    SendExpandLandStarCost();
                }
                else
                {
                priceGold = Xmls.Instance.expands[UserData.Instance.landLevel].priceGold;
                
                // Reports gold before the purchase, the change and gold after it: with 5000 gold
                // and a 1200 price the call carries 5000, -1200 and 3800. The gold itself is
                // deducted later, in SetExpandLandForGold.
                int gold = UserData.Instance.getUserGold();
                int gold_diff = -priceGold;
                int gold_after = gold + gold_diff;

                NetworkManager.CMD028(AppGlobals.HUB_USER_ID, UserData.Instance.getUserLevel(), (int)UserData.Instance.userExp, NetworkManager.ACT_ID_EXPAND_LAND_COST, NetLog.Init(NetLogId.ExpandLandCost), 0, "None", NetworkManager.ASSET_GOLD, NetLog.Init(NetLogId.Gold), gold, gold_diff, gold_after, string.Empty, this.gameObject, "SetExpandLandForGold");
                }
            }
        }
        else if (popupSelect.msgId == MsgId.MsgExpandBuyNow)
        {
            if (sender.tag == "0")
            {
                //확장으로 저장한다음
                //토지레벨을 1증가 시키는것
                SendExpandLandStarCost();
            }
        }

        //GoTo StarShop
        else if (popupSelect.msgId == MsgId.MsgNoGold)
        {
            if (sender.tag == "0")
            {
                // The gold shortage opens the star shop with argument 2; both star shortages pass
                // 0.
                UserData.Instance.OpenStarShop(2);
            }
        }
        else if (popupSelect.msgId == MsgId.MsgNoStar)
        {
            if (sender.tag == "0")
            {
                UserData.Instance.OpenStarShop(0);
            }
        }
        else if (popupSelect.msgId == MsgId.MsgNoGoldNoStar)
        {
            if (sender.tag == "0")
            {
                UserData.Instance.OpenStarShop(0);
            }
        }
        Destroy(popupSelect.uiRoot);
    }

    // 토지확인 후 결정.
    public void SetExpandLandForGold()
    {
        // Callback named in the gold CMD028 request. The price is read from expands[landLevel]
        // before ExpandLand runs, because the level it indexes is about to advance. The quest
        // chain reads landLevel after ExpandLand, so the action sent depends on the level
        // ExpandLand leaves, and values outside 1 to 10 send none. The shop then closes and the
        // map returns to the main menu with touch on and blur off.
        Debug.Log("---SetExpandLandForGold");
        UserData.Instance.UserGoldChange(-Xmls.Instance.expands[UserData.Instance.landLevel].priceGold);

        // Requests the level one above the current one, for example 3 to 4.
        mapMgr.ExpandLand(UserData.Instance.landLevel + 1);

        if (UserData.Instance.landLevel == 1) QuestObserver.SendQuestAction(QuestObserver.QuestAction.QA_Land_Expand_Lv1);
        else if (UserData.Instance.landLevel == 2) QuestObserver.SendQuestAction(QuestObserver.QuestAction.QA_Land_Expand_Lv2);
        else if (UserData.Instance.landLevel == 3) QuestObserver.SendQuestAction(QuestObserver.QuestAction.QA_Land_Expand_Lv3);
        else if (UserData.Instance.landLevel == 4) QuestObserver.SendQuestAction(QuestObserver.QuestAction.QA_Land_Expand_Lv4);
        else if (UserData.Instance.landLevel == 5) QuestObserver.SendQuestAction(QuestObserver.QuestAction.QA_Land_Expand_Lv5);
        else if (UserData.Instance.landLevel == 6) QuestObserver.SendQuestAction(QuestObserver.QuestAction.QA_Land_Expand_Lv6);
        else if (UserData.Instance.landLevel == 7) QuestObserver.SendQuestAction(QuestObserver.QuestAction.QA_Land_Expand_Lv7);
        else if (UserData.Instance.landLevel == 8) QuestObserver.SendQuestAction(QuestObserver.QuestAction.QA_Land_Expand_Lv8);
        else if (UserData.Instance.landLevel == 9) QuestObserver.SendQuestAction(QuestObserver.QuestAction.QA_Land_Expand_Lv9);
        else if (UserData.Instance.landLevel == 10) QuestObserver.SendQuestAction(QuestObserver.QuestAction.QA_Land_Expand_Lv10);


        ShopMenuManager shopMenuMgr = GameObject.Find("ShopMenu").GetComponent<ShopMenuManager>();
        shopMenuMgr.CloseShopMenu();

        mapUIMgr.SetMapUIMod(MapUIManager.MapUIMod.MainMenu);
        MapManager.isMapTouchActive = true;

        mapMgr.SetMapBlurEffect(false);

    }

    // Logs the current land's star price through CMD028; SetExpandLandForStar applies it.
    void SendExpandLandStarCost()
    {
        int priceStar = 0;
        priceStar = Xmls.Instance.expands[UserData.Instance.landLevel].priceStar;
        
        // Same before, change and after triple as the gold path: 40 stars and a 15-star price send
        // 40, -15 and 25.
        int star = UserData.Instance.getUserStar();
        int star_diff = -priceStar;
        int star_after = star + star_diff;

        NetworkManager.CMD028(AppGlobals.HUB_USER_ID, UserData.Instance.getUserLevel(), (int)UserData.Instance.userExp, NetworkManager.ACT_ID_EXPAND_LAND_COST, NetLog.Init(NetLogId.ExpandLandCost), 0, "None", NetworkManager.ASSET_STAR, NetLog.Init(NetLogId.Star), star, star_diff, star_after, string.Empty, this.gameObject, "SetExpandLandForStar");
    }

    // 별확인 후 결정.
    public void SetExpandLandForStar()
    {
        // Mirrors SetExpandLandForGold with the star price: stars are deducted at the current
        // landLevel's price before ExpandLand advances the level.
        UserData.Instance.UserStarChange(-Xmls.Instance.expands[UserData.Instance.landLevel].priceStar);

        mapMgr.ExpandLand(UserData.Instance.landLevel + 1);

        if (UserData.Instance.landLevel == 1) QuestObserver.SendQuestAction(QuestObserver.QuestAction.QA_Land_Expand_Lv1);
        else if (UserData.Instance.landLevel == 2) QuestObserver.SendQuestAction(QuestObserver.QuestAction.QA_Land_Expand_Lv2);
        else if (UserData.Instance.landLevel == 3) QuestObserver.SendQuestAction(QuestObserver.QuestAction.QA_Land_Expand_Lv3);
        else if (UserData.Instance.landLevel == 4) QuestObserver.SendQuestAction(QuestObserver.QuestAction.QA_Land_Expand_Lv4);
        else if (UserData.Instance.landLevel == 5) QuestObserver.SendQuestAction(QuestObserver.QuestAction.QA_Land_Expand_Lv5);
        else if (UserData.Instance.landLevel == 6) QuestObserver.SendQuestAction(QuestObserver.QuestAction.QA_Land_Expand_Lv6);
        else if (UserData.Instance.landLevel == 7) QuestObserver.SendQuestAction(QuestObserver.QuestAction.QA_Land_Expand_Lv7);
        else if (UserData.Instance.landLevel == 8) QuestObserver.SendQuestAction(QuestObserver.QuestAction.QA_Land_Expand_Lv8);
        else if (UserData.Instance.landLevel == 9) QuestObserver.SendQuestAction(QuestObserver.QuestAction.QA_Land_Expand_Lv9);
        else if (UserData.Instance.landLevel == 10) QuestObserver.SendQuestAction(QuestObserver.QuestAction.QA_Land_Expand_Lv10);

        ShopMenuManager shopMenuMgr = GameObject.Find("ShopMenu").GetComponent<ShopMenuManager>();
        shopMenuMgr.CloseShopMenu();

        mapUIMgr.SetMapUIMod(MapUIManager.MapUIMod.MainMenu);
        MapManager.isMapTouchActive = true;
       
        mapMgr.SetMapBlurEffect(false);

    }
    //////////////////////////////////////////////////////////////////////////
    // 팝업확인 후 결정.
    //////////////////////////////////////////////////////////////////////////
    public void PopupAlertBtnClicked(GameObject sender)
    {
        // Every msgId branch below is empty, so pressing the button on any alert popup only closes
        // it.
        GameObject uiRoot = sender.transform.parent.gameObject;
        PopupAlertManager popupAlert = uiRoot.GetComponent<PopupAlertManager>();

        //Not Action! 
        if (popupAlert.msgId == MsgId.MsgBdBuildLockForLevel)
        {
        }
        else if (popupAlert.msgId == MsgId.MsgBdBuildLockForGold)
        {

        }
        else if (popupAlert.msgId == MsgId.MsgBdBuildLockForStar)
        {
        }

        Destroy(popupAlert.uiRoot);
    }

    /// <summary>
    /// Card state: Open cards show price and time, and Lock cards show why they cannot be bought.
    /// </summary>
    private enum ItemCardMode
    {
        Open,
        Lock,
    }

    /// <summary>
    /// Which face of a card is visible; the info button toggles between the two.
    /// </summary>
    private enum ItemCardSide
    {
        Front,
        Back,
    }
}
