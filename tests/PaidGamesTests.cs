/*
 * Tests the paid number games from purchase through to the FruitCut scene. Each test registers a
 * scene builder with EngineHost, marks its item paid and buys it with Buy, loads the scene, and
 * then drives it frame by frame. MachineGame and SixtyGame build the node tree and components that
 * the game controllers look up, and Prefabs registers the prefabs they instantiate. Until advances
 * the engine until a condition holds, and the gestures drop pieces tagged Drag onto targets. The
 * assertions cover piece placement, the wrong-drop sound, the round's end and the switch to
 * FruitCut.
 */
using System;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class PaidGamesTests : GameTest
{
    /// <summary>The effect, tip and lock prefabs the games load.</summary>
    internal static void Prefabs()
    {
        // Each factory names its node after the last path segment, so "Particle/Prefab/boomstar"
        // yields a node called boomstar. Because C# foreach gives each iteration its own p, every
        // lambda keeps its own path.
        foreach (string p in new[] { "Particle/Prefab/smallboomstar", "Particle/Prefab/boomstar", "Particle/Prefab/Sparkleyellow", "UIPrefab/moveTip", "UIPrefab/clickTip" })
            EngineHost.RegisterPrefab(p, () => Node(null, p.Substring(p.LastIndexOf('/') + 1)));
        EngineHost.RegisterPrefab("UIPrefab/Lock", () => { Lock l = Add<Lock>(null, "Lock"); Add<Button>(l.transform, "btn_lock"); return l.gameObject; });
        // "Rex" matches the drgonPrefab/<scene>/Rex paths that the scene builders register below.
        GameData.instance.SetDrgonName("Rex");
        Node(null, "EventSystem");
    }

    /// <summary>The level as the menu sets it; the test marks its item paid and buys it.</summary>
    internal static void Buy(string level, GameData.iapType type)
    {
        GameData.instance.currentLevel = level;
        GameData.instance.currentIapType = type;
        // The product id is looked up from the enum's name, such as "IAPID_WHEEL", so the adapter
        // and BuyItem refer to the same item.
        IapAdapter.getInstance().TestMarkPaid(IapManager.instance.GetIAPID(type.ToString()));
        IapManager.instance.BuyItem(type.ToString());
    }

    internal static void Until(Func<bool> done, float seconds = 30)
    {
        // The condition is checked before each step, so a condition that already holds costs no
        // frames. With the default of 30 seconds at 1/30 per step, the assert fails after about
        // 900 steps.
        for (float t = 0; !done(); t += 1f / 30)
        {
            Assert.True(t < seconds, "timed out");
            EngineHost.Step();
        }
    }

    /// <summary>
    /// Gives the piece the Drag tag and a 2D collider so that a pointer at its position can hit it.
    /// </summary>
    static T Piece<T>(Transform parent, string path) where T : Component, new()
    {
        T c = Add<T>(parent, path);
        c.tag = "Drag";
        // On the canvas scaled by 0.01, a 100 by 100 box covers about one world unit.
        c.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(100, 100);
        return c;
    }

    /// <summary>learnseventy to learnhundred: Canvas/game with the pieces' panel, the machine (its end product named food) and the dragon.</summary>
    internal static void MachineGame(string scene, string food)
    {
        Prefabs();
        EngineHost.RegisterPrefab("drgonPrefab/" + scene + "/Rex", () =>
        {
            GameObject d = Node(null, "Rex");
            foreach (string c in new[] { "target", "drink", "mouth" }) Node(d.transform, c);
            Add<Bones2D.Armature>(d.transform, "Animation");
            return d;
        });
        Transform canvas = Node(null, "Canvas").transform;
        // At this scale, local positions in the hundreds become world units: the machine at x 400
        // sits at world x 4, and choose at y -119 sits at -1.19.
        canvas.localScale = new Vector3(0.01f, 0.01f, 1);
        Transform game = Node(canvas, "game").transform, choose = Node(game, "choose").transform;
        Transform machine = Node(game, "machine").transform, dragon = Node(game, "dragon").transform;
        foreach (string p in new[] { "bg", "demand", "demand/pp" }) Add<Image>(game, p);
        Add<Text>(game, "demand/txt_num");
        Add<DOTweenAnimation>(game, "clock/point").duration = 2;
        // choose starts low; the test waits for it to rise above y 100 before it looks for the
        // shown piece.
        choose.localPosition = new Vector3(0, -119, 0);
        // All ten pieces start hidden. The tests expect exactly one to be active at a time.
        for (int i = 1; i <= 10; i++) Piece<Image>(choose, "main/" + i).gameObject.SetActive(false);
        machine.localPosition = new Vector3(400, 0, 0);
        dragon.localPosition = new Vector3(0, -200, 0);
        foreach (string p in new[] { "door", "door/door", "door/door1", "door/light", "glass/juice", "glass/fruit", "icecream/main", "pie/main", "btn_machine", "btn_machine/bg" }) Add<Image>(machine, p);
        foreach (string p in new[] { "target", "chinese", "door/door_left", "door/door_right", "door/door_center" }) Node(machine, p);
        for (int i = 1; i <= 11; i++) Node(machine, "food/target/" + i);
        Add<Text>(machine, "txt_Ten").text = "0";
        Add<Text>(machine, "txt_One");
        // The button starts disabled. Except in learnhundred, the test waits for the controller to
        // enable it.
        Add<Button>(machine, "btn_machine").enabled = false;
        // The product is named by food (glass, icecream, cake or pie). Its collider starts off,
        // and the test drags it only after the collider is enabled.
        Image glass = Piece<Image>(machine, food);
        glass.transform.localPosition = new Vector3(0, -150, 0);
        glass.GetComponent<BoxCollider2D>().enabled = false;
        // Any scene name other than the first three gets learnhundredC.
        MonoBehaviour c = scene == "learnseventy" ? game.gameObject.AddComponent<learnseventyC>() : scene == "learneighty" ? game.gameObject.AddComponent<learneightyC>()
            : scene == "learnninety" ? game.gameObject.AddComponent<learnninetyC>() : game.gameObject.AddComponent<learnhundredC>();
        // Type.GetField(string) finds only public fields, so each of these names must be a public
        // field on the chosen controller; otherwise SetValue is called on null.
        foreach (var (f, v) in new[] { ("chooseUI", choose), ("drgonTrans", dragon), ("machineTrans", machine), ("glassTrans", glass.transform) })
            c.GetType().GetField(f).SetValue(c, v);
    }

    /// <summary>learnsixty: the car on its path (ending in CheckGameEnd, as the scene wires it), the trigger and the Ferris wheel's six seats.</summary>
    static void SixtyGame()
    {
        Prefabs();
        EngineHost.RegisterPrefab("drgonPrefab/learnsixty/Rex", () => Node(null, "Rex"));
        learnsixtygameC game = Add<learnsixtygameC>(null, "game");
        Add<SpriteRenderer>(game.transform, "BG");
        game.NumTxt = Add<Text>(Node(null, "Canvas").transform, "num");
        game.carTrans = Node(null, "car").transform;
        // The car runs from x -8 to x 8 in 4 seconds, about 4 units per second. A loops value of
        // -1 repeats it without end, and CheckGameEnd runs at the end of every pass.
        game.carTrans.localPosition = new Vector3(-8, -2, 0);
        DOTweenPath path = game.carTrans.gameObject.AddComponent<DOTweenPath>();
        path.wps.Add(new Vector3(8, -2, 0));
        path.duration = 4;
        path.loops = -1;
        path.onStepComplete.AddListener(game.CheckGameEnd);
        Add<DOTweenAnimation>(game.carTrans, "wheel1");
        Add<DOTweenAnimation>(game.carTrans, "wheel2");
        for (int i = 1; i <= 6; i++)
        {
            // Seats sit at local (0,1) with a one-unit collider, because the car lies outside any
            // scaled canvas. A wrong drop is expected to return the piece there.
            SpriteRenderer p = Piece<SpriteRenderer>(game.carTrans, "main/" + i);
            p.GetComponent<BoxCollider2D>().size = Vector2.one;
            p.transform.localPosition = new Vector3(0, 1, 0);
            p.gameObject.SetActive(false);
        }
        // car_X rides one unit ahead of the car, and both boxes are 0.5 wide. They overlap when
        // car.x + 1 lies within -1 ± 0.5, that is for car.x between -2.5 and -1.5, which the test
        // checks with some slack.
        BoxCollider2D front = Add<BoxCollider2D>(game.carTrans, "car_X"), trigger = Add<BoxCollider2D>(null, "carCollider");
        front.transform.localPosition = new Vector3(1, 0, 0);
        front.size = trigger.size = new Vector2(0.5f, 0.5f);
        trigger.isTrigger = true;
        trigger.transform.localPosition = new Vector3(-1, -2, 0);
        trigger.gameObject.AddComponent<carCollider>();
        game.carCollider = trigger.transform;
        game.ferrisTrans = Node(null, "ferris").transform;
        game.ferrisTrans.localPosition = new Vector3(2, 3, 0);
        Add<DOTweenAnimation>(game.ferrisTrans, "bg");
        for (int i = 1; i <= 6; i++)
        {
            // i * 2 - 7 spaces the six seats at x -5, -3, -1, 1, 3 and 5.
            Add<DOTweenAnimation>(game.ferrisTrans, "bg/" + i).transform.localPosition = new Vector3(i * 2 - 7, 0, 0);
            Add<SpriteRenderer>(game.ferrisTrans, "bg/" + i + "/shadow");
            // Each shadow/main starts hidden. A right drop shows it, and the test finds the
            // matching seat through its sprite name.
            Add<SpriteRenderer>(game.ferrisTrans, "bg/" + i + "/shadow/main").gameObject.SetActive(false);
            Add<SpriteRenderer>(game.ferrisTrans, "bg/light/" + i + "/main");
            Add<SpriteRenderer>(game.ferrisTrans, "bg/light/" + i);
        }
    }

    /// <summary>
    /// The log is not cleared here, so any earlier "sound: wrong" entry also counts.
    /// </summary>
    static bool WrongSound() { return EngineHost.Logs.Any(l => l.StartsWith("sound: wrong")); }

    /// <summary>Bought 51-60: the car stops at the trigger each round, a wrong drop goes back, six right drops end in FruitCut.</summary>
    [Fact]
    public void BoughtSixtyCarStopsAtTriggerAndRoundEndsInFruitCut()
    {
        EngineHost.RegisterScene("learnsixty", SixtyGame);
        Buy("sixty", GameData.iapType.IAPID_WHEEL);
        // Picks 57, a number inside this game's 51-60 range.
        GameData.instance.SetGameNumber(57);
        EngineHost.LoadScene("learnsixty");
        Transform car = GameObject.Find("car").transform, seats = GameObject.Find("ferris").transform.Find("bg");
        GameObject trigger = GameObject.Find("carCollider");
        // No Lock instance after the purchase means the game did not show its lock.
        Assert.Null(Lock.instance);
        for (int round = 0; round < 6; round++)
        {
            // The trigger is awaited first active and then inactive, and the car's position is
            // checked at the moment it goes inactive.
            Until(() => trigger.activeSelf);
            Until(() => !trigger.activeSelf);
            Assert.InRange(car.position.x, -2.6f, -1.4f);
            // Single throws unless exactly one piece is active, which enforces one piece per
            // round.
            Transform piece = car.Find("main").Cast<Transform>().Single(t => t.gameObject.activeSelf);
            string sprite = piece.GetComponent<SpriteRenderer>().sprite.name;
            // bg also has a light child without shadow/main. The ?. turns that child into null, so
            // it never matches.
            Transform seat = seats.Cast<Transform>().Single(s => s.Find("shadow/main")?.GetComponent<SpriteRenderer>().sprite.name == sprite);
            if (round == 0)
            {
                Drag(piece.position, new Vector3(0, -4, 0));
                Assert.Equal(new Vector3(0, 1, 0), piece.localPosition);
                Assert.True(WrongSound());
            }
            Drag(piece.position, seat.position);
            // 0.6 seconds lets the placement finish before the piece and seat are checked.
            EngineHost.Run(0.6f);
            Assert.False(piece.gameObject.activeSelf);
            Assert.True(seat.Find("shadow/main").gameObject.activeSelf);
        }
        Until(() => SceneManager.GetActiveScene().name == "FruitCut");
        Assert.True(Logged("sound: wheel_sound") && Logged("log: gameSucceed!!!!"));
    }

    /// <summary>Bought 61-100: every piece dragged into the machine (one wrong drop sent back, a placed piece stays put), the product fed to the dragon, then FruitCut.</summary>
    [Theory]
    [InlineData("learnseventy", GameData.iapType.IAPID_JUICE, 64, 7, "target", "glass", "target")]
    [InlineData("learneighty", GameData.iapType.IAPID_ICE, 80, 8, "target", "icecream", "mouth")]
    [InlineData("learnninety", GameData.iapType.IAPID_CAKE, 85, 9, "food", "cake", "mouth")]
    [InlineData("learnhundred", GameData.iapType.IAPID_PIE, 100, 10, "food", "pie", "mouth")]
    public void BoughtMachineGamePlaysRoundToFruitCut(string scene, GameData.iapType type, int number, int pieces, string drop, string food, string mouth)
    {
        // drop names the machine child that pieces are dropped on, food names the end product, and
        // mouth names the dragon child that takes it.
        EngineHost.RegisterScene(scene, () => MachineGame(scene, food));
        // Strips "learn", so "learnseventy" becomes "seventy", the level name the menu would set.
        Buy(scene.Substring(5), type);
        GameData.instance.SetGameNumber(number);
        EngineHost.LoadScene(scene);
        Transform game = GameObject.Find("game").transform, choose = game.Find("choose"), machine = game.Find("machine");
        Assert.Null(Lock.instance);
        for (int i = 0; i < pieces; i++)
        {
            // Waits for the panel to rise, then 0.2 seconds more before looking for the active
            // piece.
            Until(() => choose.localPosition.y > 100);
            EngineHost.Run(0.2f);
            Transform piece = choose.Find("main").Cast<Transform>().Single(t => t.gameObject.activeSelf);
            if (i == 1 && drop == "food")
            {
                // In the food scenes, the second round drags the piece already placed under
                // food/target back onto the drop area. The active piece staying the same shows
                // that the placed piece did not move.
                Drag(machine.Find("food/target").GetComponentInChildren<Image>().transform.position, machine.Find(drop).position);
                EngineHost.Run(1.2f);
                Assert.Equal(piece, choose.Find("main").Cast<Transform>().Single(t => t.gameObject.activeSelf));
            }
            if (i == 0)
            {
                Vector3 home = piece.localPosition;
                Drag(piece.position, new Vector3(0, -4, 0));
                // The tuple compares parent and local position together, so the piece must be back
                // in its own slot and not merely reparented.
                Assert.Equal((choose.Find("main"), home), (piece.parent, piece.localPosition));
                Assert.True(WrongSound());
            }
            Drag(piece.position, machine.Find(drop).position);
            EngineHost.Run(1.2f);
        }
        // The demand counter should show the game number once every piece is in.
        Assert.Equal(number.ToString(), game.Find("demand/txt_num").GetComponent<Text>().text);
        Button button = machine.Find("btn_machine").GetComponent<Button>();
        // learnhundred finishes without the button. The other scenes wait for it and call
        // machinebtnClick through SendMessage with the button as argument.
        if (scene != "learnhundred")
        {
            Until(() => button.enabled);
            game.SendMessage("machinebtnClick", button);
        }
        Transform product = machine.Find(food);
        Until(() => product.GetComponent<BoxCollider2D>().enabled);
        Drag(product.position, game.Find("dragon/drgon/" + mouth).position);
        Until(() => SceneManager.GetActiveScene().name == "FruitCut");
        // The log text here starts with a capital G, unlike the sixty game's.
        Assert.True(Logged("log: GameSucceed!!!!"));
    }
}
