/*
 * Shows a tip on its first three appearances only. Start counts appearances in "dollTip" as 0→1,
 * 1→2 and 2→3, and on the fourth run the stored 3 makes it hide itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class dollTIp : MonoBehaviour {

	// Use this for initialization
	void Start () {
		if (PlayerPrefs.GetInt ("dollTip") < 3)
		{
			int temp = PlayerPrefs.GetInt ("dollTip");
			temp++;
			PlayerPrefs.SetInt ("dollTip", temp);
		} 
		else 
		{
			this.gameObject.SetActive (false);
		}

	}
	
	public void QuitBtnClick(UnityEngine.UI.Button button)
	{
		AudioPlayer.Instance.PlayUIButtonSound();
		this.gameObject.SetActive (false);
	}
}
