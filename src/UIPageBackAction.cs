/*
 * Action asset that steps back by calling UISceneManager.current.Back.
 */
using UnityEngine;

[CreateAssetMenu(menuName="Action/PageBack")]
public class UIPageBackAction : BaseAction {

    public override void Play(GameObject target)
    {
        UISceneManager.current.Back();
    }
}
