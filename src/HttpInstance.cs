using UnityEngine;
using System.Collections;
using System;

/// <summary>
/// A lazily created singleton that owns the coroutines for server requests.
/// </summary>
public class HttpInstance : MonoBehaviour {

	static private HttpInstance _instance;

	public static HttpInstance instance{
		get {
		
			// The first access creates the GameObject. Unity only allows that on the main thread,
			// so only touch this property there.
			return _instance ?? (_instance = MakeHttpInstance ());
		}
	}

	static HttpInstance MakeHttpInstance(){
		GameObject target = new GameObject ("HttpInstace");
		// This keeps in-flight request coroutines alive across scene loads. Destroying the owning
		// object would stop them.
		DontDestroyOnLoad (target);
		return target.AddComponent<HttpInstance> ();
	}

	/// <summary>
	/// str[0] is sent as the CMD header and str[1] as the UTF-8 body, so the array needs at least
	/// two elements.
	/// </summary>
	public void getHttpContent(string[] str, Action<string> result){
		StartCoroutine (GetContent (str, result));
	}


	IEnumerator GetContent(string[] str, Action<string> result){
		
		// UTF8Encoding used for forms
		System.Text.UTF8Encoding encoding = new System.Text.UTF8Encoding();
		
		// converts string data into UTF-8 encoded format
		byte[] formData = encoding.GetBytes(str [1]);
		
		// Hashtable.Add throws on a duplicate key, so each header name must appear only once.
		Hashtable header = new Hashtable ();
		
		// setting HTTP request header
		//== cmd ID ensures authentication and subscriber authentication of SaaS service
		header.Add ("CMD", str[0]);	
		//== app id. sets the application unique ID allocated by SaaS.
		header.Add ("APP-ID", AppGlobals.APP_ID);
		//== distribution channel
		header.Add ("MARKET", AppGlobals.MARKET);
		//== app version
		header.Add ("APP-VERSION", AppGlobals.APP_VERSION);
		//== phoneOS
		header.Add ("OS", AppGlobals.OS);
		//== os version
		header.Add ("OS-VERSION", AppGlobals.OS_VERSION);
		//== country
		header.Add ("COUNTRY", AppGlobals.COUNTRY);
		//== language
		header.Add ("LANGUAGE", AppGlobals.LANGUAGE);
		//== screen resolution
		header.Add ("SCREEN", AppGlobals.SCREEN);
		//== MAC address. it is transferred in "00:11:22:33:AA:BB" format.
		header.Add ("MAC-ADDRESS", AppGlobals.MAC_ADDRESS);
		//== account UID
		header.Add ("USER-CODE", AppGlobals.USER_CODE);
		//== HUB service account unique ID
		header.Add ("HUB-UID", AppGlobals.HUB_USER_ID);
		//== model. defines the terminal model used by the player.
		header.Add ("MODEL", AppGlobals.MODEL);
		//== device ID. identifies the players phone.
		header.Add ("DID", AppGlobals.DID);
		//== the session key value e.g) X not -2, ADZ, 9zhdhdhtdkldhdnbsp9zhdhdhtd
		header.Add ("SESSION-KEY", AppGlobals.SESSION_KEY);
		//== game name. stores the game name in case of HUB transferred separately.
		header.Add ("GAME-NAME", AppGlobals.GAME_NAME);
		//== pack=version (interface signature version). it begins with 0 in every application.
		header.Add ("P-SIZE", AppGlobals.PACK);
		//== dex = (protocol version). it begins with 0 in every new application and starts with 1 when it is updated after synchronization. (additional items)
		header.Add ("P-STAMP", AppGlobals.DEX);
		
		// 		3. 서버 주소 및 전송할 field 지정 후 요청.
		WWW www = new WWW(AppGlobals.SERVER_URL,formData,header);
		
		// Suspends until the request finishes, whether it succeeds or fails.
		yield return www;
		
		// On failure the callback receives the literal "error" instead of a body. A response whose
		// body is exactly "error" looks the same to the caller.
		if(www.error != null){
			result("error");
			Debug.Log ("text ::: " + www.text);
			www.Dispose();
			
		}else{
			result(www.text);
			www.Dispose();
		}
	}

	public void getHttpContentApp(string[] str, Action<string> result){
		StartCoroutine (GetContentApp (str, result));
	}
	/// <summary>
	/// This builds the same headers and posts to the same SERVER_URL as GetContent.
	/// </summary>
	IEnumerator GetContentApp(string[] str, Action<string> result){
		
		// UTF8Encoding used for forms
		System.Text.UTF8Encoding encoding = new System.Text.UTF8Encoding();
		
		// converts string data into UTF-8 encoded format
		byte[] formData = encoding.GetBytes(str [1]);
		
		Hashtable header = new Hashtable ();
		
		// setting HTTP request header
		//== cmd ID ensures authentication and subscriber authentication of SaaS service
		header.Add ("CMD", str[0]);	
		//== app id. sets the application unique ID allocated by SaaS.
		header.Add ("APP-ID", AppGlobals.APP_ID);
		//== distribution channel
		header.Add ("MARKET", AppGlobals.MARKET);
		//== app version
		header.Add ("APP-VERSION", AppGlobals.APP_VERSION);
		//== phoneOS
		header.Add ("OS", AppGlobals.OS);
		//== os version
		header.Add ("OS-VERSION", AppGlobals.OS_VERSION);
		//== country
		header.Add ("COUNTRY", AppGlobals.COUNTRY);
		//== language
		header.Add ("LANGUAGE", AppGlobals.LANGUAGE);
		//== screen resolution
		header.Add ("SCREEN", AppGlobals.SCREEN);
		//== MAC address. it is transferred in "00:11:22:33:AA:BB" format.
		header.Add ("MAC-ADDRESS", AppGlobals.MAC_ADDRESS);
		//== account UID
		header.Add ("USER-CODE", AppGlobals.USER_CODE);
		//== HUB service account unique ID
		header.Add ("HUB-UID", AppGlobals.HUB_USER_ID);
		//== model. defines the terminal model used by the player.
		header.Add ("MODEL", AppGlobals.MODEL);
		//== device ID. identifies the players phone.
		header.Add ("DID", AppGlobals.DID);
		//== the session key value e.g) X not -2, ADZ, 9zhdhdhtdkldhdnbsp9zhdhdhtd
		header.Add ("SESSION-KEY", AppGlobals.SESSION_KEY);
		//== game name. stores the game name in case of HUB transferred separately.
		header.Add ("GAME-NAME", AppGlobals.GAME_NAME);
		//== pack=version (interface signature version). it begins with 0 in every application.
		header.Add ("P-SIZE", AppGlobals.PACK);
		//== dex = (protocol version). it begins with 0 in every new application and starts with 1 when it is updated after synchronization. (additional items)
		header.Add ("P-STAMP", AppGlobals.DEX);
		
		// 		3. 서버 주소 및 전송할 field 지정 후 요청.
		WWW www = new WWW(AppGlobals.SERVER_URL,formData,header);
		
		yield return www;
		
		if(www.error != null){
			result("error");
			Debug.Log ("text ::: " + www.text);
			www.Dispose();
			
		}else{
			result(www.text);
			www.Dispose();
		}
	}

	
	IEnumerator CheckAvailabilityNow()
	{
		bool foundURL = false;
		string checkThisURL = "http://www.example.com/index.html";
		
		// Start Check
		yield return instance.StartCoroutine(WebAsync.CheckForMissingURL(checkThisURL, 
		                                     (bool value)=>
		                                     {
			foundURL = !value;
			return;
		}
		));
		
		
		
	}
}
