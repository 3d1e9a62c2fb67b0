namespace PdfEdit.Drawing
{
    /// <summary>
    /// A rectangle in XGraphics units: X, Y is the top-left corner.
    /// </summary>
    public struct XRect
    {
        public XRect(double x, double y, double width, double height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        public double X { get; }
        public double Y { get; }
        public double Width { get; }
        public double Height { get; }
    }
}
