using UnityEngine;

[CreateAssetMenu(menuName="Action/UILoad")]
public class UIAssemblyLoadAction : BaseAction {
    
    [ObjectType(typeof(UIAssembly), false)]
    public ObjectLightRef uiassembly;

    public BaseAction onCompleteAction;

    /// <summary>
    /// The load is asynchronous, so onCompleteAction runs later, after the assembly is cached.
    /// </summary>
    public override void Play(GameObject target)
    {
        var req = UIAssemblyCache.LoadAsync(uiassembly.assetPath);
        req.onCompleted = () => 
        {
            if (onCompleteAction != null)
                onCompleteAction.Play(target);
        };
    }
}
