/*
 * Runs a drag-and-drop round with a train of five wagons and five fruit pictures in chooseUI. The
 * player drags each picture onto the wagon with the same fruit. When all five are placed, the
 * train drives off and the FruitCut scene loads. GenerateGame picks the target number, assigns
 * sprites to the choices and wagons, and slides the train in; gameBegin turns on only after those
 * intro tweens end. Update then handles press, drag and release each frame and calls
 * CheckGameSucceed to find a matching wagon.
 */
using DG.Tweening;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class learnfiftyC : MonoBehaviour
{
    /// <summary>
    /// Train root, found by path: wagons named 1 to 5 (each with a main child), plus bg, demand,
    /// smoke, allwheel and drgon.
    /// </summary>
    public Transform trainTrans;
    /// <summary>
    /// Holds five draggable choice slots named 1 to 5, each with a main child image.
    /// </summary>
    public Transform chooseUI;
    /// <summary>
    /// Target number from GameData. It must be 41 to 50, because rightNum - 41 indexes the ten-item
    /// fruit list in GenerateGame.
    /// </summary>
    private int rightNum;
    /// <summary>
    /// Name of the one wagon (1 to 4) that shows the partial fruit and the lit number.
    /// </summary>
    private int partNum;
    /// <summary>
    /// Count of fruits placed so far; the round ends when it reaches 5.
    /// </summary>
    private int completeNum;
    /// <summary>
    /// Input gate: Update ignores the mouse while this is false, which is before the intro ends and
    /// during each placement tween.
    /// </summary>
    private bool gameBegin;
    private Transform currentTrans;
    /// <summary>
    /// Slot the dragged choice came from, so a miss can put it back.
    /// </summary>
    private Transform parentTrans;
    private string Texpath = "Image/Game/learnfifty/";
    /// <summary>
    /// Choice's anchoredPosition at press time, relative to parentTrans, restored on a miss.
    /// </summary>
    private Vector2 firstPos = Vector2.zero;
    private Vector2 tempPos = Vector2.zero;

    private void Start()
    {
        AudioPlayer.Instance.PlayBgMusic(GameData.instance.GetRandomBGmusic());
	  	UIManager.instance.GenerateDrgon(trainTrans.Find("drgon"), "learnfifty", GameData.instance.GetDrgonName());
		GenerateGame();
		
    }

    private void Update()
    {
        if (gameBegin)
        {
            if (Input.GetMouseButtonDown(0))
            {
                // A ray with zero direction only tests which 2D collider lies under the cursor
                // point.
                RaycastHit2D hit2d = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
                if (hit2d.collider != null)
                {
                    if(hit2d.collider.gameObject.tag == "Drag")
                    {
                        AudioPlayer.Instance.PlayUIButtonSound();
                        currentTrans = hit2d.collider.transform;
                        parentTrans = currentTrans.parent;
                        // Read before SetParent, because anchoredPosition is relative to the
                        // current parent.
                        firstPos = hit2d.collider.GetComponent<RectTransform>().anchoredPosition;
                        // Reparents the choice to this object so it can move freely outside its
                        // slot's layout while dragged.
                        currentTrans.SetParent(this.transform);

                        trainTrans.Find("drgon/drgon/Animation").GetComponent<Bones2D.Armature>().animator.CrossFade("wait", 0.01f);
                    }
                   
                }
            }

            if (Input.GetMouseButton(0) && currentTrans != null)
            {
                // Snaps the choice to the cursor in world space, then lifts it 20 units in
                // anchored space so it sits just above the pointer.
                currentTrans.position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                tempPos = currentTrans.GetComponent<RectTransform>().anchoredPosition;
                currentTrans.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(tempPos.x, tempPos.y + 20, 0);
            }
            if (Input.GetMouseButtonUp(0) && currentTrans != null)
            {
                // Release: returns a wagon only if one is near enough and shows the same fruit;
                // otherwise null.
                Transform finalTrans = CheckGameSucceed();
                if (finalTrans != null)
                {
                    completeNum += 1;
                    // For the partial wagon, plays the voice for rightNum - 40 (for example, 43
                    // plays "3"); any other wagon plays "10".
                    if (finalTrans.name == partNum.ToString())
                    {
                        AudioPlayer.Instance.PlayVoice((rightNum - 40).ToString(), string.Empty, 1f, 0f);
                    }
                    else
                    {
                        AudioPlayer.Instance.PlayVoice("10", string.Empty, 1f, 0f);
                    }
                    Vector3 playPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                    UIManager.instance.ShowParticle3D(null, new Vector3(playPos.x, playPos.y, 90), "Particle/Prefab/Sparkleyellow");
                    AudioPlayer.Instance.PlaySound(GameData.instance.GetRandomSuccedVoice());
                    // Blocks new drags during the 2-second tween, so currentTrans still points at
                    // this choice when the callback runs.
                    gameBegin = false;
                    trainTrans.Find("drgon/drgon/Animation").GetComponent<Bones2D.Armature>().animator.CrossFade("happy", 0.01f);
                    // Shrinks the choice while it flies into the wagon.
                    currentTrans.DOScale(0.01f, 2);
                    currentTrans.DOMove(finalTrans.position, 2).SetEase(Ease.OutExpo).OnComplete(() =>
                    {
                        // Fades in the wagon's background main image.
                        trainTrans.Find("bg/" + finalTrans.name + "/main").GetComponent<Image>().DOFade(1, 0.5f);
                        currentTrans.gameObject.SetActive(false);
                        currentTrans = null;
                        finalTrans.Find("main").gameObject.SetActive(true);
                        // The wagon's own image becomes fully transparent, so only its main child
                        // shows.
                        finalTrans.GetComponent<Image>().color = new Color32(255, 255, 255, 0);
                        trainTrans.Find("drgon/drgon/Animation").GetComponent<Bones2D.Armature>().animator.CrossFade("wait", 0.01f);
                        // All five wagons are filled: run the exit sequence instead of reopening
                        // input.
                        if (completeNum == 5)
                        {
                            // Disabling the EventSystem stops UI button clicks during the exit
                            // animation.
                            GameObject.Find("EventSystem").gameObject.SetActive(false);
                            AudioPlayer.Instance.PlaySound("success_sound");
                            UIManager.instance.ShowParticle3D(null, new Vector3(0, 0, 90), "Particle/Prefab/boomstar");
                            trainTrans.Find("demand").gameObject.SetActive(false);
                            trainTrans.Find("smoke").gameObject.SetActive(true);
                            trainTrans.Find("allwheel/wheel1").GetComponent<DOTweenAnimation>().DOPlay();
                            trainTrans.Find("allwheel/wheel2").GetComponent<DOTweenAnimation>().DOPlay();
                            trainTrans.Find("allwheel/wheel3").GetComponent<DOTweenAnimation>().DOPlay();
                            trainTrans.Find("allwheel/wheel4").GetComponent<DOTweenAnimation>().DOPlay();
                            trainTrans.Find("allwheel/wheel5").GetComponent<DOTweenAnimation>().DOPlay();
                            // Drives the train off to x = 1450; the next scene loads only when
                            // that tween ends.
                            trainTrans.GetComponent<RectTransform>().DOAnchorPosX(1450, 3f).SetEase(Ease.InExpo).OnComplete(() =>
                            {
                                Debug.Log("gameSucceed!!!!!");
                                SceneManager.LoadScene("FruitCut");
                            });
                        }
                        else
                        {
                            gameBegin = true;
                        }        
                    });
                }
                else
                {
                    // Miss: too far from every wagon, or the nearest wagon holds a different
                    // fruit.
                    AudioPlayer.Instance.PlayWrongButtonSound();
                    trainTrans.Find("drgon/drgon/Animation").GetComponent<Bones2D.Armature>().animator.CrossFade("unhappy", 0.01f);

                    // Restores the slot parent first, so firstPos is applied in the original
                    // coordinate space.
                    currentTrans.SetParent(parentTrans);
                    currentTrans.GetComponent<RectTransform>().anchoredPosition = firstPos;
                    currentTrans = null;
                }
            }
        }
    }

   
    private void GenerateGame()
    {
        List<string> allfruit = new List<string> {
            "strawberry",
            "banana",
            "apple",
            "kiwi",
            "grape",
            "orange",
            "cherry",
            "blueberry",
            "mango",
            "peach"
        
        };
        // Sets up the choices and wagons from the target number, then plays the train's entry.
        rightNum = GameData.instance.GetGameNumber();
        trainTrans.Find("demand/txt_num").GetComponent<Text>().text = rightNum.ToString();
        // Takes five consecutive fruits, wrapping past the end of the list. For example, 48 gives
        // blueberry, mango, peach, strawberry and banana (index5).
        int rightIndex = rightNum - 41;
        int index2 = (rightIndex + 1) % 10;
        int index3 = (rightIndex + 2) % 10;
        int index4 = (rightIndex + 3) % 10;
        int index5 = (rightIndex + 4) % 10;
 

        // Names of the free choice slots; each one used is removed.
        List<int> allchoose = new List<int> { 1, 2, 3, 4, 5 };
        List<string> tensFruit = new List<string>();
        tensFruit.Add(allfruit[rightIndex]);
        tensFruit.Add(allfruit[index2]);
        tensFruit.Add(allfruit[index3]);
        tensFruit.Add(allfruit[index4]);
       
        // Loops Count + 1 = 5 times. The first four passes put the tensFruit fruits into random
        // free slots; the last fills the one slot still in allchoose with the index5 fruit. Its
        // main image uses 3_choose/ rather than 3_choose/full/.
        for (int i = 0; i <= tensFruit.Count; i++)
        {
            if (i < tensFruit.Count)
            {
                int index = Random.Range(0, allchoose.Count);
                chooseUI.Find(allchoose[index].ToString()).GetComponent<Image>().sprite = Resources.Load<Sprite>(Texpath + "2_complete/tree/" + tensFruit[i]);
                chooseUI.Find(allchoose[index].ToString()).GetComponent<Image>().SetNativeSize();
                chooseUI.Find(allchoose[index].ToString() + "/main").GetComponent<Image>().sprite = Resources.Load<Sprite>(Texpath + "3_choose/full/" + tensFruit[i]);
                chooseUI.Find(allchoose[index].ToString() + "/main").GetComponent<Image>().SetNativeSize();
                // Removing the used slot name means no two fruits share a slot, and allchoose[0]
                // is left as the index5 choice, which the tip uses later.
                allchoose.Remove(allchoose[index]);
            }
            else
            {
                chooseUI.Find(allchoose[0].ToString()).GetComponent<Image>().sprite = Resources.Load<Sprite>(Texpath + "2_complete/tree/" + allfruit[index5]);
                chooseUI.Find(allchoose[0].ToString()).GetComponent<Image>().SetNativeSize();
                chooseUI.Find(allchoose[0].ToString() + "/main").GetComponent<Image>().sprite = Resources.Load<Sprite>(Texpath + "3_choose/" + allfruit[index5]);
                chooseUI.Find(allchoose[0].ToString() + "/main").GetComponent<Image>().SetNativeSize();
            }
        }
        
        // The int overload of Random.Range excludes its upper bound, so rightPart is 1..4 and
        // wagon 5 always gets one of the tensFruit entries.
        int rightPart = Random.Range(1, 5);
        for (int val = 1; val < 6; val++)
        {
            if(val == rightPart)
            {
                // This wagon holds the index5 fruit as a part sprite, and its bg shows the lit
                // number rightNum - 40.
                partNum = val;
                trainTrans.Find(val.ToString()).GetComponent<Image>().sprite = Resources.Load<Sprite>(Texpath + "2_complete/part/" + allfruit[index5] + "_y");
                trainTrans.Find(val.ToString() + "/main").GetComponent<Image>().sprite = Resources.Load<Sprite>(Texpath + "2_complete/part/" + allfruit[index5]);

                trainTrans.Find("bg/" + val.ToString()).GetComponent<Image>().sprite = Resources.Load<Sprite>(Texpath + "1_light/" +(rightNum - 40).ToString() + "y");
                trainTrans.Find("bg/" + val.ToString() + "/main").GetComponent<Image>().sprite = Resources.Load<Sprite>(Texpath + "1_light/" +(rightNum - 40).ToString() + "d");
            }
            else
            {
                // Each of the four remaining wagons draws a fruit from tensFruit without replacement,
                // so every fruit in tensFruit appears on exactly one wagon.
                int index = Random.Range(0, tensFruit.Count);
                trainTrans.Find(val.ToString()).GetComponent<Image>().sprite = Resources.Load<Sprite>(Texpath + "2_complete/full/" + tensFruit[index] + "_y");
                trainTrans.Find(val.ToString() + "/main").GetComponent<Image>().sprite = Resources.Load<Sprite>(Texpath + "2_complete/full/" + tensFruit[index]);
                // Drawing without replacement uses up all four tensFruit entries across the four
                // other wagons.
                tensFruit.Remove(tensFruit[index]);
            }
            // SetNativeSize sizes each wagon image to its newly assigned sprite.
            trainTrans.Find(val.ToString()).GetComponent<Image>().SetNativeSize();
            trainTrans.Find(val.ToString() + "/main").GetComponent<Image>().SetNativeSize();

        }
        AudioPlayer.Instance.PlaySound("truck_sound");


        // Slides the train to x = 0 over 3 seconds; at the end, the wheels and smoke stop and the
        // demand bubble fades in.
        trainTrans.GetComponent<RectTransform>().DOAnchorPosX(0, 3f).OnComplete(() =>
        {
            trainTrans.Find("drgon/drgon/Animation").GetComponent<Bones2D.Armature>().animator.CrossFade("hi", 0.01f);
            trainTrans.Find("smoke").gameObject.SetActive(false);
            trainTrans.Find("allwheel/wheel1").GetComponent<DOTweenAnimation>().DOPause();
            trainTrans.Find("allwheel/wheel2").GetComponent<DOTweenAnimation>().DOPause();
            trainTrans.Find("allwheel/wheel3").GetComponent<DOTweenAnimation>().DOPause();
            trainTrans.Find("allwheel/wheel4").GetComponent<DOTweenAnimation>().DOPause();
            trainTrans.Find("allwheel/wheel5").GetComponent<DOTweenAnimation>().DOPause();
            AudioPlayer.Instance.PlaySound("bubble_sound");
            trainTrans.Find("demand").GetComponent<Image>().DOFade(1, 0.5f);
            trainTrans.Find("demand/pp").GetComponent<Image>().DOFade(1, 0.3f);
            trainTrans.Find("demand/txt_num").GetComponent<Text>().DOFade(1, 0.5f).OnComplete(() =>
            {
                // Input opens only after the number text has faded in.
                gameBegin = true;
                // GetInt gives 0 for a missing key, so the move tip shows on the first three
                // rounds. It runs from the index5 choice to the partial wagon.
                if (PlayerPrefs.GetInt("learnFiftyTip") < 3)
                {
                    int tip_num = PlayerPrefs.GetInt("learnFiftyTip");
                    tip_num += 1;
                    PlayerPrefs.SetInt("learnFiftyTip", tip_num);
                    Tipmanager.instance.ShowMoveTip(chooseUI.Find(allchoose[0].ToString()).position, trainTrans.Find(partNum.ToString()).position);
                }
            });
        });
        
    }

    /// <summary>
    /// Returns the wagon nearest the dragged choice if it is closer than 1.5 world units and shows
    /// the same fruit; otherwise null.
    /// </summary>
    private Transform CheckGameSucceed()
    {
        Dictionary<int, float> disDic = new Dictionary<int, float>();
        for(int i = 1; i < 6; i++)
        {
            float dis = Vector3.Distance(currentTrans.position, trainTrans.Find(i.ToString()).position);
            disDic.Add(i, dis);
        }
        // OrderBy is stable, so if two wagons are equally close, the lower-numbered one comes
        // first.
        Dictionary<int, float> result = disDic.OrderBy(x => x.Value).ToDictionary(x => x.Key, x => x.Value);
        var firstObjec = result.First();
        if (firstObjec.Value < 1.5f)
        {
            // Matches by sprite asset name. The choice holds a 2_complete/tree sprite and the
            // wagon main a full or part sprite, so both must come from files with the same fruit
            // name, for example "apple".
            if(currentTrans.GetComponent<Image>().sprite.name == trainTrans.Find(firstObjec.Key.ToString() + "/main").GetComponent<Image>().sprite.name)
            {
                return trainTrans.Find(firstObjec.Key.ToString());
            }
           
        }
        return null;
    }
    /// <summary>
    /// Leaves the round and returns to the choosenumber scene.
    /// </summary>
    public void QuitbtnClick(Button button)
	{
        AudioPlayer.Instance.PlayUIButtonSound();
        SceneManager.LoadScene("choosenumber");
    }
    /// <summary>
    /// Replays the spoken target number.
    /// </summary>
    public void PlayNumSound(Button button)
    {
        AudioPlayer.Instance.PlayUIButtonSound();
        AudioPlayer.Instance.PlayVoice(rightNum.ToString(), string.Empty, 1f, 0f);
    }

    /// <summary>
    /// Stops the three sounds this scene plays so they end when this object is destroyed, as on a
    /// scene load.
    /// </summary>
    private void OnDestroy()
    {
        AudioPlayer.Instance.StopSound("truck_sound");
        AudioPlayer.Instance.StopSound("bubble_sound");
        AudioPlayer.Instance.StopSound("success_sound");
    }
}
