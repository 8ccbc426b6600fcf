/*
 * The same Wait, Pulse and Cancel gate as SceneJumpOp, used by ActionSelector, UIAssembly and
 * UIAssemblyCache; Cancel also releases the wait so the coroutine resumes and can read isCanceled.
 */
using UnityEngine;

/// <summary>
/// Caches加载操作
/// </summary>
public class UIActionOp : CustomYieldInstruction
{
    bool _waiting;
    bool _canceled;
    public void Wait()
    {
        _waiting = true;
    }

    public void Pulse()
    {
        _waiting = false;
    }

    public override bool keepWaiting
    {
        get { return _waiting; }
    }

    public void Cancel()
    {
        _canceled = true;
        _waiting = false;
    }

    public bool isCanceled
    {
        get { return _canceled; }
    }
}
