/*
 * Action asset that opens page toPageName in the current UI scene, using the chosen
 * UIScene.PageMode.
 */
using UnityEngine;

[CreateAssetMenu(menuName="Action/PageShow")]
public class UIPageShowAction : BaseAction {

    public string toPageName;
    public UIScene.PageMode mode;

    public override void Play(GameObject go)
    {
        UISceneManager.current.ToPage(toPageName, mode);
    }
}
