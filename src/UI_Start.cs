/*
 * Start screen. It plays the background music, localises the rate button and logo, and slides the
 * balloon group in. Once the group arrives, the balloons bob forever, the three dragons idle,
 * EventTrans is activated, and a click tip appears on the first three runs. A dragon chosen
 * earlier is parked on its road slot. Choosing a dragon sends any other stored choice back to its
 * balloon, moves the chosen one to the road, walks it 300 units right, stores the choice, fades in
 * a cover and loads "choosegame".
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;
using Bones2D;

public class UI_Start : MonoBehaviour
{
    private ParentalGate parentalgate;
    public Transform RexDrgon;
    public Transform CocoDrgon;
    public Transform NickDrgon;
    public Transform EventTrans;
    private string TexPath = "Texture/Start/";
    private float timer=4;
    // Use this for initialization
    void Start()
    {
        // Subscribed here and removed in OnDestroy, so the shared PluginManager stops calling into
        // this screen once it is gone.
        PluginManager.Instance.OnRateusSuccedEvent += RateusSucceed;
        AudioPlayer.Instance.PlayBgMusic("dino_bgm");
        ChangeSign();
        
        // The balloon group slides to y = 0 over 2 s. The loops, idle animations, EventTrans and
        // tip all start in its completion callback, so EventTrans stays inactive until then.
        transform.Find("bg1/ballon").GetComponent<RectTransform>().DOAnchorPosY(0, 2).OnComplete(()=>
        {
            // The durations 2, 2.5 and 3 s keep the three balloons out of phase; SetLoops(-1,
            // Yoyo) makes each bob 70 units up and back forever.
            transform.Find("bg1/ballon/1").GetComponent<RectTransform>().DOAnchorPosY(70, 2).SetLoops(-1, LoopType.Yoyo);
            transform.Find("bg1/ballon/2").GetComponent<RectTransform>().DOAnchorPosY(70, 2.5f).SetLoops(-1, LoopType.Yoyo);
            transform.Find("bg1/ballon/3").GetComponent<RectTransform>().DOAnchorPosY(70, 3).SetLoops(-1, LoopType.Yoyo);
            RexDrgon.Find("Animation").GetComponent<Armature>().animator.CrossFade("wait",0.01f);
            CocoDrgon.Find("Animation").GetComponent<Armature>().animator.CrossFade("wait",0.01f);
            NickDrgon.Find("Animation").GetComponent<Armature>().animator.CrossFade("wait",0.01f);
            EventTrans.gameObject.SetActive(true);
            // PlayerPrefs.GetInt returns 0 for an unset key, so the tip shows on runs with stored
            // values 0, 1 and 2, each saving one more, and never once 3 is stored.
            if (PlayerPrefs.GetInt("startTip") < 3)
            {
                int clickCount = PlayerPrefs.GetInt("startTip");
                clickCount++;
                PlayerPrefs.SetInt("startTip", clickCount);
                // The tip is placed 2 world units below the second balloon's main node.
                Tipmanager.instance.ShowClickTip(transform.Find("bg1/ballon/2/main").position - new Vector3(0, 2, 0));
            }
            
        });
        // The stored dragon is reparented onto its road slot and zeroed there at once, with no
        // tween; an unrecognised name leaves all dragons where they are.
        if(GameData.instance.GetDrgonName()!=string.Empty)
        {
            if(GameData.instance.GetDrgonName()=="Rex")
            {
                RexDrgon.SetParent(transform.Find("Road/RexLoad"));
                RexDrgon.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
            }
            else if(GameData.instance.GetDrgonName()=="Coco")
            {
                CocoDrgon.SetParent(transform.Find("Road/CocoLoad"));
                CocoDrgon.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
            }
            else if(GameData.instance.GetDrgonName()=="Nick")
            {
                NickDrgon.SetParent(transform.Find("Road/NickLoad"));
                NickDrgon.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
            }
        }
    }

    private void RateusSucceed()
    {
        PlayerPrefs.SetInt("Evalute", 1);
    }

    // Update is called once per frame
    void Update()
    {
		
	}
    // choose Drgon
    public void ChooseRex(Button button)
    {
        // The previous dragon is sent back first, then input is hidden and Rex reparented.
        // SetParent keeps the world position, so the 0.5 s tween to anchor (0, 0) visibly carries
        // Rex from its balloon to the road.
        DrgonbackToBallon("Rex");
        EventTrans.gameObject.SetActive(false);
        RexDrgon.SetParent(transform.Find("Road/RexLoad"));
        RexDrgon.GetComponent<RectTransform>().DOAnchorPos(new Vector2(0, 0), 0.5f).OnComplete(()=>
        {
            AudioPlayer.Instance.PlaySound("rex_sound",1,0);
            RexDrgon.Find("Animation").GetComponent<Armature>().animator.CrossFade("walk",0.01f);
            // The walk target is the current x + 300, e.g. from 0 to 300, over 1.5 s at constant
            // speed.
            RexDrgon.GetComponent<RectTransform>().DOAnchorPosX(RexDrgon.GetComponent<RectTransform>().anchoredPosition.x + 300, 1.5f).SetEase(Ease.Linear).OnComplete(()=>
            {
                // The name is saved and showAnimation set before the cover image is activated and
                // faded to opaque in 0.5 s, after which the choosegame scene loads.
                GameData.instance.SetDrgonName("Rex");
                GameData.instance.showAnimation = true;
                transform.Find("bg").gameObject.SetActive(true);
                transform.Find("bg").GetComponent<Image>().DOFade(1, 0.5f).OnComplete(()=>
                {
                    SceneManager.LoadScene("choosegame");
                });
            });
        });
    }
    /// <summary>
    /// Same sequence as ChooseRex, with Coco's sound, road slot and name.
    /// </summary>
    public void ChooseCoco(Button button)
    {
        DrgonbackToBallon("Coco");
        EventTrans.gameObject.SetActive(false);
        CocoDrgon.SetParent(transform.Find("Road/CocoLoad"));
        CocoDrgon.GetComponent<RectTransform>().DOAnchorPos(new Vector2(0, 0), 0.5f).OnComplete(()=>
         {
             AudioPlayer.Instance.PlaySound("coco_sound",1,0);
             CocoDrgon.Find("Animation").GetComponent<Armature>().animator.CrossFade("walk",0.01f);
             CocoDrgon.GetComponent<RectTransform>().DOAnchorPosX(CocoDrgon.GetComponent<RectTransform>().anchoredPosition.x + 300, 1.5f).SetEase(Ease.Linear).OnComplete(()=>
            {
                GameData.instance.SetDrgonName("Coco");
                GameData.instance.showAnimation = true;
                transform.Find("bg").gameObject.SetActive(true);
                transform.Find("bg").GetComponent<Image>().DOFade(1, 0.5f).OnComplete(()=>
                {
                    SceneManager.LoadScene("choosegame");
                });
            });
         });
        
    }
    /// <summary>
    /// Same sequence as ChooseRex, with Nick's sound, road slot and name.
    /// </summary>
    public void ChooseNick(Button button)
    {
        DrgonbackToBallon("Nick");
        EventTrans.gameObject.SetActive(false);
        NickDrgon.SetParent(transform.Find("Road/NickLoad"));
        NickDrgon.GetComponent<RectTransform>().DOAnchorPos(new Vector2(0, 0), 0.5f).OnComplete(()=>
         {
             AudioPlayer.Instance.PlaySound("nick_sound",1,0);
             NickDrgon.Find("Animation").GetComponent<Armature>().animator.CrossFade("walk",0.01f);
             NickDrgon.GetComponent<RectTransform>().DOAnchorPosX(NickDrgon.GetComponent<RectTransform>().anchoredPosition.x + 300, 1.5f).SetEase(Ease.Linear).OnComplete(()=>
            {
                GameData.instance.SetDrgonName("Nick");
                GameData.instance.showAnimation = true;
                transform.Find("bg").gameObject.SetActive(true);
                transform.Find("bg").GetComponent<Image>().DOFade(1, 0.5f).OnComplete(()=>
                {
                    SceneManager.LoadScene("choosegame");
                });
            });
         });
        
    }
    public void ChangeSign()
    {
        // Text, font and logo come from LanguageManager. The sprite is loaded from Resources at
        // "Texture/Start/logo_" plus the language name and then sized to its native size.
        transform.Find("btn_evalute/txt_evalute").GetComponent<Text>().text = LanguageManager.instance.GetTargetStr("Rate Us");
        transform.Find("btn_evalute/txt_evalute").GetComponent<Text>().font = LanguageManager.instance.GetFont();
        transform.Find("sign").GetComponent<Image>().sprite = Resources.Load<Sprite>(TexPath + "logo_" + LanguageManager.instance.GetLanguageName());
        transform.Find("sign").GetComponent<Image>().SetNativeSize();
    }

    /// <summary>
    /// Moves the shared GameSettingCon under this scene's Canvas and resets its scale to 1. Zero
    /// offsets make its rect match its anchors, and then it opens in normal mode.
    /// </summary>
    public void ParentBtnClick(Button button)
    {
        AudioPlayer.Instance.PlayUIButtonSound();
        GameSettingCon.instance.gameObject.transform.SetParent(GameObject.Find("Canvas").transform);
        GameSettingCon.instance.gameObject.transform.localScale = new Vector3(1, 1, 1);
        GameSettingCon.instance.GetComponent<RectTransform>().offsetMax = Vector2.zero;
        GameSettingCon.instance.GetComponent<RectTransform>().offsetMin = Vector2.zero;
        GameSettingCon.instance.normalSetting();
        GameSettingCon.instance.gameObject.SetActive(true);
    }

    public void EvaluteBtnClick(Button button)
    {
        AudioPlayer.Instance.PlayUIButtonSound();
        AnalyAdapter.getInstance().rateus();
    }

    /// <summary>
    /// Both gate handlers unsubscribe both events before destroying the gate object, so neither
    /// handler stays attached to a destroyed gate.
    /// </summary>
    private void OnParentArgee()
    {
        OpenWebPage.instance.OpenEvaluationAppstore();
        parentalgate.onParentAgree -= OnParentArgee;
        parentalgate.onParentNotAgree -= OnParentNotArgee;
        Destroy(parentalgate.gameObject);
    }

    private void OnParentNotArgee()
    {
        parentalgate.onParentAgree -= OnParentArgee;
        parentalgate.onParentNotAgree -= OnParentNotArgee;
        Destroy(parentalgate.gameObject);
    }

    /// <summary>
    /// Sends the previously chosen dragon back to its balloon: 1 for Rex, 2 for Coco, 3 for Nick.
    /// Nothing happens if no dragon is stored or the same one is chosen again; with Coco stored,
    /// choosing Rex returns Coco to balloon 2.
    /// </summary>
    void DrgonbackToBallon(string choosename)
    {
        if (GameData.instance.GetDrgonName()==string.Empty||choosename==GameData.instance.GetDrgonName())
        {
            return;
        }
        else
        {
            if(GameData.instance.GetDrgonName()=="Rex")
            {
                RexDrgon.SetParent(transform.Find("bg1/ballon/1/main"));
                RexDrgon.GetComponent<RectTransform>().DOAnchorPos(new Vector2(0,0),0.5f);
            }
            else if(GameData.instance.GetDrgonName()=="Coco")
            {
                CocoDrgon.SetParent(transform.Find("bg1/ballon/2/main"));
                CocoDrgon.GetComponent<RectTransform>().DOAnchorPos(new Vector2(0,0),0.5f);
            }
            else if(GameData.instance.GetDrgonName()=="Nick")
            {
                NickDrgon.SetParent(transform.Find("bg1/ballon/3/main"));
                NickDrgon.GetComponent<RectTransform>().DOAnchorPos(new Vector2(0, 0), 0.5f);
            }
        }
    }

    /// <summary>
    /// Replays the choose sequence for the stored dragon, doing nothing for an empty or unknown
    /// name. Because the stored name equals the choice, DrgonbackToBallon returns early here.
    /// </summary>
    public void LoadBtnClick(Button button)
    {
        if(GameData.instance.GetDrgonName()==string.Empty)
        {
            return;
        }
        else
        {
            if(GameData.instance.GetDrgonName()=="Rex")
            {
                ChooseRex(button);
            }
            else if(GameData.instance.GetDrgonName()=="Coco")
            {
                ChooseCoco(button);
            }
            else if(GameData.instance.GetDrgonName()=="Nick")
            {
                ChooseNick(button);
            }
        }
    }
    void OnDestroy()
    {
        PluginManager.Instance.OnRateusSuccedEvent -= RateusSucceed;
    }
}
