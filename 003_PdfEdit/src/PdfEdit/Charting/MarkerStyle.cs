namespace PdfEdit.Charting
{
    /// <summary>
    /// Enumarated marker styles used when drawing markers on line line charts
    /// </summary>
    public enum MarkerStyle
    {
        /// <summary>
        /// None comes first, so an unset MarkerStyle field means no marker.
        /// </summary>
        None,
        Circle,
        Dash,
        Diamond,
        Dot,
        Plus,
        Square,
        Star,
        Triangle,
        X
    }
}
