// Stand-in for UnityEngine.Texture, Texture2D and TextureFormat: blank images of a size; PNG/JPG encoding keeps the size for LoadImage.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12 }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D() : this(2, 2) { }
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) { this.width = width; this.height = height; this.format = format; }

        public TextureFormat format { get; private set; }

        /// <summary>
        /// No pixels are kept, so this writes a blank image of width by height. Unity encodes the
        /// texture's real pixels.
        /// </summary>
        public byte[] EncodeToPNG()
        {
            var raw = new MemoryStream();
            using (var z = new ZLibStream(raw, CompressionLevel.Optimal, true))
            {
                var row = new byte[width * 4 + 1];
                for (int i = 0; i < height; i++) z.Write(row, 0, row.Length);
            }
            var o = new MemoryStream();
            o.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var ihdr = new byte[13];
            BE(ihdr, 0, width); BE(ihdr, 4, height); ihdr[8] = 8; ihdr[9] = 6;
            Chunk(o, "IHDR", ihdr); Chunk(o, "IDAT", raw.ToArray()); Chunk(o, "IEND", new byte[0]);
            return o.ToArray();
        }

        public byte[] EncodeToJPG() => EncodeToJPG(75);
        /// <summary>
        /// The result is only a frame header carrying height and width, and quality is ignored.
        /// Unity returns a full encoded image.
        /// </summary>
        public byte[] EncodeToJPG(int quality) => new byte[] { 0xFF, 0xD8, 0xFF, 0xC0, 0, 11, 8, (byte)(height >> 8), (byte)height, (byte)(width >> 8), (byte)width, 1, 1, 0x11, 0, 0xFF, 0xD9 };

        /// <summary>
        /// Only the size is read, from a PNG header or a JPEG frame marker, and no pixels are
        /// loaded. Unity decodes the whole image.
        /// </summary>
        public bool LoadImage(byte[] data)
        {
            if (data == null) return false;
            if (data.Length >= 24 && data[0] == 137 && data[1] == 80 && data[2] == 78 && data[3] == 71) { width = Get(data, 16); height = Get(data, 20); return true; }
            for (int i = 2; i + 8 < data.Length && data[0] == 0xFF && data[1] == 0xD8; i++)
                if (data[i] == 0xFF && data[i + 1] >= 0xC0 && data[i + 1] <= 0xC2) { height = data[i + 5] << 8 | data[i + 6]; width = data[i + 7] << 8 | data[i + 8]; return true; }
            return false;
        }

        static int Get(byte[] b, int i) => b[i] << 24 | b[i + 1] << 16 | b[i + 2] << 8 | b[i + 3];
        static void BE(byte[] b, int i, int v) { b[i] = (byte)(v >> 24); b[i + 1] = (byte)(v >> 16); b[i + 2] = (byte)(v >> 8); b[i + 3] = (byte)v; }

        static void Chunk(Stream o, string type, byte[] data)
        {
            var b = new byte[data.Length + 12];
            BE(b, 0, data.Length);
            for (int i = 0; i < 4; i++) b[4 + i] = (byte)type[i];
            Array.Copy(data, 0, b, 8, data.Length);
            uint c = 0xFFFFFFFF;
            for (int i = 4; i < data.Length + 8; i++) { c ^= b[i]; for (int k = 0; k < 8; k++) c = (c >> 1) ^ (0xEDB88320u & (uint)-(int)(c & 1)); }
            BE(b, data.Length + 8, (int)~c);
            o.Write(b, 0, b.Length);
        }
    }
}
