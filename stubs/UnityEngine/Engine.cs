// Stand-in for the Unity engine's player loop, not the engine itself. The host (player/, tests) drives
// it through Engine: it builds scenes and prefab assets, runs frames, feeds keys and pauses. Components
// get their messages as the engine sends them, coroutines run, destroyed objects go at the end of a frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        static readonly List<GameObject> _roots = new List<GameObject>();
        static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        static readonly List<Object> _pendingDestroy = new List<Object>();
        static readonly List<KeyValuePair<float, Action>> _later = new List<KeyValuePair<float, Action>>();
        static readonly Dictionary<string, Action> _scenes = new Dictionary<string, Action>();
        internal static readonly List<ScriptableObject> _notEnabled = new List<ScriptableObject>();
        static readonly Dictionary<Tuple<Type, string>, MethodInfo> _methods = new Dictionary<Tuple<Type, string>, MethodInfo>();
        internal static readonly Dictionary<string, Object> _assets = new Dictionary<string, Object>();
        internal static readonly HashSet<KeyCode> _keys = new HashSet<KeyCode>();
        static HashSet<Tuple<Collider2D, Collider2D>> _touching = new HashSet<Tuple<Collider2D, Collider2D>>();
        static Tuple<string, AsyncOperation> _pendingScene;
        static int _deferred;
        static bool _inEndOfFrame;
        internal static string activeScene = "";

        /// <summary>Set by Application.Quit.</summary>
        public static bool quitRequested;
        /// <summary>Every error logged through Debug since the last Reset.</summary>
        public static readonly List<string> errors = new List<string>();

        // ---- host side ----

        public static void RegisterScene(string name, Action build) { _scenes[name] = build; }

        /// <summary>Replaces the scene's objects, but those kept by DontDestroyOnLoad, with the registered scene.</summary>
        public static void LoadScene(string name)
        {
            foreach (var g in _roots.ToArray()) if (!g._asset && !g._keep) DestroyNow(g);
            activeScene = name;
            Action build;
            if (name != null && _scenes.TryGetValue(name, out build)) Build(build);
            else Debug.LogError("Scene '" + name + "' couldn't be loaded");
        }

        /// <summary>Runs build with messages held back, then wakes what it made, as a scene load does.</summary>
        public static void Build(Action build)
        {
            var before = new HashSet<GameObject>(_roots);
            _deferred++;
            try { build(); } finally { _deferred--; }
            if (_deferred > 0) return;
            foreach (var g in _roots.Where(r => !before.Contains(r)).ToList())
                if (!g._asset && g.activeInHierarchy) Activate(g);
            EnableBuilt();
        }

        /// <summary>Builds a prefab or asset: it gets no messages and is found by Resources.Load(path) alone.</summary>
        public static T Asset<T>(string path, Func<T> build) where T : Object
        {
            T asset;
            _deferred++;
            try { asset = build(); } finally { _deferred--; }
            var go = asset as GameObject ?? (asset as Component)?.gameObject;
            if (go != null) MarkAsset(go);
            _assets[path] = (Object)go ?? asset;
            EnableBuilt();
            return asset;
        }

        /// <summary>
        /// A ScriptableObject made while a scene or an asset is built is enabled once the build is done,
        /// but an asset: that one when it is first loaded.
        /// </summary>
        static void EnableBuilt()
        {
            if (_deferred == 0)
                foreach (var so in _notEnabled.ToList()) if (!_assets.ContainsValue(so)) Enable(so);
        }

        internal static void Created(ScriptableObject so)
        {
            if (_deferred > 0) _notEnabled.Add(so); else Enable(so);
        }

        internal static void Enable(ScriptableObject so)
        {
            _notEnabled.Remove(so);
            Send(so, "Awake");
            Send(so, "OnEnable");
        }

        /// <summary>Destroys every object and asset, as a new start of the engine does. Time goes on.</summary>
        public static void Reset()
        {
            foreach (var g in _roots.ToArray()) DestroyNow(g);
            foreach (var a in _assets.Values) a._destroyed = true;
            _notEnabled.Clear();
            _roots.Clear(); _coroutines.Clear(); _pendingDestroy.Clear(); _later.Clear(); _assets.Clear();
            _touching.Clear(); _keys.Clear(); _pendingScene = null; quitRequested = false; errors.Clear();
        }

        public static void KeyDown(KeyCode key) { _keys.Add(key); }

        public static void Pause(bool paused)
        {
            foreach (var mb in Behaviours()) if (mb._enabledSent) Send(mb, "OnApplicationPause", paused);
        }

        /// <summary>Runs action on a later frame, after the given seconds: the stand-ins' asynchronous work.</summary>
        public static void Later(Action action, float seconds = 0)
        {
            _later.Add(new KeyValuePair<float, Action>(Time.time + Math.Max(seconds, 0.0001f), action));
        }

        public static void Frame(float deltaTime)
        {
            Time.frameCount++;
            Time.deltaTime = deltaTime;
            Time._time += deltaTime;
            if (_pendingScene != null)
            {
                var p = _pendingScene;
                _pendingScene = null;
                LoadScene(p.Item1);
                p.Item2.isDone = true;
            }
            foreach (var mb in Behaviours()) if (mb._enabledSent && !mb._started && !mb._destroyed) { mb._started = true; Send(mb, "Start"); }
            // Update is the only per-frame message this stub sends: there is no FixedUpdate,
            // LateUpdate or OnGUI, which Unity also calls on behaviours.
            foreach (var mb in Behaviours()) if (mb._enabledSent && mb._started && !mb._destroyed) Send(mb, "Update");
            foreach (var l in _later.Where(l => l.Key <= Time.time).ToList()) { _later.Remove(l); Try(l.Value); }
            RunCoroutines(false);
            RunCoroutines(true);
            Triggers();
            foreach (var o in _pendingDestroy.ToList()) DestroyNow(o);
            _pendingDestroy.Clear();
            _keys.Clear();
        }

        /// <summary>The live scene objects, parents before children, in creation and sibling order.</summary>
        public static IEnumerable<GameObject> SceneObjects()
        {
            var list = new List<GameObject>();
            foreach (var r in _roots.ToList()) if (!r._asset) Walk(r, list);
            return list;
        }

        // ---- engine side ----

        static void Walk(GameObject g, List<GameObject> list)
        {
            if (g._destroyed) return;
            list.Add(g);
            foreach (var t in g.transform._children.ToList()) Walk(t.gameObject, list);
        }

        static List<MonoBehaviour> Behaviours()
        {
            return SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g._components.OfType<MonoBehaviour>()).ToList();
        }

        static void Try(Action a)
        {
            try { a(); } catch (Exception e) { Debug.LogException(e); }
        }

        internal static void Send(Object target, string message, params object[] args)
        {
            var key = Tuple.Create(target.GetType(), message);
            MethodInfo m;
            if (!_methods.TryGetValue(key, out m))
            {
                for (var t = target.GetType(); m == null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == message && x.GetParameters().Length == args.Length);
                _methods[key] = m;
            }
            if (m == null) return;
            try
            {
                var e = m.Invoke(target, args) as IEnumerator;
                if (e != null) ((MonoBehaviour)target).StartCoroutine(e);
            }
            catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException); }
        }

        internal static void Created(GameObject go) { _roots.Add(go); }

        static void MarkAsset(GameObject go)
        {
            go._asset = true;
            foreach (var t in go.transform._children) MarkAsset(t.gameObject);
        }

        static bool Live(GameObject go) { return _deferred == 0 && !go._asset; }

        internal static void ActiveChanged(GameObject go, bool active)
        {
            if (!Live(go)) return;
            if (active) Activate(go); else Deactivate(go);
        }

        static void Activate(GameObject go)
        {
            foreach (var mb in go._components.OfType<MonoBehaviour>().ToArray())
            {
                if (!go.activeInHierarchy) return;
                if (!mb._awoken) { mb._awoken = true; Send(mb, "Awake"); }
                if (mb.enabled && go.activeInHierarchy && !mb._destroyed) SendEnabled(mb, true);
            }
            foreach (var t in go.transform._children.ToArray())
                if (t.gameObject._activeSelf && go.activeInHierarchy) Activate(t.gameObject);
        }

        static void Deactivate(GameObject go)
        {
            foreach (var mb in go._components.OfType<MonoBehaviour>().ToArray())
            {
                StopCoroutines(mb);
                SendEnabled(mb, false);
            }
            foreach (var t in go.transform._children.ToArray()) if (t.gameObject._activeSelf) Deactivate(t.gameObject);
        }

        /// <summary>OnEnable or OnDisable, when the behaviour last heard the other one.</summary>
        static void SendEnabled(MonoBehaviour mb, bool enabled)
        {
            if (mb._enabledSent == enabled) return;
            mb._enabledSent = enabled;
            Send(mb, enabled ? "OnEnable" : "OnDisable");
        }

        internal static void Added(Component c)
        {
            var go = c.gameObject;
            var mb = c as MonoBehaviour;
            if (mb == null || !Live(go) || !go.activeInHierarchy) return;
            mb._awoken = true;
            Send(mb, "Awake");
            if (mb.enabled && go.activeInHierarchy) SendEnabled(mb, true);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            var mb = b as MonoBehaviour;
            if (mb == null || !mb._awoken || !Live(b.gameObject) || !b.gameObject.activeInHierarchy) return;
            SendEnabled(mb, mb.enabled);
        }

        internal static void Reparent(Transform t, Transform parent)
        {
            if (t._parent == parent) return;
            var go = t.gameObject;
            bool was = go.activeInHierarchy;
            if (t._parent != null) t._parent._children.Remove(t); else _roots.Remove(go);
            t._parent = parent;
            if (parent != null) { parent._children.Add(t); if (parent.gameObject._asset) MarkAsset(go); }
            else _roots.Add(go);
            if (was != go.activeInHierarchy) ActiveChanged(go, !was);
            foreach (var mb in go.GetComponentsInChildren<MonoBehaviour>(true))
                if (mb._awoken && !mb._destroyed) Send(mb, "OnTransformParentChanged");
        }

        internal static void Destroy(Object o)
        {
            if (o != null && !_pendingDestroy.Contains(o)) _pendingDestroy.Add(o);
        }

        static void DestroyNow(Object o)
        {
            if (o._destroyed) return;
            var go = o as GameObject;
            var c = o as Component;
            if (go != null)
            {
                if (go.activeInHierarchy && Live(go)) Deactivate(go);
                DestroyTree(go);
                var t = go.transform;
                if (t._parent != null) t._parent._children.Remove(t); else _roots.Remove(go);
            }
            else if (c != null)
            {
                var mb = c as MonoBehaviour;
                if (mb != null)
                {
                    StopCoroutines(mb);
                    SendEnabled(mb, false);
                    if (mb._awoken) Send(mb, "OnDestroy");
                }
                c._go._components.Remove(c);
                c._destroyed = true;
            }
            else o._destroyed = true;
        }

        static void DestroyTree(GameObject go)
        {
            foreach (var t in go.transform._children.ToArray()) DestroyTree(t.gameObject);
            foreach (var c in go._components)
            {
                var mb = c as MonoBehaviour;
                if (mb != null && mb._awoken) Send(mb, "OnDestroy");
                c._destroyed = true;
            }
            go._destroyed = true;
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner };
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                c.done = true;
                return c;
            }
            c.stack.Push(routine);
            _coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var c in _coroutines) if (c.owner == (object)owner) c.done = true;
        }

        static void Step(Coroutine c)
        {
            while (!c.done)
            {
                if (c.stack.Count == 0) { c.done = true; return; }
                var top = c.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); c.done = true; return; }
                if (c.done) return;
                if (!more) { c.stack.Pop(); continue; }
                object y = top.Current;
                var custom = y as CustomYieldInstruction;
                var nested = y as IEnumerator;
                if (custom != null) { if (!custom.keepWaiting) continue; }
                else if (nested != null) { c.stack.Push(nested); continue; }
                else if (Done(y)) continue;
                c.wait = y;
                c.readyFrame = Time.frameCount + (y is WaitForEndOfFrame && !_inEndOfFrame ? 0 : 1);
                var seconds = y as WaitForSeconds;
                if (seconds != null) c.resumeAt = Time._time + seconds.m_Seconds;
                return;
            }
        }

        static bool Done(object y)
        {
            var co = y as Coroutine;
            var op = y as AsyncOperation;
            return co != null ? co.done : op != null && op.isDone;
        }

        static bool Ready(Coroutine c)
        {
            if (Time.frameCount < c.readyFrame) return false;
            var custom = c.wait as CustomYieldInstruction;
            if (custom != null) return !custom.keepWaiting;
            if (c.wait is WaitForSeconds) return Time._time >= c.resumeAt - 1e-6;
            return c.wait is Coroutine || c.wait is AsyncOperation ? Done(c.wait) : true;
        }

        static void RunCoroutines(bool endOfFrame)
        {
            _inEndOfFrame = endOfFrame;
            foreach (var c in _coroutines.ToList())
                if (!c.done && (c.wait is WaitForEndOfFrame) == endOfFrame && Ready(c)) { c.wait = null; Step(c); }
            _coroutines.RemoveAll(c => c.done);
            _inEndOfFrame = false;
        }

        // ---- triggers: two active colliders whose rects start to overlap ----

        static void Triggers()
        {
            // Unity needs a trigger collider and a Rigidbody2D in the pair. Here any two enabled
            // BoxCollider2D whose world rects overlap count. Only OnTriggerEnter2D is sent, with
            // no OnTriggerStay2D, OnTriggerExit2D or collision messages.
            var cols = SceneObjects().Where(g => g.activeInHierarchy)
                .SelectMany(g => g._components.OfType<BoxCollider2D>()).Where(c => c.enabled).OrderBy(c => c._id).ToList();
            var now = new HashSet<Tuple<Collider2D, Collider2D>>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    if (!cols[i].worldRect.Overlaps(cols[j].worldRect)) continue;
                    var pair = Tuple.Create<Collider2D, Collider2D>(cols[i], cols[j]);
                    now.Add(pair);
                    if (_touching.Contains(pair)) continue;
                    foreach (var mb in cols[i].GetComponents<MonoBehaviour>()) Send(mb, "OnTriggerEnter2D", cols[j]);
                    foreach (var mb in cols[j].GetComponents<MonoBehaviour>()) Send(mb, "OnTriggerEnter2D", cols[i]);
                }
            _touching = now;
        }

        // ---- scenes ----

        internal static AsyncOperation LoadSceneAsync(string name)
        {
            var op = new AsyncOperation();
            _pendingScene = Tuple.Create(name, op);
            return op;
        }

        // ---- Instantiate: the hierarchy is copied, serialized fields with it, references inside it remapped ----

        internal static T Clone<T>(T original) where T : Object
        {
            var source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy;
            _deferred++;
            try
            {
                copy = CloneTree(source, null, map);
                foreach (var pair in map.Where(p => p.Key is Component)) CopyFields(pair.Key, pair.Value, map);
            }
            finally { _deferred--; }
            copy.name = source.name + "(Clone)";
            if (_deferred == 0 && copy.activeInHierarchy) Activate(copy);
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name) { _activeSelf = source._activeSelf };
            if (source.transform is RectTransform) go.Add(typeof(RectTransform));
            map[source] = go;
            map[source.transform] = go.transform;
            if (parent != null) Reparent(go.transform, parent);
            foreach (var c in source._components.Skip(1)) map[c] = go.Add(c.GetType());
            foreach (var t in source.transform._children) CloneTree(t.gameObject, go.transform, map);
            return go;
        }

        static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Serializable(f.FieldType))
                        yield return f;
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (var f in SerializedFields(from.GetType())) f.SetValue(to, CloneValue(f.GetValue(from), map));
        }

        /// <summary>As the serializer does, a serialized field left null gets an empty value: "", an empty list, a new event.</summary>
        internal static void InitSerialized(object o, int depth = 0)
        {
            foreach (var f in SerializedFields(o.GetType()))
            {
                var t = f.FieldType;
                if (f.GetValue(o) != null || typeof(Object).IsAssignableFrom(t) || depth > 6) continue;
                var v = t == typeof(string) ? "" : t.IsArray ? Array.CreateInstance(t.GetElementType(), 0) : Activator.CreateInstance(t, true);
                f.SetValue(o, v);
                if (!(v is string) && !(v is Array) && !(v is IList)) InitSerialized(v, depth + 1);
            }
        }

        static bool Serializable(Type t)
        {
            if (typeof(Object).IsAssignableFrom(t) || typeof(Events.UnityEventBase).IsAssignableFrom(t) || t == typeof(string) || t.IsEnum) return true;
            if (t.IsArray) return Serializable(t.GetElementType());
            if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && Serializable(t.GetGenericArguments()[0]);
            return !typeof(Delegate).IsAssignableFrom(t) && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false);
        }

        static object CloneValue(object v, Dictionary<Object, Object> map)
        {
            Object o = v as Object;
            Object mapped;
            if (v == null || v is string || v.GetType().IsValueType) return v;
            if (o != null) return map.TryGetValue(o, out mapped) ? mapped : o;
            var e = v as Events.UnityEventBase;
            if (e != null) return e.Clone(x => (Object)CloneValue(x, map));
            var a = v as Array;
            if (a != null)
            {
                var r = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) r.SetValue(CloneValue(a.GetValue(i), map), i);
                return r;
            }
            var l = v as IList;
            var copy = Activator.CreateInstance(v.GetType(), true);
            if (l != null) foreach (var x in l) ((IList)copy).Add(CloneValue(x, map));
            else CopyFields(v, copy, map);
            return copy;
        }
    }

    public class YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }
    /// <summary>
    /// Unity's CustomYieldInstruction is itself an IEnumerator, with MoveNext, Current and Reset;
    /// this one only has keepWaiting, and Step waits on it directly.
    /// </summary>
    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal int readyFrame;
        internal double resumeAt;
        internal bool done;
    }
    /// <summary>
    /// Only isDone is kept, and LoadSceneAsync sets it at the start of the next Engine.Frame. There
    /// is no progress, priority, allowSceneActivation or completed event as on Unity's
    /// AsyncOperation.
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }

    /// <summary>
    /// Unlike Unity's Time, there is no timeScale, unscaled or fixed-step time. Every
    /// WaitForSeconds and Engine.Later reads this one clock, which only Engine.Frame moves.
    /// </summary>
    public static class Time
    {
        internal static double _time;
        public static float time { get { return (float)_time; } }
        public static float deltaTime { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    /// <summary>
    /// Only GetKeyDown exists here, true for keys given to Engine.KeyDown until the end of the next
    /// frame. GetKey, GetKeyUp, axes, mouse and touch input are absent.
    /// </summary>
    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) { return Engine._keys.Contains(key); }
    }

    /// <summary>
    /// Prefabs and assets that the host registered by path; else TextAsset, AudioClip and Sprite from
    /// the files under the resources folder (Resources/ beside the program, unless root is set).
    /// </summary>
    public static class Resources
    {
        public static string root = Path.Combine(AppContext.BaseDirectory, "Resources");
        static readonly Dictionary<string, Object> _files = new Dictionary<string, Object>();
        static readonly string[] _text = { ".txt", ".bytes", ".csv", ".json", ".xml", ".html", ".htm", ".yaml", ".fnt" };

        public static T Load<T>(string path) where T : Object
        {
            Object a;
            if (Engine._assets.TryGetValue(path, out a))
            {
                if (a is ScriptableObject && Engine._notEnabled.Contains((ScriptableObject)a)) Engine.Enable((ScriptableObject)a);
                return a as T ?? (a as GameObject)?.GetComponent<T>();
            }
            var key = typeof(T).Name + ":" + root + "/" + path;
            if (!_files.TryGetValue(key, out a)) _files[key] = a = LoadFile(typeof(T), path);
            return a as T;
        }

        static Object LoadFile(Type type, string path)
        {
            var dir = Path.Combine(root, Path.GetDirectoryName(path) ?? "");
            if (!Directory.Exists(dir)) return null;
            foreach (var f in Directory.GetFiles(dir, Path.GetFileName(path) + ".*"))
            {
                var ext = Path.GetExtension(f).ToLowerInvariant();
                var name = Path.GetFileNameWithoutExtension(f);
                // A Sprite or AudioClip made from a file carries only the file's name; its bytes
                // are never read, whereas Unity loads the image or sound.
                if (type == typeof(Sprite) && ext == ".png") return new Sprite { name = name };
                if (type == typeof(AudioClip) && (ext == ".wav" || ext == ".ogg" || ext == ".mp3")) return new AudioClip { name = name };
                if (type == typeof(TextAsset) && _text.Contains(ext)) return new TextAsset(File.ReadAllBytes(f)) { name = name };
            }
            return null;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Unity's Scene also has buildIndex, path, isLoaded and root objects; this one holds only the
    /// name of the scene last loaded through Engine.LoadScene.
    /// </summary>
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() { return new Scene { name = Engine.activeScene }; }
        public static AsyncOperation LoadSceneAsync(string sceneName) { return Engine.LoadSceneAsync(sceneName); }
    }
}
