using UnityEngine;
using DG.Tweening;

/// <summary>
/// Hand tips: a click tip shown at a place, and a move tip that slides from one place to another
/// and goes away.
/// </summary>
public class Tipmanager {

	static Tipmanager inst;
	public static Tipmanager instance {
		get {
			if (inst == null) {
				inst = new Tipmanager ();
			}
			return inst;
		}
	}

	public void ShowClickTip (Vector3 position)
	{
		Object.Instantiate (Resources.Load ("UIPrefab/clickTip") as GameObject, position, Quaternion.identity);
	}

	/// <summary>
	/// The UI tip goes under the parent (for example a scrolled content) so it moves with it.
	/// </summary>
	public void ShowClickTipUI (Vector3 position, Transform parent)
	{
		GameObject tip = Object.Instantiate (Resources.Load ("UIPrefab/clickTipUI") as GameObject);
		tip.transform.SetParent (parent, false);
		tip.transform.localScale = Vector3.one;
		tip.transform.position = position;
	}

	public void ShowMoveTip (Vector3 from, Vector3 to)
	{
		GameObject tip = Object.Instantiate (Resources.Load ("UIPrefab/moveTip") as GameObject, from, Quaternion.identity);
		tip.transform.DOMove (to, 1.5f).OnComplete (() => Object.Destroy (tip));
	}
}
