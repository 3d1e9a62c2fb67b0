using System;

namespace PdfEdit.Pdf
{
    /// <summary>
    /// How a PdfString is encoded and written. The encoding bits combine: PDFDocEncoding |
    /// MacRomanEncoding is Unicode, so a Unicode hex string is those two with HexLiteral.
    /// </summary>
    [Flags]
    public enum PdfStringFlags
    {
        RawEncoding = 0x00,
        PDFDocEncoding = 0x01,
        MacRomanEncoding = 0x02,
        Unicode = 0x03,
        EncodingMask = 0x0F,
        HexLiteral = 0x80,
    }
}
