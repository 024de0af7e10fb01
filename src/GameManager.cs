/*
 * Runs a persistent eye-rest cycle and a rating-prompt check. While keep-eye mode is on, Update
 * counts play time up to GameTime, then shows a RelaxPage prefab under the scene's Canvas, feeds
 * it the remaining rest time each frame and removes it once RelaxTime has passed, which restarts
 * the cycle. The setters reset the matching timer, so a new limit counts from zero.
 * SetisShowEvalute stores the current time in PlayerPrefs, and OnApplicationFocus later measures
 * against that stored time.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour {

	/// <summary>
	/// Set in Awake, and the object survives scene loads through DontDestroyOnLoad, so later scenes
	/// reach the same timers through it.
	/// </summary>
	public static GameManager instance;
    string currentTransport = string.Empty;

    bool isKeepEyeMode = true;

    float gametimer;

    float relaxtimer;
    /// <summary>
    /// Seconds of play before a rest: 3600 is one hour, and RelaxTime's 120 is two minutes.
    /// </summary>
    float GameTime = 3600;

    float RelaxTime = 120;

    void Awake()
    {
        instance = this;
        DontDestroyOnLoad(this);
    }
	void Start () {

    }

    bool isshowEvalute = false;
    public bool isDebug = true;
    GameObject relaxG;

    bool isshowAd = true;
    public void SetisShowad(bool tempad)
    {
        isshowAd = tempad;
    }
    float adtimer;
	void Update ()
    {

        if (isKeepEyeMode)
        {
            if (gametimer < GameTime)
            {
                gametimer += Time.deltaTime;
            }
            else
            {
                // On the first frame past the limit the page is built; zeroed offsets make it fill
                // the Canvas. Later frames find it by path and update its countdown: 30 s into a
                // rest with the defaults, it is told 90.
                if (!GameObject.Find("Canvas/RelaxPage"))
                {
                    relaxG = Resources.Load("UIPrefab/RelaxPage") as GameObject;
                    relaxG = GameObject.Instantiate(relaxG, Vector3.zero, Quaternion.identity);
                    relaxG.name = "RelaxPage";
                    relaxG.transform.SetParent(GameObject.Find("Canvas").transform);
                    relaxG.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;

                    relaxG.GetComponent<RectTransform>().offsetMax = Vector2.zero;
                    relaxG.GetComponent<RectTransform>().offsetMin = Vector2.zero;
                    relaxG.transform.localScale = new Vector3(1, 1, 1);
                }
                else
                {
                    GameObject.Find("Canvas/RelaxPage").GetComponent<UI_relaxpage>().SetTime(RelaxTime - relaxtimer);
                }

                

                if (relaxtimer < RelaxTime )
                {
                    relaxtimer += Time.deltaTime;
                }
                else
                {
                    // When the rest ends, the page is removed and both timers are zeroed, so
                    // counting toward the next rest begins again.
                    Destroy(GameObject.Find("Canvas/RelaxPage").gameObject);
                    gametimer = 0;
                    relaxtimer = 0;
                }
            }

        }

    }
    public void SetGameTime(int time)
    {
        this.GameTime = time;
        gametimer = 0;

    }
    public void SetRelaxTime(int time)
    {
        this.RelaxTime = time;
        relaxtimer = 0;
    }
    public void OpenKeepEyeModel(bool isopen)
    {
        isKeepEyeMode = isopen;
        gametimer = 0;
        relaxtimer = 0;
    }
    public bool GetisOpneKeepEyeMode()
    {
        return isKeepEyeMode;
    }
    public float GetrelaxTimer()
    {
        return relaxtimer;
    }
    private void OnDestroy()
    {
    }



    public void SetisShowEvalute()
    {
        PlayerPrefs.SetString("intervalTime", System.DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss"));
        isshowEvalute = true;
    }
    private void OnApplicationFocus(bool focus)
    {
        if(focus)
        {

            System.DateTime lastTime;
            // Returns early when no time was ever stored or the stored text can't be parsed.
            if(!(System.DateTime.TryParse(PlayerPrefs.GetString("intervalTime"), out lastTime)))
            {
                return;
            }


            if (isshowEvalute)
            {
                // isEvalute is set to 1 only when focus returns at least 5 seconds after the
                // stored time. A shorter absence keeps the flag for the next focus event.
                if ((System.DateTime.Now - System.Convert.ToDateTime(PlayerPrefs.GetString("intervalTime"))).TotalSeconds >= 5)
                {
                    PlayerPrefs.SetInt("isEvalute", 1);
                    isshowEvalute = false;
                }
            }

        }
    }
}
