namespace PdfEdit.Drawing
{
    /// <summary>
    /// Fills shapes and text.
    /// </summary>
    public abstract class XBrush
    {
        /// <summary>
        /// The fill color the brush sets in a content stream.
        /// </summary>
        internal abstract XColor FillColor { get; }
    }
}
