using System.Collections.Generic;

namespace PdfPrintingNet
{
	/// <summary>
	/// Several documents printed as one job (PdfPrint.Print(MultiPdfDocumentPrintSettings)), each
	/// with its own page range, scale, margins, orientation, rotation and watermark.
	/// </summary>
	public class MultiPdfDocumentPrintSettings
	{
		public MultiPdfDocumentPrintSettings()
		{
			JobName = string.Empty;
			DocumentList = new List<SinglePdfDocumentPrintSettings>();
		}

		public string JobName { get; set; }

		public List<SinglePdfDocumentPrintSettings> DocumentList { get; set; }
	}
}
