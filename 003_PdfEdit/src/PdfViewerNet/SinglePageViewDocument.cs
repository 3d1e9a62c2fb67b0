/*
 * Displays one PDF page at a time inside a WinForms control, on top of the DocumentView base
 * class. A document is either loaded from bytes or a file, or taken over from another view's state
 * and then reloaded. Zoom is resolved first, then every page gets a centered rectangle, then
 * scroll limits are derived from the current page's rectangle. The same order is repeated on
 * Reload, and scroll limits are recomputed on every draw. Hit tests, word selection and drawing
 * all work on the page at CurrentPageNumber, which is 1-based and indexes Pages as
 * CurrentPageNumber - 1.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using PdfPrintingNet;

namespace PdfViewerNet
{
    internal class SinglePageViewDocument : DocumentView 
    {
        public SinglePageViewDocument(string filename, byte[] content, string password,
            Control displayControl, ref float zoomLevel, bool isCalledFromWPF, bool disableAlphaBitsFix,
            bool originalX, bool ignoreBrokenImageElements = false)
        {
            // Loading also resolves the zoom, so zoomLevel comes back updated and can be used to
            // size the first page's scroll bars.
            LoadDocument(filename, content, password, displayControl, ref zoomLevel, isCalledFromWPF, disableAlphaBitsFix,
                originalX, ignoreBrokenImageElements);
            SetScrollBarValues(_pdfDocument.Pages[0]);
        }

        public SinglePageViewDocument(DocumentView documentView) 
        {
            // Takes over the other view's loaded document and settings. Reload then rebuilds
            // layout and scroll limits for this view's single-page geometry.
            documentView.CopyDocumentViewValues(this);
            Reload();
        }

        public override void SetPageNumberFromDisplayArea()
        {
        }

        public override void Reload(bool setFitToPageZoom = false)
        {
            if (_previousPageNumber == CurrentPageNumber)
            {
                _previousPageNumber = CurrentPageNumber;
            }
            // Zoom must be settled before CalculateRectangle, which multiplies page sizes by
            // _zoomLevel. Rectangles must exist before SetScrollBarValues, which reads
            // page.Rectangle.
            Clear();

            _abortDrawingThreads = false;
            _cacheBitmapSize = 5;

            CalculateZoom(setFitToPageZoom);
            CalculateRectangle();
            SetScrollBarValues(_pdfDocument.Pages[CurrentPageNumber - 1]);
            RefreshDisplayArea();
        }

        private void CalculateRectangle()
        {
            int numberOfPages = _pdfDocument.Pages.Count;
            for (int i = 0; i < numberOfPages; i++)
            {
                // Every page is laid out, not just the current one, so switching pages needs no
                // relayout.
                SizeF size = _pdfDocument.Pages[i].SizeForCustomDPI;
                float height = size.Height*_zoomLevel;
                float width = size.Width*_zoomLevel;
                // At 90 or 270 degrees the page is drawn sideways, so its on-screen width and
                // height trade places.
                if (Rotation == 90 || Rotation == 270)
                {
                    float tmp = width;
                    width = height;
                    height = tmp;
                }

                // Centers the page using its size scaled by the display ratio, while the stored
                // rectangle keeps the unscaled size. For example, with a control 800 wide, a width
                // of 600 and a ratio of 1, X = (800 - 600) / 2 = 100.
                float X = (_displayControl.Width - width * GetDisplayRatio()) / 2f;
                float Y = (_displayControl.Height - height * GetDisplayRatio()) / 2f - 1;

                // A page larger than the control would get a negative offset; clamping keeps a
                // 5-pixel margin at the top-left instead. For example, a width of 900 in an
                // 800-wide control gives X = -50, which becomes 5.
                if (Y < 5)
                {
                    Y = 5;
                }

                if (X < 5)
                {
                    X = 5;
                }

                _pdfDocument.Pages[i].Rectangle = new RectangleF(X, Y,
                    width, height);
            }
        }

        public void LoadDocument(string filename, byte[] content, string password, Control displayControl, ref float zoomLevel,
            bool isCalledFromWPF, bool disableAlphaBitsCorrection,
            bool originalX, bool ignoreBrokenImageElements = false)
        {
            _displayControl = displayControl;
            _fileName = filename;
            _pdfContent = content;
            _password = password;
            _cacheBitmapSize = 5;
            IsCalledFromWPF = isCalledFromWPF;

            // The library's automatic page refresh is on unless automatic flattening is disabled
            // in Helper.
            bool automaticPageRefresh = !Helper.DisableAutomaticFlatten;
            // In-memory content takes precedence; the file name is only used to load when content
            // is null.
            _pdfDocument = content != null
                ? PdfPrintDocument.Load(content, password, automaticPageRefresh, true,
                    disableAlphaBitsCorrection, originalX, ignoreBrokenImageElements)
                : PdfPrintDocument.Load(filename, password, automaticPageRefresh, true,
                    disableAlphaBitsCorrection, originalX, ignoreBrokenImageElements);

            _zoomLevel = zoomLevel;
            // A requested zoom of -1 means fit to page. The resolved value is written back through
            // the ref parameter.
            CalculateZoom(zoomLevel == -1f);
            zoomLevel = _zoomLevel;

            CalculateRectangle();

            // Starts at page 1 and seeds the visited-pages history with it at index 0.
            _currentPageNumber = 1;
            CurrentIndexOfVisitedPage = 0;
            VisitedPages.Add(_currentPageNumber);
        }

        protected void CalculateZoom(bool setFitToPageZoom)
        {
            // The returned page number is 1-based, hence the -1 when indexing Pages.
            int numberOfPageWithBiggestSize = GetNumberOfPageWithBiggestSize();
            // determines the smallest zoomlevel that fits the biggest page content
            _fitToPageZoomLevel = GetFitToPageZoomLevel(
                _pdfDocument.Pages[numberOfPageWithBiggestSize - 1].SizeForCustomDPI.Height);
            if (setFitToPageZoom)
            {
                // if we load the document we start with the zoom that fits the document
                _zoomLevel = _fitToPageZoomLevel;
            }
            SetMaxZoomLevel();
        }

        public override bool DrawDocumentContentInDisplayArea(Graphics g)
        {
            if (_previousPageNumber != CurrentPageNumber)
            {
                _previousPageNumber = CurrentPageNumber;
            }
            // Scroll limits are recomputed before each draw, so they always match the page being
            // shown.
            PdfPage pdfPage = _pdfDocument.Pages[CurrentPageNumber - 1];
            SetScrollBarValues(pdfPage);
            return DrawPage(pdfPage.PageNumber, g);
        }

        public override void SetScrollBarValues(PdfPage page = null)
        {
            // The horizontal decision comes first because the vertical check needs room for a
            // horizontal bar.
            IsHorizontalScrollRequired = IsHorizontalScrollBarRequired(page);
            IsVerticalScrollRequired = IsVerticalScrollBarRequired(page, IsHorizontalScrollRequired);

            if (IsVerticalScrollRequired)
            {
                // With a vertical bar present, the page is re-centered in the width left after 17
                // pixels for the bar, again clamped to a 5-pixel minimum.
                float X = (DisplayControl.Width - 17 - page.Rectangle.Width * GetDisplayRatio()) / 2f;
                if (X < 5)
                {
                    X = 5;
                }
                page.Rectangle = new RectangleF(X, page.Rectangle.Y, page.Rectangle.Width,
                    page.Rectangle.Height);
            }
            MaxHorizontalScroll = GetMaxHorizontalScroll(page, IsVerticalScrollRequired, IsHorizontalScrollRequired);
            MaxVerticalScroll = GetMaxVerticalScroll(page.Rectangle, IsVerticalScrollRequired, IsHorizontalScrollRequired);

            // Clamps existing scroll positions so that shrinking the page or the window cannot
            // leave them past the new maximum.
            if (VerticalScrollPosition > MaxVerticalScroll)
            {
                VerticalScrollPosition = MaxVerticalScroll;
            }

            if (HorizontalScrollPosition > MaxHorizontalScroll)
            {
                HorizontalScrollPosition = MaxHorizontalScroll;
            }
            
        }

        private bool IsHorizontalScrollBarRequired(PdfPage page)
        {
            if (page.Rectangle.Width + 10f > _displayControl.Width)
            {
                return true;
            }
            // If the page is taller than the control, a 17-pixel vertical bar will appear. The
            // scaled width must then also fit next to it: for example, 790 + 17 = 807 exceeds a
            // width of 800.
            int heightBuffer = page.Rectangle.Height + 10f > _displayControl.Height ? 17 : 0;
            return (page.Rectangle.Width*GetDisplayRatio()) + heightBuffer > _displayControl.Width;
        }

        private bool IsVerticalScrollBarRequired(PdfPage page, bool isHorizontalScrollBarRequired)
        {
            int margin = isHorizontalScrollBarRequired ? 20 : 0;
            // The (int) cast applies only to Height, before it is multiplied by the display ratio.
            // A 20-pixel margin is reserved when a horizontal bar is shown.
            return ((int) page.Rectangle.Height*GetDisplayRatio()) + page.Rectangle.Y + margin + 5f >
                   DisplayControl.Height;
        }

        private int GetMaxVerticalScroll(RectangleF rect, bool isVerticalScrollRequired, 
            bool isHorizontalScrollRequired)
        {
            if (!isVerticalScrollRequired)
            {
                return 0;
            }
            int margin = isHorizontalScrollRequired ? 20 : 0;
            // The range is the overflow beyond the control, plus the page's top offset, bar margin
            // and a 5-pixel bottom gap. A further 10% is added, truncated. For example, a height
            // of 1200 at ratio 1 in an 800-high control with a horizontal bar and Y = 5 gives 1200
            // - 800 + 20 + 5 + 5 = 430, plus 43, so 473.
            int maxValue =
                (int) ((rect.Height * GetDisplayRatio()) - DisplayControl.Height + margin + rect.Y + 5f);
            int buffer = (int)(maxValue*0.1f);
            return maxValue + buffer;
        }

        private int GetMaxHorizontalScroll(PdfPage page, bool isVerticalScrollRequired, bool
            isHorizontalScrollRequired)
        {
            if (!isHorizontalScrollRequired)
            {
                return 0;
            }
            int margin = isVerticalScrollRequired ? 17 : 0;
            // This mirrors the vertical calculation, using the page's X offset and 17 pixels when
            // a vertical bar is present. It also adds 10% of the overflow.
            int maxValue = (int) ((page.Rectangle.Width*GetDisplayRatio()) - DisplayControl.Width +
                                  margin + page.Rectangle.X + 5f);
            int buffer = (int)(maxValue*0.1f);
            return maxValue + buffer;
        }

        public override CharacterWithRectangle GetInPageCharacterWithRectangle(Point p)
        {
            // Searches only the current page, passing float.MaxValue as the limit argument.
            return GetClosestCharacterWithRectangle(p, _pdfDocument.Pages[CurrentPageNumber - 1],
                float.MaxValue);
        }

        public override void SelectWord(Graphics g, Point p)
        {
            SelectWordInDocument(g, p, _pdfDocument.Pages[_currentPageNumber - 1]);
        }

        public override bool IsOverText(Point p)
        {
            // When text selection is disabled, text never counts as hovered, whatever lies under
            // the point.
            if (TextSelectionDisabled)
            {
                return false;
            }
            return IsOverText(p, _pdfDocument.Pages[CurrentPageNumber - 1]);
        }

        public override bool IsOverLink(Point p)
        {
            return IsOverLink(p, _pdfDocument.Pages[CurrentPageNumber - 1]);
        }

        public override bool IsOverWebLink(Point p)
        {
            return IsOverWebLink(p, _pdfDocument.Pages[CurrentPageNumber - 1]);
        }

        public override bool IsOverImage(Point p)
        {
            // When image selection is disabled, images are never reported as hovered.
            if (ImageSelectionDisabled)
            {
                return false;
            }
            return IsOverImage(p, _pdfDocument.Pages[CurrentPageNumber - 1]);
        }

        public override bool IsOverComment(Point p)
        {
            return IsOverComment(p, _pdfDocument.Pages[CurrentPageNumber - 1]);
        }

        public override PageElement GetPageLinkByPoint(Point p)
        {
            return GetPageLinkByPoint(p, _pdfDocument.Pages[CurrentPageNumber - 1]);
        }

        public override PageElement GetPageWebLinkByPoint(Point p)
        {
            return GetPageWebLinkByPoint(p, _pdfDocument.Pages[CurrentPageNumber - 1]);
        }

        public override PageElement GetPageImageByPoint(Point p)
        {
            return GetPageImageByPoint(p, _pdfDocument.Pages[CurrentPageNumber - 1]);
        }
    }
}
