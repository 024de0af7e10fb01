/*
 * Refreshes every child lock: the child named evalute hides once the Evalute pref is 1, and every
 * other child must carry a LockCon to re-check purchases.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class AllLockCon : MonoBehaviour {
	public static AllLockCon instance;

	void Awake(){
		instance = this;
	}
	
	public void ReFreshLock()
	{
		foreach (Transform child in transform) {
			if (child.name == "evalute") {
				if (PlayerPrefs.GetInt ("Evalute") == 1) {
					child.gameObject.SetActive (false);
				}
			} else {
				child.GetComponent<LockCon> ().RefreshLock ();
			}
		}
	}
}
