using System;
using System.Globalization;
using System.Text;
using PdfEdit.Drawing.Pdf;
using PdfEdit.Pdf;

namespace PdfEdit.Drawing
{
    /// <summary>
    /// Draws on a PDF page or an XForm by writing content stream operators. Coordinates are in
    /// points with the origin at the top left and y growing downwards; they are turned into PDF
    /// space (origin bottom left) as they are written. The page content is added on Dispose.
    /// </summary>
    public class XGraphics : IDisposable
    {
        readonly PdfDocument _document;
        readonly PdfPage _page;
        readonly XForm _form;
        readonly StringBuilder _content;
        readonly double _left, _top;
        bool _disposed;

        XGraphics(PdfDocument document, PdfPage page, XForm form)
        {
            _document = document;
            _page = page;
            _form = form;
            if (page != null)
            {
                PdfRectangle box = page.MediaBox;
                _left = box.X1;
                _top = box.Y2;
                _content = new StringBuilder();
            }
            else
            {
                _top = form.Height;
                _content = form.Content;
            }
        }

        /// <summary>
        /// Draws on a page of a document; the drawing goes on top of the page's content.
        /// </summary>
        public static XGraphics FromPdfPage(PdfPage page)
        {
            return new XGraphics(page.Owner, page, null);
        }

        public static XGraphics FromForm(XForm form)
        {
            return new XGraphics(form.Document, null, form);
        }

        public void DrawLine(XPen pen, double x1, double y1, double x2, double y2)
        {
            _content.Append("q ").Append(Stroke(pen)).Append(Num(X(x1))).Append(' ').Append(Num(Y(y1))).Append(" m ")
                .Append(Num(X(x2))).Append(' ').Append(Num(Y(y2))).Append(" l S Q\n");
        }

        public void DrawRectangle(XPen pen, double x, double y, double width, double height)
        {
            DrawRectangle(pen, null, x, y, width, height);
        }

        public void DrawRectangle(XBrush brush, double x, double y, double width, double height)
        {
            DrawRectangle(null, brush, x, y, width, height);
        }

        /// <summary>
        /// Fills the rectangle with the brush, then outlines it with the pen (either may be null).
        /// </summary>
        public void DrawRectangle(XPen pen, XBrush brush, double x, double y, double width, double height)
        {
            _content.Append("q ").Append(Stroke(pen)).Append(Fill(brush))
                .Append(Num(X(x))).Append(' ').Append(Num(Y(y + height))).Append(' ').Append(Num(width)).Append(' ').Append(Num(height))
                .Append(" re ").Append(PaintOperator(pen, brush)).Append(" Q\n");
        }

        public void DrawEllipse(XPen pen, double x, double y, double width, double height)
        {
            DrawEllipse(pen, null, x, y, width, height);
        }

        public void DrawEllipse(XBrush brush, double x, double y, double width, double height)
        {
            DrawEllipse(null, brush, x, y, width, height);
        }

        void DrawEllipse(XPen pen, XBrush brush, double x, double y, double width, double height)
        {
            // Four Bézier quarter arcs.
            double rx = width / 2, ry = height / 2, cx = X(x + rx), cy = Y(y + ry);
            double kx = rx * Const.κ, ky = ry * Const.κ;
            _content.Append("q ").Append(Stroke(pen)).Append(Fill(brush))
                .Append(Point(cx + rx, cy)).Append(" m ")
                .Append(Point(cx + rx, cy + ky)).Append(' ').Append(Point(cx + kx, cy + ry)).Append(' ').Append(Point(cx, cy + ry)).Append(" c ")
                .Append(Point(cx - kx, cy + ry)).Append(' ').Append(Point(cx - rx, cy + ky)).Append(' ').Append(Point(cx - rx, cy)).Append(" c ")
                .Append(Point(cx - rx, cy - ky)).Append(' ').Append(Point(cx - kx, cy - ry)).Append(' ').Append(Point(cx, cy - ry)).Append(" c ")
                .Append(Point(cx + kx, cy - ry)).Append(' ').Append(Point(cx + rx, cy - ky)).Append(' ').Append(Point(cx + rx, cy)).Append(" c ")
                .Append(PaintOperator(pen, brush)).Append(" Q\n");
        }

        /// <summary>
        /// Draws one line of text placed in the rectangle by the format (left/center/right,
        /// top/center/bottom). Line breaks are not laid out here; XTextFormatter does that.
        /// </summary>
        public void DrawString(string s, XFont font, XBrush brush, XRect layoutRectangle, XStringFormat format)
        {
            double width = font.MeasureWidth(s);
            double x = layoutRectangle.X;
            if (format.Alignment == XStringAlignment.Center)
                x += (layoutRectangle.Width - width) / 2;
            else if (format.Alignment == XStringAlignment.Far)
                x += layoutRectangle.Width - width;
            double baseline = layoutRectangle.Y + font.Ascent;
            if (format.LineAlignment == XStringAlignment.Center)
                baseline += (layoutRectangle.Height - font.Ascent - font.Descent) / 2;
            else if (format.LineAlignment == XStringAlignment.Far)
                baseline = layoutRectangle.Y + layoutRectangle.Height - font.Descent;

            PdfTrueTypeFont pdfFont = PdfTrueTypeFont.Get(_document, font.Source);
            string name = AddResource("/Font", "F", pdfFont.Type0);
            _content.Append("q ").Append(Fill(brush)).Append("BT ").Append(name).Append(' ').Append(Num(font.Size)).Append(" Tf ")
                .Append(Point(X(x), Y(baseline))).Append(" Td ").Append(pdfFont.Encode(s)).Append(" Tj ET Q\n");
        }

        /// <summary>
        /// Draws the image scaled into the rectangle x, y, width, height (points).
        /// </summary>
        public void DrawImage(XImage image, double x, double y, double width, double height)
        {
            string name = AddResource("/XObject", "I", PdfImageXObject.Get(_document, image));
            _content.Append("q ").Append(Num(width)).Append(" 0 0 ").Append(Num(height)).Append(' ')
                .Append(Point(X(x), Y(y + height))).Append(" cm ").Append(name).Append(" Do Q\n");
        }

        /// <summary>
        /// Adds the drawing to the page, or to the form's stream.
        /// </summary>
        public void Dispose()
        {
            if (_disposed)
                return;
            _disposed = true;
            if (_page != null)
            {
                if (_content.Length > 0)
                    _page.AppendContent(Encoding.ASCII.GetBytes(_content.ToString()));
            }
            else
            {
                _form.DrawingFinished();
            }
        }

        /// <summary>
        /// The name under which the target's resources hold the object (category "/Font" or
        /// "/XObject"), adding it under a new name when it is not there yet.
        /// </summary>
        string AddResource(string category, string prefix, PdfDictionary item)
        {
            PdfDictionary resources = _page != null ? _page.Resources : _form.PdfForm.Elements.GetDictionary("/Resources");
            return PdfPage.AddResource(resources, category, prefix, item);
        }

        double X(double x) { return _left + x; }
        double Y(double y) { return _top - y; }

        static string Point(double x, double y)
        {
            return Num(x) + " " + Num(y);
        }

        static string Stroke(XPen pen)
        {
            return pen == null ? "" : Num(pen.Width) + " w " + pen.Color.ToPdfOperands() + " RG ";
        }

        static string Fill(XBrush brush)
        {
            return brush == null ? "" : brush.FillColor.ToPdfOperands() + " rg ";
        }

        static string PaintOperator(XPen pen, XBrush brush)
        {
            return pen != null && brush != null ? "B" : brush != null ? "f" : "S";
        }

        /// <summary>
        /// A number as a content stream operand: invariant culture, at most 4 decimals.
        /// </summary>
        internal static string Num(double value)
        {
            return value.ToString(Config.SignificantFigures4, CultureInfo.InvariantCulture);
        }
    }
}
