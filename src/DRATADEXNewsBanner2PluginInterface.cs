using UnityEngine;

/// <summary>
/// Result codes below are the integers the native news banner module sends as callback strings.
/// </summary>
public abstract class DRATADEXNewsBanner2PluginInterface : DRATADEXCommonPluginInterface
{
	//Interface Result Code
	public const int RESULT_SUCCESS = 0;
	public const int RESULT_FAIL_HTTP_ERROR = 1;
	public const int RESULT_FAIL_CONNECT_ERROR = 2;
	public const int RESULT_FAIL_BACKOFFICE = 3;
	public const int RESULT_FAIL_NO_BANNER = 4;

	public abstract string getVersion();
	public abstract void init(int orientation, int position, int offsetVal);
	public abstract void setNotifier(string unityObjName, string unityFuncName);
	public abstract void setCPINotifier(string unityObjName, string unityFuncName);
	public abstract void setUID(string uid);
	public abstract void show();
	public abstract void forceShow(bool showTab);
	public abstract void hide();
	public abstract void destroy();
	public abstract void rotate(int orientation);

	public abstract void suspend();
	public abstract void resume();
}
