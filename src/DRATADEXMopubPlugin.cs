/*
 * Android implementation of the Mopub banner plugin interface, holding one native Java object
 * created with the current Unity activity. Most overrides forward their arguments directly, but
 * some reshape the call. create calls adCreate with a leading 0, and setAdProperty sends the game
 * screen height first. setVisible picks one of four native methods by ad size, and getVersion only
 * logs the native version string.
 */
using UnityEngine;

public class DRATADEXMopubPlugin : DRATADEXMopubPluginInterface
{
	private AndroidJavaObject mopub;
	
	public DRATADEXMopubPlugin()
	{
		AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		mopub = new AndroidJavaObject("com.galrarex.ad.mopub.plugin.MopubUnityPlugin", new object[1]{activity});
	}
	
	public override int getVersion() 
	{
		string version = mopub.Call<string>("getVersion");
		Debug.Log("Mopub module version : " + version);
		// Callers always receive -1; the native version appears only in the log.
		return -1;
	}

	public override int getAdSize(int adSize, int screenType, int bandwidth)
	{
		return mopub.Call<int>("getAdSize", adSize, screenType, bandwidth);
	}

	public override int getScreenSize(int bandwidth)
	{
		return mopub.Call<int>("getScreenSize", bandwidth);
	}
	
	public override void conversionTracking(string trackingID)
	{
		mopub.Call("reportAppDownload");
	}
	
	public override void setLog(bool isLog)
	{
		mopub.Call("setLog", isLog);
	}
	
	public override void setNotifier(string unityObjName, string unityFuncName)
	{
		mopub.Call("setNotifier", unityObjName, unityFuncName);
	}
	
	public override void setMopubID(int adSize, string mopubID)
	{
		mopub.Call("setMopubID", adSize, mopubID);
	}
	
	public override void create(int adSize)
	{
		mopub.Call("adCreate", 0, adSize);
	}
	
	public override void setAdProperty(int adSize, int x, int y, int align)
	{
		// Screen.height is pushed to the native side on every call, immediately before the
		// property update it accompanies.
		mopub.Call("setUnityGameScreenHeight", Screen.height);
		mopub.Call("setAdProperty", 0, adSize, 1, x, y, align, 0);
	}
	
	public override void setVisible(int adSize, int visibleType)
	{
		// An adSize matching none of the four ID constants makes no native call, so the ad's
		// visibility stays as it was.
		switch(adSize)
		{
			case AD_BANNER_ID :
				mopub.Call("setVisibleAdBanner", 0, visibleType);
				break;
			case AD_RECT_ID :
				mopub.Call("setVisibleAdRect", 0, visibleType);
				break;
			case AD_PAD_ID :
				mopub.Call("setVisibleAdPad", 0, visibleType);
				break;
			case AD_FULL_ID :
				mopub.Call("setVisibleAdFull", 0, visibleType);
				break;
		}
	}
	
	public override void refreshAdBanner(int adSize)
	{
		mopub.Call("refreshAdBanner", adSize);
	}
	
	public override void setAutoRefreshState(bool enable)
	{
		mopub.Call("setAutoRefreshState", enable);
	}
	
	public override void destroy(int adSize)
	{
		mopub.Call("destroy", adSize);
	}
	
	public override void pause()
	{
		mopub.Call("pause");
	}
	
	public override void resume()
	{
		mopub.Call("resume");
	}
}
