using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Runtime.InteropServices;
using TWHelper;
using DaldeRex;

namespace PdfPrintingNet
{
    internal class DocumentPrint
    {
        private readonly PdfPrintDocument _pdfPrintDocument;

        public PdfPrint.ScaleTypes ScaleType;
        public int CustomScale;
        public Margins Margins;
        public PdfPrint.RangeTypes RangeType;
        public DocumentPrintRender.Orientation PrintOrientation = DocumentPrintRender.Orientation.Auto;
        public bool IsCentered = true;
        public PdfWatermark Watermark = new PdfWatermark();

        private PdfRotation _rotation;
        private string _documentName;
        public bool IsDemo;
        private PdfWatermark _pageWatermark;
        private bool _pageAutoSize;
        private bool _allowCustomSize;
        private bool _forceApplicationCopies;
        private int _jobId;
        private int _currentPage;
        public PdfPrint.Status PrintStatus;
        private Dictionary<PaperSource, List<PaperSize>> PaperSourceInfo;
        private List<int> PagesPrint = new List<int>();
        private bool _hasMorePages;
        private bool _cancel;
        private PrinterData _printerData;

        /// <summary>
        /// Initializes a new instance of the <see cref="DocumentPrint"/> class.
        /// </summary>
        /// <param name="pdfPrintDocument">The pdf print document.</param>
        /// <exception cref="System.ArgumentNullException">pdfPrintDocument</exception>
        public DocumentPrint(PdfPrintDocument pdfPrintDocument)
        {
            if (pdfPrintDocument == null)
            {
                throw new ArgumentNullException(af.ew(1838311392));
            }

            _pdfPrintDocument = pdfPrintDocument;
            Log.Instance.Write(af.ew(1838311415) + _pdfPrintDocument.FileName, LogLevel.INFO);
        }

        /// <summary>
        /// Gets or sets the rotation.
        /// </summary>
        /// <value>
        /// The rotation.
        /// </value>
        public PdfRotation Rotation
        {
            get
            {
                return _rotation;
            }

            set
            {
                _rotation = value;
            }
        }

        /// <summary>
        /// Gets or sets the name of the document.
        /// </summary>
        /// <value>
        /// The name of the document.
        /// </value>
        public string DocumentName
        {
            get
            {
                return _documentName;
            }

            set
            {
                _documentName = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [page autos size].
        /// </summary>
        /// <value>
        /// <c>true</c> if [page autos size]; otherwise, <c>false</c>.
        /// </value>
        public bool PageAutoSize
        {
            get
            {
                return _pageAutoSize;
            }

            set
            {
                _pageAutoSize = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [allow custom size].
        /// </summary>
        /// <value>
        /// <c>true</c> if [allow custom size]; otherwise, <c>false</c>.
        /// </value>
        public bool AllowCustomSize
        {
            get
            {
                return _allowCustomSize;
            }

            set
            {
                _allowCustomSize = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [force application copies].
        /// </summary>
        /// <value>
        /// <c>true</c> if [force application copies]; otherwise, <c>false</c>.
        /// </value>
        public bool ForceApplicationCopies
        {
            get
            {
                return _forceApplicationCopies;
            }

            set
            {
                _forceApplicationCopies = value;
            }
        }

        /// <summary>
        /// Gets or sets the job identifier.
        /// </summary>
        /// <value>
        /// The job identifier.
        /// </value>
        public int JobId
        {
            get
            {
                return _jobId;
            }

            set
            {
                _jobId = value;
            }
        }

        /// <summary>
        /// Gets or sets the paper source tray information.
        /// </summary>
        /// <value>
        /// The paper source tray information.
        /// </value>
        public Dictionary<PaperSource, List<PaperSize>> PaperSourceTrayInfo
        {
            get
            {
                return PaperSourceInfo;
            }

            set
            {
                PaperSourceInfo = value;
            }
        }

        /// <summary>
        /// Occurs when document printing begins.
        /// </summary>
        public event EventHandler<PdfPrint.DocumentPrintBeginEventArgs> DocumentPrintBegin;

        /// <summary>
        /// Occurs when document printing ends.
        /// </summary>
        public event EventHandler<PdfPrint.DocumentPrintEndEventArgs> DocumentPrintEnd;

        /// <summary>
        /// Occurs when printing of a page begins.
        /// </summary>
        public event EventHandler<PdfPrint.DocumentPrintPageEventArgs> DocumentPrintPageBegin;

        /// <summary>
        /// Occurs when printing of a page ends.
        /// </summary>
        public event EventHandler<PdfPrint.DocumentPrintPageEventArgs> DocumentPrintPageEnd;

        /// <summary>
        /// Occurs when the page settings of a page are queried.
        /// </summary>
        public event EventHandler<PdfPrint.DocumentPageQuerySettingsEventArgs> PageSettingsQuery;

        /// <summary>
        /// Gets or sets a value indicating whether this instance has more pages.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance has more pages; otherwise, <c>false</c>.
        /// </value>
        public bool HasMorePages
        {
            get
            {
                return _hasMorePages;
            }

            set
            {
                _hasMorePages = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="DocumentPrint"/> is cancel.
        /// </summary>
        /// <value>
        ///   <c>true</c> if cancel; otherwise, <c>false</c>.
        /// </value>
        public bool Cancel
        {
            get
            {
                return _cancel;
            }

            set
            {
                _cancel = value;
            }
        }

        /// <summary>
        /// Gets or sets the printer data.
        /// </summary>
        /// <value>
        /// The printer data.
        /// </value>
        public PrinterData PrinterData
        {
            get
            {
                return _printerData;
            }

            set
            {
                _printerData = value;
            }
        }

        /// <summary>
        /// Prints this instance.
        /// </summary>
        /// <exception cref="Exception"></exception>
        public void Print()
        {
            try
            {
                #region Init printing...

                this.JobId = this.StartDocument(this.DocumentName, PrinterData.HDeviceContext);
                // The defaults are captured once per job. Every page starts from a copy of them,
                // so one page's changes never carry over to the next.
                PrinterData.DefaultPageSettings = PrinterData.GetPageSettings();
                PrinterData.CurrentPageSettings = PrinterData.DefaultPageSettings.Copy();
                // An empty page list skips the loop, and StartDocument has already set Cancel in
                // that case.
                this.HasMorePages = PagesPrint.Count > 0;

                while (this.HasMorePages == true && Cancel == false)
                {
                    this.BeginPage();
                    // SetupPageSetting may cancel during BeginPage. The loop exits before
                    // rendering so that no page is drawn without a StartPage.
                    if (Cancel == true)
                    {
                        PrintStatus = PdfPrint.Status.PRINTING_CANCELLED;
                        break;
                    }

                    // _currentPage is the position in PagesPrint, which includes copies, not the
                    // PDF page number.
                    this.RenderPage(PrinterData.HDeviceContext, _currentPage);
                    this.EndPage();
                }

                // EndDoc runs even after a cancel, so the spool job opened by StartDocument is
                // closed.
                this.EndDocument();
                Log.Instance.Write(af.ew(1838311231) + _pdfPrintDocument.FileName, LogLevel.INFO);

                if (Cancel == true)
                {
                    PrintStatus = PdfPrint.Status.PRINTING_CANCELLED;
                }
                // Any stop before every entry of PagesPrint was ended, including an acceptable
                // Win32 error, is reported as a cancellation.
                if (_currentPage < PagesPrint.Count)
                {
                    PrintStatus = PdfPrint.Status.PRINTING_CANCELLED;
                }

                this.OnDocumentPrintEnd(new PdfPrint.DocumentPrintEndEventArgs(_pdfPrintDocument, _pdfPrintDocument.FileName, _pdfPrintDocument.FileContent, _pdfPrintDocument.Pages.Count, _currentPage, PrintStatus, PrinterData.PrinterName, JobId));

                #endregion Init printing...    
            }
            catch (Exception ex)
            {
                // Cleanup errors are swallowed so the original exception is the one logged and
                // rethrown. The end event is still attempted on failure.
                try
                {
                    // The exception message text alone decides between the memory status and the
                    // unknown-error status.
                    if (ex.Message.Contains(af.ew(1838311181)) == true)
                    {
                        PrintStatus = PdfPrint.Status.NOT_ENOUGH_MEMORY;
                    }
                    else
                    {
                        PrintStatus = PdfPrint.Status.UNKNOWN_ERROR;
                    }

                    this.EndDocument();
                    this.OnDocumentPrintEnd(new PdfPrint.DocumentPrintEndEventArgs(_pdfPrintDocument, _pdfPrintDocument.FileName, _pdfPrintDocument.FileContent, _pdfPrintDocument.Pages.Count, _currentPage, PrintStatus, PrinterData.PrinterName, JobId));
                }
                catch
                {
                }

                Log.Instance.Write(af.ew(1838311270) + ex.Message, LogLevel.ERROR);

                throw ex;
            }
        }

        /// <summary>
        /// Changeds the size of the paper.
        /// </summary>
        /// <param name="first">The first.</param>
        /// <param name="second">Size of the second.</param>
        /// <returns></returns>
        public static Boolean ChangedPaperSize(PaperSize first, PaperSize second)
        {
            // A null on either side counts as unchanged, so no paper switch is attempted.
            if (first == null || second == null)
            {
                return false;
            }

            return first.Width != second.Width || first.Height != second.Height;
        }

        /// <summary>
        /// Setups the page setting.
        /// </summary>
        private void SetupPageSetting()
        {
            Log.Instance.Write(af.ew(1838311232), LogLevel.MEDIUM);

            // This must be evaluated before CurrentPageSettings is reset from the defaults on the
            // next line. It compares the previous page's settings, and the reset would erase them.
            // The first page never rebuilds the devmode or the device context.
            var shouldUpdateDevMode = _currentPage > 0 && PrinterData.IsDifferentPageSettings();
            PrinterData.CurrentPageSettings = PrinterData.DefaultPageSettings.Copy();

            if (shouldUpdateDevMode == true)
            {
                PrinterData.UpdateCurrentDevModeFromCurrentPageSettings();
                // The device context is refreshed after the devmode changes so that later GDI
                // calls use the new paper settings. HDeviceContext is re-read on every call for
                // this reason.
                PrinterData.RefreshHDC();
            }

            #region Printing...

            #region Auto check paper folder for paper size

            PaperSource selectedPaperSource;
            PaperSize paperSize;
            Boolean doesChange = false;
            if (PageAutoSize == true)
            {
                // PagesPrint holds 1-based page numbers, while Pages is indexed from 0.
                PdfPage page = _pdfPrintDocument.Pages[PagesPrint[_currentPage] - 1];
                paperSize = PrinterData.GetAutoPaperSize(page.OriginalSizeFor72DPI, AllowCustomSize);
                // Tray lookup and a settings update happen only when the auto paper size differs
                // in width or height from the current one.
                if (ChangedPaperSize(paperSize, PrinterData.CurrentPageSettings.PaperSize) == true)
                {
                    PrinterData.CurrentPageSettings.PaperSize = paperSize;

                    // loads overrided tray
                    if (PaperSourceTrayInfo != null)
                    {
                        if (PaperSourceTrayInfo.Count > 0)
                        {
                            Log.Instance.Write(af.ew(1838310560) + PaperSourceTrayInfo.Count.ToString(), LogLevel.INFO);
                            selectedPaperSource = null;

                            // The first tray listing a paper size with the same RawKind wins.
                            // Dictionary order decides between trays that share a size.
                            foreach (PaperSource paperSource in PaperSourceTrayInfo.Keys)
                            {
                                foreach (PaperSize paperSourcePaperSize in PaperSourceTrayInfo[paperSource])
                                {
                                    if (paperSourcePaperSize.RawKind == paperSize.RawKind)
                                    {
                                        selectedPaperSource = paperSource;
                                        break;
                                    }
                                }

                                if (selectedPaperSource != null)
                                {
                                    break;
                                }
                            }

                            if (selectedPaperSource != null)
                            {
                                // The chosen tray is applied only if the printer still reports a
                                // source with that name. Otherwise the current source stays and
                                // only a log line records it.
                                if (PrinterData.GetPaperSource(selectedPaperSource.SourceName) != null)
                                {
                                    Log.Instance.Write(string.Format(af.ew(1838310559), selectedPaperSource.SourceName, paperSize.PaperName), LogLevel.INFO);
                                    PrinterData.CurrentPageSettings.PaperSource = selectedPaperSource;
                                }
                                else
                                {
                                    Log.Instance.Write(string.Format(af.ew(1838310649), selectedPaperSource.SourceName), LogLevel.INFO);
                                }
                            }
                        }
                    }

                    doesChange = true;
                }
            }
            #endregion

            // Scale, margins and orientation are reapplied on every page because the settings were
            // reset from the defaults above.
            PrinterData.CurrentPageSettings.Scale = ScaleType;
            PrinterData.CurrentPageSettings.CustomScale = CustomScale;
            PrinterData.CurrentPageSettings.Margins = Margins;

            Boolean isLandscape = PrintOrientation == DocumentPrintRender.Orientation.Landscape;

            if (PrintOrientation == DocumentPrintRender.Orientation.Auto)
            {
                PdfPage page = _pdfPrintDocument.Pages[PagesPrint[_currentPage] - 1];
                Boolean originalLandscape = PrinterData.CurrentPageSettings.PaperSize.Width > PrinterData.CurrentPageSettings.PaperSize.Height;
                Boolean isLandscapePage = page.OriginalSizeFor72DPI.Width > page.OriginalSizeFor72DPI.Height;

                // Auto orientation flips to landscape only when the paper's shape and the page's
                // shape disagree. For example, a 842x595 page on 595x842 paper gives
                // originalLandscape false and isLandscapePage true, so isLandscape is true. Square
                // paper or a square page counts as portrait.
                isLandscape = !(originalLandscape == isLandscapePage);
            }

            // Only a real orientation change marks the settings as dirty, which avoids a needless
            // devmode update.
            if (isLandscape != PrinterData.CurrentPageSettings.Landscape)
            {
                PrinterData.CurrentPageSettings.Landscape = isLandscape;
                doesChange = true;
            }

            if (doesChange == true)
            {
                PrinterData.UpdatePageSettings();
                doesChange = false;
            }

            PdfPrint.DocumentPageQuerySettingsEventArgs queryPageSettingsEventArgs = new PdfPrint.DocumentPageQuerySettingsEventArgs(_pdfPrintDocument, _pdfPrintDocument.FileName, _pdfPrintDocument.FileContent, _currentPage, PagesPrint[_currentPage], PagesPrint.Count, new PdfPrint.QueryPageSettingsEventArgs(PrinterData.CurrentPageSettings, _pdfPrintDocument), PrinterData.PrinterName, JobId);
            // A snapshot taken before the query event lets handler edits be detected. Settings are
            // pushed again only if a handler actually changed something.
            PdfPrintPageSettings previousPageSetting = PrinterData.CurrentPageSettings.Copy();
            this.OnPageSettingsQuery(queryPageSettingsEventArgs);

            // A cancel from the query handler stops the run before StartPage, so the page is never
            // begun.
            if (queryPageSettingsEventArgs.QueryPageSettingsEventArgs.Cancel == true)
            {
                Cancel = true;
            }
            else
            {
                if (PrinterData.IsDifferentPageSettings(previousPageSetting, PrinterData.CurrentPageSettings) == true)
                {
                    PrinterData.UpdatePageSettings();
                }
            }

            #endregion Printing...

            Log.Instance.Write(af.ew(1838310437), LogLevel.MEDIUM);
        }


        /// <summary>
        /// Sets up and begins the current page.
        /// </summary>
        private void BeginPage()
        {
            this.SetupPageSetting();
            Log.Instance.Write(af.ew(1838310407), LogLevel.MEDIUM);
            if (Cancel == true)
            {
                Log.Instance.Write(af.ew(1838310511), LogLevel.INFO);
                HasMorePages = false;
                return;
            }
            Log.Instance.Write(af.ew(1838310477) + _pdfPrintDocument.FileName + af.ew(1838310483) + _currentPage.ToString(), LogLevel.MEDIUM);
            var beginPagePrint = new PdfPrint.DocumentPrintPageEventArgs(_pdfPrintDocument, _currentPage, PagesPrint[_currentPage], PagesPrint.Count, PrinterData.PrinterName, JobId);
            this.OnDocumentPrintPageBegin(beginPagePrint);
            // A watermark set by a page-begin handler applies to this page only. Null falls back
            // to the document Watermark during rendering.
            _pageWatermark = beginPagePrint.Watermark;

            //Marshal.GetLastWin32Error(THE OPERATION COMPLETED SUCCESSFULLY) for virtual printer may be return 0 even though if successfully, or this API returns a wrong retval
            if (PrinterAPI.StartPage(PrinterData.HDeviceContext) <= 0)
            {
                var error = Marshal.GetLastWin32Error();
                // Errors that PrinterAPI treats as acceptable end the run as a cancellation
                // instead of throwing. This covers drivers that report failure with a success
                // code.
                if (PrinterAPI.IsAcceptableError(error))
                {
                    HasMorePages = false;
                    Cancel = true;
                    return;
                }

                throw new Exception(af.ew(1838310845) + error.ToString() + af.ew(1838310809)
                   + PrinterAPI.GetWin32Message(error));
            }
        }

        /// <summary>
        /// Ends the current page and moves to the next one.
        /// </summary>
        private void EndPage()
        {
            //Marshal.GetLastWin32Error(THE OPERATION COMPLETED SUCCESSFULLY) for virtual printer may be return 0 even though if successfully, or this API returns a wrong retval
            if (PrinterAPI.EndPage(PrinterData.HDeviceContext) <= 0)
            {
                int error = Marshal.GetLastWin32Error();

                if (PrinterAPI.IsAcceptableError(error))
                {
                    HasMorePages = false;
                    Cancel = true;
                    return;
                }

                throw new Exception(af.ew(1838310894) + error.ToString() + af.ew(1838310809)
                   + PrinterAPI.GetWin32Message(error));
            }

            // The page index advances only after EndPage succeeds, so a failed page is not counted
            // in the end event's page count.
            _currentPage++;
            HasMorePages = _currentPage < PagesPrint.Count;
        }

        /// <summary>
        /// Ends the print document.
        /// </summary>
        private void EndDocument()
        {
            if (PrinterAPI.EndDoc(PrinterData.HDeviceContext) <= 0)
            {
                var error = Marshal.GetLastWin32Error();
                // An acceptable error here is ignored, because the document is already finishing.
                if (PrinterAPI.IsAcceptableError(error))
                {
                    return;
                }

                throw new Exception(af.ew(1838310860) + error.ToString() + af.ew(1838310809)
                   + PrinterAPI.GetWin32Message(error));
            }
        }

        /// <summary>
        /// Renders the page.
        /// </summary>
        /// <param name="hdc">The HDC.</param>
        /// <param name="iPageIndex">Index of the i page.</param>
        protected virtual void RenderPage(IntPtr hdc, int iPageIndex)
        {
            // The Graphics is disposed after each page. The device context it wraps remains owned
            // by PrinterData.
            using (Graphics gp = Graphics.FromHdc(hdc))
            {
                this.RenderPageGraphics(gp, PrinterData.CurrentPageSettings, iPageIndex);
            }
        }

        /// <summary>
        /// Renders the page.
        /// </summary>
        /// <param name="graphics">The page graphics.</param>
        /// <param name="pageSettings">The print page settings.</param>
        /// <param name="pageIndex">Index of the page.</param>
        private void RenderPageGraphics(Graphics graphics, PdfPrintPageSettings pageSettings, int pageIndex)
        {
            // This guard is checked against the page position, not the iPageIndex argument.
            // Rendering uses _currentPage throughout.
            if (_currentPage < PagesPrint.Count)
            {
                Log.Instance.Write(af.ew(1838310701) + _pdfPrintDocument.FileName + af.ew(1838310483) + _currentPage.ToString(), LogLevel.MEDIUM);
                // Printer DPI comes from the device Graphics, while the hard margins and printable
                // area come from the current page settings for this page.
                var printerInfo = new PrinterInfo()
                {
                    DpiX = graphics.DpiX,
                    DpiY = graphics.DpiY,
                    HardMarginX = pageSettings.HardMarginX,
                    HardMarginY = pageSettings.HardMarginY,
                    PrintableAreaHeight = pageSettings.PrintableArea.Height,
                    PrintableAreaWidth = pageSettings.PrintableArea.Width
                };



                DocumentPrintRender.DrawPageOnPageGraphics(graphics, IsDemo, _pageWatermark ?? Watermark, _pdfPrintDocument, PagesPrint, _currentPage, pageSettings.Scale, pageSettings.CustomScale, IsCentered, printerInfo, pageSettings.Margins, pageSettings.Landscape, Rotation, pageSettings.Bounds);

                Log.Instance.Write(af.ew(1838310677) + _pdfPrintDocument.FileName + af.ew(1838310483) + _currentPage.ToString(), LogLevel.MEDIUM);
            }
            // HasMorePages is set again after EndPage advances the index.
            HasMorePages = _currentPage < PagesPrint.Count;
            Log.Instance.Write(af.ew(1838310748) + _pdfPrintDocument.FileName + af.ew(1838310483) + _currentPage.ToString() + af.ew(1838312126) + HasMorePages.ToString(), LogLevel.MEDIUM);

            #region OnDocumentPrintPageEnd

            this.OnDocumentPrintPageEnd(new PdfPrint.DocumentPrintPageEventArgs(_pdfPrintDocument, _currentPage, PagesPrint[_currentPage], PagesPrint.Count, PrinterData.PrinterName, JobId));
            #endregion
        }


        /// <summary>
        /// Starts the document.
        /// </summary>
        /// <param name="documentName">Name of the document.</param>
        /// <param name="hdc">The HDC.</param>
        /// <returns></returns>
        private int StartDocument(string documentName, IntPtr hdc)
        {
            PrinterAPI.DOCINFO di = new PrinterAPI.DOCINFO();
            // cbSize must hold the marshalled size of DOCINFO, since StartDoc reads the structure
            // by that size.
            di.cbSize = Marshal.SizeOf(di);
            di.docName = documentName;
            int jobId = PrinterAPI.StartDoc(hdc, ref di);

            if (jobId <= 0)
            {
                int error = Marshal.GetLastWin32Error();

                // With an acceptable StartDoc error the method still fills the page list and
                // raises the begin event. Cancel then keeps the print loop from running.
                if (PrinterAPI.IsAcceptableError(error))
                {
                    Cancel = true;
                }
                else
                {
                    throw new Exception(af.ew(1838312073) + error.ToString() + af.ew(1838310809) + PrinterAPI.GetWin32Message(error));
                }
            }

            Log.Instance.Write(af.ew(1838312164) + _pdfPrintDocument.FileName, LogLevel.MEDIUM);
            // The page list is built from the printer's range and the document page count, and is
            // then expanded for copies. Its count, including copies, is reported in the begin
            // event.
            PagesUtil.FillPagesToPrint(ref PagesPrint, PrinterData.Pages, RangeType, _pdfPrintDocument.Pages.Count, null);
            FillPageCopies();
            this.OnDocumentPrintBegin(new PdfPrint.DocumentPrintBeginEventArgs(_pdfPrintDocument, _pdfPrintDocument.FileName, _pdfPrintDocument.FileContent, _pdfPrintDocument.Pages.Count, PagesPrint.Count, PrinterData.PrinterName, jobId));
            _currentPage = 0;
            if (PagesPrint.Count == 0)
            {
                Cancel = true;
            }
            Log.Instance.Write(af.ew(1838312149) + Cancel.ToString() + af.ew(1838311937) + _pdfPrintDocument.FileName + af.ew(1838311952) + PagesPrint.Count.ToString(), LogLevel.MEDIUM);

            return jobId;
        }

        /// <summary>
        /// Fills the page copies.
        /// </summary>
        private void FillPageCopies()
        {
            short dmCopies = PrinterData.CurrentDevMode.dmCopies;

            // A copy count of zero or one leaves PagesPrint unchanged.
            if (dmCopies <= 1) // nothing to copy
            {
                return;
            }

            // A result of one or less is treated as the driver not making copies itself.
            int deviceCapsDmCopies = PrinterAPI.DeviceCapabilities(PrinterData.PrinterName, PrinterData.Port, PrinterAPI.Constants.DC_COPIES, IntPtr.Zero, IntPtr.Zero);

            Log.Instance.Write(af.ew(1838312059) + dmCopies.ToString() + af.ew(1838312360) + deviceCapsDmCopies.ToString() + af.ew(1838312325) + ForceApplicationCopies.ToString(), LogLevel.MEDIUM);

            // When the driver reports more than one copy, it is left to make the copies unless
            // ForceApplicationCopies is set.
            if (deviceCapsDmCopies > 1) //printer driver supports application copies
            {
                if (ForceApplicationCopies == false) // printer driver copies
                {
                    return; // trust the printer driver copies , do not application copies
                }
            }

            Log.Instance.Write(af.ew(1838312420) + dmCopies.ToString() + af.ew(1838312196), LogLevel.MEDIUM);

            // The collate setting is read only when the devmode marks it as present in dmFields.
            // Otherwise output is treated as collated.
            bool supportsCollation = (PrinterData.CurrentDevMode.dmFields & PrinterAPI.Constants.DM_COLLATE) != 0;
            bool collation = supportsCollation ? PrinterData.CurrentDevMode.dmCollate == 1 : true;

            Log.Instance.Write(af.ew(1838312214) + supportsCollation.ToString() + af.ew(1838312280) + collation.ToString(), LogLevel.MEDIUM);

            List<int> tempPages = new List<int>(PagesPrint);
            PagesPrint.Clear();

            // Collated copies repeat the whole page list, so pages 1,2 with 2 copies become
            // 1,2,1,2. Uncollated copies repeat each page in place, giving 1,1,2,2.
            if (collation == true)
            {
                for (int i = 0; i < dmCopies; i++)
                {
                    PagesPrint.AddRange(tempPages);
                }
            }
            else
            {
                foreach (int pageIndex in tempPages)
                {
                    for (int i = 0; i < dmCopies; i++)
                    {
                        PagesPrint.Add(pageIndex);
                    }
                }
            }

            // Both devmodes are reset to one copy because the page list now carries the copies.
            // Leaving the driver count in place would multiply the output again.
            PrinterData.CurrentDevMode.dmCopies = 1;
            PrinterData.DefaultDevMode.dmCopies = 1;
        }

        /// <summary>
        /// Raises the <see cref="E:DocumentPrintBegin" /> event.
        /// </summary>
        /// <param name="e">The <see cref="PdfPrint.DocumentPrintBeginEventArgs" /> instance containing the event data.</param>
        protected virtual void OnDocumentPrintBegin(PdfPrint.DocumentPrintBeginEventArgs e)
        {
            var handler = this.DocumentPrintBegin;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Raises the <see cref="E:DocumentPrintEnd" /> event.
        /// </summary>
        /// <param name="e">The <see cref="PdfPrint.DocumentPrintEndEventArgs" /> instance containing the event data.</param>
        protected virtual void OnDocumentPrintEnd(PdfPrint.DocumentPrintEndEventArgs e)
        {
            var handler = this.DocumentPrintEnd;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Raises the <see cref="E:DocumentPrintPageBegin" /> event.
        /// </summary>
        /// <param name="e">The <see cref="PdfPrint.DocumentPrintPageEventArgs" /> instance containing the event data.</param>
        protected virtual void OnDocumentPrintPageBegin(PdfPrint.DocumentPrintPageEventArgs e)
        {
            var handler = this.DocumentPrintPageBegin;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Raises the <see cref="E:DocumentPrintPageEnd" /> event.
        /// </summary>
        /// <param name="e">The <see cref="PdfPrint.DocumentPrintPageEventArgs" /> instance containing the event data.</param>
        protected virtual void OnDocumentPrintPageEnd(PdfPrint.DocumentPrintPageEventArgs e)
        {
            var handler = this.DocumentPrintPageEnd;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Raises the <see cref="E:PageSettingsQuery" /> event.
        /// </summary>
        /// <param name="e">The <see cref="PdfPrint.DocumentPageQuerySettingsEventArgs" /> instance containing the event data.</param>
        protected virtual void OnPageSettingsQuery(PdfPrint.DocumentPageQuerySettingsEventArgs e)
        {
            var handler = this.PageSettingsQuery;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            // PrinterData is disposed here, so the instance must not print again afterwards.
            PrinterData.Dispose();
        }
    }
}
