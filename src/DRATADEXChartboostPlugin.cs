/*
 * Android implementation of the Chartboost plugin interface that wraps one native Java plugin
 * object. The constructor fetches the current Unity activity and passes it to the native
 * constructor. Each override then calls the Java method of the same name, passing its arguments
 * unchanged.
 */
using UnityEngine;

public class DRATADEXChartboostPlugin : DRATADEXChartboostPluginInterface
{
	private AndroidJavaObject chartboost;
	
	public DRATADEXChartboostPlugin()
	{
		Debug.Log("DRATADEXChartboostPlugin()");
		
		AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		chartboost = new AndroidJavaObject("com.galrarex.cpi.chartboost.plugin.ChartboostUnityPlugin", new object[1]{activity});
	}
	
	public override int getVersion()
	{
		// Call<int> converts the native result directly, so the Java method must return an int.
		return chartboost.Call<int>("getVersion");
	}
	
	public override void setLog(bool isLog)
	{
		chartboost.Call("setLog", isLog);
	}
	
	public override void setEnable(bool isEnable)
	{
		chartboost.Call("setEnable", isEnable);
	}

	public override void setNotifier(string unityObjName, string unityFuncName)
	{
		chartboost.Call("setNotifier", unityObjName, unityFuncName);
	}
	
	public override void install(string appID, string appSignature)
	{
		chartboost.Call("install", appID, appSignature);
	}

	public override void loadInterstitial()
	{
		chartboost.Call("loadInterstitial");
	}
	
	public override void showInterstitial()
	{
		chartboost.Call("showInterstitial");
	}
	
	public override void pause()
	{
		chartboost.Call("pause");
	}
	
	public override void resume()
	{
		chartboost.Call("resume");
	}
}
