/*
 * Runs only when the device's system language is Korean. It then creates the native active-user
 * plugin, registers two callbacks on "Main Camera" by object and method name, and starts the
 * plugin. UserAgreeCallback passes the consent message on to other objects, and StartModule starts
 * the plugin again when asked.
 */
using UnityEngine;

public class ActiveUserSampleScript : MonoBehaviour
{
	DRATADEXActiveUserPlugin activeUser;
	
	private int startPosY = Screen.height/4;
	private int offsetY = 10;
	private int height = 70;
	private int width = 320;
	
	string message = string.Empty;
	
	void Start()
	{
		// On any other system language, Start returns before the plugin is created, so activeUser
		// stays unset.
		if( Application.systemLanguage.ToString() != "Korean" )
			return;
		
		activeUser = new DRATADEXActiveUserPlugin();
		
		Debug.Log( "activeUser.getVersion() = " + activeUser.getVersion() );
		activeUser.setLogged(false);
		activeUser.setUserAgreeCallback("Main Camera", "UserAgreeCallback");
		activeUser.setActiveUserCallback("Main Camera", "ActiveUserCallback");
		activeUser.setEnableUserAgreeUI(0);
		activeUser.start();
	}

	void OnApplicationPause( bool isPause )
	{
		Debug.Log("isPause : " + isPause );
	}

	void UserAgreeCallback(string msg)
	{
		Debug.Log("UserAgreeCallback msg : " + msg );
		NGUITools.Broadcast("ActiveUserAgree", msg);
	}

	void ActiveUserCallback(string msg)
	{
		Debug.Log("ActiveUserCallback msg : " + msg );
	}
	
	private int computePosY(int i)
	{
		return startPosY + height*i + offsetY;
	}

	// ////////// Interface ////////// // 
	
	public void StartModule(ModuleMsg msg)
	{
		if( msg.mtype == ModuleType.TYPE.ACTIVE_USER )
		{
			Debug.Log("startmodule");
			activeUser.start();
		}
	}
}
