/*
 * Shows and hides a UI object by toggling its GameObject and raising onShow or onHide, with
 * _isActive as the logical state. Show runs a coroutine on UIAssemblyCache.Instance that lets
 * onPreShow hold or cancel a UIActionOp, waits the delay, then activates the object. A new Show or
 * Hide stops a pending show. HideDelay marks the object inactive at once and deactivates it only
 * after the delay.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Events;

/// <summary>
/// 最小的UI显示单元
/// 一个UI显示单元可以具有自己的淡入淡出特效
/// </summary>
public class UIAssembly : MonoBehaviour
{
    public System.Action<UIActionOp> onPreShow;
    public UnityEvent onShow;
    public UnityEvent onHide;
    private bool _isActive;
    private Coroutine _showing;

    /// <summary>
    /// An object that was not shown yet is deactivated here, so assemblies start hidden.
    /// </summary>
    private void Start()
    {
        if (!_isActive)
        {
            gameObject.SetActive(false);
        }
    }

    public void Show()
    {
        if (_isActive)
            return;
        Show(0);
    }

    public void Show(float delay)
    {
        if (_isActive)
            return;

        //中断之前的调用
        StopAllCoroutines();
        // The show coroutine runs on UIAssemblyCache.Instance because this GameObject is often
        // inactive, and Unity cannot start coroutines on an inactive object; StopAllCoroutines
        // above cancels a pending HideDelay. Example: Show(2) then Show(1) half a second later
        // stops the first run, and the object activates at 1.5 seconds.
        if (_showing != null)
            UIAssemblyCache.Instance.StopCoroutine(_showing);
        _showing = UIAssemblyCache.Instance.StartCoroutine(_Show(delay));
    }

    private IEnumerator _Show(float delay)
    {
        // 有预备操作
        UIActionOp op = new UIActionOp();

        if (onPreShow != null)
            onPreShow(op);

        if (op.keepWaiting)
            yield return op;

        if (op.isCanceled)
            yield break;

        if (delay > 0)
            yield return new WaitForSeconds(delay);
        InternalShow();
    }

    private void InternalShow()
    {
        gameObject.SetActive(true);
        if (onShow != null)
            onShow.Invoke();
        _isActive = true;
    }

    public virtual void Hide()
    {
        // The pending show is stopped even when the assembly is not active yet, so Hide also
        // cancels a delayed Show.
        if (_showing != null)
            UIAssemblyCache.Instance.StopCoroutine(_showing);
        if (!_isActive)
            return;

        if (onHide != null)
            onHide.Invoke();

        _isActive = false;
        gameObject.SetActive(false);
    }

    public virtual void HideDelay(float delay)
    {
        if (!_isActive)
            return;

        // _isActive is cleared before the delay, so a Show during the fade-out proceeds, and its
        // StopAllCoroutines stops the pending deactivation.
        _isActive = false;
        StartCoroutine(_HideDelay(delay));
    }

    private IEnumerator _HideDelay(float delay)
    {
        if (onHide != null)
            onHide.Invoke();

        yield return new WaitForSeconds(delay);
        gameObject.SetActive(false);
    }

    public bool isActive
    {
        get
        {
            return _isActive;
        }
    }
}
