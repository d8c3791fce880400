// Stand-in for the Unity engine: assets and render components. Nothing is drawn; they hold the state scripts set and read.
using System;

namespace UnityEngine
{
    public enum TextureFormat { RGBA32 = 4 }

    public class Texture : Object
    {
        protected int m_Width = 2, m_Height = 2;
        protected internal Texture() { }
        public virtual int width { get { return m_Width; } set { m_Width = value; } }
        public virtual int height { get { return m_Height; } set { m_Height = value; } }
    }

    public sealed class Texture2D : Texture
    {
        internal Texture2D() { }
        public Texture2D(int width, int height) { m_Width = width; m_Height = height; }
        /// <summary>
        /// The format and mip-chain arguments are ignored here and only the size is kept, while
        /// Unity allocates the texture in that format.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height) { }

        /// <summary>Reads the size from PNG or JPEG data; false (and an 8x8 texture) when the data is no image, as Unity does.</summary>
        public bool LoadImage(byte[] data)
        {
            int w, h;
            if (data == null || !ReadSize(data, out w, out h)) { m_Width = m_Height = 8; return false; }
            m_Width = w; m_Height = h;
            return true;
        }

        static bool IsPng(byte[] d) { return d.Length > 24 && d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G'; }
        static bool ReadSize(byte[] d, out int w, out int h)
        {
            w = h = 0;
            // Only the width and height are read from the header and no pixel data is decoded or
            // kept, while Unity decodes the whole image into the texture.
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
        internal Sprite() { }
        /// <summary>The sprite is named after its texture (nothing reads the texture, rect or pivot back).</summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { name = texture != null ? texture.name : "" };
        }
    }

    /// <summary>No script reads a material's properties back, so setting them changes nothing.</summary>
    public class Material : Object
    {
        internal Material() { }
        public void SetFloat(string name, float value) { }
        public void SetTextureOffset(string name, Vector2 value) { }
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public Material material { get; set; }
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
        /// <summary>
        /// Both pixel sizes are always the whole Screen size in this stub, while Unity's follow the
        /// camera's viewport rect.
        /// </summary>
        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }
        public float aspect { get { return pixelHeight == 0 ? 1 : (float)pixelWidth / pixelHeight; } }
        public Matrix4x4 projectionMatrix
        {
            get { return m_Projection ?? (orthographic ? Matrix4x4.Ortho(-orthographicSize * aspect, orthographicSize * aspect, -orthographicSize, orthographicSize, nearClipPlane, farClipPlane) : Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane)); }
            set { m_Projection = value; }
        }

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
