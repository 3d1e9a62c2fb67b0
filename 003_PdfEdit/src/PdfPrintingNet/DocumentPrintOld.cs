/*
 * Prints a chosen set of PDF pages through the .NET PrintDocument cycle. OnBeginPrint builds the
 * page list, resets the page index and queries the first page ahead of time. Before each sheet,
 * OnQueryPageSettings picks the paper size and orientation for the page at _pdfPage and lets
 * PageSettingsQuery subscribers change them. OnPrintPage then renders that page and advances
 * _pdfPage, so each query reads the same page that the following OnPrintPage draws. OnEndPrint
 * marks the job as cancelled when fewer pages were rendered than were selected.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using DaldeRex;

namespace PdfPrintingNet
{
    internal class DocumentPrintOld : PrintDocument
    {
        private readonly PdfPrintDocument _doc;

        public DocumentPrintRender.Orientation PrintOrientation = DocumentPrintRender.Orientation.Auto;

        public PdfPrint.ScaleTypes ScaleType;

        public int CustomScale;

        public bool IsCentered = true;

        public Margins Margins;

        public PdfPrint.RangeTypes RangeType;

        public string Pages;

        public bool IsDemo;

        private PdfWatermark _watermark;

        public PdfWatermark Watermark = new PdfWatermark();

        private PdfRotation _rotation;

        private bool _allowCustomSize;

        private bool _pageAutoSize;

        /// <summary>
        /// The 1-based PDF page numbers to print, in print order. OnBeginPrint fills this list, and
        /// the other methods read it as `_pages[_pdfPage] - 1`.
        /// </summary>
        private List<int> _pages = new List<int>();

        /// <summary>
        /// Index into _pages of the next page to render. It is set to 0 in OnBeginPrint and
        /// incremented only after a page is drawn, so at the end of the job it equals the number of
        /// pages printed.
        /// </summary>
        private int _pdfPage;

        public PdfPrint.Status PrintStatus;

        public event EventHandler<PdfPrint.DocumentPrintBeginEventArgs> DocumentPrintBegin;

        public event EventHandler<PdfPrint.DocumentPrintEndEventArgs> DocumentPrintEnd;

        public event EventHandler<PdfPrint.DocumentPrintPageEventArgs> DocumentPrintPageBegin;

        public event EventHandler<PdfPrint.DocumentPrintPageEventArgs> DocumentPrintPageEnd;

        public event EventHandler<PdfPrint.DocumentPageQuerySettingsEventArgs> PageSettingsQuery;

        /// <summary>
        /// Paper chosen for each PDF page size at 72 dpi, so pages of the same size skip the search
        /// over the printer's paper list.
        /// </summary>
        private Dictionary<SizeF, PaperSize> _paperSizesCache = new Dictionary<SizeF, PaperSize>();

        /// <summary>
        /// Per-page copy that is handed to PageSettingsQuery subscribers. Its Scale, CustomScale
        /// and Margins are the values OnPrintPage renders with.
        /// </summary>
        private PdfPrintPageSettings _originalPageSettings;
        /// <summary>
        /// Settings that persist across pages. They are created on the first query and updated
        /// whenever paper, orientation, source or resolution change.
        /// </summary>
        private PdfPrintPageSettings _pageSettings;

        /// <summary>
        /// Set when a subscriber cancels a page query. OnPrintPage then ends the job without
        /// drawing.
        /// </summary>
        public bool CancelPrinting;

        /// <summary>
        /// The first page's query, made in OnBeginPrint and handed to the first page.
        /// </summary>
        private QueryPageSettingsEventArgs _firstPageQuery;

        public PdfRotation Rotation
        {
            get => _rotation;
            set => _rotation = value;
        }

        public bool AllowCustomSize
        {
            get => _allowCustomSize;
            set => _allowCustomSize = value;
        }

        public bool PageAutoSize
        {
            get => _pageAutoSize;
            set => _pageAutoSize = value;
        }

        public DocumentPrintOld(PdfPrintDocument doc)
        {
            if (doc == null)
            {
              throw new ArgumentNullException(nameof (doc));
            }
            // StandardPrintController sends the pages to the printer without showing a status
            // dialog.
            PrintController = new StandardPrintController();
            _doc = doc;
            Log.Instance.Write(nameof (PdfPrintingNet) + nameof (DocumentPrintOld) + nameof (DocumentPrintOld) + _doc.FileName, LogLevel.INFO);
        }

        /// <summary>
        /// Converts the page size from points to hundredths of an inch and puts it in portrait
        /// form. It then picks the printer paper with the smallest sum of width and height
        /// differences. Example: a 595x842 pt page gives 826x1169, and a printer paper of 827x1169
        /// has distance 1, which is accepted. A best distance over 2 yields a custom paper of the
        /// exact size when custom sizes are allowed, and null otherwise. Null results are not
        /// cached.
        /// </summary>
        internal static PaperSize GetPaperSize(
          PrinterSettings printerSettings,
          SizeF pageSize,
          ref Dictionary<SizeF, PaperSize> cache,
          bool allowCustomSize)
        {
            // A cached custom paper is reused only while custom sizes are allowed. Otherwise the
            // search runs again against the printer's paper list.
            if (cache.ContainsKey(pageSize) && (cache[pageSize].Kind != PaperKind.Custom || allowCustomSize))
            {
                return cache[pageSize];
            }
            PaperSize paperSize = null;
            int width = Convert.ToInt32(Math.Round(pageSize.Width / 72f * 100f, 0));
            int height = Convert.ToInt32(Math.Round(pageSize.Height / 72f * 100f));
            // After the swap, width is at most height, so a landscape PDF page is compared in
            // portrait form.
            if (width > height)
            {
                int swap = width;
                width = height;
                height = swap;
            }
            float delta = float.MaxValue;
            foreach (PaperSize candidate in printerSettings.PaperSizes)
            {
                float distance = Math.Abs(candidate.Width - width) + Math.Abs(candidate.Height - height);
                if (delta > distance)
                {
                    delta = distance;
                    paperSize = candidate;
                    // An exact match cannot be improved, so the search stops.
                    if (delta == 0.0)
                    {
                        break;
                    }
                }
            }
            // A tolerance of 2 hundredths of an inch absorbs the rounding from the point
            // conversion.
            if (delta > 2f)
            {
                paperSize = null;
            }
            if (allowCustomSize && delta > 2f)
            {
                paperSize = new PaperSize(nameof (DocumentPrintOld), width, height);
            }
            if (paperSize != null)
            {
                cache[pageSize] = paperSize;
            }
            return paperSize;
        }

        protected virtual void OnDocumentPrintBegin(PdfPrint.DocumentPrintBeginEventArgs e)
        {
            DocumentPrintBegin?.Invoke(this, e);
        }

        protected virtual void OnDocumentPrintEnd(PdfPrint.DocumentPrintEndEventArgs e)
        {
            DocumentPrintEnd?.Invoke(this, e);
        }

        protected virtual void OnDocumentPrintPageBegin(PdfPrint.DocumentPrintPageEventArgs e)
        {
            DocumentPrintPageBegin?.Invoke(this, e);
        }

        protected virtual void OnDocumentPrintPageEnd(PdfPrint.DocumentPrintPageEventArgs e)
        {
            DocumentPrintPageEnd?.Invoke(this, e);
        }

        protected virtual void OnPageSettingsQuery(PdfPrint.DocumentPageQuerySettingsEventArgs e)
        {
            PageSettingsQuery?.Invoke(this, e);
        }

        protected override void OnBeginPrint(PrintEventArgs e)
        {
            Log.Instance.Write(nameof (OnBeginPrint) + _doc.FileName, LogLevel.MEDIUM);
            // Resolves the Pages text and RangeType against the document's page count and the
            // printer settings.
            PagesUtil.FillPagesToPrint(ref _pages, Pages, RangeType, _doc.Pages.Count, PrinterSettings);
            OnDocumentPrintBegin(new PdfPrint.DocumentPrintBeginEventArgs(_doc, _doc.FileName, _doc.FileContent, _doc.Pages.Count, _pages.Count, PrinterSettings.PrinterName, 0));
            _pdfPage = 0;
            // An empty selection cancels the job, so OnPrintPage never indexes an empty _pages.
            if (_pages.Count == 0)
            {
                e.Cancel = true;
            }
            else
            {
                // Mono's PrintDocument gives the whole job the orientation DefaultPageSettings has
                // when the job starts, before any page is queried; the first page is queried here
                // so that the job starts with its orientation.
                _firstPageQuery = new QueryPageSettingsEventArgs((PageSettings)DefaultPageSettings.Clone());
                // With _pdfPage at 0, this query computes the settings for _pages[0]. The result
                // is kept in _firstPageQuery so that the engine's own first query is answered from
                // it.
                OnQueryPageSettings(_firstPageQuery);
                DefaultPageSettings.Landscape = _firstPageQuery.PageSettings.Landscape;
            }
            Log.Instance.Write(nameof (OnBeginPrint) + "cancel = " + e.Cancel + ": " + _doc.FileName + " -> " + _pages.Count, LogLevel.MEDIUM);
        }

        protected override void OnEndPrint(PrintEventArgs e)
        {
            Log.Instance.Write(nameof (OnEndPrint) + "PrintStatus == " + _doc.FileName, LogLevel.MEDIUM);
            // Mono hands DefaultPageSettings' orientation to CUPS after this, which would turn the
            // sheets after the first once more; they already have the job's orientation.
            DefaultPageSettings.Landscape = false;
            // A count below the selection means the job stopped early. Otherwise PrintStatus keeps
            // whatever value was set on it before.
            if (_pdfPage < _pages.Count)
            {
                PrintStatus = PdfPrint.Status.PRINTING_CANCELLED;
            }
            OnDocumentPrintEnd(new PdfPrint.DocumentPrintEndEventArgs(_doc, _doc.FileName, _doc.FileContent, _doc.Pages.Count, _pdfPage, PrintStatus, PrinterSettings.PrinterName, 0));
            Log.Instance.Write(nameof (OnEndPrint) + _doc.FileName, LogLevel.INFO);
        }

        protected override void OnQueryPageSettings(QueryPageSettingsEventArgs e)
        {
            // The engine's first query is answered with the settings already computed in
            // OnBeginPrint. Subscribers therefore see the first page only once, and the sheet
            // matches the orientation the job started with. Clearing the field lets later queries
            // run normally.
            if (_firstPageQuery != null && _firstPageQuery != e)
            {
                e.PageSettings = _firstPageQuery.PageSettings;
                _firstPageQuery = null;
                return;
            }

            // Created only once for the life of this object, from the first settings the engine
            // passes in.
            if (_pageSettings == null)
            {
                _pageSettings = PrinterData.GetPdfPrintPageSettings(e.PageSettings);
            }

            // Changes made to the per-page copy reach _pageSettings only where the code below
            // copies them back.
            _originalPageSettings = _pageSettings.Copy();
            // Each page starts on the persistent paper (Mono hands every page a fresh copy of
            // DefaultPageSettings), so an auto paper size is compared with the paper it replaces.
            e.PageSettings.PaperSize = _pageSettings.PaperSize;

            Log.Instance.Write(nameof (OnQueryPageSettings), LogLevel.MEDIUM);

            if (PageAutoSize)
            {
                Log.Instance.Write(nameof (OnQueryPageSettings) + "Get New Paper Size Start", LogLevel.MEDIUM);

                // _pdfPage has not yet been incremented, so this is the page that OnPrintPage will
                // draw next.
                PdfPage page = _doc.Pages[_pages[_pdfPage] - 1];

                PaperSize printPaperSize = GetPaperSize(PrinterSettings, page.OriginalSizeFor72DPI, ref _paperSizesCache, AllowCustomSize);

                // A different paper is applied to the sheet, the persistent settings and the
                // per-page copy alike.
                if (DocumentPrint.ChangedPaperSize(printPaperSize, _originalPageSettings.PaperSize))
                {
                    e.PageSettings.PaperSize = printPaperSize;
                    _pageSettings.PaperSize = printPaperSize;
                    _originalPageSettings.PaperSize = printPaperSize;
                }
                Log.Instance.Write(nameof (OnQueryPageSettings)+"Get New Paper Size Stop", LogLevel.MEDIUM);
            }

            if (PrintOrientation == DocumentPrintRender.Orientation.Auto)
            {
                Log.Instance.Write(nameof (OnQueryPageSettings) + "Get New Page Orientation Start", LogLevel.MEDIUM);

                PdfPage page = _doc.Pages[_pages[_pdfPage] - 1];

                bool printOrientationLandscape = e.PageSettings.PaperSize.Width > e.PageSettings.PaperSize.Height;
                Log.Instance.Write(nameof(OnQueryPageSettings) + "1", LogLevel.MEDIUM);
                bool pageOrientationLandscape = page.OriginalSizeFor72DPI.Width > page.OriginalSizeFor72DPI.Height;

                // Landscape is chosen when the paper's shape and the page's shape differ. Example:
                // paper 827x1169 is portrait and a 842x595 pt page is landscape, so false != true
                // gives landscape.
                bool landscape = printOrientationLandscape != pageOrientationLandscape;

                if (_originalPageSettings.Landscape != landscape)
                {
                    e.PageSettings.Landscape = landscape;
                    _pageSettings.Landscape = landscape;
                    _originalPageSettings.Landscape = landscape;
                }

                Log.Instance.Write(nameof (OnQueryPageSettings) + "Get New Page Orientation End", LogLevel.MEDIUM);
            }
            else
            {
                // A fixed orientation applies to every page.
                bool landscape = PrintOrientation == DocumentPrintRender.Orientation.Landscape;

                if (_originalPageSettings.Landscape != landscape)
                {
                    e.PageSettings.Landscape = landscape;
                    _pageSettings.Landscape = landscape;
                    _originalPageSettings.Landscape = landscape;
                }
            }

            // Scale and margins go into the per-page copy so that subscribers can see and change
            // them. OnPrintPage reads them from here.
            _originalPageSettings.Scale = ScaleType;
            _originalPageSettings.CustomScale = CustomScale;
            _originalPageSettings.Margins = Margins;

            var args = new PdfPrint.QueryPageSettingsEventArgs(_originalPageSettings, _doc);

            // Snapshot taken before the event, so that changes made by subscribers show up as
            // differences.
            PdfPrintPageSettings current = _originalPageSettings.Copy();

            var eventArgs = new PdfPrint.DocumentPageQuerySettingsEventArgs(
                _doc,
                _doc.FileName,
                _doc.FileContent,
                _pdfPage,
                _pages[_pdfPage],
                _pages.Count,
                args,
                PrinterSettings.PrinterName,
                0);
            OnPageSettingsQuery(eventArgs);

            // e.Cancel stops this sheet. CancelPrinting also makes any later OnPrintPage call end
            // the job.
            if (eventArgs.QueryPageSettingsEventArgs.Cancel)
            {
                CancelPrinting = true;
                e.Cancel = true;
            }
            else
            {
                // Only paper-related fields are copied back to the sheet and the persistent
                // settings. Scale, custom scale and margins stay in _originalPageSettings, where
                // OnPrintPage reads them.
                if (PrinterData.IsDifferentPageSettings(current, _originalPageSettings))
                {
                    if (current.Landscape != _originalPageSettings.Landscape)
                    {
                        e.PageSettings.Landscape = _originalPageSettings.Landscape;
                        _pageSettings.Landscape = _originalPageSettings.Landscape;
                    }

                    if (current.PaperSize != _originalPageSettings.PaperSize)
                    {
                        e.PageSettings.PaperSize = _originalPageSettings.PaperSize;
                        _pageSettings.PaperSize = _originalPageSettings.PaperSize;
                    }

                    if (current.PaperSource != _originalPageSettings.PaperSource)
                    {
                        e.PageSettings.PaperSource = _originalPageSettings.PaperSource;
                        _pageSettings.PaperSource = _originalPageSettings.PaperSource;
                    }

                    if (current.PrinterResolution != _originalPageSettings.PrinterResolution)
                    {
                        e.PageSettings.PrinterResolution = _originalPageSettings.PrinterResolution;
                        _pageSettings.PrinterResolution = _originalPageSettings.PrinterResolution;
                    }
                }
            }
            Log.Instance.Write(nameof (OnQueryPageSettings) + "Get PrintController res.", LogLevel.MEDIUM);
        }

        protected override void OnPrintPage(PrintPageEventArgs e)
        {
            Log.Instance.Write(nameof (OnPrintPage) + "Test 1", LogLevel.MEDIUM);

            // After a subscriber cancels, the job ends with no drawing and no page events.
            if (CancelPrinting)
            {
                Log.Instance.Write(nameof (OnPrintPage) + "Cancel", LogLevel.INFO);
                e.HasMorePages = false;
                return;
            }

            // Kept so that the end event names the page just drawn after _pdfPage has moved on.
            int printIndex = _pdfPage;

            Log.Instance.Write(nameof (OnPrintPage) + _doc.FileName + ":_pdfPage = " + _pdfPage, LogLevel.MEDIUM);

            var printDocumentPageEventArgs = new PdfPrint.DocumentPrintPageEventArgs(_doc, printIndex, _pages[_pdfPage], _pages.Count, PrinterSettings.PrinterName, 0);

            OnDocumentPrintPageBegin(printDocumentPageEventArgs);

            // A watermark supplied by a page-begin handler overrides the Watermark field for this
            // page. A null value falls back to the field.
            _watermark = printDocumentPageEventArgs.Watermark;

            if (_pdfPage < _pages.Count)
            {
                // Renders with the scale and margins settled in this page's query and with the
                // sheet's Bounds as the page bounds.
                DocumentPrintRender.DrawPageOnPageGraphics(e, IsDemo, (_watermark ?? Watermark), _doc,
                    _pages, _pdfPage, _originalPageSettings.Scale, _originalPageSettings.CustomScale, IsCentered, _originalPageSettings.Margins, Rotation, e.PageSettings.Bounds);
                _pdfPage++;
            }

            Log.Instance.Write(nameof (OnPrintPage) + "Test 2 " + _doc.FileName + ": _pdfPage = " + _pdfPage, LogLevel.MEDIUM);

            // The engine queries and prints another sheet while pages remain. Example: with 3
            // selected pages, _pdfPage is 3 after the third render, so this is false.
            e.HasMorePages = _pdfPage < _pages.Count;

            Log.Instance.Write(nameof (OnPrintPage) + "Test 3 StackTrace" + _doc.FileName + ": _pdfPage = " + _pdfPage, LogLevel.MEDIUM);

            Log.Instance.Write(nameof (OnPrintPage) + "Test 4 StackTrace" + _doc.FileName + ": _pdfPage = " + _pdfPage, LogLevel.MEDIUM);

            Log.Instance.Write(nameof (OnPrintPage) + _doc.FileName + ": _pdfPage = " + _pdfPage + " -> " + e.HasMorePages, LogLevel.MEDIUM);

            OnDocumentPrintPageEnd(new PdfPrint.DocumentPrintPageEventArgs(_doc, printIndex, _pages[printIndex], _pages.Count, PrinterSettings.PrinterName, 0));
        }
    }
}
