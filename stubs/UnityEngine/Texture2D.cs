// Stand-in for Unity's Texture2D: an image of RGB pixels, bottom row first. Nothing renders, so the render texture that
// ReadPixels copies from holds black; EncodeToPNG writes a real PNG of the pixels.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    public enum TextureFormat
    {
        RGB24
    }

    public class Texture2D : Texture
    {
        private readonly int m_width;
        private readonly int m_height;
        private readonly byte[] m_rgb;

        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            m_width = width;
            m_height = height;
            m_rgb = new byte[width * height * 3];
        }

        public void ReadPixels(Rect source, int destX, int destY)
        {
            for (int y = 0; y < (int)source.height && destY + y < m_height; y++)
            {
                int width = Math.Min((int)source.width, m_width - destX);
                Array.Clear(m_rgb, ((destY + y) * m_width + destX) * 3, width * 3);
            }
        }

        public byte[] EncodeToPNG()
        {
            MemoryStream raw = new MemoryStream();
            using (ZLibStream zlib = new ZLibStream(raw, CompressionLevel.Optimal, true))
            {
                for (int y = m_height - 1; y >= 0; y--)
                {
                    zlib.WriteByte(0);
                    zlib.Write(m_rgb, y * m_width * 3, m_width * 3);
                }
            }
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            Chunk(png, "IHDR", BigEndian(m_width), BigEndian(m_height), new byte[] { 8, 2, 0, 0, 0 });
            Chunk(png, "IDAT", raw.ToArray());
            Chunk(png, "IEND");
            return png.ToArray();
        }

        private static byte[] BigEndian(int value)
        {
            return new[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value };
        }

        private static void Chunk(Stream png, string type, params byte[][] parts)
        {
            MemoryStream body = new MemoryStream();
            body.Write(Encoding.ASCII.GetBytes(type), 0, 4);
            foreach (byte[] part in parts)
            {
                body.Write(part, 0, part.Length);
            }
            byte[] data = body.ToArray();
            uint crc = 0xFFFFFFFF;
            foreach (byte b in data)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++)
                {
                    crc = (crc >> 1) ^ (0xEDB88320 & (uint)-(int)(crc & 1));
                }
            }
            png.Write(BigEndian(data.Length - 4), 0, 4);
            png.Write(data, 0, data.Length);
            png.Write(BigEndian((int)~crc), 0, 4);
        }
    }
}
