// Stand-in for the platform SDK's active-user (analytics and consent) module: there is no device, so no consent
// screen shows and nothing is counted; the calls only log.
using UnityEngine;

public class DRATADEXActiveUserPlugin
{
	public int getVersion() { return 1; }
	public void setLogged(bool isLog) { }
	public void setUserAgreeCallback(string objName, string funcName) { }
	public void setActiveUserCallback(string objName, string funcName) { }
	public void setEnableUserAgreeUI(int enable) { }
	public void start() { Debug.Log("DRATADEXActiveUserPlugin: no device, nothing counted"); }
}
