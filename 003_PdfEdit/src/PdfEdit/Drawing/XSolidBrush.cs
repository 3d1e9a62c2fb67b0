namespace PdfEdit.Drawing
{
    /// <summary>
    /// A brush of one color.
    /// </summary>
    public class XSolidBrush : XBrush
    {
        public XSolidBrush(XColor color)
        {
            Color = color;
        }

        public XColor Color { get; }

        internal override XColor FillColor => Color;
    }
}
