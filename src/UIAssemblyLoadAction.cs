using UnityEngine;

[CreateAssetMenu(menuName="Action/UILoad")]
public class UIAssemblyLoadAction : BaseAction {
    
    [ObjectType(typeof(UIAssembly), false)]
    public ObjectLightRef uiassembly;

    public BaseAction onCompleteAction;

    /// <summary>
    /// onCompleteAction runs once the assembly is cached; at once when it already was.
    /// </summary>
    public override void Play(GameObject target)
    {
        var req = UIAssemblyCache.LoadAsync(uiassembly.assetPath);
        req.onCompleted = () => 
        {
            if (onCompleteAction != null)
                onCompleteAction.Play(target);
        };
        if (!req.keepWaiting)
            req.InvokeOnCompleted();
    }
}
