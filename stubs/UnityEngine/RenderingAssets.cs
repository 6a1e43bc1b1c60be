// Stand-in for Unity's rendering assets: Shader, Material, Texture, Texture2D (+ TextureFormat), Sprite and Mesh.
// They keep what the code sets (colours, floats, offsets, pixels, mesh data) and draw nothing. Texture2D.LoadImage decodes
// PNG/JPG with StbImageSharp; EncodeToPNG writes PNG with StbImageWriteSharp. Parameterless constructors make the blank
// placeholders Resources.Load hands out.
using System;
using System.Collections.Generic;
using System.IO;
using StbImageSharp;

namespace UnityEngine
{
    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();

        Shader() { }

        /// <summary>
        /// Any name yields a shader here, made on first use and cached by name, whereas Unity's
        /// Shader.Find returns null for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name)
        {
            Shader s;
            if (!shaders.TryGetValue(name, out s)) shaders[name] = s = new Shader { name = name };
            return s;
        }

        public static int PropertyToID(string name)
        {
            int id;
            if (!ids.TryGetValue(name, out id)) ids[name] = id = ids.Count + 1;
            return id;
        }
    }

    public class Material : Object
    {
        static readonly int ColorId = Shader.PropertyToID("_Color");
        Dictionary<int, Color> colors = new Dictionary<int, Color>();
        Dictionary<int, float> floats = new Dictionary<int, float>();

        public Shader shader { get; set; }
        public Texture mainTexture { get; set; }
        public Vector2 mainTextureOffset { get; set; }
        public Color color { get { return GetColor(ColorId); } set { SetColor(ColorId, value); } }

        Material() : this(Shader.Find("Standard")) { }
        public Material(Shader shader) { this.shader = shader; colors[ColorId] = Color.white; name = ""; }
        public Material(Material source)
        {
            name = source.name; shader = source.shader; mainTexture = source.mainTexture; mainTextureOffset = source.mainTextureOffset;
            colors = new Dictionary<int, Color>(source.colors); floats = new Dictionary<int, float>(source.floats);
        }

        public void SetColor(int nameID, Color value) { colors[nameID] = value; }
        public Color GetColor(int nameID) { Color c; return colors.TryGetValue(nameID, out c) ? c : new Color(0, 0, 0, 0); }
        public void SetFloat(int nameID, float value) { floats[nameID] = value; }
        public float GetFloat(int nameID) { float f; return floats.TryGetValue(nameID, out f) ? f : 0f; }
    }

    public class Texture : Object
    {
        public virtual int width { get { return 0; } }
        public virtual int height { get { return 0; } }
    }

    public enum TextureFormat { ARGB32 = 5 }

    // Pixels are kept bottom row first, as Unity addresses them (GetPixel(0, 0) is the lower left corner).
    public class Texture2D : Texture
    {
        int w, h;
        Color[] pixels;

        Texture2D() : this(16, 16) { }
        public Texture2D(int width, int height) { w = width; h = height; pixels = new Color[w * h]; }
        /// <summary>
        /// The format and mipmap arguments are ignored: pixels are always kept as float colours and
        /// no mip levels are made, while Unity stores the given format and builds a mip chain when
        /// mipmap is true.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }

        public override int width { get { return w; } }
        public override int height { get { return h; } }

        // Outside the texture the coordinates wrap around (Unity's default Repeat mode).
        public Color GetPixel(int x, int y)
        {
            if (w == 0 || h == 0) return new Color(0, 0, 0, 0);
            return pixels[((y % h) + h) % h * w + ((x % w) + w) % w];
        }

        public bool LoadImage(byte[] data)
        {
            ImageResult img;
            try { img = ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha); }
            catch (Exception) { return false; }
            w = img.Width; h = img.Height; pixels = new Color[w * h];
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                {
                    int i = ((h - 1 - y) * w + x) * 4;
                    pixels[y * w + x] = new Color(img.Data[i] / 255f, img.Data[i + 1] / 255f, img.Data[i + 2] / 255f, img.Data[i + 3] / 255f);
                }
            return true;
        }

        public byte[] EncodeToPNG()
        {
            var data = new byte[w * h * 4];
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                {
                    Color c = pixels[y * w + x];
                    int i = ((h - 1 - y) * w + x) * 4;
                    data[i] = Byte(c.r); data[i + 1] = Byte(c.g); data[i + 2] = Byte(c.b); data[i + 3] = Byte(c.a);
                }
            var png = new MemoryStream();
            new StbImageWriteSharp.ImageWriter().WritePng(data, w, h, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, png);
            return png.ToArray();
        }

        static byte Byte(float v) { return (byte)Math.Round(Math.Max(0f, Math.Min(1f, v)) * 255); }
    }

    public class Sprite : Object
    {
        Sprite() { }
        // Sprites here are never packed into an atlas.
        public bool packed { get { return false; } }
    }

    public class Mesh : Object
    {
        /// <summary>
        /// These getters hand back the stored arrays themselves, so writing to an element changes
        /// the mesh, whereas Unity's Mesh getters return a fresh copy on each call.
        /// </summary>
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public Vector3[] normals { get; set; } = new Vector3[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public Color[] colors { get; set; } = new Color[0];
        public int[] triangles { get; set; } = new int[0];

        public void Clear() { vertices = new Vector3[0]; normals = new Vector3[0]; uv = new Vector2[0]; colors = new Color[0]; triangles = new int[0]; }

        // Reorders data for the GPU's caches in Unity; the data itself is unchanged, so nothing to do here.
        public void Optimize() { }

        // Each vertex normal is the normalised sum of the (area-weighted) normals of the triangles that use it.
        public void RecalculateNormals()
        {
            var v = vertices;
            var n = new Vector3[v.Length];
            var t = triangles;
            for (int i = 0; i + 2 < t.Length; i += 3)
            {
                Vector3 a = v[t[i + 1]] - v[t[i]], b = v[t[i + 2]] - v[t[i]];
                var c = new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
                n[t[i]] += c; n[t[i + 1]] += c; n[t[i + 2]] += c;
            }
            for (int i = 0; i < n.Length; i++)
            {
                float l = (float)Math.Sqrt(n[i].x * n[i].x + n[i].y * n[i].y + n[i].z * n[i].z);
                if (l > 0) n[i] = n[i] / l;
            }
            normals = n;
        }
    }
}
