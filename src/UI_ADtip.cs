/*
 * The quit button plays the click sound and destroys this popup's game object.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_ADtip : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	public void QuitBtnClick(UnityEngine.UI.Button button)
	{
		AudioPlayer.Instance.PlayUIButtonSound();
		Destroy(this.gameObject);
	}
}
