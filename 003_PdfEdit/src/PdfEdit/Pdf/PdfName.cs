using System.Text;

namespace PdfEdit.Pdf
{
    /// <summary>
    /// A PDF name. Value keeps the leading slash ("/Type"); each char stands for one byte.
    /// </summary>
    public sealed class PdfName : PdfItem
    {
        public PdfName(string value)
        {
            Value = value.StartsWith("/") ? value : "/" + value;
        }

        public string Value { get; }

        /// <summary>
        /// Gives the name as written in a file: bytes outside '!'..'~', delimiters and '#' as #xx.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder("/");
            for (int i = 1; i < Value.Length; i++)
            {
                char ch = Value[i];
                if (ch < '!' || ch > '~' || "#()<>[]{}/%".IndexOf(ch) >= 0)
                    sb.Append('#').Append(((int)ch & 0xFF).ToString("X2"));
                else
                    sb.Append(ch);
            }
            return sb.ToString();
        }
    }
}
