// Stand-in for the Unity engine, written for this project: sprites, textures, meshes, materials, renderers, cameras and canvases.
// Nothing is drawn: render targets hold blank pixels, which ReadPixels copies and EncodeToPNG writes as a real PNG.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public class Sprite : Object
    {
        public Rect rect { get; internal set; } = new Rect(0f, 0f, 100f, 100f);
        public float pixelsPerUnit { get; internal set; } = 100f;
        public Bounds bounds
        {
            get { return new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f)); }
        }
    }

    public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }

    public class Texture : Object
    {
        // RGBA, 4 bytes a pixel, rows from the bottom up as Unity counts them.
        internal byte[] m_pixels;
        public int width { get; private set; }
        public int height { get; private set; }

        internal void Allocate(int w, int h)
        {
            if (w <= 0 || h <= 0) throw new ArgumentException("Failed to create texture because of invalid parameters (" + w + "x" + h + ").");
            width = w;
            height = h;
            m_pixels = new byte[w * h * 4];
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }

        public RenderTexture(int width, int height, int depth) { Allocate(width, height); }

        internal void Clear(Color c)
        {
            byte[] px = { ToByte(c.r), ToByte(c.g), ToByte(c.b), ToByte(c.a) };
            for (int i = 0; i < m_pixels.Length; i += 4) Buffer.BlockCopy(px, 0, m_pixels, i, 4);
        }
        static byte ToByte(float v) { return (byte)Math.Round(Math.Clamp(v, 0f, 1f) * 255f); }
    }

    public class Texture2D : Texture
    {
        readonly TextureFormat m_format;

        public Texture2D() : this(100, 100, TextureFormat.RGBA32, false) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            Allocate(width, height);
            m_format = textureFormat;
        }

        // Copies a block of the active render target (the blank screen when none is active) to (destX, destY).
        public void ReadPixels(Rect source, int destX, int destY)
        {
            RenderTexture src = RenderTexture.active;
            int sw = src ? src.width : Screen.width, sh = src ? src.height : Screen.height;
            int x0 = (int)source.x, y0 = (int)source.y, w = (int)source.width, h = (int)source.height;
            if (x0 < 0 || y0 < 0 || x0 + w > sw || y0 + h > sh || destX < 0 || destY < 0 || destX + w > width || destY + h > height)
                Debug.LogError("Trying to read pixel out of bounds");
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                {
                    int sx = x0 + x, sy = y0 + y, dx = destX + x, dy = destY + y;
                    if (sx < 0 || sy < 0 || sx >= sw || sy >= sh || dx < 0 || dy < 0 || dx >= width || dy >= height) continue;
                    int d = (dy * width + dx) * 4;
                    if (src) Buffer.BlockCopy(src.m_pixels, (sy * sw + sx) * 4, m_pixels, d, 4);
                    else { m_pixels[d] = m_pixels[d + 1] = m_pixels[d + 2] = 0; m_pixels[d + 3] = 255; }
                }
        }

        // There is no GPU copy to update: the pixels above are the texture.
        public void Apply() { }

        public byte[] EncodeToPNG()
        {
            int channels = m_format == TextureFormat.RGB24 ? 3 : 4;
            int stride = width * channels + 1;
            byte[] raw = new byte[stride * height];
            for (int row = 0; row < height; row++)
            {
                int src = (height - 1 - row) * width * 4, dst = row * stride + 1; // PNG rows run top down; filter byte 0
                for (int x = 0; x < width; x++, src += 4, dst += channels)
                    Buffer.BlockCopy(m_pixels, src, raw, dst, channels);
            }
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            byte[] ihdr = new byte[13];
            BinaryPrimitives.WriteInt32BigEndian(ihdr, width);
            BinaryPrimitives.WriteInt32BigEndian(ihdr.AsSpan(4), height);
            ihdr[8] = 8;
            ihdr[9] = (byte)(channels == 3 ? 2 : 6);
            WriteChunk(png, "IHDR", ihdr);
            var z = new MemoryStream();
            using (var zs = new ZLibStream(z, CompressionLevel.Optimal, true)) zs.Write(raw);
            WriteChunk(png, "IDAT", z.ToArray());
            WriteChunk(png, "IEND", Array.Empty<byte>());
            return png.ToArray();
        }

        static void WriteChunk(Stream s, string type, byte[] data)
        {
            byte[] head = new byte[8];
            BinaryPrimitives.WriteInt32BigEndian(head, data.Length);
            for (int i = 0; i < 4; i++) head[4 + i] = (byte)type[i];
            s.Write(head);
            s.Write(data);
            uint crc = Crc32(0xFFFFFFFFu, head.AsSpan(4));
            crc = Crc32(crc, data) ^ 0xFFFFFFFFu;
            byte[] tail = new byte[4];
            BinaryPrimitives.WriteUInt32BigEndian(tail, crc);
            s.Write(tail);
        }

        static uint[] s_crcTable;
        static uint Crc32(uint crc, ReadOnlySpan<byte> bytes)
        {
            if (s_crcTable == null)
            {
                var t = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    t[n] = c;
                }
                s_crcTable = t;
            }
            foreach (byte b in bytes) crc = s_crcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
            return crc;
        }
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
            get { return (int[])m_triangles.Clone(); }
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
            set { m_material = value; }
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

        // Nothing is drawn here, so rendering leaves the target cleared to the camera's black background.
        public void Render()
        {
            if (targetTexture) targetTexture.Clear(Color.black);
        }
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
