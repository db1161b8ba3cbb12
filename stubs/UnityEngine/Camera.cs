// Stand-in for Unity's engine: Camera, an orthographic view centred on its transform, and renderer visibility (OnBecameVisible/OnBecameInvisible).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public partial class Camera : Behaviour
    {
        public Camera() { Visibility.Add(this); }

        public bool orthographic { get; set; } = true;
        public float orthographicSize { get; set; } = 5f;
        public float aspect => Screen.height == 0 ? 1f : Screen.width / (float)Screen.height;
        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;

        internal bool Live => !destroyed && go != null && !go.isAsset && isActiveAndEnabled;

        // Half the size of the view in world units.
        Vector2 HalfView => new Vector2(orthographicSize * aspect, orthographicSize);

        internal Rect ViewRect
        {
            get
            {
                Vector3 c = transform.position;
                Vector2 h = HalfView;
                return new Rect(c.x - h.x, c.y - h.y, 2 * h.x, 2 * h.y);
            }
        }

        // Viewport (0..1 across the view; z is the distance in front of the camera) and world points.
        public Vector3 ViewportToWorldPoint(Vector3 p)
        {
            // Setting orthographic to false changes nothing here: every point conversion uses the
            // orthographic view, where Unity would project in perspective.
            Vector3 c = transform.position;
            Vector2 h = HalfView;
            return new Vector3(c.x + (p.x - 0.5f) * 2 * h.x, c.y + (p.y - 0.5f) * 2 * h.y, c.z + p.z);
        }

        public Vector3 WorldToViewportPoint(Vector3 w)
        {
            Vector3 c = transform.position;
            Vector2 h = HalfView;
            return new Vector3(h.x == 0 ? 0.5f : (w.x - c.x) / (2 * h.x) + 0.5f, h.y == 0 ? 0.5f : (w.y - c.y) / (2 * h.y) + 0.5f, w.z - c.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 p) => new Vector3(p.x / pixelWidth, p.y / pixelHeight, p.z);
        public Vector3 ViewportToScreenPoint(Vector3 p) => new Vector3(p.x * pixelWidth, p.y * pixelHeight, p.z);
        public Vector3 ScreenToWorldPoint(Vector3 p) => ViewportToWorldPoint(ScreenToViewportPoint(p));
        public Vector3 WorldToScreenPoint(Vector3 w) => ViewportToScreenPoint(WorldToViewportPoint(w));
    }

    // After LateUpdate: a renderer is visible when its bounds meet the view of an enabled camera.
    internal static class Visibility
    {
        internal static readonly List<Camera> cameras = new List<Camera>();
        static readonly List<Renderer> renderers = new List<Renderer>();

        static Visibility() => EngineHost.LateUpdated += Update;

        internal static void Add(Camera c) => cameras.Add(c);
        internal static void Add(Renderer r) => renderers.Add(r);

        static void Update()
        {
            cameras.RemoveAll(c => c.destroyed);
            Rect[] views = cameras.Where(c => c.Live).Select(c => c.ViewRect).ToArray();
            foreach (Renderer r in renderers.ToArray())
            {
                if (r.destroyed) { renderers.Remove(r); continue; }
                if (r.go == null || r.go.isAsset) continue;
                bool visible = false;
                if (r.enabled && r.go.activeInHierarchy)
                {
                    // Only x and y are tested against each camera's view, so depth and clipping
                    // planes have no effect, unlike Unity's frustum culling.
                    Bounds b = r.bounds;
                    foreach (Rect v in views)
                        if (b.min.x <= v.xMax && b.max.x >= v.xMin && b.min.y <= v.yMax && b.max.y >= v.yMin) { visible = true; break; }
                }
                if (visible == r.isVisible) continue;
                r.isVisible = visible;
                ContactMessages.Send(r.go, visible ? "OnBecameVisible" : "OnBecameInvisible");
            }
        }
    }
}
