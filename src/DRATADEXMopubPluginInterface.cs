/*
 * Declares the contract for a native MoPub ad module. Each size constant selects the ad unit that
 * a per-size call acts on. The result codes come back through the notifier registered with
 * setNotifier. Sizes 0 to 3, results 4 to 6, disconnect codes 10 to 13 and default codes 20 to 23
 * never overlap, so one integer tells a callback which case it is.
 */
using UnityEngine;

/// <summary>
/// Ad sizes and the result codes the native MoPub module sends as callback strings. A network
/// disconnect code is 10 above the size it is for.
/// </summary>
public abstract class DRATADEXMopubPluginInterface : DRATADEXCommonPluginInterface
{
	//Ad Size
	public const int AD_BANNER_ID = 0;
	public const int AD_RECT_ID = 1;
	public const int AD_PAD_ID = 2;
	public const int AD_FULL_ID = 3;

	//Interface Result Code
	public const int AD_FULL_LOADED = 4;
	public const int AD_FULL_FAILED = 5;
	public const int RESULT_AD_CLOSE_WEBVIEW = 6;
	/// <summary>
	/// A default code sits 20 above its size. Banner 0 gives 20 and full 3 gives 23, so these codes
	/// stay clear of the 10 to 13 disconnect range.
	/// </summary>
	public const int AD_DEFAULT_BANNER_ID = 20 + AD_BANNER_ID;
	public const int AD_DEFAULT_RECT_ID = 20 + AD_RECT_ID;
	public const int AD_DEFAULT_PAD_ID = 20 + AD_PAD_ID;
	public const int AD_DEFAULT_FULL_ID = 20 + AD_FULL_ID;
	public const int AD_NETWORK_DISCONNECT_BANNER = 10 + AD_BANNER_ID;
	public const int AD_NETWORK_DISCONNECT_RECT = 10 + AD_RECT_ID;
	public const int AD_NETWORK_DISCONNECT_PAD = 10 + AD_PAD_ID;
	public const int AD_NETWORK_DISCONNECT_FULL = 10 + AD_FULL_ID;

	public abstract int getVersion();
	public abstract int getAdSize(int adSize, int screenType, int bandwidth);
	public abstract int getScreenSize(int bandwidth);
	public abstract void conversionTracking(string trackingID);
	public abstract void setLog(bool isLog);
	public abstract void setNotifier(string unityObjName, string unityFuncName);
	/// <summary>
	/// Every adSize parameter from here down takes one of the AD_*_ID values 0 to 3.
	/// </summary>
	public abstract void setMopubID(int adSize, string mopubID);
	public abstract void create(int adSize);
	public abstract void setAdProperty(int adSize, int x, int y, int align);
	public abstract void setVisible(int adSize, int visibleType);
	public abstract void refreshAdBanner(int adSize);
	public abstract void setAutoRefreshState(bool enable);
	public abstract void destroy(int adSize);

	public abstract void pause();
	public abstract void resume();
}
