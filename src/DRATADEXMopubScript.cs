/*
 * MonoBehaviour that sets up a single Mopub banner at startup and controls it afterward. Start
 * creates the plugin, reports the download, registers MopubCallback and assigns the Google 320x50
 * unit ID to the banner slot. It then creates the banner and positions it from the native screen
 * size. StartModule shows, hides or destroys that banner, OnDestroy releases it, and MopubCallback
 * maps numeric native codes to a status message.
 */
using UnityEngine;
using System;

public class DRATADEXMopubScript : MonoBehaviour {
	bool isShow;
	private DRATADEXMopubPlugin mopub;
	
	private int startPosY = 10;
	private int offsetY = 10;
	private int height = 70;
	private int width = 250;
	
	string message = string.Empty;
	
	/// <summary>
	/// Ad unit IDs by store and size; within this class, Start reads only appId_Google_320x50.
	/// </summary>
	public static string appId_Google_320x50 = "YOUR_MOPUB_AD_UNIT_ID_GOOGLE_320X50";
	public static string appId_Google_320x250 = "YOUR_MOPUB_AD_UNIT_ID_GOOGLE_320X250";
	public static string appId_Google_728x90 = "YOUR_MOPUB_AD_UNIT_ID_GOOGLE_728X90";
	
	public static string appId_Ios_320x50 = "YOUR_MOPUB_AD_UNIT_ID_IOS_320X50";
	public static string appId_Ios_320x250 = "YOUR_MOPUB_AD_UNIT_ID_IOS_320X250";
	public static string appId_Ios_728x90 = "YOUR_MOPUB_AD_UNIT_ID_IOS_728X90";
	
	public static string appId_Tstore_320x50 = "YOUR_MOPUB_AD_UNIT_ID_TSTORE_320X50";
	public static string appId_Tstore_320x250 = "YOUR_MOPUB_AD_UNIT_ID_TSTORE_320X250";
	public static string appId_Tstore_728x90 = "YOUR_MOPUB_AD_UNIT_ID_TSTORE_728X90";
	
	public static string appId_Olleh_320x50 = "YOUR_MOPUB_AD_UNIT_ID_OLLEH_320X50";
	public static string appId_Olleh_320x250 = "YOUR_MOPUB_AD_UNIT_ID_OLLEH_320X250";
	public static string appId_Olleh_728x90 = "YOUR_MOPUB_AD_UNIT_ID_OLLEH_728X90";

	public static string appId_Oz_320x50 = "YOUR_MOPUB_AD_UNIT_ID_OZ_320X50";
	public static string appId_Oz_320x250 = "YOUR_MOPUB_AD_UNIT_ID_OZ_320X250";
	public static string appId_Oz_728x90 = "YOUR_MOPUB_AD_UNIT_ID_OZ_728X90";
	
	void Start()
	{
		mopub = new DRATADEXMopubPlugin();
		mopub.setLog(false);
		
		Debug.Log( "mopub.getVersion() : " + mopub.getVersion() );
		
		mopub.conversionTracking("null");
		mopub.setNotifier("MopubModule", "MopubCallback");
		
		// The banner slot gets its unit ID here, before create, because create itself receives
		// only the slot constant.
		mopub.setMopubID(DRATADEXMopubPluginInterface.AD_BANNER_ID, appId_Google_320x50);
		
		mopub.create(DRATADEXMopubPluginInterface.AD_BANNER_ID);
		
		//To adjust coordinates
		int ads_y = mopub.getScreenSize(1);
		// Worked example: if getScreenSize(1) returns 800, the banner is placed at x 100, y 780,
		// and the remaining argument is passed through unchanged.
		mopub.setAdProperty(DRATADEXMopubPluginInterface.AD_BANNER_ID, 100, ads_y-20, 6);
		message = "Create AD";
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	void OnApplicationPause(bool isPause)
	{
		// There is no market check here, unlike the Chartboost and Tapjoy scripts, so the plugin
		// is paused and resumed on every market.
		if(isPause)
		{
			mopub.pause();
		}
		else
		{
			mopub.resume();
		}
	}
	
	void OnDestroy()
	{
		Debug.Log("OnDestroy()");
		// Releases the native banner when this object is destroyed; StartModule("destroy") makes
		// the same call on demand.
		mopub.destroy(DRATADEXMopubPluginInterface.AD_BANNER_ID);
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
		
		if(msg == "create")
		{
		}
		else if(msg == "show")
		{
			// Visibility is switched with 1 for "show" and 0 for "hide", always on the banner
			// slot.
			mopub.setVisible(DRATADEXMopubPluginInterface.AD_BANNER_ID, 1);
		}
		else if(msg == "hide")
		{
			mopub.setVisible(DRATADEXMopubPluginInterface.AD_BANNER_ID, 0);
		}
		else if(msg == "destroy")
		{
			mopub.destroy(DRATADEXMopubPluginInterface.AD_BANNER_ID);
		}
	}
	
	private void MopubCallback(string callbackMsg)
	{
		Debug.Log("Callback : " + callbackMsg );
		// Convert.ToInt32 throws FormatException for non-numeric text, and a value matching no
		// constant leaves message as it was.
		int result = Convert.ToInt32(callbackMsg);
		
		switch(result)
		{
			case DRATADEXMopubPluginInterface.AD_BANNER_ID :
				message = "AD_BANNER_ID";
				break;
			case DRATADEXMopubPluginInterface.AD_RECT_ID :
				message = "AD_RECT_ID";
				break;
			case DRATADEXMopubPluginInterface.AD_PAD_ID :
				message = "AD_PAD_ID";
				break;
			case DRATADEXMopubPluginInterface.AD_FULL_ID :
				message = "AD_FULL_ID";
				break;
			case DRATADEXMopubPluginInterface.AD_FULL_LOADED :
				message = "AD_FULL_LOADED";
				break;
			case DRATADEXMopubPluginInterface.AD_DEFAULT_BANNER_ID :
				message = "AD_DEFAULT_BANNER_ID";
				break;
			case DRATADEXMopubPluginInterface.AD_DEFAULT_RECT_ID :
				message = "AD_DEFAULT_RECT_ID";
				break;
			case DRATADEXMopubPluginInterface.AD_DEFAULT_PAD_ID :
				message = "AD_DEFAULT_PAD_ID";
				break;
			case DRATADEXMopubPluginInterface.AD_DEFAULT_FULL_ID :
				message = "AD_DEFAULT_FULL_ID";
				break;
			case DRATADEXMopubPluginInterface.AD_NETWORK_DISCONNECT_BANNER :
				message = "AD_NETWORK_DISCONNECT_BANNER";
				break;
			case DRATADEXMopubPluginInterface.AD_NETWORK_DISCONNECT_RECT :
				message = "AD_NETWORK_DISCONNECT_RECT";
				break;
			case DRATADEXMopubPluginInterface.AD_NETWORK_DISCONNECT_FULL :
				message = "AD_NETWORK_DISCONNECT_FULL";
				break;
			case DRATADEXMopubPluginInterface.AD_NETWORK_DISCONNECT_PAD :
				message = "AD_NETWORK_DISCONNECT_PAD";
				break;
			case DRATADEXMopubPluginInterface.AD_FULL_FAILED :
				message = "AD_FULL_FAILED";
				break;
			case DRATADEXMopubPluginInterface.RESULT_AD_CLOSE_WEBVIEW :
				message = "RESULT_AD_CLOSE_WEBVIEW";
				break;
		}
	}
}
