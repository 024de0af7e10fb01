/*
 * Runs a counting round: the child drags one fruit type into the cart's basket slots until the
 * target number of fruits has been placed. GenerateGame picks the fruit from the target number and
 * loads a basket prefab for that number. Its children become the slots in allfruit, and the dragon
 * drives in before a demand bubble fades up. Update handles press, drag and release, and
 * GetNearFruit accepts a drop and removes the slot it fills. Each success counts aloud; once the
 * count reaches the target the dragon drives off and FruitCut loads.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
public class learntengameC : MonoBehaviour {
    public Transform drgonTrans, carTrans;
    private bool gameBegin;
    private Transform currentTrans,parentTrans;
    /// <summary>
    /// completeNum counts fruits placed so far; the round ends when it equals RightNum.
    /// </summary>
    private int completeNum,RightNum;
    private Vector2 firstPos = Vector2.zero, tempPos = Vector2.zero;
    /// <summary>
    /// Sprite name a dragged fruit must have to be accepted.
    /// </summary>
    private string rightFruit=string.Empty;
    /// <summary>
    /// Basket slots still empty; each accepted drop removes its slot so it cannot be filled twice.
    /// </summary>
    private List<Transform> allfruit=new List<Transform>();
	// Use this for initialization
	void Start () {
        AudioPlayer.Instance.PlayBgMusic(GameData.instance.GetRandomBGmusic());
        //生成场景小龙
        UIManager.instance.GenerateDrgon(drgonTrans.Find("main"),"learnTen" ,GameData.instance.GetDrgonName());
        //生成水果
        GenerateGame();
	}
    // Update is called once per frame
    void Update()
    {
        if (gameBegin)
        {
            //获取鼠标点击的物体
            if (Input.GetMouseButtonDown(0))
            {
                //发射射线获取当前点击的物体
                RaycastHit2D result = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
                //如果没有点到任何物体 则不进行操作
                if (result.collider != null && result.collider.gameObject.tag == "Drag")
                {
                    AudioPlayer.Instance.PlayUIButtonSound();
                    currentTrans = result.collider.transform;
                    parentTrans = currentTrans.parent;
                    // Hides the source's own image while its fruit is being dragged; both release
                    // branches restore it.
                    parentTrans.GetComponent<Image>().color = new Color32(255, 255, 255, 0);
                    firstPos = result.collider.GetComponent<RectTransform>().anchoredPosition;
                    // Reparents the fruit so it can move freely; the original parent is kept in
                    // parentTrans.
                    currentTrans.SetParent(transform);
                }
            }
            if (Input.GetMouseButton(0))
            {
                if (currentTrans != null)
                {
                    currentTrans.position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                    tempPos = currentTrans.GetComponent<RectTransform>().anchoredPosition;
                    // Zeroes depth so the dragged fruit stays on the UI plane.
                    currentTrans.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(tempPos.x, tempPos.y, 0);
                }
            }
            if (Input.GetMouseButtonUp(0))
            {
                if (currentTrans != null)
                {
                    Transform finalTrans = GetNearFruit();
                    if (finalTrans != null)
                    {
                        gameBegin = false;
                        completeNum++;
                        // Counts aloud, e.g. the third accepted fruit plays "3".
                        AudioPlayer.Instance.PlayVoice(completeNum.ToString(),string.Empty, 1f, 0);
                        currentTrans.DOMove(finalTrans.position, 0.5f).OnComplete(() =>
                        {
                            AudioPlayer.Instance.PlaySound(GameData.instance.GetRandomSuccedVoice());
                            // The slot is made fully opaque to show it filled, and the dragged
                            // fruit returns to its source, so the same source can be dragged
                            // again.
                            finalTrans.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
                            parentTrans.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
                            currentTrans.SetParent(parentTrans);
                            currentTrans.GetComponent<RectTransform>().anchoredPosition = firstPos;
                            currentTrans = null;
                            if (completeNum == RightNum)
                            {
                                GameObject.Find("EventSystem").gameObject.SetActive(false);
                                AudioPlayer.Instance.PlaySound("success_sound");
                                // Hides the basket prefab's own image for the exit.
                                carTrans.Find("main/maingame").GetComponent<Image>().color = new Color32(255, 255, 255, 0);
                                UIManager.instance.ShowParticle3D(null, drgonTrans.Find("shoppingcar").position, "Particle/Prefab/boomstar");
                                transform.Find("demand").gameObject.SetActive(false);
                                drgonTrans.Find("main/drgon/Animation").GetComponent<Bones2D.Armature>().animator.CrossFade("walk", 0.01f);
                                carTrans.Find("wheel1").GetComponent<DOTweenAnimation>().DOPlay();
                                carTrans.Find("wheel2").GetComponent<DOTweenAnimation>().DOPlay();
                                // The dragon drives off to the right with easing, and the next
                                // scene loads when it gets there.
                                drgonTrans.GetComponent<RectTransform>().DOAnchorPosX(1440, 4f).SetEase(Ease.InExpo).OnComplete(() => {
                                    SceneManager.LoadScene("FruitCut");
                                    Debug.Log("GameSucceed!!!!!");
                                });
                            }
                            else
                            {
                                gameBegin = true;
                            }
                        });
                    }
                    else {
                        // Failed drop: the fruit goes back to its source and the source is shown
                        // again.
                        AudioPlayer.Instance.PlayWrongButtonSound();
                        parentTrans.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
                        currentTrans.SetParent(parentTrans);
                        currentTrans.GetComponent<RectTransform>().anchoredPosition = firstPos;
                        currentTrans = null;
                    }
                }
            }
        }
    }
    /// <summary>
    /// 生成题目
    /// </summary>
    void GenerateGame() {
        //根据数字得到对应水果的名字
        List<string> allFruits = new List<string>() { "apple", "banana", "strawberry", "kiwi", "grape", "orange", "cherry", "mango", "blueberry", "peach" };
        RightNum = GameData.instance.GetGameNumber();
        // RightNum must be 1 to 10; e.g. 3 selects strawberry.
        rightFruit = allFruits[RightNum - 1];
        transform.Find("demand/txt_num").GetComponent<Text>().text = RightNum.ToString();
        //根据数字生成pyupu中的水果
        GameObject gameObj = Resources.Load<GameObject>("GamePrefab/learn10/"+RightNum.ToString());
        gameObj = Instantiate(gameObj);
       // The prefab's anchored position is read before reparenting, then reapplied with zero depth
       // once it sits under the car with unit scale.
       Vector2 initialPos= gameObj.GetComponent<RectTransform>().anchoredPosition;
          gameObj.transform.SetParent(carTrans.Find("main"));
          gameObj.transform.localScale = Vector3.one;
        gameObj.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(initialPos.x,initialPos.y,0);
        // Later looked up by this name when the round ends.
        gameObj.name="maingame";
        //获取场景中水果
        for (int i = 0; i < gameObj.transform.childCount; i++) {
            allfruit.Add(gameObj.transform.GetChild(i));
        }
        AudioPlayer.Instance.PlaySound("cart_sound");
        //DOTween开始动效
        drgonTrans.GetComponent<RectTransform>().DOAnchorPosX(0, 2).OnComplete(() => {
            drgonTrans.Find("main/drgon/Animation").GetComponent<Bones2D.Armature>().animator.CrossFade("wait", 0.01f);
            carTrans.Find("wheel1").GetComponent<DOTweenAnimation>().DOPause();
            carTrans.Find("wheel2").GetComponent<DOTweenAnimation>().DOPause();
            AudioPlayer.Instance.PlaySound("bubble_sound");
            transform.Find("demand").GetComponent<Image>().DOFade(1, 0.5f);
            transform.Find("demand/pp").GetComponent<Image>().DOFade(1, 0.3f);
            transform.Find("demand/txt_num").GetComponent<Text>().DOFade(1, 0.5f).OnComplete(() =>
            {
                gameBegin = true;
                // Shows the drag tip on the first three plays only, counted in PlayerPrefs.
                if (PlayerPrefs.GetInt("learnTenTip") < 3) {
                    int tempNum = PlayerPrefs.GetInt("learnTenTip");
                    tempNum++;
                    PlayerPrefs.SetInt("learnTenTip", tempNum);
                    Tipmanager.instance.ShowMoveTip(transform.Find("allfruit/" + RightNum.ToString()).position, carTrans.position);
                }
            });
        });
    }
    /// <summary>
    /// 得到最近水果
    /// </summary>
    /// <returns></returns>
    Transform GetNearFruit() {
        // Linear scan for the nearest remaining slot; with <= a later slot wins a distance tie.
        Transform fruitObj = allfruit[0];
        float dis = Vector3.Distance(currentTrans.position, fruitObj.position);
        for (int i = 0; i < allfruit.Count; i++)
        {
            float disTemp = Vector3.Distance(currentTrans.position, allfruit[i].position);
            if (disTemp <= dis)
            {
                dis = disTemp;
                fruitObj = allfruit[i];
            }
        }
        // Accepts only within 2 world units and only the fruit named by the target number.
        if (dis < 2 && currentTrans.GetComponent<Image>().sprite.name == rightFruit) {
            allfruit.Remove(fruitObj);
            return fruitObj;
            
        }
        return null;
    }
    public void QuitBtnClick(Button button) {
        AudioPlayer.Instance.PlayUIButtonSound();
        SceneManager.LoadScene("choosenumber");
    }
    public void PlaycurrentNumberSound() {
        // Speaks the target number.
        AudioPlayer.Instance.PlayVoice(RightNum.ToString(),string.Empty, 1f, 0);
    }
    void OnDestroy() {
        // Stops looping or pending sounds so they do not carry into the next scene.
        AudioPlayer.Instance.StopSound("cart_sound");
        AudioPlayer.Instance.StopSound("success_sound");
        AudioPlayer.Instance.StopSound("bubble_sound");
    }
}
