/*
 * Maps asset GUIDs to paths. The dictionary is the live store, but Unity serializes only the
 * _caches list, so OnBeforeSerialize copies the dictionary into the list and OnAfterDeserialize
 * rebuilds the dictionary from it. Static lookups go through Singleton, which OnEnable sets or
 * which is loaded from a Resources asset named guidCache.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// guid和路径的映射
/// </summary>
public class AssetGuidCache : ScriptableObject, ISerializationCallbackReceiver {

    static AssetGuidCache _singleton;

    [SerializeField]
    private List<Pair> _caches = new List<Pair>();

    private Dictionary<string, string> _cacheMap = new Dictionary<string, string>();

    public bool Contains(string guid)
    {
        return _cacheMap.ContainsKey(guid);
    }

    public void Add(string guid, string path)
    {
        // Dictionary.Add throws when the guid is already present, so Remove it first to change its
        // path.
        _cacheMap.Add(guid, path);
    }

    public void Remove(string guid)
    {
        _cacheMap.Remove(guid);
    }

    private void OnEnable()
    {
        // The most recently enabled instance becomes the singleton.
        _singleton = this;
    }

    public void OnBeforeSerialize()
    {
        _caches.Clear();
        foreach (var key in _cacheMap.Keys)
        {
            Pair pair = new Pair();
            pair.guid = key;
            pair.path = _cacheMap[key];
            _caches.Add(pair);
        }
    }

    public void OnAfterDeserialize()
    {
        _cacheMap.Clear();
        for (int i = 0; i < _caches.Count; i++)
        {
            // A duplicate guid in the serialized list makes this Add throw during deserialization.
            _cacheMap.Add(_caches[i].guid, _caches[i].path);
        }
    }

    [Serializable]
    private class Pair
    {
        public string guid;
        public string path;
    }

    internal static AssetGuidCache Singleton
    {
        get
        {
            // On first access the asset is loaded from Resources; the exception is thrown only when
            // that load finds nothing.
            if (_singleton == null)
            {
                // 初始化的时候一定要再AssetGuidCache被load之前被加载
                _singleton = Resources.Load<AssetGuidCache>("guidCache");
                if (_singleton == null)
                    throw new Exception("AssetGuidCache should be loaded first");
            }
            return _singleton;
        }
    }

    public static string GuidToPath(string guid)
    {
        string path = string.Empty;
        // TryGetValue writes null to path on a miss, so an unknown guid yields null rather than
        // the empty string.
        Singleton._cacheMap.TryGetValue(guid, out path);
        return path;
    }

}
