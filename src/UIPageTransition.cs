/*
 * Holds UnityEvents keyed by a fromPage and toPage pair for page changes. OnPageTransition clears
 * isDone and invokes every entry whose names match, where a null or empty name matches any page;
 * isDone becomes true only through its public setter. FindTransition instead needs both names to
 * match exactly.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;

// 页面预切换的触发
// 1. 页面切换前切换页面的淡出动画，淡出动画播放完之后再设置页面跳转
// 2. 页面切换前需要发送一个请求，等数据完毕之后再跳转页面

// 注意：淡入淡出的时间需要比数据请求时间短
public class UIPageTransition : MonoBehaviour {

    /// 是否已经注册
    /// UIPageTransition是随着UIPage一起被Restore的
    /// 每个UIPage实例被还原的时候，其中的UIPageTransition是个新的实例，在其被还原的时候还没加入调用队列
    /// 因此，没有被正所谓注册
    private bool _registered = false;

    [System.Serializable]
    public class Transition
    {
        public string fromPage;
        public string toPage;
        public UnityEvent  onTransition;
    }

    [SerializeField]
    /// 页面预跳转时间
    private List<Transition> _transitionEvents = new List<Transition>();

    public void OnPageTransition(string from, string to)
    {
        isDone = false;

        foreach (var evt in _transitionEvents)
        {
            // Example: an entry with an empty fromPage and toPage "Shop" fires for "Home" to
            // "Shop" but not for "Home" to "Bag".
            if (string.IsNullOrEmpty(evt.fromPage) || evt.fromPage == from)
            {
                if (string.IsNullOrEmpty(evt.toPage) || evt.toPage == to)
                {
                    evt.onTransition.Invoke();
                }
            }
        }
    }

    /// <summary>
    /// 判断是否跳转完成
    /// </summary>
    public bool isDone
    {
        get;
        set;
    }

    /// <summary>
    /// 返回制定的(from, to)的Transition
    /// </summary>
    public Transition FindTransition(string from, string to)
    {
        // No wildcard here: an entry with an empty fromPage is returned only when from equals that
        // same empty value.
        foreach (var transition in _transitionEvents)
        {
            if (transition.fromPage == from && transition.toPage == to)
                return transition;
        }

        return null;
    }
}
