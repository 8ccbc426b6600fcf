/*
 * Mesh and material modifier for UI graphics that switches grey and glow shader keywords and
 * writes the glow strength into every vertex normal. The grey and glow flags come from an enabled
 * UIEffectGroup on this object or a parent when one exists, otherwise from this component.
 * Modified materials are cloned from the base material, given the "UI/Default-Advanced" shader and
 * cached in a static dictionary keyed by base material and keyword list. Setters and enable or
 * disable mark the graphic dirty, so Unity rebuilds the material or mesh.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

[DisallowMultipleComponent]
[ExecuteInEditMode]
public class UIEffect : BaseMeshEffect, IMaterialModifier
{
    [SerializeField]
    private bool _enableGrey = false;

    [SerializeField]
    private bool _enableGlow = false;

    [SerializeField]
    private float _glow = 1.5f;

    private UIEffectGroup _effectGroup;

    private bool _isEffectGroupDirty = true;

    private bool _enabled = false;

    public bool enableGrey
    {
        get { return _enableGrey; }
        set
        {
            if (_enableGrey == value)
                return;
            _enableGrey = value;
            graphic.SetMaterialDirty();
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
            graphic.SetMaterialDirty();
            graphic.SetVerticesDirty();
        }
    }

    public float glow
    {
        get { return _glow; }
        set
        {
            if (_glow == value)
                return;
            _glow = value;

            // Only vertices are rebuilt, because the glow value lives in vertex normals and not in
            // the material key.
            graphic.SetVerticesDirty();
        }
    }

    /// <summary>
    /// Static, so the same base material with the same keywords reuses one clone across all
    /// instances.
    /// </summary>
    static Dictionary<string, Material> _cachedMaterials = new Dictionary<string, Material>();

    public bool drivenByGroup
    {
        get
        {
            return effectGroup != null && effectGroup.enabled;
        }
    }

    UIEffectGroup effectGroup
    {
        get
        {
            if (_isEffectGroupDirty)
            {
                UpdateParentGroup();
            }
            return _effectGroup;
        }
    }

    private void UpdateParentGroup()
    {
        if (!_isEffectGroupDirty)
            return;
        var selfGroup = GetComponent<UIEffectGroup>();
        // A group on this same object takes precedence over one found among the parents.
        if (selfGroup)
        {
            _effectGroup = selfGroup;
        }
        else
        {
            _effectGroup = GetComponentInParent<UIEffectGroup>();
        }
        _isEffectGroupDirty = true;
    }

    private void OnTransformParentChanged()
    {
        _isEffectGroupDirty = true;
    }

    public Material FindMaterial(List<string> keywords, Material baseMaterial)
    {
        // No keywords means no effect is active, so the unmodified base material is returned and
        // nothing is cached.
        if (keywords.Count == 0) return baseMaterial;
        var sb = new StringBuilder();
        // Key example: a base material with instance ID 42 and keywords UI_GLOW, UI_GREY gives
        // "42:UI_GLOW:UI_GREY:". Keyword order matters, and GetModifiedMaterial adds glow before
        // grey.
        sb.Append(baseMaterial.GetInstanceID());
        sb.Append(":");
        for (int i = 0; i < keywords.Count; i++)
        {
            sb.Append(keywords[i]);
            sb.Append(":");
        }

        var key = sb.ToString();

        if (_cachedMaterials.ContainsKey(key))
        {
            return _cachedMaterials[key];
        }

        var processedMaterial = new Material(baseMaterial);
        processedMaterial.shader = Shader.Find("UI/Default-Advanced");
        for (int i = 0; i < keywords.Count; i++)
        {
            processedMaterial.EnableKeyword(keywords[i]);
        }

        _cachedMaterials.Add(key, processedMaterial);

        return processedMaterial;
    }

    public override void ModifyMesh(VertexHelper vh)
    {
        for (int i = 0; i < vh.currentVertCount; i++)
        {
            UIVertex uiVertex = new UIVertex();
            vh.PopulateUIVertex(ref uiVertex, i);
            // The glow value fills all three normal components of each vertex.
            uiVertex.normal = new Vector3(glow, glow, glow);
            vh.SetUIVertex(uiVertex, i);
        }
    }

    public Material GetModifiedMaterial(Material baseMaterial)
    {
        var keywords = new List<string>();

        // While the component is disabled no keywords are added, so the base material is returned.
        if (_enabled)
        {
            // When an enabled group drives this effect, its flags replace this component's own.
            var grey = drivenByGroup ? effectGroup.enableGrey : enableGrey;
            var glow = drivenByGroup ? effectGroup.enableGlow : enableGlow;

            if (glow)
                keywords.Add("UI_GLOW");
            if (grey)
                keywords.Add("UI_GREY");
        }
        return FindMaterial(keywords, baseMaterial);
    }

    void OnEnable()
    {
        _enabled = true;
        graphic.SetMaterialDirty();
    }

    void OnDisable()
    {
        _enabled = false;
        graphic.SetMaterialDirty();
    }

    public void SetDirty()
    {
        // Called by UIEffectGroup; it requests a new group lookup and a rebuild of both material
        // and mesh.
        _isEffectGroupDirty = true;
        graphic.SetMaterialDirty();
        graphic.SetVerticesDirty();
    }
}
