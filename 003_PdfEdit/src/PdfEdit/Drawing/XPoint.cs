namespace PdfEdit.Drawing
{
    /// <summary>
    /// A point in XGraphics units (points, origin top left).
    /// </summary>
    public struct XPoint
    {
        public XPoint(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; }
        public double Y { get; }
    }
}
