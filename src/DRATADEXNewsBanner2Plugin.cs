/*
 * Android wrapper for the news banner plugin, built around one native Java object created with the
 * current Unity activity. Most overrides call a differently named native method with their
 * arguments unchanged; for example, init becomes newsbannerUnityInit and setUID becomes
 * newsBannerSetHubUID. rotate does nothing. Unlike the other plugin wrappers, getVersion returns
 * the native version as a string.
 */
using UnityEngine;


public class DRATADEXNewsBanner2Plugin : DRATADEXNewsBanner2PluginInterface
{
	private AndroidJavaObject newsbanner2;
	
	public DRATADEXNewsBanner2Plugin()
	{
		AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		newsbanner2 = new AndroidJavaObject("com.galrarex.module.newsbanner2.plugin.NewsBannerPlugin", new object[1]{activity});
	}

	public override string getVersion() 
	{
		return newsbanner2.Call<string>("getVersion");
	}
	
	public override void init(int orientation, int position, int offsetVal)
	{
		newsbanner2.Call("newsbannerUnityInit", orientation, position, offsetVal);
	}
	
	public override void setNotifier(string unityObjName, string unityFuncName)
	{
		newsbanner2.Call("setNotifier", unityObjName, unityFuncName);
	}
	
	public override void setCPINotifier(string unityObjName, string unityFuncName)
	{
		// CPI notifications are registered separately from the general notifier set by
		// setNotifier.
		newsbanner2.Call("setUnityCPINotifier", unityObjName, unityFuncName);
	}
	
	public override void setUID(string uid)
	{
		newsbanner2.Call("newsBannerSetHubUID", uid);
	}

	public override void show()
	{
		newsbanner2.Call("newsBannerShow");
	}
	
	public override void forceShow(bool showTab)
	{
		newsbanner2.Call("newsBannerForceShow", showTab);
	}
	
	public override void hide()
	{
		newsbanner2.Call("newsBannerHide");
	}
	
	public override void destroy()
	{
		newsbanner2.Call("newsBannerDestroy");
	}
	
	// Not supported
	public override void rotate(int orientation)
	{
	}
	
	/// <summary>
	/// suspend and resume are driven by the script's OnApplicationPause handler.
	/// </summary>
	public override void suspend()
	{
		newsbanner2.Call("newsBannerSuspend");
	}

	public override void resume()
	{
		newsbanner2.Call("newsBannerResume");
	}
}
