/*
 * Switches Unity scenes in phases run by a coroutine on a lazily created DontDestroyOnLoad
 * instance: PreLeave on the source SceneConfig, PreJump on the target, async load, Jumped on the
 * target, then Leave on the source. Every phase passes the same SceneJumpOp to its hook, which can
 * hold it with Wait and, in the first two phases, stop the jump with Cancel. A static stack of
 * scene names records the path so that Back can reload the previous scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

/// <summary>
/// 场景跳转管理器
/// </summary>
public class SceneJumpManager : MonoBehaviour {

    private static SceneJumpManager _instance=null;

    ///<summary>
    /// 一个场景对应一个场景配置
    /// 场景配置可以用来在场景跳转的过程中做一些异步的指令
    /// (string --- SceneConfig)
    /// </summary>
    private static Dictionary<string, SceneConfig> _sceneConfigs = new Dictionary<string, SceneConfig>();

    /// <summary>
    /// 一个场景的跳转栈
    /// 栈顶一定是当前场景
    /// </summary>
    private static Stack<string> _sceneStack = new Stack<string>();

    /// <summary>
    /// The first Instance access creates this object, so the stack starts with whichever scene is
    /// active at that moment.
    /// </summary>
    private void Awake()
    {
        //不允许销毁Scene
        DontDestroyOnLoad(gameObject);
        _sceneStack.Push(SceneManager.GetActiveScene().name);

    }
    // 由于 _sceneStack 是一个 static 的对象,那么需要自行去维护它的值.
    // 当你在 unity 编辑器下进行测试的时候,退出游戏模式,此时 _sceneStack 并不会被清空,下次进入游戏模式,_sceneStack 的值还是 "旧" 的.而当前场景已经被你
    // unity 编辑器还原到初始场景了,这就导致了两个栈内容不一致.
    public static void ResetStack()
    {
        _sceneStack.Clear();
        _sceneStack.Push(SceneManager.GetActiveScene().name);
    }

    //清空场景配置
    //清空场景跳转栈
    public static void Reset()
    {
        // With the stack empty, current returns null and Back does nothing until a JumpTo pushes a
        // scene again.
        _sceneConfigs.Clear();
        _sceneStack.Clear();
    }

    // 注册场景配置
    public static void RegConfig(string sceneName, SceneConfig config)
    {
        // Each scene can hold only one config, so call UnregConfig before replacing it.
        if (_sceneConfigs.ContainsKey(sceneName))
            throw new System.Exception("Already register a config for scene:"+sceneName);

        _sceneConfigs.Add(sceneName, config);
    }

    // 获取场景配置
    public static SceneConfig GetConfig(string sceneName)
    {
        if (_sceneConfigs.ContainsKey(sceneName))
        {
            return _sceneConfigs[sceneName];
        }

        return null;
    }

    public static bool UnregConfig(string sceneName)
    {
        // Returns false when no config was registered for the scene.
        return _sceneConfigs.Remove(sceneName);
    }

    /// <summary>
    /// 跳转到指定场景
    /// 这个函数需要在主线程调用
    /// 这个函数会引发连续的跳转过程
    /// 比如当前场景A,要跳转到B
    /// 则流程如下:
    /// (1)leave A -> 离开A场景
    /// (2)jump B  -> 跳转B场景
    /// 跳转的整个过程中，约定的顺序是，leave->jump这样的一个跳转流程. 
    /// 使用操作符进行异步控制
    /// 
    /// 跳转过程中可以上层可以监听跳转动作，进行取消操作
    /// 以此来阻止页面跳转
    /// </summary>
    public static void JumpTo(string toScene)
    {
        // Accessing Instance creates the manager if needed, and its Awake pushes the active scene
        // before the coroutine starts.
        Debug.Log("Jump to " + toScene);

        //异步执行场景跳转操作
        Instance.StartCoroutine(_Jump(toScene));
    }



    public static string current
    {
        get
        {
            if (_sceneStack.Count == 0)
                return null;

            return _sceneStack.Peek();
        }
    }

    //jump函数coroutine
    static IEnumerator _Jump(string toScene)
    {

        ///1.推出阶段

        //离开当前场景
        string fromScene = SceneManager.GetActiveScene().name;
        // The source is the active scene, not the stack top. Both configs are fetched once here,
        // so configs registered or removed during the jump are not seen, and a missing config
        // skips its hooks.
        SceneConfig fromConfig = GetConfig(fromScene);
        SceneConfig toConfig = GetConfig(toScene);

        SceneJumpOp op = new SceneJumpOp(fromScene, toScene);

        Debug.Log("[SceneJumpManager]PreLeave " + op.from);
        if (fromConfig != null)
            fromConfig.InvokePreLeave(op);

        // A hook has to call Wait before it returns; the coroutine then stays on op until Pulse or
        // Cancel.
        if (op.keepWaiting)
            yield return op;

        if (op.IsCanceled)
        {
            yield break;
        }


        ///2. 进场阶段

        Debug.Log("[SceneJumpManager]PreJump " + op.to);
        if (toConfig != null)
        {
            toConfig.InvokePreJump(op);
        }

        if (op.keepWaiting)
            yield return op;

        if (op.IsCanceled)
        {
            yield break;
        }

        //异步加载&切换场景
        UnityEngine.AsyncOperation asyncOp = SceneManager.LoadSceneAsync(toScene);
        // The new scene is pushed only after loading finishes, so current still names the old
        // scene during PreLeave, PreJump and the load.
        yield return asyncOp;

        //压栈，新场景成为当前场景
        _sceneStack.Push(toScene);

        Debug.Log("[SceneJumpManager]Jumped " + op.to);
        if (toConfig != null)
            toConfig.InvokeJumped(op);

        // A Wait set in Jumped delays Leave; Cancel at this stage is not checked, so Leave still
        // runs.
        if (op.keepWaiting)
            yield return op;

        ///3. 清理和善后阶段
        Debug.Log("[SceneJumpManager]Leaved " + op.from);
        if (fromConfig != null)
            fromConfig.InvokeLeave(op);
    }


    #region back

    /// <summary>
    /// 返回到上一个场景
    /// 相当于销毁当前场景，返回最近打开的一个场景
    /// 场景跳转栈pop一次
    /// </summary>
    public static void Back()
    {
        Instance.StartCoroutine(_Back());
    }

    static IEnumerator _Back()
    {

        ///1. preLeave
        /// PreLeave:从当前场景退出
        /// 这个时候弹栈，然后栈顶就是接下来要加载的从场景
        // With fewer than two scenes on the stack there is nowhere to go back to.
        if (_sceneStack.Count < 2)
            yield break;
        // The pop comes before any hook runs, so current already names the destination. Example:
        // stack [Menu, Game]; Game is popped, Menu is loaded, and the stack ends as [Menu].
        string fromScene = _sceneStack.Pop();
        string toScene = current;
        SceneConfig fromConfig = GetConfig(fromScene);
        SceneConfig toConfig = GetConfig(toScene);

        SceneJumpOp op = new SceneJumpOp(fromScene, toScene);

        if (fromConfig != null)
            fromConfig.InvokePreLeave(op);

        if (op.keepWaiting)
            yield return op;

        if (op.IsCanceled)
        {
            // A canceled back stays in the current scene, so it goes back on the stack.
            _sceneStack.Push(fromScene);
            yield break;
        }


        //2. preJump
        if (toConfig != null)
            toConfig.InvokePreJump(op);

        if (op.keepWaiting)
            yield return op;

        if (op.IsCanceled)
        {
            // The same restore applies after a PreJump cancel, so the stack still ends with
            // fromScene on top.
            _sceneStack.Push(fromScene);
            yield break;
        }

        //loadScene为异步
        //异步加载&切换场景
        UnityEngine.AsyncOperation asyncOp = SceneManager.LoadSceneAsync(toScene);
        // Nothing is pushed after loading because toScene is already the top of the stack.
        yield return asyncOp;

        ///3. Jumped
        if (toConfig != null)
            toConfig.InvokeJumped(op);

        if (op.keepWaiting)
            yield return op;

        ///3. Left
        if (fromConfig != null)
            fromConfig.InvokeLeave(op);
    }

    #endregion  

    /// <summary>
    /// AddComponent runs Awake at once, which marks the object DontDestroyOnLoad and pushes the
    /// active scene name.
    /// </summary>
    public static SceneJumpManager Instance
    {
        get
        {
            if (_instance == null)
                _instance = new GameObject("SceneJumpManager").AddComponent<SceneJumpManager>();
            return _instance;
        }
    }
}
