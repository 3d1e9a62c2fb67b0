namespace PdfEdit.Charting
{
    /// <summary>
    /// Defines where Data Labels should be displayed for a given chart
    /// </summary>
    public enum DataLabelPosition
    {
        /// <summary>
        /// Display the label centrally within a point
        /// </summary>
        Center,

        /// <summary>
        /// Display the label at the base (in a bar or column this would be where the bar or column would start)
        /// </summary>
        InsideBase,

        /// <summary>
        /// Display the label at the edge of the point where the axis value point is
        /// </summary>
        InsideEnd,

        /// <summary>
        /// Display the label outside the point at the axis value point
        /// </summary>
        OutsideEnd
    }
}
