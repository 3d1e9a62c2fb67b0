using System.Text;
using PdfEdit.Pdf.Internal;

namespace PdfEdit.Pdf
{
    /// <summary>
    /// A PDF string. Value holds the string's bytes one char per byte, as read from a file;
    /// a string made from text with chars above 0xFF is written as UTF-16BE with a byte order mark.
    /// </summary>
    public sealed class PdfString : PdfItem
    {
        public PdfString(string value)
        {
            Value = value ?? "";
        }

        public PdfString(string value, PdfStringFlags flags)
        {
            Value = value ?? "";
            Flags = flags;
        }

        public string Value { get; private set; }

        public PdfStringFlags Flags { get; }

        public int Length
        {
            get { return Value.Length; }
        }

        /// <summary>
        /// The bytes as written (and as encrypted or decrypted), one byte per char of Value.
        /// </summary>
        internal byte[] EncryptionValue
        {
            get
            {
                foreach (char ch in Value)
                {
                    if (ch > 0xFF)
                    {
                        byte[] utf16 = Encoding.BigEndianUnicode.GetBytes(Value);
                        byte[] bytes = new byte[utf16.Length + 2];
                        bytes[0] = 0xFE;
                        bytes[1] = 0xFF;
                        utf16.CopyTo(bytes, 2);
                        return bytes;
                    }
                }
                return PdfEncoders.RawEncoding.GetBytes(Value);
            }
            set
            {
                Value = PdfEncoders.RawEncoding.GetString(value);
            }
        }

        internal override void WriteObject(PdfEdit.Pdf.IO.PdfWriter writer)
        {
            writer.WriteString(EncryptionValue, (Flags & PdfStringFlags.HexLiteral) != 0);
        }

        public override string ToString()
        {
            return PdfEncoders.RawEncoding.GetString(PdfEdit.Pdf.IO.PdfWriter.FormatString(EncryptionValue, (Flags & PdfStringFlags.HexLiteral) != 0));
        }
    }
}
