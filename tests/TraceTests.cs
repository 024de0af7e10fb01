/*
 * Tests number tracing. Start registers a trace scene that holds number 3 as one stroke and number
 * 5 as two strokes, each stroke built by Stroke with key-point, In and Out colliders and a tracer.
 * After the curtain, the game adds a copy of the chosen number under numbers. Ready waits for that
 * intro and stores the copy in clone, and Tracer finds tracers inside it. This file's Drag moves
 * the pointer in 0.1-unit steps, so the colliders are crossed in order.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class TraceTests : GameTest
{
    /// <summary>
    /// Set inside the scene builder when the scene loads.
    /// </summary>
    TraceNumber game;
    /// <summary>
    /// Set by Ready, or directly by the intro test, to the copy that the game adds.
    /// </summary>
    Transform clone;

    static Vector3 V(float x, float y) { return new Vector3(x, y, 0); }
    static int Layer(string name) { return LayerMask.NameToLayer(name); }

    static void Box(GameObject g, string layer, Vector3 at, Vector2 size)
    {
        g.layer = Layer(layer);
        g.transform.position = at;
        g.AddComponent<BoxCollider2D>().size = size;
    }

    /// <summary>One stroke under node: Number/KeyPointNode/1..n, an "In" path around it, "Out" beside it, and its tracer with the dragon.</summary>
    static PaintCheckerFromTexture Stroke(Transform node, Vector3 start, Vector3[] keys, Vector3 path, Vector2 size)
    {
        // Key points are named 1 to n, in the order the stroke must visit them.
        Transform points = Node(node, "Number/KeyPointNode").transform;
        for (int i = 0; i < keys.Length; i++)
        {
            GameObject kp = Node(points, (i + 1).ToString());
            kp.AddComponent<SpriteRenderer>();
            Box(kp, "KeyPoint", keys[i], new Vector2(0.4f, 0.4f));
        }
        Box(Node(node, "in"), "In", path, size);
        // Out is two units wide, and its left edge meets In's right edge. For size (1,3) at
        // (0,0.2), In spans x -0.5 to 0.5 and Out spans 0.5 to 2.5.
        Box(Node(node, "out"), "Out", path + V(size.x / 2 + 1, 0), new Vector2(2, size.y));
        GameObject trace = Node(node, "trace");
        var painter = trace.AddComponent<RenderTexturePainter>();
        painter.sourceTexture = new Texture2D(100, 300);
        painter.penTex = new Texture2D(40, 40);
        trace.AddComponent<PaintCompleteChecker>();
        var pct = trace.AddComponent<PaintCheckerFromTexture>();
        pct.keyPointNode = points;
        pct.start = Node(trace.transform, "start").transform;
        pct.start.position = start;
        GameObject bear = Node(trace.transform, "Bear");
        // The dragon starts far off and hidden; the intro test expects it shown at the stroke's
        // start.
        Box(bear, "Drag", V(5, 5), new Vector2(0.5f, 0.5f));
        bear.AddComponent<SpriteDrag>();
        bear.AddComponent<Animator>();
        bear.AddComponent<Particle2DSystem>();
        Node(bear.transform, "RexEat");
        Node(bear.transform, "CocoEat");
        bear.SetActive(false);
        pct.bear = bear.transform;
        return pct;
    }

    /// <summary>
    /// Down's key points lie along x 0 from y 1 to -1, and Across's lie along y -2, to fit the In
    /// boxes given for each.
    /// </summary>
    static readonly Vector3[] Down = { V(0, 1), V(0, 0), V(0, -1) };
    static readonly Vector3[] Across = { V(-1, -2), V(1, -2) };

    void Start(int number)
    {
        GameData.instance.SetGameNumber(number);
        GameData.instance.SetDrgonName("Rex");
        EngineHost.RegisterPrefab("Particle/Prefab/Sparkleyellow", () => new GameObject("Sparkleyellow"));
        EngineHost.RegisterScene("trace", () =>
        {
            FruitCutTests.Pages();
            game = new GameObject("TraceNumber").AddComponent<TraceNumber>();
            game.curtain = Node(GameObject.Find("Canvas").transform, "curtain").transform;
            Node(game.curtain, "top");
            // Ten empty slots, so that numbers[n] indexes by digit. Only 3 and 5 are filled.
            game.numbers = new Transform[10].ToList();
            Transform nums = Node(null, "numbers").transform, one = Node(nums, "3").transform, two = Node(nums, "5").transform;
            one.gameObject.AddComponent<SingleStroke>().trace1 = Stroke(one, V(0, 1.4f), Down, V(0, 0.2f), new Vector2(1, 3));
            var ts = two.gameObject.AddComponent<TwoStroke>();
            ts.trace5_1 = Stroke(Node(two, "1").transform, V(0, 1.4f), Down, V(0, 0.2f), new Vector2(1, 3));
            // The second stroke starts at x -1.4, left of its first key point at -1.
            ts.trace5_2 = Stroke(Node(two, "2").transform, V(-1.4f, -2), Across, V(0, -2), new Vector2(3, 1));
            game.numbers[3] = one;
            game.numbers[5] = two;
            // The originals are hidden; the tests act on the copy.
            one.gameObject.SetActive(false);
            two.gameObject.SetActive(false);
        });
        EngineHost.LoadScene("trace");
        EngineHost.Step();
    }

    PaintCheckerFromTexture Tracer(string path) { return clone.Find(path).GetComponent<PaintCheckerFromTexture>(); }

    /// <summary>Presses at the first point, moves through the others in small steps, holds a frame and lets go.</summary>
    static void Drag(params Vector3[] points)
    {
        // Presses at the first point and steps once, so that the press lands in its own frame.
        EngineHost.SetPointer(points[0], true);
        EngineHost.Step();
        for (int i = 1; i < points.Length; i++)
            for (float d = Vector3.Distance(points[i - 1], points[i]), s = 0.1f; s < d + 0.1f; s += 0.1f)
            {
                EngineHost.SetPointer(points[i - 1] + (points[i] - points[i - 1]) * System.Math.Min(1, s / d), true);
                EngineHost.Step();
            }
        // Releases at the last point and steps once more so that the release is seen.
        EngineHost.SetPointer(points[points.Length - 1], false);
        EngineHost.Step();
    }

    void Ready(int number)
    {
        Start(number);
        // 3.5 seconds covers the curtain, the copy and the key-point pop-in; the intro test sees
        // the dragon ready by 3.4 seconds.
        EngineHost.Run(3.5f);
        // The copy is the last child of the numbers parent.
        clone = game.numbers[number].parent.Cast<Transform>().Last();
    }

    /// <summary>The curtain rises, then the number's stroke object is cloned, its key points pop in and the dragon stands at the start.</summary>
    [Fact]
    public void CurtainRisesThenNumberKeyPointsAndDragonAppear()
    {
        Start(3);
        EngineHost.Run(1);
        // One second in, the curtain's top is mid-rise.
        Assert.InRange(game.curtain.Find("top").GetComponent<RectTransform>().anchoredPosition.y, 500, 700);
        // Only the two originals exist yet, so the copy comes after this point.
        Assert.Equal(2, GameObject.Find("numbers").transform.childCount);
        EngineHost.Run(1.2f);
        clone = GameObject.Find("numbers").transform.GetChild(2);
        Assert.True(clone.gameObject.activeSelf && !game.numbers[3].gameObject.activeSelf);
        Transform kp = clone.Find("Number/KeyPointNode/3");
        // A scale below 1 means the key point is still popping in.
        Assert.True(kp.gameObject.activeSelf && kp.localScale.x < 1);
        Assert.False(clone.Find("trace/Bear").gameObject.activeSelf);
        EngineHost.Run(1.2f);
        Assert.Equal(1, kp.localScale.x, 3);
        Transform bear = clone.Find("trace/Bear");
        Assert.True(bear.gameObject.activeSelf && bear.Find("RexEat").gameObject.activeSelf && !bear.Find("CocoEat").gameObject.activeSelf);
        Assert.Equal(V(0, 1.4f), bear.position);
    }

    /// <summary>Dragging the dragon over the key points in order paints and, on release, ends the stroke.</summary>
    [Fact]
    public void DraggingOverKeyPointsInOrderEndsTheStroke()
    {
        Ready(3);
        PaintCheckerFromTexture pct = Tracer("trace");
        var painter = pct.GetComponent<RenderTexturePainter>();
        // The drag from the start down to the last key point at (0,-1) crosses all three key
        // points in order.
        Drag(V(0, 1.4f), V(0, -1));
        Assert.True(painter.scribbleComplete && painter.drawnPoints.Count > 10);
        Assert.True(pct.GetComponent<PaintCompleteChecker>().Progress > 0);
        Assert.False(pct.bear.gameObject.activeSelf);
        EngineHost.Run(0.6f);
        // 0.6 seconds after the end, the key points have faded to alpha 0.
        Assert.Equal(0, clone.Find("Number/KeyPointNode/2").GetComponent<SpriteRenderer>().color.a, 2);
    }

    /// <summary>A key point out of order, leaving the path, or letting go early resets the stroke; a right stroke then still ends it.</summary>
    [Theory]
    [InlineData("0,1.4 0.4,1.4 0.4,0 0,0", "log: Reset 2")]
    [InlineData("0,1.4 0,0.5 1.5,0.5", "log: Reset 2")]
    [InlineData("0,1.4 0,0", "log: Reset 1")]
    public void MistakeResetsTheStroke(string path, string log)
    {
        Ready(3);
        PaintCheckerFromTexture pct = Tracer("trace");
        var painter = pct.GetComponent<RenderTexturePainter>();
        // Each "x,y" pair separated by spaces becomes a point of the gesture.
        Drag(path.Split(' ').Select(p => p.Split(',').Select(float.Parse).ToArray()).Select(p => V(p[0], p[1])).ToArray());
        EngineHost.Run(0.5f);
        Assert.True(Logged(log));
        Assert.False(painter.scribbleComplete);
        Assert.Empty(painter.drawnPoints);
        Assert.Equal(0, pct.GetComponent<PaintCompleteChecker>().Progress);
        // After the reset, the dragon must be back at the start and draggable again, with every
        // key point fully opaque.
        Assert.Equal(V(0, 1.4f), pct.bear.position);
        Assert.True(pct.bear.GetComponent<SpriteDrag>().enabled);
        Assert.All(clone.Find("Number/KeyPointNode").Cast<Transform>(), k => Assert.Equal(1, k.GetComponent<SpriteRenderer>().color.a));
        Drag(V(0, 1.4f), V(0, -1));
        Assert.True(painter.scribbleComplete);
    }

    /// <summary>A two-stroke number takes its second stroke only after the first, then ends.</summary>
    [Fact]
    public void SecondStrokeOnlyAfterTheFirst()
    {
        Ready(5);
        PaintCheckerFromTexture first = Tracer("1/trace"), second = Tracer("2/trace");
        Assert.False(second.enabled);
        // Tracing the second stroke before the first must paint nothing and leave its key points
        // hidden.
        Drag(V(-1.4f, -2), V(1, -2));
        Assert.Empty(second.GetComponent<RenderTexturePainter>().drawnPoints);
        Assert.False(clone.Find("2/Number/KeyPointNode/1").gameObject.activeSelf);
        EngineHost.Run(0.5f);
        Drag(V(0, 1.4f), V(0, -1));
        Assert.True(first.GetComponent<RenderTexturePainter>().scribbleComplete && !first.enabled);
        Assert.False(clone.Find("1/Number").gameObject.activeSelf);
        // One second after the first stroke, the second tracer is enabled with its dragon at its
        // own start.
        EngineHost.Run(1);
        Assert.True(second.enabled && second.bear.gameObject.activeSelf);
        Assert.Equal(V(-1.4f, -2), second.bear.position);
        // OnTraceEnd must wait for the second stroke.
        Assert.False(Logged("log: OnTraceEnd: " + clone.name));
        Drag(V(-1.4f, -2), V(1, -2));
        Assert.True(second.GetComponent<RenderTexturePainter>().scribbleComplete);
        Assert.True(Logged("log: OnTraceEnd: " + clone.name) && Logged("sound: five"));
    }

    /// <summary>The end speaks the number, shows the sparkle, adds a coin that flies to the counter and shows the level-up page.</summary>
    [Fact]
    public void EndSpeaksSparklesAddsCoinAndLevelsUp()
    {
        Ready(3);
        Drag(V(0, 1.4f), V(0, -1));
        Assert.True(Logged("sound: three"));
        // After 1.05 seconds the sparkle has appeared, while the coin has not yet been added.
        EngineHost.Run(1.05f);
        Assert.NotNull(GameObject.Find("Sparkleyellow"));
        Assert.True(Logged("sound: right_sound"));
        Assert.Equal(0, GameData.instance.GetGoldNum());
        EngineHost.Run(1);
        // One more second hides the copy.
        Assert.False(clone.gameObject.activeSelf);
        FruitCutTests.AssertCoinFliesToLevelUp(4.1f);
    }

    /// <summary>Quit shows the interstitial and loads the number picker.</summary>
    [Fact]
    public void QuitLoadsChooseNumber()
    {
        Start(3);
        // The quit button's handler is called directly, with null as its argument.
        game.QuitBtnClick(null);
        EngineHost.Step();
        Assert.Equal("choosenumber", SceneManager.GetActiveScene().name);
        Assert.Contains("showInterstitialVideoAd(main)", AdAdapter.getInstance().Calls);
    }
}
