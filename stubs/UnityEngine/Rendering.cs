// Stand-in for the Unity engine, written for this project: sprites, textures, meshes, materials, renderers, cameras and canvases.
// Nothing is drawn: textures and render targets hold no pixels, and a camera renders nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Sprite : Object
    {
        /// <summary>
        /// Every sprite here is 100 by 100 pixels at 100 pixels per unit, so its bounds are one
        /// unit square. In Unity both values come from the sprite's texture and import settings.
        /// </summary>
        public Rect rect { get; internal set; } = new Rect(0f, 0f, 100f, 100f);
        public float pixelsPerUnit { get; internal set; } = 100f;
        public Bounds bounds
        {
            get { return new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f)); }
        }
    }

    public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }

    // Textures hold their size and no pixels.
    public class Texture : Object
    {
        public int width { get; }
        public int height { get; }

        internal Texture(int width, int height) { this.width = width; this.height = height; }
    }

    public class RenderTexture : Texture
    {
        /// <summary>
        /// Setting active is ignored here. In Unity it changes the render target that ReadPixels
        /// reads from.
        /// </summary>
        public static RenderTexture active { set { } }

        public RenderTexture(int width, int height, int depth) : base(width, height) { }
    }

    public class Texture2D : Texture
    {
        public Texture2D() : this(100, 100, TextureFormat.RGBA32, false) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : base(width, height) { }

        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }
        // No pixels, so no image: the bytes are empty.
        public byte[] EncodeToPNG() { return Array.Empty<byte>(); }
    }

    public class Font : Object { }

    public class Material : Object
    {
        readonly Dictionary<string, Color> m_colors = new Dictionary<string, Color>();
        internal int m_ownerId;

        public Material() { }
        internal Material(Material source)
        {
            name = source.name + " (Instance)";
            foreach (KeyValuePair<string, Color> kv in source.m_colors) m_colors[kv.Key] = kv.Value;
        }

        public void SetColor(string name, Color value) { m_colors[name] = value; }
    }

    public class Mesh : Object
    {
        Vector3[] m_vertices = Array.Empty<Vector3>();
        int[] m_triangles = Array.Empty<int>();

        public Vector3[] vertices
        {
            get { return (Vector3[])m_vertices.Clone(); }
            set
            {
                Vector3[] v = value ?? Array.Empty<Vector3>();
                foreach (int i in m_triangles)
                    if (i >= v.Length) { Debug.LogError("Mesh.vertices is too small. The supplied vertex array has less vertices than are referenced by the triangles array."); return; }
                m_vertices = (Vector3[])v.Clone();
            }
        }

        public int[] triangles
        {
            set
            {
                int[] t = value ?? Array.Empty<int>();
                if (t.Length % 3 != 0) { Debug.LogError("Failed setting triangles. The number of supplied triangle indices must be a multiple of 3."); return; }
                foreach (int i in t)
                    if (i < 0 || i >= m_vertices.Length) { Debug.LogError("Failed setting triangles. Some indices are referencing out of bounds vertices."); return; }
                m_triangles = (int[])t.Clone();
            }
        }

        public void Clear()
        {
            m_vertices = Array.Empty<Vector3>();
            m_triangles = Array.Empty<int>();
        }
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class Renderer : Component
    {
        Material m_material;

        // Like Unity, reading material gives this renderer its own copy of the material it shares.
        public Material material
        {
            get
            {
                if (m_material == null) m_material = new Material { name = "Default-Material" };
                if (m_material.m_ownerId != GetInstanceID())
                {
                    m_material = new Material(m_material);
                    m_material.m_ownerId = GetInstanceID();
                }
                return m_material;
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public RenderTexture targetTexture;

        public int pixelWidth { get { return targetTexture ? targetTexture.width : Screen.width; } }
        public int pixelHeight { get { return targetTexture ? targetTexture.height : Screen.height; } }

        public void Render() { }
    }

    public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1 }

    [RequireComponent(typeof(RectTransform))]
    public class Canvas : Behaviour
    {
        public RenderMode renderMode = RenderMode.ScreenSpaceOverlay;
        public Camera worldCamera;
        public int sortingOrder;
    }
}
