/*
 * Drives the launch screen (UI_Start), the range menu (UI_chooseGame) and the number picker
 * (choosenumberC) through the engine host. Each scene is built from the minimal named nodes these
 * components look up by path, then loaded. The static fields start, menu and picker pick up the
 * component created inside the scene factory, so the builder can hand back the live instance. One
 * Step after loading lets the component's start code run. Timed behaviour is checked by running
 * the host for a number of seconds and then reading logs, adapter calls, PlayerPrefs and GameData.
 * Menu and Picker are called again within a test to revisit a scene and see what carries over.
 */
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using Bones2D;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
    static string Scene() { return SceneManager.GetActiveScene().name; }

    /// <summary>A prefab holding a "hand" child (clone names differ from the engine's, child names don't).</summary>
    internal static void Prefab(string path, Action<GameObject> build = null)
    {
        // build runs after the "hand" child already exists, so callers can add components to the
        // root, as Menu does for UI_EvaluteCon.
        EngineHost.RegisterPrefab(path, () => { GameObject g = Node(null, "p"); Node(g.transform, "hand"); build?.Invoke(g); return g; });
    }

    /// <summary>The launch scene, then the given scene as "Start" once the splash loads it.</summary>
    internal static void Launch(Action start)
    {
        // The real launch scene is registered under "Loading", and the caller's builder under
        // "Start".
        EngineHost.RegisterScene("Loading", Program.BuildLaunchScene);
        EngineHost.RegisterScene("Start", start);
        EngineHost.LoadScene("Loading");
        // The tests rely on 2.1 seconds being enough for the splash to have moved on to "Start".
        EngineHost.Run(2.1f);
    }

    /// <summary>
    /// Set inside BuildStart, because a scene factory runs within LoadScene and returns nothing to
    /// the caller.
    /// </summary>
    static UI_Start start;
    static void BuildStart()
    {
        // Builds every path UI_Start reads: the rating text, the sign image, a hidden bg, three
        // balloons each with a dragon whose Armature sits under "Animation", and three road nodes.
        Transform s = Node(Node(null, "Canvas").transform, "start").transform;
        Add<Text>(s, "btn_evalute/txt_evalute");
        Add<Image>(s, "sign");
        Add<Image>(s, "bg").gameObject.SetActive(false);
        Transform[] d = new Transform[3];
        // Index i links balloon number i+1 to a dragon and a road: 0 is Rex, 1 is Coco and 2 is
        // Nick. The tests check parent names such as "CocoLoad" against this.
        for (int i = 0; i < 3; i++)
        {
            d[i] = Node(s, "bg1/ballon/" + (i + 1) + "/main/" + "dragon").transform;
            Add<Armature>(d[i], "Animation");
            Node(s, "Road/" + new[] { "Rex", "Coco", "Nick" }[i] + "Load");
        }
        GameObject ev = Node(s, "events");
        // The events panel starts hidden; the tests expect UI_Start to show it only once the
        // slide-in is over.
        ev.SetActive(false);
        start = s.gameObject.AddComponent<UI_Start>();
        // The dragon and event references are assigned while the factory is still running, which
        // is before the Step that callers take to run start logic.
        start.RexDrgon = d[0]; start.CocoDrgon = d[1]; start.NickDrgon = d[2]; start.EventTrans = ev.transform;
    }

    static UI_Start Start(string saved = "", bool launch = false)
    {
        // The saved dragon is written before the scene loads, so UI_Start sees it when it starts;
        // an empty string means no dragon is saved.
        GameData.instance.SetDrgonName(saved);
        // The clickTip prefab supplies the "hand" child that the tip tests look for.
        Prefab("UIPrefab/clickTip");
        if (launch) Launch(BuildStart);
        else { EngineHost.RegisterScene("Start", BuildStart); EngineHost.LoadScene("Start"); }
        EngineHost.Step();
        return start;
    }

    /// <summary>
    /// Reads the dragon armature's animator state; the tests compare it with "wait" and "walk".
    /// </summary>
    static string State(Transform dragon) { return dragon.Find("Animation").GetComponent<Armature>().animator.state; }

    [Fact]
    public void StartSlidesInThenChosenDragonWalksOffAndLoadsMenu()
    {
        UI_Start ui = Start();
        Assert.Equal("Rate Us", ui.transform.Find("btn_evalute/txt_evalute").GetComponent<Text>().text);
        Assert.Contains("sound: dino_bgm", EngineHost.Logs);
        Assert.False(ui.EventTrans.gameObject.activeSelf);
        // After 2 seconds the slide-in is over: the choice events are active, Nick is waiting and
        // the tip hand is shown.
        EngineHost.Run(2f);
        Assert.True(ui.EventTrans.gameObject.activeSelf);
        Assert.Equal("wait", State(ui.NickDrgon));
        Assert.NotNull(GameObject.Find("hand"));
        ui.ChooseCoco(null);
        // Choosing hides the events at once and moves Coco onto its "CocoLoad" road.
        Assert.False(ui.EventTrans.gameObject.activeSelf);
        Assert.Equal("CocoLoad", ui.CocoDrgon.parent.name);
        EngineHost.Run(0.6f);
        Assert.Equal("walk", State(ui.CocoDrgon));
        Assert.Contains("sound: coco_sound", EngineHost.Logs);
        // The name is still empty 0.6 seconds in. It is saved only when the walk ends and
        // choosegame loads, 2.1 seconds later.
        Assert.Equal("", GameData.instance.GetDrgonName());
        EngineHost.Run(2.1f);
        Assert.Equal("choosegame", Scene());
        Assert.Equal("Coco", GameData.instance.GetDrgonName());
        Assert.True(GameData.instance.showAnimation);
    }

    [Theory]
    [InlineData(SystemLanguage.French, "Notez-nous", "logo_French")]
    [InlineData(SystemLanguage.ChineseTraditional, "給我們評分", "logo_ChineseTraditional")]
    [InlineData(SystemLanguage.Japanese, "Rate Us", "logo_English")]
    public void StartSignFollowsSystemLanguageWithEnglishForOthers(SystemLanguage lang, string rate, string logo)
    {
        // Set before Start(), because the rating text and the logo are chosen when the scene
        // starts; Japanese has no entry of its own and falls back to the English text and logo.
        EngineHost.systemLanguage = lang;
        UI_Start ui = Start();
        Assert.Equal(rate, ui.transform.Find("btn_evalute/txt_evalute").GetComponent<Text>().text);
        Assert.Equal(logo, ui.transform.Find("sign").GetComponent<Image>().sprite.name);
    }

    [Theory]
    [InlineData(2, true)]
    [InlineData(3, false)]
    public void StartClickTipOnlyOnFirstThreeVisits(int visits, bool shown)
    {
        PlayerPrefs.SetInt("startTip", visits);
        Start();
        EngineHost.Run(2.1f);
        Assert.Equal(shown, GameObject.Find("hand") != null);
        // startTip counts visits up to 3. At 2 the tip shows and the count becomes 3; at 3 no tip
        // shows and the count stays at 3.
        Assert.Equal(Math.Min(visits + 1, 3), PlayerPrefs.GetInt("startTip"));
    }

    [Fact]
    public void ChoosingAnotherDragonSendsSavedOneBackToItsBalloon()
    {
        UI_Start ui = Start("Rex");
        Assert.Equal("RexLoad", ui.RexDrgon.parent.name);
        EngineHost.Run(2.1f);
        ui.ChooseNick(null);
        EngineHost.Run(0.6f);
        // Rex, which was on its road because it was saved, goes back under balloon 1's "main" at
        // anchoredPosition zero, while Nick takes its own road.
        Assert.Same(ui.transform.Find("bg1/ballon/1/main"), ui.RexDrgon.parent);
        Assert.Equal(Vector2.zero, ui.RexDrgon.GetComponent<RectTransform>().anchoredPosition);
        Assert.Equal("NickLoad", ui.NickDrgon.parent.name);
        EngineHost.Run(2.1f);
        Assert.Equal("Nick", GameData.instance.GetDrgonName());
    }

    [Theory]
    [InlineData("", "Start")]
    [InlineData("Rex", "choosegame")]
    [InlineData("Coco", "choosegame")]
    [InlineData("Nick", "choosegame")]
    public void LoadButtonReplaysSavedDragonAndDoesNothingWithNone(string saved, string scene)
    {
        UI_Start ui = Start(saved);
        EngineHost.Run(2.1f);
        ui.LoadBtnClick(null);
        // With no saved dragon, the load button leaves the choice events open and the scene stays
        // "Start". With a saved one, the events hide and choosegame loads within 2.7 seconds, with
        // the name unchanged.
        Assert.Equal(saved == "", ui.EventTrans.gameObject.activeSelf);
        EngineHost.Run(2.7f);
        Assert.Equal(scene, Scene());
        Assert.Equal(saved, GameData.instance.GetDrgonName());
    }

    [Fact]
    public void RateAsksStoreAndParentOpensSettingsUnderCanvas()
    {
        // Goes through the real launch scene, so the settings page is opened with whatever that
        // scene sets up.
        UI_Start ui = Start("", true);
        ui.EvaluteBtnClick(null);
        Assert.Contains("rateus()", AnalyAdapter.getInstance().Calls);
        Assert.Equal(1, PlayerPrefs.GetInt("Evalute"));
        ui.ParentBtnClick(null);
        GameSettingCon set = GameSettingCon.instance;
        Assert.Same(GameObject.Find("Canvas").transform, set.transform.parent);
        Assert.True(set.gameObject.activeInHierarchy && set.transform.Find("normal").gameObject.activeSelf);
        Assert.False(set.transform.Find("keepEye").gameObject.activeSelf);
        Assert.Equal(Vector3.one, set.transform.localScale);
        // The settings page must sit under Canvas at unit scale, with its right and top edges
        // flush (offsetMax zero), and show its normal panel rather than the eye-rest panel.
        Assert.Equal(Vector2.zero, set.GetComponent<RectTransform>().offsetMax);
    }

    static UI_chooseGame menu;
    static UI_chooseGame Menu()
    {
        // Rex becomes the default because the only dragon prefab registered here is
        // drgonPrefab/choosegame/Rex.
        if (GameData.instance.GetDrgonName() == "") GameData.instance.SetDrgonName("Rex");
        Prefab("UIPrefab/clickTipUI");
        Prefab("drgonPrefab/choosegame/Rex");
        Prefab("UIPrefab/UI_EvaluteCon", g => g.AddComponent<UI_EvaluteCon>());
        EngineHost.RegisterScene("choosegame", () =>
        {
            Transform m = Node(Node(null, "Canvas").transform, "menu").transform;
            Node(m, "Rect/Content/bg2/stage/drgon");
            Add<Text>(m, "Rect/Content/bg3/learnTwenty/txt");
            // The six lights start inactive; the tests expect them all on after 0.6 seconds.
            for (int i = 1; i <= 6; i++) Node(m, "Rect/Content/bg3/dollmachine/Alllight/light" + i).SetActive(false);
            Add<Image>(m, "bg");
            menu = m.gameObject.AddComponent<UI_chooseGame>();
        });
        EngineHost.LoadScene("choosegame");
        EngineHost.Step();
        return menu;
    }

    [Fact]
    public void MenuShowsDragonAdsTipAndLightsAndQuitLoadsStart()
    {
        UI_chooseGame ui = Menu();
        Transform c = ui.transform.Find("Rect/Content");
        Assert.NotNull(c.Find("bg2/stage/drgon/drgon/hand"));
        // Both tip hands must appear: the dragon prefab's hand two levels under stage/drgon, and
        // the clickTipUI hand under a direct child of Content.
        Assert.Contains(c.Cast<Transform>(), t => t.Find("hand") != null);
        Assert.Contains("showBanner(LEFT_BOTTOM, main)", AdAdapter.getInstance().Calls);
        Assert.Contains("showNativeIconAd(icon, 0, 0, 150, 150)", AdAdapter.getInstance().Calls);
        // A first visit starts with Content scrolled to x = 2900.
        Assert.Equal(new Vector2(2900, 0), c.GetComponent<RectTransform>().anchoredPosition);
        EngineHost.Run(0.6f);
        Assert.All(Enumerable.Range(1, 6), i => Assert.True(c.Find("bg3/dollmachine/Alllight/light" + i).gameObject.activeSelf));
        Assert.False(ui.transform.Find("bg").gameObject.activeSelf);
        ui.QuitBtnClick(null);
        EngineHost.Step();
        Assert.Equal("Start", Scene());
        Assert.Contains("showInterstitialVideoAd(main)", AdAdapter.getInstance().Calls);
    }

    [Theory]
    [InlineData("TenGameClick", 1, "learnTen", "")]
    [InlineData("twentyGameClick", 11, "learnTwenty", "")]
    [InlineData("thirtyGameClick", 21, "learnThirty", "")]
    [InlineData("fourtyGameClick", 31, "learnFourty", "")]
    [InlineData("fiftyGameClick", 41, "learnfifty", "")]
    [InlineData("sixtyGameClick", 51, "learnsixty", "sixty", GameData.iapType.IAPID_WHEEL)]
    [InlineData("seventyGameClick", 61, "learnseventy", "seventy", GameData.iapType.IAPID_JUICE)]
    [InlineData("eightyGameClick", 71, "learneighty", "eighty", GameData.iapType.IAPID_ICE)]
    [InlineData("ninetyGameClick", 81, "learnninety", "ninety", GameData.iapType.IAPID_CAKE)]
    [InlineData("hundredGameClick", 91, "learnhundred", "hundred", GameData.iapType.IAPID_PIE)]
    [InlineData("DrawGame", 0, "TraceNumber", "")]
    public void RangeButtonStoresRangeAndOpensPicker(string handler, int basic, string game, string level, GameData.iapType iap = 0)
    {
        UI_chooseGame ui = Menu();
        // Calls the handler by its name through reflection so that one test covers every button;
        // each handler takes a single argument, which is passed as null.
        typeof(UI_chooseGame).GetMethod(handler).Invoke(ui, new object[] { null });
        EngineHost.Step();
        Assert.Equal("choosenumber", Scene());
        Assert.Equal(basic, PlayerPrefs.GetInt("basicNum"));
        Assert.Equal(game, PlayerPrefs.GetString("GameScene"));
        Assert.Equal(level, GameData.instance.currentLevel);
        Assert.Equal(iap, GameData.instance.currentIapType);
    }

    [Fact]
    public void MenuScrollPositionIsKeptAcrossVisits()
    {
        // Scrolls Content to x = -700, leaves for Dollmachine and comes back. The position must be
        // restored, so it has to survive the scene reload outside the Content object.
        Menu().transform.Find("Rect/Content").GetComponent<RectTransform>().anchoredPosition = new Vector2(-700, 0);
        menu.DollMachineClick(null);
        EngineHost.Step();
        Assert.Equal("Dollmachine", Scene());
        Assert.Equal(new Vector2(-700, 0), Menu().transform.Find("Rect/Content").GetComponent<RectTransform>().anchoredPosition);
        Assert.False(menu.transform.Find("bg").gameObject.activeSelf);
    }

    [Theory]
    [InlineData(2, -1, 0, false)]
    [InlineData(3, -1, 0, true)]
    [InlineData(3, -1, 1, false)]
    [InlineData(3, 23, 0, false)]
    [InlineData(3, 25, 0, true)]
    public void RatingPromptAfterThreeGamesAtMostOnceADay(int games, int hoursAgo, int rated, bool shown)
    {
        PlayerPrefs.SetInt("isEvalute", rated);
        // A hoursAgo of -1 leaves EvaluteTime unset, which counts as never asked. At 23 hours
        // there is no prompt; at 25 hours there is.
        if (hoursAgo >= 0) PlayerPrefs.SetString("EvaluteTime", DateTime.Now.AddHours(-hoursAgo).ToString("yyyy/MM/dd HH:mm:ss"));
        Menu();
        // When the prompt shows, a second round of three games follows to check that it does not
        // come back within the same day.
        for (int round = 0; round < (shown ? 2 : 1); round++)
        {
            // Each game is one trip to Dollmachine and back to a freshly loaded menu. The prompt
            // is looked for on the menu after the last return.
            for (int i = 0; i < games; i++) { menu.DollMachineClick(null); EngineHost.Step(); Menu(); }
            Assert.Equal(shown && round == 0, GameObject.Find("Canvas").GetComponentInChildren<UI_EvaluteCon>() != null);
        }
    }

    static choosenumberC picker;
    static choosenumberC Picker(int basic, string game)
    {
        // Written before the scene loads, because choosenumberC builds its ten labels from
        // basicNum when it starts.
        PlayerPrefs.SetInt("basicNum", basic);
        PlayerPrefs.SetString("GameScene", game);
        EngineHost.RegisterScene("choosenumber", () =>
        {
            Transform p = Node(Node(null, "Canvas").transform, "picker").transform;
            // Each of the ten buttons has an egg node and a hidden number text. The picker shows
            // one or the other, depending on whether that number is marked as played.
            for (int i = 0; i < 10; i++) { Node(p, "allBtn/" + i + "/egg"); Add<Text>(p, "allBtn/" + i + "/txt").gameObject.SetActive(false); }
            Add<Text>(p, "light/txt");
            p.Find("light").gameObject.SetActive(false);
            picker = p.gameObject.AddComponent<choosenumberC>();
            picker.eventTrans = Node(p, "events").transform;
        });
        EngineHost.LoadScene("choosenumber");
        EngineHost.Step();
        return picker;
    }

    [Fact]
    public void PickerShowsRangeAndMarksThenPickLoadsGame()
    {
        // The key is the number followed by the scene name: "23learnThirty" marks 23 as played.
        // Button 2 (21 + 2) therefore shows its number, while button 4 still shows an egg.
        PlayerPrefs.SetInt("23learnThirty", 1);
        choosenumberC ui = Picker(21, "learnThirty");
        Func<int, string, bool> on = (i, part) => ui.transform.Find("allBtn/" + i + "/" + part).gameObject.activeSelf;
        Assert.Equal(Enumerable.Range(21, 10).Select(n => n.ToString()), Enumerable.Range(0, 10).Select(i => ui.transform.Find("allBtn/" + i + "/txt").GetComponent<Text>().text));
        Assert.True(on(2, "txt") && !on(2, "egg") && on(4, "egg") && !on(4, "txt"));
        ui.Btn4Click(null);
        Assert.Equal(25, GameData.instance.GetGameNumber());
        Assert.Equal("25", ui.transform.Find("light/txt").GetComponent<Text>().text);
        Assert.True(ui.transform.Find("light").gameObject.activeSelf);
        ui.QuitBtnClick(null);
        EngineHost.Step();
        Assert.Equal("choosegame", Scene());
        ui = Picker(21, "learnThirty");
        // Picking 25 earlier wrote its own mark, so on the next visit button 4 shows its number as
        // well.
        Assert.True(on(4, "txt") && !on(4, "egg"));
        ui.LoadGameScene();
        EngineHost.Step();
        Assert.Equal("learnThirty", Scene());
    }

    [Theory]
    [InlineData(0)] [InlineData(1)] [InlineData(2)] [InlineData(3)] [InlineData(4)]
    [InlineData(5)] [InlineData(6)] [InlineData(7)] [InlineData(8)] [InlineData(9)]
    public void EachNumberButtonPicksItsOwnNumber(int i)
    {
        choosenumberC ui = Picker(71, "learneighty");
        // The red colour set on the button's text must be copied to the "light" text when the
        // number is picked.
        ui.transform.Find("allBtn/" + i + "/txt").GetComponent<Text>().color = new Color(1, 0, 0, 1);
        typeof(choosenumberC).GetMethod("Btn" + i + "Click").Invoke(ui, new object[] { null });
        Assert.Equal(71 + i, GameData.instance.GetGameNumber());
        // Each Btn i picks basicNum + i. For example, Btn5 with basicNum 71 picks 76 and sets
        // "76learneighty" to 1.
        Assert.Equal(1, PlayerPrefs.GetInt((71 + i) + "learneighty"));
        Assert.Equal((71 + i).ToString(), ui.transform.Find("light/txt").GetComponent<Text>().text);
        Assert.Equal(new Color(1, 0, 0, 1), ui.transform.Find("light/txt").GetComponent<Text>().color);
        Assert.False(ui.eventTrans.gameObject.activeSelf);
    }

    [Theory]
    [InlineData(SystemLanguage.English, 15, "English/fifteen", null)]
    [InlineData(SystemLanguage.German, 57, "English/fifty", "English/seven")]
    [InlineData(SystemLanguage.ChineseSimplified, 100, "Chinese/onehundred", null)]
    public void PickSpeaksNumberFromLanguageVoiceFolder(SystemLanguage lang, int n, string first, string second)
    {
        EngineHost.systemLanguage = lang;
        // Btn0 picks basicNum + 0, so n is the number that is spoken.
        Picker(n, "learnTen").Btn0Click(null);
        // The private "sources" dictionary on AudioPlayer is keyed by the clip paths it has
        // loaded; only the "Voice/" entries are compared, sorted so that load order does not
        // matter.
        var paths = ((IDictionary)typeof(AudioPlayer).GetField("sources", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(AudioPlayer.Instance)).Keys.Cast<string>();
        Assert.Equal(new[] { first, second }.Where(p => p != null).Select(p => "Voice/" + p).OrderBy(p => p), paths.Where(p => p.StartsWith("Voice/")).OrderBy(p => p));
        Assert.Contains("sound: " + first.Split('/')[1], EngineHost.Logs);
        if (second == null) return;
        // A two-part number such as 57 plays "fifty" first; "seven" follows only after about 0.6
        // seconds.
        Assert.DoesNotContain("sound: " + second.Split('/')[1], EngineHost.Logs);
        EngineHost.Run(0.6f);
        Assert.Contains("sound: " + second.Split('/')[1], EngineHost.Logs);
    }
}
