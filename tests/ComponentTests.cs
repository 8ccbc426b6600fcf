/*
 * Exercises the game's UI and utility components on the stub engine with xUnit. Each test first
 * calls Engine.Reset, either directly or through Es, then builds a few objects, drives time,
 * frames or taps, and checks the state that results. Taps go through EventSystem.current as a
 * press and a release, so they reach components along the same raycast and handler path as real
 * pointer input. Tests that read or write saved progress call Data first, so they start from an
 * empty store in a temporary folder.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using Xunit;
using M = MainScene;
using L = ULocalization.Localize;

public class ComponentTests
{
    /// <summary>
    /// Tap and the pointer tests call EventSystem.current, which the stub's OnEnable sets to this
    /// new system, so every test that taps must call this first.
    /// </summary>
    static EventSystem Es() { Engine.Reset(); return new GameObject().AddComponent<EventSystem>(); }
    /// <summary>
    /// Press and release at one point: PointerUp skips PointerMove because the position has not
    /// changed, so no drag can begin and a click fires if the same clickable is still under the
    /// point.
    /// </summary>
    static void Tap(Vector2 p) { EventSystem.current.PointerDown(p); EventSystem.current.PointerUp(p); }
    /// <summary>
    /// Taps the object's own position, which Raycast compares against each graphic's worldRect in
    /// the same space.
    /// </summary>
    static void Tap(Component c) { Tap(c.transform.position); }
    static RectTransform Box(string n, Transform p = null, float x = 0) { return M.Node(n, p, new Vector2(x, 0), new Vector2(200, 200)); }
    /// <summary>
    /// Points persistence at a temporary folder and clears PlayerPrefs, so saved data left by one
    /// test does not reach the next.
    /// </summary>
    static void Data() { Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "fw-tests"); PlayerPrefs.DeleteAll(); }
    /// <summary>
    /// Yields the given object once and then runs the action, so the test can see when that yield
    /// lets a coroutine continue.
    /// </summary>
    static IEnumerator After(object y, Action a) { yield return y; a(); }

    // DelayExecute: each Execute invokes evt once, delay seconds after that call
    [Fact]
    public void Delay()
    {
        // The first Execute is due at 0.5 and the second at 0.8. Only one has fired when the Run
        // spans total 0.6, and both have fired by 0.9, so the second call neither cancels nor
        // restarts the first.
        Engine.Reset();
        var d = new GameObject().AddComponent<DelayExecute>();
        d.delay = 0.5f;
        int n = 0;
        d.evt.AddListener(() => n++);
        d.Execute();
        H.Run(0.3f);
        d.Execute();
        H.Run(0.3f);
        Assert.Equal(1, n);
        H.Run(0.3f);
        Assert.Equal(2, n);
    }

    // Clickable: a click on it calls onClick, one beside it does not, none set is harmless
    [Fact]
    public void Click()
    {
        Es();
        var c = Box("C").gameObject.AddComponent<Image>().gameObject.AddComponent<Clickable>();
        // This tap happens before onClick is set. The stub's Execute catches and logs handler
        // exceptions instead of throwing, so the empty Engine.errors check at the end is what
        // would catch a failure here.
        Tap(c);
        int n = 0;
        c.onClick = () => n++;
        Tap(c);
        Tap(Vector2.zero);
        Assert.Equal(1, n);
        Assert.Empty(Engine.errors);
    }

    // ImageAnimation: each sprite for timePerLoop / count, looping; an empty array just waits
    [Fact]
    public void ImageAnim()
    {
        Engine.Reset();
        var a = Box("I").gameObject.AddComponent<Image>().gameObject.AddComponent<ImageAnimation>();
        // With the sprite array still empty this frame must pass without error before any sprites
        // are assigned.
        Engine.Frame(0.1f);
        var s = new[] { new Sprite(), new Sprite() };
        a.sprites = s;
        Engine.Frame(0.1f);
        Assert.Same(s[0], a.image.sprite);
        H.Run(0.5f);
        Assert.Same(s[1], a.image.sprite);
        H.Run(0.5f);
        // After another half step the first sprite is back, which shows the animation wraps around
        // rather than holding the last sprite.
        Assert.Same(s[0], a.image.sprite);
    }

    // ToggleButton: on at Start, a tap toggles with actions, tween to position and colour; inactive sets at once
    [Fact]
    public void Toggle()
    {
        Es();
        var log = new List<string>();
        var b = M.Button("T", null, Vector2.zero, (ToggleButton)null, null);
        var t = b.gameObject.AddComponent<ToggleButton>();
        var knob = Box("K", b.transform).gameObject.AddComponent<Image>();
        M.Set(t, "_toggle", knob);
        M.Set(t, "_onText", M.Label("On", b.transform, "on", Vector2.zero));
        M.Set(t, "_offText", M.Label("Off", b.transform, "off", Vector2.zero));
        M.Set(t, "onPosition", Box("P1", b.transform, -300));
        M.Set(t, "offPosition", Box("P2", b.transform, 300));
        M.Set(t, "_onColor", Color.green);
        M.Set(t, "_offColor", Color.red);
        t.onAction.AddListener(() => log.Add("on"));
        t.offAction.AddListener(() => log.Add("off"));
        // The listeners are added before Start runs, so the first logged "on" comes from Start
        // itself. That is why there are three entries for only two changes.
        H.Run(0.5f);
        Assert.True(knob.rectTransform.anchoredPosition == new Vector2(-300, 0));
        Tap(b);
        H.Run(0.5f);
        Assert.True(knob.rectTransform.anchoredPosition == new Vector2(300, 0));
        Assert.Equal(Color.red, b.GetComponent<Image>().color);
        Assert.False(t.transform.Find("On").gameObject.activeSelf);
        b.gameObject.SetActive(false);
        t.isOn = true;
        // The object is inactive, so no tween can run, yet the knob and the colour must change
        // immediately.
        Assert.True(knob.rectTransform.anchoredPosition == new Vector2(-300, 0));
        Assert.Equal(Color.green, b.GetComponent<Image>().color);
        Assert.Equal(new[] { "on", "off", "on" }, log);
    }

    // TouchMask: KeepUnTouchable swallows taps for the given seconds
    [Fact]
    public void Mask()
    {
        Es();
        var c = Box("C").gameObject.AddComponent<Image>().gameObject.AddComponent<Clickable>();
        int n = 0;
        c.onClick = () => n++;
        var m = M.Panel("Mask", null).gameObject.AddComponent<TouchMask>();
        m.touchable = true;
        TouchMask.Instance.KeepUnTouchable(1);
        // The mask lasts one second: a tap at 0.8 is swallowed, and a tap at 1.1 gets through.
        H.Run(0.8f);
        Tap(c);
        Assert.Equal(0, n);
        H.Run(0.3f);
        Tap(c);
        Assert.Equal(1, n);
    }

    // PullRequestList: pulling past activeDistance asks once for Front or Behind until Deactive
    [Fact]
    public void PullRequest()
    {
        Es();
        var p = M.Node("S", null, Vector2.zero, new Vector2(1000, 1000)).gameObject.AddComponent<Image>().gameObject.AddComponent<PullRequestList>();
        var sr = p.GetComponent<ScrollRect>();
        sr.viewport = (RectTransform)p.transform;
        sr.content = M.Node("C", p.transform, Vector2.zero, new Vector2(1000, 3000));
        sr.content.anchorMin = sr.content.anchorMax = sr.content.pivot = new Vector2(0.5f, 1);
        var got = new List<PullRequestList.PullDirection>();
        p.onRequestContent.AddListener(got.Add);
        var at = new Vector2(540, 960);
        // Each gesture is a single PointerMove of dy, which is past the 10-pixel drag threshold,
        // so OnDrag receives the whole dy as its delta and shifts the content by that amount.
        Action<float> drag = dy => { EventSystem.current.PointerDown(at); EventSystem.current.PointerUp(at + new Vector2(0, dy)); };
        drag(-50);
        Assert.Empty(got);
        // The content offsets add up to -50, -150 and then -200. Only the second gesture raises
        // Front, and the third pulls further without a second request.
        drag(-100);
        drag(-50);
        p.Deactive();
        // After Deactive, this gesture moves the content from -200 to 2100. That is 100 past the
        // scroll range of 3000 - 1000 = 2000, so Behind is requested.
        drag(2300);
        Assert.Equal(new[] { PullRequestList.PullDirection.Front, PullRequestList.PullDirection.Behind }, got);
    }

    // Button2S: disable swaps the sprite and blocks taps; enable restores both
    [Fact]
    public void TwoStateButton()
    {
        Es();
        var b = M.Button("B", null, Vector2.zero, (Button2S)null, null);
        var s = b.gameObject.AddComponent<Button2S>();
        s.sprite_normal = new Sprite();
        s.sprite_disable = new Sprite();
        int n = 0;
        b.onClick.AddListener(() => n++);
        s.disable = true;
        Tap(b);
        Assert.Same(s.sprite_disable, b.GetComponent<Image>().sprite);
        // The count is checked as well as the sprite, so the test proves taps are really blocked
        // and not only shown as disabled.
        Assert.Equal(0, n);
        s.disable = false;
        Tap(b);
        Assert.Same(s.sprite_normal, b.GetComponent<Image>().sprite);
        Assert.Equal(1, n);
    }

    // CameraAnim: off at Start; Play sweeps the twirl 0 -> 360 in a second, PlayBack 360 -> 0, then off
    [Fact]
    public void CameraTwirl()
    {
        Engine.Reset();
        var tw = new GameObject().AddComponent<Twirl>();
        var c = tw.gameObject.AddComponent<CameraAnim>();
        Engine.Frame(0.1f);
        Assert.False(tw.enabled);
        c.Play();
        H.Run(0.5f);
        // The angle is checked against a wide band around 180, because only the halfway point of a
        // one-second sweep is certain.
        Assert.True(tw.enabled && tw.angle > 100 && tw.angle < 260);
        H.Run(0.7f);
        Assert.False(tw.enabled);
        // After 1.2 in total the sweep is over, so the angle must land exactly on 360 and the
        // effect must be switched off.
        Assert.Equal(360, tw.angle);
        c.PlayBack();
        H.Run(1.2f);
        Assert.Equal(0, tw.angle);
        Assert.False(tw.enabled);
    }

    // UIVisibleControl: after layout its trigger box takes the rect's size
    [Fact]
    public void VisibleControl()
    {
        Engine.Reset();
        var a = M.Node("A", null, Vector2.zero, new Vector2(300, 200)).gameObject.AddComponent<UIVisibleControl>();
        var b = M.Node("B", null, Vector2.zero, Vector2.zero, true).gameObject.AddComponent<UIVisibleControl>();
        H.Run(0.2f);
        Assert.True(a.GetComponent<BoxCollider2D>().size == new Vector2(300, 200));
        // B is created with a zero size and the extra flag, yet its box is expected to be 1080 by
        // 1920. So the size must be read from the rect after layout, not from the values passed
        // in.
        Assert.True(b.GetComponent<BoxCollider2D>().size == new Vector2(1080, 1920));
    }

    // TransformUtilExt: a target's position local to another rect, whatever their parents
    [Fact]
    public void LocalPosition()
    {
        Engine.Reset();
        var r = Box("R", null, 100);
        // R sits at 100 and A at 150, so A is 50 to the right of R even though the two share no
        // parent.
        Assert.Equal(new Vector2(50, 0), TransformUtilExt.CalculateLocalPositionInRect(Box("A", null, 150), r));
        // B is R's child at -30, so its offset comes back unchanged.
        Assert.Equal(new Vector2(-30, 0), TransformUtilExt.CalculateLocalPositionInRect(Box("B", r, -30), r));
    }

    // Pool: reuses recycled elements oldest first, makes new ones only when none is free; refuses foreign or twice-recycled ones
    [Fact]
    public void Pool()
    {
        Engine.Reset();
        int made = 0;
        var p = new UDesign.Pool<GameObject> { onRequestNewElement = () => { made++; return new GameObject(); }, onElementRecycled = g => g.SetActive(false), onElementAllocate = g => g.SetActive(true) };
        GameObject a = p.allocate(), b = p.allocate();
        p.Recycle(b);
        Assert.False(b.activeSelf);
        // Recycling b a second time, or recycling an object the pool never made, must throw.
        Assert.Throws<Exception>(() => p.Recycle(b));
        Assert.Throws<Exception>(() => p.Recycle(new GameObject()));
        // This recycles a; b is already in the free list, so it is not recycled twice.
        p.RecycleAll();
        Assert.False(a.activeSelf);
        // b was recycled first, so it is handed out first, then a. The count of 2 shows neither
        // allocation created a new object.
        Assert.Same(b, p.allocate());
        Assert.Same(a, p.allocate());
        Assert.True(a.activeSelf);
        Assert.Equal(2, made);
    }

    // AsyncOperation: a coroutine yielding it waits until Complete, which raises onCompleted; a completed one does not wait
    [Fact]
    public void AsyncOp()
    {
        Engine.Reset();
        var op = new AsyncOperation();
        var log = new List<string>();
        op.onCompleted += () => log.Add("done");
        // Clickable serves only as a MonoBehaviour to host the coroutine.
        var host = new GameObject().AddComponent<Clickable>();
        host.StartCoroutine(After(op, () => log.Add("1")));
        H.Run(0.3f);
        Assert.Empty(log);
        op.Complete();
        Engine.Frame(0.1f);
        host.StartCoroutine(After(op, () => log.Add("2")));
        // The order shows that Complete raises onCompleted before the waiting coroutine resumes.
        // "2" is logged with no frame after StartCoroutine, so an operation that has already
        // completed does not make the coroutine wait even one frame.
        Assert.Equal(new[] { "done", "1", "2" }, log);
    }

    // AudioController: plays the named clip at the volume, and nothing when sound is off
    [Fact]
    public void Audio()
    {
        Engine.Reset();
        Data();
        var o = new StringWriter();
        var old = Console.Out;
        Console.SetOut(o);
        // Output is captured from Console, and Console.Out is restored in finally, so a failing
        // play does not leave later tests writing into the buffer.
        try
        {
            AudioController.Play("move");
            AudioController.Play("win", 0.5f);
            GameController.isSoundOn = false;
            AudioController.Play("move");
        }
        finally { Console.SetOut(old); }
        // The first play has no volume argument and shows 1. The third play, made with sound off,
        // adds nothing.
        Assert.Equal("[sound] move volume 1\n[sound] win volume 0.5\n", o.ToString());
    }

    // UIStep: shows the step count, follows updates only while enabled, syncs when enabled again
    [Fact]
    public void Step()
    {
        Engine.Reset();
        Data();
        GameController.LoadLevel(0);
        var t = M.Label("S", null, "", Vector2.zero);
        t.gameObject.AddComponent<UIStep>();
        // Builds the expected label from the localized "step" text and a count.
        Func<int, string> s = n => L.GetValue("step") + ":" + n;
        Assert.Equal(s(0), t.text);
        GameController.AddStep(new VectorInt2(2, 2), Direction.Up);
        Assert.Equal(s(1), t.text);
        t.gameObject.SetActive(false);
        GameController.AddStep(new VectorInt2(0, 0), Direction.Right);
        // The component is disabled, so the text stays at 1 even though the second step has made
        // the count 2.
        Assert.Equal(s(1), t.text);
        t.gameObject.SetActive(true);
        // Enabling the object again brings the text up to the current count of 2 without any new
        // step.
        Assert.Equal(s(2), t.text);
    }

    // UIBestStep: shows the current level's best at each enable
    [Fact]
    public void BestStep()
    {
        Engine.Reset();
        Data();
        GameController.LoadLevel(0);
        GameController.AddStep(new VectorInt2(2, 2), Direction.Up);
        GameController.PassGame();
        var t = M.Label("B", null, "", Vector2.zero);
        t.gameObject.AddComponent<UIBestStep>();
        // Level 0 was passed in one step, so 1 is its best.
        Assert.Equal(L.GetValue("best_step") + ":1", t.text);
        GameController.LoadLevel(1);
        t.gameObject.SetActive(false);
        t.gameObject.SetActive(true);
        // LoadLevel alone does not change the text. Only the disable and enable cycle shows level
        // 1's best, which is 0 because that level has no record.
        Assert.Equal(L.GetValue("best_step") + ":0", t.text);
    }
}
