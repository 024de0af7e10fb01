/*
 * Runs one round of a fruit-cutting game where the player must slice only fruit of the round's
 * kind that shows the round's number. Start picks the fruit from the game number and runs a spoken
 * countdown. It then shows a guided hint on the first few plays, or goes straight to a repeating
 * spawner in which CreateFruit throws numbered fruits and bombs whose sprites mergeTexture builds.
 * While the button is held, Update collects drag points per fruit; on release it cuts or explodes
 * each fruit the stroke crossed, with CreateSlice scoring each cut and ShowState filling the
 * progress bar. Ten correct cuts stop input and all schedules and play the coin reward, and the
 * ground trigger destroys whatever falls past it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class FruitCut : MonoBehaviour
{
    public Transform fruitRoot;
    public Transform fruitSlicePrefab;
    public Transform ground;
    public Shader mergeShader;
    public Transform explode;
    public Transform process;
    public Transform secondsT;
    public Transform cutRightParticle;
    /// <summary>
    /// Overwritten in Start with the game number; it picks the round's fruit and is the number a
    /// fruit must show to count as right.
    /// </summary>
    int number = 15;
    string fruitName;
    /// <summary>
    /// Correct cuts so far; ShowState turns it into the progress fill, and reaching levelUpNumber
    /// ends the round.
    /// </summary>
    int rightNumber = 0;
    const int levelUpNumber = 10;
    /// <summary>
    /// For the drag in progress, maps each fruit the pointer has crossed to the touch points in
    /// that fruit's local space, in order; cleared on each new press.
    /// </summary>
    Dictionary<Transform, List<Vector3>> slicePos;
    /// <summary>
    /// Index 10, "bomb", is out of reach of both number % 10 in Start and the random kind pick in
    /// CreateFruit, so bombs only come from CreateFruit's separate bomb roll.
    /// </summary>
    List<string> fruitNames = new List<string>()
    {
        "cherry",
        "banana",
        "apple",
        "kiwi",
        "grape",
        "orange",
        "strawberry",
        "blueberry",
        "mango",
        "peach",
        "bomb",
    };

    /// <summary>
    /// Gives the prefix of the explosion sprites under Animation/, so every name Explode receives
    /// needs a key here or the lookup throws.
    /// </summary>
    Dictionary<string, string> fruitColors = new Dictionary<string, string>()
    {
        { "apple", "red" },
        { "banana", "yellow" },
        { "blueberry", "blue" },
        { "cherry", "red" },
        { "grape", "purple" },
        { "kiwi", "orange" },
        { "mango", "yellow" },
        { "orange", "orange" },
        { "peach", "pink" },
        { "strawberry", "red" },
        { "bomb", "bomb" },
    };

    UnityAction actionCountDown;
    /// <summary>
    /// Screen position of the last press, used to ignore a hold that has not yet moved.
    /// </summary>
    Vector3 mouseBtnDownPos = Vector3.zero;

    // Start is called before the first frame update
    void Start()
    {
        KnifeRay.gameEnd = false;
        UIManager.instance.ShowGoldPage(GameObject.Find("Canvas").transform);

        number = GameData.instance.GetGameNumber();

        // For example, number 23 gives index 3, "kiwi", and 100 gives index 0, "cherry".
        int ran = number % 10;
        fruitName = fruitNames[ran];

        // The prefab stays inactive (CreateSlice activates each copy), so inactive pieces count.
        MeshRenderer[] meshs = fruitSlicePrefab.GetComponentsInChildren<MeshRenderer>(true);
        for (int i = 0; i < meshs.Length; i++)
        {
            meshs[i].sortingOrder = 201;
            meshs[i].sortingLayerName = "GameLayer";
        }
        TriggerEvent te = ground.GetComponent<TriggerEvent>();
        te.onTriggerEnter2D += OnTriggerEventEnter;

        // Decremented before display, so the texts are 3, 2, 1 and then 0, with a voice line only
        // for 3 down to 1.
        int seconds = 4;
        secondsT.gameObject.SetActive(false);
        actionCountDown = () =>
        {
            secondsT.gameObject.SetActive(true);
            seconds--;
            secondsT.GetComponent<Text>().text = seconds.ToString();
            if (seconds > 0)
            {
                AudioPlayer.Instance.PlayVoice(seconds.ToString());
            }
            if (seconds <= 0)
            {
                // Stopping the countdown before its parent object is destroyed keeps later ticks
                // from touching secondsT.
                ScheduleManager.UnSchedule(actionCountDown);
                Object.Destroy(secondsT.parent.gameObject);
                // PlayerPrefs.GetInt returns 0 for a missing key, so the hint runs while the
                // stored count is 0 to 3, the first four plays; after that the spawner starts
                // directly.
                int showHintTimes = PlayerPrefs.GetInt("CutFruitHint");
                if(showHintTimes > 3)
                {
                    StartGenerateFruit();
                }
                else
                {
                    ShowHint();
                    showHintTimes ++;
                    PlayerPrefs.SetInt("CutFruitHint", showHintTimes);
                }
                

            }
        };
        ScheduleManager.Schedule(actionCountDown, 1f, true, 1f);

        slicePos = new Dictionary<Transform, List<Vector3>>();

        // Every child of process gets the round's small fruit picture and number picture; its
        // inner fruit image starts hidden.
        foreach (Transform item in process)
        {
            item.GetComponent<Image>().sprite = Resources.Load<Sprite>("Image/" + fruitName + "_s");
            item.GetComponent<Image>().SetNativeSize();

            item.Find("fruit").GetComponent<Image>().sprite = Resources.Load<Sprite>("Image/" + fruitName + "_s");
            item.Find("fruit").GetComponent<Image>().SetNativeSize();
            item.Find("fruit").GetComponent<Image>().enabled = false;

            item.Find("number").GetComponent<Image>().sprite = Resources.Load<Sprite>("Image/number/" + number);
            item.Find("number").GetComponent<Image>().SetNativeSize();
        }

        AudioPlayer.Instance.PlayBgMusic("fruit_bgm");

    }

    void StartGenerateFruit()
    {
        ScheduleManager.Schedule(() =>
        {
            // Integer Random.Range excludes its top value, so 0, 4 and 8 out of 0..9 give a right
            // fruit: about 30% of spawns.
            if (Random.Range(0, 10) % 4 == 0)
            {
                CreateFruit(true);
            }
            else
            {
                CreateFruit(false);

            }
        }, 0f, true, 1f);
    }

    /// <summary>
    /// Builds the same numbered right fruit CreateFruit would, but with gravity off, moves it to
    /// the world origin over one second, draws a swipe tip across it, and two seconds later
    /// restores gravity and starts the spawner.
    /// </summary>
    void ShowHint()
    {
        Transform item = Resources.Load<Transform>("Prefabs/fruits/" + fruitName);
        Transform fruit = Instantiate(item);
        fruit.parent = fruitRoot;
        fruit.localScale = Vector3.one;
        Texture back = fruit.GetComponent<SpriteRenderer>().sprite.texture;
        Texture front = Resources.Load<Texture>("Image/number/" + number);
        Texture2D tex = mergeTexture(back, front);
        fruit.GetComponent<SpriteRenderer>().sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));

        fruit.name = item.name + "_" + number;

        float xMin = fruitRoot.parent.Find("posLeft").localPosition.x;
        float xMax = fruitRoot.parent.Find("posRight").localPosition.x;
        Vector3 ranpos = fruitRoot.parent.Find("posLeft").localPosition;
        ranpos = new Vector3(Random.Range(xMin, xMax), ranpos.y, ranpos.z);
        fruit.localPosition = ranpos;

        // The prefab's gravity is kept so the last callback can restore it; a fruit cut during the
        // hint has already been destroyed by Update, hence the null test.
        float gravityScale = fruit.GetComponent<Rigidbody2D>().gravityScale;
        fruit.GetComponent<Rigidbody2D>().gravityScale = 0;
        Sequence s = DOTween.Sequence();
        s.Append(fruit.DOMove(Vector3.zero, 1f));
        s.AppendCallback(() =>
        {
            Tipmanager.instance.ShowMoveTip(fruit.position + new Vector3(-1, 1, 0), fruit.position + new Vector3(1, -1, 0));
        });
        s.AppendInterval(2f);
        s.AppendCallback(() =>
        {
            // A quit during the tip has destroyed this game, so no spawning starts.
            if (this == null)
            {
                return;
            }
            if (fruit != null)
            {
                fruit.GetComponent<Rigidbody2D>().gravityScale = gravityScale;
            }
            StartGenerateFruit();

        });
    }

    /// <summary>
    /// Leaving the scene, as QuitBtnClick does, destroys this and stops every scheduled action,
    /// including the spawner.
    /// </summary>
    private void OnDestroy()
    {
        ScheduleManager.UnScheduleAll();
    }

    // Update is called once per frame
    void Update()
    {
        // After ten correct cuts input is ignored while the end sequence plays.
        if(rightNumber>= levelUpNumber)
        {
            return;
        }
        if (Input.GetMouseButtonDown(0))
        {
            slicePos.Clear();
            mouseBtnDownPos = Input.mousePosition;
        }
        if (Input.GetMouseButton(0))
        {
            // No points are recorded until the pointer moves from the press point, so a tap alone
            // never cuts.
            if (Vector2.Distance(mouseBtnDownPos, Input.mousePosition) < 0.1f)
            {
                return;
            }

            Vector3 mousePos = Input.mousePosition;

            Vector3 touchPosition = Camera.main.ScreenToWorldPoint(mousePos);
            // A zero-direction, zero-distance ray returns the Fruit-layer colliders under the
            // point, so every fruit under the pointer collects points.
            RaycastHit2D[] hits = Physics2D.RaycastAll(touchPosition, Vector2.zero, 0f, 1 << LayerMask.NameToLayer("Fruit"));
            if (hits != null && hits.Length > 0)
            {
                foreach (RaycastHit2D hit in hits)
                {
                    // 计算触碰点于模型的相对点
                    Vector3 touchPositionInObject = hit.collider.transform.InverseTransformPoint(touchPosition);

                    List<Vector3> list = null;
                    if (slicePos.ContainsKey(hit.collider.transform))
                    {
                        list = slicePos[hit.collider.transform];
                    }
                    else
                    {
                        list = new List<Vector3>();
                        slicePos.Add(hit.collider.transform, list);
                    }
                    list.Add(touchPositionInObject);
                    // From its second point on, a fruit is held still so the rest of the stroke
                    // stays on it.
                    if (list.Count > 1)
                    {
                        hit.collider.GetComponent<Rigidbody2D>().gravityScale = 0f;
                        hit.collider.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
                    }

                }
            }
        }
        if (Input.GetMouseButtonUp(0))
        {
            List<Transform> removeList = new List<Transform>();
            // Removal is deferred to removeList because changing slicePos while enumerating it
            // would throw.
            foreach (var item in slicePos)
            {
                List<Vector3> list = item.Value;
                // A fruit touched at only one point, or whose first and last points match, is not
                // cut; its list is emptied and the fruit stays in the scene.
                if (list.Count <= 1)
                {
                    list.Clear();
                    continue;
                }
                // The cut runs from the first to the last local point and ignores the middle ones,
                // e.g. entering at (-0.5, 0.4) and leaving at (0.5, -0.4) cuts diagonally.
                Vector3 pos1 = list[0];
                Vector3 pos2 = list[list.Count - 1];
                Debug.Log("pos: " + pos1.ToString() + "; " + pos2.ToString());
                if (pos1.Equals(pos2))
                {
                    list.Clear();
                    continue;
                }
                Transform t = item.Key;

                // CreateFruit names bombs exactly "bomb"; cutting one explodes it and plays the
                // wrong sound without changing the score.
                if (t.name == "bomb")
                {
                    Explode(t.name, t.position);

                    if (rightNumber < 0)
                    {
                        rightNumber = 0;
                    }
                    AudioPlayer.Instance.PlaySound("cutwrong_sound");

                    ShowState();
                }
                else
                {
                    // CreateSlice scores the cut and places a slice object at the fruit; the
                    // fruit's merged texture goes to Slice.Cut before the fruit is hidden and then
                    // destroyed below.
                    Transform sliceT = CreateSlice(t);
                    Texture front = t.GetComponent<SpriteRenderer>().sprite.texture;
                    sliceT.GetComponent<Slice>().Cut(front, pos1, pos2);
                    t.gameObject.SetActive(false);
                }

                removeList.Add(t);
                list.Clear();
            }

            foreach (var item in removeList)
            {
                slicePos.Remove(item);
                Object.Destroy(item.gameObject);
            }

            // Checked once per release after every fruit in the stroke is handled, so several
            // right fruits in one stroke can end the round together.
            if(rightNumber >= levelUpNumber)
            {
                KnifeRay.gameEnd = true;
                // Clearing all schedules also stops the spawner before the reward coroutine is
                // scheduled.
                ScheduleManager.UnScheduleAll();
                ScheduleManager.Schedule(()=> {
                    StartCoroutine(PlayEndGameAnimation());

                }, 1f, false, 1f);
            }
        }
    }

    private void ShowState()
    {
        // Example: 3 right cuts give a fill of 0.3; the 1f factor avoids integer division, which
        // would give 0 until the round ends.
        process.GetComponent<Image>().fillAmount = rightNumber * 1f / levelUpNumber;
    }

    Transform CreateSlice(Transform item)
    {
        // CreateFruit and ShowHint name fruits kind_number, e.g. "kiwi_23" splits into "kiwi" and
        // "23"; a name without '_' skips scoring but still explodes and gets a slice.
        string[] strings = item.name.Split('_');
        if (strings.Length > 1)
        {
            // 这里是判断答案是否正确的，
            if (strings[0] == fruitName && strings[1] == number.ToString())
            {
                Debug.Log("right");
                rightNumber++;

                AudioPlayer.Instance.PlaySound("cutright_sound");

                // The particle copy waits half a second, flies to process child "1" and is
                // destroyed on arrival; the second sound is not part of the sequence, so it plays
                // at once.
                Transform particle = Instantiate(cutRightParticle);
                particle.parent = cutRightParticle.parent;
                particle.GetComponent<Particle2DSystem>().Play();
                particle.position = item.position;

                Sequence s = DOTween.Sequence();
                s.AppendInterval(0.5f);
                AudioPlayer.Instance.PlaySound("cutright_sound2", 1, .5f);
                s.Append(particle.DOMove(process.Find("1").position, 0.5f));
                s.AppendCallback(() =>
                {
                    Destroy(particle.gameObject);
                });

                ShowState();

            }
            else
            {
                Debug.Log("wrong");
                AudioPlayer.Instance.PlaySound("cutwrong_sound");

                if (rightNumber < 0)
                {
                    rightNumber = 0;
                }
                ShowState();
            }

        }
        // Only the part before '_' is passed, so the explosion color follows the fruit kind, e.g.
        // "kiwi" gives the "orange" frames.
        Explode(strings[0], item.position);
        // The copy takes the prefab's parent, local placement and scale, then moves to the fruit's
        // world position.
        Transform t = Instantiate(fruitSlicePrefab);
        t.parent = fruitSlicePrefab.parent;
        t.localPosition = fruitSlicePrefab.localPosition;
        t.localScale = fruitSlicePrefab.localScale;
        t.gameObject.SetActive(true);
        t.position = item.position;

        return t;
    }

    /// <summary>
    /// 将两个 Texture 进行合并
    /// </summary>
    /// <param name="backTexture">背景 Texture</param>
    /// <param name="frontTexture">前景 Texture</param>
    /// <returns></returns>
    Texture2D mergeTexture(Texture backTexture, Texture frontTexture)
    {
        // Draws the back texture over a render texture of its own size, draws the front centered
        // on it through mergeShader, then reads the result into a new Texture2D. Example: a
        // 256x256 back with a 128x64 front puts the front's corner at (64, 96).
        int width = backTexture.width;
        int height = backTexture.height;
        RenderTexture rt = new RenderTexture(width, height, 0);

        Material mat = new Material(mergeShader);

        GL.PushMatrix();
        // The pixel matrix spans 0..width and 0..height with y running downward, so the rects
        // below are in render-texture pixels.
        GL.LoadPixelMatrix(0, width, height, 0);
        // rt must stay active through ReadPixels, which copies from the active render target, and
        // is reset only after it.
        RenderTexture.active = rt;
        Rect r = new Rect(0, 0, width, height);
        Graphics.DrawTexture(r, backTexture);
        Rect r2 = new Rect((width - frontTexture.width) / 2f, (height - frontTexture.height) / 2f, frontTexture.width, frontTexture.height);
        Graphics.DrawTexture(r2, frontTexture, mat);
        GL.PopMatrix();

        Texture2D img = new Texture2D(width, height, TextureFormat.ARGB32, false);
        img.ReadPixels(r, 0, 0);
        img.Apply();
        RenderTexture.active = null;
        // Only img is kept; it is destroyed with the fruit or slice that shows it.
        Object.Destroy(rt);
        Object.Destroy(mat);

        return img;
    }

    /// <summary>
    /// Keeps the tens digit and adds a units digit from 1 to 9, e.g. 23 gives 21 to 29 and 100
    /// gives 91 to 99; the result can equal the round's number.
    /// </summary>
    int GetRandomNumber(int number)
    {
        if(number == 100)
        {
            return 90 + Random.Range(1, 10);
        }
        int ten = number / 10;
        return ten * 10 + Random.Range(1, 10);
    }

    void CreateFruit(bool right)
    {
        string name = fruitName;
        int n = number;
        if (right)
        {
            name = fruitName;
            n = number;
        }
        else
        {
            // Rolls of 0 and 5 make a bomb, 20% of wrong spawns; otherwise the kind comes from
            // indices 0 to 9, which can be the round's fruit.
            int bomb = Random.Range(0, 10);
            if (bomb % 5 == 0)
            {
                name = "bomb";
            }
            else
            {
                name = fruitNames[Random.Range(0, fruitNames.Count - 1)];
            }
            // A wrong spawn whose kind and number both match by chance is still scored as right by
            // CreateSlice.
            n = GetRandomNumber(number);
        }
        Transform item = Resources.Load<Transform>("Prefabs/fruits/" + name);
        Transform fruit = Instantiate(item);
        fruit.parent = fruitRoot;
        fruit.localScale = Vector3.one;

        // Bombs keep the prefab sprite; every other fruit gets its number painted on, and the name
        // kind_number is what CreateSlice checks.
        if (name == "bomb")
        {
            fruit.name = name;
        }
        else
        {
            Texture back = fruit.GetComponent<SpriteRenderer>().sprite.texture;
            Texture front = Resources.Load<Texture>("Image/number/" + n);
            Texture2D tex = mergeTexture(back, front);
            fruit.GetComponent<SpriteRenderer>().sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));

            fruit.name = item.name + "_" + n;
        }

        float xMin = fruitRoot.parent.Find("posLeft").localPosition.x;
        float xMax = fruitRoot.parent.Find("posRight").localPosition.x;
        Vector3 ranpos = fruitRoot.parent.Find("posLeft").localPosition;
        ranpos = new Vector3(Random.Range(xMin, xMax), ranpos.y, ranpos.z);
        fruit.localPosition = ranpos;

        int xspeed;
        // A fruit starting right of local x 0 gets x speed -3 or -2, others 1 or 2, so each is
        // thrown toward the middle, with upward speed 6 or 7.
        if (ranpos.x > 0)
        {
            xspeed = Random.Range(-3, -1);
        }
        else
        {
            xspeed = Random.Range(1, 3);
        }
        fruit.GetComponent<Rigidbody2D>().velocity = new Vector2(xspeed, Random.Range(6, 8));

        AudioPlayer.Instance.PlaySound("spray_sound");
    }

    /// <summary>
    /// Subscribed in Start to the ground's trigger, so anything that falls into it is destroyed
    /// here.
    /// </summary>
    public void OnTriggerEventEnter(TriggerEvent te, Collider2D collider)
    {
        // Collider 是进入 Trigger 中的物体的碰撞体
        Debug.Log("OnTriggerEventEnter: " + collider.gameObject.name);
        Transform t = collider.gameObject.transform;
        // Slice pieces are children of a copy of fruitSlicePrefab, whose name contains
        // "fruitSlicePrefab", so the whole copy is removed at once.
        // The numbered picture made by mergeTexture goes with it; bombs keep the prefab's own.
        if (t.parent.name.Contains("fruitSlicePrefab"))
        {
            Destroy(t.GetComponent<MeshRenderer>().material.mainTexture);
            Destroy(t.parent.gameObject);
        }
        else
        {
            if (t.name != "bomb") Destroy(t.GetComponent<SpriteRenderer>().sprite.texture);
            Destroy(t.gameObject);
        }
    }

    public void Explode(string itemName, Vector3 pos)
    {
        explode.position = new Vector3(pos.x, pos.y, 0);
        // Shows frame 1 of the color's explosion at full alpha, frame 2 after two frames' worth of
        // time, then fades out over half a second; e.g. "apple" loads Animation/red1 then
        // Animation/red2. Time.deltaTime is read when Explode is called, not when the steps run.
        Sequence s = DOTween.Sequence();
        s.AppendCallback(() =>
        {
            explode.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Animation/" + fruitColors[itemName] + 1);
            explode.GetComponent<SpriteRenderer>().DOFade(1f, 0f);
        });
        s.AppendInterval(Time.deltaTime * 2);
        s.AppendCallback(() =>
        {
            explode.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Animation/" + fruitColors[itemName] + 2);
        });
        s.AppendInterval(Time.deltaTime);//不加这个的话，即使 s.interval 的时间为 0，也和不加延迟不一样
        s.AppendCallback(() =>
        {
            explode.GetComponent<SpriteRenderer>().DOFade(0, 0.5f);
        });
    }

    IEnumerator PlayEndGameAnimation()
    {
        // Adds one gold and shows the coin for two seconds, then shrinks it and flies it to
        // gold/pos over two seconds; on landing, a native ad covers the middle half of the screen,
        // the coin is removed, and the gold and level-up pages are shown.
        GameData.instance.AddGoldNum(1);
        GameObject go = UIManager.instance.ShowCoin(GameObject.Find("Canvas").transform);
        AudioPlayer.Instance.PlaySound("coin");
        yield return new WaitForSeconds(2);
        go.transform.Find("coin").DOScale(0.01f, 2f).SetEase(Ease.InOutExpo);
        go.transform.Find("coin").DOMove(GameObject.Find("gold/pos").transform.position, 2f).SetEase(Ease.InOutExpo).OnComplete(() =>
        {
            ADManager.instance.ShowNativeAd2("levelup", new Rect(Screen.width / 4f, Screen.height / 4f, Screen.width / 2f, Screen.height / 2f));
            Object.DestroyImmediate(go);

            UIManager.instance.ShowGoldPage(GameObject.Find("Canvas").transform);

            UIManager.instance.ShowLevelUpInCanvas(GameObject.Find("Canvas").transform);
        });
        
    }

    public void QuitBtnClick(Button button)
    {
        // Loading the choosenumber scene destroys this object, so OnDestroy clears every schedule.
        AudioPlayer.Instance.PlayUIButtonSound();
        ADManager.instance.ShowInterstitialVideoAd("main");
        SceneManager.LoadScene("choosenumber");
    }
}
