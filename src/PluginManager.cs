using System;
using UnityEngine;

/// <summary>
/// Receives the billing and store SDK's messages (SendMessage to this object's name, which
/// iapPlugin registers) and raises them as events. Made on first use and kept across scenes.
/// </summary>
public class PluginManager : MonoBehaviour
{
	private static PluginManager _instance;
	public static PluginManager Instance
	{
		get
		{
			if (_instance == null)
			{
				GameObject go = new GameObject("PluginManager");
				DontDestroyOnLoad(go);
				_instance = go.AddComponent<PluginManager>();
				_instance.iapPlugin.SetGameObjectNameForIAP(go.name);
			}
			return _instance;
		}
	}

	public IAPScript iapPlugin = new IAPScript();

	public event Action<string, string> OnIAPInfoGetedEvent;
	public event Action<string> OnPurchaseSuccessEvent;
	public event Action<string> OnPurchaseFailedEvent;
	public event Action<string> OnRestoreFailedEvent;
	public event Action<string[]> OnRestoreQuerySuccessEvent;
	public event Action<string> OnRestoreSuccessEvent;
	public event Action<string> OnRestoreCancelledEvent;
	public event Action OnNoRestoreEvent;
	public event Action OnStartIapEvent;
	public event Action OnEndIapEvent;
	public event Action OnProductsNotReadyEvent;
	public event Action OnRateusSuccedEvent;

	// SDK messages. Each carries one string: a product id, "id|price", or ids joined by ','.
	public void OnIAPInfoGeted(string msg)
	{
		string[] parts = msg.Split('|');
		OnIAPInfoGetedEvent?.Invoke(parts[0], parts.Length > 1 ? parts[1] : string.Empty);
	}
	public void OnPurchaseSuccess(string iapId) { OnPurchaseSuccessEvent?.Invoke(iapId); }
	public void OnPurchaseFailed(string iapId) { OnPurchaseFailedEvent?.Invoke(iapId); }
	public void OnRestoreFailed(string iapId) { OnRestoreFailedEvent?.Invoke(iapId); }
	public void OnRestoreQuerySuccess(string ids)
	{
		OnRestoreQuerySuccessEvent?.Invoke(ids.Split(',', StringSplitOptions.RemoveEmptyEntries));
	}
	public void OnRestoreSuccess(string iapId) { OnRestoreSuccessEvent?.Invoke(iapId); }
	public void OnRestoreCancelled(string iapId) { OnRestoreCancelledEvent?.Invoke(iapId); }
	public void OnNoRestore(string msg) { OnNoRestoreEvent?.Invoke(); }
	public void OnStartIap(string msg) { OnStartIapEvent?.Invoke(); }
	public void OnEndIap(string msg) { OnEndIapEvent?.Invoke(); }
	public void OnProductsNotReady(string msg) { OnProductsNotReadyEvent?.Invoke(); }
	public void OnRateusSucced(string msg) { OnRateusSuccedEvent?.Invoke(); }

	/// <summary>
	/// Shows a short notice to the player; here it goes to the log.
	/// </summary>
	public void ShowHint(string message)
	{
		Debug.Log("Hint: " + message);
	}

	/// <summary>
	/// The small native icon ad in the top-left corner, 150 pixels square.
	/// </summary>
	public void ShowNativeIconAd()
	{
		ADManager.instance.ShowNativeIconAD(new Rect(0, 0, 150, 150));
	}
}
