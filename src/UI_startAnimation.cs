/*
 * Splash scene: it prepares the settings panel, checks purchases, then loads Start after two
 * seconds, stopping five intro sounds when destroyed.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class UI_startAnimation : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// The settings panel is activated so its text can refresh, then hidden again.
		GameManager.instance.transform.Find("GameSetting").gameObject.SetActive(true);
		GameSettingCon.instance.RefreshText();
		GameSettingCon.instance.gameObject.SetActive(false);
        IapManager.instance.CheckIAP();
        StartCoroutine (PlayAnimationVoice ());
	}

	IEnumerator PlayAnimationVoice()
	{
		yield return new WaitForSeconds (2);
		SceneManager.LoadScene ("Start");
	}

	void OnDestroy()
	{
		AudioPlayer.Instance.StopSound ("pass_ball1");
		AudioPlayer.Instance.StopSound ("pass_ball2");
		AudioPlayer.Instance.StopSound ("loading");
		AudioPlayer.Instance.StopSound ("girl_laugh");
		AudioPlayer.Instance.StopSound ("boy_laugh");
	}
}
