/*
 * A yield gate for scene jumps that also carries the from and to names. Wait makes a coroutine
 * yielding on it hold, Pulse releases it, and Cancel sets the canceled flag and releases it so
 * SceneJumpManager can stop after resuming.
 */
using UnityEngine;

// 场景跳转操作
public class SceneJumpOp : CustomYieldInstruction
{
    ///---操作符控制开始
    private bool _isWaiting = false;
    private bool _isCanceled = false;

    public void Wait()
    {
        _isWaiting = true;
    }

    public void Pulse()
    {
        _isWaiting = false;
    }

    public void Cancel()
    {
        _isCanceled = true;
        // Clearing the wait lets a coroutine suspended on this op resume and reach its IsCanceled
        // check.
        _isWaiting = false;
    }

    public bool IsCanceled
    {
        get
        {
            return _isCanceled;
        }
    }

    ///---操作符控制结束

    private string _from;
    private string _to;
    public SceneJumpOp(string from, string to)
    {
        _from = from;
        _to = to;
    }

    public override bool keepWaiting
    {
        get
        {
            return _isWaiting;
        }
    }

    public string from
    {
        get
        {
            return _from;
        }
    }

    public string to
    {
        get
        {
            return _to;
        }
    }
}
