/*
 * Rating popup: the yes button asks the analytics adapter to start a rating. When PluginManager
 * raises its rate-success event, the handler stores Evalute=1 and destroys the popup, and
 * OnDestroy then removes the handler added in Start.
 */
using UnityEngine;
using UnityEngine.UI;
public class UI_EvaluteCon : MonoBehaviour 
{

	private ParentalGate parentalGate;
	void Start () 
    {
		PluginManager.Instance.OnRateusSuccedEvent += RateSucceed;
    }
	
	public void YesBtnClcik(UnityEngine.UI.Button button)
    {
		AudioPlayer.Instance.PlayUIButtonSound();
		AnalyAdapter.getInstance().rateus();
    }

	public void QuitBtnClcik(UnityEngine.UI.Button button)
	{
		AudioPlayer.Instance.PlayUIButtonSound();
		Destroy (this.gameObject);
	}


	void RateSucceed()
	{
		PlayerPrefs.SetInt ("Evalute", 1);
		Destroy (this.gameObject);
	}

	void OnDestroy()
	{
		PluginManager.Instance.OnRateusSuccedEvent -= RateSucceed;
	}
}
