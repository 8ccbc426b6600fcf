/*
 * Holds shared grey and glow flags for UIEffect components on this object and its children.
 * Changing a flag, or enabling or disabling the group, marks all of them dirty. Each effect then
 * rebuilds its material, reading these flags while the group is enabled.
 */
using UnityEngine;

/*
 * 是UIEffect的小助手，其下的UIEffect将自动同步
 * 你也可以单独配置每一个UIEffect
 *  */
[ExecuteInEditMode]
[DisallowMultipleComponent]
public class UIEffectGroup : MonoBehaviour
{
    [SerializeField]
    private bool _enableGrey = false;

    [SerializeField]
    private bool _enableGlow = false;

    public bool enableGrey
    {
        get { return _enableGrey; }
        set
        {
            // An unchanged value returns early, so the effects are not dirtied.
            if (_enableGrey == value)
                return;
            _enableGrey = value;
            SetAllEffectDirty();
        }
    }

    public bool enableGlow
    {
        get { return _enableGlow; }
        set
        {
            if (_enableGlow == value)
                return;
            _enableGlow = value;
            SetAllEffectDirty();
        }
    }

    void SetAllEffectDirty()
    {
        var effects = GetComponents<UIEffect>();
        for (int i = 0; i < effects.Length; i++)
        {
            effects[i].SetDirty();
        }

        // GetComponentsInChildren searches this object as well as its descendants.
        effects = GetComponentsInChildren<UIEffect>();
        for (int i = 0; i < effects.Length; i++)
        {
            effects[i].SetDirty();
        }
    }

    void OnEnable()
    {
        SetAllEffectDirty();
    }

    void OnDisable()
    {
        // Effects are dirtied on disable as well, so they fall back to their own flags;
        // drivenByGroup checks whether the group is enabled.
        SetAllEffectDirty();
    }
}
