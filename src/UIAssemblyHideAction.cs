/*
 * Action asset that hides the UI assembly named name in the current UISceneManager scene.
 */
using UnityEngine;

[CreateAssetMenu(menuName="Action/UIAssemblyHide")]
public class UIAssemblyHideAction : BaseAction {

    public string name;

    public override void Play(GameObject target)
    {
        UISceneManager.current.HideUIAssembly(name);
    }
}
