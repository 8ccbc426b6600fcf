/*
 * ObjectTypeAttribute records a target type and an includeSceneObject flag for reference fields.
 * ObjectLightRef serializes a GUID plus an optional scene object and resolves the GUID to a path
 * through AssetGuidCache, which throws when the guidCache asset cannot be loaded.
 */
using System;
using UnityEngine;
using System.IO;

public class ObjectTypeAttribute : Attribute
{
    Type _type;
    bool _includeSceneObject = true;

    public ObjectTypeAttribute(Type type, bool includeSceneObject = true)
    {
        _type = type;
        _includeSceneObject = includeSceneObject;
    }

    public bool includeSceneObject
    {
        get { return _includeSceneObject; }
    }

    public Type type
    {
        get { return _type; }
    }
}

[Serializable]
public class ObjectLightRef
{
    [SerializeField]
    string _guid;

    [SerializeField]
    UnityEngine.Object _sceneObject;

    public UnityEngine.Object sceneObject
    {
        get { return _sceneObject; }
    }

    public string fileNameWithoutExtension
    {
        // Example: the asset path "Assets/UI/Shop.prefab" gives "Shop".
        get { return Path.GetFileNameWithoutExtension(assetPath); }
    }

    public string assetPath
    {
        get { return AssetGuidCache.GuidToPath(this._guid); }
    }

    public bool isSceneObject
    {
        get
        {
            // True only when a scene object was assigned; the GUID is not checked.
            return _sceneObject != null;
        }
    }
}
