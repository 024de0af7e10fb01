/*
 * Loads the launch scene and checks that one frame later the IAP check has been requested and the
 * hidden settings panel is titled "Settings". It then checks that the Start scene replaces Loading
 * between 1.8 and 2.1 seconds, after which a GameManager exists.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void SplashChecksIapAndLoadsStartAfterTwoSeconds()
    {
        EngineHost.RegisterScene("Loading", Program.BuildLaunchScene);
        EngineHost.LoadScene("Loading");
        EngineHost.Step();

        Assert.Contains("checkIAP()", IapAdapter.getInstance().Calls);
        Assert.Equal("Settings", GameSettingCon.instance.transform.Find("normal/title/txt").GetComponent<Text>().text);
        Assert.False(GameSettingCon.instance.gameObject.activeSelf);

        // Runs 1.8 seconds, then 0.3 more, to bracket the two-second switch.
        EngineHost.Run(1.8f);
        Assert.Equal("Loading", SceneManager.GetActiveScene().name);
        EngineHost.Run(0.3f);
        Assert.Equal("Start", SceneManager.GetActiveScene().name);
        Assert.True(GameManager.instance != null);
    }
}
