/*
 * Android implementation of the Tapjoy plugin interface, wrapping one native Java plugin object
 * created with the current Unity activity. Every override calls the native method of the same name
 * with its arguments unchanged. That covers connection setup, the offer wall, featured apps and
 * point balance calls. These methods are void, so the script reads their outcomes from the
 * callback registered through setNotifier.
 */
using UnityEngine;

public class DRATADEXTapjoyPlugin : DRATADEXTapjoyPluginInterface
{
	private AndroidJavaObject tapjoy;
	
	public DRATADEXTapjoyPlugin()
	{
		Debug.Log("DRATADEXTapjoyPlugin()");
		
		AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		tapjoy = new AndroidJavaObject("com.galrarex.tapjoy.plugin.TapjoyUnityPlugin", new object[1]{activity});
	}
	
	public override int getVersion()
	{
		string version = tapjoy.Call<string>("getVersion"); 
		Debug.Log("Tapjoy module version : " + version);
		// Always -1; the native version string reaches only the log.
		return -1;
	}
	
	public override void setLog(bool isLog)
	{
		tapjoy.Call("setLog", isLog);
	}
	
	public override void setNotifier(string unityObjName, string unityFuncName)
	{
		tapjoy.Call("setNotifier", unityObjName, unityFuncName);
	}
	
	public override void setUserID(string userID)
	{
		tapjoy.Call("setUserID", userID);
	}
	
	public override void setVideo(bool isEnable)
	{
		tapjoy.Call("setVideo", isEnable);
	}
	
	public override void setActionID(string actionID)
	{
		tapjoy.Call("setActionID", actionID);
	}
	
	public override void setConnectInfo(string appID, string secretKey)
	{
		// The script always calls this before tapjoyConnect, with the credentials for the current
		// market.
		tapjoy.Call("setConnectInfo", appID, secretKey);
	}

	//===== Tapjoy Interface =====
	public override void tapjoyConnect()
	{
		tapjoy.Call("tapjoyConnect");
	}
	
	public override void showOffers()
	{
		tapjoy.Call("showOffers");
	}
	
	public override void showOffersWithCurrencyID(string currencyID, bool enableCurrencySelector)
	{
		tapjoy.Call("showOffersWithCurrencyID", currencyID, enableCurrencySelector);
	}
	
	public override void getFeaturedApp()
	{
		tapjoy.Call("getFeaturedApp");
	}
	
	public override void getPoints()
	{
		tapjoy.Call("getPoints");
	}
	
	public override void spendPoints(int pnt)
	{
		tapjoy.Call("spendPoints", pnt);
	}

	public override void awardPoints(int pnt)
	{
		tapjoy.Call("awardPoints", pnt);
	}

	public override void pause()
	{
		tapjoy.Call("pause");
	}
	
	public override void resume()
	{
		tapjoy.Call("resume");
	}
}
