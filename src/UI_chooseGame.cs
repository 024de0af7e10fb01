/*
 * Shows the level menu and hands the chosen level to the choosenumber scene. Each level button
 * writes basicNum and GameScene to PlayerPrefs before loading it. The scroll position of Content
 * is read from GameData in Start and handed back through SetRectPos in OnDestroy. On the first
 * showing only, Update plays the creature sound a few times while a label keeps cycling. Start
 * also shows ads, plays music, shows a tip for the first visits, spawns the creature and lights
 * the doll machine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UI_chooseGame : MonoBehaviour {

	private float timer;
	private float playnametimer;
	private int laughTime;
	void Start () {
		RefreshLock ();
		ADManager.instance.Showbanner ();
		PluginManager.Instance.ShowNativeIconAd ();
		// GetInt yields 0 for a missing key, so the tip shows on the first three visits (counts 0,
		// 1 and 2). It stops once the count reaches 3.
		if (PlayerPrefs.GetInt ("chooseGameTip") < 3) {
			int playCount = PlayerPrefs.GetInt ("chooseGameTip");
			playCount++;
			PlayerPrefs.SetInt ("chooseGameTip", playCount);
			Tipmanager.instance.ShowClickTipUI (this.transform.Find ("Rect/Content/bg2/stage").position, this.transform.Find ("Rect/Content"));
		}

		AudioPlayer.Instance.PlayBgMusic ("dino_bgm");

		UIManager.instance.GenerateDrgon (this.transform.Find ("Rect/Content/bg2/stage/drgon"), "choosegame", GameData.instance.GetDrgonName ());

		// OnDestroy clears showAnimation. As a result, the bg fade and the sounds in Update happen
		// only on the first showing.
		if (GameData.instance.showAnimation) {
			this.transform.Find ("bg").gameObject.SetActive (true);
			this.transform.Find ("Rect/Content").GetComponent<RectTransform> ().anchoredPosition = new Vector2 (2900, 0);
			this.transform.Find ("bg").GetComponent<Image> ().DOFade (0, 0.5f).OnComplete (() => {
				this.transform.Find ("bg").gameObject.SetActive (false);
			});
		} else {
			this.transform.Find ("bg").gameObject.SetActive (false);
		}

		AudioPlayer.Instance.PlayBgMusic ("bgm_ui");

		StartCoroutine (showDollMachineAnimation ());
		// The position comes from GameData; OnDestroy later passes the current x to SetRectPos.
		this.transform.Find ("Rect/Content").GetComponent<RectTransform> ().anchoredPosition = GameData.instance.GetContentPos ();
		GameData.instance.isShowEvalute ();
	}

	void Update () {
		// Cycles the learnTwenty label through 11 to 20. The cast binds before %, so timer 3.7
		// gives 3 and shows 14. Once timer reaches 10 it is reset to 0 on the next frame without a
		// label update.
		if (timer < 10) {
			timer += Time.deltaTime;
			this.transform.Find ("Rect/Content/bg3/learnTwenty/txt").GetComponent<Text> ().text = (11 + (int)timer % 10).ToString ();
		} else {
			timer = 0;
		}

		// PlayDrgonSound runs once every 4 seconds, at most twice per scene load, because
		// laughTime is never reset.
		if (GameData.instance.showAnimation && laughTime < 2) {
			if (playnametimer < 4) {
				playnametimer += Time.deltaTime;
			} else {
				PlayDrgonSound ();
				playnametimer = 0;
				laughTime++;
			}
		}

	}

	/// <summary>
	/// Switches on the six lights in the order 4, 5, 6, 1, 2, 3, 0.1 seconds apart, so all are on
	/// after 0.5 seconds. None are switched off here.
	/// </summary>
	IEnumerator showDollMachineAnimation(){
		this.transform.Find ("Rect/Content/bg3/dollmachine/Alllight/light4").gameObject.SetActive (true);
		yield return new WaitForSeconds (0.1f);
		this.transform.Find ("Rect/Content/bg3/dollmachine/Alllight/light5").gameObject.SetActive (true);
		yield return new WaitForSeconds (0.1f);
		this.transform.Find ("Rect/Content/bg3/dollmachine/Alllight/light6").gameObject.SetActive (true);
		yield return new WaitForSeconds (0.1f);
		this.transform.Find ("Rect/Content/bg3/dollmachine/Alllight/light1").gameObject.SetActive (true);
		yield return new WaitForSeconds (0.1f);
		this.transform.Find ("Rect/Content/bg3/dollmachine/Alllight/light2").gameObject.SetActive (true);
		yield return new WaitForSeconds (0.1f);
		this.transform.Find ("Rect/Content/bg3/dollmachine/Alllight/light3").gameObject.SetActive (true);
	}

	void OnDestroy(){
		// Clearing the flag here limits the intro fade and sounds to the first time this menu is
		// shown.
		GameData.instance.showAnimation = false;
		GameData.instance.SetRectPos(this.transform.Find ("Rect/Content").GetComponent<RectTransform> ().anchoredPosition.x);
	}

	//返回开始界面
	public void QuitBtnClick(Button button)
	{
		AudioPlayer.Instance.PlayUIButtonSound();
		ADManager.instance.ShowInterstitialVideoAd("main");
		SceneManager.LoadScene("Start");
	}

	/// <summary>
	/// Each level button writes the first number of its block of ten plus a scene name.
	/// choosenumberC reads both to label its buttons basicNum to basicNum+9 and to build the played
	/// keys.
	/// </summary>
	public void TenGameClick(Button button){
		AudioPlayer.Instance.PlayUIButtonSound();
		PlayerPrefs.SetInt ("basicNum", 1);
		PlayerPrefs.SetString ("GameScene","learnTen");
		SceneManager.LoadScene("choosenumber");
	}

	public void twentyGameClick(Button button){
		AudioPlayer.Instance.PlayUIButtonSound();
		PlayerPrefs.SetInt ("basicNum", 11);
		PlayerPrefs.SetString ("GameScene","learnTwenty");
		SceneManager.LoadScene("choosenumber");
	}
	public void DollMachineClick(Button button){
		AudioPlayer.Instance.PlayUIButtonSound();
		// The game time is set in GameData before the doll machine scene loads; no number is
		// handed over.
		GameData.instance.SetGameTime ();
		SceneManager.LoadScene("Dollmachine");
	}

	public void thirtyGameClick(Button button){
		AudioPlayer.Instance.PlayUIButtonSound();
		PlayerPrefs.SetInt ("basicNum", 21);
		PlayerPrefs.SetString ("GameScene","learnThirty");
		SceneManager.LoadScene("choosenumber");
	}

	public void fourtyGameClick(Button button){
		AudioPlayer.Instance.PlayUIButtonSound();
		PlayerPrefs.SetInt ("basicNum", 31);
		PlayerPrefs.SetString ("GameScene","learnFourty");
		SceneManager.LoadScene("choosenumber");
	}

	public void fiftyGameClick(Button button){
		AudioPlayer.Instance.PlayUIButtonSound();
		PlayerPrefs.SetInt ("basicNum", 41);
		PlayerPrefs.SetString ("GameScene","learnfifty");
		SceneManager.LoadScene("choosenumber");
	}

	/// <summary>
	/// From sixty on, the level and IAP type are also recorded in GameData before the same
	/// hand-off.
	/// </summary>
	public void sixtyGameClick(Button button){
		AudioPlayer.Instance.PlayUIButtonSound();
		GameData.instance.currentLevel = "sixty";
		GameData.instance.currentIapType = GameData.iapType.IAPID_WHEEL;
		PlayerPrefs.SetInt ("basicNum", 51);
		PlayerPrefs.SetString ("GameScene","learnsixty");
		SceneManager.LoadScene ("choosenumber");
	}

	public void seventyGameClick(Button button){
		AudioPlayer.Instance.PlayUIButtonSound();
		GameData.instance.currentLevel = "seventy";
		GameData.instance.currentIapType = GameData.iapType.IAPID_JUICE;
		PlayerPrefs.SetInt ("basicNum", 61);
		PlayerPrefs.SetString ("GameScene","learnseventy");
		SceneManager.LoadScene ("choosenumber");
	}

	public void eightyGameClick(Button button){
		AudioPlayer.Instance.PlayUIButtonSound();
		GameData.instance.currentLevel = "eighty";
		GameData.instance.currentIapType = GameData.iapType.IAPID_ICE;
		PlayerPrefs.SetInt ("basicNum", 71);
		PlayerPrefs.SetString ("GameScene","learneighty");
		SceneManager.LoadScene ("choosenumber");
	}

	public void ninetyGameClick(Button button){
		AudioPlayer.Instance.PlayUIButtonSound();
		GameData.instance.currentLevel = "ninety";
		GameData.instance.currentIapType = GameData.iapType.IAPID_CAKE;
		PlayerPrefs.SetInt ("basicNum", 81);
		PlayerPrefs.SetString ("GameScene","learnninety");
		SceneManager.LoadScene ("choosenumber");
	}

	public void hundredGameClick(Button button){
		AudioPlayer.Instance.PlayUIButtonSound();
		GameData.instance.currentLevel = "hundred";
		GameData.instance.currentIapType = GameData.iapType.IAPID_PIE;
		PlayerPrefs.SetInt ("basicNum", 91);
		PlayerPrefs.SetString ("GameScene","learnhundred");
		SceneManager.LoadScene ("choosenumber");
	}
		
	/// <summary>
	/// Tracing uses basicNum 0, so the chosen numbers 0 to 9 index TraceNumber's numbers list
	/// directly. Unlike the other entries, it plays no button sound.
	/// </summary>
	public void DrawGame(Button button){
		PlayerPrefs.SetInt ("basicNum", 0);
		PlayerPrefs.SetString ("GameScene","TraceNumber");
		SceneManager.LoadScene ("choosenumber");
	}

	private void PlayDrgonSound()
	{
		// Names other than the three listed play nothing.
		switch (GameData.instance.GetDrgonName()) {
		case "Rex":
			AudioPlayer.Instance.PlaySound ("rex_sound");
			break;
		case "Coco":
			AudioPlayer.Instance.PlaySound ("coco_sound");
			break;
		case "Nick":
			AudioPlayer.Instance.PlaySound ("nick_sound");
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Sets the five level keys to 0 on every Start.
	/// </summary>
	private void RefreshLock(){
		PlayerPrefs.SetInt ("sixty", 0);
		PlayerPrefs.SetInt ("seventy", 0);
		PlayerPrefs.SetInt ("eighty", 0);
		PlayerPrefs.SetInt ("ninety", 0);
		PlayerPrefs.SetInt ("hundred", 0);
	}
}
