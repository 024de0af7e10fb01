/*
 * Reward-ad panel: both ad reward events unlock the level named in GameData.currentLevel by
 * setting its pref to 1.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class RewardAD : MonoBehaviour {

	// Use this for initialization
	void Start () {
		PluginManagerAD.Instance.OnAdVideoRewardEvent += SetUnlock;
		PluginManagerAD.Instance.OnAdIntersitialRewardEvent += SetUnlock;
	}

	public void QuitBtnClick(Button button)
	{
		AudioPlayer.Instance.PlayUIButtonSound();
		Destroy (this.gameObject);
	}

	public void ADBtnClick(Button button)
	{
		AudioPlayer.Instance.PlayUIButtonSound();
		//Play AD here
		ADManager.instance.showRewardAd("free");
		// Hidden, not destroyed, so SetUnlock still hears the reward when the ad ends.
		gameObject.SetActive (false);
	}

	public void SetUnlock()
	{
		PlayerPrefs.SetInt (GameData.instance.currentLevel, 1);
		// On choosegame the unlock moves to choosenumber; elsewhere Lock refreshes and the panel
		// hides.
		if(SceneManager.GetActiveScene().name  == "choosegame")
		{
			SceneManager.LoadScene("choosenumber");
		}
		else{
			Lock.instance.RefreshLock ();
			gameObject.SetActive (false);
		}
	}

	/// <summary>
	/// Unhooks both events so a destroyed panel is not called on later rewards.
	/// </summary>
	void OnDestroy()
	{
		PluginManagerAD.Instance.OnAdVideoRewardEvent -= SetUnlock;
		PluginManagerAD.Instance.OnAdIntersitialRewardEvent -= SetUnlock;
	}
}
