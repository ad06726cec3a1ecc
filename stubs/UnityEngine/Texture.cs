// Stand-in for UnityEngine.Texture, Texture2D, RenderTexture and Cubemap. Texture2D keeps its pixels (row 0 at the
// bottom, as in Unity), decodes PNG/JPG with StbImageSharp and encodes PNG; a RenderTexture keeps the pixels last
// blitted into it; ReadPixels reads them (or a blank black screen).

namespace UnityEngine
{
    using System;
    using System.IO;
    using System.IO.Compression;
    using StbImageSharp;

    public enum TextureFormat
    {
        Alpha8 = 1,
        ARGB4444 = 2,
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5,
        RGB565 = 7,
        DXT1 = 10,
        DXT5 = 12,
        RGBA4444 = 13,
        BGRA32 = 14
    }

    public enum TextureWrapMode
    {
        Repeat = 0,
        Clamp = 1
    }

    public enum FilterMode
    {
        Point = 0,
        Bilinear = 1,
        Trilinear = 2
    }

    public enum RenderTextureFormat
    {
        ARGB32 = 0,
        Depth = 1,
        ARGBHalf = 2,
        RGB565 = 4,
        ARGB4444 = 5,
        ARGB1555 = 6,
        Default = 7,
        DefaultHDR = 9,
        ARGBFloat = 11,
        RFloat = 14
    }

    public enum RenderTextureReadWrite
    {
        Default = 0,
        Linear = 1,
        sRGB = 2
    }

    public class Texture : Object
    {
        [SerializeField] internal int m_Width;
        [SerializeField] internal int m_Height;
        public TextureWrapMode wrapMode;
        public FilterMode filterMode = FilterMode.Bilinear;
        public int anisoLevel = 1;
        public float mipMapBias;

        public virtual int width
        {
            get { return m_Width; }
            set { m_Width = value; }
        }

        public virtual int height
        {
            get { return m_Height; }
            set { m_Height = value; }
        }
    }

    public sealed class Texture2D : Texture
    {
        private Color[] pixels;
        private TextureFormat m_Format;
        private bool m_Mipmap;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            m_Width = Math.Max(0, width);
            m_Height = Math.Max(0, height);
            m_Format = format;
            m_Mipmap = mipmap;
            pixels = new Color[m_Width * m_Height];
            for (int i = 0; i < pixels.Length; i++)
            {
                pixels[i] = new Color(1f, 1f, 1f, 1f);
            }
        }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap, bool linear) : this(width, height, format, mipmap)
        {
        }

        public TextureFormat format
        {
            get { return m_Format; }
        }

        public int mipmapCount
        {
            get { return m_Mipmap ? 1 + (int)Math.Floor(Math.Log(Math.Max(1, Math.Max(m_Width, m_Height)), 2)) : 1; }
        }

        public static Texture2D whiteTexture
        {
            get { return new Texture2D(4, 4) { name = "UnityWhite" }; }
        }

        public static Texture2D blackTexture
        {
            get
            {
                Texture2D t = new Texture2D(4, 4) { name = "UnityBlack" };
                t.SetPixels(new Color[16]);
                return t;
            }
        }

        private int Index(int x, int y)
        {
            if (wrapMode == TextureWrapMode.Repeat)
            {
                x = ((x % m_Width) + m_Width) % m_Width;
                y = ((y % m_Height) + m_Height) % m_Height;
            }
            else
            {
                x = Mathf.Clamp(x, 0, m_Width - 1);
                y = Mathf.Clamp(y, 0, m_Height - 1);
            }
            return y * m_Width + x;
        }

        public Color GetPixel(int x, int y)
        {
            return pixels.Length == 0 ? Color.clear : pixels[Index(x, y)];
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < m_Width && y < m_Height)
            {
                pixels[y * m_Width + x] = color;
            }
        }

        public Color GetPixelBilinear(float u, float v)
        {
            if (pixels.Length == 0)
            {
                return Color.clear;
            }
            float x = u * m_Width - 0.5f, y = v * m_Height - 0.5f;
            int x0 = (int)Math.Floor(x), y0 = (int)Math.Floor(y);
            float fx = x - x0, fy = y - y0;
            Color a = Color.LerpUnclamped(GetPixel(x0, y0), GetPixel(x0 + 1, y0), fx);
            Color b = Color.LerpUnclamped(GetPixel(x0, y0 + 1), GetPixel(x0 + 1, y0 + 1), fx);
            return Color.LerpUnclamped(a, b, fy);
        }

        public Color[] GetPixels()
        {
            return (Color[])pixels.Clone();
        }

        public Color[] GetPixels(int miplevel)
        {
            return GetPixels();
        }

        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            Color[] result = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++)
            {
                for (int i = 0; i < blockWidth; i++)
                {
                    result[j * blockWidth + i] = GetPixel(x + i, y + j);
                }
            }
            return result;
        }

        public void SetPixels(Color[] colors)
        {
            if (colors == null || colors.Length < pixels.Length)
            {
                throw new ArgumentException("Array size must be at least width*height");
            }
            Array.Copy(colors, pixels, pixels.Length);
        }

        public void SetPixels(Color[] colors, int miplevel)
        {
            SetPixels(colors);
        }

        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            for (int j = 0; j < blockHeight; j++)
            {
                for (int i = 0; i < blockWidth; i++)
                {
                    SetPixel(x + i, y + j, colors[j * blockWidth + i]);
                }
            }
        }

        public Color32[] GetPixels32()
        {
            Color32[] result = new Color32[pixels.Length];
            for (int i = 0; i < pixels.Length; i++)
            {
                result[i] = pixels[i];
            }
            return result;
        }

        public void SetPixels32(Color32[] colors)
        {
            if (colors == null || colors.Length < pixels.Length)
            {
                throw new ArgumentException("Array size must be at least width*height");
            }
            for (int i = 0; i < pixels.Length; i++)
            {
                pixels[i] = colors[i];
            }
        }

        public void Apply()
        {
        }

        public void Apply(bool updateMipmaps)
        {
        }

        public void Apply(bool updateMipmaps, bool makeNoLongerReadable)
        {
        }

        public bool Resize(int width, int height)
        {
            m_Width = Math.Max(0, width);
            m_Height = Math.Max(0, height);
            pixels = new Color[m_Width * m_Height];
            return true;
        }

        public bool Resize(int width, int height, TextureFormat format, bool hasMipMap)
        {
            m_Format = format;
            m_Mipmap = hasMipMap;
            return Resize(width, height);
        }

        public void Compress(bool highQuality)
        {
        }

        // Reads from the active RenderTexture, or a blank (black) screen.
        public void ReadPixels(Rect source, int destX, int destY)
        {
            ReadPixels(source, destX, destY, true);
        }

        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
        {
            RenderTexture rt = RenderTexture.active;
            Color[] src = Object.IsAlive(rt) ? rt.GetContents() : null;
            int sw = Object.IsAlive(rt) ? rt.width : Screen.width;
            for (int j = 0; j < (int)source.height; j++)
            {
                for (int i = 0; i < (int)source.width; i++)
                {
                    int sx = (int)source.x + i, sy = (int)source.y + j;
                    Color c = Color.black;
                    if (src != null && sx >= 0 && sy >= 0 && sx < sw && sy * sw + sx < src.Length)
                    {
                        c = src[sy * sw + sx];
                    }
                    SetPixel(destX + i, destY + j, c);
                }
            }
        }

        public bool LoadImage(byte[] data)
        {
            try
            {
                ImageResult image = ImageResult.FromMemory(data, ColorComponents.RedGreenBlueAlpha);
                m_Width = image.Width;
                m_Height = image.Height;
                pixels = new Color[m_Width * m_Height];
                for (int y = 0; y < m_Height; y++)
                {
                    int row = (m_Height - 1 - y) * m_Width * 4;
                    for (int x = 0; x < m_Width; x++)
                    {
                        int i = row + x * 4;
                        pixels[y * m_Width + x] = new Color32(image.Data[i], image.Data[i + 1], image.Data[i + 2], image.Data[i + 3]);
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                Debug.LogWarning("Texture2D.LoadImage failed: " + e.Message);
                return false;
            }
        }

        public byte[] EncodeToPNG()
        {
            return Png.Encode(GetPixels32(), m_Width, m_Height);
        }
    }

    public sealed class Cubemap : Texture
    {
        public Cubemap(int size, TextureFormat format, bool mipmap)
        {
            m_Width = size;
            m_Height = size;
        }

        internal Cubemap()
        {
        }
    }

    public sealed class RenderTexture : Texture
    {
        private Color[] contents;
        private bool created;
        public int depth;
        public RenderTextureFormat format;
        public int antiAliasing = 1;
        public bool useMipMap;
        public bool isPowerOfTwo;

        public static RenderTexture active { get; set; }

        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default, RenderTextureReadWrite.Default)
        {
        }

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : this(width, height, depth, format, RenderTextureReadWrite.Default)
        {
        }

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format, RenderTextureReadWrite readWrite)
        {
            m_Width = width;
            m_Height = height;
            this.depth = depth;
            this.format = format;
        }

        public bool Create()
        {
            created = true;
            if (contents == null || contents.Length != m_Width * m_Height)
            {
                contents = new Color[m_Width * m_Height];
            }
            return true;
        }

        public bool IsCreated()
        {
            return created;
        }

        public void Release()
        {
            created = false;
            contents = null;
        }

        public void DiscardContents()
        {
        }

        public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0)
        {
            RenderTexture rt = new RenderTexture(width, height, depthBuffer);
            rt.Create();
            return rt;
        }

        public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format)
        {
            RenderTexture rt = new RenderTexture(width, height, depthBuffer, format);
            rt.Create();
            return rt;
        }

        public static void ReleaseTemporary(RenderTexture temp)
        {
            if (Object.IsAlive(temp))
            {
                temp.Release();
            }
        }

        internal Color[] GetContents()
        {
            if (contents == null)
            {
                Create();
            }
            return contents;
        }

        // Copies (nearest-neighbour scaled) pixels into this texture.
        internal void SetContents(Color[] src, int sw, int sh)
        {
            Create();
            for (int y = 0; y < m_Height; y++)
            {
                for (int x = 0; x < m_Width; x++)
                {
                    int sx = sw == 0 ? 0 : x * sw / Math.Max(1, m_Width);
                    int sy = sh == 0 ? 0 : y * sh / Math.Max(1, m_Height);
                    int i = sy * sw + sx;
                    contents[y * m_Width + x] = i >= 0 && i < src.Length ? src[i] : Color.clear;
                }
            }
        }
    }

    // Minimal PNG writer (8-bit RGBA, zlib via System.IO.Compression).
    internal static class Png
    {
        private static uint[] crcTable;

        internal static byte[] Encode(Color32[] pixels, int width, int height)
        {
            byte[] raw = new byte[(width * 4 + 1) * height];
            int p = 0;
            for (int y = height - 1; y >= 0; y--)
            {
                raw[p++] = 0;
                for (int x = 0; x < width; x++)
                {
                    Color32 c = pixels[y * width + x];
                    raw[p++] = c.r;
                    raw[p++] = c.g;
                    raw[p++] = c.b;
                    raw[p++] = c.a;
                }
            }
            byte[] compressed;
            using (MemoryStream ms = new MemoryStream())
            {
                using (ZLibStream z = new ZLibStream(ms, CompressionLevel.Optimal, true))
                {
                    z.Write(raw, 0, raw.Length);
                }
                compressed = ms.ToArray();
            }
            using (MemoryStream png = new MemoryStream())
            {
                png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
                byte[] ihdr = new byte[13];
                WriteInt(ihdr, 0, width);
                WriteInt(ihdr, 4, height);
                ihdr[8] = 8;
                ihdr[9] = 6;
                Chunk(png, "IHDR", ihdr);
                Chunk(png, "IDAT", compressed);
                Chunk(png, "IEND", new byte[0]);
                return png.ToArray();
            }
        }

        private static void WriteInt(byte[] b, int offset, int v)
        {
            b[offset] = (byte)(v >> 24);
            b[offset + 1] = (byte)(v >> 16);
            b[offset + 2] = (byte)(v >> 8);
            b[offset + 3] = (byte)v;
        }

        private static void Chunk(Stream s, string type, byte[] data)
        {
            byte[] head = new byte[8];
            WriteInt(head, 0, data.Length);
            for (int i = 0; i < 4; i++)
            {
                head[4 + i] = (byte)type[i];
            }
            s.Write(head, 0, 8);
            s.Write(data, 0, data.Length);
            uint crc = Crc(head, 4, 4, 0xffffffffu);
            crc = Crc(data, 0, data.Length, crc) ^ 0xffffffffu;
            byte[] tail = new byte[4];
            WriteInt(tail, 0, (int)crc);
            s.Write(tail, 0, 4);
        }

        private static uint Crc(byte[] data, int offset, int count, uint crc)
        {
            if (crcTable == null)
            {
                uint[] t = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int k = 0; k < 8; k++)
                    {
                        c = (c & 1) != 0 ? 0xedb88320u ^ (c >> 1) : c >> 1;
                    }
                    t[n] = c;
                }
                crcTable = t;
            }
            for (int i = offset; i < offset + count; i++)
            {
                crc = crcTable[(crc ^ data[i]) & 0xff] ^ (crc >> 8);
            }
            return crc;
        }
    }
}
