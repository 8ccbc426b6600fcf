/*
 * Action asset that shows the UI assembly named name in the current UISceneManager scene.
 */
using UnityEngine;

[CreateAssetMenu(menuName="Action/UIAssemblyShow")]
public class UIAssemblyShowAction : BaseAction {
    public string name;

    public override void Play(GameObject target)
    {
        UISceneManager.current.ShowUIAssembly(name);
    }
}
