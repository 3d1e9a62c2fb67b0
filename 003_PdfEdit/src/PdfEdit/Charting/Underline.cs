namespace PdfEdit.Charting
{
    /// <summary>
    /// Enum representing the types of text underlining
    /// </summary>
    public enum Underline
    {
        /// <summary>
        /// None is the zero value, so text is not underlined unless set.
        /// </summary>
        None,
        Single,
        Words,
        Dotted,
        Dash,
        DotDash,
        DotDotDash
    }
}
