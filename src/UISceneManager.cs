/*
 * Finds and caches the scene's UIScene, searching again whenever the cached reference is null or
 * destroyed.
 */
using UnityEngine;

public class UISceneManager : MonoBehaviour
{
    private static UIScene _current;

    public static UIScene current
    {
        get
        {
            if (_current == null)
            {
                _current = FindObjectOfType<UIScene>();
            }

            return _current;
        }
    }
 
}
