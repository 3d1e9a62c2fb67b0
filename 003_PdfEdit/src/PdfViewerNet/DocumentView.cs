/*
 * Holds one opened PDF document and the viewer state around it: zoom, rotation, scroll, page
 * history, text or image selection and search position. Layout, scrolling and hit testing for each
 * view are virtual members that return defaults here. DrawPage paints a cached page bitmap, or a
 * white placeholder while it queues the page. A 50 ms timer then starts a worker thread that
 * renders a queued page into the cache under a lock and asks the control to repaint. Selections
 * are character lists in page coordinates, mapped to control coordinates by
 * GetTranslatedRectangle. Clear stops the timer, flags and waits for workers, and empties the
 * cache and queue; Close disposes the document.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using PdfPrintingNet;
using static CreateLibraryLicenseKey.LicenseUtil;

namespace PdfViewerNet
{
    /// <summary>
    /// Base for the page views. DrawDocumentContentInDisplayArea, Reload, SetScrollBarValues and
    /// the point-based hit tests are virtual here and do nothing, or return false, null or an empty
    /// character, so a view only behaves fully through a subclass. IsMultiPageView and the
    /// single-page check in RenderLastTextSelection go by the runtime type.
    /// </summary>
    internal class DocumentView
    {
        /// <summary>
        /// Internal so CopyDocumentViewValues can hand the same document object to another view.
        /// Both views then render from it, and Close on either disposes it for both.
        /// </summary>
        internal PdfPrintDocument _pdfDocument;
        /// <summary>
        /// Drawn over each page bitmap at render time, only when it is non-null and IsSet. Changing
        /// it does not redraw bitmaps already in the cache.
        /// </summary>
        private PdfWatermark _watermark;

        /// <summary>
        /// Master switch: the ImageSelectionDisabled and TextSelectionDisabled getters OR it with
        /// their own flag, and CanSelectText checks it before any select-all.
        /// </summary>
        private bool _selectionDisabled = false;
        private bool _imageSelectionDisabled = false;
        private bool _textSelectionDisabled = false;
        /// <summary>
        /// Any value other than ValidFull or ValidViewer makes every newly rendered page bitmap
        /// carry the trial text.
        /// </summary>
        private LicenseType _licenseType;
        private PageViewType _viewType;
        protected PdfBookmarkCollection _tableOfContent = null;
        private bool _isCalledFromWPF = false;
        /// <summary>
        /// 0 means not measured yet. GetDisplayRatio fills it on first use and keeps it, so a later
        /// DPI change of the control is not picked up.
        /// </summary>
        private float _displayRatio = 0f;
        /// <summary>
        /// These three caches start null and are filled on the first read of their property.
        /// ApplyTranslations sets the two dictionaries back to null so they are rebuilt with the
        /// current language strings.
        /// </summary>
        protected Dictionary<string, string> _documentProperties = null;
        protected Dictionary<string, string> _permissionProperties = null;
        protected List<string> _documentFonts = null;
        protected Control _displayControl = null;
        protected string _fileName = null;
        protected byte[] _pdfContent = null;
        protected string _password = null;
        /// <summary>
        /// Brush and font used only for the trial text drawn on rendered bitmaps.
        /// </summary>
        private Brush _brush = new SolidBrush(Color.FromArgb(100, Color.Black));
        private Font _font = new Font("Arial", 12.75f, FontStyle.Bold, GraphicsUnit.Point, ((byte)(238)));
        protected float _fitToPageZoomLevel;
        /// <summary>
        /// Rotation in degrees. The code gives meaning to 0, 90, 180 and 270; any other value is
        /// passed to rendering as is but leaves rectangles unrotated in GetTranslatedRectangle.
        /// </summary>
        private int _rotation = 0;
        /// <summary>
        /// Cached result of DisplayedArea, rebuilt whenever the scroll position or control size
        /// differs from it.
        /// </summary>
        private RectangleF _displayArea = RectangleF.Empty;
        /// <summary>
        /// -1 means not computed yet; once set, nothing in this class puts it back to -1.
        /// </summary>
        private int _numberOfPageWithBiggestSize = -1;
        
        /// <summary>
        /// Set by Clear. The rendering worker tests it between its costly steps and returns,
        /// disposing any bitmap it has not yet stored in the cache.
        /// </summary>
        protected bool _abortDrawingThreads = false;
        /// <summary>
        /// -1 means no search position has been placed yet. Both values are only stored and copied
        /// here, for callers that continue a search.
        /// </summary>
        private int _currentSearchPos = -1;
        private int _currentSearchPage = -1;

        /// <summary>
        /// Written by the CurrentPageNumber setter on every assignment, even one that keeps the
        /// same page.
        /// </summary>
        public int _previousPageNumber = 1;
        /// <summary>
        /// Lets RefreshDisplayArea post itself to the control's UI thread with BeginInvoke.
        /// </summary>
        protected delegate void InvokeRefreshOfDisplayArea();
        protected int _currentPageNumber = 1;
        /// <summary>
        /// Rendered page bitmaps, oldest first. A page is added at the end after rendering, and the
        /// entry at index 0 is evicted and disposed when the cache is full. The list also serves as
        /// the lock that makes rendering workers take turns and makes DrawPage wait for the current
        /// render.
        /// </summary>
        protected List<DrawPage> _pageBitmapCache = new List<DrawPage>();
        /// <summary>
        /// Runs on the UI thread every 50 ms while pages are queued. Each tick starts at most one
        /// rendering thread, and a tick that finds the queue empty disables the timer.
        /// </summary>
        protected System.Windows.Forms.Timer _timer = new System.Windows.Forms.Timer();
        /// <summary>
        /// Pages requested by DrawPage that are not yet in the cache, newest last. A worker removes
        /// a page's entry once it is rendered, and DrawPage trims the oldest entries to keep at
        /// most _cacheBitmapSize. Also used as a lock, always taken after _pageBitmapCache when
        /// both are held.
        /// </summary>
        protected List<DrawPage> _listOfPagesToDraw = new List<DrawPage>();        
        /// <summary>
        /// Bounds both lists. The queue is trimmed to 5 entries, while the cache evicts only when
        /// it already holds 6, so it can hold 6 bitmaps right after an add.
        /// </summary>
        protected int _cacheBitmapSize = 5;
        /// <summary>
        /// Every thread made by CreateDrawingThread is kept here so Clear can wait for those still
        /// running; only Clear empties the list.
        /// </summary>
        protected List<Thread> _drawingThreads = new List<Thread>();
        /// <summary>
        /// Zoom factor where 1 means 100 percent; -1 marks it as not yet set. ZoomInView and
        /// ZoomOutView convert it to percent for comparison.
        /// </summary>
        protected float _zoomLevel = -1f;
        /// <summary>
        /// -1 until SetMaxZoomLevel computes it; GetMaxZoomLevel returns it unchanged.
        /// </summary>
        protected float _maxZoomLevel = -1f;
        /// <summary>
        /// The color and _selectionBrush start with the same value, and the SelectionColor setter
        /// rebuilds the brush. Set the color through that property to keep the two matched.
        /// </summary>
        private Color _selectionColor = Color.FromArgb(80, 0, 125, 125);

        protected Brush _selectionBrush = new SolidBrush(Color.FromArgb(80, 0, 125, 125));

        /// <summary>
        /// Selected characters in document order, possibly spanning pages. Several methods replace
        /// the list object, while RenderTextSelection, DeselectAllText and
        /// GetFoundSearchedTermLastCharacter clear it in place. Clearing in place also affects any
        /// view sharing the list after CopyDocumentViewValues.
        /// </summary>
        protected List<CharacterWithRectangle> _selectedCharacters = new List<CharacterWithRectangle>();

        /// <summary>
        /// Page history used by the back and forward methods. _currentIndexOfVisitedPage points at
        /// the current entry and is -1 while the history is empty.
        /// </summary>
        public List<int> VisitedPages = new List<int>();
        private int _currentIndexOfVisitedPage = -1;
        /// <summary>
        /// The image picked by RenderImageSelection; GetSelectedImage and CopyToClipboard expect it
        /// to be a PdfImageObject.
        /// </summary>
        private PageElement _selectedImageElement;
        /// <summary>
        /// Layout totals, only stored and returned here through their properties.
        /// </summary>
        private float _totalPagesHeight;
        private float _totalPagesHeightWithMargins;
        private float _maxWidth;

        /// <summary>
        /// Scroll offsets in the same coordinates as the page rectangles; DisplayedArea uses them
        /// as the origin of the visible area.
        /// </summary>
        protected int _verticalScrollPosition;
        protected int _horizontalScrollPosition;
        /// <summary>
        /// Whether each scrollbar is needed. Only stored here; Clear sets both to false.
        /// </summary>
        private bool _isHorizontalScrollRequired;
        private bool _isVerticalScrollRequired;
        /// <summary>
        /// Scroll limits, only stored and returned through their properties.
        /// </summary>
        private int _maxVerticalScroll;
        private int _maxHorizontalScroll;

        /// <summary>
        /// Leaves every field at its initializer; the document, control and file data are filled in
        /// elsewhere, for example by CopyDocumentViewValues.
        /// </summary>
        public DocumentView()
        {
        }

        public DocumentView(string fileName, int verticalScrollPosition, int horizontalScrollPosition, ref float zoomLevel)
        {
        }
        
        public int CurrentPageNumber 
        { 
            get { return _currentPageNumber; }
            set 
            { 
                // Records the old page first so _previousPageNumber holds the page shown before
                // the latest assignment.
                _previousPageNumber = _currentPageNumber;
                _currentPageNumber = value; 
            }
        }
        
        public PdfWatermark Watermark
        {
            get { return _watermark; }
            set { _watermark = value; }
        }

        public bool SelectionDisabled 
        { 
            get { return _selectionDisabled; }
            set { _selectionDisabled = value; } 
        }

        public bool ImageSelectionDisabled 
        {
            // Reads true whenever selection as a whole is disabled, whatever was set here. Setting
            // false does not re-enable images while SelectionDisabled is true.
            get { return _selectionDisabled || _imageSelectionDisabled; }
            set { _imageSelectionDisabled = value; }
        }
        
        public bool TextSelectionDisabled 
        { 
            // Same rule as ImageSelectionDisabled: SelectionDisabled overrides this flag on
            // reading.
            get { return _selectionDisabled || _textSelectionDisabled; }
            set { _textSelectionDisabled = value; } 
        }

        public LicenseType LicenseType 
        { 
            get { return _licenseType; }
            set { _licenseType = value; }
        }

        public PageViewType ViewType 
        { 
            // Derived from the runtime type: continuous for ContinuousPageViewDocument and single
            // otherwise. The value stored by the setter does not change what is read.
            get { return IsMultiPageView ? PageViewType.Continuous : PageViewType.Single; }
            set { _viewType = value; }
        }

        public PdfBookmarkCollection TableOfContent
        {
            get
            {
                // Bookmarks are fetched from the document once and cached, so a document must be
                // loaded before the first read.
                if (_tableOfContent == null)
                    _tableOfContent = _pdfDocument.Bookmarks;
                return _tableOfContent;
            }
        }

        public bool IsCalledFromWPF
        {
            get { return _isCalledFromWPF; }
            set { _isCalledFromWPF = true; }
        }

        public float GetDisplayRatio()
        {
            // Measured from the display control once, as its horizontal DPI over 96: 96 DPI gives
            // 1 and 144 DPI gives 1.5. Requires _displayControl to be set.
            if (_displayRatio == 0f)
            {
                Graphics g = _displayControl.CreateGraphics();
                try
                {
                    float dpiX = g.DpiX;
                    _displayRatio = dpiX / 96;
                }
                finally
                {
                    // Disposed in finally so the graphics object is released even if reading the
                    // DPI fails.
                    g.Dispose();
                }
            }
            return _displayRatio;
        }
        
        public Dictionary<string, string> DocumentProperties
        {
            get
            {
                // Built once from the document's own properties. Each key is translated in two
                // steps, from property name to translation key to language string. It stays raw
                // when either lookup fails or the string is null or blank. Values are copied
                // untranslated, and two keys translating to the same text would make Add throw.
                if (_documentProperties == null)
                {
                    Dictionary<string, string> docProperties = _pdfDocument.DocumentProperties;
                    _documentProperties = new Dictionary<string, string>();
                    foreach (string property in docProperties.Keys)
                    {
                        string translationValue = docProperties[property];
                        string finalStringKey = property;
                        if (Helper.DocumentInfoPropertiesTranslationMap.ContainsKey(property))
                        {
                            string translationKey = Helper.DocumentInfoPropertiesTranslationMap[property];
                            if (Helper.LanguageStrings.ContainsKey(translationKey))
                            {
                                // A null language string counts as empty, so the raw key is used
                                // instead of a null one.
                                string translationString = Helper.LanguageStrings[translationKey] == null ? string.Empty : Helper.LanguageStrings[translationKey].Trim();
                                if (!string.IsNullOrEmpty(translationString))
                                    finalStringKey = translationString;
                            }
                        }
                        _documentProperties.Add(finalStringKey, translationValue);
                    }
                }
                return _documentProperties;
            }
        }

        public Dictionary<string, string> PermissionProperties
        {
            get
            {
                // Built the same way as DocumentProperties, but the value of each permission is
                // also run through the same translation map, so both sides of the pair can be
                // localised.
                if (_permissionProperties == null)
                {
                    Dictionary<string, string> permProps = _pdfDocument.GetPermissionProperties();
                    _permissionProperties = new Dictionary<string, string>();
                    foreach (string key in permProps.Keys)
                    {                        
                        string permValue = permProps[key];
                        string permKey = key;
                        if (Helper.PermissionPropertiesTranslationMap.ContainsKey(key))
                        {
                            string permKeyTranslationKey = Helper.PermissionPropertiesTranslationMap[key];
                            if (Helper.LanguageStrings.ContainsKey(permKeyTranslationKey))
                            {
                                string translationString = Helper.LanguageStrings[permKeyTranslationKey] == null ? string.Empty : Helper.LanguageStrings[permKeyTranslationKey].Trim();
                                if (!string.IsNullOrEmpty(translationString))
                                    permKey = translationString;
                            }
                        }
                        // The value itself is looked up as a key in the permission map; values
                        // with no entry stay as the document reported them.
                        if (Helper.PermissionPropertiesTranslationMap.ContainsKey(permValue))
                        {
                            string permValueTranslationKey = Helper.PermissionPropertiesTranslationMap[permValue];
                            if (Helper.LanguageStrings.ContainsKey(permValueTranslationKey))
                            {
                                string translationString = Helper.LanguageStrings[permValueTranslationKey] == null ? string.Empty : Helper.LanguageStrings[permValueTranslationKey].Trim();
                                if (!string.IsNullOrEmpty(translationString))
                                    permValue = translationString;
                            }
                        }
                        _permissionProperties.Add(permKey, permValue);
                    }
                }
                return _permissionProperties;
            }
        }

        public void ApplyTranslations()
        {
            // Dropping the cached dictionaries is enough: the next read of either property
            // rebuilds it with the current language strings. Fonts and bookmarks are not
            // translated and stay cached.
            this._permissionProperties = null;
            this._documentProperties = null;
        }

        public List<string> DocumentFonts
        {
            get
            {
                // Read from the document on first access and cached for the life of this view.
                if (_documentFonts == null)
                    _documentFonts = _pdfDocument.DocumentFonts;
                return _documentFonts;
            }
        }

        /// <summary>
        /// Copies values from current DocumentView to the given DocumentView
        /// </summary>
        public void CopyDocumentViewValues(DocumentView targetDocumentView)
        {
            // The setter runs here, then _previousPageNumber is overwritten below with the
            // source's current page. Reference fields such as the document, selection list, brush
            // and VisitedPages are shared rather than cloned, so changes through one view show in
            // the other. Caches, threads, scroll values, fonts and permission properties are not
            // copied.
            targetDocumentView.CurrentPageNumber = this._currentPageNumber;
            targetDocumentView._displayControl = this._displayControl;
            targetDocumentView._pdfDocument = this._pdfDocument;
            targetDocumentView._tableOfContent = this._tableOfContent;
            targetDocumentView._zoomLevel = this._zoomLevel;
            targetDocumentView._fileName = this._fileName;
            targetDocumentView._pdfContent = this._pdfContent;
            targetDocumentView._password = this._password;
            targetDocumentView._selectedCharacters = this._selectedCharacters;
            targetDocumentView._selectionBrush = this._selectionBrush;
            targetDocumentView._selectionColor = this._selectionColor;
            targetDocumentView._currentSearchPage = this._currentSearchPage;
            targetDocumentView._currentSearchPos = this._currentSearchPos;
            targetDocumentView._previousPageNumber = this._currentPageNumber;
            targetDocumentView._documentProperties = this._documentProperties;
            targetDocumentView._currentIndexOfVisitedPage = this._currentIndexOfVisitedPage;
            targetDocumentView.VisitedPages = this.VisitedPages;
            targetDocumentView._rotation = this._rotation;
            targetDocumentView._selectedImageElement = this._selectedImageElement;
            targetDocumentView._selectionDisabled = this._selectionDisabled;
            targetDocumentView._licenseType = this._licenseType;
            targetDocumentView._isCalledFromWPF = this._isCalledFromWPF;
            // Copied through the getters, which OR in SelectionDisabled, so a source with
            // selection disabled gives the target true for both specific flags.
            targetDocumentView.TextSelectionDisabled = this.TextSelectionDisabled;
            targetDocumentView.ImageSelectionDisabled = this.ImageSelectionDisabled;
        }

        public Control DisplayControl
        {
            get { return _displayControl; }
        }

        public string FileName
        {
            get { return _fileName; }
            set { _fileName = value; }
        }

        public byte[] PdfContent
        {
            get { return _pdfContent; }
        }

        public string Password
        {
            get { return _password; }
        }

        /// <summary>
        /// Setting this only stores the factor; Zoom also calls Reload so the layout follows.
        /// </summary>
        public float ZoomLevel
        {
            get { return _zoomLevel; }
            set { _zoomLevel = value; }
        }

        public float TotalPagesHeight
        {
            get { return _totalPagesHeight; }
            set { _totalPagesHeight = value; }
        }

        public float TotalPagesHeightWithMargins
        {
            get { return _totalPagesHeightWithMargins; }
            set { _totalPagesHeightWithMargins = value; }
        }

        public float MaxWidth
        {
            get { return _maxWidth; }
            set { _maxWidth = value; }
        }
        
        /// <summary>
        /// Hook for subclasses to derive the current page from the scroll position; does nothing
        /// here.
        /// </summary>
        public virtual void SetPageNumberFromDisplayArea()
        { }

        public bool IsMultiPageView
        {
            get
            {
                return (this is ContinuousPageViewDocument);
            }
        }

        public RectangleF DisplayedArea
        {
            get
            {
                // Rebuilt only when a scroll value or the control size differs, so repeated reads
                // during one paint reuse the same rectangle. With scroll (0, 400) and an 800 by
                // 600 control it is (0, 400, 800, 600).
                if (_displayArea.X != _horizontalScrollPosition || _displayArea.Y != _verticalScrollPosition || _displayArea.Width != DisplayControl.Width || _displayArea.Height != DisplayControl.Height)
                    _displayArea = new RectangleF(_horizontalScrollPosition, _verticalScrollPosition, DisplayControl.Width, DisplayControl.Height);

                return _displayArea;
            }
        }

        protected void SetMaxZoomLevel()
        {
            // Needs at least one page, since the returned page number is used as a 1-based index.
            int indexOfPageWithMaxSize = GetNumberOfPageWithBiggestSize();
            SizeF sizeOfBiggestPage = _pdfDocument.Pages[indexOfPageWithMaxSize - 1].SizeForCustomDPI;
            
            // The bitmap budget in pixels; WPF callers get a quarter of it.
            float maxPixelCount = 104857600f;
            if (_isCalledFromWPF)
                maxPixelCount = maxPixelCount / 4f;
            
            // Zoom scales width and height alike, so the limit is the square root of a quarter of
            // the budget over the page's pixel area. A page reported as 816 by 1056 at display
            // ratio 1 has 861696 pixels. 104857600 / 4 / 861696 is about 30.4, giving a maximum
            // zoom of about 5.5.
            _maxZoomLevel = (float)Math.Sqrt(maxPixelCount / 4f /
                                             (sizeOfBiggestPage.Width * GetDisplayRatio() * sizeOfBiggestPage.Height * GetDisplayRatio()));
        }

        /// <summary>
        /// Returns the 1-based number of the page that fits the control worst, meaning the lowest
        /// of width and height fit ratios; a tie goes to the later page. The result is cached in
        /// _numberOfPageWithBiggestSize and is not recomputed when the control is resized.
        /// </summary>
        protected int GetNumberOfPageWithBiggestSize()
        {
            if (_numberOfPageWithBiggestSize != -1)
                return _numberOfPageWithBiggestSize;

            // Stays 0 when the document has no pages, which callers would turn into index -1.
            int pageNumber = 0;
            float smallestRatio = float.MaxValue;
            int displayHeight = _displayControl.Height;
            int displayWidth = _displayControl.Width;
            for (int index = 0; index < _pdfDocument.Pages.Count; index++)
            {
                SizeF sizeF = _pdfDocument.Pages[index].SizeForCustomDPI;

                float widthRatio = (float)displayWidth / sizeF.Width;
                float heightRatio = (float)displayHeight / sizeF.Height;
                // The tighter of the two fits decides. In an 800 by 600 control a 600 by 800 page
                // has width ratio 1.33 and height ratio 0.75, so it scores 0.75 and beats an 800
                // by 600 page that scores 1.
                float currentRatio = widthRatio < heightRatio ? widthRatio : heightRatio;
                if (currentRatio <= smallestRatio)
                {
                    smallestRatio = currentRatio;
                    pageNumber = index + 1;
                }
            }

            _numberOfPageWithBiggestSize = pageNumber;
            return _numberOfPageWithBiggestSize;
        }

        protected bool CheckIfVerticalScrollIsRequired(float height, bool addPadding)
        {
            // Compares the truncated height, plus an optional 20 pixel padding, with the control
            // height. A height of 590 with padding gives 610, more than a 600 high control, so a
            // scrollbar is needed.
            int pageVerticalPadding = addPadding ? 20 : 0;
            return (int)height + pageVerticalPadding > _displayControl.Height;
        }

        protected float GetFitToPageZoomLevel(float maximumUsefulHeight = -1f)
        {
            // Without an argument, the biggest page's own height decides whether a vertical
            // scrollbar will take width.
            int pageNumberWithGreatestSize = GetNumberOfPageWithBiggestSize();
            SizeF sizeOfBiggestPage = _pdfDocument.Pages[pageNumberWithGreatestSize - 1].SizeForCustomDPI;

            if (maximumUsefulHeight == -1f)
                maximumUsefulHeight = sizeOfBiggestPage.Height;

            bool verticalScrollRequired = CheckIfVerticalScrollIsRequired(maximumUsefulHeight, false);
            // 17 pixels are kept for a vertical scrollbar when one is needed, and 10 pixels are
            // taken from each axis as margin.
            int extraWidth = verticalScrollRequired ? 17 : 0;

            int displayHeight = _displayControl.Height - 10;

            float percentageToFitWidth = (_displayControl.Width - extraWidth - 10) / (float)sizeOfBiggestPage.Width;
            float percentageToFitHeight = displayHeight / (float)sizeOfBiggestPage.Height;

            // The smaller fit wins so the whole page shows. It is divided by the display ratio
            // since drawing multiplies by it again. In an 800 by 600 control a 612 by 792 page
            // needs a scrollbar, so the width fit is 773 / 612 = 1.26 and the height fit is 590 /
            // 792 = 0.745. At ratio 1 the result is 0.745.
            if (percentageToFitWidth < percentageToFitHeight)
                return percentageToFitWidth / GetDisplayRatio() ;
            
            return percentageToFitHeight / GetDisplayRatio();
        }

        public float FitToPageZoomLevel
        {
            get { return _fitToPageZoomLevel; }
        }
        
        public int Rotation 
        { 
            get{ return _rotation; }
            // Stores the angle only; Rotate also reloads the layout.
            set{ _rotation = value; }
        }

        public int CurrentSearchPos 
        { 
            get{ return _currentSearchPos; }
            set{ _currentSearchPos = value; }
        }

        public int CurrentSearchPage 
        { 
            get{ return _currentSearchPage; }
            set{ _currentSearchPage = value; }
        }

        public virtual bool DrawDocumentContentInDisplayArea(Graphics e)
        { return false; }

        /// <summary>
        /// Runs on a worker thread started by the timer. The whole render happens under the cache
        /// lock, so workers render one at a time and DrawPage on the UI thread waits for the
        /// current render to finish. tryCount records the last step reached, so the wrapping
        /// exception at the end reports where it failed.
        /// </summary>
        protected void DrawPageFromPageBitmapCache(int pageNumber, int positionInListOfPagesToDraw)
        {
            lock (_pageBitmapCache)
            {
                int tryCount = 0;
                int indexOfPageInPageBitmapCache = -1;
                RectangleF bounds = RectangleF.Empty;
                try
                {
                    // Pages is 0-based while page numbers here are 1-based.
                    PdfPage pdfPage = _pdfDocument.Pages[pageNumber - 1];
                    tryCount = 1;
                    // These checks let a worker flagged by Clear return before its next costly
                    // step.
                    if (_abortDrawingThreads) return;
                    bounds = pdfPage.Rectangle;
                    tryCount = 2;

                    indexOfPageInPageBitmapCache = GetIndexOfPageInPageBitmapCache(pageNumber);
                    tryCount = 3;

                    if (_abortDrawingThreads) return;
                    tryCount = 4;
                    // When the page is already in the cache, the render is skipped and only its
                    // queue entry is removed below.
                    if (indexOfPageInPageBitmapCache == -1)
                    {
                        tryCount = 5;
                        // Evicts the oldest bitmap once 6 are held, leaving room for this one.
                        // Failures while disposing or removing it are ignored, so rendering
                        // carries on.
                        if (_pageBitmapCache.Count >= _cacheBitmapSize + 1 && _pageBitmapCache.Count > 0)
                        {
                            try
                            {
                                tryCount = 6;
                                // An evicted entry may have no image; only a present one is
                                // disposed.
                                if (_pageBitmapCache[0].Image != null)
                                    _pageBitmapCache[0].Image.Dispose();

                                _pageBitmapCache.RemoveAt(0);
                                tryCount = 7;
                            }
                            catch { }
                        }

                        tryCount = 8;
                        float displayResolution = PdfPage.GetDisplayResolution();
                        tryCount = 9;
                        float zoomRatio = displayResolution / 96f;
                        // The pixel size follows the page rectangle scaled by display resolution
                        // over 96: a 612 by 792 rectangle at 144 DPI gives a 918 by 1188 bitmap.
                        Bitmap bmp = new Bitmap((int)(pdfPage.Rectangle.Width * zoomRatio), (int)(pdfPage.Rectangle.Height * zoomRatio), System.Drawing.Imaging.PixelFormat.Format32bppArgb);

                        tryCount = 10;
                        bmp.SetResolution(displayResolution, displayResolution);

                        tryCount = 11;
                        if (_abortDrawingThreads)
                        {
                            tryCount = 12;

                            bmp.Dispose();

                            tryCount = 13;
                            return;
                        }
                        tryCount = 14;
                        // Draws the page with annotations at the current Rotation directly into
                        // the bitmap.
                        _pdfDocument.RenderToBitmap(pageNumber, bmp, PdfRenderFlags.Annotations, Rotation);

                        tryCount = 15;

                        bool watermarkSet = _watermark != null && _watermark.IsSet;
                        // Trial text is shown for every license type except the two valid ones.
                        bool showTrialVersionText = _licenseType != LicenseType.ValidFull && _licenseType != LicenseType.ValidViewer;

                        tryCount = 16;
                        if (showTrialVersionText || watermarkSet)
                        {
                            tryCount = 17;
                            Graphics graphics = Graphics.FromImage(bmp);

                            if(showTrialVersionText)
                                graphics.DrawString("Created with a trial version of Pdf Printing Component", _font, _brush, new Point(bmp.Width / 2 - 220, bmp.Height - 80));

                            tryCount = 18;
                            if (watermarkSet)
                            {
                                tryCount = 19;
                                // Maps the degree value to the library's enum; any angle other
                                // than 90, 180 or 270 uses Rotate0.
                                PdfRotation pdfRotation = PdfRotation.Rotate0;
                                if (Rotation == 90)
                                    pdfRotation = PdfRotation.Rotate90;
                                if (Rotation == 180)
                                    pdfRotation = PdfRotation.Rotate180;
                                if (Rotation == 270)
                                    pdfRotation = PdfRotation.Rotate270;

                                Rectangle boundingRectangle = new Rectangle(0, 0, bmp.Width, bmp.Height);

                                tryCount = 20;

                                DocumentPrintRender.DrawWatermarkOnPageGraphics(graphics, _watermark, ZoomLevel, pdfRotation, boundingRectangle);
                                tryCount = 21;
                            }
                            graphics.Dispose();
                            tryCount = 22;
                        }

                        // This and the next abort check dispose the bitmap, as it is not yet owned
                        // by the cache and nothing else would release it.
                        if (_abortDrawingThreads)
                        {
                            tryCount = 23;

                            bmp.Dispose();
                            return;
                        }
                        tryCount = 24;
                        DrawPage drawPage = new DrawPage();
                        drawPage.PageNumber = pageNumber;
                        drawPage.Image = bmp;
                        tryCount = 25;
                        if (_abortDrawingThreads)
                        {
                            tryCount = 26;

                            bmp.Dispose();
                            return;
                        }
                        tryCount = 27;
                        // From here the cache owns the bitmap; it is disposed on eviction or by
                        // Clear.
                        _pageBitmapCache.Add(drawPage);
                    }
                    tryCount = 28;
                    // The queue lock is taken inside the cache lock, the same order DrawPage uses,
                    // so two threads cannot each hold one lock while waiting for the other.
                    if (!_abortDrawingThreads)
                    {
                        lock (_listOfPagesToDraw)
                        {
                            tryCount = 29;


                            // The position captured when the timer picked the page may have
                            // moved since, as DrawPage drops entries, so the page's entry is
                            // looked up again; it is removed once the page is rendered, so the
                            // timer stops when none is left and an evicted page is queued anew.
                            positionInListOfPagesToDraw = GetIndexOfPageToDraw(pageNumber);
                            // Only an entry still in the queue is removed; if DrawPage already
                            // dropped it, nothing happens here.
                            if (positionInListOfPagesToDraw > -1 && positionInListOfPagesToDraw < _listOfPagesToDraw.Count && _listOfPagesToDraw.Count > positionInListOfPagesToDraw)
                            {
                                tryCount = 30;
                                // Queue entries normally hold no image, but any that does is
                                // disposed with the entry.
                                if (_listOfPagesToDraw[positionInListOfPagesToDraw].Image != null)
                                    _listOfPagesToDraw[positionInListOfPagesToDraw].Image.Dispose();
                                _listOfPagesToDraw.RemoveAt(positionInListOfPagesToDraw);
                                tryCount = 31;
                            }
                        }
                        tryCount = 32;
                        // The repaint is posted to the UI thread, which then draws the new bitmap
                        // through DrawPage.
                        RefreshDisplayArea();
                        tryCount = 33;
                    }
                }
                catch (Exception ex)
                {
                    // Wraps any failure with the step reached, the cache index and the page
                    // bounds.
                    throw new Exception("Error at " + tryCount.ToString() + " index " + indexOfPageInPageBitmapCache.ToString() + " bounds " + bounds.ToString(), ex);
                }
            }
        }

        protected int GetIndexOfPageInPageBitmapCache(int pageNumber)
        {
            // Linear search; returns the first entry for the page or -1.
            for (int index = 0; index < _pageBitmapCache.Count; index++)
            {
                if (_pageBitmapCache[index].PageNumber == pageNumber)
                    return index;
            }
            return -1;
        }

        protected int GetIndexOfPageToDraw(int pageNumber)
        {
            // Searches from the newest entry back, returning the last entry for the page or -1.
            for (int index = _listOfPagesToDraw.Count - 1; index >= 0; index--)
            {
                if (_listOfPagesToDraw[index].PageNumber == pageNumber)
                    return index;
            }
            return -1;
        }

        protected void RefreshDisplayArea()
        {
            // From a worker the call is posted with BeginInvoke, which does not wait. The worker
            // still holds the cache lock, and the UI thread may be blocked on that lock inside
            // DrawPage, so a waiting Invoke could leave both stuck. On the UI thread it simply
            // invalidates the control.
            if (_displayControl.InvokeRequired)
                _displayControl.BeginInvoke(new InvokeRefreshOfDisplayArea(this.RefreshDisplayArea), null);
            else
                _displayControl.Invalidate();
        }

        /// <summary>
        /// Paint-time entry for one page. If the page is cached, it draws the bitmap at the page
        /// rectangle minus the scroll offset and returns true. Otherwise it fills a white
        /// page-sized placeholder, queues the page once and returns false. Either way it makes sure
        /// the render timer is running, so a page painted again after being dropped from the queue
        /// is queued anew.
        /// </summary>
        public bool DrawPage(int page, Graphics e)
        {
            bool retValue = false;
            lock (_pageBitmapCache)
            {
                lock (_listOfPagesToDraw)
                {
                    PdfPage pdfPage = _pdfDocument.Pages[page - 1];
                    int index; 

                    index = GetIndexOfPageInPageBitmapCache(page);
                    if (index == -1)
                    {
                        int pageIndex = GetIndexOfPageToDraw(page);
                        if (pageIndex == -1)
                        {
                            DrawPage drawPage = new DrawPage();
                            drawPage.PageNumber = page;
                            _listOfPagesToDraw.Add(drawPage);
                            // Keeps at most 5 pending pages by dropping the oldest request; a
                            // dropped page is queued again the next time it is painted.
                            if (_listOfPagesToDraw.Count > _cacheBitmapSize)
                            {
                                if (_listOfPagesToDraw[0].Image != null)
                                    _listOfPagesToDraw[0].Image.Dispose();

                                _listOfPagesToDraw.RemoveAt(0);
                            }
                        }

                        // The placeholder is scaled by the display ratio only; the page
                        // rectangle's own origin, minus the scroll offset, places it.
                        e.FillRectangle(Brushes.White, new RectangleF(pdfPage.Rectangle.X - DisplayedArea.X, pdfPage.Rectangle.Y - DisplayedArea.Y, pdfPage.Rectangle.Width * GetDisplayRatio(), pdfPage.Rectangle.Height * GetDisplayRatio()));
                    }
                    else
                    {
                        // Drawn unscaled, so the bitmap's pixel size, set at render time, decides
                        // its size on screen.
                        e.DrawImageUnscaled(_pageBitmapCache[index].Image, new Point((int)(pdfPage.Rectangle.X - DisplayedArea.X), (int)(pdfPage.Rectangle.Y - DisplayedArea.Y)));
                        retValue = true;
                    }
                }
            }
            // Removing the handler before adding it keeps exactly one subscription however often
            // the timer is restarted.
            if (!_timer.Enabled)
            {
                _timer.Tick -= new EventHandler(_timer_Tick);
                _timer.Tick += new EventHandler(_timer_Tick);
                _timer.Interval = 50;
                _timer.Enabled = true;
            }

            return retValue;
        }

        void _timer_Tick(object sender, EventArgs e)
        {
            // Runs on the UI thread, and an empty queue stops the timer until DrawPage starts it
            // again. The scan goes from the newest request back and picks the first entry not
            // already rendering, so the page painted most recently renders first. It looks at up
            // to _cacheBitmapSize + 2 entries, which covers the whole queue as DrawPage keeps it
            // to 5.
            if (_listOfPagesToDraw.Count > 0)
            {
                int counter;
                DrawPage drawPage = null;
                int positionInListOfPagesToDraw = -1;
                lock (_listOfPagesToDraw)
                {
                    for (counter = _listOfPagesToDraw.Count - 1; counter >= _listOfPagesToDraw.Count - _cacheBitmapSize - 1 && counter >= 0; counter--)
                    {
                        if (_listOfPagesToDraw[counter].IsRendering == false)
                        {
                            positionInListOfPagesToDraw = counter; 
                            break;
                        }
                    }
                    if (positionInListOfPagesToDraw != -1)
                    {
                        drawPage = _listOfPagesToDraw[positionInListOfPagesToDraw];
                        // Marked under the lock before the thread starts, so the next tick cannot
                        // pick the same page while it renders.
                        drawPage.IsRendering = true;
                    }
                }
                    
                if (drawPage != null)
                {

                    // One worker per tick. The position passed is only a hint, since the worker
                    // looks the page up again before removing it.
                    Thread thread = CreateDrawingThread(drawPage, positionInListOfPagesToDraw);
                    if (thread != null)
                        thread.Start();
                    else
                        drawPage.IsRendering = false;

                }
            }
            else
                _timer.Enabled = false;
        }

        protected Thread CreateDrawingThread(DrawPage dp, int positionInListOfPagesToDraw)
        {
            // The anonymous delegate captures the entry and its queue position for the worker. The
            // thread is recorded before it starts, so Clear can see it.
            Thread thread = new System.Threading.Thread(delegate() { DrawPageFromPageBitmapCache(dp.PageNumber, positionInListOfPagesToDraw); });
            _drawingThreads.Add(thread);
            return thread;
        }

        public void Close()
        {
            // Disposes the document, which is shared with any view that received it through
            // CopyDocumentViewValues.
            if (_pdfDocument != null)
                _pdfDocument.Dispose();
        }
        
        public void Clear()
        {
            // Order matters. Stopping the timer first means no new worker starts. Setting the
            // abort flag makes running workers return at their next check, and the loop then waits
            // on them. Only after that are the cached bitmaps disposed.
            _timer.Enabled = false;

            _abortDrawingThreads = true;
            bool allThreadsFinished = false;
            // Only threads in the Running state keep the loop going; it spins without sleeping
            // until none is.
            while (!allThreadsFinished)
            {
                allThreadsFinished = true;
                for (int counter = _drawingThreads.Count - 1; counter >= 0; counter--)
                {
                    if (_drawingThreads[counter].ThreadState == ThreadState.Running)
                    {
                        allThreadsFinished = false;
                        break;
                    }
                }
            }

            for (int counter = _pageBitmapCache.Count - 1; counter >= 0; counter--)
            {
                // Each cached entry holds a bitmap, disposed before its entry is removed.
                _pageBitmapCache[counter].Image.Dispose();
                _pageBitmapCache.RemoveAt(counter);
            }
            _drawingThreads.Clear();
            _listOfPagesToDraw.Clear();
            // Scroll state goes back to the top-left corner with no scrollbars needed.
            VerticalScrollPosition = 0;
            HorizontalScrollPosition = 0;
            IsHorizontalScrollRequired = false;
            IsVerticalScrollRequired = false;
        }

        public Color SelectionColor
        {
            get { return _selectionColor; }
            set 
            { 
                _selectionColor = value;
                // Rebuilds the brush used by every selection fill, so later fills take the new
                // color.
                _selectionBrush = new SolidBrush(_selectionColor);
            }
        }

        public List<CharacterWithRectangle> SelectedCharacters
        {
            get { return _selectedCharacters; }
            set { _selectedCharacters = value; }
        }

        public int GetPreviousVisitedPage()
        {
            // Moves the history cursor back one step and returns that page, or -1 at the first
            // entry or with no history. With [1, 5, 9] and the cursor at 2 it returns 5 and leaves
            // the cursor at 1.
            if (_currentIndexOfVisitedPage > 0)
            {
                _currentIndexOfVisitedPage--;
                return VisitedPages[_currentIndexOfVisitedPage];
            }
            return -1;
        }

        public int GetForwardVisitedPage()
        {
            // Mirror of the back step: advances and returns the next page, or -1 when the cursor
            // is already at the last entry.
            if (_currentIndexOfVisitedPage < VisitedPages.Count - 1)
            {
                _currentIndexOfVisitedPage++;
                return VisitedPages[_currentIndexOfVisitedPage];
            }
            return -1;
        }

        public int CurrentIndexOfVisitedPage
        {
            get { return _currentIndexOfVisitedPage; }
            set { _currentIndexOfVisitedPage = value; }
        }

        public PageElement SelectedImageElement
        {
            get { return _selectedImageElement; }
            set { _selectedImageElement = value; }
        }

        public void ClearOldSelection()
        {
            // Clears the text selection in place and forgets the selected image.
            DeselectAllText();
            if (_selectedImageElement != null)
            {
                _selectedImageElement = null;
            }
        }

        /// <summary>
        /// Turns the selected characters into one rectangle and text per visual line run. A
        /// character joins the open run when it overlaps the run vertically, starts less than twice
        /// its own width after the run's right edge, sits on the same page and is not skipped.
        /// Otherwise the run is stored and a new one opens. Zero-size characters and CR or LF are
        /// skipped: they close a run and open none.
        /// </summary>
        protected List<GroupedCharactersInRectangle> GroupSelectedCharactersInRectangle()
        {
            int index;
            RectangleF rectBounds;
            string characters;
            bool skipCurrentCharacter;
            int previousPageNumber;
            List<GroupedCharactersInRectangle> listOfGroupedCharactersInRectangle;
            
            listOfGroupedCharactersInRectangle = new List<GroupedCharactersInRectangle>();
            rectBounds = RectangleF.Empty;
            characters = string.Empty;
            previousPageNumber = -1;
            for (index = 0; index < _selectedCharacters.Count; index++)
            {
                if (previousPageNumber == -1)
                    previousPageNumber = _selectedCharacters[index].Page.PageNumber;

                // A zero-size rectangle marks a character with no visible box.
                skipCurrentCharacter = _selectedCharacters[index].Rectangle.Width == 0 && _selectedCharacters[index].Rectangle.Height == 0;                
                if (!skipCurrentCharacter)
                {
                    int iChar = _selectedCharacters[index].Character;
                    skipCurrentCharacter = iChar == 10 || iChar == 13;
                }

                // An empty bounds value means no run is open; a skipped character then adds
                // nothing.
                if (rectBounds == Rectangle.Empty)
                {
                    if (!skipCurrentCharacter)
                    {
                        characters = _selectedCharacters[index].Character.ToString();
                        rectBounds = _selectedCharacters[index].Rectangle;
                    }
                }
                else
                {
                    bool isOverline = (_selectedCharacters[index].Rectangle.Top <= rectBounds.Bottom && _selectedCharacters[index].Rectangle.Bottom >= rectBounds.Top);

                    // Example: a run ending at x 15 and a next character at x 16 with width 5
                    // leave a gap of 1, under 10, so the character joins. A character at x 40
                    // would start a new run.
                    bool closeToPrevChar = (_selectedCharacters[index].Rectangle.X - (rectBounds.X + rectBounds.Width)) < 2 * _selectedCharacters[index].Rectangle.Width;
                    // The page test keeps runs from joining across a page boundary even when the
                    // coordinates line up.
                    bool isOnTheSameLine = !skipCurrentCharacter && isOverline && closeToPrevChar && _selectedCharacters[index].Page.PageNumber == previousPageNumber;

                    previousPageNumber = _selectedCharacters[index].Page.PageNumber;

                    if (isOnTheSameLine)
                    {
                        rectBounds = AddRectangle(rectBounds, _selectedCharacters[index].Rectangle, _selectedCharacters[index].Character);
                        characters+= _selectedCharacters[index].Character.ToString();                        
                    }
                    else
                    {
                        // The stored run takes the page of the preceding selected character.
                        listOfGroupedCharactersInRectangle.Add(new GroupedCharactersInRectangle(_selectedCharacters[index - 1].Page, rectBounds, characters));
                        characters = string.Empty;

                        // A skipped character after a closed run leaves no run open; any other
                        // character starts the next run.
                        if (skipCurrentCharacter)
                            rectBounds = RectangleF.Empty;
                        else
                        {
                            rectBounds = _selectedCharacters[index].Rectangle;
                            characters = _selectedCharacters[index].Character.ToString();
                        }
                    }
                }
            }
            // The last open run is stored after the loop; a selection of only skipped characters
            // yields an empty list.
            if (!rectBounds.IsEmpty)
            {
                listOfGroupedCharactersInRectangle.Add(new GroupedCharactersInRectangle(_selectedCharacters[_selectedCharacters.Count - 1].Page, rectBounds, characters));
            }

            return listOfGroupedCharactersInRectangle;
        }

        public virtual CharacterWithRectangle GetInPageCharacterWithRectangle(Point ptLocation)
        { return CharacterWithRectangle.Empty; }


        /// <summary>
        /// Finds every match of the term on one page and returns the first character of each match,
        /// sorted into reading order. Characters are compared one at a time, upper-cased for a
        /// case-insensitive search. A CR or LF on the page is skipped unless the term has a space
        /// at that spot, where the break stands in for the space. So 'a b' matches an a and a b on
        /// consecutive lines. Outside whole-word mode an empty term matches at every character.
        /// </summary>
        public List<CharacterWithRectangle> GetListOfFindWords(int pageNumber, string wordToSearch, bool isCaseSensitive, bool matchWholeWord)
        {
            PdfPage page = _pdfDocument.Pages[pageNumber - 1];
            List<CharacterWithRectangle> allTextOfPage = page.CharactersWithRectangle;
            List<CharacterWithRectangle> listOfFindWords = new List<CharacterWithRectangle>();

            for (int start = 0; start < allTextOfPage.Count; start++)
            {
                // Stops when the match would run past the last character.
                if (start + wordToSearch.Length > allTextOfPage.Count)
                    break;

                // extraSkip counts the line breaks skipped inside this match; it restarts at 0 for
                // each start position.
                bool goodWord = true;
                int extraSkip = 0;
                for (int offset = 0; offset < wordToSearch.Length; offset++)
                {
                    // Skipped line breaks can carry the match past the last character.
                    if (start + offset + extraSkip >= allTextOfPage.Count)
                    {
                        goodWord = false;
                        break;
                    }
                    int iChar = allTextOfPage[start + offset + extraSkip].Character;
                    if(iChar == 13 || iChar == 10)
                    {
                        if(wordToSearch[offset] != ' ')
                        {
                            // At the first search position a line break moves the start itself
                            // forward, so the returned character is the first real one; later
                            // breaks only add to extraSkip.
                            if (offset == 0)
                                start++;
                            else
                                extraSkip++;
                            // Undoing the loop's increment keeps the term position while the page
                            // position moves past the break.
                            offset--;
                        }
                        // When the term has a space here, the continue advances past both,
                        // consuming the break as that space.
                        continue;
                    }
                    string pageCharacter = allTextOfPage[start + offset + extraSkip].Character.ToString();
                    string searchCharacter = wordToSearch[offset].ToString();
                    if (!isCaseSensitive)
                    {
                        pageCharacter = pageCharacter.ToUpperInvariant();
                        searchCharacter = searchCharacter.ToUpperInvariant();
                    }
                    if (!pageCharacter.Equals(searchCharacter))
                    {
                        goodWord = false;
                        break;
                    }
                }

                if (goodWord)
                {
                    if (!matchWholeWord)
                    {
                        listOfFindWords.Add(allTextOfPage[start]);
                    }
                    else
                    {
                        bool isFirstCharacter = (start == 0);
                        // Whole-word mode needs punctuation, a space or a line break on both sides;
                        // '!' counts after the word but not before it, and a match at page start or
                        // end counts as bounded by a space. The next character follows the line
                        // breaks skipped inside the match.
                        char nextCharacter = allTextOfPage.Count > (start + wordToSearch.Length + extraSkip) ? allTextOfPage[start + wordToSearch.Length + extraSkip].Character : ' ';
                        char previousCharacter = isFirstCharacter ? ' ' : allTextOfPage[start - 1].Character;

                        bool matchesEnd = nextCharacter.Equals('.') || nextCharacter.Equals('?') || nextCharacter.Equals('!') || nextCharacter.Equals(',') || nextCharacter.Equals(' ') || nextCharacter.Equals('\r') || nextCharacter.Equals('\n');
                        bool matchesStart = previousCharacter.Equals('.') || previousCharacter.Equals('?') || previousCharacter.Equals(',') || previousCharacter.Equals(' ') || previousCharacter.Equals('\r') || previousCharacter.Equals('\n');

                        if (matchesStart && matchesEnd)
                        {
                            listOfFindWords.Add(allTextOfPage[start]);                            
                        }
                    }
                }
            }
            // Sorts by top, then left, so results follow the page visually rather than the order
            // of the page's character list.
            listOfFindWords.Sort((c1, c2) => { int result = c1.Rectangle.Y.CompareTo(c2.Rectangle.Y); if (result != 0) return result; return c1.Rectangle.X.CompareTo(c2.Rectangle.X);});
            return listOfFindWords;
        }

        public void RenderImageSelection(PageElement pageImage, Graphics e)
        {
            // Replaces the image selection and paints its highlight at once.
            _selectedImageElement = pageImage;
            RenderLastImageSelection(e);
        }

        public void RenderTextSelection(CharacterWithRectangle firstChar, CharacterWithRectangle lastChar, Graphics e)
        {
            // The old selection is cleared in place first, so null or page-less endpoints leave
            // nothing selected.
            _selectedCharacters.Clear();
            if (firstChar == null || lastChar  == null)
                return;
            if (firstChar.Page == null || lastChar.Page == null)
                return;

            CharacterWithRectangle characterWithRectangleStart = firstChar;
            CharacterWithRectangle characterWithRectangleEnd = lastChar;
            
            // Endpoints are put in document order, since a drag can run backwards: across pages by
            // page number, and on one page by their index in that page's character list.
            if (firstChar.Page.PageNumber > lastChar.Page.PageNumber)
            {
                characterWithRectangleStart = lastChar;
                characterWithRectangleEnd = firstChar;
            }

            if (firstChar.Page.PageNumber == lastChar.Page.PageNumber)
            {
                List<CharacterWithRectangle> charactersOfPage = _pdfDocument.Pages[characterWithRectangleStart.Page.PageNumber - 1].CharactersWithRectangle;
                int indexChStart = charactersOfPage.IndexOf(characterWithRectangleStart);
                int indexChEnd = charactersOfPage.IndexOf(characterWithRectangleEnd);
                if (indexChStart > indexChEnd)
                {
                    characterWithRectangleStart = lastChar;
                    characterWithRectangleEnd = firstChar;
                }
            }

            List<CharacterWithRectangle> selectedCharacters = new List<CharacterWithRectangle>();
            if (characterWithRectangleStart.Page.PageNumber == characterWithRectangleEnd.Page.PageNumber)
            {
                List<CharacterWithRectangle> allCharactersInFirstPage = _pdfDocument.Pages[characterWithRectangleStart.Page.PageNumber - 1].CharactersWithRectangle;
                
                int indexStart = allCharactersInFirstPage.IndexOf(characterWithRectangleStart);
                int indexEnd = allCharactersInFirstPage.IndexOf(characterWithRectangleEnd);
                // An end before the start gives the page's characters from the beginning to the
                // end point, plus those from the start point to the page end.
                if (indexEnd < indexStart)
                {
                    selectedCharacters = allCharactersInFirstPage.GetRange(0, indexEnd + 1);
                    selectedCharacters.AddRange(allCharactersInFirstPage.GetRange(indexStart, allCharactersInFirstPage.Count - indexStart));                    
                }
                else
                    selectedCharacters = allCharactersInFirstPage.GetRange(indexStart, indexEnd - indexStart + 1);
            }
            else
            {
                // Across pages, the first page contributes everything from the start character
                // onward.
                List<CharacterWithRectangle> allCharactersInFirstPage = _pdfDocument.Pages[characterWithRectangleStart.Page.PageNumber - 1].CharactersWithRectangle;

                int indexStart = allCharactersInFirstPage.IndexOf(characterWithRectangleStart);
                selectedCharacters.AddRange(allCharactersInFirstPage.GetRange(indexStart, allCharactersInFirstPage.Count - indexStart));

                // Pages after the first are taken whole until the page holding the end character,
                // which is cut after that character.
                for (int ind = characterWithRectangleStart.Page.PageNumber + 1; ind <= characterWithRectangleEnd.Page.PageNumber; ind++)
                {
                    List<CharacterWithRectangle> allCharactersInFullPage = _pdfDocument.Pages[ind - 1].CharactersWithRectangle;
                    int indexEnd = allCharactersInFullPage.IndexOf(characterWithRectangleEnd);
                    if (indexEnd != -1)
                    {
                        selectedCharacters.AddRange(allCharactersInFullPage.GetRange(0, indexEnd + 1));
                    }
                    else
                        selectedCharacters.AddRange(allCharactersInFullPage.GetRange(0, allCharactersInFullPage.Count));
                }
            }

            // The selection is only replaced and painted when something was collected.
            if(selectedCharacters != null && selectedCharacters.Count > 0)
            {
                _selectedCharacters = selectedCharacters;
                RenderLastTextSelection(e);
            }
        }
        
        /// <summary>
        /// Maps a rectangle in unrotated page units to control pixels. For 90, 180 or 270 degrees,
        /// the rectangle's edges are first moved to where they land on the turned page, using the
        /// page's unturned size. The result is then scaled by zoom and display ratio, shifted by
        /// the page rectangle's origin minus the scroll offset, and truncated to whole pixels.
        /// </summary>
        public RectangleF GetTranslatedRectangle(RectangleF rectangle, PdfPage page, float zoomLevel, int rotation = 0)
        {
            float left = rectangle.X, top = rectangle.Y, width = rectangle.Width, height = rectangle.Height;
            if (rotation != 0)
            {
                float pageLeft = rectangle.Left;
                float pageTop = rectangle.Top;
                float pageRight = rectangle.Right;
                float pageBottom = rectangle.Bottom;

                if (rotation == 90)
                {
                    rotation = 1;
                    // Example at 90 degrees on a 612 by 792 page: rectangle (100, 200, 50, 10)
                    // gets left 792 - 210 = 582, top 100, right 592 and bottom 150, so width 10
                    // and height 50. At zoom and ratio 1, with the page at (20, 30) and no scroll,
                    // the result is (602, 130, 10, 50).
                    pageLeft = page.SizeForCustomDPI.Height - rectangle.Bottom;
                    pageTop = rectangle.X;
                    pageRight = page.SizeForCustomDPI.Height - rectangle.Top;
                    pageBottom = rectangle.Right;
                }
                if (rotation == 180)
                {
                    rotation = 2;
                    // At 180 degrees both axes are mirrored against the page width and height.
                    pageLeft = page.SizeForCustomDPI.Width - rectangle.Right;
                    pageRight = page.SizeForCustomDPI.Width - rectangle.Left;
                    pageTop = page.SizeForCustomDPI.Height - rectangle.Bottom;
                    pageBottom = page.SizeForCustomDPI.Height - rectangle.Top;
                }
                if (rotation == 270)
                {
                    rotation = 3;
                    // At 270 degrees the original top becomes the left edge, and the distance from
                    // the right edge becomes the top.
                    pageLeft = rectangle.Top;
                    pageTop = page.SizeForCustomDPI.Width - rectangle.Right;
                    pageRight = rectangle.Bottom;
                    pageBottom = page.SizeForCustomDPI.Width - rectangle.Left;
                }

                left = pageLeft;
                top = pageTop;
                width = pageRight - pageLeft;
                height = pageBottom - pageTop;
            }
            RectangleF r = new RectangleF();
            float displayRatio = GetDisplayRatio();
            r.X = (int)(((left * displayRatio * zoomLevel) + page.Rectangle.X) - DisplayedArea.X);
            r.Y = (int)(((top * displayRatio * zoomLevel) + page.Rectangle.Y) - DisplayedArea.Y);
            r.Width = (int)(width * zoomLevel * displayRatio); 
            r.Height = (int)(height * zoomLevel * displayRatio);
            return r;
        }

        /// <summary>
        /// Joins consecutive runs on the same page whose vertical spans overlap, so pieces of one
        /// line split by a wide gap become one highlight. Each output item is a new object, so the
        /// input runs are not changed.
        /// </summary>
        private List<GroupedCharactersInRectangle> CorrectRectangles(List<GroupedCharactersInRectangle> listOfGroupedCharactersInRectangles)
        {
            GroupedCharactersInRectangle prevCharactersInRectangle = null;
            List<GroupedCharactersInRectangle> realListOfGroupedCharactersInRectangle = new List<GroupedCharactersInRectangle>();

            foreach (GroupedCharactersInRectangle currCharactersInRectangle in listOfGroupedCharactersInRectangles)
            {
                if (prevCharactersInRectangle == null)
                {
                    prevCharactersInRectangle = new GroupedCharactersInRectangle(currCharactersInRectangle.Page, currCharactersInRectangle.Rectangle, currCharactersInRectangle.Text);
                }
                else
                {
                    // Both sides are truncated to whole numbers before comparing, so spans that
                    // share less than a whole unit do not join.
                    if (currCharactersInRectangle.Page.PageNumber == prevCharactersInRectangle.Page.PageNumber 
                        && ((int)currCharactersInRectangle.Rectangle.Bottom > (int)prevCharactersInRectangle.Rectangle.Top 
                        && (int)currCharactersInRectangle.Rectangle.Top < (int)prevCharactersInRectangle.Rectangle.Bottom))
                    {
                        // Passing the null character lets AddRectangle widen the vertical extent
                        // as well as the width.
                        prevCharactersInRectangle.Rectangle = AddRectangle(prevCharactersInRectangle.Rectangle, currCharactersInRectangle.Rectangle, '\0');
                        prevCharactersInRectangle.Text += currCharactersInRectangle.Text;
                    }
                    else
                    {
                        realListOfGroupedCharactersInRectangle.Add(prevCharactersInRectangle);
                        prevCharactersInRectangle = new GroupedCharactersInRectangle(currCharactersInRectangle.Page, currCharactersInRectangle.Rectangle, currCharactersInRectangle.Text);
                    }
                }
            }
            if (prevCharactersInRectangle != null)
                realListOfGroupedCharactersInRectangle.Add(prevCharactersInRectangle);
            return realListOfGroupedCharactersInRectangle;
        }

        public void RenderLastTextSelection(Graphics e)
        {
            // Re-runs the whole pipeline from the stored characters on each call: group into runs,
            // join runs per line, grow each by 1 on every side, translate to the control and fill.
            if (_selectedCharacters.Count == 0)
                return;
            List<GroupedCharactersInRectangle> listOfGroupedCharactersInRectangle = GroupSelectedCharactersInRectangle();
            List<GroupedCharactersInRectangle> realListOfGroupedCharactersInRectangle = CorrectRectangles(listOfGroupedCharactersInRectangle);
            foreach (GroupedCharactersInRectangle groupedCharactersInRectangle in realListOfGroupedCharactersInRectangle)
            {                
                // Pads each highlight by one page unit on every side before zoom and display ratio
                // scale it.
                groupedCharactersInRectangle.Rectangle = EnlargeRectangle(groupedCharactersInRectangle.Rectangle, 1f, 1f);
                RectangleF t = GetTranslatedRectangle(groupedCharactersInRectangle.Rectangle, groupedCharactersInRectangle.Page, ZoomLevel, _rotation);

                // A single-page view only fills runs on the page it shows; other views fill every
                // run, and runs off screen fall outside the control.
                if (!(this is SinglePageViewDocument) || CurrentPageNumber == groupedCharactersInRectangle.Page.PageNumber)
                {
                    e.FillRectangle(_selectionBrush, t);
                }
            }
        }
        
        public void RenderLastImageSelection(Graphics e)
        {
            if (_selectedImageElement == null)
                return;

            // A non-null element must be a PdfImageObject for this cast; an image object without
            // image data draws nothing.
            PdfImageObject pdfImage = (PdfImageObject)_selectedImageElement;
            if (pdfImage == null || pdfImage.Image == null)
                return;

            // Element page numbers are 1-based, the Pages list 0-based.
            PdfPage page = _pdfDocument.Pages[_selectedImageElement.PageNumber - 1];
            RectangleF rectangle = GetTranslatedRectangle(_selectedImageElement.Rectangle, page, ZoomLevel, _rotation);
                                          
            e.FillRectangle(_selectionBrush, rectangle);
        }

        public virtual PageElement GetPageLinkByPoint(Point ptClient) { return null; }
        public virtual PageElement GetPageWebLinkByPoint(Point ptClient) { return null; }
        public virtual PageElement GetPageImageByPoint(Point ptClient) { return null; }
        /// <summary>
        /// Returns the character whose box centre is nearest the point, by squared distance in
        /// control pixels, with maxDist also a squared distance. A box containing the point beats
        /// every box that does not, whatever its distance. After one is found, only other
        /// containing boxes compete. With none in range it returns an empty character tied to the
        /// page. Example: point (10, 10) and box (0, 0, 10, 10) give 5 squared plus 5 squared, 50.
        /// </summary>
        public CharacterWithRectangle GetClosestCharacterWithRectangle(Point ptClient, PdfPage page, float maxDist = float.MaxValue)
        {
            List<CharacterWithRectangle> listOfCharacterInPDFPage = page.CharactersWithRectangle;
            int closestCharIndex = -1;
            int index = -1;
            bool weContainThePoint = false;
            foreach (CharacterWithRectangle chRect in listOfCharacterInPDFPage)
            {
                index++;

                // Characters without a box cannot be hit and are skipped.
                if (chRect.Rectangle.IsEmpty)
                    continue;

                RectangleF rTranslatedRectangle = GetTranslatedRectangle(chRect.Rectangle, page, ZoomLevel, Rotation);

                if (weContainThePoint && !rTranslatedRectangle.Contains(ptClient))
                    continue;

                float distX = (ptClient.X - rTranslatedRectangle.X) - (rTranslatedRectangle.Width / 2);
                float distY = (ptClient.Y - rTranslatedRectangle.Y) - (rTranslatedRectangle.Height / 2);
                float distance = distX * distX + distY * distY;

                if (distance < maxDist)
                {
                    closestCharIndex = index;
                    maxDist = distance;
                }
                if (!weContainThePoint && rTranslatedRectangle.Contains(ptClient))
                {
                    weContainThePoint = true;
                    closestCharIndex = index;
                    maxDist = distance;
                }
            }

            // The empty character still carries the page, so callers know which page the point
            // fell on.
            return closestCharIndex == -1 ? new CharacterWithRectangle(page) : listOfCharacterInPDFPage[closestCharIndex];
        }

        public virtual bool IsOverText(Point ptClient) { return false; }
        public virtual bool IsOverLink(Point ptClient) { return false; }
        public virtual bool IsOverImage(Point ptClient) { return false; }
        public virtual bool IsOverComment(Point ptClient) { return false; }
        public virtual bool IsOverWebLink(Point ptClient) { return false; }

        protected bool IsOverText(Point ptClient, PdfPage page)
        {
            // 200 is a squared distance, so text counts within about 14 pixels of a character's
            // centre.
            CharacterWithRectangle ch = GetClosestCharacterWithRectangle(ptClient, page, 200f);

            return !ch.Rectangle.IsEmpty;
        }

        public PageElement GetPageLinkByPoint(Point ptClient, PdfPage page)
        {
            // Returns the first link, in the page's order, whose translated box holds the point.
            foreach (PdfPageLink pageLink in page.LinkElements)
            {
                RectangleF r = GetTranslatedRectangle(pageLink.Rectangle, page, _zoomLevel, _rotation);
                if (r.Contains(ptClient))
                    return pageLink;
            }
            return null;
        }

        public PageElement GetPageWebLinkByPoint(Point ptClient, PdfPage page)
        {
            foreach (PageElement pageWebLink in page.WebLinkElements)
            {
                // A web link may cover several rectangles; a hit in any of them counts.
                foreach (RectangleF pageWebLinkRectangle in ((PdfWebLink)pageWebLink).Rectangles)
                {
                    RectangleF r = GetTranslatedRectangle(pageWebLinkRectangle, page, _zoomLevel, _rotation);
                    if (r.Contains(ptClient))
                        return pageWebLink;
                }
            }
            return null;
        }

        public PageElement GetPageImageByPoint(Point ptClient, PdfPage page)
        {
            // Walked from last to first, so of overlapping images the later one in the page list
            // is returned.
            for (int i = page.ImageElements.Count - 1; i >= 0; i--)
            {
                PdfImageObject pdf = page.ImageElements[i];
                RectangleF r = GetTranslatedRectangle(pdf.Rectangle, page, _zoomLevel, _rotation);
                if (r.Contains(ptClient))
                    return pdf;
            }
            return null;
        }

        public PageElement GetPageCommentByPoint(Point ptClient, PdfPage page)
        {
            // Always null, so IsOverComment is false for every point.
            return null;
        }

        protected bool IsOverLink(Point ptClient, PdfPage page)
        {
            return GetPageLinkByPoint(ptClient, page) != null;
        }

        protected bool IsOverWebLink(Point ptClient, PdfPage page)
        {
            return GetPageWebLinkByPoint(ptClient, page) != null;
        }

        protected bool IsOverImage(Point ptClient, PdfPage page)
        {
            // Disabled image selection also hides images from hit testing.
            if (ImageSelectionDisabled)
                return false;

            return GetPageImageByPoint(ptClient, page) != null;
        }

        protected bool IsOverComment(Point ptClient, PdfPage page)
        {
            return GetPageCommentByPoint(ptClient, page) != null;
        }

        public virtual void SelectWord(Graphics e, Point MoveLocation)
        { }

        public int NumberOfSelectedElements
        {
            // Counts the characters plus one for a selected image.
            get { return SelectedCharacters.Count + (SelectedImageElement == null ? 0 : 1); }
        }

        public CharacterWithRectangle GetFoundSearchedTermLastCharacter(CharacterWithRectangle characterWithRectangle, int length)
        {
            // Rebuilds the selection in place as the found term, starting at the given first
            // character, and returns its last character. A CR or LF directly followed by another
            // CR or LF adds one to the count, so a line-break pair standing for one space of the
            // term is selected whole. For 'a b' of length 3 on 'a', CR, LF, 'b', four characters
            // are selected and 'b' is returned.
            List<CharacterWithRectangle> allCharactersInFirstPage = _pdfDocument.Pages[characterWithRectangle.Page.PageNumber - 1].CharactersWithRectangle;
            _selectedCharacters.Clear();
            if (characterWithRectangle != null)
            {
                int numberOfLineBreakPairs = 0;
                int indexStart = allCharactersInFirstPage.IndexOf(characterWithRectangle);
                if (indexStart > -1)
                {
                    while (_selectedCharacters.Count < length + numberOfLineBreakPairs)
                    {
                        CharacterWithRectangle rectCur = allCharactersInFirstPage[indexStart];
                        _selectedCharacters.Add(rectCur);
                        if (rectCur.Character == '\n' || rectCur.Character == '\r')
                        {
                            if (allCharactersInFirstPage.Count > indexStart + 1)
                            {
                                if (allCharactersInFirstPage[indexStart + 1].Character == '\n' || allCharactersInFirstPage[indexStart + 1].Character == '\r')
                                {
                                    numberOfLineBreakPairs++;
                                }
                            }
                        }

                        indexStart++;
                    }
                }
            }
            // The last added character is the end of the match.
            return _selectedCharacters[_selectedCharacters.Count - 1];
        }

        protected RectangleF AddRectangle(RectangleF rectangle1, RectangleF rectangle2, char eChar = '\0')
        {
            // Extends rectangle1 rightward to cover rectangle2 and keeps rectangle1's left edge.
            // The vertical span grows to cover both only when eChar is not a space, so a space's
            // box cannot stretch the line height. Example: (10, 100, 20, 12) with (32, 98, 6, 16)
            // and a letter gives (10, 98, 28, 16); a contained rectangle2 leaves the width as is.
            if (rectangle2.IsEmpty)
                return rectangle1;

            float top = rectangle1.Y;
            float bottom = rectangle1.Bottom;
            if (eChar != ' ')
            {
                top = Math.Min(rectangle1.Y, rectangle2.Y);
                bottom = Math.Max(rectangle1.Bottom, rectangle2.Bottom);
            }
            float width = rectangle1.Width;
            if (!rectangle1.Contains(rectangle2))
            {
                width = rectangle2.X - rectangle1.X + rectangle2.Width;
            }
            return new RectangleF(rectangle1.X, top, width, bottom - top);
        }

        protected RectangleF EnlargeRectangle(RectangleF rectangle, float widthOffset, float heightOffset)
        {
            // Grows the box by the offsets on every side: (10, 10, 20, 5) with 1 and 1 becomes (9,
            // 9, 22, 7).
            float left = rectangle.X - widthOffset;
            float top = rectangle.Y - heightOffset;
            float width = rectangle.Width + widthOffset * 2f;
            float height = rectangle.Height + heightOffset * 2f;
            return new RectangleF(left, top, width, height);
        }

        protected void SelectWordInDocument(Graphics e, Point MoveLocation, PdfPage page)
        {
            // Selects the word under the point. It finds the first character whose screen box
            // holds the point, then walks left and right until a space or the first character of
            // Environment.NewLine. It fills the merged box and leaves those characters as the
            // selection. With no hit it returns before the selection is touched; a hit on the
            // page's first character leaves the selection empty.
            List<CharacterWithRectangle> allCharactersInFirstPage = _pdfDocument.Pages[page.PageNumber - 1].CharactersWithRectangle;
            CharacterWithRectangle ch = null;

            foreach (CharacterWithRectangle chRect in allCharactersInFirstPage)
            {
                RectangleF rectangle = GetTranslatedRectangle(chRect.Rectangle, page, ZoomLevel, Rotation);
                // Boxes are translated with the current zoom and rotation, so the hit test matches
                // what is drawn.
                if (rectangle.Contains(MoveLocation))
                {
                    ch = chRect;
                    break;
                }
            }            
            if (ch == null)
                return ;
            List<CharacterWithRectangle> selectedWords = new List<CharacterWithRectangle>();
            _selectedCharacters.Clear();
            int index = allCharactersInFirstPage.IndexOf(ch);
            int tmpIndex = index;
            if (index != 0 && index != -1)
            {

                for (; index > -1 && index < allCharactersInFirstPage.Count; index--)
                { 
                    ch = allCharactersInFirstPage[index];
                    if (ch.Character == ' ' || ch.Character == Environment.NewLine[0])
                        break;
                    // The start character is met by both walks; the Contains check keeps it once.
                    if (!selectedWords.Contains(ch))
                        selectedWords.Add(ch);
                }
                index = tmpIndex;
                for (; index > -1 && index < allCharactersInFirstPage.Count; index++)
                {
                    ch = allCharactersInFirstPage[index];
                    if (ch.Character == ' ' || ch.Character == Environment.NewLine[0])
                        break;
                    if (!selectedWords.Contains(ch))
                        selectedWords.Add(ch);
                }
            }
            _selectedCharacters = selectedWords;
            
            RectangleF bounds = Rectangle.Empty;
            // The left walk added characters right to left, so they are sorted by x before
            // AddRectangle, which only grows rightward.
            selectedWords.Sort((o, q) => {
            return Math.Sign(o.Rectangle.X.CompareTo(q.Rectangle.X));
            });

            foreach (CharacterWithRectangle cr in selectedWords)
            {
                if (bounds.IsEmpty)
                    bounds = cr.Rectangle;
                else
                {
                    bounds = AddRectangle(bounds, cr.Rectangle, '\0');
                }
            }
            // Padded by 1, like the run highlights in RenderLastTextSelection.
            bounds = EnlargeRectangle(bounds, 1f, 1f);
            RectangleF r = GetTranslatedRectangle(bounds, page, ZoomLevel, _rotation);
            e.FillRectangle(_selectionBrush, r);
        }

        public void DeselectAllText()
        {
            // Clears in place, so a list shared through CopyDocumentViewValues is emptied for both
            // views.
            SelectedCharacters.Clear();
        }

        public void SelectAllText()
        {
            DeselectAllText();
            // Select-all obeys CanSelectText and otherwise leaves the selection empty.
            if (!CanSelectText())
                return;
            // Appends every page's characters in page order.
            foreach (PdfPage page in _pdfDocument.Pages)
                SelectedCharacters.AddRange(_pdfDocument.Pages[page.PageNumber - 1].CharactersWithRectangle);
        }

        private bool CanSelectText()
        {
            if (SelectionDisabled)
                return false;
            // Needs a loaded document with at least one page. The document must allow both content
            // extraction and extraction for accessibility.
            if (this._pdfDocument == null || this._pdfDocument.Pages == null || this._pdfDocument.Pages.Count == 0)
                return false;
            if (this._pdfDocument.DocumentPermissions == null)
                return false;
            if (this._pdfDocument.DocumentPermissions.ExtractContent == false || this._pdfDocument.DocumentPermissions.ExtractContentAccessibility == false)
                return false;
            return true;
        }

        public void SelectAllText(int page)
        {
            // Unlike the no-argument overload this does not clear first, so calls for several
            // pages add up; an out-of-range page adds nothing.
            if (!CanSelectText())
                return;

            if (page < 1 || page > this._pdfDocument.Pages.Count)
                return;

            SelectedCharacters.AddRange(_pdfDocument.Pages[page - 1].CharactersWithRectangle);
        }
        public string GetSelectedText()
        {
            if (_selectedCharacters.Count > 0)
            {
                System.Text.StringBuilder sb = new System.Text.StringBuilder();

                // Characters are joined as stored, so line breaks in the page text stay in the
                // result.
                foreach (CharacterWithRectangle ch in _selectedCharacters)
                    sb.Append(ch.Character);
                return sb.ToString();
            }
            return string.Empty;
        }

        public Image GetSelectedImage()
        {
            if (_selectedImageElement != null)
            {
                PdfImageObject pdfImage = (PdfImageObject)_selectedImageElement;
                if (pdfImage != null)
                    return pdfImage.Image;
            }
            return null;
        }
        
        public void CopyToClipboard()
        {
            // Text is placed first and then an image. Each Clipboard set replaces the clipboard
            // contents, so with both selected the image is what remains. Clipboard access needs an
            // STA thread. A failed text copy is logged; a failed image copy is ignored.
            string selectedText = GetSelectedText();
            if (!string.IsNullOrEmpty(selectedText))
            {
                try
                {
                    Clipboard.SetText(selectedText);
                }
                catch (ExternalException ex)
                {
                    DaldeRex.Log.Instance.Write("PdfViewerNet.DocumentView.CopyToClipboard() " + ex.Message, DaldeRex.LogLevel.INFO);
                }
            }

            var image = GetSelectedImage();
            if (image != null)
            {
                try
                {
                    Clipboard.SetImage(image);                    
                }
                catch { }
            }
        }

        public virtual void SetScrollBarValues(PdfPage page = null)
        { }
        
        // vertical scroll position
        public int VerticalScrollPosition
        {
            get { return _verticalScrollPosition; }
            set 
            {
                // Negative values clamp to 0; no upper limit is applied here.
                if (value < 0)
                {
                    _verticalScrollPosition = 0;
                    return;
                }
                _verticalScrollPosition = value;
            }
        }

        // horizontal scroll position
        public int HorizontalScrollPosition
        {
            get { return _horizontalScrollPosition; }
            // Stored as given, with no clamping.
            set { _horizontalScrollPosition = value; }
        }

        public bool IsHorizontalScrollRequired
        {
            get { return _isHorizontalScrollRequired; }
            set { _isHorizontalScrollRequired = value; }
        }

        public bool IsVerticalScrollRequired
        {
            get { return _isVerticalScrollRequired; }
            set { _isVerticalScrollRequired = value; }
        }

        public int MaxVerticalScroll
        {
            get { return _maxVerticalScroll; }
            set { _maxVerticalScroll = value; }
        }

        public int MaxHorizontalScroll 
        {
            get { return _maxHorizontalScroll; }
            set { _maxHorizontalScroll = value; }
        }

        public float GetZoomLevel()
        {
            return _zoomLevel;
        }

        public float GetMaxZoomLevel()
        {
            return _maxZoomLevel;
        }
        
        /// <summary>
        /// Zoom levels are compared in percent rounded to 2 places, and the list is assumed to be
        /// sorted ascending. Scroll positions are scaled by new over old percent, after Reload has
        /// laid the pages out anew, so the content shown stays in view; from 100 to 150 that is
        /// 1.5, so a scroll of 200 becomes 300.
        /// </summary>
        public bool ZoomInView(List<float> zoomLevels)
        {
            //Look for an item with a higher zoom
            float currentZoomPercent = (float)Math.Round(_zoomLevel * 100, 2);
            // 0 means no higher level was found. List entries are in percent while _zoomLevel is a
            // factor. At factor 1 with a list of 50, 75, 100, 125 and 150, the pick is 125, so the
            // ratio is 1.25 and the factor becomes 1.25.
            float higherZoom = 0;
            foreach (float value in zoomLevels)
            {
                // Rounding both sides to 2 places keeps tiny float differences from counting as
                // separate levels.
                float zoomPercent = (float)Math.Round(value, 2);
                if (zoomPercent > currentZoomPercent)
                {
                    higherZoom = zoomPercent;
                    break;
                }
            }

            float ratio = 0;
            if (higherZoom != 0)
                ratio = higherZoom / currentZoomPercent;
            //if no higher zoom then higherZoom=0 and ratio=0 so no zooming
            if (ratio != 0)
            {
                // Scaled positions are taken before Reload and written after it, so whatever
                // Reload does to the scroll values is replaced.
                int verticalScrollPosition = (int)(VerticalScrollPosition * ratio);
                int horizontalScrollPosition = (int)(HorizontalScrollPosition * ratio);
                _zoomLevel = higherZoom/100;
                Reload(false);
                // Written through the properties, so a negative vertical value would clamp to 0.
                VerticalScrollPosition = verticalScrollPosition;
                HorizontalScrollPosition = horizontalScrollPosition;
                return true;
            }
            return false;
        }

        public void Zoom(float zoomLevel)
        {
            // Scroll positions are left as they are, unlike ZoomInView and ZoomOutView.
            _zoomLevel = zoomLevel;
            Reload(false);
        }

        public void Rotate(int nRotation)
        {
            // Stores the angle in degrees and lays the view out again.
            _rotation = nRotation;
            Reload(false);
        }

        /// <summary>
        /// Scans the ascending list from the end for the first level below the current one; from
        /// 100 to 50 the ratio is 0.5, so scroll positions halve.
        /// </summary>
        public bool ZoomOutView(List<float> zoomLevels)
        {
            float currentZoomPercent = (float)Math.Round(_zoomLevel * 100, 2);
            float lowerZoom = 0;
            // 0 means no lower level exists, which leaves zoom and scroll unchanged.
            for (int i = zoomLevels.Count - 1; i > -1; i--)
            {
                float zoomPercent = (float)Math.Round(zoomLevels[i], 2);
                if (zoomPercent < currentZoomPercent)
                {
                    lowerZoom = zoomPercent;
                    break;
                }
            }

            float ratio = 0;
            if (lowerZoom != 0)
                ratio = lowerZoom / currentZoomPercent;

            //if no lower zoom then lowerZoom=0 and ratio=0 so no zooming
            if (ratio != 0)
            {
                // Same capture-before-Reload order as ZoomInView, truncating to whole pixels: 333
                // at ratio 0.5 gives 166.
                int verticalScrollPosition = (int)(VerticalScrollPosition * ratio);
                int horizontalScrollPosition = (int)(HorizontalScrollPosition * ratio);
                _zoomLevel = lowerZoom / 100;
                Reload(false);
                VerticalScrollPosition = verticalScrollPosition;
                HorizontalScrollPosition = horizontalScrollPosition;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Lays the view out again for the current zoom and rotation in subclasses; does nothing
        /// here. Zoom, Rotate, ZoomInView and ZoomOutView call it with false.
        /// </summary>
        public virtual void Reload(bool resetScrollPositions = false)
        {

        }
    }
}
