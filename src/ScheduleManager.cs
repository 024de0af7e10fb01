using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Runs actions after a delay, once or every interval, on the frames of a hidden object kept
/// across scenes.
/// </summary>
public static class ScheduleManager {

	class Item {
		public UnityAction action;
		public float time;
		public bool repeat;
		public float interval;
	}

	class Runner : MonoBehaviour {
		public List<Item> items = new List<Item> ();

		void Update ()
		{
			foreach (Item item in items.ToArray ()) {
				// An earlier action of this frame may have unscheduled it.
				if (!items.Contains (item)) {
					continue;
				}
				item.time -= Time.deltaTime;
				if (item.time > 0) {
					continue;
				}
				if (item.repeat) {
					item.time += item.interval;
				} else {
					items.Remove (item);
				}
				item.action ();
			}
		}
	}

	static Runner runner;

	public static void Schedule (UnityAction action, float delay, bool repeat = false, float interval = 0f)
	{
		if (runner == null) {
			GameObject go = new GameObject ("ScheduleManager");
			Object.DontDestroyOnLoad (go);
			runner = go.AddComponent<Runner> ();
		}
		runner.items.Add (new Item { action = action, time = delay, repeat = repeat, interval = interval });
	}

	public static void UnSchedule (UnityAction action)
	{
		if (runner != null) {
			runner.items.RemoveAll (item => item.action == action);
		}
	}

	public static void UnScheduleAll ()
	{
		if (runner != null) {
			runner.items.Clear ();
		}
	}
}
