/*
 * ModuleVal holds static configuration strings for several ad and offer modules. TestModule draws
 * IMGUI buttons in two columns; each builds a ModuleMsg with a module type and, for most, a
 * sub-command string, and broadcasts it under the message name StartModule. The MOPUB and TAP_JOY
 * buttons send init and then show in one click, while ChartBoost splits init, load and show across
 * three buttons.
 */
using UnityEngine;

public class ModuleVal
{
	//moPub
		public static string MoPub1 = "YOUR_MOPUB_AD_UNIT_ID_1";
		public static string MoPub2 = "YOUR_MOPUB_AD_UNIT_ID_2";
		public static string MoPub3 = "YOUR_MOPUB_AD_UNIT_ID_3";
	//tab joy
		public static string TabJoy_ID = "YOUR_TAPJOY_APP_ID";
		public static string TabJoy_sec = "YOUR_TAPJOY_SECRET_KEY";
	//charBooth
		public static string char_id = "YOUR_CHARTBOOST_APP_ID";
		public static string char_Signature = "YOUR_CHARTBOOST_APP_SIGNATURE";
}



public class TestModule : MonoBehaviour {
		
	void OnGUI () 
	{
		// GUI.Button returns true only on the event where it is clicked, so each block sends once
		// per click; ACTIVE_USER is sent without a sub-command.
		if(GUI.Button(new Rect(10,10,100,100),"Activity User"))
		{
			ModuleMsg msg = new ModuleMsg();
			msg.mtype = ModuleType.TYPE.ACTIVE_USER;
			NGUITools.Broadcast("StartModule",msg);
		}
		
		if(GUI.Button(new Rect(10,110,100,100),"Mopub"))
		{
			ModuleMsg msg_init = new ModuleMsg();
			msg_init.mtype = ModuleType.TYPE.MOPUB;
			msg_init.msub = "init";
			NGUITools.Broadcast("StartModule",msg_init);
			ModuleMsg msg_show = new ModuleMsg();
			msg_show.mtype = ModuleType.TYPE.MOPUB;
			msg_show.msub = "show";
			NGUITools.Broadcast("StartModule",msg_show);
		}

		if(GUI.Button(new Rect(10,210,100,100),"tabjoy"))
		{

			ModuleMsg msg_init = new ModuleMsg();
			msg_init.mtype = ModuleType.TYPE.TAP_JOY;
			msg_init.msub = "init";
			NGUITools.Broadcast("StartModule",msg_init);
			ModuleMsg msg = new ModuleMsg();
			msg.mtype = ModuleType.TYPE.TAP_JOY;
			msg.msub = "show";
			NGUITools.Broadcast("StartModule",msg);
		}

		if(GUI.Button(new Rect(10,310,100,100),"charbooth init"))
		{
			ModuleMsg msg = new ModuleMsg();
			msg.mtype = ModuleType.TYPE.ChartBoost;
			msg.msub = "init";
			NGUITools.Broadcast("StartModule",msg);
		}
		if(GUI.Button(new Rect(120,10,100,100),"charbooth load"))
		{
			ModuleMsg msg = new ModuleMsg();
			msg.mtype = ModuleType.TYPE.ChartBoost;
			msg.msub = "load";
			NGUITools.Broadcast("StartModule",msg);
		}
		if(GUI.Button(new Rect(120,110,100,100),"charbooth show"))
		{
			ModuleMsg msg = new ModuleMsg();
			msg.mtype = ModuleType.TYPE.ChartBoost;
			msg.msub = "show";
			NGUITools.Broadcast("StartModule",msg);
		}

	}

	public void ActiveUserAgree(string msg)
	{
		Debug.Log("UserAgreeCallback msg : " + msg);
	}
	
	public void TabJayReturn(int point)
	{

	}
}
