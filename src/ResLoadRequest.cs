/*
 * A UIActionOp that carries a loaded asset and a completion callback; UIAssemblyCache.LoadAsync
 * sets asset, pulses it, then calls InvokeOnCompleted.
 */
using System;
using UnityEngine;

/// <summary>
/// Caches加载操作
/// </summary>
public class ResLoadRequest : UIActionOp
{
    //异步加载的结果
    UnityEngine.Object _asset;

    public UnityEngine.Object asset
    {
        get { return _asset; }
        set { _asset = value; }
    }

    // 资源加载完成触发
    public System.Action onCompleted;

    //调用onCompleted
    public void InvokeOnCompleted()
    {
        if (onCompleted != null)
            onCompleted();
    }

}
