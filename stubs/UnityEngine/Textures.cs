// Stand-in for Unity's engine (UnityEngine), written for this project: Texture2D and WWWForm.
// A texture's pixels are white and EncodeToPNG writes them as a real PNG; LoadImage keeps the bytes
// and reads the image's size (PNG or JPEG) without decoding its pixels. A form keeps its fields
// (text or bytes) by name for whatever it is posted to.
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public enum TextureFormat
    {
        RGB24 = 3,
        RGBA32 = 4
    }

    public sealed class Texture2D : Object
    {
        private static readonly byte[] PngSignature = { 137, 80, 78, 71, 13, 10, 26, 10 };
        private byte[] m_loadedPng;

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
        }

        public int width { get; private set; }
        public int height { get; private set; }

        // Nothing reads a texture's format here, so compressing changes nothing.
        public void Compress(bool highQuality)
        {
        }

        // A PNG's size from its IHDR; a JPEG's from its first start-of-frame marker.
        public bool LoadImage(byte[] data)
        {
            bool png = data.Length >= 24 && data.Take(8).SequenceEqual(PngSignature), read = png;
            m_loadedPng = png ? (byte[])data.Clone() : null;
            width = png ? BigEndian(data, 16, 4) : 8;
            height = png ? BigEndian(data, 20, 4) : 8;
            for (int i = 2; !read && i + 9 < data.Length && data[0] == 0xFF && data[1] == 0xD8; i += 2 + BigEndian(data, i + 2, 2))
            {
                int marker = data[i + 1];
                if (data[i] == 0xFF && marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                {
                    height = BigEndian(data, i + 5, 2);
                    width = BigEndian(data, i + 7, 2);
                    read = true;
                }
            }
            return read;
        }

        private static int BigEndian(byte[] b, int i, int count)
        {
            int v = 0;
            for (int k = 0; k < count; k++)
            {
                v = (v << 8) | b[i + k];
            }
            return v;
        }

        // A loaded PNG comes back as it was loaded; else the white pixels as RGBA, 8 bits.
        public byte[] EncodeToPNG()
        {
            if (m_loadedPng != null)
            {
                return (byte[])m_loadedPng.Clone();
            }
            MemoryStream compressed = new MemoryStream();
            using (ZLibStream z = new ZLibStream(compressed, CompressionLevel.Optimal, true))
            {
                for (int y = 0; y < height; y++)
                {
                    z.WriteByte(0);
                    z.Write(Enumerable.Repeat((byte)255, width * 4).ToArray());
                }
            }
            MemoryStream png = new MemoryStream();
            png.Write(PngSignature);
            byte[] ihdr = new byte[13];
            PutInt(ihdr, 0, width);
            PutInt(ihdr, 4, height);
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
            byte[] chunk = new byte[data.Length + 12];
            PutInt(chunk, 0, data.Length);
            Encoding.ASCII.GetBytes(type, 0, 4, chunk, 4);
            data.CopyTo(chunk, 8);
            // The CRC-32 of the type and data.
            uint crc = 0xFFFFFFFFu;
            for (int i = 4; i < data.Length + 8; i++)
            {
                crc ^= chunk[i];
                for (int k = 0; k < 8; k++)
                {
                    crc = (crc & 1) != 0 ? 0xEDB88320u ^ (crc >> 1) : crc >> 1;
                }
            }
            PutInt(chunk, data.Length + 8, (int)~crc);
            s.Write(chunk);
        }
    }

    public class WWWForm
    {
        // Host/tests: the fields added, by name.
        public readonly Dictionary<string, object> Fields = new Dictionary<string, object>();

        public void AddField(string fieldName, string value)
        {
            Fields[fieldName] = value;
        }

        public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null)
        {
            Fields[fieldName] = contents;
        }
    }
}
