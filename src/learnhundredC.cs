/*
 * Runs a drag-and-drop counting game for a target number. Start checks purchases, slides the
 * dragon in, then calls GenerateGame, which fills ten ingredient slots and shows one at random.
 * Update handles press, drag and release: each piece dropped on the food area is voiced, moved to
 * a numbered target, and the next random slot is shown until completeNum is empty. PutFoodSucceed
 * then runs the oven doors and clock, MachineShakeComplete shows the baked item and re-enables
 * input, and dropping the piece named pie at the dragon's mouth loads FruitCut. gameBegin blocks
 * input while a tween chain runs, and the chain's completion sets it back.
 */
using UnityEngine;
using System.Collections.Generic;
using Bones2D;
using UnityEngine.SceneManagement;
using DG.Tweening;
using UnityEngine.UI;

/// <summary>
/// 学习1-100
/// 功能列表：
/// 1、读出拖拽图片，并匹配
/// 2、结合机、配置相关的简单动画
/// </summary>
public class learnhundredC : MonoBehaviour {

	// ****************界面左侧的UI节点
	public Transform chooseUI;
	// ****************龙节点
	public Transform drgonTrans;
	// ****************底部标志
	public Transform machineTrans;
	// ****************基础路径
	private string Texpath;

	// ****************目标数字及待随机的序号
	private int rightNum;
	private int partNum;
	/// <summary>
	/// Slot numbers under chooseUI "main" not yet shown; each reveal takes one at random and
	/// removes it, so every slot appears once and an empty list means all ten were placed.
	/// </summary>
	private List<int> completeNum;
	// ****************游戏是否开始
	private bool gameBegin;

	// ****************当前拖拽状态
	private Transform currentTrans;
	/// <summary>
	/// Anchored position the piece had under its own parent when picked up, restored on a miss
	/// after it is reparented back.
	/// </summary>
	private Vector2 firstPos;
	private Vector2 tempPos;
	public Transform glassTrans;

	// ****************计数完成食物
	private int completefood;


	// ****************是否展示过Tip
	private bool isshowTip;

	// ****************构造函数，初始化路径
	public learnhundredC(){
		// Base folder for Resources.Load paths; GenerateGame appends "1_choose/..." and
		// "2_pie/...".
		Texpath = "Image/Game/learnhundred/";

		completeNum = new List<int> ();
		completeNum.Add (1);
		completeNum.Add (2);
		completeNum.Add (3);
		completeNum.Add (4);
		completeNum.Add (5);
		completeNum.Add (6);
		completeNum.Add (7);
		completeNum.Add (8);
		completeNum.Add (9);
		completeNum.Add (10);

		// Field setup runs in the constructor, so it is done before Start and Update.
		firstPos = Vector2.zero;
		tempPos = Vector2.zero;
	}

	// ****************开始游戏（初始化随机数，创建游戏）
	void Start () {

		// The first three launches raise the stored count and show drag hints; from the fourth on,
		// isshowTip stays false.
		if (PlayerPrefs.GetInt ("learnHundredTip") < 3) {
			int tipNum = PlayerPrefs.GetInt ("learnHundredTip");
			tipNum++;
			PlayerPrefs.SetInt ("learnHundredTip", tipNum);
			isshowTip = true;
		}

		// Shows the lock page only when neither the full version nor the current item was bought
		// and the stored value for the current level isn't 1; the setup below still runs either
		// way.
		if (!IapManager.instance.isBuyFullversion() &&!IapManager.instance.isBuyItem (GameData.instance.currentIapType.ToString ()) && PlayerPrefs.GetInt (GameData.instance.currentLevel) != 1) {
			UIManager.instance.ShowLockPage (transform);
		}

		AudioPlayer.Instance.PlayBgMusic (GameData.instance.GetRandomBGmusic ());
		UIManager.instance.GenerateDrgon (drgonTrans, "learnhundred", GameData.instance.GetDrgonName());
		// GenerateGame starts only after the 3-second slide ends, so nothing is draggable before
		// that.
		drgonTrans.Find ("drgon").GetComponent<RectTransform> ().DOAnchorPosX (-370, 3f).OnComplete ( delegate {
			drgonTrans.Find ("drgon/Animation").GetComponent<Armature>().animator.CrossFade ("hi", 0.01f);
			GenerateGame ();
		});

		if (LanguageManager.instance.GetLanguageName() == "ChineseSimplified") {
			machineTrans.Find ("chinese").gameObject.SetActive (true);
		}
	}

	// ****************拖拽游戏的核心部分
	void Update () {

		if (!gameBegin) {
			return;
		}

		// Picks up only a collider tagged "Drag" under the pointer, using a zero-length 2D raycast
		// at the pointer's world position.
		if (Input.GetMouseButtonDown (0)) {
			RaycastHit2D hit2d = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition),Vector2.zero);

			if (hit2d.collider != null && hit2d.collider.gameObject.tag == "Drag") {
				AudioPlayer.Instance.PlayUIButtonSound ();
				currentTrans = hit2d.collider.transform;
				firstPos = hit2d.collider.GetComponent<RectTransform> ().anchoredPosition;
				// Reparenting to this object lifts the piece out of its panel, so the panel's
				// slide doesn't move it while held.
				currentTrans.SetParent (this.transform);

				if (hit2d.collider.gameObject.name == "pie") {
					drgonTrans.Find ("drgon/Animation").GetComponent<Armature>().animator.CrossFade ("wait", 0.01f);
				} else {
					drgonTrans.Find ("drgon/Animation").GetComponent<Armature>().animator.CrossFade ("wait", 0.01f);
				}
			}
		}
		// The piece is first placed at the pointer and then lifted 20 units in anchored space, so
		// it sits just above the finger; the offset is recomputed each frame, not added up.
		if (Input.GetMouseButton (0) && currentTrans!=null) {
			currentTrans.position = Camera.main.ScreenToWorldPoint (Input.mousePosition);
			tempPos = currentTrans.GetComponent<RectTransform> ().anchoredPosition;
			currentTrans.GetComponent<RectTransform> ().anchoredPosition3D = new Vector3 (tempPos.x, tempPos.y + 20f, 0);
		}
		if (Input.GetMouseButtonUp (0) && currentTrans != null) {
			if (currentTrans.name == "pie") {
				// A drop counts only within 2 world units of the mouth; any other release sends
				// the piece back to machineTrans.
				if (Vector3.Distance (currentTrans.position, drgonTrans.Find ("drgon/mouth").position) < 2f) {
					gameBegin = false;

					// Disabling the EventSystem stops UI buttons from taking clicks during the
					// closing sequence, which ends in a scene load.
					GameObject.Find ("EventSystem").gameObject.SetActive (false);
					drgonTrans.Find ("drgon/Animation").GetComponent<Armature>().animator.CrossFade ("eat", 0.01f);
					currentTrans.DOMove (drgonTrans.Find ("drgon/mouth").position, 0.5f);
					currentTrans.DOScale (0.01f, 0.5f).OnComplete ( delegate {
						AudioPlayer.Instance.PlaySound("eat_sound", 1f, 0f);
						
						currentTrans.gameObject.SetActive (false);
						currentTrans = null;

						// Each fade is used for its OnComplete, chaining the celebration after 2
						// seconds and the scene load after 3 more.
						transform.Find ("bg").GetComponent<Image>().DOFade(1f, 2f).OnComplete( delegate {
							drgonTrans.Find ("drgon/Animation").GetComponent<Armature>().animator.CrossFade ("happy", 0.01f);
							AudioPlayer.Instance.PlaySound("success_sound", 1f, 0f);
							UIManager.instance.ShowParticle3D (null, new Vector3 (0, 0, 90f), "Particle/Prefab/boomstar");
							transform.Find ("bg").GetComponent<Image>().DOFade(1.0f, 3f).OnComplete( delegate {
								SceneManager.LoadScene ("FruitCut");
								Debug.Log ("GameSucceed!!!!");
							});
						});
					});
				} else {
					AudioPlayer.Instance.PlayWrongButtonSound ();
					drgonTrans.Find ("drgon/Animation").GetComponent<Armature>().animator.CrossFade ("unhappy", 0.01f);
					currentTrans.SetParent (machineTrans);
					currentTrans.GetComponent<RectTransform> ().anchoredPosition = firstPos;
					currentTrans = null;
				}
			} else {
				if (Vector3.Distance (currentTrans.position, machineTrans.Find ("food").position) < 2f) {
					Vector3 pos = Camera.main.ScreenToWorldPoint (Input.mousePosition);
					UIManager.instance.ShowParticle3D (null, new Vector3 (pos.x, pos.y, 90f), "Particle/Prefab/smallboomstar");
					// Input stays off until the move tween and the panel slide finish, so a second
					// piece can't be dropped mid-animation.
					gameBegin = false;
					AudioPlayer.Instance.PlaySound (GameData.instance.GetRandomSuccedVoice (), 1f, 0f);
					drgonTrans.Find ("drgon/Animation").GetComponent<Armature>().animator.CrossFade ("happy", 0.01f);

					Vector3 targetPos = Vector3.zero;
					// The piece named "10" holds the remainder. When rightNum is 100 it is a full
					// ten and takes the next numbered target; otherwise it voices rightNum-90,
					// e.g. 97 gives "7", and goes to target 11.
					if (currentTrans.name == "10") {
						if (rightNum == 100) {
							completefood++;
							targetPos = machineTrans.Find ("food/target/" + completefood).position;
							AudioPlayer.Instance.PlayVoice ("10", string.Empty, 1f, 0f);
						} else {
							AudioPlayer.Instance.PlayVoice ((rightNum-90).ToString(), string.Empty, 1f, 0f);
							targetPos = machineTrans.Find ("food/target/" + 11).position;
						}
					} else {
						AudioPlayer.Instance.PlayVoice ("10", string.Empty, 1f, 0f);
						completefood++;
						targetPos = machineTrans.Find ("food/target/" + completefood).position;
					}

					currentTrans.DOScale (0.3f, 0.5f);
					currentTrans.DOMove (targetPos, 0.5f).SetEase (Ease.OutExpo).OnComplete (delegate {
						currentTrans.SetParent (machineTrans.Find ("food/target"));
						// A placed piece can't be picked up and counted again.
						currentTrans.GetComponent<BoxCollider2D> ().enabled = false;
						// Resets the choice panel to its start position so the slide to y 130
						// below replays for the next piece.
						chooseUI.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (137, -119);

						// The pool empties only after all ten slots were shown and placed, so this
						// branch runs once per game.
						if (completeNum.Count == 0) {
							transform.Find ("demand").gameObject.SetActive(false);
							transform.Find ("bg").GetComponent<Image>().DOFade(1, 1f).OnComplete( delegate {
								drgonTrans.Find ("drgon/Animation").GetComponent<Armature>().animator.CrossFade ("wait", 0.01f);
								PutFoodSucceed ();
							});
						} else {
							int index = Random.Range (0, completeNum.Count);
							chooseUI.Find ("main/" + completeNum [index]).gameObject.SetActive (true);
							completeNum.Remove (completeNum [index]);
							chooseUI.GetComponent<RectTransform> ().DOAnchorPosY (130, 1f).OnComplete (delegate {
								drgonTrans.Find ("drgon/Animation").GetComponent<Armature>().animator.CrossFade ("wait", 0.01f);
								gameBegin = true;
							});
						} 
							
						// Runs inside the tween callback, after the reveal logic, so the placed
						// piece stays in currentTrans until its move ends.
						currentTrans = null;
					});
				} else {
					AudioPlayer.Instance.PlayWrongButtonSound ();
					drgonTrans.Find ("drgon/Animation").GetComponent<Armature>().animator.CrossFade ("unhappy", 0.01f);
					// Returns the missed piece to the choice panel, where firstPos was taken.
					currentTrans.SetParent (chooseUI.Find ("main"));
					currentTrans.GetComponent<RectTransform> ().anchoredPosition = firstPos;
					currentTrans = null;
				}
			}

		}
	}
		
	// ****************游戏的具体生成函数
	private void GenerateGame(){
		List<string> chooseStr = new List<string> ();
		chooseStr.Add ("milk");
		chooseStr.Add ("cream");
		chooseStr.Add ("flour");
		chooseStr.Add ("water");
		chooseStr.Add ("egg");
		chooseStr.Add ("sausage");

		List<string> demandStr = new List<string> ();
		demandStr.Add ("pea");
		demandStr.Add ("broccoli");
		demandStr.Add ("carrot");
		demandStr.Add ("potato");
		demandStr.Add ("eggplant");
		demandStr.Add ("corn");
		demandStr.Add ("onion");
		demandStr.Add ("tomato");
		demandStr.Add ("chili");
		demandStr.Add ("mushroom");

		rightNum = GameData.instance.GetGameNumber ();
		transform.Find ("demand/txt_num").GetComponent<Text> ().text = rightNum.ToString();

		// temp indexes demandStr, so rightNum must be 91 to 100 or the lookup is out of range.
		// temp1 to temp3 wrap mod 10: rightNum 99 gives 8, 9, 0, 1.
		int temp = rightNum - 91;
		int temp1 = (temp + 1) % 10;
		int temp2 = (temp + 2) % 10;
		int temp3 = (temp + 3) % 10;

		List<string> demanedStr = new List<string> ();
		demanedStr.Add (demandStr [temp]);
		demanedStr.Add (demandStr [temp1]);
		demanedStr.Add (demandStr [temp2]);
		// Slots 1 to 6 always show the same six ingredients from the "full" folder.
		for (int i = 0; i < chooseStr.Count; i++) {
			chooseUI.Find ("main/" + (i + 1)).GetComponent<Image>().sprite = Resources.Load<Sprite> (Texpath + "1_choose/full/" + chooseStr [i]);
			chooseUI.Find ("main/" + (i + 1)).GetComponent<Image>().SetNativeSize ();
		}
		// Runs four times. Slots 7 to 9 get three full images starting at temp; slot 10, the
		// remainder piece, loads demandStr[temp3] from "1_choose/" without "full", and the same
		// name picks the pie image.
		for (int i = 0; i <= demanedStr.Count; i++) {
			if (i < demanedStr.Count) {
				chooseUI.Find ("main/" + (i + 7)).GetComponent<Image>().sprite = Resources.Load<Sprite> (Texpath + "1_choose/full/" + demanedStr [i]);
			} else {
				chooseUI.Find ("main/" + (i + 7)).GetComponent<Image>().sprite = Resources.Load<Sprite> (Texpath + "1_choose/" + demandStr [temp3]);
			}
			chooseUI.Find ("main/" + (i + 7)).GetComponent<Image>().SetNativeSize ();
		}

		machineTrans.Find("pie/main").GetComponent<Image>().sprite = Resources.Load<Sprite> (Texpath + "2_pie/" + demandStr [temp3] + "_pie");
		machineTrans.Find ("pie/main").GetComponent<Image>().SetNativeSize ();

		// Shows the first piece. Update reveals the rest one at a time as each is placed.
		int index = Random.Range (0, completeNum.Count);
		chooseUI.Find ("main/" + completeNum [index]).gameObject.SetActive (true);
		completeNum.Remove (completeNum [index]);

		AudioPlayer.Instance.PlaySound ("bubble_sound", 1f, 0f);
		transform.Find("demand").GetComponent<Image> ().DOFade (1, 0.5f);
		transform.Find("demand/pp").GetComponent<Image> ().DOFade (1, 0.3f);
		transform.Find ("demand/txt_num").GetComponent<Text> ().DOFade (1, 0.5f);
		// Input opens only when the panel finishes sliding in; the hint then points from the panel
		// to the machine.
		chooseUI.GetComponent<RectTransform> ().DOAnchorPosY (130, 1f).OnComplete (delegate {
			gameBegin = true;
			if( isshowTip){
				Tipmanager.instance.ShowMoveTip(chooseUI.position, machineTrans.position);
			}
		});
	}

	// ****************食物配置成功，开始投入烤箱
	public void PutFoodSucceed(){

		AudioPlayer.Instance.PlaySound ("firedoor_sound", 1f, 0f);
		machineTrans.Find ("door/door_left").GetComponent<RectTransform> ().DOAnchorPosX (-121, 1f);
		// The clock is started and its listener added only after the doors open; the listener is
		// added after DOPlay and fires when the clock animation completes.
		machineTrans.Find ("door/door_right").GetComponent<RectTransform> ().DOAnchorPosX (126f, 1f).OnComplete ( delegate {
			machineTrans.Find ("food").gameObject.SetActive (false);
			transform.Find ("clock/point").GetComponent<DOTweenAnimation> ().DOPlay ();
			AudioPlayer.Instance.PlaySound ("fire_sound", 1f, 0f);
			AudioPlayer.Instance.PlaySound ("bake_sound1", 1f, 0f);
			machineTrans.Find ("door/door_center").gameObject.SetActive (false);
			transform.Find ("clock/point").GetComponent<DOTweenAnimation> ().onComplete.AddListener( delegate {
				AudioPlayer.Instance.PlaySound ("firedoor_sound", 1f, 0f);
				// Moving the doors to -380 and 370 follows the clock; once the right door
				// finishes, MachineShakeComplete shows the result.
				machineTrans.Find ("door/door_left").GetComponent<RectTransform> ().DOAnchorPosX (-380, 0.5f);
				machineTrans.Find ("door/door_right").GetComponent<RectTransform> ().DOAnchorPosX (370f, 0.5f).OnComplete (delegate {
					MachineShakeComplete ();
				});
			});
		});
	}

	// ****************退出游戏
	public void QuitBtnClick(Button button){
		AudioPlayer.Instance.PlayUIButtonSound ();
		SceneManager.LoadScene ("choosenumber");
	}

	// ****************食物烤好，交给龙吃
	public void MachineShakeComplete(){
		AudioPlayer.Instance.PlaySound ("food_sound", 1f, 0f);
		glassTrans.gameObject.SetActive (true);
		UIManager.instance.ShowParticle3D (null, new Vector3 (glassTrans.position.x, glassTrans.position.y, 90f), "Particle/Prefab/Sparkleyellow");
		// Scale 0.85 with 4 yoyo loops gives two pulses. Only after that is the collider enabled
		// and gameBegin set, so Update accepts the drag to the mouth.
		glassTrans.DOScale (0.85f, 0.5f).SetLoops (4, LoopType.Yoyo).OnComplete (delegate {
			glassTrans.GetComponent<BoxCollider2D> ().enabled = true;
			gameBegin = true;
			// The second hint points from the baked item to the mouth, then isshowTip is cleared
			// so later calls show none.
			if( isshowTip){
				Tipmanager.instance.ShowMoveTip(glassTrans.position, drgonTrans.Find ("drgon/mouth").position);
				isshowTip = false;
			}
			
		});
	}

	// ****************播放数字音频
	public void PlayNumSound(Button button){
		AudioPlayer.Instance.PlayUIButtonSound ();
		// Speaks the whole target number; Update voices only tens or the remainder.
		AudioPlayer.Instance.PlayVoice (rightNum.ToString() , string.Empty, 1f, 0f);
	}

	/// <summary>
	/// Stops the longer sound effects started here so they don't carry into the next scene.
	/// </summary>
	void OnDestroy(){
		AudioPlayer.Instance.StopSound ("eat_sound");
		AudioPlayer.Instance.StopSound ("success_sound");
		AudioPlayer.Instance.StopSound ("firedoor_sound");
		AudioPlayer.Instance.StopSound ("food_sound");
		AudioPlayer.Instance.StopSound ("fire_sound");
		AudioPlayer.Instance.StopSound ("bake_sound1");
	}
}
