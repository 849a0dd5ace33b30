// Stand-in for UnityEngine.Texture, Texture2D, Sprite, TextureFormat and TextureWrapMode (engine not present): textures hold their pixels; nothing is drawn.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    /// <summary>Base of textures: a size and a wrap mode.</summary>
    public class Texture : Object
    {
        /// <summary>Width in pixels.</summary>
        public virtual int width
        {
            get { return 0; }
        }

        /// <summary>Height in pixels.</summary>
        public virtual int height
        {
            get { return 0; }
        }

        /// <summary>How UVs outside [0, 1] are sampled.</summary>
        public TextureWrapMode wrapMode { get; set; }
    }

    /// <summary>A texture whose pixels are kept in memory (row 0 is the bottom row, as in Unity).</summary>
    public class Texture2D : Texture
    {
        private static readonly byte[] s_pngSignature = { 137, 80, 78, 71, 13, 10, 26, 10 };
        private static uint[] s_crcTable;

        private readonly int m_width;
        private readonly int m_height;
        private readonly TextureFormat m_format;
        private Color[] m_pixels;

        /// <summary>An RGBA32 texture with mipmaps, all pixels clear.</summary>
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        /// <summary>A texture of the given format, all pixels clear.</summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            m_width = width;
            m_height = height;
            m_format = format;
            m_pixels = new Color[width * height];
        }

        /// <summary>Width in pixels.</summary>
        public override int width
        {
            get { return m_width; }
        }

        /// <summary>Height in pixels.</summary>
        public override int height
        {
            get { return m_height; }
        }

        /// <summary>Pixel format.</summary>
        public TextureFormat format
        {
            get { return m_format; }
        }

        /// <summary>Replaces every pixel (the array holds width * height colours, bottom row first).</summary>
        public void SetPixels(Color[] colors)
        {
            if (colors.Length != m_pixels.Length)
            {
                throw new ArgumentException("Array size must be at least width*height");
            }
            m_pixels = (Color[])colors.Clone();
        }

        /// <summary>Every pixel as bytes, bottom row first.</summary>
        public Color32[] GetPixels32()
        {
            Color32[] result = new Color32[m_pixels.Length];
            for (int i = 0; i < result.Length; i++)
            {
                result[i] = m_pixels[i];
            }
            return result;
        }

        /// <summary>Replaces every pixel from bytes (width * height colours, bottom row first).</summary>
        public void SetPixels32(Color32[] colors)
        {
            if (colors.Length != m_pixels.Length)
            {
                throw new ArgumentException("Array size must be at least width*height");
            }
            for (int i = 0; i < colors.Length; i++)
            {
                m_pixels[i] = colors[i];
            }
        }

        /// <summary>Uploads the pixels to the graphics card (nothing to upload here).</summary>
        public void Apply()
        {
        }

        /// <summary>Copies a screen area into the texture at (destX, destY); nothing is rendered, so the screen reads as opaque black.</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            int w = (int)source.width;
            int h = (int)source.height;
            for (int y = 0; y < h; y++)
            {
                for (int x = 0; x < w; x++)
                {
                    int tx = destX + x;
                    int ty = destY + y;
                    if (tx >= 0 && ty >= 0 && tx < m_width && ty < m_height)
                    {
                        m_pixels[ty * m_width + tx] = Color.black;
                    }
                }
            }
        }

        /// <summary>The pixels as a PNG file (RGB for RGB24, RGBA otherwise).</summary>
        public byte[] EncodeToPNG()
        {
            bool alpha = m_format != TextureFormat.RGB24;
            int channels = alpha ? 4 : 3;
            MemoryStream raw = new MemoryStream();
            using (ZLibStream z = new ZLibStream(raw, CompressionLevel.Optimal, true))
            {
                byte[] row = new byte[1 + m_width * channels];
                for (int y = m_height - 1; y >= 0; y--)
                {
                    for (int x = 0; x < m_width; x++)
                    {
                        Color32 c = m_pixels[y * m_width + x];
                        int o = 1 + x * channels;
                        row[o] = c.r;
                        row[o + 1] = c.g;
                        row[o + 2] = c.b;
                        if (alpha)
                        {
                            row[o + 3] = c.a;
                        }
                    }
                    z.Write(row, 0, row.Length);
                }
            }
            byte[] header = new byte[13];
            WriteBigEndian(header, 0, m_width);
            WriteBigEndian(header, 4, m_height);
            header[8] = 8;
            header[9] = (byte)(alpha ? 6 : 2);
            MemoryStream png = new MemoryStream();
            png.Write(s_pngSignature, 0, s_pngSignature.Length);
            WriteChunk(png, "IHDR", header);
            WriteChunk(png, "IDAT", raw.ToArray());
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        /// <summary>A texture sized from a PNG file's header (pixels are not decoded); an 8x8 texture when the bytes are not a PNG.</summary>
        internal static Texture2D FromImageBytes(byte[] bytes)
        {
            if (bytes != null && bytes.Length >= 24 && bytes.AsSpan(0, 8).SequenceEqual(s_pngSignature))
            {
                return new Texture2D(ReadBigEndian(bytes, 16), ReadBigEndian(bytes, 20));
            }
            return new Texture2D(8, 8);
        }

        private static void WriteChunk(Stream s, string type, byte[] data)
        {
            byte[] length = new byte[4];
            WriteBigEndian(length, 0, data.Length);
            s.Write(length, 0, 4);
            byte[] body = new byte[4 + data.Length];
            for (int i = 0; i < 4; i++)
            {
                body[i] = (byte)type[i];
            }
            Array.Copy(data, 0, body, 4, data.Length);
            s.Write(body, 0, body.Length);
            byte[] crc = new byte[4];
            WriteBigEndian(crc, 0, (int)Crc32(body));
            s.Write(crc, 0, 4);
        }

        private static uint Crc32(byte[] data)
        {
            if (s_crcTable == null)
            {
                uint[] table = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int k = 0; k < 8; k++)
                    {
                        c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    }
                    table[n] = c;
                }
                s_crcTable = table;
            }
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in data)
            {
                crc = s_crcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
            }
            return crc ^ 0xFFFFFFFFu;
        }

        private static void WriteBigEndian(byte[] buffer, int offset, int value)
        {
            buffer[offset] = (byte)(value >> 24);
            buffer[offset + 1] = (byte)(value >> 16);
            buffer[offset + 2] = (byte)(value >> 8);
            buffer[offset + 3] = (byte)value;
        }

        private static int ReadBigEndian(byte[] buffer, int offset)
        {
            return (buffer[offset] << 24) | (buffer[offset + 1] << 16) | (buffer[offset + 2] << 8) | buffer[offset + 3];
        }
    }

    /// <summary>A part of a texture used as a 2D image.</summary>
    public sealed class Sprite : Object
    {
        private Texture2D m_texture;
        private Rect m_rect;

        private Sprite()
        {
        }

        /// <summary>The texture the sprite is cut from.</summary>
        public Texture2D texture
        {
            get { return m_texture; }
        }

        /// <summary>The area of the texture, in pixels.</summary>
        public Rect rect
        {
            get { return m_rect; }
        }

        /// <summary>A sprite over an area of a texture (the pivot only matters for drawing).</summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            Sprite sprite = new Sprite();
            sprite.m_texture = texture;
            sprite.m_rect = rect;
            return sprite;
        }
    }

    /// <summary>Pixel formats (Unity's numbering).</summary>
    public enum TextureFormat
    {
        /// <summary>8-bit red, green, blue.</summary>
        RGB24 = 3,

        /// <summary>8-bit red, green, blue, alpha.</summary>
        RGBA32 = 4,
    }

    /// <summary>How UVs outside [0, 1] are sampled.</summary>
    public enum TextureWrapMode
    {
        /// <summary>Tile the texture.</summary>
        Repeat = 0,

        /// <summary>Stretch the edge pixels.</summary>
        Clamp = 1,
    }
}
