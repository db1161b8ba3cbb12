// Stand-in for Unity's engine: UnityEngine.UI graphics (Graphic, MaskableGraphic, Image, Text, VertexHelper, UIVertex), Canvas, CanvasGroup, ScrollRect, GridLayoutGroup.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    // Scaling a Vector4, as the UI's material code does (the rest of Vector4 is in the core's Math.cs).
    public partial struct Vector4
    {
        public static Vector4 operator *(float d, Vector4 a) => new Vector4(a.x * d, a.y * d, a.z * d, a.w * d);
    }

    // One vertex of a UI mesh, as OnPopulateMesh fills it.
    [Serializable]
    public partial struct UIVertex
    {
        public Vector3 position;
        public Vector3 normal;
        public Color32 color;
        public Vector2 uv0;
        public Vector2 uv1;
    }

    // Nothing is drawn: a canvas keeps its sorting values.
    [RequireComponent(typeof(RectTransform))]
    public sealed partial class Canvas : Behaviour
    {
        [SerializeField] int m_SortingOrder;
        public int sortingOrder { get => m_SortingOrder; set => m_SortingOrder = value; }
    }

    // Alpha is kept; interactable and blocksRaycasts reach the Selectables and pointer targets below it.
    public sealed partial class CanvasGroup : Behaviour
    {
        [SerializeField] float m_Alpha = 1f;
        [SerializeField] bool m_Interactable = true;
        [SerializeField] bool m_BlocksRaycasts = true;

        public float alpha { get => m_Alpha; set => m_Alpha = Mathf.Clamp01(value); }
        public bool interactable { get => m_Interactable; set => m_Interactable = value; }
        public bool blocksRaycasts { get => m_BlocksRaycasts; set => m_BlocksRaycasts = value; }

        // Whether every enabled CanvasGroup from go up to the root allows interaction (Unity's Selectable rule).
        internal static bool AllowsInteraction(GameObject go)
        {
            for (Transform t = go.transform; t != null; t = t.parent)
                foreach (CanvasGroup g in t.gameObject.GetComponents<CanvasGroup>())
                    if (g.enabled && !g.m_Interactable) return false;
            return true;
        }

        // Whether a pointer can reach go: every enabled CanvasGroup up to the root blocks raycasts, and go's own
        // graphic (or, when it has none that takes raycasts, one of its children) is a raycast target.
        internal static bool AllowsRaycast(GameObject go)
        {
            for (Transform t = go.transform; t != null; t = t.parent)
                foreach (CanvasGroup g in t.gameObject.GetComponents<CanvasGroup>())
                    if (g.enabled && !g.m_BlocksRaycasts) return false;
            UI.Graphic own = go.GetComponent<UI.Graphic>();
            if (own == null || (own.raycastTarget && own.enabled)) return true;
            foreach (UI.Graphic child in go.GetComponentsInChildren<UI.Graphic>())
                if (child.raycastTarget && child.enabled) return true;
            return false;
        }
    }
}

namespace UnityEngine.UI
{
    // The mesh that a Graphic builds; OnPopulateMesh fills it.
    public partial class VertexHelper : IDisposable
    {
        readonly List<UIVertex> verts = new List<UIVertex>();
        readonly List<int> indices = new List<int>();

        public VertexHelper() { }
        public void Clear() { verts.Clear(); indices.Clear(); }
        public void AddVert(Vector3 position, Color32 color, Vector2 uv0) =>
            verts.Add(new UIVertex { position = position, color = color, uv0 = uv0, normal = Vector3.back });
        public void AddTriangle(int idx0, int idx1, int idx2) { indices.Add(idx0); indices.Add(idx1); indices.Add(idx2); }

        // The triangle list: one vertex per index, as Unity returns it.
        public void GetUIVertexStream(List<UIVertex> stream)
        {
            stream.Clear();
            foreach (int i in indices) stream.Add(verts[i]);
        }

        public void Dispose() => Clear();
    }

    // A UI element that is drawn. Nothing is drawn here: it keeps its colour, material and raycast flag, and
    // rebuilds its mesh (OnPopulateMesh) at the end of a frame in which it was enabled or changed.
    [RequireComponent(typeof(RectTransform))]
    public abstract partial class Graphic : UIBehaviour
    {
        static readonly HashSet<Graphic> dirty = new HashSet<Graphic>();
        static Material defaultMaterial;

        static Graphic() => EngineHost.LateUpdated += RebuildDirty;

        [SerializeField] protected Material m_Material;
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] bool m_RaycastTarget = true;

        // CrossFadeAlpha works on the canvas renderer's alpha, apart from color.
        [NonSerialized] float rendererAlpha = 1f, fadeFrom = 1f, fadeTo = 1f, fadeDuration, fadeElapsed;
        [NonSerialized] bool fadeUnscaled, fading;

        // The material every Graphic uses until one is set on it (shared, as in Unity).
        public static Material defaultGraphicMaterial => defaultMaterial ?? (defaultMaterial = new Material { name = "Default UI Material" });

        public virtual Color color { get => m_Color; set { if (m_Color == value) return; m_Color = value; SetVerticesDirty(); } }
        public virtual bool raycastTarget { get => m_RaycastTarget; set => m_RaycastTarget = value; }
        public virtual Material material { get => m_Material != null ? m_Material : defaultGraphicMaterial; set { m_Material = value; SetVerticesDirty(); } }
        public RectTransform rectTransform => transform as RectTransform;

        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            if (duration <= 0f) { rendererAlpha = alpha; fading = false; return; }
            fadeFrom = rendererAlpha; fadeTo = alpha; fadeDuration = duration; fadeElapsed = 0f;
            fadeUnscaled = ignoreTimeScale;
            if (!fading) { fading = true; EngineHost.Updated += StepFade; }
        }

        void StepFade(float scaledDt, float unscaledDt)
        {
            if (destroyed || !fading) { fading = false; EngineHost.Updated -= StepFade; return; }
            fadeElapsed += fadeUnscaled ? unscaledDt : scaledDt;
            float t = Mathf.Clamp01(fadeElapsed / fadeDuration);
            rendererAlpha = fadeFrom + (fadeTo - fadeFrom) * t;
            if (t >= 1f) { fading = false; EngineHost.Updated -= StepFade; }
        }

        internal void SetVerticesDirty() { if (!destroyed) dirty.Add(this); }

        protected virtual void OnEnable() => SetVerticesDirty();

        static void RebuildDirty()
        {
            if (dirty.Count == 0) return;
            var list = new List<Graphic>(dirty);
            dirty.Clear();
            foreach (Graphic g in list)
            {
                if (g.destroyed || !g.isActiveAndEnabled) continue;
                using (var vh = new VertexHelper())
                {
                    try { g.OnPopulateMesh(vh); }
                    catch (Exception e) { Debug.LogException(e); }
                }
            }
        }

        // A quad over the RectTransform's rect in the graphic's colour, uv from 0 to 1.
        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            Rect r = rectTransform != null ? rectTransform.rect : new Rect(0, 0, 0, 0);
            Color32 c = color;
            vh.Clear();
            vh.AddVert(new Vector3(r.xMin, r.yMin), c, new Vector2(0, 0));
            vh.AddVert(new Vector3(r.xMin, r.yMax), c, new Vector2(0, 1));
            vh.AddVert(new Vector3(r.xMax, r.yMax), c, new Vector2(1, 1));
            vh.AddVert(new Vector3(r.xMax, r.yMin), c, new Vector2(1, 0));
            vh.AddTriangle(0, 1, 2);
            vh.AddTriangle(2, 3, 0);
        }
    }

    public abstract partial class MaskableGraphic : Graphic { }

    public partial class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }

        [SerializeField] Sprite m_Sprite;
        [SerializeField] Type m_Type = Type.Simple;
        [SerializeField] bool m_PreserveAspect;
        [SerializeField] float m_FillAmount = 1f;

        public Sprite sprite { get => m_Sprite; set { if (ReferenceEquals(m_Sprite, value)) return; m_Sprite = value; SetVerticesDirty(); } }
        public Type type { get => m_Type; set { m_Type = value; SetVerticesDirty(); } }
        public bool preserveAspect { get => m_PreserveAspect; set { m_PreserveAspect = value; SetVerticesDirty(); } }
        public float fillAmount { get => m_FillAmount; set { m_FillAmount = Mathf.Clamp01(value); SetVerticesDirty(); } }

        // A Filled image covers fillAmount of its rect horizontally; others the whole rect.
        protected override void OnPopulateMesh(VertexHelper toFill)
        {
            base.OnPopulateMesh(toFill);
            if (m_Type != Type.Filled || m_FillAmount >= 1f) return;
            Rect r = rectTransform != null ? rectTransform.rect : new Rect(0, 0, 0, 0);
            Color32 c = color;
            float x = r.xMin + r.width * m_FillAmount;
            toFill.Clear();
            if (m_FillAmount <= 0f) return;
            toFill.AddVert(new Vector3(r.xMin, r.yMin), c, new Vector2(0, 0));
            toFill.AddVert(new Vector3(r.xMin, r.yMax), c, new Vector2(0, 1));
            toFill.AddVert(new Vector3(x, r.yMax), c, new Vector2(m_FillAmount, 1));
            toFill.AddVert(new Vector3(x, r.yMin), c, new Vector2(m_FillAmount, 0));
            toFill.AddTriangle(0, 1, 2);
            toFill.AddTriangle(2, 3, 0);
        }
    }

    // A label: keeps its text, font and colour (the host prints the texts a window shows).
    public partial class Text : MaskableGraphic
    {
        [SerializeField] Font m_Font;
        [SerializeField] [TextArea(3, 10)] protected string m_Text = "";

        public virtual string text { get => m_Text; set { value = value ?? ""; if (m_Text == value) return; m_Text = value; SetVerticesDirty(); } }
        public Font font { get => m_Font; set { m_Font = value; SetVerticesDirty(); } }
    }

    // A scroll view: keeps its content, normalized position and velocity (no dragging or inertia here).
    [RequireComponent(typeof(RectTransform))]
    public partial class ScrollRect : UIBehaviour
    {
        [SerializeField] RectTransform m_Content;
        [SerializeField] float m_VerticalNormalizedPosition = 1f;
        [NonSerialized] Vector2 m_Velocity;

        public RectTransform content { get => m_Content; set => m_Content = value; }
        public float verticalNormalizedPosition { get => m_VerticalNormalizedPosition; set => m_VerticalNormalizedPosition = value; }
        public Vector2 velocity { get => m_Velocity; set => m_Velocity = value; }
    }

    public abstract partial class LayoutGroup : UIBehaviour { }

    // A grid: keeps its settings; children are not moved.
    [RequireComponent(typeof(RectTransform))]
    public partial class GridLayoutGroup : LayoutGroup
    {
        [SerializeField] int m_ConstraintCount = 2;
        public int constraintCount { get => m_ConstraintCount; set => m_ConstraintCount = Mathf.Max(1, value); }
    }
}
