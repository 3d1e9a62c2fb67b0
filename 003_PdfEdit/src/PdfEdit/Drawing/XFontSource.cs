namespace PdfEdit.Drawing
{
    /// <summary>
    /// The data of a font file.
    /// </summary>
    internal sealed class XFontSource
    {
    }
}
