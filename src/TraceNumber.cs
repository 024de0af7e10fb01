/*
 * Runs the dot-line tracing round for one digit. Start hides every template in numbers, raises the
 * curtain's top, then clones the template for the chosen number and shows its key points. The
 * clone's SingleStroke or TwoStroke reports a finished trace through OnTraceEnd. OnTraceEnd plays
 * praise effects over two seconds and then starts PlayEndGameAnimation. That coroutine awards one
 * gold coin, flies the coin to the gold counter and opens the level-up page.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System;


//点线描红

public class TraceNumber : MonoBehaviour {
	public Transform curtain;
	/// <summary>
	/// Hidden templates indexed by number. ShowNumber clones the entry at the stored game number.
	/// The tracing entry uses basicNum 0, so entries 0 to 9 must be filled.
	/// </summary>
	public List<Transform> numbers;

	private int GameNumber;
	private Transform curNumItem;

	private void Start()
	{
		UIManager.instance.ShowGoldPage(GameObject.Find("Canvas").transform);

		GameNumber = GameData.instance.GetGameNumber ();
		GameNumber %= 10;

		// Null entries are skipped, so gaps in the list are tolerated here but not in ShowNumber.
		for (int i = 0; i < numbers.Count; i++)
		{
			if(numbers[i]!=null)
				numbers[i].gameObject.SetActive(false);
		}

		AudioPlayer.Instance.PlaySound ("curtain_sound");
		// The number is cloned only after the top has slid to y 1200, which takes two seconds.
		curtain.Find("top").GetComponent<RectTransform>().DOAnchorPosY(1200,2).OnComplete(()=>{
			ShowNumber(GameData.instance.GetGameNumber());

			// The delay of three frame times lets the clone's own Start run first. TwoStroke.Start
			// hides its key points, so showing them earlier would be undone.
			ScheduleManager.Schedule(delegate {
				if(curNumItem.GetComponent<SingleStroke>()!=null){
					curNumItem.GetComponent<SingleStroke>().ShowKeyPoints();
				}
				if(curNumItem.GetComponent<TwoStroke>()!=null){
					curNumItem.GetComponent<TwoStroke>().ShowKeyPoints();
				}
			},Time.deltaTime*3);
		});

		AudioPlayer.Instance.PlayBgMusic ("game_bgm" + UnityEngine.Random.Range(1,5));
	}

	private void Update()
	{
	}

	public void OnTraceEnd(Transform trace){
		Debug.Log("OnTraceEnd: "+trace.name);
		// The voice clip is named by the number itself. Sparkle and sound follow at 1 second; the
		// trace is hidden and the reward starts at 2 seconds.
		AudioPlayer.Instance.PlayVoice(GameData.instance.GetGameNumber().ToString(),string.Empty);
		ScheduleManager.Schedule(delegate( ) {
			UIManager.instance.ShowParticle3D(null,Vector3.zero,"Particle/Prefab/Sparkleyellow");
			AudioPlayer.Instance.PlaySound("right_sound");
		},1);

		ScheduleManager.Schedule(delegate( ) {
			trace.gameObject.SetActive(false);
			GameNumber++;
			StartCoroutine(PlayEndGameAnimation());
		},2);
	}

	private void ShowNumber( int number )
	{
		Transform curNum = numbers[number];
		// The template stays hidden and untouched. The clone takes its parent, position and scale
		// and becomes curNumItem, which Start's scheduled step reads.
		Transform newNum = Instantiate(curNum);
		newNum.parent = curNum.parent;
		newNum.position = curNum.position;
		newNum.localScale = curNum.localScale;
		newNum.gameObject.SetActive(true);

		curNumItem = newNum;

		if(newNum.GetComponent<SingleStroke>()!=null){
			newNum.GetComponent<SingleStroke>().onTraceEnd = OnTraceEnd;
		}
		if(newNum.GetComponent<TwoStroke>()!=null){
			newNum.GetComponent<TwoStroke>().onTraceEnd = OnTraceEnd;
		}
	}

	//玩家完成本关，动画效果
	private IEnumerator PlayEndGameAnimation(){
		GameData.instance.AddGoldNum(1);
		GameObject go = UIManager.instance.ShowCoin (GameObject.Find("Canvas").transform);
		AudioPlayer.Instance.PlaySound ("coin");
		yield return new WaitForSeconds (2);

		go.transform.Find ("coin").DOScale (0.01f, 2).SetEase (Ease.InOutExpo);
		go.transform.Find ("coin").DOMove(GameObject.Find("gold/pos").transform.position,2).SetEase(Ease.InOutExpo).OnComplete (()=>{
			// The ad rect is the centred half of the screen, so on 1920x1080 it is x 480, y 270,
			// 960 by 540.
			ADManager.instance.ShowNativeAd2("levelup",new Rect(Screen.width/4f,Screen.height/4f,Screen.width/2f,Screen.height/2f));
			GameObject.DestroyImmediate(go);
			UIManager.instance.ShowGoldPage(GameObject.Find("Canvas").transform);
			UIManager.instance.ShowLevelUpInCanvas (GameObject.Find ("Canvas").transform);
		});
	}

	//返回上一层
	public void QuitBtnClick(Button button)
	{
		AudioPlayer.Instance.PlayUIButtonSound();
		ADManager.instance.ShowInterstitialVideoAd("main");
		SceneManager.LoadScene("choosenumber");
	}
}
