/*
 * Builds a small hierarchy of named nodes under a scaled canvas for each counting scene, with the
 * scene's game script attached, then loads it through EngineHost and runs simulated time for the
 * intro. Each test drags between world positions read back from those transforms and runs more
 * frames. It then checks slot colours, active flags, parents, sounds in EngineHost.Logs, saved tip
 * flags and the active scene name. The Build methods store the transforms they create in instance
 * fields, so Begin must have run a Build before a test or helper reads those fields.
 */
using System;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>The counting games 1 to 50: a round from Start to "FruitCut" with the pointer, and wrong drops sent back.</summary>
public class CountingTests : GameTest
{
    /// <summary>
    /// Colour of an unfilled slot: the tests treat a slot as filled when its colour becomes
    /// Color.white, and as untouched while it stays Dim.
    /// </summary>
    static readonly Color Dim = new Color(1, 1, 1, 0.5f);

    /// <summary>
    /// Sets the game number and dragon name on GameData and registers the prefabs loaded by path.
    /// It returns the canvas that the Build methods hang their game node on.
    /// </summary>
    static Transform Scene(string scene, int number)
    {
        GameData.instance.SetGameNumber(number);
        GameData.instance.SetDrgonName("Rex");
        // The path joins the scene name with the dragon name set just above. FeedFood later aims
        // at the mouth child, which sits 100 canvas units above the root.
        EngineHost.RegisterPrefab("drgonPrefab/" + scene + "/Rex", () =>
        {
            GameObject d = Node(null, "Rex");
            Add<Bones2D.Armature>(d.transform, "Animation");
            Node(d.transform, "mouth").transform.localPosition = new Vector3(0, 100, 0);
            return d;
        });
        // Each prefab is an empty node named after the last part of its path, so
        // "Particle/Prefab/boomstar" builds a node named boomstar. The foreach variable is fresh
        // on each pass, so every lambda keeps its own p.
        foreach (string p in new[] { "Particle/Prefab/boomstar", "Particle/Prefab/Sparkleyellow", "Particle/Prefab/smallboomstar", "UIPrefab/moveTip" })
            EngineHost.RegisterPrefab(p, () => Node(null, p.Substring(p.LastIndexOf('/') + 1)));
        Node(null, "EventSystem");
        Transform canvas = Node(null, "Canvas").transform;
        // At 0.01, 100 canvas units make 1 world unit, so an Item's 100-unit box is 1 world unit
        // across. The far drops below, 1.5 to 3 world units off, lie 150 to 300 canvas units away.
        canvas.localScale = new Vector3(0.01f, 0.01f, 1);
        return canvas;
    }

    static Image Img(Transform parent, string path, float x = 0, float y = 0, string sprite = null)
    {
        Image img = Add<Image>(parent, path);
        img.transform.localPosition = new Vector3(x, y, 0);
        // The Resources stub names a sprite after the last path part, so "art/apple" gives a
        // sprite named apple. Wagon and Desk match pieces to targets by these names.
        if (sprite != null) img.sprite = Resources.Load<Sprite>("art/" + sprite);
        return img;
    }

    static Image Item(Transform parent, string path, float x, float y, string sprite, bool on = true)
    {
        Image img = Img(parent, path, x, y, sprite);
        // The Drag tag and the box are what mark this image as a draggable piece.
        img.gameObject.tag = "Drag";
        BoxCollider2D box = img.gameObject.AddComponent<BoxCollider2D>();
        box.size = new Vector2(100, 100);
        // With on false the box starts disabled, and the Physics2D stub skips disabled boxes, so a
        // raycast at this point misses it until the box is enabled.
        box.enabled = on;
        return img;
    }

    static void Anims(Transform parent, params string[] paths)
    {
        foreach (string p in paths) Add<DOTweenAnimation>(parent, p);
    }

    /// <summary>
    /// Registering before loading lets the scene build from the given action. The run of seconds
    /// covers the intro before any drag.
    /// </summary>
    static void Begin(string scene, Action build, float seconds)
    {
        EngineHost.RegisterScene(scene, build);
        EngineHost.LoadScene(scene);
        EngineHost.Run(seconds);
    }

    /// <summary>
    /// AudioSource.Play logs "sound: " plus the clip name, so either wrong clip adds one matching
    /// line.
    /// </summary>
    static int Wrongs() { return EngineHost.Logs.Count(l => l == "sound: wrong1" || l == "sound: wrong2"); }

    static void AssertSentBack(Transform item, Transform parent, Vector3 local)
    {
        // Exactly one wrong sound is expected, so a second rejection of the same drop would fail
        // the test.
        Assert.Equal(1, Wrongs());
        // Same instance, so the item must go back under the very parent it came from, not only to
        // a similar position.
        Assert.Same(parent, item.parent);
        Assert.Equal(local, item.localPosition);
    }

    static void AssertFruitCut()
    {
        Assert.Equal("FruitCut", SceneManager.GetActiveScene().name);
        // Zero wrong sounds over the whole run shows that no correct drop was rejected along the
        // way.
        Assert.Equal(0, Wrongs());
    }

    /// <summary>
    /// Slot i holds TenFruits[i - 1]: with number 3 the asked fruit sits in slot 3 and slot 4 holds
    /// another fruit.
    /// </summary>
    static readonly string[] TenFruits = { "apple", "banana", "strawberry", "kiwi", "grape", "orange", "cherry", "mango", "blueberry", "peach" };
    Transform ten, tenCart;

    void BuildTen(int number)
    {
        EngineHost.RegisterPrefab("GamePrefab/learn10/" + number, () =>
        {
            GameObject g = Img(null, "outlines", 0, 100).gameObject;
            // With number 3, number / 2f is 1.5, so the outlines sit at x = -225, -75 and 75.
            // Every outline starts Dim.
            for (int i = 0; i < number; i++) Img(g.transform, "o" + i, (i - number / 2f) * 150).color = Dim;
            return g;
        });
        Transform canvas = Scene("learnTen", number);
        var game = Add<learntengameC>(canvas, "game");
        ten = game.transform;
        Img(ten, "demand"); Img(ten, "demand/pp"); Add<Text>(ten, "demand/txt_num");
        // The ten slots run from x = -540 to 540 at y = -300, and each fruit sits at its slot's
        // centre.
        for (int i = 1; i <= 10; i++) { Img(ten, "allfruit/" + i, (i - 5.5f) * 120, -300); Item(ten, "allfruit/" + i + "/fruit", 0, 0, TenFruits[i - 1]); }
        game.drgonTrans = Node(ten, "dragon").transform;
        game.drgonTrans.localPosition = new Vector3(-1400, 0, 0);
        Node(game.drgonTrans, "main"); Node(game.drgonTrans, "shoppingcar");
        game.carTrans = tenCart = Node(game.drgonTrans, "car").transform;
        tenCart.localPosition = new Vector3(300, 0, 0);
        Node(tenCart, "main");
        Anims(tenCart, "wheel1", "wheel2");
    }

    /// <summary>The asked fruit dragged into every outline fills the cart; the dragon pulls it off to "FruitCut".</summary>
    [Theory]
    [InlineData(1)]
    [InlineData(10)]
    public void TenFillsTheCartAndLoadsFruitCut(int number)
    {
        Begin("learnTen", () => BuildTen(number), 3);
        Assert.Equal(number.ToString(), ten.Find("demand/txt_num").GetComponent<Text>().text);
        Assert.NotNull(ten.Find("dragon/main/drgon/Animation"));
        Assert.Equal(1, PlayerPrefs.GetInt("learnTenTip"));
        Transform fruit = ten.Find("allfruit/" + number + "/fruit");
        // The test expects the number's outline prefab under the cart's main/maingame, with one
        // child per outline.
        Transform[] outlines = tenCart.Find("main/maingame").Cast<Transform>().ToArray();
        Assert.Equal(number, outlines.Length);
        foreach (Transform o in outlines)
        {
            Drag(fruit.position, o.position);
            EngineHost.Run(1);
            Assert.Equal(Color.white, o.GetComponent<Image>().color);
        }
        // TurnNumToStr gives the clip name of the number's sound, which is logged once the last
        // outline is filled.
        Assert.Contains("sound: " + NumberNameM.instance.TurnNumToStr(number), EngineHost.Logs);
        // The extra run covers the cart leaving and the scene switch, which EngineHost applies at
        // the end of a frame.
        EngineHost.Run(4.5f);
        AssertFruitCut();
    }

    /// <summary>Another fruit on an outline, or the asked fruit dropped too far, goes back to its slot with the wrong sound.</summary>
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void TenSendsBackAWrongFruitOrAFarDrop(bool far)
    {
        Begin("learnTen", () => BuildTen(3), 3);
        // With far, the asked fruit (slot 3) is dropped 2.5 world units above the outline;
        // otherwise slot 4's fruit is dropped right on it.
        Transform fruit = ten.Find("allfruit/" + (far ? 3 : 4) + "/fruit"), slot = fruit.parent;
        Transform outline = tenCart.Find("main/maingame").GetChild(0);
        Drag(fruit.position, outline.position + (far ? new Vector3(0, 2.5f, 0) : Vector3.zero));
        EngineHost.Run(1);
        AssertSentBack(fruit, slot, Vector3.zero);
        Assert.Equal(Dim, outline.GetComponent<Image>().color);
    }

    Transform twenty, machine;

    void BuildTwenty(int number)
    {
        var game = Add<learnTwentyC>(Scene("learnTwenty", number), "game");
        twenty = game.transform;
        Img(twenty, "demand"); Img(twenty, "demand/main"); Img(twenty, "demand/pp"); Img(twenty, "bg");
        // The food starts with its box off and its light parent hidden.
        Item(twenty, "light/main", 0, 200, null, false);
        twenty.Find("light").gameObject.SetActive(false);
        Image purse = Item(twenty, "purse", -400, -250, null, false);
        // Reset to Untagged so that the purse, unlike the food, does not carry the Drag tag.
        purse.gameObject.tag = "Untagged";
        Img(purse.transform, "coin").gameObject.SetActive(false);
        game.drgonTrans = Node(twenty, "dragon").transform;
        game.machineTrans = machine = Node(twenty, "machine").transform;
        machine.localPosition = new Vector3(400, 0, 0);
        Add<Text>(machine, "txt_price");
        // Twenty hidden, Dim slots, each 20 canvas units below the one before.
        for (int i = 1; i <= 20; i++) { Img(machine, "mask/open/" + i, 0, -20 * i).color = Dim; machine.Find("mask/open/" + i).gameObject.SetActive(false); }
    }

    /// <summary>Coins from the purse fill the price's slots; the food then fed to the dragon leads to "FruitCut".</summary>
    [Theory]
    [InlineData(11)]
    [InlineData(20)]
    public void TwentyPaysTheCoinsFeedsTheDragonAndLoadsFruitCut(int number)
    {
        Begin("learnTwenty", () => BuildTwenty(number), 5.5f);
        Assert.Equal(number.ToString(), machine.Find("txt_price").GetComponent<Text>().text);
        Assert.Equal(1, PlayerPrefs.GetInt("learnTwentyTip"));
        PayCoins(number);
        // For 20 there is no slot 21, so Find gives null, the pattern fails and the check passes.
        // For 11, slot 12 must still be hidden.
        Assert.False(machine.Find("mask/open/" + (number + 1)) is Transform t && t.gameObject.activeSelf);
        FeedFood();
    }

    void PayCoins(int number)
    {
        Transform purse = twenty.Find("purse"), open = machine.Find("mask/open");
        for (int i = 1; i <= number; i++)
        {
            // Each drag from the purse to the slot group's centre should pay one coin, turning
            // slot i white in order.
            Drag(purse.position, open.position);
            EngineHost.Run(1);
            Assert.Equal(Color.white, open.Find(i.ToString()).GetComponent<Image>().color);
        }
        EngineHost.Run(2.5f);
    }

    void FeedFood()
    {
        Transform food = twenty.Find("light/main"), mouth = twenty.Find("dragon/drgon/mouth");
        Drag(food.position, mouth.position);
        EngineHost.Run(0.2f);
        Drag(food.position, mouth.position);
        EngineHost.Run(5);
        AssertFruitCut();
    }

    /// <summary>Once paid, a press on empty ground let go on the coin slot counts no coin; the food still leads to "FruitCut".</summary>
    [Fact]
    public void TwentyCountsNoCoinAfterThePriceIsPaid()
    {
        Begin("learnTwenty", () => BuildTwenty(11), 5.5f);
        PayCoins(11);
        // The press starts at a world point with no item box and is released on the slots, so slot
        // 12 must stay Dim.
        Drag(new Vector3(0, -3, 0), machine.Find("mask/open").position);
        EngineHost.Run(1);
        Assert.Equal(Dim, machine.Find("mask/open/12").GetComponent<Image>().color);
        FeedFood();
    }

    /// <summary>A coin dropped away from the machine goes back, hidden, into the purse with the wrong sound.</summary>
    [Fact]
    public void TwentySendsBackACoinDroppedAwayFromTheMachine()
    {
        Begin("learnTwenty", () => BuildTwenty(12), 5.5f);
        Transform purse = twenty.Find("purse"), coin = purse.Find("coin");
        // Dropped 3 world units (300 canvas units) above the purse, away from the machine.
        Drag(purse.position, purse.position + new Vector3(0, 3, 0));
        EngineHost.Run(1);
        AssertSentBack(coin, purse, Vector3.zero);
        Assert.False(coin.gameObject.activeSelf);
        Assert.Equal(Dim, machine.Find("mask/open/1").GetComponent<Image>().color);
    }

    Transform train, choose;

    /// <summary>
    /// The offered card is the one both active and with its box enabled; every choose card starts
    /// with neither.
    /// </summary>
    Transform Shown() { return choose.Cast<Transform>().First(c => c.gameObject.activeSelf && c.GetComponent<BoxCollider2D>().enabled); }

    Transform Wagon(Transform piece, bool same = true)
    {
        string name = piece.GetComponent<Image>().sprite.name;
        // Only the numbered carriages have a direct main child, so bg, demand, smoke and wheel1
        // are skipped. With same false, the first carriage whose main sprite has another name is
        // picked.
        return train.Cast<Transform>().First(w => w.Find("main") != null && (w.Find("main").GetComponent<Image>().sprite.name == name) == same);
    }

    void BuildThirty(int number)
    {
        var game = Add<learnthirtyC>(Scene("learnThirty", number), "game");
        Img(game.transform, "house/door");
        game.trainTrans = train = Node(game.transform, "train").transform;
        train.localPosition = new Vector3(-1400, 100, 0);
        // The carriages sit at x = -300, 0 and 300, and each main image starts at alpha 0. The
        // tests read a loaded carriage from that alpha becoming 1.
        for (int i = 1; i <= 3; i++) { Img(train, i.ToString(), (i - 2) * 300); Img(train, i + "/main").color = new Color(1, 1, 1, 0); Img(train, "bg/" + i, 0, 0, "10y"); Img(train, "bg/" + i + "/main", 0, 0, "10d"); }
        Img(train, "demand"); Img(train, "demand/pp"); Add<Text>(train, "demand/txt_num"); Node(train, "smoke");
        Anims(train, "wheel1");
        game.chooseUI = choose = Node(game.transform, "choose").transform;
        choose.localPosition = new Vector3(0, -300, 0);
        for (int i = 1; i <= 3; i++) Item(choose, i.ToString(), 0, 0, null, false).gameObject.SetActive(false);
    }

    /// <summary>Each card shown dropped on its carriage loads the train, which leaves for "FruitCut".</summary>
    [Theory]
    [InlineData(21)]
    [InlineData(30)]
    public void ThirtyLoadsTheTrainAndLoadsFruitCut(int number)
    {
        Begin("learnThirty", () => BuildThirty(number), 5);
        Assert.Equal(number.ToString(), train.Find("demand/txt_num").GetComponent<Text>().text);
        Assert.Equal(1, PlayerPrefs.GetInt("learnThirtyTip"));
        for (int i = 0; i < 3; i++)
        {
            Transform card = Shown(), wagon = Wagon(card);
            Drag(card.position, wagon.position);
            EngineHost.Run(2);
            Assert.False(card.gameObject.activeSelf);
            Assert.Equal(1, wagon.Find("main").GetComponent<Image>().color.a);
        }
        // The sound is named for the units past 20, so 30 expects TurnNumToStr(10).
        Assert.Contains("sound: " + NumberNameM.instance.TurnNumToStr(number - 20), EngineHost.Logs);
        EngineHost.Run(3.5f);
        AssertFruitCut();
    }

    /// <summary>A card on another carriage, or too far from its own, goes back with the wrong sound.</summary>
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void ThirtySendsBackACardOnAnotherWagonOrFar(bool far)
    {
        Begin("learnThirty", () => BuildThirty(25), 5);
        Transform card = Shown();
        // The card's local position before the drag, which it must get back after being sent back.
        Vector3 at = card.localPosition;
        Drag(card.position, far ? Wagon(card).position + new Vector3(0, 1.5f, 0) : Wagon(card, false).position);
        EngineHost.Run(1);
        AssertSentBack(card, choose, at);
        Assert.All(train.Cast<Transform>().Where(w => w.Find("main") != null), w => Assert.Equal(0, w.Find("main").GetComponent<Image>().color.a));
    }

    Transform desk, cart;

    Transform Desk(Transform card, bool same = true)
    {
        string name = card.GetComponent<Image>().sprite.name;
        return desk.Cast<Transform>().First(d => (d.Find("main").GetComponent<Image>().sprite.name == name) == same);
    }

    void BuildFourty(int number)
    {
        var game = Add<learnfourtyC>(Scene("learnFourty", number), "game");
        Add<Text>(game.transform, "demand/txt");
        game.deskTrans = desk = Node(game.transform, "desk").transform;
        desk.localPosition = new Vector3(0, -250, 0);
        // The four desk cards sit at x = -450, -150, 150 and 450, with their main images hidden
        // until matched.
        for (int i = 1; i <= 4; i++) { Img(desk, i.ToString(), (i - 2.5f) * 300); Img(desk, i + "/main").gameObject.SetActive(false); }
        game.drgonTrans = Node(game.transform, "dragon").transform;
        game.drgonTrans.localPosition = new Vector3(-1300, 100, 0);
        Node(game.drgonTrans, "drgon");
        game.carTrans = cart = Node(game.drgonTrans, "car").transform;
        cart.localPosition = new Vector3(300, 0, 0);
        for (int i = 1; i <= 4; i++) Item(cart, "main/" + i, 0, 0, null).gameObject.SetActive(false);
    }

    /// <summary>Each cart card dropped on its desk card is matched, the dragon fetching the next; after four, "FruitCut".</summary>
    [Theory]
    [InlineData(31)]
    [InlineData(40)]
    public void FourtyMatchesTheFourCardsAndLoadsFruitCut(int number)
    {
        Begin("learnFourty", () => BuildFourty(number), 3.5f);
        Assert.Equal(number.ToString(), desk.parent.Find("demand/txt").GetComponent<Text>().text);
        Assert.Equal(1, PlayerPrefs.GetInt("learnFourtyTip"));
        for (int i = 0; i < 4; i++)
        {
            // Single throws unless exactly one cart card is active, so the test also checks that
            // the dragon offers one card at a time.
            Transform card = cart.Find("main").Cast<Transform>().Single(c => c.gameObject.activeSelf), target = Desk(card);
            Drag(card.position, target.position);
            EngineHost.Run(1.5f);
            Assert.True(target.Find("main").gameObject.activeSelf);
            Assert.False(card.gameObject.activeSelf);
            // Six seconds between cards leave time for the dragon to fetch the next one; after the
            // fourth, 2.5 seconds reach FruitCut.
            EngineHost.Run(i < 3 ? 6 : 2.5f);
        }
        Assert.Contains("sound: " + NumberNameM.instance.TurnNumToStr(number - 30), EngineHost.Logs);
        AssertFruitCut();
    }

    /// <summary>A cart card on another desk card, or too far from its own, goes back to the cart with the wrong sound.</summary>
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void FourtySendsBackACardOnAnotherDeskCardOrFar(bool far)
    {
        Begin("learnFourty", () => BuildFourty(35), 3.5f);
        Transform card = cart.Find("main/4");
        Drag(card.position, far ? Desk(card).position + new Vector3(0, 2, 0) : Desk(card, false).position);
        EngineHost.Run(1);
        AssertSentBack(card, cart.Find("main"), Vector3.zero);
        Assert.DoesNotContain(desk.Cast<Transform>(), d => d.Find("main").gameObject.activeSelf);
    }

    void BuildFifty(int number)
    {
        var game = Add<learnfiftyC>(Scene("learnfifty", number), "game");
        game.trainTrans = train = Node(game.transform, "train").transform;
        train.localPosition = new Vector3(-1450, 100, 0);
        Node(train, "drgon");
        for (int i = 1; i <= 5; i++)
        {
            Img(train, i.ToString(), (i - 3) * 300); Img(train, i + "/main").gameObject.SetActive(false);
            Img(train, "bg/" + i); Img(train, "bg/" + i + "/main");
            Anims(train, "allwheel/wheel" + i);
        }
        Img(train, "demand"); Img(train, "demand/pp"); Add<Text>(train, "demand/txt_num"); Node(train, "smoke");
        game.chooseUI = choose = Node(game.transform, "choose").transform;
        choose.localPosition = new Vector3(0, -300, 0);
        // Pieces sit at x = (i - 3) * 250, so piece 2 starts at -250, the local position the
        // send-back test expects.
        for (int i = 1; i <= 5; i++) { Item(choose, i.ToString(), (i - 3) * 250, 0, null); Img(choose, i + "/main"); }
    }

    /// <summary>The five pieces dropped on their wagons fill the train, which leaves for "FruitCut".</summary>
    [Theory]
    [InlineData(41)]
    [InlineData(50)]
    public void FiftyFillsTheFiveWagonsAndLoadsFruitCut(int number)
    {
        Begin("learnfifty", () => BuildFifty(number), 4);
        Assert.Equal(number.ToString(), train.Find("demand/txt_num").GetComponent<Text>().text);
        Assert.NotNull(train.Find("drgon/drgon/Animation"));
        Assert.Equal(1, PlayerPrefs.GetInt("learnFiftyTip"));
        // The children are copied into an array first, so pieces hidden during the loop are still
        // each visited once.
        foreach (Transform piece in choose.Cast<Transform>().ToArray())
        {
            Transform wagon = Wagon(piece);
            Drag(piece.position, wagon.position);
            EngineHost.Run(2.5f);
            Assert.True(wagon.Find("main").gameObject.activeSelf);
            Assert.False(piece.gameObject.activeSelf);
        }
        Assert.Contains("sound: " + NumberNameM.instance.TurnNumToStr(number - 40), EngineHost.Logs);
        EngineHost.Run(3.5f);
        AssertFruitCut();
    }

    /// <summary>A piece on another wagon, or too far from its own, goes back to its place with the wrong sound.</summary>
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void FiftySendsBackAPieceOnAnotherWagonOrFar(bool far)
    {
        Begin("learnfifty", () => BuildFifty(45), 4);
        Transform piece = choose.Find("2");
        Drag(piece.position, far ? Wagon(piece).position + new Vector3(0, 2, 0) : Wagon(piece, false).position);
        EngineHost.Run(2.5f);
        AssertSentBack(piece, choose, new Vector3(-250, 0, 0));
        // Children without a main child give null from Find, which the pattern treats as not
        // filled.
        Assert.DoesNotContain(train.Cast<Transform>(), w => w.Find("main") is Transform m && m.gameObject.activeSelf);
    }
}
