/*
 * Tests the eye-rest break page, the eye-rest switch on the settings page, the rating prompt and
 * rating button, the about page, two small tip pages and the lives display. Pages are either built
 * from minimal prefabs registered by path and opened through UIManager, or created by adding the
 * component to a bare GameObject and stepping once so its start code runs. Time is driven with
 * EngineHost.Run. Results are read back from texts, active flags, PlayerPrefs, the active scene
 * and the adapters' call lists.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class PagesTests : GameTest
{
    static Transform Canvas() { return GameObject.Find("Canvas").transform; }
    /// <summary>
    /// The lookup uses "RelaxPage" rather than the prefab root's name "relax", so the page is
    /// expected to be renamed when it is placed under Canvas.
    /// </summary>
    static GameObject Relax() { return GameObject.Find("Canvas/RelaxPage"); }

    /// <summary>The game launched to a "Start" holding a Canvas, with a short eye-rest break set.</summary>
    static void LaunchWithBreak(int play, int rest)
    {
        EngineHost.RegisterPrefab("UIPrefab/RelaxPage", () =>
        {
            GameObject p = Node(null, "relax");
            Add<Button>(p.transform, "btn_setting");
            Add<Text>(p.transform, "btn_setting/txt_setting");
            Add<Text>(p.transform, "bg_time/txt_time");
            p.AddComponent<UI_relaxpage>();
            return p;
        });
        // Launches into a "Start" that holds only a Canvas; the play and rest times are set after
        // the launch.
        MenuTests.Launch(() => Node(null, "Canvas"));
        GameManager.instance.SetGameTime(play);
        GameManager.instance.SetRelaxTime(rest);
    }

    [Fact]
    public void BreakPageAppearsAfterPlayTimeCountsDownAndGoes()
    {
        LaunchWithBreak(2, 65);
        // With 2 seconds of play time the page is absent at 1.9 seconds and present by 2.1
        // seconds.
        EngineHost.Run(1.9f);
        Assert.Null(Relax());
        EngineHost.Run(0.2f);
        GameObject page = Relax();
        Assert.Same(Canvas(), page.transform.parent);
        Assert.Equal(Vector3.one, page.transform.localScale);
        EngineHost.Run(3.5f);
        Assert.Equal("Close Now", page.transform.Find("btn_setting/txt_setting").GetComponent<Text>().text);
        // A 65-second break that is 3.5 seconds in has 61.5 seconds left, which shows as "1:01".
        Assert.Equal("1:01", page.transform.Find("bg_time/txt_time").GetComponent<Text>().text);
        // 3.5 + 62 = 65.5 seconds is past the 65-second break, so the page is gone. The next page
        // appears only after a fresh 2 seconds of play: not at 1 second, but by 2.5 seconds.
        EngineHost.Run(62f);
        Assert.Null(Relax());
        EngineHost.Run(1f);
        Assert.Null(Relax());
        EngineHost.Run(1.5f);
        Assert.NotNull(Relax());
    }

    [Fact]
    public void BreakButtonOpensEyeRestSettingWhoseSwitchEndsTheBreak()
    {
        LaunchWithBreak(1, 60);
        EngineHost.Run(1.2f);
        Relax().transform.Find("btn_setting").GetComponent<Button>().onClick.Invoke();
        Transform set = GameSettingCon.instance.transform;
        Assert.Same(Canvas(), set.parent);
        // The break button opens settings under Canvas in eye-rest mode: the keepEye panel and its
        // "on" mark show, and the normal panel is hidden.
        Assert.True(set.gameObject.activeSelf && set.Find("keepEye").gameObject.activeSelf && set.Find("keepEye/btn_eye/on").gameObject.activeSelf);
        Assert.False(set.Find("normal").gameObject.activeSelf);
        set.Find("keepEye/btn_eye").GetComponent<Button>().onClick.Invoke();
        EngineHost.Step();
        Assert.False(GameManager.instance.GetisOpneKeepEyeMode());
        Assert.False(set.Find("keepEye/btn_eye/on").gameObject.activeSelf);
        Assert.Null(Relax());
        set.Find("keepEye/btn_close").GetComponent<Button>().onClick.Invoke();
        // Closing moves the settings page back under GameManager and hides it. Because the
        // eye-rest mode is off, no break comes even after 3 more seconds.
        Assert.Same(GameManager.instance.transform, set.parent);
        Assert.False(set.gameObject.activeSelf);
        EngineHost.Run(3f);
        Assert.Null(Relax());
    }

    [Theory]
    [InlineData(true, 6, 1)]
    [InlineData(true, 4, 0)]
    [InlineData(false, 6, 0)]
    public void FocusFiveSecondsAfterRatingAskSetsIsEvalute(bool asked, int secondsAgo, int isEvalute)
    {
        // Made directly rather than through a launch, since only its focus handling is tested.
        GameManager gm = new GameObject("GameManager").AddComponent<GameManager>();
        if (asked) gm.SetisShowEvalute();
        PlayerPrefs.SetString("intervalTime", DateTime.Now.AddSeconds(-secondsAgo).ToString("yyyy/MM/dd HH:mm:ss"));
        EngineHost.SendFocus(true);
        // On regaining focus, isEvalute becomes 1 only if a rating was asked for at least 5
        // seconds before intervalTime: 6 seconds gives 1, 4 seconds gives 0, and no ask gives 0.
        Assert.Equal(isEvalute, PlayerPrefs.GetInt("isEvalute"));
    }

    [Fact]
    public void RatingPageYesRatesStoresAndClosesAndQuitCloses()
    {
        EngineHost.RegisterPrefab("UIPrefab/UI_EvaluteCon", () => { GameObject p = Node(null, "rate"); p.AddComponent<UI_EvaluteCon>(); return p; });
        Transform canvas = Node(null, "Canvas").transform;
        UIManager.instance.ShowEvalute(canvas);
        EngineHost.Step();
        canvas.GetComponentInChildren<UI_EvaluteCon>().YesBtnClcik(null);
        // Yes makes exactly one analytics call, rateus(), stores Evalute = 1 and removes the page
        // on the next step.
        Assert.Equal(new[] { "rateus()" }, AnalyAdapter.getInstance().Calls);
        Assert.Equal(1, PlayerPrefs.GetInt("Evalute"));
        EngineHost.Step();
        Assert.Null(canvas.GetComponentInChildren<UI_EvaluteCon>());
        UIManager.instance.ShowEvalute(canvas);
        EngineHost.Step();
        canvas.GetComponentInChildren<UI_EvaluteCon>().QuitBtnClcik(null);
        EngineHost.Step();
        Assert.Null(canvas.GetComponentInChildren<UI_EvaluteCon>());
    }

    [Theory]
    [InlineData(true, 0, true)]
    [InlineData(false, 0, false)]
    [InlineData(true, 1, false)]
    public void RateButtonShowsWithMarketSwitchUntilRated(bool market, int rated, bool shown)
    {
        if (market) IapAdapter.getInstance().TestTurnOnSwitch("showMarket");
        PlayerPrefs.SetInt("Evalute", rated);
        unlockEvalute btn = new GameObject("rate").AddComponent<unlockEvalute>();
        EngineHost.Step();
        // The button stays visible only when the showMarket switch is on and Evalute is 0.
        Assert.Equal(shown, btn.gameObject.activeSelf);
        if (!shown) return;
        btn.EvaluteBtnClick(null);
        Assert.False(btn.gameObject.activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("Evalute"));
        Assert.Contains("rateus()", AnalyAdapter.getInstance().Calls);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void AboutUsWeChatWithSwitchCopyConfirmPhoneAndQuit(bool wechat)
    {
        if (wechat) IapAdapter.getInstance().TestTurnOnSwitch("wechat");
        GameObject page = Node(null, "about");
        Node(page.transform, "btn_wechat");
        Node(page.transform, "bg1").SetActive(false);
        UI_AboutUs ui = page.AddComponent<UI_AboutUs>();
        EngineHost.Step();
        Assert.Equal(wechat, page.transform.Find("btn_wechat").gameObject.activeSelf);
        ui.WeChatBrnClick(null);
        Assert.True(page.transform.Find("bg1").gameObject.activeSelf);
        ui.ConfirmBtnClick(null);
        Assert.False(page.transform.Find("bg1").gameObject.activeSelf);
        // Confirm hides bg1 and leaves a copy call followed by a GoWechat call as the last two
        // adapter calls.
        Assert.Equal(new[] { "CopyToClip(Sample-Studio)", "GoWechat()" }, IapAdapter.getInstance().Calls.TakeLast(2));
        ui.PhoneBrnClick(null);
        Assert.True(Logged("url: tel://0000-12345678"));
        ui.QuitBrnClick(null);
        EngineHost.Step();
        // Unity's overloaded == makes a destroyed object compare equal to null, so this checks
        // that quit destroyed the page.
        Assert.True(page == null);
    }

    [Fact]
    public void AdTipQuitRemovesIt()
    {
        UI_ADtip tip = new GameObject("adtip").AddComponent<UI_ADtip>();
        tip.QuitBtnClick(null);
        EngineHost.Step();
        Assert.True(tip == null);
    }

    [Theory]
    [InlineData(2, true)]
    [InlineData(3, false)]
    public void DollTipOnFirstThreeStartsOnly(int starts, bool shown)
    {
        PlayerPrefs.SetInt("dollTip", starts);
        dollTIp tip = new GameObject("tip").AddComponent<dollTIp>();
        EngineHost.Step();
        Assert.Equal(shown, tip.gameObject.activeSelf);
        // dollTip works like startTip: it shows while the count is below 3, and the count stops at
        // 3.
        Assert.Equal(Math.Min(starts + 1, 3), PlayerPrefs.GetInt("dollTip"));
        if (!shown) return;
        tip.QuitBtnClick(null);
        Assert.False(tip.gameObject.activeSelf);
    }

    [Theory]
    [InlineData(5, 5, false)]
    [InlineData(3, 3, false)]
    [InlineData(0, 0, true)]
    [InlineData(-1, 4, true)]
    public void LivesTintLostMarksAndNoneLeftLoadsBuildSceneThree(int life, int tintFrom, bool lost)
    {
        // "over" is registered fourth, which puts it at index 3 in registration order, the scene
        // the test name ties to build scene three.
        foreach (string s in new[] { "Loading", "Start", "choosegame", "over" }) EngineHost.RegisterScene(s, () => { });
        EngineHost.LoadScene("choosegame");
        Color red = new Color(1, 0, 0, 1);
        XDisPlay x = new GameObject("x").AddComponent<XDisPlay>();
        x.myColor = red;
        x.life = life;
        // Five mark objects, each with a SpriteRenderer.
        x.X = Enumerable.Range(0, 5).Select(i => { GameObject g = new GameObject("X" + i); g.AddComponent<SpriteRenderer>(); return g; }).ToArray();
        SpriteRenderer[] r = x.X.Select(g => g.GetComponent<SpriteRenderer>()).ToArray();
        EngineHost.Step();
        // For example, life 3 turns marks 3 and 4 red and leaves 0 to 2 unchanged; life -1 turns
        // only mark 4 red.
        Assert.Equal(Enumerable.Range(0, 5).Select(i => i >= tintFrom), r.Select(s => s.color.Equals(red)));
        Assert.Equal(lost ? "over" : "choosegame", SceneManager.GetActiveScene().name);
    }
}
