// Stand-in for Unity's engine: renderers (Renderer, SpriteRenderer, MeshRenderer, LineRenderer, TrailRenderer), TextMesh, Gradient and ParticleSystem, as plain state with bounds.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public partial class Renderer : Component
    {
        Material shared;

        public Renderer() { Visibility.Add(this); }

        public bool enabled { get; set; } = true;
        [field: NonSerialized] public bool isVisible { get; internal set; }

        // A blank material is made on first use when the scene gave none.
        public Material sharedMaterial
        {
            get { if (shared == null) shared = new Material(); return shared; }
            set => shared = value;
        }

        // A quad of one unit through the transform (position, rotation and lossy scale), flat in z.
        public Bounds bounds => WorldBounds;
        internal virtual Bounds WorldBounds => Physics2D.Box(transform, Vector2.zero, LocalSize * 0.5f);
        internal virtual Vector2 LocalSize => Vector2.one;
    }

    public partial class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;

        // The sprite's size in units when it has one, else one unit.
        internal override Vector2 LocalSize
        {
            get
            {
                if (sprite == null) return Vector2.one;
                Vector3 s = sprite.bounds.size;
                return s.x > 0 && s.y > 0 ? new Vector2(s.x, s.y) : Vector2.one;
            }
        }
    }

    public partial class MeshRenderer : Renderer { }

    public partial class TrailRenderer : Renderer { }

    public partial class LineRenderer : Renderer
    {
        Vector3[] points = { Vector3.zero, new Vector3(0, 0, 1) };
        Gradient gradient = new Gradient();

        public bool useWorldSpace { get; set; } = true;

        public int positionCount
        {
            get => points.Length;
            set { Array.Resize(ref points, Math.Max(0, value)); }
        }
        public void SetPosition(int index, Vector3 position) => points[index] = position;
        public Vector3 GetPosition(int index) => points[index];

        // A copy goes in and out, as in Unity: editing the returned gradient changes nothing until it is set back.
        public Gradient colorGradient
        {
            get => gradient.Copy();
            set => gradient = value == null ? new Gradient() : value.Copy();
        }

        // The box around the line's points (in world space, or through the transform).
        internal override Bounds WorldBounds
        {
            get
            {
                if (points.Length == 0) return new Bounds(transform.position, Vector3.zero);
                Vector3 First(int i) => useWorldSpace ? points[i] : transform.TransformPoint(points[i]);
                var b = new Bounds(First(0), Vector3.zero);
                for (int i = 1; i < points.Length; i++) b.Encapsulate(First(i));
                return b;
            }
        }
    }

    public partial class TextMesh : Component
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = Color.white;
    }

    public partial struct GradientColorKey
    {
        public Color color;
        public float time;
        public GradientColorKey(Color col, float time) { color = col; this.time = time; }
    }

    public partial struct GradientAlphaKey
    {
        public float alpha;
        public float time;
        public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; }
    }

    public partial class Gradient
    {
        GradientColorKey[] colors = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
        GradientAlphaKey[] alphas = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };

        // The key arrays are copies, as in Unity.
        public GradientColorKey[] colorKeys { get => (GradientColorKey[])colors.Clone(); set => colors = (GradientColorKey[])(value ?? new GradientColorKey[0]).Clone(); }
        public GradientAlphaKey[] alphaKeys { get => (GradientAlphaKey[])alphas.Clone(); set => alphas = (GradientAlphaKey[])(value ?? new GradientAlphaKey[0]).Clone(); }

        internal Gradient Copy() => new Gradient { colors = colorKeys, alphas = alphaKeys };
    }
}
