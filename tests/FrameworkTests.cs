/*
 * Exercises the UI framework through the Engine helper: page stacks and transitions, dynamically
 * loaded pages and assemblies, scene jumps, an action selector, game events and UI effects. Each
 * test resets the engine, creates objects inside Engine.Build where they must exist while the
 * scene is built, then advances time with Engine.Frame or H.Run and checks object state or the
 * shared log. Handlers append to one log list, which is read through Log. Hooks receive an op
 * object: Wait holds the operation, Pulse resumes it and Cancel stops it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using Xunit;
using M = MainScene;
using Mode = UIScene.PageMode;

/// <summary>
/// A BaseAction that ignores its target and calls play, so a test can record when and in what order
/// an action runs; play must be assigned before Play is called.
/// </summary>
public class Rec : BaseAction
{
    public Action play;
    public override void Play(GameObject target) { play(); }
}

public static class H
{
    /// <summary>
    /// Advances s seconds in 0.1-second frames; the bound s*10-0.5 rounds to the nearest frame
    /// count despite float error, e.g. Run(0.3f) gives 2.5 so i runs 0,1,2 for three frames,
    /// Run(0.2f) two and Run(1) ten.
    /// </summary>
    public static void Run(float s) { for (int i = 0; i < s * 10 - 0.5f; i++) Engine.Frame(0.1f); }
    /// <summary>
    /// Lets the caller set fields on a new ScriptableObject inside one expression, which is how the
    /// tests build configured actions, collections and caches.
    /// </summary>
    public static T So<T>(Action<T> set = null) where T : ScriptableObject { var x = ScriptableObject.CreateInstance<T>(); set?.Invoke(x); return x; }
    /// <summary>
    /// The returned event has one listener that appends s to the log; callers may add more
    /// listeners, as Pages does to show a page.
    /// </summary>
    public static UnityEvent Ev(List<string> log, string s) { var e = new UnityEvent(); e.AddListener(() => log.Add(s)); return e; }
    /// <summary>
    /// Only the names in pages get page objects; first is stored as the default page name, so it
    /// must also be listed in pages.
    /// </summary>
    public static UIScene Scene(string first, params string[] pages)
    {
        var rt = M.Node("UI", null, Vector2.zero, Vector2.zero, true);
        var s = rt.gameObject.AddComponent<UIScene>();
        s.defaultUIPage = first;
        foreach (var p in pages) M.Page(p, rt);
        return s;
    }
    /// <summary>
    /// Checks the page's own active flag, not whether its parents are active.
    /// </summary>
    public static bool On(UIScene s, string page) { return s.FindUIByName(page).gameObject.activeSelf; }
}

public class FrameworkTests
{
    /// <summary>
    /// Shared by every listener and Rec action of a test, so its order is the order things ran.
    /// </summary>
    readonly List<string> log = new List<string>();
    /// <summary>
    /// Reading joins the entries with spaces and clears them, so each read sees only what ran since
    /// the previous one; an empty log reads as "".
    /// </summary>
    string Log { get { var s = string.Join(" ", log); log.Clear(); return s; } }

    // Page modes, Back past replaced and non-pushable pages, a transition instead of show/hide, transition events, page actions
    [Fact]
    public void Pages()
    {
        Engine.Reset();
        UIScene s = null;
        Engine.Build(() =>
        {
            // N is made non-pushable so the later Back can show it is skipped.
            s = H.Scene("A", "A", "B", "C", "N");
            s.transform.Find("N").GetComponent<UIPage>().pushable = false;
            // The A-to-C transition event both logs and shows C; the later ToPage("C") expects A
            // to stay shown alongside C.
            var t = s.gameObject.AddComponent<UIPageTransition>();
            var show = H.Ev(log, "A>C");
            show.AddListener(() => s.FindUIByName("C").Show());
            M.Set(t, "_transitionEvents", new List<UIPageTransition.Transition> { new UIPageTransition.Transition { fromPage = "A", toPage = "C", onTransition = show } });
            // The event component sits on an inactive child, and an empty fromPage or toPage
            // matches any page: toB fires on entering B, fromA on leaving A, any on every change.
            var hidden = new GameObject("E");
            hidden.transform.SetParent(s.transform);
            hidden.SetActive(false);
            M.Set(hidden.AddComponent<UIPageTransitionEvent>(), "_transitionEvents", new List<UIPageTransitionEvent.Event> {
                new UIPageTransitionEvent.Event { fromPage = "", toPage = "B", onTransition = H.Ev(log, "toB") },
                new UIPageTransitionEvent.Event { fromPage = "A", toPage = "", onTransition = H.Ev(log, "fromA") },
                new UIPageTransitionEvent.Event { fromPage = "", toPage = "", onTransition = H.Ev(log, "any") } });
        });
        // One frame lets the default page come up; clearing the log keeps that first show out of
        // the later assertion.
        Engine.Frame(0.1f);
        log.Clear();
        s.ToPage("B");
        Assert.False(H.On(s, "A"));
        H.So<UIPageShowAction>(a => { a.toPageName = "N"; a.mode = Mode.Replace; }).Play(null);
        s.ToPage("C", Mode.Additive);
        Assert.True(H.On(s, "N") && H.On(s, "C"));
        // Back from C skips N (not pushable) and B (replaced by N), landing on A with C hidden.
        H.So<UIPageBackAction>().Play(null);
        Assert.Equal("A", s.currentPageID);
        Assert.True(H.On(s, "A") && !H.On(s, "C"));
        s.ToPage("C");
        Assert.True(H.On(s, "A") && H.On(s, "C"));
        // Traced: A to B logs toB fromA any; B to N, N to C and C back to A log one any each; A to
        // C logs A>C fromA any.
        Assert.Equal("toB fromA any any any any A>C fromA any", Log);
        s.Back();
        // A second Back from A leaves no current page and hides A.
        s.Back();
        Assert.True(s.currentPageID == null && !H.On(s, "A"));
        Assert.Empty(Engine.errors);
    }

    // Pages and assemblies found through collection and guid cache, loaded by Load and LoadAsync (or not found), shown with delay, held, canceled
    [Fact]
    public void DynamicUI()
    {
        Engine.Reset();
        // Maps three guids to prefab paths; only D1 and D2 get assets, so g3 resolves to a path
        // with nothing behind it.
        Engine.Asset("guidCache", () => H.So<AssetGuidCache>(g => { g.Add("g1", "P/D1.prefab"); g.Add("g2", "P/D2.prefab"); g.Add("g3", "P/D3.prefab"); }));
        foreach (var n in new[] { "D1", "D2" }) Engine.Asset("P/" + n, () => M.Page(n, null));
        Engine.Asset("Pan", () => M.Panel("Pan", null).gameObject.AddComponent<UIAssembly>());
        // Strips the extension before loading, e.g. "P/D1.prefab" becomes "P/D1", the name the
        // assets are registered under.
        UIAssemblyCache.loader = p => UnityEngine.Object.Instantiate(Resources.Load<UIAssembly>(Path.ChangeExtension(p, null)));
        // The async loader answers on a later callback, so a load completes only after a frame
        // runs.
        UIAssemblyCache.loaderAsync = (p, done) => Engine.Later(() => done(UIAssemblyCache.loader(p)));
        UIScene s = null;
        Engine.Build(() =>
        {
            s = H.Scene("A", "A");
            // The collection lists only g1, so D1 loads by name while D2 throws "Can not find
            // dynamic Page".
            M.Set(s, "_dynamicLoadPages", new[] { H.So<DynamicUIPageCollection>(c => M.Set(c, "_uiPages", new[] { M.Ref("g1") })) });
        });
        Assert.Contains("Can not find dynamic Page", Assert.Throws<Exception>(() => s.ToPage("D2")).Message);
        s.ToPage("D1");
        Assert.True(H.On(s, "D1"));
        // Until a frame runs the callback, D1 stays current; afterwards the completion action has
        // shown D2.
        H.So<UIAssemblyLoadAction>(a => { a.uiassembly = M.Ref("g2"); a.onCompleteAction = H.So<UIPageShowAction>(b => b.toPageName = "D2"); }).Play(null);
        Assert.Equal("D1", s.currentPageID);
        Engine.Frame(0.1f);
        Assert.Equal("D2", s.currentPageID);
        // g2 is already loaded, so the completion action runs at once with no frame needed.
        H.So<UIAssemblyLoadAction>(a => { a.uiassembly = M.Ref("g2"); a.onCompleteAction = H.So<UIPageShowAction>(b => b.toPageName = "D1"); }).Play(null);
        Assert.Equal("D1", s.currentPageID);
        // With the loader returning null, the completion action still runs and shows the already
        // loaded D2.
        UIAssemblyCache.loaderAsync = (p, done) => Engine.Later(() => done(null));
        H.So<UIAssemblyLoadAction>(a => { a.uiassembly = M.Ref("g3"); a.onCompleteAction = H.So<UIPageShowAction>(b => b.toPageName = "D2"); }).Play(null);
        Engine.Frame(0.1f);
        Assert.Equal("D2", s.currentPageID);
        H.So<UIAssemblyShowAction>(a => a.name = "Pan").Play(null);
        var pan = s.FindUIByName("Pan");
        Assert.True(pan.isActive && pan.transform.parent == s.transform);
        H.So<UIAssemblyHideAction>(a => a.name = "Pan").Play(null);
        Assert.False(pan.gameObject.activeSelf);
        UIActionOp held = null;
        // The pre-show hook holds the show; a second passes without the panel appearing.
        pan.onPreShow = op => { op.Wait(); held = op; };
        pan.Show(0.5f);
        H.Run(1);
        held.Pulse();
        // 0.3 s after Pulse the panel is still hidden and it is shown by 0.8 s, so the 0.5 s delay
        // is timed from the release, not from Show.
        H.Run(0.3f);
        Assert.False(pan.gameObject.activeSelf);
        H.Run(0.5f);
        Assert.True(pan.isActive);
        // The panel stays active until the 0.3 s hide delay has passed.
        pan.HideDelay(0.3f);
        Assert.True(pan.gameObject.activeSelf);
        H.Run(0.5f);
        Assert.False(pan.gameObject.activeSelf);
        // Cancelling in the pre-show hook keeps the panel hidden.
        pan.onPreShow = op => op.Cancel();
        pan.Show();
        H.Run(0.2f);
        Assert.False(pan.gameObject.activeSelf);
    }

    // Jump and back run the hooks in order around the load; a hook holds or cancels; the stack follows; back from the first scene stays
    [Fact]
    public void SceneJumps()
    {
        Engine.Reset();
        SceneJumpManager.Reset();
        Action<SceneJumpOp> hook = null;
        // Both scenes get a loader and four hooks that log the hook name plus their own scene,
        // e.g. "PreLeaveA", then call whichever hook the test has set.
        foreach (var n in new[] { "A", "B" })
        {
            Engine.RegisterScene(n, () => log.Add("load" + n));
            Func<string, Action<SceneJumpOp>> h = s => o => { log.Add(s + n); hook?.Invoke(o); };
            SceneJumpManager.RegConfig(n, new SceneConfig { onPreSceneLeave = h("PreLeave"), onPreSceneJump = h("PreJump"), onSceneJumped = h("Jumped"), onSceneLeave = h("Leave") });
        }
        Engine.LoadScene("A");
        log.Clear();
        var jump = H.So<SceneJumpAction>(a => a.toSceneName = "B");
        // Cancelling in the first hook stops the jump after PreLeaveA, with no load.
        hook = o => o.Cancel();
        jump.Play(null);
        H.Run(0.3f);
        Assert.Equal("PreLeaveA", Log);
        SceneJumpOp held = null;
        hook = o => { o.Wait(); held = o; };
        jump.Play(null);
        H.Run(0.3f);
        Assert.Equal("PreLeaveA", Log);
        // The hook is cleared before Pulse so the released jump runs its remaining hooks without
        // holding again.
        hook = null;
        held.Pulse();
        H.Run(0.3f);
        // Order after leave: target PreJump, load, target Jumped, then source Leave.
        Assert.Equal("PreJumpB loadB JumpedB LeaveA", Log);
        Assert.Equal("B", SceneJumpManager.current);
        var back = H.So<SceneBackAction>();
        back.Play(null);
        H.Run(0.3f);
        Assert.Equal("PreLeaveB PreJumpA loadA JumpedA LeaveB", Log);
        Assert.Equal("A", SceneJumpManager.current);
        // Back from the first scene runs no hooks and stays on A.
        back.Play(null);
        H.Run(0.3f);
        Assert.Equal("", Log);
        Assert.Equal("A", SceneJumpManager.current);
        jump.Play(null);
        H.Run(0.3f);
        Assert.Equal("PreLeaveA PreJumpB loadB JumpedB LeaveA", Log);
        hook = o => o.Cancel();
        // Cancelling Back in PreLeaveB keeps B current.
        back.Play(null);
        H.Run(0.3f);
        Assert.Equal("PreLeaveB", Log);
        Assert.Equal("B", SceneJumpManager.current);
    }

    // Select and SelectDefault play a way (action, then onStartPlay); the listener renames, holds or cancels
    [Fact]
    public void Selector()
    {
        Engine.Reset();
        var sel = new GameObject().AddComponent<ActionSelector>();
        foreach (var n in new[] { "a", "b", "c" })
        {
            // Each way logs its name from its action and name plus "!" from onStartPlay, so the
            // log shows both steps and their order.
            sel.wayList.AddNewActionWay();
            var w = sel.wayList.GetWay(sel.wayList.Count - 1);
            w.name = n;
            w.action = H.So<Rec>(r => r.play = () => log.Add(n));
            w.onStartPlay = H.Ev(log, n + "!");
        }
        sel.defaultActionIndex = 2;
        sel.Select(0);
        sel.SelectDefault();
        // With no listener, Select(0) and the default (index 2, "c") play at once, action before
        // onStartPlay.
        Assert.Equal("a a! c c!", Log);
        ActionSelectOp held = null;
        // The listener renames the choice to "b" and holds it; after Pulse, b plays although index
        // 0 was selected.
        sel.onStartSelect = op => { op.selectName = "b"; op.Wait(); held = op; };
        sel.Select(0);
        Engine.Frame(0.1f);
        Assert.Equal("", Log);
        held.Pulse();
        Engine.Frame(0.1f);
        Assert.Equal("b b!", Log);
        sel.onStartSelect = op => op.Cancel();
        sel.Select(1);
        Engine.Frame(0.1f);
        Assert.Equal("", Log);
    }

    // Receivers register (one only at the manager's Awake), fire in order; unregister, clear, double registration, unknown event
    [Fact]
    public void GameEvents()
    {
        Engine.Reset();
        Func<string, string, GameEventReceiver> recv = (e, s) =>
        {
            var r = new GameObject(s).AddComponent<GameEventReceiver>();
            r.eventName = e;
            r.onFire.AddListener(() => log.Add(s));
            return r;
        };
        // Created before Build and the manager, its event name set only after creation; it still
        // fires, after a and b.
        recv("", "late").eventName = "e";
        GameEventReceiver a = null;
        GameEventFirer f = null;
        Engine.Build(() =>
        {
            a = recv("e", "a");
            recv("e", "b");
            f = new GameObject().AddComponent<GameEventFirer>();
            f.gameObject.AddComponent<GameEventManager>();
        });
        f.Fire("e");
        Assert.Equal("a b late", Log);
        var m = GameEventManager.Singleton;
        // Registering a handler already registered for the event throws.
        Assert.Throws<Exception>(() => m.Register("e", a.onFire));
        m.Unregister("e", a.onFire);
        f.Fire("e");
        Assert.Equal("b late", Log);
        m.Clear();
        f.Fire("e");
        Assert.Equal("", Log);
        // Firing after Clear finds no handler; this is the only error recorded.
        Assert.Equal(new[] { "No event handler for :e" }, Engine.errors);
    }

    // Grey/glow keywords on one cached material per base and keywords, glow in the normals, an enabled group drives its effects
    [Fact]
    public void Effects()
    {
        Engine.Reset();
        // e3 is a child of the group; e1 and e2 are not.
        var g = M.Node("G", null, Vector2.zero, Vector2.zero, true).gameObject.AddComponent<UIEffectGroup>();
        Func<Transform, UIEffect> fx = p => M.Panel("E", p).gameObject.AddComponent<UIEffect>();
        UIEffect e1 = fx(null), e2 = fx(null), e3 = fx(g.transform);
        // Kept to check that disabling an effect puts back the unmodified material.
        var baseMat = e1.graphic.material;
        e1.enableGrey = e2.enableGrey = true;
        Assert.Equal(new[] { "UI_GREY" }, e1.graphic.materialForRendering.shaderKeywords);
        var grey = e1.graphic.materialForRendering;
        // Same base material and same keywords give the very same cached material.
        Assert.Same(grey, e2.graphic.materialForRendering);
        e2.enableGlow = true;
        e2.glow = 3;
        Assert.Equal(new[] { "UI_GLOW", "UI_GREY" }, e2.graphic.materialForRendering.shaderKeywords);
        // A glow of 3 is written into every vertex normal as (3,3,3).
        Assert.All(e2.graphic.vertices, v => Assert.Equal(new Vector3(3, 3, 3), v.normal));
        e1.graphic.material = new Material(Shader.Find("Other"));
        // A different base material gets its own cached material even with the same keywords.
        Assert.NotSame(grey, e1.graphic.materialForRendering);
        Assert.Equal(new[] { "UI_GREY" }, e1.graphic.materialForRendering.shaderKeywords);
        e2.enabled = false;
        Assert.Same(baseMat, e2.graphic.materialForRendering);
        // Grey set on the group reaches e3, and disabling the group restores e3's base material.
        g.enableGrey = true;
        Assert.Equal(new[] { "UI_GREY" }, e3.graphic.materialForRendering.shaderKeywords);
        g.enabled = false;
        Assert.Same(baseMat, e3.graphic.materialForRendering);
    }
}
