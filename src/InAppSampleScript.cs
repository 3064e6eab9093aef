/*
 * Wraps a native in-app purchase plugin for a Unity scene: Start adds and configures the plugin
 * component, then initializes purchasing for the market chosen by AppGlobals.MARKET. Callers open
 * the store with FH_InAppStoreStart, buy with FH_InAppBuyItem and close with FH_InAppStoreEnd. The
 * store must be started with a target object for purchase results to reach anything. The plugin
 * reports back through the nested InAppCB, which logs each result and forwards success, failure
 * and cancellation to that target with SendMessage.
 */
using UnityEngine;

public class InAppSampleScript : MonoBehaviour {
	const int btnNum = 6;
	bool isInAppTestServer = false;
	
	/// <summary>
	/// Static so that InAppCB, which holds no reference to this component, can call iapBuyFinish
	/// after a successful purchase; a second instance's Start would replace it.
	/// </summary>
	static DRATADEXInAppPlugin inAppPlugin;
	
	static int screenW;
	static int screenH;
	static int btnWidth = 150;
	static int btnHeight = 50;

	int btnX;
	int btnY;
	
	/// <summary>
	/// Shared between the plugin and the store methods: FH_InAppStoreStart and FH_InAppStoreEnd set
	/// its targetObject, which the callbacks read before sending messages.
	/// </summary>
	InAppCB inappcb;

	// Initialize
	void Start()
	{
		inappcb = new InAppCB();
		
		//create Plugin
		inAppPlugin = gameObject.AddComponent<DRATADEXInAppPlugin>();
		// Order kept in Start: create the plugin, register the callback, turn logging off, then
		// initialize purchasing last.
		inAppPlugin.createPlugin();
		//Callback Setting
		inAppPlugin.setCallback(inappcb);
		//HUBManager Module Setting
		inAppPlugin.setLogged(false);
		
		Debug.Log("inAppPlugin.getVersion() : "+ inAppPlugin.getVersion());

		//Log output and In-App Puchase Initialize
		int result = FH_InAppInitialize();
	}

	void Awake()
	{
		// Both fields take the larger screen dimension. For 1280x720, screenW and screenH are both
		// 1280, so btnX = 640 - 75 = 565 and btnY = 1280 / 6 - 50 = 213 - 50 = 163 with integer
		// division.
		screenW = Screen.width > Screen.height ? Screen.width : Screen.height;
		screenH = Screen.height > Screen.width ? Screen.height : Screen.width;
		btnX = screenW / 2 - btnWidth / 2;
		btnY = screenH / 6 - btnHeight;
	}

	// Update
	void Update()
	{
	}

	void OnApplicationPause( bool isPause )
	{
		// Forwards Unity's pause state to the plugin as a paused or resumed call.
		if( isPause )			
		{
			inAppPlugin.onActivityPaused();
		}
		else					
		{
			inAppPlugin.onActivityResumed();
		}
	}

	int computePosY(int i)
	{
		// Y of the i-th button stacked below btnY; with btnY 163 and a height of 50, i = 2 gives
		// 263.
		return btnY + btnHeight * i;
	}

    //In-App Purchase Module Initializing
	public int FH_InAppInitialize()
	{
		// The first iapInitialize argument selects the market: 2 when AppGlobals.MARKET is "TS",
		// otherwise 1. Test-server mode calls iapUseTestServer first, and only its "TS" branch
		// passes a consumable product ID list; every other branch passes null. The plugin's return
		// code is handed back to the caller.
		if(isInAppTestServer)
		{
			//In-App Purchase Setting(Internal Server Test Mode)
			inAppPlugin.iapUseTestServer();
			
			if(AppGlobals.MARKET == "TS")
			{
				string [] consumablePids = { "a", "b", "c" };

				return inAppPlugin.iapInitialize(2, consumablePids, "YOUR_TSTORE_APP_ID", true);//Tstore(2) – Tstore PID
			}
			else
			{
				return inAppPlugin.iapInitialize(1, null, "YOUR_GOOGLE_APP_ID", true);//Google(1)
			}
		}
		else
		{
			if(AppGlobals.MARKET == "TS")
			{
				return inAppPlugin.iapInitialize(2, null, "YOUR_TSTORE_APP_ID", true);//Tstore(2)
			}
			else
			{
				return inAppPlugin.iapInitialize(1, null, "YOUR_GOOGLE_APP_ID", true);//Google(1)
			}
		} 
	}

	public void FH_InAppStoreStart( GameObject targetObj )
	{
		// The target is set before the store starts so purchase callbacks have an object to
		// message.
		inappcb.targetObject = targetObj;

		inAppPlugin.iapStoreStart();
	}

    public void FH_InAppBuyItem( string pid )
    {
    	// The order key is the device ID, the current time as a long time string and the product
    	// ID joined together; quantity is fixed at 1 and the hub user ID is passed along with it.
    	string orderKey = AppGlobals.DID + System.DateTime.Now.ToLongTimeString() + pid;
        inAppPlugin.iapBuyItem( pid , 1, AppGlobals.HUB_USER_ID, orderKey );
    }

    public void FH_InAppStoreEnd()
    {
        // Clearing the target before ending the store means any callback arriving afterwards still
        // logs but sends no message.
        inappcb.targetObject = null;
        
        inAppPlugin.iapStoreEnd();
    }

	/// <summary>
	/// Receives every plugin result. Only BUY_SUCCESS (for two market types), BUY_FAILED and
	/// BUY_CANCELED reach targetObject; the other callbacks only log.
	/// </summary>
	class InAppCB : IInAppCallback, ILicenseCallback, ISelectTargetCallback
	{
		public GameObject targetObject = null;
		
		public void GET_ITEM_LIST(string pid, int quantity, string hubuid, string orderKey, object stateValue){
			
			Debug.Log("GET_ITEM_LIST" );
			// Here stateValue arrives as an ItemList array; each entry's product ID, formatted
			// price, title and description are logged.
			ItemList[] itemList = (ItemList[]) stateValue;
			for(int i=0; i<itemList.Length; i++)
			{
				Debug.Log("==========itemList["+i+"]==========");
				Debug.Log("pid      : " + itemList[i].productID);
				Debug.Log("price    : " + itemList[i].formattedString);
				Debug.Log("itemname : " + itemList[i].localizedTitle);
                Debug.Log("itemdiv  : " + itemList[i].localizedDescription);
			}
		}

        //In-App 구매 성공의 경우 비동기로 결제가 완료되기 때문에 성공에 대한 데이터 처리는 항상 Success 에서 하도록 해야 한다.
        //Async IAP Buy function is not finished, so success data would be handled by this function.
		public void BUY_SUCCESS(string pid, int quantity, string hubuid, string orderKey, object stateValue){

			Debug.Log("BUY_SUCCESS" );
			Debug.Log("PID : " + pid );
			Debug.Log("quantity : " + quantity );
			Debug.Log("hubuid : " + hubuid );
			Debug.Log("orderKey : " + orderKey );
			
			// stateValue is a string array with a fixed layout: element 0 is the market type as an
			// integer, element 1 the market name, and each market's own fields sit at fixed later
			// indices, for example 4 and 5 for TSTORE or 27 and 28 for MM.
			string [] arrayStateValue = (string[])stateValue;
			Debug.Log("stateValue MARKET_NAME : "+	arrayStateValue[1] );

			// int.Parse throws if element 0 is not integer text, which happens before any
			// per-market handling and before the iapBuyFinish call.
			switch(int.Parse(arrayStateValue[0]))
			{
				case (int)MarketType.GOOGLEINAPP	:	Debug.Log("stateValue GOOGLEINAPP_RECEIPT : "+	arrayStateValue[2] );
			                                            Debug.Log("stateValue GOOGLEINAPP_SIGNATURE : "+arrayStateValue[3] );

			                                            string tStr = arrayStateValue[2];
			                                            // Pulls a value out of element 2 by splitting on
			                                            // commas, taking the third field, splitting that on
			                                            // colons and dropping the first and last characters
			                                            // of its second part. For
			                                            // {"k1":"a","k2":"b","k3":"abc","k4":"d"} the third
			                                            // field is "k3":"abc", its second part is "abc", and
			                                            // the receipt becomes abc.
			                                            string[] tmpArr0 = tStr.Split(',');
			                                            string[] tmpArr1 = tmpArr0[2].ToString().Split(':');
			                                            string receipt = tmpArr1[1].ToString().Substring(1, tmpArr1[1].ToString().Length - 2);
			                                            if(targetObject != null)
                                                        {
			                                               targetObject.SendMessage("InAppBuySuccessed", receipt);
                                                        }
			                                            break;
				case (int)MarketType.TSTORE			:	Debug.Log("stateValue TSTORE_TID : "+			        arrayStateValue[4] );
			                                            Debug.Log("stateValue TSTORE_DATELOCAL : "+		        arrayStateValue[5] );
                                                        // The TSTORE receipt is element 4 and element 5
                                                        // joined with a colon.
                                                        string receiptT = arrayStateValue[4] +":"+ arrayStateValue[5];
			                                            if(targetObject !=null)
														{
			                                                   targetObject.SendMessage("InAppBuySuccessed", receiptT);
														}
			                                            break;
				case (int)MarketType.OLLEHMARKET	: 	Debug.Log("stateValue OLLEHMARKET_TRANSACTIONID : "+	arrayStateValue[6] ); 
				                                        Debug.Log("stateValue OLLEHMARKET_DATELOCAL : "+		arrayStateValue[7] );
														break;
				case (int)MarketType.OZSTORE		:   Debug.Log("stateValue OZSTORE_DATELOCAL : "+		    arrayStateValue[8] );
				                                        break;
				case (int)MarketType.THIRDPARTY		:	Debug.Log("stateValue THIRDPARTY_ORDERKEY : "+		    arrayStateValue[9] );
				                                        break;
				case (int)MarketType.QIIP			:	Debug.Log("stateValue QIIP_DATELOCAL : "+			    arrayStateValue[10] );
				                                        break;
				case (int)MarketType.HAMI			:	Debug.Log("stateValue HAMI_DATELOCAL : "+			    arrayStateValue[11] );
				                                        break;
				case (int)MarketType.LEBI			:	Debug.Log("stateValue LEBI_BILLINGNUM : "+			    arrayStateValue[12] );
				                                        break;
				case (int)MarketType.PLASMA			:	Debug.Log("stateValue PLASMA_PAYMENTID : "+			    arrayStateValue[13] );
				                                        Debug.Log("stateValue PLASMA_PURCHASEID : "+			arrayStateValue[14] );
				                                        Debug.Log("stateValue PLASMA_ITEMID : "+				    arrayStateValue[15] );
				                                        Debug.Log("stateValue PLASMA_VERIFYURL : "+			    arrayStateValue[16] );
				                                        Debug.Log("stateValue PLASMA_PARAM1 : "+				arrayStateValue[17] );
				                                        Debug.Log("stateValue PLASMA_PARAM2 : "+				arrayStateValue[18] );
				                                        Debug.Log("stateValue PLASMA_PARAM3 : "+				arrayStateValue[19] );
                                                        break;
				case (int)MarketType.AMAZON         :   Debug.Log("stateValue AMAZON_PRODUCTID : "+           arrayStateValue[21] );
				                                        Debug.Log("stateValue AMAZON_USERID : "+                arrayStateValue[22] );
				                                        Debug.Log("stateValue AMAZON_PURCHASETOKEN : "+         arrayStateValue[23] );
				                                        Debug.Log("stateValue AMAZON_REQUESTID : "+             arrayStateValue[24] );
				                                        break;
				case (int)MarketType.KDDI            :  Debug.Log("stateValue KDDI_TRANSACTION : "+             arrayStateValue[25] );
				                                        Debug.Log("stateValue KDDI_SIGNATURE : "+               arrayStateValue[26] );
				                                        break;
				case (int)MarketType.MM              :  Debug.Log("stateValue MM_ORDERID : "+                   arrayStateValue[27] );
				                                        Debug.Log("stateValue MM_PURCHASEDATE : "+              arrayStateValue[28] );
				                                        break;
				// Unknown market types land here; the iapBuyFinish call after the switch runs for
				// every market type.
				default										:		break;
			}
			//초기화 해줘도됨. 안해줘도 되지만 인터페이스라 호출해줌.
			inAppPlugin.iapBuyFinish();
		}
		
		public void BUY_FAILED(string pid, int quantity, string hubuid, string orderKey, object stateValue){
			
			// Failure data arrives as an ErrorStateValue; its code, value and message are logged,
			// then the target gets InAppBuyFailed with no argument.
			Debug.Log("BUY_FAILED" );
			Debug.Log("PID : " + pid );
			Debug.Log("quantity : " + quantity );
			Debug.Log("hubuid : " + hubuid );
			Debug.Log("orderKey : " + orderKey );
			
			ErrorStateValue currentErrorSV = (ErrorStateValue)stateValue;
			Debug.Log("stateValue errorCode : "+	currentErrorSV.errorCode );
			Debug.Log("stateValue errorValue : "+   currentErrorSV.errorValue );
			Debug.Log("stateValue errorMsg : "+     currentErrorSV.errorMsg );
			if(targetObject !=null)
			{
				targetObject.SendMessage("InAppBuyFailed");
			}
		}
		
		public void BUY_CANCELED(string pid, int quantity, string hubuid, string orderKey, object stateValue){
			
			Debug.Log("BUY_CANCELED" );
			Debug.Log("PID : " + pid );
			Debug.Log("quantity : " + quantity );
			Debug.Log("hubuid : " + hubuid );
			Debug.Log("orderKey : " + orderKey );
			// For a cancellation, stateValue is logged as it is, without a cast.
			Debug.Log("stateValue : " + stateValue);
			if(targetObject !=null)
			{
				targetObject.SendMessage("InAppBuyCanceled");
			}
        }
    
		public void RESTORE_SUCCESS(string pid, int quantity, string hubuid, string orderKey, object stateValue){
			
			Debug.Log("RESTORE_SUCCESS" );
			Debug.Log("PID : " + pid );
			Debug.Log("quantity : " + quantity );
			Debug.Log("hubuid : " + hubuid );
			Debug.Log("orderKey : " + orderKey );
			
			// Same stateValue layout as BUY_SUCCESS, but a restore only logs the market fields: it
			// sends nothing to targetObject and does not call iapBuyFinish.
			string [] arrayStateValue = (string[])stateValue;
			Debug.Log("stateValue MARKET_NAME : "+	arrayStateValue[1] );

			switch(int.Parse(arrayStateValue[0]))
			{
				case (int)MarketType.GOOGLEINAPP	:	Debug.Log("stateValue GOOGLEINAPP_RECEIPT : "+	arrayStateValue[2] );
			                                            Debug.Log("stateValue GOOGLEINAPP_SIGNATURE : "+ arrayStateValue[3] );
			                                            break;
				case (int)MarketType.TSTORE			:	Debug.Log("stateValue TSTORE_TID : "+			arrayStateValue[4] );
			                                            Debug.Log("stateValue TSTORE_DATELOCAL : "+		arrayStateValue[5] );
			                                            break;
				case (int)MarketType.OLLEHMARKET	: 	Debug.Log("stateValue OLLEHMARKET_TRANSACTIONID : "+ 	arrayStateValue[6] ); 
				                                        Debug.Log("stateValue OLLEHMARKET_DATELOCAL : "+		arrayStateValue[7] );
														break;
				case (int)MarketType.OZSTORE		:	Debug.Log("stateValue OZSTORE_DATELOCAL : "+		arrayStateValue[8] );
				                                        break;
				case (int)MarketType.THIRDPARTY		:	Debug.Log("stateValue THIRDPARTY_ORDERKEY : "+		arrayStateValue[9] );
				                                        break;
				case (int)MarketType.QIIP			:	Debug.Log("stateValue QIIP_DATELOCAL : "+			arrayStateValue[10] );
				                                        break;
				case (int)MarketType.HAMI			:	Debug.Log("stateValue HAMI_DATELOCAL : "+			arrayStateValue[11] );
				                                        break;
				case (int)MarketType.LEBI			:	Debug.Log("stateValue LEBI_BILLINGNUM : "+			arrayStateValue[12] );
				                                        break;
				case (int)MarketType.PLASMA			:	Debug.Log("stateValue PLASMA_PAYMENTID : "+			arrayStateValue[13] );
				                                        Debug.Log("stateValue PLASMA_PURCHASEID : "+			arrayStateValue[14] );
				                                        Debug.Log("stateValue PLASMA_ITEMID : "+				arrayStateValue[15] );
				                                        Debug.Log("stateValue PLASMA_VERIFYURL : "+			arrayStateValue[16] );
				                                        Debug.Log("stateValue PLASMA_PARAM1 : "+				arrayStateValue[17] );
				                                        Debug.Log("stateValue PLASMA_PARAM2 : "+				arrayStateValue[18] );
				                                        Debug.Log("stateValue PLASMA_PARAM3 : "+				arrayStateValue[19] );
				                                        break;
				case (int)MarketType.AMAZON         :   Debug.Log("stateValue AMAZON_PRODUCTID : "+           arrayStateValue[21] );
				                                        Debug.Log("stateValue AMAZON_USERID : "+                arrayStateValue[22] );
				                                        Debug.Log("stateValue AMAZON_PURCHASETOKEN : "+         arrayStateValue[23] );
				                                        Debug.Log("stateValue AMAZON_REQUESTID : "+             arrayStateValue[24] );
				                                        break;
				case (int)MarketType.KDDI            :  Debug.Log("stateValue KDDI_TRANSACTION : "+             arrayStateValue[25] );
				                                        Debug.Log("stateValue KDDI_SIGNATURE : "+               arrayStateValue[26] );
				                                        break;
				case (int)MarketType.MM              :  Debug.Log("stateValue MM_ORDERID : "+                   arrayStateValue[27] );
				                                        Debug.Log("stateValue MM_PURCHASEDATE : "+              arrayStateValue[28] );
				                                        break;
				default										:		break;
			}
		}
		
		/// <summary>
		/// License results are only logged, with stateValue printed as given.
		/// </summary>
		public void AUTHORIZE_LICENSE_SUCCESS(object stateValue) {
			Debug.Log("AUTHORIZE_LICENSE_SUCCESS " + stateValue);
		}
		
		public void AUTHORIZE_LICENSE_FAILED(object stateValue) {
			Debug.Log("AUTHORIZE_LICENSE_FAILED " + stateValue);
		}
		
		// 스토어 타겟팅 성공
		public void TARGETING_SUCCESS(int target)
		{
			Debug.Log("TARGETING_SUCCESS " + target);

			// Every branch only breaks, so the log line is the only effect of a targeting result.
			switch (target)
			{
				case (int)ERROR_CODE.TARGETING_FOR_GLOBAL: 
					break;
				case (int)ERROR_CODE.TARGETING_FOR_AMAZON: //Amazon Landing Page
					break;
				case (int)ERROR_CODE.TARGETING_FOR_QIIP: //QIIP Service
					break;
				default:
					break;
			}
		}
		// 스토어 타겟팅 실패
		public void TARGETING_FAILED(int error) {
			Debug.Log("TARGETING_FAILED " + error);
		}
	}
}
