/*
 * Registers onFire with GameEventManager under eventName, from its own Awake or earlier from the
 * manager's Awake; an empty name registers nothing.
 */
using UnityEngine;
using UnityEngine.Events;

// 事件接收着组件
// 能够通过设置一个全局事件的名字来监听，然后设置回调
public class GameEventReceiver : MonoBehaviour {

    public string eventName;
    // 回调事件，一般指向事件处理的回调函数
    public UnityEvent onFire;

    // 是否注册
    // 一个对象被消耗之前，可能会被注册多次
    private bool _registed = false;

    private void Awake()
    {
        Register();
    }
    
    public void Register()
    {
        // The flag keeps the second of those two calls from adding onFire again, which the manager
        // would reject with an exception.
        if (_registed)
            return;
        if (string.IsNullOrEmpty(eventName))
            return;

        _registed = true;
        GameEventManager.Singleton.Register(eventName, onFire);
    }
}
