using System;
using UnityEngine;

/// <summary>
/// Receives the ad SDK's reward messages (SendMessage to the object named "PluginManagerAD") and
/// raises them as events. Made on first use and kept across scenes.
/// </summary>
public class PluginManagerAD : MonoBehaviour
{
	private static PluginManagerAD _instance;
	public static PluginManagerAD Instance
	{
		get
		{
			if (_instance == null)
			{
				GameObject go = new GameObject("PluginManagerAD");
				DontDestroyOnLoad(go);
				_instance = go.AddComponent<PluginManagerAD>();
			}
			return _instance;
		}
	}

	public event Action OnAdVideoRewardEvent;
	public event Action OnAdIntersitialRewardEvent;

	public void OnAdVideoReward(string msg) { OnAdVideoRewardEvent?.Invoke(); }
	public void OnAdIntersitialReward(string msg) { OnAdIntersitialRewardEvent?.Invoke(); }
}
