namespace PdfEdit.Drawing
{
    /// <summary>
    /// Specifies how the interior of a closed path is filled.
    /// </summary>
    public enum XFillMode
    {
        /// <summary>
        /// Specifies the alternate fill mode.
        /// </summary>
        Alternate,

        /// <summary>
        /// Specifies the winding fill mode.
        /// </summary>
        Winding,
    }
}
