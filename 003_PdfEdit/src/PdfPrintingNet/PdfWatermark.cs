using System;
using System.Drawing;

namespace PdfPrintingNet
{
	/// <summary>
	/// A text and/or image mark drawn over printed pages (DocumentPrintRender) and, in the viewer,
	/// over displayed pages. X and Y are in hundredths of an inch, or percent of the printable area
	/// with UseRelativeCoordinates; Opacity is 0..100.
	/// </summary>
	public class PdfWatermark : IDisposable
	{
		public PdfWatermark()
		{
			PrintWatermark = true;
			Opacity = 100;
			TextColor = Color.Black;
			TextFont = new Font(FontFamily.GenericSansSerif, 36);
		}

		/// <summary>
		/// True when there is something to draw: a text or an image.
		/// </summary>
		public bool IsSet
		{
			get { return Image != null || !string.IsNullOrEmpty(Text); }
		}

		/// <summary>
		/// Whether the mark goes onto printed pages.
		/// </summary>
		public bool PrintWatermark { get; set; }

		public float X { get; set; }

		public float Y { get; set; }

		public bool UseRelativeCoordinates { get; set; }

		/// <summary>
		/// Degrees, clockwise.
		/// </summary>
		public float RotationAngle { get; set; }

		public Image Image { get; set; }

		public float Opacity { get; set; }

		public string Text { get; set; }

		public Color TextColor { get; set; }

		/// <summary>
		/// With this set, the font size follows the drawing scale (the viewer's zoom).
		/// </summary>
		public bool UseRelativeTextSize { get; set; }

		public Font TextFont { get; set; }

		public void Dispose()
		{
			if (Image != null)
			{
				Image.Dispose();
				Image = null;
			}
			if (TextFont != null)
			{
				TextFont.Dispose();
				TextFont = null;
			}
		}
	}
}
