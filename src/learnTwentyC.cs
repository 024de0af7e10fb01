/*
 * Runs a Unity counting minigame. After the dragon character slides in, a food item is shown with
 * a price taken from GameData, and the player drags coins one at a time from a purse into a
 * machine slot until the count reaches that price. Each accepted coin raises completeNum, speaks
 * the new count and lights the matching numbered slot. Once the price is paid, the food appears
 * under "light" and can be dragged to the dragon's mouth, which ends the round and loads FruitCut.
 * Update reads input only while gameBegin is true, and tween callbacks clear and restore that flag
 * so a drag can't overlap an animation; currentTrans, parentTrans and firstPos carry the dragged
 * object from press to release.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;
public class learnTwentyC : MonoBehaviour {
    public Transform drgonTrans;
    public Transform machineTrans;
    /// <summary>
    /// The price for this round, set in GenerateGame; when completeNum equals it, the food is
    /// revealed.
    /// </summary>
    int rightCoins;
	bool gameBegin;
	Transform currentTrans;
	Transform parentTrans ;
	/// <summary>
	/// Anchored position restored on release; it is zero for a coin taken from the purse, which
	/// goes back to the purse's origin and is hidden.
	/// </summary>
	Vector2 firstPos = Vector2.zero;
	Vector2 tempPos = Vector2.zero;
	int completeNum;
    // Use this for initialization
    void Start () {
		AudioPlayer.Instance.PlayBgMusic (GameData.instance.GetRandomBGmusic());
		UIManager.instance.GenerateDrgon(drgonTrans,"learnTwenty",GameData.instance.GetDrgonName());
        // The game is built only after the 2-second slide to x -320 completes, so gameBegin stays
        // false while the dragon enters.
        drgonTrans.Find("drgon").GetComponent<RectTransform>().DOAnchorPosX(-320,2f).OnComplete(() =>
        {
            drgonTrans.Find("drgon/Animation").GetComponent<Bones2D.Armature>().animator.CrossFade("hi", 0.01f);
            GenerateGame();      
        });
    }
	
	// Update is called once per frame
	void Update () {
		if (gameBegin) {
			if (Input.GetMouseButtonDown (0)) {
				RaycastHit2D hit = Physics2D.Raycast (Camera.main.ScreenToWorldPoint (Input.mousePosition), Vector2.zero);
				if (hit.collider != null) {
					// The purse's "coin" child is reparented to this object so it can move across
					// the whole scene, then shown.
					if (hit.collider.gameObject.name == "purse") {
						AudioPlayer.Instance.PlayUIButtonSound ();
						currentTrans = hit.collider.transform.Find ("coin");
						parentTrans = hit.collider.transform;
						firstPos = Vector2.zero;
						currentTrans.SetParent (transform);
						currentTrans.gameObject.SetActive (true);
					} else if (hit.collider.gameObject.tag == "Drag") {
						AudioPlayer.Instance.PlayUIButtonSound ();
						currentTrans = hit.collider.transform;
						parentTrans = currentTrans.parent;
						firstPos =  hit.collider.transform.GetComponent<RectTransform> ().anchoredPosition;
						currentTrans.SetParent (transform);
						drgonTrans.Find ("drgon/Animation").GetComponent<Bones2D.Armature> ().animator.CrossFade ("wait", 0.01f);
					}
				}
			}
			if (Input.GetMouseButton (0) && currentTrans != null) {
				// ScreenToWorldPoint returns a point at the camera's depth, so the anchored 3D
				// position is rewritten with z set to 0 to keep the element on the UI plane.
				currentTrans.position = Camera.main.ScreenToWorldPoint (Input.mousePosition);
				tempPos = currentTrans.GetComponent<RectTransform> ().anchoredPosition;
				currentTrans.GetComponent<RectTransform> ().anchoredPosition3D = new Vector3 (tempPos.x, tempPos.y, 0);
			}
			if (Input.GetMouseButtonUp (0) && currentTrans != null) {
				if (currentTrans.name == "coin") {
					// A coin counts only when it is dropped within 2.5 world units of the slot
					// opening.
					if (Vector3.Distance (currentTrans.position, machineTrans.Find ("mask/open").position) < 2.5f) {
						Vector3 worldMousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
						UIManager.instance.ShowParticle3D(null,new Vector3(worldMousePos.x,worldMousePos.y,90),"Particle/Prefab/smallboomstar");
						drgonTrans.Find ("drgon/Animation").GetComponent<Bones2D.Armature> ().animator.CrossFade ("happy", 0.01f);

					// Input stays locked until the coin's flight ends. completeNum is raised
					// before the tween, so the third coin speaks "3" and flies to "mask/open/3".
					gameBegin = false;
						completeNum++;
						AudioPlayer.Instance.PlayVoice(completeNum.ToString(),string.Empty,1);
						currentTrans.DOMove (machineTrans.Find ("mask/open/" + completeNum.ToString ()).position, 0.8f).SetEase(Ease.OutExpo).OnComplete (() => {
							currentTrans.gameObject.SetActive (false);
							AudioPlayer.Instance.PlaySound(GameData.instance.GetRandomSuccedVoice());
							machineTrans.Find ("mask/open/" + completeNum.ToString ()).GetComponent<Image> ().color = new Color32 (255, 255, 255, 255);
							// For example, with a price of 14, the fourteenth coin hides the
							// demand bubble and the purse and shows the food under light; the
							// food's collider and input reopen only when the 2-second bg fade
							// completes.
							if (completeNum == rightCoins) {
								AudioPlayer.Instance.PlaySound("food_sound");
                                UIManager.instance.ShowParticle3D(null,transform.Find("light/main").position,"Particle/Prefab/Sparkleyellow");
                                transform.Find ("demand").gameObject.SetActive (false);
								transform.Find ("purse").gameObject.SetActive (false);
								transform.Find ("light").gameObject.SetActive (true);
								transform.Find ("bg").GetComponent<Image>().DOFade (1, 2).OnComplete (() => {
									transform.Find("light/main").GetComponent<BoxCollider2D>().enabled = true;
									gameBegin = true;
								});                  
							} else {
								gameBegin = true;
							}
							// The coin is let go on every drop, the final one too, so a later press
							// that picks up nothing can't move it.
							currentTrans.SetParent (parentTrans);
							currentTrans.GetComponent<RectTransform> ().anchoredPosition = firstPos;
							currentTrans = null;
                            drgonTrans.Find("drgon/Animation").GetComponent<Bones2D.Armature>().animator.CrossFade("wait", 0.01f);
                       });
					} else {
						// A missed coin is hidden and returned to the purse without touching
						// completeNum, so the player simply tries again.
						AudioPlayer.Instance.PlayWrongButtonSound ();
						currentTrans.gameObject.SetActive (false);
						currentTrans.SetParent (parentTrans);
						currentTrans.GetComponent<RectTransform> ().anchoredPosition = firstPos;
						currentTrans = null;
					}
				} else {
					// Food dropped within 2 units of the dragon's mouth ends the round.
					if (Vector3.Distance (currentTrans.position, drgonTrans.Find ("drgon/mouth").position) < 2f) {
						// Input stays locked while the food flies into the mouth.
						gameBegin = false;
						// Disabling the EventSystem also stops UI buttons, such as quit, from
						// responding during the closing sequence.
						GameObject.Find ("EventSystem").gameObject.SetActive (false);
						currentTrans.DOMove (drgonTrans.Find ("drgon/mouth").position, 0.5f);
						currentTrans.DOScale (0.01f, 0.5f).OnComplete (() => {
							drgonTrans.Find ("drgon/Animation").GetComponent<Bones2D.Armature> ().animator.CrossFade ("eat", 0.01f);
							Debug.Log ("GameSucceed!!!!!!");
							currentTrans.gameObject.SetActive (false);
							currentTrans = null;
							AudioPlayer.Instance.PlaySound("eat_sound");
							transform.Find ("bg").GetComponent<Image>().DOFade (1, 2).OnComplete (() => {
								AudioPlayer.Instance.PlaySound ("success_sound");
								drgonTrans.Find ("drgon/Animation").GetComponent<Bones2D.Armature> ().animator.CrossFade ("happy", 0.01f);
								UIManager.instance.ShowParticle3D (null, new Vector3 (0, 0, 90), "Particle/Prefab/boomstar");
								// A second 2-second fade completes before the next scene loads.
								transform.Find ("bg").GetComponent<Image>().DOFade (1, 2).OnComplete (() => {
									SceneManager.LoadScene ("FruitCut");
								});
							});
						});

					} else {
						// Food dropped elsewhere goes back to its original parent and position,
						// and input stays open.
						AudioPlayer.Instance.PlayWrongButtonSound ();
						drgonTrans.Find ("drgon/Animation").GetComponent<Bones2D.Armature> ().animator.CrossFade ("wait", 0.01f);
						currentTrans.SetParent (parentTrans);
						currentTrans.GetComponent<RectTransform> ().anchoredPosition = firstPos;
						currentTrans = null;

                    }
				}
			}

		}

        


}

    /// <summary>
    /// Builds the round from the game number. The food sprite index is rightCoins - 11, so the ten
    /// names map to prices 11 through 20 (11 is icecream, 20 is lollipop).
    /// </summary>
    void GenerateGame() {
		List<string> foodname= new List<string>(){ "icecream","cake","juice","milk","doughnut","Frenchfries","chocolate","hamburg","cookie","lollipop" };
        rightCoins = GameData.instance.GetGameNumber ();
		int index = rightCoins - 11;
		transform.Find ("demand/main").GetComponent<Image> ().sprite = Resources.Load<Sprite> ("Image/Game/learnTwenty/" + foodname [index]);
		transform.Find ("demand/main").GetComponent<Image> ().SetNativeSize();
		transform.Find ("light/main").GetComponent<Image> ().sprite = transform.Find ("demand/main").GetComponent<Image> ().sprite;
		transform.Find ("light/main").GetComponent<Image> ().SetNativeSize();
		// Only slots 1 to rightCoins are shown, one for each coin the player must insert.
		for (int i = 1; i <= rightCoins; i++) {
			machineTrans.Find ("mask/open/" + i.ToString ()).gameObject.SetActive (true);
		}
		machineTrans.Find("txt_price").GetComponent<Text>().text = rightCoins.ToString();
        AudioPlayer.Instance.PlaySound("bubble_sound");
        transform.Find("demand/main").GetComponent<Image>().DOFade(1, .5f);
        transform.Find("demand/pp").GetComponent<Image>().DOFade(1, .3f);
        // The fades run as a chain: demand bubble, then price text, then purse, then the slot
        // slides to y -16. Only at the end of the chain are input and the purse collider enabled.
        transform.Find("demand").GetComponent<Image>().DOFade(1, .5f).OnComplete(() =>
        {
            machineTrans.Find("txt_price").GetComponent<Text>().DOFade(1, .5f).OnComplete(()=> {
                AudioPlayer.Instance.PlaySound("wallet_sound");
                transform.Find("purse").GetComponent<Image>().DOFade(1, 1).OnComplete(()=> {
                    AudioPlayer.Instance.PlaySound("cash_sound");
                    machineTrans.Find("mask/open").GetComponent<RectTransform>().DOAnchorPosY(-16, 1.0f).OnComplete(() =>
                    {
                        gameBegin = true;
                        transform.Find("purse").GetComponent<BoxCollider2D>().enabled = true;
                        //当前市tips部分

                        if (PlayerPrefs.GetInt("learnTwentyTip") < 3)
                        {
                            int tipsnum = PlayerPrefs.GetInt("learnTwentyTip", 0);
                            tipsnum = tipsnum + 1;
                            PlayerPrefs.SetInt("learnTwentyTip", tipsnum);

                            Tipmanager.instance.ShowMoveTip(transform.Find("purse").position, machineTrans.Find("mask/open").position);
                        }
                    });
                });           


            });
        });


	}
	/// <summary>
	/// Returns to the number selection scene.
	/// </summary>
	public void QuitBtnClick(Button button) {
		AudioPlayer.Instance.PlayUIButtonSound ();
        SceneManager.LoadScene ("choosenumber");

    }

	/// <summary>
	/// Stops the named sounds when this object is destroyed, for example on a scene change.
	/// </summary>
	void OnDestroy() {
		AudioPlayer.Instance.StopSound ("bubble_sound");
		AudioPlayer.Instance.StopSound ("cash_sound");
		AudioPlayer.Instance.StopSound ("food_sound");
		AudioPlayer.Instance.StopSound ("eat_sound");
		AudioPlayer.Instance.StopSound ("wallet_sound");
        AudioPlayer.Instance.StopSound("success_sound");
        AudioPlayer.Instance.StopSound("right_sound");
    }

		/// <summary>
		/// Speaks the price aloud, using the same voice clips as the per-coin count.
		/// </summary>
		public void PlayTotalCoinsSound(Button button) {
		AudioPlayer.Instance.PlayVoice (rightCoins.ToString(),string.Empty,1);
	}
}
