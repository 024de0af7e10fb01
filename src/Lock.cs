/*
 * Handles the lock overlay on a paid level. Its button opens a shop variant chosen by two
 * switches, RefreshLock hides the overlay once the level is owned, and the quit button loads the
 * choosenumber scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
public class Lock : MonoBehaviour {

    public static Lock instance;
    void Awake()
    {
        instance = this;
    }

    void Start () {
	}
    public void LockBtnClick(Button button)
    {
        {
            AudioPlayer.Instance.PlayUIButtonSound();
            bool estimateOn = IapManager.instance.SwitchState("pay_estimate");
            bool incentiveAdOn = IapManager.instance.SwitchState("incentive_ad_2");
            // The two switches give four cases. Both on opens shop 1, only incentive_ad_2 opens
            // shop 2, only pay_estimate opens shop 3, and neither shows a text hint instead of a
            // shop.
            if (estimateOn && incentiveAdOn)
            {
                UIManager.instance.ShowShop1(GameObject.Find("Canvas").transform);
            }
            else if(!estimateOn && incentiveAdOn)
            {
                UIManager.instance.ShowShop2(GameObject.Find("Canvas").transform);
            }
            else if (estimateOn && !incentiveAdOn)
            {
                UIManager.instance.ShowShop3(GameObject.Find("Canvas").transform);
            }
            else if(!estimateOn && !incentiveAdOn)
            {
                PluginManager.Instance.ShowHint("即将开放，敬请期待");
            }
        }
    }
    public void RefreshLock()
    {
        // The overlay is hidden by any one of these: the full version, the current IAP item, or a
        // PlayerPrefs value of 1 stored under the level's name.
        if (IapManager.instance.isBuyFullversion() || IapManager.instance.isBuyItem(GameData.instance.currentIapType.ToString()) || PlayerPrefs.GetInt(GameData.instance.currentLevel) == 1)
        {
            gameObject.SetActive(false);
        }

    }
    public void QuitBtnClick(Button button)
    {

        AudioPlayer.Instance.PlayUIButtonSound();

        SceneManager.LoadScene("choosenumber");



    }
}
