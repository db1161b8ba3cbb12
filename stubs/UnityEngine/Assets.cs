// Stand-in for Unity's engine: art assets. A scene's art is a blank placeholder that keeps what is set on it.
using System;

namespace UnityEngine
{
    public partial class Texture : Object
    {
        public virtual int width { get; set; } = 4;
        public virtual int height { get; set; } = 4;
    }

    public partial class Texture2D : Texture
    {
        public Texture2D() { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        /// <summary>
        /// EncodeToPNG and EncodeToJPG return a fixed few bytes here, whatever the pixels, not the
        /// encoded image that Unity produces.
        /// </summary>
        public byte[] EncodeToPNG() => new byte[] { 0x89, 0x50, 0x4E, 0x47 };
        public byte[] EncodeToJPG() => new byte[] { 0xFF, 0xD8, 0xFF };
    }

    public partial class Sprite : Object
    {
        public Texture2D texture { get; internal set; }
        public Rect rect { get; internal set; }
        public Vector2 pivot { get; internal set; }
        public Bounds bounds => new Bounds(Vector3.zero, new Vector3(rect.width / 100f, rect.height / 100f, 0));
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) =>
            new Sprite { texture = texture, rect = rect, pivot = pivot, name = texture?.name ?? "" };
    }

    public partial class AudioClip : Object
    {
        public float length { get; set; } = 1f;
    }

    public partial class Font : Object { }

    public partial class Material : Object
    {
        public Material() { }
        public Material(Material source) { name = source.name; mainTexture = source.mainTexture; foreach (var v in source.vectors) vectors[v.Key] = v.Value; }
        public Texture mainTexture { get; set; }
        readonly System.Collections.Generic.Dictionary<string, Vector4> vectors = new System.Collections.Generic.Dictionary<string, Vector4>();
        public void SetVector(string name, Vector4 value) => vectors[name] = value;
    }
}
