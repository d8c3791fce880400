// Stand-in for the Unity engine: assets and render components. Nothing is drawn; they hold the state scripts set and read.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12, BGRA32 = 14 }

    public class Texture : Object
    {
        protected int m_Width = 2, m_Height = 2;
        protected internal Texture() { }
        public virtual int width { get { return m_Width; } set { m_Width = value; } }
        public virtual int height { get { return m_Height; } set { m_Height = value; } }
    }

    public sealed class Texture2D : Texture
    {
        byte[] m_Data;
        internal Texture2D() { }
        public Texture2D(int width, int height) { m_Width = width; m_Height = height; }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height) { format = textureFormat; }
        public TextureFormat format { get; private set; } = TextureFormat.RGBA32;

        /// <summary>Reads the size from PNG or JPEG data and keeps the bytes; false (and an 8x8 texture) when the data is no image, as Unity does.</summary>
        public bool LoadImage(byte[] data)
        {
            int w, h;
            if (data == null || !ReadSize(data, out w, out h)) { m_Width = m_Height = 8; m_Data = null; return false; }
            m_Width = w; m_Height = h; m_Data = (byte[])data.Clone();
            return true;
        }
        public byte[] EncodeToPNG() { return m_Data != null && IsPng(m_Data) ? (byte[])m_Data.Clone() : null; }

        static bool IsPng(byte[] d) { return d.Length > 24 && d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G'; }
        static bool ReadSize(byte[] d, out int w, out int h)
        {
            w = h = 0;
            if (IsPng(d)) { w = d[16] << 24 | d[17] << 16 | d[18] << 8 | d[19]; h = d[20] << 24 | d[21] << 16 | d[22] << 8 | d[23]; return w > 0 && h > 0; }
            if (d.Length > 4 && d[0] == 0xFF && d[1] == 0xD8)
                for (int i = 2; i + 9 < d.Length;)
                {
                    if (d[i] != 0xFF) { i++; continue; }
                    int marker = d[i + 1], len = d[i + 2] << 8 | d[i + 3];
                    if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                    { h = d[i + 5] << 8 | d[i + 6]; w = d[i + 7] << 8 | d[i + 8]; return w > 0 && h > 0; }
                    i += 2 + len;
                }
            return false;
        }
    }

    public sealed class Sprite : Object
    {
        internal Sprite() { rect = new Rect(0, 0, 1, 1); pivot = new Vector2(0.5f, 0.5f); }
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect, pivot = pivot, name = texture != null ? texture.name : "" };
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> m_Props = new Dictionary<string, object>();
        internal Material() { }
        public Material(Material source) { name = source.name; foreach (var kv in source.m_Props) m_Props[kv.Key] = kv.Value; }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        T Get<T>(string key, T def) { object v; return m_Props.TryGetValue(key, out v) && v is T t ? t : def; }
        public void SetFloat(string name, float value) { m_Props[name] = value; }
        public float GetFloat(string name) { return Get(name, 0f); }
        public void SetColor(string name, Color value) { m_Props[name] = value; }
        public Color GetColor(string name) { return Get(name, Color.white); }
        public void SetTextureOffset(string name, Vector2 value) { m_Props[name + "_ST_offset"] = value; }
        public Vector2 GetTextureOffset(string name) { return Get(name + "_ST_offset", Vector2.zero); }
        internal override Object CloneAsset() { return new Material(this); }
    }

    public class Renderer : Component
    {
        Material[] m_Materials = new Material[0];
        bool m_InstancedMaterial;
        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public Material sharedMaterial { get { return m_Materials.Length > 0 ? m_Materials[0] : null; } set { m_Materials = new[] { value }; m_InstancedMaterial = false; } }
        /// <summary>As in Unity: the first read gives this renderer its own copy of the shared material.</summary>
        public Material material
        {
            get
            {
                if (!m_InstancedMaterial)
                {
                    m_Materials = m_Materials.Length == 0 ? new[] { new Material { name = name + " (Instance)" } } : Array.ConvertAll(m_Materials, m => m == null ? null : new Material(m) { name = m.name + " (Instance)" });
                    m_InstancedMaterial = true;
                }
                return m_Materials[0];
            }
            set { sharedMaterial = value; m_InstancedMaterial = true; }
        }
    }

    public class MeshRenderer : Renderer { }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public sealed class Camera : Behaviour
    {
        Matrix4x4? m_Projection;
        public static Camera main
        {
            get { foreach (var o in Object.FindObjectsOfType<Camera>()) if (o.enabled && o.CompareTag("MainCamera")) return o; return null; }
        }
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }
        public float aspect { get { return pixelHeight == 0 ? 1 : (float)pixelWidth / pixelHeight; } }
        public Matrix4x4 projectionMatrix
        {
            get { return m_Projection ?? (orthographic ? Matrix4x4.Ortho(-orthographicSize * aspect, orthographicSize * aspect, -orthographicSize, orthographicSize, nearClipPlane, farClipPlane) : Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane)); }
            set { m_Projection = value; }
        }
        public void ResetProjectionMatrix() { m_Projection = null; }

        // view space looks along -z (the camera's forward is +z in the world); the projection matrix gives normalised device coordinates
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            var v = Quaternion.Inverse(transform.rotation) * (position - transform.position); v.z = -v.z;
            var p = projectionMatrix;
            var x = p.m00 * v.x + p.m01 * v.y + p.m02 * v.z + p.m03; var y = p.m10 * v.x + p.m11 * v.y + p.m12 * v.z + p.m13; var w = p.m30 * v.x + p.m31 * v.y + p.m32 * v.z + p.m33;
            if (Math.Abs(w) < 1e-6f) w = 1e-6f;
            return new Vector3((x / w + 1) / 2, (y / w + 1) / 2, -v.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 position) { var vp = WorldToViewportPoint(position); return new Vector3(vp.x * pixelWidth, vp.y * pixelHeight, vp.z); }
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            // solve the projection for view x, y at view depth -z
            var p = projectionMatrix; float nx = position.x * 2 - 1, ny = position.y * 2 - 1, zv = -position.z;
            float w = p.m32 * zv + p.m33, a = nx * w - p.m02 * zv - p.m03, b = ny * w - p.m12 * zv - p.m13, det = p.m00 * p.m11 - p.m01 * p.m10;
            if (Math.Abs(det) < 1e-12f) det = 1e-12f;
            var view = new Vector3((a * p.m11 - b * p.m01) / det, (p.m00 * b - p.m10 * a) / det, position.z);
            return transform.position + transform.rotation * view;
        }
        public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(new Vector3(position.x / Math.Max(1, pixelWidth), position.y / Math.Max(1, pixelHeight), position.z)); }
        public Ray ScreenPointToRay(Vector3 position)
        {
            var near = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            return new Ray(near, ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane + 1)) - near);
        }
    }
}
