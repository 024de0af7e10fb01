using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The settings panel, GameManager's child "GameSetting". It has two pages: "normal" (opened from
/// the start screen) and "keepEye" (opened from the rest-break page). Each has "title/txt", an
/// eye-rest switch "btn_eye" (with "txt", and "on" shown while the mode is on) and "btn_close".
/// </summary>
public class GameSettingCon : MonoBehaviour {

	public static GameSettingCon instance;

	static readonly string[] pages = { "normal", "keepEye" };

	void Awake ()
	{
		instance = this;
		foreach (string page in pages) {
			transform.Find (page + "/btn_eye").GetComponent<Button> ().onClick.AddListener (EyeBtnClick);
			transform.Find (page + "/btn_close").GetComponent<Button> ().onClick.AddListener (CloseBtnClick);
		}
	}

	public void RefreshText ()
	{
		SetText ("normal/title/txt", "Settings");
		SetText ("keepEye/title/txt", "Eye-rest mode");
		foreach (string page in pages) {
			SetText (page + "/btn_eye/txt", "Eye-rest mode");
			SetText (page + "/btn_close/txt", "Close");
		}
	}

	void SetText (string path, string key)
	{
		Text text = transform.Find (path).GetComponent<Text> ();
		text.text = LanguageManager.instance.GetTargetStr (key);
		text.font = LanguageManager.instance.GetFont ();
	}

	public void normalSetting ()
	{
		ShowPage ("normal");
	}

	public void KeepEyeSetting ()
	{
		ShowPage ("keepEye");
	}

	void ShowPage (string shown)
	{
		foreach (string page in pages) {
			transform.Find (page).gameObject.SetActive (page == shown);
		}
		ShowSwitch ();
	}

	void ShowSwitch ()
	{
		bool on = GameManager.instance.GetisOpneKeepEyeMode ();
		foreach (string page in pages) {
			transform.Find (page + "/btn_eye/on").gameObject.SetActive (on);
		}
	}

	/// <summary>
	/// Turns eye-rest mode over. Turning it off during a break ends the break: GameManager no
	/// longer counts it, so its page is removed here.
	/// </summary>
	void EyeBtnClick ()
	{
		AudioPlayer.Instance.PlayUIButtonSound ();
		bool on = !GameManager.instance.GetisOpneKeepEyeMode ();
		GameManager.instance.OpenKeepEyeModel (on);
		ShowSwitch ();
		GameObject relax = GameObject.Find ("Canvas/RelaxPage");
		if (!on && relax != null) {
			Destroy (relax);
		}
	}

	/// <summary>
	/// Back under GameManager, hidden, so the panel outlives the scene whose Canvas showed it.
	/// </summary>
	void CloseBtnClick ()
	{
		AudioPlayer.Instance.PlayUIButtonSound ();
		transform.SetParent (GameManager.instance.transform, false);
		gameObject.SetActive (false);
	}
}
