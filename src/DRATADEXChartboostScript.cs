/*
 * MonoBehaviour that drives the Chartboost interstitial plugin, but only when AppGlobals.MARKET is
 * "GO". Start builds the plugin, installs the Google app credentials, registers ChartboostCallback
 * and enables the plugin through StartModule("init"). StartModule also loads or shows
 * interstitials and remembers which GameObject asked. ChartboostCallback turns numeric native
 * codes into a status message and tells that object when a load ends, whether it succeeded or
 * failed.
 */
using UnityEngine;
using System;


public class DRATADEXChartboostScript : MonoBehaviour {
	private DRATADEXChartboostPlugin chartboost;
	
	private int startPosY = 100;
	private int offsetY = 10;
	private int height = 100;
	private int width = 320;
	
	string message = "Enable Chartboost!";
	bool isEnable = true;
	
	public static string appId_Google = "YOUR_CHARTBOOST_APP_ID_GOOGLE";
	public static string appSignature_Google = "YOUR_CHARTBOOST_APP_SIGNATURE_GOOGLE";
	public static string appId_Ios = "YOUR_CHARTBOOST_APP_ID_IOS";
	public static string appSignature_Ios = "YOUR_CHARTBOOST_APP_SIGNATURE_IOS";
    private GameObject targetObject;

    void Start()
	{
		if( AppGlobals.MARKET != "GO" )
		{
			return;
		}

		chartboost = new DRATADEXChartboostPlugin();
		chartboost.setLog(false);

		Debug.Log( "chartboost.getVersion() : " + chartboost.getVersion());
		
		chartboost.install(appId_Google, appSignature_Google);
		chartboost.setNotifier("ChartboostModule", "ChartboostCallback");

		StartModule("init", null);
	}
	
	void OnApplicationPause(bool isPause)
	{
		Debug.Log("isPause : " + isPause );
		// Same market guard as Start: chartboost is only created for "GO", so pause handling is
		// skipped whenever the field was never set.
		if(AppGlobals.MARKET != "GO")
		{
			return;
		}

		if(isPause)
		{
			chartboost.pause();
		}
		else
		{
			chartboost.resume();
		}
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	private int computePosY(int i)
	{
		return startPosY + height*i + offsetY;
	}
	
	// Native Callback
	private void ChartboostCallback(string callbackMsg)
	{
		// Convert.ToInt32 throws FormatException on non-numeric text. A number outside 0 to 6
		// leaves message unchanged and is only logged.
		int result = Convert.ToInt32(callbackMsg);
		switch(result)
		{
			case DRATADEXChartboostPluginInterface.CB_REQUEST:
				message = "CB_REQUEST";
				break;
			case DRATADEXChartboostPluginInterface.CB_CANCEL_SUCCESS:
				message = "CB_CANCEL_SUCCESS";
				break;
			case DRATADEXChartboostPluginInterface.CB_CANCEL_FAILED:
				message = "CB_CANCEL_FAILED";
				break;
			case DRATADEXChartboostPluginInterface.CB_LOAD_SUCCESS:
				message = "CB_LOAD_SUCCESS";
				// Load success and load failure both send ChartboostCallbackEnd, so the requester
				// is told the load has ended either way.
				if (targetObject != null)
                {
                    targetObject.SendMessage("ChartboostCallbackEnd");
                }
				break;
			case DRATADEXChartboostPluginInterface.CB_LOAD_FAILED:
				message = "CB_LOAD_FAILED";
				if (targetObject != null)
                {
                    targetObject.SendMessage("ChartboostCallbackEnd");
                }
				break;
			case DRATADEXChartboostPluginInterface.CB_CLOSE:
				message = "CB_CLOSE";
				break;
			case DRATADEXChartboostPluginInterface.CB_CLICK:
				message = "CB_CLICK";
				break;
		}
		
		Debug.Log("ChartboostCallback : " + result);
		Debug.Log("ChartboostCallback message : " + message);
	}

	//	Menu Event Handler
	public void StartModule(string msg, GameObject target)
	{
		int itemStart = 1;
		int yPos = 0;
        // Overwritten on every call, including with null from Start's init, so only the most
        // recent caller receives ChartboostCallbackEnd.
        targetObject = target;
		
		yPos = computePosY(itemStart++);
		
		if(msg == "init")
		{
			chartboost.setEnable(true);
		}
		else if(msg == "load")
		{
			chartboost.loadInterstitial();
		}
		else if(msg == "show")
		{
			chartboost.showInterstitial();
		}
	}
}
