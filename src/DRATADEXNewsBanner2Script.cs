/*
 * MonoBehaviour that runs the news banner plugin. Start creates it, initialises it with fixed
 * arguments and registers NewsBanner2Callback. StartModule can rerun the same init, show or
 * destroy the banner, and newsbanner2SetHubID forwards a hub UID. The callbacks turn numeric
 * results into a status message, and OnApplicationPause suspends and resumes the plugin.
 */
using UnityEngine;
using System;

public class DRATADEXNewsBanner2Script : MonoBehaviour {
	
	private DRATADEXNewsBanner2Plugin newsbanner2;
	
	private int startPosY = 80;
	private int offsetY = 10;
	private int height = 60;
	private int width = 320;
	
	string message = string.Empty;
	
	void Start()
	{
		newsbanner2 = new DRATADEXNewsBanner2Plugin();

		Debug.Log( "newsbanner2.getVersion() : " + newsbanner2.getVersion() );
		
		// StartModule("init") repeats these exact arguments, so changing one means changing both.
		newsbanner2.init(3, 1, 0);
		newsbanner2.setNotifier("NewsBanner2Module", "NewsBanner2Callback");
	}
	
	// Update is called once per frame
	void Update ()
	{	}

	void OnApplicationPause(bool isPause)
	{
		Debug.Log( "isPause : " + isPause );
		// Runs with no market check, so the plugin is suspended and resumed on every market.
		if (isPause) 
		{
			newsbanner2.suspend();
		} 
		else 
		{
			newsbanner2.resume();
		}
	}

	public void newsbanner2SetHubID(string hubuid)
	{
		newsbanner2.setUID(hubuid);
	}

	private void NewsBanner2Callback(string callbackMsg)
	{
		// Any code other than the five listed falls to default and is reported the same as
		// RESULT_FAIL_NO_BANNER.
		int result = Convert.ToInt32(callbackMsg);
		switch(result)
		{
			case DRATADEXNewsBanner2PluginInterface.RESULT_SUCCESS:
				message = "POST_NEWSBANNER_SUCCESS_READY";
				break;
			case DRATADEXNewsBanner2PluginInterface.RESULT_FAIL_HTTP_ERROR:
				message = "POST_NEWSBANNER_FAIL_HTTP_ERROR";
				break;
			case DRATADEXNewsBanner2PluginInterface.RESULT_FAIL_CONNECT_ERROR:
				message = "POST_NEWSBANNER_FAIL_CONNECT_ERROR";
				break;
			case DRATADEXNewsBanner2PluginInterface.RESULT_FAIL_BACKOFFICE:
				message = "POST_NEWSBANNER_FAIL_BACKOFFICE";
				break;
			case DRATADEXNewsBanner2PluginInterface.RESULT_FAIL_NO_BANNER:
				message = "POST_NEWSBANNER_FAIL_NO_BANNER";
				break;
			default:
				message = "POST_NEWSBANNER_FAIL_NO_BANNER";
				break;
		}
	}
	
	private void NewsBanner2CPIRewardCallback(string rewardPointMsg)
	{
		// The reward message must be a decimal integer; Convert.ToInt32 throws FormatException
		// otherwise and returns 0 for null.
		int rewardPoint = Convert.ToInt32(rewardPointMsg);
		
		message = "Reward Point : " + rewardPoint;
		
		Debug.Log("Reward point : " + rewardPoint);
	}
	
	private int computePosY(int i)
	{
		return startPosY + height*i + offsetY;
	}

	//	Menu Event Handler
	public void StartModule(string msg)
	{
		int itemStart = 1;
		int yPos = 0;

		yPos = computePosY(itemStart++);

		if(msg == "init")
		{
			newsbanner2.init(3, 1, 0);
		}
		else if(msg == "show")
		{
			newsbanner2.show();
		}
		else if(msg == "destroy")
		{
			newsbanner2.destroy();
		}
	}
}
