using System.Drawing;
using System.Drawing.Printing;

namespace PdfPrintingNet
{
	/// <summary>
	/// The settings of one printed page: paper, tray, resolution, orientation, colour, scale and
	/// margins, plus what the printer reports (bounds, hard margins, printable area; all in
	/// hundredths of an inch). The print engines copy it per page and compare copies to see what
	/// an event handler changed.
	/// </summary>
	public class PdfPrintPageSettings
	{
		private Rectangle bounds;
		private float hardMarginX;
		private float hardMarginY;
		private RectangleF printableArea;

		public PdfPrintPageSettings()
		{
			Scale = PdfPrint.ScaleTypes.FitToMargins;
			CustomScale = 100;
			Margins = new Margins(0, 0, 0, 0);
		}

		public PaperSize PaperSize { get; set; }

		public PaperSource PaperSource { get; set; }

		public PrinterResolution PrinterResolution { get; set; }

		public bool Landscape { get; set; }

		public bool Color { get; set; }

		public PdfPrint.ScaleTypes Scale { get; set; }

		/// <summary>
		/// Percent of the size fitted to the margins, used with ScaleTypes.CustomScale.
		/// </summary>
		public int CustomScale { get; set; }

		public Margins Margins { get; set; }

		public Rectangle Bounds
		{
			get { return bounds; }
		}

		public float HardMarginX
		{
			get { return hardMarginX; }
		}

		public float HardMarginY
		{
			get { return hardMarginY; }
		}

		public RectangleF PrintableArea
		{
			get { return printableArea; }
		}

		internal void SetBounds(Rectangle value)
		{
			bounds = value;
		}

		internal void SetHardMarginX(float value)
		{
			hardMarginX = value;
		}

		internal void SetHardMarginY(float value)
		{
			hardMarginY = value;
		}

		internal void SetPrintableArea(RectangleF value)
		{
			printableArea = value;
		}

		/// <summary>
		/// A copy whose Margins is a separate object, so a handler editing the copy's margins leaves
		/// the original unchanged; paper, source and resolution objects are shared.
		/// </summary>
		public PdfPrintPageSettings Copy()
		{
			PdfPrintPageSettings copy = (PdfPrintPageSettings)MemberwiseClone();
			copy.Margins = Margins == null ? null : (Margins)Margins.Clone();
			return copy;
		}
	}
}
