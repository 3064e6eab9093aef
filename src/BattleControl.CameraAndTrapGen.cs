/*
 * Keeps the battle map view on a target and lays out a stage's traps. MapCamMoveProcess steps
 * through a small state machine on mapCamMode: zoom in, zoom out, move, move back to the player,
 * stop and the default follow. It turns that into one offset, clamps it to the map limits, adds
 * any shake, then translates the camera and both map layers; it uses Time.deltaTime, so it expects
 * one call per frame. LoadTrapDatas reads the stage's trapGen entry and fills patternTrap. For
 * chapter 0 it places a fixed layout through SetAttackTrap; otherwise it queues fire and single
 * traps in shuffled lists that SetFireTrap and SetSingleTrap place and then clear. OpenNextArea
 * compares genPosition with genMaxCount to end the game, send boss support, open a gate or set
 * pattern traps.
 */
using UnityEngine;

/// <summary>
/// 전투 화면 제어
/// 맵, 캐릭터, 씬 관련 컨트롤
/// </summary>
public partial class BattleControl : MonoBehaviour 
{
	// ====================================================================
	// 맵의 카메라 움직임
	// 캐릭터의 앞부분이 화면에 꽉 차면 한번에 맵이 움직여서..
	// 카메라가 움직이는 것이 아니라 화면의 캐릭터 x좌표만 유지하고 맵이 움직이는 구조로..
	private void MapCamMoveProcess()
	{
		// With no target, the camera falls back to the player hero; every finished zoom or move
		// also resets the target to playHero.
		if(mapCamTarget == null)
		{
			mapCamTarget = playHero;
		}

		// The camera position is cached before any movement, and the follow, clamp and shake
		// offsets below are measured from these two values.
		mapCamPosX = mapCamera.GetComponent<Transform>().position.x;
		mapCamPosY = mapCamera.GetComponent<Transform>().position.y;
		
		// Zoom in divides orthographicSize by mapCamZoomSpeed on each call until it reaches
		// mapCamBaseSize - mapCamZoomLimit. With base 360 and limit 60 the floor is 300, and a
		// size under 301 snaps to 300 so the division does not creep toward it forever.
		if(mapCamMode == CodeDefine.CAMERA_ZOOMIN)
		{
			// zoom in/out
			if(mapCamera.orthographicSize > (mapCamBaseSize - mapCamZoomLimit))
			{
				mapCamera.orthographicSize /= mapCamZoomSpeed;
				if((mapCamera.orthographicSize) < (mapCamBaseSize - mapCamZoomLimit + 1f))
				{
					mapCamera.orthographicSize = mapCamBaseSize - mapCamZoomLimit;
				}
			}
			
			// Once mapCamActionTime seconds have passed since memoMapCamActionTime, the timer
			// restarts and the mode turns to zoom out with a fixed 2-second window.
			if(Time.time > (memoMapCamActionTime + mapCamActionTime))
			{
				memoMapCamActionTime = Time.time;
				mapCamActionTime = 2f;
				mapCamMode = CodeDefine.CAMERA_ZOOMOUT;
			}
		}
		else if(mapCamMode == CodeDefine.CAMERA_ZOOMOUT)
		{
			// zoom in/out
			if(mapCamera.orthographicSize < mapCamBaseSize)
			{
				// Zoom out mirrors zoom in: it multiplies by mapCamZoomSpeed and snaps to the base
				// size once within 1 of it.
				mapCamera.orthographicSize *= mapCamZoomSpeed;
				if((mapCamera.orthographicSize) > (mapCamBaseSize - 1f))
				{
					mapCamera.orthographicSize = mapCamBaseSize;
				}
			}
			
			// When the zoom-out window ends, size, target and mode all return to the default
			// follow, whatever the size had reached.
			if(Time.time > (memoMapCamActionTime + mapCamActionTime))
			{
				mapCamera.orthographicSize = mapCamBaseSize;
				mapCamTarget = playHero;
				mapCamMode = CodeDefine.CAMERA_DEFAULT;
				mapCamActionTime = 0;
			}
		}
		else
		{
			// normal mode
		}
		
		// calculate screen size
		mapCamW = baseScreenW * mapCamera.orthographicSize / mapCamBaseSize;
		// Like mapCamW, the view height scales with zoom: at half the base size the view covers
		// half of baseScreenH.
		mapCamH = baseScreenH * mapCamera.orthographicSize / mapCamBaseSize;
		
		// The divisor is used only by the follow branch further down. In default mode each call
		// closes a quarter of the remaining gap, and in zoom modes half.
		if(mapCamMode == CodeDefine.CAMERA_DEFAULT)
		{
			mapCamSmooth = 4f;
		}
		else
		{
			mapCamSmooth = 2f;
		}

		// A stopped camera gets no follow offset, though the clamps and shake below can still move
		// it.
		if(mapCamMode == CodeDefine.CAMERA_MOVE_STOP)
		{
			mapCamMoveX = 0;
			mapCamMoveY = 0;
		}
		else if(mapCamMode == CodeDefine.CAMERA_MOVE || mapCamMode == CodeDefine.CAMERA_MOVE_PLAYERBACK)
		{
			// A move covers a fixed distance per second; the return to the player goes twice as
			// fast.
			float gapX = 1;
			if(mapCamMode == CodeDefine.CAMERA_MOVE)
			{
				gapX = mapCamMoveSpeed * Time.deltaTime;
			}
			else
			{
				gapX = mapCamMoveSpeed * 2 * Time.deltaTime;
			}
			
			float mapGapX = mapCamera.GetComponent<Transform>().position.x;
			float oppoGapX = Mathf.Abs(mapGapX - mapCamTarget.GetComponent<Transform>().position.x);
			
			if(mapCamera.GetComponent<Transform>().position.x < mapCamTarget.GetComponent<Transform>().position.x)
			{
				mapCamMoveX = gapX;
			}
			else
			{
				mapCamMoveX = -gapX;
			}
			
			// The X step is capped at the remaining distance so the camera lands on the target
			// instead of passing it: with a step of 8 and 3 left, it moves 3.
			if(oppoGapX < gapX)
			{
				if(mapCamera.GetComponent<Transform>().position.x < mapCamTarget.GetComponent<Transform>().position.x)
				{
					mapCamMoveX = oppoGapX;
				}
				else
				{
					mapCamMoveX = -oppoGapX;
				}
			}
			else
			{
				if(mapCamera.GetComponent<Transform>().position.x < mapCamTarget.GetComponent<Transform>().position.x)
				{
					mapCamMoveX = gapX;
				}
				else
				{
					mapCamMoveX = -gapX;
				}
			}
			
			float mapGapY = mapCamera.GetComponent<Transform>().position.y;
			// Y heads for the target's y plus mapCamOffsetY, using the same step size and the same
			// cap as X.
			float oppoGapY = Mathf.Abs(mapGapY - (mapCamTarget.GetComponent<Transform>().position.y + mapCamOffsetY));

			if(oppoGapY < gapX)
			{
				if(mapCamera.GetComponent<Transform>().position.y < mapCamTarget.GetComponent<Transform>().position.y + mapCamOffsetY)
				{
					mapCamMoveY = oppoGapY;
				}
				else
				{
					mapCamMoveY = -oppoGapY;
				}
			}
			else
			{
				if(mapCamera.GetComponent<Transform>().position.y < mapCamTarget.GetComponent<Transform>().position.y + mapCamOffsetY)
				{
					mapCamMoveY = gapX;
				}
				else
				{
					mapCamMoveY = -gapX;
				}
			}

			// In a plain move, arriving within 10 units of the aim point on both axes resets the
			// zoom and target and switches to MOVE_STOP. The early return skips the clamps, shake
			// and translation, so that call's step is never applied.
			if(mapCamMode == CodeDefine.CAMERA_MOVE)
			{
				if(mapCamera.GetComponent<Transform>().position.x >= mapCamTarget.GetComponent<Transform>().position.x - 10f &&
				   mapCamera.GetComponent<Transform>().position.x <= mapCamTarget.GetComponent<Transform>().position.x + 10f &&
				   mapCamera.GetComponent<Transform>().position.y >= mapCamTarget.GetComponent<Transform>().position.y + mapCamOffsetY - 10f &&
				   mapCamera.GetComponent<Transform>().position.y <= mapCamTarget.GetComponent<Transform>().position.y + mapCamOffsetY + 10f)
				{
					mapCamera.orthographicSize = mapCamBaseSize;
					mapCamTarget = playHero;
					mapCamMode = CodeDefine.CAMERA_MOVE_STOP;
					mapCamActionTime = 0;
					
					return;
				}
			}
			else if(mapCamMode == CodeDefine.CAMERA_MOVE_PLAYERBACK)
			{
				// The goal x is the target x kept half a screen from each map end, with the screen
				// width capped at 1280. With mapLimitStart 0 and screenW 1920 the half width is
				// 640, so a target at 600 (under 645) gives a goal of 640. Arriving within 10
				// units of the goal goes back to the default follow and returns early.
				float resultX = mapCamTarget.GetComponent<Transform>().position.x;
				float tempScreenW = screenW;
				
				if(tempScreenW > 1280)
				{
					tempScreenW = 1280;
				}
				
				if(resultX < mapLimitStart + tempScreenW / 2f + 5f)
				{
					resultX = mapLimitStart + tempScreenW / 2f;
				}

				if(resultX > mapLimitEnd - tempScreenW / 2f - 5f)
				{
					resultX = mapLimitEnd - tempScreenW / 2f;
				}
				
				if(mapCamera.GetComponent<Transform>().position.x >= resultX - 10f &&
				   mapCamera.GetComponent<Transform>().position.x <= resultX + 10f)
				{
					mapCamera.orthographicSize = mapCamBaseSize;
					mapCamTarget = playHero;
					mapCamMode = CodeDefine.CAMERA_DEFAULT;
					mapCamActionTime = 0;
					
					return;
				}
			}
		}
		else
		{
			// 주인공은 바라보는 방향 앞쪽으로 카메라를 둠
			if(mapCamTarget.name == "Hero")
			{
				// A "Hero" target gets the camera placed ahead of it in the facing direction. The
				// lead is mapCamHeroOffsetX scaled by zoom, so at half the base size the lead is
				// halved.
				if(playHeroAniCtrl.GetHeadLocation() == CodeDefine.LEFT)
				{
					mapCamMoveX = mapCamTarget.GetComponent<Transform>().position.x - mapCamHeroOffsetX * mapCamera.orthographicSize / mapCamBaseSize - mapCamPosX;
				}
				else
				{
					mapCamMoveX = mapCamTarget.GetComponent<Transform>().position.x + mapCamHeroOffsetX * mapCamera.orthographicSize / mapCamBaseSize - mapCamPosX;
				}
			}
			else
			{
				// Any other target is centred horizontally with no lead.
				mapCamMoveX = mapCamTarget.GetComponent<Transform>().position.x - mapCamPosX;
			}
			// Easing: a gap of 100 with a divisor of 4 moves 25 on this call and 18.75 on the
			// next, so the camera slows as it nears the target.
			mapCamMoveX /= mapCamSmooth;
			
			// Vertically the camera aims at the target's y plus mapCamOffsetY, with the same
			// easing divisor.
			mapCamMoveY = mapCamTarget.GetComponent<Transform>().position.y + mapCamOffsetY - mapCamPosY;
			mapCamMoveY /= mapCamSmooth;
		}
		
		// The new centre may not go below mapLimitStart + mapCamW/2 - screenCutW or above
		// mapLimitEnd - mapCamW/2 + screenCutW, so the view may pass each map end by screenCutW.
		// With a start of 0, a width of 1280 and a cut of 100, the lowest centre is 540.
		if(mapCamMoveX <= mapLimitStart + mapCamW / 2f - mapCamPosX - screenCutW)
		{
			mapCamMoveX = (mapLimitStart + mapCamW / 2f) - mapCamPosX - screenCutW;
		}
		else if(mapCamMoveX >= mapLimitEnd - mapCamW / 2f - mapCamPosX + screenCutW)
		{
			mapCamMoveX = (mapLimitEnd - mapCamW / 2f) - mapCamPosX + screenCutW;
		}
		
		// The new centre stays between mapCamH/2 and mapLimitH - mapCamH/2, so the bottom of the
		// view never goes below 0 and the top never passes mapLimitH.
		if(mapCamPosY + mapCamMoveY <= mapCamH / 2f)
		{
			mapCamMoveY = mapCamH / 2f - mapCamPosY;
		}
		else if(mapCamPosY + mapCamMoveY >= mapLimitH - mapCamH / 2f)
		{
			mapCamMoveY = mapLimitH - mapCamH / 2f - mapCamPosY;
		}
		
		// Screen Shake
		if(mapCamShakeDuration > 0)
		{
			// A shake lasts mapCamShakeDuration seconds from mapCamShakeTime; zeroing the duration
			// ends it.
			if(Time.time > mapCamShakeTime + mapCamShakeDuration)
			{
				mapCamShakeDuration = 0;
			}
			else
			{
				// The counter is post-incremented, so it runs 1, 2, 3, 0 over four calls. The
				// offset is therefore 5 for one call, 0 for two and 5 for one, which gives the
				// pattern 5, 0, 0, 5, 5, 0, 0, 5.
				if((mapCamShakeAni++) >= 3)
				{
					mapCamShakeAni = 0;
				}
				
				if((mapCamShakeAni / 2) == 0)
				{
					mapCamShakeValue = 5;
				}
				else
				{
					mapCamShakeValue = 0;
				}
				
				// A vertical shake pushes the view 5 units down, or up when the camera sits within
				// 5 of its lower bound. A horizontal shake does the same toward the left edge.
				// This is added after the clamps, so it is not clamped.
				if(mapCamShakeType == CodeDefine.SHAKE_VERTICAL)
				{
					if(mapCamPosY > mapCamH / 2f + mapCamShakeValue)
					{
						mapCamMoveY -= mapCamShakeValue;
					}
					else
					{
						mapCamMoveY += mapCamShakeValue;
					}
				}
				else // SHAKE_HORIZONTAL
				{
					if(mapCamPosX > mapCamW / 2f + mapCamShakeValue)
					{
						mapCamMoveX -= mapCamShakeValue;
					}
					else
					{
						mapCamMoveX += mapCamShakeValue;
					}
				}
			}			
		}
		
		// 배경이동		
		mapCamera.GetComponent<Transform>().Translate(mapCamMoveX, mapCamMoveY, 0f);
		// The camera has just taken the full offset. Layer 1 moves by moveX * (1 - layerSpeedRate)
		// and layer 2 by the full moveX; neither layer follows vertical moves.
		mapLayer1.GetComponent<Transform>().Translate(mapCamMoveX * (1f - layerSpeedRate), 0f, 0f);		// Background
		mapLayer2.GetComponent<Transform>().Translate(mapCamMoveX, 0f, 0f);			// Battlefield
	}
	
	// ====================================================================
	// Trap Generate Data Laod
	private void LoadTrapDatas()
	{
		// 트랩 도전 부분..
		patternTrap = new int[3];
		// All three pattern slots start at -1 and rockPattern at 0; only the slots picked below
		// are overwritten.
		for(int i=0;i<3;i++)
		{
			patternTrap[i] = -1;
		}
		
		rockPattern = new int[3];
		for(int i=0;i<3;i++)
		{
			rockPattern[i] = 0;
		}

		// The stage number counts from 1, so it is turned into an index; a stage of 0 or less
		// reads entry 0.
		int stageID = stage - 1;
		if(stageID < 0)
		{
			stageID = 0;
		}
		
		int patternCount = 0;
		// With min 1 and max 3, Random.Range(100, 400) / 100 gives 1, 2 or 3, each from 100 of 300
		// values. If max does not exceed min, max is used as is; a max of 0 or less leaves the
		// count at 0 and no slot set.
		if(Xmls.Instance.trapGen[stageID].patternMax > 0)
		{
			if((Xmls.Instance.trapGen[stageID].patternMax - Xmls.Instance.trapGen[stageID].patternMin) > 0)
			{
				patternCount = Random.Range(Xmls.Instance.trapGen[stageID].patternMin * 100, (Xmls.Instance.trapGen[stageID].patternMax + 1) * 100) / 100;
			}
			else
			{
				patternCount = Xmls.Instance.trapGen[stageID].patternMax;
			}
		}
		
		// One slot is picked by thirds. Wood values are 100 + Random.Range(0, 200) / 100, which is
		// 100 or 101, and rock values run from 0 to 38. Wood wins when both flags are set, and
		// with neither flag every slot stays -1.
		if(patternCount == 1)
		{
			int temp = Random.Range(0, 300);
			if(Xmls.Instance.trapGen[stageID].isWood)
			{
				if(temp < 100)
				{
					patternTrap[0] = 100 + Random.Range(0, 200) / 100;
				}
				else if(temp < 200)
				{
					patternTrap[1] = 100 + Random.Range(0, 200) / 100;
				}
				else
				{
					patternTrap[2] = 100 + Random.Range(0, 200) / 100;
				}
			}
			else if(Xmls.Instance.trapGen[stageID].isRock)
			{
				if(temp < 100)
				{
					patternTrap[0] = Random.Range(0, 3900) / 100;
				}
				else if(temp < 200)
				{
					patternTrap[1] = Random.Range(0, 3900) / 100;
				}
				else
				{
					patternTrap[2] = Random.Range(0, 3900) / 100;
				}
			}
		}
		else if(patternCount == 2)
		{
			// Two slots are filled as the pair {0,1}, {1,2} or {0,2}, each with one chance in
			// three.
			int temp = Random.Range(0, 300);
			if(Xmls.Instance.trapGen[stageID].isWood)
			{
				if(temp < 100)
				{
					patternTrap[0] = 100 + Random.Range(0, 200) / 100;
					patternTrap[1] = 100 + Random.Range(0, 200) / 100;
				}
				else if(temp < 200)
				{
					patternTrap[1] = 100 + Random.Range(0, 200) / 100;
					patternTrap[2] = 100 + Random.Range(0, 200) / 100;
				}
				else
				{
					patternTrap[0] = 100 + Random.Range(0, 200) / 100;
					patternTrap[2] = 100 + Random.Range(0, 200) / 100;
				}
			}
			else if(Xmls.Instance.trapGen[stageID].isRock)
			{
				if(temp < 100)
				{
					patternTrap[0] = Random.Range(0, 3900) / 100;
					patternTrap[1] = Random.Range(0, 3900) / 100;
				}
				else if(temp < 200)
				{
					patternTrap[1] = Random.Range(0, 3900) / 100;
					patternTrap[2] = Random.Range(0, 3900) / 100;
				}
				else
				{
					patternTrap[0] = Random.Range(0, 3900) / 100;
					patternTrap[2] = Random.Range(0, 3900) / 100;
				}
			}
		}
		else if(patternCount >= 3)
		{
			// A count of three or more fills all three slots.
			if(Xmls.Instance.trapGen[stageID].isWood)
			{
				patternTrap[0] = 100 + Random.Range(0, 200) / 100;
				patternTrap[1] = 100 + Random.Range(0, 200) / 100;
				patternTrap[2] = 100 + Random.Range(0, 200) / 100;
			}
			else if(Xmls.Instance.trapGen[stageID].isRock)
			{
				patternTrap[0] = Random.Range(0, 3900) / 100;
				patternTrap[1] = Random.Range(0, 3900) / 100;
				patternTrap[2] = Random.Range(0, 3900) / 100;
			}
		}

		// Chapter 0 gets the fixed layout; every other chapter draws random counts from the stage
		// data.
		if(chapter == 0)
		{
			SetAttackTrap();
		}
		// 나머지 스테이지 트랩 배치
		else
		{
			int fireCount = 0;
			int fireContactCount = 0;
			if(Xmls.Instance.trapGen[stageID].fireMax > 0)
			{
				if((Xmls.Instance.trapGen[stageID].fireMax - Xmls.Instance.trapGen[stageID].fireMin) > 0)
				{
					// Counts run from fireMin to fireMax inclusive: with min 2 and max 4,
					// Random.Range(0, 300) / 100 adds 0, 1 or 2. The contact count is drawn
					// separately from the same bounds, and nothing is queued when fireMax is 0 or
					// less.
					fireCount = Xmls.Instance.trapGen[stageID].fireMin + Random.Range(0, (Xmls.Instance.trapGen[stageID].fireMax - Xmls.Instance.trapGen[stageID].fireMin + 1) * 100) / 100;
				}
				else
				{
					fireCount = Xmls.Instance.trapGen[stageID].fireMax;
				}
				
				for(int i=0;i<fireCount;i++)
				{
					AddFireTrapGen(CodeDefine.TRAPGEN_FIRE);
				}
				
				if((Xmls.Instance.trapGen[stageID].fireMax - Xmls.Instance.trapGen[stageID].fireMin) > 0)
				{
					fireContactCount = Xmls.Instance.trapGen[stageID].fireMin + Random.Range(0, (Xmls.Instance.trapGen[stageID].fireMax - Xmls.Instance.trapGen[stageID].fireMin + 1) * 100) / 100;
				}
				else
				{
					fireContactCount = Xmls.Instance.trapGen[stageID].fireMax;
				}
				
				for(int i=0;i<fireContactCount;i++)
				{
					AddFireTrapGen(CodeDefine.TRAPGEN_FIRECONTACT);
				}
			}
			
			// 배치한 트랩을 화면에 배치
			SetFireTrap();
			
			// Fire traps are placed and their list cleared before rocks and singles are queued.
			// Rocks and singles share arrSingleTrapGen, so one SetSingleTrap call places both
			// kinds.
			int fallenRockCount = 0;
			if(Xmls.Instance.trapGen[stageID].fallenRockMax > 0)
			{
				if((Xmls.Instance.trapGen[stageID].fallenRockMax - Xmls.Instance.trapGen[stageID].fallenRockMin) > 0)
				{
					fallenRockCount = Xmls.Instance.trapGen[stageID].fallenRockMin + Random.Range(0, (Xmls.Instance.trapGen[stageID].fallenRockMax - Xmls.Instance.trapGen[stageID].fallenRockMin + 1) * 100) / 100;
				}
				else
				{
					fallenRockCount = Xmls.Instance.trapGen[stageID].fallenRockMax;
				}
			}
			for(int i=0;i<fallenRockCount;i++)
			{
				AddSingleTrapGen(CodeDefine.TRAPGEN_FALLENROCK);
			}
			
			int singleCount = 0;
			if(Xmls.Instance.trapGen[stageID].singleMax > 0)
			{
				if((Xmls.Instance.trapGen[stageID].singleMax - Xmls.Instance.trapGen[stageID].singleMin) > 0)
				{
					singleCount = Xmls.Instance.trapGen[stageID].singleMin + Random.Range(0, (Xmls.Instance.trapGen[stageID].singleMax - Xmls.Instance.trapGen[stageID].singleMin + 1) * 100) / 100;
				}
				else
				{
					singleCount = Xmls.Instance.trapGen[stageID].singleMax;
				}
			}
			for(int i=0;i<singleCount;i++)
			{
				AddSingleTrapGen(CodeDefine.TRAPGEN_SINGLE);
			}
			
			// 배치한 트랩을 화면에 배치
			SetSingleTrap();
		}
	}
	
	// ====================================================================
	// Fire Trap 관련
	private void AddFireTrapGen(int trap_id)
	{
		// Every new entry goes in at a random index below Count, so the order is shuffled. The
		// first entry queued always stays at the end of the list.
		TrapGenData data = new TrapGenData();
		data.trapID = trap_id;
		
		if(arrFireTrapGen.Count < 1)
		{
			arrFireTrapGen.Add(data);
		}
		else
		{
			int testPos = Random.Range(0, arrFireTrapGen.Count);
			arrFireTrapGen.Insert(testPos, data);
		}
	}
	
	private void SetFireTrap()
	{
		// One trap takes a random slot from 0 to 12. Up to 13 traps split FIRETRAP_LIMIT into
		// equal bands, and trap i lands in [i*band, (i+1)*band); with a limit of 26 and 4 traps
		// the bands are 0-5, 6-11, 12-17 and 18-23.
		int max = arrFireTrapGen.Count;
		if(max > 0)
		{
			if(max <= 1)
			{
				CreateFireTrap(((TrapGenData)arrFireTrapGen[0]).trapID, Random.Range(0, 13));
			}
			else if(max <= 13)
			{
				// 한 화면에 최대 26개까지
				int tempLimit = FIRETRAP_LIMIT / max;
				for(int i=0;i<max;i++)
				{
					CreateFireTrap(((TrapGenData)arrFireTrapGen[i]).trapID, Random.Range(i * tempLimit, (i + 1) * tempLimit));
				}
			}
			else
			{
				// With more traps, each one takes the next slot, and with a chance of 50 in 300 it
				// skips one more. Capping the skips at FIRETRAP_LIMIT - max keeps the last slot at
				// or below FIRETRAP_LIMIT - 1 when the limit is at least the count.
				int tempSum = 0;
				int startX = 0;
				for(int i=0;i<max;i++)
				{
					if(Random.Range(0, 300) < 50)
					{
						tempSum += 1;
						if(tempSum > FIRETRAP_LIMIT - max)
						{
							tempSum = FIRETRAP_LIMIT - max;
						}
					}

					startX = i + tempSum;
					CreateFireTrap(((TrapGenData)arrFireTrapGen[i]).trapID, startX);
				}
			}
			// The queue is emptied so the next load starts from nothing.
			arrFireTrapGen.Clear();
		}
	}

	// ====================================================================
	// Trap Single 관련
	// 1화면에 8칸
	private void AddSingleTrapGen(int trap_id)
	{
		TrapGenData data = new TrapGenData();
		data.trapID = trap_id;
		
		if(arrSingleTrapGen.Count < 1)
		{
			arrSingleTrapGen.Add(data);
		}
		else
		{
			int testPos = Random.Range(0, arrSingleTrapGen.Count);
			arrSingleTrapGen.Insert(testPos, data);
		}
	}
	
	private void SetSingleTrap()
	{
		// There are 16 slots per gen area, counting at most three areas: a genMaxCount of 5 gives
		// 48 slots.
		int count = genMaxCount;
		if(count > 3) { count = 3; }
		int max = arrSingleTrapGen.Count;
		if(max > 0)
		{
			int tempMax = count * 16;
			if(max <= 1)
			{
				CreateSingleTrap(((TrapGenData)arrSingleTrapGen[0]).trapID, Random.Range(0, tempMax));
			}
			else if(max <= 7)
			{
				// 한 화면에 배치할 수 있는 트랩 수(1픽셀 이상 차이나는 수치로..)
				int tempLimit = tempMax / max;
				for(int i=0;i<max;i++)
				{
					CreateSingleTrap(((TrapGenData)arrSingleTrapGen[i]).trapID, Random.Range(i * tempLimit, (i + 1) * tempLimit));
				}
			}
			else
			{
				int tempSum = 0;
				int startX = 0;
				for(int i=0;i<max;i++)
				{
					// Beyond 7 traps, a skip happens with a chance of 200 in 300, capped at
					// tempMax - max, so single traps spread wider than fire traps.
					if(Random.Range(0, 300) < 200)
					{
						tempSum += 1;
						if(tempSum > tempMax - max)
						{
							tempSum = tempMax - max;
						}
					}
					
					startX = i + tempSum;
					CreateSingleTrap(((TrapGenData)arrSingleTrapGen[i]).trapID, startX);
				}
			}
			arrSingleTrapGen.Clear();
		}
	}

	// ====================================================================
	// Trap Single 관련
	private void SetAttackTrap()
	{
		// 불길 트랩 중 고정 트랩 넣을 때 맨 하나 걸러서 넣음
		if(Random.Range(0, 300) < 150)
		{
			// Each of the six fixed fire slots (0, 1, JAIL_ESCAPE_COUNT, 11, 18 and 19) gets a
			// cast trap or a contact trap with even odds, 150 of 300.
			CreateFireTrap(CodeDefine.TRAP_FIRETRAP_DOWN_CAST, 0);
		}
		else
		{
			CreateFireTrap(CodeDefine.TRAP_FIRECONTACT_DOWN_TRIGGER, 0);
		}
		
		if(Random.Range(0, 300) < 150)
		{
			CreateFireTrap(CodeDefine.TRAP_FIRETRAP_DOWN_CAST, 1);
		}
		else
		{
			CreateFireTrap(CodeDefine.TRAP_FIRECONTACT_DOWN_TRIGGER, 1);
		}
		
		if(Random.Range(0, 300) < 150)
		{
			CreateFireTrap(CodeDefine.TRAP_FIRETRAP_DOWN_CAST, JAIL_ESCAPE_COUNT);
		}
		else
		{
			CreateFireTrap(CodeDefine.TRAP_FIRECONTACT_DOWN_TRIGGER, JAIL_ESCAPE_COUNT);
		}
		
		if(Random.Range(0, 300) < 150)
		{
			CreateFireTrap(CodeDefine.TRAP_FIRETRAP_DOWN_CAST, 11);
		}
		else
		{
			CreateFireTrap(CodeDefine.TRAP_FIRECONTACT_DOWN_TRIGGER, 11);
		}
		
		if(Random.Range(0, 300) < 150)
		{
			CreateFireTrap(CodeDefine.TRAP_FIRETRAP_DOWN_CAST, 18);
		}
		else
		{
			CreateFireTrap(CodeDefine.TRAP_FIRECONTACT_DOWN_TRIGGER, 18);
		}
		
		if(Random.Range(0, 300) < 150)
		{
			CreateFireTrap(CodeDefine.TRAP_FIRETRAP_DOWN_CAST, 19);
		}
		else
		{
			CreateFireTrap(CodeDefine.TRAP_FIRECONTACT_DOWN_TRIGGER, 19);
		}

		if(Random.Range(0, 300) < 150)
		{
			// Each of the six single traps is a fallen rock or a single trap with even odds. The
			// integer upper bound is exclusive, so the bands are 0-7, 9-15, 17-23, 25-31, 33-39
			// and 42-45.
			CreateSingleTrap(CodeDefine.TRAP_FALLENROCK_TRIGGER, Random.Range(0, 8));
		}
		else
		{
			CreateSingleTrap(CodeDefine.TRAPGEN_SINGLE, Random.Range(0, 8));
		}
		
		if(Random.Range(0, 300) < 150)
		{
			CreateSingleTrap(CodeDefine.TRAP_FALLENROCK_TRIGGER, Random.Range(9, 16));
		}
		else
		{
			CreateSingleTrap(CodeDefine.TRAPGEN_SINGLE, Random.Range(9, 16));
		}

		if(Random.Range(0, 300) < 150)
		{
			CreateSingleTrap(CodeDefine.TRAP_FALLENROCK_TRIGGER, Random.Range(17, 24));
		}
		else
		{
			CreateSingleTrap(CodeDefine.TRAPGEN_SINGLE, Random.Range(17, 24));
		}

		if(Random.Range(0, 300) < 150)
		{
			CreateSingleTrap(CodeDefine.TRAP_FALLENROCK_TRIGGER, Random.Range(25, 32));
		}
		else
		{
			CreateSingleTrap(CodeDefine.TRAPGEN_SINGLE, Random.Range(25, 32));
		}
		
		if(Random.Range(0, 300) < 150)
		{
			CreateSingleTrap(CodeDefine.TRAP_FALLENROCK_TRIGGER, Random.Range(33, 40));
		}
		else
		{
			CreateSingleTrap(CodeDefine.TRAPGEN_SINGLE, Random.Range(33, 40));
		}
		
		if(Random.Range(0, 300) < 150)
		{
			CreateSingleTrap(CodeDefine.TRAP_FALLENROCK_TRIGGER, Random.Range(42, 46));
		}
		else
		{
			CreateSingleTrap(CodeDefine.TRAPGEN_SINGLE, Random.Range(42, 46));
		}

		// Both queues are cleared so nothing queued earlier is placed by a later SetFireTrap or
		// SetSingleTrap.
		arrFireTrapGen.Clear();
		arrSingleTrapGen.Clear();
	}
	
	// ====================================================================
	// 맵 진행도 체크
	private void OpenNextArea()
	{
		// 미션이 다 완료 상태인지를 알기 위함..
		if(missionMode == CodeDefine.MISSON_ALLKILL)
		{
			// In all-kill mode nothing happens while any monster-type character remains. At the
			// last gen position with no enemy left the stage ends; at earlier positions pattern
			// traps are set.
			if(!CheckArrCharactersType(CodeDefine.CHARTYPE_MONSTER))
			{
				if(genPosition == genMaxCount)
				{
					if(!CheckArrCharactersTeam(CodeDefine.ENEMY))
					{
						// clear bar
						CreateGameClearBar();
						// The mode is set to GAME_END before the delayed sounds are stopped.
						gameMode = CodeDefine.GAME_END;
						
						// 딜레이된 사운드 정리
						StopSound(BattleSound.BUFF_FIRE_1);
						StopSound(BattleSound.EFT_044_SPEEDDOWN);
						StopSound(BattleSound.BUFF_SILENCE);
						StopSound(BattleSound.BUFF_BLOOD);
						StopSound(BattleSound.EFT_041_ACT_STUN);
						StopSound(BattleSound.EFT_044_SPEEDDOWN);
						StopSound(BattleSound.SKILL_SUB_3_1);
					}
				}
				else
				{
					if(!CheckArrCharactersTeam(CodeDefine.ENEMY))
					{
						SetPatterTrap();
					}
				}
			}
		}
		else if(missionMode == CodeDefine.MISSON_BOSS)
		{
			// DO NOTHING
			if(genPosition >= genMaxCount + 1)
			{
				
			}
			// 보스존
			else if(genPosition == genMaxCount)
			{
				// In the boss zone, no enemies left means a win and the method returns.
				if(!CheckArrCharactersTeam(CodeDefine.ENEMY))
				{
					// YOU WIN
					return;
				}
				
				// Every bossHelpTimeGap seconds, support spawns from the gen entries of the
				// previous position, half of each entry's ea. The total monster count is capped at
				// half the summed ea of all entries. With eas of 6, 4 and 10 the cap is 10, so
				// with 7 alive and an entry of ea 6, three spawn.
				if(Time.time > bossHelpTimer)
				{
					bossHelpTimer = Time.time + bossHelpTimeGap;
					
					// 2. 일반
					// 지원
					int monMax = 0;
					
					for(int i=0;i<arrGen.Count;i++)
					{
						monMax += ((GenData)arrGen[i]).ea;
					}
					monMax /= 2;
					
					int monCount = 0;
					for(int i=0;i<arrCharacters.Count;i++)
					{
						if(((GameObject)arrCharacters[i]).GetComponent<CharData>().charType == CodeDefine.CHARTYPE_MONSTER)
						{
							monCount++;
						}
					}
					
					for(int team=0;team<arrGen.Count;team++)
					{
						if(((GenData)arrGen[team]).genPosition == (genPosition - 1))
						{
							int ea = ((GenData)arrGen[team]).ea / 2;
							int charType = ((GenData)arrGen[team]).charType;
							int charID = ((GenData)arrGen[team]).charID;
							int grade = ((GenData)arrGen[team]).grade;
							bool isBoss = ((GenData)arrGen[team]).isBoss;
							int level = ((GenData)arrGen[team]).level;
							int order = ((GenData)arrGen[team]).order;
							
							for(int i=0;i<ea;i++)
							{
								if(monCount < monMax)
								{
									CreateEnemy(charType, charID,  grade, level, isBoss, order, true);
									monCount++;
								}
							}
						}
					}
				}
			}
			else if(genPosition == genMaxCount - 1)
			{
				// Clearing the area before the boss moves genPosition to the boss zone and runs
				// GenAI, then returns.
				if(!CheckArrCharactersTeam(CodeDefine.ENEMY))
				{
					// 보스존에서 화살표가 보이도록, 그리고 이동하지 않고..
					genPosition++;
					GenAI();
					return;
				}
			}
			else if(genPosition == genMaxCount - 2)
			{
				// Two areas before the end, a cleared area opens a gate only when genMaxCount is
				// over 2; otherwise it sets pattern traps.
				if(!CheckArrCharactersTeam(CodeDefine.ENEMY))
				{
					// boss게이트가 있을 경우에만
					if(genMaxCount > 2)
					{
						CreateGate();
					}
					// 트랩
					else
					{
						SetPatterTrap();
					}
				}
			}
			else
			{
				if(!CheckArrCharactersTeam(CodeDefine.ENEMY))
				{
					SetPatterTrap();
				}
			}
		}
		else
		{
			// Other mission modes use the all-kill ending without its monster-type check.
			if(genPosition == genMaxCount)
			{
				if(!CheckArrCharactersTeam(CodeDefine.ENEMY))
				{
					// clear bar
					CreateGameClearBar();
					gameMode = CodeDefine.GAME_END;

					// 딜레이된 사운드 정리
					StopSound(BattleSound.BUFF_FIRE_1);
					StopSound(BattleSound.EFT_044_SPEEDDOWN);
					StopSound(BattleSound.BUFF_SILENCE);
					StopSound(BattleSound.BUFF_BLOOD);
					StopSound(BattleSound.EFT_041_ACT_STUN);
					StopSound(BattleSound.EFT_044_SPEEDDOWN);
					StopSound(BattleSound.SKILL_SUB_3_1);
				}
			}
			else
			{
				if(!CheckArrCharactersTeam(CodeDefine.ENEMY))
				{
					SetPatterTrap();
				}
			}
		}
	}
}
