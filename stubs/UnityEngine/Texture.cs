// Stand-in for UnityEngine.Texture, Texture2D, RenderTexture and Cubemap. Texture2D keeps its pixels (row 0 at the
// bottom, as in Unity), decodes PNG/JPG with StbImageSharp; a RenderTexture keeps the pixels last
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
        RGBA32 = 4,
        ARGB32 = 5,
    }

    public enum TextureWrapMode
    {
        Repeat = 0,
        Clamp = 1
    }

    public enum RenderTextureFormat
    {
        RGB565 = 4,
        Default = 7,
    }

    public enum RenderTextureReadWrite
    {
        Default = 0,
    }

    public class Texture : Object
    {
        [SerializeField] internal int m_Width;
        [SerializeField] internal int m_Height;
        public TextureWrapMode wrapMode;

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

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        /// <summary>
        /// The format and mipmap arguments are ignored, and every texture keeps plain Color pixels.
        /// In Unity they choose the storage format and whether mip levels are built.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            m_Width = Math.Max(0, width);
            m_Height = Math.Max(0, height);
            pixels = new Color[m_Width * m_Height];
            for (int i = 0; i < pixels.Length; i++)
            {
                pixels[i] = new Color(1f, 1f, 1f, 1f);
            }
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < m_Width && y < m_Height)
            {
                pixels[y * m_Width + x] = color;
            }
        }

        public Color[] GetPixels()
        {
            return (Color[])pixels.Clone();
        }

        public void SetPixels(Color[] colors)
        {
            if (colors == null || colors.Length < pixels.Length)
            {
                throw new ArgumentException("Array size must be at least width*height");
            }
            Array.Copy(colors, pixels, pixels.Length);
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

        /// <summary>
        /// Both Apply overloads do nothing here. In Unity they upload the changed pixels to the
        /// GPU.
        /// </summary>
        public void Apply()
        {
        }

        public void Apply(bool updateMipmaps)
        {
        }

        // Reads from the active RenderTexture, or a blank (black) screen.
        public void ReadPixels(Rect source, int destX, int destY)
        {
            ReadPixels(source, destX, destY, true);
        }

        /// <summary>
        /// recalculateMipMaps is ignored, since this stub keeps no mip levels.
        /// </summary>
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

        public static RenderTexture active { get; set; }

        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default, RenderTextureReadWrite.Default)
        {
        }

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format, RenderTextureReadWrite readWrite)
        {
            m_Width = width;
            m_Height = height;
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
}
