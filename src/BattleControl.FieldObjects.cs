/*
 * Builds and reacts to the battle map's field objects. Treasure chests ("masses") are spread over
 * up to three map segments by slot index, and breaking one may advance a quest item counter shown
 * in an on-screen log. Weighted tables from Xmls pick random pickups, bomb traps or jail traps,
 * and CreateEtc spawns the pickups at the target's position. Segment progress lives in
 * genPosition: SetPatterTrap, OpenRoad and CreateGate all read or advance it, and OpenRoad and
 * CreateGate reposition the right-hand gate arrow through CreateRightArrow.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 맵 생성을 총괄한다.
/// </summary>
public partial class BattleControl : MonoBehaviour {
	/// <summary>
	/// 보물 상자 파괴를 처리한다.
	/// </summary>
	public void CountMassBreak(int mass_type) {
		string strA = string.Empty;
		string strB = string.Empty;

		// The break sound plays for every chest type, including types with no quest branch below.
		PlaySound(BattleSound.OBJECT_BANG);

		// Each chapter's chest first reports its own destroy action, then rolls for a quest item
		// only while that item's flag is still on. Random.Range(0, 400) returns 0..399, so "<= 40"
		// passes 41 of 400 values, "<= 20" passes 21 and "<= 12" passes 13.
		if (mass_type == CodeDefine.MASS_CHAPTER02) {			// 보물상자02번일 경우
			QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Destroy_Mass02);				// 보물상자02번을 파괴했을 기록

			// 의뢰+ 진열상태 & 아이템 당첨
			if (isQAB_GetItem_FishyMark == true && UnityEngine.Random.Range(0, 400) <= 40) {		//10% 절반씩으로 조정
				// The log line shows the counter read back from UserData next to the first goal of
				// the matching sub-quest, for example "name 2 / 5".
				QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_GetItem_FishyMark);
				int current = UserData.Instance.UserMyQuestCurrentGoalNum(123, 3, 1);
				int subQuestIndex = Xmls.Instance.GetSubQuestIndex(123, 3);
				XmlData.XmlSubQuests xmlSubQuests = Xmls.Instance.subQuests[subQuestIndex];
				int goal = xmlSubQuests.goals[0].goalNum;
					strA = StringText.Init(StringId.Str_FishyMark);
					strB = strA + " " + current + " / " + goal;
				CreateLog(strB, Color.magenta);

				// Once the counter reaches the goal the flag is cleared, so later chests stop
				// rolling for this item.
				if (current >= goal) {
					isQAB_GetItem_FishyMark = false;				// 진열 상태 끔.
				}

				PlaySound(BattleSound.QUEST_ITEM);
				// Returning here means a chest yields at most one of the two chapter-2 quest items
				// per break.
				return;
			}
			if (isQAB_GetItem_StrangeMap2 == true && UnityEngine.Random.Range(0, 400) <= 20) {		//5% 절반씩으로 조정
				QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_GetItem_StrangeMap2);
				int current = UserData.Instance.UserMyQuestCurrentGoalNum(125, 2, 1);
				int subQuestIndex = Xmls.Instance.GetSubQuestIndex(125, 2);
				XmlData.XmlSubQuests xmlSubQuests = Xmls.Instance.subQuests[subQuestIndex];
				int goal = xmlSubQuests.goals[0].goalNum;
					strA = StringText.Init(StringId.Str_StrangeMap2);
					strB = strA + " " + current + " / " + goal;
				CreateLog(strB, Color.magenta);

				if (current >= goal) {
					isQAB_GetItem_StrangeMap2 = false;				// 진열 상태 끔.
				}

				PlaySound(BattleSound.QUEST_ITEM);
			}

		} else if (mass_type == CodeDefine.MASS_CHAPTER03) {			// 보물상자03번일 경우
			QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Destroy_Mass03);				// 보물상자03번을 파괴했을 기록

			// Chapter-3 chests roll for a single quest item; its flag gates the roll.
			if (isQAB_GetItem_WhiteHair == true) {						// 화이트 헤어 제작 중이라면
				// 의뢰+ 진열상태 & 아이템 당첨
				if (UnityEngine.Random.Range(0, 400) <= 20) {		//5% 절반씩으로 조정
					QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_GetItem_WhiteHair);
					int current = UserData.Instance.UserMyQuestCurrentGoalNum(132, 3, 1);
					int subQuestIndex = Xmls.Instance.GetSubQuestIndex(132, 3);
					XmlData.XmlSubQuests xmlSubQuests = Xmls.Instance.subQuests[subQuestIndex];
					int goal = xmlSubQuests.goals[0].goalNum;
						strA = StringText.Init(StringId.Str_WhiteHair);
						strB = strA + " " + current + " / " + goal;
					CreateLog(strB, Color.magenta);

					if (current >= goal) {
						isQAB_GetItem_WhiteHair = false;				// 진열 상태 끔.
					}

					PlaySound(BattleSound.QUEST_ITEM);
				} 
			}
		} else if (mass_type == CodeDefine.MASS_CHAPTER04) {			// 보물상자04번일 경우
			QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_Destroy_Mass04);				// 보물상자04번을 파괴했을 기록

			// Chapter-4 chests use the smallest window, 13 of 400 values.
			if (isQAB_GetItem_MagmaGolemTrace == true) {
				// 의뢰+ 진열상태 & 아이템 당첨
				if (UnityEngine.Random.Range(0, 400) <= 12) {		//3% 절반씩으로 조정
					QuestObserver.SendQuestAction(QuestObserver.QuestAction.QAB_GetItem_MagmaGolemTrace);
					int current = UserData.Instance.UserMyQuestCurrentGoalNum(142, 4, 1);
					int subQuestIndex = Xmls.Instance.GetSubQuestIndex(142, 4);
					XmlData.XmlSubQuests xmlSubQuests = Xmls.Instance.subQuests[subQuestIndex];
					int goal = xmlSubQuests.goals[0].goalNum;
						strA = StringText.Init(StringId.Str_MagmaGolemTrace);
						strB = strA + " " + current + " / " + goal;
					CreateLog(strB, Color.magenta);

					if (current >= goal) {
						isQAB_GetItem_MagmaGolemTrace = false;				// 진열 상태 끔.
					}

					PlaySound(BattleSound.QUEST_ITEM);
				}
			}
		}
	}

	public void CreateLog(string log, Color color) {
		// The anchor is looked up by name only on first use and cached; every log item is spawned
		// at it and then parented to it.
		if( logGenPoint == null ) {
			logGenPoint = GameObject.Find("Log Gen Point");
		}
		GameObject logItemGO = Utility.GetBattleUIsPrefab("UIs/NGUI UIs/Prefabs/LogItem");
		GameObject obj = Instantiate(logItemGO, logGenPoint.transform.position, logGenPoint.transform.localRotation) as GameObject;
		obj.GetComponent<Transform>().localScale = new Vector3(0.004166667f, 0.004166667f, 0.004166667f);
		obj.GetComponentInChildren<UISysFontLabel>().Text = log;
		obj.GetComponentInChildren<UISysFontLabel>().MakePixelPerfect();
		obj.GetComponentInChildren<UISysFontLabel>().color = color;
		// Each log gets the current counter as its index, and the counter then increments, so
		// indices are sequential in creation order.
		obj.GetComponent<LogController>().SetLogIndex( logKeyCounter );
		obj.transform.parent = logGenPoint.transform;
		logKeyCounter++;
	}

	public GameObject GetLogGenPoint() {
		return logGenPoint;
	}

	public int GetLogKeyCounter() {
		return logKeyCounter;
	}

	/// <summary>
	/// Chest slot indices run 0..13 for one segment, 0..29 for two and 0..45 for three, matching
	/// the ranges CreateMass maps to x positions. genMaxCount is capped at 3, so the last two cases
	/// share 46.
	/// </summary>
	private void SetMasses() {
		int massMaxEA = genMaxCount;
		if (massMaxEA > 3) {
			massMaxEA = 3;
		}

		int massGenEA = objectGenEA;
		// 보물 상자 생성
		if (massGenEA > 0) {
			//===================================================================
			// 첫 보물 상자 생성 로직
			//===================================================================
			int currentMax = 0;
			if (massMaxEA == 1) {
				currentMax = 14;
			} else if (massMaxEA == 2) {
				currentMax = 30;
			} else {
				currentMax = 46;
			}
			// For up to six chests the slot range is split evenly, one chest per band. Example:
			// currentMax 30 and 4 chests gives bands of 7, so chests land in [0,7), [7,14),
			// [14,21) and [21,28), since the upper bound of integer Random.Range is excluded.
			if (massGenEA <= 6) {
				int disposalRange = currentMax / massGenEA;
				for (int i = 0; i < massGenEA; i++) {
					CreateMass(UnityEngine.Random.Range(i * disposalRange, (i + 1) * disposalRange));
				}
			} else {
				// For more chests, each iteration has a 250-in-300 chance to push a shared offset
				// forward. The index is i plus that offset, so indices strictly increase and never
				// repeat.
				int jumpCounterStart = 0;
				int jumpCounterCurrent = 0;
				for (int i = 0; i < massGenEA; i++) {
					if (UnityEngine.Random.Range(0, 300) < 250) {
						jumpCounterStart++;
						// Capping the offset at currentMax - massGenEA keeps the last index at
						// most currentMax - 1. Example: currentMax 14 with 8 chests caps the
						// offset at 6, so the last index is at most 7 + 6 = 13.
						if (jumpCounterStart > currentMax - massGenEA) {
							jumpCounterStart = currentMax - massGenEA;
						}
					}
					jumpCounterCurrent = i + jumpCounterStart;
					CreateMass(jumpCounterCurrent);
				}
			}
		}
	}

	public int GetCurGenPosition() {
		return genPosition;
	}

	/// <summary>
	/// 보물 상자를 생성한다.
	/// </summary>
	public void CreateMass(int pos_idx) {
		//1. 생성할 보물상자의 수를 맵에 맞춰서 총 수량을 구하고, count값을 max의 크기에 맞춘다.
		int currentMax = genMaxCount;
		if (currentMax > 3) {
			currentMax = 3;
		}
		float genPositionX = -10 + UnityEngine.Random.Range(0, 200) / 10.0f;
		// Consecutive index pairs share one 300-unit column, because (pos_idx + 2) / 2 is integer
		// division. Example: indices 0 and 1 both give 100 + 300 - 50 = 350, plus 0..99. Index 13
		// gives 2150..2249.
		if (pos_idx < 14) {
			genPositionX = 100 + ((pos_idx + 2) / 2) * 300 - 50 + UnityEngine.Random.Range(0, 100);
		} else if (pos_idx < 30) {
			// Indices 14..29 restart the columns one mapPartW further right with a wider jitter of
			// 0..159. Index 14 lands at mapPartW + 20 .. mapPartW + 179.
			genPositionX = (mapPartW * 1) + 100 + (((pos_idx - 14) / 2) * 300) - 80 + UnityEngine.Random.Range(0, 160);
		} else {
			genPositionX = (mapPartW * 2) + 100 + (((pos_idx - 30) / 2) * 300) - 80 + UnityEngine.Random.Range(0, 160);
		}
		// Odd indices sit 100 units higher than even ones. Integer division turns Random.Range(0,
		// 200) / 100 into 0 or 1, which adds 0 or 50.
		float genPositionY = 115 + (pos_idx % 2) * 100 + ((UnityEngine.Random.Range(0, 200) / 100) * 50) - 10 + ((UnityEngine.Random.Range(0, 100) / 100) * 20);
		float genPositionZ = ReturnPosYToPosZ(genPositionY);
		
		Vector3 po = new Vector3(genPositionX, genPositionY, genPositionZ);
		GameObject expGO = Instantiate(massGO, po, massGO.transform.localRotation) as GameObject;
		int massType = 0;
		if (chapter == 0) {
			massType = CodeDefine.MASS_CHAPTER00;
		} else if (chapter == 1) {
			massType = CodeDefine.MASS_CHAPTER01;
		} else if (chapter == 2) {
			massType = CodeDefine.MASS_CHAPTER02;
		} else if (chapter == 3) {
			massType = CodeDefine.MASS_CHAPTER03;
		} else if (chapter == 4) {
			massType = CodeDefine.MASS_CHAPTER04;
		}
		MassData expData = expGO.GetComponent<MassData>();
		expData.keyID = massKeyCounter++;
		expData.massID = massType;
		// The chest records which map segment (1..4) contains its x. If x lies outside all four
		// segments, genPosition keeps the prefab's value.
		for (int i = 0; i < 4; i++) {
			if (genPositionX >= (i * mapPartW) && genPositionX < ((i + 1) * mapPartW)) {
				expData.genPosition = (i + 1);
			}
		}
		string bundlePack = Xmls.Instance.btlmapBundleCode[chapter].bundlePack;
		string filePath = ReturnMassPath(chapter);
		expGO.GetComponent<MassAniController>().ChangeAniCollection(bundlePack, filePath);
		expGO.name = "Mass";
	}

	/// <summary>
	/// 맵 이동을 제한시킨다.
	/// </summary>
	void SetPatterTrap() {
		// genPosition counts opened segments. Its entry in patternTrap is read at genPosition - 1,
		// and nothing happens while genPosition is 0.
		int genPosArg = genPosition - 1;
		if (genPosArg < 0) {
			genPosArg = 0;
		}
		if (genPosition > 0) {
			// -1 means no trap for this segment, and the road opens at once. Any other value flags
			// a pattern trap, and values below 100 also load three rock entries from the
			// trapRockPattern table.
			if (patternTrap[genPosArg] != -1) {
				isPatternTrap = true;
				if (patternTrap[genPosArg] < 100) {
					rockPattern[0] = Xmls.Instance.trapRockPattern[patternTrap[genPosArg]].rock0;
					rockPattern[1] = Xmls.Instance.trapRockPattern[patternTrap[genPosArg]].rock1;
					rockPattern[2] = Xmls.Instance.trapRockPattern[patternTrap[genPosArg]].rock2;
				}
			} else {
				OpenRoad();
			}
		}
	}

	public void OpenRoad() {
		// Advancing genPosition moves the map's right limit to the end of the next segment.
		// Example: genPosition 2 gives mapLimitEnd = 2 * mapPartW.
		genPosition++;
		isOpenRoad = true;
		mapLimitEnd = genPosition * mapPartW;

		CreateRightArrow();
		GenAI();
	}

	public void CreateRightArrow() {
		// Any existing arrow is destroyed first, so at most one arrow reference is kept.
		if (gateArrowRightGO != null) {
			Destroy(gateArrowRightGO);
			gateArrowRightGO = null;
		}
		GameObject prefab = Utility.GetBattleMapsPrefab("Maps/Gate/Prefabs/GateArrow");

		// The arrow is placed half a camera width right of the camera position and 20 units up,
		// then parented to the camera so it moves with the view.
		Vector3 po = mapCamera.GetComponent<Transform>().position;
		po.x += (mapCamW / 2);
		po.y += 20;
		po.z = -601;
		GameObject obj = Instantiate(prefab, po, prefab.transform.localRotation) as GameObject;
		obj.name = "GateArrow";
		obj.transform.parent = mapCamera.transform;
		gateArrowRightGO = obj;
	}

	public void CreateGate() {
		// Like OpenRoad this advances genPosition, but the limit is not moved, so the gate stands
		// at the current mapLimitEnd.
		genPosition++;
		isBossGateOpen = true;
		if (gateRightGO != null) {
			Destroy(gateRightGO);
			gateRightGO = null;
		}
		float variancePotisionX = mapLimitEnd;
		// 생성될 위치를 캐릭터 위치로부터 구한다.
		float variancePotisionY = playHeroBasePosY + 40;
		// This expands to playHeroBasePosZ + (40 + screenOffsetDown - playHeroBasePosY) / 2, the
		// same y-to-z rule that CreateEtc applies.
		float variancePotisionZ = playHeroBasePosZ + ((variancePotisionY - (playHeroBasePosY - screenOffsetDown) - playHeroBasePosY) / 2);

		GameObject prefab = Utility.GetBattleMapsPrefab("Maps/Gate/Prefabs/Gate");
		Vector3 po = new Vector3(variancePotisionX, variancePotisionY, variancePotisionZ);
		GameObject obj = Instantiate(prefab, po, prefab.transform.localRotation) as GameObject;
		obj.name = "Gate";
		obj.transform.parent = mapLayer0.transform;
		gateRightGO = obj;
		CreateRightArrow();
	}

	/// <summary>
	/// 몹 처치 보상을 생성한다.
	/// </summary>
	public void CreateMonsterInstantItem(GameObject target, bool isForce) {
		// The drop table is indexed by chapter - 1 and clamped into the table, so chapter 0 and
		// chapter 1 share row 0.
		int instantIndex = chapter-1;
		if (instantIndex < 0) {
			instantIndex = 0;
		}
		if (instantIndex >= Xmls.Instance.instantEnemyItemDrop.Length) {
			instantIndex = Xmls.Instance.instantEnemyItemDrop.Length - 1;
		}

		int dropIndex = 0;
		// 챕터 0에서 영웅 몹을 잡으면 가격 보상.
		if (chapter == 0) {
			// In chapter 0, a target without CharData always drops silver (index 6), and an enemy
			// hero goes to CreateHeroPrice instead of the table.
			if (target.GetComponent<CharData>() == null) {			// 몬스터가 보물 상자인 경우.
				dropIndex = 6;			// 은화.
				CreateEtc(dropIndex, target, isForce);
				return;
			} else {
				if (target.GetComponent<CharData>().charType == CodeDefine.CHARTYPE_ENEMYHERO) {
					CreateHeroPrice(target);
					return;
				}
			}
		}

		// Each field is a weight, and the running sums form thresholds for a roll of 0..99.
		// Example: cock 10 and steak 5 map rolls 0..9 to index 0 and 10..14 to index 1.
		int instantA = Xmls.Instance.instantEnemyItemDrop[instantIndex].cock;
		int instantB = instantA + Xmls.Instance.instantEnemyItemDrop[instantIndex].steak;
		int instantC = instantB + Xmls.Instance.instantEnemyItemDrop[instantIndex].pig;
		int instantD = instantC + Xmls.Instance.instantEnemyItemDrop[instantIndex].appleH;
		int instantE = instantD + Xmls.Instance.instantEnemyItemDrop[instantIndex].apple;
		int instantF = instantE + Xmls.Instance.instantEnemyItemDrop[instantIndex].banana;
		int instantG = instantF + Xmls.Instance.instantEnemyItemDrop[instantIndex].silver;
		int instantH = instantG + Xmls.Instance.instantEnemyItemDrop[instantIndex].gold;
		int instantI = instantH + Xmls.Instance.instantEnemyItemDrop[instantIndex].sack;
		int instantJ = instantI + Xmls.Instance.instantEnemyItemDrop[instantIndex].ingot;
		int instantK = instantJ + Xmls.Instance.instantEnemyItemDrop[instantIndex].boom;
		int instantL = instantK + Xmls.Instance.instantEnemyItemDrop[instantIndex].jail;
		int random = UnityEngine.Random.Range(0, 100);				// 0부터 100 사이의 비율값

		if (random < instantA) {
			dropIndex = 0;				// 닭다리
		} else if (random < instantB) {
			dropIndex = 1;				// 고기1
		} else if (random < instantC) {
			dropIndex = 2;				// 고기2
		} else if (random < instantD) {
			dropIndex = 3;				// 사과해골
		} else if (random < instantE) {
			dropIndex = 4;				// 사과
		} else if (random < instantF) {
			dropIndex = 5;				// 바나나
		} else if (random < instantG) {
			dropIndex = 6;				// 은화
		} else if (random < instantH) {
			dropIndex = 7;				// 금
		} else if (random < instantI) {
			dropIndex = 8;				// 금자루
		} else if (random < instantJ) {
			dropIndex = 9;				// 은괴
		} else if (random < instantK) {
			dropIndex = 10;				// 폭탄
		} else if (random < instantL) {
			dropIndex = 11;				// 감옥
		} else {
			// Rolls at or above the total weight fall back to silver. If the weights total 100 or
			// more, entries past roll 99 can never be picked.
			dropIndex = 6;				// 맵에 없는 아이템이면 은화
		}

		// 먼저 랜덤 값에 따른 아템 생성
		if (dropIndex == 10) {
				// 폭탄 트랩 생성
				CreateTrap(CodeDefine.TRAP_BOMBTRAP_CAST0, target, target,
				           Xmls.Instance.trapEffects[CodeDefine.TRAP_FALLENROCK_CAST].offsetX, 
				           Xmls.Instance.trapEffects[CodeDefine.TRAP_FALLENROCK_CAST].offsetZ,
				           Xmls.Instance.trapEffects[CodeDefine.TRAP_FALLENROCK_CAST].moveForce, 0, 0, 0);
		} else if (dropIndex == 11) {
			// Index 11 starts the jail trap and spawns no pickup.
			InitJailTrap();
		} else {
			CreateEtc(dropIndex, target, isForce);
		}
	}

	/// <summary>
	/// 수시로 랜덤 아이템을 생성한다.
	/// </summary>
	public void CreateInstantItem(GameObject target, bool isForce) {
		// This table has four rows per chapter, indexed by chapter and stage. Example: chapter 2,
		// stage 3 gives (1 * 4) + 2 = 6. The index is clamped into the table.
		int instantIndex = ((chapter - 1) * 4) + (stage-1);
		if (instantIndex < 0) {
			instantIndex = 0;
		}
		if (instantIndex >= Xmls.Instance.instantItemDrop.Length) {
			instantIndex = Xmls.Instance.instantItemDrop.Length - 1;
		}

		int instantA = Xmls.Instance.instantItemDrop[instantIndex].cock;
		int instantB = instantA + Xmls.Instance.instantItemDrop[instantIndex].steak;
		int instantC = instantB + Xmls.Instance.instantItemDrop[instantIndex].pig;
		int instantD = instantC + Xmls.Instance.instantItemDrop[instantIndex].appleH;
		int instantE = instantD + Xmls.Instance.instantItemDrop[instantIndex].apple;
		int instantF = instantE + Xmls.Instance.instantItemDrop[instantIndex].banana;
		int instantG = instantF + Xmls.Instance.instantItemDrop[instantIndex].silver;
		int instantH = instantG + Xmls.Instance.instantItemDrop[instantIndex].gold;
		int instantI = instantH + Xmls.Instance.instantItemDrop[instantIndex].sack;
		int instantJ = instantI + Xmls.Instance.instantItemDrop[instantIndex].ingot;
		int instantK = instantJ + Xmls.Instance.instantItemDrop[instantIndex].boom;
		int instantL = instantK + Xmls.Instance.instantItemDrop[instantIndex].jail;

		int dropIndex = 0;
		int random = UnityEngine.Random.Range(0, 100);				// 0부터 100 사이의 비율값

		if (random < instantA) {
			dropIndex = 0;				// 닭다리
		} else if (random < instantB) {
			dropIndex = 1;				// 고기1
		} else if (random < instantC) {
			dropIndex = 2;				// 고기2
		} else if (random < instantD) {
			dropIndex = 3;				// 사과해골
		} else if (random < instantE) {
			dropIndex = 4;				// 사과
		} else if (random < instantF) {
			dropIndex = 5;				// 바나나
		} else if (random < instantG) {
			dropIndex = 6;				// 은화
		} else if (random < instantH) {
			dropIndex = 7;				// 금
		} else if (random < instantI) {
			dropIndex = 8;				// 금자루
		} else if (random < instantJ) {
			dropIndex = 9;				// 은괴
		} else if (random < instantK) {
			dropIndex = 10;				// 폭탄
		} else if (random < instantL) {
			dropIndex = 11;				// 감옥
		} else {
			dropIndex = 6;				// 맵에 없는 아이템이면 은화
		}

		// Indices 10 and 11 start traps rather than pickups, as in CreateMonsterInstantItem.
		if (dropIndex == 10) {
				// 폭탄 트랩 생성
				CreateTrap(CodeDefine.TRAP_BOMBTRAP_CAST0, target, target,
				           Xmls.Instance.trapEffects[CodeDefine.TRAP_FALLENROCK_CAST].offsetX, 
				           Xmls.Instance.trapEffects[CodeDefine.TRAP_FALLENROCK_CAST].offsetZ,
				           Xmls.Instance.trapEffects[CodeDefine.TRAP_FALLENROCK_CAST].moveForce, 0, 0, 0);
		} else if (dropIndex == 11) {
			InitJailTrap();
		} else {
			CreateEtc(dropIndex, target, isForce);
		}
	}

	/// <summary>
	/// 선언된 index 기준에 따라 아이템을 생성한다.
	/// </summary>
	public void CreateEtc(int item_id, GameObject target, bool isForce) {
		string prefabPath = Xmls.Instance.instantItem[item_id].prefab;
		string aniPath = Xmls.Instance.instantItem[item_id].ani;

		string offsetY = string.Empty;

		// The suffix picks which shadow sprite ("object_battle_ob_shadow" plus suffix) the pickup
		// uses; any id not listed uses "00".
		if (item_id == CodeDefine.ETC_GOLDADD00) {
			offsetY = "00";
		} else if (item_id == CodeDefine.ETC_GOLDADD01) {
			offsetY = "00";
		} else if (item_id == CodeDefine.ETC_GOLDADD02) {
			offsetY = "00";
		} else if (item_id == CodeDefine.ETC_GOLDADD03) {
			offsetY = "01";
		} else if (item_id == CodeDefine.ETC_HPCURE00) {
			offsetY = "00";
		} else if (item_id == CodeDefine.ETC_HPCURE01) {
			offsetY = "01";
		} else if (item_id == CodeDefine.ETC_HPCURE02) {
			offsetY = "02";
		} else if (item_id == CodeDefine.ETC_MPCURE00) {
			offsetY = "00";
		} else if (item_id == CodeDefine.ETC_MPCURE01) {
			offsetY = "00";
		} else {
			offsetY = "00";
		}

		Vector3 targetPosition = target.transform.position;
		// y is clamped between screenOffsetDown and playHeroBasePosY + screenOffsetUp before z is
		// derived from it, so z stays within the range the clamped y allows.
		if (targetPosition.y < screenOffsetDown) {
			targetPosition.y = screenOffsetDown;
		}
		if (targetPosition.y > playHeroBasePosY + screenOffsetUp) {
			targetPosition.y = playHeroBasePosY + screenOffsetUp;
		}
		targetPosition.z = playHeroBasePosZ + ((targetPosition.y - (playHeroBasePosY - screenOffsetDown) - playHeroBasePosY) / 2);
		
		GameObject prefab = Utility.GetBattleMapsPrefab("Maps/Etc/Prefabs/" + prefabPath);
		prefab.GetComponent<tk2dAnimatedSprite>().Play(aniPath);
		GameObject obj = Instantiate(prefab, targetPosition, target.transform.localRotation) as GameObject;
		if (isForce) {
			// Each force component is (0..199 - 100) / 100, which is -1.00 to 0.99.
			float force01 = (float)(UnityEngine.Random.Range(0, 200) - 100) / 100;
			float force02 = (float)(UnityEngine.Random.Range(0, 200) - 100) / 100;
			obj.GetComponent<EtcAniController>().SetAutoForce(force01, force02);
		}
		tk2dSprite[] tempTK2DSprites = obj.GetComponentsInChildren<tk2dSprite>();
		// Only the first child sprite named "Shadow" gets its sprite swapped.
		for (int i = 0; i < tempTK2DSprites.Length; i++) {
			if (tempTK2DSprites[i].gameObject.name == "Shadow") {
				tempTK2DSprites[i].gameObject.GetComponentInChildren<tk2dSprite>().spriteId = tempTK2DSprites[i].gameObject.GetComponentInChildren<tk2dSprite>().GetSpriteIdByName("object_battle_ob_shadow" + offsetY);
				break;
			}
		}
		// The pickup's id, effect and value are copied from the instantItem row, and its box
		// collider is reset to a fixed centre and size.
		EtcData exd = obj.GetComponent<EtcData>();
		exd.etcID = item_id;
		exd.effect = Xmls.Instance.instantItem[item_id].effect;
		exd.val = Xmls.Instance.instantItem[item_id].val;
		
		exd.GetComponent<BoxCollider>().center = new Vector3(0, 0, 0);
		exd.GetComponent<BoxCollider>().size = new Vector3(1, 20, 10);
	}

	/// <summary>
	/// 영웅 처치 가격
	/// </summary>
	public void SetHeroBoxPrice(GameObject target, int hero_lv) {
		// Truncation sets the counts. Level 0 gives 0 and 0, so one jar is forced. Level 2 gives
		// base 2, so 1 box (1.6) and 0 jars (0.4). Level 8 gives base 5, so 4 boxes and 1 jar.
		int goldBoxGenEA = (int)((1+hero_lv*0.5f)*0.8f);
		int goldJarGenEA = (int)((1+hero_lv*0.5f)*0.2f);

		if (goldBoxGenEA == 0 && goldJarGenEA == 0) {
			goldJarGenEA = 1;
		}

		for (int i = 0; i < goldBoxGenEA; i++) {
			CreateEtc(CodeDefine.ETC_GOLDADD01, target, true);
		}
		for (int i = 0; i < goldJarGenEA; i++) {
			CreateEtc(CodeDefine.ETC_GOLDADD00, target, true);
		}
	}
	/// <summary>
	/// 던전 클리어 가격
	/// </summary>
	public void SetClearBoxPrice(GameObject target) {
		// A dungeon clear always scatters ten ETC_GOLDADD01 pickups with random force.
		for (int i = 0, j = 10; i < j; i++) {
			CreateEtc(CodeDefine.ETC_GOLDADD01, target, true);
		}
	}

	public void CreateFlowObject(int type, int val, GameObject target, float offset_y, bool isBig) {
		string text = string.Empty;
		GameObject obj;

		Vector3 po = target.transform.position;
		po.y += offset_y;
		// The floating object sits offset_y above the target and 301 lower in z than the target.
		po.z -= 301;

		if (type == CodeDefine.FLOW_NUM_DAMAGE || type == CodeDefine.FLOW_NUM_DAMAGE_CRI
		|| type == CodeDefine.FLOW_NUM_DAMAGE_HERO || type == CodeDefine.FLOW_NUM_DAMAGE_CRI_HERO
		|| type == CodeDefine.FLOW_NUM_HP_CURE || type == CodeDefine.FLOW_NUM_MP_CURE) {
			string target01 = string.Empty;
			// Damage types and their hero variants share prefabs. Critical text starts on a second
			// line after "c", and cure texts are prefixed with "c".
			if (type == CodeDefine.FLOW_NUM_DAMAGE || type == CodeDefine.FLOW_NUM_DAMAGE_HERO) {
				target01 = "DamageNumber";
				text = val + string.Empty;
			} else if (type == CodeDefine.FLOW_NUM_DAMAGE_CRI || type == CodeDefine.FLOW_NUM_DAMAGE_CRI_HERO) {
				target01 = "CriticalNumber";
				text = "c\n" + val;
			} else if (type == CodeDefine.FLOW_NUM_MP_CURE) {
				target01 = "MpCureNumber";
				text = "c" + val;
			} else {
				target01 = "HpCureNumber";
				text = "c" + val;
			}
			
			GameObject prefab = Utility.GetBattleUIsPrefab("UIs/tk2dFont/Prefabs/tk2dNumbers/" + target01);
			obj = Instantiate(prefab, po, prefab.transform.localRotation) as GameObject;
			FlowData fxd = obj.GetComponent<FlowData>();
			fxd.flowID = type;
			fxd.val = val;
			obj.GetComponent<tk2dTextMesh>().text = text;
			obj.GetComponent<tk2dTextMesh>().Commit();
		} else if (type == CodeDefine.FLOW_MISS) {
			GameObject prefab = Utility.GetBattleMapsPrefab("Maps/Etc/Prefabs/Miss");
			obj = Instantiate(prefab, po, prefab.transform.localRotation) as GameObject;
			FlowData fxd = obj.GetComponent<FlowData>();
			fxd.flowID = type;
			fxd.val = val;
		} else {
			GameObject prefab = Utility.GetBattleMapsPrefab("Maps/Etc/Prefabs/Smash");
			obj = Instantiate(prefab, po, prefab.transform.localRotation) as GameObject;
			FlowData fxd = obj.GetComponent<FlowData>();
			fxd.flowID = type;
			fxd.val = val;
		}

		if (isBig) {
			obj.GetComponent<FlowAniController>().SetBigNumber();
		}
		// Only the cure types play the item sound.
		if (type == CodeDefine.FLOW_NUM_HP_CURE || type == CodeDefine.FLOW_NUM_MP_CURE) {
			PlaySound(BattleSound.EFT_069_ACT_ITEM);
		}
	}

	public void CreateZzzObject(GameObject target) {
		GameObject objView = Utility.FindGameObject(target, "Character");
		
		// The marker is offset left by a quarter of the character collider's width and up by 7/8
		// of its height, then parented to the character view so it follows it.
		float offsetX = -objView.GetComponent<BoxCollider>().bounds.size.x / 4;
		float offsetY = objView.GetComponent<BoxCollider>().bounds.size.y * 7 / 8;

		Vector3 po = objView.transform.position;
		po.x += offsetX;
		po.y += offsetY;
		po.z -= 0.01f;
		
		GameObject prefab = Utility.GetBattleMapsPrefab("Maps/Etc/Prefabs/" + "Zzz");
		GameObject obj = Instantiate(prefab, po, prefab.transform.localRotation) as GameObject;
		obj.transform.parent = objView.transform;
		obj.name = "Zzz";
	}
	public void CreateScreamer(GameObject target) {
		GameObject objView = Utility.FindGameObject(target, "Character");
		
		float offsetY = objView.GetComponent<BoxCollider>().bounds.size.y;
		
		Vector3 po = objView.transform.position;
		po.y += offsetY;
		po.z -= 0.01f;
		
		GameObject prefab = Utility.GetBattleMapsPrefab("Maps/Etc/Prefabs/" + "Screamer");
		GameObject obj = Instantiate(prefab, po, prefab.transform.localRotation) as GameObject;
		obj.transform.parent = objView.transform;
		obj.name = "Screamer";
	}
	
	public void CreateQuestion(GameObject target) {
		// An existing Question marker is reset instead of being duplicated.
		GameObject preObj = Utility.FindGameObject(target, "Question");
		if (preObj == null) {
			GameObject objView = Utility.FindGameObject(target, "Character");
		
			float offsetY = objView.GetComponent<BoxCollider>().bounds.size.y;
		
			Vector3 po = objView.transform.position;
			po.y += offsetY;
			po.z -= 0.01f;
		
			GameObject prefab = Utility.GetBattleMapsPrefab("Maps/Etc/Prefabs/" + "Question");
			GameObject obj = Instantiate(prefab, po, prefab.transform.localRotation) as GameObject;
			obj.transform.parent = objView.transform;
			obj.name = "Question";
		} else {
			preObj.GetComponent<QuestionObject>().Reset();
		}
	}

	public void CreateSteam(GameObject target) {
		// Steam is created only once per target. After parenting, its local position is set to the
		// same offsets, which measure collider size in world units.
		GameObject preObj = Utility.FindGameObject(target, "Steam");
		if (preObj == null) {
			GameObject objView = Utility.FindGameObject(target, "Character");
			
			float offsetX = objView.GetComponent<BoxCollider>().bounds.size.x / 4;
			float offsetY = objView.GetComponent<BoxCollider>().bounds.size.y * 7 / 8;
			
			Vector3 po = objView.transform.position;
			po.x += offsetX;
			po.y += offsetY;
			po.z -= 0.01f;
			
			GameObject prefab = Utility.GetBattleMapsPrefab("Maps/Etc/Prefabs/" + "Steam");
			GameObject obj = Instantiate(prefab, po, prefab.transform.localRotation) as GameObject;
			obj.transform.parent = objView.transform;
			Vector3 localPo = obj.transform.localPosition;
			localPo.x = offsetX;
			localPo.y = offsetY;
			obj.transform.localPosition = localPo;
			
			obj.name = "Steam";
		}
	}

	public string ReturnSkillCode(int code) {
		// The shared StringBuilder is cleared before and after use, so no text carries over
		// between calls.
		sb.Remove(0, sb.Length);
		sb.AppendFormat("Packs/EffectPacks/{0}", Xmls.Instance.eftBundleCodes[code].prefabPath);
		string path = sb.ToString();
		sb.Remove(0, sb.Length);

		return path;
	}
}
