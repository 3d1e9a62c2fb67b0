using System.IO;
using System.IO.Compression;

namespace PdfEdit.Drawing.Pdf
{
    /// <summary>
    /// Compresses stream data for /FlateDecode: a zlib stream (header, deflate data, Adler-32).
    /// </summary>
    internal static class FlateEncoder
    {
        public static byte[] Encode(byte[] data)
        {
            using (var ms = new MemoryStream())
            {
                ms.WriteByte(0x78);
                ms.WriteByte(0x9C);
                using (var deflate = new DeflateStream(ms, CompressionLevel.Optimal, true))
                    deflate.Write(data, 0, data.Length);
                // Mono's DeflateStream writes nothing for no data: an empty final block then.
                if (data.Length == 0)
                    ms.Write(new byte[] { 0x03, 0x00 }, 0, 2);
                uint a = 1, b = 0;
                foreach (byte x in data)
                {
                    a = (a + x) % 65521;
                    b = (b + a) % 65521;
                }
                uint adler = (b << 16) | a;
                ms.WriteByte((byte)(adler >> 24));
                ms.WriteByte((byte)(adler >> 16));
                ms.WriteByte((byte)(adler >> 8));
                ms.WriteByte((byte)adler);
                return ms.ToArray();
            }
        }
    }
}
