namespace PdfEdit.Charting
{
    /// <summary>
    /// The different chart types
    /// </summary>
    public enum ChartType
    {
        /// <summary>
        /// Draws a Line chart 
        /// </summary>
        Line = 0,

        /// <summary>
        /// Draws a 2D Column chart
        /// </summary>
        Column2D = 1,

        /// <summary>
        /// Draws a Stacked 2D Column chart
        /// </summary>
        ColumnStacked2D = 2,

        /// <summary>
        /// Draws a Area chart
        /// </summary>
        Area2D = 3,

        /// <summary>
        /// Draws a Bar chart
        /// </summary>
        Bar2D = 4,

        /// <summary>
        /// Draws a Stacked 2D Bar chart
        /// </summary>
        BarStacked2D = 5,

        /// <summary>
        /// Draws a 2D Pie chart
        /// </summary>
        Pie2D = 6,

        /// <summary>
        /// Draws a 2D Pie chart with the data points exploded from the centre
        /// </summary>
        PieExploded2D = 7
    }
}
