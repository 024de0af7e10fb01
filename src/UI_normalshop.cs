/*
 * Shop popup for removing ads or unlocking the current level. Start subscribes to the ad-reward
 * and purchase events and fills in the price text. Buying requires the "pay_estimate" switch and a
 * passed parental gate, after which IapManager buys the full version. A purchase-success event
 * then refreshes the level locks and destroys the popup. A rewarded ad marks the level named in
 * GameData.currentLevel as unlocked.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UI_normalshop : MonoBehaviour 
{
	
	private ParentalGate parentalGate;
	void Start () 
    {
		PluginManagerAD.Instance.OnAdVideoRewardEvent+= new System.Action(SetUnlock);
		PluginManagerAD.Instance.OnAdIntersitialRewardEvent+= new System.Action(SetUnlock);
		this.transform.Find ("main/txt_info").GetComponent<Text> ().text = "付费" + ADManager.instance.GetNoAdAmount ().ToString () + "元移除强制广告";
		if (IapManager.instance.isBuyFullversion ())
		{
			this.transform.Find ("buyImg").gameObject.SetActive (true);
		}
		PluginManager.Instance.OnPurchaseSuccessEvent += new System.Action<string>(OnPurchaseSucceed);
		// The price hint shows only when ads are removed and ShowAdTip is also on. In both other
		// cases it is hidden.
		if (ADManager.instance.AdRemoved ())
		{
			if (ADManager.instance.ShowAdTip ())
			{
				this.transform.Find ("main/txt_info").gameObject.SetActive (true);
			}
			else
			{
				this.transform.Find ("main/txt_info").gameObject.SetActive (false);
			}
		} 
		else {
			this.transform.Find ("main/txt_info").gameObject.SetActive (false);

		}
    }
	
	public void BuyBtnClick(UnityEngine.UI.Button button)
    {
		AudioPlayer.Instance.PlayUIButtonSound();

		if (IapManager.instance.SwitchState ("pay_estimate"))
		{
			parentalGate= UIManager.instance.ShowParentalGate(GameObject.Find("Canvas").transform);
			// The gate is kept in parentalGate so that either answer's handler can unsubscribe
			// both handlers and destroy the gate.
			parentalGate.onParentAgree += OnParentAgree;
			parentalGate.onParentNotAgree += OnParentNotAgree;
		}
		else
		{
			PluginManager.Instance.ShowHint ("该计费暂不可用");
		}
      

    }

	public void QuitBtnClick(UnityEngine.UI.Button button)
	{
		AudioPlayer.Instance.PlayUIButtonSound();
		Destroy (this.gameObject);
	}


	void OnParentAgree()
	{
		IapManager.instance.BuyFullVersion ();
		parentalGate.onParentAgree -= OnParentAgree;
		parentalGate.onParentNotAgree -= OnParentNotAgree;
		Destroy(parentalGate.gameObject);
	}
	
	void OnParentNotAgree()
	{	parentalGate.onParentAgree -= OnParentAgree;
		parentalGate.onParentNotAgree -= OnParentNotAgree;
		Destroy(parentalGate.gameObject);
	}

	void OnPurchaseSucceed(string iapid)
	{
		// The analytics call sends fixed amounts of 12.0 along with the product id.
		AnalyAdapter.getInstance().payProp(12.0, iapid, 1, 12.0);
		gameObject.SetActive(false);
		// The "choosegame" scene uses AllLockCon and every other scene uses Lock; the matching
		// singleton must exist in the active scene.
		if (SceneManager.GetActiveScene().name == "choosegame")
		{
			AllLockCon.instance.ReFreshLock();
		}
		else
		{
			Lock.instance.RefreshLock();
		}
		Destroy (this.gameObject);
	}



	void OnDestroy()
	{
		// A new delegate for the same method and instance compares equal, so these lines remove
		// the handlers added in Start.
		PluginManager.Instance.OnPurchaseSuccessEvent -= new System.Action<string>(OnPurchaseSucceed);
		PluginManagerAD.Instance.OnAdVideoRewardEvent-= new System.Action(SetUnlock);
		PluginManagerAD.Instance.OnAdIntersitialRewardEvent-= new System.Action(SetUnlock);
	}


	public void SetUnlock()
	{
		// Stores 1 under the current level's key. On the "choosegame" scene it then loads
		// "choosenumber"; on other scenes it refreshes Lock and hides the popup.
		PlayerPrefs.SetInt (GameData.instance.currentLevel, 1);
		if (SceneManager.GetActiveScene().name== "choosegame") 
		{
			SceneManager.LoadScene ("choosenumber");

		}
		else
		{
			Lock.instance.RefreshLock ();
			this.gameObject.SetActive (false);
		}
	}

	public void ADBtnClick(Button button)
	{
		AudioPlayer.Instance.PlayUIButtonSound();
		ADManager.instance.showRewardAd ("free");

	}

}
