using System;
using PdfEdit.Drawing;

namespace PdfEdit.Pdf
{
    /// <summary>
    /// A rectangle [x1 y1 x2 y2] in PDF units, as in /MediaBox.
    /// </summary>
    public sealed class PdfRectangle : PdfItem
    {
        public PdfRectangle(double x1, double y1, double x2, double y2)
        {
            X1 = Math.Min(x1, x2);
            Y1 = Math.Min(y1, y2);
            X2 = Math.Max(x1, x2);
            Y2 = Math.Max(y1, y2);
        }

        /// <summary>
        /// The rectangle from rect.X, rect.Y to rect.X + Width, rect.Y + Height, in PDF units.
        /// </summary>
        public PdfRectangle(XRect rect) : this(rect.X, rect.Y, rect.X + rect.Width, rect.Y + rect.Height)
        {
        }

        internal PdfRectangle(PdfArray array)
            : this(array.Elements.GetReal(0), array.Elements.GetReal(1), array.Elements.GetReal(2), array.Elements.GetReal(3))
        {
        }

        public double X1 { get; }
        public double Y1 { get; }
        public double X2 { get; }
        public double Y2 { get; }

        public double Width
        {
            get { return X2 - X1; }
        }

        public double Height
        {
            get { return Y2 - Y1; }
        }

        public override string ToString()
        {
            return "[" + new PdfReal(X1) + " " + new PdfReal(Y1) + " " + new PdfReal(X2) + " " + new PdfReal(Y2) + "]";
        }
    }
}
