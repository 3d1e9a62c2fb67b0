using System;
using PdfEdit.Drawing;

namespace PdfEdit.Charting
{
    /// <summary>
    /// Defines which font attributes to inherit
    /// </summary>
    [Flags]
    internal enum FontProperties
    {
        None = 0,
        /// <summary>
        /// Each member is its own bit so members can be combined: Bold | Italic is 0x0C.
        /// </summary>
        Name = 0x01, Size = 0x02, Bold = 0x04, Italic = 0x08, Underline = 0x10, Color = 0x20, Border = 0x40,
        Superscript = 0x80, Subscript = 0x100
    }
}
