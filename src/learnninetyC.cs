/*
 * Runs one number-building round: after the dragon slides in, the ingredient slots under
 * chooseUI/main are revealed one at a time in random order, and the player drags each onto the
 * machine's food spot. Each placed piece plays the voice "10", except the piece named "9", which
 * plays the units of the target unless the target is 90. Once every slot is used, the machine
 * button bakes and reveals a draggable result, and dropping the cake at the dragon's mouth loads
 * the FruitCut scene. The gameBegin flag gates all drag input in Update; it is cleared while
 * tweens run and set again in their completion callbacks. The steps run in the order Start,
 * GenerateGame, Update drags, machinebtnClick, MachineShakeComplete, then the final drag.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using DG.Tweening;
using Bones2D;

public class learnninetyC : MonoBehaviour {
	public Transform chooseUI;		//选择食物装置
	public Transform drgonTrans;	//龙的组件
	public Transform machineTrans;	//机器装置
	public Transform glassTrans;	//冰块
	/// <summary>
	/// Target number from GameData; it also picks the fruit sprites, the cake sprite, the voice for
	/// piece "9" and the voice that PlayNumSound repeats.
	/// </summary>
	int rightNum;					//正解数字
	string Texpath = "Image/Game/learnninety/";	//贴图路径
	int partNum;
	/// <summary>
	/// Slot names not yet revealed. One is removed on each reveal, so an empty list means all nine
	/// pieces have been placed.
	/// </summary>
	List<int> completeNum = new List<int>{1,2,3,4,5,6,7,8,9};
	bool gameBegin;
	/// <summary>
	/// Non-null only between a mouse-down that hits a "Drag" collider and the handling of its
	/// release or placement.
	/// </summary>
	Transform currentTrans;		//当前拖动的物体
	/// <summary>
	/// Anchored position in the piece's original parent, read before reparenting, so the miss
	/// branches can put the piece back exactly where it was.
	/// </summary>
	Vector2 firstPos = Vector2.zero;
	Vector2 tempPos = Vector2.zero;
	/// <summary>
	/// Counts pieces placed as a full ten and names the next slot under food/target. Example: the
	/// third such piece goes to target "3".
	/// </summary>
	int completefood;
	/// <summary>
	/// True on the first three launches, since the stored counter goes 0→1, 1→2, 2→3. It is cleared
	/// only after the final drag tip.
	/// </summary>
	bool isshowTip;
	// Use this for initialization
	void Start () {
		if(PlayerPrefs.GetInt("learnNinetyTip")<3)
		{
			int k = PlayerPrefs.GetInt("learnNinetyTip");
			k++;
			PlayerPrefs.SetInt("learnNinetyTip",k);
			isshowTip=true;
		}
		// The lock page appears unless the full version or the current IAP item is bought, or the
		// level's PlayerPrefs value is 1.
		if(!IapManager.instance.isBuyFullversion() && !IapManager.instance.isBuyItem(GameData.instance.currentIapType.ToString()) && PlayerPrefs.GetInt(GameData.instance.currentLevel)!=1)
		{
			UIManager.instance.ShowLockPage(this.transform);
		}
		AudioPlayer.Instance.PlayBgMusic(GameData.instance.GetRandomBGmusic());
		UIManager.instance.GenerateDrgon(drgonTrans, "learnninety", GameData.instance.GetDrgonName());
		// GenerateGame runs only after the 3-second slide finishes. Until then gameBegin stays
		// false and Update ignores input.
		drgonTrans.Find("drgon").GetComponent<RectTransform>().DOAnchorPosX(-370, 3).OnComplete(delegate{
			drgonTrans.Find("drgon/Animation").GetComponent<Armature>().animator.CrossFade("hi",0.01f);
			GenerateGame();
		});
		if(LanguageManager.instance.GetLanguageName() == "ChineseSimplified")
		{
			machineTrans.Find("chinese").gameObject.SetActive(true);
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(gameBegin)
		{
			if(Input.GetMouseButtonDown(0))
			{
				// A zero-direction raycast tests only the point under the cursor. Only colliders
				// tagged "Drag" start a drag.
				RaycastHit2D hit2D = Physics2D.Raycast (Camera.main.ScreenToWorldPoint (Input.mousePosition), Vector2.zero);
				if(hit2D.collider!=null && hit2D.collider.gameObject.tag == "Drag")
				{
					AudioPlayer.Instance.PlayUIButtonSound();
					currentTrans = hit2D.collider.transform;
					firstPos = hit2D.collider.GetComponent<RectTransform>().anchoredPosition;
					// Detaches the piece from its container while it is dragged. firstPos was read
					// above, so it is still relative to the old parent.
					currentTrans.SetParent(this.transform);
					if(hit2D.collider.gameObject.name == "cake")
					{
						drgonTrans.Find("drgon/Animation").GetComponent<Armature>().animator.CrossFade("wait",0.01f);
					}
					else
					{
						drgonTrans.Find("drgon/Animation").GetComponent<Armature>().animator.CrossFade("wait",0.01f);
					}					
				}
			}
			if(Input.GetMouseButton(0))
			{
				if(currentTrans!=null)
				{
					currentTrans.position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
					tempPos = currentTrans.GetComponent<RectTransform>().anchoredPosition;
					// Keeps the piece 20 anchored units above the cursor.
					currentTrans.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(tempPos.x,tempPos.y+20f,0f);
				}
			}
			if(Input.GetMouseButtonUp(0))
			{
				if(currentTrans!=null)
				{
					if(currentTrans.name == "cake")
					{
						// The drop counts as a hit only within 2 world units of the dragon's
						// mouth.
						if(Vector3.Distance(currentTrans.position,drgonTrans.Find("drgon/mouth").position)<2)
						{
							// Disabling both gameBegin and the EventSystem stops drags and UI
							// buttons from responding while the ending plays.
							gameBegin = false;
							 GameObject.Find("EventSystem").gameObject.SetActive(false);
							 drgonTrans.Find("drgon/Animation").GetComponent<Armature>().animator.CrossFade("eat",0.01f);
							currentTrans.DOMove(drgonTrans.Find("drgon/mouth").position,0.5f);
							currentTrans.DOScale(0.01f,0.5f).OnComplete(delegate{
								AudioPlayer.Instance.PlaySound("eat_sound");
								currentTrans.gameObject.SetActive(false);
								// Chained fades of bg to full alpha set the waits: 2 s before the
								// celebration, then 3 more before FruitCut loads.
								this.transform.Find("bg").GetComponent<Image>().DOFade(1f,2).OnComplete(delegate{
									drgonTrans.Find("drgon/Animation").GetComponent<Armature>().animator.CrossFade("happy",0.01f);
									AudioPlayer.Instance.PlaySound("success_sound");
									UIManager.instance.ShowParticle3D(null,new Vector3(0,0,90),"Particle/Prefab/boomstar");
									this.transform.Find("bg").GetComponent<Image>().DOFade(1f,3).OnComplete(delegate{
										Debug.Log("GameSucceed!!!!");
										SceneManager.LoadScene("FruitCut");
									});
								});
							});
						}
						else
						{
							AudioPlayer.Instance.PlayWrongButtonSound();
							drgonTrans.Find("drgon/Animation").GetComponent<Armature>().animator.CrossFade("unhappy",0.01f);
							// A missed cake goes back under machineTrans at its stored position.
							currentTrans.SetParent(machineTrans);
							currentTrans.GetComponent<RectTransform>().anchoredPosition = firstPos;
							currentTrans = null;
						}
					}
					else
					{
						if(Vector3.Distance(currentTrans.position,machineTrans.Find("food").position)<2)
						{
							Vector3 foodPos = machineTrans.Find("food").position;
							UIManager.instance.ShowParticle3D(null,new Vector3(foodPos.x,foodPos.y,90),"Particle/Prefab/smallboomstar");
							// Input stays off until the piece lands and the next slot has slid in,
							// or, after the last piece, until the machine finishes.
							gameBegin = false;
							AudioPlayer.Instance.PlaySound(GameData.instance.GetRandomSuccedVoice());
							drgonTrans.Find("drgon/Animation").GetComponent<Armature>().animator.CrossFade("happy",0.01f);
							Vector3 targetPos = Vector3.zero;
							// Example: with rightNum 85, piece "9" plays voice "5" and goes to
							// target "10" without incrementing completefood. With 90, it is
							// treated like any other ten.
							if(currentTrans.name == "9")
							{
								if(rightNum == 90)
								{
									
									completefood++;
									targetPos = machineTrans.Find("food/target/"+completefood.ToString()).position;
									AudioPlayer.Instance.PlayVoice("10",string.Empty);
								}
								else
								{
									AudioPlayer.Instance.PlayVoice((rightNum-80).ToString(),string.Empty);
									targetPos = machineTrans.Find("food/target/10").position;
								}
							}
							else
							{
								completefood++;
								AudioPlayer.Instance.PlayVoice("10",string.Empty);
								targetPos = machineTrans.Find("food/target/"+completefood.ToString()).position;
							}
							currentTrans.DOScale(0.3f,0.5f);
							currentTrans.DOMove(targetPos,0.5f).SetEase(Ease.OutExpo).OnComplete(delegate{
								currentTrans.SetParent(machineTrans.Find("food/target"));
								// A placed piece can't be picked up and counted again.
								currentTrans.GetComponent<BoxCollider2D>().enabled = false;
								// Resets chooseUI to its start position so the DOAnchorPosY(105)
								// slide can replay for the next revealed slot.
								chooseUI.GetComponent<RectTransform>().anchoredPosition = new Vector2(137,-119);
								// Once the list is empty, gameBegin stays false. The next step
								// comes from the machine button, which is enabled here after a
								// 1-second fade.
								if(completeNum.Count == 0)
								{
									this.transform.Find("demand").gameObject.SetActive(false);
									this.transform.Find("bg").GetComponent<Image>().DOFade(1f,1).OnComplete(delegate{
										if(isshowTip)
										{
											Tipmanager.instance.ShowClickTip(machineTrans.Find("btn_machine").position);
										}
										machineTrans.Find("btn_machine").GetComponent<Button>().enabled = true;
										machineTrans.Find("door").GetComponent<Image>().color = new Color32(255,255,255,255);
										machineTrans.Find("door/door").GetComponent<Image>().color = new Color32(255,255,255,0);
										machineTrans.Find("door/door1").GetComponent<Image>().color = new Color32(255,255,255,0);
										drgonTrans.Find("drgon/Animation").GetComponent<Armature>().animator.CrossFade("wait",0.01f);
									});
								}
								else
								{
									// Picks a random remaining slot, shows it and removes it, so
									// no slot is revealed twice.
									int randomIndex = Random.Range(0,completeNum.Count);
									chooseUI.Find("main/"+completeNum[randomIndex].ToString()).gameObject.SetActive(true);
									completeNum.Remove(completeNum[randomIndex]);
									chooseUI.GetComponent<RectTransform>().DOAnchorPosY(105,1f).OnComplete(delegate{
										drgonTrans.Find("drgon/Animation").GetComponent<Armature>().animator.CrossFade("wait",0.01f);
										gameBegin = true;
									});
								}
								
								// Cleared inside the callback, not earlier, because the callback
								// reads the field. Clearing it before the tween ends would make
								// the reparent and collider lines dereference null.
								currentTrans = null;
							});
						}
						else
						{
							AudioPlayer.Instance.PlayWrongButtonSound();
							drgonTrans.Find("drgon/Animation").GetComponent<Armature>().animator.CrossFade("unhappy",0.01f);
							// A missed piece returns under chooseUI/main at its stored position.
							currentTrans.SetParent(chooseUI.Find("main"));
							currentTrans.GetComponent<RectTransform>().anchoredPosition = firstPos;
							currentTrans = null;
						}
					}
				}
			}
		}
	}
	public void QuitBtnClick(Button button)
	{
		AudioPlayer.Instance.PlayUIButtonSound();
		SceneManager.LoadScene("choosenumber");
	}
	void GenerateGame()		//游戏初始化
	{
		// The six fixed ingredients fill slots 1 to 6 whatever the target.
		List<string> foodList = new List<string>{"milk","cream","flour","water","chocolate","egg"};		//装置
		List<string> creamNames = new List<string>{"strawberry","banana","apple","kiwi","grape",
		"orange","cherry","blueberry","mango","peach"};		//奶油
		rightNum = GameData.instance.GetGameNumber();	//显示当前家出现的需求
		this.transform.Find("demand/txt_num").GetComponent<Text>().text = rightNum.ToString();	//需求
		// rightNum is expected in 81..90, giving creamnum 0..9; outside that range creamNames
		// indexing throws. Example: rightNum 85 gives creamnum 4, nextNum 5, nextNum1 6.
		int creamnum = rightNum-81;
		int nextNum = (creamnum+1)%10;
		int nextNum1 = (creamnum+2)%10;
		List<string> fullCream = new List<string>();
		fullCream.Add(creamNames[creamnum]);
		fullCream.Add(creamNames[nextNum]);
		for(int i=0;i<foodList.Count;i++)	//选项生成
		{
			chooseUI.Find("main/"+(i+1).ToString()).GetComponent<Image>().sprite = Resources.Load<Sprite>(Texpath+"1_choose/full/"+foodList[i]);
			chooseUI.Find("main/"+(i+1).ToString()).GetComponent<Image>().SetNativeSize();
		}
		// Loop runs fullCream.Count+1 times, so slots 7, 8 and 9 are filled; the last slot uses the
		// non-"full" sprite of the fruit two steps ahead.
		for(int i=0;i<=fullCream.Count;i++)
		{
			if(i<fullCream.Count)
			{
				chooseUI.Find("main/"+(i+7).ToString()).GetComponent<Image>().sprite = Resources.Load<Sprite>(Texpath+"1_choose/full/"+fullCream[i]);
			}
			else
			{
				chooseUI.Find("main/"+(i+7).ToString()).GetComponent<Image>().sprite = Resources.Load<Sprite>(Texpath+"1_choose/"+creamNames[nextNum1]);
			}
			chooseUI.Find("main/"+(i+7).ToString()).GetComponent<Image>().SetNativeSize();
		}
		// The cake uses the same fruit as slot 9. Example: rightNum 85 gives nextNum1 6, so
		// "cherry_cake".
		machineTrans.Find("cake").GetComponent<Image>().sprite = Resources.Load<Sprite>(Texpath+"2_cake/"+creamNames[nextNum1]+"_cake");//产出蛋糕样式
		// Reveals the first slot. Update reveals the rest, one after each correct placement.
		int randomIndex = Random.Range(0,completeNum.Count);
		chooseUI.Find("main/"+completeNum[randomIndex].ToString()).gameObject.SetActive(true);
		completeNum.Remove(completeNum[randomIndex]);		//随机出现题目
		AudioPlayer.Instance.PlaySound("bubble_sound");
		this.transform.Find("demand").GetComponent<Image>().DOFade(1f,0.5f);
		this.transform.Find("demand/pp").GetComponent<Image>().DOFade(1f,0.3f);
		this.transform.Find("demand/txt_num").GetComponent<Text>().DOFade(1f,0.5f);
		// Drag input starts only once the choice panel has slid into place.
		chooseUI.GetComponent<RectTransform>().DOAnchorPosY(105,1f).OnComplete(delegate{
			gameBegin = true;
			if(isshowTip)
			{
				Tipmanager.instance.ShowMoveTip(chooseUI.position,machineTrans.position);
			}
		});
	}
	/// <summary>
	/// The button disables itself, so the bake runs once. The 1 s door fade and the 3 s light fade
	/// act as waits before MachineShakeComplete.
	/// </summary>
	public void machinebtnClick(Button button)		//点击机器
	{
		AudioPlayer.Instance.PlaySound("cakedoor_sound");
		button.GetComponent<Image>().sprite = Resources.Load<Sprite>(Texpath+"button_on");
		button.GetComponent<Image>().SetNativeSize();
		button.transform.GetComponent<Button>().enabled = false;
		machineTrans.Find("door").GetComponent<Image>().DOFade(1f,1f).SetEase(Ease.OutExpo).OnComplete(delegate{
			button.GetComponent<Image>().sprite = Resources.Load<Sprite>(Texpath+"button_off");
			button.GetComponent<Image>().SetNativeSize();
			AudioPlayer.Instance.PlaySound("bake_sound1");
			machineTrans.Find("food").gameObject.SetActive(false);
			machineTrans.Find("door/light").GetComponent<Image>().color = new Color32(255,255,255,255);
			machineTrans.Find("door/light").GetComponent<Image>().DOFade(1f,3f).SetEase(Ease.OutExpo).SetEase(Ease.InExpo).OnComplete(delegate{
				MachineShakeComplete();
			});
		});
	}
	/// <summary>
	/// Swaps the door images to the open state, then shows glassTrans. Four 0.5 s yoyo loops (2 s)
	/// run before its collider is enabled and gameBegin lets the final drag start.
	/// </summary>
	public void MachineShakeComplete()
	{
		machineTrans.Find("door").GetComponent<Image>().color = new Color32(255,255,255,0);
		machineTrans.Find("door/door").GetComponent<Image>().color = new Color32(255,255,255,255);
		machineTrans.Find("door/light").GetComponent<Image>().color = new Color32(255,255,255,0);
		AudioPlayer.Instance.PlaySound("bake_sound2");
		glassTrans.gameObject.SetActive(true);
		UIManager.instance.ShowParticle3D(null,new Vector3(glassTrans.position.x,glassTrans.position.y,90), "Particle/Prefab/Sparkleyellow");
		glassTrans.DOScale(1.1f,0.5f).SetLoops(4,LoopType.Yoyo).OnComplete(delegate{
			glassTrans.GetComponent<BoxCollider2D>().enabled = true;
			gameBegin = true;
			if(isshowTip)
			{
				Tipmanager.instance.ShowMoveTip(glassTrans.position,drgonTrans.Find("drgon/mouth").position);
				// The last tip clears the flag, so no further tips appear in this round.
				isshowTip = false;
			}
		});
	}
	public void PlayNumSound(Button button)		//重复播放音效
	{
		AudioPlayer.Instance.PlayUIButtonSound();
		// Repeats the voice for the target number.
		AudioPlayer.Instance.PlayVoice(rightNum.ToString(),string.Empty);
	}
	/// <summary>
	/// Runs when the scene unloads and stops the named sounds so they do not carry into the next
	/// scene.
	/// </summary>
	void OnDestroy()
	{
		AudioPlayer.Instance.StopSound("eat_sound");
		AudioPlayer.Instance.StopSound("success_sound");
		AudioPlayer.Instance.StopSound("cakedoor_sound");
		AudioPlayer.Instance.StopSound("food_sound");
		AudioPlayer.Instance.StopSound("bake_sound2");
		AudioPlayer.Instance.StopSound("bake_sound1");
	}
}
