/*
 * Per-scene hooks called by SceneJumpManager: PreLeave on the source, PreJump on the target,
 * Jumped on the target after loading, then Leave on the source. Unset hooks are skipped, and each
 * handler gets the shared SceneJumpOp to Wait, Pulse or Cancel.
 */
using UnityEngine;
using UnityEngine.Events;
// 场景跳转配置
// 每个场景都有独立的配置
public class SceneConfig
{
    public System.Action<SceneJumpOp> onPreSceneJump;
    public System.Action<SceneJumpOp> onSceneJumped;
    public System.Action<SceneJumpOp> onSceneLeave;
    public System.Action<SceneJumpOp> onPreSceneLeave;
    public void InvokeLeave(SceneJumpOp op)
    {
        if (onSceneLeave != null)
            onSceneLeave.Invoke(op);
    }

    public void InvokePreJump(SceneJumpOp op)
    {
        if (onPreSceneJump != null)
            onPreSceneJump.Invoke(op);
    }

    public void InvokeJumped(SceneJumpOp op)
    {
        if (onSceneJumped != null)
            onSceneJumped.Invoke(op);
    }

    public void InvokePreLeave(SceneJumpOp op)
    {
        if (onPreSceneLeave != null)
            onPreSceneLeave.Invoke(op);
    }
}
