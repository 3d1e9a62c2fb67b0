using System.Text;

namespace PdfEdit.Pdf.Internal
{
    /// <summary>
    /// Encodings used for PDF bytes.
    /// </summary>
    internal static class PdfEncoders
    {
        private static readonly Encoding _rawEncoding = new RawEncoding();

        /// <summary>
        /// Maps each char 0..255 to the byte of the same value and back.
        /// </summary>
        public static Encoding RawEncoding
        {
            get { return _rawEncoding; }
        }
    }

    /// <summary>
    /// One char per byte (ISO-8859-1 without a code page table).
    /// </summary>
    internal sealed class RawEncoding : Encoding
    {
        public override int GetByteCount(char[] chars, int index, int count)
        {
            return count;
        }

        public override int GetBytes(char[] chars, int charIndex, int charCount, byte[] bytes, int byteIndex)
        {
            for (int i = 0; i < charCount; i++)
                bytes[byteIndex + i] = (byte)chars[charIndex + i];
            return charCount;
        }

        public override int GetCharCount(byte[] bytes, int index, int count)
        {
            return count;
        }

        public override int GetChars(byte[] bytes, int byteIndex, int byteCount, char[] chars, int charIndex)
        {
            for (int i = 0; i < byteCount; i++)
                chars[charIndex + i] = (char)bytes[byteIndex + i];
            return byteCount;
        }

        public override int GetMaxByteCount(int charCount)
        {
            return charCount;
        }

        public override int GetMaxCharCount(int byteCount)
        {
            return byteCount;
        }
    }
}
