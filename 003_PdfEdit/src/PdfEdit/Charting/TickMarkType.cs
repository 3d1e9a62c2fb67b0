namespace PdfEdit.Charting
{
    /// <summary>
    /// Types of tick marks
    /// </summary>
    public enum TickMarkType
    {
        /// <summary>
        /// None is the zero value and so the default for an unset field.
        /// </summary>
        None,
        Inside,
        Outside,
        Cross
    }
}
