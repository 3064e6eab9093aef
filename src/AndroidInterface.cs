/*
 * Forwards calls from Unity scripts to methods of the running Android activity. The instance
 * property lazily builds one persistent component and caches the activity from
 * UnityPlayer.currentActivity in a static field. Each public method then calls the Java method
 * named in its body through AndroidJavaObject.Call. Most methods do nothing when is_test is true,
 * and some also skip the call inside the Editor. The two query methods return true instead of
 * asking Java in those cases.
 */
using UnityEngine;

public class AndroidInterface : MonoBehaviour
{

	/// <summary>
	/// When true, bridge calls are skipped, and getInit and IsInstallKaKao return true without
	/// asking Java.
	/// </summary>
	public bool is_test;

	/// <summary>
	/// Assigned only in MakeAndroidInterface, so instance must be read at least once before any
	/// bridge call reaches Java.
	/// </summary>
	private static AndroidJavaObject jo;

	private static AndroidInterface _instance;
	
	public static AndroidInterface instance
	{
        get
		{
            // Unity's overloaded == also treats a destroyed component as null, so a destroyed
            // bridge is rebuilt on the next read.
            if(_instance == null) _instance = MakeAndroidInterface();
            return _instance;
        }
	}
	
	private static AndroidInterface MakeAndroidInterface()
	{		
		
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
		
		GameObject go = new GameObject("AndroidInterface");
		// Keeps the bridge GameObject across scene loads so the cached _instance stays alive.
		DontDestroyOnLoad(go);
		return go.AddComponent<AndroidInterface>();
		
	}
		
	public void OnCamera(){
		if (is_test == false)jo.Call("OnCamera");
	}	
	
	public void OnPicture(){
		if (is_test == false)jo.Call("OnPicture");
	}

	public void DoScan(string paths){
		if (is_test == false)jo.Call("DoScan",paths);
	}
    
    public void SendFacebook(string path)
    {
		if (is_test == false)jo.Call("SendFacebook",path);
    }

	public void ChagePage(int n){
		if (is_test == false)jo.Call("ChagePage", n);
	}

	public void CallPictureDialog(){
		if (is_test == false)jo.Call("CallPictureDialog");
	}

	public void OnTakePhoto(string face_no){
		if (is_test == false)jo.Call("OnTakePhoto", face_no);
	}

	public void OnSelectPhoto(string face_no){
		if (is_test == false)jo.Call("OnSelectPhoto", face_no);
	}

	public void OnGalley(){
		if (is_test == false)jo.Call("OnGalley");
	}

	public void ShowToast(){
		if (is_test == false)jo.Call("ShowToast");
	}

	public void ShowToast(string msg){
		if (is_test == false)jo.Call("ShowToast", msg);
	}

	public void Hide_Loading(){
		if (is_test == false)jo.Call("hide_loading");
	}

	public void OnExit()
	{
		if (is_test == false)jo.Call("OnExit");
	}

    public void DoFacebook(string path)
    {
		if (is_test == false)jo.Call("DoFacebook",path);
    }

	public void getGlobalVal()
	{
		if (is_test == false)
		{
			try {
			}catch{
			}
		}
	}

	public bool getInit()
	{
		// Starts true so test mode and the Editor report initialised; only a device build asks
		// check_init.
		bool bRet = true;

		if (is_test == false){
            if(Application.isEditor == true)
            {
                bRet = true;
            }
            else
            {
			    bRet = jo.Call<bool>("check_init");
            }
		}
        
        return bRet;
	}

	public bool UnZip(string[] path)
	{
		bool bRet = true;
        // Both paths travel to MyUnZip as one string joined by a separator character. path needs
        // at least two elements or indexing throws. This method calls Java whatever is_test is.
        string data = path[0] + "■" + path[1];
        Debug.Log("path :::: "+ path[0] + "++" + path[1]);
		  bRet = jo.Call<bool>("MyUnZip",data);
        Debug.Log("path :::: " + bRet);
		return bRet;
	}

	public void OnEditor(string face_no){
		if (is_test == false){
            // The Editor has no activity to call, so these methods skip the call there.
            if (!Application.isEditor)
            {
		        jo.Call("OnEditor",face_no);
            }
		}
	}

	public void RemoveObjForPhoto(string face_no){
		if (is_test == false){
            if (!Application.isEditor)
            {
		        jo.Call("RemoveObjForPhoto",face_no);
            }
		}
	}

	public void OnKakao(string path)
	{
		if (is_test == false){
            if (!Application.isEditor)
            {
		        jo.Call("OnKakao",path);
            }
		}
	}
	public void OnLine(string path)
	{
		if (is_test == false){
            if (!Application.isEditor)
            {
		        jo.Call("OnLine",path);
            }
		}
	}

	public void DoUpdate(string url)
	{
		if (is_test == false){
            if (!Application.isEditor)
            {
		        jo.Call("doUpdate",url);
            }
		}
	}
	public void GoMarket(string url)
	{
		if (is_test == false){
            if (!Application.isEditor)
            {
		        jo.Call("go_market",url);
            }
		}
	}

	public bool IsInstallKaKao()
	{
		bool bRet = true;
		if(is_test == false) bRet = jo.Call<bool>("IsInstallKakao");
		return bRet;
	}
	public void OnKakaoLink(){
		if (is_test == false){
            if (!Application.isEditor)
            {
		        jo.Call("OnKakaoLink");
            }
		}
	}

	public void Payment(string pay)
	{
		if (is_test == false){
            if (!Application.isEditor)
            {
		        jo.Call("Payment",pay);
            }
		}
	}
}
