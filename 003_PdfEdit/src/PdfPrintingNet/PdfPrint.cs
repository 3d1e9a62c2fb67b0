/*
 * Holds the settings of a PDF print job and hands them to one of two engine families, chosen by
 * UsePrintDocument: one built on PrintDocument, or one driving the printer through PrinterData and
 * its device context. Each Print overload follows the same steps. It calls BeginJob first, copies
 * the settings onto a new engine object, and relays each engine event it subscribes to this
 * object's own event, with this object as sender. It then runs the engine and returns the engine's
 * PrintStatus. The multi-document overload loads entries that carry only a file name, prints
 * through PrintDocuments, and in a finally block frees just those entries, so documents the caller
 * supplied stay open. The nested classes carry the data those events pass.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using CreateLibraryLicenseKey;
using TWHelper;

namespace PdfPrintingNet
{
	/// <summary>
	/// Prints PDF documents: one document through DocumentPrint (raw spooler) or DocumentPrintOld
	/// (PrintDocument), several as one job through PdfPrintMultiDocument or
	/// PdfPrintMultiDocumentOld; UsePrintDocument chooses. Without a print licence (SetLicenseInfo)
	/// every page carries the demo mark.
	/// </summary>
	public class PdfPrint
	{
		public enum ScaleTypes
		{
			FitToMargins,
			Shrink,
			CustomScale,
			ActualSize
		}

		public enum RangeTypes
		{
			All,
			JustEven,
			JustOdd
		}

		/// <summary>
		/// Returned by every Print overload; the value is read from the engine's PrintStatus after
		/// its Print call returns.
		/// </summary>
		public enum Status
		{
			OK,
			PRINTING_CANCELLED,
			NOT_ENOUGH_MEMORY,
			UNKNOWN_ERROR
		}

		/// <summary>
		/// Starts as NonValid, so a new object stays in demo mode until SetLicenseInfo sets a print
		/// or full licence.
		/// </summary>
		private LicenseUtil.LicenseType _licenseType = LicenseUtil.LicenseType.NonValid;

		/// <summary>
		/// A PrinterSettings created without a name reports the system default printer, which
		/// becomes PrinterName. CustomScale 100 only matters once Scale is CustomScale. Watermark
		/// starts as an empty object rather than null.
		/// </summary>
		public PdfPrint()
		{
			PrinterName = new PrinterSettings().PrinterName;
			Pages = string.Empty;
			RangeType = RangeTypes.All;
			Scale = ScaleTypes.FitToMargins;
			CustomScale = 100;
			Margins = new Margins(0, 0, 0, 0);
			PrintOrientation = DocumentPrintRender.Orientation.Auto;
			IsContentCentered = true;
			Rotation = PdfRotation.Rotate0;
			Copies = 1;
			Watermark = new PdfWatermark();
		}

		/// <summary>
		/// Checks the print licence; returns true when printing is licensed (no demo mark).
		/// </summary>
		public bool SetLicenseInfo(string company, string key)
		{
			// The result is stored whatever it is, so a later call with a bad key puts a licensed
			// object back into demo mode.
			_licenseType = LicenseUtil.GetLicenseType(company, key, true, Helper.GetReleaseDate(), LicenseUtil.LicenseType.ValidPrint);
			return !IsDemo;
		}

		/// <summary>
		/// True unless a print or full licence was set: pages then carry the demo mark.
		/// </summary>
		public bool IsDemo
		{
			get { return _licenseType != LicenseUtil.LicenseType.ValidPrint && _licenseType != LicenseUtil.LicenseType.ValidFull; }
		}

		/// <summary>
		/// The printer; the system's default printer unless set.
		/// </summary>
		public string PrinterName { get; set; }

		/// <summary>
		/// Print through System.Drawing.Printing.PrintDocument (DocumentPrintOld,
		/// PdfPrintMultiDocumentOld) instead of the raw spooler engines.
		/// </summary>
		public bool UsePrintDocument { get; set; }

		/// <summary>
		/// Job name shown by the spooler; the file name when empty.
		/// </summary>
		public string DocumentName { get; set; }

		/// <summary>
		/// Page range such as "3,1" or "2-4"; empty prints every page (filtered by RangeType).
		/// </summary>
		public string Pages { get; set; }

		public RangeTypes RangeType { get; set; }

		public ScaleTypes Scale { get; set; }

		/// <summary>
		/// Percent of the size fitted to the margins, with ScaleTypes.CustomScale.
		/// </summary>
		public int CustomScale { get; set; }

		/// <summary>
		/// Hundredths of an inch.
		/// </summary>
		public Margins Margins { get; set; }

		internal DocumentPrintRender.Orientation PrintOrientation { get; set; }

		public bool IsContentCentered { get; set; }

		internal PdfRotation Rotation { get; set; }

		/// <summary>
		/// Copies is a short because it is assigned directly to PrinterSettings.Copies and to the
		/// device mode's dmCopies. Neither multi-document path reads it.
		/// </summary>
		public short Copies { get; set; }

		/// <summary>
		/// Make copies by printing pages again even when the driver could make them.
		/// </summary>
		public bool ForceApplicationCopies { get; set; }

		/// <summary>
		/// Tray to print from; null for the printer's default.
		/// </summary>
		public PaperSource PaperSource { get; set; }

		/// <summary>
		/// Choose the paper per page from the page size.
		/// </summary>
		public bool PageAutoSize { get; set; }

		public bool AllowCustomSize { get; set; }

		/// <summary>
		/// Read only by the single-document overload. Multi-document jobs pass the settings object
		/// to the engine, which takes each document's own watermark.
		/// </summary>
		public PdfWatermark Watermark { get; set; }

		/// <summary>
		/// Single-document events. Print(fileName) and Print(document) raise them with this object
		/// as sender, from either engine.
		/// </summary>
		public event EventHandler<DocumentPrintBeginEventArgs> DocumentPrintBegin;

		public event EventHandler<DocumentPrintEndEventArgs> DocumentPrintEnd;

		public event EventHandler<DocumentPrintPageEventArgs> DocumentPrintPageBegin;

		public event EventHandler<DocumentPrintPageEventArgs> DocumentPrintPageEnd;

		public event EventHandler<DocumentPageQuerySettingsEventArgs> PageSettingsQuery;

		/// <summary>
		/// Multi-document events. Only Print(MultiPdfDocumentPrintSettings) raises them, through
		/// PrintDocuments.
		/// </summary>
		public event EventHandler<MultiDocumentPrintBeginEventArgs> MultiDocumentPrintBegin;

		public event EventHandler<MultiDocumentPrintEndEventArgs> MultiDocumentPrintEnd;

		public event EventHandler<SingleDocumentPrintBeginEventArgs> SingleDocumentPrintBegin;

		public event EventHandler<SingleDocumentPrintEndEventArgs> SingleDocumentPrintEnd;

		public event EventHandler<MultiDocumentPrintPageEventArgs> MultiDocumentPrintPageBegin;

		public event EventHandler<MultiDocumentPrintPageEventArgs> MultiDocumentPrintPageEnd;

		public event EventHandler<MultiDocumentPageQuerySettingsEventArgs> MultiDocumentPageQuerySettings;

		/// <summary>
		/// Prints a PDF file (password null when it has none) with this object's settings and
		/// returns how the job ended.
		/// </summary>
		public Status Print(string fileName, string password = null)
		{
			PdfLibrary.EnsureLoaded();
			// The third argument is true unless Helper.DisableAutomaticFlatten is set. A refused
			// file or wrong password throws here, before BeginJob shows any notice. The using
			// block closes the document when Print returns or throws, so callers of this overload
			// never hold it.
			using (PdfPrintDocument document = PdfPrintDocument.Load(fileName, password, !Helper.DisableAutomaticFlatten, true, false, false, false))
			{
				return Print(document);
			}
		}

		/// <summary>
		/// Prints one document with this object's settings and returns how the job ended.
		/// </summary>
		internal Status Print(PdfPrintDocument document)
		{
			// Checked before BeginJob, so a null document fails without the demo notice appearing.
			if (document == null)
			{
				throw new ArgumentNullException("document");
			}
			// Runs before any engine object exists, so in demo mode nothing is printed until the
			// notice has closed.
			BeginJob();
			// Example: DocumentName "" with FileName "report.pdf" gives the job name "report.pdf".
			// A document loaded from bytes has a null FileName, so it gets a null name unless
			// DocumentName is set.
			string documentName = string.IsNullOrEmpty(DocumentName) ? document.FileName : DocumentName;

			if (UsePrintDocument)
			{
				// In PrintDocument mode the copy count goes to the driver through PrinterSettings.
				// ForceApplicationCopies is used only in the other mode.
				DocumentPrintOld printDocument = new DocumentPrintOld(document);
				printDocument.PrinterSettings.PrinterName = PrinterName;
				printDocument.PrinterSettings.Copies = Copies;
				// A null PaperSource leaves the printer's default tray in DefaultPageSettings.
				if (PaperSource != null)
				{
					printDocument.DefaultPageSettings.PaperSource = PaperSource;
				}
				printDocument.DocumentName = documentName;
				// Here the page range goes to the engine. In the other mode it goes to PrinterData
				// instead.
				printDocument.Pages = Pages;
				printDocument.RangeType = RangeType;
				printDocument.ScaleType = Scale;
				printDocument.CustomScale = CustomScale;
				printDocument.Margins = Margins;
				printDocument.PrintOrientation = PrintOrientation;
				printDocument.IsCentered = IsContentCentered;
				printDocument.Rotation = Rotation;
				printDocument.PageAutoSize = PageAutoSize;
				printDocument.AllowCustomSize = AllowCustomSize;
				printDocument.Watermark = Watermark;
				printDocument.IsDemo = IsDemo;
				// Each lambda re-raises with this PdfPrint as sender and passes the engine's args
				// object unchanged, so a Watermark or Cancel set by a subscriber reaches the
				// engine. The event field is read at raise time, so handlers added during the job
				// are seen, and no subscriber means no call.
				printDocument.DocumentPrintBegin += (s, e) => DocumentPrintBegin?.Invoke(this, e);
				printDocument.DocumentPrintEnd += (s, e) => DocumentPrintEnd?.Invoke(this, e);
				printDocument.DocumentPrintPageBegin += (s, e) => DocumentPrintPageBegin?.Invoke(this, e);
				printDocument.DocumentPrintPageEnd += (s, e) => DocumentPrintPageEnd?.Invoke(this, e);
				printDocument.PageSettingsQuery += (s, e) => PageSettingsQuery?.Invoke(this, e);
				// Disposes the PrintDocument after PrintStatus is read, and also when Print
				// throws.
				using (printDocument)
				{
					printDocument.Print();
					return printDocument.PrintStatus;
				}
			}

			// In spooler mode, PrinterData for the named printer carries the page range, copies
			// and tray.
			PrinterData printerData = new PrinterData(PrinterName);
			printerData.Pages = Pages;
			printerData.CurrentDevMode.dmCopies = Copies;
			if (PaperSource != null)
			{
				printerData.SetPaperSource(PaperSource);
			}
			// Runs after copies and tray have been set on the current device mode, so the default
			// mode carries them too. Moving it earlier would drop those changes from the default
			// mode.
			printerData.CopyCurrentDevModeToDefaultDevMode();

			DocumentPrint documentPrint = new DocumentPrint(document);
			documentPrint.PrinterData = printerData;
			documentPrint.DocumentName = documentName;
			documentPrint.RangeType = RangeType;
			documentPrint.ScaleType = Scale;
			documentPrint.CustomScale = CustomScale;
			documentPrint.Margins = Margins;
			documentPrint.PrintOrientation = PrintOrientation;
			documentPrint.IsCentered = IsContentCentered;
			documentPrint.Rotation = Rotation;
			documentPrint.PageAutoSize = PageAutoSize;
			documentPrint.AllowCustomSize = AllowCustomSize;
			// Only this mode passes ForceApplicationCopies. With it set, copies are made by
			// printing the pages again rather than through dmCopies.
			documentPrint.ForceApplicationCopies = ForceApplicationCopies;
			documentPrint.Watermark = Watermark;
			documentPrint.IsDemo = IsDemo;
			documentPrint.DocumentPrintBegin += (s, e) => DocumentPrintBegin?.Invoke(this, e);
			documentPrint.DocumentPrintEnd += (s, e) => DocumentPrintEnd?.Invoke(this, e);
			documentPrint.DocumentPrintPageBegin += (s, e) => DocumentPrintPageBegin?.Invoke(this, e);
			documentPrint.DocumentPrintPageEnd += (s, e) => DocumentPrintPageEnd?.Invoke(this, e);
			documentPrint.PageSettingsQuery += (s, e) => PageSettingsQuery?.Invoke(this, e);
			try
			{
				// Inside the try, so documentPrint is disposed even when refreshing the device
				// context or printing throws.
				printerData.RefreshHDC();
				documentPrint.Print();
				return documentPrint.PrintStatus;
			}
			finally
			{
				documentPrint.Dispose();
			}
		}

		/// <summary>
		/// Prints several documents as one job. Each document's own settings give its pages, scale,
		/// margins, orientation, rotation and watermark; this object gives the printer, copies,
		/// paper source, engine and licence.
		/// </summary>
		public Status Print(MultiPdfDocumentPrintSettings settings)
		{
			// Checked before any document is loaded or any notice shown.
			if (settings == null)
			{
				throw new ArgumentNullException("settings");
			}
			// Documents given by file name are loaded for this job and freed after it.
			List<SinglePdfDocumentPrintSettings> loaded = settings.DocumentList.FindAll(document => document.Document == null);
			try
			{
				PdfLibrary.EnsureLoaded();
				foreach (SinglePdfDocumentPrintSettings document in loaded)
				{
					// Re-checked because one entry can appear twice in DocumentList, and so twice
					// in loaded. The first pass loads it and the second sees it already set.
					if (document.Document == null)
					{
						// Each entry uses its own FileName and Password, with the same engine
						// flags as the single-file overload.
						document.Document = PdfPrintDocument.Load(document.FileName, document.Password, !Helper.DisableAutomaticFlatten, true, false, false, false);
					}
				}
				return PrintDocuments(settings);
			}
			finally
			{
				// If a Load in the try throws, the entries loaded before it are still freed here.
				// The entries after it are still null and are skipped.
				foreach (SinglePdfDocumentPrintSettings document in loaded)
				{
					if (document.Document != null)
					{
						document.Document.Dispose();
						// Set back to null so the entry returns to the state the caller gave it.
						// Printing the same settings again reloads from FileName.
						document.Document = null;
					}
				}
			}
		}

		/// <summary>
		/// Expects every entry in DocumentList to have a Document. Its only caller,
		/// Print(settings), loads them first.
		/// </summary>
		private Status PrintDocuments(MultiPdfDocumentPrintSettings settings)
		{
			BeginJob();
			foreach (SinglePdfDocumentPrintSettings document in settings.DocumentList)
			{
				// Each entry gets a back-reference to this object. In PrintDocument mode it also
				// gets a new PrinterSettings for the named printer and tray, replacing any the
				// caller set.
				document.PdfPrintParent = this;
				if (UsePrintDocument)
				{
					document.PrinterSettings = new PrinterSettings();
					document.PrinterSettings.PrinterName = PrinterName;
					if (PaperSource != null)
					{
						document.PrinterSettings.DefaultPageSettings.PaperSource = PaperSource;
					}
				}
			}

			if (UsePrintDocument)
			{
				PdfPrintMultiDocumentOld printDocument = new PdfPrintMultiDocumentOld(settings);
				printDocument.PrinterSettings.PrinterName = PrinterName;
				// The job name comes from settings.JobName. Unlike the single-document overload,
				// there is no file-name fallback.
				printDocument.DocumentName = settings.JobName;
				printDocument.IsDemo = IsDemo;
				printDocument.MultiDocumentPrintBegin += (s, e) => MultiDocumentPrintBegin?.Invoke(this, e);
				printDocument.MultiDocumentPrintEnd += (s, e) => MultiDocumentPrintEnd?.Invoke(this, e);
				printDocument.SingleDocumentPrintBegin += (s, e) => SingleDocumentPrintBegin?.Invoke(this, e);
				printDocument.SingleDocumentPrintEnd += (s, e) => SingleDocumentPrintEnd?.Invoke(this, e);
				printDocument.MultiDocumentPrintPageBegin += (s, e) => MultiDocumentPrintPageBegin?.Invoke(this, e);
				printDocument.MultiDocumentPrintPageEnd += (s, e) => MultiDocumentPrintPageEnd?.Invoke(this, e);
				printDocument.MultiDocumentPageQuerySettings += (s, e) => MultiDocumentPageQuerySettings?.Invoke(this, e);
				using (printDocument)
				{
					printDocument.Print();
					return printDocument.PrintStatus;
				}
			}

			// The try also covers building the engine, so any PrinterData already on the entries
			// is freed even if the constructor throws.
			try
			{
				PdfPrintMultiDocument multiDocument = new PdfPrintMultiDocument(settings, PrinterName);
				multiDocument.DocumentName = settings.JobName;
				multiDocument.IsDemo = IsDemo;
				multiDocument.MultiDocumentPrintBegin += (s, e) => MultiDocumentPrintBegin?.Invoke(this, e);
				multiDocument.MultiDocumentPrintEnd += (s, e) => MultiDocumentPrintEnd?.Invoke(this, e);
				multiDocument.SingleDocumentPrintBegin += (s, e) => SingleDocumentPrintBegin?.Invoke(this, e);
				multiDocument.SingleDocumentPrintEnd += (s, e) => SingleDocumentPrintEnd?.Invoke(this, e);
				multiDocument.MultiDocumentPrintPageBegin += (s, e) => MultiDocumentPrintPageBegin?.Invoke(this, e);
				multiDocument.MultiDocumentPrintPageEnd += (s, e) => MultiDocumentPrintPageEnd?.Invoke(this, e);
				multiDocument.MultiDocumentPageQuerySettings += (s, e) => MultiDocumentPageQuerySettings?.Invoke(this, e);
				multiDocument.Print();
				return multiDocument.PrintStatus;
			}
			finally
			{
				// Each document's PrinterData owns a device context; the engine's job copy shares
				// the first one's.
				foreach (SinglePdfDocumentPrintSettings document in settings.DocumentList)
				{
					// Null-checked and reset to null so entries without PrinterData are skipped,
					// and a later job on the same settings starts with none.
					if (document.PrinterData != null)
					{
						document.PrinterData.Dispose();
						document.PrinterData = null;
					}
				}
			}
		}

		/// <summary>
		/// Loads the engine and, unlicensed in an interactive application, shows the demo notice
		/// (a 20 second countdown) before the job starts.
		/// </summary>
		private void BeginJob()
		{
			// Loading here is harmless when Print(fileName) or Print(settings) already did it;
			// BeginJob is the one step shared by every path.
			PdfLibrary.EnsureLoaded();
			// The notice appears only when both conditions hold. A non-interactive run prints at
			// once, still carrying the demo mark.
			if (IsDemo && UserInterface.IsInteractive)
			{
				using (TimeOutMessageBox messageBox = new TimeOutMessageBox())
				{
					// ShowDialog blocks this thread until the box closes, so the job waits for it,
					// and the using block frees the box afterwards.
					messageBox.ShowDialog();
				}
			}
		}

		/// <summary>
		/// Job-wide state of a multi-document job, passed with its events.
		/// </summary>
		public class MultiDocPrintEventInfo
		{
			/// <summary>
			/// A page index within the current document. MultiDocumentCurrentPrintPageIndex is the
			/// matching index across the whole job.
			/// </summary>
			public int CurrentDocumentCurrentPrintPageIndex { get; set; }

			public int CurrentDocumentIndex { get; set; }

			/// <summary>
			/// Internal, so subscribers see only indexes, counts and names, never the open engine
			/// document.
			/// </summary>
			internal PdfPrintDocument CurrentDocument { get; set; }

			public int CurrentDocumentNumberOfPages { get; set; }

			public int CurrentDocumentNumberOfPagesForPrint { get; set; }

			public int CurrentDocumentOriginalPageNumber { get; set; }

			public string JobName { get; set; }

			public int MultiDocumentCurrentPrintPageIndex { get; set; }

			public int MultiDocumentNumberOfPagesForPrint { get; set; }

			public int MultiDocumentTotalNumberOfPages { get; set; }

			public int NumberOfDocuments { get; set; }

			public string PrinterName { get; set; }

			public int JobId { get; set; }
		}

		/// <summary>
		/// Only the library can build these args (internal constructor). Subscribers can read each
		/// value but not change it.
		/// </summary>
		public class DocumentPrintBeginEventArgs : EventArgs
		{
			internal DocumentPrintBeginEventArgs(PdfPrintDocument document, string fileName, byte[] fileContent, int pageCount, int pagesToPrint, string printerName, int jobId)
			{
				Document = document;
				FileName = fileName;
				FileContent = fileContent;
				PageCount = pageCount;
				PagesToPrint = pagesToPrint;
				PrinterName = printerName;
				JobId = jobId;
			}

			internal PdfPrintDocument Document { get; private set; }

			public string FileName { get; private set; }

			public byte[] FileContent { get; private set; }

			public int PageCount { get; private set; }

			public int PagesToPrint { get; private set; }

			public string PrinterName { get; private set; }

			public int JobId { get; private set; }
		}

		/// <summary>
		/// Status is the same enum the Print overloads return. PrintedPages can be compared with
		/// PageCount to see how far the job got.
		/// </summary>
		public class DocumentPrintEndEventArgs : EventArgs
		{
			internal DocumentPrintEndEventArgs(PdfPrintDocument document, string fileName, byte[] fileContent, int pageCount, int printedPages, Status status, string printerName, int jobId)
			{
				Document = document;
				FileName = fileName;
				FileContent = fileContent;
				PageCount = pageCount;
				PrintedPages = printedPages;
				Status = status;
				PrinterName = printerName;
				JobId = jobId;
			}

			internal PdfPrintDocument Document { get; private set; }

			public string FileName { get; private set; }

			public byte[] FileContent { get; private set; }

			public int PageCount { get; private set; }

			public int PrintedPages { get; private set; }

			public Status Status { get; private set; }

			public string PrinterName { get; private set; }

			public int JobId { get; private set; }
		}

		/// <summary>
		/// PrintIndex is the position in the job's page list, PageNumber the 1-based PDF page. A
		/// Watermark set by a page-begin handler replaces the document's for that page.
		/// </summary>
		public class DocumentPrintPageEventArgs : EventArgs
		{
			internal DocumentPrintPageEventArgs(PdfPrintDocument document, int printIndex, int pageNumber, int pagesToPrint, string printerName, int jobId)
			{
				Document = document;
				PrintIndex = printIndex;
				PageNumber = pageNumber;
				PagesToPrint = pagesToPrint;
				PrinterName = printerName;
				JobId = jobId;
			}

			internal PdfPrintDocument Document { get; private set; }

			public int PrintIndex { get; private set; }

			public int PageNumber { get; private set; }

			public int PagesToPrint { get; private set; }

			public string PrinterName { get; private set; }

			public int JobId { get; private set; }

			/// <summary>
			/// Starts null. Only a page-begin handler sets it, which replaces the document's
			/// watermark for that page alone.
			/// </summary>
			public PdfWatermark Watermark { get; set; }
		}

		/// <summary>
		/// The settings of the page about to print; a handler may change them or cancel the job.
		/// </summary>
		public class QueryPageSettingsEventArgs : EventArgs
		{
			internal QueryPageSettingsEventArgs(PdfPrintPageSettings pageSettings, PdfPrintDocument document)
			{
				PageSettings = pageSettings;
				Document = document;
			}

			/// <summary>
			/// Starts false. Setting it in a handler asks the engine to stop the job.
			/// </summary>
			public bool Cancel { get; set; }

			public PdfPrintPageSettings PageSettings { get; private set; }

			internal PdfPrintDocument Document { get; private set; }
		}

		public class DocumentPageQuerySettingsEventArgs : EventArgs
		{
			/// <summary>
			/// Wraps the QueryPageSettingsEventArgs, so a handler changes PageSettings or sets
			/// Cancel through that property. The other values identify the page and job.
			/// </summary>
			internal DocumentPageQuerySettingsEventArgs(PdfPrintDocument document, string fileName, byte[] fileContent, int printIndex, int pageNumber, int pagesToPrint, QueryPageSettingsEventArgs queryPageSettingsEventArgs, string printerName, int jobId)
			{
				Document = document;
				FileName = fileName;
				FileContent = fileContent;
				PrintIndex = printIndex;
				PageNumber = pageNumber;
				PagesToPrint = pagesToPrint;
				QueryPageSettingsEventArgs = queryPageSettingsEventArgs;
				PrinterName = printerName;
				JobId = jobId;
			}

			internal PdfPrintDocument Document { get; private set; }

			public string FileName { get; private set; }

			public byte[] FileContent { get; private set; }

			public int PrintIndex { get; private set; }

			public int PageNumber { get; private set; }

			public int PagesToPrint { get; private set; }

			public QueryPageSettingsEventArgs QueryPageSettingsEventArgs { get; private set; }

			public string PrinterName { get; private set; }

			public int JobId { get; private set; }
		}

		public class MultiDocumentPrintBeginEventArgs : EventArgs
		{
			internal MultiDocumentPrintBeginEventArgs(MultiDocPrintEventInfo eventInfo)
			{
				EventInfo = eventInfo;
			}

			public MultiDocPrintEventInfo EventInfo { get; private set; }
		}

		public class MultiDocumentPrintEndEventArgs : EventArgs
		{
			/// <summary>
			/// Carries the pages actually printed across the job and the final Status, alongside
			/// the shared EventInfo.
			/// </summary>
			internal MultiDocumentPrintEndEventArgs(MultiDocPrintEventInfo eventInfo, int printedPages, Status status)
			{
				EventInfo = eventInfo;
				PrintedPages = printedPages;
				Status = status;
			}

			public MultiDocPrintEventInfo EventInfo { get; private set; }

			public int PrintedPages { get; private set; }

			public Status Status { get; private set; }
		}

		public class SingleDocumentPrintBeginEventArgs : EventArgs
		{
			internal SingleDocumentPrintBeginEventArgs(PdfPrintDocument document, string fileName, byte[] fileContent, MultiDocPrintEventInfo eventInfo)
			{
				Document = document;
				FileName = fileName;
				FileContent = fileContent;
				EventInfo = eventInfo;
			}

			internal PdfPrintDocument Document { get; private set; }

			public string FileName { get; private set; }

			public byte[] FileContent { get; private set; }

			public MultiDocPrintEventInfo EventInfo { get; private set; }
		}

		public class SingleDocumentPrintEndEventArgs : EventArgs
		{
			/// <summary>
			/// Reports one document's result inside a multi-document job. PrintedPages and Status
			/// here cover that document only.
			/// </summary>
			internal SingleDocumentPrintEndEventArgs(PdfPrintDocument document, string fileName, byte[] fileContent, MultiDocPrintEventInfo eventInfo, int printedPages, Status status)
			{
				Document = document;
				FileName = fileName;
				FileContent = fileContent;
				EventInfo = eventInfo;
				PrintedPages = printedPages;
				Status = status;
			}

			internal PdfPrintDocument Document { get; private set; }

			public string FileName { get; private set; }

			public byte[] FileContent { get; private set; }

			public MultiDocPrintEventInfo EventInfo { get; private set; }

			public int PrintedPages { get; private set; }

			public Status Status { get; private set; }
		}

		/// <summary>
		/// A Watermark set by a page-begin handler replaces the document's for that page.
		/// </summary>
		public class MultiDocumentPrintPageEventArgs : EventArgs
		{
			internal MultiDocumentPrintPageEventArgs(MultiDocPrintEventInfo eventInfo)
			{
				EventInfo = eventInfo;
			}

			public MultiDocPrintEventInfo EventInfo { get; private set; }

			/// <summary>
			/// Starts null. Setting it in a page-begin handler replaces the document's watermark
			/// for that page only.
			/// </summary>
			public PdfWatermark Watermark { get; set; }
		}

		public class MultiDocumentPageQuerySettingsEventArgs : EventArgs
		{
			/// <summary>
			/// Wraps the single-document query args. A handler reaches PageSettings and Cancel
			/// through DocumentPageQuerySettingsEventArgs.QueryPageSettingsEventArgs, and the job
			/// position through EventInfo.
			/// </summary>
			internal MultiDocumentPageQuerySettingsEventArgs(DocumentPageQuerySettingsEventArgs documentPageQuerySettingsEventArgs, MultiDocPrintEventInfo eventInfo)
			{
				DocumentPageQuerySettingsEventArgs = documentPageQuerySettingsEventArgs;
				EventInfo = eventInfo;
			}

			public DocumentPageQuerySettingsEventArgs DocumentPageQuerySettingsEventArgs { get; private set; }

			public MultiDocPrintEventInfo EventInfo { get; private set; }
		}
	}
}
