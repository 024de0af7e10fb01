using UnityEngine;
using UnityEngine.UI;

public class UI_Exchange : MonoBehaviour {

	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	public void QuitBrnClick(Button button)
	{
		AudioPlayer.Instance.PlayUIButtonSound();
		Destroy(this.gameObject);
	}


	public void ConfirmBtnClick(Button button)
	{
		AudioPlayer.Instance.PlayUIButtonSound();
		// The field text is passed on unvalidated, so an empty string is sent as a code as well.
		string num=this.transform.Find("InputField").GetComponent<InputField>().text;
		IapManager.instance.UseRedemptionCode(num);

	}

}
