/*
 * A UIAssembly for a page that needs a CanvasGroup; on Awake it adds itself to
 * UISceneManager.current, or logs an error and stays unadded when there is none.
 */
using UnityEngine;

/// 一个UIPage对应一个具体的站点
/// UIPage负责显示自己。
/// UIPage在页面跳转建立的时候会被自动加载
/// UIPage下挂那个一个站点对应的所有功能逻辑
[RequireComponent(typeof(CanvasGroup))]
public class UIPage : UIAssembly
{
    public bool pushable = true;
    private void Awake()
    {
        var current = UISceneManager.current;
        if (current == null)
        {
            Debug.LogError("Current Scene is null!");
            return;
        }

        current.AddUI(this);
    }
}
