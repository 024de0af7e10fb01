using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class LockTests : GameTest
{
    static GameObject Shop<T>() where T : Component, new()
    {
        T s = Add<T>(null, typeof(T).Name);
        Add<Text>(s.transform, "main/txt_info");
        Add<Image>(s.transform, "single");
        Node(s.transform, "buyImg").SetActive(false);
        return s.gameObject;
    }

    /// <summary>The shop, gate and lock prefabs, the switches, and the scenes: a locked game and the games menu.</summary>
    static void Setup(bool pay, bool ad)
    {
        PaidGamesTests.Prefabs();
        EngineHost.RegisterPrefab("UIPrefab/UI_normalshop", Shop<UI_normalshop>);
        EngineHost.RegisterPrefab("UIPrefab/RewardAD", Shop<RewardAD>);
        EngineHost.RegisterPrefab("UIPrefab/UI_shop3", Shop<UI_shop3>);
        EngineHost.RegisterPrefab("UIPrefab/ParentalGate", () =>
        {
            ParentalGate g = Add<ParentalGate>(null, "ParentalGate");
            foreach (string b in "0123456789".Select(c => c.ToString()).Concat(new[] { "check", "delete", "quit" })) Add<Button>(g.transform, "number/btn_" + b);
            foreach (string t in new[] { "date", "msg1", "msg2", "msg3" }) Add<Text>(g.transform, "number/txt_" + t);
            return g.gameObject;
        });
        if (pay) IapAdapter.getInstance().TestTurnOnSwitch("pay_estimate");
        if (ad) IapAdapter.getInstance().TestTurnOnSwitch("incentive_ad_2");
        foreach (string s in new[] { "learnseventy", "learneighty", "learnninety" }) EngineHost.RegisterScene(s, () => PaidGamesTests.MachineGame(s, "glass"));
        EngineHost.RegisterScene("choosegame", () =>
        {
            Transform locks = Node(Node(null, "Canvas").transform, "locks").transform;
            locks.gameObject.AddComponent<AllLockCon>();
            Node(locks, "evalute");
            string[] names = { "sixty", "seventy", "eighty", "ninety", "hundred" };
            for (int i = 0; i < 5; i++)
            {
                Add<Button>(locks, names[i]);
                Add<LockCon>(locks, names[i]).currentType = (GameData.iapType)(i + 1);
            }
        });
    }

    /// <summary>Opens the level's lock: the game's lock page, or the menu's locked button.</summary>
    static void OpenLock(string scene, string level)
    {
        if (scene == "choosegame")
        {
            SceneManager.LoadScene(scene);
            EngineHost.Step();
            EngineHost.Step();
            AllLockCon.instance.transform.Find(level).GetComponent<Button>().onClick.Invoke();
        }
        else
        {
            GameData.instance.currentLevel = level;
            GameData.instance.currentIapType = (GameData.iapType)(Array.IndexOf(new[] { "sixty", "seventy", "eighty", "ninety", "hundred" }, level) + 1);
            EngineHost.LoadScene(scene);
            EngineHost.Step();
            Lock.instance.LockBtnClick(Lock.instance.GetComponentInChildren<Button>());
        }
        EngineHost.Step();
    }

    static void Press(string key)
    {
        GameObject.Find("ParentalGate").transform.Find("number/btn_" + key).GetComponent<Button>().onClick.Invoke();
    }

    static void TypeYear(int yearsBack)
    {
        EngineHost.Step();
        foreach (char c in (DateTime.Now.Year - yearsBack).ToString()) Press(c.ToString());
        Press("check");
        EngineHost.Step();
    }

    static string Shown() { return new[] { "UI_normalshop", "RewardAD", "UI_shop3" }.FirstOrDefault(n => GameObject.Find(n) != null); }

    /// <summary>An unpaid game shows the lock page; its button opens the shop the two switches choose, or the coming-soon hint; quit goes to choosenumber.</summary>
    [Theory]
    [InlineData(true, true, "UI_normalshop")]
    [InlineData(false, true, "RewardAD")]
    [InlineData(true, false, "UI_shop3")]
    [InlineData(false, false, null)]
    public void LockPageOpensShopChosenBySwitches(bool pay, bool ad, string shop)
    {
        Setup(pay, ad);
        OpenLock("learnseventy", "seventy");
        Assert.True(Lock.instance.gameObject.activeInHierarchy);
        Assert.Equal(shop, Shown());
        Assert.Equal(shop == null, Logged("log: Hint: 即将开放，敬请期待"));
        Lock.instance.QuitBtnClick(null);
        EngineHost.Step();
        Assert.Equal("choosenumber", SceneManager.GetActiveScene().name);
    }

    /// <summary>A locked menu button stores its level, number range and scene, and opens the shop the switches choose.</summary>
    [Theory]
    [InlineData(true, true, "UI_normalshop")]
    [InlineData(false, true, "RewardAD")]
    [InlineData(true, false, "UI_shop3")]
    [InlineData(false, false, null)]
    public void MenuLockStoresLevelAndOpensShopChosenBySwitches(bool pay, bool ad, string shop)
    {
        Setup(pay, ad);
        OpenLock("choosegame", "eighty");
        Assert.Equal(("eighty", GameData.iapType.IAPID_ICE, 71, "learneighty"),
            (GameData.instance.currentLevel, GameData.instance.currentIapType, PlayerPrefs.GetInt("basicNum"), PlayerPrefs.GetString("GameScene")));
        Assert.Equal(shop, Shown());
        Assert.Equal(shop == null, Logged("log: Hint: 即将开放，敬请期待"));
    }

    /// <summary>The gate takes up to four digits, deletes one, agrees only for a birth year 16 to 100 years back (else clears and sounds wrong); quit closes it.</summary>
    [Theory]
    [InlineData(15, false)]
    [InlineData(16, true)]
    [InlineData(100, true)]
    [InlineData(101, false)]
    public void GateAgreesOnlyForBirthYear16To100YearsBack(int yearsBack, bool agrees)
    {
        Setup(true, false);
        OpenLock("choosegame", "sixty");
        GameObject.Find("UI_shop3").SendMessage("BuyAllBtnClick", new Button());
        EngineHost.Step();
        Text date = GameObject.Find("ParentalGate").transform.Find("number/txt_date").GetComponent<Text>();
        string year = (DateTime.Now.Year - yearsBack).ToString();
        Press("9");
        Press("delete");
        foreach (char c in year + "7") Press(c.ToString());
        Assert.Equal(year, date.text);
        Press("check");
        Assert.Equal(agrees ? year : "", date.text);
        Assert.Equal(!agrees, EngineHost.Logs.Any(l => l.StartsWith("sound: wrong")));
        Assert.Equal(agrees, IapAdapter.getInstance().Calls.Contains("purchase(1, Managed, 12, 解锁全部, 解锁全部)"));
        if (!agrees) Press("quit");
        EngineHost.Step();
        Assert.Null(GameObject.Find("ParentalGate"));
    }

    /// <summary>Buying one level in the menu's shop 3 goes through the gate to billing: unpaid keeps the lock; paid closes the shop, lifts that lock only, and the level plays.</summary>
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void MenuShopBuysOneLevelOnlyWhenPaid(bool paid)
    {
        Setup(true, false);
        OpenLock("choosegame", "eighty");
        if (paid) IapAdapter.getInstance().TestMarkPaid("4");
        GameObject.Find("UI_shop3").SendMessage("BuySingleBtnClick", new Button());
        TypeYear(30);
        Assert.Contains("purchase(4, Managed, 3, 解锁71到80, 解锁71到80)", IapAdapter.getInstance().Calls);
        Transform locks = AllLockCon.instance.transform;
        Assert.Equal((!paid, true, !paid), (locks.Find("eighty").gameObject.activeSelf, locks.Find("seventy").gameObject.activeSelf, GameObject.Find("UI_shop3") != null));
        SceneManager.LoadScene("choosegame");
        EngineHost.Step();
        EngineHost.Step();
        Assert.Equal(!paid, AllLockCon.instance.transform.Find("eighty").gameObject.activeSelf);
        SceneManager.LoadScene("learneighty");
        EngineHost.Step();
        EngineHost.Step();
        Assert.Equal(paid, Lock.instance == null);
    }

    /// <summary>The full version bought in shop 1, in a game or on the menu, closes the shop and lifts the locks there.</summary>
    [Theory]
    [InlineData("learnninety")]
    [InlineData("choosegame")]
    public void FullVersionBoughtInShop1LiftsLocksWhereItWasBought(string scene)
    {
        Setup(true, true);
        OpenLock(scene, "ninety");
        IapAdapter.getInstance().TestMarkPaid("1");
        GameObject.Find("UI_normalshop").SendMessage("BuyBtnClick", new Button());
        TypeYear(40);
        Assert.Null(GameObject.Find("UI_normalshop"));
        Assert.Contains("payProp(12, 1, 1, 12)", AnalyAdapter.getInstance().Calls);
        Assert.False(scene == "choosegame" ? AllLockCon.instance.GetComponentsInChildren<LockCon>().Any() : Lock.instance.gameObject.activeSelf);
    }

    /// <summary>With the pay switch off, the shops' buy buttons only say purchasing isn't available.</summary>
    [Theory]
    [InlineData("UI_normalshop", "BuyBtnClick")]
    [InlineData("UI_shop3", "BuySingleBtnClick")]
    public void BuyWithoutPaySwitchSaysUnavailable(string shop, string handler)
    {
        Setup(false, false);
        Transform canvas = Node(null, "Canvas").transform;
        if (shop == "UI_shop3") UIManager.instance.ShowShop3(canvas); else UIManager.instance.ShowShop1(canvas);
        EngineHost.Step();
        GameObject.Find(shop).SendMessage(handler, new Button());
        EngineHost.Step();
        Assert.True(Logged("log: Hint: 该计费暂不可用"));
        Assert.Null(GameObject.Find("ParentalGate"));
    }

    /// <summary>An ad button asks for a reward ad: none loaded unlocks nothing; a loaded one, watched to its end, stores the level and lifts the lock, or on the menu goes to choosenumber.</summary>
    [Theory]
    [InlineData("learnseventy", false, false)]
    [InlineData("learnseventy", false, true)]
    [InlineData("learnseventy", true, true)]
    [InlineData("choosegame", true, true)]
    public void RewardAdUnlocksLevelOnlyWhenLoaded(string scene, bool pay, bool loaded)
    {
        Setup(pay, true);
        OpenLock(scene, "seventy");
        if (loaded) AdAdapter.getInstance().TestLoadRewardAd();
        GameObject.Find(pay ? "UI_normalshop" : "RewardAD").SendMessage("ADBtnClick", new Button());
        EngineHost.Step();
        AdAdapter.getInstance().TestWatchAdToEnd();
        EngineHost.Step();
        Assert.Contains("hasRewardAd(free)", AdAdapter.getInstance().Calls);
        Assert.Equal(loaded, AdAdapter.getInstance().Calls.Contains("showRewardAd(free)"));
        Assert.Equal(loaded ? 1 : 0, PlayerPrefs.GetInt("seventy"));
        if (scene == "choosegame") Assert.Equal("choosenumber", SceneManager.GetActiveScene().name);
        else Assert.Equal(!loaded, Lock.instance.gameObject.activeSelf);
    }

    /// <summary>UI_shop shows the price the store sent; restore finds nothing; a restore answer naming the full version marks it bought, closes the shop and lifts the lock.</summary>
    [Fact]
    public void ShopShowsPriceAndRestoreAnswerUnlocks()
    {
        IapManager.instance.CheckIAP();
        GameObject plugin = GameObject.Find("PluginManager");
        plugin.SendMessage("OnIAPInfoGeted", "1|¥12.00");
        Transform canvas = Node(null, "Canvas").transform;
        Add<Lock>(canvas, "Lock");
        UI_shop shop = Add<UI_shop>(canvas, "shop");
        foreach (string t in new[] { "txt_ad", "txt_title", "btn_restore/Text", "btn_buy/txt_price" }) Add<Text>(shop.transform, t);
        EngineHost.Step();
        Assert.Equal(("Full version", "¥12.00"), (shop.transform.Find("txt_title").GetComponent<Text>().text, shop.transform.Find("btn_buy/txt_price").GetComponent<Text>().text));
        shop.RestoreBtnClick(null);
        EngineHost.Step();
        Assert.Contains("restore()", IapAdapter.getInstance().Calls);
        Assert.True(Lock.instance.gameObject.activeSelf && shop != null);
        plugin.SendMessage("OnRestoreQuerySuccess", "1");
        EngineHost.Step();
        Assert.True(IapManager.instance.isBuyFullversion());
        Assert.False(Lock.instance.gameObject.activeSelf || shop != null);
    }

    /// <summary>UI_Exchange sends the typed code; the store refuses it and nothing is bought.</summary>
    [Fact]
    public void RedemptionCodeIsSentAndRefused()
    {
        UI_Exchange exchange = Add<UI_Exchange>(null, "exchange");
        Add<InputField>(exchange.transform, "InputField").text = "ABCD1234";
        EngineHost.Step();
        exchange.ConfirmBtnClick(null);
        Assert.Contains("UseRedemptionCode(ABCD1234)", IapAdapter.getInstance().Calls);
        Assert.True(Logged("log: Hint: 兑换码无效"));
        Assert.False(IapManager.instance.isBuyFullversion());
        exchange.QuitBrnClick(null);
        EngineHost.Step();
        Assert.Null(GameObject.Find("exchange"));
    }
}
