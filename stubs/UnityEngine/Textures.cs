// Engine stand-in (UnityEngine API, headless): textures held as colour arrays, PNG encoding, render textures, Graphics and Resources.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    public enum TextureFormat
    {
        ARGB32
    }

    public class Texture : Object
    {
    }

    /// <summary>
    /// Pixels row by row from the bottom-left, all clear at first.
    /// </summary>
    public class Texture2D : Texture
    {
        private static uint[] crcTable;

        private Color[] pixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
            : this(width, height)
        {
        }

        public int width { get; private set; }

        public int height { get; private set; }

        /// <summary>
        /// Coordinates outside the texture are ignored.
        /// </summary>
        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && x < width && y >= 0 && y < height)
            {
                pixels[y * width + x] = color;
            }
        }

        public void Apply()
        {
        }

        /// <summary>
        /// Copies the rect of RenderTexture.active's pixels to destX, destY; does nothing when no
        /// render texture with pixels is active.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            RenderTexture active = RenderTexture.active;
            if (active == null || active.pixels == null || active.pixels.Length == 0)
            {
                return;
            }
            int left = (int)source.x;
            int bottom = (int)source.y;
            for (int j = 0; j < (int)source.height; j++)
            {
                for (int i = 0; i < (int)source.width; i++)
                {
                    int x = left + i;
                    int y = bottom + j;
                    if (x >= 0 && x < active.width && y >= 0 && y < active.height)
                    {
                        SetPixel(destX + i, destY + j, active.pixels[y * active.width + x]);
                    }
                }
            }
        }

        /// <summary>
        /// A PNG of the pixels, 8-bit RGBA, top row first.
        /// </summary>
        public byte[] EncodeToPNG()
        {
            byte[] rows = new byte[(width * 4 + 1) * height];
            int n = 0;
            for (int y = height - 1; y >= 0; y--)
            {
                rows[n++] = 0;
                for (int x = 0; x < width; x++)
                {
                    Color c = pixels[y * width + x];
                    rows[n++] = toByte(c.r);
                    rows[n++] = toByte(c.g);
                    rows[n++] = toByte(c.b);
                    rows[n++] = toByte(c.a);
                }
            }
            MemoryStream compressed = new MemoryStream();
            using (ZLibStream zlib = new ZLibStream(compressed, CompressionLevel.Optimal, true))
            {
                zlib.Write(rows, 0, rows.Length);
            }

            byte[] header = new byte[13];
            writeBigEndian(header, 0, (uint)width);
            writeBigEndian(header, 4, (uint)height);
            header[8] = 8;
            header[9] = 6;

            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            writeChunk(png, "IHDR", header);
            writeChunk(png, "IDAT", compressed.ToArray());
            writeChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        private static byte toByte(float value)
        {
            return (byte)Math.Round(Mathf.Clamp01(value) * 255);
        }

        private static void writeBigEndian(byte[] buffer, int offset, uint value)
        {
            buffer[offset] = (byte)(value >> 24);
            buffer[offset + 1] = (byte)(value >> 16);
            buffer[offset + 2] = (byte)(value >> 8);
            buffer[offset + 3] = (byte)value;
        }

        /// <summary>
        /// Length, type, data, then the CRC-32 of type and data.
        /// </summary>
        private static void writeChunk(Stream stream, string type, byte[] data)
        {
            byte[] typeBytes = Encoding.ASCII.GetBytes(type);
            byte[] number = new byte[4];
            writeBigEndian(number, 0, (uint)data.Length);
            stream.Write(number, 0, 4);
            stream.Write(typeBytes, 0, 4);
            stream.Write(data, 0, data.Length);
            uint crc = 0xFFFFFFFF;
            crc = updateCrc(crc, typeBytes);
            crc = updateCrc(crc, data);
            writeBigEndian(number, 0, crc ^ 0xFFFFFFFF);
            stream.Write(number, 0, 4);
        }

        private static uint updateCrc(uint crc, byte[] data)
        {
            if (crcTable == null)
            {
                uint[] table = new uint[256];
                for (uint i = 0; i < 256; i++)
                {
                    uint c = i;
                    for (int k = 0; k < 8; k++)
                    {
                        c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
                    }
                    table[i] = c;
                }
                crcTable = table;
            }
            foreach (byte b in data)
            {
                crc = crcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
            }
            return crc;
        }
    }

    /// <summary>
    /// Nothing renders into it; its pixels stay clear unless set.
    /// </summary>
    public class RenderTexture : Texture
    {
        public static RenderTexture active;

        public Color[] pixels;

        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        public int width { get; private set; }

        public int height { get; private set; }
    }

    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest)
        {
        }
    }

    /// <summary>
    /// Placeholders the host registers by name.
    /// </summary>
    public static class Resources
    {
        internal static Dictionary<string, Object> assets = new Dictionary<string, Object>();

        public static Object Load(string path)
        {
            Object asset;
            return assets.TryGetValue(path, out asset) ? asset : null;
        }

        /// <summary>
        /// Null also when the asset is not of that type.
        /// </summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            Object asset = Load(path);
            return asset != null && systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
        }

        /// <summary>
        /// For the host, not an engine API. A game object registered here leaves the scene with
        /// its descendants: an asset, found by Load only and never updated.
        /// </summary>
        public static void Register(string name, Object asset)
        {
            assets[name] = asset;
            if (asset is GameObject)
            {
                ((GameObject)asset).leaveScene();
            }
        }
    }
}
