// Stand-in for the platform SDK's in-app billing module (the component the game adds) and its callback types.
// There is no store: a purchase answers unpaid (BUY_FAILED) on the next frame. Only a test may set
// TestAnswerPaid to have the purchase answer paid. No licence is granted; no key or signature is made.
using System;
using System.Text.Json;
using UnityEngine;

public interface IInAppCallback
{
	void GET_ITEM_LIST(string pid, int quantity, string hubuid, string orderKey, object stateValue);
	void BUY_SUCCESS(string pid, int quantity, string hubuid, string orderKey, object stateValue);
	void BUY_FAILED(string pid, int quantity, string hubuid, string orderKey, object stateValue);
	void BUY_CANCELED(string pid, int quantity, string hubuid, string orderKey, object stateValue);
	void RESTORE_SUCCESS(string pid, int quantity, string hubuid, string orderKey, object stateValue);
}

public interface ILicenseCallback
{
	void AUTHORIZE_LICENSE_SUCCESS(object stateValue);
	void AUTHORIZE_LICENSE_FAILED(object stateValue);
}

public interface ISelectTargetCallback
{
	void TARGETING_SUCCESS(int target);
	void TARGETING_FAILED(int error);
}

public class ItemList
{
	public string productID, formattedString, localizedTitle, localizedDescription;
}

public class ErrorStateValue
{
	public int errorCode;
	public string errorValue, errorMsg;
}

// iapInitialize's market argument: 1 Google, 2 T store.
public enum MarketType { GOOGLEINAPP = 1, TSTORE, OLLEHMARKET, OZSTORE, THIRDPARTY, QIIP, HAMI, LEBI, PLASMA, AMAZON, KDDI, MM }

public enum ERROR_CODE { TARGETING_FOR_GLOBAL, TARGETING_FOR_AMAZON, TARGETING_FOR_QIIP }

public class DRATADEXInAppPlugin : MonoBehaviour
{
	// Set by a test only: the next purchases answer paid.
	public static bool TestAnswerPaid;

	IInAppCallback callback;
	int market;
	Action answer;

	public void createPlugin() { Debug.Log("DRATADEXInAppPlugin: no store on this device"); }
	public void setCallback(IInAppCallback inAppCallback) { callback = inAppCallback; }
	public void setLogged(bool logged) { }
	public int getVersion() { return 1; }
	public void iapUseTestServer() { Debug.Log("DRATADEXInAppPlugin: test server"); }

	public int iapInitialize(int marketType, string[] consumablePids, string appId, bool isLog)
	{
		market = marketType;
		return 0;
	}

	public void iapStoreStart() { }
	public void iapStoreEnd() { }
	public void iapBuyFinish() { }
	public void onActivityPaused() { }
	public void onActivityResumed() { }

	public void iapBuyItem(string pid, int quantity, string hubuid, string orderKey)
	{
		if (!TestAnswerPaid)
		{
			ErrorStateValue error = new ErrorStateValue { errorCode = 1, errorValue = pid, errorMsg = "no store: the item is not paid" };
			answer = () => callback.BUY_FAILED(pid, quantity, hubuid, orderKey, error);
			return;
		}
		// Google: [2] purchase data, [3] signature (none); T store: [4] transaction id, [5] local date.
		string order = "order-" + Guid.NewGuid().ToString("N");
		string[] state = new string[29];
		state[0] = market.ToString();
		state[1] = ((MarketType)market).ToString();
		state[2] = JsonSerializer.Serialize(new { packageName = SConfig.PACKAGE, productId = pid, orderId = order, purchaseState = 0 });
		state[3] = "";
		state[4] = order;
		state[5] = DateTime.Now.ToString("yyyyMMddHHmmss");
		answer = () => callback.BUY_SUCCESS(pid, quantity, hubuid, orderKey, state);
	}

	void Update()
	{
		if (answer == null) return;
		Action a = answer;
		answer = null;
		a();
	}
}
