namespace PdfEdit.Charting
{
    /// <summary>
    /// Vertical Alignment for Legends
    /// </summary>
    public enum VerticalAlignment
    {
        /// <summary>
        /// Align to the top of the plot area
        /// </summary>
        Top,

        /// <summary>
        /// Align to the centre of the plot area
        /// </summary>
        Center,

        /// <summary>
        /// Align to the bottom of the plot area
        /// </summary>
        Bottom
    }
}
