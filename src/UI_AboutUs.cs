/*
 * Drives an about panel whose WeChat button appears only while the "wechat" switch is on. That
 * button copies a fixed name to the clipboard and opens the bg1 layer. In bg1, confirm calls
 * GoWechat and then hides the layer, and close only hides it.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_AboutUs : MonoBehaviour {
	// Use this for initialization
	void Start () {
		 bool value= IapManager.instance.SwitchState("wechat");
		transform.Find("btn_wechat").gameObject.SetActive(value);

	}

	public void WeChatBrnClick(Button button)
	{
		AudioPlayer.Instance.PlayUIButtonSound();
		IapManager.instance.CopyToClip("Sample-Studio");

		transform.Find("bg1").gameObject.SetActive(true);
	}

	public void PhoneBrnClick(Button button)
	{
		AudioPlayer.Instance.PlayUIButtonSound();
		string tel="0000-12345678";
		Application.OpenURL("tel://"+tel);
	}
	public void MailBrnClick(Button button)
	{
		AudioPlayer.Instance.PlayUIButtonSound();
	}


	public void QuitBrnClick(Button button)
	{
		AudioPlayer.Instance.PlayUIButtonSound();
		Destroy(this.gameObject);
	}


	public void ConfirmBtnClick(Button button)
	{
		AudioPlayer.Instance.PlayUIButtonSound();
		IapManager.instance.GoWechat();
		this.transform.Find("bg1").gameObject.SetActive(false);


	}

	public void CloseBgClick(Button button)
	{
		AudioPlayer.Instance.PlayUIButtonSound();
		this.transform.Find("bg1").gameObject.SetActive(false);
	}

}
