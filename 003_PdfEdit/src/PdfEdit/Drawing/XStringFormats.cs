namespace PdfEdit.Drawing
{
    /// <summary>
    /// Predefined string formats.
    /// </summary>
    public static class XStringFormats
    {
        /// <summary>
        /// Each read returns a new format, so changing one does not affect the others.
        /// </summary>
        public static XStringFormat TopLeft => new XStringFormat { Alignment = XStringAlignment.Near, LineAlignment = XStringAlignment.Near };
        public static XStringFormat TopRight => new XStringFormat { Alignment = XStringAlignment.Far, LineAlignment = XStringAlignment.Near };
        /// <summary>
        /// Centred both horizontally and vertically in the rectangle.
        /// </summary>
        public static XStringFormat Center => new XStringFormat { Alignment = XStringAlignment.Center, LineAlignment = XStringAlignment.Center };
    }
}
