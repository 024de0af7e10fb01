// The start: the host's part. It loads the launch scene as the engine would (its objects built in
// code), steps frames until the game loads "Start", and prints what happened.
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    public static void Main()
    {
        EngineHost.Print = true;
        EngineHost.RegisterScene("Loading", BuildLaunchScene);
        EngineHost.LoadScene("Loading");
        for (int frame = 0; frame < 300 && SceneManager.GetActiveScene().name != "Start"; frame++) EngineHost.Step();
        EngineHost.Step();
        System.Console.WriteLine("active scene: " + SceneManager.GetActiveScene().name);
    }

    /// <summary>The launch scene: GameManager with its hidden settings panel, a Canvas and the splash.</summary>
    public static void BuildLaunchScene()
    {
        GameObject manager = new GameObject("GameManager");
        manager.AddComponent<GameManager>();
        GameObject setting = Node(manager.transform, "GameSetting");
        foreach (string page in new[] { "normal", "keepEye" })
        {
            Node(setting.transform, page + "/title/txt").AddComponent<Text>();
            Node(setting.transform, page + "/btn_eye").AddComponent<Button>();
            Node(setting.transform, page + "/btn_eye/txt").AddComponent<Text>();
            Node(setting.transform, page + "/btn_eye/on");
            Node(setting.transform, page + "/btn_close").AddComponent<Button>();
            Node(setting.transform, page + "/btn_close/txt").AddComponent<Text>();
        }
        setting.AddComponent<GameSettingCon>();
        setting.SetActive(false);
        Node(null, "Canvas").transform.localScale = new Vector3(0.01f, 0.01f, 1);
        Node(GameObject.Find("Canvas").transform, "splash").AddComponent<UI_startAnimation>();
    }

    /// <summary>The object at path under parent (or a root), made with a RectTransform where missing.</summary>
    public static GameObject Node(Transform parent, string path)
    {
        foreach (string part in path.Split('/'))
        {
            Transform found = parent == null ? null : parent.Find(part);
            if (found == null)
            {
                GameObject go = new GameObject(part);
                go.AddComponent<RectTransform>();
                if (parent != null) go.transform.SetParent(parent, false);
                found = go.transform;
            }
            parent = found;
        }
        return parent.gameObject;
    }
}
