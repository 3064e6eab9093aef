/*
 * MonoBehaviour that runs the Tapjoy offer wall when AppGlobals.MARKET is "GO". Start builds the
 * plugin, registers TapjoyCallback and connects through StartModule, which also handles offer,
 * featured app and point requests. TapjoyCallback passes point changes to
 * UserData.Instance.UserStarChange and requests a fresh balance after the offer wall closes. It
 * treats any unrecognised number as a point value.
 */
using UnityEngine;
using System;

public class DRATADEXTapjoySrcipt : MonoBehaviour {
	private int point;
	private DRATADEXTapjoyPlugin tapjoy;
	
	private int startPosY = 100;
	private int offsetY = 10;
	private int height = 100;
	private int width = 320;
	
	string message = "First click Connect button!";
	
	public static string appId_Google = "YOUR_TAPJOY_APP_ID_GOOGLE";
	public static string appSecretKey_Google = "YOUR_TAPJOY_SECRET_KEY_GOOGLE";
	
	public static string appId_TStore = "YOUR_TAPJOY_APP_ID_TSTORE";
	public static string appSecretKey_TStore = "YOUR_TAPJOY_SECRET_KEY_TSTORE";
	
	public static string appId_Ios = "YOUR_TAPJOY_APP_ID_IOS";
	public static string appSecretKey_Ios = "YOUR_TAPJOY_SECRET_KEY_IOS";
	
	/// <summary>
	/// These fixed amounts are sent by spentPoint and awardPoint. The callback applies the same
	/// constants locally rather than reading an amount from the native result.
	/// </summary>
	public static int SPENT_POINT = 10;
	public static int AWARD_POINT = 10;
	
	void Start()
	{
		if( AppGlobals.MARKET != "GO" )
		{
			return;
		}

		tapjoy = new DRATADEXTapjoyPlugin();
		tapjoy.setLog(false);

		Debug.Log( "tapjoy.getVersion() : " + tapjoy.getVersion() );
		
		tapjoy.setNotifier("TapjoyModule", "TapjoyCallback");
		
		StartModule("connect");
	}

	void Awake()
	{	}
	
	// Update is called once per frame
	void Update () { }
	
	void OnApplicationPause(bool isPause)
	{
		Debug.Log("isPause : " + isPause );

		// Matches Start's guard, since tapjoy is only created for the "GO" market.
		if(AppGlobals.MARKET != "GO")
		{
			return;
		}

		if(isPause)
		{
			tapjoy.pause();
		}
		else
		{
			tapjoy.resume();
		}
	}
	
	private int computePosY(int i)
	{
		return startPosY + height*i + offsetY;
	}
	
	//	Menu Event Handler
	public void StartModule(string msg)
	{
		if(msg == "connect")
		{
			// Credentials are chosen before tapjoyConnect: the TStore pair for "TS", the Google
			// pair otherwise.
			if(AppGlobals.MARKET == "TS")
			{
				tapjoy.setConnectInfo(appId_TStore, appSecretKey_TStore);
			}
			else
			{
				tapjoy.setConnectInfo(appId_Google, appSecretKey_Google);
			}
			
			tapjoy.tapjoyConnect();

		}
		else if(msg == "showOffer")
		{
			tapjoy.showOffers();
		}
		else if(msg == "getFeatureApp")
		{
			tapjoy.getFeaturedApp();
		}
		else if(msg == "getPoint")
		{
			tapjoy.getPoints();
		}
		else if(msg == "spentPoint")
		{
			tapjoy.spendPoints(SPENT_POINT);
		}
		else if(msg == "awardPoint")
		{
			tapjoy.awardPoints(AWARD_POINT);
		}
	}
	
	private void TapjoyCallback(string callbackMsg)
	{		
		int result = Convert.ToInt32(callbackMsg);
		
		switch(result)
		{
			case DRATADEXTapjoyPluginInterface.TAPJOY_GETPOINTS :
				// Applies the point value stored by the most recent default-case callback, so the
				// raw point message must arrive before this code for the amount to be current.
				message = "\nTAPJOY_GETPOINTS : " + point;
				UserData.Instance.UserStarChange(point);
				break;
			case DRATADEXTapjoyPluginInterface.TAPJOY_FEATUREDAPP :
				message = "\nTAPJOY_FEATUREDAPP";
				break;
			case DRATADEXTapjoyPluginInterface.TAPJOY_SPENDPOINTS :
				message = "\nTAPJOY_SPENDPOINTS : ";
				UserData.Instance.UserStarChange(-SPENT_POINT);
				break;
			case DRATADEXTapjoyPluginInterface.TAPJOY_AWARDPOINTS :
				message = "\nTAPJOY_AWARDPOINTS : ";
				UserData.Instance.UserStarChange(AWARD_POINT);
				break;
			case DRATADEXTapjoyPluginInterface.TAPJOY_CLOSE :
				message = "\nTAPJOY_CLOSE";
				// Closing the offer wall triggers a new balance request, whose result comes back
				// through this same callback.
				tapjoy.getPoints();
				break;
			case DRATADEXTapjoyPluginInterface.TAPJOY_GETPOINTS_FAILED :
				message = "\nTAPJOY_GETPOINTS_FAILED";
				break;
			case DRATADEXTapjoyPluginInterface.TAPJOY_FEATUREDAPP_FAILED :
				message = "\nTAPJOY_FEATUREDAPP_FAILED";
				break;
			case DRATADEXTapjoyPluginInterface.TAPJOY_SPENDPOINTS_FAILED :
				message = "\nTAPJOY_SPENDPOINTS_FAILED";
				break;
			case DRATADEXTapjoyPluginInterface.TAPJOY_AWARDPOINTS_FAILED :
				message = "\nTAPJOY_AWARDPOINTS_FAILED";
				break;
			default : //int getPoint			
				// Worked example: "1500" matches no code, so point becomes 15, and integer
				// division also turns "1599" into 15. A raw value equal to a code, such as "3", is
				// handled as that code instead.
				point = result/100;
				Debug.Log("\npoint : " + point);
				message += point;
				break;
		}				
	}
}
