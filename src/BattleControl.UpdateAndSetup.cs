/*
 * Runs the battle scene frame by frame and builds the data it spawns from. Update is a state
 * machine keyed on gameMode, with sub-steps kept in initSceuence, prologScequence and
 * bossScequence. It moves through init, prolog or starting walk, battle, and a map-change step
 * followed by a boss intro that loops back to the starting walk. RefreshBattleField and
 * NextBossIntroScequence are the entry points that push that machine forward from outside its own
 * branches. SetPlayerHero, SetDundeonData and SetEnemyData fill heroD and arrGen, the lists the
 * spawn code reads.
 */
using UnityEngine;

public partial class BattleControl : MonoBehaviour {

	// 배틀 컨트롤 기능 관리하기. 
	void Update () {

		// Until a player hero exists, nothing runs, including camera, timers and combo handling.
		if (playHero == null) {
			return;
		}

		// 블렌드 번쩍임 효과 지속시간 찍기. [2012.05.08].
		if (blendGO != null && Time.time > flashTimer) {
			DestroyBlend ();
		}

		// The trap guide is only meant to be shown during battle or end. Any other mode hides it
		// here, before the mode branches run.
		if (gameMode != CodeDefine.GAME_BATTLE && gameMode != CodeDefine.GAME_END) {
			if (trapGuideGO.activeSelf) {
				trapGuideGO.SetActive (false);
			}
		}

		if (gameMode == CodeDefine.GAME_INIT) {
			// 게임 초기화 이니시.
			if (initSceuence == 0) {
				// Chapter 0 always passes. Chapters 1 to 4 pass only when that chapter's clear
				// counter is above zero. The same test at step 2 picks between the normal start
				// walk and the prolog, so the fade-in here matches that later choice.
				if (BattleControl.chapter == 0 || (BattleControl.chapter == 1  && UserData.Instance.clearDungeonChapter1 > 0) || (BattleControl.chapter == 2 && UserData.Instance.clearDungeonChapter2 > 0) || (BattleControl.chapter == 3 && UserData.Instance.clearDungeonChapter3 > 0) || (BattleControl.chapter == 4 && UserData.Instance.clearDungeonChapter4 > 0)) {
					SetBlendFadeIn (0f, 4f);
				}
				// Step 2 waits for this 1.2 second delay before choosing the next game mode,
				// whichever path step 0 took.
				initDelayTimer = Time.time + 1.2f;
				// With preloading on, one extra frame goes to step 1 to create the resource loader
				// before the delay check.
				if (isResourcePreLoad) {
					initSceuence = 1;
				} else {
					initSceuence = 2;
				}
				if (objectGenEA > 0) {
					SetMasses ();
				}
				// The genPosition field is zero only before the first group is spawned. Setting it
				// to 1 first keeps a repeat of step 0 from calling GenAI again.
				if (genPosition == 0) {
					genPosition = 1;
					GenAI ();
				}
			} else if (initSceuence == 1) {
				// The loader is created only when none is found under this object, so re-entering
				// step 1 does not make duplicates.
				GameObject resourceLoader = Utility.FindGameObject (gameObject, "ResourceLoader");
				if (resourceLoader == null) {
				GameObject resourceLoaderPrefab = Utility.GetBattleMapsPrefab ("Maps/MapPublic/Prefabs/ResourceLoader");
				GameObject go = Instantiate (resourceLoaderPrefab) as GameObject;
				go.name = "ResourceLoader";
				go.transform.position = new Vector3 (0f, 3000f, 0f);
				resourceLoaderPrefab = null;
				go = null;
				}
				resourceLoader = null;

				initSceuence = 2;
			} else {
				// Once the delay passes, initSceuence is reset to 0 so a later return to GAME_INIT
				// starts from the top.
				if (Time.time > initDelayTimer) {
					// 영웅 챱터/스테이지를 진행하고 이전 이벤트 스테이지가 다 깨진 경우.
					if (BattleControl.chapter == 0 || (BattleControl.chapter == 1  && UserData.Instance.clearDungeonChapter1 > 0) || (BattleControl.chapter == 2 && UserData.Instance.clearDungeonChapter2 > 0) || (BattleControl.chapter == 3 && UserData.Instance.clearDungeonChapter3 > 0) || (BattleControl.chapter == 4 && UserData.Instance.clearDungeonChapter4 > 0)) {
						gameMode = CodeDefine.GAME_STARTING_MOVE;
						NetLoad.IsFreeLoad (false, false);
					} else {
						gameMode = CodeDefine.GAME_PROLOG;
					}
					initSceuence = 0;
				}
			}
		} else if (gameMode == CodeDefine.GAME_PROLOG) {
			// 프롤로그 진행.
			if (prologScequence == 0) {
				// A throwaway object serves as the camera target at the map's right end. Example:
				// screenW 1920 is capped to 1280, and with mapLimitEnd 2560 the target x is 2560 -
				// 640 - 1 = 1919.
				GameObject tempCamPosGo = new GameObject();
				Vector3 pos = Vector3.zero;
				float camWidth = screenW;
				if (camWidth > 1280f) {
					camWidth = 1280f;
				}
				pos.x = mapLimitEnd - camWidth / 2f - 1f;
				pos.y = playHero.transform.position.y;
				pos.z = playHero.transform.position.z;
				tempCamPosGo.transform.position = pos;
				tempCamPosGo.name = "tempCamPosGo1";
				SetCameraMode (CodeDefine.CAMERA_MOVE , tempCamPosGo, 0f);

				CreateBattleProlog(PrologMenuManager.MODE_GUIDE_IN);
				prologScequence = 1;

				NetLoad.IsFreeLoad (false, false);

				// Steps 1 and 2 advance when the camera reports the expected mode or when this 3
				// second countdown reaches zero, so the prolog cannot stall on the camera.
				prologNextTimer = 3f;
			} else if (prologScequence == 1) {
				prologNextTimer -= Time.deltaTime;
				if (prologNextTimer < 0f) {
					prologNextTimer = 0f;
				}
				if (mapCamMode == CodeDefine.CAMERA_MOVE_STOP || prologNextTimer <= 0f) {
					SetCameraMode (CodeDefine.CAMERA_MOVE_PLAYERBACK, playHero, 0f);
					prologNextTimer = 3f;
					prologScequence = 2;
				}
			} else if (prologScequence == 2) {
				prologNextTimer -= Time.deltaTime;
				if (prologNextTimer < 0f) {
					prologNextTimer = 0f;
				}
				if (mapCamMode == CodeDefine.CAMERA_DEFAULT || prologNextTimer <= 0f) {
					prologScequence = 3;

					// Escort copies of the second and third heroes start 140 and 70 units left of
					// the player, at 65 below and above the base height. Each walks toward the
					// same offset from the base X.
					if (heroD[1] != null) {
						Vector3 decoPos1 = Vector3.zero;
						decoPos1.x = playHero.GetComponent <Transform >().position.x - 140f;
						decoPos1.y = playHeroBasePosY - 65f;
						Vector3 decoPosTarget1 = Vector3.zero;
						decoPosTarget1.x = playHeroBasePosX - 140f;
						decoPosTarget1.y = decoPos1.y;
						decoHero1 = CreateDecoHero (heroD[1].typeId , heroD[1].nameId, decoPos1, decoPosTarget1);
					}
					if (heroD[2] != null) {
						Vector3 decoPos2 = Vector3.zero;
						decoPos2.x = playHero.GetComponent <Transform >().position.x - 70f;
						decoPos2.y = playHeroBasePosY + 65f;
						Vector3 decoPosTarget2 = Vector3.zero;
						decoPosTarget2.x = playHeroBasePosX - 70f;
						decoPosTarget2.y = decoPos2.y;
						decoHero2 = CreateDecoHero (heroD[2].typeId , heroD[2].nameId, decoPos2, decoPosTarget2);
					}
				}
			} else if (prologScequence == 3) {
				// The hero walks right at 0.8 until reaching playHeroBasePosX. It is then stopped
				// and the alarm popup opens.
				if (playHero.GetComponent <Transform >().position.x < playHeroBasePosX) {
					playHeroAniCtrl.SetMoveLocation (0.8f , 0f);
				} else {
					playHeroAniCtrl.SetMoveLocation (0f, 0f);

					CreateBattleProlog(PrologMenuManager.MODE_ALARM);
					prologScequence = 4;
				}
			} else if (prologScequence == 4) {
				// After at least two alarms have been counted by the prolog menu, every hero on
				// screen, escorts included, gets a screamer effect. This happens once because the
				// step moves to 5.
				if (prologGO.GetComponent <PrologMenuManager>().CheckAlarmCount() >= 2) {
					CreateScreamer (playHero);
					if (decoHero1 != null) {
						CreateScreamer (decoHero1);
					}
					if (decoHero2 != null) {
						CreateScreamer (decoHero2);
					}
					prologScequence = 5;
				}
			} else if (prologScequence == 5) {
				// When the alarm ends, the prolog popup opens and the escort copies are removed,
				// since they exist only for this cutscene.
				if (prologGO.GetComponent <PrologMenuManager>().CheckAlarmEnd ()) {
					CreateBattleProlog(PrologMenuManager.MODE_PROLOGPOP);
					prologScequence = 6;
					if (decoHero1 != null) {
						Destroy (decoHero1);
						decoHero1 = null;
					}
					if (decoHero2 != null) {
						Destroy (decoHero2);
						decoHero2 = null;
					}
				}
			} else if (prologScequence == 6) {

			}
		} else if (gameMode == CodeDefine.GAME_STARTING_MOVE) {
			// 시작 지점까지 걸어감.
			if (playHero.GetComponent <Transform >().position.x < playHeroBasePosX) {
				playHeroAniCtrl.SetMoveLocation (0.8f , 0f);
			} else {
				if (UserData.Instance.tutorialCompleted == false && UserData.Instance.tutorialIndex == 9) {
					gameMode = CodeDefine.GAME_BATTLE_TUTORIAL;
					playHeroAniCtrl.SetMoveLocation (0f, 0f);
				} else {
					gameMode = CodeDefine.GAME_START;
				}
			}
		} else if (gameMode == CodeDefine.GAME_BATTLE_TUTORIAL) {
			// 튜토리얼 모드 시작.
			TutorialStart (UserData.Instance.tutorialIndex);
			// Tutorial start runs for a single frame. The running mode has no work here, so only
			// another caller can move gameMode on from it.
			gameMode = CodeDefine.GAME_BATTLE_TUTORIAL_RUNNING;
		} else if (gameMode == CodeDefine.GAME_BATTLE_TUTORIAL_RUNNING) {
			;
		} else if (gameMode == CodeDefine.GAME_START) {
			// 전투 시작.
			gameMode = CodeDefine.GAME_BATTLE;
			CreateEftGameStart ();
			// GAME_START lasts one frame. The mode is switched to battle first, then the start
			// effect, play timer, own soldiers and music are started.
			StartPlayTimer ();
			GenMySoldiers ();
			PlaySound (BattleSound.BGM);
		} else if (gameMode == CodeDefine.GAME_BATTLE || gameMode == CodeDefine.GAME_END) {
			// 플레이어 컨트롤 처리.
			if (GetJailCount() == 0) {
				// While no jail is counted, the joystick drives movement directly and the trap
				// guide is hidden.
				playHeroAniCtrl.SetMoveLocation (joystick.GetComponent<JoystickControl>().GetJoystickPowerX(), joystick.GetComponent<JoystickControl>().GetJoystickPowerY());

				if (trapGuideGO.activeSelf) {
					trapGuideGO.SetActive (false);
				}
			} else {
				// 스턴 아닐때 좌우 방향 체크.
				if (!playHeroAniCtrl.GetIsStun()) {
					// While held by a jail, the joystick can still turn the hero left or right
					// unless stunned, but movement is forced to zero and the guide is shown.
					if (joystick.GetComponent<JoystickControl>().GetJoystickPowerX() < 0f) {
						playHeroAniCtrl.SetHeadLocation (CodeDefine.LEFT);
					} else if (joystick.GetComponent<JoystickControl>().GetJoystickPowerX() > 0f) {
						playHeroAniCtrl.SetHeadLocation (CodeDefine.RIGHT);
					}
				}

				playHeroAniCtrl.SetMoveLocation (0f, 0f);

				if (!trapGuideGO.activeSelf) {
					trapGuideGO.SetActive (true);
				}
			}

			// 전투 시작하고 전투 팝업이 없는 상태에서 ESC를 누른 경우 팝업 생성.
			if (UserData.Instance.tutorialCompleted == true && gameMode == CodeDefine.GAME_BATTLE && Input.GetKeyDown (KeyCode.Escape)) {
				GameObject popupBoard = GameObject.Find("PopupAlert(Clone)");
				GameObject popupPanel = null;
				if (popupBoard != null) {
					popupPanel = Utility.FindGameObject (popupBoard, "PopupPanel");
				}
				if (popupPanel != null) {
					// An existing popup with no target swallows the key. A popup aimed at
					// BattleControl is closed by pressing its own OK button instead of opening a
					// new menu.
					if (popupPanel.GetComponent<PopupAlertManager>().target == null) {
						return;
					}
					if (popupPanel.GetComponent<PopupAlertManager>().target.name == "BattleControl") {
						// Destroy popup.
						PopupAlertBtnClicked (Utility.FindGameObject (popupPanel, "BtnOk"));
						return;
					}
				}

				popupBoard = GameObject.Find("PopupSelect(Clone)");
				popupPanel = null;
				if (popupBoard != null) {
					popupPanel = Utility.FindGameObject (popupBoard, "PopupPanel");
				}
				if (popupPanel != null) {
					// The same rule applies to select popups, closed through Cancel.
					if (popupPanel.GetComponent<PopupSelectManager>().target == null) {
						return;
					}
					if (popupPanel.GetComponent<PopupSelectManager>().target.name == "BattleControl") {
						// Destroy popup.
						PopupSelectBtnClicked (Utility.FindGameObject (popupPanel, "BtnCancel"));
						return;
					}
				}
				popupBoard = null;
				popupPanel = null;

				// If a reward, option, shop or continue screen is already open, Escape does
				// nothing. The option UI is created only when none of these exist.
				if (GameObject.Find("MainReward") != null) {
					return;
				}
				if (GameObject.Find("OptionMenu") != null) {
					return;
				}
				if (GameObject.Find("BattleStarShop") != null) {
					return;
				}
				if (GameObject.Find("Panel Continue(Clone)") != null) {
					return;
				}
				CreateBattleOptionUI ();

			}
		} else if (gameMode == CodeDefine.GAME_FINISHATTACK || gameMode == CodeDefine.GAME_ACCOUNT) {
			// 플레이어 처리 (정지).
			playHeroAniCtrl.SetMoveLocation (0f, 0f);

		} else if (gameMode == CodeDefine.GAME_MAPSET) {
			// 다음 미션 시작.

			// 전체 맵 한스테이지의 x시작/끝 수치 리셋.
			mapLimitStart = 0f;
			// The playable range goes back to a single map part starting at 0 before the next map
			// loads.
			mapLimitEnd = mapPartW;

			// 플레이어 처리 (정지).
			playHeroAniCtrl.SetMoveLocation (0f, 0f);

			// RefreshBattleField sets memoMapSetTime 0.8 seconds ahead. The map change waits for
			// that so the black fade-out finishes first.
			if (Time.time > memoMapSetTime) {
				SetBlendFadeIn (0f, 4f);
				gameMode = CodeDefine.GAME_BOSSINTRO;
				bossScequence = 0;

				// 맵 변경.
				ChangeMap (mapID);

				// 랜덤 이펙트 맵이 있는 경우 리셋.
				if (mapID > 0) {
					// Maps with an id above zero also reload their random data, layer objects and
					// ground objects for the new map.
					Xmls.Instance.LoadXmlRandMapData (mapID);
					CreateMapLayerObjects (mapID);
					CreateGroundObjects (mapID);
				}

				// Friendly heroes are put at x 100 on the base height. Other friendly units are
				// put at x -50 and keep their current height.
				if (isRightSet) {
					for (int hero = 0; hero < arrCharacters.Count; hero++) {
						if (((GameObject)arrCharacters[hero]).GetComponent<CharData>().team == CodeDefine.FRIEND) {
							if (((GameObject)arrCharacters[hero]).GetComponent<CharData>().charType == CodeDefine.CHARTYPE_HERO) {
								// AI를 배치 시키고 혹시 모르니 주인공 위치 처리.
								float changePos = 100f;
								playHeroAniCtrl.SetPosition (changePos, playHeroBasePosY);
							} else {
								float locationY = ((GameObject)arrCharacters[hero]).GetComponent<Transform>().position.y;
								((GameObject)arrCharacters[hero]).GetComponent<CharacterAniController>().SetPosition (-50f, locationY);
							}
						}
					}
				} else {
					for (int hero = 0; hero < arrCharacters.Count; hero++) {
						if (((GameObject)arrCharacters[hero]).GetComponent<CharData>().team == CodeDefine.FRIEND) {
							if (((GameObject)arrCharacters[hero]).GetComponent<CharData>().charType == CodeDefine.CHARTYPE_HERO) {
								float changePos = 100f;
								playHeroAniCtrl.SetPosition (changePos, playHeroBasePosY);
							} else {
								float locationY = ((GameObject)arrCharacters[hero]).GetComponent <Transform>().position.y;
								((GameObject)arrCharacters[hero]).GetComponent <CharacterAniController>().SetPosition (-50f, locationY);
							}
						}
					}
				}
				// 적(AI) 보스 캐릭터 등장.
				GenAI ();

				// The right gate and its arrow belong to the finished part and are removed once
				// the new map is set.
				if (gateRightGO != null) {
					Destroy (gateRightGO);
					gateRightGO = null;
				}
				if (gateArrowRightGO != null) {
					Destroy (gateArrowRightGO);
					gateArrowRightGO = null;
				}
			}
		} else if (gameMode == CodeDefine.GAME_BOSSINTRO) {
			// 보스 등장 단계.
			if (bossScequence == 0) {
				bossScequence = 1;

				Vector3 decoPos1;
				Vector3 decoPosTarget1;
				Vector3 decoPos2;
				Vector3 decoPosTarget2;

				// Same escort layout as the prolog. A boss decoration and the boss intro guide are
				// added, and step 0 runs only once because bossScequence becomes 1 first.
				if (heroD[1] != null) {
					decoPos1 = Vector3.zero;
					decoPos1.x = playHero.GetComponent <Transform >().position.x - 140f;
					decoPos1.y = playHeroBasePosY - 65f;
					decoPosTarget1 = Vector3.zero;
					decoPosTarget1.x = playHeroBasePosX - 140f;
					decoPosTarget1.y = decoPos1.y;
					decoHero1 = CreateDecoHero (heroD[1].typeId , heroD[1].nameId, decoPos1, decoPosTarget1);
				}
				if (heroD[2] != null) {
					decoPos2 = Vector3.zero;
					decoPos2.x = playHero.GetComponent <Transform >().position.x - 70f;
					decoPos2.y = playHeroBasePosY + 65f;
					decoPosTarget2 = Vector3.zero;
					decoPosTarget2.x = playHeroBasePosX - 70f;
					decoPosTarget2.y = decoPos2.y;
					decoHero2 = CreateDecoHero (heroD[2].typeId , heroD[2].nameId, decoPos2, decoPosTarget2);
				}
				CreateDecoBoss ();

				CreateBossIntro(BossIntroManager.MODE_GUIDE_IN);
			} else if (bossScequence == 1) {
				// 주인공 유닛이 마지막 지점 도착할때까지 대기.
				if (playHero.GetComponent <Transform >().position.x < playHeroBasePosX) {
					playHeroAniCtrl.SetMoveLocation (0.8f , 0f);
				} else {
					playHeroAniCtrl.SetMoveLocation (0f, 0f);

					float camWidth = screenW;
					if (camWidth > 1280f) {
						camWidth = 1280f;
					}
					GameObject tempCamPosGo = new GameObject();
					Vector3 pos = Vector3.zero;
					pos.x = mapLimitEnd - camWidth / 2f - 1f;
					pos.y = playHero.transform.position.y;
					pos.z = playHero.transform.position.z;
					tempCamPosGo.transform.position = pos;
					tempCamPosGo.name = "tempCamPosGo2";
					SetCameraMode (CodeDefine.CAMERA_MOVE , tempCamPosGo, 2f);

					bossScequence = 2;
				}
			} else if (bossScequence == 2) {
				// 보스 출력.
				if (mapCamMode == CodeDefine.CAMERA_MOVE_STOP) {
					CreateBossIntro (BossIntroManager.MODE_BOSSTALK);
					if (decoHero1 != null) {
						Destroy (decoHero1);
						decoHero1 = null;
					}
					if (decoHero2 != null) {
						Destroy (decoHero2);
						decoHero2 = null;
					}
					bossScequence = 3;
				}
			} else if (bossScequence == 3) {
				// 보스 대화 끝날때까지 대기. (BossInroManager에서 NextSequence로 호출됨). ⇒ NextBossIntroScequence(); (this에 함수 놓음).

				// 비정상적인 타이밍을 예외 처리.
				prologNextTimer = 3f;

			} else if (bossScequence == 4) {
				// 카메라 다시 복귀.
				prologNextTimer -= Time.deltaTime;
				if (prologNextTimer < 0f) {
					prologNextTimer = 0f;
				}
				// The boss decoration is removed when the camera is back at default or after 3
				// seconds, whichever comes first.
				if (mapCamMode == CodeDefine.CAMERA_DEFAULT || prologNextTimer <= 0f) {
					// 보스 Destroy.
					if (decoBoss != null) {
						Destroy (decoBoss);
						decoBoss = null;
					}
					bossScequence = 5;
				}
			} else if (bossScequence == 5) {
				// 전투 단계로 넘김.
				bossScequence = 0;
				// The boss intro ends by re-entering the starting walk, which leads to GAME_START
				// or the tutorial as at the first start.
				gameMode = CodeDefine.GAME_STARTING_MOVE;
			}
		} else if (gameMode == CodeDefine.GAME_POPPAUSE) {
			// 배틀하지 않는 상태.
			// 플레이어 처리 (정지).
			playHeroAniCtrl.SetMoveLocation (0f, 0f);
		}

		// 카메라 이동 처리.
		MapCamMoveProcess ();

		// 보스전 게이트 열리기 확인.
		if (isBossGateOpen) {
			// Entering the last 100 units of the map while the boss gate is open starts the map
			// refresh. The early return skips the open-road check and timers for this frame.
			if (GetHeroPosition ().x > mapLimitEnd - 100f) {
				// 보스 게이트 갱신.
				gateRightGO.GetComponent <GateAniController>().SetAutoDestroy ();
				RefreshBattleField ();
				return;
			}
		}

		// 앞길 오픈 범위를 넘어갔는지 화살표 toggle.
		if (isOpenRoad) {
			// Example: mapLimitEnd 2560, mapPartW 1280 and mapCamW 1280 give a threshold of 2560 -
			// 1280 + 640 = 1920. Passing it closes the open road once.
			if (GetHeroPosition ().x > mapLimitEnd - mapPartW + mapCamW / 2f) {
				isOpenRoad = false;

				// 시작 제한값을 오른쪽 넘어가는 화살표 비출 때만 원래 맵 값 다 보여줌.
				mapLimitStart = mapLimitEnd - mapPartW;

				// 엿볼려는 욕심은... 버려..
				if (gateArrowRightGO != null) {
					Destroy (gateArrowRightGO);
					gateArrowRightGO = null;
				}
			}
		}

		// While paused, buff durations and the combo window do not count down.
		if (IsPause ()) {
			; // 게임 정지(현재 팝업 떠 있음).
		} else {
			// 버프 총 지속 시간은 숏 카운트 다운 해야 하므로 프레임별 처리.
			for (int i = 0, length = Xmls.Instance.btlStarShopItem.Length; i < length; i++) {
				// Each active shop buff loses the frame time and is clamped to 0 so it never goes
				// negative.
				if (Xmls.Instance.btlStarShopItem [i].usedTime > 0f) {
					Xmls.Instance.btlStarShopItem [i].usedTime -= Time.deltaTime;
					if (Xmls.Instance.btlStarShopItem [i].usedTime <= 0f) {
						Xmls.Instance.btlStarShopItem [i].usedTime = 0f;
					}
				}
			}


			// 콤보 체커 처리 진행.
			if (comboCount > 0 && comboChecker > 0f) {
				// The combo window only runs while a combo exists. When it reaches zero the combo
				// log is reset, once, because the checker stays at 0.
				comboChecker -= Time.deltaTime;
				if (comboChecker < 0f) {
					comboChecker = 0f;
					ResetComboLog ();
				}
			}

		}

	}

	// 보스 연출 다음 단계 돌입.
	public void NextBossIntroScequence() {
		// Moving to step 4 and sending the camera back to the player lets Update finish the boss
		// intro.
		bossScequence = 4;
		SetCameraMode (CodeDefine.CAMERA_MOVE_PLAYERBACK, playHero, 0f);
	}

	// 배틀 필드 갱신.
	void RefreshBattleField() {
		// Update picks up the map change in GAME_MAPSET once memoMapSetTime passes. It fades in
		// and moves on to the boss intro.
		gameMode = CodeDefine.GAME_MAPSET;
		memoMapSetTime = Time.time + 0.8f;

		// 보스게이트 오픈 상태 제거.
		isBossGateOpen = false;

		// A black blend fades out over the 0.8 second wait so the map swap happens behind it.
		CreateBlend (CodeDefine.BLEND_BLACK);
		SetBlendFadeOut (1f, 4f);

		isRightSet = false;

		if (gateArrowRightGO != null) {
			Destroy (gateArrowRightGO);
			gateArrowRightGO = null;
		}
	}

	// 플레이어 영웅 데이터 셋.
	void SetPlayerHero() {

		// Heroes in attack position are first placed by their slot number, 0 to 2. Slots outside
		// that range are ignored.
		CharacterData [] arrHero = new CharacterData[3];
		int num = 0;
		for (int i = 0; i < UserData.Instance.myHeroes.Count; i++) {
			if (UserData.Instance.myHeroes[i].usedType == CodeDefine.BTLPOS_ATTACK) {
				if (UserData.Instance.myHeroes[i].useSlot >= 0 && UserData.Instance.myHeroes[i].useSlot <= 2) {
					arrHero[UserData.Instance.myHeroes[i].useSlot] = UserData.Instance.myHeroes[i];
					// num counts every match, so a second hero in the same slot is counted
					// although it replaces the first.
					num++;
				}
			}
		}
		playHeroEA = num;
		heroD = new CharacterData[3];
		int heroD_index = 0;
		// Filled slots are packed to the front in slot order. Example: only slots 0 and 2 used
		// gives heroD[0] from slot 0, heroD[1] from slot 2 and heroD[2] null.
		for (int i = 0; i < arrHero.Length; i++) {
			if (arrHero[i] != null) {
				heroD[heroD_index] = arrHero[i];
				heroD_index++;
			}
		}

		// 출전 영웅에 버프 초기화.
		for (int i = 0; i < heroD.Length; i++) {
			if (heroD[i] != null) {
				// Buffs from earlier play are cleared on each hero going into battle. Empty
				// entries are skipped.
				heroD[i].buff.Clear();
			} else {
				; // NULL 에러.
			}
		}

		// 0번째 영웅 출전하도록 초기화.
		ChangeHero (heroIndex);
	}

	// 몬스터 레벨 고려해서 점수 처리.
	public int ReturnEnemyHeroAvorageLevel() {

		// 상대방 영웅 레벨 합계.
		int indexSum = 0;
		// 상대방 영웅 수.
		int heroCount = 0;

		// 상대방 영웅 레벨 평균.
		int indexAvorage = 0;

		// Null entries are skipped and do not count toward the average.
		for (int i = 0; i < enemyHero.Count; i++) {
			if (enemyHero[i] != null) {
				indexSum += enemyHero [i].level;
				heroCount++;
			}
		}
		if (heroCount > 0) {
			// The average uses integer division, so levels 5 and 6 give 11 / 2 = 5. An empty or
			// all-null list returns 0.
			indexAvorage = indexSum / heroCount;
		}

		return indexAvorage;
	}

	// 던전 데이터 셋.
	void SetDundeonData() {

		int length = Xmls.Instance.dungeonGen.Length;

		// This local hides the genPosition field, so nothing here changes the field Update checks
		// during init.
		int genPosition = 0;
		int genOrder = 0;
		int genCharType = 0;
		int genCharId = 0;
		int genLevel = 0;
		int genCount = 0;
		bool genIsBoss = false;

		for (int i = 0; i < length; i++) {
			// Only rows matching the current chapter, stage and difficulty are used. Each matching
			// row becomes one spawn entry.
			if (Xmls.Instance.dungeonGen[i].chapter == chapter && Xmls.Instance.dungeonGen[i].stage == stage && Xmls.Instance.dungeonGen[i].difficult == BattleControl.difficult) {
				genPosition = Xmls.Instance.dungeonGen[i].genPosition;
				// These three values are set only while still zero, so the first non-zero row wins
				// and values set before this call are kept.
				if (objectGenEA == 0) {
					objectGenEA = Xmls.Instance.dungeonGen[i].objectEA;
				}
				if (groupMinAIEA == 0) {
					groupMinAIEA = Xmls.Instance.dungeonGen[i].groupMin;
				}
				if (groupMaxAIEA == 0) {
					groupMaxAIEA = Xmls.Instance.dungeonGen[i].groupMax;
				}
				genOrder = Xmls.Instance.dungeonGen[i].order;
				genCharType = Xmls.Instance.dungeonGen[i].charType;
				genCharId = Xmls.Instance.dungeonGen[i].charId;
				genLevel = Xmls.Instance.dungeonGen[i].genLevel;
				genCount = Xmls.Instance.dungeonGen[i].genEA;
				genIsBoss = Xmls.Instance.dungeonGen[i].isBoss;
				AddGenData (genPosition, genOrder, genCharType, genCharId, genLevel, genCount, genIsBoss);
			}
		}

		// 보스전 몬스터 포함돼 있으면 보스전으로 강제 셋팅 + 보스 skip 체크 초기화.
		for (int i = 0; i < arrGen.Count; i++) {
			// Any boss entry in arrGen turns the mission into a boss mission.
			if (((GenData)arrGen[i]).isBoss) {
				this.missionMode = CodeDefine.MISSON_BOSS;
				break;
			}
		}

		// Boss entries are left out of the level range. If every entry is a boss, genMinLevel
		// keeps this start value and genMaxLevel stays 0.
		int minLevel = 99999999;
		int maxLevel = 0;
		int maxCount = 0;
		for (int i = 0; i < arrGen.Count; i++) {
			// 보스전은 레벨 0이므로 최대 레벨 못찾도록 조건 달아줌.
			if (((GenData)arrGen[i]).isBoss == false) {
				if (minLevel > ((GenData)arrGen[i]).level) {
					minLevel = ((GenData)arrGen[i]).level;
				}
				if (maxLevel < ((GenData)arrGen[i]).level) {
					maxLevel = ((GenData)arrGen[i]).level;
				}
			}

			// genMaxCount ends as the highest spawn position in arrGen, not the number of entries.
			if (maxCount < ((GenData)arrGen[i]).genPosition) {
				maxCount = ((GenData)arrGen[i]).genPosition;
			}
		}
		this.genMinLevel = minLevel;
		this.genMaxLevel = maxLevel;
		this.genMaxCount = maxCount;
	}

	// PvP대전에서 사용되는 적 데이터 셋.
	void SetEnemyData() {
		this.missionMode = CodeDefine.MISSON_VSHERO;
		// PvP 대전 상대의 파츠 수와 위치 순번은 일치함.
		int length = enemyHero.Count;
		// Each enemy hero gets its own position, starting at 1, and genMaxCount equals the hero
		// count.
		this.genMaxCount = length;

		for (int i = 0; i < enemyHero.Count; i++) {
			AddHeroGenData (i + 1, 0, CodeDefine.CHARTYPE_ENEMYHERO, enemyHero[i].nameId, enemyHero[i].grade, enemyHero[i].level, 1, true);

			// PvP에서 적이 하나의 파츠에만 영웅을 출전하도록 설정시, 보조 유닛은 모두 같은 파츠에 출전하도록 처리.
			for (int j = 0; j < enemyBot.Count; j++) {
				// Every bot is added again at each hero's position. Example: 2 heroes and 3 bots
				// give 2 hero entries and 6 bot entries.
				AddGenData (i + 1, 0, CodeDefine.CHARTYPE_BOT, enemyBot[j].nameId, enemyBot[j].level, 1, false);
			}
		}
	}

	/// <summary>
	/// Entries from this helper always have grade 0. Only AddHeroGenData sets a grade.
	/// </summary>
	void AddGenData(int gen_position , int order, int char_type, int char_id, int level, int char_ea, bool isBoss) {
		GenData genData = new GenData();
		genData.genPosition = gen_position;
		genData.order = order;
		genData.charType = char_type;
		genData.charID = char_id;
		genData.grade = 0;
		genData.level = level;
		genData.ea = char_ea;
		genData.isBoss = isBoss;
		arrGen.Add (genData);
	}

	/// <summary>
	/// The grade string is turned into a number through CharacterData.GetGradeIntFromString. The
	/// rest matches AddGenData.
	/// </summary>
	void AddHeroGenData(int gen_position , int order, int char_type, int char_id, string grade, int level, int char_ea, bool isBoss) {
		GenData genData = new GenData();
		genData.genPosition = gen_position;
		genData.order = order;
		genData.charType = char_type;
		genData.charID = char_id;
		genData.grade = CharacterData.GetGradeIntFromString(grade);
		genData.level = level;
		genData.ea = char_ea;
		genData.isBoss = isBoss;
		arrGen.Add (genData);
	}
}
