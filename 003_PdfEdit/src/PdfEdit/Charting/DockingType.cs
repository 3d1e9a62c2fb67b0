namespace PdfEdit.Charting
{
    /// <summary>
    /// Defines the position of the legend and caption in relation to the chart
    /// </summary>
    public enum DockingType
    {
        /// <summary>
        /// Draw the item at the top of the plot area
        /// </summary>
        Top,

        /// <summary>
        /// Draw the item at the bottom of the plot area
        /// </summary>
        Bottom,

        /// <summary>
        /// Draw the item at the left of the plot area
        /// </summary>
        Left,

        /// <summary>
        /// Draw the item at the right of the plot area
        /// </summary>
        Right
    }
}
