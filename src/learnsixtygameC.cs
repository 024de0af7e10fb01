/*
 * Runs a drag-and-drop round for the numbers 51–60, built around a moving car and a six-cabin
 * ferris wheel. Start sets up the tip counter, the lock page, the dragon rider and the audio,
 * hooks StopCar to the car's collider event and calls GenerateGame, which assigns vegetable
 * sprites to the car slots and cabins and reveals one car slot. Input opens when the car stops.
 * Update lets the player drag the revealed piece, and CheckGameSucceed accepts it only on the
 * nearest cabin with a matching sprite. CheckGameEnd, when called, reveals the next slot, or after
 * all six it plays the finale and loads FruitCut.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using System.Linq;
using System;
using DG.Tweening;

public class learnsixtygameC : MonoBehaviour {
	public Transform carTrans;
	public Transform ferrisTrans;
	private int rightNum;
	private float timer;
	private string Texpath = "Image/Game/learnsixty/";
	private bool gameBegin;
	private int partNum;
	/// <summary>
	/// Car slot numbers not yet revealed. Each reveal removes one, and an empty list marks the
	/// round as finished.
	/// </summary>
	private List<int>completeNum = new List<int>(new int[]{1,2,3,4,5,6});
	public Transform carCollider;
	private Transform currentTrans;
	private Vector2 firstPos = Vector2.zero;
	private Vector2 tempPos = Vector2.zero;
	private Transform parentTrans;
	private Vector3 carPos = Vector3.zero;
	public Text NumTxt;
	int TipEndPos;
	bool isshowTip;
	void Start () {
        // The counter is read and then stored incremented, so the tip shows on the first three
        // plays and stays off from the fourth on.
        if (PlayerPrefs.GetInt("learnSixtyTip") < 3)
        {
            isshowTip = true;
            int tempTipnum = PlayerPrefs.GetInt("learnSixtyTip");
            tempTipnum++;
            PlayerPrefs.SetInt("learnSixtyTip", tempTipnum);
        }
        // Shows the lock page unless the full version, the current item or the level's PlayerPrefs
        // flag unlocks the level. This is the same test Lock.RefreshLock uses.
        if (!IapManager.instance.isBuyFullversion()&& !IapManager.instance.isBuyItem(GameData.instance.currentIapType.ToString())&& PlayerPrefs.GetInt(GameData.instance.currentLevel) != 1)
        {
            UIManager.instance.ShowLockPage(GameObject.Find("Canvas").transform);
        }
        GameObject drgon = Resources.Load<GameObject>("drgonPrefab/learnsixty/" + GameData.instance.GetDrgonName());
        drgon = Instantiate(drgon);

        // SetParent keeps the world position, so the prefab's own local position is reapplied
        // afterwards to seat the rider where the prefab places it on the car.
        Vector3 localPos = drgon.transform.localPosition;
        drgon.transform.SetParent(carTrans);
        drgon.transform.localScale = Vector3.one;
        drgon.transform.localPosition = localPos;

        AudioPlayer.Instance.PlayBgMusic(GameData.instance.GetRandomBGmusic());
        AudioPlayer.Instance.PlayMusic("roller_sound1", 1, true);

        // StopCar runs whenever the car reaches its collider. carPos keeps the start position so
        // CheckGameEnd can send the car back.
        carCollider.GetComponent<carCollider>().colliderSucceed += StopCar;
		carPos = carTrans.position;
		GenerateGame();
	}
	
	
	void Update () {
        if (gameBegin)
        {
            if (Input.GetMouseButtonDown(0))
            {
                // A zero-direction 2D raycast picks the collider under the pointer. Only objects
                // tagged Drag are taken, and their parent and local position are saved for a
                // snap-back.
                RaycastHit2D hit2d = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
                if (hit2d.collider != null && hit2d.collider.gameObject.tag == "Drag")
                {
                    AudioPlayer.Instance.PlayUIButtonSound();
                    currentTrans = hit2d.collider.transform;
                    parentTrans = currentTrans.parent;
                    firstPos = hit2d.collider.transform.localPosition;
                    // Sorting order 100 draws the dragged piece above the scene. A rejected drop
                    // restores 15.
                    currentTrans.GetComponent<SpriteRenderer>().sortingOrder = 100;
                }
            }
            if (Input.GetMouseButton(0) 
                && currentTrans != null)
            {
                currentTrans.position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                tempPos = currentTrans.position;
                // ScreenToWorldPoint returns the camera's z, so z is forced to 0 to keep the piece
                // in the sprites' plane.
                currentTrans.position = new Vector3(tempPos.x, tempPos.y, 0);
            }

            if (Input.GetMouseButtonUp(0)
                && currentTrans != null)
            {
                Transform finalTrans = CheckGameSucceed();

                if (finalTrans != null)
                {
                    // The part cabin plays the voice for rightNum - 50, e.g. 7 for 57. Any other
                    // cabin plays 10.
                    if (finalTrans.name == partNum.ToString())
                    {
                        AudioPlayer.Instance.PlayVoice((rightNum-50).ToString(), string.Empty);

                    }
                    else
                    {
                       
                        AudioPlayer.Instance.PlayVoice("10", string.Empty);
                    }


                    Vector3 playPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                    UIManager.instance.ShowParticle3D(null, new Vector3(playPos.x, playPos.y, 0),"Particle/Prefab/smallboomstar");
                    AudioPlayer.Instance.PlaySound(GameData.instance.GetRandomSuccedVoice());

                    // Input stays off until StopCar runs again, so no second piece can be grabbed
                    // during the animation.
                    gameBegin = false;
                    currentTrans.DOScale(0.01f,2f);
                    // After the 0.5 s move, the cabin's light fades in and the piece is hidden.
                    // The cabin's shadow turns transparent while its main sprite shows, and then
                    // the car path and wheels resume.
                    currentTrans.DOMove(finalTrans.position, 0.5f).SetEase(Ease.OutExpo).OnComplete(() => {
                        ferrisTrans.Find("bg/light/" + finalTrans.name+"/main").GetComponent<SpriteRenderer>().DOFade(1,0.5f);
                        currentTrans.gameObject.SetActive(false);
                        currentTrans = null;
                        finalTrans.Find("shadow/main").gameObject.SetActive(true);
                        finalTrans.Find("shadow").GetComponent<SpriteRenderer>().color =new Color32(255,255,255,0);
                        
                        carTrans.GetComponent<DOTweenPath>().DOPlay();
                        carTrans.Find("wheel1").GetComponent<DOTweenAnimation>().DOPlay();
                        carTrans.Find("wheel2").GetComponent<DOTweenAnimation>().DOPlay();

                        AudioPlayer.Instance.PlaySound("roller_sound2");

                       
                        
                    });
                  
                }
                else
                {
                    // A drop that CheckGameSucceed rejects returns the piece to its saved parent
                    // and local position.
                    AudioPlayer.Instance.PlayWrongButtonSound();
                    currentTrans.GetComponent<SpriteRenderer>().sortingOrder = 15;
                    currentTrans.SetParent(parentTrans);
                    currentTrans.localPosition = firstPos;
                    currentTrans = null;
                }
                
            }
        }
		
	}

	void GenerateGame()
	{
        List<string> ListVege = new List<string>(new string[] 
            {
            "peas","broccoli","carrots","potato","eggplant","corn","Onions","tomato","chili","mushroom"
            }
        );
        
        rightNum = GameData.instance.GetGameNumber();

        NumTxt.GetComponent<Text>().text = rightNum.ToString();
        // rightNum must be 51–60 so that index is 0–9. The first slot indexes the list directly,
        // and the others wrap with % 10. For example, 58 gives index 7: tomato, chili, mushroom,
        // peas and broccoli fill slots 1–5, and carrots (index 2) becomes the part piece in slot
        // 6.
        int index = rightNum - 51;
        int left1num = (index + 1) % 10;
        int left2num = (index + 2) % 10;
        int left3num = (index + 3) % 10;
        int left4num = (index + 4) % 10;
        int left5num = (index + 5) % 10;
		List<int> PartList = new List<int> (new int[]{1,2,3,4,5,6});
		List<string> Lefttemp = new List<string> (new string[]{ ListVege[index],ListVege[left1num],ListVege[left2num],ListVege[left3num],ListVege[left4num]});
		// The loop runs Count + 1 times. Slots 1–5 get full sprites, and the extra pass sets slot
		// 6 from the 3_choose folder with the sixth vegetable.
		for (int i = 0; i <= Lefttemp.Count; i++) {
			if(i<Lefttemp.Count)
			{
			carTrans.Find("main/"+ (i+1).ToString()).GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>(Texpath+"3_choose/full/"+Lefttemp[i]);
			}else if(i==Lefttemp.Count)
			{
                carTrans.Find("main/" + (i + 1).ToString()).GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>(Texpath + "3_choose/" + ListVege[left5num]);
            }
		}

		// One random cabin from 1 to 6 gets the part sprite for the sixth vegetable and the light
		// sprites for rightNum - 50. The other five cabins draw the five full vegetables at random
		// without repeats, because each draw is removed from Lefttemp.
		int partIndex = UnityEngine.Random.Range (1, 7);
		for (int i = 1; i < 7; i++) {
			if(i==partIndex)
			{
				partNum=i;
				
				ferrisTrans.Find("bg/"+i.ToString()+"/shadow").GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>(Texpath+"2_complete/part/"+ListVege[left5num]+"_y");
				ferrisTrans.Find("bg/"+i.ToString()+"/shadow/main").GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>(Texpath+"2_complete/part/"+ListVege[left5num]);

                ferrisTrans.Find("bg/light/"+i.ToString()).GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>(Texpath+"1_light/"+(rightNum-50).ToString()+"y");
                ferrisTrans.Find("bg/light/" + i.ToString() + "/main").GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>(Texpath + "1_light/" + (rightNum - 50).ToString() + "d");
            }
			else
			{
				int temp =UnityEngine.Random.Range (0, Lefttemp.Count);
                ferrisTrans.Find("bg/"+i.ToString()+"/shadow").GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>(Texpath+"2_complete/full/" + Lefttemp[temp]+"_y");
                ferrisTrans.Find("bg/"+i.ToString()+"/shadow/main").GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite> (Texpath+"2_complete/full/"+Lefttemp[temp]);
                Lefttemp.Remove(Lefttemp[temp]);
			}

		}
		// While the tip is shown, index 5 picks slot 6, the part piece, and TipEndPos points the
		// tip at that piece's cabin.
		int completenumberindex = UnityEngine.Random.Range (0, completeNum.Count);

        if (isshowTip)
        {
            completenumberindex = 5;
        }

        carTrans.Find ("main/"+completeNum[completenumberindex].ToString()).gameObject.SetActive (true);

        TipEndPos = partIndex;
		completeNum.Remove (completeNum [completenumberindex]);

        carTrans.GetComponent<DOTweenPath>().DOPlay();

    }
	

	Transform  CheckGameSucceed()
	{
		Dictionary<int,float> disDic= new Dictionary<int, float>();
		for(int i=1;i<7;i++)
		{
			// Measures from the dropped piece to each cabin centre, then sorts by distance to take
			// the nearest.
			float tempdistance = Vector3.Distance(currentTrans.position,ferrisTrans.Find("bg/"+i.ToString()).position);
			disDic.Add(i,tempdistance);
			
		}

		Dictionary<int,float> final =    disDic.OrderBy(x=> x.Value).ToDictionary(x=> x.Key, x=> x.Value);

        KeyValuePair<int, float> finalclose = final.First();
		// A drop is accepted only within 1.5 world units and only when the sprite names match. Car
		// and cabin sprites come from different folders but share the vegetable's file name, so a
		// carrots piece fits the cabin showing carrots.
		if(finalclose.Value<1.5f)
		{
            Sprite currentSprite = currentTrans.GetComponent<SpriteRenderer>().sprite;
            Sprite correctSprite = ferrisTrans.Find("bg/" + finalclose.Key.ToString() + "/shadow/main").GetComponent<SpriteRenderer>().sprite;
            if (currentSprite.name == correctSprite.name)
            {
                return ferrisTrans.Find("bg/" + finalclose.Key.ToString());
            }
		}
        return null;
	}
	void StopCar()
	{
        AudioPlayer.Instance.StopMusicByPath("roller_sound1");

        carTrans.Find ("wheel1").GetComponent<DOTweenAnimation> ().DOPause ();
		carTrans.Find ("wheel2").GetComponent<DOTweenAnimation> ().DOPause ();
		// Disabling the collider makes the stop fire once per run. CheckGameEnd re-enables it
		// after moving the car back.
		carCollider.gameObject.SetActive (false);
		carTrans.GetComponent<DOTweenPath> ().DOPause ();
		carTrans.localRotation = Quaternion.identity;
		gameBegin = true;

        if (isshowTip)
        {
            Tipmanager.instance.ShowMoveTip(this.carTrans.position, ferrisTrans.Find("bg/" + TipEndPos.ToString()).transform.position);

            isshowTip = false;
        }
    }
	public void CheckGameEnd()
	{
        // When all six slots are used, the wheel and cabins animate and the EventSystem is turned
        // off to block UI input. After BG fades in over 5 s, the FruitCut scene loads.
        if (completeNum.Count == 0 ) {

            AudioPlayer.Instance.PlaySound("wheel_sound");

            ferrisTrans.Find ("bg").GetComponent<DOTweenAnimation> ().DOPlay ();
            GameObject.Find("EventSystem").gameObject.SetActive(false);
            for(int i=1;i<7;i++)
            {
                ferrisTrans.Find("bg/" + i.ToString()).GetComponent<DOTweenAnimation>().DOPlay();
                ferrisTrans.Find("bg/light/" + i.ToString()).gameObject.SetActive(false);
            }
            UIManager.instance.ShowParticle3D(null,Vector3.zero,"Particle/Prefab/boomstar");

            carTrans.GetComponent<DOTweenPath>().DOPause();
            AudioPlayer.Instance.PlaySound("success_sound");

            transform.Find("BG").GetComponent<SpriteRenderer>().DOFade(1, 5).OnComplete(()=> {
                SceneManager.LoadScene("FruitCut");

             });

          

            Debug.Log("gameSucceed!!!!");
            
		}
		else
		{
            AudioPlayer.Instance.PlayMusic("roller_sound1", 1, true);
            carTrans.position = carPos;
            // Otherwise the car jumps back to its start, a random remaining slot is revealed and
            // removed from the list, and the collider is re-armed for the next stop.
            int randomIndex = UnityEngine.Random.Range(0, completeNum.Count);

            Debug.Log(completeNum[randomIndex]);
            carTrans.Find ("main/"+completeNum[randomIndex].ToString()).gameObject.SetActive (true);
			completeNum.Remove (completeNum[randomIndex]);

			carCollider.gameObject.SetActive (true);
		}
            
	}
	public void QuitbtnClick(Button button)
	{
        AudioPlayer.Instance.PlayUIButtonSound();

        SceneManager.LoadScene("choosenumber");
    }
	public void PlayNumSound(Button button)
	{
        AudioPlayer.Instance.PlayUIButtonSound();

        // Replays the voice for the whole number, e.g. 57, unlike the drop voice, which uses
        // rightNum - 50.
        AudioPlayer.Instance.PlayVoice(rightNum.ToString(), string.Empty);
            
    }
    private void OnDestroy()
    {
        // Stops these sounds when the object is destroyed, for example when a scene load replaces
        // it.
        AudioPlayer.Instance.StopSound("roller_sound2");
        AudioPlayer.Instance.StopSound("right_sound");
        AudioPlayer.Instance.StopMusicByPath("roller_sound1");
    }
}
