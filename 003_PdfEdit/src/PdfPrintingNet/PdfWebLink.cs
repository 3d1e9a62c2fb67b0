using System.Collections.Generic;
using System.Drawing;

namespace PdfPrintingNet
{
	/// <summary>
	/// A URL found in the page text, with the boxes of its text (page 96-DPI units).
	/// </summary>
	internal class PdfWebLink : PageElement
	{
		internal PdfWebLink(string url, List<RectangleF> rectangles)
		{
			Url = url;
			Rectangles = rectangles;
			Value = url;
			ElementType = PageElementType.WebLink;
		}

		public string Url { get; }

		public IEnumerable<RectangleF> Rectangles { get; }
	}
}
