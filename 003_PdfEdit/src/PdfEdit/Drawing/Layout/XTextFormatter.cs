using System.Collections.Generic;

namespace PdfEdit.Drawing.Layout
{
    /// <summary>
    /// Draws text into a rectangle line by line: keeps the text's line breaks and wraps words at
    /// the rectangle's width. Lines that do not fit below the rectangle's bottom are not drawn.
    /// </summary>
    public class XTextFormatter
    {
        readonly XGraphics _gfx;

        public XTextFormatter(XGraphics gfx)
        {
            _gfx = gfx;
        }

        /// <summary>
        /// Lines start at the top of the rectangle; the format's Alignment places each line
        /// horizontally.
        /// </summary>
        public void DrawString(string text, XFont font, XBrush brush, XRect layoutRectangle, XStringFormat format)
        {
            double y = layoutRectangle.Y;
            var lineFormat = new XStringFormat { Alignment = format.Alignment, LineAlignment = XStringAlignment.Near };
            foreach (string line in WrapLines(text, font, layoutRectangle.Width))
            {
                if (y + font.LineSpacing > layoutRectangle.Y + layoutRectangle.Height + 0.001)
                    break;
                _gfx.DrawString(line, font, brush, new XRect(layoutRectangle.X, y, layoutRectangle.Width, font.LineSpacing), lineFormat);
                y += font.LineSpacing;
            }
        }

        /// <summary>
        /// Splits the text at its line breaks, then wraps each paragraph at spaces so that a line
        /// is no wider than width; a word wider than width is broken between characters.
        /// </summary>
        internal static List<string> WrapLines(string text, XFont font, double width)
        {
            var lines = new List<string>();
            foreach (string paragraph in text.Replace("\r\n", "\n").Replace('\r', '\n').Split('\n'))
            {
                string line = "";
                foreach (string word in paragraph.Split(' '))
                {
                    string candidate = line.Length == 0 ? word : line + " " + word;
                    if (font.MeasureWidth(candidate) <= width)
                    {
                        line = candidate;
                        continue;
                    }
                    if (line.Length > 0)
                        lines.Add(line);
                    line = word;
                    while (line.Length > 1 && font.MeasureWidth(line) > width)
                    {
                        int n = line.Length - 1;
                        while (n > 1 && font.MeasureWidth(line.Substring(0, n)) > width)
                            n--;
                        lines.Add(line.Substring(0, n));
                        line = line.Substring(n);
                    }
                }
                lines.Add(line);
            }
            return lines;
        }
    }
}
