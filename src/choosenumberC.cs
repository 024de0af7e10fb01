/*
 * Lets the player pick one of ten numbers within the block chosen in choosegame, then enters that
 * block's game scene. Start reads basicNum and GameScene from PlayerPrefs, labels the ten buttons,
 * and reveals the numbers already played. Each BtnNClick stores basicNum+N in GameData, shows the
 * light panel and marks that number as played. LoadGameScene then opens the scene named in
 * GameScene. QuitBtnClick returns to choosegame instead.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class choosenumberC : MonoBehaviour {
	private int basicNum;
	public Transform eventTrans;
	private string gameScene = string.Empty;
	void Start () {
		// An interstitial is requested on entering, and again on each number button and on quit.
		ADManager.instance.ShowInterstitialVideoAd("main");
		// Both values are written by choosegame. basicNum is the first of the ten numbers, for
		// example 11 for learnTwenty.
		basicNum = PlayerPrefs.GetInt ("basicNum");
		 gameScene = PlayerPrefs.GetString ("GameScene");
		
		for (int i = 0; i < 10; i++) {
			// The played key is the number followed by the scene name. For example, basicNum 11,
			// scene learnTwenty and i 2 give 13learnTwenty. A stored 1 swaps the egg for the
			// number.
			if (PlayerPrefs.GetInt((basicNum+i).ToString()+gameScene) == 1) {
				this.transform.Find ("allBtn/" + i.ToString () + "/egg").gameObject.SetActive (false);
				this.transform.Find ("allBtn/" + i.ToString () + "/txt").gameObject.SetActive (true);
			}
			// Every label gets its number even when still hidden under the egg, so revealing later
			// needs no new text.
			this.transform.Find ("allBtn/" + i.ToString () + "/txt").GetComponent<Text> ().text = (basicNum + i).ToString ();
		}

	}
	
	// Update is called once per frame
	void Update () {
		
	}


	/// <summary>
	/// Each BtnNClick handles button N the same way. It stores basicNum+N in GameData and
	/// deactivates eventTrans. The light panel shows the number in the colour of that button's
	/// label. It sets the played key, so Start reveals the number on the next visit, and plays the
	/// number's voice clip.
	/// </summary>
	public void Btn0Click(Button button){
		AudioPlayer.Instance.PlayUIButtonSound();
		ADManager.instance.ShowInterstitialVideoAd("homepage");
		eventTrans.gameObject.SetActive (false);
		GameData.instance.SetGameNumber (basicNum);
		this.transform.Find ("light/txt").GetComponent<Text>().text = basicNum.ToString();
		// The light text copies the colour of the pressed button's own label, so each number keeps
		// its colour.
		this.transform.Find ("light/txt").GetComponent<Text>().color = this.transform.Find ("allBtn/0/txt").GetComponent<Text> ().color;
		this.transform.Find ("light").gameObject.SetActive (true);
		// This key matches the one Start builds for i 0.
		PlayerPrefs.SetInt ((basicNum).ToString()+gameScene, 1);
		AudioPlayer.Instance.PlayVoice (basicNum.ToString(), string.Empty);
	}

	public void Btn1Click(Button button){
		AudioPlayer.Instance.PlayUIButtonSound();
		ADManager.instance.ShowInterstitialVideoAd("homepage");
		// The offset 1 here must match the allBtn/1 label and the key below, or the wrong number
		// is stored or revealed.
		GameData.instance.SetGameNumber (basicNum+1);
		eventTrans.gameObject.SetActive (false);
		this.transform.Find ("light/txt").GetComponent<Text>().text = (basicNum+1).ToString();
		this.transform.Find ("light/txt").GetComponent<Text> ().color = this.transform.Find ("allBtn/1/txt").GetComponent<Text> ().color;
		this.transform.Find ("light").gameObject.SetActive (true);
		// This key matches the one Start builds for i 1, for example 12learnTwenty when basicNum
		// is 11.
		PlayerPrefs.SetInt ((basicNum+1).ToString()+gameScene, 1);
		AudioPlayer.Instance.PlayVoice ((basicNum+1).ToString(), string.Empty);
	}

	public void Btn2Click(Button button){
		AudioPlayer.Instance.PlayUIButtonSound();
		ADManager.instance.ShowInterstitialVideoAd("homepage");
		// Same steps with offset 2, tied to allBtn/2.
		GameData.instance.SetGameNumber (basicNum+2);
		eventTrans.gameObject.SetActive (false);
		this.transform.Find ("light/txt").GetComponent<Text>().text = (basicNum+2).ToString();
		this.transform.Find ("light/txt").GetComponent<Text> ().color = this.transform.Find ("allBtn/2/txt").GetComponent<Text> ().color;
		this.transform.Find ("light").gameObject.SetActive (true);
		PlayerPrefs.SetInt ((basicNum+2).ToString()+gameScene, 1);
		AudioPlayer.Instance.PlayVoice ((basicNum+2).ToString(), string.Empty);
	}

	public void Btn3Click(Button button){
		AudioPlayer.Instance.PlayUIButtonSound();
		ADManager.instance.ShowInterstitialVideoAd("homepage");
		// Same steps with offset 3, tied to allBtn/3.
		GameData.instance.SetGameNumber (basicNum+3);
		eventTrans.gameObject.SetActive (false);
		this.transform.Find ("light/txt").GetComponent<Text>().text = (basicNum+3).ToString();
		this.transform.Find ("light/txt").GetComponent<Text> ().color = this.transform.Find ("allBtn/3/txt").GetComponent<Text> ().color;
		this.transform.Find ("light").gameObject.SetActive (true);
		PlayerPrefs.SetInt ((basicNum+3).ToString()+gameScene, 1);
		AudioPlayer.Instance.PlayVoice ((basicNum+3).ToString(), string.Empty);
	}

	public void Btn4Click(Button button){
		AudioPlayer.Instance.PlayUIButtonSound();
		ADManager.instance.ShowInterstitialVideoAd("homepage");
		// Same steps with offset 4, tied to allBtn/4.
		GameData.instance.SetGameNumber (basicNum+4);
		eventTrans.gameObject.SetActive (false);
		this.transform.Find ("light/txt").GetComponent<Text>().text = (basicNum+4).ToString();
		this.transform.Find ("light/txt").GetComponent<Text> ().color = this.transform.Find ("allBtn/4/txt").GetComponent<Text> ().color;
		this.transform.Find ("light").gameObject.SetActive (true);
		PlayerPrefs.SetInt ((basicNum+4).ToString()+gameScene, 1);
		AudioPlayer.Instance.PlayVoice ((basicNum+4).ToString(), string.Empty);
	}

	public void Btn5Click(Button button){
		AudioPlayer.Instance.PlayUIButtonSound();
		ADManager.instance.ShowInterstitialVideoAd("homepage");
		// Same steps with offset 5, tied to allBtn/5.
		GameData.instance.SetGameNumber (basicNum+5);
		eventTrans.gameObject.SetActive (false);
		this.transform.Find ("light/txt").GetComponent<Text>().text = (basicNum+5).ToString();
		this.transform.Find ("light/txt").GetComponent<Text> ().color = this.transform.Find ("allBtn/5/txt").GetComponent<Text> ().color;
		this.transform.Find ("light").gameObject.SetActive (true);
		PlayerPrefs.SetInt ((basicNum+5).ToString()+gameScene, 1);
		AudioPlayer.Instance.PlayVoice ((basicNum+5).ToString(), string.Empty);
	}

	public void Btn6Click(Button button){
		AudioPlayer.Instance.PlayUIButtonSound();
		ADManager.instance.ShowInterstitialVideoAd("homepage");
		// Same steps with offset 6, tied to allBtn/6.
		GameData.instance.SetGameNumber (basicNum+6);
		eventTrans.gameObject.SetActive (false);
		this.transform.Find ("light/txt").GetComponent<Text>().text = (basicNum+6).ToString();
		this.transform.Find ("light/txt").GetComponent<Text> ().color = this.transform.Find ("allBtn/6/txt").GetComponent<Text> ().color;
		this.transform.Find ("light").gameObject.SetActive (true);
		PlayerPrefs.SetInt ((basicNum+6).ToString()+gameScene, 1);
		AudioPlayer.Instance.PlayVoice ((basicNum+6).ToString(), string.Empty);
	}

	public void Btn7Click(Button button){
		AudioPlayer.Instance.PlayUIButtonSound();
		ADManager.instance.ShowInterstitialVideoAd("homepage");
		// Same steps with offset 7, tied to allBtn/7.
		GameData.instance.SetGameNumber (basicNum+7);
		eventTrans.gameObject.SetActive (false);
		this.transform.Find ("light/txt").GetComponent<Text>().text = (basicNum+7).ToString();
		this.transform.Find ("light/txt").GetComponent<Text> ().color = this.transform.Find ("allBtn/7/txt").GetComponent<Text> ().color;
		this.transform.Find ("light").gameObject.SetActive (true);
		PlayerPrefs.SetInt ((basicNum+7).ToString()+gameScene, 1);
		AudioPlayer.Instance.PlayVoice ((basicNum+7).ToString(), string.Empty);
	}

	public void Btn8Click(Button button){
		AudioPlayer.Instance.PlayUIButtonSound();
		ADManager.instance.ShowInterstitialVideoAd("homepage");
		// Same steps with offset 8, tied to allBtn/8.
		GameData.instance.SetGameNumber (basicNum+8);
		eventTrans.gameObject.SetActive (false);
		this.transform.Find ("light/txt").GetComponent<Text>().text = (basicNum+8).ToString();
		this.transform.Find ("light/txt").GetComponent<Text> ().color = this.transform.Find ("allBtn/8/txt").GetComponent<Text> ().color;
		this.transform.Find ("light").gameObject.SetActive (true);
		PlayerPrefs.SetInt ((basicNum+8).ToString()+gameScene, 1);
		AudioPlayer.Instance.PlayVoice ((basicNum+8).ToString(), string.Empty);
	}

	public void Btn9Click(Button button){
		AudioPlayer.Instance.PlayUIButtonSound();
		ADManager.instance.ShowInterstitialVideoAd("homepage");
		// Offset 9 is the last in the block, for example 20 when basicNum is 11.
		GameData.instance.SetGameNumber (basicNum+9);
		eventTrans.gameObject.SetActive (false);
		this.transform.Find ("light/txt").GetComponent<Text>().text = (basicNum+9).ToString();
		this.transform.Find ("light/txt").GetComponent<Text> ().color = this.transform.Find ("allBtn/9/txt").GetComponent<Text> ().color;
		this.transform.Find ("light").gameObject.SetActive (true);
		PlayerPrefs.SetInt ((basicNum+9).ToString()+gameScene, 1);
		AudioPlayer.Instance.PlayVoice ((basicNum+9).ToString(), string.Empty);
	}

	//返回上一层
	public void QuitBtnClick(Button button)
	{
		AudioPlayer.Instance.PlayUIButtonSound();
		ADManager.instance.ShowInterstitialVideoAd("main");
		// Returns to the level menu, which restores its scroll position from GameData.
		SceneManager.LoadScene("choosegame");
	}

	//继续进入游戏
	public void LoadGameScene()
	{
		// Reads GameScene again rather than the cached gameScene. Both hold what choosegame wrote,
		// for example TraceNumber for the tracing entry.
		SceneManager.LoadScene(PlayerPrefs.GetString ("GameScene"));
	}

	void OnDestroy(){

	}
		
}
