// Stand-in for Unity's textures, materials and shaders. A Texture2D holds a real RGBA32 pixel
// buffer, pinned for its life so that GetNativeTexturePtr can hand it to a native plug-in that
// writes into it; the buffer is both the CPU copy and the "GPU" one, so Apply has nothing to upload.
// The width and height (two ints) stand just before the pixels, for the plug-in to read.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, BGRA32 = 14 }

    public enum FilterMode { Point, Bilinear, Trilinear }

    public enum TextureWrapMode { Repeat, Clamp, Mirror, MirrorOnce }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; }
        public virtual IntPtr GetNativeTexturePtr() { return IntPtr.Zero; }
    }

    public sealed class Texture2D : Texture
    {
        [NonSerialized] private byte[] pixels;
        private int w, h;
        private const int Header = 8;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height, textureFormat, mipChain, false) { }

        /// <summary>
        /// mipChain and linear are ignored, so there is one level and no colour-space choice,
        /// unlike Unity.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear)
        {
            format = textureFormat;
            name = "";
            Allocate(width, height);
        }

        private void Allocate(int width, int height)
        {
            w = Math.Max(1, width);
            h = Math.Max(1, height);
            // The buffer is always four bytes a pixel, whatever the format. Unity stores pixels in
            // the format asked for, so its raw data size differs for formats other than the 32-bit
            // ones.
            pixels = GC.AllocateArray<byte>(Header + w * h * 4, pinned: true);
            BitConverter.TryWriteBytes(pixels.AsSpan(0, 4), w);
            BitConverter.TryWriteBytes(pixels.AsSpan(4, 4), h);
        }

        private byte[] Pixels { get { if (pixels == null) Allocate(w, h); return pixels; } }

        public override int width { get { return w; } set { } }
        public override int height { get { return h; } set { } }
        public TextureFormat format { get; private set; }

        public override IntPtr GetNativeTexturePtr() { return Marshal.UnsafeAddrOfPinnedArrayElement(Pixels, Header); }

        private int Index(int x, int y)
        {
            if (wrapMode == TextureWrapMode.Repeat)
            {
                x = ((x % w) + w) % w;
                y = ((y % h) + h) % h;
            }
            else
            {
                x = Mathf.Clamp(x, 0, w - 1);
                y = Mathf.Clamp(y, 0, h - 1);
            }
            return Header + (y * w + x) * 4;
        }

        public Color32 GetPixel32(int x, int y) { int i = Index(x, y); byte[] p = Pixels; return new Color32(p[i], p[i + 1], p[i + 2], p[i + 3]); }
        public Color GetPixel(int x, int y) { return GetPixel32(x, y); }

        public void SetPixel(int x, int y, Color color)
        {
            if (x < 0 || y < 0 || x >= w || y >= h) return;
            Color32 c = color;
            int i = Header + (y * w + x) * 4;
            byte[] p = Pixels;
            p[i] = c.r; p[i + 1] = c.g; p[i + 2] = c.b; p[i + 3] = c.a;
        }

        public Color[] GetPixels() { return GetPixels(0, 0, w, h); }

        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            Color[] result = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++) result[j * blockWidth + i] = GetPixel(x + i, y + j);
            return result;
        }

        public Color32[] GetPixels32() { return GetPixels().Select(c => (Color32)c).ToArray(); }

        public void SetPixels(Color[] colors) { SetPixels(0, 0, w, h, colors); }

        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            if (colors == null || colors.Length < blockWidth * blockHeight) throw new ArgumentException("Array size must be at least width*height");
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++) SetPixel(x + i, y + j, colors[j * blockWidth + i]);
        }

        public void SetPixels32(Color32[] colors) { SetPixels(colors.Select(c => (Color)c).ToArray()); }

        /// <summary>A copy of the RGBA32 pixels, rows from the bottom up.</summary>
        public byte[] GetRawTextureData() { return Pixels.AsSpan(Header).ToArray(); }

        public void LoadRawTextureData(byte[] data)
        {
            if (data == null || data.Length < Pixels.Length - Header) throw new UnityException("LoadRawTextureData: not enough data provided (will result in overread).");
            Buffer.BlockCopy(data, 0, Pixels, Header, Pixels.Length - Header);
        }

        public void Apply() { }
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable = false) { }

        public bool Resize(int width, int height)
        {
            Allocate(width, height);
            return true;
        }
    }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message) { }
    }

    public sealed class Shader : Object
    {
        private static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

        public static Shader Find(string name)
        {
            // Any name gives a shader here, created on first use. Unity returns null for a shader
            // it cannot find.
            if (!shaders.TryGetValue(name, out Shader s)) shaders[name] = s = new Shader { name = name };
            return s;
        }
    }

    public class Material : Object
    {
        [Serializable]
        private sealed class Property
        {
            public string name;
            public Vector4 value;
            public Texture texture;
        }

        [SerializeField] private List<Property> properties = new List<Property>();

        public Material(Shader shader) { this.shader = shader; name = ""; }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            properties = source.properties.Select(p => new Property { name = p.name, value = p.value, texture = p.texture }).ToList();
        }

        private Material() { }

        public Shader shader { get; set; }
        public int renderQueue { get; set; } = -1;
        public Color color { get { return HasProperty("_Color") ? GetColor("_Color") : Color.white; } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

        private Property Get(string n) { return properties.FirstOrDefault(p => p.name == n); }

        private Property Put(string n)
        {
            Property p = Get(n);
            if (p == null) properties.Add(p = new Property { name = n });
            return p;
        }

        public bool HasProperty(string n) { return Get(n) != null; }
        public void SetFloat(string n, float value) { Put(n).value = new Vector4(value, 0f, 0f, 0f); }
        public float GetFloat(string n) { Property p = Get(n); return p == null ? 0f : p.value.x; }
        public void SetInt(string n, int value) { SetFloat(n, value); }
        public int GetInt(string n) { return (int)GetFloat(n); }
        public void SetColor(string n, Color value) { Put(n).value = value; }
        public Color GetColor(string n) { Property p = Get(n); return p == null ? default : (Color)p.value; }
        public void SetVector(string n, Vector4 value) { Put(n).value = value; }
        public void SetTexture(string n, Texture value) { Put(n).texture = value; }
        public Texture GetTexture(string n) { return Get(n)?.texture; }

        // Unity fills <texture>_TexelSize with (1/width, 1/height, width, height).
        public Vector4 GetVector(string n)
        {
            Property p = Get(n);
            if (p != null) return p.value;
            Texture t = n.EndsWith("_TexelSize") ? GetTexture(n.Substring(0, n.Length - "_TexelSize".Length)) : null;
            return t == null ? Vector4.zero : new Vector4(1f / t.width, 1f / t.height, t.width, t.height);
        }
    }
}
