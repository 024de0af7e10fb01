using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Opens the shared UI pages: each is a prefab under "UIPrefab/" made under the given parent.
/// </summary>
public class UIManager {

	static UIManager inst;
	public static UIManager instance {
		get {
			if (inst == null) {
				inst = new UIManager ();
			}
			return inst;
		}
	}

	GameObject Show (string prefab, Transform parent)
	{
		GameObject go = Object.Instantiate (Resources.Load ("UIPrefab/" + prefab) as GameObject);
		go.transform.SetParent (parent, false);
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = Vector3.one;
		return go;
	}

	/// <summary>
	/// The coin counter "gold" (its "pos" is where won coins fly to); shown once, later calls
	/// refresh its count.
	/// </summary>
	public void ShowGoldPage (Transform parent)
	{
		Transform page = parent.Find ("gold");
		if (page == null) {
			page = Show ("gold", parent).transform;
			page.name = "gold";
		}
		page.Find ("num").GetComponent<Text> ().text = GameData.instance.GetGoldNum ().ToString ();
	}

	/// <summary>
	/// A won coin: the page holds "coin", which the caller flies to the counter.
	/// </summary>
	public GameObject ShowCoin (Transform parent)
	{
		return Show ("coin", parent);
	}

	public void ShowLevelUpInCanvas (Transform parent)
	{
		Show ("LevelUp", parent);
	}

	public void ShowEvalute (Transform parent)
	{
		Show ("UI_EvaluteCon", parent);
	}

	public void ShowShop1 (Transform parent)
	{
		Show ("UI_normalshop", parent);
	}

	public void ShowShop2 (Transform parent)
	{
		Show ("RewardAD", parent);
	}

	public void ShowShop3 (Transform parent)
	{
		Show ("UI_shop3", parent);
	}

	public ParentalGate ShowParentalGate (Transform parent)
	{
		ParentalGate gate = Show ("ParentalGate", parent).GetComponent<ParentalGate> ();
		gate.RefreshText ();
		return gate;
	}

	public void ShowLockPage (Transform parent)
	{
		Show ("Lock", parent);
	}

	/// <summary>
	/// A particle effect from its own path, placed at a world position (at the root when parent is
	/// null).
	/// </summary>
	public void ShowParticle3D (Transform parent, Vector3 position, string path)
	{
		GameObject go = Object.Instantiate (Resources.Load (path) as GameObject, position, Quaternion.identity);
		if (parent != null) {
			go.transform.SetParent (parent);
		}
	}

	/// <summary>
	/// The chosen dragon, drgonPrefab/sceneName/dragonName, as the parent's child "drgon".
	/// </summary>
	public void GenerateDrgon (Transform parent, string sceneName, string dragonName)
	{
		GameObject go = Object.Instantiate (Resources.Load ("drgonPrefab/" + sceneName + "/" + dragonName) as GameObject);
		go.name = "drgon";
		go.transform.SetParent (parent, false);
	}
}
