/*
 * Relax page header. Start localizes the setting button and wires it to show the shared
 * GameSettingCon panel over the Canvas, while SetTime shows a seconds count as minutes and
 * seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class UI_relaxpage : MonoBehaviour {

	JsonData UIjsondata;

	void Start () {
		UIjsondata = LanguageManager.instance.GetUILanguage ();
		// The label is turned 180 degrees about Y when Arabic is active and reset to zero rotation
		// otherwise.
		if (LanguageManager.instance.GetisArabic ()) {
			transform.Find ("btn_setting/txt_setting").GetComponent<RectTransform> ().localRotation = Quaternion.Euler (0f, 180f, 0f);
		} else {
			transform.Find ("btn_setting/txt_setting").GetComponent<RectTransform> ().localRotation = Quaternion.Euler (0f, 0f, 0f);
		}
		transform.Find ("btn_setting/txt_setting").GetComponent<Text> ().font = LanguageManager.instance.GetFont ();
		transform.Find ("btn_setting/txt_setting").GetComponent<Text> ().text = UIjsondata ["Close Now"].ToString ();
		transform.Find ("btn_setting").GetComponent<Button> ().onClick.AddListener (() => {
			AudioPlayer.Instance.PlayUIButtonSound();
			// The shared panel is moved under the Canvas with unit scale and zero offsets, so its
			// edges sit on its anchors, before eye settings are applied and it is shown.
			GameSettingCon.instance.gameObject.transform.SetParent(UnityEngine.GameObject.Find ("Canvas").transform);
			GameSettingCon.instance.gameObject.transform.localScale = new Vector3(1,1,1);
			GameSettingCon.instance.GetComponent<RectTransform>().offsetMax = Vector2.zero;
			GameSettingCon.instance.GetComponent<RectTransform>().offsetMin = Vector2.zero;
			GameSettingCon.instance.KeepEyeSetting();
			GameSettingCon.instance.gameObject.SetActive (true);
		});
	}

	/// <summary>
	/// Sets the time.
	/// </summary>
	/// <param name="time">Time.</param>
	public void SetTime(float time)
	{
		transform.Find ("bg_time/txt_time").GetComponent<Text> ().text = TransformTimeStyle (time);
	}

	/// <summary>
	/// Transforms the time style.
	/// </summary>
	/// <returns>The time style.</returns>
	/// <param name="timef">Timef.</param>
	string TransformTimeStyle (float timef)
	{
		int min;
		int sec;
		// Fractions are truncated, then split: 125.7 gives 2 and 5, shown as "2:05"; 600 gives
		// "10:00".
		min = ((int)timef) / 60;
		sec = ((int)timef) % 60;
		if (sec < 10) {
			return min + ":0" + sec;
		} else {
			return min + ":" + sec;
		}
	}

}
