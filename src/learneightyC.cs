/*
 * Runs one round of a number-building minigame for a target between 71 and 80. A dragon walks in,
 * tiles appear one at a time in a tray, and each tile must be dragged onto the machine's target,
 * where it adds a ten or sets the ones digit on the machine's counters. Start triggers
 * GenerateGame after the dragon's entrance tween, and the gameBegin flag gates Update's Drag so
 * that input is ignored while tweens run. Once all eight tiles are used, the machine button runs
 * machinebtnClick, whose shake leads into MachineShakeComplete opening the door. The treat is then
 * dragged to the dragon's mouth, which ends the round and loads the next scene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class learneightyC : MonoBehaviour {


	public Transform chooseUI;

	public Transform drgonTrans;

	public Transform machineTrans;

	public Transform glassTrans;

	/// <summary>
	/// Target number from GameData; GenerateGame indexes a ten-entry list with rightNum-71, so it
	/// must lie in 71..80.
	/// </summary>
	private int rightNum;
	private string Texpath = "Image/Game/learneighty/";

	private int partNum;
	/// <summary>
	/// Tray slot names not yet revealed; each reveal removes a random entry, and an empty list
	/// means all eight tiles have been delivered.
	/// </summary>
	private List<int> completeNum = new List<int>(){1,2,3,4,5,6,7,8};


	//打开大门的时候不能拖动
	private bool gameBegin;

	//拖动的物体
	private Transform currentTrans;
	//拖动物体的位置
	private Vector2 firstPos = Vector2.zero;
	private Vector2 tempPos = Vector2.zero;

	/// <summary>
	/// True for this session when the tip counter in PlayerPrefs was below 3; MachineShakeComplete
	/// clears it after the last tip.
	/// </summary>
	private bool isshowTip;
	// Use this for initialization
	void Start () {
		//上锁
		if(!IapManager.instance.isBuyFullversion()&&!IapManager.instance.isBuyItem(GameData.instance.currentIapType.ToString())&&PlayerPrefs.GetInt(GameData.instance.currentLevel)!=1){
			// Shows the lock page unless the full version or the current IAP item was bought, or
			// the level's PlayerPrefs value equals 1.
			UIManager.instance.ShowLockPage(transform);
		}
		//播放背景音乐
		AudioPlayer.Instance.PlayBgMusic(GameData.instance.GetRandomBGmusic());

		UIManager.instance.GenerateDrgon(drgonTrans, "learneighty", GameData.instance.GetDrgonName());
		// GenerateGame waits for the dragon's three-second slide to x = -370, so no tile can be
		// dragged during the entrance.
		drgonTrans.Find("drgon").GetComponent<RectTransform>().DOAnchorPosX(-370, 3.0f).OnComplete(() => {
			drgonTrans.Find("drgon/Animation").GetComponent<Bones2D.Armature>().animator.CrossFade("hi", 0.01f);
			GenerateGame();
		});

		// Enables the Chinese label on the machine only for Simplified Chinese.
		if(LanguageManager.instance.GetLanguageName()=="ChineseSimplified"){
			machineTrans.Find("chinese").gameObject.SetActive(true);
		}

		// Counts launches in PlayerPrefs so tips appear only on the first three plays: stored
		// values 0, 1 and 2 become 1, 2 and 3 and set isshowTip.
		if(PlayerPrefs.GetInt("learnEightyTip")<3){
			int num = PlayerPrefs.GetInt("learnEightyTip");
			num = num+1;
			PlayerPrefs.SetInt("learnEightyTip",num);
			isshowTip=true;
		}

	}
	
	// Update is called once per frame
	void Update () {
		// gameBegin is cleared whenever a drop animation starts, so no tile can be grabbed or
		// moved mid-tween.
		if(gameBegin)
		{
			Drag();
		}
	}
	//返回开始
	public void QuitBtnClick(Button button)
	{
		AudioPlayer.Instance.PlayUIButtonSound();
		SceneManager.LoadScene("choosenumber");

	}
	//拖动函数
	private void Drag(){
		if(Input.GetMouseButtonDown(0))
		{
			// A zero-direction ray at the pointer's world position returns the 2D collider under
			// the cursor; only objects tagged Drag are picked up.
			RaycastHit2D hit = Physics2D.Raycast (Camera.main.ScreenToWorldPoint (Input.mousePosition),Vector2.zero);

			if (hit.collider != null && hit.collider.gameObject.tag == "Drag")
			{
				AudioPlayer.Instance.PlayUIButtonSound();
				currentTrans = hit.collider.transform;
				// Saved relative to the original parent before reparenting; a failed drop
				// reparents the tile back before restoring it, so the position matches.
				firstPos = hit.collider.GetComponent<RectTransform>().anchoredPosition;
				currentTrans.SetParent(this.transform);
				if(hit.collider.gameObject.name=="icecream")
					drgonTrans.Find("drgon/Animation").GetComponent<Bones2D.Armature>().animator.CrossFade("wait", 0.01f);
				else
					drgonTrans.Find("drgon/Animation").GetComponent<Bones2D.Armature>().animator.CrossFade("wait", 0.01f);

			}
		}

		if(Input.GetMouseButton(0) && currentTrans != null)
		{

			currentTrans.position = Camera.main.ScreenToWorldPoint (Input.mousePosition);

			tempPos = currentTrans.GetComponent<RectTransform>().anchoredPosition;
			// After snapping the tile to the cursor, lifts it 20 anchored units above the pointer.
			currentTrans.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(tempPos.x , tempPos.y + 20, 0);
		}

		if(Input.GetMouseButtonUp(0) && currentTrans != null)
		{
			if(currentTrans.name=="icecream"){
				// A drop within 2 world units of the dragon's mouth counts as feeding; anything
				// farther sends the treat back to the machine.
				if(Vector3.Distance(currentTrans.position,drgonTrans.Find("drgon/mouth").position)<2)
				{
					gameBegin = false;

					// Disabling the EventSystem blocks UI clicks for the rest of the round, since
					// the scene is about to change.
					GameObject.Find("EventSystem").gameObject.SetActive(false);

					currentTrans.DOMove(drgonTrans.Find("drgon/mouth").position, 0.5f);

					currentTrans.DOScale(0.01f, 0.5f).OnComplete(() => {
						drgonTrans.Find("drgon/Animation").GetComponent<Bones2D.Armature>().animator.CrossFade("eat", 0.01f);
						AudioPlayer.Instance.PlaySound("eat_sound", 1, 0);
						currentTrans.gameObject.SetActive(false);


						// These bg fades to full alpha chain the celebration after 2 seconds and
						// the load of FruitCut 3 seconds later.
						transform.Find("bg").GetComponent<Image>().DOFade(1, 2.0f).OnComplete(()=>{
							AudioPlayer.Instance.PlaySound("success_sound", 1, 0);
							drgonTrans.Find("drgon/Animation").GetComponent<Bones2D.Armature>().animator.CrossFade("happy", 0.01f);
							UIManager.instance.ShowParticle3D(null, new Vector3(0, 0, 90), "Particle/Prefab/boomstar");

							transform.Find("bg").GetComponent<Image>().DOFade(1, 3.0f).OnComplete(()=>{
								Debug.Log("GameSucceed!!!!");

								SceneManager.LoadScene ("FruitCut");

							});



						});

					});

				}
				else
				{
					AudioPlayer.Instance.PlayWrongButtonSound();
					//玩一个不开心的动作，重新选择
					drgonTrans.Find("drgon/Animation").GetComponent<Bones2D.Armature>().animator.CrossFade("unhappy", 0.01f);
					currentTrans.SetParent(machineTrans);
					currentTrans.GetComponent<RectTransform>().anchoredPosition = firstPos;
					currentTrans = null;
				}
			}else{
				// Any other tile must land within 2 world units of the machine target; a miss
				// reparents it to the tray and restores its saved position.
				if(Vector3.Distance(currentTrans.position, machineTrans.Find("target").position) < 2)
				{
					Vector3 targetPos = machineTrans.Find("target").position;
					UIManager.instance.ShowParticle3D(null, new Vector3(targetPos.x, targetPos.y, 90), "Particle/Prefab/smallboomstar");
					gameBegin = false;
					AudioPlayer.Instance.PlaySound("drop_sound", 1, 0);
					drgonTrans.Find("drgon/Animation").GetComponent<Bones2D.Armature>().animator.CrossFade("happy", 0.01f);

					currentTrans.DOMove(machineTrans.Find("target").position + new Vector3 (0 , 0.8f, 0), 0.5f).SetEase(Ease.OutExpo).OnComplete(() => {

							currentTrans.SetParent(machineTrans.Find("target"));
							currentTrans.GetComponent<RectTransform>().DOAnchorPosY(-100, 1.0f);

							currentTrans.DOScale(0.01f, 0.5f).OnComplete(() => {


								currentTrans.gameObject.SetActive(false);

								// Puts the tray back at (137, -119) so the next reveal slides it
								// up to y = 130 again.
								chooseUI.GetComponent<RectTransform>().anchoredPosition = new Vector2(137, -119);
								AudioPlayer.Instance.PlaySound("change_sound", 1, 0);

								// Tiles 1 to 7 each add one to the tens counter; tile 8 adds an
								// eighth ten only for 80 and otherwise writes the ones digit. For
								// 75, seven tens are added and tile 8 writes 5 to the ones
								// counter.
								if(currentTrans.name=="8"){
									if(rightNum==80){
										int i = int.Parse(machineTrans.Find("txt_Ten").GetComponent<Text>().text);
										i ++;
										machineTrans.Find("txt_Ten").GetComponent<Text>().text = i.ToString();
										AudioPlayer.Instance.PlayVoice ("10", string.Empty, 1, 0);
									}else{
										AudioPlayer.Instance.PlayVoice ((rightNum-70).ToString(), string.Empty, 1, 0);
										machineTrans.Find("txt_One").GetComponent<Text>().text = (rightNum-70).ToString();
									}

								}else{
									AudioPlayer.Instance.PlayVoice ("10", string.Empty, 1, 0);
									int i = int.Parse(machineTrans.Find("txt_Ten").GetComponent<Text>().text);
									i ++;
									machineTrans.Find("txt_Ten").GetComponent<Text>().text = i.ToString();
								}


								// With every tile used, dragging stays off and the machine button
								// is enabled, so the round continues from machinebtnClick.
								if(completeNum.Count==0){
									if(isshowTip){
										Tipmanager.instance.ShowClickTip(machineTrans.Find("btn_machine").position);
									}
									transform.Find("demand").gameObject.SetActive(false);
									machineTrans.Find("btn_machine").GetComponent<Button>().enabled = true;
									transform.Find("bg").GetComponent<Image>().DOFade(1, 1.0f).OnComplete(()=>{
										drgonTrans.Find("drgon/Animation").GetComponent<Bones2D.Armature>().animator.CrossFade("wait", 0.01f);
									});

								}else{
									// Integer Random.Range excludes the upper bound, so j is
									// always a valid index; removing by value is safe here because
									// the entries are distinct.
									int j = Random.Range(0,completeNum.Count);
									chooseUI.Find("main/"+completeNum[j]).gameObject.SetActive(true);
									completeNum.Remove(completeNum[j]);
									chooseUI.GetComponent<RectTransform>().DOAnchorPosY(130, 1.0f).OnComplete(() => {
										drgonTrans.Find("drgon/Animation").GetComponent<Bones2D.Armature>().animator.CrossFade("wait", 0.01f);
										gameBegin = true;
									});
								}



								// Cleared only at the end of the chain because the callbacks above
								// read the currentTrans field.
								currentTrans = null;
							});

					});


				}
				else
				{
					AudioPlayer.Instance.PlayWrongButtonSound();
					//玩一个不开心的动作，重新选择
					drgonTrans.Find("drgon/Animation").GetComponent<Bones2D.Armature>().animator.CrossFade("unhappy", 0.01f);
					currentTrans.SetParent(chooseUI.Find("main"));
					currentTrans.GetComponent<RectTransform>().anchoredPosition = firstPos;
					currentTrans = null;
				}

			}


		}
	}

	private void GenerateGame(){



		List<string> machineFruit= new List<string>(){"milk","cream","ice","cookie","chocolate"};
		List<string> chooseFruit= new List<string>(){"strawberry","banana","apple","kiwi","grape","orange","cherry","blueberry","mango","peach"};


		rightNum = GameData.instance.GetGameNumber();
		transform.Find("demand/txt_num").GetComponent<Text>().text = rightNum.ToString();


		// Picks three consecutive fruits from chooseFruit, wrapping past the end. For 75 these are
		// index 4 grape, 5 orange and 6 cherry; for 80 they are 9 peach, 0 strawberry and 1
		// banana.
		int machineNum=rightNum-71;
		int chooseNum=(machineNum+1)%10;
		int tipNum=(machineNum+2)%10;

		List<string> tipfruit= new List<string>();
		tipfruit.Add(chooseFruit[machineNum]);
		tipfruit.Add(chooseFruit[chooseNum]);

		for(int i = 0;i<machineFruit.Count;i++){
			chooseUI.Find("main/"+(i+1).ToString()).GetComponent<Image>().sprite = Resources.Load<Sprite>(Texpath + "1_choose/full/"+machineFruit[i]);
			chooseUI.Find("main/"+(i+1).ToString()).GetComponent<Image>().SetNativeSize();
		}
		// Loops one past tipfruit's end: slots 6 and 7 get the first two fruits' full sprites, and
		// slot 8 gets the third fruit from the plain 1_choose folder.
		for(int i = 0;i<=tipfruit.Count;i ++){
			if(i<tipfruit.Count){
				chooseUI.Find("main/"+(i+6).ToString()).GetComponent<Image>().sprite = Resources.Load<Sprite>(Texpath + "1_choose/full/"+tipfruit[i]);

			}else{
				chooseUI.Find("main/"+(i+6).ToString()).GetComponent<Image>().sprite = Resources.Load<Sprite>(Texpath + "1_choose/"+chooseFruit[tipNum]);
			}
			chooseUI.Find("main/"+(i+6).ToString()).GetComponent<Image>().SetNativeSize();

		}

		// The treat in the machine uses the same third fruit as slot 8.
		machineTrans.Find("icecream/main").GetComponent<Image>().sprite = Resources.Load<Sprite>(Texpath + "2_ice/"+chooseFruit[tipNum]+"_ice");

		// Reveals the first random tile, the same way Drag reveals each later one.
		int j = Random.Range(0,completeNum.Count);
		chooseUI.Find("main/"+completeNum[j]).gameObject.SetActive(true);
		completeNum.Remove(completeNum[j]);
		AudioPlayer.Instance.PlaySound("bubble_sound", 1, 0);
		transform.Find("demand").GetComponent<Image>().DOFade(1, 0.5f);
		transform.Find("demand/pp").GetComponent<Image>().DOFade(1, 0.5f);
		transform.Find("demand/txt_num").GetComponent<Text>().DOFade(1, 0.5f);
		// Dragging starts only once the tray finishes sliding up.
		chooseUI.GetComponent<RectTransform>().DOAnchorPosY(130, 1.0f).OnComplete(() => {
			gameBegin = true;
			if(isshowTip)
				Tipmanager.instance.ShowMoveTip(chooseUI.position,machineTrans.Find("target").position);
		});

	}

	public void machinebtnClick(Button button){
		//播放搅拌的声音，闪烁，声音停止，门打开，冰激凌移动出来
		AudioPlayer.Instance.PlaySound("mix_sound", 1, 0);
		// Disabled here so a second click cannot start another shake.
		button.transform.GetComponent<Button>().enabled = false;
		// Swaps alpha between the button image and its bg child during the shake, then swaps back
		// when it ends.
		button.GetComponent<Image>().color = new Color32(255,255,255,0);
		button.transform.Find("bg").GetComponent<Image>().color = new Color32(255,255,255,255);
		// Six 0.4-second yoyo loops to y = 15 shake the machine for 2.4 seconds before the door
		// opens.
		machineTrans.GetComponent<RectTransform>().DOAnchorPosY(15, 0.4f).SetLoops(6, LoopType.Yoyo).OnComplete(() => {
			button.GetComponent<Image>().color = new Color32(255,255,255,255);
			button.transform.Find("bg").GetComponent<Image>().color = new Color32(255,255,255,0);
			MachineShakeComplete();
		});
	}
	public void MachineShakeComplete(){

		//播放门打开的声音和动作
		UIManager.instance.ShowParticle3D(null, new Vector3(glassTrans.position.x, glassTrans.position.y, 90), "Particle/Prefab/Sparkleyellow");
		machineTrans.Find("door/door").GetComponent<RectTransform>().DOAnchorPosY(220, 1.0f).SetEase(Ease.InExpo).OnComplete(() => {
			AudioPlayer.Instance.PlaySound("food_sound", 1, 0);

			glassTrans.DOScale(1.04f, 0.5f).SetLoops(4, LoopType.Yoyo).OnComplete(() => {
				// Enabling the collider lets Drag's raycast pick up the glass, and gameBegin
				// reopens dragging for the final step.
				glassTrans.GetComponent<BoxCollider2D>().enabled = true;
				gameBegin = true;
				//引导拖动
				if(isshowTip){
					Tipmanager.instance.ShowMoveTip(glassTrans.position,drgonTrans.Find("drgon/mouth").position);
					// Clearing the flag stops any further tips in this session.
					isshowTip=false;
				}
			});

		});
	}

	public void PlayNumSound(Button button){
		// Replays the spoken target number.
		AudioPlayer.Instance.PlayVoice (rightNum.ToString(), string.Empty, 1, 0);
	}

	/// <summary>
	/// Stops these named sounds when this object is destroyed, such as on a scene load.
	/// </summary>
	void OnDestroy() {
		AudioPlayer.Instance.StopSound("eat_sound");
		AudioPlayer.Instance.StopSound("change_sound");
		AudioPlayer.Instance.StopSound("mix_sound");
		AudioPlayer.Instance.StopSound("food_sound");
	}
		
}
