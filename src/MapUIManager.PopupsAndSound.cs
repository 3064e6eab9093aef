/*
 * Handles the buttons of the map screen's confirmation popups (PopupSelectManager) and
 * single-button alerts (PopupAlertManager), and wraps the map's sound calls. Each handler reads
 * the popup component from the clicked button's parent and branches on its msgId. A button tagged
 * "0" is the yes/OK button. Most actions call into MapManager, UserData or NetworkManager. The
 * handlers then destroy the popup's uiRoot and re-enable map touch only when no tutorial, quest
 * menu or open menu view is present. Branches that quit the app, change scene or chain into
 * another popup return early and skip this teardown.
 */
using UnityEngine;
using System;
using System.Security.Cryptography;
using System.Xml.Serialization;
using Ionic.Zip;

public partial class MapUIManager : MonoBehaviour {
	public enum SubMenu { Village, Hero, Social, Etc, None };
	public enum SubMenuMod { Close, Open, CloseHide, OpenHide };

	public enum BdInfoType { Constructing, BdUpgrading, CureReady, MakeReady, Making, RewardReady, Rewarding, TrainerReady, TrainerSet, Training, Dungeon, Unit, ItemUpgrade, None };
	/*
	0 : 이동
	1 : 제조
	2 : 버섯수리
	3 : 건물정보
	4 : 건물업그레이드
	5 : 유닛전보창
	6 : 유닛훈련
	7 : 던전이용하기
	8 : 보물치료
	9 : 해당없음
	*/
	public enum BdCmdType { Move=0, Make, Repair, Info, Upgrade, Unit, Training, Dungeon, Cure, None };

	/// <summary>
	/// BdInfo is also checked by MapZoomManager, which ignores pinch and arrow-key zoom while the
	/// building info mode is active.
	/// </summary>
	public enum MapUIMod { MainMenu, BuildMenu, SelectMenu, BdInfo, EditMode, AllHide };
	public enum LastShopView { ImBd, ImDecoTree, ImDecoBeauty, ImDecoFloor, ImExpand, None };

	/// <summary>
	/// Most branches act only when the yes button (tag "0") was pressed, so "no" just falls through
	/// to the shared teardown at the end. A few branches also clear flags for either button.
	/// </summary>
	void PopupSelectBtnClicked(GameObject sender)
	{
		GameObject targetObj = sender.transform.parent.gameObject;
		PopupSelectManager target = targetObj.GetComponent<PopupSelectManager>();

		if(target.msgId == MsgId.MsgBdMove)
		{
			if(sender.tag.Equals("0")) // 예 버튼
			{
				mapMgr.EnterBdMoveMode();
			}
		}
		else if (target.msgId == MsgId.MsgBdSell)
		{
			if(sender.tag.Equals("0")) // 예 버튼
			{
                
				// Normal map mode and the main or edit menu are restored before selling.
				// bdSellMode 0 sells the selected building and 1 sells the building being
				// installed. Any other value sells nothing but still leaves the sell state.
				mapMgr.SetMapMode(MapManager.MapMode.Normal);
				if (isEditMode) mapMgr.mapUIMgr.SetMapUIMod(MapUIManager.MapUIMod.EditMode);
				else mapMgr.mapUIMgr.SetMapUIMod(MapUIManager.MapUIMod.MainMenu);
				
				if (bdSellMode == 0)mapMgr.SellSelectedBd();
				else if (bdSellMode == 1) mapMgr.SellInstallBd();
			}
		}
		else if (target.msgId == MsgId.MsgBdStore)
		{
			if(sender.tag.Equals("0")) // 예 버튼
			{
				mapMgr.StoreSelectedBd();
			}
		}
		else if (target.msgId == MsgId.MsgBdInstantBuild)
		{
			if(sender.tag.Equals("0")) // 예 버튼
			{
				mapMgr.UseStarBuildingBd();
			}
		}
		else if (target.msgId == MsgId.MsgBdInstantUpgrade)
		{
			if(sender.tag.Equals("0")) // 예 버튼
			{

				mapMgr.UseStarUpgradingBd();
			}
		}
		else if (target.msgId == MsgId.MsgProductInstantPlant)
		{
			if(sender.tag.Equals("0")) // 예 버튼
			{
				mapMgr.UseStarPlantingBd();
				BdInfoCloseClicked();
			}
		}
		else if (target.msgId == MsgId.MsgProductPlantCancel)
		{
			if(sender.tag.Equals("0")) // 예 버튼
			{
				mapMgr.CancelPlantingBd();
				OpenBdInfo();
			}
		}
		else if (target.msgId == MsgId.MsgRewardInstantGet || target.msgId == MsgId.MsgRewardInstantGetExp)
		{
			if(sender.tag.Equals("0")) // 예 버튼
			{
				mapMgr.UseStarRewardBd();

			}
		}
		else if (target.msgId == MsgId.MsgSpecialRepairConfirm)
		{
			// 공통예외 처리
		}
		else if (target.msgId == MsgId.MsgBdUpgradeConfirm)
		{
			if(sender.tag.Equals("0")) // 예 버튼
			{
				// The three values are logged through CMD028 as the gold before, the signed change
				// and the gold after. For example, with 1000 gold and an upgrade price of 300,
				// cost is -300 and after is 700. Gold is taken before upgradingBd starts the
				// upgrade.
				int before = UserData.Instance.getUserGold();
				int cost = -mapMgr.selectedBdInfo.GetUpgradeGold();
				int after = before + cost;
				UserData.Instance.UserGoldChange(cost);

				mapMgr.selectedBdInfo.upgradingBd();
				BdInfoCloseClicked();

				NetworkManager.CMD028(AppGlobals.HUB_USER_ID, UserData.Instance.getUserLevel(), (int)UserData.Instance.userExp, NetworkManager.ACT_ID_BD_UPGRADE_COST, NetLog.Init(NetLogId.BdUpgrade), 0, "None", NetworkManager.ASSET_GOLD, NetLog.Init(NetLogId.Gold), before, cost, after, NetworkManager.CODE_DEFALT);
            }
		}
		else if (target.msgId == MsgId.MsgHeroInstantTrain1)
		{
			if(sender.tag.Equals("0")) // 예 버튼
			{
				// The same before/change/after pattern as the upgrade, but for stars. The star
				// change repeats the cost call instead of reusing cost, so both must return the
				// same value.
				int before = UserData.Instance.getUserStar();
				int cost = -TrainerBdInfo.GetTrainingStarCost(curBdInfoTrainingUnit);
				int after = before + cost;
				UserData.Instance.UserStarChange(-TrainerBdInfo.GetTrainingStarCost(curBdInfoTrainingUnit));
			
				// Setting the start time back by the full training time makes the training look
				// finished now. For example, with trainTime 600 the start becomes 600 seconds
				// before NowTime. CompleteSpecialOpen then runs against that state.
				curBdInfoTrainingUnit.trainStartTime = UserData.Instance.NowTime().AddSeconds(-(int)curBdInfoTrainingUnit.trainTime);
				
				mapMgr.selectedBdInfo.CompleteSpecialOpen();
				BdInfoCloseClicked();
				
				NetworkManager.CMD028(AppGlobals.HUB_USER_ID, UserData.Instance.getUserLevel(), (int)UserData.Instance.userExp, NetworkManager.ACT_ID_STARTRAINING1_COST, NetLog.Init(NetLogId.StarTraining1Cost), 0, "None", NetworkManager.ASSET_STAR, NetLog.Init(NetLogId.Star), before, cost, after, NetworkManager.CODE_DEFALT);
            }
		}
		else if (target.msgId == MsgId.MsgHeroTrainCancel1)
		{
			if(sender.tag.Equals("0")) // 예 버튼
			{
				TrainerBdInfo.TrainingCancel(mapMgr.selectedBdInfo, curBdInfoTrainingUnit);
				BdInfoCloseClicked();
			}
		}
		else if(target.msgId == MsgId.MsgAskReturnHome)
		{
			if (sender.tag.Equals("0")) // 예 버튼
			{
				NetworkManager.CMD007();
			}
		}
		else if(target.msgId == MsgId.MsgEndGame)
		{
			if (sender.tag.Equals("0")) // 예 버튼
			{
				SetEndGame();
			}
			
			// isEndAsk is cleared for either button, so the end-game question can be raised again
			// after a "no".
			isEndAsk = false;
		}
		else if(target.msgId == MsgId.MsgNetErrorCmd004Tutorial)
		{
			// 네트워크 연결 불가 상황
			if (sender.tag.Equals("0")) // 예 버튼
			{
				// Building data is saved before the save strings are read, so the upload carries
				// the current town. "No" quits and returns before the popup is destroyed.
				BuildingManager.Instance.SaveBdDatas();
				SaveManager.SaveDatas();
				string saveNetUserData = SaveManager.GetSaveNetUserData();
				string saveNetTownData = SaveManager.GetSaveNetTownData();
				string saveNetCharItemData = SaveManager.GetSaveNetCharItemData();
				NetworkManager.CMD004(AppGlobals.USER_FACE_URL, UserData.Instance.getUserLevel(), AppGlobals.USER_WIN,
							AppGlobals.USER_BATTLE, UserData.Instance.getUserGold(), UserData.Instance.getUserStar(), 
							UserData.Instance.getUserPotion(), UserData.Instance.userSocial, AppGlobals.USER_COMMENT,
							saveNetUserData, saveNetTownData, saveNetCharItemData, NetworkManager.CODE_SAVE_TUTORIAL);
			}
			else // 아니오 버튼 
			{
				Application.Quit();
				return;
			}
		}
		else if(target.msgId == MsgId.MsgNetErrorCmd008SaveMap)
		{
			// 네트워크 연결 불가 상황
			if (sender.tag.Equals("0")) // 예 버튼
			{
				// This follows the same retry pattern as the tutorial save, but sends CMD008 with
				// user and town data only, without the character/item string.
				BuildingManager.Instance.SaveBdDatas();
				string saveNetUserData = SaveManager.GetSaveNetUserData();
				string saveNetTownData = SaveManager.GetSaveNetTownData();
				NetworkManager.CMD008(AppGlobals.USER_FACE_URL, UserData.Instance.getUserLevel(), AppGlobals.USER_WIN,
							AppGlobals.USER_BATTLE, UserData.Instance.getUserGold(), UserData.Instance.getUserStar(), 
							UserData.Instance.getUserPotion(), UserData.Instance.userSocial, AppGlobals.USER_COMMENT,
							saveNetUserData, saveNetTownData, NetworkManager.CODE_SAVEMAP);
			}
			else // 아니오 버튼 
			{
				Application.Quit();
				return;
			}
        }
        else if (target.msgId == MsgId.MsgNetErrorCmd028SaveMap)
        {
            // 네트워크 연결 불가 상황
            if (sender.tag.Equals("0")) // 예 버튼
            {
                // The placed building's price type (InstallBd has reset installBdPriceType): 0
                // means gold and 1 means stars, logged under the star asset id; any other type
                // logs a need of 0.
                int needValue = 0;
                bool star = mapMgr.installBdInfo.buyPriceType == 1;
                if (mapMgr.installBdInfo.buyPriceType == 0) {
                    needValue = mapMgr.installBdInfo.refBd.priceGold;
                }
                else if (star) {
                    needValue = mapMgr.installBdInfo.refBd.priceStar;
                }
                int left = star ? UserData.Instance.getUserStar() : UserData.Instance.getUserGold();
                // The logged "before" amount is rebuilt as the current balance plus the price. For
                // example, a gold price of 200 with 500 left logs 700, 200, 500. Unlike the
                // upgrade log, the change is passed as a positive number here.
                NetworkManager.CMD028(AppGlobals.HUB_USER_ID, UserData.Instance.getUserLevel(), (int)UserData.Instance.userExp, NetworkManager.ACT_ID_BUILD_COSTGOLD, NetLog.Init(NetLogId.BuildCostGold), 0, "None", star ? NetworkManager.ASSET_STAR : NetworkManager.ASSET_GOLD, NetLog.Init(star ? NetLogId.Star : NetLogId.Gold), left + needValue, needValue, left, NetworkManager.CODE_SAVEMAP);
            }
            else // 아니오 버튼 
            {
                Application.Quit();
                return;
            }
        }
		else if(target.msgId == MsgId.MsgHubNeedLoginFriend)
		{
			// This branch destroys the popup itself, shows the join-notice alert and returns with
			// map touch kept off. That skips the shared teardown. Touch is turned back on when
			// that alert's OK is handled in PopupAlertBtnClicked.
			if(sender.tag.Equals("0"))
			{
				//친구초대한 상태 알림
				Destroy(target.uiRoot);
				Strings.ShowPopupAlertMsgAbsolute(this.gameObject, MsgId.MsgHubJoinNotice);
				MapManager.isMapTouchActive = false;
				return;
			}
		}
		else if(target.msgId == MsgId.MsgNoStar)
		{
			if(sender.tag.Equals("0")) // 예 버튼
			{
				UserData.Instance.OpenStarShop(0);
			}
		}
		else if(target.msgId == MsgId.MsgNoGold)
		{
			if(sender.tag.Equals("0")) // 예 버튼
			{
				UserData.Instance.OpenStarShop(2);
			}
		}
		else if(target.msgId == MsgId.MsgReviewGuideGoogle)
		{
			if(sender.tag.Equals("0"))
			{
				// MARKET "TS" picks the T store review link, and any other market picks the Google
				// link.
				if(AppGlobals.MARKET == "TS")
                {
                    Application.OpenURL(AppGlobals.COMMENT_LINK_URL_TSTORE);
                }
                else
                {
                    Application.OpenURL(AppGlobals.COMMENT_LINK_URL_GOOGLE);
                }
				// Besides the link state, the Google variant marks isCommentEnd and uploads user
				// data with CMD006. MsgReviewGuide below stops after setting the link state.
				AppGlobals.commentLinkScequence = 1;
				UserData.Instance.commentLinkDate = 999999999999999999L;

				UserData.Instance.isCommentEnd = true;
				string saveNetUserData = SaveManager.GetSaveNetUserData();
				NetworkManager.CMD006(AppGlobals.USER_FACE_URL, UserData.Instance.getUserLevel(), AppGlobals.USER_WIN,
							AppGlobals.USER_BATTLE, UserData.Instance.getUserGold(), UserData.Instance.getUserStar(), 
							UserData.Instance.getUserPotion(), UserData.Instance.userSocial, AppGlobals.USER_COMMENT,
							saveNetUserData, string.Empty);
			}
		}
		else if(target.msgId == MsgId.MsgReviewGuide)
		{
			if(sender.tag.Equals("0"))
			{
				if(AppGlobals.MARKET == "TS")
                {
                    Application.OpenURL(AppGlobals.COMMENT_LINK_URL_TSTORE);
                }
                else
                {
					Application.OpenURL(AppGlobals.COMMENT_LINK_URL_GOOGLE);
                }
				AppGlobals.commentLinkScequence = 1;
				UserData.Instance.commentLinkDate = 999999999999999999L;
			}
		}
		else if(target.msgId == MsgId.MsgGuideShop)
		{
			if(sender.tag.Equals("0"))
			{
				OpenItemShop();
			}
			// isLoseGuide is cleared whether or not the shop was opened, and the same holds for
			// each guide branch below.
			UserData.Instance.isLoseGuide = false;
		}
		else if(target.msgId == MsgId.MsgGuideHeroItem)
		{
			if(sender.tag.Equals("0"))
			{
				OpenUnitHero();
				// The hero whose key matches selecedGuideHeroKey is looked for, and index 0 is
				// used if none matches. The item variant also switches the hero tab and the menu's
				// data view to the Item tab.
				if(curMenuView != null && curMenuView.name == "UnitMenu") // 유닛 창일 경우
				{
					int count = UserData.Instance.myHeroes.Count;
					int selectIdx = 0;
					for(int i = 0; i < count; i++)
					{
						if(UserData.Instance.myHeroes[i].key == UserData.Instance.selecedGuideHeroKey)
						{
							selectIdx = i;
							break;
						}
					}
					GameObject menu = GameObject.Find("UnitMenu");
					GameObject heroTabView = Utility.FindGameObject(menu, "UnitMenuHero(Clone)");
					heroTabView.GetComponent<UnitMenuHeroManager>().SetDefaultSelectedTabView(UnitMenuHeroManager.TabView.Item);
					heroTabView.GetComponent<UnitMenuHeroManager>().SelectedCard(selectIdx);
					menu.GetComponent<UnitMenuManager>().SetTabHeroDataMenu(UnitMenuHeroManager.TabView.Item);
				}
			}
			UserData.Instance.isLoseGuide = false;
		}
		else if(target.msgId == MsgId.MsgGuideHeroSet)
		{
			if(sender.tag.Equals("0"))
			{
				OpenUnitHero();
				if(curMenuView != null && curMenuView.name == "UnitMenu") // 유닛 창일 경우
				{
					int count = UserData.Instance.myHeroes.Count;
					int selectIdx = 0;
					for(int i = 0; i < count; i++)
					{
						if(UserData.Instance.myHeroes[i].key == UserData.Instance.selecedGuideHeroKey)
						{
							selectIdx = i;
							break;
						}
					}
					// Unlike the item guide, this branch only selects the hero card and leaves the
					// current tab as it is.
					GameObject menu = GameObject.Find("UnitMenu");
					GameObject heroTabView = Utility.FindGameObject(menu, "UnitMenuHero(Clone)");
					heroTabView.GetComponent<UnitMenuHeroManager>().SelectedCard(selectIdx);

				}

			}
			UserData.Instance.isLoseGuide = false;
		}
		else if(target.msgId == MsgId.MsgGuideItemUpgrade)
		{
			if(sender.tag.Equals("0"))
			{
				// This selects the "Bd" child of the smelting building so the map treats it as the
				// selected building.
				GameObject bd = Utility.FindGameObject(BuildingManager.Instance.bdSmelt.gameObject, "Bd");
				mapMgr.SetSelectedBd(bd);
			}
			UserData.Instance.isLoseGuide = false;
		}
		else if(target.msgId == MsgId.MsgGuideScout)
		{
			if(sender.tag.Equals("0"))
			{
				OpenHeroShop();
			}
			UserData.Instance.isLoseGuide = false;
		}

		// This teardown runs for every branch that did not return early.
		Destroy(target.uiRoot);

		// Touch stays off while a tutorial object or manager exists, while the QuestMenu object
		// exists, or while a menu view is open.
		if(mapMgr.tuto == null && mapMgr.tutoMgr == null)
		{
			if(GameObject.Find("QuestMenu") != null)
				return;
			if(curMenuView != null)
				return;

			MapManager.isMapTouchActive = true;
		}
	}

	//----------------------------------------------------------------------
	void PopupAlertBtnClicked(GameObject sender)
	{
		// The alert has only one button, so no branch checks the tag. Quit branches return at
		// once. The ban branch resets user and building data, starts loading the AOH_Title scene,
		// unblocks the interface and returns without destroying the popup.
		GameObject targetObj = sender.transform.parent.gameObject;
		PopupAlertManager target = targetObj.GetComponent<PopupAlertManager>();

		if(target.msgId == MsgId.MsgTimeError)
		{
			NetworkManager.CMD099();
		}
		else if(target.msgId == MsgId.MsgLoginQuitCmd001End)
		{
			Application.Quit();
			return;
		}
		else if(target.msgId == MsgId.MsgLoginBaneCmd001End)
		{
			UserData.Instance.Reset(false);
			BuildingManager.Instance.Reset();
			Application.LoadLevelAsync("AOH_Title");
			BlockInterface(false);
			return;
		}
		else if(target.msgId == MsgId.MsgLoginQuitCmd004Tutorial)
		{
			Application.Quit();
			return;
		}
		else if(target.msgId == MsgId.MsgLoginQuitMapUIMgr)
		{
			Application.Quit();
			return;
		}
		else if (target.msgId == MsgId.MsgHubJoinNotice)
		{
               // A return of 0 from the guest uid request blocks the interface until
               // AcquireUidCallback runs. Map touch is turned back on either way, which ends the
               // pause begun in the MsgHubNeedLoginFriend branch.
               if(DRATADEXHub2Plugin.DRATADEXHub.plugin.GuestAcquireUid(this.gameObject, "AcquireUidCallback") == 0)// 게스트 uid 요청
                   BlockInterface(true);
			MapManager.isMapTouchActive = true;
		}
		else if(target.msgId == MsgId.MsgFreeMsg)
		{
			Application.Quit();
			return;
		}

		Destroy(target.uiRoot);

		if(mapMgr.tuto == null && mapMgr.tutoMgr == null)
		{
			if(GameObject.Find("QuestMenu") != null)
				return;
			if(curMenuView != null)
				return;
			// Network error alerts leave map touch off even after teardown, while other alerts
			// turn it back on.
			if(target.msgId != MsgId.MsgNetError && target.msgId != MsgId.MsgNetErrorCode)
				MapManager.isMapTouchActive = true;
		}
	}

	/// <summary>
	/// Each sound wrapper looks up the MapSound component on mapSound on every call and passes the
	/// sound id straight through.
	/// </summary>
	public void PlaySound(int id)
	{
		mapSound.GetComponent<MapSound>().Play(id);
	}
	public void PlaySafeSound(int sound_id)
	{
		mapSound.GetComponent<MapSound>().PlaySafe(sound_id);
	}
	public void StopSound(int sound_id)
	{
		mapSound.GetComponent<MapSound>().Stop(sound_id);
	}
	public void SetVolume(int id, float volume)
	{
		mapSound.GetComponent<MapSound>().SetVolume(id, volume);
	}
}
