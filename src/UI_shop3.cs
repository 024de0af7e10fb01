/*
 * Shop panel offering the full version or the current level's item. Either buy button first checks
 * the pay switch, opens a parental gate and records in btnType which purchase was chosen. The
 * gate's agree callback starts that purchase, and both callbacks unhook and destroy the gate. A
 * purchase success reports analytics, refreshes the locks for the current scene and destroys the
 * panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_shop3 : MonoBehaviour {
	ParentalGate parentalGate;
	int btnType;//1->fullVersion   2->item 

    void Start () {
		// The image is loaded by the current level name from Resources/Image/shop/shop1.
		transform.Find("single").GetComponent<Image>().sprite = Resources.Load<Sprite>("Image/shop/shop1/"+GameData.instance.currentLevel);

		transform.Find("main/txt_info").GetComponent<Text>().text = "付费"+ADManager.instance.GetNoAdAmount()+"元移除强制广告";

		if (IapManager.instance.isBuyFullversion ()) {
			transform.Find ("buyImg").gameObject.SetActive (true);
		}
		PluginManager.Instance.OnPurchaseSuccessEvent += OnPurchaseSucceed;
		// The no-ads tip shows only when AdRemoved and ShowAdTip both return true.
		if(ADManager.instance.AdRemoved())
		{
			if (ADManager.instance.ShowAdTip())
			{
				transform.Find("main/txt_info").gameObject.SetActive(true);
			}
			else
			{
				transform.Find("main/txt_info").gameObject.SetActive(false);
			}
		}
		else
		{
			transform.Find("main/txt_info").gameObject.SetActive(false);
		}
	}

	public void BuyAllBtnClick(Button button)
	{
		btnType = 1;
		AudioPlayer.Instance.PlayUIButtonSound();
		if (IapManager.instance.SwitchState ("pay_estimate")) {
			parentalGate = UIManager.instance.ShowParentalGate (UnityEngine.GameObject.Find ("Canvas").transform);
			parentalGate.onParentAgree += OnParentAgree;
			parentalGate.onParentNotAgree += OnParentNotAgree;
		} else {
			PluginManager.Instance.ShowHint("该计费暂不可用");
		}
	}

	public void QuitBtnClick(Button button)
	{
		AudioPlayer.Instance.PlayUIButtonSound();
		Destroy (this.gameObject);
	}

	void OnParentAgree()
	{
		if (btnType == 1) {
			IapManager.instance.BuyFullVersion ();
		} else {
			IapManager.instance.BuyItem (GameData.instance.currentIapType.ToString());
		}
		parentalGate.onParentAgree -= OnParentAgree;
		parentalGate.onParentNotAgree -= OnParentNotAgree;
		Destroy (parentalGate.gameObject);
	}

	void OnParentNotAgree()
	{
		parentalGate.onParentAgree -= OnParentAgree;
		parentalGate.onParentNotAgree -= OnParentNotAgree;
		Destroy (parentalGate.gameObject);
	}

	void OnPurchaseSucceed(string iapid)
	{
		// An id of "1" is reported with amount 12.0, and any other id with 3.0.
		if(iapid == "1"){
			AnalyAdapter.getInstance().payProp(12.0,iapid,1,12.0);
		}
		else{
			AnalyAdapter.getInstance().payProp(3.0,iapid,1,3.0);
		}
		gameObject.SetActive (false);
		// On choosegame the lock group in AllLockCon is refreshed; other scenes use Lock.instance.
		if(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "choosegame")
		{
			AllLockCon.instance.ReFreshLock();
		}
		else{
			Lock.instance.RefreshLock ();
		}
		Destroy (this.gameObject);
	}

	void OnDestroy()
	{
		// Unhooking here covers closing through the quit button as well as a successful purchase.
		PluginManager.Instance.OnPurchaseSuccessEvent -= OnPurchaseSucceed;
	}

	public void BuySingleBtnClick(Button button)
	{
		btnType = 2;
		AudioPlayer.Instance.PlayUIButtonSound();
		if (IapManager.instance.SwitchState ("pay_estimate")) {
			parentalGate = UIManager.instance.ShowParentalGate (UnityEngine.GameObject.Find ("Canvas").transform);
			parentalGate.onParentAgree += OnParentAgree;
			parentalGate.onParentNotAgree += OnParentNotAgree;
		} else {
			PluginManager.Instance.ShowHint("该计费暂不可用");
			
		}

	}
}
