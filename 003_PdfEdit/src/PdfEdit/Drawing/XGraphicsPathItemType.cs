namespace PdfEdit.Drawing
{
    /// <summary>
    /// Types of items stored in a XGraphicsPath.
    /// </summary>
    internal enum XGraphicsPathItemType
    {
        /// <summary>
        /// The path item is a line.
        /// </summary>
        Lines,

        /// <summary>
        /// The path item is a Bézier spline.
        /// </summary>
        Beziers,

        /// <summary>
        /// The path item is a cardinal spline.
        /// </summary>
        Curve,

        /// <summary>
        /// The path item is an arc.
        /// </summary>
        Arc,

        /// <summary>
        /// The path item is a rectangle.
        /// </summary>
        Rectangle,

        /// <summary>
        /// The path item is a rounded rectangle.
        /// </summary>
        RoundedRectangle,

        /// <summary>
        /// The path item is an ellipse.
        /// </summary>
        Ellipse,

        /// <summary>
        /// The path item is a polygon.
        /// </summary>
        Polygon,

        /// <summary>
        /// Closes the current figure and connects the last point 
        /// with the starting point of current figure.
        /// All properties of the pen and brushes apply to that line.
        /// </summary>
        CloseFigure,

        /// <summary>
        /// Starts a new figure without closing the current figure and 
        /// all subsequent points added to the path are added to this new figure. 
        /// </summary>
        StartFigure
    }
}
