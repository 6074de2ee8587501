// Stand-in for Android.Graphics of the Android platform. It renders nothing: a bitmap is a blank
// (transparent) image of its size, and Compress writes it as a PNG file.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace Android.Graphics
{
    public class Picture
    {
        public int Width { get; private set; }
        public int Height { get; private set; }

        public Canvas BeginRecording(int width, int height)
        {
            Width = width;
            Height = height;
            // The canvas is not tied to the picture, so nothing drawn on it is recorded, unlike
            // Android, where drawing on the returned canvas is kept in the picture.
            return new Canvas(null);
        }

        public void Draw(Canvas canvas) { }
    }

    public class Canvas
    {
        public Canvas(Bitmap bitmap) { }
    }

    public class Bitmap
    {
        public enum Config { Argb8888 }

        public enum CompressFormat { Png }

        public int Width { get; private set; }
        public int Height { get; private set; }

        public static Bitmap CreateBitmap(int width, int height, Config config) => new Bitmap { Width = width, Height = height };

        public bool Compress(CompressFormat format, int quality, Stream stream)
        {
            stream.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var header = new MemoryStream();
            header.Write(BigEndian(Width)); header.Write(BigEndian(Height));
            header.Write(new byte[] { 8, 6, 0, 0, 0 }); // 8 bits, RGBA
            Chunk(stream, "IHDR", header.ToArray());
            var pixels = new MemoryStream();
            using (var zlib = new ZLibStream(pixels, CompressionLevel.Optimal, true))
                for (int y = 0; y < Height; y++) zlib.Write(new byte[1 + 4 * Width]); // filter 0, transparent
            Chunk(stream, "IDAT", pixels.ToArray());
            Chunk(stream, "IEND", new byte[0]);
            return true;
        }

        static byte[] BigEndian(int value) => new[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value };

        static void Chunk(Stream stream, string type, byte[] data)
        {
            byte[] typed = new byte[4 + data.Length];
            Encoding.ASCII.GetBytes(type).CopyTo(typed, 0);
            data.CopyTo(typed, 4);
            uint crc = 0xFFFFFFFF;
            foreach (byte b in typed)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            stream.Write(BigEndian(data.Length));
            stream.Write(typed);
            stream.Write(BigEndian((int)~crc));
        }
    }
}
