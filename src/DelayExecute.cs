/*
 * Invokes evt after delay seconds of scaled game time per Execute call; overlapping calls run
 * separate timers and each fires once.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Events;

// 延时执行器
// 一般通过unity的事件系统拉去来执行
public class DelayExecute : MonoBehaviour {

    public float delay;
    public UnityEvent evt = new UnityEvent();
    public void Execute()
    {
        StartCoroutine(_Execute());
    }

    private IEnumerator _Execute()
    {
        yield return new WaitForSeconds(delay);
        evt.Invoke();
    }
}
