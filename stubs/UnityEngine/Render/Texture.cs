// Stand-in for UnityEngine.Texture, Texture2D, RenderTexture, Cubemap, Sprite and their enums (Unity engine): real pixels in memory, ImageSharp behind EncodeToJPG/EncodeToPNG/LoadImage.
using System;
using System.IO;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.Formats.Jpeg;
using SixLabors.ImageSharp.PixelFormats;

namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureWrapMode { Repeat, Clamp }
    public enum CubemapFace { Unknown = -1, PositiveX, NegativeX, PositiveY, NegativeY, PositiveZ, NegativeZ }

    public class Texture : Object
    {
        protected Texture() { }
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; }

        internal static int Wrap(int v, int size, TextureWrapMode mode)
        {
            if (size <= 0) return 0;
            if (mode == TextureWrapMode.Clamp) return v < 0 ? 0 : v >= size ? size - 1 : v;
            return ((v % size) + size) % size;
        }
    }

    public class Texture2D : Texture
    {
        int _w, _h;
        Color[] _pixels;

        public TextureFormat format { get; private set; }
        public override int width { get { return _w; } set { } }
        public override int height { get { return _h; } set { } }

        Texture2D() : this(1, 1) { for (int i = 0; i < _pixels.Length; i++) _pixels[i] = Color.white; }
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            _w = Math.Max(1, width); _h = Math.Max(1, height); format = textureFormat;
            _pixels = new Color[_w * _h];
            var grey = new Color(0.804f, 0.804f, 0.804f, 1f);
            for (int i = 0; i < _pixels.Length; i++) _pixels[i] = grey;
        }

        public Color GetPixel(int x, int y) { return _pixels[Wrap(y, _h, wrapMode) * _w + Wrap(x, _w, wrapMode)]; }
        public void SetPixel(int x, int y, Color color) { if (x >= 0 && y >= 0 && x < _w && y < _h) _pixels[y * _w + x] = color; }
        public Color[] GetPixels() { return (Color[])_pixels.Clone(); }
        public void SetPixels(Color[] colors)
        {
            if (colors == null || colors.Length < _pixels.Length) throw new ArgumentException("Array size must be at least width*height");
            Array.Copy(colors, _pixels, _pixels.Length);
        }

        public void Apply() { }
        public void Apply(bool updateMipmaps) { }

        public bool Resize(int width, int height) { _w = Math.Max(1, width); _h = Math.Max(1, height); _pixels = new Color[_w * _h]; return true; }

        // No renderer stands behind the screen: the read area reads as plain grey.
        public void ReadPixels(Rect source, int destX, int destY)
        {
            var grey = new Color(0.5f, 0.5f, 0.5f, 1f);
            for (int j = 0; j < (int)source.height; j++) for (int i = 0; i < (int)source.width; i++) SetPixel(destX + i, destY + j, grey);
        }

        Image<Rgba32> ToImage()
        {
            var img = new Image<Rgba32>(_w, _h);
            for (int y = 0; y < _h; y++)
                for (int x = 0; x < _w; x++)
                {
                    Color32 c = _pixels[y * _w + x];
                    img[x, _h - 1 - y] = new Rgba32(c.r, c.g, c.b, c.a);
                }
            return img;
        }

        public byte[] EncodeToJPG() { return EncodeToJPG(75); }
        public byte[] EncodeToJPG(int quality)
        {
            using (var img = ToImage())
            using (var ms = new MemoryStream())
            {
                img.SaveAsJpeg(ms, new JpegEncoder { Quality = Math.Max(1, Math.Min(100, quality)) });
                return ms.ToArray();
            }
        }

        public byte[] EncodeToPNG()
        {
            using (var img = ToImage())
            using (var ms = new MemoryStream()) { img.SaveAsPng(ms); return ms.ToArray(); }
        }

        public bool LoadImage(byte[] data) { return LoadImage(data, false); }
        /// <summary>
        /// markNonReadable is ignored here, so the pixels stay readable; in Unity, passing true
        /// leaves the texture unreadable from script after loading.
        /// </summary>
        public bool LoadImage(byte[] data, bool markNonReadable)
        {
            if (data == null || data.Length == 0) return false;
            Image<Rgba32> img;
            try { img = Image.Load<Rgba32>(data); }
            catch (Exception) { return false; }
            using (img)
            {
                _w = img.Width; _h = img.Height; _pixels = new Color[_w * _h];
                for (int y = 0; y < _h; y++)
                    for (int x = 0; x < _w; x++)
                    {
                        var p = img[x, _h - 1 - y];
                        _pixels[y * _w + x] = new Color32(p.R, p.G, p.B, p.A);
                    }
            }
            return true;
        }
    }

    public class RenderTexture : Texture
    {
        RenderTexture() : this(256, 256, 24) { }
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
        public static RenderTexture active { get; set; }
        /// <summary>
        /// Each call makes a new texture, and ReleaseTemporary does nothing; Unity keeps released
        /// temporaries in a pool and can hand the same one out again.
        /// </summary>
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0) { return new RenderTexture(width, height, depthBuffer); }
        public static void ReleaseTemporary(RenderTexture temp) { }
    }

    public sealed class Cubemap : Texture
    {
        Color[][][] _faces;
        int _mips;

        Cubemap() : this(16, TextureFormat.RGBA32, false) { }
        public Cubemap(int width, TextureFormat textureFormat, bool mipChain)
        {
            this.width = this.height = Math.Max(1, width); format = textureFormat;
            _mips = mipChain ? 1 + (int)Math.Floor(Math.Log(this.width, 2)) : 1;
            _faces = new Color[6][][];
            for (int f = 0; f < 6; f++)
            {
                _faces[f] = new Color[_mips][];
                for (int m = 0; m < _mips; m++) { int s = Math.Max(1, this.width >> m); _faces[f][m] = new Color[s * s]; }
            }
        }

        public TextureFormat format { get; private set; }
        public int mipmapCount { get { return _mips; } }
        public Color[] GetPixels(CubemapFace face, int miplevel = 0) { return (Color[])_faces[(int)face][miplevel].Clone(); }
        public void SetPixels(Color[] colors, CubemapFace face, int miplevel = 0) { Array.Copy(colors, _faces[(int)face][miplevel], Math.Min(colors.Length, _faces[(int)face][miplevel].Length)); }
        public void Apply() { }
        /// <summary>
        /// Empty in this stub; Unity blends the pixels along the edges that neighbouring faces
        /// share.
        /// </summary>
        public void SmoothEdges() { }
    }

    public sealed class Sprite : Object
    {
        Sprite() { texture = new Texture2D(1, 1); rect = new Rect(0, 0, 1, 1); }
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            return new Sprite { texture = texture, rect = rect, name = texture != null ? texture.name : "" };
        }
    }
}
