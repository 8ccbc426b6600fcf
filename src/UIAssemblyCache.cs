/*
 * Static cache from asset path to loaded UIAssembly, filled through the loader or loaderAsync
 * delegates that callers assign. Load and LoadAsync both check Get first and load only on a miss.
 * They then name the object after its file name and attach it under UISceneManager.current, or
 * under a Canvas found in the scene. A lazily created DontDestroyOnLoad instance runs the
 * coroutines, including UIAssembly's show coroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// 每个UICore都会带一个UIManager作为UIPage的构件对象
/// 这个模块会根据策略从制定的路径加载UIPage
/// 目前支持的加载策略是，以prefab和bundle两种方式加载
/// 每个UIPage植根于一个独立的Canvas下可以渲染出来
/// UIPage缓存的位置设置为DontDestroyable
/// UIPage是一个UGUI体系下的场景，负责UGUI的显示
/// UIPage可以在运行状态下自己加载，被Canvas保护
/// UIPage可以再编辑器状态下被加载到场景中
/// 
/// UIAssemblyCache在游戏运行期间会自动创建 挂到DontDestroyOnload上
/// </summary>
public class UIAssemblyCache : MonoBehaviour {

    public enum LoadMode
    {
        Direct,     // 直接以path的方式load ui
        Custom,     // 自定义的ui加载器
    }

    /// <summary>
    /// Synchronous loader used by Load; Load throws when it is unset.
    /// </summary>
    public static Func<string, UIAssembly> loader;

    /// <summary>
    /// Asynchronous loader used by LoadAsync: it gets the path and a callback to call with the
    /// loaded UIAssembly or null, and the load coroutine stays suspended until that callback runs.
    /// </summary>
    public static Action<string, Action<UIAssembly>> loaderAsync;

    static Canvas _canvas;
    static UIAssemblyCache _instance;

    // 缓存中添加一个path到ui的映射
    // path不能为空，如果为空会抛出异常
    private static void AddToCache(string path, UIAssembly ui)
    {
        if (path == null)
            throw new Exception("Page name can not be null!");

        // An existing entry is replaced, so a reload under the same path drops the old reference
        // from the cache.
        if (_cache.ContainsKey(path))
            _cache[path] = ui;
        else
            _cache.Add(path, ui);
    }

    static Dictionary<string, UIAssembly> _cache = new Dictionary<string, UIAssembly>();

    /// 获取当前的加载模式
    public static LoadMode loadMode
    {
        get;
        set;
    }

    /// <summary>
    /// Always Custom, whatever loadMode is set to.
    /// </summary>
    public static LoadMode actualLoadMode
    {
        get
        {
            return LoadMode.Custom;
        }
    }

    /// <summary>
    /// 从缓存中取出UIAssembly
    /// </summary>
    public static UIAssembly Get(string path)
    {
        if (path == null)
            throw new Exception("Page name can not be null!");

        if (_cache.ContainsKey(path))
        {
            // Unity's overloaded == treats a destroyed object as null, which is how the stale
            // entry below is detected.
            var ui = _cache[path];

            // 如果结点在缓存中被销毁的话
            // 自动从缓存中删除
            if (ui == null)
            {
                _cache.Remove(path);
                return null;
            }
            else
                return ui;
        }

        return null;
    }

    /// <summary>
    /// 根获取canvas对象
    /// </summary>
    public static Canvas canvas
    {
        get
        {
            if (_canvas == null)
            {
                // Cached after the first lookup and searched again only once that Canvas is
                // destroyed; with several canvases, any one of them may be returned.
                _canvas = FindObjectOfType<Canvas>();
            }
            return _canvas;
        }
    }

    //异步加载UIAssembly
    public static ResLoadRequest LoadAsync(string path)
    {
        ResLoadRequest req = new ResLoadRequest();
        // Wait is set before the coroutine starts because, on a cache hit, StartCoroutine runs
        // _LoadAsync through onDone synchronously. That pulses req and calls InvokeOnCompleted
        // before the caller has set onCompleted, so callers check keepWaiting after this returns,
        // as UIAssemblyLoadAction does.
        req.Wait();

        Instance.StartCoroutine(_LoadAsync(path, ()=> {
            // asset is read back through Get, so it is null when loading failed.
            req.asset = Get(path);
            req.Pulse();
            req.InvokeOnCompleted();
        }));
        return req;
    }

    private static IEnumerator _LoadAsync(string path, System.Action onDone)
    {
        // 有预备操作
        UIActionOp req = new UIActionOp();

        if (req.keepWaiting)
            yield return req;

        if (req.isCanceled)
        {
            onDone();
            yield break;
        }

        // 从buffer里面拿
        var ui = Get(path);

        //已经在缓存当中了
        //则立刻调用，而不需要从资源系统中 去读取操作
        if (ui != null)
        {
            onDone();
            yield break;
        }
        // The same op becomes the gate for the asynchronous load: Wait here, Pulse from the loader
        // callback, which may already have run when it is yielded.
        req.Wait();
        loaderAsync(path, (UIAssembly ret) =>
        {
            ui = ret;
            // The result is cached even when null; the next Get then removes that entry.
            AddToCache(path, ui);
            req.Pulse();
        });
        yield return req;

        //加载环节出了问题导致UI为空
        if (ui == null)
        {
            onDone();
            yield break;
        }

        // Example: the path "UI/Pages/Shop.prefab" names the object "Shop".
        ui.name = Path.GetFileNameWithoutExtension(path);

        AttachUIToCurrentScene(ui);
        onDone();
    }

    /// <summary>
    /// 加载UIAssembly
    /// 只有自动寻址需要缓存
    /// 由于采用了rectTransfrom构建整个UI体系，导致无法直接使用Instantiation创建，会有诸多退化操作，须改进
    /// prefab和bundle方式封装
    /// skin方式
    /// </summary>
    public static UIAssembly Load(string path)
    {
        UIAssembly ui = Get(path);
        if (ui != null)
        {
            return ui;
        }

        //create and add to uimanager node
        Debug.Log("load ui at " + path);
        ui = LoadWithCustom(path);

        //加载环节出了问题导致UI为空
        if (ui == null)
            return null;

        // Get has just removed any entry left by a destroyed object, so a stale key does not make
        // this Add throw.
        _cache.Add(path, ui);

        ui.name = Path.GetFileNameWithoutExtension(path);

        AttachUIToCurrentScene(ui);

        return ui;
    }

    private static UIAssembly LoadWithCustom(string path)
    {
        //custom load
        if (loader == null)
            throw new Exception("An custom loader should be set for UIManager in runtime");

        return loader(path);
    }

    // 将UI对象添加到当前场景下，每次生成UI后都需要调用
    private static void AttachUIToCurrentScene(UIAssembly ui)
    {
        // SetParent with worldPositionStays false keeps the UI's authored local position, rotation
        // and scale under the canvas.
        if (UISceneManager.current == null)
        {
            // 非UI管理体系下创建的UIPage
            // 直接挂到canvas下
            ui.transform.SetParent(canvas.transform, false);
        }
        else
            UISceneManager.current.AddUI(ui);
    }

    public static UIAssemblyCache Instance
    {
        get
        {
            if (_instance == null)
            {
                // AddComponent runs Awake at once, marking the object DontDestroyOnLoad so
                // coroutines started on it survive scene loads.
                _instance = new GameObject("UIManager").AddComponent<UIAssemblyCache>();
            }
            return _instance;
        }
    }

    //构件是dont destroy的
    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }
}
