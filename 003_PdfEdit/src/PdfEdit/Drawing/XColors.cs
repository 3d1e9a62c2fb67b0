namespace PdfEdit.Drawing
{
    /// <summary>
    /// Predefined colors.
    /// </summary>
    public static class XColors
    {
        /// <summary>
        /// Each read builds the colour again from its known colour.
        /// </summary>
        public static XColor Black => XColor.FromKnownColor(XKnownColor.Black);
        public static XColor LightGray => XColor.FromKnownColor(XKnownColor.LightGray);
    }
}
