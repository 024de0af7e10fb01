/*
 * Runs a counting round for the target number rightNum: the child drags fruit items into a juice
 * machine, then drags the finished glass to a dragon. Start checks the unlock state and slides the
 * dragon in; when that tween ends it calls GenerateGame, which fills seven choice slots from
 * rightNum and reveals one at random. Update handles press, drag and release, and gameBegin gates
 * it. Each correct drop updates the machine's tens or ones text and reveals another random slot
 * until completeNum is empty, which enables the machine button. machinebtnClick and
 * MachineShakeComplete then shake the machine and unlock the glass, and dropping the glass on the
 * dragon loads the next scene.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class learnseventyC : MonoBehaviour
{
    /// <summary>
    /// Panel holding the seven draggable slots under its "main" child; it slides up to anchored y
    /// 130 to present each new slot.
    /// </summary>
    public Transform chooseUI;
    public Transform drgonTrans;
    public Transform machineTrans;
    public Transform glassTrans;

    int rightNum;
    /// <summary>
    /// Root folder under Resources for every sprite this game loads.
    /// </summary>
    string Texpath = "Image/Game/learnseventy/";
    int partNum;
    /// <summary>
    /// Slot names still to be revealed; one is drawn at random and removed for each reveal, so the
    /// machine button is enabled after the seventh drop.
    /// </summary>
    List<int> completeNum = new List<int>() { 1, 2, 3, 4, 5, 6, 7 };

    /// <summary>
    /// Only while true does Update accept any drag input; it is cleared during every animation.
    /// </summary>
    bool gameBegin;
    Transform currentTrans;
    /// <summary>
    /// Anchored position of the picked item in its original parent, used to snap it back after a
    /// wrong drop.
    /// </summary>
    Vector2 firstPos = Vector2.zero;
    Vector2 tempPos = Vector2.zero;

    /// <summary>
    /// True for the first three times the scene starts (see Start), enabling the drag and click
    /// hints.
    /// </summary>
    bool isshowTip;

    // Use this for initialization
    void Start()
    {
        // The lock page is shown unless the full version or this level's item was bought, or the
        // level's saved flag equals 1.
        if (IapManager.instance.isBuyFullversion() == false
           && IapManager.instance.isBuyItem(GameData.instance.currentIapType.ToString()) == false
           && PlayerPrefs.GetInt(GameData.instance.currentLevel) != 1)
        {
            UIManager.instance.ShowLockPage(this.transform);
        }
        AudioPlayer.Instance.PlayBgMusic(GameData.instance.GetRandomBGmusic());

        UIManager.instance.GenerateDrgon(drgonTrans, "learnseventy", GameData.instance.GetDrgonName());
        drgonTrans.Find("drgon").GetComponent<RectTransform>().DOAnchorPosX(-415, 3).OnComplete(() =>
        {
            drgonTrans.Find("drgon/Animation").GetComponent<Bones2D.Armature>().animator.CrossFade("hi", 0.01f);
            GenerateGame();
        });
        if (LanguageManager.instance.GetLanguageName() == "ChineseSimplified")
        {
            machineTrans.Find("chinese").gameObject.SetActive(true);
        }

        // The counter stops increasing at 3, so hints appear on only the first three visits.
        if (PlayerPrefs.GetInt("learnSeventyTip") < 3)
        {
            int i = PlayerPrefs.GetInt("learnSeventyTip");
            i++;
            PlayerPrefs.SetInt("learnSeventyTip", i);
            isshowTip = true;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (gameBegin)
        {
            if (Input.GetMouseButtonDown(0))
            {
                // A zero-direction raycast acts as a point test, returning the collider under the
                // cursor.
                RaycastHit2D hit2d = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
                if (hit2d.collider != null && hit2d.collider.gameObject.tag == "Drag")
                {
                    AudioPlayer.Instance.PlayUIButtonSound();
                    currentTrans = hit2d.collider.transform;
                    firstPos = hit2d.collider.GetComponent<RectTransform>().anchoredPosition;

                    // Reparenting to the root lets the item move freely over the other UI;
                    // firstPos was read first, in the old parent's space.
                    currentTrans.SetParent(this.transform);

                    if (hit2d.collider.gameObject.name == "glass")
                    {
                        drgonTrans.Find("drgon/Animation").GetComponent<Bones2D.Armature>().animator.CrossFade("wait", 0.01f);
                    }
                    else
                    {
                        drgonTrans.Find("drgon/Animation").GetComponent<Bones2D.Armature>().animator.CrossFade("wait", 0.01f);
                    }
                }
            }

            if (Input.GetMouseButton(0) && currentTrans != null)
            {
                // The item follows the cursor, raised 20 units so it sits above the finger.
                currentTrans.position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                tempPos = currentTrans.GetComponent<RectTransform>().anchoredPosition;
                currentTrans.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(tempPos.x, tempPos.y+20, 0);
            }

            if (Input.GetMouseButtonUp(0) && currentTrans != null)
            {
                if (currentTrans.name == "glass")
                {
                    // The glass counts as delivered only within 2 world units of the dragon's
                    // target point.
                    if (Vector3.Distance(currentTrans.position, drgonTrans.Find("drgon/target").position) < 2)
                    {
                        gameBegin = false;
                        // Disabling the EventSystem blocks all further UI input while the ending
                        // sequence plays.
                        GameObject.Find("EventSystem").gameObject.SetActive(false);

                        AudioPlayer.Instance.PlaySound("drink");
                        drgonTrans.Find("drgon/Animation").GetComponent<Bones2D.Armature>().animator.CrossFade("drink", 0.01f);
                        // Chain: glass moves to the mouth, juice drains to fill 0 over 1.5 s, then
                        // celebration, then the background fades in over 3 s before FruitCut
                        // loads.
                        currentTrans.DOMove(drgonTrans.Find("drgon/drink").position, 0.5f).OnComplete(() =>
                        {
                            glassTrans.Find("juice").GetComponent<Image>().DOFillAmount(0, 1.5f).OnComplete(() =>
                            {
                                drgonTrans.Find("drgon/Animation").GetComponent<Bones2D.Armature>().animator.CrossFade("happy", 0.01f);
                                AudioPlayer.Instance.PlaySound("success_sound");
                                UIManager.instance.ShowParticle3D(null, new Vector3(0, 0, 90), "Particle/Prefab/boomstar");

                                transform.Find("bg").GetComponent<Image>().DOFade(1, 3).OnComplete(() =>
                                {
                                    Debug.Log("GameSucceed!!!!");
                                    SceneManager.LoadScene("FruitCut");
                                });
                            });
                        });
                    }
                    else
                    {
                        AudioPlayer.Instance.PlayWrongButtonSound();
                        drgonTrans.Find("drgon/Animation").GetComponent<Bones2D.Armature>().animator.CrossFade("unhappy", 0.01f);
                        // A missed glass goes back under machineTrans at its saved position.
                        currentTrans.SetParent(machineTrans);
                        currentTrans.GetComponent<RectTransform>().anchoredPosition = firstPos;
                        currentTrans = null;
                    }
                }
                else if (Vector3.Distance(currentTrans.position, machineTrans.Find("target").position) < 2)
                {
                    Vector3 targetpos = machineTrans.Find("target").position;

                    UIManager.instance.ShowParticle3D(null, new Vector3(targetpos.x, targetpos.y, 90), "Particle/Prefab/smallboomstar");

                    // Input stays off until the nested tweens finish; the closures below still use
                    // currentTrans, so it is cleared only at their very end.
                    gameBegin = false;
                    AudioPlayer.Instance.PlaySound("drop_sound");
                    drgonTrans.Find("drgon/Animation").GetComponent<Bones2D.Armature>().animator.CrossFade("happy", 0.01f);
                    currentTrans.DOMove(machineTrans.Find("target").position + new Vector3(0, 0.5f, 0), 0.5f).SetEase(Ease.OutExpo).OnComplete(() =>
                    {
                        // Parenting to the target lets the item sink 100 units into the machine
                        // while it shrinks to scale 0.01, then it is hidden.
                        currentTrans.SetParent(machineTrans.Find("target"));
                        currentTrans.GetComponent<RectTransform>().DOAnchorPosY(-100, 1);
                        currentTrans.DOScale(0.01f, 0.5f).OnComplete(() =>
                        {
                            currentTrans.gameObject.SetActive(false);
                            // Resetting the panel here makes the later slide to y 130 replay from
                            // the same start.
                            chooseUI.GetComponent<RectTransform>().anchoredPosition = new Vector2(-101, -119);
                            AudioPlayer.Instance.PlaySound("change_sound");
                            // Only slot 7 holds the sprite from the single-fruit folder; the six
                            // full slots each add one ten. Example: rightNum 65 gives six tens,
                            // and slot 7 writes 5 in the ones place; at 70 slot 7 adds another ten
                            // instead.
                            if (currentTrans.name == "7")
                            {
                                if (rightNum == 70)
                                {
                                    // The tens text must already hold an integer, or int.Parse
                                    // throws.
                                    int number = int.Parse(machineTrans.Find("txt_Ten").GetComponent<Text>().text);
                                    number += 1;
                                    machineTrans.Find("txt_Ten").GetComponent<Text>().text = number.ToString();
                                    AudioPlayer.Instance.PlayVoice("10");
                                }
                                else
                                {
                                    AudioPlayer.Instance.PlayVoice((rightNum-60).ToString());
                                    machineTrans.Find("txt_One").GetComponent<Text>().text = (rightNum-60).ToString();
                                }
                            }
                            else
                            {
                                AudioPlayer.Instance.PlayVoice("10");
                                int number = int.Parse(machineTrans.Find("txt_Ten").GetComponent<Text>().text);
                                number += 1;
                                machineTrans.Find("txt_Ten").GetComponent<Text>().text = number.ToString();
                            }


                            // An empty list means all seven slots were dropped in, so the machine
                            // button becomes the next step.
                            if (completeNum.Count == 0)
                            {
                                if (isshowTip)
                                {
                                    Tipmanager.instance.ShowClickTip(machineTrans.Find("btn_machine").position);
                                }

                                transform.Find("demand").gameObject.SetActive(false);
                                machineTrans.Find("btn_machine").GetComponent<Button>().enabled = true;
                                transform.Find("bg").GetComponent<Image>().DOFade(1, 1).OnComplete(() =>
                                {
                                    drgonTrans.Find("drgon/Animation").GetComponent<Bones2D.Armature>().animator.CrossFade("wait", 0.01f);
                                });
                            }
                            else
                            {
                                // Picks a random remaining slot, shows it and removes it so it
                                // cannot be drawn again.
                                int r = Random.Range(0, completeNum.Count);
                                chooseUI.Find("main/" + completeNum[r]).gameObject.SetActive(true);
                                completeNum.Remove(completeNum[r]);

                                // Input resumes only after the new slot has slid into view.
                                chooseUI.GetComponent<RectTransform>().DOAnchorPosY(130, 1).OnComplete(()=> {
                                    drgonTrans.Find("drgon/Animation").GetComponent<Bones2D.Armature>().animator.CrossFade("wait", 0.01f);
                                    gameBegin = true;

                                });
                            }


                            currentTrans = null;
                        });
                    });
                }
                else
                {
                    AudioPlayer.Instance.PlayWrongButtonSound();
                    drgonTrans.Find("drgon/Animation").GetComponent<Bones2D.Armature>().animator.CrossFade("unhappy", 0.01f);
                    // A wrongly dropped fruit returns to the choose panel at its saved position.
                    currentTrans.SetParent(chooseUI.Find("main"));
                    currentTrans.GetComponent<RectTransform>().anchoredPosition = firstPos;
                    currentTrans = null;
                }
            }
        }
    }

    void GenerateGame()
    { 
        List<string> fruitNames = new List<string>() { "strawberry", "banana", "apple", "kiwi", "grape", "orange", "cherry", "blueberry", "mango", "peach" };
        rightNum = GameData.instance.GetGameNumber();
        transform.Find("demand/txt_num").GetComponent<Text>().text = rightNum.ToString();

        // These indices stay inside the ten fruit names only for rightNum from 61 to 70. Example:
        // rightNum 65 gives indices 4 to 9 (grape to peach) for the six full slots, and n7 = 10 %
        // 10 = 0, strawberry, for slot 7, the juice and the glass fruit.
        int n = rightNum - 61;
        int n2 = (rightNum - 60) % 10;
        int n3 = (rightNum - 59) % 10;
        int n4 = (rightNum - 58) % 10;
        int n5 = (rightNum - 57) % 10;
        int n6 = (rightNum - 56) % 10;
        int n7 = (rightNum - 55) % 10;

        List<string> choosename = new List<string>() { fruitNames[n], fruitNames[n2], fruitNames[n3], fruitNames[n4], fruitNames[n5], fruitNames[n6] };
        

        // The loop runs seven times: i 0 to 5 load full-fruit sprites into slots 1 to 6, and i 6
        // loads the n7 fruit into slot 7.
        for (int i = 0; i <= choosename.Count; i++)
        {
            if (i < choosename.Count)
            {
                chooseUI.Find("main/" + (i + 1)).GetComponent<Image>().sprite = Resources.Load<Sprite>(Texpath + "2_choose/full/" + choosename[i]);
            }
            else
            {
                chooseUI.Find("main/" + (i + 1)).GetComponent<Image>().sprite = Resources.Load<Sprite>(Texpath + "2_choose/" + fruitNames[n7]);
            }
            chooseUI.Find("main/" + (i + 1)).GetComponent<Image>().SetNativeSize();
        }

        machineTrans.Find("glass/juice").GetComponent<Image>().sprite = Resources.Load<Sprite>(Texpath + "1_juice/" + fruitNames[n7] + "_J");

        machineTrans.Find("glass/fruit").GetComponent<Image>().sprite = Resources.Load<Sprite>(Texpath + "3_fruit/" + fruitNames[n7] + "_Z");
        machineTrans.Find("glass/fruit").GetComponent<Image>().SetNativeSize();

        // Reveals the first slot; later slots are revealed after each successful drop in Update.
        int r = Random.Range(0, completeNum.Count);
        chooseUI.Find("main/" + completeNum[r]).gameObject.SetActive(true);
        completeNum.Remove(completeNum[r]);

        AudioPlayer.Instance.PlaySound("bubble_sound");
        transform.Find("demand").GetComponent<Image>().DOFade(1, 0.5f);
        transform.Find("demand/pp").GetComponent<Image>().DOFade(1, 0.3f);
        transform.Find("demand/txt_num").GetComponent<Text>().DOFade(1, 0.5f);

        // Drag input starts only once the panel has finished sliding up.
        chooseUI.GetComponent<RectTransform>().DOAnchorPosY(130, 1).OnComplete(()=> {
            gameBegin = true;
            if (isshowTip)
            {
                Tipmanager.instance.ShowMoveTip(chooseUI.position, machineTrans.Find("target").position);
            }
        });
    }

    public void QuitBtnClick(Button button)
    {
        AudioPlayer.Instance.PlayUIButtonSound();
        SceneManager.LoadScene("choosenumber");
    }

    public void machinebtnClick(Button button)
    {
        AudioPlayer.Instance.PlaySound("mix_sound");
        // The button is disabled so repeated taps cannot start a second shake.
        button.transform.GetComponent<Button>().enabled = false;
        button.GetComponent<Image>().sprite = Resources.Load<Sprite>(Texpath + "button_on");
        button.GetComponent<Image>().SetNativeSize();

        // Six yoyo loops are an even count, so the machine ends back at its starting height.
        machineTrans.GetComponent<RectTransform>().DOAnchorPosY(15, 0.4f).SetLoops(6, LoopType.Yoyo).OnComplete(() =>
        {
            button.GetComponent<Image>().sprite = Resources.Load<Sprite>(Texpath + "button_off");
            button.GetComponent<Image>().SetNativeSize();

            MachineShakeComplete();
        });
    }

    /// <summary>
    /// Runs once the shake ends: opens the door, pulses the glass, then re-enables input.
    /// </summary>
    public void MachineShakeComplete()
    {
        UIManager.instance.ShowParticle3D(null, new Vector3(glassTrans.position.x, glassTrans.position.y, 90), "Particle/Prefab/Sparkleyellow");
        machineTrans.Find("door/door").GetComponent<RectTransform>().DOAnchorPosY(280, 1).SetEase(Ease.InExpo).OnComplete(() =>
        {
            AudioPlayer.Instance.PlaySound("food_sound");
            // Four yoyo loops return the glass to its original scale.
            glassTrans.DOScale(1.04f, 0.5f).SetLoops(4, LoopType.Yoyo).OnComplete(() =>
            {
                // Turning on the collider is what lets Update's raycast pick the glass; until then
                // the glass cannot be dragged.
                glassTrans.GetComponent<BoxCollider2D>().enabled = true;
                gameBegin = true;
                if (isshowTip)
                {
                    Tipmanager.instance.ShowMoveTip(glassTrans.position, drgonTrans.Find("drgon/target").position);
                    // Clearing the flag here makes the glass hint the last hint this session.
                    isshowTip = false;
                }

            });
        });
    }

    /// <summary>
    /// Replays the spoken target number.
    /// </summary>
    public void PlayNumSound(Button button)
    {
        AudioPlayer.Instance.PlayUIButtonSound();
        AudioPlayer.Instance.PlayVoice(rightNum.ToString());
    }

    /// <summary>
    /// Stops the four machine and drop sounds this scene plays when it is destroyed.
    /// </summary>
    void OnDestroy()
    {
        AudioPlayer.Instance.StopSound("drop_sound");
        AudioPlayer.Instance.StopSound("change_sound");
        AudioPlayer.Instance.StopSound("mix_sound");
        AudioPlayer.Instance.StopSound("food_sound");
    }
}
