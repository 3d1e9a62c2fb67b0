/*
 * Lays out every page of the loaded PDF in one vertical column with 5-unit gaps, each page centred
 * horizontally, and answers drawing, hit-test and current-page queries against that layout.
 * Loading, or copying state from another view, first computes a zoom.
 * CalculateDisplayedPageRectangle then writes each page's Rectangle and derives the total height,
 * the widest page, which scroll bars are needed and the scroll limits. The query methods read
 * those rectangles together with DisplayedArea and visit only pages that intersect the visible
 * area, so Reload must run again after zoom, rotation or control size changes. State such as
 * _pdfDocument, _zoomLevel and the scroll positions is shared with the DocumentView base.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using PdfPrintingNet;

namespace PdfViewerNet
{
    class ContinuousPageViewDocument : DocumentView
    {
        /// <summary>
        /// The selection flags are stored before LoadDocument runs, because LoadDocument passes
        /// them on to PdfPrintDocument.Load.
        /// </summary>
        public ContinuousPageViewDocument(string fileName, byte[] pdfContent, string password, Control displayControl, ref float zoomLevel, bool isCalledFromWPF, bool imageSelectionDisabled, bool textSelectionDisabled, bool keepAnnotations = false)
        {
            ImageSelectionDisabled = imageSelectionDisabled;
            TextSelectionDisabled = textSelectionDisabled;
            LoadDocument(fileName, pdfContent, password, displayControl, ref zoomLevel, isCalledFromWPF, keepAnnotations);
            SetScrollBarValues();
        }

        /// <summary>
        /// Takes over another view's state, rebuilds the layout without forcing fit-to-page, and
        /// scrolls so the current page's top sits 5 units below the top of the view.
        /// </summary>
        public ContinuousPageViewDocument(DocumentView documentView)
        {
            documentView.CopyDocumentViewValues(this);
            Reload(remainFitToPage: false);
            VerticalScrollPosition = (int)_pdfDocument.Pages[_currentPageNumber - 1].Rectangle.Y - 5;
        }

        /// <summary>
        /// In-memory bytes take precedence over fileName when both are given. A zoomLevel of -1
        /// means "not set" and selects the fit-to-page zoom; the zoom actually used is written back
        /// through the ref parameter. Navigation restarts at page 1, which is recorded as the first
        /// visited page.
        /// </summary>
        public void LoadDocument(string fileName, byte[] pdfContent, string password, Control displayControl, ref float zoomLevel, bool isCalledFromWPF, bool keepAnnotations = false)
        {
            _displayControl = displayControl;
            _fileName = fileName;
            _password = password;
            _pdfContent = pdfContent;
            IsCalledFromWPF = isCalledFromWPF;
            // Pages are flattened on load unless Helper.DisableAutomaticFlatten is set.
            bool flatten = !PdfPrintingNet.Helper.DisableAutomaticFlatten;
            _pdfDocument = pdfContent != null ? PdfPrintDocument.Load(pdfContent, password, flatten, true, ImageSelectionDisabled, TextSelectionDisabled, keepAnnotations) : PdfPrintDocument.Load(fileName, password, flatten, true, ImageSelectionDisabled, TextSelectionDisabled, keepAnnotations);
            var isZoomLevelNotSet = zoomLevel == -1f;
            _zoomLevel = zoomLevel;
            CalculateZoom(isZoomLevelNotSet);
            // Hands the computed zoom back to the caller, so a caller that passed -1 receives the
            // fit-to-page value.
            zoomLevel = _zoomLevel;
            CalculateDisplayedPageRectangle();
            _currentPageNumber = 1;
            CurrentIndexOfVisitedPage = 0;
            VisitedPages.Add(_currentPageNumber);
        }

        /// <summary>
        /// Sums the unzoomed page heights (SizeForCustomDPI times GetDisplayRatio), adding 5 before
        /// each page and 5 after the last, and tracks the widest page. For example, two pages 800
        /// high at a ratio of 1 give 5+800+5+800+5 = 1615.
        /// </summary>
        private void CalculateFitToPageDim(ref float maxWidth, ref float fitToPageHeight)
        {
            maxWidth = 0;
            fitToPageHeight = 0;
            var numberOfPages = _pdfDocument.Pages.Count;
            for (var pageIterator = 0; pageIterator < numberOfPages; pageIterator++)
            {
                var pageSize = _pdfDocument.Pages[pageIterator].SizeForCustomDPI;

                fitToPageHeight = fitToPageHeight + 5f;
                fitToPageHeight = fitToPageHeight + pageSize.Height * GetDisplayRatio();

                if (pageSize.Width * GetDisplayRatio() > maxWidth)
                {
                    maxWidth = pageSize.Width * GetDisplayRatio();
                }
            }
            fitToPageHeight = fitToPageHeight + 5f; //last margin
        }

        #region Set rectangles

        /// <summary>
        /// Only the column height feeds the fit-to-page zoom. _fitToPageZoomLevel is always
        /// refreshed, while _zoomLevel is overwritten only when setFitToPageZoom is true.
        /// </summary>
        protected void CalculateZoom(bool setFitToPageZoom)
        {
            var maxWidth = 0f;
            var maxHeight = 0f;
            CalculateFitToPageDim(ref maxWidth, ref maxHeight);
            _fitToPageZoomLevel = GetFitToPageZoomLevel(maxHeight);
            if (setFitToPageZoom)
            {
                _zoomLevel = _fitToPageZoomLevel;
            }
            SetMaxZoomLevel();
        }

        /// <summary>
        /// Clear runs first and the abort flag is then reset so page drawing can start again. The
        /// order matters: zoom before rectangles, and rectangles before the current page's
        /// Rectangle.Y is read for the scroll position.
        /// </summary>
        public override void Reload(bool remainFitToPage)
        {
            Clear();
            _abortDrawingThreads = false;
            CalculateZoom(remainFitToPage);
            CalculateDisplayedPageRectangle();
            SetScrollBarValues();
            var page = _pdfDocument.Pages[this.CurrentPageNumber - 1];
            VerticalScrollPosition = (int)page.Rectangle.Y - 5;
            RefreshDisplayArea();
        }

        /// <summary>
        /// Works in two passes. The first pass sizes each page at the current zoom, swapping width
        /// and height for 90/270 rotation, and stacks the pages. The second pass repositions the
        /// pages once the total size and scroll bars are known. Scroll positions are then clamped
        /// to the new maxima.
        /// </summary>
        private void CalculateDisplayedPageRectangle()
        {
            var currentHeight = 0f;

            var rotated = Rotation == 90 || Rotation == 270;
            var numberOfPages = _pdfDocument.Pages.Count;
            var minHeight = float.MaxValue;
            for (var iteratorSizes = 0; iteratorSizes < numberOfPages; iteratorSizes++)
            {
                var size = _pdfDocument.Pages[iteratorSizes].SizeForCustomDPI;
                var height = size.Height * _zoomLevel;
                var width = size.Width * _zoomLevel;
                if (rotated)
                {
                    var originalWidth = width;
                    width = height;
                    height = originalWidth;
                }
                if (height < minHeight)
                {
                    minHeight = height;
                }
                var centeredLeftPos = (_displayControl.Width - width) / 2f;
                currentHeight = currentHeight + 5f;
                _pdfDocument.Pages[iteratorSizes].Rectangle = new RectangleF(centeredLeftPos, currentHeight, width, height);
                currentHeight = currentHeight + (int)height;
            }

            // The bitmap cache holds as many of the smallest pages as fit in the visible height,
            // plus 5. For example, a visible height of 600 with a smallest page of 250 gives 2 + 5
            // = 7.
            _cacheBitmapSize = (int)(DisplayedArea.Height / minHeight) + 5;
            float maxWidth;
            float totalHeight;
            CalculateTotalPagesHeightAndMaxWidth(out maxWidth, out totalHeight);
            TotalPagesHeight = totalHeight;
            MaxWidth = maxWidth;

            // The horizontal bar is decided first because the vertical check takes it as an input.
            IsHorizontalScrollRequired = IsHorizontalScrollRequiredCalc(maxWidth, totalHeight);
            IsVerticalScrollRequired = CheckIfVerticalScrollIsRequired(totalHeight, IsHorizontalScrollRequired);

            currentHeight = 0f;
            for (var iteratorRectangles = 0; iteratorRectangles < numberOfPages; iteratorRectangles++)
            {
                var page = _pdfDocument.Pages[iteratorRectangles];

                if (iteratorRectangles == 0)
                {
                    // When the whole column is shorter than the control, the first page is pushed
                    // down to centre the column. For example, a control 1000 high and a column 600
                    // high put the first page's top at 200.
                    if ((totalHeight) < _displayControl.Height)
                    {
                        currentHeight = (_displayControl.Height - (totalHeight)) / 2f;
                    }
                    // The top margin never drops below 5, including when the column is taller than
                    // the control.
                    if (currentHeight < 5f)
                    {
                        currentHeight = 5f;
                    }
                }
                else
                {
                    currentHeight = currentHeight + 5f;
                }

                // 17 is the width reserved for the vertical scroll bar when one is shown.
                int verticalScrollBarWidth = IsVerticalScrollRequired ? 17 : 0;
                // If the widest page exceeds the control, pages centre within that width plus 10
                // instead. Example: control 800, widest page 500, vertical bar shown gives an
                // available width of 783, and a 500-wide page at a ratio of 1 sits at (783-500)/2
                // = 141.5.
                var availableWidth = (_displayControl.Width > maxWidth ? _displayControl.Width : maxWidth + 10f) - verticalScrollBarWidth;
                var leftPos = (availableWidth - page.Rectangle.Width * GetDisplayRatio()) / 2f;
                if (leftPos < 5f)
                {
                    leftPos = 5f;
                }
                page.Rectangle = new RectangleF(leftPos, currentHeight, page.Rectangle.Width, page.Rectangle.Height);
                currentHeight = currentHeight + page.Rectangle.Height * GetDisplayRatio();
            }

            MaxHorizontalScroll = GetMaxHorizontalScroll(MaxWidth, IsVerticalScrollRequired, IsHorizontalScrollRequired);

            MaxVerticalScroll = GetMaxVerticalScroll(TotalPagesHeight, IsVerticalScrollRequired, IsHorizontalScrollRequired);
            // A layout that shrinks can leave the old scroll position past the new limit, so both
            // positions are pulled back.
            if (VerticalScrollPosition > MaxVerticalScroll)
            {
                VerticalScrollPosition = MaxVerticalScroll;
            }
            if (HorizontalScrollPosition > MaxHorizontalScroll)
            {
                HorizontalScrollPosition = MaxHorizontalScroll;
            }
        }

        /// <summary>
        /// Returns the PageNumber of the page that fills the largest fraction of the visible
        /// height. The fraction counts the page's full height if it lies inside the area, the part
        /// below the top edge if it straddles the top, and otherwise the part above the bottom
        /// edge. Example: with the area spanning 1000 to 1600, a page at 500 to 1300 scores 300/600
        /// = 0.5 and a page starting at 1305 scores 295/600, so the first page wins. Ties go to the
        /// earlier page because the comparison is strict.
        /// </summary>
        private int GetPageNumberWhichIsMoreShown()
        {
            var pageNumber = 0;
            var visiblePages = new List<PdfPage>();
            var valuesPageShown = new List<float>();
            foreach (PdfPage page in _pdfDocument.Pages)
            {
                var pageRectangle = new RectangleF(page.Rectangle.X, page.Rectangle.Y, page.Rectangle.Width * GetDisplayRatio(), page.Rectangle.Height * GetDisplayRatio());
                if (pageRectangle.IntersectsWith(DisplayedArea))
                {
                    visiblePages.Add(page);
                }
            }

            // Below the last page, which the extra tenth of scroll range reaches, no page
            // intersects the visible area; the last page is then the current one.
            if (visiblePages.Count == 0)
            {
                return _pdfDocument.Pages.Count;
            }

            // A first visible page that lies wholly inside the area is returned without measuring
            // the others.
            if (DisplayedArea.Contains(visiblePages[0].Rectangle))
            {
                return visiblePages[0].PageNumber;
            }

            for (var pageIterator = 0; pageIterator < visiblePages.Count; pageIterator++)
            {
                var pageRect = visiblePages[pageIterator].Rectangle;
                var pageRectangle = new RectangleF(pageRect.X, pageRect.Y, pageRect.Width * GetDisplayRatio(), pageRect.Height * GetDisplayRatio());
                var visiblePart = 0f;
                if (DisplayedArea.Contains(pageRectangle))
                {
                    visiblePart = pageRectangle.Height;
                }
                else if (pageRectangle.Top < DisplayedArea.Y && pageRectangle.Bottom > DisplayedArea.Y)
                {
                    visiblePart = pageRectangle.Bottom - DisplayedArea.Y;
                }
                else
                {
                    visiblePart = DisplayedArea.Bottom - pageRectangle.Top;
                }
                valuesPageShown.Add(visiblePart / DisplayedArea.Height);
            }

            var maxValuePageShown = float.MinValue;
            for (var iteratorValuesPageShown = 0; iteratorValuesPageShown < visiblePages.Count; iteratorValuesPageShown++)
            {
                if (valuesPageShown[iteratorValuesPageShown] > maxValuePageShown)
                {
                    maxValuePageShown = valuesPageShown[iteratorValuesPageShown];
                    pageNumber = visiblePages[iteratorValuesPageShown].PageNumber;
                }
            }
            return pageNumber;
        }

        /// <summary>
        /// Keeps CurrentPageNumber in step with whatever page dominates the current scroll
        /// position.
        /// </summary>
        public override void SetPageNumberFromDisplayArea()
        {
            CurrentPageNumber = GetPageNumberWhichIsMoreShown();
        }

        #endregion

        /// <summary>
        /// Draws every visible page and returns false if any DrawPage call reported failure. A
        /// failure does not stop the remaining pages from being drawn.
        /// </summary>
        public override bool DrawDocumentContentInDisplayArea(Graphics displayGraphics)
        {
            var pagesDrawn = true;

            foreach (PdfPage page in _pdfDocument.Pages)
            {
                var pageRectangle = new RectangleF(page.Rectangle.X, page.Rectangle.Y, page.Rectangle.Width * GetDisplayRatio(), page.Rectangle.Height * GetDisplayRatio());

                if (pageRectangle.IntersectsWith(DisplayedArea))
                {
                    if (!DrawPage(page.PageNumber, displayGraphics))
                    {
                        pagesDrawn = false;
                    }
                }
            }
            return pagesDrawn;
        }

        #region Get Character/Page Info

        /// <summary>
        /// Tries visible pages in order and returns the first non-empty closest-character result.
        /// The point must lie above the page's bottom, shifted into view coordinates by subtracting
        /// VerticalScrollPosition. If nothing matches, the result is a CharacterWithRectangle built
        /// with null.
        /// </summary>
        public override CharacterWithRectangle GetInPageCharacterWithRectangle(Point point)
        {
            var emptyResult = new CharacterWithRectangle(null);
            foreach (PdfPage page in _pdfDocument.Pages)
            {
                if (page.Rectangle.IntersectsWith(DisplayedArea) && point.Y < page.Rectangle.Bottom - VerticalScrollPosition)
                {
                    var result = GetClosestCharacterWithRectangle(point, page, float.MaxValue);
                    if (!result.Rectangle.IsEmpty)
                        return result;
                }
            }
            return emptyResult;
        }

        /// <summary>
        /// Unlike the lookups below, this does not stop at the first hit; the selection runs on
        /// every visible page.
        /// </summary>
        public override void SelectWord(Graphics graphics, Point point)
        {
            foreach (PdfPage page in _pdfDocument.Pages)
            {
                if (page.Rectangle.IntersectsWith(DisplayedArea))
                {
                    SelectWordInDocument(graphics, point, page);
                }
            }
        }

        /// <summary>
        /// Returns false immediately when text selection is disabled. Otherwise it returns true on
        /// the first visible page whose base check hits.
        /// </summary>
        public override bool IsOverText(Point point)
        {
            if (TextSelectionDisabled)
                return false;
            foreach (PdfPage page in _pdfDocument.Pages)
            {
                if (page.Rectangle.IntersectsWith(DisplayedArea) && base.IsOverText(point, page))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns true as soon as one visible page reports a link under the point.
        /// </summary>
        public override bool IsOverLink(Point point)
        {
            foreach (PdfPage page in _pdfDocument.Pages)
            {
                if (page.Rectangle.IntersectsWith(DisplayedArea) && base.IsOverLink(point, page))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns true as soon as one visible page reports a web link under the point.
        /// </summary>
        public override bool IsOverWebLink(Point point)
        {
            foreach (PdfPage page in _pdfDocument.Pages)
            {
                if (page.Rectangle.IntersectsWith(DisplayedArea) && base.IsOverWebLink(point, page))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns false immediately when image selection is disabled. Otherwise it returns true on
        /// the first visible page whose base check hits.
        /// </summary>
        public override bool IsOverImage(Point point)
        {
            if (ImageSelectionDisabled)
                return false;
            foreach (PdfPage page in _pdfDocument.Pages)
            {
                if (page.Rectangle.IntersectsWith(DisplayedArea) && base.IsOverImage(point, page))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns true as soon as one visible page reports a comment under the point.
        /// </summary>
        public override bool IsOverComment(Point point)
        {
            foreach (PdfPage page in _pdfDocument.Pages)
            {
                if (page.Rectangle.IntersectsWith(DisplayedArea) && base.IsOverComment(point, page))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the first non-null link found on visible pages in page order, or null if there
        /// is none.
        /// </summary>
        public override PageElement GetPageLinkByPoint(Point point)
        {
            foreach (PdfPage page in _pdfDocument.Pages)
            {
                if (page.Rectangle.IntersectsWith(DisplayedArea))
                {
                    var pageLink = GetPageLinkByPoint(point, page);
                    if (pageLink != null)
                    {
                        return pageLink;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first non-null web link found on visible pages in page order, or null if
        /// there is none.
        /// </summary>
        public override PageElement GetPageWebLinkByPoint(Point point)
        {
            foreach (PdfPage page in _pdfDocument.Pages)
            {
                if (page.Rectangle.IntersectsWith(DisplayedArea))
                {
                    var pageWebLink = GetPageWebLinkByPoint(point, page);
                    if (pageWebLink != null)
                    {
                        return pageWebLink;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first non-null image found on visible pages in page order, or null if there
        /// is none.
        /// </summary>
        public override PageElement GetPageImageByPoint(Point point)
        {
            foreach (PdfPage page in _pdfDocument.Pages)
            {
                if (page.Rectangle.IntersectsWith(DisplayedArea))
                {
                    var pageImage = GetPageImageByPoint(point, page);
                    if (pageImage != null)
                    {
                        return pageImage;
                    }
                }
            }
            return null;
        }

        #endregion

        #region Math Method

        public override void SetScrollBarValues(PdfPage page = null)
        {
        }


        /// <summary>
        /// A horizontal bar is needed when the widest page exceeds the control, or when a vertical
        /// bar, needed because the column is taller than the control, takes 17 units of width.
        /// Example: control 800 wide, widest page 790, column 2000 high gives 790 + 17 = 807 &gt;
        /// 800, so the result is true.
        /// </summary>
        private bool IsHorizontalScrollRequiredCalc(float maxWidth, float totalPagesHeight)
        {
            if (maxWidth > _displayControl.Width)
                return true;
            int scrollValue = totalPagesHeight > _displayControl.Height ? 17 : 0;

            return maxWidth + scrollValue > _displayControl.Width;
        }

        /// <summary>
        /// The limit is column height minus control height, plus 20 when a horizontal bar is shown,
        /// plus a further tenth, truncated to int. Example: 3000 - 800 + 20 = 2220, plus 222, gives
        /// 2442.
        /// </summary>
        private int GetMaxVerticalScroll(float totalPagesHeight, bool isVerticalScrollRequired, bool isHorizontalScrollRequired)
        {
            if (!isVerticalScrollRequired) return 0; //no scrolling required
            var horizontalScrollValue = isHorizontalScrollRequired ? 20 : 0;
            var maxScrollNoBuffer = (int)totalPagesHeight - _displayControl.Height + horizontalScrollValue;
            var maxScrollBuffer = (int)(maxScrollNoBuffer * 0.1f);
            return maxScrollNoBuffer + maxScrollBuffer;
        }

        /// <summary>
        /// The limit is widest page minus control width, plus 17 for a vertical bar and a 10
        /// margin, plus a further tenth. Example: 1200 - 800 + 17 + 10 = 427, plus 42, gives 469.
        /// </summary>
        private int GetMaxHorizontalScroll(float maxWidth, bool isVerticalScrollRequired, bool isHorizontalScrollRequired)
        {
            if (!isHorizontalScrollRequired) return 0; //no scrolling required
            var verticalScrollValue = isVerticalScrollRequired ? 17 : 0;
            var maxScrollNoBuffer = (int)maxWidth - _displayControl.Width + verticalScrollValue + 10;
            var maxScrollBuffer = (int)(maxScrollNoBuffer * 0.1f);
            return maxScrollNoBuffer + maxScrollBuffer;
        }

        /// <summary>
        /// Measures the laid-out Rectangle sizes rather than SizeForCustomDPI, so the result
        /// reflects the current zoom and rotation. It must therefore run after the first layout
        /// pass has set those rectangles. The margins are 5 before each page and 5 after the last.
        /// </summary>
        private void CalculateTotalPagesHeightAndMaxWidth(out float maxWidth, out float totalPagesHeight)
        {
            maxWidth = 0;
            totalPagesHeight = 0;
            foreach (PdfPage page in _pdfDocument.Pages)
            {
                totalPagesHeight = totalPagesHeight + 5f;
                totalPagesHeight = totalPagesHeight + page.Rectangle.Height * GetDisplayRatio();
                if (page.Rectangle.Width * GetDisplayRatio() > maxWidth)
                {
                    maxWidth = page.Rectangle.Width * GetDisplayRatio();
                }
            }
            totalPagesHeight = totalPagesHeight + 5f; //last margin
        }

        #endregion
    }
}
