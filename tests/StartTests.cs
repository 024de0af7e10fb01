using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class StartTests : GameTest
{
    /// <summary>The launch scene: GameManager with its hidden settings panel, a Canvas and the splash.</summary>
    internal static void BuildLaunchScene()
    {
        GameObject manager = new GameObject("GameManager");
        manager.AddComponent<GameManager>();
        GameObject setting = Node(manager.transform, "GameSetting");
        foreach (string page in new[] { "normal", "keepEye" })
        {
            Add<Text>(setting.transform, page + "/title/txt");
            Add<Button>(setting.transform, page + "/btn_eye");
            Add<Text>(setting.transform, page + "/btn_eye/txt");
            Node(setting.transform, page + "/btn_eye/on");
            Add<Button>(setting.transform, page + "/btn_close");
            Add<Text>(setting.transform, page + "/btn_close/txt");
        }
        setting.AddComponent<GameSettingCon>();
        setting.SetActive(false);
        Node(null, "Canvas").transform.localScale = new Vector3(0.01f, 0.01f, 1);
        Add<UI_startAnimation>(GameObject.Find("Canvas").transform, "splash");
    }

    [Fact]
    public void SplashChecksIapAndLoadsStartAfterTwoSeconds()
    {
        EngineHost.RegisterScene("Loading", BuildLaunchScene);
        EngineHost.LoadScene("Loading");
        EngineHost.Step();

        Assert.Contains("checkIAP()", IapAdapter.getInstance().Calls);
        Assert.Equal("Settings", GameSettingCon.instance.transform.Find("normal/title/txt").GetComponent<Text>().text);
        Assert.False(GameSettingCon.instance.gameObject.activeSelf);

        EngineHost.Run(1.8f);
        Assert.Equal("Loading", SceneManager.GetActiveScene().name);
        EngineHost.Run(0.3f);
        Assert.Equal("Start", SceneManager.GetActiveScene().name);
        Assert.True(GameManager.instance != null);
    }
}
