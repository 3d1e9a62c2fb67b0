using System.Drawing;
using PdfPrintingNet;

namespace PdfViewerNet
{
	/// <summary>
	///   A run of selected characters on one line of a page, with the rectangle that encloses them.
	/// </summary>
	internal class GroupedCharactersInRectangle
	{
		public GroupedCharactersInRectangle(PdfPage page, RectangleF rectangle, string text)
		{
			Page = page;
			Rectangle = rectangle;
			Text = text;
		}

		/// <summary>
		///   Gets the page the characters are on.
		/// </summary>
		public PdfPage Page { get; }

		/// <summary>
		///   Gets or sets the enclosing rectangle in page units.
		/// </summary>
		public RectangleF Rectangle { get; set; }

		/// <summary>
		///   Gets or sets the characters of the run.
		/// </summary>
		public string Text { get; set; }
	}
}
