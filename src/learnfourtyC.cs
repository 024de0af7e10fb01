/*
 * Runs a number-completion round: three full food cards and one partial card sit on a desk, and
 * matching cards arrive one at a time in a shopping cart pulled by the dragon. GenerateGame fills
 * both sets of sprites from the target number, and the dragon drives the first card in. Update
 * then handles press, drag and release, with CheckGameSucceed picking the desk slot that accepts
 * the card. On a correct drop the dragon drives off and returns with another random card from
 * completeNum. Once that list is empty and its last card is placed, the FruitCut scene loads.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using DG.Tweening;
using UnityEngine.UI;
using System.Linq;
public class learnfourtyC : MonoBehaviour {
    /// <summary>
    /// Target number from GameData; GenerateGame subtracts 31 from it to index the ten-entry food
    /// list, so only 31 through 40 give a valid first index.
    /// </summary>
    private int rightNum;
    public Transform deskTrans, drgonTrans, carTrans;
    private string Texpath = "Image/Game/learnFourty/";
    /// <summary>
    /// Car card numbers not yet driven in; an entry is removed only after its card arrives, so the
    /// list is empty while the last card is still waiting to be placed.
    /// </summary>
    private List<int> completeNum = new List<int>(){ 1, 2, 3, 4 };
    private bool gameBegin;
    private Transform currentTrans;
    /// <summary>
    /// firstPos is the dragged card's anchored position inside the car, restored whenever the card
    /// goes back there; tempPos is scratch space for the drag offset.
    /// </summary>
    private Vector2 firstPos = Vector2.zero, tempPos = Vector2.zero;
    /// <summary>
    /// Desk slot (1 to 4) that holds the partial card; set in GenerateGame and used for the spoken
    /// number and the tip path.
    /// </summary>
    private int partNum;
    private string TensName=string.Empty, OnesName=string.Empty;
	// Use this for initialization
	void Start () {
        AudioPlayer.Instance.PlayBgMusic("birthday");
        UIManager.instance.GenerateDrgon(drgonTrans.Find("drgon"), "learnFourty", GameData.instance.GetDrgonName());
        GenerateGame();
	}
	
	// Update is called once per frame
	void Update () {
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
                    // Remembers the picked card and its cart position, then reparents it to this
                    // object so it can move freely; both release branches put it back under the
                    // car's main node.
                    currentTrans = result.collider.transform;
                    firstPos = currentTrans.GetComponent<RectTransform>().anchoredPosition;
                    currentTrans.SetParent(transform);
                    drgonTrans.Find("drgon/drgon/Animation").GetComponent<Bones2D.Armature>().animator.CrossFade("waiting1", 0.01f);
                }
            }
            if (Input.GetMouseButton(0)) {
                if (currentTrans != null)
                {
                    // Puts the card at the pointer, then lifts it 30 anchored units so it sits
                    // above the finger.
                    currentTrans.position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                    tempPos = currentTrans.GetComponent<RectTransform>().anchoredPosition;
                    currentTrans.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(tempPos.x, tempPos.y + 30, 0);
                }
            }
            if (Input.GetMouseButtonUp(0)) {
                if (currentTrans != null)
                {
                    // Non-null only when the card was dropped near a desk slot whose inner image
                    // has the same sprite name.
                    Transform finalTrans = CheckGameSucceed();
                    if (finalTrans != null)
                    {
                        // The partial slot speaks the ones digit, e.g. rightNum 38 plays "8"; any
                        // full slot plays "10".
                        if (finalTrans.name == partNum.ToString()) { AudioPlayer.Instance.PlayVoice((rightNum-30).ToString(),string.Empty, 1f, 0); } else { AudioPlayer.Instance.PlayVoice("10", string.Empty, 1f, 0); }
                        Vector3 worldPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                        UIManager.instance.ShowParticle3D(null, new Vector3(worldPos.x, worldPos.y, 90), "Particle/Prefab/Sparkleyellow");
                        AudioPlayer.Instance.PlaySound(GameData.instance.GetRandomSuccedVoice());
                        // Input stays off until the next card has arrived or the scene changes.
                        gameBegin = false;
                        drgonTrans.Find("drgon/drgon/Animation").GetComponent<Bones2D.Armature>().animator.CrossFade("Cheer", 0.01f); 
                        currentTrans.DOScale(0.6f, 1f);
                        currentTrans.DOMove(finalTrans.Find("main").position, 1, false).SetEase(Ease.OutExpo).OnComplete(() =>
                        {
                            // After the fly-in, the cart card is hidden and reset inside the car,
                            // and the desk slot's main child is shown to stand for the placed
                            // card.
                            currentTrans.gameObject.SetActive(false);
                            currentTrans.SetParent(carTrans.Find("main"));
                            currentTrans.GetComponent<RectTransform>().anchoredPosition = firstPos;
                            currentTrans = null;
                            finalTrans.Find("main").gameObject.SetActive(true);
                            drgonTrans.Find("drgon/drgon/Animation").GetComponent<Bones2D.Armature>().animator.CrossFade("walking", 0.01f);
                            // An empty list here means no card is left to deliver, so this drop
                            // finished the round; disabling the EventSystem stops UI clicks during
                            // the finale.
                            if (completeNum.Count == 0) { AudioPlayer.Instance.PlaySound("success_sound"); UIManager.instance.ShowParticle3D(null, new Vector3(0, 0, 90), "Particle/Prefab/boomstar"); GameObject.Find("EventSystem").gameObject.SetActive(false); }
                            drgonTrans.GetComponent<RectTransform>().DOAnchorPosX(1300, 3).OnComplete(() =>
                            {
                                if (completeNum.Count == 0)
                                {
                                    Debug.Log("gameSucceed!!!!!"); SceneManager.LoadScene("FruitCut");
                            }
                                else
                                {
                                    // Jumps the dragon off the left edge so it can drive back in
                                    // with a newly chosen random card.
                                    drgonTrans.GetComponent<RectTransform>().anchoredPosition = new Vector2(-1300, -40);
                                    int tempComplete = UnityEngine.Random.Range(0, completeNum.Count);
                                    carTrans.Find("main/" + completeNum[tempComplete].ToString()).gameObject.SetActive(true);
                                    AudioPlayer.Instance.PlaySound("cart_sound");
                                    drgonTrans.GetComponent<RectTransform>().DOAnchorPosX(0, 3).OnComplete(() =>
                                    {
                                        drgonTrans.Find("drgon/drgon/Animation").GetComponent<Bones2D.Armature>().animator.CrossFade("waiting1", 0.01f);
                                        // tempComplete was picked before the tween, so this
                                        // removes the same entry whose card was just shown.
                                        completeNum.Remove(completeNum[tempComplete]);
                                        gameBegin = true;
                                    });
                                }
                            });
                        });
                    }
                    else
                    {
                        // Failed drop: the card goes back to its saved cart position and the
                        // dragon looks sad.
                        AudioPlayer.Instance.PlayWrongButtonSound();
                        drgonTrans.Find("drgon/drgon/Animation").GetComponent<Bones2D.Armature>().animator.CrossFade("sad", 0.01f);
                        currentTrans.SetParent(carTrans.Find("main"));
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
        // Order matters: the four cards are four consecutive entries, wrapping from the end back
        // to the start.
        List<string> foodNames = new List<string>() { "icecream", "cake", "juice", "milk", "doughnut", "frenchfries", "chocolate", "hamburg", "cookie", "lollipop" };
        rightNum = GameData.instance.GetGameNumber();
        // E.g. rightNum 38 gives indices 7, 8, 9 and 0: hamburg, cookie and lollipop as full
        // cards, and icecream as the partial card.
        int firRight = rightNum - 31;
        int secRight = (firRight + 1) % 10;
        int thRight = (firRight + 2) % 10;
        int frtRight = (firRight + 3) % 10;
        //生成顺序
        List<int> completeList = new List<int>() { 1, 2, 3, 4 };
        //生成完整牌
        List<string> currentFood = new List<string>() { foodNames[firRight], foodNames[secRight], foodNames[thRight] };
        // Cart slots 1 to 3 get the full cards; slot 4 gets the partial card from a different
        // folder.
        for (int i = 1; i < 4; i++) {
            carTrans.Find("main/" + i.ToString()).GetComponent<Image>().sprite = Resources.Load<Sprite>(Texpath + "2_choose/full/" + currentFood[i - 1]);
        }
        carTrans.Find("main/4").GetComponent<Image>().sprite=Resources.Load<Sprite>(Texpath + "2_choose/" + foodNames[frtRight]);
        //生成桌子上的牌（一个半牌，3个完整牌）
        int randomCompleteIndex = UnityEngine.Random.Range(1, 5);
        for (int j = 1; j < 5; j++)
        {
            if (j == randomCompleteIndex)
            {
                partNum = j;
                deskTrans.Find(j.ToString()).GetComponent<Image>().sprite = Resources.Load<Sprite>(Texpath+"1_complete/part/"+foodNames[frtRight] + "_y");
                deskTrans.Find(j.ToString() + "/main").GetComponent<Image>().sprite = Resources.Load<Sprite>(Texpath + "1_complete/part/"+foodNames[frtRight]);
            }
            else {
                // Each full food is removed once used, so the other three slots get the three full
                // cards in random order, each exactly once.
                int randomIndex = UnityEngine.Random.Range(0, currentFood.Count);
                deskTrans.Find(j.ToString()).GetComponent<Image>().sprite = Resources.Load<Sprite>(Texpath + "1_complete/full/" + currentFood[randomIndex] + "_y");
                deskTrans.Find(j.ToString() + "/main").GetComponent<Image>().sprite = Resources.Load<Sprite>(Texpath + "1_complete/full/" + currentFood[randomIndex]);
                currentFood.Remove(currentFood[randomIndex]);
            }
            // Sprites differ in size, so both images are resized to their sprite's native size.
            deskTrans.Find(j.ToString()).GetComponent<Image>().SetNativeSize();
            deskTrans.Find(j.ToString() + "/main").GetComponent<Image>().SetNativeSize();
        }
        //生成shoppingCar上的牌
        int tempComplete = UnityEngine.Random.Range(0, completeNum.Count);
        // For the first three plays, index 3 of the untouched list (car slot 4, the partial card)
        // is forced, so the tip can show the drag to partNum.
        if (PlayerPrefs.GetInt("learnFourtyTip") < 3) { tempComplete = 3; }
        transform.Find("demand/txt").GetComponent<Text>().text = rightNum.ToString();
        carTrans.Find("main/" + completeNum[tempComplete].ToString()).gameObject.SetActive(true);
        AudioPlayer.Instance.PlaySound("cart_sound");
        //DOTween动效
        drgonTrans.GetComponent<RectTransform>().DOAnchorPosX(0, 3).OnComplete(() =>
        {
            drgonTrans.Find("drgon/drgon/Animation").GetComponent<Bones2D.Armature>().animator.CrossFade("waiting1", 0.01f);
            gameBegin = true;
            if (PlayerPrefs.GetInt("learnFourtyTip") < 3) {
                int tempNum = PlayerPrefs.GetInt("learnFourtyTip");
                tempNum++;
                PlayerPrefs.SetInt("learnFourtyTip" , tempNum);
                Tipmanager.instance.ShowMoveTip(carTrans.Find("main").position, deskTrans.Find(partNum.ToString()).position);
            }
            // Removed here, after arrival, matching the order used for later cards.
            completeNum.Remove(completeNum[tempComplete]);
        });
    }
    //获得最近组装牌
    Transform CheckGameSucceed() {
        // Measures the card's distance to each desk slot, keyed by slot number 1 to 4.
        Dictionary<int,float> dis = new Dictionary<int,float>();
        for (int i = 1; i < 5; i++) {
            float tempDis = Vector3.Distance(currentTrans.position, deskTrans.Find(i.ToString()).position);
            dis.Add(i, tempDis);
        }
        // Sorts ascending so First gives the nearest slot.
        Dictionary<int, float> disAcs = dis.OrderBy(x => x.Value).ToDictionary(x => x.Key, x => x.Value);
           var obj = disAcs.First();
        // The drop counts only within 1.5 world units and when the sprite names match; otherwise
        // null sends the card back.
        if (obj.Value < 1.5f)
        {
            if (currentTrans.GetComponent<Image>().sprite.name == deskTrans.Find(obj.Key.ToString() + "/main").GetComponent<Image>().sprite.name)
            {
                return deskTrans.Find(obj.Key.ToString());
                
            }
        }
        return null;
    }
    /// <summary>
    /// 播放当前数字读音
    /// </summary>
    /// <param name="button"></param>
    public void PlayNumSound(Button button) {
        AudioPlayer.Instance.PlayUIButtonSound();
        // Speaks the whole target number.
        AudioPlayer.Instance.PlayVoice(rightNum.ToString(),string.Empty, 1f, 0);
    }
    /// <summary>
    /// 退出
    /// </summary>
    /// <param name="button"></param>
    public void QuitBtnClcik(Button button) {
        AudioPlayer.Instance.PlayUIButtonSound();
        // Leaves for the number selection scene.
        SceneManager.LoadScene("choosenumber");
    }
    void OnDestroy() {
        // Stops the cart loop so it does not keep playing after this scene is gone.
        AudioPlayer.Instance.StopSound("cart_sound");
    }
}
