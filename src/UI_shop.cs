/*
 * Full-version shop panel. Start localizes labels and subscribes to purchase and restore success.
 * Either event hides the panel, refreshes the level lock through Lock.instance, unsubscribes both
 * handlers and destroys the panel. The buy button only plays a click here, while restore asks
 * IapManager to restore past purchases.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_shop : MonoBehaviour {

	// Use this for initialization
	void Start () {
		RefreshText ();
		PluginManager.Instance.OnPurchaseSuccessEvent += OnPurchaseSuccess;
		PluginManager.Instance.OnRestoreQuerySuccessEvent += OnResoreSuccess;
	}

	public void QuitBtnClick(Button button)
	{
		AudioPlayer.Instance.PlayUIButtonSound();
		gameObject.SetActive (false);
		Destroy (this.gameObject);
	}

	public void BuybtnClick(Button button)
	{
		AudioPlayer.Instance.PlayUIButtonSound();
	}

	public void RestoreBtnClick(Button button)
	{
		AudioPlayer.Instance.PlayUIButtonSound();
		IapManager.instance.Restore();
	}


	void RefreshText()
	{
		transform.Find ("txt_ad").GetComponent<Text>().text = LanguageManager.instance.GetTargetStr("No Ads");
		transform.Find ("txt_ad").GetComponent<Text>().font = LanguageManager.instance.GetFont();
		transform.Find ("txt_title").GetComponent<Text>().text = LanguageManager.instance.GetTargetStr("Full version");
		transform.Find ("txt_title").GetComponent<Text>().font = LanguageManager.instance.GetFont();
		transform.Find ("btn_restore/Text").GetComponent<Text>().text = LanguageManager.instance.GetTargetStr("Restore");
		transform.Find ("btn_restore/Text").GetComponent<Text>().font = LanguageManager.instance.GetFont();
		// The price label keeps its prefab text unless a non-empty price string comes back for the
		// full version.
		if (IapManager.instance.GetIAPPrice ("IAPID_FULLVERSION") != string.Empty) {
			transform.Find ("btn_buy/txt_price").GetComponent<Text> ().text = IapManager.instance.GetIAPPrice("IAPID_FULLVERSION");
		}
	}

	void OnPurchaseSuccess(string iapid)
	{
		gameObject.SetActive (false);
		Lock.instance.RefreshLock ();

		// Both handlers are removed together because either event ends the panel.
		PluginManager.Instance.OnPurchaseSuccessEvent -= OnPurchaseSuccess;
		PluginManager.Instance.OnRestoreQuerySuccessEvent -= OnResoreSuccess;
		Destroy (this.gameObject);
	}

	/// <summary>
	/// Receives the restored ids but ignores them; any successful restore refreshes the lock the
	/// same way.
	/// </summary>
	void OnResoreSuccess(string[] iapIds)
	{
        Debug.Log("----------------------------RestoreSucceed!!");
        gameObject.SetActive (false);
		Lock.instance.RefreshLock ();
		PluginManager.Instance.OnPurchaseSuccessEvent -= OnPurchaseSuccess;
		PluginManager.Instance.OnRestoreQuerySuccessEvent -= OnResoreSuccess;
		Destroy (this.gameObject);
	}

	void OnDestroy()
	{
	}
}
