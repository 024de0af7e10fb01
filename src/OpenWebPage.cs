using UnityEngine;

/// <summary>
/// Opens the game's page in the phone's app store.
/// </summary>
public class OpenWebPage
{
	private static OpenWebPage _instance;
	public static OpenWebPage instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new OpenWebPage();
			}
			return _instance;
		}
	}

	public void OpenEvaluationAppstore()
	{
		Application.OpenURL("market://details?id=" + Application.identifier);
	}
}
