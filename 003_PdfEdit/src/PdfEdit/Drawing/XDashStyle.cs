namespace PdfEdit.Drawing
{
    /// <summary>
    /// Specifies the style of dashed lines.
    /// </summary>
    public enum XDashStyle
    {
        /// <summary>
        /// Specifies a solid line.
        /// </summary>
        Solid = 0,

        /// <summary>
        /// Specifies a dashed line.
        /// </summary>
        Dash,

        /// <summary>
        /// Specifies a dotted line.
        /// </summary>
        Dot,

        /// <summary>
        /// Specifies an alternating dash/dot line.
        /// </summary>
        DashDot,

        /// <summary>
        /// Specifies a line which alternate between one dash and two dots.
        /// </summary>
        DashDotDot,

        /// <summary>
        /// Not yet supported.
        /// </summary>
        Custom
    }
}
