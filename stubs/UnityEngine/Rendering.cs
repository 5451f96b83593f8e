// Stand-in for the Unity engine: rendering and assets (draws nothing, keeps state).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public class Renderer : Component
    {
        // Never mutated in place: Instantiate copies the field, so a new array is made on each change.
        Material[] m_Materials = new Material[0];

        public bool enabled { get; set; } = true;
        public ShadowCastingMode shadowCastingMode { get; set; } = ShadowCastingMode.On;
        public bool receiveShadows { get; set; } = true;
        public int lightmapIndex { get; set; } = -1;
        public int realtimeLightmapIndex { get; set; } = -1;
        public ReflectionProbeUsage reflectionProbeUsage { get; set; } = ReflectionProbeUsage.BlendProbes;
        public Transform probeAnchor { get; set; }

        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set
            {
                Material[] a = m_Materials.Length > 0 ? (Material[])m_Materials.Clone() : new Material[1];
                a[0] = value;
                m_Materials = a;
            }
        }
        public Material[] sharedMaterials
        {
            get { return (Material[])m_Materials.Clone(); }
            set { m_Materials = value == null ? new Material[0] : (Material[])value.Clone(); }
        }
        // Reading material(s) replaces the shared ones by copies that this renderer owns, as Unity does.
        public Material material
        {
            get { return m_Materials.Length > 0 ? Instance(0) : null; }
            set { sharedMaterial = value; }
        }
        public Material[] materials
        {
            get { for (int i = 0; i < m_Materials.Length; i++) Instance(i); return (Material[])m_Materials.Clone(); }
            set { sharedMaterials = value; }
        }
        Material Instance(int i)
        {
            Material m = m_Materials[i];
            if (m == null || ReferenceEquals(m.m_Owner, this)) return m;
            var copy = new Material(m) { name = m.name + " (Instance)", m_Owner = this };
            Material[] a = (Material[])m_Materials.Clone();
            a[i] = copy;
            m_Materials = a;
            return copy;
        }

        // World box of the MeshFilter's mesh bounds (8 corners through the transform); a point box without a mesh.
        public Bounds bounds
        {
            get
            {
                MeshFilter mf = GetComponent<MeshFilter>();
                Mesh mesh = mf != null ? mf.sharedMesh : null;
                if (mesh == null) return new Bounds(transform.position, Vector3.zero);
                Matrix4x4 m = transform.localToWorldMatrix;
                Vector3 c = mesh.bounds.center, e = mesh.bounds.extents;
                Bounds w = new Bounds(m.MultiplyPoint3x4(c - e), Vector3.zero);
                for (int i = 1; i < 8; i++)
                    w.Encapsulate(m.MultiplyPoint3x4(c + new Vector3((i & 1) != 0 ? e.x : -e.x, (i & 2) != 0 ? e.y : -e.y, (i & 4) != 0 ? e.z : -e.z)));
                return w;
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class Material : Object
    {
        internal Renderer m_Owner;
        readonly Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
        readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        readonly Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();
        readonly Dictionary<string, Vector2> m_Scales = new Dictionary<string, Vector2>();
        readonly Dictionary<string, Vector2> m_Offsets = new Dictionary<string, Vector2>();

        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            m_Colors = new Dictionary<string, Color>(source.m_Colors);
            m_Floats = new Dictionary<string, float>(source.m_Floats);
            m_Textures = new Dictionary<string, Texture>(source.m_Textures);
            m_Scales = new Dictionary<string, Vector2>(source.m_Scales);
            m_Offsets = new Dictionary<string, Vector2>(source.m_Offsets);
        }
        internal override Object CloneAsset() { return new Material(this); }

        public Shader shader { get; set; }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }
        public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }

        string ShaderName { get { return shader != null ? shader.name : ""; } }

        // Properties a shader declares without anything set yet (the common built-in shaders).
        bool Declares(string p)
        {
            string s = ShaderName;
            switch (p)
            {
                case "_Color": case "_MainTex": return true;
                case "_BumpMap": return s == "Standard" || s.Contains("Bump");
                case "_Glossiness": case "_Metallic": return s == "Standard";
                case "_Illum": return s.Contains("Self-Illumin");
                case "_TintColor": return s.Contains("Particles");
                default: return false;
            }
        }
        /// <summary>
        /// HasProperty here is true for the fixed list in Declares, which is matched on the
        /// shader's name only, and for any name set through SetColor, SetFloat or SetTexture. Unity
        /// instead checks whether the shader itself has the property, so in Unity setting a value
        /// does not make HasProperty true.
        /// </summary>
        public bool HasProperty(string name)
        {
            return Declares(name) || m_Colors.ContainsKey(name) || m_Floats.ContainsKey(name) || m_Textures.ContainsKey(name);
        }

        public void SetColor(string name, Color value) { m_Colors[name] = value; }
        public Color GetColor(string name)
        {
            if (m_Colors.TryGetValue(name, out Color c)) return c;
            if (name == "_TintColor") return new Color(0.5f, 0.5f, 0.5f, 0.5f);
            return name == "_Color" ? Color.white : new Color(0f, 0f, 0f, 0f);
        }
        public void SetFloat(string name, float value) { m_Floats[name] = value; }
        public float GetFloat(string name)
        {
            if (m_Floats.TryGetValue(name, out float f)) return f;
            return name == "_Glossiness" && ShaderName == "Standard" ? 0.5f : 0f;
        }
        public void SetTexture(string name, Texture value) { m_Textures[name] = value; }
        public Texture GetTexture(string name) { return m_Textures.TryGetValue(name, out Texture t) ? t : null; }
        public void SetTextureScale(string name, Vector2 value) { m_Scales[name] = value; }
        public Vector2 GetTextureScale(string name) { return m_Scales.TryGetValue(name, out Vector2 v) ? v : Vector2.one; }
        public void SetTextureOffset(string name, Vector2 value) { m_Offsets[name] = value; }
        public Vector2 GetTextureOffset(string name) { return m_Offsets.TryGetValue(name, out Vector2 v) ? v : Vector2.zero; }
    }

    public sealed class Shader : Object
    {
        static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();
        Shader() { }
        // Every name is found; one Shader per name, so shaders compare by reference.
        public static Shader Find(string name)
        {
            if (name == null) return null;
            // Unity's Shader.Find returns null for a name it cannot find. Here any non-null name
            // makes and caches a new Shader, so a name that matches no real shader still gives a
            // non-null shader.
            if (!s_Shaders.TryGetValue(name, out Shader s)) s_Shaders[name] = s = new Shader { name = name };
            return s;
        }
    }

    public class Texture : Object
    {
        protected Texture() { }
        public virtual int width { get { return 0; } }
        public virtual int height { get { return 0; } }
    }

    public class Texture2D : Texture
    {
        int m_Width, m_Height;
        Color[] m_Pixels;  // allocated on the first SetPixel; until then every pixel is white
        static Texture2D s_White;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            m_Width = Math.Max(0, width);
            m_Height = Math.Max(0, height);
        }
        internal override Object CloneAsset()
        {
            var t = new Texture2D(m_Width, m_Height) { name = name };
            t.m_Pixels = (Color[])m_Pixels?.Clone();
            return t;
        }

        public override int width { get { return m_Width; } }
        public override int height { get { return m_Height; } }
        public static Texture2D whiteTexture { get { return s_White ?? (s_White = new Texture2D(4, 4) { name = "UnityWhite" }); } }

        public Color GetPixel(int x, int y)
        {
            if (m_Pixels == null) return Color.white;
            // Out-of-range coordinates repeat, as Unity's default wrap mode (Repeat) has them.
            x = (x % m_Width + m_Width) % m_Width;
            y = (y % m_Height + m_Height) % m_Height;
            return m_Pixels[y * m_Width + x];
        }
        public void SetPixel(int x, int y, Color color)
        {
            if (x < 0 || y < 0 || x >= m_Width || y >= m_Height) return;
            if (m_Pixels == null) { m_Pixels = new Color[m_Width * m_Height]; Array.Fill(m_Pixels, Color.white); }
            m_Pixels[y * m_Width + x] = color;
        }
        /// <summary>
        /// Apply has an empty body in this stub. SetPixel writes can be read back at once, and
        /// makeNoLongerReadable is ignored, so GetPixel keeps working afterwards. In Unity, Apply
        /// uploads the pixels to the GPU, and makeNoLongerReadable true frees the copy that the CPU
        /// can read.
        /// </summary>
        public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false) { }
        /// <summary>
        /// Resize always returns true and sets every pixel back to white, because m_Pixels becomes
        /// null. In Unity the pixels of a resized texture are left undefined.
        /// </summary>
        public bool Resize(int width, int height)
        {
            m_Width = Math.Max(0, width);
            m_Height = Math.Max(0, height);
            m_Pixels = null;
            return true;
        }

        // A real RGBA8 PNG of the pixels (row 0 of the texture is the bottom row of the image).
        public byte[] EncodeToPNG()
        {
            var ms = new MemoryStream();
            ms.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A });
            var ihdr = new byte[13];
            WriteBE(ihdr, 0, m_Width); WriteBE(ihdr, 4, m_Height);
            ihdr[8] = 8; ihdr[9] = 6;
            WriteChunk(ms, "IHDR", ihdr);
            var z = new MemoryStream();
            using (var zs = new ZLibStream(z, CompressionLevel.Fastest, true))
            {
                var row = new byte[1 + m_Width * 4];
                for (int y = m_Height - 1; y >= 0; y--)
                {
                    for (int x = 0; x < m_Width; x++)
                    {
                        Color c = m_Pixels == null ? Color.white : m_Pixels[y * m_Width + x];
                        int o = 1 + x * 4;
                        row[o] = ToByte(c.r); row[o + 1] = ToByte(c.g); row[o + 2] = ToByte(c.b); row[o + 3] = ToByte(c.a);
                    }
                    zs.Write(row, 0, row.Length);
                }
            }
            WriteChunk(ms, "IDAT", z.ToArray());
            WriteChunk(ms, "IEND", new byte[0]);
            return ms.ToArray();
        }

        // A blank texture of the size the PNG or JPEG header gives (8x8 when the bytes are no such image).
        internal static Texture2D BlankFromImageBytes(byte[] data)
        {
            int w = 8, h = 8;
            if (data != null) ImageSize(data, ref w, ref h);
            return new Texture2D(w, h);
        }

        static void ImageSize(byte[] d, ref int w, ref int h)
        {
            if (d.Length >= 24 && d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G')
            {
                w = ReadBE(d, 16); h = ReadBE(d, 20);
                return;
            }
            if (d.Length < 4 || d[0] != 0xFF || d[1] != 0xD8) return;
            int i = 2;
            while (i + 3 < d.Length)
            {
                if (d[i] != 0xFF) { i++; continue; }
                byte m = d[i + 1];
                if (m == 0xFF) { i++; continue; }
                if (m == 0x01 || (m >= 0xD0 && m <= 0xD9)) { i += 2; continue; }
                int len = (d[i + 2] << 8) | d[i + 3];
                bool sof = m >= 0xC0 && m <= 0xCF && m != 0xC4 && m != 0xC8 && m != 0xCC;
                if (sof && i + 8 < d.Length)
                {
                    h = (d[i + 5] << 8) | d[i + 6];
                    w = (d[i + 7] << 8) | d[i + 8];
                    return;
                }
                i += 2 + len;
            }
        }

        static byte ToByte(float f) { return (byte)Math.Round(Math.Min(Math.Max(f, 0f), 1f) * 255f); }
        static int ReadBE(byte[] b, int o) { return (b[o] << 24) | (b[o + 1] << 16) | (b[o + 2] << 8) | b[o + 3]; }
        static void WriteBE(byte[] b, int o, int v) { b[o] = (byte)(v >> 24); b[o + 1] = (byte)(v >> 16); b[o + 2] = (byte)(v >> 8); b[o + 3] = (byte)v; }

        static uint[] s_Crc;
        static void WriteChunk(Stream s, string type, byte[] data)
        {
            var len = new byte[4];
            WriteBE(len, 0, data.Length);
            s.Write(len);
            byte[] td = new byte[4 + data.Length];
            Encoding.ASCII.GetBytes(type, 0, 4, td, 0);
            Buffer.BlockCopy(data, 0, td, 4, data.Length);
            s.Write(td);
            if (s_Crc == null)
            {
                s_Crc = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    s_Crc[n] = c;
                }
            }
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in td) crc = s_Crc[(crc ^ b) & 0xFF] ^ (crc >> 8);
            var cb = new byte[4];
            WriteBE(cb, 0, (int)(crc ^ 0xFFFFFFFFu));
            s.Write(cb);
        }
    }

    public class RenderTexture : Texture
    {
        readonly int m_Width, m_Height;
        /// <summary>
        /// The depth argument is ignored, since nothing is rendered. In Unity it sets the number of
        /// bits in the depth buffer.
        /// </summary>
        public RenderTexture(int width, int height, int depth) { m_Width = width; m_Height = height; }
        public override int width { get { return m_Width; } }
        public override int height { get { return m_Height; } }
    }

    public enum TextureFormat { RGB24 = 3, RGBA32 = 4, DXT1 = 10 }

    public class Sprite : Object { }

    public class Mesh : Object
    {
        internal MeshFilter m_Owner;
        Vector3[] m_Vertices = new Vector3[0];
        Vector3[] m_Normals = new Vector3[0];
        Vector2[] m_Uv = new Vector2[0];
        int[][] m_SubMeshes = { new int[0] };

        public Mesh() { }
        internal Mesh(Mesh src)
        {
            name = src.name;
            m_Vertices = src.m_Vertices; m_Normals = src.m_Normals; m_Uv = src.m_Uv;  // arrays are never written in place
            m_SubMeshes = src.m_SubMeshes;
            bounds = src.bounds;
        }
        internal override Object CloneAsset() { return new Mesh(this); }

        // Assigning vertices recalculates the bounds, as Unity does.
        public Vector3[] vertices { get { return (Vector3[])m_Vertices.Clone(); } set { m_Vertices = Copy(value); RecalculateBounds(); } }
        public Vector3[] normals { get { return (Vector3[])m_Normals.Clone(); } set { m_Normals = Copy(value); } }
        public Vector2[] uv { get { return (Vector2[])m_Uv.Clone(); } set { m_Uv = Copy(value); } }
        /// <summary>
        /// Indices are stored without checking them against vertexCount. Unity refuses a triangle
        /// array whose indices point past the vertices and logs an error.
        /// </summary>
        public int[] triangles { get { return m_SubMeshes.SelectMany(t => t).ToArray(); } set { m_SubMeshes = new[] { Copy(value) }; } }
        public int vertexCount { get { return m_Vertices.Length; } }
        public int subMeshCount { get { return m_SubMeshes.Length; } }
        public Bounds bounds { get; set; }

        static T[] Copy<T>(T[] a) { return a == null ? new T[0] : (T[])a.Clone(); }

        public int[] GetTriangles(int submesh)
        {
            if (submesh < 0 || submesh >= m_SubMeshes.Length) { Debug.LogError("Failed getting triangles. Submesh index is out of bounds."); return new int[0]; }
            return (int[])m_SubMeshes[submesh].Clone();
        }
        public void Clear()
        {
            m_Vertices = new Vector3[0]; m_Normals = new Vector3[0]; m_Uv = new Vector2[0];
            m_SubMeshes = new[] { new int[0] };
            bounds = new Bounds(Vector3.zero, Vector3.zero);
        }
        public void RecalculateBounds()
        {
            if (m_Vertices.Length == 0) { bounds = new Bounds(Vector3.zero, Vector3.zero); return; }
            Bounds b = new Bounds(m_Vertices[0], Vector3.zero);
            foreach (Vector3 v in m_Vertices) b.Encapsulate(v);
            bounds = b;
        }
        // Sum of the (area-weighted) normals of the triangles using each vertex.
        public void RecalculateNormals()
        {
            var n = new Vector3[m_Vertices.Length];
            foreach (int[] t in m_SubMeshes)
                for (int i = 0; i + 2 < t.Length; i += 3)
                {
                    Vector3 f = Vector3.Cross(m_Vertices[t[i + 1]] - m_Vertices[t[i]], m_Vertices[t[i + 2]] - m_Vertices[t[i]]);
                    n[t[i]] += f; n[t[i + 1]] += f; n[t[i + 2]] += f;
                }
            for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
            m_Normals = n;
        }

        internal static Mesh UnitCube(string name)
        {
            var v = new List<Vector3>(); var nr = new List<Vector3>(); var uv = new List<Vector2>(); var tr = new List<int>();
            Vector3[] axes = { Vector3.right, Vector3.left, Vector3.up, Vector3.down, Vector3.forward, Vector3.back };
            foreach (Vector3 n in axes)
            {
                Vector3 a = new Vector3(n.y, n.z, n.x), b = Vector3.Cross(n, a);
                int s = v.Count;
                v.Add((n - a - b) * 0.5f); v.Add((n + a - b) * 0.5f); v.Add((n + a + b) * 0.5f); v.Add((n - a + b) * 0.5f);
                for (int k = 0; k < 4; k++) nr.Add(n);
                uv.Add(new Vector2(0, 0)); uv.Add(new Vector2(1, 0)); uv.Add(new Vector2(1, 1)); uv.Add(new Vector2(0, 1));
                tr.AddRange(new[] { s, s + 1, s + 2, s, s + 2, s + 3 });
            }
            return new Mesh { name = name, vertices = v.ToArray(), normals = nr.ToArray(), uv = uv.ToArray(), triangles = tr.ToArray() };
        }
    }

    public class MeshFilter : Component
    {
        Mesh m_Mesh;
        public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; } }
        // The first read copies a mesh this filter does not own (or makes an empty one), as Unity does.
        public Mesh mesh
        {
            get
            {
                if (m_Mesh == null) m_Mesh = new Mesh { m_Owner = this };
                else if (!ReferenceEquals(m_Mesh.m_Owner, this)) m_Mesh = new Mesh(m_Mesh) { name = m_Mesh.name + " Instance", m_Owner = this };
                return m_Mesh;
            }
            set { m_Mesh = value; if (value != null) value.m_Owner = this; }
        }
    }

    // Looks down its +Z; screen coordinates are pixels from the bottom-left corner, z the distance along forward.
    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
        public RenderTexture targetTexture { get; set; }

        public static Camera main { get { return Engine.ActiveComponents<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera")); } }
        public static Camera[] allCameras { get { return Engine.ActiveComponents<Camera>().ToArray(); } }

        Rect PixelRect()
        {
            float w = targetTexture != null ? targetTexture.width : Screen.width;
            float h = targetTexture != null ? targetTexture.height : Screen.height;
            Rect r = rect;
            return new Rect(r.x * w, r.y * h, r.width * w, r.height * h);
        }
        // Half extents of the view at distance 1 (perspective) or at any distance (orthographic).
        Vector2 HalfView()
        {
            Rect p = PixelRect();
            float aspect = p.height > 0 ? p.width / p.height : 1f;
            float hy = orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector2(hy * aspect, hy);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 q = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            Vector2 half = HalfView();
            float d = orthographic ? 1f : q.z;
            if (d == 0f) d = 1e-6f;
            Rect p = PixelRect();
            float nx = q.x / (d * half.x), ny = q.y / (d * half.y);
            return new Vector3(p.x + (nx + 1f) * 0.5f * p.width, p.y + (ny + 1f) * 0.5f * p.height, q.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Rect p = PixelRect();
            Vector2 half = HalfView();
            float nx = p.width > 0 ? (position.x - p.x) / p.width * 2f - 1f : 0f;
            float ny = p.height > 0 ? (position.y - p.y) / p.height * 2f - 1f : 0f;
            float d = orthographic ? 1f : position.z;
            Vector3 local = new Vector3(nx * half.x * d, ny * half.y * d, position.z);
            return transform.position + transform.rotation * local;
        }

        // From the near plane, through the screen point.
        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 origin = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            Vector3 dir = orthographic ? transform.forward : origin - transform.position;
            return new Ray(origin, dir);
        }
    }

    public class Light : Behaviour
    {
        public Color color { get; set; } = Color.white;
        public float intensity { get; set; } = 1f;
        public float shadowStrength { get; set; } = 1f;
    }

    public class Skybox : Behaviour
    {
        public Material material { get; set; }
    }

    public static class RenderSettings
    {
        public static bool fog { get; set; }
        public static Color fogColor { get; set; } = new Color(0.5f, 0.5f, 0.5f, 1f);
        public static float fogStartDistance { get; set; }
        public static float fogEndDistance { get; set; } = 300f;
        public static Color ambientLight { get; set; } = new Color(0.2f, 0.2f, 0.2f, 1f);
        public static Material skybox { get; set; }
    }

    public static class LightmapSettings
    {
        static LightmapData[] s_Lightmaps = new LightmapData[0];
        public static LightmapData[] lightmaps
        {
            get { return (LightmapData[])s_Lightmaps.Clone(); }
            set { s_Lightmaps = value == null ? new LightmapData[0] : (LightmapData[])value.Clone(); }
        }
    }

    public class LightmapData
    {
        public Texture2D lightmapColor { get; set; }
        public Texture2D lightmapDir { get; set; }
    }

    public enum LightmapsMode { NonDirectional = 0, CombinedDirectional = 1, SeparateDirectional = 2 }

    public static class QualitySettings
    {
        internal static int level = 3;
        /// <summary>
        /// Only the index is recorded, and applyExpensiveChanges is ignored. No other setting
        /// changes, whereas Unity applies the whole quality preset at that index.
        /// </summary>
        public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) { level = index; }
    }

    public class Projector : Behaviour { }

    public class TextMesh : Component
    {
        public string text { get; set; } = "";
        public float characterSize { get; set; } = 1f;
    }

    public class Font : Object { }

    // Play runs for `duration` seconds of game time; isPlaying is true meanwhile.
    public class ParticleSystem : Component
    {
        internal float duration = 1f;
        float m_End = float.NegativeInfinity;
        public bool isPlaying { get { return Time.time < m_End; } }
        public void Play() { Play(true); }
        /// <summary>
        /// withChildren and looping both have no effect here: isPlaying turns false duration
        /// seconds after every Play. Unity also plays child systems when withChildren is true, and
        /// keeps a looping system playing until it is stopped.
        /// </summary>
        public void Play(bool withChildren) { m_End = Time.time + duration; }
    }

    // A stand-in bundle: LoadAsset gives a blank placeholder of the asked type named after the asset
    // (made once per name and type). When the bundle's data is a text manifest ("name" or "name|Type"
    // a line), Contains answers from it and untyped loads take the type given there. A prefab's own
    // scripts follow as "|Script field=asset,asset …" (the named assets are this bundle's).
    public class AssetBundle : Object
    {
        readonly Dictionary<string, string> m_Names;
        readonly Dictionary<string, string[]> m_Scripts = new Dictionary<string, string[]>();
        readonly Dictionary<(string, Type), Object> m_Loaded = new Dictionary<(string, Type), Object>();
        bool m_Unloaded;

        internal AssetBundle(string name, byte[] data = null)
        {
            this.name = name ?? "";
            if (data == null || data.Length == 0 || Array.IndexOf(data, (byte)0) >= 0) return;
            m_Names = new Dictionary<string, string>();
            foreach (string line in Encoding.UTF8.GetString(data).Split('\n'))
            {
                string l = line.Trim().TrimStart('\uFEFF');
                if (l.Length == 0 || l.StartsWith("#")) continue;
                string[] parts = l.Split('|');
                m_Names[parts[0].Trim()] = parts.Length > 1 ? parts[1].Trim() : "";
                if (parts.Length > 2) m_Scripts[parts[0].Trim()] = parts.Skip(2).ToArray();
            }
        }

        /// <summary>
        /// With no text manifest (m_Names is null), Contains is true for every name until Unload.
        /// Unity answers from the assets the bundle really holds.
        /// </summary>
        public bool Contains(string name) { return !m_Unloaded && (m_Names == null || m_Names.ContainsKey(name)); }

        public Object LoadAsset(string name) { return LoadAsset(name, typeof(Object)); }
        /// <summary>
        /// A name the bundle does not list still gives a placeholder, not null as in Unity. Null
        /// comes back only for an unloaded bundle, a null name, or a type that Placeholder cannot
        /// build or find on its cube.
        /// </summary>
        public Object LoadAsset(string name, Type type)
        {
            if (m_Unloaded) { Debug.LogError("AssetBundle '" + this.name + "' has been unloaded; can't load " + name); return null; }
            if (name == null) return null;
            if (type == null || type == typeof(Object)) type = GuessType(name);
            if (!m_Loaded.TryGetValue((name, type), out Object asset) || asset == null)
            {
                m_Loaded[(name, type)] = asset = Placeholder(name, type);
                if (asset is GameObject go && m_Scripts.TryGetValue(name, out string[] scripts)) AddScripts(go, scripts);
            }
            return asset;
        }

        void AddScripts(GameObject go, string[] scripts)
        {
            foreach (string script in scripts)
            {
                string[] w = script.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                Type t = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(w[0])).First(k => k != null);
                Component c = go.AddComponent(t);
                foreach (string fv in w.Skip(1))
                {
                    System.Reflection.FieldInfo f = t.GetField(fv.Substring(0, fv.IndexOf('=')));
                    Type et = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType;
                    object[] v = fv.Substring(fv.IndexOf('=') + 1).Split(',').Select(n => typeof(Object).IsAssignableFrom(et) ? LoadAsset(n, et) : Convert.ChangeType(n, et, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
                    Array a = Array.CreateInstance(et, v.Length);
                    Array.Copy(v, a, v.Length);
                    f.SetValue(c, f.FieldType.IsArray ? a : v[0]);
                }
            }
        }
        public AssetBundleRequest LoadAssetAsync(string name, Type type)
        {
            // The request is already done when it is returned, with the asset loaded at once. In
            // Unity an async load completes on a later frame.
            var r = new AssetBundleRequest { asset = LoadAsset(name, type) };
            r.m_Done = true;
            return r;
        }
        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects) foreach (Object o in m_Loaded.Values) DestroyImmediate(o, true);
            m_Loaded.Clear();
            m_Unloaded = true;
        }

        Type GuessType(string name)
        {
            if (m_Names != null && m_Names.TryGetValue(name, out string t) && t != "")
            {
                Type k = typeof(Object).Assembly.GetType("UnityEngine." + t) ?? typeof(Object).Assembly.GetType(t);
                if (k != null) return k;
            }
            string n = name.ToLowerInvariant();
            string ext = Path.GetExtension(n);
            if (ext == ".png" || ext == ".jpg" || ext == ".jpeg" || ext == ".tga" || ext == ".psd" || n.Contains("ico"))
                return typeof(Texture2D);
            if (ext == ".mat") return typeof(Material);
            return typeof(GameObject);
        }

        static Object Placeholder(string assetName, Type type)
        {
            string n = assetName.Contains('/') ? Path.GetFileNameWithoutExtension(assetName) : assetName;
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                var go = new GameObject(n);
                go.AddComponent<MeshFilter>().sharedMesh = Mesh.UnitCube(n);
                go.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard")) { name = n };
                go.AddComponent<BoxCollider>();
                Engine.MakeAsset(go);
                return type == typeof(GameObject) ? go : go.GetComponent(type);
            }
            if (type == typeof(Material)) return new Material(Shader.Find("Standard")) { name = n };
            if (type == typeof(Texture) || type == typeof(Texture2D)) return new Texture2D(2, 2) { name = n };
            if (type == typeof(Mesh)) return Mesh.UnitCube(n);
            if (type == typeof(Shader)) return Shader.Find(n);
            if (typeof(Object).IsAssignableFrom(type) && !type.IsAbstract)
            {
                try { var o = (Object)Activator.CreateInstance(type, true); o.name = n; return o; }
                catch (MissingMethodException) { }
            }
            return null;
        }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        /// <summary>
        /// Every Gizmos draw call has an empty body here, so nothing is drawn. Unity draws them in
        /// the editor's Scene view.
        /// </summary>
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawRay(Vector3 from, Vector3 direction) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    public class Display
    {
        Display() { }
        public static Display main { get; } = new Display();
        public int systemWidth { get { return Screen.currentResolution.width; } }
        public int systemHeight { get { return Screen.currentResolution.height; } }
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off = 0, On = 1 }
    public enum ReflectionProbeUsage { Off = 0, BlendProbes = 1, BlendProbesAndSkybox = 2 }
}
