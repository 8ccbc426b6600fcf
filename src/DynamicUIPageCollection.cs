/*
 * Asset listing UIPage references by GUID; FindAssetPath returns the asset path of the first entry
 * whose file name without extension equals the given name, or null.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "DynamicUIPageCollection")]
public class DynamicUIPageCollection : ScriptableObject, ISerializationCallbackReceiver
{
    [ObjectType(typeof(UIPage), false)]
    [SerializeField]
    ObjectLightRef[] _uiPages;

    public string FindAssetPath(string fileName)
    {
        foreach (var res in _uiPages)
        {
            if (res.fileNameWithoutExtension == fileName)
                return res.assetPath;
        }
        return null;
    }

    public void OnAfterDeserialize()
    {
    }

    public void OnBeforeSerialize()
    {
    }
}
