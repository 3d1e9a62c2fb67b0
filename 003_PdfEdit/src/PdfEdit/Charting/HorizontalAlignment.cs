namespace PdfEdit.Charting
{
    /// <summary>
    /// Horizontal Alignment for Legends
    /// </summary>
    public enum HorizontalAlignment
    {
        /// <summary>
        /// Align to the left of the plot area
        /// </summary>
        Left,

        /// <summary>
        /// Align to the right of the plot area
        /// </summary>
        Right,

        /// <summary>
        /// Align to the center of the plot area
        /// </summary>
        Center
    }
}
