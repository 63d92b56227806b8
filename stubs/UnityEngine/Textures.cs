// Stand-in for Unity's engine (UnityEngine), written for this project: Texture and Texture2D.
// Pixels are kept in memory and EncodeToPNG writes a real PNG; LoadImage keeps the bytes and reads
// the image's size (PNG or JPEG) without decoding its pixels.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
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
        PVRTC_RGB4 = 32,
        PVRTC_RGBA4 = 33,
        ETC_RGB4 = 34,
        ETC2_RGBA8 = 47
    }

    public class Texture : Object
    {
        internal int m_width;
        internal int m_height;

        public int width => m_width;
        public int height => m_height;
    }

    public sealed class Texture2D : Texture
    {
        private static readonly byte[] PngSignature = { 137, 80, 78, 71, 13, 10, 26, 10 };
        private static uint[] s_crcTable;
        private Color32[] m_pixels;
        private byte[] m_loaded;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            m_width = width;
            m_height = height;
            format = textureFormat;
        }

        public TextureFormat format { get; private set; }

        // Made when first asked for: white.
        private Color32[] Pixels
        {
            get
            {
                if (m_pixels == null)
                {
                    m_pixels = new Color32[m_width * m_height];
                    Array.Fill(m_pixels, new Color32(255, 255, 255, 255));
                }
                return m_pixels;
            }
        }

        public Color GetPixel(int x, int y) => Pixels[Mathf.Clamp(y, 0, m_height - 1) * m_width + Mathf.Clamp(x, 0, m_width - 1)];

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < m_width && y < m_height)
            {
                Pixels[y * m_width + x] = color;
                m_loaded = null;
            }
        }

        public Color[] GetPixels() => Array.ConvertAll(Pixels, c => (Color)c);

        public void SetPixels(Color[] colors)
        {
            if (colors.Length < m_width * m_height)
            {
                throw new ArgumentException("Array size must be at least width*height");
            }
            for (int i = 0; i < m_width * m_height; i++)
            {
                Pixels[i] = colors[i];
            }
            m_loaded = null;
        }

        public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false) { }

        public void Compress(bool highQuality) => format = format == TextureFormat.RGB24 ? TextureFormat.DXT1 : TextureFormat.DXT5;

        public bool LoadImage(byte[] data)
        {
            int w, h;
            if (!TryReadSize(data, out w, out h))
            {
                m_width = m_height = 8;
                m_pixels = null;
                m_loaded = null;
                return false;
            }
            m_width = w;
            m_height = h;
            m_pixels = null;
            m_loaded = (byte[])data.Clone();
            format = TextureFormat.RGBA32;
            return true;
        }

        // A loaded PNG that has not been changed since comes back as it was loaded.
        public byte[] EncodeToPNG()
        {
            return m_loaded != null && IsPng(m_loaded) ? (byte[])m_loaded.Clone() : WritePng();
        }

        internal override Object CloneAsset()
        {
            Texture2D copy = (Texture2D)base.CloneAsset();
            copy.m_pixels = m_pixels != null ? (Color32[])m_pixels.Clone() : null;
            return copy;
        }

        private static bool IsPng(byte[] d) => d != null && d.Length >= 24 && d.AsSpan(0, 8).SequenceEqual(PngSignature);

        private static int BigEndian(byte[] b, int i, int count)
        {
            int v = 0;
            for (int k = 0; k < count; k++)
            {
                v = (v << 8) | b[i + k];
            }
            return v;
        }

        // A PNG's size from its IHDR; a JPEG's from its first start-of-frame marker.
        private static bool TryReadSize(byte[] d, out int width, out int height)
        {
            width = height = 0;
            if (IsPng(d))
            {
                width = BigEndian(d, 16, 4);
                height = BigEndian(d, 20, 4);
                return true;
            }
            if (d == null || d.Length < 4 || d[0] != 0xFF || d[1] != 0xD8)
            {
                return false;
            }
            for (int i = 2; i + 9 < d.Length; i += 2 + BigEndian(d, i + 2, 2))
            {
                int marker = d[i + 1];
                if (d[i] == 0xFF && marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                {
                    height = BigEndian(d, i + 5, 2);
                    width = BigEndian(d, i + 7, 2);
                    return true;
                }
            }
            return false;
        }

        // RGBA, 8 bits; texture rows run bottom to top, PNG rows top to bottom.
        private byte[] WritePng()
        {
            MemoryStream raw = new MemoryStream();
            for (int y = m_height - 1; y >= 0; y--)
            {
                raw.WriteByte(0);
                for (int x = 0; x < m_width; x++)
                {
                    Color32 c = Pixels[y * m_width + x];
                    raw.Write(new[] { c.r, c.g, c.b, c.a }, 0, 4);
                }
            }
            MemoryStream compressed = new MemoryStream();
            using (ZLibStream z = new ZLibStream(compressed, CompressionLevel.Optimal, true))
            {
                raw.Position = 0;
                raw.CopyTo(z);
            }
            MemoryStream png = new MemoryStream();
            png.Write(PngSignature, 0, 8);
            byte[] ihdr = new byte[13];
            PutInt(ihdr, 0, m_width);
            PutInt(ihdr, 4, m_height);
            ihdr[8] = 8;
            ihdr[9] = 6;
            WriteChunk(png, "IHDR", ihdr);
            WriteChunk(png, "IDAT", compressed.ToArray());
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        private static void PutInt(byte[] b, int i, int v)
        {
            for (int k = 0; k < 4; k++)
            {
                b[i + k] = (byte)(v >> (24 - 8 * k));
            }
        }

        private static void WriteChunk(Stream s, string type, byte[] data)
        {
            byte[] head = new byte[8], tail = new byte[4];
            PutInt(head, 0, data.Length);
            Encoding.ASCII.GetBytes(type, 0, 4, head, 4);
            s.Write(head, 0, 8);
            s.Write(data, 0, data.Length);
            PutInt(tail, 0, (int)(Crc(Crc(0xFFFFFFFFu, head, 4, 4), data, 0, data.Length) ^ 0xFFFFFFFFu));
            s.Write(tail, 0, 4);
        }

        private static uint Crc(uint crc, byte[] data, int start, int count)
        {
            if (s_crcTable == null)
            {
                s_crcTable = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int k = 0; k < 8; k++)
                    {
                        c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    }
                    s_crcTable[n] = c;
                }
            }
            for (int i = start; i < start + count; i++)
            {
                crc = s_crcTable[(crc ^ data[i]) & 0xFF] ^ (crc >> 8);
            }
            return crc;
        }
    }
}
