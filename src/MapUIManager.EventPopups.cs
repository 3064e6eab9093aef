/*
 * Runs the map screen's per-frame housekeeping inside a partial MonoBehaviour: LateUpdate drives
 * several countdown timers that refresh menu badge icons, keep the building-placement panel
 * tracking the building being placed, heal heroes, apply timed events and, on a slower shared
 * timer, open at most one queued popup. SetEventData turns each period event into a rate on
 * UserData, and LateUpdate then derives the AppGlobals event flags from those rates, which the
 * badge refresh reads on its next pass. The Create methods instantiate popup prefabs under fixed
 * object names that LateUpdate later looks up with GameObject.Find to decide whether another popup
 * may open, so those names must stay in step.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using static NetData;

public partial class MapUIManager : MonoBehaviour {
	#region MonoBehaviour
	/// <summary>
	/// Each block below keeps its own countdown fed by Time.deltaTime, so the blocks run at
	/// different rates within the same frame; a block whose timer has not run out does nothing this
	/// frame.
	/// </summary>
	void LateUpdate() {
		btnIconRefreshTime -= Time.deltaTime;
		if (btnIconRefreshTime < 0f) {
			// Badge refresh runs every 0.5 seconds.
			btnIconRefreshTime = 0.5f;

			bool heroNew = false;
			bool subEvent = false;

			// The hero scan runs only on every second badge refresh, so roughly once a second;
			// between scans AppGlobals.isHeroNew keeps its last value. Example: counter 0 to 1
			// skips the scan, 1 to 2 scans and resets to 0.
			heroNewCheckCounter += 1;
			if (heroNewCheckCounter >= 2) {
				heroNewCheckCounter = 0;
				bool heroNewCheck = false;
				// A hero counts as new as soon as any hero has unspent stat or skill points, and
				// the loop stops at the first one; an empty hero list leaves the flag false.
				for (int i=0; i<UserData.Instance.myHeroes.Count; i++) {
					if (UserData.Instance.myHeroes[i].statPoint > 0 || UserData.Instance.myHeroes[i].skillPoint > 0) {
						heroNewCheck = true;
						break;
					}
				}
				AppGlobals.isHeroNew = heroNewCheck;
			}

			if (AppGlobals.isHeroNew || AppGlobals.isItemNew || AppGlobals.isSoldierNew) heroNew = true;
			else heroNew = false;

			if (AppGlobals.isHeroScoutEvent || AppGlobals.isHeroCombineEvent || AppGlobals.isItemEvent) subEvent = true;
			else subEvent = false;
			// The top hero menu badge combines its sub-buttons: an event mark if any hero sub-menu
			// has an event, a new mark if heroes, items or soldiers are new. SetIcon's first
			// argument is the event flag, the second the new flag.
			btnIconSubMenuHero.GetComponent<ButtonIcons>().SetIcon(subEvent, heroNew);
			btnIconSubHeroHeroes.GetComponent<ButtonIcons>().SetIcon(false, AppGlobals.isHeroNew);
			btnIconSubHeroScout.GetComponent<ButtonIcons>().SetIcon(AppGlobals.isHeroScoutEvent, false);
			btnIconSubHeroCombine.GetComponent<ButtonIcons>().SetIcon(AppGlobals.isHeroCombineEvent, false);
			btnIconSubHeroItem.GetComponent<ButtonIcons>().SetIcon(AppGlobals.isItemEvent, AppGlobals.isItemNew);
			btnIconSubHeroSoldier.GetComponent<ButtonIcons>().SetIcon(false, AppGlobals.isSoldierNew);

			btnIconSubMenuSocial.GetComponent<ButtonIcons>().SetIcon(AppGlobals.isAttackEvent, false);
			btnIconSubSocialAttack.GetComponent<ButtonIcons>().SetIcon(AppGlobals.isAttackEvent, false);

			btnIconSubMenuEtc.GetComponent<ButtonIcons>().SetIcon(AppGlobals.isStarShopEvent, false);
			btnIconSubEtcStarshop.GetComponent<ButtonIcons>().SetIcon(AppGlobals.isStarShopEvent, false);
		}

		// Placement preview runs only while map touch is active, the build menu is open and a
		// building is being placed.
		if (MapManager.isMapTouchActive && curMapUIMod == MapUIMod.BuildMenu && mapMgr.installBd != null) {
			// The tile lookup uses the base's x moved left by 40 units per extra tile of width; a
			// base 3 tiles wide is shifted 80 units, a 1-wide base not at all.
			Vector2 bdBasePos = mapMgr.tileMgr.GetTileIndexAtPosition(mapMgr.installBdBase.position.x - (40f * (mapMgr.installBdInfo.refBd.baseSize.x - 1)), mapMgr.installBdBase.position.y);
			bool isBuildable = mapMgr.tileMgr.CheckBuildableAtPosition(bdBasePos.x, bdBasePos.y, mapMgr.installBdInfo.refBd.baseSize.x, mapMgr.installBdInfo.refBd.baseSize.y);
			if (isBuildable) {
				// SetActive is called only on a change of state, and the build button and its
				// background are always switched together so they stay in step.
				if (btnBdBuild.activeSelf == false) {
					btnBdBuild.SetActive(true);
					sprBdBuildBg.SetActive(true);
				}
			} else {
				if (btnBdBuild.activeSelf == true) {
					btnBdBuild.SetActive(false);
					sprBdBuildBg.SetActive(false);
				}
			}

			Vector3 setPos = panelBdBuild.GetComponent<Transform>().position;
			// The two divisions by 400 cancel, so the offset is the world distance from the camera
			// divided by orthographicSize. Example: orthographicSize 400 and a building 200 units
			// right of the camera gives x 0.5; zooming out to 800 halves it to 0.25.
			float orthoSize = mapMgr.mapCamera.orthographicSize / 400f;
			float setPosX = (mapMgr.installBd.parent.position.x - mapMgr.mapCamera.transform.position.x) / 400f / orthoSize;
			float setPosY = (mapMgr.installBd.parent.position.y - mapMgr.mapCamera.transform.position.y) / 400f / orthoSize;
			setPos.x = setPosX;
			setPos.y = setPosY + 3000;
			setPos.z = 2;
			panelBdBuild.GetComponent<Transform>().position = setPos;
		}

		simpleNoticeListTime -= Time.deltaTime;
		if (simpleNoticeListTime < 0f) {
			simpleNoticeListTime = 0;
		}

		simpleNoticeRefreshTime -= Time.deltaTime;
		// Once the notice timer has run out, the top-left notice toggles open or closed only while
		// notices are queued and the top-left slide area is TOPLEFTUI_NONE; in every other case an
		// open notice is closed. The timer is not reset here.
		if (simpleNoticeRefreshTime < 0f) {
			if (UserData.Instance.simpleNotices.Count > 0) {
				if (topLeftSlideMode == CodeDefine.TOPLEFTUI_NONE) {
					if (isSimpleNoticeOpened) TopLeftSimpleNoticeClose();
					else TopLeftSimpleNoticeOpen();
				} else {
					if (isSimpleNoticeOpened) TopLeftSimpleNoticeClose();
				}
			} else {
				if (isSimpleNoticeOpened) TopLeftSimpleNoticeClose();
			}
		}

		// The money label cleanup runs once, on the frame the countdown crosses zero; while the
		// timer rests at zero nothing here runs.
		if (moneyRefreshTime > 0) {
			moneyRefreshTime -= Time.deltaTime;
			if (moneyRefreshTime < 0) {
				moneyRefreshTime = 0;
				if (lblGold.GetComponent<TweenScale>() != null) Destroy(lblGold.GetComponent<TweenScale>());
				if (lblStar.GetComponent<TweenScale>() != null) Destroy(lblStar.GetComponent<TweenScale>());
				// Scale is only raised, never lowered: a label at 30 keeps 30, while one at 20 on
				// x is set to 24 on both x and y.
				if (lblGold.GetComponent<TweenScale>() == null) {
					if (lblGold.transform.localScale.x < 24f || lblGold.transform.localScale.y < 24f) {
						Vector3 gsTxtScale2 = lblGold.transform.localScale;
						gsTxtScale2.x = 24f;
						gsTxtScale2.y = 24f;
						lblGold.transform.localScale = gsTxtScale2;
					}
					lblGold.GetComponent<UILabel>().MakePixelPerfect();
				}
				if (lblStar.GetComponent<TweenScale>() == null) {
					if (lblStar.transform.localScale.x < 24f || lblStar.transform.localScale.y < 24f) {
						Vector3 gsTxtScale2 = lblStar.transform.localScale;
						gsTxtScale2.x = 24f;
						gsTxtScale2.y = 24f;
						lblStar.transform.localScale = gsTxtScale2;
					}
					lblStar.GetComponent<UILabel>().MakePixelPerfect();
				}
			}
		}

		// While the multi-make panel is open it refreshes every 0.5 seconds; when closed the timer
		// is held at 0.5 so the first refresh after opening waits a full half second.
		if (isMultyMakeOpened) {
		//	갱신
			multyMakeRefreshTime -= Time.deltaTime;
			if (multyMakeRefreshTime < 0) {
				multyMakeRefreshTime = 0.5f;
				LeftMultyMakeModeUpdate();
			}
		} else {
			multyMakeRefreshTime = 0.5f;
		}

		// Healing, event data and popups only run once the tutorial is complete.
		if (UserData.Instance.tutorialCompleted) {
			if (UserData.Instance.myHeroes.Count > 0) {
				autoCureTimer -= Time.deltaTime;
				if (autoCureTimer <= 0) {
					// Healing runs once per 60 seconds of play while the player has heroes.
					autoCureTimer = 60f;

					// Elapsed minutes since the last heal come from DateTime ticks, 10,000,000 per
					// second; 3 minutes since lastDateTick is 1,800,000,000 ticks, /1e7/60 = 3.
					// Anything under a minute counts as 1, and lastDateTick moves to now so the
					// next pass measures from here.
					float userPlayMinutes = (UserData.Instance.NowTime().Ticks - AppGlobals.lastDateTick) / 10000000f / 60f;
					if (userPlayMinutes < 1f) userPlayMinutes = 1f;
					AppGlobals.lastDateTick = UserData.Instance.NowTime().Ticks;

					for (int i=0; i<UserData.Instance.myHeroes.Count; i++) {
						// Heroes at 0 hp are not healed here. A hero whose usedType is not
						// BTLPOS_NONE gains the elapsed minutes, any other gains a flat 1, both
						// capped at hpMax; example: elapsed 3 and hp 48 of 50 gives 51, clamped to
						// 50.
						if (UserData.Instance.myHeroes[i].hp > 0) {
							if (UserData.Instance.myHeroes[i].usedType != CodeDefine.BTLPOS_NONE) {
								UserData.Instance.myHeroes[i].hp += userPlayMinutes;
							} else {
								UserData.Instance.myHeroes[i].hp += 1;
							}
							if (UserData.Instance.myHeroes[i].hp >= UserData.Instance.myHeroes[i].hpMax) {
								UserData.Instance.myHeroes[i].hp = UserData.Instance.myHeroes[i].hpMax;
							}
						}
					}
				}
			}

			dataTimer -= Time.deltaTime;
			if (dataTimer <= 0f) {
				// Event data is recomputed once per second.
				dataTimer = 1f;

				if (AppGlobals.periodEvents.Count > 0) {
					// Every period event is applied in list order, so when two entries share a
					// type the later one decides that rate, including setting it to 0 if its
					// window has passed. The flags below are only rewritten while the list is
					// non-empty; with an empty list they keep their previous values.
					int pEventsCount = AppGlobals.periodEvents.Count;
					for (int i=0; i<pEventsCount; i++) {
						SetEventData(AppGlobals.periodEvents[i]);
					}
					// Each flag is true when any of its rates is non-zero, so a negative rate also
					// raises it.
					if (UserData.Instance.rateShopSale != 0) {
						AppGlobals.isItemEvent = true;
					} else {
						AppGlobals.isItemEvent = false;
					}

					if (UserData.Instance.rateHeroScout != 0) {
						AppGlobals.isHeroScoutEvent = true;
					} else {
						AppGlobals.isHeroScoutEvent = false;
					}

					if (UserData.Instance.rateHeroTradeExp != 0 || UserData.Instance.rateHeroTradeUp != 0) {
						AppGlobals.isHeroCombineEvent = true;
					} else {
						AppGlobals.isHeroCombineEvent = false;
					}

					if (UserData.Instance.rateAttackGold != 0 || UserData.Instance.rateAttackItem != 0 || UserData.Instance.rateAttackHeroExp != 0) {
						AppGlobals.isAttackEvent = true;
					} else {
						AppGlobals.isAttackEvent = false;
					}

					if (UserData.Instance.rateDungeonGold != 0 || UserData.Instance.rateDungeonItem != 0 || UserData.Instance.rateDungeonHeroExp != 0) {
						AppGlobals.isDungeonEvent = true;
					} else {
						AppGlobals.isDungeonEvent = false;
					}
				}

				if (AppGlobals.starShopEvents.Count > 0) {
					// Walks backwards so RemoveAt does not skip the entry that slides into the
					// removed slot. The flag is set true after the sweep even if the sweep emptied
					// the list; it drops to false on the next pass, when the count is 0.
					for (int i=AppGlobals.starShopEvents.Count-1; i>=0; i--) {
						if (UserData.Instance.CheckApplyTime(AppGlobals.starShopEvents[i].subCondition, AppGlobals.starShopEvents[i].startTime, AppGlobals.starShopEvents[i].endTime) == false) {
							AppGlobals.starShopEvents.RemoveAt(i);
						}
					}
					AppGlobals.isStarShopEvent = true;
				} else {
					AppGlobals.isStarShopEvent = false;
				}
			}

			// While pop loading is pending, map touch is disabled every frame and NetLoad's
			// free-load state follows the main menu: on only when no menu view, listed object or
			// noticePop exists, off otherwise. IsFreeLoad is called only on a change of state.
			if (AppGlobals.isPopsNetLoad) {
				MapManager.isMapTouchActive = false;
				//popAlert 와 popSelect creator에서 팝 확인해서, false시키기
				if (curMenuView == null && curMapUIMod == MapUIMod.MainMenu && GameObject.Find("QuestMenu") == null && GameObject.Find("MainReward") == null && GameObject.Find("PopupSelect(Clone)") == null && 
					GameObject.Find("PopupAlert(Clone)") == null && noticePop == null && GameObject.Find("NoticePop") == null && GameObject.Find("DailyPop") == null && GameObject.Find("PakageEventPop") == null) {
					if (NetLoad.isFreeLoad == false) {
						NetLoad.IsFreeLoad(true);
					}
				} else {
					if (NetLoad.isFreeLoad) NetLoad.IsFreeLoad(false);
				}
			}

			// The popups below share one countdown reset to POPSTIMER_GAP, and each pass does at
			// most one thing, in priority order: a notice poster, then server recall deductions,
			// then the daily attendance check and guides. Nothing happens while a menu view,
			// quest, reward, popup or notice is open.
			AppGlobals.popsTimer -= Time.deltaTime;
			if (AppGlobals.popsTimer <= 0) {
				AppGlobals.popsTimer = AppGlobals.POPSTIMER_GAP;
				if (curMenuView == null && curMapUIMod == MapUIMod.MainMenu && GameObject.Find("QuestMenu") == null && GameObject.Find("MainReward") == null && GameObject.Find("PopupSelect(Clone)") == null && 
					GameObject.Find("PopupAlert(Clone)") == null && noticePop == null) {
					if (AppGlobals.noticePosters.Count > 0) {
						// Posters are consumed one per pass from the front of the queue.
						CreateNoticePosterPop(AppGlobals.noticePosters[0].posterUrl);
						AppGlobals.noticePosters.RemoveAt(0);
					} else {
						if (UserData.Instance.serverRecalls.Count > 0) {
							int setGold = 0;
							int setStar = 0;
							int serverRecallItemValue = 0;
							// Backward walk so RemoveAt leaves unvisited indices intact; every
							// entry is removed, and ones whose item_type is neither "1" nor "2"
							// are dropped without effect. Amounts are made positive before
							// summing, so "-50" and "30" of type "2" add up to 80 gold to take
							// away; int.Parse throws on a non-numeric amount.
							for (int i=UserData.Instance.serverRecalls.Count-1; i>=0; i--) {
								if (UserData.Instance.serverRecalls[i].item_type == "1") {
									serverRecallItemValue = int.Parse(UserData.Instance.serverRecalls[i].amount);
									if (serverRecallItemValue < 0) serverRecallItemValue *= -1;
									setStar += serverRecallItemValue;
								} else if (UserData.Instance.serverRecalls[i].item_type == "2") {
									serverRecallItemValue = int.Parse(UserData.Instance.serverRecalls[i].amount);
									if (serverRecallItemValue < 0) serverRecallItemValue *= -1;
									setGold += serverRecallItemValue;
								}

								UserData.Instance.serverRecalls.RemoveAt(i);
							}

							// The totals are subtracted, then the updated gold, star and save data
							// are sent to the server with CMD006.
							UserData.Instance.UserGoldChange(-setGold);
							UserData.Instance.UserStarChange(-setStar);

							string savedUserData = SaveManager.GetSaveNetUserData();
							NetworkManager.CMD006(AppGlobals.USER_FACE_URL, UserData.Instance.getUserLevel(), AppGlobals.USER_WIN, AppGlobals.USER_BATTLE, UserData.Instance.getUserGold(), UserData.Instance.getUserStar(),
								UserData.Instance.getUserPotion(), UserData.Instance.userSocial, AppGlobals.USER_COMMENT, savedUserData, NetworkManager.CODE_UPDATE006, null, "");
						} else {
							// Days since the attendance start are whole years times 365 plus the
							// difference in day of year. Example: start on day 364 of one year and
							// now on day 2 of the next gives 365 + (2 - 364) = 3.
							DateTime loginRecord = new DateTime(AppGlobals.startDailyTick);
							int gapYear = UserData.Instance.NowTime().Year - loginRecord.Year;
							int gapDay = UserData.Instance.NowTime().DayOfYear - loginRecord.DayOfYear;
							int daily = ((gapYear * 365) + (gapDay));

							// dailyGap compares that count with the last day recorded: exactly 1
							// opens the daily popup for the new day; 7 or more grants the
							// returning bonus and restarts counting from today; any other non-zero
							// value, 2 to 6 or negative, restarts counting without a bonus; 0
							// means today is already recorded and the guide checks run.
							int dailyGap = daily - AppGlobals.dailyCount;
							if (dailyGap == 1) {
								CreateDailyPop(daily);
								AppGlobals.dailyCount = daily;
								SaveManager.SaveDate();
							} else if (dailyGap >= 7) {
								MapManager.isMapTouchActive = false;
								UserData.Instance.UserGoldChange(AppGlobals.BACKUSER_GOLDBONUS);
								sb.Remove(0, sb.Length);
								sb.Append(AppGlobals.BACKUSER_GOLDBONUS);
								Strings.ShowPopupAlertMsg(this.gameObject, MsgId.MsgBackBonus, sb);
								AppGlobals.dailyCount = 0;
								AppGlobals.startDailyTick = UserData.Instance.NowTime().Ticks;	//	시작일에 로그인하지 않았으면 로그인했을 때 날짜 저장
								SaveManager.SaveDate();
							} else if (dailyGap != 0) {
								AppGlobals.dailyCount = 0;
								AppGlobals.startDailyTick = UserData.Instance.NowTime().Ticks;	//	시작일에 로그인하지 않았으면 로그인했을 때 날짜 저장
								SaveManager.SaveDate();
							} else if (GameObject.Find("DailyPop") == null) {
								// The flag is set in both branches, so the package popup is
								// attempted at most once while the flag stays set; with no star
								// shop events it is skipped.
								if (AppGlobals.isFirstShopEventNotice == false) {
									if (AppGlobals.starShopEvents.Count > 0) {
										AppGlobals.isFirstShopEventNotice = true;
										CreatePackageEventPop();
									} else {
										AppGlobals.isFirstShopEventNotice = true;
									}
								}

								// Guides wait until the package popup is gone.
								if (AppGlobals.isFirstShopEventNotice && GameObject.Find("PakageEventPop") == null) {
									if (UserData.Instance.isLoseGuide) {
										// guideKind picks one guide message, with -1 meaning still
										// undecided; fewer than 3 heroes goes straight to 4.
										int guideKind = -1;
										if (UserData.Instance.myHeroes.Count < 3) guideKind = 4;
										else {
											int heroesCount = UserData.Instance.myHeroes.Count;
											bool isSetPassed = false;
											// Only heroes in the attack position are examined, in
											// list order; the first hero that settles a kind stops
											// the loop, and for kinds 1 and 2 is stored as
											// selecedGuideHeroKey. Unspent stat points give 2.
											for (int i=0; i<heroesCount; i++) {
												if (UserData.Instance.myHeroes[i].usedType == CodeDefine.BTLPOS_ATTACK) {
													if (UserData.Instance.myHeroes[i].statPoint > 0) {
														guideKind = 2;
														UserData.Instance.selecedGuideHeroKey = UserData.Instance.myHeroes[i].key;
														break;
													} else {
														// Kind 1 means the inventory holds a piece this hero
														// could wear: weapons and armor must match the
														// hero's type through CharacterData, head and
														// accessory items only need limitLevel at or below
														// the hero's level. Each inner break leaves the item
														// loop, and the isSetKind check after it leaves the
														// hero loop.
														bool isSetKind = false;

														if (UserData.Instance.invenItemWeapon.Count > 0) {
															for (int n=0; n<UserData.Instance.invenItemWeapon.Count; n++) {
																if (UserData.Instance.invenItemWeapon[n].itemClass == CharacterData.GetHeroWeaponType(UserData.Instance.myHeroes[i].typeId)) {
																	if (UserData.Instance.invenItemWeapon[n].limitLevel <= UserData.Instance.myHeroes[i].level) {
																		guideKind = 1;
																		UserData.Instance.selecedGuideHeroKey = UserData.Instance.myHeroes[i].key;
																		isSetKind = true;
																		break;
																	}
																}
															}
															if (isSetKind) break;
														}
														if (UserData.Instance.invenItemHead.Count > 0) {
															for (int n=0; n<UserData.Instance.invenItemHead.Count; n++) {
																if (UserData.Instance.invenItemHead[n].limitLevel <= UserData.Instance.myHeroes[i].level) {
																	guideKind = 1;
																	UserData.Instance.selecedGuideHeroKey = UserData.Instance.myHeroes[i].key;
																	isSetKind = true;
																	break;
																}
															}
															if (isSetKind) break;
														}
														if (UserData.Instance.invenItemArmor.Count > 0) {
															for (int n=0; n<UserData.Instance.invenItemArmor.Count; n++) {
																if (UserData.Instance.invenItemArmor[n].itemClass == CharacterData.GetHeroArmorType(UserData.Instance.myHeroes[i].typeId)) {
																	if (UserData.Instance.invenItemArmor[n].limitLevel <= UserData.Instance.myHeroes[i].level) {
																		guideKind = 1;
																		UserData.Instance.selecedGuideHeroKey = UserData.Instance.myHeroes[i].key;
																		isSetKind = true;
																		break;
																	}
																}
															}
															if (isSetKind) break;
														}
														if (UserData.Instance.invenItemAccessory.Count > 0) {
															for (int n=0; n<UserData.Instance.invenItemAccessory.Count; n++) {
																if (UserData.Instance.invenItemAccessory[n].limitLevel <= UserData.Instance.myHeroes[i].level) {
																	guideKind = 1;
																	UserData.Instance.selecedGuideHeroKey = UserData.Instance.myHeroes[i].key;
																	isSetKind = true;
																	break;
																}
															}
															if (isSetKind) break;
														}

														// Kind 0 when an equipped piece's limitLevel is more
														// than 5 below the hero's level; level 20 with a
														// weapon limit of 14 gives 14 < 15, so 0, while
														// limit 15 passes. A hero passing all four slots
														// sets isSetPassed and the loop moves on.
														if (UserData.Instance.myHeroes[i].weapon.limitLevel < UserData.Instance.myHeroes[i].level-5) {
															guideKind = 0;
															break;
														} else isSetPassed = true;
														if (UserData.Instance.myHeroes[i].head.limitLevel < UserData.Instance.myHeroes[i].level-5) {
															guideKind = 0;
															break;
														} else isSetPassed = true;
														if (UserData.Instance.myHeroes[i].armor.limitLevel < UserData.Instance.myHeroes[i].level-5) {
															guideKind = 0;
															break;
														} else isSetPassed = true;
														if (UserData.Instance.myHeroes[i].accessory.limitLevel < UserData.Instance.myHeroes[i].level-5) {
															guideKind = 0;
															break;
														} else isSetPassed = true;
													}
												}
											}
											// Fallbacks when no hero settled a kind: 3 if some
											// hero passed the slot checks and the smelt building
											// exists, otherwise 0 if all four inventories are
											// empty, otherwise 4.
											if (guideKind == -1 && isSetPassed && BuildingManager.Instance.bdSmelt != null) {
												guideKind = 3;
											}
											if (guideKind == -1 && UserData.Instance.invenItemWeapon.Count == 0 && UserData.Instance.invenItemHead.Count == 0 && UserData.Instance.invenItemArmor.Count == 0 && UserData.Instance.invenItemAccessory.Count == 0) {
												guideKind = 0;
											}
											if (guideKind == -1) guideKind = 4;
										}

										// Every guide popup disables map touch while it is shown.
										if (guideKind == 0) {
											Strings.ShowPopupSelectMsg(this.gameObject, MsgId.MsgGuideShop);	MapManager.isMapTouchActive = false;
										} else if (guideKind == 1) {
											Strings.ShowPopupSelectMsg(this.gameObject, MsgId.MsgGuideHeroItem);	MapManager.isMapTouchActive = false;
										} else if (guideKind == 2) {
											Strings.ShowPopupSelectMsg(this.gameObject, MsgId.MsgGuideHeroSet);	MapManager.isMapTouchActive = false;
										} else if (guideKind == 3) {
											Strings.ShowPopupSelectMsg(this.gameObject, MsgId.MsgGuideItemUpgrade);	MapManager.isMapTouchActive = false;
										} else {
											Strings.ShowPopupSelectMsg(this.gameObject, MsgId.MsgGuideScout);	MapManager.isMapTouchActive = false;
										}

									} else if (GameObject.Find("PopupSelect(Clone)") == null) {
										// Without a lose guide and with no select popup left, pop
										// loading ends: the flag is cleared and, if free load was
										// on, it is switched off and touch restored.
										if (AppGlobals.isPopsNetLoad) {
											AppGlobals.isPopsNetLoad = false;
											if (NetLoad.isFreeLoad) {
												NetLoad.IsFreeLoad(false);
												MapManager.isMapTouchActive = true;
											}
										}
										if (UserData.Instance.isCommentEnd == false) {
											// The review prompt opens once commentLinkDate has
											// passed and the sequence is not 1; commentLinkDate is
											// then moved far past the current tick so this check
											// stays false on later passes.
											if (UserData.Instance.NowTime().Ticks > UserData.Instance.commentLinkDate && AppGlobals.commentLinkScequence != 1) {
												AppGlobals.commentLinkScequence = 0;
												UserData.Instance.commentLinkDate = UserData.Instance.NowTime().Ticks + 999999999999999999;
												sb.Remove(0, sb.Length);
												sb.AppendFormat("{0}", AppGlobals.COMMENT_STAR_BONUS).ToString();
												Strings.ShowPopupSelectMsg(this.gameObject, MsgId.MsgReviewGuide, sb);	MapManager.isMapTouchActive = false;
											}
										}
									}
								}
							}
						}
					}
				}
			}
		}
	}
	#endregion
	#region Function
	void OnApplicationPause() {
		Debug.Log ("OnApplicationPause");
		// Touch is restored on pause only from a clear main menu after the tutorial; an open
		// select, alert, quest or user info object, and every other mode, leaves touch as it is.
		if (curMenuView == null) {
			switch (curMapUIMod) {
			case MapUIMod.MainMenu:
				GameObject getPopupSelect = GameObject.Find("PopupSelect(Clone)");
				GameObject getPopupAlert = GameObject.Find("PopupAlert(Clone)");
				GameObject getQuestMenu = GameObject.Find("QuestMenu");
				GameObject getMainUserInfo = GameObject.Find("MainUserInfo");
				if (getPopupSelect != null || getPopupAlert != null || getQuestMenu != null || getMainUserInfo != null) {
					return;
				}

				if (UserData.Instance.tutorialCompleted) {
					if (MapManager.isMapTouchActive == false) MapManager.isMapTouchActive = true;
				}
				break;
			case MapUIMod.BuildMenu:
				break;
			case MapUIMod.SelectMenu:
				break;
			case MapUIMod.BdInfo:
				break;
			case MapUIMod.AllHide:
				break;
			}
		}
	}

	/// <summary>
	/// Maps one period event to one UserData rate: inside its apply window the rate takes rateVal,
	/// outside it resets to 0, and types other than 0 to 9 change nothing. Type 0 casts to int, so
	/// any fraction in rateVal is dropped.
	/// </summary>
	void SetEventData(PeriodEventData e_d) {
		if (e_d.type == 0) {	//	상점할인
			if (UserData.Instance.CheckApplyTime(e_d.subCondition, e_d.startTime, e_d.endTime)) {
				UserData.Instance.rateShopSale = (int)e_d.rateVal;
			} else UserData.Instance.rateShopSale = 0;

		} else if (e_d.type == 1) {		//	병사조합경험?
			if (UserData.Instance.CheckApplyTime(e_d.subCondition, e_d.startTime, e_d.endTime)) {
				UserData.Instance.rateHeroTradeExp = e_d.rateVal;
			} else UserData.Instance.rateHeroTradeExp = 0;

		} else if (e_d.type == 2) {		//	병사조합확률?
			if (UserData.Instance.CheckApplyTime(e_d.subCondition, e_d.startTime, e_d.endTime)) {
				UserData.Instance.rateHeroTradeUp = e_d.rateVal;
			} else UserData.Instance.rateHeroTradeUp = 0;

		} else if (e_d.type == 3) {		//	던전골드?
			if (UserData.Instance.CheckApplyTime(e_d.subCondition, e_d.startTime, e_d.endTime)) {
				UserData.Instance.rateDungeonGold = e_d.rateVal;
			} else UserData.Instance.rateDungeonGold = 0;

		} else if (e_d.type == 4) {		//	던전아이템?
			if (UserData.Instance.CheckApplyTime(e_d.subCondition, e_d.startTime, e_d.endTime)) {
				UserData.Instance.rateDungeonItem = e_d.rateVal;
			} else UserData.Instance.rateDungeonItem = 0;

		} else if (e_d.type == 5) {		//	던전영웅경험?
			if (UserData.Instance.CheckApplyTime(e_d.subCondition, e_d.startTime, e_d.endTime)) {
				UserData.Instance.rateDungeonHeroExp = e_d.rateVal;
			} else UserData.Instance.rateDungeonHeroExp = 0;

		} else if (e_d.type == 6) {		//	오또먼트골드?
			if (UserData.Instance.CheckApplyTime(e_d.subCondition, e_d.startTime, e_d.endTime)) {
				UserData.Instance.rateAttackGold = e_d.rateVal;
			} else UserData.Instance.rateAttackGold = 0;

		} else if (e_d.type == 7) {		//	오또먼트아이템?
			if (UserData.Instance.CheckApplyTime(e_d.subCondition, e_d.startTime, e_d.endTime)) {
				UserData.Instance.rateAttackItem = e_d.rateVal;
			} else UserData.Instance.rateAttackItem = 0;

		} else if (e_d.type == 8) {		//	오또먼트영웅경험?
			if (UserData.Instance.CheckApplyTime(e_d.subCondition, e_d.startTime, e_d.endTime)) {
				UserData.Instance.rateAttackHeroExp = e_d.rateVal;
			} else UserData.Instance.rateAttackHeroExp = 0;

		} else if (e_d.type == 9) {		//	영웅모집?
			if (UserData.Instance.CheckApplyTime(e_d.subCondition, e_d.startTime, e_d.endTime)) {
				UserData.Instance.rateHeroScout = e_d.rateVal;
			} else UserData.Instance.rateHeroScout = 0;
		}
	}

	/// <summary>
	/// Shows the visited user's face while visiting, otherwise the player's own.
	/// </summary>
	void SetThumbnail() {
		if (UserData.Instance.isVisit) {
			CreateThumbnail(UserData.Instance.selectedVisitUser.faceImageUrl);
		} else {
			CreateThumbnail(AppGlobals.USER_FACE_URL);
		}
	}

	/// <summary>
	/// Destroys the previous thumbnail before making a new one, so each call replaces the last
	/// instance. The new one is parented to panelProfileBot and placed at strProfilePhoto's local
	/// position with a fixed scale and rotation.
	/// </summary>
	void CreateThumbnail(string url) {
		if (mapThumbnail != null) Destroy(mapThumbnail);

		mapThumbnail = Instantiate(Utility.GetTownPrefab("Map/ThumbnailFace"), Vector3.zero, Quaternion.identity) as GameObject;
		mapThumbnail.GetComponent<MyThumbnail>().SetUrl(url);
		mapThumbnail.transform.parent = panelProfileBot.transform;
		mapThumbnail.transform.localPosition = new Vector3(strProfilePhoto.transform.localPosition.x, strProfilePhoto.transform.localPosition.y, strProfilePhoto.transform.localPosition.z);
		Vector3 thumbnailScale = new Vector3(6f, 1f, 6f);
		mapThumbnail.transform.localScale = thumbnailScale;
		Quaternion quaternion = Quaternion.Euler(new Vector3(90, 180, 0));
		mapThumbnail.transform.localRotation = quaternion;
	}

	void CreatePackageEventPop() {
		// Does nothing with no star shop events or once isStartBlockPackageEventPop is set; the
		// flag is set on creation, so later calls are blocked.
		if (AppGlobals.starShopEvents.Count <= 0) return;
		if (AppGlobals.isStartBlockPackageEventPop) return;
		GameObject getPanel = GameObject.Find("PakageEventPop");
		if (getPanel == null) {
			getPanel = Instantiate(Utility.GetTownPrefab("PackagePop/PakageEventPop")) as GameObject;
			getPanel.name = "PakageEventPop";
			int totalMsgCount = 0;
			// Random.Range with int bounds excludes the upper bound, so with 3 events it yields 0
			// to 299 and dividing by 100 gives index 0, 1 or 2 with equal chance. With one event
			// the index stays 0.
			if (AppGlobals.starShopEvents.Count > 1) totalMsgCount = UnityEngine.Random.Range(0, AppGlobals.starShopEvents.Count*100)/100;
			getPanel.GetComponent<PackageEventPopManager>().SetPopBottom(true, true);
			getPanel.GetComponent<PackageEventPopManager>().SetPopData(AppGlobals.starShopEvents[totalMsgCount]);
			AppGlobals.isStartBlockPackageEventPop = true;
		}
	}

	void CreateNoticePosterPop(string base_url) {
		MapManager.isMapTouchActive = false;
		noticePop = Instantiate(Utility.GetTownPrefab("NoticePop/NoticePop")) as GameObject;
		noticePop.name = "NoticePop";
		// The three characters before the last dot and the extension are cut off and replaced by a
		// language suffix plus .png; example: "a/bxyz.png" becomes "a/b", then "a/beng.png" for
		// eng. Languages other than the four listed get cnt. The URL needs at least three
		// characters before its last dot, or Substring gets a negative length and throws.
		int getBegin = base_url.LastIndexOf('.')-3;
		string setPosterUrl = base_url.Substring(0, getBegin);
		string getLanguage = Utility.GetLanguage();
		if (getLanguage == "kor") {
			setPosterUrl += "kor.png";
		} else if (getLanguage == "eng") {
			setPosterUrl += "eng.png";
		} else if (getLanguage == "jpn") {
			setPosterUrl += "jpn.png";
		} else if (getLanguage == "chn_gan") {
			setPosterUrl += "cns.png";
		} else {
			setPosterUrl += "cnt.png";
		}
		noticePop.GetComponent<NoticePopManager>().SetURL(setPosterUrl);
	}

	void CreateDailyPop(int daily) {
		// Any existing daily popup is asked to close before the new one is created.
		GameObject isPopExist = GameObject.Find("DailyPop");
		if (isPopExist != null) {
			isPopExist.GetComponent<DailyPopManager>().ClosePop();
			isPopExist = null;
		}

		MapManager.isMapTouchActive = false;
		mapMgr.SetMapBlurEffect(true);

		GameObject obj = Instantiate(Utility.GetTownPrefab("DailyPop/DailyPop")) as GameObject;
		Transform t = obj.transform;
		t.name = "DailyPop";
		// daily is the day count computed in LateUpdate, passed on as the popup's current index.
		obj.GetComponent<DailyPopManager>().SetCurrentIndex(daily);
	}

	void CreateLevelUpReward() {
		// Touch is disabled in both paths. If a MainReward is already open, the level-up view is
		// queued on it with the level as text instead of opening a second reward window.
		MapManager.isMapTouchActive = false;
		GameObject getReward = GameObject.Find("MainReward");
		if (getReward == null) {
			GameObject obj = Instantiate(Utility.GetTownPrefab("Reward/MainReward")) as GameObject;
			Transform t = obj.transform;
			t.name = "MainReward";
			t.GetComponent<RewardMenuManager>().InitView(RewardMenuManager.ViewMode.LevelUp);
			t.GetComponent<RewardMenuManager>().SetLevelUpData(UserData.Instance.getUserLevel());
		} else {
			string lv = System.Convert.ToString(UserData.Instance.getUserLevel());
			getReward.GetComponent<RewardMenuManager>().AddReserveView(RewardMenuManager.ViewMode.LevelUp, lv);
		}
	}
	#endregion
}
