/*
 * A lock overlay for one level button that hides itself once the full version or its own iapType
 * item is bought. Clicking it records the chosen type and level, stores a start number and scene
 * for five known level names, and opens one of three shops depending on two remote switches.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LockCon : MonoBehaviour {
	public GameData.iapType currentType;

	void Start()
	{
		if(IapManager.instance.isBuyItem("IAPID_FULLVERSION") || IapManager.instance.isBuyItem(currentType.ToString())){
			gameObject.SetActive (false);
		}   
		// Any other object name leaves basicNum and GameScene unchanged; for example "seventy"
		// stores 61 and "learnseventy".
		GetComponent<Button> ().onClick.AddListener (() => {
			bool pay = IapManager.instance.SwitchState("pay_estimate");
			bool ad = IapManager.instance.SwitchState("incentive_ad_2");
			GameData.instance.currentIapType = currentType;
			GameData.instance.currentLevel = transform.name;
			switch(transform.name)
			{
				case "sixty":
				PlayerPrefs.SetInt("basicNum",51);
				PlayerPrefs.SetString("GameScene","learnsixty");
				break;
				case "seventy":
				PlayerPrefs.SetInt("basicNum",61);
				PlayerPrefs.SetString("GameScene","learnseventy");
				break;
				case "eighty":
				PlayerPrefs.SetInt("basicNum",71);
				PlayerPrefs.SetString("GameScene","learneighty");
				break;
				case "ninety":
				PlayerPrefs.SetInt("basicNum",81);
				PlayerPrefs.SetString("GameScene","learnninety");
				break;
				case "hundred":
				PlayerPrefs.SetInt("basicNum",91);
				PlayerPrefs.SetString("GameScene","learnhundred");
				break;
			}
			// Both switches on opens shop 1, only the ad switch opens shop 2, only the pay switch
			// opens shop 3, and neither shows a fixed hint.
			if( pay && ad)
			{
				UIManager.instance.ShowShop1(UnityEngine.GameObject.Find("Canvas").transform);
			}
			else if(!pay && ad)
			{
				UIManager.instance.ShowShop2(UnityEngine.GameObject.Find("Canvas").transform);
			}
			else if(pay && !ad)
			{
				UIManager.instance.ShowShop3(UnityEngine.GameObject.Find("Canvas").transform);
			}
			else if(!pay && !ad)
			{
				PluginManager.Instance.ShowHint ("即将开放，敬请期待");
			}
					
		});
	}

	/// <summary>
	/// Called by AllLockCon.ReFreshLock when the locks must be re-checked.
	/// </summary>
	public void RefreshLock()
	{
		if (IapManager.instance.isBuyFullversion () || IapManager.instance.isBuyItem (currentType.ToString ())) {
			gameObject.SetActive (false);
		}
	}
}
