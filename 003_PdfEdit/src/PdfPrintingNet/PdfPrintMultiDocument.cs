namespace PdfPrintingNet
{
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Drawing.Printing;
	using System.Runtime.InteropServices;

	internal class PdfPrintMultiDocument
	{
		//--------Print Event Variables-----
		private EventHandler<PdfPrint.MultiDocumentPrintBeginEventArgs>
			multiDocumentPrintBegin;
		private EventHandler<PdfPrint.MultiDocumentPrintEndEventArgs>
			multiDocumentPrintEnd;
		private EventHandler<PdfPrint.SingleDocumentPrintBeginEventArgs>
			singleDocumentPrintBegin;
		private EventHandler<PdfPrint.SingleDocumentPrintEndEventArgs>
			singleDocumentPrintEnd;
		private EventHandler<PdfPrint.MultiDocumentPrintPageEventArgs>
			multiDocumentPrintPageBegin;
		private EventHandler<PdfPrint.MultiDocumentPrintPageEventArgs>
			multiDocumentPrintPageEnd;
		private EventHandler<PdfPrint.MultiDocumentPageQuerySettingsEventArgs>
			multiDocumentPageQuerySettings;

		public  bool           CompactPrintOutput = true;
		private PrinterData    currentPrinterData;
		private string         printerName;
		private bool           hasMorePages;
		private bool           cancel;
		private int            jobid = 0;
		private string         documentName;
		private string         jobName = string.Empty;
		public bool            IsDemo;
		public bool PostScriptPassthrough;
		private List<SinglePdfDocumentPrintSettings> documentsToPrint =
			new List<SinglePdfDocumentPrintSettings>();

		private Dictionary<PaperSource,List<PaperSize>> paperSourceTrayInfo;

		private PdfWatermark	currentWatermark = null;
		private int             docPageNumber;
		private int             allPageNumber;
		private int             currentDocumentIndex;
		private int             printedPageCount;
		public PdfPrint.Status PrintStatus;
		private bool            noDocumentsToPrint;
		public PdfPrintMultiDocument(MultiPdfDocumentPrintSettings printSettings, string printerName)
		{
			if (printSettings == null)
				throw new ArgumentNullException("printSettings");
			this.printerName = printerName;
			this.jobName     = printSettings.JobName;
			List<SinglePdfDocumentPrintSettings> docs = new List<SinglePdfDocumentPrintSettings>();
			foreach (SinglePdfDocumentPrintSettings doc in printSettings.DocumentList)
			{
				//Refresh the printer data, this will ensure we have the copied this pdfdoc is set to print and not the copies specified in the printdialog.
				doc.PrinterData = doc.GetPrinterData(PrinterName);

				List<int> pagesToPrint  = doc.PagesToPrint;
				PagesUtil.FillPagesToPrint(ref pagesToPrint, doc.PrinterData.Pages, doc.RangeType,
					doc.Document.Pages.Count, null);
				doc.PagesToPrint = pagesToPrint;
				
				// Each document is added once per copy in its own PrinterSettings, and once when
				// those settings are null. Copies of one document sit next to each other, so this
				// level does not collate them.
				for (int j = 0; j < (doc.PrinterSettings == null ? 1 : doc.PrinterSettings.Copies); j++)
					docs.Add(doc);
			}
			this.documentsToPrint = docs;

			//If no documents to print, we need to bypass some stuff..
			this.noDocumentsToPrint = this.documentsToPrint.Count == 0;
		}
		#region handlers declaration
		public event EventHandler<PdfPrint.MultiDocumentPrintBeginEventArgs> MultiDocumentPrintBegin
		{ add { this.multiDocumentPrintBegin += value; } remove { this.multiDocumentPrintBegin -= value; } }
		public event EventHandler<PdfPrint.MultiDocumentPrintEndEventArgs> MultiDocumentPrintEnd
		{ add { this.multiDocumentPrintEnd += value; } remove { this.multiDocumentPrintEnd -= value; } }

		public event EventHandler<PdfPrint.SingleDocumentPrintBeginEventArgs> SingleDocumentPrintBegin
		{ add { this.singleDocumentPrintBegin += value; } remove { this.singleDocumentPrintBegin -= value; } }
		public event EventHandler<PdfPrint.SingleDocumentPrintEndEventArgs> SingleDocumentPrintEnd
		{ add { this.singleDocumentPrintEnd += value; } remove { this.singleDocumentPrintEnd -= value; } }

		public event EventHandler<PdfPrint.MultiDocumentPrintPageEventArgs> MultiDocumentPrintPageBegin
		{ add { this.multiDocumentPrintPageBegin += value; } remove { this.multiDocumentPrintPageBegin -= value; } }
		public event EventHandler<PdfPrint.MultiDocumentPrintPageEventArgs> MultiDocumentPrintPageEnd
		{ add { this.multiDocumentPrintPageEnd += value; } remove { this.multiDocumentPrintPageEnd -= value; } }
		public event EventHandler<PdfPrint.MultiDocumentPageQuerySettingsEventArgs> MultiDocumentPageQuerySettings
		{ add { this.multiDocumentPageQuerySettings += value; } remove { this.multiDocumentPageQuerySettings -= value; } }
		#endregion
		#region properties

		private PrinterData CurrentPrinterData
		{
			get { return this.currentPrinterData; }
			set { this.currentPrinterData = value; }
		}

		public string PrinterName
		{
			get { return printerName; }
			set { this.printerName = value; }
		}

		public bool HasMorePages
		{
			get { return hasMorePages; }
			set { this.hasMorePages = value; }
		}

		public bool Cancel
		{
			get { return cancel; }
			set { this.cancel = value; }
		}

		public int JobId
		{
			get { return jobid; }
			set { this.jobid = value; }
		}

		public string DocumentName
		{
			get { return this.documentName; }
			set { this.documentName = value; }
		}

		public Dictionary<PaperSource,List<PaperSize>> PaperSourceTrayInfo
		{
			get { return this.paperSourceTrayInfo; }
			set { this.paperSourceTrayInfo = value; }
		}
		
		private SinglePdfDocumentPrintSettings CurrentDocument
		{
			// Throws once currentDocumentIndex has moved past the end. EndDoc clamps it back into range
			// before it is used again.
			get { return this.documentsToPrint[this.currentDocumentIndex]; }
		}
		#endregion
		#region event invokers
		protected virtual void OnMultiDocumentPrintPageBegin(PdfPrint.MultiDocumentPrintPageEventArgs e)
		{
			if (this.multiDocumentPrintPageBegin != null)
				this.multiDocumentPrintPageBegin(this, e);
		}
		protected virtual void OnMultiDocumentPrintPageEnd(PdfPrint.MultiDocumentPrintPageEventArgs e)
		{
			if (this.multiDocumentPrintPageEnd != null)
				this.multiDocumentPrintPageEnd(this, e);
		}
		protected virtual void OnMultiDocumentPrintBegin(PdfPrint.MultiDocumentPrintBeginEventArgs e)
		{
			if (this.multiDocumentPrintBegin != null)
				this.multiDocumentPrintBegin(this, e);
		}
		protected virtual void OnMultiDocumentPrintEnd(PdfPrint.MultiDocumentPrintEndEventArgs e)
		{
			if (this.multiDocumentPrintEnd != null)
				this.multiDocumentPrintEnd(this, e);
		}

		protected virtual void OnSingleDocumentPrintBegin(PdfPrint.SingleDocumentPrintBeginEventArgs e)
		{
			if (this.singleDocumentPrintBegin != null)
				this.singleDocumentPrintBegin(this, e);
		}
		protected virtual void OnSingleDocumentPrintEnd(PdfPrint.SingleDocumentPrintEndEventArgs e)
		{
			if (this.singleDocumentPrintEnd != null)
				this.singleDocumentPrintEnd(this, e);
		}

		public virtual void OnMultiDocumentPageQuerySettings(PdfPrint.MultiDocumentPageQuerySettingsEventArgs e)
		{
			if (this.multiDocumentPageQuerySettings != null)
				this.multiDocumentPageQuerySettings(this, e);
		}
		#endregion
		#region print: Print
		private int GetMultiDocsNumberOfPages()
		{
			int pages = 0;
			foreach (SinglePdfDocumentPrintSettings doc in this.documentsToPrint)
				pages += doc.Document.Pages.Count;
			return pages;
		}

		private int GetMultiDocsNumberOfPagesForPrint()
		{
			int pages = 0;
			foreach (SinglePdfDocumentPrintSettings doc in this.documentsToPrint)
				pages += doc.PagesToPrint.Count;
			return pages;
		}

		private PdfPrint.MultiDocPrintEventInfo CreateEventInfo()
		{
			PdfPrint.MultiDocPrintEventInfo eventInfo =
				new PdfPrint.MultiDocPrintEventInfo();

			eventInfo.CurrentDocumentCurrentPrintPageIndex = this.docPageNumber;
			eventInfo.CurrentDocumentIndex = this.currentDocumentIndex;
			eventInfo.CurrentDocument = this.documentsToPrint[this.currentDocumentIndex].Document;
			eventInfo.CurrentDocumentNumberOfPages = this.documentsToPrint[this.currentDocumentIndex].Document.Pages.Count;
			eventInfo.CurrentDocumentNumberOfPagesForPrint = this.documentsToPrint[this.currentDocumentIndex].PagesToPrint.Count;
			// An entry with no pages to print reports 0 rather than indexing PagesToPrint. Otherwise
			// docPageNumber, a position in PagesToPrint, gives the PDF page printed there.
			if(eventInfo.CurrentDocumentNumberOfPagesForPrint>0)
				eventInfo.CurrentDocumentOriginalPageNumber = this.documentsToPrint[this.currentDocumentIndex].PagesToPrint[this.docPageNumber];
			else
				eventInfo.CurrentDocumentOriginalPageNumber = 0;
			eventInfo.JobName = this.jobName;
			eventInfo.MultiDocumentCurrentPrintPageIndex = this.allPageNumber;
			eventInfo.MultiDocumentNumberOfPagesForPrint = this.GetMultiDocsNumberOfPagesForPrint();
			eventInfo.MultiDocumentTotalNumberOfPages = this.GetMultiDocsNumberOfPages();
			eventInfo.NumberOfDocuments = this.documentsToPrint.Count;
			eventInfo.PrinterName = CurrentPrinterData.PrinterName;
			eventInfo.JobId = JobId;
			return eventInfo;
		}

		/// <summary>
		/// Works on a copy so the document's PrinterData keeps its own device mode. Both the
		/// default and the current device mode get the count, and the HDC is rebuilt so the change
		/// reaches the driver.
		/// </summary>
		private PrinterData AdjustCopies(PrinterData pd, short copies)
		{
			//Refresh the PrinterData object
			PrinterData pdCopy = pd.Copy();
			
			//Change the behaviour to force the copies in this print job..
			pdCopy.DefaultDevMode.dmCopies = copies;
			pdCopy.CurrentDevMode.dmCopies = copies;
			pdCopy.RefreshHDC();
			
			return pdCopy;
		}

        /// Changes The Behaviour And # of Copies.
        private void AdjustBehaviourAndCopiesWhenPrintingMultipleCopies()
        {
            short copies = CurrentPrinterData.CurrentDevMode.dmCopies;
            if (copies <= 1)
                return;

            int capabilities = PrinterAPI.DeviceCapabilities(CurrentPrinterData.PrinterName, CurrentPrinterData.Port, PrinterAPI.Constants.DC_COPIES, IntPtr.Zero, IntPtr.Zero);

            // Only the first entry's parent decides whether copies are done by the application. An
            // empty list counts as not forcing.
            bool forceApplicationCopies = (documentsToPrint.Count > 0) ? (documentsToPrint[0].PdfPrintParent != null && documentsToPrint[0].PdfPrintParent.ForceApplicationCopies) : false;

            DaldeRex.Log.Instance.Write("Number Copies: " + copies.ToString() + " Driver Supports: " + capabilities.ToString() + " ForceApplicationCopies: " + forceApplicationCopies.ToString(), DaldeRex.LogLevel.MEDIUM);

            // When the driver reports more than one copy through DC_COPIES, copies are left to the
            // driver. Otherwise the whole list is repeated in software. For 2 entries and 3 copies
            // that gives 6 entries in the order A,B,A,B,A,B, which keeps the output collated.
            if (capabilities > 1 && !forceApplicationCopies)
            {
                return;
            }

            DaldeRex.Log.Instance.Write("Applying set # copies to each doc in attempt to force the copies..  Copies: " + copies.ToString() + " per document. Driver Supports only 1 copy, applying copies.", DaldeRex.LogLevel.MEDIUM);

            List<SinglePdfDocumentPrintSettings> tempDocuments = new List<SinglePdfDocumentPrintSettings>(documentsToPrint);

            documentsToPrint.Clear();

            for (int i = 0; i < copies; i++)
            {
                documentsToPrint.AddRange(tempDocuments);
            }

            //Output one copy and do the copies through 'software', so everything also collates correctly.
            CurrentPrinterData.CurrentDevMode.dmCopies = 1;
            CurrentPrinterData.DefaultDevMode.dmCopies = 1;
            CurrentPrinterData.RefreshHDC();
        }

		/// <summary>
		/// Print one or more PDF documents to a printer
		/// </summary>
		public void Print()
		{
			if (noDocumentsToPrint)
			{
				DaldeRex.Log.Instance.Write("No documents to be printed.  Docs=0", DaldeRex.LogLevel.INFO);
				return;
			}

			try
			{
				// This reads the first entry and its PdfPrintParent without a null check. The
				// copied PrinterData keeps the job-wide copy count apart from each document's own
				// PrinterData.
				CurrentPrinterData = AdjustCopies(this.documentsToPrint[0].PrinterData, this.documentsToPrint[0].PdfPrintParent.Copies);
				
				AdjustBehaviourAndCopiesWhenPrintingMultipleCopies();

				// Start printing the DocumentPrint
				// Calls StartDoc function.
				JobId		  = StartDoc(jobName, this.CurrentPrinterData.HDeviceContext);
				// InitNextDocument skips leading entries with no pages to print. When every entry
				// is empty it returns false, and the job is started and ended with no pages.
				HasMorePages = InitNextDocument();
				while (HasMorePages && !Cancel)
				{
					PrintNextDocument();
					// InitNextPage is reached only after PrintNextDocument has used up every page
					// of the current entry, so it moves straight to the next entry.
					HasMorePages = !Cancel && InitNextPage();
				}
				EndDoc();
			}
			catch(Exception exc)
			{
				DaldeRex.Log.Instance.Write("PrintMulti: Error during Print:" + exc.Message, DaldeRex.LogLevel.INFO);
				// A job that was started is ended, so the spooler does not keep it open.
				if (JobId > 0)
					PrinterAPI.EndDoc(this.CurrentPrinterData.HDeviceContext);
				throw exc;
			}
		}

		/// <summary>
		/// Ends the DocumentPrint
		/// </summary>
		private void EndDoc()
		{
			int ret;
	    	//Calls EndDoc function.
			ret = PrinterAPI.EndDoc(this.CurrentPrinterData.HDeviceContext);
			if (ret <= 0)
			{
				//The operation was terminated because the application called the function with
				//the nCode parameter set to MWCA_PARTIALPRINT or MWCA_PARTIALPRINT.
				int error = Marshal.GetLastWin32Error();
				if (!PrinterAPI.IsAcceptableError(error))
					throw new Exception("StartDoc(EndDoc()) returned error: " + error + " Message: " + PrinterAPI.GetWin32Message(error));
			}
			// InitNextPage can leave currentDocumentIndex equal to the list count. It is pulled back
			// into range so CreateEventInfo can index the last document when raising the end
			// event.
			if (this.currentDocumentIndex == this.documentsToPrint.Count)
				this.currentDocumentIndex--;
			if (this.docPageNumber < 0)
				this.docPageNumber = 0;
			if (this.currentDocumentIndex < 0)
				this.currentDocumentIndex = 0;

			int allPages = 0;
			foreach (SinglePdfDocumentPrintSettings doc in this.documentsToPrint)
				allPages += doc.PagesToPrint.Count;
			// The job is reported as cancelled when fewer pages were ended than were scheduled
			// across all entries, even if Cancel was never set. For example, 2 entries with 4 and
			// 3 pages that end only 5 pages give PRINTING_CANCELLED.
			if(this.Cancel || this.printedPageCount <allPages )
				PrintStatus = PdfPrint.Status.PRINTING_CANCELLED;
			PdfPrint.MultiDocPrintEventInfo eventInfo = CreateEventInfo();
			this.OnMultiDocumentPrintEnd(new PdfPrint.MultiDocumentPrintEndEventArgs(eventInfo,this.printedPageCount, PrintStatus));
	    }

		/// <summary>
		/// Initializes the DocumentPrinter and starts DocumentPrint.
		/// </summary>
		private int StartDoc(string documentName, IntPtr hdc)
		{
			int ret;
			PrinterAPI.DOCINFO docinfo = new PrinterAPI.DOCINFO();
			docinfo.cbSize = Marshal.SizeOf(docinfo);
			docinfo.docName = documentName;
			//Calls StartDoc function.
			ret = PrinterAPI.StartDoc(hdc, ref docinfo);
			if (ret <= 0)
			{
				//The operation was terminated because the application called the function with
				//the nCode parameter set to MWCA_PARTIALPRINT or MWCA_PARTIALPRINT.
				int error = Marshal.GetLastWin32Error();
				if (!PrinterAPI.IsAcceptableError(error))
					throw new Exception("StartDoc(StartDoc()) returned error: " + error + " Message: " + PrinterAPI.GetWin32Message(error));
				// When the error counts as acceptable, StartDoc has failed without throwing.
				// Setting Cancel keeps the print loop from running, but EndDoc and the end events
				// are still raised.
				Cancel = true;
			}
			// The begin event is raised before the counters are reset. This works because both
			// counters are still 0 on first use.
			PdfPrint.MultiDocPrintEventInfo eventInfo = CreateEventInfo();
			eventInfo.JobId = ret;
			this.OnMultiDocumentPrintBegin(new PdfPrint.MultiDocumentPrintBeginEventArgs(eventInfo));
			this.docPageNumber = 0;
			this.allPageNumber = 0;
			this.currentDocumentIndex = 0;
			return ret;
		}

		/// <summary>
		/// Prints a single document.
		/// </summary>
		private void PrintNextDocument()
		{
			// Each entry's own page settings replace the job settings, and the device mode and HDC
			// are refreshed, so paper and tray can differ between documents in one job.
			CurrentPrinterData.DefaultPageSettings = CurrentDocument.PrinterData.GetPageSettings();
			CurrentPrinterData.CurrentPageSettings = CurrentPrinterData.DefaultPageSettings.Copy();
			
			//Refresh the hdc handle to apply any changes..
			CurrentPrinterData.UpdateCurrentDevModeFromCurrentPageSettings();
			CurrentPrinterData.RefreshHDC();
			
			PdfPrint.MultiDocPrintEventInfo eventInfo = CreateEventInfo();
			this.OnSingleDocumentPrintBegin(new PdfPrint.SingleDocumentPrintBeginEventArgs(	this.CurrentDocument.Document,
				this.CurrentDocument.Document.FileName,this.CurrentDocument.Document.FileContent, eventInfo));
			// The end event counts this document's pages, not those of the documents before it.
			int printedBefore = this.printedPageCount;
			while (HasMorePages && !Cancel)
				PrintCurrentPage();
			this.OnSingleDocumentPrintEnd(new PdfPrint.SingleDocumentPrintEndEventArgs(	this.CurrentDocument.Document,
				this.CurrentDocument.Document.FileName, this.CurrentDocument.Document.FileContent, eventInfo , this.printedPageCount - printedBefore, PrintStatus));
		}

		public void SetPageQuerySettings()
		{
			PdfPrint.MultiDocPrintEventInfo eventInfo = CreateEventInfo();

			// From the second page on, settings changed for the previous page, such as auto paper
			// size or orientation, are undone by restoring the defaults and refreshing the HDC
			// before this page is worked out.
			bool refreshDefaultPrinterSettings = (docPageNumber > 0 && this.CurrentPrinterData.IsDifferentPageSettings());
            this.CurrentPrinterData.CurrentPageSettings = this.CurrentPrinterData.DefaultPageSettings.Copy();

            if (refreshDefaultPrinterSettings)
            {
                this.CurrentPrinterData.UpdateCurrentDevModeFromCurrentPageSettings();
                this.CurrentPrinterData.RefreshHDC();
            }
			bool refreshDevMode = false;

			//Set paper size
			if (this.CurrentDocument.PageAutoSize)
			{
				// PagesToPrint holds page numbers that start at 1, while Pages is indexed from 0,
				// hence the -1.
				PdfPage page = this.CurrentDocument.Document.Pages[this.CurrentDocument.PagesToPrint[this.docPageNumber]-1];
				PaperSize ps = this.CurrentPrinterData.GetAutoPaperSize(page.OriginalSizeFor72DPI,
					this.CurrentDocument.AllowCustomSize);
				if (DocumentPrint.ChangedPaperSize(ps, this.CurrentPrinterData.CurrentPageSettings.PaperSize))
				{
					this.CurrentPrinterData.CurrentPageSettings.PaperSize = ps;
					if(this.PaperSourceTrayInfo !=null && this.PaperSourceTrayInfo.Count>0)
					{
						DaldeRex.Log.Instance.Write("*** PaperSourceTrayInfo *** Count:"+this.PaperSourceTrayInfo.Count.ToString(), DaldeRex.LogLevel.INFO);
						PaperSource selectedPaperSource = null;
						// The first tray whose paper list holds a size with the same RawKind is
						// chosen. The order comes from the dictionary's enumeration order.
						foreach(PaperSource paperSource in this.PaperSourceTrayInfo.Keys)
						{
							foreach(PaperSize paperPageSize in this.PaperSourceTrayInfo[paperSource])
							{
								if(paperPageSize.RawKind == ps.RawKind)
								{
									selectedPaperSource = paperSource;
									break;
								}
							}
							if(selectedPaperSource != null)
								break;
						}
						if(selectedPaperSource!=null)
						{
							//Check if Paper source is available on current machine
							if(this.CurrentPrinterData.GetPaperSource(selectedPaperSource.SourceName)!=null)
							{// Yes, select this paper source
								DaldeRex.Log.Instance.Write(string.Format("Selecting paper tray: '{0}' for paper size: '{1}'", selectedPaperSource.SourceName, ps.PaperName), DaldeRex.LogLevel.INFO);
								this.CurrentPrinterData.CurrentPageSettings.PaperSource = selectedPaperSource;
							}
							else
							{
								//No, no paper source selected
								DaldeRex.Log.Instance.Write(string.Format("Current machine does not have paper source selected, Paper Source: '{0}'", selectedPaperSource.SourceName), DaldeRex.LogLevel.INFO);
							}
						}
					}
					refreshDevMode = true;
				}
			}
			//Set document scale
			this.CurrentPrinterData.CurrentPageSettings.Scale = this.CurrentDocument.Scale;
			this.CurrentPrinterData.CurrentPageSettings.CustomScale = this.CurrentDocument.CustomScale;
			this.CurrentPrinterData.CurrentPageSettings.Margins = this.CurrentDocument.Margins;
			//Set paper orientation
			bool landscape = this.CurrentPrinterData.CurrentPageSettings.Landscape;
			if (this.CurrentDocument.PrintOrientation == DocumentPrintRender.Orientation.Auto)
			{
				PdfPage page = this.CurrentDocument.Document.Pages[this.CurrentDocument.PagesToPrint[this.docPageNumber]-1];
				bool isPaperExtended = this.CurrentPrinterData.CurrentPageSettings.PaperSize.Width >
					this.CurrentPrinterData.CurrentPageSettings.PaperSize.Height;
				bool isContentExtended = page.OriginalSizeFor72DPI.Width > page.OriginalSizeFor72DPI.Height;
				// Landscape is set exactly when the paper and the content differ in whether width
				// is greater than height. For example, portrait paper with a wide page gives
				// landscape. When the two are equal, the result is portrait even if the settings
				// were landscape before.
				landscape = isPaperExtended != isContentExtended;
			}
			if (landscape != this.CurrentPrinterData.CurrentPageSettings.Landscape)
			{
				this.CurrentPrinterData.CurrentPageSettings.Landscape = landscape;
				refreshDevMode = true;
			}
			if (refreshDevMode)
			{
				//Refresh printerdata's internal DevMode
				this.CurrentPrinterData.UpdatePageSettings();
				refreshDevMode = false;
			}
			//Raise event
			PdfPrint.DocumentPageQuerySettingsEventArgs documentPageQuerySettingsEventArgs =
				new PdfPrint.DocumentPageQuerySettingsEventArgs(CurrentDocument.Document,
				this.CurrentDocument.Document.FileName, 
				this.CurrentDocument.Document.FileContent,
				docPageNumber, this.CurrentDocument.PagesToPrint[docPageNumber],
				this.CurrentDocument.PagesToPrint.Count, 
				new PdfPrint.QueryPageSettingsEventArgs(this.CurrentPrinterData.CurrentPageSettings, this.CurrentDocument.Document), 
				this.CurrentPrinterData.PrinterName, JobId);
			// This snapshot lets a handler's changes to the page settings be detected afterwards,
			// so the device mode is refreshed only when something actually changed.
			PdfPrintPageSettings referenceSettings = this.CurrentPrinterData.CurrentPageSettings.Copy();

			PdfPrint.MultiDocumentPageQuerySettingsEventArgs multiDocumentPageQuerySettingsEventArgs =
				new PdfPrint.MultiDocumentPageQuerySettingsEventArgs(
				documentPageQuerySettingsEventArgs, eventInfo);
			this.OnMultiDocumentPageQuerySettings(multiDocumentPageQuerySettingsEventArgs);
			
			//The event handler can cancel printing
			if (documentPageQuerySettingsEventArgs.QueryPageSettingsEventArgs.Cancel)
			{
				Cancel = true;
				return;
			}
			//Refresh page settings if necessary
			if (PrinterData.IsDifferentPageSettings(referenceSettings,
				multiDocumentPageQuerySettingsEventArgs.DocumentPageQuerySettingsEventArgs.QueryPageSettingsEventArgs.PageSettings))
			{
				this.CurrentPrinterData.UpdatePageSettings();
			}
		}

		/// <summary>
		/// Print next page of the DocumentPrint from the Preview page buffer.
		/// </summary>
		public void PrintCurrentPage()
		{
			this.StartCurrentPage();
			if (Cancel)
				return;
			this.RenderCurrentPage();
			this.EndCurrentPage();
		}

		/// <summary>
		/// Setup the page settings for the current page and tell the document that the page is about to be printed.
		/// </summary>
		public void StartCurrentPage()
		{
			this.SetPageQuerySettings();
			if (Cancel)
				return;
			//Notify the begin of Page
			if (PrinterAPI.StartPage(this.CurrentPrinterData.HDeviceContext) <= 0)
			{// StartPage returns <= 0 if an application calls the StartPage function 
				// and does not send any output to the printer before calling the EndPage function.
				int error = Marshal.GetLastWin32Error();
				// An acceptable StartPage error ends the job quietly: it stops both loops instead
				// of throwing.
				if (PrinterAPI.IsAcceptableError(error))
				{
					HasMorePages = false;
					Cancel = true;
					return;
				}
				else
				{
					throw new Exception("StartPage returned error: " + error + " Message: " + PrinterAPI.GetWin32Message(error));
				}
			}
			PdfPrint.MultiDocumentPrintPageEventArgs multiDocumentPrintPageEventArgs =
				new PdfPrint.MultiDocumentPrintPageEventArgs(CreateEventInfo());
			this.OnMultiDocumentPrintPageBegin(multiDocumentPrintPageEventArgs);
			// A watermark set by a page-begin handler overrides the document's watermark for this
			// page only, because it is read again for every page.
			this.currentWatermark = multiDocumentPrintPageEventArgs.Watermark;
		}

		/// <summary>
		/// Send the current page settimgs to the printer device context.
		/// </summary>
		public void RenderCurrentPage()
		{
			this.RenderPage(this.CurrentPrinterData.HDeviceContext, this.docPageNumber);
		}

		protected virtual void RenderPage(IntPtr hdc, int pageNumber)
		{
			using(Graphics graphics = System.Drawing.Graphics.FromHdc(hdc))
				this.DrawPage(graphics, this.CurrentPrinterData.CurrentPageSettings, pageNumber);
		}

		private void DrawPage(Graphics graphics, PdfPrintPageSettings pageSettings, int pageIndex)
		{
			// A page index at or past the list count draws nothing, but StartPage and EndPage
			// still run for it.
			if (pageIndex < this.CurrentDocument.PagesToPrint.Count)
			{
				PrinterInfo printerInfo = new PrinterInfo();
				printerInfo.DpiX = graphics.DpiX;
				printerInfo.DpiY = graphics.DpiY;
				printerInfo.HardMarginX = pageSettings.HardMarginX;
				printerInfo.HardMarginY = pageSettings.HardMarginY;
				printerInfo.PrintableAreaHeight = pageSettings.PrintableArea.Height;
				printerInfo.PrintableAreaWidth = pageSettings.PrintableArea.Width;
				// Both flags are written onto the shared Document object before each page is
				// drawn, since copies of one document share that same instance.
				this.CurrentDocument.Document.PostScriptPassthrough = PostScriptPassthrough;
				this.CurrentDocument.Document.CompactPrintOutput = CompactPrintOutput;
				DocumentPrintRender.DrawPageOnPageGraphics(graphics, this.IsDemo, 
					this.currentWatermark??this.CurrentDocument.Watermark, this.CurrentDocument.Document, this.CurrentDocument.PagesToPrint, pageIndex, 
					pageSettings.Scale, pageSettings.CustomScale,
					this.CurrentDocument.IsContentCentered, printerInfo, pageSettings.Margins, pageSettings.Landscape,
					this.CurrentDocument.Rotation,pageSettings.Bounds);
			}
		}

		/// <summary>
		/// Get ready to print the first page of the document
		/// </summary>
		/// <returns></returns>
		private bool InitNextDocument()
		{
			if (currentDocumentIndex >= documentsToPrint.Count)
				return false;
			
			if (docPageNumber < this.documentsToPrint[this.currentDocumentIndex].PagesToPrint.Count)
				return true;
			
			docPageNumber = 0;
			currentDocumentIndex++;
			
			return this.InitNextDocument();
		}

		/// <summary>
		/// Get ready to print next page
		/// </summary>
		/// <returns></returns>
		private bool InitNextPageInternal()
		{
			// Advances only within the current document. For a document with 3 pages to print,
			// docPageNumber goes 0 to 1 to 2, and the call made at index 2 returns false.
			// allPageNumber counts across all documents and is never reset here.
			if (docPageNumber < this.documentsToPrint[this.currentDocumentIndex].PagesToPrint.Count-1)
			{
				docPageNumber++;
				allPageNumber++;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Get ready to print next page. This page can be set to next page of this document
		/// or first page of the next document.
		/// </summary>
		/// <returns></returns>
		private bool InitNextPage()
		{
			// Moves on to the next entry in documentsToPrint, never the next page of the current
			// one; pages within a document are advanced by EndCurrentPage. Returns false once the
			// last entry has been reached.
			if (currentDocumentIndex >= documentsToPrint.Count-1)
				return false;
			// docPageNumber is set to -1 so that the InitNextPageInternal call brings it to 0. An
			// entry with no pages to print makes it return false, and the entry after it is tried.
			docPageNumber = -1;
			currentDocumentIndex++;
			if (InitNextPageInternal())
				return true;
			else
				return InitNextPage();
		}

		/// <summary>
		/// Ends the page.
		/// </summary>
		public void EndCurrentPage()
		{
			//Notify the end of page
			PdfPrint.MultiDocPrintEventInfo eventInfo = CreateEventInfo();
			this.OnMultiDocumentPrintPageEnd(new PdfPrint.MultiDocumentPrintPageEventArgs(eventInfo));
			// The count is raised before EndPage, so a page whose EndPage fails still counts as
			// printed in the totals passed to the end events.
			printedPageCount++;

			if (PrinterAPI.EndPage(this.CurrentPrinterData.HDeviceContext) <= 0)
			{ 
				// When the information context is specified, 
				// the EndPage function fails if an application calls the function 
				// for the information context and sends output to it.
				int error = Marshal.GetLastWin32Error(); 
				if (PrinterAPI.IsAcceptableError(error))
				{
					HasMorePages = false;
					Cancel = true;
					return;
				}
				else
				{
					throw new Exception("StartPage returned error: " + error + " Message: " + PrinterAPI.GetWin32Message(error));
				}
			}
			// This stays true while the current entry has more pages to print, which keeps
			// PrintNextDocument's loop going.
			HasMorePages = InitNextPageInternal();
		}
		#endregion
	}
}
