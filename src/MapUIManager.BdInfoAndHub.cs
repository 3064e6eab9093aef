/*
 * Drives the map's building info sub-panel, the side sub-menu, the gold and star counter pop
 * animations, the IMGUI root and a chain of hub sign-in callbacks. SetBdInfoSubUI sorts the
 * selected building into a BdInfoType, shows the matching panel and plays a sound.
 * UpdateBdInfoDatas then fills that panel's labels. Both share curBdInfoUI and
 * curBdInfoTrainingUnit, so the refresh only makes sense after SetBdInfoSubUI has run. For the
 * hub, a dialog is shown and GUI input is blocked. Callbacks named by string then hand off to each
 * other (uid check, guest bind, auth, user profile), and each failure branch lifts the block.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization.Formatters.Binary;


public partial class MapUIManager : MonoBehaviour
{
	/// <summary>
	/// Hides every control and cost panel, then picks exactly one view from the building's flags
	/// and name before refreshing. The final refresh reads mapMgr.selectedBdInfo rather than the
	/// bdInfo argument, so the two are expected to be the same building.
	/// </summary>
	public void SetBdInfoSubUI(BuildingData bdInfo)
	{
		bdInfoOpenTime = Time.time;

		// Everything starts hidden so that only the panel activated further down is left visible.
		panelConstructingCtrl.SetActive(false);
		panelUpgradingCtrl.SetActive(false);
		panelMakingCtrl.SetActive(false);
		panelTrainingCtrl.SetActive(false);
		panelRewardingCtrl.SetActive(false);

		// None of these cost panels is switched back on anywhere in this method.
		panelConstructCost.SetActive(false);
		panelUpgradingCost.SetActive(false);
		panelMakingCost.SetActive(false);
		panelTrainingCost.SetActive(false);
		panelRewardBdCost.SetActive(false);

		// Only entries whose bdType is "bd" get a view. Any other type leaves all panels hidden
		// and falls straight through to the refresh.
		if (bdInfo.refBd.bdType == "bd")
		{
			// The under-construction flag is tested before any name, so a building that is still
			// being built shows the construction timer whatever it is.
			if (bdInfo.building)
			{
				curBdInfoUI = BdInfoType.Constructing;
				panelConstructingCtrl.SetActive(true);
				PlaySound(MapSound.BD_INSTALL);		
			}
			else
			{
				// Name checks come before the generic upgrading and working checks. Commander,
				// medicalcenter, smelt and the reward buildings therefore open their own view even
				// while upgrading or working. Only the two training halls and the dungeon test
				// upgrading themselves.
				if (bdInfo.refBd.bdNameEng == "commander")
				{
					curBdInfoUI = BdInfoType.Unit;
					OpenUnitHero();

					PlaySound(MapSound.BD_COMMAND);
				}
				else if (bdInfo.refBd.bdNameEng == "medicalcenter")
				{
					curBdInfoUI = BdInfoType.CureReady;
					OpenCureCenter();

					PlaySound(MapSound.BD_CURE);
				}
				else if (bdInfo.refBd.bdNameEng == "herotraining" || bdInfo.refBd.bdNameEng == "soldiertraining")
				{
					if (bdInfo.upgrading)
					{
						curBdInfoUI = BdInfoType.BdUpgrading;
						panelUpgradingCtrl.SetActive(true);
						PlaySound(MapSound.BD_INSTALL);
					}
					else
					{
						if (bdInfo.working)
						{
							// Overdue hero training is completed first, so a hero whose time has
							// run out is no longer marked as training when the loops below search.
							CheckTrainingHero();

							// Cleared so a unit found for a previously opened hall does not carry
							// over when this hall has none.
							curBdInfoTrainingUnit = null;
							if (bdInfo.refBd.bdNameEng == "herotraining")
							{
								for (int i = 0; i < UserData.Instance.myHeroes.Count; i++)
								{
									// The first of my heroes that is training and whose trainBdKey
									// equals the selected building's key wins. The loop stops
									// there.
									if (UserData.Instance.myHeroes[i].training && UserData.Instance.myHeroes[i].trainBdKey == mapMgr.selectedBdInfo.bdKey)
									{
										curBdInfoTrainingUnit = UserData.Instance.myHeroes[i];
										break;
									}
								}
							}
							else
							{
								for (int i = 0; i < UserData.Instance.mySoldiers.Count; i++)
								{
									if (UserData.Instance.mySoldiers[i].training && UserData.Instance.mySoldiers[i].trainBdKey == mapMgr.selectedBdInfo.bdKey)
									{
										curBdInfoTrainingUnit = UserData.Instance.mySoldiers[i];
										break;
									}
								}
							}

							// No unit of mine training in this hall (e.g. a friend's) leaves it null.
							if (curBdInfoTrainingUnit == null)
							{
								// A working hall with no matching unit gets TrainerReady, which
								// activates no panel here and has no refresh branch.
								curBdInfoUI = BdInfoType.TrainerReady;
							}
							else
							{
								curBdInfoUI = BdInfoType.Training;
								panelTrainingCtrl.SetActive(true);
							}
						}
						else
						{
							// An idle hall opens the training setup instead of a timer.
							curBdInfoUI = BdInfoType.TrainerSet;
							OpenTrainingCenter();
						}
						// The training-center sound plays for all three non-upgrading outcomes:
						// TrainerReady, Training and TrainerSet.
						PlaySound(MapSound.BD_TRAININGCENTER);
					}
				}
				else if (bdInfo.refBd.bdNameEng == "dungeon")
				{
					if (bdInfo.upgrading)
					{
						curBdInfoUI = BdInfoType.BdUpgrading;
						panelUpgradingCtrl.SetActive(true);
						PlaySound(MapSound.BD_INSTALL);
					}
					else
					{
						curBdInfoUI = BdInfoType.Dungeon;
						OpenDungeon();

						PlaySound(MapSound.BD_DUNGEON);
					}
				}
				else if (bdInfo.refBd.bdNameEng == "smelt")
				{
					curBdInfoUI = BdInfoType.ItemUpgrade;
					OpenUpgradeCenter();

					PlaySound(MapSound.ITEM_UPGRADE);
				}
				else if (bdInfo.refBd.bdNameEng == "lab" || bdInfo.refBd.bdNameEng == "lab_s" || bdInfo.refBd.bdNameEng == "windmill" || bdInfo.refBd.bdNameEng == "windmill_s" ||
					     bdInfo.refBd.bdNameEng == "postoffice" || bdInfo.refBd.bdNameEng == "postoffice_s" || bdInfo.refBd.bdNameEng == "waterwheel" || bdInfo.refBd.bdNameEng == "waterwheel_s")
				{
					// Reward buildings, including their "_s" variants, always land on Rewarding,
					// even when upgrading or working.
					curBdInfoUI = BdInfoType.Rewarding;
					panelRewardingCtrl.SetActive(true);

					PlaySound(MapSound.BD_FARM);
				}
				else if (bdInfo.upgrading)
				{
					// For all other buildings, upgrading is checked before working, so an upgrade
					// timer hides a production timer.
					curBdInfoUI = BdInfoType.BdUpgrading;
					panelUpgradingCtrl.SetActive(true);
				
					PlaySound(MapSound.BD_INSTALL);
				}
				else if (bdInfo.working)
				{
					curBdInfoUI = BdInfoType.Making;
					panelMakingCtrl.SetActive(true);

					// The sound depends on the name: logging, mine and stockfarm have their own,
					// and any other producer falls back to the farm sound.
					if( bdInfo.refBd.bdNameEng == "logging")
						PlaySound(MapSound.BD_LOG);
					else if( bdInfo.refBd.bdNameEng == "mine")
						PlaySound(MapSound.BD_MINE);
					else if( bdInfo.refBd.bdNameEng == "stockfarm")
						PlaySound(MapSound.BD_STOCK);
					else
						PlaySound(MapSound.BD_FARM);
				}
				else
				{
					curBdInfoUI = BdInfoType.MakeReady;
					// An idle producer goes straight to the product-selection step. The MakeReady
					// refresh branch writes nothing.
					BdSelectWorkingProductStep1MakeClicked();

					if( bdInfo.refBd.bdNameEng == "logging")
						PlaySound(MapSound.BD_LOG);
					else if( bdInfo.refBd.bdNameEng == "mine")
						PlaySound(MapSound.BD_MINE);
					else if( bdInfo.refBd.bdNameEng == "stockfarm")
						PlaySound(MapSound.BD_STOCK);
					else
						PlaySound(MapSound.BD_FARM);
				}
			}
		}
		else
		{
		}

		// Fills the view chosen above using the global selection.
		UpdateBdInfoDatas(mapMgr.selectedBdInfo);
	}

	/// <summary>
	/// Branches on the curBdInfoUI that SetBdInfoSubUI stored. CureReady, MakeReady, RewardReady,
	/// TrainerReady and Unit write nothing. Each timer branch shows remaining time as H/M/S, a
	/// truncated percent and a 0–1 slider.
	/// </summary>
	public void UpdateBdInfoDatas(BuildingData bdInfo)
	{
		if (curBdInfoUI == BdInfoType.Constructing)
		{
			UILabel label;
			// sb is one shared StringBuilder, so it is emptied before every AppendFormat.
			// Otherwise text from the previous label would be prepended.
			sb.Remove(0,sb.Length);
			// The arguments are swapped in the format: {1} is the display name looked up in the
			// building table, {0} the level. Level 3 with name "Farm" gives "Farm LV.3".
			lblBdName.GetComponent<UISysFontLabel>().Text = sb.AppendFormat("{1} LV.{0}", bdInfo.bdLevel, Xmls.Instance.buildings[Xmls.Instance.GetBdArrayIndex(bdInfo.refBd.bdNameEng)].bdName).ToString();
			lblBdComent.GetComponent<UISysFontLabel>().Text = string.Empty;

			label = lblConstructTimeNum.GetComponent<UILabel>();

			// Remaining seconds are truncated to int and split by 3600 and 60. 3725 gives hour 1,
			// minute 2, second 5, shown as "1H 2M 5S".
			int seconds = (int)(bdInfo.workingTimeMax - bdInfo.WorkingTime);
			int hour = seconds / 3600;
			int minute = (seconds % 3600) / 60;
			int second = (seconds % 3600) % 60;
			sb.Remove(0,sb.Length);			
			label.text = sb.AppendFormat("{0}H {1}M {2}S", hour, minute, second).ToString();

			sb.Remove(0,sb.Length);
			// The percent is elapsed over total, scaled by 100 and truncated. 45 of 120 seconds
			// gives 37.5, shown as "37%".
			lblConstructProgress.GetComponent<UISysFontLabel>().Text = sb.AppendFormat("{0}%", (int)(bdInfo.WorkingTime * 100f / bdInfo.workingTimeMax)).ToString();

			UISlider t = progConstructTime.GetComponent<UISlider>();
			// The slider takes the same ratio unscaled, 45/120 = 0.375.
			t.sliderValue = (bdInfo.WorkingTime / bdInfo.workingTimeMax);

			sprConstructBdIcon.GetComponent<UISprite>().spriteName = GetBdIcon(mapMgr.selectedBdInfo.refBd.bdNameEng);
		}
		else if (curBdInfoUI == BdInfoType.BdUpgrading)
		{
			UILabel label;
			label = lblUpgradingTimeNum.GetComponent<UILabel>();

			int seconds = (int)(bdInfo.workingTimeMax - bdInfo.WorkingTime);
			int hour = seconds / 3600;
			int minute = (seconds % 3600) / 60;
			int second = (seconds % 3600) % 60;
			sb.Remove(0,sb.Length);			
			label.text = sb.AppendFormat("{0}H {1}M {2}S", hour, minute, second).ToString();

			lblUpgradingProgress.GetComponent<UISysFontLabel>().Text = ((int)(bdInfo.WorkingTime * 100f / bdInfo.workingTimeMax)).ToString()+"%";

			UISlider s = progUpgradingTime.GetComponent<UISlider>();
			s.sliderValue = (bdInfo.WorkingTime / bdInfo.workingTimeMax);

			// Levels below 5 preview the next level, for example "LV.3 > LV.4". Level 5 and above
			// show "LV.5 > LV.MAX".
			if(bdInfo.bdLevel < 5)
			{
				sb.Remove(0,sb.Length);
				lblUpgradingChangeLv.GetComponent<UISysFontLabel>().Text = sb.AppendFormat("LV.{0} > LV.{1}", bdInfo.bdLevel, bdInfo.bdLevel+1).ToString();
			}
			else
			{
				sb.Remove(0,sb.Length);
				lblUpgradingChangeLv.GetComponent<UISysFontLabel>().Text = sb.AppendFormat("LV.{0} > LV.MAX", bdInfo.bdLevel).ToString();
			}

			sprUpgradeBdIcon.GetComponent<UISprite>().spriteName = GetBdIcon(mapMgr.selectedBdInfo.refBd.bdNameEng);
		}
		else if (curBdInfoUI == BdInfoType.CureReady)
		{
		}
		else if (curBdInfoUI == BdInfoType.MakeReady)
		{
		}
		else if (curBdInfoUI == BdInfoType.Making)
		{
			UILabel label;
			label = lblMakingTimeNum.GetComponent<UILabel>();

			int seconds = (int)(bdInfo.workingTimeMax - bdInfo.WorkingTime);
			int hour = seconds / 3600;
			int minute = (seconds % 3600) / 60;
			int second = (seconds % 3600) % 60;
			sb.Remove(0,sb.Length);			
			label.text = sb.AppendFormat("{0}H {1}M {2}S", hour, minute, second).ToString();

			sb.Remove(0,sb.Length);
			lblMakingProgress.GetComponent<UISysFontLabel>().Text = sb.AppendFormat("{0}%", (int)(bdInfo.WorkingTime * 100f / bdInfo.workingTimeMax)).ToString();

			UISlider s = progMakingTime.GetComponent<UISlider>();
			s.sliderValue = (bdInfo.WorkingTime / bdInfo.workingTimeMax);

			// Production also refreshes the product icon and name from the selected building's
			// refProduct.
			UpdateBdSelectWorkingProductStep2StartInfo(mapMgr.selectedBdInfo);
		}
		else if (curBdInfoUI == BdInfoType.RewardReady)
		{
		}
		else if (curBdInfoUI == BdInfoType.Rewarding)
		{
			// The reward type label is only rewritten for bdWorkType "reward". rewardType 0 means
			// gold; any other value shows the experience text.
			if (bdInfo.refBd.bdWorkType == "reward")
			{
				if (bdInfo.refBd.rewardType == 0)
					lblRewardType.GetComponent<UISysFontLabel>().Text = StringText.Init(StringId.Str_RewardTypeGold);
				else
					lblRewardType.GetComponent<UISysFontLabel>().Text = StringText.Init(StringId.Str_RewardTypeExp);
			}

			UILabel label;
			label = lblRewardTimeNum.GetComponent<UILabel>();

			int seconds = (int)(bdInfo.workingTimeMax - bdInfo.WorkingTime);
			int hour = seconds / 3600;
			int minute = (seconds % 3600) / 60;
			int second = (seconds % 3600) % 60;
			sb.Remove(0,sb.Length);			
			label.text = sb.AppendFormat("{0}H {1}M {2}S", hour, minute, second).ToString();

			sb.Remove(0,sb.Length);
			lblRewardProgress.GetComponent<UISysFontLabel>().Text = sb.AppendFormat("{0}%", (int)(bdInfo.WorkingTime * 100f / bdInfo.workingTimeMax)).ToString();

			UISlider s = progRewardTime.GetComponent<UISlider>();
			s.sliderValue = (bdInfo.WorkingTime / bdInfo.workingTimeMax);

			// This call has an empty body, so the reward panel shows only the timer values above.
			UpdateBdSelectWorkingRewardStartInfo(mapMgr.selectedBdInfo);
		}
		else if (curBdInfoUI == BdInfoType.TrainerReady)
		{
		}
		else if (curBdInfoUI == BdInfoType.Training)
		{
			// This depends on curBdInfoTrainingUnit being non-null. SetBdInfoSubUI sets Training
			// only after a unit was found.
			if (mapMgr.selectedBdInfo.refBd.bdNameEng == "herotraining")
			{
				sb.Remove(0,sb.Length);
				lblTrainingItemName.GetComponent<UISysFontLabel>().Text = sb.AppendFormat("LV.{0} {1}", curBdInfoTrainingUnit.level, Xmls.Instance.heroNames[curBdInfoTrainingUnit.nameId].name).ToString();
			}
			else
			{
				sb.Remove(0,sb.Length);
				lblTrainingItemName.GetComponent<UISysFontLabel>().Text = sb.AppendFormat("LV.{0} {1}", curBdInfoTrainingUnit.level, Xmls.Instance.soldierNames[curBdInfoTrainingUnit.nameId].name).ToString();
			}

			// Despite its name, startTime holds elapsed seconds: NowTime minus the unit's
			// trainStartTime.
			float startTime = (float)((UserData.Instance.NowTime() - curBdInfoTrainingUnit.trainStartTime).TotalSeconds);
			float endTime = curBdInfoTrainingUnit.trainTime;			

			// From level 2 on, the duration is cut by a percent taken from index level-2, so level
			// 2 uses the first entry. trainTime 3600 with an entry of 10 gives 3600 - 360 = 3240
			// seconds.
			if (mapMgr.selectedBdInfo.bdLevel > 1)
			{
				endTime -= endTime * (mapMgr.selectedBdInfo.refBd.upgradeEffectReduceWorkTime[mapMgr.selectedBdInfo.bdLevel - 2] / 100f);
			}

			UILabel label;
			label = lblTrainingTimeNum.GetComponent<UILabel>();

			// Remaining time is the reduced duration minus elapsed. 3240 minus 1000 elapsed gives
			// 2240, shown as "0H 37M 20S".
			int seconds = (int)(endTime - startTime);
			int hour = seconds / 3600;
			int minute = (seconds % 3600) / 60;
			int second = (seconds % 3600) % 60;
			sb.Remove(0,sb.Length);			
			label.text = sb.AppendFormat("{0}H {1}M {2}S", hour, minute, second).ToString();

			// Both the percent and the slider measure elapsed against the reduced duration.
			// 1000/3240 gives "30%" and 0.309.
			lblTrainingProgress.GetComponent<UISysFontLabel>().Text = ((int)(startTime * 100f / endTime)).ToString()+"%";

			UISlider s = progTrainingTime.GetComponent<UISlider>();
			s.sliderValue = startTime / endTime;
		}
		else if (curBdInfoUI == BdInfoType.Unit)
		{
		}
	}

	/// <summary>
	/// The atlas is assigned before spriteName so that the sprite name is resolved inside the
	/// product's own town atlas.
	/// </summary>
	public void UpdateBdSelectWorkingProductStep2StartInfo(BuildingData bdInfo)
	{
		UISprite s = sprWorkItem.GetComponent<UISprite>();
		s.atlas = Utility.GetTownAtlas(bdInfo.refProduct.atlasName);
		s.spriteName = bdInfo.refProduct.spriteName;

		lblMakingItemName.GetComponent<UISysFontLabel>().Text = bdInfo.refProduct.name;
	}

	public void UpdateBdSelectWorkingRewardStartInfo(BuildingData bdInfo)
	{
	}

	/// <summary>
	/// Only Open shows the buttons. Close, CloseHide and OpenHide all hide them and show the "Off"
	/// sprites. Visiting a friend uses the three-button friend set; the own village uses four
	/// buttons.
	/// </summary>
	public void SetSubMenuMod(SubMenuMod mod)
	{
		// The mode is stored before branching, so curSubMenuMod reflects the request even though
		// three of the four modes look the same.
		curSubMenuMod = mod;

		if (UserData.Instance.isVisit)
		{
			switch (mod)
			{
				case SubMenuMod.Close:
					btnFriendSubMenuHome.SetActive(false);
					btnFriendSubMenuSocial.SetActive(false);
					btnFriendSubMenuOption.SetActive(false);

					sprFriendSubMenuHomeOff.SetActive(true);
					sprFriendSubMenuSocialOff.SetActive(true);
					sprFriendSubMenuOptionOff.SetActive(true);
					break;

				case SubMenuMod.Open:
					btnFriendSubMenuHome.SetActive(true);
					btnFriendSubMenuSocial.SetActive(true);
					btnFriendSubMenuOption.SetActive(true);

					sprFriendSubMenuHomeOff.SetActive(false);
					sprFriendSubMenuSocialOff.SetActive(false);
					sprFriendSubMenuOptionOff.SetActive(false);
					break;

				case SubMenuMod.CloseHide:
					btnFriendSubMenuHome.SetActive(false);
					btnFriendSubMenuSocial.SetActive(false);
					btnFriendSubMenuOption.SetActive(false);

					sprFriendSubMenuHomeOff.SetActive(true);
					sprFriendSubMenuSocialOff.SetActive(true);
					sprFriendSubMenuOptionOff.SetActive(true);
					break;

				case SubMenuMod.OpenHide:
					btnFriendSubMenuHome.SetActive(false);
					btnFriendSubMenuSocial.SetActive(false);
					btnFriendSubMenuOption.SetActive(false);

					sprFriendSubMenuHomeOff.SetActive(true);
					sprFriendSubMenuSocialOff.SetActive(true);
					sprFriendSubMenuOptionOff.SetActive(true);
					break;
			}
		}
		else
		{
			switch (mod)
			{
				case SubMenuMod.Close:
					btnSubMenuVillage.SetActive(false);
					btnSubMenuHero.SetActive(false);
					btnSubMenuSocial.SetActive(false);
					btnSubMenuEtc.SetActive(false);

					sprSubMenuVillageOff.SetActive(true);
					sprSubMenuHeroOff.SetActive(true);
					sprSubMenuSocialOff.SetActive(true);
					sprSubMenuEtcOff.SetActive(true);
					break;

				case SubMenuMod.Open:
					btnSubMenuVillage.SetActive(true);
					btnSubMenuHero.SetActive(true);
					btnSubMenuSocial.SetActive(true);
					btnSubMenuEtc.SetActive(true);

					sprSubMenuVillageOff.SetActive(false);
					sprSubMenuHeroOff.SetActive(false);
					sprSubMenuSocialOff.SetActive(false);
					sprSubMenuEtcOff.SetActive(false);
					break;

				case SubMenuMod.CloseHide:
					btnSubMenuVillage.SetActive(false);
					btnSubMenuHero.SetActive(false);
					btnSubMenuSocial.SetActive(false);
					btnSubMenuEtc.SetActive(false);

					sprSubMenuVillageOff.SetActive(true);
					sprSubMenuHeroOff.SetActive(true);
					sprSubMenuSocialOff.SetActive(true);
					sprSubMenuEtcOff.SetActive(true);
					break;

				case SubMenuMod.OpenHide:
					btnSubMenuVillage.SetActive(false);
					btnSubMenuHero.SetActive(false);
					btnSubMenuSocial.SetActive(false);
					btnSubMenuEtc.SetActive(false);

					sprSubMenuVillageOff.SetActive(true);
					sprSubMenuHeroOff.SetActive(true);
					sprSubMenuSocialOff.SetActive(true);
					sprSubMenuEtcOff.SetActive(true);
					break;
			}

			// In the own-village branch, every mode also closes all four expanded sub-menus. The
			// friend branch has no equivalent.
			rootSubVillageMenu.SetActive(false);
			rootSubHeroMenu.SetActive(false);
			rootSubSocialMenu.SetActive(false);
			rootSubEtcMenu.SetActive(false);
		}
	}

	/// <summary>
	/// The state argument is not read. Any open menu view is destroyed and the map blur removed,
	/// then focus is cleared and the mode reset to Open.
	/// </summary>
	public void SetSubMenuState(bool state)
	{
		if (curMenuView != null)
		{
			Destroy(curMenuView.gameObject);
			curMenuView = null;

			mapMgr.SetMapBlurEffect(false);
		}

		FocusRightSubMenu(SubMenu.None);
		// 항상 서브메뉴 초기모드는 SubMenuMod.Open;
		SetSubMenuMod(SubMenuMod.Open);
	}

	/// <summary>
	/// Removes the finished TweenPosition from whichever root matches visit mode and clears the
	/// animation flag.
	/// </summary>
	private void SubMenuAniEnd()
	{
		if (UserData.Instance.isVisit)
		{
			Destroy(rootFriendSubMenu.GetComponent<TweenPosition>());
		}
		else
		{
			Destroy(rootSubMenu.GetComponent<TweenPosition>());
		}
		// Cleared only after the tween component is gone.
		subMenuAniState = false;
	}

	public void FocusRightSubMenu(SubMenu menuId)
	{
		selectedSubMenu = menuId;
	}

	/// <summary>
	/// Turns off map touches and hides the top-right quest panel while the detail view is up.
	/// </summary>
	public void EnterBdSelectWorkingDetail()
	{
		MapManager.isMapTouchActive = false;

		panelPostQuestTopR.SetActive(false);
	}

	/// <summary>
	/// Starts only when no TweenScale is attached, so calls made during a running pop are ignored.
	/// The label grows from 24 to 36 over 0.15 seconds. When finished, the tween calls the
	/// shrinking step by its method name on this object.
	/// </summary>
	public void StartCollectGoldSBiggerAnimation()
	{
		TweenScale ts = lblGold.GetComponent<TweenScale>();
		if (ts == null)
		{
			lblGold.AddComponent<TweenScale>();
			ts = lblGold.GetComponent<TweenScale>();
			ts.method = UITweener.Method.Linear;
			ts.style = UITweener.Style.Once;
			ts.duration = 0.15f;
			ts.eventReceiver = gameObject;
			ts.callWhenFinished = "StartCollectGoldSSmallerAnimation";
			ts.from = new Vector3(24f, 24f, 1f);
			ts.to = new Vector3(36f, 36f, 1f);
		}
	}

	/// <summary>
	/// Reuses the component added by the growing step, reversing it from 36 back to 24 with the end
	/// step as its callback. It assumes that component is still attached.
	/// </summary>
	public void StartCollectGoldSSmallerAnimation()
	{
		TweenScale ts = lblGold.GetComponent<TweenScale>();
		ts.method = UITweener.Method.Linear;
		ts.style = UITweener.Style.Once;
		ts.duration = 0.15f;
		ts.eventReceiver = gameObject;
		ts.callWhenFinished = "EndCollectGoldAnimation";
		ts.from = new Vector3(36f, 36f, 1f);
		ts.to = new Vector3(24f, 24f, 1f);

		ts.Reset(); // Nasty Hack!(기존의 TweenScale 기능이 제대로 동작하지 않음.
	}

	/// <summary>
	/// Destroying the tween lets the next collect add a fresh one. MakePixelPerfect restores the
	/// label's native size, and moneyRefreshTime is set to half a second.
	/// </summary>
	public void EndCollectGoldAnimation()
	{
		// 버그 방지용 삭제코드
		if (lblGold.GetComponent<TweenScale>() != null)
		{
			Destroy(lblGold.GetComponent<TweenScale>());
		}

		lblGold.GetComponent<UILabel>().MakePixelPerfect();

		moneyRefreshTime = 0.5f;
	}

	/// <summary>
	/// Same two-step pop as the gold label, applied to the star label: 24 to 36 and back, 0.15
	/// seconds each way.
	/// </summary>
	public void StartCollectStarSBiggerAnimation()
	{
		TweenScale ts = lblStar.GetComponent<TweenScale>();
		if (ts == null)
		{
			lblStar.AddComponent<TweenScale>();
			ts = lblStar.GetComponent<TweenScale>();
			ts.method = UITweener.Method.Linear;
			ts.style = UITweener.Style.Once;
			ts.duration = 0.15f;
			ts.eventReceiver = gameObject;
			ts.callWhenFinished = "StartCollectStarSSmallerAnimation";
			ts.from = new Vector3(24f, 24f, 1f);
			ts.to = new Vector3(36f, 36f, 1f);
		}
	}

	/// <summary>
	/// The mirror of the gold shrinking step, ending in EndCollectStarAnimation.
	/// </summary>
	public void StartCollectStarSSmallerAnimation()
	{
		TweenScale ts = lblStar.GetComponent<TweenScale>();
		ts.method = UITweener.Method.Linear;
		ts.style = UITweener.Style.Once;
		ts.duration = 0.15f;
		ts.eventReceiver = gameObject;
		ts.callWhenFinished = "EndCollectStarAnimation";
		ts.from = new Vector3(36f, 36f, 1f);
		ts.to = new Vector3(24f, 24f, 1f);

		ts.Reset(); // Nasty Hack!(기존의 TweenScale 기능이 제대로 동작하지 않음.
	}

	/// <summary>
	/// Removes the star tween so a later collect can start a new pop, then restores the label's
	/// size.
	/// </summary>
	public void EndCollectStarAnimation()
	{
		// 버그 방지용 삭제코드
		if (lblStar.GetComponent<TweenScale>() != null)
		{
			Destroy(lblStar.GetComponent<TweenScale>());
		}

		lblStar.GetComponent<UILabel>().MakePixelPerfect();

		moneyRefreshTime = 0.5f;
	}

	/// <summary>
	/// Finishes heroes whose elapsed time exceeds their raw trainTime, without the level reduction
	/// used for display. Each one is passed by list index to TrainingComplate with its hall. Its
	/// key and flag are then cleared. A hero with no matching building stays in training. Soldiers
	/// are not checked here.
	/// </summary>
	void CheckTrainingHero()
	{
		for (int i = 0; i < UserData.Instance.myHeroes.Count; i++)
		{
			if (UserData.Instance.myHeroes[i].training)
			{
				float startTime = (float)((UserData.Instance.NowTime() - UserData.Instance.myHeroes[i].trainStartTime).TotalSeconds);
				float endTime = UserData.Instance.myHeroes[i].trainTime;

				if (startTime > endTime)
				{
					for (int j = 0; j < BuildingManager.Instance.bds.Count; j++)
					{
						if (UserData.Instance.myHeroes[i].training && UserData.Instance.myHeroes[i].trainBdKey == BuildingManager.Instance.bds[j].GetComponent<BuildingData>().bdKey)
						{
							TrainerBdInfo.TrainingComplate(BuildingManager.Instance.bds[j].GetComponent<BuildingData>(), i, true);

							UserData.Instance.myHeroes[i].trainBdKey = 0;
							UserData.Instance.myHeroes[i].training = false;

							break;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Clamps whatever value the slider reports into 0–100 after assigning it.
	/// </summary>
	void ExpValueChanged(float value)
	{
		UISlider slider = progExp.GetComponent<UISlider>();
		slider.sliderValue = value;

		if (slider.sliderValue < 0f)
		{
			slider.sliderValue = 0f;
		}
		else if (slider.sliderValue > 100f)
		{
			slider.sliderValue = 100f;
		}
    }
    /// <summary>
    /// Does nothing while a quest menu exists. SetSubMenuState destroys any previous view before
    /// the new prefab is assigned to curMenuView, so only one menu view is kept at a time.
    /// </summary>
    private void PostBtnClicked()
    {
        if (GameObject.Find("QuestMenu") != null) return;

        MapManager.isMapTouchActive = false;

        mapMgr.SetMapBlurEffect(true);

        subMenuState = true;
        SetSubMenuState(subMenuState);

        GameObject prefabObj = Instantiate(Utility.GetTownPrefab("Message/MessageMenu")) as GameObject;
        Transform menuObject = prefabObj.transform;
        menuObject.name = "MessageMenu";

        curMenuView = menuObject;

        FocusRightSubMenu(SubMenu.None);
    }

    /// <summary>
    /// Same sequence as the post button, but with no quest-menu guard and no focus reset
    /// afterwards.
    /// </summary>
    private void AchivementBtnClicked()
    {
        MapManager.isMapTouchActive = false;

        mapMgr.SetMapBlurEffect(true);

        subMenuState = true;
        SetSubMenuState(subMenuState);

        GameObject prefabObj = Instantiate(Utility.GetTownPrefab("Quest/AchivementMenu")) as GameObject;
        Transform menuObject = prefabObj.transform;
        menuObject.name = "AchivementMenu";

        curMenuView = menuObject;
    }

    /// <summary>
    /// An empty hook that OnGUI calls each frame, meant to be overridden by subclasses.
    /// </summary>
    public virtual void OnMyGUI()
    {
    }

    /// <summary>
    /// Skipped entirely in test mode. The whole GUI is disabled while interfaceBlocked is set. The
    /// progress view is drawn after GUI.enabled is restored, so it stays interactive and visible
    /// during the block.
    /// </summary>
    void OnGUI()
    {
        if (UserData.Instance.isTest)
        {
            return;
        }

        GUI.enabled = !interfaceBlocked; // 이렇게 루트에서 한번만 처리하도록 하면 코드를 고칠 때 실수할 여지가 줄어듬. 
        OnMyGUI();
        debugWindow.DrawDebugWindow();
        GUI.enabled = true;
        {
            if (interfaceBlocked)
            {
                progressView.DrawProgressView();
            }
        }
    }

    /// <summary>
    /// A guest gets a join notice and map touch is turned off, with no dialog shown. Otherwise the
    /// "club" hub dialog opens, and the interface stays blocked until the plugin calls
    /// CallbackClose on this object.
    /// </summary>
    public void HubBtnClicked()
    {
        if (GameObject.Find("QuestMenu") != null) return;

        if (HubManager.Instance.IsGuest())
        {
            Strings.ShowPopupAlertMsg(gameObject, MsgId.MsgHubJoinNotice);
            MapManager.isMapTouchActive = false;
            return;
        }

        string viewKind = "club";

        DRATADEXHub2Plugin.DRATADEXHub.plugin.ShowDialog(viewKind, gameObject, "CallbackClose");

        BlockInterface(true);
    }

    protected void BlockInterface(bool _interfaceBlocked)
    {
        interfaceBlocked = _interfaceBlocked;
    }

	/// <summary>
	/// Opens the same dialog as HubBtnClicked, but without the quest-menu and guest checks.
	/// </summary>
	public void OpenMyHub()
	{			
		string viewKind = "club";
		DRATADEXHub2Plugin.DRATADEXHub.plugin.ShowDialog(viewKind, gameObject, "CallbackClose");

        BlockInterface(true);
	}

    /////////////////////////////////////////////// For HUB

    void CallbackClose(string strJSON)
    {
        // The raw JSON from the dialog is only logged, then the block is lifted.
        debugWindow.PushDebugMessage(strJSON);

        BlockInterface(false);
    }

    /// <summary>
    /// With a "uid" field, the candidate uid is stored and the server is asked about the current
    /// userName. The interface stays blocked until a later callback. Without it, the block is
    /// lifted at once.
    /// </summary>
    void AcquireUidCallback(string strJSON)
    {
        debugWindow.PushDebugMessage("AcquireUid Callback Json : " + strJSON + "\n");

        JSONObject json = new JSONObject(strJSON);
        JSONObject jUid = json.GetField("uid");

        if (jUid != null)
        {
            HubManager.Instance.SaveCandidateuid(jUid.str);
            // 겹치는 uid인지 서버를 한번 더 확인.
            NetworkManager.CMD041(UserData.Instance.userName, gameObject, "AcquireUidSuccessCallback");
        }
        else
        {
            BlockInterface(false);
        }

        debugWindow.PushDebugMessage(HubManager.Instance.GetCurrentInformation() + "\n" +
            "CANDIDATE_UID" + " : " + HubManager.Instance.GetCandidateuid() + "\n");
    }

    void AcquireUidSuccessCallback(string str)
    {
        // Replies "0" and "1" continue by binding the stored guest uid to the candidate uid. Any
        // other reply shows an unknown-error popup and unblocks.
        if (str == "0" || str == "1")  /* 중복 루틴, 미가입 */
        {
            debugWindow.PushDebugMessage("AcquireUidSuccessCallback Success\n");
            DRATADEXHub2Plugin.DRATADEXHub.plugin.GuestBind(HubManager.Instance.GetGuestuid(), HubManager.Instance.GetCandidateuid(), gameObject, "GuestBindCallback");
        }
        else
        {
            debugWindow.PushDebugMessage("AcquireUidSuccessCallback Fail\n");
            Strings.ShowPopupAlertMsg(gameObject, MsgId.MsgHubUnknownError);
            BlockInterface(false);
        }
    }

    void GuestBindCallback(string strJSON)
    {
        debugWindow.PushDebugMessage("GuestBind Callback Json : " + strJSON + "\n");

        JSONObject json = new JSONObject(strJSON);
        JSONObject jErrorCode = json.GetField("error_code");
        // Success requires an error_code field equal to 0. A missing field counts as failure. On
        // success, the hub uid replaces the guest and candidate uids, which are both emptied
        // before authenticating.
        if (jErrorCode != null && (int)jErrorCode.n == 0)
        {
            HubManager.Instance.SetStateBinded(); // 이제부터 guest binding을 할 수 없는 상태.
            HubManager.Instance.loggedin = true;
            HubManager.Instance.SaveHubuid(json.GetField("uid").str);
            HubManager.Instance.SaveGuestuid(String.Empty);
            HubManager.Instance.SaveCandidateuid(String.Empty);

            DRATADEXHub2Plugin.DRATADEXHub.plugin.Auth(gameObject, "AuthCallback");
        }
        else
        {
            BlockInterface(false);
        }

        debugWindow.PushDebugMessage(HubManager.Instance.GetCurrentInformation());
    }

    void AuthCallback(string strJSON)
    {
        debugWindow.PushDebugMessage("AuthCallback received\n");

        JSONObject json = new JSONObject(strJSON);
        JSONObject jErrorCode = json.GetField("error_code");
        // A successful auth stores the session key and did globally, then requests the "user/me"
        // profile. Failure shows a need-login popup and unblocks.
        if (jErrorCode != null && (int)jErrorCode.n == 0)
        {
            HubManager.Instance.loggedin = true;
            HubManager.Instance.SaveHubuid(json.GetField("uid").str);

            JSONObject jSessionKey = json.GetField("sessionkey");
            AppGlobals.SESSION_KEY = jSessionKey.str;

            JSONObject jDid = json.GetField("did");
            AppGlobals.DID = jDid.str;

            DRATADEXHub2Plugin.DRATADEXHub.plugin.AsyncRequest("user/me", String.Empty, gameObject, "UserMeCallback");
        }
        else
        {
            debugWindow.PushDebugMessage("---------------Auth fail\n");
            Strings.ShowPopupAlertMsg(gameObject, MsgId.MsgHubNeedLogin);
            BlockInterface(false);
        }

        debugWindow.PushDebugMessage(HubManager.Instance.GetCurrentInformation() + "\n");
    }

    void UserMeCallback(string strJSON)
    {
        Debug.Log("----UserMeCallback--");

        // JSonObject을 이용해서 분해함.
        JSONObject json = new JSONObject(strJSON);
        JSONObject jErrorCode = json.GetField("error_code");

        // Copies the profile into globals and userName. gender "M" maps to 0 and anything else to
        // 1. The server is then asked about the new userName, with CheckExistDataCallback as the
        // next step.
        if (jErrorCode != null && (int)jErrorCode.n == 0)
        {
            JSONObject jUid = json.GetField("uid");
            AppGlobals.HUB_USER_ID = jUid.str;
            HubManager.Instance.SaveHubuid(jUid.str);

            JSONObject jName = json.GetField("id");
            UserData.Instance.userName = jName.str;

            JSONObject jEmail = json.GetField("email");
            AppGlobals.EMAIL = jEmail.str;

            JSONObject jPicture = json.GetField("picture");
            AppGlobals.USER_FACE_URL = jPicture.str;

            JSONObject jCountry = json.GetField("country");
            HubManager.Instance.country = jCountry.str;
            AppGlobals.COUNTRY = jCountry.str;

            JSONObject jBirthday = json.GetField("birthday");
            AppGlobals.BIRTHDAY = jBirthday.str;

            JSONObject jGender = json.GetField("gender");
            if (jGender.str == "M")
                AppGlobals.USER_GENDER = 0;
            else
                AppGlobals.USER_GENDER = 1;

            JSONObject jComment = json.GetField("comment");
            AppGlobals.HUB_COMMENT = jComment.str;

            // The local comment is replaced by the hub comment only when it is null, empty, "." or
            // the empty-note placeholder, so a comment the user wrote is kept.
            if (AppGlobals.USER_COMMENT == null || AppGlobals.USER_COMMENT == String.Empty ||
                AppGlobals.USER_COMMENT == "." || AppGlobals.USER_COMMENT == AppGlobals.EMPTY_COMMENT_NOTE)
            {
                AppGlobals.USER_COMMENT = AppGlobals.HUB_COMMENT;
            }

            AppGlobals.LANGUAGE = Utility.GetLanguage();

            NetworkManager.CMD041(UserData.Instance.userName, gameObject, "CheckExistDataCallback");
        }
        else
        {
            BlockInterface(false);
        }

        debugWindow.PushDebugMessage(HubManager.Instance.GetCurrentInformation());

        // Runs after success and failure alike. Outside test mode, a non-empty country from the
        // plugin overrides the one from the profile.
        if (!UserData.Instance.isTest)
        {
            String countryHub = DRATADEXHub2Plugin.DRATADEXHub.plugin.GetCountry();
            if (countryHub != null && countryHub != String.Empty)
                AppGlobals.COUNTRY = countryHub;
        }
    }
}
