/*
 * Draws debug buttons that each send one numbered network command through NetworkManager; CMD042
 * and CMD102 also get this GameObject and a method name to reply to. Cmd042Callback parses the
 * pipe-separated notice reply into poster, star shop event, period push and period event
 * collections on AppGlobals.
 */
using System;

using UnityEngine;

public class TestGUI : MonoBehaviour
{

	/// <summary>
	/// Appended to each CMD026 message and then incremented, so sends read Test Notice 0, Test
	/// Notice 1 and so on.
	/// </summary>
	private int testIndex = 0;
	private int pushType = 0;

	private string userID = string.Empty;
	private string testCode = string.Empty;
	private string testName = string.Empty;

	/// <summary>
	/// Button placement is x = 10 + gap_w * column, y = 10 + gap * row; row 3 lands at y 100.
	/// </summary>
	private int w = 235;
	private int h = 20;
	private int gap_w = 245;
	private int gap = 30;

	void Start ()
	{
		userID = SaveManager.LoadLogInUserID();
	}
	
	void Update ()
	{
		
	}

	void OnGUI()
	{
		if(GUI.Button (new Rect (10 + gap_w * 0, 10 + gap * 3, w, h), "CMD042 = Get Notice")){
			NetworkManager.CMD042(gameObject, "Cmd042Callback");
		}
		
		if(GUI.Button (new Rect (10 + gap_w * 0, 10 + gap * 0, w, h), "CMD026 = Sand CardMsg")){
			NetworkManager.CMD026("Test Notice " + testIndex);
			testIndex++;
		}
		
		if(GUI.Button (new Rect (10 + gap_w * 0, 10 + gap * 4, w, h), "CMD046 = Get HitItems")){
			NetworkManager.CMD046();
		}

		if(GUI.Button (new Rect (10 + gap_w * 0, 10 + gap * 1, w, h), "CMD047 = Get CardMsgs")){
			NetworkManager.CMD047();
		}
	}
	
	public void TestMethod(string val){
		Debug.Log("v=" + val);
	}
	
	/// <summary>
	/// Logs the value, then sends CMD102 with testCode and testName and routes its reply to
	/// TestMethod.
	/// </summary>
	public void TestMethod101(string val){
		Debug.Log("v=" + val);
		NetworkManager.CMD102(testCode, testName, gameObject, "TestMethod");
		
	}
	
	public void StarShopLogCallBack(string code)
	{	
		if(code == "9"){
			return;
		}
	}

	/// <summary>
	/// Field 0 is not read and field 1 holds the record count; record n spans seven fields from 2 +
	/// 7n, the first being its type, so record 1's type is field 9 and its payload field 11.
	/// </summary>
	public void Cmd042Callback(string strCode)
	{
		Debug.Log("042update ====" + strCode.ToString().Trim());
		if(strCode !="error"){
            string[] split1 = strCode.Split('|');

            bool isStarShopPopup = false;

            int tbCount = int.Parse(split1[1].ToString().Trim());

            if(tbCount > 0){
                string tmpWebkey = "0";

                for (int tbIndex = 0; tbIndex < tbCount; tbIndex++) {

					if(split1[tbIndex*7+2].ToString() == "1"){

                        tmpWebkey = split1[tbIndex*7+3].ToString();

					}
					else if(split1[tbIndex*7+2].ToString() == "3"){
						// Type 3 adds the poster URL found two fields after the type, without
						// clearing earlier posters.
						NetData.NoticePosterData tmpNoticePoster;
						
						tmpNoticePoster = new NetData.NoticePosterData();
						
						tmpNoticePoster.posterUrl = split1[tbIndex*7+4].ToString();
						
						AppGlobals.noticePosters.Add(tmpNoticePoster);
					}
					else if(split1[tbIndex*7+2].ToString() == "4"){
						
						// Type 4 payload, split on ^: condition, start, end, event count, then
						// five fields per event from index 4, so event 1's target ID is at index
						// 9.
						string[] eventsplit = split1[tbIndex*7+4].ToString().Split('^');
						
						string subCondition = eventsplit[0].ToString();
						
						System.DateTime startTime = AppGlobals.ReturnDateTime(eventsplit[1].ToString() ,false);
						System.DateTime endTime = AppGlobals.ReturnDateTime(eventsplit[2].ToString(), true);
						
						int evenCounts = int.Parse(eventsplit[3].ToString());
						
						// Clearing here keeps only the events of the latest type 4 record.
						if(AppGlobals.starShopEvents.Count > 0){
							
							AppGlobals.starShopEvents.Clear();
							
						}
						
						for(int i = 0; i < evenCounts; i ++){
							
							NetData.StarShopEventData starShopEvent;
							
							starShopEvent = new NetData.StarShopEventData();
							
							starShopEvent.targetID = int.Parse(eventsplit[i*5+4].ToString());
							starShopEvent.bonusType1 = eventsplit[i*5+5].ToString();
							starShopEvent.bonusVal1 = int.Parse(eventsplit[i*5+6].ToString());
							starShopEvent.bonusType2 = eventsplit[i*5+7].ToString();
							starShopEvent.bonusVal2 = int.Parse(eventsplit[i*5+8].ToString());

							starShopEvent.startTime = startTime;
							starShopEvent.endTime = endTime;
							starShopEvent.subCondition = subCondition;
							
							AppGlobals.starShopEvents.Add(starShopEvent);
						}

						AppGlobals.isFirstShopEventNotice = false;

					}
					else if(split1[tbIndex*7+2].ToString() == "5"){
						
						// Type 5 payload: comment, push ID, push time, condition, start, end,
						// count, then type and rate pairs from index 7, so pair 1 is at 9 and 10.
						string[] eventsplit = split1[tbIndex*7+4].ToString().Split('^');
						
						NetData.PeriodPushData periodPushData;
						
						periodPushData = new NetData.PeriodPushData();
						
						periodPushData.comment = eventsplit[0].ToString();
						periodPushData.pushID = int.Parse(eventsplit[1].ToString());
						periodPushData.pushTime = int.Parse(eventsplit[2].ToString());
						
						periodPushData.subCondition = eventsplit[3].ToString();

						AppGlobals.periodPushs.Add(periodPushData);

						string subCondition = eventsplit[3].ToString();
						System.DateTime startTime = AppGlobals.ReturnDateTime(eventsplit[4].ToString() ,false);
						System.DateTime endTime = AppGlobals.ReturnDateTime(eventsplit[5].ToString(), true);
						
						int evenCounts = int.Parse(eventsplit[6].ToString());
						
						for(int i = 0; i < evenCounts; i ++){
							
							NetData.PeriodEventData eventData;
							
							eventData = new NetData.PeriodEventData();
							
							eventData.type = int.Parse(eventsplit[i*2+7].ToString());
							// Invariant culture makes a rate such as 1.5 parse the same on every
							// device locale.
							eventData.rateVal = float.Parse(eventsplit[i*2+8].ToString(), System.Globalization.CultureInfo.InvariantCulture);
							eventData.startTime = startTime;
							eventData.endTime = endTime;
							
							eventData.subCondition = subCondition;
							
							AppGlobals.periodEvents.Add(eventData);
							
						}
					}

					
					
				}
					

			}
		}
		else{
			Debug.Log("--net error 042");
		}
	}
}
