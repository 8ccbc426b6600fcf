/*
 * Action asset that returns to the previous scene through SceneJumpManager.Back.
 */
using UnityEngine;

[CreateAssetMenu(menuName="Action/SceneBack")]
public class SceneBackAction : BaseAction {

    public override void Play(GameObject go)
    {
        SceneJumpManager.Back();
    }
}
