/*
 * Action asset that jumps to the scene named toSceneName through SceneJumpManager.JumpTo.
 */
using UnityEngine;

[CreateAssetMenu(menuName="Action/SceneJump")]
public class SceneJumpAction : BaseAction {
    public string toSceneName;

    public override void Play(GameObject go)
    {
        SceneJumpManager.JumpTo(toSceneName);
    }
}
