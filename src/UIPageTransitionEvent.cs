/*
 * Runs inspector UnityEvents on page changes by subscribing to
 * UISceneManager.current.onPageTransition, and drops the subscription in OnDestroy. Register also
 * fires once for the page that is open at that moment, so a page that is already showing gets its
 * events. The flag keeps Awake and UISceneEventDispatcher from registering it twice.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;

/// <summary>
/// 页面预跳转事件组件
/// 页面打开的时候的事件回调并不是通过Start来触发
/// 而是直接监听页面跳转动作
/// </summary>
public class UIPageTransitionEvent : MonoBehaviour
{
    /// 是否已经注册
    /// UIPageTransition是随着UIPage一起被Restore的
    /// 每个UIPage实例被还原的时候，其中的UIPageTransition是个新的实例，在其被还原的时候还没加入调用队列
    /// 因此，没有被正所谓注册
    private bool _registered = false;

    private void Awake()
    {
        Register();
    }

    public void Register()
    {
        if (_registered)
            return;
        // Example: registered while on "Home", the immediate call passes from "" and to "Home", so
        // an entry with fromPage "Login" stays silent while one with an empty fromPage and toPage
        // "Home" fires.
        _registered = true;

        // 立即执行一次当前页面的事件
        // 当页面冷启动的时候
        OnPageTransition(string.Empty, UISceneManager.current.currentPageID);

        UISceneManager.current.onPageTransition += OnPageTransition;
    }

    private void OnDestroy()
    {
        UISceneManager.current.onPageTransition -= OnPageTransition;
    }

    [System.Serializable]
    public class Event
    {
        public string fromPage;
        public string toPage;
        public UnityEvent onTransition;
    }

    [SerializeField]
    private List<Event> _transitionEvents = new List<Event>();

    /// <summary>
    /// A null or empty fromPage or toPage matches any page, and all matching entries fire in list
    /// order.
    /// </summary>
    private void OnPageTransition(string from, string to)
    {
        foreach (var evt in _transitionEvents)
        {
            if (string.IsNullOrEmpty(evt.fromPage) || evt.fromPage == from)
            {
                if (string.IsNullOrEmpty(evt.toPage) || evt.toPage == to)
                {
                    evt.onTransition.Invoke();
                }
            }
        }
    }
}
