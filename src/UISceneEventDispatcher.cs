/*
 * On Awake, registers every UIPageTransitionEvent beneath it, inactive ones included, since an
 * inactive object's own Awake has not run.
 */
using UnityEngine;

[RequireComponent(typeof(UIScene))]
public class UISceneEventDispatcher : MonoBehaviour
{
    private void Awake()
    {
        var componentArr = GetComponentsInChildren<UIPageTransitionEvent>(true);
        for (int i = 0; i < componentArr.Length; i++)
            componentArr[i].Register();
    }
}
