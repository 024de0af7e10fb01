/*
 * Drives the FruitCut game through a scene built in code and checks what it shows, plays and
 * scores. Start registers the fruit prefabs and a "fruit" scene whose builder wires the game's
 * fields: fruit root, ground trigger, count text, progress image with ten slots, particle,
 * explosion sprite and an inactive slice prefab. Start then loads that scene and steps one frame.
 * The tests move time on with EngineHost.Run and act through pointer drags. Helpers place named
 * fruits, cut across them, and find active fruits or active slice copies by scanning children.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class FruitCutTests : GameTest
{
    /// <summary>
    /// Prefab names; the part of a fruit's name before '_' must be one of these, and "bomb" is
    /// placed and expected without a number part.
    /// </summary>
    static readonly string[] Fruits = { "cherry", "banana", "apple", "kiwi", "grape", "orange", "strawberry", "blueberry", "mango", "peach", "bomb" };
    /// <summary>
    /// Set by the scene builder registered in Start, so tests read it only after Start has loaded
    /// the scene.
    /// </summary>
    FruitCut game;

    static Vector3 V(float x, float y) { return new Vector3(x, y, 0); }
    /// <summary>
    /// Checks the engine log for "sound: name", so it tells whether the sound was logged at some
    /// point, not when or how often.
    /// </summary>
    static bool Sound(string name) { return Logged("sound: " + name); }

    /// <summary>The shared pages (gold counter, coin, level-up, move tip) and the Canvas.</summary>
    internal static void Pages()
    {
        // The "num" Text is the gold counter that AssertCoinFliesToLevelUp reads after the coin
        // lands.
        EngineHost.RegisterPrefab("UIPrefab/gold", () => { var g = new GameObject("gold"); Add<Text>(g.transform, "num"); Node(g.transform, "pos").transform.localPosition = V(-800, 500); return g; });
        EngineHost.RegisterPrefab("UIPrefab/coin", () => { var g = new GameObject("coinPage"); Node(g.transform, "coin"); return g; });
        EngineHost.RegisterPrefab("UIPrefab/LevelUp", () => new GameObject("LevelUp"));
        EngineHost.RegisterPrefab("UIPrefab/moveTip", () => new GameObject("moveTip"));
        // Helpers and the scene builder find Canvas by name; its 0.01 scale makes a canvas-space
        // offset of 100 equal one world unit.
        Node(null, "Canvas").transform.localScale = new Vector3(0.01f, 0.01f, 1);
    }

    /// <summary>
    /// Expects the coin page to be showing and one gold already added; after wait seconds the coin
    /// page must be gone, LevelUp shown, the counter reading "1" and the native ad requested.
    /// </summary>
    internal static void AssertCoinFliesToLevelUp(float wait)
    {
        Transform canvas = GameObject.Find("Canvas").transform;
        Assert.NotNull(canvas.Find("coinPage/coin"));
        Assert.Equal(1, GameData.instance.GetGoldNum());
        EngineHost.Run(wait);
        Assert.Null(canvas.Find("coinPage"));
        Assert.NotNull(canvas.Find("LevelUp"));
        Assert.Equal("1", canvas.Find("gold/num").GetComponent<Text>().text);
        Assert.Contains("showNativeAd2(levelup, 480, 270, 960, 540)", AdAdapter.getInstance().Calls);
    }

    /// <summary>
    /// The hints value is written to CutFruitHint before the scene loads: 0 gets the hint fruit and
    /// tip, while 4 skips them.
    /// </summary>
    void Start(int number, int hints = 0)
    {
        GameData.instance.SetGameNumber(number);
        PlayerPrefs.SetInt("CutFruitHint", hints);
        // Each loop pass has its own f, so every registered prefab builds the fruit it is named
        // for.
        foreach (string f in Fruits)
            EngineHost.RegisterPrefab("Prefabs/fruits/" + f, () =>
            {
                var g = new GameObject(f) { layer = LayerMask.NameToLayer("Fruit") };
                // A 200-wide texture; the cut test later expects this width on the slice material.
                g.AddComponent<SpriteRenderer>().sprite = new Sprite { texture = new Texture2D(200, 200) };
                // The 2×2 box spans ±1 around the fruit, so the ±0.8 drag in Cut starts and ends
                // inside it.
                g.AddComponent<BoxCollider2D>().size = new Vector2(2, 2);
                g.AddComponent<Rigidbody2D>();
                return g;
            });
        EngineHost.RegisterScene("fruit", () =>
        {
            Pages();
            Transform canvas = GameObject.Find("Canvas").transform, stage = Node(null, "stage").transform;
            game = new GameObject("FruitCut").AddComponent<FruitCut>();
            game.fruitRoot = Node(stage, "fruits").transform;
            Node(stage, "posLeft").transform.localPosition = V(-6, -4);
            Node(stage, "posRight").transform.localPosition = V(6, -4);
            // The ground trigger at y = -10 is 20 wide and 1 tall, covering x from -10 to 10 and y
            // from -10.5 to -9.5, where GroundRemovesWhatFallsIn drops objects.
            game.ground = Add<TriggerEvent>(null, "ground").transform;
            game.ground.position = V(0, -10);
            var box = game.ground.gameObject.AddComponent<BoxCollider2D>();
            box.size = new Vector2(20, 1);
            box.isTrigger = true;
            game.secondsT = Add<Text>(canvas, "count/seconds").transform;
            game.process = Add<Image>(canvas, "process").transform;
            // Starts empty; each right cut is expected to add 0.1, so ten cuts reach 1.
            game.process.GetComponent<Image>().fillAmount = 0;
            for (int i = 1; i <= 10; i++)
                foreach (string p in new[] { "", "/fruit", "/number" }) Add<Image>(game.process, i + p);
            game.cutRightParticle = Add<Particle2DSystem>(stage, "particle").transform;
            game.explode = Add<SpriteRenderer>(stage, "explode").transform;
            // Copies finds clones by this name under stage, so cut copies are expected to keep the
            // name and the parent.
            game.fruitSlicePrefab = Node(stage, "fruitSlicePrefab").transform;
            var slice = game.fruitSlicePrefab.gameObject.AddComponent<Slice>();
            slice.slices = new[] { "a", "b" }.Select(n =>
            {
                GameObject piece = Node(game.fruitSlicePrefab, n);
                piece.AddComponent<MeshRenderer>().materials = new[] { new Material(null) };
                piece.AddComponent<MeshFilter>();
                piece.AddComponent<BoxCollider2D>();
                return piece.transform;
            }).ToList();
            // Inactive, so the prefab itself is never counted by Copies and only its active clones
            // show.
            game.fruitSlicePrefab.gameObject.SetActive(false);
        });
        EngineHost.LoadScene("fruit");
        EngineHost.Step();
    }

    /// <summary>
    /// Only direct children of fruitRoot that are active count as fruits on stage.
    /// </summary>
    Transform[] FruitsOnStage() { return game.fruitRoot.Cast<Transform>().Where(t => t.gameObject.activeSelf).ToArray(); }

    Transform Place(string name, Vector3 at)
    {
        // Loads by the part before '_', e.g. "kiwi_21" loads "kiwi" and "bomb" loads "bomb"; the
        // full name is then given to the clone.
        Transform t = Object.Instantiate(Resources.Load<Transform>("Prefabs/fruits/" + name.Split('_')[0]));
        t.parent = game.fruitRoot;
        t.name = name;
        t.position = at;
        // A fresh sprite per fruit, so its texture is not the prefab's; the ground test expects
        // that texture to be destroyed with the fruit.
        if (name != "bomb") t.GetComponent<SpriteRenderer>().sprite = new Sprite { texture = new Texture2D(200, 200) };
        return t;
    }

    /// <summary>
    /// A fruit at (3, 1) is dragged from (2.2, 1.3) to (3.8, 0.7), crossing it from left to right
    /// and downward.
    /// </summary>
    static void Cut(Transform fruit) { Drag(fruit.position + V(-0.8f, 0.3f), fruit.position + V(0.8f, -0.3f)); }

    /// <summary>
    /// Active clones named like the slice prefab among its siblings; the inactive prefab is left
    /// out.
    /// </summary>
    Transform[] Copies() { return game.fruitSlicePrefab.parent.Cast<Transform>().Where(t => t.name == "fruitSlicePrefab" && t.gameObject.activeSelf).ToArray(); }

    /// <summary>The count shows and speaks 3, 2, 1; on a first play the asked fruit moves in with the move tip.</summary>
    [Fact]
    public void CountsDownThenHintFruitMovesInWithTip()
    {
        // With no hints played, number 23 is expected to bring in the hint fruit "kiwi_23".
        Start(23);
        EngineHost.Run(1);
        Assert.Equal("3", game.secondsT.GetComponent<Text>().text);
        EngineHost.Run(3);
        Assert.True(Sound("three") && Sound("two") && Sound("one"));
        // The count text's object must be destroyed once 3, 2, 1 is over; Unity's == makes a
        // destroyed object equal null.
        Assert.True(game.secondsT == null);
        Transform hint = Assert.Single(FruitsOnStage());
        Assert.Equal("kiwi_23", hint.name);
        Assert.NotSame(Resources.Load<Transform>("Prefabs/fruits/kiwi").GetComponent<SpriteRenderer>().sprite, hint.GetComponent<SpriteRenderer>().sprite);
        // The hint counter goes from 0 to 1 once the hint fruit appears.
        Assert.Equal(1, PlayerPrefs.GetInt("CutFruitHint"));
        EngineHost.Run(1.1f);
        // About 5.1 seconds after loading, the hint fruit has reached the origin and the tip is
        // showing.
        Assert.Equal(Vector3.zero, hint.position);
        Assert.NotNull(GameObject.Find("moveTip"));
        EngineHost.Run(2.1f);
        Assert.Equal(2, FruitsOnStage().Length);
    }

    /// <summary>After four hinted plays, fruits spawn each second, named with a number of the same ten, drifting toward the middle.</summary>
    [Fact]
    public void SpawnsAFruitEachSecondDriftingInward()
    {
        // Hints set to 4 skip the hint fruit, so by 6.05 seconds three spawned fruits are
        // expected.
        Start(47, 4);
        EngineHost.Run(6.05f);
        Transform[] fruits = FruitsOnStage();
        Assert.Equal(3, fruits.Length);
        Assert.True(Sound("spray_sound"));
        foreach (Transform f in fruits)
        {
            string[] parts = f.name.Split('_');
            Assert.Contains(parts[0], Fruits);
            // Integer division groups numbers by tens: 47 / 10 = 4, so any number from 40 to 49
            // passes; bombs carry no number.
            Assert.True(parts[0] == "bomb" || int.Parse(parts[1]) / 10 == 4);
            Vector2 v = f.GetComponent<Rigidbody2D>().velocity;
            // The x velocity has the opposite sign to the x position, so fruits from posLeft (-6)
            // or posRight (6) head inward while rising at 6 to under 8.
            Assert.True(v.x * f.localPosition.x < 0 && v.y >= 6 && v.y < 8 && f.localPosition.y == -4);
        }
    }

    /// <summary>A drag across the asked fruit replaces it by a cut copy of the slice prefab, drawn in the game layer, and scores.</summary>
    [Fact]
    public void DragCutsAskedFruitIntoSliceAndScores()
    {
        Start(21);
        // 5.1 seconds puts the hint fruit at the origin, so its copy is expected there too.
        EngineHost.Run(5.1f);
        Transform fruit = FruitsOnStage()[0];
        Cut(fruit);
        Assert.True(fruit == null);
        Transform copy = Assert.Single(Copies());
        Assert.Equal(Vector3.zero, copy.position);
        Slice slice = copy.GetComponent<Slice>();
        // The straight cut through a 2×2 box is expected to leave two four-cornered pieces.
        Assert.All(slice.slices, p => Assert.Equal(4, p.GetComponent<MeshFilter>().mesh.vertices.Length));
        Assert.All(slice.slices, p => Assert.Equal((201, "GameLayer"), (p.GetComponent<MeshRenderer>().sortingOrder, p.GetComponent<MeshRenderer>().sortingLayerName)));
        Assert.Equal(200, slice.slices[0].GetComponent<MeshRenderer>().material.mainTexture.width);
        Assert.True(Sound("cutright_sound") && !Sound("cutwrong_sound"));
        // One right cut fills one tenth of the bar, compared to 3 decimals.
        Assert.Equal(0.1f, game.process.GetComponent<Image>().fillAmount, 3);
        Particle2DSystem particle = game.cutRightParticle.parent.GetComponentsInChildren<Particle2DSystem>().Last();
        // The last particle under stage must be a new playing one, not the template.
        Assert.True(particle.isPlaying && particle != game.cutRightParticle.GetComponent<Particle2DSystem>());
        EngineHost.Run(0.6f);
        Assert.True(Sound("cutright_sound2"));
        Assert.Equal("yellow2", game.explode.GetComponent<SpriteRenderer>().sprite.name);
        EngineHost.Run(0.5f);
        // The playing particle is expected to be destroyed about 1.1 seconds after the cut.
        Assert.True(particle == null);
    }

    /// <summary>Another fruit, the asked fruit with another number, or a bomb: the wrong sound, no score; a bomb explodes unsliced.</summary>
    [Theory]
    [InlineData("kiwi_21", "orange2", 1)]
    [InlineData("banana_25", "yellow2", 1)]
    [InlineData("bomb", "bomb2", 0)]
    public void WrongCutPlaysWrongSoundWithoutScore(string name, string explosion, int copies)
    {
        // Copies is the expected slice-clone count: wrong fruits still leave one, a bomb leaves
        // none.
        Start(21, 4);
        Transform fruit = Place(name, V(3, 1));
        Cut(fruit);
        EngineHost.Run(0.3f);
        Assert.True(fruit == null);
        Assert.True(Sound("cutwrong_sound") && !Sound("cutright_sound"));
        Assert.Equal(0, game.process.GetComponent<Image>().fillAmount);
        Assert.Equal(explosion, game.explode.GetComponent<SpriteRenderer>().sprite.name);
        // The explosion is expected at the cut object's place, (3, 1).
        Assert.Equal(V(3, 1), game.explode.position);
        Assert.Equal(copies, Copies().Length);
    }

    /// <summary>A tap on a fruit that barely moves cuts nothing.</summary>
    [Fact]
    public void TapCutsNothing()
    {
        Start(21, 4);
        Transform fruit = Place("banana_21", V(3, 1));
        // The pointer moves at most 0.05 per axis while pressed and is let go where it started,
        // too short a move to count as a cut.
        foreach (float d in new[] { 0, 0.05f, 0.05f })
        {
            EngineHost.SetPointer(fruit.position + V(d, d), true);
            EngineHost.Step();
        }
        EngineHost.SetPointer(fruit.position, false);
        EngineHost.Step();
        Assert.True(fruit != null && fruit.gameObject.activeSelf);
        Assert.Empty(Copies());
        Assert.False(Sound("cutright_sound"));
    }

    /// <summary>The ground removes a fruit that falls into it, and a whole cut copy when one of its pieces does, with the numbered picture each was drawn with.</summary>
    [Fact]
    public void GroundRemovesWhatFallsIn()
    {
        Start(21, 4);
        Transform fruit = Place("kiwi_21", V(3, 1)), other = Place("kiwi_22", V(-3, 1));
        Cut(other);
        Transform copy = Copies()[0];
        // Child 1 is piece "b", since the builder adds "a" first.
        Texture fruitTexture = fruit.GetComponent<SpriteRenderer>().sprite.texture, copyTexture = copy.GetChild(1).GetComponent<MeshRenderer>().material.mainTexture;
        fruit.position = V(3, -10);
        // Only one piece falls in, yet the whole copy is expected to go.
        copy.GetChild(1).position = V(-3, -10);
        EngineHost.Step();
        Assert.True(fruit == null && copy == null);
        // The textures each object was drawn with must be destroyed too.
        Assert.True(fruitTexture == null && copyTexture == null);
        Assert.NotNull(game.ground);
    }

    /// <summary>Ten right cuts stop the spawning, fly a coin to the gold counter, add one gold and show the level-up page.</summary>
    [Fact]
    public void TenRightCutsEndWithCoinAndLevelUp()
    {
        Start(58, 4);
        EngineHost.Run(4);
        Image fill = game.process.GetComponent<Image>();
        // Each second, active fruits are cut until the bar reads full; the 200-pass cap ends the
        // loop if it never fills.
        for (int s = 0; s < 200 && fill.fillAmount < 0.999f; s++)
        {
            EngineHost.Run(1);
            // TakeWhile stops cutting as soon as the bar fills, so later fruits that second stay
            // uncut.
            foreach (Transform f in FruitsOnStage().TakeWhile(_ => fill.fillAmount < 0.999f)) Cut(f);
        }
        Assert.Equal(1f, fill.fillAmount, 3);
        int left = game.fruitRoot.childCount;
        // After 0.9 seconds no gold is added yet, and by 1.1 seconds no new fruit has spawned
        // since the bar filled.
        EngineHost.Run(0.9f);
        Assert.Equal(0, GameData.instance.GetGoldNum());
        EngineHost.Run(0.2f);
        Assert.Equal(left, game.fruitRoot.childCount);
        AssertCoinFliesToLevelUp(4.1f);
    }

    /// <summary>Slice.Cut: each edge pair the line crosses gives two pieces covering the picture, cut points on the edges, UVs from 0 to 1; equal points cut nothing.</summary>
    [Theory]
    [InlineData(-0.8f, 0.1f, -0.4f, 0.3f, 3, 5, -1f, 0f, 0f, 0.5f)]
    [InlineData(-0.5f, 0.1f, 0.5f, 0.2f, 4, 4, -1f, 0.05f, 1f, 0.25f)]
    [InlineData(-0.6f, -0.2f, -0.2f, -0.4f, 3, 5, -1f, 0f, 0f, -0.5f)]
    [InlineData(0.6f, 0.2f, 0.2f, 0.4f, 3, 5, 1f, 0f, 0f, 0.5f)]
    [InlineData(0.6f, -0.2f, 0.2f, -0.4f, 3, 5, 1f, 0f, 0f, -0.5f)]
    [InlineData(0.05f, 0.2f, -0.05f, -0.2f, 4, 4, 0.125f, 0.5f, -0.125f, -0.5f)]
    [InlineData(0.3f, 0.1f, 0.3f, -0.2f, 4, 4, 0.3f, 0.5f, 0.3f, -0.5f)]
    [InlineData(0.3f, 0.1f, 0.3f, 0.1f, 0, 0, 0f, 0f, 0f, 0f)]
    public void SliceCutsAlongTheLine(float x1, float y1, float x2, float y2, int n1, int n2, float ax, float ay, float bx, float by)
    {
        var slice = new GameObject("slice").AddComponent<Slice>();
        // Two pieces with one material each, as in the scene's slice prefab.
        slice.slices = new[] { "a", "b" }.Select(n => { var g = Node(slice.transform, n); g.AddComponent<MeshRenderer>().materials = new[] { new Material(null) }; return g.AddComponent<MeshFilter>().transform; }).ToList();
        // A 200×100 picture; the vertex checks expect the pieces to span x in ±1 and y in ±0.5.
        var tex = new Texture2D(200, 100);
        slice.Cut(tex, V(x1, y1), V(x2, y2));
        Mesh[] meshes = slice.slices.Select(p => p.GetComponent<MeshFilter>().mesh).ToArray();
        // Only the equal-points row has zero counts; there both meshes must be missing.
        if (n1 == 0) { Assert.All(meshes, Assert.Null); return; }
        Assert.Equal(new[] { n1, n2 }, meshes.Select(m => m.vertices.Length));
        float area = 0;
        foreach (Mesh m in meshes)
        {
            Assert.Same(tex, slice.slices[System.Array.IndexOf(meshes, m)].GetComponent<MeshRenderer>().material.mainTexture);
            // The first row's line has slope 0.5 and meets x = -1 at y = 0 and y = 0.5 at x = 0,
            // cutting off a corner: a triangle and a pentagon.
            Assert.Contains(m.vertices, v => Vector3.Distance(v, V(ax, ay)) < 1e-4f);
            Assert.Contains(m.vertices, v => Vector3.Distance(v, V(bx, by)) < 1e-4f);
            for (int i = 0; i < m.vertices.Length; i++)
            {
                Vector3 v = m.vertices[i];
                Assert.True(System.Math.Abs(System.Math.Abs(v.x) - 1) < 1e-4f || System.Math.Abs(System.Math.Abs(v.y) - 0.5f) < 1e-4f);
                // UV maps x from -1..1 and y from -0.5..0.5 onto 0..1, e.g. (-1, 0) maps to (0,
                // 0.5).
                Assert.True(Vector2.Distance(m.uv[i], new Vector2(v.x / 2 + 0.5f, v.y + 0.5f)) < 1e-4f);
            }
            for (int t = 0; t < m.triangles.Length; t += 3)
            {
                Vector3 p = m.vertices[m.triangles[t]], q = m.vertices[m.triangles[t + 1]], r = m.vertices[m.triangles[t + 2]];
                // Half the absolute cross product is each triangle's area, so overlap or gaps
                // would move the total away from the 2×1 rectangle's area of 2.
                area += System.Math.Abs((q.x - p.x) * (r.y - p.y) - (r.x - p.x) * (q.y - p.y)) / 2;
            }
        }
        Assert.Equal(2f, area, 3);
    }

    /// <summary>Quit, here during the tip, shows the interstitial and loads the number picker, where no fruits come.</summary>
    [Fact]
    public void QuitLoadsChooseNumber()
    {
        Start(21);
        EngineHost.Run(4.5f);
        // At 4.5 seconds the hint fruit is still moving in with the tip.
        game.QuitBtnClick(null);
        EngineHost.Step();
        Assert.Equal("choosenumber", SceneManager.GetActiveScene().name);
        Assert.Contains("showInterstitialVideoAd(main)", AdAdapter.getInstance().Calls);
        EngineHost.Run(3);
        // Three seconds in the number picker without a spray sound means no fruits spawn there.
        Assert.False(Sound("spray_sound"));
    }
}
