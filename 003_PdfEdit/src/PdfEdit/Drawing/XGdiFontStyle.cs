namespace PdfEdit.Drawing
{
    /// <summary>
    /// XFontStyle wrapper for GDI and WPF without public visibility.
    /// </summary>
    [System.Flags]
    internal enum XGdiFontStyle
    {
        /// <summary>
        /// Each member equals the XFontStyle member of the same name, so a cast between the two
        /// keeps every flag: BoldItalic is 3 in both.
        /// </summary>
        Regular = XFontStyle.Regular,
        Bold = XFontStyle.Bold,
        Italic = XFontStyle.Italic,
        BoldItalic = Bold | Italic,
        Underline = XFontStyle.Underline,
        Strikeout = XFontStyle.Strikeout
    }
}
