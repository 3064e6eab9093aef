/*
 * Shows a package-offer popup and reacts to its close and go buttons. Awake finds the child
 * widgets, sends button clicks to CloseButtonClicked and GotoButtonClicked, and picks
 * language-specific sprites for the go button. A caller then uses SetPopBottom to toggle the price
 * and note areas and SetPopData to fill them. SetPopData sets bonusEA before calling SetMainIcon,
 * because SetMainIcon reads it to place the main icon. Each frame, Update hides the popup while
 * other named screens exist, keeps map touch off, pulses the note text color and closes on Escape.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;



public class PackageEventPopManager : MonoBehaviour
{
	/// <summary>
	/// Parent of the visible content; Update turns it on or off instead of the whole object, so
	/// Update keeps running while the popup is hidden.
	/// </summary>
	private GameObject anchor;
	private GameObject panelBase;
	private GameObject panelPosition;
	private GameObject btnClose;
	private GameObject btnGoto;
	private GameObject lblsysCost;
	private GameObject lblsysCostBold;
	private GameObject sprCostBox;
	private GameObject sprCostIcon;
	private GameObject lblsysText;
	private GameObject sprTextBox;
	
	private GameObject sprPlusLeft;
	private GameObject sprPlusCenter;
	private GameObject sprPlusRight;
	
	/// <summary>
	/// Shared by SetMainIcon and SetIcon, which empty it before each label they build.
	/// </summary>
	private StringBuilder sb = new StringBuilder ();
	/// <summary>
	/// Number of bonus rewards (0, 1 or 2) from the last SetPopData call; SetMainIcon uses it to
	/// offset the main icon.
	/// </summary>
	private int bonusEA = 1;
	
	/// <summary>
	/// Current note text color channels, each kept between 0.7 and 1.0 by Update, with per-second
	/// rates that flip sign at either bound.
	/// </summary>
	private float waveColorR = 1.0f;
	private float waveColorG = 1.0f;
	private float waveColorB = 1.0f;
	private float waveColorRSpeed = 0.2f;
	private float waveColorGSpeed = 0.3f;
	private float waveColorBSpeed = 0.1f;
	
	
	private void Awake()
	{
		anchor = Utility.FindGameObject(gameObject, "Anchor");
		
		panelBase = Utility.FindGameObject( gameObject, "BasePanel" );
		btnClose = Utility.FindGameObject( panelBase, "btnClose" );
		btnGoto = Utility.FindGameObject( panelBase, "btnGoto" );
		lblsysCost = Utility.FindGameObject( panelBase, "LblSysCost" );
		lblsysCostBold = Utility.FindGameObject( panelBase, "LblSysCostBold" );
		sprCostBox = Utility.FindGameObject( panelBase, "SprCostBox" );
		sprCostIcon = Utility.FindGameObject( panelBase, "SprCostIcon" );
		lblsysText = Utility.FindGameObject( panelBase, "LblSysText" );
		sprTextBox = Utility.FindGameObject( panelBase, "SprTextBox" );
		
		panelPosition = Utility.FindGameObject( gameObject, "PositionPanel" );
		sprPlusLeft = Utility.FindGameObject( panelPosition, "SprPlusLeft" );
		sprPlusCenter = Utility.FindGameObject( panelPosition, "SprPlusCenter" );
		sprPlusRight = Utility.FindGameObject( panelPosition, "SprPlusRight" );
		
		

		UIButtonMessage bMessage = btnClose.GetComponent<UIButtonMessage>();
		bMessage.target = gameObject;
		bMessage.functionName = "CloseButtonClicked";
		
		bMessage = btnGoto.GetComponent<UIButtonMessage>();
		bMessage.target = gameObject;
		bMessage.functionName = "GotoButtonClicked";
		
		
		string normalSpriteText = "package_event_pop_go_btn_on";
		string pushSpriteText = "package_event_pop_go_btn_off";
		
		// "kor" keeps the plain sprite names; any language not listed falls through to the "_cnt"
		// suffix.
		string areaStr = Utility.GetLanguage();
		if(areaStr == "kor")
		{
		}
		else if(areaStr == "eng")
		{
			normalSpriteText = normalSpriteText + "_eng";
			pushSpriteText = pushSpriteText + "_eng";
		}
		else if(areaStr == "jpn")
		{
			normalSpriteText = normalSpriteText + "_jpn";
			pushSpriteText = pushSpriteText + "_jpn";
		}
		else if(areaStr == "chn_gan")
		{
			normalSpriteText = normalSpriteText + "_cns";
			pushSpriteText = pushSpriteText + "_cns";
		}
		else
		{
			normalSpriteText = normalSpriteText + "_cnt";
			pushSpriteText = pushSpriteText + "_cnt";
		}
		
		btnGoto.GetComponent<UIImageButton>().normalSprite = normalSpriteText;
		btnGoto.GetComponent<UIImageButton>().hoverSprite = normalSpriteText;
		btnGoto.GetComponent<UIImageButton>().pressedSprite = pushSpriteText;
		
		GameObject goBack = Utility.FindGameObject( btnGoto, "Background" );
		// The sprite names have just changed, so the background is resized to the new sprite.
		goBack.GetComponent<UISprite>().MakePixelPerfect();

		sprPlusLeft.SetActive(false);
		sprPlusCenter.SetActive(false);
		sprPlusRight.SetActive(false);
	}
	
	private void Start()
	{
	}
	
	private void Update()
	{
		// While any of these objects is found, the popup is hidden and the rest of Update is
		// skipped, so the color wave and Escape handling pause too.
		if(
			(GameObject.Find("QuestMenu") == null)
			&& (GameObject.Find("MainReward") == null)
			&& (GameObject.Find("MainReward(Clone)") == null)
			&& (GameObject.Find("PopupSelect(Clone)") == null)
			&& (GameObject.Find("PopupAlert(Clone)") == null)
			&& (GameObject.Find("NoticePop") == null)
			&& (GameObject.Find("DailyPop") == null)
		)
		{
			anchor.SetActive(true);
		}
		else
		{
			anchor.SetActive(false);
			return;
		}
		
		
		if(MapManager.isMapTouchActive == true)
		{
			// Map touch is forced off every frame the popup is visible; CloseButtonClicked can
			// turn it back on.
			MapManager.isMapTouchActive = false;
		}
		
		
		if(lblsysText.active == true)
		{
			// Each channel drifts by rate times frame time; on passing a bound it is clamped and
			// gets a new random rate of 0.2 to 0.5 pointing back inward. Example: R at 0.99 with
			// rate 0.3 and deltaTime 0.05 reaches 1.005, is clamped to 1.0, and the rate becomes
			// something like -0.4.
			waveColorR += ((waveColorRSpeed * Time.deltaTime));
			if(waveColorR > 1.0f)
			{
				waveColorR = 1.0f;
				waveColorRSpeed = -(UnityEngine.Random.Range(0.2f, 0.5f));
			}
			if(waveColorR < 0.7f)
			{
				waveColorR = 0.7f;
				waveColorRSpeed = UnityEngine.Random.Range(0.2f, 0.5f);
			}
			
			waveColorG += ((waveColorGSpeed * Time.deltaTime));
			if(waveColorG > 1.0f)
			{
				waveColorG = 1.0f;
				waveColorGSpeed = -(UnityEngine.Random.Range(0.2f, 0.5f));
			}
			if(waveColorG < 0.7f)
			{
				waveColorG = 0.7f;
				waveColorGSpeed = UnityEngine.Random.Range(0.2f, 0.5f);
			}
			
			waveColorB += ((waveColorBSpeed * Time.deltaTime));
			if(waveColorB > 1.0f)
			{
				waveColorB = 1.0f;
				waveColorBSpeed = -(UnityEngine.Random.Range(0.2f, 0.5f));
			}
			if(waveColorB < 0.7f)
			{
				waveColorB = 0.7f;
				waveColorBSpeed = UnityEngine.Random.Range(0.2f, 0.5f);
			}
			
			lblsysText.GetComponent<UISysFontLabel>().color = new Color(waveColorR, waveColorG, waveColorB, 1.0f);
		}
				
		
		//Exit 뒤로가기 처리
		if(NetworkManager.CheckNet() == false)
		{
			// Escape closes the popup only while CheckNet returns false and isNetLoad is false.
			if(NetLoad.isNetLoad == false && Input.GetKeyDown(KeyCode.Escape) == true)
			{
				if(GameObject.Find("MainReward") != null)
					return;
				
				CloseButtonClicked();
			}
		}
	}
	
	private void OnDestroy()
	{
		panelBase = null;	
		btnClose = null;	
		btnGoto = null;	
		lblsysCost = null;	
		lblsysCostBold = null;	
		sprCostBox = null;	
		sprCostIcon = null;	
		lblsysText = null;	
		sprTextBox = null;	
		
		panelPosition = null;	
		sprPlusLeft = null;	
		sprPlusCenter = null;	
		sprPlusRight = null;
		
		
		// Empties the builder before dropping it, then unloads unused assets and forces a garbage
		// collection so the freed widgets and icons can be reclaimed.
		if(sb != null)
			sb.Remove( 0, sb.Length );
		sb = null;
		
		Resources.UnloadUnusedAssets();
		GC.Collect();
	}

	
	
	/// <summary>
	/// isViewbottom shows or hides the price labels, cost box, icon and go button together; isNote
	/// shows or hides the note text and its box and fills the text from Str_BuyBonus.
	/// </summary>
	public void SetPopBottom(bool isViewbottom, bool isNote)
	{
		if(isViewbottom == false)
		{
			sprCostBox.SetActive(false);	
			sprCostIcon.SetActive(false);	
			btnGoto.SetActive(false);	
			lblsysCost.SetActive(false);	
			lblsysCostBold.SetActive(false);	
		}
		else
		{
			sprCostBox.SetActive(true);	
			sprCostIcon.SetActive(true);	
			btnGoto.SetActive(true);	
			lblsysCost.SetActive(true);	
			lblsysCostBold.SetActive(true);	
		}
		
		
		if(isNote == false)
		{
			lblsysText.SetActive(false);	
			sprTextBox.SetActive(false);
		}
		else
		{
			lblsysText.SetActive(true);	
			sprTextBox.SetActive(true);
			
			lblsysText.GetComponent<UISysFontLabel>().Text = StringText.Init(StringId.Str_BuyBonus);
			lblsysText.GetComponent<UISysFontLabel>().MakePixelPerfect();
		}
	}
	

	
	/// <summary>
	/// "N" in a bonus type means that slot is empty. The plus sprites are set first, so they still
	/// change when the target is missing. If no starShop entry has a matching no, the method
	/// returns without making icons or setting the price.
	/// </summary>
	public void SetPopData(NetData.StarShopEventData se_d)
	{
		//Bonus 갯수체크
		if(se_d.bonusType1 == "N" && se_d.bonusType2 == "N")
		{
			bonusEA = 0;
			
			sprPlusLeft.SetActive(false);
			sprPlusCenter.SetActive(false);
			sprPlusRight.SetActive(false);
		}
		else if(se_d.bonusType1 != "N" && se_d.bonusType2 != "N")
		{
			bonusEA = 2;
			
			sprPlusLeft.SetActive(true);
			sprPlusCenter.SetActive(false);
			sprPlusRight.SetActive(true);
		}
		else
		{
			bonusEA = 1;
			
			sprPlusLeft.SetActive(false);
			sprPlusCenter.SetActive(true);
			sprPlusRight.SetActive(false);
		}
		
		
		//타겟ID로 원본 xml과 대조
		bool isFindItem = false;
		int itemIndex = 0;
		// The loop stops at the first entry whose no matches targetID, so a duplicate no uses the
		// earlier entry.
		for(int e=0; e<Xmls.Instance.starShop.Length; e++)
		{
			if(se_d.targetID == Xmls.Instance.starShop[e].no)
			{
				SetMainIcon(e);
				itemIndex = e;
				isFindItem = true;
				break;
			}
		}
		
		if(isFindItem == false)
			return;
		
		
		// Icons sit 130 units apart around the centre. With one bonus, the main icon is at -65 and
		// the bonus at 65. With two, they are at -130, 0 and 130.
		if(bonusEA == 1)
		{
			// Only one type is not "N" here, so the single bonus comes from whichever slot holds
			// it.
			if(se_d.bonusType1 != "N")
				SetIcon(65.0f, se_d.bonusType1, se_d.bonusVal1);
			else
				SetIcon(65.0f, se_d.bonusType2, se_d.bonusVal2);
		}
		if(bonusEA == 2)
		{
			SetIcon(0.0f, se_d.bonusType1, se_d.bonusVal1);
			SetIcon(130.0f, se_d.bonusType2, se_d.bonusVal2);
		}
		
		
		//가격세팅
		if(AppGlobals.MARKET == "TS")
		{
			// The TS market shows priceTS formatted by ReturnCommaNum followed by the Str_Won
			// text; every other market shows "$ " and the raw price value.
			lblsysCost.GetComponent<UISysFontLabel>().Text = Utility.ReturnCommaNum((int)Xmls.Instance.starShop[itemIndex].priceTS, false) + " " + StringText.Init(StringId.Str_Won);
		}
		else
		{
			lblsysCost.GetComponent<UISysFontLabel>().Text = "$ " + Xmls.Instance.starShop[itemIndex].price;	
		}
		
		lblsysCost.GetComponent<UISysFontLabel>().MakePixelPerfect();
		
		// The bold label copies the finished text, so both cost labels always show the same
		// string.
		lblsysCostBold.GetComponent<UISysFontLabel>().Text = lblsysCost.GetComponent<UISysFontLabel>().Text;
		lblsysCostBold.GetComponent<UISysFontLabel>().MakePixelPerfect();
	}
	

	/// <summary>
	/// Creates the main item icon under panelPosition for the starShop row at xml_idx. Its x offset
	/// depends on bonusEA, so bonusEA must already be set.
	/// </summary>
	private void SetMainIcon( int xml_idx )
	{
		GameObject items = Instantiate( Utility.GetTownPrefab("PackagePop/PackageMainItemIcon") ) as GameObject;
		items.transform.parent = panelPosition.transform;
		
		Vector3 localPos = items.transform.localPosition;
		if(bonusEA <= 0)
			localPos.x = 0.0f;
		else if(bonusEA == 1)
			localPos.x = -65.0f;
		else
			localPos.x = -130.0f;
		localPos.y = 0.0f;
		localPos.z = 0.0f;
		items.transform.localPosition = localPos;
		items.transform.localScale = Vector3.one;
		
		GameObject itemTitle = Utility.FindGameObject(items, "LblSysName");
		sb.Remove( 0, sb.Length );
		// The name is shown in angle brackets, such as "<Name>".
		sb.AppendFormat("<{0}>", Xmls.Instance.starShop[xml_idx].name);
		itemTitle.GetComponent<UISysFontLabel>().Text = sb.ToString();
		itemTitle.GetComponent<UISysFontLabel>().MakePixelPerfect();
		
		GameObject msg = Utility.FindGameObject(items, "LblSysItem");
		sb.Remove( 0, sb.Length );
		// Shows the base and bonus quantities added together; for example, itemQuantity 100 and
		// itemQuantityBonus 20 give GetMoneyFormatString(120) followed by the Str_Star text.
		sb.AppendFormat("{0} {1}", Utility.GetMoneyFormatString(Xmls.Instance.starShop[xml_idx].itemQuantity + Xmls.Instance.starShop[xml_idx].itemQuantityBonus), StringText.Init(StringId.Str_Star));
		msg.GetComponent<UISysFontLabel>().Text = sb.ToString();
		msg.GetComponent<UISysFontLabel>().MakePixelPerfect();
		
		GameObject iconSpr = Utility.FindGameObject(items, "SprItemIcon");
		iconSpr.GetComponent<UISprite>().spriteName = Xmls.Instance.starShop[xml_idx].sprite;
		iconSpr.GetComponent<UISprite>().MakePixelPerfect();
		
		GameObject sprVal = Utility.FindGameObject(items, "LblValNum");
		sprVal.SetActive(false);
	}
	
	/// <summary>
	/// Creates a bonus icon at pos_x under panelPosition. "G", "S" and "T" choose the sprite and
	/// label text. Any other type keeps the prefab's sprite and leaves the item label empty.
	/// </summary>
	private void SetIcon( float pos_x, string item_type, int item_val )
	{
		GameObject items = Instantiate( Utility.GetTownPrefab("PackagePop/PackageItemIcon") ) as GameObject;
		items.transform.parent = panelPosition.transform;
		
		Vector3 localPos = items.transform.localPosition;
		localPos.x = pos_x;
		localPos.y = 0.0f;
		localPos.z = 0.0f;
		items.transform.localPosition = localPos;
		items.transform.localScale = Vector3.one;
		
		
		GameObject iconSpr = Utility.FindGameObject(items, "SprItemIcon");
		if(item_type == "G")
		{
			iconSpr.GetComponent<UISprite>().spriteName = "ui_starshop_icon_gold01";
		}
		else if(item_type == "S")
		{
			iconSpr.GetComponent<UISprite>().spriteName = "ui_starshop_icon_star01";
		}
		else if(item_type == "T")
		{
			iconSpr.GetComponent<UISprite>().spriteName = "ui_starshop_icon_ticket";
		}
		
		iconSpr.GetComponent<UISprite>().MakePixelPerfect();
		
		
		GameObject msg = Utility.FindGameObject(items, "LblSysItem");
		sb.Remove( 0, sb.Length );
		if(item_type == "G")
		{
			sb.AppendFormat("{0} {1}", Utility.GetMoneyFormatString(item_val), StringText.Init(StringId.Str_Gold));
		}
		else if(item_type == "S")
		{
			sb.AppendFormat("{0} {1}", Utility.GetMoneyFormatString(item_val), StringText.Init(StringId.Str_Star));
		}
		else if(item_type == "T")
		{
			// The placeholders are swapped, so the ticket text comes first: a value of 3 gives the
			// Str_Ticket text, then " x", the formatted 3 and a trailing space.
			sb.AppendFormat("{1} x{0} ", Utility.GetMoneyFormatString(item_val), StringText.Init(StringId.Str_Ticket));
		}
		
		msg.GetComponent<UISysFontLabel>().Text = sb.ToString();
		msg.GetComponent<UISysFontLabel>().MakePixelPerfect();
		
		
		// Only tickets keep LblValNum visible; for a value of 3 it reads "/3".
		if(item_type != "T")
		{
			GameObject sprVal = Utility.FindGameObject(items, "LblValNum");
			sprVal.SetActive(false);
		}
		else
		{
			GameObject sprVal = Utility.FindGameObject(items, "LblValNum");
			if(sprVal.active == false)
				sprVal.SetActive(true);
			sb.Remove( 0, sb.Length );
			sb.AppendFormat("/{0}", item_val);
			sprVal.GetComponent<UILabel>().text = sb.ToString();
		}		
	}
	
	private void CloseButtonClicked()
	{
		GameObject shopPop = GameObject.Find("ShopMenu");
		
		GameObject mapUI = GameObject.Find("Map Main UI");
		
		// Map touch and the start-block flag are restored only when no shop screen is open and the
		// map UI exists.
		if(shopPop == null)
		{
			if(mapUI != null)
			{
				MapManager.isMapTouchActive = true;
				
				AppGlobals.isStartBlockPackageEventPop = true;
			}
		}
		
		
		//사운드
		if(mapUI != null)
			mapUI.GetComponent<MapUIManager>().PlaySound( MapSound.EFT_023_BRD_MOVE );
		
		
		Destroy(gameObject);
	}
	
	/// <summary>
	/// Opens the star shop only when the map UI exists. The popup is destroyed either way.
	/// </summary>
	private void GotoButtonClicked()
	{
		GameObject mapUI = GameObject.Find("Map Main UI");
		if(mapUI != null)
		{
			MapUIManager mapUIManager = mapUI.GetComponent<MapUIManager>();
			mapUIManager.OpenStarShop();
			
			//이걸 안하면 팝업 뜨고나서 상점 닫자마자 바로 떠버림.
			AppGlobals.isStartBlockPackageEventPop = true;
			
			mapUIManager.GetComponent<MapUIManager>().PlaySound( MapSound.EFT_016_BUTTON );
		}

		Destroy(gameObject);
	}
}
