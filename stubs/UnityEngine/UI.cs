// Stand-in for the Unity UI and event system, not the engine itself: graphics keep their state and run
// their material and mesh modifiers over a quad; the EventSystem takes a finger from the host
// (PointerDown/Move/Up), raycasts the graphics, and calls the pointer and drag handlers as the engine does.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    /// <summary>
    /// Hit testing and handler lookup scan the live components on each call, and Graphic rebuilds
    /// its quad and its rendering material as soon as it is marked dirty, passing them through the
    /// object's mesh effects and material modifiers.
    /// </summary>
    public class Canvas : Behaviour { }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }

    public struct UIVertex
    {
        public Vector3 position;
        public Vector3 normal;
        public Color color;
    }

    /// <summary>Screen space is canvas space here.</summary>
    public static class RectTransformUtility
    {
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) { return worldPoint; }
        /// <summary>
        /// In this stub it always returns true and ignores the rect's rotation and scale, while
        /// Unity returns false when the point cannot be projected onto the rect's plane.
        /// </summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = screenPoint - (Vector2)rect.position;
            return true;
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }

    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 position, pressPosition, delta;
        public GameObject pointerPress, pointerDrag;
        public bool dragging, eligibleForClick;
    }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }
        public int pixelDragThreshold = 10;
        PointerEventData _pointer;

        void OnEnable() { current = this; }

        /// <summary>The topmost active graphic that takes raycasts at a screen point: the last drawn.</summary>
        public GameObject Raycast(Vector2 at)
        {
            // In this stub a graphic under a CanvasGroup with blocksRaycasts off is still hit,
            // unlike Unity, whose graphic raycaster skips it.
            return Object.FindObjectsOfType<UI.Graphic>()
                .Where(g => g.isActiveAndEnabled && g.raycastTarget && g.rectTransform.worldRect.Contains(at))
                .Select(g => g.gameObject).LastOrDefault();
        }

        public static T Handler<T>(GameObject go) where T : class
        {
            for (var t = go == null ? null : go.transform; t != null; t = t.parent)
            {
                var h = t.gameObject._components.FirstOrDefault(c => c is T && (!(c is Behaviour) || ((Behaviour)c).isActiveAndEnabled));
                if (h != null) return h as T;
            }
            return null;
        }

        static void Execute<T>(GameObject go, Action<T> call) where T : class
        {
            if (go == null) return;
            foreach (var h in go.GetComponents<T>())
                try { call(h); } catch (Exception e) { Debug.LogException(e); }
        }

        public void PointerDown(Vector2 at)
        {
            var hit = Raycast(at);
            _pointer = new PointerEventData(this) { position = at, pressPosition = at, eligibleForClick = true };
            var down = Handler<IPointerDownHandler>(hit) as Component;
            var press = down ?? Handler<IPointerClickHandler>(hit) as Component;
            _pointer.pointerPress = press == null ? null : press.gameObject;
            var drag = Handler<IDragHandler>(hit) as Component;
            _pointer.pointerDrag = drag == null ? null : drag.gameObject;
            Execute<IPointerDownHandler>(_pointer.pointerPress, h => h.OnPointerDown(_pointer));
        }

        public void PointerMove(Vector2 to)
        {
            var p = _pointer;
            p.delta = to - p.position;
            p.position = to;
            if (!p.dragging && p.pointerDrag != null && (to - p.pressPosition).magnitude >= pixelDragThreshold)
            {
                p.dragging = true;
                p.eligibleForClick = false;
                Execute<IBeginDragHandler>(p.pointerDrag, h => h.OnBeginDrag(p));
            }
            if (p.dragging) Execute<IDragHandler>(p.pointerDrag, h => h.OnDrag(p));
        }

        public void PointerUp(Vector2 at)
        {
            var p = _pointer;
            if (p.position != at) PointerMove(at);
            Execute<IPointerUpHandler>(p.pointerPress, h => h.OnPointerUp(p));
            var click = Handler<IPointerClickHandler>(Raycast(at)) as Component;
            if (p.eligibleForClick && click != null && click.gameObject == p.pointerPress)
                Execute<IPointerClickHandler>(p.pointerPress, h => h.OnPointerClick(p));
            if (p.dragging) Execute<IEndDragHandler>(p.pointerDrag, h => h.OnEndDrag(p));
            _pointer = null;
        }
    }
}

namespace UnityEngine.UI
{
    public interface IMaterialModifier { Material GetModifiedMaterial(Material baseMaterial); }

    public class VertexHelper
    {
        internal readonly List<UIVertex> _vertices = new List<UIVertex>();
        public int currentVertCount { get { return _vertices.Count; } }
        public void PopulateUIVertex(ref UIVertex vertex, int i) { vertex = _vertices[i]; }
        public void SetUIVertex(UIVertex vertex, int i) { _vertices[i] = vertex; }
    }

    public abstract class BaseMeshEffect : UIBehaviour
    {
        public Graphic graphic { get { return GetComponent<Graphic>(); } }
        public abstract void ModifyMesh(VertexHelper vh);
    }

    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        static Material _default;
        public static Material defaultGraphicMaterial { get { return _default ?? (_default = new Material(Shader.Find("UI/Default"))); } }

        [SerializeField] Color m_Color = Color.white;
        [SerializeField] bool m_RaycastTarget = true;
        [SerializeField] Material m_Material;
        Material _forRendering;

        public Color color { get { return m_Color; } set { m_Color = value; } }
        public bool raycastTarget { get { return m_RaycastTarget; } set { m_RaycastTarget = value; } }
        public RectTransform rectTransform { get { return (RectTransform)transform; } }
        public Material material { get { return m_Material ?? defaultGraphicMaterial; } set { m_Material = value; SetMaterialDirty(); } }
        public Material materialForRendering { get { if (_forRendering == null) SetMaterialDirty(); return _forRendering; } }
        /// <summary>The quad's vertices as the mesh effects left them at the last SetVerticesDirty.</summary>
        public List<UIVertex> vertices { get; private set; } = new List<UIVertex>();

        /// <summary>
        /// Both dirty calls rebuild at once in this stub, while Unity only marks the graphic and
        /// rebuilds it in the next canvas update.
        /// </summary>
        public void SetMaterialDirty()
        {
            var m = material;
            foreach (var modifier in GetComponents<IMaterialModifier>()) m = modifier.GetModifiedMaterial(m);
            _forRendering = m;
        }

        public void SetVerticesDirty()
        {
            var vh = new VertexHelper();
            var r = rectTransform.rect;
            foreach (var corner in new[] { r.min, new Vector2(r.x, r.max.y), r.max, new Vector2(r.max.x, r.y) })
                vh._vertices.Add(new UIVertex { position = corner, color = color });
            foreach (var effect in GetComponents<BaseMeshEffect>()) effect.ModifyMesh(vh);
            vertices = vh._vertices;
        }
    }

    public class Image : Graphic
    {
        [SerializeField] Sprite m_Sprite;
        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
    }

    public class Text : Graphic
    {
        [SerializeField] string m_Text = "";
        public string text { get { return m_Text; } set { m_Text = value ?? ""; } }
    }

    public class Selectable : UIBehaviour
    {
        [SerializeField] bool m_Interactable = true;
        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get { return m_OnClick; } }

        public void OnPointerClick(PointerEventData eventData)
        {
            // This stub ignores a parent CanvasGroup's interactable flag and which pointer button
            // was used, while Unity's Button clicks only for the left button and only when no
            // group blocks interaction.
            if (isActiveAndEnabled && interactable) m_OnClick.Invoke();
        }
    }

    public class InputField : Selectable
    {
        [SerializeField] string m_Text = "";
        public string text { get { return m_Text; } set { m_Text = value ?? ""; } }
    }

    /// <summary>Dragging moves the content vertically and raises onValueChanged with the normalized position.</summary>
    public class ScrollRect : UIBehaviour, IDragHandler
    {
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }
        public RectTransform content;
        public RectTransform viewport;
        [SerializeField] ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();
        public ScrollRectEvent onValueChanged { get { return m_OnValueChanged; } }

        /// <summary>
        /// This stub has no elasticity, movement limits, inertia or horizontal scrolling, so
        /// content can be pulled past its ends with no resistance, unlike Unity's ScrollRect.
        /// </summary>
        public void OnDrag(PointerEventData eventData)
        {
            content.anchoredPosition += new Vector2(0, eventData.delta.y);
            var range = content.rect.height - viewport.rect.height;
            var below = viewport.worldRect.min.y - content.worldRect.min.y;
            m_OnValueChanged.Invoke(new Vector2(0, range > 0 ? Mathf.Clamp01(below / range) : 0));
        }
    }

    /// <summary>Stacks the active children from the top, each at its own height.</summary>
    public class VerticalLayoutGroup : UIBehaviour
    {
        public float spacing;

        void Update()
        {
            float y = 0;
            foreach (Transform t in transform)
            {
                var r = t as RectTransform;
                if (r == null || !t.gameObject.activeSelf) continue;
                r.anchorMin = r.anchorMax = new Vector2(0.5f, 1);
                r.anchoredPosition = new Vector2(0, -y - r.sizeDelta.y * (1 - r.pivot.y));
                y += r.sizeDelta.y + spacing;
            }
        }
    }
}

namespace UnityStandardAssets.ImageEffects
{
    /// <summary>Stand-in of the image effect: keeps its angle, renders nothing.</summary>
    public class Twirl : UnityEngine.MonoBehaviour
    {
        public float angle = 50;
    }
}
