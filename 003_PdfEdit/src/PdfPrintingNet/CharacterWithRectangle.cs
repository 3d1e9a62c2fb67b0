using System.Drawing;

namespace PdfPrintingNet
{
	/// <summary>
	/// One character of a page's text and its box in the page's 96-DPI units (top-left origin,
	/// unrotated). Made with only a page, it stands for "no character" (IsEmpty).
	/// </summary>
	internal class CharacterWithRectangle
	{
		public static readonly CharacterWithRectangle Empty = new CharacterWithRectangle(null);

		public CharacterWithRectangle(PdfPage page)
		{
			Page = page;
			IsEmpty = true;
		}

		internal CharacterWithRectangle(PdfPage page, char character, RectangleF rectangle)
		{
			Page = page;
			Character = character;
			Rectangle = rectangle;
		}

		public PdfPage Page { get; }

		public char Character { get; }

		public RectangleF Rectangle { get; }

		public bool IsEmpty { get; }
	}
}
