/*
 * Decodes the Flate-compressed stream data the reader needs. Decode looks at /Filter, which may be
 * a single name or an array. Only when every filter is /FlateDecode or /Fl does it run one inflate
 * pass per filter, undoing a PNG predictor after each pass whose /DecodeParms entry is a
 * dictionary. Inflate skips a zlib header when it finds one and passes the rest to DeflateStream.
 * Unpredict rebuilds each row from the row's leading filter-type byte.
 */
using System;
using System.IO;
using System.IO.Compression;

namespace PdfEdit.Pdf.IO
{
    /// <summary>
    /// Undoes /FlateDecode (zlib data, the 2-byte header skipped, with PNG predictors) for the
    /// streams the reader itself must read: object streams, xref streams, page contents.
    /// </summary>
    internal static class Filtering
    {
        /// <summary>
        /// The decoded data when every filter is /FlateDecode; else the data as given.
        /// </summary>
        public static byte[] Decode(PdfDictionary dict, byte[] data)
        {
            PdfItem filter = dict.Elements.GetObject("/Filter");
            PdfItem parms = dict.Elements.GetObject("/DecodeParms");
            // Without /Filter the stream data is stored as it is.
            if (filter == null)
                return data;
            PdfArray filters = filter as PdfArray;
            // A single name counts as one filter, and an array gives one filter per element.
            int count = filters == null ? 1 : filters.Elements.Count;
            for (int i = 0; i < count; i++)
            {
                // All filters are checked before any decoding, so a chain holding any other filter
                // comes back wholly undecoded rather than half decoded.
                PdfName name = (filters == null ? filter : filters.Elements.GetObject(i)) as PdfName;
                if (name == null || (name.Value != "/FlateDecode" && name.Value != "/Fl"))
                    return data;
            }
            for (int i = 0; i < count; i++)
            {
                // /DecodeParms is either an array parallel to the filters or one dictionary; a
                // single dictionary applies to every pass, and a missing or non-dictionary entry
                // means no predictor.
                PdfDictionary parm = (parms is PdfArray ? ((PdfArray)parms).Elements.GetObject(i) : parms) as PdfDictionary;
                data = Inflate(data);
                if (parm != null)
                    data = Unpredict(data, parm);
            }
            return data;
        }

        /// <summary>
        /// Inflates zlib data; the Adler checksum is not checked, and a damaged end gives what was
        /// decoded before it.
        /// </summary>
        public static byte[] Inflate(byte[] data)
        {
            // A zlib header has deflate (8) in the low nibble of the first byte, and the two bytes
            // read as one number are divisible by 31: 0x78 0x9C gives 30876 = 31 * 996, so
            // decoding starts at byte 2; otherwise it starts at byte 0.
            int start = data.Length >= 2 && (data[0] & 0x0F) == 8 && ((data[0] << 8) | data[1]) % 31 == 0 ? 2 : 0;
            MemoryStream output = new MemoryStream();
            using (DeflateStream inflater = new DeflateStream(new MemoryStream(data, start, data.Length - start), CompressionMode.Decompress))
            {
                byte[] buffer = new byte[16384];
                try
                {
                    int n;
                    while ((n = inflater.Read(buffer, 0, buffer.Length)) > 0)
                        output.Write(buffer, 0, n);
                }
                catch (InvalidDataException)
                {
                    // Damaged data keeps the bytes decoded before the damage, and only data that
                    // yields nothing rethrows.
                    if (output.Length == 0)
                        throw;
                }
            }
            return output.ToArray();
        }

        /// <summary>
        /// Undoes a PNG predictor (Predictor >= 10); Predictor 1 or none leaves the data.
        /// </summary>
        private static byte[] Unpredict(byte[] data, PdfDictionary parm)
        {
            // The default predictor is 1, and 2 (TIFF) throws. Values 10 to 15 are all handled
            // alike, because each row carries its own PNG type byte.
            int predictor = parm.Elements.ContainsKey("/Predictor") ? parm.Elements.GetInteger("/Predictor") : 1;
            if (predictor < 10)
            {
                if (predictor > 1)
                    throw new PdfReaderException("TIFF predictor is not supported.");
                return data;
            }
            int colors = parm.Elements.ContainsKey("/Colors") ? parm.Elements.GetInteger("/Colors") : 1;
            int bits = parm.Elements.ContainsKey("/BitsPerComponent") ? parm.Elements.GetInteger("/BitsPerComponent") : 8;
            int columns = parm.Elements.ContainsKey("/Columns") ? parm.Elements.GetInteger("/Columns") : 1;
            // Bytes per pixel, at least 1 so that pixels under a byte compare to the previous
            // byte: Colors 3 with 8 bits gives 3.
            int bpp = Math.Max(1, colors * bits / 8);
            // Row bits are rounded up to whole bytes: Colors 1, 8 bits and Columns 5 give 5.
            int rowLength = (colors * bits * columns + 7) / 8;
            // Each stored row has one extra type byte in front, and a partial last row is dropped:
            // 60 bytes with rowLength 5 give 10 rows, which is 50 output bytes.
            int rows = data.Length / (rowLength + 1);
            byte[] result = new byte[rows * rowLength];
            for (int r = 0; r < rows; r++)
            {
                int type = data[r * (rowLength + 1)];
                int src = r * (rowLength + 1) + 1;
                int dst = r * rowLength;
                for (int i = 0; i < rowLength; i++)
                {
                    // Neighbours come from output already decoded; those before the first pixel or
                    // above the first row count as 0.
                    int left = i >= bpp ? result[dst + i - bpp] : 0;
                    int up = r > 0 ? result[dst + i - rowLength] : 0;
                    int upLeft = r > 0 && i >= bpp ? result[dst + i - rowLength - bpp] : 0;
                    int value = data[src + i];
                    // Type 0 and unknown types leave the byte unchanged.
                    switch (type)
                    {
                        case 1: value += left; break;
                        case 2: value += up; break;
                        // Average rounds down through integer division.
                        case 3: value += (left + up) / 2; break;
                        case 4:
                            int p = left + up - upLeft;
                            int pa = Math.Abs(p - left), pb = Math.Abs(p - up), pc = Math.Abs(p - upLeft);
                            // Paeth picks the neighbour closest to p, preferring left on a tie,
                            // then up.
                            value += pa <= pb && pa <= pc ? left : pb <= pc ? up : upLeft;
                            break;
                    }
                    // The cast keeps the sum modulo 256: 200 + 100 gives 44.
                    result[dst + i] = (byte)value;
                }
            }
            return result;
        }
    }
}
