/*
 * Runs the battle scene's popups, its in-battle tutorial and its teardown. OpenContinuePop and
 * OpenAlertPopFreeMsg open dialogs and keep the open one in the shared pop field.
 * PopupSelectBtnClicked and PopupAlertBtnClicked check the popup's msgId to decide what the
 * pressed button does, then destroy that popup and clear pop. TutorialStart creates a tutorial
 * prefab and hands it this GameObject; TutorialEndReceiver removes it, advances the saved tutorial
 * index and may show a reward through CreateTutorialReward. OnDestroy destroys the objects this
 * component holds, drops its references, then unloads unused assets and forces a garbage
 * collection.
 */
using UnityEngine;

using System.Collections.Generic;

public partial class BattleControl : MonoBehaviour
{
	public void OpenContinuePop()
	{
		// The cost depends on the hero's level, and the star balance picks the message. With
		// enough stars, MsgGameContinue lets the player pay. Otherwise MsgGameContinueNeedStar
		// offers the star shop. Both ways pass the cost as the only format argument.
		int costContinu = UserData.Instance.GetCostBattleContinue(playHeroCharData.level);
		
		if( UserData.Instance.getUserStar() >= costContinu)
		{
			string[] addMsg = new string[1] { string.Format("{0}", costContinu) };
			// The popup is kept in pop until a button handler below clears it.
			pop = Strings.ShowPopupSelectMsg(gameObject, MsgId.MsgGameContinue, addMsg);
			PlaySound(BattleSound.EFT_016_BUTTON);
		}
		else
		{
			string[] addMsg = new string[1] { string.Format("{0}", costContinu) };
			pop = Strings.ShowPopupSelectMsg(gameObject, MsgId.MsgGameContinueNeedStar, addMsg);
			PlaySound(BattleSound.EFT_016_BUTTON);
		}
	}

	public void OpenAlertPopFreeMsg(string block_ment)
	{
		// '^' marks line breaks, so "A^B^C" becomes "A", "B" and "C".
		string[] split = block_ment.Split(new char[] {'^'});
		
		// sb is a shared builder, so it is emptied before this message is written into it.
		sb.Remove(0, sb.Length);
		
		string msg = string.Empty;
		
		if(split.Length > 0)
		{
			msg = split[0].ToString();
			
			// Each later piece is added after a newline: for "A^B^C", msg goes "A", then "A\nB",
			// then "A\nB\nC".
			for(int i = 0; i < split.Length - 1; i++)
			{
				msg = msg + "\n" + split[i + 1].ToString();
			}
			
			sb.Append(msg);
		}
		else
		{
			sb.Append(block_ment);	
		}
		
		// Pressing the button on a MsgFreeMsg alert quits the application in PopupAlertBtnClicked.
		Strings.ShowPopupAlertMsg(gameObject, MsgId.MsgFreeMsg, sb);
	}
	
	public void SendBattleMsg()
	{
		accountGO.GetComponent<BtlAccountManager>().SendBattleMsg();
	}
	
	/// <summary>
	/// The button's parent holds the PopupSelectManager. A button tagged "0" confirms. For each
	/// network-error popup, confirming resends the failed command with data gathered again now, and
	/// any other button quits.
	/// </summary>
	private void PopupSelectBtnClicked(GameObject sender)
	{
		GameObject selectRoot = sender.transform.parent.gameObject;
		PopupSelectManager mgr = selectRoot.GetComponent<PopupSelectManager>();
		
		// Buildings and save data are written before the save strings are read, so the retried
		// tutorial save includes the latest state.
		if(mgr.msgId == MsgId.MsgNetErrorCmd004Tutorial)
		{
			if(sender.tag == "0")
			{
				// SAVE LOAD : user data
				BuildingManager.Instance.SaveBdDatas();
				SaveManager.SaveDatas();
				string strSaveUserData = SaveManager.GetSaveNetUserData();
				string strSaveTownData = SaveManager.GetSaveNetTownData();
				
				// 캐릭, 아이템 저장
				string iBoxDatas = SaveManager.GetSaveNetCharItemData();
				
				// 네트워크 연결
				NetworkManager.CMD004(AppGlobals.USER_FACE_URL, UserData.Instance.getUserLevel(), AppGlobals.USER_WIN, AppGlobals.USER_BATTLE, UserData.Instance.getUserGold(), UserData.Instance.getUserStar(), UserData.Instance.getUserPotion(), UserData.Instance.userSocial, AppGlobals.USER_COMMENT, strSaveUserData, strSaveTownData, iBoxDatas, NetworkManager.CODE_SAVE_TUTORIAL);
			}
			else	// 게임 종료
			{
				Application.Quit();
				return;
			}
		}
		else if(mgr.msgId == MsgId.MsgNetErrorCmd010Account)
		{
			// Retries the account command with current user data. It then continues with the
			// battle-to-town code.
			if(sender.tag == "0")
			{
				// SAVE LOAD : user data
				string strSaveUserData = SaveManager.GetSaveNetUserData();

				// 캐릭, 아이템 저장
				string iBoxDatas = SaveManager.GetSaveNetCharItemData();
				
				// 네트워크 연결
				NetworkManager.CMD010(AppGlobals.USER_FACE_URL, UserData.Instance.getUserLevel(), AppGlobals.USER_WIN, AppGlobals.USER_BATTLE, UserData.Instance.getUserGold(), UserData.Instance.getUserStar(), UserData.Instance.getUserPotion(), UserData.Instance.userSocial, AppGlobals.USER_COMMENT, strSaveUserData, iBoxDatas, NetworkManager.CODE_BATTLE_TO_TOWN, null, string.Empty);
			}
			else	// 게임 종료
			{
				Application.Quit();
				return;
			}
		}
		else if(mgr.msgId == MsgId.MsgNetErrorCmd018Account)
		{
			if(sender.tag == "0")
			{
				// Resending goes back through BtlAccountManager, the same path as the public
				// SendBattleMsg.
				SendBattleMsg();
			}
			else	// 게임 종료
			{
				Application.Quit();
				return;
			}
		}
		else if(mgr.msgId == MsgId.MsgNetErrorCmd028Account)
		{
			if(sender.tag == "0")
			{
				// The gold before, the amount gained and the total after are all sent. For
				// example, 500 gold plus a totalGold of 120 gives 500, 120 and 620. The next
				// branch differs only in its code, CODE_BATTLE_MSG.
				int getGold = accountGO.GetComponent<BtlAccountManager>().totalGold;
				NetworkManager.CMD028(AppGlobals.HUB_USER_ID, UserData.Instance.getUserLevel(), (int)UserData.Instance.userExp, NetworkManager.ACT_ID_ACCOUNT_REWARD , NetLog.Init(NetLogId.AccountReward), 0, "None", NetworkManager.ASSET_GOLD, NetLog.Init(NetLogId.Gold), UserData.Instance.getUserGold(), getGold, UserData.Instance.getUserGold() + getGold, NetworkManager.CODE_BATTLE_TO_TOWN, null, string.Empty, false);
			}
			else	// 게임 종료
			{
				Application.Quit();
				return;
			}
		}
		else if(mgr.msgId == MsgId.MsgNetErrorCmd028BtlMsg)
		{
			if(sender.tag == "0")
			{
				int getGold = accountGO.GetComponent<BtlAccountManager>().totalGold;
				NetworkManager.CMD028(AppGlobals.HUB_USER_ID, UserData.Instance.getUserLevel(), (int)UserData.Instance.userExp, NetworkManager.ACT_ID_ACCOUNT_REWARD , NetLog.Init(NetLogId.AccountReward), 0, "None", NetworkManager.ASSET_GOLD, NetLog.Init(NetLogId.Gold), UserData.Instance.getUserGold(), getGold, UserData.Instance.getUserGold() + getGold, NetworkManager.CODE_BATTLE_MSG, null, string.Empty, false);
			}
			else	// 게임 종료
			{
				Application.Quit();
				return;
			}
		}
		else if(mgr.msgId == MsgId.MsgGameContinue)
		{
			if(sender.tag == "0")
			{
				// Same cost formula as OpenContinuePop. It is sent as a negative amount so stars
				// are taken away, along with this GameObject and the name "GameContinue".
				int costContinue = UserData.Instance.GetCostBattleContinue(playHeroCharData.level);
				NetworkManager.UserStar_ExpChangeNet(0, NetworkManager.ACT_ID_CONTINUE_COST, NetLog.Init(NetLogId.ContinueCost), -costContinue, gameObject, "GameContinue");
				NetworkManager.CMD028_NetLogStart();
			}
		}
		else if(mgr.msgId == MsgId.MsgGameContinueNeedStar)
		{
			if(sender.tag == "0")
			{
				CreateStarShopUI();
			}
		}
		else if(mgr.msgId == MsgId.MsgBuyPotion)
		{
			if(sender.tag == "0")
			{
				// Buying a potion takes its fixed gold cost and starts the potion cooldown before
				// the effect plays.
				UserData.Instance.UserGoldChange(-CodeDefine.POTION_BUY_COST);
				potionCool = potionCoolTime;
				//영웅 물약 이펙트 트리거
				SetPotionEffect();
			}
		}
		else
		{
			// A popup with msgId 0 opens the star shop when confirmed.
			if(mgr.msgId == 0)
			{
				if(sender.tag == "0")
				{
					CreateStarShopUI();
				}
			}
		}
		
		// Runs on every path that did not quit, including cancel, so the popup is always removed
		// and pop cleared.
		Destroy(mgr.uiRoot);
		selectRoot = null;
		mgr = null;
		
		pop = null;
	}
	
	/// <summary>
	/// Only the three listed alerts quit the game. Any other alert is just closed.
	/// </summary>
	private void PopupAlertBtnClicked(GameObject sender)
	{
		GameObject alertRoot = sender.transform.parent.gameObject;
		PopupAlertManager mgr = alertRoot.GetComponent<PopupAlertManager>();
		
		if(mgr.msgId == MsgId.MsgLoginQuitCmd004Tutorial)
		{
			Application.Quit();
			return;
		}
		else if(mgr.msgId == MsgId.MsgLoginQuitBtlCtrl)
		{
			Application.Quit();
			return;	
		}
		else if(mgr.msgId == MsgId.MsgFreeMsg)
		{
			Application.Quit();
			return;	
		}

		Destroy(mgr.uiRoot);
		alertRoot = null;
		mgr = null;
		
		pop = null;
	}
	
	/// <summary>
	/// 배틀 중 튜토리얼을 시작시킨다
	/// </summary>
	/// <param name="tutoIndex">Tuto index.</param>
	public void TutorialStart(int tutoIndex)
	{
		// The pause flag is set even when no tutorial starts: when tutorials are done, one is
		// already running, or the index is not in the tutorial list.
		isTutorialPause = true;
		
		if(!UserData.Instance.tutorialCompleted)
		{
			// Only one tutorial runs at a time, and only an index listed in Xmls tutorials creates
			// one.
			if(tuto == null && tutoMgr == null)
			{
				if(Xmls.Instance.tutorials != null)
				{
					for(int i = 0; i < Xmls.Instance.tutorials.Length; i++)
					{
						if(Xmls.Instance.tutorials[i].no == tutoIndex)
						{
							tuto = GameObject.Instantiate(Utility.GetTownPrefab("Mission/Tutorial")) as GameObject;
							tutoMgr = tuto.GetComponent<TutorialManager>();
							tutoMgr.StartTutorial(gameObject, tutoIndex);
							break;
						}
					}
				}
			}
		}
	}
	
	private void TutorialStartReceiver()
	{
	}
	
	private void TutorialPageReceiver()
	{
		int tutoIndex = tutoMgr.tutoNo;
		
		// On page 2 of tutorial 9, the cursor is moved to a fixed position.
		if(tutoIndex == 9)
		{
			if(tutoMgr.curPage == 2)
			{
				tutoMgr.SetCursorPos(new Vector2(-363f, 50f));
			}
		}
	}
	
	private void TutorialEndReceiver()
	{
		Destroy(tuto.gameObject);
		tuto = null;
		tutoMgr = null;
		
		// 해당 튜토리얼 인덱스가 끝났다고 저장
		int tutoIndex = UserData.Instance.tutorialIndex;
		// 하나 더해준다
		UserData.Instance.tutorialIndex++;
		
		// Tutorials count as complete when the tutorial that just ended is TUTORIAL_MAX. This also
		// starts the main quest and resets the popup timer.
		if(tutoIndex == TutorialManager.TUTORIAL_MAX)
		{
			UserData.Instance.tutorialCompleted = true;
			UserData.Instance.firstQuestCheck = true;	// 튜토리얼 완료와 함께 메인 퀘 시작
			AppGlobals.popsTimer = AppGlobals.POPSTIMER_GAP_FIRST_DELAY;
		}
		
		if(Xmls.Instance.GetTutorial(tutoIndex).rewardExist == 1)
		{
			CreateTutorialReward(tutoIndex);
		}

	}
	
	/// <summary>
	/// Creates a single shared MainReward panel. If one already exists, the tutorial reward is
	/// queued on it instead.
	/// </summary>
	public void CreateTutorialReward(int tutoIndex)
	{
		// 시작 때 튜토리얼이 있으므로 터치 막자.
		MapManager.isMapTouchActive = false;
		
		// 메인 리워드 판 찾는다
		GameObject rootReward = GameObject.Find("MainReward");
		
		// 리워드 판이 없으면 (일반적일 때)
		if(rootReward == null)
		{
			// 리워드 창을 띄운다, 터치 차단
			GameObject GO = GameObject.Instantiate(Utility.GetTownPrefab("Reward/MainReward")) as GameObject;
			// The name lets the GameObject.Find above locate this panel on later calls.
			GO.name = "MainReward";
			GO.GetComponent<RewardMenuManager>().InitView(RewardMenuManager.ViewMode.Tutorial);
			GO.GetComponent<RewardMenuManager>().SetTutorialData(tutoIndex);
			GO = null;
		}
		else	// 리워드 판이 있으면 (예약리워드 존재)
		{
			// Queued views take their data as a string, so the index is converted.
			string getData = System.Convert.ToString(tutoIndex);
			rootReward.GetComponent<RewardMenuManager>().AddReserveView(RewardMenuManager.ViewMode.Tutorial, getData);
			getData = null;
		}
		
		rootReward = null;
	}

	/// <summary>
	/// Each object this component holds is destroyed if present and then nulled. References to
	/// objects it does not own are only nulled.
	/// </summary>
	private void OnDestroy()
	{
		// After this, sb is null, so this instance cannot build messages any more.
		sb.Remove(0, sb.Length);
		sb = null;
		
		if(startEft != null )
		{
			Destroy(startEft);
		}
		
		startEft = null;
		
		//GameObject
		if(continuGO != null )
		{
			Destroy(continuGO);
		}
		
		continuGO = null;
		
		if(optionGO != null )
		{
			Destroy(optionGO);
		}
		
		optionGO = null;
		
		if(btlStarShopGO != null )
		{
			Destroy(btlStarShopGO);
		}
		
		btlStarShopGO = null;
		
		if(starShopGO != null )
		{
			Destroy(starShopGO);
		}
		
		starShopGO = null;
		
		if(skillBtnsGO != null )
		{
			Destroy(skillBtnsGO);
		}
		
		skillBtnsGO = null;
		
		if(trapGuideGO != null )
		{
			Destroy(trapGuideGO);
		}
		
		trapGuideGO = null;
		
		if(prologGO != null )
		{
			Destroy(prologGO);
		}
		
		prologGO = null;
		
		if(bossIntroGO != null )
		{
			Destroy(bossIntroGO);
		}
		
		bossIntroGO = null;
		
		if(accountGO != null )
		{
			Destroy(accountGO);
		}
		
		accountGO = null;
		
		if(netLoaderGO != null )
		{
			Destroy(netLoaderGO);
		}
		
		netLoaderGO = null;
		
		mapCamera = null;
		
		if(btlSound != null )
		{
			Destroy(btlSound);
		}
		
		btlSound = null;
		
		if(joystick != null )
		{
			Destroy(joystick);
		}
	
		joystick = null;
		
		if(overlayGO != null )
		{
			Destroy(overlayGO);
		}
	
		overlayGO = null;
		
		if(blendGO != null )
		{
			Destroy(blendGO);
		}
	
		blendGO = null;
		
		if(gateRightGO != null )
		{
			Destroy(gateRightGO);
		}
	
		gateRightGO = null;
		
		if(gateArrowRightGO != null )
		{
			Destroy(gateArrowRightGO);
		}
	
		gateArrowRightGO = null;
		
		
		xmls = null;
	
		if(comboGenPoint != null )
		{
			Destroy(comboGenPoint);
		}
	
		comboGenPoint = null;
		
		if(comboLogGO != null )
		{
			Destroy(comboLogGO);
		}
	
		comboLogGO = null;
			
		expGet = null;
		
		if(logGenPoint != null )
		{
			Destroy(logGenPoint);
		}
	
		logGenPoint = null;
		
		if(buffBasePoint != null )
		{
			Destroy(buffBasePoint);
		}
	
		buffBasePoint = null;
		
		hpBarGO = null;
		cWordBox = null;
		
		
		if(mapLayers != null )
		{
			Destroy(mapLayers);
		}
		
		mapLayers = null;
		
		if(mapLayer0 != null )
		{
			Destroy(mapLayer0);
		}
		
		mapLayer0 = null;
		
		if(mapLayer1 != null )
		{
			Destroy(mapLayer1);
		}
		
		mapLayer1 = null;
		
		if(mapLayer2 != null )
		{
			Destroy(mapLayer2);
		}
		
		mapLayer2 = null;
		
		mapLayer0_AniSprite = null;
		mapLayer1_AniSprite = null;
		mapLayer2_AniSprite = null;
		
		enemyGO = null;
		friendGO = null;
		heroGO = null;
		massGO = null;
		
		if(playHero != null )
		{
			Destroy(playHero);
		}
		
		playHero = null;
		
		playHeroCharData = null;
		playHeroAniCtrl = null;
		
		if(playHeroAniGO != null )
		{
			Destroy(playHeroAniGO);
		}
		
		playHeroAniGO = null;
		
		if(decoHero1 != null )
		{
			Destroy(decoHero1);
		}
		
		decoHero1 = null;
		
		if(decoHero2 != null )
		{
			Destroy(decoHero2);
		}
		
		decoHero2 = null;
		
		if(decoBoss != null )
		{
			Destroy(decoBoss);
		}
		
		decoBoss = null;
		
		if(mapCamTarget != null )
		{
			Destroy(mapCamTarget);
		}
		
		mapCamTarget = null;
		
		if(heroD != null)
		{
			for(int i = 0; i < heroD.Length; i++)
			{
				heroD[i] = null;
			}
		}
		
		heroD = null;
		
		if(arrCharacters != null)
		{
			arrCharacters.Clear();
		}
		
		arrCharacters = null;
			
		if(arrGroupGenList != null)
		{
			arrGroupGenList.Clear();
		}
		
		arrGroupGenList = null;

		// These two lists are emptied but keep their references.
		if(enemyHero != null && enemyHero.Count > 0)
		{
			enemyHero.Clear();
		}
		
		if(enemyBot != null && enemyBot.Count > 0)
		{
			enemyBot.Clear();
		}
		
		
		if(arrGen != null)
		{
			arrGen.Clear();
		}
			
		arrGen = null;
		
		if(copyArrGen != null)
		{
			copyArrGen.Clear();
		}
		
		copyArrGen = null;
		
		if(arrSingleTrapGen != null)
		{
			arrSingleTrapGen.Clear();
		}
		
		arrSingleTrapGen = null;
		
		if(arrFireTrapGen != null)
		{
			arrFireTrapGen.Clear();
		}
		
		arrFireTrapGen = null;
		
		
		if(enemyInfoPanel != null )
		{
			Destroy(enemyInfoPanel);
		}
		
		enemyInfoPanel = null;
		
		if(progEnemyHp != null )
		{
			Destroy(progEnemyHp);
		}
		
		progEnemyHp = null;
		
		if(sprEnemyFace != null )
		{
			Destroy(sprEnemyFace);
		}
		
		sprEnemyFace = null;
		
		if(lblEnemyName != null )
		{
			Destroy(lblEnemyName);
		}
		
		lblEnemyName = null;
		
		if(lastTarget != null )
		{
			Destroy(lastTarget);
		}

		lastTarget = null;
		
		if(tuto != null )
		{
			Destroy(tuto);
		}
		
		tuto = null;
		
		// These helper objects are found by name. Only the first match of each name is destroyed.
		if(GameObject.Find("tempCamPosGo1") != null)
		{
			Destroy(GameObject.Find("tempCamPosGo1"));
		}
		
		if(GameObject.Find("tempCamPosGo2") != null)
		{
			Destroy(GameObject.Find("tempCamPosGo2"));
		}

		if(jailEftFrontGO != null )
		{
			Destroy(jailEftFrontGO);
		}
		
		jailEftFrontGO = null;
		
		if(jailEftRearGO != null )
		{
			Destroy(jailEftRearGO);
		}
		
		jailEftRearGO = null;
		
		patternTrap = null;
		rockPattern = null;
		
		pop = null;
		
		//UnloadUnusedAssets
		Resources.UnloadUnusedAssets();
		//Garbage collector
		System.GC.Collect();
	}
}
