/*
 * Keeps a global map from event name to UnityEvents: receivers register, firers call Fire, and
 * every UnityEvent listed under that name is invoked in registration order. Awake registers every
 * active GameEventReceiver, whether or not that receiver's own Awake already ran, and the
 * receiver's flag turns the second call into a no-op.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;

// 游戏事件系统的中心
// 一般作为一个唯一组件，放在主场景
// |监听者|触发者|
public class GameEventManager : MonoBehaviour {

    private static GameEventManager _singleton;

    // 事件注册map
    //事件名0->事件回调
    private Dictionary<string, List<UnityEvent>> _eventMap = new Dictionary<string, List<UnityEvent>>();

    /// Mono函数
    private void Awake()
    {
        // 在Awake的时候要先把所有GameEventReceiver给收集起来
        var receivers = FindObjectsOfType<GameEventReceiver>();
        foreach (var r in receivers)
            r.Register();
    }

    // 注册一个事件监听
    public void Register(string eventName, UnityEvent evt)
    {
        if (!_eventMap.ContainsKey(eventName))
            _eventMap.Add(eventName, new List<UnityEvent>());

        // Registering the same UnityEvent twice under one name throws, so callers must guard
        // repeats themselves, as GameEventReceiver does.
        if (_eventMap[eventName].Contains(evt))
            throw new System.Exception("Alreay register this event to "+eventName);

        _eventMap[eventName].Add(evt);
    }

    // 触发一个事件
    public void Fire(string eventName)
    {
        // 触发者在发送GameEvent的ID错了的时候
        if (!_eventMap.ContainsKey(eventName))
        {
            Debug.LogError("No event handler for :" + eventName);
            return;
        }

        var eventHandlerList = _eventMap[eventName];
        for (int i = 0; i < eventHandlerList.Count; i++)
            eventHandlerList[i].Invoke();
    }

    public void Unregister(string eventName, UnityEvent evt)
    {
        if (!_eventMap.ContainsKey(eventName))
            return;
        // The name keeps its possibly empty list, so a later Fire for it invokes nothing and logs
        // no error.
        _eventMap[eventName].Remove(evt);
    }

    public void Clear()
    {
        _eventMap.Clear();
    }

    public static GameEventManager Singleton
    {
        get
        {
            // Found once with FindObjectOfType and cached; null when no active manager exists.
            if (_singleton == null)
                _singleton = FindObjectOfType<GameEventManager>();
            return _singleton;
        }
    }
}
