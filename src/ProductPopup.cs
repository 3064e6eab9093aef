using UnityEngine;
using System.Text;
using System.Collections;

public class ProductPopup : MonoBehaviour
{
    private enum ItemCardMode
    {
        Open = 0,		// 팝업을 연 경우
		Lock,			// 잠긴 상태인 경우
		Reward,			// 리워드 받을 수 있는 상태
		LockAndReward,	// 잠겨있지만 리워드 대상
	}
	private enum ItemCardSide
	{
		Front = 0,
		Back,
	}
	
	private GameObject panelMenu;
	private GameObject lblMenuGold;
	private GameObject lblMenuStar;
	
	private GameObject panelContent;
	private GameObject panelScroll;
	private GameObject rootScrollGrid;

	private BdProductType curProductType;
	private MapManager mapMgr;
	private MapUIManager mapUIMgr;
	private int multyMakeEA;
	
	// garbage 처리를 위한 String buffer
	private StringBuilder sb = new StringBuilder();

	// 카테고리 내의 생산 아이템 리스트
	private ArrayList itemCardList = new ArrayList();
	
	// 성능상 변경있을때만 필드 갱신하기 위한 용도
	private int oldGold = -1;
	private int oldStar = -1;


	void OnDestroy()
	{
		panelMenu = null;
		lblMenuGold = null;
		lblMenuStar = null;
		panelContent = null;
		panelScroll = null;
		rootScrollGrid = null;
		mapMgr = null;
		mapUIMgr = null;
		
		// 아이템 리스트 정리
		if (itemCardList != null) itemCardList.Clear();
		itemCardList = null;
		
		// garbage 처리를 위한 String buffer 정리
		if (sb != null) sb.Remove(0, sb.Length);
		sb = null;

		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}
	void Awake()
	{
		mapMgr = GameObject.Find("Map Manager").GetComponent<MapManager>();
		mapUIMgr = GameObject.Find("Map Main UI").GetComponent<MapUIManager>();
		
		panelMenu = Utility.FindGameObject(this.gameObject, "MenuPanel");
		lblMenuGold = Utility.FindGameObject(panelMenu, "LblGold");
		lblMenuStar = Utility.FindGameObject(panelMenu, "LblStar");
		
		panelContent = Utility.FindGameObject(this.gameObject, "ContentPanel");
		panelScroll = Utility.FindGameObject(panelContent, "ScrollPanel");
		rootScrollGrid = Utility.FindGameObject(panelScroll, "UIGrid");

		// 닫기 버튼
		{
			GameObject go = Utility.FindGameObject(panelMenu, "BtnClose");
			UIButtonMessage btnMsg = go.GetComponent<UIButtonMessage>();
			btnMsg.target = this.gameObject;
			btnMsg.functionName = "BaseCloseClicked";
		}

		
		lblMenuGold.GetComponent<UILabel>().text = Utility.GetMoneyFormatString(UserData.Instance.getUserGold());
		lblMenuStar.GetComponent<UILabel>().text = Utility.GetMoneyFormatString(UserData.Instance.getUserStar());

		GameObject goBtnUpg = Utility.FindGameObject(panelMenu, "BtnUpgrade");
		GameObject goLblBdName = Utility.FindGameObject(panelMenu, "LblBdName");
		GameObject goLblUpgGold = Utility.FindGameObject(panelMenu, "LblUpgGold");
		// In multi-make selection no single building is the subject, so the name and upgrade
		// controls are hidden instead of reading the selected building.
		if (mapUIMgr.multyMakeMode != CodeDefine.MULTYMAKE_MAKESELECT)
		{
			// upgradeMaxTimes counts upgrades from level 1, so the upgrade controls show only
			// while the level is at most upgradeMaxTimes; at the top level they are hidden.
			if (mapMgr.selectedBdInfo.bdLevel < mapMgr.selectedBdInfo.refBd.upgradeMaxTimes + 1)
			{
				UIButtonMessage btnMsg = goBtnUpg.GetComponent<UIButtonMessage>();
				btnMsg.target = this.gameObject;
				btnMsg.functionName = "BdUpgradeClicked";
				
				sb.Remove(0, sb.Length);
				goLblBdName.GetComponent<UISysFontLabel>().Text = sb.AppendFormat("LV.{0} {1}", mapMgr.selectedBdInfo.bdLevel, Xmls.Instance.buildings[Xmls.Instance.GetBdArrayIndex(mapMgr.selectedBdInfo.refBd.bdNameEng)].bdName).ToString();
				goLblBdName.GetComponent<UISysFontLabel>().MakePixelPerfect();
						
				goLblUpgGold.GetComponent<UILabel>().text = Utility.GetMoneyFormatString(mapMgr.selectedBdInfo.GetUpgradeGold());
			} else
			{
				// 건물 업그레이드 인터페이스를 가림
				goBtnUpg.SetActive(false);
				
				GameObject goSprBox = Utility.FindGameObject(panelMenu, "SprUpgCostBox");
				goSprBox.SetActive(false);
				
				GameObject goSprGold = Utility.FindGameObject(panelMenu, "SprUpgGoldIcon");
				goSprGold.SetActive(false);
				
				goLblUpgGold.SetActive(false);
			}
		} else // 다중 생산 모드인 경우
		{
			goBtnUpg.SetActive(false);
			
			GameObject goSprBox = Utility.FindGameObject(panelMenu, "SlicedBdNameBox");
			goSprBox.SetActive(false);
			goLblBdName.SetActive(false);
			
			GameObject goSprBox2 = Utility.FindGameObject(panelMenu, "SprUpgCostBox");
			goSprBox2.SetActive(false);
			
			GameObject goSprGold = Utility.FindGameObject(panelMenu, "SprUpgGoldIcon");
			goSprGold.SetActive(false);
			
			goLblUpgGold.SetActive(false);
		} // if (mapUIMgr.multyMakeMode == Utility.MULTYMAKE_MAKESELECT)
	}

	// Use this for initialization
	void Start()
	{
	}
	
	// Update is called once per frame
	void Update()
	{
		UpdateUI();

		// Escape is handled only while no network request or load is pending, so the popup cannot
		// close mid-request.
		if (NetworkManager.CheckNet() == false && NetLoad.isNetLoad == false)	
        {
            if (Input.GetKeyDown(KeyCode.Escape)) {
				// Escape dismisses the topmost layer first: an alert, then a select popup, and
				// only then this popup. It does nothing while the reward screen is open.
				GameObject popupAlert = GameObject.Find("PopupAlert(Clone)");
				if (popupAlert != null)
				{
					GameObject btnCancel = Utility.FindGameObject(popupAlert, "BtnOk");
					PopupAlertBtnClicked(btnCancel);
				} else // if (popupAlert == null)
				{
					GameObject popupSelect = GameObject.Find("PopupSelect(Clone)");
					if (popupSelect != null)
					{
						GameObject btnCancel = Utility.FindGameObject(popupSelect, "BtnCancel");
						PopupSelectBtnClicked(btnCancel);
					} else // if (popupSelect == null)
					{
						GameObject mainReward = GameObject.Find("MainReward");
						if (mainReward != null) return;
						
						BaseCloseClicked();
					} // if (popupSelect == null)
				} // if (popupAlert == null)
			}// if (Input.GetKeyDown(KeyCode.Escape)) {				
        }// if (NetworkManager.CheckNet() == false && NetLoad.isNetLoad == false)			
	}

	
	// 광역 선언된 User 상태 정보를 표시하는 데이터 및 인터페이스를 최신화 한다.
	// 영역에 따라 그룹핑 되어 있으며 변경 없는 정보는 화면 업데이트 팬딩 처리를 최소화 하기 위해 pass 처리 한다. (oldField 기능5)
	void UpdateUI()
	{
		// Labels are rewritten only when the value changes; the -1 start value makes the first
		// frame always write them.
		if (UserData.Instance.changedUserGold != oldGold)	
		{
			lblMenuGold.GetComponent<UILabel>().text = Utility.GetMoneyFormatString(UserData.Instance.changedUserGold);
			oldGold = UserData.Instance.changedUserGold;
		} // if (UserData.Instance.changedUserGold != oldGold)
		
		if (UserData.Instance.changedUserStar != oldStar)	
		{
			lblMenuStar.GetComponent<UILabel>().text = Utility.GetMoneyFormatString(UserData.Instance.changedUserStar);
			oldStar = UserData.Instance.changedUserStar;
		} // if (UserData.Instance.changedUserStar != oldStar)
	}
	
	// 선택 카테고리 생산템 리스트 객체 생성 
	public void InitProductItemList(BdProductType productType)
	{
		// 선택한 카테고리 타입 기억
		curProductType = productType;

		// 숫자 초기화
		XmlData.XmlProduct[] products = Xmls.Instance.crops;
		// Any other type falls back to the crop table set just above.
		if (productType == BdProductType.Crop)
		{
			products = Xmls.Instance.crops;
		} else if (productType == BdProductType.Wood)
		{
			products = Xmls.Instance.woods;
		} else if (productType == BdProductType.Stock)
		{
			products = Xmls.Instance.stocks;
		} else if (productType == BdProductType.Stone)
		{
			products = Xmls.Instance.stones;
		}

		//--------------------------------------------------------------
		// 아이템 카드 객체 생성
		if (mapUIMgr.multyMakeMode != CodeDefine.MULTYMAKE_MAKESELECT)
		{
			for (int i =0; i < products.Length; i++)
			{
				// 아이템 카드 객체 생성
				GameObject go = Instantiate(Utility.GetTownPrefab("Product/ProductPopupTableItem"), Vector3.zero, Quaternion.identity) as GameObject;
				Transform bdCard = go.transform;
				// Cards are parented under the grid so the grid lays them out; the local reset
				// undoes any offset or scale picked up on reparenting.
				bdCard.parent = rootScrollGrid.transform;
				bdCard.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
				bdCard.localScale = new Vector3(1.0f, 1.0f, 1.0f);

				// drag&drop을 작은 아이콘 카드에 인가되도록 하기 위해 부모 객체인 UIGrid의 drag clip에 포함되는 UIPanel을 제거한 후
				// scroll bar를 제거했다. 추후 drag&drop 기능 최적화를 위해 scrollbar도 집어 넣을 수 있지만 우선은 제거한 상태로 작업한다.
				if (bdCard.GetComponent<UIPanel>() != null) Destroy(bdCard.GetComponent<UIPanel>());
				
				// 아이템 카드 버튼
				{
					UIButtonMessage btnMsg = bdCard.GetComponent<UIButtonMessage>();
					btnMsg.target = this.gameObject;
					btnMsg.functionName = "ScrollCardClicked";

					//--------------------------------
					GameObject goInfo = Utility.FindGameObject(bdCard.gameObject, "BtnInfo");
					btnMsg = goInfo.GetComponent<UIButtonMessage>();
					btnMsg.target = this.gameObject;
					btnMsg.functionName = "ScrollCardInfoClicked";
				}

				// 아이템 카드 정보 설정
				SetItemInfo(bdCard, products[i], curProductType, i, 0);

				// 아이템 카드 기본 뷰
				SetItemCardSide(bdCard, ItemCardSide.Front);

				// 아이템 카드 기본 표현 모드 결정
				if (mapMgr.selectedBdInfo.bdLevel >= products[i].refBdLevel)
				{
					SetItemCardMode(bdCard, ItemCardMode.Open);
				} else // if (mapMgr.selectedBdInfo.bdLevel >= products[i].refBdLevel)
				{
					SetItemCardMode(bdCard, ItemCardMode.Lock);
				}// if (mapMgr.selectedBdInfo.bdLevel >= products[i].refBdLevel)
				
				// 생성한 아이템카드 객체의 이름은 index로 지정
				bdCard.name = "" + i;

				// 리스팅
				itemCardList.Add(bdCard);
			} // for
		} else
		// 다중 생산 팝업에서 스크롤 카드 구성하는 코드
		{
			for (int i =0; i < products.Length; i++)
			{
				// 다중 미션 카드 객체 생성
				GameObject go = Instantiate(Utility.GetTownPrefab("Product/ProductPopupTableItem"), Vector3.zero, Quaternion.identity) as GameObject;
				Transform bdCard = go.transform;
				bdCard.parent = rootScrollGrid.transform;
				bdCard.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
				bdCard.localScale = new Vector3(1.0f, 1.0f, 1.0f);

				// drag&drop을 작은 아이콘 카드에 인가되도록 하기 위해 부모 객체인 UIGrid의 drag clip에 포함되는 UIPanel을 제거한 후
				// scroll bar를 제거했다. 추후 drag&drop 기능 최적화를 위해 scrollbar도 집어 넣을 수 있지만 우선은 제거한 상태로 작업한다.
				if (bdCard.GetComponent<UIPanel>() != null) Destroy(bdCard.GetComponent<UIPanel>());
				
				// 다중 미션 카드 버튼 기능 부여
				{
					UIButtonMessage btnMsg = bdCard.GetComponent<UIButtonMessage>();
					btnMsg.target = this.gameObject;
					btnMsg.functionName = "ScrollCardClicked";

					//--------------------------------
					GameObject goInfo = Utility.FindGameObject(bdCard.gameObject, "BtnInfo");
					btnMsg = goInfo.GetComponent<UIButtonMessage>();
					btnMsg.target = this.gameObject;
					btnMsg.functionName = "ScrollCardInfoClicked";
				}

				// In multi-make mode a card opens only if at least one registered building meets
				// the product's required level, and the count is shown as "/N".
				int itemCount = BuildingManager.Instance.CountMultyMakeProductEA(products[i].refBdLevel);
				
				// 다중 미션 카드 정보 설정
				SetItemInfo(bdCard, products[i], curProductType, i, itemCount);

				// 다중 미션 카드 기본 뷰
				SetItemCardSide(bdCard, ItemCardSide.Front);

				// 다중 미션 카드 기본 표현 모드 결정
				if (itemCount > 0)
				{
					SetItemCardMode(bdCard, ItemCardMode.Open);
				} else
				{
					SetItemCardMode(bdCard, ItemCardMode.Lock);
				}
				
				// 생성한 다중 미션카드 객체의 이름은 index로 지정
				bdCard.name = "" + i;

				// 리스팅
				itemCardList.Add(bdCard);
			} // for
		}// if (mapUIMgr.multyMakeMode == Utility.MULTYMAKE_MAKESELECT)
	}

	// 아이템 카드 표현 모드 설정
	void SetItemCardMode(Transform bdCard, ItemCardMode mode)
	{
		switch (mode)
		{
			case ItemCardMode.Open:
			{
				NGUITools.SetActive(Utility.FindGameObject(bdCard.gameObject, "SprLocked"), false); // 잠김정보 끔
				NGUITools.SetActive(Utility.FindGameObject(bdCard.gameObject, "BtnInfo"), true); // 체크 벼튼 표시
				
				// 배경 알파 효과 설정
				GameObject goBg = Utility.FindGameObject(bdCard.gameObject, "SprBg");
				UISprite sprite = goBg.GetComponent<UISprite>();
				sprite.spriteName = "ui_shop_build_base_on";

				GameObject goFrontRoot = Utility.FindGameObject(bdCard.gameObject, "FrontRoot");
				sprite = Utility.FindGameObject(goFrontRoot, "SprFrontBase").GetComponent<UISprite>();
				sprite.spriteName = "ui_shop_build_infobase00";
			}
			break;
			
			case ItemCardMode.Lock:
			{
				NGUITools.SetActive(Utility.FindGameObject(bdCard.gameObject, "SprLocked"), true); // 잠김정보 표시
				NGUITools.SetActive(Utility.FindGameObject(bdCard.gameObject, "BtnInfo"), false); // 체크 벼튼 끔

				// 배경 알파 효과 설정
				GameObject goBg = Utility.FindGameObject(bdCard.gameObject, "SprBg");
				UISprite sprite = goBg.GetComponent<UISprite>();
				sprite.spriteName = "ui_shop_build_base_off";

				GameObject goFrontRoot = Utility.FindGameObject(bdCard.gameObject, "FrontRoot");
				sprite = Utility.FindGameObject(goFrontRoot, "SprFrontBase").GetComponent<UISprite>();
				sprite.spriteName = "ui_shop_build_infobase03";
			}
			break;
			
			case ItemCardMode.Reward:
			{
			}
			break;
			
			case ItemCardMode.LockAndReward:
			{
			}
			break;
		}
	}
	void SetItemCardSide(Transform bdCard, ItemCardSide side)
	{
		switch (side)
		{
			case ItemCardSide.Front:
			{
				NGUITools.SetActive(Utility.FindGameObject(bdCard.gameObject, "BackRoot"), false);
				NGUITools.SetActive(Utility.FindGameObject(bdCard.gameObject, "FrontRoot"), true);
			}
			break;
			
			case ItemCardSide.Back:
			{
				NGUITools.SetActive(Utility.FindGameObject(bdCard.gameObject, "BackRoot"), true);
				NGUITools.SetActive(Utility.FindGameObject(bdCard.gameObject, "FrontRoot"), false);
			}
			break;
		}
	}

	// 미션 아이템 정보 설정
	void SetItemInfo(Transform bdCard, XmlData.XmlProduct product, BdProductType type, int productIndex, int multyBdCount)
	{
		// 1. 미션 이름
		{
			GameObject go = Utility.FindGameObject(bdCard.gameObject, "LblName");
			go.GetComponent<UISysFontLabel>().Text = product.name;
			go.GetComponent<UISysFontLabel>().MakePixelPerfect();
		}
		
		// 2. 미션 스킬 레벨
		{
			GameObject go = Utility.FindGameObject(bdCard.gameObject, "SkillLevel");
			// Skill stars are lit from SprStar0 upward, one per skill level; the card must have a
			// star object for every level the user can reach.
			for (int i = 0; i < UserData.Instance.UserGetSkillLevel(type, productIndex); i++)
			{
				UISprite spr;
				spr = Utility.FindGameObject(go, "SprStar" + i).GetComponent<UISprite>();
				spr.spriteName = "ui_buildinfo_make_skilllevel_icon_on";
			} // for
		}
		
		// 3. 생산 상품 이미지
		{
			GameObject go = Utility.FindGameObject(bdCard.gameObject, "SprProduct");
			UISprite spr = go.GetComponent<UISprite>();
			spr.spriteName = product.spriteName;
			spr.MakePixelPerfect();
		}

		// 4. 스킬 레벨 바
		{
			GameObject goSkillGauge = Utility.FindGameObject(bdCard.gameObject, "SkillGauge");

			// 생산품의 레벨에 따라 스킬레벨 폴이 다르므로 레블별 폴을 검색해두고 툴팁도 표시한다.
			// 미리 계산한 폴값을 있는 것을 사용하여 계산 최소화
			int userSkillLevel = UserData.Instance.UserGetSkillLevel(type, productIndex) - 1;
			// The stored skill level minus one indexes needExp, floored at 0 so levels 0 and 1
			// both read needExp[0]; for example, stored level 4 reads needExp[3].
			if (userSkillLevel < 0) userSkillLevel = 0;
			
			UISlider slider = Utility.FindGameObject(goSkillGauge, "SkillBar").GetComponent<UISlider>();
			// The cast to float keeps the fill from collapsing to 0 under integer division; with
			// 30 exp and a need of 120 the slider sits at 0.25.
			slider.sliderValue	
				= UserData.Instance.UserGetSkillLevelExp(type, productIndex)
				/ (float)Xmls.Instance.productSkillLevelInfo[productIndex].needExp[userSkillLevel];
				
			Utility.FindGameObject(goSkillGauge, "LblValue").GetComponent<UISysFontLabel>().Text = 
				"(" + UserData.Instance.UserGetSkillLevelExp(type, productIndex) 
				+ "/" + Xmls.Instance.productSkillLevelInfo[productIndex].needExp[userSkillLevel] + ")";
				
			Utility.FindGameObject(goSkillGauge, "LblValue").GetComponent<UISysFontLabel>().MakePixelPerfect();
		}
		
		// 5. 생산 상품 코인 비용
		int itemBuyPriceLetterCount;
		{
			GameObject go = Utility.FindGameObject(bdCard.gameObject, "LblCoin");
			UILabel label = go.GetComponent<UILabel>();
			label.text = "" + product.buyPriceGold;
			
			// 5-2. 생산 상품 코인 비용 글자 수만큼 아이템 EA 포지션을 우측으로 이동시키기 위해 기억한다.
			itemBuyPriceLetterCount = label.text.Length;
		}
		
		
		// 6. 생산 시간
		{
			GameObject go = Utility.FindGameObject(bdCard.gameObject, "LblTime");
			UILabel label = go.GetComponent<UILabel>();
			
			// 건물 레벨에 따른 생산 시간 절감
			float productTime = product.productTime;
			if (mapUIMgr.multyMakeMode != CodeDefine.MULTYMAKE_MAKESELECT)
                if (mapMgr.selectedBdInfo.bdLevel > 1) productTime 
				        -= productTime * (mapMgr.selectedBdInfo.refBd.upgradeEffectReduceWorkTime[mapMgr.selectedBdInfo.bdLevel-2] / 100f);
            
            // Whole hours, then the remaining minutes and seconds; 3725 seconds shows as "1H 2M
            // 5S". Fractions of a second left by the reduction are dropped by the int cast.
            int hour = (int)(productTime / (60 * 60));
            int minute = (int)((productTime % (60 * 60)) / 60);
            int second = (int)((productTime % (60 * 60)) % 60);
            label.text =  hour + "H " + minute + "M " + second + "S";
		}
		

		// 7. 생산 가능 수량
		if (mapUIMgr.multyMakeMode != CodeDefine.MULTYMAKE_MAKESELECT)
		{
			GameObject go = Utility.FindGameObject(bdCard.gameObject, "LblEA");
			go.SetActive(false);
		} else
		{
			GameObject go = Utility.FindGameObject(bdCard.gameObject, "LblEA");
			UILabel label = go.GetComponent<UILabel>();
			label.text = "/" + multyBdCount;

			Transform tr = label.gameObject.transform;
			
			// 5-2. 생산 상품 코인 비용 글자 수만큼 아이템 EA 포지션을 우측으로 이동시킨다.
			tr.localPosition += new Vector3((itemBuyPriceLetterCount - 1) * 14.0f, 0.0f, 0.0f);
		}
		
		
		// 8. 생산 아이템 설명
		{
			GameObject go = Utility.FindGameObject(bdCard.gameObject, "LblExplain");
			go.GetComponent<UISysFontLabel>().Text = product.explainText;
			go.GetComponent<UISysFontLabel>().MakePixelPerfect();
		}

		
		// 9. 농작물 생산 가능 건물명 및 레벨
		{
			GameObject go = Utility.FindGameObject(bdCard.gameObject, "LblLimit");
			// "none" marks a product with no required building; it is shown as "NONE" instead of
			// being looked up.
			if (product.refBdNameEng != "none")
			{
				go.GetComponent<UISysFontLabel>().Text = ""
					+ Xmls.Instance.buildings[Xmls.Instance.GetBdArrayIndex(product.refBdNameEng)].bdName
					+ " Lv." + product.refBdLevel;
				go.GetComponent<UISysFontLabel>().MakePixelPerfect();
			} else
			{
				go.GetComponent<UISysFontLabel>().Text = "NONE";
				go.GetComponent<UISysFontLabel>().MakePixelPerfect();
			}
		}
		
		
		// 10. 보너스 골드
		{
			GameObject go = Utility.FindGameObject(bdCard.gameObject, "LblBonusGold");
			
			// 생산 스킬 레벨 보너스 골드 값 획득
			float addGold = 0;
			if (type == BdProductType.Crop)
			{
				// A skill level of 0 has no bonus entry, so level n reads addGold[n - 1].
				if (UserData.Instance.crops[productIndex].level > 0)	// 레벨이 0이면 스킬레벨 보너스 골드가 없는 상태임
					addGold = Xmls.Instance.productSkillLevelInfo[productIndex].addGold[UserData.Instance.crops[productIndex].level - 1];
			} else if (type == BdProductType.Wood)
			{
				if (UserData.Instance.woods[productIndex].level > 0)	// 레벨이 0이면 스킬레벨 보너스 골드가 없는 상태임 
					addGold = Xmls.Instance.productSkillLevelInfo[productIndex].addGold[UserData.Instance.woods[productIndex].level - 1];
			} else if (type == BdProductType.Stock)
			{
				if (UserData.Instance.stocks[productIndex].level > 0)	// 레벨이 0이면 스킬레벨 보너스 골드가 없는 상태임 
					addGold = Xmls.Instance.productSkillLevelInfo[productIndex].addGold[UserData.Instance.stocks[productIndex].level - 1];
			} else
			{
				if (UserData.Instance.stones[productIndex].level > 0)	// 레벨이 0이면 스킬레벨 보너스 골드가 없는 상태임 
					addGold = Xmls.Instance.productSkillLevelInfo[productIndex].addGold[UserData.Instance.stones[productIndex].level - 1];
			}
			
			// 귀족작위 레벨에 따른 생산품 판매 증가 골드 값 획득
			int OptionSellIncreaseGold = 0;
			if (mapUIMgr.multyMakeMode != CodeDefine.MULTYMAKE_MAKESELECT)
                if (mapMgr.selectedBdInfo.bdLevel > 1) OptionSellIncreaseGold 
				       = mapMgr.selectedBdInfo.refBd.upgradeEffectIncreaseGold[mapMgr.selectedBdInfo.bdLevel-2];
			
			// The shown bonus is the skill bonus plus the building upgrade bonus, printed after
			// the base sell price, for example "+50(+7) G".
			go.GetComponent<UISysFontLabel>().Text = "+" + product.sellPriceGold + "(+" + (addGold + OptionSellIncreaseGold) + ") G";
			go.GetComponent<UISysFontLabel>().MakePixelPerfect();
		}
		
		// 11. 보너스 경험치
		{
			GameObject go = Utility.FindGameObject(bdCard.gameObject, "LblBonusExp");
			go.GetComponent<UISysFontLabel>().Text = "+" + product.productExp + " EXP";
			go.GetComponent<UISysFontLabel>().MakePixelPerfect();
		}
	}
	
	// Menu 관련 입력 처리 시작 --------------------
	void BaseCloseClicked()
	{
		// Closing either returns to the building info or leaves multi-make selection, depending on
		// which mode opened the popup.
		if (mapUIMgr.multyMakeMode != CodeDefine.MULTYMAKE_MAKESELECT)
		{
			mapUIMgr.BdInfoCloseClicked();
		} else // if (mapUIMgr.multyMakeMode == Utility.MULTYMAKE_MAKESELECT)
		{
			mapUIMgr.multyMakeMode = CodeDefine.MULTYMAKE_BASE;
			mapUIMgr.LeftMultyMakeModeUpdate();
		}
		
		// 맵 터치 enable 처리
		if (mapMgr.tuto == null && mapMgr.tutoMgr == null)
		{		
			MapManager.isMapTouchActive = true;
		}
		
		// 맵 blur 끄기
		mapMgr.SetMapBlurEffect(false);

		// 4. 버튼사운드
		mapUIMgr.PlaySound(MapSound.EFT_023_BRD_MOVE);
		
		// Destroying the popup runs OnDestroy, which unloads unused assets and forces a GC.
		Destroy(this.gameObject);
	}
	void BdUpgradeClicked()
	{
		// Gold is checked here and again only implicitly on confirm; the charge happens in
		// PopupSelectBtnClicked.
		if (UserData.Instance.getUserGold() < mapMgr.selectedBdInfo.GetUpgradeGold())
		{
			Strings.ShowPopupSelectMsg(this.gameObject, MsgId.MsgNoGold);
		} else
		{
			sb.Remove(0, sb.Length);
			// The message takes pipe-separated arguments: name, current level, next level.
			sb.Append(mapMgr.selectedBdInfo.refBd.bdName).Append("|");
			sb.Append(mapMgr.selectedBdInfo.bdLevel).Append("|");
			sb.Append(mapMgr.selectedBdInfo.bdLevel + 1);
			Strings.ShowPopupSelectMsg(this.gameObject, MsgId.MsgBdUpgradeConfirm, sb);
		} // if (UserData.Instance.getUserGold() < mapMgr.selectedBdInfo.GetUpgradeGold())
	}
	
	void ScrollCardInfoClicked(GameObject sender)
	{
		// The info button sits directly under the card root, so its parent is the card whose side
		// is flipped.
		GameObject goFrontRoot = Utility.FindGameObject(sender.transform.parent.gameObject, "FrontRoot");
		if (goFrontRoot.activeSelf == true)
		{
			SetItemCardSide(sender.transform.parent, ItemCardSide.Back);
		} else
		{
			SetItemCardSide(sender.transform.parent, ItemCardSide.Front);
		}
		
		// 버튼 사운드
		mapUIMgr.PlaySound(MapSound.EFT_016_BUTTON);
	}

	// 팝업 스크롤뷰 카드 아이템 클릭
	void ScrollCardClicked(GameObject sender)
	{
		// 클릭한 카드가 객체 index를 대변하기 대문에 int바 해야 한다.
		int productIndex = int.Parse(sender.name);

		// 위치하는 매뉴에 맞게 클릭시 동작 시킴
		if (mapUIMgr.multyMakeMode != CodeDefine.MULTYMAKE_MAKESELECT)
		{
			//--------------------------------------------------------
			// 1. 클릭한 카드가 속한 건물의 메뉴(카테고리)를 확인해 두었다가 해당 ASP 또는 API 콜시 활용한다. (멀티 팜 적용 전 제작 완료)
			// 1-2. 카레고리에 등록된 생선 가능 아이템별 가능 레벨 -> 현 건물의 레벨을 비교하여 해당 아이템 카드에 동작한다.
			if (curProductType == BdProductType.Crop)
			{
				// 선택된 아이템 생산 가능 여부 체크
				if (mapMgr.selectedBdInfo.bdLevel < Xmls.Instance.crops[productIndex].refBdLevel)
				{
					string[] tempBuf  = {
						System.Convert.ToString(Xmls.Instance.crops[productIndex].refBdLevel)
					};		
					Strings.ShowPopupAlertMsg(this.gameObject, MsgId.MsgProductFarmLackLevel, tempBuf);

					// 버튼 사운드
					mapUIMgr.PlaySound(MapSound.EFT_018_ERROR);
					return;
				} else // if (mapMgr.selectedBdInfo.bdLevel < Xmls.Instance.crops[productIndex].refBdLevel)
				{
					// 생산 비용 지불 여부 체크
					if (Xmls.Instance.crops[productIndex].buyPriceGold > UserData.Instance.getUserGold())
					{
						Strings.ShowPopupSelectMsg(this.gameObject, MsgId.MsgNoGold);

						// 버튼 사운드
						mapUIMgr.PlaySound(MapSound.EFT_018_ERROR);
						return;
					}// if (Xmls.Instance.crops[productIndex].buyPriceGold > UserData.Instance.getUserGold())
				} // if (mapMgr.selectedBdInfo.bdLevel < Xmls.Instance.crops[productIndex].refBdLevel)
			} else if (curProductType == BdProductType.Wood)
			{
				// 선택된 아이템 생산 가능 여부 체크
				if (mapMgr.selectedBdInfo.bdLevel < Xmls.Instance.woods[productIndex].refBdLevel)
				{
					string[] tempBuf  = {
						System.Convert.ToString(Xmls.Instance.woods[productIndex].refBdLevel)
					};		
					Strings.ShowPopupAlertMsg(this.gameObject, MsgId.MsgProductLoggingLackLevel, tempBuf);

					// 버튼 사운드
					mapUIMgr.PlaySound(MapSound.EFT_018_ERROR);
					return;
				} else // if (mapMgr.selectedBdInfo.bdLevel < Xmls.Instance.woods[productIndex].refBdLevel)
				{
					// 생산 비용 지불 여부 체크
					if (Xmls.Instance.woods[productIndex].buyPriceGold > UserData.Instance.getUserGold())
					{
						Strings.ShowPopupSelectMsg(this.gameObject, MsgId.MsgNoGold);

						// 버튼 사운드
						mapUIMgr.PlaySound(MapSound.EFT_018_ERROR);
						return;
					}// if (Xmls.Instance.woods[productIndex].buyPriceGold > UserData.Instance.getUserGold())
				} // if (mapMgr.selectedBdInfo.bdLevel < Xmls.Instance.woods[productIndex].refBdLevel)
			} else if (curProductType == BdProductType.Stock)
			{
				// 선택된 아이템 생산 가능 여부 체크
				if (mapMgr.selectedBdInfo.bdLevel < Xmls.Instance.stocks[productIndex].refBdLevel)
				{
					string[] tempBuf  = {
						System.Convert.ToString(Xmls.Instance.stocks[productIndex].refBdLevel)
					};		
					Strings.ShowPopupAlertMsg(this.gameObject, MsgId.MsgProductStockLackLevel, tempBuf);

					// 버튼 사운드
					mapUIMgr.PlaySound(MapSound.EFT_018_ERROR);
					return;
				} else // if (mapMgr.selectedBdInfo.bdLevel < Xmls.Instance.stocks[productIndex].refBdLevel)
				{
					// 생산 비용 지불 여부 체크
					if (Xmls.Instance.stocks[productIndex].buyPriceGold > UserData.Instance.getUserGold())
					{
						Strings.ShowPopupSelectMsg(this.gameObject, MsgId.MsgNoGold);

						// 버튼 사운드
						mapUIMgr.PlaySound(MapSound.EFT_018_ERROR);
						return;
					}// if (Xmls.Instance.stocks[productIndex].buyPriceGold > UserData.Instance.getUserGold())
				} // if (mapMgr.selectedBdInfo.bdLevel < Xmls.Instance.stocks[productIndex].refBdLevel)
			} else if (curProductType == BdProductType.Stone)
			{
				// 선택된 아이템 생산 가능 여부 체크
				if (mapMgr.selectedBdInfo.bdLevel < Xmls.Instance.stones[productIndex].refBdLevel)
				{
					string[] tempBuf  = {
						System.Convert.ToString(Xmls.Instance.stones[productIndex].refBdLevel)
					};		
					Strings.ShowPopupAlertMsg(this.gameObject, MsgId.MsgProductMineLackLevel, tempBuf);

					// 버튼 사운드
					mapUIMgr.PlaySound(MapSound.EFT_018_ERROR);
					return;
				} else // if (mapMgr.selectedBdInfo.bdLevel < Xmls.Instance.stones[productIndex].refBdLevel)
				{
					// 생산 비용 지불 여부 체크
					if (Xmls.Instance.stones[productIndex].buyPriceGold > UserData.Instance.getUserGold())
					{
						Strings.ShowPopupSelectMsg(this.gameObject, MsgId.MsgNoGold);

						// 버튼 사운드
						mapUIMgr.PlaySound(MapSound.EFT_018_ERROR);
						return;
					}// if (Xmls.Instance.stones[productIndex].buyPriceGold > UserData.Instance.getUserGold())
				} // if (mapMgr.selectedBdInfo.bdLevel < Xmls.Instance.stones[productIndex].refBdLevel)
			}// if (curProductType == BdProductType.Crop)
			
			// 선택된 생산템을 생산비에 준하여 수량을 차감한 후 선택된 건물 객체에 write 해 넣는다.
			XmlData.XmlProduct[] products = Xmls.Instance.crops;
			if (curProductType == BdProductType.Crop)
			{
				products = Xmls.Instance.crops;
			} else if (curProductType == BdProductType.Wood)
			{
				products = Xmls.Instance.woods;
			} else if (curProductType == BdProductType.Stock)
			{
				products = Xmls.Instance.stocks;
			} else if (curProductType == BdProductType.Stone)
			{
				products = Xmls.Instance.stones;
			}
			
			// NetLog용 변수
			int beforeGold = UserData.Instance.getUserGold();
			int changeGold = -products[productIndex].buyPriceGold;
			int afterGold = beforeGold + changeGold;
			
			// Gold is taken before planting, and OpenBdInfo runs after planting so the info panel
			// shows the new product.
			UserData.Instance.UserGoldChange(-products[productIndex].buyPriceGold);
			mapMgr.selectedBdInfo.PlantProductInBd(curProductType, productIndex, true);
			// Clearing faceUrl after planting follows the same order in both single and multi-make
			// paths.
			mapMgr.selectedBdInfo.faceUrl = "";

			// 버튼 사운드
			mapUIMgr.PlaySound(MapSound.EFT_016_BUTTON);

			// 선택된 건물의 생산 아이템 정보를 갱신 해 준다.
			mapUIMgr.OpenBdInfo();
			
			// 스크롤 목록 창을 닫는다.
			BaseCloseClicked();
			
			// NetLog : 생산물 생산 비용 지불
			NetworkManager.CMD028(AppGlobals.HUB_USER_ID, UserData.Instance.getUserLevel(), (int)UserData.Instance.userExp, NetworkManager.ACT_ID_PLANTSET_COST, NetLog.Init(NetLogId.PlantSetCost), 0, "None", 
				NetworkManager.ASSET_GOLD, NetLog.Init(NetLogId.Gold), beforeGold, changeGold, afterGold, "", null, "", true);
			//--------------------------------------------------------
		} else // 다중 농작 모드인 경우 
		{
			// NetLog용 변수
			int beforeGold = 0;
			int changeGold = 0;
			int afterGold = 0;
			
			// 다중 생산 총 비용 및 생산품 요구 건물 레벨
			int productPopuGold = 0;
			int productRefBdLevel = 0;
			
			// 다중 생산 설정 건물 객체에 반영한다.
			if (curProductType == BdProductType.Crop)
			{
				productRefBdLevel = Xmls.Instance.crops[productIndex].refBdLevel;
				// The count is recomputed on click instead of reusing the card's count, so the
				// charge matches the buildings available now.
				multyMakeEA = BuildingManager.Instance.CountMultyMakeProductEA(Xmls.Instance.crops[productIndex].refBdLevel);
				if (multyMakeEA == 0)
				{
					string[] tempBuf  = {
						System.Convert.ToString(Xmls.Instance.crops[productIndex].refBdLevel)
					};		
					Strings.ShowPopupAlertMsg(this.gameObject, MsgId.MsgProductFarmLackLevel, tempBuf);

					// 버튼 사운드
					mapUIMgr.PlaySound(MapSound.EFT_018_ERROR);
					return;
				} else
				{
					// Total cost is unit price times building count; 30 gold over 4 buildings
					// costs 120.
					productPopuGold = Xmls.Instance.crops[productIndex].buyPriceGold * multyMakeEA;
					if (productPopuGold > UserData.Instance.getUserGold())
					{
						Strings.ShowPopupSelectMsg(this.gameObject, MsgId.MsgNoGold);
						
						// 버튼 사운드
						mapUIMgr.PlaySound(MapSound.EFT_018_ERROR);
						return;
					} // if (productPopuGold > UserData.Instance.getUserGold())
				} // if (multyMakeEA == 0)
			} else if (curProductType == BdProductType.Wood)
			{
				productRefBdLevel = Xmls.Instance.woods[productIndex].refBdLevel;
				multyMakeEA = BuildingManager.Instance.CountMultyMakeProductEA(Xmls.Instance.woods[productIndex].refBdLevel);
				if (multyMakeEA == 0)
				{
					string[] tempBuf  = {
						System.Convert.ToString(Xmls.Instance.woods[productIndex].refBdLevel)
					};		
					Strings.ShowPopupAlertMsg(this.gameObject, MsgId.MsgProductLoggingLackLevel, tempBuf);

					// 버튼 사운드
					mapUIMgr.PlaySound(MapSound.EFT_018_ERROR);
					return;
				} else
				{
					productPopuGold = Xmls.Instance.woods[productIndex].buyPriceGold * multyMakeEA;
					if (productPopuGold > UserData.Instance.getUserGold())
					{
						Strings.ShowPopupSelectMsg(this.gameObject, MsgId.MsgNoGold);
						
						// 버튼 사운드
						mapUIMgr.PlaySound(MapSound.EFT_018_ERROR);
						return;
					} // if (productPopuGold > UserData.Instance.getUserGold())
				} // if (multyMakeEA == 0)
			} else if (curProductType == BdProductType.Stock)
			{
				productRefBdLevel = Xmls.Instance.stocks[productIndex].refBdLevel;
				multyMakeEA = BuildingManager.Instance.CountMultyMakeProductEA(Xmls.Instance.stocks[productIndex].refBdLevel);
				if (multyMakeEA == 0)
				{
					string[] tempBuf  = {
						System.Convert.ToString(Xmls.Instance.stocks[productIndex].refBdLevel)
					};		
					Strings.ShowPopupAlertMsg(this.gameObject, MsgId.MsgProductStockLackLevel, tempBuf);

					// 버튼 사운드
					mapUIMgr.PlaySound(MapSound.EFT_018_ERROR);
					return;
				} else
				{
					productPopuGold = Xmls.Instance.stocks[productIndex].buyPriceGold * multyMakeEA;
					if (productPopuGold > UserData.Instance.getUserGold())
					{
						Strings.ShowPopupSelectMsg(this.gameObject, MsgId.MsgNoGold);
						
						// 버튼 사운드
						mapUIMgr.PlaySound(MapSound.EFT_018_ERROR);
						return;
					} // if (productPopuGold > UserData.Instance.getUserGold())
				} // if (multyMakeEA == 0)
			} else if (curProductType == BdProductType.Stone)
			{
				productRefBdLevel = Xmls.Instance.stones[productIndex].refBdLevel;
				multyMakeEA = BuildingManager.Instance.CountMultyMakeProductEA(Xmls.Instance.stones[productIndex].refBdLevel);
				if (multyMakeEA == 0)
				{
					string[] tempBuf  = {
						System.Convert.ToString(Xmls.Instance.stones[productIndex].refBdLevel)
					};		
					Strings.ShowPopupAlertMsg(this.gameObject, MsgId.MsgProductMineLackLevel, tempBuf);

					// 버튼 사운드
					mapUIMgr.PlaySound(MapSound.EFT_018_ERROR);
					return;
				} else
				{
					productPopuGold = Xmls.Instance.stones[productIndex].buyPriceGold * multyMakeEA;
					if (productPopuGold > UserData.Instance.getUserGold())
					{
						Strings.ShowPopupSelectMsg(this.gameObject, MsgId.MsgNoGold);
						
						// 버튼 사운드
						mapUIMgr.PlaySound(MapSound.EFT_018_ERROR);
						return;
					} // if (productPopuGold > UserData.Instance.getUserGold())
				} // if (multyMakeEA == 0)
			} // if (curProductType == BdProductType.Crop)

			// NetLog용 변수
			beforeGold = UserData.Instance.getUserGold();
			changeGold = -productPopuGold;
			afterGold = beforeGold + changeGold;

			UserData.Instance.UserGoldChange(-productPopuGold);
			
			// Every multi-make building is tried; GetPlantableMultyMakeBd returns null for ones
			// that can't take this product and those are skipped.
			for (int index = 0; index < BuildingManager.Instance.multyMakeBds.Count; index++)
			{
				BuildingData itemBdInfo = BuildingManager.Instance.GetPlantableMultyMakeBd(index, productRefBdLevel);
				if (itemBdInfo != null)
				{				
					itemBdInfo.PlantProductInBd(curProductType, productIndex, true);
					itemBdInfo.faceUrl = "";
				}
			} // for
			
			// 버튼 사운드
			mapUIMgr.PlaySound(MapSound.EFT_016_BUTTON);

			// 다중 생산 모드 인 경우 다중 생산 선택 팝업을 닫아서 다중 생산 설정모드를 끝낸다.
			BaseCloseClicked();
			
			// NetLog : 생산물 생산 비용 지불
			NetworkManager.CMD028(AppGlobals.HUB_USER_ID, UserData.Instance.getUserLevel(), (int)UserData.Instance.userExp, NetworkManager.ACT_ID_PLANTSET_COST, NetLog.Init(NetLogId.PlantSetCost), 0, "None", 
				NetworkManager.ASSET_GOLD, NetLog.Init(NetLogId.Gold), beforeGold, changeGold, afterGold, "", null, "", true);
		} // if (mapUIMgr.multyMakeMode == Utility.MULTYMAKE_MAKESELECT)
	}
	
	// PopupSelect type popupMsg btn event
	void PopupSelectBtnClicked(GameObject sender)
	{
		GameObject go = sender.transform.parent.gameObject;
		PopupSelectManager popupMgr = go.GetComponent<PopupSelectManager>();
		if (popupMgr.msgId == MsgId.MsgNoGold)
		{
			// The tag "0" marks the OK button; any other button just closes the message.
			if (sender.tag == "0") // "ok" button
			{				
				// Go to star shop
				UserData.Instance.OpenStarShop(2);
			}
		} else if (popupMgr.msgId == MsgId.MsgBdUpgradeConfirm)
		{
			if (sender.tag == "0") // "ok" button
			{
				// NetLog : 건물 업그레이드 비용 지불 감소
				int beforeGold = UserData.Instance.getUserGold();
				int changeGold = -mapMgr.selectedBdInfo.GetUpgradeGold();
				int afterGold = beforeGold + changeGold;

				// The upgrade cost is charged only on confirmation, then the building is upgraded.
				UserData.Instance.UserGoldChange(changeGold);
				
				mapMgr.selectedBdInfo.upgradingBd();
				// This popup closes and the building info closes too, so neither shows the
				// pre-upgrade level.
				BaseCloseClicked();
				mapUIMgr.BdInfoCloseClicked();
				
				NetworkManager.CMD028(AppGlobals.HUB_USER_ID, UserData.Instance.getUserLevel(), (int)UserData.Instance.userExp, NetworkManager.ACT_ID_BD_UPGRADE_COST, NetLog.Init(NetLogId.BdUpgrade), 0, "None", 
					NetworkManager.ASSET_GOLD, NetLog.Init(NetLogId.Gold), beforeGold, changeGold, afterGold, NetworkManager.CODE_DEFALT, null, "", false);
			}
		}

		// 파괴 대상 : popup select 팝업 객체
		Destroy(popupMgr.uiRoot);
	}

	// PopupAlert type popupMsg btn event
	void PopupAlertBtnClicked(GameObject sender)
	{
		GameObject go = sender.transform.parent.gameObject;
		PopupAlertManager popupMgr = go.GetComponent<PopupAlertManager>();

		// 파괴 대상 : popup select 팝업 객체
		Destroy(popupMgr.uiRoot);
	}
}
