namespace PdfEdit.Drawing
{
    /// <summary>
    /// Draws lines and outlines with a color and a width in points.
    /// </summary>
    public class XPen
    {
        public XPen(XColor color, double width)
        {
            Color = color;
            Width = width;
        }

        public XColor Color { get; }
        public double Width { get; }
    }
}
