/*
 * Runs a drag-and-drop round. A train arrives with three slots, and the player drags three picture
 * cards, shown one at a time, onto the slots whose main sprite has the same name. GenerateGame
 * fills the slots and cards from rightNum. It then chains the train, speech-bubble and door
 * animations, reveals the first card and sets gameBegin. Update reads the mouse only while
 * gameBegin is true: it picks up a card on press, follows the pointer while the button is held,
 * and on release asks CheckGameSucceed for a matching slot. AllchooseNum holds the cards not yet
 * revealed, so if it is empty after a placement, the train leaves and the next scene loads.
 */
using UnityEngine;
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
public class learnthirtyC : MonoBehaviour {
	/// <summary>
	/// Read once in GenerateGame. The ten-entry fruit list is indexed with rightNum - 21, so only
	/// values 21 to 30 stay in range. It is also the voice clip name that NumSoundBtnClick replays.
	/// </summary>
	int rightNum;
	public Transform trainTrans;
	public Transform chooseUI;
	string Texpath = "Image/Game/learnThirty/";
	/// <summary>
	/// Card names under chooseUI that are still hidden. Each reveal removes one, so the list is
	/// empty only after the third card has been shown.
	/// </summary>
	List<int> AllchooseNum = new List<int>{ 1, 2, 3 };
	/// <summary>
	/// Gates all input in Update. It is cleared while a placed card animates and set again once the
	/// next card's collider is enabled.
	/// </summary>
	bool gameBegin;
	/// <summary>
	/// The card being dragged, or null. After a correct drop it stays set until the next card is
	/// revealed.
	/// </summary>
	Transform currentTrans;
	/// <summary>
	/// The card's anchored position inside chooseUI at pick-up, used to snap it back after a miss.
	/// </summary>
	Vector2 firstPos =Vector2.zero;
	Vector2 tempPos = Vector2.zero ;
	// Use this for initialization
	void Start () {
		AudioPlayer.Instance.PlayBgMusic(GameData.instance.GetRandomBGmusic());
		GenerateGame();
		
	}
	
	// Update is called once per frame
	void Update () {
		if (gameBegin) {
			
		
		if (Input.GetMouseButtonDown (0)) {
			// A 2D raycast with a zero direction works as a point test at the pointer's world
			// position.
			RaycastHit2D hit = Physics2D.Raycast (Camera.main.ScreenToWorldPoint (Input.mousePosition), Vector2.zero);

			if (hit.collider != null && hit.collider.gameObject.tag == "Drag") {
				AudioPlayer.Instance.PlayUIButtonSound ();
				currentTrans = hit.collider.transform;
				// Read before reparenting, so the value is in chooseUI coordinates, which matches
				// the restore after the card is parented back on a miss.
				firstPos = currentTrans.GetComponent<RectTransform> ().anchoredPosition;
				currentTrans.SetParent (this.transform);
				}
 		}
		if (Input.GetMouseButton (0) && currentTrans != null) {
			currentTrans.position = Camera.main.ScreenToWorldPoint (Input.mousePosition);
			tempPos = currentTrans.GetComponent<RectTransform> ().anchoredPosition ;
			// ScreenToWorldPoint keeps the camera's depth, so the anchored z is reset to 0 to keep
			// the card on the canvas plane.
			currentTrans.GetComponent<RectTransform> ().anchoredPosition3D =new Vector3(tempPos.x,tempPos.y,0);

		}
		if (Input.GetMouseButtonUp (0) && currentTrans != null) {
			Transform finalTrans = CheckGameSucceed ();
		
			if (finalTrans != null) {
				// Blocks input until the nested callbacks below finish.
				gameBegin = false;

					currentTrans.DOScale (0.01f,0.5f);
					Vector3 temp = Camera.main.ScreenToWorldPoint (Input.mousePosition);
					UIManager.instance.ShowParticle3D (null, new Vector3 (temp.x, temp.y, 90f), "Particle/Prefab/Sparkleyellow");
					currentTrans.DOMove (finalTrans.Find("main").position, 0.5f).OnComplete (() => {
						currentTrans.gameObject.SetActive (false);
						trainTrans.Find ("bg/" + finalTrans.name + "/main").GetComponent<Image> ().DOFade (1f, 0.5f);
					// The slot's own image becomes fully transparent while its main child fades in
					// over it.
					finalTrans.GetComponent<Image> ().color =new Color32 (255, 255, 255, 0);
					AudioPlayer.Instance.PlaySound (GameData.instance.GetRandomSuccedVoice (), 1f, 0f);
					finalTrans.Find ("main").GetComponent<Image> ().DOFade (1f, 0.5f).OnComplete (() => {
							// The voice clip depends on the lit sprite's name. For example, if
							// rightNum is 30, GenerateGame gave the lit sprite the name "10d",
							// which contains "10", so clip "10" plays; otherwise clip rightNum -
							// 20 plays.
							if (trainTrans.Find ("bg/" + finalTrans.name + "/main").GetComponent<Image> ().sprite.name.Contains ("10")) {
								AudioPlayer.Instance.PlayVoice ("10", string.Empty, 1f, 0f);
						} else {
							AudioPlayer.Instance.PlayVoice ((rightNum - 20).ToString (), string.Empty, 1f, 0f);

						}

							// With three cards, the reveals leave 2, then 1, then 0 entries, so
							// this branch runs after the third correct drop.
							if (AllchooseNum.Count == 0) {
							// Turning off the EventSystem stops UI button clicks while the train
							// leaves.
							GameObject.Find ("EventSystem").gameObject.SetActive (false);
							AudioPlayer.Instance.PlaySound ("success_sound", 1f, 0f);
							UIManager.instance.ShowParticle3D (null, Vector3.zero, "Particle/Prefab/boomstar");
							trainTrans.Find ("wheel1").GetComponent<DOTweenAnimation> ().DOPlay ();
							trainTrans.Find ("smoke").gameObject.SetActive (true);
							trainTrans.Find ("demand").gameObject.SetActive (false);
							trainTrans.GetComponent<RectTransform> ().DOAnchorPosX (1400f, 3f).SetEase (Ease.InExpo).OnComplete (() => {
								Debug.Log ("GameSucceed!!!!!");
								SceneManager.LoadScene ("FruitCut");

							});
						} else {
							currentTrans = null;
							// randomChoose still indexes the same entry inside the callback,
							// because the list changes only there.
							int randomChoose = UnityEngine.Random.Range (0, AllchooseNum.Count);
							Transform tempTrans = chooseUI.Find (AllchooseNum [randomChoose].ToString ());
							tempTrans.gameObject.SetActive (true);
							tempTrans.GetComponent<Image> ().DOFade (1f, 0.5f).OnComplete (() => {
								tempTrans.GetComponent<BoxCollider2D> ().enabled = true;
									AllchooseNum.Remove (AllchooseNum [randomChoose]);
									gameBegin = true;

							});
						}
					});
				});
			} else {
				AudioPlayer.Instance.PlayWrongButtonSound();
				// Parented back first so that firstPos, stored in chooseUI space, is applied in
				// the same space.
				currentTrans.SetParent (chooseUI);
						currentTrans.GetComponent<RectTransform> ().anchoredPosition  = firstPos;
				currentTrans = null;
			}

		}
		}
	}

	/// <summary>
	/// Builds one round. For example, if rightNum is 23, then rightIndex is 2 (carrots),
	/// rightIndex2 is 3 (potato) and wrongIndex is 4 (eggplant). The modulo wraps at the end of the
	/// list, so 30 gives 9, 0 and 1.
	/// </summary>
	void GenerateGame(){
		List<string> fruit = new List<string> {"peas","broccoli","carrots","potato","eggplant","corn","Onions","tomato","chili","mushroom"};
		rightNum = GameData.instance.GetGameNumber();
		int rightIndex = rightNum - 21;
		int rightIndex2 = (rightIndex+1) % 10;
		int wrongIndex = (rightIndex+2) % 10;
		List<int> allNum= new List<int>{ 1, 2, 3 };
		// One random slot gets the wrongIndex sprites and is the only one whose "bg" light sprites
		// are set here.
		int randomNum = UnityEngine.Random.Range (0, allNum.Count);
		trainTrans.Find (allNum [randomNum].ToString()).GetComponent<Image> ().sprite = Resources.Load <Sprite>(Texpath + "3_small/"+fruit[wrongIndex]+"_y");
		trainTrans.Find (allNum [randomNum].ToString()+ "/main").GetComponent<Image> ().sprite = Resources.Load <Sprite>(Texpath + "3_small/"+fruit[wrongIndex]+"_s");
		trainTrans.Find (allNum [randomNum].ToString()).GetComponent<Image> ().SetNativeSize ();
		trainTrans.Find (allNum [randomNum].ToString()+ "/main").GetComponent<Image> ().SetNativeSize ();
		int index = rightNum - 20;
		trainTrans.Find ("bg/" + allNum [randomNum].ToString ()).GetComponent<Image>().sprite = Resources.Load<Sprite>(Texpath + "4_trainlight/" +index.ToString()+"y");
		trainTrans.Find ("bg/" + allNum [randomNum].ToString () + "/main").GetComponent<Image>().sprite = Resources.Load<Sprite>(Texpath + "4_trainlight/" +index.ToString()+"d");
		trainTrans.Find ("bg/" + allNum [randomNum].ToString ()).GetComponent<Image> ().SetNativeSize ();
		trainTrans.Find ("bg/" + allNum [randomNum].ToString () + "/main").GetComponent<Image> ().SetNativeSize ();

		// After the removal, allNum holds the other two slots in order, and they receive the
		// rightIndex and rightIndex2 fruit.
		allNum.Remove (allNum [randomNum]);
		
		trainTrans.Find (allNum [0].ToString()).GetComponent<Image>().sprite = Resources.Load<Sprite>(Texpath +  fruit[rightIndex] + "_y");
		trainTrans.Find (allNum [0].ToString()+ "/main").GetComponent<Image> ().sprite = Resources.Load<Sprite>(Texpath +fruit[rightIndex] + "_s");
		trainTrans.Find (allNum [0].ToString()).GetComponent<Image> ().SetNativeSize ();
		trainTrans.Find (allNum [0].ToString()+ "/main").GetComponent<Image> ().SetNativeSize ();
		trainTrans.Find (allNum [1].ToString()).GetComponent<Image>().sprite = Resources.Load<Sprite>(Texpath +  fruit[rightIndex2] + "_y");
		trainTrans.Find (allNum [1].ToString()+ "/main").GetComponent<Image> ().sprite = Resources.Load<Sprite>(Texpath +fruit[rightIndex2] + "_s");
		trainTrans.Find (allNum [1].ToString()).GetComponent<Image> ().SetNativeSize ();
		trainTrans.Find (allNum [1].ToString()+ "/main").GetComponent<Image> ().SetNativeSize ();
		trainTrans.Find ("demand/txt_num").GetComponent<Text> ().text = rightNum.ToString ();


		// Cards match slots by sprite name only. Cards 1 and 2 use the same file names as the two
		// rightIndex slots, and card 3 uses the wrong slot's name, so each card fits exactly one
		// slot.
		chooseUI.Find ("1").GetComponent<Image> ().sprite = Resources.Load<Sprite>(Texpath + "1_full/" +fruit[rightIndex]+"_s");
		chooseUI.Find ("2").GetComponent<Image> ().sprite = Resources.Load<Sprite>(Texpath + "1_full/" +fruit[rightIndex2]+"_s");
		chooseUI.Find ("3").GetComponent<Image> ().sprite = Resources.Load<Sprite>(Texpath + "2_less/" +fruit[wrongIndex]+"_s");
		chooseUI.Find ("1").GetComponent<Image> ().SetNativeSize ();
		chooseUI.Find ("2").GetComponent<Image> ().SetNativeSize ();
		chooseUI.Find ("3").GetComponent<Image> ().SetNativeSize ();

		// Each collider takes its own card's native size, so the hit box matches what is drawn.
		chooseUI.Find ("1").GetComponent<BoxCollider2D> ().size = chooseUI.Find ("1").GetComponent<RectTransform>().sizeDelta;
		chooseUI.Find ("2").GetComponent<BoxCollider2D> ().size = chooseUI.Find ("2").GetComponent<RectTransform>().sizeDelta;
		chooseUI.Find ("3").GetComponent<BoxCollider2D> ().size = chooseUI.Find ("3").GetComponent<RectTransform>().sizeDelta;


		// Picks the first card to show. It is removed from AllchooseNum only after its fade-in,
		// when it becomes draggable.
		int randomChoose = UnityEngine.Random.Range (0, AllchooseNum.Count);
		Transform tempTrans = chooseUI.Find (AllchooseNum [randomChoose].ToString ());
				tempTrans.gameObject.SetActive (true);
		AudioPlayer.Instance.PlaySound ("train_sound", 1f, 0f);
		// The train slides in over 3 seconds. The bubble, door and card reveal follow in sequence,
		// and gameBegin is set only at the end.
		trainTrans.GetComponent<RectTransform>().DOAnchorPosX(0, 3f).OnComplete(()=>
			{
				trainTrans.Find("smoke").gameObject.SetActive(false);
				trainTrans.Find("wheel1").GetComponent<DOTweenAnimation>().DOPause();
				AudioPlayer.Instance.PlaySound("bubble_sound", 1f, 0f);
				trainTrans.Find("demand").GetComponent<Image>().DOFade(1f, 0.5f);
				trainTrans.Find("demand/pp").GetComponent<Image>().DOFade(1f, 0.3f);
				trainTrans.Find("demand/txt_num").GetComponent<Text>().DOFade(1f, 0.5f).OnComplete(()=>
					{
						AudioPlayer.Instance.PlaySound("warehousedoor_sound", 1f, 0f);
						transform.Find("house/door").GetComponent<Image>().DOFade(0f, 0.5f).OnComplete (() => {
				        tempTrans.GetComponent<Image> ().DOFade (1f, 0.5f).OnComplete (() => {
								transform.Find ("house/door").gameObject.SetActive (false);
							tempTrans.GetComponent<BoxCollider2D> ().enabled = true;
							AllchooseNum.Remove (AllchooseNum [randomChoose]);
							gameBegin = true;
							// GetInt returns 0 for a missing key, so the move tip appears in the
							// first three rounds and the count is stored each time.
							if(PlayerPrefs.GetInt("learnThirtyTip") < 3)
							{
								Vector3 endP = Vector3.zero;
								int tipTime = PlayerPrefs.GetInt("learnThirtyTip");
								tipTime ++;
								PlayerPrefs.SetInt("learnThirtyTip",tipTime);
								// The tip's end point is the slot whose main sprite matches the
								// card. If none matches, it stays at Vector3.zero.
								if(tempTrans.GetComponent<Image>().sprite.name == trainTrans.Find("1/main").GetComponent<Image>().sprite.name)
								{
									endP = trainTrans.Find("1/main").position;
								}
								else if(tempTrans.GetComponent<Image>().sprite.name == trainTrans.Find("2/main").GetComponent<Image>().sprite.name)
								{
									endP = trainTrans.Find("2/main").position;
								}
								else if(tempTrans.GetComponent<Image>().sprite.name == trainTrans.Find("3/main").GetComponent<Image>().sprite.name)
								{
									endP = trainTrans.Find("3/main").position;
								}
                                Tipmanager.instance.ShowMoveTip(tempTrans.position, endP);
							}
						});
						});
					});
					
				});
	}
	/// <summary>
	/// Returns the slot that the dragged card was dropped on, or null. The slot must be within 1
	/// world unit, nearer than slot 2 (slot 2 must be nearer than both others), and its main sprite
	/// name must equal the card's. For example, distances of 0.5, 0.8 and 2 with a name match on
	/// slot 1 give slot 1.
	/// </summary>
	Transform CheckGameSucceed(){
		Transform temp = null;
		float distance1 = Vector3.Distance(currentTrans.position,trainTrans.Find ("1").position);
		float distance2 = Vector3.Distance(currentTrans.position,trainTrans.Find ("2").position);
		float distance3 = Vector3.Distance(currentTrans.position,trainTrans.Find ("3").position);
		if (distance1 < distance2 && distance1 < 1f && currentTrans.GetComponent<Image>().sprite.name == trainTrans.Find ("1/main").GetComponent<Image> ().sprite.name) {
			temp = trainTrans.Find ("1");
		} else if (distance3 < distance2 && distance3 < 1f && currentTrans.GetComponent<Image>().sprite.name == trainTrans.Find ("3/main").GetComponent<Image> ().sprite.name) {
			temp = trainTrans.Find ("3");
		} else if (distance2 < distance1 && distance2 < distance3 && distance2 < 1f && currentTrans.GetComponent<Image>().sprite.name == trainTrans.Find ("2/main").GetComponent<Image> ().sprite.name) {
			temp = trainTrans.Find ("2");
		}
		return temp;

	}
	/// <summary>
	/// Leaves for the "choosenumber" scene.
	/// </summary>
	public void QuitBrnClick(Button button){
		AudioPlayer.Instance.PlayUIButtonSound ();
		SceneManager.LoadScene ("choosenumber");
	}
	/// <summary>
	/// Replays the target number's voice clip.
	/// </summary>
	public void NumSoundBtnClick(Button button){

		AudioPlayer.Instance.PlayUIButtonSound ();
		AudioPlayer.Instance.PlayVoice (rightNum.ToString(), string.Empty, 1f, 0f);
	}
	/// <summary>
	/// Stops the looping scene sounds so that they do not carry over after the scene changes.
	/// </summary>
	void OnDestroy(){
		AudioPlayer.Instance.StopSound ("train_sound");
		AudioPlayer.Instance.StopSound ("bubble_sound");
		AudioPlayer.Instance.StopSound("warehousedoor_sound");
		AudioPlayer.Instance.StopSound("right_sound");
	}

}
