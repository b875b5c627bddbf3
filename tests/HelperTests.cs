/*
 * Exercises the animation, toast and value helpers against a simulated engine clock. Each test
 * rebuilds the host and makes its GameObjects in code. It then calls a helper, advances time with
 * EngineHost.RunFor or Step, and checks positions, scales, colors, text and the order of
 * callbacks. Canvas and Rect build a scaled canvas, so expected world positions include the canvas
 * scale. Near compares only x and y within 0.002, since tweened values land on inexact floats.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static AnimationBase;

public class HelperTests
{
    /// <summary>
    /// Square root of three to five places, used for hexagon ring offsets; Near's 0.002 tolerance
    /// absorbs the rounding against the helper's own math.
    /// </summary>
    const float R3 = 1.73205f;

    /// <summary>
    /// Resets the engine host before taking the AnimationBase singleton; the slide test calls it
    /// again midway so its second table starts from a reset host.
    /// </summary>
    static AnimationBase Anim()
    {
        EngineHost.Reset();
        return Singleton<AnimationBase>.Instance;
    }

    /// <summary>
    /// Root with a CanvasScaler and a uniform x/y scale, so with scale 0.5 a 100-unit child spans
    /// 50 world units; this is why expected positions below multiply canvas offsets by the scale.
    /// </summary>
    static Transform Canvas(float scale, float w = 1080, float h = 1920)
    {
        var c = new GameObject("Canvas", typeof(RectTransform));
        c.AddComponent<CanvasScaler>();
        ((RectTransform)c.transform).sizeDelta = new Vector2(w, h);
        c.transform.localScale = new Vector3(scale, scale, 1);
        return c.transform;
    }

    /// <summary>
    /// Sets position, not localPosition, so x and y are world coordinates while the size stays in
    /// canvas units.
    /// </summary>
    static RectTransform Rect(Transform parent, float w, float h, float x = 0, float y = 0)
    {
        var rt = TestGame.Child<RectTransform>(parent, "r");
        rt.sizeDelta = new Vector2(w, h);
        rt.position = new Vector3(x, y, 0);
        return rt;
    }

    /// <summary>
    /// Z is ignored; the failure message shows both the expected pair and the actual vector.
    /// </summary>
    static void Near(float x, float y, Vector3 at)
    {
        Assert.True(Math.Abs(x - at.x) < 2e-3f && Math.Abs(y - at.y) < 2e-3f, $"({x}, {y}) != {at}");
    }

    [Fact]
    public void FlickerBlinksThenSetsTheFinalStateBeforeCallingBack()
    {
        var ab = Anim();
        var imgs = new[] { new GameObject("a").AddComponent<Image>(), new GameObject("b").AddComponent<Image>() };
        var texts = new[] { new GameObject("t").AddComponent<Text>() };
        var gos = new[] { new GameObject("g"), new GameObject("h") };
        var seen = new List<string>();
        // The second argument is the state the objects must end in; each callback reads that state
        // when it runs, which shows the state is applied before the callback.
        ab.ObjectFlicker(imgs, false, () => seen.Add("img " + imgs[1].enabled));
        ab.ObjectFlicker(texts, true, () => seen.Add("txt " + texts[0].enabled));
        ab.ObjectFlicker(gos, true, () => seen.Add("go " + gos[1].activeSelf));
        // Right after the calls, the first object of every group is already off, whatever final
        // state was asked for.
        Assert.False(imgs[0].enabled || texts[0].enabled || gos[0].activeSelf);
        EngineHost.RunFor(0.1f);
        Assert.Empty(seen);
        EngineHost.RunFor(0.5f);
        // Sorted because the test doesn't fix the order the three flickers finish in; by 0.6 s
        // each has called back once.
        Assert.Equal(new[] { "go True", "img False", "txt True" }, seen.OrderBy(x => x));
        Assert.False(imgs[0].enabled || imgs[1].enabled);
        Assert.True(texts[0].enabled && gos[0].activeSelf && gos[1].activeSelf);
    }

    [Fact]
    public void HoneycombSpreadsTilesOnTheRingAroundTheCoreAndFoldsThemBack()
    {
        var ab = Anim();
        var canvas = Canvas(0.5f);
        var core = Rect(canvas, 80, 100, 100, 200);
        var tiles = Enumerable.Range(0, 3).Select(_ =>
        {
            var t = Rect(canvas, 80, 100, 500, 500);
            TestGame.Child<Image>(t, "shine");
            return (Transform)t;
        }).ToList();
        int calls = 0;

        // Pointy-top ring from the 100-high core: 100/2/2·√3·2 ≈ 86.6, plus spacing 10, gives d ≈
        // 96.6, with offsets at 60°, 0° and −60° from the core.
        float d = 100 / 2f / 2f * R3 * 2 + 10;
        var pointy = new[] { (d / 2, d / 2 * R3), (d, 0f), (d / 2, -d / 2 * R3) };
        // Scale 2 and spacing 10 with the animate flag false finish at once, so the callback has
        // already run without any time passing.
        ab.HoneyCombShapeExpandAnim(core, tiles, 0.3f, 0.1f, 2f, true, 10, () => calls++, false, false);
        Assert.Equal(1, calls);
        for (int i = 0; i < 3; i++)
        {
            // Offsets are doubled by the scale argument and halved by the canvas scale, so tile 1
            // expects (100 + 96.6, 200).
            Near(100 + pointy[i].Item1 * 2 * 0.5f, 200 + pointy[i].Item2 * 2 * 0.5f, tiles[i].position);
            Assert.Equal(Vector3.one, tiles[i].localScale);
        }

        // The flat-top ring uses the core width instead: 80/2/2·√3·2 ≈ 69.3, with offsets at 90°,
        // 30° and −30° and no spacing.
        float f = 80 / 2f / 2f * R3 * 2;
        var flat = new[] { (0f, f), (f / 2 * R3, f / 2), (f / 2 * R3, -f / 2) };
        // With the animate flag true, the tiles start collapsed on the core center and the
        // callback waits for the tweens: it has not run at 0.4 s and has run once by 0.9 s.
        ab.HoneyCombShapeExpandAnim(core, tiles, 0.3f, 0.1f, 1f, false, 0, () => calls++, true);
        Assert.Equal(Vector3.zero, tiles[0].localScale);
        Near(100, 200, tiles[2].position);
        EngineHost.RunFor(0.4f);
        Assert.Equal(1, calls);
        EngineHost.RunFor(0.5f);
        Assert.Equal(2, calls);
        for (int i = 0; i < 3; i++)
        {
            Near(100 + flat[i].Item1 * 0.5f, 200 + flat[i].Item2 * 0.5f, tiles[i].position);
            Assert.Equal(Vector3.one, tiles[i].localScale);
            // Each tile's first child, the shine image, ends fully transparent after the expand.
            Assert.Equal(0f, tiles[i].GetChild(0).GetComponent<Image>().color.a, 3);
        }

        // Folding with true tweens every tile back to the core center and calls back once.
        ab.HoneyCombShapeFoldAnim(core, tiles, 0.2f, 0.1f, true, () => calls++);
        EngineHost.RunFor(0.6f);
        Assert.Equal(3, calls);
        Assert.All(tiles, t => Near(100, 200, t.position));

        // Expand and fold without animation put the tiles back on the core right away, with no
        // time advanced.
        ab.HoneyCombShapeExpandAnim(core, tiles, 0.3f, 0.1f, 1f, true, 0, null, false, false);
        ab.HoneyCombShapeFoldAnim(core, tiles, 0.2f, 0.1f, false, () => calls++);
        Assert.All(tiles, t => Near(100, 200, t.position));

        // Seven tiles, one starting at zero scale, with the last flag set: after a second all sit
        // on the core at unit scale and the count is still 3.
        var seven = Enumerable.Range(0, 7).Select(_ => (Transform)Rect(canvas, 80, 100, 600, 600)).ToList();
        seven[0].localScale = Vector3.zero;
        ab.HoneyCombShapeExpandAnim(core, seven, 0.3f, 0.1f, 1f, true, 0, () => calls++, false, true);
        EngineHost.RunFor(1f);
        Assert.Equal(3, calls);
        Assert.All(seven, t => { Near(100, 200, t.position); Assert.Equal(Vector3.one, t.localScale); });
    }

    [Fact]
    public void SlidesPutThePanelAgainstOrPastEachEdgeOnUnscaledTime()
    {
        var ab = Anim();
        var panel = Rect(Canvas(0.5f), 400, 300);
        int calls = 0;
        // A time scale of zero freezes scaled tweens, so panels reaching their targets show the
        // slides run on unscaled time. The panel's half extents are 100×75 world units at canvas
        // scale 0.5.
        Time.timeScale = 0;
        // The edges sit at 0 and 1080 horizontally and at 0 and 1920 vertically. Sliding in puts
        // the panel's edge on the screen edge, and sliding out puts it just past: Left in x = 100,
        // Left out x = −100, Up out y = 1920 + 75. The other axis keeps its start of 300 or 700.
        var screen = new (SlideType, bool, float, float)[]
        {
            (SlideType.Left, true, -100, 700), (SlideType.Left, false, 100, 700),
            (SlideType.Right, true, 1180, 700), (SlideType.Right, false, 980, 700),
            (SlideType.Up, true, 300, 1995), (SlideType.Up, false, 300, 1845),
            (SlideType.Down, true, 300, -75), (SlideType.Down, false, 300, 75),
        };
        foreach (var (side, isOut, x, y) in screen)
        {
            // Each case restarts from the same point, because the previous slide moved the panel.
            panel.position = new Vector3(300, 700, 0);
            ab.SlideInOrOut(side, isOut, panel, 0.3f, () => calls++, isOut);
            EngineHost.RunFor(0.4f);
            Near(x, y, panel.position);
        }
        Assert.Equal(8, calls);

        // Repeats with the camera-overlay variant and checks localPosition against a 1080×1920
        // frame centered on the origin: Left in −540 + 200 = −340, Left out −740, Up in 960 − 150
        // = 810.
        ab = Anim();
        panel = Rect(Canvas(0.01f), 400, 300);
        var overlay = new (SlideType, bool, float, float)[]
        {
            (SlideType.Left, true, -740, 300), (SlideType.Left, false, -340, 300),
            (SlideType.Right, true, 740, 300), (SlideType.Right, false, 340, 300),
            (SlideType.Up, true, 50, 1110), (SlideType.Up, false, 50, 810),
            (SlideType.Down, true, 50, -1110), (SlideType.Down, false, 50, -810),
        };
        foreach (var (side, isOut, x, y) in overlay)
        {
            panel.localPosition = new Vector3(50, 300, 0);
            // A callback is passed only for slides out, so four of the eight cases add calls,
            // taking the count from 8 to 12.
            ab.SlideInOrOut_CameraOverlay(side, isOut, panel, 0.3f, isOut ? () => calls++ : null, !isOut);
            EngineHost.RunFor(0.4f);
            Near(x, y, panel.localPosition);
        }
        Assert.Equal(12, calls);
    }

    [Fact]
    public void ListExpandPlacesItemsEdgeToEdgeOneAfterAnother()
    {
        var ab = Anim();
        var canvas = Canvas(0.5f);
        var core = Rect(canvas, 300, 100, 200, 800);
        var items = new[] { 40f, 60f, 20f }.Select(s => (Transform)Rect(canvas, s, s, -50, -50)).ToList();
        int calls = 0;
        // Vertical list with spacing 10 over 0.6 s. Only the first item is active at the start,
        // and the others switch on later. The callback has not run at 0.3 s and has run once by
        // 0.8 s.
        ab.ListExpand(core, items, 0.6f, true, () => calls++, 10);
        Assert.Equal(new[] { true, false, false }, items.Select(i => i.gameObject.activeSelf));
        EngineHost.RunFor(0.3f);
        Assert.Equal(0, calls);
        EngineHost.RunFor(0.5f);
        Assert.Equal(1, calls);
        Assert.All(items, i => Assert.True(i.gameObject.activeSelf));
        // Each gap is half the previous size, plus half the next, plus spacing, times canvas scale
        // 0.5: y0 = 800 − 40 = 760, y1 = 760 − 30 = 730, y2 = 730 − 25 = 705.
        float y0 = 800 - (50 + 20 + 10) * 0.5f, y1 = y0 - (20 + 30 + 10) * 0.5f, y2 = y1 - (30 + 10 + 10) * 0.5f;
        Near(200, y0, items[0].position);
        Near(200, y1, items[1].position);
        Near(200, y2, items[2].position);

        // Horizontal with the last argument false: the first item sits on the core center and the
        // rest step right by the same half-size sums, giving x = 230 and x = 255.
        ab.ListExpand(core, items, 0.6f, false, () => calls++, 10, false);
        EngineHost.RunFor(0.8f);
        Assert.Equal(2, calls);
        float x1 = 200 + (20 + 30 + 10) * 0.5f;
        Near(200, 800, items[0].position);
        Near(x1, 800, items[1].position);
        Near(x1 + (30 + 10 + 10) * 0.5f, 800, items[2].position);

        // An empty list adds no callback within 0.3 s.
        ab.ListExpand(core, new List<Transform>(), 0.6f, true, () => calls++);
        EngineHost.RunFor(0.3f);
        Assert.Equal(2, calls);
    }

    [Fact]
    public void TypingKeepsRichTextRestartsABusyTextAndFreesItsSlots()
    {
        var ab = Anim();
        var t = new GameObject("t").AddComponent<Text>();
        var u = new GameObject("u").AddComponent<Text>();
        Assert.True(ab.IsFinishedTyping(t));
        var done = new List<string>();
        // Types at a rate of 30. The first character shows at once and each frame reveals one
        // more. The unshown rest stays in the string, wrapped in a fully transparent color tag.
        ab.TypeString(t, "xyzw", 30, () => done.Add("old"));
        EngineHost.Step(1);
        Assert.Equal("xy<color=#ffffff00>zw</color>", t.text);
        // Restarting a busy text drops the earlier run, whose callback never appears in done; the
        // new string again shows one character at once.
        ab.TypeString(t, "ab<b>cd</b>ef", 30, () => done.Add("t"));
        ab.TypeString(u, "<i>hi</i> there", 30, () => done.Add("u"));
        Assert.Equal("a<color=#ffffff00>bcdef</color>", t.text);
        EngineHost.Step(2);
        // Tags don't count as characters and stay whole: after three visible characters, the open
        // <b> is closed before the hidden tail.
        Assert.Equal("ab<b>c</b><color=#ffffff00>def</color>", t.text);
        Assert.False(ab.IsFinishedTyping(t));

        // Finishing at once writes the full string and frees the text, but gives no callback,
        // since done never gains "u" from this run.
        ab.InstanceFinishTyping(u);
        Assert.Equal("<i>hi</i> there", u.text);
        Assert.True(ab.IsFinishedTyping(u));
        EngineHost.Step(10);
        Assert.Equal("ab<b>cd</b>ef<color=#ffffff00></color>", t.text);
        Assert.Equal("<i>hi</i> there", u.text);
        Assert.True(ab.IsFinishedTyping(t));
        Assert.Equal(new[] { "t" }, done);
        // Reads the private stringContent slots; every slot is emptied once its typing ends.
        Assert.All(TestGame.Get<string[]>(ab, "stringContent"), s => Assert.Equal("", s));

        ab.TypeString(u, "stop here", 30, () => done.Add("u"));
        EngineHost.Step(2);
        // Stopping without clearing freezes the partial text, and stopping with true at the next
        // call empties it. Neither invokes a callback, so done keeps one entry.
        ab.StopTyping(u, false);
        EngineHost.Step(20);
        Assert.StartsWith("sto<color", u.text);
        Assert.True(ab.IsFinishedTyping(u));
        ab.TypeString(u, "again", 30);
        ab.StopTyping(u, true);
        Assert.Equal("", u.text);
        Assert.Single(done);
        ab.TypeString(u, "<b>a</b><i>b</i>", 30);
        EngineHost.Step(5);
        // A string made only of tags still ends with an empty transparent color tag once typing
        // finishes.
        Assert.Equal("<b>a</b><i>b</i><color=#ffffff00></color>", u.text);
        Assert.All(TestGame.Get<string[]>(ab, "stringContent"), s => Assert.Equal("", s));
    }

    [Fact]
    public void ToastSizesToTheMessageRestartsItsTimerAndHidesBeforeCallingBack()
    {
        EngineHost.Reset();
        var go = new GameObject("Toast", typeof(RectTransform));
        var text = TestGame.Child<Text>(go.transform, "msg");
        var toast = go.AddComponent<SEToastTool>();
        go.SetActive(false);
        var calls = new List<string>();
        // Show activates the object, sets the message and resizes the box before any time passes.
        toast.Show("Hey!", 1f, () => calls.Add("first"));
        Assert.True(go.activeSelf);
        Assert.Equal("Hey!", text.text);
        // Four characters: 50 per character plus 100 padding wide, and one 50-high line plus 100
        // tall, giving 300×150.
        Assert.Equal(new Vector2(50 * 4 + 100, 50 + 100), ((RectTransform)go.transform).sizeDelta);
        EngineHost.RunFor(0.6f);
        var msg = new string('x', 25);
        // A second Show at 0.6 s restarts the timer, and its 25 characters size the box to 10
        // columns by 3 lines, giving 600×250.
        toast.Show(msg, 1f, () => calls.Add(go.activeSelf ? "shown" : "hidden"));
        Assert.Equal(new Vector2(50 * 10 + 100, 50 * 3 + 100), ((RectTransform)go.transform).sizeDelta);
        // At 1.2 s the toast is still up and the first callback hasn't run; by 1.7 s it is hidden,
        // and the callback runs only after the toast is hidden.
        EngineHost.RunFor(0.6f);
        Assert.True(go.activeSelf);
        Assert.Empty(calls);
        EngineHost.RunFor(0.5f);
        Assert.False(go.activeSelf);
        Assert.Equal(new[] { "hidden" }, calls);

        toast.Show("bye", 0.5f, () => calls.Add("closed"));
        // close hides the toast at once, and the pending callback doesn't run within the next
        // second.
        toast.close();
        Assert.False(go.activeSelf);
        EngineHost.RunFor(1f);
        Assert.Single(calls);
    }

    [Fact]
    public void ValueHelpersFormatPickAndParse()
    {
        // ToSci keeps three significant digits with K or M from 1000 up, e.g. 1500 → 1.50K and
        // 150000000 → 150M; 999 and −5000 come back as plain integers.
        Assert.Equal(new[] { "2.50M", "150M", "1.00M", "1.50K", "250K", "999", "-5000" },
            new[] { 2500000, 150000000, 1000000, 1500, 250000, 999, -5000 }.Select(v => v.ToSci()));
        // ToPercentage rounds to a whole percent: 25.6 → 26%.
        Assert.Equal("26%", 0.256f.ToPercentage());
        // The hex reads as RRGGBBAA, so alpha 80 is 128/255; a string that doesn't parse gives all
        // zeros.
        Assert.Equal(new Color(1, 0, 0, 128 / 255f), "#FF000080".HexToColor());
        Assert.Equal(new Color(0, 0, 0, 0), "nope".HexToColor());

        var dic = new Dictionary<string, int>();
        // SetElement adds a missing key and overwrites an existing one.
        dic.SetElement("a", 1);
        dic.SetElement("a", 2);
        dic.SetElement("b", 3);
        Assert.Equal(new Dictionary<string, int> { ["a"] = 2, ["b"] = 3 }, dic);

        // Integer ranges include both ends: 400 draws from {2, 5} hit every value from 2 to 5,
        // while float draws stay within their bounds.
        var ints = Enumerable.Range(0, 400).Select(_ => new[] { 2, 5 }.GetNumberFromRange()).ToHashSet();
        Assert.Equal(new[] { 2, 3, 4, 5 }, ints.OrderBy(i => i));
        Assert.All(Enumerable.Range(0, 100), _ => Assert.InRange(new[] { 1.5f, 2.5f }.GetNumberFromRange(), 1.5f, 2.5f));
        var list = new List<int> { 7, 8, 9 };
        // GetRandom on a list and on an array can each return every element.
        Assert.Equal(list, Enumerable.Range(0, 200).Select(_ => list.GetRandom()).Distinct().OrderBy(i => i));
        Assert.Equal(list, Enumerable.Range(0, 200).Select(_ => list.ToArray().GetRandom()).Distinct().OrderBy(i => i));

        var src = Enumerable.Range(0, 10).ToList();
        // Returns four distinct members of the source and leaves the source unchanged. Asking for
        // all ten returns every element, and asking for more than the count returns the source
        // list itself.
        var four = src.GetSeveralRandom(4);
        Assert.Equal(4, four.Distinct().Count(i => src.Contains(i)));
        Assert.Equal(Enumerable.Range(0, 10), src);
        Assert.Equal(src, src.GetSeveralRandom(10).OrderBy(i => i));
        Assert.Same(src, src.GetSeveralRandom(11));
    }

    [Fact]
    public void FadeAndHintTweensEndOnTheirTargetsAndCallBack()
    {
        EngineHost.Reset();
        var sr = new GameObject("sr").AddComponent<SpriteRenderer>();
        var img = new GameObject("img", typeof(RectTransform)).AddComponent<Image>();
        var txt = new GameObject("txt", typeof(RectTransform)).AddComponent<Text>();
        var cg = new GameObject("cg").AddComponent<CanvasGroup>();
        var done = new List<string>();
        // Each Fade writes its start alpha at once, tweens to the end over 0.5 s, and calls back
        // in start order.
        sr.Fade(0.2f, 0.8f, 0.5f, () => done.Add("sr"));
        img.Fade(1, 0, 0.5f, () => done.Add("img"));
        // A second fade on the image while the first runs is ignored: alpha stays at the first
        // start value of 1, and "img again" never calls back.
        img.Fade(0.5f, 1, 0.5f, () => done.Add("img again"));
        txt.Fade(0, 1, 0.5f, () => done.Add("txt"));
        cg.Fade(1, 0.25f, 0.5f, () => done.Add("cg"));
        Assert.Equal((0.2f, 1f, 0f, 1f), (sr.color.a, img.color.a, txt.color.a, cg.alpha));
        EngineHost.RunFor(0.6f);
        Assert.Equal((0.8f, 0f, 1f, 0.25f), (sr.color.a, img.color.a, txt.color.a, cg.alpha));
        Assert.Equal(new[] { "sr", "img", "txt", "cg" }, done);

        done.Clear();
        img.transform.localScale = new Vector3(2, 2, 1);
        // BuffHint multiplies the current scale by 1.5 on every axis and drops alpha to 0.2; after
        // 0.9 s it ends at (1, 1, 0) with alpha 1.
        img.BuffHint(Vector2.one, () => done.Add("hint"));
        Assert.Equal(new Vector3(3, 3, 1.5f), img.transform.localScale);
        Assert.Equal(0.2f, img.color.a);
        // A punch while the hint is running is ignored, and its callback never appears in done.
        img.BuffPunchHint(Vector2.one * 4, () => done.Add("punch ignored"));
        txt.transform.localScale = new Vector3(2, 2, 1);
        // The text version starts at 1.8 times the scale, so 2 becomes 3.6.
        txt.BuffHint(() => done.Add("text hint"));
        Assert.Equal(3.6f, txt.transform.localScale.x, 4);
        EngineHost.RunFor(0.9f);
        Assert.Equal(new Vector3(1, 1, 0), img.transform.localScale);
        Assert.Equal(new Vector3(1, 1, 0), txt.transform.localScale);
        Assert.Equal((1f, 1f), (img.color.a, txt.color.a));
        // A punch of size 2 ends with x and y at 2.
        img.BuffPunchHint(Vector2.one * 2, () => done.Add("punch"));
        EngineHost.RunFor(0.6f);
        Assert.Equal(new Vector2(2, 2), (Vector2)img.transform.localScale);

        // ClosingBuffHint sets the scale to (2, 2, 0) at once, then over 1.5 s triples it to (6,
        // 6, 0) while fading alpha to 0. The tween to 9 started just before doesn't show in the
        // result.
        sr.transform.DOScale(9f, 5f);
        sr.ClosingBuffHint(2, () => done.Add("closing"));
        Assert.Equal(new Vector3(2, 2, 0), sr.transform.localScale);
        EngineHost.RunFor(1.5f);
        Assert.Equal(new Vector3(6, 6, 0), sr.transform.localScale);
        Assert.Equal(0f, sr.color.a);

        txt.color = Color.blue;
        // ColorTune jumps to the given color and tweens back to the color the text had.
        txt.ColorTune(Color.yellow, 0.5f, () => done.Add("tune"));
        Assert.Equal(Color.yellow, txt.color);
        EngineHost.RunFor(0.6f);
        Assert.Equal(Color.blue, txt.color);

        // Counting from 3 to 10 out of 20 turns the text green and shows partial values midway,
        // then ends at "10/20" in blue.
        txt.ChangingdividedText(3, 10, 20, 0.5f, true, () => done.Add("up"));
        Assert.Equal(Color.green, txt.color);
        EngineHost.Step(3);
        Assert.InRange(int.Parse(txt.text.Split('/')[0]), 4, 9);
        EngineHost.RunFor(0.6f);
        Assert.Equal(("10/20", Color.blue), (txt.text, txt.color));
        // Equal start and end turns the text red, and counting down ends at "4/20".
        txt.ChangingdividedText(10, 10, 20, 0.3f, true, () => done.Add("same"));
        Assert.Equal(Color.red, txt.color);
        txt.ChangingdividedText(10, 4, 20, 0.5f, false, () => done.Add("down"));
        EngineHost.RunFor(0.6f);
        Assert.Equal("4/20", txt.text);
        // Callbacks arrive in call order, without the ignored punch.
        Assert.Equal(new[] { "hint", "text hint", "punch", "closing", "tune", "up", "same", "down" }, done);
    }

    [Fact]
    public void BezierMovesFollowTheCurveToTheEndPointAndCallBack()
    {
        // Boots with 3 and fixes each frame at 0.125 s, so 4 steps cover half of a 1 s move.
        TestGame.Boot(3);
        EngineHost.FrameStep = 0.125f;
        EngineHost.Step(1);
        var target = new GameObject("coin").transform;
        bool done = false;
        // Quadratic curve whose control point sits 0.5 × distance off the chord midpoint, turned
        // clockwise, so from (0,0) to (10,0) it is (5, −5). At t = 0.5 the point is 0.5·control +
        // 0.25·end.
        target.TransformMoveByBezier(Vector3.zero, 0.5f, new Vector3(10, 0, 0), 1f, true, () => done = true);
        EngineHost.Step(4);
        Near(0.5f * 5 + 0.25f * 10, 0.5f * -5, target.position);
        EngineHost.Step(4);
        Near(10, 0, target.position);
        // With rotation on, up follows the end tangent, end − control = (5, 5), normalized.
        Near(0.7071f, 0.7071f, target.up);
        // The callback comes one frame after arrival.
        Assert.False(done);
        EngineHost.Step(1);
        Assert.True(done);

        var end = new GameObject("player").transform;
        end.position = new Vector3(0, 8, 0);
        done = false;
        // Ending on a transform plus an offset: (0,8) + (2,0) = (2,8), chord midpoint (1,4),
        // length √68. A quarter of that, turned clockwise, adds (2, −0.5), giving a control point
        // of (3, 3.5).
        target.TransformMoveByBezier(Vector3.zero, 0.25f, end, 1f, false, () => done = true, new Vector3(2, 0, 0));
        EngineHost.Step(4);
        Near(0.5f * 3 + 0.25f * 2, 0.5f * 3.5f + 0.25f * 8, target.position);
        // Moving the end transform mid-flight moves the landing point with it: (4,8) + (2,0) =
        // (6,8).
        end.position = new Vector3(4, 8, 0);
        EngineHost.Step(4);
        Near(6, 8, target.position);
        EngineHost.Step(1);
        Assert.True(done);
    }
}
