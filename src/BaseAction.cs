using UnityEngine;

/// <summary>
/// action基类
/// action是一个可以被执行的行为
/// 包括UI跳转Scene跳转等
/// </summary>
public class BaseAction : ScriptableObject {
	
    /// <summary>
    /// The base action does nothing; subclasses give it meaning.
    /// </summary>
    public virtual void Play(GameObject target)
    {
    }
}
