/*
 * The rate button shows only while the "showMarket" switch is on and no rating is stored. After
 * PluginManager reports a successful rating, it hides, saves Evalute=1 and unsubscribes. OnDestroy
 * removes the handler again, which is a no-op if it was already removed.
 */
using UnityEngine;
using UnityEngine.UI;
public class unlockEvalute : MonoBehaviour 
{
	
	// Use this for initialization
	void Start () 
    {
		this.gameObject.SetActive (IapManager.instance.SwitchState ("showMarket"));
		PluginManager.Instance.OnRateusSuccedEvent += new System.Action(RateSucceed);
		if (PlayerPrefs.GetInt("Evalute")==1)
		{
			this.gameObject.SetActive (false);
		}
    }

    public void EvaluteBtnClick(UnityEngine.UI.Button button)
    {
		AudioPlayer.Instance.PlayUIButtonSound();

		AnalyAdapter.getInstance().rateus();
      
    }

	void RateSucceed()
	{
		this.gameObject.SetActive (false);
		PlayerPrefs.SetInt ("Evalute", 1);
		PluginManager.Instance.OnRateusSuccedEvent -= new System.Action(RateSucceed);
	}

	void OnDestroy()
	{
		PluginManager.Instance.OnRateusSuccedEvent -= new System.Action(RateSucceed);
	}
}
