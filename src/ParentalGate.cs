/*
 * Age check shown before purchases. Ten digit buttons build a birth year of at most four digits in
 * a shared buffer, which is echoed to txt_date. The check button passes when the current year
 * minus the entry lies in 16..100 and raises onParentAgree; otherwise the buffer is cleared and a
 * wrong sound plays. The gate never closes itself, so subscribers such as UI_shop3 unhook and
 * destroy it in their callbacks, and RefreshText clears the buffer and localizes the labels.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using System.Text;

public class ParentalGate : MonoBehaviour {

	/// <summary>
	/// Invoked when the check passes; if it is left null, a passing check does nothing visible.
	/// </summary>
	public UnityEngine.Events.UnityAction onParentAgree;
	/// <summary>
	/// Invoked by the quit button.
	/// </summary>
	public UnityEngine.Events.UnityAction onParentNotAgree;

	/// <summary>
	/// Digits typed so far, capped at four characters by every digit handler.
	/// </summary>
	private StringBuilder date = new StringBuilder();

	void Start () {
		// All ten digit handlers are identical apart from the digit appended; a press beyond four
		// digits still plays the click but is ignored.
		transform.Find("number/btn_1").GetComponent<Button>().onClick.AddListener(()=>{
			AudioPlayer.Instance.PlayUIButtonSound();
			if(date.Length < 4)
			{
				date.Append("1");
				transform.Find("number/txt_date").GetComponent<Text>().text = date.ToString();
			}
		});
		transform.Find("number/btn_2").GetComponent<Button>().onClick.AddListener(()=>{
			AudioPlayer.Instance.PlayUIButtonSound();
			if(date.Length < 4)
			{
				date.Append("2");
				transform.Find("number/txt_date").GetComponent<Text>().text = date.ToString();
			}
		});
		transform.Find("number/btn_3").GetComponent<Button>().onClick.AddListener(()=>{
			AudioPlayer.Instance.PlayUIButtonSound();
			if(date.Length < 4)
			{
				date.Append("3");
				transform.Find("number/txt_date").GetComponent<Text>().text = date.ToString();
			}
		});
		transform.Find("number/btn_4").GetComponent<Button>().onClick.AddListener(()=>{
			AudioPlayer.Instance.PlayUIButtonSound();
			if(date.Length < 4)
			{
				date.Append("4");
				transform.Find("number/txt_date").GetComponent<Text>().text = date.ToString();	
			}
		});
		transform.Find("number/btn_5").GetComponent<Button>().onClick.AddListener(()=>{
			AudioPlayer.Instance.PlayUIButtonSound();
			if(date.Length < 4)
			{
				date.Append("5");
				transform.Find("number/txt_date").GetComponent<Text>().text = date.ToString();
			}
		});
		transform.Find("number/btn_6").GetComponent<Button>().onClick.AddListener(()=>{
			AudioPlayer.Instance.PlayUIButtonSound();
			if(date.Length < 4)
			{
				date.Append("6");
				transform.Find("number/txt_date").GetComponent<Text>().text = date.ToString();
			}
		});
		transform.Find("number/btn_7").GetComponent<Button>().onClick.AddListener(()=>{
			AudioPlayer.Instance.PlayUIButtonSound();
			if(date.Length < 4)
			{
				date.Append("7");
				transform.Find("number/txt_date").GetComponent<Text>().text = date.ToString();
			}
		});
		transform.Find("number/btn_8").GetComponent<Button>().onClick.AddListener(()=>{
			AudioPlayer.Instance.PlayUIButtonSound();
			if(date.Length < 4)
			{
				date.Append("8");
				transform.Find("number/txt_date").GetComponent<Text>().text = date.ToString();
			}
		});
		transform.Find("number/btn_9").GetComponent<Button>().onClick.AddListener(()=>{
			AudioPlayer.Instance.PlayUIButtonSound();
			if(date.Length < 4)
			{
				date.Append("9");
				transform.Find("number/txt_date").GetComponent<Text>().text = date.ToString();
			}
		});
		transform.Find("number/btn_0").GetComponent<Button>().onClick.AddListener(()=>{
			AudioPlayer.Instance.PlayUIButtonSound();
			if(date.Length < 4)
			{
				date.Append("0");
				transform.Find("number/txt_date").GetComponent<Text>().text = date.ToString();
			}
		});

		transform.Find("number/btn_check").GetComponent<Button>().onClick.AddListener(()=>{
			AudioPlayer.Instance.PlayUIButtonSound();
			// An empty or non-numeric entry leaves a at 0, so the difference equals the whole year
			// and fails the 100 limit.
			int a;
			int.TryParse(date.ToString(), out a);
			int b = int.Parse(DateTime.Now.Year.ToString());
			// If the current year is Y, entries from Y-100 to Y-16 pass; Y-15, Y-101 or any later
			// year fails.
			if(b - a >= 16 && b - a <= 100)
			{
				if (onParentAgree != null) {
					onParentAgree ();
				}
			} else { 
				// A failed check wipes the whole entry rather than only the last digit.
				date.Remove (0, date.Length);
				AudioPlayer.Instance.PlayWrongButtonSound();
				transform.Find("number/txt_date").GetComponent<Text>().text = date.ToString();
			}
		});
			
		transform.Find("number/btn_delete").GetComponent<Button>().onClick.AddListener(()=>{
			AudioPlayer.Instance.PlayUIButtonSound();
			// Removes only the last digit; on an empty buffer only the click sound plays.
			if(date.Length > 0)
			{
				date.Remove (date.Length-1,1);
				transform.Find("number/txt_date").GetComponent<Text>().text = date.ToString();
			}

		});

		transform.Find("number/btn_quit").GetComponent<Button>().onClick.AddListener(()=>{
			AudioPlayer.Instance.PlayUIButtonSound();
			if(onParentNotAgree!=null)
			{
				onParentNotAgree();
			}
		});

	}

	void Update () {

	}

	public void RefreshText()
	{
        GameObject game = GameObject.Find("Game");
        // Clearing here means a gate shown again starts empty even after a passing entry, which
        // the check button leaves in place.
        date.Remove(0, date.Length);
        transform.Find ("number/txt_date").GetComponent<Text> ().text = date.ToString ();
		transform.Find ("number/txt_msg1").GetComponent<Text>().text = LanguageManager.instance.GetTargetStr("Are you a grown-up?");
		transform.Find ("number/txt_msg2").GetComponent<Text>().text = LanguageManager.instance.GetTargetStr("Please enter your year of birth.");
		transform.Find ("number/txt_msg3").GetComponent<Text>().text = LanguageManager.instance.GetTargetStr("Message");
		transform.Find ("number/txt_msg1").GetComponent<Text> ().font = LanguageManager.instance.GetFont ();
		transform.Find ("number/txt_msg2").GetComponent<Text> ().font = LanguageManager.instance.GetFont ();
		transform.Find ("number/txt_msg3").GetComponent<Text> ().font = LanguageManager.instance.GetFont ();
	}
}
