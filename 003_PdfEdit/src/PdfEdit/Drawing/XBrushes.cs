namespace PdfEdit.Drawing
{
    /// <summary>
    /// Predefined brushes.
    /// </summary>
    public static class XBrushes
    {
        /// <summary>
        /// Each read returns a new brush instance.
        /// </summary>
        public static XSolidBrush Black => new XSolidBrush(XColors.Black);
        public static XSolidBrush LightGray => new XSolidBrush(XColors.LightGray);
    }
}
