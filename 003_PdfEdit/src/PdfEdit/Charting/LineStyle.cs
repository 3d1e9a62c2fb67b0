namespace PdfEdit.Charting
{
    /// <summary>
    /// Enum of line styles, currently only single supported
    /// </summary>
    public enum LineStyle
    {
        /// <summary>
        /// Single is the only member and also the default value.
        /// </summary>
        Single
    }
}
