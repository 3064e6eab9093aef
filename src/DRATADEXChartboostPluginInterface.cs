/*
 * Abstract contract for the Chartboost plugin, plus the integer result codes its native side
 * reports. The script converts each callback string to an int and matches it against CB_REQUEST
 * through CB_CLICK, which run from 0 to 6.
 */
using UnityEngine;

public abstract class DRATADEXChartboostPluginInterface
{ 
	//Interface Result Code
	public const int CB_REQUEST = 0;
	public const int CB_CANCEL_SUCCESS = 1;
	public const int CB_CANCEL_FAILED = 2;
	public const int CB_LOAD_SUCCESS = 3;
	public const int CB_LOAD_FAILED = 4;
	public const int CB_CLOSE = 5;
	public const int CB_CLICK = 6;
	
	public abstract int getVersion();
	public abstract void setLog(bool isLog);
	public abstract void setEnable(bool isEnable);
	public abstract void setNotifier(string unityObjName, string unityFuncName);
	public abstract void install(string appID, string appSignature);
	public abstract void loadInterstitial();
	public abstract void showInterstitial();
	
	/// <summary>
	/// The script forwards these from its OnApplicationPause handler.
	/// </summary>
	public abstract void pause();
	public abstract void resume();
}
