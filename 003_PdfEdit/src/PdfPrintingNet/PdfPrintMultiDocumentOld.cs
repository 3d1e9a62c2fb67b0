/*
 * Prints several PDF documents as one print job by subclassing PrintDocument and overriding its
 * begin, query, page and end hooks. The constructor expands the document list so that each printer
 * copy is its own entry. OnBeginPrint finds the first printable page, and OnQueryPageSettings
 * works out paper, orientation and scale for the current page. OnPrintPage draws that page and
 * then advances a shared cursor (document index and page index). OnEndPrint reports the final
 * status and restores the copy count. Begin and end events fire for the job, for each document
 * entry and for each page, and handlers can change page settings or cancel the job.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using DaldeRex;

namespace PdfPrintingNet
{
	internal class PdfPrintMultiDocumentOld : PrintDocument
	{
		public event EventHandler<PdfPrint.MultiDocumentPrintBeginEventArgs> MultiDocumentPrintBegin;

		public event EventHandler<PdfPrint.MultiDocumentPrintEndEventArgs> MultiDocumentPrintEnd;

		public event EventHandler<PdfPrint.SingleDocumentPrintBeginEventArgs> SingleDocumentPrintBegin;

		public event EventHandler<PdfPrint.SingleDocumentPrintEndEventArgs> SingleDocumentPrintEnd;

		public event EventHandler<PdfPrint.MultiDocumentPrintPageEventArgs> MultiDocumentPrintPageBegin;

		public event EventHandler<PdfPrint.MultiDocumentPrintPageEventArgs> MultiDocumentPrintPageEnd;

		public event EventHandler<PdfPrint.MultiDocumentPageQuerySettingsEventArgs> MultiDocumentPageQuerySettings;

		/// <summary>
		/// Expanded job list built by the constructor; a document with several copies appears as
		/// repeated references to the same settings object, so those entries share PagesToPrint and
		/// PrinterSettings.
		/// </summary>
		private List<SinglePdfDocumentPrintSettings> documents = new List<SinglePdfDocumentPrintSettings>();

		public bool IsDemo;

		public bool CompactPrintOutput = true;

		public bool PostScriptPassthrough;

		private string jobName = string.Empty;

		private PdfWatermark pageWatermark;

		/// <summary>
		/// Index into the current entry's PagesToPrint, not a PDF page number; MoveToNextPage
		/// briefly sets it to -1 while it moves to the next entry.
		/// </summary>
		private int currentPageIndex;

		/// <summary>
		/// Zero-based position of the current page across the whole job; it goes up by one for each
		/// page step and never resets between documents.
		/// </summary>
		private int multiDocumentPageIndex;

		private int currentDocumentIndex;

		public PdfPrint.Status PrintStatus;

		private int printedPageCount;

		/// <summary>
		/// Pages printed for the current document entry; it is reported in SingleDocumentPrintEnd
		/// and then reset to zero.
		/// </summary>
		private int documentPrintedPageCount;

		/// <summary>
		/// Set when a page-settings handler cancels; OnEndPrint then reports PRINTING_CANCELLED.
		/// </summary>
		private bool cancelled;

		/// <summary>
		/// Entry whose PrinterSettings had Copies overwritten in OnBeginPrint; OnEndPrint restores
		/// the copy count on that same object.
		/// </summary>
		private int settingsDocumentIndex;

		private short originalCopies;

		private bool noPages;

		/// <summary>
		/// Paper sizes already resolved per PDF page size, passed by ref to GetPaperSize so that
		/// repeated page sizes reuse an earlier lookup.
		/// </summary>
		private Dictionary<SizeF, PaperSize> paperSizeCache = new Dictionary<SizeF, PaperSize>();

		/// <summary>
		/// Baseline page settings of the current entry's printer; OnSingleDocumentPrintBegin
		/// rebuilds it, and each page query starts from a copy of it.
		/// </summary>
		private PdfPrintPageSettings defaultPageSettings;

		/// <summary>
		/// Settings for the page being printed; OnQueryPageSettings fills them, handlers may edit
		/// them, and OnPrintPage reads the scale and margins from them.
		/// </summary>
		private PdfPrintPageSettings currentPageSettings;

		/// <summary>
		/// The first page's query, made in OnBeginPrint and handed to the first page.
		/// </summary>
		private QueryPageSettingsEventArgs firstPageQuery;

		/// <summary>
		/// Each document is added to the job list once per copy in its own printer settings, so a
		/// document with Copies = 3 appears three times and is printed three times in a row. A
		/// document without printer settings counts as one copy. The job is marked as having no
		/// pages when no document in the expanded list has a page to print.
		/// </summary>
		public PdfPrintMultiDocumentOld(MultiPdfDocumentPrintSettings multiSettings)
		{
			if (multiSettings == null)
			{
				throw new ArgumentNullException("Print settings are NULL!");
			}
			jobName = multiSettings.JobName;
			base.PrintController = new StandardPrintController();
			List<SinglePdfDocumentPrintSettings> expandedDocuments = new List<SinglePdfDocumentPrintSettings>();
			foreach (SinglePdfDocumentPrintSettings documentSettings in multiSettings.DocumentList)
			{
				List<int> pagesToPrint = documentSettings.PagesToPrint;
				// Page numbers in PagesToPrint are 1-based PDF page numbers; later code subtracts
				// 1 before indexing Document.Pages.
				PagesUtil.FillPagesToPrint(ref pagesToPrint, documentSettings.Pages, documentSettings.RangeType, documentSettings.Document.Pages.Count, documentSettings.PrinterSettings);
				int copies = ((documentSettings.PrinterSettings != null) ? documentSettings.PrinterSettings.Copies : 1);
				for (int i = 0; i < copies; i++)
				{
					expandedDocuments.Add(documentSettings);
				}
			}
			documents = expandedDocuments;
			// Computed on the expanded list, so every print hook can stop at once when there is
			// nothing to print.
			noPages = documents.TrueForAll(document => document.PagesToPrint.Count == 0);
		}

		protected virtual void OnMultiDocumentPrintPageBegin(PdfPrint.MultiDocumentPrintPageEventArgs e)
		{
			MultiDocumentPrintPageBegin?.Invoke(this, e);
		}

		protected virtual void OnMultiDocumentPrintPageEnd(PdfPrint.MultiDocumentPrintPageEventArgs e)
		{
			MultiDocumentPrintPageEnd?.Invoke(this, e);
		}

		protected virtual void OnMultiDocumentPrintBegin(PdfPrint.MultiDocumentPrintBeginEventArgs e)
		{
			MultiDocumentPrintBegin?.Invoke(this, e);
		}

		protected virtual void OnMultiDocumentPrintEnd(PdfPrint.MultiDocumentPrintEndEventArgs e)
		{
			MultiDocumentPrintEnd?.Invoke(this, e);
		}

		protected virtual void OnSingleDocumentPrintBegin(PdfPrint.SingleDocumentPrintBeginEventArgs e)
		{
			// Switching to the entry's own printer settings must happen before its first page
			// query, because defaultPageSettings is read from them.
			base.PrinterSettings = documents[currentDocumentIndex].PrinterSettings;
			defaultPageSettings = PrinterData.GetPdfPrintPageSettings(base.PrinterSettings.DefaultPageSettings);
			SingleDocumentPrintBegin?.Invoke(this, e);
		}

		protected virtual void OnSingleDocumentPrintEnd(PdfPrint.SingleDocumentPrintEndEventArgs e)
		{
			SingleDocumentPrintEnd?.Invoke(this, e);
		}

		public virtual void OnMultiDocumentPageQuerySettings(PdfPrint.MultiDocumentPageQuerySettingsEventArgs e)
		{
			MultiDocumentPageQuerySettings?.Invoke(this, e);
		}

		private int GetTotalPageCount()
		{
			// Sums over the expanded list, so a document printed three times is counted three
			// times.
			int count = 0;
			foreach (SinglePdfDocumentPrintSettings item in documents)
			{
				count += item.Document.Pages.Count;
			}
			return count;
		}

		private int GetTotalPagesToPrintCount()
		{
			int count = 0;
			foreach (SinglePdfDocumentPrintSettings item in documents)
			{
				count += item.PagesToPrint.Count;
			}
			return count;
		}

		private PdfPrint.MultiDocPrintEventInfo CreateEventInfo()
		{
			PdfPrint.MultiDocPrintEventInfo multiDocPrintEventInfo = new PdfPrint.MultiDocPrintEventInfo();
			// Reads the shared cursor, so currentDocumentIndex must be a valid entry index when
			// this is called; OnEndPrint clamps it for that reason.
			multiDocPrintEventInfo.CurrentDocumentCurrentPrintPageIndex = currentPageIndex;
			multiDocPrintEventInfo.CurrentDocumentIndex = currentDocumentIndex;
			multiDocPrintEventInfo.CurrentDocument = documents[currentDocumentIndex].Document;
			multiDocPrintEventInfo.CurrentDocumentNumberOfPages = documents[currentDocumentIndex].Document.Pages.Count;
			multiDocPrintEventInfo.CurrentDocumentNumberOfPagesForPrint = documents[currentDocumentIndex].PagesToPrint.Count;
			// When the current document has no pages to print, the original page number is
			// reported as 0 and the page list is not indexed; otherwise it is the PDF page that
			// PagesToPrint holds at currentPageIndex.
			multiDocPrintEventInfo.CurrentDocumentOriginalPageNumber = ((multiDocPrintEventInfo.CurrentDocumentNumberOfPagesForPrint <= 0) ? 0 : documents[currentDocumentIndex].PagesToPrint[currentPageIndex]);
			multiDocPrintEventInfo.JobName = jobName;
			multiDocPrintEventInfo.MultiDocumentCurrentPrintPageIndex = multiDocumentPageIndex;
			multiDocPrintEventInfo.MultiDocumentNumberOfPagesForPrint = GetTotalPagesToPrintCount();
			multiDocPrintEventInfo.MultiDocumentTotalNumberOfPages = GetTotalPageCount();
			multiDocPrintEventInfo.NumberOfDocuments = documents.Count;
			multiDocPrintEventInfo.PrinterName = base.PrinterSettings.PrinterName;
			multiDocPrintEventInfo.JobId = 0;
			return multiDocPrintEventInfo;
		}

		private PrinterSettings SetCopies(PrinterSettings printerSettings, short copiesToPrint)
		{
			// Mutates the caller's PrinterSettings object directly; only one original value is
			// kept, so a later call would overwrite it.
			originalCopies = printerSettings.Copies;
			printerSettings.Copies = copiesToPrint;
			return printerSettings;
		}

		private void RestoreCopies(PrinterSettings printerSettings)
		{
			printerSettings.Copies = originalCopies;
		}

		protected override void OnBeginPrint(PrintEventArgs printEventArgs)
		{
			if (noPages)
			{
				Log.Instance.Write("There is not pages for printing.", LogLevel.INFO);
				printEventArgs.Cancel = true;
				return;
			}
			currentPageIndex = 0;
			multiDocumentPageIndex = 0;
			currentDocumentIndex = 0;
			// Skips entries with empty PagesToPrint; with entries A (0 pages) and B (2 pages) the
			// cursor ends at document 1, page 0.
			bool hasPages = MoveToFirstPrintablePage();
			printEventArgs.Cancel = !hasPages;
			if (!hasPages)
			{
				return;
			}
			settingsDocumentIndex = currentDocumentIndex;
			// Copies on the printer settings comes from the parent job, while the per-document
			// copies were already turned into repeated entries.
			base.PrinterSettings = SetCopies(documents[settingsDocumentIndex].PrinterSettings, documents[settingsDocumentIndex].PdfPrintParent.Copies);
			PdfPrint.MultiDocPrintEventInfo mdpEventInfo = CreateEventInfo();
			OnMultiDocumentPrintBegin(new PdfPrint.MultiDocumentPrintBeginEventArgs(mdpEventInfo));
			if (printEventArgs.Cancel || !hasPages)
			{
				return;
			}
			PdfPrintDocument document = documents[currentDocumentIndex].Document;
			OnSingleDocumentPrintBegin(new PdfPrint.SingleDocumentPrintBeginEventArgs(document, document.FileName, document.FileContent, mdpEventInfo));
			// Mono's PrintDocument gives the whole job the orientation DefaultPageSettings has when
			// the job starts, before any page is queried; the first page is queried here so that
			// the job starts with its orientation.
			firstPageQuery = new QueryPageSettingsEventArgs((PageSettings)DefaultPageSettings.Clone());
			OnQueryPageSettings(firstPageQuery);
			DefaultPageSettings.Landscape = firstPageQuery.PageSettings.Landscape;
		}

		protected override void OnQueryPageSettings(QueryPageSettingsEventArgs e)
		{
			// A later query, the one the print run makes for the first page, takes the settings
			// worked out in OnBeginPrint, so the first page is not computed twice and its handlers
			// do not run twice; the call in OnBeginPrint passes firstPageQuery itself and takes
			// the full path.
			if (firstPageQuery != null && firstPageQuery != e)
			{
				e.PageSettings = firstPageQuery.PageSettings;
				firstPageQuery = null;
				return;
			}
			if (noPages)
			{
				Log.Instance.Write("There is not pages for printing.", LogLevel.INFO);
				e.Cancel = true;
				return;
			}
			// Each page starts from the printer defaults, so changes made for one page do not
			// carry over to the next.
			currentPageSettings = defaultPageSettings.Copy();
			e.PageSettings.PaperSource = currentPageSettings.PaperSource;
			e.PageSettings.PrinterResolution = currentPageSettings.PrinterResolution;
			e.PageSettings.PaperSize = currentPageSettings.PaperSize;
			if (documents[currentDocumentIndex].PageAutoSize)
			{
				PdfPage pdfPage = documents[currentDocumentIndex].Document.Pages[documents[currentDocumentIndex].PagesToPrint[currentPageIndex] - 1];
				// Picks a printer paper size matching the PDF page's size in points; custom sizes
				// are allowed only when the document allows them.
				PaperSize paperSize = DocumentPrintOld.GetPaperSize(base.PrinterSettings, pdfPage.OriginalSizeFor72DPI, ref paperSizeCache, documents[currentDocumentIndex].AllowCustomSize);
				if (DocumentPrint.ChangedPaperSize(paperSize, currentPageSettings.PaperSize))
				{
					e.PageSettings.PaperSize = paperSize;
					currentPageSettings.PaperSize = paperSize;
				}
			}
			e.PageSettings.Landscape = currentPageSettings.Landscape;
			if (documents[currentDocumentIndex].PrintOrientation == DocumentPrintRender.Orientation.Auto)
			{
				PdfPage orientationPage = documents[currentDocumentIndex].Document.Pages[documents[currentDocumentIndex].PagesToPrint[currentPageIndex] - 1];
				// Auto orientation rotates when the paper and the page differ in shape: A4
				// portrait paper 827x1169 with a 842x595 page gives false and true, so Landscape
				// becomes true.
				bool paperIsLandscape = currentPageSettings.PaperSize.Width > currentPageSettings.PaperSize.Height;
				bool pageIsLandscape = orientationPage.OriginalSizeFor72DPI.Width > orientationPage.OriginalSizeFor72DPI.Height;
				bool autoLandscape = !(paperIsLandscape == pageIsLandscape);
				if (currentPageSettings.Landscape != autoLandscape)
				{
					e.PageSettings.Landscape = autoLandscape;
					currentPageSettings.Landscape = autoLandscape;
				}
			}
			else
			{
				bool requestedLandscape = documents[currentDocumentIndex].PrintOrientation == DocumentPrintRender.Orientation.Landscape;
				if (currentPageSettings.Landscape != requestedLandscape)
				{
					e.PageSettings.Landscape = requestedLandscape;
					currentPageSettings.Landscape = requestedLandscape;
				}
			}
			// Scale and margins are stored on currentPageSettings, so OnPrintPage draws with any
			// values a handler sets below.
			currentPageSettings.Scale = documents[currentDocumentIndex].Scale;
			currentPageSettings.CustomScale = documents[currentDocumentIndex].CustomScale;
			currentPageSettings.Margins = documents[currentDocumentIndex].Margins;
			PdfPrint.MultiDocPrintEventInfo multiDocPrintEventInfo = CreateEventInfo();
			PdfPrint.DocumentPageQuerySettingsEventArgs documentPageQuerySettingsEventArgs = new PdfPrint.DocumentPageQuerySettingsEventArgs(documents[currentDocumentIndex].Document, documents[currentDocumentIndex].Document.FileName, documents[currentDocumentIndex].Document.FileContent, currentPageIndex, documents[currentDocumentIndex].PagesToPrint[currentPageIndex], documents[currentDocumentIndex].PagesToPrint.Count, new PdfPrint.QueryPageSettingsEventArgs(currentPageSettings, documents[currentDocumentIndex].Document), base.PrinterSettings.PrinterName, 0);
			// Snapshot taken before the handlers run; comparing against it shows which fields the
			// handlers changed, and only those are copied back to the printer's page settings.
			PdfPrintPageSettings pdfPrintPageSettings = currentPageSettings.Copy();
			PdfPrint.MultiDocumentPageQuerySettingsEventArgs multiDocEventArgs = new PdfPrint.MultiDocumentPageQuerySettingsEventArgs(documentPageQuerySettingsEventArgs, multiDocPrintEventInfo);
			OnMultiDocumentPageQuerySettings(multiDocEventArgs);
			if (documentPageQuerySettingsEventArgs.QueryPageSettingsEventArgs.Cancel)
			{
				cancelled = true;
				e.Cancel = true;
				return;
			}
			if (!PrinterData.IsDifferentPageSettings(pdfPrintPageSettings, currentPageSettings))
			{
				return;
			}
			if (pdfPrintPageSettings.Landscape != currentPageSettings.Landscape)
			{
				e.PageSettings.Landscape = currentPageSettings.Landscape;
			}
			if (pdfPrintPageSettings.PaperSize != currentPageSettings.PaperSize)
			{
				e.PageSettings.PaperSize = currentPageSettings.PaperSize;
			}
			if (pdfPrintPageSettings.PaperSource != currentPageSettings.PaperSource)
			{
				e.PageSettings.PaperSource = currentPageSettings.PaperSource;
			}
			if (pdfPrintPageSettings.PrinterResolution != currentPageSettings.PrinterResolution)
			{
				e.PageSettings.PrinterResolution = currentPageSettings.PrinterResolution;
			}
		}

		protected override void OnEndPrint(PrintEventArgs e)
		{
			// Mono hands DefaultPageSettings' orientation to CUPS after this, which would turn the
			// sheets after the first once more; they already have the job's orientation.
			DefaultPageSettings.Landscape = false;
			if (noPages)
			{
				Log.Instance.Write("There is not pages for printing.", LogLevel.INFO);
				e.Cancel = true;
				return;
			}
			// After the last page MoveToNextPage leaves the cursor one entry past the end with
			// page index -1; these clamps keep CreateEventInfo inside the list.
			if (currentDocumentIndex == documents.Count)
			{
				currentDocumentIndex--;
			}
			if (currentPageIndex < 0)
			{
				currentPageIndex = 0;
			}
			if (currentDocumentIndex < 0)
			{
				currentDocumentIndex = 0;
			}
			int pagesToPrintCount = 0;
			foreach (SinglePdfDocumentPrintSettings item in documents)
			{
				pagesToPrintCount += item.PagesToPrint.Count;
			}
			// Fewer printed pages than planned also counts as cancelled; otherwise PrintStatus
			// keeps whatever value it already holds.
			if (cancelled || printedPageCount < pagesToPrintCount)
			{
				PrintStatus = PdfPrint.Status.PRINTING_CANCELLED;
			}
			PdfPrint.MultiDocPrintEventInfo mdpEventInfo = CreateEventInfo();
			OnMultiDocumentPrintEnd(new PdfPrint.MultiDocumentPrintEndEventArgs(mdpEventInfo, printedPageCount, PrintStatus));
			RestoreCopies(documents[settingsDocumentIndex].PrinterSettings);
		}

		private bool MoveToNextPage()
		{
			if (currentDocumentIndex >= documents.Count)
			{
				return false;
			}
			// Stays in the current entry while pages remain; otherwise it moves to the next entry
			// with page index -1, so the increment there lands on 0. With A holding 2 pages and B
			// holding 1, leaving A's page 1 gives B's page 0 and job index 2. An empty entry fails
			// the test (-1 < -1) and is skipped.
			if (currentPageIndex < documents[currentDocumentIndex].PagesToPrint.Count - 1)
			{
				currentPageIndex++;
				multiDocumentPageIndex++;
				return true;
			}
			currentPageIndex = -1;
			currentDocumentIndex++;
			return MoveToNextPage();
		}

		private bool MoveToFirstPrintablePage()
		{
			if (currentDocumentIndex >= documents.Count)
			{
				return false;
			}
			// Unlike MoveToNextPage it does not advance; it accepts the current page if it exists
			// and otherwise skips to the next entry.
			if (currentPageIndex < documents[currentDocumentIndex].PagesToPrint.Count)
			{
				return true;
			}
			currentPageIndex = 0;
			currentDocumentIndex++;
			return MoveToFirstPrintablePage();
		}

		protected override void OnPrintPage(PrintPageEventArgs e)
		{
			if (noPages)
			{
				Log.Instance.Write("There is not pages for printing.", LogLevel.INFO);
				e.Cancel = true;
				return;
			}
			// Captured before the cursor moves, so the end events below describe the page that was
			// just drawn.
			PdfPrint.MultiDocPrintEventInfo mdpEventInfo = CreateEventInfo();
			PdfPrint.MultiDocumentPrintPageEventArgs multiDocumentPrintPageEventArgs = new PdfPrint.MultiDocumentPrintPageEventArgs(mdpEventInfo);
			OnMultiDocumentPrintPageBegin(multiDocumentPrintPageEventArgs);
			// A watermark set by a page handler replaces the document's own watermark for this
			// page only.
			pageWatermark = multiDocumentPrintPageEventArgs.Watermark;
			SinglePdfDocumentPrintSettings singlePdfDocumentPrintSettings = documents[currentDocumentIndex];
			singlePdfDocumentPrintSettings.Document.PostScriptPassthrough = PostScriptPassthrough;
			singlePdfDocumentPrintSettings.Document.CompactPrintOutput = CompactPrintOutput;
			DocumentPrintRender.DrawPageOnPageGraphics(e, IsDemo, pageWatermark ?? singlePdfDocumentPrintSettings.Watermark, singlePdfDocumentPrintSettings.Document, singlePdfDocumentPrintSettings.PagesToPrint, currentPageIndex, currentPageSettings.Scale, currentPageSettings.CustomScale, singlePdfDocumentPrintSettings.IsContentCentered, currentPageSettings.Margins, singlePdfDocumentPrintSettings.Rotation, e.PageSettings.Bounds);
			documentPrintedPageCount++;
			// Advancing here leaves the cursor on the next page before the print run queries its
			// settings.
			e.HasMorePages = MoveToNextPage();
			// A change of entry, including the next copy of the same document, ends the previous
			// entry and begins the next one; the begin switches printer settings before the next
			// page query.
			if (currentDocumentIndex != mdpEventInfo.CurrentDocumentIndex)
			{
				PdfPrintDocument pdfPrintDocument = documents[mdpEventInfo.CurrentDocumentIndex].Document;
				OnSingleDocumentPrintEnd(new PdfPrint.SingleDocumentPrintEndEventArgs(pdfPrintDocument, pdfPrintDocument.FileName, pdfPrintDocument.FileContent, mdpEventInfo, documentPrintedPageCount, PdfPrint.Status.OK));
				documentPrintedPageCount = 0;
				if (e.HasMorePages)
				{
					PdfPrintDocument nextDocument = documents[currentDocumentIndex].Document;
					OnSingleDocumentPrintBegin(new PdfPrint.SingleDocumentPrintBeginEventArgs(nextDocument, nextDocument.FileName, nextDocument.FileContent, CreateEventInfo()));
				}
			}
			OnMultiDocumentPrintPageEnd(new PdfPrint.MultiDocumentPrintPageEventArgs(mdpEventInfo));
			// Compared in OnEndPrint with the planned page total to decide the final status.
			printedPageCount++;
		}
	}
}
