using System.Collections.Generic;
using System.Drawing.Printing;

namespace PdfPrintingNet
{
	/// <summary>
	/// One document of a multi-document job and how it is printed. The multi-document engines fill
	/// PagesToPrint from Pages and RangeType, and PrinterData (raw engine) or PrinterSettings
	/// (PrintDocument engine) for the printer; PdfPrint sets PdfPrintParent.
	/// </summary>
	public class SinglePdfDocumentPrintSettings
	{
		internal SinglePdfDocumentPrintSettings(PdfPrintDocument document)
		{
			Document = document;
			PagesToPrint = new List<int>();
			Pages = string.Empty;
			RangeType = PdfPrint.RangeTypes.All;
			IsContentCentered = true;
			Scale = PdfPrint.ScaleTypes.FitToMargins;
			CustomScale = 100;
			Margins = new Margins(0, 0, 0, 0);
			PrintOrientation = DocumentPrintRender.Orientation.Auto;
			Rotation = PdfRotation.Rotate0;
		}

		/// <summary>
		/// A PDF file (password null when it has none), which PdfPrint.Print loads for the job and
		/// frees when the job ends.
		/// </summary>
		public SinglePdfDocumentPrintSettings(string fileName, string password = null) : this((PdfPrintDocument)null)
		{
			FileName = fileName;
			Password = password;
		}

		internal PdfPrintDocument Document { get; set; }

		internal string FileName { get; set; }

		internal string Password { get; set; }

		/// <summary>
		/// Page range such as "1-3,5"; empty prints every page (filtered by RangeType).
		/// </summary>
		public string Pages { get; set; }

		public PdfPrint.RangeTypes RangeType { get; set; }

		/// <summary>
		/// 1-based page numbers to print, filled by the engine from Pages and RangeType.
		/// </summary>
		public List<int> PagesToPrint { get; set; }

		public bool PageAutoSize { get; set; }

		public bool AllowCustomSize { get; set; }

		public bool IsContentCentered { get; set; }

		public PdfPrint.ScaleTypes Scale { get; set; }

		public int CustomScale { get; set; }

		public Margins Margins { get; set; }

		internal DocumentPrintRender.Orientation PrintOrientation { get; set; }

		internal PdfRotation Rotation { get; set; }

		/// <summary>
		/// Null prints the document without a watermark.
		/// </summary>
		public PdfWatermark Watermark { get; set; }

		/// <summary>
		/// The printer settings of the PrintDocument engine; null for the raw engine.
		/// </summary>
		internal PrinterSettings PrinterSettings { get; set; }

		internal PdfPrint PdfPrintParent { get; set; }

		internal PrinterData PrinterData { get; set; }

		/// <summary>
		/// Opens the printer for this document with its page range, the parent's paper source and a
		/// device context, so that page settings read from it carry the printer's metrics.
		/// </summary>
		internal PrinterData GetPrinterData(string printerName)
		{
			PrinterData printerData = new PrinterData(printerName);
			printerData.Pages = Pages;
			if (PdfPrintParent != null && PdfPrintParent.PaperSource != null)
			{
				printerData.SetPaperSource(PdfPrintParent.PaperSource);
				printerData.CopyCurrentDevModeToDefaultDevMode();
			}
			printerData.RefreshHDC();
			return printerData;
		}
	}
}
