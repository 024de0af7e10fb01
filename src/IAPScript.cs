/*
 * Forwards purchase, restore, redemption-code, clipboard and switch requests to
 * IapAdapter.getInstance(), guarding each call with the same platform test used for ads. Only
 * Android and iOS reach the adapter. In the macOS editor and elsewhere the methods do nothing and
 * the bool queries return false. CheckIAP, query and both restore methods call the adapter with no
 * arguments.
 */
using UnityEngine;

public class IAPScript {

	public void SetGameObjectNameForIAP(string gameObjectName)
	{
		if (Application.platform == RuntimePlatform.OSXEditor) {}
		else if(Application.platform==RuntimePlatform.Android||Application.platform==RuntimePlatform.IPhonePlayer)
		{
			IapAdapter.getInstance ().setGameObjectName (gameObjectName);
		}
	}

	public void GetIAPInfoById(string productId)
	{
		if (Application.platform == RuntimePlatform.OSXEditor) {
		} else if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
		}
	}

	public void CheckIAP()
	{
		if (Application.platform == RuntimePlatform.OSXEditor) {
		} else if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
			IapAdapter.getInstance().checkIAP();
		}
	}


	/* 兑换码查询接口*/
	public void UseRedemptionCode(string code)
	{
		if (Application.platform == RuntimePlatform.OSXEditor) {} 
		else if(Application.platform==RuntimePlatform.Android||Application.platform==RuntimePlatform.IPhonePlayer)
		{
			/* 兑换码查询 */
			IapAdapter.getInstance ().UseRedemptionCode (code);		
		}
	}

	/* 复制 */
	public void CopyToClip(string msg)
	{
		if (Application.platform == RuntimePlatform.OSXEditor) {} 
		else if(Application.platform==RuntimePlatform.Android||Application.platform==RuntimePlatform.IPhonePlayer)
		{
			IapAdapter.getInstance ().CopyToClip (msg);		
		}
	}

	/* 开关 */
	public bool SwitchState(string switchName)
	{
		if (Application.platform == RuntimePlatform.OSXEditor) {}
		else if(Application.platform==RuntimePlatform.Android||Application.platform==RuntimePlatform.IPhonePlayer)
		{
			/* 开关读取操作 */
			return IapAdapter.getInstance ().SwitchState (switchName);
		}
		// Reached on every platform other than Android and iOS, so every switch reads as off
		// there.
		return false;

	}


	public bool GoWechat()
	{
		if (Application.platform == RuntimePlatform.OSXEditor) {}
		else if(Application.platform==RuntimePlatform.Android||Application.platform==RuntimePlatform.IPhonePlayer)
		{
			return IapAdapter.getInstance ().GoWechat ();
		}
		return false;
		
	}



	public void PurchaseById(string productId, SkuType skuType, int price=1, string productName = "", string productDesc = "")
	{
		if (Application.platform == RuntimePlatform.OSXEditor) {} 
		else if(Application.platform==RuntimePlatform.Android||Application.platform==RuntimePlatform.IPhonePlayer)
		{
			// Only SkuType.Managed maps to "Managed", and any other value is sent as "Unmanaged".
			// Price defaults to 1, and name and description default to empty strings.
			string strSkuType = (skuType==SkuType.Managed) ? "Managed" : "Unmanaged";
			IapAdapter.getInstance().purchase (productId, strSkuType, price, productName, productDesc);
		}
	}

	public void RestorePurchaseById(string productId)
	{
		if (Application.platform == RuntimePlatform.OSXEditor) {} 
		else if(Application.platform==RuntimePlatform.Android||Application.platform==RuntimePlatform.IPhonePlayer)
		{
			// The adapter's restore takes no product id, so this makes the same call as
			// RestoreAllPurchases.
			IapAdapter.getInstance().restore();
		}
	}
	
	public void RestoreAllPurchases()
	{
		if (Application.platform == RuntimePlatform.OSXEditor) {} 
		else if(Application.platform==RuntimePlatform.Android||Application.platform==RuntimePlatform.IPhonePlayer)
		{
			IapAdapter.getInstance().restore();
		}
	}

	public void query ()
	{
		if (Application.platform == RuntimePlatform.OSXEditor) {} 
		else if(Application.platform==RuntimePlatform.Android||Application.platform==RuntimePlatform.IPhonePlayer)
		{
			IapAdapter.getInstance ().query ();
		}
	}

}
